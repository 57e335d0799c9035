/*
 * Resolves what a fired bullet hits by branching on the tag of the struck object. Soldiers and
 * cavalry of either side die at once and get a blood effect. When the shot came from the player,
 * the kill is credited to PlayerStats, GameManager and SkillManager as an enemy or a friendly
 * kill, depending on GameManager.UnionFaction. The player, horses and target dummies each take
 * their own damage or progress path, and any other object just removes the bullet. Start arms a
 * lifetime timer, so a bullet that hits nothing is still destroyed.
 */
using UnityEngine;

public class MusketProjectile : MonoBehaviour
{
    /// <summary>
    /// Set by the firing code after Instantiate. Only player shots update kill stats, skills and
    /// range headlines, and only they advance the boot camp target count.
    /// </summary>
    public bool ShotByPlayer;
    /// <summary>
    /// When ShotByPlayer is false and this is true, a kill calls MusketCommandSKillGain instead of
    /// the player rewards.
    /// </summary>
    public bool ShotBySoldierUnderCommand;
    /// <summary>
    /// Selects the 0.6 s lifetime in Start, ahead of the ShotByPlayer lifetimes.
    /// </summary>
    public bool ShotByPlayerRevolver;
    /// <summary>
    /// Despite the From prefix, OnCollisionEnter stores the struck target's motor here, and the
    /// voice step after each kill reads these fields.
    /// </summary>
    public SoldierMotor FromSoldierMotor;
    public CavalryMotor FromCavalryMotor;
    /// <summary>
    /// Holds the struck horse's HorseControl, found on the hit object or on one of its parents.
    /// </summary>
    public HorseControl FromHorseControl;

    public MeshRenderer Renderer;
    public TrailRenderer TrailRenderer;
    public Rigidbody ProjectileRigidbody;
    /// <summary>
    /// Player-to-target distance rounded to whole units, recomputed on each player kill and
    /// compared against the range thresholds.
    /// </summary>
    public int DistanceToTargetHit;

    /// <summary>
    /// The S and N tags mirror each other for player shots. SoldierS and CavalryS count as
    /// ConfederateSoldiersKilled and are friendly kills when UnionFaction is false. SoldierN and
    /// CavalryN count as UnionSoldiersKilled and are friendly kills when UnionFaction is true.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        if(col.gameObject.tag == "SoldierS")
        {
            // SoldierDeath runs before any reward logic on every hit that finds a SoldierMotor.
            // The blood effect is placed 0.05 units ahead of the bullet along its facing and takes
            // the bullet's rotation.
            if (col.gameObject.GetComponent<SoldierMotor>() != null) 
            {
                FromSoldierMotor = col.gameObject.GetComponent<SoldierMotor>();
                FromSoldierMotor.SoldierDeath();
                if (FromSoldierMotor.BloodSplatterParticles != null)
                {
                    FromSoldierMotor.BloodSplatterParticles.transform.position = gameObject.transform.position + gameObject.transform.forward * 0.05f;
                    FromSoldierMotor.BloodSplatterParticles.transform.rotation = gameObject.transform.rotation;
                    FromSoldierMotor.BloodSplatterParticles.SetActive(true);
                }
            }
           
            if (ShotByPlayer)
            {
                PlayerStats.Instance.ConfederateSoldiersKilled++;
                if (!GameManager.Instance.UnionFaction)
                {
                    SkillManager.Instance.MusketNegativeSkillGain();
                    PlayerStats.Instance.FriendlyKills++;
                    GameManager.Instance.TotalFriendlyKills++;
                    if(FromSoldierMotor.HighRankOfficer)
                    {
                        QuickTextUI.Instance.SetText("CSA High Rank Officer Killed!");
                    }
                    else
                    {
                        QuickTextUI.Instance.SetText("Confederate Soldier Killed!");
                    }
                    
                }
                else
                {
                    PlayerStats.Instance.Kills++;
                    PlayerStats.Instance.KillStreak++;
                    GameManager.Instance.TotalKills++;
                    // Distance is measured from the player's position to the target, not along the
                    // bullet's flight; RoundToInt turns 149.6 into 150.
                    DistanceToTargetHit = Mathf.RoundToInt((col.gameObject.transform.position - PlayerMotor.Instance.transform.position).magnitude);

                    // Tool 7 needs 150 units for a Sharpshooter gain, and every other tool needs
                    // 120. For example, a kill at 135 units gives Sharpshooter+ with tool 4 but a
                    // plain MusketSkillGain with tool 7.
                    if (PlayerTools.Instance.ActiveTool == 7)
                    {
                        if (DistanceToTargetHit >= 150)
                        {
                            QuickTextUI.Instance.SetHeadlineText("Range: " + DistanceToTargetHit);
                           
                            // Sharpshooter grows by SkillGainFraction itself, not by SkillGain,
                            // and this replaces the MusketSkillGain for that kill.
                            SkillManager.Instance.Sharpshooter += SkillManager.Instance.SkillGainFraction;
                            QuickTextUI.Instance.SetText("Sharpshooter+");

                        }
                        else
                        {
                            SkillManager.Instance.MusketSkillGain();
                        }
                    }
                    else
                    {
                        if (DistanceToTargetHit >= 120)
                        {
                            QuickTextUI.Instance.SetHeadlineText("Range: " + DistanceToTargetHit);

                            SkillManager.Instance.Sharpshooter += SkillManager.Instance.SkillGainFraction;
                            QuickTextUI.Instance.SetText("Sharpshooter+");
                            
                        }
                        else
                        {
                            SkillManager.Instance.MusketSkillGain();
                        }
                    }

                    // An officer kill adds the delayed officer skill gain on top of the range
                    // reward from above.
                    if(FromSoldierMotor.HighRankOfficer)
                    {
                        SkillManager.Instance.HighRankOfficerMusketSkillGainDelayed();
                        QuickTextUI.Instance.SetText("CSA High Rank Officer Killed!");
                    }
                    else
                    {
                        QuickTextUI.Instance.SetText("Confederate Soldier Killed!");
                    }
                    
                }
            }
            else if (ShotBySoldierUnderCommand)
            {
                // A command shot earns this gain whichever side was hit. A shot with neither flag
                // set credits nothing.
                SkillManager.Instance.MusketCommandSKillGain();

            }
            // Random.value above 0.3 (about 70% of hits) plays a random WoundedAndDeathVoices clip
            // on FromSoldierMotor's audio source. Otherwise a DeathScreamVoices clip plays on
            // FromCavalryMotor's source. Each plays only if that field is non-null, so the voices
            // a tag can produce depend on which motor field is set.
            if (Random.value > 0.3f)
            {
                int randomZ = Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
                if (FromSoldierMotor != null)
                {
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[randomZ]);
                }

            }
            else
            {
                if (FromCavalryMotor != null)
                {
                    // Random.Range with int bounds excludes 4, so only entries 0 to 3 are picked
                    // and DeathScreamVoices needs at least four clips.
                    FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[Random.Range(0, 4)]);
                }

            }

            // Hiding both renderers and putting the Rigidbody to sleep stops the visible bullet
            // while the object lingers 0.2 s before SelfDestruct.
            Renderer.enabled = false;
            TrailRenderer.enabled = false;
            ProjectileRigidbody.Sleep();
            Invoke("SelfDestruct", 0.2f);
        }
        else if (col.gameObject.tag == "CavalryS")
        {
            // Cavalry hits follow the soldier path without the officer checks. The kill text is
            // set before the faction test, so friendly cavalry kills show the same line.
            if (col.gameObject.GetComponent<CavalryMotor>() != null)
            {
                FromCavalryMotor = col.gameObject.GetComponent<CavalryMotor>();
                FromCavalryMotor.SoldierDeath();
                if (FromCavalryMotor.BloodSplatterParticles != null)
                {
                    FromCavalryMotor.BloodSplatterParticles.transform.position = gameObject.transform.position + gameObject.transform.forward * 0.05f;
                    FromCavalryMotor.BloodSplatterParticles.transform.rotation = gameObject.transform.rotation;
                    FromCavalryMotor.BloodSplatterParticles.SetActive(true);
                }
            }
            if (ShotByPlayer)
            {
                QuickTextUI.Instance.SetText("Confederate Cavalry Killed!");
                PlayerStats.Instance.ConfederateSoldiersKilled++;
                if (!GameManager.Instance.UnionFaction)
                {
                    SkillManager.Instance.MusketNegativeSkillGain();
                    PlayerStats.Instance.FriendlyKills++;
                    GameManager.Instance.TotalFriendlyKills++;
                }
                else
                {
                    PlayerStats.Instance.Kills++;
                    PlayerStats.Instance.KillStreak++;
                    GameManager.Instance.TotalKills++;
                    DistanceToTargetHit = Mathf.RoundToInt((col.gameObject.transform.position - PlayerMotor.Instance.transform.position).magnitude);

                    if (PlayerTools.Instance.ActiveTool == 7)
                    {
                        if (DistanceToTargetHit >= 150)
                        {
                            QuickTextUI.Instance.SetHeadlineText("Range: " + DistanceToTargetHit);
                           
                            SkillManager.Instance.Sharpshooter += SkillManager.Instance.SkillGainFraction;
                            QuickTextUI.Instance.SetText("Sharpshooter+");

                        }
                        else
                        {
                            SkillManager.Instance.MusketSkillGain();
                        }
                    }
                    else
                    {
                        if (DistanceToTargetHit >= 120)
                        {
                            QuickTextUI.Instance.SetHeadlineText("Range: " + DistanceToTargetHit);

                            SkillManager.Instance.Sharpshooter += SkillManager.Instance.SkillGainFraction;
                            QuickTextUI.Instance.SetText("Sharpshooter+");
                        }
                        else
                        {
                            SkillManager.Instance.MusketSkillGain();
                        }
                    }
                }
            }
            else if (ShotBySoldierUnderCommand)
            {
                SkillManager.Instance.MusketCommandSKillGain();

            }

            if (Random.value > 0.3f)
            {
                int randomZ = Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
                if (FromSoldierMotor != null)
                {
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[randomZ]);
                }

            }
            else
            {
                if (FromCavalryMotor != null)
                {
                    FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[Random.Range(0, 4)]);
                }

            }

            Renderer.enabled = false;
            TrailRenderer.enabled = false;
            ProjectileRigidbody.Sleep();
            Invoke("SelfDestruct", 0.2f);

        }
        else if (col.gameObject.tag == "SoldierN")
        {
            // Same steps as the SoldierS branch, with the faction test inverted and Union wording.
            if (col.gameObject.GetComponent<SoldierMotor>() != null)
            {
                FromSoldierMotor = col.gameObject.GetComponent<SoldierMotor>();
                FromSoldierMotor.SoldierDeath();
                if (FromSoldierMotor.BloodSplatterParticles != null)
                {
                    FromSoldierMotor.BloodSplatterParticles.transform.position = gameObject.transform.position + gameObject.transform.forward * 0.05f;
                    FromSoldierMotor.BloodSplatterParticles.transform.rotation = gameObject.transform.rotation;
                    FromSoldierMotor.BloodSplatterParticles.SetActive(true);
                }
            }

            if (ShotByPlayer)
            {
                PlayerStats.Instance.UnionSoldiersKilled++;
                if (GameManager.Instance.UnionFaction)
                {
                    SkillManager.Instance.MusketNegativeSkillGain();
                    PlayerStats.Instance.FriendlyKills++;
                    GameManager.Instance.TotalFriendlyKills++;

                    if (FromSoldierMotor.HighRankOfficer)
                    {
                        QuickTextUI.Instance.SetText("Union High Rank Officer Killed!");
                    }
                    else
                    {
                        QuickTextUI.Instance.SetText("Union Soldier Killed!");
                    }
                }
                else
                {
                    PlayerStats.Instance.Kills++;
                    PlayerStats.Instance.KillStreak++;
                    GameManager.Instance.TotalKills++;
                    DistanceToTargetHit = Mathf.RoundToInt((col.gameObject.transform.position - PlayerMotor.Instance.transform.position).magnitude);

                    if (PlayerTools.Instance.ActiveTool == 7)
                    {
                        if (DistanceToTargetHit >= 150)
                        {
                            QuickTextUI.Instance.SetHeadlineText("Range: " + DistanceToTargetHit);
                          
                            SkillManager.Instance.Sharpshooter += SkillManager.Instance.SkillGainFraction;
                            QuickTextUI.Instance.SetText("Sharpshooter+");

                        }
                        else
                        {
                            SkillManager.Instance.MusketSkillGain();
                        }
                    }
                    else
                    {
                        if (DistanceToTargetHit >= 120)
                        {
                            QuickTextUI.Instance.SetHeadlineText("Range: " + DistanceToTargetHit);

                            SkillManager.Instance.Sharpshooter += SkillManager.Instance.SkillGainFraction;
                            QuickTextUI.Instance.SetText("Sharpshooter+");
                            
                        }
                        else
                        {
                            SkillManager.Instance.MusketSkillGain();
                        }
                    }
                }
            }
            else if (ShotBySoldierUnderCommand)
            {
                SkillManager.Instance.MusketCommandSKillGain();

            }
            if (Random.value > 0.3f)
            {
                int randomZ = Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);

                if (FromSoldierMotor != null)
                {
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[randomZ]);
                }
            }
            else
            {
                if (FromCavalryMotor != null)
                {
                    FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[Random.Range(0, 4)]);
                }

            }

            Renderer.enabled = false;
            TrailRenderer.enabled = false;
            ProjectileRigidbody.Sleep();
            Invoke("SelfDestruct", 0.2f);
        }
        else if (col.gameObject.tag == "CavalryN")
        {
            if (col.gameObject.GetComponent<CavalryMotor>() != null)
            {
                FromCavalryMotor = col.gameObject.GetComponent<CavalryMotor>();
                FromCavalryMotor.SoldierDeath();
                if (FromCavalryMotor.BloodSplatterParticles != null)
                {
                    FromCavalryMotor.BloodSplatterParticles.transform.position = transform.position + transform.forward * 0.05f;
                    FromCavalryMotor.BloodSplatterParticles.transform.rotation = transform.rotation;
                    FromCavalryMotor.BloodSplatterParticles.SetActive(true);
                }
            }
            if (ShotByPlayer)
            {
                QuickTextUI.Instance.SetText("Union Cavalry Killed!");
                 
                PlayerStats.Instance.UnionSoldiersKilled++;
                if (GameManager.Instance.UnionFaction)
                {
                    SkillManager.Instance.MusketNegativeSkillGain();
                    PlayerStats.Instance.FriendlyKills++;
                    GameManager.Instance.TotalFriendlyKills++;
                }
                else
                {
                    // For CavalryN kills MusketSkillGain is granted before the distance check, and
                    // the range only sets the headline; this branch makes no Sharpshooter
                    // increment.
                    SkillManager.Instance.MusketSkillGain();
                    PlayerStats.Instance.Kills++;
                    PlayerStats.Instance.KillStreak++;
                    GameManager.Instance.TotalKills++;
                    DistanceToTargetHit = Mathf.RoundToInt((col.gameObject.transform.position - PlayerMotor.Instance.transform.position).magnitude);
                    if (PlayerTools.Instance.ActiveTool == 7)
                    {
                        if (DistanceToTargetHit >= 150)
                        {
                            QuickTextUI.Instance.SetHeadlineText("Range: " + DistanceToTargetHit);

                        }
                    }
                    else
                    {
                        if (DistanceToTargetHit >= 120)
                        {
                            QuickTextUI.Instance.SetHeadlineText("Range: " + DistanceToTargetHit);

                        }
                    }
                }
            }
            else if (ShotBySoldierUnderCommand)
            {
                SkillManager.Instance.MusketCommandSKillGain();

            }

            if (Random.value > 0.3f)
            {
                int randomZ = Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);

                if (FromSoldierMotor != null)
                {
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[randomZ]);
                }
            }
            else
            {
                if (FromCavalryMotor != null)
                {
                    FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[Random.Range(0, 4)]);
                }

            }

            Renderer.enabled = false;
            TrailRenderer.enabled = false;
            ProjectileRigidbody.Sleep();
            Invoke("SelfDestruct", 0.2f);

        }
        else if (col.gameObject.tag == "Player")
        {
            // Any bullet that reaches the player removes 25 health, whoever fired it. Both
            // PlayerStats and the main UI refresh before a sound is chosen. Example: 30 health
            // drops to 5 and plays a wounded sound; 25 drops to 0 and plays a death sound, because
            // the test is strictly greater than zero.
            PlayerStats.Instance.Health -= 25;
            PlayerStats.Instance.HealthUpdate();
           
            GameMainUI.Instance.HealthUpdate();
            if (PlayerStats.Instance.Health > 0)
            {
                SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.PlayerWoundedSounds[Random.Range(0, SoundClips.Instance.PlayerWoundedSounds.Count)], 1f, 1f);
            }
            else
            {
                SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.PlayerDeathSounds[Random.Range(0, SoundClips.Instance.PlayerDeathSounds.Count)], 1f, 1f);
            }
            // This branch destroys the bullet at once instead of hiding it for 0.2 s.
            SelfDestruct();
        }
        else if (col.gameObject.tag == "Horse")
        {
            // When the hit object has no HorseControl, its parents are searched. Each hit removes
            // 50 health, so a horse at 80 survives at 30 and dies on the next hit at -20.
            if (col.gameObject.GetComponent<HorseControl>() != null)
            {
                FromHorseControl = col.gameObject.GetComponent<HorseControl>();
                FromHorseControl.Health -= 50;
                if (FromHorseControl.Health <= 0)
                {
                    FromHorseControl.HorseDeath();

                }
            }
            else if (col.gameObject.GetComponentInParent<HorseControl>() != null)
            {
                FromHorseControl = col.gameObject.GetComponentInParent<HorseControl>();
                FromHorseControl.Health -= 50;
                if (FromHorseControl.Health <= 0)
                {
                    FromHorseControl.HorseDeath();

                }
            }
            if (FromHorseControl.BloodSplatterParticles != null)
            {
                FromHorseControl.BloodSplatterParticles.transform.position = transform.position + transform.forward * 0.05f;
                FromHorseControl.BloodSplatterParticles.transform.rotation = transform.rotation;
                FromHorseControl.BloodSplatterParticles.SetActive(true);
            }

            SelfDestruct();
        }
        else if (col.gameObject.tag == "TargetDummy")
        {
            // The ParticleSystem found on the dummy or its children plays for any shooter, but
            // only player shots count toward boot camp progress.
            col.gameObject.GetComponentInChildren<ParticleSystem>().Play();
            if (ShotByPlayer)
            {
                QuickTextUI.Instance.SetText("Target Hit");
                BootCampManager.Instance.ShootingRangeTargetsHit++;
                BootCampManager.Instance.CheckBootCampProgress();
            }
            SelfDestruct();
        }
        else
        {
            // Any other tag removes the bullet at once with no further effect.
            SelfDestruct();
        }
    }

    /// <summary>
    /// The single removal point for every collision path and for the lifetime timers armed in
    /// Start.
    /// </summary>
    private void SelfDestruct()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Start runs before the bullet's first frame, after the firing code has set its flags
    /// following Instantiate. Revolver shots live 0.6 s, other player shots 6 s and all other shots
    /// 2 s, unless a hit ends them sooner.
    /// </summary>
    void Start()
    {
        if (!ShotByPlayerRevolver)
        {
            if (ShotByPlayer)
            {
                Invoke("SelfDestruct", 6f);
            }
            else
            {
                Invoke("SelfDestruct", 2f);
            }
        }
        else
        {
            Invoke("SelfDestruct", 0.6f);
        }

    }
}
