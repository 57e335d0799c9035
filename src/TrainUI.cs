/*
 * Handles the player's train controls for the train manager's active train: boarding, driving,
 * reversing, leaving, and switching to its front camera or front cannon. The buttons set flags on
 * TrainEngine and PlayerMotor and swap which of the three panels is shown; boarding goes straight
 * on to operating. While the operating panel is visible, a steam gauge arrow follows the train's
 * speed each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainUI : MonoBehaviour 
{
	public static TrainUI Instance;

	public GameObject NearTrainUI;
	public GameObject OnTrainUI;
	public GameObject OperateTrainUI;

	public Slider SteamSlider;
	public RawImage SteamGaugeArrow;

	/// <summary>
	/// Start calls this once, so the manager holds the slider's initial value before any change.
	/// </summary>
	public void SteamSliderValueUpdate()
	{
		TrainManager.Instance.SteamSliderValue = SteamSlider.value;
	}

	private void SteamGaugeArrowUpdate()
	{
		// The arrow starts at 135 degrees and turns 18 degrees per unit of speed in either
		// direction: speed 5 or -5 gives 135 - 90 = 45 degrees.
		SteamGaugeArrow.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 135.0f - Mathf.Abs(TrainManager.Instance.ActiveTrain.GetComponent<TrainEngine>().SpeedCurrent * 18.0f));
	}

	public void ReversePower()
	{
		// Each call flips the active engine's reverse flag.
		if (TrainManager.Instance.ActiveTrain.GetComponent<TrainEngine> ().ReversePower == false) 
		{
			TrainManager.Instance.ActiveTrain.GetComponent<TrainEngine> ().ReversePower = true;
		} 
		else 
		{
			TrainManager.Instance.ActiveTrain.GetComponent<TrainEngine>().ReversePower = false;
		}
	}

	public void BoardTrain ()
	{
		PlayerMotor.Instance.OnTrain = true;
		// The player is moved to the engine's boarding point and parented to the train, so it
		// rides along.
		PlayerMotor.Instance.transform.position = TrainManager.Instance.ActiveTrain.GetComponent<TrainEngine> ().BoardPos.transform.position;
		PlayerMotor.Instance.transform.SetParent(TrainManager.Instance.ActiveTrain.transform);

		OnTrainUI.SetActive (true);
		NearTrainUI.SetActive (false);

		OperateTrain ();
	}

	public void OperateTrain()
	{
		TrainManager.Instance.ActiveTrain.GetComponent<TrainEngine>().PlayerDriving = true;
		OnTrainUI.SetActive (false);
		OperateTrainUI.SetActive (true);

		TrainManager.Instance.ActiveTrain.GetComponent<TrainEngine> ().StartTrain ();
		TrainManager.Instance.ActiveTrain.GetComponent<TrainEngine>().OperateTrain();
	}

	public void ExitTrain()
	{
		PlayerMotor.Instance.OnTrain = false;
		// Unparenting keeps the player's current world position, so the player stays where the
		// train stood.
		PlayerMotor.Instance.transform.SetParent (null);

		Instance.OperateTrainUI.SetActive (false);

		if(TrainManager.Instance.ActiveTrain.GetComponent<TrainEngine> () != null)
		{
			TrainManager.Instance.ActiveTrain.GetComponent<TrainEngine> ().ExitTrain();
		}
	}

	public void FrontCamera()
	{
		// With a front cannon, the player is attached 1.5 units behind it, made kinematic and
		// given the cannon panels. Without one, each call toggles the front camera on or off.
		if(TrainManager.Instance.ActiveTrain.GetComponent<TrainEngine>().FrontCannonScript != null)
		{
			CameraManager.Instance.CameraActive = TrainManager.Instance.ActiveTrain.GetComponent<TrainEngine> ().FrontCannonCamera;
			TrainManager.Instance.ActiveTrain.GetComponent<TrainEngine>().FrontCannonCamera.gameObject.SetActive(true);
			ArtilleryManager.Instance.ActiveCannon = TrainManager.Instance.ActiveTrain.GetComponent<TrainEngine> ().FrontCannonScript.gameObject;

			PlayerMotor.Instance.transform.SetParent(ArtilleryManager.Instance.ActiveCannon.transform);
			PlayerMotor.Instance.transform.localPosition = new Vector3(0.0f, 0.0f, -1.5f);
			ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().PlayerOperating = true;

			ArtilleryManager.Instance.CannonType = 1;

			Instance.OperateTrainUI.SetActive(false);
			GameMainUI.Instance.CannonUI.SetActive(true);
			GameMainUI.Instance.CannonOperateUI.SetActive(true);
			GameMainUI.Instance.CannonNearUI.SetActive(false);
			GameMainUI.Instance.SoldierUI.SetActive(false);

			TrainManager.Instance.UsingTrainFrontCannon = true;
			PlayerMotor.Instance.UsingCannon = true;
			PlayerMotor.Instance.PlayerRigidbody.isKinematic = true;
		}
		else
		{
			if(TrainManager.Instance.ActiveTrain.GetComponent<TrainEngine>().FrontCamera.gameObject.activeSelf == false)
			{
				TrainManager.Instance.UsingTrainFrontCamera = true;
				CameraManager.Instance.CameraActive = TrainManager.Instance.ActiveTrain.GetComponent<TrainEngine>().FrontCamera;
				TrainManager.Instance.ActiveTrain.GetComponent<TrainEngine>().FrontCamera.gameObject.SetActive(true);
			}
			else
			{
				TrainManager.Instance.UsingTrainFrontCamera = false;
				CameraManager.Instance.CameraActive = CameraManager.Instance.CameraMain;
				TrainManager.Instance.ActiveTrain.GetComponent<TrainEngine>().FrontCamera.gameObject.SetActive(false);
			}
		}		
	}

	public void ExitFrontCamera()
	{
		// The artillery manager handles leaving the cannon; this method then restores the player's
		// cannon flag and physics.
		ArtilleryManager.Instance.ExitCannon();

		PlayerMotor.Instance.UsingCannon = false;
		PlayerMotor.Instance.PlayerRigidbody.isKinematic = false;
	}

	void Awake ()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		SteamSliderValueUpdate ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (OperateTrainUI.activeSelf == true && TrainManager.Instance.ActiveTrain != null) 
		{
			SteamGaugeArrowUpdate();
		}
	}
}
