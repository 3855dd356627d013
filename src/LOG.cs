using UnityEngine;

/// <summary>
/// The game's log.
/// </summary>
public static class LOG
{
    public static void Log(string text)
    {
        Debug.Log("LOG: " + text);
    }
}
