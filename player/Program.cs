/*
 * Parses the flags into a data folder, an optional seed, an offline switch and a screen size,
 * starts Play with them, then hands Play.Run one command per line from the script file or standard
 * input and returns 0 once the input runs out.
 */
using System;
using System.IO;
using System.Linq;

namespace Player
{
    /// <summary>
    /// The start: player [--seed N] [--data DIR] [--offline] [--screen WxH] [SCRIPT]. Commands
    /// come from SCRIPT, or else one per line from standard input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int? seed = null;
            string data = "save", script = null;
            bool offline = false;
            int width = 640, height = 960;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    // Each flag with a value takes the next argument through args[++i], so a
                    // value-taking flag given last throws before Play.Start runs.
                    case "--seed": seed = int.Parse(args[++i]); break;
                    case "--data": data = args[++i]; break;
                    case "--offline": offline = true; break;
                    case "--screen":
                        // "720x1280" splits into "720" and "1280", giving width 720 and height
                        // 1280.
                        string[] size = args[++i].Split('x');
                        width = int.Parse(size[0]);
                        height = int.Parse(size[1]);
                        break;
                    // Any argument that is not a flag is the script path; if several are given,
                    // the last wins.
                    default: script = args[i]; break;
                }
            }
            Play.Start(data, seed, offline, width, height);
            TextReader input = script != null ? new StringReader(File.ReadAllText(script)) : Console.In;
            for (string line = input.ReadLine(); line != null; line = input.ReadLine())
            {
                // Blank lines and lines whose first non-space character is # are neither echoed
                // nor run.
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                Console.WriteLine("> " + line.Trim());
                // A failing command prints its exception type and message, and the loop goes on to
                // the next line.
                try
                {
                    Play.Run(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
                }
            }
            return 0;
        }
    }
}
