/*
 * While the player is inside this trigger, shows the artillery range panel and target marker. A
 * coroutine refreshes the hit counter from BootCampManager every quarter second and is stopped
 * when the player leaves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArtilleryRangeControl : MonoBehaviour
{
    /// <summary>
    /// Guards against repeated enter or exit events, so MainTimer runs at most once per visit.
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
                PlayerAtArtilleryRange();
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
                PlayerLeftArtilleryRange();
            }
        }
    }

    private void PlayerAtArtilleryRange()
    {
        GameMainUI.Instance.ArtilleryRangeUI.SetActive(true);
        TargetDummyMarker.SetActive(true);
        // Started by name so that StopCoroutine with the same string can end it.
        StartCoroutine("MainTimer");
    }

    private void PlayerLeftArtilleryRange()
    {
        GameMainUI.Instance.ArtilleryRangeUI.SetActive(false);
        TargetDummyMarker.SetActive(false);
        StopCoroutine("MainTimer");
    }

    private void UpdateArtilleryRangeUI()
    {
        // The total of 4 is fixed text and not taken from TargetDummies.
        GameMainUI.Instance.ArtilleryTargetsHit.text = "Targets Hit: " + BootCampManager.Instance.ArtilleryRangeTargetsHit.ToString() + "/ 4";
    }

    /// <summary>
    /// Runs until stopped; the first refresh comes 0.25 seconds after entry.
    /// </summary>
    IEnumerator MainTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.25f);
            UpdateArtilleryRangeUI();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }
}
