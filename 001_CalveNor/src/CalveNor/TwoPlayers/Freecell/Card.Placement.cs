using System.Collections;
using CalveNor.TwoPlayers.Solitaire;
using UnityEngine;

namespace CalveNor.TwoPlayers.Freecell
{
    /// <summary>
    /// Where the card lies on its pile and how it gets there.
    /// </summary>
    public partial class Card : CardBase
    {
        public static Vector3 scaleZoomedIn = Vector3.one;
        public static Vector3 scaleZoomedOut = new Vector3(0.91f, 0.91f, 1f);
        public bool canInteract = true;
        public bool cardCurrentlyBeingDraggedByTheUsersMouseIfAny;
        // From the pile's holder to the card: a column steps its cards down.
        public Vector3 posDiffToMainPile;
        // How many cards, from this one to the column's end, follow one another.
        public int nGood;

        public CardInfo CardInfo => info;

        public CardStateMachine StateMachine => new CardStateMachine { CurrentState = IsMoving ? new CardMoveState() : null };

        public void UpdateCardNGoodType(int nGood, bool updateCompress)
        {
            this.nGood = nGood;
        }

        // The card joins the pile (added to its cards when asked) at its place there.
        public void Insert(Pile pile, bool addToCards)
        {
            if (addToCards && !pile.cards.Contains(this))
                pile.cards.Add(this);
            posDiffToMainPile = pile.IsGamePile() ? Vector3.down * (pile.cards.IndexOf(this) * FreecellController.instance.VerticalDistance) : Vector3.zero;
            SetPile(pile);
        }

        public void PlayEntrance(Transform holder, float delay)
        {
            StartCoroutine(Entrance(holder, delay));
        }

        IEnumerator Entrance(Transform holder, float delay)
        {
            if (delay > 0f)
                yield return new WaitForSeconds(delay);
            Move(holder.position + posDiffToMainPile, FreecellController.instance.moveDuration);
        }

        // Onto a holder that takes one card on another.
        public void Move(Transform holder, CardReference reference)
        {
            Move(holder.position, FreecellController.instance.moveDuration);
        }

        public void JumpBack(Pile pile)
        {
            Move(pile.transform.position + posDiffToMainPile, 0f);
        }
    }
}
