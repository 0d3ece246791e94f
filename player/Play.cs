using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Plays the engine's part: loads the data, starts at the title as the app does, and runs typed
    /// commands as frames, taps and drags.
    /// </summary>
    public static class Play
    {
        private static bool dataLoaded;

        public static Vector2 Centre { get { return new Vector2(Screen.width / 2f, Screen.height / 2f); } }

        /// <summary>A new run of the app on the given data folder.</summary>
        public static void Start(string dataDir, int? seed = null, bool offline = false, int width = 640, int height = 960)
        {
            Host.Reset();
            Host.PersistentDataPath = Path.GetFullPath(dataDir);
            Host.Offline = offline;
            Host.SetScreen(width, height);
            UnityEngine.Random.InitState(seed ?? Environment.TickCount);
            if (!dataLoaded)
            {
                GameData.Load(GameData.DefaultPath);
                Scenes.Register();
                dataLoaded = true;
            }
            Host.LoadScene("title_scene");
            Frames(1);
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Host.Frame();
        }

        public static void Wait(float seconds) { Frames((int)Math.Round(seconds / UnityEngine.Time.FrameLength)); }

        /// <summary>Runs one command line; returns false for one it does not know.</summary>
        public static bool Run(string line)
        {
            int hash = line.IndexOf('#');
            string[] words = (hash >= 0 ? line.Substring(0, hash) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            Func<int, float> num = i => float.Parse(words[i], CultureInfo.InvariantCulture);
            switch (words[0])
            {
                case "scene": UnityEngine.SceneManagement.SceneManager.LoadScene(words[1]); Frames(2); return true;
                case "wait": Wait(num(1)); return true;
                case "click": Click(words[1]); return true;
                case "tap": Tap(); return true;
                case "drag": Drag(num(1), num(2), num(3)); return true;
                case "screen": Console.Write(ScreenText()); return true;
                default: Console.WriteLine("unknown command: " + words[0]); return false;
            }
        }

        /// <summary>Presses a button that is active, on an enabled canvas and on the screen; its onClick runs as the scene wired it.</summary>
        public static void Click(string name)
        {
            Button button = Host.Roots().SelectMany(go => Visible(go, 0f)).Select(go => go.GetComponent<Button>())
                .FirstOrDefault(b => b && b.name == name);
            if (button == null)
            {
                Console.WriteLine("no button " + name + " on the screen");
                return;
            }
            button.onClick.Invoke();
        }

        public static void Tap()
        {
            Host.SetPointer(Centre, true);
            Frames(1);
            Host.SetPointer(Centre, false);
            Frames(1);
        }

        /// <summary>Presses at the centre, moves by dx, dy pixels over the time given, then releases.</summary>
        public static void Drag(float dx, float dy, float seconds)
        {
            Vector2 start = Centre;
            int steps = Math.Max(1, (int)Math.Round(seconds / UnityEngine.Time.FrameLength));
            Host.SetPointer(start, true);
            Frames(1);
            for (int i = 1; i <= steps; i++)
            {
                Host.SetPointer(new Vector2(start.x + dx * i / steps, start.y + dy * i / steps), true);
                Frames(1);
            }
            Host.SetPointer(new Vector2(start.x + dx, start.y + dy), false);
            Frames(1);
        }

        /// <summary>
        /// Active objects under enabled canvases only, leaving out a UI object whose x, summed up to its
        /// canvas, lies off the 640-wide design screen, as the engine draws and hits only what is on it.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<GameObject> Visible(GameObject go, float x)
        {
            if (!go.activeInHierarchy) yield break;
            Canvas canvas = go.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled) yield break;
            x = canvas != null ? 0f : x + go.transform.localPosition.x;
            if (!(go.transform is RectTransform) || Math.Abs(x) <= 320f) yield return go;
            foreach (GameObject child in Host.Children(go))
                foreach (GameObject v in Visible(child, x)) yield return v;
        }

        /// <summary>The scene's name, then for each enabled canvas its visible texts and images.</summary>
        public static string ScreenText()
        {
            StringWriter w = new StringWriter();
            Camera cam = UnityEngine.Object.FindObjectOfType<Camera>();
            w.WriteLine("== " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name
                + (cam ? " camera " + cam.rect : string.Empty));
            foreach (GameObject root in Host.Roots())
            {
                bool header = false;
                foreach (GameObject go in Visible(root, 0f))
                {
                    if (go.GetComponent<Canvas>() && go.transform.parent == null)
                    {
                        w.WriteLine("[" + go.name + "]");
                        header = true;
                    }
                    if (!header) continue;
                    Text text = go.GetComponent<Text>();
                    if (text && text.enabled && text.color.a > 0 && text.text.Length > 0)
                        w.WriteLine("  " + go.name + ": " + text.text.Replace("\n", " / "));
                    Image image = go.GetComponent<Image>();
                    if (image && image.enabled && image.color.a > 0 && image.sprite)
                    {
                        Color c = image.color;
                        w.WriteLine("  " + go.name + ": <" + image.sprite.name + ">" + (c.r < 1 || c.g < 1 || c.b < 1 ? " tint " + c : string.Empty));
                    }
                }
            }
            return w.ToString();
        }
    }
}
