/*
 * Drives a startup loading screen as a frame-by-frame state machine: Update advances the current
 * State, and StartState resets the per-state timer and progress and sets the slice of the 0 to 100
 * bar that the state owns. The states run in enum order. They first initialize the Mass systems,
 * then warm three pools one config entry per frame by spawning and releasing each prefab count
 * times, then load levelName_ asynchronously with scene activation held back. Each state writes
 * stateProgress_ in 0..1, and SetLoadingProgress maps it into that slice for the slider. END fades
 * the canvas group in over FADE_TIMER seconds and only then lets the loaded scene activate.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using SolvaVo.Collections;
using System;

namespace CubeTube
{
    // LoadingMenu loads all the game assets/prefabs and gets the game ready to start
    public class LoadingMenu : MonoBehaviour
    {
        /// <summary>
        /// The bar is planned on a 0 to 100 scale and divided by this constant, so the slider
        /// receives a fraction from 0 to 1.
        /// </summary>
        const float loadingProgressMax_ = 100f;
        /// <summary>
        /// Seconds the END fade takes to go from alpha 0 to 1 before scene activation is allowed.
        /// </summary>
        const float FADE_TIMER = 0.2f;

        public enum State
        {
            START,
            LOAD_TEXT,
            LOAD_MASS_PACK,
            LOAD_MASS_GAME_CUSTOM,
            WARM_POOL_MANAGER,
            WARM_POOL_TERRAIN_MANAGER,
            WARM_POOL_PARTICLE_SYSTEM,
            LOAD_LEVEL,
            END
        }

        [System.Serializable]
        public struct WarmPoolConfig
        {
            public GameObject prefab_;
            public int count_;
        }

        [System.Serializable]
        public struct WarmPoolConfigOptimization
        {
            public GameObject prefabLow_;
            public GameObject prefabHigh_;
            public int count_;
        }

        public string levelName_;
        public Slider loadingSlider_;
        public CanvasGroup fadeCanvasGroup_;

        /// <summary>
        /// Only StartState assigns this, so a state's entry setup always runs before its first
        /// runState tick.
        /// </summary>
        private State state_;
        private float stateTimer_;
        public WarmPoolConfig[] warmPoolConfig_;
        public WarmPoolConfigOptimization[] warmPoolConfigTerrain_;
        public WarmPoolConfig[] warmPoolParticleSystemConfig_;

        public GameObject poolManagerRoot_;

        /// <summary>
        /// Caches the last value pushed to the slider, so an unchanged value is not written to it
        /// again every frame.
        /// </summary>
        private float previousSliderValue_;
        /// <summary>
        /// These two hold the current state's slice of the 0 to 100 bar, and stateProgress_ is the
        /// 0..1 position inside that slice.
        /// </summary>
        private float startStateProgress_;
        private float endStateProgress_;
        private float stateProgress_;
        /// <summary>
        /// This is a reused scratch list that holds the instances spawned for one config entry
        /// until they are all released back to the pool. It is cleared before and after each use.
        /// </summary>
        private List<GameObject> preloadedObjects_ = new List<GameObject>(1000);
        /// <summary>
        /// This is the index of the config entry to warm next in whichever pool state is running.
        /// Each warm state resets it to 0 on entry.
        /// </summary>
        private int warmPoolCounter_;
        private int optimizationLevel_;
        /// <summary>
        /// This is set by LoadLevelInBackground and read by END, which flips allowSceneActivation
        /// once the fade completes.
        /// </summary>
        private AsyncOperation asyncLoadLevel_;

        float loadingProgress_;

        void Start()
        {
            // The pool root is kept across the scene change, so objects warmed here under it
            // survive into the loaded level.
            DontDestroyOnLoad(poolManagerRoot_);
            StartState(State.START);
        }

        void Update()
        {
            // Each frame's time step is derived from smoothDeltaTime and accumulated into
            // stateTimer_ by runState.
            runState(QuaneRen.GetFrameTime(Time.smoothDeltaTime));
        }

        void SetLoadingProgress()
        {
            // The progress is clamped to 0..1 and then interpolated across the state's slice. For
            // example, in LOAD_LEVEL (28 to 94) a progress of 0.5 gives (28 + 0.5 * 66) / 100 =
            // 0.61.
            float progress = stateProgress_;

            if (progress < 0f)
            {
                progress = 0f;
            }
            else if (progress > 1f)
            {
                progress = 1f;
            }

            float value = (startStateProgress_ + progress * (endStateProgress_ - startStateProgress_)) / loadingProgressMax_;

            if (previousSliderValue_ != value)
            {
                previousSliderValue_ = value;
                loadingSlider_.value = value;
            }
        }

        void SetFadeImage()
        {
            // Only the top is clamped. Callers pass a progress that starts at 0, so the alpha runs
            // from 0 to 1.
            float progress = stateProgress_;

            if (progress > 1f)
            {
                progress = 1f;
            }

            fadeCanvasGroup_.alpha = progress;
        }

        void StartState(State _state)
        {
            // Entering a state always restarts its timer and its 0..1 progress before the slice is
            // set.
            stateTimer_ = 0f;
            state_ = _state;
            stateProgress_ = 0f;

            switch (state_)
            {
                case State.START:
                    startStateProgress_ = 0f;
                    endStateProgress_ = 5f;
                    break;

                case State.LOAD_TEXT:
                    startStateProgress_ = 5f;
                    endStateProgress_ = 10f;

                    break;
                case State.LOAD_MASS_PACK:
                    startStateProgress_ = 10f;
                    endStateProgress_ = 15f;

                    break;
                case State.LOAD_MASS_GAME_CUSTOM:
                    startStateProgress_ = 15f;
                    endStateProgress_ = 20f;

                    break;

                case State.WARM_POOL_MANAGER:

                    // Each warm state points the pool manager's root at the persisted object
                    // before spawning into it.
                    Singleton<PoolManager>.Instance.root = poolManagerRoot_.transform;
                    warmPoolCounter_ = 0;
                    startStateProgress_ = 20f;
                    endStateProgress_ = 23f;

                    // With an empty warmPoolConfig_ this skips straight to terrain warming,
                    // because runState would otherwise index entry 0.
                    if (warmPoolCounter_ >= warmPoolConfig_.Length)
                    {
                        StartState(State.WARM_POOL_TERRAIN_MANAGER);
                    }

                    break;

                case State.WARM_POOL_TERRAIN_MANAGER:

                    Singleton<PoolManager>.Instance.root = poolManagerRoot_.transform;
                    warmPoolCounter_ = 0;
                    startStateProgress_ = 23f;
                    endStateProgress_ = 25f;
                    // This is read once on entry. In runState, a level of 1 or less warms
                    // prefabLow_ and anything higher warms prefabHigh_.
                    optimizationLevel_ = GameOptimization.GetOptimizationLevel();

                    break;

                case State.WARM_POOL_PARTICLE_SYSTEM:

                    Singleton<PoolManager>.Instance.root = poolManagerRoot_.transform;
                    warmPoolCounter_ = 0;
                    startStateProgress_ = 25f;
                    endStateProgress_ = 28f;
                    optimizationLevel_ = GameOptimization.GetOptimizationLevel();

                    break;

                case State.LOAD_LEVEL:
                    startStateProgress_ = 28f;
                    endStateProgress_ = 94f;

                    // From here the coroutine, not runState, writes stateProgress_ and later moves
                    // the machine to END.
                    StartCoroutine(LoadLevelInBackground());
                    break;
                case State.END:
                    // The fade object is activated here, and SetFadeImage sets its alpha from the
                    // progress just reset to 0, so it starts transparent.
                    QuaneRen.SetActive(fadeCanvasGroup_.gameObject, true);

                    SetFadeImage();

                    startStateProgress_ = 94f;
                    endStateProgress_ = 95f;
                    break;
            }

            // The slider is moved to the start of the new slice immediately, even if a nested
            // StartState call already did so.
            SetLoadingProgress();
        }

        void runState(float _time)
        {
            stateTimer_ += _time;

            switch (state_)
            {
                case State.START:
                    // START waits 0.1 seconds. At 0.05 seconds its progress is 0.5, which gives a
                    // slider value of (0 + 0.5 * 5) / 100 = 0.025.
                    if (stateTimer_ > 0.1f)
                    {
                        StartState(State.LOAD_TEXT);
                    }
                    else
                    {
                        stateProgress_ = stateTimer_ / 0.1f;
                        SetLoadingProgress();
                    }

                    break;

                case State.LOAD_TEXT:

                    // Each Mass initialization step takes one frame and then advances, so the bar
                    // can redraw between them.
                    MassText.Initialization();
                    StartState(State.LOAD_MASS_PACK);

                    break;

                case State.LOAD_MASS_PACK:

                    MassPack.Initialization();
                    StartState(State.LOAD_MASS_GAME_CUSTOM);

                    break;

                case State.LOAD_MASS_GAME_CUSTOM:

                    MassGameCustom.Initialization();
                    MassPackShare.Initialization();
                    MassPack.GameCenterInitialize(null, null);
                    MassGameAchievements.Initialization();

                    // The web view is preloaded only when the save does not report ad-free.
                    if (!GameSave.IsAdFree())
                    {
                        MassWebView.PreloadWebView("https://adserver.example/ad", Singleton<MassPack>.Instance.DefaultDeviceServerDataForm(), null, null);
                    }
                    StartState(State.WARM_POOL_MANAGER);

                    break;

                case State.WARM_POOL_MANAGER:

                    // Progress is computed before the counter is incremented. With 4 entries,
                    // warming entry 2 shows 0.5 and the last entry shows 0.75, and the slice is
                    // left when the state changes.
                    stateProgress_ = ((float)warmPoolCounter_ / warmPoolConfig_.Length);

                    if (warmPoolConfig_[warmPoolCounter_].prefab_ != null && warmPoolConfig_[warmPoolCounter_].count_ > 0)
                    {
                        // Spawning every instance first and then releasing them all makes the pool
                        // hold count distinct objects. Releasing each one immediately could hand
                        // the same object back on the next spawn.
                        preloadedObjects_.Clear();

                        for (int i = 0; i < warmPoolConfig_[warmPoolCounter_].count_; ++i)
                        {
                            GameObject obj = PoolManager.SpawnObject(warmPoolConfig_[warmPoolCounter_].prefab_);
                            preloadedObjects_.Add(obj);
                        }

                        for (int i = 0; i < preloadedObjects_.Count; ++i)
                        {
                            PoolManager.ReleaseObject(preloadedObjects_[i]);
                        }

                        preloadedObjects_.Clear();
                    }

                    warmPoolCounter_++;

                    if (warmPoolCounter_ >= warmPoolConfig_.Length)
                    {
                        StartState(State.WARM_POOL_TERRAIN_MANAGER);
                    }

                    break;
                case State.WARM_POOL_TERRAIN_MANAGER:

                    stateProgress_ = ((float)warmPoolCounter_ / warmPoolConfigTerrain_.Length);

                    bool isLowEnabled = false;

                    // Level 0 or 1 selects the low prefab and anything higher selects the high
                    // prefab. An entry with a null prefab for the chosen tier, or a count of 0, is
                    // skipped but still counted.
                    if (optimizationLevel_ <= 1)
                    {
                        isLowEnabled = true;
                    }

                    if (isLowEnabled)
                    {
                        if (warmPoolConfigTerrain_[warmPoolCounter_].prefabLow_ != null && warmPoolConfigTerrain_[warmPoolCounter_].count_ > 0)
                        {
                            preloadedObjects_.Clear();

                            for (int i = 0; i < warmPoolConfigTerrain_[warmPoolCounter_].count_; ++i)
                            {
                                GameObject obj = PoolManager.SpawnObject(warmPoolConfigTerrain_[warmPoolCounter_].prefabLow_);
                                GameTerrainElement terrainElement = obj.GetComponent<GameTerrainElement>();
                                // Each terrain instance has Preload called on its
                                // GameTerrainElement while it is spawned, before it goes back to
                                // the pool.
                                terrainElement.Preload();
                                preloadedObjects_.Add(obj);
                            }

                            for (int i = 0; i < preloadedObjects_.Count; ++i)
                            {
                                PoolManager.ReleaseObject(preloadedObjects_[i]);
                            }

                            preloadedObjects_.Clear();
                        }
                    }
                    else
                    {
                        if (warmPoolConfigTerrain_[warmPoolCounter_].prefabHigh_ != null && warmPoolConfigTerrain_[warmPoolCounter_].count_ > 0)
                        {
                            preloadedObjects_.Clear();

                            for (int i = 0; i < warmPoolConfigTerrain_[warmPoolCounter_].count_; ++i)
                            {
                                GameObject obj = PoolManager.SpawnObject(warmPoolConfigTerrain_[warmPoolCounter_].prefabHigh_);
                                GameTerrainElement terrainElement = obj.GetComponent<GameTerrainElement>();
                                terrainElement.Preload();
                                preloadedObjects_.Add(obj);
                            }

                            for (int i = 0; i < preloadedObjects_.Count; ++i)
                            {
                                PoolManager.ReleaseObject(preloadedObjects_[i]);
                            }

                            preloadedObjects_.Clear();
                        }
                    }

                    warmPoolCounter_++;

                    if (warmPoolCounter_ >= warmPoolConfigTerrain_.Length)
                    {
                        StartState(State.WARM_POOL_PARTICLE_SYSTEM);
                    }

                    break;
                case State.WARM_POOL_PARTICLE_SYSTEM:

                    stateProgress_ = ((float)warmPoolCounter_ / warmPoolParticleSystemConfig_.Length);

                    if (warmPoolCounter_ >= warmPoolParticleSystemConfig_.Length)
                    {
                    }
                    else
                    {
                        // Entries with a null prefab or a non-positive count spawn nothing but
                        // still advance the counter.
                        if (warmPoolParticleSystemConfig_[warmPoolCounter_].prefab_ != null && warmPoolParticleSystemConfig_[warmPoolCounter_].count_ > 0)
                        {
                            preloadedObjects_.Clear();

                            for (int i = 0; i < warmPoolParticleSystemConfig_[warmPoolCounter_].count_; ++i)
                            {
                                GameObject obj = PoolManager.SpawnObject(warmPoolParticleSystemConfig_[warmPoolCounter_].prefab_);

                                // stop all the particles.  otherwise they may flash on screen until the playspace is activated
                                ParticleSystem[] particleSystems = obj.GetComponents<ParticleSystem>();

                                // Only ParticleSystem components on the spawned root object are
                                // stopped, and child objects are not searched.
                                for (int j = 0; j < particleSystems.Length; ++j)
                                {
                                    particleSystems[j].Stop();
                                }

                                preloadedObjects_.Add(obj);
                            }

                            for (int i = 0; i < preloadedObjects_.Count; ++i)
                            {
                                PoolManager.ReleaseObject(preloadedObjects_[i]);
                            }

                            preloadedObjects_.Clear();
                        }
                    }

                    warmPoolCounter_++;

                    if (warmPoolCounter_ >= warmPoolParticleSystemConfig_.Length)
                    {
                        // LOAD_LEVEL is entered once every particle entry has had its frame.
                        StartState(State.LOAD_LEVEL);
                    }

                    break;

                case State.LOAD_LEVEL:
                    // See LoadLevelInBackground()
                    break;
                case State.END:
                    // At 0.1 seconds into the 0.2-second fade, the alpha is 0.5. The slider runs
                    // from 94 to 95 over the same period and holds at 0.95 once the progress
                    // clamps at 1.
                    stateProgress_ = stateTimer_ / FADE_TIMER;
                    SetFadeImage();

                    if (stateTimer_ >= FADE_TIMER)
                    {
                        if (asyncLoadLevel_ != null)
                        {
                            // The held-back scene is activated only after the fade has fully
                            // covered the screen.
                            asyncLoadLevel_.allowSceneActivation = true;
                        }
                    }
                    else
                    {
                    }
                    break;
            }

            SetLoadingProgress();
        }

        IEnumerator LoadLevelInBackground()
        {
            // Activation is held back so the level finishes loading in the background while the
            // fade still runs.
            asyncLoadLevel_ = Application.LoadLevelAsync(levelName_);
            asyncLoadLevel_.allowSceneActivation = false;

            // With activation held back, progress stops at 0.9, so this loop ends when loading is
            // done. At 0.9 the slider shows (28 + 0.9 * 66) / 100 = 0.874.
            while (stateProgress_ < 0.9f)
            {
                stateProgress_ = asyncLoadLevel_.progress;
                yield return null;
            }

            // One more frame passes before END starts.
            yield return null;

            StartState(State.END);
        }
    }
}
