/*
 * Adds living enemy soldiers that enter this trigger to the IroncladAI's EnemySoldiersNear list,
 * but only while the player is not sailing this ironclad.
 */
using UnityEngine;

public class IroncladSoldierDetect : MonoBehaviour
{
    public IroncladControl RefIroncladControl;
    public IroncladAI RefIroncladAI;

    void OnTriggerEnter(Collider target)
    {
        if (RefIroncladControl.PlayerSailing == false)
        {
            // Faction 1 picks up SoldierN tags and faction 2 picks up SoldierS; any other faction
            // value adds nothing.
            if (RefIroncladControl.Faction == 1)
            {
                // The Contains check keeps each soldier in the list at most once; nothing here
                // removes entries.
                if (target.tag == "SoldierN" && RefIroncladAI.EnemySoldiersNear.Contains(target.gameObject) == false)
                {
                    if (target.GetComponent<SoldierMotor>() != null && target.GetComponent<SoldierMotor>().Dead == false)
                    {
                        RefIroncladAI.EnemySoldiersNear.Add(target.gameObject);
                    }
                }
            }
            else if (RefIroncladControl.Faction == 2)
            {
                if (target.tag == "SoldierS" && RefIroncladAI.EnemySoldiersNear.Contains(target.gameObject) == false)
                {
                    if (target.GetComponent<SoldierMotor>() != null && target.GetComponent<SoldierMotor>().Dead == false)
                    {
                        RefIroncladAI.EnemySoldiersNear.Add(target.gameObject);
                    }
                }
            }
        }
    }

    void Start()
    {
        
    }
}
