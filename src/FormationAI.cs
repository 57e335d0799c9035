/*
 * Runs a formation's slow AI. After a random delay of up to half a second, MainTimer ticks every 6
 * seconds. Each tick puts the formation to sleep when it is over 700 units from the player, sends
 * idle formations toward their faction's primary objective, records a retreat position and prunes
 * the target list, sharing the survivors with every soldier. Sleeping hands control to
 * FormationCTRL, whose timer re-enables this component. FixedUpdate separately pulses
 * FormationDetect on for one physics step in every 120.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public class FormationAI : MonoBehaviour
{
    public FormationStats FromFormationStats;
    public FormationMotor FromFormationMotor;
    public FormationCTRL FromFormationCTRL;
    public bool CommandedByPlayer;

    int FixedFrameCount;

    public List<GameObject> Targets = new List<GameObject>();
    /// <summary>
    /// Scratch list filled during TargetAnalysis, so Targets is not changed while its indices are
    /// being walked.
    /// </summary>
    public List<GameObject> TargetsToRemove = new List<GameObject>();

    public GameObject FormationDetect;

    public Vector3 Waypoint;
    public GameObject TargetMain;

    float distance;
    public int Faction;

    public bool StrongholdNear;
    public GameObject Stronghold;

    /// <summary>
    /// Updated each tick except in Opmode 3, so it keeps the position from the tick before the
    /// formation set off for an objective.
    /// </summary>
    public Vector3 RetreatPostion;
    
    public bool MusicianNear;

    RaycastHit RaycastTargetHit;
    bool LineOfSight;

    public GameObject CannonCrewPos;

    public GameObject DisplayText;
    public GameObject DisplayStateText;

    public float TargetDistance = 1000f;

    IEnumerator MainTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(6f);
            
            DisableByPlayerRange();

            StrategicObjectiveCheck();

            if (FromFormationMotor.Opmode != 3)
            {
                RetreatPostion = transform.position;
            }

            if (FromFormationMotor.Opmode != 4 && Targets.Count >= 1)
            {
                TargetAnalysis();
            }
        }
    }

    void DisableByPlayerRange()
    {
        if (FromFormationCTRL.Disabled == false)
        {
            var Range = (this.transform.position - PlayerMotor.Instance.transform.position).magnitude;

            if (Range > 700f)
            {
                FromFormationCTRL.Disabled = true;
                // FormationCTRL polls every 8 seconds and turns this component, the motor and
                // FormationDetect back on once the player is within 700 units.
                FromFormationCTRL.StartCoroutine("MainTimer");

                FromFormationMotor.enabled = false;
                // This cancels a StartMainTimer still pending from Start. Disabling a
                // MonoBehaviour does not stop its coroutines, so the timer is stopped explicitly,
                // and the disabled component also stops running FixedUpdate.
                CancelInvoke("StartMainTimer");
                StopCoroutine("MainTimer");
                this.enabled = false;
                FormationDetect.SetActive(false);
            }
        }
    }

    void StrategicObjectiveCheck()
    {
        if (FromFormationMotor.Opmode == 0)
        {
            if (Faction == 1)
            {
                if (FromFormationMotor.Sector == WarManager.Instance.ActiveSector)
                {
                    if (ConfederacyStrategyManager.Instance.ObjectivePrimary != null)
                    {
                        // The int overload of Random.Range gives offsets from -20 to 19 on x and
                        // z, spreading formations around the objective.
                        Waypoint = ConfederacyStrategyManager.Instance.ObjectivePrimary.transform.position + new Vector3(Random.Range(-20,20), 0f, Random.Range(-20,20));
                        FromFormationMotor.Opmode = 3;
                    }
                    else if (ConfederacyStrategyManager.Instance.InRetreat == true)
                    {
                        Waypoint = RetreatPostion;
                    }
                }
            }
            else if (Faction == 2)
            {
                if (FromFormationMotor.Sector == WarManager.Instance.ActiveSector)
                {
                    if (UnionStrategyManager.Instance.ObjectivePrimary != null)
                    {
                        Waypoint = UnionStrategyManager.Instance.ObjectivePrimary.transform.position + new Vector3(Random.Range(-20,20), 0f, Random.Range(-20,20));
                        FromFormationMotor.Opmode = 3;
                    }
                    else if (UnionStrategyManager.Instance.InRetreat == true)
                    {
                        Waypoint = RetreatPostion;
                    }
                }
            }            
        }
    }

    void TargetAnalysis()
    {
        TargetDistance = 1000f;
        TargetsToRemove.Clear();

        for (int i = 0; i <= Targets.Count - 1; i++)
        {
            // Each non-null target must carry a SoldierMotor, or reading Dead throws.
            if (Targets[i] != null && Targets[i].GetComponent<SoldierMotor>().Dead == false)
            {
                distance = (Targets[i].transform.position - this.transform.position).magnitude;

                if (distance > 60f)
                {
                    TargetsToRemove.Add(Targets[i]);
                }
                else if (distance < 15f)
                {
                    // This fires once per close target. Targets at 10, 40 and 70 units break
                    // formation once, keep the first two and drop the third, leaving two targets
                    // and Opmode 0.
                    FormationManager.Instance.BreakFormationAuto(this.gameObject);
                }
            }
            else
            {
                distance = 1000f;
                TargetsToRemove.Add(Targets[i]);
            }
        }

        for (int i = 0; i <= TargetsToRemove.Count - 1; i++)
        {
            Targets.Remove(TargetsToRemove[i]);
        }

        if (Targets.Count >= 1)
        {
            SendTargetsToSoldier();

            FromFormationMotor.Opmode = 0;    
        }      
    }

    void SendTargetsToSoldier()
    {
        for (int i = 0; i <= (FromFormationStats.Soldiers.Count - 1); i++)
        {
            if (FromFormationStats.Soldiers[i].GetComponent<SoldierAI>() != null)
            {
                // Every soldier gets the same List object, so later pruning here reaches them
                // without resending.
                FromFormationStats.Soldiers[i].GetComponent<SoldierAI>().Targets = Targets;
            }
            else
            {
                // A soldier without SoldierAI is expected to have OfficerAI; otherwise this line
                // throws.
                FromFormationStats.Soldiers[i].GetComponent<OfficerAI>().Targets = Targets;
            }            
        }
    }

    void RaycastTargetLineOfSight()
    {
        if (TargetMain != null)
        {
            Vector3 TargetDirectionTemp;
            // The ray starts 1.6 units along this object's up axis, aims one unit along the
            // target's up axis and reaches 200 units. A miss leaves LineOfSight unchanged.
            TargetDirectionTemp = TargetMain.transform.position + TargetMain.transform.up - (transform.position + transform.up * 1.6f);
            
            if (Physics.Raycast((transform.position + transform.up * 1.6f), TargetDirectionTemp, out RaycastTargetHit, 200f))
            {
                if (Faction == 1)
                {
                    if (RaycastTargetHit.transform.tag == "SoldierN")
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
                    if (RaycastTargetHit.transform.tag == "SoldierS" || RaycastTargetHit.transform.tag == "Player")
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

    public void MoveToFormtion(GameObject Formation)
    {
        // Up to 16 soldiers are accepted: with 15 present, the newcomer takes slot index 15, so
        // UnitPositions needs at least 16 entries. A fuller formation leaves this soldier
        // unchanged.
        if (Formation.GetComponent<FormationStats>().Soldiers.Count <= 15)
        {
            Formation.GetComponent<FormationStats>().Soldiers.Add(this.gameObject);
            this.transform.SetParent(Formation.GetComponent<FormationMotor>().UnitPositions[Formation.GetComponent<FormationStats>().Soldiers.Count - 1].transform);
            this.transform.localPosition = new Vector3(0f, 0f, 0f);
            this.transform.rotation = Formation.transform.rotation;

            GetComponent<SoldierMotor>().InFormation = true;
            GetComponent<SoldierMotor>().Opmode = 0;
            // The motor is taken from the Formation argument.
            GetComponent<SoldierMotor>().FromFormationMotor = Formation.GetComponent<FormationMotor>();

            GetComponent<Rigidbody>().drag = 0f;
        }
        else
        {

        }
    }

    void StartMainTimer()
    {
        // Stopping first keeps a single MainTimer when this runs more than once.
        StopCoroutine("MainTimer");
        StartCoroutine("MainTimer");
    }

    /// <summary>
    /// Re-enabling after a range sleep reruns Start, which schedules another MainTimer.
    /// StartMainTimer stops any earlier one first.
    /// </summary>
    void OnEnable()
    {
        // At spawn Unity calls OnEnable before Start, so the Start body runs twice, yet the two
        // scheduled StartMainTimer calls still leave only one timer.
        Start();
    }

    // Start is called before the first frame update
    void Start()
    {        
        Invoke("StartMainTimer", Random.Range(0f, 0.5f));

        // A random start from 0 to 120 staggers the detection pulses of different formations.
        FixedFrameCount = Random.Range(0,121);

        // Checks the range shortly after spawn instead of waiting for the first 6-second tick.
        Invoke("DisableByPlayerRange", 0.1f);
    }

    void FixedUpdate()
    {
        FixedFrameCount++;

        // Starting at 118, the second step reaches 120 and activates FormationDetect, and the
        // third step turns it off.
        if (FixedFrameCount >= 120)
        {
            FormationDetect.SetActive(true);
            FixedFrameCount = 0;
        }
        else if (FormationDetect.activeSelf == true)
        {
            FormationDetect.SetActive(false);
        }
    }
}
