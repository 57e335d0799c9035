/*
 * Checks that starting the game from the splash screen ends in the start menu with the splash gone
 * and the four managers present. The settings written to PlayerPrefs beforehand (inverted
 * controls, quality level 4, seven kills) must be applied, and the screen must stay full screen.
 * The version label must read "V" plus the application version, with the main menu showing rather
 * than the new-game menu.
 */
using UnityEngine;
using Xunit;

public class StartTests : World
{
    [Fact]
    public void SplashLoadsTheStartMenuWithTheSavedSettings()
    {
        PlayerPrefs.SetInt("InvertedControls", 1);
        PlayerPrefs.SetInt("QualityLevel", 4);
        PlayerPrefs.SetInt("TotalKills", 7);
        PlayerPrefs.Save();
        PlayerPrefs.Path = PrefsFile;
        Screen.fullScreen = true; // the display as the last run left it: the start sets the mode, it does not flip it

        StartGame();

        Assert.Equal("StartMenu", Engine.ActiveScene);
        Assert.Null(Engine.Find<SplashScreenControl>());
        Assert.True(GameManager.Instance && LoadManager.Instance && SaveManager.Instance && MusicManager.Instance);
        Assert.True(GameManager.Instance.InvertedControls);
        // Aim sensitivity is not written above, so the test expects 10 for it without a saved
        // value.
        Assert.Equal(10, GameManager.Instance.SensitivityAim);
        Assert.Equal(4, QualitySettings.GetQualityLevel());
        Assert.True(Screen.fullScreen);
        Assert.Equal(7, GameManager.Instance.TotalKills);
        Assert.Equal("V" + Application.version, StartMenuControl.Instance.VersionText.text);
        Assert.True(StartMenuControl.Instance.MainMenu.activeInHierarchy);
        Assert.False(StartMenuControl.Instance.NewGameMenu.activeInHierarchy);
        Assert.Empty(Engine.Errors);
    }
}
