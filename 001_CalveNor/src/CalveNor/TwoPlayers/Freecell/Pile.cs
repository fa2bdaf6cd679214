/*
 * Serves as the base for Freecell piles: its virtual members do nothing by default, refuse every
 * placement and grab nothing until a subclass overrides them. It also holds the highlight flag H,
 * the GrabbedCards list that subclasses fill during a drag, and the layout coroutine that places
 * all of a pile's cards after an insert.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalveNor.TwoPlayers.Solitaire;

namespace CalveNor.TwoPlayers.Freecell
{
    public class Pile : PileBase<Card>
    {
        public int index;

        public virtual void Insert(List<Card> cards, bool checkAutoMoveAfter) { }
        public virtual List<Card> Grab(CalveNor.TwoPlayers.Solitaire.CardInfo info) { return null; }
        public virtual void Return(List<Card> cards, bool checkAutoMoveAfter) { }
        public bool CanPlaceHere(Card card)
        {
            return CanPlaceHere(card.info);
        }
        public virtual bool CanPlaceHere(CalveNor.TwoPlayers.Solitaire.CardInfo info) { return false; }
        public virtual bool IsGamePile() => false;
        public virtual bool IsTargetPile() => false;
        public virtual bool IsFreePile() => false;
        public virtual void Highlight(bool state) { }
        /// <summary>
        /// The game-pile test runs first, and a pile answering none of the three reads as E.
        /// </summary>
        public char PileType => IsGamePile() ? 'G' : IsTargetPile() ? 'T' : IsFreePile() ? 'F' : 'E';
        /// <summary>
        /// Returns if the state is unchanged. Any exception from the Interactable animation is
        /// logged, and H is still updated afterwards.
        /// </summary>
        public void HighlightBorder(bool state)
        {
            if (H == state)
                return;
            UnityEngine.Debug.Log($"{this.PileType}{this.index} is highlight {state}");
            try
            {
                if(this.TryGetComponent<Interactable>(out var current))
                    current.Animate(state);
            }
            catch (System.Exception e) { UnityEngine.Debug.LogError(e); }
            H = state;
        }

        // Highlighted.
        public bool H;
        // This pile's cards that are being dragged away.
        public List<Card> GrabbedCards = new List<Card>();
        public bool SelfAnimating;

        protected void CheckWin()
        {
            FreecellController.instance.CheckWin();
        }

        // The cards join the pile, and every card goes to its place: a column steps them down, other piles stack them.
        public IEnumerator MoveCardsToStackPosition(List<Card> cards)
        {
            FreecellController controller = FreecellController.instance;
            foreach (Card card in cards)
                card.Insert(this, true);
            SelfAnimating = true;
            // Every card in the pile is repositioned, not only the new ones. In a column, card i
            // sits i spacings below the pile, so the third card is two spacings down.
            for (int i = 0; i < this.cards.Count; i++)
            {
                this.cards[i].posDiffToMainPile = IsGamePile() ? UnityEngine.Vector3.down * (i * controller.VerticalDistance) : UnityEngine.Vector3.zero;
                this.cards[i].PlayEntrance(transform, 0f);
            }
            // SelfAnimating stays true for moveDuration; GamePile.AnimateRoutine checks it.
            yield return new UnityEngine.WaitForSeconds(controller.moveDuration);
            SelfAnimating = false;
        }

        public void CardsPlaceToStackAnimation()
        {
            // An empty list adds nothing, so this only lays out the current cards again.
            StartCoroutine(MoveCardsToStackPosition(new List<Card>()));
        }

        // Off the pile, back where a deal starts.
        public void ReturnCardToMainPile(Card card)
        {
            // The card leaves the pile's list and moves to startingPosition1 over moveDuration.
            cards.Remove(card);
            card.Move(FreecellLayout.instance.startingPosition1.position, FreecellController.instance.moveDuration);
        }

        public override string ToString() => $"{PileType}{index} [ {string.Join(", ", cards.Select(c => $"{c.info.number}{c.info.suit}"))} ]";
    }
}
