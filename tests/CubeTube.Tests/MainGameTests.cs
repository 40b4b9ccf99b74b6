/*
 * Drives the whole game through PlayerRun's text commands (waits, taps on named buttons, drags,
 * touches, keys) and asserts on the text the run returns: screen dumps, saved prefs and log lines.
 * Most tests begin at the main menu through AtMenu and chain menu, run, summary and back. Some
 * reach live objects through MenuFlow.Instance, GameSave or Object.FindObjectOfType to set state
 * or read it. AtMenuWithSkinIdsFromOne repeats the skin checks with ids that differ from list
 * places, and Restart starts again on what the previous run saved.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using CubeTubePlayer;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

namespace CubeTube.Tests
{
    public class MainGameTests
    {
        // The main menu after loading, with the web-view ad of the first menu closed.
        static PlayerRun AtMenu(PlayerRun run = null)
        {
            // A given run, such as one from Restart, is reused and returned; otherwise a default
            // run is made here and the caller must dispose it.
            run = run ?? new PlayerRun();
            run.Do("wait 8", "tap AdImageButton", "wait 1");
            return run;
        }

        // The main menu of a scene whose skin ids are not the skins' places in its skin list: they count from 1.
        static PlayerRun AtMenuWithSkinIdsFromOne()
        {
            var run = new PlayerRun("MainMenuScene");
            // Every skin id in the scene's config goes up by one, and the menu's list is rebuilt
            // in step, so each menu entry still names the same skin; the rebuilt entries set only
            // skinId_, and every other field keeps its default.
            foreach (GameCubeSkinConfig.CubeSkin skin in Object.FindObjectOfType<GameCubeSkinConfig>().skins) skin.id_++;
            MainMenu menu = MenuFlow.Instance.mainMenu_;
            menu.cubeSkinConfig_ = menu.cubeSkinConfig_.Select(c => new MainMenu.MenuCubeSkinConfig { skinId_ = c.skinId_ + 1 }).ToList();
            run.Do("wait 1");
            return run;
        }

        // The last number the output shows after the label ("ScoreText: 12", "coins 8", "distance 80.5").
        static float Num(string output, string label)
        {
            // The \b stops a label from matching inside a longer word, and the optional colon
            // covers both label styles. Last takes the latest occurrence, so "ScoreText: 12 …
            // ScoreText: 15" gives 15; a label that never appears makes Last throw.
            return float.Parse(Regex.Matches(output, @"\b" + label + @":? (-?[\d.]+)").Last().Groups[1].Value, CultureInfo.InvariantCulture);
        }

        static void SetTiles(GameTerrainElement.ElementType type)
        {
            // Every terrain tile the search finds is retyped at once, so the tile the cube reaches
            // next has this type.
            foreach (GameTerrainElement e in Object.FindObjectsOfType<GameTerrainElement>()) e.elementType_ = type;
        }

        // A phone with Google Play Games and a signed-in player, keeping each achievement progress the game reports ("id percent").
        sealed class SignedInGooglePlay : ISocialPlatform, ILocalUser, System.IDisposable
        {
            /// <summary>
            /// The field initializer runs before the constructor body, so before_ holds the
            /// platform that was active before this one installed itself; Dispose puts it back and
            /// clears the Google Play flag, which limits the swap to the using block.
            /// </summary>
            readonly ISocialPlatform before_ = Social.Active;
            public readonly List<string> Progress = new List<string>();
            public SignedInGooglePlay() { Social.Active = this; AndroidPushNotification.NotificationServices.isGooglePlayAvailable_ = true; }
            public void Dispose() { Social.Active = before_; AndroidPushNotification.NotificationServices.isGooglePlayAvailable_ = false; }
            public ILocalUser localUser { get { return this; } }
            public string userName { get { return "Player"; } }
            public string id { get { return "1"; } }
            public bool authenticated { get { return true; } }
            public void Authenticate(System.Action<bool> callback) { callback(true); }
            public void ReportScore(long score, string board, System.Action<bool> callback) { callback(true); }
            /// <summary>
            /// Each report is kept as the id, a space and the progress to one decimal in invariant
            /// culture, so ReportProgress("X", 0.1, cb) records "X 0.1"; every callback is called
            /// at once with success.
            /// </summary>
            public void ReportProgress(string achievementID, double progress, System.Action<bool> callback) { Progress.Add(achievementID + " " + progress.ToString("F1", CultureInfo.InvariantCulture)); callback(true); }
            public void ShowAchievementsUI() { }
            public void ShowLeaderboardUI() { }
        }

        [Fact]
        public void BootAndLoadingShowTheMainMenu()
        {
            using var run = new PlayerRun();
            string screen = run.Do("wait 8", "screen");
            // [\s\S]* crosses line breaks, so the three scene loads only have to appear in this
            // order somewhere in the output.
            Assert.Matches(@"scene Boot loaded[\s\S]*scene Loading loaded[\s\S]*scene MainMenuScene loaded", run.Output);
            Assert.Contains("[MainMenu]", screen);
            Assert.Contains("button StartGameButton", screen);
            Assert.Contains("CoinsText: 0", screen);
            // On Android the expansion file is fetched first and takes a while.
            using (run.StartWith(o => o.Platform = RuntimePlatform.Android))
                Assert.Matches(@"FetchOBB[\s\S]*scene Loading loaded[\s\S]*scene MainMenuScene loaded", run.Do("wait 8"));
        }

        [Fact]
        public void SwipingTheCarouselChangesTheSkinAndItsButtons()
        {
            var run = AtMenu();
            // A drag of -60 shows the skin priced at 50 coins, and +60 returns to the first skin
            // with its start button. A further +60 wraps to the rentable skin, which offers no
            // start button.
            Assert.Contains("BuySkinForCoinsButtonText: 50", run.Do("drag SwipeArea -60 0 0.3", "wait 3", "screen"));
            Assert.Contains("button StartGameButton", run.Do("drag SwipeArea 60 0 0.3", "wait 3", "screen"));
            string wrapped = run.Do("drag SwipeArea 60 0 0.3", "wait 3", "screen");
            Assert.Contains("RentSkinButtonText: RENT (VIDEO)", wrapped);
            Assert.DoesNotContain("button StartGameButton", wrapped);
            // Only the second run sits in a using block, so the first is disposed by hand before
            // it is replaced.
            run.Dispose();
            using (run = AtMenuWithSkinIdsFromOne())
            {
                Assert.Equal(3, MenuFlow.Instance.mainMenu_.cubeSkins_.Count);
                Assert.Contains("BuySkinForCoinsButtonText: 50", run.Do("drag SwipeArea -60 0 0.3", "wait 3", "screen"));
                Assert.Contains("RentSkinButtonText: RENT (VIDEO)", run.Do("drag SwipeArea 60 0 0.3", "wait 3", "drag SwipeArea 60 0 0.3", "wait 3", "screen"));
            }
        }

        [Fact]
        public void StartGameRunsTheCubeTouchesSwingItAndCoinsAreCollected()
        {
            var run = AtMenu();
            string early = run.Do("tap StartGameButton", "wait 2", "screen");
            Assert.Contains("[GameHud]", early);
            // A held touch switches the cube to one of its fast states, in either direction, as
            // \w+ matches.
            Assert.Matches(@"cube: ALIVE, \w+_FAST, alive", run.Do("touch 360 640", "screen"));
            string later = run.Do("release", "wait 1", "screen");
            // Both the score and the coins must have grown in the second after the release.
            Assert.True(Num(later, "ScoreText") > Num(early, "ScoreText"));
            Assert.True(Num(later, "coins") > 0);
            run.Dispose();
            using (run = AtMenuWithSkinIdsFromOne())
            {
                Assert.Contains("[GameHud]", run.Do("tap StartGameButton", "wait 2", "screen"));
                // With shifted ids the cube must still wear the list's first skin, and its trail
                // renderer must hold that skin's very config object (Assert.Same compares
                // references).
                GameCube cube = MenuFlow.Instance.gameRace_.gameCube_;
                Assert.Equal("CubeClassic(Clone)", cube.activeCubeSkin_?.name);
                Assert.Same(cube.gameCubeSkinConfig_.skins[0].trailConfig_, cube.realTrailRenderer_.config_);
            }
        }

        [Fact]
        public void TheRunEndsInTheSummaryWithScoreAndSavedBest()
        {
            using var run = AtMenu();
            // Left without input, the cube dies within 13 s and the summary shows. On a first run
            // the best score equals the score, and it is written to prefs.
            string summary = run.Do("tap StartGameButton", "wait 13", "screen");
            Assert.Contains("[SummaryMenu]", summary);
            Assert.Contains("cube: DEATH_ANIMATION", summary);
            float score = Num(summary, "ScoreText");
            Assert.True(score > 0);
            Assert.Equal(score, Num(summary, "BestScoreText"));
            Assert.Contains("BestScore = " + score, run.Do("prefs"));
        }

        [Fact]
        public void ContinueGoesBackToTheMainMenu()
        {
            using var run = AtMenu();
            Assert.Contains("[SummaryMenu]", run.Do("tap StartGameButton", "wait 13", "screen"));
            // Continue must close the summary and return the cube to its menu state.
            string menu = run.Do("tap ContinueButton", "wait 1", "screen");
            Assert.DoesNotContain("[SummaryMenu]", menu);
            Assert.Contains("[MainMenu]", menu);
            Assert.Contains("button StartGameButton", menu);
            Assert.Contains("cube: MENU", menu);
        }

        [Fact]
        public void PauseFreezesTheCubeAndResumeCountsDown()
        {
            using var run = AtMenu();
            string paused = run.Do("tap StartGameButton", "wait 2", "tap PauseButton", "wait 0.5", "screen");
            Assert.Contains("[PauseMenu]", paused);
            Assert.DoesNotContain("[GameHud]", paused);
            // Distance stays the same through 2 s of pause. After resume the countdown shows 3 at
            // 0.2 s and 2 at 1.2 s, and distance is still frozen at 2.2 s. By 4.2 s the HUD is
            // back and distance has grown.
            Assert.Equal(Num(paused, "distance"), Num(run.Do("wait 2", "screen"), "distance"));
            Assert.Contains("CountingDownText: 3", run.Do("tap ResumeButton", "wait 0.2", "screen"));
            Assert.Contains("CountingDownText: 2", run.Do("wait 1", "screen"));
            Assert.Equal(Num(paused, "distance"), Num(run.Do("wait 1", "screen"), "distance"));
            string resumed = run.Do("wait 2", "screen");
            Assert.Contains("[GameHud]", resumed);
            Assert.True(Num(resumed, "distance") > Num(paused, "distance"));
            // Losing and then regaining focus during play brings up the pause menu by itself.
            Assert.Contains("[PauseMenu]", run.Do("focus false", "focus true", "wait 0.5", "screen"));
        }

        [Fact]
        public void BuyingASkinSpendsItsCoinsAndTooFewShowAPopup()
        {
            var run = AtMenu();
            // 30 coins is below the 50-coin price, so the popup shows and nothing is taken.
            // Another 30 makes 60, and buying leaves 10.
            GameSave.AddCoins(30);
            string popup = run.Do("drag SwipeArea -60 0 0.3", "wait 3", "tap BuySkinForCoinsButton", "wait 1", "screen");
            Assert.Contains("Not enough gems", popup);
            Assert.Equal(30, GameSave.GetCoins());
            GameSave.AddCoins(30);
            string bought = run.Do("tap OkButton", "wait 1", "tap BuySkinForCoinsButton", "wait 3", "screen");
            Assert.Contains("CoinsText: 10", bought);
            Assert.Contains("button StartGameButton", bought);
            // The purchase is saved under the skin's id: 1 here, and 2 for the same skin once ids
            // are shifted.
            Assert.Contains("SkinUseNumber_1 = -1", run.Do("prefs"));
            run.Dispose();
            using (run = AtMenuWithSkinIdsFromOne())
            {
                GameSave.AddCoins(50);
                run.Do("drag SwipeArea -60 0 0.3", "wait 3", "tap BuySkinForCoinsButton", "wait 3");
                Assert.Contains("SkinUseNumber_2 = -1", run.Do("prefs"));
                Assert.Contains("[GameHud]", run.Do("tap StartGameButton", "wait 2", "screen"));
            }
            // A skin whose cube has no animator, which the menu and the cube allow for: its unlock ends and it plays.
            using (run = new PlayerRun())
            {
                // The cube prefabs are shared across runs, so slot 1 is swapped for a clone
                // without an Animator and restored in finally. The swap happens before AtMenu
                // waits through loading, so the menu and the game both use the clone.
                GameObject[] cubes = Prefabs.Get().Cubes;
                GameObject gold = cubes[1];
                try
                {
                    using (EngineHost.Prefabs()) cubes[1] = Object.Instantiate(gold);
                    Object.Destroy(cubes[1].GetComponent<Animator>());
                    AtMenu(run);
                    GameSave.AddCoins(50);
                    Assert.Contains("BuySkinForCoinsButtonText: 50", run.Do("drag SwipeArea -60 0 0.3", "wait 3", "screen"));
                    Assert.Contains("button StartGameButton", run.Do("tap BuySkinForCoinsButton", "wait 3", "screen"));
                    Assert.Contains("[GameHud]", run.Do("tap StartGameButton", "wait 2", "screen"));
                }
                finally { cubes[1] = gold; }   // the prefabs outlive the run
            }
        }

        [Fact]
        public void RentingASkinByVideoGrantsItsUses()
        {
            using var run = AtMenu();
            // From the first skin, +60 wraps to the rentable one. One video rent grants three
            // uses, which the menu shows and which are saved under the skin's id 2.
            string rented = run.Do("drag SwipeArea 60 0 0.3", "wait 3", "tap RentSkinButton", "wait 3", "screen");
            Assert.Contains("RemainingRentSkinCountText: 3 games left", rented);
            Assert.Contains("button StartGameRentSkinButton", rented);
            Assert.Contains("SkinUseNumber_2 = 3", run.Do("prefs"));
        }

        [Fact]
        public void SoundOffIsKeptForTheNextStart()
        {
            var run = AtMenu();
            Assert.Contains("SoundOffImage: SOUND OFF", run.Do("tap SettingsButton", "wait 2", "tap SoundButton", "wait 1", "screen"));
            using (run = AtMenu(run.Restart()))
            {
                Assert.Contains("SoundOffImage: SOUND OFF", run.Do("tap SettingsButton", "wait 1", "screen"));
                // The restarted game must also apply the setting to the mixer, not only show it in
                // the settings label.
                Assert.True(GameSoundManager.Instance.audioMixer_.GetFloat("master_volume", out float volume));
                Assert.Equal(-80f, volume);
            }
        }

        [Fact]
        public void AColourChangeInARunPlaysItsSoundOnTheMusicsBeat()
        {
            using var run = AtMenu();
            run.Do("tap StartGameButton", "wait 0.1");
            MenuFlow.Instance.gameRace_.gameCube_.SetGodMode(true);
            // The colours change at 380 units, about 7 s in; the sound (1 s) waits for the next beat of the music (0.24 s).
            run.Do("wait 7.5");
            AudioSource sound = GameSoundManager.Instance.soundChangeColor_[0], music = GameSoundManager.Instance.musicMainLoop_;
            // God mode keeps the cube alive past the colour change, so the sound must be playing
            // and already under way.
            Assert.True(sound.isPlaying && sound.time > 0);
            // If the sound began on a beat, music.time - sound.time is a multiple of 0.24, so the
            // remainder lands near 0 or, through float error, just under 0.24. For example, music
            // at 7.44 s and sound at 0.24 s give 7.2 % 0.24, about 0 or 0.2399.
            float offBeat = (music.time - sound.time) % 0.24f;
            Assert.True(offBeat < 0.01f || offBeat > 0.23f, "off the beat by " + offBeat);
        }

        [Fact]
        public void ASecondStartShowsWhatTheFirstSaved()
        {
            var run = AtMenu();
            float best = Num(run.Do("tap StartGameButton", "wait 13", "screen"), "BestScoreText");
            // Back at the menu, the rentable skin is rented for three uses, and the coins held at
            // that point are kept to compare after the restart.
            run.Do("tap ContinueButton", "wait 1", "drag SwipeArea 60 0 0.3", "wait 3", "tap RentSkinButton", "wait 3");
            int coins = GameSave.GetCoins();
            using (run = run.Restart())
            {
                string menu = run.Do("wait 8", "screen");
                Assert.Contains("CoinsText: " + coins, menu);
                Assert.Contains("RemainingRentSkinCountText: 3 games left", menu);
                // Once the ad is closed, starting with the rented skin must show the first game's
                // best score on the HUD.
                Assert.Contains("BestScoreText: BEST " + best, run.Do("tap AdImageButton", "wait 1", "tap StartGameRentSkinButton", "wait 3", "screen"));
            }
        }

        // Rules the jobs rest on.

        [Fact]
        public void AnEnemyTileKillsAndAHoleMakesTheCubeFallBothEndingTheRun()
        {
            using var googlePlay = new SignedInGooglePlay();
            var run = AtMenu();
            run.Do("tap StartGameButton", "wait 2");
            SetTiles(GameTerrainElement.ElementType.ENEMY);
            // Turning every tile into an enemy kills the cube almost at once, and the summary
            // follows within 3 s with no fall recorded.
            Assert.Contains("cube: DEATH_ANIMATION", run.Do("wait 0.1", "screen"));
            Assert.Contains("[SummaryMenu]", run.Do("wait 3", "screen"));
            Assert.DoesNotContain("DieFall", run.Do("prefs"));
            // Junkyard counts the crashes (1 of 1000), Oblivion the falls (none yet).
            Assert.Contains("CgkIjunkyard 0.1", googlePlay.Progress);
            Assert.DoesNotContain(googlePlay.Progress, p => p.StartsWith("CgkIoblivion"));
            // The restarted game keeps the same prefs and the same signed-in platform object, so
            // the crash count stays at 1 and the fall adds its own report.
            using (run = AtMenu(run.Restart()))
            {
                run.Do("tap StartGameButton", "wait 2");
                SetTiles(GameTerrainElement.ElementType.EMPTY);
                Assert.Contains("cube: DEATH_ANIMATION", run.Do("wait 0.1", "screen"));
                Assert.Contains("[SummaryMenu]", run.Do("wait 3", "screen"));
                string prefs = run.Do("prefs");
                Assert.Contains("DieCrash = 1", prefs);
                Assert.Contains("DieFall = 1", prefs);
                Assert.Contains("CgkIoblivion 0.2", googlePlay.Progress);
            }
        }

        [Fact]
        public void CoinsCollectedAddToTheCoinsHeld()
        {
            using var run = AtMenu();
            GameSave.AddCoins(5);
            int collected = 0;
            // The listener counts each collectable the cube hits during the run. Every hit must
            // add one coin to the 5 given beforehand, both in the save and on the menu's counter.
            MenuFlow.Instance.gameRace_.gameCube_.AddCollideWithCollectableListener(() => collected++);
            run.Do("tap StartGameButton", "wait 13", "tap ContinueButton", "wait 2");
            Assert.True(collected > 0);
            Assert.Equal(5 + collected, GameSave.GetCoins());
            Assert.Equal(5 + collected, Num(run.Do("screen"), "CoinsText"));
        }

        [Fact]
        public void TheBestScoreOnlyRises()
        {
            using var run = AtMenu();
            float best = Num(run.Do("tap StartGameButton", "wait 13", "screen"), "ScoreText");
            string second = run.Do("tap ContinueButton", "wait 1", "tap StartGameButton", "wait 13", "screen");
            // This second run scores below the first, so the best must stay at the first score,
            // with no NEW BEST label and no change in prefs.
            Assert.True(Num(second, "ScoreText") < best);
            Assert.Equal(best, Num(second, "BestScoreText"));
            Assert.DoesNotContain("NEW BEST", second);
            Assert.Contains("BestScore = " + best, run.Do("prefs"));
        }

        [Fact]
        public void ARentedSkinsUsesCountDownPerRunAndItGoesBackWhenUsedUp()
        {
            var run = AtMenu();
            // The rent is taken on the summary after a first run. Renting adds the rented skin to
            // the carousel, giving four entries instead of three.
            run.Do("tap StartGameButton", "wait 13");
            Assert.Contains("3 games left", run.Do("tap RentSkinButton", "wait 3", "screen"));
            Assert.Equal(4, MenuFlow.Instance.mainMenu_.cubeSkins_.Count);
            // One full game with the rented skin: start, die within 13 s, and continue to the
            // menu. Each game uses one of the three uses, and after the third the skin leaves the
            // carousel, the plain start button returns and its saved count is 0.
            string[] oneRun = { "tap StartGameRentSkinButton", "wait 13", "tap ContinueButton", "wait 1", "screen" };
            Assert.Contains("2 games left", run.Do(oneRun));
            Assert.Contains("1 game left", run.Do(oneRun));
            string usedUp = run.Do(oneRun);
            Assert.Contains("button StartGameButton", usedUp);
            Assert.DoesNotContain("games left", usedUp);
            Assert.Equal(3, MenuFlow.Instance.mainMenu_.cubeSkins_.Count);
            Assert.Contains("SkinUseNumber_3 = 0", run.Do("prefs"));
            run.Dispose();
            using (run = AtMenuWithSkinIdsFromOne())
            {
                run.Do("tap StartGameButton", "wait 13");
                Assert.Contains("3 games left", run.Do("tap RentSkinButton", "wait 3", "screen"));
                Assert.Equal(4, MenuFlow.Instance.mainMenu_.cubeSkins_.Count);
                Assert.Contains("SkinUseNumber_4 = 3", run.Do("prefs"));   // saved under the Ghost skin's id
                Assert.Contains("button StartGameButton", run.Do("drag SwipeArea 60 0 0.3", "wait 3", "screen"));
            }
        }

        [Fact]
        public void TheBackKeyInEachMenu()
        {
            using var run = AtMenu();
            // In the main menu, Escape asks to quit through a native dialog and leaves the menu in
            // place.
            string menu = run.Do("key Escape", "wait 1", "screen");
            Assert.Contains("showNativeAlertDialog _title: Quit", menu);
            Assert.Contains("button StartGameButton", menu);
            // During play Escape does nothing: the HUD stays and the cube is still alive.
            string hud = run.Do("tap StartGameButton", "wait 2", "key Escape", "wait 0.5", "screen");
            Assert.Contains("[GameHud]", hud);
            Assert.Contains("alive", hud);
            // In the pause menu Escape acts as resume: the countdown starts, and the HUD is back
            // once it ends.
            Assert.Contains("CountingDownText", run.Do("tap PauseButton", "wait 0.5", "key Escape", "wait 0.5", "screen"));
            Assert.Contains("[GameHud]", run.Do("wait 3.5", "screen"));
            run.Do("wait 13");
            // After the run dies, Escape on the summary goes straight to the main menu.
            string back = run.Do("key Escape", "wait 1", "screen");
            Assert.DoesNotContain("[SummaryMenu]", back);
            Assert.Contains("[MainMenu]", back);
            Assert.Contains("Not enough gems", run.Do("drag SwipeArea -60 0 0.3", "wait 3", "tap BuySkinForCoinsButton", "wait 1", "screen"));
            // Escape on the not-enough-coins popup closes only the popup, with no quit dialog, and
            // the buy button stays on screen.
            string closed = run.Do("key Escape", "wait 1", "screen");
            Assert.DoesNotContain("[PopupOneButton]", closed);
            Assert.DoesNotContain("showNativeAlertDialog", closed);
            Assert.Contains("BuySkinForCoinsButtonText", closed);
        }

        [Fact]
        public void TheTubeReusesItsReleasedTilesRunAfterRun()
        {
            using var run = AtMenu();
            run.Do("tap StartGameButton", "wait 13", "tap ContinueButton", "wait 2");
            // FindObjectsOfTypeAll counts inactive tiles as well, so an equal count after a second
            // game means the tube took tiles from the released ones instead of making new ones.
            int first = Resources.FindObjectsOfTypeAll(typeof(GameTerrainElement)).Length;
            run.Do("tap StartGameButton", "wait 13", "tap ContinueButton", "wait 2");
            Assert.Equal(first, Resources.FindObjectsOfTypeAll(typeof(GameTerrainElement)).Length);
            // The summary's coin went back to the pool when it closed: the next summary, watched frame by frame, takes no coin off the tube.
            GameObject tube = MenuFlow.Instance.gameRace_.gameTerrain_.gameObject;
            GameCollectable[] onTube = null;
            run.Do("tap StartGameButton");
            // Each pass lists the coins under the tube, inactive ones included, and then runs wait
            // 0. The loop stops once the summary is active or after 1200 passes, so onTube holds
            // the last list taken before the summary showed.
            for (int frames = 0; frames < 1200 && !MenuFlow.Instance.summaryMenu_.gameObject.activeSelf; frames++)
            {
                onTube = tube.GetComponentsInChildren<GameCollectable>(true);
                run.Do("wait 0");
            }
            // Every coin found must sit directly under the tube, so none was moved off it to the
            // summary.
            Assert.All(onTube, coin => Assert.Same(tube.transform, coin.transform.parent));
        }
    }
}
