// Hearts/UI/HeartsScoreTable.cs
using System;
using System.Linq;
using DG.Tweening;
using CalveNor.NPlayers.Hearts.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace CalveNor.NPlayers.Hearts.UI
{
    using CalveNor.Shared.NPlayers;
    /// <summary>
    /// Score table content. Each row shows one player's round points and total.
    /// </summary>
    public partial class HeartsScoreTable : HeartsPopupContent
    {
        [SerializeField] private HeartsScoreRow[] _rows;
        [SerializeField] private float _rankMoveDuration = 0.35f;
        [SerializeField] private AnimationCurve _rankMoveCurve;
        
        private RankInfo[] _results;
        
        // ── row lookup ─────────────────────────────────────────────────────

        public HeartsScoreRow RowFor(HsPlayerId playerId)
        {
            return _rows.FirstOrDefault(row => row.PlayerId == playerId);
        }

        private void Awake()
        {
            // Rows stand in seat order until a round's results rank them.
            for (var i = 0; i < _rows.Length; i++) _rows[i].SetPlayer((HsPlayerId)i);
        }

        public void AnimateRowsToFinalRank()
        {
            foreach (var row in _rows)
            {
                row.transform.SetSiblingIndex(_results.First(r => r.PlayerId == row.PlayerId).NextRank);
            }
        }

        // ── content hooks ──────────────────────────────────────────────────

        public override void InitContent(HsGame game, Difficulty difficulty)
        {
            var stats = GetPlayerRoundStats(game);
            // Ranks are built from copies of this round's data; NextPoints is the new total and
            // PrevPoints the total before this round, both keyed by seat order in game.Players.
            _results = game.Players.Select((p, i) => new RankInfo
            {
                PlayerId = p.Id,
                NextPoints = p.Score.Total,
                PrevPoints = stats[i].Value,
                PrevTableOrder = p.Id.GetTableOrder().Value,
                NextTableOrder = p.Id.GetTableOrder().Value,
                PrevRank = 0
            }).ToArray();
            // Ranks sort ascending by points, so the lowest score gets rank 0; ties fall back to
            // table order so the ranking is stable.
            var prevOrder = _results.OrderBy(r => r.PrevPoints).ThenBy(r => r.PrevTableOrder).Select(r => r.PlayerId).ToList();
            var nextOrder = _results.OrderBy(r => r.NextPoints).ThenBy(r => r.NextTableOrder).Select(r => r.PlayerId).ToList();
            for (var i = 0; i < _results.Length; i++)
            {
                // IndexOf turns each sorted position into a rank, e.g. points 5, 12, 5, 20 at
                // table orders 0 to 3 give ranks 0, 2, 1, 3.
                _results[i].PrevRank = prevOrder.IndexOf(_results[i].PlayerId);
                _results[i].NextRank = nextOrder.IndexOf(_results[i].PlayerId);
            }
            foreach (var row in _rows)
            {
                // A row whose player is not in the results gets a default RankInfo, so it shows
                // zero points at rank 0.
                var result = _results.FirstOrDefault(r => r.PlayerId == row.PlayerId);
                row.Init(game, result.PrevPoints, result.NextPoints, result.PrevRank, result.NextRank, difficulty);
            }
        }

        public float MoonshotResultsDuration => _rows[0].ShowPointsForMoonshotDuration + _rows[0].HidePointsForMoonshotDuration;

        public void ShowMoonshotResults(HsPlayerId moonshotPlayer)
        {
            RowFor(moonshotPlayer).ShowPointsForMoonshot();
        }

        /// <summary>
        /// Shows each row's previous round points and total, then animates the round points into the totals
        /// after <paramref name="delay"/>. Returns the time until the animation is done.
        /// </summary>
        public float AnimateRoundToTotal(float delay)
        {
            // When every row's previous total is zero the whole animation
            // is skipped and zero time is returned.
            var isFirstRound = _rows.All(row => row.PrevTotal == 0);
            if (isFirstRound) return 0;
            var maxDuration = 0f;
            foreach (var row in _rows)
            {
                var ui = row.UI;
                // Every row shows its previous value at once, so only the longest of these
                // durations adds to the total time.
                var duration = ui.roundResult.ShowPrevious().Duration();
                maxDuration = Mathf.Max(duration, maxDuration);
                ui.total.ShowPrevious();
            }
            foreach (var row in _rows)
            {
                var ui = row.UI;
                // With zero duration this moves each row's background just past the right edge of
                // the screen immediately.
                ui.background.transform.DOMoveX((float) Screen.width + (ui.background.rectTransform.rect.width / 2), 0f);
            }
            
            var tween = DOVirtual.DelayedCall(delay, () =>
            {
                foreach (var row in _rows)
                {
                    var ui = row.UI;
                    ui.roundResult.ShowNext();
                    ui.roundResult.AnimateDiff(includeNext: true);
                    // Each total starts counting up 0.7 seconds after its round points start, and
                    // that is not counted in the returned duration.
                    DOTween.Sequence().AppendInterval(0.7f).AppendCallback(ui.total.AnimateToNext);
                    
                }
            });
            // The result is the delay plus the longest "show previous" tween, e.g. a delay of 1
            // and a longest 0.5 gives 1.5.
            return tween.Duration() + maxDuration;
        }

        public float RowsToFinalRankDuration => _rankMoveDuration;

        private struct RankInfo
        {
            public HsPlayerId PlayerId;
            public int PrevPoints;
            public int NextPoints;
            public int PrevTableOrder;
            public int NextTableOrder;
            public int PrevRank;
            public int NextRank;
        }
    } 
}
