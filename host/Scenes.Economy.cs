// The economy's part of a sector: the land's terrain, the build menu's prefabs, the crop fields, a
// plantation's overseer and workers, a pickup and floating rubble, the HUD panels they open.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void BuildEconomyParts(int buildIndex)
    {
        // The land: a terrain the parts before this one made, or a 200 x 200 one centred on the sector's origin.
        Terrain terrain = InScene<Terrain>() ?? MakeTerrain("Terrain", new Vector3(-100, -1, -100));
        var modManager = InScene<TerrainModManager>();
        modManager.TerrainMain = terrain;
        var heightMod = modManager.gameObject.AddComponent<TerrainHeightMod>();
        heightMod.FromTerrainModManager = modManager;
        heightMod.DigDepthFactor = 0.005f;
        modManager.FromTerrainHeightMod = heightMod;
        DetailPrototype[] crops = terrain.terrainData.detailPrototypes;
        var detailMod = InScene<TerrainDetailMod>();
        if (crops.Length >= 4) { detailMod.Cotton = crops[0]; detailMod.Tobacco = crops[1]; detailMod.Sugar = crops[2]; detailMod.Yams = crops[3]; }
        var terrainManager = new GameObject("TerrainManager").AddComponent<TerrainManager>();
        terrainManager.Terrains.Add(terrain);
        (terrainManager.PixelErrorQL2, terrainManager.PixelErrorQL3, terrainManager.PixelErrorQL4) = (8f, 5f, 3f);
        (terrainManager.BaseMapDistanceQL2, terrainManager.BaseMapDistanceQL3, terrainManager.BaseMapDistanceQL4) = (500f, 1000f, 2000f);
        (terrainManager.DetailDensityQL2, terrainManager.DetailDensityQL3, terrainManager.DetailDensityQL4) = (0.5f, 0.75f, 1f);
        (terrainManager.DetailDistanceQL2, terrainManager.DetailDistanceQL3, terrainManager.DetailDistanceQL4) = (60f, 100f, 150f);
        (terrainManager.BillBoardStartQL2, terrainManager.BillBoardStartQL3, terrainManager.BillBoardStartQL4) = (50f, 100f, 200f);
        (terrainManager.TreeDistanceQL2, terrainManager.TreeDistanceQL3, terrainManager.TreeDistanceQL4) = (500f, 1000f, 2000f);
        SetUpAutoGenDetail(InScene<TerrainAutoGenDetail>(), terrain);

        // The build menu's works: each a prefab as the scene's BuildManager holds it.
        var build = InScene<BuildManager>();
        build.Barricade ??= WorkPrefab("Barricade", "Building");
        build.Cottonbale ??= WorkPrefab("Cottonbale", "Building");
        build.Gabion ??= WorkPrefab("Gabion", "Building");
        build.FenceRailLink ??= WorkPrefab("FenceRailLink", "Building");
        build.BlockHouse ??= WorkPrefab("BlockHouse", "Building");
        build.NapoleonCannon ??= WorkPrefab("NapoleonCannon", "Cannon", typeof(CannonControl));
        build.ThreeInch ??= WorkPrefab("ThreeInch", "Cannon", typeof(CannonControl));
        build.Parrott ??= WorkPrefab("Parrott", "Cannon", typeof(CannonControl));
        build.Howitzer ??= WorkPrefab("Howitzer", "Cannon", typeof(CannonControl));
        build.Pounder42Gun ??= WorkPrefab("Pounder42Gun", "Cannon", typeof(Gun42PounderControl));
        build.DahlgrenCSA ??= WorkPrefab("DahlgrenCSA", "Cannon", typeof(Gun42PounderControl));
        build.DahlgrenUnion ??= WorkPrefab("DahlgrenUnion", "Cannon", typeof(Gun42PounderControl));
        build.Mortar ??= WorkPrefab("Mortar", "Mortar", typeof(MortarControl));
        build.Gatling ??= WorkPrefab("Gatling", "GatlingGun", typeof(GatlingGunControl));
        build.Camp ??= WorkPrefab("Camp", "Building");
        build.OfficersTent ??= WorkPrefab("OfficersTent", "Building");
        build.CampFire ??= WorkPrefab("CampFire", "Untagged");
        build.FieldHospital ??= WorkPrefab("FieldHospital", "Building");
        build.Base ??= WorkPrefab("Base", "Building");
        build.LandMineCrate ??= WorkPrefab("LandMineCrate", "LandMineSupply");
        build.RocketCSA ??= WorkPrefab("RocketCSA", "Rocket");
        build.RocketUnion ??= WorkPrefab("RocketUnion", "Rocket");
        build.Balloon ??= WorkPrefab("Balloon", "Untagged");

        // Crop fields: a trigger that counts the workers standing in it.
        var fields = InScene<FieldManager>();
        fields.CottonFieldPrefab ??= FieldPrefab("CottonField", 1);
        fields.TobaccoFieldPrefab ??= FieldPrefab("TobaccoField", 2);
        fields.SugarFieldPrefab ??= FieldPrefab("SugarField", 3);
        fields.YamsFieldPrefab ??= FieldPrefab("YamsField", 4);
        // The placement checker goes with the player: four corner probes around where a field would lie.
        var checker = InScene<FieldLocationChecker>();
        GameObject player = Engine.Objects.FirstOrDefault(o => o.name == "Player");
        if (player != null) checker.transform.SetParent(player.transform, false);
        // A body of its own, so the probes' triggers reach the checker and not the player's scripts.
        checker.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        for (int corner = 1; corner <= 4; corner++)
        {
            var probe = new GameObject("FieldCorner" + corner);
            probe.transform.SetParent(checker.transform, false);
            probe.transform.localPosition = new Vector3(corner % 2 == 1 ? -8 : 8, 0, corner <= 2 ? -8 : 8);
            probe.AddComponent<SphereCollider>().isTrigger = true;
            var c = probe.AddComponent<FieldLocationCheckerCorner>();
            c.CornerNr = corner;
            c.FromFieldLocationChecker = checker;
        }

        // A plantation north-east of the start: its overseer and three workers.
        Human("Overseer", "Overseer", "Mr. Tate", new Vector3(40, 1, 28)).AddComponent<OverseerControl>();
        foreach (var (name, worker, x, z) in new[] { ("Worker1", "Sam", 40, 40), ("Worker2", "Amos", 42, 41), ("Worker3", "Eli", 38, 42) })
            Human(name, "Slave", worker, new Vector3(x, 1, z)).GetComponent<HumanMotor>().MoveActivity = 0.1f; // field hands mostly stand at their work

        // A wood pickup west of the start, and floating rubble to the south.
        var pickup = new GameObject("WoodPickup").AddComponent<ResFoundControl>();
        pickup.transform.position = new Vector3(-20, 0.5f, 0);
        pickup.Wood = true;
        var rubble = new GameObject("Rubble").AddComponent<RubbleControl>();
        rubble.transform.position = new Vector3(0, 0, -60);
        rubble.PreplacedLoot = true;

        // The HUD's panels for these jobs, hidden until their buttons or the player's approach show them.
        var ui = InScene<GameMainUI>();
        ui.HammerUI ??= Panel(ui, "HammerUI");
        ui.BuildUI ??= Panel(ui, "BuildUI");
        ui.ResourcesUI ??= Panel(ui, "ResourcesUI");
        ui.ResourcesText ??= Panel(ui.ResourcesUI, "ResourcesText").AddComponent<Text>();
        ui.ResourcesText.gameObject.SetActive(true);
        ui.SlaveUI ??= Panel(ui, "SlaveUI");
        if (ui.SlaveUI.GetComponent<SlaveUI>() == null) ui.SlaveUI.AddComponent<SlaveUI>();
        ui.OverseerUI ??= Panel(ui, "OverseerUI");
        if (ui.OverseerUI.GetComponent<OverseerUI>() == null) ui.OverseerUI.AddComponent<OverseerUI>();
        ui.OverseerMainUI ??= Panel(ui.OverseerUI, "OverseerMainUI");
        ui.OverseerMainUI.SetActive(true);
        ui.OverseerCoercionUI ??= Panel(ui.OverseerUI, "OverseerCoercionUI");
    }

    static T InScene<T>() where T : Component => Engine.Objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

    /// <summary>A flat terrain of 200 x 200 whose ground lies at world height 0, with three ground textures
    /// and five detail layers (cotton, tobacco, sugar, yams, seedlings).</summary>
    public static Terrain MakeTerrain(string name, Vector3 position)
    {
        var terrain = new GameObject(name).AddComponent<Terrain>();
        terrain.transform.position = position;
        TerrainData data = terrain.terrainData;
        data.heightmapResolution = 129;
        data.size = new Vector3(200, 20, 200);
        var heights = new float[129, 129];
        for (int y = 0; y < 129; y++) for (int x = 0; x < 129; x++) heights[y, x] = 0.05f;
        data.SetHeights(0, 0, heights);
        data.alphamapLayers = 3;
        data.alphamapResolution = 128;
        data.detailPrototypes = Enumerable.Range(0, 5).Select(_ => new DetailPrototype()).ToArray();
        data.detailResolution = 128;
        return terrain;
    }

    /// <summary>The editor tool's settings: the terrains it works on, ten grass textures and their sizes.</summary>
    public static void SetUpAutoGenDetail(TerrainAutoGenDetail tool, Terrain terrain)
    {
        tool.Terrain1 = tool.Terrain2 = tool.Terrain3 = tool.Terrain4 = tool.Terrain5 = tool.Terrain6 = tool.Terrain7 = tool.Terrain8 = terrain;
        tool.DetailTextures = Enumerable.Range(0, 10).Select(_ => new Texture2D()).ToArray();
        tool.DetailTextureToPlace = 4;
        tool.detailCountPerDetailPixel = 4;
        tool.MinDetailHeight = -40f;
        tool.MaxDetailHeight = 40f;
        tool.GrassFactor = 1f;
        tool.GrassFrequency = 0.5f;
        (tool.GrassWindSpeed, tool.GrassWindAmount, tool.GrassWindStrength, tool.GrassWindTint) = (0.4f, 0.3f, 0.5f, new Color(0.7f, 0.6f, 0.5f, 1f));
        (tool.Texture1MinWidth, tool.Texture1MaxWidth, tool.Texture1MinHeight, tool.Texture1MaxHeight) = (0.5f, 1f, 0.4f, 0.8f);
        (tool.Texture2MinWidth, tool.Texture2MaxWidth, tool.Texture2MinHeight, tool.Texture2MaxHeight) = (0.8f, 1.2f, 0.8f, 1.4f);
        (tool.Texture3MinWidth, tool.Texture3MaxWidth, tool.Texture3MinHeight, tool.Texture3MaxHeight) = (0.6f, 1.4f, 0.3f, 0.9f);
    }

    /// <summary>A work the build menu places: a solid box with the tag the game knows it by and its scripts.</summary>
    static GameObject WorkPrefab(string name, string tag, params Type[] scripts)
    {
        var go = new GameObject(name, scripts) { tag = tag };
        go.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 1);
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) Wire(mb, 0);
        return Engine.Prefab(go);
    }

    /// <summary>A crop field of type 1-4: a 30 x 30 trigger that counts the workers inside it.</summary>
    static GameObject FieldPrefab(string tag, int fieldType)
    {
        var go = new GameObject(tag) { tag = tag };
        var trigger = go.AddComponent<BoxCollider>();
        trigger.size = new Vector3(30, 4, 30);
        trigger.isTrigger = true;
        var field = go.AddComponent<FieldControl>();
        field.FieldType = fieldType;
        go.AddComponent<FieldDetect>().FromFieldControl = field;
        return Engine.Prefab(go);
    }

    /// <summary>A walking person: a trigger body the player and fields notice, held on the ground.</summary>
    static GameObject Human(string name, string tag, string personName, Vector3 position)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = position;
        var body = go.AddComponent<Rigidbody>();
        body.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
        var shape = go.AddComponent<CapsuleCollider>();
        shape.radius = 1.5f;
        shape.isTrigger = true;
        var ai = go.AddComponent<HumanAI>();
        var motor = go.AddComponent<HumanMotor>();
        motor.FromHumanAI = ai;
        motor.HumanRigidBody = body;
        motor.HumanAnimator = go.AddComponent<Animator>();
        go.AddComponent<HumanStats>().Name = personName;
        return go;
    }

    static GameObject Panel(Component parent, string name) => Panel(parent.gameObject, name);

    static GameObject Panel(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.SetActive(false);
        return go;
    }
}
