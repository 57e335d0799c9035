/*
 * Drives the player body each frame from joystick axes. Update reads h and v, routes the keyboard
 * fire and reload keys to whichever weapon panel is open, tracks water depth and footstep audio,
 * and then either pushes the Rigidbody or turns the aim pitch. FixedUpdate samples the ground
 * below every sixth physics step to set SlopeAngle, which scales the walking force. A one-second
 * coroutine tells TerrainModManager which terrain is underfoot. Position and yaw are copied every
 * frame into static fields that SavePrefs writes, and SitDown, LieDown and StandUp switch posture
 * by changing head height, collider height and kinematic state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CnControls;

/// <summary>
/// Instance is set in Awake and Player in Start, so the posture methods, and any code that reads
/// these statics, need this component to have started first.
/// </summary>
public class PlayerMotor : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; PlayerStats and TrainAI reach the motor through it.
    /// </summary>
    public static PlayerMotor Instance;

    public PlayerStats FromPlayerStats;

    /// <summary>
    /// Assigned in Start from this object; SitDown, LieDown and StandUp read the collider and
    /// Rigidbody through it.
    /// </summary>
    public static GameObject Player;
    public static Vector3 PlayerPos;

    /// <summary>
    /// Refreshed near the top of each Update from this transform; SavePrefs writes PosX, PosY, PosZ
    /// and RotationY.
    /// </summary>
    public static float PosX;
    public static float PosY;
    public static float PosZ;
    public static float RotationY;
       

    /// <summary>
    /// Rigidbody speed in units per second, copied each frame except while swimming, when the last
    /// value before entering the water is kept; it drives footstep pitch and volume and the stuck
    /// check in movement.
    /// </summary>
    public float Speed;

    /// <summary>
    /// Multiplies every walking, swimming and ski force; 1 leaves the base constants unchanged.
    /// </summary>
    public float SpeedMultiplier;

    public Rigidbody PlayerRigidbody;

    /// <summary>
    /// Joystick axes read at the start of each Update; v is negated while aiming on foot unless
    /// InvertedControls is set.
    /// </summary>
    public static float h;
    public static float v;
    /// <summary>
    /// WalkSpeedCurrentSoundNr holds which eighth of the range |v| falls in, 1 to 8, set during
    /// movement frames.
    /// </summary>
    int WalkSpeedSoundnNr;
    int WalkSpeedCurrentSoundNr;


    public GameObject Head;
    /// <summary>
    /// Seated and LyingDown both come with a kinematic Rigidbody; LyingDown also decides whether
    /// StandUp levels the pitch again.
    /// </summary>
    bool Seated;
    bool LyingDown;
    /// <summary>
    /// While true, the axes pitch and yaw the body instead of walking it.
    /// </summary>
    public bool Aiming;
    /// <summary>
    /// When set, movement frames nudge the pitch back toward level by one degree per frame until it
    /// leaves the handled ranges.
    /// </summary>
    public bool AimCorrecting;
    public bool UsingCannon;
    public bool MovingCannon;
    public bool ReloadingMusket;
    public bool ReloadingRevolver;
    public GameObject OrderMarkerCamera;
    public bool Mounted;
    public bool OnSkiis;
    public bool Sailing;
    /// <summary>
    /// Swimming is set when the body drops below y -1.5 and cleared once it rises above -1.499;
    /// WalkingInWater covers heights from there up to 0.
    /// </summary>
    public bool Swimming;
    public bool WalkingInWater;
    public bool InBalloon;
    public bool OnTrain;
    public static bool NearCampFire;
    public static bool InsideTent;
    public GameObject Pistol;
    public GameObject Compass;

    public Rigidbody FrontPos2m5Rigidbody;

    public SphereCollider CommandDetectCol;

    RaycastHit RayHit;
    RaycastHit RayHitDown;
    /// <summary>
    /// Counts physics steps so the ground ray in FixedUpdate runs only on every sixth one.
    /// </summary>
    int raycastcounter;
    RaycastHit RayHitMarkTarget;
    Vector3 terrainNormal;
    Vector3 contactPoint;

    /// <summary>
    /// Angle in degrees between the ground normal and the player's backward direction, 90 on flat
    /// ground or with no ground hit; walking and swimming forces multiply by 90 divided by it.
    /// </summary>
    public float SlopeAngle;
    public float SlopeFactor;

    public static Animator PlayerAnimator;
    public Animator HeadAnimator;

    public bool NearWater;

    public AudioSource MusketAudioSource;
    /// <summary>
    /// Records that the looping swim clip was started, so the clip is set and the splash played
    /// once per entry into the water, and looping is turned off once on leaving.
    /// </summary>
    bool SwimSoundSet;



    /// <summary>
    /// Lowers the head to 0.9, shortens the capsule from the standing 1.8 to 1 and makes the
    /// Rigidbody kinematic so physics no longer moves the body.
    /// </summary>
    public void SitDown()
    {
        Head.transform.localPosition = new Vector3(0, 0.9f, 0);
        Player.GetComponent<CapsuleCollider>().height = 1;
        Player.GetComponent<Rigidbody>().isKinematic = true;
        Seated = true;
    }

    /// <summary>
    /// Same posture change as SitDown plus tipping the body to -90 degrees on X while keeping the
    /// current yaw; LyingDown also blocks the movement branch in Update.
    /// </summary>
    public void LieDown()
    {
        Head.transform.localPosition = new Vector3(0, 0.9f, 0);
        Player.GetComponent<CapsuleCollider>().height = 1;
        Player.GetComponent<Rigidbody>().isKinematic = true;

        Player.transform.rotation = Quaternion.Euler(-90, transform.eulerAngles.y, 0);
        LyingDown = true;
    }

    /// <summary>
    /// Restores head height 1.7 and capsule height 1.8 and re-enables physics; only the lying path
    /// also levels the pitch to 0 and clears LyingDown.
    /// </summary>
    public void StandUp()
    {
        if (!LyingDown)
        {
            Head.transform.localPosition = new Vector3(0, 1.7f, 0);
            Player.GetComponent<CapsuleCollider>().height = 1.8f;
            Player.GetComponent<Rigidbody>().isKinematic = false;
            Seated = false;
        }
        else
        {
            Head.transform.localPosition = new Vector3(0, 1.7f, 0);
            Player.GetComponent<CapsuleCollider>().height = 1.8f;
            Player.GetComponent<Rigidbody>().isKinematic = false;
            Player.transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
            Seated = false;
            LyingDown = false;
        }
    }

    /// <summary>
    /// Static, so it needs no instance, but it writes only what the last Update copied into the
    /// static fields.
    /// </summary>
    public static void SavePrefs()
    {
        PlayerPrefs.SetFloat("PlayerPosX", PosX);
        PlayerPrefs.SetFloat("PlayerPosY", PosY);
        PlayerPrefs.SetFloat("PlayerPosZ", PosZ);
        PlayerPrefs.SetFloat("PlayerRotY", RotationY);

    }

    //Main Timer
    IEnumerator MainTimer()
    {
        // Runs for the life of the component once Start launches it; each pass waits one second
        // before the terrain check.
        while (true)
        {
            yield return new WaitForSeconds(1f);

            RaycastTerrain();
            
        }
    }

    /// <summary>
    /// Casts 2 units down from half a unit above the origin, so it finds ground up to 1.5 units
    /// below the feet; the whole check is skipped while tool 5 is active.
    /// </summary>
    void RaycastTerrain()
    {
        if(PlayerTools.Instance.ActiveTool != 5)
        {
            if (Physics.Raycast(transform.position + transform.up * 0.5f, -transform.up, out RayHit, 2f))
            {
                if (RayHit.transform.tag == "Terrain")
                {
                    // Reassigns TerrainMain only when the hit Terrain differs, so walking onto
                    // another terrain switches it once rather than every second.
                    if (TerrainModManager.Instance.TerrainMain != RayHit.transform.GetComponent<Terrain>())
                    {
                        TerrainModManager.Instance.TerrainMain = RayHit.transform.GetComponent<Terrain>();
                    }


                }
            }
        }
        
    }

    /// <summary>
    /// Casts along the head's view up to 500 units; a hit stores the point as the artillery mark
    /// and activates it, while a miss leaves the previous mark unchanged.
    /// </summary>
    public void RaycastMarkTarget()
    {
        if (Physics.Raycast(Head.transform.position, Head.transform.forward, out RayHitMarkTarget, 500))
        {
            ArtilleryManager.Instance.MarkPos = RayHitMarkTarget.point;
            ArtilleryManager.Instance.MarkPosActive = true;
        }
    }


    /// <summary>
    /// Restores the saved pose before Start when a game is being loaded, reading keys prefixed C or
    /// U by the player's faction; a missing key reads as 0. LoadManager and GameManager instances
    /// must already exist when this runs.
    /// </summary>
    void Awake()
    {
        Instance = this;

        if (LoadManager.Instance.LoadingGame)
        {
            if (!GameManager.Instance.UnionFaction)
            {
                transform.position = new Vector3(PlayerPrefs.GetFloat("CPlayerPosX"), PlayerPrefs.GetFloat("CPlayerPosY"), PlayerPrefs.GetFloat("CPlayerPosZ"));
                // Only yaw is restored; pitch and roll start at 0.
                transform.rotation = Quaternion.Euler(0, PlayerPrefs.GetFloat("CPlayerRotY"), 0);
            }
            else
            {
                transform.position = new Vector3(PlayerPrefs.GetFloat("UPlayerPosX"), PlayerPrefs.GetFloat("UPlayerPosY"), PlayerPrefs.GetFloat("UPlayerPosZ"));
                transform.rotation = Quaternion.Euler(0, PlayerPrefs.GetFloat("UPlayerRotY"), 0);
            }
        }
    }
    void Start()
    {
        // Started by name, so renaming MainTimer stops the terrain checks without a compile error.
        StartCoroutine("MainTimer");

        Player = this.transform.gameObject;

        // Starting at 90 makes the slope factor 90 / SlopeAngle equal to 1 until the first ground
        // ray runs.
        SlopeAngle = 90;

        PlayerAnimator = GetComponent<Animator>();
    }

    void FixedUpdate()
    {


        raycastcounter += 1;
        if (raycastcounter >= 6)
        {

            


            // Casts 1.5 units straight down in world space from the origin.
            if (Physics.Raycast(transform.position, -Vector3.up, out RayHitDown,1.5f))
            {

                // Facing up a slope tilts the normal toward -forward and shrinks the angle: a 30
                // degree rise gives 60, so walking force is 90 / 60 = 1.5 times the flat value,
                // while facing down the same slope gives 120 and 0.75.
                SlopeAngle = Vector3.Angle(RayHitDown.normal, -Player.transform.forward);
            }
            else
            {
                // With no ground within 1.5 units the factor returns to 1.
                SlopeAngle = 90;
            }
            raycastcounter = 0;
        }
    }
    /// <summary>
    /// Input is read first; everything from the PlayerIsDead check down runs only while the player
    /// is alive, covering animation, footstep audio, water state and either movement or aiming.
    /// </summary>
    void Update()
    {

        
        h = CnInputManager.GetAxis("Horizontal");     
        // With InvertedControls the raw vertical axis is used in every mode; otherwise it is
        // negated only when aiming and not mounted.
        if (GameManager.Instance.InvertedControls)
        {
            v = CnInputManager.GetAxis("Vertical");
        }
        else
        {
            if (!Mounted)
            {
                if (Aiming)
                {
                    v = -CnInputManager.GetAxis("Vertical");
                }
                else
                {
                    v = CnInputManager.GetAxis("Vertical");
                }
            }
            else
            {
                v = CnInputManager.GetAxis("Vertical");
            }
        }

        // Space and r mirror the on-screen buttons, and the musket panel wins if both panels are
        // active; space sends separate down and up events so the UI sees both press and release.
        if (GameMainUI.Instance.MusketUI.activeSelf)
        {
            if (Input.GetKeyDown("space"))
                GameMainUI.Instance.FireMusketButtonDownClick();
            if (Input.GetKeyUp("space"))
                GameMainUI.Instance.FireMusketButtonUpClick();

            if (Input.GetKeyDown("r"))
                GameMainUI.Instance.MusketReloadButtonClick();
        }
        else if (GameMainUI.Instance.OfficerUI.activeSelf)
        {
            if (Input.GetKeyDown("space"))
                GameMainUI.Instance.RevolverButtonDown();
            if (Input.GetKeyUp("space"))
                GameMainUI.Instance.RevolverButtonUp();

            if (Input.GetKeyDown("r"))
                GameMainUI.Instance.RevolverReloadButtonClick();
        }


        // These statics hold the pose at the start of this Update, before any force below is
        // applied.
        PlayerPos = gameObject.transform.position;

        PosX = transform.position.x;
        PosY = transform.position.y;
        PosZ = transform.position.z;
        RotationY = transform.eulerAngles.y;


        // While swimming, Speed keeps its last value from before entering the water, and the stop
        // check further down still reads it.
        if (!Swimming)
        {
            Speed = PlayerRigidbody.velocity.magnitude;
        }
        else
        {
        }




        
            if (!FromPlayerStats.PlayerIsDead)
            {
                // The head animator gets the signed forward axis, so backing up sends a negative
                // WalkSpeed; Walk is set true only when it is not already set, but cleared on
                // every idle frame.
                HeadAnimator.SetFloat("WalkSpeed", v);
                if (v != 0)
                {
                    if (!HeadAnimator.GetBool("Walk"))
                    {
                        HeadAnimator.SetBool("Walk", true);
                    }
                }
                else
                {
                    HeadAnimator.SetBool("Walk", false);
                }

                if (!Swimming)
                {
                    // Pitch rises with speed: at 4 units per second it is 0.4 + 4 × 0.25 = 1.4.
                    SoundManager.Instance.FootStepsSource.pitch = 0.4f + Speed * 0.25f;
                }
                else
                {
                    // Swimming ties pitch to stroke input instead, held between 0.5 and 1.
                    SoundManager.Instance.FootStepsSource.pitch = Mathf.Clamp(Mathf.Abs(v), 0.5f, 1);
                }
                // On foot and out of the water the volume follows speed, e.g. 0.03 + 4 × 0.015 =
                // 0.09; leaving the water first turns off the swim loop.
                if (!Swimming && !Mounted)
                {
                    if (SwimSoundSet)
                    {
                        SoundManager.Instance.FootStepsSource.loop = false;
                        SwimSoundSet = false;
                    }
                    SoundManager.Instance.FootStepsSource.volume = 0.03f + Speed * 0.015f;
                }
                else
                {
                    // Mounted players get no volume change here; entering the water on foot swaps
                    // in the looping swim clip once, plays a splash, and sets volume to half the
                    // stroke input.
                    if (!Mounted)
                    {
                        if (!SwimSoundSet)
                        {
                            SoundManager.Instance.FootStepsSource.clip = SoundClips.Instance.Swim;
                            SoundManager.Instance.FootStepsSource.Play();
                            SoundManager.Instance.FootStepsSource.loop = true;
                            SoundSources2D.Instance.PlaySound(SoundClips.Instance.Splash, 0.8f, 0.9f);
                            SwimSoundSet = true;
                        }
                        SoundManager.Instance.FootStepsSource.volume = (Mathf.Abs(v) * 0.5f);
                    }
                }
                // Nearly stopped with h below 0.1 fades the source by one unit of volume per
                // second and pauses it below 0.01, except while swimming so the loop keeps
                // running; turning in place with h of 0.1 or more plays steps at pitch h.
                if (Speed < 0.1)
                {
                    if (h < 0.1)
                    {
                        if (SoundManager.Instance.FootStepsSource.isPlaying)
                        {
                            SoundManager.Instance.FootStepsSource.volume = SoundManager.Instance.FootStepsSource.volume -= Time.deltaTime;
                            if (SoundManager.Instance.FootStepsSource.volume < 0.01 && !Swimming)
                            {
                                SoundManager.Instance.FootStepsSource.Pause();
                            }
                        }
                    }
                    else
                    {
                        SoundManager.Instance.FootStepsSource.pitch = h;
                        if (!SoundManager.Instance.FootStepsSource.isPlaying)
                        {
                            SoundManager.Instance.FootStepsSource.Play();
                        }
                    }
                }
                else
                {
                    // Real movement restarts a paused or stopped source on its current clip.
                    if (!SoundManager.Instance.FootStepsSource.isPlaying)
                    {
                        SoundManager.Instance.FootStepsSource.Play();
                    }
                }


            // Water handling is skipped while mounted, so Swimming and WalkingInWater keep their
            // last values on horseback.
            if (!Mounted)
            {
                if (transform.position.y < -1.5f)
                {
                    if (!FromPlayerStats.PlayerIsDead)
                    {
                        Swimming = true;
                        WalkingInWater = false;
                        // Holding the body at exactly -1.5 keeps a swimmer at that height.
                        transform.position = new Vector3(transform.position.x, -1.5f, transform.position.z);
                    }
                }
                else
                {
                    if (Swimming)
                    {
                        // The -1.499 threshold leaves a margin above the clamp: a body held at
                        // -1.5 is not below -1.5, so it reaches this branch, but it is not above
                        // -1.499 either, so Swimming stays set until the body really rises.
                        if (transform.position.y > -1.499f)
                        {
                            Swimming = false;
                            if (!WalkingInWater)
                            {
                                WalkingInWater = true;
                                SoundManager.Instance.FootStepsSource.clip = SoundClips.Instance.FootStepsWater;
                            }
                        }
                    }
                    // Any height below 0 counts as wading and switches to the water footstep clip
                    // once; at 0 or above, the grass clip is restored once.
                    if (transform.position.y < 0)
                    {
                        if (!WalkingInWater)
                        {
                            WalkingInWater = true;
                            SoundManager.Instance.FootStepsSource.clip = SoundClips.Instance.FootStepsWater;
                        }
                    }
                    else
                    {
                        if (WalkingInWater)
                        {
                            WalkingInWater = false;
                            SoundManager.Instance.FootStepsSource.clip = SoundClips.Instance.FootStepsGrassMarchLowMix;
                        }
                    }
                }
            }


            // Walking needs the player on foot, not lying down and not aiming, with at least one
            // axis off zero; the else branch handles aim pitch.
            if (!Mounted && !LyingDown && !Aiming)
            {
                if (h != 0 || v != 0)
                {
                    if (!Sailing && !UsingCannon)
                    {
                        // Yaw turns at 100 degrees per second per unit of h, e.g. h 0.5 gives 50
                        // degrees per second; sailing and cannon use leave the heading alone.
                        transform.eulerAngles =
                            new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + h * Time.deltaTime * 100, transform.eulerAngles.z);
                    }
                    // Buckets |v| in eighths: 0.3 is above 0.25 and at most 0.375, giving 3; a
                    // value above 1 leaves the previous number.
                    if (Mathf.Abs(v) <= 0.125f)
                    {
                        WalkSpeedCurrentSoundNr = 1;
                    }
                    else
                    {
                        if (Mathf.Abs(v) <= 0.25f)
                        {
                            WalkSpeedCurrentSoundNr = 2;
                        }
                        else
                        {
                            if (Mathf.Abs(v) <= 0.375f)
                            {
                                WalkSpeedCurrentSoundNr = 3;
                            }
                            else
                            {
                                if (Mathf.Abs(v) <= 0.5f)
                                {
                                    WalkSpeedCurrentSoundNr = 4;
                                }
                                else
                                {
                                    if (Mathf.Abs(v) <= 0.625f)
                                    {
                                        WalkSpeedCurrentSoundNr = 5;
                                    }
                                    else
                                    {
                                        if (Mathf.Abs(v) <= 0.75f)
                                        {
                                            WalkSpeedCurrentSoundNr = 6;
                                        }
                                        else
                                        {
                                            if (Mathf.Abs(v) <= 0.875f)
                                            {
                                                WalkSpeedCurrentSoundNr = 7;
                                            }
                                            else
                                            {
                                                if (Mathf.Abs(v) <= 1)
                                                {
                                                    WalkSpeedCurrentSoundNr = 8;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    
                    // Moves the pitch one degree per frame toward level while turning at 75
                    // degrees per second per unit of h; pitches above 1 and below 100 count down,
                    // pitches above 260 and below 359 count up toward 360, and anything else ends
                    // the correction. It runs only on frames with stick input, since it sits
                    // inside the axis check.
                    if (AimCorrecting)
                    {
                        if (transform.eulerAngles.x < 100)
                        {
                            if (transform.eulerAngles.x > 1)
                            {
                                transform.eulerAngles =
                            new Vector3(transform.eulerAngles.x - 1, transform.eulerAngles.y + h * Time.deltaTime * 75, transform.eulerAngles.z);
                            }
                            else
                            {
                                AimCorrecting = false;
                            }
                        }
                        else
                        {
                            if (transform.eulerAngles.x < 359)
                            {
                                if (transform.eulerAngles.x > 260)
                                {
                                    transform.eulerAngles =
                                new Vector3(transform.eulerAngles.x + 1, transform.eulerAngles.y + h * Time.deltaTime * 75, transform.eulerAngles.z);
                                }
                                else
                                {
                                    AimCorrecting = false;
                                }
                            }
                            else
                            {
                                AimCorrecting = false;
                            }
                        }
                    }
                    // No force is applied while seated, in a balloon or sailing.
                    if (!Seated && !InBalloon && !Sailing)
                    {
                        if (!OnSkiis)
                        {
                            if (!Swimming)
                            {
                                if (v > 0)
                                {
                                    if (!MovingCannon)
                                    {

                                        if (!ReloadingMusket)
                                        {
                                            // Base forward push: v 1 over a 0.02 s frame on flat
                                            // ground gives 1 × 0.02 × 1 × 28125 = 562.5, times
                                            // SpeedMultiplier.
                                            PlayerRigidbody.AddForce(transform.forward * v * Time.deltaTime * (90 / SlopeAngle) * 28125 * SpeedMultiplier);



                                            // Pushing almost fully forward while the body is not
                                            // moving adds a random upward push of 10000 to 12500;
                                            // scaling by deltaTime / fixedDeltaTime, capped at 1,
                                            // shrinks it on frames shorter than a physics step,
                                            // e.g. 0.01 / 0.02 halves it.
                                            if (v > 0.85f && Speed < 0.01f)
                                            {
                                                PlayerRigidbody.AddForce(transform.up * Random.Range(10000f, 12500f) * Mathf.Min(1f, Time.deltaTime / Time.fixedDeltaTime));
                                            }
                                        }
                                        else
                                        {
                                            // Reloading a musket lowers the constant to 24000, the
                                            // same as walking backward.
                                            PlayerRigidbody.AddForce(transform.forward * v * Time.deltaTime * (90 / SlopeAngle) * 24000 * SpeedMultiplier);
                                        }



                                    }
                                    else
                                    {
                                        // Moving a cannon uses 18750, two thirds of the normal
                                        // forward constant.
                                        PlayerRigidbody.AddForce(transform.forward * v * Time.deltaTime * (90 / SlopeAngle) * 18750 * SpeedMultiplier);
                                    }
                                }
                                else
                                {

                                    // Here v is 0 or negative, so the force points backward, or is
                                    // zero when only turning.
                                    PlayerRigidbody.AddForce(transform.forward * v * Time.deltaTime * (90 / SlopeAngle) * 24000 * SpeedMultiplier);
                                }
                            }
                            else
                            {
                                // Swimming force skips the cannon and reload checks;
                                // ArmyBranchType 4 swims forward 1.25 times harder, and swimming
                                // backward is not scaled by slope.
                                if (v > 0)
                                {
                                    if (GameManager.Instance.ArmyBranchType != 4)
                                    {
                                        PlayerRigidbody.AddForce(transform.forward * v * Time.deltaTime * 10000 * (90 / SlopeAngle) * SpeedMultiplier);
                                    }
                                    else
                                    {
                                        PlayerRigidbody.AddForce(transform.forward * v * Time.deltaTime * 10000 * (90 / SlopeAngle) * SpeedMultiplier * 1.25f);
                                    }
                                }
                                else
                                {
                                    PlayerRigidbody.AddForce(transform.forward * v * Time.deltaTime * 8000 * SpeedMultiplier);
                                }
                            }
                        }
                        else
                        {
                            if (v > 0)
                            {
                                // Skis map v from -1..1 onto 0..1 with 0.5 v + 0.5, so even a pure
                                // turn with v 0 pushes forward at half strength; the slope factor
                                // is inverted here, SlopeAngle × 2 / 90, giving 2 on flat ground
                                // and about 2.67 at 120.
                                PlayerRigidbody.AddForce(transform.forward * (0.5f * v + 0.5f) * Time.deltaTime * (SlopeAngle * 2 / 90) * 10500 * SpeedMultiplier);
                            }
                            else
                            {
                                // Any v at or below 0 uses half the constant, and v -1 gives zero,
                                // so pulling back on skis only weakens the forward push and never
                                // reverses it.
                                PlayerRigidbody.AddForce(transform.forward * (0.5f * v + 0.5f) * Time.deltaTime * (SlopeAngle * 2 / 90) * 5250 * SpeedMultiplier);
                            }
                        }
                    }


                }
            }
            else
            {
                // Aiming on foot moves pitch 2.5 × SensitivityAim degrees per second per unit of v
                // and yaw 1.9 × SensitivityAim per unit of h, e.g. sensitivity 10 gives 25 and 19.
                if (!Mounted)
                {
                    if (Aiming)
                    {
                        // Pitch moves freely within 45 degrees of level, that is below 45 or above
                        // 315 in the 0 to 360 range of eulerAngles.
                        if (transform.eulerAngles.x < 45 || transform.eulerAngles.x > 315)
                        {
                            transform.eulerAngles =
                                    new Vector3(transform.eulerAngles.x + v * GameManager.Instance.SensitivityAim * 0.1f * Time.deltaTime * 25, transform.eulerAngles.y + h * GameManager.Instance.SensitivityAim * 0.1f * Time.deltaTime * 19, transform.eulerAngles.z);
                        }
                        else
                        {
                            // Past the limit on this side, only positive v is applied, which
                            // raises x back toward the free range.
                            if (transform.eulerAngles.x <= 315 && transform.eulerAngles.x > 180)
                            {
                                if (v > 0)
                                {
                                    transform.eulerAngles =
                                        new Vector3(transform.eulerAngles.x + v * GameManager.Instance.SensitivityAim * 0.1f * Time.deltaTime * 25, transform.eulerAngles.y + h * GameManager.Instance.SensitivityAim * 0.1f * Time.deltaTime * 19, transform.eulerAngles.z);
                                }
                            }
                            else
                            {
                                // Past 45 on the other side, only negative v is applied, which
                                // lowers x back into the free range.
                                if (transform.eulerAngles.x >= 45 && transform.eulerAngles.x <= 180)
                                {
                                    if (v < 0)
                                    {
                                        transform.eulerAngles =
                                        new Vector3(transform.eulerAngles.x + v * GameManager.Instance.SensitivityAim * 0.1f * Time.deltaTime * 25, transform.eulerAngles.y + h * GameManager.Instance.SensitivityAim * 0.1f * Time.deltaTime * 19, transform.eulerAngles.z);
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }
    }
}
