// Stand-in for Unity's Application, Debug, Resources and TextAsset, written for this project.
// Debug writes to the console and raises Application.logMessageReceived; Resources gives the assets
// the host registered, or text files from the resources folder.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static SystemLanguage systemLanguage => StandIn.Language;
        public static RuntimePlatform platform => StandIn.Platform;
        public static string bundleIdentifier => StandIn.BundleIdentifier;
        /// <summary>The folder StandIn.PersistentDataPath names; made when missing.</summary>
        public static string persistentDataPath { get { Directory.CreateDirectory(StandIn.PersistentDataPath); return StandIn.PersistentDataPath; } }
        /// <summary>
        /// These are fixed values: isEditor is always false and isPlaying always true. Unity
        /// reports isEditor as true inside the editor and isPlaying as false in edit mode.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => StandIn.Platform == RuntimePlatform.Android || StandIn.Platform == RuntimePlatform.IPhonePlayer;

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            var h = logMessageReceived;
            if (h == null) return;
            try { h(condition, stackTrace, type); } catch (System.Exception e) { System.Console.WriteLine("logMessageReceived handler failed: " + e.Message); }
        }
        internal static void ClearHandlers() => logMessageReceived = null;
    }

    public static class Debug
    {
        static void Write(string prefix, object message, LogType type)
        {
            string text = message?.ToString() ?? "Null";
            System.Console.WriteLine(prefix + text);
            if (type == LogType.Error) StandIn.LoggedErrors.Add(text);
            Application.Raise(text, "", type);
        }
        public static void Log(object message) => Write("", message, LogType.Log);
        public static void LogWarning(object message) => Write("Warning: ", message, LogType.Warning);
        /// <summary>Also kept in StandIn.LoggedErrors.</summary>
        public static void LogError(object message) => Write("Error: ", message, LogType.Error);
        public static void LogException(System.Exception exception)
        {
            System.Console.WriteLine("Exception: " + exception);
            Application.Raise(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text ?? ""; }
        public string text { get; }
        public override string ToString() => text;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, TextAsset> files = new Dictionary<string, TextAsset>();
        static readonly string[] extensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".yaml" };

        internal static string Norm(string path) => (path ?? "").Replace('\\', '/').Trim('/');
        internal static void Reset() { assets.Clear(); files.Clear(); }

        public static Object Load(string path) => Load(path, typeof(Object));
        /// <summary>The asset the host registered under path, else a TextAsset from the resources folder;
        /// null when there is none of that type.</summary>
        public static Object Load(string path, System.Type systemTypeInstance)
        {
            string key = Norm(path);
            if (assets.TryGetValue(key, out var a)) return a != null && systemTypeInstance.IsInstanceOfType(a) ? a : null;
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            if (files.TryGetValue(key, out var cached)) return cached;
            foreach (string ext in extensions)
            {
                string file = Path.Combine(StandIn.ResourcesPath, key + ext);
                if (!File.Exists(file)) continue;
                var t = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(key) };
                return files[key] = t;
            }
            return null;
        }

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        /// <summary>The registered assets under the folder (and its sub-folders), in registration order.</summary>
        public static Object[] LoadAll(string path, System.Type systemTypeInstance)
        {
            string prefix = Norm(path);
            prefix = prefix.Length == 0 ? "" : prefix + "/";
            var l = new List<Object>();
            // Only assets the host registered are listed, so text files in the resources folder,
            // which Load can read, are never returned here. Unity's LoadAll includes the
            // TextAssets in a Resources folder.
            foreach (var kv in assets) if (kv.Key.StartsWith(prefix) && systemTypeInstance.IsInstanceOfType(kv.Value)) l.Add(kv.Value);
            return l.ToArray();
        }
    }
}
