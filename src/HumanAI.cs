/*
 * Keeps the NearBase flag, which CheckTentDistance sets from a square of half-width Arearange
 * around RallyPoint; HumanMotor reads it to leave chase mode.
 */
using UnityEngine;
using System.Collections;

public class HumanAI : MonoBehaviour {

	public GameObject Ski;
	public int Arearange;
	public Vector3 RallyPoint;
	public bool NearBase;

	/// <summary>
	/// Both axis offsets must lie strictly inside ±Arearange, so with Arearange 10 an x offset of
	/// exactly 10 gives false.
	/// </summary>
	void CheckTentDistance () {
		if (transform.position.x - RallyPoint.x < Arearange) {
			if (transform.position.x - RallyPoint.x > -Arearange) {
				if (transform.position.z - RallyPoint.z < Arearange) {
					if (transform.position.z - RallyPoint.z > -Arearange) {
						NearBase = true;
					}
					else
						NearBase = false;
				}
				else
					NearBase = false;
			}
			else
				NearBase = false;
		}
		else
			NearBase = false;
	}

	private IEnumerator MainTimer () {
		while (true) {
			yield return new WaitForSeconds (1.0f);
		}
	}
		

	void Start () {
		StartCoroutine ("MainTimer");
	}

}
