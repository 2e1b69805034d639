// Stand-in for Unity's platform services: Debug, Application, SystemInfo, PlayerPrefs (a JSON file under
// persistentDataPath), Screen, Input (state the host sets), Android JNI bridge (prints), audio, animation,
// Canvas, Collider2D, VideoPlayer (advances time only), and the placeholder namespaces the scripts import.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// The context argument is dropped here; in Unity it names the object the Editor console
        /// highlights for the message.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        /// <summary>Every exception logged (host and tests read it).</summary>
        public static readonly System.Collections.Generic.List<Exception> exceptions = new System.Collections.Generic.List<Exception>();
        public static void LogException(Exception exception) { exceptions.Add(exception); Console.Error.WriteLine("Exception: " + exception); }
    }

    public static class Application
    {
        /// <summary>Env APP_DATA, default "appdata" under the working directory; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("APP_DATA");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.CurrentDirectory, "appdata");
                p = Path.GetFullPath(p);
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>
        /// A fixed "1.0"; Unity returns the version set in the project's Player Settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
        /// <summary>Polish by default (settable by the host).</summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Polish;
        /// <summary>
        /// Only prints the URL; Unity opens it with the system's default handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
        /// <summary>
        /// Prints and sets Engine.quitting instead of closing the player as Unity does.
        /// </summary>
        public static void Quit() { Console.WriteLine("Application.Quit"); Engine.quitting = true; }
    }

    public static class SystemInfo
    {
        /// <summary>Stable per APP_DATA folder: a hash of its full path.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                // Unity identifies the device; this value changes with the APP_DATA folder, so two
                // folders on one machine look like two devices.
                var h = System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(Application.persistentDataPath));
                return Convert.ToHexString(h).ToLowerInvariant();
            }
        }
        /// <summary>
        /// These values are fixed; Unity reports the real hardware and operating system.
        /// </summary>
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return "PC"; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static int graphicsMemorySize { get { return 1024; } }
        public static string operatingSystem { get { return "Windows 10  (10.0.0) 64bit"; } }
        public static string processorType { get { return "CPU"; } }
        public static int systemMemorySize { get { return 8192; } }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                var path = FilePath;
                if (values != null && loadedFrom == path) return values;
                values = new Dictionary<string, object>();
                loadedFrom = path;
                if (File.Exists(path))
                    using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
                        foreach (var p in doc.RootElement.EnumerateObject())
                        {
                            if (p.Value.ValueKind == JsonValueKind.String) values[p.Name] = p.Value.GetString();
                            else if (p.Value.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) >= 0) values[p.Name] = p.Value.GetSingle();
                            else values[p.Name] = p.Value.GetInt32();
                        }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        /// <summary>
        /// Every setter and delete writes the file at once through Save; Unity keeps changes in
        /// memory until Save is called or the application quits.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                foreach (var kv in Values)
                {
                    if (kv.Value is string) w.WriteString(kv.Key, (string)kv.Value);
                    else if (kv.Value is int) w.WriteNumber(kv.Key, (int)kv.Value);
                    else { w.WritePropertyName(kv.Key); w.WriteRawValue(JsonUtility.Float((float)kv.Value)); }
                }
                w.WriteEndObject();
            }
            File.WriteAllBytes(FilePath, ms.ToArray());
        }
    }

    /// <summary>Screen size; 1920x1080 (a Windows desktop), settable by the host.</summary>
    public static class Screen
    {
        /// <summary>
        /// Unity's Screen.width and height are read-only and report the real window; here the host
        /// sets them.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Input state that the host or tests set: Input.mousePosition = ..., Input.SetMouseButton(0, true),
    /// Input.SetKey(KeyCode.LeftArrow, true), Input.touches = new[] { new Touch { ... } }, Input.mouseScrollDelta = ...</summary>
    public static class Input
    {
        static HashSet<int> buttons = new HashSet<int>();
        static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        /// <summary>
        /// Unity's Input members are read-only and it has no SetMouseButton or SetKey; here all
        /// state stays as the host last set it.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetMouseButton(int button) { return buttons.Contains(button); }
        public static void SetMouseButton(int button, bool down) { if (down) buttons.Add(button); else buttons.Remove(button); }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
    }

    /// <summary>Android JNI bridge: prints each call ("AndroidJava ...") and returns defaults
    /// (a new stand-in object where an AndroidJavaObject is asked for).</summary>
    public class AndroidJavaObject : IDisposable
    {
        internal string className;
        internal AndroidJavaObject(string className, bool print) { this.className = className; }
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Print("new " + className, args);
        }
        static void Print(string what, object[] args)
        {
            var s = new StringBuilder("AndroidJava " + what + "(");
            for (int i = 0; args != null && i < args.Length; i++) s.Append(i > 0 ? ", " : "").Append(args[i] == null ? "null" : args[i].ToString());
            Console.WriteLine(s.Append(")"));
        }
        static T Default<T>(string what)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(what, false);
            return default(T);
        }
        /// <summary>
        /// Unity forwards these calls to Java through JNI; here they only print, and the typed
        /// forms return default values.
        /// </summary>
        public void Call(string methodName, params object[] args) { Print(className + "." + methodName, args); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { Print(className + "." + methodName, args); return Default<ReturnType>(methodName); }
        public void CallStatic(string methodName, params object[] args) { Print(className + "." + methodName, args); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { Print(className + "." + methodName, args); return Default<ReturnType>(methodName); }
        public FieldType GetStatic<FieldType>(string fieldName) { Print(className + "." + fieldName, null); return Default<FieldType>(fieldName); }
        public void Dispose() { }
        public override string ToString() { return className; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, false) { Console.WriteLine("AndroidJava class " + className); }
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        /// <summary>
        /// Prints the clip's name and makes no sound; Stop does nothing.
        /// </summary>
        public void Play() { Console.WriteLine("AudioSource.Play " + (clip != null ? clip.name : name)); }
        public void Stop() { }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
    }
    public struct AnimatorStateInfo { }
    public class RuntimeAnimatorController : Object { }
    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Collider2D : Behaviour { }

    public sealed class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
        public bool pixelPerfect;
    }
}

namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        /// <summary>Length in seconds (settable by the host).</summary>
        public double length { get; set; }
    }

    /// <summary>Plays nothing: while playing, time advances by Time.deltaTime each frame up to the clip's length.</summary>
    public sealed class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public bool isLooping;
        public double time { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; time = 0; }

        void Update()
        {
            if (!isPlaying) return;
            time += Time.deltaTime;
            if (clip != null && time >= clip.length)
            {
                if (isLooping) time = 0;
                else { time = clip.length; isPlaying = false; }
            }
        }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Placeholder: the scripts only import this namespace.</summary>
    public class UnityWebRequest { }
}

namespace UnityEngine.Assertions
{
    /// <summary>Placeholder: the scripts only import this namespace.</summary>
    public static class Assert { }
}
