using System.Linq;
using CalveNor.NPlayers.Hearts.Core;

namespace CalveNor.NPlayers.Hearts.Placements
{
    public class HeartsPassSelection : HeartsPassPlacement
    {
        public HsPassCards GetPassCards()
        {
            var list = Cards;
            // Any count other than the pass size returns the default value, which means no
            // selection is ready.
            if (list.Count != HsCardDeck.CardsToPass)
                return default;
            return HsPassCards.FromItems(list.Select(c => c.ToHsCard()));
        }
    }
}
