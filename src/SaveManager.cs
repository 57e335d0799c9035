/*
 * Copies the live game state from the other singletons into PlayerPrefs: clock, player transform,
 * health and rank, skills, stats, resources, unlocked sectors and lifetime totals. Keys get a
 * faction prefix, so a Confederate save and a Union save sit side by side. SaveGame only stages
 * values in PlayerPrefs, and SaveToDisk flushes them, so callers run SaveGame and then SaveToDisk,
 * as SkillManager does after a promotion. The instance registers itself in Awake and is kept alive
 * across scene loads.
 */
using UnityEngine;

public class SaveManager : MonoBehaviour
{

    /// <summary>
    /// Static handle set in Awake. It is null until a SaveManager has awakened, and if there are
    /// several, the last one to wake is the one used.
    /// </summary>
    public static SaveManager Instance;

    /// <summary>
    /// GameManager.Instance.UnionFaction picks the branch. False writes "C" keys plus the
    /// GameSavedCSA flag; true writes "U" keys plus GameSavedUSA. Every referenced singleton must
    /// exist: a null Instance throws partway through, and the keys set before it stay staged.
    /// </summary>
    public void SaveGame()
    {
        if(!GameManager.Instance.UnionFaction)
        {
            //Confederate saving
            PlayerPrefs.SetInt("GameSavedCSA", 1);
            // Time
            PlayerPrefs.SetString("CSaveTime", System.DateTime.Now.Month.ToString() + "/" + System.DateTime.Now.Day.ToString() + "/" + System.DateTime.Now.Year.ToString() + " " + System.DateTime.Now.Hour.ToString() + ":" + System.DateTime.Now.Minute.ToString());
            // CSaveTime above is a wall-clock stamp joined as month/day/year hour:minute with no
            // zero padding, so 9:05 is stored as "9:5". The in-game clock is separate and stored
            // as four integers from TimeManager.
            PlayerPrefs.SetInt("CGameMonths", TimeManager.Instance.GameMonths);
            PlayerPrefs.SetInt("CGameDays", TimeManager.Instance.GameDays);
            PlayerPrefs.SetInt("CGameHours", TimeManager.Instance.GameHours);
            PlayerPrefs.SetInt("CGameMinutes", TimeManager.Instance.GameMinutes);

            //Player position
            PlayerPrefs.SetFloat("CPlayerPosX", PlayerMotor.Instance.transform.position.x);
            PlayerPrefs.SetFloat("CPlayerPosY", PlayerMotor.Instance.transform.position.y);
            PlayerPrefs.SetFloat("CPlayerPosZ", PlayerMotor.Instance.transform.position.z);
            // Only the yaw is stored. Pitch and roll are not kept, so restoring from these keys
            // can bring back position and heading only.
            PlayerPrefs.SetFloat("CPlayerRotY", PlayerMotor.Instance.transform.eulerAngles.y);

            //Player Status
            PlayerPrefs.SetInt("CHealth", PlayerStats.Instance.Health);
            // Health comes from PlayerStats but Rank comes from SkillManager, so both must be
            // alive when saving.
            PlayerPrefs.SetInt("CRank", SkillManager.Instance.Rank);

            //Player Skills
            PlayerPrefs.SetFloat("CXp", SkillManager.Instance.Xp);
            // The skill list here is written by hand. A new SkillManager field is saved only if it
            // gets a key in both faction branches. Farming, Cotton, Tobacco, Sugar, Yams and
            // Medals have no key here.
            PlayerPrefs.SetFloat("CReputation", SkillManager.Instance.Reputation);
            PlayerPrefs.SetFloat("CPatriotism", SkillManager.Instance.Patriotism);
            PlayerPrefs.SetFloat("CLeadership", SkillManager.Instance.Leadership);
            PlayerPrefs.SetFloat("CMusket", SkillManager.Instance.Musket);
            PlayerPrefs.SetFloat("CRevolver", SkillManager.Instance.Revolver);
            PlayerPrefs.SetFloat("CReload", SkillManager.Instance.Reload);
            PlayerPrefs.SetFloat("CSaber", SkillManager.Instance.Saber);
            PlayerPrefs.SetFloat("CArtillery", SkillManager.Instance.Artillery);
            PlayerPrefs.SetFloat("CAim", SkillManager.Instance.Aim);
            PlayerPrefs.SetFloat("CHorseControl", SkillManager.Instance.HorseControl);
            PlayerPrefs.SetFloat("CRidingSpeed", SkillManager.Instance.RidingSpeed);
            PlayerPrefs.SetFloat("CSailing", SkillManager.Instance.Sailing);
            PlayerPrefs.SetFloat("CNavalTactics", SkillManager.Instance.NavalTactics);
            PlayerPrefs.SetFloat("CNavalCombat", SkillManager.Instance.NavalCombat);
            PlayerPrefs.SetFloat("CEngineering", SkillManager.Instance.Engineering);
            PlayerPrefs.SetFloat("CSteamEngine", SkillManager.Instance.SteamEngine);
            PlayerPrefs.SetFloat("CMetallurgy", SkillManager.Instance.Metallurgy);
            PlayerPrefs.SetFloat("CCarpentry", SkillManager.Instance.Carpentry);
            PlayerPrefs.SetFloat("CSharpshooter", SkillManager.Instance.Sharpshooter);
            PlayerPrefs.SetFloat("CLocomotive", SkillManager.Instance.Locomotive);

            //Stats
            PlayerPrefs.SetInt("CKills", PlayerStats.Instance.Kills);
            // Combat stats are per faction, so switching sides does not overwrite the other
            // faction's counts.
            PlayerPrefs.SetInt("CFriendlyKills", PlayerStats.Instance.FriendlyKills);
            PlayerPrefs.SetInt("CDeaths", PlayerStats.Instance.Deaths);
            PlayerPrefs.SetInt("CStrongholdsConquered", PlayerStats.Instance.StrongholdsConquered);
            PlayerPrefs.SetInt("COrdersCompleted", PlayerStats.Instance.OrdersCompleted);

            //Resources
            PlayerPrefs.SetFloat("CWood", ResManager.Instance.Wood);
            // Resources are stored as floats, matching the float fields read from ResManager.
            PlayerPrefs.SetFloat("CIron", ResManager.Instance.Iron);
            PlayerPrefs.SetFloat("CCotton", ResManager.Instance.Cotton);
            PlayerPrefs.SetFloat("CCoal", ResManager.Instance.Coal);
            PlayerPrefs.SetFloat("CTobacco", ResManager.Instance.Tobacco);

            //Sectors
            if (GameManager.Instance.UnlockedSectors[3])
            {
                // Only sectors 3 and 4 are recorded, and only as 1 when unlocked. A locked sector
                // writes nothing, so a key written as 1 by an earlier save keeps that value.
                // UnlockedSectors needs at least five entries or the index throws.
                PlayerPrefs.SetInt("CSectorUnlocked3", 1);
            }
            if (GameManager.Instance.UnlockedSectors[4])
            {
                PlayerPrefs.SetInt("CSectorUnlocked4", 1);
            }

            //Top Stats
            PlayerPrefs.SetInt("TopRank", GameManager.Instance.TopRank);
            // These lifetime keys have no faction prefix, so both campaigns read and overwrite the
            // same totals, and whichever faction saves last sets them.
            PlayerPrefs.SetInt("TotalKills", GameManager.Instance.TotalKills);
            PlayerPrefs.SetInt("TopKillStreak", GameManager.Instance.TopKillStreak);
            PlayerPrefs.SetInt("TotalFriendlyKills", GameManager.Instance.TotalFriendlyKills);
            PlayerPrefs.SetInt("TotalDeaths", GameManager.Instance.TotalDeaths);
            PlayerPrefs.SetInt("TotalPlayTimeDays", GameManager.Instance.TotalPlayTimeDays);
            PlayerPrefs.SetInt("TotalPlayTimeHours", GameManager.Instance.TotalPlayTimeHours);
            PlayerPrefs.SetInt("TotalPlayTimeMinutes", GameManager.Instance.TotalPlayTimeMinutes);
        }
        else
        {
            //Union saving
            PlayerPrefs.SetInt("GameSavedUSA", 1);
            // Time
            PlayerPrefs.SetString("USaveTime", System.DateTime.Now.Month.ToString() + "/" + System.DateTime.Now.Day.ToString() + "/" + System.DateTime.Now.Year.ToString() + " " + System.DateTime.Now.Hour.ToString() + ":" + System.DateTime.Now.Minute.ToString());
            // The Union branch mirrors the Confederate one key for key with a "U" prefix. Keep the
            // two lists in step when adding or renaming a value.
            PlayerPrefs.SetInt("UGameMonths", TimeManager.Instance.GameMonths);
            PlayerPrefs.SetInt("UGameDays", TimeManager.Instance.GameDays);
            PlayerPrefs.SetInt("UGameHours", TimeManager.Instance.GameHours);
            PlayerPrefs.SetInt("UGameMinutes", TimeManager.Instance.GameMinutes);

            //Player position
            PlayerPrefs.SetFloat("UPlayerPosX", PlayerMotor.Instance.transform.position.x);
            PlayerPrefs.SetFloat("UPlayerPosY", PlayerMotor.Instance.transform.position.y);
            PlayerPrefs.SetFloat("UPlayerPosZ", PlayerMotor.Instance.transform.position.z);
            PlayerPrefs.SetFloat("UPlayerRotY", PlayerMotor.Instance.transform.eulerAngles.y);

            //Player Status
            PlayerPrefs.SetInt("UHealth", PlayerStats.Instance.Health);
            PlayerPrefs.SetInt("URank", SkillManager.Instance.Rank);

            //Player Skills
            PlayerPrefs.SetFloat("UXp", SkillManager.Instance.Xp);
            PlayerPrefs.SetFloat("UReputation", SkillManager.Instance.Reputation);
            PlayerPrefs.SetFloat("UPatriotism", SkillManager.Instance.Patriotism);
            PlayerPrefs.SetFloat("ULeadership", SkillManager.Instance.Leadership);
            PlayerPrefs.SetFloat("UMusket", SkillManager.Instance.Musket);
            PlayerPrefs.SetFloat("URevolver", SkillManager.Instance.Revolver);
            PlayerPrefs.SetFloat("UReload", SkillManager.Instance.Reload);
            PlayerPrefs.SetFloat("USaber", SkillManager.Instance.Saber);
            PlayerPrefs.SetFloat("UArtillery", SkillManager.Instance.Artillery);
            PlayerPrefs.SetFloat("UAim", SkillManager.Instance.Aim);
            PlayerPrefs.SetFloat("UHorseControl", SkillManager.Instance.HorseControl);
            PlayerPrefs.SetFloat("URidingSpeed", SkillManager.Instance.RidingSpeed);
            PlayerPrefs.SetFloat("USailing", SkillManager.Instance.Sailing);
            PlayerPrefs.SetFloat("UNavalTactics", SkillManager.Instance.NavalTactics);
            PlayerPrefs.SetFloat("UNavalCombat", SkillManager.Instance.NavalCombat);
            PlayerPrefs.SetFloat("UEngineering", SkillManager.Instance.Engineering);
            PlayerPrefs.SetFloat("USteamEngine", SkillManager.Instance.SteamEngine);
            PlayerPrefs.SetFloat("UMetallurgy", SkillManager.Instance.Metallurgy);
            PlayerPrefs.SetFloat("UCarpentry", SkillManager.Instance.Carpentry);
            PlayerPrefs.SetFloat("USharpshooter", SkillManager.Instance.Sharpshooter);
            PlayerPrefs.SetFloat("ULocomotive", SkillManager.Instance.Locomotive);

            //Stats
            PlayerPrefs.SetInt("UKills", PlayerStats.Instance.Kills);
            PlayerPrefs.SetInt("UFriendlyKills", PlayerStats.Instance.FriendlyKills);
            PlayerPrefs.SetInt("UDeaths", PlayerStats.Instance.Deaths);
            PlayerPrefs.SetInt("UStrongholdsConquered", PlayerStats.Instance.StrongholdsConquered);
            PlayerPrefs.SetInt("UOrdersCompleted", PlayerStats.Instance.OrdersCompleted);

            //Resources
            PlayerPrefs.SetFloat("UWood", ResManager.Instance.Wood);
            PlayerPrefs.SetFloat("UIron", ResManager.Instance.Iron);
            PlayerPrefs.SetFloat("UCotton", ResManager.Instance.Cotton);
            PlayerPrefs.SetFloat("UCoal", ResManager.Instance.Coal);
            PlayerPrefs.SetFloat("UTobacco", ResManager.Instance.Tobacco);

            //Sectors
            if (GameManager.Instance.UnlockedSectors[3])
            {
                PlayerPrefs.SetInt("USectorUnlocked3", 1);
            }
            if (GameManager.Instance.UnlockedSectors[4])
            {
                PlayerPrefs.SetInt("USectorUnlocked4", 1);
            }

            //Top Stats
            PlayerPrefs.SetInt("TopRank", GameManager.Instance.TopRank);
            PlayerPrefs.SetInt("TotalKills", GameManager.Instance.TotalKills);
            PlayerPrefs.SetInt("TopKillStreak", GameManager.Instance.TopKillStreak);
            PlayerPrefs.SetInt("TotalFriendlyKills", GameManager.Instance.TotalFriendlyKills);
            PlayerPrefs.SetInt("TotalDeaths", GameManager.Instance.TotalDeaths);
            PlayerPrefs.SetInt("TotalPlayTimeDays", GameManager.Instance.TotalPlayTimeDays);
            PlayerPrefs.SetInt("TotalPlayTimeHours", GameManager.Instance.TotalPlayTimeHours);
            PlayerPrefs.SetInt("TotalPlayTimeMinutes", GameManager.Instance.TotalPlayTimeMinutes);
        }
        

    }

    /// <summary>
    /// PlayerPrefs.Save writes the staged values to persistent storage. Unity also saves
    /// PlayerPrefs on a normal quit, so this call matters mostly when the game is not closed
    /// cleanly. The "Saving..." text appears only after Save returns.
    /// </summary>
    public void SaveToDisk()
    {
        PlayerPrefs.Save();
        QuickTextUI.Instance.SetText("Saving...");
    }

    private void Awake()
    {
        Instance = this;
        // DontDestroyOnLoad keeps this object across scenes. A second SaveManager in a later scene
        // would take over Instance while the first also survives.
        DontDestroyOnLoad(this.gameObject);
    }

    private void Start()
    {
        
    }

}
