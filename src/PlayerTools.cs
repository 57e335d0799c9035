/*
 * Tracks which tool the player holds by number, keeps references to the weapon and tool objects,
 * and runs the land mine cycle. Being near a crate opens the crate panel when it still holds a
 * mine and the cannon panel is closed. Taking a mine hides the weapons and weapon panels, shows
 * the mine tool and sets ActiveTool to 6; placing one spawns the prefab in front of the player and
 * hides the tool again. ActiveLandMineSupply must point at an object with a LandMineSupplyCrate
 * before either crate method runs.
 */
using UnityEngine;

public class PlayerTools : MonoBehaviour
{
    public static PlayerTools Instance;

    /// <summary>
    /// Number of the held tool; TakeLandMine sets 6, and PlayerMotor skips its terrain check while
    /// it is 5.
    /// </summary>
    public int ActiveTool;
    public GameObject Hammer;
    public GameObject Rifles;
    public GameObject Lamp;
    public GameObject Saber;

    public GameObject Musket;
    public GameObject WhitworthRifle;
    public GameObject HenryRepeater;
    public GameObject SpencerRepeater;

    public GameObject RevolverLeMat;
    public GameObject RevolverColt;

    public GameObject ActiveLandMineSupply;
    public GameObject LandMineTool;
    public GameObject LandMinePrefab;
    GameObject LandMine;


   

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
    }

    public void LandMineSupplyCrateNear()
    {
        if (ActiveLandMineSupply.GetComponent<LandMineSupplyCrate>().MinesInCrate >= 1)
        {
            if(GameMainUI.Instance.CannonOperateUI.activeSelf == false)
            {
                GameMainUI.Instance.LandMineSupplyCrateUI.SetActive(true);
            }
            
        }
    }

    public void PlaceLandMine()
    {
        // Spawned 1.5 units ahead of and 0.1 below the origin with zero world rotation, whatever
        // the player's heading.
        LandMine = Instantiate(LandMinePrefab, transform.position - transform.up * 0.1f + transform.forward * 1.5f, Quaternion.Euler(0, 0, 0)) as GameObject;
        LandMine.GetComponent<LandmineControl>().PlantedByPlayer = true;
        GameMainUI.Instance.LandMineUI.SetActive(false);
        LandMineTool.SetActive(false);
    }

    public void TakeLandMine()
    {
        // This method has no count check of its own; the check is in LandMineSupplyCrateNear,
        // which opens the crate panel only when at least one mine remains.
        PlayerTools.Instance.ActiveLandMineSupply.GetComponent<LandMineSupplyCrate>().MinesInCrate -= 1;
        PlayerTools.Instance.LandMineTool.SetActive(true);
        GameMainUI.Instance.LandMineUI.SetActive(true);
        GameMainUI.Instance.LandMineSupplyCrateUI.SetActive(false);
        PlayerTools.Instance.ActiveTool = 6;
        PlayerTools.Instance.Musket.SetActive(false);
        PlayerTools.Instance.WhitworthRifle.SetActive(false);
        PlayerTools.Instance.Saber.SetActive(false);
        PlayerTools.Instance.RevolverLeMat.SetActive(false);
        PlayerTools.Instance.HenryRepeater.SetActive(false);
        PlayerTools.Instance.SpencerRepeater.SetActive(false);
        PlayerTools.Instance.RevolverColt.SetActive(false);
        GameMainUI.Instance.MusketUI.SetActive(false);
        GameMainUI.Instance.SniperTextUI.SetActive(false);
        GameMainUI.Instance.RepeaterTextUI.SetActive(false);
        GameMainUI.Instance.OfficerUI.SetActive(false);
        GameMainUI.Instance.CannonUI.SetActive(false);

    }
    
}
