/*
 * Tests the flappy dunk game, where a ball scores by falling through a hoop. A full match is
 * played from the menu against the computer, with a simple flap rule steering Player 1. Through
 * the prefab, a hoop is spawned by hand under a ball that is held in place, and points are also
 * added directly. The tests check scores, hoop deactivation, the missed-hoop event and the
 * stopping of balls' physics when the round ends.
 */
using System.Linq;
using CalveNor.Shared.NPlayers;
using CalveNor.TwoPlayers.FlappyDunk;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	public class FlappyDunkTests : Sandbox
	{
		TwoPlayersView view;
		GameObject game;
		ControllerFlappyDunk controller;

		void Start(bool againstBot)
		{
			view = TwoPlayersView.Create(againstBot);
			game = Object.Instantiate(Resources.Load<GameObject>("Games/flappyDunk"));
			controller = game.GetComponent<ControllerFlappyDunk>();
			PlayerLoop.Frame();
			view.InitializeGame();
			PlayerLoop.Frame();
		}

		// Player 1 flaps whenever its ball is below the next hoop ahead of it.
		static void FlyPlayer1(ControllerFlappyDunk controller, GameObject touchArea)
		{
			BallController ball = controller.Player1;
			// Picks the nearest hoop aimed at this ball that is no more than 0.3 behind it on x.
			Hoop next = Object.FindObjectsOfType<Hoop>().Where(h => h.Target == ball && h.transform.position.x > ball.transform.position.x - 0.3f).OrderBy(h => h.transform.position.x).FirstOrDefault();
			// Flaps only when the ball is below that hoop and more than 0.4 from it; otherwise one
			// frame passes, so every call moves time on.
			if (next != null && ball.transform.position.y < next.transform.position.y && Vector2.Distance(ball.transform.position, next.transform.position) > 0.4f)
				HostInput.Tap(touchArea);
			else
				PlayerLoop.Frame();
		}

		[Fact]
		public void FromTheMenuAMatchAgainstTheComputerIsPlayedToFivePoints()
		{
			Shell.Start("flappyDunk", "Play");
			string path = Shell.Game + "Container/flappyDunk(Clone)";
			controller = Shell.Find(path).GetComponent<ControllerFlappyDunk>();
			GameObject area = Shell.Find(path + "/Cameras/Camera1/TouchArea");
			// Limited to 3000 calls, so a match that never ends still stops.
			for (int i = 0; i < 3000 && !controller.gameWon; i++)
				FlyPlayer1(controller, area);
			PlayerLoop.Run(3f);
			long red = controller.GetPlayerScore(Player.Red), blue = controller.GetPlayerScore(Player.Blue);
			Assert.Equal(5, System.Math.Max(red, blue));
			// count matches the total number of points scored.
			Assert.Equal(red + blue, controller.count);
			Assert.True(Shell.Find(Shell.Game + (red == 5 ? "UI/Victory" : "UI/Defeat")).activeSelf);
			// Once the match is over, the ball's Rigidbody no longer simulates.
			Assert.False(controller.Player1.Rigidbody.simulated);
			Assert.Equal(blue.ToString(), Shell.Find(Shell.Game + "UI/TopBar/ScorePvE/Other").GetComponent<TMPro.TMP_Text>().text);
		}

		[Fact]
		public void ATapFlapsOnlyTheBallOfItsHalf()
		{
			Start(false);
			HostInput.Tap(game.transform.Find("Cameras/Camera1/TouchArea").gameObject);
			PlayerLoop.Frame();
			// Only Player 1 gets an upward speed between 10 and 15; Player 2 keeps falling.
			Assert.InRange(controller.Player1.Rigidbody.velocity.y, 10f, 15f);
			Assert.True(controller.Player2.Rigidbody.velocity.y < 0f);
		}

		// Player 1's ball held at height y with a hoop coming at it 1.5 below the ball's start.
		Hoop HoopUnderBall(float y)
		{
			Start(false);
			BallController ball = controller.Player1;
			// The velocity is cleared so the ball starts from rest at the chosen height.
			ball.Rigidbody.velocity = Vector2.zero;
			ball.Rigidbody.position = new Vector2(ball.Rigidbody.position.x, y);
			// The hoop is spawned 0.8 ahead of the ball on x, at height 6.5.
			return controller.HoopsManager.SpawnHoop(ball, new Vector2(ball.Rigidbody.position.x + 0.8f, 6.5f), Vector3.zero);
		}

		[Fact]
		public void FallingThroughAHoopScores()
		{
			// Starting from 8, the ball falls through the hoop at 6.5 within a second; Red scores
			// and the hoop is switched off.
			Hoop hoop = HoopUnderBall(8f);
			PlayerLoop.Run(1f);
			Assert.Equal(1, controller.GetPlayerScore(Player.Red));
			Assert.False(hoop.gameObject.activeSelf);
		}

		[Fact]
		public void AHoopGoneRoundIsMissed()
		{
			Hoop hoop = HoopUnderBall(3.6f);
			int missed = 0;
			// Only this hoop's misses are counted.
			controller.HoopsManager.OnHoopMissed += h => missed += h == hoop ? 1 : 0;
			PlayerLoop.Run(1.5f);
			Assert.Equal(1, missed);
			Assert.Equal(0, controller.GetPlayerScore(Player.Red));
		}

		[Fact]
		public void TheRoundEndsAtThePointsCount()
		{
			Start(false);
			for (int i = 0; i < 4; i++)
				controller.AddPoint(1);
			Assert.False(controller.gameWon);
			controller.AddPoint(1);
			Assert.True(controller.gameWon);
			Assert.Equal(5, controller.GetPlayerScore(Player.Blue));
			Assert.False(controller.Player2.Rigidbody.simulated);
		}
	}
}
