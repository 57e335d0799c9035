/*
 * Wakes a formation that FormationAI put to sleep. Every 8 seconds it measures the distance to
 * PlayerMotor.PlayerPos. Under 700 units it clears Disabled, re-enables FormationAI, its
 * FormationDetect and the motor, and then stops its own timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public class FormationCTRL : MonoBehaviour
{
    public FormationAI FromFormationAI;
    public FormationMotor FromFormationMotor;

    public bool Disabled;

    IEnumerator MainTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(8f);

            float playerdistance = (transform.position - PlayerMotor.PlayerPos).magnitude;

            if (playerdistance < 700f)
            {
                Disabled = false;

                if (FromFormationAI != null)
                {
                    FromFormationAI.FormationDetect.SetActive(true);
                    // Re-enabling FormationAI runs its OnEnable, which restarts its 6-second
                    // timer.
                    FromFormationAI.enabled = true;
                }
                else if (FromFormationAI != null)
                {
                    FromFormationAI.enabled = true;
                }
                
                FromFormationMotor.enabled = true;

                StopCoroutine("MainTimer");
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }
}
