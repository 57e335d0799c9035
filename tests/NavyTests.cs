/*
 * Plays the navy in a campaign: boarding and sailing an ironclad, broadsides, mines, towing
 * barges, AI ships, docks, harbours and soldiers carried aboard. NavyCampaign starts the campaign,
 * optionally places a squad of soldiers beside the player, and runs long enough for the ship panel
 * to open. BoardAndOperate then boards and takes the helm in the same calls the player makes.
 * Other ships come from NavyManager prefabs through Launch. Time passes through Engine.Run and
 * Engine.Frame, and steering goes through Engine.SetAxis. Each test ends by requiring NavyErrors
 * to be empty; it keeps only errors whose top stack frame names a navy script or one the navy
 * drives.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The navy (J40-J43): a navy recruit's campaign, his ironclad moored beside the start.</summary>
public class NavyTests : World
{
    /// <summary>A CSA navy recruit's campaign (with a squad of the scene's soldiers of his side brought beside him if asked); returns his ironclad, its panel open once he stands near it.</summary>
    IroncladControl NavyCampaign(bool union = false, int squad = 0)
    {
        // Every position below is taken from the player where the campaign puts him.
        NewCampaign(1, union, 4);
        Transform player = PlayerMotor.Instance.transform;
        // Take stops at the squad size, so with the default 0 no soldier is moved.
        var soldiers = SceneUnits("ConfederateSoldier").Take(squad).ToList();
        // Each soldier goes 6 units to the player's left, turned by his yaw only so the row stays
        // level. They stand 1.5 apart and are centred on him: for a squad of 3 the forward offsets
        // are -1.5, 0 and 1.5.
        for (int i = 0; i < soldiers.Count; i++)
            soldiers[i].transform.position = new Vector3(player.position.x, 0.1f, player.position.z) + Quaternion.Euler(0, player.eulerAngles.y, 0) * new Vector3(-6f, 0f, 1.5f * i - 0.75f * (squad - 1));
        Engine.Run(1.2f);
        // The ship returned is whichever ironclad the manager holds as active after this time, not
        // one the test picks.
        return IroncladManager.Instance.ActiveIroncladControl;
    }

    /// <summary>Boards the ship and takes its helm from the ship panel, as the player does.</summary>
    static void BoardAndOperate()
    {
        // The pause lets the player reach the bridge, which the first test shows opens the bridge
        // panel, before the helm is taken.
        Engine.Call("ShipUI", "BoardShip");
        Engine.Run(1.2f);
        Engine.Call("ShipUI", "OperateShip");
    }

    /// <summary>What the navy's scripts and the ones they drive threw; the rest of the sector is the other parts'.</summary>
    static System.Collections.Generic.IEnumerable<System.Exception> NavyErrors() => Engine.Errors.Where(e => new[] { "Ironclad", "ShipUI", "Naval", "TorpedoMine", "NavyManager",
        "Dock", "SoldierManager", "SoldierMotor", "SoldierCTRL", "OfficerAI", "Cannon", "RotatorGeneric" }.Any(c => e.StackTrace.Split('\n')[0].Contains(c)));

    /// <summary>
    /// No rotation, so every launched ship faces world +z, which the test comments call north.
    /// </summary>
    static GameObject Launch(GameObject prefab, Vector3 at) => Object.Instantiate(prefab, at, Quaternion.identity);

    /// <summary>
    /// Boards and sails the moored ironclad, fires the port broadside twice at a Union ironclad
    /// until she sinks, steers under steam, then anchors.
    /// </summary>
    [Fact]
    public void J40_BoardSailFireABroadsideReloadAndSinkAnEnemyIronclad()
    {
        IroncladControl ship = NavyCampaign();
        ShipUI ui = ShipUI.Instance;
        Assert.True(ui.NearShipUI.activeSelf && ui.ShipNearInfoUI.activeSelf);
        Assert.Equal("CSS Virginia", ui.ShipNearInfoName.text);
        Assert.Equal("Ironclad", ui.ShipNearInfoTypeName.text);
        Vector3 label = ship.DisplayText.transform.localScale;
        Assert.True(label.x > 1f && label.x == label.y);
        Assert.Equal("CSS Virginia", ship.DisplayText.text);

        Engine.Call("ShipUI", "BoardShip");
        // Boarding puts the player at the board position with 16 crew aboard and closes the
        // near-ship panel.
        Assert.True(ship.PlayerOnShip && IroncladManager.Instance.PlayerOnShip);
        Assert.Same(ship.gameObject, IroncladManager.Instance.PlayersIronclad);
        Assert.Equal(ship.BoardShipPosition.transform.position, PlayerMotor.Instance.transform.position);
        Assert.Equal(16, ship.Crew.Count);
        Assert.False(ui.NearShipUI.activeSelf);
        Engine.Run(1.2f);
        Assert.True(ship.PlayerNearBridge && ui.NearBridgeUI.activeSelf);

        Engine.Call("ShipUI", "OperateShip");
        // At the helm the player is parented to the ship, the rear camera replaces the main one
        // and the crew are hidden.
        Assert.True(ship.PlayerSailing && PlayerMotor.Instance.Sailing);
        Assert.Same(ship.transform, PlayerMotor.Instance.transform.parent);
        Assert.Same(ship.RearCamera, CameraManager.Instance.CameraActive);
        Assert.True(ship.RearCamera.gameObject.activeSelf && !CameraManager.Instance.CameraMain.gameObject.activeSelf);
        Assert.True(ui.SailingShipUI.activeSelf && ui.ShipInfoUI.activeSelf && !ui.NearBridgeUI.activeSelf);
        Assert.All(ship.Crew, c => Assert.False(c.activeSelf));

        // An enemy ironclad 60 yards off the port beam: the port broadside.
        GameObject enemyShip = Launch(NavyManager.Instance.IroncladUnionPrefab, ship.transform.position - ship.transform.right * 60f);
        // The count is raised by hand to match the launched ship; her destruction brings it back
        // to 0 below.
        NavyManager.Instance.IroncladsUnion++;
        IroncladControl enemy = enemyShip.GetComponent<IroncladControl>();
        Engine.Run(0.6f);
        // After 0.6 s the enemy's health bar and name label are both hidden.
        Assert.False(enemy.HealthBar.gameObject.activeSelf || enemy.DisplayText.gameObject.activeSelf);
        // Side 1 is port, with its own camera and fire button.
        Engine.Call("ShipUI", "CannonsLeft");
        Assert.Equal(1, ship.ActiveCannonSide);
        Assert.Same(ship.CannonLeftCamera, CameraManager.Instance.CameraActive);
        Assert.True(ui.CannonFireButton.activeSelf);
        Engine.Call("ShipUI", "CannonsFire");
        // Firing empties only the port side; the starboard guns stay ready, so each side reloads
        // on its own.
        Assert.False(ship.CannonsLeftReady || ui.CannonFireButton.activeSelf);
        Assert.True(ship.CannonsRightReady);
        Engine.Run(1f);
        // One broadside leaves her damaged but afloat, between 1 and 99 HP, and marks the hit as
        // the player's.
        Assert.InRange(enemy.HP, 1f, 99f);
        Assert.True(enemy.HitByPlayer);

        // Still loading 11.5 s after firing and ready by 13.5 s, so the port reload ends between
        // those times.
        Engine.Run(10.5f);
        Assert.False(ship.CannonsLeftReady);
        Engine.Run(2f);
        Assert.True(ship.CannonsLeftReady && ui.CannonFireButton.activeSelf);

        float xp = SkillManager.Instance.Xp;
        Engine.Call("ShipUI", "CannonsFire");
        Engine.Run(1f);
        // The second broadside sinks her: the Union left count reads 29, the loss total 1, and the
        // player gains exactly 100 XP.
        Assert.Equal(0f, enemy.HP);
        Assert.True(enemy.Destroyed);
        Assert.Equal("Union Ironclad destroyed!", QuickTextUI.Instance.QuickHeadlineTextDisplay.text);
        Assert.Equal(29, NavyManager.Instance.UnionShipsLeft);
        Assert.Equal("29", GameMainUI.Instance.UnionShipsLeft.text);
        Assert.Equal(1, NavyManager.Instance.ShipsLostTotalUnion);
        Assert.Equal(0, NavyManager.Instance.IroncladsUnion);
        Assert.Equal(xp + 100f, SkillManager.Instance.Xp);
        // Her height now is the reference for showing later that she goes down.
        float afloat = enemy.transform.position.y;

        // Full steam ahead, rudder to starboard: she gathers way, turns and draws down her steam.
        (Vector3 moored, float heading) = (ship.transform.position, ship.transform.eulerAngles.y);
        Engine.SetAxis("Vertical", 1f);
        Engine.SetAxis("Horizontal", 0.5f);
        Engine.Run(3f);
        Engine.SetAxis("Vertical", 0f);
        Engine.SetAxis("Horizontal", 0f);
        Assert.True(Vector3.Dot(ship.transform.position - moored, ship.transform.forward) > 5f);
        Assert.InRange(ship.transform.eulerAngles.y - heading, 1f, 60f);
        // Steaming must bring the pressure to between 55 and just under 60.
        Assert.InRange(ship.SteamPressure, 55f, 59.9f);
        Engine.Run(0.02f);
        // The gauge angle is 135 minus 2.7 per unit of pressure: at 57 it is -18.9, which Euler
        // angles give as 341.1. Passing the expected value through Quaternion.Euler puts both
        // sides in the same 0–360 range, and the extra 0.02 s lets the gauge follow the latest
        // pressure.
        Assert.Equal(Quaternion.Euler(0, 0, 135f - ship.SteamPressure * 2.7f).eulerAngles.z, ui.SteamGaugeArrow.transform.eulerAngles.z, 0);
        Assert.Equal("100 HP", ui.ShipHP.text);
        Assert.Equal("16 Crew", ui.ShipCrew.text);

        // Anchor down: she stops, the player stands at the helm again with the main camera, her crew on deck.
        Engine.Call("ShipUI", "AnkerDown");
        // At anchor her rigidbody is kinematic, with the hull mesh collider on and the capsule
        // off; the player is unparented at the helm position with the main camera and the crew
        // back on deck.
        Assert.True(ship.BoatRigidbody.isKinematic && ship.HullMeshCol.enabled && !ship.ShipCapsuleCol.enabled);
        Assert.False(ship.PlayerSailing || PlayerMotor.Instance.Sailing);
        Assert.Null(PlayerMotor.Instance.transform.parent);
        Assert.Equal(ship.OperateShipPosition.transform.position, PlayerMotor.Instance.transform.position);
        Assert.Same(CameraManager.Instance.CameraMain, CameraManager.Instance.CameraActive);
        Assert.False(ui.SailingShipUI.activeSelf || ship.RearCamera.gameObject.activeSelf || ship.CannonLeftCamera.gameObject.activeSelf);
        Assert.True(ui.DisembarkSoldiersButton.activeSelf && ui.ExitToDeckButton.activeSelf);
        Assert.All(ship.Crew, c => Assert.True(c.activeSelf));

        // The sunk enemy sinks below her recorded height while our ship stays at 100 HP.
        Engine.Run(17f);
        Assert.True(enemy.Sinking);
        Assert.True(enemy.transform.position.y < afloat);
        Assert.Equal(100f, ship.HP);
        Assert.Empty(NavyErrors());
    }

    /// <summary>
    /// Commands a friendly gunboat through follow, stay and charge, then drops mines and backs onto
    /// one.
    /// </summary>
    [Fact]
    public void J41_ShipsNearFollowStayAndCharge_AndADroppedMineHurtsTheShipThatStrikesIt()
    {
        IroncladControl ship = NavyCampaign();
        BoardAndOperate();
        ShipUI ui = ShipUI.Instance;
        IroncladManager fleet = IroncladManager.Instance;

        // A friendly gunboat 150 yards to starboard comes within the flagship's signals.
        GameObject gunboat = Launch(NavyManager.Instance.SteamerGunboatCSNPrefab, ship.transform.position + ship.transform.right * 150f);
        IroncladMotor follower = gunboat.GetComponent<IroncladMotor>();
        Engine.Run(0.5f);
        Assert.Contains(gunboat, fleet.ShipsNear);
        Assert.True(ui.FlagshipCommandUI.activeSelf);

        Engine.Call("ShipUI", "ShipsFollow");
        // Following sets mode 1 and the flagship, and wraps her name in "< >"; staying sets mode 0
        // and restores the plain name.
        Assert.Equal(1, follower.Opmode);
        Assert.Same(ship.gameObject, follower.FlagShip);
        Assert.Equal(new[] { gunboat }, fleet.ShipsFollowing);
        Assert.Equal("< CSS Arkansas >", follower.RefIroncladControl.DisplayText.text);
        Engine.Run(36f);
        Assert.True(follower.NavColSailing);
        // After 36 s she is sailing in the navigation column and has closed from 150 to under 135
        // units.
        Assert.True((gunboat.transform.position - ship.transform.position).magnitude < 135f);

        Engine.Call("ShipUI", "ShipsStay");
        Assert.Equal(0, follower.Opmode);
        Assert.Empty(fleet.ShipsFollowing);
        Assert.Equal("CSS Arkansas", follower.RefIroncladControl.DisplayText.text);

        Engine.Call("ShipUI", "ShipsFollow");
        // Charge is given while following, keeps mode 1 and must carry her over 10 units further
        // ahead along the flagship's heading within 8 s.
        Engine.Call("ShipUI", "ShipsCharge");
        Assert.True(follower.ShipChargeForward);
        Assert.Equal(1, follower.Opmode);
        float ahead = Vector3.Dot(gunboat.transform.position - ship.transform.position, ship.transform.forward);
        Engine.Run(8f);
        Assert.True(Vector3.Dot(gunboat.transform.position - ship.transform.position, ship.transform.forward) > ahead + 10f);

        // A torpedo mine dropped astern; going astern onto it costs her 50 HP.
        Engine.Call("ShipUI", "TorpedoMine");
        // One drop leaves 3 mines, laid 12 units astern.
        Assert.Equal(3, ship.Mines);
        Assert.Equal("3", ui.MinesLeft.text);
        TorpedoMineControl mine = Engine.FindAll<TorpedoMineControl>().Single();
        Assert.Equal(ship.transform.position - ship.transform.forward * 12f, mine.transform.position);
        // Two seconds astern runs onto the mine, which costs 50 of her 100 HP and hides the mine
        // and its collider.
        Engine.SetAxis("Vertical", -1f);
        Engine.Run(2f);
        Engine.SetAxis("Vertical", 0f);
        Assert.True(mine.Exploded);
        Assert.Equal(50f, ship.HP);
        Assert.False(mine.MineMeshes.activeSelf || mine.CapsuleCol.enabled);
        // Nine seconds later the mine object is gone from the scene.
        Engine.Run(9f);
        Assert.Equal("50 HP", ui.ShipHP.text);
        Vector3 bar = ship.HealthBar.transform.localScale;
        // The health bar's width over its height is 0.2 times HP: 0.2 × 50 = 10.
        Assert.Equal(0.2f * 50f, bar.x / bar.y, 3);
        Assert.Empty(Engine.FindAll<TorpedoMineControl>());

        // With the last mine gone, the mine button drops nothing more.
        for (int i = 0; i < 4; i++) Engine.Call("ShipUI", "TorpedoMine");
        Assert.Equal(0, ship.Mines);
        Assert.Equal("0", ui.MinesLeft.text);
        Assert.Equal(3, Engine.FindAll<TorpedoMineControl>().Count());
        Assert.Empty(NavyErrors());
    }

    /// <summary>
    /// Backs onto a friendly mortar barge 20 units astern, tows it, then lets it go and steams
    /// away.
    /// </summary>
    [Fact]
    public void J41_AMortarBargeIsTowedAndReleased()
    {
        IroncladControl ship = NavyCampaign();
        BoardAndOperate();
        ShipUI ui = ShipUI.Instance;

        // Going astern onto a friendly mortar barge offers the tow.
        GameObject barge = Launch(NavyManager.Instance.MortarBargeCSNPrefab, ship.transform.position - ship.transform.forward * 20f);
        Engine.SetAxis("Vertical", -1f);
        Engine.Run(1.5f);
        Engine.SetAxis("Vertical", 0f);
        // Coming close stern first offers the tow and records the barge as the active one.
        Assert.True(ui.TowBargeButton.activeSelf);
        Assert.Same(barge, IroncladManager.Instance.ActiveBarge);

        // Towing links the barge and the ship both ways and swaps the mine button for the mortar
        // panel.
        Engine.Call("ShipUI", "TowBarge");
        Assert.Same(barge, ship.BargeTowed);
        Assert.True(barge.GetComponent<IroncladControl>().Towed);
        Assert.Same(ship.gameObject, barge.GetComponent<IroncladControl>().IroncladTowing);
        Assert.True(ui.MortarBargeUI.activeSelf && !ui.TowBargeButton.activeSelf && !ui.MineButton.activeSelf);

        Vector3 from = barge.transform.position;
        Engine.SetAxis("Vertical", 1f);
        Engine.Run(8f);
        // Eight seconds ahead must drag the barge over 20 units along the ship's heading while it
        // stays 5 to 40 units behind her.
        Assert.True(Vector3.Dot(barge.transform.position - from, ship.transform.forward) > 20f);
        Assert.Same(ship.FromIroncladMotor, barge.GetComponent<IroncladMotor>().TowingIroncladMotor);
        Assert.InRange((barge.transform.position - ship.transform.position).magnitude, 5f, 40f);

        // Detaching clears all three links and brings the mine button back.
        Engine.Call("ShipUI", "DetachBarge");
        Assert.Null(ship.BargeTowed);
        Assert.False(barge.GetComponent<IroncladControl>().Towed);
        Assert.Null(barge.GetComponent<IroncladControl>().IroncladTowing);
        Assert.Null(barge.GetComponent<IroncladMotor>().TowingIroncladMotor);
        Assert.True(!ui.MortarBargeUI.activeSelf && ui.MineButton.activeSelf);
        // The throttle is still full ahead, so in 8 more seconds the ship draws over 60 units from
        // the loose barge.
        Engine.Run(8f);
        Engine.SetAxis("Vertical", 0f);
        Assert.True((barge.transform.position - ship.transform.position).magnitude > 60f);
        Assert.Empty(NavyErrors());
    }

    [Fact]
    public void J42_AIShipsFindEnemiesAndFire_LostShipsAreReplacedAndBoughtAtADock()
    {
        // Seeds Unity's random generator so the AI ships' random choices repeat from run to run.
        Random.InitState(42);
        IroncladControl ours = NavyCampaign();
        NavyManager navy = NavyManager.Instance;
        ConfederacyNavyManager csn = ConfederacyNavyManager.Instance;
        Vector3 dock = navy.DocksCSN[0].GetComponent<DockControl>().ShipSpawnPos.transform.position;

        // A Union torpedo boat 40 m down the river from the moored ironclad, heading north: her port bow over the bank.
        GameObject boat = Launch(NavyManager.Instance.TorpedoboatUnionPrefab, ours.transform.position + ours.transform.forward * 40f);
        IroncladAI boatAI = boat.GetComponent<IroncladAI>();
        // A Union gunboat up the river, out of sight of the Confederate dock, one of the bank's Confederate soldiers dead
        // ahead of her; another far out.
        GameObject gunboat = Launch(NavyManager.Instance.SteamerGunboatUnionPrefab, PlayerMotor.Instance.transform.position + new Vector3(-350, 0, 0));
        IroncladControl gunboatControl = gunboat.GetComponent<IroncladControl>();
        GameObject soldier = SceneUnits("ConfederateSoldier").First();
        soldier.transform.position = gunboat.transform.position + new Vector3(0, 1, 100);
        GameObject farShip = Launch(NavyManager.Instance.SteamerGunboatUnionPrefab, PlayerMotor.Instance.transform.position + new Vector3(-1100, 0, 0));

        Engine.Run(6f);
        // After 6 s the torpedo boat targets our ironclad; with only her left side over the bank
        // her turn input reads 0.8.
        Assert.Same(ours.gameObject, boatAI.TargetMain);
        Assert.Contains(ours.gameObject, boatAI.EnemyShipsNear);
        Assert.True(boatAI.LeftCollision && !boatAI.RightCollision);
        Assert.Equal(0.8f, boat.GetComponent<IroncladMotor>().TurnLeftRight);
        Assert.Contains(soldier, gunboat.GetComponent<IroncladAI>().EnemySoldiersNear);
        Assert.False(gunboatControl.CannonsFrontReady);
        // Not enough iron and wood for a new ship: none is bought.
        Assert.Empty(csn.Ironclads);
        Assert.Equal(40f, ResManager.Instance.Iron);

        // Far from the player, a ship is laid up.
        Engine.Run(3f);
        Assert.False(farShip.GetComponent<IroncladMotor>().enabled || farShip.GetComponent<IroncladAI>().enabled);
        Assert.False(farShip.GetComponent<IroncladAI>().ShipDetect.activeSelf);
        Assert.True(gunboat.GetComponent<IroncladMotor>().enabled);

        // With iron and wood in store the Confederate navy buys an ironclad at its dock.
        ResManager.Instance.Iron = 300f;
        ResManager.Instance.Wood = 300f;
        Engine.Run(9f);
        GameObject bought = Assert.Single(csn.Ironclads);
        Assert.Equal(dock, bought.transform.position);
        Assert.Equal(100f, ResManager.Instance.Iron);
        Assert.Equal(150f, ResManager.Instance.Wood);

        // Under way after 30 s, the torpedo boat runs down the ironclad and sinks her with its charge.
        Engine.Run(26f);
        Assert.True(ours.Destroyed);
        Assert.False(boat.GetComponent<IroncladCol>().TorpedoBoatCharge.activeSelf);
        Assert.Equal("CSN Ironclad destroyed!", QuickTextUI.Instance.QuickHeadlineTextDisplay.text);
        Assert.Equal(25, navy.ConfederateShipsLeft);
        Assert.Equal(1, navy.ShipsLostTotalCSN);
        Assert.Equal(1, navy.IroncladsCSN);

        // At the minute the lost ironclad is replaced at the nearest dock.
        Engine.Run(62f - Time.time);
        Assert.Equal(2, navy.IroncladsCSN);
        Assert.Equal(dock, navy.LastSpawnedShipCSN.transform.position);
        // The Confederate ironclad bought at the dock finds the torpedo boat and hits her with her bow gun.
        for (int i = 0; i < 1500 && boat.GetComponent<IroncladControl>().HP >= 100f; i++) Engine.Frame();
        Assert.Same(boat, bought.GetComponent<IroncladAI>().TargetMain);
        Assert.True(boat.GetComponent<IroncladControl>().HP < 100f);
        Assert.Empty(NavyErrors());
    }

    /// <summary>
    /// Repairs and resupplies at the dock, builds ships, wrecks the built barge and salvages it by
    /// towing it into the dock's waters.
    /// </summary>
    [Fact]
    public void J43_TheDockMenuOpensAtTheDockRepairsResuppliesAndBuilds_AndAWreckTowedInIsSalvaged()
    {
        IroncladControl ship = NavyCampaign();
        BoardAndOperate();
        DockUI dock = DockUI.Instance;
        ConfederacyNavyManager csn = ConfederacyNavyManager.Instance;
        Vector3 launch = NavyManager.Instance.DocksCSN[0].GetComponent<DockControl>().ShipSpawnPos.transform.position;

        // A battered ship in want of coal, shells and the mine she dropped.
        (ship.HP, ship.Coal, ship.CannonShells, ResManager.Instance.Coal) = (40f, 35f, 10, 100f);
        // Drops one mine so the mine resupply can show its refill to 4.
        Engine.Call("ShipUI", "TorpedoMine");
        Engine.Call("DockUI", "ResupplyAndRepair");
        Assert.True(dock.RepairResupplyMenuUI.activeSelf);
        Engine.Call("DockUI", "RepairShip");
        Engine.Call("DockUI", "ResupplyCoal");
        Engine.Call("DockUI", "ResupplyCannonShells");
        Engine.Call("DockUI", "ResupplyMines");
        Assert.Equal(100f, ship.HP);
        Assert.Equal(100f, ship.Coal);
        Assert.Equal(35f, ResManager.Instance.Coal);
        Assert.Equal(80, ship.CannonShells);
        Assert.Equal(4, ship.Mines);
        Engine.Call("DockUI", "RepairResupplyBackButton");
        Assert.False(dock.RepairResupplyMenuUI.activeSelf);
        // The ship panel's texts show the repaired values after 0.1 s.
        Engine.Run(0.1f);
        Assert.Equal("100 HP", ShipUI.Instance.ShipHP.text);
        Assert.Equal("4", ShipUI.Instance.MinesLeft.text);

        // Iron 40 and wood 40 build nothing; 300 of each build any ship, each paying its cost.
        Engine.Call("DockUI", "BuildShips");
        Assert.True(!dock.DockMainButtons.activeSelf && dock.BuildShipButtonsCSA.activeSelf && !dock.BuildShipButtonsUnion.activeSelf);
        Assert.All(new[] { dock.BuildIroncladButtonCSA, dock.BuildSteamerGunboatButtonCSA, dock.BuildSteamerButtonCSA, dock.BuildMortarBargeButtonCSA }, b => Assert.False(b.interactable));
        Engine.Call("DockUI", "BuildBackButton");
        Assert.True(dock.DockMainButtons.activeSelf && !dock.BuildShipButtonsCSA.activeSelf);
        (ResManager.Instance.Iron, ResManager.Instance.Wood) = (300f, 300f);
        Engine.Call("DockUI", "BuildShips");
        Assert.All(new[] { dock.BuildIroncladButtonCSA, dock.BuildSteamerGunboatButtonCSA, dock.BuildSteamerButtonCSA, dock.BuildMortarBargeButtonCSA }, b => Assert.True(b.interactable));
        Engine.Call("DockUI", "BuildIronclad");
        GameObject ironclad = Assert.Single(csn.Ironclads);
        Assert.Equal(launch, ironclad.transform.position);
        // The built ironclad is destroyed, and 0.1 s is run before the barge is built.
        Object.Destroy(ironclad);
        Engine.Run(0.1f);
        Engine.Call("DockUI", "BuildMortarBarge");
        GameObject barge = Assert.Single(csn.MortarBarges);
        Assert.Equal(launch, barge.transform.position);
        // The ironclad cost 200 iron and 150 wood and the barge 80 of each: 300 − 200 − 80 = 20
        // iron and 300 − 150 − 80 = 70 wood.
        Assert.Equal((300f - 200f - 80f, 300f - 150f - 80f), (ResManager.Instance.Iron, ResManager.Instance.Wood));

        // The barge, dead ahead at the dock, is wrecked by the bow gun; she steams up to it, into the dock's waters where the
        // dock menu opens, and takes it in tow.
        Engine.Call("ShipUI", "CannonsFront");
        Engine.Call("ShipUI", "CannonsFire");
        Engine.Run(1f);
        IroncladControl wreck = barge.GetComponent<IroncladControl>();
        Assert.True(wreck.Destroyed);
        Assert.Equal("CSN Mortar Barge destroyed!", QuickTextUI.Instance.QuickHeadlineTextDisplay.text);
        Engine.SetAxis("Vertical", 1f);
        // Up to 500 frames ahead until within 15 units of the wreck, by then inside the dock's
        // waters where the dock menu is open.
        for (int i = 0; i < 500 && (barge.transform.position - ship.transform.position).magnitude > 15f; i++) Engine.Frame();
        Engine.SetAxis("Vertical", 0f);
        Assert.True(dock.DockMainUI.activeSelf && dock.DockMainMenuUI.activeSelf);
        Assert.True(ShipUI.Instance.TowBargeButton.activeSelf);
        Engine.Call("ShipUI", "TowBarge");
        Assert.Same(barge, ship.BargeTowed);

        // Out of the dock's waters and in again with the wreck in tow: salvaged.
        Engine.SetAxis("Vertical", -1f);
        // Astern until 40 units from the launch point, leaving the dock's waters; the wreck stays
        // in tow and the dock menu closes.
        for (int i = 0; i < 1000 && (launch - ship.transform.position).magnitude < 40f; i++) Engine.Frame();
        Assert.Same(barge, ship.BargeTowed);
        Assert.False(dock.DockMainUI.activeSelf);
        Engine.SetAxis("Vertical", 1f);
        // Ahead again until the tow ends by salvage, 30 to 36.5 units from the launch point; the
        // salvage adds 50 iron to the 20 left, giving 70.
        for (int i = 0; i < 1000 && ship.BargeTowed != null; i++) Engine.Frame();
        Engine.SetAxis("Vertical", 0f);
        Assert.Null(ship.BargeTowed);
        Assert.InRange((launch - ship.transform.position).magnitude, 30f, 36.5f);
        Assert.Empty(csn.MortarBarges);
        Assert.Equal("Wreck salvaged! +50 Iron", QuickTextUI.Instance.QuickHeadlineTextDisplay.text);
        Assert.Equal(20f + 50f, ResManager.Instance.Iron);
        Assert.True(!ShipUI.Instance.MortarBargeUI.activeSelf && ShipUI.Instance.MineButton.activeSelf);
        Engine.Run(0.1f);
        // Unity's == on a destroyed object compares equal to null, so this holds once the wreck is
        // destroyed; the wreck must not have gone into the sinking state.
        Assert.True(barge == null);
        Assert.False(wreck.Sinking);
        Assert.Empty(NavyErrors());
    }

    /// <summary>
    /// A gunboat launched at the Confederate dock heading north has her left side over the bank;
    /// once under way she must turn to a heading between 10 and 90 degrees, that is starboard, and
    /// clear it.
    /// </summary>
    [Fact]
    public void J42_AnAIShipHeadedOntoTheRiversBankTurnsAwayFromIt()
    {
        NewCampaign();
        // A gunboat launched at the Confederate dock heading north: her port bow over the river's bank.
        GameObject gunboat = Launch(NavyManager.Instance.SteamerGunboatCSNPrefab, NavyManager.Instance.DocksCSN[0].GetComponent<DockControl>().ShipSpawnPos.transform.position);
        IroncladAI ai = gunboat.GetComponent<IroncladAI>();
        Engine.Run(2f);
        Assert.True(ai.LeftCollision && !ai.RightCollision);
        // Under way after 30 s, she turns to starboard, off the bank.
        Engine.Run(31f);
        Assert.False(ai.LeftCollision);
        Assert.InRange(gunboat.transform.eulerAngles.y, 10f, 90f);
        Assert.Empty(NavyErrors());
    }

    /// <summary>
    /// Moving our ship onto the Union dock's launch point and waiting 0.5 s must open neither dock
    /// panel.
    /// </summary>
    [Fact]
    public void J43_TheOtherSidesDockOpensNoDockMenu()
    {
        IroncladControl ship = NavyCampaign();
        BoardAndOperate();
        ship.transform.position = NavyManager.Instance.DocksUnion[0].GetComponent<DockControl>().ShipSpawnPos.transform.position;
        Engine.Run(0.5f);
        Assert.False(DockUI.Instance.DockMainUI.activeSelf || DockUI.Instance.DockMainMenuUI.activeSelf);
        Assert.Empty(NavyErrors());
    }

    /// <summary>
    /// Launches a Union ironclad, then a Confederate gunboat, in a Confederate harbour and checks
    /// its flags, control factor, blockade state and messages after each.
    /// </summary>
    [Fact]
    public void J43_AHarboursFlagsAndBlockadeFollowTheShipsInIt()
    {
        NewCampaign();
        // The harbour with faction 1 flies the Confederate flag at the start.
        NavalStrongholdControl harbour = Engine.FindAll<NavalStrongholdControl>().Single(h => h.Faction == 1);
        Assert.True(harbour.ConfederateFlag.activeSelf && !harbour.NeutralFlag.activeSelf);

        Launch(NavyManager.Instance.IroncladUnionPrefab, harbour.transform.position);
        Engine.Run(0.1f);
        // One Union ship near drops Confederate control to 0, shows the neutral flag and marks the
        // dock as blockaded for the Confederate navy.
        Assert.Single(harbour.UnionShipsNear);
        Assert.Equal(0f, harbour.ConfederateControlFactor);
        Assert.True(harbour.NeutralFlag.activeSelf && !harbour.ConfederateFlag.activeSelf && !harbour.UnionFlag.activeSelf);
        Assert.True(harbour.Blockaded);
        Assert.Same(harbour.gameObject, NavyManager.Instance.DockBlockedCSN);
        Assert.Equal("Dock Blockade!", QuickTextUI.Instance.QuickTextDisplay.text);

        Launch(NavyManager.Instance.SteamerGunboatCSNPrefab, harbour.transform.position + new Vector3(20, 0, 0));
        Engine.Run(0.1f);
        // With one ship of each side near, the control factor reads 1, the Confederate flag
        // returns and the blockade is lifted.
        Assert.Single(harbour.ConfederateShipsNear);
        Assert.Equal(1f, harbour.ConfederateControlFactor);
        Assert.True(harbour.ConfederateFlag.activeSelf && !harbour.NeutralFlag.activeSelf);
        Assert.False(harbour.Blockaded);
        Assert.Null(NavyManager.Instance.DockBlockedCSN);
        Assert.Equal("Blockade is lifted!", QuickTextUI.Instance.QuickTextDisplay.text);
        Assert.Empty(NavyErrors());
    }

    /// <summary>
    /// Three soldiers follow their officer aboard, go below while she sails and land ahead of the
    /// bow after anchoring.
    /// </summary>
    [Fact]
    public void J41_SoldiersFollowTheirOfficerAboardAndLandAhead()
    {
        IroncladControl ship = NavyCampaign(squad: 3);
        ShipUI ui = ShipUI.Instance;
        SoldierManager soldiers = SoldierManager.Instance;
        // The three soldiers placed beside the player are the ones near enough to follow.
        Engine.Call("GameMainUI", "SoldiersNearFollowButtonClick");
        GameObject[] squad = soldiers.SoldiersFollowing.ToArray();
        Assert.Equal(3, squad.Length);

        Engine.Call("ShipUI", "BoardShip");
        // Boarding takes the following soldiers as crew in their order, parents them to the ship,
        // puts the first at her first soldier position and empties the follow and near lists.
        Assert.Equal(squad, ship.CrewBoarded);
        Assert.All(squad, s => Assert.Same(ship.transform, s.transform.parent));
        Assert.Equal(ship.GetComponent<IroncladCrew>().SoldierPositions[0].transform.position, squad[0].transform.position);
        Assert.Empty(soldiers.SoldiersFollowing);
        Assert.Empty(soldiers.SoldiersNear);
        Engine.Run(1.2f);

        // Below decks while she sails, on deck again at anchor.
        Engine.Call("ShipUI", "OperateShip");
        Assert.All(squad, s => Assert.False(s.activeSelf));
        Engine.SetAxis("Vertical", 1f);
        Engine.Run(3f);
        Engine.SetAxis("Vertical", 0f);
        Engine.Call("ShipUI", "AnkerDown");
        Assert.All(squad, s => Assert.True(s.activeSelf));
        Assert.True(ui.DisembarkSoldiersButton.activeSelf);

        // Landed 40 yards ahead of the bow.
        Engine.Call("ShipUI", "DisembarkSoldiers");
        Assert.Empty(ship.CrewBoarded);
        Assert.False(ui.DisembarkSoldiersButton.activeSelf);
        Vector3 landing = ship.transform.position + ship.transform.forward * 40f;
        Assert.All(squad, s =>
        {
            Assert.Null(s.transform.parent);
            Assert.InRange(s.transform.position.x - landing.x, -4f, 3f);
            Assert.InRange(s.transform.position.z - landing.z, -4f, 3f);
        });
        Assert.Empty(NavyErrors());
    }
}
