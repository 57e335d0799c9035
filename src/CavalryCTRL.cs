/*
 * Wakes a cavalry rider that CavalryAI has put to sleep. CavalryAI.DisableSoldierImplement starts
 * MainTimer, which every eight seconds compares the player's distance with DisableRange when the
 * rider's mesh is unseen, or with DisableRangeVisible when it is seen. Once the player is in
 * range, EnableCavalry turns the rider's components, colliders, audio and physics back on,
 * restarts CavalryAI's timer and stops this one.
 */
using UnityEngine;

public class CavalryCTRL : MonoBehaviour
{

    public CavalryAI FromCavalryAI;
    public CavalryMotor FromCavalryMotor;
    public HorseControl FromHorseControl;
    public bool Disabled;
    public float DisableRange;
    public float DisableRangeVisible;

    System.Collections.IEnumerator MainTimer()
    {
        for (;;)
        {
            yield return new WaitForSeconds(8.0f);
            // This is a plain distance rather than a squared one, so the ranges are compared
            // directly. It reads PlayerMotor.PlayerPos.
            float playerdistance = (transform.position - PlayerMotor.PlayerPos).magnitude;
            if (!FromCavalryMotor.SoldierSkinnedMesh.isVisible)
            {
                if (playerdistance < DisableRange)
                {
                    EnableCavalry();
                }
            }
            else
            {
                if (playerdistance < DisableRangeVisible)
                {
                    EnableCavalry();
                }
            }
        }
    }

    void EnableCavalry()
    {
        Disabled = false;
        // Without a CavalryAI, the rest of the rider still wakes.
        if (FromCavalryAI != null)
        {
            FromCavalryAI.enabled = true;
            FromCavalryAI.SoldierDetect.SetActive(true);
            FromCavalryAI.StartCoroutine("MainTimer");
        }
        FromCavalryMotor.enabled = true;
        FromCavalryMotor.HumanAnimator.enabled = true;
        FromHorseControl.HorseAnimator.enabled = true;
        FromHorseControl.HorseBodyCol.enabled = true;
        FromHorseControl.HorseFeetCol.enabled = true;
        GetComponent<CapsuleCollider>().enabled = true;
        FromHorseControl.HorseRigidbody.useGravity = true;
        FromHorseControl.HorseRigidbody.WakeUp();
        FromCavalryMotor.MainAudioSource.enabled = true;
        FromCavalryMotor.PistolAudioSource.enabled = true;
        FromCavalryMotor.FootStepsSource.enabled = true;
        FromCavalryMotor.Armature.SetActive(true);
        FromCavalryMotor.SoldierMesh.SetActive(true);
        // Stopped last, so this timer runs only while the rider sleeps.
        StopCoroutine("MainTimer");
    }
}
