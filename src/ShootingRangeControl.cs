/*
 * While the player is inside this trigger, shows the shooting range panel and target marker. A
 * quarter-second coroutine copies BootCampManager's hit count into the TargetsHit text until the
 * player leaves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShootingRangeControl : MonoBehaviour
{
    /// <summary>
    /// Stops duplicate enter or exit events from starting or stopping the timer twice.
    /// </summary>
    public bool PlayerNear;

    public GameObject TargetDummyMarker;

    public List<GameObject> TargetDummies = new List<GameObject>();

    private void OnTriggerEnter(Collider target)
    {
        if (target.tag == "Player")
        {
            if (!PlayerNear)
            {
                PlayerNear = true;
                PlayerAtShootingRange();
            }
        }
    }

    private void OnTriggerExit(Collider target)
    {
        if (target.tag == "Player")
        {
            if (PlayerNear)
            {
                PlayerNear = false;
                PlayerLeftShootingRange();
            }
        }
    }

    private void PlayerAtShootingRange()
    {
        GameMainUI.Instance.ShootingRangeUI.SetActive(true);
        TargetDummyMarker.SetActive(true);
        // Started by name because StopCoroutine is given the same string on exit.
        StartCoroutine("MainTimer");
    }

    private void PlayerLeftShootingRange()
    {
        GameMainUI.Instance.ShootingRangeUI.SetActive(false);
        TargetDummyMarker.SetActive(false);
        StopCoroutine("MainTimer");
    }

    private void UpdateShootingRangeUI()
    {
        // The "/ 4" total is written out by hand, not counted from TargetDummies.
        GameMainUI.Instance.TargetsHit.text = "Targets Hit: " + BootCampManager.Instance.ShootingRangeTargetsHit.ToString() + "/ 4";
    }

    IEnumerator MainTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.25f);
            UpdateShootingRangeUI();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }
}
