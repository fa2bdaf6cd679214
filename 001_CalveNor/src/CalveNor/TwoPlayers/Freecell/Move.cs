using System.Collections.Generic;
using System.Linq;
using CalveNor.TwoPlayers.Solitaire;
using System.Dynamic;

namespace CalveNor.TwoPlayers.Freecell
{
    /// <summary>
    /// One player move: the cards taken, where they came from and where they go.
    /// </summary>
    public class Move
    {
        public List<CardInfo> movedCards;
        public Pile destinationPile;
        public Pile sourcePile;

        /// <summary>
        /// Cards are printed as value followed by suit, such as "12H".
        /// </summary>
        public override string ToString() => $"[ {string.Join(", ", movedCards.Select(c => $"{c.val}{c.suit}"))} ] from [ {sourcePile} ] to [ {destinationPile} ]";
    }
}
