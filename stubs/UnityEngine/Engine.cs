// Stand-in for the Unity engine: time, input, application, logging, settings and attributes,
// and Engine, the host-side controls (run frames, reset the world, hold keys and set axes).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.XR;

namespace UnityEngine
{
    public static class Engine
    {
        internal const float FrameTime = 0.02f;

        // Exceptions the scripts threw, logged as the engine's console does.
        public static readonly List<Exception> Errors = new List<Exception>();

        public static bool QuitRequested { get; internal set; }

        public static void Frame()
        {
            World.Frame();
        }

        // Runs frames for the given seconds of frame time (unscaled).
        public static void Run(float seconds)
        {
            for (int i = Frames(seconds); i > 0; i--)
            {
                World.Frame();
            }
        }

        // Holds a key from the next frame on, one frame when no time is given.
        public static void HoldKey(KeyCode key, float seconds = 0f)
        {
            Input.held[key] = Frames(seconds);
        }

        public static void SetAxis(string axisName, float value, float seconds = 0f)
        {
            Input.axes[axisName] = (value, Frames(seconds));
        }

        static int Frames(float seconds)
        {
            return Math.Max(1, (int)Math.Round(seconds / FrameTime));
        }

        // Destroys every object and restores the engine's start state.
        public static void Reset()
        {
            World.Reset();
            Time.Reset();
            Input.held.Clear();
            Input.axes.Clear();
            Input.down.Clear();
            Input.current.Clear();
            SceneManager.Reset();
            XRSettings.enabled = false;
            XRSettings.LoadDeviceByName("");
            QualitySettings.SetQualityLevel(0, true);
            AudioListener.volume = 1f;
            Errors.Clear();
            QuitRequested = false;
            Physics.Reset();
            OVRInput.Reset();
            Advertisements.instance = null;
        }

        internal static void LogException(Exception ex)
        {
            Errors.Add(ex);
            Console.WriteLine(ex.GetType().Name + ": " + ex.Message);
        }
    }

    public static class Time
    {
        static double _Time;
        static double _RealTime;

        public static float timeScale = 1f;
        /// <summary>
        /// deltaTime is always the fixed 0.02 s times timeScale, set once per frame in BeginFrame,
        /// while Unity measures the real time between frames.
        /// </summary>
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        public static float time
        {
            get { return (float)_Time; }
        }

        internal static double timeAsDouble
        {
            get { return _Time; }
        }

        /// <summary>
        /// Fixed at 0.02 s and read-only in this stub, while Unity lets scripts set it.
        /// </summary>
        public static float fixedDeltaTime
        {
            get { return Engine.FrameTime; }
        }

        internal static double realtime
        {
            get { return _RealTime; }
        }

        internal static void BeginFrame()
        {
            frameCount++;
            deltaTime = Engine.FrameTime * timeScale;
            _Time += deltaTime;
            _RealTime += Engine.FrameTime;
        }

        internal static void Reset()
        {
            _Time = 0;
            _RealTime = 0;
            frameCount = 0;
            deltaTime = 0f;
            timeScale = 1f;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift,
        RightControl, LeftControl,
        Mouse0 = 323, Mouse1, Mouse2,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
    }

    public static class Input
    {
        internal static readonly Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>();
        internal static readonly Dictionary<string, (float value, int frames)> axes = new Dictionary<string, (float, int)>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> current = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> _AxisValues = new Dictionary<string, float>();

        internal static void BeginFrame()
        {
            down.Clear();
            HashSet<KeyCode> now = new HashSet<KeyCode>();
            foreach (KeyCode key in new List<KeyCode>(held.Keys))
            {
                if (held[key] <= 0)
                {
                    held.Remove(key);
                    continue;
                }
                held[key]--;
                now.Add(key);
                if (!current.Contains(key))
                {
                    down.Add(key);
                }
            }
            current.Clear();
            current.UnionWith(now);
            _AxisValues.Clear();
            foreach (string axis in new List<string>(axes.Keys))
            {
                (float value, int frames) = axes[axis];
                if (frames <= 0)
                {
                    axes.Remove(axis);
                    continue;
                }
                axes[axis] = (value, frames - 1);
                _AxisValues[axis] = value;
            }
        }

        public static bool GetKey(KeyCode key)
        {
            return current.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        /// <summary>
        /// An axis name that was never set gives 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for an axis not set up in the input manager.
        /// </summary>
        public static float GetAxisRaw(string axisName)
        {
            return _AxisValues.TryGetValue(axisName, out float value) ? value : 0f;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>
        /// Always false here, while Unity gives true inside the editor.
        /// </summary>
        public static bool isEditor
        {
            get { return false; }
        }

        /// <summary>
        /// Always LinuxPlayer here, whatever system the host runs on.
        /// </summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        // A folder under the user's data folder; XDG_DATA_HOME moves it.
        public static string persistentDataPath
        {
            get
            {
                // Unity on Linux builds this path from the company and product names under the
                // user's config folder instead.
                string dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
                if (string.IsNullOrEmpty(dataHome))
                {
                    dataHome = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share");
                }
                return Path.Combine(dataHome, "horror-game");
            }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/'); }
        }

        /// <summary>
        /// Only prints the address, while Unity opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }

        // Prints the quit and sends OnApplicationQuit, as the engine does before it exits.
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Engine.QuitRequested = true;
            World.Broadcast("OnApplicationQuit", null);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Writes to standard output just as Log does, while Unity records it with the error log
        /// type.
        /// </summary>
        public static void LogError(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class QualitySettings
    {
        static int _Level;

        /// <summary>
        /// applyExpensiveChanges is ignored and only the index is kept, while Unity also applies
        /// the level's settings, with the expensive ones only when the argument is true.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            _Level = index;
        }

        public static int GetQualityLevel()
        {
            return _Level;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped here, while Unity keeps them in the attribute's min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        /// <summary>
        /// The text is dropped here, while Unity keeps it in the attribute's tooltip field.
        /// </summary>
        public TooltipAttribute(string tooltip)
        {
        }
    }
}
