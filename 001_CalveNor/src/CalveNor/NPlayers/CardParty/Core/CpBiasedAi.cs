using System;
using System.Collections.Generic;
using System.Linq;

namespace CalveNor.NPlayers.CardParty.Core
{
    /// <summary>
    /// Simple AI that favors one kind of player
    /// </summary>
    public partial class CpBiasedAi : ICpAi
    {
        /// Pick the suit that is more commonly present in hand
        public CpSuit PickSuit(CpGame game)
        {
            var bot = game.Focus;
            // Aces are left out because they are wild; with only aces in hand the result is the
            // default CpSuit value.
            var cards = bot.Cards.Where(c => !c.IsAce).ToList();
            return cards
                .GroupBy(c => c.Suit)
                .OrderByDescending(g => g.Count())
                .Select(g => g.Key)
                .FirstOrDefault();
        }

        /// Just discard the highest card.  If the game isn't in the playing state, then draw
        public CpCard? PickDiscardOrDraw(CpGame game)
        {
            // Find the player to favor
            var bot = game.Focus;
            // Prefers another playing player of the favoured kind, then any other playing player;
            // null if the bot plays alone.
            var humanPlayer = game.PlayersIn(CpPlayerState.Playing)
                .FirstOrDefault(p => p.PlayerId != bot.PlayerId && p.Kind == _favorKind) ??
                              game.PlayersIn(CpPlayerState.Playing)
                                  .FirstOrDefault(p => p.PlayerId != bot.PlayerId);
            // An ace that can be played on the favoured player's first card suit is thrown to help
            // them; First throws if that player holds no cards.
            var cardsThatFavorPlayer = bot.Cards.Where(c =>
                humanPlayer != null &&
                c.IsAce &&
                c.CanPlay(humanPlayer.Cards.Select(c2 => c2.Suit).Cast<CpSuit?>().First(), game.Request))
                .ToArray();
            
            // An ace that helps the favoured player takes priority over every other move.
            if (cardsThatFavorPlayer.Any())
            {
                return cardsThatFavorPlayer.First();
            }
            // Otherwise discard the highest playable card that is not an ace
            var cardsToDiscard = bot.Cards.Where(c => c.CanPlay(game.CurrentSuit, game.Request) && !c.IsAce)
                .ToList();
            // Takes the highest card of each suit, then the highest of those; the default branch
            // is never reached as Count is never negative, and null from the ace branch means
            // draw.
            return cardsToDiscard.Count switch
            {
                > 0 => cardsToDiscard
                    .GroupBy(c => c.Suit)
                    .Select(g => g.OrderByDescending(SortValue).First())
                    .OrderByDescending(SortValue)
                    .First(),
                // If there are none, discard a playable ace
                0 => bot.Cards.Where(c => c.IsAce && c.CanPlay(game.CurrentSuit, game.Request))
                    .Cast<CpCard?>()
                    .FirstOrDefault(),
                // Draw
                _ => null
            };
        }

        /// Decide if the bots should hold the current card
        public bool ShouldKeep(CpGame game, CpCard card)
        {
            // Hold on what we could need (you shouldn't really reach this because you might be boxed in)
            return card.CanPlay(game.CurrentSuit, game.Request) ||
                   card.IsAce && game.Focus.Cards.Any(c => !c.IsAce && c.Suit == game.CurrentSuit);
        }

        /// Bots always declare their last card
        public bool ShouldDeclareLastCard(CpGame game) => true;

        /// Decide if the bots challenge the last card
        public bool ShouldChallengeLastCard(CpGame game) => false;

        // Score of a hand: zero for a single card, otherwise more for suits held only once
        internal static int SuitScore(List<CpCard> cards) => cards.Count == 1
            ? 0
            : cards.GroupBy(c => c.Suit)
                .Select(g => new { g.Key, N = g.Count() })
                .Aggregate(0, (i, a) => a.N == 1 ? i + 2 : i + 1);

        // The kind of player to favor
        private readonly CpPlayerKind _favorKind;
    }
}
