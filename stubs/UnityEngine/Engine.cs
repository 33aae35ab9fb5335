// Stand-in for the Unity engine's services that the boot layer calls: the application, the log,
// PlayerPrefs (kept in Library/PlayerPrefs.txt), Resources (Assets/Resources/NAME.json), assets,
// attributes, and the Android activity of the device, whose calls are only logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Assets/ of the nearest folder at or above the working directory that holds one.</summary>
        public static string dataPath { get; } = FindDataPath();
        internal static string projectPath => Path.GetDirectoryName(dataPath);

        /// <summary>The URL that launched the app; the host sets it.</summary>
        public static string absoluteURL { get; set; } = "";

        public static event Action<string> deepLinkActivated;
        public static event Action quitting;

        /// <summary>
        /// Only raises quitting; in a Unity player, Quit also shuts the application down.
        /// </summary>
        public static void Quit() => quitting?.Invoke();

        /// <summary>The host raises a deep link, as the device does when a link opens the running app.</summary>
        public static void OpenDeepLink(string url)
        {
            absoluteURL = url;
            deepLinkActivated?.Invoke(url);
        }

        private static string FindDataPath()
        {
            var dir = new DirectoryInfo(Directory.GetCurrentDirectory());
            while (dir.Parent != null && !Directory.Exists(Path.Combine(dir.FullName, "Assets"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "Assets");
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class PlayerPrefs
    {
        private static string FilePath => Path.Combine(Application.projectPath, "Library", "PlayerPrefs.txt");

        public static bool HasKey(string key) => Read().ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) =>
            Read().TryGetValue(key, out var value) ? int.Parse(value) : defaultValue;

        /// <summary>
        /// Writes the file at once, unlike Unity, which keeps changes in memory until
        /// PlayerPrefs.Save or the application quits.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value.ToString();
            Write(prefs);
        }

        public static void DeleteAll() => Write(new Dictionary<string, string>());

        private static Dictionary<string, string> Read() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        private static void Write(Dictionary<string, string> prefs)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class Resources
    {
        private static readonly JsonSerializerOptions Options =
            new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(Application.dataPath, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            var asset = JsonSerializer.Deserialize<T>(File.ReadAllText(file), Options);
            asset.name = Path.GetFileName(path);
            return asset;
        }
    }

    public class Material : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    /// <summary>
    /// Empty here; Unity's Random has members such as Range and value.
    /// </summary>
    public static class Random { }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SerializeField : Attribute { }
    public class ExecuteAlways : Attribute { }

    public class AndroidJavaObject
    {
        protected readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }

        public void Call(string methodName, params object[] args) =>
            Debug.Log($"{className}.{methodName}({string.Join(", ", args)})");
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        /// <summary>
        /// Returns a new logging object named after the field instead of reading the Java static
        /// field, as Unity does.
        /// </summary>
        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject(className + "." + fieldName);
    }
}
