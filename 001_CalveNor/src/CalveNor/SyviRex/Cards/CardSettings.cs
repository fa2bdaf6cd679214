using UnityEngine;

namespace CalveNor.SyviRex.Cards
{
    /// <summary>
    /// Card timings; MoveHalfTime is also read by name from the settings a pile is given.
    /// </summary>
    public class CardSettings : ScriptableObject
    {
        public float MoveHalfTime = 0.25f;
    }

    public static class CardPoolExtensions
    {
        /// <summary>
        /// A pooled scene card set up to show card.
        /// </summary>
        public static SceneCard<TCard> Summon<TCard>(this Pool<SceneCard<TCard>> pool, TCard card, ScriptableObject settings = null) where TCard : struct
        {
            SceneCard<TCard> sceneCard = pool.Instantiate();
            sceneCard.Initialize(card, settings);
            return sceneCard;
        }
    }
}
