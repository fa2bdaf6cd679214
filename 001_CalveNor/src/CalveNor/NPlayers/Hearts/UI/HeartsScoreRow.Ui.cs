using CalveNor.NPlayers.Hearts.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.NPlayers.Hearts.UI
{
	using CalveNor.Shared.NPlayers;

	// The row as the score table fills it: a seat's points before and after the round, and its rank.
	public partial class HeartsScoreRow
	{
		// A number shown before the round (previous) and after it (next).
		public class PointsText
		{
			private readonly TMP_Text _text;
			private readonly string _prefix;
			private int _shown;

			public PointsText(TMP_Text text, string prefix, int previous, int next)
			{
				_text = text;
				_prefix = prefix;
				Previous = previous;
				Next = next;
			}

			public int Previous { get; }
			public int Next { get; }

			public Tween ShowPrevious()
			{
				Set(Previous);
				return _text.transform.DOPunchScale(Vector3.one * 0.1f, 0.2f);
			}

			public void ShowNext() => Set(Next);

			// The change of the round, with the new value after it when includeNext.
			public void AnimateDiff(bool includeNext)
			{
				_text.text = _prefix + "+" + (Next - Previous) + (includeNext ? " = " + Next : "");
			}

			public void AnimateToNext()
			{
				DOTween.To(() => _shown, Set, Next, 0.75f);
			}

			private void Set(int value)
			{
				_shown = value;
				_text.text = _prefix + value;
			}
		}

		public class RowUi
		{
			public PointsText roundResult;
			public PointsText total;
			public Image background;
		}

		public int PrevTotal { get; private set; }

		public RowUi UI { get; private set; }

		public void SetPlayer(HsPlayerId playerId) => PlayerId = playerId;

		public void Init(HsGame game, int prevTotal, int nextTotal, int prevRank, int nextRank, Difficulty difficulty)
		{
			PrevTotal = prevTotal;
			InitContent(game, game.Player(PlayerId), nextRank + 1);
			UI = new RowUi
			{
				roundResult = new PointsText(_heartsPointText, "", 0, nextTotal - prevTotal),
				total = new PointsText(_totalPointsText, "TOTAL: ", prevTotal, nextTotal),
				background = _background
			};
			UI.total.ShowNext();
		}

		// Rank is one-based: its icon shows and the background takes its colour.
		private void SetRank(int rank)
		{
			for (int i = 0; i < _rankProps.Length; i++)
			{
				if (_rankProps[i].Icon != null)
				{
					_rankProps[i].Icon.SetActive(i == rank - 1);
				}
			}
			if (rank >= 1 && rank <= _rankProps.Length)
			{
				_background.color = _rankProps[rank - 1].BackgroundColor;
			}
		}
	}
}
