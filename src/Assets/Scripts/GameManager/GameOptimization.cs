/*
 * Applies one graphics preset at startup. It picks a preset from optimizationLevels_, gives the
 * terrain its config with that preset's low-prefab flag, activates just the matching terrain
 * colour set, points the sound manager at that set and toggles bloom. Start and the static
 * Initialization share the initialized_ guard, so the preset is applied once whichever runs first.
 * ForceOptimizeLevel reapplies any preset and skips that guard.
 */
using UnityEngine;
using SolvaVo.Collections;

namespace CubeTube{
    public class GameOptimization : Singleton<GameOptimization>
    {
        [System.Serializable]
        public struct OptimizationLevel
        {
            public bool terrainConfigIsLow_;
            public int terrainColorId_;
            public bool bloomEnabled_;
        }

        public GameTerrainConfig terrainConfig_;
        public GameTerrainColors[] terrainColor_;
        public GameTerrain gameTerrain_;

        public UnityStandardAssets.ImageEffects.BloomOptimized bloomOptimized_;

        public OptimizationLevel[] optimizationLevels_;
        public GameSoundManager gameSoundManager_;

        bool initialized_ = false;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Returns 2 in every case, so optimizationLevels_ needs at least three entries or
        /// OptimizeLevel indexes past its end.
        /// </summary>
        public static int GetOptimizationLevel()
        {
            return 2;
        }

		void Start()
		{
            _Initialization();
        }
		
		public static void Initialization()
		{
			Instance._Initialization();
		}
		
		void _Initialization()
		{
            if (initialized_)
            {
                return;
            }
            initialized_ = true;
            int optimizationLevel = GetOptimizationLevel();

            OptimizeLevel(optimizationLevel);
        }

        void OptimizeLevel(int _optimizationLevel)
        {
            GameOptimization.OptimizationLevel optimizationLevel = optimizationLevels_[_optimizationLevel];

            gameTerrain_.gameTerrainConfig_ = terrainConfig_;
            gameTerrain_.gameTerrainConfig_.isPrefabLow_ = optimizationLevel.terrainConfigIsLow_;

            for (int c = 0; c < terrainColor_.Length; c++)
            {
                // Each colour set is switched on only when its index equals terrainColorId_; with
                // id 1 and three sets, sets 0 and 2 are turned off.
                QuaneRen.SetActive(terrainColor_[c].gameObject, c == optimizationLevel.terrainColorId_);
            }

            gameSoundManager_.DisableListeners();
            gameSoundManager_.gameTerrainColors_ = terrainColor_[optimizationLevel.terrainColorId_];
            gameSoundManager_.EnableListeners();

            bloomOptimized_.enabled = optimizationLevel.bloomEnabled_;
        }

        public static void ForceOptimizeLevel(int _optimizationLevel)
        {
            Instance.OptimizeLevel(_optimizationLevel);
        }
    }

}
