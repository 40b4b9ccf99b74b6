// Builds MainMenuScene, its menu half: the MenuFlow canvas with the main menu, HUD, pause, summary, popups, fade and developer menu.
using System.Linq;
using CubeTube;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CubeTubePlayer
{
    public static partial class Scenes
    {
        /// <summary>
        /// The EventSystem is created first; button clicks on the canvas need one. Every sub-menu
        /// is a full-canvas child of the MenuFlow canvas. Each builder returns its component, so
        /// MenuFlow holds direct references to all of them.
        /// </summary>
        static MenuFlow Menus(GameRace race, Camera uiCamera, bool developer)
        {
            Build.Go("EventSystem").AddComponent<EventSystem>();
            RectTransform canvas = MakeCanvas("MenuFlow", uiCamera);
            MenuFlow flow = canvas.gameObject.AddComponent<MenuFlow>();
            flow.gameRace_ = race;
            flow.summaryCamera_ = uiCamera;
            // Days {1, 3, 7} become ids 1, 2, 3 and text ids LocalNotification1 to
            // LocalNotification3, all at hour 18. For example, the second entry is id 2 on day 3.
            flow.localNotifications_ = new[] { 1, 3, 7 }.Select((day, i) => new MenuFlow.LocalNotificationConfig { id_ = i + 1, textId_ = "LocalNotification" + (i + 1), sound_ = "", day_ = day, hour_ = 18 }).ToArray();
            flow.mainMenu_ = MainMenuUi(canvas);
            flow.gameHud_ = HudUi(canvas, flow);
            flow.pauseMenu_ = PauseUi(canvas);
            flow.summaryMenu_ = SummaryUi(canvas, flow, uiCamera);
            // The three popups differ only in their buttons: none, OK only, or OK and cancel.
            flow.popupMenuNoButtons_ = PopupUi("PopupNoButtons", canvas, false, false);
            flow.popupMenuOneButton_ = PopupUi("PopupOneButton", canvas, true, false);
            flow.popupMenuTwoButtons_ = PopupUi("PopupTwoButtons", canvas, true, true);
            CanvasGroup fade = Panel("FadeMenu", canvas, new Color(0f, 0f, 0f));
            // The FadeMenu goes on the black panel's own object and is handed that panel's
            // CanvasGroup.
            flow.fadeMenu_ = fade.gameObject.AddComponent<FadeMenu>();
            flow.fadeMenu_.canvasGroup_ = fade;
            // The developer flag decides whether the developer menu's root starts active.
            flow.developerModeMenu_ = DeveloperUi(canvas, developer);
            return flow;
        }

        static MainMenu MainMenuUi(Transform canvas)
        {
            RectTransform root = Ui("MainMenu", canvas, 720, 1280);
            Ui("Logo", root, 500, 160, 0, 450).gameObject.AddComponent<Image>();
            MainMenu m = root.gameObject.AddComponent<MainMenu>();
            m.canvasGroup_ = root.gameObject.AddComponent<CanvasGroup>();
            // One skin config is made per entry in Prefabs.SkinNames, with ids 0 to 3 in that
            // array's order. This is the same order Prefabs.Cubes is built in, so skin id i
            // matches Cubes[i].
            m.cubeSkinConfig_ = Enumerable.Range(0, Prefabs.SkinNames.Length).Select(i => new MainMenu.MenuCubeSkinConfig { skinId_ = i }).ToList();
            // The coins counter sits at (240, 580), at the top right of the 720x1280 canvas.
            MenuCoinsCounter coins = Ui("CoinsCounter", root, 200, 80, 240, 580).gameObject.AddComponent<MenuCoinsCounter>();
            coins.coinsText_ = Label("CoinsText", coins.transform, "0");
            // The Image makes the 720x900 swipe area a graphic that receives pointer raycasts.
            m.swipeArea_ = Ui("SwipeArea", root, 720, 900);
            m.swipeArea_.gameObject.AddComponent<Image>();
            m.uiSwipeController_ = m.swipeArea_.gameObject.AddComponent<UiPageSwipeController>();
            // The two PLAY buttons share the position (0, -250) and both call StartGame, so only
            // one of them should be visible at a time.
            m.startGameButton_ = Btn("StartGameButton", root, "PLAY", m.StartGame, 0, -250);
            m.startGameRentSkinButton_ = Btn("StartGameRentSkinButton", root, "PLAY", m.StartGame, 0, -250);
            // The remaining-rent count sits 70 units below the centre of the rent-skin play
            // button.
            m.remainingRentSkinCountText_ = Label("RemainingRentSkinCountText", m.startGameRentSkinButton_.transform, "", 0, -70);
            // Rent and buy have no click of their own: they lie on the swipe area, whose tap MainMenu.TapOnScreen routes by the active button.
            m.rentSkinButton_ = Ui("RentSkinButton", m.swipeArea_, 400, 100, 0, -250).gameObject;
            m.rentSkinButton_.AddComponent<Image>();
            Label("RentSkinButtonText", m.rentSkinButton_.transform, "RENT (VIDEO)");
            // The buy button has the same size and position as the rent button, and both are
            // placed relative to the swipe area's centre.
            m.buySkinForCoinsButton_ = Ui("BuySkinForCoinsButton", m.swipeArea_, 400, 100, 0, -250).gameObject;
            m.buySkinForCoinsButton_.AddComponent<Image>();
            m.buySkinForCoinsButtonText_ = Label("BuySkinForCoinsButtonText", m.buySkinForCoinsButton_.transform, "");
            // Each custom button is given the Text that Btn created for its label, found with
            // GetComponentInChildren.
            foreach (GameObject b in new[] { m.startGameButton_, m.startGameRentSkinButton_ })
                b.AddComponent<Valleto_CustomButton>().TextField = b.GetComponentInChildren<Text>();

            // The game sets the bar's height above the screen's bottom edge (the banner's height, 0 without it).
            RectTransform bar = m.bottomMenu_ = Ui("BottomMenu", Ui("BottomEdge", root, 720, 0, 0, -580), 720, 120);
            // BottomOptionsMenu sits on the 720x120 bar, and all of its parts are built beneath
            // it.
            BottomOptionsMenu options = bar.gameObject.AddComponent<BottomOptionsMenu>();
            // Pivot fills the bar. StandardButtons sits centred on it and SettingsButtons sits 420
            // to its right, both 600 wide.
            options.Pivot = Ui("Pivot", bar, 720, 120);
            options.StandardBtns = Ui("StandardButtons", options.Pivot, 600, 120).gameObject.AddComponent<CanvasGroup>();
            options.SettingsBtns = Ui("SettingsButtons", options.Pivot, 600, 120, 420).gameObject.AddComponent<CanvasGroup>();
            Transform standard = options.StandardBtns.transform, settings = options.SettingsBtns.transform;
            // Only the ad-free button's Button component is stored, so MainMenu can reach it. The
            // leaderboard and rate buttons only bind their clicks.
            m.adFreeButton_ = Btn("AdFreeButton", standard, "AD FREE", m.AdFreeButton, -200, 0, 180).GetComponent<Button>();
            Btn("LeaderboardButton", standard, "SCORES", m.ShowGameCenterButton, 0, 0, 180);
            Btn("RateUsButton", standard, "RATE", m.RateUsButton, 200, 0, 180);
            // The label is null, so Btn adds no text. Instead, two labels become children, and
            // their GameObjects are stored for MainMenu to show or hide.
            GameObject sound = Btn("SoundButton", settings, null, m.SoundOnOffButton, -100, 0, 180);
            m.soundOnImage_ = Label("SoundOnImage", sound.transform, "SOUND ON").gameObject;
            m.soundOffImage_ = Label("SoundOffImage", sound.transform, "SOUND OFF").gameObject;
            // The chained assignment shrinks both sound labels from Label's default 600x80 to
            // 180x80, matching the button width.
            m.soundOnImage_.GetComponent<RectTransform>().sizeDelta = m.soundOffImage_.GetComponent<RectTransform>().sizeDelta = new Vector2(180, 80);
            Btn("RestorePurchasesButton", settings, "RESTORE", m.RestorePurchasesButton, 100, 0, 180);
            // The settings button is a child of the bar, not of Pivot. The cast holds because Ui
            // gives every object a RectTransform.
            options.Button = (RectTransform)Btn("SettingsButton", bar, "SETTINGS", options.ChangeSettingsMenu, 300, 0, 120).transform;
            options.Icon = Ui("Icon", options.Button, 60, 60).gameObject.AddComponent<Image>();
            options.OpenColor = new Color(1f, 0.8f, 0.2f);
            return m;
        }

        static GameHud HudUi(Transform canvas, MenuFlow flow)
        {
            RectTransform root = Ui("GameHud", canvas, 720, 1280);
            GameHud hud = root.gameObject.AddComponent<GameHud>();
            hud.canvasGroup_ = root.gameObject.AddComponent<CanvasGroup>();
            // GameScore shares the HUD root with GameHud. Its labels sit at y 500 and 420, and the
            // tutorial group sits at y -300.
            GameScore score = root.gameObject.AddComponent<GameScore>();
            score.scoreText_ = Label("ScoreText", root, "", 0, 500);
            score.bestScoreText_ = Label("BestScoreText", root, "", 0, 420);
            score.tutorialCanvasGroup_ = Ui("Tutorial", root, 600, 100, 0, -300).gameObject.AddComponent<CanvasGroup>();
            Label("TutorialText", score.tutorialCanvasGroup_.transform, "TAP TO SWING BACK");
            // The pause button at (280, 580) calls the flow's transition, not a HUD method.
            Btn("PauseButton", root, "PAUSE", flow.StartGameToPauseMenuTransition, 280, 580, 120);
            return hud;
        }

        static PauseMenu PauseUi(Transform canvas)
        {
            RectTransform root = Ui("PauseMenu", canvas, 720, 1280);
            PauseMenu pause = root.gameObject.AddComponent<PauseMenu>();
            pause.canvasGroup_ = root.gameObject.AddComponent<CanvasGroup>();
            Label("PausedText", root, "PAUSED", 0, 300);
            // The resume button and the countdown counter both sit at the centre of the pause
            // menu.
            pause.resumeButton_ = Btn("ResumeButton", root, "RESUME", pause.ResumeButton, 0, 0);
            pause.counter_ = Ui("Counter", root, 300, 200).gameObject;
            pause.countingDownText_ = Label("CountingDownText", pause.counter_.transform, "");
            return pause;
        }

        static SummaryMenu SummaryUi(Transform canvas, MenuFlow flow, Camera uiCamera)
        {
            RectTransform root = Ui("SummaryMenu", canvas, 720, 1280);
            SummaryMenu s = root.gameObject.AddComponent<SummaryMenu>();
            s.scoreText_ = Label("ScoreText", root, "", 0, 400);
            s.bestScoreText_ = Label("BestScoreText", root, "", 0, 300);
            s.newBestScore_ = Label("NewBestScore", root, "NEW BEST", 0, 500).gameObject;
            // The cast holds because Label built this object through Ui.
            s.newBestScore_.AddComponent<NewBestGfx>().NewBest = (RectTransform)s.newBestScore_.transform;
            // This 600x160 container groups the offer buttons, each placed at its centre (0, 0).
            RectTransform offer = Ui("RentOrBuySkinButton", root, 600, 160);
            s.rentOrBuySkinButton_ = offer.gameObject;
            s.rentSkinButton_ = Btn("RentSkinButton", offer, "RENT SKIN (VIDEO)", s.RentSkinButton, 0, 0);
            s.buySkinButton_ = Btn("BuySkinButton", offer, null, s.RentSkinButton, 0, 0);
            s.buySkinSaleText_ = Label("BuySkinSaleText", s.buySkinButton_.transform, "", 0, 30);
            s.buySkinCostText_ = Label("BuySkinCostText", s.buySkinButton_.transform, "", 0, -30);
            s.getCoinsButton_ = Btn("GetCoinsButton", offer, null, s.RentSkinButton, 0, 0);
            s.coinsAmountForWatchVideoText_ = Label("CoinsAmountForWatchVideoText", s.getCoinsButton_.transform, "");
            s.rentSkinPositionInMenu_ = Build.Go("RentSkinPosition", root).transform;
            // PosInUiSpace is given the offer container and the UI camera.
            PosInUiSpace position = s.positionSkinScript_ = s.rentSkinPositionInMenu_.gameObject.AddComponent<PosInUiSpace>();
            position.uiElement_ = offer;
            // The chained assignment uses the one UI camera for both of PosInUiSpace's camera
            // fields.
            position.uiCamera_ = position.camera_ = uiCamera;
            s.coinPrefab_ = Prefabs.Get().Coin;
            Btn("ShareButton", root, "SHARE", s.ShareButton, -150, -300, 250);
            Btn("ContinueButton", root, "CONTINUE", flow.StartSummaryMenuToMainMenuTransition, 150, -300, 250);
            // The share-score text is a field of MenuFlow, but it is placed in the summary root at
            // y -450.
            flow.summaryText_ = Label("ShareScoreText", root, "", 0, -450);
            return s;
        }

        // The back key's action depends on which button texts exist: a one-button popup has no cancel text.
        static PopupMenu PopupUi(string name, Transform canvas, bool ok, bool cancel)
        {
            RectTransform root = Ui(name, canvas, 720, 1280);
            PopupMenu p = root.gameObject.AddComponent<PopupMenu>();
            p.canvasGroup_ = root.gameObject.AddComponent<CanvasGroup>();
            p.titleText_ = Label("TitleText", root, "", 0, 200);
            p.descriptionText_ = Label("DescriptionText", root, "", 0, 50);
            // With both buttons, OK sits at (150, -200) and cancel at (-150, -200); with OK alone,
            // OK is centred at x 0. The label "" is not null, so Btn creates a Text, and that Text
            // is what gets stored.
            if (ok) p.okButtonText_ = Btn("OkButton", root, "", p.PressOkButton, cancel ? 150 : 0, -200, 250).GetComponentInChildren<Text>();
            if (cancel) p.cancelButtonText_ = Btn("CancelButton", root, "", p.PressCancelButton, -150, -200, 250).GetComponentInChildren<Text>();
            return p;
        }

        static DeveloperModeMenu DeveloperUi(Transform canvas, bool on)
        {
            // When developer mode is off, the whole root starts inactive, including the DEV
            // button.
            RectTransform root = Ui("DeveloperModeMenu", canvas, 720, 1280, 0, 0, on);
            DeveloperModeMenu d = root.gameObject.AddComponent<DeveloperModeMenu>();
            d.isDeveloperMode_ = on;
            // The DEV button at (-280, 580) mirrors the HUD's pause button at x 280.
            d.inGameMenuButton_ = Btn("DeveloperButton", root, "DEV", d.ShowDeveloperMenu, -280, 580, 120);
            RectTransform menu = Ui("DeveloperMenu", root, 720, 1000);
            d.developerMenu_ = menu.gameObject;
            // Each entry pairs a button label with its handler. "Close" reuses ShowDeveloperMenu.
            var actions = new (string, UnityAction)[]
            {
                ("ResetBestScore", d.ResetBestScore), ("ResetCoins", d.ResetCoins), ("AddCoins", () => d.AddCoins(100)),
                ("ResetAllSkins", d.ResetAllSkins), ("BuyAllSkins", d.BuyAllSkins), ("ShowAllConfigSkins", d.ShowAllConfigSkins),
                ("GodMode", d.GodModeOnOff), ("ResetAdFree", d.ResetAdFree), ("BuyAdFree", d.BuyAdFree),
                ("OptimizeLow", () => d.ForceOptimizeLevel(0)), ("OptimizeHigh", () => d.ForceOptimizeLevel(2)), ("Close", d.ShowDeveloperMenu),
            };
            for (int i = 0; i < actions.Length; i++)
            {
                // Buttons stack downward from y 440 in steps of 80: the twelfth (Close, i = 11)
                // lands at -440, inside the 1000-high menu. Each button is 100 tall, so neighbours
                // overlap by 20.
                Text label = Btn(actions[i].Item1 + "Button", menu, actions[i].Item1, actions[i].Item2, 0, 440 - i * 80, 500).GetComponentInChildren<Text>();
                // The GodMode label is kept so the menu can change its text.
                if (actions[i].Item1 == "GodMode") d.godModeText_ = label;
            }
            return d;
        }

        // ---- UI building helpers (the canvas is 720x1280, centred) ----

        static RectTransform MakeCanvas(string name, Camera camera)
        {
            // A canvas has no parent, and its world camera may be null, as the Boot-free scenes
            // pass.
            RectTransform r = Ui(name, null, 720, 1280);
            r.gameObject.AddComponent<Canvas>().worldCamera = camera;
            return r;
        }

        static RectTransform Ui(string name, Transform parent, float w, float h, float x = 0, float y = 0, bool active = true)
        {
            // The GameObject is created with a RectTransform, so the cast holds. SetParent with
            // false keeps the local values, so anchoredPosition below is relative to the parent's
            // centre.
            var r = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
            if (parent != null) r.SetParent(parent, false);
            r.sizeDelta = new Vector2(w, h);
            r.anchoredPosition = new Vector2(x, y);
            // Activity is applied last, after size and position are set.
            r.gameObject.SetActive(active);
            return r;
        }

        static CanvasGroup Panel(string name, Transform parent, Color color)
        {
            RectTransform r = Ui(name, parent, 720, 1280);
            // The full-screen image takes the given colour. The returned CanvasGroup lets callers
            // fade the panel through its alpha.
            r.gameObject.AddComponent<Image>().color = color;
            return r.gameObject.AddComponent<CanvasGroup>();
        }

        static Text Label(string name, Transform parent, string text, float x = 0, float y = 0)
        {
            // Every label is 600x80 unless the caller resizes it afterwards.
            Text t = Ui(name, parent, 600, 80, x, y).gameObject.AddComponent<Text>();
            t.text = text;
            return t;
        }

        static GameObject Btn(string name, Transform parent, string label, UnityAction click, float x, float y, float w = 400)
        {
            // Buttons are always 100 tall, with a default width of 400.
            RectTransform r = Ui(name, parent, w, 100, x, y);
            r.gameObject.AddComponent<Image>();
            r.gameObject.AddComponent<Button>().onClick.AddListener(click);
            // A null label skips the text. Otherwise a child named name + "Text" is added and
            // widened to the button's width.
            if (label != null) Label(name + "Text", r, label).rectTransform.sizeDelta = new Vector2(w, 80);
            return r.gameObject;
        }
    }
}
