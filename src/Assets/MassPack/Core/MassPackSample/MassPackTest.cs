/*
 * Calls the MassPack facade through public entry points, one per feature: Game Center, purchases,
 * interstitial ads, Facebook, free coins, notifications, patching, crash reporting and movies.
 * Each entry point hands the facade private callbacks, and those callbacks log what comes back. In
 * a few places one result starts the next call. A successful purchase goes on to server
 * verification. A restore walks the restored items one index at a time, and restoreProductId_
 * carries that index between the restore callbacks. MassPack.Initialization runs in Awake, ahead
 * of any feature call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MassPackTest : MonoBehaviour
{
	/// <summary>
	/// Index of the restored purchase now being verified. It is reset to 0 when a restore succeeds
	/// and goes up by one after each verification result, whether success or error.
	/// </summary>
	private int		restoreProductId_ = 0;
	/// <summary>
	/// Image that receives the Facebook profile photo. It must be assigned before a photo arrives,
	/// because the success callback writes its sprite directly.
	/// </summary>
	public Image	userProfilePhoto_ = null;
	public GameObject crashPrefab_ = null;

	/// <summary>
	/// Initializes the facade once, when this component awakes, before its public methods make any
	/// feature call.
	/// </summary>
	void Awake()
	{
		MassPack.Initialization();
	}

	/// <summary>
	/// Starts Game Center setup. On success the callback receives a player id and name; on failure
	/// it receives an integer error code.
	/// </summary>
	public void GameCenterInitialize()
	{
		MassPack.GameCenterInitialize(EventMassPackGameCenterInitializeSuccess, EventMassPackGameCenterInitializeError);
	}

	private void EventMassPackGameCenterInitializeSuccess(string _id, string _name)
	{
		QuaneRen.Log("MassPackTest EventMassPackGameCenterInitializeSuccess _id: "+_id+ " _name: "+_name);
	}

	private void EventMassPackGameCenterInitializeError(int _errorCode)
	{
		QuaneRen.Log("MassPackTest EventMassPackGameCenterInitializeError _errorCode: "+_errorCode);
	}

	public void GameCenterShowLeaderboards()
	{
		MassPack.GameCenterShowLeaderboards(EventMassPackGameCenterShowLeaderboardSuccess, EventMassPackGameCenterShowLeaderboardError);
	}

	private void EventMassPackGameCenterShowLeaderboardSuccess(string _id)
	{
		QuaneRen.Log("MassPackTest EventMassPackGameCenterShowLeaderboardSuccess _id: "+_id);
	}

	private void EventMassPackGameCenterShowLeaderboardError(int _errorCode)
	{
		QuaneRen.Log("MassPackTest EventMassPackGameCenterShowLeaderboardError _errorCode: "+_errorCode);
	}

	public void GameCenterShowAchievements()
	{
		MassPack.GameCenterShowAchievements(EventMassPackGameCenterShowAchievementsSuccess, EventMassPackGameCenterShowAchievementsError);
	}

	private void EventMassPackGameCenterShowAchievementsSuccess()
	{
		QuaneRen.Log("MassPackTest EventMassPackGameCenterShowAchievementsSuccess");
	}

	private void EventMassPackGameCenterShowAchievementsError(int _errorCode)
	{
		QuaneRen.Log("MassPackTest EventMassPackGameCenterShowAchievementsError _errorCode: "+_errorCode);
	}

	/// <summary>
	/// Reports a fixed score of 40 under "Best Score". No callback is passed, so the outcome is not
	/// observed here.
	/// </summary>
	public void GameCenterReportLeaderboardScore()
	{
		MassPack.GameCenterReportLeaderboardScore("Best Score", 40);
	}

	/// <summary>
	/// Reports 20f progress on "Ring a Bell", again without a result callback.
	/// </summary>
	public void GameCenterReportAchievementProgress()
	{
		MassPack.GameCenterReportAchievementProgress("Ring a Bell", 20f);
	}

	public void IAPRequestProducts()
	{
		MassPack.IAPRequestProducts(EventMassPackIAPRequestProductsSuccess, EventMassPackIAPRequestProductsError);
	}

	private void EventMassPackIAPRequestProductsSuccess()
	{
		QuaneRen.Log("MassPackTest EventMassPackIAPRequestProductsSuccess");
	}

	private void EventMassPackIAPRequestProductsError(int _errorCode)
	{
		QuaneRen.Log("MassPackTest EventMassPackIAPRequestProductsError _errorCode: "+_errorCode);
	}

	/// <summary>
	/// Buys the product with the given id. A successful purchase goes on to server verification in
	/// EventMassPackIAPBuyProductSuccess; a failed one is only logged.
	/// </summary>
	public void IAPBuyProduct(string _id)
	{
		MassPack.IAPBuyProduct(_id, EventMassPackIAPBuyProductSuccess, EventMassPackIAPBuyProductError);
	}

	/// <summary>
	/// Verification of a purchase uses its own pair of callbacks, separate from the restore ones,
	/// so a bought item never advances restoreProductId_.
	/// </summary>
	private void EventMassPackIAPBuyProductSuccess(string _id)
	{
		QuaneRen.Log("MassPackTest EventMassPackIAPBuyProductSuccess _id: "+_id);

		MassPack.ServerVerifyIapPurchase(EventMassPackVerifyIapPurchaseSuccess, EventMassPackVerifyIapPurchaseError);
	}

	private void EventMassPackIAPBuyProductError(string _id, int _errorCode)
	{
		QuaneRen.Log("MassPackTest EventMassPackIAPBuyProductError _id: "+_id+ " _errorCode: "+_errorCode);
	}

	private void EventMassPackVerifyIapPurchaseSuccess(string _id)
	{
		QuaneRen.Log("MassPackTest EventMassPackVerifyIapPurchaseSuccess _id: "+_id);
	}

	private void EventMassPackVerifyIapPurchaseError(string _id, int _errorCode, string _errorText)
	{
		QuaneRen.Log("MassPackTest EventMassPackVerifyIapPurchaseError _id: "+_id+ " _errorCode: "+_errorCode+" _errorText: "+_errorText);
	}

	/// <summary>
	/// Starts a restore. The success callback then verifies the restored items one after another
	/// rather than all at once.
	/// </summary>
	public void IAPRestoreProducts()
	{
		MassPack.IAPRestoreProducts(EventMassPackIAPRestoreProductSuccess, EventMassPackIAPRestoreProductError);
	}

	/// <summary>
	/// Selects restored item 0. If SetActiveIAPRestore accepts it, the item is sent for server
	/// verification, and the chain continues in the restore verify callbacks. If index 0 is
	/// rejected, nothing is verified.
	/// </summary>
	private void EventMassPackIAPRestoreProductSuccess()
	{
		QuaneRen.Log("MassPackTest EventMassPackIAPRestoreProductSuccess");

		// Resetting here means every restore starts again from the first item, not from where an
		// earlier chain stopped.
		restoreProductId_ = 0;
		bool _isValid = MassPack.SetActiveIAPRestore(restoreProductId_);
		if(_isValid == false)
		{
			return;
		}

		MassPack.ServerVerifyIapPurchase(EventMassPackRestoreVerifyIapPurchaseSuccess, EventMassPackRestoreVerifyIapPurchaseError);
	}

	private void EventMassPackIAPRestoreProductError(int _errorCode)
	{
		QuaneRen.Log("MassPackTest EventMassPackIAPRestoreProductError _errorCode: "+_errorCode);
	}

	/// <summary>
	/// Moves to the next restored item and verifies it, repeating until SetActiveIAPRestore returns
	/// false. For example, if it accepts indices 0, 1 and 2 and rejects 3, three verifications run
	/// and the chain ends with restoreProductId_ at 3.
	/// </summary>
	private void EventMassPackRestoreVerifyIapPurchaseSuccess(string _id)
	{
		QuaneRen.Log("MassPackTest EventMassPackRestoreVerifyIapPurchaseSuccess _id: "+_id);

		restoreProductId_ ++;
		bool _isValid = MassPack.SetActiveIAPRestore(restoreProductId_);
		if(_isValid == false)
		{
			return;
		}

		MassPack.ServerVerifyIapPurchase(EventMassPackRestoreVerifyIapPurchaseSuccess, EventMassPackRestoreVerifyIapPurchaseError);
	}

	/// <summary>
	/// A failed verification still advances the index, so one item that fails does not stop the
	/// remaining restored items from being checked. Apart from the logged text, the body matches
	/// the success path.
	/// </summary>
	private void EventMassPackRestoreVerifyIapPurchaseError(string _id, int _errorCode, string _errorText)
	{
		QuaneRen.Log("MassPackTest EventMassPackRestoreVerifyIapPurchaseError _id: "+_id+ " _errorCode: "+_errorCode+" _errorText: "+_errorText);

		restoreProductId_ ++;
		bool _isValid = MassPack.SetActiveIAPRestore(restoreProductId_);
		if(_isValid == false)
		{
			return;
		}

		MassPack.ServerVerifyIapPurchase(EventMassPackRestoreVerifyIapPurchaseSuccess, EventMassPackRestoreVerifyIapPurchaseError);
	}

	public void MopubInitializeInterstitialAds()
	{
		// The first argument is null; only the two result callbacks are supplied.
		MassPack.MopubInitializeInterstitialAds(null, EventMassPackMopubInitializeInterstitialAdsSuccess, EventMassPackMopubInitializeInterstitialAdsError);
	}

	private void EventMassPackMopubInitializeInterstitialAdsSuccess()
	{
		QuaneRen.Log("MassPackTest EventMassPackMopubInitializeInterstitialAdsSuccess");
	}

	private void EventMassPackMopubInitializeInterstitialAdsError(int _errorCode)
	{
		QuaneRen.Log("MassPackTest EventMassPackMopubInitializeInterstitialAdsError _errorCode: "+_errorCode);
	}

	public void MopubShowInterstitialAd(string _id)
	{
		MassPack.MopubShowInterstitialAd(_id, 1, EventMassPackShowInterstitialAdSuccess, EventMassPackShowInterstitialAdError);
	}

	/// <summary>
	/// Same call as MopubShowInterstitialAd, except the second argument is 60 instead of 1. Both
	/// methods share one pair of result callbacks.
	/// </summary>
	public void MopubShowInterstitialAdWithDelay(string _id)
	{
		MassPack.MopubShowInterstitialAd(_id, 60, EventMassPackShowInterstitialAdSuccess, EventMassPackShowInterstitialAdError);
	}

	private void EventMassPackShowInterstitialAdSuccess(string _id)
	{
		QuaneRen.Log("MassPackTest EventMassPackShowInterstitialAdSuccess _id: "+_id);
	}

	private void EventMassPackShowInterstitialAdError(string _id, int _errorCode)
	{
		QuaneRen.Log("MassPackTest EventMassPackShowInterstitialAdError _id: "+_id+" _errorCode: "+_errorCode);
	}

	public void ServerLogin()
	{
	}

	private void EventMassPackCorridorServerLoginSuccess()
	{
		QuaneRen.Log("MassPackTest EventMassPackCorridorServerLoginSuccess");
	}

	private void EventMassPackCorridorServerLoginError(int _errorCode, string _errorText)
	{
		QuaneRen.Log("MassPackTest EventMassPackCorridorServerLoginError _errorCode: "+_errorCode+" _errorText: "+_errorText);
	}

	public void ServerStore()
	{
	}

	private void EventMassPackCorridorServerStoreSuccess()
	{
		QuaneRen.Log("MassPackTest EventMassPackCorridorServerStoreSuccess");
	}

	private void EventMassPackCorridorServerStoreError(int _errorCode, string _errorText)
	{
		QuaneRen.Log("MassPackTest EventMassPackCorridorServerStoreError _errorCode: "+_errorCode+" _errorText: "+_errorText);
	}

	public void ServerSendPlayerResult()
	{
	}

	private void EventMassPackCorridorServerSendPlayerResultSuccess()
	{
		QuaneRen.Log("MassPackTest EventMassPackCorridorServerSendPlayerResultSuccess");
	}

	private void EventMassPackCorridorServerSendPlayerResultError(int _errorCode, string _errorText)
	{
		QuaneRen.Log("MassPackTest EventMassPackCorridorSServerSendPlayerResultError _errorCode: "+_errorCode+" _errorText: "+_errorText);
	}

	public void ServerCollectDailyReward()
	{
	}

	private void EventMassPackCorridorServerCollectDailyRewardSuccess(int _rations)
	{
		QuaneRen.Log("MassPackTest EventMassPackCorridorServerCollectDailyRewardSuccess _rations: "+_rations);
	}

	private void EventMassPackCorridorServerCollectDailyRewardError(int _errorCode, string _errorText)
	{
		QuaneRen.Log("MassPackTest EventMassPackCorridorServerCollectDailyRewardError _errorCode: "+_errorCode+" _errorText: "+_errorText);
	}

	public void FacebookInit()
	{
		MassPack.FacebookInit(EventMassPackFacebookInitSuccess, EventMassPackFacebookInitError);
	}

	private void EventMassPackFacebookInitSuccess()
	{
		QuaneRen.Log("MassPackTest EventMassPackFacebookInitSuccess");
	}

	private void EventMassPackFacebookInitError(int _errorCode)
	{
		QuaneRen.Log("MassPackTest EventMassPackFacebookInitError _errorCode: "+_errorCode);
	}

	public void FacebookLogin()
	{
		MassPack.FacebookLogin(EventMassPackFacebookLoginSuccess, EventMassPackFacebookLoginError);
	}

	private void EventMassPackFacebookLoginSuccess()
	{
		QuaneRen.Log("MassPackTest EventMassPackFacebookLoginSuccess");
	}

	private void EventMassPackFacebookLoginError(int _errorCode)
	{
		QuaneRen.Log("MassPackTest EventMassPackFacebookLoginError _errorCode: "+_errorCode);
	}
	
	public void FacebookLogout()
	{
		MassPack.FacebookLogout();
		QuaneRen.Log("MassPackTest FacebookLogout");
	}
	
	/// <summary>
	/// Sends the given score under "Best Score" with no result callback.
	/// </summary>
	public void FacebookSendScore(int _score)
	{
		MassPack.FacebookSendScore("Best Score", _score);
	}

	public void FacebookGetFriendsScores()
	{
		MassPack.FacebookGetFriendsScores(EventMassPackFacebookGetFriendsScoresSuccess, EventMassPackFacebookGetFriendsScoresError);
	}

	/// <summary>
	/// Logs each friend's id, name and score, numbered from 1 because of i+1. A list of three gives
	/// lines starting "1.", "2." and "3."; an empty list logs only the header line.
	/// </summary>
	private void EventMassPackFacebookGetFriendsScoresSuccess(List<MassPack.FacebookFriendScore> _friendScoreList)
	{

		QuaneRen.Log("MassPackTest EventMassPackFacebookGetFriendsScoresSuccess");

		for (int i = 0; i < _friendScoreList.Count; i++) 
		{
			QuaneRen.Log(""+(i+1)+". id: "+_friendScoreList[i].id_+" name: "+_friendScoreList[i].name_+" score: "+_friendScoreList[i].score_);
		}
	}
	
	private void EventMassPackFacebookGetFriendsScoresError(int _errorCode)
	{
		QuaneRen.Log("MassPackTest EventMassPackFacebookGetFriendsScoresError _errorCode: "+_errorCode);
	}

	/// <summary>
	/// Requests the photo for the id returned by MassPack.FacebookUserId, and the callbacks receive
	/// that id back.
	/// </summary>
	public void FacebookGetUserPhoto()
	{
		MassPack.FacebookGetProfilePhoto(MassPack.FacebookUserId(),  EventMassPackFacebookGetProfilePhotoSuccess, EventMassPackFacebookGetProfilePhotoError);
	}

	private void EventMassPackFacebookGetProfilePhotoSuccess(string _id, Texture _photo)
	{
		QuaneRen.Log("MassPackTest EventMassPackFacebookGetProfilePhotoSuccess _id: "+_id);
		// Wraps the texture in a sprite that covers the whole image, with a centred pivot. For
		// example, a 200x150 photo gives the rect (0, 0, 200, 150) and the pivot (0.5, 0.5).
		userProfilePhoto_.sprite = Sprite.Create(_photo as Texture2D, new Rect(0f, 0f, _photo.width, _photo.height), new Vector2(0.5f, 0.5f));
	}

	private void EventMassPackFacebookGetProfilePhotoError(string _id, int _errorCode)
	{
		QuaneRen.Log("MassPackTest EventMassPackFacebookGetProfilePhotoError _errorCode: "+_errorCode+" _id: "+_id);
	}

	public void FacebookInvite()
	{
		// Both the title and the message come from the facade rather than being written here.
		MassPack.FacebookInvite(MassPack.GetFacebookInviteTitle(), MassPack.GetFacebookInviteMessage(), EventMassPackFacebookInviteSuccess, EventMassPackFacebookInviteError);
	}

	private void EventMassPackFacebookInviteSuccess()
	{
		QuaneRen.Log("MassPackTest EventMassPackFacebookInviteSuccess");
	}

	private void EventMassPackFacebookInviteError(int _errorCode)
	{
		QuaneRen.Log("MassPackTest EventMassPackFacebookInviteError _errorCode: "+_errorCode);
	}

	public void FacebookGetFacebookLocalScoreCache()
	{
	}

	public void FreeCoinsInitialize()
	{
		MassPack.FreeCoinsInitialize(EventMassPackFreeCoinsInitializeSuccess, EventMassPackFreeCoinsInitializeError);
	}

	private void EventMassPackFreeCoinsInitializeSuccess()
	{
		QuaneRen.Log("MassPackTest EventMassPackFreeCoinsInitializeSuccess");
	}
	
	private void EventMassPackFreeCoinsInitializeError(int _errorCode)
	{
		QuaneRen.Log("MassPackTest EventMassPackFreeCoinsInitializeError _errorCode: "+_errorCode);
	}

	public void FreeCoinsShow()
	{
	}
	
	private void EventMassPackFreeCoinsShowSuccess(int _coinsAdded)
	{
		QuaneRen.Log("MassPackTest EventMassPackFreeCoinsShowSuccess _coinsAdded: "+_coinsAdded);
	}
	
	private void EventMassPackFreeCoinsShowError(int _errorCode)
	{
		QuaneRen.Log("MassPackTest EventMassPackFreeCoinsShowError  _errorCode: "+_errorCode);
	}
	
	private void EventMassPackFreeCoinsShowClose(int _closeCode)
	{
		QuaneRen.Log("MassPackTest EventMassPackFreeCoinsShowClose  _closeCode: "+_closeCode);
	}

	public void FreeCoinsShowTapjoy()
	{
		MassPack.FreeCoinsShowTapjoy(EventMassPackFreeCoinsShowTapjoySuccess, EventMassPackFreeCoinsShowTapjoyError, EventMassPackFreeCoinsShowTapjoyClose);
	}
	
	private void EventMassPackFreeCoinsShowTapjoySuccess(int _coinsAdded)
	{
		QuaneRen.Log("MassPackTest EventMassPackFreeCoinsShowTapjoySuccess _coinsAdded: "+_coinsAdded);
	}
	
	private void EventMassPackFreeCoinsShowTapjoyError(int _errorCode)
	{
		QuaneRen.Log("MassPackTest EventMassPackFreeCoinsShowTapjoyError  _errorCode: "+_errorCode);
	}
	
	private void EventMassPackFreeCoinsShowTapjoyClose(int _closeCode)
	{
		QuaneRen.Log("MassPackTest EventMassPackFreeCoinsShowTapjoyClose  _closeCode: "+_closeCode);
	}

	public void PayPerEngagmentAction()
	{
		QuaneRen.Log("MassPackTest PayPerEngagmentAction");
	}
	
	public void PushNotificationSendLocalNotification()
	{
		// Only logs. No notification is scheduled, and the 10 is just part of the logged text.
		QuaneRen.Log("Not available MassPackTest PushNotificationSendLocalNotification: "+10);
	}

	public void GetPushNotificationId()
	{
		QuaneRen.Log("MassPackTest GetPushNotificationId: "+MassPack.GetPushNotificationId());
	}

	public void RegisterForNotifications()
	{
		QuaneRen.Log("MassPackTest RegisterForNotifications");
		MassPack.NotificationRegister();
	}

	/// <summary>
	/// Schedules a local notification under the given id, with 10 as the last argument, the same
	/// figure the message text states. CancelLocalNotificationWithId uses the same id to remove it.
	/// </summary>
	public void SendLocalNotificationWithId(int _id)
	{
		QuaneRen.Log("MassPackTest SendLocalNotificationWithId: "+_id);
		MassPack.LocalNotificationSendMessageWithId(_id, "Test id: "+_id+" Local Notification in 10 seconds", 10);
	}

	public void CancelLocalNotificationWithId(int _id)
	{
		QuaneRen.Log("MassPackTest CancelLocalNotificationWithId: "+_id);
		MassPack.LocalNotificationCancelMessageWithId(_id);
	}

	public void DownloadAssetBundle()
	{
	}
	
	public void LoadAssetBundle()
	{
	}

	public void PatcherRun()
	{
		// Runs the patcher with 0 as its first argument. While it runs, progress arrives as a
		// float through the third callback.
		MassPack.PatcherRun(0, EventMassPackPatcherRunSuccess, EventMassPackPatcherRunError, EventMassPackPatcherRunProgress);
	}

	private void EventMassPackPatcherRunSuccess()
	{
		QuaneRen.Log("MassPackTest EventMassPackPatcherRunSuccess");
	}

	private void EventMassPackPatcherRunError(int _errorCode)
	{
		QuaneRen.Log("MassPackTest EventMassPackPatcherRunError _errorCode: "+_errorCode);
	}
	
	private void EventMassPackPatcherRunProgress(float _progress)
	{
		QuaneRen.Log("MassPackTest EventMassPackPatcherRunProgress _progress: "+_progress);
	}

	/// <summary>
	/// Loading happens in a coroutine so that it can wait one frame first.
	/// </summary>
	public void PatcherLoadAssetBundle()
	{
		StartCoroutine(PatcherLoadAssetBundleTest());
	}

	private IEnumerator PatcherLoadAssetBundleTest()
	{
		// Waits one frame, so the load and instantiation happen on the frame after
		// PatcherLoadAssetBundle was called.
		yield return null;

		// объект GameObject
		Object	_testAsset = MassPack.PatcherResourcesLoad("TestAsset", typeof(GameObject), "Test", "TestAsset");
		// Loads "TestAsset" as a GameObject through the patcher and clones it only if the load
		// returned something. A null result leaves _testObject null and skips the placement below.
		GameObject	_testObject = _testAsset != null ? Instantiate(_testAsset) as GameObject : null;

		if(_testObject != null)
		{
			// SetParent with one argument keeps the world transform, which can leave a scale other
			// than one under this object. The local scale is therefore reset, and for UI objects
			// the anchored position too, so the clone sits at the parent's origin at its own size.
			_testObject.transform.SetParent(transform);
			_testObject.transform.localScale = Vector3.one;
			// Only objects with a RectTransform get their anchored position zeroed. Other objects
			// keep the position SetParent left them.
			RectTransform	_rectTransform = _testObject.GetComponent<RectTransform>();
			if(_rectTransform != null)
			{
				_rectTransform.anchoredPosition3D = Vector3.zero;
			}
		}
	}

	public void CrashlyticsCrash()
	{
		QuaneRen.Log("MassPackTest CrashlyticsCrash Success");
		MassPack.CrashlyticsCrash();
	}

	/// <summary>
	/// Plays the named movie through MassMoviePlayer. StartMovieTapToSkip below differs only in
	/// which player method it calls.
	/// </summary>
	public void StartMovie(string _name)
	{
		QuaneRen.Log("MassPackTest StartMovie: "+_name);
		MassMoviePlayer.StartMovie(_name);
	}

	public void StartMovieTapToSkip(string _name)
	{
		QuaneRen.Log("MassPackTest StartMovieTapToSkip: "+_name);
		MassMoviePlayer.StartMovieTapToSkip(_name);
	}
}
