/*
 * Floating loot the player collects by sailing close to it. Every 2 seconds MainTimer checks the
 * distance to the active ironclad and, when in range, pays out wood or iron and destroys itself.
 * Unless it is preplaced, it also vanishes after 10 to 20 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RubbleControl : MonoBehaviour
{
    public bool IronRubble;
    public bool PreplacedLoot;
        
    IEnumerator MainTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(2);
            CheckDistanceToPlayerShip();
        }
    }

    void CheckDistanceToPlayerShip()
    {
        if (PlayerMotor.Instance.Sailing == true)
		{
            float distToIroncladLead = (IroncladManager.Instance.ActiveIronclad.transform.position - transform.position).sqrMagnitude;

            // Comparing the squared distance with 144 means within 12 units, with no square root
            // needed.
            if (distToIroncladLead < 144)
            {
                PlayerCollectRubble();
            }
        }
    }

    void PlayerCollectRubble()
    {
        if (IronRubble == false)
        {
            // Integer Range excludes its upper bound, so wood pays 20 to 50 and iron pays 10 to
            // 25.
            int resourceToAdd = Random.Range(20, 51);

            ResManager.Instance.Wood += resourceToAdd;
            
            QuickTextUI.Instance.SetText("+" + resourceToAdd.ToString() + " Wood");
        }
        else
        {
            int resourceToAdd = Random.Range(10, 26);
            
            ResManager.Instance.Iron += resourceToAdd;
            
            QuickTextUI.Instance.SetText("+" + resourceToAdd.ToString() + " Iron");
        }

        Destroy(gameObject);
    }

    void SelfDestruct()
    {
        Destroy(gameObject);
    }

    void Start()
    {
        StartCoroutine("MainTimer");

        if (PreplacedLoot == false)
        {
            Invoke("SelfDestruct", Random.Range(10f, 20f));
        }
    }
}
