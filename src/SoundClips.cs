/*
 * Holds the game's audio clips as inspector-assigned fields and lists, reachable through the
 * static Instance set in Awake. It plays nothing itself. It gives callers one place to look clips
 * up, for example to pass to SoundSources2D.PlaySound or PlayBugleSound.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundClips : MonoBehaviour
{
    public static SoundClips Instance;

    /// <summary>
    /// Each field is a plain reference set in the inspector; one left unassigned stays null and
    /// nothing here checks for it. Unity stores these assignments by field name, so renaming a
    /// field loses its assigned clip.
    /// </summary>
    public AudioClip MusketSpringfieldFire;
    public AudioClip MusketReload;
    public AudioClip CannonFire;
    public AudioClip CannonShellExplosion;
    public AudioClip CannonShellIncoming;
    public AudioClip SaberDraw;
    public AudioClip SaberSheath;
    public AudioClip SaberSwing;
    public AudioClip SaberSwingAlt;
    public AudioClip SaberFleshHit;
    public AudioClip SaberFleshHitAlt;
    /// <summary>
    /// From here down to RedHairedBoy_Irish the fields hold music tracks and drums, each a separate
    /// inspector slot.
    /// </summary>
    public AudioClip DrumsMarch;
    public AudioClip Dixie_Underlicker;
    public AudioClip ArkansasTraveller_Underlicker;
    public AudioClip CrippleCreek_Underlicker;
    public AudioClip CumberlandGap;
    public AudioClip WhiskeyBeforeBreakfast;
    public AudioClip FallsOfRichmond;
    public AudioClip CrippleCreekAlt;
    public AudioClip ClinchMountainBackstep;
    public AudioClip BrotherGreen;
    public AudioClip ShenandoahBreakdown;
    public AudioClip RoseOfAlbamy;
    public AudioClip HardTimesComeAgainNoMore;
    public AudioClip AbesRetreatEnding;
    public AudioClip OhSusannah;
    public AudioClip WaitingForTheFederals;
    public AudioClip RebelRaid;
    public AudioClip BattleHymnOfTheRepublic;
    public AudioClip BattleCryForFreedom;
    public AudioClip YankeeDoddleAlt;
    public AudioClip MarchingThroughGeorgia_GourdBanjo;
    public AudioClip MarchingTrhoughGeorgia;
    public AudioClip CampTownRaces;
    public AudioClip EighthOfJanuary;
    public AudioClip DrummonCaste_Irish;
    public AudioClip RedHairedBoy_Irish;
    /// <summary>
    /// Single spoken lines follow, each its own field, so adding a line means adding a field and
    /// assigning it.
    /// </summary>
    public AudioClip YesSir;
    public AudioClip NoProblem;
    public AudioClip Ok;
    public AudioClip Go;
    public AudioClip GoAlt;
    public AudioClip LetsGo;
    public AudioClip WhatNow;
    public AudioClip HeyFollowMe;
    public AudioClip FollowMe;
    public AudioClip ThisWayFollowMe;
    public AudioClip ShootHim;
    public AudioClip WatchMyBack;
    public AudioClip CoverMe;
    public AudioClip LookOut;
    public AudioClip WatchOut;
    public AudioClip Reloading;
    public AudioClip CoverMeImReloading;
    public AudioClip WatchOurFlanks;
    public AudioClip GetDown;
    public AudioClip LookOutBehindYou;
    public AudioClip GoGoGo;
    public AudioClip GoGoGoAlt;
    public AudioClip TargetDestroyed;
    public AudioClip Die;
    public AudioClip TheyAreEveryWhere;
    public AudioClip Fire;
    public AudioClip ForVicksburg;
    public AudioClip DieAlt;
    public AudioClip WhatAreYouGuysFiringAt;
    public AudioClip KeepGoing;
    public AudioClip ShootAtHimUnion;
    public AudioClip RebelYell1;
    public AudioClip RebelYell2;
    public AudioClip RebelYell3;
    public AudioClip ChargeThemBoysChargeThem;
    public AudioClip DeepScream1;
    public AudioClip DeepScream2;
    public AudioClip CommenceFiring;
    public AudioClip VoiceLoad;
    public AudioClip VoiceReady;
    /// <summary>
    /// Bugle calls; SoundSources2D.PlayBugleSound plays such a clip on its own source and cuts off
    /// any call still sounding.
    /// </summary>
    public AudioClip BugleAttention;
    public AudioClip BugleChargeShort;
    public AudioClip BugleForward;
    public AudioClip BugleForwardDouble;
    public AudioClip BugleHalt;
    public AudioClip BugleInRetreat;
    public AudioClip BugleRetreat;
    public AudioClip BugleTheRun;
    public AudioClip BugleCommenceFiring;
    public AudioClip BugleCeaseFiring;
    public AudioClip BugleFixBayonets;
    public AudioClip BugleUnFixBayonets;
    public AudioClip BugleQuickTime;
    public AudioClip BugleDoubleQuickTime;
    public AudioClip BugleRallyByPlatoon;
    public AudioClip BugleAsSkirmishes;
    public AudioClip BugleTheRecall;
    public AudioClip BugleByTheLeftFlank;
    public AudioClip BugleByTheRightFlank;
    public AudioClip BugleByLeftWheel;
    public AudioClip BugleByRightWheel;
    /// <summary>
    /// Ambient, footstep, water, ship and train effects.
    /// </summary>
    public AudioClip FootStepsGrassMarchLowMix;
    public AudioClip FootStepsWater;
    public AudioClip SummerInsects;
    public AudioClip AnkerDown;
    public AudioClip TorpedoMineDrop;
    public AudioClip TowBarge;
    public AudioClip ShipSinking;
    public AudioClip Swim;
    public AudioClip Splash;
    public AudioClip HornLong;
    public AudioClip HornShortSingle;
    public AudioClip HornShortDouble;
    public AudioClip ShipsBell;
    public AudioClip ShipsBellDouble;
    public AudioClip TrainCollision;

    /// <summary>
    /// Pools of clips kept as lists; the initializers give empty lists that serialized inspector
    /// data replaces on load, and an empty pool has no clip to pick from.
    /// </summary>
    public List<AudioClip> IdleVoices = new List<AudioClip>();
    public List<AudioClip> IdleRareVoices = new List<AudioClip>();
    public List<AudioClip> FollowVoices = new List<AudioClip>();
    public List<AudioClip> FollowStandingVoices = new List<AudioClip>();
    public List<AudioClip> Opmode3Voices = new List<AudioClip>();
    public List<AudioClip> Opmode3VoicesUnion = new List<AudioClip>();
    public List<AudioClip> HospitalSounds = new List<AudioClip>();
    public List<AudioClip> WoundedAndDeathVoices = new List<AudioClip>();
    public List<AudioClip> DeathScreamVoices = new List<AudioClip>();
    public List<AudioClip> PlayerWoundedSounds = new List<AudioClip>();
    public List<AudioClip> PlayerDeathSounds = new List<AudioClip>();

    /// <summary>
    /// Awake runs before any Start, so Start code can read Instance; with two SoundClips in a scene
    /// the last to wake is kept.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }
}
