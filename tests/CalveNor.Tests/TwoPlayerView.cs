/*
 * Stands in for a two-player GameView. Red and Blue play, Red always starts, and Blue counts as a
 * bot only when blueIsBot is set. Each turn change is appended to turns, and each victory screen
 * is counted. Create fills the aiming, status and transition fields with new components and gives
 * the status view one icon object per player.
 */
using System.Collections.Generic;
using CalveNor.Shared.NPlayers;
using QuaroZo.SerializableDictionary;
using UnityEngine;

namespace CalveNor.Tests
{
	/// <summary>The game view a two-player game runs under (Red against Blue, Blue the bot or a friend): it records turns and victory screens.</summary>
	class TwoPlayerView : GameView
	{
		internal bool blueIsBot;
		internal readonly List<Player> turns = new List<Player>();
		internal int victoryScreens;

		internal static TwoPlayerView Create(Difficulty difficulty, bool blueIsBot)
		{
			GameObject go = new GameObject("GameView");
			TwoPlayerView view = go.AddComponent<TwoPlayerView>();
			view.difficulty = difficulty;
			view.blueIsBot = blueIsBot;
			view.aimingView = go.AddComponent<AimingView>();
			view.playerStatus = go.AddComponent<PlayerStatusView>();
			view.playerStatus.icons = new SerializableDictionary<Player, GameObject> { [Player.Red] = new GameObject("RedIcon"), [Player.Blue] = new GameObject("BlueIcon") };
			view.transitionViewController = new GameObject("Transition").AddComponent<TransitionViewController>();
			return view;
		}

		internal override bool IsPlayerPlaying(Player player) => player == Player.Red || player == Player.Blue;
		internal override bool IsPlayerBot(Player player) => blueIsBot && player == Player.Blue;
		internal override Player GetNextStartingPlayer() => Player.Red;
		internal override void ChangeTurn(Player player) => turns.Add(player);
		internal override void ShowVictoryScreen() => victoryScreens++;
	}
}
