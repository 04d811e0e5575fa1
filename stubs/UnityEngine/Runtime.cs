// A stand-in for the Unity engine: time, screen, input, application and the log.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>Simulated time: each frame lasts fixedDeltaTime scaled by timeScale.</summary>
    public static class Time
    {
        private static float s_Time;
        private static float s_DeltaTime;
        private static float s_Realtime;
        internal static bool s_InFixedStep;

        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time { get { return s_Time; } }
        public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; } }
        public static float realtimeSinceStartup { get { return s_Realtime; } }

        internal static void Advance()
        {
            // Frame time here is fixed at fixedDeltaTime times timeScale (0.02 s at scale 1), and
            // realtimeSinceStartup steps by fixedDeltaTime each frame. Unity measures both from
            // the real clock.
            s_DeltaTime = fixedDeltaTime * timeScale;
            s_Time += s_DeltaTime;
            s_Realtime += fixedDeltaTime;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are settable and fixed at 960 by 640 here, while Unity's Screen.width and height
        /// are read-only and report the real display.
        /// </summary>
        public static int width { get; set; } = 960;
        public static int height { get; set; } = 640;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        F = 102,
        Menu = 319
    }

    /// <summary>
    /// One finger, fed by the host through PlayerLoop.TouchDown/TouchMove/TouchUp in GUI points
    /// (origin top left); touch and mouse positions here are screen pixels (origin bottom left).
    /// </summary>
    public static class Input
    {
        private static bool s_Touching;
        private static Touch s_Touch;
        private static Vector2 s_GuiPosition = new Vector2(-1, -1);
        private static Vector2 s_GuiDownPosition;
        private static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();
        private static string s_Typed = string.Empty;

        public static int touchCount { get { return s_Touching ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (!s_Touching || index != 0)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return s_Touch;
        }

        public static Vector3 mousePosition
        {
            get { return new Vector3(s_GuiPosition.x, Screen.height - s_GuiPosition.y, 0); }
        }

        public static bool GetMouseButton(int button)
        {
            // Only button 0, the one simulated finger, ever reads as pressed here, while Unity
            // also reports the right and middle buttons.
            return button == 0 && s_Touching && s_Touch.phase != TouchPhase.Ended;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_Touching && s_Touch.phase == TouchPhase.Began;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && s_Touching && s_Touch.phase == TouchPhase.Ended;
        }

        public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }

        /// <summary>Mouse axes follow this frame's move; the wheel never turns here.</summary>
        public static float GetAxis(string axisName)
        {
            if (s_Touching && axisName == "Mouse X")
            {
                return s_Touch.deltaPosition.x * 0.1f;
            }
            if (s_Touching && axisName == "Mouse Y")
            {
                return s_Touch.deltaPosition.y * 0.1f;
            }
            return 0;
        }

        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

        internal static Vector2 GuiPosition { get { return s_GuiPosition; } }
        internal static Vector2 GuiDownPosition { get { return s_GuiDownPosition; } }
        internal static bool Touching { get { return s_Touching; } }
        internal static TouchPhase Phase { get { return s_Touch.phase; } }

        /// <summary>The text typed this frame, taken by the focused text field.</summary>
        internal static string TakeTyped()
        {
            string s = s_Typed;
            s_Typed = string.Empty;
            return s;
        }

        private static float s_LastTapTime = -1f;

        internal static void SetTouch(TouchPhase phase, Vector2 guiPoint)
        {
            Vector2 screen = new Vector2(guiPoint.x, Screen.height - guiPoint.y);
            Vector2 last = s_Touching ? s_Touch.position : screen;
            s_Touching = true;
            int taps = s_Touch.tapCount;
            if (phase == TouchPhase.Began)
            {
                // A tap soon after the last one, at about the same place, counts on from it.
                bool again = Time.realtimeSinceStartup - s_LastTapTime < 0.3f && (guiPoint - s_GuiDownPosition).magnitude < 20;
                taps = again ? taps + 1 : 1;
                s_GuiDownPosition = guiPoint;
            }
            else if (phase == TouchPhase.Ended)
            {
                s_LastTapTime = Time.realtimeSinceStartup;
            }
            s_Touch = new Touch { fingerId = 0, position = screen, deltaPosition = screen - last, tapCount = taps, phase = phase };
            s_GuiPosition = guiPoint;
        }

        internal static void PressKey(KeyCode key) { s_KeysUp.Add(key); }

        internal static void Type(string text) { s_Typed += text; }

        /// <summary>A began or moved touch stays still next frame; an ended one goes.</summary>
        internal static void EndFrame()
        {
            if (s_Touching)
            {
                if (s_Touch.phase == TouchPhase.Ended || s_Touch.phase == TouchPhase.Canceled)
                {
                    s_Touching = false;
                }
                else
                {
                    Touch t = s_Touch;
                    t.phase = TouchPhase.Stationary;
                    t.deltaPosition = Vector2.zero;
                    s_Touch = t;
                }
            }
            s_KeysUp.Clear();
        }
    }

    public class Event
    {
        public static Event current { get; set; }

        public Vector2 mousePosition { get; set; }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback s_LogCallback;

        /// <summary>The player's save folder; the host sets it (DATA_DIR).</summary>
        public static string persistentDataPath { get; internal set; } = Path.GetFullPath("userdata");

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        /// <summary>
        /// These are fixed values in this stub: the platform is always LinuxPlayer and the network
        /// is always reachable by LAN, while Unity reports the device it runs on and its real
        /// connection.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>The host's scene loader builds the scene at the start of the next frame.</summary>
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            AsyncOperation op = new AsyncOperation();
            PlayerLoop.LoadScene(levelName, op);
            return op;
        }

        /// <summary>No browser here: the URL is printed.</summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            PlayerLoop.Quit();
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            s_LogCallback = handler;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log, null); }
        public static void LogWarning(object message) { Write(message, LogType.Warning, null); }
        public static void LogError(object message) { Write(message, LogType.Error, null); }
        public static void LogException(Exception e) { Write(e.GetType().Name + ": " + e.Message, LogType.Exception, e.StackTrace); }

        private static void Write(object message, LogType type, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            string prefix = type == LogType.Log ? string.Empty : type + ": ";
            Console.WriteLine(prefix + text + (stackTrace != null ? Environment.NewLine + stackTrace : string.Empty));
            if (Application.s_LogCallback != null)
            {
                Application.s_LogCallback(text, stackTrace ?? string.Empty, type);
            }
        }
    }
}
