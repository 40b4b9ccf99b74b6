// The Player: does Unity's part for CubeTube outside Unity. It builds the scenes, runs the frames and takes commands.
using System;
using System.IO;

namespace CubeTubePlayer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var options = new Options();
            string script = null;
            // Each option that takes a value reads the argument after it and skips it with i++. If
            // such an option is the last argument, value is null: "--data" and "--scene" store
            // null, and "--seed" hands null to int.Parse.
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--data": options.DataPath = value; i++; break;
                    case "--seed": options.Seed = int.Parse(value); i++; break;
                    case "--scene": options.Scene = value; i++; break;
                    case "--script": script = value; i++; break;
                    // The name is matched ignoring case, so "android" selects
                    // RuntimePlatform.Android; a name that is not in the enum throws.
                    case "--platform": options.Platform = Enum.Parse<UnityEngine.RuntimePlatform>(value, true); i++; break;
                    case "--developer": options.Developer = true; break;
                    case "--no-server": options.Server = false; break;
                    case "--help":
                        Console.WriteLine("dotnet run --project player [--data DIR] [--seed N] [--scene NAME] [--script FILE] [--platform Android] [--developer] [--no-server]");
                        Console.WriteLine("commands: " + Session.CommandHelp);
                        return 0;
                    // Exit code 2 is returned before any session or server has started.
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }
            using (var session = Session.Start(options))
            {
                // A script file takes the place of standard input, and is read one line at a time
                // in the same way.
                TextReader input = script != null ? new StreamReader(script) : Console.In;
                string line;
                while (!session.Quit && (line = input.ReadLine()) != null) session.Execute(line);
            }
            return 0;
        }
    }
}
