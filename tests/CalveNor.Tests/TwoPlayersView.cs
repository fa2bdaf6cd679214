using System.Collections.Generic;
using CalveNor.Shared.NPlayers;
using QuaroZo.SerializableDictionary;
using UnityEngine;

namespace CalveNor.Tests
{
	/// <summary>The shell's part for a two-player game: Red against Blue (a friend or the CPU), Red starts; records what it is told.</summary>
	internal class TwoPlayersView : GameView
	{
		internal readonly List<Player> turns = new List<Player>();
		internal readonly Dictionary<Player, double> shownScores = new Dictionary<Player, double>();
		internal int victoryScreens;

		internal static TwoPlayersView Create(bool againstBot, Difficulty difficulty = Difficulty.Hard)
		{
			GameObject go = new GameObject("View");
			TwoPlayersView view = go.AddComponent<TwoPlayersView>();
			view.playingAgainstBot = againstBot;
			view.difficulty = difficulty;
			view.aimingView = new GameObject("Aiming").AddComponent<AimingView>();
			view.playerStatus = new GameObject("Status").AddComponent<PlayerStatusView>();
			view.playerStatus.icons = new SerializableDictionary<Player, GameObject> { [Player.Red] = new GameObject("Red"), [Player.Blue] = new GameObject("Blue") };
			view.transitionViewController = new GameObject("Transition").AddComponent<TransitionViewController>();
			return view;
		}

		internal override bool IsPlayerPlaying(Player player) => player == Player.Red || player == Player.Blue;
		internal override Player GetNextStartingPlayer() => Player.Red;
		internal override void ChangeTurn(Player player) => turns.Add(player);
		internal override void UpdateScore(Player player, double score) => shownScores[player] = score;
		internal override void ShowVictoryScreen() => victoryScreens++;
	}
}
