/*
 * A Mancala ball body that belongs to one Hole and can be pulled to that hole's centre.
 * SetCurrentHole records the hole and picks mancalaLayer or defaultLayer. GoToCenter starts a
 * flight that Update advances along the controller's moveToCenterCurve, with a negative moveTime
 * meaning no flight. Clearing canMove pauses a flight without ending it.
 */
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;

namespace CalveNor.NPlayers.Mancala
{
    public class Ball : MonoBehaviour
    {
        public Rigidbody2D myRigidbody2D;
        public Hole currentHole;
        [Layer]
        public int defaultLayer;
        [Layer]
        public int mancalaLayer;

        public bool canMove = true;

        /// <summary>
        /// Where the flight to the hole's centre started and how far it is (in seconds); below zero when not flying.
        /// </summary>
        Vector3 startPosition;
        float moveTime = -1f;

        private float bonusSpeed;

        private void Start()
        {
            // Applies the layer for a hole assigned before play starts.
            if (currentHole != null)
                SetCurrentHole(currentHole);
        }

        /// <summary>
        /// A ball flying to its hole follows the controller's moveToCenterCurve over moveToCenterDuration.
        /// </summary>
        private void Update()
        {
            if (!canMove || !isBallMovingToHole())
                return;

            MancalaController controller = MancalaController.instance;
            // bonusSpeed scales the flight rate; at 0.5 the flight runs 1.5 times faster.
            moveTime += Time.deltaTime * (1f + bonusSpeed);
            // A zero or negative duration jumps straight to the end. With duration 0.5 and
            // moveTime 0.25, t is 0.5.
            float t = controller.moveToCenterDuration > 0 ? Mathf.Clamp01(moveTime / controller.moveToCenterDuration) : 1f;
            // LerpUnclamped lets a curve value above 1 overshoot past the centre.
            transform.position = Vector3.LerpUnclamped(startPosition, currentHole.transform.position, controller.moveToCenterCurve.Evaluate(t));
            // Resetting to -1 ends the flight, so isBallMovingToHole turns false.
            if (t >= 1f)
                moveTime = -1f;
        }

        public void GoToCenter()
        {
            startPosition = transform.position;
            moveTime = 0f;
        }

        public void SetCurrentHole(Hole hole)
        {
            currentHole = hole;
            gameObject.layer = hole.isMancala ? mancalaLayer : defaultLayer;
        }

        public bool isBallMovingToHole()
        {
            return currentHole != null && moveTime >= 0f;
        }

        public bool IsCloseToHole()
        {
            // Measured in 2D, so depth is ignored.
            return currentHole != null && Vector2.Distance(transform.position, currentHole.transform.position) <= currentHole.radius;
        }
    }
}
