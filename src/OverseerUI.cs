/*
 * Every frame, copies the Name, Value and Loyalty from the HumanStats on SlaveManager's
 * ActiveSlave into three labels. ActiveSlave must be set while this panel is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverseerUI : MonoBehaviour
{
    public Text Name;
    public Text EstValueAmount;
    public Text Loyalty;


    public void UpdateDisplay()
    {
        Name.text = SlaveManager.Instance.ActiveSlave.GetComponent<HumanStats>().Name.ToString();
        EstValueAmount.text = "Est. Value: " + SlaveManager.Instance.ActiveSlave.GetComponent<HumanStats>().Value;
        Loyalty.text = "Loyalty: " + SlaveManager.Instance.ActiveSlave.GetComponent<HumanStats>().Loyalty;
    }

    void Start()
    {

    }

    void Update()
    {
        UpdateDisplay();
    }
}
