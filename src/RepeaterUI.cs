/*
 * Shows which repeating rifle the player's faction uses and how many rounds remain, read from
 * MusketToolControl. Start picks the rifle label and fills in the count; UpdateUI refreshes only
 * the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class RepeaterUI : MonoBehaviour
{
    public static RepeaterUI Instance;
    public Text HenryRepeatingRifle;
    public Text SpencerRepeatingRifle;
    public Text AmmunitionLeft;

    private void SetRifleText()
    {
        if (GameManager.Instance.UnionFaction)
        {
            HenryRepeatingRifle.gameObject.SetActive(true);
            SpencerRepeatingRifle.gameObject.SetActive(false);
        }
        else
        {
            SpencerRepeatingRifle.gameObject.SetActive(true);
            HenryRepeatingRifle.gameObject.SetActive(false);
        }

        UpdateUI();
    }

    public void UpdateUI()
    {
        // The capacity shown depends on faction: 5 rounds reads "5 / 16" when UnionFaction is true
        // and "5 / 7" otherwise.
        if (GameManager.Instance.UnionFaction)
        { AmmunitionLeft.text = MusketToolControl.Instance.RepeaterAmmunition.ToString() + " / 16"; }
        else
        { AmmunitionLeft.text = MusketToolControl.Instance.RepeaterAmmunition.ToString() + " / 7"; }



    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        SetRifleText();
    }
}
