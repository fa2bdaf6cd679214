/*
 * Implements a free cell that accepts cards only while it is empty and unlocked, and that can
 * start locked behind a reward video. SetLockedRequiringRV either sets the lock flag at once or,
 * when animated, gives WaitThenSet to the controller's coroutine runner, which plays the unlock
 * effects, adds score and changes the flag later. Insert and Return both run InsertRoutine, which
 * registers the cards and lays them out. If the cell is still locked and no unlock animation is
 * running, InsertRoutine unlocks the cell on the spot and adds sparkles. isAnimatingUnlockAlready
 * is shared by the two coroutines, so an insert during the unlock animation gets no sparkles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

using CalveNor.SyviRex;

namespace CalveNor.TwoPlayers.Freecell
{
    public class FreePile : Pile
    {
        public SpriteRenderer lockIcon;
        public JTransition lockIconDisappearEffect;
        public SpriteGroup2 lockedContent;
        public JTransition unlockEffect;
        public bool isLockedRequiringRV;

        /// <summary>
        /// Set while WaitThenSet runs; InsertRoutine reads it so an insert during the animation
        /// takes the plain branch instead of unlocking a second time.
        /// </summary>
        bool isAnimatingUnlockAlready;
        /// <summary>
        /// Waits one frame, adds 4 to the score, then waits 0.8 s before applying newValue. Without
        /// a disappear effect, the flag and the icon change at once. Otherwise the flag changes
        /// when that effect begins, and the animating flag clears when it ends.
        /// </summary>
        IEnumerator WaitThenSet(bool newValue, bool doUnlockAnimation)
        {
            unlockEffect.StartTransition();
            isAnimatingUnlockAlready = true;

            yield return null;
            FreecellController.instance.AddScore(4);
            yield return new WaitForSeconds(0.8f);

            if (lockIconDisappearEffect == null)
            {
                SetLockedRequiringRV(newValue, false);
                lockIcon.enabled = newValue;
                isAnimatingUnlockAlready = false;
                yield break;
            }

            lockIconDisappearEffect.onBegin.AddListener(() => SetLockedRequiringRV(newValue, false));
            lockIconDisappearEffect.StartTransition();
            lockIconDisappearEffect.onBegin.RemoveAll();
            lockIconDisappearEffect.onEnd.AddListener(() => isAnimatingUnlockAlready = false);
        }
        /// <summary>
        /// Locking shows the icon and destroys the disappear-effect component, so a later animated
        /// unlock takes WaitThenSet's no-effect branch. With doUnlockAnimation the flag is left
        /// alone here and is changed only when the coroutine reaches it.
        /// </summary>
        public void SetLockedRequiringRV(bool newValue, bool doUnlockAnimation)
        {
            if (newValue)
            {
                lockIcon.enabled = true;
                if (lockIconDisappearEffect != null)
                    Object.Destroy(lockIconDisappearEffect);
            }

            if (doUnlockAnimation)
                FreecellController.instance.InstantiateCoroutine(WaitThenSet(newValue, doUnlockAnimation));
            else
                this.isLockedRequiringRV = newValue;
        }

        public override void Insert(List<Card> cards, bool checkAutoMoveAfter)
        {
            FreecellController.instance.InstantiateCoroutine(InsertRoutine(cards, checkAutoMoveAfter));
        }
        /// <summary>
        /// Reapplies the loaded lock flag, and shows the sprites in lockedContent only while the
        /// cell is locked.
        /// </summary>
        public void DoPostLoad()
        {
            this.SetLockedRequiringRV(isLockedRequiringRV, false);

            foreach (SpriteRenderer rend in lockedContent.items)
                rend.enabled = isLockedRequiringRV;
        }
        IEnumerator InsertRoutine(List<Card> cards, bool checkAutoMoveAfter, bool playSound = true)
        {
            Card firstCard = cards[0];
            // Every card is registered with this cell before any animation starts, so the layout
            // below already counts them.
            foreach (Card card in cards)
                card.Insert(this, true);

            // if unlocked, simply animate to the new position
            // if locked, and the RV animation played through already, then simply animate to the new position (without the sparkles)
            if (!isLockedRequiringRV || (isLockedRequiringRV && isAnimatingUnlockAlready))
            {
                int ctr = 0;
                foreach (Card card in cards)
                {
                    card.transform.localScale = new Vector3(0.91f, 0.91f, 1f);
                    // Each card's entrance starts 0.01 s after the previous card's.
                    card.PlayEntrance(pile.transform, ctr * 0.01f);
                    ++ctr;
                }
                pile.CardsPlaceToStackAnimation();
                yield break;
            }
            else if (isLockedRequiringRV)
            {
                // Unlocks without the reward animation, so dropping cards here opens the cell
                // itself.
                SetLockedRequiringRV(false, false);

                int ctr = 0;
                // Sparkles spawn on every card from the min(5, count)-th on. With 3 cards they
                // spawn once, on the third. With 7 cards they spawn on the fifth, sixth and
                // seventh, each time at the first card.
                int sparklesToUse = Mathf.Min(5, cards.Count);
                foreach (Card card in cards)
                {
                    card.transform.localScale = new Vector3(0.91f, 0.91f, 1f);
                    card.PlayEntrance(pile.transform, ctr * 0.01f);

                    ++ctr;

                    if (ctr >= sparklesToUse)
                        FreecellController.instance.gameController.InstantiateSparkles(firstCard.transform.position, firstCard.transform.localScale - (Card.scaleZoomedOut - Card.scaleZoomedIn)); // match zoomed-out card size
                }

                pile.CardsPlaceToStackAnimation();
            }
        }
        /// <summary>
        /// The card is not examined: any card fits if the cell is unlocked and empty.
        /// </summary>
        public override bool CanPlaceHere(CalveNor.TwoPlayers.Solitaire.CardInfo info)
        {
            return !isLockedRequiringRV && cards.Count == 0;
        }

        public override void Highlight(bool state)
        {
            HighlightBorder(state && FreecellController.instance.grabbed != null);
        }
        public override bool IsFreePile() => true;
        public bool isEmpty => cards.Count == 0;
        // The cell itself holds its cards.
        Pile pile => this;
        public override void Return(List<Card> cards, bool checkAutoMoveAfter)
        {
            FreecellController.instance.InstantiateCoroutine(InsertRoutine(cards, checkAutoMoveAfter, false));
        }
        /// <summary>
        /// Takes every card in the cell, whatever info names, empties the cell, and records the
        /// cards in GrabbedCards.
        /// </summary>
        public override List<Card> Grab(CalveNor.TwoPlayers.Solitaire.CardInfo info)
        {
            var grabbedCards = new List<Card>(this.cards);
            this.cards.Clear();
            GrabbedCards.AddRange(grabbedCards);
            return grabbedCards;
        }
    }
}
