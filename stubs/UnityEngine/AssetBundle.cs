// Stand-in for Unity's engine (UnityEngine.AssetBundle): a bundle file is a zip archive with one entry per asset,
// named after the asset; an entry loads as a TextAsset, as Resources.Load does here.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        ZipArchive archive;

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) return null;
            try
            {
                return new AssetBundle { archive = ZipFile.OpenRead(path), name = Path.GetFileName(path) };
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }

        ZipArchiveEntry Find(string assetName) => archive?.Entries.FirstOrDefault(e =>
            e.Name.Length > 0 && string.Equals(Path.GetFileNameWithoutExtension(e.Name), assetName, StringComparison.OrdinalIgnoreCase));

        public Object LoadAsset(string assetName, Type type)
        {
            if (!typeof(TextAsset).IsAssignableFrom(type) && type != typeof(Object)) return null;
            var entry = Find(assetName);
            if (entry is null) return null;
            using var stream = entry.Open();
            using var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            return new TextAsset(bytes.ToArray()) { name = Path.GetFileNameWithoutExtension(entry.Name) };
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            archive?.Dispose();
            archive = null;
        }
    }
}
