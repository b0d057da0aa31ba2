// The start of Play2StayRunner: plays the engine's part. Reads the command line, registers the scenes, loads the
// first scene and runs the frame loop paced to the clock; typed commands stand for the player's mouse and keyboard.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    public static class Program
    {
        private const string Usage =
            "usage: Example [--server <host>:<port>] [--local] [--photon] [--prefs <file>]\n" +
            "commands: click <path> | type <path> <text> | press <key> | hold <key> | release <key> | wait <seconds> | screen | quit";

        /// <summary>
        /// Returns 1 after printing the usage for any argument it does not know, and 0 after a
        /// typed quit, the end of input or a quit request from the engine.
        /// </summary>
        public static int Main(string[] args)
        {
            var options = new Options();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--server":
                        // Takes the next argument as host:port; "host:5055" gives ServerHost
                        // "host" and ServerPort 5055. The index moves past it, so the loop does
                        // not read it as an option.
                        string[] hostPort = args[++i].Split(':');
                        options.ServerHost = hostPort[0];
                        options.ServerPort = int.Parse(hostPort[1]);
                        break;
                    case "--local":
                        options.LocalServer = true;
                        break;
                    case "--prefs":
                        options.PrefsFile = args[++i];
                        break;
                    case "--photon":
                        options.Photon = true;
                        break;
                    default:
                        Console.WriteLine(Usage);
                        return 1;
                }
            }

            // Scenes are registered with the parsed options before the first scene loads, so their
            // builders can read them.
            Scenes.RegisterAll(options);
            EngineHost.LoadFirstScene(Scenes.StartScene);

            var commands = new BlockingCollection<string>();
            // Reads standard input on its own thread, so the frame loop never blocks on input. The
            // end of input queues quit, so a piped script ends the run.
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    commands.Add(line);
                commands.Add("quit");
            });
            // Background, so a thread still waiting in ReadLine does not keep the process alive
            // after Main returns.
            reader.IsBackground = true;
            reader.Start();

            var clock = Stopwatch.StartNew();
            double frameTime = Time.fixedDeltaTime;
            long frames = 0;
            float waitUntil = 0;
            while (true)
            {
                string command;
                // Commands are taken only once game time has reached the last wait target, so
                // everything after a wait stays queued until then. Several queued commands with no
                // wait between them all run before the same frame step.
                while (Time.time >= waitUntil && commands.TryTake(out command))
                {
                    if (command.Trim() == "quit")
                    {
                        EngineHost.Shutdown();
                        return 0;
                    }
                    waitUntil = Run(command);
                }
                if (EngineHost.QuitRequested)
                {
                    EngineHost.Shutdown();
                    return 0;
                }
                EngineHost.Step();
                frames++;
                // Frames are paced to an absolute schedule. With a frame time of 0.02 s, the loop
                // should be at 1.0 s after 50 frames, so at 0.9 s it sleeps 0.1 s; when it is
                // behind, it does not sleep and catches up.
                double ahead = frames * frameTime - clock.Elapsed.TotalSeconds;
                if (ahead > 0)
                    Thread.Sleep(TimeSpan.FromSeconds(ahead));
            }
        }

        // Runs one typed command; returns the game time until which the next command waits.
        private static float Run(string command)
        {
            // Splits into at most three parts, so type keeps the rest of the line with its spaces:
            // "type Canvas/Chat/Message good race" gives the text "good race".
            string[] words = command.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return 0;
            try
            {
                switch (words[0])
                {
                    case "click": EngineHost.Click(words[1]); break;
                    case "type": EngineHost.TypeText(words[1], words.Length > 2 ? words[2] : string.Empty); break;
                    case "press": EngineHost.PressKey(Key(words[1])); break;
                    case "hold": EngineHost.HoldKey(Key(words[1])); break;
                    case "release": EngineHost.ReleaseKey(Key(words[1])); break;
                    // Invariant culture, so "0.5" parses the same under any locale. The returned
                    // time holds back the commands after this one.
                    case "wait": return Time.time + float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture);
                    case "screen":
                        // Lists the screen texts, then each input field's content in brackets and
                        // each shown image's sprite name in angle brackets, each with the path of
                        // its object.
                        foreach (string text in EngineHost.ScreenTexts())
                            Console.WriteLine("| " + text);
                        foreach (UnityEngine.UI.InputField field in Object.FindObjectsOfType(typeof(UnityEngine.UI.InputField)))
                            Console.WriteLine("| " + EngineHost.PathOf(field.transform) + ": [" + field.text + "]");
                        foreach (UnityEngine.UI.Image image in Object.FindObjectsOfType(typeof(UnityEngine.UI.Image)))
                            if (image.enabled && image.sprite != null)
                                Console.WriteLine("| " + EngineHost.PathOf(image.transform) + ": <" + image.sprite.name + ">");
                        break;
                    default: Console.WriteLine(Usage); break;
                }
            }
            catch (Exception e)
            {
                // A missing word, an unknown key name or a failing engine call is printed, and the
                // command is skipped with no wait.
                Console.WriteLine("! " + e.Message);
            }
            return 0;
        }

        private static KeyCode Key(string name)
        {
            // Case-insensitive, so "space" and "Space" both give KeyCode.Space.
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }
    }
}
