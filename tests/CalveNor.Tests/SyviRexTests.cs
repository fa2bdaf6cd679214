/*
 * Exercises the shared library pieces directly, without the menu: the base64 bit writer and
 * reader, statistics storage, a pause-aware timer, a growable 2D grid, touch and swipe
 * recognition, per-difficulty saved state, card hands and piles, and the level controller base.
 * Each test builds only the objects it needs, then runs frames of fixed length through PlayerLoop,
 * so the timings it asserts follow from counting frames. Inputs come from HostInput, which taps or
 * drags on an object's position.
 */
using System.Collections.Generic;
using System.Linq;
using CalveNor.Shared.NPlayers;
using CalveNor.SyviRex;
using CalveNor.SyviRex.Cards;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	public class SyviRexTests : Sandbox
	{
		[Fact]
		public void Base64WriterBlocksAndBytesReadBackInOrder()
		{
			// Sudoku's cell record: flags and small numbers of odd widths, then whole values.
			var w = new Base64Writer();
			// The blocks are 1 + 3 + 3 + 4 + 32 = 43 bits wide and must be read back with the same
			// widths in the same order.
			w.AddBlock(true, 1);
			w.AddBlock(false, 3);
			w.AddBlock(5, 3);
			w.AddBlock(9, 4);
			w.AddBlock(123456, 32);
			w.Align();
			w.Write('r');
			w.Write((ushort)51);
			w.Write(true);
			w.Write(86400123L);

			// The reader rebuilds the stream from the writer's base64 text alone.
			var r = Base64Reader.Create(w.GetBase64String());
			Assert.Equal(1, r.GetBlock(1));
			Assert.Equal(0, r.GetBlock(3));
			Assert.Equal(5, r.GetBlock(3));
			Assert.Equal(9, r.GetBlock(4));
			Assert.Equal(123456, r.GetBlock(32));
			// 43 + 5 = 48 bits are read before the first whole value.
			r.GetBlock(5); // 43 bits so far: the padding Align added
			Assert.Equal('r', r.Peek());
			r.ExpectAndRead('r');
			Assert.Equal(51, r.ReadUshort());
			Assert.True(r.NextBool());
			Assert.Equal(86400123L, r.NextLong());
			// AtEOF shows the writer added nothing after the long.
			Assert.True(r.AtEOF);
		}

		[Fact]
		public void StatisticsKeepOneValuePerKeyAcrossGamesAndDifficulties()
		{
			Statistics.UpdateStatistics("flow", Difficulty.Easy, new Statistic { key = "played", value = "1" }, false);
			Statistics.UpdateStatistics("flow", Difficulty.Easy, new List<Statistic>
			{
				new Statistic { key = "played", value = "2" },
				new Statistic { key = "won", value = "1" },
			}, false);
			// The entry written with true ends up first in the list, ahead of the keys written
			// before it.
			Statistics.UpdateStatistics("flow", Difficulty.Easy, new Statistic { key = "streak", value = "1" }, true);
			Statistics.UpdateStatistics("flow", Difficulty.Hard, new Statistic { key = "played", value = "7" }, false);

			List<Statistic> easy = Statistics.GetStatistics("flow", Difficulty.Easy);
			// played appears once and holds its latest value, 2, not 1.
			Assert.Equal(new[] { "streak: 1", "played: 2", "won: 1" }, easy.Select(s => s.ToString()));
			Assert.Equal("7", Statistics.GetStatistics("flow", Difficulty.Hard).Single().value);
			// A game that was never written returns an empty list.
			Assert.Empty(Statistics.GetStatistics("sudoku", Difficulty.Easy));
		}
	
		static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
				PlayerLoop.Frame(1f / 60f);
		}

		[Fact]
		public void TimerCountsOnlyTimeThatRunsAndNotItsOwnPauses()
		{
			// Time is counted from frames: 60 frames of 1/60 s make 1000 ms, and the real 100 ms
			// spent in Sleep adds nothing.
			var timer = new TimerExcludingAppPauses();
			Frames(60);
			System.Threading.Thread.Sleep(100); // the app is away: no frames run
			Assert.InRange(timer.Ms, 995, 1005);

			timer.Pause();
			Frames(120);
			// The 120 frames run while paused add nothing, so the total stays at about 1000 ms.
			Assert.InRange(timer.Ms, 995, 1005);
			timer.Unpause();
			Frames(30);
			// 30 more frames add 500 ms, giving 1500 ms.
			Assert.InRange(timer.Ms, 1495, 1505);

			// Without always, this call leaves the time as it was.
			timer.SetTimeNoBroadcast(200);
			Assert.InRange(timer.Ms, 1495, 1505);
			timer.SetTimeNoBroadcast(200, always: true);
			// With always the time becomes 200 ms; GetMsAndReset returns it and sets the timer
			// back to 0.
			Assert.InRange(timer.GetMsAndReset(), 199, 201);
			Assert.Equal(0, timer.Ms);
		}

		[Fact]
		public void Grid2DKeepsValuesInOrderAndGrowsToWritesOutsideIt()
		{
			// A Flow level: a square read row by row and written back in the same order.
			var values = new List<int> { 1, 0, 2, 0, 3, 0, 2, 0, 1 };
			// Nine values make a 3 by 3 grid, read row by row: cell (2, 0) is index 2, and index 7
			// is (7 % 3, 7 / 3) = (1, 2).
			var level = new Grid2D<int>(values);
			Assert.Equal(3, level.Width);
			Assert.Equal(2, level[new Vector2Int(2, 0)]);
			Assert.Equal(values, level.Enumerate1().Select(c => c.val));
			Assert.Equal(new Vector2Int(1, 2), level.CellIndexToCellPos(7));

			// A crossword: letters land left of the grid, then Crop moves them to start at 1.
			var words = new Grid2D<char>();
			words[0, 0] = 'a';
			words[-2, 0] = 'c';
			words[-1, 0] = 'b';
			Assert.Equal(-2, words.MinX);
			// A read outside the written cells returns Empty.
			Assert.Equal(Grid2D<char>.Empty, words[5, 5]);
			words.Crop();
			// Crop moves x −2, −1 and 0 to 1, 2 and 3, and row 0 to 1, so reading x = 3, 2, 1
			// gives 'a', 'b', 'c'.
			Assert.Equal("abc", new string(new[] { words[3, 1], words[2, 1], words[1, 1] }));
			Assert.Equal(1, words.MinX);
		}

		[Fact]
		public void TouchManagerRecognisesATapAndASwipeFromFedTouches()
		{
			Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
			cam.tag = "MainCamera";
			// The camera sits 10 units in front of the pad, within the touchable's raycastLength
			// of 100, and the pad's 400 by 400 collider is what the touch ray hits.
			cam.transform.position = new Vector3(0f, 0f, -10f);
			var pad = new GameObject("pad");
			pad.transform.position = new Vector3(540f, 960f, 0f);
			pad.AddComponent<BoxCollider2D>().size = new Vector2(400f, 400f);
			JTouchable touchable = pad.AddComponent<JTouchable>();
			touchable.raycastLength = 100f;
			touchable.layerMask = -1;
			touchable.maximumTouchesAllowed = touchable.maximumTouchesAllowedOnThisTouchable = 1;
			touchable.dragDistanceThreshold = 0.02f;
			touchable.tapTimeThreshold = 0.3f;
			touchable.longPressTimeThreshold = 1f;
			touchable.swipeTimeThreshold = 0.5f;
			touchable.swipeDistanceThreshold = 0.05f;
			touchable.swipeSpeedThreshold = 0.5f;
			touchable.doubleTapTimeThreshold = 0.3f;
			var taps = new List<Vector3>();
			var swipes = new List<Vector3>();
			touchable.touchEvents = new TouchEvents { onTap = new TouchEvent(), onSwipe = new TouchEvent() };
			touchable.touchEvents.onTap.AddListener(t => taps.Add(t.ScreenPos));
			touchable.touchEvents.onSwipe.AddListener(t => swipes.Add(t.ScreenPos));
			PlayerLoop.Frame();

			HostInput.Tap(pad);
			Assert.Equal(new[] { new Vector3(540f, 960f, 0f) }, taps);
			Assert.Empty(swipes);

			// A second of frames passes before the drag, well past the 0.3 s double-tap threshold.
			Frames(60);
			// A 300-unit drag to the right is recorded as a swipe at its end point and not as a
			// second tap.
			HostInput.Drag(pad, new Vector3(840f, 960f, 0f));
			Assert.Single(taps);
			Assert.Equal(new[] { new Vector3(840f, 960f, 0f) }, swipes);
			// Zero touches shows the drag's touch was released.
			Assert.Equal(0, touchable.NumTouches);
		}
	
		public class Progress
		{
			public int level;
			public List<string> words = new List<string>();
		}

		[Fact]
		public void GameStateKeepsOneSavedStatePerDifficulty()
		{
			// The factory gives a new state for each difficulty: Hard starts at level 10, every
			// other difficulty at 1.
			var state = new GameState<Progress>(d => new Progress { level = d == Difficulty.Hard ? 10 : 1 }, "progress");
			state[Difficulty.Easy].level = 3;
			state[Difficulty.Easy].words.Add("cat");
			state[Difficulty.Hard].level++; // switching difficulty saves the easy state
			state.Save();

			var reloaded = new GameState<Progress>(d => new Progress(), "progress");
			// 10 + 1 = 11, written by the increment before Save.
			Assert.Equal(11, reloaded.GetStateForDiff(Difficulty.Hard).level);
			Assert.Equal(3, reloaded[Difficulty.Easy].level);
			Assert.Equal(new[] { "cat" }, reloaded[Difficulty.Easy].words);
			// Medium was never saved, so the reload's own factory makes it, and a new Progress has
			// level 0.
			Assert.Equal(0, reloaded[Difficulty.Medium].level);
		}
	
		[Fact]
		public void SwipeDetectorTurnsATapIntoTheDirectionOfItsSide()
		{
			SwipeDetector detector = new GameObject("swipes").AddComponent<SwipeDetector>();
			detector.tapControlsAlwaysLeadToChangeInDirection = true;
			PlayerLoop.Frame();

			var right = new GameObject("right");
			right.transform.position = new Vector3(1000f, 900f, 0f);
			HostInput.Tap(right);
			// A tap on the right side of the screen becomes a right swipe; reading it once
			// consumes it, so the second read is null.
			Assert.Equal(Vector2Int.right, detector.GetDirection());
			Assert.True(detector.Swiped);
			Assert.Null(detector.GetDirection());

			var top = new GameObject("top");
			top.transform.position = new Vector3(600f, 1800f, 0f);
			HostInput.Tap(top);
			// A tap near the top of the screen becomes an up swipe, and snappedSwipeDir gives the
			// same direction as a Vector2.
			Assert.Equal(Vector2Int.up, detector.GetDirection());
			Assert.Equal(Vector2.up, detector.snappedSwipeDir);
		}
	
		static SceneCard<int> MakeCard(int n)
		{
			// Front and back are created as children 0 and 1, which is how the next lines find
			// them.
			var go = new GameObject("card" + n);
			new GameObject("front").transform.SetParent(go.transform);
			new GameObject("back").transform.SetParent(go.transform);
			SceneCard<int> card = go.AddComponent<SceneCard<int>>();
			card.front = go.transform.GetChild(0).gameObject;
			card.back = go.transform.GetChild(1).gameObject;
			card.cardCollider = go.AddComponent<BoxCollider2D>();
			card.Initialize(n, null);
			return card;
		}

		[Fact]
		public void CardTakenFromTheHandIsPlacedOnThePileAndTakenBack()
		{
			var handObject = new GameObject("hand");
			handObject.AddComponent<CardLayout<int>>().kind = CardLayout<int>.LayoutKind.Horizontal;
			PlayerHand<int> hand = handObject.AddComponent<PlayerHand<int>>();
			var pileObject = new GameObject("pile");
			CardLayout<int> pileLayout = pileObject.AddComponent<CardLayout<int>>();
			pileLayout.kind = CardLayout<int>.LayoutKind.DiscardStack;
			pileLayout.revealed = true;
			PooledCardPile<int> pile = pileObject.AddComponent<PooledCardPile<int>>();
			CardAnimator<int> animator = new GameObject("animator").AddComponent<CardAnimator<int>>();
			animator.CardSettings = ScriptableObject.CreateInstance<CardSettings>();
			// One frame runs before the hand and the pile are initialized with the animator.
			PlayerLoop.Frame();
			hand.Initialize(animator);
			pile.Initialize(null, animator.CardSettings, animator);

			var cards = new List<SceneCard<int>> { MakeCard(7), MakeCard(8), MakeCard(9) };
			hand.PlaceSceneCards(cards, 0f);
			Assert.All(cards, c => Assert.Same(handObject.transform, c.transform.parent));

			SceneCard<int> taken = hand.TakeSceneCard(8);
			Assert.Same(cards[1], taken);
			Assert.False(hand.HasSceneCard(8));
			// The remaining cards keep their order after the middle card is taken.
			Assert.Equal(new[] { 7, 9 }, hand.SceneCards.Select(c => c.Card));
			// Taking a card that is no longer held returns null.
			Assert.Null(hand.TakeSceneCard(8));

			taken.SortingOrder = 3;
			float delay = pile.PlaceSceneCard(taken);
			// The delay that PlaceSceneCard returns is twice the larger of the pile's deal stagger
			// and the card's half-move time.
			Assert.Equal(2f * Mathf.Max(pile.dealStaggerSeconds, animator.CardSettings.MoveHalfTime), delay);
			Assert.Same(pileObject.transform, taken.transform.parent);
			Assert.True(taken.IsRevealed);
			Assert.Same(taken, pile.TakeSceneCard(8));
			// Taking the card back from the pile detaches it from every parent.
			Assert.Null(taken.transform.parent);
		}
	
		// A game that ends when told to, as Simon and Minesweeper do.
		public class EndingGame : LevelControllerExt
		{
			/// <summary>
			/// Counts the calls to Restart, so the test can see that TryRestart reached it.
			/// </summary>
			public int restarts;
			public void Finish(bool won) { if (won) Victory(); else Loser(); }
			protected override void Restart() { restarts++; base.Restart(); }
		}

		[Fact]
		public void LevelControllerExtStartsEndsAndRestarts()
		{
			EndingGame game = new GameObject("game").AddComponent<EndingGame>();
			game.difficultySetting = Difficulty.Hard;
			PlayerLoop.Frame();
			Assert.True(game.canTap);
			// Blocking one tap index is enough to turn canTap off, and clearing it turns canTap
			// back on.
			game.SetCanTap(LevelControllerExt.CanTapIndex.Popup, false);
			Assert.False(game.canTap);
			game.SetCanTap(LevelControllerExt.CanTapIndex.Popup, true);
			Assert.True(game.canTap);

			game.score = 4;
			Frames(60);
			game.Finish(false);
			Assert.True(game.ended);
			Assert.True(game.inputBlocked);
			Assert.False(game.gameWon);
			Dictionary<string, object> inf = game.GetTrackingInf();
			Assert.Equal("Hard", inf["difficulty"]);
			// The tracking info reports the difficulty by its name and the score as set.
			Assert.Equal(4, inf["score"]);
			Assert.InRange((long)inf["timeMs"], 1010, 1020); // 61 frames since it was made

			Assert.False(game.TryRestart()); // input is blocked until the view lets the game go on
			game.inputBlocked = false;
			Assert.True(game.TryRestart());
			Assert.Equal(1, game.restarts);
			Assert.False(game.ended);
			// A restart clears ended and sets the tracked time back to 0.
			Assert.Equal(0L, game.GetTrackingInf()["timeMs"]);
		}
	}
}
