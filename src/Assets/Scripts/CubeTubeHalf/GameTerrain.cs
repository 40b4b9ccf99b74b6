/*
 * Builds an endless bent tube out of rings and moves cubes along it. CreateNextTerrain chains each
 * ring's start pose and radius to the previous ring's end, bends it by a randomly chosen axis and
 * angle, and fills the first half of its sixteen slots with pooled pieces picked through
 * gameTerrainConfig_. Live rings sit in a dictionary keyed by a rising index, and deleted rings go
 * on a stack for reuse. MoveForward advances a cube through the chain, deletes rings left behind,
 * places the cube by interpolating within its ring, and calls CollideGameCubeWithTerrain to keep
 * it on the floor, make it fall or kill it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SolvaVo.Collections;

namespace CubeTubeHalf
{
	public class GameTerrain : MonoBehaviour
	{
		/// <summary>
		/// One tube segment. A cube crosses it from the start pose to the end pose over width_
		/// units, and gameTerrainElements_ holds one piece per slot around the tube, with null for
		/// a slot left open.
		/// </summary>
		public class TerrainRingElement
		{
			public Vector3 positionStart_;
			public Quaternion rotationStart_;
			public float radiusStart_;

			public Vector3 positionEnd_;
			public Quaternion rotationEnd_;
			public float radiusEnd_;
			
			public float width_;
			public GameTerrainElement[] gameTerrainElements_ = new GameTerrainElement[TERRAIN_EDGE_NUMBER];
		}
	
		const int TERRAIN_EDGE_NUMBER = 16;
		const int TERRAIN_EDGE_NUMBER_HALF = TERRAIN_EDGE_NUMBER / 2;
		const float TERRAIN_RADIUS = 5.0f;
		/// <summary>
		/// Each ring is 5 * 0.8 = 4 units long.
		/// </summary>
		const float TERRAIN_WIDTH = TERRAIN_RADIUS * 0.8f;
		/// <summary>
		/// 360 / 16 = 22.5 degrees of arc per slot; a cube's roll angle is matched against slots in
		/// these units.
		/// </summary>
		const float TERRAIN_EDGE_ANGLE = 360.0f / TERRAIN_EDGE_NUMBER;
		
		// variables
		public GameTerrainConfig gameTerrainConfig_;
		/// <summary>
		/// Tuning for the bends. The bend target is plus or minus half of tubeAngleMax_, the
		/// per-ring turn moves toward it by tubeAngleStep_, and a new bend is drawn every
		/// tubeAngleLength_ rings.
		/// </summary>
		public float tubeAngleMax_;
		public float tubeAngleStep_;
		public int tubeAngleLength_;
		/// <summary>
		/// Ring objects whose pieces have gone back to the pool; CreateNextTerrain pops from here
		/// before allocating a new one.
		/// </summary>
		Stack<TerrainRingElement> deletedGameTerrain_ = new Stack<TerrainRingElement>();
		/// <summary>
		/// Live rings keyed by index, with keys running from startTerrainNumber_ up to
		/// endTerrainNumber_ - 1.
		/// </summary>
		Dictionary<int, TerrainRingElement> gameTerrain_ = new Dictionary<int, TerrainRingElement>();
		int startTerrainNumber_;		// first _alive_ from bottom!
		/// <summary>
		/// Index the next created ring receives; the active count equals end minus start as long as
		/// only the oldest ring is deleted.
		/// </summary>
		int endTerrainNumber_;
		int activeTerrainNumber_;
		/// <summary>
		/// Ring count that Update and RestartGame refill to.
		/// </summary>
		int MAX_TERRAIN_NUMER = 30;
		/// <summary>
		/// End pose and radius of the newest ring, copied as the start of the next ring so
		/// consecutive segments meet without gaps.
		/// </summary>
		public Vector3 previousTerrainPositionEnd_;
		public Quaternion previousTerrainRotationEnd_;
		public float previousTerrainRadiusEnd_;
		/// <summary>
		/// Only ResetTerrain assigns this, so every ring's end radius is TERRAIN_RADIUS.
		/// </summary>
		float currentRandomRadius_;
		int currentRandomType_;
		int currentRandomTypeRemaining_;
		float currentRandomAngle_;
		float currentRandomAngleTarget_;
		/// <summary>
		/// Current pattern from gameTerrainConfig_, its length in rings, and the line reached
		/// within it.
		/// </summary>
		int currentConfigType_;
		int currentConfigLength_;
		int currentConfigLine_;
		int currentConfigStartPosition_;
		private bool[] randomEnemyPosition_ = new bool[TERRAIN_EDGE_NUMBER_HALF];

		// Unity
		void Start()
		{
			// The config must be initialized before RestartGame, because building rings already
			// asks it for pattern types and prefabs.
			gameTerrainConfig_.Initialize();
			RestartGame();
		}
		public void RestartGame()
		{
			// Deleting from the start index empties the chain oldest first; the counters are reset
			// only after all pieces have been released.
			while (activeTerrainNumber_ > 0)
			{
				DeleteTerrain(startTerrainNumber_);
			}
			ResetTerrain();
			while (activeTerrainNumber_ < MAX_TERRAIN_NUMER)
			{
				CreateNextTerrain();
			}
		}
		/// <summary>
		/// Replaces, in the same frame, any rings that MoveForward deleted.
		/// </summary>
		void Update()
		{
			while (activeTerrainNumber_ < MAX_TERRAIN_NUMER)
			{
				CreateNextTerrain();
			}
		}
		
		// terrain
		public void DeleteTerrain(int _id)
		{
			// An unknown id returns without changing the counters or the pool.
			TerrainRingElement terrainRingElement = GetTerrainRingElement(_id);
			if (terrainRingElement == null)
			{
				return;
			}
			// Only slots holding a piece are released; the upper half of each ring is always null.
			for (int i = 0; i < TERRAIN_EDGE_NUMBER; i++)
			{
				if (terrainRingElement.gameTerrainElements_[i] != null)
				{
					PoolManager.ReleaseObject(terrainRingElement.gameTerrainElements_[i].gameObject);
				}
			}
			deletedGameTerrain_.Push(terrainRingElement);
			gameTerrain_.Remove(_id);
			// Advances the start index whatever _id was; both callers here pass
			// startTerrainNumber_.
			startTerrainNumber_++;
			activeTerrainNumber_--;
		}
		void ResetTerrain()
		{
			startTerrainNumber_ = 0;
			endTerrainNumber_ = 0;
			activeTerrainNumber_ = 0;
			currentRandomAngle_ = 0.0f;
			currentRandomAngleTarget_ = 0.0f;
			currentRandomType_ = 0;
			// With zero remaining, the first ring decrements to -1 and draws a fresh bend.
			currentRandomTypeRemaining_= 0;
			currentRandomRadius_ = TERRAIN_RADIUS;
			currentConfigType_ = -1;
			currentConfigLength_ = 15;
			currentConfigLine_ = 0;
			currentConfigStartPosition_ = 0;
			previousTerrainPositionEnd_ = Vector3.zero;
			previousTerrainRotationEnd_ = Quaternion.identity;
			previousTerrainRadiusEnd_ = TERRAIN_RADIUS;
			for (int i = 0; i < TERRAIN_EDGE_NUMBER_HALF; i++)
			{
				randomEnemyPosition_[i] = false;
			}
		}
		void CreateNextTerrain()
		{
			// get TerrainRingElement class
			TerrainRingElement currentTerrainRingElement = null;
			// Reuses a ring object from the stack when one is available; its slot array is
			// overwritten below.
			if (deletedGameTerrain_.Count > 0)
			{
				currentTerrainRingElement = deletedGameTerrain_.Pop();
			}
			else
			{
				currentTerrainRingElement = new TerrainRingElement();
			}

			// create position
			currentTerrainRingElement.positionStart_ = currentTerrainRingElement.positionEnd_ = previousTerrainPositionEnd_;
			// The end pose starts equal to the start pose and is bent and pushed forward below.
			currentTerrainRingElement.rotationStart_ = currentTerrainRingElement.rotationEnd_ = previousTerrainRotationEnd_;
			currentTerrainRingElement.radiusStart_ = currentTerrainRingElement.radiusEnd_ = previousTerrainRadiusEnd_;

			// switch rotation type
			currentRandomTypeRemaining_--;
			// Draws a new bend once the countdown runs out.
			if (currentRandomTypeRemaining_ <= 0)
			{
				// half angle left, half right
				currentRandomTypeRemaining_ = tubeAngleLength_;
				// Random.Range with ints excludes the upper bound, so the type is 0 to 3 and the
				// sign pick below is 0 or 1.
				currentRandomType_ = Random.Range(0, 4);
				currentRandomAngle_ = 0.0f;
				// (0 - 0.5) or (1 - 0.5) gives a target of minus or plus half of tubeAngleMax_;
				// for example, a max of 10 gives -5 or +5.
				currentRandomAngleTarget_ = (Random.Range(0, 2) - 0.5f) * tubeAngleMax_;
			}
			else
			{
				// Steps the turn toward the target and clamps any overshoot. With a step of 2 and
				// a target of 5, the turn goes 0, 2, 4, 5 and then stays at 5.
				if (currentRandomAngle_ < currentRandomAngleTarget_)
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
			}

			// switch config
			currentConfigLine_++;
			if (currentConfigLine_ >= currentConfigLength_)
			{
				currentConfigType_ = gameTerrainConfig_.GetRandomType(0, endTerrainNumber_,false);
				currentConfigLength_ = gameTerrainConfig_.GetTypeLength(currentConfigType_);
				currentConfigLine_ = 0;
				currentConfigStartPosition_ = 0;
			}

			// end radius
			currentTerrainRingElement.radiusEnd_ = currentRandomRadius_;
			// Types 1 to 3 pre-multiply a turn of currentRandomAngle_ degrees about the world Y, X
			// or Z axis onto the start rotation. Because the next ring starts from this end, the
			// turns add up ring after ring. Type 0 leaves the ring straight.
			switch (currentRandomType_)
			{
				case 0:
					// flat
					break;
				case 1:
					// half pipe left
					{
						Quaternion q = Quaternion.Euler(0.0f, currentRandomAngle_, 0.0f);
						currentTerrainRingElement.rotationEnd_ = q * currentTerrainRingElement.rotationEnd_;
					}
					break;
				case 2:
					// half pipe up
					{
						Quaternion q = Quaternion.Euler(currentRandomAngle_, 0.0f, 0.0f);
						currentTerrainRingElement.rotationEnd_ = q * currentTerrainRingElement.rotationEnd_;
					}
					break;
				case 3:
					{
						Quaternion q = Quaternion.Euler(0.0f, 0.0f, currentRandomAngle_);
						currentTerrainRingElement.rotationEnd_ = q * currentTerrainRingElement.rotationEnd_;
					}
					break;
			}
			currentTerrainRingElement.width_ = TERRAIN_WIDTH;
			
			// add GameTerrainElements
			Vector3 positionShift = currentTerrainRingElement.rotationEnd_ * Vector3.forward * currentTerrainRingElement.width_;
			currentTerrainRingElement.positionEnd_ = currentTerrainRingElement.positionEnd_ + positionShift;
			Vector3 spawnPosition = Vector3.zero;
			for (int i = 0; i < TERRAIN_EDGE_NUMBER; i++)
			{
				// Only slots 0 to 7 get pieces, which leaves an open half pipe. Slots 8 to 15 stay
				// null, and the collision code reads null as EMPTY.
				if (i >= TERRAIN_EDGE_NUMBER_HALF)
				{
					currentTerrainRingElement.gameTerrainElements_[i] = null;
					continue;
				}
				// The slot index given to the config is offset by currentConfigStartPosition_ and
				// wrapped at 16; within this class that offset is always 0.
				GameObject newPrefab = PoolManager.SpawnObject(
					gameTerrainConfig_.GetPrefab(
						endTerrainNumber_,
						currentConfigType_,
						currentConfigLine_,
						(currentConfigStartPosition_ + i) % TERRAIN_EDGE_NUMBER
						)
				);

				// code or prefab
				GameTerrainElement gameTerrainElement = newPrefab.GetComponent<GameTerrainElement>();

				// Each piece is parented to this object and receives the ring's start and end
				// poses and radii so it can lay itself along the segment.
				currentTerrainRingElement.gameTerrainElements_[i] = gameTerrainElement;
				newPrefab.transform.SetParent(this.transform);
				gameTerrainElement.SetTerrainPosition(
					spawnPosition,
					i, TERRAIN_EDGE_NUMBER,
					currentTerrainRingElement.positionStart_, currentTerrainRingElement.positionEnd_,
					currentTerrainRingElement.rotationStart_, currentTerrainRingElement.rotationEnd_,
					currentTerrainRingElement.radiusStart_, currentTerrainRingElement.radiusEnd_,
					GameTerrainElement.ANIMATION_TYPE_MENU
				);
			}
			
			// add TerrainRingElement
			gameTerrain_[endTerrainNumber_] = currentTerrainRingElement;

			// last actions
			previousTerrainPositionEnd_ = currentTerrainRingElement.positionEnd_;
			previousTerrainRotationEnd_ = currentTerrainRingElement.rotationEnd_;
			previousTerrainRadiusEnd_ = currentTerrainRingElement.radiusEnd_;
			// The counters move only after the ring is stored, so the new ring's key is the old
			// end index.
			endTerrainNumber_++;
			activeTerrainNumber_++;
		}
		/// <summary>
		/// Returns null for indices already deleted or not yet built, and callers stop when that
		/// happens.
		/// </summary>
		public TerrainRingElement GetTerrainRingElement(int _id)
		{
			if (gameTerrain_.ContainsKey(_id) == false)
			{
				return null;
			}
			return gameTerrain_[_id];
		}
		
		// game cube
		public void MoveForward(GameCube _gameCube, float _moveForward, float _time)
		{
			// get TerrainRingElement
			TerrainRingElement terrainRingElement = GetTerrainRingElement(_gameCube.ringPosition_);
			// positionInRing_ holds x as the roll angle in degrees around the tube, y as the
			// offset along the local up, and z as the distance into the current ring. A cube whose
			// ring is gone is left untouched.
			if (terrainRingElement == null)
			{
				return;
			}

			// move forward
			_gameCube.positionInRing_.z += _moveForward * _time;

			// new element
			while (_gameCube.positionInRing_.z >= terrainRingElement.width_)
			{
				// Carries any overflow into the next ring, repeating for long steps. For example,
				// with a width of 4, z of 3.5 plus a step of 1.0 gives 4.5, so z becomes 0.5 on
				// the next ring.
				_gameCube.positionInRing_.z -= terrainRingElement.width_;
				_gameCube.ringPosition_++;
				// Once the cube is more than five rings past the oldest ring, that ring is
				// deleted, which keeps a few rings behind the cube and lets Update add one ahead.
				if (_gameCube.ringPosition_ > startTerrainNumber_ + 5)
				{
					DeleteTerrain(startTerrainNumber_);
				}
				// get TerrainRingElement
				terrainRingElement = GetTerrainRingElement(_gameCube.ringPosition_);
				// With no ring built ahead, the move stops here and the transform is not updated.
				if (terrainRingElement == null)
				{
					return;
				}
			}
			// After the loop z is below width_, so the factor lies in [0, 1); for example, z of 1
			// on a ring 4 long gives 0.25.
			float lerpFactor = _gameCube.positionInRing_.z / terrainRingElement.width_;
			_gameCube.terrainPosition_ = (1.0f - lerpFactor) * terrainRingElement.positionStart_ + lerpFactor * terrainRingElement.positionEnd_;
			_gameCube.terrainRotation_ = Quaternion.Slerp(terrainRingElement.rotationStart_, terrainRingElement.rotationEnd_, lerpFactor);

			// Keeps the rotation from before the roll around the tube.
			_gameCube.currentTerrainRotation_ = _gameCube.terrainRotation_;
			// AngleAxis takes degrees, so x rolls the cube around the ring's forward axis and
			// moves it around the tube wall.
			Quaternion rotateAngle = Quaternion.AngleAxis(_gameCube.positionInRing_.x, _gameCube.terrainRotation_ * Vector3.forward);
			_gameCube.terrainRotation_ = rotateAngle * _gameCube.terrainRotation_;

			// The radius is interpolated the same way and handed to the collision step.
			float currentRadius = (1.0f - lerpFactor) * terrainRingElement.radiusStart_ + lerpFactor * terrainRingElement.radiusEnd_;
			// The cube is placed from y before y changes below, so a fall only shows on the next
			// call.
			_gameCube.transform.position = _gameCube.terrainPosition_ + _gameCube.terrainRotation_ * (_gameCube.positionInRing_.y * Vector3.up);
			_gameCube.transform.rotation = _gameCube.terrainRotation_;
			// x = transform.right
			// y = transform.up
			// z = transform.forward
			
			// collision with terrain
			_gameCube.positionInRing_.y += _gameCube.speedDown_ * _time;

			// if InDeathProcess    -> no ChangeState
			if (_gameCube.IsAlive())
			{
				// Only the collision step is skipped; the move and placement above still run for a
				// cube that is not alive.
				CollideGameCubeWithTerrain(_gameCube, currentRadius);
			}
		}
		/// <summary>
		/// Scans every slot of the cube's ring for the smallest GetDistanceFromPosition, keeping
		/// the lower index on ties. It returns that piece only if a sphere of the cube's radius
		/// collides with it.
		/// </summary>
		GameTerrainElement GetTerrainElementCollision(GameCube _gameCube)
		{
			// get TerrainRingElement
			TerrainRingElement terrainRingElement = GetTerrainRingElement(_gameCube.ringPosition_);
			if (terrainRingElement == null)
			{
				return null;
			}

			// collision with GameTerrainElement
			Vector3 normal = _gameCube.transform.up;
			int indexCollision = 0;
			float minDistance = terrainRingElement.gameTerrainElements_[indexCollision].GetDistanceFromPosition(_gameCube.transform.position);
			for (int i = 1; i < TERRAIN_EDGE_NUMBER; i++)
			{
				float checkDistance = terrainRingElement.gameTerrainElements_[i].GetDistanceFromPosition(_gameCube.transform.position);
				if (minDistance > checkDistance)
				{
					minDistance = checkDistance;
					indexCollision = i;
				}
			}
			if (terrainRingElement.gameTerrainElements_[indexCollision].ColideWithSphere(_gameCube.transform.position, normal, _gameCube.radius_))
			{
				return terrainRingElement.gameTerrainElements_[indexCollision];
			}
			return null;
		}
		/// <summary>
		/// _radius is the interpolated tube radius. The floor sits at y = -_radius, so y - radius_
		/// below it means the cube's bottom has sunk into the surface.
		/// </summary>
		public void CollideGameCubeWithTerrain(GameCube _gameCube, float _radius)
		{
			// get TerrainRingElement
			TerrainRingElement terrainRingElement = GetTerrainRingElement(_gameCube.ringPosition_);
			if (terrainRingElement == null)
			{
				return;
			}

			// calculate texture position
			int rightTerrainTextureIndex = (int)((_gameCube.positionInRing_.x + TERRAIN_EDGE_ANGLE / 2.0f) / TERRAIN_EDGE_ANGLE);
			rightTerrainTextureIndex -= TERRAIN_EDGE_NUMBER_HALF / 2;
			if (rightTerrainTextureIndex < 0)
			{
				rightTerrainTextureIndex += TERRAIN_EDGE_NUMBER;
			}

			// collision with GameTerrainElement
			// collide with center position
			Vector3 centerPosition = _gameCube.transform.position;
			Vector3 normal = _gameCube.transform.up;
			Vector3 right = _gameCube.transform.right;
			Vector3 forward = _gameCube.transform.forward;
			// Neighbour slots wrap around 16, so slot 0's left neighbour is 15.
			int leftTextureIndex = rightTerrainTextureIndex - 1;
			if (leftTextureIndex < 0)
			{
				leftTextureIndex += TERRAIN_EDGE_NUMBER;
			}
			int rightTextureIndex = rightTerrainTextureIndex + 1;
			if (rightTextureIndex >= TERRAIN_EDGE_NUMBER)
			{
				rightTextureIndex -= TERRAIN_EDGE_NUMBER;
			}
			// Three probe points sit 0.75 of the cube radius to its left, right and front, and
			// each is tested as a sphere of the full radius.
			float forwardWidth = _gameCube.radius_ * 0.75f;
			Vector3 debugLeftTest = centerPosition - right * forwardWidth;
			Vector3 debugRightTest = centerPosition + right * forwardWidth;
			Vector3 debugForwardTest = centerPosition + forward * forwardWidth;

			// A probe stays UNKNOWN when a piece exists but does not collide, becomes EMPTY for a
			// null slot, or takes the hit piece's type. L tests the left neighbour and M the
			// centre slot at the left probe. LR tests the right neighbour and R the centre slot at
			// the right probe. RR tests the centre slot at the front probe.
			GameTerrainElement.ElementType elementTypeL = GameTerrainElement.ElementType.UNKNOWN;
			GameTerrainElement.ElementType elementTypeLR = GameTerrainElement.ElementType.UNKNOWN;
			GameTerrainElement.ElementType elementTypeM = GameTerrainElement.ElementType.UNKNOWN;
			GameTerrainElement.ElementType elementTypeR = GameTerrainElement.ElementType.UNKNOWN;
			GameTerrainElement.ElementType elementTypeRR = GameTerrainElement.ElementType.UNKNOWN;

			if (terrainRingElement.gameTerrainElements_[leftTextureIndex] == null)
			{
				elementTypeL = GameTerrainElement.ElementType.EMPTY;
			}
			else if (terrainRingElement.gameTerrainElements_[leftTextureIndex].ColideWithSphere(debugLeftTest, normal, _gameCube.radius_))
			{
				elementTypeL = terrainRingElement.gameTerrainElements_[leftTextureIndex].elementType_;
			}
			if (terrainRingElement.gameTerrainElements_[rightTerrainTextureIndex] == null)
			{
				elementTypeM = GameTerrainElement.ElementType.EMPTY;
			}
			else if (terrainRingElement.gameTerrainElements_[rightTerrainTextureIndex].ColideWithSphere(debugLeftTest, normal, _gameCube.radius_))
			{
				elementTypeM = terrainRingElement.gameTerrainElements_[rightTerrainTextureIndex].elementType_;
			}

			if (terrainRingElement.gameTerrainElements_[rightTextureIndex] == null)
			{
				elementTypeLR = GameTerrainElement.ElementType.EMPTY;
			}
			else if (terrainRingElement.gameTerrainElements_[rightTextureIndex].ColideWithSphere(debugRightTest, normal, _gameCube.radius_))
			{
				elementTypeLR = terrainRingElement.gameTerrainElements_[rightTextureIndex].elementType_;
			}
			if (terrainRingElement.gameTerrainElements_[rightTerrainTextureIndex] == null)
			{
				elementTypeR = GameTerrainElement.ElementType.EMPTY;
			}
			else if (terrainRingElement.gameTerrainElements_[rightTerrainTextureIndex].ColideWithSphere(debugRightTest, normal, _gameCube.radius_))
			{
				elementTypeR = terrainRingElement.gameTerrainElements_[rightTerrainTextureIndex].elementType_;
			}
			// collide with forward position
			if (_gameCube.positionInRing_.z + forwardWidth >= terrainRingElement.width_)
			{
				// get TerrainRingElement
				TerrainRingElement terrainRingElementForward = GetTerrainRingElement(_gameCube.ringPosition_ + 1);
				// When the front probe passes the end of the ring, the centre slot comes from the
				// next ring. If that ring is not built, the method returns with no state change.
				if (terrainRingElementForward == null)
				{
					return;
				}
				if (terrainRingElementForward.gameTerrainElements_[rightTerrainTextureIndex] == null)
				{
					elementTypeRR = GameTerrainElement.ElementType.EMPTY;
				}
				else if (terrainRingElementForward.gameTerrainElements_[rightTerrainTextureIndex].ColideWithSphere(debugForwardTest, normal, _gameCube.radius_))
				{
					elementTypeRR = terrainRingElementForward.gameTerrainElements_[rightTerrainTextureIndex].elementType_;
				}
			}
			else
			{
				if (terrainRingElement.gameTerrainElements_[rightTerrainTextureIndex] == null)
				{
					elementTypeRR = GameTerrainElement.ElementType.EMPTY;
				}
				else if (terrainRingElement.gameTerrainElements_[rightTerrainTextureIndex].ColideWithSphere(debugForwardTest, normal, _gameCube.radius_))
				{
					elementTypeRR = terrainRingElement.gameTerrainElements_[rightTerrainTextureIndex].elementType_;
				}
			}

			// change state
			if (elementTypeRR == GameTerrainElement.ElementType.ENEMY ||
				elementTypeL == GameTerrainElement.ElementType.ENEMY ||
				elementTypeLR == GameTerrainElement.ElementType.ENEMY)
			{
				// An enemy under the front probe or either neighbour kills only once the cube
				// reaches the floor. The cube is then snapped onto the surface and stopped.
				if (_gameCube.positionInRing_.y - _gameCube.radius_ < -_radius)
				{
					_gameCube.positionInRing_.y = -_radius + _gameCube.radius_;
					_gameCube.speedDown_ = 0.0f;
					_gameCube.StartDead();
				}
			}
			else if (elementTypeRR == GameTerrainElement.ElementType.EMPTY &&
				elementTypeL == GameTerrainElement.ElementType.EMPTY &&
				elementTypeLR == GameTerrainElement.ElementType.EMPTY ||
				elementTypeRR == GameTerrainElement.ElementType.EMPTY &&
				elementTypeM == GameTerrainElement.ElementType.EMPTY &&
				elementTypeLR == GameTerrainElement.ElementType.EMPTY ||
				elementTypeRR == GameTerrainElement.ElementType.EMPTY &&
				elementTypeM == GameTerrainElement.ElementType.EMPTY &&
				elementTypeR == GameTerrainElement.ElementType.EMPTY ||
				elementTypeRR == GameTerrainElement.ElementType.EMPTY &&
				elementTypeL == GameTerrainElement.ElementType.EMPTY &&
				elementTypeR == GameTerrainElement.ElementType.EMPTY)
			{
				// Because && binds tighter than ||, the cube falls when the front probe and any
				// one of the pairs (L, LR), (M, LR), (M, R) or (L, R) all see empty slots.
				_gameCube.StartFalling();
			}
			else if (elementTypeRR == GameTerrainElement.ElementType.UNKNOWN ||
				elementTypeL == GameTerrainElement.ElementType.UNKNOWN ||
				elementTypeLR == GameTerrainElement.ElementType.UNKNOWN)
			{
				// When the front probe or a neighbour reports no hit, the cube is kept from
				// sinking below the floor.
				if (_gameCube.positionInRing_.y - _gameCube.radius_ < -_radius)
				{
					_gameCube.positionInRing_.y = -_radius + _gameCube.radius_;
					_gameCube.speedDown_ = 0.0f;
				}
			}

			// This check runs after every branch, so a centre below the floor starts a fall even
			// when no branch above did.
			if (_gameCube.positionInRing_.y < -_radius)
			{
				_gameCube.StartFalling();
			}
		}
		public void SetCamera(GameCamera _gameCamera, GameCube _gameCube, float _distance, float _time)
		{
		}
	}
}
