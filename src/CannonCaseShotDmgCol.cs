/*
 * Applies blast damage from a shot fragment to soldiers entering its trigger. Damage falls off
 * with distance, and the base value is six times larger for the 42-pounder. On a kill it plays a
 * death scream. Each hit schedules the object's destruction one second later, so any soldiers
 * entering before then are also damaged.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class CannonCaseShotDmgCol : MonoBehaviour
{
	public SoldierMotor FromSoldierMotor;
	public bool Gun42PounderType;
	public bool ShotByPlayer;
	public float BlastRadius;
	/// <summary>
	/// Only SoldierS and SoldierN tags take damage. The two branches differ only in the message
	/// text.
	/// </summary>
	private void OnTriggerEnter(Collider target)
	{
		if (target.tag == "SoldierS")
		{
			FromSoldierMotor = target.GetComponent<SoldierMotor>();
			HumanStats targetStats = target.GetComponent<HumanStats>();
			float distance = (target.transform.position - base.transform.position).magnitude;
			if (!Gun42PounderType)
			{
				// The divisor is clamped between 1 and BlastRadius. Example: with BlastRadius 10,
				// a soldier 4 units away loses 62.5, one closer than 1 unit loses 250, and one 20
				// away loses 25.
				targetStats.Health -= 250f / Mathf.Clamp(distance, 1f, BlastRadius);
			}
			else
			{
				targetStats.Health -= 1500f / Mathf.Clamp(distance, 1f, BlastRadius);
			}
			// Wound messages show whoever fired; kill messages only when ShotByPlayer is set. The
			// Dead check stops a second hit from killing the same soldier twice.
			if (targetStats.Health > 0f)
			{
				QuickTextUI.Instance.SetText("Confederate Soldier Wounded!");
			}
			else if (!target.gameObject.GetComponent<SoldierMotor>().Dead)
			{
				target.gameObject.GetComponent<SoldierMotor>().SoldierDeath();
				if (ShotByPlayer)
				{
					QuickTextUI.Instance.SetText("Confederate Soldier Killed!");
				}
				// Integer Range(0, 3) picks clip index 0, 1 or 2.
				FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[UnityEngine.Random.Range(0, 3)]);
			}
			Invoke("SelfDestruct", 1f);
		}
		else if (target.tag == "SoldierN")
		{
			FromSoldierMotor = target.GetComponent<SoldierMotor>();
			HumanStats targetStats = target.GetComponent<HumanStats>();
			float distance = (target.transform.position - base.transform.position).magnitude;
			if (!Gun42PounderType)
			{
				targetStats.Health -= 250f / Mathf.Clamp(distance, 1f, BlastRadius);
			}
			else
			{
				targetStats.Health -= 1500f / Mathf.Clamp(distance, 1f, BlastRadius);
			}
			if (targetStats.Health > 0f)
			{
				QuickTextUI.Instance.SetText("Union Soldier Wounded!");
			}
			else if (!target.gameObject.GetComponent<SoldierMotor>().Dead)
			{
				target.gameObject.GetComponent<SoldierMotor>().SoldierDeath();
				if (ShotByPlayer)
				{
					QuickTextUI.Instance.SetText("Union Soldier Killed!");
				}
				FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[UnityEngine.Random.Range(0, 3)]);
			}
			Invoke("SelfDestruct", 1f);
		}
	}
	private void SelfDestruct()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
