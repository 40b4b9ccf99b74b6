/*
 * Animates the menu coin counter from its shown value toward the saved total whenever coins are
 * added. A coin-added event from GameSave sets the target and starts a repeating 0.01 s tick that
 * runs a small state machine: COUNTING eases the number to the target while growing the scale,
 * HIDE shrinks the scale back, and NONE stops the tick. Every tick pushes the number and scale to
 * a static listener list, which MenuCoinsCounter components join while enabled.
 */
using SolvaVo.Collections;
using UnityEngine;
using System;

namespace CubeTube
{
	public class MenuCoinsCounterSingleton : Singleton<MenuCoinsCounterSingleton>
	{
		/// <summary>
		/// Tick period, also used as the time step, so timers advance by this fixed amount per call
		/// rather than by measured time.
		/// </summary>
		private const float COINS_UPDATE_TIMER = 0.01f;

		private const float SCALE_MIN = 1.0f;
		private const float SCALE_MAX = 1.3f;
		private const float SCALE_TIME = 0.1f;

		private const float COUNTING_TIME_MIN = 0.1f;
		private const float COUNTING_TIME_MAX = 1.0f;
		private const float COUNTING_TIME_PER_COIN = 0.1f;

		private int currentCoinsNumber_;
		private int targetCoinsNumber_;

		private float scale_ = SCALE_MIN;

		private float timer_;
		private float stateTimer_;

		private float startValue_;
		private float endValue_;

		private float startScaleValue_;
		private float endScaleValue_;

		private enum State
		{
			NONE,
			COUNTING,
			HIDE
		}

		private State state_ = State.NONE;

		public int CurrentCoinsNumber
		{
			get { return currentCoinsNumber_; }
		}

		public int TargetCoinsNumber
		{
			get { return targetCoinsNumber_; }
		}

		public float Scale
		{
			get { return scale_; }
		}

		public static void Initialization()
		{
			MenuCoinsCounterSingleton instance = Instance;
			instance._DoNothing();
		}

		private void _DoNothing()
		{
		}

		private void OnEnable()
		{
			// Shown and target values start equal, so nothing counts until coins are added.
			targetCoinsNumber_ = GameSave.GetCoins();
			currentCoinsNumber_ = targetCoinsNumber_;
		}

		private void OnDisable()
		{
			StopCoinsUpdate();
		}

		private void StartCoinsUpdate()
		{
			StartState(State.COUNTING);
			CancelInvoke("InvokeCoinsUpdate");
			InvokeRepeating("InvokeCoinsUpdate", 0.0f, COINS_UPDATE_TIMER);
		}

		private void StopCoinsUpdate()
		{
			CancelInvoke("InvokeCoinsUpdate");
		}


		private void StartState(State _state)
		{
			state_ = _state;
			timer_ = 0;

			switch (state_)
			{
				case State.COUNTING:
					// Starting from the current scale keeps the pulse continuous when coins arrive
					// mid-animation.
					startScaleValue_ = Scale;
					endScaleValue_ = SCALE_MAX;

					// Counting lasts 0.1 s per coin, clamped to 0.1–1.0 s: 3 coins give 0.3 s, 0
					// coins give 0.1 s, 20 coins give 1.0 s.
					int coins = Mathf.Abs(targetCoinsNumber_ - currentCoinsNumber_);
					stateTimer_ = coins * COUNTING_TIME_PER_COIN;
					if (stateTimer_ < COUNTING_TIME_MIN)
					{
						stateTimer_ = COUNTING_TIME_MIN;
					}
					else if (stateTimer_ > COUNTING_TIME_MAX)
					{
						stateTimer_ = COUNTING_TIME_MAX;
					}

					// Counting resumes from the value on display, so a second addition continues
					// from there instead of jumping.
					startValue_ = currentCoinsNumber_;
					endValue_ = targetCoinsNumber_;

					break;

				case State.HIDE:
					stateTimer_ = SCALE_TIME;

					startScaleValue_ = Scale;
					endScaleValue_ = SCALE_MIN;

					break;
			}
		}

		private void InvokeCoinsUpdate()
		{
			float dt = MenuCoinsCounterSingleton.COINS_UPDATE_TIMER;

			timer_ += dt;

			switch (state_)
			{
				case State.COUNTING:
					// Scale reaches SCALE_MAX after SCALE_TIME and holds there because SmoothStep
					// clamps t to 0–1. The count is truncated on the way and equals the target
					// exactly once t reaches 1.
					scale_ = Mathf.SmoothStep(startScaleValue_, endScaleValue_, timer_ / SCALE_TIME);
					currentCoinsNumber_ = (int)Mathf.SmoothStep(startValue_, endValue_, timer_ / stateTimer_);
					if (timer_ >= stateTimer_)
					{
						StartState(State.HIDE);
					}
					break;

				case State.HIDE:
					scale_ = Mathf.SmoothStep(startScaleValue_, endScaleValue_, timer_ / stateTimer_);
					if (timer_ >= stateTimer_)
					{
						StartState(State.NONE);
					}
					break;
			}

			EventCoinsUpdate(currentCoinsNumber_, scale_);

			if (state_ == State.NONE)
			{
				StopCoinsUpdate();
			}
		}
		
		public static int GetCurrentCoinsNumber()
		{
			// Returns the target, so a newly enabled counter shows the final total rather than a
			// mid-count value.
			return Instance.TargetCoinsNumber;
		}

		public static float GetScale()
		{
			return Instance.Scale;
		}

		public static void CounterOnEnable()
		{
			Instance._CounterOnEnable();
		}

		private void _CounterOnEnable()
		{
			if (GameSave.Instance != null)
			{
				GameSave.Instance.AddAddCoinsListener(EventAddCoins);
			}
		}

		private void EventAddCoins(int _coins)
		{
			// The event argument is not used; the target is re-read from the save.
			targetCoinsNumber_ = GameSave.GetCoins();
			StartCoinsUpdate();
		}

		public static void AddCoinsUpdateListener()
		{
		}

		private static Action<int, float> eventCoinsUpdate_;

		private static void EventCoinsUpdate(int _coinsAmount, float _scale)
		{
			if (eventCoinsUpdate_ != null)
			{
				eventCoinsUpdate_(_coinsAmount, _scale);
			}
		}

		public static void AddCoinsUpdateListener(Action<int, float> _eventCoinsUpdate)
		{
			// Removing first keeps a handler registered at most once; removing one that is not
			// present does nothing.
			RemoveCoinsUpdateListener(_eventCoinsUpdate);
			eventCoinsUpdate_ += _eventCoinsUpdate;
		}

		public static void RemoveCoinsUpdateListener(Action<int, float> _eventCoinsUpdate)
		{
			eventCoinsUpdate_ -= _eventCoinsUpdate;
		}
	}
}
