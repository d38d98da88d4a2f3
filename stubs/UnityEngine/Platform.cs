// Stand-in for the Unity engine (headless player): the application, resources, PlayerPrefs, WWW,
// the Android bridge and PNG encoding.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxPlayer = 13, Android = 11, IPhonePlayer = 8 }

    // A desktop player: not Android, not iPhone, not the editor.
    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; }
        public static string persistentDataPath { get; internal set; } = DefaultDataPath();
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        internal static string DefaultDataPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "HeadlessPlayer");
        }

        public static void OpenURL(string url) { HeadlessPlayer.Print("open URL: " + url); }
    }

    public static class Resources
    {
        // What the host registered for that path, else null, as for an asset that isn't there.
        public static T Load<T>(string path) where T : Object { return HeadlessPlayer.LoadAsset(path) as T; }
    }

    // Kept in memory; Save writes them to a file under persistentDataPath, read back at start.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values = new Dictionary<string, string>();
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Load()
        {
            _values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(_values));
        }

        // Values are kept with their type, so a key read as another type gives the default.
        static string Get(string key, char type)
        {
            string v;
            return _values.TryGetValue(key, out v) && v[0] == type ? v.Substring(2) : null;
        }

        public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
        public static void SetInt(string key, int value) { _values[key] = "i:" + value; }
        public static void SetString(string key, string value) { _values[key] = "s:" + value; }
        public static void DeleteAll() { _values.Clear(); }
    }

    // Opens file:// addresses; anything else reports an error.
    public class WWW
    {
        public bool isDone { get { return true; } }
        public string error { get; private set; }

        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : null;
            if (path == null) error = "Unsupported URL";
            else if (!File.Exists(path)) error = "Couldn't open file " + path;
        }

        // Nothing is held open here: the file was only looked up.
        public void Dispose() { }
    }

    // Only the Android branches reach these, and they never run on this desktop player.
    public class AndroidJavaObject
    {
        public T GetStatic<T>(string fieldName) { throw new PlatformNotSupportedException("AndroidJavaObject is only available on Android"); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }

    static class Png
    {
        public static byte[] Encode(int width, int height, byte[] rgba)
        {
            MemoryStream raw = new MemoryStream();
            // PNG rows run top down, Unity's bottom up; each row starts with filter type 0.
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                raw.Write(rgba, y * width * 4, width * 4);
            }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            Put(header, 0, width);
            Put(header, 4, height);
            header[8] = 8;  // bit depth
            header[9] = 6;  // RGBA
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Put(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            Put(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
            foreach (byte b in data) crc = Crc(crc, b);
            byte[] tail = new byte[4];
            Put(tail, 0, (int)~crc);
            s.Write(tail, 0, 4);
        }

        static uint Crc(uint crc, byte b)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            return crc;
        }
    }
}
