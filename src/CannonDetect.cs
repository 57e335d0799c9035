/*
 * Sits on CannonAI's Detection trigger and adds enemy objects that enter it to CannonAI.Targets,
 * skipping any already listed. Faction 1 collects N-tagged soldiers and cavalry and faction 2
 * collects S-tagged ones. Each side also collects the player when the game's faction setting puts
 * the player on the other side, and any opposing cannon with at least one crew member.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class CannonDetect : MonoBehaviour
{
	public CannonControl FromCannonControl;
	public CannonAI FromCannonAI;
	/// <summary>
	/// Triggers fire only while CannonAI has Detection active, so targets are gathered only during
	/// scan pulses.
	/// </summary>
	private void OnTriggerEnter(Collider target)
	{
		if (FromCannonControl.Faction == 1)
		{
			if (target.gameObject.tag == "SoldierN")
			{
				if (!FromCannonAI.Targets.Contains(target.gameObject))
				{
					FromCannonAI.Targets.Add(target.gameObject);
				}
			}
			else if (target.gameObject.tag == "CavalryN")
			{
				if (!FromCannonAI.Targets.Contains(target.gameObject))
				{
					FromCannonAI.Targets.Add(target.gameObject);
				}
			}
			else if (GameManager.Instance.UnionFaction && target.gameObject.tag == "Player")
			{
				if (!FromCannonAI.Targets.Contains(target.gameObject))
				{
					FromCannonAI.Targets.Add(target.gameObject);
				}
			}
			else if (target.gameObject.tag == "Cannon")
			{
				// A Cannon-tagged object without CannonControl is read as a Gun42PounderControl.
				// An uncrewed enemy gun is not added, so the AI does not shoot at abandoned guns.
				if (target.gameObject.GetComponent<CannonControl>() != null)
				{
					if (target.gameObject.GetComponent<CannonControl>().Faction == 2 && (target.gameObject.GetComponent<CannonControl>().CrewArtillerist != null || target.gameObject.GetComponent<CannonControl>().CrewGunner != null) && !FromCannonAI.Targets.Contains(target.gameObject))
					{
						FromCannonAI.Targets.Add(target.gameObject);
					}
				}
				else if (target.gameObject.GetComponent<Gun42PounderControl>().Faction == 2 && (target.gameObject.GetComponent<Gun42PounderControl>().CrewArtillerist != null || target.gameObject.GetComponent<Gun42PounderControl>().CrewGunner != null) && !FromCannonAI.Targets.Contains(target.gameObject))
				{
					FromCannonAI.Targets.Add(target.gameObject);
				}
			}
		}
		else if (FromCannonControl.Faction == 2)
		{
			if (target.gameObject.tag == "SoldierS")
			{
				if (!FromCannonAI.Targets.Contains(target.gameObject))
				{
					FromCannonAI.Targets.Add(target.gameObject);
				}
			}
			else if (target.gameObject.tag == "CavalryS")
			{
				if (!FromCannonAI.Targets.Contains(target.gameObject))
				{
					FromCannonAI.Targets.Add(target.gameObject);
				}
			}
			else if (!GameManager.Instance.UnionFaction && target.gameObject.tag == "Player")
			{
				if (!FromCannonAI.Targets.Contains(target.gameObject))
				{
					FromCannonAI.Targets.Add(target.gameObject);
				}
			}
			else if (target.gameObject.tag == "Cannon")
			{
				if (target.gameObject.GetComponent<CannonControl>() != null)
				{
					if (target.gameObject.GetComponent<CannonControl>().Faction == 1 && (target.gameObject.GetComponent<CannonControl>().CrewArtillerist != null || target.gameObject.GetComponent<CannonControl>().CrewGunner != null) && !FromCannonAI.Targets.Contains(target.gameObject))
					{
						FromCannonAI.Targets.Add(target.gameObject);
					}
				}
				else if (target.gameObject.GetComponent<Gun42PounderControl>().Faction == 1 && (target.gameObject.GetComponent<Gun42PounderControl>().CrewArtillerist != null || target.gameObject.GetComponent<Gun42PounderControl>().CrewGunner != null) && !FromCannonAI.Targets.Contains(target.gameObject))
				{
					FromCannonAI.Targets.Add(target.gameObject);
				}
			}
		}
	}
}
