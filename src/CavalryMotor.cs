/*
 * Drives a mounted cavalry soldier and its horse: it steers the horse, pushes its rigidbody and
 * keeps the war tallies for this rider. FixedUpdate runs one of four modes chosen by Opmode: free
 * riding or following a flag bearer, following the player, charging TargetMain, or riding to a
 * waypoint. Outside callers pick the mode through the public Opmode methods. Start adds the rider
 * to its faction's force counts, and SoldierDeath or HorseDeadOfficerSpawn takes it back out.
 * SoldierDeath turns the body into a ragdoll corpse that later removes itself, while
 * HorseDeadOfficerSpawn swaps the rider for an infantry soldier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CavalryMotor : MonoBehaviour
{
	public CavalryAI FromCavalryAI;

	public HorseControl FromHorseControl;

	public bool NearPlayer;

	public bool TalkingToHuman;

	public Animator HumanAnimator;

	public Rigidbody HumanRigidBody;

	/// <summary>
	/// One-based sector number, used as Sector - 1 in the WarManager per-sector arrays, so a value
	/// of 0 would index out of range.
	/// </summary>
	public int Sector;

	private Vector3 RelativePos;

	private float RelativePosMagnitude;

	public float DistanceToPlayerSqr;

	private float DistanceToCavalryFlagbearerSqr;

	public float Morale;

	/// <summary>
	/// Selects the FixedUpdate branch: 0 is free riding or following a flag bearer, 1 follows the
	/// player, 2 charges TargetMain and 3 rides to the AI waypoint.
	/// </summary>
	public int Opmode;

	public bool Alert;

	public bool NightDetection;

	public float MotorTimerSeconds = 3f;

	public bool InFormation;

	public bool Dead;

	public bool InLouisiana;

	private Vector3 RallyPoint;

	public FormationMotor FromFormationMotor;

	public bool FlagBearer;

	public GameObject FlagBearerNear;

	public GameObject CavalryFlagBearerToFollow;

	public GameObject InfantryPrefab;

	private GameObject InfantryReplacement;

	public bool SaberAttack;

	public GameObject Saber;

	public GameObject Armature;

	public GameObject SoldierMesh;

	public SkinnedMeshRenderer SoldierSkinnedMesh;

	public bool Swimming;

	public bool Aiming;

	public GameObject PistolFireSmoke;

	public GameObject PistolFireParticles;

	public GameObject PistolSmokeCloudParticles;

	public GameObject Pistol;

	public GameObject LeftHand;

	public GameObject RightHand;

	/// <summary>
	/// Counts physics steps so modes 2 and 3 re-aim only every 10th or 30th step instead of every
	/// step.
	/// </summary>
	private int framecounter;

	/// <summary>
	/// Set from outside; while true, mode 1 steers toward LastDryPosition instead of the player and
	/// clears itself within 2 units of it.
	/// </summary>
	public bool ReturningToDryLand;

	public Vector3 LastDryPosition;

	public GameObject BloodSplatterParticles;

	public AudioSource PistolAudioSource;

	public AudioSource MainAudioSource;

	public AudioSource FootStepsSource;

	/// <summary>
	/// Gives the horse one upward impulse of random strength, drawn from 115000 to 130000, unless
	/// the AI controller is disabled.
	/// </summary>
	public void Jump()
	{
		if (!this.FromCavalryAI.FromCavalryCTRL.Disabled)
		{
			this.FromHorseControl.HorseRigidbody.AddForce(base.transform.up * UnityEngine.Random.Range(115000f, 130000f));
		}
	}

	/// <summary>
	/// Kills the rider on the spot. It removes the rider from the manager lists and any
	/// strongpoint, and records the death in the faction tallies for the active sector. It also
	/// drops the rider from player command and any formation, then makes the body a falling
	/// ragdoll. Physics stops after 4 seconds, and corpse cleanup is scheduled through
	/// DestroyDelay.
	/// </summary>
	public void SoldierDeath()
	{
		if (SoldierManager.Instance.CavalryNear.Contains(base.gameObject))
		{
			SoldierManager.Instance.CavalryNear.Remove(base.gameObject);
		}
		if (SoldierManager.Instance.CavalryFollowing.Contains(base.gameObject))
		{
			SoldierManager.Instance.CavalryFollowing.Remove(base.gameObject);
		}
		// Retagging takes the body out of any lookup by soldier tag, and unparenting with gravity
		// on and kinematic off lets it fall from the horse as a loose body.
		base.gameObject.tag = "Corpse";
		this.FromHorseControl.Mounted = false;
		this.HumanAnimator.enabled = false;
		base.transform.SetParent(null);
		this.HumanRigidBody.useGravity = true;
		this.HumanRigidBody.isKinematic = false;
		this.Dead = true;
		this.FootStepsSource.enabled = false;
		if (this.FromCavalryAI.StrongholdNear)
		{
			if (this.FromCavalryAI.Faction == 1)
			{
				this.FromCavalryAI.Stronghold.GetComponent<StrongpointControl>().ConfederateSoldiersNear.Remove(base.gameObject);
				this.FromCavalryAI.Stronghold.GetComponent<StrongpointControl>().UpdateStrongpoint();
			}
			else if (this.FromCavalryAI.Faction == 2)
			{
				this.FromCavalryAI.Stronghold.GetComponent<StrongpointControl>().UnionSoldiersNear.Remove(base.gameObject);
				this.FromCavalryAI.Stronghold.GetComponent<StrongpointControl>().UpdateStrongpoint();
			}
		}
		// Deaths are counted against the active sector, but the living-force count is lowered in
		// the rider's own Sector, which balances the increment made in Start.
		if (this.FromCavalryAI.Faction == 1)
		{
			WarManager.Instance.ConfederateSectorDeaths[WarManager.Instance.ActiveSector - 1]++;
			WarManager.Instance.ConfederateForceCount--;
			WarManager.Instance.ConfederateSectorForces[this.Sector - 1]--;
			WarManager.Instance.ConfederateSectorDeathsCav[WarManager.Instance.ActiveSector - 1]++;
		}
		else
		{
			WarManager.Instance.UnionSectorDeaths[WarManager.Instance.ActiveSector - 1]++;
			WarManager.Instance.UnionForceCount--;
			WarManager.Instance.UnionSectorForces[this.Sector - 1]--;
			WarManager.Instance.UnionSectorDeathsCav[WarManager.Instance.ActiveSector - 1]++;
		}
		if (this.FromCavalryAI.CommandedByPlayer)
		{
			SoldierManager.Instance.SoldiersCommanded.Remove(base.gameObject);
			this.FromCavalryAI.DisplayText.SetActive(false);
		}
		if (this.FromCavalryAI.SoldierDetect != null)
		{
			this.FromCavalryAI.SoldierDetect.SetActive(false);
		}
		this.FromCavalryAI.enabled = false;
		this.FromCavalryAI.StopAllCoroutines();
		if (this.InFormation)
		{
			this.FromFormationMotor.FromFormationStats.Soldiers.Remove(base.gameObject);
			base.gameObject.transform.parent = null;
			// When the last soldier leaves a formation, the formation is destroyed so it does not
			// live on with an empty list.
			if (this.FromFormationMotor.FromFormationStats.Soldiers.Count <= 0)
			{
				this.FromFormationMotor.DestroyFormation();
			}
		}
		base.GetComponent<HumanStats>().enabled = false;
		this.DestroyDelay();
		// After 4 seconds DisablePhysics freezes the body, which has had time to settle by then.
		base.Invoke("DisablePhysics", 4f);
		base.StopCoroutine("IdleSpeedTimer");
		base.StopAllCoroutines();
		base.enabled = false;
	}

	/// <summary>
	/// Used when the horse dies. It records the rider's death like SoldierDeath but does not touch
	/// the cavalry-specific death counters, then replaces the rider with an infantry soldier
	/// instead of leaving a corpse.
	/// </summary>
	public void HorseDeadOfficerSpawn()
	{
		if (SoldierManager.Instance.CavalryNear.Contains(base.gameObject))
		{
			SoldierManager.Instance.CavalryNear.Remove(base.gameObject);
		}
		if (SoldierManager.Instance.CavalryFollowing.Contains(base.gameObject))
		{
			SoldierManager.Instance.CavalryFollowing.Remove(base.gameObject);
		}
		this.Dead = true;
		if (this.FromCavalryAI.Faction == 1)
		{
			WarManager.Instance.ConfederateSectorDeaths[WarManager.Instance.ActiveSector - 1]++;
			WarManager.Instance.ConfederateForceCount--;
			WarManager.Instance.ConfederateSectorForces[this.Sector - 1]--;
		}
		else
		{
			WarManager.Instance.UnionSectorDeaths[WarManager.Instance.ActiveSector - 1]++;
			WarManager.Instance.UnionForceCount--;
			WarManager.Instance.UnionSectorForces[this.Sector - 1]--;
		}
		if (this.FromCavalryAI.CommandedByPlayer)
		{
			SoldierManager.Instance.SoldiersCommanded.Remove(base.gameObject);
			this.FromCavalryAI.DisplayText.SetActive(false);
		}
		this.SpawnInfantry();
	}

	private void SpawnInfantry()
	{
		// The infantry soldier appears 1.5 units to the rider's right and keeps only the rider's
		// yaw, so it stands upright even if the horse was tilted.
		this.InfantryReplacement = UnityEngine.Object.Instantiate<GameObject>(this.InfantryPrefab, base.transform.position + base.transform.right * 1.5f, Quaternion.Euler(0f, base.transform.eulerAngles.y, 0f));
		this.InfantryReplacement.GetComponent<SoldierMotor>().Sector = this.Sector;
		// Health, sector and player command pass to the new soldier before this object is
		// destroyed, so the replacement goes on from the rider's state.
		this.InfantryReplacement.GetComponent<HumanStats>().Health = base.GetComponent<HumanStats>().Health;
		if (this.FromCavalryAI.CommandedByPlayer)
		{
			this.InfantryReplacement.GetComponent<SoldierAI>().CommandedByPlayer = true;
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void DestroyDelay()
	{
		// Random.Range with ints excludes the upper bound, so the corpse check runs after 120 to
		// 179 whole seconds.
		base.Invoke("DestroyCorpseIfInvisible", (float)UnityEngine.Random.Range(120, 180));
	}

	private void DisablePhysics()
	{
		this.HumanRigidBody.isKinematic = true;
		this.HumanRigidBody.Sleep();
		base.GetComponent<CapsuleCollider>().enabled = false;
	}

	/// <summary>
	/// A corpse on screen is never removed. Each time it is still visible, a new random delay is
	/// queued, and this repeats until the camera is not looking at it.
	/// </summary>
	private void DestroyCorpseIfInvisible()
	{
		if (!base.GetComponentInChildren<Renderer>().isVisible)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			this.DestroyDelay();
		}
	}

	public void Opmode0()
	{
		this.Opmode = 0;
	}

	public void Opmode1()
	{
		this.Opmode = 1;
	}

	/// <summary>
	/// Modes 2 and 3 aim once right away, because FixedUpdate only re-aims after its frame counter
	/// fills.
	/// </summary>
	public void Opmode2()
	{
		this.Opmode = 2;
		this.UpdateOpmode2();
	}

	public void Opmode3()
	{
		this.Opmode = 3;
		this.UpdateOpmode3();
	}

	private void UpdateOpmode0()
	{
		if (!this.Dead)
		{
			if (this.CavalryFlagBearerToFollow == null)
			{
				// With no flag bearer to follow, the horse moves by its own controls: it is pushed
				// forward only for a positive SpeedFactor, and turns only when the absolute
				// RotationSpeed is above 0.15, which filters out small input noise.
				if (this.FromHorseControl.SpeedFactor > 0f)
				{
					this.FromHorseControl.HorseRigidbody.AddForce(this.FromHorseControl.transform.forward * Time.deltaTime * this.FromHorseControl.SlopeFactor * this.FromHorseControl.SpeedFactor * 275000f * this.FromHorseControl.SpeedMultiplier);
				}
				if (Mathf.Abs(this.FromHorseControl.RotationSpeed) > 0.15f)
				{
					this.FromHorseControl.transform.eulerAngles = new Vector3(this.FromHorseControl.transform.eulerAngles.x, this.FromHorseControl.transform.eulerAngles.y + this.FromHorseControl.RotationSpeed * Time.deltaTime * 75f, this.FromHorseControl.transform.eulerAngles.z);
				}
			}
			else
			{
				this.DistanceToCavalryFlagbearerSqr = (this.FromHorseControl.transform.position - this.CavalryFlagBearerToFollow.transform.position).sqrMagnitude;
				// On about one physics step in ten, the rider snaps to face the flag bearer, using
				// its own height so the horse turns only in yaw.
				if (UnityEngine.Random.value < 0.1f)
				{
					Vector3 v = new Vector3(this.CavalryFlagBearerToFollow.transform.position.x, this.FromHorseControl.transform.position.y, this.CavalryFlagBearerToFollow.transform.position.z) - this.FromHorseControl.transform.position;
					Quaternion rotation = Quaternion.LookRotation(v);
					this.FromHorseControl.transform.rotation = rotation;
				}
				// 100 is the squared distance, so the horse is pushed only while more than 10
				// units from the flag bearer.
				if (this.DistanceToCavalryFlagbearerSqr > 100f)
				{
					this.FromHorseControl.HorseRigidbody.AddForce(base.transform.forward * Time.deltaTime * this.FromHorseControl.SlopeFactor * this.FromHorseControl.SlopeFactor * 300000f * this.FromHorseControl.SpeedMultiplier);
				}
			}
		}
	}

	private void UpdateOpmode1()
	{
		if (!this.ReturningToDryLand)
		{
			// A player 8 units away gives a squared distance of 64, below 100, so the horse keeps
			// its heading. FixedUpdate reads this same field to decide whether to push forward.
			this.DistanceToPlayerSqr = (this.FromHorseControl.transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude;
			if (this.DistanceToPlayerSqr > 100f)
			{
				Vector3 v = new Vector3(PlayerMotor.Instance.transform.position.x, this.FromHorseControl.transform.position.y, PlayerMotor.Instance.transform.position.z) - this.FromHorseControl.transform.position;
				Quaternion rotation = Quaternion.LookRotation(v);
				this.FromHorseControl.transform.rotation = rotation;
			}
		}
		else
		{
			// In this branch the field holds the squared distance to LastDryPosition, not to the
			// player. The rider turns toward that point until within 2 units (squared 4), yet
			// FixedUpdate pushes forward only while it is more than 10 units away.
			this.DistanceToPlayerSqr = (this.FromHorseControl.transform.position - this.LastDryPosition).sqrMagnitude;
			if (this.DistanceToPlayerSqr > 4f)
			{
				Vector3 toDryLand = new Vector3(this.LastDryPosition.x, this.FromHorseControl.transform.position.y, this.LastDryPosition.z) - this.FromHorseControl.transform.position;
				this.FromHorseControl.transform.rotation = Quaternion.LookRotation(toDryLand);
			}
			else
			{
				this.ReturningToDryLand = false;
			}
		}
	}

	private void UpdateOpmode2()
	{
		if (!this.Dead && this.FromCavalryAI.TargetMain != null)
		{
			// The aim point sits 0.25 units to the rider's left of the target, measured along the
			// rider's own right axis.
			Vector3 v = this.FromCavalryAI.TargetMain.transform.position - base.transform.right * 0.25f - this.FromHorseControl.transform.position;
			Quaternion rotation = Quaternion.LookRotation(v);
			this.FromHorseControl.transform.rotation = rotation;
		}
	}

	private void UpdateOpmode3()
	{
		if (this.CavalryFlagBearerToFollow == null)
		{
			Vector3 v = new Vector3(this.FromCavalryAI.Waypoint.x, this.FromHorseControl.transform.position.y, this.FromCavalryAI.Waypoint.z) - this.FromHorseControl.transform.position;
			// Within 20 units of the waypoint (squared 400), the mode drops to 0, but the horse
			// still turns toward the waypoint on this call.
			if (v.sqrMagnitude < 400f)
			{
				this.Opmode0();
			}
			Quaternion rotation = Quaternion.LookRotation(v);
			this.FromHorseControl.transform.rotation = rotation;
		}
		else
		{
			Vector3 v = new Vector3(this.CavalryFlagBearerToFollow.transform.position.x, this.FromHorseControl.transform.position.y, this.CavalryFlagBearerToFollow.transform.position.z) - this.FromHorseControl.transform.position;
			// With a flag bearer to follow, the switch to mode 0 happens within 6 units (squared
			// 36).
			if (v.sqrMagnitude < 36f)
			{
				this.Opmode0();
			}
			Quaternion rotation = Quaternion.LookRotation(v);
			this.FromHorseControl.transform.rotation = rotation;
		}
	}

	private void Start()
	{
		// The spawn point serves as the first dry position for returning from water.
		this.LastDryPosition = base.transform.position;
		if (this.FromCavalryAI.Faction == 1)
		{
			WarManager.Instance.ConfederateForceCount++;
			WarManager.Instance.ConfederateSectorForces[this.Sector - 1]++;
		}
		else
		{
			WarManager.Instance.UnionForceCount++;
			WarManager.Instance.UnionSectorForces[this.Sector - 1]++;
		}
	}

	private void FixedUpdate()
	{
		// Horse sound follows speed. At speed 10, pitch is 0.2 + clamp(0.5) = 0.7 and volume is
		// clamp(1.5) = 1.5. At speed 2, pitch is 0.3 and volume is 0.3.
		if (this.FromHorseControl.HorseAudioSource != null && this.FromHorseControl.Speed > 0.01f)
		{
			this.FromHorseControl.HorseAudioSource.pitch = 0.2f + Mathf.Clamp(this.FromHorseControl.Speed * 0.05f, 0.1f, 0.8f);
			this.FromHorseControl.HorseAudioSource.volume = Mathf.Clamp(this.FromHorseControl.Speed * 0.15f, 0f, 1.5f);
			if (!this.FromHorseControl.HorseAudioSource.isPlaying)
			{
				this.FromHorseControl.HorseAudioSource.Play();
			}
		}
		// Below a height of -1 the rider counts as swimming, and the horse is held at a height of
		// no less than -2.
		if (base.transform.position.y < -1f)
		{
			if (!this.Swimming)
			{
				this.Swimming = true;
			}
		}
		else if (this.Swimming)
		{
			this.Swimming = false;
		}
		if (this.FromHorseControl.transform.position.y < -2f)
		{
			this.FromHorseControl.transform.position = new Vector3(this.FromHorseControl.transform.position.x, -2f, this.FromHorseControl.transform.position.z);
		}
		if (this.Opmode == 0)
		{
			this.UpdateOpmode0();
		}
		else if (this.Opmode == 1)
		{
			this.UpdateOpmode1();
			if (this.DistanceToPlayerSqr > 100f)
			{
				this.FromHorseControl.HorseRigidbody.AddForce(base.transform.forward * Time.deltaTime * this.FromHorseControl.SlopeFactor * this.FromHorseControl.SlopeFactor * 300000f * this.FromHorseControl.SpeedMultiplier);
			}
		}
		else if (this.Opmode == 2)
		{
			// Mode 2 pushes forward every step but re-aims only every 10th step, so the charge
			// follows a moving target in steps.
			this.framecounter++;
			if (this.framecounter >= 10)
			{
				this.UpdateOpmode2();
				this.framecounter = 0;
			}
			this.FromHorseControl.HorseRigidbody.AddForce(base.transform.forward * Time.deltaTime * this.FromHorseControl.SlopeFactor * this.FromHorseControl.SlopeFactor * 310000f * this.FromHorseControl.SpeedMultiplier);
		}
		else if (this.Opmode == 3)
		{
			this.framecounter++;
			if (this.framecounter >= 30)
			{
				this.UpdateOpmode3();
				this.framecounter = 0;
			}
			// In mode 3 the forward push drops from 310000 to 270000 while swimming.
			if (!this.Swimming)
			{
				this.FromHorseControl.HorseRigidbody.AddForce(base.transform.forward * Time.deltaTime * this.FromHorseControl.SlopeFactor * this.FromHorseControl.SlopeFactor * 310000f * this.FromHorseControl.SpeedMultiplier);
			}
			else
			{
				this.FromHorseControl.HorseRigidbody.AddForce(base.transform.forward * Time.deltaTime * this.FromHorseControl.SlopeFactor * this.FromHorseControl.SlopeFactor * 270000f * this.FromHorseControl.SpeedMultiplier);
			}
		}
	}
}
