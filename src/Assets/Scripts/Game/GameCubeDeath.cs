/*
 * Recolors the materials of a skin's death and unlock effect configs from GameCubeSkinConfig, and
 * places the effect where a game cube's active skin sits. Each method picks one skin entry by id,
 * walks every material and every configured color on it, and sets the shader property named by
 * that color's name. The config's colors are thus written into those material objects before the
 * effect shows.
 */
using UnityEngine;

namespace CubeTube
{
	public class GameCubeDeath : MonoBehaviour
	{
        public float deathAnimationTime_;
        public ParticleSystem particleSystem_;

        /// <summary>
        /// Moves this effect to the active skin's quad anchor, turned like its trail target, then
        /// writes the hit colors of the cube's default skin; without an active skin the transform
        /// stays where it was.
        /// </summary>
        public void SetDeathHitMaterialsFromConfig(GameCube _gameCube, GameCubeSkinConfig _skinConfig)
		{
			if(_gameCube.activeCubeSkinScript_ != null)
			{
				transform.position = _gameCube.activeCubeSkinScript_.quadPosition_.position;
				transform.rotation = _gameCube.activeCubeSkinScript_.trailTarget_.rotation;
			}

			int skinNumber = _gameCube.defaultSkinId_;
			// skinNumber must be a valid index into skins; with zero materials or zero colors the
			// loops do nothing.
			for (int m = 0; m < _skinConfig.skins[skinNumber].cubeDeathHitPrefab_.materials_.Length; m++)
			{
				for (int mc = 0; mc < _skinConfig.skins[skinNumber].cubeDeathHitPrefab_.materials_[m].materialColors_.Length; mc++)
				{
					_skinConfig.skins[skinNumber].cubeDeathHitPrefab_.materials_[m].material_.SetColor(GameCubeSkinConfig.GetStringFromMaterialColorName(_skinConfig.skins[skinNumber].cubeDeathHitPrefab_.materials_[m].materialColors_[mc].colorName_), _skinConfig.skins[skinNumber].cubeDeathHitPrefab_.materials_[m].materialColors_[mc].color_);
				}
			}
		}

        /// <summary>
        /// Same steps as the hit version, but reads the fall prefab config.
        /// </summary>
        public void SetDeathFallMaterialsFromConfig(GameCube _gameCube, GameCubeSkinConfig _skinConfig)
        {
			if (_gameCube.activeCubeSkinScript_ != null)
			{
				transform.position = _gameCube.activeCubeSkinScript_.quadPosition_.position;
				transform.rotation = _gameCube.activeCubeSkinScript_.trailTarget_.rotation;
			}

			int skinNumber = _gameCube.defaultSkinId_;
            for (int m = 0; m < _skinConfig.skins[skinNumber].cubeDeathFallPrefab_.materials_.Length; m++)
            {
                for (int mc = 0; mc < _skinConfig.skins[skinNumber].cubeDeathFallPrefab_.materials_[m].materialColors_.Length; mc++)
                {
                    _skinConfig.skins[skinNumber].cubeDeathFallPrefab_.materials_[m].material_.SetColor(GameCubeSkinConfig.GetStringFromMaterialColorName(_skinConfig.skins[skinNumber].cubeDeathFallPrefab_.materials_[m].materialColors_[mc].colorName_), _skinConfig.skins[skinNumber].cubeDeathFallPrefab_.materials_[m].materialColors_[mc].color_);
                }
            }
        }

        /// <summary>
        /// For menu skins, colors the unknown-unlock materials or, when that config lists no
        /// materials, the skin's death-hit materials instead.
        /// </summary>
        public void SetUnknownUnlockMaterialsFromConfig(MainMenu.MenuCubeSkin _menuCubeSkin, GameCubeSkinConfig _skinConfig)
        {
            int skinNumber = _menuCubeSkin.skinId_;
            if(_skinConfig.skins[skinNumber].cubeUnknownUnlockPrefab_.materials_.Length > 0)
            {
                for (int m = 0; m < _skinConfig.skins[skinNumber].cubeUnknownUnlockPrefab_.materials_.Length; m++)
                {
                    for (int mc = 0; mc < _skinConfig.skins[skinNumber].cubeUnknownUnlockPrefab_.materials_[m].materialColors_.Length; mc++)
                    {
                        _skinConfig.skins[skinNumber].cubeUnknownUnlockPrefab_.materials_[m].material_.SetColor(GameCubeSkinConfig.GetStringFromMaterialColorName(_skinConfig.skins[skinNumber].cubeUnknownUnlockPrefab_.materials_[m].materialColors_[mc].colorName_), _skinConfig.skins[skinNumber].cubeUnknownUnlockPrefab_.materials_[m].materialColors_[mc].color_);
                    }
                }
            }
            else
            {
                // Fallback: a skin whose unlock config has 0 materials but 2 hit materials
                // recolors those 2.
                for (int m = 0; m < _skinConfig.skins[skinNumber].cubeDeathHitPrefab_.materials_.Length; m++)
                {
                    for (int mc = 0; mc < _skinConfig.skins[skinNumber].cubeDeathHitPrefab_.materials_[m].materialColors_.Length; mc++)
                    {
                        _skinConfig.skins[skinNumber].cubeDeathHitPrefab_.materials_[m].material_.SetColor(GameCubeSkinConfig.GetStringFromMaterialColorName(_skinConfig.skins[skinNumber].cubeDeathHitPrefab_.materials_[m].materialColors_[mc].colorName_), _skinConfig.skins[skinNumber].cubeDeathHitPrefab_.materials_[m].materialColors_[mc].color_);
                    }
                }
            }
        }
	}
}
