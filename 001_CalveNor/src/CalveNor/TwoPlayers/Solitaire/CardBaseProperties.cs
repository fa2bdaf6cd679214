/*
 * Holds the references, sprite tables and colours a card needs, set in the Inspector, for CardBase
 * to read. It also applies sorting values through the SortingLayerEditor on the back and front
 * objects, and tints the card's sprites when it is highlighted. The red and black suit colours
 * come from one of two colour sets, and a static flag shared by every card chooses between them.
 */
using UnityEngine;

namespace CalveNor.TwoPlayers.Solitaire
{
    // using suits and numbers, let us then wrap the gameobjects into this so we can access more easily?
    public class CardBaseProperties : MonoBehaviour
    {
        [Header("References"), SerializeField] public GameObject back;

        [SerializeField] public GameObject front;

        [SerializeField] public BoxCollider2D boxCollider2D;

        [SerializeField] public SpriteRenderer backSprite;

        [SerializeField] public SpriteRenderer backDecalSprite;

        [SerializeField] public SpriteRenderer frontSprite;

        [SerializeField] public SpriteRenderer numberSprite;
        [SerializeField] public SpriteRenderer suitSmall;
        [SerializeField] public SpriteRenderer suitCenter;

        [SerializeField] public SpriteRenderer border;

        [SerializeField] public GameObject suitCharacter;
        [SerializeField] public SpriteRenderer suitCharacterSprite;
        [SerializeField] public SpriteRenderer suitCharacterFrame;

        /// <summary>
        /// CardBase reads this table at index number - 1.
        /// </summary>
        [Tooltip("The 'numbers' (including Ace), and with the Ace (first) twice for some reason")]
        [SerializeField]
        public Sprite[] numberSprites;

        [Tooltip("The suit images, in the order hearts, diamonds, clubs, spades (and then J,Q,K, but we can remove?)")]
        [SerializeField]
        public Sprite[] suitSprites;

        /// <summary>
        /// CardBase reads this table at index suit * 3 + (number - 11).
        /// </summary>
        [Tooltip(
            "Jack+Queen+King, in the order hearts, diamonds, clubs, spades - this is to match the ordering of the Suit enum (e.g. JH, QH, KH, JC, ...)")]
        [SerializeField]
        public Sprite[] faceCards;

        [Header("Colors"), SerializeField] public Color highlightColor;

        [SerializeField] public Color borderHighlightColor;

        [SerializeField] public ColorSet modernColors;

        [SerializeField] public ColorSet classicColors;

        /// <summary>
        /// Static, so switching it changes the colours of all cards, but a card only redraws when
        /// its UpdateLook runs again.
        /// </summary>
        public static bool useModernLook = false;

        public Color RedColor
        {
            // Index 0 of each colour set is the red colour and index 1 is the black colour.
            get { return useModernLook ? modernColors.colors[0] : classicColors.colors[0]; }
        }

        public Color BlackColor
        {
            get { return useModernLook ? modernColors.colors[1] : classicColors.colors[1]; }
        }

        /// <summary>
        /// When this has no value, turning the border highlight off leaves the border white.
        /// </summary>
        private Color? origBorderColor;

        public void SetSortingLayer(int sortingLayer)
        {
            // Back and front get the same value, so the card draws at the same depth whichever
            // side is showing.
            back.GetComponent<SortingLayerEditor>().sortingLayer = sortingLayer;
            front.GetComponent<SortingLayerEditor>().sortingLayer = sortingLayer;
        }

        public void OffsetSortingLayer(int offset)
        {
            // Only the front's order in layer changes, which sets its order among cards that share
            // a sorting value.
            front.GetComponent<SortingLayerEditor>().OrderInLayer = offset;
        }

        /// <summary>
        /// Highlight card withh either the original color, or the highlight color that we set.
        /// </summary>
        /// <param name="state"></param>
        public void Highlight(bool state)
        {
            // The false state resets every child sprite to its untinted color, and the card's look
            // then gives the number and suits their red or black again.
            if (state)
            {
                // This tints the border along with every other sprite; HighlightBorder then sets
                // the border to its own colour.
                SetSpriteColors(highlightColor);
            }
            else
            {
                ResetSpriteColors();
                // UpdateLook needs a CardBase on this same GameObject to bring back the red or
                // black suit and number colours after the white reset.
                GetComponent<CardBase>().UpdateLook();
            }

            // The border follows the state.
            HighlightBorder(state);
        }
        
        public void HighlightBorder(bool state)
        {
            if (state)
            {
                border.color = borderHighlightColor;
            }
            else
            {
                border.color = origBorderColor ?? Color.white;
                origBorderColor = null;
            }
        }

        private void SetSpriteColors(Color c)
        {
            // GetComponentsInChildren without includeInactive skips inactive children, so sprites
            // on the hidden side keep their old colour.
            var sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();
            foreach (var sprite in sprites)
            {           
                sprite.color = c;
            }


        }

        private void ResetSpriteColors()
        {
            var sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();
            foreach (var sprite in sprites)
            {
                // White is the untinted colour, so each sprite shows its texture as it is.
                sprite.color = Color.white;
            }


        }

        private void TintSpriteColors(Color c)
        {
            // Sets the same colour on every active child sprite, just as SetSpriteColors does.
            var sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();
            foreach (var sprite in sprites)
            {
                sprite.color = c;
            }


        }
    }
}
