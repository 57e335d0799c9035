/*
 * Restores one of two saved careers from PlayerPrefs into the running game's singletons, and fills
 * the start menu with a summary of each save slot. Keys prefixed with C feed LoadGameCSA and keys
 * prefixed with U feed LoadGameUnion. The two loaders are otherwise mirror images, writing the
 * same fields of PlayerStats, SkillManager, GameManager and TimeManager in the same order.
 * UpdateLoadGameMenu reads only the slot flags and summary keys, while the loaders read the full
 * set. The object survives scene loads, so a loader can be called through Instance once the game
 * scene's other managers have set their own instances.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadManager : MonoBehaviour {

    public static LoadManager Instance;
    public bool LoadingGame;
 
    
    /// <summary>
    /// Each Awake overwrites Instance, so if a second LoadManager awakens later it becomes the one
    /// other scripts reach.
    /// </summary>
    void Awake()
    {
        Instance = this;
        // Keeps this object, and so Instance, valid across scene changes such as the one
        // RetrySameScene triggers.
        DontDestroyOnLoad(gameObject);
    }
    void Start () {
		
	}

    /// <summary>
    /// Shows or hides each save slot's widgets on StartMenuControl.Instance, so that menu object
    /// must already exist. A slot counts as saved only when its flag key holds exactly 1;
    /// PlayerPrefs.GetInt returns 0 for a missing key, so with no saves both "no saved games" texts
    /// are shown.
    /// </summary>
    public void UpdateLoadGameMenu()
    {

        if (PlayerPrefs.GetInt("GameSavedCSA") == 1)
        {
            StartMenuControl.Instance.NoSavedCSAGamesText.SetActive(false);
            StartMenuControl.Instance.SavedCSAGameName.SetActive(true);
            // Summary example: rank 3, xp 150.5 and a stored time string T give "Rank: 3 Xp: 150.5
            // Time: T"; the float goes through ToString with the current culture's formatting.
            StartMenuControl.Instance.SavedGameCSAInfo.text = "Rank: " + PlayerPrefs.GetInt("CRank").ToString() + " Xp: " + PlayerPrefs.GetFloat("CXp").ToString() + " Time: " + PlayerPrefs.GetString("CSaveTime");
        }
        else
        {
            StartMenuControl.Instance.NoSavedCSAGamesText.SetActive(true);
            // In the empty case the info text's whole GameObject is hidden along with the name
            // object.
            StartMenuControl.Instance.SavedGameCSAInfo.gameObject.SetActive(false);
            StartMenuControl.Instance.SavedCSAGameName.SetActive(false);
        }

        // Same logic for the Union slot, using the U-prefixed flag and summary keys.
        if (PlayerPrefs.GetInt("GameSavedUSA") == 1)
        {
            StartMenuControl.Instance.NoSavedUnionGamesText.SetActive(false);
            StartMenuControl.Instance.SavedUnionGameName.SetActive(true);
            StartMenuControl.Instance.SavedGameUnionInfo.text = "Rank: " + PlayerPrefs.GetInt("URank").ToString() + " Xp: " + PlayerPrefs.GetFloat("UXp").ToString() + " Time: " + PlayerPrefs.GetString("USaveTime");
        }
        else
        {
            StartMenuControl.Instance.NoSavedUnionGamesText.SetActive(true);
            StartMenuControl.Instance.SavedGameUnionInfo.gameObject.SetActive(false);
            StartMenuControl.Instance.SavedUnionGameName.SetActive(false);
        }
    }
     

    /// <summary>
    /// Copies the CSA save into live state. Missing keys read as 0 or 0f, so loading a slot that
    /// was never written yields zero-valued stats rather than an error.
    /// </summary>
    public void LoadGameCSA()
    {
            
        PlayerStats.Instance.Health = PlayerPrefs.GetInt("CHealth");
        SkillManager.Instance.Xp = PlayerPrefs.GetFloat("CXp");
        SkillManager.Instance.Rank = PlayerPrefs.GetInt("CRank");
        // UpdateRank runs right after Xp and Rank are assigned, so it works from the loaded values
        // rather than those left by the previous session.
        SkillManager.Instance.UpdateRank();
        // Unlocks weapon buttons by loaded rank: 2 and up enables officer weapons, 4 the repeater,
        // 6 the sniper; rank 5, for example, enables the first two. These lines only ever set
        // interactable to true, so a lower-ranked load leaves the buttons as they already were.
        if (PlayerPrefs.GetInt("CRank") >= 2) { GameMainUI.Instance.OfficerWeaponsButton.interactable = true; }
        if (PlayerPrefs.GetInt("CRank") >= 4) { GameMainUI.Instance.RepeaterButton.interactable = true; }
        if (PlayerPrefs.GetInt("CRank") >= 6) { GameMainUI.Instance.SniperButton.interactable = true; }
            
        // ArmyBranchType is stored per side as a plain int; what each value means is decided by
        // GameManager.
        GameManager.Instance.ArmyBranchType = PlayerPrefs.GetInt("CArmyBranchType");
        SkillManager.Instance.Reputation = PlayerPrefs.GetFloat("CReputation");
        SkillManager.Instance.Patriotism = PlayerPrefs.GetFloat("CPatriotism");
        SkillManager.Instance.Leadership = PlayerPrefs.GetFloat("CLeadership");
        SkillManager.Instance.Musket = PlayerPrefs.GetFloat("CMusket");
        SkillManager.Instance.Revolver = PlayerPrefs.GetFloat("CRevolver");
        SkillManager.Instance.Reload = PlayerPrefs.GetFloat("CReload");
        SkillManager.Instance.Saber = PlayerPrefs.GetFloat("CSaber");
        SkillManager.Instance.Artillery = PlayerPrefs.GetFloat("CArtillery");
        SkillManager.Instance.Aim = PlayerPrefs.GetFloat("CAim");
        SkillManager.Instance.HorseControl = PlayerPrefs.GetFloat("CHorseControl");
        SkillManager.Instance.RidingSpeed = PlayerPrefs.GetFloat("CRidingSpeed");

        SkillManager.Instance.Sailing = PlayerPrefs.GetFloat("CSailing");
        SkillManager.Instance.NavalTactics = PlayerPrefs.GetFloat("CNavalTactics");
        SkillManager.Instance.NavalCombat = PlayerPrefs.GetFloat("CNavalCombat");

        SkillManager.Instance.Engineering = PlayerPrefs.GetFloat("CEngineering");
        SkillManager.Instance.SteamEngine = PlayerPrefs.GetFloat("CSteamEngine");
        SkillManager.Instance.Metallurgy = PlayerPrefs.GetFloat("CMetallurgy");
        SkillManager.Instance.Carpentry = PlayerPrefs.GetFloat("CCarpentry");
        SkillManager.Instance.Sharpshooter = PlayerPrefs.GetFloat("CSharpshooter");
        SkillManager.Instance.Locomotive = PlayerPrefs.GetFloat("CLocomotive");

        PlayerStats.Instance.Kills = PlayerPrefs.GetInt("CKills");
        PlayerStats.Instance.FriendlyKills = PlayerPrefs.GetInt("CFriendlyKills");
        PlayerStats.Instance.Deaths = PlayerPrefs.GetInt("CDeaths");
        PlayerStats.Instance.OrdersCompleted = PlayerPrefs.GetInt("COrdersCompleted");
        PlayerStats.Instance.StrongholdsConquered = PlayerPrefs.GetInt("CStrongholdsConquered");

        // These lifetime totals use unprefixed keys, so both sides read the same shared values.
        GameManager.Instance.TopRank = PlayerPrefs.GetInt("TopRank");
        GameManager.Instance.TotalKills = PlayerPrefs.GetInt("TotalKills");
        GameManager.Instance.TopKillStreak = PlayerPrefs.GetInt("TopKillStreak");
        GameManager.Instance.TotalFriendlyKills = PlayerPrefs.GetInt("TotalFriendlyKills");
        GameManager.Instance.TotalDeaths = PlayerPrefs.GetInt("TotalDeaths");
        GameManager.Instance.TotalPlayTimeDays = PlayerPrefs.GetInt("TotalPlayTimeDays");
        GameManager.Instance.TotalPlayTimeHours = PlayerPrefs.GetInt("TotalPlayTimeHours");
        GameManager.Instance.TotalPlayTimeMinutes = PlayerPrefs.GetInt("TotalPlayTimeMinutes");

        // All four clock fields are assigned before GoOnFromLoadedTime, which comes last so it
        // resumes from the complete loaded month, day, hour and minute.
        TimeManager.Instance.GameMonths = PlayerPrefs.GetInt("CGameMonths");
        TimeManager.Instance.GameDays = PlayerPrefs.GetInt("CGameDays");
        TimeManager.Instance.GameHours = PlayerPrefs.GetInt("CGameHours");
        TimeManager.Instance.GameMinutes = PlayerPrefs.GetInt("CGameMinutes");
        TimeManager.Instance.GoOnFromLoadedTime();
    }

    /// <summary>
    /// Mirror of LoadGameCSA for the Union slot: identical fields and order, with every per-side
    /// key prefixed U instead of C.
    /// </summary>
    public void LoadGameUnion()
    {
        PlayerStats.Instance.Health = PlayerPrefs.GetInt("UHealth");
        SkillManager.Instance.Xp = PlayerPrefs.GetFloat("UXp");
        SkillManager.Instance.Rank = PlayerPrefs.GetInt("URank");
        SkillManager.Instance.UpdateRank();
        // Same rank thresholds of 2, 4 and 6 as the CSA loader, read from URank.
        if (PlayerPrefs.GetInt("URank") >= 2) { GameMainUI.Instance.OfficerWeaponsButton.interactable = true; }
        if (PlayerPrefs.GetInt("URank") >= 4) { GameMainUI.Instance.RepeaterButton.interactable = true; }
        if (PlayerPrefs.GetInt("URank") >= 6) { GameMainUI.Instance.SniperButton.interactable = true; }
        GameManager.Instance.ArmyBranchType = PlayerPrefs.GetInt("UArmyBranchType");
        SkillManager.Instance.Reputation = PlayerPrefs.GetFloat("UReputation");
        SkillManager.Instance.Patriotism = PlayerPrefs.GetFloat("UPatriotism");
        SkillManager.Instance.Leadership = PlayerPrefs.GetFloat("ULeadership");
        SkillManager.Instance.Musket = PlayerPrefs.GetFloat("UMusket");
        SkillManager.Instance.Revolver = PlayerPrefs.GetFloat("URevolver");
        SkillManager.Instance.Reload = PlayerPrefs.GetFloat("UReload");
        SkillManager.Instance.Saber = PlayerPrefs.GetFloat("USaber");
        SkillManager.Instance.Artillery = PlayerPrefs.GetFloat("UArtillery");
        SkillManager.Instance.Aim = PlayerPrefs.GetFloat("UAim");
        SkillManager.Instance.HorseControl = PlayerPrefs.GetFloat("UHorseControl");
        SkillManager.Instance.RidingSpeed = PlayerPrefs.GetFloat("URidingSpeed");

        SkillManager.Instance.Sailing = PlayerPrefs.GetFloat("USailing");
        SkillManager.Instance.NavalTactics = PlayerPrefs.GetFloat("UNavalTactics");
        SkillManager.Instance.NavalCombat = PlayerPrefs.GetFloat("UNavalCombat");

        SkillManager.Instance.Engineering = PlayerPrefs.GetFloat("UEngineering");
        SkillManager.Instance.SteamEngine = PlayerPrefs.GetFloat("USteamEngine");
        SkillManager.Instance.Metallurgy = PlayerPrefs.GetFloat("UMetallurgy");
        SkillManager.Instance.Carpentry = PlayerPrefs.GetFloat("UCarpentry");
        SkillManager.Instance.Sharpshooter = PlayerPrefs.GetFloat("USharpshooter");
        SkillManager.Instance.Locomotive = PlayerPrefs.GetFloat("ULocomotive");

        PlayerStats.Instance.Kills = PlayerPrefs.GetInt("UKills");
        PlayerStats.Instance.FriendlyKills = PlayerPrefs.GetInt("UFriendlyKills");
        PlayerStats.Instance.Deaths = PlayerPrefs.GetInt("UDeaths");
        PlayerStats.Instance.OrdersCompleted = PlayerPrefs.GetInt("UOrdersCompleted");
        PlayerStats.Instance.StrongholdsConquered = PlayerPrefs.GetInt("UStrongholdsConquered");

        // Shared totals, read from the same unprefixed keys as in LoadGameCSA.
        GameManager.Instance.TopRank = PlayerPrefs.GetInt("TopRank");
        GameManager.Instance.TotalKills = PlayerPrefs.GetInt("TotalKills");
        GameManager.Instance.TopKillStreak = PlayerPrefs.GetInt("TopKillStreak");
        GameManager.Instance.TotalFriendlyKills = PlayerPrefs.GetInt("TotalFriendlyKills");
        GameManager.Instance.TotalDeaths = PlayerPrefs.GetInt("TotalDeaths");
        GameManager.Instance.TotalPlayTimeDays = PlayerPrefs.GetInt("TotalPlayTimeDays");
        GameManager.Instance.TotalPlayTimeHours = PlayerPrefs.GetInt("TotalPlayTimeHours");
        GameManager.Instance.TotalPlayTimeMinutes = PlayerPrefs.GetInt("TotalPlayTimeMinutes");

        TimeManager.Instance.GameMonths = PlayerPrefs.GetInt("UGameMonths");
        TimeManager.Instance.GameDays = PlayerPrefs.GetInt("UGameDays");
        TimeManager.Instance.GameHours = PlayerPrefs.GetInt("UGameHours");
        TimeManager.Instance.GameMinutes = PlayerPrefs.GetInt("UGameMinutes");
        TimeManager.Instance.GoOnFromLoadedTime();
    }

    /// <summary>
    /// Reloads the scene whose build index is GameManager.Instance.ActiveSceneNr; this object
    /// persists through the reload because of DontDestroyOnLoad in Awake.
    /// </summary>
    public void RetrySameScene()
    {
        SceneManager.LoadScene(GameManager.Instance.ActiveSceneNr);
    }

}
