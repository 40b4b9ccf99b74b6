/*
 * Builds and recycles a curving tube of terrain rings, and moves a GameCube along it with
 * collision checks. RestartGame resets the random path and config state, then fills a circular
 * buffer with 40 rings. Each ring starts at the previous ring's end pose and holds 9 pooled
 * elements plus optional collectables. MoveForward walks the cube through the rings; once it is
 * more than five rings past the oldest, it builds a new ring that reuses matching elements from
 * the oldest, then deletes that oldest ring. Elements that are still animating go into a second
 * circular queue, which Update advances on each unpaused frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace CubeTube
{
    public class GameTerrain : MonoBehaviour
    {
        /// <summary>
        /// Percentage chance of starting to the left, compared against Random.Range(0, 100), whose
        /// integer result runs 0 to 99; 50 gives an even split.
        /// </summary>
        private const int START_LEFT_PROBABILITY = 50;
        public GameTerrainConfig gameTerrainConfig_;
        /// <summary>
        /// Number of equal slots around the full circle of the tube, giving the 22.5 degree
        /// TERRAIN_EDGE_ANGLE.
        /// </summary>
        private const int TERRAIN_EDGE_NUMBER = 16;
        /// <summary>
        /// Elements actually built per ring: 9 of the 16 slots, so each ring covers 202.5 degrees
        /// of the circle. Every per-ring array and loop is sized by this value.
        /// </summary>
        public const int TERRAIN_EDGE_NUMBER_SWING = 9;
        /// <summary>
        /// Slot index given to a ring's first element; element id lands on slot (8 + id) % 16, so
        /// ids 0..8 fill slots 8..15 and then 0.
        /// </summary>
        private const int TERRAIN_EDGE_NUMBER_SWING_START = 8;
        /// <summary>
        /// Number of rings kept alive once RestartGame has run; each recycling step keeps this
        /// count.
        /// </summary>
        private const int MAX_TERRAIN_NUMER = 40;
        /// <summary>
        /// Bounds of the random curve angle in degrees; the target angle is a value in this range
        /// with a random sign.
        /// </summary>
        public float tubeAngleMin_;
        public float tubeAngleMax_;
        public float tubeAngleStep_;
        /// <summary>
        /// Number of rings a curve segment lasts before a new axis and target angle are drawn.
        /// </summary>
        public int tubeAngleLength_;

        /// <summary>
        /// Config type id of the ring the cube was last on, stored each time MoveForward runs
        /// collisions.
        /// </summary>
        public static int activeGameTerrainPrefabId_;

        /// <summary>
        /// One ring of the tube: its pooled elements and collectables indexed by element id 0..8,
        /// and the start and end pose and radius that elements and the cube interpolate between
        /// over width_.
        /// </summary>
        public class TerrainRingElement
        {
            /// <summary>
            /// Sequence number of the ring; GetTerrainRingElement looks rings up by this, not by
            /// array slot.
            /// </summary>
            public int id_;
            /// <summary>
            /// Holds the config type the ring was built with, as passed by CreateNextTerrain.
            /// </summary>
            public int prefabId_;
            public GameTerrainElement[] gameTerrainElements_ = new GameTerrainElement[TERRAIN_EDGE_NUMBER_SWING];
            public GameCollectable[] gameCollectables_ = new GameCollectable[TERRAIN_EDGE_NUMBER_SWING];
            public Vector3 positionStart_;
            public Quaternion rotationStart_;
            public float radiusStart_;
            public Vector3 positionEnd_;
            public Quaternion rotationEnd_;
            public float radiusEnd_;
            public float width_;
            /// <summary>
            /// Copies of the generator's current and target curve angle at build time, handed to
            /// the cube in MoveForward.
            /// </summary>
            public float currentAngle_;
            public float currentAngleTarget_;
        }

        /// <summary>
        /// Ring objects released by DeleteTerrain, popped by CreateNextTerrain before it allocates
        /// a new one. Their array slots still point at released elements until all 9 are
        /// overwritten.
        /// </summary>
        private Stack<TerrainRingElement> deletedGameTerrain_ = new Stack<TerrainRingElement>();

        /// <summary>
        /// Circular buffer of live rings whose ids run from startTerrainNumber_ up to
        /// endTerrainNumber_ - 1. The four spare slots cover CreateNextTerrain adding a 41st ring
        /// before deleting the oldest.
        /// </summary>
        private TerrainRingElement [] gameTerrain_ = new TerrainRingElement[MAX_TERRAIN_NUMER + 4];
        /// <summary>
        /// Head slot of gameTerrain_, which holds the oldest live ring; the tail is the head plus
        /// activeTerrainNumber_, modulo the length.
        /// </summary>
        private int gameTerrainArrayStartPosition_ = 0;
        private int startTerrainNumber_ = 0;
        private int endTerrainNumber_ = 0;
        private int activeTerrainNumber_ = 0;

        public Transform terrainBackground_;

        /// <summary>
        /// Capacity of the circular queue of elements that are still animating.
        /// </summary>
        private const int animatingTerrainElementsCountMax_ = 1000;
        private GameTerrainElement [] animatingTerrainElements_ = new GameTerrainElement[animatingTerrainElementsCountMax_];
        private int animatingTerrainElementsStart_ = 0;
        private int animatingTerrainElementsCount_ = 0;

        private const float TERRAIN_RADIUS = 5f;

        /// <summary>
        /// End pose and radius of the newest ring, which the next ring starts from so that rings
        /// join without gaps.
        /// </summary>
        public Vector3 previousTerrainPositionEnd_;
        public Quaternion previousTerrainRotationEnd_;
        public float previousTerrainRadiusEnd_;

        /// <summary>
        /// Random curve state: axis type, rings left in the segment, current angle and the angle it
        /// steps toward.
        /// </summary>
        private float currentRandomRadius_;
        private int currentRandomType_ = 0;
        private int currentRandomTypeRemaining_ = 0;
        private float currentRandomAngle_ = 0;
        private float currentRandomAngleTarget_ = 0;

        /// <summary>
        /// Config segment state: type handed to the config, its length in rings, the line within
        /// it, and the slot of element 0.
        /// </summary>
        private int currentConfigType_;
        private int currentConfigLength_;
        private int currentConfigLine_ = 0;
        private int currentConfigStartPosition_;

        /// <summary>
        /// Ring numbers of the last and next collectable window, and how many collectables have
        /// spawned in the current window.
        /// </summary>
        private int previousCollectableTerrainNumber_ = 0;
        private int nextCollectableTerrainNumber_ = 0;
        private int collectablesSpawnedInCurrentTerrain_ = 0;

        public const float TERRAIN_WIDTH = 3.5f;

        [HideInInspector]
        public float startPosition_ = 0;

        /// <summary>
        /// Set by ResetTerrain to match the start config type chosen for the first segment.
        /// </summary>
        private bool isStartMoveRight_;
        public bool isStartMoveRight
        {
            get { return isStartMoveRight_; }
        }

        /// <summary>
        /// Values for nextConfigType_, which the first GetRandomType call receives and which then
        /// reverts to NONE.
        /// </summary>
        public const int NEXT_CONFIG_TYPE_NONE = 0;
        public const int NEXT_CONFIG_TYPE_START_LEFT = 10;
        public const int NEXT_CONFIG_TYPE_START_RIGHT = 20;
        private int nextConfigType_ = NEXT_CONFIG_TYPE_NONE;

        private const float TERRAIN_EDGE_ANGLE = 360f / TERRAIN_EDGE_NUMBER;

        //--------------------------------------------------------------------------------------------------------------

        private void Start()
        {
            StartMenu();
        }

        //--------------------------------------------------------------------------------------------------------------

        public void StartMenu()
        {
            // RestartGame has to come first: the loops below look up ring 2 and the ids
            // startTerrainNumber_ to endTerrainNumber_, which it fills.
            RestartGame();

            // ResetTerrain shifts the tube back 8.75 units, which is 2.5 rings of width 3.5. Ring
            // 2 therefore spans z -1.75 to 1.75 around the origin, and its first three rings are
            // straight.
            TerrainRingElement terrain = GetTerrainRingElement(2);
            if (terrain == null)
            {
                return;
            }
            for (int id = 0; id < terrain.gameTerrainElements_.Length; id++)
            {
                if (terrain.gameTerrainElements_[id] == null)
                {
                    continue;
                }
                Vector3 position = terrain.gameTerrainElements_[id].transform.position;
                // Only the two outermost elements, ids 0 and 8, stay in place. All other elements
                // of ring 2 move to y = -1000, far below the tube.
                if (id == TERRAIN_EDGE_NUMBER_SWING - 1 || id == 0)
                {
                }
                else
                {
                    position.y = -1000;
                }
                terrain.gameTerrainElements_[id].transform.position = position;
            }

            // Puts every live element into menu animation. The loop indexes all 9 elements without
            // null checks, so each live ring must be fully built.
            for (int i = startTerrainNumber_; i < endTerrainNumber_; i++)
            {
                terrain = GetTerrainRingElement(i);
                if (terrain != null)
                {
                    for (int id = 0; id < TERRAIN_EDGE_NUMBER_SWING; id++)
                    {
                        terrain.gameTerrainElements_[id].SetAnimationType(GameTerrainElement.ANIMATION_TYPE_MENU);
                    }
                }
            }
        }
        //--------------------------------------------------------------------------------------------------------------
        public void StartGame()
        {
            {
                // Clears the animation mode of every element in every live ring.
                for (int i = startTerrainNumber_; i < endTerrainNumber_; i++)
                {
                    TerrainRingElement terrain = GetTerrainRingElement(i);
                    if (terrain != null)
                    {
                        for (int id = 0; id < TERRAIN_EDGE_NUMBER_SWING; id++)
                        {
                            terrain.gameTerrainElements_[id].SetAnimationType(GameTerrainElement.ANIMATION_TYPE_NONE);
                        }
                    }
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        public void StartMenuStart()
        {
            // Switches every live element to the menu-start animation.
            for (int i = startTerrainNumber_; i < endTerrainNumber_; i++)
            {
                TerrainRingElement terrain = GetTerrainRingElement(i);
                if (terrain != null)
                {
                    for (int id = 0; id < TERRAIN_EDGE_NUMBER_SWING; id++)
                    {
                        terrain.gameTerrainElements_[id].SetAnimationType(GameTerrainElement.ANIMATION_TYPE_MENU_START);
                    }
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        public void RestartGame()
        {
            // Deletes from the oldest ring each time, which is the order RemoveGameTerrainWithId
            // expects; the loop ends when activeTerrainNumber_ reaches zero.
            while (activeTerrainNumber_ > 0)
            {
                DeleteTerrain(startTerrainNumber_);
            }
            // The animation queue is replaced before ResetTerrain and the rebuild, so released
            // elements are not updated again.
            RestartAnimatingTerrainElements();
            ResetTerrain();
            // Passes -1 so that no old ring is recycled; each call adds one ring until 40 are
            // live.
            while (activeTerrainNumber_ < MAX_TERRAIN_NUMER)
            {
                CreateNextTerrain(-1);
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        private void Update()
        {
            // While the game is paused the animation queue is not advanced.
            if (GameCube.IsGamePaused() == true)
                return;

            // The frame time passed on is the value QuaneRen.GetFrameTime derives from
            // Time.smoothDeltaTime.
            AnimateTerrainElements(QuaneRen.GetFrameTime(Time.smoothDeltaTime));
        }

        //--------------------------------------------------------------------------------------------------------------
        public void DeleteTerrain(int _id)
        {
            // An id that is not live does nothing at all, so the counters stay unchanged.
            TerrainRingElement terrain = GetTerrainRingElement(_id);
            if (terrain == null)
            {
                return;
            }
            // Elements that CreateNextTerrain took over have already been nulled in this ring, so
            // only the ones left over are released.
            for (int id = 0; id < TERRAIN_EDGE_NUMBER_SWING; id++)
            {
                if (terrain.gameTerrainElements_[id] != null)
                {
                    SolvaVo.Collections.PoolManager.ReleaseObject(terrain.gameTerrainElements_[id].gameObject);
                }
            }
            for (int id = 0; id < TERRAIN_EDGE_NUMBER_SWING; id++)
            {
                if (terrain.gameCollectables_[id] != null)
                {
                    SolvaVo.Collections.PoolManager.ReleaseObject(terrain.gameCollectables_[id].gameObject);
                    terrain.gameCollectables_[id] = null;
                }
            }
            deletedGameTerrain_.Push(terrain);

            // Runs before the counters change so that the head slot still holds this ring.
            RemoveGameTerrainWithId(_id);

            startTerrainNumber_++;
            activeTerrainNumber_--;
        }

        //--------------------------------------------------------------------------------------------------------------
        private void AddGameTerrainWithId(int _id, int _prefabId, TerrainRingElement _gameTerrain)
        {
            _gameTerrain.id_ = _id;
            _gameTerrain.prefabId_ = _prefabId;
            int index = (gameTerrainArrayStartPosition_ + activeTerrainNumber_) % gameTerrain_.Length;
            gameTerrain_[index] = _gameTerrain;
        }

        //--------------------------------------------------------------------------------------------------------------
        private void RemoveGameTerrainWithId(int _id)
        {
            // The slot is cleared only if it holds the given id, but the head always moves one
            // place on, wrapping at the array length.
            if (gameTerrain_[gameTerrainArrayStartPosition_].id_ == _id)
            {
                gameTerrain_[gameTerrainArrayStartPosition_] = null;
            }
            gameTerrainArrayStartPosition_++;
            gameTerrainArrayStartPosition_ %= gameTerrain_.Length;
        }

        //--------------------------------------------------------------------------------------------------------------
        private void RestartAnimatingTerrainElements()
        {
            // A fresh array, so that references to elements from the previous run are dropped.
            animatingTerrainElements_ = new GameTerrainElement[animatingTerrainElementsCountMax_];
            animatingTerrainElementsStart_ = 0;
            animatingTerrainElementsCount_ = 0;
        }

        //--------------------------------------------------------------------------------------------------------------
        private void AddAnimateTerrainElement(GameTerrainElement _gameTerrainElement)
        {
            // The queue is not checked against its capacity here; the tail index wraps modulo
            // 1000.
            if (_gameTerrainElement.isUpdating_ == true)
            {
                int index = (animatingTerrainElementsStart_ + animatingTerrainElementsCount_) % animatingTerrainElementsCountMax_;
                animatingTerrainElements_[index] = _gameTerrainElement;
                animatingTerrainElementsCount_++;
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        private void AnimateTerrainElements(float _time)
        {
            for (int id = animatingTerrainElementsCount_ - 1; id >= 0; id--)
            {
                int index = (animatingTerrainElementsStart_ + id) % animatingTerrainElementsCountMax_;
                animatingTerrainElements_[index].UpdateNow(_time);
            }

            bool isRepeat = true;
            while (isRepeat)
            {
                // Repeats until the queue is empty or its head is still updating, so several
                // finished elements in a row are removed in one frame.
                isRepeat = false;
                if (animatingTerrainElementsCount_ > 0)
                {
                    if (animatingTerrainElements_[animatingTerrainElementsStart_].isUpdating_ == false)
                    {
                        animatingTerrainElements_[animatingTerrainElementsStart_] = null;
                        animatingTerrainElementsStart_++;
                        animatingTerrainElementsStart_ %= animatingTerrainElementsCountMax_;
                        animatingTerrainElementsCount_--;
                        isRepeat = true;
                    }
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        private void ResetTerrain()
        {
            // Picks the start direction: Random.Range(0, 100) below 50 chooses left, otherwise
            // right. The matching config type is stored for the first segment.
            isStartMoveRight_ = true;
            nextConfigType_ = NEXT_CONFIG_TYPE_START_RIGHT;
            if (Random.Range(0, 100) < START_LEFT_PROBABILITY)
            {
                isStartMoveRight_ = false;
                nextConfigType_ = NEXT_CONFIG_TYPE_START_LEFT;
            }

            startTerrainNumber_ = 0;
            endTerrainNumber_ = 0;
            activeTerrainNumber_ = 0;

            // The next line calls into gameTerrainConfig_, so it must be assigned once this branch
            // has run.
            if (gameTerrainConfig_ == null)
            {
                GameOptimization.Initialization();
            }
            gameTerrainConfig_.Initialize();

            previousCollectableTerrainNumber_ = 0;
            // The first collectable window starts at ring 0, with the distance the config returns
            // when passed true.
            nextCollectableTerrainNumber_ = previousCollectableTerrainNumber_ + gameTerrainConfig_.GetNextCollectableTerrainDistance(true);
            collectablesSpawnedInCurrentTerrain_ = 0;

            currentRandomAngle_ = 0;
            currentRandomAngleTarget_ = 0;

            currentRandomType_ = 0;
            // The first three CreateNextTerrain calls count this down to 3, 2 and 1 with type 0
            // and angle 0, so those rings run straight. The fourth call reaches 0 and draws a
            // curve.
            currentRandomTypeRemaining_ = 4;
            currentRandomRadius_ = TERRAIN_RADIUS;
            currentConfigType_ = -1;
            currentConfigLength_ = 15;
            currentConfigLine_ = 0;
            currentConfigStartPosition_ = TERRAIN_EDGE_NUMBER_SWING_START;
            // 8 + 0.75 = 8.75, which is also how far back along z the first ring starts below.
            startPosition_ = currentConfigStartPosition_ + 0.75f;

            previousTerrainPositionEnd_ = Vector3.zero;
            previousTerrainPositionEnd_.z -= startPosition_;
            previousTerrainRotationEnd_ = Quaternion.identity;
            previousTerrainRadiusEnd_ = TERRAIN_RADIUS;
        }

        //--------------------------------------------------------------------------------------------------------------
        public void SetTerrainPrefabPosition(GameObject _obj, int _number, Vector3 _positionStart, Vector3 _positionEnd)
        {
            GameTerrainElement gameTerrainElement = _obj.GetComponent<GameTerrainElement>();
            if (gameTerrainElement != null)
            {
                gameTerrainElement.SetTerrainPosition(MenuFlow.Instance.GetCameraPosition(),
                    _number, TERRAIN_EDGE_NUMBER, _positionStart, _positionEnd, Quaternion.identity, Quaternion.identity, TERRAIN_RADIUS, TERRAIN_RADIUS, GameTerrainElement.ANIMATION_TYPE_NONE);
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        private void CreateNextTerrain(int _deleteTerrainNumber)
        {
            TerrainRingElement terrain = null;
            if (deletedGameTerrain_.Count > 0)
            {
                terrain = deletedGameTerrain_.Pop();
            }
            else
            {
                terrain = new TerrainRingElement();
            }
            // Start and end begin equal; the end rotation, end radius and end position are then
            // changed below.
            terrain.positionStart_ = terrain.positionEnd_ = previousTerrainPositionEnd_;
            terrain.rotationStart_ = terrain.rotationEnd_ = previousTerrainRotationEnd_;
            terrain.radiusStart_ = terrain.radiusEnd_ = previousTerrainRadiusEnd_;

            // Once the segment count runs out, a new segment starts. Random.Range(1, 3) on
            // integers gives 1 or 2, a yaw or pitch turn. 2 * Random.Range(0, 2) - 1 gives -1 or
            // +1 as the sign of the target.
            currentRandomTypeRemaining_--;
            if (currentRandomTypeRemaining_ <= 0)
            {
                currentRandomTypeRemaining_ = tubeAngleLength_;
                currentRandomType_ = Random.Range(1, 3);
                currentRandomAngle_ = 0;
                currentRandomAngleTarget_ = (2 * Random.Range(0, 2) - 1) * Random.Range(tubeAngleMin_, tubeAngleMax_);
            }
            else if (currentRandomAngle_ < currentRandomAngleTarget_)
            {
                currentRandomAngle_ += tubeAngleStep_;
                if (currentRandomAngle_ > currentRandomAngleTarget_)
                {
                    currentRandomAngle_ = currentRandomAngleTarget_;
                }
            }
            else if (currentRandomAngle_ > currentRandomAngleTarget_)
            {
                currentRandomAngle_ -= tubeAngleStep_;
                if (currentRandomAngle_ < currentRandomAngleTarget_)
                {
                    currentRandomAngle_ = currentRandomAngleTarget_;
                }
            }

            // Advances through the current config segment; when it runs out, a new type, length
            // and start slot are fetched.
            currentConfigLine_ += 1;
            if (currentConfigLine_ >= currentConfigLength_)
            {
                bool checkSpawnCollectables = false;
                // Once the ring counter has passed the pending collectable ring, a new window
                // opens. Its counter resets, the next ring number moves on, and the config is told
                // to consider spawning collectables.
                if (nextCollectableTerrainNumber_ < endTerrainNumber_)
                {
                    collectablesSpawnedInCurrentTerrain_ = 0;
                    previousCollectableTerrainNumber_ = nextCollectableTerrainNumber_;
                    nextCollectableTerrainNumber_ += gameTerrainConfig_.GetNextCollectableTerrainDistance(false);
                    checkSpawnCollectables = true;
                }

                currentConfigType_ = gameTerrainConfig_.GetRandomType(nextConfigType_, endTerrainNumber_, checkSpawnCollectables);
                // The start direction only applies to the first config chosen after a reset.
                nextConfigType_ = NEXT_CONFIG_TYPE_NONE;
                currentConfigLength_ = gameTerrainConfig_.GetTypeLength(currentConfigType_);
                currentConfigLine_ = 0;
                currentConfigStartPosition_ = TERRAIN_EDGE_NUMBER_SWING_START;

            }
            terrain.radiusEnd_ = currentRandomRadius_;

            // The turn is applied on top of the previous ring's end rotation, so angles add up
            // from ring to ring. Example: three rings at 4, 8 and 10 degrees turn the tube 22
            // degrees in total.
            switch (currentRandomType_)
            {
                case 0:
                    // normal direction
                    break;
                case 1:
                    {
                        Quaternion q = Quaternion.Euler(0, currentRandomAngle_, 0);
                        terrain.rotationEnd_ = q * terrain.rotationEnd_;
                    }
                    break;
                case 2:
                    {
                        Quaternion q = Quaternion.Euler(currentRandomAngle_, 0, 0);
                        terrain.rotationEnd_ = q * terrain.rotationEnd_;
                    }
                    break;
                case 3:
                    {
                        Quaternion q = Quaternion.Euler(0, 0, currentRandomAngle_);
                        terrain.rotationEnd_ = q * terrain.rotationEnd_;
                    }
                    break;
                default:
                    break;
            }

            terrain.width_ = TERRAIN_WIDTH;
            // The ring's end lies 3.5 units from its start along the forward axis of its end
            // rotation.
            Vector3 dir = terrain.rotationEnd_ * Vector3.forward;
            terrain.positionEnd_ += dir * terrain.width_;

            GameObject obj = null;
            GameTerrainElement gameTerrainElement = null;
            GameCollectable gameCollectable = null;

            GameObject prefabCollectable = null;
            int collectablesCurrentRing = 0;
            GameObject prefab = null;

            TerrainRingElement terrainDelete = null;
            if (_deleteTerrainNumber >= 0)
            {
                terrainDelete = GetTerrainRingElement(_deleteTerrainNumber);
            }

            // Read once and passed to every element placed in this ring.
            Vector3 cameraPosition = MenuFlow.Instance.GetCameraPosition();

            for (int id = 0; id < TERRAIN_EDGE_NUMBER_SWING; id++)
            {
                // The config chooses a prefab from the ring number, config type, line and element
                // id.
                prefab = gameTerrainConfig_.GetPrefab(endTerrainNumber_, currentConfigType_, currentConfigLine_, id);

                gameTerrainElement = prefab.GetComponent<GameTerrainElement>();
                obj = null;
                // Searches the ring being recycled for an element whose id_ matches the prefab's.
                // A match is taken out of that ring so DeleteTerrain won't release it, and it is
                // repositioned instead of respawned.
                if (terrainDelete != null)
                {
                    for (int idx = 0; idx < TERRAIN_EDGE_NUMBER_SWING; idx++)
                    {
                        if (terrainDelete.gameTerrainElements_[idx] != null)
                        {
                            if (terrainDelete.gameTerrainElements_[idx].id_ == gameTerrainElement.id_)
                            {
                                gameTerrainElement = terrainDelete.gameTerrainElements_[idx];
                                obj = gameTerrainElement.gameObject;
                                terrainDelete.gameTerrainElements_[idx] = null;
                                break;
                            }
                        }
                    }
                }
                if (obj == null)
                {
                    obj = SolvaVo.Collections.PoolManager.SpawnObject(prefab);
                    gameTerrainElement = obj.GetComponent<GameTerrainElement>();
                    obj.transform.SetParent(this.transform);
                }

                terrain.gameTerrainElements_[id] = gameTerrainElement;
                // Slot (start + id) % 16. Example: start 8 and id 8 give slot 0.
                gameTerrainElement.SetTerrainPosition(cameraPosition,
                    (currentConfigStartPosition_ + id) % TERRAIN_EDGE_NUMBER, TERRAIN_EDGE_NUMBER,
                    terrain.positionStart_, terrain.positionEnd_,
                    terrain.rotationStart_, terrain.rotationEnd_,
                    terrain.radiusStart_ , terrain.radiusEnd_, GameTerrainElement.ANIMATION_TYPE_NONE);

                AddAnimateTerrainElement(gameTerrainElement);

                prefabCollectable = gameTerrainConfig_.GetCollectablePrefab(endTerrainNumber_, currentConfigType_, currentConfigLine_, id);
                if (prefabCollectable != null)
                {
                    bool createCollectablesFlag = false;
                    // Collectable modes: ALL spawns every one. FIRST spawns only the first of the
                    // current window. FIRST_RING spawns while every spawn so far in the window
                    // came from this ring, so only the first ring that gets any collectables is
                    // filled. Example: ring A spawns 2 (counters 2 and 2); in ring B the ring
                    // count restarts at 0, which is not 2, so nothing spawns there.
                    switch (gameTerrainConfig_.collectableType_)
                    {
                        case GameTerrainConfig.CollectableType.ALL:
                            createCollectablesFlag = true;
                            break;
                        case GameTerrainConfig.CollectableType.FIRST:
                            if (collectablesSpawnedInCurrentTerrain_ == 0)
                            {
                                createCollectablesFlag = true;
                            }
                            break;
                        case GameTerrainConfig.CollectableType.FIRST_RING:
                            if (collectablesSpawnedInCurrentTerrain_ == 0 || collectablesCurrentRing == collectablesSpawnedInCurrentTerrain_)
                            {
                                createCollectablesFlag = true;
                            }
                            break;
                    }
                    if (createCollectablesFlag)
                    {
                        collectablesSpawnedInCurrentTerrain_++;
                        collectablesCurrentRing++;
                        obj = SolvaVo.Collections.PoolManager.SpawnObject(prefabCollectable);
                        gameCollectable = obj.GetComponent<GameCollectable>();
                        obj.transform.SetParent(this.transform);

                        gameCollectable.SetCollectablePosition(
                            (currentConfigStartPosition_ + id) % TERRAIN_EDGE_NUMBER, TERRAIN_EDGE_NUMBER,
                            terrain.positionStart_, terrain.positionEnd_,
                            terrain.rotationStart_, terrain.rotationEnd_,
                            terrain.radiusStart_, terrain.radiusEnd_);

                        terrain.gameCollectables_[id] = gameCollectable;
                    }
                    else
                    {
                        // Ignored: this element already spawned
                    }
                }
                else
                {
                    // Ignored: no collectable in the prefab element
                }
            }

            terrain.currentAngle_ = currentRandomAngle_;
            terrain.currentAngleTarget_ = currentRandomAngleTarget_;
            // The ring's prefab id is stored as the current config type; MoveForward later copies
            // it to activeGameTerrainPrefabId_.
            AddGameTerrainWithId(endTerrainNumber_, currentConfigType_, terrain);

            previousTerrainPositionEnd_ = terrain.positionEnd_;
            previousTerrainRotationEnd_ = terrain.rotationEnd_;
            previousTerrainRadiusEnd_ = terrain.radiusEnd_;
            endTerrainNumber_++;
            activeTerrainNumber_++;

            // The background follows the end of the newest ring.
            terrainBackground_.position = previousTerrainPositionEnd_;
            terrainBackground_.rotation = previousTerrainRotationEnd_;
            // Deleting after the add briefly gives 41 live rings, which the spare slots in
            // gameTerrain_ hold.
            if (_deleteTerrainNumber >= 0)
            {
                DeleteTerrain(_deleteTerrainNumber);
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        public TerrainRingElement GetTerrainRingElement(int _id)
        {
            TerrainRingElement gameTerrain = null;
            int id;
            int gameTerrainDimension = gameTerrain_.Length;
            for (int i = 0; i < activeTerrainNumber_; i++)
            {
                id = (gameTerrainArrayStartPosition_ + i) % gameTerrainDimension;
                gameTerrain = gameTerrain_[id];
                if (gameTerrain.id_ == _id)
                {
                    return gameTerrain;
                }
            }
            return null;
        }

        //--------------------------------------------------------------------------------------------------------------
        public void SetPositionInRing(Vector3 _positionInRing, out Vector3 _outPosition, out Quaternion _outQuaternion)
        {
            Vector3 position = Vector3.zero;
            position.z = _positionInRing.z;
            Quaternion quaternion = Quaternion.identity;
            // Starting from identity, this rolls around the world forward axis by x degrees.
            Quaternion siding = Quaternion.AngleAxis(_positionInRing.x, quaternion * Vector3.forward);
            quaternion = siding * quaternion;

            _outPosition = position + quaternion * (_positionInRing.y * Vector3.up);
            _outQuaternion = quaternion;
        }

        //--------------------------------------------------------------------------------------------------------------
        public void MoveForward(GameCube _gameCube, float _moveForward, float _time)
        {
            TerrainRingElement gameTerrain = GetTerrainRingElement(_gameCube.ringPosition_);
            if (gameTerrain == null)
            {
                return; 
            }

            // distance_ collects the total distance travelled; z is wrapped below.
            _gameCube.positionInRing_.z += _moveForward * _time;
            _gameCube.distance_ += _moveForward * _time;
            // Loops so that a large step can cross several rings. Example: z 3.0 plus a step of
            // 1.0 gives 4.0; 4.0 - 3.5 = 0.5 in the next ring.
            while (_gameCube.positionInRing_.z >= gameTerrain.width_)
            {
                _gameCube.positionInRing_.z -= gameTerrain.width_;
                _gameCube.ringPosition_++;
                // Once the cube is more than five rings past the oldest, the oldest ring is
                // recycled into a new one at the far end.
                if (_gameCube.ringPosition_ > startTerrainNumber_ + 5)
                {
                    CreateNextTerrain(startTerrainNumber_);
                }
                gameTerrain = GetTerrainRingElement(_gameCube.ringPosition_);
                if (gameTerrain == null)
                {
                    return;
                }
            }
            if (_gameCube.IsAlive() == true || _gameCube.IsMenuStart() == true)
            {
                _gameCube.EventChangeCurrentAngle(gameTerrain.currentAngle_, gameTerrain.currentAngleTarget_, tubeAngleMin_, tubeAngleMax_);
            }
            // Fraction of the way through the ring, from 0 to just below 1, used for position,
            // rotation and radius.
            float interpolate = _gameCube.positionInRing_.z / gameTerrain.width_;

            _gameCube.terrainPosition_ = (1 - interpolate) * gameTerrain.positionStart_ + interpolate * gameTerrain.positionEnd_;
            _gameCube.terrainRotation_ = Quaternion.Slerp(gameTerrain.rotationStart_, gameTerrain.rotationEnd_, interpolate);
            _gameCube.currentTerrainRotation_ = _gameCube.terrainRotation_;

            // Rolls around the ring's forward axis by x degrees, which places the cube around the
            // tube.
            Quaternion siding = Quaternion.AngleAxis(_gameCube.positionInRing_.x, _gameCube.terrainRotation_ * Vector3.forward);
            _gameCube.terrainRotation_ = siding * _gameCube.terrainRotation_;
            // The radius at this point in the ring, which CollideGameCubeWithTerrain treats as the
            // depth of the floor below the axis.
            float radius = (1 - interpolate) * gameTerrain.radiusStart_ + interpolate * gameTerrain.radiusEnd_;
            _gameCube.transform.position = _gameCube.terrainPosition_ + _gameCube.terrainRotation_ * (_gameCube.positionInRing_.y * Vector3.up);
            _gameCube.transform.rotation = _gameCube.terrainRotation_;

            // Fall
            _gameCube.positionInRing_.y += _gameCube.speedDown_ * _time;

            // Only a live cube, or one in menu start, updates the active prefab id and checks for
            // hits.
            if (_gameCube.IsAlive() == true || _gameCube.IsMenuStart() == true)
            {
                activeGameTerrainPrefabId_ = gameTerrain.prefabId_;
                CollideGameCubeWithTerrain(_gameCube, radius);
                CollideGameCubeWithCollectables(_gameCube);
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        private GameTerrainElement GetTerrainElementCollision(GameCube _gameCube)
        {
            TerrainRingElement gameTerrain = GetTerrainRingElement(_gameCube.ringPosition_);
            if (gameTerrain == null)
            {
                return null;
            }

            Vector3 upVector = _gameCube.transform.up;

            int minId = 0;
            float minDistance = gameTerrain.gameTerrainElements_[minId].GetDistanceFromPosition(_gameCube.transform.position);
            for (int id = 1; id < TERRAIN_EDGE_NUMBER_SWING; id++)
            {
                float otherDistance = gameTerrain.gameTerrainElements_[id].GetDistanceFromPosition(_gameCube.transform.position);
                if (minDistance > otherDistance)
                {
                    minDistance = otherDistance;
                    minId = id;
                }
            }
            if (gameTerrain.gameTerrainElements_[minId].ColideWithSphere(_gameCube.transform.position, upVector, _gameCube.radius_) == true)
            {
                return gameTerrain.gameTerrainElements_[minId];
            }
            return null;
        }

        //--------------------------------------------------------------------------------------------------------------
        public void CollideGameCubeWithCollectables(GameCube _gameCube)
        {
            TerrainRingElement gameTerrain = GetTerrainRingElement(_gameCube.ringPosition_);
            if (gameTerrain == null)
            {
                return;
            }

            for (int id = 0; id < TERRAIN_EDGE_NUMBER_SWING; id++)
            {
                if (gameTerrain.gameCollectables_[id] != null)
                {
                    if (gameTerrain.gameCollectables_[id].CheckCollision(_gameCube) == true)
                    {
                        _gameCube.CollideWithCollectable(gameTerrain.gameCollectables_[id]);
                    }
                }
            }

            TerrainRingElement gameTerrainOther = GetTerrainRingElement(_gameCube.ringPosition_ + 1);
            if (gameTerrainOther == null)
            {
                return;
            }
            for (int id = 0; id < TERRAIN_EDGE_NUMBER_SWING; id++)
            {
                if (gameTerrainOther.gameCollectables_[id] != null)
                {
                    if (gameTerrainOther.gameCollectables_[id].CheckCollision(_gameCube) == true)
                    {
                        _gameCube.CollideWithCollectable(gameTerrainOther.gameCollectables_[id]);
                    }
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        public void CollideGameCubeWithTerrain(GameCube _gameCube, float _radius)
        {
            TerrainRingElement gameTerrain = GetTerrainRingElement(_gameCube.ringPosition_);
            if (gameTerrain == null)
            {
                return;
            }

            // Maps the angle around the tube to element ids 0..8 in 22.5 degree steps, offset by
            // half a step and 90 degrees. Example: x = 0 gives 101.25 / 22.5 = 4.5, which is
            // element 4; x = -90 gives 0.5, which is 0; x = 90 gives 8.5, which is 8.
            int id = (int)((_gameCube.positionInRing_.x + 0.5f * TERRAIN_EDGE_ANGLE + 90f) / TERRAIN_EDGE_ANGLE);
            Vector3 position = _gameCube.transform.position; 
            Vector3 upVector = _gameCube.transform.up;
            Vector3 rightVector = _gameCube.transform.right;
            Vector3 forwardVector = _gameCube.transform.forward;

            int idLeft = id - 1;
            // Past an outer element there is no neighbour, so that side is treated as GROUND
            // below, never as a hole or an enemy.
            if (idLeft < 0)
            {
                idLeft = -1;
            }
            int idRight = id + 1;
            if (idRight >= TERRAIN_EDGE_NUMBER_SWING)
            {
                idRight = -1;
            }
            float radius = _gameCube.radius_ * 0.75f;
            Vector3 positionLeft = position - rightVector * radius;
            Vector3 positionRight = position + rightVector * radius;
            Vector3 positionForward = position + forwardVector * radius;

            GameTerrainElement.ElementType typeLeftNeighbour = GameTerrainElement.ElementType.UNKNOWN;
            GameTerrainElement.ElementType typeRightNeighbour = GameTerrainElement.ElementType.UNKNOWN;
            GameTerrainElement.ElementType typeCenterLeft = GameTerrainElement.ElementType.UNKNOWN;
            GameTerrainElement.ElementType typeCenterRight = GameTerrainElement.ElementType.UNKNOWN;
            GameTerrainElement.ElementType typeForward = GameTerrainElement.ElementType.UNKNOWN;

            if (idLeft >= 0)
            {
                if (gameTerrain.gameTerrainElements_[idLeft].ColideWithSphere(positionLeft, upVector, _gameCube.radius_) == true)
                {
                    typeLeftNeighbour = gameTerrain.gameTerrainElements_[idLeft].elementType_;
                }
            }
            else
            {
                typeLeftNeighbour = GameTerrainElement.ElementType.GROUND;
            }
            if (gameTerrain.gameTerrainElements_[id].ColideWithSphere(positionLeft, upVector, _gameCube.radius_) == true)
            {
                typeCenterLeft = gameTerrain.gameTerrainElements_[id].elementType_;
            }

            if (idRight >= 0)
            {
                if (gameTerrain.gameTerrainElements_[idRight].ColideWithSphere(positionRight, upVector, _gameCube.radius_) == true)
                {
                    typeRightNeighbour = gameTerrain.gameTerrainElements_[idRight].elementType_;
                }
            }
            else
            {
                typeRightNeighbour = GameTerrainElement.ElementType.GROUND;
            }
            if (gameTerrain.gameTerrainElements_[id].ColideWithSphere(positionRight, upVector, _gameCube.radius_) == true)
            {
                typeCenterRight = gameTerrain.gameTerrainElements_[id].elementType_;
            }

            // Near the end of the ring the forward probe tests the same element id in the next
            // ring. If that ring is not live, the method returns before any of the rules below
            // run.
            if (_gameCube.positionInRing_.z + radius >= gameTerrain.width_)
            {
                TerrainRingElement gameTerrainNext = GetTerrainRingElement(_gameCube.ringPosition_ + 1);
                if (gameTerrainNext == null)
                {
                    return;
                }
                if (gameTerrainNext.gameTerrainElements_[id].ColideWithSphere(positionForward, upVector, _gameCube.radius_) == true)
                {
                    typeForward = gameTerrainNext.gameTerrainElements_[id].elementType_;
                }
            }
            else
            {
                if (gameTerrain.gameTerrainElements_[id].ColideWithSphere(positionForward, upVector, _gameCube.radius_) == true)
                {
                    typeForward = gameTerrain.gameTerrainElements_[id].elementType_;
                }
            }

            // An enemy ahead or beside the cube kills it only once it has sunk below the floor.
            // Then y is clamped so its lower edge sits on the floor. Example: radius 5 and cube
            // radius 0.5 give y = -4.5.
            if ((typeForward        == GameTerrainElement.ElementType.ENEMY) ||
                (typeLeftNeighbour  == GameTerrainElement.ElementType.ENEMY) ||
                (typeRightNeighbour == GameTerrainElement.ElementType.ENEMY))
            {
                if (_gameCube.positionInRing_.y - _gameCube.radius_ < -_radius)
                {
                    _gameCube.positionInRing_.y = -_radius + _gameCube.radius_;
                    _gameCube.speedDown_ = 0;
                    _gameCube.StartDead();
                }
            }
            else if ((typeForward         == GameTerrainElement.ElementType.EMPTY) && 
                     (typeLeftNeighbour   == GameTerrainElement.ElementType.EMPTY) && 
                     (typeRightNeighbour  == GameTerrainElement.ElementType.EMPTY)  ||

                     (typeForward         == GameTerrainElement.ElementType.EMPTY) && 
                     (typeCenterLeft      == GameTerrainElement.ElementType.EMPTY) && 
                     (typeRightNeighbour  == GameTerrainElement.ElementType.EMPTY)  ||

                     (typeForward         == GameTerrainElement.ElementType.EMPTY) && 
                     (typeCenterLeft      == GameTerrainElement.ElementType.EMPTY) && 
                     (typeCenterRight     == GameTerrainElement.ElementType.EMPTY)  ||

                     (typeForward         == GameTerrainElement.ElementType.EMPTY) && 
                     (typeLeftNeighbour   == GameTerrainElement.ElementType.EMPTY) && 
                     (typeCenterRight     == GameTerrainElement.ElementType.EMPTY)
                     )
            {
                _gameCube.StartFalling();
            }
            else if ((typeForward        == GameTerrainElement.ElementType.UNKNOWN) ||
                     (typeLeftNeighbour  == GameTerrainElement.ElementType.UNKNOWN) ||
                     (typeRightNeighbour == GameTerrainElement.ElementType.UNKNOWN)
                     )
            {
                if (_gameCube.positionInRing_.y - _gameCube.radius_ < -_radius)
                {
                    _gameCube.positionInRing_.y = -_radius + _gameCube.radius_;
                    _gameCube.speedDown_ = 0;
                }
            }

            // Applies when none of the rules above lifted the cube back to the floor.
            if (_gameCube.positionInRing_.y < -_radius)
            {
                _gameCube.StartFalling();
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        public void SetCamera(GameCamera _gameCamera, GameCube _gameCube, float _distance, float _time)
        {
        }
    }
}
