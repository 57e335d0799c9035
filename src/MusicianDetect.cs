/*
 * Lets allies know a musician is near through a trigger on the musician. When a SoldierAI or the
 * player of the same side enters, it sets their MusicianNear flag, and it clears the flag when
 * they leave. The flag is a single boolean with no record of which musician set it.
 */
using UnityEngine;

public class MusicianDetect : MonoBehaviour
{
	public SoldierAI FromSoldierAI;

	private void OnTriggerEnter(Collider target)
	{
		if (!this.FromSoldierAI.Union)
		{
			if (target.tag == "SoldierS")
			{
				// Same-side tagged objects without a SoldierAI component are skipped.
				if (target.GetComponent<SoldierAI>() != null)
				{
					target.GetComponent<SoldierAI>().MusicianNear = true;
				}
			}
			else if (!GameManager.Instance.UnionFaction && target.tag == "Player")
			{
				PlayerStats.Instance.MusicianNear = true;
			}
		}
		else if (target.tag == "SoldierN")
		{
			if (target.GetComponent<SoldierAI>() != null)
			{
				target.GetComponent<SoldierAI>().MusicianNear = true;
			}
		}
		else if (GameManager.Instance.UnionFaction && target.tag == "Player")
		{
			PlayerStats.Instance.MusicianNear = true;
		}
	}

	private void OnTriggerExit(Collider target)
	{
		if (!this.FromSoldierAI.Union)
		{
			if (target.tag == "SoldierS")
			{
				if (target.GetComponent<SoldierAI>() != null)
				{
					target.GetComponent<SoldierAI>().MusicianNear = false;
				}
			}
			else if (!GameManager.Instance.UnionFaction && target.tag == "Player")
			{
				PlayerStats.Instance.MusicianNear = false;
			}
		}
		else if (target.tag == "SoldierN")
		{
			if (target.GetComponent<SoldierAI>() != null)
			{
				target.GetComponent<SoldierAI>().MusicianNear = false;
			}
		}
		else if (GameManager.Instance.UnionFaction && target.tag == "Player")
		{
			PlayerStats.Instance.MusicianNear = false;
		}
	}
}
