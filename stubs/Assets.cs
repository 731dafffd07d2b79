// Stand-in for the Unity engine's assets: an asset bundle is a folder, and an asset is the file
// of that base name in it (text, PNG picture or WAV sound). Missing assets give null, as in Unity.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        public string text { get; }

        internal TextAsset(string name, string text) { this.name = name; this.text = text; }
    }

    public sealed class Font : Object { }

    public sealed class AssetBundle : Object
    {
        readonly string folder;

        AssetBundle(string folder) { this.folder = folder; name = Path.GetFileName(folder); }

        internal static AssetBundle Open(string path) => Directory.Exists(path) ? new AssetBundle(path) : null;

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest { assetBundle = Open(path) };

        public T LoadAsset<T>(string name) where T : Object => (T)Load(typeof(T), name);

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => new AssetBundleRequest { asset = Load(typeof(T), name) };

        Object Load(Type type, string assetName)
        {
            string file = Directory.GetFiles(folder).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), assetName, StringComparison.OrdinalIgnoreCase));
            if (file == null) return null;
            if (type == typeof(TextAsset)) return new TextAsset(assetName, File.ReadAllText(file));
            if (type == typeof(AudioClip)) return new AudioClip(assetName, WavLength(File.ReadAllBytes(file)));
            byte[] png = File.ReadAllBytes(file);
            // The PNG header holds the width and height as big-endian integers at bytes 16 and 20.
            int width = (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19];
            int height = (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23];
            var texture = new Texture2D(width, height) { name = assetName };
            if (type == typeof(Texture2D)) return texture;
            var sprite = Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
            sprite.name = assetName;
            return sprite;
        }

        /// <summary>Seconds of a PCM WAV: the data size over the byte rate.</summary>
        static float WavLength(byte[] wav)
        {
            int byteRate = BitConverter.ToInt32(wav, 28);
            for (int i = 12; i + 8 <= wav.Length; i += 8 + BitConverter.ToInt32(wav, i + 4))
            {
                if (wav[i] == 'd' && wav[i + 1] == 'a' && wav[i + 2] == 't' && wav[i + 3] == 'a') return BitConverter.ToInt32(wav, i + 4) / (float)byteRate;
            }
            return 0f;
        }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>No art ships with the game: a resource is a blank placeholder of that name.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Placeholder<T>(path);

        public static T GetBuiltinResource<T>(string path) where T : Object => Placeholder<T>(path);

        static T Placeholder<T>(string path) where T : Object
        {
            Object o = typeof(T) == typeof(Sprite) ? Sprite.Create(new Texture2D(32, 32), new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f)) : new Font();
            o.name = path;
            return (T)o;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
