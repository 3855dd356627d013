using System.Collections.Generic;

/// <summary>
/// The diary: the chapters the player has found.
/// </summary>
public class Journal
{
    public List<string> chapters = new List<string>();

    public void FindChapter(string id)
    {
        if (!chapters.Contains(id))
        {
            chapters.Add(id);
        }
    }
}
