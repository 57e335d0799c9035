/*
 * xUnit tests that drive a simulated Unity engine frame by frame to check the player's actions on
 * a sector's battlefield. Each test starts a new campaign and acts through HUD click handlers, key
 * presses and input axes. It then advances game time with Engine.Frame, Engine.Run or RunUntil and
 * asserts on the game's singleton instances. Most tests end with AssertNoErrorsIn, because an
 * exception Unity logs would not fail the test. The helpers share the idea that ground positions
 * have y set to 0, and that Soldier first pads the war manager's sector lists through InSector1
 * before taking a scene soldier out of his file.
 */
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

    /// <summary>
    /// Expression-bodied, so each access looks the singleton up again and always returns the
    /// instance of the campaign the current test started.
    /// </summary>
    protected static GameMainUI Hud => GameMainUI.Instance;
    protected static GameObject Player => PlayerMotor.Instance.gameObject;

    /// <summary>A key pressed in one frame and let go in the next, as a tap.</summary>
    protected static void Tap(string key)
    {
        // Holding the key through a whole frame and releasing it in the next lets code that reads
        // key-down and key-up in separate frames see both edges.
        Engine.PressKey(key);
        Engine.Frame();
        Engine.ReleaseKey(key);
        Engine.Frame();
    }

    /// <summary>Frames until the condition holds, at most the given seconds of game time.</summary>
    protected static bool RunUntil(Func<bool> done, float seconds)
    {
        // The frame budget is the seconds divided by the fixed step. For example, if FixedStep
        // were 0.02, 10 seconds would allow 500 frames.
        for (int i = 0; i < seconds / Engine.FixedStep; i++)
        {
            // The condition is checked before each frame, so a condition already true costs no
            // frames.
            if (done()) return true;
            Engine.Frame();
        }
        // One last check after the final frame, so a condition that becomes true on the last
        // allowed frame still counts as success.
        return done();
    }

    /// <summary>
    /// One of the scene's line infantrymen of that side (Confederates "SoldierS", Union "SoldierN") from his file in
    /// sector 1, where the player stands, brought out of it to the given place, facing south.
    /// </summary>
    protected static GameObject Soldier(string tag, Vector3 at)
    {
        // Padding the sector lists first means that a kill the soldier takes part in can be
        // tallied against sector 1 without indexing past the end of a list.
        InSector1();
        // Only the first matching unit is taken. Any tag other than "SoldierS" selects a Union
        // soldier.
        GameObject soldier = SceneUnits(tag == "SoldierS" ? "ConfederateSoldier" : "UnionSoldier").First();
        // Detaching him from his parent makes the world position set next independent of the
        // formation he stood in.
        soldier.transform.SetParent(null);
        soldier.transform.position = at;
        // A yaw of 180 degrees points his forward axis along negative z.
        soldier.transform.rotation = Quaternion.Euler(0, 180, 0);
        return soldier;
    }

    /// <summary>The player in sector 1, as its trigger at the start tells the war manager, which holds each sector's tallies.</summary>
    protected static void InSector1()
    {
        var war = WarManager.Instance;
        // All eight per-sector tally lists are grown with zeros to at least 12 entries. A list
        // that is already that long or longer is left as it is.
        foreach (List<int> list in new[] { war.ConfederateSectorForces, war.UnionSectorForces, war.ConfederateSectorDeaths, war.UnionSectorDeaths,
                     war.ConfederateSectorDeathsInf, war.ConfederateSectorDeathsArt, war.UnionSectorDeathsInf, war.UnionSectorDeathsArt })
            while (list.Count < 12) list.Add(0);
        // A sector that is already active is kept. Only the unset value 0 is replaced by sector 1.
        if (war.ActiveSector == 0) war.ActiveSector = 1;
    }

    /// <summary>On the ground ahead of the player, and to the right.</summary>
    protected static Vector3 Ahead(float forward, float right)
    {
        // Built from the player's own forward and right axes, so the point turns with him. For
        // example, Ahead(1.4f, 0.25f) lies 1.4 m in front and 0.25 m to his right.
        Vector3 p = Player.transform.position + Player.transform.forward * forward + Player.transform.right * right;
        // The height is dropped to 0 so that the soldier placed there stands on the ground,
        // whatever the player's height.
        return new Vector3(p.x, 0f, p.z);
    }

    /// <summary>On the ground under a rifle bullet's path: it leaves 2 m ahead of the muzzle and flies 8 m a frame.</summary>
    protected static Vector3 OnPath(float fromMuzzle)
    {
        // Measured from the held weapon tool's position rather than the player's, but along the
        // player's forward axis. For example, OnPath(10f) is where a rifle ball starting 2 m ahead
        // and flying 8 m a frame is after one frame.
        Vector3 p = MusketToolControl.Instance.transform.position + Player.transform.forward * fromMuzzle;
        return new Vector3(p.x, 0f, p.z);
    }

    /// <summary>
    /// Health is a float, so blows can drive it below zero. The bayonet test expects -50.
    /// </summary>
    protected static float Health(GameObject soldier) => soldier.GetComponent<HumanStats>().Health;
    /// <summary>
    /// Both the motor's Dead flag and the "Corpse" tag must hold, so a soldier who is only flagged
    /// dead does not count.
    /// </summary>
    protected static bool Dead(GameObject soldier) => soldier.GetComponent<SoldierMotor>().Dead && soldier.tag == "Corpse";

    /// <summary>
    /// Without the Horizontal axis the player would keep his starting yaw of 30 degrees. A turn of
    /// 1.5 s at 100 degrees a second adds 150 degrees and reaches 180.
    /// </summary>
    [Fact]
    public void J8_PlayerWalksTurnsAndSwimsInTheLake()
    {
        // The preference is set before the campaign starts, so the camera is set up with quality
        // level 4.
        PlayerPrefs.SetInt("QualityLevel", 4);
        Battlefield();
        Assert.Equal(1200f, CameraManager.Instance.CameraMain.farClipPlane); // quality level 4's far clip

        // From the start marker (yaw 30) about to the south, 100 degrees a second at full turn.
        Engine.SetAxis("Horizontal", 1f);
        Engine.Run(1.5f);
        // The window of 179 to 181 degrees allows for the turn not landing exactly on a frame
        // boundary.
        Assert.InRange(Player.transform.eulerAngles.y, 179f, 181f);
        Engine.SetAxis("Horizontal", 0f);
        // Vertical at 0.8 with the player facing south moves him toward negative z. Two seconds
        // must take him below z = 17, with footsteps playing and the static PlayerPos mirroring
        // his transform.
        Engine.SetAxis("Vertical", 0.8f);
        Engine.Run(2f);
        Assert.True(PlayerMotor.Instance.Speed > 1f);
        Assert.True(Player.transform.position.z < 17f);
        Assert.Equal(Player.transform.position, PlayerMotor.PlayerPos);
        Assert.True(SoundManager.Instance.FootStepsSource.isPlaying);

        // Into the river past the land's south edge.
        Engine.SetAxis("Vertical", 1f);
        // At full stick he may take up to 70 s of game time to reach the water. RunUntil returns
        // false, failing the assert, if Swimming never becomes true.
        Assert.True(RunUntil(() => PlayerMotor.Instance.Swimming, 70f));
        Assert.True(Player.transform.position.z < -100f);
        Engine.Run(0.5f);
        // Half a second after he starts swimming, his height must have settled at -1.5 to three
        // decimals.
        Assert.Equal(-1.5f, Player.transform.position.y, 3);
        // While swimming, the footstep source is expected to loop the swim clip instead, and the
        // entry splash is expected to have played once on the 2D source.
        Assert.Equal(SoundClips.Instance.Swim, SoundManager.Instance.FootStepsSource.clip);
        Assert.True(SoundManager.Instance.FootStepsSource.loop);
        Assert.Contains(SoundClips.Instance.Splash, SoundSources2D.Instance.Source1.Played);

        // The map camera follows the player from 2000 up.
        Hud.MapButtonClick();
        // One frame lets the camera switch and the map camera's follow take effect before their
        // states are read.
        Engine.Frame();
        Assert.False(CameraManager.Instance.CameraMain.enabled);
        Vector3 map = CameraManager.Instance.CameraMap.transform.position;
        Assert.Equal(new Vector3(Player.transform.position.x, 2000f, Player.transform.position.z), map);
        AssertNoErrorsIn(typeof(PlayerMotor), typeof(CameraMainControl), typeof(CameraMapControl), typeof(GameMainUI));
    }

    [Fact]
    public void J8_AimingPitchFollowsTheStickInvertedAndBySensitivity()
    {
        // Both preferences are stored before the campaign starts, so they are in force from its
        // first frame.
        PlayerPrefs.SetInt("InvertedControls", 1);
        PlayerPrefs.SetInt("SensitivityAim", 20);
        Battlefield();
        Hud.GunButtonClick();
        // Aiming is expected to narrow the head camera's field of view to 40 degrees.
        Engine.PressKey("space"); // held: the musket is raised
        Engine.Frame();
        Assert.True(PlayerMotor.Instance.Aiming);
        Assert.Equal(40f, PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView);
        float yaw = Player.transform.eulerAngles.y;
        Engine.SetAxis("Vertical", 0.5f);
        Engine.SetAxis("Horizontal", 0.5f);
        Engine.Run(1f);
        // Inverted: the stick's own sign; at sensitivity 20, half the stick pitches 25 degrees a second and turns 19.
        Assert.InRange(Player.transform.eulerAngles.x, 24f, 25.5f);
        Assert.InRange(Player.transform.eulerAngles.y - yaw, 18.5f, 19.5f);
        Engine.SetAxis("Vertical", 0f);
        Engine.SetAxis("Horizontal", 0f);
        // Releasing the key is expected to end aiming and start AimCorrecting, which returns the
        // view from its aimed pitch.
        Engine.ReleaseKey("space");
        Engine.Frame();
        Assert.False(PlayerMotor.Instance.Aiming);
        Assert.True(PlayerMotor.Instance.AimCorrecting);
        AssertNoErrorsIn(typeof(PlayerMotor), typeof(GameMainUI));
    }

    [Fact]
    public void J9_ToolButtonsSetTheActiveToolItsPanelAndTheView()
    {
        // Each click below changes ActiveTool at once, with no frame in between. The numbers
        // checked are hammer 1, lamp 2, sabre 3, gun 4, binoculars 5, sniper rifle 7 and repeater
        // 8.
        Battlefield();
        Camera head = PlayerMotor.Instance.Head.GetComponentInChildren<Camera>();
        Assert.Equal("Healthy", Hud.Health.text);

        Hud.HammerButtonClick();
        Assert.Equal(1, PlayerTools.Instance.ActiveTool);
        Assert.True(Hud.HammerUI.activeSelf && PlayerTools.Instance.Hammer.activeSelf);
        Hud.LampButtonClick();
        Assert.Equal(2, PlayerTools.Instance.ActiveTool);
        Hud.SaberButtonClick();
        Assert.Equal(3, PlayerTools.Instance.ActiveTool);
        Assert.True(Hud.OfficerUI.activeSelf && PlayerTools.Instance.Saber.activeSelf && !Hud.HammerUI.activeSelf);
        Assert.Contains(SoundClips.Instance.SaberDraw, SoundSources2D.Instance.Source1.Played);
        Hud.BinocularsButtonClick();
        Assert.Equal(5, PlayerTools.Instance.ActiveTool);
        Assert.True(Hud.BinocularsUI.activeSelf && !Hud.OfficerUI.activeSelf);
        // The binoculars narrow the head camera to 15 degrees and switch the main camera to the
        // binoculars' far clip. Picking the gun must restore 60 degrees and the normal far clip.
        Assert.Equal(15f, head.fieldOfView);
        Assert.Equal(CameraMainControl.Instance.BinocularsFarClipPlane, CameraManager.Instance.CameraMain.farClipPlane);
        Hud.GunButtonClick();
        Assert.Equal(4, PlayerTools.Instance.ActiveTool);
        Assert.Equal(60f, head.fieldOfView);
        Assert.Equal(CameraMainControl.Instance.FarClipPlane, CameraManager.Instance.CameraMain.farClipPlane);
        Assert.True(Hud.MusketUI.activeSelf && Hud.MusketTextUI.activeSelf && PlayerTools.Instance.Musket.activeSelf && !Hud.BinocularsUI.activeSelf);
        // The weapons menu opens when the gun is chosen and is expected to have closed on its own
        // within 1.8 s.
        Assert.True(WeaponsMenuUI.Instance.WeaponsMenu.activeSelf);
        Engine.Run(1.8f);
        Assert.False(WeaponsMenuUI.Instance.WeaponsMenu.activeSelf);
        Hud.SniperButtonClick();
        Assert.Equal(7, PlayerTools.Instance.ActiveTool);
        Assert.True(Hud.SniperTextUI.activeSelf && PlayerTools.Instance.WhitworthRifle.activeSelf && !PlayerTools.Instance.Musket.activeSelf);
        Hud.RepeaterButtonClick();
        Assert.Equal(8, PlayerTools.Instance.ActiveTool);
        Assert.True(Hud.RepeaterTextUI.activeSelf && PlayerTools.Instance.SpencerRepeater.activeSelf && !Hud.SniperTextUI.activeSelf);
        // Clicking the tool that is already active puts it away, so ActiveTool falls to 0 and the
        // musket panel hides.
        Hud.RepeaterButtonClick();
        Assert.Equal(0, PlayerTools.Instance.ActiveTool);
        Assert.False(Hud.MusketUI.activeSelf);

        Hud.MenuButtonClick();
        Assert.True(Hud.MenuUI.activeSelf);
        Hud.StatsButtonClick();
        Assert.True(Hud.StatsUI.activeSelf && !Hud.MenuUI.activeSelf);
        // On a new campaign every counter in the stats text starts at 0.
        Assert.StartsWith("Kills: 0\nFriendly kills : 0\nAdmissions to fieldhospitals: 0", Hud.StatsText.text);

        // Messages hide themselves: 2.5 s, headlines 4.5 s.
        QuickTextUI.Instance.SetText("Hold the line!");
        QuickTextUI.Instance.SetHeadlineText("Sector 1");
        // 2.4 s is just inside the text's 2.5 s and 2.6 s is just past it. Meanwhile the headline,
        // with 4.5 s, still shows at 2.6 s and has gone by 4.6 s.
        Engine.Run(2.4f);
        Assert.True(QuickTextUI.Instance.QuickTextDisplayUI.activeSelf);
        Engine.Run(0.2f);
        Assert.False(QuickTextUI.Instance.QuickTextDisplayUI.activeSelf);
        Assert.True(QuickTextUI.Instance.QuickHeadlineTextDisplayUI.activeSelf);
        Engine.Run(2f);
        Assert.False(QuickTextUI.Instance.QuickHeadlineTextDisplayUI.activeSelf);
        // Hiding leaves the last text in place, so only the display object's active state changes.
        Assert.Equal("Hold the line!", QuickTextUI.Instance.QuickTextDisplay.text);
        AssertNoErrorsIn(typeof(GameMainUI), typeof(PlayerTools), typeof(MusketToolControl), typeof(WeaponsMenuUI), typeof(QuickTextUI), typeof(SoundSources2D));
    }

    /// <summary>Fires the rifle in hand with the space key, as PlayerMotor reads it, and lets the bullet fly.</summary>
    protected static void FireWithSpace()
    {
        // Pressing for one frame and releasing in the next gives the motor both the press and the
        // release edge. The second frame also lets a fired ball start its flight.
        Engine.PressKey("space");
        Engine.Frame();
        Engine.ReleaseKey("space");
        Engine.Frame();
    }

    [Fact]
    public void J10_MusketBulletKillsAnEnemySoldierAndTheMusketReloads()
    {
        Battlefield();
        // Ten metres along the path is where the ball arrives after one frame: 2 m from the muzzle
        // plus 8 m of flight.
        GameObject enemy = Soldier("SoldierN", OnPath(10f));
        Hud.GunButtonClick();
        // One frame lets the musket be taken up and report ReadyToFire before the trigger is
        // pulled.
        Engine.Frame();
        Assert.True(MusketToolControl.Instance.ReadyToFire);
        PlayerStats stats = PlayerStats.Instance;

        FireWithSpace();
        // Single fails if the shot made no projectile, or more than one.
        MusketProjectile bullet = Engine.FindAll<MusketProjectile>().Single();
        Assert.True(bullet.ShotByPlayer);
        Assert.Equal(17, bullet.gameObject.layer);
        Assert.Contains(SoundClips.Instance.MusketSpringfieldFire, PlayerMotor.Instance.MusketAudioSource.Played);
        Engine.Run(0.1f);
        Assert.True(Dead(enemy));
        Assert.Equal(1, stats.Kills);
        Assert.Equal(1, stats.UnionSoldiersKilled);
        Assert.Equal(0, stats.FriendlyKills);
        Assert.Equal(1, GameManager.Instance.TotalKills);
        // The ball is expected to record a hit at 10 m, the same distance the soldier was placed
        // at.
        Assert.Equal(10, bullet.DistanceToTargetHit);
        Engine.Run(0.3f);
        // A destroyed Unity object compares as false, so this checks that the ball was removed
        // within 0.4 s of firing.
        Assert.False(bullet);
        Assert.Empty(Engine.FindAll<MusketProjectile>());

        // Not loaded: the key does nothing until the reload ("r") has taken its time.
        Assert.False(MusketToolControl.Instance.ReadyToFire);
        Engine.Run(1f);
        Assert.True(Hud.MusketReloadButton.gameObject.activeSelf);
        // A pull while unloaded must create no projectile.
        FireWithSpace();
        Assert.Empty(Engine.FindAll<MusketProjectile>());
        Tap("r");
        Assert.True(PlayerMotor.Instance.ReloadingMusket);
        float reload = MusketToolControl.Instance.ReloadTime;
        // The reload time must lie between 6 and 8 s, shortened by 0.02 s per point of the Reload
        // skill. For example, at a skill of 50 it must lie between 5 and 7 s.
        Assert.InRange(reload, 6f - SkillManager.Instance.Reload * 0.02f, 8f - SkillManager.Instance.Reload * 0.02f);
        // Stopping 0.2 s short of the drawn time and then going 0.1 s past it brackets the moment
        // the musket becomes ready.
        Engine.Run(reload - 0.2f);
        Assert.False(MusketToolControl.Instance.ReadyToFire);
        Engine.Run(0.3f);
        Assert.True(MusketToolControl.Instance.ReadyToFire && MusketToolControl.Instance.MusketReadyToFire);
        Assert.False(PlayerMotor.Instance.ReloadingMusket);
        Assert.True(Hud.MusketFireButton.gameObject.activeSelf);
        AssertNoErrorsIn(typeof(MusketToolControl), typeof(MusketProjectile), typeof(GameMainUI), typeof(PlayerMotor));
    }

    [Fact]
    public void J10_AUnionMusketKillOfAConfederateGainsTheMusketsXpOnce()
    {
        // A Union player kills a Confederate, so the kill is an enemy kill. The XP must rise by
        // exactly 10, which means it is counted once, not once per frame.
        Battlefield(union: true);
        GameObject enemy = Soldier("SoldierS", OnPath(10f));
        Hud.GunButtonClick();
        Engine.Frame();
        float xp = SkillManager.Instance.Xp;
        FireWithSpace();
        Engine.Run(1.2f);
        Assert.True(Dead(enemy));
        Assert.Equal(1, PlayerStats.Instance.Kills);
        Assert.Equal(xp + 10, SkillManager.Instance.Xp);
    }

    [Fact]
    public void J10_RepeaterCountsItsRoundsAndAFriendlyKillCounts()
    {
        Battlefield();
        // As a Confederate, a Confederate soldier is a friend. The kill must raise FriendlyKills
        // and the Confederate tally, and leave Kills at 0.
        GameObject friend = Soldier("SoldierS", OnPath(10f));
        Hud.RepeaterButtonClick();
        Engine.Frame();
        // The repeater starts with all seven rounds. After one shot the field and the label both
        // read 6.
        Assert.Equal("7 / 7", RepeaterUI.Instance.AmmunitionLeft.text);

        FireWithSpace();
        Engine.Run(0.1f);
        Assert.True(Dead(friend));
        Assert.Equal(1, PlayerStats.Instance.FriendlyKills);
        Assert.Equal(1, PlayerStats.Instance.ConfederateSoldiersKilled);
        Assert.Equal(0, PlayerStats.Instance.Kills);
        Assert.Equal(6, MusketToolControl.Instance.RepeaterAmmunition);
        Assert.Equal("6 / 7", RepeaterUI.Instance.AmmunitionLeft.text);

        // Each FireWithSpace spends one round, so six more empty the magazine to 0 and swap the
        // fire button for the reload button.
        for (int round = 0; round < 6; round++) FireWithSpace();
        Assert.Equal("0 / 7", RepeaterUI.Instance.AmmunitionLeft.text);
        Assert.False(Hud.MusketFireButton.gameObject.activeSelf);
        Assert.True(Hud.MusketReloadButton.gameObject.activeSelf);
        FireWithSpace(); // empty: the space key fires nothing until the reload
        Assert.Equal(0, MusketToolControl.Instance.RepeaterAmmunition);
        Tap("r");
        // The reload is not finished at 4.8 s and has refilled all seven rounds by 5.1 s, which
        // brackets its end.
        Engine.Run(4.8f);
        Assert.Equal(0, MusketToolControl.Instance.RepeaterAmmunition);
        Engine.Run(0.3f);
        Assert.Equal("7 / 7", RepeaterUI.Instance.AmmunitionLeft.text);
        Assert.True(Hud.MusketFireButton.gameObject.activeSelf);

        // A soldier's ball that strikes the player takes 25 and sounds the wounded call on the bugle source.
        Vector3 from = Ahead(8f, 0f) + Vector3.up; // a frame's flight away
        // The ball starts 8 m ahead and 1 m up, about one frame's flight away, and is rotated to
        // face the player's current position. The force then pushes it along that facing.
        GameObject shot = UnityEngine.Object.Instantiate(MusketToolControl.Instance.BulletPrefab, from, Quaternion.LookRotation(Player.transform.position - from));
        shot.GetComponent<Rigidbody>().AddForce(shot.transform.forward * 1000f);
        Engine.Run(0.1f);
        // The checks are that the wounded message shows, that exactly one clip plays on the bugle
        // source and is one of the player-wounded clips, and that the ball is destroyed. Health is
        // expected to read 100 at this point.
        Assert.Equal(100, PlayerStats.Instance.Health);
        Assert.Equal("Healthy", Hud.Health.text);
        Assert.Equal("You are wounded!", QuickTextUI.Instance.QuickTextDisplay.text);
        Assert.Single(SoundSources2D.Instance.BugleCallSource.Played);
        Assert.Contains(SoundSources2D.Instance.BugleCallSource.Played[0], SoundClips.Instance.PlayerWoundedSounds);
        Assert.False(shot);
        AssertNoErrorsIn(typeof(MusketToolControl), typeof(MusketProjectile), typeof(GameMainUI), typeof(RepeaterUI), typeof(PlayerStats));
    }

    [Fact]
    public void J10_SniperScopesAndAKillPast150mIsSharpshooting()
    {
        // A fixed seed makes the random draws in this run repeat on every run.
        UnityEngine.Random.InitState(2);
        Battlefield();
        // At 100 degrees a second, 1.9 s turns the player from yaw 30 to about 220 degrees.
        Engine.SetAxis("Horizontal", 1f); // about to the far south-west corner of the land
        Engine.Run(1.9f);
        Engine.SetAxis("Horizontal", 0f);
        Engine.Frame();
        Hud.SniperButtonClick();
        Camera head = PlayerMotor.Instance.Head.GetComponentInChildren<Camera>();
        // Holding the key for half a second is expected to raise the scope: its overlay shows, the
        // head camera narrows to 12 degrees and the binoculars' far clip is used.
        Engine.PressKey("space");
        Engine.Run(0.5f);
        Assert.True(Hud.ScopeTexMalcolm.activeSelf);
        Assert.Equal(12f, head.fieldOfView);
        Assert.Equal(CameraMainControl.Instance.BinocularsFarClipPlane, CameraManager.Instance.CameraMain.farClipPlane);

        // The Whitworth's ball flies 9.2 m a frame from 2 m ahead of the muzzle: 17 frames put it 158.4 m out.
        GameObject enemy = Soldier("SoldierN", OnPath(2f + 9.2f * 17));
        float sharpshooter = SkillManager.Instance.Sharpshooter;
        Engine.ReleaseKey("space");
        Engine.Frame();
        // Firing takes the rifle out of its ready state straight away.
        Assert.False(MusketToolControl.Instance.SniperReadyToFire);
        Engine.Run(0.5f);
        Assert.True(Dead(enemy));
        Assert.Equal(1, PlayerStats.Instance.Kills);
        // The headline shows the player-to-target distance rounded to whole metres. At about 158
        // m, that is beyond the 150 m this test treats as sharpshooting, and the skill rises by
        // 0.2.
        Assert.Equal("Range: " + Mathf.RoundToInt((enemy.transform.position - Player.transform.position).magnitude), QuickTextUI.Instance.QuickHeadlineTextDisplay.text);
        Assert.Equal(sharpshooter + 0.2f, SkillManager.Instance.Sharpshooter, 4);
        Engine.Run(1f);
        // About a second after the shot, the scope overlay is gone and the normal field of view
        // and far clip are back.
        Assert.False(Hud.ScopeTexMalcolm.activeSelf);
        Assert.Equal(60f, head.fieldOfView);
        Assert.Equal(CameraMainControl.Instance.FarClipPlane, CameraManager.Instance.CameraMain.farClipPlane);
        AssertNoErrorsIn(typeof(MusketToolControl), typeof(MusketProjectile), typeof(GameMainUI));
    }

    [Fact]
    public void J10_MusketButtAndBayonetStrikeASoldierInReach()
    {
        Battlefield();
        // He is placed 1.4 m ahead and 0.25 m to the right, within reach of both the butt stroke
        // and the bayonet.
        GameObject enemy = Soldier("SoldierN", Ahead(1.4f, 0.25f));
        Hud.GunButtonClick();
        Engine.Frame();
        Assert.True(Hud.BayonetButton.activeSelf);

        Hud.MusketMeleeAttackButtonClick();
        Engine.Frame();
        // The butt stroke takes 50 from 100. The bayonet then takes 100 from the remaining 50,
        // which gives -50 and a kill.
        Assert.Equal(50f, Health(enemy));
        Assert.Equal("Union Soldier Wounded!", QuickTextUI.Instance.QuickTextDisplay.text);
        Engine.Run(1f);
        // The strike's collider is expected to be switched off again within a second, so one click
        // hurts only once.
        Assert.False(MusketToolControl.Instance.MusketMeleeAttackCol.activeSelf);

        Hud.MusketBayonetAttackButtonClick();
        Engine.Frame();
        Assert.Equal(-50f, Health(enemy));
        Assert.True(Dead(enemy));
        Assert.Equal(1, PlayerStats.Instance.Kills);
        Assert.Equal("Union Soldier Killed!", QuickTextUI.Instance.QuickTextDisplay.text);
        Engine.Run(1f);
        Assert.False(MusketToolControl.Instance.MusketBayonetAttackCol.activeSelf);
        AssertNoErrorsIn(typeof(MusketToolControl), typeof(MusketMeleeAttackCol), typeof(MusketBayonetAttackCol), typeof(GameMainUI));
    }

    [Fact]
    public void J11_RevolverFiresItsNineShotsAndReloads()
    {
        Battlefield();
        Hud.SaberButtonClick();
        Engine.Frame();
        RevolverToolControl revolver = RevolverToolControl.Instance;
        Assert.Equal(9, revolver.ShotsLoaded);
        // A Confederate player's revolver holds 9 shots, with a loaded buckshot barrel and the CSA
        // texts showing.
        Assert.True(revolver.BuckshotLoaded && Hud.RevolverTextsCSA.activeSelf && !Hud.RevolverTextsUnion.activeSelf);

        FireWithSpace();
        MusketProjectile bullet = Engine.FindAll<MusketProjectile>().Single();
        Assert.True(bullet.ShotByPlayer && bullet.ShotByPlayerRevolver);
        Assert.Equal(8, revolver.ShotsLoaded);
        // Within the second it takes to cock again, the trigger does nothing.
        FireWithSpace();
        // A second pull right after the first leaves 8 loaded, because the revolver has not been
        // cocked again yet.
        Assert.Equal(8, revolver.ShotsLoaded);
        Engine.Run(0.7f);
        Assert.False(bullet); // a revolver ball lasts 0.6 s
        // Waiting a second before each of the remaining eight pulls lets every one fire, which
        // empties the cylinder to 0.
        for (int shot = 0; shot < 8; shot++) { Engine.Run(1f); FireWithSpace(); }
        Assert.Equal(0, revolver.ShotsLoaded);
        Assert.True(Hud.RevolverReloadButton.gameObject.activeSelf);
        Assert.False(Hud.RevolverFireButton.gameObject.activeSelf);

        Tap("r");
        // Starting the reload hides the reload button at once.
        Assert.False(Hud.RevolverReloadButton.gameObject.activeSelf);
        // The reload takes 18 s less 0.06 s per point of Reload skill. For example, 50 points
        // gives 15 s. The checks 0.2 s before and 0.1 s after bracket its end.
        Engine.Run(18f - SkillManager.Instance.Reload * 0.06f - 0.2f);
        Assert.Equal(0, revolver.ShotsLoaded);
        Engine.Run(0.3f);
        Assert.Equal(9, revolver.ShotsLoaded);
        Assert.True(Hud.RevolverFireButton.gameObject.activeSelf && revolver.ReadyToFire);
        AssertNoErrorsIn(typeof(RevolverToolControl), typeof(MusketProjectile), typeof(GameMainUI), typeof(PlayerMotor));
    }

    [Fact]
    public void J11_SabreStrikesWoundThenKillAnEnemyByTheCharge()
    {
        Battlefield(union: true);
        GameObject enemy = Soldier("SoldierS", Ahead(1.2f, 0.3f));
        Hud.SaberButtonClick();
        Engine.Frame();
        // A Union player's revolver holds 6 shots instead of 9.
        Assert.Equal(6, RevolverToolControl.Instance.ShotsLoaded); // the Union's revolver
        Assert.Equal(100f, Health(enemy));

        Hud.SaberButtonDownClick();
        Engine.Run(0.3f);
        Hud.SaberButtonUpClick();
        // A 0.3 s hold must give a striking force between 0.78 and 0.82.
        Assert.InRange(SaberToolControl.Instance.StrikingForce, 0.78f, 0.82f);
        Engine.Frame();
        // The damage is the force times 70. A force of 0.8 takes 56 and leaves 44.
        Assert.Equal(100f - SaberToolControl.Instance.StrikingForce * 70f, Health(enemy), 3);
        Assert.Equal("Confederate Soldier Wounded!", QuickTextUI.Instance.QuickTextDisplay.text);
        Engine.Run(1f);
        Assert.False(SaberToolControl.Instance.SaberDmgCol.activeSelf);

        Hud.SaberButtonDownClick();
        Engine.Run(1.2f);
        Hud.SaberButtonUpClick();
        // A 1.2 s hold reaches exactly 1.5, which this test treats as the cap. That is 105 damage,
        // more than he has left.
        Assert.Equal(1.5f, SaberToolControl.Instance.StrikingForce);
        Engine.Frame();
        Assert.True(Dead(enemy));
        Assert.Equal(1, PlayerStats.Instance.Kills);
        Assert.Equal("Confederate Soldier Killed!", QuickTextUI.Instance.QuickTextDisplay.text);
        Engine.Run(1.1f);
        // The Xp is checked against the absolute value 10 after the kill.
        Assert.Equal(10f, SkillManager.Instance.Xp, 3);

        Hud.CommandChargeButtonClick();
        Assert.True(SaberToolControl.Instance.SaberAnimator.GetBool("CommandCharge"));
        // The charge flag on the sabre's animator is expected to be cleared within 1.1 s.
        Engine.Run(1.1f);
        Assert.False(SaberToolControl.Instance.SaberAnimator.GetBool("CommandCharge"));
        AssertNoErrorsIn(typeof(SaberToolControl), typeof(SaberDmgCol), typeof(GameMainUI));
    }

    [Fact]
    public void J12_ThrownGrenadeExplodesOnTheGroundAndHurtsSoldiersByDistance()
    {
        Battlefield();
        // Two enemy soldiers stand about 11 m and 14.5 m ahead, one on each side of the line of
        // the throw.
        GameObject near = Soldier("SoldierN", Ahead(11f, 1f));
        GameObject far = Soldier("SoldierN", Ahead(14.5f, -1f));
        Engine.Frame();
        Hud.GunButtonClick();
        // Pressing is expected to raise the grenade tool. Holding for 1.3 s before release gives a
        // full charge of between 1 and 1.06.
        Hud.HandGrenadeButtonDown();
        Assert.True(HandGrenadeToolControl.Instance.RainsGrenadeTool.activeSelf);
        Engine.Run(1.3f);
        Hud.HandGrenadeButtonUp();
        Assert.InRange(HandGrenadeToolControl.Instance.GrenadeThrowForce, 1f, 1.06f); // full charge
        // The throw button hides right after the throw, and the final check expects it back after
        // 10 s.
        Assert.False(Hud.GrenadeThrowCSAButton.activeSelf);
        HandGrenade grenade = Engine.FindAll<HandGrenade>().Single();
        Assert.True(grenade.ShotByPlayer);

        // The blast collider appears when the grenade goes off. Up to 5 s of flight is allowed.
        Assert.True(RunUntil(() => Engine.FindAll<HandGrenadeDmgCol>().Any(), 5f));
        HandGrenadeDmgCol blast = Engine.FindAll<HandGrenadeDmgCol>().Single();
        Vector3 at = blast.transform.position;
        Assert.True(blast.ShotByPlayer);
        Assert.InRange(Vector3.Dot(at - Player.transform.position, Player.transform.forward), 9f, 16f); // thrown ahead, down on the ground
        Assert.InRange(at.y, -0.5f, 0.5f);
        Assert.True(grenade.GetComponent<Rigidbody>().isKinematic);
        Assert.Contains(SoundClips.Instance.CannonShellExplosion, grenade.ShellExplosionAudioSource.Played);
        Engine.Frame();
        foreach (GameObject soldier in new[] { near, far })
        {
            // The damage is 125 divided by the distance to the blast, with the distance held
            // between 0.25 and 3 m. For example, at 2 m he loses 62.5 and keeps 37.5. At 3 m or
            // more he loses about 41.7. Inside 0.25 m he loses 500.
            float expected = 100f - 125f / Mathf.Clamp((soldier.transform.position - at).magnitude, 0.25f, 3f);
            // Precision 0 compares to the nearest whole point of health. Death must match exactly
            // whether the expected health is at or below zero.
            Assert.Equal(expected, Health(soldier), 0);
            Assert.Equal(expected <= 0, Dead(soldier));
        }
        // Only the soldiers who died count as kills.
        Assert.Equal(new[] { near, far }.Count(Dead), PlayerStats.Instance.Kills);
        Assert.True(Health(near) < 100f && Health(far) < 100f);
        Assert.Contains("Union Soldier", QuickTextUI.Instance.QuickTextDisplay.text);
        Engine.Run(1f);
        // The blast collider is removed about a second after the explosion.
        Assert.False(blast);
        Engine.Run(9f);
        Assert.True(Hud.GrenadeThrowCSAButton.activeSelf); // ready again after 10 s
        AssertNoErrorsIn(typeof(HandGrenadeToolControl), typeof(HandGrenade), typeof(HandGrenadeDmgCol), typeof(GameMainUI));
    }

    [Fact]
    public void J13_MineTakenFromTheCratePlantedGoesOffUnderASoldier()
    {
        Battlefield();
        LandMineSupplyCrate crate = Engine.Find<LandMineSupplyCrate>();
        // Walking backward at half stick, the supply crate's panel must open within 10 s.
        Engine.SetAxis("Vertical", -0.5f); // back to the crate behind the start
        Assert.True(RunUntil(() => Hud.LandMineSupplyCrateUI.activeSelf, 10f));
        Engine.SetAxis("Vertical", 0f);
        // A further second lets the crate register as the player's active supply.
        Engine.Run(1f);
        Assert.Equal(crate.gameObject, PlayerTools.Instance.ActiveLandMineSupply);

        Hud.TakeLandMineFromSupplyCrate();
        // Taking one mine leaves 3 in the crate and makes the mine tool active as tool 6.
        Assert.Equal(3, crate.MinesInCrate);
        Assert.Equal(6, PlayerTools.Instance.ActiveTool);
        Assert.True(Hud.LandMineUI.activeSelf && PlayerTools.Instance.LandMineTool.activeSelf && !Hud.LandMineSupplyCrateUI.activeSelf);
        Hud.PlaceLandMine();
        LandmineControl mine = Engine.FindAll<LandmineControl>().Single();
        Assert.True(mine.PlantedByPlayer);
        // The mine is set 1.5 m along the player's forward axis and 0.1 m below him along his up
        // axis, with an exact vector match.
        Assert.Equal(Player.transform.position + Player.transform.forward * 1.5f - Player.transform.up * 0.1f, mine.transform.position);
        Assert.False(Hud.LandMineUI.activeSelf || PlayerTools.Instance.LandMineTool.activeSelf);

        Engine.SetAxis("Vertical", -0.8f); // off, out of the blast
        // Backing off for 3 s puts the player out of the blast before the mine is set off.
        Engine.Run(3f);
        Engine.SetAxis("Vertical", 0f);
        Engine.Run(1f);
        // With nobody on it, the mine's damage collider stays inactive.
        Assert.False(mine.LandmineDmgCol.activeSelf);
        int health = PlayerStats.Instance.Health;
        // Placing the soldier directly on the mine must set it off within 0.1 s. The mesh is
        // hidden and the damage, fire and sound all start.
        GameObject enemy = Soldier("SoldierN", mine.transform.position);
        Engine.Run(0.1f);
        Assert.True(mine.LandmineDmgCol.activeSelf && !mine.LandmineMeshRend.enabled);
        Assert.True(mine.LandmineFireParticleSystem.activeSelf);
        Assert.Contains(SoundClips.Instance.CannonShellExplosion, mine.LandmineAudioSource.Played);
        Assert.True(Dead(enemy));
        Assert.Equal("Union Soldier Killed!", QuickTextUI.Instance.QuickTextDisplay.text);
        // The player's health must be unchanged, which shows the distance he backed off was
        // enough.
        Assert.Equal(health, PlayerStats.Instance.Health);
        Engine.Run(4f);
        // The exploded mine object is expected to be destroyed within 4 s.
        Assert.False(mine);

        // An empty crate offers nothing.
        crate.MinesInCrate = 0;
        Func<float> toCrate = () => (Player.transform.position - crate.transform.position).magnitude;
        Assert.True(toCrate() > 2f);
        Engine.SetAxis("Vertical", 0.5f);
        // Forward at half stick until within 1.2 m of the crate, allowing 10 s.
        Assert.True(RunUntil(() => toCrate() < 1.2f, 10f)); // in the crate's reach
        Engine.Frame();
        Assert.False(Hud.LandMineSupplyCrateUI.activeSelf);
        AssertNoErrorsIn(typeof(PlayerDetect), typeof(PlayerTools), typeof(LandmineControl), typeof(LandmineDetect), typeof(LandmineDmgCol), typeof(GameMainUI));
    }

    [Fact]
    public void J14_CavalrymanMountsHisHorseRidesAndDismounts()
    {
        // Branch 2 starts the player with a horse brought 3 m ahead of him, and the horse counts
        // as the active horse.
        Battlefield(branch: 2); // the cavalry's horse is brought up by the start
        GameObject horse = HorseManager.Instance.CavalryHorse;
        Assert.NotNull(horse);
        Vector3 ahead = Player.transform.position + Player.transform.forward * 3f;
        // The positions are compared on the ground plane only, since the horse's height may differ
        // from the player's.
        Assert.Equal(new Vector3(ahead.x, 0f, ahead.z), new Vector3(horse.transform.position.x, 0f, horse.transform.position.z));
        Assert.Equal(horse, HorseManager.Instance.Activehorse); // the player stands by it
        Assert.True(Hud.HorseUI.activeSelf);

        Hud.MountHorse();
        // Mounting parents the player to the horse and makes his rigidbody kinematic, so he moves
        // with the horse rather than under physics.
        Assert.Equal(horse.transform, Player.transform.parent);
        Assert.True(PlayerMotor.Instance.Mounted && PlayerMotor.Instance.PlayerRigidbody.isKinematic);
        Assert.True(horse.GetComponent<HorseControl>().PlayerIsRiding && Hud.HorseMountedUI.activeSelf && !Hud.MountHorseButton.activeSelf);
        // The sabre's damage capsule is 1.5 high while mounted and 0.9 on foot, so the blade can
        // reach down from the saddle.
        Assert.Equal(1.5f, SaberToolControl_DmgCol().height);
        Vector3 start = horse.transform.position;
        Engine.SetAxis("Vertical", 1f);
        Engine.Run(2f);
        Engine.SetAxis("Vertical", 0f);
        Assert.True((horse.transform.position - start).magnitude > 2f);
        // While riding, the player sits one unit along the horse's own up axis from its position.
        Assert.Equal(horse.transform.position + horse.transform.rotation * new Vector3(0, 1, 0), Player.transform.position);

        Vector3 seat = Player.transform.position;
        // DisountHorse is the handler this code calls to dismount.
        Hud.DisountHorse();
        Assert.Null(Player.transform.parent);
        Assert.False(PlayerMotor.Instance.Mounted || PlayerMotor.Instance.PlayerRigidbody.isKinematic);
        Assert.False(horse.GetComponent<HorseControl>().PlayerIsRiding || Hud.HorseMountedUI.activeSelf);
        Assert.True(Hud.MountHorseButton.activeSelf);
        // He is set down one unit to the horse's left, measured from the seat, and then must fall
        // to a height near 1 within a second.
        Assert.Equal(seat - horse.transform.right, Player.transform.position);
        Assert.Equal(0.9f, SaberToolControl_DmgCol().height);
        Engine.Run(1f);
        Assert.InRange(Player.transform.position.y, 0.95f, 1.05f); // down on the ground
        AssertNoErrorsIn(typeof(PlayerDetect), typeof(HorseManager), typeof(HorseControl), typeof(GameMainUI), typeof(StartManager));
    }

    [Fact]
    public void J15_UnconsciousPlayerWakesInHisSidesFieldHospitalAndHeals()
    {
        Battlefield();
        // Sector 1 is forced active, so the first Confederate field hospital of sector 1 is where
        // he is expected to wake.
        InSector1();
        Vector3 hospital = HospitalManager.Instance.ConfederateFieldHospitals1[0].transform.position;

        // RespawnPlayer knocks the player out. Death is counted between 4.9 and 5.1 s later, when
        // he is moved.
        Hud.RespawnPlayer();
        Assert.True(PlayerStats.Instance.PlayerIsDead);
        Assert.Equal("Unconscious", Hud.Health.text);
        Assert.Equal("You are unconscious!", QuickTextUI.Instance.QuickTextDisplay.text);
        Assert.True(Hud.FadeToBlack.activeSelf && Hud.RedDmgSplatter.activeSelf);
        Engine.Run(4.9f);
        Assert.Equal(0, PlayerStats.Instance.Deaths);
        Engine.Run(0.2f);
        Assert.Equal(1, PlayerStats.Instance.Deaths);
        // Only x and z are compared, since he may stand at a different height from the hospital's
        // marker.
        Assert.Equal(new Vector3(hospital.x, 0, hospital.z), new Vector3(Player.transform.position.x, 0, Player.transform.position.z));
        Assert.False(PlayerStats.Instance.PlayerIsDead);
        // He wakes with 60 health, rated "Lightly Injured", recovering, with the game saved for
        // the Confederate side at the hospital's x.
        Assert.Equal(60, PlayerStats.Instance.Health);
        Assert.Equal("Lightly Injured", Hud.Health.text);
        Assert.True(PlayerStats.Instance.HealthRecovering);
        Assert.Equal(1, PlayerPrefs.GetInt("GameSavedCSA"));
        Assert.Equal(hospital.x, PlayerPrefs.GetFloat("CPlayerPosX"), 3);
        Assert.Equal("You survived!", QuickTextUI.Instance.QuickHeadlineTextDisplay.text);
        Assert.NotNull(HorseManager.Instance.CavalryHorse); // a fresh horse by the hospital
        Assert.False(Hud.RedDmgSplatter.activeSelf);
        // The discharge headline follows 3.1 s later, and the fade to black ends a second after
        // that.
        Engine.Run(3.1f);
        Assert.Equal("...You're discharged from the fieldhospital.", QuickTextUI.Instance.QuickHeadlineTextDisplay.text);
        Engine.Run(1f);
        Assert.False(Hud.FadeToBlack.activeSelf);

        foreach (int health in new[] { 70, 80, 90, 100 })
        {
            // Health rises by 10 every 30 s, counted from the check that saw him wake. The first
            // wait is 4.1 s shorter because 3.1 s and 1 s have already passed. Each check at 29.8
            // s still sees the old value and the one at 30 s sees the new one, up to 100, where
            // recovery stops.
            Engine.Run(29.8f - (health == 70 ? 4.1f : 0f));
            Assert.Equal(health - 10, PlayerStats.Instance.Health);
            Engine.Run(0.2f);
            Assert.Equal(health, PlayerStats.Instance.Health);
        }
        Assert.False(PlayerStats.Instance.HealthRecovering);
        Assert.Equal("Healthy", Hud.Health.text);
        AssertNoErrorsIn(typeof(PlayerStats), typeof(HospitalManager), typeof(FadeBlack), typeof(GameMainUI), typeof(SaveManager));
    }

    [Fact]
    public void J15_HisMenNearbyMayPatchTheFallenPlayerUpWhereHeLies()
    {
        // Seed 1 fixes the draws, and this test relies on that draw reviving him where he fell.
        UnityEngine.Random.InitState(1);
        Battlefield();
        Vector3 hospital = HospitalManager.Instance.ConfederateFieldHospitals1[0].transform.position, fell = Player.transform.position;
        // Three Confederate soldiers stand 3 m ahead, at 1.5 m left, in the centre and at 1.5 m
        // right. They must be counted as near after 0.3 s.
        for (int i = 0; i < 3; i++) Soldier("SoldierS", Ahead(3f, 1.5f * i - 1.5f));
        Engine.Run(0.3f);
        Assert.Equal(3, SoldierManager.Instance.SoldiersNear.Count);

        Hud.RespawnPlayer();
        Engine.Run(5.1f);
        Assert.Equal(1, PlayerStats.Instance.Deaths);
        // Each man near gives a chance in five; whichever way it falls, he wakes where the draw says.
        Vector3 wakes = PlayerStats.Instance.PlayerRevive ? fell : hospital;
        Assert.Equal(new Vector3(wakes.x, 0, wakes.z), new Vector3(Player.transform.position.x, 0, Player.transform.position.z));
        Engine.Run(3.1f);
        Assert.Equal(PlayerStats.Instance.PlayerRevive ? "...You're patched up and given morphine by your men." : "...You're discharged from the fieldhospital.", QuickTextUI.Instance.QuickHeadlineTextDisplay.text);

        // Patched up once (this seed's draw), he falls again swimming in the river: no man can help him there.
        Assert.True(PlayerStats.Instance.PlayerRevive);
        Engine.Run(1f);
        // Moving him into the river at z = -120, below the surface, must make him swim within a
        // second.
        Player.transform.position = new Vector3(fell.x, -2f, -120f);
        Assert.True(RunUntil(() => PlayerMotor.Instance.Swimming, 1f));
        Hud.RespawnPlayer();
        Engine.Run(5.1f);
        Assert.Equal(2, PlayerStats.Instance.Deaths);
        // When he falls while swimming, there is no revive, and he wakes at the hospital with the
        // death count at 2.
        Assert.False(PlayerStats.Instance.PlayerRevive);
        Assert.Equal(new Vector3(hospital.x, 0, hospital.z), new Vector3(Player.transform.position.x, 0, Player.transform.position.z));
        AssertNoErrorsIn(typeof(PlayerStats), typeof(HospitalManager), typeof(GameMainUI));
    }

    [Fact]
    public void J16_BalloonClimbs32AboveItsStartComesDownAndThePlayerJumpsOff()
    {
        Battlefield();
        // The balloon's starting position is the reference for every height checked below.
        BalloonControl balloon = BalloonControl.Instance;
        Vector3 start = balloon.transform.position;
        Engine.SetAxis("Vertical", -0.8f); // back to the balloon behind the start
        // Backing away at 0.8 stick must reach the balloon within 15 s and make it the active
        // balloon.
        Assert.True(RunUntil(() => Hud.BalloonUI.activeSelf, 15f));
        Engine.SetAxis("Vertical", 0f);
        Assert.Equal(balloon.gameObject, BalloonManager.Instance.ActiveBalloon);

        // The balloon UI's handlers are invoked by name through Engine.Call.
        Engine.Call("BalloonUI", "FlyBalloon");
        BalloonUI ui = BalloonUI.Instance;
        Assert.True(ui.OperateBalloonUI.activeSelf && !ui.NearBalloonUI.activeSelf);
        Assert.Equal(balloon.transform, Player.transform.parent);
        Assert.True(PlayerMotor.Instance.InBalloon && PlayerMotor.Instance.PlayerRigidbody.isKinematic);
        // For its first 1.9 s the balloon is expected not to have moved.
        Engine.Run(1.9f);
        Assert.Equal(start, balloon.transform.position);
        // RunUntil waits up to 70 s for the balloon to reach 32 above its start. A further second
        // shows that it holds there within 0.02, with the player at the balloon's position.
        Assert.True(RunUntil(() => !(balloon.transform.position.y < start.y + 32f), 70f));
        Engine.Run(1f);
        Assert.InRange(balloon.transform.position.y - start.y, 32f, 32.02f); // it stops at the top
        Assert.Equal(balloon.transform.position, Player.transform.position);

        Engine.Call("BalloonUI", "DownBalloon");
        // Three seconds after starting down, it must be between 5 and 30 above the start, so the
        // jump happens in mid-air.
        Engine.Run(3f);
        Assert.InRange(balloon.transform.position.y - start.y, 5f, 30f);
        Engine.Call("BalloonUI", "JumpBalloon");
        // Jumping unparents the player and ends kinematic motion, so he falls under physics to a
        // height near 1. The empty balloon must be back at its start within 20 s, on the ground
        // and not flying.
        Assert.Null(Player.transform.parent);
        Assert.False(PlayerMotor.Instance.InBalloon || balloon.PlayerInBalloon || PlayerMotor.Instance.PlayerRigidbody.isKinematic);
        Assert.True(ui.NearBalloonUI.activeSelf && !ui.OperateBalloonUI.activeSelf);
        Engine.Run(20f);
        Assert.Equal(start, balloon.transform.position); // back down, empty
        Assert.True(balloon.OnGround && !balloon.FlyBalloon);
        Assert.InRange(Player.transform.position.y, 0.95f, 1.05f); // landed


        // Brought down with the player aboard, who jumps off on the ground: the next flight climbs again.
        Engine.SetAxis("Vertical", -0.8f);
        Assert.True(RunUntil(() => Hud.BalloonUI.activeSelf, 15f));
        Engine.SetAxis("Vertical", 0f);
        Engine.Call("BalloonUI", "FlyBalloon");
        Engine.Run(4f);
        Engine.Call("BalloonUI", "DownBalloon");
        // Here the balloon is brought fully down with the player still aboard before he jumps.
        Assert.True(RunUntil(() => balloon.OnGround, 10f));
        Engine.Call("BalloonUI", "JumpBalloon");
        // Flying again right after that jump must climb more than 0.5 above the start within 4 s.
        Engine.Call("BalloonUI", "FlyBalloon");
        Engine.Run(4f);
        Assert.True(balloon.FlyBalloon && balloon.transform.position.y > start.y + 0.5f);
        AssertNoErrorsIn(typeof(BalloonControl), typeof(BalloonUI), typeof(BalloonManager), typeof(PlayerMotor));
    }

    /// <summary>
    /// Reaches the sabre's damage collider through PlayerTools' sabre object and returns its
    /// capsule, whose height tells the mounted and unmounted states apart.
    /// </summary>
    static CapsuleCollider SaberToolControl_DmgCol() => PlayerTools.Instance.Saber.GetComponent<SaberToolControl>().SaberDmgCol.GetComponent<CapsuleCollider>();
}
