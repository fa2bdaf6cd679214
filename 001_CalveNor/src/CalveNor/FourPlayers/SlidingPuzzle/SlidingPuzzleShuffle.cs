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

        public bool Shuffling => !stopShuffle;

        /// <summary>
        /// The settings are read here, when the organizer starts the shuffle: its Start may run before this
        /// component's.
        /// </summary>
        public void Shuffle()
        {
            ShuffleDelay = SlidingPuzzleLayoutOrganizer.Instance.ShuffleDelay;
            ShuffleTime = SlidingPuzzleLayoutOrganizer.Instance.ShuffleTime;
            StartCoroutine(ShufflePieces());
            StartCoroutine(StopShufflePieces());
        }

        /// <summary>
        /// Each pass makes two moves and then starts a new coroutine instead of looping; this
        /// continues until stopShuffle is set. A delay of 0 waits a frame.
        /// </summary>
        IEnumerator ShufflePieces()
        {
            // Each pass clears the history, so a button is only avoided within the same pass.
            LastButtons = new SlidingPuzzleButton[3] { null, null, null };

            Invoke("SendRaycast", 0f);

            if (stopShuffle == false) yield return new WaitForSeconds(ShuffleDelay);

            Invoke("SendRaycast", 0f);

            if (stopShuffle == false) yield return new WaitForSeconds(ShuffleDelay);

            if (stopShuffle == false) StartCoroutine(ShufflePieces());
        }

        /// <summary>
        /// A ray from the blank, one piece long, in a random direction: the piece it hits moves into the blank
        /// unless it is one of the last moved.
        /// </summary>
        void SendRaycast()
        {
            Transform blank = SlidingPuzzleLayoutOrganizer.Instance.Blank.transform;
            Vector2[] directions = { Vector2.up, Vector2.down, Vector2.left, Vector2.right };
            hit = Physics2D.Raycast(blank.position, directions[Random.Range(0, directions.Length)], ((RectTransform)blank).sizeDelta.x);
            if (hit.collider == null)
                return;

            button = hit.collider.GetComponent<SlidingPuzzleButton>();
            if (button == null || !CheckIfInLastButtons(button))
                return;

            button.Move(false);
            InsertIntoLastButtons(button);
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
