// Stand-in for the game engine (UnityEngine), which can't be had here: the immediate-mode GUI.
// Nothing is laid out or rendered; each call records what it draws this frame (kind, text, style,
// alpha, a texture's rect), and buttons and sliders return what the host queued through StandIn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    /// <summary>One thing drawn: Label, Button, Box, Texture, Slider (numbered), Toolbar or Grid.</summary>
    public class GuiEntry
    {
        public string Kind, Text;
        public float Alpha;
        public Rect Rect;
        public int Slider = -1;
        public Texture2D Texture;
        public GUIStyle Style;

        public override string ToString() => Kind + (Slider >= 0 ? " " + Slider : "") + ": " + Text
            + (string.IsNullOrEmpty(Style?.name) ? "" : " [" + Style.name + "]") + (Kind == "Texture" ? " " + Rect : "") + (Alpha < 0.995f ? $" (alpha {Alpha:0.00})" : "");
    }

    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIStyle
    {
        public string name = "";
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(),
            active = new GUIStyleState(), focused = new GUIStyleState();
    }

    public class GUISkin : Object
    {
        public GUIStyle box = new GUIStyle(), button = new GUIStyle(), toggle = new GUIStyle(), label = new GUIStyle(),
            window = new GUIStyle(), horizontalSlider = new GUIStyle(), horizontalSliderThumb = new GUIStyle(),
            horizontalScrollbar = new GUIStyle(), verticalScrollbar = new GUIStyle();
        public GUIStyle[] customStyles = new GUIStyle[0];
    }

    public class GUILayoutOption { }

    public static class GUI
    {
        internal static List<GuiEntry> drawn = new List<GuiEntry>();
        public static Color color = Color.white;
        public static GUISkin skin;

        internal static GuiEntry Record(string kind, string text, GUIStyle style = null, Rect rect = default, Texture2D texture = null)
        {
            var e = new GuiEntry { Kind = kind, Text = text, Alpha = color.a, Rect = rect, Texture = texture, Style = style };
            drawn.Add(e);
            return e;
        }

        internal static bool TakeClick(string text) => StandIn.clicks.Remove(text);

        public static void Box(Rect position, string text, GUIStyle style) => Record("Box", text, style, position);
        public static void DrawTexture(Rect position, Texture2D image, ScaleMode mode, bool alphaBlend = true) =>
            Record("Texture", image?.name ?? "", null, position, image);
        /// <summary>
        /// Does nothing in this stub; in Unity a group makes the rects inside it relative to the
        /// group's corner, but here recorded rects stay as the script passed them.
        /// </summary>
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
    }

    public static class GUILayout
    {
        public static GUILayoutOption MinHeight(float h) => new GUILayoutOption();
        public static GUILayoutOption MaxHeight(float h) => new GUILayoutOption();
        public static GUILayoutOption MinWidth(float w) => new GUILayoutOption();
        public static GUILayoutOption MaxWidth(float w) => new GUILayoutOption();

        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void FlexibleSpace() { }
        public static void Space(float pixels) { }
        /// <summary>
        /// Returns the position unchanged, as nothing scrolls in this stub.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysHorizontal, bool alwaysVertical,
            GUIStyle horizontal, GUIStyle vertical, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Record("Label", text, style);
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Record("Box", text, style);

        /// <summary>
        /// Unity returns true when the mouse is released over the button; this stub returns true
        /// only when the host queued a click with exactly this text, and takes that click, so one
        /// click reaches only the first such button in a frame.
        /// </summary>
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            GUI.Record("Button", text, style);
            return GUI.TakeClick(text);
        }

        public static int Toolbar(int selected, string[] texts, GUIStyle style, params GUILayoutOption[] options) =>
            Choice("Toolbar", selected, texts);

        public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options) =>
            Choice("Grid", selected, texts);

        static int Choice(string kind, int selected, string[] texts)
        {
            GUI.Record(kind, string.Join(" | ", texts.Select((t, i) => i == selected ? "[" + t + "]" : t)));
            for (int i = 0; i < texts.Length; i++)
                if (GUI.TakeClick(texts[i])) return i;
            return selected;
        }

        /// <summary>Returns the value the host queued for this slider's number, held to min..max.</summary>
        public static float HorizontalSlider(float value, float min, float max, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options)
        {
            int number = StandIn.sliderCount++;
            if (StandIn.slides.TryGetValue(number, out float v)) value = Mathf.Clamp(v, min, max);
            GUI.Record("Slider", $"{value:0.##} of {min:0.##}..{max:0.##}").Slider = number;
            return value;
        }
    }
}
