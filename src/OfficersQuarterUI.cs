/*
 * Officers' quarters panel. Its transfer button flags GameManager for the transfer menu, saves the
 * game, writes it to disk and then loads the TransferMenu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OfficersQuarterUI : MonoBehaviour
{
    public static OfficersQuarterUI Instance;

    public GameObject OfficersQuarterMainUI; //set is active.

    public void UpdateUI()
    {


    }
    public void TransferButtonClick()
    {
        GameManager.Instance.TransferMenuActivate = true;
        SaveManager.Instance.SaveGame();
        SaveManager.Instance.SaveToDisk();
        SceneManager.LoadScene("TransferMenu");
    }



    void Awake()
    {
        Instance = this;
    }

    void Start()
    {

    }



}
