/*
 * A trigger volume that tells any entering ironclad it is near a dock, passing that dock's
 * faction, and clears the flag when the ironclad leaves.
 */
using UnityEngine;

public class DockDetect : MonoBehaviour {

	public DockControl RefDockControl;


	void OnTriggerEnter (Collider target) {
		if (target.GetComponent<IroncladControl> () != null) {
			target.GetComponent<IroncladControl>().NearDockTrue(RefDockControl.Faction);
		}
	}

	void OnTriggerExit (Collider target) {
		if (target.GetComponent<IroncladControl> () != null) {
			target.GetComponent<IroncladControl>().NearDockFalse();
		}
	}

	void Start () {
	
	}

}
