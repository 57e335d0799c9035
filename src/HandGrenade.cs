/*
 * Runs a thrown grenade's life: it spins about its X axis each frame, explodes on contact with
 * Terrain or EarthWorks, and removes itself 15 seconds after Start.
 */
using UnityEngine;
using UnityEngine.AI;

public class HandGrenade : MonoBehaviour
{
    public GameObject SoldierWhoThrew;
    public bool ShotByPlayer;

    public GameObject ExplosionParticleSystem;
    public GameObject ExplosionSmokeLingerParticleSystem;
    private GameObject ExplosionParticles;
    private GameObject ExplosionSmokeLingerParticles;

    public GameObject HandGrenadeDmgColPrefab;
    private GameObject ExplosionDmgCol;

    public int GrenadeType;

    public AudioSource ShellExplosionAudioSource;
    public AudioSource ShellIncomingAudioSource;

    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Terrain" || col.gameObject.tag == "EarthWorks")
        {
            ExplodeShell();
        }
    }
    private void ExplodeShell()
    {
        ShellExplosionAudioSource.PlayOneShot(SoundClips.Instance.CannonShellExplosion);
        // Exploding spawns a damage trigger, a burst and a lingering smoke effect, each cleared by
        // its own Invoke after 1, 2 and 6 seconds. The grenade itself is only hidden and made
        // kinematic, so it stays alive until SelfDestruct and its timers can still run.
        ExplosionDmgCol = Instantiate(HandGrenadeDmgColPrefab, transform.position, Quaternion.Euler(0, 0, 0));
        // Only the player flag is passed on to the damage trigger.
        if (ShotByPlayer)
        {
            ExplosionDmgCol.GetComponent<HandGrenadeDmgCol>().ShotByPlayer = true;
        }
        Invoke("DestroyExplosionDmgCol", 1);
        ExplosionParticles = Instantiate(ExplosionParticleSystem, transform.position, Quaternion.Euler(0, 0, 0));
        Invoke("DestroyExplosionParticle", 2);
        ExplosionSmokeLingerParticles = Instantiate(ExplosionSmokeLingerParticleSystem, transform.position, Quaternion.Euler(-90, 0, 0));
        Invoke("DestroyExplosionSmokeLingerParticles", 6);
        GetComponent<MeshRenderer>().enabled = false;
        GetComponent<Rigidbody>().isKinematic = true;
    }
    private void DestroyExplosionParticle()
    {
        Destroy(ExplosionParticles);
    }
    private void DestroyExplosionSmokeLingerParticles()
    {
        Destroy(ExplosionSmokeLingerParticles);
    }
    private void DestroyExplosionDmgCol()
    {
        Destroy(ExplosionDmgCol);
    }
    private void SelfDestruct()
    {
        Destroy(gameObject);
    }
    // Start is called before the first frame update
    void Start()
    {
        Invoke("SelfDestruct", 15);
    }
    private void Update()
    {
        // Adds 50 degrees per second to the pitch.
        transform.rotation = Quaternion.Euler(transform.eulerAngles.x + 50 * Time.deltaTime, transform.eulerAngles.y, transform.eulerAngles.z);
    }
}
