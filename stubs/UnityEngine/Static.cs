// Stand-in for the Unity engine's static services: resources, application, screen, input, time
// and the log.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

        /// <summary>The asset at that path under Data/Resources, without its extension; null when there is none.</summary>
        public static Object Load(string path)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
            {
                Object asset = LoadFile(file);
                if (asset != null) return asset;
            }
            return null;
        }

        public static Object[] LoadAll(string path)
        {
            List<Object> list = new List<Object>();
            string dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
            {
                string[] files = Directory.GetFiles(dir);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string file in files)
                {
                    Object asset = LoadFile(file);
                    if (asset != null) list.Add(asset);
                }
            }
            return list.ToArray();
        }

        static Object LoadFile(string file)
        {
            Object asset;
            if (s_cache.TryGetValue(file, out asset)) return asset;
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".wav": asset = AudioClip.FromWav(file); break;
                case ".ttf": case ".otf": asset = new Font(); break;
                case ".txt": case ".tsv": case ".ini": asset = new TextAsset { text = File.ReadAllText(file) }; break;
                // Images load as empty Texture2D objects here, with no pixels, unlike Unity, which
                // reads the image.
                case ".png": case ".jpg": case ".webp": asset = new Texture2D(); break;
                default: return null;
            }
            asset.name = Path.GetFileNameWithoutExtension(file);
            s_cache[file] = asset;
            return asset;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Stands in for the scene files: the host sets what makes the level or screen of a name.
        /// </summary>
        public static Action<string> sceneLoader;

        public static string dataPath { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"); } }
        public static bool isEditor;

        public static string persistentDataPath
        {
            get { return Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".config/unity3d/vexillum"); }
        }

        /// <summary>The objects of the current level go (but those kept on load), then the named one is made.</summary>
        public static void LoadLevel(string name)
        {
            foreach (GameObject root in PlayerLoop.Roots())
                if (!root.m_keepOnLoad) Object.Destroy(root);
            LoadLevelAdditive(name);
        }

        public static void LoadLevelAdditive(string name)
        {
            if (sceneLoader != null) sceneLoader(name);
        }
    }

    public static class Screen
    {
        public static bool fullScreen;
        public static bool showCursor = true;
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }

    public static class Input
    {
        internal static HashSet<KeyCode> s_keysUp = new HashSet<KeyCode>();
        internal static bool s_button, s_buttonDown, s_buttonUp;

        public static Vector3 mousePosition;

        public static bool GetKeyUp(KeyCode key) { return s_keysUp.Contains(key); }
        /// <summary>
        /// Only button 0 is tracked in this stub, so other buttons always give false, unlike Unity,
        /// which reports the right and middle buttons too.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_button; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_buttonDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_buttonUp; }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }
}
