/*
 * Each frame, shows the active mortar's barrel elevation and heading, once UpdateUI has fetched
 * MortarControl from ArtilleryManager's active cannon.
 */
using UnityEngine;
using UnityEngine.UI;

public class MortarUI : MonoBehaviour
{
    public static MortarUI Instance;

    public Text Elevation;
    public Text Direction;
    public MortarControl RefMortarControl;

    public void UpdateUI()
    {
        RefMortarControl = ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>();
    }

    public void SoldiersManMortar()
    {
        SoldierManager.Instance.ManCannon();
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
        if (RefMortarControl != null) //i change this for mortars
        {
            // Elevation is 360 minus the barrel's local x Euler angle, so an x of 315 shows
            // "Elevation: 45".
            Elevation.text = "Elevation: " + (360 - RefMortarControl.Barrel.transform.localEulerAngles.x).ToString("0");
            Direction.text = "Direction : " + RefMortarControl.transform.eulerAngles.y.ToString("0");
        }

    }
}
