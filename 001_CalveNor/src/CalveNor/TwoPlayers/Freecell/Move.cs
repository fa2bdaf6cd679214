using System.Collections.Generic;
using System.Linq;
using CalveNor.TwoPlayers.Solitaire;

namespace CalveNor.TwoPlayers.Freecell
{
    /// <summary>
    /// One player move: the cards taken, where they came from and where they go.
    /// </summary>
    public class Move
    {
        // The pile the cards came from (its place in AllPiles), the first card, and what the move did.
        public int m;
        public CardInfo cardInf;
        public Card card;
        public bool wasCompress;
        public bool wasUncompress;
        public bool wasAutoMove;
        public bool cardMovedIntoFreePile;
        public bool cardMovedIntoTargetPile;
        public bool cardMovedIntoGamePile;
        public List<CardInfo> movedCards;
        public Pile destinationPile;
        public Pile sourcePile;

        /// <summary>
        /// Cards are printed as value followed by suit, such as "12H".
        /// </summary>
        public override string ToString() => $"[ {string.Join(", ", movedCards.Select(c => $"{c.number}{c.suit}"))} ] from [ {sourcePile} ] to [ {destinationPile} ]";
    }
}
