// Stand-in for the engine's Resources and asset types: text assets from Resources/ beside the assembly, prefabs by class name, blank art and audio.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { ".json", ".txt", ".bytes" };
        static readonly Dictionary<string, Type> scripts = new Dictionary<string, Type>();

        /// <summary>The folder the game's Resources are copied to.</summary>
        public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        internal static void ClearCache() { cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            string key = type.FullName + "|" + path;
            Object found;
            if (cache.TryGetValue(key, out found) && found) return found;
            found = Find(path, type);
            if (found != null) cache[key] = found;
            return found;
        }

        static Object Find(string path, Type type)
        {
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string ext in textExtensions)
                {
                    string file = Path.Combine(Folder, path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
                if (type == typeof(TextAsset)) return null;
            }
            if (type == typeof(Object) || type == typeof(GameObject)) return Prefab(path);
            if (typeof(Component).IsAssignableFrom(type)) return Prefab(path, type).GetComponent(type);
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = Path.GetFileName(path);
            return asset;
        }

        /// <summary>A prefab: a GameObject carrying the game class named by the path's last segment and what the start's
        /// prefab table gives that path (and the component a typed load asks for), else blank.</summary>
        static GameObject Prefab(string path, Type asked = null)
        {
            Object cached;
            if (cache.TryGetValue("prefab|" + path, out cached) && cached)
            {
                var prefab = (GameObject)cached;
                if (asked == null || prefab.GetComponent(asked) != null) return prefab;
                cache.Remove("prefab|" + path);
            }
            string name = Path.GetFileName(path);
            Type script = FindScript(name);
            // The table may name the script among its parts (their order is the order Awake and OnEnable run) and a RectTransform.
            var parts = Engine.PrefabParts(path).ToList();
            if (script != null && !parts.Contains(script)) parts.Insert(0, script);
            if (asked != null) parts.Add(asked);
            GameObject go = Engine.MakeObject(name, parts, true, null);
            Engine.FillReferences(go, 0);
            Engine.BuildingPrefab(path, go);
            cache["prefab|" + path] = go;
            return go;
        }

        /// <summary>The script class of that name, looked up once per name: a game class before an engine one.</summary>
        static Type FindScript(string name)
        {
            Type match;
            if (scripts.TryGetValue(name, out match)) return match;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == typeof(Engine).Assembly ? 1 : 0))
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                match = types.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
                if (match != null) break;
            }
            scripts[name] = match;
            return match;
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public class TextAsset : Object
    {
        readonly string content;

        public TextAsset() : this("") { }

        public TextAsset(string text) { content = text; }

        public string text { get { return content; } }

        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(content); } }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T)); }
    }

    /// <summary>Blank audio: no samples, no length.</summary>
    public class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

    /// <summary>A texture of the size asked for; its pixels are not kept.</summary>
    public class Texture2D : Texture
    {
        public Texture2D() { }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }

        public byte[] EncodeToPNG() { return new byte[0]; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture == null ? "" : texture.name };
        }
    }

    public class Material : Object { }

    public class Font : Object { }
}
