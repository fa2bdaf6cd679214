using UnityEngine;
using UnityEngine.EventSystems;

namespace CalveNor.FourPlayers.SlidingPuzzle
{
    /// <summary>
    /// A piece of the puzzle. Tapped next to the blank it slides into the blank's place; the puzzle is solved when every
    /// piece is back where it started.
    /// </summary>
    public class SlidingPuzzleButton : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Where the piece belongs, and where it is going (it slides there at the controller's moveSpeed).
        /// </summary>
        public Vector3 home;
        public Vector3 target;

        void Awake()
        {
            home = transform.localPosition;
            target = home;
        }

        void Update()
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, target, SlidingPuzzleGameController.Instance.moveSpeed * Time.deltaTime);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            SlidingPuzzleGameController controller = SlidingPuzzleGameController.Instance;
            if (controller.ended || !controller.canTap || GetComponentInParent<SlidingPuzzleShuffle>().Shuffling)
                return;

            if (!IsNextToBlank())
            {
                controller.audioSource.PlayOneShot(controller.InvalidMove);
                return;
            }

            controller.doneSomething = true;
            controller.audioSource.PlayOneShot(controller.Slide);
            Move(true);
            if (IsSolved())
                controller.AddPunto();
        }

        public bool IsNextToBlank()
        {
            Vector3 distance = Blank.target - target;
            float size = ((RectTransform)transform).sizeDelta.x;
            return Mathf.Abs(Mathf.Abs(distance.x) + Mathf.Abs(distance.y) - size) < 1f && Mathf.Min(Mathf.Abs(distance.x), Mathf.Abs(distance.y)) < 1f;
        }

        /// <summary>
        /// The piece and the blank change places; the blank at once, the piece sliding unless instant.
        /// </summary>
        public void Move(bool slide)
        {
            SlidingPuzzleButton blank = Blank;
            Vector3 place = blank.target;
            blank.target = target;
            blank.transform.localPosition = target;
            target = place;
            if (!slide)
                transform.localPosition = target;
        }

        SlidingPuzzleButton Blank => SlidingPuzzleLayoutOrganizer.Instance.Blank.GetComponent<SlidingPuzzleButton>();

        bool IsSolved()
        {
            foreach (SlidingPuzzleButton piece in transform.parent.GetComponentsInChildren<SlidingPuzzleButton>(true))
                if (Vector3.Distance(piece.target, piece.home) > 1f)
                    return false;
            return true;
        }
    }
}
