/*
 * State and actions of one rocket launcher, shared by RocketAI and the player. FireShot turns the
 * visible passive rocket into a launched projectile, starts the player reload timer when needed,
 * and plays the charge effects. Aim turns the carriage toward RocketAI.TargetMain. Update lets the
 * player traverse and elevate the launcher, or carry it along in front of them.
 */
using UnityEngine;

public class RocketControl : MonoBehaviour
{
    public RocketAI FromRocketAI;

    public bool PlayerOperating;
    public bool PlayerMoving;
    public bool PlayerReloaded;

    public bool NavalGun;

    public GameObject BarrelObject;

    public int Faction;

    public bool UnionHaleType;

    public int Opmode;

    public bool Destroyed;

    public int ProjectileType = 1;

    public GameObject RocketPrefabCSA;
    public GameObject RocketPrefabUnion;
    public GameObject RocketPassive;
    GameObject Projectile;
    public GameObject ChargeSmokeLingerParticles;
    public GameObject ChargeFireParticles;
    public GameObject CrewPosArtillerist;
    public GameObject CrewPosGunner;
    public GameObject CrewArtillerist;
    public GameObject CrewGunner;

    /// <summary>
    /// fusetime is passed on to the projectile. RocketAI always passes 12.
    /// </summary>
    public void FireShot(float fusetime)
    {
        if (PlayerOperating)
        {
            PlayerReloaded = false;
            FromRocketAI.StartCoroutine("PlayerReloadTimer");
        }
        // Type 1 spawns the CSA prefab and type 2 the Union prefab. The spawned rocket takes the
        // passive rocket's position and rotation, and the passive model is then hidden.
        if (ProjectileType == 1)
        {
            Projectile = Instantiate(RocketPrefabCSA, RocketPassive.transform.position, RocketPassive.transform.rotation);
        }
        else if (ProjectileType == 2)
        {
            Projectile = Instantiate(RocketPrefabUnion, RocketPassive.transform.position, RocketPassive.transform.rotation);
        }
        if (RocketPassive != null)
        {
            RocketPassive.SetActive(false);
        }

        // The rocket is pushed forward by 2000 along its own forward axis, which was taken from
        // RocketPassive.
        Projectile.GetComponent<RocketProjectile>().ProjectileRigidbody.AddForce(Projectile.GetComponent<RocketProjectile>().transform.forward * 2000f);

        Projectile.GetComponent<RocketProjectile>().ProjectileType = ProjectileType;
        Projectile.GetComponent<RocketProjectile>().FuseTime = fusetime;
        if (NavalGun)
        {
            Projectile.GetComponent<RocketProjectile>().ShotByShip = true;
        }
        // Type 4 projectiles are never marked as player shots, even when the player fires them.
        if (PlayerOperating && ProjectileType != 4)
        {
            Projectile.GetComponent<RocketProjectile>().ShotByPlayer = true;
        }
        ChargeSmokeLingerParticles.SetActive(true);
        ChargeFireParticles.SetActive(true);
        // The smoke lasts 5 s and the fire 4 s after each shot.
        Invoke("SmokeLingerParticlesDisable", 5f);
        Invoke("ChargeFireParticlesDisable", 4f);
    }

    public void Aim()
    {
        if (CrewGunner != null || CrewArtillerist != null)
        {
            if (Opmode == 1 && FromRocketAI.TargetMain != null)
            {
                // The target's height is replaced with the launcher's own y, so LookRotation gives
                // a level heading that turns only around the vertical axis. Elevation is left to
                // the barrel.
                var lookPos = new Vector3(FromRocketAI.TargetMain.transform.position.x, transform.position.y, FromRocketAI.TargetMain.transform.position.z) - transform.position;

                var rotation = Quaternion.LookRotation(lookPos);

                transform.rotation = rotation;
            }
        }
    }

    void SmokeLingerParticlesDisable()
    {
        ChargeSmokeLingerParticles.SetActive(false);
    }

    void ChargeFireParticlesDisable()
    {
        ChargeFireParticles.SetActive(false);
    }

    private void Start()
    {

    }

    private void Update()
    {
        if (PlayerOperating)
        {
            // Horizontal input turns the launcher at 10 degrees per second per unit of input.
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + PlayerMotor.h * Time.deltaTime * 10, 0);
            // eulerAngles.x wraps into 0–360. The range 15–345 means the barrel is pitched more
            // than 15 degrees either way, and in that case only input that moves it back toward
            // level is applied. Between 345 and 15 (about ±15 degrees) input moves the barrel
            // freely at 20 degrees per second.
            if (BarrelObject.transform.eulerAngles.x >= 15 && BarrelObject.transform.eulerAngles.x <= 345)
            {
                // Above 180 the barrel points upward, and a positive v raises x back toward 345.
                // From 15 to 180 it points downward, and only a negative v lowers x. Example: at x
                // = 344, a negative v does nothing.
                if (BarrelObject.transform.eulerAngles.x <= 345 && BarrelObject.transform.eulerAngles.x > 180 && PlayerMotor.v > 0)
                {
                    BarrelObject.transform.eulerAngles = new Vector3(BarrelObject.transform.eulerAngles.x + PlayerMotor.v * Time.deltaTime * 20, BarrelObject.transform.eulerAngles.y, 0);
                }
                else if (BarrelObject.transform.eulerAngles.x >= 15 && BarrelObject.transform.eulerAngles.x <= 180 && PlayerMotor.v < 0)
                {
                    BarrelObject.transform.eulerAngles = new Vector3(BarrelObject.transform.eulerAngles.x + PlayerMotor.v * Time.deltaTime * 20, transform.eulerAngles.y, 0);
                }
            }
            else
            {
                BarrelObject.transform.eulerAngles = new Vector3(BarrelObject.transform.eulerAngles.x + PlayerMotor.v * Time.deltaTime * 20, BarrelObject.transform.eulerAngles.y, 0);
            }
        }
        else if (PlayerMoving)
        {
            // While the player carries it, the launcher copies the player's yaw and stays 2 units
            // in front of them.
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, PlayerMotor.RotationY, 0f);
            transform.position = PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward * 2f;
        }
    }
}
