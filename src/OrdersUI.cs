/*
 * Pulses the order and casualty report buttons while OrdersManager marks them unread. A coroutine
 * started in OnEnable runs every half second and flips each icon between scale 1 and 1.1, which
 * gives a one-second pulse. Once an item is read, its icon goes back to 1 if it was left enlarged.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OrdersUI : MonoBehaviour
{
    public static OrdersUI Instance;

    public Text OrderDateText;   // Date order received
    public Text OrderLocationText;
    public Text OrderMainText;   // Where to send troops

    public Text RankOfOfficerText;
    public Text OfficerNameText;

    public Button OrderIcon;
    public Button CasualtyReportIcon;
    /// <summary>
    /// These flags record whether each icon currently sits at 1.1, so the read branch resets only
    /// an enlarged icon.
    /// </summary>
    bool IconLarge = false;
    bool ReportIconLarge = false;

    IEnumerator MainTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.500f); //update every.5.
            if (OrdersManager.Instance.OrderRead == false)
            {
                if (IconLarge == false)
                {
                    OrderIcon.image.rectTransform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
                    IconLarge = true;
                }
                else
                {
                    OrderIcon.image.rectTransform.localScale = new Vector3(1f, 1f, 1f);
                    IconLarge = false;
                }
            }
            else
            {
                // Reading an order in mid-pulse can leave the icon at 1.1; this puts it back to
                // normal size once.
                if (IconLarge == true)
                {
                    OrderIcon.image.rectTransform.localScale = new Vector3(1f, 1f, 1f);
                    IconLarge = false;
                }
            }

            if (OrdersManager.Instance.ReportRead == false)
            {
                if (ReportIconLarge == false)
                {
                    CasualtyReportIcon.image.rectTransform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
                    ReportIconLarge = true;
                }
                else
                {
                    CasualtyReportIcon.image.rectTransform.localScale = new Vector3(1f, 1f, 1f);
                    ReportIconLarge = false;
                }
            }
            else
            {
                if (ReportIconLarge == true)
                {
                    CasualtyReportIcon.image.rectTransform.localScale = new Vector3(1f, 1f, 1f);
                    ReportIconLarge = false;
                }
            }




        }
    }

    /// <summary>
    /// Unity stops coroutines when the GameObject is deactivated, so the pulse is restarted each
    /// time this component is enabled.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine("MainTimer");
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {

    }
}
