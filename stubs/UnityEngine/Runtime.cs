// Stand-in for Unity's Time, Application, Debug, PlayerPrefs, Screen and Resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static float m_TimeScale = 1f;
        static float m_LevelLoadTime;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        /// <summary>
        /// Gives the last frame's scaled delta unchanged in this stub, unlike Unity, which returns
        /// a smoothed average over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float timeSinceLevelLoad { get { return time - m_LevelLoadTime; } }

        public static float timeScale
        {
            get { return m_TimeScale; }
            set { m_TimeScale = Mathf.Max(0f, value); }
        }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * m_TimeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
            frameCount++;
        }

        internal static void LevelLoaded() { m_LevelLoadTime = time; }

        internal static void Reset()
        {
            m_TimeScale = 1f;
            m_LevelLoadTime = time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor = 7, IPhonePlayer, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static bool isPlaying = true;
        public static bool isEditor { get { return false; } }
        public static bool isWebPlayer;
        public static bool runInBackground;
        public static string absoluteURL = "";
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate = -1;

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// Returns the same folder as persistentDataPath in this stub, unlike Unity, where dataPath
        /// points at the game's own data folder and differs from the persistent one.
        /// </summary>
        public static string dataPath { get { return persistentDataPath; } }
        public static string temporaryCachePath { get { return persistentDataPath; } }

        public static int loadedLevel { get { return Engine.loadedLevel; } }
        public static string loadedLevelName { get { return Engine.loadedLevelName; } }
        public static int levelCount { get { return Engine.SceneCount; } }
        public static bool isLoadingLevel { get { return Engine.pendingLevel != null || Engine.unloading; } }

        public static void LoadLevel(string name) { Engine.RequestLevel(name); }
        public static void LoadLevel(int index) { Engine.RequestLevel(Engine.SceneName(index)); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            Engine.RequestLevel(name);
            return new AsyncOperation(() => Engine.pendingLevel == null);
        }

        public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(Engine.SceneName(index)); }

        public static void Quit()
        {
            Debug.Log("[application] quit");
            Engine.Quit();
        }

        /// <summary>
        /// Only logs the URL in this stub, unlike Unity, which opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("[application] open URL " + url); }
        public static void ExternalCall(string functionName, params object[] args)
        {
            Debug.Log("[application] external call " + functionName + "(" + string.Join(", ", args.Select(a => a?.ToString())) + ")");
            ExternalCalled?.Invoke(functionName, args);
        }
        public static void ExternalEval(string script) { Debug.Log("[application] external eval " + script); }

        /// The web page's side of ExternalCall: the host answers here as the page would.
        public static event Action<string, object[]> ExternalCalled;
    }

    public class AsyncOperation : YieldInstruction
    {
        readonly Func<bool> m_Done;
        internal AsyncOperation(Func<bool> done) { m_Done = done; }
        public bool isDone { get { return m_Done(); } }
        /// <summary>
        /// Jumps straight from 0 to 1 in this stub, unlike Unity, whose load operations report
        /// partial progress while they run.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public int priority;
        public bool allowSceneActivation = true;
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }

        /// Every line the game logged, for the host's and the tests' eyes.
        public static event Action<string> Logged;

        static void Write(string kind, object message)
        {
            string line = kind + (message == null ? "Null" : message.ToString());
            Console.Out.WriteLine(line);
            Logged?.Invoke(line);
        }

        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
        /// <summary>
        /// The draw and break calls have empty bodies in this stub, unlike Unity, where in the
        /// editor they draw debug lines and rays and pause play.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void Break() { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                    }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }

        /// <summary>
        /// Writes the whole file on every set in this stub, unlike Unity, which keeps changes in
        /// memory until Save or quit.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }

        public static void SetInt(string key, int value) { Set(key, "i" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f" + value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s" + value); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string v) && v.StartsWith("i") ? int.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out string v) && v.StartsWith("f") ? float.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out string v) && v.StartsWith("s") ? v.Substring(1) : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public static class Screen
    {
        public static int width = 1024;
        public static int height = 768;
        public static float dpi = 132f;
        public static bool fullScreen;
        public static bool showCursor = true;
        public static int sleepTimeout;
        public static ScreenOrientation orientation;
        public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

    public static class Resources
    {
        /// The folder that holds the game's Resources: GAME_RESOURCES_DIR, else Resources/ beside the program.
        public static string Folder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(AppContext.BaseDirectory, "Resources") : dir;
            }
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object))
            {
                string file = Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*", SearchOption.AllDirectories)
                    .FirstOrDefault(f => Path.ChangeExtension(Path.GetRelativePath(Folder, f), null).Replace('\\', '/') == path) : null;
                if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
                if (systemTypeInstance == typeof(TextAsset)) return null;
            }
            if (!typeof(Object).IsAssignableFrom(systemTypeInstance) || systemTypeInstance.IsAbstract || systemTypeInstance == typeof(Object)) return null;
            // Any concrete Object type gets a fresh blank instance named after the path in this
            // stub, unlike Unity, which returns null when no asset exists at that path.
            Object blank = (Object) Activator.CreateInstance(systemTypeInstance);
            blank.name = path;
            return blank;
        }

        public static T Load<T>(string path) where T : Object { return (T) Load(path, typeof(T)); }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(() => true); }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this(new byte[0]) { }
        public TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public TextAsset(string text) { m_Bytes = System.Text.Encoding.UTF8.GetBytes(text); }
        public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes); } }
        public byte[] bytes { get { return m_Bytes; } }
    }
}
