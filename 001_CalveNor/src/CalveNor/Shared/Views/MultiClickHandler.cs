/*
 * Keeps a click count, click time, threshold and timeout, but TriggersOnClick always returns
 * false.
 */
using UnityEngine;

namespace CalveNor.Shared.Views {
    internal class MultiClickHandler {
        private int clicksToTrigger;
        private float clickTimeout;
        private int clickedCount;
        private float clickedAt;

        internal bool TriggersOnClick() {
            return false;
        }
    }
}
