/*
 * Fires one mortar round per FireMortar call. The projectile spawns ahead of the barrel along its
 * facing, gets a random push, and is marked with the AI's target or as a player shot. The muzzle
 * effects turn on together, and Invoke switches them off in three timed groups after 1.5, 4 and 6
 * seconds.
 */
using UnityEngine;

public class MortarControl : MonoBehaviour
{
    public IroncladAI RefIroncladAI;        // IronCladAI Ref
    public MortarAI RefMortarAI;            // Mortar AI Ref

    public int Faction;

    public bool CoehornMortar;

    // Player
    public bool PlayerOperating;

    /// <summary>
    /// Gives the spawn point and direction of each round. MortarAI and MortarAimMotor both write
    /// its rotation.
    /// </summary>
    public GameObject Barrel;

    public GameObject MortarProjectilePrefab;                                   // Projectile Round
    private GameObject MortarRound;                                             // Instantiated Object

    public GameObject CrewPosArtillerist;                                       // Artillerist Pos
    public GameObject CrewPosGunner;                                            // Gunner Pos
    public GameObject CrewArtillerist;                                          // Artillerist AI
    public GameObject CrewGunner;                                               // Gunner AI

    public GameObject ChargeExplosionParticles;
    public GameObject ChargeExplosionForwardParticles;
    public GameObject ChargeSmokeLingerParticles;
    public GameObject ChargeFireParticles;

    public AudioSource MortarAudioSource;


    public void FireMortar()
    {
        // The round spawns 1.25 units ahead for an AI mortar that is not schooner type, and 6
        // units ahead otherwise, including when RefMortarAI is unset.
        if (RefMortarAI != null && !RefMortarAI.MortarSchoonerType)
        {
            MortarRound = Instantiate(MortarProjectilePrefab,
            Barrel.transform.position + (Barrel.transform.forward * 1.25f),
            Barrel.transform.rotation);
        }
        else
        {
            MortarRound = Instantiate(MortarProjectilePrefab,
            Barrel.transform.position + (Barrel.transform.forward * 6f),
            Barrel.transform.rotation);
        }
        // A Coehorn round gets about a sixth of the push (9000–10000 against 54000–56000). It
        // receives no target or player marking and plays no sound.
        if (!CoehornMortar)
        {
            MortarRound.GetComponent<Rigidbody>().AddForce(MortarRound.transform.forward * Random.Range(54000f, 56000f));          // Add Impulse Force
            
            if (!PlayerOperating)                                                                                                   // AI
            {
                if (RefMortarAI != null)
                {
                    // This needs TargetMain to be set, which MortarAI.Aiming checks before calling
                    // FireMortar.
                    MortarRound.GetComponent<MortarProjectile>().TargetPos = RefMortarAI.TargetMain.transform.position;
                    MortarRound.GetComponent<MortarProjectile>().TargetPosSet = true;
                }
            }
            else                                                                                                                    // Player
            {
                MortarRound.GetComponent<MortarProjectile>().ShotByPlayer = true;
            }

            MortarAudioSource.Play();
        }
        else // Coehorn Mortar - Light Weight Shell
        {
            MortarRound.GetComponent<Rigidbody>().AddForce(MortarRound.transform.forward * Random.Range(9000f, 10000f));          // Add Impulse Force
        }

        ChargeExplosionParticles.SetActive(true);
        ChargeExplosionForwardParticles.SetActive(true);
        ChargeSmokeLingerParticles.SetActive(true);
        ChargeFireParticles.SetActive(true);

        // Invoke by name reaches these private methods after each delay in seconds, so every shot
        // schedules its own shutdowns.
        Invoke("SmokeLingerParticlesDisable", 6);
        Invoke("ParticlesDisable", 1.5f);
        Invoke("ChargeFireParticlesDisable", 4);
    }

    private void ParticlesDisable()
    {
        ChargeExplosionParticles.SetActive(false);
        ChargeExplosionForwardParticles.SetActive(false);
    }

    private void SmokeLingerParticlesDisable()
    {
        ChargeSmokeLingerParticles.SetActive(false);
    }

    private void ChargeFireParticlesDisable()
    {
        ChargeFireParticles.SetActive(false);
    }

    void Start()
    {
        
    }

}
