/*
 * Runs a hidden developer panel. While this object is active, it listens for swipe starts from the
 * PageSwipeController on the current race and keeps the last four start points. When those points
 * trace a fixed four-corner pattern, it toggles the panel and pauses or unpauses the game through
 * MenuFlow. The public methods edit saved state through GameSave (best score, coins, skin use
 * counts, ad-free flag), rebuild the main menu's skin list, flip god mode on the race cube and
 * force an optimization level. ShowMenu and HideMenu activate this object, and that drives gesture
 * listening through OnEnable and OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CubeTube
{
    public class DeveloperModeMenu : MonoBehaviour
    {
        /// <summary>
        /// Length of the swipe history; EventStartMove checks exactly this many points, so changing
        /// it needs matching checks there.
        /// </summary>
        private const int TAP_NUMBER_MAX = 4;

        public bool isDeveloperMode_ = false;
        public GameObject developerMenu_ = null;

        private PageSwipeController swipeController_ = null;

        /// <summary>
        /// Swipe start points with the newest at index 0. They start as zero vectors, and (0,0)
        /// fails the check on index 3, so no pattern can match before four real swipes.
        /// </summary>
        private Vector2[] vectorPosition_ = new Vector2[TAP_NUMBER_MAX];

        public Text godModeText_ = null;

        public GameObject inGameMenuButton_ = null;

        // Use this for initialization
        void Start()
        {
            // The developer panel starts hidden; ShowDeveloperMenu toggles it from here.
            developerMenu_.SetActive(false);
        }

        public void ShowMenu()
        {
            QuaneRen.SetActive(this.gameObject, true);
            QuaneRen.SetActive(inGameMenuButton_, true);
            // Moved last among its siblings so it draws above the other UI under the same parent.
            this.gameObject.transform.SetAsLastSibling();
            RefreshGodModeButtonText();
        }

        public void HideMenu()
        {
            QuaneRen.SetActive(this.gameObject, false);
            QuaneRen.SetActive(inGameMenuButton_, false);
        }

        #region ENABLE DISABLE

        void OnEnable()
        {
            EnableInput();
        }

        void OnDisable()
        {
            DisableInput();
        }

        #endregion

        private void EnableInput()
        {
            // The controller is looked up once and cached. If the race is missing at enable time,
            // nothing is subscribed until the next enable.
            if (swipeController_ == null)
            {
                GameRace gameRace = MenuFlow.Instance.gameRace_;
                if (gameRace != null)
                {
                    swipeController_ = gameRace.GetComponent<PageSwipeController>();
                }
            }
            if (swipeController_ != null)
            {
                // Subscribing on each enable and unsubscribing in DisableInput keeps one live
                // registration while this object is active.
                swipeController_.AddStartMoveListener(EventStartMove);
            }
        }

        private void DisableInput()
        {
            if (swipeController_ != null)
            {
                swipeController_.RemoveStartMoveListener(EventStartMove);
            }
        }


        private bool isUp(Vector2 _vector)
        {
            // True when y is below half the screen height; isLeft likewise tests x against half
            // the width.
            return _vector.y < Screen.height * 0.5f;
        }

        private bool isLeft(Vector2 _vector)
        {
            return _vector.x < Screen.width * 0.5f;
        }

        private void EventStartMove(Vector2 _startMove)
        {
            // Shift the history by one, dropping the oldest point, then store the new start at
            // index 0.
            for (int i = TAP_NUMBER_MAX - 1; i >= 1; --i)
            {
                vectorPosition_[i] = vectorPosition_[i - 1];
            }
            vectorPosition_[0] = _startMove;

            bool isDeveloperSwipe = true;

            // The checks read newest to oldest. In time order the required points are left with y
            // at or above half height, right with y at or above half, right with y below half,
            // then left with y below half. Example on a 1000x2000 screen: starts at (100,1500),
            // (900,1500), (900,300), (100,300) match, and the toggle fires on the fourth.
            if (isLeft(vectorPosition_[0])  &&   isUp(vectorPosition_[0]))
            {
                // ok
            }
            else
            {
                isDeveloperSwipe = false;
            }

            if (!isLeft(vectorPosition_[1]) &&   isUp(vectorPosition_[1]))
            {
                // ok
            }
            else
            {
                isDeveloperSwipe = false;
            }

            if (!isLeft(vectorPosition_[2]) && !isUp(vectorPosition_[2]))
            {
                // ok
            }
            else
            {
                isDeveloperSwipe = false;
            }

            if ( isLeft(vectorPosition_[3]) && !isUp(vectorPosition_[3]))
            {
                // ok
            }
            else
            {
                isDeveloperSwipe = false;
            }

            if (isDeveloperSwipe)
            {
                ShowDeveloperMenu();
            }
        }

        public void ShowDeveloperMenu()
        {
            // This toggles rather than opens, so the same gesture or call closes the panel again;
            // the pause state follows the new visibility.
            developerMenu_.SetActive(!developerMenu_.activeSelf);
            if (developerMenu_.activeSelf)
            {
                MenuFlow.Instance.PauseGame();
            }
            else
            {
                MenuFlow.Instance.UnpauseGame();
            }
        }

        public void ResetBestScore()
        {
            GameSave.ResetBestScore();
        }

        public void ResetCoins()
        {
            // Brings the balance down by passing the current amount to RemoveCoins rather than
            // setting a value.
            GameSave.RemoveCoins(GameSave.GetCoins());
        }

        public void AddCoins(int _coins)
        {
            GameSave.AddCoins(_coins);
        }

        public void ResetAllSkins()
        {
            // Needs MenuFlow's race and its cube to exist. Each skin's in-memory useAmount_ and
            // its saved value are both set to 0.
            GameCubeSkinConfig skinConfig = MenuFlow.Instance.gameRace_.gameCube_.gameCubeSkinConfig_;
            for (int i = 0; i < skinConfig.skins.Length; ++i)
            {
                skinConfig.skins[i].useAmount_ = 0;
                GameSave.SetSkinUseNumber(skinConfig.skins[i].id_, skinConfig.skins[i].useAmount_);
            }
        }

        public void BuyAllSkins()
        {
            GameCubeSkinConfig skinConfig = MenuFlow.Instance.gameRace_.gameCube_.gameCubeSkinConfig_;
            for (int i = 0; i < skinConfig.skins.Length; ++i)
            {
                // Writes -1 to each skin in memory and in the save, the same path ResetAllSkins
                // uses with 0.
                skinConfig.skins[i].useAmount_ = -1;
                GameSave.SetSkinUseNumber(skinConfig.skins[i].id_, skinConfig.skins[i].useAmount_);
            }
        }

        public void ShowAllConfigSkins()
        {
            MainMenu mainMenu = MenuFlow.Instance.mainMenu_;
            // The list is cleared and rebuilt with one entry per configured skin, in config order,
            // with only skinId_ filled.
            mainMenu.cubeSkinConfig_.Clear();

            GameCubeSkinConfig skinConfig = MenuFlow.Instance.gameRace_.gameCube_.gameCubeSkinConfig_;
            for (int i = 0; i < skinConfig.skins.Length; ++i)
            {
                MainMenu.MenuCubeSkinConfig menuSkinConfig = new MainMenu.MenuCubeSkinConfig();
                menuSkinConfig.skinId_ = skinConfig.skins[i].id_;
                mainMenu.cubeSkinConfig_.Add(menuSkinConfig);
            }
        }

        private bool IsGodMode()
        {
            return MenuFlow.Instance.gameRace_.gameCube_.IsGodMode();
        }

        private void SetGodMode(bool _isGodMode)
        {
            MenuFlow.Instance.gameRace_.gameCube_.SetGodMode(_isGodMode);
            // The label is refreshed after each change so it shows the cube's reported state.
            RefreshGodModeButtonText();
        }

        private void RefreshGodModeButtonText()
        {
            if (IsGodMode())
            {
                godModeText_.text = "God Mode is ON";
            }
            else
            {
                godModeText_.text = "God Mode is OFF";
            }
        }

        public void GodModeOnOff()
        {
            SetGodMode(!IsGodMode());
        }
        
        public void ResetAdFree()
        {
            GameSave.SetAdFree(false);
        }

        public void BuyAdFree()
        {
            GameSave.SetAdFree(true);
        }

        public void ForceOptimizeLevel(int _optimizeLevel)
        {
            GameOptimization.ForceOptimizeLevel(_optimizeLevel);
        }
    }
}
