/*
 * Runs the player cube of the full game through a state machine: MENU, a 1.5 s MENU_START intro,
 * ALIVE, then FALLING or straight to DEAD, which always continues into DEATH_ANIMATION. Update
 * steps run with a smoothed frame time: it moves the ring angle by gameType_ (including a pendulum
 * swing), applies gravity and calls gameTerrain_.MoveForward, while LateUpdate advances the trail
 * and collect animations. A static pause flag stops both updates and detaches input. Other
 * components follow the cube through listener lists, and the animator plays turn cross-fades when
 * the swing direction flips.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CubeTube
{

    public class GameCube : MonoBehaviour
    {

        private enum CubeState
        {
            JUMP_RIGHT = 0,
            FALL_RIGHT,
            FALL_RIGHT_FAST,

            JUMP_LEFT,
            FALL_LEFT,
            FALL_LEFT_FAST,
        }

        private enum DeathType
        {
            FALL = 0,
            HIT,
        }

        public enum GameType
        {
            TYPE_SWIPE = 0,
            TYPE_MOVE_ALWAYS,
            TYPE_MOVE_ALWAYS_CAMERA_STATIC,
            TYPE_STOP_MOVE_GRAVITY
        }

        /// <summary>
        /// Hashes are computed once per instance, and the strings must match parameter and state
        /// names in the animator controller.
        /// </summary>
        private int animatorHashMoveRightBool_ = Animator.StringToHash("MoveRight");
        private int animatorHashStartGameTrigger_ = Animator.StringToHash("StartGame");
        private int animatorHashStartMenuTrigger_ = Animator.StringToHash("StartMenu");
        private int animatorHashMenuState_ = Animator.StringToHash("Menu");
        private int animatorHashStartState_ = Animator.StringToHash("Start");
        private int animatorHashTurnLeftState_ = Animator.StringToHash("turn_left");
        private int animatorHashTurnRightState_ = Animator.StringToHash("turn_right");

        public float speedForward_ = 1f;

        public const float GRAVITY_ACCELERATION = -300f;
        /// <summary>
        /// The screenshot distance to be saved in ram from min to max, must be less or equal that the collisions and obstacles will be present in the game terrains, in order to display a current game screenshot not the default one
        /// </summary>
        private const float screenshotDistanceMin_ = 200f;
        private const float screenshotDistanceMax_ = 250f;
        /// <summary>
        /// The window repeats every 500 units of distance_, so screenshots fall in 200–250,
        /// 700–750, 1200–1250 and so on.
        /// </summary>
        private const float screenshotDistanceMod_ = 500f;

        /// <summary>
        /// When set, StartFalling holds the cube at or above y -4.5 and StartDead returns without
        /// dying.
        /// </summary>
        private bool isGodModeOn_;

        public GameType gameType_ = GameType.TYPE_SWIPE;

        public const float FORWARD_SPEED = 60f;

        private const float SWIPE_MOVE_TIME_MAX = 0.25f;

        private const float SWIPE_ANGLE = 60f;

        private const float MOVE_RIGHT_SPEED_MAX = 240f;
        private const float MOVE_RIGHT_SPEED_ALWAYS_MAX = 160f;
        private const float MOVE_RIGHT_ACCELERATION_ALWAYS_MAX = 2000f;

        public GameCamera gameCamera_;

        public GameCubeSkinConfig gameCubeSkinConfig_;

        public int defaultSkinId_ = 0;
        [HideInInspector] public GameObject activeCubeSkin_;
        [HideInInspector] public GameCubeSkin activeCubeSkinScript_;

        public RealTrailRenderer realTrailRenderer_;

        [HideInInspector] public Animator animator_;
        /// <summary>
        /// Cross-fade durations copied from the animator's CrossFadeStartTime and CrossFadeTurnTime
        /// floats on each restart; without an animator they keep their previous values (0 at
        /// first).
        /// </summary>
        private float animatorCrossFadeStartTime_;
        private float animatorCrossFadeTurnTime_;

        /// <summary>
        /// How long DEATH_ANIMATION waits before raising EventStartDead. It is set from the active
        /// death object, or left at 0 when there is none, so the event fires on the next step.
        /// </summary>
        private float deathAnimationTime_;

        [HideInInspector] public GameCubeDeath cubeSkinDeathHitScript_;
        [HideInInspector] public GameCubeDeath cubeSkinDeathFallScript_;
        /// <summary>
        /// Extra depth below the previous terrain radius (offset by radius_) that a falling cube
        /// must pass before it counts as dead.
        /// </summary>
        public float deathFallDepth_ = 0.2f;

        public ParticleSystem menuParticleSystem_;
        public ParticleSystem gameParticleSystem_;

        private enum State
        {
            ALIVE = 0,
            FALLING,
            DEAD,
            DEATH_ANIMATION,
            MENU,
            MENU_START
        }
        /// <summary>
        /// Start does not change this. It moves only through StartMenu, RestartGame, StartFalling,
        /// StartDead and the transitions inside run and StartState.
        /// </summary>
        private State state_ = State.ALIVE;
        private float stateTimer_;
        private DeathType deathType_ = DeathType.FALL;

        public PageSwipeController swipeController_;

        public GameTerrain gameTerrain_;

        public float radius_;

        [HideInInspector] public Vector3 speed_;

        [HideInInspector] public int ringPosition_;
        [HideInInspector] public Vector3 positionInRing_;
        [HideInInspector] public Vector3 terrainPosition_ = Vector3.zero;
        [HideInInspector] public Quaternion terrainRotation_ = Quaternion.identity;
        [HideInInspector] public Quaternion currentTerrainRotation_ = Quaternion.identity;

        /// <summary>
        /// Reset to 0 by RestartGame and reported through EventChangeDistance on every MENU_START
        /// and ALIVE step; the screenshot window is computed from it.
        /// </summary>
        [HideInInspector] public float distance_;

        [HideInInspector] public float speedDown_;

        /// <summary>
        /// Latch so each distance window saves only one screenshot; it is cleared once the distance
        /// leaves the window.
        /// </summary>
        private bool screenshotTaken_;

        /// <summary>
        /// Set by a touch start and cleared on release, or when movePendulum consumes it; swipes
        /// count only while it is set.
        /// </summary>
        private bool startMoving_;
        private float moveRightSpeed_;

        private float startSwipeAngle_;
        private float endSwipeAngle_;

        private bool swiping_;

        private bool moveRight_ = true;

        /// <summary>
        /// Public so other components can read the current pendulum angle and velocity; they follow
        /// the same integration as the private pair below.
        /// </summary>
        [HideInInspector] public float pendulumXN1_;
        [HideInInspector] public float pendulumYN1_;

        private float pendulumXN_;
        private float pendulumYN_;

        private float pendulumConstant_;
        private float pendulumConstantStandard_;
        private float pendulumConstantFast_;
        private float pendulumStartY_;
        private float pendulumStartX_;
        private float pendulumStartFastY_;

        private CubeState cubeState_;

        /// <summary>
        /// Pickup animations attached to the cube. LateUpdate advances them, and they are dropped
        /// when they stop playing or on reset.
        /// </summary>
        private List<GameCubeCollect> collectAnimations_ = new List<GameCubeCollect>();

        /// <summary>
        /// Listener lists. Each Add method removes the handler first, so adding the same delegate
        /// twice leaves one subscription.
        /// </summary>
        System.Action<float> eventChangeDistance_;

        System.Action eventRestart_;
        System.Action eventDie_;
        System.Action eventDieFall_;
        System.Action eventStartDead_;

        System.Action<bool> eventChangeDirection_;

        System.Action<float, float, float, float> eventChangeCurrentAngle_;

        /// <summary>
        /// Static, like gamePaused_, so the pause state and its listeners are shared by every
        /// GameCube.
        /// </summary>
        private static System.Action<bool> eventPause_;

        System.Action eventCollideWithCollectable_;

        private static bool gamePaused_ = false;

        public bool IsGodMode()
        {
            return isGodModeOn_;
        }

        public void SetGodMode(bool _isGodModeOn)
        {
            isGodModeOn_ = _isGodModeOn;
        }

        void Start()
        {
            Application.targetFrameRate = 60;
        }

        /// <summary>
        /// Enters MENU, which resets the transform, skin, trail and pickup animations for the menu
        /// screen.
        /// </summary>
        public void StartMenu()
        {
            StartState(State.MENU);
        }

        /// <summary>
        /// Default start: z 10 along the terrain, height -4 and ring angle 0.
        /// </summary>
        public void RestartGame()
        {
            Vector3 startPositionArenaPosition = Vector3.zero;
            startPositionArenaPosition.z = 10f;
            startPositionArenaPosition.y = -4f;
            RestartGame(startPositionArenaPosition);
        }

        /// <summary>
        /// Places the cube at _startPosition and begins the MENU_START intro. Unpausing comes first
        /// so input is attached and run is not skipped. StartState(MENU_START) assigns speedDown_
        /// 7.5 after the -1 set just before, so the intro starts from 7.5; it also calls
        /// gameTerrain_.StartMenuStart before the new position is computed.
        /// </summary>
        public void RestartGame(Vector3 _startPosition)
        {
            UnpauseGame();

            int startTimeHash = Animator.StringToHash("CrossFadeStartTime");
            int startTurnHash = Animator.StringToHash("CrossFadeTurnTime");
            if (animator_ != null)
            {
                animatorCrossFadeStartTime_ = animator_.GetFloat(startTimeHash);
                animatorCrossFadeTurnTime_ = animator_.GetFloat(startTurnHash);
            }

            InitParticles();

            speedDown_ = -1f;
            StartState(State.MENU_START);

            distance_ = 0f;

            ringPosition_ = 0;
            positionInRing_ = Vector3.zero;
            positionInRing_.y = -4f;
            positionInRing_.x = 0f;

            float terrainStartPosition = gameTerrain_.startPosition_;
            // Splits the absolute position along the terrain into a ring index and the remainder
            // inside that ring; a sum of 25 with a width of 10 gives ring 2 and z 5. The int cast
            // truncates toward zero, so a negative sum rounds up.
            ringPosition_ = (int)((terrainStartPosition + _startPosition.z) / GameTerrain.TERRAIN_WIDTH);
            positionInRing_.z = terrainStartPosition + _startPosition.z - ringPosition_ * GameTerrain.TERRAIN_WIDTH;

            positionInRing_.x = _startPosition.x;
            positionInRing_.y = _startPosition.y;

            // Sends the new position to the terrain with zero speed and zero elapsed time, before
            // the direction and the pendulum are set.
            gameTerrain_.MoveForward(this, 0f, 0f);

            moveRightSpeed_ = 0f;
            // The start direction comes from the terrain and also decides which way the pendulum
            // launches.
            moveRight_ = gameTerrain_.isStartMoveRight;

            RestartPendulum(moveRight_);

            swiping_ = false;
            startSwipeAngle_ = positionInRing_.x;
            endSwipeAngle_ = positionInRing_.x;

            switch (gameType_)
            {
                case GameType.TYPE_SWIPE:
                    break;

                case GameType.TYPE_MOVE_ALWAYS:
                    break;

                case GameType.TYPE_MOVE_ALWAYS_CAMERA_STATIC:
                    // This mode starts moving right at 160 degrees per second, and runMove never
                    // changes that speed in this mode.
                    moveRightSpeed_ = MOVE_RIGHT_SPEED_ALWAYS_MAX;
                    break;
            }

            ResetCollectAnimations();
            ResetTrailRenderer();

            // Listeners hear the restart only after every field is reset, and then they receive
            // the distance of 0.
            EventRestart();
            EventChangeDistance(GetDistance());
        }

        private float GetDistance()
        {
            return distance_;
        }

        private void ResetTrailRenderer()
        {
            realTrailRenderer_.ResetTrail();
        }

        /// <summary>
        /// Stops every entry that still exists, then empties the list, including null or destroyed
        /// entries. The gameObject check relies on Unity comparing a destroyed object equal to
        /// null.
        /// </summary>
        private void ResetCollectAnimations()
        {
            for (int k = 0; k < collectAnimations_.Count; k++)
            {
                if (collectAnimations_[k] != null && collectAnimations_[k].gameObject != null)
                {
                    collectAnimations_[k].Stop();
                }
            }

            collectAnimations_.Clear();
        }

        /// <summary>
        /// Ignores null. Attaches the animation to the active skin's quadPosition_ and plays it;
        /// without an active skin script it is listed but neither moved nor started.
        /// </summary>
        public void AddCollectAnimation(GameCubeCollect _gameCubeCollect)
        {
            if (_gameCubeCollect == null)
            {
                return;
            }

            if (activeCubeSkinScript_ != null)
            {
                _gameCubeCollect.transform.SetParent(activeCubeSkinScript_.quadPosition_);
                _gameCubeCollect.transform.localPosition = Vector3.zero;
                _gameCubeCollect.transform.localRotation = Quaternion.identity;
                _gameCubeCollect.Play();
            }
            collectAnimations_.Add(_gameCubeCollect);
        }

        /// <summary>
        /// Skipped while paused. After updating every live entry, the removal loop takes out one
        /// finished animation per pass and rescans from the start, so removing from the list never
        /// skips an element. Null or destroyed entries are not removed here and stay until the next
        /// reset.
        /// </summary>
        private void UpdateCollectAnimations(float _time)
        {
            if (IsGamePaused())
            {
                return;
            }

            for (int k = 0; k < collectAnimations_.Count; k++)
            {
                if (collectAnimations_[k] != null && collectAnimations_[k].gameObject != null)
                {
                    collectAnimations_[k].UpdateAnimation(_time);
                }
            }

            bool changed = true;
            int indexRemovable = -1;
            while (changed)
            {
                changed = false;
                for (int k = 0; k < collectAnimations_.Count; k++)
                {
                    if (collectAnimations_[k] != null && collectAnimations_[k].gameObject != null && !collectAnimations_[k].isPlaying())
                    {
                        changed = true;
                        indexRemovable = k;
                        break;
                    }
                }

                if (changed)
                {
                    GameCubeCollect tmpGameCubeCollect = collectAnimations_[indexRemovable];
                    collectAnimations_.RemoveAt(indexRemovable);
                    tmpGameCubeCollect.Stop();
                }
            }
        }

        private void OnEnable()
        {
            EnableInput();
        }

        private void OnDisable()
        {
            DisableInput();
        }

        private void EnableInput()
        {
            if (swipeController_ != null)
            {
                swipeController_.AddSwipeListener(EventSwipe);
                swipeController_.AddStartMoveListener(EventStartMove);
                swipeController_.AddEndMoveListener(EventEndMove);
                swipeController_.AddMoveListener(EventMove);
            }
        }

        private void DisableInput()
        {
            if (swipeController_ != null)
            {
                swipeController_.RemoveSwipeListener(EventSwipe);
                swipeController_.RemoveStartMoveListener(EventStartMove);
                swipeController_.RemoveEndMoveListener(EventEndMove);
                swipeController_.RemoveMoveListener(EventMove);
            }
        }

        /// <summary>
        /// Sets the shared flag that makes run, UpdateParticles and UpdateCollectAnimations return
        /// early. It also detaches input so touches during the pause set no flags, and freezes the
        /// animator with speed 0.
        /// </summary>
        public void PauseGame()
        {
            gamePaused_ = true;

            DisableInput();

            if (animator_ != null)
            {
                animator_.speed = 0f;
            }

            EventPause(true);
        }

        /// <summary>
        /// Also called at the start of every RestartGame, so a restart always resumes the game and
        /// reattaches input.
        /// </summary>
        public void UnpauseGame()
        {
            gamePaused_ = false;

            EnableInput();

            if (animator_ != null)
            {
                animator_.speed = 1f;
            }

            EventPause(false);
        }

        public static bool IsGamePaused()
        {
            return gamePaused_;
        }

        /// <summary>
        /// Uses the smoothed delta passed through QuaneRen.GetFrameTime, and LateUpdate computes
        /// the same value for its own work.
        /// </summary>
        void Update()
        {
            float frameTime = QuaneRen.GetFrameTime(Time.smoothDeltaTime);

            run(frameTime);
        }

        /// <summary>
        /// One game step that does nothing while paused. stateTimer_ grows before the state switch,
        /// and the camera follows only while ALIVE.
        /// </summary>
        private void run(float _time)
        {
            if (IsGamePaused())
            {
                return;
            }

            stateTimer_ += _time;

            switch (state_)
            {

                case State.MENU:
                    {
                        break;
                    }

                case State.MENU_START:
                    {
                        float startMenuNormalized = 0f;

                        // localTime runs from 0 to 1 over the 1.5 s intro. Forward speed ramps
                        // linearly to 60, and the pendulum is stepped with time scaled by
                        // localTime², so the swing starts almost still. The camera blend stays 0
                        // until 0.75 s, then rises to 1. At 1.125 s, localTime is 0.75, speed is
                        // 45, and the blend is (0.75 - 0.5) × 2 = 0.5, which SmoothStep keeps at
                        // 0.5.
                        float localTime = (stateTimer_) / 1.5f;

                        if (stateTimer_ >= 0.75f)
                        {
                            startMenuNormalized = (localTime - 0.5f) * 2f;
                        }

                        float speedForwardMenuStart = 0f;
                        if (stateTimer_ < 0.75f)
                        {
                            movePendulum(localTime * localTime * _time);

                            speedForwardMenuStart = FORWARD_SPEED * localTime;
                            // Vertical speed drops 15 per second in the first half and 30 per
                            // second after, so from 7.5 it reaches -3.75 at 0.75 s and -26.25 at
                            // 1.5 s.
                            speedDown_ -= 15f * _time;
                        }
                        else
                        {
                            movePendulum(localTime * localTime * _time);

                            speedForwardMenuStart = FORWARD_SPEED * localTime;
                            speedDown_ -= 30f * _time;
                        }

                        gameTerrain_.MoveForward(this, speedForwardMenuStart, _time);
                        EventChangeDistance(GetDistance());

                        gameCamera_.UpdateCameraMenuStart(Mathf.SmoothStep(0f, 1f, startMenuNormalized));

                        // After 1.5 s the intro hands over to ALIVE, which starts the terrain and
                        // the game particles.
                        if (stateTimer_ >= 1.5f)
                        {
                            StartState(State.ALIVE);
                        }

                        break;
                    }

                case State.ALIVE:
                    {
                        // Same order every step: sideways move, gravity, then the terrain move
                        // with this cube.
                        runMove(_time);

                        speedDown_ += GRAVITY_ACCELERATION * _time;

                        gameTerrain_.MoveForward(this, FORWARD_SPEED, _time);

                        EventChangeDistance(GetDistance());

                        // Checked again after the terrain move, so a step that left ALIVE takes no
                        // screenshot. A distance_ of 1220 gives 1220 % 500 = 220, inside 200–250,
                        // so one screenshot is saved; at 251 the latch clears for the next window.
                        if (IsAlive())
                        {
                            float distanceModFloorCheck = distance_ % screenshotDistanceMod_;
                            if (distanceModFloorCheck >= screenshotDistanceMin_ && distanceModFloorCheck <= screenshotDistanceMax_)
                            {
                                if (!screenshotTaken_)
                                {
                                    screenshotTaken_ = true;
                                    MassPackShare.SaveScreenshotToRam(gameCamera_.GetComponent<Camera>());
                                }
                            }
                            else
                            {
                                screenshotTaken_ = false;
                            }
                        }

                        break;
                    }

                case State.FALLING:
                    {
                        // There is no runMove while falling, so the cube can no longer steer,
                        // while gravity and forward motion continue.
                        speedDown_ += GRAVITY_ACCELERATION * _time;

                        gameTerrain_.MoveForward(this, FORWARD_SPEED, _time);

                        // With previousTerrainRadiusEnd_ 5, radius_ 0.5 and the default depth 0.2,
                        // the cube dies once y drops below -4.7.
                        if (positionInRing_.y < -gameTerrain_.previousTerrainRadiusEnd_ + radius_ - deathFallDepth_)
                        {
                            deathType_ = DeathType.FALL;
                            StartDead();
                        }

                        break;
                    }

                case State.DEAD:
                    {
                        // waiting for the state to change
                        break;
                    }

                case State.DEATH_ANIMATION:
                    {
                        // Moving the timer to -1000 keeps the test false for about another 1000 s,
                        // so EventStartDead fires once per death.
                        if (stateTimer_ > deathAnimationTime_)
                        {
                            stateTimer_ = -1000f;
                            EventStartDead();
                        }

                        break;
                    }
            }

            if (IsAlive())
            {
                gameCamera_.UpdateCamera(_time);
            }
        }

        /// <summary>
        /// Runs after every Update of the frame, so the trail and pickup animations advance after
        /// this frame's run step; both return early while paused.
        /// </summary>
        void LateUpdate()
        {
            float frameTime = QuaneRen.GetFrameTime(Time.smoothDeltaTime);

            UpdateParticles(frameTime);

            UpdateCollectAnimations(frameTime);
        }

        /// <summary>
        /// Switches state, zeroes the timer and performs the new state's entry work. Entering DEAD
        /// immediately enters DEATH_ANIMATION, so state_ is never DEAD once this call returns.
        /// </summary>
        private void StartState(State _state)
        {
            state_ = _state;
            stateTimer_ = 0f;

            switch (state_)
            {
                case State.MENU:
                    {
                        if (menuParticleSystem_ != null)
                        {
                            menuParticleSystem_.Play();
                        }

                        if (gameParticleSystem_ != null)
                        {
                            gameParticleSystem_.Stop();
                        }

                        // The menu puts the cube back at its parent's origin and passes -1 to
                        // SetSkin. It then clears and stops the trail, drops pickups, and fires
                        // the menu trigger only when the animator is active and enabled.
                        transform.localPosition = Vector3.zero;
                        transform.localRotation = Quaternion.identity;

                        gameCubeSkinConfig_.SetSkin(this, -1);

                        ResetTrailRenderer();
                        ResetCollectAnimations();

                        if (realTrailRenderer_ != null)
                        {
                            realTrailRenderer_.Stop();
                        }

                        if (animator_ != null && animator_.isActiveAndEnabled)
                        {
                            animator_.SetTrigger(animatorHashStartMenuTrigger_);
                        }

                        break;
                    }

                case State.MENU_START:
                    {
                        // Positive start value for the intro, which run then lowers. deathType_
                        // defaults to HIT, so only the fall check switches it to FALL.
                        speedDown_ = 7.5f;
                        deathType_ = DeathType.HIT;

                        ResetTrailRenderer();

                        if (realTrailRenderer_ != null)
                        {
                            realTrailRenderer_.Play();
                        }
                        if (animator_ != null)
                        {
                            animator_.SetTrigger(animatorHashStartGameTrigger_);
                            // The start trigger and the cross-fade into the Start state happen
                            // together, using the duration read at restart.
                            animator_.CrossFade(animatorHashStartState_, animatorCrossFadeStartTime_);
                        }

                        gameCubeSkinConfig_.SetDeathSkin(this, defaultSkinId_);

                        gameTerrain_.StartMenuStart();

                        break;
                    }

                case State.ALIVE:
                    {
                        if (menuParticleSystem_ != null)
                        {
                            menuParticleSystem_.Stop();
                        }

                        if (gameParticleSystem_ != null)
                        {
                            gameParticleSystem_.Play();
                        }

                        // Every run begins with a fresh screenshot record and one immediate
                        // screenshot of the game camera.
                        deathType_ = DeathType.HIT;

                        gameTerrain_.StartGame();

                        MassPackShare.ResetScreenshot();
                        MassPackShare.SaveScreenshotToRam(gameCamera_.GetComponent<Camera>());

                        break;
                    }

                case State.FALLING:
                    {
                        break;
                    }

                case State.DEAD:
                    {
                        ResetCollectAnimations();

                        StartState(State.DEATH_ANIMATION);

                        break;
                    }

                case State.DEATH_ANIMATION:
                    {
                        // Reset first, so a missing death object leaves 0 and EventStartDead fires
                        // on the next step.
                        deathAnimationTime_ = 0f;

                        if (activeCubeSkin_ != null)
                        {
                            // The live skin is hidden and the death object for deathType_ is shown
                            // in its place. Its particle system is stopped before Play so it
                            // restarts from the beginning.
                            activeCubeSkin_.SetActive(false);
                        }

                        switch (deathType_)
                        {

                            case DeathType.HIT:
                                {
                                    if (cubeSkinDeathHitScript_ != null)
                                    {
                                        cubeSkinDeathHitScript_.SetDeathHitMaterialsFromConfig(this, gameCubeSkinConfig_);
                                        cubeSkinDeathHitScript_.gameObject.SetActive(true);

                                        if (cubeSkinDeathHitScript_.particleSystem_ != null)
                                        {
                                            cubeSkinDeathHitScript_.particleSystem_.Stop();
                                            cubeSkinDeathHitScript_.particleSystem_.Play();
                                        }

                                        deathAnimationTime_ = cubeSkinDeathHitScript_.deathAnimationTime_;
                                    }
                                    break;
                                }
                            case DeathType.FALL:
                                {
                                    if (cubeSkinDeathFallScript_ != null)
                                    {
                                        cubeSkinDeathFallScript_.SetDeathFallMaterialsFromConfig(this, gameCubeSkinConfig_);
                                        cubeSkinDeathFallScript_.gameObject.SetActive(true);

                                        if (cubeSkinDeathFallScript_.particleSystem_ != null)
                                        {
                                            cubeSkinDeathFallScript_.particleSystem_.Stop();
                                            cubeSkinDeathFallScript_.particleSystem_.Play();
                                        }

                                        deathAnimationTime_ = cubeSkinDeathFallScript_.deathAnimationTime_;
                                    }
                                    break;
                                }
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// In god mode a fall only lifts the cube back to -4.5 if it is lower and zeroes its
        /// vertical speed. Otherwise the cube enters FALLING and fall listeners are told at once.
        /// </summary>
        public void StartFalling()
        {
            if (isGodModeOn_)
            {
                if (positionInRing_.y < -4.5f)
                {
                    positionInRing_.y = -4.5f;
                }
                speedDown_ = 0f;
                return;
            }

            StartState(State.FALLING);
            EventDieFall();
        }

        /// <summary>
        /// God mode ignores death. EventDie fires only when dying straight from ALIVE, because a
        /// death that ends a fall was already announced by EventDieFall.
        /// </summary>
        public void StartDead()
        {
            if (isGodModeOn_)
            {
                return;
            }
            if (state_ == State.ALIVE)
            {
                EventDie();
            }
            StartState(State.DEAD);
        }

        public bool IsAlive()
        {
            return state_ == State.ALIVE;
        }

        public bool IsMenuStart()
        {
            return state_ == State.MENU_START;
        }

        /// <summary>
        /// Acts only while a touch is down. Left means x ≤ -|y| and right means x ≥ |y|: (-1, 0.5)
        /// turns left, (1, 0.5) turns right, (0, 1) matches neither, and (0, 0) counts as left.
        /// </summary>
        private void EventSwipe(Vector2 _swipeDirection)
        {
            if (startMoving_)
            {
                if (_swipeDirection.y >= _swipeDirection.x && _swipeDirection.y <= -_swipeDirection.x)
                {
                    startRotatingLeft();
                }
                else if (_swipeDirection.y <= _swipeDirection.x && _swipeDirection.y >= -_swipeDirection.x)
                {
                    startRotatingRight();
                }
            }
        }

        /// <summary>
        /// startMoving_ is set before the alive check, so a touch during the intro is still seen by
        /// movePendulum, which consumes it without acting. In TYPE_MOVE_ALWAYS each touch reverses
        /// direction and tells listeners. It also cross-fades to the matching turn state, except
        /// while animator layer 0 is in the Start or Menu state.
        /// </summary>
        private void EventStartMove(Vector2 _startMove)
        {
            startMoving_ = true;

            if (!IsAlive())
            {
                return;
            }

            switch (gameType_)
            {
                case GameType.TYPE_MOVE_ALWAYS:
                    {
                        moveRight_ = !moveRight_;
                        EventChangeDirection(moveRight_);

                        if (animator_ != null)
                        {
                            animator_.SetBool(animatorHashMoveRightBool_, moveRight_);

                            AnimatorStateInfo animatorStateInfo = animator_.GetCurrentAnimatorStateInfo(0);
                            if (animatorStateInfo.shortNameHash != animatorHashStartState_ && animatorStateInfo.shortNameHash != animatorHashMenuState_)
                            {
                                if (moveRight_)
                                {
                                    animator_.CrossFade(animatorHashTurnRightState_, animatorCrossFadeTurnTime_);
                                }
                                else
                                {
                                    animator_.CrossFade(animatorHashTurnLeftState_, animatorCrossFadeTurnTime_);
                                }
                            }
                        }
                        break;
                    }

                case GameType.TYPE_STOP_MOVE_GRAVITY:
                    {
                        break;
                    }
            }
        }

        private void EventEndMove(Vector2 _startMove)
        {
            startMoving_ = false;
        }

        private void EventMove(Vector2 _swipeMove)
        {
        }

        private void EventJoystickMove(Vector2 _joystickMove)
        {
        }

        /// <summary>
        /// Adds _move degrees per second, scaled by the smoothed frame time, only while ALIVE.
        /// </summary>
        private void MoveHorizontal(float _move)
        {
            if (!IsAlive())
            {
                return;
            }

            positionInRing_.x += _move * QuaneRen.GetFrameTime(Time.smoothDeltaTime);
        }

        /// <summary>
        /// TYPE_SWIPE only. Starts a 60 degree left turn at 240 degrees per second, or reverses a
        /// turn still heading right by moving its target back 60; during a left turn the swipe is
        /// ignored. From 0, a right swipe aims at 60, and a left swipe at 30 moves the target back
        /// to 0.
        /// </summary>
        private void startRotatingLeft()
        {
            switch (gameType_)
            {
                case GameType.TYPE_SWIPE:
                    {
                        if (swiping_)
                        {
                            if (moveRightSpeed_ > 0f)
                            {

                                endSwipeAngle_ -= SWIPE_ANGLE;
                                moveRightSpeed_ = 0f - MOVE_RIGHT_SPEED_MAX;
                            }
                            return;
                        }

                        swiping_ = true;

                        startSwipeAngle_ = positionInRing_.x;
                        endSwipeAngle_ = startSwipeAngle_ - SWIPE_ANGLE;
                        moveRightSpeed_ = 0f - MOVE_RIGHT_SPEED_MAX;
                        break;
                    }

                case GameType.TYPE_MOVE_ALWAYS:
                    {
                        break;
                    }

                case GameType.TYPE_MOVE_ALWAYS_CAMERA_STATIC:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Mirror of startRotatingLeft: a new turn aims 60 degrees higher, and only a turn still
        /// heading left is reversed.
        /// </summary>
        private void startRotatingRight()
        {
            switch (gameType_)
            {
                case GameType.TYPE_SWIPE:
                    {
                        if (swiping_)
                        {
                            if (moveRightSpeed_ < 0f)
                            {
                                endSwipeAngle_ += SWIPE_ANGLE;
                                moveRightSpeed_ = MOVE_RIGHT_SPEED_MAX;
                            }
                            return;
                        }

                        swiping_ = true;

                        startSwipeAngle_ = positionInRing_.x;
                        endSwipeAngle_ = startSwipeAngle_ + SWIPE_ANGLE;
                        moveRightSpeed_ = MOVE_RIGHT_SPEED_MAX;
                        break;
                    }

                case GameType.TYPE_MOVE_ALWAYS:
                    {
                        break;
                    }

                case GameType.TYPE_MOVE_ALWAYS_CAMERA_STATIC:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Stores the new phase and drives the animator. JUMP_RIGHT, FALL_LEFT and FALL_LEFT_FAST
        /// head right; FALL_RIGHT, FALL_RIGHT_FAST and JUMP_LEFT head left. A move between the
        /// groups sets MoveRight to the new direction and, while ALIVE and outside Start and Menu,
        /// cross-fades to a turn; JUMP_RIGHT to FALL_RIGHT turns left. A change within one group
        /// leaves right at its default true, so the bool is set true.
        /// </summary>
        private void StartCubeState(CubeState _cubeState)
        {
            CubeState oldState = cubeState_;
            cubeState_ = _cubeState;

            bool switchMoveDirection = false;
            bool right = true;

            switch (cubeState_)
            {
                case CubeState.FALL_RIGHT:
                case CubeState.FALL_RIGHT_FAST:
                case CubeState.JUMP_LEFT:
                    {
                        if (oldState == CubeState.JUMP_RIGHT || oldState == CubeState.FALL_LEFT || oldState == CubeState.FALL_LEFT_FAST)
                        {
                            switchMoveDirection = true;
                            right = false;
                        }
                        break;
                    }

                case CubeState.JUMP_RIGHT:
                case CubeState.FALL_LEFT:
                case CubeState.FALL_LEFT_FAST:
                    {
                        if (oldState == CubeState.JUMP_LEFT || oldState == CubeState.FALL_RIGHT || oldState == CubeState.FALL_RIGHT_FAST)
                        {
                            switchMoveDirection = true;
                            right = true;
                        }
                        break;
                    }
            }

            if (animator_ != null)
            {
                animator_.SetBool(animatorHashMoveRightBool_, right);

                if (switchMoveDirection && IsAlive())
                {
                    AnimatorStateInfo animatorStateInfo = animator_.GetCurrentAnimatorStateInfo(0);
                    if (animatorStateInfo.shortNameHash != animatorHashStartState_ && animatorStateInfo.shortNameHash != animatorHashMenuState_)
                    {
                        if (right)
                        {
                            animator_.CrossFade(animatorHashTurnRightState_, animatorCrossFadeTurnTime_);
                        }
                        else
                        {
                            animator_.CrossFade(animatorHashTurnLeftState_, animatorCrossFadeTurnTime_);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets cubeState_ to the opposite phase first so StartCubeState sees a direction change
        /// and sets MoveRight. RestartGame calls this during MENU_START, so no turn cross-fade
        /// plays. The launch velocity sign follows _right.
        /// </summary>
        private void RestartPendulum(bool _right)
        {
            if (_right)
            {
                cubeState_ = CubeState.JUMP_LEFT;
                StartCubeState(CubeState.JUMP_RIGHT);
            }
            else
            {
                cubeState_ = CubeState.JUMP_RIGHT;
                StartCubeState(CubeState.JUMP_LEFT);
            }

            pendulumStartX_ = 0f;
            pendulumStartY_ = 1.55f;
            pendulumStartFastY_ = 2.5f * pendulumStartY_;

            if (_right)
            {
                pendulumXN1_ = pendulumStartX_;
                pendulumYN1_ = pendulumStartY_;

                pendulumXN_ = pendulumStartX_;
                pendulumYN_ = pendulumStartY_;
            }
            else
            {
                pendulumXN1_ = pendulumStartX_;
                pendulumYN1_ = -pendulumStartY_;

                pendulumXN_ = pendulumStartX_;
                pendulumYN_ = -pendulumStartY_;
            }

            // -9.8 / 2 = -4.9, the multiplier of sin(x) in the velocity update.
            pendulumConstantStandard_ = -1f * 9.8f * 1f / 2f;

            // The fast and standard constants are equal, so a touch shortens the swing only
            // through the launch speed of 3.875.
            pendulumConstantFast_ = 1f * pendulumConstantStandard_;

            pendulumConstant_ = pendulumConstantStandard_;
        }

        private void runMove(float _time)
        {
            switch (gameType_)
            {
                case GameType.TYPE_SWIPE:
                    {
                        positionInRing_.x += moveRightSpeed_ * _time;

                        if (moveRightSpeed_ < 0f)
                        {
                            if (positionInRing_.x < endSwipeAngle_)
                            {
                                positionInRing_.x = endSwipeAngle_;

                                swiping_ = false;
                                moveRightSpeed_ = 0f;
                            }

                            if (positionInRing_.x >= 360f)
                            {
                                positionInRing_.x -= 360f;
                            }
                            else if (positionInRing_.x < 0f)
                            {
                                positionInRing_.x += 360f;
                                endSwipeAngle_ += 360f;
                            }
                        }
                        else if (moveRightSpeed_ > 0f)
                        {
                            if (positionInRing_.x > endSwipeAngle_)
                            {
                                positionInRing_.x = endSwipeAngle_;

                                swiping_ = false;
                                moveRightSpeed_ = 0f;
                            }

                            if (positionInRing_.x >= 360f)
                            {
                                positionInRing_.x -= 360f;
                                endSwipeAngle_ -= 360f;
                            }
                            else if (positionInRing_.x < 0f)
                            {
                                positionInRing_.x += 360f;
                            }
                        }

                        break;
                    }

                case GameType.TYPE_MOVE_ALWAYS:
                    {
                        if (moveRight_)
                        {
                            moveRightSpeed_ += MOVE_RIGHT_ACCELERATION_ALWAYS_MAX * _time;

                            if (moveRightSpeed_ >= MOVE_RIGHT_SPEED_ALWAYS_MAX)
                            {
                                moveRightSpeed_ = MOVE_RIGHT_SPEED_ALWAYS_MAX;
                            }
                        }
                        else
                        {
                            moveRightSpeed_ -= MOVE_RIGHT_ACCELERATION_ALWAYS_MAX * _time;

                            if (moveRightSpeed_ <= -MOVE_RIGHT_SPEED_ALWAYS_MAX)
                            {
                                moveRightSpeed_ = -MOVE_RIGHT_SPEED_ALWAYS_MAX;
                            }
                        }

                        positionInRing_.x += moveRightSpeed_ * _time;

                        if (positionInRing_.x >= 360f)
                        {
                            positionInRing_.x -= 360f;
                        }
                        else if (positionInRing_.x < 0f)
                        {
                            positionInRing_.x += 360f;
                        }

                        break;
                    }

                case GameType.TYPE_MOVE_ALWAYS_CAMERA_STATIC:
                    {
                        // In this mode the angle is only integrated at the fixed speed RestartGame
                        // set, with no bounds or wrapping.
                        positionInRing_.x += moveRightSpeed_ * _time;
                        break;
                    }

                case GameType.TYPE_STOP_MOVE_GRAVITY:
                    {
                        movePendulum(_time);
                        break;
                    }
            }
        }

        /// <summary>
        /// One Euler step of the swing x' = y, y' = -4.9·sin(x). A touch while ALIVE on a normal
        /// swing sends the cube back toward 0 at 3.875 and tells direction listeners; outside ALIVE
        /// the touch is consumed and ignored. The angle is mapped with no offset, so a 1.55 launch
        /// peaks near 0.72 rad, roughly ±82 degrees, and negative angles are not wrapped.
        /// </summary>
        private void movePendulum(float _time)
        {
            if (startMoving_)
            {
                startMoving_ = false;

                if (IsAlive())
                {
                    switch (cubeState_)
                    {
                        case CubeState.JUMP_RIGHT:
                            {
                                EventChangeDirection(true);

                                pendulumConstant_ = pendulumConstantFast_;
                                pendulumYN1_ = -pendulumStartFastY_;
                                StartCubeState(CubeState.FALL_RIGHT_FAST);
                                break;
                            }

                        case CubeState.FALL_RIGHT:
                            {
                                EventChangeDirection(true);

                                pendulumConstant_ = pendulumConstantFast_;
                                pendulumYN1_ = -pendulumStartFastY_;
                                StartCubeState(CubeState.FALL_RIGHT_FAST);
                                break;
                            }

                        case CubeState.FALL_RIGHT_FAST:
                            {
                                break;
                            }

                        case CubeState.JUMP_LEFT:
                            {
                                EventChangeDirection(false);

                                pendulumConstant_ = pendulumConstantFast_;
                                pendulumYN1_ = pendulumStartFastY_;
                                StartCubeState(CubeState.FALL_LEFT_FAST);
                                break;
                            }

                        case CubeState.FALL_LEFT:
                            {
                                EventChangeDirection(false);

                                pendulumConstant_ = pendulumConstantFast_;
                                pendulumYN1_ = pendulumStartFastY_;
                                StartCubeState(CubeState.FALL_LEFT_FAST);
                                break;
                            }

                        case CubeState.FALL_LEFT_FAST:
                            {
                                break;
                            }
                    }
                }
            }

            // Saving the old pair first makes both new values come from the same step. From x 0, y
            // 1.55 with a step of 1/60, x becomes about 0.026 while y stays 1.55, because sin(0)
            // is 0.
            pendulumXN_ = pendulumXN1_;
            pendulumYN_ = pendulumYN1_;

            pendulumXN1_ = pendulumXN_ + _time * pendulumYN_;
            pendulumYN1_ = pendulumYN_ + _time * pendulumConstant_ * Mathf.Sin(pendulumXN_);

            switch (cubeState_)
            {
                case CubeState.JUMP_RIGHT:
                    {
                        if (pendulumXN1_ < pendulumXN_)// speed to right == 0
                        {
                            StartCubeState(CubeState.FALL_RIGHT);
                        }
                        break;
                    }
                case CubeState.FALL_RIGHT:
                    {
                        // Back at the start angle the swing relaunches the other way at exactly
                        // 1.55 with the standard constant, so energy the integration gained never
                        // carries into the next swing.
                        if (pendulumXN1_ <= pendulumStartX_)
                        {
                            pendulumXN1_ = pendulumStartX_;

                            pendulumYN1_ = -pendulumStartY_;

                            pendulumConstant_ = pendulumConstantStandard_;

                            StartCubeState(CubeState.JUMP_LEFT);
                        }
                        break;
                    }

                case CubeState.FALL_RIGHT_FAST:
                    {
                        if (pendulumXN1_ <= pendulumStartX_)
                        {
                            pendulumXN1_ = pendulumStartX_;

                            pendulumYN1_ = -pendulumStartY_;

                            pendulumConstant_ = pendulumConstantStandard_;

                            StartCubeState(CubeState.JUMP_LEFT);
                        }
                        break;
                    }

                case CubeState.JUMP_LEFT:
                    {
                        if (pendulumXN1_ > pendulumXN_)
                        {
                            StartCubeState(CubeState.FALL_LEFT);
                        }
                        break;
                    }

                case CubeState.FALL_LEFT:
                    {
                        if (pendulumXN1_ >= pendulumStartX_)
                        {
                            pendulumXN1_ = pendulumStartX_;

                            pendulumYN1_ = pendulumStartY_;

                            pendulumConstant_ = pendulumConstantStandard_;

                            StartCubeState(CubeState.JUMP_RIGHT);
                        }
                        break;
                    }

                case CubeState.FALL_LEFT_FAST:
                    {
                        if (pendulumXN1_ >= pendulumStartX_)
                        {
                            pendulumXN1_ = pendulumStartX_;

                            pendulumYN1_ = pendulumStartY_;

                            pendulumConstant_ = pendulumConstantStandard_;

                            StartCubeState(CubeState.JUMP_RIGHT);
                        }
                        break;
                    }
            }

            positionInRing_.x = pendulumXN1_ * 360f / Mathf.PI;
        }

        private void InitParticles()
        {
        }

        /// <summary>
        /// Advances the trail by the frame time unless the game is paused.
        /// </summary>
        private void UpdateParticles(float _time)
        {
            if (IsGamePaused())
            {
                return;
            }

            realTrailRenderer_.UpdateTrail(_time);
        }

        /// <summary>
        /// Only COINS are handled: the amount is added to the saved coins and collect listeners are
        /// told, while other types do nothing here.
        /// </summary>
        public void CollideWithCollectable(GameCollectable _gameCollectable)
        {
            switch (_gameCollectable.type_)
            {
                case GameCollectable.Type.COINS:
                    {
                        GameSave.AddCoins(_gameCollectable.amount_);

                        EventCollideWithCollectable();
                        break;
                    }
            }
        }

        /// <summary>
        /// Forwards the distance to MassGameCustomActions before the instance listeners.
        /// </summary>
        private void EventChangeDistance(float _distance)
        {
            MassGameCustomActions.EventChangeDistance(_distance);
            if (eventChangeDistance_ != null)
            {
                eventChangeDistance_(_distance);
            }
        }

        public void AddChangeDistanceListener(System.Action<float> _eventChangeDistance)
        {
            RemoveChangeDistanceListener(_eventChangeDistance);
            eventChangeDistance_ += _eventChangeDistance;
        }

        public void RemoveChangeDistanceListener(System.Action<float> _eventChangeDistance)
        {
            eventChangeDistance_ -= _eventChangeDistance;
        }
        private void EventRestart()
        {
            if (eventRestart_ != null)
            {
                eventRestart_();
            }
        }

        public void AddRestartListener(System.Action _eventRestart)
        {
            RemoveRestartListener(_eventRestart);
            eventRestart_ += _eventRestart;
        }

        public void RemoveRestartListener(System.Action _eventRestart)
        {
            eventRestart_ -= _eventRestart;
        }
        private void EventDie()
        {
            if (eventDie_ != null)
            {
                eventDie_();
            }
        }

        public void AddDieListener(System.Action _eventDie)
        {
            RemoveDieListener(_eventDie);
            eventDie_ += _eventDie;
        }

        public void RemoveDieListener(System.Action _eventDie)
        {
            eventDie_ -= _eventDie;
        }

        private void EventDieFall()
        {
            if (eventDieFall_ != null)
            {
                eventDieFall_();
            }
        }

        public void AddDieFallListener(System.Action _eventDieFall)
        {
            RemoveDieFallListener(_eventDieFall);
            eventDieFall_ += _eventDieFall;
        }

        public void RemoveDieFallListener(System.Action _eventDieFall)
        {
            eventDieFall_ -= _eventDieFall;
        }
        private void EventStartDead()
        {
            if (eventStartDead_ != null)
            {
                eventStartDead_();
            }
        }

        public void AddStartDeadListener(System.Action _eventStartDead)
        {
            RemoveStartDeadListener(_eventStartDead);
            eventStartDead_ += _eventStartDead;
        }

        public void RemoveStartDeadListener(System.Action _eventStartDead)
        {
            eventStartDead_ -= _eventStartDead;
        }

        private void EventChangeDirection(bool _directionRight)
        {
            if (eventChangeDirection_ != null)
            {
                eventChangeDirection_(_directionRight);
            }
        }

        public void AddChangeDirectionListener(System.Action<bool> _eventChangeDirection)
        {
            RemoveChangeDirectionListener(_eventChangeDirection);
            eventChangeDirection_ += _eventChangeDirection;
        }

        public void RemoveChangeDirectionListener(System.Action<bool> _eventChangeDirection)
        {
            eventChangeDirection_ -= _eventChangeDirection;
        }

        /// <summary>
        /// Public so other components can raise the angle event through this cube's listener list.
        /// </summary>
        public void EventChangeCurrentAngle(float _currentAngle, float _currentAngleTarget, float _angleMin, float _angleMax)
        {
            if (eventChangeCurrentAngle_ != null)
            {
                eventChangeCurrentAngle_(_currentAngle, _currentAngleTarget, _angleMin, _angleMax);
            }
        }

        public void AddChangeCurrentAngleListener(System.Action<float, float, float, float> _eventChangeCurrentAngle)
        {
            RemoveChangeCurrentAngleListener(_eventChangeCurrentAngle);
            eventChangeCurrentAngle_ += _eventChangeCurrentAngle;
        }

        public void RemoveChangeCurrentAngleListener(System.Action<float, float, float, float> _eventChangeCurrentAngle)
        {
            eventChangeCurrentAngle_ -= _eventChangeCurrentAngle;
        }

        /// <summary>
        /// Static, so it notifies pause listeners shared by all cubes; PauseGame and UnpauseGame
        /// call it after changing the flag.
        /// </summary>
        public static void EventPause(bool _pauseStart)
        {
            if (eventPause_ != null)
            {
                eventPause_(_pauseStart);
            }
        }

        public static void AddPauseListener(System.Action<bool> _eventPause)
        {
            RemovePauseListener(_eventPause);
            eventPause_ += _eventPause;
        }

        public static void RemovePauseListener(System.Action<bool> _eventPause)
        {
            eventPause_ -= _eventPause;
        }

        private void EventCollideWithCollectable()
        {
            if (eventCollideWithCollectable_ != null)
            {
                eventCollideWithCollectable_();
            }
        }

        public void AddCollideWithCollectableListener(System.Action _eventCollideWithCollectable)
        {
            RemoveCollideWithCollectableListener(_eventCollideWithCollectable);
            eventCollideWithCollectable_ += _eventCollideWithCollectable;
        }

        public void RemoveCollideWithCollectableListener(System.Action _eventCollideWithCollectable)
        {
            eventCollideWithCollectable_ -= _eventCollideWithCollectable;
        }
    }

}
