/*
 * Holds one tile of a piece and recolours its sprite and shadow every frame from the board's mode,
 * size and a trophy state, and switches between highlighted and normal looks on request. Piece
 * sets piece and pivotOffset when it builds tiles, calls SetHighlight while dragging, and calls
 * SetAvailable through UpdateAvailability. Because Update recolours the tile on most frames, a
 * colour set by SetHighlight can be replaced on the next frame.
 */
using UnityEngine;

namespace CalveNor.TwoPlayers.BlockPuzzle
{
    public class PieceTile : MonoBehaviour
    {
        public Piece piece;
        public bool isPivot;
        public SpriteRenderer spriteRenderer;

        /// <summary>
        /// Grid offset from the piece's maximum corner after Setup, with both components zero or
        /// negative; Piece.EndDrag overwrites it on placement.
        /// </summary>
        public Vector2Int pivotOffset;

        [SerializeField]
        private Color originalColor;
        [SerializeField]
        private Color highlightColor;
        [SerializeField]
        private Color unavailableColor;

        [SerializeField]
        private Transform shadow;
        [SerializeField]
        private SpriteRenderer shadowSpriteRenderer;

        [SerializeField]
        private Color colorSmall;
        [SerializeField]
        private Color colorBig;

        public bool isHighlighted;

        // The tile's picture.
        public SpriteRenderer image => spriteRenderer;

        private void Update()
        {

            // offsets is this tile itself, found in the piece's list; it is null if the tile isn't
            // in that list.
            var offsets = piece.tiles.Find(r => r == this);

            if (Board.instance.isEasyMode)
            {
                offsets.spriteRenderer.color = colorBig;
                var shadowSpriteRendererColor = offsets.shadowSpriteRenderer.color;

                // Fades the shadow by 0.1 per frame while alpha is positive, and sets it to 0 once
                // it is at or below zero, so 0.25 goes to 0.15, 0.05, -0.05, then 0.
                shadowSpriteRendererColor.a -= shadowSpriteRendererColor.a > 0f ? 0.1f : shadowSpriteRendererColor.a;

                offsets.shadowSpriteRenderer.color = shadowSpriteRendererColor;
                return;
            }

            var ownsAchievement = GooglePlayController.instance.IsTrophyCompleted("difficultyRaimix");
            // Medium mode (neither easy nor hard), or the trophy with a piece of more than two
            // tiles on a board below its maximum size, gives the big colour and a half-visible
            // shadow.
            if ((ownsAchievement && piece.tiles.Count > 2 && Board.instance.rows < Board.instance.maxRows && Board.instance.columns < Board.instance.maxColumns) ||
            (!Board.instance.isEasyMode && !Board.instance.isHardMode))
            {
                offsets.spriteRenderer.color = colorBig;
                var shadowSpriteRendererColor = offsets.shadowSpriteRenderer.color;

                var alpha = 0.5f;

                shadowSpriteRendererColor.a = alpha;

                offsets.shadowSpriteRenderer.color = shadowSpriteRendererColor;

                return;
            }

            // Slot at closestSlot shifted by the first position (row + y, column - x), or 0
            // without a slot; the indices are checked against maxRows and maxColumns before slots
            // is indexed.
            var row = Mathf.RoundToInt(piece.closestSlot ? piece.closestSlot.row + piece.positions[0].y : 0);
            var column = Mathf.RoundToInt(piece.closestSlot ? piece.closestSlot.column - piece.positions[0].x : 0);

            if (piece.closestSlot &&
                piece.closestSlot.board &&
                row < piece.closestSlot.board.maxRows &&
                row >= 0 && column < piece.closestSlot.board.maxColumns &&
                column >= 0 &&
                piece.closestSlot.board.slots[row, column].gameObject == offsets.gameObject &&
                offsets.spriteRenderer.color == colorBig)
            {
                var shadowSpriteRendererColor = offsets.shadowSpriteRenderer.color;

                var alpha = 0.5f;

                shadowSpriteRendererColor.a = alpha;

                offsets.shadowSpriteRenderer.color = shadowSpriteRendererColor;

                return;
            }

            // A board below its maximum size uses the small colour and leaves the shadow as it is.
            if (Board.instance.rows < Board.instance.maxRows && Board.instance.columns < Board.instance.maxColumns)
            {
                offsets.spriteRenderer.color = colorSmall;
                return;
            }

            offsets.spriteRenderer.color = colorBig;

            var shadowColor = offsets.shadowSpriteRenderer.color;

            shadowColor.a -= shadowColor.a > 0f ? 0.1f : shadowColor.a;

            offsets.shadowSpriteRenderer.color = shadowColor;
        }

        public void SetHighlight(bool state)
        {
            if (!state)
            {
                spriteRenderer.color = colorSmall;
            }
            else
            {
                spriteRenderer.color = colorBig;

                // Off the DAILY score type, a highlight also hands the highlight text to
                // ScoreController and raises two AudioController flags.
                if (ScoreController.instance && ScoreController.instance.currentSettings.scoreType != ScoreController.ScoreType.DAILY)
                {
                    ScoreController.instance.highlightText = TranslationController.instance.highlightText;
                    AudioController.instance.changed = true;
                    AudioController.instance.changeSprite = true;
                }
            }

            var alpha = state ? 0.5f : 0f;

            var shadowColor = shadowSpriteRenderer.color;
            shadowColor.a = alpha;
            shadowSpriteRenderer.color = shadowColor;

            isHighlighted = state;
        }

        /// <summary>
        /// Only true re-applies the current highlight; false changes nothing.
        /// </summary>
        public void SetAvailable(bool state)
        {
            if (state)
            {
                SetHighlight(isHighlighted);
            }
        }
    }
}
