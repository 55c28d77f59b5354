// Stand-in for the Unity engine: Time, Random, Debug, Application, Screen, Input (set by the host), Camera and Resources.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for Unity's runtime services. Time and Input are written by Engine and the host,
    /// and Random is a seeded generator. Screen has a fixed size, which Camera uses to map between
    /// pixels and world units.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    /// <summary>Xorshift128, seeded by InitState.</summary>
    public static class Random
    {
        static uint x, y, z, w;

        static Random()
        {
            // The seed is always 1 at start here, so runs repeat, whereas Unity seeds its
            // generator with a random value at startup.
            InitState(1);
        }

        public static void InitState(int seed)
        {
            x = (uint)seed;
            y = x * 1812433253u + 1;
            z = y * 1812433253u + 1;
            w = z * 1812433253u + 1;
        }

        static uint Next()
        {
            uint t = x ^ (x << 11);
            x = y;
            y = z;
            z = w;
            return w = w ^ (w >> 19) ^ t ^ (t >> 8);
        }

        /// <summary>0 to 1, both included.</summary>
        public static float value => (Next() & 0x7FFFFF) / (float)0x7FFFFF;

        /// <summary>min to max, both included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>min included, max excluded (min when max &lt;= min).</summary>
        public static int Range(int min, int max) => max <= min ? min : min + (int)(Next() % (uint)(max - min));
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString() ?? "Null");
        /// <summary>
        /// Errors go out as plain log lines here, unlike Unity, which marks them as errors.
        /// </summary>
        public static void LogError(object message) => Log(message);
    }

    public static class Application
    {
        /// <summary>UNITY_PERSISTENT_DATA_PATH when set, else a folder under the user's home.</summary>
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Assembly-CSharp");
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size here, where Unity reports the actual window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum KeyCode
    {
        A = 97, D = 100,
        RightArrow = 275, LeftArrow = 276
    }

    /// <summary>The host sets the mouse and keys; the scripts read them, with the edges seen in the frame after a change.</summary>
    public static class Input
    {
        static Vector3 mouse;
        static readonly bool[] wanted = new bool[3], held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly System.Collections.Generic.Dictionary<KeyCode, (bool wanted, bool held, bool down, bool up)> keys =
            new System.Collections.Generic.Dictionary<KeyCode, (bool, bool, bool, bool)>();

        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static bool GetKey(KeyCode key) => keys.TryGetValue(key, out var k) && k.held;
        public static bool GetKeyDown(KeyCode key) => keys.TryGetValue(key, out var k) && k.down;
        public static bool GetKeyUp(KeyCode key) => keys.TryGetValue(key, out var k) && k.up;

        public static void SetMousePosition(Vector3 screenPixels) => mouse = screenPixels;
        public static void SetMouseButton(int button, bool isHeld) => wanted[button] = isHeld;

        public static void SetKey(KeyCode key, bool isHeld)
        {
            keys.TryGetValue(key, out var k);
            keys[key] = (isHeld, k.held, k.down, k.up);
        }

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                down[i] = wanted[i] && !held[i];
                up[i] = !wanted[i] && held[i];
                held[i] = wanted[i];
            }
            foreach (KeyCode key in new System.Collections.Generic.List<KeyCode>(keys.Keys))
            {
                var k = keys[key];
                keys[key] = (k.wanted, k.wanted, k.wanted && !k.held, !k.wanted && k.held);
            }
        }

        internal static void Clear()
        {
            mouse = Vector3.zero;
            Array.Clear(wanted, 0, 3);
            Array.Clear(held, 0, 3);
            Array.Clear(down, 0, 3);
            Array.Clear(up, 0, 3);
            keys.Clear();
        }
    }

    /// <summary>An orthographic camera of size 5 at (0, 0, -10) over the 1920x1080 screen.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                // With no MainCamera-tagged camera, one is made here, whereas Unity's Camera.main
                // returns null.
                var go = new GameObject("Main Camera") { tag = "MainCamera" };
                go.transform.position = new Vector3(0, 0, -10);
                return go.AddComponent<Camera>();
            }
        }

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * HalfWidth, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / HalfWidth + 1) / 2 * Screen.width, ((p.y - c.y) / orthographicSize + 1) / 2 * Screen.height, p.z - c.z);
        }
    }

    public static class Resources
    {
        /// <summary>Loads a PNG texture from the Resources folder beside the program (only textures are needed).</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", path + ".png");
            if (typeof(T) != typeof(Texture2D) || !File.Exists(file))
            {
                return null;
            }
            byte[] png = File.ReadAllBytes(file);
            int width = png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19];
            int height = png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23];
            return new Texture2D(width, height) { name = Path.GetFileName(path) } as T;
        }
    }
}
