/*
 * Applies a grenade blast to whatever enters its trigger. Soldiers tagged SoldierS or SoldierN,
 * and the Player, are pushed and lose health by distance, and throws by the player report wounds
 * and kills. The trigger schedules its own removal one second after hitting a soldier or the
 * player.
 */
using UnityEngine;

public class HandGrenadeDmgCol : MonoBehaviour
{
    public bool ShotByPlayer;
    public bool UnionTypeGrenade;// 0 = Rains, 1 = Ketchum 
    private void OnTriggerEnter(Collider target)
    {
        if (target.tag == "SoldierS" || target.tag == "SoldierN")
        {
            // The Rigidbody is taken from the collider when it carries SoldierMotor, and otherwise
            // from its parent. The blast uses 5000 force, radius 8 and upward modifier 1.
            if (target.GetComponent<SoldierMotor>() != null)
            {
                target.GetComponent<Rigidbody>().AddExplosionForce(5000, transform.position, 8, 1);
            }
            else
            {
                target.GetComponentInParent<Rigidbody>().AddExplosionForce(5000, transform.position, 8, 1);
            }
            // HumanStats and SoldierMotor are looked up on the collider or its parents.
            HumanStats TargetStats = target.GetComponentInParent<HumanStats>();
            // Damage is 125 (when false) or 250 (when true) divided by the distance clamped to
            // 0.25 through 3. It therefore runs from 500 or 1000 at close range down to about 41.7
            // or 83.3 at 3 units and beyond; at 1 unit it is 125 or 250.
            float distToGrenade = (target.transform.position - transform.position).magnitude;
            if (UnionTypeGrenade == false)
            {
                TargetStats.Health = TargetStats.Health - 125 / Mathf.Clamp(distToGrenade, 0.25f, 3);
            }
            else
            {
                TargetStats.Health = TargetStats.Health - 250 / Mathf.Clamp(distToGrenade, 0.25f, 3);
            }
            if (TargetStats.Health > 0)
            {
                if (ShotByPlayer)
                {
                    if (target.tag == "SoldierS")
                    {
                        QuickTextUI.Instance.SetText("Confederate Soldier Wounded!");
                    }
                    else
                    {
                        QuickTextUI.Instance.SetText("Union Soldier Wounded!");
                    }
                }
            }
            else
            {
                // The Dead check keeps SoldierDeath and the kill counts from running again for a
                // soldier who was already down when this blast reached them.
                if (target.gameObject.GetComponentInParent<SoldierMotor>().Dead == false)
                {
                    target.gameObject.GetComponentInParent<SoldierMotor>().SoldierDeath();
                    if (ShotByPlayer)
                    {
                        // A SoldierS kill counts toward Kills when the player is Union and toward
                        // FriendlyKills otherwise; SoldierN kills count the other way round.
                        if (target.tag == "SoldierS")
                        {
                            QuickTextUI.Instance.SetText("Confederate Soldier Killed!");
                            if (GameManager.Instance.UnionFaction)
                            {
                                PlayerStats.Instance.Kills = PlayerStats.Instance.Kills + 1;
                            }
                            else
                            {
                                PlayerStats.Instance.FriendlyKills = PlayerStats.Instance.FriendlyKills + 1;
                            }
                        }
                        else
                        {
                            QuickTextUI.Instance.SetText("Union Soldier Killed!");
                            if (GameManager.Instance.UnionFaction == false)
                            {
                                PlayerStats.Instance.Kills = PlayerStats.Instance.Kills + 1;
                            }
                            else
                            {
                                PlayerStats.Instance.FriendlyKills = PlayerStats.Instance.FriendlyKills + 1;
                            }
                        }
                    }
                }
            }
            // Each soldier hit schedules another SelfDestruct, and the first one to run removes
            // the trigger.
            Invoke("SelfDestruct", 1);
        }
        else
        {
            if (target.tag == "Player")
            {
                target.GetComponent<Rigidbody>().AddExplosionForce(5000, transform.position, 8, 1);
                float distToGrenade = (target.transform.position - transform.position).magnitude;
                if (UnionTypeGrenade == false)
                {
                    // Player damage is rounded to whole points with Mathf.RoundToInt, which rounds
                    // halves to even: a 125 grenade at 2 units gives 62.5, taken as 62.
                    PlayerStats.Instance.Health = PlayerStats.Instance.Health - Mathf.RoundToInt(125 / Mathf.Clamp(distToGrenade, 0.25f, 3));
                }
                else
                {
                    PlayerStats.Instance.Health = PlayerStats.Instance.Health - Mathf.RoundToInt(250 / Mathf.Clamp(distToGrenade, 0.25f, 3));
                }
                PlayerStats.Instance.HealthUpdate();
                // The sound is picked from the updated Health: a random wound clip while it is
                // above 0, and a random death clip otherwise.
                if (PlayerStats.Instance.Health > 0)
                {
                    SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.PlayerWoundedSounds[Random.Range(0, SoundClips.Instance.PlayerWoundedSounds.Count)], 1, 1);
                }
                else
                {
                    SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.PlayerDeathSounds[Random.Range(0, SoundClips.Instance.PlayerDeathSounds.Count)], 1, 1);
                }
                Invoke("SelfDestruct", 1);
            }
        }
    }
    private void SelfDestruct()
    {
        Destroy(gameObject);
    }
}
