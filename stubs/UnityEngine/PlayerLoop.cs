// A stand-in for the Unity engine: the player loop, what the Unity player does each frame.
// Not Unity API: the host (the example, the tests) builds its scenes and calls Frame().
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> s_DestroyQueue = new List<Object>();
        private static readonly List<KeyValuePair<string, AsyncOperation>> s_SceneLoads = new List<KeyValuePair<string, AsyncOperation>>();
        private static readonly Dictionary<string, MethodInfo> s_Messages = new Dictionary<string, MethodInfo>();
        private static List<MonoBehaviour> s_PendingAwake;
        private static float s_FixedAccumulator;
        internal static int s_FixedStep;

        /// <summary>The number of frames run so far.</summary>
        public static int frameCount { get; private set; }

        /// <summary>Set by Application.Quit once OnApplicationQuit has run.</summary>
        public static bool IsQuitting { get; private set; }

        /// <summary>
        /// Builds a scene named by Application.LoadLevelAdditiveAsync; the host sets it. The scene's
        /// objects are made inside BuildScene, so their Awake runs once all of them exist.
        /// </summary>
        public static Action<string> SceneLoader;

        /// <summary>The player's save folder (Application.persistentDataPath).</summary>
        public static string DataPath
        {
            get { return Application.persistentDataPath; }
            set { Application.persistentDataPath = System.IO.Path.GetFullPath(value); }
        }

        /// <summary>A finger goes down at a GUI point (origin top left) for the next frame.</summary>
        public static void TouchDown(float x, float y) { Input.SetTouch(TouchPhase.Began, new Vector2(x, y)); }

        /// <summary>The finger moves to a GUI point in the next frame.</summary>
        public static void TouchMove(float x, float y) { Input.SetTouch(TouchPhase.Moved, new Vector2(x, y)); }

        /// <summary>The finger comes up where it is in the next frame: the frame's click.</summary>
        public static void TouchUp() { Input.SetTouch(TouchPhase.Ended, Input.GuiPosition); }

        /// <summary>A key is pressed and released in the next frame.</summary>
        public static void KeyPress(KeyCode key) { Input.PressKey(key); }

        /// <summary>Keystrokes for the focused text field in the next frame ('\b' erases).</summary>
        public static void Type(string text) { Input.Type(text); }

        /// <summary>Makes the objects that build() creates, then wakes their components, as a scene load does.</summary>
        public static void BuildScene(Action build)
        {
            List<MonoBehaviour> outer = s_PendingAwake;
            s_PendingAwake = new List<MonoBehaviour>();
            try
            {
                build();
            }
            finally
            {
                List<MonoBehaviour> woken = s_PendingAwake;
                s_PendingAwake = outer;
                foreach (MonoBehaviour b in woken)
                {
                    Awake(b);
                }
            }
        }

        internal static void Register(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null)
            {
                return;
            }
            s_Behaviours.Add(b);
            if (s_PendingAwake != null)
            {
                s_PendingAwake.Add(b);
            }
            else
            {
                Awake(b);
            }
        }

        private static void Awake(MonoBehaviour b)
        {
            if (!b.m_Awoken && b)
            {
                b.m_Awoken = true;
                Call(b, "Awake");
            }
        }

        internal static void LoadScene(string name, AsyncOperation op)
        {
            s_SceneLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
        }

        /// <summary>Runs one frame: scene loads, Start, fixed steps, Update, coroutines, OnGUI, destroys.</summary>
        public static void Frame()
        {
            if (IsQuitting)
            {
                return;
            }
            frameCount++;
            Time.Advance();

            while (s_SceneLoads.Count > 0)
            {
                KeyValuePair<string, AsyncOperation> load = s_SceneLoads[0];
                s_SceneLoads.RemoveAt(0);
                if (SceneLoader != null)
                {
                    BuildScene(delegate { SceneLoader(load.Key); });
                }
                load.Value.m_IsDone = true;
            }

            for (int started = -1; started != 0; )
            {
                started = 0;
                foreach (MonoBehaviour b in s_Behaviours.ToArray())
                {
                    if (!b.m_Started && Runs(b))
                    {
                        b.m_Started = true;
                        started++;
                        Call(b, "Start");
                    }
                }
            }

            s_FixedAccumulator += Time.deltaTime;
            while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                s_FixedStep++;
                Time.s_InFixedStep = true;
                try
                {
                    foreach (MonoBehaviour b in s_Behaviours.ToArray())
                    {
                        if (b.m_Started && Runs(b))
                        {
                            Call(b, "FixedUpdate");
                        }
                    }
                    RunCoroutines(true);
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
                if (IsQuitting)
                {
                    return;
                }
            }

            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started && Runs(b))
                {
                    Call(b, "Update");
                }
            }
            RunCoroutines(false);

            GUI.BeginFrame();
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started && Runs(b))
                {
                    Call(b, "OnGUI");
                }
            }
            GUI.EndFrame();

            while (s_DestroyQueue.Count > 0)
            {
                Object o = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
            Input.EndFrame();
        }

        /// <summary>Calls OnApplicationQuit on every live component and stops the loop.</summary>
        public static void Quit()
        {
            if (IsQuitting)
            {
                return;
            }
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b)
                {
                    Call(b, "OnApplicationQuit");
                }
            }
            IsQuitting = true;
        }

        private static bool Runs(MonoBehaviour b)
        {
            return b && b.enabled && b.gameObject.active;
        }

        private static void RunCoroutines(bool fixedStep)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (!b)
                {
                    continue;
                }
                foreach (Coroutine c in b.m_Coroutines.ToArray())
                {
                    if (c.IsReady(fixedStep))
                    {
                        c.Step();
                    }
                }
            }
        }

        /// <summary>Calls a message method (public or not, declared on the type or a base) if the component has it.</summary>
        internal static void Call(MonoBehaviour b, string message)
        {
            System.Type type = b.GetType();
            string key = type.FullName + ":" + message;
            MethodInfo m;
            if (!s_Messages.TryGetValue(key, out m))
            {
                for (System.Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                }
                s_Messages[key] = m;
            }
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, an exception in one component is logged and the frame goes on.
                Debug.LogException(e.InnerException);
            }
        }

        internal static void QueueDestroy(Object o)
        {
            if (!s_DestroyQueue.Contains(o))
            {
                s_DestroyQueue.Add(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (!o)
            {
                return;
            }
            GameObject go = o as GameObject;
            Component c = o as Component;
            if (go != null)
            {
                foreach (Transform child in go.transform.m_Children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component gc in go.m_Components.ToArray())
                {
                    DestroyComponent(gc);
                }
                if (go.transform.m_Parent != null)
                {
                    go.transform.m_Parent.m_Children.Remove(go.transform);
                }
            }
            else if (c != null)
            {
                if (c is Transform)
                {
                    return;
                }
                DestroyComponent(c);
                c.gameObject.m_Components.Remove(c);
                return;
            }
            o.m_Destroyed = true;
            o.OnDestroyed();
        }

        private static void DestroyComponent(Component c)
        {
            if (!c)
            {
                return;
            }
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                if (b.m_Awoken && !b.gameObject.m_IsAsset)
                {
                    Call(b, "OnDestroy");
                }
                b.StopAllCoroutines();
                s_Behaviours.Remove(b);
            }
            c.m_Destroyed = true;
        }
    }
}
