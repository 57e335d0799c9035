using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one world per process: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world, a fresh clock and its own preferences file.</summary>
public abstract class World
{
    protected readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + System.Guid.NewGuid() + ".txt");

    protected World()
    {
        Engine.Reset();
        PlayerPrefs.Path = PrefsFile;
        Scenes.Register();
    }

    /// <summary>Starts the program as host does: the splash scene, then frames.</summary>
    protected void StartGame()
    {
        Engine.LoadScene(Scenes.Splash);
        Engine.Run(0.2f);
    }

    /// <summary>The scene's own units of that prefab (by its name) in a sector's folder of soldiers.</summary>
    protected static IEnumerable<GameObject> SceneUnits(string prefab, int sector = 1) =>
        Engine.Objects.Where(o => o.name == prefab + "(Clone)" && o.transform.parent == SectorManager.Instance.SectorSoldiers[sector].transform);

    /// <summary>A new campaign from the start menu's Play button: the sector's battlefield, loaded and started.</summary>
    protected void NewCampaign(int sector = 1, bool union = false, int branch = 1)
    {
        StartGame();
        GameManager.Instance.UnionFaction = union;
        GameManager.Instance.ArmyBranchType = branch;
        GameManager.Instance.StartSector = sector;
        Engine.Call("StartMenuControl", "PlayButtonClick");
        Engine.Run(0.5f);
    }
}
