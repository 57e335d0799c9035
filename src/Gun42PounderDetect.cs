/*
 * Trigger handler on the detection object that feeds enemy objects into the AI's Targets list,
 * skipping any already listed. Faction 1 guns accept SoldierN soldiers and faction 2 guns accept
 * SoldierS. Each also takes the player when GameManager.UnionFaction places the player on the
 * other side. Both also take Cannon, Ironclad and Steamer objects whose control component reports
 * the opposite faction. Objects only register while the AI has the detection object switched on,
 * which happens in brief pulses.
 */
using UnityEngine;

public class Gun42PounderDetect : MonoBehaviour
{
	public Gun42PounderControl FromGun42PounderControl;
	public Gun42PounderAI FromGun42PounderAI;

	/// <summary>
	/// The Contains checks keep each object listed once, since the trigger is pulsed repeatedly and
	/// the same object can enter again.
	/// </summary>
	private void OnTriggerEnter(Collider target)
	{
		if (FromGun42PounderControl.Faction == 1)
		{
			if (target.gameObject.tag == "SoldierN")
			{
				if (!FromGun42PounderAI.Targets.Contains(target.gameObject))
				{
					FromGun42PounderAI.Targets.Add(target.gameObject);
				}
			}
			else if (GameManager.Instance.UnionFaction && target.gameObject.tag == "Player")
			{
				// The player is an enemy of faction 1 guns when UnionFaction is true.
				if (!FromGun42PounderAI.Targets.Contains(target.gameObject))
				{
					FromGun42PounderAI.Targets.Add(target.gameObject);
				}
			}
			else if (target.gameObject.tag == "Cannon")
			{
				// Cannon-tagged objects are read as CannonControl when that component exists,
				// otherwise as Gun42PounderControl.
				if (target.gameObject.GetComponent<CannonControl>() != null)
				{
					if (target.gameObject.GetComponent<CannonControl>().Faction == 2 && !FromGun42PounderAI.Targets.Contains(target.gameObject))
					{
						FromGun42PounderAI.Targets.Add(target.gameObject);
					}
				}
				else if (target.gameObject.GetComponent<Gun42PounderControl>().Faction == 2 && !FromGun42PounderAI.Targets.Contains(target.gameObject))
				{
					FromGun42PounderAI.Targets.Add(target.gameObject);
				}
			}
			else if (target.gameObject.tag == "Ironclad")
			{
				if (target.gameObject.GetComponent<IroncladControl>() != null && target.gameObject.GetComponent<IroncladControl>().Faction == 2 && !FromGun42PounderAI.Targets.Contains(target.gameObject))
				{
					FromGun42PounderAI.Targets.Add(target.gameObject);
				}
			}
			else if (target.gameObject.tag == "Steamer" && target.gameObject.GetComponent<IroncladControl>() != null && target.gameObject.GetComponent<IroncladControl>().Faction == 2 && !FromGun42PounderAI.Targets.Contains(target.gameObject))
			{
				// Steamer-tagged objects are checked through IroncladControl, the same way as
				// ironclads.
				FromGun42PounderAI.Targets.Add(target.gameObject);
			}
		}
		else
		{
			// Guns of any faction other than 1 or 2 add nothing.
			if (FromGun42PounderControl.Faction != 2)
			{
				return;
			}
			if (target.gameObject.tag == "SoldierS")
			{
				if (!FromGun42PounderAI.Targets.Contains(target.gameObject))
				{
					FromGun42PounderAI.Targets.Add(target.gameObject);
				}
			}
			else if (!GameManager.Instance.UnionFaction && target.gameObject.tag == "Player")
			{
				// The player is an enemy of faction 2 guns when UnionFaction is false.
				if (!FromGun42PounderAI.Targets.Contains(target.gameObject))
				{
					FromGun42PounderAI.Targets.Add(target.gameObject);
				}
			}
			else if (target.gameObject.tag == "Cannon")
			{
				if (target.gameObject.GetComponent<CannonControl>() != null)
				{
					if (target.gameObject.GetComponent<CannonControl>().Faction == 1 && !FromGun42PounderAI.Targets.Contains(target.gameObject))
					{
						FromGun42PounderAI.Targets.Add(target.gameObject);
					}
				}
				else if (target.gameObject.GetComponent<Gun42PounderControl>().Faction == 1 && !FromGun42PounderAI.Targets.Contains(target.gameObject))
				{
					FromGun42PounderAI.Targets.Add(target.gameObject);
				}
			}
			else if (target.gameObject.tag == "Ironclad")
			{
				if (target.gameObject.GetComponent<IroncladControl>() != null && target.gameObject.GetComponent<IroncladControl>().Faction == 1 && !FromGun42PounderAI.Targets.Contains(target.gameObject))
				{
					FromGun42PounderAI.Targets.Add(target.gameObject);
				}
			}
			else if (target.gameObject.tag == "Steamer" && target.gameObject.GetComponent<IroncladControl>() != null && target.gameObject.GetComponent<IroncladControl>().Faction == 1 && !FromGun42PounderAI.Targets.Contains(target.gameObject))
			{
				FromGun42PounderAI.Targets.Add(target.gameObject);
			}
		}
	}
}
