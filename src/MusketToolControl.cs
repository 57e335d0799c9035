/*
 * Drives the player's long guns. Firing spawns a bullet, marks it as a player shot and turns on
 * smoke and fire effects. Reloading runs a timer scaled by skill, and melee and bayonet attacks
 * enable a collider object for a short window. Readiness is tracked as a shared ReadyToFire gate
 * plus one flag per weapon, selected by PlayerTools.ActiveTool values 4, 7 and 8. RifleChange sets
 * the fire and reload buttons from the active weapon's flag, and MusketReloadTimer sets the flags
 * again after a reload. Timed steps go through Invoke by method name.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class MusketToolControl : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake so other scripts can reach it in their Start methods; the last instance to
    /// wake is the one kept.
    /// </summary>
    public static MusketToolControl Instance;

    public Animator MusketAnimator;
    public Animator RamRodAnimator;

    public GameObject BulletPrefab;
    private GameObject Bullet;
    public GameObject MusketSmokeParticles;
    public GameObject MusketSmokeLingerParticles;
    public GameObject MusketFireParticles;

    /// <summary>
    /// Shared gate checked by FireMusket. The three per-weapon flags keep each weapon's loaded
    /// state so RifleChange can reapply it.
    /// </summary>
    public bool ReadyToFire;
    public bool MusketReadyToFire;
    public bool SniperReadyToFire;
    public bool RepeaterReadyToFire;


    public GameObject MusketMeleeAttackCol;
    public GameObject MusketBayonetAttackCol;
    public GameObject Bayonet;
    public GameObject RamRod;

    /// <summary>
    /// Shots left for tool 8 before a reload is needed. Start sets it to 16 or 7 by faction, and
    /// each repeater shot lowers it by one.
    /// </summary>
    public int RepeaterAmmunition;

    public float ReloadTime;


    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        ReadyToFire = true;
        MusketReadyToFire = true;
        SniperReadyToFire = true;
        RepeaterReadyToFire = true;

        if (GameManager.Instance.UnionFaction)
        {
            RepeaterAmmunition = 16;
        }
        else
        {
            RepeaterAmmunition = 7;
        }
    }

    /// <summary>
    /// Sets ReadyToFire only when the active weapon's flag allows it, and otherwise shows just the
    /// reload button. Other tool numbers leave the buttons unchanged.
    /// </summary>
    public void RifleChange()
    {
        if (PlayerTools.Instance.ActiveTool == 4)
        {
            if (MusketReadyToFire)
            {
                ReadyToFire = true;
                GameMainUI.Instance.MusketFireButton.gameObject.SetActive(true);
                GameMainUI.Instance.MusketReloadButton.gameObject.SetActive(false);
            }
            else
            {
                GameMainUI.Instance.MusketReloadButton.gameObject.SetActive(true);
                GameMainUI.Instance.MusketFireButton.gameObject.SetActive(false);
            }
        }
        else if (PlayerTools.Instance.ActiveTool == 7)
        {
            if (SniperReadyToFire)
            {
                ReadyToFire = true;
                GameMainUI.Instance.MusketFireButton.gameObject.SetActive(true);
                GameMainUI.Instance.MusketReloadButton.gameObject.SetActive(false);
            }
            else
            {
                GameMainUI.Instance.MusketReloadButton.gameObject.SetActive(true);
                GameMainUI.Instance.MusketFireButton.gameObject.SetActive(false);
            }

        }
        else if (PlayerTools.Instance.ActiveTool == 8)
        {
            if (RepeaterReadyToFire)
            {
                ReadyToFire = true;
                GameMainUI.Instance.MusketFireButton.gameObject.SetActive(true);
                GameMainUI.Instance.MusketReloadButton.gameObject.SetActive(false);
            }
            else
            {
                GameMainUI.Instance.MusketReloadButton.gameObject.SetActive(true);
                GameMainUI.Instance.MusketFireButton.gameObject.SetActive(false);
            }

        }

    }



    public void FireMusket()
    {

        // An empty repeater stays ready but does not fire until reloaded.
        if (ReadyToFire && !(PlayerTools.Instance.ActiveTool == 8 && RepeaterAmmunition <= 0))
        {
            PlayerMotor.Instance.MusketAudioSource.PlayOneShot(SoundClips.Instance.MusketSpringfieldFire);
            Invoke("ReloadSkillGainChance", 1);

            // Example: Reload 50 gives 18 - 3 = 15 for the non-Union side and 12 - 2 = 10 for the
            // Union side. MusketReload computes its own ReloadTime when a reload starts.
            if (!GameManager.Instance.UnionFaction)
            {
                ReloadTime = 18 - SkillManager.Instance.Reload * 0.06f;
            }
            else
            {
                ReloadTime = 12 - SkillManager.Instance.Reload * 0.04f;
            }

            // The bullet spawns 2 units ahead along the gun's forward axis and gets a single
            // AddForce push: 1150 for tool 7 and 1000 otherwise.
            Bullet = Instantiate(BulletPrefab, transform.position + transform.forward * 2, transform.rotation) as GameObject;

            if (PlayerTools.Instance.ActiveTool == 7)
            {
                Bullet.GetComponent<Rigidbody>().AddForce(Bullet.transform.forward * 1150);
                SniperReadyToFire = false;


            }
            else if (PlayerTools.Instance.ActiveTool == 8)
            {
                Bullet.GetComponent<Rigidbody>().AddForce(Bullet.transform.forward * 1000);
                
            }
            else
            {
                Bullet.GetComponent<Rigidbody>().AddForce(Bullet.transform.forward * 1000);
                MusketReadyToFire = false;

            }

            // Set right after Instantiate, so the projectile's Start already sees it when choosing
            // a lifetime. The layer number is picked by faction.
            Bullet.GetComponent<MusketProjectile>().ShotByPlayer = true;
            if (!GameManager.Instance.UnionFaction)
            {
                Bullet.layer = 17;
            }
            else
            {
                Bullet.layer = 18;
            }


            MusketSmokeParticles.SetActive(true);
            MusketSmokeLingerParticles.SetActive(true);
            MusketFireParticles.SetActive(true);

            // The fire flash turns off after 1 s, the smoke after 2 s and the lingering smoke
            // after 5 s.
            Invoke("InvokeMusketSmokeParticlesOff", 2f);
            Invoke("InvokeMusketFireParticlesOff", 1f);
            Invoke("InvokeMusketSmokeLingerParticlesOff", 5f);

            // Single-shot weapons block further fire and show the reload button 1 s later. The
            // repeater stays ready until its ammunition reaches zero, then swaps the fire button
            // for the reload button at once.
            if (PlayerTools.Instance.ActiveTool != 8)
            {
                Invoke("ReloadButtonEnable", 1f);
                ReadyToFire = false;
            }
            else
            {
                ReadyToFire = true;
                RepeaterAmmunition--;
                RepeaterUI.Instance.UpdateUI();
                if(RepeaterAmmunition<=0)
                {
                    ReloadButtonEnable();
                    GameMainUI.Instance.MusketFireButton.gameObject.SetActive(false);
                }
            }
        }
    }

    private void ReloadButtonEnable()
    {
        GameMainUI.Instance.MusketReloadButton.gameObject.SetActive(true);
    }

    public void MusketReload()
    {
        PlayerMotor.Instance.ReloadingMusket = true;
        // Float Random.Range; Reload 50 gives a time between 5 and 7 s. ReloadTime must stay
        // positive because both animators receive 1 / ReloadTime, and a Reload of 300 or more
        // brings the lower bound to zero or below.
        ReloadTime = Random.Range(6 - SkillManager.Instance.Reload * 0.02f, 8 - SkillManager.Instance.Reload * 0.02f);
        MusketAnimator.SetFloat("ReloadSpeed", 1 / ReloadTime);
        RamRodAnimator.SetFloat("ReloadSpeed", 1 / ReloadTime);
        Invoke("MusketReloadTimer", ReloadTime);
    }
    
    /// <summary>
    /// Restores the flag of the tool that is active when the timer fires, not the tool active when
    /// the reload began.
    /// </summary>
    private void MusketReloadTimer()
    {
        PlayerMotor.Instance.ReloadingMusket = false;
        GameMainUI.Instance.MusketFireButton.gameObject.SetActive(true);
        Instance.ReadyToFire = true;
        if (PlayerTools.Instance.ActiveTool == 4)
        {
            Instance.MusketReadyToFire = true;
        }
        else if (PlayerTools.Instance.ActiveTool == 7)
        {

            Instance.SniperReadyToFire = true;

        }
        else if (PlayerTools.Instance.ActiveTool == 8)
        {

            Instance.RepeaterReadyToFire = true;

        }

    }

    private void InvokeMusketSmokeParticlesOff()
    {
        MusketSmokeParticles.SetActive(false);
    }

    private void InvokeMusketFireParticlesOff()
    {
        MusketFireParticles.SetActive(false);
    }

    private void InvokeMusketSmokeLingerParticlesOff()
    {
        MusketSmokeLingerParticles.SetActive(false);
    }

    

    public void MusketMeleeAttack()
    {

        this.MusketMeleeAttackCol.SetActive(true);
        // The melee collider object stays active for 0.5 s.
        Invoke("MusketMeleeAttackColDisable", 0.5f);

    }   

    private void MusketMeleeAttackColDisable()
    {
        this.MusketMeleeAttackCol.SetActive(false);
    }


    public void MusketBayonetAttack()
    {
        this.MusketBayonetAttackCol.SetActive(true);
        // While mounted, the capsule radius is set to 0.5 for the 0.8 s window. The disable step
        // sets it to 0.1 only if the player is still mounted at that moment.
        if(PlayerMotor.Instance.Mounted)
        {
            MusketBayonetAttackCol.GetComponent<CapsuleCollider>().radius = 0.5f;
        }
        Invoke("MusketBayonetAttackColDisable", 0.8f);
    }

    private void MusketBayonetAttackColDisable()
    {
        if (PlayerMotor.Instance.Mounted)
        {
            MusketBayonetAttackCol.GetComponent<CapsuleCollider>().radius = 0.1f;
        }
        this.MusketBayonetAttackCol.SetActive(false);
    }

    private void ReloadSkillGainChance()
    {
        // Rolled 1 s after every shot; with SkillGainFraction 0.1 the chance is 0.02.
        if (Random.value < SkillManager.Instance.SkillGainFraction * 0.2f)
        {
            SkillManager.Instance.Reload += SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Reload skill+");
        }
    }





    void Update()
    {

        if (!PlayerMotor.Instance.Aiming)
        {
            // When not aiming, the animation speed follows movement speed scaled by 0.2, with a
            // floor of 0.4: speed 5 gives 1, and speed 1 gives 0.4.
            MusketAnimator.SetFloat("Speed", Mathf.Clamp(PlayerMotor.Instance.Speed * 0.2f, 0.4f, 10));
        }
    }
}
