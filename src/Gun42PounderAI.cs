/*
 * Runs a computer-controlled heavy gun. A looping coroutine wakes every 18 to 20 seconds. If the
 * gun is intact, crewed and not under player control, it either fires at a shared marked position
 * or briefly enables a detection trigger whose hits fill Targets. A moment later TargetAnalysis
 * prunes invalid entries, picks the nearest (or sometimes a random) target, has the paired control
 * yaw toward it, sets barrel elevation from distance and height difference, and fires a second
 * later. FixedUpdate also pulses the detection object every 420 physics steps from a random
 * starting count, which staggers separate guns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gun42PounderAI : MonoBehaviour
{
	public Gun42PounderControl FromGun42PounderControl;
	/// <summary>
	/// Filled by the detection trigger's OnTriggerEnter; shrunk only by the marked-position branch
	/// of MainTimer, by TargetAnalysis and by AttackTarget.
	/// </summary>
	public List<GameObject> Targets = new List<GameObject>();
	/// <summary>
	/// Collected during the TargetAnalysis loop and removed after it, so Targets is not changed
	/// while being indexed.
	/// </summary>
	public List<GameObject> TargetsToRemove = new List<GameObject>();
	public GameObject Detection;
	public SphereCollider DetectCol;
	public GameObject TargetMain;
	public CannonControl TargetCannonControl;
	public Gun42PounderControl TargetGun42PounderControl;
	public IroncladControl TargetIroncladControl;
	public float FireRangeDefault = 600f;
	/// <summary>
	/// Set in FireRangeByHeightSet; soldiers farther than this are dropped from Targets.
	/// </summary>
	public float FireRangeEffectiveMax;
	private float distance;
	private bool NightDetection;
	private float BarrelElevation;
	private float HeightDif;
	/// <summary>
	/// Distance to the chosen target; 1000 serves as the "nothing closer yet" start value in
	/// TargetAnalysis.
	/// </summary>
	public float TargetDistance = 1000f;
	public AudioSource CannonAudioSource;
	private int FixedFrameCount;
	/// <summary>
	/// Moved onto the manager's marked position so it can be aimed at like any detected target.
	/// </summary>
	public GameObject TargetMarkPos;

	private IEnumerator MainTimer()
	{
		while (true)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(18f, 20f));
			if (FromGun42PounderControl.Destroyed)
			{
			}
			else
			{
				DayNightChange();
				// With neither crew member present, the whole cycle is skipped.
				if (!(FromGun42PounderControl.CrewGunner != null) && !(FromGun42PounderControl.CrewArtillerist != null))
				{
					continue;
				}
				if (!FromGun42PounderControl.PlayerOperating && !FromGun42PounderControl.PlayerMoving)
				{
					// The marked position is ignored when inactive, by faction 1 guns when
					// UnionFaction is true, and by faction 2 guns when it is false; those cases
					// fall back to normal detection.
					if (!ArtilleryManager.Instance.MarkPosActive || (FromGun42PounderControl.Faction == 1 && GameManager.Instance.UnionFaction) || (FromGun42PounderControl.Faction == 2 && !GameManager.Instance.UnionFaction))
					{
						DetectTargets();
						continue;
					}
					TargetMarkPos.transform.position = ArtilleryManager.Instance.MarkPos;
					// The marked point replaces every detected target, leaving it as the single
					// entry.
					Targets.Clear();
					Targets.Add(TargetMarkPos);
					TargetMain = TargetMarkPos;
					TargetDistance = (TargetMain.transform.position - base.transform.position).magnitude;
					// Aim only turns the gun when Opmode is 1.
					FromGun42PounderControl.Opmode = 1;
					FromGun42PounderControl.Aim();
					AdjustBarrelElevation();
					Invoke("FireCannon", 1f);
				}
			}
		}
	}

	/// <summary>
	/// Started from Gun42PounderControl.FireShot after a player shot; after 10 to 12 seconds it
	/// flags the gun reloaded and shows the fire button again.
	/// </summary>
	private IEnumerator PlayerReloadTimer()
	{
		while (true)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(10f, 12f));
			if (!FromGun42PounderControl.Destroyed)
			{
				FromGun42PounderControl.PlayerReloaded = true;
				GameMainUI.Instance.FireCannonButton.SetActive(value: true);
			}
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

	private void DetectTargets()
	{
		// The trigger stays on for 0.033 s so OnTriggerEnter can add targets; analysis is
		// scheduled with the same delay.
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
		// An empty list means no attack this cycle.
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
	/// Keeps the smallest distance seen so far. Null entries, objects with none of the known
	/// components, and dead soldiers without another control all get distance 1000 and are queued
	/// for removal.
	/// </summary>
	private void TargetAnalysis()
	{
		TargetDistance = 1000f;
		TargetsToRemove.Clear();
		TargetMain = null;
		for (int i = 0; i <= Targets.Count - 1; i++)
		{
			TargetCannonControl = null;
			TargetGun42PounderControl = null;
			if (Targets[i] != null)
			{
				if (Targets[i].GetComponent<SoldierMotor>() != null && !Targets[i].GetComponent<SoldierMotor>().Dead)
				{
					distance = (Targets[i].transform.position - base.transform.position).magnitude;
					// An out-of-range soldier still gets a real distance and may be picked as
					// nearest, but the check after the loop rejects it.
					if (distance > FireRangeEffectiveMax)
					{
						TargetsToRemove.Add(Targets[i]);
					}
				}
				else if (Targets[i].GetComponent<CannonControl>() != null)
				{
					distance = (Targets[i].transform.position - base.transform.position).magnitude;
					TargetCannonControl = Targets[i].GetComponent<CannonControl>();
				}
				else if (Targets[i].GetComponent<Gun42PounderControl>() != null)
				{
					distance = (Targets[i].transform.position - base.transform.position).magnitude;
					TargetGun42PounderControl = Targets[i].GetComponent<Gun42PounderControl>();
				}
				else if (Targets[i].GetComponent<IroncladControl>() != null)
				{
					distance = (Targets[i].transform.position - base.transform.position).magnitude;
					TargetIroncladControl = Targets[i].GetComponent<IroncladControl>();
				}
				else
				{
					distance = 1000f;
					TargetsToRemove.Add(Targets[i]);
				}
			}
			else
			{
				distance = 1000f;
				TargetsToRemove.Add(Targets[i]);
			}
			// The comparison is strict against the 1000 start, so removed entries at 1000 never
			// win. Example: distances 300 then 150 leave the 150 entry chosen unless a coin flip
			// swapped it.
			if (TargetDistance > distance)
			{
				TargetDistance = distance;
				TargetMain = Targets[i];
				// Half the time a random entry replaces the nearest one and its real distance is
				// stored, so later entries are compared against that distance.
				if (UnityEngine.Random.value < 0.5f)
				{
					TargetMain = Targets[UnityEngine.Random.Range(0, Targets.Count - 1)];
					if (TargetMain != null)
					{
						TargetDistance = (TargetMain.transform.position - base.transform.position).magnitude;
					}
				}
			}
		}
		for (int j = 0; j <= TargetsToRemove.Count - 1; j++)
		{
			Targets.Remove(TargetsToRemove[j]);
		}
		// A target that was itself queued for removal is not attacked.
		if (TargetMain != null && !TargetsToRemove.Contains(TargetMain))
		{
			TargetCannonControl = TargetMain.GetComponent<CannonControl>();
			TargetGun42PounderControl = TargetMain.GetComponent<Gun42PounderControl>();
			TargetIroncladControl = TargetMain.GetComponent<IroncladControl>();
			if (TargetMain.GetComponent<SoldierMotor>() != null && !TargetMain.GetComponent<SoldierMotor>().Dead)
			{
				// Targets within 5 units are not engaged.
				if (TargetDistance > 5f)
				{
					AttackTarget();
					FromGun42PounderControl.Aim();
				}
			}
			else if (TargetCannonControl != null || TargetGun42PounderControl != null || TargetMain.tag == "Player")
			{
				// Reached for cannon-type controls and for Player-tagged objects, which need no
				// component.
				if (TargetDistance > 5f)
				{
					AttackTarget();
					FromGun42PounderControl.Aim();
				}
			}
			else if (TargetIroncladControl != null)
			{
				if (TargetDistance > 5f)
				{
					AttackTarget();
					FromGun42PounderControl.Aim();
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

	private void AttackTarget()
	{
		if (TargetMain.tag != "Player")
		{
			// Rechecks the target using the component fields just read from TargetMain; a target
			// that fails is dropped and analysis retried after a second.
			if (TargetMain.GetComponent<SoldierMotor>() != null && !TargetMain.GetComponent<SoldierMotor>().Dead || TargetCannonControl != null || TargetGun42PounderControl != null || TargetIroncladControl != null)
			{
				FromGun42PounderControl.Opmode = 1;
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
			FromGun42PounderControl.Opmode = 1;
			AdjustBarrelElevation();
			Invoke("FireCannon", 1f);
		}
	}

	private void AdjustBarrelElevation()
	{
		// HeightDif is positive when the gun is above the target, and weighs 0.1 there but 0.2
		// when the target is higher.
		HeightDif = base.transform.position.y - TargetMain.transform.position.y;
		if (HeightDif >= 0f)
		{
			// Example: level target 400 away with factor 0.0135 gives (200 − 400) × 0.0135 = −2.7,
			// then ±1 jitter on the barrel's local X angle.
			BarrelElevation = (200f - TargetDistance) * UnityEngine.Random.Range(0.012f, 0.015f) + HeightDif * 0.1f;
		}
		else
		{
			BarrelElevation = (200f - TargetDistance) * UnityEngine.Random.Range(0.012f, 0.015f) + HeightDif * 0.2f;
		}
		FromGun42PounderControl.BarrelObject.transform.localEulerAngles = new Vector3(BarrelElevation + UnityEngine.Random.Range(-1f, 1f), 0f, 0f);
	}

	private void FireCannon()
	{
		CannonAudioSource.PlayOneShot(SoundClips.Instance.CannonFire);
		// Example: 400 × 0.004 = 1.6 (±10%), plus −(−2.7) × 0.2 = 0.54, clamped to 0..4, giving
		// about 2.14.
		FromGun42PounderControl.FireShot(TargetDistance * 0.004f * UnityEngine.Random.Range(0.9f, 1.1f) + Mathf.Clamp((0f - BarrelElevation) * 0.2f, 0f, TargetDistance * 0.01f));
	}

	private void StopAttack()
	{
	}

	private void FireRangeByHeightSet()
	{
		// At height 25 the range is 600 + 100 = 700. The sphere then has radius 360 and centre 340
		// ahead, covering from 20 behind the gun to 700 in front.
		FireRangeEffectiveMax = FireRangeDefault + base.transform.position.y * 4f;
		DetectCol.radius = FireRangeEffectiveMax * 0.5f + 10f;
		DetectCol.center = new Vector3(0f, 0f, FireRangeEffectiveMax * 0.5f - 10f);
	}

	private void Start()
	{
		StartCoroutine("MainTimer");
		// A random starting count offsets the first detection pulse.
		FixedFrameCount = UnityEngine.Random.Range(0, 421);
		FireRangeByHeightSet();
	}

	private void FixedUpdate()
	{
		FixedFrameCount++;
		// The trigger is on for one step, then switched off on the next.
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
