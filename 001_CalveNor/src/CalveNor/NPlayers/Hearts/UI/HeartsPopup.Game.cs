using System;
using System.Collections;
using System.Collections.Generic;
using CalveNor.NPlayers.Hearts.Core;
using UnityEngine;

namespace CalveNor.NPlayers.Hearts.UI
{
	using CalveNor.Shared.NPlayers;

	// The popup as the table opens it: shown first, its contents filled from the game once the round is finished.
	public partial class HeartsPopup
	{
		public static float SecondsForRoundResult => 1.5f;

		public static float SecondsForTrickResult => 1f;

		private Difficulty _difficulty;

		public Action OnNext
		{
			set => _onNext = value;
		}

		public Action OnRestart
		{
			set => _onRestart = value;
		}

		public float Open() => _transition.Show();

		public float Open(bool showNext, bool showRestart, Difficulty difficulty)
		{
			_difficulty = difficulty;
			return Open();
		}

		// The title takes the rounds played ({0}) and the leader's name ({1}): the winner once the game is over.
		public void UpdateContent(HsGame game)
		{
			_difficulty = game.AIPlayer.Difficulty;
			foreach (HeartsPopupContent content in _contents)
			{
				content.gameObject.SetActive(true);
				content.InitContent(game, _difficulty);
			}
			titleLabel.text = string.Format(_titleTemplate, game.GameOver ? game.RoundNumber + 1 : game.RoundNumber, game.Player(game.Winner).Name.Value);
		}

		// After the offset the score table runs the moon, the round's points into the totals, and the new ranks.
		public IEnumerator AnimateRoundResult(List<KeyValuePair<HsPlayerId, HsRoundResult>> results, float secondsOffset, HsPlayerId? moonShotPlayer)
		{
			yield return new WaitForSeconds(secondsOffset);
			HeartsScoreTable table = GetContent<HeartsScoreTable>();
			if (table == null)
			{
				yield break;
			}
			if (moonShotPlayer.HasValue)
			{
				table.ShowMoonshotResults(moonShotPlayer.Value);
				yield return new WaitForSeconds(table.MoonshotResultsDuration);
			}
			yield return new WaitForSeconds(table.AnimateRoundToTotal(0f));
			table.AnimateRowsToFinalRank();
		}
	}
}
