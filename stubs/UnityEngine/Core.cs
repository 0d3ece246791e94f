// Stand-in for the game engine's time, input, screen, application, saved preferences, random
// numbers, scene manager, social API, layers and attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Frames of 1/60 s of game time, scaled by timeScale.</summary>
    public static class Time
    {
        public const float FrameLength = 1f / 60f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;

        internal static void Advance()
        {
            // Each frame lasts exactly 1/60 s whatever the real time, unlike Unity, where
            // deltaTime follows the real frame duration.
            deltaTime = FrameLength * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = 0;
            deltaTime = 0;
            timeScale = 1f;
        }
    }

    /// <summary>The pointer as the host sets it each frame, in screen pixels from the bottom left.</summary>
    public static class Input
    {
        private static bool pressed, wasPressed;
        private static Vector2 pointer;
        public static Vector3 mousePosition { get; private set; }

        internal static void SetPointer(Vector2 position, bool down)
        {
            pointer = position;
            pressed = down;
        }

        internal static void BeginFrame() { mousePosition = pointer; }
        internal static void EndFrame() { wasPressed = pressed; }

        /// <summary>
        /// Only button 0 is ever reported; in Unity, buttons 1 and 2 are the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressed && !wasPressed; }
        public static bool GetMouseButton(int button) { return button == 0 && pressed; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !pressed && wasPressed; }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        public static int width { get; internal set; } = 640;
        public static int height { get; internal set; } = 960;
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "game-data");

        public static NetworkReachability internetReachability
        {
            get { return Host.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        /// <summary>
        /// Only logs, while Unity opens the address in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("[url] open " + url); }

        // A blank 1x1 PNG stands in for the picture of the screen.
        private static readonly byte[] blankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        /// <summary>Writes the file under persistentDataPath at the end of the frame.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.Combine(persistentDataPath, filename);
            Runtime.EndOfFrame.Add(() =>
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, blankPng);
            });
        }
    }

    /// <summary>
    /// Has no isDone or progress, unlike Unity's AsyncOperation.
    /// </summary>
    public class AsyncOperation { }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    /// <summary>Kept in a file under persistentDataPath; Save writes it.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        internal static void Reload() { values = null; }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                }
                return values;
            }
        }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }

        /// <summary>
        /// Only this writes the file; Unity also writes the preferences when the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class Random
    {
        private static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        /// <summary>The int form leaves max out.</summary>
        public static int Range(int min, int max) { return min >= max ? min : rng.Next(min, max); }

        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }

        /// <summary>
        /// Never reaches 1, while Unity's value includes both 0 and 1.
        /// </summary>
        public static float value { get { return (float)rng.NextDouble(); } }
    }

    public static class LayerMask
    {
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };

        public static int NameToLayer(string layerName)
        {
            // An unknown name gets the next free number here, where Unity returns -1, and only
            // Default is built in, not Unity's other built-in layers.
            if (!layers.TryGetValue(layerName, out int layer)) layers[layerName] = layer = layers.Count;
            return layer;
        }
    }

    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("[leaderboard] report " + score + " to " + board + " (no sign-in here)");
            callback(false);
        }

        public static void ShowLeaderboardUI() { Debug.Log("[leaderboard] show (no sign-in here)"); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MultilineAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>A load takes effect at the end of the frame.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Runtime.pendingScene = sceneName; }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Runtime.pendingScene = sceneName;
            return new AsyncOperation();
        }

        public static Scene GetActiveScene() { return new Scene { name = Runtime.activeScene }; }
    }
}
