/*
 * Records one Hearts trick as cards are played: each play updates the heart count, the
 * queen-of-spades flag and the current winning play, and the trick marks itself resolved once four
 * cards are in. The led suit, winner and points are all read back from that state. FlatTrick
 * copies the trick's state into plain ints, bools and structs and rebuilds an HsTrick from them,
 * so a trick can be stored and restored without replaying its cards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalveNor.NPlayers.Hearts.Core
{
    public class HsTrick
    {
        public HsTrick()
        {
        }

        public HsTrick(int index)
        {
            Index = index;
        }

        // The led suit, and the card that wins so far.
        public HsSuit Suit => LeadCard?.Suit ?? default;

        /// <summary>
        /// Id of the card winning so far, or Invalid while the trick is empty.
        /// </summary>
        public HsCardId CardId => WinningPlay?.CardId ?? HsCardId.Invalid;

        public int TotalPoints => Points;

        public List<HsPlayedCard> Cards => PlayedCards;

        /// <summary>
        /// The most recently played card, which need not be the winning one.
        /// </summary>
        public HsCardId currentCardId => PlayedCards.Count > 0 ? PlayedCards[^1].CardId : HsCardId.Invalid;

        public HsCardId leadCardId => LeadCard?.CardId ?? HsCardId.Invalid;

        public int Index { get; set; }

        /// <summary>
        /// The parameterless constructor leaves Index at 0, so such a trick is not the first trick
        /// until Index is set to 1.
        /// </summary>
        public bool IsFirstTrick => Index == 1;

        public bool StartedWithHeartsBroken { get; set; }

        /// <summary>
        /// True if any heart appears in this trick, whether or not hearts were already broken when
        /// it started.
        /// </summary>
        public bool BrokeHearts => PlayedCards.Exists((HsPlayedCard card) => card.Card.suit == HsSuit.Hearts);

        public bool IsComplete => PlayedCards.Count == 4;

        public bool IsResolved { get; set; }

        public List<HsPlayedCard> PlayedCards { get; private set; } = new List<HsPlayedCard>();

        public HsPlayedCard? LeadCard
        {
            get
            {
                return PlayedCards.Count > 0 ? new HsPlayedCard?(PlayedCards[0]) : null;
            }
        }

        public HsPlayedCard? WinningPlay { get; private set; }

        public HsPlayerId? Winner
        {
            get
            {
                // Reading WinningPlay.Value relies on a winning play existing whenever IsResolved
                // is true; PlayCard ensures this once four cards are in.
                bool flag = !IsResolved;
                HsPlayerId? result;
                if (flag)
                {
                    result = null;
                }
                else
                {
                    result = new HsPlayerId?(WinningPlay.Value.Player);
                }
                return result;
            }
        }

        public int Hearts { get; private set; }

        public bool QueenOfSpadesPlayed { get; private set; }

        /// <summary>
        /// Each heart is one point and the queen of spades adds thirteen, so a trick with three hearts
        /// and the queen scores 16.
        /// </summary>
        public int Points => Hearts + (QueenOfSpadesPlayed ? 13 : 0);

        public bool HasPlayed(HsPlayerId playerId)
        {
            return PlayedCards.Any((HsPlayedCard card) => card.Player == playerId);
        }

        public bool WasSuitPlayed(HsSuit suit)
        {
            return PlayedCards.Any((HsPlayedCard card) => card.Card.suit == suit);
        }

        /// <summary>
        /// Counts hearts and the queen before adding the card, then updates the winner. The first
        /// card wins by default, and a later card takes over only if it matches the winning card's
        /// suit and outranks it. Off-suit cards can never win, so that suit is always the led suit.
        /// For example, after the 5 of clubs is led, the king of hearts and then the 9 of clubs,
        /// the 9 of clubs wins.
        /// </summary>
        public void PlayCard(HsPlayedCard play)
        {
            if (play.Card.suit == HsSuit.Hearts)
            {
                Hearts++;
            }
            if (play.Card == HsCard.QueenOfSpades)
            {
                QueenOfSpadesPlayed = true;
            }
            PlayedCards.Add(play);
            if (PlayedCards.Count == 1)
            {
                WinningPlay = play;
            }
            else if (play.Card.suit == WinningPlay.Value.Card.suit && play.Card.rank > WinningPlay.Value.Card.rank)
            {
                WinningPlay = play;
            }
            // The fourth play resolves the trick, after which Winner returns a player instead of
            // null.
            if (IsComplete)
            {
                IsResolved = true;
            }
        }

        public void PlayCard(HsPlayerId playerId, HsCardId cardId)
        {
            PlayCard(new HsPlayedCard(playerId, cardId));
        }

        public class FlatTrick
        {
            public int Index;

            public bool StartedWithHeartsBroken;

            public HsTrick.FlatTrick.FlatPlayedCard[] PlayedCards;

            public HsTrick.FlatTrick.FlatPlayedCard? WinningPlay;

            public int Hearts;

            public bool QueenOfSpadesPlayed;

            public bool IsResolved;

            /// <summary>
            /// The winning play is copied as stored rather than worked out again from the cards,
            /// and it stays null for an empty trick.
            /// </summary>
            public static FlatTrick Deflate(HsTrick trick)
            {
                var r1 = trick.WinningPlay;
                return new FlatTrick
                {
                    Index = trick.Index,
                    StartedWithHeartsBroken = trick.StartedWithHeartsBroken,
                    PlayedCards = trick.PlayedCards.Select(FlatPlayedCard.Deflate).ToArray(),
                    WinningPlay = ((r1 != null) ? new FlatPlayedCard?(FlatPlayedCard.Deflate(r1.GetValueOrDefault())) : null),
                    Hearts = trick.Hearts,
                    QueenOfSpadesPlayed = trick.QueenOfSpadesPlayed,
                    IsResolved = trick.IsResolved
                };
            }

            /// <summary>
            /// Sets the counters and the winning play directly instead of calling PlayCard, so
            /// Points and Winner match the saved trick even though no cards are replayed.
            /// </summary>
            public HsTrick Inflate()
            {
                var r0 = this.WinningPlay;
                return new HsTrick
                {
                    Index = this.Index,
                    StartedWithHeartsBroken = this.StartedWithHeartsBroken,
                    PlayedCards = this.PlayedCards.Select(p => p.Inflate()).ToList<HsPlayedCard>(),
                    WinningPlay = ((r0 != null) ? new HsPlayedCard?(r0.Value.Inflate()) : null),
                    Hearts = this.Hearts,
                    QueenOfSpadesPlayed = this.QueenOfSpadesPlayed,
                    IsResolved = this.IsResolved
                };
            }

            public struct FlatPlayedCard
            {
                /// <summary>
                /// Card and player ids are stored as their integer values and cast back in Inflate.
                /// </summary>
                public static HsTrick.FlatTrick.FlatPlayedCard Deflate(HsPlayedCard playedCard)
                {
                    return new HsTrick.FlatTrick.FlatPlayedCard
                    {
                        Card = (int)playedCard.Card.id,
                        Player = (int)playedCard.Player
                    };
                }

                public HsPlayedCard Inflate()
                {
                    return new HsPlayedCard((HsPlayerId)this.Player, (HsCardId)this.Card);
                }

                public int Card;

                public int Player;
            }
        }
    }
}
