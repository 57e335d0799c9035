/*
 * Steers an AI ironclad and picks its target. MainTimer calls ShipNavUpdate every 1, 2 or 3
 * seconds to set the motor's TurnLeftRight, either from the collision flags or as a random drift.
 * TargetingTimer calls TargetSelection every 4 seconds while EnemyShipsNear has entries.
 * TargetSelection takes the first live ship within TargetRemovalRange and removes out-of-range or
 * destroyed entries from the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IroncladAI : MonoBehaviour {
	
	public IroncladMotor RefIroncladMotor;
	public GameObject NavColL;
	public GameObject NavColR;
	public GameObject ShipDetect;
	public GameObject LandTargetDetect;
	public List<GameObject> EnemyShipsNear = new List<GameObject>();
	public GameObject TargetMain;
	public float TargetMainDistanceSqr;
	public float TargetRemovalRange = 800;
	public bool LeftCollision;
	public bool RightCollision;
	public List<GameObject> TargetsToRemove = new List<GameObject>();
	public List<GameObject> EnemySoldiersNear = new List<GameObject>();

	private IEnumerator MainTimer () {
		while (true) {
			yield return new WaitForSeconds (Random.Range (1, 4));
			ShipNavUpdate();
		}
	}

	private IEnumerator TargetingTimer () {
		while (true) {
			yield return new WaitForSeconds (4);
			if (EnemyShipsNear.Count > 0) {
				TargetSelection();
			}}
	}
			

	// Potential problem: AI flow doesn't prioritizing landtargets so actively could ignore them
	// ... in favor of some destroyer that came into the fray.
	public void TargetSelection () {
		// Scans in list order, so the earliest live ship in range wins, not the nearest. Entries
		// skipped before it are queued for removal; entries after it wait for a later pass.
		for (int i = 0; i <= (EnemyShipsNear.Count-1); i++) {
			float CheckDistanceSqr = (transform.position - EnemyShipsNear [i].transform.position).sqrMagnitude;
			// Comparing squared distances avoids a square root; the default range of 800 compares
			// against 640000.
			if (CheckDistanceSqr > (TargetRemovalRange * TargetRemovalRange)) {
				TargetsToRemove.Add(EnemyShipsNear[i]);
			} 
			else if (!EnemyShipsNear[i].GetComponent<IroncladControl>().Destroyed) {
				TargetMain = EnemyShipsNear[i];
				TargetMainDistanceSqr = CheckDistanceSqr;
				break;
			}
			else {
				TargetsToRemove.Add(EnemyShipsNear[i]);
			}
		}
		// Clear the TargetMain for ship if the main target is destroyed.
		if (TargetMain != null) {
			if (TargetMain.GetComponent<IroncladControl>().Destroyed) {
				TargetMain = null;
			}}
		// Drop out-of-range and destroyed ships from the list.
		if (TargetsToRemove.Count > 0) {
			// Removal goes through a second list so that EnemyShipsNear is not changed while the
			// loop above indexes it.
			for (int a = 0; a <= (TargetsToRemove.Count-1); a++) {
				EnemyShipsNear.Remove (TargetsToRemove[a]);}
			TargetsToRemove.Clear ();
		}
	}

	void Targetting () {
	}

	void Start () {
		StartCoroutine ("MainTimer");
		StartCoroutine ("TargetingTimer");
	}

	void ShipNavUpdate () {
		// Blocked on both sides gives 1, a left block gives 0.8 and a right block gives -0.8.
		if (LeftCollision && RightCollision) {
			RefIroncladMotor.TurnLeftRight = 1;
		}

		else if (LeftCollision) {
			RefIroncladMotor.TurnLeftRight = 0.8f;}
		else if (RightCollision) {
			RefIroncladMotor.TurnLeftRight = -0.8f;}
		
		else if (Random.value > 0.25f) {
			RefIroncladMotor.TurnLeftRight = 0;
		}

		else if (Random.value > 0.5f) {
			RefIroncladMotor.TurnLeftRight = 0.25f;
		}

		else {
			RefIroncladMotor.TurnLeftRight = -0.25f;
		}
	}
}
