/*
 * Integration tests run a whole campaign through the engine's frame loop and check the war on a
 * sector's battlefield. They cover fort capture and the fort's commands, reinforcements, the AI's
 * planned attacks and retreats, daily reports, how a sector ends, promotion and the map. Each test
 * starts with World.NewCampaign, then advances simulated time with Engine.Run or Engine.Frame,
 * clicks UI handlers by name through Engine.Call, and reads state from the singleton managers.
 * Send and PlayerTo put units and the player at a place, and most tests end by asserting that
 * WarErrors is empty. Tests that depend on AI timing seed UnityEngine.Random first, and every
 * waiting loop has a bounded step count, so a failing run ends instead of hanging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The war (J30-J35) on a sector's battlefield, as host builds it.</summary>
public class WarTests : World
{
    /// <summary>
    /// Script names used by WarErrors. A name is matched as a substring followed by a dot, so a
    /// class whose name ends with one of these also counts: UnionStrategyManager matches
    /// StrategyManager. An exception with a null stack trace never counts.
    /// </summary>
    static readonly string[] WarClasses = { "StrongpointControl", "StrongpointDetect", "StrongholdManager", "StrongholdUI", "FortUI", "WarManager", "StrategyManager", "OrdersManager", "OrdersUI", "WinManager", "WinUI", "SkillManager", "SectorManager", "MapManager", "CameraMapControl", "GameMainUI", "FadeBlack" };

    /// <summary>What the war's own scripts threw (other parts of the battlefield are not this issue's).</summary>
    internal static List<Exception> WarErrors() => Engine.Errors.Where(e => WarClasses.Any(c => e.StackTrace?.Contains(c + ".") == true)).ToList();

    /// <summary>
    /// Creates count copies of the prefab at the fort's position, raised 1 unit and offset i units
    /// along x so they do not overlap, and returns them in order.
    /// </summary>
    internal static List<GameObject> Send(GameObject prefab, GameObject fort, int count) =>
        Enumerable.Range(0, count).Select(i => (GameObject)UnityEngine.Object.Instantiate(prefab, fort.transform.position + new Vector3(i, 1, 0), Quaternion.identity)).ToList();

    /// <summary>
    /// Moves the player by setting the transform directly, then runs 0.1 s so the fort and sector
    /// scripts notice the player is there.
    /// </summary>
    internal static void PlayerTo(GameObject place)
    {
        PlayerMotor.Instance.transform.position = place.transform.position;
        Engine.Run(0.1f);
    }

    [Fact]
    public void SoldiersAndThePlayerTakeAFortAndItsCommandsActOnThem()
    {
        NewCampaign();
        // The fort starts as Union, Faction 2. The two Union soldiers sent to it must be counted
        // near it and take it as their Stronghold.
        var fort = StrongholdManager.Instance.UnionStrongholdsSector1[0];
        var control = fort.GetComponent<StrongpointControl>();
        var garrison = Send(SoldierManager.Instance.UnionSoldierPrefab, fort, 2);
        Engine.Run(0.1f);
        Assert.Equal(2, control.Faction);
        Assert.Equal(2, control.UnionSoldiersNear.Count);
        Assert.Same(fort, garrison[0].GetComponent<SoldierAI>().Stronghold);
        // XP before the capture, so the reward is checked as a difference (+100).
        float xp = SkillManager.Instance.Xp;

        // Three Confederate soldiers plus the player outnumber the two defenders. PlayerTo's 0.1 s
        // run is the time in which the capture happens.
        var attackers = Send(SoldierManager.Instance.ConfederateSoldierPrefab, fort, 3);
        PlayerTo(fort);

        Assert.Equal(1, control.Faction);
        Assert.Contains(fort, StrongholdManager.Instance.ConfederateStrongholdsSector1);
        Assert.DoesNotContain(fort, StrongholdManager.Instance.UnionStrongholdsSector1);
        // Each side starts with two forts in sector 1, as the map test shows, so one capture turns
        // the counts from 2/2 into 3/1.
        Assert.Equal("3", GameMainUI.Instance.StrongholdCountCSA.text);
        Assert.Equal("1", GameMainUI.Instance.StrongholdCountUSA.text);
        Assert.True(control.ConfederateFlag.activeSelf && control.ConfederateMapIconFlag.activeSelf);
        Assert.False(control.UnionFlag.activeSelf || control.UnionMapIconFlag.activeSelf);
        Assert.Equal(xp + 100, SkillManager.Instance.Xp);
        Assert.Equal(1, PlayerStats.Instance.StrongholdsConquered);
        Assert.Equal(control.StrongholdName + " taken by the CSA!", QuickTextUI.Instance.QuickHeadlineTextDisplay.text);
        Assert.Same(fort, StrongholdManager.Instance.ActiveStronghold);
        Assert.True(GameMainUI.Instance.FortUI.activeSelf);
        var panel = GameMainUI.Instance.FortUI.GetComponent<StrongholdUI>();
        Assert.Equal(control.StrongholdName, panel.StrongholdName.text);
        // Three attackers give a garrison of 4. The fort counts one Confederate more than were
        // sent, and the few-losses test shows that same one counted when only the player stands
        // there.
        Assert.Equal("Garrison: 4", panel.SoldierCount.text);

        // The fort's buttons on the HUD.
        Engine.Call("GameMainUI", "FortButtonClick");
        Assert.True(GameMainUI.Instance.FortManageUI.activeSelf);
        Engine.Call("GameMainUI", "FortStandGround");
        // Stand ground sets each attacker to defending with Opmode 0. Man defenses then switches
        // them to Opmode 1, and each one's DefendPosition comes from the fort's DefensePositions.
        Assert.All(attackers, s => Assert.True(s.GetComponent<SoldierMotor>().Defending && s.GetComponent<SoldierMotor>().Opmode == 0));
        Engine.Call("GameMainUI", "ManDefenses");
        Assert.All(attackers, s => Assert.Equal(1, s.GetComponent<SoldierMotor>().Opmode));
        Assert.All(attackers, s => Assert.Contains(control.DefensePositions, p => p.transform.position == s.GetComponent<SoldierMotor>().DefendPosition));
        // Deaths exceed spawns by 7. The request spawns six (spawns go from 10 to 16) and the near
        // count from 4 to 10. In the few-losses test a gap of 6 spawns nobody.
        WarManager.Instance.ConfederateSectorDeaths[0] = 17;
        WarManager.Instance.ConfederateSectorSpawns[0] = 10;
        Engine.Call("GameMainUI", "RequestReinforcementsToStronghold");
        Engine.Run(0.1f);
        Assert.Equal(16, WarManager.Instance.ConfederateSectorSpawns[0]);
        Assert.Equal(10, control.ConfederateSoldiersNear.Count);
        Assert.Empty(WarErrors());
    }

    [Fact]
    public void TheArmiesBeforeTheFortsMeetAndFightTheFortsReinforceAndAnArmyTakesAFort()
    {
        NewCampaign();
        var war = WarManager.Instance;
        // Snapshot of every sector-1 fort's starting faction. Taken is true once any fort differs
        // from it, so a capture by either side counts.
        var forts = StrongholdManager.Instance.ConfederateStrongholdsSector1.Concat(StrongholdManager.Instance.UnionStrongholdsSector1).ToList();
        var held = forts.ToDictionary(f => f, f => f.GetComponent<StrongpointControl>().Faction);
        bool Taken() => forts.Any(f => f.GetComponent<StrongpointControl>().Faction != held[f]);
        Assert.True(war.ConfederateSectorForces[0] > 0 && war.UnionSectorForces[0] > 0);
        // Advances one second at a time, up to 1200 s, and stops early once reinforcements have
        // spawned and a fort has changed hands. The three asserts then show which part did not
        // happen.
        for (int s = 0; s < 1200 && !(war.ConfederateSectorSpawns[0] + war.UnionSectorSpawns[0] > 0 && Taken()); s++) Engine.Run(1f);
        Assert.True(war.ConfederateSectorDeaths[0] + war.UnionSectorDeaths[0] > 0, "the armies fight");
        Assert.True(war.ConfederateSectorSpawns[0] + war.UnionSectorSpawns[0] > 0, "the forts reinforce their losses");
        Assert.True(Taken(), "an army takes a fort");
        Assert.Empty(WarErrors());
    }

    [Fact]
    public void TheConfederateCavalryCampSendsBlackHorseRidersWhoFight()
    {
        NewCampaign();
        // The first sector-1 Confederate camp flagged as a cavalry camp. First throws if there is
        // none.
        var camp = CampManager.Instance.ConfederateCampsSector1.Select(c => c.GetComponent<StrongpointControl>()).First(c => c.CavalryCamp);
        // Invoke with zero delay queues the spawn and Engine.Frame runs it. This is repeated up to
        // 20 times until the black-horse clone exists.
        for (int i = 0; i < 20 && Engine.Find("CavalrySouthBlack(Clone)") == null; i++)
        {
            camp.Invoke("SpawnConfederateReinforcementsAtCamp", 0f);
            Engine.Frame();
        }
        Assert.Empty(WarErrors());
        GameObject horse = Engine.Find("CavalrySouthBlack(Clone)");
        var rider = horse.GetComponentInChildren<CavalryAI>();
        Assert.Equal(1, rider.FromCavalryMotor.Sector);

        // Ground height at the player's x and z. The horse is set 10 units along x and z from it,
        // at yaw 90 so it faces +x. The target is set 35 units straight ahead of the horse along
        // x.
        Vector3 start = new Vector3(PlayerMotor.PlayerPos.x, 0.1f, PlayerMotor.PlayerPos.z);
        horse.transform.position = start + new Vector3(10, 0, 10);
        horse.transform.rotation = Quaternion.Euler(0, 90, 0);
        var enemy = SceneUnits("MusicianBanjoNorth").First().GetComponent<SoldierMotor>();
        enemy.transform.position = start + new Vector3(45, 0, 10);
        // Up to 1500 frames for the rider to reach the target and kill it.
        for (int i = 0; i < 1500 && !enemy.Dead; i++) Engine.Frame();
        Assert.True(enemy.Dead);
        Assert.Empty(WarErrors());
    }

    [Fact]
    public void NoReinforcementsWhileTheLossesAreFew()
    {
        NewCampaign();
        // Only the player is at this fort, which makes it the active stronghold that the request
        // goes to.
        PlayerTo(StrongholdManager.Instance.ConfederateStrongholdsSector1[0]);
        // A gap of 6, one short of the 7 that brought reinforcements in the first test. Spawns
        // stay 10, and only the one always counted is near.
        WarManager.Instance.ConfederateSectorDeaths[0] = 16;
        WarManager.Instance.ConfederateSectorSpawns[0] = 10;
        Engine.Call("GameMainUI", "RequestReinforcementsToStronghold");
        Engine.Run(0.1f);
        Assert.Equal(10, WarManager.Instance.ConfederateSectorSpawns[0]);
        Assert.Single(StrongholdManager.Instance.ActiveStronghold.GetComponent<StrongpointControl>().ConfederateSoldiersNear);
        Assert.Empty(WarErrors());
    }

    [Fact]
    public void TheArmyPlansAnAttackAMinuteAheadThatEndsInSuccessOrRetreat()
    {
        // A fixed seed, so the Union AI draws the same plan and timing on every run.
        UnityEngine.Random.InitState(4);
        NewCampaign(sector: 2, union: true);
        var usa = UnionStrategyManager.Instance;
        // Up to 900 simulated seconds in 0.1 s steps, until an attack is planned and a type-1
        // order is issued. ObjectivePrimary stays null until the signal.
        for (int s = 0; s < 9000 && !(usa.ObjectivePlanned != null && OrdersManager.Instance.OrderType == 1); s++) Engine.Run(0.1f);
        var target = usa.ObjectivePlanned;
        var control = target.GetComponent<StrongpointControl>();
        Assert.Contains(target, StrongholdManager.Instance.ConfederateStrongholdsSector2);
        Assert.Null(usa.ObjectivePrimary);
        Assert.True(GameMainUI.Instance.OrdersUI.activeSelf);
        Assert.Contains(control.StrongholdName, OrdersManager.Instance.FromOrdersUI.OrderMainText.text);
        Assert.EndsWith(" Standby for signal to launch assault.", OrdersManager.Instance.FromOrdersUI.OrderMainText.text);
        Assert.True(control.OrderMarker.activeSelf && control.MapOrderMarker.activeSelf);
        Engine.Call("GameMainUI", "OrderButtonClick");
        Assert.True(GameMainUI.Instance.OrdersOpenUI.activeSelf && OrdersManager.Instance.OrderRead);

        // 59.5 s after the order the assault has not begun, but by 60.1 s it has. This places the
        // launch near the one-minute mark.
        Engine.Run(59.5f);
        Assert.Null(usa.ObjectivePrimary);
        Engine.Run(0.6f);
        Assert.Same(target, usa.ObjectivePrimary);
        Assert.Equal("Union attack has begun!", QuickTextUI.Instance.QuickHeadlineTextDisplay.text);

        float xp = SkillManager.Instance.Xp;
        // The player's capture of the planned target completes the order. Both objectives clear,
        // the order type goes back to 0, XP rises by 200 in all, and one order is counted.
        Send(SoldierManager.Instance.UnionSoldierPrefab, target, 3);
        PlayerTo(target);
        Assert.Equal(2, control.Faction);
        Assert.Null(usa.ObjectivePrimary);
        Assert.Null(usa.ObjectivePlanned);
        Assert.Equal(0, OrdersManager.Instance.OrderType);
        Assert.Equal(xp + 200, SkillManager.Instance.Xp);
        Assert.Equal(1, PlayerStats.Instance.OrdersCompleted);
        Assert.False(GameMainUI.Instance.OrdersUI.activeSelf || control.OrderMarker.activeSelf);

        // The next attack is left to itself: the army takes the fort, or three minutes or so after it began, retreats.
        for (int s = 0; s < 900 && !(usa.ObjectivePrimary != null && OrdersManager.Instance.OrderType == 1); s++) Engine.Run(1f);
        // The next attack, which the AI launches with no order left for the player.
        GameObject next = usa.ObjectivePrimary;
        Assert.NotNull(next);
        xp = SkillManager.Instance.Xp;
        // Up to 240 s in 0.1 s steps for that attack to end.
        for (int s = 0; s < 2400 && usa.ObjectivePrimary != null; s++) Engine.Run(0.1f);
        Assert.Null(usa.ObjectivePrimary);
        Assert.Equal(0, OrdersManager.Instance.OrderType);
        // Either outcome passes, but the headline must match the outcome that happened. XP and
        // completed orders stay the same, since the player took no part.
        Assert.Equal(usa.InRetreat ? "Union forces in retreat!" : "Union assault successful \n" + next.GetComponent<StrongpointControl>().StrongholdName + " taken!", QuickTextUI.Instance.QuickHeadlineTextDisplay.text);
        Assert.True(usa.InRetreat || next.GetComponent<StrongpointControl>().Faction == 2);
        Assert.Equal(xp, SkillManager.Instance.Xp);
        Assert.Equal(1, PlayerStats.Instance.OrdersCompleted);
        Assert.Empty(WarErrors());
    }

    [Fact]
    public void ASecondRetreatLastsItsThreeMinutesAsTheFirstDid()
    {
        UnityEngine.Random.InitState(3);
        NewCampaign();
        var csa = ConfederacyStrategyManager.Instance;
        var usa = UnionStrategyManager.Instance;
        for (int retreat = 0; retreat < 2; retreat++)
        {
            // Waits up to 600 s until neither side is retreating. On the second pass this is the
            // wait for the first retreat to end.
            for (int s = 0; s < 600 && (csa.InRetreat || usa.InRetreat); s++) Engine.Run(1f);
            Assert.False(csa.InRetreat || usa.InRetreat);
            // Each side's attack fails, as its timer ends it.
            Engine.Call("ConfederacyStrategyManager", "StopAttackAndRetreat");
            Engine.Call("UnionStrategyManager", "StopAttackAndRetreat");
            Engine.Run(85f);
            Assert.True(csa.InRetreat && usa.InRetreat);
        }
        Assert.Empty(WarErrors());
    }

    [Fact]
    public void AConfederateAttackThatSucceedsIsNotFollowedByARetreat()
    {
        UnityEngine.Random.InitState(7);
        NewCampaign(sector: 2);
        var csa = ConfederacyStrategyManager.Instance;
        // Waits up to 900 s for a Confederate attack. Three soldiers and the player then take its
        // target, which clears the objective.
        for (int s = 0; s < 9000 && csa.ObjectivePrimary == null; s++) Engine.Run(0.1f);
        var target = csa.ObjectivePrimary;
        Send(SoldierManager.Instance.ConfederateSoldierPrefab, target, 3);
        PlayerTo(target);
        Assert.Equal(1, target.GetComponent<StrongpointControl>().Faction);
        Assert.Null(csa.ObjectivePrimary);

        bool counterAttack = false;
        // For up to 210 s, or until a new Confederate objective appears, each step checks that
        // there is no retreat and no failure headline. It also records whether the Union ever
        // targets the lost fort.
        for (int s = 0; s < 2100 && csa.ObjectivePrimary == null; s++)
        {
            Engine.Run(0.1f);
            Assert.False(csa.InRetreat);
            Assert.NotEqual("CSA attack failed", QuickTextUI.Instance.QuickHeadlineTextDisplay.text);
            counterAttack |= UnionStrategyManager.Instance.ObjectivePrimary == target;
        }
        Assert.True(counterAttack, "the Union counter-attacks the fort it lost");
        Assert.Empty(WarErrors());
    }
}

/// <summary>Orders, reports, the end of a sector, rank, sectors and the map.</summary>
public class WarCampaignTests : World
{
    [Fact]
    public void TheDailyReportComesAtFiveWithTheProduction()
    {
        NewCampaign(sector: 2);
        // The clock starts at hour 4 with TimeFactor 60. The loop allows up to 120 simulated
        // seconds for the report, which comes at hour 5.
        TimeManager.Instance.StartHour = 4;
        TimeManager.Instance.TimeFactor = 60;
        var war = WarManager.Instance;
        (war.ConfederateSectorDeathsInf[1], war.ConfederateSectorDeathsCav[1], war.ConfederateSectorDeathsArt[1]) = (3, 1, 2);
        (war.UnionSectorDeathsInf[1], war.UnionSectorDeathsCav[1], war.UnionSectorDeathsArt[1]) = (7, 0, 4);
        // Resources before the report. They must rise by exactly the production printed in its
        // text.
        float cotton = ResManager.Instance.Cotton, wood = ResManager.Instance.Wood;
        for (int s = 0; s < 120 && !OrdersManager.Instance.CasualtyReportSet; s++) Engine.Run(1f);
        Assert.Equal(5, TimeManager.Instance.GameHours);
        Assert.True(GameMainUI.Instance.ReportsUI.activeSelf && GameMainUI.Instance.ReportButton.activeSelf);
        // The report reads index 1 of the per-type death arrays set above, which is the sector-2
        // slot.
        Assert.Equal("Confederate losses: \n Inf.: 3, Cav.: 1, Art.: 2", OrdersManager.Instance.ConfederateReportText.text);
        Assert.Equal("Union losses: \n Inf.: 7, Cav.: 0, Art.: 4", OrdersManager.Instance.UnionReportText.text);
        Assert.Equal("Daily Resource Production: \n Cotton: 10  Wood: 15  Iron: 0", GameMainUI.Instance.DailyResourceProductionText.text);
        Assert.Equal((cotton + 10, wood + 15), (ResManager.Instance.Cotton, ResManager.Instance.Wood));
        // Twenty more seconds must not add cotton again, because production is paid once with the
        // report.
        Engine.Run(20f);
        Assert.Equal(cotton + 10, ResManager.Instance.Cotton);

        // The first click opens the report and marks it read. The second closes it and hides the
        // button.
        Engine.Call("GameMainUI", "ReportButtonClick");
        Assert.True(GameMainUI.Instance.ReportsOpenUI.activeSelf && OrdersManager.Instance.ReportRead);
        Engine.Call("GameMainUI", "ReportButtonClick");
        Assert.False(GameMainUI.Instance.ReportsOpenUI.activeSelf || GameMainUI.Instance.ReportButton.activeSelf);
        Assert.Empty(WarTests.WarErrors());
    }

    [Fact]
    public void TheBalanceEndsTheSectorInDefeatAndThenInVictory()
    {
        NewCampaign();
        var win = Engine.Find<WinManager>();
        // Two Confederate ships lost give a naval value of 0.625. With the other two parts at 0.5,
        // the bar shows the mean of the three, checked to 4 decimals.
        NavyManager.Instance.ShipsLostTotalCSN = 2;
        Engine.Run(1.1f);
        Assert.Equal(0.625f, win.NavalWinValue);
        Assert.Equal((0.5f + 0.5f + 0.625f) / 3, win.WinLooseBar.value, 4);
        Assert.Equal((0.25f, 0.75f), (win.WinLooseBar.minValue, win.WinLooseBar.maxValue));

        // Heavy Confederate losses on land and river: defeat, and the player tries the sector again.
        WarManager.Instance.ConfederateSectorDeaths[0] = 2000;
        // These losses must bring up the Confederate loss screens within 2.1 s, hide the HUD and
        // leave the sector unwon.
        NavyManager.Instance.ShipsLostTotalCSN = 20;
        Engine.Run(2.1f);
        Assert.True(WinUI.Instance.LossScreenCSA.activeSelf && WinUI.Instance.WinLossScreenCSA.activeSelf);
        Assert.False(GameMainUI.Instance.GameUI.activeSelf || win.SectorWon);
        Engine.Run(3f);
        Assert.Single(SkillManager.Instance.Medals); // the loss is handled once
        // Retry reloads the battlefield scene, so every manager is new. The WinManager differs,
        // and the managers are fetched again below.
        Engine.Call("WinUI", "RetryButtonCLick");
        Engine.Run(0.5f);
        Assert.Equal("Sector7", Engine.ActiveScene);
        Assert.NotSame(win, Engine.Find<WinManager>());

        // Heavy Union losses, a fort taken and Union ships sunk: victory, a medal and its rewards.
        win = Engine.Find<WinManager>();
        var war = WarManager.Instance;
        (war.UnionSectorDeaths[0], war.UnionSectorDeathsInf[0], war.UnionSectorDeathsCav[0], war.UnionSectorDeathsArt[0]) = (1000, 900, 60, 40);
        (war.ConfederateSectorDeaths[0], war.ConfederateSectorDeathsInf[0]) = (10, 10);
        (NavyManager.Instance.ShipsLostTotalCSN, NavyManager.Instance.ShipsLostTotalUnion) = (2, 6);
        // Two Confederate soldiers take a Union fort during the 2.1 s run, which feeds the
        // balance.
        var fort = StrongholdManager.Instance.UnionStrongholdsSector1[0];
        WarTests.Send(SoldierManager.Instance.ConfederateSoldierPrefab, fort, 2);
        float xp = SkillManager.Instance.Xp, wood = ResManager.Instance.Wood;
        Engine.Run(2.1f);
        Assert.True(win.SectorWon);
        // Mean of three parts: (50 + 10) / (100 + 1010) ≈ 0.054, then 0.25, then 5 / 14 ≈ 0.357.
        // Together (0.054 + 0.25 + 0.357) / 3 ≈ 0.220.
        Assert.Equal(((50 + 10f) / (100 + 1010) + 0.25f + 5f / 14) / 3, win.WinValue, 4);
        Assert.True(WinUI.Instance.VictoryScreenCSA.activeSelf && WinUI.Instance.WinLossScreenCSA.activeSelf);
        Assert.Equal(("10", "900", "60", "40"), (WinUI.Instance.InfantryLossesCSA.text, WinUI.Instance.InfantryKillsCSA.text, WinUI.Instance.CavalryKillsCSA.text, WinUI.Instance.ArtilleryKillsCSA.text));
        Assert.Equal(1, PlayerPrefs.GetInt("CSectorWon1"));
        // Medal 1 shows gold, 2 or 3 shows silver, and any other shows bronze. The XP gain and
        // wood reward follow the same bands: 200–399, 150–199 or 100–149 XP, and 30, 15 or 10
        // wood.
        int medal = Assert.Single(SkillManager.Instance.Medals);
        var shown = new[] { WinUI.Instance.MedalCSA_Gold, WinUI.Instance.MedalCSA_Silver, WinUI.Instance.MedalCSA_Bronze }.Where(m => m.activeSelf).ToList();
        Assert.Same(medal == 1 ? WinUI.Instance.MedalCSA_Gold : medal <= 3 ? WinUI.Instance.MedalCSA_Silver : WinUI.Instance.MedalCSA_Bronze, Assert.Single(shown));
        Assert.InRange(SkillManager.Instance.Xp - xp, medal == 1 ? 200 : medal <= 3 ? 150 : 100, medal == 1 ? 399 : medal <= 3 ? 199 : 149);
        Assert.Equal(wood + (medal == 1 ? 30 : medal <= 3 ? 15 : 10), ResManager.Instance.Wood);
        // Keep playing closes both screens and restores the HUD. New sector then loads the
        // transfer scene.
        Engine.Call("WinUI", "KeepPlayingButtonCLick");
        Assert.False(WinUI.Instance.VictoryScreenCSA.activeSelf || WinUI.Instance.WinLossScreenCSA.activeSelf);
        Assert.True(GameMainUI.Instance.GameUI.activeSelf);
        Assert.Empty(WarTests.WarErrors());
        Engine.Call("WinUI", "NewSectorButtonCLick");
        Engine.Run(0.5f);
        Assert.Equal("TransferMenu", Engine.ActiveScene);
    }

    [Fact]
    public void XpPromotesAndUnlocksAndLowPatriotismMakesATraitorForAMinute()
    {
        NewCampaign(sector: 2);
        var skills = SkillManager.Instance;
        // All three weapon buttons start locked.
        Assert.False(GameMainUI.Instance.OfficerWeaponsButton.interactable || GameMainUI.Instance.RepeaterButton.interactable || GameMainUI.Instance.SniperButton.interactable);
        // 110 XP plus the delayed skill check gives rank 2, reputation 1 and command of 12
        // soldiers, and unlocks the officer weapons at once.
        skills.Xp = 110;
        skills.HighRankOfficerMusketSkillGainDelayed();
        Assert.Equal(1, skills.Reputation);
        Assert.Equal((2, "2. Lieutenant", 12), (skills.Rank, skills.RankName, SoldierManager.Instance.MaxSoldierCommanded));
        Assert.Equal("Congratulations! \n You've been promoted!", QuickTextUI.Instance.QuickHeadlineTextDisplay.text);
        Assert.True(GameMainUI.Instance.OfficerWeaponsButton.interactable);
        // The headlines then follow one another: the new rank and a saved game after 4.1 s, the
        // weapon unlock 5 s later, and sector 3 after another 4 s.
        Engine.Run(4.1f);
        Assert.Equal("New rank: \n 2. Lieutenant", QuickTextUI.Instance.QuickHeadlineTextDisplay.text);
        Assert.Equal(1, PlayerPrefs.GetInt("GameSavedCSA"));
        Engine.Run(5f);
        Assert.Equal("Revolver & Saber unlocked!", QuickTextUI.Instance.QuickHeadlineTextDisplay.text);
        Assert.False(GameManager.Instance.UnlockedSectors[3]);
        Engine.Run(4f);
        Assert.True(GameManager.Instance.UnlockedSectors[3]);
        Assert.Equal("Sector 3 Unlocked!", QuickTextUI.Instance.QuickHeadlineTextDisplay.text);

        // 1190 XP reaches rank 5 and the repeater. 2390 XP reaches rank 6 and the sniper.
        skills.Xp = 1190;
        skills.HighRankOfficerMusketSkillGainDelayed();
        Assert.Equal((5, "Major"), (skills.Rank, skills.RankName));
        Assert.True(GameMainUI.Instance.RepeaterButton.interactable);
        skills.Xp = 2390;
        skills.HighRankOfficerMusketSkillGainDelayed();
        Assert.Equal((6, "Lieutenant Colonel"), (skills.Rank, skills.RankName));
        Assert.True(GameMainUI.Instance.SniperButton.interactable);

        // Negative patriotism makes the player a traitor on the Union side within 10.1 s and
        // resets patriotism to 0. Sixty seconds later both flags clear.
        skills.Patriotism = -3;
        Engine.Run(10.1f);
        Assert.True(GameManager.Instance.PlayerIsTraitor && GameManager.Instance.UnionFaction);
        Assert.Equal(0, skills.Patriotism);
        Engine.Run(60f);
        Assert.False(GameManager.Instance.PlayerIsTraitor || GameManager.Instance.UnionFaction);
        Assert.Empty(WarTests.WarErrors());
    }

    [Fact]
    public void APromotionPastARankStillUnlocksItsWeaponsAndSector()
    {
        NewCampaign(sector: 2);
        var skills = SkillManager.Instance;
        // 260 XP lands on rank 3 without stopping at rank 2, yet still unlocks rank 2's weapons.
        // 4790 XP jumps to rank 7 and unlocks both the repeater and the sniper. Sector 3 opens
        // within 14 s.
        skills.Xp = 260;
        skills.HighRankOfficerMusketSkillGainDelayed();
        Assert.Equal(3, skills.Rank);
        Assert.True(GameMainUI.Instance.OfficerWeaponsButton.interactable);
        skills.Xp = 4790;
        skills.HighRankOfficerMusketSkillGainDelayed();
        Assert.Equal(7, skills.Rank);
        Assert.True(GameMainUI.Instance.RepeaterButton.interactable && GameMainUI.Instance.SniperButton.interactable);
        Engine.Run(14f);
        Assert.True(GameManager.Instance.UnlockedSectors[3]);
    }

    [Fact]
    public void EnteringASectorMakesItActiveAndTheMapNamesIt()
    {
        NewCampaign();
        Assert.Equal(1, WarManager.Instance.ActiveSector);
        Assert.Equal(("2", "2"), (GameMainUI.Instance.StrongholdCountCSA.text, GameMainUI.Instance.StrongholdCountUSA.text));
        // A single Confederate soldier takes this Union fort while the map is open, so the counts
        // read 3/1 afterwards.
        WarTests.Send(SoldierManager.Instance.ConfederateSoldierPrefab, StrongholdManager.Instance.UnionStrongholdsSector1[0], 1);
        Engine.Call("GameMainUI", "MapButtonClick");
        Engine.Run(0.1f);
        // The map swaps the main camera for the map camera, which sits 2000 units above the
        // player's x and z.
        Assert.True(GameMainUI.Instance.Map.activeSelf && GameMainUI.Instance.MapUI.activeSelf && CameraManager.Instance.CameraMap.gameObject.activeSelf);
        Assert.False(CameraManager.Instance.CameraMain.enabled);
        Assert.Equal("Chickasaw Bayou", GameMainUI.Instance.MapText.text);
        var player = PlayerMotor.Instance.transform.position;
        Assert.Equal(new Vector3(player.x, 2000, player.z), CameraMapControl.Instance.transform.position);
        float size = CameraManager.Instance.CameraMap.orthographicSize;
        // Each zoom-in shrinks the orthographic size by 100. The button hides at 300, and one
        // zoom-out brings it back.
        Engine.Call("GameMainUI", "MapZoomIn");
        Assert.Equal(size - 100, CameraManager.Instance.CameraMap.orthographicSize);
        while (GameMainUI.Instance.MapZoomInButton.activeSelf) Engine.Call("GameMainUI", "MapZoomIn");
        Assert.Equal(300, CameraManager.Instance.CameraMap.orthographicSize);
        Engine.Call("GameMainUI", "MapZoomOut");
        Assert.True(GameMainUI.Instance.MapZoomInButton.activeSelf);
        Engine.Call("GameMainUI", "MapButtonClick");
        Assert.False(GameMainUI.Instance.Map.activeSelf || GameMainUI.Instance.MapUI.activeSelf);

        // March into Grand Gulf, the scene's sector 6.
        var volume = Engine.FindAll<SectorControl>().First(s => s.SectorNr == 6).gameObject;
        Assert.Equal(("3", "1"), (GameMainUI.Instance.StrongholdCountCSA.text, GameMainUI.Instance.StrongholdCountUSA.text));
        // Entering sector 6's volume makes it active, and the counts switch to its own forts, two
        // a side.
        WarTests.PlayerTo(volume);
        Assert.Equal(6, WarManager.Instance.ActiveSector);
        Assert.Equal(("2", "2"), (GameMainUI.Instance.StrongholdCountCSA.text, GameMainUI.Instance.StrongholdCountUSA.text));
        // The reopened map names the sector just entered.
        Engine.Call("GameMainUI", "MapButtonClick");
        Assert.Equal("Grand Gulf", GameMainUI.Instance.MapText.text);
        Assert.Empty(WarTests.WarErrors());
    }
}
