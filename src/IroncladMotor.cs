/*
 * Moves one ironclad each frame, either from the player's PlayerMotor.v and PlayerMotor.h input or
 * by its own AI, and fires its gun batteries at targets that RefIroncladAI reports. Update steers
 * with torque and drives with force on RefIroncladControl.BoatRigidbody, while FixedUpdate only
 * sets propeller spin. The MainTimer coroutine started in Start refreshes the signed Speed once a
 * second. The Torque field is shared: whichever steering path stored it last is what the rudder
 * angle shows. AI ships seek their main target, search by turning, follow a flagship or charge to
 * a point set by SetChargePosition, and destroyed ships are towed or sink.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// RefIroncladControl must be assigned before the component runs, since every frame handler and the
/// coroutine read it directly.
/// </summary>
public class IroncladMotor : MonoBehaviour {

	public IroncladControl RefIroncladControl;
	/// <summary>
	/// Supplies nearby soldiers, the main target, its squared distance and the side-collision
	/// flags; land gunnery is skipped when this is null, but the NavColSailing branch reads it
	/// directly.
	/// </summary>
	public IroncladAI RefIroncladAI;

	//Following
	public IroncladMotor TowingIroncladMotor;

	//Crew
	public float SpeedMultiplier;

	//Public
	public bool PlayerSailingShip;
	/// <summary>
	/// Selects the AI branch in Update and the fixed propeller speeds in FixedUpdate, and is only
	/// consulted when the matching player flag is false.
	/// </summary>
	public bool NavColSailing;
	/// <summary>
	/// Mode 1 is also left from inside FollowFlagShipUpdate, which resets it to 0 when FlagShip is
	/// null or a charge arrives.
	/// </summary>
	public int Opmode; //0 = normal, 1 = follow flagship
	/// <summary>
	/// Ship followed in mode 1; SetChargePosition needs it non-null.
	/// </summary>
	public GameObject FlagShip;
	/// <summary>
	/// Signed AI turn input, multiplied by steam pressure; applied when a side collision is flagged
	/// while the target is out of arc, or in mode 0 with no target.
	/// </summary>
	public float TurnLeftRight;
	/// <summary>
	/// Direction of the AI search turn: true turns right, false left. MainTimer flips it with 5%
	/// chance each second, and the broadside branches flip it too.
	/// </summary>
	private bool AimRotateRight;

	/// <summary>
	/// Signed speed along the bow, refreshed each second by MainTimer and each frame for the player
	/// ship; towed motors copy it.
	/// </summary>
	public float Speed;
	/// <summary>
	/// Makes the AI's constant drive push astern instead of ahead; ignored in follow mode.
	/// </summary>
	public bool Reverse;

	/// <summary>
	/// Last steering torque stored by the player turn, AI chase, waypoint, follow or no-target
	/// path; the rudders read its y component, and the search and collision turns apply torque
	/// without updating it.
	/// </summary>
	private Vector3 Torque=Vector3.zero;
	private Vector3 RelativePos=Vector3.zero;
	/// <summary>
	/// Stern point of the towing ship, computed in TowUpdate as its centre moved back half its
	/// capsule height along its bow.
	/// </summary>
	private Vector3 TowSternPos=Vector3.zero;
	private Vector3 StartPosition=Vector3.zero;
	/// <summary>
	/// World point steered toward by SailToWaypoint while SailingToWaypoint is set; only heading is
	/// steered there, the forward push comes from the AI drive.
	/// </summary>
	public Vector3 Waypoint;
	public bool SailingToWaypoint;
	/// <summary>
	/// When true, follow logic steers to ChargeForwardPosition instead of the flagship and
	/// SailToWaypoint does nothing; arriving within 50 units ends the charge.
	/// </summary>
	public bool ShipChargeForward;

	/// <summary>
	/// +1 when the main target lies to the right, -1 to the left; Mathf.Sign returns 1 for zero, so
	/// a target dead ahead counts as right.
	/// </summary>
	private float targetdirectionsign;
	private float landtargetdirectionsign;
	/// <summary>
	/// Vector from this ship to the flagship or charge point, kept between frames; the follow-mode
	/// drive in Update reads it to stop pushing inside 60 units.
	/// </summary>
	private Vector3 flagshipdirection;
	private Vector3 ChargeForwardPosition;
	private float flagshipdirectionsign; 
	private float directionsign;

	//Sound
	public AudioSource MainAudioSource;
	public AudioSource EngineAudioSource;
	public AudioSource WaterAudioSource;

	/// <summary>
	/// Loops once per second for the object's life: refreshes Speed, and with 5% chance reverses
	/// the search turn, so on average about 20 ticks pass between random flips.
	/// </summary>
	IEnumerator MainTimer () {
		while(true){
			yield return new WaitForSeconds (1f);
			SpeedUpdate ();

			if(Random.value>0.95f){
				if(!AimRotateRight){
					AimRotateRight=true;
				}else{
					AimRotateRight=false;
				}
			}
		}
	}

	/// <summary>
	/// Sign comes from the dot product of bow direction and velocity: moving 5 units per second
	/// sternward gives Speed -5, and zero velocity gives 0.
	/// </summary>
	void SpeedUpdate () {
		if (Vector3.Dot (transform.forward, RefIroncladControl.BoatRigidbody.velocity) >= 0) {
			Speed = RefIroncladControl.BoatRigidbody.velocity.magnitude;
		} else {
			Speed = -RefIroncladControl.BoatRigidbody.velocity.magnitude;
		}
	}

	/// <summary>
	/// Fires at most one battery per frame at the first nearby enemy soldier, checking front, then
	/// left, then right. Each angle compares the ship-minus-soldier vector, flattened to the ground
	/// plane, with the opposite of the battery's facing, so frontAngle under 6 degrees means the
	/// soldier is ahead.
	/// </summary>
	void LandTargetsUpdate () {

		if(RefIroncladAI.EnemySoldiersNear.Count>0){

			float frontAngle = Vector3.Angle(-transform.forward, new Vector3(transform.position.x,0f,transform.position.z)-new Vector3(RefIroncladAI.EnemySoldiersNear[0].transform.position.x,0f,RefIroncladAI.EnemySoldiersNear[0].transform.position.z));
			float leftAngle = Vector3.Angle(transform.right, new Vector3(transform.position.x,0f,transform.position.z)-new Vector3(RefIroncladAI.EnemySoldiersNear[0].transform.position.x,0f,RefIroncladAI.EnemySoldiersNear[0].transform.position.z));
			float rightAngle = Vector3.Angle(-transform.right, new Vector3(transform.position.x,0f,transform.position.z)-new Vector3(RefIroncladAI.EnemySoldiersNear[0].transform.position.x,0f,RefIroncladAI.EnemySoldiersNear[0].transform.position.z));
			
			if(frontAngle<6f){	
				if(RefIroncladControl.CannonsFrontReady){
					// Elevation drops with soldier height and with range: a soldier at y 10 and a
					// range of 150 with divisor 300 gives 0.75 - 0.2 - 0.5 = 0.05. Range comes
					// from TargetMainDistanceSqr, and the divisor is jittered by up to 25 either
					// way.
					float CannonBestElevation = Mathf.Clamp(0.75f-Mathf.Clamp(RefIroncladAI.EnemySoldiersNear[0].transform.position.y*0.02f,0f,0.5f)-Mathf.Clamp(Mathf.Sqrt(RefIroncladAI.TargetMainDistanceSqr)/(300f+Random.Range(-25f,25f)),0f,1f),0f,1f);					
					// Every gun in the battery fires projectile type 2 with argument 16 and plays
					// its own fire sound; the battery elevation setter is called once per gun.
					for(int ci=0;ci<=RefIroncladControl.CannonsFront.Count-1;ci++){
						RefIroncladControl.CannonsFront[ci].ProjectileType=2;
						RefIroncladControl.CannonsFrontSetElevation(CannonBestElevation);
						RefIroncladControl.CannonsFront[ci].GetComponent<CannonControl>().FireShot(16);
						RefIroncladControl.CannonsFront[ci].GetComponent<CannonAI>().CannonAudioSource.PlayOneShot(SoundClips.Instance.CannonFire);
					}
					// The bow 42-pounders share the front cannon elevation setter.
					for(int ci=0;ci<=RefIroncladControl.Gun42PoundersFront.Count-1;ci++){
						RefIroncladControl.Gun42PoundersFront[ci].ProjectileType=2;
						RefIroncladControl.CannonsFrontSetElevation(CannonBestElevation);
						RefIroncladControl.Gun42PoundersFront[ci].GetComponent<Gun42PounderControl>().FireShot(16);
						RefIroncladControl.Gun42PoundersFront[ci].GetComponent<Gun42PounderAI>().CannonAudioSource.PlayOneShot(SoundClips.Instance.CannonFire);
					}
					// Clearing the ready flag before starting the reload keeps this battery from
					// firing again on the next frame.
					RefIroncladControl.CannonsFrontReady=false;
					RefIroncladControl.CannonsFrontStartReloadAI();	
				}
				
			}else if(leftAngle<6f){
				if(RefIroncladControl.CannonsLeftReady){
					float CannonBestElevation = Mathf.Clamp(0.75f-Mathf.Clamp(RefIroncladAI.EnemySoldiersNear[0].transform.position.y*0.02f,0f,0.5f)-Mathf.Clamp(Mathf.Sqrt(RefIroncladAI.TargetMainDistanceSqr)/(300f+Random.Range(-25f,25f)),0f,1f),0f,1f);
					for(int ci=0;ci<=RefIroncladControl.CannonsLeft.Count-1;ci++){
						RefIroncladControl.CannonsLeft[ci].ProjectileType=2;
						RefIroncladControl.CannonsLeftSetElevation(CannonBestElevation);
						RefIroncladControl.CannonsLeft[ci].GetComponent<CannonControl>().FireShot(16);
						RefIroncladControl.CannonsLeft[ci].GetComponent<CannonAI>().CannonAudioSource.PlayOneShot(SoundClips.Instance.CannonFire);
					}
					for(int ci=0;ci<=RefIroncladControl.Gun42PoundersLeft.Count-1;ci++){
						RefIroncladControl.Gun42PoundersLeft[ci].ProjectileType=2;
						RefIroncladControl.CannonsLeftSetElevation(CannonBestElevation);
						RefIroncladControl.Gun42PoundersLeft[ci].GetComponent<Gun42PounderControl>().FireShot(16);
						RefIroncladControl.Gun42PoundersLeft[ci].GetComponent<Gun42PounderAI>().CannonAudioSource.PlayOneShot(SoundClips.Instance.CannonFire);
					}
					RefIroncladControl.CannonsLeftReady=false;
					RefIroncladControl.CannonsLeftStartReloadAI();	
				}
			}else if(rightAngle<6f){
				if(RefIroncladControl.CannonsRightReady){
					float CannonBestElevation = Mathf.Clamp(0.75f-Mathf.Clamp(RefIroncladAI.EnemySoldiersNear[0].transform.position.y*0.02f,0f,0.5f)-Mathf.Clamp(Mathf.Sqrt(RefIroncladAI.TargetMainDistanceSqr)/(300f+Random.Range(-25f,25f)),0f,1f),0f,1f);		
					for(int ci=0;ci<=RefIroncladControl.CannonsRight.Count-1;ci++){
						RefIroncladControl.CannonsRight[ci].ProjectileType=2;
						RefIroncladControl.CannonsRightSetElevation(CannonBestElevation);
						RefIroncladControl.CannonsRight[ci].GetComponent<CannonControl>().FireShot(16);
						RefIroncladControl.CannonsRight[ci].GetComponent<CannonAI>().CannonAudioSource.PlayOneShot(SoundClips.Instance.CannonFire);
					}
					for(int ci=0;ci<=RefIroncladControl.Gun42PoundersRight.Count-1;ci++){
						RefIroncladControl.Gun42PoundersRight[ci].ProjectileType=2;
						RefIroncladControl.CannonsRightSetElevation(CannonBestElevation);
						RefIroncladControl.Gun42PoundersRight[ci].GetComponent<Gun42PounderControl>().FireShot(16);
						RefIroncladControl.Gun42PoundersRight[ci].GetComponent<Gun42PounderAI>().CannonAudioSource.PlayOneShot(SoundClips.Instance.CannonFire);
					}
					RefIroncladControl.CannonsRightReady = false;
					RefIroncladControl.CannonsRightStartReloadAI();		
				}
			}
			
		}
	}

	/// <summary>
	/// Forwarded so FollowFlagShipUpdate can refresh the control's display after a charge ends.
	/// </summary>
	public void UpdateDisplayText () {
		RefIroncladControl.UpdateDisplayText();
	}

	#region Unity Functions

	// Use this for initialization
	void Start () {

		// Started by name, so the loop runs until the object is deactivated or destroyed, or it is
		// stopped by that name.
		StartCoroutine("MainTimer");

		// Audio
		if (EngineAudioSource != null) {
			// These baselines equal the idle values that player input adds to in Update.
			EngineAudioSource.pitch = 0.75f;
			EngineAudioSource.volume = 0.5f;
		}

		if (WaterAudioSource != null) {
			WaterAudioSource.volume = 0.1f;
		}

		StartPosition=transform.position;
	}

	/// <summary>
	/// Only spins the propeller models and applies no physics force. Player ships are detected here
	/// through RefIroncladControl.PlayerSailing, while Update uses PlayerSailingShip.
	/// </summary>
	void FixedUpdate () {
		//Player
		if (!RefIroncladControl.Destroyed) {

			if (RefIroncladControl.PlayerSailing) {

				if (RefIroncladControl.Propeller1 != null) {
					if (RefIroncladControl.ShipType == 2 || RefIroncladControl.ShipType == 6) {
						// Spin grows with both throttle and rudder and takes the throttle's sign:
						// v 0.5 and h -0.5 gives 2 + 2 = 4, v -0.5 and h 0.5 gives -2 - 2 = -4;
						// with v exactly 0, turning spins it forward.
						if (PlayerMotor.v < 0)
							RefIroncladControl.Propeller1.Speed = 4f * PlayerMotor.v - Mathf.Abs (4f * PlayerMotor.h);
						else
							RefIroncladControl.Propeller1.Speed = 4f * PlayerMotor.v + Mathf.Abs (4f * PlayerMotor.h);
					} else if (RefIroncladControl.ShipType == 3) {
						// Type 3 uses a factor of 40, ten times types 2 and 6; any other type
						// leaves Propeller1 unchanged.
						if (PlayerMotor.v < 0)
							RefIroncladControl.Propeller1.Speed = 40f * PlayerMotor.v - Mathf.Abs (40f * PlayerMotor.h);
						else
							RefIroncladControl.Propeller1.Speed = 40f * PlayerMotor.v + Mathf.Abs (40f * PlayerMotor.h);
					}  
		
				}

				// The second propeller uses factor 40 for every ship type.
				if (RefIroncladControl.Propeller2 != null) {
					if (PlayerMotor.v < 0)
						RefIroncladControl.Propeller2.Speed = 40f * PlayerMotor.v - Mathf.Abs (40f * PlayerMotor.h);
					else
						RefIroncladControl.Propeller2.Speed = 40f * PlayerMotor.v + Mathf.Abs (40f * PlayerMotor.h);

				}

			} else if(NavColSailing){

				// AI ships get a fixed propeller speed whatever the sign of PlayerMotor.v; only
				// types 2 and 3 set Propeller1 here, so type 6 keeps its previous value.
				if (RefIroncladControl.Propeller1 != null) {
					if (RefIroncladControl.ShipType == 2) {
						if (PlayerMotor.v < 0)
							RefIroncladControl.Propeller1.Speed = 4f;
						else
							RefIroncladControl.Propeller1.Speed = 4f;
					} else if (RefIroncladControl.ShipType == 3) {
						if (PlayerMotor.v < 0)
							RefIroncladControl.Propeller1.Speed = 40f;
						else
							RefIroncladControl.Propeller1.Speed = 40f;
					}  
				}
				
				if (RefIroncladControl.Propeller2 != null) {
					if (PlayerMotor.v < 0)
						RefIroncladControl.Propeller2.Speed = 40f;
					else
						RefIroncladControl.Propeller2.Speed = 40f;
					
				}

			}
		} else {
			
			//If ship is destroyed stop FX
			if(RefIroncladControl.Propeller1!=null){
				RefIroncladControl.Propeller1.Speed = 0f;
			}
			if(RefIroncladControl.Propeller2!=null){
				RefIroncladControl.Propeller2.Speed = 0f;
			}

		}
	}
	
	/// <summary>
	/// Turns this ship to face the stern of RefIroncladControl.IroncladTowing and, when it lags too
	/// far, sets its velocity to the tower's signed Speed along its own bow. Called for towed
	/// type-4 ships and for towed wrecks.
	/// </summary>
	void TowUpdate () {
		//Get Stern Position
		TowSternPos = RefIroncladControl.IroncladTowing.transform.position- RefIroncladControl.IroncladTowing.transform.forward* 0.5f*RefIroncladControl.IroncladTowing.GetComponent<CapsuleCollider>().height;		
		// Replacing the stern's y with this ship's own keeps the look direction level, so the hull
		// yaws without pitching.
		RelativePos = new Vector3(TowSternPos.x,transform.position.y,TowSternPos.z) - transform.position;
		Quaternion rotation = Quaternion.LookRotation(RelativePos);
		transform.rotation = rotation;

		if(TowingIroncladMotor==null){
			// Looked up once and cached for later frames.
			TowingIroncladMotor=RefIroncladControl.IroncladTowing.GetComponent<IroncladMotor>();
		}

		// Type 4 keeps within 20 units (400 squared) of the stern; other ships within 60 units
		// (3600 squared) of the tower's centre. Inside those ranges velocity is left alone and the
		// ship coasts.
		if (RefIroncladControl.ShipType == 4) {
				if((transform.position-TowSternPos).sqrMagnitude>400f){
				RefIroncladControl.BoatRigidbody.velocity = transform.forward*TowingIroncladMotor.Speed*1f;
			}
		} else {
			if((transform.position-RefIroncladControl.IroncladTowing.transform.position).sqrMagnitude>3600f){
				RefIroncladControl.BoatRigidbody.velocity = transform.forward*TowingIroncladMotor.Speed;
			}
		}
	}

	/// <summary>
	/// Steers toward FlagShip, or ChargeForwardPosition while charging, with the same signed-angle
	/// rule as SailToWaypoint and the chase logic. Inside ±20 degrees it applies a gentle 0.2
	/// torque toward the goal's side, outside a full 0.8; at 50 frames per second with
	/// SpeedMultiplier 1 these are 880 and 3520.
	/// </summary>
	void FollowFlagShipUpdate () {	

		if(FlagShip!=null){

			if(!ShipChargeForward){
				flagshipdirection = FlagShip.transform.position-transform.position;
				
			}else{
				flagshipdirection = ChargeForwardPosition-transform.position;
			}
			

			// Up cross forward is the ship's right vector, so the dot product is positive when the
			// goal lies to the right and the signed angle runs from -180 to 180.
			Vector3 cross = Vector3.Cross(Vector3.up, transform.forward);
			flagshipdirectionsign = Mathf.Sign(Vector3.Dot(flagshipdirection, cross));
			float angle = flagshipdirectionsign * Vector3.Angle(transform.forward, flagshipdirection);
			
			if(angle<20f && angle>-20f){
				Torque = transform.up * 0.2f*flagshipdirectionsign *Time.deltaTime*220000f*SpeedMultiplier;	
				RefIroncladControl.BoatRigidbody.AddRelativeTorque(Torque);
			}else if(angle>=20f){
				Torque = transform.up * 0.8f*Time.deltaTime*220000f*SpeedMultiplier;	
				RefIroncladControl.BoatRigidbody.AddRelativeTorque(Torque);
			}else if(angle<=-20f){
				Torque = transform.up * -0.8f*Time.deltaTime*220000f*SpeedMultiplier;	
				RefIroncladControl.BoatRigidbody.AddRelativeTorque(Torque);
			}

			// Arriving within 50 units of the charge point ends the charge: the ship leaves follow
			// mode and IroncladManager's follower list, and the display is refreshed.
			if(ShipChargeForward && flagshipdirection.sqrMagnitude<2500f){
				ShipChargeForward=false;
				Opmode=0;
				IroncladManager.Instance.ShipsFollowing.Remove(gameObject);
				FlagShip=null;
				UpdateDisplayText();
			}

		}else{
			// Losing the flagship drops the ship back to normal mode.
			Opmode = 0;
			FlagShip=null;
		}
		
	}

	/// <summary>
	/// Picks a point 400 units ahead of the flagship's bow with up to 20 units of random offset in
	/// x and z, so ships given the same order get different points; ShipChargeForward must be set
	/// separately for it to be used.
	/// </summary>
	public void SetChargePosition () {
		ChargeForwardPosition = FlagShip.transform.position + FlagShip.transform.forward*400f + new Vector3(Random.Range(-20f,20f),0f, Random.Range(-20f,20f));
	}

	/// <summary>
	/// Only rotates toward Waypoint; during a charge it does nothing, leaving steering to
	/// FollowFlagShipUpdate.
	/// </summary>
	void SailToWaypoint () {
		if(!ShipChargeForward){
			Vector3 directiondifference = Waypoint-transform.position;
			Vector3 cross = Vector3.Cross(Vector3.up, transform.forward);
			directionsign = Mathf.Sign(Vector3.Dot(directiondifference, cross));
			float angle = directionsign * Vector3.Angle(transform.forward, directiondifference);
			
			if(angle<20f && angle>-20f){
				Torque = transform.up * 0.2f*directionsign *Time.deltaTime*220000f*SpeedMultiplier;	
				RefIroncladControl.BoatRigidbody.AddRelativeTorque(Torque);
			}else if(angle>=20f){
				Torque = transform.up * 0.8f*Time.deltaTime*220000f*SpeedMultiplier;	
				RefIroncladControl.BoatRigidbody.AddRelativeTorque(Torque);
			}else if(angle<=-20f){
				Torque = transform.up * -0.8f*Time.deltaTime*220000f*SpeedMultiplier;	
				RefIroncladControl.BoatRigidbody.AddRelativeTorque(Torque);
			}
		}
	}

	/// <summary>
	/// Plays the short horn 3 to 4 seconds later via Invoke; MainAudioSource must be assigned by
	/// then.
	/// </summary>
	public void FollowFlagshipSound () {
		Invoke("DelayedHornSound",Random.Range(3f,4f));
	}

	private void DelayedHornSound () {
		MainAudioSource.PlayOneShot(SoundClips.Instance.HornShortSingle);
	}

	// Update is called once per frame
	void Update () {

		// Every steering and firing path runs only while the ship is not destroyed; the final else
		// handles wrecks.
		if (!RefIroncladControl.Destroyed) {

			//AI Targeting
			if (RefIroncladAI != null) {
				LandTargetsUpdate ();	
			}

			//RUDDER
			if (RefIroncladControl.Rudder1 != null) {
				// Rudder angle is the stored torque's y times 2E-06, clamped to ±45 degrees, with
				// the sign flipped when Speed is negative.
				if (Speed >= 0) {
					RefIroncladControl.Rudder1.transform.localRotation = Quaternion.Euler (-90f, 0f, Mathf.Clamp (-Torque.y * 2E-06f, -45f, 45f));
				} else {
					RefIroncladControl.Rudder1.transform.localRotation = Quaternion.Euler (-90f, 0f, Mathf.Clamp (Torque.y * 2E-06f, -45f, 45f));
				}
			}

			if (RefIroncladControl.Rudder2 != null) {
				if (Speed >= 0) {
					RefIroncladControl.Rudder2.transform.localRotation = Quaternion.Euler (-90f, 0f, Mathf.Clamp (-Torque.y * 2E-06f, -45f, 45f));
				} else {
					RefIroncladControl.Rudder2.transform.localRotation = Quaternion.Euler (-90f, 0f, Mathf.Clamp (Torque.y * 2E-06f, -45f, 45f));
				}
			}

		

			// Player branch: effects, engine sound, thrust, camera sway, steam pressure and
			// turning, all driven by PlayerMotor.v and PlayerMotor.h.
			if (PlayerSailingShip) {
				// Refreshed every frame here so the turn scaling below uses current speed rather
				// than the once-a-second value.
				SpeedUpdate();

				if (RefIroncladControl.ChimneySmoke1 != null) {
					// Emits round(|v| + |h|) particles per frame; v 1 and h 0.4 gives round(1.4) =
					// 1.
					RefIroncladControl.ChimneySmoke1.Emit (Mathf.RoundToInt (Mathf.Abs (PlayerMotor.v * 1f) + Mathf.Abs (PlayerMotor.h * 1f)));
				}
				
				if (RefIroncladControl.ChimneySmoke2 != null) {
					RefIroncladControl.ChimneySmoke2.Emit (Mathf.RoundToInt (Mathf.Abs (PlayerMotor.v * 1f) + Mathf.Abs (PlayerMotor.h * 1f)));
				}

				if (RefIroncladControl.WaterParticles != null) {
					// Speed 10 and v 1 gives round(0.4 + 0.4 + 0.5) = 1 particle per frame.
					RefIroncladControl.WaterParticles.Emit (Mathf.RoundToInt (Speed * 0.04f + 0.4f + Mathf.Abs (PlayerMotor.v * 0.5f)));
				}
				
				if (EngineAudioSource != null) {
					EngineAudioSource.pitch = 0.75f + Mathf.Abs (PlayerMotor.v * 0.25f);
					EngineAudioSource.volume = 0.5f + Mathf.Abs (PlayerMotor.v * 0.5f);
				}
				
				if (WaterAudioSource != null) {
					// Water volume rises by 0.01 per unit of speed but stays between 0.1 and 0.5,
					// so it holds its floor when reversing.
					WaterAudioSource.volume = Mathf.Clamp (Speed * 0.01f, 0.1f, 0.5f);
				}

				//Player|Accelerate
				if (RefIroncladControl.BargeTowed == null) {
					if (PlayerMotor.v >= 0) {
						RefIroncladControl.BoatRigidbody.AddForce (transform.forward * PlayerMotor.v * 0.6f * Time.deltaTime * 100000f * (RefIroncladControl.SteamPressure * 0.0167f) * SpeedMultiplier);
					} else {
						RefIroncladControl.BoatRigidbody.AddForce (transform.forward * PlayerMotor.v * 0.5f * Time.deltaTime * 100000f * (RefIroncladControl.SteamPressure * 0.0167f) * SpeedMultiplier);
					}
				} else {
					if (PlayerMotor.v >= 0) {
						RefIroncladControl.BoatRigidbody.AddForce (transform.forward * PlayerMotor.v * 0.5f * Time.deltaTime * 100000f * (RefIroncladControl.SteamPressure * 0.0167f) * SpeedMultiplier);
					} else {
						RefIroncladControl.BoatRigidbody.AddForce (transform.forward * PlayerMotor.v * 0.4f * Time.deltaTime * 100000f * (RefIroncladControl.SteamPressure * 0.0167f) * SpeedMultiplier);
					}
				}
				// While the rear camera is active, it and the order marker camera shift 1.5 units
				// sideways and yaw 6 degrees per unit of h.
				if (RefIroncladControl.RearCamera.gameObject.activeSelf) {
					RefIroncladControl.RearCamera.transform.localPosition = new Vector3 (PlayerMotor.h * 1.5f, RefIroncladControl.RearCamera.transform.localPosition.y, RefIroncladControl.RearCamera.transform.localPosition.z);
					RefIroncladControl.RearCamera.transform.localRotation = Quaternion.Euler (RefIroncladControl.RearCamera.transform.localRotation.x, PlayerMotor.h * 6, 0f);
					PlayerMotor.Instance.OrderMarkerCamera.transform.localPosition = new Vector3 (PlayerMotor.h * 1.5f, PlayerMotor.Instance.OrderMarkerCamera.transform.localPosition.y, PlayerMotor.Instance.OrderMarkerCamera.transform.localPosition.z);
					PlayerMotor.Instance.OrderMarkerCamera.transform.localRotation = Quaternion.Euler (PlayerMotor.Instance.OrderMarkerCamera.transform.localRotation.x, PlayerMotor.h * 6, 0f);
				}

				// Pressure drains in proportion to itself and to total input: at pressure 50 with
				// v and h both 1, the drain is 1.0 per second against a 0.4 per second refill, net
				// -0.6.
				RefIroncladControl.SteamPressure -= (Mathf.Abs (PlayerMotor.v) + Mathf.Abs (PlayerMotor.h)) * RefIroncladControl.SteamPressure * 0.01f * Time.deltaTime;

				// Refill only applies below 60, so with no input pressure climbs back to about 60
				// and stops.
				if (RefIroncladControl.SteamPressure < 60f) {
					RefIroncladControl.SteamPressure += 0.4f * Time.deltaTime;
				}

				//Player|Turn
				if (Speed >= -0.01f) {
					Torque = transform.up * PlayerMotor.h * Time.deltaTime * 200000f * Mathf.Clamp (Speed * 0.1f, 0.1f, 1f) * (RefIroncladControl.SteamPressure * 0.0167f) * SpeedMultiplier;	
				} else {
					Torque = transform.up * PlayerMotor.h * Time.deltaTime * 200000f * Mathf.Clamp (Speed * 0.1f, -1f, -0.1f) * (RefIroncladControl.SteamPressure * 0.0167f) * SpeedMultiplier;	
				}
				RefIroncladControl.BoatRigidbody.AddRelativeTorque (Torque);	

			} else if (NavColSailing) {

				// Waypoint steering runs for every type, but everything after it, including firing
				// and driving, needs ShipType other than 0.
				if(SailingToWaypoint){
					SailToWaypoint();
				}

				if (RefIroncladControl.ShipType != 0) {

					if(RefIroncladControl.WaterParticles!=null){
						RefIroncladControl.WaterParticles.Emit(Mathf.RoundToInt(Speed*0.025f+0.4f));
					}

					// With a main target the ship may chase and fire; without one it turns by
					// TurnLeftRight or follows the flagship.
					if(RefIroncladAI.TargetMain!=null){
												
						Vector3 targetdifference = RefIroncladAI.TargetMain.transform.position-transform.position;
						Vector3 cross = Vector3.Cross(Vector3.up, transform.forward);
						targetdirectionsign = Mathf.Sign(Vector3.Dot(targetdifference, cross));
						// Signed angle to the target, positive to the right; the front battery
						// fires inside ±3 degrees.
						float angle = targetdirectionsign * Vector3.Angle(transform.forward, targetdifference);

						// These angles use the ship-minus-target vector, so alignment with right
						// means the target is off the left side. That is why leftAngle triggers
						// the left battery.
						float leftAngle = Vector3.Angle(transform.right, transform.position-RefIroncladAI.TargetMain.transform.position);
						float rightAngle = Vector3.Angle(-transform.right, transform.position-RefIroncladAI.TargetMain.transform.position);

						//Guided running at enemy
						if(RefIroncladControl.ShipType==3){
							// Type 3 ships steer straight at the target, except torpedo boats
							// during their charge cool-down, which get no chase torque.
							if(!RefIroncladControl.TorpedoBoat || (RefIroncladControl.TorpedoBoat && !RefIroncladControl.TorpedoBoatChargeCoolingDown)){
								
								//Ship Chasing
								if(angle<20f && angle>-20f){
									Torque = transform.up * 0.2f*targetdirectionsign *Time.deltaTime*220000f*SpeedMultiplier;	
									RefIroncladControl.BoatRigidbody.AddRelativeTorque(Torque);
								}else if(angle>=20f){
									Torque = transform.up * 0.8f*Time.deltaTime*220000f*SpeedMultiplier;	
									RefIroncladControl.BoatRigidbody.AddRelativeTorque(Torque);
								}else if(angle<=-20f){
									Torque = transform.up * -0.8f*Time.deltaTime*220000f*SpeedMultiplier;	
									RefIroncladControl.BoatRigidbody.AddRelativeTorque(Torque);
								}
								
							}
							
							
						}
						
						//Main Enemy directly in Sight
						if(angle<3&&angle>-3f){
							
							if(RefIroncladControl.CannonsFrontReady){
								// Elevation falls linearly with range: 400 units with divisor 800
								// gives 1 - 0.5 = 0.5, and from about 800 units on (the divisor
								// varies by ±100) it is 0. Ship targets use projectile type 1.
								float CannonBestElevation = 1f-Mathf.Clamp(Mathf.Sqrt(RefIroncladAI.TargetMainDistanceSqr)/(800f+Random.Range(-100f,100f)),0f,1f);											
								for(int ci=0;ci<=RefIroncladControl.CannonsFront.Count-1;ci++){
									RefIroncladControl.CannonsFront[ci].ProjectileType=1;
									RefIroncladControl.CannonsFrontSetElevation(CannonBestElevation);
									RefIroncladControl.CannonsFront[ci].GetComponent<CannonControl>().FireShot(16);
									RefIroncladControl.CannonsFront[ci].GetComponent<CannonAI>().CannonAudioSource.PlayOneShot(SoundClips.Instance.CannonFire);
								}
								for(int ci=0;ci<=RefIroncladControl.Gun42PoundersFront.Count-1;ci++){
									RefIroncladControl.Gun42PoundersFront[ci].ProjectileType=1;
									RefIroncladControl.CannonsFrontSetElevation(CannonBestElevation);
									RefIroncladControl.Gun42PoundersFront[ci].GetComponent<Gun42PounderControl>().FireShot(16);
									RefIroncladControl.Gun42PoundersFront[ci].GetComponent<Gun42PounderAI>().CannonAudioSource.PlayOneShot(SoundClips.Instance.CannonFire);
								}
								RefIroncladControl.CannonsFrontReady=false;
								RefIroncladControl.CannonsFrontStartReloadAI();		
							}
							
						}else if(leftAngle<3f){//Target directly left							
							if(RefIroncladControl.CannonsLeftReady){
								
								float CannonBestElevation = 1f-Mathf.Clamp(Mathf.Sqrt(RefIroncladAI.TargetMainDistanceSqr)/(800f+Random.Range(-100f,100f)),0f,1f);
								for(int ci=0;ci<=RefIroncladControl.CannonsLeft.Count-1;ci++){
									RefIroncladControl.CannonsLeft[ci].ProjectileType=1;
									RefIroncladControl.CannonsLeftSetElevation(CannonBestElevation);
									RefIroncladControl.CannonsLeft[ci].GetComponent<CannonControl>().FireShot(16);
									RefIroncladControl.CannonsLeft[ci].GetComponent<CannonAI>().CannonAudioSource.PlayOneShot(SoundClips.Instance.CannonFire);
								}
								for(int ci=0;ci<=RefIroncladControl.Gun42PoundersLeft.Count-1;ci++){
									RefIroncladControl.Gun42PoundersLeft[ci].ProjectileType=1;
									RefIroncladControl.CannonsLeftSetElevation(CannonBestElevation);
									RefIroncladControl.Gun42PoundersLeft[ci].GetComponent<Gun42PounderControl>().FireShot(16);
									RefIroncladControl.Gun42PoundersLeft[ci].GetComponent<Gun42PounderAI>().CannonAudioSource.PlayOneShot(SoundClips.Instance.CannonFire);
								}
								RefIroncladControl.CannonsLeftReady=false;
								RefIroncladControl.CannonsLeftStartReloadAI();	
							}
							
							// The search direction flips on every frame the target stays in the
							// left arc, whether or not the battery fired.
							if(!AimRotateRight){
								AimRotateRight=true;
							}else{
								AimRotateRight=false;
							}
							
						}else if(rightAngle<3f){//Target directly right				
													
							if(RefIroncladControl.CannonsRightReady){
								float CannonBestElevation = 1f-Mathf.Clamp(Mathf.Sqrt(RefIroncladAI.TargetMainDistanceSqr)/(800f+Random.Range(-100f,100f)),0f,1f);		
								for(int ci=0;ci<=RefIroncladControl.CannonsRight.Count-1;ci++){
									RefIroncladControl.CannonsRight[ci].ProjectileType=1;
									RefIroncladControl.CannonsRightSetElevation(CannonBestElevation);
									RefIroncladControl.CannonsRight[ci].GetComponent<CannonControl>().FireShot(16);
									RefIroncladControl.CannonsRight[ci].GetComponent<CannonAI>().CannonAudioSource.PlayOneShot(SoundClips.Instance.CannonFire);
								}
								for(int ci=0;ci<=RefIroncladControl.Gun42PoundersRight.Count-1;ci++){
									RefIroncladControl.Gun42PoundersRight[ci].ProjectileType=1;
									RefIroncladControl.CannonsRightSetElevation(CannonBestElevation);
									RefIroncladControl.Gun42PoundersRight[ci].GetComponent<Gun42PounderControl>().FireShot(16);
									RefIroncladControl.Gun42PoundersRight[ci].GetComponent<Gun42PounderAI>().CannonAudioSource.PlayOneShot(SoundClips.Instance.CannonFire);
								}
								RefIroncladControl.CannonsRightReady = false;
								RefIroncladControl.CannonsRightStartReloadAI();	
								
								// On the right side the flip only happens when the battery fires.
								if(!AimRotateRight){
									AimRotateRight=true;
								}else{
									AimRotateRight=false;
								}									
							}	
							
						}else{
							
							//No Main enemies within targetable directions of sight							
							//Check for collisions, if no collision at target then rotate
							if(RefIroncladControl.ShipType!=3){
								// Type 3 ships skip this search. Others in normal mode turn toward
								// AimRotateRight while both sides are clear; when a side collision
								// is flagged the turn comes from TurnLeftRight instead.
								if(Opmode!=1){	
									if(!RefIroncladAI.LeftCollision && !RefIroncladAI.RightCollision){									
										if(!AimRotateRight){
											// Fixed 0.8 × 200000 × deltaTime, not scaled by steam
											// pressure and not stored in Torque.
											RefIroncladControl.BoatRigidbody.AddRelativeTorque(transform.up * -0.8f*Time.deltaTime*200000f*SpeedMultiplier);	
										}else{
											RefIroncladControl.BoatRigidbody.AddRelativeTorque(transform.up * 0.8f*Time.deltaTime*200000f*SpeedMultiplier);	
										}
									}else{
										RefIroncladControl.BoatRigidbody.AddRelativeTorque(transform.up * TurnLeftRight*Time.deltaTime*200000f*(RefIroncladControl.SteamPressure*0.0167f)*SpeedMultiplier);	
									}
								}else{
									//Follow Flagship Opmode			
									FollowFlagShipUpdate();										
								}
							}
						}
					}else{
						// No target: mode 0 turns by TurnLeftRight, mode 1 follows the flagship,
						// and any other Opmode value applies no turn.
						if(Opmode==0){
							Torque = transform.up * TurnLeftRight*Time.deltaTime*200000f*(RefIroncladControl.SteamPressure*0.0167f)*SpeedMultiplier;	
							RefIroncladControl.BoatRigidbody.AddRelativeTorque(Torque);
						}else if(Opmode==1){
							//Follow Flagship Opmode			
							FollowFlagShipUpdate();										
						}
					}
					
					//Drive Forward
					if(Opmode!=1){
						// Outside follow mode the AI always pushes with a constant 0.4 thrust
						// factor, without steam-pressure scaling, ahead or astern by Reverse.
						if(!Reverse){						
							RefIroncladControl.BoatRigidbody.AddForce(transform.forward* 0.4f*Time.deltaTime*100000f*SpeedMultiplier);
						}else{			
							RefIroncladControl.BoatRigidbody.AddForce(-transform.forward* 0.4f*Time.deltaTime*100000f*SpeedMultiplier);
						}
					}else if(flagshipdirection.sqrMagnitude>3600f){
						RefIroncladControl.BoatRigidbody.AddForce(transform.forward* 0.4f*Time.deltaTime*100000f*SpeedMultiplier);
					}
				}

			} else if (RefIroncladControl.ShipType == 4) {
				// Type 4 ships under neither player nor AI control only move when towed.
				if (RefIroncladControl.Towed) {
					TowUpdate ();
				}
			}
		} else {
			// Wrecks still follow their tower if towed; otherwise they sink at 0.1 units per
			// second until at or below y -3, then stay put.
			if(RefIroncladControl.Towed){
				TowUpdate ();
			}else if(transform.position.y>-3f){
				transform.Translate(-transform.up*Time.deltaTime*0.1f);
			}
		}
	}
		
	#endregion
}
