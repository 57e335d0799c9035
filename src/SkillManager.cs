/*
 * Holds the player's skill values, XP, rank and medals. Event methods called from outside add XP
 * and randomly raise one skill, then RankIncreaseCheck maps XP to a rank. UpdateRank sets the
 * title and the soldier cap on SoldierManager, and timed Invoke chains announce promotions, unlock
 * weapon buttons and save. Every ten seconds MainTimer caps skills and checks patriotism.
 * Patriotism below -2 flips the player's faction for 60 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkillManager : MonoBehaviour
{

    public static SkillManager Instance;

    /// <summary>
    /// Base chance of a skill roll; callers scale it. For example, 0.4 times 1.5 gives a 0.6 chance
    /// against Random.value. SkillGain below is the amount added or removed per successful roll.
    /// </summary>
    public float SkillGainFraction;
    public float SkillGain;
    public float Reputation;
    public float Patriotism;
    public float Leadership;
    public int Rank;
    /// <summary>
    /// Scratch value that RankIncreaseCheck derives from Xp before comparing it with Rank.
    /// </summary>
    public int NewRank;
    public float Xp;

    public float Musket;
    public float Revolver;
    public float Reload;
    public float Saber;
    public float Artillery;
    public float Aim;
    public float Sharpshooter;

    public float RidingSpeed;
    public float HorseControl;
    public float Sailing;

    public float NavalCombat;
    public float NavalTactics;

    public float Locomotive;
    public float SteamEngine;
    public float Engineering;
    public float Metallurgy;
    public float Carpentry;
    public float Farming;
    public float Cotton;
    public float Tobacco;
    public float Sugar;
    public float Yams;

    /// <summary>
    /// Applied only by CapAllSkill on each timer tick, so a skill can sit above the cap for up to
    /// ten seconds. There is no lower bound, and Patriotism relies on going negative.
    /// </summary>
    public float MaxSkillCap = 100;
    public string RankName = "Corporal";

    public List<int> Medals = new List<int>();


    // Main Timer
    IEnumerator MainTimer()
    {
        // Started by name in Start. The first check runs ten seconds after Start, then every ten
        // seconds while the coroutine keeps running.
        while (true)
        {
            yield return new WaitForSeconds(10);

            CapAllSkill();
            PatriotismUpdate();
        }
    }

    private void CapAllSkill()
    {
        // Clamps only the fourteen fields listed here, and only downward to MaxSkillCap.
        if(Musket > MaxSkillCap)
        {
            Musket = MaxSkillCap;
        }
        if(Revolver > MaxSkillCap)
        {
            Revolver = MaxSkillCap;
        }
        if(Reload > MaxSkillCap)
        {
            Reload = MaxSkillCap;
        }
        if(Saber > MaxSkillCap)
        {
            Saber = MaxSkillCap;
        }
        if (Artillery > MaxSkillCap)
        {
            Artillery = MaxSkillCap;
        }
        if (Aim > MaxSkillCap)
        {
            Aim = MaxSkillCap;
        }
        if (RidingSpeed > MaxSkillCap)
        {
            RidingSpeed = MaxSkillCap;
        }
        if (HorseControl > MaxSkillCap)
        {
            HorseControl = MaxSkillCap;
        }
        if (Sailing > MaxSkillCap)
        {
            Sailing = MaxSkillCap;
        }
        if (NavalCombat > MaxSkillCap)
        {
            NavalCombat = MaxSkillCap;
        }
        if (NavalTactics > MaxSkillCap)
        {
            NavalTactics = MaxSkillCap;
        }
        if (Reputation > MaxSkillCap)
        {
            Reputation = MaxSkillCap;
        }
        if (Patriotism > MaxSkillCap)
        {
            Patriotism = MaxSkillCap;
        }
        if (Leadership > MaxSkillCap)
        {
            Leadership = MaxSkillCap;
        }
    }

    private void PatriotismUpdate()
    {
        // Example: with SkillGain 1, three Patriotism losses from 0 reach -3 and trigger this. The
        // traitor flag is set first so later ticks do not trigger again. Patriotism is reset to 0,
        // so a fresh run of losses is needed next time. The flip is undone by name 60 seconds
        // later.
        if(!GameManager.Instance.PlayerIsTraitor && Patriotism < -2)
        {
            GameManager.Instance.PlayerIsTraitor = true;
            PatriotismChangeFaction();
            Invoke("PatriotismChangeFactionBack", 60);
            ResetPatriotism();
        }
    }

    private void PatriotismChangeFaction()
    {
        // Plain toggle of UnionFaction.
        if(GameManager.Instance.UnionFaction == false)
        {
            GameManager.Instance.UnionFaction = true;
        }
        else
        {
            GameManager.Instance.UnionFaction = false;
        }
    }

    private void PatriotismChangeFactionBack()
    {
        // Toggles again rather than restoring a stored value, so any faction change made by other
        // code during the 60 seconds is flipped too. The traitor flag is then cleared.
        if (GameManager.Instance.UnionFaction == false)
        {
            GameManager.Instance.UnionFaction = true;
        }
        else
        {
            GameManager.Instance.UnionFaction = false;
        }
        GameManager.Instance.PlayerIsTraitor = false;
    }

    private void ResetPatriotism()
    {
        Patriotism = 0;
    }

    /// <summary>
    /// ArmyBranchType 4 gets naval titles; any other value gets army titles. Ranks 0 to 8 set the
    /// command cap to 0, 6, 12, then 24. Ranks 9 to 11 leave the cap as it was, and values outside
    /// 0 to 11 change nothing.
    /// </summary>
    public void UpdateRank()
    {
        if(Rank == 0)
        {
            if(GameManager.Instance.ArmyBranchType != 4)
            {
                RankName = "Corporal";
            }
            else
            {
                RankName = "Seaman";
            }
            SoldierManager.Instance.MaxSoldierCommanded = 0;
        }

        else if (Rank == 1)
        {
            if(GameManager.Instance.ArmyBranchType != 4)
            {
                RankName = "Sergeant";
            }
            else
            {
                RankName = "Petty Officer";
            }

            SoldierManager.Instance.MaxSoldierCommanded = 6;
        }

        else if (Rank == 2)
        {
            if (GameManager.Instance.ArmyBranchType != 4)
            {
                RankName = "2. Lieutenant";
            }
            else
            {
                RankName = "Ensign";
            }
            SoldierManager.Instance.MaxSoldierCommanded = 12;
        }

        else if (Rank == 3)
        {
            if (GameManager.Instance.ArmyBranchType != 4)
            {
                RankName = "1. Lieutenant";
            }
            else
            {
                RankName = "Lieutenant Jr. Grade";
            }
            SoldierManager.Instance.MaxSoldierCommanded = 24;
        }

        else if (Rank == 4)
        {
            if (GameManager.Instance.ArmyBranchType != 4)
            {
                RankName = "Captain";
            }
            else
            {
                RankName = "Lieutenant";
            }
            SoldierManager.Instance.MaxSoldierCommanded = 24;
        }

        else if (Rank == 5)
        {
            if (GameManager.Instance.ArmyBranchType != 4)
            {
                RankName = "Major";
            }
            else
            {
                RankName = "Lieutenant Commander";
            }
            SoldierManager.Instance.MaxSoldierCommanded = 24;
        }

        else if (Rank == 6)
        {
            if (GameManager.Instance.ArmyBranchType != 4)
            {
                RankName = "Lieutenant Colonel";
            }
            else
            {
                RankName = "Commander";
            }
            SoldierManager.Instance.MaxSoldierCommanded = 24;
        }

        else if (Rank == 7)
        {
            if (GameManager.Instance.ArmyBranchType != 4)
            {
                RankName = "Colonel";
            }
            else
            {
                RankName = "Captain";
            }
            SoldierManager.Instance.MaxSoldierCommanded = 24;
        }

        else if (Rank == 8)
        {
            if (GameManager.Instance.ArmyBranchType != 4)
            {
                RankName = "Brigadier General";
            }
            else
            {
                RankName = "2. Rear Admiral";
            }
            SoldierManager.Instance.MaxSoldierCommanded = 24;
        }

        else if (Rank == 9)
        {
            if (GameManager.Instance.ArmyBranchType != 4)
            {
                RankName = "Major General";
            }
            else
            {
                RankName = "Rear Admiral";
            }
        }

        else if (Rank == 10)
        {
            if (GameManager.Instance.ArmyBranchType != 4)
            {
                RankName = "Lieutenant General";
            }
            else
            {
                RankName = "Vice Admiral";
            }
        }

        else if (Rank == 11)
        {
            if (GameManager.Instance.ArmyBranchType != 4)
            {
                RankName = "General";
            }
            else
            {
                RankName = "Admiral";
            }
        }
    }

    public void RankIncreaseCheck()
    {
        // Thresholds: 50, 150, 300, 600, 1200, 2400, 4800, then 19200. For example, Xp 700 gives
        // NewRank 4. The highest rank this check yields is 8, so ranks 9 to 11 come only from
        // RankDebug in Start.
        if (Xp < 50)
        {
            NewRank = 0;
        }
        else if (Xp >= 50 && Xp < 150)
        {
            NewRank = 1;
        }
        else if (Xp >= 150 && Xp < 300)
        {
            NewRank = 2;
        }
        else if (Xp >= 300 && Xp < 600)
        {
            NewRank = 3;
        }
        else if (Xp >= 600 && Xp < 1200)
        {
            NewRank = 4;
        }
        else if (Xp >= 1200 && Xp < 2400)
        {
            NewRank = 5;
        }
        else if (Xp >= 2400 && Xp < 4800)
        {
            NewRank = 6;
        }
        else if (Xp >= 4800 && Xp < 19200)
        {
            NewRank = 7;
        }
        else if (Xp >= 19200)
        {
            NewRank = 8;
        }

        // Rank Up Notification + Update Stats + Change rank name
        if (NewRank != 0 && Rank != NewRank)
        {
            // NewRank 0 is never applied. A Rank above the XP-derived value, such as 9 from
            // RankDebug with Xp 700, is lowered to 4 on the next check.
            int previousRank = Rank;
            Rank = NewRank;
            // TopRank only ever rises here. SaveManager stores it as a lifetime key shared by both
            // factions.
            if (Rank > GameManager.Instance.TopRank)
            {
                GameManager.Instance.TopRank = Rank;
            }

            UpdateRank();

            QuickTextUI.Instance.SetHeadlineText("Congratulations! \n You've been promoted!");
            SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleAttention, 0.25f, 1.0f);

            // Timeline after a promotion: the headline shows at once, then the rank name and the
            // save at 4 seconds, weapon headlines at 9 seconds, and the sector 3 unlock at 13
            // seconds.
            Invoke("NewRankNameDelayed", 4);

            // Each unlock runs when its rank is reached or passed.
            if(previousRank < 2 && Rank >= 2)
            {
                // Each test checks for crossing a threshold, so a jump from rank 1 to 6 fires all
                // three unlocks. Their headlines are then scheduled for the same moment.
                UnlockOfficerWeapons();
            }
            if(previousRank < 5 && Rank >= 5)
            {
                UnlockRepeater();
            }
            if(previousRank < 6 && Rank >= 6)
            {
                UnlockSniper();
            }
        }
    }

    /// <summary>
    /// The button is enabled at once; only the announcement waits nine seconds.
    /// </summary>
    private void UnlockOfficerWeapons()
    {
        GameMainUI.Instance.OfficerWeaponsButton.interactable = true;
        Invoke("DisplayNewWeapons", 9);
    }

    private void UnlockRepeater()
    {
        GameMainUI.Instance.RepeaterButton.interactable = true;
        Invoke("DisplayRepeater", 9);
    }

    private void UnlockSniper()
    {
        GameMainUI.Instance.SniperButton.interactable = true;
        Invoke("DisplaySniper", 9);
    }

    private void DisplayNewWeapons()
    {
        QuickTextUI.Instance.SetHeadlineText("Revolver & Saber unlocked!");

        Invoke("SectorUnlockDisplay", 4);
    }

    private void DisplayRepeater()
    {
        QuickTextUI.Instance.SetHeadlineText("Repeater Rifle unlocked!");
    }

    private void DisplaySniper()
    {
        QuickTextUI.Instance.SetHeadlineText("Sharpshooter Rifle unlocked!");
    }

    private void SectorUnlockDisplay()
    {
        // The rank save runs at 4 seconds, before this runs at 13, so the sector 3 flag reaches
        // PlayerPrefs only on a later SaveGame.
        GameManager.Instance.UnlockedSectors[3] = true;
        QuickTextUI.Instance.SetHeadlineText("Sector 3 Unlocked!");
    }

    private void NewRankNameDelayed()
    {
        // The save follows the rank-name headline and is written under the current faction's keys.
        QuickTextUI.Instance.SetHeadlineText("New rank: \n " + RankName);

        //Save after getting new rank
        SaveManager.Instance.SaveGame();
        SaveManager.Instance.SaveToDisk();

    }

    public void MusketSkillGain()
    {
        // Each call queues its own delayed gain, so three quick calls give three separate rolls a
        // second later.
        Invoke("MusketSkillGainDelayed", 1);
    }

    private void MusketSkillGainDelayed()
    {
        // Each else-if draws a fresh Random.value. With SkillGainFraction 0.2 each test passes at
        // 0.3, giving Musket 0.3, Aim 0.21, Patriotism 0.147 and Reputation 0.343. A scaled chance
        // of 1 or more always picks Musket.
        Instance.Xp += 10;
        if (Random.value < Instance.SkillGainFraction * 1.5f)
        {
            Instance.Musket += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Musket skill+");
        }
        else if (Random.value < Instance.SkillGainFraction * 1.5f)
        {
            Instance.Aim += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Aim skill+");
        }
        else if (Random.value < Instance.SkillGainFraction * 1.5f)
        {
            Instance.Patriotism += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Patriotism skill+");
        }
        else
        {
            Instance.Reputation += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Reputation+");
        }

        RankIncreaseCheck();
    }

    public void HighRankOfficerMusketSkillGainDelayed()
    {
        // Runs immediately despite its name, with a fixed Reputation gain and no random roll.
        Instance.Xp += 50;
        Instance.Reputation += Instance.SkillGain;
        QuickTextUI.Instance.SetText("Reputation+");

        RankIncreaseCheck();
    }

    public void MusketNegativeSkillGain()
    {
        Invoke("MusketNegativeSkillGainDelayed", 1);
    }

    private void MusketNegativeSkillGainDelayed()
    {
        // A 50/50 split regardless of SkillGainFraction. Xp is unchanged and no rank check
        // follows.
        if (Random.value < 0.5f)
        {
            Instance.Reputation -= Instance.SkillGain;
            QuickTextUI.Instance.SetText("Reputation-");
        }
        else
        {
            Instance.Patriotism -= Instance.SkillGain;
            QuickTextUI.Instance.SetText("Patriotism-");
        }
    }

    public void MusketCommandSKillGain()
    {
        // Adds XP without calling RankIncreaseCheck, so a promotion waits for the next method that
        // does. Both rolls can fail, leaving only the XP.
        Xp += 2;
        if (Random.value < Instance.SkillGainFraction * 0.5f)
        {
            Instance.Leadership += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Leadership+");
        }
        else if (Random.value < Instance.SkillGainFraction * 0.25f)
        {
            Instance.Reputation += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Reputation+");
        }
    }

    public void OfficerSaberCommandSkillGain()
    {
        // Same as the musket command gain, with 4 XP.
        Xp += 4;
        if (Random.value < Instance.SkillGainFraction * 0.5f)
        {
            Instance.Leadership += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Leadership+");
        }
        else if (Random.value < Instance.SkillGainFraction * 0.25f)
        {
            Instance.Reputation += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Reputation+");
        }
    }

    public void CannonCapturedSkillGain()
    {
        // Same cascade as the musket gain, but Leadership replaces the Musket and Aim steps.
        Instance.Xp += 40;
        if (Random.value < Instance.SkillGainFraction * 1.5f)
        {
            Instance.Leadership += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Leadership+");
        }
        else if (Random.value < Instance.SkillGainFraction * 1.5f)
        {
            Instance.Patriotism += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Patriotism skill+");
        }
        else
        {
            Instance.Reputation += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Reputation+");
        }

        RankIncreaseCheck();
    }

    public void ShipDestroyedSkillGain()
    {
        // With SkillGainFraction 0.2: NavalCombat 0.1, NavalTactics 0.9 × 0.05 = 0.045, and
        // Reputation the remaining 0.855.
        Xp += 100;
        if (Random.value < Instance.SkillGainFraction * 0.5f)
        {
            Instance.NavalCombat += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Naval Combat skill+");
        }
        else if (Random.value < Instance.SkillGainFraction * 0.25f)
        {
            Instance.NavalTactics += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Naval Tactics skill+");
        }
        else
        {
            Instance.Reputation += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Reputation+");
        }

        RankIncreaseCheck();
    }

    public void ShipDestroyedNegativeSkillGain()
    {        
        // This and the musket negative gain are the paths that push Patriotism toward the -2
        // threshold checked by the timer. The rank check here sees unchanged Xp.
        if (Random.value < Instance.SkillGainFraction * 1.5f)
        {
            Instance.Reputation -= Instance.SkillGain;
            QuickTextUI.Instance.SetText("Reputation-");
        }
        else
        {
            Instance.Patriotism -= Instance.SkillGain;
            QuickTextUI.Instance.SetText("Patriotism-");
        }

        RankIncreaseCheck();
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start ()
    {
        //New Game rank from debug
        Rank = GameManager.Instance.RankDebug;
        // GameManager must already exist, since Rank is seeded from its RankDebug before the title
        // and cap are set.
        UpdateRank();

        if (Rank >= 2)
        {
            // Only officer weapons are restored at start. The DisplayNewWeapons chain also runs,
            // showing its headline and unlocking sector 3 about 13 seconds in.
            UnlockOfficerWeapons();
        }

        StartCoroutine("MainTimer");
    }

}
