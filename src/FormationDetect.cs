/*
 * Collects enemies that enter a formation's trigger into its AI target list, choosing them by the
 * formation's faction. Faction 1 takes living colliders tagged SoldierN, plus the Player when the
 * player is Union. Any other faction takes living SoldierS colliders, plus the Player when the
 * player is not Union. The Contains checks keep each object in the list only once.
 */
using UnityEngine;
using UnityEngine.AI;

public class FormationDetect : MonoBehaviour
{
    public FormationStats FromFormationStats;
    public FormationAI FromFormationAI;
    private void OnTriggerEnter(Collider target)//CHeck for enemies close to AI
    {
        if (FromFormationStats.Faction == 1)
        {
            if (target.tag == "SoldierN")
            {
                // GetComponent is read on the collider itself, so a SoldierN collider must carry
                // SoldierMotor; soldiers already marked Dead are not added.
                if (FromFormationAI.Targets.Contains(target.gameObject) == false && target.GetComponent<SoldierMotor>().Dead == false)
                {
                    FromFormationAI.Targets.Add(target.gameObject);
                }
            }
            else
            {
                if (GameManager.Instance.UnionFaction)
                {
                    if (target.tag == "Player" && FromFormationAI.Targets.Contains(target.gameObject) == false)
                    {
                        FromFormationAI.Targets.Add(target.gameObject);
                    }
                }
            }
        }
        else
        {
            if (target.tag == "SoldierS")
            {
                if (FromFormationAI.Targets.Contains(target.gameObject) == false && target.GetComponent<SoldierMotor>().Dead == false)
                {
                    FromFormationAI.Targets.Add(target.gameObject);
                }
            }
            else
            {
                if (GameManager.Instance.UnionFaction == false)
                {
                    if (target.tag == "Player" && FromFormationAI.Targets.Contains(target.gameObject) == false)
                    {
                        FromFormationAI.Targets.Add(target.gameObject);
                    }
                }
            }
        }
    }
}
