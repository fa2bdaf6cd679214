/*
 * Plays the pool prefab through scripted shots and checks the scores, whose turn it is and how the
 * game ends. Each test builds the game in one of two ways. Start pairs a TwoPlayersView with a
 * fresh prefab instance. The menu tests instead launch through Shell and find the spawned
 * ControllerPool. Shoot places the cue ball, drags across the table and then runs the loop long
 * enough for the balls to settle, so each assertion reads the controller's state between shots.
 */
using System.Collections.Generic;
using CalveNor.FourPlayers.Pool;
using CalveNor.Shared.NPlayers;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	public class PoolTests : Sandbox
	{
		TwoPlayersView view;
		GameObject game;
		ControllerPool c;

		/// <summary>
		/// One frame runs between instantiation and InitializeGame so the prefab's components have
		/// started before the match begins. Passing true gives a computer opponent, which the last
		/// test relies on.
		/// </summary>
		void Start(bool againstBot)
		{
			view = TwoPlayersView.Create(againstBot);
			game = Object.Instantiate(Resources.Load<GameObject>("Games/pool"));
			c = game.GetComponent<ControllerPool>();
			PlayerLoop.Frame();
			view.InitializeGame();
		}

		// Puts the cue ball at the spot, drags on the table to the point and releases there (the shot goes from the point to the ball); waits for the balls to settle.
		void Shoot(Vector3 white, Vector3 pull)
		{
			game.GetComponentInChildren<BilliardWhite>().transform.position = white;
			HostInput.Drag(game.transform.Find("Tavolo").gameObject, pull);
			// Every assertion after a shot depends on these eight seconds being enough for the
			// balls to stop and the turn to be decided.
			PlayerLoop.Run(8f);
		}

		[Fact]
		public void FriendsPotARedThenABlueThenRedSinksTheBlackTooEarlyAndBlueWins()
		{
			Start(false);
			// The shot from (1,-4) towards (0,-3) pots a red for Red, which is worth 2 points, and
			// the turn still passes to player 1.
			Shoot(new Vector3(0f, -3f), new Vector3(1f, -4f));
			Assert.Equal(2, c.playersList[0].currentScore);
			Assert.Equal((Player)1, c.currentPlayerTurn);
			Shoot(new Vector3(0f, -3f), new Vector3(-1f, -4f));
			Assert.Equal(2, c.playersList[1].currentScore);
			// Red sinks the black before reaching the goal of 5, so the game ends with Blue the
			// winner; Blue's label keeps its 2 out of 5.
			Shoot(new Vector3(-0.7f, 1.3f), new Vector3(-1.7f, 0.3f));
			Assert.True(c.hasEnded);
			Assert.Equal(1, view.victoryScreens);
			Assert.Equal("Score: 2/5", game.transform.Find("Player2/Score").GetComponent<TMPro.TMP_Text>().text);
		}

		[Fact]
		public void FromTheMenuTheBlackSunkTooEarlyShowsTheOtherPlayerAsWinner()
		{
			// The same three shots as the first test, started from the menu in friend mode; the
			// extra three seconds let the victory UI settle.
			Shell.Start("pool", "VsFriend");
			string pool = Shell.Game + "Container/pool(Clone)";
			game = Shell.Find(pool);
			c = game.GetComponent<ControllerPool>();
			Shoot(new Vector3(0f, -3f), new Vector3(1f, -4f));
			Shoot(new Vector3(0f, -3f), new Vector3(-1f, -4f));
			Shoot(new Vector3(-0.7f, 1.3f), new Vector3(-1.7f, 0.3f));
			PlayerLoop.Run(3f);
			// Red leads on points yet Blue's victory screen is the one shown, because the black
			// went down early.
			Assert.True(c.playersList[0].currentScore > c.playersList[1].currentScore);
			Assert.True(Shell.Find(Shell.Game + "UI/VictoryBlue").activeSelf);
			Assert.False(Shell.Find(Shell.Game + "UI/VictoryRed").activeSelf);
		}

		[Fact]
		public void AgainstTheComputerAPersonsTurnShowsAndAwaitsTheShot()
		{
			Shell.Start("pool", "Play");
			game = Shell.Find(Shell.Game + "Container/pool(Clone)");
			c = game.GetComponent<ControllerPool>();
			// In Play mode this pot hands the turn to the computer; the extra eight seconds cover
			// its shot, after which the turn is back with player 0 and the controller waits for
			// input.
			Shoot(new Vector3(0f, -3f), new Vector3(1f, -4f));
			PlayerLoop.Run(8f);
			Assert.Equal((Player)0, c.currentPlayerTurn);
			Assert.Equal(1f, Shell.Find(Shell.Game + "UI/TurnRed").GetComponent<CanvasGroup>().alpha);
			Assert.IsType<BilliardGameController.InputEvent>(c.fsm.currentState);
		}

		[Fact]
		public void EachShotReportsOnlyTheFirstBallTheCueBallStrikes()
		{
			Start(false);
			List<string> firstHits = new List<string>();
			// The event fires for the first ball struck only, so each shot adds exactly one name
			// to the list.
			game.GetComponentInChildren<BilliardWhite>().OnFirstBilliardHit += billiard => firstHits.Add(billiard.name);
			Shoot(new Vector3(-1f, -2f), new Vector3(-0.5f, -3f));
			Assert.Equal(new[] { "Red0" }, firstHits);
			Shoot(new Vector3(0f, -3f), new Vector3(0f, -4f));
			Assert.Equal(new[] { "Red0", "Black" }, firstHits);
		}

		[Fact]
		public void AShotThatPotsNothingPassesTheTurn()
		{
			Start(false);
			// The shot runs from (-1,-3) to the ball at (0,-3), straight to the right, and pots
			// nothing: no points, turn passed.
			Shoot(new Vector3(0f, -3f), new Vector3(-1f, -3f));
			Assert.Equal((Player)1, c.currentPlayerTurn);
			Assert.Equal(0, c.playersList[0].currentScore);
		}

		[Fact]
		public void PottingTheOtherColourCostsTwoPoints()
		{
			Start(false);
			// This shot pots a blue, the colour player 1 scored with in the first test, so Red
			// goes from 0 to -2.
			Shoot(new Vector3(0f, -3f), new Vector3(-1f, -4f));
			Assert.Equal(-2, c.playersList[0].currentScore);
			Assert.Equal((Player)1, c.currentPlayerTurn);
		}

		[Fact]
		public void TheBlackWinsForAPlayerWhoReachedTheGoal()
		{
			Start(false);
			// A preset score of 5 meets the goal, so this time the black wins for Red and Red's
			// win count rises to 1.
			c.playersList[0].currentScore = 5;
			Shoot(new Vector3(-0.7f, 1.3f), new Vector3(-1.7f, 0.3f));
			Assert.True(c.hasEnded);
			Assert.Equal(1, UserInterface_Abstract.singolo.vittorie[Player.Red]);
		}

		[Fact]
		public void AfterAMissTheComputerShootsAtTheBlackAndTheTurnComesBack()
		{
			Start(true);
			// The miss gives the computer its turn; after its eight seconds the black has left
			// (0,2) and the turn is Red's again.
			Shoot(new Vector3(0f, -3f), new Vector3(-1f, -3f));
			PlayerLoop.Run(8f);
			Assert.Equal((Player)0, c.currentPlayerTurn);
			Assert.NotEqual(new Vector3(0f, 2f), game.transform.Find("Palline/Black").position);
		}
	}
}
