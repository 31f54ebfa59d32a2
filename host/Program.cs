// The host: does what the Unity player does with the boot scene — creates its objects and runs
// frames, one per 1/60 s of real time — and lets a person play through stdin: click NAME|PATH,
// type NAME|PATH TEXT, touch NAME|PATH, hold FINGERS SECONDS, drag X1 Y1 X2 Y2 SECONDS,
// keyboard TEXT, screen, wait SECONDS, quit. Like a phone, it has one camera and one microphone.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lines.Add(line);
                }
            });
            reader.IsBackground = true;
            reader.Start();

            Player.Start();
            Player.RealTime = true;
            Player.SetWebCams("Back Camera");
            Player.SetMicrophones("Microphone");
            Boot.CreateScene();
            while (!Player.QuitRequested)
            {
                string line;
                if (lines.TryTake(out line))
                {
                    if (!Run(line.Trim()))
                    {
                        break;
                    }
                }
                else
                {
                    Player.Step();
                }
                if (Player.ScreenChanged())
                {
                    Console.WriteLine(Player.Screen());
                    Console.WriteLine("----");
                }
            }
        }

        /// <summary>Carries out one typed command; false when it ends the host (quit).</summary>
        public static bool Run(string line)
        {
            string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }
            try
            {
                switch (words[0])
                {
                    case "click":
                        Player.Click(words[1]);
                        break;
                    case "type":
                        Player.Type(words[1], words.Length > 2 ? words[2] : "");
                        break;
                    case "touch":
                        Player.Touch(words[1]);
                        break;
                    case "hold":
                        Player.Hold(int.Parse(words[1], CultureInfo.InvariantCulture), new Vector2(Screen.width / 2f, Screen.height / 2f),
                            float.Parse(words[2], CultureInfo.InvariantCulture));
                        break;
                    case "drag":
                        float[] d = Array.ConvertAll(line.Substring(words[0].Length).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries),
                            w => float.Parse(w, CultureInfo.InvariantCulture));
                        Player.Swipe(new Vector2(d[0], d[1]), new Vector2(d[2], d[3]), d[4]);
                        break;
                    case "keyboard":
                        Player.Keyboard(line.Substring(words[0].Length).TrimStart());
                        break;
                    case "screen":
                        Console.WriteLine(Player.Screen());
                        Console.WriteLine("----");
                        break;
                    case "wait":
                        Player.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                        break;
                    case "quit":
                        // As a player leaves a phone app: it goes to the background first, so the game saves.
                        Player.Pause(true);
                        return false;
                    default:
                        Console.WriteLine("commands: click NAME|PATH, type NAME|PATH TEXT, touch NAME|PATH, hold FINGERS SECONDS, drag X1 Y1 X2 Y2 SECONDS, keyboard TEXT, screen, wait SECONDS, quit (PATH#N: the N-th of that path)");
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return true;
        }
    }
}
