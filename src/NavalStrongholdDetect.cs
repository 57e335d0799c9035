/*
 * Trigger relay that adds a ship to the linked stronghold's Confederate or Union list when it
 * enters and removes it when it leaves, choosing the list by its IroncladControl faction.
 */
using UnityEngine;

public class NavalStrongholdDetect : MonoBehaviour {

	public NavalStrongholdControl RefNavalStrongholdControl;

	void OnTriggerEnter(Collider target){
		
		// Only objects tagged Ironclad or Steamer count, and both need IroncladControl. Factions
		// other than 1 or 2 are ignored.
		if(target.gameObject.tag == "Ironclad" || target.gameObject.tag == "Steamer") {
			if(target.gameObject.GetComponent<IroncladControl>().Faction == 1) {
				// The Contains check keeps a ship from being listed twice on repeated entry, and
				// UpdateStrongpoint runs only when the list actually changed.
				if(!RefNavalStrongholdControl.ConfederateShipsNear.Contains(target.gameObject)) {
					RefNavalStrongholdControl.ConfederateShipsNear.Add(target.gameObject);
					RefNavalStrongholdControl.UpdateStrongpoint();
				}
			}
			else if(target.gameObject.GetComponent<IroncladControl>().Faction == 2) {
				if(!RefNavalStrongholdControl.UnionShipsNear.Contains(target.gameObject)) {
					RefNavalStrongholdControl.UnionShipsNear.Add(target.gameObject);
					RefNavalStrongholdControl.UpdateStrongpoint();
				}
			}
		}
	}

	void OnTriggerExit(Collider target){

		if(target.gameObject.tag == "Ironclad" || target.gameObject.tag == "Steamer") {
			if(target.gameObject.GetComponent<IroncladControl>().Faction == 1) {
				if(RefNavalStrongholdControl.ConfederateShipsNear.Contains(target.gameObject)) {
					RefNavalStrongholdControl.ConfederateShipsNear.Remove(target.gameObject);
					RefNavalStrongholdControl.UpdateStrongpoint();
				}
			}
			else if(target.gameObject.GetComponent<IroncladControl>().Faction == 2) {
				if(RefNavalStrongholdControl.UnionShipsNear.Contains(target.gameObject)) {
					RefNavalStrongholdControl.UnionShipsNear.Remove(target.gameObject);
					RefNavalStrongholdControl.UpdateStrongpoint();
				}
			}
		}
	}

	void Start () { 
	
	}
}
