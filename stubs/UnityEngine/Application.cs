// Stand-in for the Unity engine: Application, Time, Debug, PlayerPrefs, Resources, Screen, SystemInfo and small engine types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static partial class Application
    {
        /// <summary>
        /// Settable here so a run can pose as another platform, such as Android; in Unity it is
        /// read-only.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath { get; private set; }
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool QuitRequested { get; private set; }

        internal static void Reset(string dataPath)
        {
            Directory.CreateDirectory(dataPath);
            persistentDataPath = dataPath;
            QuitRequested = false;
            targetFrameRate = -1;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }
        /// <summary>
        /// Only logs and raises QuitRequested; frames keep running, unlike a Unity player, which
        /// exits.
        /// </summary>
        public static void Quit() { Debug.Log("[Application] Quit"); QuitRequested = true; }
        public static void LoadLevel(string name) { EngineHost.LoadScene(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return EngineHost.LoadSceneAsync(name); }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene_;
        public bool allowSceneActivation { get; set; } = true;
        public float progress { get; internal set; }
        public bool isDone { get; private set; }
        internal void Finish() { progress = 1f; isDone = true; }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Simply equals deltaTime, with none of the smoothing Unity applies.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Reset() { time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0; frameCount = 0; timeScale = 1f; }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            realtimeSinceStartup += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values_ = new Dictionary<string, JsonElement>();
        static string File_ { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Load()
        {
            values_ = File.Exists(File_) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(File_)) : new Dictionary<string, JsonElement>();
        }
        static void Set(string key, object value)
        {
            values_[key] = JsonSerializer.SerializeToElement(value);
            // Each set rewrites the whole JSON file at once, which is why Save does nothing; Unity
            // keeps changes in memory until they are saved.
            File.WriteAllText(File_, JsonSerializer.Serialize(values_, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static int GetInt(string key, int defaultValue = 0) { return values_.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values_.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void Save() { }

        /// <summary>The saved values, one "key = value" a line (the Player's `prefs` command).</summary>
        public static IEnumerable<string> Dump() { return values_.OrderBy(p => p.Key).Select(p => p.Key + " = " + p.Value.ToString()); }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type t) { return (ScriptableObject)Activator.CreateInstance(t); }
    }

    public static class Resources
    {
        /// <summary>The folder the game's resources are read from (Assets/Resources beside the program by default).</summary>
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");

        public static Object Load(string path) { return Load(path, typeof(TextAsset)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            string file = new[] { ".json", ".txt", ".bytes", ".prefab", "" }.Select(e => Path.Combine(Folder, path + e)).FirstOrDefault(File.Exists);
            if (file == null) return null;
            // A prefab ships as a blank placeholder: an empty object named after it.
            if (type == typeof(GameObject)) using (EngineHost.Prefabs()) return new GameObject(Path.GetFileName(path));
            string text = File.ReadAllText(file);
            if (type == typeof(TextAsset) || type == typeof(Object)) return new TextAsset(text) { name = Path.GetFileNameWithoutExtension(path) };
            // Types other than text, prefabs and ScriptableObjects give null here, where Unity
            // loads textures, audio and other assets.
            if (!typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            ScriptableObject asset = ScriptableObject.CreateInstance(type);
            asset.name = Path.GetFileName(path);
            using (JsonDocument doc = JsonDocument.Parse(text)) Fill(asset, doc.RootElement);
            return asset;
        }

        public static Object[] FindObjectsOfTypeAll(Type type) { return EngineHost.Find(type, true); }

        // Fills an object's fields by name, as the engine deserializes an asset.
        static void Fill(object target, JsonElement json)
        {
            // Fields are matched by name through every base class, private ones included, and JSON
            // keys with no field are skipped; Unity reads only public or serialized fields.
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (json.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(target, Read(v, f.FieldType));
        }

        static object Read(JsonElement v, Type t)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ToString();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt32());
            if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetInt32() != 0);
            if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(v.GetDouble(), t);
            if (t.IsArray)
            {
                var items = v.EnumerateArray().Select(e => Read(e, t.GetElementType())).ToList();
                Array a = Array.CreateInstance(t.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement e in v.EnumerateArray()) list.Add(Read(e, t.GetGenericArguments()[0]));
                return list;
            }
            object o = Activator.CreateInstance(t);
            Fill(o, v);
            return o;
        }
    }

    public static partial class Screen
    {
        /// <summary>
        /// A fixed portrait size that can be set; Unity reports the real screen's size and makes
        /// these read-only.
        /// </summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed identifier, unlike Unity, which gives one per device.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return "standin-device-0001"; } }
        public static string deviceModel { get { return "Desktop"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public struct LayerMask
    {
        public static int NameToLayer(string name)
        {
            switch (name)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                // Only the built-in layers are known; any user layer gives -1, unlike Unity, which
                // gives its number.
                default: return -1;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
}

namespace UnityEngine.SceneManagement
{
    // Stand-in for the Unity engine's scene manager: the game imports the namespace; it loads scenes through Application.
    public static class SceneManager { }
}
