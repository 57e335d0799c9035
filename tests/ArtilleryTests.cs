/*
 * Drives the artillery through the same HUD and manager handlers the buttons call, then checks
 * what follows. A typical test builds a new campaign, adds soldiers where needed and walks the
 * player into a gun's trigger. It then calls handlers by name and runs the engine for set times or
 * frame counts. Helpers share the player, the managers' singletons and the engine's clock across
 * calls. The steps inside each test depend on one another: later assertions rely on the gun, crew
 * and reload state left by earlier steps. Every test ends by asserting that no error passed
 * through the artillery classes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The artillery of a sector's battlefield (J17-J24), driven from the HUD's handlers.</summary>
public class ArtilleryTests : World
{
    /// <summary>
    /// Matches text containing " at ", one of the listed class names and a dot. For example, " at
    /// MortarAI." matches through Mortar\w*, and " at ArtilleryManager." matches exactly, but a
    /// frame of an unlisted class such as SoldierAI does not.
    /// </summary>
    static readonly System.Text.RegularExpressions.Regex ArtilleryCode = new System.Text.RegularExpressions.Regex(
        @" at (ArtilleryManager|Cannon\w*|Gun42Pounder\w*|Mortar\w*|Rocket\w*|Gatling\w*|PlayerDetect|SoldierManager\.ManCannon\w*|AreaRestrictionControl|ShootingRangeControl|ArtilleryRangeControl|BootCampManager|RotatorGeneric|GameMainUI\.(\w*Cannon\w*|\w*Mortar|\w*Rocket|\w*Gatling\w*|MarkTarget))\.");

    /// <summary>The errors thrown through the artillery's own classes (other parts of the battlefield are not this test's).</summary>
    static string[] ArtilleryErrors() => Engine.Errors.Select(e => e.ToString()).Where(e => ArtilleryCode.IsMatch(e)).ToArray();

    /// <summary>A new campaign's battlefield, sector 1.</summary>
    void Battlefield()
    {
        // Each test starts from here, so every position below is taken relative to objects found
        // in this fresh campaign's scene.
        NewCampaign();
        Assert.Equal(1, WarManager.Instance.ActiveSector);
        // Checks that the motor's cached body and the one on its object are the same, since later
        // steps move and parent the player through the transform.
        Assert.Same(PlayerMotor.Instance.GetComponent<Rigidbody>(), PlayerMotor.Instance.PlayerRigidbody);
    }

    /// <summary>A line infantryman of the given side as the scene holds one: body, capsule, motor, AI, stats.</summary>
    static GameObject Soldier(string tag, Vector3 position)
    {
        // Assigned inside the build callback and returned after it, so callers get the object
        // Engine.Build produced.
        GameObject soldier = null;
        Engine.Build(() =>
        {
            soldier = new GameObject(tag) { tag = tag };
            soldier.transform.position = position;
            var body = soldier.AddComponent<Rigidbody>();
            // Only rotation is frozen, so the body can still translate, which the crewed-gun test
            // needs when it drives the enemy's velocity.
            body.constraints = RigidbodyConstraints.FreezeRotation;
            soldier.AddComponent<CapsuleCollider>();
            var motor = soldier.AddComponent<SoldierMotor>();
            var ai = soldier.AddComponent<SoldierAI>();
            soldier.AddComponent<HumanStats>();
            motor.FromSoldierAI = ai;
            motor.HumanRigidBody = body;
            motor.HumanAnimator = soldier.AddComponent<Animator>();
            motor.MainAudioSource = soldier.AddComponent<AudioSource>();
            motor.FootStepsSource = soldier.AddComponent<AudioSource>();
            motor.Sector = 1;
            ai.FromSoldierMotor = motor;
            // A tag ending in "S" gives faction 1 and any other gives 2: "SoldierS" builds the
            // player's side and "SoldierN" builds the Union. The crewing test later expects a
            // crewed gun's Faction to read 1.
            ai.Faction = tag.EndsWith("S") ? 1 : 2;
            // Detection and rammer children are parented without keeping world position, so each
            // sits at the soldier's own origin.
            ai.SoldierDetect = new GameObject("SoldierDetect");
            ai.SoldierDetect.transform.SetParent(soldier.transform, false);
            ai.RammerTool = new GameObject("RammerTool");
            ai.RammerTool.transform.SetParent(soldier.transform, false);
        });
        return soldier;
    }

    /// <summary>The player walks up to a gun, standing two units behind it: a step away from where he was, then a step inside its trigger.</summary>
    static void WalkTo(GameObject gun)
    {
        // The first spot is 7 units to the side. A frame runs there and another runs at the final
        // spot, so the gun sees the player arrive rather than appear inside.
        PlayerMotor.Instance.transform.position = gun.transform.position + new Vector3(7, 1, -2);
        Engine.Frame();
        PlayerMotor.Instance.transform.position = gun.transform.position + new Vector3(0, 1, -2);
        Engine.Frame();
    }

    /// <summary>
    /// Collects the game objects of every live component of type T, so a test can count shots or
    /// pick the newest one.
    /// </summary>
    static GameObject[] Projectiles<T>() where T : Component => Engine.FindAll<T>().Select(p => p.gameObject).ToArray();

    /// <summary>
    /// One shot from the 12-pounder follows the whole player cycle: taking the gun, choosing a
    /// round, firing, kills, reload, leaving and towing. The 42-pounder then repeats the cycle for
    /// firing and reload.
    /// </summary>
    [Fact]
    public void PlayerFiresAFieldGunAndA42Pounder()
    {
        Battlefield();
        GameObject gun = Engine.Find("FieldGun");
        var control = gun.GetComponent<CannonControl>();
        GameObject barrel = control.BarrelObject;
        // Two Union soldiers where a 0.4 s shell bursts, 71 units down the barrel: one at the burst, one 4 units off.
        Vector3 burst = barrel.transform.position + barrel.transform.forward * 71.3f;
        // The near soldier is half a unit from the burst point, inside the killing radius. The far
        // one is 4 units off, so he should be hurt but survive.
        GameObject near = Soldier("SoldierN", burst + new Vector3(0.5f, 0, 0));
        GameObject far = Soldier("SoldierN", burst + new Vector3(4f, 0, 0));

        WalkTo(gun);
        // CannonType 0 marks the field gun. The later tests expect 1 for the 42-pounder, 2 for the
        // mortar, 3 for the Gatling and 4 for the rocket battery.
        Assert.Same(gun, ArtilleryManager.Instance.ActiveCannon);
        Assert.Equal(0, ArtilleryManager.Instance.CannonType);
        Assert.True(GameMainUI.Instance.CannonUI.activeSelf);

        Engine.Call("GameMainUI", "OperateCannon");
        // Operating the gun parents the player to it, and ExitCannon later clears that parent
        // again.
        Assert.Same(gun.transform, PlayerMotor.Instance.transform.parent);
        Assert.True(control.PlayerOperating);
        Assert.Equal("Cannon 12 Pounder", GameMainUI.Instance.CannonName.text);

        // The projectile type cycles 2 -> 3 -> 4 -> 1 -> 2 with its texts and the fuse label.
        foreach (var (type, text, fuse) in new[] { (3, "Case Shot (Frag.)", true), (4, "Canister (Buckshot)", false), (1, "Shot (Solid)", false), (2, "Shell (Expl.)", true) })
        {
            Engine.Call("GameMainUI", "CannonChangeProjectile");
            Assert.Equal(type, control.ProjectileType);
            Assert.Equal(text, GameMainUI.Instance.ProjectileType.text);
            Assert.Equal(fuse, GameMainUI.Instance.ProjectileFuseTime.gameObject.activeSelf);
        }

        // A press and immediate release fires with the shortest hold, so this shell bursts at the
        // near point set up above.
        Engine.Call("GameMainUI", "FireCannonButtonDown");
        Engine.Call("GameMainUI", "FireCannonButtonUp");
        GameObject shot = Projectiles<CannonProjectile>().Single();
        // The shot spawns 3 units down the barrel's forward axis and is compared exactly, so the
        // gun must not move between the press and the spawn.
        Assert.Equal(barrel.transform.position + barrel.transform.forward * 3f, shot.transform.position);
        Assert.True(shot.GetComponent<CannonProjectile>().ShotByPlayer);
        Assert.False(GameMainUI.Instance.FireCannonButton.activeSelf);

        // After 0.6 s the shell has flown and burst at about 0.4 s. The player is credited one
        // kill in both his stats and the game total.
        Engine.Run(0.6f);
        Assert.True(near.GetComponent<SoldierMotor>().Dead);
        Assert.False(far.GetComponent<SoldierMotor>().Dead);
        Assert.InRange(far.GetComponent<HumanStats>().Health, 1f, 99f);
        Assert.Equal(1, PlayerStats.Instance.Kills);
        Assert.Equal(1, GameManager.Instance.TotalKills);

        // The reload (8 to 10 s for a 12-pounder) brings the fire button back.
        Engine.Run(7.3f);
        // By now 0.6 + 7.3 = 7.9 s have passed since the shot, under the 8 s minimum, so the gun
        // must still be loading. Another 2.7 s brings the total to 10.6 s, past the 10 s maximum.
        Assert.False(control.PlayerReloaded);
        Engine.Run(2.7f);
        Assert.True(control.PlayerReloaded);
        Assert.True(GameMainUI.Instance.FireCannonButton.activeSelf);

        // Towing: the gun follows two units ahead of the player, its wheels turning.
        Engine.Call("GameMainUI", "ExitCannon");
        Assert.Null(PlayerMotor.Instance.transform.parent);
        Assert.False(control.PlayerOperating);
        // Towing is only tried after ExitCannon, once the player is no longer parented to the gun
        // he is moving.
        Engine.Call("GameMainUI", "MoveCannon");
        Assert.True(control.FromRotatorGeneric.RotationOn);
        Engine.Frame();
        // One frame is enough for the gun to sit exactly 2 units along the player's forward.
        Assert.Equal(PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward * 2f, gun.transform.position);
        Engine.Call("GameMainUI", "MoveCannonStop");
        Assert.False(control.PlayerMoving);
        Assert.False(control.FromRotatorGeneric.RotationOn);

        // The 42-pounder: its own name, a shot, and its 10 to 12 s reload.
        GameObject heavy = Engine.Find("Gun42Pounder");
        WalkTo(heavy);
        Assert.Equal(1, ArtilleryManager.Instance.CannonType);
        Engine.Call("GameMainUI", "OperateCannon");
        Assert.Equal("Cannon 42 Pounder", GameMainUI.Instance.CannonName.text);
        Assert.Same(heavy.transform, PlayerMotor.Instance.transform.parent);
        Engine.Call("GameMainUI", "FireCannonButtonDown");
        // Holding the button for 0.5 s before release sets the fuse to 0.9 s. The test checks that
        // value on both the manager and the newest projectile.
        Engine.Run(0.5f);
        Engine.Call("GameMainUI", "FireCannonButtonUp");
        Assert.Equal(0.9f, ArtilleryManager.Instance.CannonFuseTimeSet, 2);
        Assert.Equal(0.9f, Projectiles<CannonProjectile>().Last().GetComponent<CannonProjectile>().FuseTime, 2);
        // Twelve seconds covers the longest reload of the 42-pounder.
        Engine.Run(12f);
        Assert.True(heavy.GetComponent<Gun42PounderControl>().PlayerReloaded);
        Assert.True(GameMainUI.Instance.FireCannonButton.activeSelf);
        Assert.Empty(ArtilleryErrors());
    }

    /// <summary>
    /// Runs until the gun turns to a target (Opmode 1) and a shot leaves it: the times and the target it laid on. A gun's
    /// sphere is pulsed every 420 fixed steps and it scans every 14 to 20 s, so this can take half a minute.
    /// </summary>
    static (float aimed, float fired, GameObject target, Vector3 at) AimAndFire(MonoBehaviour control, System.Func<GameObject> target, System.Action beforeFrame = null)
    {
        // -1 stands for "not yet". The loop ends on the first frame that records a shot, or after
        // 1800 frames. If nothing happens, the caller gets -1s and the range assertions fail.
        float aimed = -1, fired = -1;
        GameObject laid = null;
        Vector3 at = default;
        for (int frame = 0; frame < 1800 && fired < 0; frame++)
        {
            beforeFrame?.Invoke();
            Engine.Frame();
            // Opmode is read by reflection because the control types differ and only share the
            // field name. The target and its position are captured at the first frame of aiming,
            // before the target can move further.
            if (aimed < 0 && (int)control.GetType().GetField("Opmode").GetValue(control) == 1) { aimed = Time.time; laid = target(); at = laid.transform.position; }
            // A shot counts only after aiming, once any cannon projectile is within 10 units of
            // the gun, so a round still flying from elsewhere is not taken for this gun's shot.
            if (aimed >= 0 && Engine.FindAll<CannonProjectile>().Any(p => (p.transform.position - control.transform.position).magnitude < 10)) fired = Time.time;
        }
        return (aimed, fired, laid, at);
    }

    /// <summary>
    /// A crewed field gun must ignore a soldier outside its detection sphere, pick him up once he
    /// walks in, turn to him and fire about one second after turning.
    /// </summary>
    [Fact]
    public void CrewedGunsTargetAnEnemyWalkingIntoTheirDetectionAndFireASecondAfterAiming()
    {
        Battlefield();
        var gun = Engine.Find("FieldGun").GetComponent<CannonControl>();
        gun.CrewGunner = Soldier("SoldierS", gun.CrewPosGunner.transform.position);
        // A Union soldier walks south toward the field gun from 75 units out, outside its 60-unit detection sphere.
        GameObject enemy = Soldier("SoldierN", gun.transform.position + new Vector3(7, 1, 75));
        var body = enemy.GetComponent<Rigidbody>();
        var (aimed, fired, laid, at) = AimAndFire(gun, () => gun.FromCannonAI.TargetMain, () =>
        {
            // Set before every frame, so the soldier keeps walking 2 units a second toward the gun
            // while gravity still acts on y. Starting 75 units out, he needs roughly 6.7 s to come
            // within 62 units horizontally.
            body.velocity = new Vector3(0, body.velocity.y, -2f);
            Vector3 d = enemy.transform.position - gun.transform.position;
            // The check uses 62 rather than 60 so that frame-sized steps at the sphere's edge
            // cannot fail the test.
            if (new Vector3(d.x, 0, d.z).magnitude > 62f) Assert.DoesNotContain(enemy, gun.FromCannonAI.Targets);
        });
        Assert.Contains(enemy, gun.FromCannonAI.Targets);
        Assert.Same(enemy, laid);
        // About one second with a frame or so of slack on each side.
        Assert.InRange(fired - aimed, 0.98f, 1.06f);
        // The gun has turned to face the soldier where he stood.
        Vector3 toEnemy = at - gun.transform.position;
        // The comparison flattens the vector to the ground plane, so only the gun's heading is
        // checked, within 3 degrees.
        Assert.InRange(Vector3.Angle(gun.transform.forward, new Vector3(toEnemy.x, 0, toEnemy.z)), 0f, 3f);

        // The 42-pounder, crewed, finds a Union soldier in its long sphere (one 100 units ahead, or the first) and fires on it.
        var heavy = Engine.Find("Gun42Pounder").GetComponent<Gun42PounderControl>();
        heavy.CrewGunner = Soldier("SoldierS", heavy.CrewPosGunner.transform.position);
        GameObject second = Soldier("SoldierN", heavy.transform.position + new Vector3(0, 1, 100));
        (aimed, fired, laid, at) = AimAndFire(heavy, () => heavy.FromGun42PounderAI.TargetMain);
        // The first soldier is still alive and may still be a valid target, so either soldier is
        // accepted.
        Assert.Contains(laid, new[] { enemy, second });
        Assert.Contains(laid, heavy.FromGun42PounderAI.Targets);
        Assert.InRange(fired - aimed, 0.98f, 1.06f);
        Assert.Empty(ArtilleryErrors());
    }

    static object Field(GameObject gun, string field)
    {
        // Picks the first behaviour that declares a public CrewGunner field, which lets one helper
        // read crew fields from each kind of gun control.
        var control = gun.GetComponents<MonoBehaviour>().First(c => c.GetType().GetField("CrewGunner") != null);
        return control.GetType().GetField(field).GetValue(control);
    }

    /// <summary>Two soldiers of the player's side step up beside him; his command range (a trigger around him) registers them.</summary>
    static GameObject[] TwoSoldiersNear()
    {
        // The command collider is forced to a 4-unit trigger so the two soldiers below register.
        // Each stands about 1.8 units away, since the square root of 1.5² + 1² is about 1.80.
        var command = PlayerMotor.Instance.CommandDetectCol;
        command.isTrigger = true;
        command.radius = 4f;
        Vector3 p = PlayerMotor.Instance.transform.position;
        var crew = new[] { Soldier("SoldierS", p + new Vector3(1.5f, 0, -1)), Soldier("SoldierS", p + new Vector3(-1.5f, 0, -1)) };
        Engine.Frame();
        return crew;
    }

    /// <summary>
    /// Each kind of gun is crewed by two of the player's soldiers through its own panel and
    /// handler. The mortar and rocket battery both use SoldiersManMortar, but on different panels.
    /// </summary>
    [Fact]
    public void SoldiersManEachKindOfGun()
    {
        Battlefield();
        foreach (var (name, panel, handler) in new[] { ("FieldGun", "GameMainUI", "ManCannon"), ("Gun42Pounder", "GameMainUI", "ManCannon"), ("Mortar", "MortarUI", "SoldiersManMortar"),
                     ("RocketBattery", "RocketUI", "SoldiersManMortar"), ("GatlingGun", "GameMainUI", "ManGatlingGun") })
        {
            GameObject gun = Engine.Find(name);
            WalkTo(gun);
            Assert.Same(gun, ArtilleryManager.Instance.ActiveCannon);
            GameObject[] crew = TwoSoldiersNear();
            Assert.Equal(crew.ToHashSet(), SoldierManager.Instance.SoldiersNear.ToHashSet());
            // The order is taken from SoldiersNear, because the first near soldier becomes the
            // gunner and the second the artillerist.
            crew = SoldierManager.Instance.SoldiersNear.ToArray();

            Engine.Call(panel, handler);
            Assert.Same(crew[0], Field(gun, "CrewGunner"));
            Assert.Same(crew[1], Field(gun, "CrewArtillerist"));
            Assert.Same(Field(gun, "CrewPosGunner"), crew[0].GetComponent<SoldierAI>().CannonCrewPos);
            Assert.Same(Field(gun, "CrewPosArtillerist"), crew[1].GetComponent<SoldierAI>().CannonCrewPos);
            // Opmode 4 on the soldier's motor is the state the test expects of a manned crew. The
            // test asserts this value without interpreting it.
            Assert.True(crew.All(c => c.GetComponent<SoldierMotor>().Artillerist && c.GetComponent<SoldierMotor>().Opmode == 4));
            Assert.Equal(1, Field(gun, "Faction"));
        }
        Assert.Empty(ArtilleryErrors());
    }

    [Fact]
    public void TheScenesArtilleryPrivateTakesTheFreePostOfHisFortGun()
    {
        // This campaign branch places fort guns with scene units. Twenty seconds gives those units
        // time to take their posts.
        NewCampaign(branch: 3);
        Engine.Run(20f);
        foreach (var (army, side) in new[] { ("CSA", "South"), ("USA", "North") })
        {
            var gun = Engine.Find(army + " Fort Gun 1").GetComponent<CannonControl>();
            GameObject officer = SceneUnits("ArtilleryOfficer" + side).Single(), gunner = SceneUnits("ArtilleryPrivate" + side).Single();
            // Compared as sets, so either the officer or the private may hold either post, as long
            // as both posts are filled by those two.
            Assert.Equal(new[] { officer, gunner }.ToHashSet(), new[] { gun.CrewArtillerist, gun.CrewGunner }.ToHashSet());
        }
        Assert.Empty(ArtilleryErrors());
    }

    /// <summary>
    /// Manning an enemy gun must fail while a Union gunner is on it and succeed once he is gone,
    /// capturing the gun and awarding experience.
    /// </summary>
    [Fact]
    public void AnEnemyGunIsTakenOnlyWhenNobodyCrewsIt()
    {
        Battlefield();
        var enemyGun = Engine.Find("RocketBattery").GetComponent<RocketControl>();
        enemyGun.Faction = 2;
        enemyGun.CrewGunner = Soldier("SoldierN", enemyGun.CrewPosGunner.transform.position);
        WalkTo(enemyGun.gameObject);
        TwoSoldiersNear();
        var skills = SkillManager.Instance;
        // The three standing skills are summed because the capture is expected to raise exactly
        // one of them by a point, and which one is not fixed.
        float xp = skills.Xp, standing = skills.Leadership + skills.Patriotism + skills.Reputation;
        // This attempt is made while the Union gunner is still posted, so the faction, the empty
        // artillerist post and unchanged Xp show nothing was taken.
        Engine.Call("RocketUI", "SoldiersManMortar");
        Assert.Equal(2, enemyGun.Faction);
        Assert.Null(enemyGun.CrewArtillerist);
        Assert.Equal(xp, SkillManager.Instance.Xp);

        // Its Union gunner falls: the gun is captured, crewed and counts 40 Xp.
        Object.Destroy(enemyGun.CrewGunner);
        // A frame lets the destroyed gunner actually leave the scene before the capture is tried.
        Engine.Frame();
        Engine.Call("GameMainUI", "ManRocket");
        Assert.Equal(1, enemyGun.Faction);
        Assert.Contains(enemyGun.CrewGunner, SoldierManager.Instance.SoldiersNear);
        Assert.Contains(enemyGun.CrewArtillerist, SoldierManager.Instance.SoldiersNear);
        Assert.Equal(xp + 40, SkillManager.Instance.Xp);
        Assert.Equal(standing + 1, skills.Leadership + skills.Patriotism + skills.Reputation); // a point of one of them
        Assert.Empty(ArtilleryErrors());
    }

    [Fact]
    public void PlayerFiresTheMortarAndItsCrewShellsAnEnemyStronghold()
    {
        // The mortar is fired by the player, then crewed and left to pick a Union stronghold, and
        // its shell is followed to the drop point.
        Battlefield();
        GameObject mortar = Engine.Find("Mortar");
        var control = mortar.GetComponent<MortarControl>();
        // With the field gun wheeled beside it, the gun he reached first stays his: the mortar's panel does not open, and none stays open when he goes.
        GameObject gun = Engine.Find("FieldGun");
        Vector3 park = gun.transform.position;
        // The field gun is moved 5 units from the mortar, so a spot 2.5 units off the mortar is
        // near both guns, to test which one claims the player.
        gun.transform.position = mortar.transform.position + new Vector3(5, 0, 0);
        WalkTo(gun);
        PlayerMotor.Instance.transform.position = mortar.transform.position + new Vector3(2.5f, 1, 0);
        Engine.Frame();
        Assert.Same(gun, ArtilleryManager.Instance.ActiveCannon);
        Assert.True(GameMainUI.Instance.CannonUI.activeSelf);
        Assert.False(GameMainUI.Instance.MortarUI.activeSelf);
        // Standing 30 units south of the mortar is outside both guns' reach. The active gun must
        // clear and no panel may stay open.
        PlayerMotor.Instance.transform.position = mortar.transform.position + new Vector3(0, 1, -30);
        Engine.Frame();
        Assert.Null(ArtilleryManager.Instance.ActiveCannon);
        Assert.False(GameMainUI.Instance.CannonUI.activeSelf || GameMainUI.Instance.MortarUI.activeSelf);
        // The field gun is put back so it does not sit beside the mortar during the rest of the
        // test.
        gun.transform.position = park;

        WalkTo(mortar);
        Assert.Equal(2, ArtilleryManager.Instance.CannonType);
        Assert.True(GameMainUI.Instance.MortarUI.activeSelf);

        Engine.Call("GameMainUI", "OperateMortar");
        Assert.Same(mortar.transform, PlayerMotor.Instance.transform.parent);
        Assert.True(control.PlayerOperating);
        Assert.Same(control, MortarUI.Instance.RefMortarControl);
        // A second on each axis: 10 degrees more elevation and 10 degrees to the right.
        Engine.SetAxis("Vertical", 1);
        Engine.SetAxis("Horizontal", 1);
        Engine.Run(1f);
        Engine.SetAxis("Vertical", 0);
        Engine.SetAxis("Horizontal", 0);
        // An extra frame after the axes return to zero lets the panel texts update. Elevation
        // rises from 40 to 50 and direction from 0 to 10.
        Engine.Frame();
        Assert.Equal("Elevation: 50", MortarUI.Instance.Elevation.text);
        Assert.Equal("Direction : 10", MortarUI.Instance.Direction.text);

        Engine.Call("GameMainUI", "FireMortar");
        var shell = Engine.FindAll<MortarProjectile>().Single();
        Assert.Equal(control.Barrel.transform.position + control.Barrel.transform.forward * 1.25f, shell.transform.position);
        Assert.True(shell.ShotByPlayer);
        Assert.False(GameMainUI.Instance.FireMortarButton.activeSelf);
        // The fire button returns within 8.1 s.
        Engine.Run(8.1f);
        Assert.True(GameMainUI.Instance.FireMortarButton.activeSelf);
        Engine.Call("GameMainUI", "ExitMortar");
        Assert.Null(PlayerMotor.Instance.transform.parent);
        Assert.False(control.PlayerOperating);

        // Crewed, the mortar picks one of the sector's Union strongholds within 500 units and shells it.
        control.CrewGunner = Soldier("SoldierS", control.CrewPosGunner.transform.position);
        MortarProjectile round = null;
        // Waits up to 700 frames for the first mortar round not shot by the player, which must be
        // the crew's.
        for (int frame = 0; frame < 700 && round == null; frame++)
        {
            Engine.Frame();
            round = Engine.FindAll<MortarProjectile>().FirstOrDefault(p => !p.ShotByPlayer);
        }
        Assert.NotNull(round);
        GameObject fort = control.RefMortarAI.TargetMain;
        Assert.Contains(fort, StrongholdManager.Instance.UnionStrongholdsSector1);
        Assert.InRange((fort.transform.position - mortar.transform.position).magnitude, 1f, 500f);
        Assert.True(round.TargetPosSet);
        Assert.Equal(fort.transform.position, round.TargetPos);
        // Out of sight it is parked, then drops 100 units above a point within 50 of the fort, 0.04 s a unit of range plus 8 s after the shot.
        Vector3 from = round.transform.position;
        // The run time is the shell's distance to the fort times 0.04 s, plus 8.1 s. For a range
        // of 250 units this is 10 + 8.1 = 18.1 s.
        Engine.Run(new Vector3(from.x - fort.transform.position.x, -fort.transform.position.y, from.z - fort.transform.position.z).magnitude * 0.04f + 8.1f);
        // The shell is expected 95 to 100 units above the fort, within 50 units of it on each
        // ground axis.
        Assert.InRange(round.transform.position.y, fort.transform.position.y + 95, fort.transform.position.y + 100);
        Assert.InRange(round.transform.position.x, fort.transform.position.x - 50, fort.transform.position.x + 50);
        Assert.InRange(round.transform.position.z, fort.transform.position.z - 50, fort.transform.position.z + 50);
        Assert.Empty(ArtilleryErrors());
    }

    /// <summary>
    /// The rocket battery is fired by the player and reloaded, then crewed and left to fire at a
    /// nearby Union soldier.
    /// </summary>
    [Fact]
    public void PlayerFiresTheRocketBatteryAndItsCrewFiresAtAnEnemy()
    {
        Battlefield();
        GameObject battery = Engine.Find("RocketBattery");
        var control = battery.GetComponent<RocketControl>();
        WalkTo(battery);
        Assert.Equal(4, ArtilleryManager.Instance.CannonType);
        Assert.True(GameMainUI.Instance.RocketUI.activeSelf);

        Engine.Call("GameMainUI", "OperateRocket");
        Assert.Same(battery.transform, PlayerMotor.Instance.transform.parent);
        Assert.True(control.PlayerOperating);
        Assert.Same(control, RocketUI.Instance.RefRocketControl);
        Assert.True(RocketUI.Instance.CSATypeText.activeSelf);
        Assert.False(RocketUI.Instance.UnionTypeText.activeSelf);
        // A frame lets the rocket panel fill its direction text, which starts at 0.
        Engine.Frame();
        Assert.Equal("Direction : 0", RocketUI.Instance.Direction.text);

        Engine.Call("GameMainUI", "FireRocket");
        var rocket = Engine.FindAll<RocketProjectile>().Single();
        // The rocket leaves from the loaded rocket's place, and that loaded rocket is hidden until
        // the reload shows it again.
        Assert.Equal(control.RocketPassive.transform.position, rocket.transform.position);
        Assert.True(rocket.ShotByPlayer);
        Assert.Equal(12f, rocket.FuseTime);
        Assert.False(control.RocketPassive.activeSelf);
        Assert.False(GameMainUI.Instance.FireRocketButton.activeSelf);
        Engine.Run(1f);
        // After one second the rocket is more than 20 units north of the battery.
        Assert.True(rocket.transform.position.z > battery.transform.position.z + 20);
        // A total of 4.1 s after firing, both the button and the loaded rocket are back.
        Engine.Run(3.1f);
        Assert.True(GameMainUI.Instance.FireRocketButton.activeSelf);
        Assert.True(control.RocketPassive.activeSelf);
        Engine.Call("GameMainUI", "ExitRocket");
        Assert.Null(PlayerMotor.Instance.transform.parent);
        Assert.False(control.PlayerOperating);

        // Crewed, the battery fires at a Union soldier inside its detection sphere.
        control.CrewGunner = Soldier("SoldierS", control.CrewPosGunner.transform.position);
        GameObject enemy = Soldier("SoldierN", battery.transform.position + new Vector3(0, 1, 40));
        RocketProjectile aiRocket = null;
        // Waits up to 1000 frames for a rocket not shot by the player, then checks that it came
        // from targeting the soldier 40 units north.
        for (int frame = 0; frame < 1000 && aiRocket == null; frame++)
        {
            Engine.Frame();
            aiRocket = Engine.FindAll<RocketProjectile>().FirstOrDefault(p => !p.ShotByPlayer);
        }
        Assert.NotNull(aiRocket);
        Assert.Contains(enemy, control.FromRocketAI.Targets);
        Assert.Same(enemy, control.FromRocketAI.TargetMain);
        Assert.Empty(ArtilleryErrors());
    }

    /// <summary>
    /// The Gatling gun is cranked while held, fired once from the manager, left and towed.
    /// </summary>
    [Fact]
    public void PlayerFiresTheGatlingGunAndTowsIt()
    {
        Battlefield();
        GameObject gatling = Engine.Find("GatlingGun");
        var control = gatling.GetComponent<GatlingGunControl>();
        // A Union soldier stands 50 units north, inside the gun's detection sphere.
        GameObject enemy = Soldier("SoldierN", gatling.transform.position + new Vector3(0, 1, 50));
        WalkTo(gatling);
        Assert.Contains(enemy, control.RefGatlingGunAI.Targets);
        Assert.Equal(3, ArtilleryManager.Instance.CannonType);
        Assert.True(GameMainUI.Instance.GatlingGunUI.activeSelf);

        Engine.Call("GameMainUI", "UseGatlingGun");
        Assert.True(control.PlayerOperating);
        Assert.Same(control.BarrelObject.transform, PlayerMotor.Instance.transform.parent);
        // The player is parented to the barrel rather than to the gun's root, at this exact local
        // offset.
        Assert.Equal(new Vector3(0, -1.4f, -1.5f), PlayerMotor.Instance.transform.localPosition);

        // Held down, the crank fires a round every quarter second, spinning the barrels; let go, it stops.
        Engine.Call("GameMainUI", "GatlingFireButtonDown");
        Assert.True(control.RefRotatorGenericBarrels.RotationOn && control.SmokeParticles.activeSelf && control.FireParticles.activeSelf);
        // This keeps the audio source's list of played clips. Counting shots later reads the same
        // list as it grows.
        var shots = control.RefGatlingGunAI.GatlingAudioSource.Played;
        Engine.Run(0.3f);
        var round = Engine.FindAll<MusketProjectile>().Single();
        Assert.Equal(17, round.gameObject.layer);
        Assert.True(round.ProjectileRigidbody.velocity.z > 100);
        Engine.Run(0.8f);
        Engine.Call("GameMainUI", "GatlingFireButtonUp");
        // Held for 0.3 + 0.8 = 1.1 s, one round every quarter second gives 4 firing clips.
        Assert.Equal(4, shots.Count(c => c == SoundClips.Instance.MusketSpringfieldFire));
        Assert.False(control.RefRotatorGenericBarrels.RotationOn || control.SmokeParticles.activeSelf);
        Engine.Run(0.5f);
        // Half a second after release the count is unchanged, so firing stopped when the button
        // came up.
        Assert.Equal(4, shots.Count(c => c == SoundClips.Instance.MusketSpringfieldFire));
        // A single round from the manager's fire button.
        Engine.Call("ArtilleryManager", "FireGatlingGun");
        // The count rises from 4 to 6 for the single round fired through ArtilleryManager.
        Assert.Equal(6, shots.Count(c => c == SoundClips.Instance.MusketSpringfieldFire));

        Engine.Call("GameMainUI", "ExitGatlingGun");
        Assert.Null(PlayerMotor.Instance.transform.parent);
        Assert.False(control.PlayerOperating);
        Engine.Call("GameMainUI", "MoveGatlingGun");
        Engine.Frame();
        // As with the field gun, one frame brings the Gatling 2 units along the player's forward.
        Assert.Equal(PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward * 2f, gatling.transform.position);
        Assert.Empty(ArtilleryErrors());
    }

    /// <summary>The player stands at a spot, facing north unless told otherwise.</summary>
    static void StandAt(Vector3 position, float heading = 0)
    {
        PlayerMotor.Instance.transform.position = position;
        PlayerMotor.Instance.transform.rotation = Quaternion.Euler(0, heading, 0);
        Engine.Frame();
        // The heading is set again after the frame, so whatever the frame did to the rotation, the
        // caller continues from the requested heading.
        PlayerMotor.Instance.transform.rotation = Quaternion.Euler(0, heading, 0);
    }

    /// <summary>
    /// An officer's barrage and a marked target are called from one spot, then the test checks
    /// where and when each lands.
    /// </summary>
    [Fact]
    public void BarrageAndMarkedTargetFallWhereAsked()
    {
        Battlefield();
        var heavy = Engine.Find("Gun42Pounder").GetComponent<Gun42PounderControl>();
        heavy.CrewGunner = Soldier("SoldierS", heavy.CrewPosGunner.transform.position);
        // The player looks west over the open ground south of the start, a Union soldier 50 units ahead.
        Vector3 spot = heavy.transform.position + new Vector3(5, 1, -3);
        GameObject enemy = Soldier("SoldierN", spot + new Vector3(-50, 0, 0));
        // A heading of -90 turns the player to face west, so his forward matches Vector3.left,
        // which the barrage target is computed from.
        StandAt(spot, -90);

        // The officer's barrage: 125 units ahead, after 15 s.
        Engine.Call("GameMainUI", "RequestMorterBarrage");
        Vector3 target = ArtilleryManager.Instance.PositionToBeBombarded;
        // The barrage point is 125 units west of the player, within a hundredth of a unit.
        Assert.InRange((PlayerMotor.Instance.transform.position + Vector3.left * 125 - target).magnitude, 0f, 0.01f);
        Assert.False(GameMainUI.Instance.OfficerBarrageButton.activeSelf);
        Assert.True(ArtilleryManager.Instance.BarrageMarker.activeSelf);
        // The player marks the soldier he looks at for the heavy guns.
        Engine.Call("GameMainUI", "MarkTarget");
        Assert.True(ArtilleryManager.Instance.MarkPosActive);
        Vector3 mark = ArtilleryManager.Instance.MarkPos;
        Assert.InRange((mark - enemy.transform.position).magnitude, 0f, 1f);

        var impacts = new System.Collections.Generic.List<GameObject>();
        float fired = -1, aimed = -1;
        for (int frame = 0; frame < 1100; frame++)
        {
            Engine.Frame();
            // Only impact objects named as artillery shell impacts are added, each once, so the
            // list grows by new impacts only.
            impacts.AddRange(Engine.FindAll<CannonShellDmgCol>().Select(d => d.gameObject).Where(d => d.name.StartsWith("ArtilleryShellImpact") && !impacts.Contains(d)));
            // No impact may exist before 15 s of game time.
            if (Time.time < 15f) Assert.Empty(impacts);
            if (aimed < 0 && heavy.Opmode == 1) aimed = Time.time;
            if (fired < 0 && Engine.FindAll<CannonProjectile>().Any(p => (p.transform.position - heavy.transform.position).magnitude < 10)) fired = Time.time;
        }
        Assert.False(ArtilleryManager.Instance.BarrageMarker.activeSelf);
        Assert.NotEmpty(impacts);
        // Each impact must fall within 50 units of the barrage point on both ground axes.
        Assert.All(impacts, i => Assert.True(Mathf.Abs(i.transform.position.x - target.x) <= 50 && Mathf.Abs(i.transform.position.z - target.z) <= 50));
        // The crewed 42-pounder has laid on the mark and fired a second later.
        Assert.Same(heavy.FromGun42PounderAI.TargetMarkPos, heavy.FromGun42PounderAI.TargetMain);
        // The gun's mark object must sit exactly on the position the player marked.
        Assert.Equal(mark, heavy.FromGun42PounderAI.TargetMarkPos.transform.position);
        Assert.InRange(fired - aimed, 0.98f, 1.06f);
        Assert.Empty(ArtilleryErrors());
    }

    /// <summary>
    /// Leaving the battlefield starts a countdown: returning within 10 s stops it, while staying
    /// out brings a warning, a shell and death.
    /// </summary>
    [Fact]
    public void LeavingTheBattlefieldWarnsThenShellsThePlayerUnlessHeReturns()
    {
        Battlefield();
        var zone = Engine.Find("OutOfBounds");
        Vector3 inside = zone.transform.position + new Vector3(0, 1, 0), back = Engine.Find("FieldGun").transform.position + new Vector3(5, 1, -3);
        // The player starts beside the field gun with two soldiers, so the test can see the crew
        // released once the shelling begins.
        StandAt(back);
        TwoSoldiersNear();

        // Out and back within 10 s: nothing falls.
        StandAt(inside);
        Assert.Equal("Return to the battlefield!", QuickTextUI.Instance.QuickHeadlineTextDisplay.text);
        Engine.Run(5f);
        StandAt(back);
        // He was out for 5 s and back for 7 s, 12 s in all. No shell falls and the two soldiers
        // are still with him, so the return stopped the countdown.
        Engine.Run(7f);
        Assert.NotEqual("Enemy artillery incoming!", QuickTextUI.Instance.QuickTextDisplay.text);
        Assert.Empty(Engine.FindAll<MortarProjectile>());
        Assert.Equal(2, SoldierManager.Instance.SoldiersNear.Count);

        // Out and staying: after 10 s the warning, a shell 5 above him a second later, and he falls at 13 s.
        StandAt(inside);
        Assert.Equal("Return to the battlefield!", QuickTextUI.Instance.QuickHeadlineTextDisplay.text);
        Engine.Run(10f);
        Assert.Equal("Enemy artillery incoming!", QuickTextUI.Instance.QuickTextDisplay.text);
        // When the shelling is announced, the soldiers near the player are released.
        Assert.Empty(SoldierManager.Instance.SoldiersNear);
        Assert.True(PlayerStats.Instance.Health > 0);
        Engine.Run(1f);
        var shell = Engine.FindAll<MortarProjectile>().Single();
        // One second after the warning the shell sits within half a unit of a point 5 units above
        // the player.
        Assert.InRange((shell.transform.position - (PlayerMotor.Instance.transform.position + Vector3.up * 5)).magnitude, 0f, 0.5f);
        Engine.Run(2f);
        // At 13 s after leaving, the player's health has reached zero.
        Assert.True(PlayerStats.Instance.Health <= 0);
        Assert.Empty(ArtilleryErrors());
    }

    /// <summary>
    /// At the artillery range, one player shot must be counted exactly once. The shooting range
    /// then shows its own count.
    /// </summary>
    [Fact]
    public void BootCampRangesCountTheTargetsHit()
    {
        Battlefield();
        GameObject gun = Engine.Find("RangeGun");
        var range = Engine.FindAll<ArtilleryRangeControl>().Single();
        WalkTo(gun);
        Assert.True(range.PlayerNear);
        Assert.True(GameMainUI.Instance.ArtilleryRangeUI.activeSelf);
        Assert.True(range.TargetDummyMarker.activeSelf);
        // A short run of 0.3 s lets the panel fill its count text.
        Engine.Run(0.3f);
        Assert.Equal("Targets Hit: 0/ 4", GameMainUI.Instance.ArtilleryTargetsHit.text);

        // A shell with the shortest fuse bursts beside the first target, 73 units down the range.
        Engine.Call("GameMainUI", "OperateCannon");
        Engine.Call("GameMainUI", "FireCannonButtonDown");
        Engine.Call("GameMainUI", "FireCannonButtonUp");
        Engine.Run(0.8f);
        // The shell is fired with the quickest press, like the first test, and after 0.8 s one
        // target is counted and its particle system has played once.
        Assert.Equal(1, BootCampManager.Instance.ArtilleryRangeTargetsHit);
        Assert.Equal(1, range.TargetDummies[0].GetComponentInChildren<ParticleSystem>().Plays);
        Assert.Equal("Targets Hit: 1/ 4", GameMainUI.Instance.ArtilleryTargetsHit.text);
        // The burst shell, kinematic now, rests inside the target: no collision of its own, the hit counts once.
        Engine.Objects.First(o => o.name == "CannonShot(Clone)").transform.position = range.TargetDummies[0].transform.position;
        Engine.Run(0.1f);
        Assert.Equal(1, BootCampManager.Instance.ArtilleryRangeTargetsHit);
        Engine.Call("GameMainUI", "ExitCannon");
        // Standing 20 units south of the range gun takes the player out of the range, which clears
        // its flag, panel and marker.
        StandAt(gun.transform.position + new Vector3(0, 1, -20));
        Assert.False(range.PlayerNear);
        Assert.False(GameMainUI.Instance.ArtilleryRangeUI.activeSelf);
        Assert.False(range.TargetDummyMarker.activeSelf);

        // The shooting range shows its own count while the player is there.
        var shooting = Engine.FindAll<ShootingRangeControl>().Single();
        StandAt(shooting.transform.position + Vector3.up);
        // The same short run fills the shooting range's text.
        Engine.Run(0.3f);
        Assert.True(GameMainUI.Instance.ShootingRangeUI.activeSelf);
        Assert.True(shooting.TargetDummyMarker.activeSelf);
        Assert.Equal("Targets Hit: 0/ 4", GameMainUI.Instance.TargetsHit.text);
        Assert.Empty(ArtilleryErrors());
    }
}
