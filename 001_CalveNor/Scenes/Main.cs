using CalveNor.Interop;
using CalveNor.OfflineGames.Game;
using CalveNor.OfflineGames.Main;
using CalveNor.OfflineGames.Popups;
using CalveNor.Shared.NPlayers;
using CalveNor.Shared.Popups;
using CalveNor.Shared.Views;
using CalveNor.SyviRex;
using QuaroZo.SerializableDictionary;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Main scene, loaded by the loader: the games list with a banner per game, the popups that choose how a
	/// game is played, and the game view that plays it.
	/// </summary>
	static class Main
	{
		static void Register()
		{
			SceneManager.AddBuilder("Main", Build);
		}

		static void Build()
		{
			GameObject root = new GameObject("Main");
			root.AddComponent<EventSystem>();
			Settings.Manager(root.transform);
			Canvas canvas = Make.Ui("Canvas", root.transform, 1080f, 1920f).AddComponent<Canvas>();
			canvas.gameObject.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080f, 1920f);
			GamesList(canvas.transform);
			// The popups sit under a SafeArea, as in the loader.
			GameObject popups = Make.Ui("Popups", Make.Ui("SafeArea", canvas.transform, 1080f, 1920f).transform, 1080f, 1920f);
			popups.AddComponent<PopupsContainer>();
			// The mode popup goes through the same builder because it is a
			// GameDifficultyPopupView. vsFriend adds its extra button.
			GameDifficultyPopupView difficulty = Make.Popup<GameDifficultyPopupView>("GameDifficulty", popups.transform);
			DifficultyPopup(difficulty, false);
			GameModeAndDifficultyPopupView mode = Make.Popup<GameModeAndDifficultyPopupView>("GameMode", popups.transform);
			DifficultyPopup(mode, true);
			HouseAd(popups.transform);
			RateApp(popups.transform);
			Statistics(popups.transform);
			ReportWord(popups.transform);
			// This must run after GamesList: the path finds the RemoveAds object made under its
			// window.
			RemoveAds(popups.transform, canvas.transform.Find("GamesList/Window/RemoveAds").GetComponent<Button>());
			// GamesList made only a RectTransform for Settings. Its Button is added here.
			Settings.Build(popups.transform, canvas.transform.Find("GamesList/Window/Settings").gameObject.AddComponent<Button>());
			Game(root.transform);
		}

		/// <summary>The menu: a banner for every game, favourites first, then the house-ad banners.</summary>
		static void GamesList(Transform parent)
		{
			GamesListPopupView list = Make.Popup<GamesListPopupView>("GamesList", parent);
			Transform window = Make.Window(list);
			Button removeAds = Make.Ui("RemoveAds", window).AddComponent<Button>();
			Make.Set(list, "removeAdsButton", removeAds.gameObject);
			Make.Set(list, "settingsButton", (RectTransform)Make.Ui("Settings", window).transform);
			// Share and Top sit at the top of the window, at y 900.
			Make.Button("Share", window, list, nameof(GamesListPopupView.Share)).transform.localPosition = new Vector3(-450f, 900f);
			Make.Button("Top", window, list, nameof(GamesListPopupView.MoveToTop)).transform.localPosition = new Vector3(0f, 900f);
			ScrollRect scroll = Make.Ui("List", window, 1080f, 1600f).AddComponent<ScrollRect>();
			// The content is 4000 px tall inside the 1600 px list, and the layout group stacks the
			// banners.
			RectTransform content = (RectTransform)Make.Ui("Content", scroll.transform, 1080f, 4000f, typeof(VerticalLayoutGroup)).transform;
			scroll.content = content;
			Make.Set(list, "scrollRect", scroll);
			foreach (string id in GameInfos.Ids)
			{
				GameBannerButton banner = Banner(id, content, list, GameInfos.Make(id));
				// Only ids with a matching non-public instance field on the view are stored. A
				// banner is still made for every id.
				if (typeof(GamesListPopupView).GetField(id, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic) != null)
					Make.Set(list, id, banner);
			}
			// These two come after every game banner and have no GameInfo. firstNonGameButton
			// marks where the games end.
			GameBannerButton twoPlayers = Banner("TwoPlayers", content, list, null);
			twoPlayers.GetComponent<Button>().onClick.AddPersistentListener(list, nameof(GamesListPopupView.ShowHouseAdFor2p));
			Make.Set(list, "firstNonGameButton", twoPlayers);
			Banner("FourPlayers", content, list, null).GetComponent<Button>().onClick.AddPersistentListener(list, nameof(GamesListPopupView.ShowHouseAdFor4p));
		}

		/// <summary>
		/// A banner row: its title, the favourite button with its badge, and the new badge.
		/// </summary>
		static GameBannerButton Banner(string name, Transform content, GamesListPopupView list, GameInfo gameInfo)
		{
			GameObject go = Make.Ui(name, content, 1000f, 100f);
			GameBannerButton banner = go.AddComponent<GameBannerButton>();
			// Every banner gets this listener, including TwoPlayers and FourPlayers. Their
			// house-ad listener is added on top of it.
			go.AddComponent<Button>().onClick.AddPersistentListener(banner, nameof(GameBannerButton.Pressed));
			banner.gameInfo = gameInfo;
			banner.gameTitle = Make.Text("Title", go.transform, name);
			GameObject favourite = Make.Button("Favourite", go.transform, banner, nameof(GameBannerButton.FavouritePressed)).gameObject;
			favourite.transform.localPosition = new Vector3(400f, 0f);
			Make.Set(banner, "favouriteBadge", Make.Ui("Badge", favourite.transform, 60f, 60f, typeof(Image)));
			Make.Set(banner, "newBadge", Make.Ui("New", go.transform, 60f, 60f));
			return banner;
		}

		/// <summary>
		/// A difficulty chooser: its slider from easy to hard, Play (against the computer) and, for two players,
		/// the game against a friend.
		/// </summary>
		static void DifficultyPopup(GameDifficultyPopupView popup, bool vsFriend)
		{
			Transform window = Make.Window(popup);
			Make.Text("Title", window, vsFriend ? "Who do you play against?" : "Difficulty");
			GameDifficultySlider slider = Make.Ui("Difficulty", window, 600f, 100f).AddComponent<GameDifficultySlider>();
			slider.transform.localPosition = new Vector3(0f, 300f);
			Make.Set(slider, "defaultSlider", Slider("Slider", slider.transform, slider));
			GameDifficultySlider.SliderSettings extraHard = Slider("ExtraHard", slider.transform, slider);
			// The extra-hard slider starts hidden.
			extraHard.slider.gameObject.SetActive(false);
			Make.Set(slider, "extraHardSlider", extraHard);
			Make.Set(slider, "_changeColorsCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
			// This curve runs over 0 to 4, so it gives 0.5 at 2.
			Make.Set(slider, "textExtraHardAlphaCurve", AnimationCurve.Linear(0f, 0f, 4f, 1f));
			// The event is assigned first so the read below gets that same instance to add the
			// listener to. If the field is renamed or made public, GetField returns null and the
			// read throws.
			Make.Set(slider, "onSliderChanged", new UnityEngine.Events.UnityEvent());
			((UnityEngine.Events.UnityEvent)typeof(GameDifficultySlider).GetField("onSliderChanged", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(slider))
				.AddPersistentListener(popup, nameof(GameDifficultyPopupView.OnDifficultyChanged));
			Make.Set(popup, "difficultyPopupSlider", slider);
			Make.Button("Play", window, popup, nameof(GameDifficultyPopupView.OnPlayButtonClicked)).transform.localPosition = new Vector3(0f, -400f);
			if (vsFriend)
				Make.Button("VsFriend", window, popup, nameof(GameModeAndDifficultyPopupView.OnPlayVsFriendButtonClicked)).transform.localPosition = new Vector3(0f, -600f);
			Make.Button("Settings", window, popup, nameof(GameDifficultyPopupView.OnSettingsButtonClicked)).transform.localPosition = new Vector3(-450f, 850f);
			Make.Button("Close", window, popup, nameof(PopupView.ClosePressed)).transform.localPosition = new Vector3(450f, 850f);
		}

		/// <summary>A slider over easy, medium and hard, its handle second, and the emoji that plays on a change.</summary>
		static GameDifficultySlider.SliderSettings Slider(string name, Transform parent, GameDifficultySlider owner)
		{
			Slider slider = Make.Ui(name, parent, 600f, 100f).AddComponent<Slider>();
			// The range is 0 (the default minimum) to (float)Difficulty.Hard. wholeNumbers is left
			// off.
			slider.maxValue = (float)Difficulty.Hard;
			slider.onValueChanged.AddPersistentListener(owner, nameof(GameDifficultySlider.OnSliderChanged));
			Make.Ui("Background", slider.transform, 600f, 40f);
			GameObject handle = Make.Ui("Handle", slider.transform, 80f, 80f);
			Animation emoji = Make.Ui("Emoji", handle.transform, 80f, 80f).AddComponent<Animation>();
			// An Animation component plays only legacy clips, hence legacy = true.
			emoji.AddClip(new AnimationClip { name = "emojiAnimation", legacy = true }, "emojiAnimation");
			return new GameDifficultySlider.SliderSettings
			{
				slider = slider,
				sliderRect = (RectTransform)slider.transform,
				sliderHandleScale = handle.AddComponent<Scala>(),
				emojiAnimation = emoji,
				texts = new TMP_Text[]
				{
					Make.Text("Easy", slider.transform, "Easy"),
					Make.Text("Medium", slider.transform, "Medium"),
					Make.Text("Hard", slider.transform, "Hard"),
				},
			};
		}

		/// <summary>The house ad of the two- and four-player apps.</summary>
		static void HouseAd(Transform parent)
		{
			HouseAdPopupView houseAd = Make.Popup<HouseAdPopupView>("HouseAd", parent);
			Transform window = Make.Window(houseAd);
			// The promoted games, video clips and store ids are listed in the same order, two
			// players first.
			houseAd.crossPromoteGames = new[] { Make.Ui("TwoPlayers", window), Make.Ui("FourPlayers", window) };
			foreach (GameObject game in houseAd.crossPromoteGames)
				game.SetActive(false);
			Make.Ui("Video", window, 1000f, 560f).AddComponent<UnityEngine.Video.VideoPlayer>();
			Make.Set(houseAd, "videoClips", new[] { new UnityEngine.Video.VideoClip { name = "twoPlayers" }, new UnityEngine.Video.VideoClip { name = "fourPlayers" } });
			Make.Set(houseAd, "storeAppIds", new[] { "com.calvenor.twoplayers", "com.calvenor.fourplayers" });
			houseAd.secondsTextWrapper = Make.Ui("Seconds", window);
			houseAd.secondsText = Make.Text("Text", houseAd.secondsTextWrapper.transform, "");
			houseAd.closeButton = Make.Button("Close", window, houseAd, nameof(HouseAdPopupView.ClosePressed)).gameObject;
			Make.Button("Store", window, houseAd, nameof(HouseAdPopupView.OpenStorePage)).transform.localPosition = new Vector3(0f, -400f);
		}

		/// <summary>The rating: five stars (each a button with its full star, hidden until shown) and Later.</summary>
		static void RateApp(Transform parent)
		{
			RateAppPopupView rate = Make.Popup<RateAppPopupView>("RateApp", parent);
			Transform window = Make.Window(rate);
			rate.stars = new GameObject[5];
			for (int i = 0; i < 5; i++)
			{
				Button star = Make.Ui("Star" + (i + 1), window, 150f, 150f).AddComponent<Button>();
				// The stars sit at x -360, -180, 0, 180 and 360.
				star.transform.localPosition = new Vector3(-360f + i * 180f, 0f);
				// StarPressed gets the rating 1 to 5, one more than the array index.
				star.onClick.AddPersistentListener(rate, nameof(RateAppPopupView.StarPressed), i + 1);
				rate.stars[i] = Make.Ui("Full", star.transform, 150f, 150f);
				rate.stars[i].SetActive(false);
			}
			rate.closeDelay = 0.5f;
			rate.starAppearAnimationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			rate.starAppearDuration = 0.2f;
			rate.starDelay = 0.1f;
			rate.starDisappearDuration = 0.1f;
			Make.Button("Later", window, rate, nameof(RateAppPopupView.LaterPressed)).transform.localPosition = new Vector3(0f, -400f);
		}

		/// <summary>The statistics of a game: four tiles of titles on the left, a tile per player on the right.</summary>
		static void Statistics(Transform parent)
		{
			StatisticsPopupView popup = Make.Popup<StatisticsPopupView>("Statistics", parent);
			Transform window = Make.Window(popup);
			Make.Set(popup, "content", window.gameObject);
			GameObject left = Make.Ui("Left", window);
			GameObject right = Make.Ui("Right", window);
			Make.Set(popup, "leftColumn", left);
			Make.Set(popup, "rightColumn", right);
			// Tiles named "Player…" go in the right column; the other four go in the left.
			foreach (string tile in new[] { "Time", "Won", "Lost", "Incomplete", "Player1", "Player2" })
			{
				StatisticsTile statisticsTile = Make.Ui(tile, (tile.StartsWith("Player") ? right : left).transform).AddComponent<StatisticsTile>();
				Make.Set(statisticsTile, "text", Make.Text("Text", statisticsTile.transform, ""));
			}
			Make.Set(popup, "bannerImage", Make.Ui("Banner", window).AddComponent<Image>());
			Make.Button("Ok", window, popup, nameof(StatisticsPopupView.OkPressed)).transform.localPosition = new Vector3(0f, -600f);
			Make.Button("Close", window, popup, nameof(PopupView.ClosePressed)).transform.localPosition = new Vector3(450f, 850f);
		}

		/// <summary>The report of a wrong word shown at a game's end: the word, Report now and Close.</summary>
		static void ReportWord(Transform parent)
		{
			ReportWordPopupView popup = Make.Popup<ReportWordPopupView>("ReportWord", parent);
			Transform window = Make.Window(popup);
			Make.Set(popup, "badWordText", Make.Text("Word", window, ""));
			Make.Button("ReportNow", window, popup, nameof(ReportWordPopupView.OnReportNowPressed)).transform.localPosition = new Vector3(0f, -400f);
			Make.Button("Close", window, popup, nameof(ReportWordPopupView.ClosePressed)).transform.localPosition = new Vector3(450f, 850f);
		}

		/// <summary>Remove ads: the price, Buy and Close; the menu's RemoveAds button opens it.</summary>
		static void RemoveAds(Transform parent, Button opener)
		{
			RemoveAdsPopupView popup = Make.Popup<RemoveAdsPopupView>("RemoveAds", parent);
			Transform window = Make.Window(popup);
			Make.Set(popup, "priceText", Make.Text("Price", window, "1.99"));
			Make.Button("Buy", window, popup, nameof(RemoveAdsPopupView.BuyPressed)).transform.localPosition = new Vector3(0f, -400f);
			Make.Button("Close", window, popup, nameof(PopupView.ClosePressed)).transform.localPosition = new Vector3(450f, 850f);
			// This reads PopupManager.instance when Main is built, so the manager must exist by
			// then.
			opener.onClick.AddPersistentListener(PopupManager.instance, nameof(PopupManager.OpenPopup), popup);
		}

		/// <summary>
		/// The game view: the container the game's prefab goes in, its top bar, turns, end screens and popups.
		/// </summary>
		static void Game(Transform parent)
		{
			GameObject go = new GameObject("Game");
			go.transform.SetParent(parent, false);
			go.AddComponent<AtmosRef>();
			OfflineGamesGameView view = go.AddComponent<OfflineGamesGameView>();
			AimingView aiming = new GameObject("Aiming").AddComponent<AimingView>();
			aiming.transform.SetParent(go.transform, false);
			Make.Set(aiming, "indicators", new[] { new GameObject("Indicator1"), new GameObject("Indicator2") });
			view.aimingView = aiming;
			view.redColor = new Color(0.9f, 0.2f, 0.2f);
			view.redBackgroundColor = new Color(1f, 0.85f, 0.85f);
			view.blueColor = new Color(0.2f, 0.4f, 0.9f);
			view.blueBackgroundColor = new Color(0.85f, 0.9f, 1f);
			// The winner's icon and the win transition that two-player games end through.
			view.playerStatus = go.AddComponent<PlayerStatusView>();
			view.playerStatus.icons = new QuaroZo.SerializableDictionary.SerializableDictionary<Player, GameObject>();
			foreach (Player player in new[] { Player.Red, Player.Blue, Player.Green, Player.Yellow, Player.Red2 })
				view.playerStatus.icons[player] = Make.Ui(player + "Icon", go.transform);
			view.transitionViewController = Make.Ui("Transition", go.transform).AddComponent<TransitionViewController>();
			GameObject container = new GameObject("Container");
			container.transform.SetParent(go.transform, false);
			Make.Set(view, "container", container);

			Canvas ui = Make.Ui("UI", go.transform, 1080f, 1920f).AddComponent<Canvas>();
			Make.Set(view, "uiCanvas", ui);
			// The players' icons, where a won game's transition starts; the transition then shows the victory.
			PlayerStatusView status = Make.Ui("PlayerStatus", ui.transform).AddComponent<PlayerStatusView>();
			status.icons = new QuaroZo.SerializableDictionary.SerializableDictionary<Player, GameObject>();
			foreach (Player player in new[] { Player.Red, Player.Blue, Player.Green, Player.Yellow })
				status.icons[player] = Make.Ui(player.ToString(), status.transform);
			view.playerStatus = status;
			view.transitionViewController = Make.Ui("Transition", ui.transform).AddComponent<TransitionViewController>();
			// The transition starts inactive.
			view.transitionViewController.gameObject.SetActive(false);
			Transform topBar = Make.Ui("TopBar", ui.transform, 1080f, 150f).transform;
			topBar.localPosition = new Vector3(0f, 880f);
			Make.Set(view, "topBarParent", topBar.gameObject);
			Button close = Make.Button("Close", topBar, view, nameof(OfflineGamesGameView.OnCloseButtonTapped));
			close.transform.localPosition = new Vector3(-450f, 0f);
			Make.Set(view, "closeButton", close.gameObject);
			Make.Set(view, "closeButtonRect", (RectTransform)close.transform);
			view.restartButton = Make.Ui("Restart", topBar).AddComponent<JButton>();
			view.restartButton.transform.localPosition = new Vector3(450f, 0f);
			view.restartButton.gameObject.AddComponent<Button>().onClick.AddPersistentListener(view, nameof(OfflineGamesGameView.OnRestartButtonTapped));
			view.inactiveRestartButton = Make.Ui("RestartInactive", topBar).AddComponent<JButton>();
			view.inactiveRestartButton.gameObject.AddComponent<Button>().onClick.AddPersistentListener(view, nameof(OfflineGamesGameView.OnInactiveRestartButtonTapped));
			view.pauseButton = Make.Ui("Pause", topBar).AddComponent<JButton>();
			view.statisticsButton = Make.Ui("Statistics", topBar).AddComponent<JButton>();
			view.statisticsButton.gameObject.AddComponent<Button>().onClick.AddPersistentListener(view, nameof(OfflineGamesGameView.OnStatisticsButtonTapped));
			Make.Set(view, "languageSelect", Make.Ui("Language", topBar).AddComponent<LanguageSelect>());
			GameLevel level = Make.Ui("Level", topBar).AddComponent<GameLevel>();
			Make.Set(level, "levelText", Make.Text("Text", level.transform, ""));
			Make.Set(level, "newLevelEffect", Make.Ui("NewLevel", level.transform));
			Make.Set(view, "gameLevel", level);
			Make.Set(view, "gameScore", SinglePlayerScore(topBar));
			Make.Set(view, "gameScoreTwoPlayerPvE", TwoPlayerScore<GameScorePvE>("ScorePvE", topBar));
			GameScorePvP pvp = TwoPlayerScore<GameScorePvP>("ScorePvP", topBar);
			// Each field gets a child object of the same name.
			foreach (string field in new[] { "scoreTop", "scoreMiddle", "scoreBot", "exitTop", "exitMiddle", "exitBot", "scoreObj", "exitObj" })
				Make.Set(pvp, field, Make.Ui(field, pvp.transform));
			Make.Set(view, "gameScoreTwoPlayerPvP", pvp);

			Make.Set(view, "turnRed", Turn("TurnRed", ui.transform));
			Make.Set(view, "turnBlue", Turn("TurnBlue", ui.transform));
			Make.Set(view, "turnBot", Turn("TurnBot", ui.transform));

			Victory victory = Make.Ui("Victory", ui.transform).AddComponent<Victory>();
			Make.Set(victory, "places", new[] { Make.Ui("First", victory.transform), Make.Ui("Second", victory.transform), Make.Ui("Third", victory.transform), Make.Ui("Fourth", victory.transform) });
			Make.Set(view, "victory", victory);
			Make.Set(view, "defeat", Make.Ui("Defeat", ui.transform));
			Make.Set(view, "draw", Make.Ui("Draw", ui.transform));
			Make.Set(view, "victoryScreenBlue", Make.Ui("VictoryBlue", ui.transform));
			Make.Set(view, "victoryScreenRed", Make.Ui("VictoryRed", ui.transform));
			Make.Set(view, "gameOverSuccess", GameOver("GameOverSuccess", ui.transform));
			Make.Set(view, "gameOverFail", GameOver("GameOverFail", ui.transform));
			Make.Set(view, "gameOverWithScore", GameOver("GameOverWithScore", ui.transform));

			// The answers call the game view's methods, not the popup's.
			Make.Set(view, "resumePopup", Confirmation("Resume", ui.transform, "Resume your game?", view, nameof(OfflineGamesGameView.OnResumeYes), nameof(OfflineGamesGameView.OnResumeNo)));
			Make.Set(view, "restartPopup", Confirmation("Restart", ui.transform, "Start a new game?", view, nameof(OfflineGamesGameView.OnRestartYes), nameof(OfflineGamesGameView.OnRestartNo)));
			Make.Set(view, "confirmClosePopup", Confirmation("ConfirmClose", ui.transform, "Leave the game?", view, nameof(OfflineGamesGameView.OnConfirmCloseYes), nameof(OfflineGamesGameView.OnConfirmCloseNo)));
			GameOverExtraLife extraLife = Make.Ui("ExtraLife", ui.transform).AddComponent<GameOverExtraLife>();
			foreach (string field in new[] { "scoreBasedGamesText", "scoreBasedGamesDescription", "nonScoreBasedGamesText", "nonScoreBasedGamesDescription" })
				Make.Set(extraLife, field, Make.Ui(field, extraLife.transform));
			extraLife.gameObject.SetActive(false);
			Make.Set(view, "gameOverExtraLife", extraLife);
			ToastHint toast = Make.Ui("Toast", ui.transform).AddComponent<ToastHint>();
			Make.Set(toast, "text", Make.Text("Text", toast.transform, ""));
			toast.gameObject.SetActive(false);
			Make.Set(view, "toastHint", toast);
			GameObject adBreak = Make.Ui("AdBreak", ui.transform);
			adBreak.SetActive(false);
			Make.Set(view, "adBreakPopup", adBreak);
			// The exit button shows a toast.
			Make.Set(view, "exitButtonBehaviour", ExitButtonBehaviour.ShowToast);

			// The names of the difficulties the score shows.
			G.L10n.Trad_UIBE = DifficultyName("Easy", ui.transform);
			G.L10n.Trad_UIBT = DifficultyName("Medium", ui.transform);
			G.L10n.Trad_UIBA = DifficultyName("Hard", ui.transform);
		}

		/// <summary>
		/// The single-player score: difficulty, score, and today, week and all-time bests.
		/// </summary>
		static GameScoreSinglePlayer SinglePlayerScore(Transform parent)
		{
			GameScoreSinglePlayer score = Make.Ui("Score", parent).AddComponent<GameScoreSinglePlayer>();
			Make.Set(score, "difficultyText", Make.Text("Difficulty", score.transform, ""));
			Make.Set(score, "scoreText", Make.Text("Score", score.transform, ""));
			GameObject periods = Make.Ui("HighScores", score.transform);
			Make.Set(score, "highScorePeriodVerticalLayout", periods);
			Make.Set(score, "highScoreTodayText", Make.Text("Text", Make.Ui("Today", periods.transform).transform, ""));
			Make.Set(score, "highScoreWeeklyText", Make.Text("Text", Make.Ui("Week", periods.transform).transform, ""));
			Make.Set(score, "highScoreAllTimeText", Make.Text("Text", Make.Ui("AllTime", periods.transform).transform, ""));
			Make.Set(score, "highScoreArea", score.gameObject);
			Make.Set(score, "newHighAnimation", PlayerLoop.BuildPrefab(() => new GameObject("NewHigh")));
			return score;
		}

		/// <summary>
		/// A two-player score: the user's and the other side's, both starting at "0".
		/// </summary>
		static T TwoPlayerScore<T>(string name, Transform parent) where T : GameScoreTwoPlayer
		{
			T score = Make.Ui(name, parent).AddComponent<T>();
			Make.Set(score, "scoreYouText", Make.Text("You", score.transform, "0"));
			Make.Set(score, "scoreBotText", Make.Text("Other", score.transform, "0"));
			return score;
		}

		/// <summary>
		/// A turn banner that starts fully transparent.
		/// </summary>
		static Turn Turn(string name, Transform parent)
		{
			Turn turn = Make.Ui(name, parent, 1080f, 100f, typeof(CanvasGroup)).AddComponent<Turn>();
			turn.canvasGroup = turn.GetComponent<CanvasGroup>();
			turn.canvasGroup.alpha = 0f;
			return turn;
		}

		/// <summary>A game-over screen: the score and bests, the difficulty, the word, play again and close.</summary>
		static GameOver GameOver(string name, Transform parent)
		{
			GameOver gameOver = Make.Ui(name, parent, 1080f, 1920f).AddComponent<GameOver>();
			Transform t = gameOver.transform;
			Make.Set(gameOver, "scoreText", Make.Text("Score", t, ""));
			Make.Set(gameOver, "highTodayText", Make.Text("Today", t, ""));
			Make.Set(gameOver, "highThisWeekText", Make.Text("Week", t, ""));
			Make.Set(gameOver, "highAllTimeText", Make.Text("AllTime", t, ""));
			Make.Set(gameOver, "easy", Make.Ui("Easy", t));
			Make.Set(gameOver, "medium", Make.Ui("Medium", t));
			Make.Set(gameOver, "hard", Make.Ui("Hard", t));
			GameObject word = Make.Ui("Word", t);
			Make.Text("Text", word.transform, "");
			// The word, Report and ReportDone start hidden.
			word.SetActive(false);
			Make.Set(gameOver, "correctWord", word);
			// This is qualified because inside this class the bare name GameOver binds to the
			// method below, not to the type.
			GameObject report = Make.Button("Report", t, gameOver, nameof(OfflineGames.Main.GameOver.OnReportBadWordButtonClicked)).gameObject;
			report.SetActive(false);
			Make.Set(gameOver, "buttonReport", report);
			GameObject reportDone = Make.Ui("ReportDone", t);
			reportDone.SetActive(false);
			Make.Set(gameOver, "reportDone", reportDone);
			Make.Set(gameOver, "statsButton", Make.Button("Statistics", t, gameOver, nameof(OfflineGames.Main.GameOver.OnStatisticsButtonClicked)).gameObject);
			Button playAgain = Make.Button("PlayAgain", t, gameOver, nameof(OfflineGames.Main.GameOver.OnPlayAgainClick));
			playAgain.transform.localPosition = new Vector3(0f, -400f);
			Make.Set(gameOver, "playAgainText", Make.Text("Text", playAgain.transform, "Play again"));
			Make.Button("Close", t, gameOver, nameof(OfflineGames.Main.GameOver.OnCloseClick)).transform.localPosition = new Vector3(0f, -600f);
			// Each game-over screen starts inactive.
			gameOver.gameObject.SetActive(false);
			return gameOver;
		}

		/// <summary>A yes/no question whose answers call the game view.</summary>
		static ConfirmationPopupView Confirmation(string name, Transform parent, string question, OfflineGamesGameView view, string yes, string no)
		{
			ConfirmationPopupView popup = Make.Popup<ConfirmationPopupView>(name, parent);
			Transform window = Make.Window(popup);
			Make.Set(popup, "titleText", Make.Text("Title", window, question));
			Make.Set(popup, "descriptionText", Make.Text("Description", window, ""));
			Button yesButton = Make.Button("Yes", window, view, yes);
			yesButton.transform.localPosition = new Vector3(-200f, -300f);
			Make.Set(popup, "yesText", Make.Text("Text", yesButton.transform, "Yes"));
			// The text's parent is the No button, so this positions the button.
			Make.Text("Text", Make.Button("No", window, view, no).transform, "No").transform.parent.localPosition = new Vector3(200f, -300f);
			return popup;
		}

		/// <summary>
		/// A hidden text holding a single translation, in English.
		/// </summary>
		static Traduzione_UI DifficultyName(string english, Transform parent)
		{
			Traduzione_UI text = Make.Ui(english, parent).AddComponent<Traduzione_UI>();
			text.assetTraduzione = ScriptableObject.CreateInstance<StringaTradotta>();
			text.assetTraduzione.listaTraduzioni = new[] { new Traduzione { lingua = SystemLanguage.English, testo = english } };
			text.gameObject.SetActive(false);
			return text;
		}
	}
}
