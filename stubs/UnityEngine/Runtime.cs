// Stand-in for the Unity engine: logging, application settings, time, input, PlayerPrefs, Resources, the
// camera, assets and web requests on local files. The host's settings come from environment variables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>The host's settings (environment variables; the start and the tests may set them).</summary>
    public static class HostSettings
    {
        static string Env(string name, string fallback) => string.IsNullOrEmpty(Environment.GetEnvironmentVariable(name)) ? fallback : Environment.GetEnvironmentVariable(name);
        /// <summary>PLAYER_DATA: Application.persistentDataPath.</summary>
        public static string DataPath = Path.GetFullPath(Env("PLAYER_DATA", "PlayerData"));
        /// <summary>PLAYER_ONLINE: "0" makes Application.internetReachability NotReachable.</summary>
        public static bool Online = Env("PLAYER_ONLINE", "1") != "0";
        /// <summary>PLAYER_MIC_WAV: the WAV file the microphone device gives.</summary>
        public static string MicWav = Env("PLAYER_MIC_WAV", "");
        /// <summary>PLAYER_S3_FOLDER: the folder that holds one folder per S3 bucket.</summary>
        public static string S3Folder = Path.GetFullPath(Env("PLAYER_S3_FOLDER", Path.Combine(DataPath, "..", "S3")));
        /// <summary>PLAYER_VIDEO_FOLDER: the folder that holds one folder of video files per video id.</summary>
        public static string VideoFolder = Path.GetFullPath(Env("PLAYER_VIDEO_FOLDER", Path.Combine(DataPath, "..", "Videos")));
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        void Log(object message);
    }

    public static class Debug
    {
        class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
            public void Log(object message) { if (logEnabled) Console.WriteLine(message); }
        }
        public static ILogger unityLogger { get; } = new Logger();
        public static void Log(object message) => unityLogger.Log(message);
        /// <summary>
        /// Errors go straight to standard error and skip unityLogger, so setting logEnabled to
        /// false does not silence them here, unlike Unity, where it silences all Debug output.
        /// </summary>
        public static void LogWarning(object message) => unityLogger.Log(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
        public static void LogException(Exception e) => Engine.Report(e);
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        public static string persistentDataPath => HostSettings.DataPath;
        public static NetworkReachability internetReachability => HostSettings.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        /// <summary>
        /// Fixed values: this stub always reports a Linux desktop player, whatever host it runs on,
        /// where Unity reports the real platform.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform => false;
        /// <summary>The host opens the address; here it is printed.</summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
        public static void Quit() => Engine.Quit();
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        internal static void Reset() { time = 0; deltaTime = 0; unscaledDeltaTime = 0; timeScale = 1; }
        internal static void Advance(float seconds)
        {
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            time += deltaTime;
        }
    }

    public static class Input
    {
        static readonly HashSet<string> buttonsDown = new HashSet<string>();
        static bool mouse, mouseDown, mouseUp;
        public static Vector3 mousePosition;
        internal static void Reset() { buttonsDown.Clear(); mouse = mouseDown = mouseUp = false; mousePosition = Vector3.zero; }
        /// <summary>Presses a virtual button for the next frame.</summary>
        public static void PressButton(string name) => buttonsDown.Add(name);
        internal static void SetMouse(bool down)
        {
            if (down && !mouse) mouseDown = true;
            if (!down && mouse) mouseUp = true;
            mouse = down;
        }
        internal static void EndFrame() { buttonsDown.Clear(); mouseDown = mouseUp = false; }
        /// <summary>
        /// Any name counts as a button here; Unity throws an ArgumentException for a name that is
        /// not set up in the Input Manager.
        /// </summary>
        public static bool GetButtonDown(string name) => buttonsDown.Contains(name);
        /// <summary>
        /// Only the left button (0) is modelled, so the right and middle buttons always read false,
        /// unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouse;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
    }

    /// <summary>Kept in a file in the data folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(HostSettings.DataPath, "PlayerPrefs.txt");

        internal static void Reload()
        {
            values = new Dictionary<string, string>();
            if (File.Exists(FilePath))
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                }
        }

        static Dictionary<string, string> Values { get { if (values == null) Reload(); return values; } }

        public static void Save()
        {
            Directory.CreateDirectory(HostSettings.DataPath);
            File.WriteAllLines(FilePath, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
        }

        /// <summary>
        /// Every change is written to the file at once, whereas Unity writes preferences to disk on
        /// Save or when the application quits.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetFloat(string key, float value) => Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int fallback = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : fallback;
        public static float GetFloat(string key, float fallback = 0) => Values.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : fallback;
        public static string GetString(string key, string fallback = "") => Values.TryGetValue(key, out string v) ? v : fallback;
    }

    public class TextAsset : Object
    {
        public byte[] bytes;
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
    }

    /// <summary>Loads from the Resources folder shipped beside the program: WAV files as AudioClips, other files as TextAssets.</summary>
    public static class Resources
    {
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        static Object LoadFile(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (Path.GetExtension(file).Equals(".wav", StringComparison.OrdinalIgnoreCase)) return WavFile.Read(file);
            return new TextAsset { name = name, bytes = File.ReadAllBytes(file) };
        }

        public static Object[] LoadAll(string path)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal).Select(LoadFile).ToArray();
        }

        public static Object Load(string path, Type type)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path) && !f.EndsWith(".meta"));
            Object o = file == null ? null : LoadFile(file);
            return o != null && type.IsInstanceOfType(o) ? o : null;
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>Every live component of the type, on active and inactive objects.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type) => Engine.Objects.SelectMany(o => o.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
    }

    public class Sprite : Object { }
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }
    public class Texture2D : Texture
    {
        readonly Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color GetPixel(int x, int y) => pixels[Math.Max(0, Math.Min(height - 1, y)) * width + Math.Max(0, Math.Min(width - 1, x))];
        /// <summary>
        /// Does nothing: the pixels live only in the array, where Unity uploads them to the GPU.
        /// </summary>
        public void Apply() { }
    }

    /// <summary>A plain camera: one world unit is 100 pixels on a 1920x1080 screen centred on the camera.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// A plain field that the host or scene code sets; Unity's Camera.main looks up the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main;
        public float pixelWidth = 1920, pixelHeight = 1080;
        public float aspect => pixelWidth / pixelHeight;
        const float PixelsPerUnit = 100f;
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(l.x * PixelsPerUnit + pixelWidth / 2, l.y * PixelsPerUnit + pixelHeight / 2, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var l = new Vector3((s.x - pixelWidth / 2) / PixelsPerUnit, (s.y - pixelHeight / 2) / PixelsPerUnit, s.z);
            return transform.position + transform.rotation * l;
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last played on each layer.</summary>
        public readonly Dictionary<int, string> states = new Dictionary<int, string>();
        public void Play(string stateName, int layer) => states[layer] = stateName;
    }

    public class Collider : Component
    {
        public Vector3 size = Vector3.one;
        /// <summary>Whether a screen point falls on this collider, seen from the main camera.</summary>
        internal bool Hit(Vector2 screen)
        {
            if (Camera.main == null) return false;
            Vector3 c = Camera.main.WorldToScreenPoint(transform.position);
            Vector3 s = Vector3.Scale(size, transform.lossyScale) * 50f;
            return Math.Abs(screen.x - c.x) <= s.x && Math.Abs(screen.y - c.y) <= s.y;
        }
    }
    public class BoxCollider : Collider { }

    /// <summary>A request on a local file (file:// address or path).</summary>
    public class WWW : IDisposable
    {
        public readonly string url;
        public byte[] bytes { get; }
        public string error { get; }
        public bool isDone => true;
        public string text => bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes);
        /// <summary>
        /// Only local files are read, at once, and a web address or a missing file gives the error
        /// 404 Not Found, where Unity fetches over HTTP.
        /// </summary>
        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else error = "404 Not Found";
        }
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal AudioClip clip;
    }

    public class DownloadHandlerAudioClip : DownloadHandler
    {
        public static AudioClip GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAudioClip)?.clip;
    }

    public class UnityWebRequest : IDisposable
    {
        public string url;
        public string error { get; private set; }
        public bool isNetworkError => error != null;
        public bool isHttpError => false;
        public bool isDone { get; private set; }
        public DownloadHandler downloadHandler;

        /// <summary>Reads the local file; the caller resumes on the next frame.</summary>
        public AsyncOperation Send()
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            // Reads synchronously, so the request is done before Send returns, unlike Unity's
            // asynchronous request; only an audio-clip handler gets content.
            try { if (downloadHandler is DownloadHandlerAudioClip d) d.clip = WavFile.Read(path); }
            catch (Exception e) { error = e.Message; }
            isDone = true;
            return new AsyncOperation();
        }
        public AsyncOperation SendWebRequest() => Send();
        public void Dispose() { }
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) => new UnityWebRequest { url = uri, downloadHandler = new DownloadHandlerAudioClip() };
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Only logs the name; no scene is loaded or unloaded, unlike Unity.
        /// </summary>
        public static void LoadScene(string name) => Debug.Log("LoadScene " + name);
        public static void LoadScene(int index) => Debug.Log("LoadScene " + index);
    }
}
