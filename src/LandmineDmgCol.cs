/*
 * Applies a landmine blast to whatever enters its damage trigger. Soldiers tagged SoldierS or
 * SoldierN are pushed by an explosion force, lose health scaled by distance, and get a wound or
 * death reaction. The player loses health through the PlayerStats singleton instead. Each hit
 * schedules this damage object's removal one second later.
 */
using UnityEngine;

public class LandmineDmgCol : MonoBehaviour 
{
	public LandmineControl FromLandMineControl;

	public SoldierMotor FromSoldierMotor;

	void OnTriggerEnter (Collider target)
	{
		if (target.tag == "SoldierS") 
		{
			FromSoldierMotor = target.GetComponent<SoldierMotor>();
			target.GetComponent<Rigidbody>().AddExplosionForce(6000.0f, transform.position, 10.0f, 1.0f);
			HumanStats FromHumanStats = target.GetComponent<HumanStats>();
			float MagToExplosion = (target.transform.position - transform.position).magnitude;
			// Damage is 250 divided by the distance clamped to 0.25–6. A target 0.1 units away
			// takes 1000, one 2 units away takes 125, and anything 6 or more away takes about
			// 41.7.
			FromHumanStats.Health -= (250.0f/ Mathf.Clamp(MagToExplosion, 0.25f, 6.0f));

			if(FromHumanStats.Health > 0.0f)
			{
				if(FromLandMineControl.PlantedByPlayer == true)
				{
					QuickTextUI.Instance.SetText("Union Soldier Wounded!");
				}

				int NewSound = Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
				FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[NewSound]);
			}
			else if(target.gameObject.GetComponent<SoldierMotor>().Dead == false)
			{
				// Only a soldier not already marked dead runs the death routine, so a later hit on
				// a corpse does not kill it a second time.
				target.gameObject.GetComponent<SoldierMotor>().SoldierDeath();

				if(FromLandMineControl.PlantedByPlayer == true)
				{
					QuickTextUI.Instance.SetText("Union Soldier Killed!");
				}

				// Random.Range with ints excludes the upper bound, so one of the first three death
				// screams is picked.
				FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[Random.Range(0, 3)]);
			}

			Invoke("SelfDestruct", 1.0f);
		}
		else if (target.tag == "SoldierN") 
		{
			FromSoldierMotor = target.GetComponent<SoldierMotor>();
			target.GetComponent<Rigidbody>().AddExplosionForce(6000.0f, transform.position, 10.0f, 1.0f);
			HumanStats FromHumanStats = target.GetComponent<HumanStats>();
			float MagToExplosion = (target.transform.position - transform.position).magnitude;
			FromHumanStats.Health -= (250.0f/ Mathf.Clamp(MagToExplosion, 0.25f, 6.0f));

			if(FromHumanStats.Health > 0.0f)
			{
				if(FromLandMineControl.PlantedByPlayer == true)
				{
					QuickTextUI.Instance.SetText("Union Soldier Wounded!");
				}
				
				int NewSound = Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
				FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[NewSound]);
			}
			else if(target.gameObject.GetComponent<SoldierMotor>().Dead == false)
			{
				target.gameObject.GetComponent<SoldierMotor>().SoldierDeath();

				if(FromLandMineControl.PlantedByPlayer == true)
				{
					QuickTextUI.Instance.SetText("Union Soldier Killed!");
				}

				FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[Random.Range(0, 3)]);
			}
			
			Invoke("SelfDestruct", 1.0f);
		}
		else if (target.tag == "Player")
		{
			target.GetComponent<Rigidbody>().AddExplosionForce(6000.0f, transform.position, 10.0f, 1.0f);
			float MagToExplosion = (target.transform.position - transform.position).magnitude;
			// Here damage is rounded to a whole number: at 3 units away, 83.33 becomes 83.
			PlayerStats.Instance.Health -= Mathf.RoundToInt(250.0f/ Mathf.Clamp(MagToExplosion, 0.25f, 6.0f));
			PlayerStats.Instance.HealthUpdate();

			Invoke("SelfDestruct", 1.0f);
		}
	}

	private void SelfDestruct()
	{
		Destroy (gameObject);
	}
}
