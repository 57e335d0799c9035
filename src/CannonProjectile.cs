/*
 * Drives one fired cannon projectile from launch to cleanup. Start records the launch point, plays
 * the incoming sound and queues destruction after 15 s. Update adds to FlightTime, burns down the
 * fuse of shells and case shot, and catches the first drop below y = 0 as water entry.
 * OnCollisionEnter applies damage by the tag of what was hit and may call ExplodeShell.
 * ExplodeShell spawns a damage trigger for shell or case shot, starts the blast effects, and hides
 * and freezes the projectile. Timed Invoke calls then remove each spawned effect and, last, the
 * projectile itself.
 */
using UnityEngine;

public class CannonProjectile : MonoBehaviour
{
    private float StartHeight;
    public GameObject CannonWhichFired;
    public bool ShotByPlayer;
    /// <summary>
    /// When true, hitting terrain above water explodes the projectile whatever
    /// ProjectilesExplodeOnImpact holds.
    /// </summary>
    public bool ShotByShip;
    /// <summary>
    /// Read only on terrain hits, and only when ShotByShip is false.
    /// </summary>
    public bool ProjectilesExplodeOnImpact;
    public GameObject ExplosionParticleSystem;
    public GameObject ExplosionSmokeLingerParticleSystem;
    public GameObject ExplosionFireParticleSystem;
    public GameObject WaterSplashPrefab;
    /// <summary>
    /// Spawned effect objects are kept in these fields so the delayed Destroy calls can find them;
    /// each new spawn replaces the reference.
    /// </summary>
    private GameObject ExplosionParticles;
    private GameObject ExplosionSmokeLingerParticles;
    private GameObject WaterSplashParticles;
    public GameObject ExplosionShellDmgColPrefab;
    public GameObject ExplosionCaseShotDmgColPrefab;
    private GameObject ExplosionDmgCol;
    /// <summary>
    /// ExplodeShell copies this onto the spawned damage trigger; in CannonShellDmgCol it selects
    /// the larger blast damage.
    /// </summary>
    public bool Gun42PounderType;

    public int ProjectileType; //0 = Solid, 2 = Shell, 3 = Case Shot

    /// <summary>
    /// Seconds since Start, summed in Update. Vessel and engine hits use it to ignore the first 0.2
    /// s and to decide on impact detonation.
    /// </summary>
    public float FlightTime;
    /// <summary>
    /// Seconds left before a shell or case shot bursts in the air; Update counts it down only while
    /// ProjectileType is 2 or 3.
    /// </summary>
    public float FuseTime;

    private Vector3 startposition;
    private Vector3 Endpos;
    /// <summary>
    /// Set once, when the projectile first goes below y = 0. It blocks further splashes and drag
    /// increases and keeps terrain hits from exploding it.
    /// </summary>
    private bool UnderWater;

    public Rigidbody ProjectileRigidbody;
    public AudioSource ShellExplosionAudioSource;
    public AudioSource ShellIncomingAudioSource;

    /// <summary>
    /// Called by Unity on each physical contact. The hit object's tag picks one branch, and
    /// contacts with any other tag change nothing.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        Endpos = transform.position;

        if (col.gameObject.tag == "SoldierS") //if collide with confederate infantry or riders
        {
            // Any contact kills the soldier outright, whoever fired. Only player shots count
            // toward stats: as enemy kills when the player is Union, as friendly kills otherwise.
            col.gameObject.GetComponent<SoldierMotor>().SoldierDeath();
            if (ShotByPlayer)//only if shot by player, display message
            {
                QuickTextUI.Instance.SetText("Confederate Soldier Killed!");
                if (GameManager.Instance.UnionFaction)
                {
                    PlayerStats.Instance.Kills += 1;
                    PlayerStats.Instance.KillStreak += 1;
                    GameManager.Instance.TotalKills += 1;
                }
                else
                {
                    PlayerStats.Instance.FriendlyKills += 1;
                    GameManager.Instance.TotalFriendlyKills += 1;
                }
            }
        }
        else if (col.gameObject.tag == "SoldierN") //if collide with union infantry or riders
        {
            // Mirror of the branch above, so a Union player killing a Union soldier gets a
            // friendly kill.
            col.gameObject.GetComponent<SoldierMotor>().SoldierDeath();
            if (ShotByPlayer)//only if shot by player, display message
            {
                QuickTextUI.Instance.SetText("Union Soldier Killed!");
                if (!GameManager.Instance.UnionFaction)
                {
                    PlayerStats.Instance.Kills += 1;
                    PlayerStats.Instance.KillStreak += 1;
                    GameManager.Instance.TotalKills += 1;
                }
                else
                {
                    PlayerStats.Instance.FriendlyKills += 1;
                    GameManager.Instance.TotalFriendlyKills += 1;
                }
            }
        }
        else if (col.gameObject.tag == "Player")
        {
            // A direct hit costs a flat 100 health with no speed or type factor; the wounded or
            // death sound is chosen from the health left after it.
            PlayerStats.Instance.Health -= 100;
            PlayerStats.Instance.HealthUpdate();

            if (PlayerStats.Instance.Health > 0)
            {
                SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.PlayerWoundedSounds[Random.Range(0, SoundClips.Instance.PlayerWoundedSounds.Count)], 1f, 1f);
            }
            else
            {
                SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.PlayerDeathSounds[Random.Range(0, SoundClips.Instance.PlayerDeathSounds.Count)], 1f, 1f);
            }
        }
        else if (col.gameObject.tag == "Ironclad")
        {
            // Contacts in the first 0.2 s of flight do nothing. Damage grows with the square of
            // speed: at 200 units/s, sqrMagnitude is 40000, and times 0.0001 that gives 4 HP.
            if (FlightTime >= 0.2f)
            {
                col.gameObject.GetComponent<IroncladControl>().HP -= Mathf.RoundToInt(ProjectileRigidbody.velocity.sqrMagnitude * 0.0001f);
                if (ShotByPlayer)
                {
                    col.gameObject.GetComponent<IroncladControl>().HitByPlayer = true;
                }
                else
                {
                    col.gameObject.GetComponent<IroncladControl>().HitByPlayer = false;
                }
                col.gameObject.GetComponent<IroncladControl>().UpdateHP();
                // Random.Range(2f, 3f) draws a new threshold on each hit. A hit before 2 s of
                // flight always adds the bonus and explodes, one after 3 s never does, and one in
                // between does by chance. ExplodeShell runs for solid shot too, but with
                // ProjectileType 0 it spawns only the effects and no damage trigger.
                if (FlightTime < Random.Range(2f, 3f))
                {
                    //extra damage if the shell doesn't explode in the air and detonates upon impact
                    col.gameObject.GetComponent<IroncladControl>().HP -= Random.Range(1f, 2f);
                    col.gameObject.GetComponent<IroncladControl>().UpdateHP();
                    ExplodeShell();
                }
            }
        }
        else if (col.gameObject.tag == "Steamer")
        {
            if (FlightTime >= 0.2f)
            {
                // Same rule as the ironclad branch at twice the speed factor, so 200 units/s gives
                // 8 HP. The damage still goes through IroncladControl.
                col.gameObject.GetComponent<IroncladControl>().HP -= Mathf.RoundToInt(ProjectileRigidbody.velocity.sqrMagnitude * 0.0002f);
                if (ShotByPlayer)
                {
                    col.gameObject.GetComponent<IroncladControl>().HitByPlayer = true;
                }
                else
                {
                    col.gameObject.GetComponent<IroncladControl>().HitByPlayer = false;
                }
                col.gameObject.GetComponent<IroncladControl>().UpdateHP();
                if (FlightTime < Random.Range(2f, 3f))
                {
                    //extra damage if the shell doesn't explode in the air and detonates upon impact
                    col.gameObject.GetComponent<IroncladControl>().HP -= Random.Range(1f, 6f);
                    col.gameObject.GetComponent<IroncladControl>().UpdateHP();
                    ExplodeShell();
                }
            }
        }
        else if (col.gameObject.tag == "MortarBarge")
        {
            if (FlightTime >= 0.2f)
            {
                // Same threshold and speed factor as the ironclad branch; only the impact bonus
                // range (1 to 4) differs.
                col.gameObject.GetComponent<IroncladControl>().HP -= Mathf.RoundToInt(ProjectileRigidbody.velocity.sqrMagnitude * 0.0001f);
                if (ShotByPlayer)
                {
                    col.gameObject.GetComponent<IroncladControl>().HitByPlayer = true;
                }
                else
                {
                    col.gameObject.GetComponent<IroncladControl>().HitByPlayer = false;
                }
                col.gameObject.GetComponent<IroncladControl>().UpdateHP();
                if (FlightTime < Random.Range(2f, 3f))
                {
                    //extra damage if the shell doesn't explode in the air and detonates upon impact
                    col.gameObject.GetComponent<IroncladControl>().HP -= Random.Range(1f, 4f);
                    col.gameObject.GetComponent<IroncladControl>().UpdateHP();
                    ExplodeShell();
                }
            }
        }
        else if (col.gameObject.tag == "TrainEngine")
        {
            if (FlightTime >= 0.2f)
            {
                // Engines take a flat 10 HP per hit instead of a speed-based amount, plus 5 to 15
                // more on impact detonation.
                col.gameObject.GetComponent<TrainEngine>().HP -= 10f;
                if (ShotByPlayer)
                {
                    col.gameObject.GetComponent<TrainEngine>().HitByPlayer = true;
                }
                else
                {
                    col.gameObject.GetComponent<TrainEngine>().HitByPlayer = false;
                }
                col.gameObject.GetComponent<TrainEngine>().UpdateHP();
                if (FlightTime < Random.Range(2f, 3f))
                {
                    //extra damage if the shell doesn't explode in the air and detonates upon impact
                    col.gameObject.GetComponent<TrainEngine>().HP -= Random.Range(5f, 15f);
                    col.gameObject.GetComponent<TrainEngine>().UpdateHP();
                    ExplodeShell();
                }
            }
        }
        else if (col.gameObject.tag == "TargetDummy") //For wooden cannon target for boot camp
        {
            // Every hit plays the target's child particle effect; only player shots advance the
            // boot camp count.
            col.gameObject.GetComponentInChildren<ParticleSystem>().Play();
            if (ShotByPlayer)
            {
                QuickTextUI.Instance.SetText("Target Hit");
                BootCampManager.Instance.ArtilleryRangeTargetsHit++;
                BootCampManager.Instance.CheckBootCampProgress();
            }
        }
        else if (col.gameObject.tag == "Terrain")
        {
            // Ship shots burst on land, and other shots do so only when ProjectilesExplodeOnImpact
            // is set. Once UnderWater is set neither bursts, so terrain struck below y = 0 never
            // triggers a burst.
            if (ShotByShip)
            {
                if (!UnderWater)
                {
                    ExplodeShell();
                }
            }
            else if (ProjectilesExplodeOnImpact)
            {
                if (!UnderWater)
                {
                    ExplodeShell();
                }
            }
        }
    }

    /// <summary>
    /// Bursts at the current position. Only ProjectileType 2 and 3 spawn a damage trigger. Setting
    /// the type to 0 afterwards stops Update's fuse countdown, so the fuse cannot fire a second
    /// burst. The trigger lives 1 s, the flash 2 s and the lingering smoke 6 s.
    /// </summary>
    void ExplodeShell()
    {
        ShellExplosionAudioSource.PlayOneShot(SoundClips.Instance.CannonShellExplosion);

        if (ProjectileType == 2) //shell type
        {
            ExplosionDmgCol = Instantiate(ExplosionShellDmgColPrefab, transform.position, Quaternion.Euler(0, 0, 0));
            if (Gun42PounderType)
            {
                ExplosionDmgCol.GetComponent<CannonShellDmgCol>().Gun42PounderType = true;
            }
            if (ShotByPlayer)
            {
                ExplosionDmgCol.GetComponent<CannonShellDmgCol>().ShotByPlayer = true;
            }
        }
        else if (ProjectileType == 3) //case shot type
        {
            ExplosionDmgCol = Instantiate(ExplosionCaseShotDmgColPrefab, transform.position, Quaternion.Euler(0, 0, 0));
            if (Gun42PounderType)
            {
                ExplosionDmgCol.GetComponent<CannonCaseShotDmgCol>().Gun42PounderType = true;
            }
            if (ShotByPlayer)
            {
                ExplosionDmgCol.GetComponent<CannonCaseShotDmgCol>().ShotByPlayer = true;
            }
        }
        ProjectileType = 0;
        Invoke("DestroyExplosionDmgCol", 1f);

        ExplosionParticles = Instantiate(ExplosionParticleSystem, transform.position, Quaternion.Euler(0, 0, 0));
        Invoke("DestroyExplosionParticle", 2f);

        ExplosionSmokeLingerParticles = Instantiate(ExplosionSmokeLingerParticleSystem, transform.position, Quaternion.Euler(-90, 0, 0));
        Invoke("DestroyExplosionSmokeLingerParticles", 6f);
        // The fire effect is an existing object, switched on here and switched off again by
        // DestroyExplosionDmgCol after 1 s.
        ExplosionFireParticleSystem.SetActive(true);

        // The projectile is hidden and made kinematic rather than destroyed, so it stops moving
        // while the Invoke calls pending on this component still run.
        GetComponent<MeshRenderer>().enabled = false;
        GetComponent<Rigidbody>().isKinematic = true;
        // Some projectiles have no TrailRenderer, hence the null check.
        if (GetComponent<TrailRenderer>() != null)
        {
            GetComponent<TrailRenderer>().enabled = false;
        }
    }

    void DestroyExplosionParticle()
    {
        Destroy(ExplosionParticles);
    }

    void DestroyExplosionSmokeLingerParticles()
    {
        Destroy(ExplosionSmokeLingerParticles);
    }

    void DestroyExplosionDmgCol()
    {
        Destroy(ExplosionDmgCol);
        ExplosionFireParticleSystem.SetActive(false);
    }

    void SelfDestruct()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Spawns the splash at the water entry point; Update calls this once, when UnderWater is first
    /// set.
    /// </summary>
    void WaterSplash()
    {
        if (WaterSplashPrefab != null)
        {
            WaterSplashParticles = Instantiate(WaterSplashPrefab, transform.position, Quaternion.Euler(-90f, 0, 0));
            Invoke("WaterSplashDestroy", 4f);
        }
    }

    /// <summary>
    /// Start also queues this at 14.5 s, just before SelfDestruct at 15 s, because Invoke calls on
    /// a destroyed object never run. A splash made after about 11 s of flight would otherwise
    /// outlive its own 4 s timer. The null check covers flights that made no splash.
    /// </summary>
    void WaterSplashDestroy()
    {
        if (WaterSplashParticles != null)
        {
            Destroy(WaterSplashParticles);
        }
    }

    void Start()
    {
        startposition = transform.position;
        StartHeight = transform.position.y;
        Invoke("SelfDestruct", 15f);
        Invoke("WaterSplashDestroy", 14.5f);
        ShellIncomingAudioSource.PlayOneShot(SoundClips.Instance.CannonShellIncoming);
    }

    void Update()
    {
        // Keeps growing every frame from spawn, even after a burst or water entry.
        FlightTime += Time.deltaTime;
        if (ProjectileType == 2 || ProjectileType == 3) //shell or case shot type
        {
            // With FuseTime 1.5 and 60 frames per second, the burst comes after about 90 frames.
            FuseTime -= Time.deltaTime;
            if (FuseTime <= 0f)
            {
                ShellIncomingAudioSource.Stop();
                ExplodeShell();
                ProjectileType = 0;
            }
        }
        if (!UnderWater)
        {
            if (transform.position.y < 0)
            {
                WaterSplash();
                // Drag is multiplied by 10 once, so a drag of 0.1 becomes 1 under water and the
                // shot slows quickly.
                ProjectileRigidbody.drag = 10f * ProjectileRigidbody.drag;
                UnderWater = true;
            }
        }
    }
}
