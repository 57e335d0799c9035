// The navy's part of a sector's battlefield: the ship and dock panels as the scene holds them (hidden), the
// ship, mine, rubble and sailor prefabs, the fleet managers' prefabs, costs and docks, on the naval map the
// river, the harbours and flagships, and for a navy recruit his side's ironclad beside the start.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void BuildNavyParts(int buildIndex)
    {
        // The panels that open near a ship, at the helm or at a dock are hidden until then.
        var shipUI = NavyFind<ShipUI>();
        Wire(shipUI, 0);
        // Each field listed here must already hold an object by this point; a null one makes
        // SetActive throw and stops the rest of the build.
        foreach (GameObject panel in new[] { shipUI.NearShipUI, shipUI.NearBridgeUI, shipUI.SailingShipUI, shipUI.ShipInfoUI, shipUI.ShipNearInfoUI, shipUI.CannonsOperateUI,
                     shipUI.MortarBargeUI, shipUI.FlagshipCommandUI, shipUI.ExitToDeckButton, shipUI.TowBargeButton, shipUI.TowSalvageButton, shipUI.DetachBargeButton, shipUI.DisembarkSoldiersButton })
            panel.SetActive(false);
        var dockUI = NavyFind<DockUI>();
        Wire(dockUI, 0);
        // Both sides' ship-building button sets start hidden along with the dock menus.
        foreach (GameObject panel in new[] { dockUI.DockMainUI, dockUI.DockMainMenuUI, dockUI.RepairResupplyMenuUI, dockUI.BuildShipButtonsCSA, dockUI.BuildShipButtonsUnion })
            panel.SetActive(false);
        // The dock's panels are named as the program's screen lists them.
        (dockUI.DockMainUI.name, dockUI.DockMainMenuUI.name, dockUI.RepairResupplyMenuUI.name) = ("DockPanel", "DockMainMenu", "RepairResupplyMenu");

        // Sailors crew the ships (the soldiers are the troops' prefabs); each sector keeps a count of the forces they join.
        var soldiers = NavyFind<SoldierManager>();
        var war = NavyFind<WarManager>();
        // Twelve zero counts, one per sector index 0 to 11, the same range the start sector is
        // clamped to below. A list that already holds entries is left as it is, so the counts are
        // never doubled.
        if (war.ConfederateSectorForces.Count == 0) war.ConfederateSectorForces.AddRange(new int[12]);
        if (war.UnionSectorForces.Count == 0) war.UnionSectorForces.AddRange(new int[12]);
        // Faction 1 is the South and 2 the North in every builder here, and NavySailor picks the
        // sailor's tag and side from this number.
        soldiers.SailorSouthPrefab = Engine.Prefab(NavySailor("SailorSouth", 1));
        soldiers.SailorNorthPrefab = Engine.Prefab(NavySailor("SailorNorth", 2));

        var build = NavyFind<BuildManager>();
        // These mine prefabs are also handed to the navy manager below, so both managers refer to
        // the same two objects.
        build.TorpedoMineCSA = Engine.Prefab(NavyTorpedoMine("TorpedoMineCSA", 1));
        build.TorpedoMineUnion = Engine.Prefab(NavyTorpedoMine("TorpedoMineUnion", 2));

        // One shot prefab serves every gun on every ship built here, as both round shot and
        // canister.
        GameObject shot = Engine.Prefab(NavyCannonShot());
        var navy = NavyFind<NavyManager>();
        // The fourth argument is the ship type NavyShip works from. Type 3, as here, gives the
        // "Ironclad" tag, the sailing capsule, 100 HP, four mines, two guns a side and one ahead.
        navy.IroncladCSNPrefab = Engine.Prefab(NavyShip("CSS Virginia", "Ironclad", 1, 3, shot));
        navy.SteamerGunboatCSNPrefab = Engine.Prefab(NavyShip("CSS Arkansas", "Steamer Gunboat", 1, 2, shot));
        // Type 6 is tagged "Steamer" like type 2 but gets neither broadsides nor mines, only the
        // gun ahead.
        navy.SteamerCSNPrefab = Engine.Prefab(NavyShip("CSS Transport", "Transport", 1, 6, shot));
        // Type 4 is the only type with the box hull in place of the capsule, 25 HP and the
        // "MortarBarge" tag.
        navy.MortarBargeCSNPrefab = Engine.Prefab(NavyShip("CSN Mortar Barge", "Mortar Barge", 1, 4, shot));
        // A type 3 hull with torpedoBoat set gets no broadsides and no gun ahead. It shows the
        // charge and ropes, and it still carries four mines.
        navy.TorpedoBoatCSNPrefab = Engine.Prefab(NavyShip("CSS David", "Torpedo Boat", 1, 3, shot, torpedoBoat: true));
        // With gunboatSmall set, a type 3 hull keeps its four mines and the gun ahead but loses
        // the broadsides.
        navy.GunboatCSNPrefab = Engine.Prefab(NavyShip("CSS Gunboat", "Gunboat", 1, 3, shot, gunboatSmall: true));
        // Type 1 carries broadsides and the gun ahead but no mines.
        navy.IroncladUnionPrefab = Engine.Prefab(NavyShip("USS Monitor", "Ironclad", 2, 1, shot));
        navy.SteamerGunboatUnionPrefab = Engine.Prefab(NavyShip("USS Carondelet", "Steamer Gunboat", 2, 2, shot));
        navy.SteamerUnionPrefab = Engine.Prefab(NavyShip("USS Transport", "Transport", 2, 6, shot));
        navy.MortarBargeUnionPrefab = Engine.Prefab(NavyShip("USN Mortar Barge", "Mortar Barge", 2, 4, shot));
        navy.TorpedoboatUnionPrefab = Engine.Prefab(NavyShip("USS Spuyten Duyvil", "Torpedo Boat", 2, 3, shot, torpedoBoat: true));
        navy.GunboatUnionPrefab = Engine.Prefab(NavyShip("USS Gunboat", "Gunboat", 2, 3, shot, gunboatSmall: true));
        navy.TorpedoMineCSNPrefab = build.TorpedoMineCSA;
        navy.TorpedoMineUnionPrefab = build.TorpedoMineUnion;
        // The rubble prefabs are bare empty objects with no components.
        navy.RubbleWoodPrefab = Engine.Prefab(new GameObject("RubbleWood"));
        navy.RubbleIronPrefab = Engine.Prefab(new GameObject("RubbleIron"));

        var csn = NavyFind<ConfederacyNavyManager>();
        // The chained assignments below give both fleets the same build costs. An ironclad costs
        // 200 iron and 150 wood, a steamer gunboat 120 and 100, a transport 100 and 100, and a
        // mortar barge 80 and 80. Torpedo boats and gunboats are held only by the navy manager.
        var usn = NavyFind<UnionNavyManager>();
        (csn.IroncladPrefab, csn.SteamerGunboatPrefab, csn.SteamerPrefab, csn.MortarBargePrefab) = (navy.IroncladCSNPrefab, navy.SteamerGunboatCSNPrefab, navy.SteamerCSNPrefab, navy.MortarBargeCSNPrefab);
        (usn.IroncladPrefab, usn.SteamerGunboatPrefab, usn.SteamerPrefab, usn.MortarBargePrefab) = (navy.IroncladUnionPrefab, navy.SteamerGunboatUnionPrefab, navy.SteamerUnionPrefab, navy.MortarBargeUnionPrefab);
        (csn.IroncladCostIron, csn.IroncladCostWood, csn.SteamerGunboatCostIron, csn.SteamerGunboatCostWood) = (usn.IroncladCostIron, usn.IroncladCostWood, usn.SteamerGunboatCostIron, usn.SteamerGunboatCostWood) = (200, 150, 120, 100);
        (csn.SteamerCostIron, csn.SteamerCostWood, csn.MortarBargeCostIron, csn.MortarBargeCostWood) = (usn.SteamerCostIron, usn.SteamerCostWood, usn.MortarBargeCostIron, usn.MortarBargeCostWood) = (100, 100, 80, 80);

        // A dock for each side by its start, where new ships are launched: 60 m behind the start, facing away from it,
        // dead ahead of the side's ship moored beside the start.
        var start = NavyFind<StartManager>();
        // With no GameManager the start sector is 1. Otherwise it is clamped into 0 to 11, so 14
        // becomes 11 and -3 becomes 0. Both start location lists must hold an entry at that index.
        int startSector = GameManager.Instance != null ? Math.Clamp(GameManager.Instance.StartSector, 0, 11) : 1;
        Transform csaStart = start.ConfederateSectorStartLocations[startSector].transform, usaStart = start.UnionSectorStartLocations[startSector].transform;
        // Worked example: a start at the origin facing +z has right = +x. The dock then stands at
        // (16, 0, -60) facing -z, and its spawn point, 20 m along the dock's forward, is at (16,
        // 0, -80).
        GameObject dockCSA = NavyDock("DockCSA", 1, csaStart.position + csaStart.right * 16f - csaStart.forward * 60f, csaStart.rotation * Quaternion.Euler(0, 180, 0));
        GameObject dockUSA = NavyDock("DockUSA", 2, usaStart.position + usaStart.right * 16f - usaStart.forward * 60f, usaStart.rotation * Quaternion.Euler(0, 180, 0));
        // Each dock goes into two lists: the navy manager's list for its side and its fleet's list
        // of docks in the sector.
        navy.DocksCSN.Add(dockCSA); csn.DocksInSector.Add(dockCSA);
        navy.DocksUnion.Add(dockUSA); usn.DocksInSector.Add(dockUSA);
        // The naval map (sector 1) holds each side's river, cut into the land from its ship past its dock, each side's
        // harbour, a naval stronghold beyond its dock, and each fleet's flagship at anchor far down the river: the ships
        // its attacks are aimed at.
        if (GameManager.Instance != null && GameManager.Instance.StartSector == 1)
        {
            // Both rivers are cut into the same first terrain found. The second call reads back
            // heights that already include the first cut, so both channels remain.
            NavyRiver(NavyFind<Terrain>(), dockCSA.transform);
            NavyRiver(NavyFind<Terrain>(), dockUSA.transform);
            // Each harbour stands 140 m ahead of its dock, along the line of the river.
            NavyHarbour("Harbour CSA", 1, dockCSA.transform);
            NavyHarbour("Harbour USA", 2, dockUSA.transform);
            // The Union flagship is a type 1 hull built here on its own, with the sloop flag set
            // before the copy below is made from it.
            GameObject hartford = NavyShip("USS Hartford", "Sloop of War", 2, 1, shot);
            hartford.GetComponent<IroncladControl>().SloopOfWar = true;
            // Both flagships lie 1200 m along their dock's forward and face the same way as the
            // dock.
            GameObject flagshipUSA = UnityEngine.Object.Instantiate(Engine.Prefab(hartford), dockUSA.transform.TransformPoint(new Vector3(0, 0, 1200)), dockUSA.transform.rotation);
            GameObject flagshipCSA = UnityEngine.Object.Instantiate(navy.IroncladCSNPrefab, dockCSA.transform.TransformPoint(new Vector3(0, 0, 1200)), dockCSA.transform.rotation);
            // Both flagships are flagged passive, the same flag the recruit's moored ship gets
            // below.
            flagshipUSA.GetComponent<IroncladControl>().PassiveShip = flagshipCSA.GetComponent<IroncladControl>().PassiveShip = true;
            // The Confederate flagship is a copy of the ironclad prefab and is renamed on the
            // instance only, so the prefab keeps its own name.
            flagshipCSA.GetComponent<IroncladControl>().ShipName = "CSS Tennessee";
            // The two flagships are tallied differently. The Union one goes into the flagship list
            // and the sloop count, the Confederate one into the ironclad list and count.
            navy.Flagships.Add(flagshipUSA); navy.SloopOfWarsUnion++;
            navy.ListIroncladsCSN.Add(flagshipCSA); navy.IroncladsCSN++;
        }

        // A navy recruit starts beside his side's ironclad, moored facing down the river to the dock and waiting for him.
        if (GameManager.Instance != null && GameManager.Instance.ArmyBranchType == 4)
        {
            // The recruit's faction picks both the start marker and the ironclad prefab.
            bool union = GameManager.Instance.UnionFaction;
            Transform marker = union ? usaStart : csaStart;
            // The ship sits 16 m to the start's right, turned 180 degrees. That puts it at
            // dock-local z -60, with the dock 60 m dead ahead and the river's cut starting 12 m
            // behind its stern.
            GameObject ship = UnityEngine.Object.Instantiate(union ? navy.IroncladUnionPrefab : navy.IroncladCSNPrefab, marker.position + marker.right * 16f, marker.rotation * Quaternion.Euler(0, 180, 0));
            ship.GetComponent<IroncladControl>().PassiveShip = true;
            // The moored ship is added only to its side's ironclad count.
            if (union) navy.IroncladsUnion++; else navy.IroncladsCSN++;
        }
    }

    /// <summary>
    /// A warship as its prefab holds it: hull (rigid body, capsule for sailing, box for barges, deck mesh for walking),
    /// control, motor, AI, crew, ramming, range control; the board and helm positions, cameras, guns on three sides,
    /// crew and soldier positions, sensors for ships, land targets and shoals, the name and health bar above it.
    /// </summary>
    public static GameObject NavyShip(string name, string typeName, int faction, int shipType, GameObject shotPrefab, bool torpedoBoat = false, bool gunboatSmall = false)
    {
        // Types 2 and 6 are tagged "Steamer", type 4 "MortarBarge", and every other type,
        // including 1 and 3, "Ironclad".
        var ship = new GameObject(name) { tag = shipType == 2 || shipType == 6 ? "Steamer" : shipType == 4 ? "MortarBarge" : "Ironclad" };
        // No gravity, a locked height and frozen roll and pitch keep the hull at its water line,
        // able to turn only about the vertical. An angular drag of 20 damps those turns hard.
        var rb = ship.AddComponent<Rigidbody>();
        (rb.useGravity, rb.mass, rb.drag, rb.angularDrag) = (false, 200f, 0.5f, 20f);
        rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        // The capsule runs along its default upright axis from 0.5 m to 20.5 m above the origin.
        // It is on for every type but the barge, and the box below is on only for the barge, so
        // exactly one of the two is active.
        var capsule = ship.AddComponent<CapsuleCollider>();
        (capsule.center, capsule.radius, capsule.height, capsule.enabled) = (new Vector3(0, 10.5f, 0), 6f, 20f, shipType != 4);
        // The barge's box is 10 m wide, 8 m tall and 20 m long, reaching from 1 m to 9 m up.
        var box = ship.AddComponent<BoxCollider>();
        (box.center, box.size, box.enabled) = (new Vector3(0, 5, 0), new Vector3(10, 8, 20), shipType == 4);
        // The deck collider starts disabled, and the control keeps it as HullMeshCol.
        var deck = ship.AddComponent<MeshCollider>();
        (deck.center, deck.size, deck.enabled) = (new Vector3(0, 3, 0), new Vector3(12, 4, 36), false);

        // All seven scripts sit on the hull root and reach each other only through the references
        // set by hand in the tuple lines that follow.
        var control = ship.AddComponent<IroncladControl>();
        var motor = ship.AddComponent<IroncladMotor>();
        var ai = ship.AddComponent<IroncladAI>();
        var crew = ship.AddComponent<IroncladCrew>();
        var col = ship.AddComponent<IroncladCol>();
        var ctrl = ship.AddComponent<IroncladCTRL>();
        // In the tuple lines after this, HP is 25 for type 4 and 100 for the rest. Only type 3
        // gets 4 mines, and every type starts with 100 coal and 80 shells.
        var landTargets = ship.AddComponent<IroncladLandTargetControl>();
        (control.ShipName, control.ShipTypeName, control.Faction, control.ShipType, control.HP) = (name, typeName, faction, shipType, shipType == 4 ? 25f : 100f);
        (control.TorpedoBoat, control.GunBoatSmall, control.Mines, control.Coal, control.CannonShells) = (torpedoBoat, gunboatSmall, shipType == 3 ? 4 : 0, 100f, 80);
        (control.FromIroncladMotor, control.RefIroncladAI, control.BoatRigidbody, control.ShipCapsuleCol, control.ShipBoxCol, control.HullMeshCol) = (motor, ai, rb, capsule, box, deck);
        (motor.RefIroncladControl, motor.RefIroncladAI, motor.SpeedMultiplier) = (control, ai, 1f);
        (crew.RefIroncladControl, crew.RefIroncladMotor, col.RefIroncladControl, ai.RefIroncladMotor, landTargets.RefIroncladAI) = (control, motor, control, motor, ai);

        // The boarding point lies 3 m aft of the origin and the helm 3 m forward. Both are
        // children, so they move and turn with the hull.
        control.BoardShipPosition = NavyPart(ship, "BoardShipPosition", new Vector3(0, 1, -3));
        control.OperateShipPosition = NavyPart(ship, "OperateShipPosition", new Vector3(0, 1, 3));
        control.OperateShipRange = 8f;
        control.Rudder1 = NavyPart(ship, "Rudder", new Vector3(0, 0, -10));
        // The rudder sits 10 m aft and the propeller 9 m aft, and the propeller spins about its
        // local z axis.
        control.Propeller1 = NavyPart(ship, "Propeller", new Vector3(0, 0, -9)).AddComponent<RotatorGeneric>();
        (control.Propeller1.AxisZ, control.Propeller1.RotationOn) = (true, true);
        // The four cameras sit on inactive objects, so none renders until its object is switched
        // on. The side cameras are turned -90 and 90 degrees to look out over each side.
        control.RearCamera = NavyPart(ship, "RearCamera", new Vector3(0, 12, -30), false).AddComponent<Camera>();
        control.CannonFrontCamera = NavyPart(ship, "CannonFrontCamera", new Vector3(0, 6, 8), false).AddComponent<Camera>();
        control.CannonLeftCamera = NavyPart(ship, "CannonLeftCamera", new Vector3(-5, 6, 0), false).AddComponent<Camera>();
        control.CannonLeftCamera.transform.localRotation = Quaternion.Euler(0, -90, 0);
        control.CannonRightCamera = NavyPart(ship, "CannonRightCamera", new Vector3(5, 6, 0), false).AddComponent<Camera>();
        control.CannonRightCamera.transform.localRotation = Quaternion.Euler(0, 90, 0);
        // Each name must be a public field of IroncladControl; otherwise GetField returns null and
        // the call throws. Only the two chimney objects start active; the destroyed smoke, the
        // explosion and the order marker start hidden, all 10 m above the origin.
        foreach (string effect in new[] { "ChimneySmokeParticles1", "ChimneySmokeParticles2", "DestroyedSmokeParticles", "DestroyedExplosionParticles", "OrderMarker" })
            typeof(IroncladControl).GetField(effect).SetValue(control, NavyPart(ship, effect, new Vector3(0, 10, 0), effect.StartsWith("Chimney")));
        // These lines need the loop above to have filled the chimney fields first.
        control.ChimneySmoke1 = control.ChimneySmokeParticles1.AddComponent<ParticleSystem>();
        control.ChimneySmoke2 = control.ChimneySmokeParticles2.AddComponent<ParticleSystem>();
        control.WaterParticles = NavyPart(ship, "WaterParticles", new Vector3(0, 0, 10)).AddComponent<ParticleSystem>();
        (motor.MainAudioSource, motor.EngineAudioSource, motor.WaterAudioSource) = (ship.AddComponent<AudioSource>(), NavyPart(ship, "Engine", Vector3.zero).AddComponent<AudioSource>(), NavyPart(ship, "Water", Vector3.zero).AddComponent<AudioSource>());
        // The name text floats 22 m up, 2 m above the 20 m health bar.
        control.DisplayText = NavyPart(ship, "DisplayText", new Vector3(0, 22, 0)).AddComponent<TextMesh>();
        control.DisplayText.gameObject.AddComponent<Text3dRotToCamNaval>();
        control.HealthBar = NavyPart(ship, "HealthBar", new Vector3(0, 20, 0)).AddComponent<SpriteRenderer>();
        // The health bar is linked back to this ship's own control.
        control.HealthBar.gameObject.AddComponent<HealthBarNaval>().RefIroncladControl = control;

        // Guns: two a side on ships of the line, one ahead; barges, transports and small boats carry one ahead.
        bool broadsides = shipType == 1 || shipType == 2 || shipType == 3 && !torpedoBoat && !gunboatSmall;
        // && binds tighter than ||, so the test reads: type 1, or type 2, or type 3 without either
        // small-boat flag. Traced: a plain type 3 gets broadsides, while a type 3 torpedo boat or
        // small gunboat, type 4 and type 6 do not.
        if (broadsides)
            for (int i = 0; i < 2; i++)
            {
                // Two guns a side sit at z 4 and -4 (4 - 8i), 5 m out and 8 m up, each turned to
                // face outboard.
                control.CannonsLeft.Add(NavyGun(ship, "CannonLeft" + i, new Vector3(-5, 8, 4 - 8 * i), -90, faction, shotPrefab));
                control.CannonsRight.Add(NavyGun(ship, "CannonRight" + i, new Vector3(5, 8, 4 - 8 * i), 90, faction, shotPrefab));
            }
        // Every ship but the torpedo boat gets the gun 7 m ahead, so the torpedo boat carries no
        // guns at all.
        if (!torpedoBoat) control.CannonsFront.Add(NavyGun(ship, "CannonFront", new Vector3(0, 8, 7), 0, faction, shotPrefab));

        // Crew stations and places for soldiers carried aboard.
        for (int i = 0; i < 24; i++) crew.GunnerPositions.Add(NavyPart(ship, "GunnerPosition" + i, new Vector3(i % 2 == 0 ? -3 : 3, 1, 8 - i * 0.7f)));
        // The 8 soldier places alternate 2 m either side of the centre line, from z -6 back to
        // -13. They lie behind the 24 gunner stations above, which alternate 3 m out from z 8 down
        // to -8.1 in 0.7 m steps.
        for (int i = 0; i < 8; i++) crew.SoldierPositions.Add(NavyPart(ship, "SoldierPosition" + i, new Vector3(i % 2 == 0 ? -2 : 2, 1, -6 - i)));

        // Sensors: enemy and friendly ships around, enemy soldiers on the banks (switched on by pulses), shoals on either bow.
        GameObject detect = NavyPart(ship, "ShipDetect", Vector3.zero);
        // The ship sensor is a 300 m trigger sphere on an active child, and the AI keeps its
        // object.
        var detectCol = detect.AddComponent<SphereCollider>();
        (detectCol.isTrigger, detectCol.radius) = (true, 300f);
        var shipDetect = detect.AddComponent<IroncladDetect>();
        (shipDetect.RefIroncladControl, shipDetect.RefIroncladAI, ai.ShipDetect) = (control, ai, detect);
        // The land sensor reaches 250 m, 50 m short of the ship sensor, and starts inactive.
        GameObject land = NavyPart(ship, "LandTargetDetect", Vector3.zero, false);
        var landCol = land.AddComponent<SphereCollider>();
        (landCol.isTrigger, landCol.radius) = (true, 250f);
        var soldierDetect = land.AddComponent<IroncladSoldierDetect>();
        (soldierDetect.RefIroncladControl, soldierDetect.RefIroncladAI, ai.LandTargetDetect) = (control, ai, land);
        GameObject navCols = NavyPart(ship, "NavCols", Vector3.zero);
        // The two bow sensors are mirror images: -1 builds the left one and 1 the right one.
        ai.NavColL = NavyNavCol(navCols, "NavColL", -1, ai);
        ai.NavColR = NavyNavCol(navCols, "NavColR", 1, ai);
        (ctrl.ShipObject, ctrl.Detection, ctrl.NavCols, ctrl.TextDisplay, ctrl.HealthBar) = (NavyPart(ship, "Hull", Vector3.zero), detect, navCols, control.DisplayText.gameObject, control.HealthBar.gameObject);
        (col.TorpedoBoatCharge, col.TorpedoBoatRopes, col.RamParticles) = (NavyPart(ship, "TorpedoBoatCharge", new Vector3(0, 1, 12), torpedoBoat), NavyPart(ship, "TorpedoBoatRopes", new Vector3(0, 1, 10), torpedoBoat), NavyPart(ship, "RamParticles", new Vector3(0, 2, 10), false));
        // The ship is returned as a live object; its callers pass it to Engine.Prefab, and the
        // Union flagship is then instantiated from it.
        return ship;
    }

    /// <summary>
    /// Builds one bow sensor under the holder, 20 m ahead and 2 m up: side -1 puts it 8 m to the
    /// left, +1 8 m to the right.
    /// </summary>
    static GameObject NavyNavCol(GameObject holder, string name, int side, IroncladAI ai)
    {
        GameObject go = NavyPart(holder, name, new Vector3(side * 8, 2, 20));
        // The 4 x 4 x 16 m trigger box reaches from 12 m to 28 m ahead of the holder.
        var box = go.AddComponent<BoxCollider>();
        (box.isTrigger, box.size) = (true, new Vector3(4, 4, 16));
        // Only a positive side marks the sensor as the right one, so a side of 0 would give a
        // centred left sensor.
        var nav = go.AddComponent<IroncladNavColDetect>();
        (nav.RefIroncladAI, nav.RightNavCol) = (ai, side > 0);
        return go;
    }

    /// <summary>A naval gun: carriage and barrel, its fire and smoke, the gun's own AI for reloads and its voice.</summary>
    static CannonControl NavyGun(GameObject ship, string name, Vector3 at, float yaw, int faction, GameObject shotPrefab)
    {
        // yaw turns the whole gun: 0 ahead, -90 to the left, 90 to the right.
        GameObject go = NavyPart(ship, name, at);
        go.transform.localRotation = Quaternion.Euler(0, yaw, 0);
        // The body is kinematic, so physics never pushes the gun and it moves only with its parent
        // hull.
        go.AddComponent<Rigidbody>().isKinematic = true;
        var gun = go.AddComponent<CannonControl>();
        // Every gun is a naval gun of cannon type 1, and the single shot prefab is set as both its
        // round shot and its canister.
        var gunAI = go.AddComponent<CannonAI>();
        (gun.NavalGun, gun.CannonType, gun.Faction, gun.FromCannonAI, gun.CannonShotPrefab, gun.CannonCanisterShotPrefab) = (true, 1, faction, gunAI, shotPrefab, shotPrefab);
        gun.BarrelObject = NavyPart(go, "Barrel", new Vector3(0, 0.5f, 0));
        // The four firing effects hang 2 m ahead of the barrel, all inactive. As with the ship's
        // effects, each name must be a public field of CannonControl.
        foreach (string effect in new[] { "ChargeExplosionParticles", "ChargeExplosionForwardParticles", "ChargeSmokeLingerParticles", "ChargeFireParticles" })
            typeof(CannonControl).GetField(effect).SetValue(gun, NavyPart(gun.BarrelObject, effect, new Vector3(0, 0, 2), false));
        (gunAI.FromCannonControl, gunAI.Detection, gunAI.CannonAudioSource) = (gun, NavyPart(go, "Detection", Vector3.zero, false), go.AddComponent<AudioSource>());
        // The gun's detection trigger has a 1 m radius and sits on an inactive object.
        gunAI.DetectCol = gunAI.Detection.AddComponent<SphereCollider>();
        (gunAI.DetectCol.isTrigger, gunAI.DetectCol.radius) = (true, 1f);
        // The gun component is returned for the ship's cannon lists to hold.
        return gun;
    }

    /// <summary>A ship's shot: a ball that bursts into a blast, smoke and fire, or splashes.</summary>
    static GameObject NavyCannonShot()
    {
        // Gravity stays at its default (on) for this 5 kg ball of 0.2 m radius.
        var shot = new GameObject("NavalCannonShot");
        var rb = shot.AddComponent<Rigidbody>();
        rb.mass = 5f;
        shot.AddComponent<SphereCollider>().radius = 0.2f;
        shot.AddComponent<MeshRenderer>();
        var p = shot.AddComponent<CannonProjectile>();
        (p.ProjectileRigidbody, p.ShellExplosionAudioSource, p.ShellIncomingAudioSource) = (rb, shot.AddComponent<AudioSource>(), NavyPart(shot, "Incoming", Vector3.zero).AddComponent<AudioSource>());
        p.ExplosionFireParticleSystem = NavyPart(shot, "ExplosionFire", Vector3.zero, false);
        // The blast, smoke and splash effects are separate prefabs. The fire effect is an inactive
        // child that travels with the shot.
        p.ExplosionParticleSystem = Engine.Prefab(new GameObject("ShellExplosion", typeof(ParticleSystem)));
        p.ExplosionSmokeLingerParticleSystem = Engine.Prefab(new GameObject("ShellSmoke", typeof(ParticleSystem)));
        p.WaterSplashPrefab = Engine.Prefab(new GameObject("WaterSplash", typeof(ParticleSystem)));
        var blast = new GameObject("ShellBlast");
        var blastCol = blast.AddComponent<SphereCollider>();
        (blastCol.isTrigger, blastCol.radius) = (true, 5f);
        // Each damage trigger's collider radius equals its BlastRadius: 5 m for the shell burst
        // and 8 m for case shot.
        blast.AddComponent<CannonShellDmgCol>().BlastRadius = 5f;
        p.ExplosionShellDmgColPrefab = Engine.Prefab(blast);
        var caseShot = new GameObject("CaseShotBlast");
        var caseCol = caseShot.AddComponent<SphereCollider>();
        (caseCol.isTrigger, caseCol.radius) = (true, 8f);
        caseShot.AddComponent<CannonCaseShotDmgCol>().BlastRadius = 8f;
        p.ExplosionCaseShotDmgColPrefab = Engine.Prefab(caseShot);
        // The shot is returned unwrapped; BuildNavyParts makes it a prefab once and shares it.
        return shot;
    }

    /// <summary>
    /// Builds a faction's water mine; the one prefab is stored in both the build manager and the
    /// navy manager.
    /// </summary>
    static GameObject NavyTorpedoMine(string name, int faction)
    {
        var mine = new GameObject(name) { tag = "Mine" };
        var control = mine.AddComponent<TorpedoMineControl>();
        control.Faction = faction;
        // The upright capsule, 2 m in radius and 14 m tall and centred 5 m up, spans from 2 m
        // below the origin to 12 m above it.
        control.CapsuleCol = mine.AddComponent<CapsuleCollider>();
        (control.CapsuleCol.center, control.CapsuleCol.radius, control.CapsuleCol.height) = (new Vector3(0, 5, 0), 2f, 14f);
        control.MineMeshes = NavyPart(mine, "MineMeshes", Vector3.zero);
        control.TextDisplay = NavyPart(mine, "TextDisplay", new Vector3(0, 3, 0));
        control.ExplosionAudioSource = mine.AddComponent<AudioSource>();
        // The explosion's audio source starts disabled.
        control.ExplosionAudioSource.enabled = false;
        control.MineExplosionBlastPrefab = Engine.Prefab(new GameObject("MineBlast", typeof(ParticleSystem)));
        control.MineExplosionShockwavePrefab = Engine.Prefab(new GameObject("MineShockwave", typeof(ParticleSystem)));
        control.MineExplosionSmokePrefab = Engine.Prefab(new GameObject("MineSmoke", typeof(ParticleSystem)));
        return mine;
    }

    /// <summary>A sailor: a soldier of the navy who crews a gun (OfficerAI gives him his gun post).</summary>
    static GameObject NavySailor(string name, int faction)
    {
        // Faction 1 is tagged "SoldierS"; any other value, 2 included, is tagged "SoldierN".
        var sailor = new GameObject(name) { tag = faction == 1 ? "SoldierS" : "SoldierN" };
        var rb = sailor.AddComponent<Rigidbody>();
        sailor.AddComponent<CapsuleCollider>();
        sailor.AddComponent<Animator>();
        var stats = sailor.AddComponent<HumanStats>();
        var motor = sailor.AddComponent<SoldierMotor>();
        var ctrl = sailor.AddComponent<SoldierCTRL>();
        // In the lines below, the motor is marked as officer and sailor in sector 1, and the
        // officer is Union exactly when the faction is 2. The disable ranges are 400 and 600 for
        // both the control and the officer.
        var officer = sailor.AddComponent<OfficerAI>();
        (motor.FromOfficerAI, motor.Officer, motor.Sailor, motor.Sector, motor.HumanRigidBody, motor.HumanAnimator) = (officer, true, true, 1, rb, sailor.GetComponent<Animator>());
        (ctrl.FromOfficerAI, ctrl.FromSoldierMotor, officer.FromSoldierMotor, officer.FromSoldierCTRL, officer.Faction, officer.Union) = (officer, motor, motor, ctrl, faction, faction == 2);
        (ctrl.DisableRange, ctrl.DisableRangeVisible, officer.DisableRange, officer.DisableRangeVisible) = (400f, 600f, 400f, 600f);
        // The sailor's detection is a 60 m trigger sphere on an active child.
        officer.SoldierDetect = NavyPart(sailor, "SoldierDetect", Vector3.zero);
        officer.SoldierDetectCol = officer.SoldierDetect.AddComponent<SphereCollider>();
        (officer.SoldierDetectCol.isTrigger, officer.SoldierDetectCol.radius) = (true, 60f);
        // Both texts hang 3 m above the sailor on inactive objects, and the officer holds their
        // objects, not the TextMesh.
        foreach (string text in new[] { "DisplayText", "DisplayStateText" })
            typeof(OfficerAI).GetField(text).SetValue(officer, NavyPart(sailor, text, new Vector3(0, 3, 0), false).AddComponent<TextMesh>().gameObject);
        // Wiring runs last, so the references set above are kept and only fields still empty get
        // new parts.
        foreach (Component c in new Component[] { stats, motor, ctrl, officer }) NavyWireParts(c);
        return sailor;
    }

    /// <summary>Fills a prefab's empty object, engine-component and asset fields with its own parts (never another object's scripts).</summary>
    static void NavyWireParts(Component c)
    {
        // Only public instance fields are visited, in the order reflection returns them.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = f.FieldType;
            // && binds before ||. A field is skipped when it already holds a live Unity object
            // (Unity's != null also counts a destroyed one as empty). It is also skipped when its
            // type comes from the game's own assembly, the one holding GameMainUI, so no game
            // script is ever created here.
            if (f.GetValue(c) is UnityEngine.Object o && o != null || t.Assembly == typeof(GameMainUI).Assembly) continue;
            // For example, an empty GameObject field named "Head" gets a new active child "Head"
            // at the origin, and a Transform field gets such a child's transform. An asset field
            // gets a fresh instance, and a concrete component type gets a child carrying that
            // component. Numbers, lists and abstract component types are left unchanged.
            if (t == typeof(GameObject)) f.SetValue(c, NavyPart(c.gameObject, f.Name, Vector3.zero));
            else if (t == typeof(Transform)) f.SetValue(c, NavyPart(c.gameObject, f.Name, Vector3.zero).transform);
            else if (t == typeof(AudioClip) || t == typeof(Material) || t == typeof(Texture2D)) f.SetValue(c, Activator.CreateInstance(t));
            else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) f.SetValue(c, NavyPart(c.gameObject, f.Name, Vector3.zero).AddComponent(t));
        }
    }

    /// <summary>A dock: the launching place for new ships and the waters where a ship is near the dock.</summary>
    static GameObject NavyDock(string name, int faction, Vector3 at, Quaternion facing)
    {
        // The dock is placed at the world position and rotation it is given.
        var dock = new GameObject(name);
        dock.transform.position = at;
        dock.transform.rotation = facing;
        var control = dock.AddComponent<DockControl>();
        control.Faction = faction;
        // The spawn point and both detectors sit 20 m ahead of the dock, so the 30 m near-dock
        // sphere is centred on the place where ships appear.
        control.ShipSpawnPos = NavyPart(dock, "ShipSpawnPos", new Vector3(0, 0, 20));
        GameObject near = NavyPart(dock, "DockDetect", new Vector3(0, 0, 20));
        var nearCol = near.AddComponent<SphereCollider>();
        (nearCol.isTrigger, nearCol.radius) = (true, 30f);
        near.AddComponent<DockDetect>().RefDockControl = control;
        // The space detector gets no collider here.
        GameObject space = NavyPart(dock, "DockSpaceDetect", new Vector3(0, 0, 20));
        space.AddComponent<DockSpaceDetect>().RefDockControl = control;
        return dock;
    }

    /// <summary>
    /// A river on the land (the sector's first terrain): its ground cut to the land's foot, below the water line, 24 m
    /// wide, from 72 m astern of the dock (astern of the ship moored beside the start) along the dock's heading to the
    /// land's edge; the land either side stands as its banks.
    /// </summary>
    static void NavyRiver(Terrain land, Transform dock)
    {
        // The whole heightmap is read once, the cells in the channel are cleared, and it is
        // written back in one call.
        TerrainData data = land.terrainData;
        int res = data.heightmapResolution;
        float[,] heights = data.GetHeights(0, 0, res, res);
        for (int z = 0; z < res; z++)
            for (int x = 0; x < res; x++)
            {
                // Each cell becomes a world point (x and z times the sample spacing, from the
                // terrain's corner) and then a point in the dock's frame. The heights array is
                // indexed [z, x].
                Vector3 local = dock.InverseTransformPoint(land.transform.position + Vector3.Scale(new Vector3(x, 0, z), data.heightmapScale));
                // Example: a cell 5 m right of the dock's line and 100 m ahead has |5| < 12 and
                // 100 > -72, so it drops to height 0, while a cell 80 m behind the dock is left.
                // Only the 72 m bound behind and the 24 m width limit the channel, so it runs on
                // to the terrain's edge.
                if (Math.Abs(local.x) < 12f && local.z > -72f) heights[z, x] = 0f;
            }
        data.SetHeights(0, 0, heights);
    }

    /// <summary>A naval stronghold beyond its dock: its waters (a trigger) and its three flags, its side's flag flying.</summary>
    static GameObject NavyHarbour(string name, int faction, Transform dock)
    {
        var harbour = new GameObject(name);
        // The harbour stands 140 m along the dock's heading.
        harbour.transform.position = dock.TransformPoint(new Vector3(0, 0, 140));
        var control = harbour.AddComponent<NavalStrongholdControl>();
        (control.StrongholdName, control.Faction) = (name, faction);
        // The side's own flag is active and the other side's and the neutral flags are hidden; the
        // order marker 20 m up also starts hidden.
        control.ConfederateFlag = NavyPart(harbour, "ConfederateFlag", new Vector3(0, 10, 0), faction == 1);
        control.UnionFlag = NavyPart(harbour, "UnionFlag", new Vector3(0, 10, 0), faction == 2);
        control.NeutralFlag = NavyPart(harbour, "NeutralFlag", new Vector3(0, 10, 0), false);
        control.OrderMarker = NavyPart(harbour, "OrderMarker", new Vector3(0, 20, 0), false);
        GameObject waters = NavyPart(harbour, "Waters", Vector3.zero);
        var watersCol = waters.AddComponent<SphereCollider>();
        (watersCol.isTrigger, watersCol.radius) = (true, 60f);
        // The harbour's waters are a 60 m trigger sphere around it.
        waters.AddComponent<NavalStrongholdDetect>().RefNavalStrongholdControl = control;
        return harbour;
    }

    /// <summary>
    /// Scans Engine.Objects in order and returns the first object that itself carries T; children
    /// are not searched. First throws InvalidOperationException when no object does.
    /// </summary>
    static T NavyFind<T>() where T : Component => Engine.Objects.Select(o => o.GetComponent<T>()).First(c => c != null);

    /// <summary>
    /// SetParent is called with worldPositionStays false, so local is measured from the parent. The
    /// active state is always set, and it defaults to true.
    /// </summary>
    static GameObject NavyPart(GameObject parent, string name, Vector3 local, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = local;
        go.SetActive(active);
        return go;
    }
}
