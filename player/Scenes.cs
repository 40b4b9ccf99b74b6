// The scenes the Player builds, as the Unity editor's scene files held them.
using UnityEngine;

namespace CubeTubePlayer
{
    public static partial class Scenes
    {
        public const string First = "Boot";

        public static void Register(Session session)
        {
            EngineHost.RegisterScene("Boot", BootScene);
            EngineHost.RegisterScene("Loading", LoadingScene);
            EngineHost.RegisterScene("MainMenuScene", () => MainMenuScene(session.Options.Developer));
            EngineHost.RegisterScene("CubeTubeHalf", CubeTubeHalfScene);
            EngineHost.RegisterScene("MassPackSample", MassPackSampleScene);
        }
    }
}
