// Stands in for the engine's runtime services: Time, Debug, Application, Screen, PlayerPrefs (kept in a file),
// scene loading, the legacy keyboard Input (a keyboard that the host sets), Gizmos, and the script attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static float s_Fixed = 0.02f;

        public static float deltaTime
        {
            get { return EngineHost.InFixedStep ? s_Fixed : EngineHost.s_DeltaTime; }
        }

        public static float fixedDeltaTime
        {
            get { return s_Fixed; }
            set { s_Fixed = value; }
        }

        public static int frameCount
        {
            get { return EngineHost.s_Frame; }
        }
    }

    public static class Debug
    {
        static void Write(string line, bool error)
        {
            EngineHost.Log.Add(line);
            if (error)
                EngineHost.Errors.Add(line);
            if (EngineHost.PrintLog)
                Console.WriteLine(line);
        }

        public static void Log(object message)
        {
            Write(Convert.ToString(message, CultureInfo.InvariantCulture), false);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(string.Format(CultureInfo.InvariantCulture, format, args), false);
        }

        public static void LogError(object message)
        {
            // Adds an "Error: " prefix that Unity's console message lacks. The line also goes to
            // EngineHost.Errors.
            Write("Error: " + message, true);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(CultureInfo.InvariantCulture, format, args));
        }

        /// <summary>
        /// Draws nothing here, while Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }

    public static class Application
    {
        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static int targetFrameRate { get; set; }

        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }

        public static void LoadLevel(string name)
        {
            int index = EngineHost.SceneIndex(name);
            if (index < 0)
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
            else
                SceneManagement.SceneManager.LoadScene(index);
        }
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        Windowed = 3,
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        static int s_Width = 1280, s_Height = 720;
        internal static FullScreenMode s_Mode = FullScreenMode.Windowed;

        public static int width
        {
            get { return s_Width; }
        }

        public static int height
        {
            get { return s_Height; }
        }

        /// <summary>The host's part: the mode last set, read by the tests.</summary>
        public static FullScreenMode fullScreenMode
        {
            get { return s_Mode; }
        }

        public static Resolution currentResolution
        {
            // Always gives this fixed mode here, while Unity reports the display's actual mode.
            get { return new Resolution { width = 1920, height = 1080, refreshRate = 60 }; }
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            // Takes effect at once here, while Unity switches only when the current frame ends.
            s_Width = width;
            s_Height = height;
            s_Mode = fullscreenMode;
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate)
        {
            // The preferred refresh rate is ignored here.
            SetResolution(width, height, fullscreenMode);
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> s_Ints = new Dictionary<string, int>();
        static string s_Path;

        /// <summary>The host's part: the file the preferences are kept in (none: kept in memory only).</summary>
        public static string FilePath
        {
            get { return s_Path; }
            set
            {
                s_Path = value;
                s_Ints.Clear();
                if (value != null && File.Exists(value))
                    foreach (var line in File.ReadAllLines(value))
                    {
                        var kv = line.Split('=');
                        if (kv.Length == 2 && int.TryParse(kv[1], out int v))
                            s_Ints[kv[0]] = v;
                    }
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            return s_Ints.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            s_Ints[key] = value;
            // Rewrites the whole file on every SetInt, while Unity writes to disk on quit or on
            // PlayerPrefs.Save.
            if (s_Path != null)
            {
                var lines = new List<string>();
                foreach (var kv in s_Ints)
                    lines.Add(kv.Key + "=" + kv.Value);
                File.WriteAllLines(s_Path, lines);
            }
        }
    }

    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Last = new HashSet<KeyCode>();

        static Input()
        {
            EngineHost.FrameStarted += () =>
            {
                s_Down.Clear();
                foreach (var k in s_Held)
                    if (!s_Last.Contains(k))
                        s_Down.Add(k);
                s_Last.Clear();
                s_Last.UnionWith(s_Held);
            };
        }

        /// <summary>The host's part: presses or releases a key of the keyboard; frames read it from the next one.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed)
                s_Held.Add(key);
            else
                s_Held.Remove(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Last.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        /// <summary>
        /// Gizmo calls draw nothing here, while Unity draws them in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        // The host's part: Kit.Menu finds an editor menu item by it.
        public readonly string menuItem;

        public ContextMenu(string itemName)
        {
            menuItem = itemName;
        }
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public sealed class DefaultExecutionOrder : Attribute
    {
        internal readonly int order;

        public DefaultExecutionOrder(int order)
        {
            this.order = order;
        }
    }

    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type;

        public RequireComponent(Type requiredComponent)
        {
            m_Type = requiredComponent;
        }
    }

    public sealed class SerializeField : Attribute
    {
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        /// <summary>
        /// Min and max are dropped here, while Unity's attribute keeps them in its min and max
        /// fields; HeaderAttribute likewise drops its text.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }
}

namespace UnityEngine.Serialization
{
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            EngineHost.RequestScene(sceneBuildIndex);
        }
    }
}
