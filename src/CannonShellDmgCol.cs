/*
 * Applies area damage from one shell burst to whatever enters its trigger collider. Each entering
 * collider is matched by tag. Infantry, cavalry and the player are pushed by an explosion force
 * and lose health that falls with distance from the burst centre. Vessels lose a flat amount,
 * train engines lose a distance-scaled amount, and boot camp targets only record a hit. Deaths
 * update kill statistics only when ShotByPlayer is set, split into enemy and friendly kills by the
 * player's faction. Hits on soldiers, cavalry, the player or dummies schedule the object's own
 * removal 1 s later.
 */
using UnityEngine;

public class CannonShellDmgCol : MonoBehaviour
{
    public bool ShotByPlayer;
    /// <summary>
    /// Chooses the larger base damage. For infantry, MortarCoehornType then picks 750 or 1500;
    /// cavalry and the player always get 1500.
    /// </summary>
    public bool Gun42PounderType;
    public bool Mortar13InchType;
    /// <summary>
    /// Read only when Gun42PounderType is also true, and only for infantry targets.
    /// </summary>
    public bool MortarCoehornType;
    /// <summary>
    /// Upper bound on the distance used as the damage divisor, and the scale of the push: a radius
    /// of 5 gives a force of 5000.
    /// </summary>
    public float BlastRadius;
    /// <summary>
    /// Motor of the most recently hit soldier or cavalry; each trigger overwrites it.
    /// </summary>
    public SoldierMotor FromSoldierMotor;
    public CavalryMotor FromCavalryMotor;

    void OnTriggerEnter(Collider target)
    {
        if (target.tag == "SoldierS") //Confederate Infantry
        {
            FromSoldierMotor = target.GetComponent<SoldierMotor>();
            // The force radius is fixed at 10 units with an upward modifier of 1. BlastRadius
            // changes only the strength, and a body more than 10 units away gets no push.
            target.GetComponent<Rigidbody>().AddExplosionForce(BlastRadius * 1000f, transform.position, 10f, 1f); //push infantry and horses around, cause ragdoll effect
            HumanStats TargetHumanStats = target.GetComponent<HumanStats>();
            float distance = (target.transform.position - transform.position).magnitude; //distance from explosion to target

            if (!Gun42PounderType)
            {
                // Damage is the base divided by the distance clamped to the range 0.25 to
                // BlastRadius. With BlastRadius 5 and base 250, a target at 2 units loses 125. One
                // within 0.25 units loses the most, 1000. One at 5 units or more loses 50, the
                // least anything in the trigger takes.
                TargetHumanStats.Health -= 250f / Mathf.Clamp(distance, .25f, BlastRadius);
            }
            else
            {
                if (MortarCoehornType)
                {
                    TargetHumanStats.Health -= 750f / Mathf.Clamp(distance, .25f, BlastRadius);
                }
                else
                {
                    TargetHumanStats.Health -= 1500f / Mathf.Clamp(distance, .25f, BlastRadius);
                }
            }

            // Health is checked right after the damage, so one blast can either wound or kill. The
            // Dead check below keeps a soldier who is already dead from being killed and counted
            // again by another hit.
            if (TargetHumanStats.Health > 0) //SOLDIER ALIVE
            {
                if (ShotByPlayer)
                {
                    QuickTextUI.Instance.SetText("Confederate Soldier Wounded!");
                }
                int VoiceSample = Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
                FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[VoiceSample]);
            }
            else //SOLDIER DEAD
            {
                if (!FromSoldierMotor.Dead)
                {
                    FromSoldierMotor.SoldierDeath();

                    if (ShotByPlayer)
                    {
                        QuickTextUI.Instance.SetText("Confederate Soldier Killed!");

                        if (GameManager.Instance.UnionFaction)
                        {
                            PlayerStats.Instance.Kills += 1;
                            PlayerStats.Instance.KillStreak += 1;
                            GameManager.Instance.TotalKills += 1;
                        }
                        else
                        {
                            PlayerStats.Instance.FriendlyKills += 1;
                            GameManager.Instance.TotalFriendlyKills += 1;
                        }
                    }
                    // Random.Range(0, 3) picks index 0, 1 or 2, so DeathScreamVoices needs at
                    // least three clips.
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[Random.Range(0, 3)]);
                }
            }

            // Each human hit queues another call. The first one to run removes the object, and the
            // calls still pending are dropped with it.
            Invoke("SelfDestruct", 1f);
        }
        else if (target.tag == "CavalryS") //Confederate Cavalry
        {
            FromCavalryMotor = target.GetComponent<CavalryMotor>();
            // Cavalry are pushed through the horse's rigidbody, not the collider that entered.
            FromCavalryMotor.FromHorseControl.HorseRigidbody.AddExplosionForce(BlastRadius * 1000f, transform.position, 10f, 1f); //push infantry and horses around, cause ragdoll effect
            HumanStats TargetHumanStats = target.GetComponent<HumanStats>();
            float distance = (target.transform.position - transform.position).magnitude; //distance from explosion to target

            // Cavalry ignore MortarCoehornType and always get the 1500 base when Gun42PounderType
            // is set, so a heavy burst at 1 unit takes 1500.
            if (!Gun42PounderType)
            {
                TargetHumanStats.Health -= 250f / Mathf.Clamp(distance, .25f, BlastRadius);
            }
            else
            {
                TargetHumanStats.Health -= 1500f / Mathf.Clamp(distance, .25f, BlastRadius);
            }

            if (TargetHumanStats.Health > 0) //CAV ALIVE
            {
                if (ShotByPlayer)
                {
                    QuickTextUI.Instance.SetText("Confederate Cavalry Wounded!");
                }
                int VoiceSample = Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
                FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[VoiceSample]);
            }
            else //CAV DEAD
            {
                if (!FromCavalryMotor.Dead)
                {
                    FromCavalryMotor.SoldierDeath();

                    if (ShotByPlayer)
                    {
                        QuickTextUI.Instance.SetText("Confederate Cavalry Killed!");

                        if (GameManager.Instance.UnionFaction)
                        {
                            PlayerStats.Instance.Kills += 1;
                            PlayerStats.Instance.KillStreak += 1;
                            GameManager.Instance.TotalKills += 1;
                        }
                        else
                        {
                            PlayerStats.Instance.FriendlyKills += 1;
                            GameManager.Instance.TotalFriendlyKills += 1;
                        }
                    }
                    FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[Random.Range(0, 3)]);
                }
            }

            Invoke("SelfDestruct", 1f);
        }
        else if (target.tag == "SoldierN") //Union Infantry
        {
            FromSoldierMotor = target.GetComponent<SoldierMotor>();
            // Same steps as the Confederate infantry branch, with the text and the faction test
            // reversed.
            target.GetComponent<Rigidbody>().AddExplosionForce(BlastRadius * 1000f, transform.position, 10f, 1f); //push infantry and horses around, cause ragdoll effect
            HumanStats TargetHumanStats = target.GetComponent<HumanStats>();
            float distance = (target.transform.position - transform.position).magnitude; //distance from explosion to target

            if (!Gun42PounderType)
            {
                TargetHumanStats.Health -= 250f / Mathf.Clamp(distance, .25f, BlastRadius);
            }
            else
            {
                if (MortarCoehornType)
                {
                    TargetHumanStats.Health -= 750f / Mathf.Clamp(distance, .25f, BlastRadius);
                }
                else
                {
                    TargetHumanStats.Health -= 1500f / Mathf.Clamp(distance, .25f, BlastRadius);
                }
            }

            if (TargetHumanStats.Health > 0) //SOLDIER ALIVE
            {
                if (ShotByPlayer)
                {
                    QuickTextUI.Instance.SetText("Union Soldier Wounded!");
                }
                int VoiceSample = Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
                FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[VoiceSample]);
            }
            else //SOLDIER DEAD
            {
                if (!FromSoldierMotor.Dead)
                {
                    FromSoldierMotor.SoldierDeath();

                    if (ShotByPlayer)
                    {
                        QuickTextUI.Instance.SetText("Union Soldier Killed!");

                        // A Union kill counts as friendly when the player is Union, the reverse of
                        // the SoldierS branch.
                        if (GameManager.Instance.UnionFaction)
                        {
                            PlayerStats.Instance.FriendlyKills += 1;
                            GameManager.Instance.TotalFriendlyKills += 1;
                        }
                        else
                        {
                            PlayerStats.Instance.Kills += 1;
                            PlayerStats.Instance.KillStreak += 1;
                            GameManager.Instance.TotalKills += 1;
                        }
                    }
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[Random.Range(0, 3)]);
                }
            }

            Invoke("SelfDestruct", 1f);
        }
        else if (target.tag == "CavalryN") //Union Cavalry
        {
            FromCavalryMotor = target.GetComponent<CavalryMotor>();
            // Mirror of the Confederate cavalry branch, with the faction test reversed.
            FromCavalryMotor.FromHorseControl.HorseRigidbody.AddExplosionForce(BlastRadius * 1000f, transform.position, 10f, 1f); //push infantry and horses around, cause ragdoll effect
            HumanStats TargetHumanStats = target.GetComponent<HumanStats>();
            float distance = (target.transform.position - transform.position).magnitude; //distance from explosion to target

            if (!Gun42PounderType)
            {
                TargetHumanStats.Health -= 250f / Mathf.Clamp(distance, .25f, BlastRadius);
            }
            else
            {
                TargetHumanStats.Health -= 1500f / Mathf.Clamp(distance, .25f, BlastRadius);
            }

            if (TargetHumanStats.Health > 0) //CAV ALIVE
            {
                if (ShotByPlayer)
                {
                    QuickTextUI.Instance.SetText("Union Cavalry Wounded!");
                }
                int VoiceSample = Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
                FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[VoiceSample]);
            }
            else //CAV DEAD
            {
                if (!FromCavalryMotor.Dead)
                {
                    FromCavalryMotor.SoldierDeath();

                    if (ShotByPlayer)
                    {
                        QuickTextUI.Instance.SetText("Union Cavalry Killed!");

                        if (GameManager.Instance.UnionFaction)
                        {
                            PlayerStats.Instance.FriendlyKills += 1;
                            GameManager.Instance.TotalFriendlyKills += 1;
                        }
                        else
                        {
                            PlayerStats.Instance.Kills += 1;
                            PlayerStats.Instance.KillStreak += 1;
                            GameManager.Instance.TotalKills += 1;
                        }
                    }
                    FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[Random.Range(0, 3)]);
                }
            }

            Invoke("SelfDestruct", 1f);
        }
        else if (target.tag == "Player")
        {
            // The player takes the same formula rounded to a whole number: base 250 at 3 units
            // gives 83.33, applied as 83.
            target.GetComponent<Rigidbody>().AddExplosionForce(BlastRadius * 1000f, transform.position, 10f, 1f); //push infantry and horses around, cause ragdoll effect
            float distance = (target.transform.position - transform.position).magnitude; //distance from explosion to target

            if (!Gun42PounderType)
            {
                PlayerStats.Instance.Health -= Mathf.RoundToInt(250f / Mathf.Clamp(distance, .25f, BlastRadius));
            }
            else
            {
                PlayerStats.Instance.Health -= Mathf.RoundToInt(1500f / Mathf.Clamp(distance, .25f, BlastRadius));
            }
            PlayerStats.Instance.HealthUpdate();

            if (PlayerStats.Instance.Health > 0)
            {
                SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.PlayerWoundedSounds[Random.Range(0, SoundClips.Instance.PlayerWoundedSounds.Count)], 1f, 1f);
            }
            else
            {
                SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.PlayerDeathSounds[Random.Range(0, SoundClips.Instance.PlayerDeathSounds.Count)], 1f, 1f);
            }

            Invoke("SelfDestruct", 1f);
        }
        else if (target.gameObject.tag == "Ironclad")
        {
            // Vessels lose a flat 25 HP with no distance factor, and UpdateHP runs both before and
            // after the subtraction. No SelfDestruct is queued for vessel or engine hits.
            target.gameObject.GetComponent<IroncladControl>().UpdateHP();
            target.gameObject.GetComponent<IroncladControl>().HP -= 25f;
            target.gameObject.GetComponent<IroncladControl>().UpdateHP();
        }
        else if (target.gameObject.tag == "Steamer")
        {
            target.gameObject.GetComponent<IroncladControl>().UpdateHP();
            target.gameObject.GetComponent<IroncladControl>().HP -= 25f;
            target.gameObject.GetComponent<IroncladControl>().UpdateHP();
        }
        else if (target.gameObject.tag == "MortarBarge")
        {
            target.gameObject.GetComponent<IroncladControl>().UpdateHP();
            target.gameObject.GetComponent<IroncladControl>().HP -= 25f;
            target.gameObject.GetComponent<IroncladControl>().UpdateHP();
        }
        else if (target.gameObject.tag == "TrainEngine")
        {
            float distance = (target.transform.position - transform.position).magnitude; //distance from explosion to target
            // Engine damage uses a floor of 1 instead of 0.25. With BlastRadius 5, an engine takes
            // 20 at up to 1 unit, 10 at 2 units and 4 at 5 units or more.
            target.gameObject.GetComponent<TrainEngine>().HP -= 20f / Mathf.Clamp(distance, 1f, BlastRadius);

            target.gameObject.GetComponent<TrainEngine>().UpdateHP();
        }
        else if (target.tag == "TargetDummy") //For wooden cannon target for boot camp
        {
            // Every hit plays the dummy's child particle effect; only player shots advance the
            // boot camp count.
            target.GetComponentInChildren<ParticleSystem>().Play();
            if (ShotByPlayer)
            {
                QuickTextUI.Instance.SetText("Target Hit");
                BootCampManager.Instance.ArtilleryRangeTargetsHit++;
                BootCampManager.Instance.CheckBootCampProgress();
            }

            Invoke("SelfDestruct", 1f);
        }
    }

    /// <summary>
    /// Removes this trigger object; it is queued 1 s after each hit on a person, the player or a
    /// dummy.
    /// </summary>
    void SelfDestruct()
    {
        Destroy(this.gameObject);
    }
}
