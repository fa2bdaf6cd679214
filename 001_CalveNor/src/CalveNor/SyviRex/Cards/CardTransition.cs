using UnityEngine;

namespace CalveNor.SyviRex.Cards
{
    /// <summary>
    /// One card on its way from where it stood when the transition was made to where a layout puts
    /// it. Layouts fill the target fields; the animator reads To, From and Revealed.
    /// </summary>
    public class CardTransition<TCard> where TCard : struct
    {
        public struct Pose
        {
            public Vector3 Position;
            public Quaternion Rotation;
        }

        public SceneCard<TCard> sceneCard;
        public bool noAnimate;
        public float delay;
        public int sortOrder;
        public bool standout;
        public Vector3 targetPosition;
        public Quaternion targetRotation = Quaternion.identity;
        // How far the card may sit from its target, per axis, before it counts as moved.
        public Vector2 hysteresisFor;

        private readonly Pose from;

        public CardTransition(SceneCard<TCard> sceneCard, bool noAnimate, float delay)
        {
            this.sceneCard = sceneCard;
            this.noAnimate = noAnimate;
            this.delay = delay;
            from = new Pose { Position = sceneCard.transform.position, Rotation = sceneCard.transform.rotation };
            targetPosition = from.Position;
            targetRotation = from.Rotation;
        }

        public SceneCard<TCard> SceneCard => sceneCard;
        public Pose From => from;
        public Pose To => new Pose { Position = targetPosition, Rotation = targetRotation };
        public bool Revealed => sceneCard.IsRevealed;
    }
}
