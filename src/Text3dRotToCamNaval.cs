/*
 * Once a second, turns a 3D text label toward the camera manager's active camera, or toward the
 * main camera when none is active, and scales it with distance. Order markers also show the
 * player's rounded distance between angle brackets.
 */
using UnityEngine;
using System.Collections;

public class Text3dRotToCamNaval : MonoBehaviour 
{
	public bool OrderMarkerType;
	private float RangeToPlayer;
	public bool OrderMarker;

	private TextMesh DisplayText;

	IEnumerator MainTimer()
	{
		while(true)
		{
			yield return new WaitForSeconds(1.0f);

			SetRangeToPlayer ();
			UpdateRotationScale();
		}
	}

	private void SetRangeToPlayer()
	{
		RangeToPlayer = Mathf.RoundToInt ((transform.position - PlayerMotor.Instance.transform.position).magnitude);
	}

	private void UpdateRotationScale()
	{
		if(CameraManager.Instance.CameraActive != null)
		{
			if (OrderMarkerType == true) 
			{
				DisplayText.text = ">" + RangeToPlayer.ToString () + "<";
			}
		
			// The label's point is moved to the camera's height, so the look vector is horizontal
			// and the label only turns around the vertical axis, never tilting.
			Vector3 v = new Vector3(transform.position.x, CameraManager.Instance.CameraActive.transform.position.y, transform.position.z) - CameraManager.Instance.CameraActive.transform.position;
			Quaternion q = Quaternion.LookRotation(v);
			transform.rotation = q;

			// Plain labels scale at 0.35 per unit of distance and order markers at 0.07, with no
			// clamp: at 100 units that is 35 versus 7.
			if(OrderMarker == false)
			{
				transform.localScale = new Vector3(v.magnitude * 0.35f, v.magnitude * 0.35f, 1.0f);
			}
			else
			{
				transform.localScale = new Vector3(v.magnitude * 0.07f, v.magnitude * 0.07f, 1.0f);
			}
		}
		else
		{
			if (OrderMarkerType == true) 
			{
				DisplayText.text = ">" + RangeToPlayer.ToString () + "<";
			}

			Vector3 v = new Vector3(transform.position.x, CameraManager.Instance.CameraMain.transform.position.y, transform.position.z) - CameraManager.Instance.CameraMain.transform.position;
			Quaternion q = Quaternion.LookRotation(v);
			transform.rotation = q;

			if(OrderMarker == false)
			{
				transform.localScale = new Vector3(v.magnitude * 0.35f, v.magnitude * 0.35f, 1.0f);
			}
			else
			{
				transform.localScale = new Vector3(v.magnitude * 0.07f, v.magnitude * 0.07f, 1.0f);
			}
		}
	}

	// Use this for initialization
	void Start () 
	{
		DisplayText = GetComponent<TextMesh>();
		StartCoroutine ("MainTimer");
	}
}
