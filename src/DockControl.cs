/*
 * Stores a dock's faction and spawn point, and turns the spawn point 90 degrees about Y when
 * InverseSpawnDirection is set.
 */
using UnityEngine;

public class DockControl : MonoBehaviour {

	public int Faction;
	public GameObject ShipSpawnPos;
	public bool InverseSpawnDirection; // For north wall dock.
	public int ShipsBlockingDockSpace;

	void Start () {
		if (InverseSpawnDirection){
			ShipSpawnPos.transform.localRotation = Quaternion.Euler (0,90,0);}
	}
}
