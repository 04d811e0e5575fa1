using System;
using System.IO;
using System.Linq;
using Example;
using UI;
using UnityEngine;

namespace Star.Tests
{
    /// <summary>One game for all the tests, booted as the example boots it; frames run unpaced.</summary>
    public static class Game
    {
        public static string DataDir { get; private set; }

        public static void Boot()
        {
            if (DataDir != null)
            {
                return;
            }
            // PvP discovery goes to this machine, never to the group that the code names.
            Environment.SetEnvironmentVariable("STAR_BROADCAST_ADDRESS", "127.0.0.1");
            DataDir = Path.Combine(Path.GetTempPath(), "star-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            PlayerLoop.DataPath = DataDir;
            Scenes.BuildBoot();
            Frames(3);
        }

        /// <summary>Back at the title screen, whatever screen a test left open.</summary>
        public static void Home()
        {
            Boot();
            if (scSceneProgram.CurrentScene != null)
            {
                // A battle left running is left as a player leaves it: the pause menu's Exit.
                PhoneUIFunctions.BattlePause.Exit(null);
                Frames(10);
            }
            UIManager.Instance.HideAllUIs();
            PhoneUIFunctions.Login.Show();
            Frames(2);
        }

        /// <summary>All three slots emptied through the game's own delete, and saved.</summary>
        public static void ClearSaves()
        {
            Boot();
            for (int i = 0; i < 3; i++)
            {
                STAR.Player.PlayerManager.Delete(i);
            }
            STAR.Player.PlayerManager.Save();
        }

        /// <summary>Login, NewGame, the hero button, Create: the first free slot gets a save.</summary>
        public static void NewSave(string hero)
        {
            Home();
            Tap("Login/NewGame");
            Tap("CreateCharacter/Widgets/HerosButtonGroup/Heroes/" + hero);
            Tap("CreateCharacter/Widgets/Create");
        }

        public static string SaveFile()
        {
            return File.ReadAllText(Path.Combine(DataDir, "savedata213.xml"));
        }

        /// <summary>Frames until the condition holds; false if it never did within the limit.</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done())
                {
                    return true;
                }
                PlayerLoop.Frame();
            }
            return done();
        }

        /// <summary>From ChooseLevel: Confirm, Lineup's Fight, the help if it shows, until the battle runs.</summary>
        public static void StartBattle()
        {
            Tap("ChooseLevel/Confirm");
            Tap("Lineup/Widgets/Confirm");
            AwaitBattle();
        }

        /// <summary>A battle loading: the help if it shows, until the loader has handed over.</summary>
        public static void AwaitBattle()
        {
            RunUntil(() => Shows("HelpWindow") || Shows("Battle"), 500);
            if (Shows("HelpWindow"))
            {
                Tap("HelpWindow/Confirm");
            }
            RunUntil(() => GameObject.Find("_loader_") == null, 500);
        }

        /// <summary>
        /// The example run as a player starts it (it is beside the tests), fed these commands;
        /// what it printed. Null if it did not end within 20 seconds.
        /// </summary>
        public static string RunExample(string args, string proxy, params string[] commands)
        {
            System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo("dotnet", "Example.dll " + args)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = AppContext.BaseDirectory
            };
            if (proxy != null)
            {
                start.Environment["http_proxy"] = proxy;
            }
            using (System.Diagnostics.Process example = System.Diagnostics.Process.Start(start))
            {
                foreach (string command in commands)
                {
                    example.StandardInput.WriteLine(command);
                }
                example.StandardInput.Flush();
                System.Threading.Tasks.Task<string> output = example.StandardOutput.ReadToEndAsync();
                if (!example.WaitForExit(20000))
                {
                    example.Kill();
                    return null;
                }
                return output.Result;
            }
        }

        /// <summary>Frames at a few milliseconds each, for what takes real time: packets, downloads.</summary>
        public static bool WaitFor(Func<bool> done)
        {
            return RunUntil(() =>
            {
                System.Threading.Thread.Sleep(2);
                return done();
            }, 2500);
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                PlayerLoop.Frame();
            }
        }

        /// <summary>A frame by its path of names from the screen down, e.g. "Login/NewGame".</summary>
        public static Frame Find(string path)
        {
            string[] names = path.Split('/');
            Frame f = UIManager.Instance.GetFrame(names[0]);
            for (int i = 1; i < names.Length && f != null; i++)
            {
                f = f.GetChild(names[i]);
            }
            return f;
        }

        public static bool Shows(string screen)
        {
            Frame f = Find(screen);
            return f != null && f.Visible;
        }

        /// <summary>The middle of a frame on the screen, in GUI points.</summary>
        public static Vector2 Centre(string path)
        {
            Frame f = Find(path);
            if (f == null)
            {
                throw new ArgumentException("no frame " + path);
            }
            return f.ViewPosition + f.Size / 2;
        }

        /// <summary>A finger down and up on the frame, and a frame to show what it did.</summary>
        public static void Tap(string path)
        {
            TapAt(Centre(path));
        }

        /// <summary>A finger down and up at a GUI point, and a frame to show what it did.</summary>
        public static void TapAt(Vector2 p)
        {
            PlayerLoop.TouchDown(p.x, p.y);
            Frames(1);
            PlayerLoop.TouchUp();
            Frames(2);
        }

        /// <summary>
        /// A tap on a control that OnGUI drew with this text (the debug menu has no frames), at a
        /// spot that no control drawn before it covers, since that one would take the touch.
        /// </summary>
        public static void TapText(string text)
        {
            int at = GUI.LastFrame.FindIndex(d => d.Text == text);
            if (at < 0)
            {
                throw new ArgumentException("nothing drawn reads " + text);
            }
            Rect r = GUI.LastFrame[at].Rect;
            for (float x = r.x + 5; x < r.x + r.width; x += 10)
            {
                Vector2 p = new Vector2(x, r.y + r.height / 2);
                if (!GUI.LastFrame.Take(at).Any(d => (d.Kind.StartsWith("Button") || d.Kind.StartsWith("Toggle")) && d.Rect.Contains(p)))
                {
                    TapAt(p);
                    return;
                }
            }
            throw new ArgumentException(text + " is covered");
        }

        /// <summary>What the game wrote to the log while the action ran.</summary>
        public static string Log(Action action)
        {
            TextWriter before = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(before);
            }
            return log.ToString();
        }

        public static void DoubleTap(string path)
        {
            Tap(path);
            Tap(path);
        }

        /// <summary>A finger put down on one frame and moved in small steps onto another.</summary>
        public static void Drag(string from, string to)
        {
            Press(Centre(from), Centre(to));
            Release();
        }

        /// <summary>A finger put down at one GUI point and moved in 20 steps to another, still down.</summary>
        public static void Press(Vector2 a, Vector2 b)
        {
            PlayerLoop.TouchDown(a.x, a.y);
            Frames(1);
            for (int i = 1; i <= 20; i++)
            {
                Vector2 p = a + (b - a) * (i / 20f);
                PlayerLoop.TouchMove(p.x, p.y);
                Frames(1);
            }
        }

        public static void Release()
        {
            PlayerLoop.TouchUp();
            Frames(2);
        }

        public static void Key(KeyCode key)
        {
            PlayerLoop.KeyPress(key);
            Frames(2);
        }
    }
}
