/*
 * Plays Simon from its prefab by watching which tiles light up white and tapping them back. Watch
 * steps the frame loop and records, for each step, the tiles that newly turned white, stopping
 * after a second in which none is lit. Repeat taps those tiles in order, and the tests then check
 * the score text, Simon's ended and gameWon flags and the menu UI. The constructor loads a bare
 * prefab for every test; the menu tests destroy it and reload through GamesFromMenu.Start.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CalveNor.Games.Simon;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CalveNor.Tests
{
	/// <summary>Simon from its prefab: watch the tiles flash, tap them back.</summary>
	public class SimonTests : Sandbox
	{
		GameObject game;
		Simon simon;
		Image[] tiles;

		public SimonTests()
		{
			Load(Object.Instantiate(Resources.Load<GameObject>("Games/simon")));
		}

		void Load(GameObject simonObject)
		{
			game = simonObject;
			simon = game.GetComponent<Simon>();
			tiles = Enumerable.Range(0, 6).Select(i => game.transform.Find("Layout/Tile" + i).GetComponent<Image>()).ToArray();
		}

		// Runs the replay, noting each step's tiles as they light up white, until a second has passed with none lit.
		List<int[]> Watch()
		{
			List<int[]> steps = new List<int[]>();
			bool[] lit = new bool[tiles.Length];
			// Sixty frames count as a second, and 3600 frames cap a watch at a minute. Quiet only
			// ends the loop once a step has been seen, so a slow first flash cannot end the watch
			// early.
			for (int frame = 0, quiet = 0; frame < 60 * 60 && (steps.Count == 0 || quiet < 60); frame++, quiet++)
			{
				PlayerLoop.Frame();
				// Only tiles that turn white on this frame count. A tile held lit over many frames
				// is recorded once, and tiles that light on the same frame form one step with
				// several entries.
				int[] now = Enumerable.Range(0, tiles.Length).Where(i => tiles[i].color == Color.white && !lit[i]).ToArray();
				for (int i = 0; i < tiles.Length; i++)
					lit[i] = tiles[i].color == Color.white;
				if (now.Length > 0)
					steps.Add(now);
				if (lit.Any(l => l))
					quiet = 0;
			}
			return steps;
		}

		void Tap(int tile) => HostInput.Tap(tiles[tile].gameObject);

		void Repeat(IEnumerable<int[]> steps)
		{
			foreach (int[] step in steps)
				foreach (int tile in step)
					Tap(tile);
		}

		string Score => game.transform.Find("Score").GetComponent<TextMeshProUGUI>().text;

		[Fact]
		public void StartedFromTheMenuThreeRoundsScoreThreeThenAWrongTileEndsTheGameWithTheScoreShown()
		{
			Object.Destroy(game);
			Load(GamesFromMenu.Start("simon"));
			for (int round = 1; round <= 3; round++)
			{
				List<int[]> steps = Watch();
				Assert.Equal(round, steps.Count);
				Repeat(steps);
				Assert.Equal(round.ToString(), Score);
			}
			Assert.Equal("3 pts", GamesFromMenu.Text("Main/Game/UI/TopBar/Score/Score"));
			List<int[]> last = Watch();
			// A tile absent from the first step is chosen, so the very first tap of the round is
			// wrong.
			Tap(Enumerable.Range(0, 6).First(t => !last[0].Contains(t)));
			PlayerLoop.Run(2f);

			Assert.True(simon.ended);
			Assert.False(simon.gameWon);
			Assert.True(GamesFromMenu.Find("Main/Game/UI/GameOverWithScore").activeSelf);
			Assert.Equal("3", GamesFromMenu.Text("Main/Game/UI/GameOverWithScore/Score"));
		}


		[Fact]
		public void ADayBestPassedInPlayShowsInTheDayRowBesideTheWiderBests()
		{
			// Today's best of 1 is stored with today's date, and the week and all-time bests are
			// far higher. A score of 2 therefore beats only the day's best, and the Today row
			// shows it.
			PlayerPrefs.SetString("highscores_simon_Medium", "{\"today\":1,\"thisWeek\":100,\"allTime\":200,\"day\":\"" + System.DateTime.Now.Date.ToString("s") + "\"}");
			Object.Destroy(game);
			Load(GamesFromMenu.Start("simon"));
			for (int round = 1; round <= 2; round++)
				Repeat(Watch());
			PlayerLoop.Run(1f);

			Assert.True(GamesFromMenu.Find("Main/Game/UI/TopBar/Score/HighScores/Today").activeSelf);
			Assert.Equal("2 pts", GamesFromMenu.Text("Main/Game/UI/TopBar/Score/HighScores/Today/Text"));
		}

		[Fact]
		public void ACorrectRoundReplaysTheSameStepsWithOneMore()
		{
			List<int[]> first = Watch();
			Repeat(first);

			List<int[]> second = Watch();
			Assert.Equal(2, second.Count);
			Assert.Equal(first[0], second[0]);
			Assert.False(simon.ended);
		}

		[Theory]
		[InlineData(0, false)]
		[InlineData(100, true)]
		public void APairMustBeTwoTilesTappedWithinTheThreshold(int pauseMs, bool loses)
		{
			// Medium asks for a pair in the step added at score 4.
			for (int round = 1; round <= 4; round++)
				Repeat(Watch());
			List<int[]> steps = Watch();
			// The fifth step is the pair. With the threshold at 50, a pause of 0 keeps the pair
			// and the score rises to 5, while a 100 ms pause breaks it, ending the game with the
			// score still at 4.
			int[] pair = steps[4];
			Assert.Equal(2, pair.Length);
			simon.dualTapTimeThreshold = 50;

			Repeat(steps.Take(4));
			Tap(pair[0]);
			Thread.Sleep(pauseMs);
			Tap(pair[1]);

			Assert.Equal(loses, simon.ended);
			Assert.Equal(loses ? "4" : "5", Score);
		}

		[Fact]
		public void OneTileTappedTwiceIsNotAPair()
		{
			for (int round = 1; round <= 4; round++)
				Repeat(Watch());
			List<int[]> steps = Watch();

			Repeat(steps.Take(4));
			Tap(steps[4][0]);
			// Tapping the pair's first tile twice does not count as tapping the pair, and the game
			// ends.
			Tap(steps[4][0]);

			Assert.True(simon.ended);
		}

		[Fact]
		public void AnExtraLifeReplaysTheSequenceWithTwoMoreStepsAndTheScoreGoesOn()
		{
			Repeat(Watch());
			List<int[]> steps = Watch();
			// Round 2 fails on its first tap. TryRestart then replays four steps, two more than
			// before and opening with the same two, and getting them right takes the score from 1
			// to 2.
			Tap(Enumerable.Range(0, 6).First(t => !steps[0].Contains(t)));
			Assert.True(simon.ended);

			simon.inputBlocked = false; // the view lets the game go on
			Assert.True(simon.TryRestart());
			List<int[]> replay = Watch();
			Assert.Equal(4, replay.Count);
			Assert.Equal(steps, replay.Take(2));
			Repeat(replay);

			Assert.False(simon.ended);
			Assert.Equal("2", Score);
		}
	}
}
