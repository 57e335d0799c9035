/*
 * Handles an NPC's bayonet contact through physics collisions. Soldiers of either tag take 100
 * damage, cavalry of either tag are killed at once, the player loses 40 health with the health
 * displays refreshed, and horses lose 50. Every hit except one on the player calls
 * StopBayonetCharge on the attacker's SoldierAI, so that reference must be set before a charge
 * lands. Each branch stores the target's motor and HumanStats in fields, which the later death and
 * voice steps then read.
 */
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MusketBayonetAttackColNPC : MonoBehaviour
{
    /// <summary>
    /// Assigned outside this script; the charge it runs is stopped on contact.
    /// </summary>
    public SoldierAI FromSoldierAI;
    public SoldierMotor FromSoldierMotor;
    public CavalryMotor FromCavalryMotor;
    /// <summary>
    /// Health of the soldier or cavalry last hit, read after the branch to decide whether the
    /// target dies.
    /// </summary>
    public HumanStats FromHumanStats;

    /// <summary>
    /// Unlike a trigger, this fires on a solid contact, and the Collision's gameObject is the other
    /// object that was struck.
    /// </summary>
    void OnCollisionEnter(Collision target)
    {
        if (target.gameObject.tag == "SoldierS")
        {
            if (target.gameObject.GetComponent<SoldierMotor>() != null)
            {
                FromSoldierMotor = target.gameObject.GetComponent<SoldierMotor>();
                FromHumanStats = target.gameObject.GetComponent<HumanStats>();
                FromHumanStats.Health -= 100;
            }
            else if (target.gameObject.GetComponent<CavalryMotor>() != null)
            {
                // Clearing the soldier motor sends the death step below to the cavalry motor for
                // this hit.
                FromSoldierMotor = null;
                FromCavalryMotor = target.gameObject.GetComponent<CavalryMotor>();
                FromHumanStats = target.gameObject.GetComponent<HumanStats>();
                FromHumanStats.Health -= 100;
            }
            FromSoldierAI.StopBayonetCharge();
            
            // A target that survives gets no further effect; only health at zero or below leads to
            // the death step.
            if (FromHumanStats.Health > 0)
            {
            }
            else
            {
                // The Dead flag stops a second hit on a corpse from calling SoldierDeath or
                // playing a voice again.
                if(FromSoldierMotor != null && FromSoldierMotor.Dead == false)
                {
                    FromSoldierMotor.SoldierDeath();
                    // About 80% of deaths take a random clip from the wounded-and-death list, and
                    // the rest take one of the first three death screams.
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
                else if(FromCavalryMotor != null && FromCavalryMotor.Dead == false)
                {
                    FromCavalryMotor.SoldierDeath();
                    if (UnityEngine.Random.value > 0.2f)
                    {
                        int TempRangeInt = UnityEngine.Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
                        FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[TempRangeInt]);
                    }
                    else
                    {
                        FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[UnityEngine.Random.Range(0, 3)]);
                    }
                }
            }  
        }
        else if (target.gameObject.tag == "CavalryS")
        {
            if (target.gameObject.GetComponent<CavalryMotor>() != null)
            {
                FromCavalryMotor = target.gameObject.GetComponent<CavalryMotor>();
                FromHumanStats = target.gameObject.GetComponent<HumanStats>();
                // Cavalry with this tag die on the first hit, with no change to health. The check
                // below adds a voice only if health is already at zero or below and the motor is
                // not yet marked dead.
                FromCavalryMotor.SoldierDeath();
            }
            FromSoldierAI.StopBayonetCharge();

            if (FromHumanStats.Health > 0)
            {
            }
            else if (FromCavalryMotor != null && FromCavalryMotor.Dead == false)
            {
                FromCavalryMotor.SoldierDeath();
                if (UnityEngine.Random.value > 0.2f)
                {
                    int TempRangeInt = UnityEngine.Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
                    FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[TempRangeInt]);
                }
                else
                {
                    FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[UnityEngine.Random.Range(0, 3)]);
                }
            }
        }
        else if (target.gameObject.tag == "SoldierN")
        {
            if (target.gameObject.GetComponent<SoldierMotor>() != null)
            {
                FromSoldierMotor = target.gameObject.GetComponent<SoldierMotor>();
                FromHumanStats = target.gameObject.GetComponent<HumanStats>();
                FromHumanStats.Health -= 100;
            }
            FromSoldierAI.StopBayonetCharge();

            if (FromHumanStats.Health > 0)
            {
            }
            else if (FromSoldierMotor != null && FromSoldierMotor.Dead == false)
            {
                FromSoldierMotor.SoldierDeath();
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
        }
        else if (target.gameObject.tag == "CavalryN")
        {
            if (target.gameObject.GetComponent<CavalryMotor>() != null)
            {
                FromCavalryMotor = target.gameObject.GetComponent<CavalryMotor>();
                FromHumanStats = target.gameObject.GetComponent<HumanStats>();
                // This is the same instant kill as for CavalryS.
                FromCavalryMotor.SoldierDeath();
            }

            FromSoldierAI.StopBayonetCharge();

            if (FromHumanStats.Health > 0)
            {
            }
            else if (FromCavalryMotor != null && FromCavalryMotor.Dead == false)
            {
                FromCavalryMotor.SoldierDeath();
                if (UnityEngine.Random.value > 0.2f)
                {
                    int TempRangeInt = UnityEngine.Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
                    FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[TempRangeInt]);
                }
                else
                {
                    FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[UnityEngine.Random.Range(0, 3)]);
                }
            }
        }
        else if(target.gameObject.tag == "Player")
        {
            // Damage goes to the struck object's PlayerStats, but the sound choice reads the
            // PlayerStats singleton, so the two must be the same component. At 40 per hit, a
            // player with 100 health survives two hits with 20 left and falls on the third.
            target.gameObject.GetComponent<PlayerStats>().Health -= 40;
            //player health ui update
            GameMainUI.Instance.HealthUpdate();
            PlayerStats.Instance.HealthUpdate();
            if (PlayerStats.Instance.Health > 0)
            {
                // Wounded and death sounds are picked from the whole list, so each list needs at
                // least one clip.
                SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.PlayerWoundedSounds[UnityEngine.Random.Range(0, SoundClips.Instance.PlayerWoundedSounds.Count)], 1f, 1f);
            }
            else
            {
                SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.PlayerDeathSounds[UnityEngine.Random.Range(0, SoundClips.Instance.PlayerDeathSounds.Count)], 1f, 1f);
            }
            
        }
        else if(target.gameObject.tag == "Horse")
        {
            if(target.gameObject.GetComponent<HorseControl>() != null)
            {
                Debug.Log("horse bayonet hit");
                // Unlike the player's own strikes, this branch has no exception for the active
                // horse. A horse loses 50 per hit.
                target.gameObject.GetComponent<HorseControl>().Health -= 50;
        
                if(target.gameObject.GetComponent<HorseControl>().Health <= 0)
                {
                    target.gameObject.GetComponent<HorseControl>().HorseDeath();
                }
            }
            // The charge stops even when the struck collider has no HorseControl.
            FromSoldierAI.StopBayonetCharge();
        }

    }
}
