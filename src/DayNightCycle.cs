/*
 * Drives the sun and sky from TimeManager's TimeOfDay and LightOfDay every frame. Update
 * classifies the time as day or night and calls SetDay or SetNight only when that differs from
 * CycleNr. By day it keeps the sun rig on the player, turns the rotator and sets ambient light and
 * atmosphere; at night it sets ambient light, exposure and atmosphere on the active skybox.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DayNightCycle : MonoBehaviour
{
    public static DayNightCycle Instance;

    public bool Night;

    public Light SunLightDirectional;

    public GameObject SunParent;
    public GameObject SunRotator;

    public GameObject FlareRotator;

    public Material ProceduralSky;
    public Material ProceduralNightSky;

    float SkyExposure;
    float NightSkyExposure;
    public float SkyMaxExposure = 1.5f;
    public float NightSkyExposureMax = 2.5f;

    float AtmosphereThickness;

    public float MaxAtmosphereThickness;

    float AtmosphereThicknessNight;

    public float MaxAtmosphereThicknessNight;

    public float SunIntensityMax;
    public float MoonintensityMax;

    public float AmbientIntensityDay;
    public float AmbientIntensityNight;

    public Color SunDayColor;
    public Color SunNightColor;

    public bool FogOn;
    float FogDensity;
    public float FogStartEndRange;
    public float FogMinDensity;
    public float FogMaxDensity;

    public void SetDay()
    {
        Night = false;

        SunParent.SetActive(true);
        CycleNr = 1;
    }

    public void SetNight()
    {
        Night = true;

        SunParent.SetActive(false);
        CycleNr = 2;
    }

    /// <summary>
    /// 1 is day and 2 is night, and only SetDay and SetNight write it. Comparing against it makes
    /// each switch, including its SunParent toggle, run once per transition rather than every
    /// frame.
    /// </summary>
    int CycleNr = 0;
    float TimeOfDay;
    float LightOfDay;

    IEnumerator MainTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);

            TimeOfDay = TimeManager.Instance.TimeOfDay;
            LightOfDay = TimeManager.Instance.LightOfDay;

            if (FogOn == true)
            {
                FogUpdate();
            }                        

            //One Day Cycle 
            if (CycleNr == 1)
            {
                SunParent.transform.position = PlayerMotor.Player.transform.position;
                SunRotator.transform.localRotation = Quaternion.Euler(0f, 0f, (TimeOfDay * 180 - 90f));
            }
            else if (CycleNr == 2)
            {

            }

            //Day/Night-Switch
            if (TimeOfDay > (360f - 45f)/360f || TimeOfDay < (45f/360f))
            {
                if (CycleNr != 2)
                {
                    SetNight();
                }
            }
            else if (TimeOfDay >= (45f/360f) && TimeOfDay <= (360f - 45f)/360f)
            {
                if (CycleNr != 1)
                {
                    SetDay();
                }
            }
        }
    }

    void FogUpdate()
    {
    }

    void DayUpdate()
    {
        // Ambient light is the day maximum scaled by LightOfDay, so LightOfDay 0.5 gives half of
        // AmbientIntensityDay.
        RenderSettings.ambientIntensity = AmbientIntensityDay * LightOfDay;

        // The sky thins as light fades: LightOfDay 1 gives MaxAtmosphereThickness, and LightOfDay
        // 0 gives 0.35 less.
        AtmosphereThickness = MaxAtmosphereThickness - (1f - LightOfDay) * 0.35f;

        // This writes to whatever material is currently RenderSettings.skybox, which need not be
        // the ProceduralSky field.
        RenderSettings.skybox.SetFloat("_AtmosphereThickness", AtmosphereThickness);
    }

    void NightUpdate()
    {
        RenderSettings.ambientIntensity = AmbientIntensityNight * LightOfDay;

        // Exposure rises with light from a floor of 0.4 times the maximum. With the default 2.5,
        // LightOfDay 0 gives 1.0 and LightOfDay 0.2 gives 1.5.
        NightSkyExposure = (LightOfDay + 0.4f) * NightSkyExposureMax;
        RenderSettings.skybox.SetFloat("_Exposure", NightSkyExposure);

        AtmosphereThicknessNight = MaxAtmosphereThicknessNight + (0.1f * LightOfDay);

        RenderSettings.skybox.SetFloat("_AtmosphereThickness", AtmosphereThicknessNight);
    }

    void Awake()
    {
        Instance = this;

        // TimeOfDay has not been read from TimeManager yet, so it still holds its default 0 and
        // SetNight is chosen. Update re-derives the state on the first frame.
        if (TimeOfDay >= 0.25f && TimeOfDay <= 0.75f)
        {
            SetDay();
        }
        else
        {
            SetNight();
        }
    }

    void Start()
    {
        TimeOfDay = TimeManager.Instance.TimeOfDay;
    }

    void Update()
    {
        TimeOfDay = TimeManager.Instance.TimeOfDay;
        LightOfDay = TimeManager.Instance.LightOfDay;

        //Day/Night-Switch
        if (TimeOfDay > (360f - 45f)/360f || TimeOfDay < (45f/360f))
        {
            // Night is after 315/360 = 0.875 or before 45/360 = 0.125, so 0.9 and 0.1 are night
            // and 0.5 is day.
            if (CycleNr != 2)
            {
                SetNight();
            }
        }
        else if (TimeOfDay >= (45f/360f) && TimeOfDay <= (360f - 45f)/360f)
        {
            if (CycleNr != 1)
            {
                SetDay();
            }
        }

        if (CycleNr == 1)
        {
            SunParent.transform.position = PlayerMotor.Player.transform.position;
            // The angle simplifies to TimeOfDay*240-120: 0.125 gives -90, 0.5 gives 0 and 0.875
            // gives 90. The sun therefore sweeps 180 degrees across the day window.
            SunRotator.transform.localRotation = Quaternion.Euler(0f, 0f, (((TimeOfDay * 480) - 240f) / 2f) );

            DayUpdate();
        }
        else if (CycleNr == 2)
        {
            NightUpdate();
        }
    }
}
