// Stand-in for the Unity engine's runtime services the scripts call: Time, Debug, Application,
// PlayerPrefs (a plain text file in the save folder, one key a line), Resources (files shipped
// under Resources/ beside the program), Screen (1920x1080), Handheld, QualitySettings, Gizmos.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }
        internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0; timeScale = 1; frameCount = 0; }
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt; realtimeSinceStartup += dt;
            deltaTime = dt * timeScale; time += deltaTime; frameCount++;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Engine.Log("Error: " + message); }
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.GetFullPath("save");
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/') + "/Data"; } }
        public static void OpenURL(string url) { Engine.Log("OpenURL: " + url); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static bool dirty;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        internal static void Load()
        {
            values.Clear(); dirty = false;
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                int i = line.IndexOf('=');
                if (i > 0) values[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
        }
        internal static void Flush()
        {
            if (!dirty) return;
            dirty = false;
            File.WriteAllLines(FilePath, values.Select(p => p.Key + " = " + p.Value));
        }
        public static void Save() { Flush(); }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); dirty = true; }
        public static void SetInt(string key, int v) { values[key] = v.ToString(CultureInfo.InvariantCulture); dirty = true; }
        public static void SetFloat(string key, float v) { values[key] = v.ToString("R", CultureInfo.InvariantCulture); dirty = true; }
        public static int GetInt(string key, int def = 0)
        {
            // Both getters parse whatever text is stored, so after SetFloat("k", 2.7f) GetInt("k")
            // gives 2 here; Unity keeps int and float values apart and returns the default on a
            // type mismatch.
            return values.TryGetValue(key, out var s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? (int)f : def;
        }
        public static float GetFloat(string key, float def = 0)
        {
            return values.TryGetValue(key, out var s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : def;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        public static Object Load(string path, Type type)
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            // Only TextAsset loads succeed; any other type gives null, whereas Unity loads assets
            // of any type.
            return file == null || type != typeof(TextAsset) ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
    }

    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }
    public static class Handheld
    {
        public static bool activityIndicatorShown { get; private set; }
        /// <summary>
        /// The style is ignored, unlike Unity, which keeps it for the next StartActivityIndicator.
        /// </summary>
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
        public static void StartActivityIndicator() { activityIndicatorShown = true; }
        public static void StopActivityIndicator() { activityIndicatorShown = false; }
    }

    public enum ShadowResolution { Low, Medium, High, VeryHigh }
    public static class QualitySettings
    {
        static int level = 1;
        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = index; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public class WWW { }
}
