/*
 * Keeps a cursor position normalised to 0..1 on both axes and moves it by mouse drags relayed from
 * a SmartController added to the same GameObject. The controller is created lazily on first
 * access, with two keys bound per logical button. This component subscribes its handlers in
 * OnEnable and removes them in OnDisable. Space-button events are passed on as pressed, released
 * and holding callbacks. Every position change, including the centring at start, goes to the
 * set-position listeners.
 */
namespace BrataDor.Controls {
	using SolvaVo.Collections;

	using System;
	using UnityEngine;

	public class SmartCursor : Singleton< SmartCursor > {
		/// <summary>
		/// Cursor position as a fraction of screen width and height, kept within 0..1 on each axis.
		/// </summary>
		private Vector2 position;
		SmartController smartController_;
		private System.Action< Vector2 > eventsSetPosition_;
		private System.Action eventsPressed_;
		private System.Action eventsReleased_;
		private System.Action eventsHolding_;

		/// <summary>
		/// Unity runs Awake before OnEnable, so the controller exists and the cursor is centred
		/// before the handlers are subscribed.
		/// </summary>
		private void Awake() {
			Initialize();
		}
		/// <summary>
		/// Adds and configures the controller on first access; later reads return the same
		/// component.
		/// </summary>
		SmartController smartController {
			get {
				if( smartController_ == null ) {
					gameObject.AddComponent<SmartController>();
					smartController_ = gameObject.GetComponent<SmartController>();
					smartController_.AddButtonEscape( KeyCode.Escape );
					smartController_.AddButtonEscape( KeyCode.JoystickButton0 );
					smartController_.AddButtonEnter( KeyCode.Return );
					smartController_.AddButtonEnter( KeyCode.JoystickButton15 );
					smartController_.AddButtonSpace( KeyCode.Space );
					smartController_.AddButtonSpace( KeyCode.JoystickButton14 );
				}
				return smartController_;
			}
		}
		/// <summary>
		/// Only forces the controller to be created during Awake.
		/// </summary>
		private void InitializeController() {
			SmartController sc = smartController;
			if( sc == null ) {
				QuaneRen.Log( "SmartCursor InitializeController error" );
				return;
			}
		}
		private void Initialize() {
			InitializeController();

			Reset();
		}
		private void OnEnable() {
			SmartController sc = smartController;
			if( sc == null ) {
				QuaneRen.Log( "SmartCursor OnEnable error" );
				return;
			}
			sc.AddButtonEscapeListener( EventButtonEscapePressed, null, null );
			sc.AddButtonEnterListener( EventButtonEnterPressed, null, null );
			sc.AddButtonSpaceListener( EventButtonSpacePressed, EventButtonSpaceReleased, EventButtonSpaceHolding );
			sc.AddSwipeListener( EventSwipe );
			sc.AddMoveListener( EventMove );
			sc.AddStartMoveListener( EventStartMove );
			sc.AddEndMoveListener( EventEndMove );
		}
		private void OnDisable() {
			SmartController sc = smartController;
			if( sc == null ) {
				QuaneRen.Log( "SmartCursor OnDisable error" );
				return;
			}
			sc.RemoveButtonEscapeListener( EventButtonEscapePressed, null, null );
			sc.RemoveButtonEnterListener( EventButtonEnterPressed, null, null );
			sc.RemoveButtonSpaceListener( EventButtonSpacePressed, EventButtonSpaceReleased, EventButtonSpaceHolding );
			sc.RemoveSwipeListener( EventSwipe );
			sc.RemoveMoveListener( EventMove );
			sc.RemoveStartMoveListener( EventStartMove );
			sc.RemoveEndMoveListener( EventEndMove );
		}
		/// <summary>
		/// Recentres through the singleton Instance, and set-position listeners receive (0.5, 0.5).
		/// </summary>
		public static void Reset() {
			Instance._Reset();
		}
		private void _Reset() {
			position = new Vector2( 0.5f, 0.5f );
			EventSetPosition( position );
		}
		private void EventButtonEscapePressed(){
		}
		private void EventButtonEnterPressed(){
		}
		private void EventButtonSpacePressed(){
			EventPressed();
		}
		private void EventButtonSpaceReleased(){
			EventReleased();
		}
		private void EventButtonSpaceHolding(){
			EventHolding();
		}
		private void EventSwipe( Vector2 _swipeSpeed ) {
		}
		/// <summary>
		/// The incoming delta uses screen height as the unit on both axes, so multiplying x by
		/// height over width turns it into a fraction of screen width. Example: on 1920 by 1080, a
		/// 192 pixel drag to the right gives 192/1080 ≈ 0.178, times 0.5625 = 0.1, so the cursor
		/// moves a tenth of the width. The cursor follows the drag relatively rather than jumping
		/// to the mouse.
		/// </summary>
		private void EventMove( Vector2 _swipeMove ) {
			Vector2 move = _swipeMove;
			move.x *= smartController.screenProportionDiv;
			position += move;
			// Each axis is clamped separately. Listeners are notified even when the clamp cancels
			// the move.
			if( position.x < 0f ) {
				position.x = 0f;
			} else if( position.x > 1f ) {
				position.x = 1f;
			}
			if( position.y < 0f ) {
				position.y = 0f;
			} else if( position.y > 1f ) {
				position.y = 1f;
			}
			EventSetPosition( position );
		}
		private void EventStartMove( Vector2 _startMove ) {
		}
		private void EventEndMove( Vector2 _endMove ) {
		}
		private void EventSetPosition( Vector2 _setPosition ) {
			if( eventsSetPosition_ != null ) {
				eventsSetPosition_( _setPosition );
			}
		}
		/// <summary>
		/// Removing first keeps a handler from being subscribed twice. The pressed, released and
		/// holding listeners below follow the same rule.
		/// </summary>
		public void AddSetPositionListener( System.Action<Vector2> _setPosition ) {
			RemoveSetPositionListener( _setPosition );
			eventsSetPosition_ += _setPosition;
		}
		public void RemoveSetPositionListener( System.Action<Vector2> _setPosition ) {
			eventsSetPosition_ -= _setPosition;
		}
		private void EventPressed() {
			if( eventsPressed_ != null ) {
				eventsPressed_();
			}
		}
		public void AddPressedListener( System.Action _eventPressed ) {
			RemovePressedListener( _eventPressed );
			eventsPressed_ += _eventPressed;
		}
		public void RemovePressedListener( System.Action _eventPressed ) {
			eventsPressed_ -= _eventPressed;
		}
		private void EventReleased() {
			if( eventsReleased_ != null ) {
				eventsReleased_();
			}
		}
		public void AddReleasedListener( System.Action _eventReleased ) {
			RemoveReleasedListener( _eventReleased );
			eventsReleased_ += _eventReleased;
		}
		public void RemoveReleasedListener( System.Action _eventReleased ) {
			eventsReleased_ -= _eventReleased;
		}
		private void EventHolding() {
			if( eventsHolding_ != null ) {
				eventsHolding_();
			}
		}
		public void AddHoldingListener( System.Action _eventHolding ) {
			RemoveHoldingListener( _eventHolding );
			eventsHolding_ += _eventHolding;
		}
		public void RemoveHoldingListener( System.Action _eventHolding ) {
			eventsHolding_ -= _eventHolding;
		}
	}
}
