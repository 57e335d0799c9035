/*
 * Rolls random starting stats, then every 30 seconds lowers Energy and shifts Loyalty by
 * OverseerManager's CoercionLevel (0, 1 or 2).
 */
using UnityEngine;
using System.Collections;

public class HumanStats : MonoBehaviour {

	public string Name;
	public float Health;
	public float Energy;
	public float Loyalty;
	public float Value;

	private IEnumerator MainTimer () {
		while (true) {
			yield return new WaitForSeconds (30);
			if (OverseerManager.Instance.CoercionLevel == 0) {
				Loyalty += 1;
				Energy -= 2;
			}
			else if (OverseerManager.Instance.CoercionLevel == 1) {
				Energy -= 4;
			}
			else if (OverseerManager.Instance.CoercionLevel == 2) {
				Loyalty -= 1;
				Energy -= 8;
			}
		}
	}
		
	void SetStartValues () {
		Health = 100f;
		// Integer Random.Range excludes its max, so Energy is 90 to 100, Loyalty 40 to 80 and
		// Value 50 to 150.
		Energy = Random.Range (90, 101);
		Loyalty = Random.Range (40, 81);
		Value = Random.Range (50, 151);
	}

	void Start () {
		SetStartValues ();
		StartCoroutine ("MainTimer");
	}
}
