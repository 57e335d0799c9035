using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Derives the game clock from real time; each component wraps, with 30-day months and 12-month
/// years.
/// </summary>
public class TimeManager : MonoBehaviour
{
    public static TimeManager Instance;

    public int StartHour = 0;
    // Game seconds a loaded clock is set on by, so it goes on from the saved time.
    public float LoadedTime = 0;

    public int GameSeconds = 0;
    public int GameMinutes = 0;
    public int GameHours = 0;
    public int GameDays = 0;
    public int GameMonths = 0;

    public int TimeFactor = 1000000;

    public float LightOfDay;
    public float TimeOfDay;

    void Awake()
    {
        Instance = this;
        TimeUpdate();
    }

    // Start is called once in the beginning before Update
    void Start()
    {

    }

    void TimeUpdate()
    {
        //General Time Setting
        float delta = (Time.time * TimeFactor + StartHour * 3600 + LoadedTime);
        GameSeconds = (int)(delta % 60);
        GameMinutes = (int)(delta / 60 % 60);
        GameHours = (int)(delta / 3600 % 24);
        GameDays = (int)(delta / 86400 % 30);
        GameMonths = (int)(delta / (30.0f * 86400) % 12);

        // Fraction of the day in 0..1, e.g. 06:00 gives 0.25.
        TimeOfDay = ((GameMinutes + (GameHours * 60) + (GameSeconds + Time.deltaTime) / 60.0f)) / 1440.0f;
        // Light rises 0 to 1 from midnight to noon and falls back, e.g. 0.25 gives 0.5.
        LightOfDay = Mathf.PingPong(TimeOfDay, 0.5f) * 2;
    }

    /// <summary>
    /// A load writes the saved clock into GameMonths..GameMinutes; this sets LoadedTime so the next
    /// TimeUpdate yields that time instead of the clock derived afresh.
    /// </summary>
    public void GoOnFromLoadedTime()
    {
        LoadedTime = (((GameMonths * 30 + GameDays) * 24 + GameHours) * 60 + GameMinutes) * 60 - Time.time * TimeFactor - StartHour * 3600;
    }

    IEnumerator MainTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            TimeUpdate();
        }
    }
    // Update is called every frame, if the MonoBehaviour is enabled
    void Update()
    {
        TimeUpdate();
    }

}
