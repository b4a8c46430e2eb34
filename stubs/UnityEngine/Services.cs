// Stand-in for the Unity engine's services: Time, Debug, Application, PlayerPrefs (kept in a file
// in the save folder), Input (set by the host each frame), Resources (read from Resources/ beside
// the running assembly), the assets it returns (TextAsset, AudioClip, Sprite, Font) and
// AudioSource, which plays nothing but keeps its state and prints each clip it starts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        internal static void Advance(float seconds)
        {
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            time += deltaTime;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString());
        public static void LogWarning(object message) => Engine.Print("Warning: " + message);
        public static void LogError(object message) => Engine.Print("Error: " + message);
        public static void LogException(Exception e)
        {
            // Besides printing, the exception is kept in Engine.Errors, which Unity's LogException
            // does not do.
            Engine.Errors.Add(e);
            Engine.Print("Exception: " + e);
        }
    }

    public static class Application
    {
        /// <summary>The save folder: the setting SAVE_DIR (an environment variable), else ~/.local/share/musicgame.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("SAVE_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "musicgame");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string bundleIdentifier => System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name;
        public static RuntimePlatform platform =>
            OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage
        {
            get
            {
                string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                foreach (SystemLanguage l in Enum.GetValues(typeof(SystemLanguage)))
                    if (l != SystemLanguage.Unknown && new CultureInfo(LanguageCode(l)).TwoLetterISOLanguageName == code) return l;
                return SystemLanguage.Unknown;
            }
        }
        static string LanguageCode(SystemLanguage l) => l switch
        {
            SystemLanguage.Chinese => "zh", SystemLanguage.English => "en", SystemLanguage.French => "fr", SystemLanguage.German => "de",
            SystemLanguage.Italian => "it", SystemLanguage.Japanese => "ja", SystemLanguage.Portuguese => "pt", _ => "es"
        };
        /// <summary>Addresses opened, in order; no browser is started.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();
        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            Engine.Print("OpenURL: " + url);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                return values;
            }
        }
        static void Set(string key, string value)
        {
            Values[key] = value;
            // Every Set rewrites the whole file at once, while Unity keeps changes in memory until
            // PlayerPrefs.Save or a normal quit.
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
        /// <summary>Host: the key goes down in the next frame.</summary>
        public static void PressKey(KeyCode key) { down.Add(key); held.Add(key); }
        /// <summary>Host: the key comes up in the next frame.</summary>
        public static void ReleaseKey(KeyCode key) { up.Add(key); held.Remove(key); }
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// Only Vertical gives a value here, exactly -1, 0 or 1 from the arrow keys held, while
        /// Unity's input manager smooths the value over frames.
        /// </summary>
        public static float GetAxis(string axis) =>
            axis == "Vertical" ? (held.Contains(KeyCode.UpArrow) ? 1f : 0f) - (held.Contains(KeyCode.DownArrow) ? 1f : 0f) : 0f;
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if ((type == typeof(Object) || type == typeof(GameObject)) && Engine.LoadPrefab(path) is GameObject prefab) return prefab;
            if (cache.TryGetValue((path, type), out var cached)) return cached;
            string dir = Path.GetDirectoryName(Path.Combine(Root, path)), stem = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            foreach (var file in Directory.GetFiles(dir, stem + ".*").OrderBy(f => f))
            {
                if (Path.GetFileNameWithoutExtension(file) != stem) continue;
                Object asset = FromFile(file, type);
                if (asset == null) continue;
                asset.name = stem;
                return cache[(path, type)] = asset;
            }
            return null;
        }

        static Object FromFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            // A ScriptableObject comes back as a new default instance with the file left unread,
            // unlike Unity, which returns the asset with its saved fields.
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return ScriptableObject.CreateInstance(type);
            if ((ext == ".json" || ext == ".txt") && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllText(file));
            if (ext == ".wav" && type.IsAssignableFrom(typeof(AudioClip))) return AudioClip.FromWav(File.ReadAllBytes(file));
            // A .png gives a Sprite without pixels or size, while Unity loads the imported image.
            if (ext == ".png" && type.IsAssignableFrom(typeof(Sprite))) return new Sprite();
            return null;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    // A blank placeholder image: its border is zero (it has no slicing).
    public class Sprite : Object { public Vector4 border; }
    public class Font : Object { }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        // The length comes from the WAV header: the data chunk's size over the byte rate.
        internal static AudioClip FromWav(byte[] b)
        {
            int byteRate = BitConverter.ToInt32(b, 28), pos = 12, dataSize = 0;
            while (pos + 8 <= b.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, pos, 4);
                int size = BitConverter.ToInt32(b, pos + 4);
                if (id == "data") { dataSize = size; break; }
                pos += 8 + size + (size & 1);
            }
            return new AudioClip { length = byteRate > 0 ? (float)dataSize / byteRate : 0 };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        float delay = -1, elapsed;
        bool paused;
        internal static readonly List<AudioSource> playing = new List<AudioSource>();
        /// <summary>Names of the clips started, in order, for tests.</summary>
        public static readonly List<string> Started = new List<string>();

        public bool isPlaying => !paused && playing.Contains(this) && (delay > 0 || loop || clip == null || elapsed < clip.length);
        public void Play() => PlayDelayed(0);
        public void PlayDelayed(float seconds)
        {
            paused = false;
            elapsed = 0;
            delay = seconds;
            if (!playing.Contains(this)) playing.Add(this);
            if (delay <= 0) Begin();
        }
        public void Stop() { playing.Remove(this); paused = false; }
        public void Pause() => paused = true;
        public void UnPause() => paused = false;

        void Begin()
        {
            delay = 0;
            string n = clip == null ? "(no clip)" : clip.name;
            Started.Add(n);
            Engine.Print("Sound: " + n + (loop ? " (loop)" : "") + (volume != 1f ? " at volume " + volume : ""));
        }

        // Audio runs in real time: a paused game (time scale 0) does not stop a playing clip.
        internal static void EngineStep()
        {
            float dt = Time.unscaledDeltaTime;
            foreach (var s in playing.ToList())
            {
                if (s.destroyed) { playing.Remove(s); continue; }
                if (s.paused) continue;
                if (s.delay > 0) { if ((s.delay -= dt) <= 0) s.Begin(); continue; }
                s.elapsed += dt;
                if (!s.loop && s.clip != null && s.elapsed >= s.clip.length) playing.Remove(s);
            }
        }
    }
}
