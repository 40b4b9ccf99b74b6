/*
 * Tweens a value from a start to an end over a set time, eased by Mathf.SmoothStep, calling a
 * progress callback with each value and a success callback at the end. MoveTo stores the range and
 * callbacks, cancels any running tween and starts a repeating invoke of InvokeMoveTo. InvokeMoveTo
 * accumulates time until the eased fraction reaches 1. The overload taking an active value resumes
 * partway along the same curve.
 */
using UnityEngine;

public class MoverTimer : MonoBehaviour
{
	private System.Action EventMoveToSuccess_;
	private System.Action<float> EventMoveToProgress_;
	private float lastTimeInvokeMoveTo_;
	private float moveToTime_;
	private float moveTime_;
	private float startPercent_;
	private float endPercent_;
	
	/// <summary>
	/// Reuses an existing component, so all callers on one GameObject share one tween and a new
	/// MoveTo replaces the running one.
	/// </summary>
	public static MoverTimer GetMover(GameObject _gameObject)
	{
		MoverTimer component = _gameObject.GetComponent<MoverTimer>();
		if(component == null)
		{
			component = _gameObject.AddComponent<MoverTimer>();
		}
		return component;
	}
	
	private void EventMoveToSuccess() 
	{
		if (EventMoveToSuccess_ != null) 
		{
			EventMoveToSuccess_();
		}
	}
	private void EventMoveToProgress(float _progress) 
	{
		if (EventMoveToProgress_ != null) 
		{
			EventMoveToProgress_(_progress);
		}
	}

	/// <summary>
	/// Each tick adds QuaneRen.GetFrameTime's value for the real time since the last tick.
	/// Mathf.SmoothStep clamps the fraction, so step reaches exactly 1 once moveTime_ reaches
	/// moveToTime_, and the last value reported is endPercent_.
	/// </summary>
	private void InvokeMoveTo()
	{
		float actTimeCount = Time.time;
		float deltaT = QuaneRen.GetFrameTime(actTimeCount - lastTimeInvokeMoveTo_);
		
		moveTime_ += deltaT;
		lastTimeInvokeMoveTo_ = actTimeCount;
		
		float step = Mathf.SmoothStep(0f, 1f, moveTime_ / moveToTime_);
		EventMoveToProgress(startPercent_ + step * (endPercent_ - startPercent_));
		if(step >= 1.0f)
		{
			CancelInvoke("InvokeMoveTo");
			EventMoveToSuccess();
		}
	}
	
	/// <summary>
	/// Stops the move to.
	/// </summary>
	public void StopMoveTo()
	{
		CancelInvoke("InvokeMoveTo");
	}
	/// <summary>
	/// Move to Percent
	/// </summary>
	/// <param name="_time">Animation time.</param>
	/// <param name="_startPercent">Percent start.</param>
	/// <param name="_endPercent">Percent end.</param>
	/// <param name="_successAction">Success action.</param>
	/// <param name="_progessAction">Progess action.</param>
	public void MoveTo(float _time, float _startPercent, float _endPercent, System.Action _successAction = null, System.Action<float> _progessAction = null)
	{
		EventMoveToSuccess_ = _successAction;
		EventMoveToProgress_ = _progessAction;
		
		startPercent_ = _startPercent;
		endPercent_ = _endPercent;
		
		EventMoveToProgress(startPercent_);
		
		moveTime_ = 0;
		moveToTime_ = _time;
		lastTimeInvokeMoveTo_ = Time.time;
		if (IsInvoking("InvokeMoveTo"))
		{
			CancelInvoke("InvokeMoveTo");
		}
		
		// A zero duration reports the start and then the end in the same call, and finishes
		// without starting the timer.
		if(moveToTime_ == 0)
		{
			EventMoveToProgress(endPercent_);
			EventMoveToSuccess();
		}else{
			InvokeRepeating("InvokeMoveTo", 0f, 0.01f);
		}
	}
	
	/// <summary>
	/// Move to Percent
	/// </summary>
	/// <param name="_time">Animation time.</param>
	/// <param name="_startPercent">Percent start.</param>
	/// <param name="_endPercent">Percent end.</param>
	/// <param name="_activePercent">Percent active.</param>
	/// <param name="_successAction">Success action.</param>
	/// <param name="_progessAction">Progess action.</param>
	public void MoveTo(float _time, float _startPercent, float _endPercent, float _activePercent, System.Action _successAction = null, System.Action<float> _progessAction = null)
	{
		EventMoveToSuccess_ = _successAction;
		EventMoveToProgress_ = _progessAction;
		
		startPercent_ = _startPercent;
		endPercent_ = _endPercent;
		
		EventMoveToProgress(_activePercent);
		
		if(_endPercent != _startPercent)
		{
			// Inverts SmoothStep (3x² − 2x³) so the curve passes through _activePercent. For
			// example, fraction 0.5 gives Asin(0) = 0 and moveTime_ = _time/2, while fraction 0
			// gives Sin(π/6) = 0.5 and moveTime_ = 0. _activePercent is expected between the two
			// ends, since Asin outside [-1, 1] is NaN.
			moveTime_ = _time * (0.5f - Mathf.Sin(Mathf.Asin(1f - 2f * (_activePercent - _startPercent)/(_endPercent-_startPercent)) / 3f));
		}else{
			moveTime_ = 0;
		}
		moveToTime_ = _time;
		lastTimeInvokeMoveTo_ = Time.time;
		if (IsInvoking("InvokeMoveTo"))
		{
			CancelInvoke("InvokeMoveTo");
		}
		
		if(moveToTime_ == 0)
		{
			EventMoveToProgress(endPercent_);
			EventMoveToSuccess();
		}else{
			InvokeRepeating("InvokeMoveTo", 0f, 0.01f);
		}
	}
}
