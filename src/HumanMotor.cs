/*
 * Moves a character that either wanders or chases the player. The IdleSpeedTimer coroutine picks a
 * new speed, turn rate and tie-break side every 1 to MotorTimerSeconds seconds, and Update turns
 * those values into rotation and a rigidbody velocity. The public FrontLCollision and
 * FrontRCollision flags force a turn away from an obstacle. JustChangedDirection then blocks any
 * new turn for one second, until DelayTurnReset clears it. Opmode 0 wanders; Opmode 1 runs at the
 * player and drops back to 0 once HumanAI reports NearBase. While Talking, the character only
 * turns to face the player, and does even that only when TalkingToHuman is false.
 */
using UnityEngine;
using System.Collections;

public class HumanMotor : MonoBehaviour {

	public HumanAI FromHumanAI;
	public bool NearPlayer;
	public bool TalkingToHuman;
	public Animator HumanAnimator;
	public Rigidbody HumanRigidBody;
	public AudioSource FootStepsSource;
	public float Speed;
	float SpeedCurrent;
	float SpeedMax = 100.0f;
	public float SpeedMinPct = 40.0f;
	float RotationSpeed = 0;
	public float MoveActivity = 0.3f;
	public float BaseSpeedFactor = 1.0f;
	public float RotationSpeedFactor = 1.0f;
	public int Opmode; // Currently either 0 or 1.
	public bool Talking;
	public bool Dead;
	Vector3 RallyPoint;
	public float MotorTimerSeconds = 3.0f;

	// Collision-based turning.
	public bool FrontLCollision;
	public bool FrontRCollision;
	bool JustChangedDirection;
	bool TurningLeft;
	bool TurningRight;
	bool LeftIfBothPositive;

	private IEnumerator IdleSpeedTimer () {
		while (true) {
			// The int and float arguments select the float overload, so with the default of 3 the
			// wait is 1 to 3 seconds.
			yield return new WaitForSeconds (Random.Range (1, MotorTimerSeconds));

			// About 60% of passes flip the side used when both front sensors hit at once, so the
			// tie-break alternates unpredictably.
			if (Random.value > 0.4f) {
				if (LeftIfBothPositive == true) {LeftIfBothPositive = false;}
				else if (LeftIfBothPositive == false) {LeftIfBothPositive = true;}}

			if (Opmode == 0) {
				// With SpeedMinPct 40 and SpeedMax 100 this gives 40 to 100, which Update scales
				// by 0.02 into a forward speed of 0.8 to 2.
				SpeedCurrent = Random.Range (SpeedMinPct, SpeedMax);

				// With MoveActivity 0.3, about 70% of passes leave the character standing still.
				if (Random.value > MoveActivity) {
					SpeedCurrent = 0;}

				if (Random.value >= 0.6f) {
					RotationSpeed = Random.Range (-0.6f * RotationSpeedFactor, 0.6f * RotationSpeedFactor);}
				else {
					RotationSpeed = 0;}}
			else if (Opmode == 1) {
				RotationSpeed = Random.Range (-0.8f * RotationSpeedFactor, 0.8f * RotationSpeedFactor);
				// Chase speed is always 80 to 100% of SpeedMax, so the character never stops while
				// in Opmode 1.
				SpeedCurrent = Random.Range (SpeedMax * 0.8f, SpeedMax);

				if (FromHumanAI.NearBase == true) {
					Opmode = 0;}}
		}
	}

	// Method that resets direction change lock.
	void DelayTurnReset () {
		JustChangedDirection = false;
	}



	void Start () {
		RallyPoint = transform.position;
		StartCoroutine ("IdleSpeedTimer");
	}

	void Update () {
		Speed = HumanRigidBody.velocity.magnitude;

		if (Dead == false) {
			if (Talking == false) {
				// Check need for removal of collision based turns before continuing.
				if (!FrontLCollision) {
					TurningRight = false;
				}
				if (!FrontRCollision) {
					TurningLeft = false;
				}
					
				if (FrontLCollision && FrontRCollision) {
					if (JustChangedDirection == false) {
						JustChangedDirection = true;
						Invoke("DelayTurnReset", 1);
						if (LeftIfBothPositive == true) {
							TurningLeft = true;}
						else {
							TurningRight = true;}
					}}
				
				else if (FrontLCollision) {
					if (JustChangedDirection == false) {
						JustChangedDirection = true;
						Invoke("DelayTurnReset", 1);
						TurningRight = true;
					}}
				
				else if (FrontRCollision) {
					if (JustChangedDirection == false) {
						JustChangedDirection = true;
						Invoke("DelayTurnReset", 1);
						TurningLeft = true;
					}}
				
				if (Opmode == 0) {
					if (!TurningLeft && !TurningRight) {
						transform.eulerAngles = new Vector3 (transform.eulerAngles.x, (transform.eulerAngles.y + (RotationSpeed * Time.deltaTime * 100)), transform.eulerAngles.z);
						// Velocity is overwritten, not added to. Subtracting transform.up presses
						// the body down; for example, SpeedCurrent 50 gives a forward speed of 1.
						GetComponent<Rigidbody>().velocity = transform.forward * SpeedCurrent * 0.02f - transform.up;}
					else if (TurningRight) {
						// Adding 0.3 to 0.6 to RotationSpeed makes the character steer right even
						// when its wander turn rate is zero or leftward.
						transform.eulerAngles = new Vector3 (transform.eulerAngles.x, (transform.eulerAngles.y + ((RotationSpeed+0.3f+Random.Range(0.0f, 0.3f)) * Time.deltaTime * 100)), transform.eulerAngles.z);
						GetComponent<Rigidbody>().velocity = transform.forward * SpeedCurrent * 0.02f - transform.up;}
					else if (TurningLeft) {
						transform.eulerAngles = new Vector3 (transform.eulerAngles.x, (transform.eulerAngles.y + ((RotationSpeed-0.3f-Random.Range(0.0f, 0.3f)) * Time.deltaTime * 100)), transform.eulerAngles.z);
						GetComponent<Rigidbody>().velocity = transform.forward * SpeedCurrent * 0.02f - transform.up;}}
				// Use only in Chase Objective scenes.
				else if (Opmode == 1) {
					// The target point uses the character's own height, so LookRotation gives a
					// level facing with no pitch.
					Vector3 RelativePos = new Vector3 (PlayerMotor.PlayerPos.x, transform.position.y ,PlayerMotor.PlayerPos.z) - transform.position;
					Quaternion rotation = Quaternion.LookRotation (RelativePos);
					transform.rotation = rotation;
					// Prevent AI from shoving player when close.
					if (RelativePos.magnitude > 3.0f) {
						GetComponent<Rigidbody>().velocity = transform.forward * SpeedCurrent * 0.02f - transform.up;
					}
				}
			}
			else if (TalkingToHuman == false) {
				// Make this AI face the player...
				Vector3 RelativePos = PlayerMotor.PlayerPos - transform.position;
				Quaternion rotation = Quaternion.LookRotation (RelativePos);
				transform.rotation = rotation;
			}

			// Note there are some minor foot dragging problems with A style animation.
			HumanAnimator.SetFloat ("WalkSpeed", HumanRigidBody.velocity.z*0.5f);
		}
	}
}
