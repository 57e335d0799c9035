/*
 * Drives an unmanned train at random while keeping it near where it started. Start records the
 * start position and, when the faction condition there holds, sets reverse power and starts two
 * loops. A slow loop, every 10 to 59 seconds, may change the throttle, flip direction or start the
 * engine. A one-second loop turns the train back when it strays too far. Both loops skip their
 * work while the player drives or a return is in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrainAI : MonoBehaviour
{
    public TrainEngine RefTrainEngine;

    public Vector3 StartPosition;
    public float RangeAllowedFromStartPos = 500;
    public bool ReturningToStartPosition;

    // Use this for initialization
    void Start()
    {

        StartPosition = transform.position;

        if(RefTrainEngine.Faction == 1 && GameManager.Instance.UnionFaction == true || RefTrainEngine.Faction == 2 && GameManager.Instance.UnionFaction == false)
        {

            RefTrainEngine.ReversePower = true;

            // Coroutines are started by name, so renaming either method stops it without a compile
            // error.
            StartCoroutine("MainTimer");
            StartCoroutine("MainTimerFast");
        }
    }

    // Main Timers
    IEnumerator MainTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(10, 60));

            if(RefTrainEngine.PlayerDriving == false && ReturningToStartPosition == false)
            {
                UpdateTrainAI();
            }
        }
    }

    IEnumerator MainTimerFast()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);

            if (RefTrainEngine.PlayerDriving == false && ReturningToStartPosition == false)
            {
                CheckDistanceToStartPosition();
            }
        }
    }


    void UpdateTrainAI()
    {
        if(RefTrainEngine.TrainStarted == true)
        {
            if(Random.value > 0.25f)
            {
                
                // In 75% of ticks the throttle becomes a random value from 0 to 0.7; otherwise the
                // train is stopped.
                RefTrainEngine.SpeedControlAI = Random.Range(0f, 0.7f);
            }
            else
            {
                
                RefTrainEngine.SpeedControlAI = 0;
            }

            // Direction flips with 60% probability each tick, independent of the throttle just
            // chosen.
            if(Random.value > 0.4f)
            {
                if (RefTrainEngine.ReversePower == false)
                {
                    

                    RefTrainEngine.ReversePower = true;
                }
                else
                {
                    

                    RefTrainEngine.ReversePower = false;
                }
            }
        }
        else
        {
            if(Random.value < 0.5f)
            {
                // A stopped train starts, with 50% chance per tick, only when the player is within
                // 600 units, compared as the squared distance 360000.
                if((transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude < 360000)
                {
                    RefTrainEngine.StartTrain();
                }
            }
        }
    }

    void CheckDistanceToStartPosition()
    {
        // Squared distances avoid a square root: the default range of 500 compares against 250000.
        if ((transform.position - StartPosition).sqrMagnitude > (RangeAllowedFromStartPos * RangeAllowedFromStartPos))
        {
            // Reverse is chosen when the start lies behind the train's forward axis, e.g. a start
            // 600 units directly behind gives a negative dot product and ReversePower true.
            RefTrainEngine.ReversePower = Vector3.Dot(StartPosition - transform.position, transform.forward) < 0f;
            // Points the power back toward the start, then suspends checks for 40 s so the turn is
            // not undone by the next check. Afterwards SpeedControlAI is set to 0.
            ReturningToStartPosition = true;
            Invoke("StopReturningToStartPosition", 40);
        }
    }

    /// <summary>
    /// Called only through the Invoke above, by name, so renaming it breaks the return timeout.
    /// </summary>
    void StopReturningToStartPosition()
    {
        ReturningToStartPosition = false;
        RefTrainEngine.SpeedControlAI = 0;
    }



}
