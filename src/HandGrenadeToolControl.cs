/*
 * Drives the player's grenade throw as a press and release. Pressing hides the musket, shows the
 * faction's grenade tool and starts charging GrenadeThrowForce. Releasing restores the musket,
 * stops the charge and throws. The Union faction uses the Ketchum tool and prefab, and the other
 * faction uses the Rains ones. Awake publishes the component through the static Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HandGrenadeToolControl : MonoBehaviour
{
    public static HandGrenadeToolControl Instance;

    public float GrenadeThrowForce;

    public GameObject RainsGrenadeTool;
    public GameObject KetchumGrenadeTool;

    public GameObject RainsGrenadePrefab;
    public GameObject KetchumGrenadePrefab;

    private GameObject Grenade;

    public void GrenadeButtonDown()
    {
        PlayerTools.Instance.Musket.SetActive(false);
        // Charging starts at 0.4 and gains 0.05 every 0.1 seconds. The throw clamps it to between
        // 0.5 and 1, so charging has an effect after 0.2 seconds and is full after about 1.2
        // seconds; a 0.6 second hold gives 0.7.
        GrenadeThrowForce = 0.4f;
        StartCoroutine("ThrowForceTimer");
        if (GameManager.Instance.UnionFaction == false)
        {
            RainsGrenadeTool.SetActive(true);
        }
        else
        {
            KetchumGrenadeTool.SetActive(true);
        }
    }
    public void GrenadeButtonUp()
    {
        PlayerTools.Instance.Musket.SetActive(true);
        // The coroutine is stopped by the same string name it was started with, which is what
        // allows stopping it by name.
        StopCoroutine("ThrowForceTimer");
        if (GameManager.Instance.UnionFaction == false)
        {
            RainsGrenadeTool.SetActive(false);
        }
        else
        {
            KetchumGrenadeTool.SetActive(false);
        }
        ThrowHandGrenade();
    }
    public void ThrowHandGrenade()
    {
        if (GameManager.Instance.UnionFaction == false)
        {
            // The grenade spawns 0.8 ahead of and 0.3 to the right of the head, pitched 40 degrees
            // above the view.
            Grenade = (GameObject)Instantiate(RainsGrenadePrefab, PlayerMotor.Instance.Head.transform.position + PlayerMotor.Instance.Head.transform.forward * 0.8f + PlayerMotor.Instance.Head.transform.right * 0.3f, Quaternion.Euler(PlayerMotor.Instance.Head.transform.eulerAngles.x - 40, PlayerMotor.Instance.Head.transform.eulerAngles.y, 0));
            // Integer Random.Range gives 450 to 549 (800 to 999 for Ketchum). This is scaled by
            // the clamped charge and by up to 20% more from PlayerMotor.v, reached once v is 1 or
            // more; a negative v adds nothing.
            Grenade.GetComponent<Rigidbody>().AddForce(Grenade.transform.forward * Random.Range(450, 550) * Mathf.Clamp(GrenadeThrowForce, 0.5f, 1) * (1 + Mathf.Clamp(PlayerMotor.v * 0.2f, 0, 0.2f)));
        }
        else
        {
            Grenade = (GameObject)Instantiate(KetchumGrenadePrefab, PlayerMotor.Instance.Head.transform.position + PlayerMotor.Instance.Head.transform.forward * 0.8f + PlayerMotor.Instance.Head.transform.right * 0.3f, Quaternion.Euler(PlayerMotor.Instance.Head.transform.eulerAngles.x - 40, PlayerMotor.Instance.Head.transform.eulerAngles.y, 0));
            Grenade.GetComponent<Rigidbody>().AddForce(Grenade.transform.forward * Random.Range(800, 1000) * Mathf.Clamp(GrenadeThrowForce, 0.5f, 1) * (1 + Mathf.Clamp(PlayerMotor.v * 0.2f, 0, 0.2f)));
        }
    }
    IEnumerator ThrowForceTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            GrenadeThrowForce += 0.05f;
        }
    }
    private void Awake()
    {
        Instance = this;
    }
    void Start()
    {
    }

}
