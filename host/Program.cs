// The start: loads the splash scene, runs frames on the stand-in's clock, and takes the player's input
// as typed commands, a line each. After each it prints what the screen would show.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        PlayerPrefs.Path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";
        Scenes.Register();
        Engine.LoadScene(Scenes.Splash);
        Engine.Run(0.1f);
        Console.WriteLine(Show());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "" || line.StartsWith("#")) continue;
            if (line == "quit" || line == "exit") break;
            try { Command(line); }
            catch (Exception e) { Console.WriteLine("! " + e.Message); }
            Console.WriteLine(Show());
        }
        PlayerPrefs.Save(); // as Unity writes the preferences when the application quits
    }

    /// <summary>
    /// "wait S" lets S seconds pass; "key K" / "keyup K" press and release a key; "axis NAME V" sets an
    /// axis; "Class.Method [args]" calls a button's handler on the active script of that class.
    /// </summary>
    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "wait": Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); return;
            case "key": Engine.PressKey(words[1]); break;
            case "keyup": Engine.ReleaseKey(words[1]); break;
            case "axis": Engine.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture)); break;
            default:
                string[] call = words[0].Split('.');
                if (call.Length != 2) throw new ArgumentException("unknown command: " + words[0]);
                MethodInfo m = Type.GetType(call[0] + ", Game")?.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).FirstOrDefault(x => x.Name == call[1] && x.GetParameters().Length == words.Length - 1);
                object[] values = m == null ? new object[0] : m.GetParameters().Select((p, i) => Convert.ChangeType(words[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                Engine.Call(call[0], call[1], values);
                break;
        }
        Engine.Run(0.1f);
    }

    /// <summary>The plain stand-in for the screen: the scene, the shown menus and panels, and the texts in them.</summary>
    public static string Show()
    {
        var shown = Engine.Objects.Where(o => o.activeInHierarchy && IsPanel(o.name)).Select(o => o.name);
        var texts = Engine.FindAll<Text>().Where(t => t.enabled && t.text != "").Select(t => $"  {t.name}: {t.text}");
        return $"[{Engine.ActiveScene}] shown: {string.Join(", ", shown)}\n{string.Join("\n", texts)}";
    }

    static bool IsPanel(string name) => name.EndsWith("Menu") || name.EndsWith("Panel") || name.EndsWith("Screen") || name.EndsWith("Window");
}
