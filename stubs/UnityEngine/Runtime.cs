// Stands in for the Unity engine: Time, Application, Debug, Screen, SystemInfo, GUI, Gizmos, JsonUtility.
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        static float frameDelta, scaledTime;
        internal static float fixedTime_, levelLoadTime;
        internal static bool inFixedStep;
        public static float time { get { return inFixedStep ? fixedTime_ : scaledTime; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        public static float fixedTime { get { return fixedTime_; } internal set { fixedTime_ = value; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Unlike Unity's wall-clock value, this one only moves when Advance is called. It stays
        /// constant within a frame and ignores time spent between calls.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            frameDelta = dt * timeScale;
            scaledTime += frameDelta;
        }

        internal static void Reset()
        {
            frameDelta = scaledTime = fixedTime_ = levelLoadTime = unscaledTime = unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1;
            fixedDeltaTime = 0.02f;
            inFixedStep = false;
        }
    }

    public enum RuntimePlatform { WindowsPlayer = 2, LinuxPlayer = 13, Android = 11, IPhonePlayer = 8 }

    public static class Application
    {
        /// <summary>
        /// Both paths give the same host folder. In Unity, persistentDataPath is a writable user
        /// folder that is separate from the game's data folder.
        /// </summary>
        public static string persistentDataPath { get { return EngineHost.DataPath; } }
        public static string dataPath { get { return EngineHost.DataPath; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Fixed values replace what Unity would report for the running device, language and build.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static string version { get { return "1.0"; } }
        /// <summary>
        /// Nothing is opened: the address is only kept in EngineHost.OpenedUrls and logged, where
        /// Unity would hand it to the system browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            EngineHost.OpenedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }
        public static void Quit() { EngineHost.Quit(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message); }
        /// <summary>
        /// The context object is dropped. Severity shows only as a text prefix on the same output,
        /// not as a separate log type as in Unity.
        /// </summary>
        public static void Log(object message, Object context) { Write(message); }
        public static void LogWarning(object message) { Write("Warning: " + message); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogError(object message, Object context) { Write("Error: " + message); }
        public static void LogException(Exception e) { Write("Exception: " + e); }
        public static void LogFormat(string format, params object[] args) { Write(string.Format(format, args)); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        static void Write(object message)
        {
            Action<string> output = EngineHost.Output;
            if (output != null) output(message == null ? "Null" : message.ToString());
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get { return 96; } }
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; }
    }

    public static class SystemInfo
    {
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "PC"; } }
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static int graphicsMemorySize { get { return 0; } }
        public static string graphicsDeviceName { get { return "None"; } }
    }

    public static class GUI
    {
        public static void Box(Rect position, string text) { }
        public static void Label(Rect position, string text) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    // Unity's JsonUtility reads public and [SerializeField] fields only, never properties, and a field read
    // from JSON replaces the value the constructor gave it (a list is not appended to).
    public static class JsonUtility
    {
        /// <summary>
        /// The resolver does not ask for [Serializable] on nested classes. Unity's JsonUtility
        /// skips fields whose class type lacks that mark.
        /// </summary>
        class FieldsOnly : DefaultContractResolver
        {
            protected override System.Collections.Generic.List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                System.Collections.Generic.List<MemberInfo> list = new System.Collections.Generic.List<MemberInfo>();
                foreach (FieldInfo f in objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))) list.Add(f);
                return list;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly(), ObjectCreationHandling = ObjectCreationHandling.Replace };
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }
        public static object FromJson(string json, Type type) { return JsonConvert.DeserializeObject(json, type, settings); }
        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, settings); }
    }
}
