using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Strings by key, read from and written to key=value lines.
/// </summary>
public class StringTable
{
    Dictionary<string, string> m_strings = new Dictionary<string, string>();

    public string this[string key]
    {
        get
        {
            string value;
            return m_strings.TryGetValue(key, out value) ? value : null;
        }
        set { m_strings[key] = value; }
    }

    public IEnumerable<string> Keys { get { return m_strings.Keys; } }

    public void SetString(string key, string value)
    {
        this[key] = value;
    }

    /// <summary>
    /// The table in the file; empty when there is no file.
    /// </summary>
    public static StringTable Load(string path)
    {
        StringTable table = new StringTable();
        if (File.Exists(path))
        {
            foreach (string line in File.ReadAllLines(path))
            {
                int i = line.IndexOf('=');
                if (i > 0)
                {
                    table[line.Substring(0, i)] = line.Substring(i + 1);
                }
            }
        }
        return table;
    }

    /// <summary>
    /// Writes the keys this table holds, and only those, one key=value line each. A file already
    /// there is replaced when overwrite is set and left alone otherwise. A null encoding writes
    /// UTF-8.
    /// </summary>
    public void Save(string path, bool overwrite, Encoding encoding)
    {
        if (!overwrite && File.Exists(path))
        {
            return;
        }
        StringBuilder text = new StringBuilder();
        foreach (KeyValuePair<string, string> pair in m_strings)
        {
            text.Append(pair.Key).Append('=').Append(pair.Value).Append('\n');
        }
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        File.WriteAllText(path, text.ToString(), encoding ?? new UTF8Encoding(false));
    }
}
