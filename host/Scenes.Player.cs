// The player's part of a sector's battlefield: the body, head camera and tools, the HUD panels the tools
// open, the ground, the player's prefabs (bullet, grenades, mine, horse), the field hospitals, a mine
// crate and the balloon, as the sector scenes and their prefabs would hold them.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The sectors each battlefield scene holds (the scene a sector loads, as in GameManager).</summary>
    static readonly int[][] SectorsOfScene = { new int[0], new[] { 7 }, new[] { 8 }, new[] { 10 }, new[] { 9 }, new[] { 11 }, new[] { 3, 4, 5 }, new[] { 1, 2, 6 }, new[] { 12 } };

    static partial void BuildPlayerParts(GameObject player, int buildIndex)
    {
        Terrain ground = BuildGround();
        // The scene's scripts that name a terrain name this one.
        foreach (MonoBehaviour script in Engine.Objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList())
            foreach (FieldInfo f in script.GetType().GetFields().Where(f => f.FieldType == typeof(Terrain) && f.GetValue(script) == null))
                f.SetValue(script, ground);
        var motor = player.GetComponent<PlayerMotor>();
        var stats = player.GetComponent<PlayerStats>();
        var tools = player.GetComponent<PlayerTools>();
        var ui = Engine.Find<GameMainUI>();

        // The body: feet at the pivot, rotation held upright; drag stands in for the ground's friction.
        var body = player.GetComponent<Rigidbody>();
        body.mass = 70f; body.drag = 3f; body.angularDrag = 0.5f; body.constraints = RigidbodyConstraints.FreezeRotation;
        var capsule = player.GetComponent<CapsuleCollider>();
        capsule.center = new Vector3(0, 0.9f, 0); capsule.height = 1.8f; capsule.radius = 0.3f;
        motor.PlayerRigidbody = body;
        motor.FromPlayerStats = stats;
        motor.SpeedMultiplier = 1f;
        motor.MusketAudioSource = player.AddComponent<AudioSource>();
        motor.CommandDetectCol = Part(player, "CommandDetectCol", Vector3.zero).AddComponent<SphereCollider>();
        motor.CommandDetectCol.isTrigger = true;
        stats.FromPlayerMotor = motor;
        stats.Health = 100;

        // The head and its camera, the main camera; the map camera looks down from above.
        motor.Head = Part(player, "Head", new Vector3(0, 1.7f, 0));
        motor.HeadAnimator = motor.Head.AddComponent<Animator>();
        var headCamera = Part(motor.Head, "HeadCamera", Vector3.zero).AddComponent<Camera>();
        var cameras = Engine.Find<CameraManager>();
        cameras.CameraMain = cameras.CameraActive = headCamera;
        var mapCamera = Engine.Find<CameraMapControl>().gameObject;
        cameras.CameraMap = mapCamera.AddComponent<Camera>();
        cameras.CameraMap.orthographicSize = 700f;
        mapCamera.SetActive(false);
        var mainControl = Engine.Find<CameraMainControl>();
        mainControl.CameraMain = headCamera;
        mainControl.FarClipPlane = 1000f; mainControl.BinocularsFarClipPlane = 2000f;
        mainControl.FarClipPlaneQL.AddRange(new[] { 400f, 500f, 600f, 800f, 1200f });
        mainControl.BinocularsFarClipPlaneQL.AddRange(new[] { 800f, 1200f, 1600f, 2400f, 3200f });

        // The tools the player holds: the rifles (MusketToolControl), the revolver, the sabre, the hammer, the mine.
        var rifles = player.GetComponentInChildren<MusketToolControl>();
        rifles.transform.localPosition = new Vector3(0.25f, 1.5f, 0.3f);
        tools.Rifles = rifles.gameObject;
        tools.Musket = Part(rifles.gameObject, "Musket", Vector3.zero, false);
        tools.WhitworthRifle = Part(rifles.gameObject, "WhitworthRifle", Vector3.zero, false);
        tools.HenryRepeater = Part(rifles.gameObject, "HenryRepeater", Vector3.zero, false);
        tools.SpencerRepeater = Part(rifles.gameObject, "SpencerRepeater", Vector3.zero, false);
        rifles.BulletPrefab = BulletPrefab();
        rifles.MusketMeleeAttackCol = Part(rifles.gameObject, "MusketMeleeAttackCol", new Vector3(0, 0, 0.8f), false);
        rifles.MusketMeleeAttackCol.AddComponent<MusketMeleeAttackCol>();
        rifles.MusketMeleeAttackCol.AddComponent<SphereCollider>().radius = 0.3f;
        rifles.MusketBayonetAttackCol = Part(rifles.gameObject, "MusketBayonetAttackCol", new Vector3(0, 0, 1.2f), false);
        rifles.MusketBayonetAttackCol.AddComponent<MusketBayonetAttackCol>();
        var bayonetCol = rifles.MusketBayonetAttackCol.AddComponent<CapsuleCollider>();
        bayonetCol.radius = 0.1f; bayonetCol.height = 0.8f; bayonetCol.isTrigger = true;
        foreach (string name in new[] { "MusketSmokeParticles", "MusketSmokeLingerParticles", "MusketFireParticles", "RamRod" })
            typeof(MusketToolControl).GetField(name).SetValue(rifles, Part(rifles.gameObject, name, Vector3.zero, false));

        var revolver = player.GetComponentInChildren<RevolverToolControl>();
        revolver.transform.localPosition = new Vector3(0.25f, 1.4f, 0.3f);
        revolver.BulletPrefab = rifles.BulletPrefab;
        tools.RevolverLeMat = revolver.gameObject;
        tools.RevolverColt = Part(player, "RevolverColt", revolver.transform.localPosition, false);
        revolver.gameObject.SetActive(false);

        var saber = player.GetComponentInChildren<SaberToolControl>();
        saber.transform.localPosition = new Vector3(0.3f, 1.2f, 0.4f);
        tools.Saber = saber.gameObject;
        saber.SaberDmgCol = Part(saber.gameObject, "SaberDmgCol", new Vector3(0, 0, 0.5f), false);
        saber.SaberDmgCol.AddComponent<SaberDmgCol>().FromSaberToolControl = saber;
        var saberCol = saber.SaberDmgCol.AddComponent<CapsuleCollider>();
        saberCol.radius = 0.1f; saberCol.height = 0.9f;
        saber.gameObject.SetActive(false);

        tools.Hammer = Part(player, "Hammer", new Vector3(0.3f, 1.2f, 0.4f), false);
        tools.Lamp = Part(player, "Lamp", new Vector3(-0.3f, 1.2f, 0.3f), false);
        tools.LandMineTool = Part(player, "LandMineTool", new Vector3(0, 1f, 0.4f), false);
        tools.LandMinePrefab = LandMinePrefab();

        var grenades = player.GetComponentInChildren<HandGrenadeToolControl>();
        grenades.RainsGrenadeTool = Part(grenades.gameObject, "RainsGrenadeTool", Vector3.zero, false);
        grenades.KetchumGrenadeTool = Part(grenades.gameObject, "KetchumGrenadeTool", Vector3.zero, false);
        grenades.RainsGrenadePrefab = GrenadePrefab("RainsGrenade", false);
        grenades.KetchumGrenadePrefab = GrenadePrefab("KetchumGrenade", true);

        BuildHud(ui);
        BuildSounds();
        Engine.Find<HorseManager>().HorseT1 = HorsePrefab();
        BuildHospitals(buildIndex);

        // A crate of land mines and the observation balloon behind the start, near the front line.
        var crate = new GameObject("LandMineSupplyCrate") { tag = "LandMineSupply" };
        crate.transform.position = new Vector3(0, 0, -5f);
        crate.AddComponent<LandMineSupplyCrate>().MinesInCrate = 4;
        var crateCol = crate.AddComponent<SphereCollider>();
        crateCol.radius = 1.2f; crateCol.isTrigger = true;
        Engine.Find<BalloonControl>().transform.position = new Vector3(3f, 0, -12f);
    }

    /// <summary>Dry land 0.2 above the water line (0) with a lake ahead of the start (15 m to 130 m north), 5 m deep.</summary>
    static Terrain BuildGround()
    {
        var ground = new GameObject("Terrain") { tag = "Terrain" };
        ground.transform.position = new Vector3(-500f, -5f, -500f);
        var data = ground.AddComponent<Terrain>().terrainData;
        data.heightmapResolution = 65;
        data.size = new Vector3(1000f, 10f, 1000f);
        var heights = new float[65, 65];
        for (int z = 0; z < 65; z++)
            for (int x = 0; x < 65; x++) heights[z, x] = z >= 34 && z <= 40 ? 0f : 0.52f;
        data.SetHeights(0, 0, heights);
        return ground.GetComponent<Terrain>();
    }

    /// <summary>The HUD panels the tools open and close: hidden until a button or the player's surroundings show them.</summary>
    static void BuildHud(GameMainUI ui)
    {
        string[] hidden = { "ToolMenuUI", "MenuUI", "MapUI", "ResourcesUI", "SkillsUI", "Map", "HammerUI", "BalloonUI", "MusketUI", "MusketTextUI", "SniperTextUI",
            "RepeaterTextUI", "OfficerUI", "HorseUI", "HorseMountedUI", "StatsUI", "BinocularsUI", "LandMineSupplyCrateUI", "LandMineUI", "ScopeTexMalcolm",
            "ScopeTexCrosshairMalcolm", "GrenadeThrowCSAButton", "GrenadeThrowUnionButton", "BayonetButton", "RedDmgSplatter", "CannonOperateUI" };
        foreach (string name in hidden) typeof(GameMainUI).GetField(name).SetValue(ui, Part(ui.gameObject, name, Vector3.zero, false));
        ui.MountHorseButton = Part(ui.HorseUI, "MountHorseButton", Vector3.zero);
        ui.MusketFireButton = Part(ui.MusketUI, "MusketFireButton", Vector3.zero).AddComponent<Button>();
        ui.MusketReloadButton = Part(ui.MusketUI, "MusketReloadButton", Vector3.zero, false).AddComponent<Button>();
        ui.RevolverFireButton = Part(ui.OfficerUI, "RevolverFireButton", Vector3.zero).AddComponent<Button>();
        ui.RevolverReloadButton = Part(ui.OfficerUI, "RevolverReloadButton", Vector3.zero, false).AddComponent<Button>();
        ui.RevolverTextsCSA = Part(ui.OfficerUI, "RevolverTextsCSA", Vector3.zero);
        ui.RevolverTextsUnion = Part(ui.OfficerUI, "RevolverTextsUnion", Vector3.zero);
        ui.StatsText = Part(ui.StatsUI, "StatsText", Vector3.zero).AddComponent<Text>();
        ui.StatsSkills = Part(ui.StatsUI, "StatsSkills", Vector3.zero).AddComponent<Text>();
        ui.FadeToBlack = Part(ui.gameObject, "FadeToBlack", Vector3.zero, false);
        ui.FadeToBlack.AddComponent<RawImage>();
        ui.FadeToBlack.AddComponent<FadeBlack>();

        // The balloon's panel: its near buttons, and the flight buttons once aboard.
        var balloonUI = Engine.Find<BalloonUI>();
        balloonUI.transform.SetParent(ui.BalloonUI.transform, false);
        balloonUI.NearBalloonUI = Part(balloonUI.gameObject, "NearBalloonUI", Vector3.zero);
        balloonUI.OperateBalloonUI = Part(balloonUI.gameObject, "OperateBalloonUI", Vector3.zero, false);
        balloonUI.ReturnBalloonButton = Part(balloonUI.OperateBalloonUI, "ReturnBalloonButton", Vector3.zero);

        var weapons = Engine.Find<WeaponsMenuUI>();
        weapons.WeaponsMenu = Part(weapons.gameObject, "WeaponsMenu", Vector3.zero, false);
        var quick = Engine.Find<QuickTextUI>();
        (quick.QuickTextDisplayUI, quick.QuickTextDisplay) = Label(quick.gameObject, "QuickText");
        (quick.QuickHeadlineTextDisplayUI, quick.QuickHeadlineTextDisplay) = Label(quick.gameObject, "QuickHeadlineText");
        (quick.QuickTextColorDisplayUI, quick.QuickTextColorDisplay) = Label(quick.gameObject, "QuickTextColor");

        // The rifles' name labels, by faction.
        new GameObject("MusketUI", typeof(MusketUI));
        new GameObject("SniperUI", typeof(SniperUI));
    }

    static (GameObject, Text) Label(GameObject holder, string name)
    {
        GameObject panel = Part(holder, name + "DisplayUI", Vector3.zero, false);
        return (panel, Part(panel, name + "Display", Vector3.zero).AddComponent<Text>());
    }

    /// <summary>The voices the hits and wounds pick from at random.</summary>
    static void BuildSounds()
    {
        var clips = Engine.Find<SoundClips>();
        foreach (var list in new[] { clips.WoundedAndDeathVoices, clips.DeathScreamVoices, clips.PlayerWoundedSounds, clips.PlayerDeathSounds })
            for (int i = list.Count; i < 4; i++) list.Add(new AudioClip());
    }

    /// <summary>A field hospital of each side in every sector of the scene, the Confederate ones west, the Union ones east.</summary>
    static void BuildHospitals(int buildIndex)
    {
        var manager = Engine.Find<HospitalManager>();
        int n = 0;
        foreach (int sector in SectorsOfScene[buildIndex])
        {
            foreach (string side in new[] { "Confederate", "Union" })
            {
                var hospital = new GameObject(side + "FieldHospital" + sector, typeof(HospitalControl));
                hospital.transform.position = new Vector3(side == "Union" ? 150f : -150f, 0, -100f - 50f * n);
                ((System.Collections.Generic.List<GameObject>)typeof(HospitalManager).GetField(side + "FieldHospitals" + sector).GetValue(manager)).Add(hospital);
            }
            n++;
        }
    }

    /// <summary>The player's bullet: a small fast ball that ends at what it strikes.</summary>
    static GameObject BulletPrefab()
    {
        var bullet = new GameObject("MusketBullet");
        var rb = bullet.AddComponent<Rigidbody>();
        rb.mass = 0.05f;
        bullet.AddComponent<SphereCollider>().radius = 0.05f;
        var projectile = bullet.AddComponent<MusketProjectile>();
        projectile.ProjectileRigidbody = rb;
        projectile.Renderer = bullet.AddComponent<MeshRenderer>();
        projectile.TrailRenderer = bullet.AddComponent<TrailRenderer>();
        return Engine.Prefab(bullet);
    }

    /// <summary>The player's grenade (ShotByPlayer), its blast trigger and its smoke.</summary>
    static GameObject GrenadePrefab(string name, bool union)
    {
        var grenade = new GameObject(name);
        grenade.AddComponent<Rigidbody>().mass = 1f;
        grenade.AddComponent<SphereCollider>().radius = 0.05f;
        grenade.AddComponent<MeshRenderer>();
        var script = grenade.AddComponent<HandGrenade>();
        script.ShotByPlayer = true;
        script.GrenadeType = union ? 1 : 0;
        script.ShellExplosionAudioSource = grenade.AddComponent<AudioSource>();
        script.ShellIncomingAudioSource = script.ShellExplosionAudioSource;
        script.ExplosionParticleSystem = Engine.Prefab(new GameObject(name + "Explosion", typeof(ParticleSystem)));
        script.ExplosionSmokeLingerParticleSystem = Engine.Prefab(new GameObject(name + "Smoke", typeof(ParticleSystem)));
        var blast = new GameObject(name + "DmgCol");
        blast.AddComponent<HandGrenadeDmgCol>().UnionTypeGrenade = union;
        var blastCol = blast.AddComponent<SphereCollider>();
        blastCol.radius = 6f; blastCol.isTrigger = true;
        script.HandGrenadeDmgColPrefab = Engine.Prefab(blast);
        return Engine.Prefab(grenade);
    }

    /// <summary>A mine: the pressure trigger on top, the blast trigger (off until it goes), smoke, fire and sound.</summary>
    static GameObject LandMinePrefab()
    {
        var mine = new GameObject("LandMine");
        var control = mine.AddComponent<LandmineControl>();
        control.LandmineMeshRend = mine.AddComponent<MeshRenderer>();
        control.LandmineAudioSource = mine.AddComponent<AudioSource>();
        var detect = Part(mine, "LandmineDetect", Vector3.zero);
        detect.AddComponent<LandmineDetect>().FromLandmineControl = control;
        var detectCol = detect.AddComponent<SphereCollider>();
        detectCol.radius = 0.5f; detectCol.isTrigger = true;
        control.LandmineDmgCol = Part(mine, "LandmineDmgCol", Vector3.zero, false);
        control.LandmineDmgCol.AddComponent<LandmineDmgCol>().FromLandMineControl = control;
        var blastCol = control.LandmineDmgCol.AddComponent<SphereCollider>();
        blastCol.radius = 4f; blastCol.isTrigger = true;
        control.LandmineSmokeParticleSystem = Part(mine, "LandmineSmoke", Vector3.zero, false);
        control.LandmineFireParticleSystem = Part(mine, "LandmineFire", Vector3.zero, false);
        return Engine.Prefab(mine);
    }

    /// <summary>The player's horse: body and feet, the trigger the player's detection meets, blood, sound.</summary>
    static GameObject HorsePrefab()
    {
        var horse = new GameObject("HorseT1") { tag = "Horse" };
        var control = horse.AddComponent<HorseControl>();
        control.HorseRigidbody = control.HorseUpperBodyRigidbody = horse.AddComponent<Rigidbody>();
        control.HorseRigidbody.mass = 3000f; control.HorseRigidbody.drag = 0.25f;
        control.HorseRigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        control.HorseBodyCol = horse.AddComponent<CapsuleCollider>();
        control.HorseBodyCol.center = new Vector3(0, 1.2f, 0); control.HorseBodyCol.radius = 0.6f; control.HorseBodyCol.height = 1.2f;
        control.HorseFeetCol = horse.AddComponent<CapsuleCollider>();
        control.HorseFeetCol.center = new Vector3(0, 0.5f, 0); control.HorseFeetCol.radius = 0.4f; control.HorseFeetCol.height = 1f;
        var reach = horse.AddComponent<SphereCollider>();
        reach.center = new Vector3(0, 1f, 0); reach.radius = 3f; reach.isTrigger = true;
        control.HorseAnimator = horse.AddComponent<Animator>();
        control.HorseAudioSource = horse.AddComponent<AudioSource>();
        control.HorseMesh = Part(horse, "HorseMesh", Vector3.zero);
        control.HorseMesh.AddComponent<MeshRenderer>();
        control.BloodSplatterParticles = Part(horse, "BloodSplatterParticles", Vector3.zero, false);
        control.HorseHealth = 150f; control.HorseAttitude = 1f; control.HorseSpeed = 1f; control.SpeedMultiplier = 1f; control.RotationSpeedFactor = 1f;
        return Engine.Prefab(horse);
    }

    static GameObject Part(GameObject parent, string name, Vector3 localPosition, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        if (!active) go.SetActive(false);
        return go;
    }
}
