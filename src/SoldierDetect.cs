/*
 * Fills a SoldierAI's target lists from objects entering this trigger, chosen by tag and the AI's
 * Union flag. Union AIs take "SoldierS" and "CavalryS" units, others "SoldierN" and "CavalryN",
 * each only if alive and not already listed. Target dummies go to a separate list unless the
 * motor's Opmode is 1.
 */
using UnityEngine;

public class SoldierDetect : MonoBehaviour
{
	public SoldierAI FromSoldierAI;

	private void OnTriggerEnter(Collider target)
	{
		if (!FromSoldierAI.Union)
		{
			if (target.tag == "SoldierN")
			{
				// Contains keeps each GameObject listed once; the Dead check applies only on
				// entry.
				if (!FromSoldierAI.Targets.Contains(target.gameObject) && target.GetComponent<SoldierMotor>() != null && !target.GetComponent<SoldierMotor>().Dead)
				{
					FromSoldierAI.Targets.Add(target.gameObject);
				}
			}
			else if (target.tag == "CavalryN")
			{
				if (!FromSoldierAI.Targets.Contains(target.gameObject) && target.GetComponent<CavalryMotor>() != null && !target.GetComponent<CavalryMotor>().Dead)
				{
					FromSoldierAI.Targets.Add(target.gameObject);
				}
			}
			else if (GameManager.Instance.UnionFaction && target.tag == "Player")
			{
				if (!FromSoldierAI.Targets.Contains(target.gameObject))
				{
					FromSoldierAI.Targets.Add(target.gameObject);
				}
			}
			else if (target.tag == "TargetDummy" && FromSoldierAI.FromSoldierMotor.Opmode != 1 && !FromSoldierAI.TargetDummies.Contains(target.gameObject))
			{
				FromSoldierAI.TargetDummies.Add(target.gameObject);
			}
		}
		else if (target.tag == "SoldierS")
		{
			if (!FromSoldierAI.Targets.Contains(target.gameObject) && target.GetComponent<SoldierMotor>() != null && !target.GetComponent<SoldierMotor>().Dead)
			{
				FromSoldierAI.Targets.Add(target.gameObject);
			}
		}
		else if (target.tag == "CavalryS")
		{
			if (!FromSoldierAI.Targets.Contains(target.gameObject) && target.GetComponent<CavalryMotor>() != null && !target.GetComponent<CavalryMotor>().Dead)
			{
				FromSoldierAI.Targets.Add(target.gameObject);
			}
		}
		else if (!GameManager.Instance.UnionFaction && target.tag == "Player")
		{
			if (!FromSoldierAI.Targets.Contains(target.gameObject))
			{
				FromSoldierAI.Targets.Add(target.gameObject);
			}
		}
		else if (target.tag == "TargetDummy" && FromSoldierAI.FromSoldierMotor.Opmode != 1 && !FromSoldierAI.TargetDummies.Contains(target.gameObject))
		{
			FromSoldierAI.TargetDummies.Add(target.gameObject);
		}
	}
}
