/*
 * Advances a field once per second in MainTimer. Maturity grows only while SlavesWorking is above
 * zero, and terrain changes fire once each at fixed maturity thresholds. From maturity 80, each
 * tick adds SlavesWorking units to Yield and to the matching ResManager crop until Yield reaches
 * YieldPotential, when ResetCycle starts the next cycle. FieldDetect triggers write SlavesWorking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FieldControl : MonoBehaviour
{
    public int FieldIdNr;
    public int FieldType;
    public int GrowTime;
    public float YieldPotential;
    public float Yield;
    public float Maturity;
    public float SoilMoisture;
    public int FieldState;
    int HarvestCount;
    bool SeedlingsRemoved;
    bool SeedlingsPlanted;
    bool TerrainTexChanged;
    public int SlavesWorking;

    IEnumerator MainTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);

            GrowTime++;

            if (SlavesWorking > 0)
            {
                // Maturity grows by one per second however many are working, so reaching 80 takes
                // 80 worked seconds.
                Maturity++;

                if (TerrainTexChanged == false)
                {
                    TerrainModManager.Instance.PlowField(transform.position);
                    // ResetCycle does not clear TerrainTexChanged, so plowing happens only once
                    // per field.
                    TerrainTexChanged = true;
                }
            }

            if (Maturity > 5f)
            {
                if (SeedlingsPlanted == false)
                {
                    TerrainModManager.Instance.PlantSeedlings(transform.position);
                    SeedlingsPlanted = true;
                }
            }

            if (Maturity >= 15f)
            {
                if (SeedlingsRemoved == false)
                {
                    // FieldType 1 to 4 becomes the zero-based index 0 to 3.
                    TerrainModManager.Instance.FieldGrowth(transform.position, FieldType - 1);
                    SeedlingsRemoved = true;
                }

                if (FieldState <= 1)
                {
                    FieldState = 2;
                }
            }

            if (Maturity >= 80f)
            {
                if (YieldPotential > Yield)
                {
                    // Yield can pass YieldPotential: at 48 with 3 workers it becomes 51, and the
                    // next tick resets the cycle.
                    Yield += SlavesWorking;
                    HarvestCount += SlavesWorking;
                    AddCropToRes(SlavesWorking);

                    if (HarvestCount >= 5)
                    {
                        TerrainModManager.Instance.FieldHarvest(transform.position, FieldType - 1);
                        // HarvestCount is set to 0 rather than reduced by 5, so with 3 workers it
                        // goes 3, then 6, then 0.
                        HarvestCount = 0;
                    }
                }
                else
                {
                    ResetCycle();
                }

                if (FieldState <= 2)
                {
                    FieldState = 3;
                }
            }
        }
    }

    /// <summary>
    /// FieldType values outside 1 to 4 add nothing.
    /// </summary>
    void AddCropToRes(float amount)
    {
        if (FieldType == 1)
        {
            ResManager.Instance.CottonRaw += amount;
        }
        else if (FieldType == 2)
        {
            ResManager.Instance.TobaccoRaw += amount;
        }
        else if (FieldType == 3)
        {
            ResManager.Instance.SugarRaw += amount;
        }
        else if (FieldType == 4)
        {
            ResManager.Instance.Yams += amount;
        }
    }

    void ResetCycle()
    {
        GrowTime = 0;
        Maturity = 0f;
        YieldPotential = 50f;

        SeedlingsPlanted = false;
        SeedlingsRemoved = false;

        QuickTextUI.Instance.SetText("Field Harvested");

        Yield = 0f;
    }

    // Start is called before the first frame update
    void Start()
    {
        Yield = 0f;
        YieldPotential = 50f;

        StartCoroutine("MainTimer");

        // The int overload excludes the upper bound, giving a value from 10 to 20.
        SoilMoisture = Random.Range(10, 21);
    }
}
