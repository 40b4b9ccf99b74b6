// The scenes the Player builds, as the Unity editor's scene files held them.
using UnityEngine;

namespace CubeTubePlayer
{
    public static partial class Scenes
    {
        public const string First = "Boot";

        public static void Register(Session session)
        {
            EngineHost.RegisterScene("Boot", () => new GameObject("Boot"));
        }
    }
}
