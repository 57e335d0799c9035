/*
 * Runs an AI-crewed cannon. Every 14 to 16 seconds MainTimer checks three things: the gun is not
 * destroyed, it has at least one crew member, and no player is operating or moving it. If all
 * hold, it opens the Detection trigger so CannonDetect can fill Targets. TargetAnalysis then picks
 * a target and prunes stale or distant entries, and AttackTarget sets the barrel pitch and fires
 * one second later. FixedUpdate also pulses Detection for one physics step every 420 steps.
 * CannonDetect only adds to Targets; this class does all the removing. CannonControl.FireShot
 * starts PlayerReloadTimer after a player's shot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class CannonAI : MonoBehaviour
{
	public CannonControl FromCannonControl;
	public GameObject Detection;
	public SphereCollider DetectCol;
	public GameObject TargetMain;
	private SoldierMotor TargetSoldierMotor;
	private CavalryMotor TargetCavalryMotor;
	private CannonControl TargetCannonControl;
	private Gun42PounderControl TargetGun42PounderControl;
	/// <summary>
	/// Filled by CannonDetect while Detection is active, with no duplicates; pruned only in
	/// TargetAnalysis and AttackTarget.
	/// </summary>
	public List<GameObject> Targets = new List<GameObject>();
	/// <summary>
	/// Scratch list rebuilt on each TargetAnalysis pass; removals are collected here so Targets is
	/// not modified while it is being indexed.
	/// </summary>
	public List<GameObject> TargetsToRemove = new List<GameObject>();
	public float MaxTargetDistance;
	private float distance;
	/// <summary>
	/// 1000 acts as "no target yet". The nearest-target scan only accepts distances below the
	/// current value, so anything 1000 or more away is never chosen.
	/// </summary>
	public float TargetDistance = 1000f;
	private bool NightDetection;
	private float BarrelElevation;
	private float HeightDif;
	public AudioSource CannonAudioSource;
	/// <summary>
	/// Seeded randomly in Start so several cannons do not all pulse their detection triggers in the
	/// same physics step.
	/// </summary>
	private int FixedFrameCount;
	/// <summary>
	/// Bounds in seconds for the player's reload wait; set once in Start from CannonType and
	/// ArmyBranchType.
	/// </summary>
	private float ReloadMin;
	private float ReloadMax;
	private IEnumerator MainTimer()
	{
		for (;;)
		{
			// The wait comes first, so the first scan happens 14 to 16 seconds after Start, not
			// immediately.
			yield return new WaitForSeconds(UnityEngine.Random.Range(14f, 16f));
			if (FromCannonControl.Destroyed)
			{
				continue;
			}
			DayNightChange();
			// Either crew member alone is enough to keep scanning; with neither, the loop just
			// waits again.
			if (!(FromCannonControl.CrewGunner != null) && !(FromCannonControl.CrewArtillerist != null))
			{
				continue;
			}
			if (!FromCannonControl.PlayerOperating && !FromCannonControl.PlayerMoving)
			{
				DetectTargets();
			}
		}
	}
	/// <summary>
	/// Runs one reload per player shot. The StopCoroutine call after the first wait ends it, so the
	/// loop body executes once.
	/// </summary>
	private IEnumerator PlayerReloadTimer()
	{
		for (;;)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(ReloadMin, ReloadMax));
			if (!FromCannonControl.Destroyed)
			{
				FromCannonControl.PlayerReloaded = true;
				GameMainUI.Instance.FireCannonButton.SetActive(value: true);
			}
			// Stops by name, which halts coroutines started with the string "PlayerReloadTimer" on
			// this behaviour. That is how FireShot starts it.
			StopCoroutine("PlayerReloadTimer");
		}
	}
	private void DayNightChange()
	{
		if (DayNightCycle.Instance.Night)
		{
			if (!NightDetection)
			{
				NightDetection = true;
			}
		}
		else if (NightDetection)
		{
			NightDetection = false;
		}
	}
	/// <summary>
	/// The trigger is left on for about two frames so OnTriggerEnter in CannonDetect can register
	/// overlapping units before the analysis reads Targets.
	/// </summary>
	private void DetectTargets()
	{
		Detection.SetActive(value: true);
		Invoke("DisableDetection", 0.033f);
		Invoke("TargetAnalysisLogic", 0.033f);
	}
	private void DisableDetection()
	{
		Detection.SetActive(value: false);
	}
	private void TargetAnalysisLogic()
	{
		if (Targets.Count >= 1)
		{
			TargetAnalysis();
		}
		else
		{
			StopAttack();
		}
	}
	/// <summary>
	/// Chooses TargetMain in one of two ways, each with even odds: a random pick, or the nearest
	/// live valid entry. Entries that are null, dead, unknown or beyond MaxTargetDistance are
	/// removed. An attack follows only if the chosen target survives pruning and is more than 5
	/// units away.
	/// </summary>
	private void TargetAnalysis()
	{
		TargetDistance = 1000f;
		TargetsToRemove.Clear();
		TargetMain = null;
		if (UnityEngine.Random.value < 0.5f)
		{
			// Integer Random.Range excludes its upper bound, so the index runs from 0 to Count-2.
			// With one target, Range(0, 0) returns 0.
			TargetMain = Targets[UnityEngine.Random.Range(0, Targets.Count - 1)];
			if (TargetMain != null)
			{
				TargetDistance = (TargetMain.transform.position - base.transform.position).magnitude;
				if (TargetDistance > MaxTargetDistance)
				{
					TargetsToRemove.Add(TargetMain);
				}
				if (TargetMain.GetComponent<SoldierMotor>() != null)
				{
					TargetSoldierMotor = TargetMain.GetComponent<SoldierMotor>();
				}
				else if (TargetMain.GetComponent<CavalryMotor>() != null)
				{
					TargetCavalryMotor = TargetMain.GetComponent<CavalryMotor>();
				}
				else if (TargetMain.GetComponent<CannonControl>() != null)
				{
					TargetCannonControl = TargetMain.GetComponent<CannonControl>();
				}
				else if (TargetMain.GetComponent<Gun42PounderControl>() != null)
				{
					TargetGun42PounderControl = TargetMain.GetComponent<Gun42PounderControl>();
				}
			}
		}
		else
		{
			// Keeps the nearest entry. Each qualifying entry sets distance, and the comparison
			// below keeps it only if it is closer than the best so far.
			for (int i = 0; i <= Targets.Count - 1; i++)
			{
				// Cleared each iteration so a cannon reference from an earlier entry is not left
				// over when this entry is a soldier. The final type lookup after pruning refreshes
				// all four references anyway.
				TargetCannonControl = null;
				TargetGun42PounderControl = null;
				if (Targets[i] != null)
				{
					if (Targets[i].GetComponent<SoldierMotor>() != null && !Targets[i].GetComponent<SoldierMotor>().Dead)
					{
						distance = (Targets[i].transform.position - base.transform.position).magnitude;
						TargetSoldierMotor = Targets[i].GetComponent<SoldierMotor>();
						if (distance > MaxTargetDistance)
						{
							TargetsToRemove.Add(Targets[i]);
						}
					}
					else if (Targets[i].GetComponent<CavalryMotor>() != null && !Targets[i].GetComponent<CavalryMotor>().Dead)
					{
						distance = (Targets[i].transform.position - base.transform.position).magnitude;
						TargetCavalryMotor = Targets[i].GetComponent<CavalryMotor>();
						if (distance > MaxTargetDistance)
						{
							TargetsToRemove.Add(Targets[i]);
						}
					}
					else if (Targets[i].GetComponent<CannonControl>() != null)
					{
						distance = (Targets[i].transform.position - base.transform.position).magnitude;
						TargetCannonControl = Targets[i].GetComponent<CannonControl>();
						if (distance > MaxTargetDistance)
						{
							TargetsToRemove.Add(Targets[i]);
						}
					}
					else if (Targets[i].GetComponent<Gun42PounderControl>() != null)
					{
						distance = (Targets[i].transform.position - base.transform.position).magnitude;
						TargetGun42PounderControl = Targets[i].GetComponent<Gun42PounderControl>();
						if (distance > MaxTargetDistance)
						{
							TargetsToRemove.Add(Targets[i]);
						}
					}
					else
					{
						// Dead units and unrecognised objects get the 1000 sentinel, so the
						// comparison below cannot select them, and they are queued for removal.
						distance = 1000f;
						TargetsToRemove.Add(Targets[i]);
					}
				}
				else
				{
					distance = 1000f;
					TargetsToRemove.Add(Targets[i]);
				}
				// Example: entries at 300 and 120 leave TargetDistance at 120 with that entry as
				// TargetMain. A lone entry at 1200 fails the test, and TargetMain stays null.
				if (TargetDistance > distance)
				{
					TargetDistance = distance;
					TargetMain = Targets[i];
				}
			}
		}
		for (int j = 0; j <= TargetsToRemove.Count - 1; j++)
		{
			Targets.Remove(TargetsToRemove[j]);
		}
		// A target picked but then queued for removal, for example beyond MaxTargetDistance, is
		// dropped here rather than fired on.
		if (TargetMain != null && !TargetsToRemove.Contains(TargetMain))
		{
			TargetSoldierMotor = TargetMain.GetComponent<SoldierMotor>();
			TargetCavalryMotor = TargetMain.GetComponent<CavalryMotor>();
			TargetCannonControl = TargetMain.GetComponent<CannonControl>();
			TargetGun42PounderControl = TargetMain.GetComponent<Gun42PounderControl>();
			if (TargetSoldierMotor != null && !TargetSoldierMotor.Dead)
			{
				if (TargetDistance > 5f)
				{
					// AttackTarget must run before Aim because it sets Opmode to 1, which Aim
					// requires before it will turn the carriage.
					AttackTarget();
					FromCannonControl.Aim();
				}
			}
			else if (TargetCavalryMotor != null && !TargetCavalryMotor.Dead)
			{
				if (TargetDistance > 5f)
				{
					AttackTarget();
					FromCannonControl.Aim();
				}
			}
			else if (TargetCannonControl != null || TargetGun42PounderControl != null || TargetMain.tag == "Player")
			{
				if (TargetDistance > 5f)
				{
					AttackTarget();
					FromCannonControl.Aim();
				}
			}
			else
			{
				TargetMain = null;
				StopAttack();
			}
		}
		else
		{
			StopAttack();
		}
	}
	/// <summary>
	/// Fires at the player unconditionally. Any other target is rechecked, and a dead or
	/// unrecognised one is removed from Targets with a fresh analysis queued one second later.
	/// </summary>
	private void AttackTarget()
	{
		if (TargetMain.tag != "Player")
		{
			if ((TargetMain.GetComponent<SoldierMotor>() != null && !TargetMain.GetComponent<SoldierMotor>().Dead) || (TargetMain.GetComponent<CavalryMotor>() != null && !TargetMain.GetComponent<CavalryMotor>().Dead) || TargetCannonControl != null || TargetGun42PounderControl != null)
			{
				FromCannonControl.Opmode = 1;
				AdjustBarrelElevation();
				Invoke("FireCannon", 1f);
			}
			else
			{
				Targets.Remove(TargetMain);
				Invoke("TargetAnalysisLogic", 1f);
			}
		}
		else
		{
			FromCannonControl.Opmode = 1;
			AdjustBarrelElevation();
			Invoke("FireCannon", 1f);
		}
	}
	/// <summary>
	/// Sets pitch from range and height difference. Positive local x pitches the barrel's forward
	/// direction down, so targets nearer than 200 units lower the barrel and farther ones raise it.
	/// </summary>
	private void AdjustBarrelElevation()
	{
		HeightDif = base.transform.position.y - TargetMain.transform.position.y;
		if (HeightDif >= 0f)
		{
			// Example: range 100, factor 0.0125 and a target 10 units lower give 1.25 + 1 = 2.25
			// degrees. Range 300 with a target 5 units higher (factor 0.013, height term times
			// 0.2) gives -1.3 - 1 = -2.3.
			BarrelElevation = (200f - TargetDistance) * UnityEngine.Random.Range(0.012f, 0.015f) + HeightDif * 0.1f;
		}
		else
		{
			BarrelElevation = (200f - TargetDistance) * UnityEngine.Random.Range(0.012f, 0.015f) + HeightDif * 0.2f;
		}
		if (FromCannonControl.CannonType == 1)
		{
			// Per-type scatter is added to pitch. Yaw is replaced outright by a random offset, so
			// the barrel's local heading is reset to near zero relative to the carriage that Aim
			// turned.
			FromCannonControl.BarrelObject.transform.localEulerAngles = new Vector3(BarrelElevation + UnityEngine.Random.Range(-1.4f, 1.4f), (UnityEngine.Random.Range(-1.4f, 1.4f)), 0f);
		}
		else if (FromCannonControl.CannonType == 2)
		{
			FromCannonControl.BarrelObject.transform.localEulerAngles = new Vector3(BarrelElevation + UnityEngine.Random.Range(-0.8f, 0.8f), (UnityEngine.Random.Range(-0.8f, 0.8f)), 0f);
		}
		else if (FromCannonControl.CannonType == 3)
		{
			FromCannonControl.BarrelObject.transform.localEulerAngles = new Vector3(BarrelElevation + UnityEngine.Random.Range(-1f, 1f), (UnityEngine.Random.Range(-1f, 1f)), 0f);
		}
		else if (FromCannonControl.CannonType == 4)
		{
			FromCannonControl.BarrelObject.transform.localEulerAngles = new Vector3(BarrelElevation + UnityEngine.Random.Range(-2.5f, 2.5f), (UnityEngine.Random.Range(-2.5f, 2.5f)), 0f);
		}
	}
	/// <summary>
	/// The fuse grows with range, plus extra time when the barrel is raised. Example: range 300,
	/// elevation -2.3 and a random factor of 1.0 give 1.2 + clamp(0.46, 0, 3) = 1.66. Any positive
	/// elevation adds nothing.
	/// </summary>
	private void FireCannon()
	{
		CannonAudioSource.PlayOneShot(SoundClips.Instance.CannonFire);
		FromCannonControl.FireShot(TargetDistance * 0.004f * UnityEngine.Random.Range(0.9f, 1.1f) + Mathf.Clamp((0f - BarrelElevation) * 0.2f, 0f, TargetDistance * 0.01f));
	}
	private void StopAttack()
	{
	}
	private void Start()
	{
		StartCoroutine("MainTimer");
		// Integer Range with exclusive max gives 0 to 420, matching the 420-step period in
		// FixedUpdate.
		FixedFrameCount = UnityEngine.Random.Range(0, 421);
		// Branch type 3 shortens every reload window by two seconds. The last else in each half
		// covers unknown cannon types with type 1's values.
		if (GameManager.Instance.ArmyBranchType != 3)
		{
			if (FromCannonControl.CannonType == 1)
			{
				ReloadMin = 8f;
				ReloadMax = 10f;
			}
			else if (FromCannonControl.CannonType == 2)
			{
				ReloadMin = 6f;
				ReloadMax = 8f;
			}
			else if (FromCannonControl.CannonType == 3)
			{
				ReloadMin = 7f;
				ReloadMax = 8f;
			}
			else if (FromCannonControl.CannonType == 4)
			{
				ReloadMin = 4f;
				ReloadMax = 14f;
			}
			else
			{
				ReloadMin = 8f;
				ReloadMax = 10f;
			}
		}
		else if (FromCannonControl.CannonType == 1)
		{
			ReloadMin = 6f;
			ReloadMax = 8f;
		}
		else if (FromCannonControl.CannonType == 2)
		{
			ReloadMin = 4f;
			ReloadMax = 6f;
		}
		else if (FromCannonControl.CannonType == 3)
		{
			ReloadMin = 5f;
			ReloadMax = 6f;
		}
		else if (FromCannonControl.CannonType == 4)
		{
			ReloadMin = 2f;
			ReloadMax = 12f;
		}
		else
		{
			ReloadMin = 6f;
			ReloadMax = 8f;
		}
	}
	/// <summary>
	/// Opens Detection for exactly one physics step in every 420 and closes it on the next step.
	/// This is separate from the timed scan in DetectTargets.
	/// </summary>
	private void FixedUpdate()
	{
		FixedFrameCount++;
		if (FixedFrameCount >= 420)
		{
			Detection.SetActive(value: true);
			FixedFrameCount = 0;
		}
		else if (Detection.activeSelf)
		{
			Detection.SetActive(value: false);
		}
	}
}
