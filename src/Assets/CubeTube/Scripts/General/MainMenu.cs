/*
 * Runs the main menu of the cube game: a carousel of cube skins the player swipes through, the
 * buttons to start, rent or buy the centered skin, and a bottom bar with ad-free, sound, restore
 * and leaderboard actions. Update drives a small state machine (runState) that animates swiping
 * while choosing, plays the unlock sequence, and waits for skin sounds before handing the chosen
 * skin to gameRace_ and hiding the menu. Touch input arrives through the uiSwipeController_
 * listeners and is ignored whenever isMenuActive_ is false, which every popup, web view and
 * transition clears and restores. Ads, purchases and restores run as chains of callbacks, where
 * each popup's hide callback starts the next step. ShowMenu must run before the carousel fields
 * and skin lists hold usable values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CubeTube
{
public class MainMenu : MonoBehaviour
{
	/// <summary>
	/// Passed as both time arguments of StartMainMenuToGameTransition when the game starts.
	/// </summary>
	private const float FADE_TIME = 0.2f;

	/// <summary>
	/// Menu phases. CHOOSE_SKIN is the idle, interactive phase. The UNLOCK_SKIN and STARTING_GAME
	/// groups each go through an entry state, a PRELOAD state that waits for skin sounds, and a
	/// SHOWING state. START_GAME ends the menu. StartState runs each state's entry work, and
	/// runState runs its per-frame work.
	/// </summary>
	public enum State
	{
		CHOOSE_SKIN,
		STARTING_GAME,
        STARTING_GAME_PRELOAD,
		STARTING_GAME_SHOWING,
		START_GAME,
		UNLOCK_SKIN,
        UNLOCK_SKIN_PRELOAD,
		UNLOCK_SKIN_SHOWING,
	};

	/// <summary>
	/// Positions in this list are what currentActiveSkin_ and every _menuSkinId argument index.
	/// Each entry's skinId_ is turned into a skin number through GetSkinNumber before use.
	/// </summary>
	[HideInInspector]
	public List<MenuCubeSkinConfig> activeCubeSkinConfig_ = new List<MenuCubeSkinConfig>();

	public const float menuStartTime_ = 1.5f;	// seconds to leave the menu without acceleration
	/// <summary>
	/// Seconds StartRentSkinTimer allows a rewarded ad to load before RunRentSkinTimer gives up and
	/// shows the error popup.
	/// </summary>
	public const float RENT_SKIN_TIMER = 10f;
	/// <summary>
	/// Duration of the bottom menu tween when the banner's visibility or height changes.
	/// </summary>
	private const float BANNER_MOVE_TIME = 0.2f;

	[Serializable]
	public struct MenuCubeSkinConfig
	{
		public int skinId_;						// id of the skin in the game
	}

	/// <summary>
	/// Per-skin menu objects. Because this is a struct, changing an entry of cubeSkins_ requires
	/// writing the whole value back into the list, as UNLOCK_SKIN_SHOWING does with the result of
	/// UnlockActiveUnknownMenuSkin.
	/// </summary>
	public struct MenuCubeSkin
	{
		public int skinId_;						// number of the skin in the game's skin config
		public GameObject gameObject_;			// skin 3D object in menu
		public GameObject gameObjectBottom_;	// skin bottom view in menu
		public Animator animator_;
		public GameCubeSkin gameCubeSkinScript_;
		public int idleAnimationHash_;			// animation hash to play when chosing this skin
		public GameCubeDeath unlockParticlesScript_;
	}

	/// <summary>
	/// StartWithUnlock reorders this list, and IsSkinAvailableInMenu searches it.
	/// </summary>
	public List<MenuCubeSkinConfig> cubeSkinConfig_;		// config for cube skins used in menu, pushed from GameCubeSkinConfig
	[HideInInspector]
	public List<MenuCubeSkin> cubeSkins_ = new List<MenuCubeSkin>();

	// Transform config
	[HideInInspector]
	public static Vector3 startSkinPosition_ = new Vector3(0f, -3.8f, -0.5f);		// start position of skins in menu, local to GameRace.gameBlocksTransform

	[HideInInspector]
	public Vector3 menuStartPosition_;

	private GameRace gameRace_;
	/// <summary>
	/// Hash of the "unlock" animator state. It is computed once, on the first entry into
	/// UNLOCK_SKIN_SHOWING; 0 means it is not computed yet.
	/// </summary>
	private int unlockAnimationHash_;

	/// <summary>
	/// Current phase and the seconds spent in it. StartState resets the timer to 0, and runState
	/// adds each frame's time.
	/// </summary>
	private State state_;
	private float stateTimer_;
	
	public GameObject startGameButton_;
	public GameObject rentSkinButton_;
	public GameObject buySkinForCoinsButton_;
	public GameObject startGameRentSkinButton_;
	public Text remainingRentSkinCountText_;
	public Text buySkinForCoinsButtonText_;
	public Text buySkinForIapButtonText_;

	public CanvasGroup canvasGroup_;

	/// <summary>
	/// Input gate: every touch handler and the back button return early while this is false.
	/// </summary>
	private bool isMenuActive_ = false;
	/// <summary>
	/// Longest _time that EventTap still accepts as a tap; EventMove also stops treating a touch as
	/// a tap after this many seconds.
	/// </summary>
	private float tapTime_ = 0.25f;
	/// <summary>
	/// Multiplied by Screen.width, so with 0.1 on a 1080-pixel-wide screen the finger may drift 108
	/// pixels and still tap.
	/// </summary>
	private float tapRadius_ = 0.1f;	// radius of tap, screen width dependent
	/// <summary>
	/// Signed carousel speed left by a fling, in offset units per second. UpdateSwipeMove clamps
	/// it, applies it and decays it.
	/// </summary>
	private float swipeSpeed_;
	/// <summary>
	/// Skin number (a GetSkinNumber result) of the centered skin; it is -1 until ShowMenu sets it.
	/// The two Set… conversion methods keep it in step with currentActiveSkin_.
	/// </summary>
	private int currentActiveSkinId_ = -1;
	private bool startMoving_;
	private Vector2 startMovePosition_;
	private Vector2 activeMovePosition_;
	private float startMoveTime_;
	/// <summary>
	/// Radius of the circle the skins sit on, and the angle in radians between neighboring skins;
	/// both are used in SetSkinsPosition.
	/// </summary>
	private float skinRadius_ = 15f;
	private float skinRadiusAngleDistance_ = 0.25132743f;
	private bool isTapping_;
	private MoverTimer moverTimer_;
	/// <summary>
	/// Centered skin at the last visibility pass in SetSkinsPosition. A value of -1 forces the next
	/// call to set visibility for every skin.
	/// </summary>
	private int previousActiveSkin_ = -1;
	private int currentTargetSkin_;
	private int currentActiveSkin_;		// current active skin described by skin number in config
	/// <summary>
	/// Once it passes ±0.5, MoveSkins switches to the neighboring skin and wraps the offset by one.
	/// </summary>
	private float currentActiveSkinPosition_;			// current active skin position between -0.5 and 0.5
	/// <summary>
	/// Set by StartWithUnlock and consumed the next time CHOOSE_SKIN is entered, which then goes
	/// straight into UNLOCK_SKIN.
	/// </summary>
	private bool startWithUnlock_;
	/// <summary>
	/// Amount removed from the magnitude of swipeSpeed_ per second while coasting.
	/// </summary>
	private float swipeDeacceleration_ = 2f;	// units/s                                                                
	private Vector3 menuStartAcceleration_;
	private float swipeSpeedMin_ = 2f;	// units/s
	private float swipeSpeedMax_ = 5f;	// units/s

	public PageSwipeController swipeController_;

	public UnityEngine.UI.UiPageSwipeController uiSwipeController_;		// swipe controller for UGUI Ui event system

	/// <summary>
	/// Debounce for preloading the centered skin's sounds. The countdown restarts at
	/// UPDATE_SKIN_PRELOAD_TIME_MAX whenever the skin id differs from previousUpdateSkinPreloadId_.
	/// </summary>
	private float UpdateSkinPreloadTime_;
	private float UPDATE_SKIN_PRELOAD_TIME_MAX = 1f;
	private int previousUpdateSkinPreloadId_ = -1;
	private bool rentActiveSkinSuccess_;
    [Header("BottomMenu")]
    public Button adFreeButton_;
    public RectTransform bottomMenu_;
    private MoverTimer bottomMenuMoverTimer_;
    public RectTransform swipeArea_;
    /// <summary>
    /// Banner state applied last. RefreshBanner tweens the bottom menu only when either value
    /// differs from the new one.
    /// </summary>
    private bool previousBannerActive_;
    private float previousBannerHeight_;
	public GameObject soundOnImage_;
	public GameObject soundOffImage_;
	/// <summary>
	/// Index of the restored product being verified. It is reset to 0 when a restore succeeds and
	/// increased after each verified or skipped product.
	/// </summary>
	private int restoreProductId_;


    /// <summary>
    /// Only reserves capacity for the largest possible active list, so filling it later doesn't
    /// regrow it. This requires cubeSkinConfig_ to be assigned before Awake runs.
    /// </summary>
    private void Awake()
	{
		// Preallocate memory for config list
		activeCubeSkinConfig_.Capacity = cubeSkinConfig_.Count;
	}

    /// <summary>
    /// Reads gameRace_ from MenuFlow.Instance, so MenuFlow must exist before the menu is enabled.
    /// Keep the listener set here identical to the one removed in OnDisable.
    /// </summary>
    private void OnEnable()
	{
		EnableMenu();

		moverTimer_ = MoverTimer.GetMover(gameObject);

		gameRace_ = MenuFlow.Instance.gameRace_;

		if (uiSwipeController_ != null)
		{
			// Ui event handlers
			uiSwipeController_.AddSwipeListener(EventSwipe);
			uiSwipeController_.AddStartMoveListener(EventStartMove);
			uiSwipeController_.AddEndMoveListener(EventEndMove);
			uiSwipeController_.AddMoveListener(EventMove);
			uiSwipeController_.AddTapListener(EventTap);
		}
	}

	private void OnDisable()
	{
		if (uiSwipeController_ != null)
		{
			uiSwipeController_.RemoveSwipeListener(EventSwipe);
			uiSwipeController_.RemoveStartMoveListener(EventStartMove);
			uiSwipeController_.RemoveEndMoveListener(EventEndMove);
			uiSwipeController_.RemoveMoveListener(EventMove);
			uiSwipeController_.RemoveTapListener(EventTap);
		}
	}

	private bool isMenuActive()
	{
		return isMenuActive_;
	}

	private void EnableMenu()
	{
		isMenuActive_ = true;
	}

	private void DisableMenu()
	{
		isMenuActive_ = false;
	}

    /// <summary>
    /// Advances the state machine by the time QuaneRen.GetFrameTime returns for
    /// Time.smoothDeltaTime, then lets RefreshBanner pick up banner changes; RefreshBanner only
    /// acts when something changed.
    /// </summary>
    void Update()
	{
		float time = QuaneRen.GetFrameTime(Time.smoothDeltaTime);
		runState(time);
		RefreshBanner();
	}

	/// <summary>
	/// Ignored while input is disabled. Otherwise it asks for confirmation in a native dialog; OK
	/// quits the app and Cancel has no callback.
	/// </summary>
	private void EventBackButtonPressed()
	{
		if (!isMenuActive())
		{
			return;
		}
		MenuFlow.Instance.EventMenuButtonPressed();

		QuaneRen.Log("MainMenu EventBackButtonPressed");
		SolvaVo.Collections.Singleton<MassPack>.Instance.showNativeAlertDialog(MassText.Text("QuitAppTitle"), MassText.Text("QuitAppText"), MassText.Text("QuitAppButtonOk"), QuitAppButtonOk, MassText.Text("QuitAppButtonCancel"), null);
	}

	private void QuitAppButtonOk()
	{
		QuaneRen.Log("Application.Quit");
		MassPack.ApplicationQuit();
	}

	/// <summary>
	/// Scales the swipe's horizontal component by 2 / Screen.width and raises small non-zero
	/// results to swipeSpeedMin_. On a 1000-pixel screen, 500 gives 1.0, which is raised to 2; 3000
	/// gives 6, which UpdateSwipeMove later clamps to 5. A zero swipe stays 0. Any pending tap ends
	/// here.
	/// </summary>
	private void EventSwipe(Vector2 _swipeDirection)
	{
		if (!isMenuActive())
		{
			return;
		}

		isTapping_ = false;
		swipeSpeed_ = _swipeDirection.x * 2 / Screen.width;
		if (Mathf.Abs(swipeSpeed_) < swipeSpeedMin_)
		{
			if (swipeSpeed_ < 0)
			{
				swipeSpeed_ = -swipeSpeedMin_;
			}
			else if (swipeSpeed_ > 0)
			{
				swipeSpeed_ = swipeSpeedMin_;
			}
		}
	}

	/// <summary>
	/// A new touch stops any coasting, records where and when it began for tap detection, and aims
	/// the target at the skin that is already centered.
	/// </summary>
	private void EventStartMove(Vector2 _startMove)
	{
		if (!isMenuActive())
		{
			return;
		}

		swipeSpeed_ = 0;
		startMoving_ = true;
		startMovePosition_ = _startMove;
		activeMovePosition_ = _startMove;
		startMoveTime_ = Time.time;
		currentTargetSkin_ = currentActiveSkin_;
	}

	/// <summary>
	/// Releasing the finger stops direct dragging, so UpdateSwipeMove can coast or settle. A touch
	/// still counted as a tap runs the centered skin's main action.
	/// </summary>
	private void EventEndMove(Vector2 _startMove)
	{
		if (!isMenuActive())
		{
			return;
		}
		startMoving_ = false;
		if (isTapping_)
		{
			TapOnScreen();
			isTapping_ = false;
		}
	}

	/// <summary>
	/// Acts like pressing whichever action button is visible, checked in this order: start, start
	/// with rented skin, rent, buy for coins. If none is visible, nothing happens.
	/// </summary>
	private void TapOnScreen()
	{
		if(startGameButton_.activeSelf)
		{
			StartGameAction();
		}
		else if (startGameRentSkinButton_.activeSelf)
		{
			StartGameAction();
		}
		else if (rentSkinButton_.activeSelf)
		{
			RentActiveSkinAction();
		}
		else if (buySkinForCoinsButton_.activeSelf)
		{
			BuyActiveSkinForCoinsAction();
		}
	}

	/// <summary>
	/// While a tap is still possible, this adds up the movement and ends the tap once it lasts
	/// tapTime_ or drifts beyond tapRadius_ of the screen width. After that, the carousel is
	/// dragged directly.
	/// </summary>
	private void EventMove(Vector2 _swipeMove)
	{
		if (!isMenuActive())
		{
			return;
		}
		if (isTapping_)
		{
			activeMovePosition_ += _swipeMove;
			if (Time.time - startMoveTime_ >= tapTime_)
			{
				isTapping_ = false;
			}
			else if ((activeMovePosition_ - startMovePosition_).magnitude >= tapRadius_ * Screen.width)
			{
				isTapping_ = false;
			}
		}
		if (!isTapping_)
		{
			// Five offset units per screen width, capped at swipeSpeedMax_/60 per event. A
			// 30-pixel move on a 1000-pixel screen gives 0.15, clamped to about 0.083.
			float speed = 5 * _swipeMove.x / Screen.width;
			const float frameRate = 60f;
			float maxDistance = swipeSpeedMax_ / frameRate;
			speed = Mathf.Clamp(speed, -maxDistance, maxDistance);
			MoveSkins(speed);
		}
	}

	/// <summary>
	/// Only a _time no greater than tapTime_ triggers the centered skin's action.
	/// </summary>
	private void EventTap(float _time, Vector2 _endTap)
	{
		QuaneRen.Log("EventTap: " + _time);
		if (_time <= tapTime_)
		{
			TapOnScreen();
		}
	}

	public void SetCurrentActiveSkinId(int _skinId)
	{
		currentActiveSkinId_ = _skinId;
	}

	public int GetCurrentActiveSkinId()
	{
		return currentActiveSkinId_;
	}

	/// <summary>
	/// Order matters: the id is stored before the config is rebuilt, and the position lookup
	/// afterwards reads activeCubeSkinConfig_.
	/// </summary>
	private void CreateActiveCubeSkinConfigAndSetId(int _skinId)
	{
		SetCurrentActiveSkinId(_skinId);
		gameRace_.gameCube_.gameCubeSkinConfig_.CreateActiveCubeSkinConfig(gameRace_.gameCube_, this);
		SetCurrentActiveSkinFromCurrentActiveSkinId();
	}

	/// <summary>
	/// Linear search for the entry whose skin number equals currentActiveSkinId_. If no entry
	/// matches, it falls back to position 0.
	/// </summary>
	private void SetCurrentActiveSkinFromCurrentActiveSkinId()
	{
		currentActiveSkin_ = 0;

		for (int i = 0; i < activeCubeSkinConfig_.Count; ++i)
		{
			if (gameRace_.gameCube_.gameCubeSkinConfig_.GetSkinNumber(activeCubeSkinConfig_[i].skinId_) == currentActiveSkinId_)
			{
				currentActiveSkin_ = i;
				break;
			}
		}
	}

	/// <summary>
	/// Reverse conversion. An out-of-range position is reset to 0 before indexing.
	/// </summary>
	private void SetCurrentActiveSkinIdFromCurrentActiveSkin()
	{
		if (currentActiveSkin_ < 0 || currentActiveSkin_ >= activeCubeSkinConfig_.Count)
		{
			currentActiveSkin_ = 0;
		}
		currentActiveSkinId_ = gameRace_.gameCube_.gameCubeSkinConfig_.GetSkinNumber(activeCubeSkinConfig_[currentActiveSkin_].skinId_);
	}

	/// <summary>
	/// Brings the menu up and resets it: it restores the saved skin, rebuilds the active skin list,
	/// centers that skin, refreshes the buttons and banner, and enters CHOOSE_SKIN. Entering
	/// CHOOSE_SKIN is also where a pending StartWithUnlock becomes the unlock sequence.
	/// </summary>
	public void ShowMenu()
	{
		SolvaVo.Collections.Singleton<MassPack>.Instance.AddBackButtonPressedListener(EventBackButtonPressed);
		MenuFlow.Instance.ShowMenuUI(transform);	// parent MainMenu UI Canvas to active BaseMenu UI canvas

		QuaneRen.SetActive(gameObject, true);
		gameObject.transform.SetAsLastSibling();	// Bring menu containter to front

		canvasGroup_.alpha = 1f;

		moverTimer_ = MoverTimer.GetMover(gameObject);

		gameRace_.gameCube_.gameCamera_.RestartMenuCamera();
		gameRace_.gameCube_.StartMenu();

		// Init terrain, see GameTerrain.StartMenu
		gameRace_.gameTerrain_.StartMenu();

		// Init Skins
		currentActiveSkinId_ = GameSave.GetActiveSkinId();
		// A negative saved id means no skin has been stored yet, so the first configured entry's
		// skin number is used.
		if (currentActiveSkinId_ < 0)
		{
			currentActiveSkinId_ = gameRace_.gameCube_.gameCubeSkinConfig_.GetSkinNumber(cubeSkinConfig_[0].skinId_);
		}

		CreateActiveCubeSkinConfigAndSetId(currentActiveSkinId_);
		currentTargetSkin_ = currentActiveSkin_;
		currentActiveSkinPosition_ = 0f;

		// Sanity checks
		if (currentActiveSkin_ < 0 || currentActiveSkin_ >= activeCubeSkinConfig_.Count)
		{
			currentActiveSkin_ = 0;
		}
		RefreshSoundOnOffButtons();
		RefreshAdFreeButton();

		// ShowSkins places the carousel first; EventChooseCurrentSkin then sets the action buttons
		// for the centered skin.
		ShowSkins();
		EventChooseCurrentSkin(currentActiveSkin_);

		StartState(State.CHOOSE_SKIN);

        // Forced, so the bottom menu jumps to the banner height instead of tweening from earlier
        // values.
        RefreshBanner(true);
    }

    /// <summary>
    /// Runs moverTimer_ from 1 to 0 over _time, reporting progress to _fadeInProgress and
    /// completion to _fadeInEnd. SetFadeProgress can apply those values as canvas alpha.
    /// </summary>
    public void FadeIn(float _time, System.Action _fadeInEnd, System.Action<float> _fadeInProgress)
	{
		moverTimer_.MoveTo(_time, 1f, 0f, _fadeInEnd, _fadeInProgress);
	}

	public void SetFadeProgress(float _progress)
	{
		canvasGroup_.alpha = _progress;
	}

	/// <summary>
	/// Reverse of ShowMenu: drops the back-button listener, stops web-view polling, hides the
	/// carousel skins, deactivates the menu and reparents its canvas.
	/// </summary>
	public void HideMenu()
	{
		SolvaVo.Collections.Singleton<MassPack>.Instance.RemoveBackButtonPressedListener(EventBackButtonPressed);

		CancelInvoke("TryShowWebView");
		HideSkins();

		QuaneRen.SetActive(gameObject, false);
		MenuFlow.Instance.HideMenuUI(transform);	// reparent MainMenu UI canvas from active BaseMenu UI canvas to UIMenuContainer
	}

	/// <summary>
	/// Does nothing for ad-free players. If the first attempt doesn't show the view, TryShowWebView
	/// is polled once per second. The first callback disables menu input and the second re-enables
	/// it.
	/// </summary>
	public void ShowWebView()
	{
		if (GameSave.IsAdFree())
		{
			return;
		}
		if (MassWebView.ShowWebView(() =>
		{
			DisableMenu();
		},
		() =>
		{
			EnableMenu();
		}))
		{
			return;
		}
		CancelInvoke("TryShowWebView");
		InvokeRepeating("TryShowWebView", 1f, 1f);	// TryShowWebView every 1 second
	}

	/// <summary>
	/// Retries only while menu input is enabled, and cancels the repeating invoke once a view is
	/// shown.
	/// </summary>
	private void TryShowWebView()
	{
		if (isMenuActive())
		{
			if (MassWebView.ShowWebView(() =>
			{
				DisableMenu();
			},
			() =>
			{
				EnableMenu();
			}))
			{
				CancelInvoke("TryShowWebView");
			}
		}
	}

    public void StartGame()
	{
		StartGameAction();
	}

	/// <summary>
	/// Accepted only in CHOOSE_SKIN, so repeated presses during the start sequence are ignored.
	/// </summary>
	private void StartGameAction()
	{
		if (state_ != State.CHOOSE_SKIN)
		{
			return;
		}
		MenuFlow.Instance.EventMenuButtonPressed();
		StartState(State.STARTING_GAME);
	}

	public void SetCurrentSkin()
	{
	}

    /// <summary>
    /// Adds _speed to the fractional offset. With 5 skins, centered skin 3 at offset 0.45 plus 0.15
    /// gives 0.6: the offset becomes -0.4 and the centered skin becomes (5+3-1)%5 = 2. Passing -0.5
    /// the other way picks (5+3+1)%5 = 4. Each switch updates the skin id and the buttons. Ignored
    /// in START_GAME.
    /// </summary>
    public void MoveSkins(float _speed)
	{
		if (state_ == State.START_GAME)
		{
			return;
		}
		currentActiveSkinPosition_ += _speed;
		if (currentActiveSkinPosition_ > 0.5f)
		{
			currentActiveSkinPosition_ = currentActiveSkinPosition_ - 1f;
			currentActiveSkin_ = (cubeSkins_.Count + currentActiveSkin_ - 1) % cubeSkins_.Count;
			currentTargetSkin_ = currentActiveSkin_;
			SetCurrentActiveSkinIdFromCurrentActiveSkin();
			EventChooseCurrentSkin(currentActiveSkin_);
		}
		else if (currentActiveSkinPosition_ < -0.5f)
		{
			currentActiveSkinPosition_ = currentActiveSkinPosition_ + 1f;
			currentActiveSkin_ = (cubeSkins_.Count + currentActiveSkin_ + 1) % cubeSkins_.Count;
			currentTargetSkin_ = currentActiveSkin_;
			SetCurrentActiveSkinIdFromCurrentActiveSkin();
			EventChooseCurrentSkin(currentActiveSkin_);
		}
		SetSkinsPosition(currentActiveSkin_, currentActiveSkinPosition_);
	}

    public void ShowPreviousSkin()
	{
	}

    public void ShowNextSkin()
	{
	}

	/// <summary>
	/// Completion handler for a tween of the offset: snaps to currentTargetSkin_ with zero offset
	/// and updates the id.
	/// </summary>
	private void EventMoveToSuccess()
	{
		currentActiveSkin_ = currentTargetSkin_;
		currentActiveSkinPosition_ = 0;
		SetCurrentActiveSkinIdFromCurrentActiveSkin();
		SetSkinsPosition(currentActiveSkin_, currentActiveSkinPosition_);
	}

	private void EventMoveToProgress(float _progress)
	{
		currentActiveSkinPosition_ = _progress;
		SetSkinsPosition(currentActiveSkin_, currentActiveSkinPosition_);
	}

	/// <summary>
	/// Resetting previousActiveSkin_ to -1 makes the next SetSkinsPosition set visibility for every
	/// skin, not only for those whose range changed.
	/// </summary>
	private void ShowSkins()
	{
		previousActiveSkin_ = -1;
		gameRace_.gameCube_.gameCubeSkinConfig_.SetMenuSkins(gameRace_.gameCube_, this);
		currentActiveSkinPosition_ = 0f;
		SetSkinsPosition(currentActiveSkin_, currentActiveSkinPosition_);
	}

	private void HideSkins()
	{
		gameRace_.gameCube_.gameCubeSkinConfig_.HideMenuSkins(gameRace_.gameCube_, this);
	}

	/// <summary>
	/// Lays the skins on a circle of radius skinRadius_ whose center lies skinRadius_ above
	/// startSkinPosition_, and shows only the skins near the center. With fewer than 3 skins
	/// nothing is placed.
	/// </summary>
	private void SetSkinsPosition(int _currentActiveSkin, float _currentActiveSkinPosition)
	{
		// The visibility index for skin i is (count + active - i + 2) % count. The centered skin
		// gets 2, its neighbors 1 and 3, and the next ones 0 and 4, so indexes below 5 keep up to
		// two skins visible on each side.
		const int CUBE_SKIN_EDGE = 5;	// only first and second cube in both directions by index - see below

		if (cubeSkins_.Count < 3)
		{
			return;
		}

		// Optimization: show unlocked cubes and hide locked cubes
		if (previousActiveSkin_ != _currentActiveSkin)
		{
			for (int i = 0; i < cubeSkins_.Count; ++i)
			{
				int index = (cubeSkins_.Count + _currentActiveSkin - i + 2) % cubeSkins_.Count;		// visibility index, considering only center of cube over water
				int previousIndex;
				if (previousActiveSkin_ >= 0)
				{
					previousIndex = (cubeSkins_.Count + previousActiveSkin_ - i + 2) % cubeSkins_.Count;	// visibility index, considering only center of cube over water
				}
				else
				{
					previousIndex = -1;
				}

				if (index < CUBE_SKIN_EDGE)
				{
					if (previousIndex < 0 || previousIndex >= CUBE_SKIN_EDGE)
					{
						// The idle animation restarts only when QuaneRen.SetActive returns true
						// for the cube object.
						if (QuaneRen.SetActive(cubeSkins_[i].gameObject_, true))
						{
							if (cubeSkins_[i].animator_ != null)
							{
								if (cubeSkins_[i].idleAnimationHash_ != 0)
								{
									cubeSkins_[i].animator_.Play(cubeSkins_[i].idleAnimationHash_);
								}
							}
						}
						QuaneRen.SetActive(cubeSkins_[i].gameObjectBottom_, true);
						if (cubeSkins_[i].gameCubeSkinScript_ != null)
						{
							if (cubeSkins_[i].gameCubeSkinScript_.particleSystem_ != null)
							{
								QuaneRen.SetActive(cubeSkins_[i].gameCubeSkinScript_.particleSystem_.gameObject, true);
							}
						}
					}
				}
				else if (previousIndex < 0 || previousIndex < CUBE_SKIN_EDGE)
				{
					QuaneRen.SetActive(cubeSkins_[i].gameObject_, false);
					QuaneRen.SetActive(cubeSkins_[i].gameObjectBottom_, false);
					if (cubeSkins_[i].gameCubeSkinScript_ != null)
					{
						if (cubeSkins_[i].gameCubeSkinScript_.particleSystem_ != null)
						{
							QuaneRen.SetActive(cubeSkins_[i].gameCubeSkinScript_.particleSystem_.gameObject, false);
						}
					}
				}
			}
			previousActiveSkin_ = _currentActiveSkin;
		}

		// Calculate 3D cube skin positions
		for (int i = 0; i < cubeSkins_.Count; ++i)
		{
			// Slots run in order of increasing angle, and index picks which skin sits in slot i,
			// so the centered skin always lands in slot count/2. With 5 skins and centered skin 0,
			// slot 2 gives (2+0+2+1)%5 = 0.
			int index = (cubeSkins_.Count / 2 + _currentActiveSkin + i + (cubeSkins_.Count % 2)) % cubeSkins_.Count;
            Vector3 skinPosition = startSkinPosition_;
			skinPosition.y += skinRadius_;
			// Slot count/2 with offset 0 gets angle PI/2, where cos is 0 and sin is 1, so the
			// centered skin sits exactly at startSkinPosition_. Each slot further away adds
			// skinRadiusAngleDistance_, and the offset shifts every skin by that fraction of a
			// step.
			float angle = Mathf.PI / 2 + (_currentActiveSkinPosition + i - cubeSkins_.Count / 2) * skinRadiusAngleDistance_;
			skinPosition.x -= skinRadius_ * Mathf.Cos(angle);
			skinPosition.y -= skinRadius_ * Mathf.Sin(angle);

			if (cubeSkins_[index].gameObject_ != null)
			{
				cubeSkins_[index].gameObject_.transform.position = skinPosition;
			}
			// The bottom view is placed 4.4 higher and 0.5 further along z than its cube.
			skinPosition.z += 0.5f;
			skinPosition.y += 4.4f;
			cubeSkins_[index].gameObjectBottom_.transform.position = skinPosition;
		}
	}

	/// <summary>
	/// Marks that the next entry into CHOOSE_SKIN must play the unlock sequence, so call this
	/// before ShowMenu. _activeSkinId is a skin number; it indexes gameCubeSkinConfig.skins and is
	/// compared with GetSkinNumber results. For RENT_IN_SUMMARY skins, that skin's config entry is
	/// also moved to right after the previously played skin.
	/// </summary>
	public void StartWithUnlock(int _previousSkinId, int _activeSkinId)
	{
		startWithUnlock_ = true;
		GameCubeSkinConfig gameCubeSkinConfig = gameRace_.gameCube_.gameCubeSkinConfig_;
		GameCubeSkinConfig.SkinCostType skinCostType = gameCubeSkinConfig.skins[_activeSkinId].costType_;
		switch (skinCostType)
		{
			case GameCubeSkinConfig.SkinCostType.RENT_IN_SUMMARY:
				// Bring last played skin to front in swiping
				// Remove currently played skin from skin configuration
				MenuCubeSkinConfig removedCubeSkinConfig;
				removedCubeSkinConfig.skinId_ = -1;
				for (int i = 0; i < cubeSkinConfig_.Count; ++i)
				{
					if (gameCubeSkinConfig.GetSkinNumber(cubeSkinConfig_[i].skinId_) == _activeSkinId)
					{
						removedCubeSkinConfig = cubeSkinConfig_[i];
						cubeSkinConfig_.RemoveAt(i);
						break;
					}
				}
				// Because removal happens first, this search runs on the list without the moved
				// entry, so i+1 is directly after the previous skin.
				for (int i = 0; i < cubeSkinConfig_.Count; ++i)
				{
					if (gameCubeSkinConfig.GetSkinNumber(cubeSkinConfig_[i].skinId_) == _previousSkinId)
					{
						cubeSkinConfig_.Insert(i+1, removedCubeSkinConfig);
						break;
					}
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Sets the state, resets stateTimer_ and runs the entry work. Some states chain straight on by
	/// calling StartState again; for example, UNLOCK_SKIN leads to UNLOCK_SKIN_PRELOAD, and to
	/// UNLOCK_SKIN_SHOWING if the sounds are ready, all within one call. The outer call then just
	/// breaks.
	/// </summary>
	private void StartState(State _state)
	{
		state_ = _state;
		stateTimer_ = 0f;
		switch (state_)
		{
			case State.CHOOSE_SKIN:
				EnableMenu();
				if (startWithUnlock_)
				{
					startWithUnlock_ = false;
					StartState(State.UNLOCK_SKIN);
				}
				break;
			// Reports the unlocked skin count, blocks input and hides both start buttons while the
			// unlock plays.
			case State.UNLOCK_SKIN:
				// Analytics
				int unlockedSkinCount = gameRace_.gameCube_.gameCubeSkinConfig_.GetUnlockedSkinsNumber(this);
				MassGameCustomActions.EventSkinsUnlocked(unlockedSkinCount);
				DisableMenu();
				QuaneRen.SetActive(startGameButton_, false);
				QuaneRen.SetActive(startGameRentSkinButton_, false);
				StartState(State.UNLOCK_SKIN_PRELOAD);
				break;
			// If the sounds aren't ready, this starts preloading them and leaves runState to move
			// on after they load or after 0.5 s.
			case State.UNLOCK_SKIN_PRELOAD:
				// Check if active skin sounds preloading is finished
				if (GameSoundManager.Instance.IsPreloadSkinSoundsFinished(GetCurrentActiveSkinId()))
				{
					StartState(State.UNLOCK_SKIN_SHOWING);
				}
				else
				{
					GameSoundManager.Instance.PreloadSkinSounds(GetCurrentActiveSkinId());
				}
				break;
			// Plays the unlock animation, saves the skin as active, stores the unlocked menu skin
			// back into cubeSkins_, and restarts the unlock particles from the beginning with Stop
			// then Play.
			case State.UNLOCK_SKIN_SHOWING:
				if (unlockAnimationHash_ == 0)
				{
					unlockAnimationHash_ = Animator.StringToHash("unlock");
				}
				if (cubeSkins_[currentActiveSkin_].animator_ != null)
				{
					cubeSkins_[currentActiveSkin_].animator_.CrossFade(unlockAnimationHash_, 0.1f);
				}
				GameSave.SetActiveSkinId(cubeSkins_[currentActiveSkin_].skinId_);
				cubeSkins_[currentActiveSkin_] = gameRace_.gameCube_.gameCubeSkinConfig_.UnlockActiveUnknownMenuSkin(cubeSkins_[currentActiveSkin_]);
				if (cubeSkins_[currentActiveSkin_].unlockParticlesScript_ != null)
				{
					cubeSkins_[currentActiveSkin_].unlockParticlesScript_.SetUnknownUnlockMaterialsFromConfig(cubeSkins_[currentActiveSkin_], gameRace_.gameCube_.gameCubeSkinConfig_);
					cubeSkins_[currentActiveSkin_].unlockParticlesScript_.gameObject.SetActive(true);
					if (cubeSkins_[currentActiveSkin_].unlockParticlesScript_.particleSystem_ != null)
					{
						cubeSkins_[currentActiveSkin_].unlockParticlesScript_.particleSystem_.Stop();
						cubeSkins_[currentActiveSkin_].unlockParticlesScript_.particleSystem_.Play();
					}
				}
				MenuFlow.Instance.EventMainMenuUnlockSkin(cubeSkins_[currentActiveSkin_].skinId_);
				break;
			case State.STARTING_GAME:

				// Disable menu input
				DisableMenu();
				StartState(State.STARTING_GAME_PRELOAD);
				break;
			// Like UNLOCK_SKIN_PRELOAD, but the start buttons are hidden only while the sounds are
			// still loading.
			case State.STARTING_GAME_PRELOAD:
				// Check if active skin sounds preloading is finished
				if (GameSoundManager.Instance.IsPreloadSkinSoundsFinished(GetCurrentActiveSkinId()))
				{
					StartState(State.STARTING_GAME_SHOWING);
				}
				else
				{
					QuaneRen.SetActive(startGameButton_, false);
					QuaneRen.SetActive(startGameRentSkinButton_, false);
					GameSoundManager.Instance.PreloadSkinSounds(GetCurrentActiveSkinId());
				}
				break;
            // Uses up one use of the skin, computes the start acceleration as 60 × speedForward_ /
            // menuStartTime_ (a speed of 10 gives 400), and saves the centered skin as the
            // default.
            case State.STARTING_GAME_SHOWING:
				
				EventStartGameWithSkin(currentActiveSkin_);

				// Init acceleration
				menuStartAcceleration_ = Vector3.zero;
				menuStartAcceleration_.z = 60f * gameRace_.gameCube_.speedForward_ / menuStartTime_;

				// Store actual active skin id
				gameRace_.gameCube_.defaultSkinId_ = gameRace_.gameCube_.gameCubeSkinConfig_.GetSkinNumber(activeCubeSkinConfig_[currentActiveSkin_].skinId_);
				GameSave.SetActiveSkinId(gameRace_.gameCube_.defaultSkinId_);

				// Prepare game cube
				Vector3 gameCubeStartPosition = cubeSkins_[currentActiveSkin_].gameObject_.transform.position;
				gameRace_.gameCube_.gameCubeSkinConfig_.CopyMenuSkinToGame(gameRace_.gameCube_, this, currentActiveSkin_);
				gameRace_.gameCube_.RestartGame(gameCubeStartPosition);
				MenuFlow.Instance.StartMainMenuToGameTransition(FADE_TIME, FADE_TIME);
				break;
			// HideMenu runs only here, after STARTING_GAME_SHOWING has lasted menuStartTime_.
			case State.START_GAME:
				// Analytics
				MassGameCustomActions.EventStartGame();
				HideMenu();
				break;
		}
	}

	/// <summary>
	/// Coasting after release: clamps speed to ±swipeSpeedMax_, moves by speed × time and
	/// decelerates by swipeDeacceleration_ per second. A speed of 5 takes 1.75 s to fall to 1.5,
	/// after which coasting stops once the offset is on the far side of 0. With zero speed the
	/// offset eases back to 0. Nothing happens while the finger is down.
	/// </summary>
	private void UpdateSwipeMove(float _time)
	{
		if (!startMoving_)
		{
			if (swipeSpeed_ > swipeSpeedMax_)
			{
				swipeSpeed_ = swipeSpeedMax_;
			}
			else if (swipeSpeed_ < -swipeSpeedMax_)
			{
				swipeSpeed_ = -swipeSpeedMax_;
			}
			if (swipeSpeed_ > 0f)
			{
				MoveSkins(swipeSpeed_ * _time);
				swipeSpeed_ -= swipeDeacceleration_ * _time;
				if (swipeSpeed_ < 1.5f && currentActiveSkinPosition_ <= 0f)
				{
					swipeSpeed_ = 0f;
				}
			}
			else if (swipeSpeed_ < 0f)
			{
				MoveSkins(swipeSpeed_ * _time);
				swipeSpeed_ += swipeDeacceleration_ * _time;
				if (swipeSpeed_ > -1.5f && currentActiveSkinPosition_ >= 0f)
				{
					swipeSpeed_ = 0f;
				}
			}
			else
			{
				if (currentActiveSkinPosition_ != 0f)
				{
					if (Mathf.Abs(currentActiveSkinPosition_) > 0.001f)
					{
						// SmoothStep with t = 10 × frame time: at 1/60 s, t ≈ 0.167 eases to about
						// 0.074, so the offset closes roughly 7% of its gap each frame. Below
						// 0.001 it snaps to 0. MoveSkins(0) reapplies the positions without
						// changing the offset.
						currentActiveSkinPosition_ = Mathf.SmoothStep(currentActiveSkinPosition_, 0f, 10f * _time);
						MoveSkins(0);
					}
					else
					{
						currentActiveSkinPosition_ = 0f;
						MoveSkins(0);
					}
				}
			}
		}
	}

    /// <summary>
    /// True while any layer is blending into a non-looping clip, or is still playing a non-looping
    /// state below 95% of its length. Looping states never count as running.
    /// </summary>
    private bool IsAnimRunning(Animator animator)
	{
		for (int i = 0; i < animator.layerCount; ++i)
		{
			AnimatorClipInfo[] clipInfoArray = animator.GetNextAnimatorClipInfo(i);
			if(clipInfoArray.Length > 0 && clipInfoArray[0].clip.isLooping == false)
			{
				return true;
			}
			
			AnimatorStateInfo animatorStateInfo = animator.GetCurrentAnimatorStateInfo(i);
			if (animatorStateInfo.loop == false && animatorStateInfo.normalizedTime < 0.95)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Waits UPDATE_SKIN_PRELOAD_TIME_MAX seconds after the centered skin last changed, then
	/// preloads its sounds once: the call fires only on the frame the countdown crosses from ≥0 to
	/// &lt;0. Each change of skin restarts the wait, so only a skin that stays centered for a full
	/// second is preloaded.
	/// </summary>
	private void UpdateSkinPreload(float _time)
	{
		int activeSkinId = GetCurrentActiveSkinId();
		if (previousUpdateSkinPreloadId_ != activeSkinId)
		{
			previousUpdateSkinPreloadId_ = activeSkinId;
			UpdateSkinPreloadTime_ = UPDATE_SKIN_PRELOAD_TIME_MAX; // Wait x seconds before preloading the skin sound effects
		}
		float oldUpdateSkinPreloadTime = UpdateSkinPreloadTime_;
		UpdateSkinPreloadTime_ -= _time;
		if ((oldUpdateSkinPreloadTime >= 0f) && (UpdateSkinPreloadTime_ < 0f))
		{
			GameSoundManager.Instance.PreloadSkinSounds(activeSkinId);
		}
	}

	/// <summary>
	/// Per-frame work of the current state; entry work lives in StartState. Each PRELOAD state
	/// moves on once its sounds are loaded or after 0.5 s, whichever comes first.
	/// </summary>
	private void runState(float _time)
	{
		stateTimer_ += _time;
		switch(state_)
		{
			case State.CHOOSE_SKIN:
				UpdateSwipeMove(_time);
				UpdateSkinPreload(_time);
				break;
			case State.UNLOCK_SKIN:
				break;
			case State.UNLOCK_SKIN_PRELOAD:
				bool isSkinSoundsLoaded = GameSoundManager.Instance.IsPreloadSkinSoundsFinished(GetCurrentActiveSkinId());
				if (isSkinSoundsLoaded || stateTimer_ >= 0.5f)
				{
					StartState(State.UNLOCK_SKIN_SHOWING);
				}
				break;
			// After at least 0.2 s, and once the unlock animation has finished (or there is no
			// animator), this refreshes the buttons, cross-fades back to idle and returns to
			// CHOOSE_SKIN, which re-enables input.
			case State.UNLOCK_SKIN_SHOWING:
				if (stateTimer_ >= 0.2f)
				{
					if (cubeSkins_[currentActiveSkin_].animator_ == null || IsAnimRunning(cubeSkins_[currentActiveSkin_].animator_) == false)
					{
						EventChooseCurrentSkin(currentActiveSkin_);
						if (cubeSkins_[currentActiveSkin_].animator_ != null)
						{
							if (cubeSkins_[currentActiveSkin_].idleAnimationHash_ != 0)
							{
								cubeSkins_[currentActiveSkin_].animator_.CrossFade(cubeSkins_[currentActiveSkin_].idleAnimationHash_, 0.1f);
							}
						}
						StartState(State.CHOOSE_SKIN);
					}
				}
				break;
			case State.STARTING_GAME:
				break;
			case State.STARTING_GAME_PRELOAD:
				bool isGameSoundsLoaded = GameSoundManager.Instance.IsPreloadSkinSoundsFinished(GetCurrentActiveSkinId());
                if (isGameSoundsLoaded || stateTimer_ >= 0.5f)
                {
					StartState(State.STARTING_GAME_SHOWING);
				}
				break;
            // The carousel keeps settling during the start; START_GAME follows after
            // menuStartTime_.
            case State.STARTING_GAME_SHOWING:
				UpdateSwipeMove(_time);
				if (stateTimer_ >= menuStartTime_)
				{
					StartState(State.START_GAME);
				}
				break;
            case State.START_GAME:
				break;
		}
	}

	/// <summary>
	/// Shows the action buttons for the skin at _menuSkinId according to its cost type and
	/// useAmount_. A negative useAmount_ is unlimited, a positive one counts remaining uses, and 0
	/// means not usable yet. value_ serves as the coin price or the rent amount.
	/// </summary>
	private void EventChooseCurrentSkin(int _menuSkinId)
	{
		GameCubeSkinConfig gameCubeSkinConfig = gameRace_.gameCube_.gameCubeSkinConfig_;
		int skinId = gameCubeSkinConfig.GetSkinNumber(activeCubeSkinConfig_[_menuSkinId].skinId_);
		// An unknown skin hides all four action buttons and logs the error, so TapOnScreen then
		// does nothing.
		if (skinId < 0)
		{
			QuaneRen.SetActive(startGameButton_, false);
			QuaneRen.SetActive(startGameRentSkinButton_, false);
			QuaneRen.SetActive(rentSkinButton_, false);
			QuaneRen.SetActive(buySkinForCoinsButton_, false);
			QuaneRen.Log("!ERROR: EventChooseCurrentSkin. No skin in config with id: " + _menuSkinId);
			return;
		}

		GameCubeSkinConfig.CubeSkin skin = gameCubeSkinConfig.skins[skinId];
		switch(skin.costType_)
		{
			case GameCubeSkinConfig.SkinCostType.FREE:
				QuaneRen.SetActive(startGameButton_, true);
				QuaneRen.SetActive(startGameRentSkinButton_, false);
				QuaneRen.SetActive(rentSkinButton_, false);
				QuaneRen.SetActive(buySkinForCoinsButton_, false);
				break;
			case GameCubeSkinConfig.SkinCostType.BUY:
				// A skin with uses starts normally. An unbought skin shows the coin button labeled
				// with value_, or no button at all if value_ is not positive.
				if(skin.useAmount_ != 0)
				{
					QuaneRen.SetActive(startGameButton_, true);
					QuaneRen.SetActive(startGameRentSkinButton_, false);
					QuaneRen.SetActive(rentSkinButton_, false);
					QuaneRen.SetActive(buySkinForCoinsButton_, false);
				}
				else
				{
					QuaneRen.SetActive(startGameButton_, false);
					QuaneRen.SetActive(startGameRentSkinButton_, false);
					if (skin.value_ > 0)
					{
						QuaneRen.SetActive(rentSkinButton_, false);
						QuaneRen.SetActive(buySkinForCoinsButton_, true);
						string coinsRequiredString = string.Empty;
						coinsRequiredString = StringBuilderExtensions.AddInt(coinsRequiredString, (uint)skin.value_);
						buySkinForCoinsButtonText_.text = coinsRequiredString;
					}
					else
					{
						QuaneRen.SetActive(rentSkinButton_, false);
						QuaneRen.SetActive(buySkinForCoinsButton_, false);
					}
				}
				break;
			case GameCubeSkinConfig.SkinCostType.RENT:
			case GameCubeSkinConfig.SkinCostType.RENT_IN_MENU:
			case GameCubeSkinConfig.SkinCostType.RENT_IN_SUMMARY:
				// useAmount_ 3 shows the rented start button with the MainMenuRentSkinUseAmount
				// text, with $UseAmount$ replaced by 3; at 1 the one-left text is used. A negative
				// value shows the plain start button, and 0 shows the rent button when value_ > 0.
				if (skin.useAmount_ != 0)
				{
					if (skin.useAmount_ > 0)
					{
						QuaneRen.SetActive(startGameButton_, false);
						QuaneRen.SetActive(startGameRentSkinButton_, true);
						string useAmount = QuaneRen.CreateString(skin.useAmount_);
						string remainingRentSkinText = string.Empty;
						if (skin.useAmount_ > 1)
						{
							remainingRentSkinText = MassText.Text("MainMenuRentSkinUseAmount");
						}
						else
						{
							remainingRentSkinText = MassText.Text("MainMenuRentSkinUseAmountOneLeft");
						}
						remainingRentSkinText = remainingRentSkinText.Replace("$UseAmount$", useAmount);
						remainingRentSkinCountText_.text = remainingRentSkinText;
					}
					else
					{
						QuaneRen.SetActive(startGameButton_, true);
						QuaneRen.SetActive(startGameRentSkinButton_, false);
					}
					QuaneRen.SetActive(rentSkinButton_, false);
					QuaneRen.SetActive(buySkinForCoinsButton_, false);
				}
				else
				{
					QuaneRen.SetActive(startGameButton_, false);
					QuaneRen.SetActive(startGameRentSkinButton_, false);
					if (skin.value_ > 0)
					{
						QuaneRen.SetActive(rentSkinButton_, true);
						QuaneRen.SetActive(buySkinForCoinsButton_, false);
					}
					else
					{
						QuaneRen.SetActive(rentSkinButton_, false);
						QuaneRen.SetActive(buySkinForCoinsButton_, false);
					}
				}
				break;
		}
	}

	/// <summary>
	/// Spends one use of a counted skin when the game starts and saves it, so 2 becomes 1. Negative
	/// (unlimited) and 0 are left unchanged.
	/// </summary>
	private void EventStartGameWithSkin(int _menuSkinId)
	{
		GameCubeSkinConfig gameCubeSkinConfig = gameRace_.gameCube_.gameCubeSkinConfig_;
		int skinId = gameCubeSkinConfig.GetSkinNumber(activeCubeSkinConfig_[_menuSkinId].skinId_);
		if (skinId < 0)
		{
			QuaneRen.Log("!ERROR: EventStartGameWithSkin " + _menuSkinId);
			return;
		}

		GameCubeSkinConfig.CubeSkin skin = gameCubeSkinConfig.skins[skinId];
		if (skin.useAmount_ < 0)
		{
			// unlimited
		}
		else if (skin.useAmount_ > 0)
		{
			--skin.useAmount_;
			GameSave.SetSkinUseNumber(skin.id_, skin.useAmount_);
		}
	}

    public void RentActiveSkin()
	{
	}

	/// <summary>
	/// Compares _skinId with the raw skinId_ entries of cubeSkinConfig_, without going through
	/// GetSkinNumber.
	/// </summary>
	public bool IsSkinAvailableInMenu(int _skinId)
	{
		for (int i = cubeSkinConfig_.Count - 1; i >= 0; --i)
		{
			if (cubeSkinConfig_[i].skinId_ == _skinId)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Starts the rewarded-ad rent flow: blocks input behind a connecting popup, cancels any
	/// pending ad initialization and tries to show the "Unlock Skin" ad. On error, the ad is loaded
	/// with a timeout and shown when ready. The popup's Cancel stops all of this.
	/// </summary>
	private void RentActiveSkinAction()
	{
		MenuFlow.Instance.EventMenuButtonPressed();
		rentActiveSkinSuccess_ = false;
		ShowRentSkinConnecting();
		MassPack.MopubInitializeRewardedAdCancel();
		MassPack.MopubShowRewardedAd("Unlock Skin", EventMassPackShowRewardedAdSuccess, EventMassPackShowRewardedAdError);

	}

	/// <summary>
	/// Only a granted reward rents the skin; the popup is hidden either way.
	/// </summary>
	private void EventMassPackShowRewardedAdSuccess(string _id, bool _isReward, int _rewardAmount)
	{
		if (_isReward)
		{
			EventRentSkin(currentActiveSkin_);
		}
		HideRentSkinConnecting();
	}

	/// <summary>
	/// A failed show leads to loading the ad under the same id, with the RENT_SKIN_TIMER timeout
	/// running.
	/// </summary>
	private void EventMassPackShowRewardedAdError(string _id, int _errorCode)
	{
		StartLoadingRewardVideo(_id);
	}

	/// <summary>
	/// Cancels any earlier timer first, so only one timeout is pending.
	/// </summary>
	private void StartRentSkinTimer()
	{
		CancelInvoke("RunRentSkinTimer");
		Invoke("RunRentSkinTimer", RENT_SKIN_TIMER);
	}

	private void StopRentSkinTimer()
	{
		CancelInvoke("RunRentSkinTimer");
	}

	/// <summary>
	/// Timeout: cancels both the pending initialization and the pending show, then swaps the
	/// connecting popup for the error popup.
	/// </summary>
	private void RunRentSkinTimer()
	{
		StopRentSkinTimer();
		MassPack.MopubInitializeRewardedAdCancel();
		MassPack.MopubShowRewardedAdCancel();
		HideRentSkinConnectingAndShowError();
	}

	/// <summary>
	/// Hides the banner and blocks input while connecting. Cancel stops the timer and both ad
	/// requests, rents only if rentActiveSkinSuccess_ is set, and hides the popup.
	/// </summary>
	private void ShowRentSkinConnecting()
	{
		MassGameCustom.HideBanner();
		DisableMenu();
		MenuFlow.Instance.ShowPopupMenuOneButton(MassText.Text("RentSkin"), MassText.Text("ConnectingProgress"), null, null, MassText.Text("CancelButton"), (PopupMenu _popupMenu) =>
			{
				StopRentSkinTimer();
				MassPack.MopubInitializeRewardedAdCancel();
				MassPack.MopubShowRewardedAdCancel();
				if (rentActiveSkinSuccess_)
				{
					EventRentSkin(currentActiveSkin_);
				}
				HideRentSkinConnecting();
			});
	}

	/// <summary>
	/// Input is re-enabled only after the popup has finished hiding.
	/// </summary>
	private void HideRentSkinConnecting()
	{
		MassGameCustom.ShowBanner();
		StopRentSkinTimer();
		MenuFlow.Instance.HidePopupMenuOneButton((PopupMenu _popupMenu) =>
			{
				EnableMenu();
			});
	}

	private void StartLoadingRewardVideo(string _id)
	{
		StartRentSkinTimer();
		MassPack.MopubInitializeRewardedAds(_id, EventMassPackMopubInitializeRewardedAdSuccess, EventMassPackMopubInitializeRewardedAdError);
	}

	/// <summary>
	/// Ignores other ids. For "Unlock Skin" it stops the timeout and shows the ad, which leads back
	/// to the show callbacks above.
	/// </summary>
	private void EventMassPackMopubInitializeRewardedAdSuccess(string _id)
	{
		if (_id.Equals("Unlock Skin"))
		{
			StopRentSkinTimer();
			MassPack.MopubInitializeRewardedAdCancel();
			MassPack.MopubShowRewardedAd("Unlock Skin", EventMassPackShowRewardedAdSuccess, EventMassPackShowRewardedAdError);
		}
	}

	private void EventMassPackMopubInitializeRewardedAdError(string _id, int _errorCode)
	{
		if (_id.Equals("Unlock Skin"))
		{
			StopRentSkinTimer();
			MassPack.MopubInitializeRewardedAdCancel();
			HideRentSkinConnectingAndShowError();
		}
	}

	private void HideRentSkinConnectingAndShowError()
	{
		MassGameCustom.ShowBanner();
		StopRentSkinTimer();
		MenuFlow.Instance.HidePopupMenuOneButton((PopupMenu _popupMenu) =>
			{
				ShowRentSkinErrorPopup();
			});
	}

	/// <summary>
	/// Chooses between the generic rewarded-ad error text and the no-internet text using
	/// MassPack.IsInternetConnection. OK hides the popup, and input returns once it is hidden.
	/// </summary>
	private void ShowRentSkinErrorPopup()
	{
		DisableMenu();
		if (MassPack.IsInternetConnection()) // false == no internet connection
		{
			MenuFlow.Instance.ShowPopupMenuOneButton(MassText.Text("RentSkin"), MassText.Text("RewardedAdError"), null, null, MassText.Text("OkButton"), (PopupMenu _popupMenu) =>
				{
					_popupMenu.HideMenu((PopupMenu _popupMenu2) =>
						{
							EnableMenu();
						});
				});
		}
		else
		{
			MenuFlow.Instance.ShowPopupMenuOneButton(MassText.Text("RentSkin"), MassText.Text("RewardedAdNoInternet"), null, null, MassText.Text("OkButton"), (PopupMenu _popupMenu) =>
				{
					_popupMenu.HideMenu((PopupMenu _popupMenu2) =>
						{
							EnableMenu();
						});
				});
		}
	}

	public void BuyActiveSkinForCoins()
	{
	}

	private void BuyActiveSkinForCoinsAction()
	{
		MenuFlow.Instance.EventMenuButtonPressed();
		EventBuySkinForCoinsSkin(currentActiveSkin_);
	}

	public void BuyActiveSkinForIap()
	{
	}

	/// <summary>
	/// Applies a verified product by id. Only "Ad Free" has an effect; other ids are ignored.
	/// </summary>
	private void PurchaseIap(string _id)
	{
		switch (_id)
		{
			case "Ad Free":
				GameSave.SetAdFree(true);
				RefreshAdFreeButton();
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Adds the skin's value_ to its remaining uses and saves the result, so 0 uses with value_ 3
	/// gives 3. Unlimited (negative) skins stay unchanged. Then it refreshes the buttons and plays
	/// the unlock sequence.
	/// </summary>
	private void EventRentSkin(int _menuSkinId)
	{
		GameCubeSkinConfig gameCubeSkinConfig = gameRace_.gameCube_.gameCubeSkinConfig_;
		int skinId = gameCubeSkinConfig.GetSkinNumber(activeCubeSkinConfig_[_menuSkinId].skinId_);
		if (skinId < 0)
		{
			QuaneRen.Log("!ERROR: EventRentSkin " + _menuSkinId);
			return;
		}

		GameCubeSkinConfig.CubeSkin skin = gameCubeSkinConfig.skins[skinId];
		int skinUseAmount = skin.value_;

		if (skin.useAmount_ < 0)
		{
			// unlimited
		}
		else
		{
			skin.useAmount_ += skinUseAmount;
			GameSave.SetSkinUseNumber(skin.id_, skin.useAmount_);
		}

		EventChooseCurrentSkin(_menuSkinId);
		StartState(State.UNLOCK_SKIN);
	}

	/// <summary>
	/// Costs value_ coins. With too few coins, a popup is shown and nothing changes. Otherwise the
	/// skin is marked unlimited (-1), saved, the coins are removed and the unlock plays; 120 coins
	/// with a cost of 100 leaves 20. A cost of 0 or less buys nothing and only refreshes the
	/// buttons.
	/// </summary>
	private void EventBuySkinForCoinsSkin(int _menuSkinId)
	{
		GameCubeSkinConfig gameCubeSkinConfig = gameRace_.gameCube_.gameCubeSkinConfig_;
		int skinId = gameCubeSkinConfig.GetSkinNumber(activeCubeSkinConfig_[_menuSkinId].skinId_);
		if (skinId < 0)
		{
			QuaneRen.Log("!ERROR: EventRentSkin " + _menuSkinId);
			return;
		}

		GameCubeSkinConfig.CubeSkin skin = gameCubeSkinConfig.skins[skinId];
		int coins = GameSave.GetCoins();
		int coinsCost = skin.value_;
		bool isSkinBought = false;
		if (coinsCost > 0)
		{
			if(coins < coinsCost)
			{
				DisableMenu();
				MenuFlow.Instance.ShowPopupMenuOneButton(MassText.Text("MainMenuUnlockSkinTitle"), MassText.Text("UnlockSkinNoCoins"), null, null, MassText.Text("OkButton"), (PopupMenu _popupMenu) =>
				{
					_popupMenu.HideMenu((PopupMenu _popupMenu2) =>
						{
							EnableMenu();
						});
				});
			}
			else
			{
				skin.useAmount_ = -1;
				GameSave.SetSkinUseNumber(skin.id_, skin.useAmount_);
				GameSave.RemoveCoins(coinsCost);
				isSkinBought = true;
			}
		}

		EventChooseCurrentSkin(_menuSkinId);
		if (isSkinBought)
		{
			StartState(State.UNLOCK_SKIN);
		}
	}

	public void ShowGameCenterButton()
	{
		MassPack.GameCenterShowLeaderboards(EventMassPackGameCenterShowLeaderboardSuccess, EventMassPackGameCenterShowLeaderboardError);
	}

	private void EventMassPackGameCenterShowLeaderboardSuccess(string _id)
	{
	}

	/// <summary>
	/// Names the social platform by device (Android, Amazon, otherwise iOS) and puts its localized
	/// name into the $SocialPlatform$ placeholder of the title and description. The popup disables
	/// input when it starts and re-enables it once hidden.
	/// </summary>
	private void EventMassPackGameCenterShowLeaderboardError(int _errorCode)
	{
		string socialPlatformName;
		if (MassPack.IsDevicePlatformAndroid())
		{
			socialPlatformName = "SocialPlatformAndroid";
		}
		else if (MassPack.IsDevicePlatformAmazon())
		{
			socialPlatformName = "SocialPlatformAmazon";
		}
		else
		{
			socialPlatformName = "SocialPlatformIos";
		}
		string socialPlatformText = MassText.Text(socialPlatformName);
		string title = MassText.Text("PopupSocialPlatformErrorTitle");
		title = title.Replace("$SocialPlatform$", socialPlatformText);
		string description = MassText.Text("PopupSocialPlatformErrorDescription");
		description = description.Replace("$SocialPlatform$", socialPlatformText);
		MenuFlow.Instance.ShowPopupMenuOneButton(title, description, GameCenterErrorPopupStarted, null, MassText.Text("OkButton"), GameCenterErrorPopupOkButtonPressed, null);
	}

	private void GameCenterErrorPopupStarted(PopupMenu _popupMenu)
	{
		DisableMenu();
	}

	private void GameCenterErrorPopupHidden(PopupMenu _popupMenu)
	{
		EnableMenu();
	}

	private void GameCenterErrorPopupOkButtonPressed(PopupMenu _popupMenu)
	{
		_popupMenu.HideMenu(GameCenterErrorPopupHidden);
	}

	public void RateUsButton()
	{
		MassGameCustom.ShowRateUs();
	}

	/// <summary>
	/// Fetched from bottomMenu_'s GameObject on first access, then cached.
	/// </summary>
	private MoverTimer bottomMenuMoverTimer
	{
		get
		{
			if (bottomMenuMoverTimer_ == null)
			{
				bottomMenuMoverTimer_ = MoverTimer.GetMover(bottomMenu_.gameObject);
			}
			return bottomMenuMoverTimer_;
		}
	}

	/// <summary>
	/// Ad-free players get a non-interactable button and a hidden banner, and the RefreshBanner
	/// call that follows uses a height of 0.
	/// </summary>
	private void RefreshAdFreeButton()
	{
		bool isAdFree = GameSave.IsAdFree();
		adFreeButton_.interactable = !isAdFree;		// Disable button if already ad free
		if (isAdFree)
		{
			MassGameCustom.HideBanner();
		}
		RefreshBanner();
	}

	/// <summary>
	/// The offset is the banner's viewport-height fraction plus 15%, or 0 when the player is
	/// ad-free or no "Banner" ad exists. The y position is that fraction × Screen.height / canvas
	/// scale factor: 0.08 × 1.15 = 0.092, which on a 1920-pixel screen with scale factor 1.5 gives
	/// about 117.8. Forced calls apply it at once; otherwise it tweens, and only on change.
	/// </summary>
	private void RefreshBanner(bool _force = false)
	{
		// Calculate banner height and position
		bool isBannerActive = MassPack.IsMoPubBannerShowing("Banner");
		float bannerHeight = MassPack.GetMoPubBannerHeight("Banner");
		bool isAdFree = GameSave.IsAdFree();
		if (isAdFree)
		{
			bannerHeight = 0f;
		}
		else
		{
			MassPack.MopubBannerAd mopubBannerAd = SolvaVo.Collections.Singleton<MassPack>.Instance.GetMopupBannerAdFromId("Banner");
			if (mopubBannerAd == null)
			{
				bannerHeight = 0f;
			}
			else
			{
				// Calculate height from banner size
				bannerHeight = MoPubBinding.GetBannerViewportHeight(mopubBannerAd.size_);
				bannerHeight *= 1.15f;
			}
		}

		if (_force)
		{
			// Set it immediately in _force mode
			MoverTimer mover = bottomMenuMoverTimer;
			previousBannerActive_ = isBannerActive;
			previousBannerHeight_ = bannerHeight;
			// Stopping the mover first keeps a running tween from overwriting the position set
			// here.
			mover.StopMoveTo();
			if (!isBannerActive)
			{
				Vector3 position = bottomMenu_.anchoredPosition;
				position.y = bannerHeight * Screen.height / MenuFlow.Instance.canvas_.scaleFactor;  // Scale factor valid for scale mode "Scale width"
				bottomMenu_.anchoredPosition = position;
				SetSwipeAreaPosition(position);
			}
			else
			{
				Vector3 position = bottomMenu_.anchoredPosition;
				position.y = bannerHeight * Screen.height / MenuFlow.Instance.canvas_.scaleFactor;  // Scale factor valid for scale mode "Scale width"
				bottomMenu_.anchoredPosition = position;
				SetSwipeAreaPosition(position);
			}
		}
		else if (previousBannerActive_ != isBannerActive || previousBannerHeight_ != bannerHeight)
		{
			// Move bottom menu and ad free toggle position
			MoverTimer mover = bottomMenuMoverTimer;
			previousBannerActive_ = isBannerActive;
			float oldHeight = previousBannerHeight_;
			previousBannerHeight_ = bannerHeight;
			mover.StopMoveTo();
			// Tweens from the old height to the new one; MoveBottomMenuProgress turns each value
			// into a position.
			mover.MoveTo(BANNER_MOVE_TIME, oldHeight, previousBannerHeight_, null, MoveBottomMenuProgress);
		}
	}

	/// <summary>
	/// Copies only y, keeping the swipe area's own x.
	/// </summary>
	private void SetSwipeAreaPosition(Vector2 _position)
	{
		Vector3 position = swipeArea_.anchoredPosition;
		position.y = _position.y;
		swipeArea_.anchoredPosition = position;
	}

	private void MoveBottomMenuProgress(float _progress)
	{
		Vector3 position = bottomMenu_.anchoredPosition;
		position.y = _progress * Screen.height / MenuFlow.Instance.canvas_.scaleFactor;  // Scale factor valid for scale mode "Scale width"
		bottomMenu_.anchoredPosition = position;
		SetSwipeAreaPosition(position);
	}

	public void AdFreeButton()
	{
		// Verify that user wants to buy ad free
		StartAdFreePurchase();
	}

	/// <summary>
	/// Ad-free purchase runs in two popup stages: connecting while IAPBuyProduct runs, then
	/// verifying while ServerVerifyIapPurchase runs. Only a verified result reaches PurchaseIap. A
	/// failed verification offers Retry or Cancel, while a failed or cancelled purchase simply
	/// re-enables input.
	/// </summary>
	private void StartAdFreePurchase()
	{
		DisableMenu();
		MenuFlow.Instance.ShowPopupMenuOneButton(MassText.Text("AdFree"), MassText.Text("ConnectingProgress"), null, null, MassText.Text("CancelButton"), (PopupMenu _popupMenu) =>
			{
				MassPack.IAPBuyProductCancel();
				MenuFlow.Instance.HidePopupMenuOneButton(AdFreeBuyConnectingFailureHidden);
			});
		MassPack.IAPBuyProduct("Ad Free", AdFreeEventMassPackIAPBuyProductSuccess, AdFreeEventMassPackIAPBuyProductError);
	}

	/// <summary>
	/// Verification starts from the hide callback, after the connecting popup has gone.
	/// </summary>
	private void AdFreeEventMassPackIAPBuyProductSuccess(string _id)
	{
		MenuFlow.Instance.HidePopupMenuOneButton(AdFreeBuyConnectingSuccessHidden);
	}

	private void AdFreeEventMassPackIAPBuyProductError(string _id, int _errorCode)
	{
		MenuFlow.Instance.HidePopupMenuOneButton(AdFreeBuyConnectingFailureHidden);
	}

	private void AdFreeBuyConnectingSuccessHidden(PopupMenu _popupMenu)
	{
		QuaneRen.Log("AdFreeBuyConnectingSuccessHidden");
		StartAdFreePurchaseVerification();
	}

	private void AdFreeBuyConnectingFailureHidden(PopupMenu _popupMenu)
	{
		QuaneRen.Log("AdFreeBuyConnectingFailureHidden");
		EnableMenu();
	}

	private void StartAdFreePurchaseVerification()
	{
		DisableMenu();
		MenuFlow.Instance.ShowPopupMenuOneButton(MassText.Text("AdFree"), MassText.Text("VerifyingProgress"), null, null, MassText.Text("CancelButton"), (PopupMenu _popupMenu) =>
			{
				MassPack.ServerVerifyIapPurchaseCancel();
				MenuFlow.Instance.HidePopupMenuOneButton(AdFreeBuyVerifyConnectingFailureHidden);
			});
		MassPack.ServerVerifyIapPurchase(AdFreeEventMassPackVerifyIapPurchaseSuccess, AdFreeEventMassPackVerifyIapPurchaseError);
	}

	private void AdFreeEventMassPackVerifyIapPurchaseSuccess(string _id)
	{
		QuaneRen.Log("AdFree EventMassPackVerifyIapPurchaseSuccess _id: " + _id);
		PurchaseIap(_id);	// Mark item as bought
		MenuFlow.Instance.HidePopupMenuOneButton(AdFreeBuyVerifyConnectingSuccessHidden);
	}

	private void AdFreeEventMassPackVerifyIapPurchaseError(string _id, int _errorCode, string _errorText)
	{
		QuaneRen.Log("AdFree EventMassPackVerifyIapPurchaseError _id: " + _id + " _errorCode: " + _errorCode + " _errorText: " + _errorText);
		MenuFlow.Instance.HidePopupMenuOneButton(AdFreeBuyVerifyConnectingFailureHidden);
	}

	private void AdFreeBuyVerifyConnectingSuccessHidden(PopupMenu _popupMenu)
	{
		EnableMenu();
	}

	private void AdFreeBuyVerifyConnectingFailureHidden(PopupMenu _popupMenu)
	{
		StartAdFreePurchaseVerificationRetry();
	}

	private void StartAdFreePurchaseVerificationRetry()
	{
		DisableMenu();
		MenuFlow.Instance.ShowPopupMenuTwoButtons(MassText.Text("AdFree"), MassText.Text("PopupPurchaseVerificationRetryDescription"), null, null, MassText.Text("RetryButton"), AdFreePurchaseVerificationRetryOkButtonPressed, MassText.Text("CancelButton"), AdFreePurchaseVerificationRetryCancelButtonPressed, null);
	}

	private void AdFreePurchaseVerificationRetryOkButtonPressed(PopupMenu _popupMenu)
	{
		_popupMenu.HideMenu(AdFreePurchaseVerificationRetryOkHidden);
	}

	private void AdFreePurchaseVerificationRetryCancelButtonPressed(PopupMenu _popupMenu)
	{
		_popupMenu.HideMenu(AdFreePurchaseVerificationRetryCancelHidden);
	}

	private void AdFreePurchaseVerificationRetryOkHidden(PopupMenu _popupMenu)
	{
		StartAdFreePurchaseVerification();
	}

	private void AdFreePurchaseVerificationRetryCancelHidden(PopupMenu _popupMenu)
	{
		EnableMenu();
	}

	/// <summary>
	/// Toggles the saved setting, passes the new value to GameSave.Instance and swaps the on/off
	/// images.
	/// </summary>
	public void SoundOnOffButton()
	{
		GameSave.SetSoundOn( !GameSave.IsSoundOn() );
		GameSave.Instance.EventSetSoundOn(GameSave.IsSoundOn());
		RefreshSoundOnOffButtons();
	}

	private void RefreshSoundOnOffButtons()
	{
		bool isSoundOn = GameSave.IsSoundOn();
		QuaneRen.SetActive(soundOnImage_, isSoundOn);
		QuaneRen.SetActive(soundOffImage_, !isSoundOn);
	}

	/// <summary>
	/// Restore flow: after IAPRestoreProducts succeeds, the restored products are verified one at a
	/// time by index restoreProductId_, starting at 0, until SetActiveIAPRestore returns false.
	/// </summary>
	public void RestorePurchasesButton()
	{
		DisableMenu();
		MenuFlow.Instance.ShowPopupMenuOneButton(MassText.Text("RestorePurchase"), MassText.Text("ConnectingProgress"), null, null, MassText.Text("CancelButton"), (PopupMenu _popupMenu) =>
			{
				MassPack.IAPRestoreProductsCancel();
				MenuFlow.Instance.HidePopupMenuOneButton(RestorePurchaseConnectingFailureHidden);
			});
		MassPack.IAPRestoreProducts(EventMassPackIAPRestoreProductSuccess, EventMassPackIAPRestoreProductError);
	}

	private void EventMassPackIAPRestoreProductSuccess()
	{
		restoreProductId_ = 0;
		MenuFlow.Instance.HidePopupMenuOneButton(RestorePurchaseConnectingSuccessHidden);
	}

	private void EventMassPackIAPRestoreProductError(int _errorCode)
	{
		QuaneRen.Log("MassPackTest EventMassPackIAPRestoreProductError _errorCode: " + _errorCode);
		MenuFlow.Instance.HidePopupMenuOneButton(RestorePurchaseConnectingFailureHidden);
	}

	/// <summary>
	/// Also the re-entry point for Retry (same index) and Skip (next index).
	/// </summary>
	private void RestorePurchaseConnectingSuccessHidden(PopupMenu _popupMenu)
	{
		bool hasProduct = MassPack.SetActiveIAPRestore(restoreProductId_);
		if (hasProduct == false)
		{
			// no products to verify left
			EnableMenu();
			return;
		}
		// Additional verification of current restored purchase
		MenuFlow.Instance.ShowPopupMenuOneButton(MassText.Text("RestorePurchase"), MassText.Text("VerifyingProgress"), null, null, MassText.Text("CancelButton"), (PopupMenu _popupMenu2) =>
			{
				MassPack.ServerVerifyIapPurchaseCancel();
				MenuFlow.Instance.HidePopupMenuOneButton(RestorePurchaseVerifyingFailHidden);
			});
		MassPack.ServerVerifyIapPurchase(EventMassPackRestoreVerifyIapPurchaseSuccess, EventMassPackRestoreVerifyIapPurchaseError);
	}

	private void RestorePurchaseConnectingFailureHidden(PopupMenu _popupMenu)
	{
		QuaneRen.Log("RestorePurchaseConnectingFailureHidden");
		EnableMenu();
	}

	/// <summary>
	/// Applies the verified product, moves to the next index and verifies it while the popup stays
	/// open. With two restored products, indexes 0 and 1 are verified; index 2 returns false, so
	/// the popup hides and input returns.
	/// </summary>
	private void EventMassPackRestoreVerifyIapPurchaseSuccess(string _id)
	{
		QuaneRen.Log("MassPackTest EventMassPackRestoreVerifyIapPurchaseSuccess _id: " + _id);
		PurchaseIap(_id);					// Mark item as bought
		restoreProductId_++;
		bool hasProduct = MassPack.SetActiveIAPRestore(restoreProductId_);
		// Additional verification of current restored purchase
		if (hasProduct == false)
		{
			// No products left to verify
			MenuFlow.Instance.HidePopupMenuOneButton(RestorePurchaseVerifyingEndHidden);
		}
		else
		{
			MassPack.ServerVerifyIapPurchase(EventMassPackRestoreVerifyIapPurchaseSuccess, EventMassPackRestoreVerifyIapPurchaseError);
		}
	}

	private void EventMassPackRestoreVerifyIapPurchaseError(string _id, int _errorCode, string _errorText)
	{
		QuaneRen.Log("MassPackTest EventMassPackRestoreVerifyIapPurchaseError _id: " + _id + " _errorCode: " + _errorCode + " _errorText: " + _errorText);
		MenuFlow.Instance.HidePopupMenuOneButton(RestorePurchaseVerifyingFailHidden);
	}

	private void RestorePurchaseVerifyingEndHidden(PopupMenu _popupMenu)
	{
		QuaneRen.Log("RestorePurchaseVerifyingEndHidden");
		EnableMenu();
	}

	private void RestorePurchaseVerifyingFailHidden(PopupMenu _popupMenu)
	{
		QuaneRen.Log("RestorePurchaseVerifyingFailHidden");
		StartRestorePurchaseVerificationRetry();
	}

	private void StartRestorePurchaseVerificationRetry()
	{
		DisableMenu();
		MenuFlow.Instance.ShowPopupMenuTwoButtons(MassText.Text("RestorePurchase"), MassText.Text("PopupRestorePurchaseVerificationRetryDescription"), null, null, MassText.Text("RetryButton"), RestorePurchaseVerificationRetryOkButtonPressed, MassText.Text("SkipButton"), RestorePurchaseVerificationRetryCancelButtonPressed, null);
	}

	private void RestorePurchaseVerificationRetryOkButtonPressed(PopupMenu _popupMenu)
	{
		_popupMenu.HideMenu(RestorePurchaseVerificationRetryOkHidden);
	}

	private void RestorePurchaseVerificationRetryCancelButtonPressed(PopupMenu _popupMenu)
	{
		_popupMenu.HideMenu(RestorePurchaseVerificationRetryCancelHidden);
	}

	private void RestorePurchaseVerificationRetryOkHidden(PopupMenu _popupMenu)
	{
		RestorePurchaseConnectingSuccessHidden(_popupMenu);
	}

	/// <summary>
	/// Skipping moves past the failed product without applying it.
	/// </summary>
	private void RestorePurchaseVerificationRetryCancelHidden(PopupMenu _popupMenu)
	{
		restoreProductId_++;
		RestorePurchaseConnectingSuccessHidden(_popupMenu);
	}
}

}
