/*
 * Drives one soldier or officer body. A coroutine ticks every one to MotorTimerSeconds seconds
 * and, for the current Opmode, chooses speed, rotation, morale, panic, voices and music.
 * FixedUpdate turns those choices into Rigidbody velocity or force, samples the ground slope, and
 * sets footstep audio and the WalkSpeed animator value. The Opmode methods switch modes and
 * usually refresh the heading at once; FixedUpdate then refreshes it every 30 physics steps into
 * the shared RelativePos and RelativePosMagnitudeSqr, which each mode's deadzone test reads. Start
 * adds the unit to the WarManager force tallies; SoldierDeath removes it from them, from managers,
 * formations and gun crews, and schedules the corpse's removal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// One of FromSoldierAI or FromOfficerAI must be assigned before Start, matching the Officer flag.
/// Most branches read only the one that matches, and Start reads its Faction at once for the force
/// tally.
/// </summary>
public class SoldierMotor : MonoBehaviour
{
    #region publicVariables

    // Refrences to othercomponents in the parent Objects
    [HideInInspector]
    public SoldierAI FromSoldierAI;
    /// <summary>
    /// Read in place of FromSoldierAI whenever Officer is true: faction, targets, waypoint, retreat
    /// point, state label and cannon crew position.
    /// </summary>
    [HideInInspector]
    public OfficerAI FromOfficerAI;

    // Generic 
    [HideInInspector]
    public bool NearPlayer;
    [HideInInspector]
    public bool TalkingToHuman;
    /// <summary>
    /// Drives the Aim, AimCrouching and WalkSpeed parameters. SoldierDeath disables it so the
    /// Rigidbody alone decides how the body falls.
    /// </summary>
    [HideInInspector]
    public Animator HumanAnimator;
    /// <summary>
    /// All movement goes through this body. Opmode 0 sets its velocity directly, the other moving
    /// modes add force, and SoldierDeath releases its constraints so the corpse can tip over.
    /// </summary>
    [HideInInspector]
    public Rigidbody HumanRigidBody;
    /// <summary>
    /// 1-based sector index. Start and SoldierDeath use Sector - 1 as the index into the WarManager
    /// per-sector force arrays, so a value of 0 would index -1.
    /// </summary>
    [HideInInspector]
    public int Sector;

    // Speed variable control
    [HideInInspector]
    public float Speed;
    /// <summary>
    /// Walking speed chosen by the timer. Only the Opmode 0 branch of FixedUpdate turns it into
    /// motion, and 0 means the unit stands still for that tick.
    /// </summary>
    float SpeedCurrent;
    /// <summary>
    /// SpeedMinPct and SpeedMax bound the idle speed draw. A draw of 40 to 100, times the 0.02
    /// scale in FixedUpdate, gives 0.8 to 2 units per second forward.
    /// </summary>
    [HideInInspector]
    public float SpeedMinPct = 40;
    float SpeedMax = 100;
    /// <summary>
    /// Multiplies every force-based push in modes 1, 3, 4 and 10. At 0 those modes apply no push,
    /// because the product becomes zero.
    /// </summary>
    [HideInInspector]
    public float SpeedMultiplier;
    /// <summary>
    /// Offset from the unit to its current goal (player, last dry spot, defend point, waypoint or
    /// retreat point), with Y flattened to the unit's own height. The UpdateOpmode methods rewrite
    /// it.
    /// </summary>
    Vector3 RelativePos;
    /// <summary>
    /// Squared goal distance, so deadzone tests compare against squared radii without a square
    /// root; for example, the chase deadzone is 5f * 5f = 25.
    /// </summary>
    float RelativePosMagnitudeSqr;

    // Morale
    [HideInInspector]
    public float Morale;

    // control animations
    [HideInInspector]
    public float MoveActivity = 0.3f;

    // Movement control
    float RotationSpeed;
    [HideInInspector]
    public float BaseSpeedFactor = 1f;
    /// <summary>
    /// Scales the random turn rates drawn by the timer: ±0.6 in idle and ±0.8 in chase and aim, so
    /// 2 doubles both ranges.
    /// </summary>
    [HideInInspector]
    public float RotationSpeedFactor = 1f;

    // Operation mode (Idle, chasing player, moving away fom player)
    [HideInInspector]
    public int Opmode;
    /// <summary>
    /// Holds the mode that was active when panic began. The timer restores it once Morale rises
    /// above 25, and 5 maps back to Opmode1.
    /// </summary>
    [HideInInspector]
    public int OpmodeBeforePanic;

    // Presence control
    [HideInInspector]
    public bool Alert;
    [HideInInspector]
    public bool NightDetection;
    /// <summary>
    /// While true, the individual motion of modes 0, 1, 3, 4 and 10 is skipped. Animation follows
    /// FromFormationMotor.Speed, and FixedUpdate pins the local X and Z to the formation slot.
    /// </summary>
    [HideInInspector]
    public bool InFormation;
    /// <summary>
    /// When set through ManDefenses, UpdateOpmode1 walks the unit to DefendPosition instead of the
    /// player or dry land, and it switches to Opmode 5 within 2 units.
    /// </summary>
    [HideInInspector]
    public bool Defending;
    [HideInInspector]
    public Vector3 DefendPosition;
    /// <summary>
    /// Set only by SoldierDeath. While true, FixedUpdate skips all movement and animation and only
    /// pauses footsteps.
    /// </summary>
    [HideInInspector]
    public bool Dead;
    [HideInInspector]
    public bool InLouisiana;

    /// <summary>
    /// A unit on a train is parented to it, so SoldierDeath unparents it and the corpse is not
    /// carried along.
    /// </summary>
    [HideInInspector]
    public bool OnTrain;


    /// <summary>
    /// Upper bound of the random wait between timer ticks. With the default 3, each tick comes 1 to
    /// 3 seconds after the last.
    /// </summary>
    [HideInInspector]
    public float MotorTimerSeconds = 3f;

    // Rallying point
    Vector3 RallyPoint;

    // Formation
    [HideInInspector]
    public FormationMotor FromFormationMotor;

    // Basic types
    [HideInInspector]
    public bool HighRankOfficer;
    /// <summary>
    /// Selects which AI component is read throughout, and whether a Musket or a Pistol follows the
    /// aim.
    /// </summary>
    [HideInInspector]
    public bool Officer;
    /// <summary>
    /// Artillerist and ArtilleryOfficer route deaths into the Art tallies instead of Inf, and for
    /// officers they trigger release of the gun crew slot.
    /// </summary>
    [HideInInspector]
    public bool Artillerist;
    [HideInInspector]
    public bool ArtilleryOfficer;
    [HideInInspector]
    public bool Sharpshooter;
    [HideInInspector]
    public bool FlagBearer;
    /// <summary>
    /// Musicians skip the manual footstep audio and use MainAudioSource for drums, or for banjo
    /// tunes when BanjoType is set. Their tune selection reads FromSoldierAI.Faction, so these
    /// paths expect a non-officer.
    /// </summary>
    [HideInInspector]
    public bool Musician;
    [HideInInspector]
    public bool BanjoType;
    [HideInInspector]
    public bool Sailor;

    // Special tyoes
    [HideInInspector]
    public bool Doctor;


    // Weapons
    [HideInInspector]
    public bool SaberAttack;
    [HideInInspector]
    public GameObject Saber;
    [HideInInspector]
    public GameObject BeltSaber;

    [HideInInspector]
    public GameObject Armature;
    [HideInInspector]
    public GameObject SoldierMesh;
    [HideInInspector]
    public MeshRenderer SoldierLOD1MeshRend;

    /// <summary>
    /// Its world rotation is copied from the body while aiming loaded or charging, and StopAiming
    /// restores a fixed local rotation.
    /// </summary>
    [HideInInspector]
    public GameObject Musket;
    /// <summary>
    /// Set when an aim animation starts and cleared by StopAiming; it gates the musket or pistol
    /// alignment in FixedUpdate.
    /// </summary>
    [HideInInspector]
    public bool Aiming;
    [HideInInspector]
    public bool MusketLoaded;

    [HideInInspector]
    public GameObject Bayonet;
    /// <summary>
    /// SoldierDeath turns this collider object off if it is still active, so a corpse carries no
    /// live bayonet hit volume.
    /// </summary>
    [HideInInspector]
    public GameObject BayonetDmgCol;


    [HideInInspector]
    public GameObject MusketFireSmoke;
    [HideInInspector]
    public GameObject MusketFireParticles;
    [HideInInspector]
    public GameObject MusketSmokeCloudParticles;

    [HideInInspector]
    public GameObject Pistol;
    [HideInInspector]
    public GameObject BeltPistol;

    /// <summary>
    /// Tested as a Unity object, so any assigned, not-destroyed object counts. Each timer tick it
    /// gives +4 Morale instead of +1.
    /// </summary>
    [HideInInspector]
    public GameObject FlagBearerNear;
    /// <summary>
    /// In follow mode, a charge pushes at 20000 instead of 16000 and ignores the 6-unit arrival
    /// check. The musket is also held along the body's facing.
    /// </summary>
    [HideInInspector]
    public bool BayonetCharge;

    [HideInInspector]
    public GameObject LeftHand;
    [HideInInspector]
    public GameObject RightHand;

    // Ground Raycast/Slope
    RaycastHit RayHitDown;
    /// <summary>
    /// Counts physics steps between ground raycasts; reset to 0 after every 15th.
    /// </summary>
    int raycastcounter;
    /// <summary>
    /// Counts physics steps between heading refreshes in modes 1, 3, 4 and 10. Opmode0 and Opmode1
    /// reset it to 0.
    /// </summary>
    int framecounter;
    /// <summary>
    /// Angle between the ground normal under the unit and its backward direction: 90 on level
    /// ground, below 90 facing uphill.
    /// </summary>
    [HideInInspector]
    public float SlopeAngle;
    /// <summary>
    /// 90 / SlopeAngle, squared (or cubed) in every force push. It defaults to 1 when no ray hit or
    /// no slope is measured.
    /// </summary>
    [HideInInspector]
    public float SlopeFactor;

    /// <summary>
    /// Set by the timer when an idle unit sits at or below Y 0. It redirects chase mode to
    /// LastDryPosition and is cleared only on a later idle tick above Y 0.
    /// </summary>
    bool ReturningToDryLand;
    /// <summary>
    /// Last idle position found above Y 0, seeded in Start. It is the goal while ReturningToDryLand
    /// is set.
    /// </summary>
    [HideInInspector]
    public Vector3 LastDryPosition;

    [HideInInspector]
    public GameObject BloodSplatterParticles;

    [HideInInspector]
    public AudioSource MusketAudioSource;
    /// <summary>
    /// Shared by voices, music and the drum loop. The many isPlaying checks keep one sound from
    /// cutting another, and the pitch set for voices stays on the source.
    /// </summary>
    [HideInInspector]
    public AudioSource MainAudioSource;
    /// <summary>
    /// Pitch and volume follow movement speed in FixedUpdate, and the source is paused rather than
    /// stopped, so playback resumes mid-clip.
    /// </summary>
    [HideInInspector]
    public AudioSource FootStepsSource;

    #endregion publicVariables

    #region mainmethods

    /// <summary>
    /// Endless per-unit decision loop, started by name in OnEnable and Start and stopped by name in
    /// SoldierDeath. Each pass waits, checks for water in idle, updates morale, enters or leaves
    /// panic, and then sets speed, turn rate, aim and sounds for the current Opmode. FixedUpdate
    /// consumes those values every physics step.
    /// </summary>
    IEnumerator IdleSpeedTimer()
    {
        while (true)
        {
            // Wait timer
            yield return new WaitForSeconds(Random.Range(1f, MotorTimerSeconds));
            // low water levels
            if (Opmode == 0)
            {
                // Only idle units check the water line. Above Y 0 the spot is saved as dry. At or
                // below it, the unit switches to chase mode, which UpdateOpmode1 aims at
                // LastDryPosition while the flag is set.
                if (transform.position.y > 0f)
                {
                    LastDryPosition = transform.position;
                    ReturningToDryLand = false;
                }
                else if ((Opmode != 1))
                { 
                    ReturningToDryLand = true;
                    Opmode1();
                }
            }

            // Morale (ticks every seconds or two based on MotorTimerSeconds)
            if (FlagBearerNear)
            {
                // Get boost from flag bearer (headcount)
                if (Morale <= 96f)
                {
                    Morale += 4f;
                }
            }
            else
            {
                // Normal heal
                if (Morale <= 99.5f)
                {
                    Morale += 1f;
                }
            }

            // Morale condition checks
            if (Morale <= 25f)
            {
                // Panic

                // Run Panic state
                if ((Opmode != 10))
                {
                    // Me save previous opmode
                    OpmodeBeforePanic = Opmode;
                    Opmode10();

                    // scream!
                    if (Random.value > 0.6f)
                    {
                        // Actual cry about enemies!
                        MainAudioSource.PlayOneShot(SoundClips.Instance.TheyAreEveryWhere);
                    }

                    // Display panic and random run destination
                    if ((!Officer))
                    {
                        FromSoldierAI.DisplayStateText.SetActive(true);
                        FromSoldierAI.DisplayStateText.GetComponent<TextMesh>().text = "!";
                        // Integer Random.Range picks -300 to 299 on each horizontal axis. Y is
                        // kept, and UpdateOpmode10 flattens it anyway.
                        FromSoldierAI.RetreatPostion = new Vector3(transform.position.x + Random.Range(-300, 300), transform.position.y, transform.position.z + Random.Range(-300, 300));
                    }
                    else
                    {
                        FromOfficerAI.DisplayStateText.SetActive(true);
                        FromOfficerAI.DisplayStateText.GetComponent<TextMesh>().text = "!";
                        FromOfficerAI.RetreatPostion = new Vector3(transform.position.x + Random.Range(-300, 300), transform.position.y, transform.position.z + Random.Range(-300, 300));
                    }
                }
            }
            else
            {
                // If user helped soldier to gain confidence and leave panic mode
                if (Opmode == 10)
                {
                    // Recovery restores the saved mode through its method, so the heading for
                    // modes 0, 1 and 3 is refreshed at once. A saved value outside 0 to 5 leaves
                    // Opmode at 10 while the label is still hidden.
                    if (OpmodeBeforePanic == 0)
                    {
                        Opmode0();
                    }
                    else if (OpmodeBeforePanic == 1)
                    {
                        Opmode1();
                    }
                    else if (OpmodeBeforePanic == 2)
                    {
                        Opmode2();
                    }
                    else if (OpmodeBeforePanic == 3)
                    {
                        Opmode3();
                    }
                    else if (OpmodeBeforePanic == 4)
                    {
                        Opmode4();
                    }
                    else if (OpmodeBeforePanic == 5)
                    {
                        // Opmode 5 is the defend idle reached in UpdateOpmode1. Going back through
                        // Opmode1 with Defending still set walks the unit to DefendPosition again
                        // and returns it to 5 on arrival.
                        Opmode1();
                    }

                    // hide out display panic
                    if ((!Officer))
                    {
                        FromSoldierAI.DisplayStateText.SetActive(false);
                    }
                    else
                    {
                        FromOfficerAI.DisplayStateText.SetActive(false);
                    }
                }
            }

            // idle sounds, animationm, other operations
            if ((Opmode == 0))
            {
                // A fresh idle speed is drawn on every idle tick. The MoveActivity test below can
                // still zero it.
                SpeedCurrent = Random.Range(SpeedMinPct, SpeedMax);

                if (NearPlayer)
                {
                    if (!(Officer))
                    {
                        // skip if is commanded, since commanding can be a kind of shout, and skip if shooting, since rifle fire will sound too sloppy
                        if ((FromSoldierAI.Targets.Count == 0) && (!MainAudioSource.isPlaying))
                        {
                            // check for the type of soldier and play accordinly
                            if ((!Musician) && (!BanjoType)) //  -->> not drumm or drumb type
                            {
                                // 5% chance per tick to speak. Of those, 99.4% pick a common idle
                                // line and 0.6% a rare one, each at a random pitch between 0.85
                                // and 1.15.
                                if ((!Doctor) && (Random.value < 0.05f)) // and not a doctor!
                                {
                                    if (Random.value < 0.994f)
                                    {
                                        int SampleNumber = Random.Range(0, SoundClips.Instance.IdleVoices.Count);
                                        MainAudioSource.pitch = Random.Range(0.85f, 1.15f);
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.IdleVoices[SampleNumber]);
                                    }
                                    else
                                    {
                                        // rare drunk or sleeping voices
                                        int SampleNumber = Random.Range(0, SoundClips.Instance.IdleRareVoices.Count);
                                        MainAudioSource.pitch = Random.Range(0.85f, 1.15f);
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.IdleRareVoices[SampleNumber]);
                                    }
                                }
                            }
                            else if (FromSoldierAI.Faction == 1) // or rebel musician
                            {
                                if (Random.value < 0.05f)
                                {
                                    // Integer Random.Range gives 1 to 16. Values 15 and 16 play
                                    // the same clip, so that tune is drawn twice as often as the
                                    // others.
                                    int Sample = Random.Range(1, 17);

                                    // No tunes from this group during the first 60 seconds of game
                                    // time.
                                    if (Time.time > 60f)
                                    {
                                        if (Sample == 1)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.ArkansasTraveller_Underlicker);
                                        }
                                        else if (Sample == 2)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.CrippleCreek_Underlicker);
                                        }
                                        else if (Sample == 3)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.CumberlandGap);
                                        }
                                        else if (Sample == 4)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.RoseOfAlbamy);
                                        }
                                        else if (Sample == 5)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.WhiskeyBeforeBreakfast);
                                        }
                                        else if (Sample == 6)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.FallsOfRichmond);
                                        }
                                        else if (Sample == 7)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.ShenandoahBreakdown);
                                        }
                                        else if (Sample == 8)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.BrotherGreen);
                                        }
                                        else if (Sample == 9)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.Dixie_Underlicker);
                                        }
                                        else if (Sample == 10)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.HardTimesComeAgainNoMore);
                                        }
                                        else if (Sample == 11)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.AbesRetreatEnding);
                                        }
                                        else if (Sample == 12)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.OhSusannah);
                                        }
                                        else if (Sample == 13)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.WaitingForTheFederals);
                                        }
                                        else if (Sample == 14)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.DrummonCaste_Irish);
                                        }
                                        else if (Sample == 15)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.RebelRaid);
                                        }
                                        else if (Sample == 16)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.RebelRaid);
                                        }
                                    }
                                }
                            }
                            else // union musician
                            {
                                // 5% per tick, only after 30 seconds of game time. Range 1 to 13
                                // yields 1 to 12, one clip each.
                                if ((Random.value < 0.05f) && (Time.time > 30.0f))
                                {
                                    int Sample = Random.Range(1, 13);

                                    if (Sample == 1)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.BattleHymnOfTheRepublic);
                                    }
                                    else if (Sample == 2)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.BattleCryForFreedom);
                                    }
                                    else if (Sample == 3)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.YankeeDoddleAlt);
                                    }
                                    else if (Sample == 4)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.EighthOfJanuary);
                                    }
                                    else if (Sample == 5)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.WhiskeyBeforeBreakfast);
                                    }
                                    else if (Sample == 6)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.CrippleCreek_Underlicker);
                                    }
                                    else if (Sample == 7)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.ShenandoahBreakdown);
                                    }
                                    else if (Sample == 8)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.HardTimesComeAgainNoMore);
                                    }
                                    else if (Sample == 9)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.DrummonCaste_Irish);
                                    }
                                    else if (Sample == 10)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.RedHairedBoy_Irish);
                                    }
                                    else if (Sample == 11)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.MarchingThroughGeorgia_GourdBanjo);
                                    }
                                    else if (Sample == 12)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.MarchingTrhoughGeorgia);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // do not play if commanding
                        if ((FromOfficerAI.Targets.Count == 0) && (!MainAudioSource.isPlaying))
                        {
                            if ((!Doctor) && (Random.value < 0.05f)) // and not a doctor!
                            {
                                if (Random.value < 0.994f)
                                {
                                    int SampleNumber = Random.Range(0, SoundClips.Instance.IdleVoices.Count);
                                    MainAudioSource.pitch = Random.Range(0.85f, 1.15f);
                                    MainAudioSource.PlayOneShot(SoundClips.Instance.IdleVoices[SampleNumber]);
                                }
                                else
                                {
                                    // rare drunk or sleeping voices
                                    int SampleNumber = Random.Range(0, SoundClips.Instance.IdleRareVoices.Count);
                                    MainAudioSource.pitch = Random.Range(0.85f, 1.15f);
                                    MainAudioSource.PlayOneShot(SoundClips.Instance.IdleRareVoices[SampleNumber]);
                                }
                            }
                        }
                    }
                }

                // in formation, keep aligned with the formation
                if ((InFormation) && (!Dead))
                {
                    // Zeroing the local rotation lines the unit up with its formation parent,
                    // which turns the whole group.
                    transform.localEulerAngles = new Vector3(0, 0, 0);
                }

                // in case its stuck in aiming moving state, return to normal idleish
                if (!Artillerist)
                {
                    // Clears an Aim flag left set when a unit drops from aim mode to idle.
                    // Artillerists are excluded from this and from the drum stop.
                    if (HumanAnimator.GetBool("Aim"))
                    {
                        HumanAnimator.SetBool("Aim", false);
                    }

                    // Musicians have some thought
                    if ((Musician) && (MainAudioSource.isPlaying) && (!BanjoType))
                    {
                        MainAudioSource.Stop();
                    }
                }

                // more likely stop movement, more humanlike and more interesting
                if (Random.value > MoveActivity)
                {
                    SpeedCurrent = 0;
                }

                // rotation coin flip
                if (Random.value >= 0.6)
                {
                    RotationSpeed = Random.Range((-0.6f * RotationSpeedFactor), (0.6f * RotationSpeedFactor));
                }
                else
                {
                    RotationSpeed = 0f;
                }
            }
            else if (Opmode == 1) // chasing player
            {
                // rotate me a bit
                RotationSpeed = Random.Range((-0.8f * RotationSpeedFactor), (0.8f * RotationSpeedFactor));
                // Draws a near-full speed of 90 to 100 for chase mode.
                SpeedCurrent = Random.Range(SpeedMax * 0.9f, SpeedMax);

                // Musician Things

                if (Musician)
                    {
                    // Drummers start DrumsMarch looping if nothing is playing. The clip is swapped
                    // only when a different clip is loaded, and loop is forced on before each
                    // Play.
                    if (!MainAudioSource.isPlaying)
                    {
                        if (!BanjoType)
                        {
                            if (MainAudioSource.clip != SoundClips.Instance.DrumsMarch)
                            {
                                MainAudioSource.clip = SoundClips.Instance.DrumsMarch;
                                MainAudioSource.minDistance = 12f;
                                MainAudioSource.loop = true;
                            }

                            MainAudioSource.loop = true;
                            MainAudioSource.Play();
                        }
                        else
                        {
                            if (FromSoldierAI.Faction == 1) // rebel banjoists
                            {
                                // Banjo players have a 10% chance per quiet tick. Integer ranges
                                // give tunes 1 to 4 for Faction 1 and 1 to 10 otherwise.
                                if (Random.value < 0.1f)
                                {
                                    int Sample = Random.Range(1, 5);

                                    if (Sample == 1)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.Dixie_Underlicker);
                                    }
                                    else if (Sample == 2)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.CrippleCreekAlt);
                                    }
                                    else if (Sample == 3)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.CumberlandGap);
                                    }
                                    else if (Sample == 4)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.ShenandoahBreakdown);
                                    }
                                }
                            }
                            else // union banjoists
                            {
                                if (Random.value < 0.1f)
                                {
                                    int Sample = Random.Range(1, 11);

                                    if (Sample == 1)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.BattleHymnOfTheRepublic);
                                    }
                                    else if (Sample == 2)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.BattleCryForFreedom);
                                    }
                                    else if (Sample == 3)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.YankeeDoddleAlt);
                                    }
                                    else if (Sample == 4)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.EighthOfJanuary);
                                    }
                                    else if (Sample == 5)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.WhiskeyBeforeBreakfast);
                                    }
                                    else if (Sample == 6)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.CrippleCreek_Underlicker);
                                    }
                                    else if (Sample == 7)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.ShenandoahBreakdown);
                                    }
                                    else if (Sample == 8)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.HardTimesComeAgainNoMore);
                                    }
                                    else if (Sample == 9)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.DrummonCaste_Irish);
                                    }
                                    else if (Sample == 10)
                                    {
                                        MainAudioSource.PlayOneShot(SoundClips.Instance.RedHairedBoy_Irish);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (NearPlayer)
                {
                    // do not play if commanding
                    if ((!MainAudioSource.isPlaying) && (!Doctor) && (Random.value < 0.015f))
                    {
                        if (Speed > 0.2f)
                        {
                            int SampleNumber = Random.Range(0, SoundClips.Instance.FollowVoices.Count);
                            MainAudioSource.pitch = Random.Range(0.85f, 1.15f);
                            MainAudioSource.PlayOneShot(SoundClips.Instance.FollowVoices[SampleNumber]);
                        }
                        else
                        {
                            int SampleNumber = Random.Range(0, SoundClips.Instance.FollowStandingVoices.Count);
                            MainAudioSource.pitch = Random.Range(0.85f, 1.15f);
                            MainAudioSource.PlayOneShot(SoundClips.Instance.FollowStandingVoices[SampleNumber]);
                        }
                    }
                }

                // use ouy to unstuck
                if ((Speed <= 0.01f) && (RelativePosMagnitudeSqr > 20f * 20f))
                {
                    Jump();
                }
            }
            else if (Opmode == 2) // near, aim player
            {
                // Aim mode holds position. The turn rate drawn here is not what faces the target;
                // FixedUpdate turns the body toward TargetMain on every step.
                RotationSpeed = Random.Range((-0.8f * RotationSpeedFactor), (0.8f * RotationSpeedFactor));
                SpeedCurrent = 0f;

                // still look at player, aim rifle
                if (!Officer)
                {
                    if (FromSoldierAI.TargetMain != null)
                    {
                        // 70% of draws start the standing aim only if not yet aiming. The other
                        // 30% set the crouching aim on every such draw, even while already aiming.
                        if (Random.value > 0.3)
                        {
                            // normal fire sit
                            if (!Aiming)
                            {
                                HumanAnimator.SetBool("Aim", true);
                                Aiming = true;
                                Musket.transform.rotation = transform.rotation;
                            }
                        }
                        else
                        {
                            // crouch fire sit
                            HumanAnimator.SetBool("AimCrouching", true);
                            Aiming = true;
                            Musket.transform.rotation = transform.rotation;
                        }
                    }
                    else if (Aiming) // for bug fix
                    {
                        StopAiming();
                    }
                }
                else
                {
                    if (FromOfficerAI.TargetMain != null)
                    {
                        if (!Aiming)
                        {
                            HumanAnimator.SetBool("Aim", true);
                            Aiming = true;
                        }
                    }
                    else if (Aiming) // for bug fix
                    {
                        StopAiming();
                    }
                }

            }
            else if (Opmode == 3) // follow
            {
                // Musician things
                if (Musician)
                {
                    if (!BanjoType)
                    {
                        // Musician sound in follow mode plays only while the controller's Disabled
                        // flag is false, and only when nothing is already playing.
                        if (!FromSoldierAI.FromSoldierCTRL.Disabled)
                        {
                            if (!MainAudioSource.isPlaying)
                            {
                                if (MainAudioSource.clip != SoundClips.Instance.DrumsMarch)
                                {
                                    MainAudioSource.clip = SoundClips.Instance.DrumsMarch;
                                    MainAudioSource.minDistance = 12f;
                                    MainAudioSource.loop = true;
                                }

                                MainAudioSource.loop = true;
                                MainAudioSource.Play();
                            }
                        }
                    }
                    else
                    {
                        if (!FromSoldierAI.FromSoldierCTRL.Disabled)
                        {
                            if (!MainAudioSource.isPlaying)
                            {
                                if (FromSoldierAI.Faction == 1) // rebel banjoists
                                {
                                    if (Random.value < 0.1f)
                                    {
                                        int Sample = Random.Range(1, 5);

                                        if (Sample == 1)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.Dixie_Underlicker);
                                        }
                                        else if (Sample == 2)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.CrippleCreekAlt);
                                        }
                                        else if (Sample == 3)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.CumberlandGap);
                                        }
                                        else if (Sample == 4)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.ShenandoahBreakdown);
                                        }
                                    }
                                }
                                else // union banjoists
                                {
                                    if (Random.value < 0.1f)
                                    {
                                        int Sample = Random.Range(1, 11);

                                        if (Sample == 1)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.BattleHymnOfTheRepublic);
                                        }
                                        else if (Sample == 2)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.BattleCryForFreedom);
                                        }
                                        else if (Sample == 3)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.YankeeDoddleAlt);
                                        }
                                        else if (Sample == 4)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.EighthOfJanuary);
                                        }
                                        else if (Sample == 5)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.WhiskeyBeforeBreakfast);
                                        }
                                        else if (Sample == 6)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.CrippleCreek_Underlicker);
                                        }
                                        else if (Sample == 7)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.ShenandoahBreakdown);
                                        }
                                        else if (Sample == 8)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.HardTimesComeAgainNoMore);
                                        }
                                        else if (Sample == 9)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.DrummonCaste_Irish);
                                        }
                                        else if (Sample == 10)
                                        {
                                            MainAudioSource.PlayOneShot(SoundClips.Instance.RedHairedBoy_Irish);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (!(Officer))
                {
                    // if human voice type
                    // skip if is commanded, since commanding can be a kind of shout, and skip if shooting, since rifle fire will sound too sloppy
                    if ((FromSoldierAI.Targets.Count == 0) && (!Doctor) && (!MainAudioSource.isPlaying))
                    {
                        if (Random.value < 0.02f) // and not a doctor!
                        {

                            // no special voices and all
                            if (FromSoldierAI.Faction == 1)
                            {
                                int SampleNumber = Random.Range(0, SoundClips.Instance.Opmode3Voices.Count); // no normal idle talk, it is cool
                                MainAudioSource.pitch = Random.Range(0.85f, 1.15f);
                                MainAudioSource.PlayOneShot(SoundClips.Instance.Opmode3Voices[SampleNumber]);
                            }
                            else
                            {
                                int SampleNumber = Random.Range(0, SoundClips.Instance.Opmode3VoicesUnion.Count); // no normal idle talk, it is cool
                                MainAudioSource.pitch = Random.Range(0.85f, 1.15f);
                                MainAudioSource.PlayOneShot(SoundClips.Instance.Opmode3VoicesUnion[SampleNumber]);
                            }
                        }
                    }
                }

                // use jump to unstuck
                if (Speed <= 0.01f)
                {
                    Jump();
                }
            }
            else if (Opmode == 4) // back to formation
            {
                // Only the speed draw happens here; FixedUpdate moves mode 4 by force toward the
                // waypoint.
                SpeedCurrent = Random.Range(SpeedMax * 0.9f, SpeedMax);
            }
        }
    }

    #region others
    /// <summary>
    /// Returns from either aim pose. Non-officers also clear the crouch flag and put the musket
    /// back to a fixed local rotation.
    /// </summary>
    public void StopAiming()
    {
        HumanAnimator.SetBool("Aim", false);
        if (!Officer)
        {
            HumanAnimator.SetBool("AimCrouching", false);
            Musket.transform.localRotation = Quaternion.Euler(254.4f, 94.8f, 156.4f);
        }
        Aiming = false;
        // Keeps only the yaw, because aiming faced the target in full 3D and may have pitched or
        // rolled the body.
        transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
    }

    /// <summary>
    /// Only sets the flag; the next UpdateOpmode1 call turns chase mode into walking to
    /// DefendPosition.
    /// </summary>
    public void ManDefenses()
    {
        Defending = true;
    }

    public void Jump()
    {
        // A single AddForce of 11000 to 12500 in the default force mode is applied over one
        // physics step, so the resulting hop depends on that step and on the body's mass.
        HumanRigidBody.AddForce(transform.up * Random.Range(11000f, 12500f));
    }

    /// <summary>
    /// Turns a live unit into a corpse and removes it from every tally and list it joined. It frees
    /// the body to fall, releases crew, formation and command slots, disables its AI and this
    /// motor, and schedules physics shutdown after 4 seconds and removal once unseen.
    /// </summary>
    public void SoldierDeath()
    {
        // Clean up

        // from nearby soldiers
        if (SoldierManager.Instance.SoldiersNear.Contains(gameObject))
        {
            SoldierManager.Instance.SoldiersNear.Remove(gameObject);
        }

        // form following soldiers
        if (SoldierManager.Instance.SoldiersFollowing.Contains(gameObject))
        {
            SoldierManager.Instance.SoldiersFollowing.Remove(gameObject);
        }

        // death things
        gameObject.tag = "Corpse";
        HumanAnimator.SetFloat("WalkSpeed", 0f);
        HumanAnimator.enabled = false;

        HumanRigidBody.constraints = RigidbodyConstraints.None;

        // Dead is set before the remaining cleanup. FixedUpdate reads it to skip all motion.
        Dead = true;

        // remove from train, in case
        if (OnTrain)
        {
            // Detaching from the train keeps the corpse from moving with it.
            transform.SetParent(null);
        }

        // silence foot steps
        FootStepsSource.enabled = false;

        // silence banjo
        if (Musician)
        {
            // Disabling the whole source also silences the drum loop, since Play was set to loop.
            MainAudioSource.enabled = false;
        }

        if (!Officer)
        {
            // deactivate bayonet DmgCol if it is still raised
            if ((BayonetDmgCol != null) && (BayonetDmgCol.activeSelf))
            {
                BayonetDmgCol.SetActive(false);
            }

            // update stronghold manager
            if (FromSoldierAI.StrongholdNear)
            {
                if (FromSoldierAI.Faction == 1)
                {
                    FromSoldierAI.Stronghold.GetComponent<StrongpointControl>().ConfederateSoldiersNear.Remove(gameObject);
                    FromSoldierAI.Stronghold.GetComponent<StrongpointControl>().UpdateStrongpoint();
                }
                else if (FromSoldierAI.Faction == 2)
                {
                    FromSoldierAI.Stronghold.GetComponent<StrongpointControl>().UnionSoldiersNear.Remove(gameObject);
                    FromSoldierAI.Stronghold.GetComponent<StrongpointControl>().UpdateStrongpoint();
                }
            }

            // war manager - counter soldier count
            if (FromSoldierAI.Faction == 1)
            {
                // Deaths are counted against ActiveSector, while the force total is lowered in the
                // unit's own Sector, where Start added it.
                WarManager.Instance.ConfederateSectorDeaths[WarManager.Instance.ActiveSector - 1]++;

                // Reverses the increments Start made, in the same Sector - 1 slot, so force
                // tallies stay balanced per unit.
                WarManager.Instance.ConfederateForceCount--;
                WarManager.Instance.ConfederateSectorForces[Sector - 1]--;

                // Anyone flagged Artillerist or ArtilleryOfficer goes into the Art death tally;
                // everyone else goes into Inf.
                if ((!Artillerist) && (!ArtilleryOfficer))
                {
                    WarManager.Instance.ConfederateSectorDeathsInf[WarManager.Instance.ActiveSector - 1]++;
                }
                else
                {
                    WarManager.Instance.ConfederateSectorDeathsArt[WarManager.Instance.ActiveSector - 1]++;
                }
            }
            else
            {
                WarManager.Instance.UnionSectorDeaths[WarManager.Instance.ActiveSector - 1]++;

                WarManager.Instance.UnionForceCount--;
                WarManager.Instance.UnionSectorForces[Sector - 1]--;

                if ((!Artillerist) && (!ArtilleryOfficer))
                {
                    WarManager.Instance.UnionSectorDeathsInf[WarManager.Instance.ActiveSector - 1]++;
                }
                else
                {
                    WarManager.Instance.UnionSectorDeathsArt[WarManager.Instance.ActiveSector - 1]++;
                }
            }

            // update commanded soldier if situation that soldier was commanded and died, remove from array.
            if (FromSoldierAI.CommandedByPlayer)
            {
                SoldierManager.Instance.SoldiersCommanded.Remove(gameObject);
                FromSoldierAI.DisplayText.SetActive(false);
            }

            // Deactivate detect stuff
            if (FromSoldierAI.SoldierDetect != null)
            {
                FromSoldierAI.SoldierDetect.SetActive(false);
            }

            // The AI stops making decisions and its running coroutines end with it.
            FromSoldierAI.enabled = false; // disable asi
            FromSoldierAI.StopAllCoroutines();
        }
        else
        {
            // update stronghold manager
            if (FromOfficerAI.StrongholdNear)
            {
                if (FromOfficerAI.Faction == 1)
                {
                    FromOfficerAI.Stronghold.GetComponent<StrongpointControl>().ConfederateSoldiersNear.Remove(gameObject);
                    FromOfficerAI.Stronghold.GetComponent<StrongpointControl>().UpdateStrongpoint();
                }
                else if (FromOfficerAI.Faction == 2)
                {
                    FromOfficerAI.Stronghold.GetComponent<StrongpointControl>().UnionSoldiersNear.Remove(gameObject);
                    FromOfficerAI.Stronghold.GetComponent<StrongpointControl>().UpdateStrongpoint();
                }
            }

            // war manager - counter officer count
            if (FromOfficerAI.Faction == 1)
            {
                WarManager.Instance.ConfederateSectorDeaths[WarManager.Instance.ActiveSector - 1]++;

                WarManager.Instance.ConfederateForceCount--;
                WarManager.Instance.ConfederateSectorForces[Sector - 1]--;
                if ((!Artillerist) && (!ArtilleryOfficer))
                {
                    WarManager.Instance.ConfederateSectorDeathsInf[WarManager.Instance.ActiveSector - 1]++;
                }
                else
                {
                    WarManager.Instance.ConfederateSectorDeathsArt[WarManager.Instance.ActiveSector - 1]++;
                }
            }
            else
            {
                WarManager.Instance.UnionSectorDeaths[WarManager.Instance.ActiveSector - 1]++;

                WarManager.Instance.UnionForceCount--;
                WarManager.Instance.UnionSectorForces[Sector - 1]--;
                if ((!Artillerist) && (!ArtilleryOfficer))
                {
                    WarManager.Instance.UnionSectorDeathsInf[WarManager.Instance.ActiveSector - 1]++;
                }
                else
                {
                    WarManager.Instance.UnionSectorDeathsArt[WarManager.Instance.ActiveSector - 1]++;
                }
            }

            // update commanded soldier if situation that soldier was commanded and died, remove from array.
            if (FromOfficerAI.CommandedByPlayer)
            {
                SoldierManager.Instance.SoldiersCommanded.Remove(gameObject);
                FromOfficerAI.DisplayText.SetActive(false);
            }

            // Deactivate detect stuff
            FromOfficerAI.SoldierDetect.SetActive(false);

            FromOfficerAI.enabled = false; // disable asi
            FromOfficerAI.StopAllCoroutines();

            // In case of an officer is an artillerist, remove it's position from the cannon
            if ((Artillerist) || (ArtilleryOfficer))
            {
                if (FromOfficerAI != null)
                {
                    if (FromOfficerAI.CannonCrewPos != null)
                    {
                        if (FromOfficerAI.CannonCrewPos.GetComponentInParent<CannonControl>() != null)
                        {
                            if (gameObject == FromOfficerAI.CannonCrewPos.GetComponentInParent<CannonControl>().CrewGunner)
                            {
                                FromOfficerAI.CannonCrewPos.GetComponentInParent<CannonControl>().CrewGunner = null;
                            }
                            else if (gameObject == FromOfficerAI.CannonCrewPos.GetComponentInParent<CannonControl>().CrewArtillerist)
                            {
                                FromOfficerAI.CannonCrewPos.GetComponentInParent<CannonControl>().CrewArtillerist = null;
                            }
                        }
                        else if (FromOfficerAI.CannonCrewPos.GetComponentInParent<Gun42PounderControl>() != null)
                        {
                            if (gameObject == FromOfficerAI.CannonCrewPos.GetComponentInParent<Gun42PounderControl>().CrewGunner)
                            {
                                FromOfficerAI.CannonCrewPos.GetComponentInParent<Gun42PounderControl>().CrewGunner = null;
                            }
                            else if (gameObject == FromOfficerAI.CannonCrewPos.GetComponentInParent<Gun42PounderControl>().CrewArtillerist)
                            {
                                FromOfficerAI.CannonCrewPos.GetComponentInParent<Gun42PounderControl>().CrewArtillerist = null;
                            }
                        }
                        else if (FromOfficerAI.CannonCrewPos.GetComponentInParent<RocketControl>() != null)
                        {
                            if (gameObject == FromOfficerAI.CannonCrewPos.GetComponentInParent<RocketControl>().CrewGunner)
                            {
                                FromOfficerAI.CannonCrewPos.GetComponentInParent<RocketControl>().CrewGunner = null;
                            }
                            else if (gameObject == FromOfficerAI.CannonCrewPos.GetComponentInParent<RocketControl>().CrewArtillerist)
                            {
                                FromOfficerAI.CannonCrewPos.GetComponentInParent<RocketControl>().CrewArtillerist = null;
                            }
                        }
                        else if (FromOfficerAI.CannonCrewPos.GetComponentInParent<MortarControl>() != null)
                        {
                            if (gameObject == FromOfficerAI.CannonCrewPos.GetComponentInParent<MortarControl>().CrewGunner)
                            {
                                FromOfficerAI.CannonCrewPos.GetComponentInParent<MortarControl>().CrewGunner = null;
                            }
                            else if (gameObject == FromOfficerAI.CannonCrewPos.GetComponentInParent<MortarControl>().CrewArtillerist)
                            {
                                FromOfficerAI.CannonCrewPos.GetComponentInParent<MortarControl>().CrewArtillerist = null;
                            }
                        }
                    }
                }
            }
        }

        // A dying member leaves the formation's list and its parent. When the last one dies, the
        // formation destroys itself.
        if (InFormation)
        {
            FromFormationMotor.FromFormationStats.Soldiers.Remove(gameObject);
            gameObject.transform.parent = null;
            if (FromFormationMotor.FromFormationStats.Soldiers.Count <= 0)
            {
                FromFormationMotor.DestroyFormation();
            }
        }

        GetComponent<HumanStats>().enabled = false; // disable ordinary hum
        DestroyDelay(); // lifted into delay function as planned earlier
        // Physics stays on for 4 seconds so the body can fall and settle before it is frozen.
        Invoke("DisablePhysics", 4f); // invoke delay for 4 sec, for players to notice the death and see nearby corpses
        // The timer was started by name, so it can be stopped by name. StopAllCoroutines below
        // then ends anything else.
        StopCoroutine("IdleSpeedTimer"); // Stop

        // just to finalize the rotation???
        HumanRigidBody.angularVelocity = new Vector3(4, 0, 0);
        StopAllCoroutines();
        // Disabling the component stops Update-driven work such as FixedUpdate for the corpse.
        enabled = false;
    }

    /// <summary>
    /// Freezes the settled corpse: no gravity, sleeping body and no collider, so live units pass
    /// through it.
    /// </summary>
    void DisablePhysics()
    {
        HumanRigidBody.useGravity = false;
        HumanRigidBody.Sleep();
        GetComponent<CapsuleCollider>().enabled = false;
    }

    void DeathCheckIfFallen()
    {
        // check if not closing on upright
        if (transform.rotation.x < 45f)
        {
            if (transform.rotation.x > -45f)
            {
                if (transform.rotation.z < 45f)
                {
                    if (transform.rotation.z > -45f)
                    {
                        // snap into Z-axis 90 degree
                        transform.rotation = Quaternion.Euler(90f, transform.rotation.y, transform.rotation.z);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Integer Random.Range gives a delay of 120 to 179 seconds.
    /// </summary>
    void DestroyDelay()
    {
        Invoke("DestroyCorpseIfInvisible", Random.Range(120, 180)); // I decided to wait a random 2 to 3 minutes, to make player feel like there is realism
    }

    /// <summary>
    /// Checks the first Renderer in the children. If any camera can see it, the check is
    /// rescheduled for another 120 to 179 seconds, so corpses only vanish out of view.
    /// </summary>
    void DestroyCorpseIfInvisible()
    {
        if (!GetComponentInChildren<Renderer>().isVisible)
        {
            Destroy(gameObject);
        }
        else
        {
            DestroyDelay();
        }
    }

    #endregion others

    #region Opmodes
    /// <summary>
    /// Sets idle and applies one idle turn step at once. Resetting framecounter also delays the
    /// next movement refresh by 30 steps.
    /// </summary>
    public void Opmode0()
    {
        Opmode = 0;
        UpdateOpmode0();

        framecounter = 0; // reset pathfind delay
    }

    /// <summary>
    /// Sets chase and computes heading and distance at once, so the deadzone test in FixedUpdate
    /// reads a current goal rather than the previous mode's.
    /// </summary>
    public void Opmode1()
    {
        Opmode = 1;
        UpdateOpmode1();

        framecounter = 0; // reset pathfind delay
    }

    /// <summary>
    /// Only the code changes. FixedUpdate faces TargetMain every step, and the timer starts the aim
    /// animation.
    /// </summary>
    public void Opmode2()
    {
        Opmode = 2;
    }

    /// <summary>
    /// Refreshes the waypoint heading at once through the soldier or officer variant. framecounter
    /// is not reset, so the next refresh may come before 30 steps.
    /// </summary>
    public void Opmode3()
    {
        Opmode = 3;

        if (!Officer)
        {
            UpdateOpmode3();
        }
        else
        {
            UpdateOpmode3Officer();
        }
    }

    /// <summary>
    /// No immediate refresh here. Until framecounter reaches 30, the arrival test reads the
    /// distance left by the previous mode.
    /// </summary>
    public void Opmode4()
    {
        Opmode = 4;
    }

    /// <summary>
    /// Panic keeps the last heading until the 30-step refresh aims the unit at RetreatPostion.
    /// </summary>
    public void Opmode10()
    {
        Opmode = 10;
    }
    #endregion Opmodes

    #region UpdateOpmodes
    /// <summary>
    /// Small rates are ignored. For example, a rate of 0.5 at a 0.02 s step turns 0.5 × 0.02 × 75 =
    /// 0.75 degrees per call, which is 37.5 degrees per second.
    /// </summary>
    void UpdateOpmode0()
    {
        if (Mathf.Abs(RotationSpeed) > 0.15f) // dead zone
        {
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + (RotationSpeed * Time.deltaTime * 75f), transform.eulerAngles.z); // here for smoother change
        }
    }

    /// <summary>
    /// Chooses the goal by priority: the defend point first, then the last dry spot, then the
    /// player. It faces the goal and stores the squared distance for the movement deadzone.
    /// </summary>
    void UpdateOpmode1()
    {
        if (!Defending)
        {
            if (!ReturningToDryLand)
            {
                // PlayerPos is read from the static PlayerMotor field.
                RelativePos = new Vector3(PlayerMotor.PlayerPos.x, transform.position.y, PlayerMotor.PlayerPos.z) - transform.position; // I opted to eliminate Y-axis, soldiers had been annoyingly pushing players into air a lot
                Quaternion ToRotation = Quaternion.LookRotation(RelativePos);
                RelativePosMagnitudeSqr = RelativePos.sqrMagnitude;

                transform.rotation = ToRotation; // here ok since no rigidbody effected by jolt
            }
            else
            {
                RelativePos = new Vector3(LastDryPosition.x, transform.position.y, LastDryPosition.z) - transform.position; // I opted to eliminate Y-axis, soldiers had been annoyingly pushing players into air a lot
                Quaternion ToRotation = Quaternion.LookRotation(RelativePos);
                RelativePosMagnitudeSqr = RelativePos.sqrMagnitude;

                transform.rotation = ToRotation; // here ok since no rigidbody effected by jolt
            }
        }
        else
        {
            RelativePos = new Vector3(DefendPosition.x, transform.position.y, DefendPosition.z) - transform.position; // I opted to eliminate Y-axis, soldiers had been annoyingly pushing players into air a lot
            RelativePosMagnitudeSqr = RelativePos.sqrMagnitude;

            // Within 2 units the unit stops turning and switches to Opmode 5. Neither FixedUpdate
            // nor the timer has a branch for 5, so it stands until another mode is set.
            if (RelativePosMagnitudeSqr > 2f * 2f) // <<<< closeup chase
            {
                Quaternion ToRotation = Quaternion.LookRotation(RelativePos);
                transform.rotation = ToRotation; // here ok since no rigidbody effected by jolt
            }
            else
            {
                // arrives at point
                Opmode = 5; // Defend mode idle
            }
        }
    }

    /// <summary>
    /// Faces the soldier's AI waypoint and stores the distance that the 6-unit follow arrival test
    /// reads.
    /// </summary>
    void UpdateOpmode3()
    {
        RelativePos = new Vector3(FromSoldierAI.Waypoint.x, transform.position.y, FromSoldierAI.Waypoint.z) - transform.position; // I opted to eliminate Y-axis, soldiers had been annoyingly pushing players into air a lot
        Quaternion ToRotation = Quaternion.LookRotation(RelativePos);
        RelativePosMagnitudeSqr = RelativePos.sqrMagnitude;

        transform.rotation = ToRotation; // here ok since no rigidbody effected by jolt
    }

    void UpdateOpmode3Officer()
    {
        RelativePos = new Vector3(FromOfficerAI.Waypoint.x, transform.position.y, FromOfficerAI.Waypoint.z) - transform.position; // I opted to eliminate Y-axis, soldiers had been annoyingly pushing players into air a lot
        Quaternion ToRotation = Quaternion.LookRotation(RelativePos);
        RelativePosMagnitudeSqr = RelativePos.sqrMagnitude;

        transform.rotation = ToRotation; // here ok since no rigidbody effected by jolt
    }

    /// <summary>
    /// Same steering as follow mode, reused for mode 4, whose arrival radius in FixedUpdate is 1.5
    /// units.
    /// </summary>
    void UpdateOpmode4()
    {
        RelativePos = new Vector3(FromSoldierAI.Waypoint.x, transform.position.y, FromSoldierAI.Waypoint.z) - transform.position; // I opted to eliminate Y-axis, soldiers had been annoyingly pushing players into air a lot
        Quaternion ToRotation = Quaternion.LookRotation(RelativePos);
        RelativePosMagnitudeSqr = RelativePos.sqrMagnitude;

        transform.rotation = ToRotation; // here ok since no rigidbody effected by jolt
    }

    void UpdateOpmode4Officer()
    {
        RelativePos = new Vector3(FromOfficerAI.Waypoint.x, transform.position.y, FromOfficerAI.Waypoint.z) - transform.position; // I opted to eliminate Y-axis, soldiers had been annoyingly pushing players into air a lot
        Quaternion ToRotation = Quaternion.LookRotation(RelativePos);
        RelativePosMagnitudeSqr = RelativePos.sqrMagnitude;

        transform.rotation = ToRotation; // here ok since no rigidbody effected by jolt
    }

    /// <summary>
    /// When the unit sits exactly over RetreatPostion, the offset is zero. The rotation is then
    /// left as it was, since LookRotation has no direction to face.
    /// </summary>
    void UpdateOpmode10()
    {
        RelativePos = new Vector3(FromSoldierAI.RetreatPostion.x, transform.position.y, FromSoldierAI.RetreatPostion.z) - transform.position; // I opted to eliminate Y-axis, soldiers had been annoyingly pushing players into air a lot
        RelativePosMagnitudeSqr = RelativePos.sqrMagnitude;
        if (RelativePos != new Vector3(0f, 0f, 0f)) // just in case it equals to null, Quaternion will not rotate.
        {
            Quaternion ToRotation = Quaternion.LookRotation(RelativePos);
            transform.rotation = ToRotation; // here ok since no rigidbody effected by jolt
        }
    }

    void UpdateOpmode10Officer()
    {
        RelativePos = new Vector3(FromOfficerAI.RetreatPostion.x, transform.position.y, FromOfficerAI.RetreatPostion.z) - transform.position; // I opted to eliminate Y-axis, soldiers had been annoyingly pushing players into air a lot
        RelativePosMagnitudeSqr = RelativePos.sqrMagnitude;
        if (RelativePos != new Vector3(0f, 0f, 0f)) // just in case it equals to null, Quaternion will not rotate.
        {
            Quaternion ToRotation = Quaternion.LookRotation(RelativePos);
            transform.rotation = ToRotation; // here ok since no rigidbody effected by jolt
        }
    }
    #endregion UpdateOpmodes

    #endregion mainmethods

    #region engineCodes
    /// <summary>
    /// Runs on every enable. It ensures exactly one timer loop, because the stop comes before the
    /// start.
    /// </summary>
    void OnEnable()
    {
        StopAllCoroutines();
        // reset IEnumerator counters
        StartCoroutine("IdleSpeedTimer");
    }

    /// <summary>
    /// Records the spawn point as rally point and first dry position, loads the musket, and adds
    /// the unit once to its faction's total and sector tally.
    /// </summary>
    void Start()
    {
        RallyPoint = transform.position;
        LastDryPosition = transform.position;

        // IEnumerators,  start only on my init
        StopCoroutine("IdleSpeedTimer");
        // OnEnable has already started the timer before Start runs, so stopping and restarting by
        // name still leaves a single loop.
        StartCoroutine("IdleSpeedTimer");

        MusketLoaded = true;

        // track force counts
        if (Officer)
        {
            // Faction 1 counts as Confederate; any other value counts as Union, and SoldierDeath
            // follows the same split.
            if (FromOfficerAI.Faction == 1)
            {
                WarManager.Instance.ConfederateForceCount++;
                WarManager.Instance.ConfederateSectorForces[Sector - 1]++;
            }
            else
            {
                WarManager.Instance.UnionForceCount++;
                WarManager.Instance.UnionSectorForces[Sector - 1]++;
            }
        }
        else
        {
            if (FromSoldierAI.Faction == 1)
            {
                WarManager.Instance.ConfederateForceCount++;
                WarManager.Instance.ConfederateSectorForces[Sector - 1]++;
            }
            else
            {
                WarManager.Instance.UnionForceCount++;
                WarManager.Instance.UnionSectorForces[Sector - 1]++;
            }
        }
    }

    /// <summary>
    /// Per physics step: measure speed, sample the slope every 15th step, keep the unit above Y
    /// -1.05, drive footsteps, apply the mode's motion, then feed the animator and weapon
    /// alignment. The animator therefore sees speed one step behind.
    /// </summary>
    void FixedUpdate()
    {
        #region raycast
        Speed = HumanRigidBody.velocity.magnitude;

        // Optimized down raycasting, pace to each 15 frames
        raycastcounter++;
        // At Unity's default 0.02 s fixed step, the ground is sampled about every 0.3 seconds.
        if (raycastcounter >= 15)
        {
            // Idle skips the ray, since Opmode 0 sets velocity directly and never reads
            // SlopeFactor.
            if (Opmode != 0)
            {
                // A 1.5-unit ray straight down from the pivot. On a miss, the angle falls back to
                // 90 and the factor to 1.
                if (Physics.Raycast(transform.position,-Vector3.up, out RayHitDown, 1.5f))
                {
                    if (RayHitDown.transform.tag == "Terrain")
                    {
                        // terrain col has no physics mat, need very exact hitbox for correct angle
                        SlopeAngle = Vector3.Angle(RayHitDown.normal, -transform.forward);
                        // The zero guard stops a division by zero when the normal points exactly
                        // backward along the unit.
                        if (SlopeAngle != 0)
                        {
                            // Worked values: level ground gives 90 and a factor of 1. A rise ahead
                            // giving 60 yields 1.5, squared to 2.25 in the push. A descent giving
                            // 120 yields 0.75, squared to 0.5625.
                            SlopeFactor = 90 / SlopeAngle;
                        }
                        else
                        {
                            SlopeFactor = 1;
                        }
                    }
                    else if (RayHitDown.transform.tag == "EarthWorks")
                    {
                        // has physics material
                        SlopeAngle = Vector3.Angle(RayHitDown.normal, -transform.forward);
                        if (SlopeAngle != 0)
                        {
                            SlopeFactor = 90 / SlopeAngle;
                        }
                        else
                        {
                            SlopeFactor = 1;
                        }
                    }
                    else
                    {
                        // Any other tagged surface gets a fixed angle of 40 and a neutral factor
                        // of 1.
                        SlopeAngle = 40;
                        SlopeFactor = 1;
                    }
                }
                else // placeholder value, slope factor not used
                {
                    SlopeAngle = 90;
                    SlopeFactor = 1;
                }
            }
            else // placeholder value, slope factor not used
            {
                SlopeAngle = 90;
                SlopeFactor = 1;
            }
            raycastcounter = 0;
        }
        #endregion raycast

        if (!Dead)
        {
            // Clamps height so a unit cannot sink below Y -1.05, even when pushed.
            if (transform.position.y < -1.05f) // exceiption/boundary check
            {
                // not allowed
                transform.position = new Vector3(transform.position.x, -1.05f, transform.position.z);
            }

            // Soldier foot steps, untill some anims complete I will use manual sound
            if (!Musician) // Musicians come with Marching ground sounds
            {
                // Footsteps play while Speed exceeds 0.1 and fade out otherwise.
                if (Speed > 0.1f) // level 0 and 1 rotation has 0.1 treshold, using that
                {
                    if (!InFormation)
                    {
                        if (FootStepsSource.isPlaying)
                        {
                            // Loudness and pitch grow with speed: at Speed 2, pitch is 0.4 + 0.5 =
                            // 0.9 and volume is 0.03 + 0.04 = 0.07.
                            FootStepsSource.pitch = 0.4f + Speed * 0.25f;
                            FootStepsSource.volume = 0.03f + Speed * 0.02f;
                        }
                        else
                        {
                            FootStepsSource.Play();
                        }
                    }
                    else
                    {
                        // In formation the formation's speed sets the sound. Each speed term is
                        // clamped to 0–10, so pitch tops out at 10.4.
                        FootStepsSource.pitch = 0.4f + Mathf.Clamp(FromFormationMotor.Speed * 0.25f, 0f, 10f);
                        FootStepsSource.volume = 0.03f + Mathf.Clamp(FromFormationMotor.Speed * 0.02f, 0f, 10f);

                        if (!FootStepsSource.isPlaying)
                        {
                            FootStepsSource.Play();
                        }
                    }
                }
                else
                {
                    // Volume drops by one step's delta time per step, about 0.02 at the default
                    // step, so 0.07 fades in about three steps and then pauses.
                    if (FootStepsSource.volume > 0.01)
                    {
                        FootStepsSource.volume -= Time.deltaTime;
                    }
                    else
                    {
                        // Stop
                        if (FootStepsSource.isPlaying)
                        {
                            FootStepsSource.Pause();
                        }
                    }
                }
            }

            #region finally, moving

            // Idle motion sets velocity directly instead of adding force. A stop leaves velocity
            // untouched, so the body keeps its last velocity until other forces change it.
            if (Opmode == 0) // patrol mode
            {
                // In Formation, stop movement from individual motors and let formation motor very its speed and rot itself
                if (!InFormation)
                {
                    UpdateOpmode0();
                    if (SpeedCurrent > 0)
                    {
                        // With SpeedCurrent 50, the velocity is 1 unit per second forward. The
                        // subtracted up vector adds a steady 1 unit per second downward, which
                        // keeps the unit on the ground.
                        HumanRigidBody.velocity = (transform.forward * SpeedCurrent * 0.02f) - transform.up;
                    }
                }
            }
            else if (Opmode == 1) // chasing player
            {
                // In Formation, stop movement from individual motors and let formation motor very its speed and rot itself
                if (!InFormation)
                {
                    // The heading refreshes every 30 steps, about 0.6 seconds at the default step,
                    // instead of every step.
                    framecounter++;
                    if (framecounter >= 30)
                    {
                        UpdateOpmode1();
                        framecounter = 0;
                    }

                    // No push within 5 units of the goal, so chasers stop short of the player.
                    if ((RelativePosMagnitudeSqr > 5f * 5f)) // movement deadzone
                    {
                        // movement
                        if (!ReturningToDryLand)
                        {
                            // At dt 0.02, with SlopeFactor 1 and multiplier 1, the push is 320 per
                            // step; on a 2.25 squared uphill factor it is 720.
                            HumanRigidBody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * SlopeFactor * 16000 * SpeedMultiplier);
                        }
                        else
                        {
                            // Wading back uses a cubed slope factor and 17000, so a 1.5 rise gives
                            // 3.375 × 0.02 × 17000 ≈ 1148 per step.
                            HumanRigidBody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * SlopeFactor * SlopeFactor * 17000 * SpeedMultiplier);
                        }
                    }
                    else
                    {
                        // Within 5 units of the dry spot the unit goes idle. ReturningToDryLand
                        // stays set until an idle tick finds it above Y 0, and that tick sends it
                        // back if it is still wet.
                        if (ReturningToDryLand)
                        {
                            Opmode0();
                        }
                    }
                }
            }
            else if (Opmode == 2) // near, aim player
            {
                // Aim mode snaps the facing to the target every step in full 3D, so the body
                // pitches toward targets above or below it.
                if (!Officer)
                {
                    if (FromSoldierAI.TargetMain != null)
                    {
                        // for cavalries, need rifle to do the workl instead of yawning that damn thing 
                        if (FromSoldierAI.TargetMain.tag != "CavalryS" && FromSoldierAI.TargetMain.tag != "CavalryN")
                        {
                            // This local RelativePos hides the field, so the goal offset stored by
                            // the UpdateOpmode methods is left untouched.
                            Vector3 RelativePos = FromSoldierAI.TargetMain.transform.position - transform.position;
                            Quaternion ToRotation = Quaternion.LookRotation(RelativePos);

                            transform.rotation = ToRotation;
                        }
                        else
                        {
                            // Aim at chest lol
                            Vector3 RelativePos = (FromSoldierAI.TargetMain.transform.position + (FromSoldierAI.TargetMain.transform.up * 1.25f)) - transform.position;
                            Quaternion ToRotation = Quaternion.LookRotation(RelativePos);

                            transform.rotation = ToRotation;
                        }
                    }
                }
                else
                {
                    if (FromOfficerAI.TargetMain != null)
                    {
                        if (FromOfficerAI.TargetMain.tag != "CavalryS" && FromOfficerAI.TargetMain.tag != "CavalryN")
                        {
                            Vector3 RelativePos = FromOfficerAI.TargetMain.transform.position - transform.position;
                            Quaternion ToRotation = Quaternion.LookRotation(RelativePos);

                            transform.rotation = ToRotation;
                        }
                        else
                        {
                            // Aim at chest lol
                            Vector3 RelativePos = (FromOfficerAI.TargetMain.transform.position + (FromOfficerAI.TargetMain.transform.up * 1.25f)) - transform.position;
                            Quaternion ToRotation = Quaternion.LookRotation(RelativePos);

                            transform.rotation = ToRotation;
                        }
                    }
                }
            }
            else if (Opmode == 3) // follow player
            {
                if (!InFormation)
                {
                    if (!Officer)
                    {
                        framecounter++;
                        if (framecounter >= 30)
                        {
                            UpdateOpmode3();
                            framecounter = 0;
                        }


                        // A charge has no arrival test: the 20000 push continues until
                        // BayonetCharge is cleared or the mode changes.
                        if (!BayonetCharge)
                        {
                            // Within 6 units of the waypoint the follower drops to idle.
                            if ((RelativePosMagnitudeSqr > 6f * 6f)) // <<<< closeup chase
                            {
                                // movement
                                HumanRigidBody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * SlopeFactor * 16000 * SpeedMultiplier);
                            }
                            else
                            {
                                Opmode0();
                            }
                        }
                        else // safe quick charge to point
                        {
                            HumanRigidBody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * SlopeFactor * 20000 * SpeedMultiplier);
                        }
                    }
                    else
                    {
                        framecounter++;
                        if (framecounter >= 30)
                        {
                            UpdateOpmode3Officer();
                            framecounter = 0;
                        }

                        if ((RelativePosMagnitudeSqr > 6f * 6f)) // <<<< closeup chase
                        {
                            // movement
                            HumanRigidBody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * SlopeFactor * 16000 * SpeedMultiplier);
                        }
                        else
                        {
                            Opmode0();
                        }
                    }
                }
            }
            else if (Opmode == 4) // return to formation
            {

                // I don't want soldiers to stand by and idle while the others are still walking, the disconnect is undeniable
                if (!InFormation)
                {
                    if (!Officer)
                    {
                        framecounter++;
                        if (framecounter >= 30)
                        {
                            UpdateOpmode4();
                            framecounter = 0;
                        }

                        // Within 1.5 units the soldier stops pushing and copies the rotation of
                        // the parent of its CannonCrewPos, which it needs assigned here.
                        if ((RelativePosMagnitudeSqr > 1.5f * 1.5f)) // <<<< closeup chase
                        {
                            // movement
                            HumanRigidBody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * SlopeFactor * 17000 * SpeedMultiplier);
                        }
                        else
                        {
                            // arrived, align rotation with the cannon crew position
                            transform.rotation = FromSoldierAI.CannonCrewPos.transform.parent.rotation; // the rest are crews, just rotate same to the cannon rotation
                        }
                    }
                    else
                    {
                        framecounter++;
                        if (framecounter >= 30)
                        {
                            UpdateOpmode4Officer();
                            framecounter = 0;
                        }

                        // Officers stop pushing within 1.5 units but keep their current rotation.
                        if ((RelativePosMagnitudeSqr > 1.5f * 1.5f)) // <<<< closeup chase
                        {
                            // movement
                            HumanRigidBody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * SlopeFactor * 17000 * SpeedMultiplier);
                        }
                    }
                }
            }
            else if (Opmode == 10) // forced retreat
            {
                // In Formation, stop movement from individual motors and let formation motor very its speed and rot itself
                if (!InFormation)
                {
                    if (!Officer)
                    {
                        framecounter++;
                        if (framecounter >= 30)
                        {
                            UpdateOpmode10();
                            framecounter = 0;
                        }

                        // Panic pushes at 20000 until within 10 units of RetreatPostion and then
                        // stands. Leaving mode 10 only happens in the timer, when Morale recovers.
                        if ((RelativePosMagnitudeSqr > 10f * 10f)) // movement deadzone
                        {
                            // movement
                            HumanRigidBody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * SlopeFactor * 20000 * SpeedMultiplier);
                        }
                    }
                    else
                    {
                        framecounter++;
                        if (framecounter >= 30)
                        {
                            UpdateOpmode10Officer();
                            framecounter = 0;
                        }

                        if ((RelativePosMagnitudeSqr > 10f * 10f)) // movement deadzone
                        {
                            // movement
                            HumanRigidBody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * SlopeFactor * 20000 * SpeedMultiplier);
                        }
                    }
                }
            }
            #endregion movement

            #region animate
            // some rigidbody lag, one FixedUpdate late to animation
            if (!InFormation)
            {
                // Uses half the measured Rigidbody speed as the animation speed.
                HumanAnimator.SetFloat("WalkSpeed", Speed * 0.5f);
            }
            else
            {
                HumanAnimator.SetFloat("WalkSpeed", FromFormationMotor.Speed * 0.5f);
                // Pins the member to its formation slot on X and Z while keeping the height that
                // physics gives it.
                transform.localPosition = new Vector3(0f, transform.localPosition.y, 0f); // in case of acting weird and jumping around the keep the same 
            }
            //main soldier
            if (!Officer)
            {
                // Freeze musket to match watching direction
                if (Aiming)
                {
                    // While aiming, the musket follows the body only when loaded; otherwise the
                    // animation keeps control of it.
                    if (MusketLoaded)
                    {
                        Musket.transform.rotation = transform.rotation;
                    }
                }
                else if (BayonetCharge)
                {
                    Musket.transform.rotation = transform.rotation;
                }
            }
            else
            {
                if (Aiming)
                {
                    if (!Artillerist)
                    {
                        // The pistol copies the body's rotation with one extra degree of yaw.
                        Pistol.transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y + 1f, transform.eulerAngles.z); // little bit up, sync
                    }
                }
            }
            #endregion animate
        }
        else
        {
            // The dead branch only pauses footsteps, so a corpse makes no walking sound.
            if (FootStepsSource.isPlaying)
            {
                FootStepsSource.Pause();
            }
        }
    }
    #endregion engineCodes
}
