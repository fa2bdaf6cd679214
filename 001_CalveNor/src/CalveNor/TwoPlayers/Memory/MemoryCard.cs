/*
 * Drives one card on the memory table: its flight from the deck to its slot, its flips between
 * back and front, and its exit after a match, each as a coroutine that sets animating while it
 * runs. The flags animating, turnedBack and movedOut decide whether a tap or a bot pick may turn
 * it. A successful pick is reported to MemoryController, which judges pairs and later calls Hide,
 * MoveOut, LeaveTable and finally RemoveCard.
 */
using System.Collections;
using System.Collections.Generic;
using CalveNor.Shared.NPlayers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

namespace CalveNor.TwoPlayers.Memory
{
    public class MemoryCard : MonoBehaviour
    {
        public int ID;
        [SerializeField] Transform shadow;
        [SerializeField] SpriteRenderer picture;
        [SerializeField] GameObject front;
        [SerializeField] GameObject back;
        [SerializeField] public SortingGroup sortingGroup;
        [SerializeField] Transform tf;
        /// <summary>
        /// Set while any of the card's coroutines is moving it; blocks new picks and raises the
        /// sorting order.
        /// </summary>
        bool animating;
        /// <summary>
        /// True only while the back is up and the card rests on the table; JoinTableRoutine and
        /// HideRoutine set it at their end, so a card cannot be picked mid-flight or mid-flip.
        /// </summary>
        bool turnedBack;
        /// <summary>
        /// Set by the controller when the card belongs to a scored pair; excludes it from picks and
        /// from the bot's unseen cards.
        /// </summary>
        [HideInInspector] public bool movedOut;
        int UILayer;

        void Start()
        {
            UILayer = LayerMask.NameToLayer("UI");
        }

        void Update()
        {
            // A card in motion draws above the others, and its shadow follows its flip.
            sortingGroup.sortingOrder = animating ? 1 : 0;
            shadow.localScale = tf.localScale;
        }

        void OnMouseDown()
        {
            // Clicks that also hit an object on the UI layer do not turn the card.
            if (IsPointerOverUIElement())
                return;
            Show();
        }

        public void MoveOut()
        {
            movedOut = true;
        }

        public void JoinTable(AnimationCurve curve, float cardTripTime, float angle)
        {
            StartCoroutine(JoinTableRoutine(curve, cardTripTime, angle));
        }

        IEnumerator JoinTableRoutine(AnimationCurve curve, float cardTripTime, float angle)
        {
            animating = true;
            front.SetActive(false);
            back.SetActive(true);

            // The card flies from the deck to the place it holds on the table, turning to its angle.
            MemoryController controller = MemoryController.instance;
            // The card's scene position is its table slot, captured before the loop moves it to
            // the start point.
            Vector3 place = transform.position;
            Vector3 start = controller.cardsStartInMiddle ? Vector3.Lerp(controller.leftPoint.position, controller.rightPoint.position, 0.5f) : controller.leftPoint.position;
            for (float time = 0f; time < cardTripTime; time += Time.deltaTime)
            {
                float t = curve.Evaluate(time / cardTripTime);
                // LerpUnclamped lets a curve that overshoots 1 carry the card past its slot and
                // back; the tilt follows the same curve value.
                transform.position = Vector3.LerpUnclamped(start, place, t);
                transform.rotation = Quaternion.Euler(0f, 0f, angle * t);
                yield return null;
            }
            // Snaps to the exact end pose, since the loop stops on the last frame before
            // cardTripTime and never evaluates t = 1.
            transform.position = place;
            transform.rotation = Quaternion.Euler(0f, 0f, angle);

            turnedBack = true;
            animating = false;
        }

        public void Show(bool chosenByBot = false)
        {
            StartCoroutine(ShowRoutine(chosenByBot));
        }

        IEnumerator ShowRoutine(bool chosenByBot = false)
        {
            // A person may only pick while taps are allowed; the bot picks in its own turn.
            if (animating || !turnedBack || movedOut || !chosenByBot && !MemoryController.instance.canTap)
                yield break;

            // AddCard runs before the flip, so a second pick clears canTap in the controller at
            // once and a third tap is refused while the pair is still turning.
            animating = true;
            turnedBack = false;
            MemoryController.instance.PlayCardFlipAudio();
            MemoryController.instance.AddCard(this);
            yield return Flip(back, front);
            animating = false;
        }

        public void Hide()
        {
            StartCoroutine(HideRoutine());
        }

        IEnumerator HideRoutine()
        {
            animating = true;
            MemoryController.instance.PlayCardFlipAudio();
            yield return Flip(front, back);
            turnedBack = true;
            animating = false;
        }

        /// <summary>
        /// Turns the card over in cardFlipTime: it narrows to its edge, swaps faces and widens
        /// again, lifted by up to cardFlipScale on the way.
        /// </summary>
        IEnumerator Flip(GameObject from, GameObject to)
        {
            float flipTime = MemoryController.instance.cardFlipTime;
            float flipScale = MemoryController.instance.cardFlipScale;
            for (float time = 0f; time < flipTime; time += Time.deltaTime)
            {
                float t = time / flipTime;
                // The activeSelf check makes the swap happen only once.
                if (t >= 0.5f && from.activeSelf)
                {
                    from.SetActive(false);
                    to.SetActive(true);
                }
                // Example: at t = 0.25 the width is |1 - 0.5| = 0.5 and the lift factor is Lerp(1,
                // flipScale, sin(π/4) ≈ 0.71); at t = 0.5 the width is 0 and the lift is
                // flipScale, with the card edge-on just as the faces swap.
                tf.localScale = new Vector3(Mathf.Abs(1f - 2f * t), 1f, 1f) * Mathf.Lerp(1f, flipScale, Mathf.Sin(t * Mathf.PI));
                yield return null;
            }
            // Repeated after the loop because a short flipTime or a long frame can end the loop
            // before t reaches 0.5.
            from.SetActive(false);
            to.SetActive(true);
            tf.localScale = Vector3.one;
        }

        public string GetIconName()
        {
            return picture.sprite.name;
        }

        public void SetPicture(Sprite picture)
        {
            this.picture.sprite = picture;
        }

        public void LeaveTable(bool left, Player color, Vector2 scale, Vector2 position)
        {
            StartCoroutine(LeaveTableRoutine(left, color, scale, position));
        }

        /// <summary>
        /// The matched pair first meets side by side in the middle, grown to scale and turned to the
        /// player who took it, then flies off to that player's side and leaves the table.
        /// </summary>
        IEnumerator LeaveTableRoutine(bool left, Player color, Vector2 scale, Vector2 position)
        {
            animating = true;
            MemoryController controller = MemoryController.instance;
            Vector3 start = transform.position;
            // The first card of the pair goes to leftPoint and the second to rightPoint, so they
            // meet side by side.
            Vector3 middle = (left ? controller.leftPoint : controller.rightPoint).position;
            Vector3 startScale = transform.localScale;
            Vector3 endScale = new Vector3(scale.x, scale.y, 1f);
            Quaternion startRotation = transform.rotation;
            // Blue's cards end turned 180 degrees, Red's upright.
            Quaternion endRotation = Quaternion.Euler(0f, 0f, color == Player.Blue ? 180f : 0f);
            for (float time = 0f; time < controller.timeToGoMiddle; time += Time.deltaTime)
            {
                float t = controller.curveToGoMiddle.Evaluate(time / controller.timeToGoMiddle);
                transform.position = Vector3.LerpUnclamped(start, middle, t);
                transform.localScale = Vector3.LerpUnclamped(startScale, endScale, t);
                transform.rotation = Quaternion.Slerp(startRotation, endRotation, t);
                yield return null;
            }
            transform.position = middle;
            transform.localScale = endScale;
            transform.rotation = endRotation;

            for (float time = 0f; time < controller.timeToLeaveScreen; time += Time.deltaTime)
            {
                transform.position = Vector3.LerpUnclamped(middle, position, controller.curveToLeaveScreen.Evaluate(time / controller.timeToLeaveScreen));
                yield return null;
            }
            transform.position = position;
            animating = false;
            // RemoveCard destroys this card's object and drops it from the controller's list, so
            // it must stay the last step of the coroutine.
            controller.RemoveCard(this);
        }

        public bool IsPointerOverUIElement()
        {
            return IsPointerOverUIElement(GetEventSystemRaycastResults());
        }

        bool IsPointerOverUIElement(
            List<RaycastResult>
                eventSystemRaysastResults)
        {
            // True when any hit object is on the UI layer; other layers under the pointer do not
            // count.
            foreach (RaycastResult result in eventSystemRaysastResults)
                if (result.gameObject.layer == UILayer)
                    return true;
	        return false;
        }

        static List<RaycastResult> GetEventSystemRaycastResults()
        {
            // Raycasts through every EventSystem raycaster at the current mouse position and
            // returns all hits.
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = Input.mousePosition;
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, results);
	        return results;
        }
    }
}
