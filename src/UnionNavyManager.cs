/*
 * Spawns Union ships from prefabs at a dock picked at random from DocksInSector, placing each at
 * that dock's DockControl.ShipSpawnPos with no rotation. Ironclads, steamer gunboats and mortar
 * barges are appended to their lists as they spawn, and the newest instance of each kind is also
 * held in a private field. Instance is set in Awake, and reinforcement counts and iron and wood
 * costs are Inspector values.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnionNavyManager : MonoBehaviour
{
    public static UnionNavyManager Instance;

    public List<GameObject> Ironclads = new List<GameObject>();
    public List<GameObject> SteamerGunboats = new List<GameObject>();
    public List<GameObject> MortarBarges = new List<GameObject>();

    public List<GameObject> DocksInSector = new List<GameObject>();

    public GameObject IroncladPrefab;
    public GameObject SteamerGunboatPrefab;
    public GameObject SteamerPrefab;
    public GameObject MortarBargePrefab;

    public int IroncladReinforcements;
    public int SteamerGunboatReinforcements;
    public int MortarBargeReinforcements;

    GameObject Ironclad;
    GameObject SteamerGunboat;
    GameObject Steamer;
    GameObject MortarBarge;

    public int IroncladCostIron;
    public int IroncladCostWood;

    public int SteamerGunboatCostIron;
    public int SteamerGunboatCostWood;

    public int SteamerCostIron;
    public int SteamerCostWood;

    public int MortarBargeCostIron;
    public int MortarBargeCostWood;

    void Awake()
    {
        Instance = this;
    }

    // Start is called once in the beginning before Update
    void Start()
    {

    }
    public void SpawnIroncladAtDock()
    {
        // The integer Random.Range excludes its upper bound, so with three docks the index is 0, 1
        // or 2. With no docks it is 0, and indexing the empty list throws.
        Ironclad = Instantiate(IroncladPrefab, DocksInSector[Random.Range(0, DocksInSector.Count)].GetComponent<DockControl>().ShipSpawnPos.transform.position, Quaternion.Euler(0, 0, 0)) as GameObject;
        Ironclads.Add(Ironclad);
    }

    public void SpawnSteamerGunboatAtDock()
    {
        SteamerGunboat = Instantiate(SteamerGunboatPrefab, DocksInSector[Random.Range(0, DocksInSector.Count)].GetComponent<DockControl>().ShipSpawnPos.transform.position, Quaternion.Euler(0, 0, 0)) as GameObject;
        SteamerGunboats.Add(SteamerGunboat);
    }

    public void SpawnSteamerAtDock()
    {
        // The steamer is kept only in the Steamer field and is not added to any list, so each new
        // spawn replaces the previous reference.
        Steamer = Instantiate(SteamerPrefab, DocksInSector[Random.Range(0, DocksInSector.Count)].GetComponent<DockControl>().ShipSpawnPos.transform.position, Quaternion.Euler(0, 0, 0)) as GameObject;
    }

    public void SpawnMortarBargeAtDock()
    {
        MortarBarge = Instantiate(MortarBargePrefab, DocksInSector[Random.Range(0, DocksInSector.Count)].GetComponent<DockControl>().ShipSpawnPos.transform.position, Quaternion.Euler(0, 0, 0)) as GameObject;
        MortarBarges.Add(MortarBarge);
    }
}
