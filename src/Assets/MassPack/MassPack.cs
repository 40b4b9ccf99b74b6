using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using SolvaVo.Collections;
using System.Text;
using JalvaBex.MiniJSON;
using Facebook;

public class MassPack : Singleton<MassPack> {

    //--------------------------------//
    // DEVICE PLATFORM AND TYPE
    //--------------------------------//
    #region DEVICE PLATFORM AND TYPE

    public const string DEVICE_PLATFORM_UNKNOWN = "DevicePlatformUnknown";
    public const string DEVICE_PLATFORM_IOS     = "DevicePlatformIos";
    public const string DEVICE_PLATFORM_ANDROID = "DevicePlatformAndroid";
    public const string DEVICE_PLATFORM_AMAZON  = "DevicePlatformAmazon";
    public const string DEVICE_TYPE_UNKNOWN     = "DeviceTypeUnknown";
    public const string DEVICE_TYPE_PHONE       = "DeviceTypePhone";
    public const string DEVICE_TYPE_TABLET      = "DeviceTypeTablet";


    public class DeviceData {
        public string platform_ = DEVICE_PLATFORM_UNKNOWN;
        public string type_ = DEVICE_TYPE_UNKNOWN;
        public string uniqueId_;
        public string pushId_;
        public string platformName_;
        public string model_;
        public string name_;
        public string os_;
        public int timeZone_;
    }
    public DeviceData deviceData_ = new DeviceData();
    public static DeviceData GetDeviceData() {
        return MassPack.Instance.deviceData_;
    }

    public static bool IsDevicePlatformIos() {
        return (MassPack.GetDeviceData().platform_.Equals(MassPack.DEVICE_PLATFORM_IOS));
    }
    public static bool IsDevicePlatformAndroid() {
        return (MassPack.GetDeviceData().platform_.Equals(MassPack.DEVICE_PLATFORM_ANDROID));
    }
    public static bool IsDevicePlatformAmazon() {
        return (MassPack.GetDeviceData().platform_.Equals(MassPack.DEVICE_PLATFORM_AMAZON));
    }

    #endregion



    //--------------------------------//
    // CONFIGURATION
    //--------------------------------//
    #region CONFIGURATION

    private MassPackConfig massPackConfig_;


    private void Awake() {
        Initialize();
    }

    public void Initialize() {

        LoadConfig();
        SetActivePlatform();
        SetActiveDevice();

        InitializeNotification();
        InitializeGameCenter();
        InitializeIAP();
        InitializeAnalytics();
        InitializeFacebook();
        InitializeTapjoy();
        InitializeFreeCoins();
        InitializeMopub();
        InitializeCrashlytics();

        _LoadPatcherData();
    }

    private void OnEnable() {
        OnEnableMopub();
        OnEnableTapjoy();
        OnEnableNotification();
    }
    private void OnDisable() {
        OnDisableMopub();
        OnDisableTapjoy();
        OnDisableNotification();
    }
    private void OnApplicationPause(bool pause) {
        OnApplicationPauseNotification(pause);
        OnApplicationPauseMopub(pause);
    }

    public static void ApplicationQuit() {
        Application.Quit();
    }

    private void SetActivePlatform() {
        switch (massPackConfig_.buildPlatform_) {
        case MassPackConfig.BuildPlatform.IPHONE:
        case MassPackConfig.BuildPlatform.ANDROID:
            deviceData_.platform_ = DEVICE_PLATFORM_ANDROID;
            #if USE_ANDRIOD_PUSH_NOTIFICATION
            AndroidPushNotification.NotificationServices.IsGooglePlayAvailable();
            #endif
            break;
        case MassPackConfig.BuildPlatform.AMAZON:
            deviceData_.platform_ = DEVICE_PLATFORM_AMAZON;
            #if USE_AMAZON_PUSH_NOTIFICATION
            AmazonPushNotification.NotificationServices.IsAmazonGameCircleAvailable();
            AmazonPushNotification.NotificationServices.IsAmazonInAppPurchaseAvailable();
            AmazonPushNotification.NotificationServices.IsAmazonPushNotificationAvailable();
            #endif
            break;
        }
    }

    private void SetActiveDevice() {

        deviceData_.uniqueId_ = SystemInfo.deviceUniqueIdentifier;

        deviceData_.platformName_ = Application.platform.ToString();
        deviceData_.model_ = SystemInfo.deviceModel;
        deviceData_.name_ = SystemInfo.deviceName;
        deviceData_.os_ = SystemInfo.operatingSystem;

        deviceData_.timeZone_ = (int)System.TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).TotalSeconds;

        QuaneRen.Log("time Zone: " + deviceData_.timeZone_);

        deviceData_.type_ = DEVICE_TYPE_PHONE;
        if (Application.platform == RuntimePlatform.Android && isAndroidTablet()) {
            deviceData_.type_ = DEVICE_TYPE_TABLET;
        }
    }

    private void LoadConfig() {
        massPackConfig_ = Resources.Load("MassPack/MassPackConfig", typeof(MassPackConfig)) as MassPackConfig;
    }

    public static void Initialization() {
        MassPack massPack = MassPack.Instance;
        massPack.DoNothing();
    }

    private void DoNothing() {
    }

    public static long GetSystemSeconds() {
        return (System.DateTime.Now.Ticks / 10000000);
    }






    #endregion






    //--------------------------------//
    // ANDROID MASSPACK PLUGIN
    //--------------------------------//
    #region ANDROID MASSPACK PLUGIN

    #if (UNITY_ANDROID && !UNITY_EDITOR)
    public static AndroidJavaObject androidMasspackPlugin_ = null;
    public static AndroidJavaObject activityContext_ = null;
    public static AndroidJavaClass androidMasspackPluginClass_ = null;
    #endif

    public static bool ValidateMassPackPlugin() {
        #if (UNITY_ANDROID && !UNITY_EDITOR)
        if (androidMasspackPlugin_ == null)
            return false;
        if (activityContext_ == null)
            return false;
        if (androidMasspackPluginClass_ == null)
            return false;

        return true;
        #else
        return false;
        #endif
    }

    public static void InvalidateMassPackPlugin() {
        #if (UNITY_ANDROID && !UNITY_EDITOR)
        androidMasspackPlugin_ = null;
        activityContext_ = null;
        androidMasspackPluginClass_ = null;
        #endif
    }

    public static void InitMassPackPlugin() {
        if (Application.platform != RuntimePlatform.Android)
            return;

        #if (UNITY_ANDROID && !UNITY_EDITOR)
        if (activityContext_ == null) {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                activityContext_ = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }

        if (androidMasspackPluginClass_ == null) {
            androidMasspackPluginClass_ = new AndroidJavaClass("com.solvavo.unityandroidmasspackplugin.MassPackPlugin");
        }

        if (androidMasspackPluginClass_ != null && androidMasspackPlugin_ == null) {
            androidMasspackPlugin_ = androidMasspackPluginClass_.CallStatic<AndroidJavaObject>("instance");
            androidMasspackPlugin_.Call("setContext", activityContext_);
        }
        #endif
    }

    private bool isAndroidTablet() {
        if (!ValidateMassPackPlugin()) {
            InitMassPackPlugin();
        }
        if (!ValidateMassPackPlugin()) {
            return false;
        }

        #if (UNITY_ANDROID && !UNITY_EDITOR)
        return androidMasspackPlugin_.Call<bool>("isTablet");
        #else 
        return false;
        #endif

    }
    #endregion







    //--------------------------------//
    // GAME CENTER
    // ANDROID GOOGLE PLAY GAME CIRCLE
    // AMAZON GAME CIRCLE
    // IOS GAME CENTER
    //--------------------------------//
    #region GAME CENTER

    private void InitializeGameCenter() {
        if (massPackConfig_ != null) {
            QuaneRen.Log("gameCenterLeaderboardId_: " + massPackConfig_.gameCenterLeaderboardId_.Count);
            QuaneRen.Log("gameCenterAchievementId_: " + massPackConfig_.gameCenterAchievementId_.Count);
            if (isGameCenterAvailable()) {
                if (deviceData_.platform_ == DEVICE_PLATFORM_ANDROID) {
                    #if USE_ANDRIOD_GOOGLE_PLAY_GAME
                    BrataDor.GooglePlay.GooglePlayManager.Init();
                    UnityEngine.Social.Active = BrataDor.GooglePlay.GooglePlaySocialPlatform.Instance;
                    #endif
                }
                else if (deviceData_.platform_ == DEVICE_PLATFORM_AMAZON) {
                    #if USE_AMAZON_GAME_CIRCLE
                    CreateAmazonGameCircleSingleton();
                    UnityEngine.Social.Active = GameCircleSocial.Instance;
                    #endif
                }
            }
        }
    }

    private bool gameCenterCanAuthenticate_ = false;









    private bool isGameCenterAvailable() {
        if (deviceData_.platform_ == DEVICE_PLATFORM_ANDROID && (!AndroidPushNotification.NotificationServices.isGooglePlayAvailable_)) {
            return false;
        }
        if (deviceData_.platform_ == DEVICE_PLATFORM_AMAZON && (!AmazonPushNotification.NotificationServices.isAmazonGameCircleAvailable_)) {
            return false;
        }

        return massPackConfig_.isGameCenterEnabled();
    }
    private event Action<string, string> eventsMassPackGameCenterInitializeSuccess_;
    private event Action<int> eventsMassPackGameCenterInitializeError_;
    private void EventMassPackGameCenterInitializeSuccess(string _id, string _name) {
        if (eventsMassPackGameCenterInitializeSuccess_ != null) {
            eventsMassPackGameCenterInitializeSuccess_(_id, _name);
        }
    }
    private void EventMassPackGameCenterInitializeError(int _errorCode) {
        if (eventsMassPackGameCenterInitializeError_ != null) {
            eventsMassPackGameCenterInitializeError_(_errorCode);
        }
    }
    /// <summary>
    /// Game Center events
    ///  eventsMassPackGameCenterInitializeSuccess callback (string _id, string _name)
    ///  eventsMassPackGameCenterInitializeError callback (int _errorCode)
    /// </summary>
    public static void GameCenterInitialize(Action<string, string> _successAction = null, Action<int> _errorAction = null) {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackGameCenterInitializeSuccess_ = _successAction;
        massPack.eventsMassPackGameCenterInitializeError_ = _errorAction;

        switch (massPack.deviceData_.platform_) {
        case DEVICE_PLATFORM_ANDROID:
            massPack.GameCenterInitializeAndroid();
            break;
        case DEVICE_PLATFORM_AMAZON:
            massPack.GameCenterInitializeAmazon();
            break;
        default:
            massPack.EventMassPackGameCenterInitializeError(0);
            break;
        }
    }




    private event Action<string> eventsMassPackGameCenterShowLeaderboardSuccess_;
    private event Action<int> eventsMassPackGameCenterShowLeaderboardError_;
    private void EventMassPackGameCenterShowLeaderboardSuccess(string _id) {
        if (eventsMassPackGameCenterShowLeaderboardSuccess_ != null) {
            eventsMassPackGameCenterShowLeaderboardSuccess_(_id);
        }
    }
    private void EventMassPackGameCenterShowLeaderboardError(int _errorCode) {
        if (eventsMassPackGameCenterShowLeaderboardError_ != null) {
            eventsMassPackGameCenterShowLeaderboardError_(_errorCode);
        }
    }
    /// <summary>
    /// Game Center events
    /// eventsMassPackGameCenterShowLeaderboardSuccess callback (string _id)
    /// eventsMassPackGameCenterShowLeaderboardError callback ()
    /// </summary>
    public static void GameCenterShowLeaderboards(Action<string> _successAction = null, Action<int> _errorAction = null) {
        GameCenterShowLeaderboard(null, _successAction, _errorAction);
    }
    /// <summary>
    /// Game Center events
    /// eventsMassPackGameCenterShowLeaderboardSuccess callback (string _id)
    /// eventsMassPackGameCenterShowLeaderboardError callback ()
    /// </summary>
    public static void GameCenterShowLeaderboard(string _id, Action<string> _successAction = null, Action<int> _errorAction = null) {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackGameCenterShowLeaderboardSuccess_ = _successAction;
        massPack.eventsMassPackGameCenterShowLeaderboardError_ = _errorAction;

        switch (massPack.deviceData_.platform_) {
        case DEVICE_PLATFORM_ANDROID:
            massPack.GameCenterShowLeaderboardAndroid(_id);
            break;
        case DEVICE_PLATFORM_AMAZON:
            massPack.GameCenterShowLeaderboardAmazon(_id);
            break;
        default:
            massPack.EventMassPackGameCenterShowLeaderboardError(0);
            break;
        }
    }
    private event Action eventsMassPackGameCenterShowAchievementsSuccess_;
    private event Action<int> eventsMassPackGameCenterShowAchievementsError_;
    private void EventMassPackGameCenterShowAchievementsSuccess() {
        if (eventsMassPackGameCenterShowAchievementsSuccess_ != null) {
            eventsMassPackGameCenterShowAchievementsSuccess_();
        }
    }
    private void EventMassPackGameCenterShowAchievementsError(int _errorCode) {
        if (eventsMassPackGameCenterShowAchievementsError_ != null) {
            eventsMassPackGameCenterShowAchievementsError_(_errorCode);
        }
    }
    /// <summary>
    /// Game Center events
    /// eventsMassPackGameCenterShowAchievementsSuccess callback ()
    /// eventsMassPackGameCenterShowAchievementsError callback ()
    /// </summary>
    public static void GameCenterShowAchievements(Action _successAction = null, Action<int> _errorAction = null) {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackGameCenterShowAchievementsSuccess_ = _successAction;
        massPack.eventsMassPackGameCenterShowAchievementsError_ = _errorAction;

        switch (massPack.deviceData_.platform_) {
        case DEVICE_PLATFORM_ANDROID:
            massPack.GameCenterShowAchievementsAndroid();
            break;
        case DEVICE_PLATFORM_AMAZON:
            massPack.GameCenterShowAchievementsAmazon();
            break;
        default:
            massPack.EventMassPackGameCenterShowAchievementsError(0);
            break;
        }
    }
    private event Action<string, long> eventsMassPackGameCenterReportLeaderboardScoreSuccess_;
    private event Action<int> eventsMassPackGameCenterReportLeaderboardScoreError_;
    private void EventMassPackGameCenterReportLeaderboardScoreSuccess(string _id, long _score) {
        if (eventsMassPackGameCenterReportLeaderboardScoreSuccess_ != null) {
            eventsMassPackGameCenterReportLeaderboardScoreSuccess_(_id, _score);
        }
    }
    private void EventMassPackGameCenterReportLeaderboardScoreError(int _errorCode) {
        if (eventsMassPackGameCenterReportLeaderboardScoreError_ != null) {
            eventsMassPackGameCenterReportLeaderboardScoreError_(_errorCode);
        }
    }
    /// <summary>
    /// Game Center events
    /// eventsMassPackGameCenterReportLeaderboardScoreSuccess callback (string _id, long _score)
    /// eventsMassPackGameCenterReportLeaderboardScoreError callback ()
    /// </summary>
    public static void GameCenterReportLeaderboardScore(string _id, long _score, Action<string, long> _successAction = null, Action<int> _errorAction = null) {
        MassPack massPack = MassPack.Instance;

        if (_score > 0) {
            FacebookSendScore(_id, _score);
        }

        massPack.eventsMassPackGameCenterReportLeaderboardScoreSuccess_ = _successAction;
        massPack.eventsMassPackGameCenterReportLeaderboardScoreError_ = _errorAction;

        if (_score <= 0) {
            massPack.EventMassPackGameCenterReportLeaderboardScoreError(-1);
            return ;
        }

        switch (massPack.deviceData_.platform_) {
        case DEVICE_PLATFORM_ANDROID:
            massPack.GameCenterReportLeaderboardScoreAndroid(_id, _score);
            break;
        case DEVICE_PLATFORM_AMAZON:
            massPack.GameCenterReportLeaderboardScoreAmazon(_id, _score);
            break;
        default:
            massPack.EventMassPackGameCenterReportLeaderboardScoreError(0);
            break;
        }
    }
    private event Action<string, double> eventsMassPackGameCenterReportAchievementProgressSuccess_;
    private event Action<string, int> eventsMassPackGameCenterReportAchievementProgressError_;
    private void EventMassPackGameCenterReportAchievementProgressSuccess(string _id, double _progress) {
        if (eventsMassPackGameCenterReportAchievementProgressSuccess_ != null) {
            eventsMassPackGameCenterReportAchievementProgressSuccess_(_id, _progress);
        }
    }
    private void EventMassPackGameCenterReportAchievementProgressError(string _id, int _errorCode) {
        if (eventsMassPackGameCenterReportAchievementProgressError_ != null) {
            eventsMassPackGameCenterReportAchievementProgressError_(_id, _errorCode);
        }
    }
    /// <summary>
    /// Game Center events
    /// eventsMassPackGameCenterReportAchievementProgressSuccess callback (string _id, double _progress)
    /// eventsMassPackGameCenterReportAchievementProgressError callback (string _id, int _errorCode)
    /// </summary>
    public static void GameCenterReportAchievementProgress(string _id, double _progress, Action<string, double> _successAction = null, Action<string, int> _errorAction = null) {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackGameCenterReportAchievementProgressSuccess_ = _successAction;
        massPack.eventsMassPackGameCenterReportAchievementProgressError_ = _errorAction;

        if (_progress <= 0) {
            massPack.EventMassPackGameCenterReportAchievementProgressError(_id, -1);
            return ;
        }

        switch (massPack.deviceData_.platform_) {
        case DEVICE_PLATFORM_ANDROID:
            massPack.GameCenterReportAchievementProgressAndroid(_id, _progress);
            break;
        case DEVICE_PLATFORM_AMAZON:
            massPack.GameCenterReportAchievementProgressAmazon(_id, _progress);
            break;
        default:
            massPack.EventMassPackGameCenterReportAchievementProgressError(_id, 0);
            break;
        }
    }





    #region ANDROID GOOGLE PLAY GAME CIRCLE


    private string GetGameCenterLeaderdoardIdAndroid(string _id) {
        return massPackConfig_.GetGameCenterLeaderdoardId(_id, DEVICE_PLATFORM_ANDROID);
    }
    private string GetGameCenterAchievementIdAndroid(string _id) {
        return massPackConfig_.GetGameCenterAchievementId(_id, DEVICE_PLATFORM_ANDROID);
    }










    private void GameCenterInitializeAndroid() {
        _GameCenterInitializeAndroid();
    }

    private void _GameCenterInitializeAndroid() {
        if (!isGameCenterAvailable()) {
            EventMassPackGameCenterInitializeError(-1);
            return;
        }

        if (Social.localUser.authenticated) {
            EventMassPackGameCenterInitializeSuccess(Social.localUser.id, Social.localUser.userName);
        } else {
            gameCenterCanAuthenticate_ = true;
            Social.localUser.Authenticate((bool success) => {
                if (gameCenterCanAuthenticate_) {
                    gameCenterCanAuthenticate_ = false;
                    if (success) {
						EventMassPackGameCenterInitializeSuccess(Social.localUser.id, Social.localUser.userName);
					} else {
                        EventMassPackGameCenterInitializeError(10);
                    }
                }
            });
        }
    }

    private void GameCenterShowLeaderboardAndroid(string _id) {
        if (!isGameCenterAvailable()) {
            EventMassPackGameCenterShowLeaderboardError(-1);
            return;
        }
        _id = GetGameCenterLeaderdoardIdAndroid(_id);

        if (Social.localUser.authenticated) {
            _GameCenterShowLeaderboardAndroid(_id);
        } else {
            gameCenterCanAuthenticate_ = true;
            Social.localUser.Authenticate((bool success) => {
                if (gameCenterCanAuthenticate_) {
                    gameCenterCanAuthenticate_ = false;
                    if (success) {
                        _GameCenterShowLeaderboardAndroid(_id);
                    } else {
                        EventMassPackGameCenterShowLeaderboardError(10);
                    }
                }
            });
        }
    }
    private void _GameCenterShowLeaderboardAndroid(string _id) {
        EventMassPackGameCenterShowLeaderboardSuccess(_id);
        Social.ShowLeaderboardUI();
    }

    private void GameCenterShowAchievementsAndroid() {
        if (!isGameCenterAvailable()) {
            EventMassPackGameCenterShowAchievementsError(-1);
            return;
        }

        if (Social.localUser.authenticated) {
            _GameCenterShowAchievementsAndroid();
        } else {
            gameCenterCanAuthenticate_ = true;
            Social.localUser.Authenticate((bool success) => {
                if (gameCenterCanAuthenticate_) {
                    gameCenterCanAuthenticate_ = false;
                    if (success) {
                        _GameCenterShowAchievementsAndroid();
                    } else {
                        EventMassPackGameCenterShowAchievementsError(10);
                    }
                }
            });
        }
    }
    private void _GameCenterShowAchievementsAndroid() {
        EventMassPackGameCenterShowAchievementsSuccess();
        Social.ShowAchievementsUI();
    }

    private void GameCenterReportLeaderboardScoreAndroid(string _id, long _score) {
        if (!isGameCenterAvailable()) {
            EventMassPackGameCenterReportLeaderboardScoreError(-1);
            return;
        }

        _id = GetGameCenterLeaderdoardIdAndroid(_id);
        if (_id == null) {
            EventMassPackGameCenterReportLeaderboardScoreError(15);
            return;
        }

        if (Social.localUser.authenticated) {
            _GameCenterReportLeaderboardScoreAndroid(_id, _score);
        } else {
            EventMassPackGameCenterReportLeaderboardScoreError(10);
        }
    }
    private void _GameCenterReportLeaderboardScoreAndroid(string _id, long _score) {
        Social.ReportScore(_score, _id, (bool success) => {
            if (success) {
                EventMassPackGameCenterReportLeaderboardScoreSuccess(_id, _score);
            } else {
                EventMassPackGameCenterReportLeaderboardScoreError(20);
            }
        });
    }
    private void GameCenterReportAchievementProgressAndroid(string _id, double _progress) {
        if (!isGameCenterAvailable()) {
            EventMassPackGameCenterReportAchievementProgressError(_id, -1);
            return;
        }

        string achievementId = GetGameCenterAchievementIdAndroid(_id);
        if (achievementId == null) {
            EventMassPackGameCenterReportAchievementProgressError(_id, 15);
            return;
        }
        _id = achievementId;

        if (Social.localUser.authenticated) {
            _GameCenterReportAchievementProgressAndroid(_id, _progress);
        } else {
            EventMassPackGameCenterReportAchievementProgressError(_id, 10);
        }
    }
    private void _GameCenterReportAchievementProgressAndroid(string _id, double _progress) {
        Social.ReportProgress(_id, _progress, (bool success) => {
            if (success) {
                EventMassPackGameCenterReportAchievementProgressSuccess(_id, _progress);
            } else {
                EventMassPackGameCenterReportAchievementProgressError(_id, 20);
            }
        });
    }
    #endregion





    #region AMAZON GAME CIRCLE


    private string GetGameCenterLeaderdoardIdAmazon(string _id) {
        return massPackConfig_.GetGameCenterLeaderdoardId(_id, DEVICE_PLATFORM_AMAZON);
    }
    private string GetGameCenterAchievementIdAmazon(string _id) {
        return massPackConfig_.GetGameCenterAchievementId(_id, DEVICE_PLATFORM_AMAZON);
    }





    private void CreateAmazonGameCircleSingleton() {
        GameCircleManager[] objects = FindObjectsOfType(typeof(GameCircleManager)) as GameCircleManager[];
        if (objects.Length == 0) {
            GameObject singleton = new GameObject(typeof(GameCircleManager).Name, typeof(GameCircleManager));
            singleton.transform.SetParent(MassPack.Instance.transform);
        }
    }

    private void GameCenterInitializeAmazon() {
        _GameCenterInitializeAmazon();
    }

    private void _GameCenterInitializeAmazon() {
        if (!isGameCenterAvailable()) {
            EventMassPackGameCenterInitializeError(-1);
            return;
        }

        if (Social.localUser.authenticated) {
            EventMassPackGameCenterInitializeSuccess(Social.localUser.id, Social.localUser.userName);
        } else {
            gameCenterCanAuthenticate_ = true;
            Social.localUser.Authenticate((bool success) => {
                if (gameCenterCanAuthenticate_) {
                    gameCenterCanAuthenticate_ = false;
                    if (success) {
						EventMassPackGameCenterInitializeSuccess(Social.localUser.id, Social.localUser.userName);
					} else {
                        EventMassPackGameCenterInitializeError(10);
                    }
                }
            });
        }
    }

    private void GameCenterShowLeaderboardAmazon(string _id) {
        if (!isGameCenterAvailable()) {
            EventMassPackGameCenterShowLeaderboardError(-1);
            return;
        }
        _id = GetGameCenterLeaderdoardIdAmazon(_id);

        if (Social.localUser.authenticated) {
            _GameCenterShowLeaderboardAmazon(_id);
        } else {
            gameCenterCanAuthenticate_ = true;
            Social.localUser.Authenticate((bool success) => {
                if (gameCenterCanAuthenticate_) {
                    gameCenterCanAuthenticate_ = false;
                    if (success) {
                        _GameCenterShowLeaderboardAmazon(_id);
                    } else {
                        EventMassPackGameCenterShowLeaderboardError(10);
                    }
                }
            });
        }
    }
	private void _GameCenterShowLeaderboardAmazon(string _id) {
        EventMassPackGameCenterShowLeaderboardSuccess(_id);
        Social.ShowLeaderboardUI();
    }

    private void GameCenterShowAchievementsAmazon() {
        if (!isGameCenterAvailable()) {
            EventMassPackGameCenterShowAchievementsError(-1);
            return;
        }

        if (Social.localUser.authenticated) {
            _GameCenterShowAchievementsAmazon();
        } else {
            gameCenterCanAuthenticate_ = true;
            Social.localUser.Authenticate((bool success) => {
                if (gameCenterCanAuthenticate_) {
                    gameCenterCanAuthenticate_ = false;
                    if (success) {
                        _GameCenterShowAchievementsAmazon();
                    } else {
                        EventMassPackGameCenterShowAchievementsError(10);
                    }
                }
            });
        }
    }
    private void _GameCenterShowAchievementsAmazon() {
        EventMassPackGameCenterShowAchievementsSuccess();
        Social.ShowAchievementsUI();
    }

    private void GameCenterReportLeaderboardScoreAmazon(string _id, long _score) {
        if (!isGameCenterAvailable()) {
            EventMassPackGameCenterReportLeaderboardScoreError(-1);
            return;
        }

        _id = GetGameCenterLeaderdoardIdAmazon(_id);
        if (_id == null) {
            EventMassPackGameCenterReportLeaderboardScoreError(15);
            return;
        }

        if (Social.localUser.authenticated) {
            _GameCenterReportLeaderboardScoreAmazon(_id, _score);
        } else {
            EventMassPackGameCenterReportLeaderboardScoreError(10);
        }
    }
    private void _GameCenterReportLeaderboardScoreAmazon(string _id, long _score) {
        Social.ReportScore(_score, _id, (bool success) => {
            if (success) {
                EventMassPackGameCenterReportLeaderboardScoreSuccess(_id, _score);
            } else {
                EventMassPackGameCenterReportLeaderboardScoreError(20);
            }
        });
    }
    private void GameCenterReportAchievementProgressAmazon(string _id, double _progress) {
        if (!isGameCenterAvailable()) {
            EventMassPackGameCenterReportAchievementProgressError(_id, -1);
            return;
        }

        string achievementId = GetGameCenterAchievementIdAmazon(_id);
        if (achievementId == null) {
            EventMassPackGameCenterReportAchievementProgressError(_id, 15);
            return;
        }
        _id = achievementId;

        if (Social.localUser.authenticated) {
            _GameCenterReportAchievementProgressAmazon(_id, _progress);
        } else {
            EventMassPackGameCenterReportAchievementProgressError(_id, 10);
        }
    }
    private void _GameCenterReportAchievementProgressAmazon(string _id, double _progress) {
        Social.ReportProgress(_id, _progress, (bool success) => {
            if (success) {
                EventMassPackGameCenterReportAchievementProgressSuccess(_id, _progress);
            } else {
                EventMassPackGameCenterReportAchievementProgressError(_id, 20);
            }
        });
    }
    #endregion





    #endregion





    //--------------------------------//
    // IAP
    // ANDROID GOOGLE IAP
    // AMAZON IAP
    // IOS IAP
    //--------------------------------//
    #region IAP

    private void InitializeIAP() {
        IAPProducts_ = new List<MassPackIAPProduct>();
        if (massPackConfig_ != null) {
            QuaneRen.Log("IAPId_: " + massPackConfig_.IAPId_.Count);
            InitializePlatformIAP();
        }
    }

    private void InitializePlatformIAP() {
        switch (deviceData_.platform_) {
        case DEVICE_PLATFORM_IOS:
            break;
        case DEVICE_PLATFORM_ANDROID:
            #if USE_ANDRIOD_GOOGLE_PLAY_PURCHASING
            if (AndroidPushNotification.NotificationServices.isGooglePlayAvailable_) {
                GoogleIAB.setAutoVerifySignatures(false);
                IAP.init("No Verification so no ID necessary", (bool _isAvailableIAP) => {
                    isIapAvailableAndroid_ = _isAvailableIAP;
                    QuaneRen.Log("isIapAvailableAndroid_: " + isIapAvailableAndroid_);
                });
            } else {
            }
            #endif
            break;
        case DEVICE_PLATFORM_AMAZON:
            #if USE_AMAZON_IAP
            if (AmazonPushNotification.NotificationServices.isAmazonInAppPurchaseAvailable_) {
                IAP.SetAmazonIAP();
                isIapAvailableAmazon_ = true;
                CreateAmazonInAppPurchaseSingleton();
                IAP.init(null, null);
            }
            #endif
            break;
        }

        for (int i = 0; i < massPackConfig_.IAPId_.Count; i++) {
            MassPackIAPProduct iapProduct = new MassPackIAPProduct();
            iapProduct.id_ = massPackConfig_.IAPId_[i].id_;
            switch (deviceData_.platform_) {
            case DEVICE_PLATFORM_IOS:
                iapProduct.platformId_ = massPackConfig_.IAPId_[i].iosId_;
                break;
            case DEVICE_PLATFORM_ANDROID:
                iapProduct.platformId_ = massPackConfig_.IAPId_[i].androidId_;
                break;
            case DEVICE_PLATFORM_AMAZON:
                iapProduct.platformId_ = massPackConfig_.IAPId_[i].amazonId_;
                break;
            }
            iapProduct.type_ = massPackConfig_.IAPId_[i].type_;
            if (!string.IsNullOrEmpty(iapProduct.platformId_)) {
                IAPProducts_.Add(iapProduct);
            }
        }
        IAPRequestProducts();
    }

    public class MassPackIAPProduct {
        public string id_;
        public MassPackConfig.IAPType type_;
        public string platformId_;
        public string title_;
        public string price_;
        public string description_;
        public string currencyCode_;
    }

    public class MassPackIAP {
        public string id_;
        public string platformId_;
        public string receipt_;
        public string signature_;
    }

    private bool isIapAvailableAndroid_ = false;

    private bool isAndroidRestoreRunning_ = false;

    private bool isIapAvailableAmazon_ = false;

    private bool isAmazonRestoreRunning_ = false;

    private List<MassPackIAPProduct> IAPProducts_ = null;

    private MassPackIAP activeIAP_ = new MassPackIAP();

    private List<MassPackIAP> activeIAPRestore_ = new List<MassPackIAP>();

    private const float STOP_IAP_RESTORE_PRODUCTS_ANDROID_TIME = 1.0f;

    private const float STOP_IAP_RESTORE_PRODUCTS_AMAZON_TIME = 1.0f;





    private bool isIAPAvailable() {
        return massPackConfig_.isIAPEnabled();
    }

    private List<MassPackIAPProduct> _GetIAPAllProducts() {
        return IAPProducts_;
    }
    /// <summary>
    /// IAP function
    /// List of IAP products
    /// </summary>
    public static List<MassPackIAPProduct> GetIAPAllProducts() {
        MassPack massPack = MassPack.Instance;
        return massPack._GetIAPAllProducts();
    }

    private MassPackIAPProduct _GetIAPProduct(string _id) {
        for (int i = 0; i < IAPProducts_.Count; i++) {
            if (IAPProducts_[i].id_.Equals(_id)) {
                return IAPProducts_[i];
            }
        }
        return null;
    }

    private MassPackIAPProduct _GetIAPProductFromPlatformId(string _platformId) {
        for (int i = 0; i < IAPProducts_.Count; i++) {
            if (IAPProducts_[i].platformId_.Equals(_platformId)) {
                return IAPProducts_[i];
            }
        }
        return null;
    }

    public static MassPackIAPProduct GetIAPProduct(string _id) {
        MassPack massPack = MassPack.Instance;
        return massPack._GetIAPProduct(_id);
    }

    private bool _IAPProductsLoaded() {
        for (int i = 0; i < IAPProducts_.Count; i++) {
            if (string.IsNullOrEmpty(IAPProducts_[i].price_)) {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// IAP function
    /// return if all products already loaded
    /// check price for all products to confirm
    /// </summary>
    public static bool IAPProductsLoaded() {
        MassPack massPack = MassPack.Instance;
        return massPack._IAPProductsLoaded();
    }

    private void SetIAPProductData(string _platformId, string _title, string _price, string _description, string _currencyCode) {
        for (int i = 0; i < IAPProducts_.Count; i++) {
            if (IAPProducts_[i].platformId_.Equals(_platformId)) {
                IAPProducts_[i].title_ = _title;
                IAPProducts_[i].price_ = _price;
                IAPProducts_[i].description_ = _description;
                IAPProducts_[i].currencyCode_ = _currencyCode;
                break;
            }
        }
    }

    private void DebugPrintIAPProducts() {
        for (int i = 0; i < IAPProducts_.Count; i++) {
            QuaneRen.Log("Product id: " + IAPProducts_[i].id_ +
                " platformId: " + IAPProducts_[i].platformId_ +
                " title: " + IAPProducts_[i].title_ +
                " price: " + IAPProducts_[i].price_ +
                " description: " + IAPProducts_[i].description_ +
                " currencyCode: " + IAPProducts_[i].currencyCode_);
        }
    }

    public MassPackIAP GetActiveIAP() {
        return activeIAP_;
    }
    private void ResetActiveIAP() {
        activeIAP_ = new MassPackIAP();
    }
    public void StartActiveIAP(string _id) {
        ResetActiveIAP();
        activeIAP_.id_ = _id;
    }
    public void SetActiveIAPReceipt(string _receipt, string _signature) {
        activeIAP_.receipt_ = _receipt;
        activeIAP_.signature_ = _signature;
    }

    public List<MassPackIAP> GetActiveIAPRestore() {
        return activeIAPRestore_;
    }
    private void ResetActiveIAPRestore() {
        activeIAPRestore_ = new List<MassPackIAP>();
    }
    private bool _SetActiveIAPRestore(int _number) {
        if (_number >= activeIAPRestore_.Count) {
            return false;
        }
        activeIAP_ = activeIAPRestore_[_number];
        return true;
    }
    public static bool SetActiveIAPRestore(int _number) {
        MassPack massPack = MassPack.Instance;
        return massPack._SetActiveIAPRestore(_number);
    }
    public void AddActiveIAPRestore(string _platformId, string _receipt, string _signature) {
        if (string.IsNullOrEmpty(_platformId)) {
            return;
        }

        MassPackIAPProduct iapProduct = _GetIAPProductFromPlatformId(_platformId);
        if (iapProduct == null) {            
            return;
        }

        MassPackIAP iap = new MassPackIAP();
        iap.id_ = iapProduct.id_;
        iap.platformId_ = _platformId;
        iap.receipt_ = _receipt;
        iap.signature_ = _signature;

        activeIAPRestore_.Add(iap);
    }
    public void SetActiveIAPRestoreResponse(string _platformId, bool _responseSuccess, string _response) {
    }

    #region IAP EVENTS

    private event Action eventsMassPackIAPRequestProductsSuccess_;
    private event Action<int> eventsMassPackIAPRequestProductsError_;
    private event Action<string> eventsMassPackIAPBuyProductSuccess_;
    private event Action<string, int> eventsMassPackIAPBuyProductError_;
    private event Action eventsMassPackIAPRestoreProductSuccess_;
    private event Action<int> eventsMassPackIAPRestoreProductError_;
    #endregion


    /// <summary>
    /// IAP function
    /// Checks for IAP purchase available
    /// Depends on available IAP platform OS and availability of the store
    /// </summary>
    public static bool IAPAvailable() {
        MassPack massPack = MassPack.Instance;
        switch (massPack.deviceData_.platform_) {
        case DEVICE_PLATFORM_ANDROID:
            return massPack.IAPAvailableAndroid();
        case DEVICE_PLATFORM_AMAZON:
            return massPack.IAPAvailableAmazon();
        default:
            return false;
        }
    }

    /// <summary>
    /// IAP function
    /// Checks for IAP restore available for platform.
    /// True on android and amazon.
    /// </summary>
    public static bool IAPRestoreAvailable() {
        MassPack massPack = MassPack.Instance;
        switch (massPack.deviceData_.platform_) {
        case DEVICE_PLATFORM_ANDROID:
            return true;
        case DEVICE_PLATFORM_AMAZON:
            return true;
        default:
            return false;
        }
    }

    #region IAP REQUEST PRODUCTS
    private void EventMassPackIAPRequestProductsSuccess() {
        if (eventsMassPackIAPRequestProductsSuccess_ != null) {
            eventsMassPackIAPRequestProductsSuccess_();
        }
    }
    private void EventMassPackIAPRequestProductsError(int _errorCode) {
        if (eventsMassPackIAPRequestProductsError_ != null) {
            eventsMassPackIAPRequestProductsError_(_errorCode);
        }
    }
    /// <summary>
    /// IAP events
    /// eventsMassPackIAPRequestProductsSuccess callback ()
    /// eventsMassPackIAPRequestProductsError callback (int _errorCode)
    /// </summary>
    public static void IAPRequestProducts(Action _successAction = null, Action<int> _errorAction = null) {
        IAPRequestProducts(false, _successAction, _errorAction);
    }
    /// <summary>
    /// IAP events
    /// eventsMassPackIAPRequestProductsSuccess callback ()
    /// eventsMassPackIAPRequestProductsError callback (int _errorCode)
    /// </summary>
    public static void IAPRequestProducts(bool _force, Action _successAction = null, Action<int> _errorAction = null) {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackIAPRequestProductsSuccess_ = _successAction;
        massPack.eventsMassPackIAPRequestProductsError_ = _errorAction;

        if (!massPack.isIAPAvailable())
        {
            massPack.EventMassPackIAPRequestProductsError(PATCHER_ERROR_NOT_ENABLED);
        }
        else if (!_force && massPack._IAPProductsLoaded()) {
            massPack.EventMassPackIAPRequestProductsSuccess();
        } else {
            switch (massPack.deviceData_.platform_) {
            case DEVICE_PLATFORM_ANDROID:
                massPack.IAPRequestProductsAndroid();
                break;
            case DEVICE_PLATFORM_AMAZON:
                massPack.IAPRequestProductsAmazon();
                break;
            default:
                massPack.EventMassPackIAPRequestProductsError(0);
                break;
            }
        }
    }
    #endregion

    #region IAP BUY PRODUCT
    private void EventMassPackIAPBuyProductSuccess(string _id) {
        if (eventsMassPackIAPBuyProductSuccess_ != null) {
            eventsMassPackIAPBuyProductSuccess_(_id);
        }
    }
    private void EventMassPackIAPBuyProductError(string _id, int _errorCode) {
        if (eventsMassPackIAPBuyProductError_ != null) {
            eventsMassPackIAPBuyProductError_(_id, _errorCode);
        }
    }
    /// <summary>
    /// IAP events
    /// eventsMassPackIAPBuyProductSuccess callback (string _id)
    /// eventsMassPackIAPBuyProductError callback (string _id, int _errorCode)
    /// </summary>
    public static void IAPBuyProductCancel() {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackIAPBuyProductSuccess_ = null;
        massPack.eventsMassPackIAPBuyProductError_ = null;
    }
    /// <summary>
    /// IAP events
    /// eventsMassPackIAPBuyProductSuccess callback (string _id)
    /// eventsMassPackIAPBuyProductError callback (string _id, int _errorCode)
    /// </summary>
    public static void IAPBuyProduct(string _id, Action<string> _successAction = null, Action<string, int> _errorAction = null) {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackIAPBuyProductSuccess_ = _successAction;
        massPack.eventsMassPackIAPBuyProductError_ = _errorAction;

        massPack.StartActiveIAP(_id);
        switch (massPack.deviceData_.platform_) {
        case DEVICE_PLATFORM_ANDROID:
            massPack.IAPBuyProductAndroid(_id);
            break;
        case DEVICE_PLATFORM_AMAZON:
            massPack.IAPBuyProductAmazon(_id);
            break;
        default:
            massPack.EventMassPackIAPBuyProductError(_id, 0);
            break;
        }
    }
    #endregion

    #region IAP RESTORE PRODUCT
    private void EventMassPackIAPRestoreProductSuccess() {
        if (eventsMassPackIAPRestoreProductSuccess_ != null) {
            eventsMassPackIAPRestoreProductSuccess_();
        }
    }
    private void EventMassPackIAPRestoreProductError(int _errorCode) {
        if (eventsMassPackIAPRestoreProductError_ != null) {
            eventsMassPackIAPRestoreProductError_(_errorCode);
        }
    }
    /// <summary>
    /// IAP events
    /// eventsMassPackIAPRestoreProductSuccess callback ()
    /// eventsMassPackIAPRestoreProductError callback ()
    /// </summary>
    public static void IAPRestoreProductsCancel() {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackIAPRestoreProductSuccess_ = null;
        massPack.eventsMassPackIAPRestoreProductError_ = null;
    }
    /// <summary>
    /// IAP events
    /// eventsMassPackIAPRestoreProductSuccess callback ()
    /// eventsMassPackIAPRestoreProductError callback ()
    /// Only android and amazon
    /// </summary>
    public static void IAPRestoreProducts(Action _successAction = null, Action<int> _errorAction = null) {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackIAPRestoreProductSuccess_ = _successAction;
        massPack.eventsMassPackIAPRestoreProductError_ = _errorAction;
        switch (massPack.deviceData_.platform_) {
        case DEVICE_PLATFORM_ANDROID:
            massPack.IAPRestoreProductsAndroid();
            break;
        case DEVICE_PLATFORM_AMAZON:
            massPack.IAPRestoreProductsAmazon();
            break;
        default:
            massPack.EventMassPackIAPRestoreProductError(0);
            break;
        }
    }
    #endregion


    #region ANDROID GOOGLE IAP
    private bool IAPAvailableAndroid() {
        return isIapAvailableAndroid_;
    }

    private void IAPRequestProductsAndroid() {
        if (!isIAPAvailable() || !IAPAvailableAndroid()) {
            EventMassPackIAPRequestProductsError(-1);
            return;
        }

        List<string> products = new List<string>();
        for (int i = 0; i < IAPProducts_.Count; i++) {
            products.Add(IAPProducts_[i].platformId_);

        }
        if (products.Count <= 0) {
            EventMassPackIAPRequestProductsError(PATCHER_ERROR_MUST_DOWNLOAD_PATCHER_CONFIG);
            return;
        }

        IAP.requestProductData(null, products.ToArray(), (List<IAPProduct> _productList) => {
            if (_productList == null) {
                EventMassPackIAPRequestProductsError(PATCHER_ERROR_DOWNLOADING_ASSET_BUNDLE);
            } else {
                for (int i = 0; i < _productList.Count; i++) {
                    SetIAPProductData(_productList[i].productId, _productList[i].title, _productList[i].price, _productList[i].description, _productList[i].currencyCode);
                }
                DebugPrintIAPProducts();
                EventMassPackIAPRequestProductsSuccess();
            }
        });
    }

    private void IAPBuyProductAndroid(string _id) {
        if (!isIAPAvailable() || !IAPAvailableAndroid()) {
            EventMassPackIAPBuyProductError(_id, -1);
            return;
        }

        MassPackIAPProduct product = _GetIAPProduct(_id);
        if (product == null) {
            EventMassPackIAPBuyProductError(_id, 15);
            return;
        }

        if (product.type_ == MassPackConfig.IAPType.CONSUMABLE) {
            IAP.purchaseConsumableProduct(product.platformId_, (bool didSucceed, string receipt, string signature) => {
                if (didSucceed) {
                    QuaneRen.Log("purchase receipt: " + receipt + " signature: " + signature);
                    SetActiveIAPReceipt(receipt, signature);
                    EventMassPackIAPBuyProductSuccess(_id);
                } else {
                    EventMassPackIAPBuyProductError(_id, PATCHER_ERROR_DOWNLOADING_ASSET_BUNDLE);
                }
            });
        } else {
            IAP.purchaseNonconsumableProduct(product.platformId_, (bool didSucceed, string receipt, string signature) => {
                if (didSucceed) {
                    QuaneRen.Log("purchase receipt: " + receipt + " signature: " + signature);
                    SetActiveIAPReceipt(receipt, signature);
                    EventMassPackIAPBuyProductSuccess(_id);
                } else {
                    GooglePurchase purchase = IAP.GetGooglePurchaseFromPlatformId(product.platformId_);
                    if (purchase == null) {
                        EventMassPackIAPBuyProductError(_id, PATCHER_ERROR_DOWNLOADING_ASSET_BUNDLE);
                    } else {
                        SetActiveIAPReceipt(purchase.originalJson, purchase.signature);
                        EventMassPackIAPBuyProductSuccess(_id);
                    }
                }
            });
        }
    }

    private void StopIAPRestoreProductsAndroid() {
        isAndroidRestoreRunning_ = false;

        if (activeIAPRestore_.Count > 0) {
            EventMassPackIAPRestoreProductSuccess();
        } else {
            EventMassPackIAPRestoreProductError(PATCHER_ERROR_ASSET_BUNDLE_INVALID_URL);
        }
    }

    private void IAPRestoreProductsAndroid() {
        if (!isIAPAvailable() || !IAPRestoreAvailable() || !IAPAvailableAndroid()) {
            EventMassPackIAPRestoreProductError(-1);
            return;
        }

        CancelInvoke("StopIAPRestoreProductsAndroid");

        ResetActiveIAPRestore();
        isAndroidRestoreRunning_ = true;

        List<string> products = new List<string>();
        for (int i = 0; i < IAPProducts_.Count; i++) {
            products.Add(IAPProducts_[i].platformId_);
        }
        if (products.Count <= 0) {
            EventMassPackIAPRestoreProductError(PATCHER_ERROR_MUST_DOWNLOAD_PATCHER_CONFIG);
            return;
        }

        IAP.restoreCompletedTransactionsAndroid(products.ToArray(), (_productId, receipt, signature) => {
            if (isAndroidRestoreRunning_) {
                if (!string.IsNullOrEmpty(_productId)) {
                    QuaneRen.Log("restore _productId: " + _productId);
                    QuaneRen.Log("restore receipt: " + receipt);
                    AddActiveIAPRestore(_productId, receipt, signature);
                    CancelInvoke("StopIAPRestoreProductsAndroid");
                    Invoke("StopIAPRestoreProductsAndroid", STOP_IAP_RESTORE_PRODUCTS_ANDROID_TIME);
                }
                else {
                    QuaneRen.Log("restore error: " + receipt);
                    CancelInvoke("StopIAPRestoreProductsAndroid");
                    Invoke("StopIAPRestoreProductsAndroid", STOP_IAP_RESTORE_PRODUCTS_ANDROID_TIME);
                }
            }
        });
    }
    #endregion


    #region AMAZON IAP
    private bool IAPAvailableAmazon() {
        return isIapAvailableAmazon_;
    }

    private void CreateAmazonInAppPurchaseSingleton() {
        AmazonIAPManager[] objects = FindObjectsOfType(typeof(AmazonIAPManager)) as AmazonIAPManager[];
        if (objects.Length == 0) {
            GameObject singleton = new GameObject(typeof(AmazonIAPManager).Name, typeof(AmazonIAPManager));
            singleton.transform.SetParent(MassPack.Instance.transform);
        }
    }

    private void IAPRequestProductsAmazon() {
        if (!isIAPAvailable() || !IAPAvailableAmazon()) {
            EventMassPackIAPRequestProductsError(-1);
            return;
        }

        List<string> products = new List<string>();
        for (int i = 0; i < IAPProducts_.Count; i++) {
            products.Add(IAPProducts_[i].platformId_);

        }
        if (products.Count <= 0) {
            EventMassPackIAPRequestProductsError(PATCHER_ERROR_MUST_DOWNLOAD_PATCHER_CONFIG);
            return;
        }

        IAP.requestProductData(null, products.ToArray(), (List<IAPProduct> _productList) => {
            if (_productList == null) {
                EventMassPackIAPRequestProductsError(PATCHER_ERROR_DOWNLOADING_ASSET_BUNDLE);
            } else {
                for (int i = 0; i < _productList.Count; i++) {
                    SetIAPProductData(_productList[i].productId, _productList[i].title, _productList[i].price, _productList[i].description, _productList[i].currencyCode);
                }
                DebugPrintIAPProducts();
                EventMassPackIAPRequestProductsSuccess();
            }
        });
    }

    private void IAPBuyProductAmazon(string _id) {
        if (!isIAPAvailable() || !IAPAvailableAmazon()) {
            EventMassPackIAPBuyProductError(_id, -1);
            return;
        }

        MassPackIAPProduct product = _GetIAPProduct(_id);
        if (product == null) {
            EventMassPackIAPBuyProductError(_id, 15);
            return;
        }

        if (product.type_ == MassPackConfig.IAPType.CONSUMABLE) {
            IAP.purchaseConsumableProduct(product.platformId_, (bool didSucceed, string receipt, string signature) => {
                if (didSucceed) {
                    QuaneRen.Log("purchase receipt: " + receipt + " signature: " + signature);
                    SetActiveIAPReceipt(receipt, signature);
                    EventMassPackIAPBuyProductSuccess(_id);
                } else {
                    EventMassPackIAPBuyProductError(_id, PATCHER_ERROR_DOWNLOADING_ASSET_BUNDLE);
                }
            });
        } else {
            IAP.purchaseNonconsumableProduct(product.platformId_, (bool didSucceed, string receipt, string signature) => {
                if (didSucceed) {
                    QuaneRen.Log("purchase receipt: " + receipt + " signature: " + signature);
                    SetActiveIAPReceipt(receipt, signature);
                    EventMassPackIAPBuyProductSuccess(_id);
                } else {
                    AmazonReceipt receiptAmazon = IAP.GetAmazonPurchaseFromPlatformId(product.platformId_);
                    if (receiptAmazon == null) {
                        EventMassPackIAPBuyProductError(_id, PATCHER_ERROR_DOWNLOADING_ASSET_BUNDLE);
                    } else {
                        SetActiveIAPReceipt(IAP.amazonUserId_, receiptAmazon.token);
                        EventMassPackIAPBuyProductSuccess(_id);
                    }
                }
            });
        }
    }

    private void StopIAPRestoreProductsAmazon() {
        isAmazonRestoreRunning_ = false;

        if (activeIAPRestore_.Count > 0) {
            EventMassPackIAPRestoreProductSuccess();
        } else {
            EventMassPackIAPRestoreProductError(PATCHER_ERROR_ASSET_BUNDLE_INVALID_URL);
        }
    }

    private void IAPRestoreProductsAmazon() {
        if (!isIAPAvailable() || !IAPRestoreAvailable() || !IAPAvailableAmazon()) {
            EventMassPackIAPRestoreProductError(-1);
            return;
        }

        CancelInvoke("StopIAPRestoreProductsAmazon");

        ResetActiveIAPRestore();
        isAmazonRestoreRunning_ = true;

        List<string> products = new List<string>();
        for (int i = 0; i < IAPProducts_.Count; i++) {
            products.Add(IAPProducts_[i].platformId_);
        }
        if (products.Count <= 0) {
            EventMassPackIAPRestoreProductError(PATCHER_ERROR_MUST_DOWNLOAD_PATCHER_CONFIG);
            return;
        }

        IAP.restoreCompletedTransactionsAmazon(products.ToArray(), (_productId, receipt, signature) => {
            if (isAmazonRestoreRunning_) {
                if (!string.IsNullOrEmpty(_productId)) {
                    QuaneRen.Log("restore _productId: " + _productId);
                    QuaneRen.Log("restore receipt: " + receipt);
                    AddActiveIAPRestore(_productId, receipt, signature);
                    CancelInvoke("StopIAPRestoreProductsAmazon");
                    Invoke("StopIAPRestoreProductsAmazon", STOP_IAP_RESTORE_PRODUCTS_AMAZON_TIME);
                }
                else {
                    QuaneRen.Log("restore error: " + receipt);
                    CancelInvoke("StopIAPRestoreProductsAmazon");
                    Invoke("StopIAPRestoreProductsAmazon", STOP_IAP_RESTORE_PRODUCTS_AMAZON_TIME);
                }
            }
        });
    }
    #endregion




    #endregion





    //--------------------------------//
    // MOPUB
    // ANDROID MOPUB ADS
    // AMAZON MOPUB ADS
    // IOS MOPUB ADS
    //--------------------------------//
    #region MOPUB

    //  Mopub not stop audio. In android pause game
    private static float mopubLastTimeScale_ = 1.0f;
    private static bool mopubIsPaused_ = false;
    private static void _MopubUnityPause(bool pause) {
        if (pause && !mopubIsPaused_) {
            mopubLastTimeScale_ = Time.timeScale;
            Time.timeScale = 0;

            mopubMuteVolume_ = AudioListener.volume;
            AudioListener.volume = 0;

            mopubIsPaused_ = true;
            _mopubDisableUi(true);
        } else if (!pause && mopubIsPaused_) {
            if (mopubLastTimeScale_ == 0) {
                mopubLastTimeScale_ = 1;
            }
            Time.timeScale = mopubLastTimeScale_;

            AudioListener.volume = mopubMuteVolume_;

            mopubIsPaused_ = false;
            _mopubDisableUi(false);
        }
    }
    private static float mopubMuteVolume_ = 1.0f;
    private static EventSystem mopubEventSystem_ = null;
    private static void _mopubDisableUi(bool pause) {
        if (pause && EventSystem.current) {
            mopubEventSystem_ = EventSystem.current;
            mopubEventSystem_.enabled = false;
        } else if (!pause && mopubEventSystem_) {
            mopubEventSystem_.enabled = true;

            EventSystem.current = mopubEventSystem_;
        }
    }

    public enum MopubInterstitialAdState {
        NOT_LOADED,
        LOADING,
        LOADED,
        SHOWING,
    }

    public enum MopubRewardedAdState {
        NOT_LOADED,
        LOADING,
        LOADED,
        SHOWING,
    }

    public enum MopubBannerAdState {
        NOT_LOADED,
        LOADING,
        LOADING_AND_HIDE,
        LOADED,
        SHOWING,
    }

    [Serializable]
    public class MopubInterstitialAd {
        public string id_;
        public string platformId_;
        public MassPack.MopubInterstitialAdState state_;

        public MopubInterstitialAd() {
            id_ = string.Empty;
            platformId_ = string.Empty;
            state_ = MopubInterstitialAdState.NOT_LOADED;
        }
    }

    [Serializable]
    public class MopubRewardedAd {
        public string id_;
        public string platformId_;
        public MopubRewardedAdState state_;
        public List<MoPubMediationSetting> mediationSettings_;
        public bool isReward_;
        public int rewardAmount_;

        public MopubRewardedAd() {
            id_ = string.Empty;
            platformId_ = string.Empty;
            state_ = MopubRewardedAdState.NOT_LOADED;
            mediationSettings_ = null;
            ResetReward();
        }

        public void ResetReward() {
            isReward_ = false;
            rewardAmount_ = 0;
        }
    }

    [Serializable]
    public class MopubBannerAd {
        public string id_;
        public string platformId_;
        public float height_;
        public MassPack.MopubBannerAdState state_;
        public MoPubBannerType size_;
        public MoPubAdPosition position_;

        public MopubBannerAd() {
            id_ = string.Empty;
            platformId_ = string.Empty;
            height_ = 0.0f;
            state_ = MopubBannerAdState.NOT_LOADED;
        }
    }

    public long MopubInterstitialAdLastShowTime_;
    private List<MopubInterstitialAd> MopubInterstitialAds_;
    private List<MopubRewardedAd> MopubRewardedAds_;
    private List<MopubBannerAd> MopubBannerAds_;






    private void InitializeMopub() {
        if (massPackConfig_ != null) {
            QuaneRen.Log("MopubId_: " + massPackConfig_.MopubId_.Count);
            InitializePlatformMopub();
        }
    }

    private void InitializePlatformMopub() {
        MopubInterstitialAds_ = new List<MopubInterstitialAd>();
        MopubRewardedAds_ = new List<MopubRewardedAd>();
        MopubBannerAds_ = new List<MopubBannerAd>();

        GameObject gameObject = MoPubManager.Instance.gameObject;
        if (gameObject == null) {
            QuaneRen.Log("MoPubManager gameObject not created");
        }

        for (int i = 0; i < massPackConfig_.MopubId_.Count; i++) {
            MopubInterstitialAd mopubInterstitialAd = new MopubInterstitialAd();
            mopubInterstitialAd.id_ = massPackConfig_.MopubId_[i].id_;
            mopubInterstitialAd.platformId_ = massPackConfig_.GetMopubId(mopubInterstitialAd.id_, deviceData_.platform_, deviceData_.type_);
            if (!string.IsNullOrEmpty(mopubInterstitialAd.platformId_)) {
                MopubInterstitialAds_.Add(mopubInterstitialAd);
            }
        }
        MopubInitializeInterstitialAds();

        for (int i = 0; i < massPackConfig_.MopubRewardedId_.Count; i++) {
            MopubRewardedAd mopubRewardedAd = new MopubRewardedAd();
            mopubRewardedAd.id_ = massPackConfig_.MopubRewardedId_[i].id_;
            mopubRewardedAd.platformId_ = massPackConfig_.GetMopubRewardedId(mopubRewardedAd.id_, deviceData_.platform_, deviceData_.type_);
            if (!string.IsNullOrEmpty(mopubRewardedAd.platformId_)) {
                MopubRewardedAds_.Add(mopubRewardedAd);
            }
        }
        MopubStartRewardedAds();
        MopubInitializeRewardedAds();

        for (int i = 0; i < massPackConfig_.MopubBannerId_.Count; i++) {
            MopubBannerAd mopubBannerAd = new MopubBannerAd();
            mopubBannerAd.id_ = massPackConfig_.MopubBannerId_[i].id_;
            mopubBannerAd.platformId_ = massPackConfig_.GetMopubBannerId(mopubBannerAd.id_, deviceData_.platform_, deviceData_.type_);
            mopubBannerAd.size_ = MassPackConfig.GetMopubBannerSize(massPackConfig_.GetMopubBannerSize(mopubBannerAd.id_, deviceData_.platform_, deviceData_.type_));
            mopubBannerAd.position_ = MassPackConfig.GetMopubBannerPosition(massPackConfig_.GetMopubBannerPosition(mopubBannerAd.id_, deviceData_.platform_, deviceData_.type_));
            if (!string.IsNullOrEmpty(mopubBannerAd.platformId_)) {
                MopubBannerAds_.Add(mopubBannerAd);
            }
        }
    }

    public MassPack.MopubInterstitialAd GetMopupInterstitialAdFromId(string _id) {
        if (!isMopubAvailable()) {
            return null;
        }
        for (int i = 0; i < MopubInterstitialAds_.Count; i++) {
            if (MopubInterstitialAds_[i].id_.Equals(_id)) {
                return MopubInterstitialAds_[i];
            }
        }
        return null;    
    }

    private MassPack.MopubInterstitialAd GetMopupInterstitialAdFromPlatformId(string _platformId) {
        if (!isMopubAvailable()) {
            return null;
        }
        for (int i = 0; i < MopubInterstitialAds_.Count; i++) {
            if (MopubInterstitialAds_[i].platformId_.Equals(_platformId)) {
                return MopubInterstitialAds_[i];
            }
        }
        return null;
    }

    private MassPack.MopubRewardedAd GetMopupRewardedAdFromId(string _id) {
        if (!isMopubRewardedAvailable()) {
            return null;
        }
        for (int i = 0; i < MopubRewardedAds_.Count; i++) {
            if (MopubRewardedAds_[i].id_.Equals(_id)) {
                return MopubRewardedAds_[i];
            }
        }
        return null;
    }

    private MassPack.MopubRewardedAd GetMopupRewardedAdFromPlatformId(string _platformId) {
        if (!isMopubRewardedAvailable()) {
            return null;
        }
        for (int i = 0; i < MopubRewardedAds_.Count; i++) {
            if (MopubRewardedAds_[i].platformId_.Equals(_platformId)) {
                return MopubRewardedAds_[i];
            }
        }
        return null;
    }

    public MassPack.MopubBannerAd GetMopupBannerAdFromId(string _id) {
        if (!isMopubBannerAvailable()) {
            return null;
        }
        for (int i = 0; i < MopubBannerAds_.Count; i++) {
            if (MopubBannerAds_[i].id_.Equals(_id)) {
                return MopubBannerAds_[i];
            }
        }
        return null;
    }

    private MassPack.MopubBannerAd GetMopupBannerAdFromPlatformId(string _platformId) {
        if (!isMopubBannerAvailable()) {
            return null;
        }
        for (int i = 0; i < MopubBannerAds_.Count; i++) {
            if (MopubBannerAds_[i].platformId_.Equals(_platformId)) {
                return MopubBannerAds_[i];
            }
        }
        return null;
    }

    private bool isMopubAvailable() {
        return (massPackConfig_.isMopubEnabled() && MopubInterstitialAds_.Count > 0);
    }

    private bool isMopubRewardedAvailable() {
        return (massPackConfig_.isMopubEnabled() && MopubRewardedAds_.Count > 0);
    }

    private bool isMopubBannerAvailable() {
        return (massPackConfig_.isMopubEnabled() && MopubBannerAds_.Count > 0);
    }

    private bool _isMopubInterstitialAdShowing() {
        if (MopubInterstitialAds_ != null) {
            for (int i = 0; i < MopubInterstitialAds_.Count; i++) {
                if (MopubInterstitialAds_[i].state_ == MopubInterstitialAdState.SHOWING) {
                    return true;
                }
            }
        }
        return false;
    }

    private bool _isMopubRewardedAdShowing() {
        if (MopubRewardedAds_ != null) {
            for (int i = 0; i < MopubRewardedAds_.Count; i++) {
                if (MopubRewardedAds_[i].state_ == MopubRewardedAdState.SHOWING) {
                    return true;
                }
            }
        }
        return false;
    }

    private void OnEnableMopub() {
        // Mopub ads
        MoPubManager.adViewDidFailToLoadAdEvent += MoPubManagerAdViewDidFailToLoadAdEvent;
        MoPubManager.adViewDidLoadAdEvent += MoPubManagerAdViewDidLoadAdEvent;
        MoPubManager.interstitialDidLoadAdEvent += MoPubManagerInterstitialDidLoadAdEvent;
        MoPubManager.interstitialDidFailToLoadAdEvent += MoPubManagerInterstitialDidFailToLoadAdEvent;
        MoPubManager.interstitialDidDismissEvent += MoPubManagerInterstitialDidDismissEvent;
        MoPubManager.interstitialDidExpireEvent += MoPubManagerInterstitialDidExpireEvent;

        // Mopub rewards
        MoPubManager.onRewardedVideoLoadedEvent += MoPubManager_onRewardedVideoLoadedEvent;
        MoPubManager.onRewardedVideoFailedEvent += MoPubManager_onRewardedVideoFailedEvent;
        MoPubManager.onRewardedVideoExpiredEvent += MoPubManager_onRewardedVideoExpiredEvent;
        MoPubManager.onRewardedVideoShownEvent += MoPubManager_onRewardedVideoShownEvent;
        MoPubManager.onRewardedVideoFailedToPlayEvent += MoPubManager_onRewardedVideoFailedToPlayEvent;
        MoPubManager.onRewardedVideoReceivedRewardEvent += MoPubManager_onRewardedVideoReceivedRewardEvent;
        MoPubManager.onRewardedVideoClosedEvent += MoPubManager_onRewardedVideoClosedEvent;
        MoPubManager.onRewardedVideoLeavingApplicationEvent += MoPubManager_onRewardedVideoLeavingApplicationEvent;
}

    private void OnDisableMopub() {
        // Mopub ads
        MoPubManager.adViewDidFailToLoadAdEvent -= MoPubManagerAdViewDidFailToLoadAdEvent;
        MoPubManager.adViewDidLoadAdEvent -= MoPubManagerAdViewDidLoadAdEvent;
        MoPubManager.interstitialDidLoadAdEvent -= MoPubManagerInterstitialDidLoadAdEvent;
        MoPubManager.interstitialDidFailToLoadAdEvent -= MoPubManagerInterstitialDidFailToLoadAdEvent;
        MoPubManager.interstitialDidDismissEvent -= MoPubManagerInterstitialDidDismissEvent;
        MoPubManager.interstitialDidExpireEvent -= MoPubManagerInterstitialDidExpireEvent;

        // Mopub rewards
        MoPubManager.onRewardedVideoLoadedEvent -= MoPubManager_onRewardedVideoLoadedEvent;
        MoPubManager.onRewardedVideoFailedEvent -= MoPubManager_onRewardedVideoFailedEvent;
        MoPubManager.onRewardedVideoExpiredEvent -= MoPubManager_onRewardedVideoExpiredEvent;
        MoPubManager.onRewardedVideoShownEvent -= MoPubManager_onRewardedVideoShownEvent;
        MoPubManager.onRewardedVideoFailedToPlayEvent -= MoPubManager_onRewardedVideoFailedToPlayEvent;
        MoPubManager.onRewardedVideoReceivedRewardEvent -= MoPubManager_onRewardedVideoReceivedRewardEvent;
        MoPubManager.onRewardedVideoClosedEvent -= MoPubManager_onRewardedVideoClosedEvent;
        MoPubManager.onRewardedVideoLeavingApplicationEvent -= MoPubManager_onRewardedVideoLeavingApplicationEvent;
    }

    private void OnApplicationPauseMopub(bool pause) {
        if (isMopubAvailable() || isMopubRewardedAvailable()) {
            if (!pause) {
                MoPubBinding.onResume();
            }
        }
    }

    private void OnApplicationQuitMopub() {
        if (isMopubAvailable() || isMopubRewardedAvailable()) {
            MoPubBinding.onDestroy();
        }
    }

    private void MoPubManagerAdViewDidLoadAdEvent(MoPubManager.BannerData bannerData) {
        string adUnitId = bannerData.adUnitId;
        float height = bannerData.height;

        QuaneRen.Log("MoPubManagerAdViewDidLoadAdEvent adUnitId: " + adUnitId + " height: " + height);
        MopubBannerAd mopubBannerAd = GetMopupBannerAdFromPlatformId(adUnitId);
        if (mopubBannerAd == null) {
            return;
        }
        mopubBannerAd.height_ = height;
        if (mopubBannerAd.state_ == MopubBannerAdState.LOADING) {
            mopubBannerAd.state_ = MopubBannerAdState.SHOWING;
        } else if (mopubBannerAd.state_ != MopubBannerAdState.SHOWING) {
            mopubBannerAd.state_ = MopubBannerAdState.SHOWING;
            MopubHideBannerAd(mopubBannerAd.id_);
        }
    }

    private void MoPubManagerAdViewDidFailToLoadAdEvent(string adUnitId) {
        QuaneRen.Log("MoPubManagerAdViewDidFailToLoadAdEvent adUnitId: " + adUnitId);
        MopubBannerAd mopubBannerAd = GetMopupBannerAdFromPlatformId(adUnitId);
        if (mopubBannerAd == null) {
            return;
        }
        if (mopubBannerAd.state_ == MopubBannerAdState.LOADING || mopubBannerAd.state_ == MopubBannerAdState.LOADING_AND_HIDE) {
            mopubBannerAd.state_ = MopubBannerAdState.NOT_LOADED;
        }
    }

    #region MOPUB BANNER

    public static bool IsMoPubBannerShowing(string _id) {
        return (MassPack.Instance._IsMoPubBannerShowing(_id));
    }
    public bool _IsMoPubBannerShowing(string _id) {
        MassPack.MopubBannerAd mopubBannerAd = GetMopupBannerAdFromId(_id);
        if (mopubBannerAd != null) {
            return mopubBannerAd.state_ == MopubBannerAdState.SHOWING;
        }
        return false;
    }

    public static float GetMoPubBannerHeight(string _id) {
        return (MassPack.Instance._GetMoPubBannerHeight(_id));
    }
    public float _GetMoPubBannerHeight(string _id) {
        MassPack.MopubBannerAd mopubBannerAd = GetMopupBannerAdFromId(_id);
        if (mopubBannerAd != null) {
            return mopubBannerAd.height_;
        }
        return 0.0f;
    }
    #endregion



    #region MOPUB INTERSTITIAL
    public void ResetMopubInterstitialAdLastShowTime() {
        MopubInterstitialAdLastShowTime_ = GetSystemSeconds();
    }




    private void MoPubManagerInterstitialDidLoadAdEvent(string adUnitId) {
        QuaneRen.Log("MoPubManagerInterstitialDidLoadAdEvent adUnitId: " + adUnitId);
        MopubInterstitialAd mopubInterstitialAd = GetMopupInterstitialAdFromPlatformId(adUnitId);
        if (mopubInterstitialAd == null) {
            return;
        }
        mopubInterstitialAd.state_ = MopubInterstitialAdState.LOADED;
    }
    private void MoPubManagerInterstitialDidFailToLoadAdEvent(string adUnitId) {
        QuaneRen.Log("MoPubManagerInterstitialDidFailToLoadAdEvent adUnitId: " + adUnitId);
        MopubInterstitialAd mopubInterstitialAd = GetMopupInterstitialAdFromPlatformId(adUnitId);
        if (mopubInterstitialAd == null) {
            return;
        }
        bool isFailToShow = false;
        if (mopubInterstitialAd.state_ == MopubInterstitialAdState.SHOWING) {
            isFailToShow = true;
        }
        mopubInterstitialAd.state_ = MopubInterstitialAdState.NOT_LOADED;

        if (isFailToShow) {
            EventMassPackShowInterstitialAdError(mopubInterstitialAd.id_, 50);
        }
    }
    private void MoPubManagerInterstitialDidDismissEvent(string adUnitId) {
        _MopubUnityPause(false);

        QuaneRen.Log("MoPubManagerInterstitialDidDismissEvent adUnitId: " + adUnitId);
        MopubInterstitialAd mopubInterstitialAd = GetMopupInterstitialAdFromPlatformId(adUnitId);
        if (mopubInterstitialAd == null) {
            return;
        }
        bool isdismiss = false;
        if (mopubInterstitialAd.state_ == MopubInterstitialAdState.SHOWING) {
            isdismiss = true;
        }
        mopubInterstitialAd.state_ = MopubInterstitialAdState.LOADING;
        MoPubBinding.requestInterstitialAd(mopubInterstitialAd.platformId_);
        ResetMopubInterstitialAdLastShowTime();
        if (isdismiss) {
            EventMassPackShowInterstitialAdSuccess(mopubInterstitialAd.id_);
        }
    }
    private void MoPubManagerInterstitialDidExpireEvent(string adUnitId) {
        QuaneRen.Log("MoPubManagerInterstitialDidExpireEvent adUnitId: " + adUnitId);
        MopubInterstitialAd mopubInterstitialAd = GetMopupInterstitialAdFromPlatformId(adUnitId);
        if (mopubInterstitialAd == null) {
            return;
        }
        mopubInterstitialAd.state_ = MopubInterstitialAdState.NOT_LOADED;
    }

    #endregion



    #region MOPUB REWARDED
    private void MoPubManager_onRewardedVideoLoadedEvent(string adUnitId) {
        QuaneRen.Log("MoPubManager_onRewardedVideoLoadedEvent adUnitId: " + adUnitId);
        MopubRewardedAd mopubRewardedAd = GetMopupRewardedAdFromPlatformId(adUnitId);
        if (mopubRewardedAd == null) {
            return;
        }
        if (mopubRewardedAd.state_ == MopubRewardedAdState.LOADING) {
            mopubRewardedAd.state_ = MopubRewardedAdState.LOADED;
            EventMassPackMopubInitializeRewardedAdSuccess(mopubRewardedAd.id_);
        }
    }
    private void MoPubManager_onRewardedVideoFailedEvent(string adUnitId) {
        QuaneRen.Log("MoPubManager_onRewardedVideoFailedEvent adUnitId: " + adUnitId);
        MopubRewardedAd mopubRewardedAd = GetMopupRewardedAdFromPlatformId(adUnitId);
        if (mopubRewardedAd == null) {
            return;
        }
        if (mopubRewardedAd.state_ == MopubRewardedAdState.LOADING) {
            mopubRewardedAd.state_ = MopubRewardedAdState.NOT_LOADED;
            EventMassPackMopubInitializeRewardedAdError(mopubRewardedAd.id_, 30);
        } else if (mopubRewardedAd.state_ == MopubRewardedAdState.SHOWING) {
            EventMassPackShowRewardedAdError(mopubRewardedAd.id_, 40);
            mopubRewardedAd.state_ = MopubRewardedAdState.LOADING;
            MoPubBinding.requestRewardedVideo(mopubRewardedAd.platformId_, mopubRewardedAd.mediationSettings_);
        }
    }
    private void MoPubManager_onRewardedVideoExpiredEvent(string adUnitId) {
        QuaneRen.Log("MoPubManager_onRewardedVideoExpiredEvent adUnitId: " + adUnitId);
        MopubRewardedAd mopubRewardedAd = GetMopupRewardedAdFromPlatformId(adUnitId);
        if (mopubRewardedAd == null) {
            return;
        }
        if (mopubRewardedAd.state_ == MopubRewardedAdState.LOADING || mopubRewardedAd.state_ == MopubRewardedAdState.LOADED) {
            mopubRewardedAd.state_ = MopubRewardedAdState.NOT_LOADED;
        }
    }
    private void MoPubManager_onRewardedVideoShownEvent(string adUnitId) {
        _MopubUnityPause(true);

        QuaneRen.Log("MoPubManager_onRewardedVideoShownEvent adUnitId: " + adUnitId);
        MopubRewardedAd mopubRewardedAd = GetMopupRewardedAdFromPlatformId(adUnitId);
        if (mopubRewardedAd == null) {
            return;
        }
        if (mopubRewardedAd.state_ == MopubRewardedAdState.LOADING || mopubRewardedAd.state_ == MopubRewardedAdState.LOADED) {
            mopubRewardedAd.state_ = MopubRewardedAdState.SHOWING;
        }
    }
    private void MoPubManager_onRewardedVideoFailedToPlayEvent(string adUnitId) {
        _MopubUnityPause(false);

        QuaneRen.Log("MoPubManager_onRewardedVideoShownEvent adUnitId: " + adUnitId);
        MopubRewardedAd mopubRewardedAd = GetMopupRewardedAdFromPlatformId(adUnitId);
        if (mopubRewardedAd == null) {
            return;
        }
        mopubRewardedAd.state_ = MopubRewardedAdState.LOADING;
        MoPubBinding.requestRewardedVideo(mopubRewardedAd.platformId_, mopubRewardedAd.mediationSettings_);
        EventMassPackShowRewardedAdError(mopubRewardedAd.id_, 40);
    }
    private void MoPubManager_onRewardedVideoReceivedRewardEvent(MoPubManager.RewardedVideoData _rewardedVideoData) {
        string adUnitId = _rewardedVideoData.adUnitId;

        QuaneRen.Log("MoPubManager_onRewardedVideoReceivedRewardEvent adUnitId: " + adUnitId);
        MassPack.MopubRewardedAd mopubRewardedAd = GetMopupRewardedAdFromPlatformId(adUnitId);
        if (mopubRewardedAd == null) {
            return;
        }
        mopubRewardedAd.isReward_ = true;
        mopubRewardedAd.rewardAmount_ = (int)_rewardedVideoData.amount;
    }
    private void MoPubManager_onRewardedVideoClosedEvent(string adUnitId) {
        _MopubUnityPause(false);

        QuaneRen.Log("MoPubManager_onRewardedVideoClosedEvent adUnitId: " + adUnitId);
        MassPack.MopubRewardedAd mopubRewardedAd = GetMopupRewardedAdFromPlatformId(adUnitId);
        if (mopubRewardedAd == null) {
            return;
        }
        bool isReward = false;
        if (mopubRewardedAd.state_ == MopubRewardedAdState.SHOWING) {
            isReward = true;
        }
        mopubRewardedAd.state_ = MopubRewardedAdState.LOADING;
        MoPubBinding.requestRewardedVideo(mopubRewardedAd.platformId_, mopubRewardedAd.mediationSettings_);
        ResetMopubInterstitialAdLastShowTime();
        if (isReward) {
            EventMassPackShowRewardedAdSuccess(mopubRewardedAd.id_, mopubRewardedAd.isReward_, mopubRewardedAd.rewardAmount_);
        }
    }

    private void MoPubManager_onRewardedVideoLeavingApplicationEvent(string adUnitId) {
    }
    #endregion


    #region MOPUB EVENTS
    private event Action eventsMassPackMopubInitializeInterstitialAdsSuccess_;
    private event Action<int> eventsMassPackMopubInitializeInterstitialAdsError_;
    private event Action<string> eventsMassPackShowInterstitialAdSuccess_;
    private event Action<string, int> eventsMassPackShowInterstitialAdError_;

    private event Action<string> eventsMassPackMopubInitializeRewardedAdSuccess_;
    private event Action<string, int> eventsMassPackMopubInitializeRewardedAdError_;
    private event Action<string, bool, int> eventsMassPackShowRewardedAdSuccess_;
    private event Action<string, int> eventsMassPackShowRewardedAdError_;

    private event Action<string> eventsMassPackShowBannerAdSuccess_;
    private event Action<string, int> eventsMassPackShowBannerAdError_;
    private event Action<string> eventsMassPackHideBannerAdSuccess_;
    private event Action<string, int> eventsMassPackHideBannerAdError_;
    private event Action<string> eventsMassPackDestroyBannerAdSuccess_;
    private event Action<string, int> eventsMassPackDestroyBannerAdError_;
    #endregion

    #region MOPUB INTERSTITIAL
    private void EventMassPackMopubInitializeInterstitialAdsSuccess() {
        if (eventsMassPackMopubInitializeInterstitialAdsSuccess_ != null) {
            eventsMassPackMopubInitializeInterstitialAdsSuccess_();
        }
    }
    private void EventMassPackMopubInitializeInterstitialAdsError(int _errorCode) {
        if (eventsMassPackMopubInitializeInterstitialAdsError_ != null) {
            eventsMassPackMopubInitializeInterstitialAdsError_(_errorCode);
        }
    }
    /// <summary>
    /// Mopub events
    /// eventsMassPackMopubInitializeInterstitialAdsSuccess callback ()
    /// eventsMassPackMopubInitializeInterstitialAdsError callback (int _errorCode)
    /// </summary>
    public static void MopubInitializeInterstitialAds(string _id = null, Action _successAction = null, Action<int> _errorAction = null) {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackMopubInitializeInterstitialAdsSuccess_ = _successAction;
        massPack.eventsMassPackMopubInitializeInterstitialAdsError_ = _errorAction;

        switch (massPack.deviceData_.platform_) {
        case DEVICE_PLATFORM_IOS:
        case DEVICE_PLATFORM_ANDROID:
        case DEVICE_PLATFORM_AMAZON:
            massPack._MopubInitializeInterstitialAds(_id);
            break;
        default:
            massPack.EventMassPackMopubInitializeInterstitialAdsError(0);
            break;
        }
    }

    private void EventMassPackShowInterstitialAdSuccess(string _id) {
        if (eventsMassPackShowInterstitialAdSuccess_ != null) {
            eventsMassPackShowInterstitialAdSuccess_(_id);
        }
    }
    private void EventMassPackShowInterstitialAdError(string _id, int _errorCode) {
        if (eventsMassPackShowInterstitialAdError_ != null) {
            eventsMassPackShowInterstitialAdError_(_id, _errorCode);
        }
    }
    /// <summary>
    /// Mopub events
    /// eventsMassPackShowInterstitialAdSuccess callback (string _id)
    /// eventsMassPackShowInterstitialAdError callback (string _id, int _errorCode)
    /// </summary>
    public static void MopubShowInterstitialAd(string _id, int _timeFromLastAdInSeconds, Action<string> _successAction = null, Action<string, int> _errorAction = null) {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackShowInterstitialAdSuccess_ = _successAction;
        massPack.eventsMassPackShowInterstitialAdError_ = _errorAction;

        switch (massPack.deviceData_.platform_) {
        case DEVICE_PLATFORM_IOS:
        case DEVICE_PLATFORM_ANDROID:
        case DEVICE_PLATFORM_AMAZON:
            massPack._MopubShowInterstitialAd(_id, _timeFromLastAdInSeconds);
            break;
        default:
            massPack.EventMassPackShowInterstitialAdError(_id, 0);
            break;
        }
    }
    #endregion

    #region MOPUB REWARDED
    public static void MopubStartRewardedAds() {
        MassPack massPack = MassPack.Instance;

        if (massPack.isMopubRewardedAvailable()) {
            MoPubBinding.initializeRewardedVideo();
        }
    }

    private void EventMassPackMopubInitializeRewardedAdSuccess(string _id) {
        if (eventsMassPackMopubInitializeRewardedAdSuccess_ != null) {
            eventsMassPackMopubInitializeRewardedAdSuccess_(_id);
        }
    }
    private void EventMassPackMopubInitializeRewardedAdError(string _id, int _errorCode) {
        if (eventsMassPackMopubInitializeRewardedAdError_ != null) {
            eventsMassPackMopubInitializeRewardedAdError_(_id, _errorCode);
        }
    }
    /// <summary>
    /// Mopub events
    /// eventsMassPackMopubInitializeRewardedAdSuccess callback (string _id)
    /// eventsMassPackMopubInitializeRewardedAdError callback (string _id, int _errorCode)
    /// </summary>
    public static void MopubInitializeRewardedAdCancel() {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackMopubInitializeRewardedAdSuccess_ = null;
        massPack.eventsMassPackMopubInitializeRewardedAdError_ = null;
    }
    /// <summary>
    /// Mopub events
    /// eventsMassPackMopubInitializeRewardedAdSuccess callback (string _id)
    /// eventsMassPackMopubInitializeRewardedAdError callback (string _id, int _errorCode)
    /// </summary>
    public static void MopubInitializeRewardedAds(string _id = null, Action<string> _successAction = null, Action<string, int> _errorAction = null) {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackMopubInitializeRewardedAdSuccess_ = _successAction;
        massPack.eventsMassPackMopubInitializeRewardedAdError_ = _errorAction;

        switch (massPack.deviceData_.platform_) {
        case DEVICE_PLATFORM_IOS:
        case DEVICE_PLATFORM_ANDROID:
        case DEVICE_PLATFORM_AMAZON:
            massPack._MopubInitializeRewardedAds(_id);
            break;
        default:
            massPack.EventMassPackMopubInitializeRewardedAdError(_id, 0);
            break;
        }
    }

    private void EventMassPackShowRewardedAdSuccess(string _id, bool _isReward, int _rewardAmount) {
        if (eventsMassPackShowRewardedAdSuccess_ != null) {
            eventsMassPackShowRewardedAdSuccess_(_id, _isReward, _rewardAmount);
        }
    }
    private void EventMassPackShowRewardedAdError(string _id, int _errorCode) {
        if (eventsMassPackShowRewardedAdError_ != null) {
            eventsMassPackShowRewardedAdError_(_id, _errorCode);
        }
    }
    /// <summary>
    /// Mopub events
    /// eventsMassPackShowRewardedAdSuccess callback (string _id, bool _isReward, int _rewardAmount)
    /// eventsMassPackShowRewardedAdError callback (int _errorCode)
    /// </summary>
    public static void MopubShowRewardedAdCancel() {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackShowRewardedAdSuccess_ = null;
        massPack.eventsMassPackShowRewardedAdError_ = null;
    }
    /// <summary>
    /// Mopub events
    /// eventsMassPackShowRewardedAdSuccess callback (string _id, bool _isReward, int _rewardAmount)
    /// eventsMassPackShowRewardedAdError callback (int _errorCode)
    /// </summary>
    public static void MopubShowRewardedAd(string _id, Action<string, bool, int> _successAction = null, Action<string, int> _errorAction = null) {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackShowRewardedAdSuccess_ = _successAction;
        massPack.eventsMassPackShowRewardedAdError_ = _errorAction;

        switch (massPack.deviceData_.platform_) {
        case DEVICE_PLATFORM_IOS:
        case DEVICE_PLATFORM_ANDROID:
        case DEVICE_PLATFORM_AMAZON:
            massPack._MopubShowRewardedAd(_id);
            break;
        default:
            massPack.EventMassPackShowRewardedAdError(_id, 0);
            break;
        }
    }
    #endregion


    #region MOPUB BANNER
    private void EventMassPackShowBannerAdSuccess(string _id) {
        if (eventsMassPackShowBannerAdSuccess_ != null) {
            eventsMassPackShowBannerAdSuccess_(_id);
        }
    }
    private void EventMassPackShowBannerAdError(string _id, int _errorCode) {
        if (eventsMassPackShowBannerAdError_ != null) {
            eventsMassPackShowBannerAdError_(_id, _errorCode);
        }
    }
    /// <summary>
    /// Mopub events
    /// eventsMassPackShowBannerAdSuccess callback (string _id)
    /// eventsMassPackShowBannerAdError callback (string _id, int _errorCode)
    /// </summary>
    public static void MopubShowBannerAd(string _id, Action<string> _successAction = null, Action<string, int> _errorAction = null) {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackShowBannerAdSuccess_ = _successAction;
        massPack.eventsMassPackShowBannerAdError_ = _errorAction;

        switch (massPack.deviceData_.platform_) {
        case DEVICE_PLATFORM_IOS:
        case DEVICE_PLATFORM_ANDROID:
        case DEVICE_PLATFORM_AMAZON:
            massPack._MopubShowBannerAd(_id);
            break;
        default:
            massPack.EventMassPackShowBannerAdError(_id, 0);
            break;
        }
    }

    private void EventMassPackHideBannerAdSuccess(string _id) {
        if (eventsMassPackHideBannerAdSuccess_ != null) {
            eventsMassPackHideBannerAdSuccess_(_id);
        }
    }
    private void EventMassPackHideBannerAdError(string _id, int _errorCode) {
        if (eventsMassPackHideBannerAdError_ != null) {
            eventsMassPackHideBannerAdError_(_id, _errorCode);
        }
    }
    /// <summary>
    /// Mopub events
    /// eventsMassPackHideBannerAdSuccess callback (string _id)
    /// eventsMassPackHideBannerAdError callback (string _id, int _errorCode)
    /// </summary>
    public static void MopubHideBannerAd(string _id, Action<string> _successAction = null, Action<string, int> _errorAction = null) {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackHideBannerAdSuccess_ = _successAction;
        massPack.eventsMassPackHideBannerAdError_ = _errorAction;

        switch (massPack.deviceData_.platform_) {
        case DEVICE_PLATFORM_IOS:
        case DEVICE_PLATFORM_ANDROID:
        case DEVICE_PLATFORM_AMAZON:
            massPack._MopubHideBannerAd(_id);
            break;
        default:
            massPack.EventMassPackHideBannerAdError(_id, 0);
            break;
        }
    }

    private void EventMassPackDestroyBannerAdSuccess(string _id) {
        if (eventsMassPackDestroyBannerAdSuccess_ != null) {
            eventsMassPackDestroyBannerAdSuccess_(_id);
        }
    }
    private void EventMassPackDestroyBannerAdError(string _id, int _errorCode) {
        if (eventsMassPackDestroyBannerAdError_ != null) {
            eventsMassPackDestroyBannerAdError_(_id, _errorCode);
        }
    }
    /// <summary>
    /// Mopub events
    /// eventsMassPackDestroyBannerAdSuccess callback (string _id)
    /// eventsMassPackDestroyBannerAdError callback (string _id, int _errorCode)
    /// </summary>
    public static void MopubDestroyBannerAd(string _id, Action<string> _successAction = null, Action<string, int> _errorAction = null) {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackDestroyBannerAdSuccess_ = _successAction;
        massPack.eventsMassPackDestroyBannerAdError_ = _errorAction;

        switch (massPack.deviceData_.platform_) {
        case DEVICE_PLATFORM_IOS:
        case DEVICE_PLATFORM_ANDROID:
        case DEVICE_PLATFORM_AMAZON:
            massPack._MopubDestroyBannerAd(_id);
            break;
        default:
            massPack.EventMassPackDestroyBannerAdError(_id, 0);
            break;
        }
    }
    #endregion


    private void _MopubInitializeInterstitialAds(string _id) {
        if (!isMopubAvailable()) {
            EventMassPackMopubInitializeInterstitialAdsError(-1);
            return;
        }
        for (int i = 0; i < MopubInterstitialAds_.Count; i++) {
            if (string.IsNullOrEmpty(_id) || MopubInterstitialAds_[i].id_.Equals(_id)) {
            } else {
                continue;
            }
            switch (MopubInterstitialAds_[i].state_) {
            case MopubInterstitialAdState.NOT_LOADED:
            case MopubInterstitialAdState.SHOWING:
                MopubInterstitialAds_[i].state_ = MopubInterstitialAdState.LOADING;
                MoPubBinding.requestInterstitialAd(MopubInterstitialAds_[i].platformId_);
                break;
            default:
                break;
            }
        }
        EventMassPackMopubInitializeInterstitialAdsSuccess();
    }

    private void _MopubShowInterstitialAd(string _id, int _timeFromLastAdInSeconds) {
        if (!isMopubAvailable()) {
            EventMassPackShowInterstitialAdError(_id, -1);
            return;
        }

        MopubInterstitialAd mopubInterstitialAd = GetMopupInterstitialAdFromId(_id);
        if (mopubInterstitialAd == null) {
            EventMassPackShowInterstitialAdError(_id, 15);
            return;
        }

        switch (mopubInterstitialAd.state_) {
        case MopubInterstitialAdState.NOT_LOADED:
        case MopubInterstitialAdState.SHOWING:
            mopubInterstitialAd.state_ = MopubInterstitialAdState.LOADING;
            EventMassPackShowInterstitialAdError(_id, 20);
            MoPubBinding.requestInterstitialAd(mopubInterstitialAd.platformId_);
            break;
        case MopubInterstitialAdState.LOADING:
            EventMassPackShowInterstitialAdError(_id, 30);
            break;
        case MopubInterstitialAdState.LOADED:
            long currentTime = GetSystemSeconds();
            if ((currentTime - MopubInterstitialAdLastShowTime_ >= _timeFromLastAdInSeconds) || (currentTime < MopubInterstitialAdLastShowTime_)) {
                _MopubUnityPause(true);

                mopubInterstitialAd.state_ = MopubInterstitialAdState.SHOWING;
                MoPubBinding.showInterstitialAd(mopubInterstitialAd.platformId_);
            } else {
                EventMassPackShowInterstitialAdError(_id, 40);
            }
            break;
        default:
            break;
        }
    }

    private void _MopubInitializeRewardedAds(string _id) {
        if (!isMopubRewardedAvailable()) {
            EventMassPackMopubInitializeRewardedAdError(_id, -1);
            return;
        }
        for (int i = 0; i < MopubRewardedAds_.Count; i++) {
            if (string.IsNullOrEmpty(_id) || MopubRewardedAds_[i].id_.Equals(_id)) {
            } else {
                continue;
            }
            switch (MopubRewardedAds_[i].state_) {
            case MopubRewardedAdState.NOT_LOADED:
            case MopubRewardedAdState.SHOWING:
                MopubRewardedAds_[i].state_ = MopubRewardedAdState.LOADING;
                MoPubBinding.requestRewardedVideo(MopubRewardedAds_[i].platformId_, MopubRewardedAds_[i].mediationSettings_);
                break;
            case MopubRewardedAdState.LOADED:
                EventMassPackMopubInitializeRewardedAdSuccess(MopubRewardedAds_[i].id_);
                break;
            default:
                break;
            }
        }
    }
    
    private void _MopubShowRewardedAd(string _id) {
        if (!isMopubRewardedAvailable()) {
            EventMassPackShowRewardedAdError(_id, -1);
            return;
        }

        MopubRewardedAd mopubRewardedAd = GetMopupRewardedAdFromId(_id);
        if (mopubRewardedAd == null) {
            EventMassPackShowRewardedAdError(_id, 15);
            return;
        }

        switch (mopubRewardedAd.state_) {
        case MopubRewardedAdState.NOT_LOADED:
        case MopubRewardedAdState.SHOWING:
            mopubRewardedAd.state_ = MopubRewardedAdState.LOADING;
            EventMassPackShowRewardedAdError(_id, 20);
            MoPubBinding.requestRewardedVideo(mopubRewardedAd.platformId_, mopubRewardedAd.mediationSettings_);
            break;
        case MopubRewardedAdState.LOADING:
            EventMassPackShowRewardedAdError(_id, 30);
            break;
        case MopubRewardedAdState.LOADED:
                mopubRewardedAd.state_ = MopubRewardedAdState.SHOWING;
                mopubRewardedAd.ResetReward();
                MoPubBinding.showRewardedVideo(mopubRewardedAd.platformId_);
            break;
        default:
            break;
        }
    }

    private void _MopubShowBannerAd(string _id) {
        if (!isMopubBannerAvailable()) {
            EventMassPackShowBannerAdError(_id, -1);
            return;
        }

        MopubBannerAd mopubBannerAd = GetMopupBannerAdFromId(_id);
        if (mopubBannerAd == null) {
            EventMassPackShowBannerAdError(_id, 15);
            return;
        }

        switch (mopubBannerAd.state_) {
        case MopubBannerAdState.NOT_LOADED:
            // Only one banner is shown at a time: reset all the others.
            for (int i = 0; i < MopubBannerAds_.Count; i++) {
                MopubBannerAds_[i].state_ = MopubBannerAdState.NOT_LOADED;
            }

            mopubBannerAd.state_ = MopubBannerAdState.LOADING;
            EventMassPackShowBannerAdError(_id, 20);
            MoPubBinding.createBanner(mopubBannerAd.size_, mopubBannerAd.position_, mopubBannerAd.platformId_);
            break;

        case MopubBannerAdState.LOADING:
        case MopubBannerAdState.LOADING_AND_HIDE:
            mopubBannerAd.state_ = MopubBannerAdState.LOADING;        
            EventMassPackShowBannerAdError(_id, 30);
            break;
        case MopubBannerAdState.LOADED:
            mopubBannerAd.state_ = MopubBannerAdState.SHOWING;
            MoPubBinding.showBanner(true);
            EventMassPackShowBannerAdSuccess(_id);
            break;
        case MopubBannerAdState.SHOWING:
            EventMassPackShowBannerAdError(_id, 50);
            break;
        }
    }

    private void _MopubHideBannerAd(string _id) {
        if (!isMopubBannerAvailable()) {
            EventMassPackHideBannerAdError(_id, -1);
            return;
        }

        MopubBannerAd mopubBannerAd = GetMopupBannerAdFromId(_id);
        if (mopubBannerAd == null) {
            EventMassPackHideBannerAdError(_id, 15);
            return;
        }

        switch (mopubBannerAd.state_) {
        case MopubBannerAdState.NOT_LOADED:
            EventMassPackHideBannerAdError(_id, 20);
            break;
        case MopubBannerAdState.LOADING:
        case MopubBannerAdState.LOADING_AND_HIDE:
            mopubBannerAd.state_ = MopubBannerAdState.LOADING_AND_HIDE;
            EventMassPackHideBannerAdError(_id, 30);
            break;
        case MopubBannerAdState.LOADED:
            EventMassPackHideBannerAdError(_id, 40);
            break;
        case MopubBannerAdState.SHOWING:
            mopubBannerAd.state_ = MopubBannerAdState.LOADED;
            MoPubBinding.showBanner(false);
            EventMassPackHideBannerAdSuccess(_id);
            break;
        }
    }

    private void _MopubDestroyBannerAd(string _id) {
        if (!isMopubBannerAvailable()) {
            EventMassPackDestroyBannerAdError(_id, -1);
            return;
        }

        MopubBannerAd mopubBannerAd = GetMopupBannerAdFromId(_id);
        if (mopubBannerAd == null) {
            EventMassPackDestroyBannerAdError(_id, 15);
            return;
        }

        switch (mopubBannerAd.state_) {
        case MopubBannerAdState.NOT_LOADED:
            EventMassPackDestroyBannerAdError(_id, 20);
            break;
        case MopubBannerAdState.LOADING:
        case MopubBannerAdState.LOADING_AND_HIDE:
        case MopubBannerAdState.LOADED:
        case MopubBannerAdState.SHOWING:
            mopubBannerAd.state_ = MopubBannerAdState.NOT_LOADED;
            MoPubBinding.destroyBanner();
            EventMassPackDestroyBannerAdSuccess(_id);
            break;
        }
    }

    #endregion






    //--------------------------------//
    // FREECOINS
    //--------------------------------//
    #region FREECOINS


    #region FREE COINS CONFIG
    private void InitializeFreeCoins() {
        if (massPackConfig_ != null) {
            InitializePlatformFreeCoins();
        }
    }

    private void InitializePlatformFreeCoins() {
        FreeCoinsInitialize();
    }

    private bool isFreeCoinsAvailable() {
        return (massPackConfig_.isFreeCoinsEnabled());
    }
    #endregion

    #region FREE COINS INTERVAL AD
    public enum FreeCoinsState {
        NOT_LOADED,
        LOADING,
        LOADED,
        SHOWING,
    }

    private FreeCoinsState chartboostFreeCoinsState_;
    private FreeCoinsState tapjoyFreeCoinsState_;
    private FreeCoinsState unityAdsFreeCoinsState_;
    public int freeCoinsAdsWatched_;

    public enum FreeCoinsType {
        UNITY_ADS,
        CHARTBOOST,
        TAPJOY,
        UNKNOWN,
    }
    private void freeCoinsAdWatched(FreeCoinsType _type) {
        switch (_type) {
        case FreeCoinsType.UNITY_ADS:
            freeCoinsAdsWatched_++;
            break;
        case FreeCoinsType.CHARTBOOST:
            freeCoinsAdsWatched_++;
            break;
        default:
            break;
        }
    }

    public static FreeCoinsType StringToFreeCoinsType(string _text) {
        switch (_text) {
        case "UnityAds":
            return FreeCoinsType.UNITY_ADS;
        case "Chartboost":
            return FreeCoinsType.CHARTBOOST;
        case "Tapjoy":
            return FreeCoinsType.TAPJOY;
        }
        return FreeCoinsType.UNKNOWN;
    }

    private List<FreeCoinsType> freeCoinsShowAd_ = new List<FreeCoinsType>();

    /// <summary>
    /// FreeCoins function
    /// </summary>
    public static void ResetFreeCoinsShowAd() {
        MassPack massPack = MassPack.Instance;
        massPack._ResetFreeCoinsShowAd();
    }
    private void _ResetFreeCoinsShowAd() {
        freeCoinsShowAd_.Clear();
    }
    /// <summary>
    /// FreeCoins function
    /// position from 0 to freeCoinsShowAd_.Count
    /// </summary>
    public static void SetFreeCoinsShowAd(int _position, FreeCoinsType _type) {
        MassPack massPack = MassPack.Instance;
        massPack._SetFreeCoinsShowAd(_position, _type);
    }
    private void _SetFreeCoinsShowAd(int _position, FreeCoinsType _type) {
        if (_position < 0) {
            return;
        }
        while (freeCoinsShowAd_.Count <= _position) {
            freeCoinsShowAd_.Add(FreeCoinsType.UNKNOWN);
        }
        freeCoinsShowAd_[_position] = _type;
    }
    #endregion

    #region FREE COINS EVENTS
    private event Action eventsMassPackFreeCoinsInitializeSuccess_;
    private event Action<int> eventsMassPackFreeCoinsInitializeError_;
    private event Action<int> eventsMassPackFreeCoinsShowSuccess_;
    private event Action<int> eventsMassPackFreeCoinsShowError_;
    private event Action<int> eventsMassPackFreeCoinsShowClose_;
    #endregion

    #region FREE COINS INITIALIZE
    private void EventMassPackFreeCoinsInitializeSuccess() {
        if (eventsMassPackFreeCoinsInitializeSuccess_ != null) {
            eventsMassPackFreeCoinsInitializeSuccess_();
        }
    }
    private void EventMassPackFreeCoinsInitializeError(int _errorCode) {
        if (eventsMassPackFreeCoinsInitializeError_ != null) {
            eventsMassPackFreeCoinsInitializeError_(_errorCode);
        }
    }
    /// <summary>
    /// FreeCoins events
    /// eventsMassPackFreeCoinsInitializeSuccess callback ()
    /// eventsMassPackFreeCoinsInitializeError callback (int _errorCode)
    /// </summary>
    public static void FreeCoinsInitialize(Action _successAction = null, Action<int> _errorAction = null) {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackFreeCoinsInitializeSuccess_ = _successAction;
        massPack.eventsMassPackFreeCoinsInitializeError_ = _errorAction;

        if (!massPack.isFreeCoinsAvailable()) {
            massPack.EventMassPackFreeCoinsInitializeError(0);
            return;
        }


        TapjoyFreeCoinsInitialize();

        massPack.EventMassPackFreeCoinsInitializeSuccess();
    }
    #endregion

    #region FREE COINS SHOW
    private void EventMassPackFreeCoinsShowSuccess(int _coinsAdded) {
        if (eventsMassPackFreeCoinsShowSuccess_ != null) {
            eventsMassPackFreeCoinsShowSuccess_(_coinsAdded);
        }
    }
    private void EventMassPackFreeCoinsShowError(int _errorCode) {
        if (eventsMassPackFreeCoinsShowError_ != null) {
            eventsMassPackFreeCoinsShowError_(_errorCode);
        }
    }
    private void EventMassPackFreeCoinsShowClose(int _closeCode) {
        if (eventsMassPackFreeCoinsShowClose_ != null) {
            eventsMassPackFreeCoinsShowClose_(_closeCode);
        }
    }
    /// <summary>
    /// FreeCoins events
    /// eventsMassPackFreeCoinsShowSuccess callback (int _coinsAdded)
    /// eventsMassPackFreeCoinsShowError callback (int _errorCode)
    /// eventsMassPackFreeCoinsShowClose callback (int _closeCode)
    /// </summary>
    public static void FreeCoinsCancel() {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackFreeCoinsShowSuccess_ = null;
        massPack.eventsMassPackFreeCoinsShowError_ = null;
        massPack.eventsMassPackFreeCoinsShowClose_ = null;
    }
    #endregion

    #region FREE COINS TAPJOY
    public static bool IsTapjoyFreeCoinsAvailable() {
        MassPack massPack = MassPack.Instance;
        if (!massPack.isTapjoyAvailable()) {
            return false;
        }
        if (massPack.deviceData_.platform_.Equals(DEVICE_PLATFORM_AMAZON)) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// FreeCoins events
    /// eventsMassPackFreeCoinsShowSuccess callback (int _coinsAdded)
    /// eventsMassPackFreeCoinsShowError callback (int _errorCode)
    /// eventsMassPackFreeCoinsShowClose callback (int _closeCode)
    /// </summary>
    public static void FreeCoinsShowTapjoy(Action<int> _successAction = null, Action<int> _errorAction = null, Action<int> _closeAction = null) {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackFreeCoinsShowSuccess_ = _successAction;
        massPack.eventsMassPackFreeCoinsShowError_ = _errorAction;
        massPack.eventsMassPackFreeCoinsShowClose_ = _closeAction;

        bool isShow = false;
        if (TapjoyFreeCoinsShow()) {
            isShow = true;
        }

        if(!isShow) {
            massPack.EventMassPackFreeCoinsShowError(0);
        }
        QuaneRen.Log("FreeCoinsShowTapjoy _isShow: " + isShow);
    }
    #endregion

    #endregion






    //--------------------------------//
    // ANALYTICS
    //--------------------------------//
    #region ANALYTICS


    #region ANALYTICS CONFIG
    private void InitializeAnalytics() {
        if (massPackConfig_ != null) {
            InitializePlatformAnalytics();
        }
    }

    private void InitializePlatformAnalytics() {
        AnalyticsInitialize();
    }

    private bool isAnalyticsAvailable() {
        return (massPackConfig_.isAnalyticsEnabled());
    }
    #endregion


    /// <summary>
    /// Analytics function
    /// </summary>
    public static void AnalyticsInitialize() {
        MassPack massPack = MassPack.Instance;
        if (!massPack.isAnalyticsAvailable()) {
            return;
        }
    }

    /// <summary>
    /// Analytics function
    /// </summary>
    public static void AnalyticsTrackTransaction(string productId, decimal price, string currency, string receipt, string signature) {
        MassPack massPack = MassPack.Instance;
        if (!massPack.isAnalyticsAvailable()) {
            return;
        }

        UnityEngine.Analytics.Analytics.Transaction(productId, price, currency, receipt, signature);
    }

    /// <summary>
    /// Analytics function
    /// </summary>
    public static void AnalyticsTrackCustomEvent(string customEventName, IDictionary<string, object> eventData) {
        MassPack massPack = MassPack.Instance;
        if (!massPack.isAnalyticsAvailable()) {
            return;
        }

        UnityEngine.Analytics.Analytics.CustomEvent(customEventName, eventData);
    }
    #endregion






    //--------------------------------//
    // NOTIFICATIONS
    // ANDROID PUSH NOTIFICATION
    // AMAZON ADM NOTIFICATION
    // IOS LOCAL NOTIFICATION
    //--------------------------------//
    #region NOTIFICATIONS


    #region NOTIFICATION CONFIG
    private void InitializeNotification() {
        if (massPackConfig_ != null) {
            InitializePlatformNotification();
        }
    }

    private void InitializePlatformNotification() {

        deviceData_.pushId_ = PlayerPrefs.GetString("device_push_id");

        NotificationRegister();
    }

    private bool isNotificationAvailable() {
        if (deviceData_.platform_ == DEVICE_PLATFORM_ANDROID && (!AndroidPushNotification.NotificationServices.isGooglePlayAvailable_)) {
            return false;
        }
        if (deviceData_.platform_ == DEVICE_PLATFORM_AMAZON && (!AmazonPushNotification.NotificationServices.isAmazonGameCircleAvailable_)) {
            return false;
        }

        return (massPackConfig_.isNotificationEnabled());
    }

    private bool isPushNotificationAvailable() {
        if (isNotificationAvailable()) {
            return (!massPackConfig_.isOnlyLocalNotificationEnabled());
        }
        return false;
    }
    private bool isLocalNotificationAvailable() {
        return (massPackConfig_.isNotificationEnabled());
    }
    #endregion

    #region NOTIFICATION CLASSES

    private void OnEnableNotification() {
        NotificationClearNotifiactions();
    }
    private void OnDisableNotification() {
    }
    private void OnApplicationPauseNotification(bool pause) {
        if (!pause) {
            NotificationClearNotifiactions();
        }
    }
    #endregion

    #region GENERAL NOTIFICATIONS
    /// <summary>
    /// Notification function
    /// </summary>
    public static void NotificationRegister() {
        MassPack.Instance.LocalNotificationRegister();
        MassPack.Instance.PushNotificationRegister();
    }
    private void NotificationClearNotifiactions() {
        PushNotificationClearNotifiactions();
        LocalNotificationClearNotifiactions();
    }
    private void LocalNotificationRegister() {
        if (!isNotificationAvailable()) {
            return;
        }

        switch (deviceData_.platform_) {
        case DEVICE_PLATFORM_ANDROID:
            LocalNotificationRegisterAndroid();
            break;
        case DEVICE_PLATFORM_AMAZON:
            LocalNotificationRegisterAmazon();
            break;
        default:
            break;
        }
    }
    private void PushNotificationRegister() {
        if (!isNotificationAvailable()) {
            return;
        }

        switch (deviceData_.platform_) {
        case DEVICE_PLATFORM_ANDROID:
            PushNotificationRegisterAndroid();
            break;
        case DEVICE_PLATFORM_AMAZON:
            PushNotificationRegisterAmazon();
            break;
        default:
            break;
        }
    }

    private void LocalNotificationClearNotifiactions() {
        if (!isNotificationAvailable()) {
            return;
        }

        switch (deviceData_.platform_) {
        case DEVICE_PLATFORM_ANDROID:
            LocalNotificationClearNotifiactionsAndroid();
            break;
        case DEVICE_PLATFORM_AMAZON:
            LocalNotificationClearNotifiactionsAmazon();
            break;
        default:
            break;
        }
    }
    private void PushNotificationClearNotifiactions() {
        if (!isPushNotificationAvailable()) {
            return;
        }

        switch (deviceData_.platform_) {
        case DEVICE_PLATFORM_ANDROID:
            PushNotificationClearNotifiactionsAndroid();
            break;
        case DEVICE_PLATFORM_AMAZON:
            PushNotificationClearNotifiactionsAmazon();
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Notification function
    /// </summary>
    public static string GetPushNotificationId() {
        MassPack massPack = MassPack.Instance;
        massPack.PushNotificationIdRefresh();
        if (!string.IsNullOrEmpty(massPack.deviceData_.pushId_)) {
            return massPack.deviceData_.pushId_;
        }
        return string.Empty;
    }
    /// <summary>
    /// Notification function
    /// </summary>
    public void PushNotificationIdRefresh() {
        if (!isPushNotificationAvailable()) {
            return;
        }

        switch (deviceData_.platform_) {
        case DEVICE_PLATFORM_ANDROID:
            PushNotificationIdRefreshAndroid();
            break;
        case DEVICE_PLATFORM_AMAZON:
            PushNotificationIdRefreshAmazon();
            break;
        default:
            break;
        }
    }
    /// <summary>
    /// Notification function
    /// </summary>
    public void SetPushNotificationId(string _pushId) {

        deviceData_.pushId_ = _pushId;
        PlayerPrefs.SetString("device_push_id", deviceData_.pushId_);
    }

    /// <summary>
    /// Notification function
    /// </summary>
    public static void LocalNotificationSendMessageWithId(int _id, string _message, int _seconds, string _sound = "default", int _badge = 1) {
        MassPack massPack = MassPack.Instance;
        massPack._LocalNotificationSendMessageWithId(_id, _message, _seconds, _sound, _badge);
    }
    private void _LocalNotificationSendMessageWithId(int _id, string _message, int _seconds, string _sound, int _badge) {
        if (!isLocalNotificationAvailable()) {
            return;
        }
        switch (deviceData_.platform_) {
        case DEVICE_PLATFORM_ANDROID:
            _LocalNotificationSendMessageWithIdAndroid(_id, _message, _seconds, _sound, _badge);
            break;
        case DEVICE_PLATFORM_AMAZON:
            _LocalNotificationSendMessageWithIdAmazon(_id, _message, _seconds, _sound, _badge);
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Notification function
    /// </summary>
    public static void LocalNotificationCancelMessageWithId(int _id) {
        MassPack massPack = MassPack.Instance;
        massPack._LocalNotificationCancelMessageWithId(_id);
    }
    private void _LocalNotificationCancelMessageWithId(int _id) {
        if (!isLocalNotificationAvailable()) {
            return;
        }
        switch (deviceData_.platform_) {
        case DEVICE_PLATFORM_ANDROID:
            _LocalNotificationCancelMessageWithIdAndroid(_id);
            break;
        case DEVICE_PLATFORM_AMAZON:
            _LocalNotificationCancelMessageWithIdAmazon(_id);
            break;
        default:
            break;
        }
    }
    #endregion

    #region ANDROID ANDROID PUSH
    private void PushNotificationRegisterAndroid() {
        QuaneRen.Log("PushNotificationRegisterAndroid");
#if USE_ANDRIOD_PUSH_NOTIFICATION
        AndroidPushNotification.NotificationServices.RegisterForRemoteNotificationTypes();
#endif
    }
    private void LocalNotificationRegisterAndroid() {
        QuaneRen.Log("LocalNotificationRegisterAndroid");
#if USE_ANDRIOD_PUSH_NOTIFICATION
        AndroidPushNotification.NotificationServices.RegisterForLocalNotificationTypes(massPackConfig_.GoogleCloudMessagingSenderId_, isPushNotificationAvailable());
#endif
    }

    private void PushNotificationClearNotifiactionsAndroid() {
        QuaneRen.Log("PushNotificationClearNotifiactionsAndroid");
#if USE_ANDRIOD_PUSH_NOTIFICATION
        AndroidPushNotification.NotificationServices.ClearRemoteNotifications();
#endif
    }
    private void LocalNotificationClearNotifiactionsAndroid() {
        QuaneRen.Log("LocalNotificationClearNotifiactionsAndroid");
#if USE_ANDRIOD_PUSH_NOTIFICATION
        AndroidPushNotification.NotificationServices.ClearLocalNotifications();
        ResetAppBadgeIconAndroid();
#endif
    }
    private void ResetAppBadgeIconAndroid() {
    }

    /// <summary>
    /// Notification android push function
    /// </summary>
    public void AndroidPushNotificationSetDeviceToken(string deviceToken) {
        QuaneRen.Log("AndroidPushNotificationSetDeviceToken deviceToken: " + deviceToken);
        if (!string.IsNullOrEmpty(deviceToken)) {
#if USE_ANDRIOD_PUSH_NOTIFICATION
            AndroidPushNotification.NotificationServices.deviceToken = deviceToken;
#endif
        }
    }
    private void PushNotificationIdRefreshAndroid() {
#if USE_ANDRIOD_PUSH_NOTIFICATION
        string device_id = AndroidPushNotification.NotificationServices.deviceToken;
        if (!string.IsNullOrEmpty(device_id)) {
            SetPushNotificationId(device_id);
        }
#endif
    }

    private void _LocalNotificationSendMessageAndroid(string _message, int _seconds, string _sound, int _badge) {
        QuaneRen.Log("_LocalNotificationSendMessageIphone _message: " + _message + " _seconds: " + _seconds + " _sound: " + _sound + " _badge: " + _badge);
        string sound = massPackConfig_.GetNotificationSoundName(_sound, deviceData_.platform_);
#if USE_ANDRIOD_PUSH_NOTIFICATION
        AndroidPushNotification.NotificationServices.ScheduleLocalNotification(_message, _seconds, sound, _badge);
#endif
    }
    private void _LocalNotificationSendMessageWithIdAndroid(int _id, string _message, int _seconds, string _sound, int _badge) {
        QuaneRen.Log("_LocalNotificationSendMessageIphone _message: " + _message + " _seconds: " + _seconds + " _sound: " + _sound + " _badge: " + _badge);
        string sound = massPackConfig_.GetNotificationSoundName(_sound, deviceData_.platform_);
#if USE_ANDRIOD_PUSH_NOTIFICATION
        AndroidPushNotification.NotificationServices.ScheduleLocalNotificationWithId(_id, _message, _seconds, sound, _badge);
#endif
    }

    private void _LocalNotificationCancelMessageWithIdAndroid(int _id) {
#if USE_ANDRIOD_PUSH_NOTIFICATION
        AndroidPushNotification.NotificationServices.CancelLocalNotificationWithId(_id);
#endif
    }

    #endregion

    #region AMAZON AMAZON ADM
    private void PushNotificationRegisterAmazon() {
        QuaneRen.Log("PushNotificationRegisterAmazon");
    }
    private void LocalNotificationRegisterAmazon() {
        QuaneRen.Log("LocalNotificationRegisterAmazon");
        #if USE_AMAZON_PUSH_NOTIFICATION
        AmazonPushNotification.NotificationServices.RegisterForLocalNotificationTypes("TODO", isPushNotificationAvailable());
        #endif
    }

    private void PushNotificationClearNotifiactionsAmazon() {
        QuaneRen.Log("PushNotificationClearNotifiactionsAmazon");
        #if USE_AMAZON_PUSH_NOTIFICATION
        AmazonPushNotification.NotificationServices.ClearRemoteNotifications();
        #endif
    }
    private void LocalNotificationClearNotifiactionsAmazon() {
        QuaneRen.Log("LocalNotificationClearNotifiactionsAmazon");
        #if USE_AMAZON_PUSH_NOTIFICATION
        AmazonPushNotification.NotificationServices.ClearLocalNotifications();
        ResetAppBadgeIconAmazon();
        #endif
    }
    private void ResetAppBadgeIconAmazon() {
    }



    /// <summary>
    /// Notification amazon push function
    /// </summary>
    public void AmazonPushNotificationSetDeviceToken(string deviceToken) {
        QuaneRen.Log("AmazonPushNotificationSetDeviceToken deviceToken: " + deviceToken);
        if (!string.IsNullOrEmpty(deviceToken)) {
#if USE_AMAZON_PUSH_NOTIFICATION
            AmazonPushNotification.NotificationServices.deviceToken = deviceToken;
#endif
        }
    }
    private void PushNotificationIdRefreshAmazon() {
#if USE_AMAZON_PUSH_NOTIFICATION
        string device_id = AmazonPushNotification.NotificationServices.deviceToken;
        if (!string.IsNullOrEmpty(device_id)) {
            SetPushNotificationId(device_id);
        }
#endif
    }

    private void _LocalNotificationSendMessageAmazon(string _message, int _seconds, string _sound, int _badge) {
        QuaneRen.Log("_LocalNotificationSendMessageIphone _message: " + _message + " _seconds: " + _seconds + " _sound: " + _sound + " _badge: " + _badge);
        string sound = massPackConfig_.GetNotificationSoundName(_sound, deviceData_.platform_);
        #if USE_AMAZON_PUSH_NOTIFICATION
        AmazonPushNotification.NotificationServices.ScheduleLocalNotification(_message, _seconds, sound, _badge);
        #endif
    }
    private void _LocalNotificationSendMessageWithIdAmazon(int _id, string _message, int _seconds, string _sound, int _badge) {
        QuaneRen.Log("_LocalNotificationSendMessageIphone _message: " + _message + " _seconds: " + _seconds + " _sound: " + _sound + " _badge: " + _badge);
        string sound = massPackConfig_.GetNotificationSoundName(_sound, deviceData_.platform_);
        #if USE_AMAZON_PUSH_NOTIFICATION
        AmazonPushNotification.NotificationServices.ScheduleLocalNotificationWithId(_id, _message, _seconds, sound, _badge);
        #endif
    }

    private void _LocalNotificationCancelMessageWithIdAmazon(int _id) {
        #if USE_AMAZON_PUSH_NOTIFICATION
        AmazonPushNotification.NotificationServices.CancelLocalNotificationWithId(_id);
        #endif
    }

    #endregion


    #endregion






    //--------------------------------//
    // FACEBOOK
    //--------------------------------//
    #region FACEBOOK

    private bool isFacebookInitialized_;

    private void InitializeFacebook() {
        if (massPackConfig_ != null) {
            InitializePlatformFacebook();
        }
    }
    private void InitializePlatformFacebook() {
        FacebookInit();
    }
    public static bool isFacebookLoggedIn() {
        MassPack massPack = MassPack.Instance;
        if (massPack.isFacebookInitialized_) {
            return FB.IsLoggedIn;
        }
        return false;
    }
    public static string FacebookUserId() {
        if (FB.IsLoggedIn) {
            return FB.UserId;
        }
        return null;
    }
    public static string FacebookGetProfilePhotoUrl(string _facebookId, string _photoType = "normal") {
        if (!string.IsNullOrEmpty(_facebookId)) {
            return "https://graph.facebook.com/" + _facebookId + "/picture?type=" + _photoType;
        }
        return null;
    }





    #region FACEBOOK INIT
    private void _FBInitCompleted() {
        isFacebookInitialized_ = true;

        EventMassPackFacebookInitSuccess();
    }


    private event Action eventsMassPackFacebookInitSuccess_;
    private event Action<int> eventsMassPackFacebookInitError_;
    private void EventMassPackFacebookInitSuccess() {
        if (eventsMassPackFacebookInitSuccess_ != null) {
            eventsMassPackFacebookInitSuccess_();
        }
    }
    private void EventMassPackFacebookInitError(int _errorCode) {
        if (eventsMassPackFacebookInitError_ != null) {
            eventsMassPackFacebookInitError_(_errorCode);
        }
    }
    /// <summary>
    /// Facebook events
    /// eventsMassPackFacebookInitSuccess callback ()
    /// eventsMassPackFacebookInitError callback ()
    /// </summary>
    public static void FacebookInit(Action _successAction = null, Action<int> _errorAction = null) {
        MassPack massPack = MassPack.Instance;
        massPack.eventsMassPackFacebookInitSuccess_ = _successAction;
        massPack.eventsMassPackFacebookInitError_ = _errorAction;

        if (!massPack.massPackConfig_.isFacebookEnabled()) {
            massPack.EventMassPackFacebookInitError(0);
            return;
        }

        FB.Init(massPack._FBInitCompleted, null);
    }
    #endregion


    #region FACEBOOK INVITE
    private void _FBLoginCallback(FBResult result) {
        if (FB.IsLoggedIn) {
            GetFacebookUserPermissions();

            EventMassPackFacebookLoginSuccess();

            FacebookInvite(massPackConfig_.GetFacebookInviteTitle(), massPackConfig_.GetFacebookInviteMessage());
        } else {
            EventMassPackFacebookLoginError(0);
        }
    }
    #endregion


    #region FACEBOOK LOGIN
    public string _GetFacebookInviteTitle() {
        return massPackConfig_.GetFacebookInviteTitle();
    }
    /// <summary>
    /// Facebook function
    /// </summary>
    public static string GetFacebookInviteTitle() {
        return MassPack.Instance._GetFacebookInviteTitle();
    }

    public string _GetFacebookInviteMessage() {
        return massPackConfig_.GetFacebookInviteMessage();
    }
    /// <summary>
    /// Facebook function
    /// </summary>
    public static string GetFacebookInviteMessage() {
        return MassPack.Instance._GetFacebookInviteMessage();
    }


    /// <summary>
    /// Facebook function
    /// </summary>
    public static string GetFacebookUserId() {
        MassPack massPack = MassPack.Instance;
        if (!massPack.isFacebookInitialized_) {
            return string.Empty;
        }
        if (FB.IsLoggedIn) {
            return FB.UserId;
        }
        return string.Empty;
    }


    private event Action eventsMassPackFacebookLoginSuccess_;
    private event Action<int> eventsMassPackFacebookLoginError_;
    private void EventMassPackFacebookLoginSuccess() {
        if (eventsMassPackFacebookLoginSuccess_ != null) {
            eventsMassPackFacebookLoginSuccess_();
        }
    }
    private void EventMassPackFacebookLoginError(int _errorCode) {
        if (eventsMassPackFacebookLoginError_ != null) {
            eventsMassPackFacebookLoginError_(_errorCode);
        }
    }
    /// <summary>
    /// Facebook events
    /// eventsMassPackFacebookLoginSuccess callback ()
    /// eventsMassPackFacebookLoginError callback ()
    /// </summary>
    public static void FacebookLogin(Action _successAction = null, Action<int> _errorAction = null) {
        MassPack massPack = MassPack.Instance;
        massPack.eventsMassPackFacebookLoginSuccess_ = _successAction;
        massPack.eventsMassPackFacebookLoginError_ = _errorAction;

        if (!massPack.isFacebookInitialized_) {
            massPack.EventMassPackFacebookLoginError(0);
            return ;
        }

        if (FB.IsLoggedIn) {
            GetFacebookUserPermissions();
            massPack.EventMassPackFacebookLoginSuccess();
        } else {
            FB.Login(massPack.massPackConfig_.GetFacebookPermissions(), massPack._FBLoginCallback);
        }
    }
    #endregion


    #region FACEBOOK LOGOUT
    private event Action eventsMassPackFacebookLogoutSuccess_;
    private void EventMassPackFacebookLogoutSuccess() {
        if (eventsMassPackFacebookLogoutSuccess_ != null) {
            eventsMassPackFacebookLogoutSuccess_();
        }
    }
    /// <summary>
    /// Facebook events
    /// eventsMassPackFacebookLogoutSuccess callback ()
    /// </summary>
    public static void FacebookLogout(Action _successAction = null) {
        MassPack massPack = MassPack.Instance;

        if (!massPack.isFacebookInitialized_) {
            return;
        }

        massPack.eventsMassPackFacebookLogoutSuccess_ = _successAction;

        if (!FB.IsLoggedIn) {
            massPack.EventMassPackFacebookLogoutSuccess();
        } else {
            FB.Logout();
            massPack.EventMassPackFacebookLogoutSuccess();
        }
    }
    #endregion



    #region FACEBOOK SEND SCORE
    /// <summary>
    /// Facebook function
    /// </summary>
    public static void FacebookSendScore(string _id, long _score) {
        MassPack massPack = MassPack.Instance;

        if (!massPack.isFacebookInitialized_) {
            QuaneRen.Log("FacebookSendScore facebook not initialized");
            return;
        }
        if (!_id.Equals(massPack.massPackConfig_.FacebookScoreLeaderboardId_)) {
            QuaneRen.Log("FacebookSendScore id not match");
            return ;
        }
        if (_score <= 0) {
            return ;
        }

        if (FB.IsLoggedIn) {
            if (IsFacebookUserPermission("publish_actions")) {
                Dictionary<string, string> sendScoresDictionary = new Dictionary<string, string>();
                sendScoresDictionary["score"] = _score.ToString();
                FB.API("/me/scores", Facebook.HttpMethod.POST, (FBResult r) => {
                    QuaneRen.Log("Result: " + r.Text);
                }, sendScoresDictionary);
            } else {
                QuaneRen.Log("FacebookSendScore publish_actions not available");
            }
        } else {
            QuaneRen.Log("FacebookSendScore not logged in");
        }
    }
    #endregion

    #region FACEBOOK GET FRIEND SCORES
    private void _FBGetFriendsScoresCallback(FBResult _result) {
        if (!string.IsNullOrEmpty(_result.Error)) {
            EventMassPackFacebookGetFriendsScoresError(10);
        } else {
            List<FacebookFriendScore> friendScoreList = new List<FacebookFriendScore>();

            Dictionary<string, object> dict = Json.Deserialize(_result.Text) as Dictionary<string, object>;
            if (dict != null) {
                object tmp_data = QuaneRen.GetObjectFromDictionary(dict, "data");
                if (tmp_data != null) {
                    List<object> objectList = tmp_data as List<object>;

                    foreach (var value in objectList) {
                        FacebookFriendScore friendScore = new FacebookFriendScore();

                        Dictionary<string, object> scoreDict = value as Dictionary<string, object>;

                        object tmp_user = QuaneRen.GetObjectFromDictionary(scoreDict, "user");
                        if (tmp_user != null) {
                            Dictionary<string, object> userDict = tmp_user as Dictionary<string, object>;
                            friendScore.id_ = QuaneRen.GetStringValueFromDictionary(userDict, "id");
                            friendScore.name_ = QuaneRen.GetStringValueFromDictionary(userDict, "name");
                        }
                        friendScore.score_ = QuaneRen.GetLongValueFromDictionary(scoreDict, "score");

                        friendScoreList.Add(friendScore);
                    }
                }
            }
            EventMassPackFacebookGetFriendsScoresSuccess(friendScoreList);
        }
    }

    public class FacebookFriendScore {
        public string id_;
        public string name_;
        public long score_;
    }

    private event Action<List<FacebookFriendScore>> eventsMassPackFacebookGetFriendsScoresSuccess_;
    private event Action<int> eventsMassPackFacebookGetFriendsScoresError_;
    private void EventMassPackFacebookGetFriendsScoresSuccess(List<FacebookFriendScore> _friendScoreList) {
        if (eventsMassPackFacebookGetFriendsScoresSuccess_ != null) {
            eventsMassPackFacebookGetFriendsScoresSuccess_(_friendScoreList);
        }
    }
    private void EventMassPackFacebookGetFriendsScoresError(int _errorCode) {
        if (eventsMassPackFacebookGetFriendsScoresError_ != null) {
            eventsMassPackFacebookGetFriendsScoresError_(_errorCode);
        }
    }
    /// <summary>
    /// Facebook events
    /// eventsMassPackFacebookGetFriendsScoresSuccess callback (List<FacebookFriendScore> _friendScoreList)
    /// eventsMassPackFacebookGetFriendsScoresError callback (int _errorCode)
    /// </summary>
    public static void FacebookGetFriendsScores(Action<List<FacebookFriendScore>> _successAction = null, Action<int> _errorAction = null) {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackFacebookGetFriendsScoresSuccess_ = _successAction;
        massPack.eventsMassPackFacebookGetFriendsScoresError_ = _errorAction;

        if (!massPack.isFacebookInitialized_) {
            massPack.EventMassPackFacebookGetFriendsScoresError(0);
            return;
        }

        if (FB.IsLoggedIn) {
            GetFacebookUserPermissions();
            if (IsFacebookUserPermission("user_friends")) {

                FB.API("/" + massPack.massPackConfig_.FacebookAppId_ + "/scores", Facebook.HttpMethod.GET, massPack._FBGetFriendsScoresCallback);
            } else {
                massPack.EventMassPackFacebookGetFriendsScoresError(10);
            }
        } else {
            massPack.EventMassPackFacebookGetFriendsScoresError(0);
        }
    }
    #endregion


    #region FACEBOOK INVITE
    private void _FacebookInviteCallback(FBResult _result) {
        if (!string.IsNullOrEmpty(_result.Error)) {
            QuaneRen.Log("Error Response:\n" + _result.Error);
            EventMassPackFacebookInviteError(10);
        } else {
            QuaneRen.Log("_FacebookInviteCallback Response:\n" + _result.Text);

            Dictionary<string, object> dict = Json.Deserialize(_result.Text) as Dictionary<string, object>;
            if (dict == null) {
                EventMassPackFacebookInviteError(40);
            } else {
                object tmp_cancelled = QuaneRen.GetObjectFromDictionary(dict, "cancelled");
                object tmp_request = QuaneRen.GetObjectFromDictionary(dict, "request");

                if (tmp_cancelled != null) {
                    // cancelled by the user.
                    EventMassPackFacebookInviteError(20);
                } else if (tmp_request != null) {
                    EventMassPackFacebookInviteSuccess();
                } else {
                    EventMassPackFacebookInviteError(30);
                }
            }
        }
    }
    private string facebookMessageText_ = string.Empty;
    private string facebookTitleText_ = string.Empty;
    private event Action eventsMassPackFacebookInviteSuccess_;
    private event Action<int> eventsMassPackFacebookInviteError_;
    private void EventMassPackFacebookInviteSuccess() {
        if (eventsMassPackFacebookInviteSuccess_ != null) {
            eventsMassPackFacebookInviteSuccess_();
        }
    }
    private void EventMassPackFacebookInviteError(int _errorCode) {
        if (eventsMassPackFacebookInviteError_ != null) {
            eventsMassPackFacebookInviteError_(_errorCode);
        }
    }

    private void FacebookInviteMessage(object _toObject, object _requestObject) {
        if (_toObject == null) {
            EventMassPackFacebookInviteError(40);
            return;
        }

        List<object> objectList = _toObject as List<object>;
        if (objectList != null) {
            List<string> to_list = new List<string>();

            foreach (var value in objectList) {
                string to_value = "" + value;
                if (!string.IsNullOrEmpty(to_value)) {
                    to_list.Add(to_value);
                }
            }

            if (to_list.Count == 0) {
                EventMassPackFacebookInviteError(60);
            } else {
                FB.AppRequest(facebookMessageText_, to_list.ToArray(), null, null, null, string.Empty, facebookTitleText_, _FacebookInviteCallbackMessage);
            }
        } else {
            EventMassPackFacebookInviteError(50);
        }
    }

    private void _FacebookInviteCallbackMessage(FBResult _result) {
        if (!string.IsNullOrEmpty(_result.Error)) {
            QuaneRen.Log("Error Response:\n" + _result.Error);
            EventMassPackFacebookInviteError(70);
        } else {
            EventMassPackFacebookInviteSuccess();
        }
    }

    /// <summary>
    /// Facebook events
    /// eventsMassPackFacebookInviteSuccess callback ()
    /// eventsMassPackFacebookInviteError callback (int _errorCode)
    /// </summary>
    public static void FacebookInvite(string _title, string _message, Action _successAction = null, Action<int> _errorAction = null) {
        MassPack massPack = MassPack.Instance;
        massPack.eventsMassPackFacebookInviteSuccess_ = _successAction;
        massPack.eventsMassPackFacebookInviteError_ = _errorAction;

        if (!massPack.isFacebookInitialized_) {
            massPack.EventMassPackFacebookInviteError(0);
            return;
        }

        if (FB.IsLoggedIn) {
            massPack.facebookTitleText_ = _title;
            massPack.facebookMessageText_ = _message;
            FB.AppRequest(_message, null, null, null, null, string.Empty, _title, massPack._FacebookInviteCallback);
        } else {
            massPack.EventMassPackFacebookInviteError(0);
        }
    }
    #endregion


    #region FACEBOOK GET PROFILE PHOTO
    private event Action<string, Texture> eventsMassPackFacebookGetProfilePhotoSuccess_;
    private event Action<string, int> eventsMassPackFacebookGetProfilePhotoError_;
    private void EventMassPackFacebookGetProfilePhotoSuccess(string _id, Texture _photo) {
        if (eventsMassPackFacebookGetProfilePhotoSuccess_ != null) {
            eventsMassPackFacebookGetProfilePhotoSuccess_(_id, _photo);
        }
    }
    private void EventMassPackFacebookGetProfilePhotoError(string _id, int _errorCode) {
        if (eventsMassPackFacebookGetProfilePhotoError_ != null) {
            eventsMassPackFacebookGetProfilePhotoError_(_id, _errorCode);
        }
    }
    /// <summary>
    /// Facebook events
    /// eventsMassPackFacebookGetProfilePhotoSuccess callback (string _id, Texture _photo)
    /// eventsMassPackFacebookGetProfilePhotoError callback (string _id, int _errorCode)
    /// </summary>
    public static void FacebookGetProfilePhoto(string _id, Action<string, Texture> _successAction = null, Action<string, int> _errorAction = null) {
        MassPack massPack = MassPack.Instance;
        massPack.eventsMassPackFacebookGetProfilePhotoSuccess_ = _successAction;
        massPack.eventsMassPackFacebookGetProfilePhotoError_ = _errorAction;

        if (!massPack.isFacebookInitialized_) {
            massPack.EventMassPackFacebookGetProfilePhotoError(_id, 0);
            return ;
        }

        massPack._FacebookGetProfilePhoto(_id);
    }

    private void _FacebookGetProfilePhoto(string _id) {
        string photourl = FacebookGetProfilePhotoUrl(_id);
        if (string.IsNullOrEmpty(photourl)) {
            EventMassPackFacebookGetProfilePhotoError(_id, 0);
            return;
        }

        WWW www = new WWW(photourl);
        StartCoroutine(QuaneRen.WaitForRequest(www, _FacebookGetProfilePhotoResult, _id));
    }

    private void _FacebookGetProfilePhotoResult(FBResult _result, string _id) {
        if (!string.IsNullOrEmpty(_result.Error)) {
            EventMassPackFacebookGetProfilePhotoError(_id, 10);
        } else if(_result.Texture != null) {
            EventMassPackFacebookGetProfilePhotoSuccess(_id, _result.Texture);
        } else {
            EventMassPackFacebookGetProfilePhotoError(_id, 20);
        }
    }
    #endregion


    #region FACEBOOK USER PERMISSIONS
    private static Dictionary<string, bool> userFacebookPermissions_ = new Dictionary<string, bool>();

    /// <summary>
    /// Facebook function
    /// </summary>
    public static bool IsFacebookUserPermission(string _permission) {
        return MassPack.Instance._IsFacebookUserPermission(_permission);
    }

    private bool _IsFacebookUserPermission(string _permission) {
        bool _returnValue = false;
        if (userFacebookPermissions_.TryGetValue(_permission, out _returnValue)) {
            return _returnValue;
        }
        return false;
    }
    /// <summary>
    /// Facebook function
    /// </summary>
    public static void GetFacebookUserPermissions() {
        MassPack.Instance._GetFacebookUserPermissions();
    }

    private void _GetFacebookUserPermissions() {
        if (!isFacebookInitialized_) {
            return ;
        }
        if (FB.IsLoggedIn) {
            FB.API("/me/permissions", Facebook.HttpMethod.GET, (FBResult result) => {
                if (!string.IsNullOrEmpty(result.Error)) {
                    QuaneRen.Log("Error getting FB permissions: " + result.Error);
                } else {
                    QuaneRen.Log("Success getting FB permissions: " + result.Text);

                    var jsonResults = Json.Deserialize(result.Text) as Dictionary<string, object>;
                    
                    var permissionList = jsonResults["data"] as List<object>;

                    userFacebookPermissions_ = new Dictionary<string, bool>();

                    foreach (var permissionItem in permissionList) {
                        Dictionary<string, object> permissionStatus = permissionItem as Dictionary<string, object>;

                        string permission = QuaneRen.GetStringValueFromDictionary(permissionStatus, "permission");
                        string status = QuaneRen.GetStringValueFromDictionary(permissionStatus, "status");

                        if (string.IsNullOrEmpty(permission) || string.IsNullOrEmpty(status)) {
                            continue;
                        } else if (status.Equals("granted")) {
                            userFacebookPermissions_.Add(permission, true);
                            QuaneRen.Log("Permission " + permission + " is granted.");
                        } else {
                            userFacebookPermissions_.Add(permission, false);
                            QuaneRen.Log("Permission " + permission + " is failed.");
                        }
                    }
                }
            }, null);
        }
    }
    #endregion


    #endregion






    //--------------------------------//
    // TAPJOY
    //--------------------------------//
    #region TAPJOY


    #region TAPJOY CONFIG
    private bool tapjoyMute_;
    private float tapjoyMuteVolume_;
    private int tapjoyPointsToSpend_;

    private void InitializeTapjoy() {
        if (massPackConfig_ != null) {
            InitializePlatformTapjoy();
        }
    }

    private void CreateTapjoySingleton() {
        TapjoyPlugin[] objects = FindObjectsOfType(typeof(TapjoyPlugin)) as TapjoyPlugin[];
        if (objects.Length == 0) {
            GameObject singleton = new GameObject(typeof(TapjoyPlugin).Name, typeof(TapjoyPlugin));
            singleton.transform.SetParent(transform);
            DontDestroyOnLoad(singleton);
        }
    }

    private const string TAPJOY_ENABLE_LOGGING_IOS = "TJC_OPTION_ENABLE_LOGGING";
    private const string TAPJOY_ENABLE_LOGGING_ANDROID = "enable_logging";
    private void InitializePlatformTapjoy() {
        if (isTapjoyAvailable()) {
            CreateTapjoySingleton();

            if (Application.platform == RuntimePlatform.Android) {
                AndroidJNI.AttachCurrentThread();
            }

            Dictionary<string, object> flags = new Dictionary<string, object>();
            if (Application.platform == RuntimePlatform.Android) {
                flags.Add(TAPJOY_ENABLE_LOGGING_ANDROID, true);
            } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                flags.Add(TAPJOY_ENABLE_LOGGING_IOS, true);
                flags.Add("TJC_OPTION_COLLECT_MAC_ADDRESS", "1");
            }
            tapjoyFreeCoinsState_ = FreeCoinsState.LOADING;
            #if USE_TAPJOY
            TapjoyPlugin.RequestTapjoyConnect(massPackConfig_.GetTapjoyAppId(deviceData_.platform_), massPackConfig_.GetTapjoyAppSecret(deviceData_.platform_), flags);
            #endif
        }
    }

    private bool isTapjoyAvailable() {
        return (massPackConfig_.isTapjoyEnabled());
    }

    private void OnEnableTapjoy() {
        if (!isTapjoyAvailable()) {
            return;
        }
        RemoveTapjoyListeners();
        AddTapjoyListeners();
    }
    private void OnDisableTapjoy() {
        if (!isTapjoyAvailable()) {
            return;
        }
        RemoveTapjoyListeners();
    }

    private void AddTapjoyListeners() {
        #if USE_TAPJOY
        TapjoyPlugin.connectCallSucceeded += _Tapjoy_HandleTapjoyConnectSuccess;
        TapjoyPlugin.connectCallFailed += _Tapjoy_HandleTapjoyConnectFailed;
        
        TapjoyPlugin.getTapPointsSucceeded += _Tapjoy_HandleGetTapPointsSucceeded;
        TapjoyPlugin.getTapPointsFailed += _Tapjoy_HandleGetTapPointsFailed;
        
        TapjoyPlugin.spendTapPointsSucceeded += _Tapjoy_HandleSpendTapPointsSucceeded;
        TapjoyPlugin.spendTapPointsFailed += _Tapjoy_HandleSpendTapPointsFailed;
        
        TapjoyPlugin.awardTapPointsSucceeded += _Tapjoy_HandleAwardTapPointsSucceeded;
        TapjoyPlugin.awardTapPointsFailed += _Tapjoy_HandleAwardTapPointsFailed;
        
        TapjoyPlugin.tapPointsEarned += _Tapjoy_HandleTapPointsEarned;
        
        TapjoyPlugin.getFullScreenAdSucceeded += _Tapjoy_HandleGetFullScreenAdSucceeded;
        TapjoyPlugin.getFullScreenAdFailed += _Tapjoy_HandleGetFullScreenAdFailed;
        
        TapjoyPlugin.videoAdStarted += _Tapjoy_HandleVideoAdStarted;
        TapjoyPlugin.videoAdFailed += _Tapjoy_HandleVideoAdFailed;
        TapjoyPlugin.videoAdCompleted += _Tapjoy_HandleVideoAdCompleted;
        
        TapjoyPlugin.viewOpened += _Tapjoy_HandleViewOpened;
        TapjoyPlugin.viewClosed += _Tapjoy_HandleViewClosed;

        TapjoyPlugin.showOffersFailed += _Tapjoy_HandleShowOffersFailed;
        #endif
    }
    private void RemoveTapjoyListeners() {
        #if USE_TAPJOY
        TapjoyPlugin.connectCallSucceeded -= _Tapjoy_HandleTapjoyConnectSuccess;
        TapjoyPlugin.connectCallFailed -= _Tapjoy_HandleTapjoyConnectFailed;

        TapjoyPlugin.getTapPointsSucceeded -= _Tapjoy_HandleGetTapPointsSucceeded;
        TapjoyPlugin.getTapPointsFailed -= _Tapjoy_HandleGetTapPointsFailed;
        
        TapjoyPlugin.spendTapPointsSucceeded -= _Tapjoy_HandleSpendTapPointsSucceeded;
        TapjoyPlugin.spendTapPointsFailed -= _Tapjoy_HandleSpendTapPointsFailed;
        
        TapjoyPlugin.awardTapPointsSucceeded -= _Tapjoy_HandleAwardTapPointsSucceeded;
        TapjoyPlugin.awardTapPointsFailed -= _Tapjoy_HandleAwardTapPointsFailed;
        
        TapjoyPlugin.tapPointsEarned -= _Tapjoy_HandleTapPointsEarned;
        
        TapjoyPlugin.getFullScreenAdSucceeded -= _Tapjoy_HandleGetFullScreenAdSucceeded;
        TapjoyPlugin.getFullScreenAdFailed -= _Tapjoy_HandleGetFullScreenAdFailed;
        
        TapjoyPlugin.videoAdStarted -= _Tapjoy_HandleVideoAdStarted;
        TapjoyPlugin.videoAdFailed -= _Tapjoy_HandleVideoAdFailed;
        TapjoyPlugin.videoAdCompleted -= _Tapjoy_HandleVideoAdCompleted;
        
        TapjoyPlugin.viewOpened -= _Tapjoy_HandleViewOpened;
        TapjoyPlugin.viewClosed -= _Tapjoy_HandleViewClosed;

        TapjoyPlugin.showOffersFailed -= _Tapjoy_HandleShowOffersFailed;
        #endif
    }
    #endregion

    #region TAPJOY EVENTS
    void TapjoyEnableSound() {
        if (tapjoyMute_) {
            tapjoyMute_ = false;
            AudioListener.volume = tapjoyMuteVolume_;
        }
    }

    void TapjoyDisableSound() {
        if (!tapjoyMute_) {
            tapjoyMuteVolume_ = AudioListener.volume;
            tapjoyMute_ = true;
            AudioListener.volume = 0.0f;
        }
    }

    public void _Tapjoy_HandleTapjoyConnectSuccess() {
        QuaneRen.Log("C#: _Tapjoy_HandleTapjoyConnectSuccess");
        tapjoyFreeCoinsState_ = FreeCoinsState.LOADED;
    }
    public void _Tapjoy_HandleTapjoyConnectFailed() {
        QuaneRen.Log("C#: _Tapjoy_HandleTapjoyConnectFailed");
        tapjoyFreeCoinsState_ = FreeCoinsState.NOT_LOADED;
    }

    private void _Tapjoy_HandleGetTapPointsSucceeded(int points) {
        QuaneRen.Log("C#: _Tapjoy_HandleGetTapPointsSucceeded: " + points);
        if (points > 0) {
            tapjoyPointsToSpend_ = points;
            #if USE_TAPJOY
            TapjoyPlugin.SpendTapPoints(points);
            #endif
        }
    }
    public void _Tapjoy_HandleGetTapPointsFailed() {
        QuaneRen.Log("C#: _Tapjoy_HandleGetTapPointsFailed");
    }
    
    public void _Tapjoy_HandleSpendTapPointsSucceeded(int points) {
        #if USE_TAPJOY
        QuaneRen.Log("C#: _Tapjoy_HandleSpendTapPointsSucceeded: " + points + " Total TapPoints: " + TapjoyPlugin.QueryTapPoints() + " tapjoyPointsToSpend_: " + tapjoyPointsToSpend_);
        #endif
        if (tapjoyPointsToSpend_ > 0) {
            EventMassPackFreeCoinsShowSuccess(tapjoyPointsToSpend_);
        }
    }
    public void _Tapjoy_HandleSpendTapPointsFailed() {
        QuaneRen.Log("C#: _Tapjoy_HandleSpendTapPointsFailed");
    }
    
    public void _Tapjoy_HandleAwardTapPointsSucceeded() {
        #if USE_TAPJOY
        QuaneRen.Log("C#: _Tapjoy_HandleAwardTapPointsSucceeded Total TapPoints: " + TapjoyPlugin.QueryTapPoints());
        #endif
    }
    public void _Tapjoy_HandleAwardTapPointsFailed() {
        QuaneRen.Log("C#: _Tapjoy_HandleAwardTapPointsFailed");
    }
    
    public void _Tapjoy_HandleTapPointsEarned(int points) {
        QuaneRen.Log("C#: _Tapjoy_CurrencyEarned: " + points);
    }

    public void _Tapjoy_HandleGetFullScreenAdSucceeded() {
        QuaneRen.Log("C#: _Tapjoy_HandleGetFullScreenAdSucceeded");
    }
    public void _Tapjoy_HandleGetFullScreenAdFailed() {
        QuaneRen.Log("C#: _Tapjoy_HandleGetFullScreenAdFailed");
    }
    
    public void _Tapjoy_HandleVideoAdStarted() {
        QuaneRen.Log("C#: _Tapjoy_HandleVideoAdStarted");
    }
    public void _Tapjoy_HandleVideoAdFailed() {
        QuaneRen.Log("C#: _Tapjoy_HandleVideoAdFailed");
    }
    public void _Tapjoy_HandleVideoAdCompleted() {
        QuaneRen.Log("C#: _Tapjoy_HandleVideoAdCompleted");
    }
    
    public void _Tapjoy_HandleViewOpened(TapjoyViewType viewType) {
        QuaneRen.Log("C#: _Tapjoy_HandleViewOpened");
        TapjoyDisableSound();
    }
    public void _Tapjoy_HandleViewClosed(TapjoyViewType viewType) {
        TapjoyEnableSound();
        QuaneRen.Log("C#: _Tapjoy_HandleViewClosed");
        #if USE_TAPJOY
        TapjoyPlugin.GetTapPoints();
        #endif
        freeCoinsAdWatched(FreeCoinsType.TAPJOY);
        EventMassPackFreeCoinsShowClose(30);
    }
    
    public void _Tapjoy_HandleShowOffersFailed() {
        QuaneRen.Log("C#: _Tapjoy_HandleShowOffersFailed");
        EventMassPackFreeCoinsShowError(-1);
    }
    #endregion

    #region TAPJOY STATE
    /// <summary>
    /// Tapjoy function
    /// </summary>
    public static bool TapjoyFreeCoinsInitialize() {

        MassPack massPack = MassPack.Instance;

        if (massPack.isTapjoyAvailable()) {
            switch (massPack.tapjoyFreeCoinsState_) {
            case FreeCoinsState.NOT_LOADED:
                massPack.InitializeTapjoy();
                return true;
            case FreeCoinsState.LOADING:
                QuaneRen.Log("TapjoyFreeCoinsInitialize FreeCoinsState.LOADING");
                return false;
            case FreeCoinsState.LOADED:
                QuaneRen.Log("TapjoyFreeCoinsInitialize FreeCoinsState.LOADED");
                return false;
            case FreeCoinsState.SHOWING:
                return true;
            }
        } else {
            QuaneRen.Log("TapjoyFreeCoinsInitialize !isTapjoyAvailable");
        }
        return false;
    }
    /// <summary>
    /// Tapjoy function
    /// </summary>
    public static bool TapjoyFreeCoinsShow() {

        MassPack massPack = MassPack.Instance;

        if (!massPack.isTapjoyAvailable()) {
            QuaneRen.Log("TapjoyFreeCoinsShow !isTapjoyAvailable");
            return false;
        }

        if (massPack.tapjoyFreeCoinsState_ == FreeCoinsState.LOADED) {
            #if USE_TAPJOY
            TapjoyPlugin.ShowOffers();
            #endif
            return true;
        }

        if (massPack.tapjoyFreeCoinsState_ == FreeCoinsState.SHOWING || massPack.tapjoyFreeCoinsState_ == FreeCoinsState.NOT_LOADED) {
            QuaneRen.Log("TapjoyFreeCoinsShow initialize again");
            FreeCoinsInitialize();
        } else {
            QuaneRen.Log("TapjoyFreeCoinsShow FreeCoinsState.LOADING");
        }
        return false;
    }
    #endregion

    #region TAPJOY PAY PER EACCAGMENT
    private void _TapjoyPayPerEngagmentAction(string _actionId) {
        if (!isTapjoyAvailable()) {
            QuaneRen.Log("_TapjoyPayPerEngagmentAction isTapjoyAvailable not");
            return;
        }
        string tapjoyActionId = massPackConfig_.GetTapjoyActionId(_actionId, deviceData_.platform_);
        if (string.IsNullOrEmpty(tapjoyActionId)) {
            QuaneRen.Log("_TapjoyPayPerEngagmentAction _tapjoyActionId is null");
            return;
        }
        QuaneRen.Log("_TapjoyPayPerEngagmentAction _tapjoyActionId: " + tapjoyActionId);
        #if USE_TAPJOY
        TapjoyPlugin.ActionComplete(tapjoyActionId);
        #endif
    }
    /// <summary>
    /// Tapjoy function
    /// </summary>
    public static void PayPerEngagmentAction(string _actionId) {
        MassPack massPack = MassPack.Instance;
        massPack._TapjoyPayPerEngagmentAction(_actionId);
    }
    #endregion

    #endregion






    //--------------------------------//
    // DOWNLOAD ASSET BUNDLE
    //--------------------------------//
    #region DOWNLOAD ASSET BUNDLE

    private event Action<string, AssetBundle> eventsMassPackDownloadAssetBundleSuccess_;
    private event Action<string, int> eventsMassPackDownloadAssetBundleError_;
    private event Action<string, float> eventsMassPackDownloadAssetBundleProgress_;

    private void EventMassPackDownloadAssetBundleSuccess(string _url, AssetBundle _assetBundle) {
        if (eventsMassPackDownloadAssetBundleSuccess_ != null) {
            eventsMassPackDownloadAssetBundleSuccess_(_url, _assetBundle);
        }
    }
    private void EventMassPackDownloadAssetBundleError(string _url, int _errorCode) {
        if (eventsMassPackDownloadAssetBundleError_ != null) {
            eventsMassPackDownloadAssetBundleError_(_url, _errorCode);
        }
    }
    private void EventMassPackDownloadAssetBundleProgress(string _url, float _progress) {
        if (eventsMassPackDownloadAssetBundleProgress_ != null) {
            eventsMassPackDownloadAssetBundleProgress_(_url, _progress);
        }
    }
    /// <summary>
    /// Download asset bundle events
    /// eventsMassPackDownloadAssetBundleSuccess callback (string _url, AssetBundle _assetBundle)
    /// eventsMassPackDownloadAssetBundleError callback (string _url, int _errorCode)
    /// eventsMassPackDownloadAssetBundleProgress callback (string _url, float _progress)
    /// </summary>
    public static void DownloadAssetBundle(string _url, int _version, Action<string, AssetBundle> _successAction = null, Action<string, int> _errorAction = null, Action<string, float> _progressAction = null) {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackDownloadAssetBundleSuccess_ = _successAction;
        massPack.eventsMassPackDownloadAssetBundleError_ = _errorAction;
        massPack.eventsMassPackDownloadAssetBundleProgress_ = _progressAction;

        massPack.StartCoroutine(massPack._DownloadAssetBundle(_url, _version));
    }

    private IEnumerator _DownloadAssetBundle(string _url, int _version) {
        if (string.IsNullOrEmpty(_url)) {
            EventMassPackDownloadAssetBundleError(_url, 0);
            yield break;
        }

        while (!Caching.ready)
            yield return null;

        WWW download = WWW.LoadFromCacheOrDownload(_url, _version);

        while (!download.isDone) {
            EventMassPackDownloadAssetBundleProgress(_url, download.progress);
            yield return null;
        }

        if (!string.IsNullOrEmpty(download.error)) {
            EventMassPackDownloadAssetBundleError(_url, 10);
            yield break;
        }

        EventMassPackDownloadAssetBundleProgress(_url, 1.0f);

        AssetBundle assetBundle = download.assetBundle;

        if(assetBundle == null) {
            EventMassPackDownloadAssetBundleError(_url, 20);
            yield break;
        }

        EventMassPackDownloadAssetBundleSuccess(_url, null);
        assetBundle.Unload(false);
    }

    #endregion






    //--------------------------------//
    // LOAD ASSET BUNDLE
    //--------------------------------//
    #region LOAD ASSET BUNDLE

    private event Action<string, List<UnityEngine.Object>> eventsMassPackLoadAssetBundleSuccess_;
    private event Action<string, int> eventsMassPackLoadAssetBundleError_;

    private void EventMassPackLoadAssetBundleSuccess(string _url, List<UnityEngine.Object> _assetBundleObjects) {
        if (eventsMassPackLoadAssetBundleSuccess_ != null) {
            eventsMassPackLoadAssetBundleSuccess_(_url, _assetBundleObjects);
        }
    }
    private void EventMassPackLoadAssetBundleError(string _url, int _errorCode) {
        if (eventsMassPackLoadAssetBundleError_ != null) {
            eventsMassPackLoadAssetBundleError_(_url, _errorCode);
        }
    }
    /// <summary>
    /// Load asset bundle events
    /// eventsMassPackLoadAssetBundleSuccess callback (string _url, List<UnityEngine.Object> _assetBundleObject)
    /// eventsMassPackLoadAssetBundleError callback (string _url, int _errorCode)
    /// Sample only one and return the quantity same reques on the List<UnityEngine.Object>
    /// Sample code:
    /// List<string> names = new List<string>();
    /// names.Add("Over.png");
    /// names.Add("Left.png");
    /// names.Add("Right.png");
    /// MassPack.LoadAssetBundle<Texture2D>("icon", 1, names, (string _url, List<UnityEngine.Object> _assetBundleObject) => {
    ///            iconTexture_ = (Texture2D)_assetBundleObject[0];
    ///            if (iconTexture_ == null) {
    ///                return;
    ///            }
    ///        }, (string _url, int _errorCode) => {
    ///        });
    /// </summary>
    public static void LoadAssetBundle<T>(string _url, int _version, List<string> _names, Action<string, List<UnityEngine.Object>> _successAction = null, Action<string, int> _errorAction = null) where T : UnityEngine.Object {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackLoadAssetBundleSuccess_ = _successAction;
        massPack.eventsMassPackLoadAssetBundleError_ = _errorAction;

        massPack.StartCoroutine(massPack._LoadAssetBundle<T>(_url, _version, _names));
    }

    private IEnumerator _LoadAssetBundle<T>(string _url, int _version, List<string> _names) where T : UnityEngine.Object {
        if (string.IsNullOrEmpty(_url)) {
            EventMassPackLoadAssetBundleError(_url, 0);
            yield break;
        }

        while (!Caching.ready)
            yield return null;

        WWW download = WWW.LoadFromCacheOrDownload(_url, _version);

        while (!download.isDone) {
            yield return null;
        }

        if (!string.IsNullOrEmpty(download.error)) {
            EventMassPackLoadAssetBundleError(_url, 10);
            yield break;
        }

        //  Loading AssetBundle.
        AssetBundle assetBundle = download.assetBundle;
        if (assetBundle == null) {
            EventMassPackLoadAssetBundleError(_url, 20);
            yield break;
        }

        List<UnityEngine.Object> assetBundleObjects = new List<UnityEngine.Object>();
        foreach (string _name in _names) {
            AssetBundleRequest request = assetBundle.LoadAssetAsync(_name, typeof(T));
            yield return request;
            assetBundleObjects.Add(request.asset);
        }

        EventMassPackLoadAssetBundleSuccess(_url, assetBundleObjects);
        assetBundle.Unload(false);
    }

    #endregion






    //--------------------------------//
    // PATCHER
    //--------------------------------//
    #region PATCHER

    public class PatcherFile {
        public string name_;
        public int version_;
        public string url_;
        public long size_;
    }

    public class PatcherData {
        public List<PatcherFile> files_;
        public int version_;

        public PatcherData() {
            files_ = new List<PatcherFile>();
            version_ = 0;
        }
    }
    public PatcherData patcherData_ = new PatcherData();

    public const int PATCHER_ERROR_TIME_NOT_PASSED_FROM_LAST_PATCH = 0;
    public const int PATCHER_ERROR_NOT_ENABLED = -10;
    public const int PATCHER_ERROR_MUST_DOWNLOAD_PATCHER_CONFIG = 10;
    public const int PATCHER_ERROR_DOWNLOADING_ASSET_BUNDLE = 20;
    public const int PATCHER_ERROR_ASSET_BUNDLE_INVALID_URL = 30;

    private event Action eventsMassPackPatcherRunSuccess_;
    private event Action<int> eventsMassPackPatcherRunError_;
    private event Action<float> eventsMassPackPatcherRunProgress_;

    private long lastPatcherRunTime_ = 0;
    private int patcherRunAssetBundleCounter_ = 0;

    private void EventMassPackPatcherRunSuccess() {
        EventMassPackPatcherRunProgress(1.0f);
        lastPatcherRunTime_ = GetSystemSeconds();
        if (eventsMassPackPatcherRunSuccess_ != null) {
            eventsMassPackPatcherRunSuccess_();
        }
    }
    private void EventMassPackPatcherRunError(int _errorCode) {
        if (eventsMassPackPatcherRunError_ != null) {
            eventsMassPackPatcherRunError_(_errorCode);
        }
    }
    private void EventMassPackPatcherRunProgress(float _progress) {
        if (eventsMassPackPatcherRunProgress_ != null) {
            eventsMassPackPatcherRunProgress_(_progress);
        }
    }
    /// <summary>
    /// Patcher events
    /// eventsMassPackPatcherRunSuccess callback ()
    /// eventsMassPackPatcherRunError callback (int _errorCode)
    /// eventsMassPackPatcherRunProgress callback (float _progress)
    /// </summary>
    public static void PatcherRun(int _timeFromLastConnectionInSeconds, Action _successAction = null, Action<int> _errorAction = null, Action<float> _progressAction = null) {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackPatcherRunSuccess_ = _successAction;
        massPack.eventsMassPackPatcherRunError_ = _errorAction;
        massPack.eventsMassPackPatcherRunProgress_ = _progressAction;

        massPack.EventMassPackPatcherRunProgress(0.0f);

        long currentTime = GetSystemSeconds();

        if (currentTime - massPack.lastPatcherRunTime_ >= _timeFromLastConnectionInSeconds || currentTime < massPack.lastPatcherRunTime_) {
            massPack._PatcherRun();
        } else {
            massPack.EventMassPackPatcherRunError(PATCHER_ERROR_TIME_NOT_PASSED_FROM_LAST_PATCH);
        }
    }


    /// <summary>
    /// Patcher function
    /// </summary>
    public static bool IsPatcherEnabled() {
        return MassPack.Instance._IsPatcherEnabled();
    }
    private bool _IsPatcherEnabled() {
        return massPackConfig_.isPatcherEnabled(deviceData_.platform_);
    }

    private void _PatcherRun() {
        if (!massPackConfig_.isPatcherEnabled(deviceData_.platform_)) {
            EventMassPackPatcherRunError(PATCHER_ERROR_NOT_ENABLED);
            return ;
        }

        _ServerPatcherConfig();
    }

    private void _ServerPatcherConfig() {
        string url = massPackConfig_.GetPatcherUrl(deviceData_.platform_);

    //  Serializing query string

        WWWForm form = new WWWForm();

        if (!string.IsNullOrEmpty(deviceData_.platform_)) {
            form.AddField("device_platform", deviceData_.platform_);
        }
        if (!string.IsNullOrEmpty(deviceData_.type_)) {
            form.AddField("device_type", deviceData_.type_);
        }
        if (!string.IsNullOrEmpty(deviceData_.uniqueId_)) {
            form.AddField("device_unique_id", deviceData_.uniqueId_);
        }
        if (!string.IsNullOrEmpty(deviceData_.pushId_)) {
            form.AddField("device_push_id", deviceData_.pushId_);
        }
        if (!string.IsNullOrEmpty(deviceData_.platformName_)) {
            form.AddField("device_platform_name", deviceData_.platformName_);
        }
        if (!string.IsNullOrEmpty(deviceData_.model_)) {
            form.AddField("device_model", deviceData_.model_);
        }
        if (!string.IsNullOrEmpty(deviceData_.name_)) {
            form.AddField("device_name", deviceData_.name_);
        }
        if (!string.IsNullOrEmpty(deviceData_.os_)) {
            form.AddField("device_os", deviceData_.os_);
        }
        form.AddField("device_time_zone", "" + deviceData_.timeZone_);

        form.AddField("patcher_version", "" + massPackConfig_.GetPatcherVersion(deviceData_.platform_));

        WWW www = new WWW(url, form);
        StartCoroutine(QuaneRen.WaitForRequest(www, _ServerPatcherConfigResult, null));
    }

    private void _ServerPatcherConfigResult(FBResult _result, string _connectionId) {
        bool downloadNewPatcher = false;
        if (!string.IsNullOrEmpty(_result.Error)) {
            QuaneRen.Log("_ServerPatcherConfigResult Error Response:\n" + _result.Error);
        } else {
            QuaneRen.Log(_result.Text);

            var jsonResults = Json.Deserialize(_result.Text) as Dictionary<string, object>;

            if (_ParsePatcherData(jsonResults)) {
                downloadNewPatcher = true;
            }
        }

        if (downloadNewPatcher || patcherData_.version_ == massPackConfig_.GetPatcherVersion(deviceData_.platform_)) {
            if (!downloadNewPatcher) {
                QuaneRen.Log("WARNING patcher config not downloaded from server. Using local");
            }
            patcherRunAssetBundleCounter_ = 0;
            _PatcherRunDownloadNextAssetBundle();
        } else {
            EventMassPackPatcherRunError(PATCHER_ERROR_MUST_DOWNLOAD_PATCHER_CONFIG);
        }
    }

    private void _PatcherRunDownloadNextAssetBundle() {
        if (patcherRunAssetBundleCounter_ >= patcherData_.files_.Count) {
            EventMassPackPatcherRunSuccess();
            return ;
        }
        EventMassPackPatcherRunProgress(_GetPatcherRunProgress(0.0f));
        QuaneRen.Log("_PatcherRunDownloadNextAssetBundle: " + patcherData_.files_[patcherRunAssetBundleCounter_].url_ + " version: " + patcherData_.files_[patcherRunAssetBundleCounter_].version_);
        DownloadAssetBundle(patcherData_.files_[patcherRunAssetBundleCounter_].url_, patcherData_.files_[patcherRunAssetBundleCounter_].version_, PatcherRun_EventMassPackDownloadAssetBundleSuccess, PatcherRun_EventMassPackDownloadAssetBundleError, PatcherRun_EventMassPackDownloadAssetBundleProgress);
    }

    private float _GetPatcherRunProgress(float _currentDataProgress) {
        float progress = 0.0f;
        long totalLenght = 0;
        long lenghtDownloaded = 0;
        long lenghtDownloading = 0;

        for (int i = 0; i < patcherData_.files_.Count; i++) {
            totalLenght += patcherData_.files_[i].size_;
            if (i < patcherRunAssetBundleCounter_) {
                lenghtDownloaded += patcherData_.files_[i].size_;
            } else if (i == patcherRunAssetBundleCounter_) {
                lenghtDownloading += patcherData_.files_[i].size_;
            }
        }

        if (totalLenght > 0) {
            progress = (lenghtDownloaded + (lenghtDownloading * _currentDataProgress)) / totalLenght;
        }

        return progress;
    }

    private void PatcherRun_EventMassPackDownloadAssetBundleSuccess(string _url, AssetBundle _assetBundle) {
        patcherRunAssetBundleCounter_ ++;

        _PatcherRunDownloadNextAssetBundle();
    }
    private void PatcherRun_EventMassPackDownloadAssetBundleError(string _url, int _errorCode) {
        QuaneRen.Log("PatcherRun_EventMassPackDownloadAssetBundleError: " + _errorCode + " _url: " + _url);
        EventMassPackPatcherRunError(PATCHER_ERROR_DOWNLOADING_ASSET_BUNDLE);
    }
    private void PatcherRun_EventMassPackDownloadAssetBundleProgress(string _url, float _progress) {
        EventMassPackPatcherRunProgress(_GetPatcherRunProgress(_progress));
    }
    #endregion






    //--------------------------------//
    // PATCHER RESOURCES LOAD
    //--------------------------------//
    #region PATCHER RESOURCES LOAD

    /// <summary>
    /// Patcher Read function
    /// </summary>
    public static UnityEngine.Object PatcherResourcesLoad(string _resourceName, Type _systemTypeInstance, string _assetBundleName, string _assetBundleResourceName) {
        MassPack massPack = MassPack.Instance;
        if (massPack._IsPatcherEnabled()) {
            QuaneRen.Log("PatcherResourcesLoad _assetBundleName: " + _assetBundleName + " _assetBundleResourceName: " + _assetBundleResourceName);

            PatcherFile patcherFile = massPack._GetPatcherFile(_assetBundleName);
            if (patcherFile != null) {
                UnityEngine.Object objectWeb = massPack._PatcherResourcesLoad(patcherFile.url_, patcherFile.version_, _assetBundleResourceName, _systemTypeInstance);
                if (objectWeb != null) {
                    return objectWeb;
                }
            }
            QuaneRen.Log("PatcherResourcesLoad: " + _assetBundleResourceName + " not found in AssetBundle " + _assetBundleName + ". Loading Resources.Load " + _resourceName);
        }
        QuaneRen.Log("PatcherResourcesLoad Resources.Load: " + _resourceName);
        return (Resources.Load(_resourceName, _systemTypeInstance));
    }

    private UnityEngine.Object _PatcherResourcesLoad(string _url, int _version, string _resourceName, Type _systemTypeInstance) {
        QuaneRen.Log("_PatcherResourcesLoad: " + _url + " _version: " + _version + " _resourceName: " + _resourceName + " _systemTypeInstance: " + _systemTypeInstance);
        if (!Caching.IsVersionCached(_url, _version)) {
            return null;
        }

        WWW download = WWW.LoadFromCacheOrDownload(_url, _version);
        QuaneRen.Log("_PatcherResourcesLoad 1");

        if (!string.IsNullOrEmpty(download.error)) {
            return null;
        }
        QuaneRen.Log("_PatcherResourcesLoad 2");
        if(download.assetBundle == null) {
            return null;
        }
        QuaneRen.Log("_PatcherResourcesLoad 2a");
        AssetBundle assetBundle = download.assetBundle;

        if(assetBundle == null) {
            QuaneRen.Log("_PatcherResourcesLoad 2b");
            return null;
        }

        QuaneRen.Log("_PatcherResourcesLoad 3");
        UnityEngine.Object result = assetBundle.LoadAsset(_resourceName, _systemTypeInstance);
        QuaneRen.Log("_PatcherResourcesLoad 4");
        assetBundle.Unload(false);
        QuaneRen.Log("_PatcherResourcesLoad 5");

        return result;
    }
    #endregion






    //--------------------------------//
    // PATCHER DATA
    //--------------------------------//
    #region PATCHER DATA
    private void _LoadPatcherData() {
        string patcherDataJson = PlayerPrefs.GetString("mass_pack_patcher_data");
        if (!string.IsNullOrEmpty(patcherDataJson)) {
            Dictionary<string, object> dict = Json.Deserialize(patcherDataJson) as Dictionary<string, object>;
            _ParsePatcherData(dict);
        }
    }
    private void _SavePatcherData(object _objectPatcherDataOk) {
        Dictionary<string, object> patcherDataOk = new Dictionary<string, object>();
        patcherDataOk.Add("patcher", _objectPatcherDataOk);
        PlayerPrefs.SetString("mass_pack_patcher_data", Json.Serialize(patcherDataOk));
        PlayerPrefs.Save();
    }
    /// <summary>
    /// PatcherData function
    /// </summary>
    public static PatcherData GetPatcherData() {
        return MassPack.Instance.patcherData_;
    }
    private bool _ParsePatcherData(Dictionary<string, object> dict) {
        object tmp_patcherValue = QuaneRen.GetObjectFromDictionary(dict, "patcher");
        if (tmp_patcherValue != null) {
            Dictionary<string, object> patcherValue = tmp_patcherValue as Dictionary<string, object>;
            if (patcherValue != null) {
                int version = QuaneRen.GetIntValueFromDictionary(patcherValue, "version");
                if (patcherData_.version_ > version) {
                    return false;
                }
                patcherData_.version_ = version;

                object tmp_filesValue = QuaneRen.GetObjectFromDictionary(patcherValue, "patcher_files");
                if (tmp_filesValue != null) {
                    patcherData_.files_.Clear();

                    List<object> objectList = tmp_filesValue as List<object>;
                    foreach (var value in objectList) {
                        PatcherFile patcherFile = new PatcherFile();

                        Dictionary<string, object> fileValue = value as Dictionary<string, object>;

                        patcherFile.name_ = QuaneRen.GetStringValueFromDictionary(fileValue, "name");
                        patcherFile.version_ = QuaneRen.GetIntValueFromDictionary(fileValue, "version");
                        patcherFile.url_ = QuaneRen.GetStringValueFromDictionary(fileValue, "url");
                        patcherFile.size_ = QuaneRen.GetLongValueFromDictionary(fileValue, "size");

                        patcherData_.files_.Add(patcherFile);
                    }
                } else {
                    return false;
                }
            }
        } else {
            return false;
        }
        _SavePatcherData(tmp_patcherValue);
        return true;
    }

    /// <summary>
    /// PatcherData function
    /// </summary>
    public static PatcherFile GetPatcherFile(string _name) {
        return MassPack.Instance._GetPatcherFile(_name);
    }
    private PatcherFile _GetPatcherFile(string _name) {
        for (int i = 0; i < patcherData_.files_.Count; i++) {
            if (patcherData_.files_[i].name_.Equals(_name)) {
                return patcherData_.files_[i];
            }
        }
        return null;
    }

    #endregion







    //--------------------------------//
    // CONNECTION
    //--------------------------------//
    #region CONNECTION

    /// <summary>
    /// Connection function
    /// </summary>
    public static bool IsInternetConnection() {
        if (Application.internetReachability != NetworkReachability.NotReachable) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Connection function
    /// </summary>
    public static bool IsWifiInternetConnection() {
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
            return true;
        } else {
            return false;
        }
    }

    #endregion







    //--------------------------------//
    // CRASHLYTICS
    // ANDROID CRASHLYTICS/FABRIC
    // IOS CRASHLYTICS/FABRIC
    //--------------------------------//
    #region CRASHLYTICS


    #region ANALYTICS CONFIG
    private void InitializeCrashlytics() {
        if (massPackConfig_ != null) {
            InitializePlatformCrashlytics();
        }
    }

    private void InitializePlatformCrashlytics() {
        CrashlyticsInitialize();
    }

    private bool isCrashlyticsAvailable() {
        return (massPackConfig_.isCrashlyticsEnabled());
    }
    #endregion


    private static void CrashlyticsInitialize() {
        MassPack massPack = MassPack.Instance;
        if (!massPack.isCrashlyticsAvailable()) {
            return;
        }

        CrashlyticsManager.InitializeCrashlytics();
    }

    /// <summary>
    /// Crashlytics crash function
    /// Forces a crash through Crashlytics when it is enabled.
    /// </summary>
    public static void CrashlyticsCrash() {
        MassPack massPack = MassPack.Instance;
        if (!massPack.isCrashlyticsAvailable()) {
            return;
        }

        CrashlyticsManager.CrashlyticsCrash();
    }


    #endregion






    //--------------------------------//
    // SERVER STORE
    // ANDROID GOOGLE PLAY IAP
    // AMAZON STORE IAP
    // IOS STORE IAP
    //--------------------------------//
    #region SERVER STORE

    private event Action<string> eventsMassPackServerVerifyIapPurchaseSuccess_;
    private event Action<string, int, string> eventsMassPackServerVerifyIapPurchaseError_;

    private void EventMassPackServerVerifyIapPurchaseSuccess(string _id) {
        if (eventsMassPackServerVerifyIapPurchaseSuccess_ != null) {
            eventsMassPackServerVerifyIapPurchaseSuccess_(_id);
        }
    }
    private void EventMassPackServerVerifyIapPurchaseError(string _id, int _errorCode, string _errorText) {
        if (eventsMassPackServerVerifyIapPurchaseError_ != null) {
            eventsMassPackServerVerifyIapPurchaseError_(_id, _errorCode, _errorText);
        }
    }

    /// <summary>
    /// Server events
    /// eventsMassPackServerVerifyIapPurchaseSuccess callback (string _id)
    /// eventsMassPackServerVerifyIapPurchaseError callback (string _id, int _errorCode, string _errorText)
    /// </summary>
    public static void ServerVerifyIapPurchaseCancel() {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackServerVerifyIapPurchaseSuccess_ = null;
        massPack.eventsMassPackServerVerifyIapPurchaseError_ = null;
    }

    /// <summary>
    /// Server events
    /// eventsMassPackServerVerifyIapPurchaseSuccess callback (string _id)
    /// eventsMassPackServerVerifyIapPurchaseError callback (string _id, int _errorCode, string _errorText)
    /// </summary>
    public static bool ServerVerifyIapPurchase(Action<string> _successAction = null, Action<string, int, string> _errorAction = null) {
        MassPack massPack = MassPack.Instance;

        massPack.eventsMassPackServerVerifyIapPurchaseSuccess_ = _successAction;
        massPack.eventsMassPackServerVerifyIapPurchaseError_ = _errorAction;

        massPack._ServerVerifyIapPurchase();
        return true;
    }

    /// <summary>
    /// Server function
    /// </summary>
    public WWWForm DefaultDeviceServerDataForm() {

        WWWForm form = new WWWForm();
        PushNotificationIdRefresh();

        if (!string.IsNullOrEmpty(massPackConfig_.serverGameName_)) {
            form.AddField("device_game_name", massPackConfig_.serverGameName_);
        }
        if (!string.IsNullOrEmpty(massPackConfig_.serverGameVersion_)) {
            form.AddField("device_game_version", massPackConfig_.serverGameVersion_);
        }
        DeviceData deviceData = GetDeviceData();
        if (!string.IsNullOrEmpty(deviceData.platform_)) {
            form.AddField("device_platform", deviceData.platform_);
        }
        if (!string.IsNullOrEmpty(deviceData.type_)) {
            form.AddField("device_type", deviceData.type_);
        }
        if (!string.IsNullOrEmpty(deviceData.uniqueId_)) {
            form.AddField("device_unique_id", deviceData.uniqueId_);
        }
        if (!string.IsNullOrEmpty(deviceData.pushId_)) {
            form.AddField("device_push_id", deviceData.pushId_);
        }
        if (!string.IsNullOrEmpty(deviceData.platformName_)) {
            form.AddField("device_platform_name", deviceData.platformName_);
        }
        if (!string.IsNullOrEmpty(deviceData.model_)) {
            form.AddField("device_model", deviceData.model_);
        }
        if (!string.IsNullOrEmpty(deviceData.name_)) {
            form.AddField("device_name", deviceData.name_);
        }
        if (!string.IsNullOrEmpty(deviceData.os_)) {
            form.AddField("device_os", deviceData.os_);
        }
        form.AddField("device_time_zone", "" + deviceData.timeZone_);

        // screen.

        form.AddField("device_width", "" + Screen.width);
        form.AddField("device_height", "" + Screen.height);

        return form;
    }

    private void _ServerVerifyIapPurchase() {

        MassPackIAP iap = GetActiveIAP();
        string url = massPackConfig_.serverVerifyIapPurchaseUrl_;

        if (string.IsNullOrEmpty(url)) {
            EventMassPackServerVerifyIapPurchaseError(iap.id_, 0, "Invalid Url");
            return;
        }

        WWWForm form = DefaultDeviceServerDataForm();
        if (!string.IsNullOrEmpty(iap.id_)) {
            form.AddField("iap_id", iap.id_);
        }
        if (!string.IsNullOrEmpty(iap.receipt_)) {
            form.AddField("iap_receipt", iap.receipt_);
        }
        if (!string.IsNullOrEmpty(iap.signature_)) {
            form.AddField("iap_signature", iap.signature_);
        }

        WWW www = new WWW(url, form);
        StartCoroutine(QuaneRen.WaitForRequest(www, _ServerVerifyIapPurchaseResult, null));
    }

    private void _ServerVerifyIapPurchaseResult(FBResult _result, string _connectionId) {
        MassPackIAP iap = GetActiveIAP();

        if (!string.IsNullOrEmpty(_result.Error)) {
            QuaneRen.Log("_ServerVerifyIapPurchaseResult Error Response:\n" + _result.Error);
            EventMassPackServerVerifyIapPurchaseError(iap.id_, PATCHER_ERROR_MUST_DOWNLOAD_PATCHER_CONFIG, _result.Error);
        } else {
            QuaneRen.Log(_result.Text);

            var jsonResults = Json.Deserialize(_result.Text) as Dictionary<string, object>;

            if (_ParseVerifyIapPurchaseServerData(jsonResults)) {
                EventMassPackServerVerifyIapPurchaseSuccess(iap.id_);
            } else {
                EventMassPackServerVerifyIapPurchaseError(iap.id_, PATCHER_ERROR_DOWNLOADING_ASSET_BUNDLE, _result.Text);
            }
        }
    }
    private bool _ParseVerifyIapPurchaseServerData(Dictionary<string, object> dict) {
        object tmp_patcherValue = QuaneRen.GetObjectFromDictionary(dict, "purchase");
        if (tmp_patcherValue != null) {
            return true;
        }
        return false;
    }

    #endregion






    //--------------------------------//
    // INTERACTION
    // ANDROID GOOGLE PLAY STORE
    // ANDROID GOOGLE GAME CIRCLE IOS REVIEW APP
    // AMAZON STORE
    // AMAZON GAME CIRCLE IOS REVIEW APP
    // IOS APP STORE
    //--------------------------------//
    #region INTERACTION
    /// <summary>
    /// Interaction function
    /// </summary>
    public static bool CanDisplayStoreProductInApp(string _id) {
        return MassPack.Instance._CanDisplayStoreProductInApp(_id);
    }
    private bool _CanDisplayStoreProductInApp(string _id) {
        if (string.IsNullOrEmpty(_id)) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Interaction function
    /// </summary>
    public static void DisplayStoreProductInApp(string _id) {
        MassPack.Instance._DisplayStoreProductInApp(_id);
    }

    public static void displayAndroidStoreWithProductId(string market, string web, string packageName) {
        try {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_VIEW"));
            intentObject.Call<AndroidJavaObject>("setFlags", intentClass.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK"));

            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", market + packageName);
            intentObject.Call<AndroidJavaObject>("setData", uriObject);

            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
        } catch (System.Exception e) {
            Application.OpenURL(web + packageName);
            QuaneRen.Log("Exception: " + e.ToString());
        }
    }

    private void _DisplayStoreProductInApp(string _id) {
        if (IsDevicePlatformAmazon()) {
            displayAndroidStoreWithProductId(MARKET_AMAZON_URL, WEB_AMAZON_URL, _id);
        } else {
            displayAndroidStoreWithProductId(MARKET_GOOGLE_URL, WEB_GOOGLE_URL, _id);
        }
    }

    public const string MARKET_GOOGLE_URL = "market://details?id=";
    public const string WEB_GOOGLE_URL = "https://play.google.com/store/apps/details?id=";
    public const string MARKET_AMAZON_URL = "amzn://apps/android?p=";
    public const string WEB_AMAZON_URL = "http://www.amazon.com/gp/mas/dl/android?p=";

    /// <summary>
    /// Interaction function
    /// </summary>
    public static void ShowRateUs(string _id) {
        MassPack.Instance._ShowRateUs(_id);
    }

    private void _ShowRateUs(string _id) {
        if (_CanDisplayStoreProductInApp(_id)) {
            _DisplayStoreProductInApp(_id);
        } else {
        }
    }
    #endregion






    //--------------------------------//
    // UPDATE
    //  - Back button key press
    //--------------------------------//
    #region UPDATE

    private void Update() {

        if (Input.GetKeyDown(KeyCode.Escape)) {

            if (_isMopubInterstitialAdShowing() || _isMopubRewardedAdShowing()) {
                // allow back button to take us to exit on interstitial
                MoPubBinding.onBackPressed();
            } else {
                EventBackButtonPressed();
            }
        }
    }
    #endregion






    //--------------------------------//
    // UPDATE EVENTS
    //--------------------------------//
    #region UPDATE EVENTS

    #region EVENT BACK BUTTON PRESSED
    /// <summary>
    /// Event function
    /// Android system event back button pressed
    /// </summary>
    public void EventBackButtonPressed() {
        if (eventBackButtonPressed_ != null) {
            eventBackButtonPressed_();
        }
    }

    /// <summary>
    /// Event function
    /// Add Event to back button pressed
    /// </summary>
    public void AddBackButtonPressedListener(Action _eventBackButtonPressed) {
        RemoveBackButtonPressedListener(_eventBackButtonPressed);
        eventBackButtonPressed_ += _eventBackButtonPressed;
    }

    /// <summary>
    /// Event function
    /// Remove Event to back button pressed
    /// </summary>
    public void RemoveBackButtonPressedListener(Action _eventBackButtonPressed) {
        eventBackButtonPressed_ -= _eventBackButtonPressed;
    }
    #endregion
    private Action eventBackButtonPressed_;
    #endregion







    //--------------------------------//
    // NATIVE DIALOGS USING PLUGIN IN ANDROID
    //--------------------------------//
    #region NATIVE DIALOGS

    /// <summary>
    /// Alert dialog function
    /// </summary>
    public void showNativeAlertDialog(string _title, string _text, string _buttonOkText, Action _nativeButtonDialogOk, string _buttonCancelText, Action _nativeButtonDialogCancel) {
        QuaneRen.Log("showNativeAlertDialog _title: " + _title + " _text: " + _text + " _buttonOkText: " + _buttonOkText + " _buttonCancelText: " + _buttonCancelText);
        if (Application.platform != RuntimePlatform.Android) {
            return ;
        }
        nativeButtonDialogOk_ = _nativeButtonDialogOk;
        nativeButtonDialogCancel_ = _nativeButtonDialogCancel;
        AndroidShowNativeAlertDialog(_title, _text, _buttonOkText, _buttonCancelText);
    }

    public void NativeAlertDialogOk(string empty) {
        if (nativeButtonDialogOk_ != null) {
            nativeButtonDialogOk_();
        }
    }
    public void NativeAlertDialogCancel(string empty) {
        if (nativeButtonDialogCancel_ != null) {
            nativeButtonDialogCancel_();
        }
    }

    private Action nativeButtonDialogOk_ = null;
    private Action nativeButtonDialogCancel_ = null;

    private void AndroidShowNativeAlertDialog(string _title, string _text, string _buttonOkText, string _buttonCancelText) {
        if (!ValidateMassPackPlugin()) {
            InitMassPackPlugin();
        }
        if (!ValidateMassPackPlugin()) {
            return ;
        }

        #if (UNITY_ANDROID && !UNITY_EDITOR)
        activityContext_.Call("runOnUiThread", new AndroidJavaRunnable(() => {
            androidMasspackPlugin_.Call("AndroidShowNativeAlertDialog", _title, _text, _buttonOkText, _buttonCancelText);
        } ) );
        #endif
    }
    #endregion




}
