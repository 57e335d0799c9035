/*
 * Tracks the GatlingGunControl on ArtilleryManager's active cannon. UpdateUI re-reads it, so call
 * it whenever the active cannon changes. Awake publishes this component as Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class GatlingGunUI : MonoBehaviour
{
    public static GatlingGunUI Instance;
    public Text AmmoCount;

    public GatlingGunControl RefGatlingGunControl;

    public void UpdateUI()
    {
        RefGatlingGunControl = ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>();
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
    }

    void Update()
    {
        if (RefGatlingGunControl != null)
        {

        }

    }
}
