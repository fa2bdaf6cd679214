using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.TwoPlayers.Solitaire
{
    public class Card : CardBase
    {
        // first digit needs to be pile (either game or limbo), second digit needs to be position in pile
        public const int GAMEPILE = 10;
        /// <summary>
        /// BIGPILE and TARGETPILE share the value 100, so they cannot be told apart by value.
        /// </summary>
        public const int BIGPILE = 100;

        public const int TARGETPILE = 100;

        // third digit is only used on hover
        public const int SELECTED = 1000;

        // bottom half then gets used for ordering within pile


        // so, to reiterate on the code above, the tens and one digit of the sorting layer just represent that the "order"
        // of the card within the pile; e.g the tens position represent what pile the card is in and the ones position
        // within that pile

        public Pile currentPile;

        //used for determining what should happen when
        private float clickTime;

        /// <summary>
        /// This bool is used on targetPiles: the lowest level target is locked, each time we progress to the next target,
        /// it gets unlocked. This is primarily about limbo piles and target piles, and is used so only the most "recent"
        /// pile is the one that gets highlighted when a card it hovered over it
        /// </summary>
        public bool locked; 

        private Action<List<Card>> OnReturn;

        //return null if we can't grab that card, else return the entire stack of cards
        private Func<CardInfo, List<Card>> OnGrab;

        public void SetValues(CardInfo info, bool isRevealed, Pile pile)
        {
            SetValues(info, isRevealed, SolitaireController.instance.accelerationCurve);
            SetPile(pile);
        }

        public void SetPile(Pile pile)
        {
            currentPile = pile;
            OnGrab = pile.Grab;
            OnReturn = pile.Return;
            // The pile position times 10 puts each pile in its own band of ten. Position 3, for
            // example, gives 30.
            properties.SetSortingLayer((int)pile.position * 10);
        }

        public bool IsOnPileEnd
        {
            get
            {
                // A missing id gives -1, and then cards[0] is read below.
                int index = currentPile.cards.FindIndex(card => card.info.id == info.id);
                if (index == currentPile.cards.Count - 1) return true;
                // A following card with a negative collider y offset counts as not covering this
                // one, so this card still counts as the end.
                if (currentPile.cards[index + 1].boxCollider2D.offset.y < 0)
                    return true; //account for the bigPile offset for the right display, because we're hiding cards underneath
                return false;
            }
        }

        /// <summary>
        /// playSound has no effect, and only the visual reveal happens.
        /// </summary>
        public void Reveal(bool playSound)
        {
            Reveal();
        }

        public void Hide(bool playSound)
        {
            Hide();
        }






        /// <summary>
        /// grab if grabbable, trigger endpile function
        /// </summary>
        public void OnClick()
        {
            SolitaireController controller = SolitaireController.instance;
            if (controller.isEnding || controller.inputBlocked || !controller.canTap || locked || currentPile == null)
                return;
            clickTime = Time.time;
            StartCoroutine(Drag());
        }

        private void OnMouseDown()
        {
            OnClick();
        }
        
        private IEnumerator Drag()
        {
            SolitaireController controller = SolitaireController.instance;
            List<Card> movedCards = OnGrab(info);
            if (movedCards == null)
                yield break;
            Vector3 start = Pointer();
            Vector3 offset = transform.position - start;
            Pile highlightedPile = null;
            // The cards follow the pointer while it is held; the pile they may land on is highlighted.
            while (Input.GetMouseButton(0))
            {
                for (int i = 0; i < movedCards.Count; i++)
                {
                    movedCards[i].transform.position = Pointer() + offset + Vector3.down * (i * controller.VerticalDistance);
                    movedCards[i].SetSortingLayer(SELECTED);
                }
                Pile pile = controller.GetPileToHighlight(movedCards, currentPile);
                if (pile != highlightedPile)
                {
                    if (highlightedPile != null)
                        highlightedPile.Highlight(false);
                    if (pile != null)
                        pile.Highlight(true);
                    highlightedPile = pile;
                }
                yield return null;
            }
            // A tap moves the cards where they fit best.
            if (Time.time - clickTime < 0.5f && Vector3.Distance(Pointer(), start) < Height / 4f)
                highlightedPile = controller.GetBestPile(movedCards, currentPile);
            EndDrag(movedCards, highlightedPile);
        }

        private Vector3 Pointer()
        {
            Vector3 p = SolitaireController.instance.myCamera.ScreenToWorldPoint(Input.mousePosition);
            return new Vector3(p.x, p.y, transform.position.z);
        }

        //has to be called when dragging ends AND we're supposed to snap back
        public void EndDrag(List<Card> movedCards, Pile highlightedPile, Action callIfDrag = null)
        {
            if (highlightedPile == null)
            {
                SolitaireController.instance.OnMoveRefused(movedCards, currentPile);
                OnReturn(movedCards);
                return;
            }
            highlightedPile.Highlight(false);
            SolitaireController.instance.MoveCards(movedCards, currentPile, highlightedPile);
            callIfDrag?.Invoke();
        }
        
    }
}
