/*
 * Plays a timed alpha fade on a CanvasGroup overlay. Each show call registers the object with
 * MenuFlow, activates it on top of its siblings, runs the caller's start callback, then drives a
 * MoverTimer whose reported values go straight to the alpha. When the timer finishes, the object
 * is unregistered and deactivated, and then the end callback runs. ShowFadeIn goes from alpha 1 to
 * 0 and ShowFadeOut from 0 to 1.
 */
using System;

using UnityEngine;

namespace CubeTube
{
    public class FadeMenu : MonoBehaviour
    {
        private const float FADE_TIME = 0.2f;
        public CanvasGroup canvasGroup_ = null;

        private MoverTimer moverTimer_ = null;

        /// <summary>
        /// A later show call overwrites these, so EventMoveToSuccess and EventMoveToProgress use
        /// the most recent call's callbacks.
        /// </summary>
        private Action eventFadeStart_;
        private Action eventFadeEnd_;
        private Action<float> eventFadeProgress_;

        private void SetMoverTimer()
        {
            if (moverTimer_ == null)
            {
                // Fetched once and reused for every fade on this object.
                moverTimer_ = MoverTimer.GetMover(this.gameObject);
            }
        }

        public void ShowFadeIn(Action _eventFadeStart = null, Action _eventFadeEnd = null, Action<float> _eventFadeProgress = null, float _time = FADE_TIME)
        {
            MenuFlow.Instance.ShowMenuUI(this.transform);

            QuaneRen.SetActive(this.gameObject, true);
            this.gameObject.transform.SetAsLastSibling();

            SetMoverTimer();

            this.eventFadeStart_ = _eventFadeStart;
            this.eventFadeEnd_ = _eventFadeEnd;
            this.eventFadeProgress_ = _eventFadeProgress;

            if (eventFadeStart_ != null)
            {
                // Runs synchronously, before the timer starts.
                eventFadeStart_();
            }

            moverTimer_.MoveTo(_time, 1.0f, 0.0f, EventMoveToSuccess, EventMoveToProgress);
        }

        public void ShowFadeOut(Action _eventFadeStart = null, Action _eventFadeEnd = null, Action<float> _eventFadeProgress = null, float _time = FADE_TIME)
        {
            MenuFlow.Instance.ShowMenuUI(this.transform);

            QuaneRen.SetActive(this.gameObject, true);
            this.gameObject.transform.SetAsLastSibling();

            SetMoverTimer();

            this.eventFadeStart_ = _eventFadeStart;
            this.eventFadeEnd_ = _eventFadeEnd;
            this.eventFadeProgress_ = _eventFadeProgress;

            if (eventFadeStart_ != null)
            {
                eventFadeStart_();
            }
            moverTimer_.MoveTo(_time, 0.0f, 1.0f, EventMoveToSuccess, EventMoveToProgress);
        }

        void EventMoveToSuccess()
        {
            MenuFlow.Instance.HideMenuUI(this.transform);

            QuaneRen.SetActive(this.gameObject, false);

            if (this.eventFadeEnd_ != null)
            {
                this.eventFadeEnd_();
            }
        }

        void EventMoveToProgress(float _progress)
        {
            // Progress is used as the alpha itself, so ShowFadeIn's 1-to-0 range makes the overlay
            // transparent by the end.
            this.canvasGroup_.alpha = _progress;
            if (this.eventFadeProgress_ != null)
            {
                this.eventFadeProgress_(_progress);
            }
        }
    }
}
