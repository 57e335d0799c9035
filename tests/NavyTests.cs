using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The navy (J40-J43): a navy recruit's campaign, his ironclad moored beside the start.</summary>
public class NavyTests : World
{
    /// <summary>A CSA navy recruit's campaign; returns his ironclad, its panel open once he stands near it.</summary>
    IroncladControl NavyCampaign(bool union = false)
    {
        NewCampaign(1, union, 4);
        Engine.Run(1.2f);
        return Engine.FindAll<IroncladControl>().Single();
    }

    /// <summary>Boards the ship and takes its helm from the ship panel, as the player does.</summary>
    static void BoardAndOperate()
    {
        Engine.Call("ShipUI", "BoardShip");
        Engine.Run(1.2f);
        Engine.Call("ShipUI", "OperateShip");
    }

    /// <summary>What the navy's scripts and the ones they drive threw; the rest of the sector is the other parts'.</summary>
    static System.Collections.Generic.IEnumerable<System.Exception> NavyErrors() => Engine.Errors.Where(e => new[] { "Ironclad", "ShipUI", "Naval", "TorpedoMine", "NavyManager",
        "Dock", "SoldierManager", "SoldierMotor", "SoldierCTRL", "OfficerAI", "Cannon", "RotatorGeneric" }.Any(c => e.StackTrace.Split('\n')[0].Contains(c)));

    static GameObject Launch(GameObject prefab, Vector3 at) => Object.Instantiate(prefab, at, Quaternion.identity);

    [Fact]
    public void J40_BoardSailFireABroadsideReloadAndSinkAnEnemyIronclad()
    {
        IroncladControl ship = NavyCampaign();
        ShipUI ui = ShipUI.Instance;
        Assert.True(ui.NearShipUI.activeSelf && ui.ShipNearInfoUI.activeSelf);
        Assert.Equal("CSS Virginia", ui.ShipNearInfoName.text);
        Assert.Equal("Ironclad", ui.ShipNearInfoTypeName.text);

        Engine.Call("ShipUI", "BoardShip");
        Assert.True(ship.PlayerOnShip && IroncladManager.Instance.PlayerOnShip);
        Assert.Same(ship.gameObject, IroncladManager.Instance.PlayersIronclad);
        Assert.Equal(ship.BoardShipPosition.transform.position, PlayerMotor.Instance.transform.position);
        Assert.Equal(16, ship.Crew.Count);
        Assert.False(ui.NearShipUI.activeSelf);
        Engine.Run(1.2f);
        Assert.True(ship.PlayerNearBridge && ui.NearBridgeUI.activeSelf);

        Engine.Call("ShipUI", "OperateShip");
        Assert.True(ship.PlayerSailing && PlayerMotor.Instance.Sailing);
        Assert.Same(ship.transform, PlayerMotor.Instance.transform.parent);
        Assert.Same(ship.RearCamera, CameraManager.Instance.CameraActive);
        Assert.True(ship.RearCamera.gameObject.activeSelf && !CameraManager.Instance.CameraMain.gameObject.activeSelf);
        Assert.True(ui.SailingShipUI.activeSelf && ui.ShipInfoUI.activeSelf && !ui.NearBridgeUI.activeSelf);
        Assert.All(ship.Crew, c => Assert.False(c.activeSelf));

        // An enemy ironclad 60 yards off the port beam: the port broadside.
        GameObject enemyShip = Launch(NavyManager.Instance.IroncladUnionPrefab, ship.transform.position - ship.transform.right * 60f);
        NavyManager.Instance.IroncladsUnion++;
        IroncladControl enemy = enemyShip.GetComponent<IroncladControl>();
        Engine.Run(0.6f);
        Assert.False(enemy.HealthBar.gameObject.activeSelf || enemy.DisplayText.gameObject.activeSelf);
        Engine.Call("ShipUI", "CannonsLeft");
        Assert.Equal(1, ship.ActiveCannonSide);
        Assert.Same(ship.CannonLeftCamera, CameraManager.Instance.CameraActive);
        Assert.True(ui.CannonFireButton.activeSelf);
        Engine.Call("ShipUI", "CannonsFire");
        Assert.False(ship.CannonsLeftReady || ui.CannonFireButton.activeSelf);
        Assert.True(ship.CannonsRightReady);
        Engine.Run(1f);
        Assert.InRange(enemy.HP, 1f, 99f);
        Assert.True(enemy.HitByPlayer);

        Engine.Run(10.5f);
        Assert.False(ship.CannonsLeftReady);
        Engine.Run(2f);
        Assert.True(ship.CannonsLeftReady && ui.CannonFireButton.activeSelf);

        float xp = SkillManager.Instance.Xp;
        Engine.Call("ShipUI", "CannonsFire");
        Engine.Run(1f);
        Assert.Equal(0f, enemy.HP);
        Assert.True(enemy.Destroyed);
        Assert.Equal("Union Ironclad destroyed!", QuickTextUI.Instance.QuickHeadlineTextDisplay.text);
        Assert.Equal(29, NavyManager.Instance.UnionShipsLeft);
        Assert.Equal("29", GameMainUI.Instance.UnionShipsLeft.text);
        Assert.Equal(1, NavyManager.Instance.ShipsLostTotalUnion);
        Assert.Equal(0, NavyManager.Instance.IroncladsUnion);
        Assert.Equal(xp + 100f, SkillManager.Instance.Xp);
        float afloat = enemy.transform.position.y;

        // Full steam ahead, rudder to starboard: she gathers way, turns and draws down her steam.
        Vector3 moored = ship.transform.position;
        Engine.SetAxis("Vertical", 1f);
        Engine.SetAxis("Horizontal", 0.5f);
        Engine.Run(3f);
        Engine.SetAxis("Vertical", 0f);
        Engine.SetAxis("Horizontal", 0f);
        Assert.True(Vector3.Dot(ship.transform.position - moored, ship.transform.forward) > 5f);
        Assert.InRange(ship.transform.eulerAngles.y, 1f, 90f);
        Assert.InRange(ship.SteamPressure, 55f, 59.9f);
        Engine.Run(0.02f);
        Assert.Equal(Quaternion.Euler(0, 0, 135f - ship.SteamPressure * 2.7f).eulerAngles.z, ui.SteamGaugeArrow.transform.eulerAngles.z, 0);
        Assert.Equal("100 HP", ui.ShipHP.text);
        Assert.Equal("16 Crew", ui.ShipCrew.text);

        Engine.Run(17f);
        Assert.True(enemy.Sinking);
        Assert.True(enemy.transform.position.y < afloat);
        Assert.Equal(100f, ship.HP);
        Assert.Empty(NavyErrors());
    }
}
