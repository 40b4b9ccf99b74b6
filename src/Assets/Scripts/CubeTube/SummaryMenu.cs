/*
 * Runs the post-game summary screen: ShowMenu fills the score texts, saves a share screenshot,
 * sends a gameOver analytics event and picks one offer for a shared button slot. The offer is a
 * discounted skin to buy, a skin to rent by watching a rewarded ad, or a video that pays coins.
 * ShowingMenu drives the slide and scale animation of that slot, and popups feed it reversed
 * progress while they cover the screen. The rent and coin paths share adId_,
 * rentActiveSkinSuccess_ and rentReward_ across an asynchronous chain: show the ad, on failure
 * reload it under a timeout and show it again, and only after the connecting popup closes apply
 * the result through PurchaseActiveSkin.
 */
using UnityEngine.UI;
using UnityEngine;
using SolvaVo.Collections;

namespace CubeTube
{
	public class SummaryMenu : MonoBehaviour
	{
		public Text scoreText_;
		public Text bestScoreText_;

		public Text buySkinSaleText_;
		public Text buySkinCostText_;

		public Text coinsAmountForWatchVideoText_;

		public Transform rentSkinPositionInMenu_;
		public GameObject rentOrBuySkinButton_;
		public GameObject rentSkinButton_;
		public GameObject buySkinButton_;
		public GameObject getCoinsButton_;
		[HideInInspector]public MainMenu.MenuCubeSkin cubeSkin_;

		public GameObject coinPrefab_;

		[HideInInspector]public GameCollectable gameCollectable_;
		public PosInUiSpace positionSkinScript_;

		/// <summary>
		/// Discount percents: 10 by default, 15 once counterWithoutSale_ has reached two.
		/// </summary>
		const int FIRST_SALE_AMOUNT = 10;
		const int THIRD_SALE_AMOUNT = 15;

		/// <summary>
		/// The -1 sentinels force the first SetScoreText and SetBestScoreText calls to write text;
		/// previousScore_ is also the score that ShareButton shares.
		/// </summary>
		int previousScore_ = -1;
		int previousBestScore_ = -1;
		/// <summary>
		/// Resting local position of the offer button, captured once and used as the end point of
		/// the slide-in.
		/// </summary>
		private Vector3 startButtonPosition_;
		RectTransform startButtonRectTransform_;

		public GameObject newBestScore_;

		/// <summary>
		/// Identifies the current rewarded-ad request; load callbacks carrying any other id are
		/// ignored.
		/// </summary>
		string adId_ = string.Empty;
		/// <summary>
		/// Set only when the ad reports a reward, and read after the connecting popup closes to
		/// decide whether to apply the skin or the coins.
		/// </summary>
		bool rentActiveSkinSuccess_ = false;
		int rentReward_ = 0;

		/// <summary>
		/// Both lists hold indices into gameCubeSkinConfig.skins and are rebuilt on each
		/// SetRentOrBuySkinButton call.
		/// </summary>
		System.Collections.Generic.List<int> rentAvailableSkinsList_ = new System.Collections.Generic.List<int>();
		System.Collections.Generic.List<int> buySaleAvailableSkinsList_ = new System.Collections.Generic.List<int>();

		int saleAmount_ = 0;

		/// <summary>
		/// Index into the skins array of the offered skin, or -1 when the slot offers coins for a
		/// video.
		/// </summary>
		[HideInInspector]public int activeSkinId_ = 0;
		int previousActiveSkinId_ = -1;

		/// <summary>
		/// counterWithoutSale_ counts summaries since the last completed buy and is reset in
		/// PurchaseActiveSkin; counterSummary_ counts all summaries and drives the alternating
		/// offer rotation.
		/// </summary>
		int counterWithoutSale_ = 0;
		int counterSummary_ = 0;

		void Start()
		{
			InitButtonRectTransform();
		}

		/// <summary>
		/// The guard makes the resting position be read only once, by whichever of Start or
		/// ShowingMenu runs first; a later read could capture a mid-animation position, because
		/// ShowingMenu moves this button.
		/// </summary>
		void InitButtonRectTransform()
		{
			if(startButtonRectTransform_ == null)
			{
				startButtonRectTransform_ = rentOrBuySkinButton_.GetComponent<RectTransform>();
				startButtonPosition_ = startButtonRectTransform_.localPosition;
			}
		}

		public void ShowMenu(int _score, int _scoreMax)
		{
			Singleton<MassPack>.Instance.AddBackButtonPressedListener(EventBackButtonPressed);

			MenuFlow.Instance.ShowMenuUI(transform);
			QuaneRen.SetActive(gameObject, true);
			gameObject.transform.SetAsLastSibling();
			SetScoreText(_score);
			SetBestScoreText(_scoreMax);
			SetRentOrBuySkinButton();

			string scoreStr = QuaneRen.CreateString(_score);
			string text = MassText.Text("ShareScoreText");
			text = text.Replace("$Score$", scoreStr);
			MenuFlow.Instance.summaryText_.text = text;
			// The file name matches the one ShareButton passes to ShareImage, so sharing sends
			// this screenshot.
			MassPackShare.AddHudToScreenshotAndSaveToDisc(MenuFlow.Instance.summaryCamera_, "KubeSwing.jpg");

			// The new-best badge shows when the score equals the best, which includes a tie with
			// an earlier best.
			QuaneRen.SetActive(newBestScore_, (_score == _scoreMax));

			System.Collections.Generic.Dictionary<string, object> info = new System.Collections.Generic.Dictionary<string, object>();
			info.Add("score", _score);
			// Buckets the score to a multiple of 25; for example 63 / 25 = 2 in integer math,
			// times 25 gives "a50".
			info.Add("area", "a" + (((_score) / 25) * 25));
			info.Add("skinId", "s" + MenuFlow.Instance.mainMenu_.GetCurrentActiveSkinId());
			info.Add("prefab","p" + GameTerrain.activeGameTerrainPrefabId_);
			MassPack.AnalyticsTrackCustomEvent("gameOver",info);
		}

		public void HideMenu()
		{
			Singleton<MassPack>.Instance.RemoveBackButtonPressedListener(EventBackButtonPressed);

			MenuFlow.Instance.HideMenuUI(transform);
			RemoveCubeSkinPrefab();

			QuaneRen.SetActive(gameObject, false);
		}

		void EventBackButtonPressed()
		{
			MenuFlow.Instance.StartSummaryMenuToMainMenuTransition();
			MenuFlow.Instance.EventMenuButtonPressed();
		}

		public void ShowingMenu(float _progress)
		{
			if(cubeSkin_.gameObject_ != null)
			{
				InitButtonRectTransform();

				Vector3 position = startButtonPosition_;
				float width = startButtonRectTransform_.rect.width;

				// Slides the button in from the left: at progress 0 x is -width, at 1 it is the
				// resting x. With width 200, resting x 40 and progress 0.5, x is -100 + 20 = -80.
				position.x = -(1.0f-_progress) * width + _progress * startButtonPosition_.x;
				startButtonRectTransform_.localPosition = position;
				positionSkinScript_.Refresh();

				// The preview is centred in its parent and grows from zero to full scale as
				// progress rises.
				cubeSkin_.gameObject_.transform.localPosition = Vector3.zero;
				cubeSkin_.gameObject_.transform.localScale = Vector3.one * _progress;

			}
			else if(gameCollectable_ != null && gameCollectable_.gameObject != null)
			{
				// Same slide-in as above, used when a collectable is previewed instead of a cube
				// skin.
				InitButtonRectTransform();

				Vector3 position = startButtonPosition_;
				float width = startButtonRectTransform_.rect.width;

				position.x = -(1.0f-_progress) * width + _progress * startButtonPosition_.x;
				startButtonRectTransform_.localPosition = position;
				positionSkinScript_.Refresh();

				gameCollectable_.gameObject.transform.localPosition = Vector3.zero;
				gameCollectable_.gameObject.transform.localScale = Vector3.one * _progress;
			}

			// Back presses are routed here only while the screen is fully shown; popups pass 1 -
			// progress, so opening one removes the listener.
			if(_progress == 1.0f)
				Singleton<MassPack>.Instance.AddBackButtonPressedListener(EventBackButtonPressed);
			else if(_progress == 0.0f)
				Singleton<MassPack>.Instance.RemoveBackButtonPressedListener(EventBackButtonPressed);
		}

		void SetScoreText(int _score)
		{
			// Rebuilds the text only when the value changed.
			if(previousScore_ != _score)
			{
				previousScore_ = _score;
				
				string text = string.Empty;
				text = text.AddInt ((uint)previousScore_);
				scoreText_.text = text;
			}
		}

		void SetBestScoreText(int _bestScore)
		{
			if(previousBestScore_ != _bestScore)
			{
				previousBestScore_ = _bestScore;
				
				string text = string.Empty;
				text = text.AddInt ((uint)previousBestScore_);
				bestScoreText_.text = text;
			}
		}

		public void ShareButton()
		{
			// Shares the last score set by SetScoreText, together with the screenshot saved in
			// ShowMenu.
			string scoreStr = QuaneRen.CreateString(previousScore_);
			string text = string.Empty;
			text = MassText.Text("ShareTextAndroid");
			text = text.Replace("$Score$", scoreStr);

			if(MassPackShare.ShareImage(text, "KubeSwing.jpg"))
			{
				MassGameCustomActions.EventShare();
			}
		}

		public void RentSkinButton()
		{
			// A negative id means the slot holds the coins-for-video offer.
			if( activeSkinId_ < 0)
			{
				GetCoinsForVideoAction();
				return;
			}

			GameCubeSkinConfig gameCubeSkinConfig = MenuFlow.Instance.gameRace_.gameCube_.gameCubeSkinConfig_;
			GameCubeSkinConfig.CubeSkin cubeSkin = gameCubeSkinConfig.skins[activeSkinId_];

			// Bought skins need no ad: the purchase runs at once and the menu returns to the main
			// menu after it.
			if(cubeSkin.costType_ == GameCubeSkinConfig.SkinCostType.BUY)
			{
				PurchaseActiveSkin();
				MenuFlow.Instance.StartSummaryMenuToMainMenuTransition();
			}
			else
			{
				// Rent types go through the rewarded-ad chain, and the skin is applied only after
				// a rewarded view.
				RentActiveSkinAction();
			}
		}

		void RentActiveSkinAction()
		{
			// Clears the outcome of any earlier attempt before a new one starts.
			rentActiveSkinSuccess_ = false;
			rentReward_ = 0;
			
			ShowRentSkinConnecting();
			
			adId_ = "Unlock Skin";
			
			MassPack.MopubInitializeRewardedAdCancel();
			MassPack.MopubShowRewardedAd(adId_, EventMassPackShowRewardedAdSuccess, EventMassPackShowRewardedAdError);
		}
		
		void EventMassPackShowRewardedAdSuccess(string _id, bool _isReward, int _rewardAmount)
		{
			// The popup closes whether or not a reward was granted; the close callback in
			// HideRentSkinConnecting acts on the flag.
			if(_isReward)
			{
				rentReward_ = _rewardAmount;
				rentActiveSkinSuccess_ = true;
			}
			
			HideRentSkinConnecting();
		}
		
		void EventMassPackShowRewardedAdError(string _id, int _errorCode)
		{
			// A failed show is retried by loading the ad under a timeout. If the reloaded ad also
			// fails to show, this path runs again and restarts the timer.
			StartLoadingRewardVideo(_id);
		}
		
		void StartLoadingRewardVideo(string _id)
		{
			StartRentSkinTimer();
			
			MassPack.MopubInitializeRewardedAds(_id, EventMassPackMopubInitializeRewardedAdSuccess, EventMassPackMopubInitializeRewardedAdError);
		}
		
		void EventMassPackMopubInitializeRewardedAdSuccess(string _id)
		{
			if(_id.Equals(adId_))
			{
				StopRentSkinTimer();
				
				MassPack.MopubInitializeRewardedAdCancel();
				MassPack.MopubShowRewardedAd(adId_, EventMassPackShowRewardedAdSuccess, EventMassPackShowRewardedAdError);
			}
		}
		
		void EventMassPackMopubInitializeRewardedAdError(string _id, int _errorCode)
		{
			if(_id.Equals(adId_))
			{
				StopRentSkinTimer();
				
				MassPack.MopubInitializeRewardedAdCancel();
				
				HideRentSkinConnectingAndShowError();
			}
		}

		void StartRentSkinTimer()
		{
			CancelInvoke("RunRentSkinTimer");
			// Invoke looks the method up by name, so renaming RunRentSkinTimer breaks the timeout
			// without a compile error. Cancelling first keeps a single pending timeout of
			// MainMenu.RENT_SKIN_TIMER seconds.
			Invoke("RunRentSkinTimer", MainMenu.RENT_SKIN_TIMER);
		}
		
		void StopRentSkinTimer()
		{
			CancelInvoke("RunRentSkinTimer");
		}
		
		/// <summary>
		/// On timeout, stops both loading and showing and shows the error popup.
		/// </summary>
		void RunRentSkinTimer()
		{	
			StopRentSkinTimer();
			MassPack.MopubInitializeRewardedAdCancel();
			MassPack.MopubShowRewardedAdCancel();
			HideRentSkinConnectingAndShowError();
		}
		
		void ShowRentSkinConnecting()
		{
			MassGameCustom.HideBanner();
			
			// Cancel stops the timer, the load and the show, then closes the popup; nothing is
			// applied unless a reward was already flagged. The progress callback plays the summary
			// animation in reverse while the popup opens.
			MenuFlow.Instance.ShowPopupMenuOneButton(MassText.Text("RentSkin"), MassText.Text("ConnectingProgress"), null, null, MassText.Text("CancelButton"),
			                                         (PopupMenu _popupMenu) => {

				StopRentSkinTimer();
				MassPack.MopubInitializeRewardedAdCancel();
				MassPack.MopubShowRewardedAdCancel();
				HideRentSkinConnecting();
			}, (float _progress) => {
				ShowingMenu(1.0f-_progress);
			});
		}
		
		void HideRentSkinConnecting()
		{
			MassGameCustom.ShowBanner();
			StopRentSkinTimer();
			
			MenuFlow.Instance.HidePopupMenuOneButton((PopupMenu _popupMenu) => {
				// Runs once the popup has closed. PurchaseActiveSkin returns false for the coins
				// offer, because the coins popup then starts its own transition.
				if(rentActiveSkinSuccess_)
				{
					if(PurchaseActiveSkin())
					{
						MenuFlow.Instance.StartSummaryMenuToMainMenuTransition();
					}
				}
			});
		}
		
		void HideRentSkinConnectingAndShowError()
		{
			MassGameCustom.ShowBanner();
			StopRentSkinTimer();
			
			// The error popup opens only after the connecting popup has finished closing.
			MenuFlow.Instance.HidePopupMenuOneButton((PopupMenu _popupMenu) => {
				ShowRentSkinErrorPopup();
			});
		}
		
		void ShowRentSkinErrorPopup()
		{
			// Picks the message by connectivity: ad failure versus no internet.
			if(MassPack.IsInternetConnection())
			{
				MenuFlow.Instance.ShowPopupMenuOneButton(MassText.Text("RentSkin"), MassText.Text("RewardedAdError"), null, null, MassText.Text("OkButton"),
				                                         (PopupMenu _popupMenu) => {
					_popupMenu.HideMenu(null);
				}, (float _progress) => {
					ShowingMenu(1.0f-_progress);
				});
			}
			else
			{
				MenuFlow.Instance.ShowPopupMenuOneButton(MassText.Text("RentSkin"), MassText.Text("RewardedAdNoInternet"), null, null, MassText.Text("OkButton"),
				                                         (PopupMenu _popupMenu) => {
					_popupMenu.HideMenu(null);
				}, (float _progress) => {
					ShowingMenu(1.0f-_progress);
				});
			}
		}

		void GetCoinsForVideoAction()
		{
			rentActiveSkinSuccess_ = false;

			ShowRentSkinConnecting();
			
			adId_ = "Get Gems";
			MassPack.MopubShowRewardedAd(adId_, EventMassPackShowRewardedAdSuccess, EventMassPackShowRewardedAdError);
		}

		void RemoveCubeSkinPrefab()
		{
			GameCubeSkinConfig gameCubeSkinConfig = MenuFlow.Instance.gameRace_.gameCube_.gameCubeSkinConfig_;
			gameCubeSkinConfig.HideSummaryMenuSkin(this);
		}

		void AddCubeSkinPrefab()
		{
			GameCubeSkinConfig gameCubeSkinConfig = MenuFlow.Instance.gameRace_.gameCube_.gameCubeSkinConfig_;
			// Calls Hide before Show, the same Hide that HideMenu uses on exit.
			gameCubeSkinConfig.HideSummaryMenuSkin(this);
			gameCubeSkinConfig.ShowSummaryMenuSkin(this);
		}

		void ShowCubeSkinPrefab()
		{
		}

		void HideCubeSkinPrefab()
		{
		}

		/// <summary>
		/// Picks the offer the summary shows and configures the button slot. Buy candidates are
		/// unused BUY skins the player can afford after the discount. Rent candidates are unused
		/// RENT or RENT_IN_SUMMARY skins. Both kinds must also be available in the menu.
		/// </summary>
		void SetRentOrBuySkinButton()
		{
			saleAmount_ = FIRST_SALE_AMOUNT;
			if(counterWithoutSale_ >= 2)
			{
				saleAmount_ = THIRD_SALE_AMOUNT;
			}

			activeSkinId_ = -1;
			rentAvailableSkinsList_.Clear();
			buySaleAvailableSkinsList_.Clear();

			GameCubeSkinConfig gameCubeSkinConfig = MenuFlow.Instance.gameRace_.gameCube_.gameCubeSkinConfig_;
			MainMenu mainMenu = MenuFlow.Instance.mainMenu_;

			int coinsAmount = GameSave.GetCoins();
			int cost = 0;
			for (int i = 0; i < gameCubeSkinConfig.skins.Length; i++)
			{
				if(gameCubeSkinConfig.skins[i].useAmount_ == 0 && gameCubeSkinConfig.skins[i].costType_ == GameCubeSkinConfig.SkinCostType.BUY)
				{
					cost = GetSkinCostAfterSale(gameCubeSkinConfig.skins[i], saleAmount_);
					if(coinsAmount >= cost && mainMenu.IsSkinAvailableInMenu(gameCubeSkinConfig.skins[i].id_))
					{
						buySaleAvailableSkinsList_.Add(i);
					}
				}
			}
			for (int i = 0; i < gameCubeSkinConfig.skins.Length; i++)
			{
				if(gameCubeSkinConfig.skins[i].useAmount_ == 0)
				{
					if(gameCubeSkinConfig.skins[i].costType_ == GameCubeSkinConfig.SkinCostType.RENT_IN_SUMMARY ||
					   gameCubeSkinConfig.skins[i].costType_ == GameCubeSkinConfig.SkinCostType.RENT)
					{
						if(mainMenu.IsSkinAvailableInMenu(gameCubeSkinConfig.skins[i].id_))
						{
							rentAvailableSkinsList_.Add(i);
						}
					}
				}
			}

			//reload sale skins
			if(buySaleAvailableSkinsList_.Count == 0 && counterWithoutSale_ >= 2)
			{
				// When no sale skin is affordable after two or more summaries, the counter
				// restarts, so the next summary goes back to the 10% discount.
				counterWithoutSale_ = 0;
			}

			//-1 - video
			//0 - sale skin buy
			//1 - rent skin

			int which = -1;

			// While counterWithoutSale_ is below three, a buy offer wins whenever one exists.
			// Otherwise counterSummary_ rotates the offer. With both lists: even gives buy, 1 mod
			// 4 gives video, 3 mod 4 gives rent. Rent only: even gives rent, odd gives video. Buy
			// only: even gives video, odd gives buy. Neither list: video.
			if(counterWithoutSale_ < 3 && buySaleAvailableSkinsList_.Count > 0)
			{
				which = 0;
			}
			else if(buySaleAvailableSkinsList_.Count > 0 && rentAvailableSkinsList_.Count > 0)
			{
				if((counterSummary_%2) == 0)//half
				{
					which = 0;
				}
				else
				{
					if((counterSummary_%4) == 1)
					{
						which = -1;
					}
					else
					{
						which = 1;
					}
				}
			}
			else if(rentAvailableSkinsList_.Count > 0)
			{
				if((counterSummary_%2) == 0)//half
				{
					which = 1;
				}
				else
				{
					which = -1;
				}
			}
			else if(buySaleAvailableSkinsList_.Count > 0)
			{
				if((counterSummary_%2) == 0)//half
				{
					which = -1;
				}
				else
				{
					which = 0;
				}
			}

			if(which == 0)
			{
				// Up to ten random draws try to avoid repeating the previous offer; with one
				// candidate the same skin is shown again.
				for (int i = 0; i < 10; i++)
				{
					activeSkinId_ = buySaleAvailableSkinsList_[Random.Range(0, buySaleAvailableSkinsList_.Count)];
					if(activeSkinId_ != previousActiveSkinId_)
					{
						break;
					}
				}

				QuaneRen.SetActive(rentOrBuySkinButton_, true);
				QuaneRen.SetActive(rentSkinButton_, false);
				QuaneRen.SetActive(buySkinButton_, true);
				QuaneRen.SetActive(getCoinsButton_, false);
				
				GameCubeSkinConfig.CubeSkin cubeSkin = MenuFlow.Instance.gameRace_.gameCube_.gameCubeSkinConfig_.skins[activeSkinId_];
				GameSoundManager.Instance.PreloadSkinSounds(activeSkinId_);
				
				// The shown price uses the same saleAmount_ that PurchaseActiveSkin later charges,
				// since it stays unchanged until the next call.
				int skinCost = GetSkinCostAfterSale(cubeSkin, saleAmount_);
				string sale = QuaneRen.CreateString(saleAmount_);
				string buySaleText = MassText.Text("SummaryBuySkinSale");
				buySaleText = buySaleText.Replace("$SalePercent$", sale);
				buySkinSaleText_.text = buySaleText;
				buySkinCostText_.text = QuaneRen.CreateString(skinCost);
			}
			else if(which == 1)
			{
				for (int i = 0; i < 10; i++)
				{
					activeSkinId_ = rentAvailableSkinsList_[Random.Range(0, rentAvailableSkinsList_.Count)];
					if(activeSkinId_ != previousActiveSkinId_)
					{
						break;
					}
				}
				
				GameCubeSkinConfig.CubeSkin cubeSkin = MenuFlow.Instance.gameRace_.gameCube_.gameCubeSkinConfig_.skins[activeSkinId_];
				GameSoundManager.Instance.PreloadSkinSounds(activeSkinId_);

				QuaneRen.SetActive(rentOrBuySkinButton_, true);
				QuaneRen.SetActive(rentSkinButton_, true);
				QuaneRen.SetActive(buySkinButton_, false);
				QuaneRen.SetActive(getCoinsButton_, false);
			}
			else
			{
				//video

				QuaneRen.SetActive(rentOrBuySkinButton_, true);
				QuaneRen.SetActive(rentSkinButton_, false);
				QuaneRen.SetActive(buySkinButton_, false);
				QuaneRen.SetActive(getCoinsButton_, true);

				string amountStr = QuaneRen.CreateString(MassGameCustom.COINS_AMOUNT_FOR_AD);
				string coinsText = MassText.Text("SummaryGetCoinsWatchVideoTitle");
				coinsText = coinsText.Replace("$CoinsAmount$", amountStr);
				coinsAmountForWatchVideoText_.text = coinsText;
			}
			// Both counters advance on every call, including video offers.
			counterWithoutSale_++;
			counterSummary_++;
			// Kept so the next random draw can avoid repeating this skin.
			previousActiveSkinId_ = activeSkinId_;

			AddCubeSkinPrefab();
		}
		
		int GetSkinCostAfterSale(GameCubeSkinConfig.CubeSkin _cubeSkin, int _saleAmount)
		{
			// Non-positive values and non-BUY types cost nothing.
			if(_cubeSkin.value_ <= 0)
				return 0;

			if(_cubeSkin.costType_ == GameCubeSkinConfig.SkinCostType.BUY)
			{
				// Integer math truncates: value 250 at 15% gives 250 * 85 / 100 = 212.
				int cost = _cubeSkin.value_ * (100 - _saleAmount) / 100;
				if(cost < 0)
					cost = 0;

				return cost;
			}

			return 0;
		}

		void ShowCoinsAddedPopup()
		{
			string coinsStr = QuaneRen.CreateString(rentReward_);
			string text = MassText.Text("RewardCoinsReceivedText");
			text = text.Replace("$CoinsAmount$", coinsStr);

			MenuFlow.Instance.ShowPopupMenuOneButton(MassText.Text("RewardCoinsReceivedTitle"), text, null, null, MassText.Text("RewardCoinsReceivedButton"), (PopupMenu _popupMenu) => {

				// Coins are added and the transition starts only after the popup has finished
				// hiding.
				_popupMenu.HideMenu((PopupMenu _popupMenu2) => {

					MenuFlow.Instance.EventMenuCoinsAdded();

					GameSave.AddCoins(rentReward_);
					MenuFlow.Instance.StartSummaryMenuToMainMenuTransition();

				});

			}, (float _progress) => {
				ShowingMenu(1.0f-_progress);
			});
		}

		bool PurchaseActiveSkin()
		{
			GameCubeSkinConfig gameCubeSkinConfig = MenuFlow.Instance.gameRace_.gameCube_.gameCubeSkinConfig_;

			// The coins offer has no skin: it shows the reward popup and returns false, so the
			// caller does not start its own transition.
			if( activeSkinId_ < 0)
			{
				ShowCoinsAddedPopup();
				return false;
			}

			GameCubeSkinConfig.CubeSkin cubeSkin = gameCubeSkinConfig.skins[activeSkinId_];

			switch(cubeSkin.costType_)
			{
			case GameCubeSkinConfig.SkinCostType.FREE:
				{
				}
				break;
			case GameCubeSkinConfig.SkinCostType.BUY:
				{
					int coinsAmount = GameSave.GetCoins();
					int cost = GetSkinCostAfterSale(cubeSkin, saleAmount_);
					// Price and balance are checked again at purchase time. On success, useAmount_
					// -1 is saved for the skin, the discount cycle resets and the skin is set
					// active and passed to StartWithUnlock.
					if(cost > 0)
					{
						if(coinsAmount >= cost)
						{
							counterWithoutSale_ = 0;

							cubeSkin.useAmount_ = -1;
							GameSave.SetSkinUseNumber(cubeSkin.id_, cubeSkin.useAmount_);
							
							GameSave.RemoveCoins(cost);
							
							int prevActiveSkinId = MenuFlow.Instance.mainMenu_.GetCurrentActiveSkinId();
							MenuFlow.Instance.mainMenu_.SetCurrentActiveSkinId(activeSkinId_);
							GameSave.SetActiveSkinId(activeSkinId_);
							MenuFlow.Instance.mainMenu_.StartWithUnlock(prevActiveSkinId, activeSkinId_);
						}
					}
				}
				break;
			case GameCubeSkinConfig.SkinCostType.RENT_IN_MENU:
			case GameCubeSkinConfig.SkinCostType.RENT_IN_SUMMARY:
			case GameCubeSkinConfig.SkinCostType.RENT:
				{
					int rentNumber = cubeSkin.value_;
					// A rental adds value_ uses to the skin's count; a skin whose useAmount_ is
					// below zero, as BUY sets it, is left unchanged.
					if(cubeSkin.useAmount_ >= 0)
					{
						cubeSkin.useAmount_ += rentNumber;

						int prevActiveSkinId = MenuFlow.Instance.mainMenu_.GetCurrentActiveSkinId();
						GameSave.SetSkinUseNumber(cubeSkin.id_, cubeSkin.useAmount_);
						MenuFlow.Instance.mainMenu_.SetCurrentActiveSkinId(activeSkinId_);
						GameSave.SetActiveSkinId(activeSkinId_);
						MenuFlow.Instance.mainMenu_.StartWithUnlock(prevActiveSkinId, activeSkinId_);
					}
				}
				break;
			}

			// Returns true for every non-negative activeSkinId_, so callers start the main-menu
			// transition in each of these cases.
			return true;
		}
	}
}
