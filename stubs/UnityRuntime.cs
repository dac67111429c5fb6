// Stand-in for Unity's runtime services (UnityEngine, UnityEngine.SceneManagement): application and
// screen of a phone, touch input, PlayerPrefs, WWW, Resources, scenes, camera, 2D colliders, and pictures, particles, animation
// and audio as plain state (nothing is drawn or sounds).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer, Android
    }

    public static class Application
    {
        /// <summary>
        /// In this stub the platform is always Android, whatever device or editor runs the code;
        /// Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform
        {
            get
            {
                return RuntimePlatform.Android;
            }
        }

        public static string streamingAssetsPath { get; internal set; }

        public static string persistentDataPath { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; internal set; }

        public static int height { get; internal set; }
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        internal static Vector2 m_Position, m_SecondPosition;
        internal static bool m_PendingDown, m_PendingUp, m_SecondPressed;
        static bool m_Held, m_Down, m_Up, m_SecondHeld, m_SecondUp;

        public static bool multiTouchEnabled { get; set; }

        public static Vector3 mousePosition
        {
            get
            {
                return m_Position;
            }
        }

        public static int touchCount
        {
            get
            {
                return touches.Length;
            }
        }

        // The fingers down, the pointer first; a finger is still there in the frame it lifts. With
        // multiTouchEnabled off only the first one counts, as on a device.
        public static Touch[] touches
        {
            get
            {
                var fingers = new List<Touch>();
                if (m_Held || m_Up)
                {
                    fingers.Add(new Touch { position = m_Position });
                }
                if (m_SecondHeld || m_SecondUp)
                {
                    fingers.Add(new Touch { position = m_SecondPosition });
                }
                return fingers.Take(multiTouchEnabled ? 2 : 1).ToArray();
            }
        }

        /// <summary>
        /// Only button 0 is ever reported here, so buttons 1 and 2 always give false; Unity reports
        /// the right and middle buttons for them.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && m_Held;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && m_Down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && m_Up;
        }

        internal static void Reset()
        {
            m_Position = Vector2.zero;
            m_PendingDown = m_PendingUp = m_Held = m_Down = m_Up = false;
            m_SecondPressed = m_SecondHeld = m_SecondUp = false;
            multiTouchEnabled = false;
        }

        internal static void BeginFrame()
        {
            m_Down = m_PendingDown && !m_Held;
            m_Up = m_PendingUp && m_Held && !m_Down;
            if (m_Down)
            {
                m_Held = true;
            }
            if (m_Up)
            {
                m_Held = false;
            }
            m_SecondUp = m_SecondHeld && !m_SecondPressed;
            m_SecondHeld = m_SecondPressed;
            m_PendingDown = false;
            if (!m_Down)
            {
                m_PendingUp = false;
            }
        }
    }

    /// <summary>
    /// Unlike Unity's PlayerPrefs, values live in a dictionary that is only read from disk by Load
    /// and only written by Save, as key-tab-value lines in a text file under persistentDataPath.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> m_Values = new Dictionary<string, string>();

        static string FilePath
        {
            get
            {
                return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
            }
        }

        internal static void Load()
        {
            m_Values = File.Exists(FilePath)
                ? File.ReadAllLines(FilePath).Select(l => l.Split(new[] { '\t' }, 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                : new Dictionary<string, string>();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v;
            return m_Values.TryGetValue(key, out v) ? int.Parse(v) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            m_Values[key] = value.ToString();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, m_Values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public enum TextureWrapMode
    {
        Repeat, Clamp
    }

    public enum TextureFormat
    {
        ARGB32, RGBA32
    }

    public class Texture : Object
    {
        public int width, height;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = true)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// This stub copies no pixels, and Apply below uploads nothing; Unity reads from the active
        /// render target into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
        }

        public void Apply()
        {
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public void Release()
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect and pivot are ignored here; only the texture and its name carry over.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }

        public void SetFloat(string property, float value)
        {
        }
    }

    public static class Graphics
    {
        public static void SetRenderTarget(RenderTexture rt)
        {
            RenderTexture.active = rt;
        }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5.68f;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
            }
        }

        float UnitsPerPixel
        {
            get
            {
                return 2f * orthographicSize / Screen.height;
            }
        }

        /// <summary>
        /// Every camera is treated as orthographic and unrotated here, with the screen centre at
        /// the camera's x and y; Unity's conversion also takes projection and rotation into
        /// account.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }

        /// <summary>
        /// Nothing is drawn by this stub's Render; in Unity it renders the camera's view into its
        /// target.
        /// </summary>
        public void Render()
        {
        }
    }

    public class Renderer : Component
    {
        public Material material;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last played (the stand-in's own, as nothing is animated).</summary>
        public string playingState { get; private set; }

        public void Play(string stateName)
        {
            playingState = stateName;
        }
    }

    public class AudioClip : Object
    {
        public float length = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;

        /// <summary>
        /// This stub's Play and Stop produce no sound and track no playing state.
        /// </summary>
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public static class AudioListener
    {
        public static float volume { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal virtual Vector2 LocalSize
        {
            get
            {
                return Vector2.zero;
            }
        }

        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var size = new Vector3(Math.Abs(LocalSize.x * s.x), Math.Abs(LocalSize.y * s.y), 0);
                return new Bounds(transform.position, size);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 LocalSize
        {
            get
            {
                return size;
            }
        }
    }

    public static class Physics2D
    {
        public static Collider2D OverlapPoint(Vector2 point)
        {
            var order = EngineHost.DrawOrder();
            return Object.FindObjectsOfType<Collider2D>()
                .Where(c => c.enabled && c.bounds.Contains(point))
                .OrderBy(c => -c.transform.position.z).ThenBy(c => order[c.transform])
                .LastOrDefault();
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly string m_Path;
        readonly int m_Width, m_Height;
        readonly int m_Frame = Time.frameCount;

        public WWW(string url)
        {
            m_Path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (!File.Exists(m_Path))
            {
                error = "Couldn't open file " + m_Path;
                return;
            }
            var b = File.ReadAllBytes(m_Path);
            if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P')
            {
                m_Width = Big(b, 16);
                m_Height = Big(b, 20);
            }
        }

        static int Big(byte[] b, int i)
        {
            return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
        }

        public string error { get; private set; }

        // As a download, it is done from the next frame on.
        public bool isDone
        {
            get
            {
                return Time.frameCount > m_Frame;
            }
        }

        public override bool keepWaiting
        {
            get
            {
                return !isDone;
            }
        }

        public Texture2D texture
        {
            get
            {
                return error == null ? new Texture2D(m_Width, m_Height) { name = m_Path } : new Texture2D(8, 8) { name = "?" };
            }
        }

        public Texture2D textureNonReadable
        {
            get
            {
                return texture;
            }
        }

        public void Dispose()
        {
        }
    }

    public static class Resources
    {
        /// <summary>
        /// In this stub GameObjects come only from prefab builders registered with EngineHost, and
        /// only audio clips are found on disk. Every other type gives null, whereas Unity loads any
        /// asset type stored under Resources.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
            {
                Func<GameObject> build;
                return EngineHost.m_Prefabs.TryGetValue(path, out build) ? (T)(Object)new GameObject(build, path) : null;
            }
            var dir = Path.Combine(Application.streamingAssetsPath, "..", "Resources");
            var file = new[] { ".wav", ".mp3", ".ogg" }.Select(e => Path.Combine(dir, path + e)).FirstOrDefault(File.Exists);
            return file != null && typeof(T) == typeof(AudioClip) ? (T)(Object)new AudioClip { name = path } : null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestScene(sceneName);
        }
    }
}
