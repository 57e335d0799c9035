using System.IO;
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
}
