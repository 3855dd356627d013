/*
 * Lets the player pick one of seven interface languages through mutually exclusive checkboxes, and
 * writes each pick straight into the current profile and into a small ini string table. Start
 * remembers the profile's language in m_Language, ticks the matching box and hooks every checkbox
 * and button. OK saves the profile, writes the ini table to app.ini and tells the player the
 * change applies after a restart. Cancel or Escape puts the remembered language back into the
 * profile and applies it. Both paths end in Close, which pops the screen and disables its
 * controls.
 */
using UnityEngine;

public class LanguageOptionsScreen : Screen
{
    /// <summary>
    /// Its ignoreMouse flag doubles as the closing marker: Close sets it and returns early once it
    /// is set, so the closing steps run only once even if OK, Cancel and Escape all fire.
    /// </summary>
    [SerializeField] ColorPlane m_fade;
    [SerializeField] Button m_buttonOK;
    [SerializeField] Button m_buttonCancel;
    [SerializeField] CheckBox m_langEn;
    [SerializeField] CheckBox m_langDe;
    [SerializeField] CheckBox m_langEs;
    [SerializeField] CheckBox m_langFr;
    [SerializeField] CheckBox m_langIt;
    [SerializeField] CheckBox m_langNl;
    [SerializeField] CheckBox m_langPt;
    /// <summary>
    /// Language the profile had when the screen started; Cancel writes it back, which undoes any
    /// picks made here.
    /// </summary>
    ProfileOptions.LanguageList m_Language = ProfileOptions.LanguageList.En;

    /// <summary>
    /// In the editor the ini sits in a build output folder beside the project's data folder, with a
    /// _CE suffix for the collector's edition; in a built player it sits one level above the data
    /// folder.
    /// </summary>
    string appIniPath = Application.isEditor ?
            Application.dataPath + "/../build_compressed" + (App.COLLECTORS_EDITION ? "_CE/" : "/") + "app.ini" :
            Application.dataPath + "/../app.ini";
    /// <summary>
    /// Gets its only key, language, when a checkbox is picked; OK writes it to appIniPath, and
    /// Cancel never saves it.
    /// </summary>
    StringTable ini = new StringTable();

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
        // Captured before any handler is attached, so it holds the stored choice rather than
        // anything picked on this screen.
        m_Language = (ProfileOptions.LanguageList)Profiles.current.options.language;
        m_buttonOK.onMouseClick += OnBtnOk;
        m_buttonCancel.onMouseClick += OnBtnCancel;

        // A stored value that matches none of the seven languages falls back to ticking English,
        // while m_Language keeps the raw stored value.
        if (Profiles.current.options.language == (int)ProfileOptions.LanguageList.En) { m_langEn.Value = true; }
        else if (Profiles.current.options.language == (int)ProfileOptions.LanguageList.De) { m_langDe.Value = true; }
        else if (Profiles.current.options.language == (int)ProfileOptions.LanguageList.Es) { m_langEs.Value = true; }
        else if (Profiles.current.options.language == (int)ProfileOptions.LanguageList.Fr) { m_langFr.Value = true; }
        else if (Profiles.current.options.language == (int)ProfileOptions.LanguageList.It) { m_langIt.Value = true; }
        else if (Profiles.current.options.language == (int)ProfileOptions.LanguageList.Nl) { m_langNl.Value = true; }
        else if (Profiles.current.options.language == (int)ProfileOptions.LanguageList.Pt) { m_langPt.Value = true; }
        else { m_langEn.Value = true; }

        // Each handler forces its own box on and then sets the other six to false == true, which
        // is false; clicking an already ticked box therefore leaves it ticked. The pick reaches
        // the profile at once but is only saved by OK.
        m_langEn.onChange += a =>
        {
            m_langEn.Value = true;
            m_langDe.Value = false == m_langEn.Value;
            m_langEs.Value = false == m_langEn.Value;
            m_langFr.Value = false == m_langEn.Value;
            m_langIt.Value = false == m_langEn.Value;
            m_langNl.Value = false == m_langEn.Value;
            m_langPt.Value = false == m_langEn.Value;
            // The ini gets a two-letter code while the profile gets the enum as an int; every
            // handler pairs the two for the same language.
            ini["language"] = "EN";
            Profiles.current.options.language = (int)ProfileOptions.LanguageList.En;

        };
        m_langDe.onChange += a =>
        {
            m_langDe.Value = true;
            m_langEn.Value = false == m_langDe.Value;
            m_langEs.Value = false == m_langDe.Value;
            m_langFr.Value = false == m_langDe.Value;
            m_langIt.Value = false == m_langDe.Value;
            m_langNl.Value = false == m_langDe.Value;
            m_langPt.Value = false == m_langDe.Value;
            ini["language"] = "DE";
            Profiles.current.options.language = (int)ProfileOptions.LanguageList.De;

        };
        m_langEs.onChange += a =>
        {
            m_langEs.Value = true;
            m_langEn.Value = false == m_langEs.Value;
            m_langDe.Value = false == m_langEs.Value;
            m_langFr.Value = false == m_langEs.Value;
            m_langIt.Value = false == m_langEs.Value;
            m_langNl.Value = false == m_langEs.Value;
            m_langPt.Value = false == m_langEs.Value;
            ini["language"] = "ES";
            Profiles.current.options.language = (int)ProfileOptions.LanguageList.Es;

        };
        m_langFr.onChange += a =>
        {
            m_langFr.Value = true;
            m_langEn.Value = false == m_langFr.Value;
            m_langDe.Value = false == m_langFr.Value;
            m_langEs.Value = false == m_langFr.Value;
            m_langIt.Value = false == m_langFr.Value;
            m_langNl.Value = false == m_langFr.Value;
            m_langPt.Value = false == m_langFr.Value;
            ini["language"] = "FR";
            Profiles.current.options.language = (int)ProfileOptions.LanguageList.Fr;

        };
        m_langIt.onChange += a =>
        {
            m_langIt.Value = true;
            m_langEn.Value = false == m_langIt.Value;
            m_langDe.Value = false == m_langIt.Value;
            m_langEs.Value = false == m_langIt.Value;
            m_langFr.Value = false == m_langIt.Value;
            m_langNl.Value = false == m_langIt.Value;
            m_langPt.Value = false == m_langIt.Value;
            ini["language"] = "IT";
            Profiles.current.options.language = (int)ProfileOptions.LanguageList.It;

        };
        m_langNl.onChange += a =>
        {
            m_langNl.Value = true;
            m_langEn.Value = false == m_langNl.Value;
            m_langDe.Value = false == m_langNl.Value;
            m_langEs.Value = false == m_langNl.Value;
            m_langFr.Value = false == m_langNl.Value;
            m_langIt.Value = false == m_langNl.Value;
            m_langPt.Value = false == m_langNl.Value;
            ini["language"] = "NL";
            Profiles.current.options.language = (int)ProfileOptions.LanguageList.Nl;

        };
        m_langPt.onChange += a =>
        {
            m_langPt.Value = true;
            m_langEn.Value = false == m_langPt.Value;
            m_langDe.Value = false == m_langPt.Value;
            m_langEs.Value = false == m_langPt.Value;
            m_langFr.Value = false == m_langPt.Value;
            m_langIt.Value = false == m_langPt.Value;
            m_langNl.Value = false == m_langPt.Value;
            ini["language"] = "PT";
            Profiles.current.options.language = (int)ProfileOptions.LanguageList.Pt;

        };
    }

    /// <summary>
    /// Loops without end: after a delay drawn by Randomizer.Float between 2 and 4, the sprite is
    /// shown and played from start to end, and on finish it is hidden and the next round is
    /// scheduled by calling this method again.
    /// </summary>
    void PlayAnimationRandom(Sprite sprite)
    {
        float delay = Randomizer.Float(2f, 4f);
        AddTimer(delay, callback =>
        {
            sprite.Show();
            sprite.PlayAnimation(ChangeType.StartToEnd).onFinish = () =>
            {
                sprite.Hide();
                PlayAnimationRandom(sprite);

            };
        });
    }


    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        // Escape takes the same path as the Cancel button.
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            OnBtnCancel(null);
        }
    }

    /// <summary>
    /// Builds a localized label as a child of this screen at (x, y) with local z of -200. Setting
    /// the colour on the shared material changes it for every renderer that uses that material, not
    /// only this label.
    /// </summary>
    void CreateText(string idText, float x, float y)
    {
        TextMesh text = TextMeshExtensions.CreateTextMesh(Localization.GetString(idText), "himalaya", 10f, false, 0f, string.Empty); 

        text.name = "Text_" + idText;
        text.transform.parent = this.transform;
        text.transform.localPosition = new Vector3(x, y, -200);
        text.renderer.sharedMaterial.color = new Color(0.5f, 0.76f, 0.67f, 1.0f);
    }

    void Close(MouseResponder close)
    {
        if(m_fade.ignoreMouse)
        {
            return;
        }

        // Without a stack the screen is not popped, but the controls are still disabled.
        if(m_screenStack != null)
        {
            m_screenStack.Pop(this);
        }

        // Disabling every control keeps further clicks from reaching the handlers while the screen
        // leaves.
        m_fade.ignoreMouse = true;
        m_buttonOK.Disable();
        m_buttonCancel.Disable();
        m_langEn.Disable();
        m_langDe.Disable();
        m_langEs.Disable();
        m_langFr.Disable();
        m_langIt.Disable();
        m_langNl.Disable();
        m_langPt.Disable();
    }

    void OnBtnOk(MouseResponder responder)
    {
        // Profile and ini are both written here so they name the same language.
        Profiles.current.Save();
        ini.Save(appIniPath, true, null);
        MessageDialog.DoShow("message_dialog", "Language will be changed after restarting the game.");
        Close(null);
    }

    void OnBtnCancel(MouseResponder responder)
    {
        // Restores the language captured in Start; the ini table is not saved on this path, so
        // app.ini keeps its previous value.
        Profiles.current.options.language = (int)m_Language;
        Profiles.current.Apply();
        Close(null);
    }
}
