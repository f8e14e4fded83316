// Stand-in for the engine's Time, Application, Debug, Screen, Input and PlayerPrefs (kept in a file under persistentDataPath).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        static float sceneStart;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - sceneStart; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }

        internal static void SceneLoaded() { sceneStart = time; }

        internal static void Restart()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = sceneStart = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>The variable that points persistentDataPath elsewhere (the tests use a temporary folder).</summary>
        public const string DataPathVariable = "GAME_PERSISTENT_DATA_PATH";

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(DataPathVariable);
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tap-idle-game");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static bool isEditor { get { return false; } }

        /// <summary>The variable that turns the network off ("off") for the game's no-network paths.</summary>
        public const string NetworkVariable = "GAME_NETWORK";

        /// <summary>A local network: every service the game reaches is served on this machine by its stand-in.</summary>
        public static NetworkReachability internetReachability
        {
            get
            {
                return Environment.GetEnvironmentVariable(NetworkVariable) == "off"
                    ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }

        public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }

        public static void Quit() { Engine.RequestQuit(); }
    }

    public static class Debug
    {
        /// <summary>Where the log goes; the console unless the start or a test points it elsewhere.</summary>
        public static TextWriter Output = Console.Out;

        /// <summary>As the engine's, callable from any thread (the time request answers on its own).</summary>
        public static void Log(object message) { lock (Output) Output.WriteLine(message); }

        public static void LogError(object message) { Log("Error: " + message); }

        /// <summary>The exception and where it was thrown, without the frames of the runtime.</summary>
        public static void LogException(Exception exception)
        {
            var lines = new List<string> { "Exception: " + exception.GetType().Name + ": " + exception.Message };
            foreach (string frame in (exception.StackTrace ?? "").Split('\n'))
            {
                if (lines.Count < 4 && !frame.TrimStart().StartsWith("at System.")) lines.Add(frame.TrimEnd());
            }
            Log(string.Join(Environment.NewLine, lines));
        }
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static float dpi { get { return 326f; } }
        public static int sleepTimeout { get; set; }
    }

    public static class Input
    {
        /// <summary>Where the pointer is, in screen pixels; the start's tap sets it.</summary>
        public static Vector3 mousePosition { get; set; }
    }

    /// <summary>Values by key, written to prefs.json under Application.persistentDataPath on Save and at quit.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        /// <summary>Forgets what is in memory, so the next read comes from the file, as in a new start.</summary>
        internal static void Reload() { values = null; }

        static void Set<T>(string key, T value) { Values[key] = JsonSerializer.SerializeToElement(value); }

        public static void SetInt(string key, int value) { Set(key, value); }

        public static void SetFloat(string key, float value) { Set(key, value); }

        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static void DeleteKey(string key) { Values.Remove(key); }

        public static void DeleteAll() { Values.Clear(); }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
    }
}
