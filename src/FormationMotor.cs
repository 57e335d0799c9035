/*
 * Moves a formation object with Rigidbody forces and rearranges its unit slots (indices 0 to 15)
 * between layouts. Start caches the line layout from the slots' placed positions and derives the
 * column layout from it. Line, Coloumn and Wedge then raise a lerp flag, and Update follows that
 * flag for three seconds. Update also steers toward the player or a waypoint according to Opmode,
 * using the SlopeFactor that FixedUpdate refreshes every tenth physics step. Once a second,
 * MainTimer updates NearPlayer and, when idle, randomizes SpeedCurrent and RotationSpeed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class FormationMotor : MonoBehaviour
{
    public FormationStats FromFormationStats;
    public FormationAI FromFormationAI;

    /// <summary>
    /// Start reads every slot from 0 to 15, so each must be assigned before it runs.
    /// </summary>
    public GameObject[] UnitPositions = new GameObject[16];
    /// <summary>
    /// Update reads the line, column and wedge arrays at indices 0 to 15.
    /// </summary>
    public Vector3[] UnitLinePositions = new Vector3[17];
    public Vector3[] UnitColumnPositions = new Vector3[17];
    public Vector3[] UnitWedgePositions = new Vector3[17];
    public Vector3[] UnitWedgeInvertedPositions = new Vector3[17];
    public Vector3[] UnitLineLoosePositions = new Vector3[17];
    public Vector3[] UnitWedgeLoosePositions = new Vector3[17];
    public Vector3[] UnitWedgeLooseInvertedPositions = new Vector3[17];

    public Vector3 TargetWaypoint;
    private Vector3 StartPos;
    private float WaypointAreaRange = 2f;

    private float RandomRotationSpeed;

    public bool NearPlayer;
    public float Speed;
    public float SpeedMultiplier;
    public float RotationSpeed;
    private float rotationlastframe;

    public int FormationState;//1 = Line, 2 = Colom, 3 = Wedge
    public int Opmode;//0 = idle, 1 = Follow, 2 = Move, 3 = Move to loose

    private float SpeedCurrent;
    public Rigidbody FormationRigidbody;

    public int Sector;

    private bool LineLerp;
    private bool ColoumnLerp;
    private bool WedgeLerp;
    private float t;

    private RaycastHit RayHitDown;
    private int raycastcounter;
    public float SlopeAngle;
    public float SlopeFactor;


    /// <summary>
    /// Arrival is a square test: X and Z must each be within 2 units of TargetWaypoint, and height
    /// is ignored. On arrival only the Follow mode is switched back to idle.
    /// </summary>
    private void CheckWaypointNear()
    {
        if (transform.position.x - TargetWaypoint.x < WaypointAreaRange)
        {
            if (transform.position.x - TargetWaypoint.x > -WaypointAreaRange)
            {
                if (transform.position.z - TargetWaypoint.z < WaypointAreaRange)
                {
                    if (transform.position.z - TargetWaypoint.z > -WaypointAreaRange)
                    {
                        if (Opmode == 1)
                        {
                            Opmode = 0;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears each slot's local rotation, then starts a three-second lerp back to the cached line
    /// layout.
    /// </summary>
    public void Line()
    {
        FormationState = 1;
        foreach (GameObject position in UnitPositions)
        {
            if (position != null)
            {
                position.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
        }
        t = 0;
        LineLerp = true;
        Invoke("StopLineLerp", 3);
    }
    private void StopLineLerp()
    {
        LineLerp = false;
    }

    public void Coloumn()
    {
        // Only LineLerp is cleared here. Update checks Line, then Column, then Wedge, so a wedge
        // lerp that is still running yields to the column lerp.
        t = 0;
        LineLerp = false;
        ColoumnLerp = true;
        Invoke("StopColoumnLerp", 3);
        FormationState = 2;
    }
    private void StopColoumnLerp()
    {
        ColoumnLerp = false;
    }

    public void Wedge()
    {
        foreach (GameObject position in UnitPositions)
        {
            // Slot rotations are reset only when the formation is leaving the column layout.
            if (position != null && FormationState == 2)
            {
                position.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
        }
        t = 0;
        LineLerp = false;
        WedgeLerp = true;
        Invoke("StopWedgeLerp", 3);
        FormationState = 3;
    }
    private void StopWedgeLerp()
    {
        WedgeLerp = false;
    }
    IEnumerator MainTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            // NearPlayer uses the full 3D distance, with a threshold of 15 units.
            var followrelativePos = PlayerMotor.PlayerPos - transform.position;
            if (followrelativePos.magnitude < 15)
            {
                NearPlayer = true;
            }
            else
            {
                NearPlayer = false;
            }
            if (Opmode == 0)
            {
                // In idle, SpeedCurrent is an integer from 60 to 99 with a 60% chance and 0
                // otherwise. RotationSpeed is drawn within plus or minus 0.3 with a 40% chance and
                // 0 otherwise.
                if (Random.value > 0.4)
                {
                    SpeedCurrent = Random.Range(60, 100);
                }
                else
                {
                    SpeedCurrent = 0;
                }
                if (Random.value >= 0.60f)
                {
                    RotationSpeed = Random.Range(-0.3f, 0.3f);
                }
                else
                {
                    RotationSpeed = 0;
                }
            }
        }
    }
    /// <summary>
    /// The formation leaves the near list before the buttons are rebuilt, so the refresh no longer
    /// sees it; it then leaves the full list and is destroyed.
    /// </summary>
    public void DestroyFormation()
    {
        FormationManager.Instance.FormationsNear.Remove(gameObject);
        FormationManager.Instance.UddateFormationButtons();
        FormationManager.Instance.Formations.Remove(gameObject);
        Destroy(gameObject);
    }
    private void Start()
    {
        FormationState = 1;
        StartCoroutine("MainTimer");

        for (int i = 0; i <= 15; i++)
        {
            UnitLinePositions[i] = UnitPositions[i].transform.localPosition;
        }
        for (int i = 0; i <= 15; i++)
        {
            // The column layout swaps each line slot's X and Z, so (3, 0, -1) becomes (-1, 0, 3).
            UnitColumnPositions[i] = new Vector3(UnitPositions[i].transform.localPosition.z, UnitPositions[i].transform.localPosition.y, UnitPositions[i].transform.localPosition.x);
        }
        StartPos = transform.position;
    }
    private void FixedUpdate()
    {
        raycastcounter++;
        // The ground ray is cast only every tenth physics step and only while moving; idle keeps
        // the flat values.
        if (raycastcounter >= 10)
        {
            if (Opmode != 0)
            {
                if (Physics.Raycast(transform.position, -Vector3.up, out RayHitDown, 1.5f))
                {
                    if (RayHitDown.transform.tag == "Terrain")
                    {
                        // On flat ground the normal is at 90 degrees to -forward, giving a factor
                        // of 1. On a 30 degree rise ahead the angle is 60 and the factor 1.5; on a
                        // 30 degree drop it is 120 and 0.75. Forces use the factor squared, giving
                        // 2.25 and about 0.56.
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
                        // Any surface not tagged Terrain counts as a 40 degree angle, with factor
                        // 1.25 (1.5625 once squared).
                        SlopeAngle = 40;
                        SlopeFactor = 1.25f;
                    }
                }
                else
                {
                    SlopeAngle = 90;
                    SlopeFactor = 1;
                }
            }
            else
            {
                SlopeAngle = 90;
                SlopeFactor = 1;
            }
            raycastcounter = 0;
        }
    }
    void Update()
    {
        if (LineLerp)
        {
            // t grows by 0.1 per second, and each frame lerps from the current position rather
            // than a fixed start, so slots close in geometrically. By the three-second stop t is
            // about 0.3, and SmoothStep then covers about 0.22 of the remaining gap per frame.
            t += Time.deltaTime * 0.1f;
            for (int i = 1; i <= 15; i++)
            {
                UnitPositions[i].transform.localPosition = Vector3.Lerp(UnitPositions[i].transform.localPosition, UnitLinePositions[i], Mathf.SmoothStep(0, 1, t));
            }
        }
        else if (ColoumnLerp)
        {
            t += Time.deltaTime * 0.1f;
            for (int i = 0; i <= 15; i++)
            {
                UnitPositions[i].transform.localPosition = Vector3.Lerp(UnitPositions[i].transform.localPosition, UnitColumnPositions[i], Mathf.SmoothStep(0, 1, t));
            }
        }
        else if (WedgeLerp)
        {
            t += Time.deltaTime * 0.1f;
            for (int i = 0; i <= 15; i++)
            {
                if (UnitPositions[i] != null)
                {
                    // The wedge lerp uses t directly, without SmoothStep, and skips unassigned
                    // slots.
                    UnitPositions[i].transform.localPosition = Vector3.Lerp(UnitPositions[i].transform.localPosition, UnitWedgePositions[i], t);
                }
            }
        }

        if (Opmode == 0)// Idle
        {
        }
        else if (Opmode == 1)//Follow
        {
            // The player position is flattened to this object's height so the look rotation stays
            // level. The formation turns at up to 60 degrees per second and is pushed only while
            // it is more than 8 units away.
            Vector3 relativePos = new Vector3(PlayerMotor.PosX, transform.position.y, PlayerMotor.PosZ) - transform.position;
            Quaternion rotation = Quaternion.LookRotation(relativePos);

            transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, Time.deltaTime * 60);

            if (relativePos.magnitude > 8)
            {
                if (FormationState == 1)
                {
                    // Force per frame is scaled by deltaTime, SlopeFactor squared, SpeedMultiplier
                    // and a mode constant that is lower for the line layout than for the others.
                    FormationRigidbody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * SlopeFactor * 220000f * SpeedMultiplier);
                }
                else
                {
                    FormationRigidbody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * SlopeFactor * 300000f * SpeedMultiplier);
                }
            }
        }
        else if (Opmode == 2)//Move
        {
        }
        else if (Opmode == 3)//Move to loose
        {
            Vector3 relativePos = new Vector3(TargetWaypoint.x, transform.position.y, TargetWaypoint.z) - transform.position;
            Quaternion rotation = Quaternion.LookRotation(relativePos);
            // Waypoint mode sets the heading outright instead of turning gradually, adding the
            // RandomRotationSpeed offset.
            transform.eulerAngles = new Vector3(rotation.eulerAngles.x, rotation.eulerAngles.y + RandomRotationSpeed * Time.deltaTime * 100, rotation.eulerAngles.z);

            if (relativePos.magnitude > 8)
            {
                if (FormationState == 1)
                {
                    FormationRigidbody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * SlopeFactor * 260000f * SpeedMultiplier);
                }
                else
                {
                    FormationRigidbody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * SlopeFactor * 350000f * SpeedMultiplier);
                }
            }
        }
        // Speed reads RotationSpeed before it is recomputed below, so it adds the previous frame's
        // turn rate or the value MainTimer last set. The turn rate is the yaw change times
        // deltaTime times 50, so a 2 degree change at deltaTime 0.02 gives 2.
        Speed = FormationRigidbody.velocity.magnitude + RotationSpeed;
        RotationSpeed = Mathf.Abs((rotationlastframe - transform.eulerAngles.y) * Time.deltaTime * 50);
        rotationlastframe = transform.eulerAngles.y;
    }
}
