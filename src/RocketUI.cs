/*
 * Each frame, shows the active rocket launcher's heading, and shows the label set that matches its
 * type. UpdateUI must run after the active cannon changes, because it fetches RocketControl from
 * ArtilleryManager and swaps the type and weight texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class RocketUI : MonoBehaviour
{
    public static RocketUI Instance;

    public Text Elevation;
    public Text Direction;
    public GameObject CSATypeText;
    public GameObject CSATypeRocketWeightText;
    public GameObject UnionTypeText;
    public GameObject UnionTypeRocketWeightText;
    public RocketControl RefRocketControl;

    public void UpdateUI()
    {
        RefRocketControl = ArtilleryManager.Instance.ActiveCannon.GetComponent<RocketControl>();


        if (RefRocketControl.UnionHaleType == true)
        {
            // The labels are swapped only when the other set is showing. If both pairs start
            // inactive, neither branch turns any on, so one pair has to be active in the scene.
            if (CSATypeText.activeSelf == true)
            {
                CSATypeText.SetActive(false);
                UnionTypeText.SetActive(true);

                CSATypeRocketWeightText.SetActive(false);
                UnionTypeRocketWeightText.SetActive(true);
            }
        }
        else
        {
            if (UnionTypeText.activeSelf == true)
            {
                CSATypeText.SetActive(true);
                UnionTypeText.SetActive(false);

                CSATypeRocketWeightText.SetActive(true);
                UnionTypeRocketWeightText.SetActive(false);
            }
        }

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
        if (RefRocketControl != null)
        {

            Direction.text = "Direction : " + RefRocketControl.transform.eulerAngles.y.ToString("0");
        }

    }
}
