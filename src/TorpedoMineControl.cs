/*
 * A naval mine that damages an ironclad once and then cleans itself up. MineExplosion, guarded by
 * Exploded, spawns three effect prefabs, removes 50 HP and pushes the ship's rigidbody. It then
 * hides the mesh, disables the collider and schedules removal of the effects at 8 seconds and of
 * itself at 9 seconds.
 */
using UnityEngine;

public class TorpedoMineControl : MonoBehaviour
{
    public int Faction;
    public bool Exploded;
    public GameObject MineMeshes;
    public CapsuleCollider CapsuleCol;
    public GameObject MineExplosionBlastPrefab;
    public GameObject MineExplosionShockwavePrefab;
    public GameObject MineExplosionSmokePrefab;
    private GameObject MineExplosionBlast;
    private GameObject MineExplosionShockwave;
    private GameObject MineExplosionSmoke;
    public GameObject TextDisplay;
    public AudioSource ExplosionAudioSource;

    public void MineExplosion(GameObject shiphit)
    {
        if (!Exploded)
        {
            ExplosionParticles();

            // shiphit must carry IroncladControl; HP is lowered before UpdateHP is called to
            // refresh it.
            shiphit.GetComponent<IroncladControl>().HP -= 50;

            shiphit.GetComponent<IroncladControl>().UpdateHP();

            // Pushes with force 1000 from the mine's position, reaching up to 8 units.
            shiphit.GetComponent<IroncladControl>().BoatRigidbody.AddExplosionForce(1000, transform.position, 8);

            ExplosionAudioSource.enabled = true;

            MineMeshes.SetActive(false);

            // Turning off the collider and setting Exploded stop repeat hits during the 9 seconds
            // before the object is destroyed.
            CapsuleCol.enabled = false;

            // The effects are separate objects and are not removed by SelfDestruct, so they are
            // cleared one second before the mine.
            Invoke("DestroyParticles", 8);

            Invoke("SelfDestruct", 9);

            Exploded = true;
        }
    }

    void ExplosionParticles()
    {
        MineExplosionBlast = Instantiate(MineExplosionBlastPrefab, transform.position, Quaternion.Euler(0, 0, 0)) as GameObject;
        MineExplosionShockwave = Instantiate(MineExplosionShockwavePrefab, transform.position, Quaternion.Euler(0, 0, 0)) as GameObject;
        MineExplosionSmoke = Instantiate(MineExplosionSmokePrefab, transform.position, Quaternion.Euler(0, 0, 0)) as GameObject;
    }

    void DestroyParticles()
    {
        Destroy(MineExplosionBlast);
        Destroy(MineExplosionShockwave);
        Destroy(MineExplosionSmoke);
    }

    void SelfDestruct()
    {
        Destroy(gameObject);
    }

    void Start()
    {
        // TextDisplay shows for faction 1 when UnionFaction is false, and for any other faction
        // when it is true.
        if (GameManager.Instance.UnionFaction == false)
        {
            if (Faction == 1)
            {
                TextDisplay.SetActive(true);
            }
            else
            {
                TextDisplay.SetActive(false);
            }
        }
        else
        {
            if (Faction == 1)
            {
                TextDisplay.SetActive(false);
            }
            else
            {
                TextDisplay.SetActive(true);
            }
        }
    }
}
