/*
 * In Start, shows the Enfield text when GameManager's UnionFaction is false and the Springfield
 * text when it is true, and hides the other.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusketUI : MonoBehaviour
{
    public Text MusketEnfield1853;
    public Text MusketSpringfield1861;

    void Start()
    {
        if (GameManager.Instance.UnionFaction == false)
        {
            MusketEnfield1853.gameObject.SetActive(true);
            MusketSpringfield1861.gameObject.SetActive(false);
        }
        else
        {
            MusketEnfield1853.gameObject.SetActive(false);
            MusketSpringfield1861.gameObject.SetActive(true);
        }
    }
}
