/*
 * Puts a distant AI ship to sleep and wakes it when the player comes back. Every 8 seconds
 * MainTimer compares the ship's distance from the player with DisablingRange. It also updates
 * waypoint sailing while the strategy manager has a primary navy waypoint, and toggles the motor's
 * Reverse flag. DisableShip and ActivateShip switch the motor, AI and collision scripts, the
 * rigidbody and three child objects together. ShipDisabled keeps each switch from running twice.
 * Start caches the component references that the timer uses.
 */
using UnityEngine;
using System.Collections;

// Script to control usage and timing of enabling/disabling of other scripts and game object scripts.
// Temporarily disables AI ships that are far from the player.

public class IroncladCTRL : MonoBehaviour {

	public GameObject ShipObject;
	public GameObject Detection;
	public GameObject NavCols;
	public GameObject TextDisplay;
	public GameObject HealthBar;
	public float DisablingRange = 1000f;
	bool ShipDisabled;

	// Script component references.
	IroncladMotor RefIroncladMotor;
	IroncladAI RefIroncladAI;
	IroncladCol RefIroncladCol;
	Rigidbody ShipRigidbody;

	private IEnumerator MainTimer () {
		while (true) {
			yield return new WaitForSeconds(8f);

			CheckRange();

			// Send the ship back towards the branch waypoint when one is set.
			if (UnionStrategyManager.Instance.NavyWaypointPrimary != null) {
				CheckReturnToWaypoint();}

			// Reverse lasts one 8-second tick: if it is set, it is cleared; otherwise a ship
			// moving slower than 3 either way, for example Speed -2, is put into reverse.
			if (RefIroncladMotor.Reverse) {
				RefIroncladMotor.Reverse = false;}
			else if (Mathf.Abs (RefIroncladMotor.Speed) < 3f) {
				RefIroncladMotor.Reverse = true;}
		}
	}

	void CheckRange () {
		// Check only against the player motor and assume that the player is nearby when the player
		// is controlling a vehicle.
		if ((transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude > (DisablingRange*DisablingRange)) {
			// In sectors 6 and 11 a distant ship is never disabled, and a ship that is already
			// disabled stays so until the player is back in range.
			if (WarManager.Instance.ActiveSector != 6 && WarManager.Instance.ActiveSector != 11) {
				AutoDestructionRisk();
				if (!ShipDisabled) {
					DisableShip ();
					ShipDisabled = true;
				}
			}}
		else if (ShipDisabled) {
			ActivateShip();
			ShipDisabled = false;
		}
	}

	void CheckReturnToWaypoint () {
		if (WarManager.Instance.ActiveSector == 6) {
			if (RefIroncladMotor.RefIroncladControl.ShipType == 1) {
				// 62500 is 250 squared: a ShipType 1 ship of faction 2 farther than 250 units
				// heads for the primary waypoint, and any ShipType 1 ship closer than that stops
				// sailing.
				if ((transform.position - UnionStrategyManager.Instance.NavyWaypointPrimary.transform.position).sqrMagnitude > 62500) {
					if (RefIroncladMotor.RefIroncladControl.Faction == 2) {
						RefIroncladMotor.Waypoint = UnionStrategyManager.Instance.NavyWaypointPrimary.transform.position;
						// Ships in Opmode 1 receive the waypoint but are not switched to sailing
						// toward it.
						if (RefIroncladMotor.Opmode != 1) {
							RefIroncladMotor.SailingToWaypoint = true;
						}
					}
				}
				else {
					RefIroncladMotor.SailingToWaypoint = false;
				}

			}

			else if (RefIroncladMotor.RefIroncladControl.ShipType == 2) {
				if (RefIroncladMotor.RefIroncladControl.Marines > 0) {
					// 100 is 10 squared: a ShipType 2 ship carrying marines sails to the landing
					// position until it is within 10 units; with no marines it stops sailing.
					if ((transform.position - UnionStrategyManager.Instance.NavyLandMarinesPosition.transform.position).sqrMagnitude > 100) {
						if (RefIroncladMotor.RefIroncladControl.Faction == 2) {
							RefIroncladMotor.Waypoint = UnionStrategyManager.Instance.NavyLandMarinesPosition.transform.position;
							if (RefIroncladMotor.Opmode != 1) {
								RefIroncladMotor.SailingToWaypoint = true;
							}
						}
					} 
					else {
						RefIroncladMotor.SailingToWaypoint = false;
					}
				}
				else {
					RefIroncladMotor.SailingToWaypoint = false;
				}
			}
		}
	}

	void DisableShip () {

		// Each reference is null-checked because Start assigns it only when that component exists
		// on this object.
		if (RefIroncladMotor != null) {
			RefIroncladMotor.enabled = false;}
		if (RefIroncladAI != null) {
			RefIroncladAI.enabled = false;}
		if (RefIroncladCol != null) {
			RefIroncladCol.enabled = false;}
		if (ShipRigidbody != null) {
			ShipRigidbody.Sleep ();}

		if (ShipObject != null) {
			ShipObject.SetActive (false);}
		if (Detection != null) {
			Detection.SetActive (false);}
		if (NavCols != null) {
			NavCols.SetActive (false);}
	}

	// Reverse of the above to completely reactivate ship when the player comes back within DisablingRange.
	void ActivateShip () {

		if (RefIroncladMotor != null) {
			RefIroncladMotor.enabled = true;
		}
		if (RefIroncladAI != null) {
			RefIroncladAI.enabled = true;
		}
		if (RefIroncladCol != null) {
			RefIroncladCol.enabled = true;
		}
		if (ShipRigidbody != null) {
			ShipRigidbody.WakeUp ();
		}

		if (ShipObject != null) {
			ShipObject.SetActive (true);}
		if (Detection != null) {
			Detection.SetActive (true);}
		if (NavCols != null) {
			NavCols.SetActive (true);
		}
	}

	void AutoDestructionRisk () {
	}

	void Start () {
		// The coroutine first acts after its 8-second wait, so the references cached below are set
		// before CheckRange or the Reverse logic uses them.
		StartCoroutine("MainTimer");

		if (GetComponent<IroncladMotor>() != null) {
			RefIroncladMotor = GetComponent<IroncladMotor>();}
		if (GetComponent<IroncladAI>() != null) {
			RefIroncladAI = GetComponent<IroncladAI>();}
		if (GetComponent<IroncladCol>() != null) {
			RefIroncladCol = GetComponent<IroncladCol>();}
		if (GetComponent<Rigidbody>() != null) {
			ShipRigidbody = GetComponent<Rigidbody>();}
	}
}
