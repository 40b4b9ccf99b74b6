// Builds the Loading scene: the loading menu that starts the services, warms the pools and loads MainMenuScene.
using CubeTube;
using UnityEngine;
using UnityEngine.UI;

namespace CubeTubePlayer
{
    public static partial class Scenes
    {
        /// <summary>
        /// The LoadingMenu sits on the canvas root itself, and every field it uses is set here.
        /// </summary>
        static void LoadingScene()
        {
            Prefabs p = Prefabs.Get();
            Transform canvas = MakeCanvas("LoadingCanvas", null);
            LoadingMenu menu = canvas.gameObject.AddComponent<LoadingMenu>();
            menu.levelName_ = "MainMenuScene";
            menu.loadingSlider_ = Ui("LoadingSlider", canvas, 600, 40).gameObject.AddComponent<Slider>();
            menu.fadeCanvasGroup_ = Panel("Fade", canvas, new Color(0f, 0f, 0f));
            // The black fade panel starts inactive.
            menu.fadeCanvasGroup_.gameObject.SetActive(false);
            menu.warmPoolConfig_ = new[] { new LoadingMenu.WarmPoolConfig { prefab_ = p.Coin, count_ = 20 } };
            // Terrain pools warm 200 ground tiles but only 20 each of empty and enemy tiles. Coins
            // and particle effects use the plain WarmPoolConfig arrays instead.
            menu.warmPoolConfigTerrain_ = new[] { Warm(p.Ground, 200), Warm(p.Empty, 20), Warm(p.Enemy, 20) };
            menu.warmPoolParticleSystemConfig_ = new[]
            {
                new LoadingMenu.WarmPoolConfig { prefab_ = p.Collect, count_ = 5 },
                new LoadingMenu.WarmPoolConfig { prefab_ = p.DeathHit, count_ = 1 },
                new LoadingMenu.WarmPoolConfig { prefab_ = p.DeathFall, count_ = 1 },
            };
            // The pool root is a separate top-level object, not a child of the canvas.
            menu.poolManagerRoot_ = Build.Go("PoolManagerRoot");
        }

        /// <summary>
        /// The same tile serves as both the low and the high prefab, so pooling gives the same
        /// object at either optimize level.
        /// </summary>
        static LoadingMenu.WarmPoolConfigOptimization Warm(GameObject tile, int count)
        {
            return new LoadingMenu.WarmPoolConfigOptimization { prefabLow_ = tile, prefabHigh_ = tile, count_ = count };
        }
    }
}
