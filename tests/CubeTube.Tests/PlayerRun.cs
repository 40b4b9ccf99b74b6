using System;
using System.IO;
using CubeTubePlayer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CubeTube.Tests
{
    // One run of the Player on a fresh data folder, its output captured command by command.
    public sealed class PlayerRun : IDisposable
    {
        /// <summary>
        /// Collects everything the run prints, boot included; Do returns slices of it.
        /// </summary>
        readonly StringWriter out_ = new StringWriter();
        /// <summary>
        /// Read before the constructor redirects the console, so Dispose puts back whatever writer
        /// was current when the run began.
        /// </summary>
        readonly TextWriter console_ = Console.Out;
        public readonly Options Options;
        public Session Session { get; private set; }

        public PlayerRun(string scene = null, string dataPath = null)
        {
            // A new GUID folder per run means runs share saves only when a data path is passed in,
            // as Restart does.
            Options = new Options { DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "cubetube-" + Guid.NewGuid().ToString("N")) };
            if (scene != null) Options.Scene = scene;
            // Redirected before Session.Start so boot output lands in out_. Console.Out is
            // process-wide, which is why test parallelization is disabled for the assembly.
            Console.SetOut(out_);
            Session = Session.Start(Options);
        }

        /// <summary>Runs the commands and returns what they printed.</summary>
        public string Do(params string[] commands)
        {
            // Marks the output length before the commands, so only their new text is returned.
            int from = out_.GetStringBuilder().Length;
            foreach (string c in commands) Session.Execute(c);
            return out_.ToString().Substring(from);
        }

        public string Output { get { return out_.ToString(); } }

        /// <summary>A new run on the same data folder, as the player starting the game again.</summary>
        public PlayerRun Restart() { Dispose(); return new PlayerRun(Options.Scene, Options.DataPath); }

        /// <summary>The game started again on the same data folder with other options; the earlier session ends.</summary>
        public Session StartWith(Action<Options> set) { Session.Dispose(); set(Options); return Session.Start(Options); }

        /// <summary>
        /// Nulling Session makes a second Dispose do nothing; Restart relies on this before
        /// building the new run.
        /// </summary>
        public void Dispose() { Session?.Dispose(); Session = null; Console.SetOut(console_); }
    }
}
