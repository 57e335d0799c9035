/*
 * Keeps the Confederate fleet topped up by spending the shared iron and wood stocks held in
 * ResManager. A coroutine started in Start wakes every 6 to 8 seconds. When a ship type is below
 * its quota and both of its costs are affordable, it deducts the costs and calls the matching
 * spawn method. Each spawn method instantiates a prefab at the ShipSpawnPos of a random dock in
 * DocksInSector. Ironclads, gunboats and mortar barges are recorded in their lists, and the quota
 * checks count those lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConfederacyNavyManager : MonoBehaviour
{
	public static ConfederacyNavyManager Instance;

	public GameObject IroncladPrefab;
	public GameObject SteamerGunboatPrefab;
	public GameObject SteamerPrefab;
	public GameObject MortarBargePrefab;

	public List<GameObject> Ironclads = new List<GameObject> ();
	public List<GameObject> SteamerGunboats = new List<GameObject> ();
	public List<GameObject> MortarBarges = new List<GameObject> ();
	public List<GameObject> TorpedoMines = new List<GameObject> ();
	public List<GameObject> DocksInSector = new List<GameObject> ();

	public int IroncladReinforcements;
	public int SteamerGunboatReinforcements;
	public int MortarBargeReinforcements;

	private GameObject Ironclad;
	private GameObject SteamerGunboat;
	private GameObject Steamer;
	private GameObject MortarBarge;

	public int IroncladCostIron;
	public int IroncladCostWood;
	public int SteamerGunboatCostIron;
	public int SteamerGunboatCostWood;
	public int SteamerCostIron;
	public int SteamerCostWood;
	public int MortarBargeCostIron;
	public int MortarBargeCostWood;

	IEnumerator ShipRespawnTimer()
	{
		for (;;) 
		{
			// Random.Range with int arguments excludes its maximum, so the wait is 6, 7 or 8
			// seconds.
			yield return new WaitForSeconds (Random.Range (6, 9));

			// An ironclad is replaced only when the list is empty, so respawning depends on
			// Ironclads shrinking back to zero.
			if (Ironclads.Count == 0)
			{
				if (IroncladCostIron <= ResManager.Instance.Iron && IroncladCostWood <= ResManager.Instance.Wood) 
				{
					ResManager.Instance.Iron -= IroncladCostIron;
					ResManager.Instance.Wood -= IroncladCostWood;
					SpawnIroncladAtDock ();
				}
			}

			// Up to two gunboats are kept: a spawn happens at a count of 0 or 1 and at most once
			// per tick, so an empty fleet needs two affordable ticks to reach 2.
			if (SteamerGunboats.Count <= 1)
			{
				if (SteamerGunboatCostIron <= ResManager.Instance.Iron && SteamerGunboatCostWood <= ResManager.Instance.Wood) 
				{
					ResManager.Instance.Iron -= SteamerGunboatCostIron;
					ResManager.Instance.Wood -= SteamerGunboatCostWood;
					SpawnSteamerGunboatAtDock ();
				}
			}
		}
	}

	/// <summary>
	/// DocksInSector must hold at least one dock carrying a DockControl. Random.Range(0, Count)
	/// picks an index from 0 to Count-1, and on an empty list the index 0 throws.
	/// </summary>
	public void SpawnIroncladAtDock ()
	{
		Ironclad = (GameObject)Instantiate (IroncladPrefab, DocksInSector [Random.Range (0, DocksInSector.Count)].GetComponent<DockControl> ().ShipSpawnPos.transform.position, Quaternion.Euler(0,0,0));
		Ironclads.Add (Ironclad);
	}
		
	public void SpawnSteamerGunboatAtDock ()
	{
		SteamerGunboat = (GameObject)Instantiate (SteamerGunboatPrefab, DocksInSector [Random.Range (0, DocksInSector.Count)].GetComponent<DockControl> ().ShipSpawnPos.transform.position, Quaternion.Euler(0,0,0));
		SteamerGunboats.Add (SteamerGunboat);
	}

	public void SpawnSteamerAtDock ()
	{
		Steamer = (GameObject)Instantiate (SteamerPrefab, DocksInSector [Random.Range (0, DocksInSector.Count)].GetComponent<DockControl> ().ShipSpawnPos.transform.position, Quaternion.Euler(0,0,0));
	}

	public void SpawnMortarBargeAtDock ()
	{
		MortarBarge = (GameObject)Instantiate (MortarBargePrefab, DocksInSector [Random.Range (0, DocksInSector.Count)].GetComponent<DockControl> ().ShipSpawnPos.transform.position, Quaternion.Euler(0,0,0));
		MortarBarges.Add (MortarBarge);
	}
		
	void Awake ()
	{
		// Set in Awake so that other objects can reach this manager from their own Start.
		Instance = this;
	}

	void Start ()
	{
		StartCoroutine ("ShipRespawnTimer");
	}

}
