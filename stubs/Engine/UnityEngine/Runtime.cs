// Stand-ins for UnityEngine's small services: Debug (stdout), Time, Input, Camera, Collider, Animator,
// PlayerPrefs (in memory), TextAsset, Resources, Application, the Android bridge and UI.Text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode { Escape = 27 }

    /// <summary>No keyboard on this host: a key is held only while the host holds it.</summary>
    public static class Input
    {
        public static bool GetKey(KeyCode key) => Host.keys.Contains(key);
    }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectOfType<Camera>();
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    /// <summary>Keeps the bool parameters that the scripts set; no animation is played.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static void SetString(string key, string value) => values[key] = value;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>
        /// A prefab the host registered under the path, else a text file copied into the output's
        /// Resources folder, else a blank placeholder GameObject (missing art).
        /// </summary>
        public static Object Load(string path)
        {
            if (Host.resources.TryGetValue(path, out var found)) return found;
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file != null) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            bool wasBuilding = Host.building;
            Host.building = true;
            var blank = new GameObject(Path.GetFileName(path));
            Host.building = wasBuilding;
            return Host.resources[path] = blank;
        }
    }

    public enum RuntimePlatform { Android, IPhonePlayer }

    public enum SystemLanguage { English, Korean }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.English;

        /// <summary>At the end of this frame the scene (all but DontDestroyOnLoad objects) goes and the host builds the named one.</summary>
        public static void LoadLevel(string name) => Host.pendingLevel = name;
    }

    /// <summary>The Android activity is a device: each call is only logged.</summary>
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }
        public void Call(string methodName, params object[] args) => Debug.Log("[Android] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject(fieldName);
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }
}
