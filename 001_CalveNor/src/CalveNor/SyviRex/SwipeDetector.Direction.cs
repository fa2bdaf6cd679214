using System;
using UnityEngine;

namespace CalveNor.SyviRex {
    public partial class SwipeDetector {
        /// <summary>
        /// The last direction found, snapped to one axis; it stays until the next one.
        /// </summary>
        public Vector2 snappedSwipeDir;

        /// <summary>
        /// Whether the last GetDirection call handed out a direction.
        /// </summary>
        public bool Swiped { get; private set; }

        private Vector2Int? pending;

        private record AdjPosData(float Size, bool Horizontal);

        // Positions are gathered every frame; a found direction waits for GetDirection.
        private void Update() {
            var dir = GetSwipe();
            // Without waiting for release a press is judged when it lands, so the next press
            // starts a new gesture; waiting for release, the release ends the gesture.
            if (detectSwipeOnlyAfterRelease ? Input.GetMouseButtonUp(0) : Input.GetMouseButtonDown(0))
                alreadySwiped = true;
            if (dir == Vector2Int.zero)
                return;
            snappedSwipeDir = dir;
            pending = dir;
        }

        /// <summary>
        /// The direction found since the last call, or null.
        /// </summary>
        public Vector2Int? GetDirection() {
            var dir = pending;
            pending = null;
            Swiped = dir != null;
            return dir;
        }

        /// <summary>
        /// The side of the screen centre the press is furthest towards, measured in screen
        /// fractions, gives the direction.
        /// </summary>
        private Vector2Int CheckSimpleTap(DateTime now) {
            var pos = (Vector2) Input.mousePosition;
            var dx = (pos.x - virtualScreenW / 2) / virtualScreenW;
            var dy = (pos.y - virtualScreenH / 2) / virtualScreenH;
            var result = Mathf.Abs(dx) > Mathf.Abs(dy)
                ? new Vector2Int(dx < 0 ? -1 : 1, 0)
                : new Vector2Int(0, dy < 0 ? -1 : 1);
            if (debugOptions.debugSwipeDetection)
                Debug.Log($"Simple tap at {pos} ({TimeToString(now)}) -> {result}");
            return result;
        }

        private void ReportHV(bool right, bool left, bool up, bool down) {
            if (debugOptions.debugSwipeDetection)
                Debug.Log($"Swipe right:{right} left:{left} up:{up} down:{down}");
        }
    }

    /// <summary>
    /// Running totals of swipe input: all swipes, and the signed vertical and horizontal parts.
    /// </summary>
    public class SynchronizedRatios {
        public static SynchronizedRatios Instance { get; } = new();

        public SwipeInputTotal AllSwipesInput = new();
        public SwipeInputTotal VerticalInput = new();
        public SwipeInputTotal HorizontalInput = new();

        public class SwipeInputTotal {
            public float SwipeModsInput;
        }
    }
}
