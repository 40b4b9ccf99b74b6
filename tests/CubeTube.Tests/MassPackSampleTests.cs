using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using UnityEngine;
using Xunit;

namespace CubeTube.Tests
{
    // The MassPack layer's services, tried through its sample scene's buttons.
    public class MassPackSampleTests
    {
        /// <summary>
        /// Returns only what the tap and the following one-second wait printed, so each assertion
        /// sees the reaction to that one button.
        /// </summary>
        static string Tap(PlayerRun run, string button) { return run.Do("tap " + button, "wait 1"); }

        // Another game server stand-in, answering one request from the given text, in place of the host.
        static GameServerStandIn Serve(string host, string request, string reply)
        {
            // A new temporary folder per call keeps replies from different tests apart; the reply
            // is stored under the request name plus ".json".
            string dir = Directory.CreateTempSubdirectory("cubetube-server").FullName;
            File.WriteAllText(Path.Combine(dir, request + ".json"), reply);
            GameServerStandIn server = GameServerStandIn.Start(dir);
            // Later requests to the host go to this server until the map entry is changed again;
            // the caller disposes the server.
            WWW.HostMap[host] = server.BaseAddress;
            return server;
        }

        [Fact]
        public void GameCenterAnswersNotAvailable()
        {
            using var run = new PlayerRun("MassPackSample");
            // With no game-center service present, initializing reports an error code instead of
            // succeeding.
            Assert.Contains("GameCenterInitializeError _errorCode: -1", Tap(run, "GameCenterInitialize"));
        }

        [Fact]
        public void ProductsAndTheAdFreePurchaseFailUnpaid()
        {
            using var run = new PlayerRun("MassPackSample");
            Assert.Contains("IAPRequestProductsError _errorCode: -1", Tap(run, "IAPRequestProducts"));
            string buy = Tap(run, "IAPBuyProduct");
            Assert.Contains("IAPBuyProductError _id: Ad Free _errorCode: -1", buy);
            // A failed buy must not go on to server verification, and the ad-free flag stays off.
            Assert.DoesNotContain("VerifyIapPurchase", buy);
            Assert.False(GameSave.IsAdFree());
        }

        [Fact]
        public void InterstitialIsShownWithTheGamePausedAndDismissed()
        {
            using var run = new PlayerRun("MassPackSample");
            // The first one-second wait gives the interstitial time to load before the tap; while
            // it is shown the game is paused at time scale 0.
            Assert.Contains("showInterstitialAd(mopub-interstitial-summary-android-phone) -> shown", run.Do("wait 1", "tap MopubShowInterstitialAd"));
            Assert.Equal(0f, Time.timeScale);
            // Two seconds later the ad has closed, success is printed and the time scale is back
            // to 1.
            Assert.Contains("ShowInterstitialAdSuccess _id: Summary", run.Do("wait 2"));
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void InterstitialIsRefusedWhileNoneIsLoadedAndWithinItsGap()
        {
            // The flag is on only while the session starts, so the load started at startup fails
            // and the later reload can succeed.
            MoPubBinding.FailToLoad = true;
            using var run = new PlayerRun("MassPackSample");
            MoPubBinding.FailToLoad = false;
            Assert.Contains("ShowInterstitialAdError _id: Summary _errorCode: 30", Tap(run, "MopubShowInterstitialAd"));   // still loading
            Assert.Contains("ShowInterstitialAdError _id: Summary _errorCode: 20", Tap(run, "MopubShowInterstitialAd"));   // failed to load: asks again
            Assert.Contains("ShowInterstitialAdSuccess", run.Do("tap MopubShowInterstitialAd", "wait 2"));
            Assert.Contains("ShowInterstitialAdError _id: Summary _errorCode: 40", Tap(run, "MopubShowInterstitialAdWithDelay"));
        }

        [Fact]
        public void FacebookInitLoginScoreFriendsInviteAndPhotoAnswer()
        {
            using var run = new PlayerRun("MassPackSample");
            // Asking for the photo before initializing is refused with code 0.
            Assert.Contains("GetProfilePhotoError _errorCode: 0", Tap(run, "FacebookGetUserPhoto"));   // not initialized
            // Taps the buttons in this order, since login needs init and the score, friends and
            // photo calls need a logged-in player, and joins their outputs.
            string fb = string.Concat(new[] { "FacebookInit", "FacebookLogin", "FacebookSendScore", "FacebookGetFriendsScores", "FacebookInvite", "FacebookGetUserPhoto" }.Select(b => Tap(run, b)));
            Assert.Contains("FacebookInitSuccess", fb);
            Assert.Contains("FacebookLoginSuccess", fb);
            Assert.Contains("1. id: 100000000000001 name: Local Player score: 40", fb);
            Assert.Contains("FacebookInviteSuccess", fb);
            Assert.Contains("GetProfilePhotoSuccess _id: 100000000000001", fb);
            // The downloaded photo ends up as a sprite on the sample's image with a rect of 1 by
            // 1.
            Assert.Equal(new Rect(0, 0, 1, 1), UnityEngine.Object.FindObjectOfType<MassPackTest>().userProfilePhoto_.sprite.rect);
        }

        [Fact]
        public void PatcherFetchesTheServersAnswerAndTheDemoResourceLoads()
        {
            using var run = new PlayerRun("MassPackSample");
            string patch = Tap(run, "PatcherRun");
            Assert.Contains("[GameServer] POST /patcher -> 200", patch);
            Assert.Contains("PatcherRunSuccess", patch);
            Assert.Contains("mass_pack_patcher_data = {\"patcher\":{\"version\":1,\"patcher_files\":[]}}", run.Do("prefs"));
            // Loading the demo bundle must print no exception and must add a TestAsset clone as a
            // child of the sample object.
            Assert.DoesNotContain("Exception", Tap(run, "PatcherLoadAssetBundle"));
            Transform sample = UnityEngine.Object.FindObjectOfType<MassPackTest>().transform;
            Assert.Contains("TestAsset(Clone)", Enumerable.Range(0, sample.childCount).Select(i => sample.GetChild(i).name));
        }

        [Fact]
        public void PatcherKeepsTheServersFileListUsesItOfflineAndRefusesAnOlderAnswer()
        {
            using var run = new PlayerRun("MassPackSample");
            string stand = WWW.HostMap["game-server.example"];
            // The temporary server answers once with a list holding file "Test" at version 3;
            // disposing it at the end of the using leaves the host pointing at a closed server.
            using (Serve("game-server.example", "patcher", "{\"patcher\":{\"version\":1,\"patcher_files\":[{\"name\":\"Test\",\"version\":3,\"url\":\"https://game-server.example/images/test\",\"size\":10}]}}"))
                Assert.Contains("PatcherRunSuccess", Tap(run, "PatcherRun"));
            // The file list from that answer is kept: file "Test" is read back at version 3.
            Assert.Equal(3, MassPack.GetPatcherFile("Test").version_);
            string offline = Tap(run, "PatcherRun");   // that server is gone: the saved list of this version is used
            Assert.Contains("Using local", offline);
            Assert.Contains("PatcherRunSuccess", offline);
            WWW.HostMap["game-server.example"] = stand;
            MassPack.Instance.patcherData_.version_ = 2;   // the stand-in answers version 1
            Assert.Contains("PatcherRunError _errorCode: 10", Tap(run, "PatcherRun"));
        }

        [Fact]
        public void PurchaseVerificationIsRefusedByTheServerAndWhenItDoesNotAnswer()
        {
            using var run = new PlayerRun("MassPackSample");
            string result = null;
            // The success callback sets "verified"; the failure callback sets the code and text
            // joined by a space, which the two checks below read.
            Action verify = () => MassPack.ServerVerifyIapPurchase(id => result = "verified", (id, code, text) => result = code + " " + text);
            verify();
            run.Do("wait 1");
            Assert.StartsWith("20 {", result);
            // Without a mapping the request cannot reach the host, which gives code 10 and the
            // resolve message.
            WWW.HostMap.Remove("game-server.example");
            verify();
            run.Do("wait 1");
            Assert.Equal("10 Cannot resolve destination host", result);
        }

        [Fact]
        public void FreeCoinsAnswerNotAvailable()
        {
            using var run = new PlayerRun("MassPackSample");
            string init = Tap(run, "FreeCoinsInitialize");
            // Initializing reports success even though the free-coins service is unavailable, and
            // showing its offers then fails.
            Assert.Contains("TapjoyFreeCoinsInitialize !isTapjoyAvailable", init);
            Assert.Contains("FreeCoinsInitializeSuccess", init);
            Assert.Contains("FreeCoinsShowTapjoyError", Tap(run, "FreeCoinsShowTapjoy"));
        }

        [Fact]
        public void WebViewAdIsPreloadedFromTheServerShownAndClosed()
        {
            using var run = new PlayerRun("MassPackSample");
            string preload = run.Do("tap PreloadWebView", "wait 2");
            Assert.Contains("[GameServer] GET /images/ad_close.png -> 200", preload);
            Assert.Contains("PreloadWebView success: https://ads.example/ad", preload);
            Assert.Contains("ShowWebView start", Tap(run, "ShowWebView"));
            // Once shown, the ad's action button is on screen; tapping it opens the ad's page and
            // tapping the ad image button closes the ad.
            Assert.Contains("button AdImageButtonAction", run.Do("screen"));
            Assert.Contains("OpenURL https://www.example.com/", Tap(run, "AdImageButtonAction"));
            Assert.Contains("ShowWebView end", Tap(run, "AdImageButton"));
            Assert.DoesNotContain("AdImage", run.Do("screen"));
        }

        [Fact]
        public void WebViewAdOfAnotherVersionOrFromAHostThatDoesNotAnswerIsNotShown()
        {
            using var run = new PlayerRun("MassPackSample");
            // The shipped ad description is served with its version raised from 0.1 to 0.2, and
            // that version is not accepted.
            string ad = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "ad.json"));
            using (Serve("ads.example", "ad", ad.Replace("\"version\": 0.1", "\"version\": 0.2")))
                Assert.Contains("PreloadWebView failure", run.Do("tap PreloadWebView", "wait 2"));
            // The temporary server is disposed by now; removing the entry means the host does not
            // answer at all.
            WWW.HostMap.Remove("ads.example");
            Assert.Contains("PreloadWebView failure", run.Do("tap PreloadWebView", "wait 2"));
            // With no preloaded ad, showing the web view prints no start and puts no ad image on
            // screen.
            Assert.DoesNotContain("ShowWebView start", Tap(run, "ShowWebView"));
            Assert.DoesNotContain("AdImage", run.Do("screen"));
        }

        [Fact]
        public void EveryTextTheCodeAsksForIsInTheShippedLanguageFile()
        {
            using var run = new PlayerRun("MassPackSample");
            // Walks up from the test binaries until a folder with a "src" subfolder is found,
            // which is taken as the source root.
            string src = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(src, "src"))) src = Path.GetDirectoryName(src);
            // Collects every id passed as a plain string literal to MassText.Text in the sources,
            // then adds six ids by name.
            var ids = Directory.GetFiles(Path.Combine(src, "src"), "*.cs", SearchOption.AllDirectories)
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), "MassText\\.Text\\(\"(\\w+)\"\\)").Select(m => m.Groups[1].Value))
                .Concat(new[] { "SocialPlatformAndroid", "SocialPlatformAmazon", "SocialPlatformIos", "LocalNotification1", "LocalNotification2", "LocalNotification3" }).ToList();
            // Fewer than 31 ids would mean the search did not find the source files, so the
            // empty-text check below would pass without checking anything.
            Assert.True(ids.Count > 30);
            Assert.DoesNotContain(ids, id => string.IsNullOrEmpty(MassText.Text(id)));
            // An unknown id returns null, so a null or empty text above means the id is missing
            // from the file.
            Assert.Null(MassText.Text("NoSuchText"));
            Assert.Contains("MassTranslate_current_language_name = English", run.Do("prefs"));
        }

        [Fact]
        public void GameConfigComesFromTheServerElseTheSavedOneElseTheShippedOfflineOne()
        {
            // Not disposed here: Restart disposes each run before starting the next one on the
            // same data folder.
            var run = new PlayerRun();
            WWW.HostMap.Remove("game-config.example");
            // Eight seconds is enough for the config request to finish at boot; with no host to
            // reach, the shipped offline value of 90 is used.
            run.Do("wait 8");
            Assert.Equal(90, MassGameCustom.GetConfigMopubTime("Summary"));
            // The next start reaches the server and gets 60, which is also saved in the data
            // folder.
            run = run.Restart();
            run.Do("wait 8");
            Assert.Equal(60, MassGameCustom.GetConfigMopubTime("Summary"));
            run = run.Restart();
            using (run)
            {
                // With the server unreachable again, the saved 60 is used instead of the shipped
                // 90.
                WWW.HostMap.Remove("game-config.example");
                run.Do("wait 8");
                Assert.Equal(60, MassGameCustom.GetConfigMopubTime("Summary"));
            }
        }
    }
}
