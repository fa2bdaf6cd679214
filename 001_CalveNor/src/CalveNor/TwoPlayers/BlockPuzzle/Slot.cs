/*
 * A square of the block-puzzle board that eases its sprite colour each frame toward the colour of
 * its current state, and can shrink away in a coroutine. Setup places it at a grid position, marks
 * it free and resets colour, rotation and scale. Callers then flip its highlight, score-highlight,
 * occupied and blocked flags, and Update picks the target colour from them in a fixed priority. A
 * blocked slot also counts as not free, so IsAvailable rejects it, and it is drawn smaller.
 * PopRoutine fades the image of the tile on the slot while it scales the slot down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;

namespace CalveNor.TwoPlayers.BlockPuzzle
{
    public class Slot : MonoBehaviour
    {
        #region Variables

        // Config
        public bool isFree;
        public SpriteRenderer spriteRenderer;
        public Color originalColor;
        public Color occupiedColor;
        public Color highlightColor;
        public Color scoreHighlightColor;
        public Color blockedColor;
        public float blockedScaleMultiplier;


        // Editor Debug
        public Vector2Int position;
        public bool isHighlighted;
        private bool isScoreHighlighted;
        public bool isBlocked;

        // References
        public PieceTile tile;
        // The piece standing on the slot.
        public Piece piece;

        // Where a slot lies on the board.
        public enum BoardPosition
        {
            Corner,
            Edge,
            Middle,
        }

        /// <summary>
        /// Grid coordinates: the row is the y component of position and the column is the x
        /// component.
        /// </summary>
        public int row => position.y;
        public int column => position.x;
        public Board board => Board.instance;
        // The slot's height on the board.
        public float container => transform.localPosition.y;

        // Animation
        public float scaleDownDuration;
        public AnimationCurve scaleDownCurve;
        public bool animating;
        private float fadeInRate;
        public float fadeInDuration;

        #endregion

        #region Update

        /// <summary>
        /// The checks run in priority order and each returns early, so a highlighted slot shows
        /// highlightColor even when it is also score-highlighted or blocked. The lerp factor 10 *
        /// deltaTime closes about a sixth of the remaining gap per frame at 60 frames a second.
        /// Blocked uses deltaTime alone, so it fades about ten times slower.
        /// </summary>
        private void Update()
        {
            if (isHighlighted)
            {
                spriteRenderer.color = Color.Lerp(spriteRenderer.color, highlightColor, 10 * Time.deltaTime);
                return;
            }

            if (isScoreHighlighted)
            {
                spriteRenderer.color = Color.Lerp(spriteRenderer.color, scoreHighlightColor, 10 * Time.deltaTime);
                return;
            }

            if (isBlocked)
            {
                spriteRenderer.color = Color.Lerp(spriteRenderer.color, blockedColor, Time.deltaTime);
                return;
            }

            if (isFree)
                spriteRenderer.color = Color.Lerp(spriteRenderer.color, originalColor, 10 * Time.deltaTime);
            else
                spriteRenderer.color = Color.Lerp(spriteRenderer.color, occupiedColor, 10 * Time.deltaTime);
        }

        #endregion

        #region Setup

        public void Setup(Color color, Vector2Int position)
        {
            this.position = position;
            isFree = true;
            occupiedColor = color;

            spriteRenderer.color = originalColor;

            transform.rotation = Quaternion.identity;
            // Setup sets the scale back to 0.9, and SetBlocked multiplies the current scale, so a
            // Setup that runs after SetBlocked undoes the shrink.
            transform.localScale = new Vector3(0.9f, 0.9f, 1);
        }

        #endregion

        public bool IsFree()
        {
            return isFree;
        }

        public bool IsAvailable()
        {
            return isFree && !isBlocked;
        }

        public void SetHighlight(bool state)
        {
            Highlight(state);
        }

        public void Highlight(bool state)
        {
            isHighlighted = state;
        }

        public void ScoreHighlight(bool state)
        {
            isScoreHighlighted = state;
        }

        public void SetOccupied(bool state)
        {
            isFree = state;
            if (state == true)
                originalColor = occupiedColor;
        }

        public void SetBlocked()
        {
            isFree = false;
            isBlocked = true;
            // This multiplies rather than sets, so each call compounds: with a multiplier of 0.8,
            // a scale of 0.9 becomes 0.72, then 0.576 on a second call.
            transform.localScale *= blockedScaleMultiplier;
        }

        public IEnumerator PopRoutine()
        {
            Highlight(false);
            fadeInRate = 255 / fadeInDuration;

            Vector3 originalScale = transform.localScale;

            // t advances by deltaTime / scaleDownDuration, so the shrink takes about
            // scaleDownDuration seconds, with one step per frame while the coroutine runs.
            for (float t = 0; t < 1; t += Time.deltaTime / scaleDownDuration)
            {
                Color color = tile.image.color;
                color.a = Mathf.Clamp(tile.image.color.a - 500 * Time.deltaTime, 0, 255);
                tile.image.color = color;
                transform.localScale = Vector3.Lerp(originalScale, Vector3.zero, scaleDownCurve.Evaluate(t));
                yield return null;
            }
        }

        public bool CanCombo()
        {
            return tile.image.color.a > 200 ? true : false;
        }
    }
}
