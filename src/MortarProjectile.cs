/*
 * Drives one mortar shell from launch to impact. For shells not fired by the player that have a
 * target set, the flight is not simulated: the shell is hidden after 2 s, or destroyed if its
 * target is more than 800 units from the player. After a delay based on distance it is dropped in
 * again 100 units above a random point near the target. On impact it spawns timed explosion
 * effects and a damage collider, and it damages ship-tagged objects. Every shell removes itself 60
 * s after Start.
 */
using UnityEngine;

public class MortarProjectile : MonoBehaviour
{
    public GameObject CannonWhichFired;
    public bool ShotByPlayer;

    public GameObject ExplosionParticleSystem;
    public GameObject ExplosionSmokeLingerParticleSystem;
    public GameObject ExplosionFireParticleSystem;
    GameObject ExplosionParticles;
    GameObject ExplosionSmokeLingerParticles;
    public GameObject ExplosionMortarDmgColPrefab;
    GameObject ExplosionDmgCol;

    Vector3 startposition;
    Vector3 Endpos;

    public Rigidbody ProjectileRigidbody;

    public Vector3 TargetPos;
    public bool TargetPosSet;

    public Renderer Renderer;
    public TrailRenderer TrailRend;

    public AudioSource ShellExplosionAudioSource;
    public AudioSource ShellIncomingAudioSource;

    /// <summary>
    /// Player shells and shells without a target fly normally and only wait for a collision or the
    /// 60 s self-destruct. Example: a target 500 units away horizontally gives a drop-in delay of
    /// 500 × 0.04 + 8 = 28 s.
    /// </summary>
    void SimulateTrajectory()
    {
        if (!ShotByPlayer)
        {
            if (TargetPosSet)
            {
                Invoke("Sleep", 2f);
                // The squared horizontal distance from launch point to target, with the y of
                // TargetPos left as is.
                var horizontalDistanceSqr = (new Vector3(transform.position.x, 0f, transform.position.z) - TargetPos).sqrMagnitude;
                var horizontalDistance = Mathf.Sqrt(horizontalDistanceSqr);
                var delay = horizontalDistance * 0.04f + 8f;
                Invoke("ActivateOverTargetArea", delay);
            }
        }
    }

    void Sleep()
    {
        // 640000 is 800 squared, so this compares distances without taking a square root. A shell
        // far from the player is destroyed rather than parked.
        if ((TargetPos - PlayerMotor.Instance.transform.position).sqrMagnitude < 640000f)
        {
            // The shell is frozen and made invisible and silent, but it is not destroyed.
            // ActivateOverTargetArea later undoes each of these four steps.
            ProjectileRigidbody.Sleep();
            Renderer.enabled = false;
            ShellIncomingAudioSource.Pause();
            TrailRend.enabled = false;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void ActivateOverTargetArea()
    {
        // The integer overload of Random.Range returns offsets from -50 to 49 on x and z. The
        // 100-unit height gives the shell room to fall visibly onto the target.
        transform.position = TargetPos + new Vector3(
            Random.Range(-50, 50),
            100f,
            Random.Range(-50, 50));
        ProjectileRigidbody.WakeUp();
        Renderer.enabled = true;
        TrailRend.enabled = true;
        ShellIncomingAudioSource.Play();
    }

    void OnCollisionEnter(Collision col)
    {
        // Endpos is recorded for every collision, even one with a tag that causes no explosion.
        Endpos = transform.position;

        if (col.gameObject.tag == "Terrain")
        {
            ExplodeShell();
        }
        else if (col.gameObject.tag == "EarthWorks")
        {
            ExplodeShell();
        }
        else if (col.gameObject.tag == "Ironclad")
        {
            ExplodeShell();
            // Ironclad, Steamer and MortarBarge are all expected to carry IroncladControl. Each
            // hit removes 50 HP, and UpdateHP is then called so the ship reacts to its new value.
            col.gameObject.GetComponent<IroncladControl>().HP -= 50;
            col.gameObject.GetComponent<IroncladControl>().UpdateHP();
        }
        else if (col.gameObject.tag == "Steamer")
        {
            ExplodeShell();
            col.gameObject.GetComponent<IroncladControl>().HP -= 50;
            col.gameObject.GetComponent<IroncladControl>().UpdateHP();
        }
        else if (col.gameObject.tag == "MortarBarge")
        {
            ExplodeShell();
            col.gameObject.GetComponent<IroncladControl>().HP -= 50;
            col.gameObject.GetComponent<IroncladControl>().UpdateHP();
        }
    }

    void ExplodeShell()
    {
        ExplosionFireParticleSystem.SetActive(true);
        Invoke("DeactivateExplosionParticles", 0.5f);
        ShellExplosionAudioSource.PlayOneShot(SoundClips.Instance.CannonShellExplosion);
        ShellIncomingAudioSource.Stop();
        // The damage collider is a separate object. It deals the area damage and is destroyed
        // after 1 s.
        ExplosionDmgCol = Instantiate(ExplosionMortarDmgColPrefab, transform.position, Quaternion.Euler(0f, 0f, 0f));
        if (ShotByPlayer)
        {
            // This is set only when true, so other shells keep the prefab's default value.
            ExplosionDmgCol.GetComponent<CannonShellDmgCol>().ShotByPlayer = true;
        }
        Invoke("DestroyExplosionDmgCol", 1f);
        ExplosionParticles = Instantiate(ExplosionParticleSystem, transform.position, Quaternion.Euler(0f, 0f, 0f));
        Invoke("DestroyExplosionParticle", 2f);
        ExplosionSmokeLingerParticles = Instantiate(ExplosionSmokeLingerParticleSystem, transform.position, Quaternion.Euler(-90f, 0f, 0f));
        Invoke("DestroyExplosionSmokeLingerParticles", 6f);
        ExplosionFireParticleSystem.SetActive(true);
        // The shell object stays alive but hidden and kinematic until SelfDestruct, so the Invokes
        // that clean up the effects can still run.
        GetComponent<MeshRenderer>().enabled = false;
        GetComponent<Rigidbody>().isKinematic = true;
        if (GetComponent<TrailRenderer>() != null)
        {
            GetComponent<TrailRenderer>().enabled = false;
        }
    }

    void DeactivateExplosionParticles()
    {
        ExplosionFireParticleSystem.SetActive(false);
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

    void Start()
    {
        startposition = transform.position;
        SimulateTrajectory();
        Invoke("SelfDestruct", 60f);
        ShellIncomingAudioSource.Play();
    }
}
