/*
 * Drives a crewed rapid-fire field gun. While PlayerOperating is set, Update turns the barrel with
 * PlayerMotor.h and PlayerMotor.v inside a yaw and pitch window. Once the barrel sits at its yaw
 * limit and input pushes further out, Update turns the whole carriage instead. While PlayerMoving
 * is set, the gun is carried two units in front of the player. OpenFire switches on the barrel and
 * handle rotators, the particles, the looping audio and the FireTimer coroutine, which spawns a
 * round every 0.25 seconds until HoldFire switches all of them off again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GatlingGunControl : MonoBehaviour
{
    public GatlingGunAI RefGatlingGunAI;
    // Control Indicators
    public bool PlayerOperating;
    public bool PlayerMoving;
    public bool PlayerReloaded;

    // Parts
    public GameObject BarrelObject;
    public GameObject BarrelHorizAimObject;
    // Other
    public int Faction;
    public int Opmode;
    public bool Destroyed;
    // Projectile
    public GameObject ProjectilePrefab;
    private GameObject Projectile;
    // Ammo
    public int Ammunition = 60;
    // Particle Systems
    public GameObject SmokeParticles;
    public GameObject FireParticles;                        // Muzzle Flash

    // Animation
    public RotatorGeneric RefRotatorGenericBarrels;
    public RotatorGeneric RefRotatorGenericHandle;
    public RotatorGeneric RefRotatorGenericWheelL;
    public RotatorGeneric RefRotatorGenericWheelR;

    // Artillerist / Gunner
    public GameObject CrewPosArtillerist;
    public GameObject CrewPosGunner;
    public GameObject CrewArtillerist;
    public GameObject CrewGunner;

    /// <summary>
    /// Each round fires after its wait, so the first leaves 0.25 seconds after OpenFire, giving
    /// four rounds per second. The loop never ends by itself; only the StopCoroutine call in
    /// HoldFire ends it.
    /// </summary>
    private IEnumerator FireTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.25f);
            FireGatlingGunProjectile();                     // Loops projectile fire method
        }
    }

    public void FireGatlingGunProjectile()
    {
        // Show Recoil Animation & Smoke Emission
        Recoil();
        // Play Gat Gun Audio
        if (RefGatlingGunAI.GatlingAudioSource != null)
        {
            // The null check lets a gun without audio still fire, and isActiveAndEnabled keeps
            // PlayOneShot off a disabled source or object. The slight random pitch varies each
            // shot's sound.
            if (RefGatlingGunAI.GatlingAudioSource.isActiveAndEnabled)
            {
                RefGatlingGunAI.GatlingAudioSource.pitch = Random.Range(0.98f, 1.0f);
                RefGatlingGunAI.GatlingAudioSource.PlayOneShot(SoundClips.Instance.MusketSpringfieldFire);
            }
        }
        // Stop Invoke State
        CancelInvoke("FireMusket");
        // instantiate Projectile
        Projectile = Instantiate(ProjectilePrefab, BarrelObject.transform.position + BarrelObject.transform.forward, BarrelObject.transform.rotation);
        // Add Impulse Force
        Projectile.GetComponent<Rigidbody>().AddForce(Projectile.transform.forward * 2000);
        // Detach from Parent
        Projectile.transform.SetParent(null);
        // Set Projectile Layer
        if (Faction == 1)
        {
            // Faction is compared only against 1, so every other value takes the second layer.
            Projectile.layer = 17;      // IgnoreCavalryNBullet
        }
        else
        {
            Projectile.layer = 18;      // IgnoreCavalrySBullet
        }
    }
    
    /// <summary>
    /// Needs RefGatlingGunAI.GatlingAudioSource to be set, unlike the per-shot sound. Calling it
    /// twice starts a second FireTimer loop and doubles the fire rate. StopCoroutine by name in
    /// HoldFire stops every loop started under that name.
    /// </summary>
    public void OpenFire()
    {
        // Gun Barrel Rotation
        RefRotatorGenericBarrels.RotationOn = true;
        RefRotatorGenericHandle.RotationOn = true;
        // Enable Smoke Emitter
        SmokeParticles.SetActive(true);
        FireParticles.SetActive(true);
        // Start fire loop
        StartCoroutine("FireTimer");

        RefGatlingGunAI.GatlingAudioSource.Play();
    }
    
    public void HoldFire()
    {
        // Disable Gun Barrel Rotation
        RefRotatorGenericBarrels.RotationOn = false;
        RefRotatorGenericHandle.RotationOn = false;
        // Disable Smoke Emitter
        SmokeParticles.SetActive(false);
        FireParticles.SetActive(false);
        // Stop fire loop
        StopCoroutine("FireTimer");

        RefGatlingGunAI.GatlingAudioSource.Stop();
    }
    
    private void Start()
    {
    }

    /// <summary>
    /// The jitter scales with the frame's Time.deltaTime rather than being a fixed kick. At 60 fps
    /// (deltaTime about 0.0167), yaw shifts by at most ±0.08 degrees and pitch by -0.33 to +0.17
    /// degrees. It is applied without the angle checks that Update makes, and writing 0 as Z keeps
    /// both parts free of roll.
    /// </summary>
    private void Recoil()
    {
        // Barrel Y
        BarrelHorizAimObject.transform.eulerAngles = new Vector3(BarrelHorizAimObject.transform.eulerAngles.x, BarrelHorizAimObject.transform.eulerAngles.y + Random.Range(-0.5f, 0.5f) * Time.deltaTime * 10, 0);
        // Barrel X
        BarrelObject.transform.eulerAngles = new Vector3(BarrelObject.transform.eulerAngles.x + Random.Range(-1f, 0.5f) * Time.deltaTime * 20, BarrelObject.transform.eulerAngles.y, 0);
    }

    /// <summary>
    /// The carriage turns at 4 degrees per second per unit of h. Both wheels spin at h, so they
    /// roll while the body pivots.
    /// </summary>
    private void GunHorizontalUpdate()
    {
        // Turn Whole Body
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + PlayerMotor.h * Time.deltaTime * 4, 0);

        // Carriage Wheel Rotation
        RefRotatorGenericWheelL.Speed = PlayerMotor.h;
        RefRotatorGenericWheelR.Speed = PlayerMotor.h;
        RefRotatorGenericWheelL.RotationOn = true;
        RefRotatorGenericWheelR.RotationOn = true;
    }

    /// <summary>
    /// Turns the barrel at 10 degrees per second per unit of h, and stops the wheels that
    /// GunHorizontalUpdate may have left spinning.
    /// </summary>
    private void BarrelHorizontalUpdate()
    {
        // Rotate Horizontally
        BarrelHorizAimObject.transform.eulerAngles = new Vector3(BarrelHorizAimObject.transform.eulerAngles.x, BarrelHorizAimObject.transform.eulerAngles.y + PlayerMotor.h * Time.deltaTime * 10, 0);

        RefRotatorGenericWheelL.RotationOn = false;
        RefRotatorGenericWheelR.RotationOn = false;
    }

    /// <summary>
    /// Pitches at 20 degrees per second per unit of v. There is no carriage fallback, so at a pitch
    /// limit any input that pushes further is ignored.
    /// </summary>
    private void BarrelVerticalUpdate()
    {
        // Rotate Vertically
        BarrelObject.transform.eulerAngles = new Vector3(BarrelObject.transform.eulerAngles.x + PlayerMotor.v * Time.deltaTime * 20, BarrelObject.transform.eulerAngles.y, 0);
    }

    private void Update()
    {
        // localEulerAngles report 0 to 360, so the ±15 degree yaw window appears as below 15 or
        // above 345, and the 180 split tells which side the barrel has left by. Example: at yaw
        // 340, h = -1 falls in the second branch and turns the carriage, while h = +1 turns the
        // barrel back toward 345.
        if (PlayerOperating)
        {
            // Horizontal
            if (BarrelHorizAimObject.transform.localEulerAngles.y < 15f || BarrelHorizAimObject.transform.localEulerAngles.y > 345f)
            {
                BarrelHorizontalUpdate();
            }
            else if (BarrelHorizAimObject.transform.localEulerAngles.y <= 345f && BarrelHorizAimObject.transform.localEulerAngles.y > 180f)
            {
                if (PlayerMotor.h > 0f)
                {
                    BarrelHorizontalUpdate();
                }
                else
                {
                    GunHorizontalUpdate();
                }
            }
            else if (BarrelHorizAimObject.transform.localEulerAngles.y >= 15f && BarrelHorizAimObject.transform.localEulerAngles.y <= 180f)
            {
                if (PlayerMotor.h < 0f)
                {
                    BarrelHorizontalUpdate();
                }
                else
                {
                    GunHorizontalUpdate();
                }
            }

            // Vertical
            if (BarrelObject.transform.localEulerAngles.x < 10f || BarrelObject.transform.localEulerAngles.x > 350f)
            {
                BarrelVerticalUpdate();
            }
            else if (BarrelObject.transform.localEulerAngles.x <= 350f && BarrelObject.transform.localEulerAngles.x > 180f)
            {
                // Past the 10 degree pitch window on the 350 side, only positive v is accepted,
                // which raises the angle back inside. The next branch mirrors this with negative
                // v.
                if (PlayerMotor.v > 0f)
                {
                    BarrelVerticalUpdate();
                }
            }
            else if (BarrelObject.transform.localEulerAngles.x >= 10f && BarrelObject.transform.localEulerAngles.x <= 180f)
            {
                if (PlayerMotor.v < 0f)
                {
                    BarrelVerticalUpdate();
                }
            }
        }
        else if (PlayerMoving)
        {
            // Rotate Whole Body
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, PlayerMotor.RotationY, 0);
            // Position to Driver Seat
            transform.position = PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward * 2f;
            // Carriage Wheel Rotation
            RefRotatorGenericWheelL.Speed = PlayerMotor.Instance.Speed;
            // RotationOn is not touched here and keeps whatever value the operating branch last
            // set.
            RefRotatorGenericWheelR.Speed = PlayerMotor.Instance.Speed;
        }
        else
        {

        }
    }

}
