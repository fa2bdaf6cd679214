/*
 * Keeps the cards the bot has seen face up and picks the bot's two cards for a turn. The
 * controller feeds it every pair that gets turned and takes matched pairs back out, so
 * memorizedCards holds only cards still on the table. GetBotCards prefers a remembered pair and
 * otherwise draws from cards not yet seen.
 */
using System.Collections.Generic;
using CalveNor.Shared.NPlayers;
using UnityEngine;

namespace CalveNor.TwoPlayers.Memory
{
    public class MemoryBot
    {
        /// <summary>
        /// Keyed by Unity instance id, so adding the same card twice just overwrites its entry.
        /// </summary>
        Dictionary<int, MemoryCard> memorizedCards = new Dictionary<int, MemoryCard>();

        /// <summary>
        /// Remembers a card seen face up, under its own instance id.
        /// </summary>
        public void AddCard(MemoryCard card)
        {
            memorizedCards[card.GetInstanceID()] = card;
        }

        public void AddAllCards(List<MemoryCard> cards)
        {
            foreach (MemoryCard card in cards)
                AddCard(card);
        }

        public void RemoveAll(List<MemoryCard> cards)
        {
            foreach (MemoryCard card in cards)
                memorizedCards.Remove(card.GetInstanceID());
        }

        public List<MemoryCard> GetMemorizedPair()
        {
            // Returns the first remembered card that has a remembered partner with the same ID, in
            // dictionary enumeration order.
            foreach (MemoryCard card in memorizedCards.Values)
            {
                MemoryCard match = SearchMatchingCard(card);
                if (match != null)
                    return new List<MemoryCard> { card, match };
            }
            return null;
        }

        public MemoryCard SearchMatchingCard(MemoryCard card)
        {
            // The reference check keeps a card from matching itself.
            foreach (MemoryCard memorized in memorizedCards.Values)
                if (memorized != card && memorized.ID == card.ID)
                    return memorized;
            return null;
        }

        /// <summary>
        /// A pair it remembers; otherwise a card it has not seen yet and, once that one is turned,
        /// its remembered match or another unseen card.
        /// </summary>
        public List<MemoryCard> GetBotCards()
        {
            List<MemoryCard> pair = GetMemorizedPair();
            if (pair != null)
                return pair;

            List<MemoryCard> unseen = MemoryController.instance.cards.FindAll(card => !card.movedOut && !memorizedCards.ContainsValue(card));
            MemoryCard first = unseen[Random.Range(0, unseen.Count)];
            unseen.Remove(first);
            // first is unseen, so a match can only be a remembered card; removing first from
            // unseen beforehand keeps the fallback from picking the same card twice.
            MemoryCard second = SearchMatchingCard(first) ?? unseen[Random.Range(0, unseen.Count)];
	        return new List<MemoryCard> { first, second };
        }
    }
}
