/*
 * Runs the AI of an officer or artillery soldier, working through the SoldierMotor and SoldierCTRL
 * components on the same object. A MainTimer coroutine, started after a short random delay,
 * repeats every 2 to 4 seconds. Each pass switches the soldier off when it is far from the player,
 * steers it toward its faction's primary objective or its cannon position, and picks a target from
 * Targets to attack. FixedUpdate briefly activates the SoldierDetect object on a fixed cycle of
 * physics steps. Pistol shots, saber swings and rammer swings are timed with Invoke calls that
 * later switch their colliders and effects off again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; 
using UnityEngine.UI;

public class OfficerAI : MonoBehaviour {

	public SoldierMotor FromSoldierMotor;
	public SoldierCTRL FromSoldierCTRL;
	public bool Union;
	public bool CommandedByPlayer;
	/// <summary>
	/// Counts physics steps toward the next SoldierDetect pulse. Start seeds it at a random value
	/// so soldiers do not all pulse on the same step.
	/// </summary>
	int FixedFrameCount;
	public GameObject SoldierDetect;
	public SphereCollider SoldierDetectCol;


	/// <summary>
	/// Plain world distances to the player. DisableRange applies while the LOD1 mesh is not
	/// visible, and DisableRangeVisible applies while it is.
	/// </summary>
	public float DisableRange;
	public float DisableRangeVisible;
	public bool Visible;
	public Vector3 Waypoint;

	/// <summary>
	/// Rolled in Start: a 20% chance for faction 1 and 15% otherwise. Defenders skip
	/// StrategicObjectiveCheck entirely.
	/// </summary>
	public bool Defender;



	public GameObject TargetMain;

	/// <summary>
	/// Entries are pruned only by TargetAnalysis and AttackTarget. TargetsToRemove is scratch
	/// space, cleared at the start of every analysis, so removals can wait until the loop has
	/// finished.
	/// </summary>
	public List<GameObject> Targets = new List<GameObject>();
	public List<GameObject> TargetsToRemove = new List<GameObject>();
	float distance;
	float DistanceToObjectiveSqr;



	/// <summary>
	/// After TargetAnalysis runs, this holds a squared distance. That is why AttackTarget's
	/// thresholds of 5, 9 and 25 mean roughly 2.24, 3 and 5 units.
	/// </summary>
	public float TargetDistance = 1000.0f;
	/// <summary>
	/// Raised to 300 for artillery soldiers in Start. The random seed of FixedFrameCount is drawn
	/// before that raise, so it still falls in 0..150.
	/// </summary>
	int FramesBeforeTargetDetect = 150;
	int MusketReloadTimer;

	public GameObject MusketProjectilePrefab;
	GameObject MusketProjectile;

	//combat
	public GameObject SaberDmgCol;
	public GameObject RammerToolDmgCol;

	public int Faction;

	public bool StrongholdNear;
	public GameObject Stronghold;

	/// <summary>
	/// Refreshed to the current position on every timer pass except in Opmode 3. It therefore keeps
	/// the spot where an advance toward an objective began.
	/// </summary>
	public Vector3 RetreatPostion;


	RaycastHit RaycastTargetHit;
	/// <summary>
	/// Keeps its last value between calls, because the raycast leaves it untouched when nothing is
	/// hit.
	/// </summary>
	bool LineOfSight;

	public GameObject DisplayText;
	public GameObject DisplayStateText;


//helpers
	public GameObject CannonCrewPos;

	/// <summary>
	/// Re-enabling restarts the timers and rolls Defender again.
	/// </summary>
	void OnEnable()
	{
		StopAllCoroutines ();
		Start ();
	}

	void Start()
	{
		Invoke ("StartMainTimer", Random.Range (0f, 0.5f));
		FixedFrameCount = Random.Range (0, FramesBeforeTargetDetect+1);
		// Runs the range check shortly after spawn, so distant soldiers are switched off without
		// waiting for the first timer pass.
		Invoke ("DisableByPlayerRange", 0.1f);
		if (FromSoldierMotor.ArtilleryOfficer || FromSoldierMotor.Artillerist) {
			FramesBeforeTargetDetect = 300;
		}
		if (Faction == 1) {
			if (Random.value < 0.2f) {
				Defender = true;
			}
		} else {
			if (Random.value < 0.15f) {
				Defender = true;
			}
		}
	}
		
	void FixedUpdate()
	{
			// Soldiers in Opmode 4, the cannon-crew mode entered by ArtilleristOperate, stop
			// detecting unless they are artillery officers.
			if (FromSoldierMotor.Opmode != 4 || FromSoldierMotor.ArtilleryOfficer)
			{
				FixedFrameCount ++;
				// With 150, SoldierDetect is active for one step and inactive for the next 149. In
				// formation the pulse is skipped, but the counter still resets.
				if (FixedFrameCount >= FramesBeforeTargetDetect )
				{
					if (!FromSoldierMotor.InFormation) {
						SoldierDetect.SetActive (true);
					}
					FixedFrameCount = 0;
				}
				else
				{
					if (SoldierDetect.activeSelf) {
						SoldierDetect.SetActive (false);
					}
				}
			}
			else
			{
				if (SoldierDetect.activeSelf) {
					SoldierDetect.SetActive (false);
				}
			}
	}

	IEnumerator MainTimer() {
		while (true)
		{
			yield return new WaitForSeconds(Random.Range (2.0f, 4.0f));
			DisableByPlayerRange ();
			if (!FromSoldierMotor.InFormation)
			{
				if (!FromSoldierMotor.Artillerist && !FromSoldierMotor.ArtilleryOfficer) {
					StrategicObjectiveCheck ();
					CavalryCallCheck ();
				} else {
					ArtilleristOperate ();
				}
			}
			// While the soldier is not in Opmode 3, its current position becomes the fallback used
			// during a retreat.
			if (FromSoldierMotor.Opmode != 3) {
				RetreatPostion = this.transform.position;
			}
			if (FromSoldierMotor.Opmode != 4)
			{
				if (!FromSoldierMotor.Dead)
				{
					if (Targets.Count >= 1) {
						TargetAnalysis ();
					}
					else
					{
						StopAttack ();
					}
				}
			}
			else
			{
				if (FromSoldierMotor.ArtilleryOfficer) {
					if (Targets.Count >= 1) {
						TargetAnalysis ();
					} else {
						StopAttack ();
					}
				}
			}

		}
	}

	/// <summary>
	/// Measures unsquared distance to PlayerMotor.Instance. It uses the larger or smaller range
	/// depending on whether the LOD1 renderer is currently visible to a camera.
	/// </summary>
	void DisableByPlayerRange()
	{
		if (!FromSoldierCTRL.Disabled) {
			if (!FromSoldierMotor.SoldierLOD1MeshRend.isVisible) {
				float distance = (transform.position-PlayerMotor.Instance.transform.position).magnitude;
				if (distance > DisableRange) {
					DisableSoldierImplement ();
				}
			} else {
				float distanceVisible = (transform.position-PlayerMotor.Instance.transform.position).magnitude;
				if (distanceVisible > DisableRangeVisible) {
					DisableSoldierImplement ();
				}
			}
		}
	}

	/// <summary>
	/// Hands the soldier over to SoldierCTRL: Disabled is set and its MainTimer is started before
	/// the motor, animator, gravity, collider, detection and this component are turned off. The
	/// pending StartMainTimer is cancelled because Invoke still fires on a disabled component.
	/// </summary>
	void DisableSoldierImplement()
	{
		StopAllCoroutines ();
		FromSoldierMotor.StopAllCoroutines ();
		FromSoldierCTRL.Disabled = true;
		FromSoldierCTRL.StartCoroutine ("MainTimer");
		FromSoldierMotor.enabled = false;
		FromSoldierMotor.HumanAnimator.enabled = false;
		FromSoldierMotor.HumanRigidBody.useGravity = false;
		FromSoldierMotor.HumanRigidBody.Sleep ();
		GetComponent<CapsuleCollider> ().enabled = false;
		SoldierDetect.SetActive (false);
		CancelInvoke ("StartMainTimer");
		enabled = false;
	}

	/// <summary>
	/// Only non-defenders move, and in faction 1 only those not already Defending. The objective
	/// must lie within 1000 units and share the soldier's LocatedInLouisiana status. The waypoint
	/// is jittered by -20..19 on x and z. Opmode3 is entered only when the horizontal gap exceeds
	/// 100 units (10000 squared); a nearer soldier gets the new waypoint but keeps its mode.
	/// </summary>
	void StrategicObjectiveCheck()
	{
		if (!Defender) {
			if (Faction == 1) {
				if (!FromSoldierMotor.Defending) {

					if (FromSoldierMotor.Sector == WarManager.Instance.ActiveSector) {
						if (ConfederacyStrategyManager.Instance.ObjectivePrimary != null) {
							if ((ConfederacyStrategyManager.Instance.ObjectivePrimary.transform.position - transform.position).sqrMagnitude <= 1000000.0f) {
								if ((!ConfederacyStrategyManager.Instance.ObjectivePrimary.GetComponent<StrongpointControl> ().LocatedInLouisiana && !FromSoldierMotor.InLouisiana) || (ConfederacyStrategyManager.Instance.ObjectivePrimary.GetComponent<StrongpointControl> ().LocatedInLouisiana && FromSoldierMotor.InLouisiana)) {
									Waypoint = ConfederacyStrategyManager.Instance.ObjectivePrimary.transform.position + new Vector3 ((float)Random.Range (-20, 20), 0, (float)Random.Range (-20, 20));
									DistanceToObjectiveSqr = (new Vector3 (Waypoint.x, transform.position.y, Waypoint.z) - transform.position).sqrMagnitude;
									if (DistanceToObjectiveSqr > 10000.0f) {
										FromSoldierMotor.Opmode3 ();
									}
								}
							}
						} else {
							// With no primary objective and the manager in retreat, only the
							// waypoint is reset; no mode change is made here.
							if (ConfederacyStrategyManager.Instance.InRetreat) {
								Waypoint = RetreatPostion;
							}
						}
					}

				}
			} else if (Faction == 2) {
				if (FromSoldierMotor.Sector == WarManager.Instance.ActiveSector) {
					if (UnionStrategyManager.Instance.ObjectivePrimary != null) {
						if ((UnionStrategyManager.Instance.ObjectivePrimary.transform.position - transform.position).sqrMagnitude <= 1000000.0f) {
							if ((!UnionStrategyManager.Instance.ObjectivePrimary.GetComponent<StrongpointControl> ().LocatedInLouisiana && !FromSoldierMotor.InLouisiana) || (UnionStrategyManager.Instance.ObjectivePrimary.GetComponent<StrongpointControl> ().LocatedInLouisiana && FromSoldierMotor.InLouisiana)) {
								Waypoint = UnionStrategyManager.Instance.ObjectivePrimary.transform.position + new Vector3 ((float)Random.Range (-20, 20), 0, (float)Random.Range (-20, 20));
								DistanceToObjectiveSqr = (new Vector3 (Waypoint.x, transform.position.y, Waypoint.z) - transform.position).sqrMagnitude;
								if (DistanceToObjectiveSqr > 10000.0f) {
									FromSoldierMotor.Opmode3 ();
								}
							}
						}
					} else {
						if (UnionStrategyManager.Instance.InRetreat) {
							Waypoint = RetreatPostion;

						}
					}
				}

			}
		}
	}

	/// <summary>
	/// Needs the soldier to be a flag bearer or near one, with at least 8 targets. It then posts
	/// this object as the faction's ObjectiveSecondary for 60 to 120 whole seconds.
	/// </summary>
	void CavalryCallCheck()
	{
		// A pending stop is cancelled only when the call is renewed, so a call that stays valid
		// is extended rather than ended early.
		if (FromSoldierMotor.FlagBearerNear || FromSoldierMotor.FlagBearer) {
			if (Targets.Count >= 8) {
				if (Faction == 1) {
					ConfederacyStrategyManager.Instance.ObjectiveSecondary = this.gameObject;
				} else {
					UnionStrategyManager.Instance.ObjectiveSecondary = this.gameObject;
				}
				CancelInvoke ("CavalryCallStop");
				Invoke ("CavalryCallStop",(float)Random.Range (60, 121));
			}
		}
	}

	/// <summary>
	/// Clears the faction's ObjectiveSecondary whatever object it currently holds.
	/// </summary>
	void CavalryCallStop()
	{
		if (Faction == 1) {
			ConfederacyStrategyManager.Instance.ObjectiveSecondary = null;
		} else {
			UnionStrategyManager.Instance.ObjectiveSecondary = null;
		}
	}

	/// <summary>
	/// Does nothing without CannonCrewPos. Otherwise it marks the soldier Artillerist, sends it to
	/// the crew position and switches to Opmode4.
	/// </summary>
	public void ArtilleristOperate()
	{
		if (CannonCrewPos != null) {
			FromSoldierMotor.Artillerist = true;
			Waypoint = CannonCrewPos.transform.position;
			FromSoldierMotor.Opmode4 ();
		}
	}

	/// <summary>
	/// Targets within 60 units (3600 squared) are kept. Dead entries, entries without either motor,
	/// and null entries are dropped. The loop attacks each time it finds a nearer target. For
	/// example, targets at 40, 30 and 20 units in list order can each trigger AttackTarget in one
	/// pass.
	/// </summary>
	void TargetAnalysis()
	{
		TargetDistance = 1000.0f * 1000.0f;
		TargetsToRemove.Clear ();
		for (int i = 0; i <= Targets.Count-1; i++)
		{
			if (Targets[i] != null) {
				if ((Targets [i].GetComponent<SoldierMotor> () != null && !Targets [i].GetComponent<SoldierMotor> ().Dead) || (Targets [i].GetComponent<CavalryMotor> () != null && !Targets [i].GetComponent<CavalryMotor> ().Dead)) {
					distance = (Targets [i].transform.position - transform.position).sqrMagnitude;

					if (distance > 3600.0f) {
						TargetsToRemove.Add (Targets [i]);
					}
				} else {
					distance = 1000.0f * 1000.0f;
					TargetsToRemove.Add (Targets [i]);
				}
			} else {
				distance = 1000.0f * 1000.0f;
				TargetsToRemove.Add (Targets [i]);
			}
			// Distances here are squared and TargetDistance starts at 1,000,000 (1000 squared).
			// Dead and missing entries get that same distance, so they are never chosen.
			if (Targets[i] != null && TargetDistance > distance)
			{
				TargetDistance = distance;
				TargetMain = Targets[i];
				if (Random.value < 0.5f) {
					// The integer Range excludes its upper bound, so the last entry is never
					// drawn; with a single target Range(0, 0) returns 0.
					GameObject RandomTarget = Targets [Random.Range (0, Targets.Count - 1)];
					if (RandomTarget != null) {
						TargetMain = RandomTarget;
						TargetDistance = (TargetMain.transform.position - transform.position).sqrMagnitude;
					}
				}
				RaycastTargetLineOfSight ();
				if (LineOfSight)
				{
					AttackTarget ();
				}
			}
		}
		// Removal happens after the scan so that indices stay valid while iterating.
		for (int j = 0; j <= TargetsToRemove.Count - 1; j++)
		{
			Targets.Remove (TargetsToRemove [j]);
		}
		if (TargetMain != null) {
			// A target beyond 60 units can still be chosen during the scan; here it is cleared,
			// which makes StopAttack run.
			if (TargetsToRemove.Contains (TargetMain) || (TargetMain.transform.position - transform.position).sqrMagnitude > 3600.0f) {
				TargetMain = null;
			}
		}
		if (TargetMain == null || !LineOfSight)
		{
			StopAttack ();
		}
	}

	/// <summary>
	/// Acts only in Opmode 2, the shooting mode set by AttackTarget. It returns the soldier to
	/// Opmode0 and holsters the pistol for artillery soldiers.
	/// </summary>
	void StopAttack()
	{
		if (FromSoldierMotor.Opmode == 2) {
			FromSoldierMotor.Opmode0 ();
			FromSoldierMotor.StopAiming ();
			if (FromSoldierMotor.Artillerist || FromSoldierMotor.ArtilleryOfficer) {
				FromSoldierMotor.Pistol.SetActive (false);
				FromSoldierMotor.BeltPistol.SetActive (true);
			}
			TargetMain = null;
		}
	}

	/// <summary>
	/// Casts from head height (1.6 up) toward the target's position plus one unit up, over at most
	/// 200 units. Sight is true only if the first hit is tagged Player or as the enemy: SoldierN
	/// for faction 1, SoldierS otherwise.
	/// </summary>
	void RaycastTargetLineOfSight()
	{
		if (TargetMain != null)
		{
			Vector3 vectorTarget = (TargetMain.transform.position + TargetMain.transform.up) - (transform.position + transform.up * 1.6f);
			if (Physics.Raycast (transform.position + transform.up*1.6f, vectorTarget, out RaycastTargetHit, 200)) {
				if (Faction == 1) {
					if (RaycastTargetHit.transform.tag == "SoldierN" || RaycastTargetHit.transform.tag == "Player") {
						LineOfSight = true;
					} else {
						LineOfSight = false;
					}
				} else {
					if (RaycastTargetHit.transform.tag == "SoldierS" || RaycastTargetHit.transform.tag == "Player") {
						LineOfSight = true;
					} else {
						LineOfSight = false;
					}
				}

			}


		}
	}

	/// <summary>
	/// Against soldiers, a gap over about 2.24 units, or being a flag bearer, means a shout and a
	/// pistol shot after one second; closer means a saber swing. Artillerists only use the rammer
	/// within 3 units. Against the player, the shooting threshold is 5 units.
	/// </summary>
	void AttackTarget()
	{
		CancelInvoke ("AttackTarget");
		if (TargetMain.tag != "Player") {
			if ((TargetMain.GetComponent<SoldierMotor> () != null && !TargetMain.GetComponent<SoldierMotor> ().Dead) || (TargetMain.GetComponent<CavalryMotor> () != null && !TargetMain.GetComponent<CavalryMotor> ().Dead)) {
				if (!FromSoldierMotor.Artillerist) {
					if (TargetDistance > 5.0f || FromSoldierMotor.FlagBearer) {
						FromSoldierMotor.Opmode2 ();
						if (Random.value > 0.4f) {
							FromSoldierMotor.MainAudioSource.PlayOneShot (SoundClips.Instance.LetsGo);
						} else {
							if (Random.value > 0.5f) {
								FromSoldierMotor.MainAudioSource.PlayOneShot (SoundClips.Instance.ShootHim);
							} else {
								FromSoldierMotor.MainAudioSource.PlayOneShot (SoundClips.Instance.Fire);
							}
						}
						Invoke ("FirePistol", 1.0f);
						if (FromSoldierMotor.ArtilleryOfficer) {
							FromSoldierMotor.Pistol.SetActive (true);
							FromSoldierMotor.BeltPistol.SetActive (false);
						}
					} else {
						SaberAttack ();
					}
				} else {
					if (TargetDistance < 9.0f) {
						ArtilleristAttack ();
					}
				}
			} else {
				//target was destroyed
				Targets.Remove(TargetMain);
				TargetAnalysis ();
			}
		} else {
			if (TargetDistance > 25.0f || FromSoldierMotor.FlagBearer) {
				FromSoldierMotor.Opmode2 ();
				Invoke ("FirePistol", 1.0f);
				if (FromSoldierMotor.ArtilleryOfficer) {
					FromSoldierMotor.Pistol.SetActive (true);
					FromSoldierMotor.BeltPistol.SetActive (false);
				}
				if (Random.value > 0.5f) {
					if (Random.value > 0.5f) {
						FromSoldierMotor.MainAudioSource.PlayOneShot (SoundClips.Instance.Fire);
					} else {
						FromSoldierMotor.MainAudioSource.PlayOneShot (SoundClips.Instance.ShootHim);
					}
				}
			} else {
				SaberAttack ();
			}
		}
	}

	/// <summary>
	/// Holds the animator flag and the rammer damage collider on for one second.
	/// </summary>
	void ArtilleristAttack()
	{
		FromSoldierMotor.HumanAnimator.SetBool ("ArtilleristAttack", true);
		if (RammerToolDmgCol != null) {
			RammerToolDmgCol.SetActive (true);
		}
		Invoke ("StopArtilleristAttack", 1.0f);
	}

	void StopArtilleristAttack()
	{
		FromSoldierMotor.HumanAnimator.SetBool ("ArtilleristAttack", false);
		if (RammerToolDmgCol != null) {
			RammerToolDmgCol.SetActive (false);
		}
	}

	/// <summary>
	/// The saber model is shown only to artillery officers, and only for the one-second swing.
	/// </summary>
	void SaberAttack()
	{
		if (FromSoldierMotor.ArtilleryOfficer) {
			FromSoldierMotor.Saber.SetActive (true);
		}
		FromSoldierMotor.HumanAnimator.SetBool ("Saber", true);
		FromSoldierMotor.SaberAttack = true;
		SaberDmgCol.SetActive (true);
		Invoke ("StopSaberAttack", 1.0f);
	}

	void StopSaberAttack()
	{
		FromSoldierMotor.HumanAnimator.SetBool ("Saber", false);
		FromSoldierMotor.SaberAttack = false;
		SaberDmgCol.SetActive (false);
		if (FromSoldierMotor.ArtilleryOfficer) {
			FromSoldierMotor.Saber.SetActive (false);
		}
	}

	/// <summary>
	/// Fires only if the motor is aiming when the delayed call lands; otherwise the shot is simply
	/// skipped. The bullet spawns one unit ahead of the pistol with up to one degree of random turn
	/// on each axis. Its layer is 17 unless Union, then 18.
	/// </summary>
	void FirePistol()
	{
		if (FromSoldierMotor.Aiming) {
			RaycastTargetLineOfSight ();
			CancelInvoke ("FirePistol");
			if (FromSoldierMotor.MusketAudioSource != null) {
				FromSoldierMotor.MusketAudioSource.pitch = Random.Range (0.98f, 1.0f);
				FromSoldierMotor.MusketAudioSource.PlayOneShot (SoundClips.Instance.MusketSpringfieldFire);
			}
			MusketProjectile = Instantiate (MusketProjectilePrefab, FromSoldierMotor.Pistol.transform.position + FromSoldierMotor.Pistol.transform.forward, FromSoldierMotor.Pistol.transform.rotation)as GameObject;
			MusketProjectile.transform.Rotate (Random.Range (-1.0f, 1.0f), Random.Range (-1.0f, 1.0f), Random.Range (-1.0f, 1.0f));
			MusketProjectile.GetComponent<Rigidbody> ().AddForce (MusketProjectile.transform.forward * 1800);
			MusketProjectile.transform.SetParent (null);

			if (CommandedByPlayer) {
				MusketProjectile.GetComponent<MusketProjectile> ().ShotBySoldierUnderCommand = true;
			}
			FromSoldierMotor.MusketFireSmoke.SetActive (true);
			FromSoldierMotor.MusketFireParticles.SetActive (true);
			FromSoldierMotor.MusketSmokeCloudParticles.SetActive (true);
			Invoke ("PistolSmokeParticleOff", 2.0f);
			Invoke ("PistolFireParticleOff", 1.0f);
			Invoke ("PistolSmokeCloudParticleOff", 5.0f);
			if (!Union) {
				MusketProjectile.layer = 17;
			} else {
				MusketProjectile.layer = 18;
			}
		}
	}

	/// <summary>
	/// Turning off the smoke also has a one-in-two chance of a callout.
	/// </summary>
	void PistolSmokeParticleOff()
	{
		FromSoldierMotor.MusketFireSmoke.SetActive (false);
		if (Random.value > 0.5f) {
			FromSoldierMotor.MainAudioSource.PlayOneShot (SoundClips.Instance.CommenceFiring);
		}
	}

	void PistolFireParticleOff()
	{
		FromSoldierMotor.MusketFireParticles.SetActive (false);
	}

	void PistolSmokeCloudParticleOff()
	{
		FromSoldierMotor.MusketSmokeCloudParticles.SetActive (false);
	}


	/// <summary>
	/// Joins only when the formation holds at most 15 soldiers before adding, so the cap is 16. The
	/// nth member is parented to UnitPositions[n-1]. FromFormationMotor is taken from the last
	/// entry of FormationManager.Instance.Formations.
	/// </summary>
	public void MoveToFormtion (GameObject Formation)
	{
		if (Formation.GetComponent<FormationStats>().Soldiers.Count <= 15) {
			Formation.GetComponent<FormationStats> ().Soldiers.Add (this.gameObject);
			transform.SetParent (Formation.GetComponent<FormationMotor> ().UnitPositions [Formation.GetComponent<FormationStats> ().Soldiers.Count - 1].transform);
			transform.localPosition = new Vector3 (0, 0, 0);
			transform.rotation = Formation.transform.rotation;

			FromSoldierMotor.InFormation = true;
			FromSoldierMotor.Opmode0 ();
			FromSoldierMotor.FromFormationMotor = FormationManager.Instance.Formations [FormationManager.Instance.Formations.Count - 1].GetComponent<FormationMotor> ();
			this.gameObject.GetComponent<Rigidbody> ().drag = 0.0f;
			SoldierDetect.SetActive (false);
		}

	}

	/// <summary>
	/// Stopping by name before starting keeps only one MainTimer loop running. Nothing starts once
	/// SoldierCTRL is Disabled or this component is inactive.
	/// </summary>
	void StartMainTimer() {
		if (FromSoldierCTRL != null) {
			if ((!FromSoldierCTRL.Disabled) && isActiveAndEnabled == true) {
				StopCoroutine ("MainTimer");
				StartCoroutine ("MainTimer");
			}
		}
	}
}
