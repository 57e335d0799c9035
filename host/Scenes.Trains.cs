// The trains' and the scenery's part of a sector: two railroads with their trains, the clock, the sun and sky,
// a river and a world label, as the sector scenes and the train prefabs would hold them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Where the railroads run: along x, north of the start, a Confederate line and a Union line.</summary>
    public const float RailroadZ = 35f, RailroadUnionZ = 95f, RailSpacing = 50f;
    /// <summary>
    /// How high an engine's origin stands above the ground: its deck, where the player stands aboard. TrainEngine
    /// takes a player lower than its origin + 0.5 off the train, as one standing on the ground (his centre 1 above it).
    /// </summary>
    public const float DeckHeight = 1f;

    static partial void BuildTrainParts(int buildIndex)
    {
        // The flat ground along the railroads.
        var ground = new GameObject("RailroadGround").AddComponent<Terrain>();
        ground.terrainData.size = new Vector3(1400, 100, RailroadUnionZ - RailroadZ + 20);
        ground.transform.position = new Vector3(-1050, 0, RailroadZ - 10);

        // Both trains stand ahead of the start: the Confederate one on the open line, the Union one at the east end of its line.
        BuildRailroad("RailroadCSA", RailroadZ, 1, -1000, 300, 5);
        BuildRailroad("RailroadUSA", RailroadUnionZ, 2, -1000, 0, -6);
        BuildTrainControls();
        BuildSky();

        var river = new GameObject("River").AddComponent<WaterTextureAnim>();
        river.transform.position = new Vector3(0, 0, -50);
        river.WaterMaterial = new Material();

        var sign = new GameObject("StationSign", typeof(TextMesh), typeof(Text3dRotToCam));
        sign.transform.position = new Vector3(-10, 6, RailroadZ - 8);
        sign.GetComponent<TextMesh>().text = "Station";
    }

    /// <summary>
    /// Rail navigation points at the engines' height every 50 m along x from west to east, each knowing its neighbours (NE towards +x),
    /// an end bumper 10 m beyond each end, and the faction's train on it: the engine at engineX facing east,
    /// with one car behind it.
    /// </summary>
    public static GameObject BuildRailroad(string name, float z, int faction, float west, float east, float engineX)
    {
        var railroad = new GameObject(name);
        var points = new List<GameObject>();
        int count = (int)((east - west) / RailSpacing) + 1;
        for (int i = 0; i < count; i++)
        {
            var point = new GameObject("RailNavCol" + i, typeof(RailroadNavCol)) { tag = "RailNavCol" };
            point.transform.SetParent(railroad.transform, false);
            point.transform.position = new Vector3(west + i * RailSpacing, DeckHeight, z);
            var col = point.AddComponent<SphereCollider>();
            col.isTrigger = true;
            col.radius = 1.5f;
            points.Add(point);
        }
        GameObject Bumper(string end, float x)
        {
            var bumper = new GameObject("RailroadEndBumper" + end, typeof(RailroadEndBumper)) { tag = "TrainBumper" };
            bumper.transform.SetParent(railroad.transform, false);
            bumper.transform.position = new Vector3(x, DeckHeight, z);
            var col = bumper.AddComponent<BoxCollider>();
            col.isTrigger = true;
            col.center = new Vector3(0, 1, 0);
            col.size = new Vector3(1, 2, 4);
            return bumper;
        }
        GameObject bumperSW = Bumper("SW", west - 10), bumperNE = Bumper("NE", east + 10);
        for (int i = 0; i < count; i++)
        {
            var nav = points[i].GetComponent<RailroadNavCol>();
            nav.RailNavNE = i + 1 < count ? points[i + 1] : bumperNE;
            nav.RailNavSW = i > 0 ? points[i - 1] : bumperSW;
        }
        var line = points.Prepend(bumperSW).Append(bumperNE).ToList();
        int ahead = line.FindIndex(p => p.transform.position.x > engineX);
        return BuildTrain(faction == 1 ? "TrainCSA" : "TrainUSA", faction, new Vector3(engineX, DeckHeight, z), line[ahead - 1], line[ahead]);
    }

    static GameObject RailNode(GameObject parent, string name, Vector3 localPosition)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    static T RailPart<T>(GameObject parent, string name, Vector3 localPosition) where T : Component => RailNode(parent, name, localPosition).AddComponent<T>();

    static GameObject BuildTrain(string name, int faction, Vector3 position, GameObject behind, GameObject ahead)
    {
        var train = new GameObject(name);
        train.transform.position = position;
        train.transform.rotation = Quaternion.LookRotation(ahead.transform.position - behind.transform.position);
        var engine = train.AddComponent<TrainEngine>();
        engine.Faction = faction;
        engine.EnginePower = 2f;
        engine.HP = 100f;
        engine.ForwardNavCol = ahead;
        engine.ReverseNavCol = behind;
        engine.TrainAnimator = train.AddComponent<Animator>();
        engine.SteamPuffAudioSource = train.AddComponent<AudioSource>();
        engine.SteamPuffAudioSource.clip = new AudioClip(); // the puffing that SoundUpdate plays while the train runs
        engine.SteamSmokeParticles = RailPart<ParticleSystem>(train, "SteamSmokeParticles", new Vector3(0, 4, 4));
        engine.DestroyedBlastParticles = RailPart<ParticleSystem>(train, "DestroyedBlastParticles", Vector3.zero).gameObject;
        engine.DestroyedParticles = RailPart<ParticleSystem>(train, "DestroyedParticles", Vector3.zero).gameObject;
        engine.DestroyedBlastParticles.SetActive(false);
        engine.DestroyedParticles.SetActive(false);
        engine.BoardPos = RailNode(train, "BoardPos", new Vector3(0, 1, -4));
        engine.FrontCamera = RailPart<Camera>(train, "FrontCamera", new Vector3(0, 3, 7));
        engine.FrontCannonCamera = RailPart<Camera>(train, "FrontCannonCamera", new Vector3(0, 3, 4));
        engine.FrontCamera.gameObject.SetActive(false);
        engine.FrontCannonCamera.gameObject.SetActive(false);

        // The gun on the engine's front, worked by the player only: its crew-less AI stays off.
        var gun = RailPart<Gun42PounderControl>(train, "FrontCannon", new Vector3(0, 1.5f, 5));
        gun.TrainGun = true;
        gun.Faction = faction;
        gun.FromRotatorGeneric = gun.gameObject.AddComponent<RotatorGeneric>();
        gun.FromGun42PounderAI = gun.gameObject.AddComponent<Gun42PounderAI>();
        gun.FromGun42PounderAI.FromGun42PounderControl = gun;
        gun.FromGun42PounderAI.enabled = false;
        engine.FrontCannonScript = gun;

        // The engine's body: near it the player may board (tag "TrainEngine"), and it strikes bumpers.
        var body = RailPart<BoxCollider>(train, "EngineCol", new Vector3(0, 2, 0));
        body.isTrigger = true;
        body.size = new Vector3(6, 4, 16);
        body.gameObject.tag = "TrainEngine";
        body.gameObject.AddComponent<TrainEngineCol>().RefTrainEngine = engine;
        // Its deck, 16 long and 4 wide at the origin's height: a flat terrain (the stand-in's ground that holds a body up) riding along.
        var deck = RailPart<Terrain>(train, "Deck", Vector3.zero);
        deck.terrainData.size = new Vector3(16, 1, 4);
        deck.transform.position = position + new Vector3(-8, 0, -2);
        var detect = RailPart<SphereCollider>(train, "NavColDetect", new Vector3(0, 0.5f, 0));
        detect.isTrigger = true;
        var engineDetect = detect.gameObject.AddComponent<TrainNavColDetect>();
        engineDetect.TrainEngine = true;
        engineDetect.RefTrainEngine = engine;

        var car = new GameObject(name + "Car").AddComponent<TrainCar>();
        car.transform.position = train.transform.position - train.transform.forward * 12;
        car.transform.rotation = train.transform.rotation;
        car.RefTrainEngine = engine;
        car.ForwardNavCol = ahead;
        car.ReverseNavCol = behind;
        foreach (float zWheel in new[] { -3f, 3f })
        {
            var wheel = RailPart<RotatorGeneric>(car.gameObject, "Wheels", new Vector3(0, 0.5f, zWheel));
            wheel.AxisX = true;
            car.WheelRefRotatorGeneric.Add(wheel);
        }
        var carDetect = RailPart<SphereCollider>(car.gameObject, "NavColDetect", new Vector3(0, 0.5f, 0));
        carDetect.isTrigger = true;
        carDetect.gameObject.AddComponent<TrainNavColDetect>().RefTrainCar = car;
        engine.TrainCars.Add(car);

        train.AddComponent<TrainAI>().RefTrainEngine = engine;
        return train;
    }

    /// <summary>The train panels, hidden until the player comes near an engine; the steam slider runs 0 to 1.</summary>
    static void BuildTrainControls()
    {
        var ui = TrainsFind<TrainUI>();
        GameObject Panel(string panelName)
        {
            var panel = new GameObject(panelName);
            panel.transform.SetParent(ui.transform, false);
            panel.SetActive(false);
            return panel;
        }
        ui.NearTrainUI = Panel("NearTrainPanel");
        ui.OnTrainUI = Panel("OnTrainPanel");
        ui.OperateTrainUI = Panel("OperateTrainPanel");
        ui.SteamSlider = RailPart<Slider>(ui.OperateTrainUI, "SteamSlider", Vector3.zero);
        ui.SteamGaugeArrow = RailPart<RawImage>(ui.OperateTrainUI, "SteamGaugeArrow", Vector3.zero);
    }

    /// <summary>The clock starts at eight in the morning and runs a game minute a second; the sun, the sky and the ambient light.</summary>
    static void BuildSky()
    {
        var time = TrainsFind<TimeManager>();
        time.StartHour = 8;
        time.TimeFactor = 60;

        var cycle = TrainsFind<DayNightCycle>();
        cycle.SunParent = new GameObject("SunParent");
        cycle.SunParent.transform.SetParent(cycle.transform, false);
        cycle.SunRotator = RailNode(cycle.SunParent, "SunRotator", Vector3.zero);
        cycle.SunLightDirectional = RailPart<Light>(cycle.SunRotator, "Sun", new Vector3(1000, 0, 0));
        cycle.FlareRotator = RailNode(cycle.SunParent, "FlareRotator", Vector3.zero);
        cycle.ProceduralSky = new Material();
        cycle.ProceduralNightSky = new Material();
        cycle.MaxAtmosphereThickness = 1f;
        cycle.MaxAtmosphereThicknessNight = 0.5f;
        cycle.SunIntensityMax = 1.2f;
        cycle.MoonintensityMax = 0.3f;
        cycle.AmbientIntensityDay = 1f;
        cycle.AmbientIntensityNight = 0.4f;
        RenderSettings.skybox = cycle.ProceduralSky;
    }

    static T TrainsFind<T>() where T : Component => Engine.Objects.Select(o => o.GetComponent<T>()).First(c => c != null);
}
