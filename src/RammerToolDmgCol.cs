/*
 * Damages enemy soldiers and the player when the rammer's collider hits them. Each hit removes 25
 * health, and the enemy is decided by the owning officer's Faction.
 */
using UnityEngine;

public class RammerToolDmgCol : MonoBehaviour
{
    public OfficerAI FromOfficerAI;

    private void OnCollisionEnter(Collision col)
    {
        // A Faction 2 officer hurts SoldierS and a Faction 1 officer hurts SoldierN. Example: a
        // soldier at 60 health drops to 35, then 10, then -15 and dies on the third hit.
        if (col.gameObject.tag == "SoldierS")
        {
            if (FromOfficerAI.Faction == 2)
            {
                col.gameObject.GetComponent<HumanStats>().Health -= 25;
                // The Dead check keeps a soldier who is already dead from dying again and from
                // giving a second skill gain.
                if (col.gameObject.GetComponent<HumanStats>().Health <= 0 && col.gameObject.GetComponent<SoldierMotor>().Dead == false)
                {
                    col.gameObject.GetComponent<SoldierMotor>().SoldierDeath();
                    if (FromOfficerAI.CommandedByPlayer)
                    {
                        SkillManager.Instance.OfficerSaberCommandSkillGain();
                    }
                }
            }
        }
        else if (col.gameObject.tag == "SoldierN")
        {
            if (FromOfficerAI.Faction == 1)
            {
                col.gameObject.GetComponent<HumanStats>().Health -= 25;
                if (col.gameObject.GetComponent<HumanStats>().Health <= 0 && col.gameObject.GetComponent<SoldierMotor>().Dead == false)
                {
                    col.gameObject.GetComponent<SoldierMotor>().SoldierDeath();
                    if (FromOfficerAI.CommandedByPlayer)
                    {
                        SkillManager.Instance.OfficerSaberCommandSkillGain();
                    }
                }
            }
        }
        else if (col.gameObject.tag == "Player")
        {
            // The player counts as an enemy when UnionFaction is false and the officer is Faction
            // 2, or when it is true and the officer is Faction 1. Both stat and UI health refresh
            // after each hit.
            if (!GameManager.Instance.UnionFaction)
            {
                if (FromOfficerAI.Faction == 2)
                {
                    PlayerStats.Instance.Health -= 25;
                    PlayerStats.Instance.HealthUpdate();
                    GameMainUI.Instance.HealthUpdate();
                }
            }
            else if (GameManager.Instance.UnionFaction)
            {
                if (FromOfficerAI.Faction == 1)
                {
                    PlayerStats.Instance.Health -= 25;
                    PlayerStats.Instance.HealthUpdate();
                    GameMainUI.Instance.HealthUpdate();
                }
            }
        }
    }
}
