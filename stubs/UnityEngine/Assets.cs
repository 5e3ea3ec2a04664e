// Stand-in for Unity's engine (UnityEngine.ScriptableObject, TextAsset, Resources): assets, loaded from the repo's src/Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        TextAsset() => data = new byte[0];
        internal TextAsset(byte[] bytes) => data = bytes;
        public byte[] bytes => data;
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public override string ToString() => text;
    }

    public static class Resources
    {
        static string root;
        internal static string Root
        {
            get
            {
                if (root is not null) return root;
                root = Environment.GetEnvironmentVariable("PELTETO_RESOURCES");
                for (var d = new DirectoryInfo(AppContext.BaseDirectory); root is null && d is not null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources"))) root = Path.Combine(d.FullName, "src", "Resources");
                return root ??= "";
            }
        }

        static string FindFile(string path)
        {
            if (Root.Length == 0) return null;
            var full = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(full);
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault();
        }

        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        static Object LoadFile(string file, Type type)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (!file.EndsWith(".prefab")) return null;
                if (!prefabs.TryGetValue(file, out var go))
                    prefabs[file] = go = EngineLoop.CreatePrefab(Path.GetFileNameWithoutExtension(file), File.ReadAllText(file), p => Load<GameObject>(p));
                return type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            if (file.EndsWith(".asset")) return EngineLoop.CreateAsset(File.ReadAllText(file));
            if (!typeof(TextAsset).IsAssignableFrom(type) && type != typeof(Object)) return null;
            // Any other file, images included, becomes a TextAsset of its raw bytes, where Unity
            // imports only text and .bytes files as TextAssets.
            return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            var f = FindFile(path);
            return f is null ? null : LoadFile(f, systemTypeInstance);
        }
        /// <summary>
        /// Empty here; Unity frees the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        /// <summary>
        /// Finished at once here, where Unity unloads in the background.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
    }
}
