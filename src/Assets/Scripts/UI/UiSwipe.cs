/*
 * Turns left-button pointer input on a RectTransform into swipe, move, start-move, end-move and
 * tap callbacks, with positions in the rect's local space. Drag callbacks store the latest point.
 * LateUpdate turns each frame's movement into a velocity sample in a short history, and after
 * release it reports a swipe if the average speed is high enough, then an end-move. Presses that
 * end without a drag report a tap with its duration. A static event lets any code reset the swipe
 * and tap state of every enabled instance at once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;
using CubeTube;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class UiPageSwipeController : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler, UnityEngine.UI.ICanvasElement,
										 IPointerDownHandler, IPointerUpHandler
	{
		public UiPageSwipeController()
		{}

		/// <summary>
		/// Length of the per-frame velocity history that is averaged for a swipe.
		/// </summary>
		private const int SWIPE_SPEED_NUMBER_MAX = 5;
		/// <summary>
		/// Minimum average speed for a release to count as a swipe, in local rect units per unit of
		/// the frame time used in LateUpdate.
		/// </summary>
		public float swipeSpeedMin_ = 100.0f;
        private Vector2 previousTouchPosition_;
		private Vector2 lastTouchPosition_;
		private Vector2[] swipeSpeed_ = new Vector2[SWIPE_SPEED_NUMBER_MAX];
        private bool swipeStarted_ = false;
		private int swipeTouchId_ = 0;
		private bool tapStarted_ = false;
        private Vector2 startTapPosition_;
        private Vector2 endTapPosition_;
        private float startTapTime_;
		private int swipeSpeedNumber_ = 0;
		private Vector2 swipeSpeedAverage_;
		/// <summary>
		/// Shared by all instances, so ActivateController reaches every enabled controller.
		/// </summary>
		private static Action<bool> eventActivateController_;
		private RectTransform m_ViewRect;
		private bool m_Dragging;

		protected override void OnEnable()
		{
			base.OnEnable();
			swipeStarted_ = false;
			tapStarted_ = false;

			// Removing the handler before adding it keeps at most one subscription per instance.
			eventActivateController_ -= EventActivateController;
			eventActivateController_ += EventActivateController;
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			eventActivateController_ -= EventActivateController;
		}

		/// <summary>
		/// Whatever the argument, each enabled controller clears its flags, so a drag in progress
		/// ends without swipe or end-move events and a pending press gives no tap.
		/// </summary>
		public static void ActivateController(bool _activate)
		{
			if (eventActivateController_ != null)
				eventActivateController_(_activate);
		}

		private void EventActivateController(bool _activate)
		{
			swipeStarted_ = false;
			tapStarted_ = false;
		}

		/// <summary>
		/// Runs after the frame's drag callbacks, so the difference between lastTouchPosition_ and
		/// previousTouchPosition_ is this frame's movement.
		/// </summary>
		private void LateUpdate()
		{
			if (!IsActive())
				return;

            float frameTime = QuaneRen.GetFrameTime(Time.smoothDeltaTime);

			if (m_Dragging) {
				// The newest sample goes to index 0 and the oldest falls off the end.
				for (int i = SWIPE_SPEED_NUMBER_MAX - 1; i >= 1; --i)
					swipeSpeed_[i] = swipeSpeed_[i - 1];

				swipeSpeed_[0] = (lastTouchPosition_ - previousTouchPosition_) / frameTime;
				// Counts valid samples up to the history length, so early averages ignore cleared
				// slots. Example: speeds of (100,0) and (300,0) average to (200,0), magnitude 200,
				// which passes the default minimum of 100.
				swipeSpeedNumber_++;
				if (swipeSpeedNumber_ > SWIPE_SPEED_NUMBER_MAX)
					swipeSpeedNumber_ = SWIPE_SPEED_NUMBER_MAX;

				swipeSpeedAverage_ = Vector3.zero;
				for (int i = 0; i < swipeSpeedNumber_; ++i)
					swipeSpeedAverage_ += swipeSpeed_[i];
				swipeSpeedAverage_ /= swipeSpeedNumber_;
			} else {
				// Fires once per drag, on the first LateUpdate after release; the release frame
				// adds no sample.
				if (swipeStarted_) {
					swipeStarted_ = false;
					float swipeSpeedMagnitude = swipeSpeedAverage_.magnitude;
					if (swipeSpeedMagnitude >= swipeSpeedMin_) {
						EventSwipe(swipeSpeedAverage_);
					}
					// End-move is sent whether or not the speed made a swipe.
					EventEndMove(lastTouchPosition_);
				}
			}

            // Also makes OnDrag report movement since the last LateUpdate, which accumulates if
            // several drags arrive in one frame.
            previousTouchPosition_ = lastTouchPosition_;
		}

		/// <summary>
		/// Lazily cached RectTransform that serves as the local space for every touch position.
		/// </summary>
		protected RectTransform viewRect {
			get {
				if (null == m_ViewRect)
					m_ViewRect = transform as RectTransform;
				return m_ViewRect;
			}
		}

		public virtual void Rebuild(CanvasUpdate executing)
		{
		}

		public virtual void OnScroll(PointerEventData data)
		{
			if (!IsActive())
				return;
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;

			if (!IsActive())
				return;
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;

			if (!IsActive())
				return;

            lastTouchPosition_ = Vector2.zero;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out lastTouchPosition_);
			// Setting previous equal to last makes the first sample zero motion. Clearing
			// tapStarted_ means a press that turns into a drag yields no tap.
			previousTouchPosition_ = lastTouchPosition_;
			m_Dragging = true;
			swipeStarted_ = true;
			tapStarted_ = false;
			swipeSpeedNumber_ = 0;
			for (int i = 0; i < SWIPE_SPEED_NUMBER_MAX; ++i)
				swipeSpeed_[i] = Vector3.zero;
			EventStartMove(lastTouchPosition_);
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;

			if (!IsActive())
				return;

			// The drag ends even if the point cannot be converted; in that case the last OnDrag
			// position stays in use.
			m_Dragging = false;
			Vector2 position;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out position))
                return;

			lastTouchPosition_ = position;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;

			if (!IsActive())
				return;

			if (!m_Dragging)
				return;

			Vector2 position;
			if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out position))
				return;

			lastTouchPosition_ = position;
			EventMove(lastTouchPosition_ - previousTouchPosition_);
		}

		#region Touch Input
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;

			if (!IsActive())
				return;

			tapStarted_ = true;
			
			Vector2 position;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out position))
                return;
            
            // Press time and position feed the tap duration reported on release.
            startTapTime_ = Time.time;
            startTapPosition_ = position;
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;

			if (!IsActive())
				return;

			Vector2 position;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out position))
                return;
            
            // A tap is reported only if no drag began and no ActivateController call came since
            // the press; the first argument is the press duration in seconds.
            if (tapStarted_)
            {
                tapStarted_ = false;
                endTapPosition_ = position;
                EventTap(Time.time - startTapTime_, endTapPosition_);
            }
		}
		#endregion

		#region Events
		private Action<Vector2> eventsSwipe_;
		private Action<Vector2> eventsMove_;
		private Action<Vector2> eventsStartMove_;
		private Action<Vector2> eventsEndMove_;
        private Action<float, Vector2> eventsTap_;

        private void EventSwipe(Vector2 _swipeSpeed)
		{
			if (eventsSwipe_ != null)
				eventsSwipe_(_swipeSpeed);
		}

		private void EventMove(Vector2 _swipeMove){
			if (eventsMove_ != null)
				eventsMove_(_swipeMove);
		}

		private void EventStartMove(Vector2 _startMove)
		{
			if (eventsStartMove_ != null)
				eventsStartMove_(_startMove);
		}

		private void EventEndMove(Vector2 _endMove)
		{
			if (eventsEndMove_ != null)
				eventsEndMove_(_endMove);
		}

		private void EventTap(float _time, Vector2 _endTap)
		{
			if (eventsTap_ != null)
				eventsTap_(_time, _endTap);
		}

		/// <summary>
		/// Removing first means that adding the same delegate twice still registers it once; the
		/// other Add methods work the same way.
		/// </summary>
		public void AddSwipeListener(Action<Vector2> _eventSwipe)
		{
			RemoveSwipeListener(_eventSwipe);
			eventsSwipe_ += _eventSwipe;
		}

		public void RemoveSwipeListener(Action<Vector2> _eventSwipe)
		{
			eventsSwipe_ -= _eventSwipe;
		}

		public void AddMoveListener(Action<Vector2> _eventMove)
		{
			RemoveMoveListener(_eventMove);
			eventsMove_ += _eventMove;
		}

		public void RemoveMoveListener(Action<Vector2> _eventMove)
		{
			eventsMove_ -= _eventMove;
		}

		public void AddStartMoveListener(Action<Vector2> _eventStartMove)
		{
			RemoveStartMoveListener(_eventStartMove);
			eventsStartMove_ += _eventStartMove;
		}

		public void RemoveStartMoveListener(Action<Vector2> _eventStartMove)
		{
			eventsStartMove_ -= _eventStartMove;
		}

		public void AddEndMoveListener(Action<Vector2> _eventEndMove)
		{
			RemoveEndMoveListener(_eventEndMove);
			eventsEndMove_ += _eventEndMove;
		}

		public void RemoveEndMoveListener(Action<Vector2> _eventEndMove)
		{
			eventsEndMove_ -= _eventEndMove;
		}
		#endregion
		#region Tap
		public void AddTapListener(Action<float, Vector2> _eventTap)
		{
			RemoveTapListener(_eventTap);
			eventsTap_ += _eventTap;
		}

		public void RemoveTapListener(Action<float, Vector2> _eventTap)
		{
			eventsTap_ -= _eventTap;
		}
		#endregion

		#region ICanvasElement implementation
		/// <summary>
		/// Explicit ICanvasElement members forward to the component's own transform and destroyed
		/// check.
		/// </summary>
		Transform UnityEngine.UI.ICanvasElement.transform {
			get {
				return transform;
			}
		}

		bool UnityEngine.UI.ICanvasElement.IsDestroyed(){
			return IsDestroyed();
		}
		#endregion
	}
}
