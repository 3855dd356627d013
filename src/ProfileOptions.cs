/// <summary>
/// The options kept in the profile.
/// </summary>
public class ProfileOptions
{
    /// <summary>
    /// The values are not consecutive, since 6 and 7 are skipped, so a language cannot be found by
    /// its position in the enum.
    /// </summary>
    public enum LanguageList
    {
        En = 1,
        De = 2,
        Es = 3,
        Fr = 4,
        It = 5,
        Nl = 8,
        Pt = 9
    }

    public float musicVolume = 0.8f;
    public float soundVolume = 0.8f;
    public float interNoiseVolume = 0.8f;
    public float voiceVolume = 0.8f;
    public bool fullScreen;
    public bool customCursor = true;
    public int gameType;
    /// <summary>
    /// Holds a LanguageList value as an int: En, which is 1, unless the profile file sets another.
    /// </summary>
    public int language = (int)LanguageList.En;
}
