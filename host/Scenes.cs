// The start's scenes: what the game's scenes and prefabs would hold, built through the engine stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public const string Splash = "Splash";

    /// <summary>The splash first; "StartMenu" and "TransferMenu", both the start menu; build indices 1 to 8, the sectors.</summary>
    public static void Register()
    {
        // Each scene name maps to a build index and a builder. Engine.LoadScene sets ActiveScene
        // and then runs the builder inside Engine.Build, so no object made by a builder wakes
        // until the whole scene is built.
        Engine.RegisterScene(Splash, 0, BuildSplash);
        // StartMenu and TransferMenu share this builder, which tells them apart by
        // Engine.ActiveScene.
        Engine.RegisterScene("StartMenu", 9, BuildStartMenu);
        Engine.RegisterScene("TransferMenu", 10, BuildStartMenu);
        // The copy into index is needed because a for loop keeps one i across all its turns:
        // lambdas capturing i itself would all see 9 when run and call BuildSector(9).
        for (int i = 1; i <= 8; i++) { int index = i; Engine.RegisterScene("Sector" + i, i, () => BuildSector(index)); }
    }

    static void BuildSplash()
    {
        var gameManager = Make<GameManager>("GameManager");
        // Thirteen entries, three true then ten false, so entries 0 to 2 start unlocked.
        gameManager.UnlockedSectors = Enumerable.Repeat(true, 3).Concat(Enumerable.Repeat(false, 10)).ToList();
        gameManager.StartYear = 1863;
        gameManager.StartSector = 1;
        Make<LoadManager>("LoadManager");
        Make<SaveManager>("SaveManager");
        // The music source holds its tune and plays it from the start (play on awake, looped).
        var music = Make<MusicManager>("MusicManager");
        music.MusicAudioSource = music.gameObject.AddComponent<AudioSource>();
        music.MusicAudioSource.clip = new AudioClip();
        music.MusicAudioSource.loop = true;
        music.MusicAudioSource.Play();
        Make<SplashScreenControl>("SplashScreen");
        // WireAll runs last and fills only fields that are still empty, so the audio source set
        // above is kept while everything else these managers ask for is made as child objects.
        WireAll();
    }

    static void BuildStartMenu()
    {
        var menu = Make<StartMenuControl>("StartMenuControl");
        // Wire leaves list fields alone, so the twelve texture objects per side are added here,
        // with sector 1 at position 0 through sector 12 at position 11.
        for (int sector = 1; sector <= 12; sector++)
        {
            menu.SectorSelectTexCSA.Add(new GameObject("SectorTexCSA" + sector));
            menu.SectorSelectTexUSA.Add(new GameObject("SectorTexUSA" + sector));
        }
        var academy = Make<AcademyUI>("Academy");
        Make<LoadScreenTipsUI>("LoadScreenTips").Tips.AddRange(new[] { "Reload behind cover.", "Officers' quarters lead to other sectors.", "Quit to the menu to save." });
        // Each branch button pulses through its own image.
        foreach (string branch in new[] { "Inf", "Cav", "Art", "Navy", "Sharpshooter" })
        {
            var flipFlop = Make<ButtonSizeFlipFlop>(branch + "Button");
            // Selectable.image looks up an Image with GetComponent, so the Image added to the same
            // object below is the one the button reports.
            flipFlop.OrderIcon = flipFlop.gameObject.AddComponent<Button>();
            flipFlop.gameObject.AddComponent<Image>();
            flipFlop.Frequency = 1;
            flipFlop.SizeFactorIncrease = 0.2f;
            // The field is found by name, so StartMenuControl needs a public field such as
            // InfButtonSizeFlipFlop for each branch; otherwise GetField gives null and SetValue
            // throws. Setting it before WireAll keeps Wire from making a blank one.
            typeof(StartMenuControl).GetField(branch + "ButtonSizeFlipFlop").SetValue(menu, flipFlop);
        }
        // Wire must run before the lines below, which use GameObject fields such as
        // NoSavedCSAGamesText that exist only once Wire has made them.
        WireAll();
        menu.NoSavedCSAGamesText.AddComponent<Text>().text = "No saved Confederate games";
        menu.NoSavedUnionGamesText.AddComponent<Text>().text = "No saved Union games";
        // The scene shows the main menu; the other screens open from it, each holding its own texts.
        Nest(menu.NewGameMenu, menu.NewGameMenuMain, menu.SelectStartSectorMenuCSA, menu.SelectStartSectorMenuUSA);
        Nest(menu.NewGameMenuMain, menu.StartYearDisplay.gameObject, menu.ModeDisplay.gameObject, menu.RankDebugDisplay.gameObject, menu.InvertedControlsDisplay.gameObject, menu.QualityLevelDisplayNewGame.gameObject);
        Nest(menu.SelectStartSectorMenuCSA, menu.StartSectorCSADisplay.gameObject, menu.StartRegionNameCSADisplay.gameObject, menu.LockedIconCSA, menu.GoToFrontCSAButton.gameObject);
        Nest(menu.SelectStartSectorMenuUSA, menu.StartSectorUSADisplay.gameObject, menu.StartRegionNameUSADisplay.gameObject, menu.LockedIconUSA, menu.GoToFrontUnionButton.gameObject);
        Nest(menu.LoadGameMenu, menu.NoSavedCSAGamesText, menu.NoSavedUnionGamesText, menu.SavedCSAGameName, menu.SavedUnionGameName, menu.SavedGameCSAInfo.gameObject, menu.SavedGameUnionInfo.gameObject);
        Nest(menu.HoFMenu, menu.HoFHighestRank.gameObject, menu.HoFKills.gameObject, menu.HoFKillStreak.gameObject, menu.HoFKillsFriendly.gameObject, menu.HoFHospitalAdmissions.gameObject, menu.HoFTimePlayed.gameObject);
        Nest(menu.LoadingIntroScreen, menu.LoadingIntroText.gameObject, menu.LoadScreenTipText.gameObject);
        Nest(academy.AcademyMenu, academy.AcademyMain, academy.GuideUI, academy.MapUI, academy.HistoryUI, academy.WeaponsUI, academy.UnitsUI, academy.OrdersUI, academy.FortifyUI);
        Nest(academy.WeaponsUI, academy.WeaponsMenu, academy.WeaponsMenu1, academy.WeaponsMenu2, academy.WeaponsMenu3, academy.WeaponsMenu4, academy.WeaponsMenu5, academy.WeaponsMenu6, academy.WeaponsMenu7, academy.WeaponsMenu8);
        Nest(academy.UnitsUI, academy.UnitsMenu, academy.UnitsMenu1, academy.UnitsMenu2, academy.UnitsMenu3, academy.UnitsMenu4, academy.UnitsMenu5, academy.UnitsMenu6, academy.UnitsMenu7, academy.UnitsMenu8);
        Nest(menu.SettingsMenu, menu.SettingsMainMenu, menu.GameSettingsMenu, menu.ControlsSettingsMenu, menu.PerformanceSettingsMenu);
        Nest(menu.ControlsSettingsMenu, menu.InvertedControlsInSettingsDisplay.gameObject, menu.SensitivityAimDisplay.gameObject);
        Nest(menu.PerformanceSettingsMenu, menu.QualityLevelDisplay.gameObject);
        // These screens start inactive, and since this runs inside Engine.Build, scripts on them
        // are not woken when the build ends.
        foreach (GameObject screen in new[] { menu.NewGameMenu, menu.LoyaltySelectMenu, menu.ArmyBranchMenu, menu.SelectStartSectorMenuCSA, menu.SelectStartSectorMenuUSA,
                     menu.OverwriteWarning, menu.OverwriteWarningUnion, menu.LoadGameMenu, menu.SettingsMenu, menu.GameSettingsMenu, menu.ControlsSettingsMenu,
                     menu.PerformanceSettingsMenu, menu.HoFMenu, menu.LoadingScreenCSA, menu.LoadingScreenUSA, menu.LoadingIntroScreen, academy.AcademyMenu,
                     academy.GuideUI, academy.MapUI, academy.HistoryUI, academy.WeaponsUI, academy.UnitsUI, academy.OrdersUI, academy.FortifyUI,
                     academy.WeaponsMenu1, academy.WeaponsMenu2, academy.WeaponsMenu3, academy.WeaponsMenu4, academy.WeaponsMenu5, academy.WeaponsMenu6, academy.WeaponsMenu7, academy.WeaponsMenu8,
                     academy.UnitsMenu1, academy.UnitsMenu2, academy.UnitsMenu3, academy.UnitsMenu4, academy.UnitsMenu5, academy.UnitsMenu6, academy.UnitsMenu7, academy.UnitsMenu8 })
            screen.SetActive(false);
        // "TransferMenu" opens within the new-game screen, on the sector menu that StartMenuControl.Start shows.
        if (Engine.ActiveScene == "TransferMenu")
        {
            // Of the new-game screen, only its two sector menus are left to show, and both were
            // turned off above.
            menu.MainMenu.SetActive(false);
            menu.NewGameMenu.SetActive(true);
            menu.NewGameMenuMain.SetActive(false);
        }
    }

    /// <summary>Puts screens inside the one that holds them in the scene.</summary>
    static void Nest(GameObject holder, params GameObject[] inner)
    {
        // With worldPositionStays false, each object keeps its local position, rotation and scale
        // unchanged under its new parent.
        foreach (GameObject go in inner) go.transform.SetParent(holder.transform, false);
    }

    /// <summary>A sector's battlefield: every script that keeps a static Instance, once, and the player.</summary>
    static void BuildSector(int buildIndex)
    {
        // Scripts with these names are left out of the scan below, so a sector makes no copy of
        // the splash or start-menu scripts.
        string[] menuScripts = { "GameManager", "LoadManager", "SaveManager", "MusicManager", "SplashScreenControl", "StartMenuControl", "AcademyUI", "LoadScreenTipsUI" };
        var player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<Rigidbody>();
        player.AddComponent<CapsuleCollider>();
        foreach (Type t in new[] { typeof(PlayerMotor), typeof(PlayerStats), typeof(PlayerTools), typeof(PlayerDetect), typeof(PlayerDetectCommand) })
            player.AddComponent(t);
        // Each tool gets its own child of the player; the scan below sees them through
        // GetComponentInChildren and makes no second copy.
        foreach (Type t in new[] { typeof(MusketToolControl), typeof(SniperToolControl), typeof(RevolverToolControl), typeof(SaberToolControl), typeof(HandGrenadeToolControl) })
            new GameObject(t.Name, t).transform.SetParent(player.transform);
        // SkillManager starts first: its defaults come before ResManager.Start loads a saved game over them.
        foreach (Type t in typeof(GameMainUI).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(MonoBehaviour)) && t.GetField("Instance", BindingFlags.Public | BindingFlags.Static) != null)
                     .Where(t => !menuScripts.Contains(t.Name) && t.Assembly == typeof(GameMainUI).Assembly && player.GetComponentInChildren(t) == null).OrderBy(t => t != typeof(SkillManager)).ThenBy(t => t.Name))
            new GameObject(t.Name, t);
        var start = new GameObject("StartManager").AddComponent<StartManager>();
        start.Player = player;
        // As with the menu's texture lists, Wire would not fill these, so the twelve start
        // locations per side are made here.
        for (int sector = 1; sector <= 12; sector++)
        {
            start.ConfederateSectorStartLocations.Add(new GameObject("CSAStart" + sector));
            start.UnionSectorStartLocations.Add(new GameObject("USAStart" + sector));
        }
        // The parts run in this order once the player and every singleton exist, and before
        // WireAll, so a field a part sets is kept and one it leaves empty is filled.
        BuildMenuParts(buildIndex);
        BuildPlayerParts(player, buildIndex);
        BuildArtilleryParts(buildIndex);
        BuildTroopParts(buildIndex);
        BuildWarParts(buildIndex);
        BuildEconomyParts(buildIndex);
        BuildNavyParts(buildIndex);
        BuildTrainParts(buildIndex);
        WireAll();
    }

    // What each part of the game adds to a sector's battlefield: host/Scenes.<Part>.cs.
    static partial void BuildMenuParts(int buildIndex);
    static partial void BuildPlayerParts(GameObject player, int buildIndex);
    static partial void BuildArtilleryParts(int buildIndex);
    static partial void BuildTroopParts(int buildIndex);
    static partial void BuildWarParts(int buildIndex);
    static partial void BuildEconomyParts(int buildIndex);
    static partial void BuildNavyParts(int buildIndex);
    static partial void BuildTrainParts(int buildIndex);


    static T Make<T>(string name) where T : Component => new GameObject(name, typeof(T)).GetComponent<T>();

    /// <summary>Gives every script in the world what its empty public fields ask for, as the scene would.</summary>
    public static void WireAll()
    {
        // The world is copied to a list first because Wire makes objects and components while the
        // loop runs. Scripts from other assemblies, such as AudioSource or Button, are not wired.
        foreach (MonoBehaviour mb in Engine.Objects.SelectMany(o => o.GetComponents<Component>()).OfType<MonoBehaviour>().Where(m => m.GetType().Assembly == typeof(GameMainUI).Assembly).ToList())
            Wire(mb, 0);
    }

    /// <summary>
    /// An empty GameObject field gets a child object of that name, a component field a child carrying that
    /// component (or the world's one, for a script the world already holds), an asset field a blank asset.
    /// </summary>
    public static void Wire(Component c, int depth)
    {
        if (c.transform.root.name.EndsWith("(Clone)")) return; // a prefab's copy holds what its prefab holds
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.Name.StartsWith("Active")) continue; // what the player is using (ActiveTrain, ActiveCannon): empty in the scene, set as the game runs
            // A field that already holds a value is kept; an engine object that compares equal to
            // null counts as empty and is filled again.
            if (f.GetValue(c) is object existing && !(existing is UnityEngine.Object o && o == null)) continue;
            Type t = f.FieldType;
            object value = null;
            // A GameObject or Transform field gets a new child named after the field, so a field
            // HoFMenu yields a child object named HoFMenu.
            if (t == typeof(GameObject)) value = Child(c, f.Name).gameObject;
            else if (t == typeof(Transform)) value = Child(c, f.Name);
            else if (t == typeof(AudioClip) || t == typeof(Material) || t == typeof(Texture2D)) value = Activator.CreateInstance(t);
            else if (t.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(t.GetElementType())) value = Array.CreateInstance(t.GetElementType(), 0);
            else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
            {
                if (t.Assembly == typeof(GameMainUI).Assembly)
                {
                    // Only an exact type match is reused, not a subclass. Objects made earlier in
                    // this same pass are already in Engine.Objects and can be found.
                    value = Engine.Objects.SelectMany(o => o.GetComponents<Component>()).FirstOrDefault(x => x.GetType() == t);
                    // depth limits how many new scripts a chain may make. Suppose A, wired at
                    // depth 0, needs B, B needs C, C needs D, and none exist in the world: B and C
                    // are made, while D stays null because C is wired at depth 2.
                    if (value == null && depth < 2)
                    {
                        Component made = Child(c, f.Name).gameObject.AddComponent(t);
                        Wire(made, depth + 1);
                        value = made;
                    }
                }
                else value = Child(c, f.Name).gameObject.AddComponent(t);
            }
            if (value != null) f.SetValue(c, value);
        }
    }

    static Transform Child(Component parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.transform;
    }
}
