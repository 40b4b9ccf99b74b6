/*
 * Shows and hides the in-game HUD through MenuFlow and fades it in with a MoverTimer. The timer's
 * progress goes only to the caller's callback, so the alpha changes during the fade only if that
 * callback sets it, for example through SetFadeProgress. Regaining application focus calls
 * MenuFlow's game-to-pause transition.
 */
using System;

using UnityEngine;

namespace CubeTube
{
    public class GameHud : MonoBehaviour
    {
        private const float FADE_TIME = 0.2f;
        public CanvasGroup canvasGroup_ = null;

        private MoverTimer moverTimer_ = null;

        private void SetMoverTimer()
        {
            if (moverTimer_ == null)
            {
                moverTimer_ = MoverTimer.GetMover(this.gameObject);
            }
        }

        public void ShowMenu(float _timer, Action _fadeInSuccess, Action<float> _fadeInProgress)
        {
            SetMoverTimer();

            // Alpha is reset to 0 before activation, since the timer below never writes it.
            canvasGroup_.alpha = 0.0f;

            MenuFlow.Instance.ShowMenuUI(this.transform);

            this.gameObject.SetActive(true);
            this.gameObject.transform.SetAsLastSibling();

            moverTimer_.MoveTo(_timer, 0.0f, 1.0f, _fadeInSuccess, _fadeInProgress);
        }

        public void HideMenu()
        {
            this.gameObject.SetActive(false);
            MenuFlow.Instance.HideMenuUI(this.transform);
        }

        public void SetFadeProgress(float _progress)
        {
            canvasGroup_.alpha = _progress;
        }
                
        void OnApplicationFocus(bool focusStatus)
        {
            if (focusStatus)
            {
                MenuFlow.Instance.StartGameToPauseMenuTransition();
            }
        }
    }
}
