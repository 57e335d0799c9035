/*
 * Keeps a 3D text label facing the main camera and enlarges it with distance. An order marker also
 * shows the player's rounded distance between angle brackets. A coroutine recomputes that distance
 * once a second, while facing and scale are applied every physics step.
 */
using UnityEngine;
using System.Collections;

public class Text3dRotToCam : MonoBehaviour 
{
	public bool OrderMarkerType;

	private TextMesh DisplayText;
	private float RangeToPlayer;

	IEnumerator MainTimer()
	{
		while(true)
		{
			yield return new WaitForSeconds(1.0f);
			
			SetRangeToPlayer ();
		}
	}

	private void SetRangeToPlayer()
	{
		RangeToPlayer = Mathf.RoundToInt ((transform.position - PlayerMotor.Instance.transform.position).magnitude);
	}

	// called when this gameObject is enabled
	private void OnEnable()
	{
		StopCoroutine ("MainTimer");
		StartCoroutine("MainTimer");
	}

	// Use this for initialization
	void Start () 
	{
		DisplayText = GetComponent<TextMesh>();
		StartCoroutine ("MainTimer");
	}
	
	private void FixedUpdate () 
	{
		if (OrderMarkerType == true) 
		{
			DisplayText.text = ">" + RangeToPlayer.ToString () + "<";
		}

		Vector3 v = transform.position - CameraMainControl.Instance.transform.position;
		Quaternion q = Quaternion.LookRotation(v);
		transform.rotation = q;

		// Scale is 0.075 per unit of camera distance, clamped to 1–500: at 40 units the label is 3
		// times its base size.
		transform.localScale = new Vector3(Mathf.Clamp(v.magnitude * 0.075f, 1.0f, 500.0f), Mathf.Clamp(v.magnitude * 0.075f, 1.0f, 500.0f), 1.0f);
	}
}
