using System.IO;
using UnityEngine;

/// <summary>
/// The player's profile, read at start from its file under the save path.
/// </summary>
public static class Profiles
{
    public const string FILE_NAME = "profile.ini";

    public static Profile current;

    public static string GetSavePath()
    {
        return Application.persistentDataPath;
    }

    public static void Load()
    {
        current = Profile.Load(Path.Combine(GetSavePath(), FILE_NAME));
    }
}
