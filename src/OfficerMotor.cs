using UnityEngine;

/// <summary>
/// Empty component; it has no behaviour, and movement is handled elsewhere.
/// </summary>
public class OfficerMotor : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
