/*
 * Reads and writes a player's profile as a key=value file through StringTable. Option fields are
 * matched to keys by reflection. The inventory and journal chapters are stored as comma-joined
 * lists, and each state entry is stored under a "state." prefix. Load starts from the defaults and
 * overwrites only what the file holds. Save writes all of it to the profile file in the save path,
 * replacing any file already there.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

/// <summary>
/// A player's profile: options, journal, inventory and game state, kept as key=value lines.
/// </summary>
public class Profile
{
    const string STATE_PREFIX = "state.";

    public ProfileOptions options = new ProfileOptions();
    public Journal journal = new Journal();
    public List<string> inventory = new List<string>();
    public Dictionary<string, string> state = new Dictionary<string, string>();

    /// <summary>
    /// Reads the profile file; what it lacks keeps its default.
    /// </summary>
    public static Profile Load(string path)
    {
        Profile profile = new Profile();
        StringTable table = StringTable.Load(path);
        foreach (FieldInfo field in typeof(ProfileOptions).GetFields())
        {
            if (table[field.Name] != null)
            {
                // Each value is converted to the field's type with the invariant culture, the same
                // culture Save writes with, so a float written as 0.8 reads back as 0.8 whatever
                // the system locale.
                field.SetValue(profile.options, Convert.ChangeType(table[field.Name], field.FieldType, CultureInfo.InvariantCulture));
            }
        }
        profile.inventory.AddRange(List(table["inventory"]));
        profile.journal.chapters.AddRange(List(table["journal"]));
        foreach (string key in table.Keys)
        {
            if (key.StartsWith(STATE_PREFIX))
            {
                // For example, a line "state.door_open=1" becomes the state entry door_open with
                // the value "1".
                profile.state[key.Substring(STATE_PREFIX.Length)] = table[key];
            }
        }
        return profile;
    }

    static string[] List(string value)
    {
        // RemoveEmptyEntries turns a missing or empty value into no items, and turns "a,,b" into
        // just a and b.
        return (value ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
    }

    public void Save()
    {
        StringTable table = new StringTable();
        foreach (FieldInfo field in typeof(ProfileOptions).GetFields())
        {
            table[field.Name] = Convert.ToString(field.GetValue(options), CultureInfo.InvariantCulture);
        }
        table["inventory"] = string.Join(",", inventory.ToArray());
        table["journal"] = string.Join(",", journal.chapters.ToArray());
        foreach (KeyValuePair<string, string> pair in state)
        {
            table[STATE_PREFIX + pair.Key] = pair.Value;
        }
        table.Save(Path.Combine(Profiles.GetSavePath(), Profiles.FILE_NAME), true, null);
    }

    /// <summary>
    /// Pushes the options into the audio volumes, the window mode and the cursor.
    /// </summary>
    public void Apply()
    {
        AudioSystem.MusicVolume = options.musicVolume;
        AudioSystem.SoundVolume = options.soundVolume;
        AudioSystem.InternoiseVolume = options.interNoiseVolume;
        AudioSystem.VoiceVolume = options.voiceVolume;
        App.SetFullscreen(options.fullScreen);
        App.useSystemCursor = !options.customCursor;
    }
}
