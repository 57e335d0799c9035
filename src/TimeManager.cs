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
        float delta = (Time.time * TimeFactor + StartHour * 3600);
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
