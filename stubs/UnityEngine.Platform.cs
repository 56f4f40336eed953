// Stand-in for the engine's platform side (namespace UnityEngine): Input, Application, Screen,
// Debug, Resources and TextAsset. Written for this project from the calls its scripts make.
// Settings come from environment variables, read on every call:
//   PERSISTENT_DATA_PATH  Application.persistentDataPath (default: ~/.pipegame, made if missing)
//   DATA_PATH             Application.dataPath (default: the program's folder)
//   SYSTEM_LANGUAGE       Application.systemLanguage (a SystemLanguage name; default English)
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>Follows EngineHost.MouseDown / MouseMove / MouseUp. Only button 0 exists.</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get { return EngineRuntime.s_mousePosition; } }

        /// <summary>True during the first frame after EngineHost.MouseDown.</summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && EngineRuntime.s_mouseDownNow; }

        /// <summary>True from EngineHost.MouseDown until EngineHost.MouseUp.</summary>
        public static bool GetMouseButton(int button) { return button == 0 && EngineRuntime.s_mouseHeld; }

        /// <summary>True during the first frame after EngineHost.MouseUp.</summary>
        public static bool GetMouseButtonUp(int button) { return button == 0 && EngineRuntime.s_mouseUpNow; }
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, LinuxPlayer }

    public enum SystemLanguage
    {
        Chinese, Danish, English, Finnish, French, German, Italian, Japanese, Korean, Portuguese,
        Russian, Spanish, ChineseSimplified, ChineseTraditional
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".pipegame");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("DATA_PATH");
                return string.IsNullOrEmpty(path) ? AppContext.BaseDirectory : path;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                string name = Environment.GetEnvironmentVariable("SYSTEM_LANGUAGE");
                SystemLanguage language;
                if (!string.IsNullOrEmpty(name) && Enum.TryParse(name.Trim(), true, out language) &&
                    Enum.IsDefined(typeof(SystemLanguage), language))
                    return language;
                return SystemLanguage.English;
            }
        }

        /// <summary>This program runs on Linux.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        /// <summary>Opens nothing; prints "[open url] address".</summary>
        public static void OpenURL(string url) { Console.WriteLine("[open url] " + url); }
    }

    /// <summary>A fixed portrait screen.</summary>
    public static class Screen
    {
        public static int width { get { NotWhileBuilding("width"); return 1080; } }
        public static int height { get { NotWhileBuilding("height"); return 1920; } }

        /// <summary>As in the engine, the screen size can't be read while a component is built.</summary>
        static void NotWhileBuilding(string name)
        {
            if (EngineRuntime.s_bBuildingComponent)
                throw new InvalidOperationException("get_" + name + " is not allowed to be called from a MonoBehaviour constructor (or instance field initializer), call it in Awake or Start instead.");
        }
    }

    public static class Debug
    {
        /// <summary>Writes the message as one line to standard output.</summary>
        public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
    }

    /// <summary>A file's contents, as Resources.Load gives it.</summary>
    public sealed class TextAsset : Object
    {
        readonly byte[] m_bytes;

        public TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            m_bytes = bytes;
        }

        public byte[] bytes { get { return (byte[])m_bytes.Clone(); } }

        /// <summary>The bytes read as UTF-8, without a byte order mark.</summary>
        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(m_bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
    }

    public static class Resources
    {
        /// <summary>The file at path (relative, without extension; backslashes read as '/') under
        /// the Resources folder beside the program, with any extension; null when there is none.
        /// Only text assets exist: any other T gives null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset)) || string.IsNullOrEmpty(path)) return null;
            string relative = path.Replace('\\', '/').Trim('/');
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            string sub = Path.GetDirectoryName(relative);
            if (!string.IsNullOrEmpty(sub)) folder = Path.Combine(folder, sub);
            if (!Directory.Exists(folder)) return null;
            string fileName = Path.GetFileName(relative);
            string file = Directory.GetFiles(folder)
                .Where(f => Path.GetFileNameWithoutExtension(f) == fileName)
                .OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault();
            if (file == null) return null;
            return (T)(Object)new TextAsset(fileName, File.ReadAllBytes(file));
        }
    }
}
