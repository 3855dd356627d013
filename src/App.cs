using System;
using UnityEngine;
using vexillum;

/// <summary>
/// The application: loads the profile at start, holds the screen stack, loads screens and levels,
/// tracks mouse drags, and opens the pause screen while the window has no focus.
/// </summary>
public class App : MonoBehaviourEx
{
    public const bool COLLECTORS_EDITION = false;

    static App s_instance;

    ScreenStack m_screenStack = new ScreenStack();
    Action<Vector2> m_onMouseMove;
    Action<Vector2> m_onMouseUp;

    /// <summary>
    /// When set, the system cursor shows instead of the game's own.
    /// </summary>
    public static bool useSystemCursor
    {
        get { return UnityEngine.Screen.showCursor; }
        set { UnityEngine.Screen.showCursor = value; }
    }

    void Awake()
    {
        s_instance = this;
        DontDestroyOnLoad(this);
        Localization.Load();
        Profiles.Load();
        Profiles.current.Apply();
    }

    void Update()
    {
        if (m_onMouseUp != null)
        {
            if (Input.GetMouseButton(0))
            {
                m_onMouseMove(Input.mousePosition);
            }
            else
            {
                Action<Vector2> onUp = m_onMouseUp;
                m_onMouseMove = null;
                m_onMouseUp = null;
                onUp(Input.mousePosition);
            }
        }
        m_screenStack.DoUpdate(Time.deltaTime);
    }

    void OnApplicationFocus(bool focused)
    {
        if (!focused && PauseScreen.instance == null)
        {
            LoadScreen("pause");
        }
        else if (focused && PauseScreen.instance != null)
        {
            m_screenStack.Pop(PauseScreen.instance);
        }
    }

    /// <summary>
    /// Makes the screen of that name and pushes it on the screen stack.
    /// </summary>
    public static Screen LoadScreen(string name)
    {
        Application.LoadLevelAdditive(name);
        GameObject root = GameObject.Find(name);
        Screen screen = root != null ? root.GetComponent<Screen>() : null;
        if (screen != null)
        {
            s_instance.m_screenStack.Push(screen);
        }
        return screen;
    }

    /// <summary>
    /// Saves the profile; the current level goes and the named one is made.
    /// </summary>
    public static void LoadLevel(string name)
    {
        Profiles.current.Save();
        Application.LoadLevel(name);
    }

    public static void SetFullscreen(bool value)
    {
        UnityEngine.Screen.fullScreen = value;
    }

    /// <summary>
    /// While the mouse button is held, onMove gets the mouse position each frame; on release,
    /// onUp gets it once.
    /// </summary>
    public static void TrackMouse(Action<Vector2> onMove, Action<Vector2> onUp)
    {
        s_instance.m_onMouseMove = onMove;
        s_instance.m_onMouseUp = onUp;
    }
}
