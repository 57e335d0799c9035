/*
 * Every 4 or 5 seconds (integer Random.Range excludes 6), empties RefIroncladAI.EnemySoldiersNear
 * and switches LandTargetDetect on; FixedUpdate switches it off again.
 */
using System.Collections;
using UnityEngine;


public class IroncladLandTargetControl : MonoBehaviour {
    public IroncladAI RefIroncladAI;

    void Start () {
        StartCoroutine("MainTimer");
    }

    /// <summary>
    /// FrameCounter counts fixed steps while DisableNextFrame is set, so the detector stays active
    /// for two steps.
    /// </summary>
    void FixedUpdate() {
        if (DisableNextFrame == true) {
            FrameCounter++;
            if (FrameCounter >= 2) {
                RefIroncladAI.LandTargetDetect.SetActive(false);
                DisableNextFrame = false;
                FrameCounter = 0;
            }
        }
    }

    IEnumerator MainTimer() {
        while (true) {
            yield return new WaitForSeconds(Random.Range(4, 6));
            ClearTargets();
            SearchForLandTargets();
        }
    }

    void ClearTargets() {
        RefIroncladAI.EnemySoldiersNear.Clear();
    }

    void SearchForLandTargets() {
        RefIroncladAI.LandTargetDetect.SetActive(true);
        DisableNextFrame = true;
    }

    bool DisableNextFrame;
    int FrameCounter;

}
