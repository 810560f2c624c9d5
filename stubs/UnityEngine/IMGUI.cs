// Part of the Unity engine stand-in: the immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle). Nothing
// is drawn: buttons are never pressed, fields return their text, scroll views keep their position.
namespace UnityEngine
{
    public class GUIStyle
    {
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
    }

    public sealed class GUISkin
    {
        public GUIStyle horizontalScrollbar { get; set; } = new GUIStyle { fixedHeight = 15 };
        public GUIStyle horizontalScrollbarThumb { get; set; } = new GUIStyle { fixedHeight = 13 };
        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle { fixedWidth = 15 };
        public GUIStyle verticalScrollbarThumb { get; set; } = new GUIStyle { fixedWidth = 13 };
    }

    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUILayout
    {
        /// <summary>
        /// The size passed in is dropped and the option carries nothing, unlike Unity, where the
        /// option holds the width or height for layout.
        /// </summary>
        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption();
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption();
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return false;
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            return text;
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }
    }
}
