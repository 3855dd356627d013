/*
 * Reads and writes string values in the current profile's state, so they are saved with it. Set
 * stores any value as an invariant-culture string, so Get returns that string rather than the
 * original type. SetIfNot stores 1 only for a missing key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Named facts of the game's progress, kept with the current profile.
/// </summary>
public static class GameState
{
    static Dictionary<string, string> state { get { return Profiles.current.state; } }

    public static object Get(string key, object defaultValue)
    {
        string value;
        return state.TryGetValue(key, out value) ? value : defaultValue;
    }

    public static void Set(string key, object value)
    {
        state[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public static bool Has(string key)
    {
        return state.ContainsKey(key);
    }

    public static void SetIfNot(string key)
    {
        if (!Has(key))
        {
            Set(key, 1);
        }
    }
}
