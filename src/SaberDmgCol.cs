/*
 * Applies the player's saber hits to whatever the saber's collider touches: soldiers tagged
 * SoldierS or SoldierN, and horses. Soldier damage scales with the linked SaberToolControl's
 * StrikingForce, while horse damage is a flat amount. A soldier hit plays an impact sound and a
 * voice, then shows either a wounded or a killed message. A killing blow updates the kill
 * counters. One second later, SkillGain or NegativeSkillGain runs, depending on whether the victim
 * was on the player's side (GameManager.UnionFaction).
 */
using UnityEngine;

public class SaberDmgCol : MonoBehaviour
{
	/// <summary>
	/// Source of StrikingForce for damage. SaberToolControl holds it between 0.5 and 1.5 while the
	/// button is held, so a hit deals 35 to 105 health.
	/// </summary>
	public SaberToolControl FromSaberToolControl;
	/// <summary>
	/// Overwritten on every soldier hit, so it refers to the most recently struck soldier.
	/// </summary>
	public SoldierMotor FromSoldierMotor;
	private HorseControl FromHorseControl;

	private void OnCollisionEnter(Collision col)
	{
		// A SoldierS kill counts as friendly when the player is not Union. The SoldierN branch
		// below mirrors this with the sides swapped.
		if (col.gameObject.tag == "SoldierS")
		{
			FromSoldierMotor = col.gameObject.GetComponent<SoldierMotor>();
			col.gameObject.GetComponent<HumanStats>().Health -= FromSaberToolControl.StrikingForce * 70f;
			// Picks the main impact clip about 40% of the time and the alternate one otherwise.
			// The second argument is StrikingForce clamped to 0.5–1, so a force of 1.2 gives 1.
			if (Random.value > 0.6f)
			{
				SoundSources2D.Instance.PlaySound(SoundClips.Instance.SaberFleshHit, Mathf.Clamp(SaberToolControl.Instance.StrikingForce, 0.5f, 1f), UnityEngine.Random.Range(0.95f, 1.5f));
			}
			else
			{
				SoundSources2D.Instance.PlaySound(SoundClips.Instance.SaberFleshHitAlt, Mathf.Clamp(SaberToolControl.Instance.StrikingForce, 0.5f, 1f), UnityEngine.Random.Range(0.95f, 1.5f));
			}
			// About 60% of hits draw from the wounded-or-death voice list; the rest use a death
			// scream.
			if (Random.value > 0.4f)
			{
				int index = UnityEngine.Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
				FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[index]);
			}
			else
			{
				FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[UnityEngine.Random.Range(0, 4)]);
			}
			// Health is re-read after the subtraction. Anything above zero only reports a wound.
			if (col.gameObject.GetComponent<HumanStats>().Health > 0f)
			{
				QuickTextUI.Instance.SetText("Confederate Soldier Wounded!");
			}
			else if (!FromSoldierMotor.Dead)
			{
				FromSoldierMotor.SoldierDeath();
				if (FromSoldierMotor.BloodSplatterParticles != null)
				{
					// Places the soldier's blood effect 0.05 units in front of the saber collider,
					// facing the same way.
					FromSoldierMotor.BloodSplatterParticles.transform.position = gameObject.transform.position + gameObject.transform.forward * 0.05f;
					FromSoldierMotor.BloodSplatterParticles.transform.rotation = gameObject.transform.rotation;
					FromSoldierMotor.BloodSplatterParticles.SetActive(true);
				}
				QuickTextUI.Instance.SetText("Confederate Soldier Killed!");
				if (!GameManager.Instance.UnionFaction)
				{
					// The skill change is delayed one second, so its message follows the kill
					// message rather than being issued in the same frame.
					Invoke("NegativeSkillGain", 1f);

					PlayerStats.Instance.FriendlyKills += 1;
					GameManager.Instance.TotalFriendlyKills += 1;
				}
				else
				{
					Invoke("SkillGain", 1f);

					PlayerStats.Instance.Kills += 1;
					PlayerStats.Instance.KillStreak += 1;
					GameManager.Instance.TotalKills += 1;
				}
			}
		}
		else if (col.gameObject.tag == "SoldierN")
		{
			FromSoldierMotor = col.gameObject.GetComponent<SoldierMotor>();
			col.gameObject.GetComponent<HumanStats>().Health -= FromSaberToolControl.StrikingForce * 70f;
			if (Random.value > 0.6f)
			{
				// This branch scales force by 0.7 before clamping. A force of 1.5 gives 1.05,
				// which is clamped to 1, and 0.5 gives 0.35, which is raised to 0.5.
				SoundSources2D.Instance.PlaySound(SoundClips.Instance.SaberFleshHit, Mathf.Clamp(SaberToolControl.Instance.StrikingForce * 0.7f, 0.5f, 1f), UnityEngine.Random.Range(0.95f, 1.5f));
			}
			else
			{
				SoundSources2D.Instance.PlaySound(SoundClips.Instance.SaberFleshHitAlt, Mathf.Clamp(SaberToolControl.Instance.StrikingForce * 0.7f, 0.5f, 1f), UnityEngine.Random.Range(0.95f, 1.5f));
			}
			if (Random.value > 0.4f)
			{
				int index = UnityEngine.Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
				FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[index]);
			}
			else
			{
				FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[UnityEngine.Random.Range(0, 4)]);
			}
			if (col.gameObject.GetComponent<HumanStats>().Health > 0f)
			{
				QuickTextUI.Instance.SetText("Union Soldier Wounded!");
			}
			else if (!FromSoldierMotor.Dead)
			{
				FromSoldierMotor.SoldierDeath();
				if (FromSoldierMotor.BloodSplatterParticles != null)
				{
					FromSoldierMotor.BloodSplatterParticles.transform.position = gameObject.transform.position + gameObject.transform.forward * 0.05f;
					FromSoldierMotor.BloodSplatterParticles.transform.rotation = gameObject.transform.rotation;
					FromSoldierMotor.BloodSplatterParticles.SetActive(true);
				}
				QuickTextUI.Instance.SetText("Union Soldier Killed!");
				if (GameManager.Instance.UnionFaction)
				{
					Invoke("NegativeSkillGain", 1f);

					PlayerStats.Instance.FriendlyKills += 1;
					GameManager.Instance.TotalFriendlyKills += 1;
				}
				else
				{
					Invoke("SkillGain", 1f);

					PlayerStats.Instance.Kills += 1;
					PlayerStats.Instance.KillStreak += 1;
					GameManager.Instance.TotalKills += 1;
				}
			}
		}
		else if (col.gameObject.tag == "Horse")
		{
			// The collider may sit on the horse itself or on a child object. If it is a child, the
			// HorseControl is found on a parent instead.
			if (col.gameObject.GetComponent<HorseControl>() != null)
			{
				FromHorseControl = col.gameObject.GetComponent<HorseControl>();
				// A horse the player is riding takes no saber damage.
				if (!FromHorseControl.PlayerIsRiding)
				{
					// Each hit removes a flat 50 health, whatever the striking force.
					FromHorseControl.Health -= 50f;
					if (FromHorseControl.BloodSplatterParticles != null)
					{
						FromHorseControl.BloodSplatterParticles.transform.position = transform.position + transform.forward * 0.05f;
						FromHorseControl.BloodSplatterParticles.transform.rotation = transform.rotation;
						FromHorseControl.BloodSplatterParticles.SetActive(true);
					}
					SoundSources2D.Instance.PlaySound(SoundClips.Instance.SaberFleshHitAlt, 0.8f, UnityEngine.Random.Range(0.95f, 1.5f));

					if (FromHorseControl.Health <= 0f)
					{
						if (FromHorseControl.BloodSplatterParticles != null)
						{
							FromHorseControl.BloodSplatterParticles.transform.position = transform.position + transform.forward * 0.05f;
							FromHorseControl.BloodSplatterParticles.transform.rotation = transform.rotation;
							FromHorseControl.BloodSplatterParticles.SetActive(true);
						}
						FromHorseControl.HorseDeath();
						// Hides the horse panel on death only when the player is not mounted and
						// the panel is showing.
						if (!PlayerMotor.Instance.Mounted && GameMainUI.Instance.HorseUI.activeSelf)
						{
							GameMainUI.Instance.HorseUI.SetActive(false);
						}
					}
				}
			}
			else if (col.gameObject.GetComponentInParent<HorseControl>() != null)
			{
				FromHorseControl = col.gameObject.GetComponentInParent<HorseControl>();
				if (!FromHorseControl.PlayerIsRiding)
				{
					FromHorseControl.Health -= 50f;
					if (FromHorseControl.BloodSplatterParticles != null)
					{
						FromHorseControl.BloodSplatterParticles.transform.position = transform.position + transform.forward * 0.05f;
						FromHorseControl.BloodSplatterParticles.transform.rotation = transform.rotation;
						FromHorseControl.BloodSplatterParticles.SetActive(true);
					}
					SoundSources2D.Instance.PlaySound(SoundClips.Instance.SaberFleshHitAlt, 0.8f, UnityEngine.Random.Range(0.95f, 1.5f));

					if (FromHorseControl.Health <= 0f)
					{
						FromHorseControl.HorseDeath();
						if (FromHorseControl.BloodSplatterParticles != null)
						{
							FromHorseControl.BloodSplatterParticles.transform.position = transform.position + transform.forward * 0.05f;
							FromHorseControl.BloodSplatterParticles.transform.rotation = transform.rotation;
							FromHorseControl.BloodSplatterParticles.SetActive(true);
						}
						SoundSources2D.Instance.PlaySound(SoundClips.Instance.SaberFleshHitAlt, 0.8f, UnityEngine.Random.Range(0.95f, 1.5f));
						if (!PlayerMotor.Instance.Mounted && GameMainUI.Instance.HorseUI.activeSelf)
						{
							GameMainUI.Instance.HorseUI.SetActive(false);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Each draw uses a fresh Random.value. With SkillGainFraction 0.1, Saber rises 15% of the
	/// time, Patriotism 0.85 × 0.3 = 25.5%, and Reputation the remaining 59.5%.
	/// </summary>
	private void SkillGain()
	{
		// Every enemy kill awards 10 XP before the skill roll.
		SkillManager.Instance.Xp += 10f;

		if (Random.value < SkillManager.Instance.SkillGainFraction * 1.5f)
		{
			SkillManager.Instance.Saber += SkillManager.Instance.SkillGain;
			QuickTextUI.Instance.SetText("Saber skill+");
		}
		else if (Random.value < SkillManager.Instance.SkillGainFraction * 3f)
		{
			SkillManager.Instance.Patriotism += SkillManager.Instance.SkillGain;
			QuickTextUI.Instance.SetText("Patriotism skill+");
		}
		else
		{
			SkillManager.Instance.Reputation += SkillManager.Instance.SkillGain;
			QuickTextUI.Instance.SetText("Reputation+");
		}
	}

	/// <summary>
	/// Both thresholds use the 1.5 multiplier. With a fraction of 0.1, Reputation drops 15% of the
	/// time, Patriotism 12.75%, and nothing changes in the other 72.25%.
	/// </summary>
	private void NegativeSkillGain()
	{
		if (Random.value < SkillManager.Instance.SkillGainFraction * 1.5f)
		{
			SkillManager.Instance.Reputation -= SkillManager.Instance.SkillGain;
			QuickTextUI.Instance.SetText("Reputaion-");
		}
		else if (Random.value < SkillManager.Instance.SkillGainFraction * 1.5f)
		{
			SkillManager.Instance.Patriotism -= SkillManager.Instance.SkillGain;
			QuickTextUI.Instance.SetText("Patriotism-");
		}
	}

	private void Start()
	{
	}
}
