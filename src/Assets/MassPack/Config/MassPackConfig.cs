/*
 * Holds, as a Unity ScriptableObject asset, the feature flags and per-platform identifiers for the
 * game's store, ad, social, analytics, notification and patching services. Most getters take a
 * logical id and a platform string ("DevicePlatformIos", "DevicePlatformAndroid" or
 * "DevicePlatformAmazon"); the MoPub getters also take a device-type string. They scan the
 * matching list for the first entry whose id_ equals that id and return null or a fixed default
 * when nothing matches. The Add and Remove methods grow a list by one empty entry or drop its last
 * one. Several ad-network checks report enabled only when MoPub is enabled too, and patcher
 * settings sit in an array indexed by the BuildPlatform value.
 */
using System.Collections.Generic;
using UnityEngine;

public class MassPackConfig : ScriptableObject
{
#region enum

    /// <summary>
    /// The values serve as indices into patcherData_ (IPHONE 0, ANDROID 1, AMAZON 2), so their
    /// order must stay in step with that three-slot array. Unity also stores enum fields by their
    /// integer value, so reordering them changes what saved assets mean.
    /// </summary>
    public enum BuildPlatform
    {
        IPHONE,
        ANDROID,
        AMAZON
    }

    /// <summary>
    /// Read back only through GetIAPType, which falls back to CONSUMABLE for empty or unknown ids.
    /// </summary>
    public enum IAPType
    {
        CONSUMABLE,
        NON_CONSUMABLE
    }

    /// <summary>
    /// The static GetMopubBannerSize overload converts each value to the MoPub plugin's
    /// MoPubBannerType. Size320x50 is the fallback wherever a per-id lookup fails.
    /// </summary>
    public enum MopubBannerSize
    {
        Size320x50,
        Size300x250,
        Size728x90,
        Size160x600
    }

    /// <summary>
    /// The static GetMopubBannerPosition overload converts these to MoPubAdPosition. Per-id lookups
    /// fall back to Centered, while the converter's default branch yields TopLeft.
    /// </summary>
    public enum MopubBannerPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        Centered,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

#endregion

#region const

    public const string APP_LOVIN_DEVELOPER_SDK_KEY = "APPLOVIN_SDK_KEY_PLACEHOLDER";

#endregion

    /// <summary>
    /// Read by the isBuildPlatform checks, which in turn gate Crashlytics and the OBB downloader
    /// flag.
    /// </summary>
    public BuildPlatform buildPlatform_;

    public bool isGameCenterEnabled_;

    public string GooglePlayAppId_ = string.Empty;

    /// <summary>
    /// Takes effect only through isAndroidObbDownloader, which ignores it for AMAZON builds.
    /// </summary>
    public bool isAndroidUseObb_;

    public string AndroidObbKey_;

    /// <summary>
    /// Each entry maps one logical id to per-platform leaderboard ids. Lookups return from the
    /// first entry whose id_ matches, so a later entry with the same id_ never changes the result.
    /// </summary>
    public List<Ids> gameCenterLeaderboardId_ = new List<Ids>();

    public List<Ids> gameCenterAchievementId_ = new List<Ids>();

    public bool isIAPEnabled_;

    /// <summary>
    /// Each entry carries a purchase type alongside the per-platform product ids. GetIAPId and
    /// GetIAPType both use the first entry with a matching id_.
    /// </summary>
    public List<IAPIds> IAPId_ = new List<IAPIds>();

    public bool isMopubEnabled_;

    /// <summary>
    /// Each entry holds separate phone and tablet ad unit ids for every platform. MopubRewardedId_
    /// reuses the same shape for rewarded units.
    /// </summary>
    public List<MopubIds> MopubId_ = new List<MopubIds>();

    public List<MopubIds> MopubRewardedId_ = new List<MopubIds>();

    /// <summary>
    /// Banner entries add a size and a position per device type, shared by all three platforms.
    /// </summary>
    public List<MopubBannerIds> MopubBannerId_ = new List<MopubBannerIds>();

    public bool isFreeCoinsEnabled_;

    public bool isAnalyticsEnabled_;

    public SimpleIds UnityAnalyticsId_ = new SimpleIds();

    public bool isFacebookEnabled_;

    public string FacebookAppId_ = string.Empty;

    public string FacebookAppName_ = string.Empty;

    /// <summary>
    /// Stored as one comma-separated string built by AddFacebookPermission rather than as a list.
    /// </summary>
    public string FacebookPermissions_ = string.Empty;

    public string FacebookScoreLeaderboardId_ = string.Empty;

    public string facebookInviteTitle_ = string.Empty;

    public string facebookInviteMessage_ = string.Empty;

    public bool isChartboostEnabled_;

    /// <summary>
    /// Each SimpleIds field holds one value per platform with no logical key. Its getter switches
    /// on the platform string and returns null for any other string.
    /// </summary>
    public SimpleIds ChartboostAppId_ = new SimpleIds();

    public SimpleIds ChartboostAppSignature_ = new SimpleIds();

    public bool isTapjoyEnabled_;

    public SimpleIds TapjoyAppId_ = new SimpleIds();

    public SimpleIds TapjoyAppSecret_ = new SimpleIds();

    public List<Ids> tapjoyActionId_ = new List<Ids>();

    public bool isUnityAdsEnabled_;

    public SimpleIds UnityAdsAppId_ = new SimpleIds();

    public SimpleIds UnityAdsRewardAdId_ = new SimpleIds();

    public bool isAdColonyEnabled_;

    public bool isAppLovinEnabled_;

    public bool isGoogleMobileAdsEnabled_;

    public bool isNotificationEnabled_;

    public bool isOnlyLocalNotificationEnabled_;

    public List<Ids> notificationSoundName_ = new List<Ids>();

    public string GoogleCloudMessagingSenderId_ = string.Empty;

    public bool isCrashlyticsEnabled_;

    public string FabricApiKey_ = string.Empty;

    public string FabricAndroidBuildId_ = string.Empty;

    public string serverVerifyIapPurchaseUrl_;

    public string serverGameName_;

    public string serverGameVersion_;

    /// <summary>
    /// One slot per BuildPlatform value. A null slot reads in the patcher getters as disabled, with
    /// no URL and version -1.
    /// </summary>
    public PatcherData[] patcherData_ = new PatcherData[3];

    public string customDefines_;

    public bool isInMobiEnabled_;

    public bool isFacebookAdsEnabled_;

#region Game Center

    public bool isGameCenterEnabled()
    {
        return isGameCenterEnabled_;
    }

    /// <summary>
    /// Appends an entry whose fields are all null until they are set; every Add method below
    /// follows this pattern.
    /// </summary>
    public void AddGameCenterLeaderboardId()
    {
        gameCenterLeaderboardId_.Add(new Ids());
    }

    /// <summary>
    /// Drops only the last entry. On an empty list RemoveAt(-1) throws ArgumentOutOfRangeException,
    /// so Count must be above zero; every Remove method below has the same precondition.
    /// </summary>
    public void RemoveGameCenterLeaderboardId()
    {
        gameCenterLeaderboardId_.RemoveAt(gameCenterLeaderboardId_.Count - 1);
    }

    /// <summary>
    /// Returns null for a null or empty id, for an id with no entry, and for a platform string
    /// outside the three cases. An unmatched platform does not leave the loop because the inner
    /// switch has no default, so the scan continues and still ends at null. Example: id "high" with
    /// "DevicePlatformAndroid" returns androidId_ of the first entry whose id_ is "high".
    /// </summary>
    public string GetGameCenterLeaderdoardId(string _id, string _platform)
    {
        if (string.IsNullOrEmpty(_id)) {
            return null;
        }

        for (int a = 0; a < gameCenterLeaderboardId_.Count; a++) {
            if (gameCenterLeaderboardId_[a].id_.Equals(_id)) {
                switch (_platform) {
                case "DevicePlatformIos":
                    return gameCenterLeaderboardId_[a].iosId_;
                case "DevicePlatformAndroid":
                    return gameCenterLeaderboardId_[a].androidId_;
                case "DevicePlatformAmazon":
                    return gameCenterLeaderboardId_[a].amazonId_;
                }
            }
        }

        return null;
    }

    public void AddGameCenterAchievementId()
    {
        gameCenterAchievementId_.Add(new Ids());
    }

    public void RemoveGameCenterAchievementId()
    {
        gameCenterAchievementId_.RemoveAt(gameCenterAchievementId_.Count - 1);
    }

    /// <summary>
    /// Same lookup rules as the leaderboard getter, applied to gameCenterAchievementId_.
    /// </summary>
    public string GetGameCenterAchievementId(string _id, string _platform)
    {
        if (string.IsNullOrEmpty(_id)) {
            return null;
        }
        
        for (int a = 0; a < gameCenterAchievementId_.Count; a++) {
            if (gameCenterAchievementId_[a].id_.Equals(_id)) {
                switch (_platform) {
                case "DevicePlatformIos":
                    return gameCenterAchievementId_[a].iosId_;
                case "DevicePlatformAndroid":
                    return gameCenterAchievementId_[a].androidId_;
                case "DevicePlatformAmazon":
                    return gameCenterAchievementId_[a].amazonId_;
                }
            }
        }
        
        return null;
    }

#endregion

#region IAP

    public bool isIAPEnabled()
    {
        return isIAPEnabled_;
    }

    public void AddIAPId()
    {
        IAPId_.Add(new IAPIds());
    }

    public void RemoveIAPId()
    {
        IAPId_.RemoveAt(IAPId_.Count - 1);
    }

    /// <summary>
    /// Same first-match lookup as the leaderboard getter, returning the store product id for the
    /// given platform.
    /// </summary>
    public string GetIAPId(string _id, string _platform)
    {
        if (string.IsNullOrEmpty(_id)) {
            return null;
        }
        
        for (int a = 0; a < IAPId_.Count; a++) {
            if (IAPId_[a].id_.Equals(_id)) {
                switch (_platform) {
                case "DevicePlatformIos":
                    return IAPId_[a].iosId_;
                case "DevicePlatformAndroid":
                    return IAPId_[a].androidId_;
                case "DevicePlatformAmazon":
                    return IAPId_[a].amazonId_;
                }
            }
        }
        
        return null;
    }

    /// <summary>
    /// Ignores _platform because one type is shared by every platform of an entry. Empty and
    /// unknown ids both yield CONSUMABLE, so a missing entry looks the same as a consumable one.
    /// </summary>
    public IAPType GetIAPType(string _id, string _platform)
    {
        if (string.IsNullOrEmpty(_id)) {
            return IAPType.CONSUMABLE;
        }
        
        for (int a = 0; a < IAPId_.Count; a++) {
            if (IAPId_[a].id_.Equals(_id)) {
                return IAPId_[a].type_;
            }
        }
        
        return IAPType.CONSUMABLE;
    }

#endregion

#region MoPub

    public bool isMopubEnabled()
    {
        return isMopubEnabled_;
    }

    public void AddMopubId()
    {
        MopubId_.Add(new MopubIds());
    }

    public void RemoveMopubId()
    {
        MopubId_.RemoveAt(MopubId_.Count - 1);
    }

    /// <summary>
    /// Takes the first entry with a matching id_, then resolves platform and device type in two
    /// steps. With a known platform, a device type other than "DeviceTypePhone" or
    /// "DeviceTypeTablet" returns null at once; an unknown platform falls through and keeps
    /// scanning. Example: ("main", "DevicePlatformIos", "DeviceTypeTablet") returns iosTabletId_ of
    /// the first "main" entry.
    /// </summary>
    public string GetMopubId(string _id, string _platform, string _type)
    {
        if (string.IsNullOrEmpty(_id)) {
            return null;
        }
        
        for (int a = 0; a < MopubId_.Count; a++) {
            if (MopubId_[a].id_.Equals(_id)) {
                switch (_platform) {
                case "DevicePlatformIos":
                    if (_type == "DeviceTypePhone") {
                        return MopubId_[a].iosPhoneId_;
                    } else if (_type == "DeviceTypeTablet") {
                        return MopubId_[a].iosTabletId_;
                    } else {
                        return null;
                    }

                case "DevicePlatformAndroid":
                    if (_type == "DeviceTypePhone") {
                        return MopubId_[a].androidPhoneId_;
                    } else if (_type == "DeviceTypeTablet") {
                        return MopubId_[a].androidTabletId_;
                    } else {
                        return null;
                    }

                case "DevicePlatformAmazon":
                    if (_type == "DeviceTypePhone") {
                        return MopubId_[a].amazonPhoneId_;
                    } else if (_type == "DeviceTypeTablet") {
                        return MopubId_[a].amazonTabletId_;
                    } else {
                        return null;
                    }
                }
            }
        }
        
        return null;
    }

    public void AddMopubRewardedId()
    {
        MopubRewardedId_.Add(new MopubIds());
    }

    public void RemoveMopubRewardedId()
    {
        MopubRewardedId_.RemoveAt(MopubRewardedId_.Count - 1);
    }

    /// <summary>
    /// Same two-step resolution as GetMopubId, over the rewarded list.
    /// </summary>
    public string GetMopubRewardedId(string _id, string _platform, string _type)
    {
        if (string.IsNullOrEmpty(_id)) {
            return null;
        }

        for (int a = 0; a < MopubRewardedId_.Count; a++) {
            if (MopubRewardedId_[a].id_.Equals(_id)) {
                switch (_platform) {
                case "DevicePlatformIos":
                    if (_type == "DeviceTypePhone") {
                        return MopubRewardedId_[a].iosPhoneId_;
                    } else if (_type == "DeviceTypeTablet") {
                        return MopubRewardedId_[a].iosTabletId_;
                    } else {
                        return null;
                    }

                case "DevicePlatformAndroid":
                    if (_type == "DeviceTypePhone") {
                        return MopubRewardedId_[a].androidPhoneId_;
                    } else if (_type == "DeviceTypeTablet") {
                        return MopubRewardedId_[a].androidTabletId_;
                    } else {
                        return null;
                    }

                case "DevicePlatformAmazon":
                    if (_type == "DeviceTypePhone") {
                        return MopubRewardedId_[a].amazonPhoneId_;
                    } else if (_type == "DeviceTypeTablet") {
                        return MopubRewardedId_[a].amazonTabletId_;
                    } else {
                        return null;
                    }
                }
            }
        }

        return null;
    }

    public void AddMopubBannerId()
    {
        MopubBannerId_.Add(new MopubBannerIds());
    }

    public void RemoveMopubBannerId()
    {
        MopubBannerId_.RemoveAt(MopubBannerId_.Count - 1);
    }

    /// <summary>
    /// Same two-step resolution as GetMopubId, over the banner list.
    /// </summary>
    public string GetMopubBannerId(string _id, string _platform, string _type)
    {
        if (string.IsNullOrEmpty(_id)) {
            return null;
        }
        
        for (int a = 0; a < MopubBannerId_.Count; a++) {
            if (MopubBannerId_[a].id_.Equals(_id)) {
                switch (_platform) {
                case "DevicePlatformIos":
                    if (_type == "DeviceTypePhone") {
                        return MopubBannerId_[a].iosPhoneId_;
                    } else if (_type == "DeviceTypeTablet") {
                        return MopubBannerId_[a].iosTabletId_;
                    } else {
                        return null;
                    }

                case "DevicePlatformAndroid":
                    if (_type == "DeviceTypePhone") {
                        return MopubBannerId_[a].androidPhoneId_;
                    } else if (_type == "DeviceTypeTablet") {
                        return MopubBannerId_[a].androidTabletId_;
                    } else {
                        return null;
                    }

                case "DevicePlatformAmazon":
                    if (_type == "DeviceTypePhone") {
                        return MopubBannerId_[a].amazonPhoneId_;
                    } else if (_type == "DeviceTypeTablet") {
                        return MopubBannerId_[a].amazonTabletId_;
                    } else {
                        return null;
                    }
                }
            }
        }
        
        return null;
    }

    /// <summary>
    /// Size depends only on device type, so _platform is unused. Size320x50 comes back for an empty
    /// id, an unknown id, or a device type other than phone or tablet.
    /// </summary>
    public MopubBannerSize GetMopubBannerSize(string _id, string _platform, string _type)
    {
        if (string.IsNullOrEmpty(_id)) {
            return MopubBannerSize.Size320x50;
        }
        
        for (int a = 0; a < MopubBannerId_.Count; a++) {
            if (MopubBannerId_[a].id_.Equals(_id)) {
                if (_type == "DeviceTypePhone") {
                    return MopubBannerId_[a].phoneSize_;
                } else if (_type == "DeviceTypeTablet") {
                    return MopubBannerId_[a].tabletSize_;
                } else {
                    return MopubBannerSize.Size320x50;
                }
            }
        }
        
        return MopubBannerSize.Size320x50;
    }

    /// <summary>
    /// Maps the stored enum by name to the MoPub plugin's banner type. Any value outside the four
    /// cases, such as an out-of-range int cast, becomes Size320x50.
    /// </summary>
    public static MoPubBannerType GetMopubBannerSize(MopubBannerSize _size)
    {
        switch (_size) {
        case MopubBannerSize.Size320x50:
            return MoPubBannerType.Size320x50;
        case MopubBannerSize.Size300x250:
            return MoPubBannerType.Size300x250;
        case MopubBannerSize.Size728x90:
            return MoPubBannerType.Size728x90;
        case MopubBannerSize.Size160x600:
            return MoPubBannerType.Size160x600;
        default:
            return MoPubBannerType.Size320x50;
        }
    }

    /// <summary>
    /// Mirrors GetMopubBannerSize for position, with Centered as the fallback in every unmatched
    /// case.
    /// </summary>
    public MopubBannerPosition GetMopubBannerPosition(string _id, string _platform, string _type)
    {
        if (string.IsNullOrEmpty(_id)) {
            return MopubBannerPosition.Centered;
        }
        
        for (int a = 0; a < MopubBannerId_.Count; a++) {
            if (MopubBannerId_[a].id_.Equals(_id)) {
                if (_type == "DeviceTypePhone") {
                    return MopubBannerId_[a].phonePosition_;
                } else if (_type == "DeviceTypeTablet") {
                    return MopubBannerId_[a].tabletPosition_;
                } else {
                    return MopubBannerPosition.Centered;
                }
            }
        }
        
        return MopubBannerPosition.Centered;
    }

    /// <summary>
    /// Maps by name to MoPubAdPosition. The default branch gives TopLeft, not the Centered fallback
    /// used by the per-id lookup.
    /// </summary>
    public static MoPubAdPosition GetMopubBannerPosition(MopubBannerPosition _position)
    {
        switch (_position) {
        case MopubBannerPosition.TopLeft:
            return MoPubAdPosition.TopLeft;
        case MopubBannerPosition.TopCenter:
            return MoPubAdPosition.TopCenter;
        case MopubBannerPosition.TopRight:
            return MoPubAdPosition.TopRight;
        case MopubBannerPosition.Centered:
            return MoPubAdPosition.Centered;
        case MopubBannerPosition.BottomLeft:
            return MoPubAdPosition.BottomLeft;
        case MopubBannerPosition.BottomCenter:
            return MoPubAdPosition.BottomCenter;
        case MopubBannerPosition.BottomRight:
            return MoPubAdPosition.BottomRight;
        default:
            return MoPubAdPosition.TopLeft;
        }
    }

#endregion

#region Free Coins

    public bool isFreeCoinsEnabled()
    {
        return isFreeCoinsEnabled_;
    }

#endregion

#region Unity Analytics

    public bool isAnalyticsEnabled()
    {
        return isAnalyticsEnabled_;
    }

    /// <summary>
    /// Platform strings other than the three handled ones return null.
    /// </summary>
    public string GetUnityAnalyticsId(string _platform)
    {
        switch (_platform) {
        case "DevicePlatformIos":
            return UnityAnalyticsId_.iosId_;
        case "DevicePlatformAndroid":
            return UnityAnalyticsId_.androidId_;
        case "DevicePlatformAmazon":
            return UnityAnalyticsId_.amazonId_;
        default:
            return null;
        }
    }

#endregion

#region Facebook

    public bool isFacebookEnabled()
    {
        return isFacebookEnabled_;
    }

    public void ClearFacebookPermissions()
    {
        FacebookPermissions_ = string.Empty;
    }

    /// <summary>
    /// Appends without checking for duplicates. Example: starting from empty, adding "email" then
    /// "public_profile" leaves "email,public_profile". Calling ClearFacebookPermissions first
    /// rebuilds the value from scratch.
    /// </summary>
    public void AddFacebookPermission(string _permission)
    {
        if (string.IsNullOrEmpty(FacebookPermissions_)) {
            FacebookPermissions_ = _permission;
        } else {
            FacebookPermissions_ += "," + _permission;
        }
    }

    public string GetFacebookPermissions()
    {
        return FacebookPermissions_;
    }

    /// <summary>
    /// _platform is unused, so one app id serves every platform; GetFacebookAppName works the same
    /// way.
    /// </summary>
    public string GetFacebookAppId(string _platform)
    {
        return FacebookAppId_;
    }

    public string GetFacebookAppName(string _platform)
    {
        return FacebookAppName_;
    }

    public string GetFacebookInviteTitle()
    {
        return facebookInviteTitle_;
    }
        
    public string GetFacebookInviteMessage()
    {
        return facebookInviteMessage_;
    }

#endregion
    
#region Chartboost

    public bool isChartboostEnabled()
    {
        return isChartboostEnabled_;
    }

    public string GetChartboostAppId(string _platform)
    {
        switch (_platform) {
        case "DevicePlatformIos":
            return ChartboostAppId_.iosId_;
        case "DevicePlatformAndroid":
            return ChartboostAppId_.androidId_;
        case "DevicePlatformAmazon":
            return ChartboostAppId_.amazonId_;
        default:
            return null;
        }
    }

    public string GetChartboostAppSignature(string _platform)
    {
        switch (_platform) {
        case "DevicePlatformIos":
            return ChartboostAppSignature_.iosId_;
        case "DevicePlatformAndroid":
            return ChartboostAppSignature_.androidId_;
        case "DevicePlatformAmazon":
            return ChartboostAppSignature_.amazonId_;
        default:
            return null;
        }
    }

#endregion

#region Tapjoy

    public bool isTapjoyEnabled()
    {
        return isTapjoyEnabled_;
    }

    public string GetTapjoyAppId(string _platform)
    {
        switch (_platform) {
        case "DevicePlatformIos":
            return TapjoyAppId_.iosId_;
        case "DevicePlatformAndroid":
            return TapjoyAppId_.androidId_;
        case "DevicePlatformAmazon":
            return TapjoyAppId_.amazonId_;
        default:
            return null;
        }
    }

    public string GetTapjoyAppSecret(string _platform)
    {
        switch (_platform) {
        case "DevicePlatformIos":
            return TapjoyAppSecret_.iosId_;
        case "DevicePlatformAndroid":
            return TapjoyAppSecret_.androidId_;
        case "DevicePlatformAmazon":
            return TapjoyAppSecret_.amazonId_;
        default:
            return null;
        }
    }

    public void AddTapjoyActionId()
    {
        tapjoyActionId_.Add(new Ids());
    }

    public void RemoveTapjoyActionId()
    {
        tapjoyActionId_.RemoveAt(tapjoyActionId_.Count - 1);
    }

    /// <summary>
    /// Same first-match lookup as the Game Center getters, over tapjoyActionId_.
    /// </summary>
    public string GetTapjoyActionId(string _id, string _platform)
    {
        if (string.IsNullOrEmpty(_id)) {
            return null;
        }
        
        for (int a = 0; a < tapjoyActionId_.Count; a++) {
            if (tapjoyActionId_[a].id_.Equals(_id)) {
                switch (_platform) {
                case "DevicePlatformIos":
                    return tapjoyActionId_[a].iosId_;
                case "DevicePlatformAndroid":
                    return tapjoyActionId_[a].androidId_;
                case "DevicePlatformAmazon":
                    return tapjoyActionId_[a].amazonId_;
                }
            }
        }
        
        return null;
    }

#endregion

#region Unity Ads

    /// <summary>
    /// True only when both this flag and the MoPub flag are set. Clearing isMopubEnabled_ therefore
    /// also turns off AdColony, AppLovin, Google Mobile Ads, InMobi and Facebook Ads in the checks
    /// below.
    /// </summary>
    public bool isUnityAdsEnabled()
    {
        return isUnityAdsEnabled_ && isMopubEnabled();
    }

    public string GetUnityAdsAppId(string _platform)
    {
        switch (_platform) {
        case "DevicePlatformIos":
            return UnityAdsAppId_.iosId_;
        case "DevicePlatformAndroid":
            return UnityAdsAppId_.androidId_;
        case "DevicePlatformAmazon":
            return UnityAdsAppId_.amazonId_;
        default:
            return null;
        }
    }

    public string GetUnityAdsRewardAdId(string _platform)
    {
        switch (_platform) {
        case "DevicePlatformIos":
            return UnityAdsRewardAdId_.iosId_;
        case "DevicePlatformAndroid":
            return UnityAdsRewardAdId_.androidId_;
        case "DevicePlatformAmazon":
            return UnityAdsRewardAdId_.amazonId_;
        default:
            return null;
        }
    }

#endregion

#region Ad Colony

    public bool isAdColonyEnabled()
    {
        return isAdColonyEnabled_ && isMopubEnabled();
    }

#endregion

#region App Lovin

    public bool isAppLovinEnabled()
    {
        return isAppLovinEnabled_ && isMopubEnabled();
    }

#endregion

#region Google Mobile Ads

    public bool isGoogleMobileAdsEnabled()
    {
        return isGoogleMobileAdsEnabled_ && isMopubEnabled();
    }

#endregion

#region Notification

    public bool isNotificationEnabled()
    {
        return isNotificationEnabled_;
    }

    public bool isOnlyLocalNotificationEnabled()
    {
        return isOnlyLocalNotificationEnabled_;
    }

    public void AddNotificationSoundName()
    {
        notificationSoundName_.Add(new Ids());
    }

    public void RemoveNotificationSoundName()
    {
        notificationSoundName_.RemoveAt(notificationSoundName_.Count - 1);
    }
    
    /// <summary>
    /// An id of "default" returns "default" before the list is searched, so a list entry with that
    /// id is never used. Other ids follow the same first-match platform lookup as the Game Center
    /// getters.
    /// </summary>
    public string GetNotificationSoundName(string _id, string _platform)
    {
        if (string.IsNullOrEmpty(_id)) {
            return null;
        }
        
        if (_id.Equals("default")) {
            return "default";
        }
        
        for (int a = 0; a < notificationSoundName_.Count; a++) {
            if (notificationSoundName_[a].id_.Equals(_id)) {
                switch (_platform) {
                case "DevicePlatformIos":
                    return notificationSoundName_[a].iosId_;
                case "DevicePlatformAndroid":
                    return notificationSoundName_[a].androidId_;
                case "DevicePlatformAmazon":
                    return notificationSoundName_[a].amazonId_;
                }
            }
        }
        
        return null;
    }

#endregion

#region Crashlytics

    /// <summary>
    /// AMAZON builds always get false whatever isCrashlyticsEnabled_ holds; the flag decides only
    /// for IPHONE and ANDROID builds.
    /// </summary>
    public bool isCrashlyticsEnabled()
    {
        if (isBuildPlatformAndroidAmazon()) {
            return false;
        }

        return isCrashlyticsEnabled_;
    }

#endregion

#region Patcher

    /// <summary>
    /// Indexes patcherData_ by the BuildPlatform value that matches the platform string. A null
    /// slot or an unknown string reads as disabled. The array needs at least three slots, or the
    /// AMAZON case throws IndexOutOfRangeException.
    /// </summary>
    public bool isPatcherEnabled(string _platform)
    {
        switch (_platform) {
        case "DevicePlatformIos":
            if (patcherData_[(int)BuildPlatform.IPHONE] != null) {
                return patcherData_[(int)BuildPlatform.IPHONE].isPatcherEnabled_;
            }
            return false;

        case "DevicePlatformAndroid":
            if (patcherData_[(int)BuildPlatform.ANDROID] != null) {
                return patcherData_[(int)BuildPlatform.ANDROID].isPatcherEnabled_;
            }
            return false;

        case "DevicePlatformAmazon":
            if (patcherData_[(int)BuildPlatform.AMAZON] != null) {
                return patcherData_[(int)BuildPlatform.AMAZON].isPatcherEnabled_;
            }
            return false;

        default:
            return false;
        }
    }

    /// <summary>
    /// Same slot lookup as isPatcherEnabled, returning null for a missing slot or an unknown
    /// platform.
    /// </summary>
    public string GetPatcherUrl(string _platform)
    {
        switch (_platform) {
        case "DevicePlatformIos":
            if (patcherData_[(int)BuildPlatform.IPHONE] != null) {
                return patcherData_[(int)BuildPlatform.IPHONE].patcherUrl_;
            }
            return null;

        case "DevicePlatformAndroid":
            if (patcherData_[(int)BuildPlatform.ANDROID] != null) {
                return patcherData_[(int)BuildPlatform.ANDROID].patcherUrl_;
            }
            return null;

        case "DevicePlatformAmazon":
            if (patcherData_[(int)BuildPlatform.AMAZON] != null) {
                return patcherData_[(int)BuildPlatform.AMAZON].patcherUrl_;
            }
            return null;

        default:
            return null;
        }
    }

    /// <summary>
    /// Returns -1 when no slot applies, which keeps it distinct from any non-negative stored
    /// version.
    /// </summary>
    public int GetPatcherVersion(string _platform)
    {
        switch (_platform) {
        case "DevicePlatformIos":
            if (patcherData_[(int)BuildPlatform.IPHONE] != null) {
                return patcherData_[(int)BuildPlatform.IPHONE].patcherVersion_;
            }
            return -1;

        case "DevicePlatformAndroid":
            if (patcherData_[(int)BuildPlatform.ANDROID] != null) {
                return patcherData_[(int)BuildPlatform.ANDROID].patcherVersion_;
            }
            return -1;

        case "DevicePlatformAmazon":
            if (patcherData_[(int)BuildPlatform.AMAZON] != null) {
                return patcherData_[(int)BuildPlatform.AMAZON].patcherVersion_;
            }
            return -1;
        default:
            return -1;
        }
    }

#endregion

#region Platform

    public bool isBuildPlatformIphone()
    {
        return buildPlatform_ == BuildPlatform.IPHONE;
    }

    public bool isBuildPlatformAndroid()
    {
        return buildPlatform_ == BuildPlatform.ANDROID;
    }

    public bool isBuildPlatformAndroidAmazon()
    {
        return buildPlatform_ == BuildPlatform.AMAZON;
    }

    /// <summary>
    /// True whenever the OBB flag is set and the build is not AMAZON, which includes IPHONE builds
    /// that have the flag set.
    /// </summary>
    public bool isAndroidObbDownloader()
    {
        if (isAndroidUseObb_ && !isBuildPlatformAndroidAmazon()) {
            return true;
        }

        return false;
    }

#endregion

#region InMobi

    public bool isInMobiEnabled()
    {
        return isInMobiEnabled_ && isMopubEnabled();
    }

#endregion

#region Facebook Header Bidding

    /// <summary>
    /// Needs three flags at once: its own, MoPub's and Facebook's, so disabling Facebook alone also
    /// turns this off.
    /// </summary>
    public bool isFacebookAdsEnabled()
    {
        return isFacebookAdsEnabled_ && isMopubEnabled() && isFacebookEnabled();
    }

#endregion

#region Enum, Struct, Class

    /// <summary>
    /// Generic keyed record: id_ is the logical name passed to the lookup getters, and the other
    /// fields are the platform-specific values they return.
    /// </summary>
    [System.Serializable]
    public class Ids
    {
        public string id_;

        public string iosId_;

        public string androidId_;

        public string amazonId_;
    }

    [System.Serializable]
    public class SimpleIds
    {
        public string iosId_;

        public string androidId_;

        public string amazonId_;
    }

    [System.Serializable]
    public class IAPIds
    {
        public string id_;

        public IAPType type_;

        public string iosId_;

        public string androidId_;

        public string amazonId_;
    }

    [System.Serializable]
    public class MopubIds
    {
        public string id_;

        public string iosPhoneId_;

        public string iosTabletId_;

        public string androidPhoneId_;

        public string androidTabletId_;

        public string amazonPhoneId_;

        public string amazonTabletId_;
    }

    /// <summary>
    /// Size and position are chosen per device type and shared by all platforms, while unit ids
    /// vary by both platform and device type.
    /// </summary>
    [System.Serializable]
    public class MopubBannerIds
    {
        public string id_;

        public MopubBannerSize phoneSize_;

        public MopubBannerPosition phonePosition_;

        public MopubBannerSize tabletSize_;

        public MopubBannerPosition tabletPosition_;

        public string iosPhoneId_;

        public string iosTabletId_;

        public string androidPhoneId_;

        public string androidTabletId_;

        public string amazonPhoneId_;

        public string amazonTabletId_;
    }

    /// <summary>
    /// One record per BuildPlatform slot of patcherData_.
    /// </summary>
    [System.Serializable]
    public class PatcherData
    {
        public bool isPatcherEnabled_;

        public string patcherUrl_;

        public int patcherVersion_;
    }

#endregion
}
