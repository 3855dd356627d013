/*
 * Plays a list of music tracks with a progress bar and on-screen track labels. Start builds one
 * text label per asset found under Resources/music and highlights the label at index. PlayTrack
 * starts m_trackName[index] through AudioSystem and runs a repeating timer that grows a fill bar
 * under the current label in COUNT_FILLS steps over the track's length, moving to the next track,
 * wrapping to the first, near the end; StopTrack tears this down. Labels and m_trackName are
 * separate lists, so they need the same length for the highlight and the bar to line up.
 */
using System.Collections.Generic;

using UnityEngine;


public class MusicPlayer : vexillum.MonoBehaviourEx
{
  /// <summary>
  /// Width the fill bar reaches after COUNT_FILLS ticks.
  /// </summary>
  private const float SLIDER_DIF = 433f;

  [SerializeField]
  private List<string> m_trackName;

  [SerializeField]
  private Sprite m_slider;

  [SerializeField]
  private ColorPlane m_fill;

  [SerializeField]
  private Sprite m_scrollTrack;

  [SerializeField]
  private Sprite m_scrollTrackBall;

  /// <summary>
  /// Also sets the tick interval: a 240-second track with 120 fills ticks every 2 seconds, widening
  /// the bar by 433 / 120, about 3.6 units each time.
  /// </summary>
  public int COUNT_FILLS = 120;     // количество заполнений
  private AudioItem m_currentTrack;

  private bool m_isPlaying;

  private int m_index;
  public int index
  {
    get
    {
      return m_index;
    }
    set
    {
      m_index = value;
    }
  }

  public int tracksLength
  {
    get
    {
      return m_trackName.Count;
    }
  }


  private int m_counter;

  private Timer m_timer;

  #region player GUI
  private List<GameObject> m_tracksList = new List<GameObject>();

  #endregion

  void Start()
  {
    m_slider.Hide();
    m_fill.Hide();

    m_scrollTrack.Show();
    m_scrollTrackBall.Show();

    CreateTrackName();

    ChooseTrack();
  }

  /// <summary>
  /// Labels are stacked 120 units apart going down and numbered from 1, one for each object loaded
  /// from Resources/music.
  /// </summary>
  private void CreateTrackName()
  {
    // создание листа имен треков и листа оформлений имени трека

    int offset = 120;

    for (int i = 0; i < Resources.LoadAll("music").Length; i++)
    {
      int trackNumber = i + 1;
      GameObject trackLabel = new GameObject("track_name_" + trackNumber);
      trackLabel.transform.parent = this.transform;
      trackLabel.transform.localPosition = new Vector3(70, -i * offset, -1);
      trackLabel.transform.localEulerAngles = Vector3.zero;

      TextMesh textMesh = trackLabel.AddComponent<TextMesh>();
      textMesh.text = Localization.GetString("track_name", "common") + " " + trackNumber;
      textMesh.font = Resources.Load("gui/font/nrkis") as Font;
      textMesh.anchor = TextAnchor.MiddleLeft;
      textMesh.alignment = TextAlignment.Left;
      textMesh.characterSize = 20;
      textMesh.lineSpacing = 1;
      
      MeshRenderer renderer = trackLabel.GetComponent<MeshRenderer>();
      renderer.castShadows = true;
      renderer.receiveShadows = true;
      renderer.material = textMesh.font.material;
      renderer.material.color = Color.white;

      m_tracksList.Add(trackLabel);
    }
  }

  //------------------ Play ------------------
  public void PlayTrack()
  {
    if (AudioSystem.MusicVolume == 0f)
    {
      AudioSystem.MusicVolume = 0.5f;
    }

    m_currentTrack = AudioSystem.PlayMusic(m_trackName[m_index]);
    m_isPlaying = true;
    m_slider.Show();
    // The slider sits 75 units below the current track's label.
    m_slider.transform.position = new Vector3(m_tracksList[index].transform.position.x,
                                  m_tracksList[index].transform.position.y - 75,
                                  m_tracksList[index].transform.position.z);
    m_counter = 0;

    ColorPlane fillingLine = ColorPlane.Create("fill", m_fill.size);

    fillingLine.transform.parent = m_slider.transform;
    fillingLine.transform.localPosition = new Vector3(5, 9, -11);
    fillingLine.color = m_fill.color;
    fillingLine.Resize();
    // The fill line is a new object on every play and is captured by this repeating tick;
    // StopTrack finds it by its name fill under the slider and destroys it.
    m_timer = AddTimer(m_currentTrack.length / COUNT_FILLS, (a) =>
    {
      if (m_isPlaying && m_currentTrack != null)
      {
        float fillStep = SLIDER_DIF / COUNT_FILLS;
        float fillValue = fillStep * (++m_counter);
        fillingLine.width = fillValue;
        fillingLine.Resize();

        // Moves on once less than one tick's time remains; for a 240-second track with 120 fills,
        // that is the first tick with time at or past 238 seconds.
        if (m_currentTrack.length - (m_currentTrack.length / COUNT_FILLS) <= m_currentTrack.time)
        {
          PlayNextTrack();
        }
      }
    }, true);
  }

  /// <summary>
  /// Wraps from the last track to index 0; ChooseTrack moves the highlight before PlayTrack starts
  /// the new track.
  /// </summary>
  private void PlayNextTrack()
  {
    StopTrack();
    if (index == tracksLength - 1)
    {
      index = 0;
    }
    else
    {
      index++;
    }
    ChooseTrack();
    PlayTrack();
  }

  /// <summary>
  /// Called after the index was changed from outside: it restarts playback at the new index only if
  /// something was playing, and always moves the highlight.
  /// </summary>
  public void SwitchTrack()
  {
    if (m_isPlaying)
    {
      StopTrack();
      PlayTrack();
    }
    ChooseTrack();
  }

  //------------------ Stop ------------------
  public void StopTrack()
  {
    // Used by the pause button, by track changes and by OnDisable; it also hides the bar and
    // resets m_fill's width to 1.
    AudioSystem.StopMusic();
    m_currentTrack = null;
    m_isPlaying = false;

    // This detaches and removes the repeating tick so it stops driving the old fill line, and no
    // timer is left behind for each track played. The check in the tick guards against the null
    // track as well.
    m_timer.onFire = null;
    Destroy(m_timer);
    
    GameObject fillingLine = m_slider.GetChild("fill");
    if (fillingLine != null)
    {
      Destroy(fillingLine);
    }

    m_fill.Hide();
    m_slider.Hide();
    m_fill.width = 1;
  }
  
  /// <summary>
  /// Only the neighbours are reset to white, so moving one step at a time is enough. The one before
  /// the first track is the last, so the wrap from the last track to the first resets it too.
  /// </summary>
  private void ChooseTrack()
  {
    if (tracksLength > 1)
    {
      // Previous label with wrap-around: at index 0 with 4 tracks, (0 + 4 - 1) % 4 resets label 3.
      m_tracksList[(index + tracksLength - 1) % tracksLength].GetComponent<MeshRenderer>().material.color = Color.white;
    }
    if (index < tracksLength - 1)
    {
      m_tracksList[index + 1].GetComponent<MeshRenderer>().material.color = Color.white;
    }
    m_tracksList[index].GetComponent<MeshRenderer>().material.color = new Color32(254, 120, 0, 255);
  }

  /// <summary>
  /// Runs when the screen deactivates the player object on leaving Music mode, so leaving the mode
  /// stops playback.
  /// </summary>
  void OnDisable()
  {
    if (m_isPlaying)
    {
      StopTrack();
    }
  }
}
