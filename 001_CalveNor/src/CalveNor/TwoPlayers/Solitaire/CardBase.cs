/*
 * Wraps a card's GameObject so game code can work with a card as data: it holds the CardInfo and
 * revealed state, reads every child sprite, collider and colour through the CardBaseProperties
 * component, and forwards sorting and highlight calls to it. SetValues must run before Move,
 * because it stores the acceleration curve that MoveRoutine evaluates, and it also redraws the
 * face through UpdateLook. Reveal and Hide only swap which of the back and front objects is
 * active. Move runs at most one tracked movement coroutine per card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.TwoPlayers.Solitaire
{
    // using suits and numbers, let us then wrap the gameobjects into this so we can access more easily?
    public partial class CardBase : MonoBehaviour
    {
        public CardInfo info;
        /// <summary>
        /// All the property getters below go through this reference, so it must be assigned before
        /// any of them is read.
        /// </summary>
        public CardBaseProperties properties;
        public bool isRevealed;
        private AnimationCurve accelerationCurve;
        private float height;

        public SpriteRenderer border
        {
            get { return properties.border; }
        }

        private SpriteRenderer suitCenter
        {
            get { return properties.suitCenter; }
        }

        private SpriteRenderer suitSmall
        {
            get { return properties.suitSmall; }
        }

        private SpriteRenderer numberSprite
        {
            get { return properties.numberSprite; }
        }

        protected GameObject back
        {
            get { return properties.back; }
        }

        protected GameObject front
        {
            get { return properties.front; }
        }

        private Sprite[] suitSprites
        {
            get { return properties.suitSprites; }
        }

        private Sprite[] numberSprites
        {
            get { return properties.numberSprites; }
        }

        private Sprite[] faceCards
        {
            get { return properties.faceCards; }
        }

        public BoxCollider2D boxCollider2D
        {
            get { return properties.boxCollider2D; }
        }

        private Color redColor
        {
            get { return properties.RedColor; }
        }

        private Color blackColor
        {
            get { return properties.BlackColor; }
        }

        private GameObject suitCharacter
        {
            get { return properties.suitCharacter; }
        }

        private SpriteRenderer suitCharacterSprite
        {
            get { return properties.suitCharacterSprite; }
        }

        public void SetSortingLayer(int sortingLayer)
        {
            properties.SetSortingLayer(sortingLayer);
        }

        /// <summary>
        /// Integer division by two pairs the enum values 0 with 1 and 2 with 3, so for example
        /// values 0 and 2 give 0 and 1 and count as opposite.
        /// </summary>
        public static bool OppositeSuit(Suit a, Suit b)
        {
            // hearts and diamonds are 0 and 1, clubs and spades 2 and 3
            return (int)a / 2 != (int)b / 2;
        }

        public override string ToString()
        {
            return info.ToString();
        }

        /// <summary>
        /// Measured from the collider's world bounds, so it follows the card's scale; Card uses it
        /// to tell a tap from a drag.
        /// </summary>
        public float Height
        {
            get { return boxCollider2D.bounds.max.y - boxCollider2D.bounds.min.y; }
        }

       
        /// <summary>
        /// Highlight card withh either the original color, or the highlight color that we set.
        /// </summary>
        /// <param name="state"></param>
        public void Highlight(bool state)
        {
            properties.Highlight(state);
        }

        public void HighlightBorder(bool state)
        {
            properties.HighlightBorder(state);
        }

        public void SetValues(CardInfo info, bool isRevealed, AnimationCurve accelerationCurve)
        {
            // The curve is stored before UpdateLook so a Move started right after this call
            // already has it.
            this.info = info;
            this.isRevealed = isRevealed;

            this.accelerationCurve = accelerationCurve;
         
            UpdateLook();
        }

        /// <summary>
        /// Change's the sprites and colors to fit the (new) current classicMode bool
        /// </summary>
        public void UpdateLook()
        {
            suitSmall.sprite = suitSprites[(int)info.suit];
            suitSmall.color = GetColor();

            // Aces and face cards draw one large sprite in the character slot and hide the centre
            // suit sprite; cards 2 to 10 do the reverse.
            if (info.number > 10 || info.number == 1) // face card or ace
            {
                suitCenter.gameObject.SetActive(false);
                
                suitCharacter.SetActive(true);
                // faceCards holds three sprites per suit, so suit index 2 with number 12 gives 2 *
                // 3 + 1 = 7, the second of that suit's three.
                suitCharacterSprite.sprite = info.number == 1 ? suitSprites[(int)info.suit] : faceCards[(int)info.suit * 3 + (info.number - 11)]; //J is the first one
                suitCharacterSprite.color = GetColor();
            }
            else // all others
            {
                suitCenter.gameObject.SetActive(true);
                suitCenter.sprite = suitSprites[(int)info.suit];
                suitCenter.color = GetColor();
                
                suitCharacter.SetActive(false);
            }

            // Number 1 maps to index 0, so numberSprites must hold at least as many entries as the
            // highest card number.
            numberSprite.sprite = numberSprites[info.number - 1];
            numberSprite.color = GetColor();
        }

        protected void Reveal()
        {
            back.SetActive(false);
            front.SetActive(true);
            isRevealed = true;
        }

        protected void Hide()
        {
            back.SetActive(true);
            front.SetActive(false);
            isRevealed = false;
        }
        
        //moveable duration
        // initialVelocity; target = 0
        // duration; target = time duration
        // acceleration; target = 0
        public void Move(Vector2 endPosition, float duration, bool local = false, Action endCallback = null)
        {
            // Stopping the running move lets the new one start from wherever the card is now; the
            // stopped move's end callback is never called.
            if (moving != null)
                StopCoroutine(moving);
            moving = StartCoroutine(MoveRoutine(endPosition, duration, local, endCallback));
        }

        public IEnumerator MoveRoutine(Vector2 endPosition, float duration, bool local = false, Action endCallback = null)
        {
            IsMoving = true;
            Vector3 start = local ? transform.localPosition : transform.position;
            Vector3 end = new Vector3(endPosition.x, endPosition.y, start.z);
            // If duration is zero or less the loop is skipped and the card jumps straight to the
            // end.
            for (float t = 0f; t < duration; t += Time.deltaTime)
            {
                // LerpUnclamped lets the card overshoot the target when the curve goes above 1 or
                // below 0.
                SetPosition(Vector3.LerpUnclamped(start, end, accelerationCurve.Evaluate(t / duration)), local);
                yield return null;
            }
            // The last frame of the loop stops short of t equal to duration, so the card is set
            // exactly on the end here before the callback runs.
            SetPosition(end, local);
            IsMoving = false;
            endCallback?.Invoke();
        }

        private Coroutine moving;

        public bool IsMoving { get; private set; }

        private void SetPosition(Vector3 position, bool local)
        {
            if (local)
                transform.localPosition = position;
            else
                transform.position = position;
        }

        public Color GetColor()
        {
            return info.suit == Suit.HEARTS || info.suit == Suit.DIAMONDS ? redColor : blackColor;
        }
    }
}
