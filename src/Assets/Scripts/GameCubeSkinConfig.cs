/*
 * Holds the editor-configured list of cube skins and builds, swaps and releases their pooled
 * objects for the in-game cube, the main menu shelf and the summary screen. Awake resolves layer
 * ids and loads each skin's saved use count. That count later decides which skins are listed and
 * whether an unknown skin shows its CubeUnknown material. CreateActiveCubeSkinConfig filters the
 * menu's id list, SetMenuSkins spawns one menu cube plus a terrain block for each filtered entry,
 * and CopyMenuSkinToGame hands one of those spawned menu cubes over to the game cube instead of
 * spawning a fresh one. Each object taken from PoolManager is unparented before it is released
 * back to it.
 */
using UnityEngine;
using SolvaVo.Collections;

/// <summary>
/// This script is placed on the prefab of GameCubeSkinConfigManager it is used to handle all the CubeTube cube skins
/// </summary>
public class GameCubeSkinConfig : MonoBehaviour 
{
    /// <summary>
    /// Names of the shader color properties a skin can override; GetStringFromMaterialColorName
    /// turns each value into the property string passed to Material.SetColor, so the member names
    /// must match those strings exactly.
    /// </summary>
    public enum MaterialColorName
    {
        _Light,
        _Dark
    }

    /// <summary>
    /// One color override: after the material is assigned, the property named by colorName_ is set
    /// to color_ on the renderer's material.
    /// </summary>
    [System.Serializable]
    public class MaterialColor
    {
        public MaterialColorName colorName_;
        public Color             color_;
    }

	/// <summary>
	/// Chooses which renderer of the spawned GameCubeSkin a MaterialConfig targets: Cube and
	/// CubeUnknown both go to cubeRenderer_ and exclude each other depending on the unknown state,
	/// while CubeGlow goes to cubeGlowRenderer_.
	/// </summary>
	public enum MaterialType
	{
		Cube,
        CubeGlow,
        CubeUnknown
	}

    /// <summary>
    /// CheckConfig requires a positive value_ for every type except FREE, and
    /// CreateActiveCubeSkinConfig leaves out RENT_IN_SUMMARY skins whose useAmount_ is zero.
    /// </summary>
    public enum SkinCostType
    {
        FREE,
        BUY,
        RENT_IN_MENU, // the Skin is rented only in the shop (you can buy it, and sometime you have it forever) but still will be removed from the menu after using it in game and then buying new skin in the shop, also you don't keep the old one after buying the new one in shop 
        RENT_IN_SUMMARY, // the skin is rented and used only in a single summary, you can't see it in a menu, you can buy this skin, and it is activated in summary, after game-over, and you don't keep it forever, you will get super reward card karta to rent it for couple games
        RENT // dont use it
    }

    /// <summary>
    /// A material plus its color overrides; the menu spawn code assigns material_ to the renderer
    /// chosen by type_ and then applies materialColors_ in array order, so a later entry for the
    /// same property wins.
    /// </summary>
    [System.Serializable]
    public class MaterialConfig
    {
        public MaterialType             type_;
        public Material                 material_; // material which will be assigned
        public MaterialColor[]          materialColors_; // defines what property is it (Light / Dark) and sets a color to it (Light defined as value in editor, but only with alpha rgb is used)
    }

    [System.Serializable]
    public class MaterialDeathConfig
    {
        public Material material_;
        public MaterialColor[] materialColors_;
    }

    /// <summary>
    /// Wraps the pooled prefab spawned for a death or unlock effect; spawning code tests
    /// deathPrefab_ for null and skips the effect when it is missing, while CheckConfig reports it.
    /// </summary>
    [System.Serializable]
    public class DeathConfig
    {
        public GameObject   deathPrefab_;
        public MaterialDeathConfig[] materials_;
    }

    /// <summary>
    /// Editor data for one skin. Its position in skins is the skin number that most methods take,
    /// while id_ is the key used by the save and by the menu config lists; GetSkinNumber converts
    /// an id_ into a number.
    /// </summary>
    [System.Serializable]
	public class CubeSkin
	{
        public int id_;
        public string name_;
        public GameObject   cubePrefab_;
        public DeathConfig  cubeDeathHitPrefab_;
        public DeathConfig  cubeDeathFallPrefab_;

		public MaterialConfig[]	materials_;
        public RealTrailRenderer.RealTrailRendererConfig trailConfig_;

        public RuntimeAnimatorController animatorController_;
        // free, buy, rent
        public SkinCostType costType_;

        public int value_; // IN SECONDS
        /// <summary>
        /// Overwritten in Awake from the save for id_. Zero means not yet used: an isUnknown_ skin
        /// then shows its CubeUnknown material and a RENT_IN_SUMMARY skin is left out of the menu;
        /// GetUnlockedSkinsNumber counts BUY skins whose value is negative.
        /// </summary>
        public int useAmount_; // IN DAYS
        // free: rent_time_amount -1
        // can play any game mode: rent_time_amount -2
        public string idleAnimation_;

        /// <summary>
        /// Sound ids handed out through the three GetSound getters below.
        /// </summary>
        public int soundChangeDirection_;
        public int soundStart_;
        public int soundDeath_;

        public bool isUnknown_; // uses additional material
        /// <summary>
        /// Required by CheckConfig when isUnknown_ is set; UnlockActiveUnknownMenuSkin spawns its
        /// prefab once per menu cube as the unlock effect.
        /// </summary>
        public DeathConfig cubeUnknownUnlockPrefab_;

	}

    /// <summary>
    /// Starting layer ids; Awake replaces both with the ids Unity reports for the "Ignore Raycast"
    /// and "UI" layer names. They are static, so every instance reads the values resolved by the
    /// most recent Awake.
    /// </summary>
    private static int layerIgnoreRaycast_ = 2;
    private static int layerUiId_ = 5;

    /// <summary>
    /// Array order defines the skin number; GetSkinNumber searches id_ linearly, so when two
    /// entries share an id_ the first one wins.
    /// </summary>
    public CubeSkin[] skins;

    /// <summary>
    /// Maps the enum to the exact shader property string; any value outside the two named members
    /// yields null.
    /// </summary>
    public static string GetStringFromMaterialColorName(MaterialColorName _colorName)
    {
        switch (_colorName)
        {
            case MaterialColorName._Light:
                return "_Light";
            case MaterialColorName._Dark:
                return "_Dark";
            default:
                return null;
        }
    }

    /// <summary>
    /// Each sound getter returns the configured id, or -1 when the skin number is negative or not
    /// below skins.Length, e.g. 4 with four skins gives -1 and 3 gives the last skin's id.
    /// </summary>
    public int GetSoundChangeDirection(int _skinNumber)
    {
        if (_skinNumber < 0 || _skinNumber >= skins.Length)
        {
            // error
            return -1;
        }
        return skins[_skinNumber].soundChangeDirection_;
    }

    public int GetSoundStart(int _skinNumber)
    {
        if (_skinNumber < 0 || _skinNumber >= skins.Length)
        {
            // error
            return -1;
        }
        return skins[_skinNumber].soundStart_;
    }

    public int GetSoundDeath(int _skinNumber)
    {
        if (_skinNumber < 0 || _skinNumber >= skins.Length)
        {
            // error
            return -1;
        }
        return skins[_skinNumber].soundDeath_;
    }

	/// <summary>
	/// Layer ids are looked up by name at runtime, then every skin's useAmount_ is refreshed from
	/// the save so the filters and unknown-material checks that read it see current data.
	/// </summary>
	void Awake () 
	{
        layerIgnoreRaycast_ = LayerMask.NameToLayer("Ignore Raycast");
        layerUiId_ = LayerMask.NameToLayer("UI");
        LoadConfigFromSave();
	}

	public void Start() 
	{
    }

    /// <summary>
    /// Copies the saved use count of each skin, keyed by id_, into useAmount_; an empty skins array
    /// leaves nothing to do.
    /// </summary>
    void LoadConfigFromSave()
    {
        for (int i = 0; i < skins.Length; ++i)
        {
            skins[i].useAmount_ = CubeTube.GameSave.GetSkinUseNumber(skins[i].id_);
        }
    }

    /// <summary>
    /// Logs one configuration problem with the owning object's name and the skin number so the bad
    /// entry can be found in the inspector.
    /// </summary>
    void PrintError(int i, string _text)
    {
        Debug.LogError("GameCubeSkinConfig " + gameObject.name + " ERROR for skin number" + i + ": " + _text);
    }
    /// <summary>
    /// This function makes an initial test on the config for the skins to make sure it is correct before playing the game
    /// </summary>
	void CheckConfig()
	{
		// Every check only logs and nothing is changed or aborted, so all problems of all skins
		// are reported in one pass.
		for (int i = 0; i < skins.Length; ++i)
		{

			if (skins[i].cubePrefab_ == null)
			{
                PrintError(i, "cubePrefab is null");
			}
			if (skins[i].cubeDeathHitPrefab_.deathPrefab_ == null)
			{
                
				PrintError(i, "cubeDeathHitPrefab_.deathPrefab_ is null");
			}
            if (skins[i].cubeDeathFallPrefab_.deathPrefab_ == null)
            {

                PrintError(i, "cubeDeathFallPrefab_.deathPrefab_ is null");
            }
            if (skins[i].animatorController_ == null)
            {
                PrintError(i, "animatorController_ is null");
            }
            // FREE is the only cost type that skips the check on value_.
            switch (skins[i].costType_)
            {
                case SkinCostType.BUY:
                case SkinCostType.RENT_IN_MENU:
                case SkinCostType.RENT_IN_SUMMARY:
                case SkinCostType.RENT:
                    if (skins[i].value_ <= 0)
                    {
                        PrintError(i, "value_ must be >= 0");
                    }
                    break;
            }
            if (string.IsNullOrEmpty(skins[i].idleAnimation_))
            {
                PrintError(i, "idleAnimation_ is null");
            }
            // Unknown skins need both an unlock effect prefab and a CubeUnknown material, because
            // the menu code swaps to that material while useAmount_ is zero and spawns the unlock
            // effect from that prefab.
            if (skins[i].isUnknown_)
            {
                if (skins[i].cubeUnknownUnlockPrefab_.deathPrefab_ == null)
                {
                    PrintError(i, "cubeUnknownUnlockPrefab_.deathPrefab_ is null");
                }
                bool materialFound = false;
                // check if unknown material exists
                for (int j = 0; j < skins[i].materials_.Length; ++j)
                {
                    if (skins[i].materials_[j].type_ == MaterialType.CubeUnknown)
                    {
                        materialFound = true;
                        break;
                    }
                }
                if (!materialFound)
                {
                    PrintError(i, "You have to add CubeUnknown material to materials");
                }
            }
		}
	}
    /// <summary>
    /// Returns a recognized skin number from it's skin id
    /// </summary>
    /// <param name="_skinId"></param>
    /// <returns></returns>
    public int GetSkinNumber(int _skinId)
    {
        // Linear search by id_ returning the array index, or -1 when no skin has that id; e.g.
        // with ids {3, 7, 9}, _skinId 7 gives 1 and _skinId 4 gives -1.
        for (int i = 0; i < skins.Length; ++i)
        {
            if (skins[i].id_ == _skinId)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Changes the death prefab particles array
    /// </summary>
    /// <param name="_gameCube"></param>
    /// <param name="_skinNumber"></param>
    public void SetDeathSkin(CubeTube.GameCube _gameCube, int _skinNumber)
    {
        // Death effects already attached to the cube are unparented and returned to the pool
        // first, so the previous skin's effects are not left under the cube after a switch.
        if (_gameCube.cubeSkinDeathHitScript_ != null && _gameCube.cubeSkinDeathHitScript_.gameObject != null)
        {
            _gameCube.cubeSkinDeathHitScript_.transform.SetParent(null);
            PoolManager.ReleaseObject(_gameCube.cubeSkinDeathHitScript_.gameObject);
            _gameCube.cubeSkinDeathHitScript_ = null;
        }
        // destroy old falling particles skin
        if (_gameCube.cubeSkinDeathFallScript_ != null && _gameCube.cubeSkinDeathFallScript_.gameObject != null)
        {
            _gameCube.cubeSkinDeathFallScript_.transform.SetParent(null);
            PoolManager.ReleaseObject(_gameCube.cubeSkinDeathFallScript_.gameObject);
            _gameCube.cubeSkinDeathFallScript_ = null;
        }
        
        // config not loaded yet. its ok because it's before loading config
        if (_skinNumber < 0 || _skinNumber >= skins.Length)
        {
            return;
        }
        // set skin from config
        GameObject go;
        // spawn skin hitting terrain if exists
        if (skins[_skinNumber].cubeDeathHitPrefab_.deathPrefab_ != null)
        {
            // The effect is parented to the cube at its local origin, deactivated and its
            // particles stopped, ready to be enabled when the cube dies; if the prefab has no
            // GameCubeDeath component the cube's reference stays null.
            go = PoolManager.SpawnObject(skins[_skinNumber].cubeDeathHitPrefab_.deathPrefab_);
            _gameCube.cubeSkinDeathHitScript_ = go.GetComponent<CubeTube.GameCubeDeath>();
            if (_gameCube.cubeSkinDeathHitScript_ != null)
            {
                _gameCube.cubeSkinDeathHitScript_.transform.SetParent(_gameCube.transform);
                _gameCube.cubeSkinDeathHitScript_.gameObject.SetActive(false);
                _gameCube.cubeSkinDeathHitScript_.transform.localPosition = Vector3.zero;
                _gameCube.cubeSkinDeathHitScript_.transform.localRotation = Quaternion.identity;
                if (_gameCube.cubeSkinDeathHitScript_.particleSystem_ != null) // make sure particles are stopped
                {
                    _gameCube.cubeSkinDeathHitScript_.particleSystem_.Stop();
                }

            }
        }
        // spawn skind falling terrain if exists
        if (skins[_skinNumber].cubeDeathFallPrefab_.deathPrefab_ != null)
        {
            // Same setup as the hit effect, for the effect used when the cube falls.
            go = PoolManager.SpawnObject(skins[_skinNumber].cubeDeathFallPrefab_.deathPrefab_);
            _gameCube.cubeSkinDeathFallScript_ = go.GetComponent<CubeTube.GameCubeDeath>();
            if (_gameCube.cubeSkinDeathFallScript_ != null)
            {
                _gameCube.cubeSkinDeathFallScript_.transform.SetParent(_gameCube.transform);
                _gameCube.cubeSkinDeathFallScript_.gameObject.SetActive(false);
                _gameCube.cubeSkinDeathFallScript_.transform.localPosition = Vector3.zero;
                _gameCube.cubeSkinDeathFallScript_.transform.localRotation = Quaternion.identity;
                if (_gameCube.cubeSkinDeathFallScript_.particleSystem_ != null) // make sure particles are stopped
                {
                    _gameCube.cubeSkinDeathFallScript_.particleSystem_.Stop();
                }

            }
        }
    }

    /// <summary>
    /// Releases the cube's active skin object and both death effects back to the pool, clearing
    /// each reference on the cube.
    /// </summary>
    public void SetSkin(CubeTube.GameCube _gameCube, int _skinNumber)
    {
        // destroy old skin
        if (_gameCube.activeCubeSkin_ != null)
        {
            _gameCube.activeCubeSkin_.transform.SetParent(null);
            PoolManager.ReleaseObject(_gameCube.activeCubeSkin_.gameObject);
            _gameCube.activeCubeSkin_ = null;
        }
        // destroy old hit skin
        if (_gameCube.cubeSkinDeathHitScript_ != null && _gameCube.cubeSkinDeathHitScript_.gameObject != null)
        {
            _gameCube.cubeSkinDeathHitScript_.transform.SetParent(null);
            PoolManager.ReleaseObject(_gameCube.cubeSkinDeathHitScript_.gameObject);
            _gameCube.cubeSkinDeathHitScript_ = null;
        }
        // destroy old falling skin
        if (_gameCube.cubeSkinDeathFallScript_ != null && _gameCube.cubeSkinDeathFallScript_.gameObject != null)
        {
            _gameCube.cubeSkinDeathFallScript_.transform.SetParent(null);
            PoolManager.ReleaseObject(_gameCube.cubeSkinDeathFallScript_.gameObject);
            _gameCube.cubeSkinDeathFallScript_ = null;
        }

        if (_skinNumber < 0 || _skinNumber >= skins.Length)
        {
            return;
        }
    }

    /// <summary>
    /// Releases every spawned menu cube through RemoveMenuSkin and then empties the list, so
    /// SetMenuSkins can rebuild it from scratch.
    /// </summary>
    public void HideMenuSkins(CubeTube.GameCube _gameCube, CubeTube.MainMenu _mainMenu)
    {
        // destroy old menu skins
        for (int i = 0; i < _mainMenu.cubeSkins_.Count; ++i)
        {
            RemoveMenuSkin(_mainMenu.cubeSkins_[i]);
        }
        _mainMenu.cubeSkins_.Clear();
    }

    /// <summary>
    /// Returns each pooled part of one menu cube to the pool: its particles, the terrain block
    /// under it, the unlock effect and the cube itself. The unlock effect is parented under the
    /// cube by UnlockActiveUnknownMenuSkin, so it is detached and released before the cube.
    /// </summary>
    void RemoveMenuSkin(CubeTube.MainMenu.MenuCubeSkin _cubeSkin)
    {
        // destroy skin particles
        if (_cubeSkin.gameCubeSkinScript_ != null && _cubeSkin.gameCubeSkinScript_.particleSystem_ != null)
        {
            _cubeSkin.gameCubeSkinScript_.particleSystem_.SetParent(null);
            PoolManager.ReleaseObject(_cubeSkin.gameCubeSkinScript_.particleSystem_.gameObject);
        }
        // destroy cube under
        if (_cubeSkin.gameObjectBottom_ != null)
        {
            _cubeSkin.gameObjectBottom_.transform.SetParent(null);
            PoolManager.ReleaseObject(_cubeSkin.gameObjectBottom_);
        }
        if (_cubeSkin.unlockParticlesScript_ != null && _cubeSkin.unlockParticlesScript_.gameObject != null)
        {
            _cubeSkin.unlockParticlesScript_.transform.SetParent(null);
            PoolManager.ReleaseObject(_cubeSkin.unlockParticlesScript_.gameObject);
            _cubeSkin.unlockParticlesScript_ = null;
        }
        if (_cubeSkin.gameObject_ != null)
        {
            _cubeSkin.gameObject_.transform.SetParent(null);
            PoolManager.ReleaseObject(_cubeSkin.gameObject_);
        }
    }

    /*HUD OPTIONS*/
    /*these are used when quiting from mobile game to main menu*/
    /*as well as when show summary menu*/
    /*bc this is the same skin we don't want to use our menu skin scripts anymore*/
    public void CopyMenuSkinToGame(CubeTube.GameCube _gameCube, CubeTube.MainMenu _mainMenu, int _menuSkinId)
    {
        // destroy old skin game if exists
        if (_gameCube.activeCubeSkin_ != null)
        {
            // Only the cube's main skin object is released here; death effects are left to
            // SetDeathSkin.
            _gameCube.activeCubeSkin_.transform.SetParent(null);
            PoolManager.ReleaseObject(_gameCube.activeCubeSkin_.gameObject);
            _gameCube.activeCubeSkin_ = null;
        }

        /// set the current skin in game
        int skinNumber = _mainMenu.cubeSkins_[_menuSkinId].skinId_;
        // The menu entry's skinId_ is used directly as an index into skins, because SpawnMenuSkin
        // stores the skin number there rather than id_; an out-of-range value leaves the game cube
        // with no skin object.
        if (skinNumber < 0 || skinNumber >= skins.Length)
        {
            // skip spawning skin (fallback skin?)
            return;
        }
        // destroy skin particles
        if (_mainMenu.cubeSkins_[_menuSkinId].gameCubeSkinScript_ != null)
        {
            // The menu's particle object is released rather than moved into the game.
            if (_mainMenu.cubeSkins_[_menuSkinId].gameCubeSkinScript_.particleSystem_ != null)
            {
                _mainMenu.cubeSkins_[_menuSkinId].gameCubeSkinScript_.particleSystem_.SetParent(null);
                PoolManager.ReleaseObject(_mainMenu.cubeSkins_[_menuSkinId].gameCubeSkinScript_.particleSystem_.gameObject);
            }
        }

        // The already spawned menu cube is reparented to the game cube and reset to its origin
        // instead of spawning a new one, so its current materials, including an unknown or
        // unlocked look, stay as they were in the menu.
        _gameCube.activeCubeSkin_ = _mainMenu.cubeSkins_[_menuSkinId].gameObject_;
        _gameCube.activeCubeSkin_.transform.SetParent(_gameCube.transform);
        _gameCube.activeCubeSkin_.SetActive(true);
        _gameCube.activeCubeSkin_.transform.localPosition = Vector3.zero;
        _gameCube.activeCubeSkin_.transform.localRotation = Quaternion.identity;
        _gameCube.activeCubeSkinScript_ = _gameCube.activeCubeSkin_.GetComponentInChildren<CubeTube.GameCubeSkin>();
        // Animator controller and trail config are taken from the skin entry; the trail then
        // follows the skin's trailTarget_ when a GameCubeSkin component is found.
        _gameCube.animator_ = _gameCube.activeCubeSkin_.GetComponentInChildren<Animator>();
        if (_gameCube.animator_ != null)
        {
            _gameCube.animator_.runtimeAnimatorController = skins[skinNumber].animatorController_;
        }
        _gameCube.realTrailRenderer_.config_ = skins[skinNumber].trailConfig_;
        if (_gameCube.activeCubeSkinScript_ != null)
        {
            _gameCube.realTrailRenderer_.target_ = _gameCube.activeCubeSkinScript_.trailTarget_;
            // it is copied to game so we don't care about this variable anymore
            _gameCube.activeCubeSkinScript_.particleSystem_ = null;
        }
        // The menu entry drops its references and is stored back, so a later HideMenuSkins or
        // RemoveMenuSkin does not release the object now owned by the game cube.
        CubeTube.MainMenu.MenuCubeSkin menuSkin = _mainMenu.cubeSkins_[_menuSkinId];
        menuSkin.gameCubeSkinScript_ = null;
        menuSkin.gameObject_ = null;
        _mainMenu.cubeSkins_[_menuSkinId] = menuSkin;
    }

    /// <summary>
    /// Custom Skins for showing in MainMenu - displaying then into shops etc
    /// </summary>
    /// <param name="_gameCube"></param>
    /// <param name="_mainMenu"></param>
    public void CreateActiveCubeSkinConfig(CubeTube.GameCube _gameCube, CubeTube.MainMenu _mainMenu)
    {
        // Rebuilt from scratch on each call from cubeSkinConfig_ in the same order. Ids unknown to
        // skins are skipped, and a RENT_IN_SUMMARY skin is listed only once its saved use count is
        // nonzero.
        _mainMenu.activeCubeSkinConfig_.Clear();
        int skinNumber = 0;
        CubeTube.MainMenu.MenuCubeSkinConfig menuCubeSkinConfig;
        for (int i = 0; i < _mainMenu.cubeSkinConfig_.Count; ++i)
        {
            skinNumber = GetSkinNumber(_mainMenu.cubeSkinConfig_[i].skinId_);
            
            if (skinNumber < 0)
            {
                continue;
            }
            if (skins[skinNumber].costType_ == SkinCostType.RENT_IN_SUMMARY && skins[skinNumber].useAmount_ == 0)
            {
                continue;
            }
            // Only skinId_ is copied into the new entry before it is added.
            menuCubeSkinConfig.skinId_ = _mainMenu.cubeSkinConfig_[i].skinId_;
            _mainMenu.activeCubeSkinConfig_.Add(menuCubeSkinConfig);
        }
    }

    /// <summary>
    /// Counts spawned menu cubes whose skin is a BUY skin with a negative useAmount_, indexing
    /// skins by skinId_ as SpawnMenuSkin stored it. Example: three BUY entries with useAmount_ -1,
    /// 0 and -1 count as 2.
    /// </summary>
    public int GetUnlockedSkinsNumber(CubeTube.MainMenu _mainMenu)
    {
        int count = 0;
        for (int i = 0; i < _mainMenu.cubeSkins_.Count; ++i)
        {
            int skinNumber = _mainMenu.cubeSkins_[i].skinId_;
            if (skins[skinNumber].costType_ == SkinCostType.BUY)
            {
                if (skins[skinNumber].useAmount_ < 0)
                {
                    ++count;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Reapplies the cube material of an existing menu cube: while the skin is unknown and unused
    /// it gets the CubeUnknown material, otherwise the Cube material, each followed by its color
    /// overrides; CubeGlow entries are not touched here.
    /// </summary>
    public CubeTube.MainMenu.MenuCubeSkin UnlockActiveUnknownMenuSkin(CubeTube.MainMenu.MenuCubeSkin _menuCubeSkin)
    {
        int skinNumber = _menuCubeSkin.skinId_;
        bool showUnknown = false;
        if (skins[skinNumber].isUnknown_ && skins[skinNumber].useAmount_ == 0)
        {
            showUnknown = true;
        }

        for (int i = 0; i < skins[skinNumber].materials_.Length; ++i)
        {
            switch (skins[skinNumber].materials_[i].type_)
            {
                case MaterialType.Cube:
                case MaterialType.CubeUnknown: // same renderer, different material
                    {
                        // For a given showUnknown exactly one of the two types passes, so the
                        // shared renderer ends up with one material; if several entries of the
                        // passing type exist, the last one applied wins.
                        if ( (showUnknown && skins[skinNumber].materials_[i].type_ == MaterialType.CubeUnknown) || 
                            (!showUnknown && skins[skinNumber].materials_[i].type_ == MaterialType.Cube) )
                        {
                            if (_menuCubeSkin.gameCubeSkinScript_.cubeRenderer_ != null)
                            {
                                /// set material
                                _menuCubeSkin.gameCubeSkinScript_.cubeRenderer_.material = skins[skinNumber].materials_[i].material_;

                                /// set custom color
                                for (int j = 0; j < skins[skinNumber].materials_[i].materialColors_.Length; ++j)
                                {
                                    // Renderer.material returns the renderer's own material
                                    // instance, so colors set here affect only this cube and not
                                    // the shared material asset.
                                    _menuCubeSkin.gameCubeSkinScript_.cubeRenderer_.material.SetColor(GetStringFromMaterialColorName(skins[skinNumber].materials_[i].materialColors_[j].colorName_), skins[skinNumber].materials_[i].materialColors_[j].color_);
                                }
                            }
                        }
                    } break;
            }
        }
        // play particles on skin active
        if (_menuCubeSkin.unlockParticlesScript_ == null)
        {
            // The unlock effect is spawned only when the menu cube has none yet, so repeated calls
            // reuse it. It is parked inactive under the cube with particles stopped, for a caller
            // to enable.
            if (skins[skinNumber].cubeUnknownUnlockPrefab_.deathPrefab_ != null)
            {
                GameObject go;
                go = PoolManager.SpawnObject(skins[skinNumber].cubeUnknownUnlockPrefab_.deathPrefab_);
                _menuCubeSkin.unlockParticlesScript_ = go.GetComponent<CubeTube.GameCubeDeath>();
                if (_menuCubeSkin.unlockParticlesScript_ != null)
                {
                    _menuCubeSkin.unlockParticlesScript_.transform.SetParent(_menuCubeSkin.gameObject_.transform);
                    _menuCubeSkin.unlockParticlesScript_.gameObject.SetActive(false);
                    _menuCubeSkin.unlockParticlesScript_.transform.localPosition = Vector3.zero;
                    _menuCubeSkin.unlockParticlesScript_.transform.localRotation = Quaternion.identity;
                    if (_menuCubeSkin.unlockParticlesScript_.particleSystem_ != null) // make sure particles are stopped
                    {
                        _menuCubeSkin.unlockParticlesScript_.particleSystem_.Stop();
                    }
                }
            }
        }
        // Returned so the caller can store the updated entry, including the new unlock effect
        // reference, back into its own list.
        return _menuCubeSkin;
    }

    /// <summary>
    /// Builds a standalone menu cube for a skin number: the prefab comes from the pool at the scene
    /// root with a reset transform, is moved to the ignore-raycast layer, starts its idle animation
    /// and gets the skin's materials. skinId_ is filled with the skin number, which later code uses
    /// to index skins.
    /// </summary>
    CubeTube.MainMenu.MenuCubeSkin SpawnMenuSkin(int _skinNumber)
    {
        CubeTube.MainMenu.MenuCubeSkin menuCubeSkin = new CubeTube.MainMenu.MenuCubeSkin();
        menuCubeSkin.skinId_ = _skinNumber;
        menuCubeSkin.gameObject_ = PoolManager.SpawnObject(skins[_skinNumber].cubePrefab_);
        menuCubeSkin.gameObject_.transform.SetParent(null);
        menuCubeSkin.gameObject_.SetActive(true);
        menuCubeSkin.gameObject_.transform.localPosition = Vector3.zero;
        menuCubeSkin.gameObject_.transform.localRotation = Quaternion.identity;
        menuCubeSkin.gameObject_.transform.localScale = Vector3.one;

        // Only the root's layer is tested, so children are relabelled only when the root differs.
        if (menuCubeSkin.gameObject_.layer != layerIgnoreRaycast_)
        {
            menuCubeSkin.gameObject_.transform.ChangeLayersRecursively(layerIgnoreRaycast_);
        }

        menuCubeSkin.animator_ = menuCubeSkin.gameObject_.GetComponentInChildren<Animator>();
        if (menuCubeSkin.animator_ != null)
        {
            menuCubeSkin.animator_.runtimeAnimatorController = skins[_skinNumber].animatorController_;
        }
        // The hash stays 0 when there is no animator or no idle name; otherwise the state named by
        // idleAnimation_ is played at once.
        menuCubeSkin.idleAnimationHash_ = 0;
        if ((menuCubeSkin.animator_ != null) && !string.IsNullOrEmpty(skins[_skinNumber].idleAnimation_))
        {
            menuCubeSkin.idleAnimationHash_ = Animator.StringToHash(skins[_skinNumber].idleAnimation_);
            menuCubeSkin.animator_.Play(menuCubeSkin.idleAnimationHash_);
        }
        menuCubeSkin.gameCubeSkinScript_ = menuCubeSkin.gameObject_.GetComponentInChildren<CubeTube.GameCubeSkin>();
        // Cleared so RemoveMenuSkin and CopyMenuSkinToGame find no separate particle object to
        // release for this cube.
        menuCubeSkin.gameCubeSkinScript_.particleSystem_ = null;
        
        /// set custom material
        bool showUnknown = false;
        // The unknown look is chosen while the skin is flagged unknown and its saved use count is
        // zero; any nonzero count, negative included, shows the normal Cube material.
        if (skins[_skinNumber].isUnknown_ && skins[_skinNumber].useAmount_ == 0)
        {
            showUnknown = true;
        }

        for (int i = 0; i < skins[_skinNumber].materials_.Length; ++i)
        {
            switch (skins[_skinNumber].materials_[i].type_)
            {
                case MaterialType.Cube: 
                case MaterialType.CubeUnknown: // same renderer, different material
                    {
                        if  ((showUnknown && skins[_skinNumber].materials_[i].type_ == MaterialType.CubeUnknown) ||
                            (!showUnknown && skins[_skinNumber].materials_[i].type_ == MaterialType.Cube) )
                        {
                            if (menuCubeSkin.gameCubeSkinScript_.cubeRenderer_ != null)
                            {
                                /// set material
                                menuCubeSkin.gameCubeSkinScript_.cubeRenderer_.material = skins[_skinNumber].materials_[i].material_;

                                /// set custom color
                                for (int j = 0; j < skins[_skinNumber].materials_[i].materialColors_.Length; ++j)
                                {
                                    menuCubeSkin.gameCubeSkinScript_.cubeRenderer_.material.SetColor(GetStringFromMaterialColorName(skins[_skinNumber].materials_[i].materialColors_[j].colorName_), skins[_skinNumber].materials_[i].materialColors_[j].color_);
                                }
                            }
                        }
                    } break;

                // The glow material is applied whatever the unknown state is.
                case MaterialType.CubeGlow:
                    {
                        if (menuCubeSkin.gameCubeSkinScript_.cubeGlowRenderer_ != null)
                        {
                            /// set material
                            menuCubeSkin.gameCubeSkinScript_.cubeGlowRenderer_.material = skins[_skinNumber].materials_[i].material_;

                            /// set custom color
                            for (int j = 0; j < skins[_skinNumber].materials_[i].materialColors_.Length; ++j)
                            {
                                menuCubeSkin.gameCubeSkinScript_.cubeGlowRenderer_.material.SetColor(GetStringFromMaterialColorName(skins[_skinNumber].materials_[i].materialColors_[j].colorName_), skins[_skinNumber].materials_[i].materialColors_[j].color_);
                            }
                        }
                    } break;
            }
        }
        /// set other shit
        menuCubeSkin.gameObjectBottom_ = null;
        // The bottom block and the unlock effect start empty; SetMenuSkins and
        // UnlockActiveUnknownMenuSkin fill them later.
        menuCubeSkin.unlockParticlesScript_ = null;
        return menuCubeSkin;
    }

    /// <summary>
    /// Clears the old shelf, then spawns a menu cube and a terrain block for each entry in
    /// activeCubeSkinConfig_, so CreateActiveCubeSkinConfig has to have filled that list first;
    /// entries are appended in the same order.
    /// </summary>
    public void SetMenuSkins(CubeTube.GameCube _gameCube, CubeTube.MainMenu _mainMenu)
    {
        // destroy old menu skins
        HideMenuSkins(_gameCube, _mainMenu);

        CubeTube.MainMenu.MenuCubeSkin menuCubeSkin;

        // One bottom prefab is fetched from the terrain config and reused for every entry.
        GameObject cubeBottomPrefab = _gameCube.gameTerrain_.gameTerrainConfig_.GetStandardPrefab(0, 0);

        int skinNumber = 0;
        /// set the current skin in game
        for (int i = 0; i < _mainMenu.activeCubeSkinConfig_.Count; ++i)
        {
            skinNumber = GetSkinNumber(_mainMenu.activeCubeSkinConfig_[i].skinId_);

            /// CUBE SKIN
            // spawn menu skin
            menuCubeSkin = SpawnMenuSkin(skinNumber);

            /// CUBE BOTTOM
            // spawn skin bottom terrain
            menuCubeSkin.gameObjectBottom_ = PoolManager.SpawnObject(cubeBottomPrefab);
            menuCubeSkin.gameObjectBottom_.transform.SetParent(null);
            menuCubeSkin.gameObjectBottom_.SetActive(true);
            menuCubeSkin.gameObjectBottom_.transform.localPosition = Vector3.zero;
            menuCubeSkin.gameObjectBottom_.transform.localRotation = Quaternion.identity;
            // Start and end points at z -2 and +2 are passed with the block to the terrain's
            // positioning call.
            Vector3 positionStart = Vector3.zero;
            Vector3 positionEnd = Vector3.zero;
            positionStart.z = -2.0f;
            positionEnd.z = 2.0f;
            _gameCube.gameTerrain_.SetTerrainPrefabPosition(menuCubeSkin.gameObjectBottom_, 12, positionStart, positionEnd);
            _mainMenu.cubeSkins_.Add(menuCubeSkin);

        }

        
    }

    /*SUMMARY MENU*/

    public void HideSummaryMenuSkin(CubeTube.SummaryMenu _summaryMenu)
    {
        // destroy old menu skins
        RemoveMenuSkin(_summaryMenu.cubeSkin_);
        _summaryMenu.cubeSkin_.gameCubeSkinScript_ = null;
        _summaryMenu.cubeSkin_.gameObjectBottom_ = null;
        _summaryMenu.cubeSkin_.gameObject_ = null;

        // remove game cube coin (from config - if hidden skin type - for unlocking in summary)
        if (_summaryMenu.gameCollectable_ != null && _summaryMenu.gameCollectable_.gameObject != null)
        {
            // The coin is moved back to the ignore-raycast layer before release, undoing the UI
            // layer set in ShowSummaryMenuSkin, so the pooled coin does not come back on the UI
            // layer.
            if (_summaryMenu.gameCollectable_.gameObject.layer != layerIgnoreRaycast_)
            {
                _summaryMenu.gameCollectable_.gameObject.transform.ChangeLayersRecursively(layerIgnoreRaycast_);
            }
            _summaryMenu.gameCollectable_.gameObject.transform.SetParent(null);
            PoolManager.ReleaseObject(_summaryMenu.gameCollectable_.gameObject);
            _summaryMenu.gameCollectable_ = null;
        }
    }

    /// <summary>
    /// Spawns the summary coin prefab at the scene root with a reset transform; returns null if the
    /// prefab has no GameCollectable component.
    /// </summary>
    GameCollectable SpawnMenuGameCollectable(CubeTube.SummaryMenu _summaryMenu)
    {
        GameObject go = PoolManager.SpawnObject(_summaryMenu.coinPrefab_);
        go.transform.SetParent(null);
        go.SetActive(true);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go.GetComponent<GameCollectable>();
    }

    /// <summary>
    /// Shows either the summary's active skin or, when activeSkinId_ is not a valid skin number
    /// (for example -1), a coin. Either one is placed at rentSkinPositionInMenu_ with a reset
    /// transform and switched to the UI layer.
    /// </summary>
    public void ShowSummaryMenuSkin(CubeTube.SummaryMenu _summaryMenu)
    {
        // show game coin when there is no skin to show
        if (_summaryMenu.activeSkinId_ < 0 || _summaryMenu.activeSkinId_ >= skins.Length)
        {
            /// Spawn game collectable
            _summaryMenu.gameCollectable_ = SpawnMenuGameCollectable(_summaryMenu);
                // spawn game cinamon coin
            _summaryMenu.gameCollectable_.gameObject.transform.SetParent(_summaryMenu.rentSkinPositionInMenu_);
            _summaryMenu.gameCollectable_.gameObject.transform.localPosition = Vector3.zero;
            _summaryMenu.gameCollectable_.gameObject.transform.localScale = Vector3.one;
            _summaryMenu.gameCollectable_.gameObject.transform.localRotation = Quaternion.identity;
            if (_summaryMenu.gameCollectable_.gameObject.layer != layerUiId_)
            {
                _summaryMenu.gameCollectable_.gameObject.transform.ChangeLayersRecursively(layerUiId_);
            }
            return;
        }
        // activeSkinId_ is used here as a skin number, as the range check against skins.Length
        // above treats it.
        _summaryMenu.cubeSkin_ = SpawnMenuSkin(_summaryMenu.activeSkinId_);
        _summaryMenu.cubeSkin_.gameObject_.transform.SetParent(_summaryMenu.rentSkinPositionInMenu_);
        _summaryMenu.cubeSkin_.gameObject_.transform.localPosition = Vector3.zero;
        _summaryMenu.cubeSkin_.gameObject_.transform.localScale = Vector3.one;
        _summaryMenu.cubeSkin_.gameObject_.transform.localRotation = Quaternion.identity;
        if (_summaryMenu.cubeSkin_.gameObject_.layer != layerUiId_)
        {
            _summaryMenu.cubeSkin_.gameObject_.transform.ChangeLayersRecursively(layerUiId_);
        }
    }
}
