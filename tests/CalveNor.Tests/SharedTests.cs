/*
 * Covers the shared app layer: the popup manager's open and close queue, the N-player level
 * controller with its scoring and victory, the turn banners, the generic state machine, the
 * remote-config defaults, the remove-ads flag and the in-app store. Scene-like setups are created
 * inside PlayerLoop.Build, and one Frame then starts them. Private serialized fields are filled
 * through Set by reflection, and the nested TwoPlayersView lets only Red and Blue play and counts
 * victory screens instead of showing them.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using CalveNor.Shared;
using CalveNor.Shared.Models;
using CalveNor.Shared.NPlayers;
using CalveNor.Shared.Store;
using CalveNor.Shared.Views;
using QuaroZo.SerializableDictionary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CalveNor.Tests
{
	/// <summary>The shared app code (CalveNor/Shared): popups, the N-players base, models, store.</summary>
	public class SharedTests : Sandbox
	{
		// Sets a serialized field as the inspector would.
		static void Set(object target, string field, object value)
		{
			// Private fields declared on a base class are not returned by GetField on the derived
			// type, and a name that matches no field yields null, so the SetValue call then throws
			// NullReferenceException.
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
		}

		static GameObject UI(string name, Transform parent = null)
		{
			GameObject go = new GameObject(name, typeof(RectTransform));
			// Passing false keeps the local position and scale as they are; a null parent leaves
			// the object at the scene root.
			go.transform.SetParent(parent, false);
			return go;
		}

		[Fact]
		public void APopupOpensAndClosesThroughThePopupManagersQueue()
		{
			PopupManager manager = null;
			PopupView popup = null;
			PlayerLoop.Build(() =>
			{
				new GameObject("Audio").AddComponent<AudioManager>().numeroCanali = 1;
				GameObject canvas = UI("Canvas");
				canvas.AddComponent<Canvas>();
				canvas.AddComponent<CanvasScaler>();
				// The hierarchy built here runs Canvas, then SafeArea, then the Popups container,
				// then the Popup with its Wrapper child.
				GameObject container = UI("Popups", UI("SafeArea", canvas.transform).transform);
				container.AddComponent<PopupsContainer>();
				GameObject popupObject = UI("Popup", container.transform);
				UI("Wrapper", popupObject.transform);
				popup = popupObject.AddComponent<PopupView>();
				popup.wait = true;
				manager = new GameObject("PopupManager").AddComponent<PopupManager>();
			});
			PlayerLoop.Frame();
			List<string> steps = new List<string>();
			manager.OnOpenPopupFinished += view => steps.Add("opened, visible " + view.isOpen);
			manager.OnClosePopupFinished += view => steps.Add("closed, visible " + view.isOpen);

			// The close is pressed while the open is still queued. Nothing has finished at that
			// point; after a second both callbacks have fired in order, the first with the popup
			// open and the second with it closed.
			manager.OpenPopup<PopupView>();
			// The close button is pressed before the open has run: the close waits its turn.
			popup.ClosePressed();
			Assert.Empty(steps);
			PlayerLoop.Run(1f);

			Assert.Equal(new[] { "opened, visible True", "closed, visible False" }, steps);
			Assert.False(manager.hasOpenPopups || manager.hasClosingPopups);
		}

		class TwoPlayersView : GameView
		{
			internal int victoryScreens;
			/// <summary>
			/// Only Red and Blue take part, so the controller scores and decides the winner between
			/// those two.
			/// </summary>
			internal override bool IsPlayerPlaying(Player player) => player == Player.Red || player == Player.Blue;
			internal override void ShowVictoryScreen() => victoryScreens++;
		}

		[Fact]
		public void ALevelControllerGameFinishesWithItsWinnerAndScores()
		{
			TwoPlayersView view = null;
			LevelController controller = null;
			PlayerLoop.Build(() =>
			{
				PlayerStatusView status = new GameObject("Status").AddComponent<PlayerStatusView>();
				status.icons = new SerializableDictionary<Player, GameObject> { [Player.Red] = new GameObject("Red"), [Player.Blue] = new GameObject("Blue") };
				view = new GameObject("GameView").AddComponent<TwoPlayersView>();
				view.aimingView = new GameObject("Aiming").AddComponent<AimingView>();
				view.playerStatus = status;
				view.transitionViewController = new GameObject("Transition").AddComponent<TransitionViewController>();
				new GameObject("Atmos").AddComponent<AtmosRef>().playerControls = new GameObject("Controls");
				controller = new GameObject("Level").AddComponent<LevelController>();
			});
			PlayerLoop.Frame();
			// The difficulty is set after the startup frame and before InitializeGame, and the
			// controller then reports it as difficultySetting.
			view.difficulty = Difficulty.Hard;

			view.InitializeGame();
			Assert.True(controller.IncreasePlayerScore(Player.Red, 1L, false));
			// UpdatePlayerScore returns whether the score changed. Setting Blue to 1 succeeds, and
			// setting it to 1 again returns false.
			Assert.True(controller.UpdatePlayerScore(Player.Blue, 1L, false));
			Assert.False(controller.UpdatePlayerScore(Player.Blue, 1L, false));
			// With the third argument left at its default, this increase brings Red to 2 against
			// Blue's 1. Within the following second the game is won and Red is recorded as winner
			// once.
			controller.IncreasePlayerScore(Player.Red, 1L);
			PlayerLoop.Run(1f);

			Assert.True(controller.inited && controller.gameWon);
			Assert.Equal(Difficulty.Hard, controller.difficultySetting);
			Assert.Equal((2L, 1L), (controller.GetPlayerScore(Player.Red), controller.GetPlayerScore(Player.Blue)));
			Assert.Equal(Player.Red, controller.GetPlayerWithHighestScore());
			Assert.Equal(1, view.victoryScreens);
			Assert.Equal(1, UserInterface_Abstract.singolo.vittorie[Player.Red]);
			// The win count is also stored in PlayerPrefs, under a key built from the level's
			// persistence identifier and the player's name.
			Assert.Equal(1, PlayerPrefs.GetInt("vittorie_" + UserInterface_Abstract.singolo.identificativoPersistenzaLivello + "_Red"));
		}

		/// <summary>
		/// Each banner grows to twice its size over 0.2 s on entry and halves over 0.2 s on exit;
		/// the private banner fields are filled by reflection.
		/// </summary>
		static GameTurnView TurnView(string name)
		{
			GameObject go = new GameObject(name);
			Transizione transizione = go.AddComponent<Transizione>();
			transizione.ENTRATA = transizione.USCITA = true;
			transizione.animazioneEntrata.SCALA = true;
			transizione.animazioneEntrata.scala.parametri = new ParametriAnimazione { durata = 0.2f, scala = { impostato = true, valore = 2f } };
			transizione.animazioneUscita.SCALA = true;
			transizione.animazioneUscita.scala = new Transizione.AnimazioneScala();
			transizione.animazioneUscita.scala.parametri = new ParametriAnimazione { durata = 0.2f, scala = { impostato = true, valore = 0.5f } };
			GameTurnView view = go.AddComponent<GameTurnView>();
			Set(view, "_turnObject", new GameObject("Banner"));
			Set(view, "_turnObjectScale", 1f);
			return view;
		}

		[Fact]
		public void TurnsChangeThroughTheGameTurnManager()
		{
			GameTurnView red = null, blue = null;
			GameTurnManager turns = null;
			PlayerLoop.Build(() =>
			{
				red = TurnView("RedTurn");
				blue = TurnView("BlueTurn");
				turns = new GameObject("Turns").AddComponent<GameTurnManager>();
				Set(turns, "_playerTurnObjects", new SerializableDictionary<Player, GameTurnView> { [Player.Red] = red, [Player.Blue] = blue });
			});
			PlayerLoop.Frame();

			// Showing Blue's turn sends Red's banner through its exit, from 2 down to 1, while
			// Blue stays at its entry scale of 2.
			turns.ChangeTurn(Player.Red);
			PlayerLoop.Run(0.5f);
			turns.ChangeTurn(Player.Blue);
			PlayerLoop.Run(0.5f);

			Assert.Equal((Player.Red, Player.Blue), (red.player, blue.player));
			Assert.Equal(1f, red.transform.localScale.x, 3);
			Assert.Equal(2f, blue.transform.localScale.x, 3);
		}

		[Fact]
		public void ATurnShownAgainBeforeItsAutoHideStaysItsFullTime()
		{
			GameTurnView red = null;
			GameTurnManager turns = null;
			PlayerLoop.Build(() =>
			{
				red = TurnView("RedTurn");
				Set(red, "_hideTurnMessage", true);
				Set(red, "_hideTurnMessageAfterSeconds", 1f);
				turns = new GameObject("Turns").AddComponent<GameTurnManager>();
				Set(turns, "_playerTurnObjects", new SerializableDictionary<Player, GameTurnView> { [Player.Red] = red });
			});
			PlayerLoop.Frame();

			turns.ChangeTurn(Player.Red);
			// Timeline: the first show is at 0 s, the second at 0.7 s and the reading at 0.95 s.
			// Checking at 1.3 s passes the first hide's due time of 1.0 s, and at 2.1 s the second
			// hide, due at 1.7 s with a 0.2 s animation, has finished.
			PlayerLoop.Run(0.7f);
			turns.ChangeTurn(Player.Red);
			PlayerLoop.Run(0.25f);
			float shown = red.transform.localScale.x;
			// The first show's hide was due a second after it, 0.3 s after this show.
			PlayerLoop.Run(0.35f);
			Assert.Equal(shown, red.transform.localScale.x, 3);

			// A second after it was shown again, its own hide halves the banner.
			PlayerLoop.Run(0.8f);
			Assert.Equal(shown / 2, red.transform.localScale.x, 3);
		}

		enum Step { Start, Load, Ready, Failed }

		[Fact]
		public void StateMachineRunsHandlersOnEnteringTheirState()
		{
			StateMachine<Step> machine = new StateMachine<Step>(Step.Start);
			int started = 0, loads = 0, readies = 0;
			// The machine is already in Start when the handler is registered, and started still
			// ends at 1. Load is entered twice, yet its Once handler runs once.
			machine.On(Step.Start, () => started++);
			machine.Once(Step.Load, () => loads++);
			machine.On(Step.Ready, () => readies++);

			machine.ChangeState(Step.Load);
			machine.ChangeState(Step.Load);
			// Transition only succeeds from the stated state: from Start it fails because the
			// machine is in Load, and from Load it moves to Ready.
			Assert.False(machine.Transition(Step.Start, Step.Ready));
			Assert.True(machine.Transition(Step.Load, Step.Ready));

			Assert.Equal((1, 1, 1), (started, loads, readies));
			// IsIn is true when the current state is any of those listed.
			Assert.True(machine.IsIn(Step.Failed, Step.Ready));
			Assert.False(machine.IsIn(Step.Load));
		}

		[Fact]
		public void TheRemoteConfigModelLoadsItsDefaultsThroughItsStateMachine()
		{
			RemoteConfigBase config = new RemoteConfigBase();

			config.Load();

			// Load finishes asynchronously, so the test waits up to five seconds for initialized
			// before reading the default values.
			Assert.True(SpinWait.SpinUntil(() => config.initialized, 5000));
			Assert.Equal((30, 392, 10), (config.adsBannersInterval, config.adsMinFreeRam, config.trackingsLogstashSampling));
			Assert.Same(config, RemoteConfigBase.instance);
		}

		[Fact]
		public void ABoughtRemoveAdsIsSavedAndLoadedAgain()
		{
			RemoveAds removeAds = new RemoveAds();
			removeAds.Load();
			Assert.False(removeAds.purchased);

			removeAds.Purchase();
			removeAds.Save();
			// As after a restart: the preferences are read again from disk.
			Application.persistentDataPath = Application.persistentDataPath;
			RemoveAds loaded = new RemoveAds();
			loaded.Load();

			Assert.True(loaded.purchased);
		}

		[Fact]
		public void APurchaseIsAnsweredUnpaidByTheStore()
		{
			// The same store instance receives both purchases, and neither one raises OnPurchase.
			// The known product fails as cancelled by the user, while the unknown id fails with a
			// null product and INVALID_PRODUCT_ID.
			IapStore store = IapStore.instance;
			List<(string, IapFailure)> failures = new List<(string, IapFailure)>();
			bool paid = false;
			store.OnPurchase += (product, reason) => paid = true;
			store.OnPurchaseFailed += (product, failure) => failures.Add((product?.id, failure));
			store.Initialize(new[] { new IapProduct { id = "remove_ads", title = "Remove ads" } });

			store.Purchase("remove_ads", "settings");
			store.Purchase("gems", "shop");

			Assert.True(store.initialized);
			Assert.False(paid);
			Assert.Equal(new[] { ("remove_ads", IapFailure.UserCancelled), ((string)null, IapFailure.INVALID_PRODUCT_ID) }, failures);
		}
	}
}
