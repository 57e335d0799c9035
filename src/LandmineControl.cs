/*
 * Puts a landmine into its exploded state: the mesh is hidden, the damage trigger, smoke and fire
 * are switched on, a blast sound plays, and the whole object is destroyed four seconds later.
 */
using UnityEngine;

public class LandmineControl : MonoBehaviour 
{
	public int Sector;
	public int Faction;
	public bool PlantedByPlayer;

	public MeshRenderer LandmineMeshRend;
	public GameObject LandmineDmgCol;
	public GameObject LandmineSmokeParticleSystem;
	public GameObject LandmineFireParticleSystem;
	public AudioSource LandmineAudioSource;

	public void Explode()
	{
		LandmineMeshRend.enabled = false;
		LandmineDmgCol.SetActive (true);
		LandmineSmokeParticleSystem.SetActive (true);
		LandmineFireParticleSystem.SetActive (true);
		LandmineAudioSource.PlayOneShot (SoundClips.Instance.CannonShellExplosion);
		// The four-second delay lets the smoke, fire and sound play out before the object is
		// removed.
		Invoke("SelfDestruct", 4.0f);
	}

	private void SelfDestruct()
	{
		Destroy (gameObject);
	}

	// Use this for initialization
	void Start () 
	{

	}
}
