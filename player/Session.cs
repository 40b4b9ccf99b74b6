// The Player's session: one run of the game, started at a scene and driven by text commands.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace CubeTubePlayer
{
    public class Options
    {
        public string DataPath = Path.Combine(Directory.GetCurrentDirectory(), "player-data");
        public int Seed;
        public string Scene = Scenes.First;
        public bool Developer;
        public RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
    }

    public sealed class Session : IDisposable
    {
        public const string CommandHelp = "wait SECONDS | key NAME | prefs | quit";

        public Options Options { get; private set; }
        public bool Quit { get { return quit_ || Application.QuitRequested; } }
        bool quit_;

        public static Session Start(Options options)
        {
            var session = new Session { Options = options };
            EngineHost.Reset(options.DataPath);
            UnityEngine.Random.InitState(options.Seed);
            Scenes.Register(session);
            EngineHost.LoadSceneNow(options.Scene);
            return session;
        }

        public void Execute(string line)
        {
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) return;
            Console.WriteLine("> " + line.Trim());
            try
            {
                switch (w[0])
                {
                    case "wait": EngineHost.Run(Float(w[1])); break;
                    case "key": Input.PressKey(Enum.Parse<KeyCode>(w[1], true)); EngineHost.Step(); EngineHost.Step(); break;
                    case "prefs": foreach (string p in PlayerPrefs.Dump()) Console.WriteLine(p); break;
                    case "quit": quit_ = true; break;
                    default: Console.WriteLine("unknown command: " + w[0] + " (" + CommandHelp + ")"); break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                Console.WriteLine("bad command: " + line.Trim() + " (" + CommandHelp + ")");
            }
        }

        static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        public void Dispose() { }
    }
}
