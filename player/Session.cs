// The Player's session: one run of the game, started at a scene and driven by text commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GameServer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CubeTubePlayer
{
    public class Options
    {
        /// <summary>
        /// The default data folder is resolved against the current directory when Options is
        /// constructed.
        /// </summary>
        public string DataPath = Path.Combine(Directory.GetCurrentDirectory(), "player-data");
        /// <summary>
        /// The seed defaults to 0 and is passed to UnityEngine.Random.InitState at start.
        /// </summary>
        public int Seed;
        public string Scene = Scenes.First;
        public RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
        public bool Developer;
        public bool Server = true;
    }

    public sealed class Session : IDisposable
    {
        /// <summary>
        /// This text is printed by --help and repeated in every unknown- or bad-command message.
        /// </summary>
        public const string CommandHelp = "wait SECONDS | key NAME | tap NAME | drag NAME DX DY SECONDS | touch X Y | release | focus true|false | screen | prefs | quit";

        public Options Options { get; private set; }
        /// <summary>
        /// Quit is true after a "quit" command, or once Application.QuitRequested is set.
        /// </summary>
        public bool Quit { get { return quit_ || Application.QuitRequested; } }
        bool quit_;
        /// <summary>
        /// Stays null when the session runs without the server (--no-server).
        /// </summary>
        GameServerStandIn server_;

        public static Session Start(Options options)
        {
            var session = new Session { Options = options };
            // The engine is reset before platform and seed are set, and the host map is cleared so
            // no mapping from an earlier session remains. Scenes are registered before the first
            // scene is loaded by name.
            EngineHost.Reset(options.DataPath);
            Application.platform = options.Platform;
            UnityEngine.Random.InitState(options.Seed);
            WWW.HostMap.Clear();
            if (options.Server)
            {
                session.server_ = GameServerStandIn.Start();
                foreach (string host in session.server_.Hosts) WWW.HostMap[host] = session.server_.BaseAddress;
                WWW.HostMap[GameServerStandIn.GraphHost] = session.server_.BaseAddress + GameServerStandIn.GraphHost + "/";
            }
            Scenes.Register(session);
            EngineHost.LoadSceneNow(options.Scene);
            return session;
        }

        public void Execute(string line)
        {
            // The line is split on spaces with empty pieces dropped. Blank lines and lines
            // starting with "#" return before the echo.
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) return;
            Console.WriteLine("> " + line.Trim());
            try
            {
                switch (w[0])
                {
                    // Runs the engine for the given number of seconds.
                    case "wait": EngineHost.Run(Float(w[1])); break;
                    // After the key press, the engine advances two frames.
                    case "key": Input.PressKey(Enum.Parse<KeyCode>(w[1], true)); EngineHost.Step(); EngineHost.Step(); break;
                    case "tap": PointerInput.Tap(Named(w[1])); EngineHost.Step(); break;
                    // Unlike tap, drag takes no extra step here.
                    case "drag": PointerInput.Drag(Named(w[1]), new Vector2(Float(w[2]), Float(w[3])), Float(w[4])); break;
                    case "touch": Input.SetFinger(new Vector2(Float(w[1]), Float(w[2]))); EngineHost.Step(); break;
                    case "release": Input.ReleaseFinger(); EngineHost.Step(); break;
                    // The focus value is sent as the argument of OnApplicationFocus.
                    case "focus": EngineHost.Broadcast("OnApplicationFocus", bool.Parse(w[1])); EngineHost.Step(); break;
                    case "screen": Console.Write(Screen()); break;
                    case "prefs": foreach (string p in PlayerPrefs.Dump()) Console.WriteLine(p); break;
                    case "quit": quit_ = true; break;
                    default: Console.WriteLine("unknown command: " + w[0] + " (" + CommandHelp + ")"); break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                // Missing words raise IndexOutOfRangeException, bad numbers raise FormatException,
                // and unknown enum names or objects raise ArgumentException; all of these end up
                // here. Any other exception leaves Execute.
                Console.WriteLine("bad command: " + line.Trim() + " (" + CommandHelp + "): " + e.Message);
            }
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same way under any locale.
        /// </summary>
        static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static GameObject Named(string name)
        {
            // FindObjectsOfType returns only active objects. The first object whose name matches
            // exactly is used.
            GameObject go = ((GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject))).FirstOrDefault(g => g.name == name);
            if (go == null) throw new ArgumentException("no active object named " + name);
            return go;
        }

        /// <summary>What the player would see: the active menus, their visible texts and buttons, the coins, score and the cube.</summary>
        public static string Screen()
        {
            var s = new StringBuilder();
            // Only root objects are visited here; Describe walks down from each one.
            foreach (GameObject root in ((GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject))).Where(g => g.transform.parent == null))
                Describe(root, s);
            // The coins and best score lines are always printed, even when no game is running.
            s.Append("coins ").Append(CubeTube.GameSave.GetCoins()).Append(", best score ").Append(CubeTube.GameSave.GetBestScore()).AppendLine();
            var cube = UnityEngine.Object.FindObjectOfType<CubeTube.GameCube>();
            if (cube != null)
                s.Append("cube: ").Append(States(cube)).Append(cube.IsAlive() ? ", alive" : ", dead").Append(", distance ").Append(cube.distance_.ToString("F1", CultureInfo.InvariantCulture)).AppendLine();
            var half = UnityEngine.Object.FindObjectOfType<CubeTubeHalf.GameCube>();
            if (half != null)
                s.Append("half cube: ").Append(States(half)).Append(", ring ").Append(half.ringPosition_).Append(", angle ").Append(half.positionInRing_.x.ToString("F0", CultureInfo.InvariantCulture)).AppendLine();
            return s.ToString();
        }

        static string States(object cube)
        {
            // Fields are read by reflection, including non-public ones. A missing field gives
            // null, which concatenates as empty text.
            object Field(string name) => cube.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.GetValue(cube);
            return Field("state_") + ", " + Field("cubeState_");
        }

        static void Describe(GameObject go, StringBuilder s)
        {
            // An inactive object or a CanvasGroup with alpha 0 hides the whole subtree below it.
            if (!go.activeInHierarchy) return;
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0f) return;
            // A header is printed for an object with an enabled component whose type name ends in
            // "Menu" or is exactly "GameHud".
            if (go.GetComponents<MonoBehaviour>().Any(m => m.enabled && (m.GetType().Name.EndsWith("Menu") || m.GetType().Name == "GameHud")))
                s.Append("[").Append(go.name).Append("]").AppendLine();
            Button button = go.GetComponent<Button>();
            if (button != null) s.Append("  button ").Append(go.name).Append(button.interactable ? "" : " (disabled)").AppendLine();
            Text text = go.GetComponent<Text>();
            // Only enabled, non-empty texts are printed, with newlines flattened to spaces.
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) s.Append("  ").Append(go.name).Append(": ").Append(text.text.Replace("\n", " ")).AppendLine();
            foreach (Transform child in go.transform) Describe(child.gameObject, s);
        }

        /// <summary>
        /// Setting the field to null makes a second Dispose do nothing.
        /// </summary>
        public void Dispose() { server_?.Dispose(); server_ = null; }
    }
}
