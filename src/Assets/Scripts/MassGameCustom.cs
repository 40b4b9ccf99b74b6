/*
 * Holds the game's remote configuration and ad timing. On Awake it loads a bundled fallback JSON
 * resource, parses the last saved config from PlayerPrefs (or the fallback if that fails), then
 * requests a fresh config from the server. Parsed values fill config_, which static getters search
 * by ad id with defaults, and every successful parse is written back to PlayerPrefs. While enabled
 * it handles main menu, summary and game start events from MassGameCustomActions: it refreshes the
 * config when enough time has passed, shows the banner and decides when the summary interstitial
 * may appear.
 */
using System;
using System.Collections.Generic;

using SolvaVo.Collections;

using UnityEngine;

using JalvaBex.MiniJSON;

namespace CubeTube
{
    public class MassGameCustom : Singleton<MassGameCustom>
    {
        #region CUSTOM

        public const string serverConfigUrl_ = "https://game-config.example/config";
        public const string serverAdUrl_ = "https://game-config.example/ad";

        public const string MOPUB_SUMMARY = "Summary";
        public const string MOPUB_BANNER = "Banner";
        public const string MOPUB_REWARDED_VIDEO_UNLOCK_SKIN = "Unlock Skin";
        public const string MOPUB_REWARDED_VIDEO_GET_GEMS = "Get Gems";
        public const string AD_FREE = "Ad Free";

        public static int COINS_AMOUNT_FOR_AD = 10;

        /// <summary>
        /// Minimum seconds between config refreshes, passed to ServerConfig from the menus; 28800
        /// seconds is eight hours.
        /// </summary>
        public const int CONFIG_REFRESH_TIME = 28800;
        public const string CONFIG_SAVE_NAME = "server_config_data";

        /// <summary>
        /// Fallback for plays_from_start when an id has no entry or its value is zero or negative.
        /// </summary>
        private const int PLAYS_FROM_START = 10;

        #region RATE US ID

        public const string RATE_US_ID_IOS = "YOUR_IOS_APP_ID";
        public const string RATE_US_ID_ANDROID = "YOUR_ANDROID_PACKAGE_ID";
        public const string RATE_US_ID_AMAZON = "YOUR_AMAZON_PACKAGE_ID";

        #endregion

        #region SCREENSHOT NAME

        public const string GAME_SCREENSHOT_NAME = "KubeSwing.jpg";

        #endregion

        /// <summary>
        /// One entry of the watch_movie ad list; type_ is derived from name_ during parsing.
        /// </summary>
        [Serializable]
        public class ConfigFreeCoins
        {
            public string name_ = null;
            public MassPack.FreeCoinsType type_;
            public int position_ = 0;
            public ConfigFreeCoins() { }
        }

        [Serializable]
        public class ConfigWatchMovie
        {
            public List<ConfigFreeCoins> ad_ = null;
            public ConfigWatchMovie()
            {
                ad_ = new List<ConfigFreeCoins>();
            }
        }

        /// <summary>
        /// Per-id ad settings from the mopub list; the getters fall back to defaults when an id has
        /// no entry.
        /// </summary>
        [Serializable]
        public class ConfigMopubAd
        {
            public string id_ = null;
            public int time_ = 0;
            public int timeFromStart_ = 0;
            public int playsFromStart_ = 0;
            public ConfigMopubAd() { }
        }

        [Serializable]
        public class ConfigMopub
        {
            public List<ConfigMopubAd> ad_ = null;
            public ConfigMopub()
            {
                ad_ = new List<ConfigMopubAd>();
            }
        }

        [Serializable]
        public class Config
        {
            public ConfigWatchMovie watchMovie_ = null;
            public ConfigMopub mopub_ = null;
            public Config()
            {
                watchMovie_ = new ConfigWatchMovie();
                mopub_ = new ConfigMopub();
            }
        }

        /// <summary>
        /// Starts with empty lists, so before any parse every getter returns its default.
        /// </summary>
        public Config config_ = new Config();

        private event Action eventsMassGameServerConfigSuccess_;
        private event Action<int, string> eventsMassGameServerConfigError_;

        /// <summary>
        /// Linear search by id where the first match wins; with no match it returns 600 (10 * 60).
        /// Each call goes through GetConfig, so it reads the singleton's current config.
        /// </summary>
        public static int GetConfigMopubTime(string _id)
        {
            Config config = GetConfig();
            for (int i = 0; i < config.mopub_.ad_.Count; ++i)
            {
                if (config.mopub_.ad_[i].id_.Equals(_id))
                {
                    return config.mopub_.ad_[i].time_;
                }
            }
            return 10 * 60;
        }

        /// <summary>
        /// Same lookup as GetConfigMopubTime, but for time_from_start, also defaulting to 600.
        /// </summary>
        public static int GetConfigMopubTimeFromStart(string _id)
        {
            Config config = GetConfig();
            for (int i = 0; i < config.mopub_.ad_.Count; ++i)
            {
                if (config.mopub_.ad_[i].id_.Equals(_id))
                {
                    return config.mopub_.ad_[i].timeFromStart_;
                }
            }
            return 10 * 60;
        }

        /// <summary>
        /// Defaults to PLAYS_FROM_START; a parsed value is never below 1, since parsing replaces
        /// zero or negative values with that fallback.
        /// </summary>
        public static int GetConfigMopubPlaysFromStart(string _id)
        {
            Config config = GetConfig();
            for (int i = 0; i < config.mopub_.ad_.Count; ++i)
            {
                if (config.mopub_.ad_[i].id_.Equals(_id))
                {
                    return config.mopub_.ad_[i].playsFromStart_;
                }
            }
            return PLAYS_FROM_START;
        }

        /// <summary>
        /// Reading Instance is the whole effect; DoNothing has an empty body.
        /// </summary>
        public static void Initialization()
        {
            MassGameCustom me = Instance;
            me.DoNothing();
        }

        private void DoNothing()
        {
        }

        #endregion CUSTOM

        #region MONOBEHAVIOR

        void Awake()
        {
            Initialize();
        }

        /// <summary>
        /// Order matters: the offline text must be loaded before LoadConfig, which falls back to
        /// it, and a successful server response then replaces the result. A threshold of 0 makes
        /// ServerConfig's time check always pass, so a request always starts here.
        /// </summary>
        void Initialize()
        {
            LoadOfflineConfig();
            LoadConfig();
            ServerConfig(0, null, null);
        }

        public static string configOffline_ = string.Empty;
        private void LoadOfflineConfig()
        {
            // When the resource is absent, configOffline_ stays empty and LoadConfig's fallback
            // skips parsing.
            TextAsset textAsset = (TextAsset)Resources.Load("server_offline_config", typeof(TextAsset));
            if (textAsset != null)
            {
                configOffline_ = textAsset.text;
            }
        }

        void OnEnable()
        {
            OnEnableActions();
        }

        void OnDisable()
        {
            OnDisableActions();
        }

        #endregion MONOBEHAVIOR

        #region PARSE

        private void LoadConfig()
        {
            // The saved text is the wrapper written by SaveConfig, an object with a single config
            // key, which is the shape _ParseConfigServerData expects.
            string configStr = PlayerPrefs.GetString(CONFIG_SAVE_NAME);
            bool parseOk = false;
            if (!string.IsNullOrEmpty(configStr))
            {
                Dictionary<string, object> deserializeConfig = Json.Deserialize(configStr) as Dictionary<string, object>;
                parseOk = _ParseConfigServerData(deserializeConfig);
            }
            
            // The bundled config is tried only when nothing was saved or the saved text yielded no
            // config object; a successful parse of either one saves it again.
            if(!parseOk)
            {
                configStr = configOffline_;
                if (!string.IsNullOrEmpty(configStr))
                {
                    Dictionary<string, object> deserializeConfig = Json.Deserialize(configStr) as Dictionary<string, object>;
                    parseOk = _ParseConfigServerData(deserializeConfig);
                }
            }
        }

        private void SaveConfig(object _objectConfigOk)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            // Wrapping the object under config lets LoadConfig pass the stored text back through
            // the same parser as a server response.
            dictionary.Add("config", _objectConfigOk);
            PlayerPrefs.SetString(CONFIG_SAVE_NAME, Json.Serialize(dictionary));
        }

        public static Config GetConfig()
        {
            return Instance.config_;
        }

        /// <summary>
        /// Returns false only when the config object is missing. Otherwise it fills what it finds,
        /// saves the object and returns true, even when watch_movie or mopub is absent or not a
        /// dictionary. Each list is cleared only when its ad key is present, so a section left out
        /// keeps its previous values.
        /// </summary>
        private bool _ParseConfigServerData(Dictionary<string, object> _dictionary)
        {
            object objectConfig = QuaneRen.GetObjectFromDictionary(_dictionary, "config");
            if (objectConfig != null)
            {
                Dictionary<string, object> dictionaryConfig = objectConfig as Dictionary<string, object>;
                if (dictionaryConfig != null)
                {
                    object objectWatchMovie = QuaneRen.GetObjectFromDictionary(dictionaryConfig, "watch_movie");
                    if (objectWatchMovie != null)
                    {
                        Dictionary<string, object> dictionaryWatchMovie = objectWatchMovie as Dictionary<string, object>;
                        if (dictionaryWatchMovie != null)
                        {
                            object objectAd = QuaneRen.GetObjectFromDictionary(dictionaryWatchMovie, "ad");
                            if (objectAd != null)
                            {
                                // Entries are rebuilt from scratch; each list item is read as a
                                // dictionary with name and position.
                                this.config_.watchMovie_.ad_.Clear();
                                List<object> listAd = objectAd as List<object>;
                                foreach (var ad in listAd)
                                {
                                    ConfigFreeCoins freeCoins = new ConfigFreeCoins();
                                    Dictionary<string, object> dictionaryAd = ad as Dictionary<string, object>;
                                    freeCoins.name_ = QuaneRen.GetStringValueFromDictionary(dictionaryAd, "name");
                                    freeCoins.type_ = MassPack.StringToFreeCoinsType(freeCoins.name_);
                                    freeCoins.position_ = QuaneRen.GetIntValueFromDictionary(dictionaryAd, "position");
                                    this.config_.watchMovie_.ad_.Add(freeCoins);
                                }
                                // MassPack's free-coin ad slots are reset and then set from every
                                // parsed entry by position and type, so they match the new list.
                                MassPack.ResetFreeCoinsShowAd();
                                for (int i = 0; i < this.config_.watchMovie_.ad_.Count; ++i)
                                {
                                    MassPack.SetFreeCoinsShowAd(this.config_.watchMovie_.ad_[i].position_, this.config_.watchMovie_.ad_[i].type_);
                                }
                            }
                        }
                    }


                    object objectMopub = QuaneRen.GetObjectFromDictionary(dictionaryConfig, "mopub");
                    if (objectMopub != null)
                    {
                        Dictionary<string, object> dictionaryMopub = objectMopub as Dictionary<string, object>;
                        if (dictionaryMopub != null)
                        {
                            object objectAd = QuaneRen.GetObjectFromDictionary(dictionaryMopub, "ad");
                            if (objectAd != null)
                            {
                                this.config_.mopub_.ad_.Clear();
                                List<object> listAd = objectAd as List<object>;
                                foreach (var ad in listAd)
                                {
                                    ConfigMopubAd mopubAd = new ConfigMopubAd();
                                    Dictionary<string, object> dictionaryAd = ad as Dictionary<string, object>;
                                    mopubAd.id_ = QuaneRen.GetStringValueFromDictionary(dictionaryAd, "id");
                                    mopubAd.time_ = QuaneRen.GetIntValueFromDictionary(dictionaryAd, "time");
                                    mopubAd.timeFromStart_ = QuaneRen.GetIntValueFromDictionary(dictionaryAd, "time_from_start");
                                    mopubAd.playsFromStart_ = QuaneRen.GetIntValueFromDictionary(dictionaryAd, "plays_from_start");
                                    // A plays_from_start of zero or below becomes
                                    // PLAYS_FROM_START; for example, 0 becomes 10.
                                    if(mopubAd.playsFromStart_ <= 0)
                                    {
                                        mopubAd.playsFromStart_ = PLAYS_FROM_START;
                                    }
                                    this.config_.mopub_.ad_.Add(mopubAd);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                return false;
            }
            // The raw config object, not config_, is saved, so the next LoadConfig parses the same
            // data again.
            SaveConfig(objectConfig);
            return true;
        }

        #endregion PARSE

        #region SERVER CONFIG

        /// <summary>
        /// Set only after a successful server parse, so failed attempts don't postpone the next
        /// request; it starts at 0.
        /// </summary>
        private long lastServerConfigTime_ = 0;
        /// <summary>
        /// Blocks overlapping requests; both result handlers clear it before the caller's callback
        /// runs.
        /// </summary>
        private bool isServerConfigConnection_ = false;

        private void EventMassGameServerConfigSuccess()
        {
            isServerConfigConnection_ = false;
            if (eventsMassGameServerConfigSuccess_ != null)
            {
                eventsMassGameServerConfigSuccess_();
            }
        }

        private void EventMassGameServerConfigError(int _errorCode, string _errorText)
        {
            isServerConfigConnection_ = false;
            if (eventsMassGameServerConfigError_ != null)
            {
                eventsMassGameServerConfigError_(_errorCode, _errorText);
            }
        }

        /// <summary>
        /// Returns false only when a request is already running, and then leaves the earlier
        /// callbacks in place; otherwise it replaces the stored callbacks and returns true whether
        /// it connects or not. It connects when at least _timeFromLastConnectionInSeconds have
        /// passed since the last success, or when the clock reads earlier than that time. Example:
        /// with the last success at 1000 and a threshold of 28800, a call at 20000 gets error code
        /// 0 and a call at 29800 starts a request.
        /// </summary>
        public static bool ServerConfig(int _timeFromLastConnectionInSeconds, Action _successAction = null, Action<int, string> _errorAction = null)
        {
            MassGameCustom instance = Instance;
            if (instance.isServerConfigConnection_)
            {
                QuaneRen.Log("ServerConfig is connecting already");
                return false;
            }
            instance.isServerConfigConnection_ = true;
            instance.eventsMassGameServerConfigSuccess_ = _successAction;
            instance.eventsMassGameServerConfigError_ = _errorAction;
            long currentTime = MassPack.GetSystemSeconds();
            if (currentTime - instance.lastServerConfigTime_ >= _timeFromLastConnectionInSeconds ||
                currentTime < instance.lastServerConfigTime_)
            {
                instance._ServerConfig();
            }
            else
            {
                // The wait is reported through the error path with code 0, which also clears the
                // busy flag.
                instance.EventMassGameServerConfigError(0, "Wait for next connection");
            }

            return true;
        }

        private void _ServerConfig()
        {
            string url = serverConfigUrl_;
            WWWForm form = MassPack.Instance.DefaultDeviceServerDataForm();
            WWW w = new WWW(url, form);
            // QuaneRen.WaitForRequest runs as a coroutine on this object with _ServerConfigResult
            // as its handler.
            StartCoroutine(QuaneRen.WaitForRequest(w, _ServerConfigResult));
        }

        /// <summary>
        /// Error code 10 means the request reported an error and 20 means the response yielded no
        /// config object; both leave lastServerConfigTime_ unchanged.
        /// </summary>
        private void _ServerConfigResult(FBResult _result, string _connectionId)
        {
            if (!String.IsNullOrEmpty(_result.Error))
            {
                QuaneRen.Log("_ServerConfigResult Error Response:\n" + _result.Error);
                EventMassGameServerConfigError(10, _result.Error);
            }
            else
            {
                QuaneRen.Log(_result.Text);
                Dictionary<string, object> deserialize = Json.Deserialize(_result.Text) as Dictionary<string, object>;
                if (_ParseConfigServerData(deserialize))
                {
                    lastServerConfigTime_ = MassPack.GetSystemSeconds();
                    EventMassGameServerConfigSuccess();
                }
                else
                {
                    EventMassGameServerConfigError(20, _result.Text);
                }
            }
        }

        #endregion SERVER CONFIG

        #region ACTIONS

        private void AddListeners()
        {
            MassGameCustomActions.AddStartMainMenuListener(StartMainMenu);
            MassGameCustomActions.AddStartSummaryMenuListener(StartSummaryMenu);
            MassGameCustomActions.AddStartGameListener(StartGame);
        }

        private void RemoveListeners()
        {
            MassGameCustomActions.RemoveStartMainMenuListener(StartMainMenu);
            MassGameCustomActions.RemoveStartSummaryMenuListener(StartSummaryMenu);
            MassGameCustomActions.RemoveStartGameListener(StartGame);
        }

        private void OnEnableActions()
        {
            AddListeners();
        }

        private void OnDisableActions()
        {
            RemoveListeners();
        }

        private bool firstTimeMainMenuGameCenter_ = true;
        private void InvokeFirstTimeGameCenterInMainMenu()
        {
            MassPack.GameCenterInitialize(null, null);
        }
        /// <summary>
        /// On the first call, MassPack's interstitial last-show time is reset and the GameCenter
        /// initialization is scheduled 0.25 seconds later by method name, so renaming
        /// InvokeFirstTimeGameCenterInMainMenu breaks it. That first call skips the config refresh;
        /// later calls request one once CONFIG_REFRESH_TIME has passed.
        /// </summary>
        private void StartMainMenu(bool _canShowAds)
        {
            QuaneRen.Log("StartMainMenu");
            MassPack.GetPushNotificationId();
            MassPack.IAPRequestProducts();
            // GameCenter login for the first time
            if(firstTimeMainMenuGameCenter_)
            {
                firstTimeMainMenuGameCenter_ = false;
                MassPack.Instance.ResetMopubInterstitialAdLastShowTime();
                Invoke("InvokeFirstTimeGameCenterInMainMenu", 0.25f);
            }
            else
            {
                ServerConfig(CONFIG_REFRESH_TIME);
            }
            ShowBanner();
        }
        private void StartGame()
        {
            ShowBanner();
        }

        private bool firstTimeSummary_ = true;
        private void StartSummaryMenu(int _score, bool _canShowAds)
        {
            QuaneRen.Log("StartSummaryMenu");
            MassPack.GetPushNotificationId();
            MassPack.IAPRequestProducts();
            ServerConfig(CONFIG_REFRESH_TIME);
            // The summary interstitial needs ads allowed, no ad-free flag and a death count above
            // the plays threshold; with the default of 10 it can first appear on the 11th death.
            if (_canShowAds && 
                !GameSave.IsAdFree() &&
                GameSave.GetDieNumber() > GetConfigMopubPlaysFromStart(MOPUB_SUMMARY))
            {
                HideBanner();
                // firstTimeSummary_ - the first interstitial uses the time counted from start instead of the regular interval
                if (firstTimeSummary_ && MassPack.Instance.freeCoinsAdsWatched_ == 0)
                {
                    MassPack.MopubShowInterstitialAd(MOPUB_SUMMARY, GetConfigMopubTimeFromStart(MOPUB_SUMMARY), EventMassPackShowInterstitialAdSuccess, EventMassPackShowInterstitialAdError);
                }
                else
                {
                    MassPack.MopubShowInterstitialAd(MOPUB_SUMMARY, GetConfigMopubTime(MOPUB_SUMMARY), EventMassPackShowInterstitialAdSuccess, EventMassPackShowInterstitialAdError);
                }
            }
            // Called right after the interstitial request as well as in both ad callbacks; it does
            // nothing when ad-free.
            ShowBanner();
        }

        /// <summary>
        /// Shows and then at once hides the banner, leaving it hidden; with the ad-free flag set,
        /// both calls are skipped.
        /// </summary>
        public static void InitializeBanner()
        {
            if(!GameSave.IsAdFree())
            {
                MassPack.MopubShowBannerAd(MOPUB_BANNER);
                MassPack.MopubHideBannerAd(MOPUB_BANNER);
            }
        }

        public static void ShowBanner()
        {
            if (!GameSave.IsAdFree())
            {
                MassPack.MopubShowBannerAd(MOPUB_BANNER);
            }
        }

        /// <summary>
        /// Unlike ShowBanner, this ignores the ad-free flag.
        /// </summary>
        public static void HideBanner()
        {
           MassPack.MopubHideBannerAd(MOPUB_BANNER);
        }

        private void EventMassPackShowInterstitialAdSuccess(string _id)
        {
            ShowBanner();
            // Only a successful summary interstitial ends the first-time interval; the error
            // handler leaves firstTimeSummary_ set.
            if (MOPUB_SUMMARY.Equals(_id))
            {
                firstTimeSummary_ = false;
            }
        }
        private void EventMassPackShowInterstitialAdError(string _id, int _errorCode)
        {
            ShowBanner();
            QuaneRen.Log("MassGameCustom EventMassPackShowInterstitialAdError _id: " + _id + " _errorCode: " + _errorCode);
        }

        #endregion

        #region RATE US

        public static void ShowRateUs()
        {
            // Android and Amazon are checked first, and every other platform gets the iOS id.
            if(MassPack.IsDevicePlatformAndroid())
            {
                MassPack.ShowRateUs(RATE_US_ID_ANDROID);
            }
            else if(MassPack.IsDevicePlatformAmazon())
            {
                MassPack.ShowRateUs(RATE_US_ID_AMAZON);
            }
            else
            {
                MassPack.ShowRateUs(RATE_US_ID_IOS);
            }
        }

        #endregion
    }
}
