/*
 * Runs the game's start menu. Its click handlers switch panels with SetActive, write the player's
 * choices into the shared GameManager and LoadManager singletons and into PlayerPrefs, and finally
 * load a gameplay scene. A new game runs through these steps in order: faction choice, an optional
 * overwrite warning, army branch, start sector and Play. Play stores the sector under a
 * faction-specific key, and the load buttons read that key back later. Settings handlers change
 * GameManager fields, QualitySettings and PlayerPrefs keys. Start restores the saved quality level
 * and refreshes every label so it matches GameManager's current values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StartMenuControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance, so other scripts can reach the menu
    /// without a scene reference.
    /// </summary>
    public static StartMenuControl Instance;

    //MenuStuff
    public GameObject MainMenu;
    /// <summary>
    /// Panel holding the year, sector, mode and rank steppers. ConfirmBranch opens it, and
    /// PlayButtonClick hides it before loading.
    /// </summary>
    public GameObject NewGameMenu;
    /// <summary>
    /// Sub-panel that JoinArmyButtonClick hides when it opens the faction's sector selection.
    /// </summary>
    public GameObject NewGameMenuMain;
    /// <summary>
    /// Shown instead of the branch menu when a Confederate game is already saved;
    /// OverwriteWarningUnion is the Union counterpart.
    /// </summary>
    public GameObject OverwriteWarning;
    public GameObject OverwriteWarningUnion;
    public GameObject ArmyBranchMenu;
    public GameObject LoadGameMenu;
    public GameObject SettingsMenu;
    public GameObject HoFMenu;
    public GameObject LoyaltySelectMenu;
    /// <summary>
    /// Sector selection panels, one per faction. Start opens the right one directly when
    /// GameManager.TransferMenuActivate is set.
    /// </summary>
    public GameObject SelectStartSectorMenuCSA;
    public GameObject SelectStartSectorMenuUSA;
    /// <summary>
    /// Lock icons shown by UpdateStartSectorDisplay only when sector 3 or 4 is selected and not yet
    /// unlocked.
    /// </summary>
    public GameObject LockedIconCSA;
    public GameObject LockedIconUSA;
    /// <summary>
    /// Hidden together with the other faction's button whenever the selected sector is locked,
    /// which blocks starting there.
    /// </summary>
    public Button GoToFrontCSAButton;
    public Button GoToFrontUnionButton;
    public GameObject LoadingScreenCSA;
    public GameObject LoadingScreenUSA;
    /// <summary>
    /// Highlight images indexed by sector minus one, so sector 1 uses element 0. Each list needs an
    /// entry for every sector the stepper can reach, up to 12.
    /// </summary>
    public List<GameObject> SectorSelectTexCSA = new List<GameObject>();
    public List<GameObject> SectorSelectTexUSA = new List<GameObject>();
    //Fields
    public GameObject ArmyBranchFlagsCSA;
    public GameObject ArmyBranchFlagsUnion;

    /// <summary>
    /// Logo groups for the selected branch. Each branch handler leaves exactly one of these five
    /// active.
    /// </summary>
    public GameObject InfantryLogos;
    public GameObject CavalryLogos;
    public GameObject ArtilleryLogos;
    public GameObject CSN_Logos;
    public GameObject USN_Logos;
    /// <summary>
    /// Branch menu headers. Navy shows the faction's navy header; every other branch shows the
    /// faction's army header.
    /// </summary>
    public GameObject CSA_Header;
    public GameObject CSN_Header;
    public GameObject USA_Header;
    public GameObject USN_Header;

    /// <summary>
    /// Button highlight toggles. Each branch handler sets its own to On and the other four to Off.
    /// </summary>
    public ButtonSizeFlipFlop InfButtonSizeFlipFlop;
    public ButtonSizeFlipFlop CavButtonSizeFlipFlop;
    public ButtonSizeFlipFlop ArtButtonSizeFlipFlop;
    public ButtonSizeFlipFlop NavyButtonSizeFlipFlop;
    public ButtonSizeFlipFlop SharpshooterButtonSizeFlipFlop;

    public GameObject NoSavedCSAGamesText;
    public GameObject NoSavedUnionGamesText;
    public GameObject SavedCSAGameName;
    public GameObject SavedUnionGameName;
    public GameObject MenuScreenNorthSouth;

    public GameObject MenuScreenCSA;
    public GameObject MenuScreenUSA;

    public GameObject SettingsMainMenu;
    public GameObject GameSettingsMenu;
    public GameObject ControlsSettingsMenu;
    public GameObject PerformanceSettingsMenu;

    /// <summary>
    /// Labels refreshed by the Update* helpers from GameManager values. None of them keeps state of
    /// its own.
    /// </summary>
    public Text StartYearDisplay;
    public Text StartSectorCSADisplay;
    public Text StartSectorUSADisplay;
    public Text StartRegionNameCSADisplay;
    public Text StartRegionNameUSADisplay;
    public Text ModeDisplay;
    public Text RankDebugDisplay;
    public Text InvertedControlsDisplay;
    public Text InvertedControlsInSettingsDisplay;
    /// <summary>
    /// Shows SensitivityAim scaled by 0.1, so a stored 15 reads "1.5".
    /// </summary>
    public Text SensitivityAimDisplay;
    public Text QualityLevelDisplay;
    /// <summary>
    /// Mirrors QualityLevelDisplay on the new-game screen; both always get the same text.
    /// </summary>
    public Text QualityLevelDisplayNewGame;
    /// <summary>
    /// Random tip shown while a saved game loads. A new game shows LoadingIntroText instead.
    /// </summary>
    public Text LoadScreenTipText;

    public Text HoFHighestRank;
    public Text HoFKills;
    public Text HoFKillStreak;
    public Text HoFKillsFriendly;
    public Text HoFHospitalAdmissions;
    public Text HoFTimePlayed;

    public Text SavedGameCSAInfo;
    public Text SavedGameUnionInfo;

    public GameObject LoadingIntroScreen;
    public Text LoadingIntroText;

    public Text VersionText;

    /// <summary>
    /// Stepper arrows. Each one is hidden when its value reaches a bound and shown again after a
    /// step the other way; that is the only thing keeping the values in range.
    /// </summary>
    public GameObject StartYearUpButton;
    public GameObject StartYearDownButton;
    public GameObject StartSectorUpButton;
    public GameObject StartSectorDownButton;
    public GameObject StartSectorUpUSAButton;
    public GameObject StartSectorDownUSAButton;

    public GameObject DifficultyUpButton;
    public GameObject DifficultyDownButton;
    public GameObject ModeUpButton;
    public GameObject ModeDownButton;
    public GameObject RankUpButton;
    public GameObject RankDownButton;
    public GameObject SensitivityAimUpButton;
    public GameObject SensitivityAimDownButton;
    public GameObject QualityLevelUpButton;
    public GameObject QualityLevelDownButton;

    /// <summary>
    /// Faction-specific roots; exactly one is activated when a faction is chosen.
    /// </summary>
    public GameObject CSA;
    public GameObject USA;

    //START: Menu
    public void StartGameButtonClick()
    {
        // Marks this as a new game rather than a loaded one. The load buttons set the same flag to
        // true.
        LoadManager.Instance.LoadingGame = false;
        LoyaltySelectMenu.SetActive(true);
        MainMenu.SetActive(false);
    }

    /// <summary>
    /// Opens the sector selection for whichever faction GameManager currently holds and hides the
    /// main new-game panel.
    /// </summary>
    public void JoinArmyButtonClick()
    {
        if(GameManager.Instance.UnionFaction == false)
        {
            SelectStartSectorMenuCSA.SetActive(true);
            NewGameMenuMain.SetActive(false);
        }
        else
        {
            SelectStartSectorMenuUSA.SetActive(true);
            NewGameMenuMain.SetActive(false);
        }

    }

    /// <summary>
    /// Starts a new game in the selected sector. The sector is written under CStartSector or
    /// UStartSector, the keys the load buttons read back, and PlayerPrefs.Save flushes it to disk
    /// before the scene change.
    /// </summary>
    public void PlayButtonClick()
    {
        // The chosen sector starts at its marker, also on a transfer after a loaded campaign.
        LoadManager.Instance.LoadingGame = false;
        LoadingIntroScreen.SetActive(true);
        NewGameMenu.SetActive(false);
        // A new game shows the intro text and hides the tip line, the reverse of what the load
        // path shows.
        LoadScreenTipText.gameObject.SetActive(false);
        LoadingIntroText.gameObject.SetActive(true);

        if (GameManager.Instance.UnionFaction == false)
        {
            PlayerPrefs.SetInt("CStartSector", GameManager.Instance.StartSector);
        }
        else
        {
            PlayerPrefs.SetInt("UStartSector", GameManager.Instance.StartSector);
        }

        PlayerPrefs.Save();

        LoadSelectedScene();
    }

    #region Load Menu

    /// <summary>
    /// Shows the load panel and lets LoadManager fill in the saved-game entries before the player
    /// picks one.
    /// </summary>
    public void LoadGameButtonClick()
    {
        LoadGameMenu.SetActive(true);
        MainMenu.SetActive(false);
        LoadManager.Instance.UpdateLoadGameMenu();
    }

    /// <summary>
    /// Maps StartSector to a build index and records it in ActiveSceneNr. Several sectors share a
    /// scene: 1, 2 and 6 load scene 7, and 3, 4 and 5 load scene 6. Sectors 7 to 12 each have their
    /// own scene, for example 10 loads scene 3. Any other value matches no branch, such as the 0
    /// that PlayerPrefs.GetInt returns for a missing key. Then no scene loads and ActiveSceneNr is
    /// left unchanged.
    /// </summary>
    void LoadSelectedScene()
    {
        if (GameManager.Instance.StartSector == 1)
        {
            // SceneManager.LoadScene finishes in the next frame, so the ActiveSceneNr assignment
            // after it still runs in this frame.
            SceneManager.LoadScene(7);
            GameManager.Instance.ActiveSceneNr = 7;
        }
        else if (GameManager.Instance.StartSector == 2)
        {
            SceneManager.LoadScene(7);
            GameManager.Instance.ActiveSceneNr = 7;
        }
        else if (GameManager.Instance.StartSector == 3)
        {
            SceneManager.LoadScene(6);
            GameManager.Instance.ActiveSceneNr = 6;
        }
        else if (GameManager.Instance.StartSector == 4)
        {
            SceneManager.LoadScene(6);
            GameManager.Instance.ActiveSceneNr = 6;
        }
        else if (GameManager.Instance.StartSector == 5)
        {
            SceneManager.LoadScene(6);
            GameManager.Instance.ActiveSceneNr = 6;
        }
        else if (GameManager.Instance.StartSector == 6)
        {
            SceneManager.LoadScene(7);
            GameManager.Instance.ActiveSceneNr = 7;
        }
        else if (GameManager.Instance.StartSector == 7)
        {
            SceneManager.LoadScene(1);
            GameManager.Instance.ActiveSceneNr = 1;
        }
        else if (GameManager.Instance.StartSector == 8)
        {
            SceneManager.LoadScene(2);
            GameManager.Instance.ActiveSceneNr = 2;
        }
        else if (GameManager.Instance.StartSector == 9)
        {
            SceneManager.LoadScene(4);
            GameManager.Instance.ActiveSceneNr = 4;
        }
        else if (GameManager.Instance.StartSector == 10)
        {
            SceneManager.LoadScene(3);
            GameManager.Instance.ActiveSceneNr = 3;
        }
        else if (GameManager.Instance.StartSector == 11)
        {
            SceneManager.LoadScene(5);
            GameManager.Instance.ActiveSceneNr = 5;
        }
        else if (GameManager.Instance.StartSector == 12)
        {
            SceneManager.LoadScene(8);
            GameManager.Instance.ActiveSceneNr = 8;
        }
    }

    /// <summary>
    /// Resumes the saved Confederate game. The faction is set first, then the loading screen is
    /// shown with a random tip. The sector last written by PlayButtonClick is restored, and the
    /// matching scene is loaded.
    /// </summary>
    public void LoadSavedGameCSAButtonClick()
    {
        // Unlike PlayButtonClick, this sets the flag to true so LoadManager knows a saved game is
        // being resumed.
        LoadManager.Instance.LoadingGame = true;
        GameManager.Instance.UnionFaction = false;
        LoadGameMenu.SetActive(false);
        // Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
        // Count - 1. The tip list must not be empty, or the indexer throws.
        LoadScreenTipText.text = "Tip: " + LoadScreenTipsUI.Instance.Tips[Random.Range(0, LoadScreenTipsUI.Instance.Tips.Count)];
        LoadScreenTipText.gameObject.SetActive(true);
        LoadingIntroText.gameObject.SetActive(false);
        LoadingIntroScreen.SetActive(true);

        // Returns 0 if the key was never written, and LoadSelectedScene has no scene for 0.
        GameManager.Instance.StartSector = PlayerPrefs.GetInt("CStartSector");

        LoadSelectedScene();
    }

    /// <summary>
    /// Union counterpart of LoadSavedGameCSAButtonClick. It uses UStartSector and sets UnionFaction
    /// to true.
    /// </summary>
    public void LoadSavedGameUSAButtonClick()
    {
        LoadManager.Instance.LoadingGame = true;
        GameManager.Instance.UnionFaction = true;
        LoadGameMenu.SetActive(false);
        LoadScreenTipText.text = "Tip: " + LoadScreenTipsUI.Instance.Tips[Random.Range(0, LoadScreenTipsUI.Instance.Tips.Count)];
        LoadScreenTipText.gameObject.SetActive(true);
        LoadingIntroText.gameObject.SetActive(false);
        LoadingIntroScreen.SetActive(true);

        GameManager.Instance.StartSector = PlayerPrefs.GetInt("UStartSector");

        LoadSelectedScene();
    }

    public void LoadGameMenuBackButton()
    {
        MainMenu.SetActive(true);
        LoadGameMenu.SetActive(false);
    }
    #endregion

    public void SettingsButtonClick()
    {
        MainMenu.SetActive(false);
        SettingsMenu.SetActive(true);
    }

    /// <summary>
    /// The statistics are rebuilt on every opening, so they reflect GameManager's current totals.
    /// </summary>
    public void HoFButtonClick()
    {
        HoFMenu.SetActive(true);
        MainMenu.SetActive(false);
        UpdateHoFMenu();
    }

    public void HoFBackButtonClick()
    {
        HoFMenu.SetActive(false);
        MainMenu.SetActive(true);
    }

    /// <summary>
    /// Fills the Hall of Fame labels from GameManager's lifetime counters.
    /// </summary>
    void UpdateHoFMenu()
    {
        HoFHighestRank.text = "Highest Rank: " + GameManager.Instance.TopRank.ToString();
        HoFKills.text = "Kills: " + GameManager.Instance.TotalKills.ToString();
        HoFKillStreak.text = "Kill Streak: " + GameManager.Instance.TopKillStreak.ToString();
        HoFKillsFriendly.text = "Friendly kills: " + GameManager.Instance.TotalFriendlyKills.ToString();
        HoFHospitalAdmissions.text = "Hospital admissions: " + GameManager.Instance.TotalDeaths.ToString();
        // Each play-time part is padded to two digits, so 1 day, 5 hours and 7 minutes shows as
        // "01:05:07". Values of 100 or more simply print more digits.
        HoFTimePlayed.text = "Play Time: " + GameManager.Instance.TotalPlayTimeDays.ToString("00") + ":" + GameManager.Instance.TotalPlayTimeHours.ToString("00") + ":" + GameManager.Instance.TotalPlayTimeMinutes.ToString("00");
    }

    #region JoinArmyMenu

    /// <summary>
    /// Chooses the Confederacy. UnionFaction is set before anything else because every later
    /// handler here branches on it. Depending on whether a saved game exists, the overwrite check
    /// then opens either the warning or the branch menu.
    /// </summary>
    public void ConfederacyButtonClick()
    {
        GameManager.Instance.UnionFaction = false;
        LoyaltySelectMenu.SetActive(false);
        CSA.SetActive(true);
        USA.SetActive(false);
        MenuScreenCSA.SetActive(true);
        CheckForSavedGameOverwriteCSA();
        GameManager.Instance.CheckUnlockedSectors();
        UpdateControlsInvert();
    }

    /// <summary>
    /// Union counterpart of ConfederacyButtonClick. It checks the Union save flag instead.
    /// </summary>
    public void UnionButtonClick()
    {
        GameManager.Instance.UnionFaction = true;
        LoyaltySelectMenu.SetActive(false);
        CSA.SetActive(false);
        USA.SetActive(true);
        MenuScreenUSA.SetActive(true);
        CheckForSavedGameOverwriteUSA();
        GameManager.Instance.CheckUnlockedSectors();
        UpdateControlsInvert();
    }

    /// <summary>
    /// Selects branch 1. The numbering used by all five handlers is 1 infantry, 2 cavalry, 3
    /// artillery, 4 navy and 5 sharpshooter. The value goes to both GameManager and the faction's
    /// PlayerPrefs key right away; ConfirmBranch later writes it again and saves.
    /// </summary>
    public void Infantry()
    {
        GameManager.Instance.ArmyBranchType = 1;

        if (!GameManager.Instance.UnionFaction)
        {
            PlayerPrefs.SetInt("CArmyBranchType", 1);
            CSA_Header.SetActive(true);
            CSN_Header.SetActive(false);
            USA_Header.SetActive(false);
            USN_Header.SetActive(false);
        }
        else
        {
            PlayerPrefs.SetInt("UArmyBranchType", 1);
            USA_Header.SetActive(true);
            CSA_Header.SetActive(false);
            CSN_Header.SetActive(false);
            USN_Header.SetActive(false);
        }

        InfButtonSizeFlipFlop.On = true;
        CavButtonSizeFlipFlop.On = false;
        ArtButtonSizeFlipFlop.On = false;
        NavyButtonSizeFlipFlop.On = false;
        SharpshooterButtonSizeFlipFlop.On = false;

        InfantryLogos.SetActive(true);
        CavalryLogos.SetActive(false);
        ArtilleryLogos.SetActive(false);
        CSN_Logos.SetActive(false);
        USN_Logos.SetActive(false);
    }

    public void Cavalry()
    {
        GameManager.Instance.ArmyBranchType = 2;

        if (!GameManager.Instance.UnionFaction)
        {
            PlayerPrefs.SetInt("CArmyBranchType", 2);
            CSA_Header.SetActive(true);
            CSN_Header.SetActive(false);
            USA_Header.SetActive(false);
            USN_Header.SetActive(false);
        }
        else
        {
            PlayerPrefs.SetInt("UArmyBranchType", 2);
            USA_Header.SetActive(true);
            CSA_Header.SetActive(false);
            CSN_Header.SetActive(false);
            USN_Header.SetActive(false);
        }

        CavButtonSizeFlipFlop.On = true;
        InfButtonSizeFlipFlop.On = false;
        ArtButtonSizeFlipFlop.On = false;
        NavyButtonSizeFlipFlop.On = false;
        SharpshooterButtonSizeFlipFlop.On = false;

        CavalryLogos.SetActive(true);
        InfantryLogos.SetActive(false);
        ArtilleryLogos.SetActive(false);
        CSN_Logos.SetActive(false);
        USN_Logos.SetActive(false);
    }

    public void Artillery()
    {
        GameManager.Instance.ArmyBranchType = 3;

        if (!GameManager.Instance.UnionFaction)
        {
            PlayerPrefs.SetInt("CArmyBranchType", 3);
            CSA_Header.SetActive(true);
            CSN_Header.SetActive(false);
            USA_Header.SetActive(false);
            USN_Header.SetActive(false);
        }
        else
        {
            PlayerPrefs.SetInt("UArmyBranchType", 3);
            USA_Header.SetActive(true);
            CSA_Header.SetActive(false);
            CSN_Header.SetActive(false);
            USN_Header.SetActive(false);
        }

        ArtButtonSizeFlipFlop.On = true;
        InfButtonSizeFlipFlop.On = false;
        CavButtonSizeFlipFlop.On = false;
        NavyButtonSizeFlipFlop.On = false;
        SharpshooterButtonSizeFlipFlop.On = false;

        ArtilleryLogos.SetActive(true);
        InfantryLogos.SetActive(false);
        CavalryLogos.SetActive(false);
        CSN_Logos.SetActive(false);
        USN_Logos.SetActive(false);
    }

    /// <summary>
    /// Navy is the only branch whose header and logos depend on the faction: CSN for the
    /// Confederacy, USN for the Union.
    /// </summary>
    public void Navy()
    {
        GameManager.Instance.ArmyBranchType = 4;

        if (!GameManager.Instance.UnionFaction)
        {
            PlayerPrefs.SetInt("CArmyBranchType", 4);
            CSN_Header.SetActive(true);
            CSA_Header.SetActive(false);
            USA_Header.SetActive(false);
            USN_Header.SetActive(false);
        }
        else
        {
            PlayerPrefs.SetInt("UArmyBranchType", 4);
            USN_Header.SetActive(true);
            CSN_Header.SetActive(false);
            CSA_Header.SetActive(false);
            USA_Header.SetActive(false);
        }

        NavyButtonSizeFlipFlop.On = true;
        InfButtonSizeFlipFlop.On = false;
        ArtButtonSizeFlipFlop.On = false;
        CavButtonSizeFlipFlop.On = false;
        SharpshooterButtonSizeFlipFlop.On = false;

        if (!GameManager.Instance.UnionFaction)
        {
            CSN_Logos.SetActive(true);
            USN_Logos.SetActive(false);
        }
        else
        {
            USN_Logos.SetActive(true);
            CSN_Logos.SetActive(false);
        }
        InfantryLogos.SetActive(false);
        CavalryLogos.SetActive(false);
        ArtilleryLogos.SetActive(false);
    }

    /// <summary>
    /// Branch 5 uses the army header and the infantry logo set, with only its own button
    /// highlighted.
    /// </summary>
    public void Sharpshooter()
    {
        GameManager.Instance.ArmyBranchType = 5;

        if (!GameManager.Instance.UnionFaction)
        {
            PlayerPrefs.SetInt("CArmyBranchType", 5);
            CSA_Header.SetActive(true);
            CSN_Header.SetActive(false);
            USA_Header.SetActive(false);
            USN_Header.SetActive(false);
        }
        else
        {
            PlayerPrefs.SetInt("UArmyBranchType", 5);
            USA_Header.SetActive(true);
            CSA_Header.SetActive(false);
            CSN_Header.SetActive(false);
            USN_Header.SetActive(false);
        }

        SharpshooterButtonSizeFlipFlop.On = true;
        InfButtonSizeFlipFlop.On = false;
        ArtButtonSizeFlipFlop.On = false;
        CavButtonSizeFlipFlop.On = false;
        NavyButtonSizeFlipFlop.On = false;

        InfantryLogos.SetActive(true);
        ArtilleryLogos.SetActive(false);
        CavalryLogos.SetActive(false);
        CSN_Logos.SetActive(false);
        USN_Logos.SetActive(false);
    }

    /// <summary>
    /// Accepts the chosen branch. If none was picked, ArmyBranchType is still 0 and defaults to 1
    /// (infantry). The branch is stored under the faction's key and flushed with PlayerPrefs.Save
    /// before the new-game panel opens.
    /// </summary>
    public void ConfirmBranch()
    {
        if (GameManager.Instance.ArmyBranchType == 0)
        {
            GameManager.Instance.ArmyBranchType = 1;
        }

        if (!GameManager.Instance.UnionFaction)
        {
            PlayerPrefs.SetInt("CArmyBranchType", GameManager.Instance.ArmyBranchType);
        }
        else
        {
            PlayerPrefs.SetInt("UArmyBranchType", GameManager.Instance.ArmyBranchType);
        }
        NewGameMenu.SetActive(true);
        ArmyBranchMenu.SetActive(false);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// GameSavedCSA equal to 1 means a Confederate game exists, so the player must confirm the
    /// overwrite. A missing key reads as 0 and goes straight to the branch menu.
    /// </summary>
    void CheckForSavedGameOverwriteCSA()
    {
        if (PlayerPrefs.GetInt("GameSavedCSA") == 1)
        {
            OverwriteWarning.SetActive(true);
        }
        else
        {
            ArmyBranchMenu.SetActive(true);
        }
    }

    void CheckForSavedGameOverwriteUSA()
    {
        if (PlayerPrefs.GetInt("GameSavedUSA") == 1)
        {
            OverwriteWarningUnion.SetActive(true);
        }
        else
        {
            ArmyBranchMenu.SetActive(true);
        }
    }

    /// <summary>
    /// Declining closes both warning variants, since only one was open, and returns to the main
    /// menu.
    /// </summary>
    public void OverwriteWarningNoButtonClick()
    {
        OverwriteWarning.SetActive(false);
        OverwriteWarningUnion.SetActive(false);
        MainMenu.SetActive(true);
    }

    /// <summary>
    /// Accepting opens the branch menu with the header and flag set that match the faction chosen
    /// before the warning.
    /// </summary>
    public void OverwriteWarningYesButtonClick()
    {
        OverwriteWarning.SetActive(false);
        OverwriteWarningUnion.SetActive(false);
        ArmyBranchMenu.SetActive(true);
        if (!GameManager.Instance.UnionFaction)
        {
            CSA_Header.SetActive(true);
            USA_Header.SetActive(false);
            ArmyBranchFlagsCSA.SetActive(true);
            ArmyBranchFlagsUnion.SetActive(false);
        }
        else
        {
            USA_Header.SetActive(true);
            CSA_Header.SetActive(false);
            ArmyBranchFlagsCSA.SetActive(false);
            ArmyBranchFlagsUnion.SetActive(true);
        }
    }
    #endregion

    void UpdateStartYear()
    {
        StartYearDisplay.text = GameManager.Instance.StartYear.ToString();
    }

    /// <summary>
    /// The start year is limited to 1860–1864 only by hiding the arrows; the value itself is not
    /// clamped. Example: stepping up from 1863 gives 1864 and hides the up arrow.
    /// </summary>
    public void StartYearUpClick()
    {
        GameManager.Instance.StartYear++;
        UpdateStartYear();
        StartYearDisplay.text = GameManager.Instance.StartYear.ToString();
        if (GameManager.Instance.StartYear >= 1864)
        {
            StartYearUpButton.SetActive(false);
        }
        if (!StartYearDownButton.activeSelf)
        {
            StartYearDownButton.SetActive(true);
        }
    }

    public void StartYearDownClick()
    {
        GameManager.Instance.StartYear--;
        UpdateStartYear();
        StartYearDisplay.text = GameManager.Instance.StartYear.ToString();
        if (GameManager.Instance.StartYear <= 1860)
        {
            StartYearDownButton.SetActive(false);
        }
        if (!StartYearUpButton.activeSelf)
        {
            StartYearUpButton.SetActive(true);
        }

    }

    #region NewGameMenu
    /// <summary>
    /// Shows the two faction names for the selected sector and, where the sector can be locked,
    /// whether it is playable. Only sectors 3 and 4 consult UnlockedSectors, which is indexed by
    /// the sector number itself, so that array needs at least five entries. Reaching sector 1 or 12
    /// hides the matching arrows. Finally it highlights the sector image for the current faction
    /// only.
    /// </summary>
    void UpdateStartSectorDisplay()
    {
        if (GameManager.Instance.StartSector == 1)
        {
            StartSectorCSADisplay.text = "Chickasaw Bayou";
            StartSectorUSADisplay.text = "DeSoto Point";
            StartSectorDownButton.SetActive(false);
            StartSectorDownUSAButton.SetActive(false);
            LockedIconCSA.SetActive(false);
            LockedIconUSA.SetActive(false);
            GoToFrontCSAButton.gameObject.SetActive(true);
            GoToFrontUnionButton.gameObject.SetActive(true);
        }
        else if (GameManager.Instance.StartSector == 2)
        {
            StartSectorCSADisplay.text = "Yazoo River Camp";
            StartSectorUSADisplay.text = "Johnson's Plantation";
            LockedIconCSA.SetActive(false);
            LockedIconUSA.SetActive(false);
            GoToFrontCSAButton.gameObject.SetActive(true);
            GoToFrontUnionButton.gameObject.SetActive(true);
        }
        else if (GameManager.Instance.StartSector == 3)
        {
            StartSectorCSADisplay.text = "Railroad Redoubt";
            StartSectorUSADisplay.text = "Railroad Redoubt";
            // When the sector is locked, the Go to Front buttons are hidden so Play cannot be
            // pressed for it.
            if (GameManager.Instance.UnlockedSectors[3])
            {
                GoToFrontCSAButton.gameObject.SetActive(true);
                GoToFrontUnionButton.gameObject.SetActive(true);
                LockedIconCSA.SetActive(false);
                LockedIconUSA.SetActive(false);
            }
            else
            {
                GoToFrontCSAButton.gameObject.SetActive(false);
                GoToFrontUnionButton.gameObject.SetActive(false);
                LockedIconCSA.SetActive(true);
                LockedIconUSA.SetActive(true);
            }
        }
        else if (GameManager.Instance.StartSector == 4)
        {
            StartSectorCSADisplay.text = "Vicksburg, S.E. Front";
            StartSectorUSADisplay.text = "Vicksburg, S.E. Front";
            if (GameManager.Instance.UnlockedSectors[4])
            {
                GoToFrontCSAButton.gameObject.SetActive(true);
                GoToFrontUnionButton.gameObject.SetActive(true);
                LockedIconCSA.SetActive(false);
                LockedIconUSA.SetActive(false);
            }
            else
            {
                GoToFrontCSAButton.gameObject.SetActive(false);
                GoToFrontUnionButton.gameObject.SetActive(false);
                LockedIconCSA.SetActive(true);
                LockedIconUSA.SetActive(true);
            }
        }
        else if (GameManager.Instance.StartSector == 5)
        {
            StartSectorCSADisplay.text = "Vicksburg, S. Front";
            StartSectorUSADisplay.text = "Vicksburg, S. Front";
            LockedIconCSA.SetActive(false);
            LockedIconUSA.SetActive(false);
            GoToFrontCSAButton.gameObject.SetActive(true);
            GoToFrontUnionButton.gameObject.SetActive(true);
        }
        else if (GameManager.Instance.StartSector == 6)
        {
            StartSectorCSADisplay.text = "Tuscumbia Bend";
            StartSectorUSADisplay.text = "Youngs Point";
            LockedIconCSA.SetActive(false);
            LockedIconUSA.SetActive(false);
            GoToFrontCSAButton.gameObject.SetActive(true);
            GoToFrontUnionButton.gameObject.SetActive(true);
        }
        else if (GameManager.Instance.StartSector == 7)
        {
            StartSectorCSADisplay.text = "Big Black River Bridge";
            StartSectorUSADisplay.text = "Big Black River Bridge";
            LockedIconCSA.SetActive(false);
            LockedIconUSA.SetActive(false);
            GoToFrontCSAButton.gameObject.SetActive(true);
            GoToFrontUnionButton.gameObject.SetActive(true);
        }
        else if (GameManager.Instance.StartSector == 8)
        {
            StartSectorCSADisplay.text = "Champion Hill";
            StartSectorUSADisplay.text = "Champion Hill";
            LockedIconCSA.SetActive(false);
            LockedIconUSA.SetActive(false);
            GoToFrontCSAButton.gameObject.SetActive(true);
            GoToFrontUnionButton.gameObject.SetActive(true);
        }
        else if (GameManager.Instance.StartSector == 9)
        {
            StartSectorCSADisplay.text = "Grand Gulf";
            StartSectorUSADisplay.text = "Grand Gulf";
            LockedIconCSA.SetActive(false);
            LockedIconUSA.SetActive(false);
            GoToFrontCSAButton.gameObject.SetActive(true);
            GoToFrontUnionButton.gameObject.SetActive(true);
        }
        else if (GameManager.Instance.StartSector == 10)
        {
            StartSectorCSADisplay.text = "Edwards Depot";
            StartSectorUSADisplay.text = "Edwards Depot";
            LockedIconCSA.SetActive(false);
            LockedIconUSA.SetActive(false);
            GoToFrontCSAButton.gameObject.SetActive(true);
            GoToFrontUnionButton.gameObject.SetActive(true);
        }
        else if (GameManager.Instance.StartSector == 11)
        {
            StartSectorCSADisplay.text = "Bovina Station";
            StartSectorUSADisplay.text = "Bovina Station";
            LockedIconCSA.SetActive(false);
            LockedIconUSA.SetActive(false);
            GoToFrontCSAButton.gameObject.SetActive(true);
            GoToFrontUnionButton.gameObject.SetActive(true);
        }
        else if (GameManager.Instance.StartSector == 12)
        {
            StartSectorCSADisplay.text = "Warrenton";
            StartSectorUSADisplay.text = "Warrenton";
            StartSectorUpButton.SetActive(false);
            StartSectorUpUSAButton.SetActive(false);
            LockedIconCSA.SetActive(false);
            LockedIconUSA.SetActive(false);
            GoToFrontCSAButton.gameObject.SetActive(true);
            GoToFrontUnionButton.gameObject.SetActive(true);
        }

        // Only the active faction's image list is updated, so the other list keeps its previous
        // highlight.
        if (!GameManager.Instance.UnionFaction)
        {
            UpdateSectorTexCSA(GameManager.Instance.StartSector);
        }
        else
        {
            UpdateSectorTexUSA(GameManager.Instance.StartSector);
        }
    }

    /// <summary>
    /// Clears every highlight and then lights the one for the sector, so sector 3 lights element 2.
    /// A sector outside 1..Count makes the indexer throw.
    /// </summary>
    void UpdateSectorTexCSA(int sector)
    {
        for (int i = 0; i <= SectorSelectTexCSA.Count - 1; i++)
        {
            SectorSelectTexCSA[i].SetActive(false);
        }
        SectorSelectTexCSA[sector - 1].SetActive(true);
    }
    void UpdateSectorTexUSA(int sector)
    {
        for (int i = 0; i <= SectorSelectTexUSA.Count - 1; i++)
        {
            SectorSelectTexUSA[i].SetActive(false);
        }
        SectorSelectTexUSA[sector - 1].SetActive(true);
    }

    /// <summary>
    /// Sector range is 1–12. Both factions' arrows are toggled together, so checking one down
    /// arrow's state is enough to decide whether to restore both.
    /// </summary>
    public void StartSectorUpClick()
    {
        GameManager.Instance.StartSector++;
        UpdateStartSectorDisplay();
        if (GameManager.Instance.StartSector >= 12)
        {
            StartSectorUpButton.SetActive(false);
            StartSectorUpUSAButton.SetActive(false);
        }
        if (!StartSectorDownButton.activeSelf)
        {
            StartSectorDownButton.SetActive(true);
            StartSectorDownUSAButton.SetActive(true);
        }
    }

    public void StartSectorDownClick()
    {
        GameManager.Instance.StartSector--;
        UpdateStartSectorDisplay();
        if (GameManager.Instance.StartSector <= 1)
        {
            StartSectorDownButton.SetActive(false);
            StartSectorDownUSAButton.SetActive(false);
        }
        if (!StartSectorUpButton.activeSelf)
        {
            StartSectorUpButton.SetActive(true);
            StartSectorUpUSAButton.SetActive(true);
        }
    }

    /// <summary>
    /// Labels modes 0, 1 and 2; any other value leaves the previous text in place.
    /// </summary>
    void UpdateModeDisplay()
    {
        if (GameManager.Instance.Mode == 0)
        {
            ModeDisplay.text = "Mode Low";
        }
        else if (GameManager.Instance.Mode == 1)
        {
            ModeDisplay.text = "Epic";
        }
        else if (GameManager.Instance.Mode == 2)
        {
            ModeDisplay.text = "Mode High";
        }
    }

    /// <summary>
    /// Mode is kept within 0–2 by hiding the arrows at the ends.
    /// </summary>
    public void ModeUpClick()
    {
        GameManager.Instance.Mode++;
        UpdateModeDisplay();
        if (GameManager.Instance.Mode >= 2)
        {
            ModeUpButton.SetActive(false);
        }
        if (!ModeDownButton.activeSelf)
        {
            ModeDownButton.SetActive(true);
        }
    }

    public void ModeDownClick()
    {
        GameManager.Instance.Mode--;
        UpdateModeDisplay();
        if (GameManager.Instance.Mode <= 0)
        {
            ModeDownButton.SetActive(false);
        }
        if (!ModeUpButton.activeSelf)
        {
            ModeUpButton.SetActive(true);
        }
    }

    void UpdateRankDisplay()
    {
        RankDebugDisplay.text = GameManager.Instance.RankDebug.ToString();
    }

    /// <summary>
    /// RankDebug is kept within 0–12 by hiding the arrows at the ends.
    /// </summary>
    public void RankUpClick()
    {
        GameManager.Instance.RankDebug++;
        UpdateRankDisplay();
        if (GameManager.Instance.RankDebug >= 12)
        {
            RankUpButton.SetActive(false);
        }
        if (!RankDownButton.activeSelf)
        {
            RankDownButton.SetActive(true);
        }
    }

    public void RankDownClick()
    {
        GameManager.Instance.RankDebug--;
        UpdateRankDisplay();
        if (GameManager.Instance.RankDebug <= 0)
        {
            RankDownButton.SetActive(false);
        }
        if (!RankUpButton.activeSelf)
        {
            RankUpButton.SetActive(true);
        }
    }
    #endregion

    #region SettingsMenu
    /// <summary>
    /// Leaving settings flushes PlayerPrefs, which saves the invert, sensitivity and quality keys
    /// the handlers below wrote.
    /// </summary>
    public void SettingsBackButtonClick()
    {
        SettingsMenu.SetActive(false);
        MainMenu.SetActive(true);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns from any settings sub-page; all three sub-pages are hidden because it does not track
    /// which one was open.
    /// </summary>
    public void SettingsSubBackButtonClick()
    {
        SettingsMainMenu.SetActive(true);
        GameSettingsMenu.SetActive(false);
        ControlsSettingsMenu.SetActive(false);
        PerformanceSettingsMenu.SetActive(false);
    }

    public void GameSettingsButtonClick()
    {
        SettingsMainMenu.SetActive(false);
        GameSettingsMenu.SetActive(true);
    }

    public void ControlSettingsButtonClick()
    {
        SettingsMainMenu.SetActive(false);
        ControlsSettingsMenu.SetActive(true);
    }

    public void PerformanceSettingsButtonClick()
    {
        SettingsMainMenu.SetActive(false);
        PerformanceSettingsMenu.SetActive(true);
    }

    /// <summary>
    /// Writes the same word to both the new-game label and the settings label so they stay in step.
    /// </summary>
    void UpdateControlsInvert()
    {
        if (!GameManager.Instance.InvertedControls)
        {
            InvertedControlsDisplay.text = "Normal";
            InvertedControlsInSettingsDisplay.text = "Normal";
        }
        else
        {
            InvertedControlsDisplay.text = "Inverted";
            InvertedControlsInSettingsDisplay.text = "Inverted";
        }
    }

    /// <summary>
    /// The setting has only two states, so this handler and ControlsInvertDownClick both flip it.
    /// It is stored as 1 for inverted and 0 for normal.
    /// </summary>
    public void ControlsInvertUpClick()
    {
        if (!GameManager.Instance.InvertedControls)
        {
            GameManager.Instance.InvertedControls = true;
            PlayerPrefs.SetInt("InvertedControls", 1);
        }
        else
        {
            GameManager.Instance.InvertedControls = false;
            PlayerPrefs.SetInt("InvertedControls", 0);
        }

        UpdateControlsInvert();
    }

    public void ControlsInvertDownClick()
    {
        if (!GameManager.Instance.InvertedControls)
        {
            GameManager.Instance.InvertedControls = true;
            PlayerPrefs.SetInt("InvertedControls", 1);
        }
        else
        {
            GameManager.Instance.InvertedControls = false;
            PlayerPrefs.SetInt("InvertedControls", 0);
        }

        UpdateControlsInvert();
    }

    /// <summary>
    /// SensitivityAim is kept in tenths, so 5–40 displays as 0.5 to 4.0.
    /// </summary>
    void UpdateSensitivityAim()
    {
        SensitivityAimDisplay.text = (GameManager.Instance.SensitivityAim * 0.1f).ToString("0.0");
    }

    /// <summary>
    /// Hides the up arrow at 40. The down arrow is re-shown on every click because one step up
    /// always leaves room to go down.
    /// </summary>
    public void ControlsSensitivityAimUpClick()
    {
        GameManager.Instance.SensitivityAim++;
        PlayerPrefs.SetInt("SensitivityAim", GameManager.Instance.SensitivityAim);
        if (GameManager.Instance.SensitivityAim >= 40)
        {
            SensitivityAimUpButton.SetActive(false);
        }
        SensitivityAimDownButton.SetActive(true);

        UpdateSensitivityAim();
    }

    /// <summary>
    /// Hides the down arrow at 5; the up arrow is re-shown on every click.
    /// </summary>
    public void ControlsSensitivityAimDownClick()
    {
        GameManager.Instance.SensitivityAim--;
        PlayerPrefs.SetInt("SensitivityAim", GameManager.Instance.SensitivityAim);
        if (GameManager.Instance.SensitivityAim <= 5)
        {
            SensitivityAimDownButton.SetActive(false);
        }
        SensitivityAimUpButton.SetActive(true);

        UpdateSensitivityAim();
    }

    /// <summary>
    /// Only quality indices 2, 3 and 4 get a label (Low, Normal, High); any other index leaves the
    /// labels unchanged.
    /// </summary>
    void UpdateQualityLevelSettings()
    {
        if (QualitySettings.GetQualityLevel() == 2)
        {
            QualityLevelDisplay.text = "Low";
            QualityLevelDisplayNewGame.text = "Low";
        }
        else if (QualitySettings.GetQualityLevel() == 3)
        {
            QualityLevelDisplay.text = "Normal";
            QualityLevelDisplayNewGame.text = "Normal";
        }
        else if (QualitySettings.GetQualityLevel() == 4)
        {
            QualityLevelDisplay.text = "High";
            QualityLevelDisplayNewGame.text = "High";
        }
    }

    /// <summary>
    /// Steps the quality index 2 to 3 to 4 and saves it. At 4 neither branch matches, so nothing
    /// changes; the up arrow is hidden on reaching 4.
    /// </summary>
    public void QualityLevelUpClick()
    {
        if (QualitySettings.GetQualityLevel() == 2)
        {
            QualitySettings.SetQualityLevel(3);
            PlayerPrefs.SetInt("QualityLevel", 3);
        }
        else if (QualitySettings.GetQualityLevel() == 3)
        {
            QualitySettings.SetQualityLevel(4);
            PlayerPrefs.SetInt("QualityLevel", 4);
            QualityLevelUpButton.SetActive(false);
        }
        QualityLevelDownButton.SetActive(true);

        UpdateQualityLevelSettings();
    }

    /// <summary>
    /// Steps the quality index 4 to 3 to 2, hiding the down arrow on reaching 2. At 2 nothing
    /// changes.
    /// </summary>
    public void QualityLevelDownClick()
    {
        if (QualitySettings.GetQualityLevel() == 3)
        {
            QualitySettings.SetQualityLevel(2);
            PlayerPrefs.SetInt("QualityLevel", 2);
            QualityLevelDownButton.SetActive(false);
        }
        else if (QualitySettings.GetQualityLevel() == 4)
        {
            QualitySettings.SetQualityLevel(3);
            PlayerPrefs.SetInt("QualityLevel", 3);
        }
        QualityLevelUpButton.SetActive(true);

        UpdateQualityLevelSettings();
    }
    #endregion

    /// <summary>
    /// PlayerPrefs.DeleteAll removes every key, not just save flags. That includes stored sectors,
    /// branches and the invert, sensitivity and quality settings.
    /// </summary>
    public void DeleteAllSaveGames()
    {
        PlayerPrefs.DeleteAll();
    }

    public void UnUsed()
    {
    }

    /// <summary>
    /// Awake runs before any Start, so other objects can use Instance from their own Start.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Opens the faction's sector selection at once when GameManager requests the transfer menu. It
    /// then applies the saved quality level and refreshes every label so the UI matches
    /// GameManager's values.
    /// </summary>
    private void Start()
    {
        if (GameManager.Instance.TransferMenuActivate == true)
        {
            if (!GameManager.Instance.UnionFaction)
            {
                SelectStartSectorMenuCSA.SetActive(true);
                SelectStartSectorMenuUSA.SetActive(false);
            }
            else
            {
                SelectStartSectorMenuUSA.SetActive(true);
                SelectStartSectorMenuCSA.SetActive(false);
            }
        }

        // A missing QualityLevel key reads as 0. That falls to the else branch, as does any value
        // other than 2–4, and selects level 2.
        if (PlayerPrefs.GetInt("QualityLevel") == 2)
        {
            QualitySettings.SetQualityLevel(2);
        }
        else if (PlayerPrefs.GetInt("QualityLevel") == 3)
        {
            QualitySettings.SetQualityLevel(3);
        }
        else if (PlayerPrefs.GetInt("QualityLevel") == 4)
        {
            QualitySettings.SetQualityLevel(4);
        }
        else
        {
            QualitySettings.SetQualityLevel(2);
        }

        // These refreshes need GameManager to be initialised by now; UpdateStartSectorDisplay also
        // sets the sector arrows and highlight for the current StartSector.
        UpdateStartYear();
        UpdateStartSectorDisplay();
        UpdateModeDisplay();
        UpdateRankDisplay();
        UpdateControlsInvert();
        UpdateSensitivityAim();
        UpdateQualityLevelSettings();
        // Application.version is the version string set in the project's player settings.
        VersionText.text = "V" + Application.version;
    }
}
