/*
 * Spawns a horse for the player and moves the player on and off the horse held in Activehorse. It
 * does this by parenting the player to the horse and switching physics settings on both.
 */
using UnityEngine;

public class HorseManager : MonoBehaviour {

	public static HorseManager Instance;

	public GameObject Activehorse;
	public GameObject CavalryHorse;
	public GameObject HorseT1;

	private GameObject Horse;

	void Awake () {
		Instance = this;
	}

	void Start () {
	
	}

	public void SpawnPlayerHorse () {
		// Placed 3 units in front of the player with the player's yaw, and stored in CavalryHorse
		// rather than Activehorse.
		Horse = (GameObject) Instantiate(HorseT1, (PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward * 3), Quaternion.Euler(0, PlayerMotor.RotationY, 0));
		CavalryHorse = Horse;
	}

	public void MountHorse () {
		if (Activehorse != null) {
			PlayerMotor.Player.transform.SetParent(Activehorse.transform);
			// A kinematic body is not moved by physics, so the player follows the parent horse
			// while riding.
			PlayerMotor.Instance.PlayerRigidbody.isKinematic = true;
			// Seats the player one unit above the horse's origin, pitched 6 degrees.
			PlayerMotor.Player.transform.localPosition = new Vector3(0, 1, 0);
			PlayerMotor.Player.transform.localRotation = Quaternion.Euler(6, 0, 0);
			PlayerMotor.Instance.Mounted = true;
			Activehorse.GetComponent<HorseControl>().PlayerIsRiding = true;
			Activehorse.GetComponent<HorseControl>().Mounted = true;
			// Horse drag is 0.3 while ridden and 0.25 after dismounting.
			Activehorse.GetComponent<Rigidbody>().drag = 0.3f;
		}
	}

	public void DismountHorse () {
		PlayerMotor.Player.transform.SetParent(null);
		PlayerMotor.Instance.PlayerRigidbody.isKinematic = false;
		// Expects Activehorse to still be the ridden horse. Puts the player one unit to the
		// horse's left and keeps only its yaw, so the player stands upright.
		PlayerMotor.Player.transform.position -= Activehorse.transform.right;
		PlayerMotor.Player.transform.rotation = Quaternion.Euler(0, Activehorse.transform.eulerAngles.y, 0);
		PlayerMotor.Instance.Mounted = false;
		Activehorse.GetComponent<HorseControl>().PlayerIsRiding = false;
		Activehorse.GetComponent<HorseControl>().Mounted = false;
		Activehorse.GetComponent<Rigidbody>().drag = 0.25f;
	}
}
