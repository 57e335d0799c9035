/*
 * Trigger handler that adds enemies entering the detection volume to the linked RocketAI's Targets
 * list, to be analysed later. What counts as an enemy depends on the launcher's Faction, and the
 * Contains checks keep each object in the list only once. A launcher whose Faction is neither 1
 * nor 2 adds nothing.
 */
using UnityEngine;

public class RocketDetect : MonoBehaviour
{
    public RocketControl FromRocketControl;
    public RocketAI FromRocketAI;

    void OnTriggerEnter(Collider target)
    {
        // Faction 1 takes SoldierN, the player when the player is Union, and cannons of faction 2.
        // Faction 2 takes SoldierS, the player when the player is not Union, and cannons of
        // faction 1.
        if (FromRocketControl.Faction == 1)
        {
            if (target.gameObject.tag == "SoldierN")
            {
                if (!FromRocketAI.Targets.Contains(target.gameObject))
                {
                    FromRocketAI.Targets.Add(target.gameObject);
                }
            }
            else if (GameManager.Instance.UnionFaction && target.gameObject.tag == "Player")
            {
                if (!FromRocketAI.Targets.Contains(target.gameObject))
                {
                    FromRocketAI.Targets.Add(target.gameObject);
                }
            }
            else if (target.gameObject.tag == "Cannon")
            {
                // A Cannon-tagged object without CannonControl is expected to carry
                // Gun42PounderControl instead, and the faction is read from whichever of the two
                // is present.
                if (target.gameObject.GetComponent<CannonControl>() != null)
                {
                    if (target.gameObject.GetComponent<CannonControl>().Faction == 2)
                    {
                        if (!FromRocketAI.Targets.Contains(target.gameObject))
                        {
                            FromRocketAI.Targets.Add(target.gameObject);
                        }
                    }
                }
                else
                {
                    if (target.gameObject.GetComponent<Gun42PounderControl>().Faction == 2)
                    {
                        if (!FromRocketAI.Targets.Contains(target.gameObject))
                        {
                            FromRocketAI.Targets.Add(target.gameObject);
                        }
                    }
                }
            }
            else if (target.gameObject.tag == "Ironclad")
            {
                if (!FromRocketAI.Targets.Contains(target.gameObject))
                {
                    FromRocketAI.Targets.Add(target.gameObject);
                }
            }
        }
        else if (FromRocketControl.Faction == 2)
        {
            if (target.gameObject.tag == "SoldierS")
            {
                if (!FromRocketAI.Targets.Contains(target.gameObject))
                {
                    FromRocketAI.Targets.Add(target.gameObject);
                }
            }
            else if (!GameManager.Instance.UnionFaction && target.gameObject.tag == "Player")
            {
                if (!FromRocketAI.Targets.Contains(target.gameObject))
                {
                    FromRocketAI.Targets.Add(target.gameObject);
                }
            }
            else if (target.gameObject.tag == "Cannon")
            {
                if (target.gameObject.GetComponent<CannonControl>() != null)
                {
                    if (target.gameObject.GetComponent<CannonControl>().Faction == 1)
                    {
                        if (!FromRocketAI.Targets.Contains(target.gameObject))
                        {
                            FromRocketAI.Targets.Add(target.gameObject);
                        }
                    }
                }
                else
                {
                    if (target.gameObject.GetComponent<Gun42PounderControl>().Faction == 1)
                    {
                        if (!FromRocketAI.Targets.Contains(target.gameObject))
                        {
                            FromRocketAI.Targets.Add(target.gameObject);
                        }
                    }
                }
            }
            else if (target.gameObject.tag == "Ironclad")
            {
                if (!FromRocketAI.Targets.Contains(target.gameObject))
                {
                    FromRocketAI.Targets.Add(target.gameObject);
                }
            }
        }
    }
}
