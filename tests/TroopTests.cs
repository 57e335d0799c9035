/*
 * Drives whole-game scenarios for soldiers under the player's command, formations, and the
 * infantry, cavalry and officer AI. Each test starts a fresh campaign through Campaign, then
 * places scene units relative to the player's start point O with Take, Put and MovePlayer, so
 * Campaign must run before any placement. Time is advanced with Run or with frame loops capped at
 * a frame count. Flags such as found or fired are or-ed across frames because the states they
 * watch can be brief. Each test ends by asserting TroopErrors is empty, which narrows the engine's
 * logged errors to those thrown in the troop scripts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

/// <summary>J25-J29: commanding soldiers, formations, and the infantry, cavalry and officer AI.</summary>
public class TroopTests : World
{
    /// <summary>
    /// Receives one line per logged engine error from TroopErrors, so errors outside the troop
    /// scripts still show in the test output without failing the test.
    /// </summary>
    readonly ITestOutputHelper output;
    public TroopTests(ITestOutputHelper output) { this.output = output; }

    /// <summary>
    /// An error is a troop error only when the first stack frame holding " in " reads " at "
    /// followed by one of these names and a dot. So the innermost located frame decides, not any
    /// caller further down the trace.
    /// </summary>
    static readonly string[] TroopClasses = { "SoldierManager", "PlayerDetectCommand", "CampManager", "CampUI", "SpawnUnitsManager", "FormationManager",
        "FormationMotor", "FormationStats", "FormationAI", "FormationCTRL", "FormationDetect", "SoldierAI", "SoldierDetect", "SoldierMotor", "SoldierCTRL",
        "HumanStats", "MusketBayonetAttackColNPC", "SectorManager", "CavalryAI", "CavalryDetect", "CavalryMotor", "CavalryCTRL", "SaberDmgColNPC",
        "OfficerAI", "OfficerDetect", "OfficerMotor", "RammerToolDmgCol", "FlagBearerRangeDetect", "MusicianDetect", "GameMainUI", "MusketProjectile", "HorseControl" };

    /// <summary>Errors thrown in the troops' scripts (the rest of the battlefield is other jobs' business).</summary>
    List<Exception> TroopErrors()
    {
        // Every error is written out first, with the first stack line that holds " in " (a frame
        // with a source location), so the log shows errors from any script.
        foreach (Exception e in Engine.Errors) output.WriteLine(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault(l => l.Contains(" in ")));
        // For example, a first located frame " at SoldierAI.Update () in ..." contains " at
        // SoldierAI." and is kept, while one in CameraManager is dropped. Errors without a stack
        // trace are never kept.
        return Engine.Errors.Where(e => e.StackTrace != null && TroopClasses.Any(c => e.StackTrace.Split('\n').First(l => l.Contains(" in ")).Contains(" at " + c + "."))).ToList();
    }

    /// <summary>Where the player starts; the tests place things around it.</summary>
    Vector3 O;

    /// <summary>A new Confederate infantry campaign in the sector at the given rank.</summary>
    void Campaign(int rank = 0, int sector = 1)
    {
        // StartGame brings up GameManager, so the rank and start sector can only be written to it
        // after this call and before the play button is clicked.
        StartGame();
        GameManager.Instance.RankDebug = rank;
        GameManager.Instance.StartSector = sector;
        Engine.Call("StartMenuControl", "PlayButtonClick");
        // Two seconds of engine time pass before the player's position is read as the start point.
        Engine.Run(2f);
        // O keeps the player's start on the ground plane (y = 0). Put adds 0.1 and MovePlayer adds
        // 1.2 as their own heights.
        O = new Vector3(PlayerMotor.PlayerPos.x, 0, PlayerMotor.PlayerPos.z);
    }

    /// <summary>The scene's own units of that prefab in the sector's folder.</summary>
    static List<GameObject> Units(GameObject prefab, int sector = 1) =>
        SceneUnits(prefab.name, sector).ToList();

    /// <summary>The scene's nth unit of that prefab, brought to (x, z) from the player's start.</summary>
    GameObject Take(GameObject prefab, float x, float z, float yaw = 0, int nth = 0, int sector = 1) => Put(Units(prefab, sector)[nth], x, z, yaw);

    /// <summary>
    /// Moves a unit to O plus (x, z), turned to the given yaw about the vertical axis. The object
    /// passed must carry a Rigidbody on itself, since its velocity is written directly.
    /// </summary>
    GameObject Put(GameObject unit, float x, float z, float yaw = 0)
    {
        unit.transform.position = O + new Vector3(x, 0.1f, z); // on the ground, above the waterline (0)
        unit.transform.rotation = Quaternion.Euler(0, yaw, 0);
        // Zeroing the velocity keeps a unit taken from elsewhere in the scene from carrying its
        // earlier motion into the new place.
        unit.GetComponent<Rigidbody>().velocity = Vector3.zero;
        return unit;
    }

    /// <summary>How many coroutines of that name the script runs.</summary>
    static int Loops(MonoBehaviour script, string name) => ((IEnumerable)typeof(MonoBehaviour).GetField("routines", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(script))
        .Cast<object>().Count(r => (string)r.GetType().GetField("name").GetValue(r) == name);

    /// <summary>The player, put at (x, z) from his start.</summary>
    void MovePlayer(float x, float z)
    {
        // The player stands 1.2 above the start plane, higher than the 0.1 Put gives units, and
        // his rigidbody is stopped the same way.
        PlayerMotor.Instance.transform.position = O + new Vector3(x, 1.2f, z);
        PlayerMotor.Instance.GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    /// <summary>
    /// Four soldiers and a rider placed 6 m west of the start are seen as near, made to follow,
    /// sent charging along the player's facing, called back to follow, and finally ordered to stay.
    /// Opmode goes 1 while following, 3 while charging and 0 while staying.
    /// </summary>
    [Fact]
    public void OwnSoldiersNearFollowStayAndCharge()
    {
        // Seeding Unity's random generator makes the AI's random choices repeat from run to run.
        UnityEngine.Random.InitState(1);
        Campaign();
        // The ith soldier of the prefab stands at x = -6 and z = 1.5·i - 2.25, giving -2.25,
        // -0.75, 0.75 and 2.25: a north-south file 1.5 m apart.
        var squad = Enumerable.Range(0, 4).Select(i => Take(SoldierManager.Instance.ConfederateSoldierPrefab, -6, 1.5f * i - 2.25f, nth: i).GetComponent<SoldierMotor>()).ToList();
        var rider = Take(SoldierManager.Instance.CavalrySouthPrefab, -6, -7).GetComponentInChildren<CavalryMotor>();
        Engine.Run(0.2f);
        Assert.Equal(rider.gameObject, Assert.Single(SoldierManager.Instance.CavalryNear));

        // Both sides are sorted by hash code, so the comparison ignores the order in which the
        // near list was filled.
        Assert.Equal(squad.Select(s => s.gameObject).OrderBy(g => g.GetHashCode()), SoldierManager.Instance.SoldiersNear.OrderBy(g => g.GetHashCode()));
        Assert.True(GameMainUI.Instance.SoldierUI.activeSelf);
        Assert.True(GameMainUI.Instance.FormationCreateButton.activeSelf);

        // After these two clicks, the checks below expect all four soldiers following with Opmode
        // 1 and the rider following too.
        Engine.Call("GameMainUI", "SoldiersNearFollowButtonClick");
        Engine.Call("GameMainUI", "SoldiersNearFollowButtonClick");
        Assert.Equal(4, SoldierManager.Instance.SoldiersFollowing.Count);
        Assert.All(squad, s => Assert.Equal(1, s.Opmode));
        Assert.Equal(rider.gameObject, Assert.Single(SoldierManager.Instance.CavalryFollowing));
        Assert.Equal(1, rider.Opmode);

        // Turning the player to yaw 180 makes him face negative z, which the southward position
        // checks after the charge rely on.
        PlayerMotor.Instance.transform.rotation = Quaternion.Euler(0, 180, 0);
        Engine.Run(0.1f);
        Engine.Call("GameMainUI", "SoldiersChargeForward");
        Assert.Empty(SoldierManager.Instance.SoldiersFollowing);
        Assert.Empty(SoldierManager.Instance.CavalryFollowing);
        // The expected target lies 100 m ahead of the player along his facing. Every soldier's
        // waypoint and the rider's must lie within 8 m of it on both x and z.
        Vector3 ahead = PlayerMotor.PlayerPos + PlayerMotor.Instance.transform.forward * 100;
        foreach (Vector3 waypoint in squad.Select(s => s.GetComponent<SoldierAI>().Waypoint).Append(rider.FromCavalryAI.Waypoint))
        {
            Assert.InRange(waypoint.x - ahead.x, -8f, 8f);
            Assert.InRange(waypoint.z - ahead.z, -8f, 8f);
        }
        // This is the squad's mean z before the run. After 5 s the squad must have come more than
        // 5 m south of it, and the rider more than 15 m south of O.
        float before = squad.Average(s => s.transform.position.z);
        Engine.Run(5f);
        Assert.All(squad, s => Assert.Equal(3, s.Opmode));
        Assert.Equal(3, rider.Opmode);
        Assert.True(squad.Average(s => s.transform.position.z) < before - 5, "the charge runs towards the waypoint");
        Assert.True(rider.transform.position.z < O.z - 15, "the rider charges too");

        // The player is put on the squad's mean position before the follow click, so the soldiers
        // are beside him again after the charge.
        MovePlayer(squad.Average(s => s.transform.position.x) - O.x, squad.Average(s => s.transform.position.z) - O.z);
        Engine.Run(0.5f);
        Engine.Call("GameMainUI", "SoldiersNearFollowButtonClick");
        Assert.Equal(4, SoldierManager.Instance.SoldiersFollowing.Count);
        Assert.All(squad, s => Assert.Equal(1, s.Opmode));
        float east = squad.Average(s => s.transform.position.x);
        // The player then stands 25 m east of the squad. After 6 s their mean x must have moved
        // more than 10 m toward him.
        MovePlayer(east + 25 - O.x, squad.Average(s => s.transform.position.z) - O.z);
        Engine.Run(6f);
        Assert.True(squad.Average(s => s.transform.position.x) > east + 10, "the followers walk after the player");

        Engine.Call("GameMainUI", "SoldiersStayButtonClick");
        Assert.Empty(SoldierManager.Instance.SoldiersFollowing);
        Assert.All(squad, s => Assert.Equal(0, s.Opmode));
        Assert.Empty(TroopErrors());
    }

    /// <summary>
    /// At rank 1 a camp call brings six recruits, lined up 1 to 6 m east of the camp. A second call
    /// once at that size adds none, as the commanded list, the scene's soldier count and the spawn
    /// tally confirm.
    /// </summary>
    [Fact]
    public void RecruitsJoinAtTheCampUpToTheRanksCommand()
    {
        Campaign(rank: 1);
        // The sector's camp, as the scene's CampManager lists it.
        GameObject camp = CampManager.Instance.ConfederateCampsSector1[0];
        // The player is put 3.5 m east and 2 m south of the camp. Within half a second it must be
        // the active camp, with the camp panel open and named.
        MovePlayer(camp.transform.position.x + 3.5f - O.x, camp.transform.position.z - 2 - O.z);
        Engine.Run(0.5f);
        Assert.Equal(camp, CampManager.Instance.ActiveCamp);
        Assert.True(GameMainUI.Instance.CampUI.activeSelf);
        Assert.Equal("CSA Camp 1", GameMainUI.Instance.CampUI.GetComponent<CampUI>().CampName.text);
        // These tallies are taken before recruiting: the sector's Confederate force count and the
        // scene's SoldierMotor count, for comparison after each call.
        int forces = WarManager.Instance.ConfederateSectorForces[0], soldiers = Engine.FindAll<SoldierMotor>().Count();

        Engine.Call("SoldierManager", "NewRecuitsAtCamp");
        Engine.Run(0.5f);
        List<GameObject> recruits = SoldierManager.Instance.SoldiersCommanded;
        Assert.Equal(6, recruits.Count);
        for (int i = 1; i <= 6; i++)
        {
            // Recruit i (counting from 1) stands about i metres east of the camp, within 0.5; for
            // example, the third is near camp x + 3.
            Assert.Equal(camp.transform.position.x + i, recruits[i - 1].transform.position.x, 0.5f);
            Assert.True(recruits[i - 1].GetComponent<SoldierAI>().CommandedByPlayer);
            Assert.True(recruits[i - 1].GetComponent<SoldierAI>().DisplayText.activeSelf);
            Assert.Equal(1, recruits[i - 1].GetComponent<SoldierMotor>().Sector);
        }
        // Six spawns are tallied for sector 1 (index 0), and its forces grow by the same six.
        Assert.Equal(6, WarManager.Instance.ConfederateSectorSpawns[0]);
        Assert.Equal(forces + 6, WarManager.Instance.ConfederateSectorForces[0]);
        Assert.Equal("Soldiers: 7", GameMainUI.Instance.CampUI.GetComponent<CampUI>().SoldierCount.text);
        // After six more seconds the quick headline is compared word for word. The follow click
        // after it must then set every recruit's Opmode to 1.
        Engine.Run(6f);
        Assert.Equal("6 new recuits awaiting orders at camp.", QuickTextUI.Instance.QuickHeadlineTextDisplay.text);
        Engine.Call("GameMainUI", "SoldiersNearFollowButtonClick");
        Assert.All(recruits, r => Assert.Equal(1, r.GetComponent<SoldierMotor>().Opmode));

        // At the rank's command size already: no more come.
        Engine.Call("SoldierManager", "NewRecuitsAtCamp");
        // After the second call, the commanded list, the scene's soldier count (still the earlier
        // count plus six) and the spawn tally must all be as they were after the first call.
        Engine.Run(0.5f);
        Assert.Equal(6, SoldierManager.Instance.SoldiersCommanded.Count);
        Assert.Equal(soldiers + 6, Engine.FindAll<SoldierMotor>().Count());
        Assert.Equal(6, WarManager.Instance.ConfederateSectorSpawns[0]);
        Assert.Empty(TroopErrors());
    }

    /// <summary>
    /// Eighteen soldiers on a 6 m circle round the start are all near, but the formation takes
    /// sixteen and leaves two out. The formation then switches between line (state 1) and column
    /// (state 2), follows, stays, charges and is broken up.
    /// </summary>
    [Fact]
    public void SoldiersFormUpToSixteenTakeLineAndColumnFollowStayChargeAndBreak()
    {
        UnityEngine.Random.InitState(2);
        Campaign();
        // Soldiers are drawn from sectors 1, 2 and 6 to reach eighteen. The ith is put at angle
        // 0.35·i radians on a 6 m circle; for example, i = 0 lands at (6, 0) and i = 4 near (1.0,
        // 5.9).
        var soldiers = new[] { 1, 2, 6 }.SelectMany(sector => Units(SoldierManager.Instance.ConfederateSoldierPrefab, sector)).Take(18).Select((s, i) => Put(s, 6 * (float)Math.Cos(i * 0.35), 6 * (float)Math.Sin(i * 0.35)).GetComponent<SoldierMotor>()).ToList();
        Engine.Run(0.5f);
        Assert.Equal(18, SoldierManager.Instance.SoldiersNear.Count);

        Engine.Call("GameMainUI", "Formation");
        Engine.Run(0.5f);
        GameObject formation = Assert.Single(FormationManager.Instance.Formations);
        var formed = soldiers.Where(s => s.InFormation).ToList();
        var motor = formation.GetComponent<FormationMotor>();
        // Sixteen soldiers belong to the formation, each parented two levels below its transform,
        // and the other two stay outside it.
        Assert.Equal(16, formation.GetComponent<FormationStats>().Soldiers.Count);
        Assert.Equal(16, soldiers.Count(s => s.InFormation && s.transform.parent.parent == formation.transform));
        Assert.Equal(2, soldiers.Count(s => !s.InFormation));
        Assert.Equal(1, motor.FormationState);
        Assert.Equal(formation, FormationManager.Instance.ActiveFormation);
        Assert.Contains(formation, FormationManager.Instance.FormationsNear);
        Assert.True(GameMainUI.Instance.FormationUI.activeSelf && GameMainUI.Instance.FormationCommandUI.activeSelf);

        Engine.Call("GameMainUI", "FormationColumn");
        Engine.Run(3f);
        Assert.Equal(2, motor.FormationState);
        // In column the sixteenth slot (index 15) sits at 9 on local z with x at 0. In line the
        // same slot sits at 9 on local x, so the two states swap the axis the slots are laid
        // along.
        Assert.Equal(9f, motor.UnitPositions[15].transform.localPosition.z, 0.1f);
        Assert.Equal(0f, motor.UnitPositions[15].transform.localPosition.x, 0.1f);
        Engine.Call("GameMainUI", "FormationLine");
        Engine.Run(3f);
        Assert.Equal(1, motor.FormationState);
        Assert.Equal(9f, motor.UnitPositions[15].transform.localPosition.x, 0.1f);

        // Follow sets the formation's Opmode to 1. The player then moves 40 m west, and after 8 s
        // the formation must be more than 5 m west of where it began, with every soldier within 10
        // of its x.
        Engine.Call("GameMainUI", "SoldiersNearFollowButtonClick");
        Assert.Equal(1, motor.Opmode);
        Vector3 start = formation.transform.position;
        MovePlayer(-40, 0);
        Engine.Run(8f);
        Assert.True(formation.transform.position.x < start.x - 5, "the formation marches after the player");
        Assert.All(formation.GetComponent<FormationStats>().Soldiers, s => Assert.Equal(formation.transform.position.x, s.transform.position.x, 10f));

        // The player is put back on the formation before the stay and charge orders.
        MovePlayer(formation.transform.position.x - O.x, formation.transform.position.z - O.z);
        Engine.Run(0.5f);
        Engine.Call("GameMainUI", "SoldiersStayButtonClick");
        Assert.Equal(0, motor.Opmode);
        Engine.Call("GameMainUI", "SoldiersChargeForward");
        Assert.Equal(3, motor.Opmode);
        // A formation's charge waypoint is 50 m ahead of the player, half the 100 m of the loose
        // soldiers' charge in the first test, and it is compared exactly.
        Assert.Equal(PlayerMotor.PlayerPos + PlayerMotor.Instance.transform.forward * 50, motor.TargetWaypoint);

        Engine.Call("GameMainUI", "BreakFormation");
        Engine.Run(0.1f);
        Assert.Empty(FormationManager.Instance.Formations);
        // Unity's overloaded equality makes a destroyed object compare equal to null, so this
        // checks that breaking the formation destroyed its object.
        Assert.True(formation == null);
        Assert.All(soldiers, s => Assert.False(s.InFormation));
        Assert.All(formed, s => Assert.Null(s.transform.parent));
        // After the break no soldier is in formation, those that were formed have no parent, and
        // every one of the eighteen has a rigidbody drag of 1.
        Assert.All(soldiers, s => Assert.Equal(1f, s.HumanRigidBody.drag));
        Assert.Empty(TroopErrors());
    }

    /// <summary>
    /// Six soldiers in a row 3 m south form up. A Union soldier placed 30 m ahead of the formation
    /// and facing it must be found by the formation, which shares its target list with its
    /// soldiers, and then be shot dead.
    /// </summary>
    [Fact]
    public void AFormationFindsAnEnemyAndItsSoldiersShootHimDown()
    {
        UnityEngine.Random.InitState(2);
        Campaign();
        var soldiers = Units(SoldierManager.Instance.ConfederateSoldierPrefab).Take(6).Select((s, i) => Put(s, 1.5f * i - 4, -3).GetComponent<SoldierAI>()).ToList();
        Engine.Run(0.5f);
        // Before forming, each soldier runs exactly one MainTimer coroutine and its motor exactly
        // one IdleSpeedTimer, counted by reflection through Loops.
        Assert.All(soldiers, s => Assert.Equal((1, 1), (Loops(s, "MainTimer"), Loops(s.GetComponent<SoldierMotor>(), "IdleSpeedTimer"))));
        Engine.Call("GameMainUI", "Formation");
        Engine.Run(0.5f);
        var formation = Assert.Single(FormationManager.Instance.Formations).GetComponent<FormationAI>();
        // The spot 30 m ahead is worked out in world space and O is subtracted, because Take adds
        // O back.
        Vector3 ahead = formation.transform.position + formation.transform.forward * 30 - O;
        var enemy = Take(SoldierManager.Instance.UnionSoldierPrefab, ahead.x, ahead.z, formation.transform.eulerAngles.y + 180).GetComponent<SoldierMotor>();
        // Found and shared are or-ed across frames because the targets may change once the enemy
        // dies. Shared compares lists by reference, so it holds only in a frame where every
        // soldier's Targets is the formation's own list.
        bool found = false, shared = false;
        for (int i = 0; i < 3000 && !enemy.Dead; i++)
        {
            Engine.Frame();
            found |= formation.Targets.Contains(enemy.gameObject);
            shared |= soldiers.All(s => s.Targets == formation.Targets);
        }
        Assert.True(found);
        Assert.True(shared, "the formation hands its targets to its soldiers");
        Assert.True(enemy.Dead);
        // One Union death is tallied for sector 1 (index 0).
        Assert.Equal(1, WarManager.Instance.UnionSectorDeaths[0]);
        Assert.Empty(TroopErrors());
    }

    /// <summary>
    /// A rifleman facing east (yaw 90) and an enemy 60 m east facing back at him. Frames run until
    /// the musket's fire clip plays, then the test checks targeting, aiming in Opmode 2, the
    /// emptied musket, the single bullet, the reload 4.1 s later, and the death tallies.
    /// </summary>
    [Fact]
    public void AnInfantrymanFindsAnEnemyAimsFiresReloadsAndTheDeadAreTallied()
    {
        UnityEngine.Random.InitState(3);
        Campaign();
        var rifleman = Take(SoldierManager.Instance.ConfederateSoldierPrefab, 10, 10, 90).GetComponent<SoldierAI>();
        var enemy = Take(SoldierManager.Instance.MusicianBanjoNorth, 70, 10, 270).GetComponent<SoldierMotor>();
        Engine.Run(0.5f);
        int forces = WarManager.Instance.UnionSectorForces[0], total = WarManager.Instance.UnionForceCount;
        AudioSource musket = rifleman.FromSoldierMotor.MusketAudioSource;

        // The loop stops on the first frame the fire clip appears in the musket source's Played
        // list, so the single-bullet check sees only the shot just fired.
        for (int i = 0; i < 1500 && !musket.Played.Contains(SoundClips.Instance.MusketSpringfieldFire); i++) Engine.Frame();
        Assert.Contains(enemy.gameObject, rifleman.Targets);
        Assert.Equal(enemy.gameObject, rifleman.TargetMain);
        Assert.Equal(2, rifleman.FromSoldierMotor.Opmode);
        Assert.True(rifleman.FromSoldierMotor.Aiming);
        Assert.False(rifleman.FromSoldierMotor.MusketLoaded);
        MusketProjectile bullet = Assert.Single(Engine.FindAll<MusketProjectile>());
        // One more frame lets the bullet move before its velocity is read. An x speed above 10
        // means it is flying east toward the enemy.
        Engine.Frame();
        Assert.True(bullet.GetComponent<Rigidbody>().velocity.x > 10, "the bullet flies at the enemy");
        Engine.Run(4.1f);
        Assert.True(rifleman.FromSoldierMotor.MusketLoaded);
        Assert.Contains(SoundClips.Instance.MusketReload, musket.Played);

        // A shot may go wide; he fires again after each reload until one strikes.
        for (int i = 0; i < 2500 && !enemy.Dead; i++) Engine.Frame();
        // The enemy is dead, tagged Corpse, and has his motor disabled. The Union sector forces
        // and the Union force count each drop by one, and the sector's deaths and infantry deaths
        // each rise by one.
        Assert.True(enemy.Dead);
        Assert.Equal("Corpse", enemy.tag);
        Assert.False(enemy.enabled);
        Assert.Equal(1, WarManager.Instance.UnionSectorDeaths[0]);
        Assert.Equal(1, WarManager.Instance.UnionSectorDeathsInf[0]);
        Assert.Equal(forces - 1, WarManager.Instance.UnionSectorForces[0]);
        Assert.Equal(total - 1, WarManager.Instance.UnionForceCount);
        // Eight more seconds must empty the rifleman's targets and return him to Opmode 0.
        Engine.Run(8f);
        Assert.Empty(rifleman.Targets);
        Assert.Equal(0, rifleman.FromSoldierMotor.Opmode);
        Assert.Empty(TroopErrors());
    }

    /// <summary>
    /// The enemy stands 110 m east of the sharpshooter and slightly farther from the rifleman 4 m
    /// north of him. The sharpshooter's MaxTargetDistance must lie between 130 and 161 and he must
    /// make the enemy his main target, while the rifleman must not list him.
    /// </summary>
    [Fact]
    public void TheScenesSharpshooterTakesAnEnemyBeyondTheRiflemansRange()
    {
        UnityEngine.Random.InitState(3);
        Campaign();
        var sharpshooter = Take(SoldierManager.Instance.SharpshooterSouthPrefab, 10, 10, 90).GetComponent<SoldierAI>();
        var rifleman = Take(SoldierManager.Instance.ConfederateSoldierPrefab, 10, 14, 90).GetComponent<SoldierAI>();
        var enemy = Take(SoldierManager.Instance.MusicianBanjoNorth, 120, 12, 270);
        Assert.InRange(sharpshooter.MaxTargetDistance, 130f, 161f);
        // Frames run until the sharpshooter's main target is the enemy, for at most 1500 frames.
        for (int i = 0; i < 1500 && sharpshooter.TargetMain != enemy; i++) Engine.Frame();
        Assert.Equal(enemy, sharpshooter.TargetMain);
        Assert.DoesNotContain(enemy, rifleman.Targets);
        Assert.Empty(TroopErrors());
    }

    /// <summary>
    /// The enemy starts only 9 m away. Charged is set if, in any single frame, the bayonet charge
    /// is on, its damage collider is active and Opmode is 3 all at once. After the kill the enemy's
    /// health is exactly 0, the charge is off again, and one infantry death is tallied.
    /// </summary>
    [Fact]
    public void UpCloseAnInfantrymanChargesWithTheBayonet()
    {
        UnityEngine.Random.InitState(3);
        Campaign();
        var rifleman = Take(SoldierManager.Instance.ConfederateSoldierPrefab, 10, 10, 90).GetComponent<SoldierMotor>();
        var enemy = Take(SoldierManager.Instance.MusicianBanjoNorth, 19, 10, 270).GetComponent<SoldierMotor>();
        bool charged = false;
        for (int i = 0; i < 1500 && !enemy.Dead; i++)
        {
            Engine.Frame();
            charged |= rifleman.BayonetCharge && rifleman.BayonetDmgCol.activeSelf && rifleman.Opmode == 3;
        }
        Assert.True(charged);
        Assert.True(enemy.Dead);
        Assert.Equal(0f, enemy.GetComponent<HumanStats>().Health);
        Assert.False(rifleman.BayonetCharge);
        Assert.Equal(1, WarManager.Instance.UnionSectorDeathsInf[0]);
        Assert.Empty(TroopErrors());
    }

    [Fact]
    public void SoldiersFarFromThePlayerSleepAndWakeWhenHeComesAndSectorsHideTheirs()
    {
        // Sector 3's scene also holds sectors 4 and 5: entering sector 3 hides their soldiers.
        Campaign(sector: 3);
        // In sector 3 only sector 3's soldier group is active; those of sectors 4 and 5 are
        // hidden.
        Assert.Equal(3, WarManager.Instance.ActiveSector);
        Assert.Equal(new[] { true, false, false }, new[] { 3, 4, 5 }.Select(i => SectorManager.Instance.SectorSoldiers[i].activeSelf));
        var soldier = Units(SoldierManager.Instance.ConfederateSoldierPrefab, 3)[0].GetComponent<SoldierMotor>();
        var ctrl = soldier.GetComponent<SoldierCTRL>();
        Assert.False(ctrl.Disabled);
        // A rider of the sector beside him: asleep, his own timer stops too, and starts once more when he wakes.
        var rider = Put(Units(SoldierManager.Instance.CavalrySouthPrefab, 3)[0], soldier.transform.position.x - O.x + 3, soldier.transform.position.z - O.z).GetComponentInChildren<CavalryAI>();

        // The player stands 450 m west of the soldier for 8 s. The soldier and the rider 3 m east
        // of him must then both be disabled.
        MovePlayer(soldier.transform.position.x - O.x - 450, soldier.transform.position.z - O.z);
        Engine.Run(8f);
        Assert.True(ctrl.Disabled);
        Assert.True(rider.FromCavalryCTRL.Disabled);
        // Loops counts the rider's MainTimer coroutines: none while asleep and exactly one after
        // waking, so waking must start the timer once and not twice.
        Assert.Equal(0, Loops(rider, "MainTimer"));
        // Asleep, the soldier's motor, AI, animator and capsule collider are off, and his mesh,
        // armature and detector objects are inactive.
        Assert.False(soldier.enabled || soldier.FromSoldierAI.enabled || soldier.HumanAnimator.enabled || soldier.GetComponent<CapsuleCollider>().enabled);
        Assert.False(soldier.SoldierMesh.activeSelf || soldier.Armature.activeSelf || soldier.FromSoldierAI.SoldierDetect.activeSelf);

        // The player then comes within 5 m. After 9 s all of these are back on, gravity is used,
        // and the soldier counts himself near the player.
        MovePlayer(soldier.transform.position.x - O.x + 5, soldier.transform.position.z - O.z);
        Engine.Run(9f);
        Assert.False(ctrl.Disabled);
        Assert.True(soldier.enabled && soldier.FromSoldierAI.enabled && soldier.HumanAnimator.enabled && soldier.GetComponent<CapsuleCollider>().enabled);
        Assert.True(soldier.SoldierMesh.activeSelf && soldier.Armature.activeSelf && soldier.HumanRigidBody.useGravity);
        Assert.True(soldier.NearPlayer);
        Assert.False(rider.FromCavalryCTRL.Disabled);
        Assert.Equal(1, Loops(rider, "MainTimer"));
        Assert.Empty(TroopErrors());
    }

    /// <summary>
    /// A Union rider placed 35 m west of a Confederate musician, with the player 90 m west of the
    /// rider. Found, charged (Opmode 2), fired and slashed are gathered across frames. A second
    /// rider standing still beside the Confederate fort gunner must then cut him down with the
    /// saber.
    /// </summary>
    [Fact]
    public void CavalryFindsAnEnemyFiresChargesAndCutsHimDown()
    {
        UnityEngine.Random.InitState(4);
        Campaign();
        GameObject horse = Take(SoldierManager.Instance.CavalryNorthPrefab, 10, 10, 90);
        var rider = horse.GetComponentInChildren<CavalryAI>();
        var enemy = Take(SoldierManager.Instance.MusicianBanjoSouth, 45, 10, 270).GetComponent<SoldierMotor>();
        MovePlayer(-80, 10);
        int forces = WarManager.Instance.UnionSectorForces[0];
        bool found = false, charged = false, fired = false, slashed = false;
        for (int i = 0; i < 1500 && !enemy.Dead; i++)
        {
            Engine.Frame();
            found |= rider.Targets.Contains(enemy.gameObject);
            charged |= rider.FromCavalryMotor.Opmode == 2;
            fired |= rider.FromCavalryMotor.PistolAudioSource.Played.Contains(SoundClips.Instance.MusketSpringfieldFire);
            slashed |= rider.SaberDmgCol.activeSelf;
        }
        Assert.True(found);
        Assert.True(charged);
        // Either the pistol shot or the saber may land the kill, so either is accepted.
        Assert.True(fired || slashed);
        Assert.True(enemy.Dead);
        Assert.Equal("Corpse", enemy.tag);
        Assert.Equal(1, WarManager.Instance.ConfederateSectorDeaths[0]);
        // Union forces, read before the fight, must be unchanged, since only the Confederate side
        // lost a man.
        Assert.Equal(forces, WarManager.Instance.UnionSectorForces[0]);

        // Within ten metres he draws the saber: the gunner at his post by the fort's gun is cut down.
        var gunner = FortGun(1, 30, -60).CrewArtillerist.GetComponent<SoldierMotor>();
        // This is the gunner's post relative to O. The second rider (the prefab's second unit) is
        // put 1.5 m west and 0.8 m north of it, facing east.
        Vector3 post = gunner.transform.position - O;
        var saber = Take(SoldierManager.Instance.CavalryNorthPrefab, post.x - 1.5f, post.z + 0.8f, 90, nth: 1).GetComponentInChildren<CavalryAI>();
        saber.FromHorseControl.SpeedMultiplier = 0f; // a horse standing, as in mud

        slashed = false;
        for (int i = 0; i < 1000 && !gunner.Dead; i++)
        {
            Engine.Frame();
            slashed |= saber.SaberDmgCol.activeSelf;
        }
        Assert.True(slashed);
        Assert.True(gunner.Dead);
        Assert.Equal(0f, gunner.GetComponent<HumanStats>().Health);
        // The gunner counts as a Confederate artillery death.
        Assert.Equal(1, WarManager.Instance.ConfederateSectorDeathsArt[0]);
        Assert.Empty(TroopErrors());
    }

    /// <summary>
    /// An officer must fire at an enemy 15 m east of him and kill him. After ten seconds each
    /// side's artillerist must stand at his fort's gun in Opmode 4. Finally the two guns are set
    /// face to face, and one gunner must kill the other.
    /// </summary>
    [Fact]
    public void OfficersFireTheirPistolsCrewTheFortsGunsAndFightWithTheRammer()
    {
        UnityEngine.Random.InitState(5);
        Campaign();
        var officer = Take(SoldierManager.Instance.OfficerSouthPrefab, 10, 40, 90).GetComponent<OfficerAI>();
        var enemy = Take(SoldierManager.Instance.MusicianBanjoNorth, 25, 40, 270).GetComponent<SoldierMotor>();
        bool found = false, fired = false;
        for (int i = 0; i < 2500 && !enemy.Dead; i++)
        {
            Engine.Frame();
            found |= officer.Targets.Contains(enemy.gameObject);
            fired |= officer.FromSoldierMotor.MusketAudioSource.Played.Contains(SoundClips.Instance.MusketSpringfieldFire);
        }
        Assert.True(found);
        Assert.True(fired);
        Assert.True(enemy.Dead);
        Assert.Equal(1, WarManager.Instance.UnionSectorDeaths[0]);

        // Each side's artillerist (the artillery officer or the artillery private, whoever claims it first) has taken his post at his fort's gun.
        Engine.Run(10f);
        // Faction 1 is the CSA gun and 2 the USA gun, following the name lookup in FortGun.
        foreach (int faction in new[] { 1, 2 })
        {
            CannonControl fortGun = FortGun(faction);
            var crew = fortGun.CrewArtillerist.GetComponent<OfficerAI>();
            Assert.Equal(fortGun.CrewPosArtillerist, crew.CannonCrewPos);
            Assert.Equal(faction, fortGun.Faction);
            Assert.True(crew.FromSoldierMotor.Artillerist);
            Assert.Equal(4, crew.FromSoldierMotor.Opmode);
            Vector3 post = fortGun.CrewPosArtillerist.transform.position;
            // Only the horizontal distance to the post is compared; the height difference is
            // dropped. The artillerist must be within 2 m.
            Assert.True(new Vector3(crew.transform.position.x - post.x, 0, crew.transform.position.z - post.z).magnitude < 2f, "the artillerist takes his post at the gun");
        }

        // The two guns brought together, their posts at arm's length: the gunners fight with the rammer.
        CannonControl gun = FortGun(1, 10, -40);
        var gunner = gun.CrewArtillerist.GetComponent<OfficerAI>();
        // The Union gun is placed 1.5 m ahead of the Confederate gunner and turned 180° to face
        // back. FortGun also brings the Union gunner to his post there.
        Vector3 ahead = gunner.transform.forward, unionPost = gunner.transform.position + ahead * 1.5f - O;
        CannonControl unionGun = FortGun(2, unionPost.x, unionPost.z, gunner.transform.eulerAngles.y + 180);
        var unionGunner = unionGun.CrewArtillerist.GetComponent<OfficerAI>();
        // Frames run until either gunner dies, for at most 2500 frames.
        for (int i = 0; i < 2500 && !gunner.FromSoldierMotor.Dead && !unionGunner.FromSoldierMotor.Dead; i++) Engine.Frame();
        Assert.True(gunner.FromSoldierMotor.Dead || unionGunner.FromSoldierMotor.Dead);
        // For each gunner, dead holds exactly when his health is at or below zero. A dead gunner
        // leaves his gun's CrewArtillerist null and adds one to his side's artillery deaths; a
        // living one stays on the gun and his side's tally stays 0.
        foreach (var (officerAI, hisGun, deathsArt) in new[] { (gunner, gun, WarManager.Instance.ConfederateSectorDeathsArt), (unionGunner, unionGun, WarManager.Instance.UnionSectorDeathsArt) })
        {
            bool dead = officerAI.FromSoldierMotor.Dead;
            Assert.Equal(dead, officerAI.GetComponent<HumanStats>().Health <= 0);
            Assert.Equal(dead ? null : officerAI.gameObject, hisGun.CrewArtillerist);
            Assert.Equal(dead ? 1 : 0, deathsArt[0]);
        }
        Assert.Empty(TroopErrors());
    }

    /// <summary>The side's gun at its sector 1 fort, as the scene holds it; if given a place, brought there with its gunner at his post.</summary>
    CannonControl FortGun(int faction, float? x = null, float z = 0, float yaw = 0)
    {
        // The gun is found by name: "CSA Fort Gun 1" for faction 1, and "USA Fort Gun 1" for any
        // other value.
        var gun = Engine.Find((faction == 1 ? "CSA" : "USA") + " Fort Gun 1").GetComponent<CannonControl>();
        // Without x the gun stays where the scene holds it. With x, both the gun and its gunner
        // are moved.
        if (x != null)
        {
            Put(gun.gameObject, x.Value, z, yaw);
            // The post is read after the gun has moved, so the gunner lands at the post's new
            // place, turned the opposite way to the gun's yaw.
            Vector3 post = gun.CrewPosArtillerist.transform.position - O;
            Put(gun.CrewArtillerist, post.x, post.z, yaw + 180);
        }
        return gun;
    }

    /// <summary>
    /// A cavalry call with no flag bearer near sets no secondary objective. Once a Confederate flag
    /// bearer and a banjo musician are near, the soldier and the player get a 1.1 speed multiplier
    /// and the player's command collider grows from 10 to 15. The call then makes the bearer the
    /// secondary objective, and moving 60 m away undoes the aura.
    /// </summary>
    [Fact]
    public void AFlagBearersAuraSpeedsSoldiersAndThePlayerAndCallsTheCavalry()
    {
        Campaign();
        Engine.Call("GameMainUI", "CavalryCall");
        Assert.Null(ConfederacyStrategyManager.Instance.ObjectiveSecondary);

        GameObject bearer = Take(SoldierManager.Instance.FlagbearerSouthPrefab, 2, -2);
        Take(SoldierManager.Instance.MusicianBanjoSouth, -3, 2);
        var soldier = Take(SoldierManager.Instance.ConfederateSoldierPrefab, -6, 0).GetComponent<SoldierMotor>();
        Engine.Run(1f);
        // The bearer 8 m from the soldier and about 2.8 m from the player's start counts as near
        // both of them.
        Assert.Equal(bearer, soldier.FlagBearerNear);
        Assert.Equal(1.1f, soldier.SpeedMultiplier);
        Assert.True(soldier.FromSoldierAI.MusicianNear);
        Assert.Equal(bearer, PlayerStats.Instance.FlagBearerNear);
        Assert.True(PlayerStats.Instance.MusicianNear);
        Assert.Equal(1.1f, PlayerMotor.Instance.SpeedMultiplier);
        Assert.Equal(15f, PlayerMotor.Instance.CommandDetectCol.radius);
        Assert.True(GameMainUI.Instance.FlagBearerUI.activeSelf && GameMainUI.Instance.FlagBearerCSAflag.activeSelf && GameMainUI.Instance.CavalryCallButton.activeSelf);
        Assert.False(GameMainUI.Instance.FlagBearerUnionflag.activeSelf);

        // This second call now finds the bearer near and sets him as the secondary objective.
        Engine.Call("GameMainUI", "CavalryCall");
        Assert.Equal(bearer, ConfederacyStrategyManager.Instance.ObjectiveSecondary);

        MovePlayer(-60, 0);
        Engine.Run(0.5f);
        Assert.Null(PlayerStats.Instance.FlagBearerNear);
        Assert.Equal(1f, PlayerMotor.Instance.SpeedMultiplier);
        Assert.Equal(10f, PlayerMotor.Instance.CommandDetectCol.radius);
        Assert.False(GameMainUI.Instance.FlagBearerUI.activeSelf);
        Assert.False(PlayerStats.Instance.MusicianNear);
        Assert.Empty(TroopErrors());
    }

    /// <summary>
    /// Standing on the Union fort makes it the active stronghold, and the set-target order makes it
    /// the primary objective. After 8 s every soldier in Opmode 3 must be Confederate, with a
    /// waypoint within 30 m of the fort, and each must get more than 5 m closer over the next 6 s.
    /// </summary>
    [Fact]
    public void TheArmyMarchesOnTheFortSetAsItsTarget()
    {
        UnityEngine.Random.InitState(6);
        Campaign();
        // These are the sector's Confederate officers and flag bearers. Only those not marked
        // Defender are expected to charge toward the fort.
        var officers = Units(SoldierManager.Instance.OfficerSouthPrefab).Concat(Units(SoldierManager.Instance.FlagbearerSouthPrefab)).Select(o => o.GetComponent<OfficerAI>()).ToList();
        GameObject fort = StrongholdManager.Instance.UnionStrongholdsSector1[0];
        MovePlayer(fort.transform.position.x - O.x, fort.transform.position.z - O.z);
        Engine.Run(0.5f);
        Assert.Equal(fort, StrongholdManager.Instance.ActiveStronghold);
        Assert.True(GameMainUI.Instance.SetArmyTargetButton.activeSelf);

        Engine.Call("GameMainUI", "SetArmyTarget");
        Assert.Equal(fort, ConfederacyStrategyManager.Instance.ObjectivePrimary);
        // The player goes back to his start before the march is timed.
        MovePlayer(0, 0);
        Engine.Run(8f);
        var marching = Engine.FindAll<SoldierAI>().Where(s => s.FromSoldierMotor.Opmode == 3).ToList();
        Assert.NotEmpty(marching);
        Assert.All(marching, s => Assert.True(s.Faction == 1 && (s.Waypoint - fort.transform.position).magnitude < 30));
        // Each marcher's distance to the fort is recorded, keyed by soldier, for the comparison
        // after six more seconds.
        var distance = marching.ToDictionary(s => s, s => (s.transform.position - fort.transform.position).magnitude);
        Engine.Run(6f);
        Assert.All(marching, s => Assert.True((s.transform.position - fort.transform.position).magnitude < distance[s] - 5, "on the march to the fort"));
        Assert.All(officers.Where(o => !o.Defender), o => Assert.Equal(3, o.FromSoldierMotor.Opmode));
        Assert.All(officers.Where(o => !o.Defender), o => Assert.True((o.Waypoint - fort.transform.position).magnitude < 30));
        Assert.Empty(TroopErrors());
    }

    /// <summary>
    /// With spawning switched on for 30.5 s, one to three units must appear. Each must carry a
    /// SoldierMotor and stand 45 to 155 m ahead of the player and within 55 m to either side.
    /// </summary>
    [Fact]
    public void TheSpawnerBringsInfantryAheadOfThePlayerEachInterval()
    {
        UnityEngine.Random.InitState(7);
        Campaign();
        SpawnUnitsManager.Instance.SpawnOn = true;
        Engine.Run(30.5f);
        List<GameObject> spawned = SpawnUnitsManager.Instance.SpawnedUnits;
        Assert.InRange(spawned.Count, 1, 3);
        foreach (GameObject soldier in spawned)
        {
            Assert.NotNull(soldier.GetComponent<SoldierMotor>());
            Vector3 offset = soldier.transform.position - PlayerMotor.PlayerPos;
            // The dot product with the unit forward vector gives the distance ahead; the dot
            // product with the right vector gives the sideways offset.
            Assert.InRange(Vector3.Dot(offset, PlayerMotor.Instance.transform.forward), 45f, 155f);
            Assert.InRange(Vector3.Dot(offset, PlayerMotor.Instance.transform.right), -55f, 55f);
        }
        Assert.Empty(TroopErrors());
    }
}
