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
            SetValues(info, isRevealed, Skin.animationCurve);
            SetPile(pile);
        }

        public void SetPile(Pile pile)
        {
            currentPile = pile;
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
            // Currently a no-op.
            return;
        }
        
        private IEnumerator Drag()
        {
            yield break;
        }

        //has to be called when dragging ends AND we're supposed to snap back
        public void EndDrag(List<Card> movedCards, Pile highlightedPile, Action callIfDrag = null)
        {
        }
        
    }
}
