/*
 * Checks the language dialog. A confirmed pick is written to AppIni and to the saved profile, but
 * the strings already loaded stay in the old language until a restart. Cancel puts back the code
 * the profile had, and a code with no box falls back to English. Tests that leave AppIni behind
 * delete it, so later starts do not pick up their language.
 */
using System.IO;
using Xunit;

public class LanguageTests
{
    [Fact]
    public void APickedLanguageIsSavedAndShowsAfterARestart()
    {
        Play.Start("language_options");
        // Picking langDe writes "language=DE" to AppIni and saves code 2. The common strings are
        // still English until Restart.
        Play.Run("click langDe", "click buttonOK");
        Assert.Equal("language=DE\n", File.ReadAllText(Play.AppIni));
        Assert.Equal("2", Play.Saved()["language"]);
        Assert.Contains("Language will be changed after restarting the game.", Play.Line("message_dialog/text"));
        Assert.Equal("Game paused", Localization.GetString("APP_PAUSE", "common"));

        Play.Restart("pause");
        Assert.Contains("text=\"Spiel pausiert\"", Play.Line("pause/text"));
        Assert.Equal("Kapitel 4: Das Netz der Lichter", Localization.GetString("chapter_04"));
        File.Delete(Play.AppIni);
    }

    [Fact]
    public void CancelPutsBackTheLanguageAndKeepsAppIni()
    {
        // Code 8 checks langNl. Clicking langPt changes the profile to 9 at once, and Cancel
        // restores 8 without ever creating AppIni.
        Play.Start("language_options", "language=8");
        Assert.Contains("check=on", Play.Line("language_options/langNl"));
        Play.Run("click langPt");
        Assert.Contains("check=off", Play.Line("language_options/langNl"));
        Assert.Equal(9, Profiles.current.options.language);
        Play.Run("click buttonCancel");
        Assert.Equal(8, Profiles.current.options.language);
        Assert.False(File.Exists(Play.AppIni));
    }

    [Fact]
    public void AnUnknownCodeChecksEnglishAndOkWithoutAPickWritesNoKey()
    {
        // Code 6 matches no box, so langEn is checked. OK without a pick still creates AppIni, but
        // leaves it empty.
        Play.Start("language_options", "language=6");
        Assert.Contains("check=on", Play.Line("language_options/langEn"));
        Play.Run("click buttonOK");
        Assert.Equal(string.Empty, File.ReadAllText(Play.AppIni));
        File.Delete(Play.AppIni);
    }
}
