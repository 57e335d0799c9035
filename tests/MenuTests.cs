/*
 * Drives the start menu through its button handlers and checks what the game holds afterwards: the
 * chosen side, branch, sector and stock on the battlefield, stored settings, hall of fame figures
 * and deleted saves. MenuWorld supplies the shared steps. Press calls one handler and then
 * advances a frame. JoinInfantry sends the same presses as program commands. WaitForScene steps
 * frames until a scene is active. Restart resets the engine and starts again on the same
 * preferences file, so values written before it are read back after it. Most tests seed
 * PlayerPrefs before StartGame, because what the menu offers at start depends on them.
 * StartPathErrors keeps only the errors whose text names a script on the menu and start path.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The start menu's buttons as the player presses them, and a restart of the program.</summary>
public abstract class MenuWorld : World
{
    /// <summary>Presses a button: its handler on the active script of that class, then a frame.</summary>
    protected static void Press(string method, string script = "StartMenuControl")
    {
        // The frame after the call lets the engine advance once before the next press or assertion
        // reads the menu, so a test presses buttons one at a time as a player would.
        Engine.Call(script, method);
        Engine.Frame();
    }

    /// <summary>A new infantry campaign in sector 1, typed as the program's commands, to the battlefield.</summary>
    protected static void JoinInfantry(bool union)
    {
        // These go through Program.Command with no frame between them; each forms a name such as
        // "StartMenuControl.UnionButtonClick". No overwrite answer is in the list, so it suits
        // only a side with no saved game: the first test shows GameSavedCSA makes the Confederacy
        // button open the warning instead of the branch menu.
        foreach (string button in new[] { "StartGameButtonClick", union ? "UnionButtonClick" : "ConfederacyButtonClick", "Infantry", "ConfirmBranch", "JoinArmyButtonClick", "PlayButtonClick" })
            Program.Command("StartMenuControl." + button);
        // The first Confederate sector loads Sector7, as the first test checks; both callers here
        // pass false.
        WaitForScene("Sector7");
    }

    /// <summary>Ends the program and starts it again on the same preferences file.</summary>
    protected void Restart()
    {
        // Reset comes first and the path is set after it, so the new start reads the file the
        // earlier run wrote to; scenes are registered anew before StartGame loads the menu.
        Engine.Reset();
        PlayerPrefs.Path = PrefsFile;
        Scenes.Register();
        StartGame();
    }

    /// <summary>Waits until the pending scene has loaded and started.</summary>
    protected static void WaitForScene(string scene)
    {
        // Up to 100 frames, stopping as soon as the scene is active; if it never arrives, the
        // assertion below fails and names the scene that is active instead.
        for (int i = 0; i < 100 && Engine.ActiveScene != scene; i++) Engine.Frame();
        // A tenth of a second in the new scene gives its start-up code time to run before a test
        // inspects it.
        Engine.Run(0.1f);
        Assert.Equal(scene, Engine.ActiveScene);
    }

    /// <summary>The errors thrown by the scripts of the menu and start path.</summary>
    protected static string[] StartPathErrors() => Engine.Errors.Select(e => e.ToString())
        .Where(s => new[] { "StartMenuControl.", "GameManager.", "LoadManager.", "SaveManager.", "StartManager.", "ResManager.Start", "SkillManager.", "MusketUI.", "SniperUI.", "RepeaterUI.",
            "HorseManager.", "OfficersQuarter", "AcademyUI.", "ButtonSizeFlipFlop.", "LoadScreenTipsUI.", "PlayerMotor.Awake", "WinUI." }.Any(s.Contains)).ToArray();

    /// <summary>
    /// Read afresh on each use, so after Restart it gives the new run's menu rather than one held
    /// from before.
    /// </summary>
    protected static StartMenuControl Menu => StartMenuControl.Instance;
}

public class MenuTests : MenuWorld
{
    /// <summary>
    /// With a Confederate save present, the Confederacy button asks before overwriting it; after
    /// Yes the player picks infantry, tries to raise year, mode and rank, then moves the sector up
    /// and back down to sector 1 before playing.
    /// </summary>
    [Fact]
    public void NewConfederateCampaignStartsOnTheSectorsMarkerWithTheBranchsStock()
    {
        // Marks a Confederate save, so the overwrite warning appears in place of the branch menu.
        PlayerPrefs.SetInt("GameSavedCSA", 1);
        StartGame();

        Press("StartGameButtonClick");
        Press("ConfederacyButtonClick");
        Assert.True(Menu.OverwriteWarning.activeInHierarchy);
        Assert.False(Menu.ArmyBranchMenu.activeInHierarchy);
        Press("OverwriteWarningYesButtonClick");
        Press("Infantry");
        Assert.True(Menu.InfButtonSizeFlipFlop.On);
        Press("ConfirmBranch");
        // One press of each; the year already reads 1864 with its up button hidden, so 1864 is the
        // highest year. The rank press still leaves the campaign at rank 1, as asserted further
        // down.
        Press("StartYearUpClick");
        Press("ModeUpClick");
        Press("RankUpClick");
        Assert.Equal("1864", Menu.StartYearDisplay.text);
        Assert.False(Menu.StartYearUpButton.activeSelf);
        Assert.Equal("Epic", Menu.ModeDisplay.text);
        Press("JoinArmyButtonClick");
        // Up then down returns to sector 1, Chickasaw Bayou, whose go-to-front button shows
        // because it is playable.
        Press("StartSectorUpClick");
        Press("StartSectorDownClick");
        Assert.Equal("Chickasaw Bayou", Menu.StartSectorCSADisplay.text);
        Assert.True(Menu.GoToFrontCSAButton.gameObject.activeInHierarchy);
        Press("PlayButtonClick");
        WaitForScene("Sector7");

        // Confederate sector 1 loads scene index 7; infantry is stored as branch type 1 both in
        // GameManager and in the Confederate "C" keys of PlayerPrefs.
        Assert.Equal(7, Engine.ActiveSceneIndex);
        Assert.False(GameManager.Instance.UnionFaction);
        Assert.Equal(1, GameManager.Instance.ArmyBranchType);
        Assert.Equal(1, GameManager.Instance.StartSector);
        Assert.Equal(7, GameManager.Instance.ActiveSceneNr);
        Assert.Equal(1, PlayerPrefs.GetInt("CStartSector"));
        Assert.Equal(1, PlayerPrefs.GetInt("CArmyBranchType"));
        // Only x and z are compared, to two decimals; the player's yaw must match the marker's,
        // with pitch and roll zero so he stands upright.
        Transform player = PlayerMotor.Instance.transform;
        Vector3 marker = Scenes.StartMarkerPos(false, 1);
        Assert.Equal(marker.x, player.position.x, 2);
        Assert.Equal(marker.z, player.position.z, 2);
        Assert.Equal(Scenes.StartMarkerYaw(false, 1), player.eulerAngles.y, 2);
        Assert.Equal(0, player.eulerAngles.x, 2);
        Assert.Equal(0, player.eulerAngles.z, 2);
        // The infantry stock is 40 wood, 25 iron and 25 cotton; the cavalry test below finds 25
        // wood, so the stock follows the branch.
        Assert.Equal(40, ResManager.Instance.Wood);
        Assert.Equal(25, ResManager.Instance.Iron);
        Assert.Equal(25, ResManager.Instance.Cotton);
        Assert.Equal(1, SkillManager.Instance.Rank);
        // Infantry gets the musket and rifle menu and not the officer weapons; the cavalry test
        // checks the reverse.
        Assert.True(GameMainUI.Instance.MusketRifleMenuButton.interactable);
        Assert.False(GameMainUI.Instance.OfficerWeaponsButton.interactable);
        MusketUI musket = Engine.Find<MusketUI>();
        SniperUI sniper = Engine.Find<SniperUI>();
        // The Confederate set is Enfield, Whitworth and Spencer, with the Union counterparts
        // hidden; the repeater starts with a full "7 / 7".
        Assert.True(musket.MusketEnfield1853.gameObject.activeSelf && !musket.MusketSpringfield1861.gameObject.activeSelf);
        Assert.True(sniper.WhitworthRifleScoped.gameObject.activeSelf && !sniper.MorganJamesRifleScoped.gameObject.activeSelf);
        Assert.True(RepeaterUI.Instance.SpencerRepeatingRifle.gameObject.activeSelf && !RepeaterUI.Instance.HenryRepeatingRifle.gameObject.activeSelf);
        Assert.Equal("7 / 7", RepeaterUI.Instance.AmmunitionLeft.text);
        // One second into the sector the music volume must be under 0.9.
        Engine.Run(1);
        Assert.True(MusicManager.Instance.MusicAudioSource.volume < 0.9f);
        // Only start-path errors count, so a fault in another sector script does not fail this
        // menu test.
        Assert.Empty(StartPathErrors());
    }

    /// <summary>
    /// Seeding USectorUnlocked3 makes Union sector 3 playable; two up presses from sector 1 reach
    /// it, Railroad Redoubt, and the Union sector 3 loads Sector6.
    /// </summary>
    [Fact]
    public void NewUnionCavalryCampaignOnAnUnlockedSectorRidesOutWithAHorse()
    {
        PlayerPrefs.SetInt("USectorUnlocked3", 1);
        StartGame();

        Press("StartGameButtonClick");
        Press("UnionButtonClick");
        Press("Cavalry");
        Press("ConfirmBranch");
        Press("JoinArmyButtonClick");
        // No Union save was seeded, so no warning appears and Join Army opens the Union sector
        // menu directly.
        Assert.True(Menu.SelectStartSectorMenuUSA.activeInHierarchy);
        Press("StartSectorUpClick");
        Press("StartSectorUpClick");
        Assert.Equal("Railroad Redoubt", Menu.StartSectorUSADisplay.text);
        Assert.False(Menu.LockedIconUSA.activeSelf);
        Press("PlayButtonClick");
        WaitForScene("Sector6");

        Assert.Equal(6, GameManager.Instance.ActiveSceneNr);
        // The Union "U" keys store sector 3 and branch type 2 for cavalry.
        Assert.Equal(3, PlayerPrefs.GetInt("UStartSector"));
        Assert.Equal(2, PlayerPrefs.GetInt("UArmyBranchType"));
        Transform player = PlayerMotor.Instance.transform;
        Vector3 marker = Scenes.StartMarkerPos(true, 3);
        Assert.Equal(marker.x, player.position.x, 2);
        Assert.Equal(marker.z, player.position.z, 2);
        Assert.Equal(Scenes.StartMarkerYaw(true, 3), player.eulerAngles.y, 2);
        Assert.Equal(25, ResManager.Instance.Wood);
        Assert.True(GameMainUI.Instance.OfficerWeaponsButton.interactable);
        Assert.False(GameMainUI.Instance.MusketRifleMenuButton.interactable);
        // The horse must stand 3 units from the player on the ground plane, measured with the
        // height difference dropped, to two decimals.
        GameObject horse = HorseManager.Instance.CavalryHorse;
        Assert.NotNull(horse);
        Vector3 ahead = horse.transform.position - player.position;
        Assert.Equal(3, new Vector3(ahead.x, 0, ahead.z).magnitude, 2);
        // The Union set is Springfield, Morgan James and Henry.
        Assert.True(Engine.Find<MusketUI>().MusketSpringfield1861.gameObject.activeSelf);
        Assert.True(Engine.Find<SniperUI>().MorganJamesRifleScoped.gameObject.activeSelf);
        Assert.True(RepeaterUI.Instance.HenryRepeatingRifle.gameObject.activeSelf);
        Assert.Empty(StartPathErrors());
    }

    /// <summary>
    /// "No" on the warning returns to the main menu with the warning closed; the second attempt
    /// answers "Yes". No branch is pressed before ConfirmBranch, yet the branch reads 1, so
    /// infantry is the default. Two up presses reach sector 3, which no key unlocks here, so it
    /// shows the lock, hides the go-to-front button and leaves the menu scene loaded.
    /// </summary>
    [Fact]
    public void ALockedSectorShowsItsLockAndCannotBePlayed()
    {
        PlayerPrefs.SetInt("GameSavedCSA", 1);
        StartGame();

        Press("StartGameButtonClick");
        Press("ConfederacyButtonClick");
        Press("OverwriteWarningNoButtonClick");
        Assert.True(Menu.MainMenu.activeInHierarchy);
        Assert.False(Menu.OverwriteWarning.activeInHierarchy);
        Press("StartGameButtonClick");
        Press("ConfederacyButtonClick");
        Press("OverwriteWarningYesButtonClick");
        Press("ConfirmBranch");
        Press("JoinArmyButtonClick");
        Press("StartSectorUpClick");
        Press("StartSectorUpClick");

        Assert.Equal(3, GameManager.Instance.StartSector);
        Assert.Equal(1, GameManager.Instance.ArmyBranchType);
        Assert.True(Menu.LockedIconCSA.activeInHierarchy);
        Assert.False(Menu.GoToFrontCSAButton.gameObject.activeInHierarchy);
        Assert.Equal("StartMenu", Engine.ActiveScene);
        // All engine errors are checked here, since no sector scene was loaded.
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Settings are changed through their buttons, then Restart shows which values the next start
    /// reads back from the preferences file.
    /// </summary>
    [Fact]
    public void SettingsAreStoredAndReadBackByTheNextStart()
    {
        StartGame();
        Press("SettingsButtonClick");
        Press("ControlSettingsButtonClick");
        Assert.True(Menu.ControlsSettingsMenu.activeInHierarchy);
        Assert.False(Menu.SettingsMainMenu.activeInHierarchy);
        Press("ControlsInvertUpClick");
        Press("ControlsSensitivityAimUpClick");
        Press("ControlsSensitivityAimUpClick");
        Assert.Equal("Inverted", Menu.InvertedControlsInSettingsDisplay.text);
        // The aim sensitivity is stored as an integer and shown divided by ten: 12 after restart
        // reads "1.2".
        Assert.Equal("1.2", Menu.SensitivityAimDisplay.text);
        Press("SettingsSubBackButtonClick");
        Press("PerformanceSettingsButtonClick");
        Press("QualityLevelUpClick");
        Press("QualityLevelUpClick");
        Press("QualityLevelUpClick");
        // Three up presses reach quality level 4, "High", and hide the up button, so 4 is the top;
        // one down press gives 3, "Normal", which is what the next start restores.
        Assert.Equal(4, QualitySettings.GetQualityLevel());
        Assert.Equal("High", Menu.QualityLevelDisplay.text);
        Assert.False(Menu.QualityLevelUpButton.activeSelf);
        Press("QualityLevelDownClick");
        Assert.Equal("Normal", Menu.QualityLevelDisplay.text);
        Press("SettingsBackButtonClick");
        Assert.True(Menu.MainMenu.activeInHierarchy);

        Restart();

        Assert.True(GameManager.Instance.InvertedControls);
        Assert.Equal(12, GameManager.Instance.SensitivityAim);
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.Equal("Normal", Menu.QualityLevelDisplay.text);
        Assert.Equal("1.2", Menu.SensitivityAimDisplay.text);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Seeds the career statistics and a save, then reads the hall of fame, walks each academy page
    /// and deletes the saves.
    /// </summary>
    [Fact]
    public void HallOfFameAcademyAndDeletingTheSaves()
    {
        PlayerPrefs.SetInt("TopRank", 5);
        PlayerPrefs.SetInt("TotalKills", 42);
        PlayerPrefs.SetInt("TotalDeaths", 3);
        PlayerPrefs.SetInt("TotalPlayTimeDays", 1);
        PlayerPrefs.SetInt("TotalPlayTimeHours", 5);
        PlayerPrefs.SetInt("TotalPlayTimeMinutes", 7);
        PlayerPrefs.SetInt("GameSavedCSA", 1);
        // Writes the seeded keys to the preferences file before the start reads them.
        PlayerPrefs.Save();
        StartGame();

        Press("HoFButtonClick");
        Assert.Equal("Highest Rank: 5", Menu.HoFHighestRank.text);
        Assert.Equal("Kills: 42", Menu.HoFKills.text);
        Assert.Equal("Hospital admissions: 3", Menu.HoFHospitalAdmissions.text);
        // Days, hours and minutes are shown two digits each: 1, 5 and 7 read "01:05:07".
        Assert.Equal("Play Time: 01:05:07", Menu.HoFTimePlayed.text);
        Press("HoFBackButtonClick");

        AcademyUI academy = AcademyUI.Instance;
        // Each array is one menu whose pages should show one at a time.
        GameObject[] pages = { academy.AcademyMain, academy.GuideUI, academy.MapUI, academy.HistoryUI, academy.WeaponsUI, academy.UnitsUI, academy.OrdersUI, academy.FortifyUI };
        GameObject[] weapons = { academy.WeaponsMenu, academy.WeaponsMenu1, academy.WeaponsMenu2, academy.WeaponsMenu3, academy.WeaponsMenu4, academy.WeaponsMenu5, academy.WeaponsMenu6, academy.WeaponsMenu7, academy.WeaponsMenu8 };
        GameObject[] units = { academy.UnitsMenu, academy.UnitsMenu1, academy.UnitsMenu2, academy.UnitsMenu3, academy.UnitsMenu4, academy.UnitsMenu5, academy.UnitsMenu6, academy.UnitsMenu7, academy.UnitsMenu8 };
        // Requires exactly one page of the group to be active and that it is the expected one;
        // comparing names makes a failure list the pages that are actually showing.
        void OnlyShown(GameObject[] menu, GameObject page) => Assert.Equal(new[] { page.name }, menu.Where(p => p.activeInHierarchy).Select(p => p.name));
        Press("AcademyButtonClick", "AcademyUI");
        Assert.False(Menu.MainMenu.activeInHierarchy);
        OnlyShown(pages, academy.AcademyMain);
        // Each button's page is found as the first page whose object name starts with the button's
        // name, and each back press must return to the academy's main page.
        foreach (string page in new[] { "Guide", "Map", "History", "Orders", "Fortify" })
        {
            Press(page, "AcademyUI");
            OnlyShown(pages, pages.First(p => p.name.StartsWith(page)));
            Press("AcademyBackButtonClick", "AcademyUI");
            OnlyShown(pages, academy.AcademyMain);
        }
        Press("Weapons", "AcademyUI");
        OnlyShown(weapons, academy.WeaponsMenu);
        // The weapons list opens the eighth weapon's page, and its back button returns to the list
        // rather than to the academy's main page.
        Press("WeaponsButton8", "AcademyUI");
        OnlyShown(weapons, academy.WeaponsMenu8);
        Press("WeaponsBackButton", "AcademyUI");
        OnlyShown(weapons, academy.WeaponsMenu);
        Press("AcademyBackButtonClick", "AcademyUI");
        Press("Units", "AcademyUI");
        Press("UnitsButton3", "AcademyUI");
        OnlyShown(units, academy.UnitsMenu3);
        Press("UnitsBackButton", "AcademyUI");
        OnlyShown(units, academy.UnitsMenu);
        Press("AcademyBackButtonClick", "AcademyUI");
        // Leaving the academy's main page closes the whole academy and shows the start menu again.
        Press("AcademyMainBackButtonClick", "AcademyUI");
        Assert.True(Menu.MainMenu.activeInHierarchy);
        Assert.False(academy.AcademyMenu.activeInHierarchy);

        // Afterwards no save marker, statistic or quality key may remain in PlayerPrefs.
        Press("DeleteAllSaveGames");
        Assert.False(PlayerPrefs.HasKey("GameSavedCSA") || PlayerPrefs.HasKey("TotalKills") || PlayerPrefs.HasKey("QualityLevel"));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Seeds top rank 3 and 23 hours 59 minutes of play, plays a minute of infantry with two
    /// promotions and one hospital trip, then reads the hall of fame after a restart.
    /// </summary>
    [Fact]
    public void TheHallOfFameCountsTheTopRankHospitalTripsAndPlayTime()
    {
        PlayerPrefs.SetInt("TopRank", 3);
        PlayerPrefs.SetInt("TotalPlayTimeHours", 23);
        PlayerPrefs.SetInt("TotalPlayTimeMinutes", 59);
        StartGame();
        JoinInfantry(false);

        // A promotion below the career's top rank leaves it; one above raises it.
        SkillManager.Instance.Xp = 110;
        SkillManager.Instance.HighRankOfficerMusketSkillGainDelayed();
        Assert.Equal((2, 3), (SkillManager.Instance.Rank, GameManager.Instance.TopRank));
        // The second promotion lifts the rank above the seeded top rank, so the career's highest
        // rank later reads 5.
        SkillManager.Instance.Xp = 1190;
        SkillManager.Instance.HighRankOfficerMusketSkillGainDelayed();
        Program.Command("GameMainUI.RespawnPlayer"); // unconscious, to the field hospital
        Engine.Run(60f);
        // The totals must survive the restart, so they have to be stored by the time the menu
        // scene is back.
        Program.Command("GameMainUI.QuitToMenuButtonClick");
        WaitForScene("StartMenu");

        Restart();
        Press("HoFButtonClick");
        Assert.Equal("Highest Rank: 5", Menu.HoFHighestRank.text);
        Assert.Equal("Hospital admissions: 1", Menu.HoFHospitalAdmissions.text);
        // 23 h 59 min plus one minute is 24 h, which carries into one day: days 1, hours 0,
        // minutes 0.
        Assert.Equal("Play Time: 01:00:00", Menu.HoFTimePlayed.text); // a minute on from 00:23:59
        Assert.Empty(StartPathErrors());
    }

    /// <summary>
    /// Runs the program's own Main with scripted console input, then starts again on the same file
    /// to see the deletion persist.
    /// </summary>
    [Fact]
    public void SavesDeletedBeforeTheProgramQuitsStayDeletedAtTheNextStart()
    {
        PlayerPrefs.SetInt("GameSavedCSA", 1);
        PlayerPrefs.Save();
        // Points the program at this test's preferences file; it is cleared after Main returns so
        // later tests do not inherit it.
        System.Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", PrefsFile);
        // Each input line is one command: the delete, then "quit" to end Main.
        System.Console.SetIn(new System.IO.StringReader("StartMenuControl.DeleteAllSaveGames\nquit\n"));
        Program.Main(new string[0]);
        System.Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", null);

        Restart();
        Assert.False(PlayerPrefs.HasKey("GameSavedCSA"));
    }

    /// <summary>
    /// Changes the live stock and rank, transfers through the officers' quarters to sector 2 and
    /// checks that the changed values arrive there.
    /// </summary>
    [Fact]
    public void TheOfficersQuartersTransferToAnotherSectorWithTheStockReloaded()
    {
        StartGame();
        JoinInfantry(false);
        // 1.1 seconds into the sector the officers' quarters panel is open, which the transfer
        // button needs.
        Engine.Run(1.1f);
        Assert.True(OfficersQuarterUI.Instance.OfficersQuarterMainUI.activeInHierarchy);
        ResManager.Instance.Wood = 77;
        SkillManager.Instance.Rank = 3;

        Program.Command("OfficersQuarterUI.TransferButtonClick");
        WaitForScene("TransferMenu");

        // The transfer stores a Confederate save and opens only the Confederate sector list,
        // without the main menu.
        Assert.Equal(1, PlayerPrefs.GetInt("GameSavedCSA"));
        Assert.True(Menu.SelectStartSectorMenuCSA.activeInHierarchy);
        Assert.False(Menu.SelectStartSectorMenuUSA.activeInHierarchy);
        Assert.False(Menu.MainMenu.activeInHierarchy);
        // One up press from sector 1 gives sector 2, which also loads Sector7.
        Press("StartSectorUpClick");
        Press("PlayButtonClick");
        WaitForScene("Sector7");

        Assert.Equal(2, PlayerPrefs.GetInt("CStartSector"));
        // Wood is still 77 and rank 3, as set before the transfer, while iron is the 25 of a fresh
        // infantry start.
        Assert.Equal(77, ResManager.Instance.Wood);
        Assert.Equal(25, ResManager.Instance.Iron);
        Assert.Equal(3, SkillManager.Instance.Rank);
        Assert.False(GameManager.Instance.TransferMenuActivate);
        Assert.Equal(Scenes.StartMarkerPos(false, 2).x, PlayerMotor.Instance.transform.position.x, 2);

        // A won sector's "new sector" button takes the same way.
        Press("NewSectorButtonCLick", "WinUI");
        WaitForScene("TransferMenu");
        Assert.True(Menu.SelectStartSectorMenuCSA.activeInHierarchy);
        Assert.Empty(StartPathErrors());
    }
}
