// Stand-in for the Unity engine's services: Application, Debug, PlayerPrefs, Resources, JsonUtility, device info, Java bridge, WWW, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Always reports Android and never the editor, whatever machine runs the code; Unity
        /// reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static string unityVersion => "2017.4.0f1";
        public static string identifier => "com.example.wordsearch";
        public static string dataPath => AppContext.BaseDirectory;
        public static string persistentDataPath
        {
            get
            {
                // The folder comes from the WORDSEARCH_DEVICE environment variable, else a
                // .wordsearch/device folder in the user profile, and is created on each read;
                // Unity uses a fixed per-platform folder.
                var p = Environment.GetEnvironmentVariable("WORDSEARCH_DEVICE");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".wordsearch", "device");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>
        /// Only prints the address to the console; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
        /// <summary>
        /// Only sets EngineHost.QuitRequested; Unity closes the player.
        /// </summary>
        public static void Quit() => EngineHost.QuitRequested = true;
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        sealed class Logger : ILogger { public bool logEnabled { get; set; } = true; }
        public static ILogger unityLogger { get; } = new Logger();
        static void Write(string kind, object message)
        {
            // Messages go to standard error only when WORDSEARCH_LOG is "1", and any context
            // object is dropped; Unity logs every message while logEnabled holds.
            if (unityLogger.logEnabled && Environment.GetEnvironmentVariable("WORDSEARCH_LOG") == "1")
                Console.Error.WriteLine(kind + message);
        }
        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
    }

    // Kept as "type:value" strings in a JSON file in persistentDataPath, saved on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string file;
        static Dictionary<string, string> Values
        {
            get { if (values == null) Load(); return values; }
        }
        internal static void Load()
        {
            file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
            values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
        }
        static string Get(string key, char kind) => Values.TryGetValue(key, out var v) && v[0] == kind ? v.Substring(2) : null;
        /// <summary>
        /// Unlike Unity, which keeps changes in memory until Save or quit, each set rewrites the
        /// whole file at once.
        /// </summary>
        static void Set(string key, char kind, string v) { Values[key] = kind + ":" + v; Save(); }
        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string s ? int.Parse(s) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, 'f') is string s ? float.Parse(s, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString());
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            lock (Values) File.WriteAllText(file, JsonConvert.SerializeObject(values));
        }
    }

    public static class SystemInfo
    {
        static string idPath, id;
        public static string deviceUniqueIdentifier
        {
            get
            {
                var p = Path.Combine(Application.persistentDataPath, "device_id");
                if (p == idPath) return id;
                // The identifier is a random GUID kept in the data folder, so a different folder
                // gives a different identifier; Unity derives it from the device.
                if (!File.Exists(p)) File.WriteAllText(p, Guid.NewGuid().ToString("N"));
                idPath = p;
                return id = File.ReadAllText(p).Trim();
            }
        }
        public static string deviceModel => "Stand-in Phone";
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.FillNulls(o);
            return o;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
    }

    // Files under the output's Resources/ folder: ScriptableObjects from .json, TextAssets from .json/.txt, Sprites from .png.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            var b = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var name = Path.GetFileName(path);
            if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
            {
                if (!File.Exists(b + ".json")) return null;
                var so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(b + ".json"), so);
                so.name = name;
                return so;
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
                foreach (var ext in new[] { ".json", ".txt", ".bytes" })
                    if (File.Exists(b + ext)) return new TextAsset(File.ReadAllBytes(b + ext)) { name = name };
            if ((type.IsAssignableFrom(typeof(Sprite)) || type.IsAssignableFrom(typeof(Texture2D))) && File.Exists(b + ".png"))
            {
                var tex = new Texture2D(2, 2) { name = name };
                tex.LoadImage(File.ReadAllBytes(b + ".png"));
                if (type == typeof(Texture2D)) return tex;
                return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            return null;
        }
    }

    // Public and [SerializeField] fields only, through Newtonsoft.Json.
    public static class JsonUtility
    {
        sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                Cloner.Fields(t).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField), true)).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };
        public static string ToJson(object obj, bool prettyPrint = false) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            // Creates and fills a ScriptableObject here, where Unity's FromJson throws for types
            // derived from Object and only FromJsonOverwrite accepts them.
            var o = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, o);
            return o;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json)) JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }
    }

    // The phone's Java side with nothing configured: a call answers its last argument when that has the asked type.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        static T Answer<T>(object[] args) => args != null && args.Length > 0 && args[args.Length - 1] is T t ? t : default;
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => Answer<T>(args);
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(args);
        public T GetStatic<T>(string fieldName) => default;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    // Fetched at once on the main thread: file:// from disk, http(s):// GET, or POST with a form; fails while offline.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string url { get; }
        public string error { get; }
        public byte[] bytes { get; } = new byte[0];
        public bool isDone => true;
        public override bool keepWaiting => false;
        public string text => Encoding.UTF8.GetString(bytes);
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            try
            {
                if (url.StartsWith("file://"))
                {
                    var path = Uri.UnescapeDataString(url.Substring(7));
                    if (File.Exists(path)) bytes = File.ReadAllBytes(path);
                    else error = "Couldn't open file " + path;
                    return;
                }
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    error = "Cannot resolve destination host";
                    return;
                }
                var req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (form != null) req.Content = new FormUrlEncodedContent(form.fields);
                using (var resp = client.Send(req))
                {
                    bytes = resp.Content.ReadAsByteArrayAsync().Result;
                    if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.InnerException?.Message ?? e.Message;
            }
        }
        public void Dispose() { }
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
