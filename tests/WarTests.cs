using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The war (J30-J35) on a sector's battlefield, as host builds it.</summary>
public class WarTests : World
{
    static readonly string[] WarClasses = { "Strongpoint", "Stronghold", "WarManager", "StrategyManager", "Orders", "WinManager", "WinUI", "SkillManager", "SectorManager", "MapManager", "CameraMapControl", "GameMainUI", "FadeBlack" };

    /// <summary>What the war's own scripts threw (other parts of the battlefield are not this issue's).</summary>
    static List<Exception> WarErrors() => Engine.Errors.Where(e => WarClasses.Any(c => e.StackTrace?.Contains(c + ".") == true)).ToList();

    static List<GameObject> Send(GameObject prefab, GameObject fort, int count) =>
        Enumerable.Range(0, count).Select(i => (GameObject)UnityEngine.Object.Instantiate(prefab, fort.transform.position + new Vector3(i, 1, 0), Quaternion.identity)).ToList();

    static void PlayerTo(GameObject place)
    {
        PlayerMotor.Instance.transform.position = place.transform.position;
        Engine.Run(0.1f);
    }

    [Fact]
    public void SoldiersAndThePlayerTakeAFortAndItsCommandsActOnThem()
    {
        NewCampaign();
        var fort = StrongholdManager.Instance.UnionStrongholdsSector1[0];
        var control = fort.GetComponent<StrongpointControl>();
        var garrison = Send(SoldierManager.Instance.UnionSoldierPrefab, fort, 2);
        Engine.Run(0.1f);
        Assert.Equal(2, control.Faction);
        Assert.Equal(2, control.UnionSoldiersNear.Count);
        Assert.Same(fort, garrison[0].GetComponent<SoldierAI>().Stronghold);
        float xp = SkillManager.Instance.Xp;

        var attackers = Send(SoldierManager.Instance.ConfederateSoldierPrefab, fort, 3);
        PlayerTo(fort);

        Assert.Equal(1, control.Faction);
        Assert.Contains(fort, StrongholdManager.Instance.ConfederateStrongholdsSector1);
        Assert.DoesNotContain(fort, StrongholdManager.Instance.UnionStrongholdsSector1);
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
        Assert.Equal("Garrison: 4", panel.SoldierCount.text);

        // The fort's buttons on the HUD.
        Engine.Call("GameMainUI", "FortStandGround");
        Assert.All(attackers, s => Assert.True(s.GetComponent<SoldierMotor>().Defending && s.GetComponent<SoldierMotor>().Opmode == 0));
        Engine.Call("GameMainUI", "ManDefenses");
        Assert.All(attackers, s => Assert.Equal(1, s.GetComponent<SoldierMotor>().Opmode));
        Assert.All(attackers, s => Assert.Contains(control.DefensePositions, p => p.transform.position == s.GetComponent<SoldierMotor>().DefendPosition));
        WarManager.Instance.ConfederateSectorDeaths[0] = 17;
        WarManager.Instance.ConfederateSectorSpawns[0] = 10;
        Engine.Call("GameMainUI", "RequestReinforcementsToStronghold");
        Engine.Run(0.1f);
        Assert.Equal(16, WarManager.Instance.ConfederateSectorSpawns[0]);
        Assert.Equal(10, control.ConfederateSoldiersNear.Count);
        Assert.Empty(WarErrors());
    }

    [Fact]
    public void NoReinforcementsWhileTheLossesAreFew()
    {
        NewCampaign();
        PlayerTo(StrongholdManager.Instance.ConfederateStrongholdsSector1[0]);
        WarManager.Instance.ConfederateSectorDeaths[0] = 16;
        WarManager.Instance.ConfederateSectorSpawns[0] = 10;
        Engine.Call("GameMainUI", "RequestReinforcementsToStronghold");
        Engine.Run(0.1f);
        Assert.Equal(10, WarManager.Instance.ConfederateSectorSpawns[0]);
        Assert.Single(StrongholdManager.Instance.ActiveStronghold.GetComponent<StrongpointControl>().ConfederateSoldiersNear);
        Assert.Empty(WarErrors());
    }

    [Fact]
    public void TheArmyPlansAnAttackAMinuteAheadAndThePlayerCompletesTheOrderByTakingIt()
    {
        UnityEngine.Random.InitState(3);
        NewCampaign(sector: 2, union: true);
        var usa = UnionStrategyManager.Instance;
        for (int s = 0; s < 900 && !(usa.ObjectivePlanned != null && OrdersManager.Instance.OrderType == 1); s++) Engine.Run(1f);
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

        Engine.Run(59.5f);
        Assert.Null(usa.ObjectivePrimary);
        Engine.Run(0.6f);
        Assert.Same(target, usa.ObjectivePrimary);
        Assert.Equal("Union attack has begun!", QuickTextUI.Instance.QuickHeadlineTextDisplay.text);

        float xp = SkillManager.Instance.Xp;
        Send(SoldierManager.Instance.UnionSoldierPrefab, target, 3);
        PlayerTo(target);
        Assert.Equal(2, control.Faction);
        Assert.Null(usa.ObjectivePrimary);
        Assert.Null(usa.ObjectivePlanned);
        Assert.Equal(0, OrdersManager.Instance.OrderType);
        Assert.Equal(xp + 200, SkillManager.Instance.Xp);
        Assert.Equal(1, PlayerStats.Instance.OrdersCompleted);
        Assert.False(GameMainUI.Instance.OrdersUI.activeSelf || control.OrderMarker.activeSelf);
        Assert.Empty(WarErrors());
        System.IO.File.WriteAllText("/tmp/war/t31.txt", Time.time.ToString());
    }
}
