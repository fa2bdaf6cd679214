/*
 * Asset holding the display data for card-party cards: suit colors, rank text, special-card
 * entries, the font and wild colors, and the wild color tween timings. GetProps resolves a card in
 * one of three ways. A special card of rank One takes its suit and rank from the special-card
 * list, and any other special card takes the Wild suit entry and no rank. An ordinary card takes a
 * rank entry and the entry for its own suit. Every lookup falls back to the struct's default when
 * no entry matches, rather than throwing.
 */
using CalveNor.NPlayers.CardParty.Core;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.NPlayers.CardParty.Cards
{
    [CreateAssetMenu(fileName = "CardPartyCardSettings", menuName = "CalveNor/Card Party/Card Settings")]
    public class CardPartyCardSettings : ScriptableObject
    {
        [SerializeField] private List<SuitConfig> _suits;
        [SerializeField] private List<RankConfig> _ranks;
        [SerializeField] private List<CardConfig> _specialCards;
        [SerializeField] private Color _wildNeutralColor;
        [SerializeField] private Color _fontColor = Color.white;
        // Read by PooledCardPile.PlaceSceneCard
        public float MoveHalfTime = 0.2f;
        [SerializeField] private float _wildColorTweenDuration;
        [SerializeField, Tooltip("Time between each color starting it's tween to the selected color")] private float _wildColorTweenDelay;

        /// <summary>
        /// Special cards always return true, even with no matching entry; false comes only from an
        /// ordinary card whose rank entry is missing or has null Text.
        /// </summary>
        public bool GetProps(CpCard card, out SuitConfig suitConfig, out RankConfig rankConfig)
        {
            rankConfig = default;
            if (card.IsSpecial)
            {
                if (card.Rank == CpRank.One)
                {
                    var special = _specialCards.Find(special => special.Rank.Rank == card.Rank);
                    suitConfig = special.Suit;
                    rankConfig = special.Rank;
                    return true;
                }

                var suit = _suits.Find(suit => suit.Suit == CpSuit.Wild);
                suitConfig = suit;
                return true;
            }

            // The first matching rank entry wins.
            foreach (var rank in _ranks)
            {
                if (rank.Rank == card.Rank)
                {
                    rankConfig = rank;
                    break;
                }
            }

            suitConfig = _suits.Find(conf => conf.Suit == card.Suit);

            return rankConfig.Text is not null;
        }

        public Color ColorFromSuit(CpSuit suit)
        {
            // A suit with no entry gives default(Color).
            return _suits.Find(conf => conf.Suit == suit).Color;
        }

        public Color WildNeutralColor => _wildNeutralColor;
        public Color FontColor => _fontColor;
        public float WildColorTweenDuration => _wildColorTweenDuration;
        public float WildColorTweenDelay => _wildColorTweenDelay;

        [System.Serializable]
        public struct SuitConfig
        {
            public CpSuit Suit;
            public Color Color;
        }

        [System.Serializable]
        public struct RankConfig
        {
            public CpRank Rank;
            public string Text;
        }

        [System.Serializable]
        public struct CardConfig
        {
            public SuitConfig Suit;
            public RankConfig Rank;
        }
    }
}
