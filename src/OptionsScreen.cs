/*
 * Edits audio volumes, fullscreen, cursor style and difficulty for the current profile. Start
 * snapshots the profile's values into m_optionValues, then hooks the controls so that volume,
 * fullscreen and cursor changes take effect immediately in the profile and the running game.
 * Difficulty is held in three mutually exclusive checkboxes and is written to the profile only by
 * OK, which also saves it. Cancel or Escape copies the snapshot back into the profile and applies
 * it, undoing the live changes. Each frame DoUpdate keeps the fullscreen checkbox in step with the
 * actual window mode, and the language button loads the language_options screen.
 */
using UnityEngine;

public class OptionsScreen : Screen
{    
    /// <summary>
    /// Its ignoreMouse flag marks the screen as closing; once Close has set it, later Close calls
    /// return at once.
    /// </summary>
    [SerializeField] ColorPlane m_fade;
    [SerializeField] Button m_buttonOK;    
    [SerializeField] Button m_buttonCancel;	
    [SerializeField] ScrollBar m_sliderMusicVolume;
    [SerializeField] ScrollBar m_sliderSoundVolume;
    [SerializeField] ScrollBar m_sliderAmbientVolume;
    [SerializeField] ScrollBar m_sliderVoiceVolume;
    [SerializeField] CheckBox m_fullScreenCheckBox;
    [SerializeField] CheckBox m_customCursorCheckBox;


    /// <summary>
    /// Values as they stood when the screen opened, for Cancel to restore. Difficulty has no field
    /// here because it is not written until OK.
    /// </summary>
    struct OptionValues
    {
        public float music;
        public float sound;
        public float interNoise;
        public float voice;
        public bool fullScreen;
        public bool customCursor;
    }


    [SerializeField] CheckBox m_checkBoxRegular;
    [SerializeField] CheckBox m_checkBoxCasual;
    [SerializeField] CheckBox m_checkBoxExpert;

    [SerializeField] TextButton m_buttonLanguage;

    /// <summary>
    /// Window mode seen on the previous frame, so DoUpdate acts only when the mode actually
    /// changes.
    /// </summary>
    bool m_prevFullscreenState;
    /// <summary>
    /// Difficulty index from GetResult: 0 regular, 1 casual, 2 expert, -1 if no box is ticked.
    /// </summary>
    int m_result = 0;
    OptionValues m_optionValues = new OptionValues();
    /// <summary>
    /// Preview sound shared by all four sliders and replayed at the new level on each change.
    /// </summary>
    AudioItem m_sliderSound = null;

    
    public override void Awake ()
    {
        base.Awake();                
        m_buttonOK.onMouseClick += OnBtnOk;
        m_buttonCancel.onMouseClick += OnBtnCancel;        
    }
    
    public override void Start ()
    {   	
        base.Start();	
        
 		// The profile is first synced to the real window mode, because the stored flag can differ
 		// from it.
 		Profiles.current.options.fullScreen = UnityEngine.Screen.fullScreen;
        m_prevFullscreenState = UnityEngine.Screen.fullScreen;
        
        m_sliderMusicVolume.Value = Profiles.current.options.musicVolume; 
        m_sliderSoundVolume.Value = Profiles.current.options.soundVolume;
        m_sliderAmbientVolume.Value = Profiles.current.options.interNoiseVolume;
        m_sliderVoiceVolume.Value = Profiles.current.options.voiceVolume;
        m_fullScreenCheckBox.Value = Profiles.current.options.fullScreen;
        m_optionValues.fullScreen = m_fullScreenCheckBox.Value;
        m_customCursorCheckBox.Value = Profiles.current.options.customCursor;
        
        m_optionValues.music = m_sliderMusicVolume.Value;
        m_optionValues.sound = m_sliderSoundVolume.Value;
        m_optionValues.interNoise = m_sliderAmbientVolume.Value;
        m_optionValues.voice = m_sliderVoiceVolume.Value;
        m_optionValues.fullScreen = m_fullScreenCheckBox.Value;
        m_optionValues.customCursor = m_customCursorCheckBox.Value;

        m_sliderSound = AudioItem.Create("sounds/common/options_slider", gameObject, () => 1f);

        m_buttonLanguage.onMouseClick += OnLanguageButton;

        // Each volume slider writes the profile and the audio system together so the change is
        // heard at once, then replays the preview at that level; dragging to 0.25 puts 0.25 in the
        // profile, the audio system and the preview.
        m_sliderMusicVolume.onChange += (sender) => 
        { 
            Profiles.current.options.musicVolume = sender.Value;
            AudioSystem.MusicVolume = sender.Value;
            m_sliderSound.volume = sender.Value;
            m_sliderSound.Continue();
        };

        m_sliderSoundVolume.onChange += (sender) => 
        { 
            Profiles.current.options.soundVolume = sender.Value;
            AudioSystem.SoundVolume = sender.Value;
            m_sliderSound.volume = sender.Value;
            m_sliderSound.Continue();
        };
        
        m_sliderAmbientVolume.onChange += (sender) => 
        {
            Profiles.current.options.interNoiseVolume = sender.Value;
            AudioSystem.InternoiseVolume = sender.Value;
            m_sliderSound.volume = sender.Value;
            m_sliderSound.Continue();
        };

		m_sliderVoiceVolume.onChange += (sender) => 
        {
            Profiles.current.options.voiceVolume = sender.Value;
            AudioSystem.VoiceVolume = sender.Value;
            m_sliderSound.volume = sender.Value;
            m_sliderSound.Continue();
        };

        // Switches the window mode right away; the profile field is updated by DoUpdate once
        // UnityEngine.Screen.fullScreen reports the new mode.
        m_fullScreenCheckBox.onChange += (sender) =>
        {
     	  	App.SetFullscreen(sender.Value);
        };

        m_customCursorCheckBox.onChange += (sender) =>
        {
            Profiles.current.options.customCursor = sender.Value;
            // A ticked box means the custom cursor, so the system cursor is used only while the
            // box is unticked.
            App.useSystemCursor = !sender.Value;
        };

        // A stored difficulty outside 0 to 2 falls back to Regular.
        if (Profiles.current.options.gameType == 0) { m_checkBoxRegular.Value = true; }
        else if (Profiles.current.options.gameType == 1) { m_checkBoxCasual.Value = true; }
        else if (Profiles.current.options.gameType == 2) { m_checkBoxExpert.Value = true; }
        else { m_checkBoxRegular.Value = true; }

        // The clicked box is forced on and the other two are cleared, so exactly one stays ticked;
        // m_result is refreshed, but nothing reaches the profile until OK.
        m_checkBoxRegular.onChange += a =>
        {
            m_checkBoxRegular.Value = true;
            m_checkBoxCasual.Value = false == m_checkBoxRegular.Value;
            m_checkBoxExpert.Value = false == m_checkBoxRegular.Value;
            m_result = GetResult();
        };
        m_checkBoxCasual.onChange += a =>
        {
            m_checkBoxCasual.Value = true;
            m_checkBoxRegular.Value = false == m_checkBoxCasual.Value;
            m_checkBoxExpert.Value = false == m_checkBoxCasual.Value;
            m_result = GetResult();
        };
        m_checkBoxExpert.onChange += a =>
        {
            m_checkBoxExpert.Value = true;
            m_checkBoxRegular.Value = false == m_checkBoxExpert.Value;
            m_checkBoxCasual.Value = false == m_checkBoxExpert.Value;
            m_result = GetResult();
        };
    }
    
    public override void DoUpdate(float timeDelta) 
    {
        base.DoUpdate (timeDelta);

        if (Input.GetKeyUp(KeyCode.Escape))
        {
         	OnBtnCancel(null);
        }
        
        // Polled every frame, so a mode change made outside this screen also updates the checkbox
        // and the profile.
        bool fs = UnityEngine.Screen.fullScreen;
        if (m_prevFullscreenState != fs)
        {
         	Profiles.current.options.fullScreen = fs;
            m_fullScreenCheckBox.Value = fs;
        }
        m_prevFullscreenState = fs;
    }

    void PLaySliderSound (ref float p)
    {
    }


    /// <summary>
    /// Loops without end: after a delay from Randomizer.Int(3, 5) the sequence is shown and played,
    /// and on finish it is hidden and the next round is scheduled.
    /// </summary>
    void PlayRandom(CompositionSequence anim)
    {
        AddTimer(Randomizer.Int(3, 5), t =>
        {
            anim.ShowAndPlay();
            anim.onFinish = (a) =>
            {
                anim.Hide();
                PlayRandom(anim);
            };
        });
    }

    /// <summary>
    /// Same loop, but it returns the timer for the round it schedules so a caller can keep it and
    /// destroy it later.
    /// </summary>
    Timer PlayRandom(CompositionSequence anim, Timer animTimer)
    {
        animTimer = AddTimer(Randomizer.Int(3, 5), t =>
        {
            anim.ShowAndPlay();
            anim.onFinish = (a) =>
            {
                anim.Hide();
                animTimer = PlayRandom(anim, animTimer);
            };
        });
        return animTimer;
    }

    /// <summary>
    /// A true check starts the loop; false stops and hides the sequence and destroys the stored
    /// timer, nulling the reference so it is not destroyed a second time.
    /// </summary>
    void ValidateAnimation(bool check,CompositionSequence anim, ref Timer animTimer)
    {
        if (check == true)
        {
            animTimer = PlayRandom(anim, animTimer);
        }
        else
        {
            anim.StopAndHide();
            if (animTimer != null)
            {
                Destroy(animTimer);
                animTimer = null;
            }
        }
    }

    void Close(MouseResponder close)
    {
        if (m_fade.ignoreMouse)
        {
            return;
        }
        
        if(m_screenStack != null)
        {
            m_screenStack.Pop(this);
        }
        
        // The flag is set before the controls are disabled, and the disabled controls cannot start
        // another close while the screen leaves.
        m_fade.ignoreMouse = true;
        m_buttonOK.Disable();
        m_buttonCancel.Disable();
		m_sliderMusicVolume.Disable();
        m_sliderSoundVolume.Disable();
        m_sliderAmbientVolume.Disable();
        m_sliderVoiceVolume.Disable();
        m_fullScreenCheckBox.Disable();
        m_customCursorCheckBox.Disable();
    }
    
    void OnBtnOk(MouseResponder responder)
    {      
        // Recomputed from the checkboxes so the saved difficulty matches what is ticked.
        m_result = GetResult();
        Profiles.current.options.gameType = m_result;
        Profiles.current.Save();
        Close(null);
    }
    
    void OnBtnCancel(MouseResponder responder)
    {
        // Restores the snapshot from Start; difficulty needs no restoring because it was never
        // written.
        Profiles.current.options.musicVolume = m_optionValues.music;
        Profiles.current.options.soundVolume = m_optionValues.sound;
        Profiles.current.options.interNoiseVolume = m_optionValues.interNoise;
        Profiles.current.options.voiceVolume = m_optionValues.voice;
        Profiles.current.options.fullScreen = m_optionValues.fullScreen;
        Profiles.current.options.customCursor = m_optionValues.customCursor;
        Profiles.current.Apply();
        Close(null);
    }
        
    int GetResult()
    {
       // Checked in order, so if several boxes were ticked the first one wins; -1 comes back only
       // when none is.
       if(m_checkBoxRegular.Value == true)
        {
         return 0;
        }
        if(m_checkBoxCasual.Value == true)
        {
          return 1;
        }
        if(m_checkBoxExpert.Value == true)
        {
          return 2;
        }
        return -1;
    }

    void OnLanguageButton(MouseResponder button)
    {
        App.LoadScreen("language_options");
    }
}
