/*
 * Runs the pause screen. Showing it fades its canvas group in and offers a resume button.
 * Resuming, by button or device back button, starts a 3.5 s countdown whose whole seconds are
 * shown, then MenuFlow hides the menu and resumes the game. Hiding fades the alpha out, runs the
 * stored callback and deactivates the object. The back-button listener is added on show and
 * removed when the countdown starts or the menu hides.
 */
using System;
using SolvaVo.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace CubeTube
{
	public class PauseMenu : MonoBehaviour
	{
		private const float FADE_TIME = 0.2f;

		private const float COUNTING_DOWN_INVOKE_TIME = 0.1f;
		private const float COUNTING_DOWN_TIMER_MAX = 3.5f;

		public Text countingDownText_;

		public CanvasGroup canvasGroup_;

		public GameObject resumeButton_;
		public GameObject counter_;

		/// <summary>
		/// Fetched on the first show or hide through SetMoverTimer.
		/// </summary>
		private MoverTimer moverTimer_;
		/// <summary>
		/// Shared by show and hide: whichever call ran last owns the callback run at the end of the
		/// fade.
		/// </summary>
		private Action eventFadeEnd_;

		private float countingDownTimer_;
		private int previousTimer_ = -1;

		private void SetMoverTimer()
		{
			if (moverTimer_ == null)
			{
				moverTimer_ = MoverTimer.GetMover(gameObject);
			}
		}

		public void ShowMenu(Action _eventFadeEnd)
		{
			MenuFlow.Instance.ShowMenuUI(transform);

			eventFadeEnd_ = _eventFadeEnd;
			SetMoverTimer();

			QuaneRen.SetActive(gameObject, true);
			gameObject.transform.SetAsLastSibling();

			QuaneRen.SetActive(resumeButton_, true);
			QuaneRen.SetActive(counter_, false);

			// Stops a countdown left running from an earlier resume so a fresh show starts with
			// the resume button.
			CancelInvoke("CountingDown");

			SolvaVo.Collections.Singleton<MassPack>.Instance.AddBackButtonPressedListener(EventBackButtonPressed);

			moverTimer_.MoveTo(FADE_TIME, 0.0f, 1.0f, EventMoveToSuccessStart, EventMoveToProgress);

			MassPackShare.ResetScreenshot();
		}

		public void HideMenu(Action _eventFadeEnd)
		{
			eventFadeEnd_ = _eventFadeEnd;
			SetMoverTimer();

			CancelInvoke("CountingDown");

			SolvaVo.Collections.Singleton<MassPack>.Instance.RemoveBackButtonPressedListener(EventBackButtonPressed);

			moverTimer_.MoveTo(FADE_TIME, 1.0f, 0.0f, EventMoveToSuccessEnd, EventMoveToProgress);
		}

		private void EventMoveToSuccessStart()
		{
			if (eventFadeEnd_ != null)
			{
				eventFadeEnd_();
			}
		}

		private void EventMoveToSuccessEnd()
		{
			if (eventFadeEnd_ != null)
			{
				eventFadeEnd_();
			}

			MenuFlow.Instance.HideMenuUI(transform);
			QuaneRen.SetActive(gameObject, false);
		}

		private void EventMoveToProgress(float _progress)
		{
			canvasGroup_.alpha = _progress;
		}

		private void StartCountdown()
		{
			// Removed first so back presses during the countdown cannot restart it.
			SolvaVo.Collections.Singleton<MassPack>.Instance.RemoveBackButtonPressedListener(EventBackButtonPressed);

			QuaneRen.SetActive(resumeButton_, false);
			QuaneRen.SetActive(counter_, true);

			countingDownTimer_ = COUNTING_DOWN_TIMER_MAX;

			CancelInvoke("CountingDown");
			InvokeRepeating("CountingDown", 0.0f, COUNTING_DOWN_INVOKE_TIME);
		}

		/// <summary>
		/// Subtracts 0.1 on each 0.1 s tick. At 0 or below it stops and asks MenuFlow to hide the
		/// menu and resume; otherwise it updates the digit.
		/// </summary>
		private void CountingDown()
		{
			countingDownTimer_ -= COUNTING_DOWN_INVOKE_TIME;
			if (countingDownTimer_ <= 0.0f)
			{
				CancelInvoke("CountingDown");

				MenuFlow.Instance.StartPauseMenuToGameTransition();
			}
			else
			{
				RefreshTimer(countingDownTimer_);
			}
		}

		/// <summary>
		/// Shows the whole seconds left, truncated: 3.4 to 3.0 show 3, and 0.9 to 0.1 show 0. The
		/// label is rewritten only when the digit changes.
		/// </summary>
		private void RefreshTimer(float _time)
		{
			int timer = (int)countingDownTimer_;
			if (previousTimer_ != timer)
			{
				previousTimer_ = timer;

                string str = string.Empty;
                str = str.AddInt((uint)previousTimer_);
                countingDownText_.text = str;
            }
		}

		public void ResumeButton()
		{
			StartCountdown();
		}

		private void EventBackButtonPressed()
		{
			MenuFlow.Instance.EventMenuButtonPressed();
			ResumeButton();
		}
	}
}
