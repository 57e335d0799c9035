/*
 * Gives a flag bearer's area bonus to nearby allies through a trigger collider placed on a child
 * of the officer. When a soldier or player on the officer's side enters, it records the parent
 * object as their flag bearer and raises speed to 1.1. For the player it also widens the command
 * detection radius by 1.5 and shows the flag UI. Only the first flag bearer to reach a target is
 * recorded, and leaving undoes the effects only if this flag bearer is the recorded one. That lets
 * the player's radius be divided by the same 1.5 that multiplied it.
 */
using UnityEngine;

public class FlagBearerRangeDetect : MonoBehaviour
{
	public OfficerAI FromOfficerAI;

	private void OnTriggerEnter(Collider target)
	{
		// Faction 1 affects only SoldierS-tagged soldiers and a player not on the Union side. Any
		// other faction affects SoldierN soldiers and a Union player.
		if (this.FromOfficerAI.Faction == 1)
		{
			if (target.tag == "SoldierS")
			{
				if (target.GetComponent<SoldierMotor>().FlagBearerNear == null)
				{
					target.GetComponent<SoldierMotor>().FlagBearerNear = base.transform.parent.gameObject;
					target.GetComponent<SoldierMotor>().SpeedMultiplier = 1.1f;
				}
			}
			else if (target.tag == "Player" && !GameManager.Instance.UnionFaction && PlayerStats.Instance.FlagBearerNear == null)
			{
				// The radius is multiplied here and divided by the same factor on exit. Because a
				// flag bearer is only set while none is recorded, it is multiplied once per
				// recorded flag bearer.
				PlayerMotor.Instance.CommandDetectCol.radius = PlayerMotor.Instance.CommandDetectCol.radius * 1.5f;
				PlayerStats.Instance.FlagBearerNear = base.transform.parent.gameObject;
				PlayerMotor.Instance.SpeedMultiplier = 1.1f;
				GameMainUI.Instance.FlagBearerUI.SetActive(true);
				// The flag shown in the UI matches the officer's side.
				GameMainUI.Instance.FlagBearerCSAflag.SetActive(true);
				GameMainUI.Instance.FlagBearerUnionflag.SetActive(false);
				// The cavalry call button shows only at Rank 0 or higher.
				if (SkillManager.Instance.Rank >= 0)
				{
					GameMainUI.Instance.CavalryCallButton.SetActive(true);
				}
				else
				{
					GameMainUI.Instance.CavalryCallButton.SetActive(false);
				}
			}
		}
		else if (target.tag == "SoldierN")
		{
			if (target.GetComponent<SoldierMotor>().FlagBearerNear == null)
			{
				target.GetComponent<SoldierMotor>().FlagBearerNear = base.transform.parent.gameObject;
				target.GetComponent<SoldierMotor>().SpeedMultiplier = 1.1f;
			}
		}
		else if (target.tag == "Player" && GameManager.Instance.UnionFaction && PlayerStats.Instance.FlagBearerNear == null)
		{
			PlayerMotor.Instance.CommandDetectCol.radius = PlayerMotor.Instance.CommandDetectCol.radius * 1.5f;
			PlayerStats.Instance.FlagBearerNear = base.transform.parent.gameObject;
			PlayerMotor.Instance.SpeedMultiplier = 1.1f;
			GameMainUI.Instance.FlagBearerUI.SetActive(true);
			GameMainUI.Instance.FlagBearerCSAflag.SetActive(false);
			GameMainUI.Instance.FlagBearerUnionflag.SetActive(true);
			if (SkillManager.Instance.Rank >= 0)
			{
				GameMainUI.Instance.CavalryCallButton.SetActive(true);
			}
			else
			{
				GameMainUI.Instance.CavalryCallButton.SetActive(false);
			}
		}
	}

	private void OnTriggerExit(Collider target)
	{
		if (this.FromOfficerAI.Faction == 1)
		{
			if (target.tag == "SoldierS")
			{
				// Only the flag bearer that set the bonus can clear it, so walking out of a
				// second, overlapping flag bearer's area leaves the first one's effect in place.
				if (target.GetComponent<SoldierMotor>().FlagBearerNear == base.transform.parent.gameObject)
				{
					target.GetComponent<SoldierMotor>().FlagBearerNear = null;
					target.GetComponent<SoldierMotor>().SpeedMultiplier = 1f;
				}
			}
			else if (target.tag == "Player" && !GameManager.Instance.UnionFaction && PlayerStats.Instance.FlagBearerNear == base.transform.parent.gameObject)
			{
				PlayerMotor.Instance.CommandDetectCol.radius = PlayerMotor.Instance.CommandDetectCol.radius / 1.5f;
				PlayerStats.Instance.FlagBearerNear = null;
				PlayerMotor.Instance.SpeedMultiplier = 1f;
				GameMainUI.Instance.FlagBearerUI.SetActive(false);
			}
		}
		else if (target.tag == "SoldierN")
		{
			if (target.GetComponent<SoldierMotor>().FlagBearerNear == base.transform.parent.gameObject)
			{
				target.GetComponent<SoldierMotor>().FlagBearerNear = null;
				target.GetComponent<SoldierMotor>().SpeedMultiplier = 1f;
			}
		}
		else if (target.tag == "Player" && GameManager.Instance.UnionFaction && PlayerStats.Instance.FlagBearerNear == base.transform.parent.gameObject)
		{
			PlayerMotor.Instance.CommandDetectCol.radius = PlayerMotor.Instance.CommandDetectCol.radius / 1.5f;
			PlayerStats.Instance.FlagBearerNear = null;
			PlayerMotor.Instance.SpeedMultiplier = 1f;
			GameMainUI.Instance.FlagBearerUI.SetActive(false);
		}
	}
}
