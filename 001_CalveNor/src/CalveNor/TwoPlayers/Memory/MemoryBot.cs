using System.Collections.Generic;
using CalveNor.Shared.NPlayers;

namespace CalveNor.TwoPlayers.Memory
{
    public class MemoryBot
    {
        /// <summary>
        /// Keyed by an int, so a second card stored under the same key replaces the first.
        /// </summary>
        Dictionary<int, MemoryCard> memorizedCards;

        public void AddCard(MemoryCard card)
        {
            
        }

        /// <summary>
        /// Takes a whole list of cards at once.
        /// </summary>
        public void AddAllCards(List<MemoryCard> cards)
        {
            
        }

        public void RemoveAll(List<MemoryCard> cards)
        {
            
        }

        public List<MemoryCard> GetMemorizedPair()
        {
            return null;
        }

        public MemoryCard SearchMatchingCard(MemoryCard card)
        {
            return null;
        }

        public List<MemoryCard> GetBotCards()
        {
	        return null;
        }
    }
}
