using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the player does, in a home folder of its own.
/// </summary>
static class Play
{
    public static string Home;

    public static string SaveDir { get { return Path.Combine(Home, ".config/unity3d/vexillum"); } }
    public static string AppIni { get { return Path.GetFullPath(Application.dataPath + "/../app.ini"); } }

    /// <summary>
    /// Starts the screen or level afresh, from a profile file with these lines if any are given.
    /// </summary>
    public static void Start(string name, params string[] profile)
    {
        Home = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(SaveDir);
        Environment.SetEnvironmentVariable("HOME", Home);
        File.WriteAllLines(Path.Combine(SaveDir, Profiles.FILE_NAME), profile);
        File.Delete(AppIni);
        Restart(name);
    }

    /// <summary>
    /// Starts again in the same home, as after quitting the game.
    /// </summary>
    public static void Restart(string name)
    {
        Game.Start(name);
    }

    public static string Run(params string[] commands)
    {
        StringBuilder printed = new StringBuilder();
        foreach (string command in commands)
        {
            printed.Append(Game.Run(command));
        }
        return printed.ToString();
    }

    /// <summary>
    /// The line that show prints for the object at that path, as the player finds it: in the
    /// screen made last, the first of that name; null when it is not shown.
    /// </summary>
    public static string Line(string path)
    {
        string found = null;
        bool inRoot = false;
        foreach (string line in Game.Show().Split('\n'))
        {
            if (!line.Split(' ')[0].Contains("/")) inRoot = false;
            if (line.StartsWith(path + " ") && !inRoot)
            {
                found = line;
                inRoot = true;
            }
        }
        return found;
    }

    public static StringTable Saved()
    {
        return StringTable.Load(Path.Combine(SaveDir, Profiles.FILE_NAME));
    }
}
