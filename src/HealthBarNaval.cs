/*
 * Keeps a ship's health bar turned toward the camera and scaled by the ship's HP, refreshing it
 * twice a second through a coroutine started in Start. For ships that match the test in Start, the
 * bar and the ship's DisplayText are switched off instead.
 */
using System.Collections;
using UnityEngine;

public class HealthBarNaval : MonoBehaviour
{
    public IroncladControl RefIroncladControl;

    IEnumerator MainTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.500f); //update every.5.
            UpdateHealthbar();
        }
    }
    void Start()
    {
        // && binds tighter than ||, so this reads (Faction 2 and not UnionFaction) or (Faction 1
        // and UnionFaction).
        if (RefIroncladControl.Faction == 2 && GameManager.Instance.UnionFaction == false || RefIroncladControl.Faction == 1 && GameManager.Instance.UnionFaction == true)
        {
            RefIroncladControl.DisplayText.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }
        else
        {
            UpdateHealthbar();
            //maintimer
            StartCoroutine("MainTimer");
        }


    }
    void UpdateHealthbar()
    {
        if (CameraManager.Instance.CameraActive != null)
        {
            // The direction is flattened to the camera's height, so the bar only yaws toward the
            // camera. Width grows with distance and HP: 100 units away at HP 5 gives a width of 35
            // and a height of 35.
            Vector3 directionToTarget = new Vector3(transform.position.x, CameraManager.Instance.CameraActive.transform.position.y, transform.position.z) - CameraManager.Instance.CameraActive.transform.position;
            Quaternion rotation = Quaternion.LookRotation(directionToTarget);
            transform.rotation = rotation;
            transform.localScale = new Vector3(directionToTarget.magnitude * 0.07f * RefIroncladControl.HP, directionToTarget.magnitude * 0.35f, 1f);
        }
        else
        {
            Vector3 directionToTarget = new Vector3(transform.position.x, CameraManager.Instance.CameraMain.transform.position.y, transform.position.z) - CameraManager.Instance.CameraMain.transform.position;
            Quaternion rotation = Quaternion.LookRotation(directionToTarget);
            transform.rotation = rotation;
            transform.localScale = new Vector3(directionToTarget.magnitude * 0.07f * RefIroncladControl.HP, directionToTarget.magnitude * 0.35f, 1f);
        }
    }

}
