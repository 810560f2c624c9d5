// Part of the Unity engine stand-in: Resources (read from src/Resources), the layout files (*.layout)
// that stand in for prefabs and the scene, and the assets Sprite, Texture2D, TextAsset, AudioClip.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using StbImageSharp;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Loads assets straight from files under src/Resources at the project root, not from Unity's
    /// built asset data. The file extension picks the asset kind, and each asset is cached by file
    /// and kind. Layouts parsed by Layout take the place of prefabs. The asset classes keep only
    /// text, sizes or a length, never pixels or samples.
    /// </summary>
    public static class Resources
    {
        static readonly string[] Extensions = { ".layout", ".json", ".txt", ".png", ".wav" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Root
        {
            get { return Path.Combine(Application.projectRoot, "src", "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        static Object Load(string path, Type type)
        {
            foreach (var ext in Extensions)
            {
                var file = Path.Combine(Root, path + ext);
                var asset = File.Exists(file) ? Asset(file, type) : null;
                if (asset != null)
                {
                    return asset;
                }
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path);
            return !Directory.Exists(dir) ? new T[0] : Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Asset(f, typeof(T))).Where(a => a != null).Cast<T>().ToArray();
        }

        static Object Asset(string file, Type type)
        {
            var ext = Path.GetExtension(file).ToLowerInvariant();
            var kind = ext == ".layout" ? typeof(GameObject) : ext == ".json" || ext == ".txt" ? typeof(TextAsset) : ext == ".wav" ? typeof(AudioClip)
                : ext == ".png" ? (type == typeof(Sprite) ? typeof(Sprite) : typeof(Texture2D)) : null;
            if (kind == null || !type.IsAssignableFrom(kind))
            {
                return null;
            }
            var key = file + "|" + kind.Name;
            Object asset;
            if (!cache.TryGetValue(key, out asset))
            {
                if (kind == typeof(GameObject))
                {
                    asset = Layout.Load(file).FirstOrDefault();
                }
                else if (kind == typeof(TextAsset))
                {
                    asset = new TextAsset(File.ReadAllText(file));
                }
                else if (kind == typeof(AudioClip))
                {
                    asset = new AudioClip(WavLength(File.ReadAllBytes(file)));
                }
                else if (kind == typeof(Sprite))
                {
                    var texture = (Texture2D)Asset(file, typeof(Texture2D));
                    asset = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                }
                else
                {
                    var texture = new Texture2D(2, 2);
                    texture.LoadImage(File.ReadAllBytes(file));
                    asset = texture;
                }
                if (asset != null)
                {
                    asset.name = Path.GetFileNameWithoutExtension(file);
                }
                cache[key] = asset;
            }
            return asset;
        }

        // Seconds of sound in a RIFF WAVE file: the data chunk's size over the format's byte rate.
        static float WavLength(byte[] b)
        {
            int byteRate = 0;
            for (int pos = 12; pos + 8 <= b.Length;)
            {
                var id = Encoding.ASCII.GetString(b, pos, 4);
                int size = BitConverter.ToInt32(b, pos + 4);
                if (id == "fmt ")
                {
                    byteRate = BitConverter.ToInt32(b, pos + 16);
                }
                else if (id == "data")
                {
                    return byteRate > 0 ? (float)size / byteRate : 0;
                }
                pos += 8 + size + (size & 1);
            }
            return 0;
        }
    }

    // A layout: one object a line, two spaces of indent per level, '#' starts a comment; a line is
    // `Name [Component ...] [tag=Tag] [at=x,y] [trigger] [inactive]` (at= is the local position).
    internal static class Layout
    {
        static Dictionary<string, Type> componentTypes;

        internal static List<GameObject> Load(string file)
        {
            var roots = new List<GameObject>();
            var stack = new List<GameObject>();
            var lines = File.ReadAllLines(file);
            for (int n = 0; n < lines.Length; n++)
            {
                var line = lines[n].Split('#')[0].TrimEnd();
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                int depth = (line.Length - line.TrimStart(' ').Length) / 2;
                if (depth > stack.Count)
                {
                    throw new FormatException(file + ":" + (n + 1) + ": indented deeper than its parent");
                }
                var tokens = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                var go = new GameObject(tokens[0], true);
                foreach (var token in tokens.Skip(1))
                {
                    if (token.StartsWith("tag="))
                    {
                        go.tag = token.Substring(4);
                    }
                    else if (token.StartsWith("at="))
                    {
                        var xy = token.Substring(3).Split(',');
                        go.transform.localPosition = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0);
                    }
                    else if (token == "inactive")
                    {
                        go.activeFlag = false;
                    }
                    else if (token != "trigger")
                    {
                        var type = ComponentType(token);
                        if (type == null)
                        {
                            Debug.LogError(file + ":" + (n + 1) + ": no component named " + token);
                        }
                        else
                        {
                            go.AddRaw(type);
                        }
                    }
                }
                foreach (var c in go.GetComponents<Collider2D>())
                {
                    c.isTrigger = tokens.Contains("trigger");
                }
                stack.RemoveRange(depth, stack.Count - depth);
                if (depth == 0)
                {
                    roots.Add(go);
                }
                else
                {
                    go.transform.parentT = stack[depth - 1].transform;
                    stack[depth - 1].transform.children.Add(go.transform);
                }
                stack.Add(go);
            }
            // A layout cannot hold references: a Toggle joins the ToggleGroup on its parent.
            foreach (var toggle in roots.SelectMany(r => r.GetComponentsInChildren<Toggle>(true)))
            {
                toggle.group = toggle.transform.parent == null ? null : toggle.transform.parent.GetComponent<ToggleGroup>();
            }
            return roots;
        }

        // Component classes by simple name, from the engine stand-in and then the game's scripts.
        static Type ComponentType(string name)
        {
            if (componentTypes == null)
            {
                componentTypes = new Dictionary<string, Type>();
                var assemblies = new List<Assembly> { typeof(Object).Assembly };
                try
                {
                    assemblies.Add(Assembly.Load("Assembly-CSharp"));
                }
                catch (IOException)
                {
                    Debug.LogWarning("Assembly-CSharp not found: layouts can name engine components only");
                }
                foreach (var t in assemblies.SelectMany(a => a.GetTypes()))
                {
                    if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !componentTypes.ContainsKey(t.Name))
                    {
                        componentTypes[t.Name] = t;
                    }
                }
            }
            Type type;
            return componentTypes.TryGetValue(name, out type) ? type : null;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public class AudioClip : Object
    {
        internal AudioClip(float length)
        {
            this.length = length;
        }

        public float length { get; private set; }
    }

    public enum FilterMode
    {
        /// <summary>
        /// Only Bilinear is defined here; Unity's FilterMode also has Point and Trilinear.
        /// </summary>
        Bilinear = 1,
    }

    public enum TextureWrapMode
    {
        /// <summary>
        /// Only Clamp is defined here; Unity's TextureWrapMode also has Repeat, Mirror and
        /// MirrorOnce.
        /// </summary>
        Clamp = 1,
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Decodes PNG, JPEG or GIF data; the texture takes the image's size.
        public bool LoadImage(byte[] data)
        {
            try
            {
                // Only the width and height are kept and the decoded pixels are dropped, unlike
                // Unity, whose texture holds the loaded pixels. Unity's LoadImage reads PNG and
                // JPG only, while this decoder may also accept other formats such as GIF.
                var image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
                width = image.Width;
                height = image.Height;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Rect and pivot are ignored, so the sprite always stands for the whole texture,
            // unlike Unity, where they set the sprite's area and pivot.
            return new Sprite { texture = texture };
        }
    }
}
