/*
 * Runs a fading popup panel with a title, a description and up to two buttons. ShowMenu stores the
 * caller's callbacks, fills whichever text fields are assigned, brings the panel to the front and
 * fades its alpha from 0 to 1 over 0.2 s. HideMenu fades back, deactivates the panel and then
 * calls the hidden callback. Button callbacks stored by one ShowMenu stay in effect until the next
 * one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CubeTube
{
	public class PopupMenu : MonoBehaviour
	{
		private const float POPUP_TIME = 0.2f;

		public Text titleText_;
		public Text descriptionText_;
		public Text okButtonText_;
		public Text cancelButtonText_;

		public CanvasGroup canvasGroup_;

		private Action<PopupMenu> eventPopupStarted_;
		private Action<float> eventPopupShowing_;
		private Action<PopupMenu> eventPopupShowed_;
		private Action<PopupMenu> eventPopupHidden_;

		private Action<PopupMenu> eventOkButtonPressed_;
		private Action<PopupMenu> eventCancelButtonPressed_;

		private MoverTimer moverTimer_;
		/// <summary>
		/// Last alpha reported by the fade. It is also passed to MoverTimer.MoveTo, and the back
		/// button acts only when it is exactly 1.
		/// </summary>
		private float activeVisibility_;

		private void OnEnable()
		{
			// The mover is created on enable; ShowMenu activates the object before it uses the
			// mover.
			if (moverTimer_ == null)
			{
				moverTimer_ = MoverTimer.GetMover(gameObject);
			}
		}
		
		private void OnDisable()
		{
			
		}

		public void ShowMenu(string _titleText, string _descriptionText, Action<PopupMenu> _eventPopupStarted = null, Action<PopupMenu> _eventPopupShowed = null, string _okButtonText = null, Action<PopupMenu> _eventOkButtonPressed = null, string _cancelButtonText = null, Action<PopupMenu> _eventCancelButtonPressed = null, Action<float> _eventPopupShowing = null)
		{
			MenuFlow.Instance.ShowMenuUI(transform);

			eventPopupStarted_ = _eventPopupStarted;
			eventPopupShowed_ = _eventPopupShowed;
			// Cleared so a hidden callback from an earlier HideMenu cannot fire for this showing.
			eventPopupHidden_ = null;

			eventOkButtonPressed_ = _eventOkButtonPressed;
			eventCancelButtonPressed_ = _eventCancelButtonPressed;

			eventPopupShowing_ = _eventPopupShowing;

			if (titleText_ != null)
			{
				titleText_.text = _titleText;
			}

			if (descriptionText_ != null)
			{
				descriptionText_.text = _descriptionText;
			}

			if (okButtonText_ != null)
			{
				okButtonText_.text = _okButtonText;
			}

			if (cancelButtonText_ != null)
			{
				cancelButtonText_.text = _cancelButtonText;
			}

			activeVisibility_ = 0;

			QuaneRen.SetActive(gameObject, true);
			gameObject.transform.SetAsLastSibling();

			// Runs after the texts are set and the panel is active and in front, but before the
			// fade starts.
			if (eventPopupStarted_ != null)
			{
				eventPopupStarted_(this);
			}

			SolvaVo.Collections.Singleton<MassPack>.Instance.AddBackButtonPressedListener(EventBackButtonPressed);

			moverTimer_.MoveTo(POPUP_TIME, 0.0f, 1.0f, activeVisibility_, EventMoveToSuccessShow, EventMoveToProgress);
		}

		public void HideMenu(Action<PopupMenu> _eventPopupHidden = null)
		{
			SolvaVo.Collections.Singleton<MassPack>.Instance.RemoveBackButtonPressedListener(EventBackButtonPressed);

			eventPopupHidden_ = _eventPopupHidden;
			moverTimer_.MoveTo(POPUP_TIME, 1.0f, 0.0f, activeVisibility_, EventMoveToSuccessHide, EventMoveToProgress);
		}

		public void PressOkButton()
		{
			if (eventOkButtonPressed_ != null)
			{
				eventOkButtonPressed_(this);
			}
		}

		public void PressCancelButton()
		{
			if (eventCancelButtonPressed_ != null)
			{
				eventCancelButtonPressed_(this);
			}
		}

		private void EventMoveToSuccessShow()
		{
			if (eventPopupShowed_ != null)
			{
				eventPopupShowed_(this);
			}
		}

		/// <summary>
		/// Deactivates before the hidden callback, so the callback can show this popup again
		/// without being undone.
		/// </summary>
		private void EventMoveToSuccessHide()
		{
			MenuFlow.Instance.HideMenuUI(transform);
			QuaneRen.SetActive(gameObject, false);

			if (eventPopupHidden_ != null)
			{
				eventPopupHidden_(this);
			}
		}

		private void EventMoveToProgress(float _progress)
		{
			canvasGroup_.alpha = _progress;
			activeVisibility_ = _progress;

			if (eventPopupShowing_ != null)
			{
				eventPopupShowing_(_progress);
			}
		}

		/// <summary>
		/// The choice depends on which Text components are assigned, not on the strings passed.
		/// With both, back acts as cancel; with only OK, it acts as OK; with neither, it does
		/// nothing. Each handled press also raises MenuFlow's button-pressed event.
		/// </summary>
		private void EventBackButtonPressed()
		{
			if (activeVisibility_ != 1.0f)
			{
				return;
			}

			if (okButtonText_ != null && cancelButtonText_ != null)
			{
				PressCancelButton();
				MenuFlow.Instance.EventMenuButtonPressed();
			}
			else if (okButtonText_ != null)
			{
				PressOkButton();
				MenuFlow.Instance.EventMenuButtonPressed();
			}
		}
	}
}
