using UnityEngine;

public class PageSwipeController : MonoBehaviour {
	const int SWIPE_SPEED_NUMBER_MAX = 5;
	public RectTransform rectTransform_;
	public Camera camera_;
	public float swipeSpeedMin_ = 100.0f;
	/// <summary>
	/// PrenviousTouchPosition_, lastTouchPosition_, swipeTouchID_, swipeSpeedNumber_, swipeSpeed_, swipeSpeedAverage_ 
	/// </summary>
	private Vector3 previousTouchPosition_, lastTouchPosition_;
	private bool swipeStarted_, swipeEnded_;
	private int swipeTouchId_;
	private int swipeSpeedNumber_;
	private Vector3 swipeSpeedAverage_;
	private Vector3[] swipeSpeed_ = new Vector3[SWIPE_SPEED_NUMBER_MAX];
	private static System.Action<bool> eventActivateController_;
	private bool activated_;
	private System.Action<Vector2> eventsSwipe_,eventsMove_,eventsStartMove_,eventsEndMove_;
	// Use this for initialization
	void Start () {
	}

	// True if Position is Inside Rectangle
	private bool IsPositionInsideRectangle(Vector3 _screenPosition)
	{
		// With no rectangle or camera assigned, every touch counts as inside.
		if(rectTransform_ == null || camera_ == null)
		{
			return true;
		}
		return RectTransformUtility.RectangleContainsScreenPoint(rectTransform_, _screenPosition, camera_);
		
	}
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable(){
		swipeStarted_ = false;
		swipeEnded_ = false;
		activated_ = true;

		// Removing before adding keeps a re-enabled controller from subscribing twice. The event
		// is static, so ActivateController toggles every enabled controller at once.
		eventActivateController_ -= EventActivateController;
		eventActivateController_ += EventActivateController;
	}
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable(){
		eventActivateController_ -= EventActivateController;
		activated_ = false;
	}
	/// <summary>
	/// Activates the controller.
	/// </summary>
	/// <param name="_activate">If set to <c>true</c> activate.</param>
	public static void ActivateController(bool _activate)
	{
		if(eventActivateController_ != null)
		{
			eventActivateController_(_activate);
		}
	}
	/// <summary>
	/// Events the activate controller.
	/// </summary>
	/// <param name="_activate">If set to <c>true</c> activate.</param>
	private void EventActivateController(bool _activate)
	{
		// Any gesture in progress is forgotten whether activating or deactivating.
		activated_ = _activate;
		swipeStarted_ = false;
		swipeEnded_ = false;
	}
	// Update is called once per frame
	void Update (){
		if(!activated_)
		{
			return;
		}
		bool internalInput = false;
		for (int i =0; i<Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			if(!swipeStarted_)
			{
				if(touch.phase == TouchPhase.Began && IsPositionInsideRectangle(touch.position))
				{
					previousTouchPosition_ = touch.position;
					lastTouchPosition_ = touch.position;
					swipeTouchId_ = touch.fingerId;
					swipeStarted_ = true;
					swipeEnded_ = false;
					
					swipeSpeedNumber_ = 0;
					swipeSpeedAverage_ = Vector3.zero;
					for(int j=0; j<SWIPE_SPEED_NUMBER_MAX; j++)
					{
						swipeSpeed_[j] = Vector3.zero;
					}
					EventStartMove(lastTouchPosition_);
					internalInput = true;
					// Only the first touch that begins inside the rectangle in a frame starts a
					// gesture.
					break;
				}
			}else{
				// swipeStarted
				if(touch.fingerId == swipeTouchId_)
				{
					if(touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
					{
						lastTouchPosition_ = touch.position;
						// Skipped on a zero-length frame to avoid dividing by zero. The move event
						// below still fires.
						if(Time.deltaTime > 0)
						{
							for (int j=SWIPE_SPEED_NUMBER_MAX-1; j>=1; j--)
							{
								swipeSpeed_[j] = swipeSpeed_[j-1];
							}
							// Speed in pixels per second, for example 10 px in 0.02 s gives 500
							// px/s. Samples shift down so the newest is at index 0 and only the
							// last five are kept.
							swipeSpeed_[0] = (lastTouchPosition_ - previousTouchPosition_)/Time.deltaTime;
							++swipeSpeedNumber_;
							if(swipeSpeedNumber_ > SWIPE_SPEED_NUMBER_MAX)
							{
								swipeSpeedNumber_ = SWIPE_SPEED_NUMBER_MAX;
							}
							swipeSpeedAverage_ = Vector3.zero;
							for (int j=0; j<swipeSpeedNumber_; j++)
							{
								swipeSpeedAverage_ += swipeSpeed_[j];
							}
							// swipeSpeedNumber_ is at least 1 here because it was incremented
							// above.
							swipeSpeedAverage_ /= swipeSpeedNumber_;
						}
						
						EventMove(lastTouchPosition_ - previousTouchPosition_);
						previousTouchPosition_ = lastTouchPosition_;
						
						internalInput = true;
						break;
					}else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					{
						lastTouchPosition_ = touch.position;
						swipeStarted_ = false;

						// swipeEnded_ lets EventSwipe fire at most once per gesture. It is cleared
						// when a new touch begins.
						if(!swipeEnded_)
						{
							float swipeSpeedAverageModule = swipeSpeedAverage_.magnitude;
							swipeEnded_ = true;
							// A release without any Moved or Stationary frame leaves the average
							// at zero, so it only ends the move and never counts as a swipe.
							if(swipeSpeedAverageModule >= swipeSpeedMin_)
							{
								EventSwipe(swipeSpeedAverage_);
							}
						}
						
						EventEndMove(lastTouchPosition_);
						internalInput = true;
						break;
					}
				}
			}
		}
		
		// If the tracked finger is absent or in an unhandled phase this frame, the gesture is
		// dropped without EventEndMove or EventSwipe.
		if(!internalInput && swipeStarted_)
		{
			swipeStarted_ = false;
		}
	}
	/// <summary>
	/// Events the swipe.
	/// </summary>
	/// <param name="_swipeSpeed">Swipe speed.</param>
	private void EventSwipe(Vector2 _swipeSpeed)
	{
		if(eventsSwipe_ != null)
		{
			eventsSwipe_(_swipeSpeed);
		}
	}
	/// <summary>
	/// Events the move.
	/// </summary>
	/// <param name="_swipeMove">Swipe move.</param>
	private void EventMove(Vector2 _swipeMove)
	{
		if(eventsMove_ != null)
		{
			eventsMove_(_swipeMove);
		}
	}
	/// <summary>
	/// Events the start move.
	/// </summary>
	/// <param name="_startMove">Start move.</param>
	private void EventStartMove(Vector2 _startMove)
	{
		if(eventsStartMove_ != null)
		{
			eventsStartMove_(_startMove);
		}
	}
	/// <summary>
	/// Events the end move.
	/// </summary>
	/// <param name="_endMove">End move.</param>
	private void EventEndMove(Vector2 _endMove)
	{
		if(eventsEndMove_ != null)
		{
			eventsEndMove_(_endMove);
		}
	}
	/// <summary>
	/// Adds the swipe listener.
	/// </summary>
	/// <param name="_eventSwipe">Event swipe.</param>
	public void AddSwipeListener(System.Action<Vector2> _eventSwipe)
	{
		// Removing first means the same delegate is never registered twice.
		this.RemoveSwipeListener(_eventSwipe);
		eventsSwipe_ += _eventSwipe;
	}
	/// <summary>
	/// Removes the swipe listener.
	/// </summary>
	/// <param name="_eventSwipe">Event swipe.</param>
	public void RemoveSwipeListener(System.Action<Vector2> _eventSwipe)
	{
		eventsSwipe_ -= _eventSwipe;
	}
	/// <summary>
	/// Adds the move listener.
	/// </summary>
	/// <param name="_eventMove">Event move.</param>
	public void AddMoveListener(System.Action<Vector2> _eventMove)
	{
		this.RemoveMoveListener(_eventMove);
		eventsMove_ += _eventMove;
	}
	/// <summary>
	/// Removes the move listener.
	/// </summary>
	/// <param name="_eventMove">Event move.</param>
	public void RemoveMoveListener(System.Action<Vector2> _eventMove)
	{
		eventsMove_ -= _eventMove;
	}
	/// <summary>
	/// Adds the start move listener.
	/// </summary>
	/// <param name="_eventStartMove">Event start move.</param>
	public void AddStartMoveListener(System.Action<Vector2> _eventStartMove)
	{
		this.RemoveStartMoveListener(_eventStartMove);
		eventsStartMove_ += _eventStartMove;
	}
	/// <summary>
	/// Removes the start move listener.
	/// </summary>
	/// <param name="_eventStartMove">Event start move.</param>
	public void RemoveStartMoveListener(System.Action<Vector2> _eventStartMove)
	{
		eventsStartMove_ -= _eventStartMove;
	}
	/// <summary>
	/// Adds the end move listener.
	/// </summary>
	/// <param name="_eventEndMove">Event end move.</param>
	public void AddEndMoveListener(System.Action<Vector2> _eventEndMove)
	{
		this.RemoveEndMoveListener(_eventEndMove);
		eventsEndMove_ += _eventEndMove;
	}
	/// <summary>
	/// Removes the end move listener.
	/// </summary>
	/// <param name="_eventEndMove">Event end move.</param>
	public void RemoveEndMoveListener(System.Action<Vector2> _eventEndMove)
	{
		eventsEndMove_ -= _eventEndMove;
	}
}
