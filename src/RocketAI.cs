/*
 * Target selection and firing for a computer-crewed rocket launcher. A timer that repeats every
 * 14–16 s switches on the Detection object, and that object's trigger fills Targets. One frame
 * window later, TargetAnalysis picks a target, either at random or the nearest, and drops entries
 * that are invalid or out of range. AttackTarget then sets a random barrel angle,
 * RocketControl.Aim turns the launcher, and FireCannon fires 1 s later. FixedUpdate also pulses
 * Detection every 420 physics steps, so Targets keeps filling between analyses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RocketAI : MonoBehaviour
{
    public RocketControl FromRocketControl;
    public GameObject Detection;
    public SphereCollider DetectCol;
    public List<GameObject> Targets = new List<GameObject>();
    public List<GameObject> TargetsToRemove = new List<GameObject>();
    public GameObject TargetMain;
    private SoldierMotor TargetSoldierMotor;
    private CavalryMotor TargetCavalryMotor;
    private CannonControl TargetCannonControl;
    private Gun42PounderControl TargetGun42PounderControl;
    public float MaxTargetDistance;
    public float TargetDistance = 1000;
    private float distance;
    private bool NightDetection;

    private float BarrelElevation;

#pragma warning disable CS0414
    private float HeightDif;
#pragma warning restore CS0414

    int FixedFrameCount;

    /// <summary>
    /// Only runs detection while the launcher is intact, has at least one crew member, and is not
    /// being operated or carried by the player.
    /// </summary>
    IEnumerator MainTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(14f, 16f));
            if (!FromRocketControl.Destroyed)
            {
                DayNightChange();
                if (FromRocketControl.CrewGunner != null || FromRocketControl.CrewArtillerist != null)
                {
                    if (!FromRocketControl.PlayerOperating && !FromRocketControl.PlayerMoving)
                    {
                        DetectTargets();
                    }
                }
            }
        }
    }

    /// <summary>
    /// RocketControl.FireShot starts this by name when the player fires. StopCoroutine by the same
    /// name ends it after one pass, so each shot gives exactly one reload of 8–10 s.
    /// </summary>
    IEnumerator PlayerReloadTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(8f, 10f));
            if (!FromRocketControl.Destroyed)
            {
                FromRocketControl.PlayerReloaded = true;
                GameMainUI.Instance.FireCannonButton.SetActive(true);
            }
            StopCoroutine("PlayerReloadTimer");
        }
    }

    /// <summary>
    /// Keeps NightDetection equal to DayNightCycle's Night flag.
    /// </summary>
    void DayNightChange()
    {
        if (DayNightCycle.Instance.Night == true)
        {
            if (NightDetection == false)
            {
                NightDetection = true;
            }
        }
        else if (NightDetection == true)
        {
            NightDetection = false;
        }
    }

    void DetectTargets()
    {
        Detection.SetActive(true);
        // Analysis runs at the same moment Detection is switched off, so it sees whatever the
        // trigger added during that short active window.
        Invoke("DisableDetection", 0.033f);
        Invoke("TargetAnalysisLogic", 0.033f);
    }

    void DisableDetection()
    {
        Detection.SetActive(false);
    }

    void TargetAnalysisLogic()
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

    /// <summary>
    /// TargetDistance starts at 1000 each pass, so only targets closer than 1000 can become
    /// TargetMain in the nearest-target scan. TargetsToRemove is cleared each pass and holds the
    /// entries to drop this time.
    /// </summary>
    void TargetAnalysis()
    {
        TargetDistance = 1000f;
        TargetsToRemove.Clear();
        TargetMain = null;

        // Half of the analyses pick a random entry instead of the nearest one. The cached
        // component fields are not cleared on this path, which is why they are fetched again after
        // the removals below.
        if (UnityEngine.Random.value < 0.5f)
        {
            TargetMain = Targets[UnityEngine.Random.Range(0, Targets.Count - 1)];
            if (TargetMain != null)
            {
                TargetDistance = (TargetMain.transform.position - transform.position).magnitude;
                if (TargetDistance > MaxTargetDistance)
                {
                    TargetsToRemove.Add(TargetMain);
                }
                if (TargetMain.GetComponent<SoldierMotor>() != null)
                {
                    TargetSoldierMotor = TargetMain.GetComponent<SoldierMotor>();
                }
                else if (TargetMain.GetComponent<CavalryMotor>() != null)
                {
                    TargetCavalryMotor = TargetMain.GetComponent<CavalryMotor>();
                }
                else if (TargetMain.GetComponent<CannonControl>() != null)
                {
                    TargetCannonControl = TargetMain.GetComponent<CannonControl>();
                }
                else if (TargetMain.GetComponent<Gun42PounderControl>() != null)
                {
                    TargetGun42PounderControl = TargetMain.GetComponent<Gun42PounderControl>();
                }
            }
        }
        else
        {
            // Example with MaxTargetDistance 400: a living soldier at 300 makes TargetDistance
            // 300, cavalry at 150 replaces it, and a destroyed (null) entry gets distance 1000 and
            // is removed without being chosen. The cavalry at 150 becomes TargetMain.
            for (int i = 0; i <= Targets.Count - 1; i++)
            {
                // The cannon caches are cleared for each entry, so after the loop they only
                // reflect the last entry checked.
                TargetCannonControl = null;
                TargetGun42PounderControl = null;
                if (Targets[i] != null)
                {
                    if (Targets[i].GetComponent<SoldierMotor>() != null && Targets[i].GetComponent<SoldierMotor>().Dead == false)
                    {
                        distance = (Targets[i].transform.position - transform.position).magnitude;
                        TargetSoldierMotor = Targets[i].GetComponent<SoldierMotor>();
                        if (distance > MaxTargetDistance)
                        {
                            TargetsToRemove.Add(Targets[i]);
                        }
                    }
                    else if (Targets[i].GetComponent<CavalryMotor>() != null && Targets[i].GetComponent<CavalryMotor>().Dead == false)
                    {
                        distance = (Targets[i].transform.position - transform.position).magnitude;
                        TargetCavalryMotor = Targets[i].GetComponent<CavalryMotor>();
                        if (distance > MaxTargetDistance)
                        {
                            TargetsToRemove.Add(Targets[i]);
                        }
                    }
                    else if (Targets[i].GetComponent<CannonControl>() != null)
                    {
                        distance = (Targets[i].transform.position - transform.position).magnitude;
                        TargetCannonControl = Targets[i].GetComponent<CannonControl>();
                        if (distance > MaxTargetDistance)
                        {
                            TargetsToRemove.Add(Targets[i]);
                        }
                    }
                    else if (Targets[i].GetComponent<Gun42PounderControl>() != null)
                    {
                        distance = (Targets[i].transform.position - transform.position).magnitude;
                        TargetGun42PounderControl = Targets[i].GetComponent<Gun42PounderControl>();
                        if (distance > MaxTargetDistance)
                        {
                            TargetsToRemove.Add(Targets[i]);
                        }
                    }
                    else
                    {
                        // An entry with none of the four components, or a dead soldier or cavalry,
                        // is dropped. Its distance of 1000 keeps it from becoming the nearest.
                        distance = 1000;
                        TargetsToRemove.Add(Targets[i]);
                    }
                }
                else
                {
                    distance = 1000;
                    TargetsToRemove.Add(Targets[i]);
                }

                if (TargetDistance > distance)
                {
                    TargetDistance = distance;
                    TargetMain = Targets[i];
                }
            }
        }

        // Removal happens after the loop, so Targets is not changed while it is being indexed.
        for (int i = 0; i <= TargetsToRemove.Count - 1; i++)
        {
            Targets.Remove(TargetsToRemove[i]);
        }

        // A target chosen but also found out of range or invalid is not attacked. All four
        // components are read again from TargetMain, so stale caches from earlier passes cannot
        // decide the branch.
        if (TargetMain != null && !TargetsToRemove.Contains(TargetMain))
        {
            TargetSoldierMotor = TargetMain.GetComponent<SoldierMotor>();
            TargetCavalryMotor = TargetMain.GetComponent<CavalryMotor>();
            TargetCannonControl = TargetMain.GetComponent<CannonControl>();
            TargetGun42PounderControl = TargetMain.GetComponent<Gun42PounderControl>();
            if (TargetSoldierMotor != null && TargetSoldierMotor.Dead == false)
            {
                // Targets 5 units or closer are neither attacked nor sent to StopAttack. They are
                // simply left for the next pass.
                if (TargetDistance > 5)
                {
                    AttackTarget();
                    FromRocketControl.Aim();
                }
            }
            else if (TargetCavalryMotor != null && TargetCavalryMotor.Dead == false)
            {
                if (TargetDistance > 5)
                {
                    AttackTarget();
                    FromRocketControl.Aim();
                }
            }
            else if (TargetCannonControl != null || TargetGun42PounderControl != null || TargetMain.tag == "Player")
            {
                if (TargetDistance > 5)
                {
                    AttackTarget();
                    FromRocketControl.Aim();
                }
            }
            else
            {
                TargetMain = null;
                StopAttack();
            }
        }
        else
        {
            TargetMain = null;
            StopAttack();
        }
    }

    void AttackTarget()
    {
        if (TargetMain.tag != "Player")
        {
            // A target that turned dead is removed and analysis is tried again in 1 s, rather than
            // firing at it.
            if (TargetMain.GetComponent<SoldierMotor>() != null && TargetMain.GetComponent<SoldierMotor>().Dead == false
                || TargetMain.GetComponent<CavalryMotor>() != null && TargetMain.GetComponent<CavalryMotor>().Dead == false
                || TargetCannonControl != null
                || TargetGun42PounderControl != null)
            {
                FromRocketControl.Opmode = 1;
                AdjustBarrelElevation();
                Invoke("FireCannon", 1f);
            }
            else
            {
                Targets.Remove(TargetMain);
                Invoke("TargetAnalysisLogic", 1f);
            }
        }
        else
        {
            FromRocketControl.Opmode = 1;
            AdjustBarrelElevation();
            Invoke("FireCannon", 1f);
        }
    }

    void AdjustBarrelElevation()
    {
        BarrelElevation = Random.Range(-10f, 10f);
        // The elevation is random, not computed from range: a base of -10 to 10 plus a jitter of
        // -1 to 1 gives a pitch of -11 to 11 degrees, with a yaw jitter of up to 1 degree. The
        // angles are local, relative to the carriage that Aim rotates.
        FromRocketControl.BarrelObject.transform.localEulerAngles = new Vector3(BarrelElevation + Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0);
    }

    void FireCannon()
    {
        // Every AI shot uses a 12 s fuse.
        FromRocketControl.FireShot(12f);
    }

    void StopAttack()
    {

    }

    private void Start()
    {
        StartCoroutine("MainTimer");
        // Random.Range(0, 421) gives a start phase of 0 to 420, which spreads the detection pulses
        // of different launchers over the 420-step cycle.
        FixedFrameCount = UnityEngine.Random.Range(0, 421);
    }

    private void FixedUpdate()
    {
        FixedFrameCount += 1;
        // At Unity's default fixed step of 0.02 s, 420 steps is 8.4 s. Detection is switched off
        // again on the next step, so this also shortens any window opened by DetectTargets.
        if (FixedFrameCount >= 420)
        {
            Detection.SetActive(true);
            FixedFrameCount = 0;
        }
        else if (Detection.activeSelf == true)
        {
            Detection.SetActive(false);
        }
    }
}
