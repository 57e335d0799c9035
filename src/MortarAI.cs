/*
 * Runs a mortar's firing cycle without player input. MainTimer wakes every ReloadTime seconds,
 * with random spread, and calls MainProcessAI, which proceeds only when the player is not
 * operating the mortar and either a crew member is present or MortarBargeType is set. Each cycle
 * runs three steps in order. TargetDetection rebuilds Targets from the opposing side's strongholds
 * in the war's active sector within MaxTargetingRange, and TargetSelection picks TargetMain with
 * its squared range. Aiming then turns the mortar, sets barrel elevation from that range and calls
 * MortarControl.FireMortar. Targets, TargetMain and TargetRangeSqr carry results from one step to
 * the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MortarAI : MonoBehaviour
{
    public MortarControl RefMortarControl;

    /// <summary>
    /// MortarControl reads this to spawn the round six units ahead of the barrel instead of 1.25.
    /// </summary>
    public bool MortarSchoonerType;
    /// <summary>
    /// Lets MainProcessAI fire with no crew assigned.
    /// </summary>
    public bool MortarBargeType;

    /// <summary>
    /// Rebuilt from scratch by each TargetDetection call, then stripped of friendly strongholds by
    /// TargetSelection.
    /// </summary>
    public List<GameObject> Targets = new List<GameObject>();
    public List<GameObject> TargetsToRemove = new List<GameObject>();

    /// <summary>
    /// Always compared as a square (500 gives 250000), so no square root is needed per stronghold.
    /// </summary>
    public float MaxTargetingRange = 500f;
    /// <summary>
    /// Squared distance to TargetMain, which Aiming turns into barrel elevation.
    /// </summary>
    public float TargetRangeSqr;
    /// <summary>
    /// Squared distance of the candidate currently checked in the nearest-target search.
    /// </summary>
    private float rangetmp;
    /// <summary>
    /// Set to null at the start of every detection pass. Read by Aiming and by
    /// MortarControl.FireMortar.
    /// </summary>
    public GameObject TargetMain;

    /// <summary>
    /// Base wait in seconds between cycles, before MainTimer's random spread is applied.
    /// </summary>
    private int ReloadTime = 12;                                                // Time until next round
    private int StdReloadTime = 12;

    // Temp
    private float BarrelElevation;

    private IEnumerator MainTimer()
    {
        while (true)
        {
            // ReloadTime is multiplied by a factor from 0.9 to 1.1 and rounded to whole seconds.
            // With 12, this gives 11 to 13 seconds (10.8 rounds to 11, 13.2 to 13). A cycle that
            // skips firing still waits the full delay.
            yield return new WaitForSeconds(Mathf.RoundToInt(ReloadTime * Random.Range(0.9f, 1.1f)));
            // main process
            MainProcessAI();
        }
    }

    private void MainProcessAI()
    {
        // Check if Artillerist or Gunner Exists
        if (!RefMortarControl.PlayerOperating)
        {
            // A barge-type mortar fires with no crew. Any other type needs at least one of the two
            // crew objects, so once both references read null, the mortar stops firing.
            if (MortarBargeType || RefMortarControl.CrewArtillerist != null || RefMortarControl.CrewGunner != null)
            {
                // Explosive Mortar
                TargetDetection();              // Look for Nearest Enemy
                TargetSelection();              // Chance of Hitting Friendly Position
                Aiming();                       // Adjust Barrel Direction
                // Reload
                if (RefMortarControl.CrewArtillerist != null && RefMortarControl.CrewGunner != null)
                {
                    // The full-crew branch scales StdReloadTime by its factor. With the values
                    // shown, both branches give 12 seconds.
                    ReloadTime = Mathf.RoundToInt(StdReloadTime * 1f);
                }
                else { ReloadTime = StdReloadTime; }
            }
        }
    }

    /// <summary>
    /// Clearing TargetMain and Targets first means a cycle with nothing in range ends with no
    /// target, and Aiming then does nothing. Faction 1 searches the Union lists and Faction 2 the
    /// Confederate lists for the sector in WarManager.Instance.ActiveSector. A sector outside 1 to
    /// 11, or any other Faction value, leaves Targets empty.
    /// </summary>
    public void TargetDetection()
    {
        TargetMain = null;
        Targets.Clear();

        // Confederates
        if (RefMortarControl.Faction == 1)
        {
            // Active Sector
            if (WarManager.Instance.ActiveSector == 1)
            {
                for (int x = 0; x <= StrongholdManager.Instance.UnionStrongholdsSector1.Count - 1; x++)
                {
                    // The test is a strict less-than, so a stronghold exactly MaxTargetingRange
                    // away is left out. Every sector branch below repeats this test on its own
                    // list.
                    if ((transform.position - StrongholdManager.Instance.UnionStrongholdsSector1[x].transform.position).sqrMagnitude < MaxTargetingRange * MaxTargetingRange)
                    {
                        Targets.Add(StrongholdManager.Instance.UnionStrongholdsSector1[x]);
                    }
                }
            }
            else if (WarManager.Instance.ActiveSector == 2)
            {
                for (int x = 0; x <= StrongholdManager.Instance.UnionStrongholdsSector2.Count - 1; x++)
                {
                    if ((transform.position - StrongholdManager.Instance.UnionStrongholdsSector2[x].transform.position).sqrMagnitude < MaxTargetingRange * MaxTargetingRange)
                    {
                        Targets.Add(StrongholdManager.Instance.UnionStrongholdsSector2[x]);
                    }
                }
            }
            else if (WarManager.Instance.ActiveSector == 3)
            {
                for (int x = 0; x <= StrongholdManager.Instance.UnionStrongholdsSector3.Count - 1; x++)
                {
                    if ((transform.position - StrongholdManager.Instance.UnionStrongholdsSector3[x].transform.position).sqrMagnitude < MaxTargetingRange * MaxTargetingRange)
                    {
                        Targets.Add(StrongholdManager.Instance.UnionStrongholdsSector3[x]);
                    }
                }
            }
            else if (WarManager.Instance.ActiveSector == 4)
            {
                for (int x = 0; x <= StrongholdManager.Instance.UnionStrongholdsSector4.Count - 1; x++)
                {
                    if ((transform.position - StrongholdManager.Instance.UnionStrongholdsSector4[x].transform.position).sqrMagnitude < MaxTargetingRange * MaxTargetingRange)
                    {
                        Targets.Add(StrongholdManager.Instance.UnionStrongholdsSector4[x]);
                    }
                }
            }
            else if (WarManager.Instance.ActiveSector == 5)
            {
                for (int x = 0; x <= StrongholdManager.Instance.UnionStrongholdsSector5.Count - 1; x++)
                {
                    if ((transform.position - StrongholdManager.Instance.UnionStrongholdsSector5[x].transform.position).sqrMagnitude < MaxTargetingRange * MaxTargetingRange)
                    {
                        Targets.Add(StrongholdManager.Instance.UnionStrongholdsSector5[x]);
                    }
                }
            }
            else if (WarManager.Instance.ActiveSector == 6)
            {
                for (int x = 0; x <= StrongholdManager.Instance.UnionStrongholdsSector6.Count - 1; x++)
                {
                    if ((transform.position - StrongholdManager.Instance.UnionStrongholdsSector6[x].transform.position).sqrMagnitude < MaxTargetingRange * MaxTargetingRange)
                    {
                        Targets.Add(StrongholdManager.Instance.UnionStrongholdsSector6[x]);
                    }
                }
            }
            else if (WarManager.Instance.ActiveSector == 7)
            {
                for (int x = 0; x <= StrongholdManager.Instance.UnionStrongholdsSector7.Count - 1; x++)
                {
                    if ((transform.position - StrongholdManager.Instance.UnionStrongholdsSector7[x].transform.position).sqrMagnitude < MaxTargetingRange * MaxTargetingRange)
                    {
                        Targets.Add(StrongholdManager.Instance.UnionStrongholdsSector7[x]);
                    }
                }
            }
            else if (WarManager.Instance.ActiveSector == 8)
            {
                for (int x = 0; x <= StrongholdManager.Instance.UnionStrongholdsSector8.Count - 1; x++)
                {
                    if ((transform.position - StrongholdManager.Instance.UnionStrongholdsSector8[x].transform.position).sqrMagnitude < MaxTargetingRange * MaxTargetingRange)
                    {
                        Targets.Add(StrongholdManager.Instance.UnionStrongholdsSector8[x]);
                    }
                }
            }
            else if (WarManager.Instance.ActiveSector == 9)
            {
                for (int x = 0; x <= StrongholdManager.Instance.UnionStrongholdsSector9.Count - 1; x++)
                {
                    if ((transform.position - StrongholdManager.Instance.UnionStrongholdsSector9[x].transform.position).sqrMagnitude < MaxTargetingRange * MaxTargetingRange)
                    {
                        Targets.Add(StrongholdManager.Instance.UnionStrongholdsSector9[x]);
                    }
                }
            }
            else if (WarManager.Instance.ActiveSector == 10)
            {
                for (int x = 0; x <= StrongholdManager.Instance.UnionStrongholdsSector10.Count - 1; x++)
                {
                    if ((transform.position - StrongholdManager.Instance.UnionStrongholdsSector10[x].transform.position).sqrMagnitude < MaxTargetingRange * MaxTargetingRange)
                    {
                        Targets.Add(StrongholdManager.Instance.UnionStrongholdsSector10[x]);
                    }
                }
            }
            else if (WarManager.Instance.ActiveSector == 11)
            {
                for (int x = 0; x <= StrongholdManager.Instance.UnionStrongholdsSector11.Count - 1; x++)
                {
                    if ((transform.position - StrongholdManager.Instance.UnionStrongholdsSector11[x].transform.position).sqrMagnitude < MaxTargetingRange * MaxTargetingRange)
                    {
                        Targets.Add(StrongholdManager.Instance.UnionStrongholdsSector11[x]);
                    }
                }
            }
        }
        else if (RefMortarControl.Faction == 2)
        {
            // Active Sector
            if (WarManager.Instance.ActiveSector == 1)
            {
                for (int x = 0; x <= StrongholdManager.Instance.ConfederateStrongholdsSector1.Count - 1; x++)
                {
                    if ((transform.position - StrongholdManager.Instance.ConfederateStrongholdsSector1[x].transform.position).sqrMagnitude < MaxTargetingRange * MaxTargetingRange)
                    {
                        Targets.Add(StrongholdManager.Instance.ConfederateStrongholdsSector1[x]);
                    }
                }
            }
            else if (WarManager.Instance.ActiveSector == 2)
            {
                for (int x = 0; x <= StrongholdManager.Instance.ConfederateStrongholdsSector2.Count - 1; x++)
                {
                    if ((transform.position - StrongholdManager.Instance.ConfederateStrongholdsSector2[x].transform.position).sqrMagnitude < MaxTargetingRange * MaxTargetingRange)
                    {
                        Targets.Add(StrongholdManager.Instance.ConfederateStrongholdsSector2[x]);
                    }
                }
            }
            else if (WarManager.Instance.ActiveSector == 3)
            {
                for (int x = 0; x <= StrongholdManager.Instance.ConfederateStrongholdsSector3.Count - 1; x++)
                {
                    if ((transform.position - StrongholdManager.Instance.ConfederateStrongholdsSector3[x].transform.position).sqrMagnitude < MaxTargetingRange * MaxTargetingRange)
                    {
                        Targets.Add(StrongholdManager.Instance.ConfederateStrongholdsSector3[x]);
                    }
                }
            }
            else if (WarManager.Instance.ActiveSector == 4)
            {
                for (int x = 0; x <= StrongholdManager.Instance.ConfederateStrongholdsSector4.Count - 1; x++)
                {
                    if ((transform.position - StrongholdManager.Instance.ConfederateStrongholdsSector4[x].transform.position).sqrMagnitude < MaxTargetingRange * MaxTargetingRange)
                    {
                        Targets.Add(StrongholdManager.Instance.ConfederateStrongholdsSector4[x]);
                    }
                }
            }
            else if (WarManager.Instance.ActiveSector == 5)
            {
                for (int x = 0; x <= StrongholdManager.Instance.ConfederateStrongholdsSector5.Count - 1; x++)
                {
                    if ((transform.position - StrongholdManager.Instance.ConfederateStrongholdsSector5[x].transform.position).sqrMagnitude < MaxTargetingRange * MaxTargetingRange)
                    {
                        Targets.Add(StrongholdManager.Instance.ConfederateStrongholdsSector5[x]);
                    }
                }
            }
            else if (WarManager.Instance.ActiveSector == 6)
            {
                for (int x = 0; x <= StrongholdManager.Instance.ConfederateStrongholdsSector6.Count - 1; x++)
                {
                    if ((transform.position - StrongholdManager.Instance.ConfederateStrongholdsSector6[x].transform.position).sqrMagnitude < MaxTargetingRange * MaxTargetingRange)
                    {
                        Targets.Add(StrongholdManager.Instance.ConfederateStrongholdsSector6[x]);
                    }
                }
            }
            else if (WarManager.Instance.ActiveSector == 7)
            {
                for (int x = 0; x <= StrongholdManager.Instance.ConfederateStrongholdsSector7.Count - 1; x++)
                {
                    if ((transform.position - StrongholdManager.Instance.ConfederateStrongholdsSector7[x].transform.position).sqrMagnitude < MaxTargetingRange * MaxTargetingRange)
                    {
                        Targets.Add(StrongholdManager.Instance.ConfederateStrongholdsSector7[x]);
                    }
                }
            }
            else if (WarManager.Instance.ActiveSector == 8)
            {
                for (int x = 0; x <= StrongholdManager.Instance.ConfederateStrongholdsSector8.Count - 1; x++)
                {
                    if ((transform.position - StrongholdManager.Instance.ConfederateStrongholdsSector8[x].transform.position).sqrMagnitude < MaxTargetingRange * MaxTargetingRange)
                    {
                        Targets.Add(StrongholdManager.Instance.ConfederateStrongholdsSector8[x]);
                    }
                }
            }
            else if (WarManager.Instance.ActiveSector == 9)
            {
                for (int x = 0; x <= StrongholdManager.Instance.ConfederateStrongholdsSector9.Count - 1; x++)
                {
                    if ((transform.position - StrongholdManager.Instance.ConfederateStrongholdsSector9[x].transform.position).sqrMagnitude < MaxTargetingRange * MaxTargetingRange)
                    {
                        Targets.Add(StrongholdManager.Instance.ConfederateStrongholdsSector9[x]);
                    }
                }
            }
            else if (WarManager.Instance.ActiveSector == 10)
            {
                for (int x = 0; x <= StrongholdManager.Instance.ConfederateStrongholdsSector10.Count - 1; x++)
                {
                    if ((transform.position - StrongholdManager.Instance.ConfederateStrongholdsSector10[x].transform.position).sqrMagnitude < MaxTargetingRange * MaxTargetingRange)
                    {
                        Targets.Add(StrongholdManager.Instance.ConfederateStrongholdsSector10[x]);
                    }
                }
            }
            else if (WarManager.Instance.ActiveSector == 11)
            {
                for (int x = 0; x <= StrongholdManager.Instance.ConfederateStrongholdsSector11.Count - 1; x++)
                {
                    if ((transform.position - StrongholdManager.Instance.ConfederateStrongholdsSector11[x].transform.position).sqrMagnitude < MaxTargetingRange * MaxTargetingRange)
                    {
                        Targets.Add(StrongholdManager.Instance.ConfederateStrongholdsSector11[x]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// About 60% of cycles (Random.value above 0.4) take the nearest enemy stronghold, and the rest
    /// take a random one. Both paths drop strongholds whose StrongpointControl.Faction equals this
    /// mortar's Faction, so every Targets entry must carry a StrongpointControl. TargetMain stays
    /// null when no enemy remains.
    /// </summary>
    private void TargetSelection()
    {
        if (Random.value > 0.4f)
        {
            // The nearest search starts at 500 units squared rather than MaxTargetingRange, so in
            // this branch only strongholds strictly nearer than 500 units can be chosen. Example:
            // enemies at 300 and then 200 units give 90000 and then 40000, and the second replaces
            // the first.
            TargetRangeSqr = 500f * 500f;
            for (int x = 0; x <= Targets.Count - 1; x++)
            {
                if (Targets[x].GetComponent<StrongpointControl>().Faction != RefMortarControl.Faction)
                {
                    rangetmp = (transform.position - Targets[x].transform.position).sqrMagnitude;
                    if (rangetmp < TargetRangeSqr)
                    {
                        TargetMain = Targets[x];
                        TargetRangeSqr = rangetmp;
                    }
                }
                else
                {
                    TargetsToRemove.Add(Targets[x]);
                }
            }
            for (int x = 0; x <= TargetsToRemove.Count - 1; x++)
            {
                Targets.Remove(TargetsToRemove[x]);
            }
        }
        else
        {
            for (int x = 0; x <= Targets.Count - 1; x++)
            {
                if (Targets[x].GetComponent<StrongpointControl>().Faction == RefMortarControl.Faction)
                {
                    TargetsToRemove.Add(Targets[x]);
                }
            }
            for (int x = 0; x <= TargetsToRemove.Count - 1; x++)
            {
                Targets.Remove(TargetsToRemove[x]);
            }
            TargetsToRemove.Clear();
            if (Targets.Count > 0)
            {
                // Random.Range with int arguments excludes the upper bound, so the index runs from
                // 0 to Count - 1.
                TargetMain = Targets[Random.Range(0, Targets.Count)];
                // The squared range is set here too, because Aiming derives elevation from it.
                TargetRangeSqr = (transform.position - TargetMain.transform.position).sqrMagnitude;
            }
        }
    }

    /// <summary>
    /// Runs only when a target exists, so FireMortar's read of TargetMain on the AI path always has
    /// a value when called from here. Rebuilding the rotation from yaw alone drops the pitch that
    /// LookAt gave, which keeps the mortar level.
    /// </summary>
    private void Aiming()
    {
        // Target If Found
        if (TargetMain != null)
        {
            // Aim At Target
            transform.LookAt(TargetMain.transform);
            // Add Wind Sway
            transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y + Random.Range(-4f, 4f), 0);
            // Add Barrel Elevation
            BarrelElevation = 275 + Mathf.Clamp(TargetRangeSqr * 0.00055f * Random.Range(0.85f, 1.15f), 0, 40f);
            // Elevation is 275 plus the squared range times 0.00055, with ±15% spread, and the
            // added amount is capped at 40. As a local X angle, 275 is -85 degrees (near
            // vertical), and larger values lower the barrel. Example: a target 200 units away
            // gives 40000 × 0.00055 = 22, so about 297 (293.7 to 300.3). From about 293 units on,
            // the cap always holds the barrel at 315.
            RefMortarControl.Barrel.transform.localRotation = Quaternion.Euler(BarrelElevation, 0, 0);

            // Fire
            RefMortarControl.FireMortar();
        }
    }

    /// <summary>
    /// ReloadTime is reset before the loop starts. MainTimer's first wait is at least 11 seconds,
    /// so the Invoke adds one early cycle after 1 second.
    /// </summary>
    void Start()
    {
        ReloadTime = StdReloadTime;
        // Timers
        StartCoroutine("MainTimer");            // Periodically Call MainProcess
        Invoke("MainProcessAI", 1f);            // Single Call MainProcess
    }

}
