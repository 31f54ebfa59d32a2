// Stand-in of the Unity engine: Resources (files of Resources/ beside the running assembly), TextAsset and AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Loads files from the Resources folder as textures, sprites, sounds, prefabs or text, and
    /// gives placeholder assets where Unity would find nothing.
    /// </summary>
    public class TextAsset : Object
    {
        readonly byte[] data;

        internal TextAsset(string name, byte[] data)
        {
            this.name = name;
            this.data = data;
        }

        public string text => new StreamReader(new MemoryStream(data), System.Text.Encoding.UTF8, true).ReadToEnd();
        public byte[] bytes => data;
    }

    public sealed class AssetBundle : Object
    {
        // The bundle's content is not known here: it holds no assets.
        public Object[] LoadAll(Type type) => new Object[0];
        public void Unload(bool unloadAllLoadedObjects) => destroyed |= unloadAllLoadedObjects;
    }

    public sealed class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg" };

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (typeof(Component).IsAssignableFrom(type)) return (Load(path, typeof(GameObject)) as GameObject)?.GetComponent(type);
            var key = path + "|" + type.FullName;
            if (loaded.TryGetValue(key, out var cached) && cached != null) return cached;
            var file = FindFile(path);
            var name = Path.GetFileName(path);
            // A path with no file still yields a placeholder of the requested type, while Unity's
            // Load returns null. A null result is not cached, so the next call looks again.
            var asset = file != null ? FromFile(file, type, name) : Placeholders.Asset(type == typeof(Object) ? Placeholders.TypeOfPath(path) : type, name);
            if (asset != null) loaded[key] = asset;
            return asset;
        }

        public static ResourceRequest LoadAsync(string path) =>
            AsyncOperation.NextFrame(new ResourceRequest { assetField = Load(path) });

        // The assets of the files in the folder at path, or of the file at path. Sprites: a missing texture is a blank one imported
        // as a single sprite (named after the file); a sprite sheet's data file "<path>.sheet" names its sprites, one a line.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path);
            var file = FindFile(path);
            if (file != null && file.EndsWith(".sheet") && typeof(T) == typeof(Sprite))
                return File.ReadAllLines(file).Where(n => n.Trim() != "").Select(n => (T)Placeholders.Asset(typeof(Sprite), n.Trim())).ToArray();
            if (file == null && !Directory.Exists(dir) && typeof(T) == typeof(Sprite))
                return new[] { (T)Placeholders.Asset(typeof(Sprite), Path.GetFileName(path)) };
            var files = Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).ToArray()
                : file != null ? new[] { file } : new string[0];
            return files.Select(f => FromFile(f, typeof(T), Path.GetFileNameWithoutExtension(f))).OfType<T>().ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object => World.Components(true).OfType<T>().ToArray();

        public static AsyncOperation UnloadUnusedAssets() => AsyncOperation.NextFrame(new AsyncOperation());

        internal static void Reset() => loaded.Clear();

        // A path without extension names the file with any extension (matched without regard to case, as on the devices).
        static string FindFile(string path)
        {
            var full = Path.Combine(Root, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var wanted = Path.GetFileName(full);
            var files = Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).ToArray();
            return files.FirstOrDefault(f => Path.GetFileName(f) == wanted || Path.GetFileNameWithoutExtension(f) == wanted)
                ?? files.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), wanted, StringComparison.OrdinalIgnoreCase));
        }

        static Object FromFile(string file, Type type, string name)
        {
            var data = File.ReadAllBytes(file);
            if (imageExtensions.Contains(Path.GetExtension(file).ToLowerInvariant()) && type != typeof(TextAsset))
            {
                var texture = new Texture2D(2, 2) { name = name };
                texture.LoadImage(data);
                if (type != typeof(Sprite)) return texture;
                var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                sprite.name = name;
                return sprite;
            }
            var ext = Path.GetExtension(file).ToLowerInvariant();
            if (ext == ".wav" && (type == typeof(AudioClip) || type == typeof(Object))) return WWW.ClipFromWav(name, data, false);
            if (ext == ".prefab" && (type == typeof(GameObject) || type == typeof(Object))) return Placeholders.PrefabFromFile(name, data);
            if (ext == ".prefab" || ext == ".ttf" || ext == ".otf" || ext == ".mat" || ext == ".sheet") return Placeholders.Asset(type == typeof(Object) ? Placeholders.TypeOfPath(file) : type, name);
            return type == typeof(TextAsset) || type == typeof(Object) ? new TextAsset(name, data) : Placeholders.Asset(type, name);
        }
    }
}
