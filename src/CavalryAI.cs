/*
 * Drives an AI cavalry rider through a coroutine that runs every two to four seconds. On each pass
 * it may put the rider to sleep when the player is far away, steers it toward its side's primary
 * objective or a followed flag bearer, and picks and engages a target. CavalryDetect fills
 * Targets. TargetAnalysis prunes that list, chooses TargetMain, casts a line-of-sight ray and
 * hands off to AttackTarget. AttackTarget picks a saber charge, a delayed pistol shot or a close
 * saber swing, each undone later by Invoke timers. Movement itself is left to CavalryMotor through
 * its Opmode calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class CavalryAI : MonoBehaviour
{
    public CavalryMotor FromCavalryMotor;
    public CavalryCTRL FromCavalryCTRL;
    public HorseControl FromHorseControl;
    public bool CommandedByPlayer;
    private int FixedFrameCount;

    public GameObject SoldierDetect;
    public SphereCollider SoldierDetectCol;
    /// <summary>
    /// DisableRange applies while the rider's skinned mesh is rendered by no camera, and
    /// DisableRangeVisible applies while it is rendered. Both are plain distances and are squared
    /// before they are compared with squared distances.
    /// </summary>
    public float DisableRange;
    public float DisableRangeVisible;

    public Vector3 Waypoint;

    public GameObject TargetMain;
    private Vector3 targetvector;
    private float distance;

    /// <summary>
    /// Squared horizontal distance from the horse to Waypoint, measured at the horse's own height
    /// so that height differences do not count.
    /// </summary>
    public float DistanceToObjectiveSqr;

    /// <summary>
    /// Holds a squared distance to TargetMain. AttackTarget compares it with 3600 (60 units) and
    /// 100 (10 units).
    /// </summary>
    public float TargetDistance = 1000f;
    public GameObject MusketProjectilePrefab;
    private GameObject MusketProjectile;
    private int FramesBeforeTargetDetect = 180;
    public GameObject SaberDmgCol;
    public int Faction;
    public bool StrongholdNear;
    public GameObject Stronghold;
    /// <summary>
    /// Overwritten with the current position on each tick while Opmode is not 3, so it keeps the
    /// last spot recorded outside that mode.
    /// </summary>
    public Vector3 RetreatPostion;
    public bool MusicianNear;

    /// <summary>
    /// Entries are added by CavalryDetect without duplicates. TargetAnalysis collects null, dead
    /// and distant entries in TargetsToRemove and removes them only after its scanning loop.
    /// </summary>
    public List<GameObject> Targets = new List<GameObject>();
    public List<GameObject> TargetsToRemove = new List<GameObject>();
    private RaycastHit RaycastTargetHit;
    /// <summary>
    /// Written only when the ray hits something; a miss leaves the previous value in place.
    /// </summary>
    public bool LineOfSight;

    public GameObject DisplayText;
    public GameObject DisplayStateText;

    void Start()
    {
        // Started by name so it can be stopped by name; DisableSoldierImplement stops it and
        // CavalryCTRL starts it again when the rider wakes.
        StartCoroutine("MainTimer");
        FromCavalryMotor.HumanAnimator.SetBool("Riding", true);
    }

    // Faction 1 = Confederacy, Faction 2 = Union
    System.Collections.IEnumerator MainTimer()
    {        
        for (;;)
        {
            // The random 2 to 4 second wait spreads the ticks of riders that started together
            // across time.
            yield return new WaitForSeconds(Random.Range(2.0f, 4f));
            DisableByPlayerRange();
            // Strategic movement applies only to riders outside formation. A live primary
            // objective for the rider's side takes precedence over following a flag bearer.
            if (!FromCavalryMotor.InFormation)
            {
                if ((Faction == 1 && ConfederacyStrategyManager.Instance.ObjectivePrimary != null) || (Faction == 2 && UnionStrategyManager.Instance.ObjectivePrimary != null))
                {
                    StrategicObjectiveCheck();
                }
                else if (FromCavalryMotor.CavalryFlagBearerToFollow != null)
                {
                    FollowCavalryFlagbearer();
                }
            }

            if (FromCavalryMotor.Opmode != 3)
            {
                RetreatPostion = transform.position;
            }

            // Dead riders and riders in Opmode 4 skip targeting. With an empty Targets list,
            // StopAttack drops any attack in progress.
            if (FromCavalryMotor.Opmode != 4 && !FromCavalryMotor.Dead)
            {
                if (Targets.Count >= 1)
                {
                    TargetAnalysis();
                }
                else
                {
                    StopAttack();
                }
            }

            // A horse that has stalled (speed at or below 0.01) is made to jump if it is in Opmode
            // 3, or if it is in Opmode 1 and more than 25 units from the player (625 is 25
            // squared).
            if (FromCavalryMotor.Opmode == 3)
            {
                if (FromHorseControl.Speed <= 0.01f)
                {
                    FromCavalryMotor.Jump();
                }                
            }
            else if (FromCavalryMotor.Opmode == 1)
            {
                if (FromCavalryMotor.DistanceToPlayerSqr > 625f)
                {
                    if (FromHorseControl.Speed <= 0.01f)
                    {
                        FromCavalryMotor.Jump();
                    }
                }                
            }

            // In Opmode 0, a horse above y = 0 records its dry position. A horse at or below 0
            // flags the rider as returning to dry land and switches it to Opmode 1.
            if (FromCavalryMotor.Opmode == 0)
            {
                if (FromHorseControl.transform.position.y > 0f)
                {
                    FromCavalryMotor.LastDryPosition = transform.position;
                    FromCavalryMotor.ReturningToDryLand = false;
                }
                else
                {
                    if (FromCavalryMotor.Opmode != 1)
                    {
                        FromCavalryMotor.ReturningToDryLand = true;
                        FromCavalryMotor.Opmode1();
                    }
                }
            }
        }        
    }

    void DisableByPlayerRange()
    {
        if (!FromCavalryCTRL.Disabled)
        {
            // Squared distance is compared with the square of the range that matches visibility.
            // For example, with DisableRange at 300 an unseen rider is disabled beyond 90,000
            // squared units.
            if (!FromCavalryMotor.SoldierSkinnedMesh.isVisible)
            {
                float distancesq = (transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude;
                if (distancesq > (DisableRange * DisableRange))
                {
                    DisableSoldierImplement();
                }
            }
            else
            {
                float distancesq = (transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude;
                if (distancesq > (DisableRangeVisible * DisableRangeVisible))
                {
                    DisableSoldierImplement();
                }
            }
        }       
    }

    /// <summary>
    /// Hands control to CavalryCTRL first, whose own timer re-enables the rider when the player
    /// comes near; MainTimer is stopped here, as disabling this component does not stop it.
    /// </summary>
    void DisableSoldierImplement()
    {
        StopCoroutine("MainTimer");
        FromCavalryCTRL.Disabled = true;
        // CavalryCTRL's timer is a coroutine on that component, so it keeps running after this
        // component is disabled.
        FromCavalryCTRL.StartCoroutine("MainTimer");
        FromCavalryMotor.enabled = false;
        FromHorseControl.HorseAnimator.enabled = false;
        // Gravity is switched off and the body put to sleep so the parked horse neither falls nor
        // drifts while its colliders are off.
        FromHorseControl.HorseRigidbody.useGravity = false;
        FromHorseControl.HorseRigidbody.Sleep();
        GetComponent<CapsuleCollider>().enabled = false;
        FromHorseControl.HorseBodyCol.enabled = false;
        FromHorseControl.HorseFeetCol.enabled = false;
        SoldierDetect.SetActive(false);
        this.enabled = false;
    }

    void StrategicObjectiveCheck()
    {
        // Only riders in Opmode 0 or 3 and in WarManager's active sector react. Objectives farther
        // than 1000 units (1,000,000 squared) are ignored, as are objectives on the other side of
        // the LocatedInLouisiana and InLouisiana match.
        if (FromCavalryMotor.Opmode == 0 || FromCavalryMotor.Opmode == 3)
        {
            if (Faction == 1)
            {
                if (FromCavalryMotor.Sector == WarManager.Instance.ActiveSector)
                {
                    if (ConfederacyStrategyManager.Instance.ObjectivePrimary != null)
                    {                        
                        if ((ConfederacyStrategyManager.Instance.ObjectivePrimary.transform.position - transform.position).sqrMagnitude <= 1000000f)
                        {
                            if ((!ConfederacyStrategyManager.Instance.ObjectivePrimary.GetComponent<StrongpointControl>().LocatedInLouisiana && !FromCavalryMotor.InLouisiana)
                    || (ConfederacyStrategyManager.Instance.ObjectivePrimary.GetComponent<StrongpointControl>().LocatedInLouisiana && FromCavalryMotor.InLouisiana))
                            {
                                // Integer offsets from -20 to 19 on x and z spread riders around
                                // the objective. Opmode 3 is set only when that point is more than
                                // 100 units away (10,000 squared), so a rider already close keeps
                                // its current mode.
                                Waypoint = ConfederacyStrategyManager.Instance.ObjectivePrimary.transform.position + new Vector3(Random.Range(-20, 20), 0, Random.Range(-20, 20));
                                DistanceToObjectiveSqr = (new Vector3(Waypoint.x, FromHorseControl.transform.position.y, Waypoint.z) - FromHorseControl.transform.position).sqrMagnitude;
                                if (DistanceToObjectiveSqr > 10000f)
                                {
                                    FromCavalryMotor.Opmode3();
                                }
                            }
                        }
                    }
                    else
                    {
                        if (ConfederacyStrategyManager.Instance.InRetreat)
                        {
                            Waypoint = RetreatPostion;
                        }
                    }
                }

            }
            else if (Faction == 2)
            {
                // Same steps as the faction 1 branch, read from UnionStrategyManager.
                if (FromCavalryMotor.Sector == WarManager.Instance.ActiveSector)
                {
                    if (UnionStrategyManager.Instance.ObjectivePrimary != null)
                    {                        
                        if ((UnionStrategyManager.Instance.ObjectivePrimary.transform.position - transform.position).sqrMagnitude <= 1000000f)
                        {
                            if ((!UnionStrategyManager.Instance.ObjectivePrimary.GetComponent<StrongpointControl>().LocatedInLouisiana && !FromCavalryMotor.InLouisiana)
                    || (UnionStrategyManager.Instance.ObjectivePrimary.GetComponent<StrongpointControl>().LocatedInLouisiana && FromCavalryMotor.InLouisiana))
                            {
                                Waypoint = UnionStrategyManager.Instance.ObjectivePrimary.transform.position + new Vector3(Random.Range(-20, 20), 0, Random.Range(-20, 20));
                                DistanceToObjectiveSqr = (new Vector3(Waypoint.x, FromHorseControl.transform.position.y, Waypoint.z) - FromHorseControl.transform.position).sqrMagnitude;
                                if (DistanceToObjectiveSqr > 10000f)
                                {
                                    FromCavalryMotor.Opmode3();
                                }
                            }                                                        
                        }
                    }
                    else
                    {
                        if (UnionStrategyManager.Instance.InRetreat)
                        {
                            Waypoint = RetreatPostion;
                        }
                    }
                }

            }
        }
        
    }

    void FollowCavalryFlagbearer()
    {
        // A flag bearer with no CavalryMotor in its children is dropped, so later ticks stop
        // following it. Otherwise this rider copies only the bearer's Opmode 3 and no other mode.
        if (FromCavalryMotor.CavalryFlagBearerToFollow.GetComponentInChildren<CavalryMotor>() != null)
        {
            if (FromCavalryMotor.CavalryFlagBearerToFollow.GetComponentInChildren<CavalryMotor>().Opmode == 3)
            {
                FromCavalryMotor.Opmode3();
            }
        }
        else
        {
            FromCavalryMotor.CavalryFlagBearerToFollow = null;
        }
    }



    /// <summary>
    /// TargetDistance holds a squared distance and starts at 1,000,000 (1000 squared), so the first
    /// live entry always qualifies.
    /// </summary>
    void TargetAnalysis()
    {
        TargetDistance = 1000f * 1000f;
        TargetsToRemove.Clear();
        // Live targets beyond 100 units (10,000 squared) are queued for removal, but they keep
        // their real distance and can still be chosen on this pass.
        for (int i = 0; i <= Targets.Count - 1; i++)
        {
            if (Targets[i] != null)
            {
                if ((Targets[i].GetComponent<SoldierMotor>() != null && !Targets[i].GetComponent<SoldierMotor>().Dead) || (Targets[i].GetComponent<CavalryMotor>() != null && !Targets[i].GetComponent<CavalryMotor>().Dead))
                {
                    distance = (Targets[i].transform.position - transform.position).sqrMagnitude;

                    if (distance > 10000f)
                    {
                                       
                        TargetsToRemove.Add(Targets[i]);
                    }
                }
                else
                {
                    // Dead or destroyed entries get the dummy distance of the reset, so they are
                    // never chosen, and are always queued for removal.
                    distance = 1000f * 1000f;
                    TargetsToRemove.Add(Targets[i]);
                }
            }
            else
            {
                distance = 1000f * 1000f;
                TargetsToRemove.Add(Targets[i]);
            }
            // Each entry nearer than the best so far becomes TargetMain and is tested and attacked
            // at once. A single pass can therefore attack several times: for example, distances
            // 2500 and then 900 attack both in turn.
            if (Targets[i] != null && TargetDistance > distance)
            {
                TargetDistance = distance;
                TargetMain = Targets[i];
                // Half the time the choice is swapped for a random entry. The integer form of
                // Random.Range has an exclusive upper bound, so the index drawn runs from 0 to
                // Count-2, or is 0 when Count is 1. A null draw restarts the whole analysis.
                if (Random.value < 0.5f)
                {
                        TargetMain = Targets[Random.Range(0, Targets.Count - 1)];
                        if(TargetMain != null)
                    {
                        TargetDistance = (TargetMain.transform.position - transform.position).sqrMagnitude;
                    }
                    else
                    {
                        TargetAnalysis();
                    }
                }

                RaycastTargetLineOfSight();
                if (LineOfSight == true)
                {
                    AttackTarget();
                }

            }
        }
        for (int i = 0; i <= TargetsToRemove.Count - 1; i++)
        {
            Targets.Remove(TargetsToRemove[i]);
        }
        // The attack is called off if no target survived or if the last ray did not see the
        // target.
        if (TargetMain == null || LineOfSight == false)
        {
            StopAttack();
        }
    }

    void StopAttack()
    {
        // Acts only in Opmode 2, the mode AttackTarget sets. It returns the rider to Opmode 0 and
        // clears the aim and the target; in any other mode it changes nothing.
        if (FromCavalryMotor.Opmode == 2)
        {
            FromCavalryMotor.Opmode0();
            StopAiming();
            TargetMain = null;
        }
    }

    void RaycastTargetLineOfSight()
    {
        if (TargetMain != null)
        {
            // The aim point is 2 units above a mounted target's origin and 1 unit above other
            // targets, and the ray is cast from 2 units above this rider.
            if (TargetMain.tag == "CavalryS" || TargetMain.tag == "CavalryN")
            {
                targetvector = TargetMain.transform.position + TargetMain.transform.up * 2.0f - (transform.position + transform.up * 2.0f);
            }
            else
            {
                targetvector = TargetMain.transform.position + TargetMain.transform.up * 1.0f - (transform.position + transform.up * 2.0f);
            }
            // The ray reaches 200 units and only the first hit counts. That hit must carry the
            // opposing soldier tag, Horse or Player, so anything else in between blocks sight.
            if (Physics.Raycast(transform.position + transform.up * 2.0f, targetvector, out RaycastTargetHit, 200.0f))
            {
                if (Faction == 1)
                {
                    if (RaycastTargetHit.transform.tag == "SoldierN" || RaycastTargetHit.transform.tag == "Horse" || RaycastTargetHit.transform.tag == "Player")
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
                    if (RaycastTargetHit.transform.tag == "SoldierS" || RaycastTargetHit.transform.tag == "Horse" || RaycastTargetHit.transform.tag == "Player")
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

    void AimPistol()
    {
        if (TargetMain != null)
        {
            // The Aim animator flag is set once per aim. When there is no target, an aim in
            // progress is stood down.
            if (FromCavalryMotor.Aiming == false)
            {
                FromCavalryMotor.HumanAnimator.SetBool("Aim", true);
                FromCavalryMotor.Aiming = true;
            }              
        }
        else
        {
            if (FromCavalryMotor.Aiming == true)
            {
                StopAiming();
            }
        }

    }

    public void StopAiming()
    {
        FromCavalryMotor.HumanAnimator.SetBool("Aim", false);
        FromCavalryMotor.Aiming = false;
    }

    void AttackTarget()
    {
        CancelInvoke("AttackTarget");
        // Bands on the squared TargetDistance: beyond 60 units a non-bearer charges with the
        // saber. From 10 to 60 units, or at any range for a flag bearer, the rider aims and fires
        // a second later. Within 10 units it swings the saber; for example, 1600 (40 units) leads
        // to pistol fire.
        if ((TargetMain.GetComponent<SoldierMotor>() != null && !TargetMain.GetComponent<SoldierMotor>().Dead) || (TargetMain.GetComponent<CavalryMotor>() != null && !TargetMain.GetComponent<CavalryMotor>().Dead))
        {
            if (TargetDistance > 3600f && !FromCavalryMotor.FlagBearer)
            {
                FromCavalryMotor.HumanAnimator.SetBool("SaberCharge", true);
                FromCavalryMotor.Opmode2();                                
            }
            else if (TargetDistance > 100f || FromCavalryMotor.FlagBearer)
            {
                FromCavalryMotor.HumanAnimator.SetBool("SaberCharge", false);
                FromCavalryMotor.Opmode2();
                // Random.value is drawn twice, which gives LetsGo about 60% of the time and
                // ShootHim and Fire about 20% each.
                if (Random.value > 0.4)
                {
                    FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.LetsGo);
                }
                else if (Random.value > 0.5f)
                {
                    FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.ShootHim);
                }
                else
                {
                    FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.Fire);
                }
                AimPistol();
                // FirePistol shoots only if Aiming is still true a second later, so a StopAttack
                // or StopAiming in between cancels the shot.
                Invoke("FirePistol", 1.0f);                

            }
            else
            {
                FromCavalryMotor.HumanAnimator.SetBool("SaberCharge", false);
                StopAiming();                
                SaberAttack();
            }
        }
        else
        {
            Targets.Remove(TargetMain);
            TargetAnalysis();
        }
    }

    void SaberAttack()
    {
        FromCavalryMotor.HumanAnimator.SetBool("SaberAttack", true);
        FromCavalryMotor.SaberAttack = true;

        // The damage collider stays active for two seconds, until StopSaberAttack turns it off and
        // clears both flags.
        SaberDmgCol.SetActive(true);
        Invoke("StopSaberAttack", 2.0f);
    }

    void StopSaberAttack()
    {
        FromCavalryMotor.HumanAnimator.SetBool("SaberAttack", false);
        FromCavalryMotor.SaberAttack = false;
        SaberDmgCol.SetActive(false);
    }

    void FirePistol()
    {
        if (FromCavalryMotor.Aiming)
        {
            // Turns the pistol to face a point 2 units above a mounted target's origin, or the
            // origin of any other target. The projectile takes this rotation.
            if (TargetMain.tag == "CavalryS" || TargetMain.tag == "CavalryN")
            {
                Vector3 targetvector = TargetMain.transform.position + TargetMain.transform.up * 2.0f - FromCavalryMotor.Pistol.transform.position;
                Quaternion targetrotation = Quaternion.LookRotation(targetvector);
                FromCavalryMotor.Pistol.transform.rotation = targetrotation;
            }
            else
            {
                Vector3 targetvector = TargetMain.transform.position - FromCavalryMotor.Pistol.transform.position;
                Quaternion targetrotation = Quaternion.LookRotation(targetvector);
                FromCavalryMotor.Pistol.transform.rotation = targetrotation;
            }

            // Cancels every other pending FirePistol call, so several AttackTarget calls within
            // the same second produce one shot.
            CancelInvoke("FirePistol");

            if (FromCavalryMotor.PistolAudioSource != null)
            {
                FromCavalryMotor.PistolAudioSource.pitch = Random.Range(0.98f, 1.0f);
                FromCavalryMotor.PistolAudioSource.PlayOneShot(SoundClips.Instance.MusketSpringfieldFire);
            }
            
            // The projectile spawns one unit ahead of the pistol, is pushed with a force of 2000
            // along its own forward, and is left without a parent.
            MusketProjectile = Object.Instantiate(MusketProjectilePrefab, FromCavalryMotor.Pistol.transform.position + FromCavalryMotor.Pistol.transform.forward, FromCavalryMotor.Pistol.transform.rotation) as GameObject;
            MusketProjectile.GetComponent<Rigidbody>().AddForce(MusketProjectile.transform.forward * 2000.0f);
            MusketProjectile.transform.SetParent(null);

            if (CommandedByPlayer)
            {
                MusketProjectile.GetComponent<MusketProjectile>().ShotBySoldierUnderCommand = true;
            }
            FromCavalryMotor.PistolFireSmoke.SetActive(true);
            FromCavalryMotor.PistolFireParticles.SetActive(true);
            FromCavalryMotor.PistolSmokeCloudParticles.SetActive(true);

            // The effects switch off on staggered timers: fire after 1 second, smoke after 2
            // seconds and the cloud after 5 seconds.
            Invoke("PistolSmokeParticleOff", 2.0f);
            Invoke("PistolFireParticleOff", 1.0f);
            Invoke("PistolSmokeCloudParticleOff", 5.0f);
            // The projectile's layer depends on faction: 17 for faction 1 and 18 otherwise.
            if (Faction == 1)
            {
                MusketProjectile.layer = 17;
            }
            else
            {
                MusketProjectile.layer = 18;
            }
        }
    }

    void PistolSmokeParticleOff()
    {
        FromCavalryMotor.PistolFireSmoke.SetActive(false);
        // Half the time this also plays a CommenceFiring call.
        if (Random.value > 0.5f)
        {
            FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.CommenceFiring);
        }
    }

    void PistolFireParticleOff()
    {
        FromCavalryMotor.PistolFireParticles.SetActive(false);
    }

    void PistolSmokeCloudParticleOff()
    {
        FromCavalryMotor.PistolSmokeCloudParticles.SetActive(false);
    }

}
