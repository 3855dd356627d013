using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The host's part, as the Unity player does it: starts the game on a screen or level, runs
/// frames, feeds the typed input and prints what is shown.
/// </summary>
public static class Game
{
    public const float FRAME_TIME = 0.02f;
    const int DRAG_STEPS = 10;

    /// <summary>
    /// Starts afresh: the application object, then the screen or level of that name.
    /// </summary>
    public static void Start(string name)
    {
        foreach (GameObject root in PlayerLoop.Roots())
        {
            UnityEngine.Object.Destroy(root);
        }
        Application.sceneLoader = Scenes.Build;
        new GameObject("app").AddComponent<App>();
        if (Scenes.IsScreen(name))
        {
            App.LoadScreen(name);
        }
        else
        {
            Application.LoadLevel(name);
        }
        Frames(1);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            PlayerLoop.RunFrame(FRAME_TIME);
        }
    }

    /// <summary>
    /// Runs one command; returns what it prints.
    /// </summary>
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return string.Empty;
        }
        GameObject target = words.Length > 1 ? Find(words[1]) : null;
        switch (words[0])
        {
            case "show":
                return Show();
            case "click":
                if (target == null) return "no object " + words[1] + "\n";
                PlayerLoop.MouseDown(target.transform.position, target);
                Frames(1);
                PlayerLoop.MouseUp(target);
                Frames(1);
                return string.Empty;
            case "drag":
                if (target == null) return "no object " + words[1] + "\n";
                Vector3 to;
                if (words.Length > 3)
                {
                    to = new Vector3(Number(words[2]), Number(words[3]), 0);
                }
                else
                {
                    GameObject other = words.Length > 2 ? Find(words[2]) : null;
                    if (other == null) return "no object " + (words.Length > 2 ? words[2] : string.Empty) + "\n";
                    to = other.transform.position;
                }
                Drag(target, to);
                return string.Empty;
            case "key":
                PlayerLoop.KeyUp((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                Frames(1);
                return string.Empty;
            case "wait":
                Frames((int)Math.Round(Number(words[1]) / FRAME_TIME));
                return string.Empty;
            case "focus":
                PlayerLoop.Focus(words[1] == "on");
                Frames(1);
                return string.Empty;
            case "fullscreen":
                UnityEngine.Screen.fullScreen = words[1] == "on";
                Frames(1);
                return string.Empty;
            case "load":
                App.LoadLevel(words[1]);
                Frames(1);
                return string.Empty;
        }
        return "unknown command: " + line + "\n";
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Presses on the object, moves the mouse to the point over some frames, and releases it there.
    /// </summary>
    static void Drag(GameObject target, Vector3 to)
    {
        Vector3 from = target.transform.position;
        PlayerLoop.MouseDown(from, target);
        Frames(1);
        for (int i = 1; i <= DRAG_STEPS; i++)
        {
            PlayerLoop.MouseMove(Vector3.Lerp(from, to, (float)i / DRAG_STEPS));
            Frames(1);
        }
        PlayerLoop.MouseUp(null);
        Frames(1);
    }

    /// <summary>
    /// The active object of that name in the screen or level made last.
    /// </summary>
    public static GameObject Find(string name)
    {
        List<GameObject> roots = PlayerLoop.Roots();
        for (int i = roots.Count - 1; i >= 0; i--)
        {
            Queue<Transform> queue = new Queue<Transform>();
            queue.Enqueue(roots[i].transform);
            while (queue.Count > 0)
            {
                Transform t = queue.Dequeue();
                if (!t.gameObject.activeInHierarchy) continue;
                if (t.name == name) return t.gameObject;
                for (int c = 0; c < t.childCount; c++) queue.Enqueue(t.GetChild(c));
            }
        }
        return null;
    }

    /// <summary>
    /// One line per active object: its path and what it shows.
    /// </summary>
    public static string Show()
    {
        StringBuilder text = new StringBuilder();
        foreach (GameObject root in PlayerLoop.Roots())
        {
            Show(root.transform, root.name, text);
        }
        return text.ToString();
    }

    static void Show(Transform t, string path, StringBuilder text)
    {
        if (!t.gameObject.activeInHierarchy) return;
        text.Append(path).Append(Describe(t.gameObject)).Append(" pos=").Append(t.position).Append('\n');
        for (int i = 0; i < t.childCount; i++)
        {
            Show(t.GetChild(i), path + "/" + t.GetChild(i).name, text);
        }
    }

    static string Describe(GameObject go)
    {
        StringBuilder d = new StringBuilder();
        Func<float, string> f = v => v.ToString("0.##", CultureInfo.InvariantCulture);
        TextMesh mesh = go.GetComponent<TextMesh>();
        if (mesh != null)
        {
            d.Append(" text=\"").Append(mesh.text.Replace("\n", "\\n")).Append("\" color=").Append(mesh.renderer.sharedMaterial.color);
        }
        if (go.GetComponent<App>() != null)
        {
            d.Append(" music=").Append(f(AudioSystem.MusicVolume)).Append(" sound=").Append(f(AudioSystem.SoundVolume))
                .Append(" internoise=").Append(f(AudioSystem.InternoiseVolume)).Append(" voice=").Append(f(AudioSystem.VoiceVolume))
                .Append(" fullScreen=").Append(UnityEngine.Screen.fullScreen).Append(" systemCursor=").Append(App.useSystemCursor);
        }
        Screen screen = go.GetComponent<Screen>();
        if (screen != null) d.Append(" alpha=").Append(f(screen.alpha));
        MouseResponder responder = go.GetComponent<MouseResponder>();
        if (responder != null)
        {
            d.Append(responder.visible ? " visible" : " hidden");
            if (!responder.isEnabled) d.Append(" disabled");
            if (responder.ignoreMouse) d.Append(" ignoreMouse");
        }
        Sprite sprite = go.GetComponent<Sprite>();
        if (sprite != null)
        {
            d.Append(" opacity=").Append(f(sprite.opacity)).Append(" frame=").Append(sprite.frame);
            if (sprite.color != Color.white) d.Append(" color=").Append(sprite.color);
            if (sprite.texture != null) d.Append(" texture=").Append(sprite.texture.name);
        }
        ColorPlane plane = go.GetComponent<ColorPlane>();
        if (plane != null) d.Append(" width=").Append(f(plane.width));
        CheckBox box = go.GetComponent<CheckBox>();
        if (box != null) d.Append(box.Value ? " check=on" : " check=off");
        ScrollBar bar = go.GetComponent<ScrollBar>();
        if (bar != null) d.Append(" value=").Append(f(bar.Value));
        foreach (Component c in go.GetComponents(typeof(AudioSource)))
        {
            AudioSource source = (AudioSource)c;
            d.Append(" audio=").Append(source.clip != null ? source.clip.name : "none").Append(source.isPlaying ? " playing" : " stopped")
                .Append(" volume=").Append(f(source.volume)).Append(" time=").Append(f(source.time));
        }
        if (go.GetComponent<InventoryPanel>() != null && InventoryPanel.heldItem != null) d.Append(" held=").Append(InventoryPanel.heldItem);
        return d.ToString();
    }
}
