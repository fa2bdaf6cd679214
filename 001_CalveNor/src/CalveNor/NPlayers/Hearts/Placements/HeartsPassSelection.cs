/*
 * Holds the local player's pass choice: Add and Remove change the id list and at once move every
 * chosen card to its slot together, reusing the card objects already spawned rather than spawning
 * new ones. GetPassCards builds HsPassCards only when the count equals HsCardDeck.CardsToPass, and
 * Clear also hides the confirmation button.
 */
using System.Linq;
using CalveNor.NPlayers.Hearts.Core;
using UnityEngine;

namespace CalveNor.NPlayers.Hearts.Placements
{
    public class HeartsPassSelection : HeartsPassPlacement
    {
        public GameObject confirmationButton;

        public HsPassCards OrderedCards => GetPassCards();

        public bool HasCard(HeartsCard card) => Cards.Contains(card.CardId);

        public void Add(HeartsCard card)
        {
            Cards.Add(card.CardId);
            AnimateCardsToPlacement(Cards, 0f, true);
        }

        public void Remove(HeartsCard card)
        {
            Cards.Remove(card.CardId);
            AnimateCardsToPlacement(Cards, 0f, true);
        }

        public void ShowConfirmationButton() => confirmationButton.SetActive(true);

        public void HideConfirmationButton() => confirmationButton.SetActive(false);

        public override void Clear()
        {
            base.Clear();
            HideConfirmationButton();
        }

        public HsPassCards GetPassCards()
        {
            var list = Cards;
            // With fewer or more cards than needed, callers get the default value rather than a
            // partial pass.
            if (list.Count != HsCardDeck.CardsToPass)
                return default;
            return HsPassCards.FromItems(list.Select(c => c.ToHsCard()));
        }
    }
}
