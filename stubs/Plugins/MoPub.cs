// Stand-in for the MoPub Unity SDK (old MoPubManager/MoPubBinding API): a device with ad fill, answering on later frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum MoPubBannerType { Size320x50, Size300x250, Size728x90, Size160x600 }
public enum MoPubAdPosition { TopLeft, TopCenter, TopRight, Centered, BottomLeft, BottomCenter, BottomRight }
public class MoPubMediationSetting { }

public class MoPubManager : MonoBehaviour
{
    public class BannerData { public string adUnitId; public float height; }
    public class RewardedVideoData { public string adUnitId; public float amount; }

    public static event Action<string> adViewDidFailToLoadAdEvent, interstitialDidLoadAdEvent, interstitialDidFailToLoadAdEvent, interstitialDidDismissEvent, interstitialDidExpireEvent;
    public static event Action<string> onRewardedVideoLoadedEvent, onRewardedVideoFailedEvent, onRewardedVideoExpiredEvent, onRewardedVideoShownEvent, onRewardedVideoFailedToPlayEvent, onRewardedVideoClosedEvent, onRewardedVideoLeavingApplicationEvent;
    public static event Action<BannerData> adViewDidLoadAdEvent;
    public static event Action<RewardedVideoData> onRewardedVideoReceivedRewardEvent;

    static MoPubManager instance_;
    internal List<KeyValuePair<float, Action>> pending_ = new List<KeyValuePair<float, Action>>();
    internal HashSet<string> loaded_ = new HashSet<string>();

    // Made on first use and kept across scene loads; a new one (a new run of the game) starts with no listeners.
    public static MoPubManager Instance
    {
        get
        {
            if (instance_ == null)
            {
                adViewDidFailToLoadAdEvent = interstitialDidLoadAdEvent = interstitialDidFailToLoadAdEvent = interstitialDidDismissEvent = interstitialDidExpireEvent = null;
                onRewardedVideoLoadedEvent = onRewardedVideoFailedEvent = onRewardedVideoExpiredEvent = onRewardedVideoShownEvent = onRewardedVideoFailedToPlayEvent = onRewardedVideoClosedEvent = onRewardedVideoLeavingApplicationEvent = null;
                adViewDidLoadAdEvent = null;
                onRewardedVideoReceivedRewardEvent = null;
                var g = new GameObject("MoPubManager");
                DontDestroyOnLoad(g);
                instance_ = g.AddComponent<MoPubManager>();
            }
            return instance_;
        }
    }

    // Ad time runs on unscaled time: the game pauses itself (timeScale 0) while an ad shows.
    internal void Later(float seconds, Action a) { pending_.Add(new KeyValuePair<float, Action>(Time.realtimeSinceStartup + seconds, a)); }

    void Update()
    {
        foreach (var p in pending_.ToList())
            if (p.Key <= Time.realtimeSinceStartup && pending_.Remove(p)) p.Value();
    }

    internal static void Load(string adUnitId, bool rewarded)
    {
        MoPubManager m = Instance;
        bool fail = MoPubBinding.FailToLoad;
        m.Later(MoPubBinding.LoadSeconds, () =>
        {
            if (!fail) m.loaded_.Add(adUnitId);
            Action<string> e = rewarded ? (fail ? onRewardedVideoFailedEvent : onRewardedVideoLoadedEvent) : (fail ? interstitialDidFailToLoadAdEvent : interstitialDidLoadAdEvent);
            e?.Invoke(adUnitId);
        });
    }

    internal static void Show(string adUnitId, bool rewarded)
    {
        MoPubManager m = Instance;
        if (!m.loaded_.Remove(adUnitId))
        {
            m.Later(0, () => (rewarded ? onRewardedVideoFailedToPlayEvent : interstitialDidFailToLoadAdEvent)?.Invoke(adUnitId));
            return;
        }
        if (!rewarded) { m.Later(MoPubBinding.PlaySeconds, () => interstitialDidDismissEvent?.Invoke(adUnitId)); return; }
        int amount = MoPubBinding.RewardAmount;
        m.Later(0, () => onRewardedVideoShownEvent?.Invoke(adUnitId));
        m.Later(MoPubBinding.PlaySeconds, () => onRewardedVideoReceivedRewardEvent?.Invoke(new RewardedVideoData { adUnitId = adUnitId, amount = amount }));
        m.Later(MoPubBinding.PlaySeconds, () => onRewardedVideoClosedEvent?.Invoke(adUnitId));
    }

    internal static void LoadBanner(string adUnitId, float height)
    {
        bool fail = MoPubBinding.FailToLoad;
        Instance.Later(MoPubBinding.LoadSeconds, () =>
        {
            if (fail) adViewDidFailToLoadAdEvent?.Invoke(adUnitId);
            else adViewDidLoadAdEvent?.Invoke(new BannerData { adUnitId = adUnitId, height = height });
        });
    }
}

public static class MoPubBinding
{
    /// <summary>When set, every ad request answers "failed to load".</summary>
    public static bool FailToLoad;
    /// <summary>The reward a watched rewarded video grants.</summary>
    public static int RewardAmount = 50;
    public static float LoadSeconds = 0.5f, PlaySeconds = 1f;
    static float viewportHeight_ = -1;

    static void Log(string call, string answer) { Debug.Log("[MoPub] " + call + " -> " + answer); }
    static string LoadAnswer { get { return FailToLoad ? "failed to load" : "loaded"; } }

    /// <summary>
    /// These lifecycle calls only log in this stub, whereas the SDK passes them on to its native
    /// side.
    /// </summary>
    public static void onResume() { Log("onResume()", "resumed"); }
    public static void onDestroy() { Log("onDestroy()", "destroyed"); }
    public static void onBackPressed() { Log("onBackPressed()", "ignored, the ad plays on"); }

    public static void requestInterstitialAd(string adUnitId)
    {
        Log("requestInterstitialAd(" + adUnitId + ")", LoadAnswer);
        MoPubManager.Load(adUnitId, false);
    }
    public static void showInterstitialAd(string adUnitId)
    {
        bool ready = MoPubManager.Instance.loaded_.Contains(adUnitId);
        Log("showInterstitialAd(" + adUnitId + ")", ready ? "shown, dismissed after " + PlaySeconds + " s" : "not loaded");
        MoPubManager.Show(adUnitId, false);
    }

    public static void initializeRewardedVideo() { Log("initializeRewardedVideo()", "initialized"); }
    public static void requestRewardedVideo(string adUnitId, List<MoPubMediationSetting> mediationSettings = null)
    {
        Log("requestRewardedVideo(" + adUnitId + ")", LoadAnswer);
        MoPubManager.Load(adUnitId, true);
    }
    public static void showRewardedVideo(string adUnitId)
    {
        bool ready = MoPubManager.Instance.loaded_.Contains(adUnitId);
        Log("showRewardedVideo(" + adUnitId + ")", ready ? "shown, reward " + RewardAmount + ", closed after " + PlaySeconds + " s" : "failed to play");
        MoPubManager.Show(adUnitId, true);
    }

    public static void createBanner(MoPubBannerType bannerType, MoPubAdPosition position, string adUnitId)
    {
        float h = Pixels(bannerType);
        Log("createBanner(" + bannerType + ", " + position + ", " + adUnitId + ")", FailToLoad ? "failed to load" : "loaded, height " + h);
        MoPubManager.LoadBanner(adUnitId, h);
    }
    /// <summary>
    /// This only logs: the SDK shows or hides its native banner view, but this stub never draws a
    /// banner.
    /// </summary>
    public static void showBanner(bool shouldShow) { Log("showBanner(" + shouldShow + ")", shouldShow ? "shown" : "hidden"); }
    /// <summary>
    /// This only logs, whereas the SDK removes the banner view.
    /// </summary>
    public static void destroyBanner() { Log("destroyBanner()", "destroyed"); }

    /// <summary>The banner's height as a fraction of the screen height.</summary>
    public static float GetBannerViewportHeight(MoPubBannerType bannerType)
    {
        float h = Pixels(bannerType) / Screen.height;
        if (h != viewportHeight_) Log("GetBannerViewportHeight(" + bannerType + ")", h.ToString());
        return viewportHeight_ = h;
    }

    // Banner height in pixels: its height in dp on a phone 360 dp wide.
    static float Pixels(MoPubBannerType t) { return int.Parse(t.ToString().Split('x')[1]) * Screen.width / 360f; }
}
