/*
 * Ping Pong is built from its prefab with a view set up for Easy, or started from the menu through
 * Shell, and played by dragging sideways from a named swipe area. One test drives the ball
 * directly with a collision type and checks the score and where the ball lies.
 */
using CalveNor.NPlayers.PingPong;
using CalveNor.Shared.NPlayers;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	public class PingPongTests : Sandbox
	{
		TwoPlayerView view;
		GameObject game;
		ControllerPingPong c;

		void Start(bool blueIsBot)
		{
			PlayerLoop.Build(() => new GameObject("Audio").AddComponent<AudioManager>().numeroCanali = 4);
			view = TwoPlayerView.Create(Difficulty.Easy, blueIsBot);
			// The bot flag is also set on the view itself, beside the value passed to Create.
			view.playingAgainstBot = blueIsBot;
			game = Object.Instantiate(Resources.Load<GameObject>("Games/pingPong"));
			PlayerLoop.Frame();
			view.InitializeGame();
			c = game.GetComponent<ControllerPingPong>();
		}

		void Swipe(string from, float dx)
		{
			GameObject start = game.transform.Find(from).gameObject;
			HostInput.Drag(start, start.transform.position + new Vector3(dx, 0f));
		}

		[Fact]
		public void FromTheMenuRedAimingWideOfTheComputerWinsTheMatch()
		{
			Shell.Start("pingPong", "Play");
			game = Shell.Find(Shell.Game + "Container/pingPong(Clone)");
			c = game.GetComponent<ControllerPingPong>();
			// Up to 60 swipes of 150 to the right from SwipeSud, half a second apart, until the
			// game is won; the last 4 s let the victory screen show.
			for (int i = 0; i < 60 && !c.gameWon; i++)
			{
				Swipe("SwipeSud", 150f);
				PlayerLoop.Run(0.5f);
			}
			PlayerLoop.Run(4f);
			Assert.Equal(5L, c.GetPlayerScore(Player.Red));
			Assert.True(Shell.Find(Shell.Game + "UI/Victory").activeSelf);
		}

		[Fact]
		public void AShotTooWideLandsOnTheFloorAndScoresForTheOtherSide()
		{
			Start(true);
			// A 300 swipe is tried up to 20 times until blue scores, and red must still have no
			// point.
			for (int i = 0; i < 20 && c.GetPlayerScore(Player.Blue) == 0; i++)
			{
				Swipe("SwipeSud", 300f);
				PlayerLoop.Run(0.5f);
			}
			Assert.Equal(1L, c.GetPlayerScore(Player.Blue));
			Assert.Equal(0L, c.GetPlayerScore(Player.Red));
		}

		[Fact]
		public void ABallPastTheRacketScoresOnceAndWaitsForTheServe()
		{
			Start(true);
			Pallina ball = game.GetComponentInChildren<Pallina>();
			PlayerLoop.Run(2.5f);
			// After 2.5 s the ball is told it hit CampoCentroNord. One second later red has
			// exactly one point and the ball is back at the origin.
			ball.Collisione(TipoCollisore.CampoCentroNord);
			PlayerLoop.Run(1f);
			Assert.Equal(1L, c.GetPlayerScore(Player.Red));
			Assert.Equal(Vector3.zero, ball.transform.position);
		}

		[Fact]
		public void BetweenFriendsEachSwipeAimsTheRacketOnItsHalf()
		{
			Start(false);
			Swipe("SwipeNord", -100f);
			// A swipe from SwipeNord turns only racchettaBlu, to -1 within three decimals, while
			// racchettaRossa keeps 0.
			Assert.Equal(-1f, c.racchettaBlu.parametri.direzione, 3);
			Assert.Equal(0f, c.racchettaRossa.parametri.direzione);
		}
	}
}
