/*
 * Defines a coroutine that loops forever, waiting a random 1 to 6 seconds each pass.
 */
using UnityEngine;
using System.Collections;

public class HospitalControl : MonoBehaviour {

	private IEnumerator MainTimer () {
		while (true) {
			yield return new WaitForSeconds (Random.Range (1f, 6f));
			}
		}

	void PlayRandomSoundChance () {
	}

	void Start () {
	}
}
