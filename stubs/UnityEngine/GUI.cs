// A stand-in for the Unity engine: immediate-mode GUI. What is drawn is recorded for the frame
// (kind, rect on screen, text); buttons, toggles, text fields and sliders answer this frame's
// touch.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>One control drawn in a frame; not Unity API, read by the host to print the screen.</summary>
    public struct DrawRecord
    {
        public string Kind;
        public Rect Rect;
        public string Text;

        public override string ToString() { return Kind + " " + Rect + " " + Text; }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        private static GUISkin s_Skin;
        private static readonly Stack<Vector2> s_Offsets = new Stack<Vector2>();
        private static readonly Stack<Rect> s_Clips = new Stack<Rect>();
        private static Vector2 s_Offset;
        private static Rect s_Clip;
        private static bool s_Clicked;
        private static bool s_ClickUsed;
        private static Rect s_Focus = new Rect(-1, -1, 0, 0);
        private static List<DrawRecord> s_Drawing = new List<DrawRecord>();

        /// <summary>What the last frame's OnGUI calls drew, in order.</summary>
        public static List<DrawRecord> LastFrame { get; private set; } = new List<DrawRecord>();

        public static Color color { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;

        /// <summary>The rotation and scale that the GUIUtility calls keep.</summary>
        public static Matrix4x4 matrix
        {
            get { return new Matrix4x4 { rotation = GUIUtility.rotation, scale = GUIUtility.scale }; }
            set { GUIUtility.rotation = value.rotation; GUIUtility.scale = value.scale; }
        }

        /// <summary>Setting null puts back the default skin, as in Unity.</summary>
        public static GUISkin skin
        {
            get
            {
                if (s_Skin == null)
                {
                    s_Skin = new GUISkin();
                }
                return s_Skin;
            }
            set { s_Skin = value; }
        }

        internal static void BeginFrame()
        {
            s_Drawing = new List<DrawRecord>();
            s_Offsets.Clear();
            s_Clips.Clear();
            s_Offset = Vector2.zero;
            s_Clip = new Rect(0, 0, Screen.width, Screen.height);
            s_Clicked = Input.Touching && Input.Phase == TouchPhase.Ended;
            s_ClickUsed = false;
            Event.current = new Event { mousePosition = Input.GuiPosition };
        }

        internal static void EndFrame()
        {
            LastFrame = s_Drawing;
            Event.current = null;
        }

        private static Rect ToScreen(Rect r)
        {
            return new Rect(r.x + s_Offset.x, r.y + s_Offset.y, r.width, r.height);
        }

        private static void Record(string kind, Rect screen, string text)
        {
            s_Drawing.Add(new DrawRecord { Kind = kind, Rect = screen, Text = text ?? string.Empty });
        }

        /// <summary>This frame's click, when it went down and up inside the rect and nothing took it first.</summary>
        private static bool TakeClick(Rect screen)
        {
            if (!s_Clicked || s_ClickUsed || !enabled)
            {
                return false;
            }
            Vector2 down = Input.GuiDownPosition;
            Vector2 up = Input.GuiPosition;
            if (screen.Contains(down) && screen.Contains(up) && s_Clip.Contains(down) && s_Clip.Contains(up))
            {
                s_ClickUsed = true;
                return true;
            }
            return false;
        }

        public static void Label(Rect position, string text) { Record("Label", ToScreen(position), text); }
        /// <summary>
        /// The style is ignored here and in every GUIStyle overload below, so styled and plain
        /// controls are recorded alike; Unity draws and sizes them with the given style.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { Label(position, text); }
        public static void Box(Rect position, string text) { Record("Box", ToScreen(position), text); }
        public static void Box(Rect position, string text, GUIStyle style) { Box(position, text); }

        public static void DrawTexture(Rect position, Texture image)
        {
            Record("Texture", ToScreen(position), TextureName(image));
        }

        private static string TextureName(Texture image)
        {
            return image == null ? string.Empty : image.name;
        }

        public static bool Button(Rect position, string text)
        {
            Rect screen = ToScreen(position);
            Record("Button", screen, text);
            return TakeClick(screen);
        }

        public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text); }

        public static bool Toggle(Rect position, bool value, string text)
        {
            Rect screen = ToScreen(position);
            Record(value ? "Toggle[x]" : "Toggle[ ]", screen, text);
            return TakeClick(screen) ? !value : value;
        }

        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Toggle(position, value, text); }

        public static string TextField(Rect position, string text) { return Field("TextField", position, text, (char)0); }
        public static string TextField(Rect position, string text, GUIStyle style) { return TextField(position, text); }
        public static string PasswordField(Rect position, string password, char maskChar) { return Field("PasswordField", position, password, maskChar); }
        public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style) { return PasswordField(position, password, maskChar); }

        /// <summary>A click inside gives the field the focus; the focused field takes the typed text ('\b' erases).</summary>
        private static string Field(string kind, Rect position, string text, char mask)
        {
            Rect screen = ToScreen(position);
            if (TakeClick(screen))
            {
                s_Focus = screen;
            }
            text = text ?? string.Empty;
            // Focus is kept as a screen rect, so two fields at one rect share it and a field that
            // moves loses it; Unity keeps keyboard focus by control id.
            if (SameRect(screen, s_Focus))
            {
                foreach (char c in Input.TakeTyped())
                {
                    if (c == '\b')
                    {
                        text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
                    }
                    else
                    {
                        text += c;
                    }
                }
            }
            Record(kind, screen, mask == 0 ? text : new string(mask, text.Length));
            return text;
        }

        private static bool SameRect(Rect a, Rect b)
        {
            return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            Rect screen = ToScreen(position);
            Record("HorizontalSlider", screen, value.ToString("0.##"));
            if (Dragged(screen))
            {
                float t = Mathf.Clamp01((Input.GuiPosition.x - screen.x) / screen.width);
                return leftValue + (rightValue - leftValue) * t;
            }
            return value;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
        {
            return HorizontalSlider(position, value, leftValue, rightValue);
        }

        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue)
        {
            Rect screen = ToScreen(position);
            Record("VerticalSlider", screen, value.ToString("0.##"));
            if (Dragged(screen))
            {
                float t = Mathf.Clamp01((Input.GuiPosition.y - screen.y) / screen.height);
                return topValue + (bottomValue - topValue) * t;
            }
            return value;
        }

        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb)
        {
            return VerticalSlider(position, value, topValue, bottomValue);
        }

        /// <summary>A touch that went down inside the slider moves it while it lasts.</summary>
        private static bool Dragged(Rect screen)
        {
            return Input.Touching && enabled && screen.Contains(Input.GuiDownPosition) && s_Clip.Contains(Input.GuiDownPosition);
        }

        /// <summary>The window's controls are placed from its corner; a click on it goes no further.</summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
        {
            // Unity calls the window function later, after the other controls, and returns the
            // rect as moved by GUI.DragWindow; here func runs at once and clientRect comes back
            // unchanged.
            Rect screen = ToScreen(clientRect);
            Record("Window", screen, text);
            Push(new Vector2(screen.x, screen.y), screen);
            try
            {
                func(id);
            }
            finally
            {
                Pop();
            }
            TakeClick(screen);
            return clientRect;
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            return Window(id, clientRect, func, text, null);
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            Rect screen = ToScreen(position);
            Record("ScrollView", screen, string.Empty);
            Push(new Vector2(screen.x - scrollPosition.x + viewRect.x, screen.y - scrollPosition.y + viewRect.y), screen);
            // Unity returns the scroll position as moved by the user and draws scrollbars; this
            // stub draws none and always gives back scrollPosition unchanged.
            return scrollPosition;
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
        {
            return BeginScrollView(position, scrollPosition, viewRect);
        }

        public static void EndScrollView()
        {
            Pop();
        }

        private static void Push(Vector2 offset, Rect clip)
        {
            s_Offsets.Push(s_Offset);
            s_Clips.Push(s_Clip);
            s_Offset = offset;
            float x = Math.Max(clip.x, s_Clip.x);
            float y = Math.Max(clip.y, s_Clip.y);
            float r = Math.Min(clip.x + clip.width, s_Clip.x + s_Clip.width);
            float b = Math.Min(clip.y + clip.height, s_Clip.y + s_Clip.height);
            s_Clip = new Rect(x, y, Math.Max(0, r - x), Math.Max(0, b - y));
        }

        private static void Pop()
        {
            if (s_Offsets.Count > 0)
            {
                s_Offset = s_Offsets.Pop();
                s_Clip = s_Clips.Pop();
            }
        }
    }

    /// <summary>The GUI matrix as plain data: a rotation and a scale.</summary>
    public struct Matrix4x4
    {
        internal float rotation;
        internal Vector2 scale;

        public static Matrix4x4 identity
        {
            get { return new Matrix4x4 { scale = Vector2.one }; }
        }
    }

    /// <summary>The GUI matrix calls are kept as plain data: nothing is drawn turned or scaled.</summary>
    public static class GUIUtility
    {
        public static float rotation;
        public static Vector2 scale = Vector2.one;

        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            // The pivot is ignored and the angle is only summed; Unity turns GUI.matrix about the
            // pivot, and the stub draws nothing turned.
            rotation += angle;
        }

        public static void ScaleAroundPivot(Vector2 scaleFactor, Vector2 pivotPoint)
        {
            // The pivot is ignored here, unlike Unity, which scales GUI.matrix about it.
            scale = new Vector2(scale.x * scaleFactor.x, scale.y * scaleFactor.y);
        }
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    public sealed class GUILayoutOption
    {
        internal readonly float m_MaxWidth;

        internal GUILayoutOption(float maxWidth)
        {
            m_MaxWidth = maxWidth;
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(maxWidth); }
    }

    public static class GUILayoutUtility
    {
        /// <summary>Room for the text: one line of 20 points a 40 characters, as wide as allowed.</summary>
        public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            // Unity reserves the rect in the current layout group and sizes it with the style;
            // here the rect is always at 0,0 and the last MaxWidth replaces the default of 200.
            // Example: 85 characters holding one newline give 1 + 2 + 2 - 1 = 4 lines, so the rect
            // is 80 points high.
            float width = 200;
            foreach (GUILayoutOption o in options)
            {
                width = o.m_MaxWidth;
            }
            string text = content == null || content.text == null ? string.Empty : content.text;
            int lines = 1 + text.Length / 40 + text.Split('\n').Length - 1;
            return new Rect(0, 0, width, lines * 20);
        }
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public enum TextClipping
    {
        Overflow,
        Clip
    }

    public enum ImagePosition
    {
        ImageLeft,
        ImageAbove,
        ImageOnly,
        TextOnly
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyle()
        {
            normal = new GUIStyleState();
            hover = new GUIStyleState();
            active = new GUIStyleState();
            onNormal = new GUIStyleState();
            onHover = new GUIStyleState();
            onActive = new GUIStyleState();
            padding = new RectOffset();
            overflow = new RectOffset();
            name = string.Empty;
        }

        public string name { get; set; }
        public GUIStyleState normal { get; set; }
        public GUIStyleState hover { get; set; }
        public GUIStyleState active { get; set; }
        public GUIStyleState onNormal { get; set; }
        public GUIStyleState onHover { get; set; }
        public GUIStyleState onActive { get; set; }
        public RectOffset padding { get; set; }
        public RectOffset overflow { get; set; }
        public TextAnchor alignment { get; set; }
        public TextClipping clipping { get; set; }
        public ImagePosition imagePosition { get; set; }
        public Font font { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public bool stretchWidth { get; set; }
        public bool stretchHeight { get; set; }
        public bool wordWrap { get; set; }
    }

    public class GUISkin : Object
    {
        public GUIStyle[] customStyles { get; set; } = new GUIStyle[0];
    }
}
