/*
 * Handles the player's bayonet strikes as a trigger: soldiers of either tag lose 100 health, and
 * horses other than the player's active one lose 50. When a soldier's health reaches zero and it
 * is not already dead, the strike kills it, places its blood effect at the blade and updates the
 * kill counters in PlayerStats and GameManager. Whether a kill is friendly or hostile comes from
 * the target's tag together with GameManager's UnionFaction flag. Hostile kills schedule SkillGain
 * one second later through Invoke, or hand officer kills to SkillManager; friendly kills schedule
 * NegativeSkillGain. Every soldier hit plays a flesh sound and a voice line.
 */
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MusketBayonetAttackCol : MonoBehaviour
{
    /// <summary>
    /// Motor of the soldier last struck. It is reassigned at the start of each soldier branch and
    /// then read by the death, blood and voice steps that follow.
    /// </summary>
    public SoldierMotor FromSoldierMotor;
    /// <summary>
    /// Horse last struck, taken from the collider's own object or from its parent.
    /// </summary>
    HorseControl FromHorseControl;

    /// <summary>
    /// Unity calls this when another collider enters this trigger, and at least one of the two
    /// objects needs a Rigidbody for it to fire. The tag picks the branch: SoldierS and SoldierN
    /// are soldiers of the two sides, and Horse is a mount.
    /// </summary>
    void OnTriggerEnter(Collider target)
    {
        if(target.tag == "SoldierS")
        { 
            FromSoldierMotor = target.GetComponent<SoldierMotor>();

            // Each strike removes a flat 100, so a soldier with 150 health survives one hit with
            // 50 left and dies on the second.
            target.GetComponent<HumanStats>().Health -= 100;
            if(target.GetComponent<HumanStats>().Health > 0)
            {
                QuickTextUI.Instance.SetText("Confederate Soldier Wounded!");
            }
            else if(!FromSoldierMotor.Dead)
            {
                // The Dead check just before this stops a corpse that is struck again from being
                // killed, counted or rewarded a second time.
                FromSoldierMotor.SoldierDeath();

                if(FromSoldierMotor.BloodSplatterParticles != null)
                    {
                        // The blood effect belongs to the victim, but it is moved 0.05 units in
                        // front of the blade and turned to face the blade's way before it is
                        // switched on.
                        FromSoldierMotor.BloodSplatterParticles.transform.position = gameObject.transform.position + (gameObject.transform.forward * 0.05f);
                        FromSoldierMotor.BloodSplatterParticles.transform.rotation = gameObject.transform.rotation;
                        FromSoldierMotor.BloodSplatterParticles.SetActive(true);
                    }
                //player confederate friendly kill. negative skill gain
                if (GameManager.Instance.UnionFaction == false)
                {
                    // A Confederate player makes a SoldierS kill friendly. The penalty runs one
                    // second later, called by name through Invoke, so NegativeSkillGain must keep
                    // that exact name.
                    Invoke("NegativeSkillGain", 1f);
                    PlayerStats.Instance.FriendlyKills++;
                    GameManager.Instance.TotalFriendlyKills++;
                    // For a friendly kill, rank changes only the message; the penalty and the
                    // counters are the same.
                    if (FromSoldierMotor.HighRankOfficer == true)
                    {
                        QuickTextUI.Instance.SetText("CSA High Rank Officer Killed!");
                    }
                    else
                    {
                        QuickTextUI.Instance.SetText("CSA Soldier Killed!");
                    }
                }
                //player union kill enemy soldier, skill gain
                else 
                {
                    // Kills, the kill streak and the game total each rise by one for every hostile
                    // kill, whatever the rank.
                    PlayerStats.Instance.Kills++;
                    PlayerStats.Instance.KillStreak+= 1;
                    GameManager.Instance.TotalKills++;
                    if (FromSoldierMotor.HighRankOfficer == true)
                    {
                        // Officer kills are rewarded through SkillManager instead of the local
                        // delayed SkillGain call.
                        SkillManager.Instance.HighRankOfficerMusketSkillGainDelayed();
                        QuickTextUI.Instance.SetText("CSA High Rank Officer Killed!");
                    }
                    else
                    {
                        Invoke("SkillGain", 1f);
                        QuickTextUI.Instance.SetText("CSA Soldier Killed!");
                    }
                }
            }
			// This sound and the voice below play on every SoldierS hit, including a wound and a
			// strike on a soldier who is already dead. The pitch is drawn between 0.95 and 1.5, so
			// repeated hits vary.
			SoundSources2D.Instance.PlaySound(SoundClips.Instance.SaberFleshHitAlt, 0.8f, UnityEngine.Random.Range(0.95f, 1.50f));
            // Random.value lies between 0 and 1, so about 80% of hits take a voice from the whole
            // wounded-and-death list and the rest take a death scream.
            if (UnityEngine.Random.value > 0.2f)
                {
                    int TempRangeInt = UnityEngine.Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[TempRangeInt]);
                }
                else
                {
                    // Integer Random.Range excludes its upper end, so this picks index 0, 1 or 2,
                    // and DeathScreamVoices needs at least three clips.
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[UnityEngine.Random.Range(0, 3)]);
                }
        }
        else if (target.tag == "SoldierN")
        {
            FromSoldierMotor = target.GetComponent<SoldierMotor>();
            target.GetComponent<HumanStats>().Health -= 100;
            if(target.GetComponent<HumanStats>().Health > 0)
            {
                QuickTextUI.Instance.SetText("Union Soldier Wounded!");
            }
            else if(!FromSoldierMotor.Dead)
            {
                FromSoldierMotor.SoldierDeath();

                if(FromSoldierMotor.BloodSplatterParticles != null)
                    {
                        FromSoldierMotor.BloodSplatterParticles.transform.position = gameObject.transform.position + (gameObject.transform.forward * 0.05f);
                        FromSoldierMotor.BloodSplatterParticles.transform.rotation = gameObject.transform.rotation;
                        FromSoldierMotor.BloodSplatterParticles.SetActive(true);
                    }

                //player confederate kill enemy soldier, skill gain
                if (GameManager.Instance.UnionFaction == false)
                {
                    // A Confederate player makes a SoldierN kill hostile; this mirrors the
                    // Union-player branch under SoldierS.
                    PlayerStats.Instance.Kills++;
                    PlayerStats.Instance.KillStreak++;
                    GameManager.Instance.TotalKills++;
                    if (FromSoldierMotor.HighRankOfficer == true)
                    {
                        SkillManager.Instance.HighRankOfficerMusketSkillGainDelayed();
                        QuickTextUI.Instance.SetText("Union High Rank Officer Killed!");
                    }
                    else
                    {
                        Invoke("SkillGain", 1f);
                        QuickTextUI.Instance.SetText("Union Soldier Killed!");
                    }
                }
                //player union friendly kill. negative skill gain
                else
                {
                    // A Union player makes this kill friendly, and it takes the same penalty path
                    // as the Confederate case above.
                    Invoke("NegativeSkillGain", 1f);
                    PlayerStats.Instance.FriendlyKills++;
                    GameManager.Instance.TotalFriendlyKills++;
                    if (FromSoldierMotor.HighRankOfficer == true)
                    {
                        QuickTextUI.Instance.SetText("Union High Rank Officer Killed!");
                    }
                    else
                    {
                        QuickTextUI.Instance.SetText("Union Soldier Killed!");
                    }
                }
            }

            
			// The sound and voice rules here are the same as in the SoldierS branch.
			SoundSources2D.Instance.PlaySound(SoundClips.Instance.SaberFleshHitAlt, 0.8f, UnityEngine.Random.Range(0.95f, 1.50f));
            if (UnityEngine.Random.value > 0.2f)
                {
                    int TempRangeInt = UnityEngine.Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[TempRangeInt]);
                }
                else
                {
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[UnityEngine.Random.Range(0, 3)]);
                }
        }
        else if (target.tag== "Horse")
        {
            // The HorseControl may sit on the struck collider itself or, in the next branch, on a
            // parent object. Both are tried in that order.
            if(target.gameObject.GetComponent<HorseControl>() != null)
            {
                FromHorseControl = target.gameObject.GetComponent<HorseControl>();

                //prevent player for accidentally hurting own horse
                if(FromHorseControl.gameObject != HorseManager.Instance.Activehorse)
                {
                    // Horses take 50 per strike, half the soldier damage. The player's own active
                    // horse, checked just before, is never harmed.
                    target.gameObject.GetComponent<HorseControl>().Health -= 50;

                    if(FromHorseControl.BloodSplatterParticles != null)
                    {
                        FromHorseControl.BloodSplatterParticles.transform.position = transform.position + (transform.forward * 0.05f);
                        FromHorseControl.BloodSplatterParticles.transform.rotation = transform.rotation;
                        FromHorseControl.BloodSplatterParticles.SetActive(true);
                        
                    }
                    //sound effect for attacking horse
                    SoundSources2D.Instance.PlaySound(SoundClips.Instance.SaberFleshHitAlt, 0.8f, UnityEngine.Random.Range(0.95f, 1.50f));
                    //UI for horse health
                    if (target.gameObject.GetComponent<HorseControl>().Health <= 0)
                    {
                        // On the killing strike, the blood effect is placed at the blade again
                        // before HorseDeath runs.
                        if(FromHorseControl.BloodSplatterParticles != null)
                        {
                            FromHorseControl.BloodSplatterParticles.transform.position = transform.position + (transform.forward * 0.05f);
                            FromHorseControl.BloodSplatterParticles.transform.rotation = transform.rotation;
                            FromHorseControl.BloodSplatterParticles.SetActive(true);
                        }

                        target.gameObject.GetComponent<HorseControl>().HorseDeath();
                        //disable playter horse UI if its open
                        if(GameMainUI.Instance.HorseUI.activeSelf)
                        {
                            // The horse panel is closed whenever a struck horse dies while that
                            // panel is open.
                            GameMainUI.Instance.HorseUI.SetActive(false);
                        }
                    }
                }
            }
            else if(target.gameObject.GetComponentInParent<HorseControl>() != null)
            {
                // This branch covers a collider that belongs to a child object of the horse.
                FromHorseControl = target.gameObject.GetComponentInParent<HorseControl>();
                //prevent player for accidentally hurting own horse
                if(FromHorseControl.gameObject != HorseManager.Instance.Activehorse)
                {
                    target.gameObject.GetComponentInParent<HorseControl>().Health -= 50;

                    if(FromHorseControl.BloodSplatterParticles != null)
                    {
                        FromHorseControl.BloodSplatterParticles.transform.position = transform.position + (transform.forward * 0.05f);
                        FromHorseControl.BloodSplatterParticles.transform.rotation = transform.rotation;
                        FromHorseControl.BloodSplatterParticles.SetActive(true);
                        
                    }
                    //sound effect for attacking horse
                    SoundSources2D.Instance.PlaySound(SoundClips.Instance.SaberFleshHitAlt, 0.8f, UnityEngine.Random.Range(0.95f, 1.50f));
                    //UI for horse health
                    if (target.gameObject.GetComponentInParent<HorseControl>().Health <= 0)
                    {
                        // In this branch HorseDeath runs before the blood effect is moved, and the
                        // flesh sound plays a second time for the killing blow.
                        target.gameObject.GetComponentInParent<HorseControl>().HorseDeath();
                        if(FromHorseControl.BloodSplatterParticles != null)
                        {
                            FromHorseControl.BloodSplatterParticles.transform.position = transform.position + (transform.forward * 0.05f);
                            FromHorseControl.BloodSplatterParticles.transform.rotation = transform.rotation;
                            FromHorseControl.BloodSplatterParticles.SetActive(true);
                        }

                        SoundSources2D.Instance.PlaySound(SoundClips.Instance.SaberFleshHitAlt, 0.8f, UnityEngine.Random.Range(0.95f, 1.50f));

                        //disable playter horse UI if its open
                        if(GameMainUI.Instance.HorseUI.activeSelf)
                        {
                            GameMainUI.Instance.HorseUI.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// This runs one second after a hostile kill of a soldier who is not an officer. It adds 10 Xp,
    /// then makes up to two separate random draws. The first draw grants Musket skill; if it fails,
    /// the second grants Patriotism against twice that threshold; otherwise Reputation rises. With
    /// SkillGainFraction 0.1, Musket comes 15% of the time, Patriotism 0.85 × 0.3 = 25.5%, and
    /// Reputation the remaining 59.5%.
    /// </summary>
    void SkillGain()
    {
        SkillManager.Instance.Xp+= 10;
        if(UnityEngine.Random.value < (SkillManager.Instance.SkillGainFraction * 1.50f))
        {
            // Every gain adds the same SkillManager.SkillGain step, and the penalties below
            // subtract that step too.
            SkillManager.Instance.Musket += SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Musket skill+");
        }
        else if(UnityEngine.Random.value < (SkillManager.Instance.SkillGainFraction * 3f))
        {
            SkillManager.Instance.Patriotism += SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Patriotism skill+");
        }
        else
        {
            SkillManager.Instance.Reputation += SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Reputation+");
        }
    }

    /// <summary>
    /// This runs one second after a friendly kill. It takes one SkillGain step from Reputation or
    /// from Patriotism with even odds and leaves Xp unchanged.
    /// </summary>
    void NegativeSkillGain()
    {
        if (UnityEngine.Random.value < 0.50f)
        {
            SkillManager.Instance.Reputation -= SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Reputation-");
        }
        else
        {
            SkillManager.Instance.Patriotism -= SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Patriotism-");
        }
    }

    // Use this for initialization
    void Start()
    {
        
    }
}
