// Part of the Unity engine stand-in: Application, Time, Input, Screen, Debug.
using System;
using System.IO;
using System.Threading;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
    }

    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string root;
        static string dataPath;

        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
        /// <summary>
        /// Always English, where Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static int targetFrameRate { get; set; } = -1;

        // The first ancestor of the program's folder, else of the current folder, that holds src/Resources.
        internal static string projectRoot
        {
            get { return root ?? (root = FindRoot(AppContext.BaseDirectory) ?? FindRoot(Directory.GetCurrentDirectory()) ?? Directory.GetCurrentDirectory()); }
        }

        static string FindRoot(string dir)
        {
            for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources")))
                {
                    return d.FullName;
                }
            }
            return null;
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(projectRoot, "src", "StreamingAssets"); }
        }

        // The start's --data folder (default <cwd>/data), created if missing.
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            internal set { dataPath = Path.GetFullPath(value); }
        }

        /// <summary>
        /// Only logs the URL, where Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }

        // Takes effect at the end of the frame: OnApplicationQuit on every behaviour, PlayerPrefs saved.
        public static void Quit()
        {
            Scene.quitRequested = true;
        }

        internal static void Log(LogType type, string condition)
        {
            Console.Error.WriteLine((type == LogType.Log ? "" : type + ": ") + condition);
            if (Thread.CurrentThread.ManagedThreadId == Scene.mainThread && logMessageReceived != null)
            {
                logMessageReceived(condition, Environment.StackTrace, type);
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Application.Log(LogType.Log, Text(message));
        }

        public static void LogWarning(object message)
        {
            Application.Log(LogType.Warning, Text(message));
        }

        public static void LogError(object message)
        {
            Application.Log(LogType.Error, Text(message));
        }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }

    public static class Time
    {
        public static int frameCount { get; internal set; }
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed at 1/60 s, where Unity measures each frame's real duration and its fixedDeltaTime
        /// defaults to 0.02 s and can be set.
        /// </summary>
        public static float deltaTime { get { return 1f / 60; } }
        public static float fixedDeltaTime { get { return 1f / 60; } }
    }

    // A tap is a mouse button 0 press for one frame; back is the Escape key released for one frame.
    public static class Input
    {
        internal static bool tapped;
        internal static bool backed;
        static bool mouseDown;
        static bool escapeUp;

        internal static void BeginFrame()
        {
            mouseDown = tapped;
            escapeUp = backed;
            tapped = backed = false;
        }

        /// <summary>
        /// Buttons other than 0 and keys other than Escape always read false here, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return key == KeyCode.Escape && escapeUp;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 750 by 1334, where Unity reports the real screen or window size.
        /// </summary>
        public static int width { get { return 750; } }
        public static int height { get { return 1334; } }
    }
}
