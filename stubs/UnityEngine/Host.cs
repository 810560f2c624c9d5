// Part of the Unity engine stand-in: the scene, the frame loop, and EngineHost, which plays the engine's
// part for the start (stubs/UnityPlayer) and for tests: it loads a layout as the scene, runs frames
// and carries out the start's commands.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class Scene
    {
        internal class PendingInvoke
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float time;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static bool quitRequested;
        internal static int mainThread = Thread.CurrentThread.ManagedThreadId;

        // Active objects of the scene, parents before children.
        internal static IEnumerable<GameObject> ActiveObjects()
        {
            var stack = new Stack<GameObject>(roots.Where(r => r.activeFlag).Reverse().ToList());
            while (stack.Count > 0)
            {
                var go = stack.Pop();
                yield return go;
                for (int i = go.transform.children.Count - 1; i >= 0; i--)
                {
                    if (go.transform.children[i].go.activeFlag)
                    {
                        stack.Push(go.transform.children[i].go);
                    }
                }
            }
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabledFlag && mb.go.activeInHierarchy;
        }

        // Start (once, before the first of these) then the named message on every running behaviour.
        internal static void Phase(string message)
        {
            var all = ActiveObjects().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
            foreach (var mb in all)
            {
                if (!mb.started && Runs(mb))
                {
                    mb.started = true;
                    Messages.Call(mb, "Start");
                }
            }
            foreach (var mb in all)
            {
                if (mb.started && Runs(mb))
                {
                    Messages.Call(mb, message);
                }
            }
        }

        internal static void RunInvokes()
        {
            foreach (var i in invokes.Where(i => i.time <= Time.time).ToArray())
            {
                invokes.Remove(i);
                if (!i.owner.destroyed && !Messages.Call(i.owner, i.method))
                {
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                }
            }
        }

        internal static void Frame()
        {
            mainThread = Thread.CurrentThread.ManagedThreadId;
            Time.frameCount++;
            // Time.time here is frameCount times a fixed deltaTime, so it advances by the same
            // step every frame no matter how long the frame really took, unlike Unity, where each
            // frame's delta is measured.
            Time.time = Time.frameCount * Time.deltaTime;
            NativeBridge.Deliver();
            Input.BeginFrame();
            // FixedUpdate runs exactly once per frame here, just before Update, whereas Unity runs
            // it zero, one or several times a frame on its own fixed timestep.
            Phase("FixedUpdate");
            Phase("Update");
            Coroutines.Run();
            RunInvokes();
            Phase("LateUpdate");
            // OnGUI gets one call per frame here, while Unity calls it once for each GUI event,
            // which is usually at least a layout and a repaint call every frame.
            Phase("OnGUI");
            while (destroyQueue.Count > 0)
            {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                Lifecycle.DestroyNow(obj);
            }
        }
    }
}

namespace UnityEngine.StandIn
{
    public sealed class EngineHost
    {
        public EngineHost(string dataDir = null, RuntimePlatform platform = RuntimePlatform.Android)
        {
            Scene.roots.Clear();
            Scene.destroyQueue.Clear();
            Scene.invokes.Clear();
            Coroutines.all.Clear();
            Scene.quitRequested = false;
            Scene.mainThread = Thread.CurrentThread.ManagedThreadId;
            Time.frameCount = 0;
            Time.time = 0;
            Application.platform = platform;
            Application.persistentDataPath = dataDir ?? Path.Combine(Directory.GetCurrentDirectory(), "data");
        }

        // True once Application.Quit has taken effect (OnApplicationQuit sent, PlayerPrefs saved).
        public bool HasQuit { get; private set; }

        // Main.layout's objects join the scene: Awake and OnEnable of the active ones now, Start before
        // the first Update.
        public void LoadScene()
        {
            var roots = Layout.Load(Path.Combine(Application.projectRoot, "stubs", "UnityPlayer", "Main.layout"));
            foreach (var root in roots)
            {
                Lifecycle.SetTemplate(root, false);
                Scene.roots.Add(root);
            }
            foreach (var root in roots)
            {
                if (root.activeInHierarchy)
                {
                    Lifecycle.Activate(root);
                }
            }
        }

        public void Frame()
        {
            Scene.Frame();
            if (Scene.quitRequested && !HasQuit)
            {
                foreach (var mb in Scene.ActiveObjects().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList())
                {
                    Messages.Call(mb, "OnApplicationQuit");
                }
                PlayerPrefs.Save();
                HasQuit = true;
            }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count && !HasQuit; i++)
            {
                Frame();
            }
        }

        // Names joined by '/' from a scene root; Name#N is the N-th active object of that name (from 1).
        public GameObject Find(string path)
        {
            GameObject current = null;
            foreach (var part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int hash = part.LastIndexOf('#');
                int n = 1;
                var name = hash >= 0 && int.TryParse(part.Substring(hash + 1), out n) ? part.Substring(0, hash) : part;
                var candidates = current == null ? Scene.roots : current.transform.children.Select(c => c.go);
                current = candidates.Where(g => g.activeInHierarchy && g.name == name).Skip(n - 1).FirstOrDefault();
                if (current == null || n < 1)
                {
                    return null;
                }
            }
            return current;
        }

        // Carries out one of the start's commands; returns what it prints (show output, "! " failures).
        public string Execute(string command)
        {
            var output = new StringBuilder();
            var words = command.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return string.Empty;
            }
            var rest = words.Length > 1 ? words[1] : string.Empty;
            var args = rest.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "show":
                    Show(rest.Trim(), output);
                    break;
                case "click":
                    Click(rest.Trim(), output);
                    break;
                case "type":
                    var typed = rest.Trim().Split(new[] { ' ' }, 2);
                    Type(typed[0], typed.Length > 1 ? typed[1] : string.Empty, output);
                    break;
                case "tap":
                    Input.tapped = true;
                    break;
                case "back":
                    Input.backed = true;
                    break;
                case "touch":
                case "untouch":
                    Contact(args, words[0] == "touch", output);
                    break;
                case "scroll":
                    Scroll(args, output);
                    break;
                case "send":
                    var parts = rest.Split(new[] { ' ' }, 3);
                    if (parts.Length < 2 || GameObject.Find(parts[0]) == null)
                    {
                        output.AppendLine("! no object " + (parts.Length > 0 ? parts[0] : string.Empty));
                    }
                    else
                    {
                        NativeBridge.UnitySendMessage(parts[0], parts[1], parts.Length > 2 ? parts[2] : string.Empty);
                    }
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    output.AppendLine("! unknown command " + words[0]);
                    break;
            }
            return output.ToString();
        }

        static int WaitFrames(string seconds)
        {
            float s;
            return float.TryParse(seconds.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out s) ? (int)Math.Round(s * 60) : 0;
        }

        GameObject Require(string path, StringBuilder output)
        {
            var go = Find(path);
            if (go == null)
            {
                output.AppendLine("! no object at " + path);
            }
            return go;
        }

        void Show(string path, StringBuilder output)
        {
            output.AppendLine(("# show " + path).TrimEnd());
            if (path.Length == 0)
            {
                foreach (var root in Scene.roots.ToArray())
                {
                    ShowTree(root, 0, false, output);
                }
                return;
            }
            var go = Require(path, output);
            if (go != null)
            {
                bool inCanvas = false;
                for (var p = go.transform.parent; p != null; p = p.parent)
                {
                    inCanvas |= p.GetComponent<Canvas>() != null;
                }
                ShowTree(go, 0, inCanvas, output);
            }
        }

        static void ShowTree(GameObject go, int depth, bool inCanvas, StringBuilder output)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            inCanvas |= go.GetComponent<Canvas>() != null;
            output.Append(' ', depth * 2).Append(go.name);
            var text = go.GetComponent<Text>() != null ? go.GetComponent<Text>().text : go.GetComponent<InputField>() != null ? go.GetComponent<InputField>().text : null;
            if (text != null)
            {
                output.Append(" text=\"").Append(text.Replace("\n", "\\n")).Append('"');
            }
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null)
            {
                output.Append(toggle.isOn ? " toggle=on" : " toggle=off");
            }
            var sprite = go.GetComponent<Image>() != null ? go.GetComponent<Image>().sprite : go.GetComponent<SpriteRenderer>() != null ? go.GetComponent<SpriteRenderer>().sprite : null;
            if (sprite != null)
            {
                output.Append(" sprite=").Append(sprite.name);
            }
            if (!inCanvas)
            {
                var p = go.transform.position;
                output.Append(" at=").Append(p.x.ToString("F2", CultureInfo.InvariantCulture)).Append(',').Append(p.y.ToString("F2", CultureInfo.InvariantCulture));
            }
            output.AppendLine();
            foreach (var child in go.transform.children.ToArray())
            {
                ShowTree(child.go, depth + 1, inCanvas, output);
            }
        }

        void Click(string path, StringBuilder output)
        {
            var go = Require(path, output);
            if (go == null)
            {
                return;
            }
            var button = go.GetComponent<Button>();
            var toggle = go.GetComponent<Toggle>();
            if (button == null && toggle == null)
            {
                output.AppendLine("! no Button or Toggle at " + path);
            }
            else
            {
                Guard(() =>
                {
                    if (button != null)
                    {
                        button.onClick.Invoke();
                    }
                    else
                    {
                        toggle.Click();
                    }
                });
            }
        }

        void Type(string path, string text, StringBuilder output)
        {
            var go = Require(path, output);
            var field = go == null ? null : go.GetComponent<InputField>();
            if (go != null && field == null)
            {
                output.AppendLine("! no InputField at " + path);
            }
            else if (field != null)
            {
                field.text = text;
            }
        }

        void Contact(string[] args, bool begin, StringBuilder output)
        {
            if (args.Length < 2)
            {
                output.AppendLine("! usage: touch|untouch BODY COLLIDER");
                return;
            }
            var body = Require(args[0], output);
            var other = Require(args[1], output);
            if (body != null && other != null && !Physics2DContacts.Contact(body, other, begin))
            {
                output.AppendLine("! no enabled collider at " + args[1]);
            }
        }

        void Scroll(string[] args, StringBuilder output)
        {
            float y;
            if (args.Length < 2 || !float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            {
                output.AppendLine("! usage: scroll PATH Y");
                return;
            }
            var go = Require(args[0], output);
            var scroll = go == null ? null : go.GetComponent<ScrollRect>();
            if (go != null && scroll == null)
            {
                output.AppendLine("! no ScrollRect at " + args[0]);
            }
            else if (scroll != null)
            {
                scroll.verticalNormalizedPosition = y;
                Guard(() => scroll.onValueChanged.Invoke(new Vector2(0, y)));
            }
        }

        // A script's exception is logged and the game goes on, as in Unity.
        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        // The start: about 60 frames a second in real time; commands read from input on a background
        // thread run between frames, one a frame; `wait S` holds the next command for S seconds of
        // frames; the end of input acts as quit. Returns once the game has quit.
        public void RunConsole(TextReader input, TextWriter output)
        {
            var commands = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    commands.Add(line);
                }
                commands.Add("quit");
            }) { IsBackground = true }.Start();
            var clock = Stopwatch.StartNew();
            int waitFrames = 0;
            for (long frame = 1; !HasQuit; frame++)
            {
                string line;
                if (waitFrames > 0)
                {
                    waitFrames--;
                }
                else if (commands.TryTake(out line))
                {
                    line = line.Trim();
                    if (line.StartsWith("wait ") || line == "wait")
                    {
                        waitFrames = WaitFrames(line.Substring(4));
                    }
                    else
                    {
                        output.Write(Execute(line));
                        output.Flush();
                    }
                }
                Frame();
                var ahead = frame * 1000.0 / 60 - clock.Elapsed.TotalMilliseconds;
                if (ahead > 0)
                {
                    Thread.Sleep((int)ahead);
                }
            }
        }
    }
}
