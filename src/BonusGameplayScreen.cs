/*
 * Drives an extras screen that switches between a concept-art viewer, a wallpaper viewer and a
 * music player, showing only the buttons each mode uses. Start wires every button once;
 * ChangeState toggles which child object is active and which viewer m_currentViewer points to,
 * then RecastButtons enables or disables the previous/next arrows from the active viewer's or the
 * player's index. The arrow handlers step either the current ImageViewer or the MusicPlayer,
 * chosen by whether the player object is active. Other handlers copy the shown concept image into
 * the user's Pictures folder, or make the shown wallpaper image the Windows desktop background
 * through the registry and user32.
 */
using System.IO;
using System.Text;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

using Microsoft.Win32;

using System;
using System.Runtime.InteropServices;

using UnityEngine;

using vexillum;

public class BonusGameplayScreen : Screen
{
  /// <summary>
  /// Modes of the screen; the field below starts at ConceptArt, the same mode Awake sets up.
  /// </summary>
  private enum ExtrasMenuState
  {
    Music,
    ConceptArt,
    Wallpapers
  }

  [SerializeField]
  private TextButton m_btnMusic;

  [SerializeField]
  private TextButton m_btnHome;

  [SerializeField]
  private TextButton m_btnConceptArt;

  [SerializeField]
  private TextButton m_btnWallpaters;

  [SerializeField]
  private TextButton m_btnCopy;

  [SerializeField]
  private TextButton m_btnSet1;

  [SerializeField]
  private Button m_btnPlay;

  [SerializeField]
  private Button m_btnPause;

  [SerializeField]
  private ImageViewer m_imageConceptViewer;

  [SerializeField]
  private ImageViewer m_imageWallpaperstViewer;

  [SerializeField]
  private ImageViewer m_imageScreensaversViewer;

  [SerializeField]
  private MusicPlayer m_musicPlayer;

  [SerializeField]
  private Button m_btnPrev;

  [SerializeField]
  private Button m_btnNext;

  /// <summary>
  /// Viewer that the arrow and recast logic act on; ChangeState does not reassign it for Music, so
  /// it keeps pointing at the last image viewer shown and RecastButtons still reads its index
  /// before the player's.
  /// </summary>
  private ImageViewer m_currentViewer;

  private ExtrasMenuState m_currentState = ExtrasMenuState.ConceptArt;

  #region Api-functions to set desktop wallpaper

  /// <summary>
  /// Win32 call used by SetWallpaper to apply the wallpaper file path passed in pvParam.
  /// </summary>
  [DllImport("user32.dll", CharSet = CharSet.Auto)]
  static extern int SystemParametersInfo(uint uiAction, uint uiParam, string pvParam, uint fWinIni);
  static uint SPI_SETDESKWALLPAPER = 0x14;
  static uint SPIF_UPDATEINIFILE = 0x01;

  #endregion

  /// <summary>
  /// Sets up ConceptArt mode before Start runs: stops any music already playing, makes the concept
  /// viewer current and hides the wallpaper viewer, the player and the buttons of other modes, so
  /// RecastButtons in Start sees the concept viewer.
  /// </summary>
  public override void Awake()
  {
    base.Awake();

    AudioSystem.StopMusic();

    m_currentViewer = m_imageConceptViewer;

    m_imageWallpaperstViewer.gameObject.SetActive(false);
    m_musicPlayer.gameObject.SetActive(false);

    m_btnSet1.Hide();
    m_btnPlay.Hide();
    m_btnPause.Hide();
  }

  /// <summary>
  /// Hooks every button handler once and then sets the arrows for the starting mode. The play and
  /// pause handlers swap which of the two buttons is shown.
  /// </summary>
  public override void Start()
  {
    base.Start();

    IngamePanel.Hide();

    m_btnMusic.onMouseClick += (responder) => { ChangeState(ExtrasMenuState.Music); };
    m_btnConceptArt.onMouseClick += (responder) => { ChangeState(ExtrasMenuState.ConceptArt); };
    m_btnWallpaters.onMouseClick += (responder) => { ChangeState(ExtrasMenuState.Wallpapers); };
    m_btnHome.onMouseClick += (responder) => { App.LoadLevel("main_menu"); };

    m_btnNext.onMouseClick += OnRightClick;
    m_btnPrev.onMouseClick += OnLeftClick;

    m_btnSet1.onMouseClick += OnSetWallpaperClick;
    m_btnCopy.onMouseClick += OnSaveClick;

    m_btnPlay.onMouseClick += (responder) =>
    {
      m_musicPlayer.PlayTrack();
      m_btnPlay.Hide();
      m_btnPause.Show();
    };

    m_btnPause.onMouseClick += (responder) =>
    {
      m_musicPlayer.StopTrack();
      m_btnPause.Hide();
      m_btnPlay.Show();
    };

    RecastButtons();
  }

  /// <summary>
  /// Each case activates one content object, deactivates the other two and shows only that mode's
  /// action buttons. It ends with RecastButtons so the arrows match the position of what is now
  /// shown; for example, returning to Wallpapers while it sits on its last image disables next.
  /// </summary>
  private void ChangeState(ExtrasMenuState state)
  {
    m_currentState = state;

    switch (state)
    {
      case ExtrasMenuState.ConceptArt:
        m_imageWallpaperstViewer.gameObject.SetActive(false);
        m_imageConceptViewer.gameObject.SetActive(true);
        m_musicPlayer.gameObject.SetActive(false);
        m_currentViewer = m_imageConceptViewer;
        m_btnSet1.Hide();
        m_btnCopy.Show();
        m_btnPlay.Hide();
        m_btnPause.Hide();
        break;

      case ExtrasMenuState.Wallpapers:
        m_imageWallpaperstViewer.gameObject.SetActive(true);
        m_imageConceptViewer.gameObject.SetActive(false);
        m_musicPlayer.gameObject.SetActive(false);
        m_currentViewer = m_imageWallpaperstViewer;
        m_btnSet1.Show();
        m_btnPlay.Hide();
        m_btnCopy.Hide();
        m_btnPause.Hide();
        break;

      case ExtrasMenuState.Music:
        m_imageWallpaperstViewer.gameObject.SetActive(false);
        m_imageConceptViewer.gameObject.SetActive(false);
        m_musicPlayer.gameObject.SetActive(true);
        m_btnSet1.Hide();
        m_btnCopy.Hide();
        // A track that is still playing keeps its pause button, and play stays hidden.
        if (!m_btnPause.visible)
        {
          m_btnPlay.Show();
        }
        break;
    }

    RecastButtons();
  }

  /// <summary>
  /// Steps back one item in whichever content is active. At index 0 it only disables prev;
  /// otherwise it re-enables next, because one step back always leaves a following item, moves
  /// back, and disables prev if it has now reached 0. For the player the index is decremented here,
  /// and SwitchTrack then restarts playback if a track was playing and moves the label highlight.
  /// </summary>
  private void OnLeftClick(MouseResponder m)
  {
    // The player object's active flag, not m_currentState, decides which branch runs; the image
    // branch does not change that flag, so only one branch acts per click.
    if (!m_musicPlayer.gameObject.activeSelf)
    {
      if (m_currentViewer.imageIndex == 0)
      {
        m_btnPrev.Disable();
      }
      if (m_currentViewer.imageIndex > 0)
      {
        m_btnNext.Enable();
        m_currentViewer.OnLeftClick();
        if (m_currentViewer.imageIndex == 0)
        {
          m_btnPrev.Disable();
        }
      }
    }

    if (m_musicPlayer.gameObject.activeSelf)
    {
      if (m_musicPlayer.index == 0)
      {
        m_btnPrev.Disable();
      }
      if (m_musicPlayer.index > 0)
      {
        m_btnNext.Enable();
        m_musicPlayer.index--;
        m_musicPlayer.SwitchTrack();
        if (m_musicPlayer.index == 0)
        {
          m_btnPrev.Disable();
        }
      }
    }
  }

  /// <summary>
  /// Mirrors OnLeftClick against the last position, imagesLength - 1 or tracksLength - 1. Example
  /// with 5 images at index 3: prev is enabled, the viewer moves to 4, and since 4 == 5 - 1, next
  /// is disabled.
  /// </summary>
  private void OnRightClick(MouseResponder m)
  {
    if (!m_musicPlayer.gameObject.activeSelf)
    {
      if (m_currentViewer.imageIndex == m_currentViewer.imagesLength - 1)
      {
        m_btnNext.Disable();
      }
      if (m_currentViewer.imageIndex < m_currentViewer.imagesLength - 1)
      {
        m_btnPrev.Enable();
        m_currentViewer.OnRightClick();
        if (m_currentViewer.imageIndex == m_currentViewer.imagesLength - 1)
        {
          m_btnNext.Disable();
        }
      }
    }

    if (m_musicPlayer.gameObject.activeSelf)
    {
      if (m_musicPlayer.index == m_musicPlayer.tracksLength - 1)
      {
        m_btnNext.Disable();
      }
      if (m_musicPlayer.index < m_musicPlayer.tracksLength - 1)
      {
        m_btnPrev.Enable();
        m_musicPlayer.index++;
        m_musicPlayer.SwitchTrack();
        if (m_musicPlayer.index == m_musicPlayer.tracksLength - 1)
        {
          m_btnNext.Disable();
        }
      }  
    }
  }

  /// <summary>
  /// Sets both arrows from the current viewer first, then, when the player is active, overwrites
  /// them from the track index, so in Music mode the player's position wins. With a single item,
  /// index 0 is both first and last, so both arrows end up disabled.
  /// </summary>
  private void RecastButtons()
  {
    // enable arrows listen
    if (m_currentViewer.imageIndex == m_currentViewer.imagesLength - 1)
    {
      m_btnNext.Disable();
    }
    else
    {
      m_btnNext.Enable();
    }
    if (m_currentViewer.imageIndex == 0)
    {
      m_btnPrev.Disable();
    }
    else
    {
      m_btnPrev.Enable();
    }

    if (m_musicPlayer.gameObject.activeSelf)
    {
      if (m_musicPlayer.index == m_musicPlayer.tracksLength - 1)
      {
        m_btnNext.Disable();
      }
      else
      {
        m_btnNext.Enable();
      }
      if (m_musicPlayer.index == 0)
      {
        m_btnPrev.Disable();
      }
      else
      {
        m_btnPrev.Enable();
      }
    }
  }

  /// <summary>
  /// Copies the file behind the concept image on screen into the user's Pictures folder,
  /// overwriting a file of the same name, then shows the wrapped destination path for 8 seconds.
  /// The source is found by the texture's name plus .jpg under the game's data folder, so that name
  /// has to match a file there. Any exception, such as a missing source file, is logged and no
  /// dialog appears.
  /// </summary>
  private void OnSaveClick(MouseResponder m)
  {
    try
    {
      Texture2D texture = m_imageConceptViewer.CurrentImage.texture as Texture2D;
      string dataPath = string.Empty;
      
      dataPath += Application.dataPath + "/extra_data/concept_art/";
      
      string src_path = dataPath + texture.name + ".jpg";
      
      string separator = "\\";
      // The backslash is joined by hand; CropPath below splits on that same character.
      string save_path = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) + separator + texture.name + ".jpg";
      
      File.Copy(src_path, save_path, true);
      
      // Wrapped at 35 characters per line for the dialog text.
      save_path = CropPath(save_path, 35);
      
      MessageDialog.DoShow("message_dialog", Localization.GetString("SAVED_TO", "common") + "\n" + save_path, null, 8.0f);
    }
    catch (Exception ex)
    {
      LOG.Log(ex.ToString());
    }

  }
  
  /// <summary>
  /// Breaks a long path into lines at backslashes by cutting after the last separator before index
  /// cropStep and recursing on the rest. Example with cropStep 10 and C:\Users\abc\pic.jpg (20
  /// characters): the separator at 8 is the last one before 10, giving C:\Users\ then abc\pic.jpg,
  /// which at 11 characters is cut again after abc\, leaving pic.jpg alone.
  /// </summary>
  private string CropPath(string path, int cropStep)
  {
    string separator = "/";
    separator = "\\";
    if (path.Length > cropStep)
    {
      int i = path.IndexOf(separator);
      // No separator means no place to break, so the piece stays whole whatever its length; this
      // also ends the recursion.
      if (i == -1)
      {
        return path;
      }
      // Advances i to the last separator still before cropStep; if the first separator already
      // lies at or past cropStep, the loop does not run and the cut happens there.
      while (i < cropStep)
      {
        int j = path.IndexOf(separator, i + 1);
        if (j == -1)
        {
          break;
        }
        if (j < cropStep)
        {
          i = j;
        }
        else 
        {
          break;
        }
      }
      path = path.Substring(0, i + 1) + "\n" + CropPath(path.Substring(i + 1), cropStep);
    }
    return path;
  }
  
  /// <summary>
  /// Installs the screensaver file from the game's data folder as the user's screensaver and
  /// records the current screensaver image's name, with .ogv appended, under current_scr in
  /// app.config in the profile save folder, then confirms with a dialog.
  /// </summary>
  private void OnSetClick(MouseResponder m)
  {
    String name = m_imageScreensaversViewer.CurrentImage.texture.name;
    string dataPath = string.Empty;
    
    dataPath += Application.dataPath + "/extra_data/screensaver/";
    
    SetScreenSaver(dataPath + "Namariel_Legends.scr");
    
    StringTable table = new StringTable();
    table.SetString("current_scr", name + ".ogv");
    table.Save(Path.Combine(Profiles.GetSavePath(), "app.config"), true, Encoding.ASCII);

    MessageDialog.DoShow("message_dialog", Localization.GetString("SCREENSAVER_SET", "common"), null);
  }

  /// <summary>
  /// Writes the per-user desktop values that name the screensaver executable and switch the
  /// screensaver on; Registry.SetValue creates the key if it is absent.
  /// </summary>
  private void SetScreenSaver(string filename)
  {
    Registry.SetValue(@"HKEY_CURRENT_USER\Control Panel\Desktop", "SCRNSAVE.EXE", filename);
    Registry.SetValue(@"HKEY_CURRENT_USER\Control Panel\Desktop", "ScreenSaveActive", "1");
  }

  /// <summary>
  /// Resolves the .bmp file named after the displayed wallpaper texture under the data folder and
  /// picks the success or failure message from SetWallpaper's result.
  /// </summary>
  private void OnSetWallpaperClick(MouseResponder m)
  {
    Texture2D texture = m_imageWallpaperstViewer.CurrentImage.texture as Texture2D;
    string dataPath = string.Empty;

    dataPath += Application.dataPath + "/extra_data/wallpapers/";

    if (SetWallpaper(dataPath + texture.name + ".bmp"))
    {
      Debug.Log(Application.dataPath + "/extra_data/wallpapers/" + texture.name + ".bmp");

      MessageDialog.DoShow("message_dialog", Localization.GetString("WALLPAPER_SET", "common"), null);
    }
    else
    {
      MessageDialog.DoShow("message_dialog", Localization.GetString("WALLPAPER_NOT_SET", "common"), null);
    }
  }

  /// <summary>
  /// Sets wallpaper for desktop
  /// </summary>
  private bool SetWallpaper(string filename)
  {
    //set wallpaper
    Registry.SetValue(@"HKEY_CURRENT_USER\Control Panel\Desktop", "WallpaperStyle", "2", RegistryValueKind.String);
    // Both style values are written before the system call so they are already stored when the new
    // wallpaper is applied.
    Registry.SetValue(@"HKEY_CURRENT_USER\Control Panel\Desktop", "TileWallpaper", "0", RegistryValueKind.String);
    // SPIF_UPDATEINIFILE stores the wallpaper in the user profile so it persists. A zero return
    // value means the wallpaper was not set.
    return SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, filename, SPIF_UPDATEINIFILE) != 0;
  }

}
