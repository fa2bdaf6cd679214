/*
 * Generic contract, over struct card ids, for taking scene cards and placing them; both placement
 * methods return a float.
 */
using System.Collections.Generic;

namespace CalveNor.SyviRex.Cards
{
	// Namespace: CalveNor.SyviRex.Cards
	public interface ICardPlacement<TCard> where TCard : struct
	{
		// Methods

		SceneCard<TCard> TakeSceneCard(TCard cardId);

		List<SceneCard<TCard>> TakeSceneCards(IEnumerable<TCard> cardIds);

		float PlaceSceneCard(SceneCard<TCard> placedCard);

		float PlaceSceneCards(List<SceneCard<TCard>> placedCards, float delay);
	}
}
