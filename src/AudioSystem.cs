using UnityEngine;

/// <summary>
/// The volumes of the four sound groups, and the music that plays.
/// </summary>
public static class AudioSystem
{
    static AudioItem s_music;

    public static float MusicVolume { get; set; }
    public static float SoundVolume { get; set; }
    public static float InternoiseVolume { get; set; }
    public static float VoiceVolume { get; set; }

    /// <summary>
    /// Plays the track of that name from Data/Resources/music, in place of any other.
    /// </summary>
    public static AudioItem PlayMusic(string name)
    {
        StopMusic();
        GameObject player = new GameObject("music");
        Object.DontDestroyOnLoad(player);
        s_music = AudioItem.Create("music/" + name, player, () => MusicVolume);
        s_music.Continue();
        return s_music;
    }

    public static void StopMusic()
    {
        if (s_music != null)
        {
            Object.Destroy(s_music.gameObject);
            s_music = null;
        }
    }
}
