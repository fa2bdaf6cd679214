/*
 * A colour-coded grid cell on a UI canvas. Init stores the cell's colour, colour index and grid
 * position, and passes the background colour to SetBackgroundColour. That colour decides whether
 * the cell is a dot. ShowInnerCircle reads the dot flag to set how much the inner circle shows
 * through the background. SetLine replaces the cell's line and animates the removal of any
 * previous one. The hit tests and geometry helpers work from the cell's RectTransform.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.Games.Flow
{
    public class Tile : MonoBehaviour
    {
        private GameObject parentForInnerCircle;

        private bool innerCircleActive;

        private Color origInnerCircleColor;

        public bool ShowingInnerCircle => innerCircleActive;

        private Flow.Line line;
        public Flow.Line Line => line;

        [SerializeField]
        public Image circle;

        [SerializeField]
        public Image innerCircle;

        [SerializeField]
        private Image background;

        // A second ring some dots show; may be left empty.
        [SerializeField]
        public Image doubleCircle;

        private Vector2Int gridPosition;

        public Vector2Int GridPos { get; private set; }
        public Vector2Int coords => GridPos;

        private bool isDot;

        public bool IsEmpty { get; private set; } = true;

        private Color backgroundColour;
        public bool IsDot => isDot;

        public Color Colour { get; private set; }

        private int variantIndex;

        [SerializeField]
        private RectTransform rectTransform;

        public int ColourIndex { get; private set; }

        /// <summary>
        /// The inner circle's alpha is half the background colour's alpha, and the background gets
        /// one minus that. For example, a background alpha of 1 gives inner 0.5 and background 0.5.
        /// A dot gets inner 0 and background 1.
        /// </summary>
        public void ShowInnerCircle(
            bool doInstant,
            float fadeInTime = 0.2f,
            bool updateActive = false
        )
        {
            void ApplyInstantly()
            {
                var color = background.color;
                var alpha = isDot ? 0 : backgroundColour.a * 0.5f;
                color.a = 1 - alpha;
                background.color = color;
                color = innerCircle.color;
                color.a = alpha;
                innerCircle.color = color;
            }
            // The tween drives the alpha parameter from 0 to 1, so both images move linearly from
            // their starting state to the instant result.
            void ApplyFade(float alpha)
            {
                var color = background.color;
                var alpha2 = isDot ? 0 : backgroundColour.a * 0.5f;
                color.a = 1 - alpha2 * alpha;
                background.color = color;

                color = innerCircle.color;
                color.a = alpha * alpha2;
                innerCircle.color = color;
            }
            // The flag is only ever set here, never cleared.
            if (updateActive)
            {
                innerCircleActive = true;
            }
            if (doInstant)
            {
                ApplyInstantly();
            }
            else
            {
                DOTween.To(ApplyFade, 0, 1, fadeInTime);
            }
        }

        /// <summary>
        /// When an old line exists, its deletion coroutine receives ApplyLine as a callback. The
        /// new value is assigned right after. ApplyLine reads the field when it is invoked, not
        /// when it was passed.
        /// </summary>
        public void SetLine(Flow.Line value, bool justGaveHint = false)
        {
            void ApplyLine()
            {
                bool isNull = line == null;
                if (!isNull)
                {
                    line.OnFilled();
                }
                else if (!justGaveHint)
                {
                    ShowInnerCircle(true);
                }
            }
            if (line != null)
            {
                MonoBehaviourHelper.StartCoroutine(line.DeletionAnimationCR(ApplyLine));
                line = value;
            }
            else
            {
                line = value;
                ApplyLine();
            }
        }

        public void SetBackgroundColour(Color color)
        {
            background.color = color;
            backgroundColour = color;
            // Color.Equals compares every component exactly, so only opaque black (0,0,0,1) marks
            // a dot. Near-black or transparent black does not.
            isDot = color.Equals(Color.black);
        }

        public void Init(
            Color c,
            int colourIndex,
            bool hasDot,
            Vector2Int gridPos,
            Color backgroundColor,
            GameObject parentForInnerCircle
        )
        {
            SetBackgroundColour(backgroundColor);
            circle.color = Color.black;
            IsEmpty = false;
            innerCircle.color = c;
            origInnerCircleColor = c;
            GridPos = gridPos;
            // The object name becomes, for example, "X:3 Y:1".
            name = $"X:{GridPos.x} Y:{GridPos.y}";
            Colour = c;
            ColourIndex = colourIndex;
            this.parentForInnerCircle = parentForInnerCircle;
        }

        public bool IsTouching(Vector2 point)
        {
            bool containsPoint = RectTransformUtility.RectangleContainsScreenPoint(
                rectTransform,
                point
            );
            return containsPoint;
        }

        public bool IsTouchingWithLeniency(Vector2 point, float leniency)
        {
            // With a null camera the screen point is mapped as for an overlay canvas.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                rectTransform,
                point,
                null,
                out Vector2 localPoint
            );
            var localRect = rectTransform.rect;
            // Each edge moves outward by leniency. For example, a 100×100 rect with leniency 10
            // accepts points in a 120×120 area.
            localRect.xMin -= leniency;
            localRect.xMax += leniency;
            localRect.yMin -= leniency;
            localRect.yMax += leniency;
            bool containsPoint = localRect.Contains(localPoint);
            return containsPoint;
        }

        public float GetScale()
        {
            // This is half the rect's width, so a width of 80 gives 40.
            var scale = rectTransform.rect.width / 2;
            return scale;
        }

        public Vector2 GetCenterPos()
        {
            Vector2 pivot = rectTransform.pivot;
            Vector2 size = rectTransform.rect.size;
            // The pivot's distance to the centre is scaled by the rect size. For example, pivot
            // (0,0) with size (100,100) adds (50,50) to the position.
            Vector2 offset = new Vector2(0.5f - pivot.x, 0.5f - pivot.y);
            Vector2 globalCenter = (Vector2)transform.position + offset * size;
            return globalCenter;
        }

        public override string ToString()
        {
            return $"{GridPos}";
        }
    }
}
