/*
 * Boots the full game in a Player session, goes through the main menu, runs and summaries, and
 * checks which ads, purchases, shares and notifications happen. Menu waits out the boot and closes
 * the web-view ad with the back key; Game plays one run to the summary and returns to the menu.
 * Runs use their own data folders unless they are restarted, so saved config, ad-free status and
 * skin use carry over between restarts on one folder. StartWith restarts the game with the
 * developer or platform option. Static switches and listeners are reset in finally blocks.
 */
using System;
using System.IO;
using CubeTubePlayer;
using UnityEngine;
using Xunit;

namespace CubeTube.Tests
{
    // The MassPack services as the main game uses them, from Boot through the main menu, runs and summaries.
    public class ServicesTests
    {
        // The main menu up with the web-view ad closed (the back key closes it).
        static readonly string[] Menu = { "wait 8", "key Escape", "wait 1" };

        // One run to the summary and back to the main menu; returns what it printed.
        static string Game(PlayerRun run) { return run.Do("tap StartGameButton", "wait 5", "tap ContinueButton", "wait 2"); }

        // The Player started again on the run's data with other options (--platform, --developer); the run keeps its output.
        static float BottomMenuY() { return MenuFlow.Instance.mainMenu_.bottomMenu_.anchoredPosition.y; }

        [Fact]
        public void ServerConfigIsFetchedAtBootKeptAndReplacedByTheOfflineOneWhenTheServerIsDown()
        {
            // Restart disposes this first run; only the last one is disposed by using.
            var run = new PlayerRun();
            run.Do("wait 8");
            // On boot with the server answering, its config asks for 2 plays from start before a
            // summary interstitial.
            Assert.Equal(2, MassGameCustom.GetConfigMopubPlaysFromStart("Summary"));
            run = run.Restart();
            using (run)
            {
                // With every host unmapped, the config request fails, the error is printed, and
                // the value 2 from the first start is still used.
                WWW.HostMap.Clear();
                Assert.Contains("_ServerConfigResult Error Response", run.Do("wait 8"));
                Assert.Equal(2, MassGameCustom.GetConfigMopubPlaysFromStart("Summary"));
            }
            // A new data folder has no saved config, so with no server the shipped offline values
            // are used: 3 plays and 120 seconds from start.
            using var fresh = new PlayerRun();
            WWW.HostMap.Clear();
            fresh.Do("wait 8");
            Assert.Equal(3, MassGameCustom.GetConfigMopubPlaysFromStart("Summary"));
            Assert.Equal(120, MassGameCustom.GetConfigMopubTimeFromStart("Summary"));
        }

        [Fact]
        public void BannerShowsInTheMainMenuAndAdFreeRemovesItAndItsSpace()
        {
            var run = new PlayerRun();
            using (run.StartWith(o => o.Developer = true))
            {
                // With the developer option on, the main menu creates a bottom banner and lifts
                // the bottom menu by 115 to make room for it.
                Assert.Contains("createBanner(Size320x50, BottomCenter", run.Do(Menu));
                Assert.Equal(115f, BottomMenuY(), 0);
                run.Do("tap DeveloperButton", "tap BuyAdFreeButton", "tap CloseButton", "wait 1");
                // Buying ad-free from the developer menu removes the banner and puts the bottom
                // menu back at 0.
                Assert.Equal(0f, BottomMenuY());
            }
            // The restart keeps the data folder, so ad-free is still bought: no banner, no ad
            // request, no web-view ad, and the ad-free button is disabled.
            run = run.Restart();
            using (run)
            {
                string boot = run.Do("wait 8", "screen");
                Assert.DoesNotContain("createBanner", boot);
                Assert.DoesNotContain("/ad ", boot);
                Assert.DoesNotContain("AdImage", boot);
                Assert.Contains("button AdFreeButton (disabled)", boot);
                Assert.Equal(0f, BottomMenuY());
            }
        }

        [Fact]
        public void WebViewAdCoversTheMenuOpensItsPageAndClosesWithItsButtonOrTheBackKey()
        {
            var run = new PlayerRun();
            run.Do("wait 8");
            // At boot the web-view ad lies over the menu, so the tap meant for the start button
            // hits the ad image instead.
            Assert.Contains("the finger on StartGameButton lands on AdImage", run.Do("tap StartGameButton", "wait 1"));
            Assert.Contains("OpenURL https://www.example.com/", run.Do("tap AdImageButtonAction", "wait 1"));
            // Opening the ad's page leaves the game in its menu state.
            Assert.Contains("cube: MENU", run.Do("screen"));
            run.Do("tap AdImageButton", "wait 1", "tap StartGameButton", "wait 5");
            // After the ad image button closes the ad, a run starts and no ad image is shown.
            Assert.DoesNotContain("AdImage", run.Do("screen"));
            run = run.Restart();
            using (run)
            {
                string back = run.Do(Menu);
                // After the restart, the Escape in Menu only closes the web-view ad; the quit
                // dialog appears only on the next Escape.
                Assert.DoesNotContain("showNativeAlertDialog", back);
                Assert.DoesNotContain("AdImage", run.Do("screen"));
                Assert.Contains("showNativeAlertDialog _title: Quit", run.Do("key Escape"));
            }
        }

        [Fact]
        public void SummaryInterstitialWaitsForThePlaysAndTheTimeTheConfigAsksAndNotWhenAdFree()
        {
            using var run = new PlayerRun();
            using var dev = run.StartWith(o => o.Developer = true);
            run.Do(Menu);
            // Moves the recorded last show time back 90 seconds, so the first two games show no ad
            // and the third one does.
            MassPack.Instance.MopubInterstitialAdLastShowTime_ -= 90;
            Assert.DoesNotContain("showInterstitialAd", Game(run) + Game(run));
            Assert.Contains("showInterstitialAd(mopub-interstitial-summary-android-phone) -> shown", Game(run));
            // Right after an ad has been shown, the next summary refuses with code 40.
            Assert.Contains("EventMassPackShowInterstitialAdError _id: Summary _errorCode: 40", Game(run));
            // Moving the last show time back another 60 seconds lets the next summary show an ad
            // again.
            MassPack.Instance.MopubInterstitialAdLastShowTime_ -= 60;
            Assert.Contains("showInterstitialAd", Game(run));
            run.Do("tap DeveloperButton", "tap BuyAdFreeButton", "tap CloseButton");
            // Even with 600 seconds moved back, ad-free stops every interstitial.
            MassPack.Instance.MopubInterstitialAdLastShowTime_ -= 600;
            Assert.DoesNotContain("Interstitial", Game(run));
        }

        [Fact]
        public void GetGemsVideoInTheSummaryAddsItsRewardToTheCoins()
        {
            using var run = new PlayerRun();
            run.Do(Menu);
            Game(run);
            // The first game ran to the summary and back to the menu; this second run stops in the
            // summary, where the video button is tapped.
            run.Do("tap StartGameButton", "wait 5");
            int coins = GameSave.GetCoins();
            Assert.Contains("showRewardedVideo(mopub-rewarded-get-gems-android-phone)", run.Do("tap GetCoinsButton", "wait 2"));
            Assert.Contains("DescriptionText: You got 50 gems!", run.Do("screen"));
            run.Do("tap OkButton", "wait 3");
            // The 50-gem reward promised on screen is added to the coins read before the video.
            Assert.Equal(coins + 50, GameSave.GetCoins());
            Assert.Contains("[MainMenu]", run.Do("screen"));
        }

        [Fact]
        public void RentingASkinPlaysUnlockSkinInTheMenuAndTheSummaryAndAFailedLoadEndsInTheErrorPopup()
        {
            using (var run = new PlayerRun())
            {
                run.Do(Menu);
                // Swiping moves to another skin in the menu, and renting it plays the unlock-skin
                // video and leaves 3 games of use.
                Assert.Contains("showRewardedVideo(mopub-rewarded-unlock-skin-android-phone)", run.Do("drag SwipeArea -200 0 0.3", "wait 2", "tap RentSkinButton", "wait 5"));
                Assert.Contains("RemainingRentSkinCountText: 3 games left", run.Do("screen"));
                run.Do("tap StartGameRentSkinButton", "wait 5", "tap RentSkinButton", "wait 4");
                // Renting again from the summary after a game brings skin 3's use count in prefs
                // to 3.
                Assert.Contains("SkinUseNumber_3 = 3", run.Do("prefs"));
            }
            // The static switch stays on for the whole second run and is reset in finally so that
            // later tests can load ads.
            MoPubBinding.FailToLoad = true;
            try
            {
                using var run = new PlayerRun();
                run.Do(Menu);
                run.Do("drag SwipeArea -200 0 0.3", "wait 2", "tap RentSkinButton", "wait 2");
                Assert.Contains("DescriptionText: No video available right now. Please try again later.", run.Do("screen"));
                // After the failed video, the prefs hold no use count for skin 2.
                Assert.DoesNotContain("SkinUseNumber_2", run.Do("prefs"));
            }
            finally { MoPubBinding.FailToLoad = false; }
        }

        [Fact]
        public void AdFreePurchaseAndRestoreEndUnpaidAndGiveTheMenuBack()
        {
            using var run = new PlayerRun();
            run.Do(Menu);
            // Buying ad-free without a store connection ends in a connecting failure, and the next
            // Escape opens the quit dialog again, which means the menu is back in control.
            Assert.Contains("AdFreeBuyConnectingFailureHidden", run.Do("tap AdFreeButton", "wait 1"));
            Assert.Contains("showNativeAlertDialog _title: Quit", run.Do("key Escape"));
            Assert.Contains("RestorePurchaseConnectingFailureHidden", run.Do("tap SettingsButton", "wait 2", "tap RestorePurchasesButton", "wait 1"));
            Assert.Contains("showNativeAlertDialog _title: Quit", run.Do("key Escape"));
            // Neither the purchase nor the restore marks the game as ad-free.
            Assert.False(GameSave.IsAdFree());
        }

        [Fact]
        public void ShareSavesTheScreenshotAndSharesWhereThePlatformCan()
        {
            // The listener is added before any run and removed in finally, since it stays
            // registered for later tests otherwise.
            int shares = 0;
            Action count = () => shares++;
            MassGameCustomActions.AddShareListener(count);
            try
            {
                using (var run = new PlayerRun())
                {
                    run.Do(Menu);
                    Assert.DoesNotContain("Exception", run.Do("tap StartGameButton", "wait 5", "tap ShareButton", "wait 1"));
                    // The summary's share saves the screenshot in the data folder, but on the
                    // default platform no share is sent and the count stays 0.
                    Assert.True(File.Exists(Path.Combine(run.Options.DataPath, "KubeSwing.jpg")));
                    Assert.Equal(0, shares);
                }
                using (var run = new PlayerRun())
                using (run.StartWith(o => o.Platform = RuntimePlatform.Android))
                {
                    run.Do(Menu);
                    string shared = run.Do("tap StartGameButton", "wait 5", "tap ShareButton", "wait 1");
                    // On Android the share builds an intent with the score text and a JPEG type,
                    // starts it from the current activity, and raises the count to 1.
                    Assert.Contains("android.content.Intent.putExtra(\"\", \"I scored 41 in Cube Tube! Can you beat me?\")", shared);
                    Assert.Contains("setType(\"image/jpeg\")", shared);
                    Assert.Contains("currentActivity.startActivity(android.content.Intent)", shared);
                    Assert.Equal(1, shares);
                }
            }
            finally { MassGameCustomActions.RemoveShareListener(count); }
        }

        [Fact]
        public void RateUsOpensTheStoreAndLeaderboardsShowTheGamesPopupForAMissingGameCenter()
        {
            using var run = new PlayerRun();
            run.Do(Menu);
            // Rate-us opens the store page for the package id set in the project.
            Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID", run.Do("tap RateUsButton"));
            // With no game-center service, the leaderboard button shows the one-button popup, and
            // its OK button closes it.
            Assert.Contains("DescriptionText: Could not sign in to Google Play Games. Please try again later.", run.Do("tap LeaderboardButton", "wait 1", "screen"));
            Assert.DoesNotContain("[PopupOneButton]", run.Do("tap OkButton", "wait 1", "screen"));
        }

        [Fact]
        public void ARunsEndSendsNotificationsAnalyticsAndScoresToMassPack()
        {
            using var run = new PlayerRun();
            run.Do(Menu);
            // One run ending opens the summary, schedules both notifications, logs the game-over
            // event and tries to send the score without a logged-in player.
            string end = run.Do("tap StartGameButton", "wait 5");
            Assert.Contains("StartSummaryMenu", end);
            Assert.Contains("_message: Your cube misses you! Come back and swing.", end);
            Assert.Contains("_message: The tube is ready. One more run?", end);
            Assert.Contains("[Analytics] CustomEvent gameOver {score=41, area=a25, skinId=s0, prefab=p2}", end);
            Assert.Contains("FacebookSendScore not logged in", end);
            Assert.Contains("StartMainMenu", run.Do("tap ContinueButton", "wait 2"));
        }

        [Fact]
        public void DeveloperMenuActsAsItsButtonsSay()
        {
            using var run = new PlayerRun();
            using var dev = run.StartWith(o => o.Developer = true);
            run.Do(Menu);
            Game(run);
            // Buttons are tapped in this order after one game, so the best score is 41 and the
            // coins include the developer bonus.
            run.Do("tap DeveloperButton", "tap AddCoinsButton", "tap BuyAllSkinsButton", "tap BuyAdFreeButton", "tap GodModeButton", "tap OptimizeLowButton");
            string on = run.Do("screen", "prefs");
            Assert.Contains("GodModeButtonText: God Mode is ON", on);
            Assert.Contains("coins 108, best score 41", on);
            Assert.Contains("SkinUseNumber_3 = -1", on);
            Assert.Contains("AdFree = 1", on);
            // The low-quality option switches the terrain to its low prefabs.
            Assert.True(MenuFlow.Instance.gameRace_.gameTerrain_.gameTerrainConfig_.isPrefabLow_);
            // The reset buttons zero the coins and best score and turn ad-free off.
            Assert.Contains("coins 0, best score 0", run.Do("tap ResetCoinsButton", "tap ResetBestScoreButton", "tap ResetAdFreeButton", "tap CloseButton", "screen"));
            Assert.False(GameSave.IsAdFree());
            // With god mode on, the cube is still alive after eight seconds of play.
            Assert.Contains("cube: ALIVE", run.Do("tap StartGameButton", "wait 8", "screen"));
        }
    }
}
