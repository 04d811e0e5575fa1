using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Plays the host's part: builds the boot scene, runs frames at the wall clock (50 a second)
    /// and reads commands from standard input, one a line:
    /// tap X Y, drag X1 Y1 X2 Y2, type TEXT, key NAME, wait S, screen, quit.
    /// Points are GUI points, origin top left. With --scene NAME it builds a developer's test
    /// scene instead of the boot scene.
    /// </summary>
    public static class Program
    {
        private static readonly ConcurrentQueue<string> s_Lines = new ConcurrentQueue<string>();
        private static readonly Queue<Action> s_Steps = new Queue<Action>();

        public static int Main(string[] args)
        {
            int scene = Array.IndexOf(args, "--scene");
            List<string> rest = new List<string>(args);
            if (scene >= 0)
            {
                rest.RemoveRange(scene, Math.Min(2, args.Length - scene));
            }
            PlayerLoop.DataPath = rest.Count > 0 ? rest[0] : "userdata";
            System.IO.Directory.CreateDirectory(PlayerLoop.DataPath);
            if (scene >= 0 && scene + 1 < args.Length)
            {
                Scenes.BuildTestScene(args[scene + 1]);
            }
            else
            {
                Scenes.BuildBoot();
            }

            new Thread(ReadCommands) { IsBackground = true }.Start();

            Stopwatch clock = Stopwatch.StartNew();
            long frame = 0;
            while (!PlayerLoop.IsQuitting)
            {
                string line;
                while (s_Steps.Count == 0 && s_Lines.TryDequeue(out line))
                {
                    Plan(line);
                }
                if (s_Steps.Count > 0)
                {
                    s_Steps.Dequeue()();
                }
                PlayerLoop.Frame();
                frame++;
                long due = frame * 20 - clock.ElapsedMilliseconds;
                if (due > 0)
                {
                    Thread.Sleep((int)due);
                }
            }
            return 0;
        }

        /// <summary>Reads the commands; wait holds the reading back while frames go on; the end of input quits.</summary>
        private static void ReadCommands()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ');
                if (words[0] == "wait" && words.Length > 1)
                {
                    Thread.Sleep((int)(Number(words[1]) * 1000));
                    continue;
                }
                s_Lines.Enqueue(line.Trim());
            }
            s_Lines.Enqueue("quit");
        }

        /// <summary>Turns a command into the steps of the frames that it takes, one a frame.</summary>
        private static void Plan(string line)
        {
            string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
            {
                return;
            }
            try
            {
                switch (w[0])
                {
                    case "tap":
                        s_Steps.Enqueue(() => PlayerLoop.TouchDown(Number(w[1]), Number(w[2])));
                        s_Steps.Enqueue(PlayerLoop.TouchUp);
                        s_Steps.Enqueue(() => { });
                        break;
                    case "drag":
                        float x1 = Number(w[1]), y1 = Number(w[2]), x2 = Number(w[3]), y2 = Number(w[4]);
                        s_Steps.Enqueue(() => PlayerLoop.TouchDown(x1, y1));
                        // Steps of at most 10 points, as a finger moves, so a drag starts where it was put down.
                        int steps = Math.Max(5, (int)Math.Ceiling(new Vector2(x2 - x1, y2 - y1).magnitude / 10));
                        for (int i = 1; i <= steps; i++)
                        {
                            float t = i / (float)steps;
                            s_Steps.Enqueue(() => PlayerLoop.TouchMove(x1 + (x2 - x1) * t, y1 + (y2 - y1) * t));
                        }
                        s_Steps.Enqueue(PlayerLoop.TouchUp);
                        s_Steps.Enqueue(() => { });
                        break;
                    case "type":
                        string text = line.Substring(line.IndexOf(' ') + 1);
                        s_Steps.Enqueue(() => PlayerLoop.Type(text));
                        break;
                    case "key":
                        KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
                        s_Steps.Enqueue(() => PlayerLoop.KeyPress(key));
                        s_Steps.Enqueue(() => { });
                        break;
                    case "screen":
                        s_Steps.Enqueue(PrintScreen);
                        break;
                    case "quit":
                        s_Steps.Enqueue(Application.Quit);
                        break;
                    default:
                        Console.WriteLine("unknown command: " + line);
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("bad command: " + line + " (" + e.Message + ")");
            }
        }

        private static void PrintScreen()
        {
            Console.WriteLine("--- screen");
            foreach (DrawRecord d in GUI.LastFrame)
            {
                Console.WriteLine(d);
            }
            Console.WriteLine("---");
        }

        private static float Number(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }
    }
}
