/*
 * Runs one soldier's decision loop on top of its SoldierMotor. A coroutine wakes every six or
 * seven seconds, adjusts detection for night, and switches the soldier off when it is in the
 * active sector and far from the player. It then picks a strategic waypoint or cannon post, and
 * finally analyses Targets, fires at a training dummy or drops out of firing mode. Target analysis
 * picks the nearest live enemy in range, checks line of sight by raycast and hands over to
 * AttackTarget, which chooses musket, bayonet charge or hand grenade from squared distance bands.
 * Firing, reloading, hand swaps, smoke and charges run as timed Invoke chains that flip flags on
 * the motor, while FixedUpdate pulses the SoldierDetect object on for one physics step at a
 * staggered interval.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Most decisions here take effect only by writing fields of the sibling SoldierMotor (Opmode,
/// Aiming, MusketLoaded, BayonetCharge, Morale) and its animator.
/// </summary>
public class SoldierAI : MonoBehaviour
{

    /// <summary>
    /// Enemies seen by this soldier; TargetAnalysis prunes dead, null and out-of-range entries at
    /// the end of each pass, so between passes it can hold stale objects.
    /// </summary>
    public List<GameObject> Targets = new List<GameObject>();
    /// <summary>
    /// Scratch list for TargetAnalysis, cleared at the start of each pass and applied only after
    /// the scan loop, because removing from Targets inside its own index loop would skip elements.
    /// </summary>
    public List<GameObject> TargetsToRemove = new List<GameObject>();
    /// <summary>
    /// Training targets; only the first entry is used, and only when Targets is empty.
    /// RemoveTargetDummyTarget empties the whole list four seconds after an attack starts.
    /// </summary>
    public List<GameObject> TargetDummies = new List<GameObject>();
    public SoldierMotor FromSoldierMotor;
    public SoldierCTRL FromSoldierCTRL;
    public bool Union;
    public bool CommandedByPlayer;
    /// <summary>
    /// Physics-step counter for the detection pulse; Start seeds it with a random value so soldiers
    /// spawned together do not all pulse on the same step.
    /// </summary>
    int FixedFrameCount;
    public GameObject SoldierDetect;
    public SphereCollider SoldierDetectCol;
    public GameObject MusicianDetect;
    /// <summary>
    /// Distances to the player beyond which DisableByPlayerRange switches the soldier off:
    /// DisableRange when its LOD1 mesh is off screen, DisableRangeVisible when it is on screen.
    /// </summary>
    public float DisableRange;
    public float DisableRangeVisible;
    /// <summary>
    /// Destination written by the objective, retreat, cannon-crew and bayonet-charge logic.
    /// </summary>
    public Vector3 Waypoint;
    /// <summary>
    /// Rolled in Start; a defender never takes part in StrategicObjectiveCheck's advance on the
    /// primary objective.
    /// </summary>
    public bool Defender;
    /// <summary>
    /// Current enemy; cleared by StopAttack and when it leaves range or is pruned.
    /// </summary>
    public GameObject TargetMain;
    /// <summary>
    /// Plain, unsquared engagement radius rolled in Start; it is squared before being compared with
    /// squared distances.
    /// </summary>
    public float MaxTargetDistance;
    float distance;
    public float DistanceToObjectiveSqr;
    /// <summary>
    /// Squared distance to the nearest target found in the current pass; TargetAnalysis resets it
    /// to 1000 squared, so the 1000 here only holds before the first pass.
    /// </summary>
    public float TargetDistance = 1000f;
    Vector3 targetvector;
    /// <summary>
    /// Seconds between MainTimer ticks: 6 with a musician near, otherwise 7.
    /// </summary>
    float MusketReloadTime = 6f;
    int MusketReloadTimer;
    public GameObject MusketProjectilePrefab;
    GameObject MusketProjectile;
    public GameObject RammerTool;
    public GameObject HandGrenadeRains;
    public GameObject HandGrenadeKetchum;
    GameObject HandGrenade;
    /// <summary>
    /// Grenades left; ThrowHandgrenade decrements it, and below 1 AttackTarget never enters the
    /// grenade band.
    /// </summary>
    public int Grenades;
    public int Faction;
    public bool StrongholdNear;
    public GameObject Stronghold;
    /// <summary>
    /// Refreshed by MainTimer on every tick while Opmode is not 3, so it holds where the soldier
    /// stood before it began marching or charging; used as the retreat waypoint.
    /// </summary>
    public Vector3 RetreatPostion;
    public bool MusicianNear;
    RaycastHit RaycastTargetHit;
    /// <summary>
    /// Result of the latest raycast; it keeps its earlier value when the ray hits nothing within
    /// 200 units.
    /// </summary>
    bool LineOfSight;
    /// <summary>
    /// Radii in world units rolled anew on every AttackTarget call; BayonetRange starts at 0.
    /// </summary>
    float GrenadeRange;
    float BayonetRange;
    public GameObject CannonCrewPos;
    public GameObject DisplayText;
    public GameObject DisplayStateText;
    /// <summary>
    /// Physics steps between detection pulses; Start raises it to 300 for artillerists.
    /// </summary>
    int FramesBeforeTargetDetect = 180;

    /// <summary>
    /// Endless tick that ends only through StopAllCoroutines in OnEnable or
    /// DisableSoldierImplement. The reload time is updated after each wait, so a musician's arrival
    /// shortens the following interval, not the current one.
    /// </summary>
    IEnumerator MainTimer()
    {

        while (true)
        {

            yield return new WaitForSeconds(MusketReloadTime);

            if (MusicianNear)
            {
                MusketReloadTime = 6f;
            }
            else
            {
                MusketReloadTime = 7f;
            }


            DayNightChange();



            // Can switch the whole component off through DisableSoldierImplement.
            DisableByPlayerRange();

            // Soldiers in a formation skip both objective and cannon logic.
            if (!FromSoldierMotor.InFormation)
            {
                if (!FromSoldierMotor.Artillerist)
                {
                    StrategicObjectiveCheck();
                }
                else
                {
                    ArtilleristOperate();
                }
            }

            // Opmode 3 is set both when marching to an objective and when charging, so the retreat
            // point freezes at the last position held before either.
            if (FromSoldierMotor.Opmode != 3)
            {
                RetreatPostion = transform.position;
            }

            // ArtilleristOperate sets Opmode 4, so cannon crews never reach target analysis; dead
            // soldiers are skipped too. Musicians skip attacks but, with no targets or dummies,
            // still reach StopAttack.
            if (FromSoldierMotor.Opmode != 4 && !FromSoldierMotor.Dead)
            {
                if (Targets.Count >= 1)
                {
                    if (!FromSoldierMotor.Musician)
                    {
                        TargetAnalysis();
                    }
                }
                else if (TargetDummies.Count >= 1)
                {
                    if (!FromSoldierMotor.Musician)
                    {
                        TargetDummyAttack();
                    }
                }
                else
                {
                    StopAttack();
                }
            }
        }
        
    }

    /// <summary>
    /// Target of the staggered Invoke from Start. It does not start the loop when the controller is
    /// missing or already marked Disabled, or when this component is inactive, which keeps a
    /// switched-off soldier from resuming its tick.
    /// </summary>
    private void StartMainTimer()
    {
        if (FromSoldierCTRL != null)
        {
            if (!FromSoldierCTRL.Disabled && this.isActiveAndEnabled)
            {
                StartCoroutine("MainTimer");
            }
        }
    }

    void DisableByPlayerRange()
    {
        // Only acts in the active sector and while not yet disabled, so the shutdown below runs
        // once.
        if (FromSoldierMotor.Sector == WarManager.Instance.ActiveSector && !FromSoldierCTRL.Disabled)
        {
            // The LOD1 renderer's visibility picks the threshold; distances here are plain
            // magnitudes, not squared.
            if (!FromSoldierMotor.SoldierLOD1MeshRend.isVisible)
            {
                float distanceToPlayer = (this.transform.position - PlayerMotor.Instance.transform.position).magnitude;
                if (distanceToPlayer > DisableRange)
                {
                    DisableSoldierImplement();
                }
            }
            else
            {
                float distanceToPlayer = (this.transform.position - PlayerMotor.Instance.transform.position).magnitude;
                if (distanceToPlayer > DisableRangeVisible)
                {
                    DisableSoldierImplement();
                }
            }
        }
    }

    /// <summary>
    /// Stops all coroutines here and on the motor, flags the controller Disabled and starts the
    /// controller's own MainTimer coroutine. It then turns off physics, animation, collision,
    /// detection, audio and visuals. Cancelling StartMainTimer keeps a pending start from reviving
    /// the loop; re-enabling the component goes through OnEnable, which calls Start again.
    /// </summary>
    private void DisableSoldierImplement()
    {
        StopAllCoroutines();
        FromSoldierMotor.StopAllCoroutines();
        FromSoldierCTRL.Disabled = true;
        FromSoldierCTRL.StartCoroutine("MainTimer");
        this.FromSoldierMotor.enabled = false;
        this.FromSoldierMotor.HumanAnimator.enabled = false;
        this.FromSoldierMotor.HumanRigidBody.useGravity = false;
        this.FromSoldierMotor.HumanRigidBody.Sleep();
        this.GetComponent<CapsuleCollider>().enabled = false;
        // Musicians own MusicianDetect instead of SoldierDetect.
        if (!FromSoldierMotor.Musician)
        {
            SoldierDetect.SetActive(false);
        }
        else
        {
            MusicianDetect.SetActive(false);
        }
        this.FromSoldierMotor.MainAudioSource.enabled = false;
        this.FromSoldierMotor.MusketAudioSource.enabled = false;
        this.FromSoldierMotor.FootStepsSource.enabled = false;
        this.FromSoldierMotor.Armature.SetActive(false);
        this.FromSoldierMotor.SoldierMesh.SetActive(false);
        CancelInvoke("StartMainTimer");
        this.enabled = false;
    }

    /// <summary>
    /// Halves or doubles the detector sphere on a day/night change; NightDetection records the
    /// current state, so each scaling happens once per transition. Example: radius 45 and centre z
    /// 25 (far edge 70) become 22.5 and 12.5 (far edge 35) at night and are restored at dawn. The
    /// centre's x and y are reset to 0 each time.
    /// </summary>
    void DayNightChange()
    {
        if (!FromSoldierMotor.Artillerist && !FromSoldierMotor.Musician)
        {
            if (DayNightCycle.Instance.Night == true)
            {
                if (FromSoldierMotor.NightDetection == false)
                {
                    FromSoldierMotor.NightDetection = true;
                    this.SoldierDetectCol.radius = this.SoldierDetectCol.radius * 0.5f;
                    this.SoldierDetectCol.center = new Vector3(0, 0, this.SoldierDetectCol.center.z * 0.5f);
                }
            }
            else
            {
                if (FromSoldierMotor.NightDetection == true)
                {
                    FromSoldierMotor.NightDetection = false;
                    this.SoldierDetectCol.radius = this.SoldierDetectCol.radius * 2;
                    this.SoldierDetectCol.center = new Vector3(0, 0, this.SoldierDetectCol.center.z * 2f);
                }
            }
        }
    }

    /// <summary>
    /// Sends an idle attacker toward its faction's primary objective. It needs Opmode 0, no
    /// targets, the active sector and an objective within 1000 units (1000 squared is 1,000,000),
    /// with the same Louisiana flag as the soldier; faction 1 also requires that the motor is not
    /// Defending.
    /// </summary>
    void StrategicObjectiveCheck()
    {
        if (!Defender)
        {
            if (FromSoldierMotor.Opmode == 0)
            {
                if (Faction == 1)
                {
                    if (Targets.Count <= 0)
                    {
                        if (!FromSoldierMotor.Defending)
                        {
                            if (FromSoldierMotor.Sector == WarManager.Instance.ActiveSector)
                            {
                                if (ConfederacyStrategyManager.Instance.ObjectivePrimary != null)
                                {
                                    if ((ConfederacyStrategyManager.Instance.ObjectivePrimary.transform.position - transform.position).sqrMagnitude <= 1000000)
                                    {
                                        if ((!ConfederacyStrategyManager.Instance.ObjectivePrimary.GetComponent<StrongpointControl>().LocatedInLouisiana && !FromSoldierMotor.InLouisiana) || (ConfederacyStrategyManager.Instance.ObjectivePrimary.GetComponent<StrongpointControl>().LocatedInLouisiana && FromSoldierMotor.InLouisiana))
                                        {
                                            // Int Random.Range gives a whole-number offset from
                                            // -20 to 19 on x and z, spreading soldiers around the
                                            // objective.
                                            Waypoint = ConfederacyStrategyManager.Instance.ObjectivePrimary.transform.position + new Vector3(Random.Range(-20, 20), 0, Random.Range(-20, 20));
                                            // Horizontal distance only, since the waypoint's
                                            // height is replaced with the soldier's. Above 10000,
                                            // i.e. more than 100 units away, the soldier switches
                                            // to Opmode 3 and stops aiming; closer than that, the
                                            // waypoint changes but the mode does not.
                                            DistanceToObjectiveSqr = (new Vector3(Waypoint.x, transform.position.y, Waypoint.z) - transform.position).sqrMagnitude;
                                            if (DistanceToObjectiveSqr > 10000)
                                            {
                                                FromSoldierMotor.Opmode3();
                                                FromSoldierMotor.HumanAnimator.SetBool("AimCrouching", false);
                                                FromSoldierMotor.HumanAnimator.SetBool("Aim", false);
                                                FromSoldierMotor.Aiming = false;
                                            }
                                        }
                                    }
                                }
                                else if (ConfederacyStrategyManager.Instance.InRetreat)
                                {
                                    // Without an objective and with the faction in retreat, the
                                    // soldier heads back to the last position recorded outside
                                    // Opmode 3.
                                    Waypoint = RetreatPostion;
                                }
                            }
                        }
                    }
                }
                else if (Faction == 2)
                {
                    // Same sequence for faction 2 using UnionStrategyManager, without the
                    // Defending check.
                    if (Targets.Count <= 0)
                    {
                        if (FromSoldierMotor.Sector == WarManager.Instance.ActiveSector)
                        {
                            if (UnionStrategyManager.Instance.ObjectivePrimary != null)
                            {
                                if ((UnionStrategyManager.Instance.ObjectivePrimary.transform.position - transform.position).sqrMagnitude <= 1000000)
                                {
                                    if ((!UnionStrategyManager.Instance.ObjectivePrimary.GetComponent<StrongpointControl>().LocatedInLouisiana && !FromSoldierMotor.InLouisiana) || (UnionStrategyManager.Instance.ObjectivePrimary.GetComponent<StrongpointControl>().LocatedInLouisiana && FromSoldierMotor.InLouisiana))
                                    {
                                        Waypoint = UnionStrategyManager.Instance.ObjectivePrimary.transform.position + new Vector3(Random.Range(-20, 20), 0, Random.Range(-20, 20));
                                        DistanceToObjectiveSqr = (new Vector3(Waypoint.x, transform.position.y, Waypoint.z) - transform.position).sqrMagnitude;
                                        if (DistanceToObjectiveSqr > 10000)
                                        {
                                            FromSoldierMotor.Opmode3();
                                            FromSoldierMotor.HumanAnimator.SetBool("AimCrouching", false);
                                            FromSoldierMotor.HumanAnimator.SetBool("Aim", false);
                                            FromSoldierMotor.Aiming = false;
                                        }
                                    }
                                }
                            }
                            else if (UnionStrategyManager.Instance.InRetreat)
                            {
                                Waypoint = RetreatPostion;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns the soldier into cannon crew when a crew position is assigned. It shows the rammer,
    /// sets the post as waypoint and enters Opmode 4, which keeps MainTimer out of target analysis
    /// afterwards. With no CannonCrewPos nothing changes.
    /// </summary>
    public void ArtilleristOperate()
    {
        if (CannonCrewPos != null)
        {
            FromSoldierMotor.Artillerist = true;
            RammerTool.SetActive(true);
            Waypoint = CannonCrewPos.transform.position;
            FromSoldierMotor.Opmode4();
        }
    }

    /// <summary>
    /// Practice attack on the first dummy: fire after 2 seconds (FireMusket still needs a loaded
    /// musket and Aiming), then clear all dummies and stand down after 4.
    /// </summary>
    void TargetDummyAttack()
    {
        TargetMain = TargetDummies[0];

        FromSoldierMotor.Opmode2();
        Invoke("FireMusket", 2f);
        Invoke("RemoveTargetDummyTarget", 4f);
    }

    void RemoveTargetDummyTarget()
    {
        TargetDummies.Clear();
        StopAttack();
    }

    /// <summary>
    /// Each pass scans every target once and tracks the nearest usable one in TargetDistance
    /// (squared). It attacks whenever a new nearest target with line of sight turns up, then prunes
    /// the list and stands down if nothing usable remains. AttackTarget can therefore run several
    /// times in one pass as successively closer targets are found.
    /// </summary>
    void TargetAnalysis()
    {

        TargetDistance = 1000f * 1000f;

        TargetsToRemove.Clear();

        // Being outnumbered (more than 10 targets) shifts morale: +5 with a musician near, and
        // without a flag bearer -0.5 per target, floored at 0. Example: 12 targets, musician near,
        // no flag bearer gives +5 - 6, a net -1.
        if(Targets.Count > 10)
        {
            if(MusicianNear)
            {
                FromSoldierMotor.Morale += 5f;
            }
            if (FromSoldierMotor.FlagBearerNear == null)
            {
                FromSoldierMotor.Morale -= Targets.Count * 0.5f;
                if (FromSoldierMotor.Morale < 0f)
                {
                    FromSoldierMotor.Morale = 0f;
                }
            }
        }

        for (int i = 0; i <= (Targets.Count - 1); i++)
        {
            // Determining target distance by range
            if (Targets[i] != null)
            {
                // A target counts when it carries a live SoldierMotor or a live CavalryMotor.
                if ((Targets[i].GetComponent<SoldierMotor>() != null && !Targets[i].GetComponent<SoldierMotor>().Dead) || (Targets[i].GetComponent<CavalryMotor>()) != null && !Targets[i].GetComponent<CavalryMotor>().Dead)
                {
                    distance = (Targets[i].transform.position - transform.position).sqrMagnitude;
                    // Out-of-range targets are queued for removal but keep their real distance, so
                    // one can still be chosen and attacked in this pass; the check after the loop
                    // then clears TargetMain.
                    if (distance > MaxTargetDistance * MaxTargetDistance)
                    {
                        TargetsToRemove.Add(Targets[i]);
                    }
                }
                else
                {
                    // Unusable entries get the filler distance of the reset, so they are never
                    // the closest target.
                    distance = 1000f * 1000f;
                    TargetsToRemove.Add(Targets[i]);
                }
            }
            else
            {
                distance = 1000f * 1000f;
                TargetsToRemove.Add(Targets[i]);
            }

            // Determining closest target
            if (TargetDistance > distance)
            {
                // Strict comparison: ties keep the earlier target, and filler entries at 1000
                // squared never win because the reset value is the same.
                TargetDistance = distance;
                TargetMain = Targets[i];
                // Half the time the chosen target is swapped for a random entry; int Random.Range
                // excludes its upper bound, so indices 0 to Count-2 are drawn, or 0 with a single
                // target. TargetDistance still holds the nearest target's distance, and the
                // swapped-in entry is not re-checked here.
                if (Random.value < 0.5f)
                {
                    TargetMain = Targets[Random.Range(0, Targets.Count - 1)];
                }
                // Refreshes LineOfSight for whichever target was chosen, before attacking.
                RaycastTargetLineOfSight();
                if (LineOfSight == true && TargetMain != null)
                {
                    AttackTarget();
                }
            }            
        }

        for (int i = 0; i <= (TargetsToRemove.Count - 1); i++)
        {
            Targets.Remove(TargetsToRemove[i]);
        }

        // A target kept from an earlier pass is dropped if it has moved beyond MaxTargetDistance
        // or was removed in this pass.
        if (TargetMain != null)
        {
            if (TargetsToRemove.Contains(TargetMain) || (TargetMain.transform.position - transform.position).sqrMagnitude > MaxTargetDistance * MaxTargetDistance)
            {
                TargetMain = null;
            }
        }

        // Also stands down when the last raycast did not see an enemy; StopAttack only acts in
        // Opmode 2, so a running bayonet charge continues.
        if (TargetMain == null || LineOfSight == false)
        {
            StopAttack();
        }
    }

    /// <summary>
    /// Leaves firing mode only: Opmode 2 goes back to 0, aiming stops, local rotation is reset and
    /// the target is forgotten. In any other mode it does nothing.
    /// </summary>
    void StopAttack()
    {
        if (FromSoldierMotor.Opmode == 2)
        {
            FromSoldierMotor.Opmode0();
            FromSoldierMotor.StopAiming();
            transform.localRotation = Quaternion.Euler(0, 0, 0);
            TargetMain = null;
        }
    }

    /// <summary>
    /// Casts from eye height (1.6 units up) toward the target, aiming 2 units up for cavalry and 1
    /// unit up otherwise, over at most 200 units. Faction 1 accepts hits tagged SoldierN or
    /// CavalryN, other factions SoldierS or CavalryS, and both accept Horse and Player; the hit
    /// need not be TargetMain itself.
    /// </summary>
    void RaycastTargetLineOfSight()
    {
        if (TargetMain != null)
        {
            if (TargetMain.GetComponent<CavalryMotor>() != null)
            {
                targetvector = (TargetMain.transform.position + TargetMain.transform.up * 2f) - (transform.position + transform.up * 1.6f);
            }
            else
            {
                targetvector = (TargetMain.transform.position + TargetMain.transform.up) - (transform.position + transform.up * 1.6f);
            }
            if(Physics.Raycast(transform.position + transform.up * 1.6f, targetvector, out RaycastTargetHit, 200))
            {
                if (Faction == 1)
                {
                    if (RaycastTargetHit.transform.tag == "SoldierN" || RaycastTargetHit.transform.tag == "CavalryN" || RaycastTargetHit.transform.tag == "Horse" || RaycastTargetHit.transform.tag == "Player")
                    {
                        LineOfSight = true;
                    }
                    else
                    {
                        LineOfSight = false;
                    }
                }
                else
                {
                    if (RaycastTargetHit.transform.tag == "SoldierS" || RaycastTargetHit.transform.tag == "CavalryS" || RaycastTargetHit.transform.tag == "Horse" || RaycastTargetHit.transform.tag == "Player")
                    {
                        LineOfSight = true;
                    }
                    else
                    {
                        LineOfSight = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks musket, bayonet or grenade by comparing the squared TargetDistance with freshly rolled
    /// radii, also squared. GrenadeRange is drawn from the previous BayonetRange up to 30 for
    /// faction 1 or 20 otherwise, and BayonetRange (10-15 or 6-12) is rerolled only afterwards, so
    /// the grenade band's inner edge lags one call. TargetMain must be non-null here.
    /// </summary>
    void AttackTarget()
    {
        CancelInvoke("AttackTarget");

        if (Faction == 1)
        {
            GrenadeRange = Random.Range(BayonetRange, 30f);
             BayonetRange = Random.Range(10f, 15f);
        }
        else
        {
            GrenadeRange = Random.Range(BayonetRange, 20f); 
            BayonetRange = Random.Range(6f, 12f);
        }

        // Far band. Example: TargetDistance 625 (25 units) with GrenadeRange 20 (400) lands here;
        // 225 (15 units) with a new BayonetRange of 11 (121) and grenades left falls through to
        // the grenade band.
        if (TargetDistance > GrenadeRange * GrenadeRange)
        {
            if (TargetMain.tag != "Player")
            {
                if ((TargetMain.GetComponent<SoldierMotor>() != null && !TargetMain.GetComponent<SoldierMotor>().Dead) || (TargetMain.GetComponent<CavalryMotor>()) != null && !TargetMain.GetComponent<CavalryMotor>().Dead)
                {
                    // Fires when crouch-aiming, when the musket is loaded, or on a 30% roll, and
                    // otherwise charges. 40% of shots add a voice line: half of those play
                    // ShootHim with 75% odds, the other half Die (65%) or DieAlt (35%).
                    if (Random.value > 0.7f || FromSoldierMotor.HumanAnimator.GetBool("AimCrouching") || FromSoldierMotor.MusketLoaded)
                    {
                        FromSoldierMotor.Opmode2();
                        Invoke("FireMusket", 2f);
                        if (Random.value > 0.6f)
                        {
                            if (Random.value > 0.5f)
                            {
                                if (Random.value > 0.25f)
                                {
                                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.ShootHim);
                                }
                            }
                            else
                            {
                                if (Random.value > 0.35f)
                                {
                                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.Die);
                                }
                                else
                                {
                                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DieAlt);
                                }
                            }
                        }
                    }
                    else
                    {
                        FromSoldierMotor.Opmode3();
                        BayonetCharge();
                        BayonetChargeSoundStd();
                    }
                }
                else
                {
                    // A target without a live motor is dropped and the analysis is rerun from
                    // scratch.
                    Targets.Remove(TargetMain);
                    TargetAnalysis();
                }
            }
            else
            {
                // The player is always fired at in the far band, with no motor check.
                FromSoldierMotor.Opmode2();
                Invoke("FireMusket", 2f);
            }
        }
        else if (Grenades < 1 || TargetDistance < BayonetRange * BayonetRange)
        {
            // Close band, also taken whenever no grenades are left: charge unless crouch-aiming,
            // in which case fire.
            if (TargetMain.tag != "Player")
            {
                if ((TargetMain.GetComponent<SoldierMotor>() != null && !TargetMain.GetComponent<SoldierMotor>().Dead) || (TargetMain.GetComponent<CavalryMotor>()) != null && !TargetMain.GetComponent<CavalryMotor>().Dead)
                {
                    if (FromSoldierMotor.HumanAnimator.GetBool("AimCrouching") == false)
                    {
                        FromSoldierMotor.Opmode3();
                        BayonetCharge();
                        BayonetChargeSoundStd();
                    }
                    else
                    {
                        FromSoldierMotor.Opmode2();
                        Invoke("FireMusket", 2f);
                    }
                }
                else
                {
                    Targets.Remove(TargetMain);
                    TargetAnalysis();
                }
            }
            else
            {
                if (FromSoldierMotor.HumanAnimator.GetBool("AimCrouching") == false)
                {
                    FromSoldierMotor.Opmode3();
                    BayonetCharge();
                    BayonetChargeSoundStd();
                }
                else
                {
                    FromSoldierMotor.Opmode2();
                    Invoke("FireMusket", 2f);
                }
            }
        }
        else
        {
            // Grenade band, reached only with grenades left and a target between BayonetRange and
            // GrenadeRange; the throw is delayed by 1 second and Opmode is left unchanged.
            if (TargetMain.tag != "Player")
            {
                if ((TargetMain.GetComponent<SoldierMotor>() != null && !TargetMain.GetComponent<SoldierMotor>().Dead) || (TargetMain.GetComponent<CavalryMotor>()) != null && !TargetMain.GetComponent<CavalryMotor>().Dead)
                {
                    if (FromSoldierMotor.HumanAnimator.GetBool("AimCrouching") == false)
                    {
                        if (Grenades >= 1)
                        {
                            Invoke("ThrowHandgrenade", 1f);
                        }
                        else
                        {
                            BayonetCharge();
                            BayonetChargeSoundStd();
                        }
                    }
                    else
                    {
                        FromSoldierMotor.Opmode2();
                        Invoke("FireMusket", 2f);
                    }
                }
                else
                {
                    Targets.Remove(TargetMain);
                    TargetAnalysis();
                }
            }
            else
            {
                if (FromSoldierMotor.HumanAnimator.GetBool("AimCrouching") == false)
                {
                    if (Grenades >= 1)
                    {
                        Invoke("ThrowHandgrenade", 1f);
                    }
                    else
                    {
                        BayonetCharge();
                        BayonetChargeSoundStd();
                    }
                }
                else
                {
                    FromSoldierMotor.Opmode2();
                    Invoke("FireMusket", 2f);
                }
            }
        }
    }

    /// <summary>
    /// Plays a charge cry 60% of the time. Faction 1 picks one of seven clips with equal odds,
    /// since int Random.Range(0, 7) gives 0 to 6. Other factions play Die 40% of the time and
    /// otherwise roll again, giving DeepScream1 or DeepScream2 at 30% each overall.
    /// </summary>
    void BayonetChargeSoundStd()
    {
        if (Random.value > 0.4f)
        {
            if (Faction == 1)
            {
                int RNG = Random.Range(0, 7);
                if (RNG == 0)
                {
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.RebelYell1);
                }
                else if (RNG == 1)
                {
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.RebelYell2);
                }
                else if (RNG == 2)
                {
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.RebelYell3);
                }
                else if (RNG == 3)
                {
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeepScream1);
                }
                else if (RNG == 4)
                {
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.Die);
                }
                else if (RNG == 5)
                {
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DieAlt);
                }
                else if (RNG == 6)
                {
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.ForVicksburg);
                }
            }
            else
            {
                if (Random.value > 0.6f)
                {
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.Die);
                }
                else if (Random.value > 0.5f)
                {
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeepScream1);
                }
                else
                {
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeepScream2);
                }
            }
        }
    }

    /// <summary>
    /// Does nothing unless the motor reports a loaded musket and Aiming, so calls scheduled during
    /// a reload lapse. Cancelling the other pending FireMusket invokes means copies queued by
    /// repeated AttackTarget calls do not run after this shot.
    /// </summary>
    void FireMusket()
    {
        if (FromSoldierMotor.MusketLoaded == true && FromSoldierMotor.Aiming == true)
        {
            
            RaycastTargetLineOfSight();
                if(FromSoldierMotor.MusketAudioSource != null && FromSoldierMotor.MusketAudioSource.isActiveAndEnabled)
                {
                    FromSoldierMotor.MusketAudioSource.pitch = Random.Range(0.98f, 1f);
                    FromSoldierMotor.MusketAudioSource.PlayOneShot(SoundClips.Instance.MusketSpringfieldFire);
                }
                CancelInvoke("FireMusket");
                // Spawns the ball 1 unit ahead of the musket with its rotation, jitters each axis
                // by up to 0.3 degrees for sharpshooters or 0.6 otherwise, then pushes it forward
                // with a force of 2000.
                MusketProjectile = Instantiate(MusketProjectilePrefab, FromSoldierMotor.Musket.transform.position + FromSoldierMotor.Musket.transform.forward, FromSoldierMotor.Musket.transform.rotation);
                if (FromSoldierMotor.Sharpshooter)
                {
                    MusketProjectile.transform.Rotate(Random.Range(-0.3f, 0.3f), Random.Range(-0.3f, 0.3f), Random.Range(-0.3f, 0.3f));
                }
                else
                {
                    MusketProjectile.transform.Rotate(Random.Range(-0.6f, 0.6f), Random.Range(-0.6f, 0.6f), Random.Range(-0.6f, 0.6f));
                }
                MusketProjectile.GetComponent<Rigidbody>().AddForce(MusketProjectile.transform.forward * 2000);
                MusketProjectile.transform.SetParent(null);
                if (CommandedByPlayer)
                {
                    MusketProjectile.GetComponent<MusketProjectile>().ShotBySoldierUnderCommand = true;
                }
                FromSoldierMotor.MusketFireSmoke.SetActive(true);
                FromSoldierMotor.MusketFireParticles.SetActive(true);
                FromSoldierMotor.MusketSmokeCloudParticles.SetActive(true);
                Invoke("MusketSmokeParticleOff", 2f);
                Invoke("MusketFireParticleOff", 1f);
                Invoke("MusketSmokeCloudParticleOff", 5f);
                // Projectile layer depends on side: 17 for non-Union shooters, 18 for Union.
                if (!Union)
                {
                    MusketProjectile.layer = 17;
                }
                else
                {
                    MusketProjectile.layer = 18;
                }
                // Reload timeline from the shot: musket to the left hand at 0.33 s, reload sound
                // and flash off at 1 s, smoke off at 2 s, back to the right hand at 3.75 s, loaded
                // at 4 s, cloud off at 5 s. All of it ends before the next 6 or 7 second MainTimer
                // tick.
                FromSoldierMotor.MusketLoaded = false;
                FromSoldierMotor.HumanAnimator.SetBool("MusketLoaded", false);
                Invoke("MusketToLeftHand", 0.33f);
                Invoke("MusketToRightHand", 3.75f);
                Invoke("MusketReloaded", 4f);
                Invoke("ReloadSound", 1f);
        }
    }

    /// <summary>
    /// The reload clip plays only while the musket audio source is active. The spoken line is
    /// skipped during dummy practice and otherwise plays 40% of the time, split evenly between the
    /// two clips.
    /// </summary>
    void ReloadSound()
    {
        if (FromSoldierMotor.MusketAudioSource.isActiveAndEnabled)
        {
            FromSoldierMotor.MusketAudioSource.PlayOneShot(SoundClips.Instance.MusketReload);
        }
        if (TargetDummies.Count <= 0)
        {
            if (Random.value > 0.6f)
            {
                if (Random.value > 0.5f)
                {
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.CoverMeImReloading);
                }
                else
                {
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.CoverMe);
                }
            }
        }
    }

    void MusketSmokeParticleOff()
    {
        FromSoldierMotor.MusketFireSmoke.SetActive(false);
    }

    void MusketFireParticleOff()
    {
        FromSoldierMotor.MusketFireParticles.SetActive(false);
    }

    void MusketSmokeCloudParticleOff()
    {
        FromSoldierMotor.MusketSmokeCloudParticles.SetActive(false);
    }

    /// <summary>
    /// Last step of the reload chain; re-arms the FireMusket guard and the animator flag.
    /// </summary>
    void MusketReloaded()
    {
        FromSoldierMotor.MusketLoaded = true;
        FromSoldierMotor.HumanAnimator.SetBool("MusketLoaded", true);
    }

    /// <summary>
    /// Fixed hand-local offset and rotation for the reload pose; MusketToRightHand restores the
    /// firing grip.
    /// </summary>
    void MusketToLeftHand()
    {
        FromSoldierMotor.Musket.transform.SetParent(FromSoldierMotor.LeftHand.transform);
        FromSoldierMotor.Musket.transform.localPosition = new Vector3(-0.33f, 0.20f, 0.015f);
        FromSoldierMotor.Musket.transform.localRotation = Quaternion.Euler(105f, 50f, 335f);
    }

    void MusketToRightHand()
    {
        FromSoldierMotor.Musket.transform.SetParent(FromSoldierMotor.RightHand.transform);
        FromSoldierMotor.Musket.transform.localPosition = new Vector3(-0.316f, -0.235f, -0.017f);
        FromSoldierMotor.Musket.transform.localRotation = Quaternion.Euler(254.4f, 94.8f, 156.4f);
    }

    /// <summary>
    /// Starts a charge at TargetMain, which must be non-null: aiming stops, the waypoint is put on
    /// the target and the bayonet damage collider is enabled if present. The waypoint is refreshed
    /// once after 2 seconds, and the charge ends after int Random.Range(4, 6) seconds, i.e. 4 or 5.
    /// It does not set Opmode; AttackTarget sets Opmode 3 before most calls.
    /// </summary>
    public void BayonetCharge()
    {
        FromSoldierMotor.Aiming = false;
        FromSoldierMotor.HumanAnimator.SetBool("Aim", false);
        Waypoint = TargetMain.transform.position;
        FromSoldierMotor.HumanAnimator.SetBool("BayonetCharge", true);
        FromSoldierMotor.BayonetCharge = true;
        Invoke("StopBayonetCharge", Random.Range(4, 6));
        if (FromSoldierMotor.BayonetDmgCol != null)
        {
            FromSoldierMotor.BayonetDmgCol.SetActive(true);
        }
        Invoke("BayonetChargeWaypointUpdate", 2f);
    }

    /// <summary>
    /// Single mid-charge update; after this the waypoint stays put until the charge ends.
    /// </summary>
    void BayonetChargeWaypointUpdate()
    {
        if (TargetMain != null)
        {
            Waypoint = TargetMain.transform.position;
        }
    }

    /// <summary>
    /// Clears the charge flags and damage collider; Opmode is left as it is.
    /// </summary>
    public void StopBayonetCharge()
    {
        FromSoldierMotor.HumanAnimator.SetBool("BayonetCharge", false);
        FromSoldierMotor.BayonetCharge = false;
        if (FromSoldierMotor.BayonetDmgCol != null)
        {
            FromSoldierMotor.BayonetDmgCol.SetActive(false);
        }
    }

    /// <summary>
    /// Spends one grenade even without a target and turns to face the target when there is one. The
    /// grenade spawns 1 unit forward and up, pitched 45 degrees upward along the soldier's heading.
    /// Force is an int draw of 400-499 for faction 1 and 800-999 otherwise, with a prefab per
    /// faction. Cancelling pending calls turns overlapping invokes from AttackTarget into a single
    /// throw.
    /// </summary>
    public void ThrowHandgrenade()
    {
        CancelInvoke("ThrowHandgrenade");
        Grenades -= 1;
        if (TargetMain != null)
        {
            transform.LookAt(TargetMain.transform.position);
        }
        if (Faction == 1)
        {
            HandGrenade = Instantiate(HandGrenadeRains, transform.position + transform.forward + transform.up, Quaternion.Euler(-45, transform.eulerAngles.y, 0));
            HandGrenade.GetComponent<Rigidbody>().AddForce(HandGrenade.transform.forward * Random.Range(400, 500));
        }
        else
        {
            HandGrenade = Instantiate(HandGrenadeKetchum, transform.position + transform.forward + transform.up, Quaternion.Euler(-45, transform.eulerAngles.y, 0));
            HandGrenade.GetComponent<Rigidbody>().AddForce(HandGrenade.transform.forward * Random.Range(800, 1000));
        }

        if (Random.value > 0.5)
        {
            FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WatchOut);
        }
    }

    /// <summary>
    /// Joins a formation while it has at most 15 members, so up to 16, and takes the UnitPositions
    /// slot at its new list index. Example: with 3 members the soldier becomes the fourth and is
    /// parented to slot 3. InFormation then makes MainTimer skip objective and cannon logic and
    /// FixedUpdate stop pulsing SoldierDetect.
    /// </summary>
    public void MoveToFormtion(GameObject Formation)
    {
        if (Formation.GetComponent<FormationStats>().Soldiers.Count <= 15)
        {
            Formation.GetComponent<FormationStats>().Soldiers.Add(this.gameObject);
            transform.SetParent(Formation.GetComponent<FormationMotor>().UnitPositions[Formation.GetComponent<FormationStats>().Soldiers.Count - 1].transform);
            transform.localPosition = new Vector3(0, 0, 0);
            transform.rotation = Formation.transform.rotation;
            GetComponent<SoldierMotor>().InFormation = true;
            GetComponent<SoldierMotor>().Opmode0();
            GetComponent<SoldierMotor>().FromFormationMotor = Formation.GetComponent<FormationMotor>();
            GetComponent<Rigidbody>().drag = 0f;
        }
    }

    /// <summary>
    /// Unity calls OnEnable before Start on first activation, so Start runs twice then; the
    /// CancelInvoke at the top of Start keeps StartMainTimer from being scheduled twice.
    /// Re-enabling after DisableSoldierImplement restarts the loop through this path.
    /// </summary>
    private void OnEnable()
    {
        StopAllCoroutines();
        Start();
    }

    void Start ()
    {
        CancelInvoke("StartMainTimer");
        // A random delay of up to 0.5 s staggers MainTimer across soldiers.
        Invoke("StartMainTimer", Random.Range(0, 0.5f));
        // With the +1, the int draw covers 0 to 180 inclusive; it is taken before artillerists get
        // their 300-step interval.
        FixedFrameCount = Random.Range(0, FramesBeforeTargetDetect + 1);
        Invoke("DisableByPlayerRange", 0.1f);
        if (FromSoldierMotor.Artillerist)
        {
            FramesBeforeTargetDetect = 300;
        }
        if (!FromSoldierMotor.Sharpshooter)
        {
            // Int draws: 65 to 80 for line soldiers, 130 to 161 for sharpshooters.
            MaxTargetDistance = Random.Range(65, 81);
        }
        else
        {
            MaxTargetDistance = Random.Range(130, 162);
        }
        if (SoldierDetectCol != null)
        {
            // Sizes the sphere so its far edge sits MaxTargetDistance ahead: centre z is half the
            // range minus 10, radius is the range minus centre z. Example: 70 gives centre 25 and
            // radius 45, reaching from 20 behind to 70 in front.
            SoldierDetectCol.center = new Vector3(0, 0, (MaxTargetDistance * 0.5f) - 10);
            SoldierDetectCol.radius = MaxTargetDistance - SoldierDetectCol.center.z;
        }
        // Defender odds are 25% for faction 1 and 20% otherwise; the flag is only ever set true,
        // so each Start run is another roll.
        if (Faction == 1)
        {
            if (Random.value < 0.25f)
            {
                Defender = true;
            }
        }
        else if (Random.value < 0.2f)
        {
            Defender = true;
        }
    }

    /// <summary>
    /// Every FramesBeforeTargetDetect physics steps, SoldierDetect is switched on for a single step
    /// (unless the soldier is in formation) and turned off on the next one. Musicians are skipped
    /// entirely.
    /// </summary>
    private void FixedUpdate()
    {
        if(!FromSoldierMotor.Musician)
        {
            FixedFrameCount++;
            if (FixedFrameCount >= FramesBeforeTargetDetect)
            {
                if (!FromSoldierMotor.InFormation)
                {
                    SoldierDetect.SetActive(true);
                }
                FixedFrameCount = 0;
            }
            else if (SoldierDetect.activeSelf)
            {
                SoldierDetect.SetActive(false);
            }
        }
    }

}
