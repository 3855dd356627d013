/*
 * Runs a reduced options screen with the four audio volumes and difficulty only. Start snapshots
 * the volumes into m_optionValues, then hooks each slider so that moving it changes the profile
 * and the audio system at once and replays a preview sound at the new level. Difficulty uses three
 * mutually exclusive checkboxes and reaches the profile only when OK saves it. Cancel or Escape
 * writes the snapshot back and applies the profile, and both paths end in Close.
 */
using UnityEngine;

public class OptionsScreenIos : Screen
{    
    /// <summary>
    /// Close uses its ignoreMouse flag as the closing marker and returns early once it is set.
    /// </summary>
    [SerializeField] ColorPlane m_fade;
    [SerializeField] Button m_buttonOK;    
    [SerializeField] Button m_buttonCancel;	
    [SerializeField] ScrollBar m_sliderMusicVolume;
    [SerializeField] ScrollBar m_sliderSoundVolume;
    [SerializeField] ScrollBar m_sliderAmbientVolume;
    [SerializeField] ScrollBar m_sliderVoiceVolume;


    /// <summary>
    /// Volumes captured in Start for Cancel to restore; difficulty is absent because only OK writes
    /// it.
    /// </summary>
    struct OptionValuesIos
    {
        public float music;
        public float sound;
        public float interNoise;
        public float voice;
    }


    [SerializeField] CheckBox m_checkBoxRegular;
    [SerializeField] CheckBox m_checkBoxCasual;
    [SerializeField] CheckBox m_checkBoxExpert;
    
    /// <summary>
    /// 0 regular, 1 casual, 2 expert, or -1 when no box is ticked, as returned by GetResult.
    /// </summary>
    int m_result = 0;
    OptionValuesIos m_optionValues = new OptionValuesIos();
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
        
        m_sliderMusicVolume.Value = Profiles.current.options.musicVolume; 
        m_sliderSoundVolume.Value = Profiles.current.options.soundVolume;
        m_sliderAmbientVolume.Value = Profiles.current.options.interNoiseVolume;
        m_sliderVoiceVolume.Value = Profiles.current.options.voiceVolume;
        
        m_optionValues.music = m_sliderMusicVolume.Value;
        m_optionValues.sound = m_sliderSoundVolume.Value;
        m_optionValues.interNoise = m_sliderAmbientVolume.Value;
        m_optionValues.voice = m_sliderVoiceVolume.Value;
        
        // One preview sound serves all four sliders, and each handler sets its volume before
        // replaying it.
        m_sliderSound = AudioItem.Create("sounds/common/options_slider", gameObject, () => 1f);
        
        // Writes the profile and the audio system in one step, so moving the slider to 0.6 is
        // heard at 0.6 immediately and Cancel has to put the snapshot back.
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
        
        // A stored difficulty outside 0 to 2 ticks Regular.
        if (Profiles.current.options.gameType == 0) { m_checkBoxRegular.Value = true; }
        else if (Profiles.current.options.gameType == 1) { m_checkBoxCasual.Value = true; }
        else if (Profiles.current.options.gameType == 2) { m_checkBoxExpert.Value = true; }
        else { m_checkBoxRegular.Value = true; }

        // Forces the clicked box on and clears the other two, so a second click on a ticked box
        // cannot leave the group empty.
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

        // Escape is handled as Cancel.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnBtnCancel(null);
        }
    }

    void PLaySliderSound (ref float p)
    {
    }


    /// <summary>
    /// Repeats without end: wait a delay from Randomizer.Int(3, 5), show and play, then hide on
    /// finish and schedule again.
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
    /// Returns the timer of the round it schedules so ValidateAnimation can store it and destroy it
    /// later.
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
    /// Starts the loop when check is true, otherwise stops and hides the sequence and destroys its
    /// timer, nulling the reference afterwards.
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
        
        // Marks the screen as closing and disables the buttons and sliders so no handler runs
        // while it leaves.
        m_fade.ignoreMouse = true;
        m_buttonOK.Disable();
        m_buttonCancel.Disable();
        m_sliderMusicVolume.Disable();
        m_sliderSoundVolume.Disable();
        m_sliderAmbientVolume.Disable();
        m_sliderVoiceVolume.Disable();
    }
    
    void OnBtnOk(MouseResponder responder)
    {      
        // Taken again from the checkboxes so the saved value matches what is shown.
        m_result = GetResult();
        Profiles.current.options.gameType = m_result;
        Profiles.current.Save();
        Close(null);
    }
    
    void OnBtnCancel(MouseResponder responder)
    {
        // Copies the start-of-screen volumes back before Apply, undoing the slider changes.
        Profiles.current.options.musicVolume = m_optionValues.music;
        Profiles.current.options.soundVolume = m_optionValues.sound;
        Profiles.current.options.interNoiseVolume = m_optionValues.interNoise;
        Profiles.current.options.voiceVolume = m_optionValues.voice;
        Profiles.current.Apply();
        Close(null);
    }
        
    int GetResult()
    {
        // Tested in order; -1 is returned only when none of the three is ticked.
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
}
