using UnityEngine;
using Xunit;

/// <summary>J45: the game clock, day and night, and the scenery that moves with them.</summary>
public class TimeTests : World
{
    [Fact]
    public void TheClockRunsFromTheTimeFactorAndWrapsItsDaysMonthsAndYears()
    {
        TimeManager time = null;
        Engine.Build(() =>
        {
            time = new GameObject("TimeManager").AddComponent<TimeManager>();
            time.StartHour = 22;
            time.TimeFactor = 3600;
        });

        // An hour a second from 22:00: 3.5 s later it is 01:30 of the second day.
        Engine.Run(3.5f);
        Assert.Equal((1, 1, 0), (time.GameHours, time.GameDays, time.GameMonths));
        Assert.InRange(time.GameMinutes * 60 + time.GameSeconds, 29 * 60, 30 * 60);
        Assert.Equal(90f / 1440f, time.TimeOfDay, 0.001f);
        Assert.Equal(2 * 90f / 1440f, time.LightOfDay, 0.001f);

        // A month a second: at 12.5 s the thirteenth month is the first of the next year.
        time.TimeFactor = 30 * 86400;
        Engine.Run(5f);
        Assert.Equal((8, 15, 22), (time.GameMonths, time.GameDays, time.GameHours));
        Engine.Run(4f);
        Assert.Equal((0, 15, 22), (time.GameMonths, time.GameDays, time.GameHours));
    }

    [Fact]
    public void TheSectorsSunSkyWaterLabelsAndMusicFollowTheClock()
    {
        NewCampaign();
        TimeManager time = TimeManager.Instance;
        DayNightCycle cycle = DayNightCycle.Instance;
        GameObject river = Engine.Find("River");
        Material water = river.GetComponent<WaterTextureAnim>().WaterMaterial;
        Transform sign = Engine.Find("StationSign").transform;

        // The sector starts at eight in the morning, a game minute a second: day, the sun up in the east.
        Assert.InRange(time.TimeOfDay, 8 / 24f, 8.1f / 24f);
        Assert.Equal((8, 0), (time.GameHours, time.GameDays));
        Assert.False(cycle.Night);
        Assert.True(cycle.SunParent.activeSelf);
        Assert.Equal(PlayerMotor.Instance.transform.position, cycle.SunParent.transform.position);
        Assert.Equal(time.TimeOfDay * 240 - 120, Signed(cycle.SunRotator.transform.localEulerAngles.z), 0.5f);
        Assert.Equal(cycle.AmbientIntensityDay * time.LightOfDay, RenderSettings.ambientIntensity, 0.01f);
        Assert.Equal(cycle.MaxAtmosphereThickness - (1 - time.LightOfDay) * 0.35f, RenderSettings.skybox.GetFloat("_AtmosphereThickness"), 0.01f);

        // An hour a second: the sun turns through the day and sets after 21:00.
        time.TimeFactor = 3600;
        Engine.Run(4f);
        Assert.False(cycle.Night);
        Assert.InRange(Signed(cycle.SunRotator.transform.localEulerAngles.z), -5f, 10f);
        for (int i = 0; i < 1000 && !cycle.Night; i++) Engine.Frame();
        Assert.True(cycle.Night);
        Assert.InRange(time.TimeOfDay, 0.875f, 0.88f);
        Assert.False(cycle.SunParent.activeSelf);
        Engine.Run(1f);
        Assert.Equal(cycle.AmbientIntensityNight * time.LightOfDay, RenderSettings.ambientIntensity, 0.01f);
        Assert.Equal((time.LightOfDay + 0.4f) * cycle.NightSkyExposureMax, RenderSettings.skybox.GetFloat("_Exposure"), 0.01f);

        // Day breaks after 03:00.
        for (int i = 0; i < 1000 && cycle.Night; i++) Engine.Frame();
        Assert.False(cycle.Night);
        Assert.InRange(time.TimeOfDay, 0.125f, 0.13f);
        Assert.True(cycle.SunParent.activeSelf);

        // The water rises and falls with its texture, a tenth as fast.
        float y = river.transform.position.y, offset = water.mainTextureOffset.x;
        Engine.Run(1f);
        float dy = river.transform.position.y - y;
        Assert.NotEqual(0f, dy);
        Assert.InRange(river.transform.position.y, -0.31f, 0.01f);
        Assert.Equal(dy * 0.1f, water.mainTextureOffset.x - offset, 0.0001f);

        // The station's sign faces the player's view, the main camera, and grows with its distance.
        Vector3 fromCamera = sign.position - CameraManager.Instance.CameraMain.transform.position;
        Assert.True(Vector3.Angle(fromCamera, sign.forward) < 0.5f);
        Assert.Equal(Mathf.Clamp(fromCamera.magnitude * 0.075f, 1f, 500f), sign.localScale.x, 0.01f);

        // The music has faded, a tenth every half second.
        Assert.InRange(MusicManager.Instance.MusicAudioSource.volume, 0.001f, 0.05f);
        Assert.True(MusicManager.Instance.MusicAudioSource.isPlaying && MusicManager.Instance.MusicAudioSource.clip != null);
        Assert.Empty(TrainTests.ErrorsIn("TimeManager", "DayNightCycle", "WaterTextureAnim", "Text3dRotToCam", "MusicManager"));
    }

    static float Signed(float angle) => angle > 180 ? angle - 360 : angle;
}
