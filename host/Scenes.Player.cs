// The player's part of a sector's battlefield: the body, head camera and tools, the HUD panels the tools
// open, the land and the river, the player's prefabs (bullet, grenades, mine, horse), the field hospitals,
// a mine crate and the balloon, as the sector scenes and their prefabs would hold them.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The sectors each battlefield scene holds (the scene a sector loads, as in GameManager).</summary>
    static readonly int[][] PlayerSectorsOfScene = { new int[0], new[] { 7 }, new[] { 8 }, new[] { 10 }, new[] { 9 }, new[] { 11 }, new[] { 3, 4, 5 }, new[] { 1, 2, 6 }, new[] { 12 } };

    /// <summary>
    /// The player must already carry PlayerMotor, PlayerStats, PlayerTools and a Rigidbody, with
    /// the musket, revolver, sabre and grenade tool controls among its children; a missing one is
    /// null and throws at its first use. buildIndex picks the hospitals' sectors from
    /// PlayerSectorsOfScene, whose index 0 is empty, so that scene gets none.
    /// </summary>
    static partial void BuildPlayerParts(GameObject player, int buildIndex)
    {
        // The ground is made before anything is placed on it.
        PlayerGround();
        var motor = player.GetComponent<PlayerMotor>();
        var stats = player.GetComponent<PlayerStats>();
        var tools = player.GetComponent<PlayerTools>();
        var ui = Engine.Find<GameMainUI>();

        // The body (its capsule 2 m tall about the pivot), rotation held upright; drag stands in for the ground's friction.
        var body = player.GetComponent<Rigidbody>();
        // FreezeRotation locks all three axes, so collisions never tip or spin the body.
        body.mass = 70f; body.drag = 3f; body.angularDrag = 0.5f; body.constraints = RigidbodyConstraints.FreezeRotation;
        motor.PlayerRigidbody = body;
        motor.FromPlayerStats = stats;
        motor.SpeedMultiplier = 1f;
        motor.MusketAudioSource = player.AddComponent<AudioSource>();
        // The command detector is a trigger sphere at the body's origin with the default 0.5 m
        // radius.
        motor.CommandDetectCol = PlayerPart(player, "CommandDetectCol", Vector3.zero).AddComponent<SphereCollider>();
        motor.CommandDetectCol.isTrigger = true;
        stats.FromPlayerMotor = motor;
        stats.Health = 100;
        // A skill gain is a point (a "Revolver skill point" in RevolverToolControl), at the odds of SkillManager's SkillGainFraction 0.2.
        var skills = Engine.Find<SkillManager>();
        skills.SkillGain = 1f; skills.SkillGainFraction = 0.2f;

        // The head and its camera, the main camera (CameraMainControl's object); the map camera looks down from above.
        motor.Head = PlayerPart(player, "Head", new Vector3(0, 0.7f, 0));
        // The head sits 0.7 m above the pivot and carries its own animator.
        motor.HeadAnimator = motor.Head.AddComponent<Animator>();
        var mainControl = Engine.Find<CameraMainControl>();
        mainControl.name = "HeadCamera";
        // worldPositionStays false puts the scene's camera object exactly at the head's origin, so
        // it moves with the head.
        mainControl.transform.SetParent(motor.Head.transform, false);
        var headCamera = mainControl.gameObject.AddComponent<Camera>();
        var cameras = Engine.Find<CameraManager>();
        // At start the head camera is both the main camera and the active one.
        cameras.CameraMain = cameras.CameraActive = headCamera;
        var mapCamera = Engine.Find<CameraMapControl>().gameObject;
        cameras.CameraMap = mapCamera.AddComponent<Camera>();
        // 700 is half the view's height in orthographic mode, so the map shows 1400 m top to
        // bottom.
        cameras.CameraMap.orthographicSize = 700f;
        // The map camera object starts hidden.
        mapCamera.SetActive(false);
        mainControl.CameraMain = headCamera;
        mainControl.FarClipPlane = 1000f; mainControl.BinocularsFarClipPlane = 2000f;
        // Five far-clip steps pair with the binocular steps: 400 with 800, 500 with 1200, 600 with
        // 1600, 800 with 2400 and 1200 with 3200. These sit beside the base values of 1000 and
        // 2000.
        mainControl.FarClipPlaneQL.AddRange(new[] { 400f, 500f, 600f, 800f, 1200f });
        mainControl.BinocularsFarClipPlaneQL.AddRange(new[] { 800f, 1200f, 1600f, 2400f, 3200f });

        // The tools the player holds: the rifles (MusketToolControl), the revolver, the sabre, the hammer, the mine.
        var rifles = player.GetComponentInChildren<MusketToolControl>();
        // The rifles are held 0.25 m right, 0.5 m up and 0.3 m ahead of the pivot.
        rifles.transform.localPosition = new Vector3(0.25f, 0.5f, 0.3f);
        tools.Rifles = rifles.gameObject;
        // The four rifle models are inactive children of the rifle tool.
        tools.Musket = PlayerPart(rifles.gameObject, "Musket", Vector3.zero, false);
        tools.WhitworthRifle = PlayerPart(rifles.gameObject, "WhitworthRifle", Vector3.zero, false);
        tools.HenryRepeater = PlayerPart(rifles.gameObject, "HenryRepeater", Vector3.zero, false);
        tools.SpencerRepeater = PlayerPart(rifles.gameObject, "SpencerRepeater", Vector3.zero, false);
        // One bullet prefab is made here and shared with the revolver below.
        rifles.BulletPrefab = PlayerBulletPrefab();
        rifles.MusketMeleeAttackCol = PlayerPart(rifles.gameObject, "MusketMeleeAttackCol", new Vector3(0, 0, 0.8f), false);
        rifles.MusketMeleeAttackCol.AddComponent<MusketMeleeAttackCol>();
        // The melee sphere stays solid (isTrigger keeps its default of false) while the bayonet
        // capsule is a trigger. Both start inactive, the melee one 0.8 m ahead and the bayonet 1.2
        // m ahead.
        rifles.MusketMeleeAttackCol.AddComponent<SphereCollider>().radius = 0.3f;
        rifles.MusketBayonetAttackCol = PlayerPart(rifles.gameObject, "MusketBayonetAttackCol", new Vector3(0, 0, 1.2f), false);
        rifles.MusketBayonetAttackCol.AddComponent<MusketBayonetAttackCol>();
        var bayonetCol = rifles.MusketBayonetAttackCol.AddComponent<CapsuleCollider>();
        bayonetCol.radius = 0.1f; bayonetCol.height = 0.8f; bayonetCol.isTrigger = true;
        // Each name must be a public GameObject field of MusketToolControl, or the reflection call
        // throws.
        foreach (string name in new[] { "MusketSmokeParticles", "MusketSmokeLingerParticles", "MusketFireParticles", "RamRod" })
            typeof(MusketToolControl).GetField(name).SetValue(rifles, PlayerPart(rifles.gameObject, name, Vector3.zero, false));

        var revolver = player.GetComponentInChildren<RevolverToolControl>();
        revolver.transform.localPosition = new Vector3(0.25f, 0.4f, 0.3f);
        revolver.BulletPrefab = rifles.BulletPrefab;
        tools.RevolverLeMat = revolver.gameObject;
        // The second revolver is an empty object on the player itself, not under the first
        // revolver; it takes the same local position and starts hidden.
        tools.RevolverColt = PlayerPart(player, "RevolverColt", revolver.transform.localPosition, false);
        // The revolver starts hidden, leaving the rifles as the tool shown.
        revolver.gameObject.SetActive(false);

        var saber = player.GetComponentInChildren<SaberToolControl>();
        saber.transform.localPosition = new Vector3(0.3f, 0.2f, 0.4f);
        tools.Saber = saber.gameObject;
        // The sabre's damage collider sits 0.5 m ahead of the sabre, inactive and linked back to
        // its tool. Its capsule is left solid.
        saber.SaberDmgCol = PlayerPart(saber.gameObject, "SaberDmgCol", new Vector3(0, 0, 0.5f), false);
        saber.SaberDmgCol.AddComponent<SaberDmgCol>().FromSaberToolControl = saber;
        var saberCol = saber.SaberDmgCol.AddComponent<CapsuleCollider>();
        saberCol.radius = 0.1f; saberCol.height = 0.9f;
        saber.gameObject.SetActive(false);

        // The hammer, lamp and mine tool are empty inactive objects on the player.
        tools.Hammer = PlayerPart(player, "Hammer", new Vector3(0.3f, 0.2f, 0.4f), false);
        tools.Lamp = PlayerPart(player, "Lamp", new Vector3(-0.3f, 0.2f, 0.3f), false);
        tools.LandMineTool = PlayerPart(player, "LandMineTool", new Vector3(0, 0f, 0.4f), false);
        tools.LandMinePrefab = PlayerMinePrefab();

        var grenades = player.GetComponentInChildren<HandGrenadeToolControl>();
        grenades.RainsGrenadeTool = PlayerPart(grenades.gameObject, "RainsGrenadeTool", Vector3.zero, false);
        grenades.KetchumGrenadeTool = PlayerPart(grenades.gameObject, "KetchumGrenadeTool", Vector3.zero, false);
        // The first grenade gets type 0 and the second, built with the union flag, gets type 1.
        grenades.RainsGrenadePrefab = PlayerGrenadePrefab("RainsGrenade", false);
        grenades.KetchumGrenadePrefab = PlayerGrenadePrefab("KetchumGrenade", true);

        PlayerHud(ui);
        PlayerSounds();
        // The horse prefab fills the manager's HorseT1 slot.
        Engine.Find<HorseManager>().HorseT1 = PlayerHorsePrefab();
        FieldHospitals(buildIndex);

        // A crate of land mines 5 m behind the start, the observation balloon 12 m behind it.
        Vector3 start = StartMarkerPos(false, 1), back = -(Quaternion.Euler(0, StartMarkerYaw(false, 1), 0) * Vector3.forward);
        // back is the marker's yaw turned into a flat forward vector and negated. At yaw 90
        // forward is +x, so the crate sits 5 m toward -x and the balloon 12 m toward -x.
        var crate = new GameObject("LandMineSupplyCrate") { tag = "LandMineSupply" };
        crate.transform.position = start + back * 5f;
        // The crate holds 4 mines inside a 1.2 m trigger sphere.
        crate.AddComponent<LandMineSupplyCrate>().MinesInCrate = 4;
        var crateCol = crate.AddComponent<SphereCollider>();
        crateCol.radius = 1.2f; crateCol.isTrigger = true;
        Engine.Find<BalloonControl>().transform.position = start + back * 12f;
    }

    /// <summary>
    /// The sector's land, as the economy's part makes it (it works on the scene's first terrain), and south of
    /// its edge (z -100) the river's bed, 6 m under the water line.
    /// </summary>
    static void PlayerGround()
    {
        // The land's corner is at (-100, -1, -100), and it is tagged so both grounds share the
        // "Terrain" tag.
        MakeTerrain("Terrain", new Vector3(-100, -1, -100)).tag = "Terrain";
        var bed = new GameObject("Riverbed") { tag = "Terrain" }.AddComponent<Terrain>();
        // The bed's corner lies 60 m south of the land's. At 60 m long it covers z -160 to -100 up
        // to the land's edge, and x -100 to 100, with its lowest point at y -6.
        bed.transform.position = new Vector3(-100, -6, -160);
        bed.terrainData.size = new Vector3(200, 10, 60);
    }

    /// <summary>The HUD panels the tools open and close: hidden until a button or the player's surroundings show them.</summary>
    static void PlayerHud(GameMainUI ui)
    {
        // Every name must be a public GameObject field of GameMainUI. Each becomes an inactive
        // child of the UI, and names not ending in "UI", such as "Map", are kept as they are.
        string[] hidden = { "ToolMenuUI", "MenuUI", "MapUI", "ResourcesUI", "SkillsUI", "Map", "HammerUI", "BalloonUI", "MusketUI", "MusketTextUI", "SniperTextUI",
            "RepeaterTextUI", "OfficerUI", "HorseUI", "HorseMountedUI", "StatsUI", "BinocularsUI", "LandMineSupplyCrateUI", "LandMineUI", "ScopeTexMalcolm",
            "ScopeTexCrosshairMalcolm", "GrenadeThrowCSAButton", "GrenadeThrowUnionButton", "BayonetButton", "RedDmgSplatter", "CannonOperateUI" };
        // A panel's object is named as the program's screen lists it ("MusketUI" -> "MusketPanel").
        foreach (string name in hidden)
            typeof(GameMainUI).GetField(name).SetValue(ui, PlayerPart(ui.gameObject, name.EndsWith("UI") ? name.Substring(0, name.Length - 2) + "Panel" : name, Vector3.zero, false));
        // The three labels move under the musket panel and keep their local place, so they show
        // only with it.
        foreach (GameObject label in new[] { ui.MusketTextUI, ui.SniperTextUI, ui.RepeaterTextUI }) label.transform.SetParent(ui.MusketUI.transform, false);
        // The mount button is active itself but is seen only while its hidden horse panel is
        // shown.
        ui.MountHorseButton = PlayerPart(ui.HorseUI, "MountHorseButton", Vector3.zero);
        ui.MusketFireButton = PlayerPart(ui.MusketUI, "MusketFireButton", Vector3.zero).AddComponent<Button>();
        // The reload buttons start hidden, while the fire buttons start shown within their hidden
        // panels.
        ui.MusketReloadButton = PlayerPart(ui.MusketUI, "MusketReloadButton", Vector3.zero, false).AddComponent<Button>();
        ui.RevolverFireButton = PlayerPart(ui.OfficerUI, "RevolverFireButton", Vector3.zero).AddComponent<Button>();
        ui.RevolverReloadButton = PlayerPart(ui.OfficerUI, "RevolverReloadButton", Vector3.zero, false).AddComponent<Button>();
        ui.RevolverTextsCSA = PlayerPart(ui.OfficerUI, "RevolverTextsCSA", Vector3.zero);
        ui.RevolverTextsUnion = PlayerPart(ui.OfficerUI, "RevolverTextsUnion", Vector3.zero);
        ui.StatsText = PlayerPart(ui.StatsUI, "StatsText", Vector3.zero).AddComponent<Text>();
        ui.StatsSkills = PlayerPart(ui.StatsUI, "StatsSkills", Vector3.zero).AddComponent<Text>();
        // The weapons a rank or a branch unlocks: locked until then.
        foreach (string name in new[] { "OfficerWeaponsButton", "RepeaterButton", "SniperButton" })
            typeof(GameMainUI).GetField(name).SetValue(ui, PlayerPart(ui.gameObject, name, Vector3.zero).AddComponent<Button>());
        // The three unlock buttons are visible but cannot be clicked.
        ui.OfficerWeaponsButton.interactable = ui.RepeaterButton.interactable = ui.SniperButton.interactable = false;
        // The fade overlay is hidden, with its image and fade script already attached.
        ui.FadeToBlack = PlayerPart(ui.gameObject, "FadeToBlack", Vector3.zero, false);
        ui.FadeToBlack.AddComponent<RawImage>();
        ui.FadeToBlack.AddComponent<FadeBlack>();

        // The balloon's panel: its near buttons, and the flight buttons once aboard.
        var balloonUI = Engine.Find<BalloonUI>();
        // The balloon UI moves under the hidden balloon panel. Its near panel is on, while the
        // flight panel and its return button are hidden.
        balloonUI.transform.SetParent(ui.BalloonUI.transform, false);
        balloonUI.NearBalloonUI = PlayerPart(balloonUI.gameObject, "NearBalloonPanel", Vector3.zero);
        balloonUI.OperateBalloonUI = PlayerPart(balloonUI.gameObject, "OperateBalloonPanel", Vector3.zero, false);
        balloonUI.ReturnBalloonButton = PlayerPart(balloonUI.OperateBalloonUI, "ReturnBalloonButton", Vector3.zero);

        var weapons = Engine.Find<WeaponsMenuUI>();
        weapons.WeaponsMenu = PlayerPart(weapons.gameObject, "WeaponsMenu", Vector3.zero, false);
        // Each quick text gets an inactive panel and an active Text child (see PlayerLabel).
        var quick = Engine.Find<QuickTextUI>();
        (quick.QuickTextDisplayUI, quick.QuickTextDisplay) = PlayerLabel(quick.gameObject, "QuickText");
        (quick.QuickHeadlineTextDisplayUI, quick.QuickHeadlineTextDisplay) = PlayerLabel(quick.gameObject, "QuickHeadlineText");
        (quick.QuickTextColorDisplayUI, quick.QuickTextColorDisplay) = PlayerLabel(quick.gameObject, "QuickTextColor");
    }

    static (GameObject, Text) PlayerLabel(GameObject holder, string name)
    {
        // Names follow a pattern, for example a "QuickTextDisplayUI" panel holding a
        // "QuickTextDisplay" text.
        GameObject panel = PlayerPart(holder, name + "DisplayUI", Vector3.zero, false);
        return (panel, PlayerPart(panel, name + "Display", Vector3.zero).AddComponent<Text>());
    }

    /// <summary>The voices the hits and wounds pick from at random.</summary>
    static void PlayerSounds()
    {
        var clips = Engine.Find<SoundClips>();
        // Each list is padded to at least four blank clips. A list already holding four or more is
        // untouched, and clips already present stay.
        foreach (var list in new[] { clips.WoundedAndDeathVoices, clips.DeathScreamVoices, clips.PlayerWoundedSounds, clips.PlayerDeathSounds })
            for (int i = list.Count; i < 4; i++) list.Add(new AudioClip());
    }

    /// <summary>A field hospital of each side in every sector of the scene, the Confederate ones west, the Union ones east.</summary>
    static void FieldHospitals(int buildIndex)
    {
        // n counts sectors, not hospitals, so both sides' hospitals in one sector share a row.
        var manager = Engine.Find<HospitalManager>();
        int n = 0;
        // For example, buildIndex 6 holds sectors 3, 4 and 5. Its hospitals stand at x -60
        // (Confederate) and x 60 (Union), at z -20, -40 and -60. buildIndex must lie in 0 to 8.
        foreach (int sector in PlayerSectorsOfScene[buildIndex])
        {
            foreach (string side in new[] { "Confederate", "Union" })
            {
                // Each hospital goes into the manager's list found by name, such as
                // "UnionFieldHospitals4". That field must exist for every sector in the table, or
                // GetField returns null and the line throws.
                var hospital = new GameObject(side + "FieldHospital" + sector, typeof(HospitalControl));
                hospital.transform.position = new Vector3(side == "Union" ? 60f : -60f, 0, -20f - 20f * n);
                ((System.Collections.Generic.List<GameObject>)typeof(HospitalManager).GetField(side + "FieldHospitals" + sector).GetValue(manager)).Add(hospital);
            }
            n++;
        }
    }

    /// <summary>The player's bullet: a small fast ball that ends at what it strikes.</summary>
    static GameObject PlayerBulletPrefab()
    {
        // The bullet is a 0.05 kg ball of 5 cm radius, with a renderer and a trail.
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
    static GameObject PlayerGrenadePrefab(string name, bool union)
    {
        var grenade = new GameObject(name);
        grenade.AddComponent<Rigidbody>().mass = 1f;
        grenade.AddComponent<SphereCollider>().radius = 0.05f;
        grenade.AddComponent<MeshRenderer>();
        var script = grenade.AddComponent<HandGrenade>();
        script.ShotByPlayer = true;
        script.GrenadeType = union ? 1 : 0;
        script.ShellExplosionAudioSource = grenade.AddComponent<AudioSource>();
        // The incoming and explosion sounds share one audio source.
        script.ShellIncomingAudioSource = script.ShellExplosionAudioSource;
        script.ExplosionParticleSystem = Engine.Prefab(new GameObject(name + "Explosion", typeof(ParticleSystem)));
        script.ExplosionSmokeLingerParticleSystem = Engine.Prefab(new GameObject(name + "Smoke", typeof(ParticleSystem)));
        var blast = new GameObject(name + "DmgCol");
        blast.AddComponent<HandGrenadeDmgCol>().UnionTypeGrenade = union;
        var blastCol = blast.AddComponent<SphereCollider>();
        // The blast is a 6 m trigger sphere kept as its own prefab.
        blastCol.radius = 6f; blastCol.isTrigger = true;
        script.HandGrenadeDmgColPrefab = Engine.Prefab(blast);
        return Engine.Prefab(grenade);
    }

    /// <summary>A mine: the pressure trigger on top, the blast trigger (off until it goes), smoke, fire and sound.</summary>
    static GameObject PlayerMinePrefab()
    {
        var mine = new GameObject("LandMine");
        var control = mine.AddComponent<LandmineControl>();
        control.LandmineMeshRend = mine.AddComponent<MeshRenderer>();
        control.LandmineAudioSource = mine.AddComponent<AudioSource>();
        var detect = PlayerPart(mine, "LandmineDetect", Vector3.zero);
        detect.AddComponent<LandmineDetect>().FromLandmineControl = control;
        var detectCol = detect.AddComponent<SphereCollider>();
        // The pressure trigger has a 0.5 m radius. The 4 m blast trigger below sits on an inactive
        // object.
        detectCol.radius = 0.5f; detectCol.isTrigger = true;
        control.LandmineDmgCol = PlayerPart(mine, "LandmineDmgCol", Vector3.zero, false);
        control.LandmineDmgCol.AddComponent<LandmineDmgCol>().FromLandMineControl = control;
        var blastCol = control.LandmineDmgCol.AddComponent<SphereCollider>();
        blastCol.radius = 4f; blastCol.isTrigger = true;
        control.LandmineSmokeParticleSystem = PlayerPart(mine, "LandmineSmoke", Vector3.zero, false);
        control.LandmineFireParticleSystem = PlayerPart(mine, "LandmineFire", Vector3.zero, false);
        return Engine.Prefab(mine);
    }

    /// <summary>The player's horse: body and feet, the trigger the player's detection meets, blood, sound.</summary>
    static GameObject PlayerHorsePrefab()
    {
        var horse = new GameObject("HorseT1") { tag = "Horse" };
        var control = horse.AddComponent<HorseControl>();
        // One rigidbody serves as both the body and the upper body. It has a mass of 3000 and a
        // drag of 0.25, and it can turn only about the vertical.
        control.HorseRigidbody = control.HorseUpperBodyRigidbody = horse.AddComponent<Rigidbody>();
        control.HorseRigidbody.mass = 3000f; control.HorseRigidbody.drag = 0.25f;
        control.HorseRigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        control.HorseBodyCol = horse.AddComponent<CapsuleCollider>();
        // The body capsule spans 0.6 m to 1.8 m up and the feet capsule 0 to 1 m.
        control.HorseBodyCol.center = new Vector3(0, 1.2f, 0); control.HorseBodyCol.radius = 0.6f; control.HorseBodyCol.height = 1.2f;
        control.HorseFeetCol = horse.AddComponent<CapsuleCollider>();
        control.HorseFeetCol.center = new Vector3(0, 0.5f, 0); control.HorseFeetCol.radius = 0.4f; control.HorseFeetCol.height = 1f;
        var reach = horse.AddComponent<SphereCollider>();
        // The reach is a 3 m trigger sphere on the horse's root, centred 1 m up.
        reach.center = new Vector3(0, 1f, 0); reach.radius = 3f; reach.isTrigger = true;
        control.HorseAnimator = horse.AddComponent<Animator>();
        control.HorseAudioSource = horse.AddComponent<AudioSource>();
        control.HorseMesh = PlayerPart(horse, "HorseMesh", Vector3.zero);
        control.HorseMesh.AddComponent<MeshRenderer>();
        control.BloodSplatterParticles = PlayerPart(horse, "BloodSplatterParticles", Vector3.zero, false);
        control.HorseHealth = 150f; control.HorseAttitude = 1f; control.HorseSpeed = 1f; control.SpeedMultiplier = 1f; control.RotationSpeedFactor = 1f;
        return Engine.Prefab(horse);
    }

    /// <summary>
    /// Unlike NavyPart, this calls SetActive only to hide a part, since a new object is already
    /// active.
    /// </summary>
    static GameObject PlayerPart(GameObject parent, string name, Vector3 localPosition, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        if (!active) go.SetActive(false);
        return go;
    }
}
