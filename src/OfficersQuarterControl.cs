/*
 * Once a second, checks whether the player is close. If so, it refreshes and opens the officers'
 * quarter panel, and it closes the panel when the player moves away.
 */
using UnityEngine;
using System.Collections;

public class OfficersQuarterControl : MonoBehaviour {


	public bool PlayerNear;

	void Start () {
		StartCoroutine ("MainTimer");
	}	

	private IEnumerator MainTimer () {
		while (true) {
			yield return new WaitForSeconds (1f);
			CheckPlayerNear ();
		}
	}

	private void CheckPlayerNear(){
		// A squared distance below 4 means within 2 units.
		if ((transform.position - PlayerMotor.PlayerPos).sqrMagnitude < 4f) {
			PlayerNear = true;
			OfficersQuarterUI.Instance.UpdateUI ();
			OfficersQuarterUI.Instance.OfficersQuarterMainUI.SetActive (true);
			//player detect
		} else {
			// Closes only on the change from near to far, not on every poll while the player is
			// away.
			if (PlayerNear) {
				OfficersQuarterUI.Instance.OfficersQuarterMainUI.SetActive (false);
			}
			PlayerNear = false;
		}
	}
}
