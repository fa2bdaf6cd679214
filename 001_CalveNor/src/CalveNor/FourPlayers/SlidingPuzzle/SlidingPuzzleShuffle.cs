using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.FourPlayers.SlidingPuzzle
{
    public class SlidingPuzzleShuffle : MonoBehaviour
    {
        SlidingPuzzleButton button;

        RaycastHit2D hit;

        bool stopShuffle = false;

        public SlidingPuzzleLayoutOrganizer layoutOrganizer;

        float ShuffleDelay;
        float ShuffleTime;

        SlidingPuzzleButton[] LastButtons;

        void Start()
        {
            ShuffleDelay = SlidingPuzzleLayoutOrganizer.Instance.ShuffleDelay;
            ShuffleTime = SlidingPuzzleLayoutOrganizer.Instance.ShuffleTime;
        }

        public void Shuffle()
        {
            StartCoroutine(ShufflePieces());
            StartCoroutine(StopShufflePieces());
        }

        /// <summary>
        /// Each pass makes two moves and then starts a new coroutine instead of looping; this
        /// continues until stopShuffle is set.
        /// </summary>
        IEnumerator ShufflePieces()
        {
            // Each pass clears the history, so a button is only avoided within the same pass.
            LastButtons = new SlidingPuzzleButton[3] { null, null, null };

            Invoke("SendRaycast", 0f);

            if (ShuffleDelay != 0 && stopShuffle == false) yield return new WaitForSeconds(ShuffleDelay);

            Invoke("SendRaycast", 0f);

            if (ShuffleDelay != 0 && stopShuffle == false) yield return new WaitForSeconds(ShuffleDelay);

            if (stopShuffle == false) StartCoroutine(ShufflePieces());
        }

        void InsertIntoLastButtons(SlidingPuzzleButton button)
        {
            //Move all the items down the list
            for (int i = LastButtons.Length - 1; i > 0; i--)
            {
                LastButtons[i] = LastButtons[i - 1];
            }

            LastButtons[0] = button;
        }

        /// <summary>
        /// Returns true when the button is not among the recent ones; a null button matches the
        /// empty slots and returns false.
        /// </summary>
        bool CheckIfInLastButtons(SlidingPuzzleButton button)
        {
            foreach (SlidingPuzzleButton lastButton in LastButtons)
            {
                if (button == lastButton) return false;
            }

            return true;
        }

        /// <summary>
        /// With a shuffle time of zero, the flag is set at once, and only the first pass runs.
        /// </summary>
        IEnumerator StopShufflePieces()
        {
            if (ShuffleTime != 0) yield return new WaitForSeconds(ShuffleTime);

            stopShuffle = true;
        }
    }
}
