/*
 * Coordinates the menu screens of the game scene: main menu, HUD, pause, summary, popup and fade
 * panels. It switches between them with chained fades and pauses or resumes the race around the
 * pause menu. Start hides every secondary panel and runs the first fade into the main menu. Most
 * transitions swap panels inside a fade callback so the swap happens while the screen is covered,
 * then refresh the developer menu. It also schedules local notifications when the main or summary
 * menu starts, and exposes listener lists that other scripts join to hear about menu events.
 */
using SolvaVo.Collections;
using System;
using SolvaVo.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace CubeTube
{
	public class MenuFlow : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, so it is valid only after this component's Awake has run. The Instance
		/// setter can replace it.
		/// </summary>
		protected static MenuFlow instance;

		/// <summary>
		/// One local notification: textId_ is looked up through MassText.Text, day_ and hour_ give
		/// the offset from today's midnight, and id_ and sound_ are passed through unchanged.
		/// </summary>
		[Serializable]
		public class LocalNotificationConfig
		{
			public int id_;
			public string textId_;
			public string sound_;
			public int day_;
			public int hour_;
		};

		public LocalNotificationConfig[] localNotifications_;

		public DeveloperModeMenu developerModeMenu_;

		public MainMenu mainMenu_;
		public GameHud gameHud_;
		public PauseMenu pauseMenu_;
		public SummaryMenu summaryMenu_;

		public GameRace gameRace_;

		public PopupMenu popupMenuNoButtons_;
		public PopupMenu popupMenuOneButton_;
		public PopupMenu popupMenuTwoButtons_;
		public FadeMenu fadeMenu_;

		/// <summary>
		/// Filled in OnEnable from the Canvas on this object rather than set in the inspector.
		/// </summary>
		[HideInInspector]
		public Camera menuCamera_;

		[HideInInspector]
		public Canvas canvas_;

		public Camera summaryCamera_;
		public Text summaryText_;
		public Transform disabledMenuParent_;

		public Camera[] screenshotCameras_;

		public static MenuFlow Instance
		{
			get
			{
				return instance;
			}
			set
			{
				instance = value;
			}
		}

		/// <summary>
		/// Sends one notification for each config whose text lookup is non-empty. The time is
		/// today's midnight plus day_ days and hour_ hours, minus a random 0–59 minutes, passed as
		/// whole seconds from now. For example, at 14:00 with day_ 1, hour_ 19 and a random 25, the
		/// target is tomorrow 18:35, 102900 seconds away.
		/// </summary>
		private void SetLocalNotifications()
		{
			string text = string.Empty;
			int seconds = 0;
			DateTime date = DateTime.Now;
			TimeSpan timeSpan = date.TimeOfDay;
			// Subtracting the time of day leaves midnight of the current date.
			DateTime today = date.Add(-timeSpan);
			DateTime localDate;

			for (int i = 0; i < localNotifications_.Length; i++)
			{
				text = MassText.Text(localNotifications_[i].textId_);
				if (string.IsNullOrEmpty(text))
				{
					continue;
				}

				localDate = today.AddDays(localNotifications_[i].day_).AddHours(localNotifications_[i].hour_).AddMinutes(-UnityEngine.Random.Range(0, 60));
				seconds = (int)((localDate - date).TotalMilliseconds / 1000);
				MassPack.LocalNotificationSendMessageWithId(localNotifications_[i].id_, text, seconds, localNotifications_[i].sound_, 1);
			}
		}

		private void Awake()
		{
			instance = this;
		}


        /// <summary>
        /// Deactivates every secondary panel so only the main menu appears when the opening fade
        /// starts. Every panel field must be assigned, or this throws before the transition runs.
        /// </summary>
        private void Start()
        {
            Application.targetFrameRate = 60;

            gameHud_.gameObject.SetActive(false);
            HideMenuUI(gameHud_.transform);
			pauseMenu_.gameObject.SetActive(false);
			HideMenuUI(pauseMenu_.transform);
			summaryMenu_.gameObject.SetActive(false);
			HideMenuUI(summaryMenu_.transform);
			popupMenuNoButtons_.gameObject.SetActive(false);
			HideMenuUI(popupMenuNoButtons_.transform);
			popupMenuOneButton_.gameObject.SetActive(false);
			HideMenuUI(popupMenuOneButton_.transform);
			popupMenuTwoButtons_.gameObject.SetActive(false);
			HideMenuUI(popupMenuTwoButtons_.transform);
			fadeMenu_.gameObject.SetActive(false);
			HideMenuUI(fadeMenu_.transform);

			StartLoadSceneToMainMenuTransition();

			// Hooks MassGameAchievements listeners onto the race's game cube.
			MassGameAchievements.AddGameCubeListeners(gameRace_.gameCube_);
		}

		public Vector3 GetCameraPosition()
		{
			return gameRace_.gameCube_.gameCamera_.transform.position;
		}

		public void ShowMenuUI(Transform _menu)
		{
			
		}

		public void HideMenuUI(Transform _menu)
		{
			
		}


		private void OnEnable()
		{
			// If there is no Canvas, menuCamera_ keeps its previous value.
			canvas_ = GetComponent<Canvas>();
			if (canvas_ != null)
			{
				menuCamera_ = canvas_.worldCamera;
			}
		}

		private void OnDisable()
		{
			
		}

		/// <summary>
		/// Shows or hides the developer menu to match its isDeveloperMode_ flag. It is called after
		/// each transition so the menu follows the flag; a missing developer menu is skipped.
		/// </summary>
		private void ShowDeveloperModeMenu()
		{
			if (developerModeMenu_ != null)
			{
				if (developerModeMenu_.isDeveloperMode_)
				{
					developerModeMenu_.ShowMenu();
				}
				else
				{
					developerModeMenu_.HideMenu();
				}
			}
		}

		/// <summary>
		/// The main menu is shown before the 0.2 s fade. The web view and the first-main-menu event
		/// run only in the callback passed second to ShowFadeIn. The developer menu is refreshed at
		/// once, not after the fade.
		/// </summary>
		public void StartLoadSceneToMainMenuTransition()
		{
            mainMenu_.ShowMenu();
			fadeMenu_.ShowFadeIn(null, () =>
			{
				mainMenu_.ShowWebView();
				EventStartFirstMainMenu();
            }, null, 0.2f);

            ShowDeveloperModeMenu();
		}

		/// <summary>
		/// Chains two fades: the main menu over _menuFadeOutTime, then the HUD over
		/// _gameHudFadeInTime. Each forwards its progress to its own SetFadeProgress, and the
		/// developer menu refresh waits until the HUD fade is done.
		/// </summary>
		public void StartMainMenuToGameTransition(float _menuFadeOutTime, float _gameHudFadeInTime)
		{
			mainMenu_.FadeIn(_menuFadeOutTime, () =>
			{
				gameHud_.ShowMenu(_gameHudFadeInTime, () => 
				{
					ShowDeveloperModeMenu();
				}, (_progress) => 
				{
					gameHud_.SetFadeProgress(_progress);
				});
			}, (_progress) => 
			{
				mainMenu_.SetFadeProgress(_progress);
			});
		}

		public void StartMainMenuToSettingsMenuTransition()
		{
			
		}

		public void StartSettingsMenuToMainMenuTransition()
		{
			
		}

		/// <summary>
		/// Fades out for 0.2 s. While the screen is covered, it raises the summary event (which
		/// also schedules notifications), swaps the HUD for the summary menu and fades back in.
		/// During the fade-in, the summary menu's ShowingMenu gets 1 minus the fade progress.
		/// </summary>
		public void StartGameToSummaryMenuTransition(int _score, int _scoreMax)
		{
			fadeMenu_.ShowFadeOut(null, () =>
				{
					EventStartSummaryMenu(_score);
					gameHud_.HideMenu();
					summaryMenu_.ShowMenu(_score, _scoreMax);
					ShowDeveloperModeMenu();

					fadeMenu_.ShowFadeIn(null, null, (_progress) =>
						{
							summaryMenu_.ShowingMenu(1.0f - _progress);
						}, 0.2f);

				}, null, 0.2f);
		}

		/// <summary>
		/// Pauses the race before hiding the HUD, so gameplay stops as the pause menu starts fading
		/// in.
		/// </summary>
		public void StartGameToPauseMenuTransition()
		{
			PauseGame();
			gameHud_.HideMenu();
			pauseMenu_.ShowMenu(() =>
				{
					ShowDeveloperModeMenu();
				});
		}

		/// <summary>
		/// The race resumes only after the pause menu's hide fade completes; PauseMenu calls this
		/// when its countdown ends. The HUD is shown with zero fade time, and its progress is
		/// forced to 1 in the callback.
		/// </summary>
		public void StartPauseMenuToGameTransition()
		{
			pauseMenu_.HideMenu(() =>
				{
					UnpauseGame();
					gameHud_.ShowMenu(0.0f, () =>
						{
							gameHud_.SetFadeProgress(1.0f);
						}, null);
					ShowDeveloperModeMenu();
				});
		}

		public void StartSummaryMenuToMainMenuTransition()
		{
			fadeMenu_.ShowFadeOut(null, () =>
				{
					EventStartMainMenu();
					summaryMenu_.HideMenu();
					mainMenu_.ShowMenu();
					ShowDeveloperModeMenu();

					fadeMenu_.ShowFadeIn(null, null, null, 0.2f);

				}, (_progress) =>
				{
					summaryMenu_.ShowingMenu(1.0f - _progress);
				}, 0.2f);
		}

		public void PauseGame()
		{
			gameRace_.PauseGame();
		}

		public void UnpauseGame()
		{
			gameRace_.UnpauseGame();
		}

		/// <summary>
		/// Both button texts and callbacks are passed as null.
		/// </summary>
		public void ShowPopupMenuNoButtons(string _titleText, string _descriptionText, Action<PopupMenu> _eventPopupStarted, Action<PopupMenu> _eventPopupShowed, Action<float> _eventPopupShowing = null)
		{
			popupMenuNoButtons_.ShowMenu(_titleText, _descriptionText, _eventPopupStarted, _eventPopupShowed, null, null, null, null, _eventPopupShowing);
		}
		public void HidePopupMenuNoButtons(Action<PopupMenu> _eventPopupHidden)
		{
			popupMenuNoButtons_.HideMenu(_eventPopupHidden);
		}

		/// <summary>
		/// The cancel text and callback are passed as null.
		/// </summary>
		public void ShowPopupMenuOneButton(string _titleText, string _descriptionText, Action<PopupMenu> _eventPopupStarted, Action<PopupMenu> _eventPopupShowed, string _okButtonText, Action<PopupMenu> _eventOkButtonPressed, Action<float> _eventPopupShowing = null)
		{
			popupMenuOneButton_.ShowMenu(_titleText, _descriptionText, _eventPopupStarted, _eventPopupShowed, _okButtonText, _eventOkButtonPressed, null, null, _eventPopupShowing);
		}
		public void HidePopupMenuOneButton(Action<PopupMenu> _eventPopupHidden)
		{
			popupMenuOneButton_.HideMenu(_eventPopupHidden);
		}

		public void ShowPopupMenuTwoButtons(string _titleText, string _descriptionText, Action<PopupMenu> _eventPopupStarted, Action<PopupMenu> _eventPopupShowed, string _okButtonText, Action<PopupMenu> _eventOkButtonPressed, string _cancelButtonText, Action<PopupMenu> _eventCancelButtonPressed, Action<float> _eventPopupShowing = null)
		{
			popupMenuTwoButtons_.ShowMenu(_titleText, _descriptionText, _eventPopupStarted, _eventPopupShowed, _okButtonText, _eventOkButtonPressed, _cancelButtonText, _eventCancelButtonPressed, _eventPopupShowing);
		}
		public void HidePopupMenuTwoButtons(Action<PopupMenu> _eventPopupHidden)
		{
			popupMenuTwoButtons_.HideMenu(_eventPopupHidden);
		}

		private Action eventStartMainMenu_;

		/// <summary>
		/// Raised on returning from the summary menu. Unlike EventStartFirstMainMenu, it also
		/// schedules local notifications.
		/// </summary>
		private void EventStartMainMenu()
		{
			MassGameCustomActions.EventStartMainMenu(true);

			SetLocalNotifications();

			if (eventStartMainMenu_ != null)
			{
				eventStartMainMenu_();
			}
		}
		
		/// <summary>
		/// Removing before adding keeps each handler subscribed at most once; every Add...Listener
		/// method here follows the same rule.
		/// </summary>
		public void AddStartMainMenuListener(Action _eventStartMainMenu)
		{
			RemoveStartMainMenuListener(_eventStartMainMenu);
			eventStartMainMenu_ += _eventStartMainMenu;
		}
		
		public void RemoveStartMainMenuListener(Action _eventStartMainMenu)
		{
			eventStartMainMenu_ -= _eventStartMainMenu;
		}

		private Action eventStartFirstMainMenu_;

		/// <summary>
		/// Raised once the opening fade finishes; it reports the main menu start without scheduling
		/// notifications.
		/// </summary>
		private void EventStartFirstMainMenu()
		{
			MassGameCustomActions.EventStartMainMenu(true);
			
			if (eventStartFirstMainMenu_ != null)
			{
				eventStartFirstMainMenu_();
			}
		}
		
		public void AddStartFirstMainMenuListener(Action _eventStartFirstMainMenu)
		{
			RemoveStartFirstMainMenuListener(_eventStartFirstMainMenu);
			eventStartFirstMainMenu_ += _eventStartFirstMainMenu;
		}
		
		public void RemoveStartFirstMainMenuListener(Action _eventStartFirstMainMenu)
		{
			eventStartFirstMainMenu_ -= _eventStartFirstMainMenu;
		}

		private Action eventStartSummaryMenu_;

		private void EventStartSummaryMenu(int _score)
		{
			MassGameCustomActions.EventStartSummaryMenu(_score, true);

			SetLocalNotifications();
			if (eventStartSummaryMenu_ != null)
			{
				eventStartSummaryMenu_();
			}
		}
		
		public void AddStartSummaryMenuListener(Action _eventStartSummaryMenu)
		{
			RemoveStartSummaryMenuListener(_eventStartSummaryMenu);
			eventStartSummaryMenu_ += _eventStartSummaryMenu;
		}
		
		public void RemoveStartSummaryMenuListener(Action _eventStartSummaryMenu)
		{
			eventStartSummaryMenu_ -= _eventStartSummaryMenu;
		}


		private Action eventMenuButtonPressed_;

		/// <summary>
		/// Public so menus can report a button press; PauseMenu and PopupMenu raise it when the
		/// device back button acts.
		/// </summary>
		public void EventMenuButtonPressed()
		{
			if (eventMenuButtonPressed_ != null)
			{
				eventMenuButtonPressed_();
			}
		}
		
		public void AddMenuButtonPressedListener(Action _eventMenuButtonPressed)
		{
			RemoveMenuButtonPressedListener(_eventMenuButtonPressed);
			eventMenuButtonPressed_ += _eventMenuButtonPressed;
		}
		
		public void RemoveMenuButtonPressedListener(Action _eventMenuButtonPressed)
		{
			eventMenuButtonPressed_ -= _eventMenuButtonPressed;
		}

		private Action<int> eventMainMenuUnlockSkin_;

		public void EventMainMenuUnlockSkin(int _skinId)
		{
			if (eventMainMenuUnlockSkin_ != null)
			{
				eventMainMenuUnlockSkin_(_skinId);
			}
		}

		public void AddMainMenuUnlockSkinListener(Action<int> _eventMainMenuUnlockSkin)
		{
			RemoveMainMenuUnlockSkinListener(_eventMainMenuUnlockSkin);
			eventMainMenuUnlockSkin_ += _eventMainMenuUnlockSkin;
		}

		public void RemoveMainMenuUnlockSkinListener(Action<int> _eventMainMenuUnlockSkin)
		{
			eventMainMenuUnlockSkin_ -= _eventMainMenuUnlockSkin;
		}

		private Action eventMenuCoinsAdded_;
		
		public void EventMenuCoinsAdded()
		{
			if (eventMenuCoinsAdded_ != null)
			{
				eventMenuCoinsAdded_();
			}
		}
		
		public void AddMenuCoinsAddedListener(Action _eventMenuCoinsAdded)
		{
			RemoveMenuCoinsAddedListener(_eventMenuCoinsAdded);
			eventMenuCoinsAdded_ += _eventMenuCoinsAdded;
		}
		
		public void RemoveMenuCoinsAddedListener(Action _eventMenuCoinsAdded)
		{
			eventMenuCoinsAdded_ -= _eventMenuCoinsAdded;
		}
	}
}
