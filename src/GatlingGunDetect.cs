/*
 * Trigger zone that feeds GatlingGunAI.Targets. On entry, a Faction 1 gun adds colliders tagged
 * SoldierN or CavalryN, plus the player when GameManager.Instance.UnionFaction is true. A Faction
 * 2 gun adds SoldierS or CavalryS, plus the player when UnionFaction is false. Any other Faction
 * value adds nothing, and nothing here ever removes an entry.
 */
using UnityEngine;

public class GatlingGunDetect : MonoBehaviour
{
    public GatlingGunControl RefGatlingGunControl;
    public GatlingGunAI RefGatlingGunAI;

    private void OnTriggerEnter(Collider target)
    {
        if (RefGatlingGunControl.Faction == 1)
        {
            if (target.gameObject.tag == "SoldierN")
            {
                // Each Contains check keeps a unit that leaves and re-enters the trigger from
                // being listed twice.
                if (!RefGatlingGunAI.Targets.Contains(target.gameObject))
                {
                    RefGatlingGunAI.Targets.Add(target.gameObject);
                }
            }
            else if (target.gameObject.tag == "CavalryN")
            {
                if (!RefGatlingGunAI.Targets.Contains(target.gameObject))
                {
                    RefGatlingGunAI.Targets.Add(target.gameObject);
                }
            }
            else if (GameManager.Instance.UnionFaction && target.gameObject.tag == "Player")
            {
                if (!RefGatlingGunAI.Targets.Contains(target.gameObject))
                {
                    RefGatlingGunAI.Targets.Add(target.gameObject);
                }
            }
        }
        else if (RefGatlingGunControl.Faction == 2)
        {
            // Mirrors the Faction 1 checks with the S tags and the opposite UnionFaction test.
            if (target.gameObject.tag == "SoldierS")
            {
                if (!RefGatlingGunAI.Targets.Contains(target.gameObject))
                {
                    RefGatlingGunAI.Targets.Add(target.gameObject);
                }
            }
            else if (target.gameObject.tag == "CavalryS")
            {
                if (!RefGatlingGunAI.Targets.Contains(target.gameObject))
                {
                    RefGatlingGunAI.Targets.Add(target.gameObject);
                }
            }
            else if (!GameManager.Instance.UnionFaction && target.gameObject.tag == "Player")
            {
                if (!RefGatlingGunAI.Targets.Contains(target.gameObject))
                {
                    RefGatlingGunAI.Targets.Add(target.gameObject);
                }
            }
        }
    }

    private void Start()
    {
        
    }
}
