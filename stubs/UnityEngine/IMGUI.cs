// Part of the Unity engine stand-in: the immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle). Nothing
// is drawn: buttons are never pressed, fields return their text, scroll views keep their position.
using System;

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
        internal readonly string kind;
        internal readonly float value;

        internal GUILayoutOption(string kind, float value)
        {
            this.kind = kind;
            this.value = value;
        }
    }

    public static class GUILayout
    {
        // Open Begin* groups; an End* without its Begin* is an error, as in Unity.
        internal static int depth;

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption("Width", width);
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption("Height", height);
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
            depth++;
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            End();
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
            depth++;
        }

        public static void EndHorizontal()
        {
            End();
        }

        static void End()
        {
            if (--depth < 0)
            {
                depth = 0;
                throw new InvalidOperationException("EndLayoutGroup: BeginLayoutGroup must be called first.");
            }
        }
    }
}
