/*
 * Plays a sector as either faction's infantry, sets the player's place, stats, skills, resources
 * and start hour, then quits to the menu and checks the PlayerPrefs save keys. It restarts, loads
 * the save from the menu and checks that everything came back. The local AllBack checks run twice:
 * once after the load, and again after a lost sector's retry, which must restore the saved values
 * over the changes made in between. Last, a transfer from the loaded campaign must start the next
 * sector at its marker with the rank kept. Each step waits for its scene, so the steps must run in
 * this order.
 */
using UnityEngine;
using Xunit;

public class SaveLoadTests : MenuWorld
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void QuitToMenuSavesAndTheNextStartLoadsItBack(bool union)
    {
        // side prefixes the per-faction keys: U goes with the GameSavedUSA flag, C with
        // GameSavedCSA.
        string side = union ? "U" : "C";
        StartGame();
        JoinInfantry(union);
        Transform player = PlayerMotor.Instance.transform;
        player.position = new Vector3(33, 1, 44);
        player.rotation = Quaternion.Euler(0, 123, 0);
        PlayerStats.Instance.Health = 77;
        PlayerStats.Instance.Kills = 9;
        SkillManager.Instance.Xp = 700;
        SkillManager.Instance.Rank = 4;
        SkillManager.Instance.Musket = 12.5f;
        ResManager.Instance.Wood = 61;
        ResManager.Instance.Coal = 4;
        TimeManager.Instance.StartHour = 15; // apart from a fresh sector's 08:00
        // The hours and days are read after a frame has run with the new start hour, and they
        // become the values the save must hold.
        Engine.Frame();
        int hours = TimeManager.Instance.GameHours, days = TimeManager.Instance.GameDays;
        // Counts game minutes from day zero, e.g. day 1 at 15:30 gives (1*24+15)*60+30 = 2370.
        int Clock() => (TimeManager.Instance.GameDays * 24 + TimeManager.Instance.GameHours) * 60 + TimeManager.Instance.GameMinutes;
        int saved = Clock();

        Program.Command("GameMainUI.QuitToMenuButtonClick");
        // Only the played faction's flag is set; the other reads 0, which is also what
        // PlayerPrefs.GetInt gives for a missing key.
        Assert.Equal(1, PlayerPrefs.GetInt(union ? "GameSavedUSA" : "GameSavedCSA"));
        Assert.Equal(0, PlayerPrefs.GetInt(union ? "GameSavedCSA" : "GameSavedUSA"));
        Assert.Equal(hours, PlayerPrefs.GetInt(side + "GameHours"));
        Assert.Equal(days, PlayerPrefs.GetInt(side + "GameDays"));
        // Kept to compare with the menu's info line after the restart.
        string saveTime = PlayerPrefs.GetString(side + "SaveTime");
        Assert.NotEqual("", saveTime);
        WaitForScene("StartMenu");

        Restart();
        Press("LoadGameButtonClick");
        Assert.Equal("Rank: 4 Xp: 700 Time: " + saveTime, (union ? Menu.SavedGameUnionInfo : Menu.SavedGameCSAInfo).text);
        Assert.True((union ? Menu.SavedUnionGameName : Menu.SavedCSAGameName).activeInHierarchy);
        // With one faction saved, that faction's no-saves text is hidden and the other faction's
        // is shown.
        Assert.True((union ? Menu.NoSavedCSAGamesText : Menu.NoSavedUnionGamesText).activeInHierarchy);
        Assert.False((union ? Menu.NoSavedUnionGamesText : Menu.NoSavedCSAGamesText).activeInHierarchy);
        Press(union ? "LoadSavedGameUSAButtonClick" : "LoadSavedGameCSAButtonClick");
        WaitForScene("Sector7");

        void AllBack()
        {
            Transform loaded = PlayerMotor.Instance.transform;
            Assert.Equal(union, GameManager.Instance.UnionFaction);
            Assert.Equal(1, GameManager.Instance.ArmyBranchType);
            Assert.Equal(33, loaded.position.x, 2);
            Assert.Equal(1, loaded.position.y, 2);
            Assert.Equal(44, loaded.position.z, 2);
            Assert.Equal(123, loaded.eulerAngles.y, 2);
            Assert.Equal(77, PlayerStats.Instance.Health);
            Assert.Equal(9, PlayerStats.Instance.Kills);
            Assert.Equal(700, SkillManager.Instance.Xp);
            Assert.Equal(4, SkillManager.Instance.Rank);
            Assert.True(GameMainUI.Instance.RepeaterButton.interactable && !GameMainUI.Instance.SniperButton.interactable);
            Assert.Equal(12.5f, SkillManager.Instance.Musket);
            Assert.Equal(61, ResManager.Instance.Wood);
            Assert.Equal(25, ResManager.Instance.Iron);
            Assert.Equal(4, ResManager.Instance.Coal);
            // One minute is allowed because the clock can run briefly after the load.
            Assert.InRange(Clock(), saved, saved + 1); // the clock goes on from the saved time
            Assert.Empty(StartPathErrors());
        }
        AllBack();

        // A lost sector's retry loads the same scene and the saved game again.
        PlayerStats.Instance.Health = 10;
        ResManager.Instance.Wood = 1;
        // The health and wood set just above must be replaced by the saved 77 and 61.
        Press("RetryButtonCLick", "WinUI");
        WaitForScene("Sector7");
        AllBack();

        // A transfer from the loaded campaign starts the new sector at its marker.
        Program.Command("OfficersQuarterUI.TransferButtonClick");
        WaitForScene("TransferMenu");
        Press("StartSectorUpClick");
        Press("PlayButtonClick");
        WaitForScene("Sector7");
        // Only x and z are compared, so the player's height at the marker does not matter.
        Vector3 marker = Scenes.StartMarkerPos(union, 2);
        Assert.Equal(marker.x, PlayerMotor.Instance.transform.position.x, 2);
        Assert.Equal(marker.z, PlayerMotor.Instance.transform.position.z, 2);
        Assert.Equal(4, SkillManager.Instance.Rank);
        Assert.Empty(StartPathErrors());
    }
}
