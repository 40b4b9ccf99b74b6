/*
 * Each frame, polls the keyboard and mouse button 0 and turns them into callbacks that other
 * components subscribe to. Keys are grouped into three logical buttons, escape, enter and space,
 * each with its own list of key codes and its own pressed, released and holding callbacks. A mouse
 * press starts a move, each held frame reports the position change and records a speed sample, and
 * release reports the averaged speed as a swipe and then the end position. Drags are tracked in
 * screen units scaled by height. Update runs everything in a fixed order, refreshing the screen
 * size first so conversions use the current resolution.
 */
namespace BrataDor.Controls {
	using System;
	using UnityEngine;

	public class SmartController : MonoBehaviour {
		/// <summary>
		/// Number of recent per-frame speed samples averaged into a swipe.
		/// </summary>
		private const int SWIPE_SPEED_NUMBER_MAX = 5;
		/// <summary>
		/// Key codes bound to each logical button. They start empty, so a button fires nothing
		/// until keys are added.
		/// </summary>
		private KeyCode[] buttonEscapeKeyCode = new KeyCode[0];
		private KeyCode[] buttonEnterKeyCode = new KeyCode[0];
		private KeyCode[] buttonSpaceKeyCode = new KeyCode[0];
		private System.Action eventButtonEscapePressed_;
		private System.Action eventButtonEscapeReleased_;
		private System.Action eventButtonEscapeHolding_;
		private System.Action eventButtonEnterPressed_;
		private System.Action eventButtonEnterReleased_;
		private System.Action eventButtonEnterHolding_;
		private System.Action eventButtonSpacePressed_;
		private System.Action eventButtonSpaceReleased_;
		private System.Action eventButtonSpaceHolding_;
		/// <summary>
		/// Drag positions in the units produced by GetViewportPosition. previousTouchPosition_ is
		/// the position at the last reported move, and lastTouchPosition_ is the newest.
		/// </summary>
		private Vector3 previousTouchPosition_;
		private Vector3 lastTouchPosition_;
		/// <summary>
		/// swipeStarted_ is true while the mouse button is held after a press. swipeEnded_ makes
		/// the swipe callback fire once per drag.
		/// </summary>
		private bool swipeStarted_;
		private bool swipeEnded_;
		private int swipeTouchId_;
		/// <summary>
		/// Count of valid entries in swipeSpeed_, capped at SWIPE_SPEED_NUMBER_MAX. Index 0 holds
		/// the newest sample.
		/// </summary>
		private int swipeSpeedNumber_;
		private Vector3[] swipeSpeed_ = new Vector3[SWIPE_SPEED_NUMBER_MAX];
		private Vector3 swipeSpeedAverage_;
		/// <summary>
		/// Width over height and its inverse, rewritten every Update. SmartCursor reads
		/// screenProportionDiv, and values assigned from outside last only until the next frame.
		/// </summary>
		public float screenProportion;
		public float screenProportionDiv;
		private float screenWidth;
		private float screenHeight;
		private System.Action< Vector2 > eventsSwipe_;
		private System.Action< Vector2 > eventsMove_;
		private System.Action< Vector2 > eventsStartMove_;
		private System.Action< Vector2 > eventsEndMove_;

		private void EventButtonEscapePressed(){
			if( eventButtonEscapePressed_ != null ) {
				eventButtonEscapePressed_();
			}
		}
		private void EventButtonEscapeReleased(){
			if( eventButtonEscapeReleased_ != null ) {
				eventButtonEscapeReleased_();
			}
		}
		private void EventButtonEscapeHolding(){
			if( eventButtonEscapeHolding_ != null ) {
				eventButtonEscapeHolding_();
			}
		}
		/// <summary>
		/// Removing the same delegates first means a handler registered twice is still subscribed
		/// once, not invoked twice. Null arguments are skipped, so any subset of the three
		/// callbacks can be registered.
		/// </summary>
		public void AddButtonEscapeListener( System.Action _eventButtonEscapePressed = null, System.Action _eventButtonEscapeReleased = null, System.Action _eventButtonEscapeHolding = null ) {
			RemoveButtonEscapeListener( _eventButtonEscapePressed, _eventButtonEscapeReleased, _eventButtonEscapeHolding );
			if( _eventButtonEscapePressed != null ) {
				eventButtonEscapePressed_ += _eventButtonEscapePressed;
			}
			if( _eventButtonEscapeReleased != null ) {
				eventButtonEscapeReleased_ += _eventButtonEscapeReleased;
			}
			if( _eventButtonEscapeHolding != null ) {
				eventButtonEscapeHolding_ += _eventButtonEscapeHolding;
			}
		}
		/// <summary>
		/// Delegates are matched by target and method, so a handler passed again as the same method
		/// group is found and removed. Handlers that are not subscribed are ignored.
		/// </summary>
		public void RemoveButtonEscapeListener( System.Action _eventButtonEscapePressed = null, System.Action _eventButtonEscapeReleased = null, System.Action _eventButtonEscapeHolding = null ) {
			if( _eventButtonEscapePressed != null ) {
				eventButtonEscapePressed_ -= _eventButtonEscapePressed;
			}
			if( _eventButtonEscapeReleased != null ) {
				eventButtonEscapeReleased_ -= _eventButtonEscapeReleased;
			}
			if( _eventButtonEscapeHolding != null ) {
				eventButtonEscapeHolding_ -= _eventButtonEscapeHolding;
			}
		}
		/// <summary>
		/// Grows the array by one and appends the key. Duplicates are kept, and a key listed twice
		/// fires its callbacks twice per frame.
		/// </summary>
		public void AddButtonEscape( KeyCode keyCode ) {
			KeyCode[] tempKeyCode = new KeyCode[buttonEscapeKeyCode.Length + 1];
			for( int a = 0; a < buttonEscapeKeyCode.Length; a++ ) {
				tempKeyCode[a] = buttonEscapeKeyCode[a];
			}
			tempKeyCode[ buttonEscapeKeyCode.Length ] = keyCode;
			buttonEscapeKeyCode = tempKeyCode;
		}
		/// <summary>
		/// Every bound key is checked on its own, so two keys held together each raise holding in
		/// the same frame. Within a frame a key's order is pressed, released, holding. Unity
		/// reports GetKey as true on the press frame too, so holding also fires on the frame a key
		/// goes down.
		/// </summary>
		private void ProcessButtonEscape() {
			for( int a = buttonEscapeKeyCode.Length - 1; a >= 0; a-- ) {
				if( Input.GetKeyDown( buttonEscapeKeyCode[a] ) ) {
					EventButtonEscapePressed();
				}
				if( Input.GetKeyUp( buttonEscapeKeyCode[a] ) ) {
					EventButtonEscapeReleased();
				}
				if( Input.GetKey( buttonEscapeKeyCode[a] ) ) {
					EventButtonEscapeHolding();
				}
			}
		}
		private void EventButtonEnterPressed(){
			if( eventButtonEnterPressed_ != null ) {
				eventButtonEnterPressed_();
			}
		}
		private void EventButtonEnterReleased(){
			if( eventButtonEnterReleased_ != null ) {
				eventButtonEnterReleased_();
			}
		}
		private void EventButtonEnterHolding(){
			if( eventButtonEnterHolding_ != null ) {
				eventButtonEnterHolding_();
			}
		}
		/// <summary>
		/// Same subscribe-once and null-skipping rules as the escape listeners.
		/// </summary>
		public void AddButtonEnterListener( System.Action _eventButtonEnterPressed = null, System.Action _eventButtonEnterReleased = null, System.Action _eventButtonEnterHolding = null ) {
			RemoveButtonEnterListener( _eventButtonEnterPressed, _eventButtonEnterReleased, _eventButtonEnterHolding );
			if( _eventButtonEnterPressed != null ) {
				eventButtonEnterPressed_ += _eventButtonEnterPressed;
			}
			if( _eventButtonEnterReleased != null ) {
				eventButtonEnterReleased_ += _eventButtonEnterReleased;
			}
			if( _eventButtonEnterHolding != null ) {
				eventButtonEnterHolding_ += _eventButtonEnterHolding;
			}
		}
		public void RemoveButtonEnterListener( System.Action _eventButtonEnterPressed = null, System.Action _eventButtonEnterReleased = null, System.Action _eventButtonEnterHolding = null ) {
			if( _eventButtonEnterPressed != null ) {
				eventButtonEnterPressed_ -= _eventButtonEnterPressed;
			}
			if( _eventButtonEnterReleased != null ) {
				eventButtonEnterReleased_ -= _eventButtonEnterReleased;
			}
			if( _eventButtonEnterHolding != null ) {
				eventButtonEnterHolding_ -= _eventButtonEnterHolding;
			}
		}
		/// <summary>
		/// Same append rules as AddButtonEscape, duplicates included.
		/// </summary>
		public void AddButtonEnter( KeyCode keyCode ) {
			KeyCode[] tempKeyCode = new KeyCode[buttonEnterKeyCode.Length + 1];
			for( int a = 0; a < buttonEnterKeyCode.Length; a++ ) {
				tempKeyCode[a] = buttonEnterKeyCode[a];
			}
			tempKeyCode[ buttonEnterKeyCode.Length ] = keyCode;
			buttonEnterKeyCode = tempKeyCode;
		}
		/// <summary>
		/// Same per-key polling and callback order as ProcessButtonEscape.
		/// </summary>
		private void ProcessButtonEnter() {
			for( int a = buttonEnterKeyCode.Length - 1; a >= 0; a-- ) {
				if( Input.GetKeyDown( buttonEnterKeyCode[a] ) ) {
					EventButtonEnterPressed();
				}
				if( Input.GetKeyUp( buttonEnterKeyCode[a] ) ) {
					EventButtonEnterReleased();
				}
				if( Input.GetKey( buttonEnterKeyCode[a] ) ) {
					EventButtonEnterHolding();
				}
			}
		}
		private void EventButtonSpacePressed(){
			if( eventButtonSpacePressed_ != null ) {
				eventButtonSpacePressed_();
			}
		}
		private void EventButtonSpaceReleased(){
			if( eventButtonSpaceReleased_ != null ) {
				eventButtonSpaceReleased_();
			}
		}
		private void EventButtonSpaceHolding(){
			if( eventButtonSpaceHolding_ != null ) {
				eventButtonSpaceHolding_();
			}
		}
		/// <summary>
		/// Same subscribe-once and null-skipping rules as the escape listeners.
		/// </summary>
		public void AddButtonSpaceListener( System.Action _eventButtonSpacePressed = null, System.Action _eventButtonSpaceReleased = null, System.Action _eventButtonSpaceHolding = null ) {
			RemoveButtonSpaceListener( _eventButtonSpacePressed, _eventButtonSpaceReleased, _eventButtonSpaceHolding );
			if( _eventButtonSpacePressed != null ) {
				eventButtonSpacePressed_ += _eventButtonSpacePressed;
			}
			if( _eventButtonSpaceReleased != null ) {
				eventButtonSpaceReleased_ += _eventButtonSpaceReleased;
			}
			if( _eventButtonSpaceHolding != null ) {
				eventButtonSpaceHolding_ += _eventButtonSpaceHolding;
			}
		}
		public void RemoveButtonSpaceListener( System.Action _eventButtonSpacePressed = null, System.Action _eventButtonSpaceReleased = null, System.Action _eventButtonSpaceHolding = null ) {
			if( _eventButtonSpacePressed != null ) {
				eventButtonSpacePressed_ -= _eventButtonSpacePressed;
			}
			if( _eventButtonSpaceReleased != null ) {
				eventButtonSpaceReleased_ -= _eventButtonSpaceReleased;
			}
			if( _eventButtonSpaceHolding != null ) {
				eventButtonSpaceHolding_ -= _eventButtonSpaceHolding;
			}
		}
		/// <summary>
		/// Same append rules as AddButtonEscape, duplicates included.
		/// </summary>
		public void AddButtonSpace( KeyCode keyCode ) {
			KeyCode[] tempKeyCode = new KeyCode[buttonSpaceKeyCode.Length + 1];
			for( int a = 0; a < buttonSpaceKeyCode.Length; a++ ) {
				tempKeyCode[a] = buttonSpaceKeyCode[a];
			}
			tempKeyCode[ buttonSpaceKeyCode.Length ] = keyCode;
			buttonSpaceKeyCode = tempKeyCode;
		}
		/// <summary>
		/// Same per-key polling and callback order as ProcessButtonEscape.
		/// </summary>
		private void ProcessButtonSpace() {
			for( int a = buttonSpaceKeyCode.Length - 1; a >= 0; a-- ) {
				if( Input.GetKeyDown( buttonSpaceKeyCode[a] ) ) {
					EventButtonSpacePressed();
				}
				if( Input.GetKeyUp( buttonSpaceKeyCode[a] ) ) {
					EventButtonSpaceReleased();
				}
				if( Input.GetKey( buttonSpaceKeyCode[a] ) ) {
					EventButtonSpaceHolding();
				}
			}
		}
		private void EventSwipe( Vector2 _swipeSpeed ) {
			if( eventsSwipe_ != null ) {
				eventsSwipe_( _swipeSpeed );
			}
		}
		/// <summary>
		/// Removing first keeps a handler from being subscribed twice. The move, start-move and
		/// end-move listeners below follow the same rule.
		/// </summary>
		public void AddSwipeListener( System.Action<Vector2> _eventSwipe ) {
			RemoveSwipeListener( _eventSwipe );
			eventsSwipe_ += _eventSwipe;
		}
		public void RemoveSwipeListener( System.Action<Vector2> _eventSwipe ) {
			eventsSwipe_ -= _eventSwipe;
		}
		private void EventMove( Vector2 _swipeMove ) {
			if( eventsMove_ != null ) {
				eventsMove_( _swipeMove );
			}
		}
		public void AddMoveListener( System.Action<Vector2> _eventMove ) {
			RemoveMoveListener( _eventMove );
			eventsMove_ += _eventMove;
		}
		public void RemoveMoveListener( System.Action<Vector2> _eventMove ) {
			eventsMove_ -= _eventMove;
		}
		private void EventStartMove( Vector2 _startMove ) {
			if( eventsStartMove_ != null ) {
				eventsStartMove_( _startMove );
			}
		}
		public void AddStartMoveListener( System.Action<Vector2> _eventStartMove ) {
			RemoveStartMoveListener( _eventStartMove );
			eventsStartMove_ += _eventStartMove;
		}
		public void RemoveStartMoveListener( System.Action<Vector2> _eventStartMove ) {
			eventsStartMove_ -= _eventStartMove;
		}
		private void EventEndMove( Vector2 _endMove ) {
			if( eventsEndMove_ != null ) {
				eventsEndMove_( _endMove );
			}
		}
		public void AddEndMoveListener( System.Action<Vector2> _eventEndMove ) {
			RemoveEndMoveListener( _eventEndMove );
			eventsEndMove_ += _eventEndMove;
		}
		public void RemoveEndMoveListener( System.Action<Vector2> _eventEndMove ) {
			eventsEndMove_ -= _eventEndMove;
		}
		/// <summary>
		/// Example: a 1920 by 1080 screen gives screenProportion 1.777... and screenProportionDiv
		/// 0.5625.
		/// </summary>
		private void RefreshScreen() {
			screenWidth = Screen.width;
			screenHeight = Screen.height;
			screenProportion = screenWidth / screenHeight;
			screenProportionDiv = 1f / screenProportion;
		}
		/// <summary>
		/// Both axes are divided by height, so y spans 0 to 1 but x spans 0 to screenProportion. On
		/// 1920 by 1080, pixel (1920, 540) becomes (1.777..., 0.5). A pixel delta therefore has the
		/// same scale on both axes.
		/// </summary>
		private Vector2 GetViewportPosition( Vector2 _pixelPosition ) {
			Vector2 pos = _pixelPosition;
			pos.x /= screenHeight;
			pos.y /= screenHeight;
			return pos;
		}
		/// <summary>
		/// Runs as a two-state machine keyed on swipeStarted_. The press frame only starts a drag;
		/// move reports and speed samples begin on the next frame.
		/// </summary>
		private void ProcessMouse( float _time ) {
			Vector2 mousePosition = GetViewportPosition( Input.mousePosition );
			if( !swipeStarted_ ) {
				if( Input.GetMouseButtonDown(0) ) {
					// Seeding both positions with the press point makes the first move delta
					// relative to it. Clearing the history keeps the previous drag's samples out
					// of this swipe.
					previousTouchPosition_ = mousePosition;
					lastTouchPosition_ = mousePosition;

					swipeStarted_ = true;
					swipeEnded_ = false;

					swipeSpeedNumber_ = 0;
					for( int a = 0; a < SWIPE_SPEED_NUMBER_MAX; a++ ) {
						swipeSpeed_[a] = Vector3.zero;
					}
					EventStartMove( lastTouchPosition_ );
				}
			} else {
				if( Input.GetMouseButton(0) ) {
					lastTouchPosition_ = mousePosition;
					if( Time.deltaTime > 0f ) {
						// Shifts the history down one slot and drops the oldest, so index 0 can
						// hold the newest sample. Samples are taken only on frames where
						// Time.deltaTime is positive, and each is this frame's position change
						// divided by _time.
						for( int a = SWIPE_SPEED_NUMBER_MAX - 1; a >= 1; a-- ) {
							swipeSpeed_[a] = swipeSpeed_[a-1];
						}
						swipeSpeed_[0] = ( lastTouchPosition_ - previousTouchPosition_ ) / _time;

						swipeSpeedNumber_++;
						if( swipeSpeedNumber_ > SWIPE_SPEED_NUMBER_MAX ) {
							swipeSpeedNumber_ = SWIPE_SPEED_NUMBER_MAX;
						}

						// Averages only the filled entries. Example: samples (1, 0) then (3, 0)
						// give (2, 0). After more than five held frames, only the newest five
						// count.
						swipeSpeedAverage_ = Vector3.zero;
						for( int a = 0; a < swipeSpeedNumber_; a++ ) {
							swipeSpeedAverage_ += swipeSpeed_[a];
						}
						swipeSpeedAverage_ /= swipeSpeedNumber_;
					}
					// Move is reported on every held frame, even when the delta is zero.
					EventMove( lastTouchPosition_ - previousTouchPosition_ );

					previousTouchPosition_ = lastTouchPosition_;
				} else {
					// This branch runs on the first frame the button is no longer held. The end
					// position is the last held-frame position, not a fresh read.
					swipeStarted_ = false;
					if( !swipeEnded_ ) {
						swipeEnded_ = true;
						EventSwipe( swipeSpeedAverage_ );
					}
					EventEndMove( lastTouchPosition_ );
				}
			}
		}
		private void ProcessTouch( float _time ) {
		}
		private void Update() {
			// The smoothed frame time is passed on as the divisor for swipe speeds.
			float dt = Time.smoothDeltaTime;
			// The screen size is refreshed before mouse conversion, so a resolution change applies
			// within the same frame.
			RefreshScreen();

			ProcessButtonEscape();
			ProcessButtonEnter();
			ProcessButtonSpace();

			ProcessMouse( dt );
			ProcessTouch( dt );
		}
	}
}
