using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's strings in the language that app.ini names, read once at start (English when it
/// names none). Each table is a file under Data/Resources/strings: a header line "id" and the
/// language codes, then a line per string, separated by tabs.
/// </summary>
public static class Localization
{
    const string DEFAULT_TABLE = "game";
    static readonly string[] LANGUAGES = { "EN", "DE", "ES", "FR", "IT", "NL", "PT" };

    static string s_language = LANGUAGES[0];
    static Dictionary<string, Dictionary<string, string>> s_tables = new Dictionary<string, Dictionary<string, string>>();

    public static void Load()
    {
        string language = StringTable.Load(Application.dataPath + "/../app.ini")["language"];
        s_language = Array.IndexOf(LANGUAGES, language) >= 0 ? language : LANGUAGES[0];
        s_tables.Clear();
    }

    public static string GetString(string id)
    {
        return GetString(id, DEFAULT_TABLE);
    }

    /// <summary>
    /// The string of that id in the table; the id itself when the table has none.
    /// </summary>
    public static string GetString(string id, string table)
    {
        Dictionary<string, string> strings;
        if (!s_tables.TryGetValue(table, out strings))
        {
            strings = LoadTable(table);
            s_tables[table] = strings;
        }
        string text;
        return strings.TryGetValue(id, out text) ? text : id;
    }

    static Dictionary<string, string> LoadTable(string table)
    {
        Dictionary<string, string> strings = new Dictionary<string, string>();
        TextAsset asset = Resources.Load("strings/" + table) as TextAsset;
        if (asset == null)
        {
            return strings;
        }
        string[] lines = asset.text.Replace("\r", string.Empty).Split('\n');
        int column = Array.IndexOf(lines[0].Split('\t'), s_language);
        if (column <= 0)
        {
            return strings;
        }
        for (int i = 1; i < lines.Length; i++)
        {
            string[] cells = lines[i].Split('\t');
            if (cells.Length > column)
            {
                strings[cells[0]] = cells[column].Replace("\\n", "\n");
            }
        }
        return strings;
    }
}
