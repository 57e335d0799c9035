/*
 * Shows short timed messages in three independent channels: plain, headline and colored text. Each
 * Set method writes its text, shows its panel and schedules the matching Off method with Invoke.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuickTextUI : MonoBehaviour
{
    public static QuickTextUI Instance;

    public GameObject QuickTextDisplayUI;
    public GameObject QuickHeadlineTextDisplayUI;
    public GameObject QuickTextColorDisplayUI;
    public Text QuickTextDisplay;
    public Text QuickHeadlineTextDisplay;
    public Text QuickTextColorDisplay;
    float DisplayTime = 2.5f;


    public void SetText(string texttodisplay)
    {
        // Cancelling first restarts the timer, so a new message gets its full 2.5 seconds instead
        // of being hidden by the earlier pending TextOff.
        CancelInvoke("TextOff");

        QuickTextDisplay.text = texttodisplay;
        Invoke("TextOff", DisplayTime);
        QuickTextDisplayUI.SetActive(true);

    }
    public void SetHeadlineText(string texttodisplay)
    {
        CancelInvoke("TextHeadlineOff");

        QuickHeadlineTextDisplay.text = texttodisplay;
        // Headlines stay up 2 seconds longer than the other messages: 2.5 + 2 = 4.5 seconds.
        Invoke("TextHeadlineOff", DisplayTime + 2f);
        QuickHeadlineTextDisplayUI.SetActive(true);

    }

    public void SetColorText(string texttodisplay)
    {
        CancelInvoke("TextColorOff");

        QuickTextColorDisplay.text = texttodisplay;
        Invoke("TextColorOff", DisplayTime);
        QuickTextColorDisplayUI.SetActive(true);
    }

    void TextOff()
    {
        QuickTextDisplayUI.SetActive(false);
    }

    void TextHeadlineOff()
    {
        QuickHeadlineTextDisplayUI.SetActive(false);
    }

    void TextColorOff()
    {
        QuickTextColorDisplayUI.SetActive(false);
    }



    void Awake()
    {
        Instance = this;
    }

    void Start()
    {

    }


}
