/*
 * Writes a place label for WarManager.Instance.ActiveSector into GameMainUI's map text. Sectors 1
 * to 11 each map to one fixed string, and any other value leaves the previous text unchanged.
 */
using UnityEngine;

public class MapManager : MonoBehaviour {

    public static MapManager Instance;
	   
    /// <summary>
    /// Instance is set without DontDestroyOnLoad, so it refers to the current scene's object only.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }

    void Start () {
		
	}
     	
	/// <summary>
	/// The chain is tested in order and at most one branch runs; sector 7, for example, sets the
	/// bridge label and skips the remaining checks.
	/// </summary>
	public void UpdateMapText()
    {
        if (WarManager.Instance.ActiveSector == 1) { GameMainUI.Instance.MapText.text = "Chickasaw Bayou"; }
        else if (WarManager.Instance.ActiveSector == 2) { GameMainUI.Instance.MapText.text = string.Empty; }
        else if (WarManager.Instance.ActiveSector == 3) { GameMainUI.Instance.MapText.text = "Sector 3, Vicksburg E."; }
        else if (WarManager.Instance.ActiveSector == 4) { GameMainUI.Instance.MapText.text = "Sector 4, Vicksburg S.E."; }
        else if (WarManager.Instance.ActiveSector == 5) { GameMainUI.Instance.MapText.text = "Sector 5, Vicksburg S."; }
        else if (WarManager.Instance.ActiveSector == 6) { GameMainUI.Instance.MapText.text = "Grand Gulf"; }
        else if (WarManager.Instance.ActiveSector == 7) { GameMainUI.Instance.MapText.text = "Big Black River Bridge"; }
        else if (WarManager.Instance.ActiveSector == 8) { GameMainUI.Instance.MapText.text = "Champion Hill"; }
        else if (WarManager.Instance.ActiveSector == 9) { GameMainUI.Instance.MapText.text = "Edwards Depot"; }
        else if (WarManager.Instance.ActiveSector == 10) { GameMainUI.Instance.MapText.text = "Bovina Station"; }
        else if (WarManager.Instance.ActiveSector == 11) { GameMainUI.Instance.MapText.text = "Warrenton"; }
    }

    public void UpdateMapIcons()
    {
    }
}
