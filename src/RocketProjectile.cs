/*
 * Handles a fired projectile. Update counts flight time, and for types 1 and 2 it pushes the
 * projectile forward, wobbles it at random and explodes it when the fuse runs out. Crossing y = 0
 * adds a splash and heavy drag. OnCollisionEnter acts on the hit object's tag to kill soldiers and
 * update kill stats, damage the player or boats, score target dummies or explode on terrain.
 * ExplodeShell spawns a damage collider and effects, each removed by its own Invoke timer, and
 * freezes the projectile, which is destroyed 15 seconds after Start.
 */
using UnityEngine;

public class RocketProjectile : MonoBehaviour
{
    public float RocketForce;
    private float StartHeight;
    public GameObject CannonWhichFired;
    public bool ShotByPlayer;
    public bool ShotByShip;
    public GameObject RocketMeshes;
    public GameObject ExplosionParticleSystem;
    public GameObject ExplosionSmokeLingerParticleSystem;
    public GameObject ExplosionFireParticleSystem;
    public GameObject WaterSplashPrefab;
    private GameObject ExplosionParticles;
    private GameObject ExplosionSmokeLingerParticles;
    private GameObject WaterSplashParticles;
    public GameObject ExplosionShellDmgColPrefab;
    public GameObject ExplosionCaseShotDmgColPrefab;
    private GameObject ExplosionDmgCol;
    public bool Gun42PounderType;
    /// <summary>
    /// Types 1 and 2 are self-propelled in Update. ExplodeShell sets the type to 0, which ends both
    /// the thrust and the fuse countdown.
    /// </summary>
    public int ProjectileType;
    /// <summary>
    /// Seconds since spawn, read by the boat-damage rules in OnCollisionEnter.
    /// </summary>
    public float FlightTime;
    public float FuseTime;
    private Vector3 startposition;
    private Vector3 Endpos;
    private bool UnderWater;
    public Rigidbody ProjectileRigidbody;
    public AudioSource ShellExplosionAudioSource;
    public AudioSource ShellIncomingAudioSource;
    float randx;
    float randy;
    float randz;

    void OnCollisionEnter(Collision col)
    {
        Endpos = transform.position;

        if (col.gameObject.tag == "SoldierS")
        {
            // A SoldierS or SoldierN hit dies whatever the flight time.
            col.gameObject.GetComponent<SoldierMotor>().SoldierDeath();

            if (ShotByPlayer == true)
            {
                QuickTextUI.Instance.SetText("Confederate Soldier Killed!");

                // Killing SoldierS counts as a kill for a Union player and as a friendly kill
                // otherwise; the SoldierN branch below mirrors this.
                if (GameManager.Instance.UnionFaction == true)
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

        else if (col.gameObject.tag == "SoldierN")
        {
            col.gameObject.GetComponent<SoldierMotor>().SoldierDeath();

            if (ShotByPlayer == true)
            {
                QuickTextUI.Instance.SetText("Union Soldier Killed!");

                if (GameManager.Instance.UnionFaction == false)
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

        if (col.gameObject.tag == "Player")
        {
            // A direct hit takes 100 health. The sound then depends on what remains: wounded above
            // 0, death at 0 or below.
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

        if (col.gameObject.tag == "Ironclad")
        {
            // Contacts in the first 0.2 seconds of flight do no damage and do not explode.
            if (FlightTime >= 0.2f)
            {
                // Impact damage grows with squared speed. At 300 units per second, 90000 × 0.0001
                // rounds to 9; Steamer doubles the factor, giving 18.
                col.gameObject.GetComponent<IroncladControl>().HP -= Mathf.RoundToInt(ProjectileRigidbody.velocity.sqrMagnitude * 0.0001f);

                if (ShotByPlayer == true)
                {
                    col.gameObject.GetComponent<IroncladControl>().HitByPlayer = true;
                }
                else
                {
                    col.gameObject.GetComponent<IroncladControl>().HitByPlayer = false;
                }

                col.gameObject.GetComponent<IroncladControl>().UpdateHP();

                // Each hit draws a new threshold of 2 to 3 seconds. Hits before it add 1 to 2
                // extra damage and explode; later hits deal only impact damage and do not explode
                // here.
                if (FlightTime < Random.Range(2f,3f))
                {
                    col.gameObject.GetComponent<IroncladControl>().HP -= Random.Range(1f, 2f);
                    col.gameObject.GetComponent<IroncladControl>().UpdateHP();

                    ExplodeShell();
                }                
            }
        }

        if (col.gameObject.tag == "Steamer")
        {
            if (FlightTime >= 0.2f)
            {
                // Steamer and MortarBarge hits also go through IroncladControl, so those objects
                // must carry it.
                col.gameObject.GetComponent<IroncladControl>().HP -= Mathf.RoundToInt(ProjectileRigidbody.velocity.sqrMagnitude * 0.0002f);

                if (ShotByPlayer == true)
                {
                    col.gameObject.GetComponent<IroncladControl>().HitByPlayer = true;
                }
                else
                {
                    col.gameObject.GetComponent<IroncladControl>().HitByPlayer = false;
                }

                col.gameObject.GetComponent<IroncladControl>().UpdateHP();

                if (FlightTime < Random.Range(2f,3f))
                {
                    // Extra damage here is 1 to 6, while MortarBarge uses 1 to 4.
                    col.gameObject.GetComponent<IroncladControl>().HP -= Random.Range(1f, 6f);
                    col.gameObject.GetComponent<IroncladControl>().UpdateHP();

                    ExplodeShell();
                }
            }
        }

        if (col.gameObject.tag == "MortarBarge")
        {
            if (FlightTime >= 0.2f)
            {
                col.gameObject.GetComponent<IroncladControl>().HP -= Mathf.RoundToInt(ProjectileRigidbody.velocity.sqrMagnitude * 0.0001f);

                if (ShotByPlayer == true)
                {
                    col.gameObject.GetComponent<IroncladControl>().HitByPlayer = true;
                }
                else
                {
                    col.gameObject.GetComponent<IroncladControl>().HitByPlayer = false;
                }

                col.gameObject.GetComponent<IroncladControl>().UpdateHP();

                if (FlightTime < Random.Range(2f,3f))
                {
                    col.gameObject.GetComponent<IroncladControl>().HP -= Random.Range(1f, 4f);
                    col.gameObject.GetComponent<IroncladControl>().UpdateHP();

                    ExplodeShell();
                }
            }
        }

        if (col.gameObject.tag == "TargetDummy" )
        {
            // The dummy or one of its children must have a ParticleSystem, or this line throws.
            col.gameObject.GetComponentInChildren<ParticleSystem>().Play();

            if (ShotByPlayer == true)
            {
                QuickTextUI.Instance.SetText("Target Hit");

                BootCampManager.Instance.ArtilleryRangeTargetsHit++;
                BootCampManager.Instance.CheckBootCampProgress();
            }
        }        

        // After entering the water, the projectile no longer explodes on terrain.
        if (col.gameObject.tag == "Terrain" && UnderWater == false)
        {
            ExplodeShell();
        }       
    }
    void ExplodeShell()
    {
        ShellExplosionAudioSource.PlayOneShot(SoundClips.Instance.CannonShellExplosion);
        ShellIncomingAudioSource.Stop();        

        // Each explosion creates one damage collider, which DestroyExplosionDmgCol removes after 1
        // second along with the fire effect.
        ExplosionDmgCol = Instantiate(ExplosionShellDmgColPrefab, transform.position, Quaternion.Euler(0f, 0f, 0f));

        if (Gun42PounderType == true)
        {
            // These flags are only ever set to true here, so a false value comes from the prefab's
            // own setting.
            ExplosionDmgCol.GetComponent<CannonShellDmgCol>().Gun42PounderType = true;
        }

        if (ShotByPlayer == true)
        {
            ExplosionDmgCol.GetComponent<CannonShellDmgCol>().ShotByPlayer = true;
        }

        Invoke("DestroyExplosionDmgCol", 1f);

        ExplosionParticles = Instantiate(ExplosionParticleSystem, transform.position, Quaternion.Euler(0f, 0f, 0f));
        Invoke("DestroyExplosionParticle", 2f);

        ExplosionSmokeLingerParticles = Instantiate(ExplosionSmokeLingerParticleSystem, transform.position, Quaternion.Euler(-90f, 0f, 0f));
        Invoke("DestroyExplosionSmokeLingerParticles", 6f);

        ExplosionFireParticleSystem.SetActive(true);
        // Hiding the meshes and making the body kinematic leaves the object fixed in place until
        // SelfDestruct removes it.
        RocketMeshes.SetActive(false);
        ProjectileRigidbody.isKinematic = true;

        if (GetComponent<TrailRenderer>() != null)
        {
            GetComponent<TrailRenderer>().enabled = false;
        }

        // Clearing the type stops the thrust and fuse branches of Update, so a fuse that runs out
        // after an impact explosion does not explode again.
        ProjectileType = 0;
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
        Destroy(gameObject);
    }
    
    void WaterSplash()
    {
        // Without a splash prefab nothing is spawned, and WaterSplashDestroy later finds null.
        if (WaterSplashPrefab != null)
        {
            WaterSplashParticles = Instantiate(WaterSplashPrefab, transform.position, Quaternion.Euler(-90f, 0f, 0f));
            Invoke("WaterSplashDestroy", 4f);
        }
    }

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
        // Pending Invokes on this object do not run once it is destroyed. The 14.5-second cleanup
        // catches a splash spawned shortly before SelfDestruct, whose own 4-second timer would not
        // fire.
        Invoke("SelfDestruct", 15f);
        Invoke("WaterSplashDestroy", 14.5f);

        if (ProjectileType == 2)
        {


        }

        ShellIncomingAudioSource.Play();
    }

    // Update is called once per frame
    void Update()
    {
        // FlightTime grows every frame for all types, including after an explosion.
        FlightTime += Time.deltaTime;

        if (ProjectileType == 1)
        {
            FuseTime -= Time.deltaTime;

            // Thrust is applied as an impulse scaled by deltaTime, so the total push does not
            // depend on frame rate.
            ProjectileRigidbody.AddForce(ProjectileRigidbody.transform.forward * RocketForce * Time.deltaTime, ForceMode.Impulse);

            // Each frame has a 20% chance of drawing new whole-number turn rates in degrees per
            // second, so the wobble changes direction at random moments rather than every frame.
            if (Random.value > 0.8f)
            {
                randx = Random.Range(-10, 10);
                randy = Random.Range(-20, 20);
                randz = Random.Range(-20, 20);
            }

            transform.Rotate(randx * Time.deltaTime, randy * Time.deltaTime, randz * Time.deltaTime);
            // A constant 10 degrees per second about the local x axis tips the nose down, curving
            // the path.
            transform.Rotate(10f * Time.deltaTime, 0f, 0f);

            if (FuseTime <= 0f)
            {
                ShellIncomingAudioSource.Stop();
                ExplodeShell();
                ProjectileType = 0;
            }
        }

        if (ProjectileType == 2)
        {
            FuseTime -= Time.deltaTime;

            ProjectileRigidbody.AddForce(ProjectileRigidbody.transform.forward * RocketForce * Time.deltaTime, ForceMode.Impulse);

            if (Random.value > 0.8f)
            {
                randx = Random.Range(-5, 5);
                randy = Random.Range(-10, 10);
                // Type 2 wobbles about half as much, and its roll rate runs from 0 to 9, so it
                // only rolls one way.
                randz = Random.Range(0, 10);
            }

            transform.Rotate(randx * Time.deltaTime, randy * Time.deltaTime, randz * Time.deltaTime);
            transform.Rotate(10f * Time.deltaTime, 0f, 0f);

            if (FuseTime <= 0f)
            {
                ShellIncomingAudioSource.Stop();
                ExplodeShell();
                ProjectileType = 0;
            }

        }

        if (UnderWater == false)
        {
            // The water line is y = 0, and the UnderWater latch makes this run once per
            // projectile.
            if (transform.position.y < 0f)
            {
                WaterSplash();

                // Drag is multiplied by 10, so a body with drag 0 keeps 0.
                ProjectileRigidbody.drag = 10f * ProjectileRigidbody.drag;
                UnderWater = true;
            }
        }

    }
}
