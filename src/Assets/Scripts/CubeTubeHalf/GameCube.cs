/*
 * Moves a player cube around a ring while the terrain scrolls toward it. Update turns
 * Time.smoothDeltaTime into a step through QuaneRen.GetFrameTime and passes it to run. run
 * advances the ALIVE/FALLING/DEAD state machine, changes the ring angle positionInRing_.x through
 * runMove according to gameType_, applies gravity to speedDown_ and calls
 * gameTerrain_.MoveForward, then updates the camera and particles. Touch callbacks registered in
 * OnEnable only set flags and swipe targets, which runMove reads on a later step. RestartGame has
 * to run before the first step because it allocates the particle buffer and seeds the pendulum
 * used by TYPE_STOP_MOVE_GRAVITY and by the particle tilt.
 */
using UnityEngine;
using System.Collections;

namespace CubeTubeHalf
{
	public class GameCube : MonoBehaviour {

		/// <summary>
		/// Added to speedDown_ once per second of step time while ALIVE or FALLING, so starting
		/// from -1 the value reaches -31 after 0.1 s.
		/// </summary>
		public const float GRAVITY_ACCELERATION = -300;

		private const float FORWARD_SPEED = 40.0F;

		/// <summary>
		/// In this class it is used only as the length of the FALLING state: once stateTimer_
		/// passes 0.25 s, run calls StartDead, which is about 15 frames at 60 fps.
		/// </summary>
		private const float SWIPE_MOVE_TIME_MAX = 0.25F;
		/// <summary>
		/// Angular speed of a TYPE_SWIPE turn in ring degrees per second, so a 60 degree swipe at
		/// 240 takes 0.25 s.
		/// </summary>
		private const float MOVE_RIGHT_SPEED_MAX = 240F;

		/// <summary>
		/// Cruise cap for the move-always modes and TYPE_STOP_MOVE, and also the divisor
		/// UpdateParticles uses to scale the particle tilt.
		/// </summary>
		private const float MOVE_RIGHT_SPEED_ALWAYS_MAX = 160F;
		private const float MOVE_RIGHT_SPEED_SLOW_MAX = 80F;
		/// <summary>
		/// Acceleration toward the cap: from 0 the speed reaches 160 in 0.08 s, and a full reversal
		/// from +160 to -160 takes 0.16 s.
		/// </summary>
		private const float MOVE_RIGHT_ACCELERATION_ALWAYS_MAX = 2000F;

		public enum GameType
		{
			TYPE_SWIPE,
			TYPE_MOVE_ALWAYS,
			TYPE_MOVE_ALWAYS_CAMERA_STATIC,
			TYPE_STOP_MOVE,
			TYPE_STOP_MOVE_GRAVITY
		}

		/// <summary>
		/// Chooses the branch taken in runMove, startRotatingLeft/Right and EventStartMove;
		/// TYPE_STOP_MOVE and TYPE_STOP_MOVE_GRAVITY need no setup in RestartGame.
		/// </summary>
		public GameType gameType_;

		public GameCamera gameCamera_;

		private enum State
		{
			ALIVE,
			FALLING,
			DEAD
		}
		
		private State state_;
		/// <summary>
		/// Seconds since the last StartState call. run adds the step before the state switch, so
		/// the FALLING check includes the current step.
		/// </summary>
		private float stateTimer_;

		public PageSwipeController swipeController_;

		public JoystickController joystickController_;

		public GameTerrain gameTerrain_;

		public float radius_;
		
		public Vector3 speed_ = Vector3.zero;

		public Vector3 terrainPosition_ = Vector3.zero;
		public Quaternion terrainRotation_ = Quaternion.identity;
		public Quaternion currentTerrainRotation_ = Quaternion.identity;

		public int ringPosition_;
		/// <summary>
		/// x is the angle around the ring in degrees, and the wrap steps in runMove keep it in [0,
		/// 360); y is set to -4 on restart.
		/// </summary>
		public Vector3 positionInRing_;

		/// <summary>
		/// Vertical speed. RestartGame sets it to -1, and every ALIVE or FALLING step adds
		/// GRAVITY_ACCELERATION times the step.
		/// </summary>
		public float speedDown_ = 0.0F;

		/// <summary>
		/// Direction the move-always modes accelerate toward. EventStartMove flips it on each
		/// touch, and the 85/255 limits overwrite it.
		/// </summary>
		private bool moveRight_ = true;

		// pendulum
		private float pendulumXN1_;
		/// <summary>
		/// Together with pendulumXN1_ above, this holds the newest pendulum angle (X, radians) and
		/// angular velocity (Y). The XN_/YN_ pair keeps the previous step so runMove can spot a
		/// reversal by comparing the two angles.
		/// </summary>
		private float pendulumYN1_;
		private float pendulumXN_;
		private float pendulumYN_;
		private float pendulumConstant_;
		/// <summary>
		/// Multipliers of sin(x) in the velocity update. RestartGame sets the fast one equal to the
		/// standard one (factor 1.0), so a touch changes the swing only through the larger launch
		/// speed pendulumStartFastY_.
		/// </summary>
		private float pendulumConstantStandard_;
		private float pendulumConstantFast_;
		private float pendulumStartY_;
		private float pendulumStartX_;
		private float pendulumStartFastY_;

		private enum CubeState
		{
			JUMP_RIGHT,
			FALL_RIGHT,
			FALL_RIGHT_FAST,
			JUMP_LEFT,
			FALL_LEFT,
			FALL_LEFT_FAST
		}

		/// <summary>
		/// Pendulum phase: JUMP_* while the angle moves away from pendulumStartX_, FALL_* while it
		/// comes back, and *_FAST after a touch has cut the swing short.
		/// </summary>
		private CubeState cubeState_;

		public TrailRenderer trailRenderer_;

		public ParticleSystem particleSystem_;
		/// <summary>
		/// Scales the x velocity that UpdateParticles writes into every live particle.
		/// </summary>
		public float particleSystemRotationAngleMax_;

		private void Start() 
		{
			Application.targetFrameRate = 60;
			RestartGame();
		}

		/// <summary>
		/// Resets the cube for a new round. InitParticles runs first, so the buffer exists before
		/// StartState(ALIVE) plays the particle system and UpdateParticles reads it. The swipe
		/// start and end angles are set to the current angle so that no swipe is in progress.
		/// </summary>
		public void RestartGame()
		{
			InitParticles();

			StartState(State.ALIVE);

			ringPosition_ = 0;

			positionInRing_ = Vector3.zero;
			positionInRing_.y = -4.0F;
			// Start angle of 180 degrees; in TYPE_STOP_MOVE_GRAVITY, runMove replaces it with 170
			// plus the mapped pendulum angle on the first step.
			positionInRing_.x = 180.0F;

			speedDown_ = -1.0F;

			moveRightSpeed_ = 0.0F;
			moveRight_ = true;

			swiping_ = false;
			startSwipeAngle_ = positionInRing_.x;
			endSwipeAngle_ = positionInRing_.x;

			StartCubeState(CubeState.JUMP_RIGHT);

			pendulumStartX_ = 0;
			pendulumStartY_ = 1.55F;
			// 2.5 × 1.55 = 3.875, the launch speed used when a touch cuts a swing short.
			pendulumStartFastY_ = 2.5F * pendulumStartY_;
			pendulumXN1_ = pendulumStartX_;
			pendulumYN1_ = pendulumStartY_;
			pendulumXN_ = pendulumStartX_;
			pendulumYN_ = pendulumStartY_;
			// The swing follows x' = y and y' = -4.9·sin(x). With launch speed 1.55, the balance
			// 1.55²/2 = 4.9(1 - cos x) gives a peak of about 0.72 rad. runMove maps that to
			// roughly 82 degrees either side of 170, so the cube sweeps from about 88 to 252.
			pendulumConstantStandard_ = -4.9F;
			pendulumConstantFast_ = 1.0F * pendulumConstantStandard_;
			pendulumConstant_ = pendulumConstantStandard_;

			switch(gameType_) 
			{
				case GameType.TYPE_SWIPE:
				{
				}
				break;

				case GameType.TYPE_MOVE_ALWAYS:
				{
				}
				break;

				case GameType.TYPE_MOVE_ALWAYS_CAMERA_STATIC:
				{
					// This mode starts already moving right at the 160 cap instead of accelerating
					// from zero.
					moveRightSpeed_ = MOVE_RIGHT_SPEED_ALWAYS_MAX;
				}
				break;
			}


			gameCamera_.RestartCamera();

			// Started as a coroutine so the trail reset can span the end of the current frame.
			StartCoroutine(ResetTrailRenderer());
		}

		/// <summary>
		/// Sets a negative trail lifetime, waits for the end of the frame, then restores a 0.35 s
		/// lifetime. This way trail points recorded before the restart are not kept across the jump
		/// to the new position.
		/// </summary>
		private IEnumerator ResetTrailRenderer()
		{
			trailRenderer_.time = -1.0F;

			yield return new WaitForEndOfFrame();

			trailRenderer_.time = 0.35F;
		}

		/// <summary>
		/// Registers the four input handlers when the component is enabled, and OnDisable removes
		/// the same four; without a swipeController_ the cube gets no input.
		/// </summary>
		private void OnEnable() 
		{
			if(swipeController_ != null)
			{
				swipeController_.AddSwipeListener(EventSwipe);
				swipeController_.AddStartMoveListener(EventStartMove);
				swipeController_.AddEndMoveListener(EventEndMove);
				swipeController_.AddMoveListener(EventMove);
			}
		}

		private void OnDisable() 
		{
			if(swipeController_ != null)
			{
				swipeController_.RemoveSwipeListener(EventSwipe);
				swipeController_.RemoveStartMoveListener(EventStartMove);
				swipeController_.RemoveEndMoveListener(EventEndMove);
				swipeController_.RemoveMoveListener(EventMove);
			}
		}

		/// <summary>
		/// The smoothed delta, passed through QuaneRen.GetFrameTime, is the step for the whole
		/// frame.
		/// </summary>
		private void Update ()
		{
			float timeDeltaTimeAdjusted = QuaneRen.GetFrameTime (Time.smoothDeltaTime);

			run(timeDeltaTimeAdjusted);
		}

		/// <summary>
		/// Advances one step: the active state moves the cube and the terrain, then the camera and
		/// particles update in every state, including DEAD.
		/// </summary>
		private void run(float _time)
		{
			stateTimer_ += _time;

			switch(state_) 
			{
				case State.ALIVE: 
				{
					runMove(_time);

					speedDown_ += GRAVITY_ACCELERATION * _time;

					// MoveForward comes after runMove and the gravity update, so the cube it
					// receives already carries this step's angle and vertical speed.
					gameTerrain_.MoveForward(this, FORWARD_SPEED, _time);

				}
				break;
				
				case State.FALLING: 
				{
					// FALLING keeps the same sideways movement as ALIVE, so the player can still
					// steer during the short fall before StartDead.
					runMove(_time);
					
					speedDown_ += GRAVITY_ACCELERATION * _time;

					gameTerrain_.MoveForward(this, FORWARD_SPEED, _time);

					if(stateTimer_ > SWIPE_MOVE_TIME_MAX)
					{
						StartDead();
					}
				}
				break;
				
				case State.DEAD:
				{
				}
				break;
			}

			gameCamera_.UpdateCamera(_time);

			UpdateParticles(_time);
		}

		/// <summary>
		/// Switches state and zeroes stateTimer_ even when the state is unchanged. Entering ALIVE
		/// plays the particle system and entering DEAD stops it.
		/// </summary>
		private void StartState(State _state)
		{
			state_ = _state;
			stateTimer_ = 0;

			switch(state_) 
			{
				case State.ALIVE: 
				{
					particleSystem_.Play ();
				}
				break;
				
				case State.FALLING: 
				{
				}
				break;
				
				case State.DEAD:
				{
					particleSystem_.Stop ();
				}
				break;
			}
		}

		/// <summary>
		/// Entry point for other components. Each call restarts the state timer, so repeated
		/// StartFalling calls extend the 0.25 s fall.
		/// </summary>
		public void StartFalling()
		{
			StartState(State.FALLING);
		}

		public void StartDead()
		{
			StartState(State.DEAD);
		}

		public bool IsAlive()
		{
			return state_ == State.ALIVE;
		}

		/// <summary>
		/// Acts only while a touch is down. The first test matches x ≤ -|y| (left) and the second x
		/// ≥ |y| (right). For example, (-1, 0.5) turns left, (1, 0.5) turns right, (0, 1) matches
		/// neither, and (0, 0) passes the first test.
		/// </summary>
		private void EventSwipe(Vector2 _swipeDirection)
		{
			if(startMoving_ == true)
			{
				if(_swipeDirection.y >= _swipeDirection.x && _swipeDirection.y <= -_swipeDirection.x)
				{
					startRotatingLeft ();
				}
				else if(_swipeDirection.y <= _swipeDirection.x && _swipeDirection.y >= -_swipeDirection.x)
				{
					startRotatingRight();
				}
			}
		}

		/// <summary>
		/// startMoving_ is set before the alive check, so a touch that starts while not ALIVE still
		/// enables swipes. In the two move-always modes, each touch reverses the direction runMove
		/// accelerates toward.
		/// </summary>
		private void EventStartMove(Vector2 _startMove)
		{
			startMoving_ = true;

			if(!IsAlive())
			{
				return;
			}

			switch(gameType_) 
			{
				case GameType.TYPE_MOVE_ALWAYS:
				{
					moveRight_ = !moveRight_;
				}
				break;

				case GameType.TYPE_MOVE_ALWAYS_CAMERA_STATIC:
				{
					moveRight_ = !moveRight_;
				}
				break;

				case GameType.TYPE_STOP_MOVE:
				{
				}
				break;

				case GameType.TYPE_STOP_MOVE_GRAVITY:
				{
				}
				break;
			}
		}

		/// <summary>
		/// Releasing the touch ends swipe detection; in TYPE_STOP_MOVE and the gravity mode,
		/// runMove may already have consumed and cleared the flag.
		/// </summary>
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
		/// Adds _move degrees per second, scaled by the frame time from the raw Time.deltaTime,
		/// only while ALIVE.
		/// </summary>
		private void MoveHorizontal(float _move)
		{
			if(!IsAlive())
			{
				return;
			}

			positionInRing_.x += _move * QuaneRen.GetFrameTime(Time.deltaTime);
		}

		private bool startMoving_;
		private float moveRightSpeed_;

		/// <summary>
		/// In TYPE_SWIPE, starts a 60 degree left turn at 240 degrees per second, or reverses a
		/// turn still heading right; a left swipe during a left turn is ignored. For example, from
		/// 180 a right swipe aims at 240, and a left swipe at 210 moves the target back to 180 and
		/// turns around.
		/// </summary>
		private void startRotatingLeft()
		{
			switch(gameType_) 
			{
				case GameType.TYPE_SWIPE:
				{
					if(swiping_ == true)
					{
						if(moveRightSpeed_ > 0) // if moving right
						{
							endSwipeAngle_ -= SWIPE_ANGLE;
							moveRightSpeed_ = -MOVE_RIGHT_SPEED_MAX;
						}
					}
					else
					{
						swiping_ = true;
						startSwipeAngle_ = positionInRing_.x;
						endSwipeAngle_ = startSwipeAngle_ - SWIPE_ANGLE;
						moveRightSpeed_ = -MOVE_RIGHT_SPEED_MAX;
					}
				}
				break;

				case GameType.TYPE_MOVE_ALWAYS:
				{
				}
				break;

				case GameType.TYPE_MOVE_ALWAYS_CAMERA_STATIC:
				{
				}
				break;
			}
		}

		/// <summary>
		/// Mirror of startRotatingLeft: a new turn aims 60 degrees higher, and only a turn still
		/// heading left is reversed.
		/// </summary>
		private void startRotatingRight()
		{
			switch(gameType_) 
			{
				case GameType.TYPE_SWIPE:
				{
					if(swiping_ == true)
					{
						if(moveRightSpeed_ < 0) // if moving left
						{
							endSwipeAngle_ += SWIPE_ANGLE;
							moveRightSpeed_ = MOVE_RIGHT_SPEED_MAX;
						}
					}
					else
					{
						swiping_ = true;
						startSwipeAngle_ = positionInRing_.x;
						endSwipeAngle_ = startSwipeAngle_ + SWIPE_ANGLE;
						moveRightSpeed_ = MOVE_RIGHT_SPEED_MAX;
					}
				}
				break;

				case GameType.TYPE_MOVE_ALWAYS:
				{
				}
				break;

				case GameType.TYPE_MOVE_ALWAYS_CAMERA_STATIC:
				{
				}
				break;
			}
		}

		private bool swiping_;

		private float startSwipeAngle_;
		private float endSwipeAngle_;
		private const float SWIPE_ANGLE = 60.0F;

		/// <summary>
		/// Advances the ring angle for one step using the rules of gameType_.
		/// </summary>
		private void runMove(float _time)
		{
			switch(gameType_) 
			{
				case GameType.TYPE_SWIPE:
				{
					// Overshoot is clamped to the target. At 240 deg/s a 1/60 s step moves 4
					// degrees, yet the turn still ends exactly on the target.
					positionInRing_.x += moveRightSpeed_ * _time;

					if(moveRightSpeed_ < 0)
					{
						if(positionInRing_.x < endSwipeAngle_)
						{
							positionInRing_.x = endSwipeAngle_;
							swiping_ = false;
							moveRightSpeed_ = 0;
						}

						if(positionInRing_.x >= 360.0F)
						{
							positionInRing_.x -= 360.0F;
						}
						else if(positionInRing_.x < 0.0F)
						{
							// Crossing below 0 shifts both the angle and the target by 360 so they
							// stay comparable: x -5 with target -50 becomes x 355 with target 310.
							positionInRing_.x += 360.0F;
							endSwipeAngle_ += 360.0F;
						}
					}
					else if(moveRightSpeed_ > 0)
					{
						if(positionInRing_.x > endSwipeAngle_)
						{
							positionInRing_.x = endSwipeAngle_;
							swiping_ = false;
							moveRightSpeed_ = 0;
						}

						if(positionInRing_.x >= 360.0F)
						{
							// The same adjustment upward: x 362 with target 410 becomes x 2 with
							// target 50.
							positionInRing_.x -= 360.0F;
							endSwipeAngle_ -= 360.0F;
						}
						else if(positionInRing_.x < 0.0F)
						{
							positionInRing_.x += 360.0F;
						}
					}
				}
				break;

				case GameType.TYPE_MOVE_ALWAYS:
				{
					// Accelerates toward the cap in the direction of moveRight_, so a reversal
					// passes smoothly through zero speed before the angle wraps around the full
					// ring.
					if(moveRight_)
					{
						moveRightSpeed_ += MOVE_RIGHT_ACCELERATION_ALWAYS_MAX * _time;

						if(moveRightSpeed_ >= MOVE_RIGHT_SPEED_ALWAYS_MAX)
						{
							moveRightSpeed_ = MOVE_RIGHT_SPEED_ALWAYS_MAX;
						}
					}
					else
					{
						moveRightSpeed_ -= MOVE_RIGHT_ACCELERATION_ALWAYS_MAX * _time;

						if(moveRightSpeed_ <= -MOVE_RIGHT_SPEED_ALWAYS_MAX)
						{
							moveRightSpeed_ = -MOVE_RIGHT_SPEED_ALWAYS_MAX;
						}
					}

					positionInRing_.x += moveRightSpeed_ * _time;

					if(positionInRing_.x >= 360.0F)
					{
						positionInRing_.x -= 360.0F;
					}
					else if(positionInRing_.x < 0.0F)
					{
						positionInRing_.x += 360.0F;
					}
				}
				break;

				case GameType.TYPE_MOVE_ALWAYS_CAMERA_STATIC:
				{
					if(moveRight_)
					{
						moveRightSpeed_ += MOVE_RIGHT_ACCELERATION_ALWAYS_MAX * _time;

						if(moveRightSpeed_ >= MOVE_RIGHT_SPEED_ALWAYS_MAX)
						{
							moveRightSpeed_ = MOVE_RIGHT_SPEED_ALWAYS_MAX;
						}
					}
					else
					{
						moveRightSpeed_ -= MOVE_RIGHT_ACCELERATION_ALWAYS_MAX * _time;

						if(moveRightSpeed_ <= -MOVE_RIGHT_SPEED_ALWAYS_MAX)
						{
							moveRightSpeed_ = -MOVE_RIGHT_SPEED_ALWAYS_MAX;
						}
					}

					positionInRing_.x += moveRightSpeed_ * _time;

					// This mode confines the angle to 85..255. Hitting either limit clamps the
					// angle, points moveRight_ away from the limit, and keeps the speed's size
					// while turning its sign inward.
					if(positionInRing_.x <= 85.0F)
					{
						positionInRing_.x = 85.0F;
						moveRight_ = true;
						moveRightSpeed_ = Mathf.Abs(moveRightSpeed_);
					}
					else if(positionInRing_.x >= 255.0F)
					{
						positionInRing_.x = 255.0F;
						moveRight_ = false;
						moveRightSpeed_ = -Mathf.Abs(moveRightSpeed_);
					}

					if(positionInRing_.x >= 360.0F)
					{
						positionInRing_.x -= 360.0F;
					}
					else if(positionInRing_.x < 0.0F)
					{
						positionInRing_.x += 360.0F;
					}
				}
				break;

				// Cruise speed is 160 and impulse speed is 480. A touch pushes the cube toward 180
				// at 480 from whichever side it is on, and the speed stays at 480 until the angle
				// crosses 175; the 85/255 limits bounce it as in the static-camera mode. For
				// example, at 120 moving left, a touch sets +480.
				case GameType.TYPE_STOP_MOVE:
				{
					float pointSpeed = MOVE_RIGHT_SPEED_ALWAYS_MAX;
					float currentSpeed = pointSpeed;
					float impulseSpeed = MOVE_RIGHT_SPEED_ALWAYS_MAX * 3.0F;

					if(startMoving_)
					{
						startMoving_ = false;

						if(positionInRing_.x < 180)
						{
							moveRight_ = true;
							currentSpeed = impulseSpeed;
							moveRightSpeed_ = Mathf.Abs(currentSpeed);
						}
						else
						{
							moveRight_ = false;
							currentSpeed = impulseSpeed;
							moveRightSpeed_ = -Mathf.Abs(currentSpeed);
						}
					}
					else
					{
						if(Mathf.Abs(moveRightSpeed_) > pointSpeed)
						{
							currentSpeed = impulseSpeed;

							if(moveRightSpeed_ < 0)
							{
								moveRightSpeed_ = -currentSpeed;
							}
							else
							{
								moveRightSpeed_ = currentSpeed;
							}
						}
					}

					if(moveRight_)
					{
						moveRightSpeed_ += MOVE_RIGHT_ACCELERATION_ALWAYS_MAX * _time;

						if(moveRightSpeed_ >= currentSpeed)
						{
							moveRightSpeed_ = currentSpeed;
						}
					}
					else
					{
						moveRightSpeed_ -= MOVE_RIGHT_ACCELERATION_ALWAYS_MAX * _time;

						if(moveRightSpeed_ <= -currentSpeed)
						{
							moveRightSpeed_ = -currentSpeed;
						}
					}

					float prePosition = positionInRing_.x;
					positionInRing_.x += moveRightSpeed_ * _time;

					// Crossing 175 upward sets +160 and crossing downward sets -160. This ends an
					// impulse, because the next step no longer sees a speed above 160.
					if(prePosition < 175.0F && positionInRing_.x >= 175.0F)
					{
						moveRightSpeed_ = pointSpeed;
					}
					else if(prePosition > 175.0F && positionInRing_.x <= 175.0F)
					{
						moveRightSpeed_ = -pointSpeed;
					}

					if(positionInRing_.x <= 85.0F)
					{
						positionInRing_.x = 85.0F;
						moveRight_ = true;
						moveRightSpeed_ = Mathf.Abs(moveRightSpeed_);
					}
					else if(positionInRing_.x >= 255.0F)
					{
						positionInRing_.x = 255.0F;
						moveRight_ = false;
						moveRightSpeed_ = -Mathf.Abs(moveRightSpeed_);
					}

					if(positionInRing_.x >= 360.0F)
					{
						positionInRing_.x -= 360.0F;
					}
					else if(positionInRing_.x < 0.0F)
					{
						positionInRing_.x += 360.0F;
					}
				}
				break;

				case GameType.TYPE_STOP_MOVE_GRAVITY:
				{
					// A touch during a normal swing switches to the fast return: the velocity
					// becomes ±3.875 toward the start angle and the phase becomes the matching
					// *_FAST. Touches during a fast return are ignored.
					if(startMoving_)
					{
						startMoving_ = false;

						switch(cubeState_) 
						{
							case CubeState.JUMP_RIGHT: 
							{
								pendulumConstant_ = pendulumConstantFast_;
								pendulumYN1_ = -pendulumStartFastY_;
								StartCubeState(CubeState.FALL_RIGHT_FAST);
							}
							break;

							case CubeState.FALL_RIGHT: 
							{
								pendulumConstant_ = pendulumConstantFast_;
								pendulumYN1_ = -pendulumStartFastY_;
								StartCubeState(CubeState.FALL_RIGHT_FAST);
							}
							break;

							case CubeState.FALL_RIGHT_FAST: 
							{
							}
							break;

							case CubeState.JUMP_LEFT: 
							{
								pendulumConstant_ = pendulumConstantFast_;
								pendulumYN1_ = pendulumStartFastY_;
								StartCubeState(CubeState.FALL_LEFT_FAST);
							}
							break;

							case CubeState.FALL_LEFT: 
							{
								pendulumConstant_ = pendulumConstantFast_;
								pendulumYN1_ = pendulumStartFastY_;
								StartCubeState(CubeState.FALL_LEFT_FAST);
							}
							break;

							case CubeState.FALL_LEFT_FAST: 
							{
							}
							break;
						}
					}

					
					// Explicit Euler step. The old pair is saved first so both new values come
					// from the same previous step. From x 0, y 1.55 with a step of 1/60, x becomes
					// about 0.026 while y stays 1.55, because sin(0) is 0.
					pendulumXN_ = pendulumXN1_;
					pendulumYN_ = pendulumYN1_;

					pendulumXN1_ = pendulumXN_ + _time * pendulumYN_;
					pendulumYN1_ = pendulumYN_ + _time * pendulumConstant_ * Mathf.Sin(pendulumXN_);

					switch(cubeState_) 
					{
						case CubeState.JUMP_RIGHT: 
						{
							if(pendulumXN1_ < pendulumXN_) // backwards
							{
								StartCubeState(CubeState.FALL_RIGHT);
							}
						}
						break;

						case CubeState.FALL_RIGHT: 
						{
							// Reaching the start angle relaunches the swing the other way at
							// exactly 1.55 with the standard constant, so energy gained or lost by
							// the integration never carries into the next swing.
							if(pendulumXN1_ <= pendulumStartX_) // forwards
							{
								pendulumXN1_ = pendulumStartX_;
								pendulumYN1_ = -pendulumStartY_;
								pendulumConstant_ = pendulumConstantStandard_;
								StartCubeState(CubeState.JUMP_LEFT);
							}
						}
						break;

						case CubeState.FALL_RIGHT_FAST: 
						{
							if(pendulumXN1_ <= pendulumStartX_) // forwards
							{
								pendulumXN1_ = pendulumStartX_;
								pendulumYN1_ = -pendulumStartY_;
								pendulumConstant_ = pendulumConstantStandard_;
								StartCubeState(CubeState.JUMP_LEFT);
							}
						}
						break;

						case CubeState.JUMP_LEFT: 
						{
							if(pendulumXN1_ > pendulumXN_) // backwards
							{
								StartCubeState(CubeState.FALL_LEFT);
							}
						}
						break;

						case CubeState.FALL_LEFT: 
						{
							if(pendulumXN1_ >= pendulumStartX_) // forwards
							{
								pendulumXN1_ = pendulumStartX_;
								pendulumYN1_ = pendulumStartY_;
								pendulumConstant_ = pendulumConstantStandard_;
								StartCubeState(CubeState.JUMP_RIGHT);
							}
						}
						break;

						case CubeState.FALL_LEFT_FAST: 
						{
							if(pendulumXN1_ >= pendulumStartX_) // forwards
							{
								pendulumXN1_ = pendulumStartX_;
								pendulumYN1_ = pendulumStartY_;
								pendulumConstant_ = pendulumConstantStandard_;
								StartCubeState(CubeState.JUMP_RIGHT);
							}
						}
						break;
					}

					// 360/π maps one radian of swing to about 114.6 ring degrees around a center
					// of 170.
					positionInRing_.x = 170.0F + pendulumXN1_ * 360.0F / Mathf.PI;
				}
				break;
			}
		}

		/// <summary>
		/// Only stores the phase; nothing else in this class reacts to the change.
		/// </summary>
		private void StartCubeState(CubeState _cubeState)
		{
			cubeState_ = _cubeState;
		}

		private ParticleSystem.Particle[] particles_;

		/// <summary>
		/// Reallocates the buffer only when it is missing or smaller than the system's
		/// maxParticles, so restarts reuse it.
		/// </summary>
		private void InitParticles()
		{
			if(particles_ == null || particles_.Length < particleSystem_.maxParticles)
			{
				particles_ = new ParticleSystem.Particle[particleSystem_.maxParticles];
			}
		}
		
		/// <summary>
		/// Sets every live particle's x velocity to particleSystemRotationAngleMax_ ×
		/// (-pendulumYN1_) / 160; with a max of 30 and pendulumYN1_ at 1.55, that is about -0.29.
		/// Outside the gravity mode the pendulum is not stepped, so the value keeps what
		/// RestartGame set.
		/// </summary>
		private void UpdateParticles(float _time)
		{
			float currentParticleSpeed = -pendulumYN1_;

			float rotationAngle = particleSystemRotationAngleMax_ 
				* currentParticleSpeed / MOVE_RIGHT_SPEED_ALWAYS_MAX;

			Vector3 particleVelocity;

			// GetParticles copies at most the buffer length and returns the count, and
			// SetParticles writes back that same count.
			int particleCount = particleSystem_.GetParticles(particles_);

			for(int i = 0; i < particleCount; ++i) 
			{ 
				particleVelocity = particles_[i].velocity;


				particleVelocity.x = rotationAngle; 

				particles_[i].velocity = particleVelocity;
			}

			particleSystem_.SetParticles(particles_, particleCount);;
		}
	}
}
