/*
 * Tracks which warships of each faction are inside a naval stronghold, turns the head counts into
 * a control factor, and swaps the flags and blockade state to match. A detector component fills
 * the two ship lists and calls UpdateStrongpoint after each change. Faction 1 pairs with the
 * Confederate list and faction 2 with the Union list. Blockade changes are shown through
 * QuickTextUI and recorded on NavyManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NavalStrongholdControl : MonoBehaviour {
	public string StrongholdName;
	public int SectorNr;

	public bool PlayerNear;

	/// <summary>
	/// Ratio of Confederate to Union ships near: 1 with only Confederate ships, 0 with only Union
	/// ships, 0.5 with none, otherwise Confederate count divided by Union count, so it can exceed
	/// 1.
	/// </summary>
	public float ConfederateControlFactor;

	public int Faction;
	public int FactionStart;

	public GameObject ConfederateFlag;
	public GameObject UnionFlag;
	public GameObject NeutralFlag;

	public GameObject OrderMarker;

	public GameObject SoldierSpawnPrefab;

	/// <summary>
	/// Set by NeutralControl and cleared by ConfederateControl or UnionControl, so each blockade
	/// notice fires once per change.
	/// </summary>
	public bool Blockaded;

	public List<GameObject> UnionShipsNear = new List<GameObject>();
	public List<GameObject> ConfederateShipsNear = new List<GameObject>();

	/// <summary>
	/// Scratch lists that collect entries to drop after the scan, because removing inside the
	/// indexed loop would skip the item after each removal.
	/// </summary>
	private List<GameObject> UnionShipsMissing = new List<GameObject>();
	private List<GameObject> ConfederateShipsMissing = new List<GameObject>();

	public List<GameObject> DefensePositions = new List<GameObject>();

	public void UpdateStrongpoint () {
		for(int i = 0; i <= ConfederateShipsNear.Count - 1; i++) {
			if(ConfederateShipsNear[i] == null || ConfederateShipsNear[i].GetComponent<IroncladControl>().Destroyed) {
				ConfederateShipsMissing.Add(ConfederateShipsNear[i]);
			}
		}

		for(int i = 0; i <= UnionShipsNear.Count - 1; i++) {
			if(UnionShipsNear[i] == null || UnionShipsNear[i].GetComponent<IroncladControl>().Destroyed) {
				UnionShipsMissing.Add(UnionShipsNear[i]);
			}
		}

		for(int i = 0; i <= ConfederateShipsMissing.Count -1; i++) {
			ConfederateShipsNear.Remove(ConfederateShipsMissing[i]);
		}

		for(int i = 0; i <= UnionShipsMissing.Count -1; i++) {
			UnionShipsNear.Remove(UnionShipsMissing[i]);
		}

		// Example: 3 Confederate against 2 Union gives 1.5, 1 against 4 gives 0.25, and 2 against
		// 4 gives exactly 0.5, which changes nothing below.
		if(UnionShipsNear.Count <= 0) {
			if(ConfederateShipsNear.Count > 0) {
				ConfederateControlFactor = 1;
			}
			else {
				ConfederateControlFactor = 0.5f;
			}
		}
		else if(ConfederateShipsNear.Count <= 0) {
			if(UnionShipsNear.Count > 0) {
				ConfederateControlFactor = 0;
			}
			else {
				ConfederateControlFactor = 0.5f;
			}
		}
		else {
			ConfederateControlFactor = (float)ConfederateShipsNear.Count / UnionShipsNear.Count;
		}

		// Below 0.5, a faction 2 stronghold gets UnionControl and a faction 1 stronghold goes
		// neutral. Faction itself is never changed here.
		if(ConfederateControlFactor < 0.5f) {
			if(Faction != 1) {
				if(Faction == 2) {
					UnionControl();
				}
			}
			else {
				NeutralControl();
			}
		}
		else if(ConfederateControlFactor > 0.5f) {
			if(Faction != 1) {
				if(Faction != 2) {
				}
				else{
					NeutralControl();
				}
			}
			else {
				ConfederateControl();
			}
		}
		else {
			
		}
			
	}

	private void NeutralControl() {
		NeutralFlag.SetActive(true);
		ConfederateFlag.SetActive(false);
		UnionFlag.SetActive(false);

		if(!Blockaded) {
			DockBlackade();
			Blockaded = true;
		}
	}

	private void ConfederateControl() {
		ConfederateFlag.SetActive(true);
		UnionFlag.SetActive(false);
		NeutralFlag.SetActive(false);

		if(Blockaded) {
			BlockadeLifted();
			Blockaded = false;
		}
	}

	private void UnionControl() {
		ConfederateFlag.SetActive(false);
		UnionFlag.SetActive(true);
		NeutralFlag.SetActive(false);

		if(Blockaded) {
			BlockadeLifted();
			Blockaded = false;
		}
	}

	private void DockBlackade() {
		QuickTextUI.Instance.SetText ("Dock Blockade!");
		if(Faction == 1) {
			NavyManager.Instance.DockBlockedCSN = this.gameObject;
		}
		else if(Faction == 2) {
			NavyManager.Instance.DockBlockedUnion = this.gameObject;
		}
	}

	/// <summary>
	/// Clears the NavyManager entry only while it still points at this stronghold, so a blockade
	/// recorded by another stronghold stays.
	/// </summary>
	private void BlockadeLifted() {
		QuickTextUI.Instance.SetText ("Blockade is lifted!");
		if(Faction == 1) {
			if(NavyManager.Instance.DockBlockedCSN == this.gameObject) {
				NavyManager.Instance.DockBlockedCSN = null;
			}
		}
		else if(Faction == 2) {
			if(NavyManager.Instance.DockBlockedUnion == this.gameObject) {
				NavyManager.Instance.DockBlockedUnion = null;
			}
		}
	}

	private IEnumerator MainTimer () {
		while (true) {
			yield return new WaitForSeconds(10f);
		}
	}

	private void RandomTimerStart(){
		StartCoroutine ("MainTimer");
	}

	void Start () {
		// Starts MainTimer after a random delay of 0 to 9 seconds. FactionStart keeps the faction
		// set before play.
		Invoke ("RandomTimerStart",Random.Range(0f,9f));
		FactionStart = Faction;
	}
}
