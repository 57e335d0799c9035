using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The player on a sector's battlefield, reached from the start menu's Play button (jobs J8 to J16).</summary>
public class PlayerTests : World
{
    /// <summary>A new campaign in sector 1 (scene 7).</summary>
    protected void Battlefield(bool union = false, int branch = 1) => NewCampaign(1, union, branch);

    /// <summary>Nothing the job's classes ran threw (Unity would log it and go on); other parts' messages are theirs.</summary>
    protected static void AssertNoErrorsIn(params Type[] classes) =>
        Assert.Empty(Engine.Errors.Where(e => classes.Any(c => (e.StackTrace ?? "").Contains(" " + c.Name + "."))).Select(e => e.ToString()));

    protected static GameMainUI Hud => GameMainUI.Instance;
    protected static GameObject Player => PlayerMotor.Instance.gameObject;

    /// <summary>A key pressed in one frame and let go in the next, as a tap.</summary>
    protected static void Tap(string key)
    {
        Engine.PressKey(key);
        Engine.Frame();
        Engine.ReleaseKey(key);
        Engine.Frame();
    }

    /// <summary>Frames until the condition holds, at most the given seconds of game time.</summary>
    protected static bool RunUntil(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds / Engine.FixedStep; i++)
        {
            if (done()) return true;
            Engine.Frame();
        }
        return done();
    }

    /// <summary>
    /// An infantryman as the soldier prefab holds him: motor, AI, sleep control and stats on a body with a capsule;
    /// Confederates ("SoldierS") are faction 1, Union ("SoldierN") faction 2. The sector's force tallies are set
    /// as the sector's war manager holds them, and the player stands in sector 1.
    /// </summary>
    protected static GameObject Soldier(string tag, Vector3 at)
    {
        var war = WarManager.Instance;
        foreach (List<int> list in new[] { war.ConfederateSectorForces, war.UnionSectorForces, war.ConfederateSectorDeaths, war.UnionSectorDeaths,
                     war.ConfederateSectorDeathsInf, war.ConfederateSectorDeathsArt, war.UnionSectorDeathsInf, war.UnionSectorDeathsArt })
            while (list.Count < 12) list.Add(0);
        if (war.ActiveSector == 0) war.ActiveSector = 1;
        GameObject soldier = null;
        Engine.Build(() =>
        {
            soldier = new GameObject(tag) { tag = tag };
            soldier.transform.position = at;
            soldier.transform.rotation = Quaternion.Euler(0, 180, 0);
            var body = soldier.AddComponent<Rigidbody>();
            body.mass = 70f; body.drag = 3f; body.constraints = RigidbodyConstraints.FreezeRotation;
            var capsule = soldier.AddComponent<CapsuleCollider>();
            capsule.center = new Vector3(0, 0.9f, 0); capsule.height = 1.8f; capsule.radius = 0.3f;
            var motor = soldier.AddComponent<SoldierMotor>();
            var ai = soldier.AddComponent<SoldierAI>();
            var ctrl = soldier.AddComponent<SoldierCTRL>();
            soldier.AddComponent<HumanStats>();
            motor.FromSoldierAI = ai; motor.HumanRigidBody = body; motor.HumanAnimator = soldier.AddComponent<Animator>(); motor.Sector = 1;
            ai.FromSoldierMotor = motor; ai.FromSoldierCTRL = ctrl; ai.Faction = tag == "SoldierS" ? 1 : 2; ai.Union = tag == "SoldierN";
            ai.DisableRange = ai.DisableRangeVisible = ctrl.DisableRange = ctrl.DisableRangeVisible = 500f;
            ctrl.FromSoldierAI = ai; ctrl.FromSoldierMotor = motor;
            ai.SoldierDetect = new GameObject("SoldierDetect");
            ai.SoldierDetect.transform.SetParent(soldier.transform, false);
            ai.SoldierDetect.AddComponent<SoldierDetect>().FromSoldierAI = ai;
            ai.SoldierDetectCol = ai.SoldierDetect.AddComponent<SphereCollider>();
            ai.SoldierDetectCol.isTrigger = true;
            ai.SoldierDetect.SetActive(false);
            foreach (Component c in new Component[] { motor, ai, ctrl }) Scenes.Wire(c, 0);
        });
        return soldier;
    }

    protected static float Health(GameObject soldier) => soldier.GetComponent<HumanStats>().Health;
    protected static bool Dead(GameObject soldier) => soldier.GetComponent<SoldierMotor>().Dead && soldier.tag == "Corpse";

    [Fact]
    public void J8_PlayerWalksTurnsAndSwimsInTheLake()
    {
        PlayerPrefs.SetInt("QualityLevel", 4);
        Battlefield();
        Assert.Equal(1200f, CameraManager.Instance.CameraMain.farClipPlane); // quality level 4's far clip

        Engine.SetAxis("Horizontal", 0.5f);
        Engine.Run(1f);
        Assert.InRange(Player.transform.eulerAngles.y, 49f, 51f); // 100 degrees a second at full turn
        Engine.SetAxis("Horizontal", 0f);
        Engine.SetAxis("Vertical", 0.8f);
        Engine.Run(2f);
        Assert.True(PlayerMotor.Instance.Speed > 1f);
        Assert.False(PlayerMotor.Instance.WalkingInWater);
        Assert.Equal(Player.transform.position, PlayerMotor.PlayerPos);
        Assert.True(SoundManager.Instance.FootStepsSource.isPlaying);

        Assert.True(RunUntil(() => PlayerMotor.Instance.Swimming, 30f));
        Assert.True(Player.transform.position.z > 15f);
        Engine.Run(0.5f);
        Assert.Equal(-1.5f, Player.transform.position.y, 3);
        Assert.Equal(SoundClips.Instance.Swim, SoundManager.Instance.FootStepsSource.clip);
        Assert.True(SoundManager.Instance.FootStepsSource.loop);
        Assert.Contains(SoundClips.Instance.Splash, SoundSources2D.Instance.Source1.Played);

        // The map camera follows the player from 2000 up.
        Hud.MapButtonClick();
        Engine.Frame();
        Assert.False(CameraManager.Instance.CameraMain.enabled);
        Vector3 map = CameraManager.Instance.CameraMap.transform.position;
        Assert.Equal(new Vector3(Player.transform.position.x, 2000f, Player.transform.position.z), map);
        AssertNoErrorsIn(typeof(PlayerMotor), typeof(CameraMainControl), typeof(CameraMapControl), typeof(GameMainUI));
    }
}
