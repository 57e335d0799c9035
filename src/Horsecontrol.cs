using UnityEngine;
using System.Collections;

// OVERALL DESCRIPTION:
// Code controls both player-mounted and NPC animal horses.

	public class HorseControl : MonoBehaviour {
	// Mounted when player is mounted either as officer or dragoon.
	public CavalryMotor FromCavalryMotor;
	public bool PlayerIsRiding;
	public bool Mounted;
	public bool Dead;
	public float Health;
	public float HorseAttitude; // Strength of horse moving forward when player is moving along with drift.
	public float HorseSpeed; // General speed of horse when moving.
	public float HorseHealth;
	public float HorseStartAttitude;
	public float HorseStartSpeed;

	// Slope sliding speed factor code...
	private RaycastHit RayHitDown;
	private int raycastcounter = 0; // added to fix gm error about using Physics.raycast in FixedUpdate.
	private Vector3 terrainNormal;
	private Vector3 contactPoint;
	private bool MountedPlayerIdle;
	private bool MountedPlayerIdleInvoking;
	public float SpeedMultiplier;
	public float SpeedFactor;
	public float Speed;
	public float RotationSpeedFactor;
	public float RotationSpeed;
	private float SlopeAngle;
	public float SlopeFactor;

	// Set component connections.
	public Rigidbody HorseRigidbody;
	public Rigidbody HorseUpperBodyRigidbody;
	public GameObject HorseMesh;
	public Animator HorseAnimator;
	public CapsuleCollider HorseBodyCol;
	public CapsuleCollider HorseFeetCol;
	public GameObject BloodSplatterParticles;
	public AudioSource HorseAudioSource;
	bool AudioPrioritySet;

	// Randomizes wandering and grants riding skills at timed intervals.
	private IEnumerator MainTimer () {
		while (true) {
			// Waits a random 1 to 4 seconds between rolls, so horses started together drift out of
			// step with each other.
			yield return new WaitForSeconds (Random.Range (1.0f, 4.0f));

				// Turns on about 40% of ticks; otherwise the heading is held straight.
				if (Random.value >= 0.6f) {
				RotationSpeed = Random.Range (-0.6f * RotationSpeedFactor, 0.6f * RotationSpeedFactor);}
				else {
				RotationSpeed = 0.0f;
				}
			

                // About 40% of ticks give a forward push factor of 0.9 to 1.0; the rest zero it,
                // so an unridden horse stops and starts.
                if (Random.value >= 0.6f) {
				SpeedFactor = Random.Range (0.9f, 1.0f);}
				else {
				SpeedFactor = 0.0f;
				}
			
			// CHANCE TO GAIN RIDING SKILLS...
			if (PlayerIsRiding) {
			// Horse Control is rolled first, so in a tick where it is gained, Riding Speed cannot
			// be.
			if (Random.value < (SkillManager.Instance.SkillGainFraction * 0.125f)) {
					SkillManager.Instance.HorseControl += SkillManager.Instance.SkillGain;
					QuickTextUI.Instance.SetText("Horse Control+");
					// Attitude falls as skill rises, e.g. a start of 1.0 with skill 100 gives 1.0
					// - 0.15 = 0.85; large skill values can push it to zero or below.
					HorseAttitude = HorseStartAttitude - (0.0015f * SkillManager.Instance.HorseControl);
				}
			else if (PlayerMotor.v > 0.1f && Random.value < (SkillManager.Instance.SkillGainFraction * 0.125f)) {
					SkillManager.Instance.RidingSpeed += SkillManager.Instance.SkillGain;
					QuickTextUI.Instance.SetText("Riding Speed+");
					// Speed rises with skill, e.g. a start of 1.0 with skill 50 gives 1.0 + 0.1 =
					// 1.1.
					HorseSpeed = HorseStartSpeed + (0.002f * SkillManager.Instance.RidingSpeed);
				}
			}
		}
	}

	// Add bool to indicate to when horse is traveling in sustained manner in a fixed direction.
	void MountedIdle () {
		MountedPlayerIdle = true;
		MountedPlayerIdleInvoking = false;
	}

	// Called from HealthControl when horse health is <= 0 and animator is active for animation purposes only.
	public void HorseDeath () {
		// Shutdown player HUD and relevant player motor controls if player is mounted during death.
		if (PlayerIsRiding) {
			GameMainUI.Instance.DisountHorse(); // Turns off mounted horse UI elements and active horse stats tracking.
			// Take off of active horse.
			HorseManager.Instance.Activehorse = null;
			// Make sure any visible horse ui elements are removed.
			if (GameMainUI.Instance.HorseUI.activeSelf) {
				GameMainUI.Instance.HorseUI.SetActive(false);}}
		// Make sure ActiveHorse is nulled if this horse was in the making-of-process prior to deletion.
		if (HorseManager.Instance.Activehorse == this.gameObject) {
			HorseManager.Instance.Activehorse = null;}
		tag = "Corpse"; // added for GameMainUI check for ShowPickUpBox.
		HorseAnimator.SetFloat("Speed", 0.0f); // need to reset movement to 0 to work with speedpure-based elseif...
		HorseAnimator.enabled = false;
		HorseRigidbody.isKinematic = true; // added to keep HorseDeathRecovery from flipping downed horse.
		// FromCavalryMotor is only used when Mounted; an unmounted horse may leave it unset.
		if (Mounted) {
			FromCavalryMotor.Dead = true; // Changes the target sorting behavior when is true.
			Invoke("DelayHorseDeadOfficerSpawn", 1.0f);
			Mounted = false;}
		Dead = true;
		DisablePhysics();
		// Starts the corpse cleanup cycle; the object is only destroyed once it is off screen.
		DestroyDelay();
	}

	// Invoked from HorseDeath when the horse was mounted.
	void DelayHorseDeadOfficerSpawn () {
		FromCavalryMotor.HorseDeadOfficerSpawn ();
	}

	// Called from HorseDeath
	void DisablePhysics () {
		HorseRigidbody.useGravity = false;
		HorseRigidbody.Sleep ();
		HorseBodyCol.enabled = false;
		HorseFeetCol.enabled = false;
	}

	// Invoked from DestroyDelay.
	void DestroyCorpseIfInvisible () {
		// Only the first child Renderer is checked, so other renderers being visible does not
		// delay removal.
		if (!GetComponentInChildren<Renderer> ().isVisible) {
			Destroy (gameObject);}
		else 
			DestroyDelay ();
	}

	// Called from HorseDeath and DestroyCorpseIfInvisible.
	void DestroyDelay () {
		// Removal is retried every 120 to 180 seconds for as long as the corpse stays in view.
		Invoke ("DestroyCorpseIfInvisible", Random.Range (120, 180));
	}
		

	void Start () {
		Health = HorseHealth;

		// Started by name so it could be stopped by name with StopCoroutine.
		StartCoroutine ("MainTimer");

		SlopeFactor = 1;
		// These starting values give a SlopeFactor of 1 until the first ground raycast.
		SlopeAngle = 90;

		// Base values for the skill formulas in MainTimer; taken once here, so inspector edits
		// after Start are ignored.
		HorseStartAttitude = HorseAttitude;
		HorseStartSpeed = HorseSpeed;
	}

	void FixedUpdate () {
		if (Mounted && MountedPlayerIdle == false) {
				if (MountedPlayerIdleInvoking == false) {
					// Is greater with a small attitude.
					Invoke ("MountedIdle", Random.Range ((5.0f-(HorseAttitude*2)), (10.0f-(HorseAttitude*2))));
					// Keeps more than one MountedIdle from being queued while waiting.
					MountedPlayerIdleInvoking = true;
				}
		}
		else if (PlayerMotor.v > 0) {
			MountedPlayerIdle = false;
			CancelInvoke("MountedIdle");
		}

		Speed = HorseRigidbody.velocity.magnitude;

		if (!PlayerIsRiding) {
			// Rotation adds to the animator speed, so a horse turning in place still plays a walk.
			HorseAnimator.SetFloat("Speed", (Speed * 0.4f) + Mathf.Abs(RotationSpeed));}
		else {
			HorseAnimator.SetFloat("Speed", (Speed * 0.06f) + Mathf.Abs(RotationSpeed*0.06f));

			// Change audio priority based on if the player is riding or not.
			if (PlayerIsRiding) {
				if (!AudioPrioritySet) {
					HorseAudioSource.priority = 125;
					AudioPrioritySet = true;
				}}
			else if (AudioPrioritySet) {
				HorseAudioSource.priority = 255;
				AudioPrioritySet = false;}
		
			// Handle playerhorse audio for effects.
			if (Speed > 0) {
				// Pitch stays within 0.4 to 1.0 and volume within 0.3 to 1.9; Unity caps volume at
				// 1.
				HorseAudioSource.pitch = (0.3f + Mathf.Clamp ((Speed * 0.03f), 0.1f, 0.7f));
				HorseAudioSource.volume = (0.3f + Mathf.Clamp ((Speed * 0.4f), 0.0f, 1.6f));
				if (!HorseAudioSource.isPlaying) {
					HorseAudioSource.Play ();}}
			else {
			HorseAudioSource.volume = 0.0f;			
			}
		}

		// Run Raycast at a longer interval so that am not calling raycast in FixedUpdate.
		raycastcounter++;
		// One raycast every 30 physics steps, about 0.6 seconds at the default 50 Hz step.
		if (raycastcounter >= 30) {
			if (Physics.Raycast (transform.position, -Vector3.up, out RayHitDown, 1.5f)) {
				// Measured against backwards, so level ground gives 90 degrees and SlopeFactor 1.
				SlopeAngle = Vector3.Angle(RayHitDown.normal, -transform.forward);
				if (SlopeAngle != 0) {
					// Slope boosts downhill and cuts uphill, e.g. 60 degrees gives 1.5, squared to
					// 2.25 in the forces.
					SlopeFactor = 90/SlopeAngle;}
				else {
					SlopeFactor = 1;}}
			raycastcounter = 0;}
	}

	void Update () {
		// Situation 1: Player riding horse but doesn't assume to be in control of horse. Special code to give
		// horse aggressive behavior when player is mounted.
		if (PlayerIsRiding) {
			// STATIONARY-RIDING...
			// Apply small thrusts in the horse's forward direction to keep the horse idle moving with slight
			// if slowly increased variation in speed.
			HorseRigidbody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * SlopeFactor * 100000 * SpeedFactor * SpeedMultiplier * HorseAttitude * HorseSpeed * Random.Range(-1.0f, 1.0f));

			if (Mathf.Abs(RotationSpeed) > 0.15f) {
				transform.eulerAngles = new Vector3 (transform.eulerAngles.x, (transform.eulerAngles.y + (RotationSpeed * HorseAttitude * Time.deltaTime * 25)), transform.eulerAngles.z);}

			// PLAYER-DIRECTED-RIDING...
			// Directed spurts in the direction the player indicates.
			if (PlayerMotor.v >= 0) {
				HorseRigidbody.AddForce(transform.forward * PlayerMotor.v * Time.deltaTime * SlopeFactor * SlopeFactor * 400000 * SpeedMultiplier * HorseSpeed);
			}
			
			// Weaker force when backpedaling.
			else {
				HorseRigidbody.AddForce(transform.forward * PlayerMotor.v * Time.deltaTime * SlopeFactor * SlopeFactor * 300000 * SpeedMultiplier * HorseSpeed);
			}
			
			// The z angle is set outright, not added, so the horse leans up to 6 degrees into a
			// turn and comes back level when input stops.
			transform.eulerAngles = new Vector3 (transform.eulerAngles.x, (transform.eulerAngles.y + (PlayerMotor.h * Time.deltaTime * 100)), (-PlayerMotor.h*6));

			// The horse may continue to act a bit crazy if idle mounted continuing in prior direction of travel,
			// so add constant force so that it doesn't appear jaunty or stationary in this state.
			if (MountedPlayerIdle) {
				// Indicate forward direction but at a a low speed compared to when player is playing with the horse
				// or engaged in travel.
				HorseRigidbody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * SlopeFactor * 375000 * SpeedFactor * SpeedMultiplier * HorseAttitude);

				if (Mathf.Abs(RotationSpeed) > 0.15f) {
					transform.eulerAngles = new Vector3 (transform.eulerAngles.x, (transform.eulerAngles.y + (RotationSpeed * HorseAttitude * Time.deltaTime * 25)), transform.eulerAngles.z);}}

			// Keep the horse from sinking below y = -2 and slow it down while there.
			if (transform.position.y < -2) {
					// Clamps the horse to y = -2 and cuts pushing force to a tenth while it is
					// held there.
					transform.position = new Vector3 (transform.position.x, -2, transform.position.z);
					SpeedMultiplier = 0.1f;}
				else
					SpeedMultiplier = 1;
		}

		// Situation 2: Is an AI horse not being ridden by the player.
		else if (!Mounted) {
			// Set horse moving forward continuously when not mounted.
			if (!Dead) {
				HorseRigidbody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * SlopeFactor * 250000.0f * SpeedFactor * HorseAttitude * SpeedMultiplier);
				if (Mathf.Abs(RotationSpeed) > 0.15f) {
				transform.eulerAngles = new Vector3 (transform.eulerAngles.x, (transform.eulerAngles.y + (RotationSpeed * HorseAttitude * Time.deltaTime * 75)), transform.eulerAngles.z);}
			}
			// Dead horse: roll the body towards lying on its side.
			else if (transform.eulerAngles.z > 280) {
				transform.eulerAngles = new Vector3 (transform.eulerAngles.x, transform.eulerAngles.y, (transform.eulerAngles.z-(Time.deltaTime*80)));}
			else if (transform.eulerAngles.z < 80) {
				transform.eulerAngles = new Vector3 (transform.eulerAngles.x, transform.eulerAngles.y, (transform.eulerAngles.z+(Time.deltaTime*80)));}
		}
	}
}
