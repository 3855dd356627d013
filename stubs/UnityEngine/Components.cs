// Stand-in for the Unity engine's components and assets: colliders, renderers, text meshes,
// textures, fonts and audio. Nothing is drawn or heard; the state is kept for the host to show.
using System;
using System.IO;

namespace UnityEngine
{
    public class Collider : Component
    {
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;

        /// <summary>
        /// Bounds here ignore the transform's rotation and scale, unlike Unity, where the box is
        /// scaled and turned with its object.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.position + center, size); } }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool castShadows;
        public bool receiveShadows;
        Material m_material = new Material();
        [NonSerialized] bool m_instanced;

        public Material sharedMaterial { get { return m_material; } set { m_material = value; m_instanced = false; } }

        /// <summary>As in Unity: the first read makes this renderer's own copy of the material.</summary>
        public Material material
        {
            get
            {
                if (!m_instanced)
                {
                    m_material = new Material(m_material);
                    m_instanced = true;
                }
                return m_material;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Font : Object
    {
        public Material material = new Material();
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum TextAlignment { Left, Center, Right }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Font font;
        public TextAnchor anchor;
        public TextAlignment alignment;
        public float characterSize = 1;
        public float lineSpacing = 1;
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Any name gives a new shader in this stub, unlike Unity, which returns null for a
            // shader it cannot find.
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    public class Camera : Behaviour { }

    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioClip : Object
    {
        public float length;

        /// <summary>Reads the length from a WAV file's header: the data chunk's size over the byte rate.</summary>
        internal static AudioClip FromWav(string path)
        {
            AudioClip clip = new AudioClip();
            clip.name = Path.GetFileNameWithoutExtension(path);
            using (BinaryReader r = new BinaryReader(File.OpenRead(path)))
            {
                r.BaseStream.Position = 12;
                int byteRate = 0;
                while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
                {
                    string id = new string(r.ReadChars(4));
                    int size = r.ReadInt32();
                    long next = r.BaseStream.Position + size;
                    if (id == "fmt ")
                    {
                        r.ReadBytes(8);
                        byteRate = r.ReadInt32();
                    }
                    else if (id == "data" && byteRate > 0)
                    {
                        clip.length = (float)size / byteRate;
                        break;
                    }
                    r.BaseStream.Position = next;
                }
            }
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float time;
        [NonSerialized] bool m_playing;

        public bool isPlaying { get { return m_playing; } }

        public void Play()
        {
            time = 0;
            m_playing = clip != null;
        }

        public void Stop() { m_playing = false; }

        void Update()
        {
            if (!m_playing) return;
            time += Time.deltaTime;
            if (time >= clip.length)
            {
                time = clip.length;
                m_playing = false;
            }
        }
    }
}
