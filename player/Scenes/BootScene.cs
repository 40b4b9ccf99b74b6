// Builds the Boot scene: the expansion-file check, which goes on to Loading.
using UnityEngine;

namespace CubeTubePlayer
{
    public static partial class Scenes
    {
        static void BootScene()
        {
            MassPackDownloadObb obb = Build.Go("Boot").AddComponent<MassPackDownloadObb>();
            obb.nextSceneName_ = "Loading";
            obb.massPackConfig_ = Resources.Load<MassPackConfig>("MassPack/MassPackConfig");
        }
    }
}
