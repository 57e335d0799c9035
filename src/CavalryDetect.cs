/*
 * Fills CavalryAI's Targets list from the trigger collider this component sits on. An entering
 * object is added once if it carries an enemy tag for the rider's faction and is not already dead:
 * faction 1 takes SoldierN and CavalryN, and any other faction takes SoldierS and CavalryS. The
 * Player tag is added without a dead check, and only when GameManager.UnionFaction matches the
 * opposing side.
 */
using UnityEngine;

public class CavalryDetect : MonoBehaviour
{
    public CavalryAI FromCavalryAI;

    /// <summary>
    /// Only entries are handled. A target that rides away stays in the list until TargetAnalysis
    /// drops it beyond 100 units.
    /// </summary>
    void OnTriggerEnter(Collider target)
    {
        if (FromCavalryAI.Faction == 1)
        {
            if (target.tag == "SoldierN")
            {
                // Contains keeps the list free of duplicates. The Dead check reads whichever of
                // SoldierMotor or CavalryMotor matches the tag.
                if (FromCavalryAI.Targets.Contains(target.gameObject) == false && !target.GetComponent<SoldierMotor>().Dead)
                {
                    FromCavalryAI.Targets.Add(target.gameObject);
                }
            }
            else if (target.tag == "CavalryN")
            {
                if (FromCavalryAI.Targets.Contains(target.gameObject) == false && !target.GetComponent<CavalryMotor>().Dead)
                {
                    FromCavalryAI.Targets.Add(target.gameObject);
                }
            }
            else if (GameManager.Instance.UnionFaction)
            {
                if (target.tag == "Player")
                {
                    if (FromCavalryAI.Targets.Contains(target.gameObject) == false)
                    {
                        FromCavalryAI.Targets.Add(target.gameObject);
                    }
                }
            }
        }
        else
        {
            if (target.tag == "SoldierS")
            {
                if (FromCavalryAI.Targets.Contains(target.gameObject) == false && !target.GetComponent<SoldierMotor>().Dead)
                {
                    FromCavalryAI.Targets.Add(target.gameObject);
                }
            }
            else if (target.tag == "CavalryS")
            {
                if (FromCavalryAI.Targets.Contains(target.gameObject) == false && !target.GetComponent<CavalryMotor>().Dead)
                {
                    FromCavalryAI.Targets.Add(target.gameObject);
                }
            }
            else if (!GameManager.Instance.UnionFaction)
            {
                if (target.tag == "Player")
                {
                    if (FromCavalryAI.Targets.Contains(target.gameObject) == false)
                    {
                        FromCavalryAI.Targets.Add(target.gameObject);
                    }
                }
            }
        }
    }
}
