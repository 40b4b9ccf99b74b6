/*
 * Shows the running score and the best score, and fades a tutorial panel in and out across the
 * first runs. Start finds the cube, through MenuFlow if none is assigned, and subscribes to its
 * distance, restart, death and direction events. Distance sets the score, death saves the best
 * score and opens the summary, restart refreshes the best score and decides whether the tutorial
 * shows again, and direction changes count toward hiding it. Fades run on a MoverTimer whose
 * progress callback writes the canvas group alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CubeTube{
    public class GameScore : MonoBehaviour
    {
        const int tutorialTextShowedMax_ = 5;
        const int tutorialChangeDirectionCounterMax_ = 3;
        const float FADE_TIME = 0.2f;

        GameCube gameCube_;

        public Text scoreText_;
        public Text bestScoreText_;

        int score_;

        /// <summary>
        /// Starting at -1 means the first call with a score of 0 still writes the text.
        /// </summary>
        private int previousScore_ = -1;
        private int previousBestScore_ = -1;

        //학습용 텍스트
        int tutorialTextShowed_ = 0;
        int tutorialChangeDirectionCounter_ = 0;
        public CanvasGroup tutorialCanvasGroup_;
        bool isShowingTutorialCanvasGroup_ = false;
        float tutorialCanvasGroupAlpha_;
        MoverTimer tutorialCanvasGroupMover_;

        // Use this for initialization
        void Start()
        {
            scoreText_.text = string.Empty;

            tutorialTextShowed_ = 0;
            tutorialChangeDirectionCounter_ = 0;
            // The counter was just set to 0, so this branch always shows the panel on the first
            // run; the showing flag is cleared first so the non-forced show is not skipped.
            if (tutorialTextShowed_ < tutorialTextShowedMax_)
            {
                isShowingTutorialCanvasGroup_ = false;
                ShowTutorialCanvasGroup(false);
            }
            else
            {
                HideTutorialCanvasGroup(true);
            }

            tutorialChangeDirectionCounter_ = 0;

            if (gameCube_ == null)
            {
                MenuFlow menuFlow = MenuFlow.Instance;
                if (menuFlow != null && menuFlow.gameRace_ != null)
                {
                    gameCube_ = menuFlow.gameRace_.gameCube_;
                }
            }
            // Without a cube no listener is added, so score, death and tutorial updates never
            // arrive.
            if (gameCube_ != null)
            {
                gameCube_.AddChangeDistanceListener(EventChangeDistance);
                gameCube_.AddRestartListener(EventRestart);
                gameCube_.AddStartDeadListener(EventStartDead);
                gameCube_.AddChangeDirectionListener(EventChangeDirection);
            }
        }
        void OnEnable()
        {
            SetBestScoreText(GetBestScore());
        }
        void OnDisable()
        {
        }

        void SetScoreText(int _score)
        {
            if (previousScore_ != _score)
            {
                previousScore_ = _score;
                scoreText_.text = QuaneRen.CreateString(previousScore_);
            }
        }

        void SetBestScoreText(int _bestScore)
        {
            if (previousBestScore_ != _bestScore)
            {
                previousBestScore_ = _bestScore;
                string bestScore = QuaneRen.CreateString(previousBestScore_);
                string formatedBestScore = MassText.Text("BestScoreHudText");
                formatedBestScore = formatedBestScore.Replace("$BestScore$", bestScore);
                bestScoreText_.text = formatedBestScore;
            }
        }

        void EventChangeDistance(float _distance)
        {
            // Every four units of distance give one point, truncated: 10 units give 2.5, which
            // becomes 2.
            score_ = (int)(_distance * 0.25f);
            SetScoreText(score_);
        }

        void EventRestart()
        {
            SetBestScoreText(GetBestScore());

            // Each restart counts a shown run; with a limit of 5 the panel appears on the start
            // run and the next four restarts, and from the fifth restart on it is hidden at once.
            tutorialTextShowed_++;
            if (tutorialTextShowed_ < tutorialTextShowedMax_)
            {
                isShowingTutorialCanvasGroup_ = false;
                ShowTutorialCanvasGroup(false);
            }
            else
            {
                HideTutorialCanvasGroup(true);
            }

            tutorialChangeDirectionCounter_ = 0;
        }

        void EventStartDead()
        {
            // The best score is saved before being read back, so the summary gets the new best
            // when this run beat it.
            SetBestScore(score_);

            MenuFlow.Instance.StartGameToSummaryMenuTransition(score_, GetBestScore());
        }

        int GetBestScore()
        {
            return GameSave.GetBestScore();
        }
        bool SetBestScore(int _score)
        {
            return GameSave.SetBestScore(_score);
        }

        void EventChangeDirection(bool _directionRight)
        {
            tutorialChangeDirectionCounter_++;
            // Equality fires once per run: the third direction change starts the fade-out, and
            // later ones do nothing until a restart resets the counter.
            if (tutorialChangeDirectionCounter_ == tutorialChangeDirectionCounterMax_)
            {
                HideTutorialCanvasGroup(false);
            }
        }

        void ShowTutorialCanvasGroup(bool _force)
        {
            // A forced show turns the panel on without fading and leaves the alpha as it was.
            if (_force)
            {
                isShowingTutorialCanvasGroup_ = true;
                QuaneRen.SetActive(tutorialCanvasGroup_.gameObject, true);
                return;
            }

            if (isShowingTutorialCanvasGroup_)
            {
                return;
            }
            isShowingTutorialCanvasGroup_ = true;
            QuaneRen.SetActive(tutorialCanvasGroup_.gameObject, true);

            if (tutorialCanvasGroupMover_ == null)
            {
                // The mover is created on the first non-forced show, and the non-forced hide uses
                // the one made here.
                tutorialCanvasGroupMover_ = MoverTimer.GetMover(tutorialCanvasGroup_.gameObject);
            }
            tutorialCanvasGroupAlpha_ = 0f;
            tutorialCanvasGroupMover_.MoveTo(FADE_TIME, 0f, 1f, null, EventMoveToProgress);
        }
        void HideTutorialCanvasGroup(bool _force)
        {
            if (_force)
            {
                QuaneRen.SetActive(tutorialCanvasGroup_.gameObject, false);
                isShowingTutorialCanvasGroup_ = false;
                return;
            }

            // Returning when already hidden keeps a second fade-out from starting over the first.
            if (!isShowingTutorialCanvasGroup_)
            {
                return;
            }
            isShowingTutorialCanvasGroup_ = false;
            // The panel stays active during the fade and is switched off only when the mover
            // reports completion.
            tutorialCanvasGroupMover_.MoveTo(FADE_TIME, 1f, 0f, EventMoveToSuccessHide, EventMoveToProgress);
        }
        void EventMoveToSuccessHide()
        {
            QuaneRen.SetActive(tutorialCanvasGroup_.gameObject, false);
            isShowingTutorialCanvasGroup_ = false;
        }
        void EventMoveToProgress(float _progress)
        {
            tutorialCanvasGroupAlpha_ = _progress;
            tutorialCanvasGroup_.alpha = tutorialCanvasGroupAlpha_;
        }
    }
    
}
