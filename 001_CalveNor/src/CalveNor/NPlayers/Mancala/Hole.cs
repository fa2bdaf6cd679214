/*
 * Acts as one mancala pit that holds ball objects, takes clicks and plays a move's visual and
 * sound effects. A click hands the pit to the controller found in Start, which calls SelectHole
 * back. That starts a coroutine which dispatches Transfering, waits for the controller's Move for
 * this pit, then dispatches WaitingForPlayer. Captures run on the managment system's coroutine
 * runner and pull the opposite pit's balls here. A capture starts a countdown that Update uses to
 * restore the border colour, and a static timestamp shared by every pit throttles the catch sound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using CalveNor.Shared.NPlayers;
using CalveNor.Shared.Behaviors;
using UnityEngine;

using Random = UnityEngine.Random;

namespace CalveNor.NPlayers.Mancala
{
    public class Hole : MonoBehaviour
    {
        [NaughtyAttributes.BoxGroup("Information")]
        public int index;

        [NaughtyAttributes.BoxGroup("Information")]
        public bool isMancala;

        /// <summary>
        /// While true, FixedUpdate keeps this pit's balls inside its rim and OnMouseDown ignores
        /// clicks.
        /// </summary>
        [NaughtyAttributes.BoxGroup("Information")]
        public bool applyingForce;

        [NaughtyAttributes.BoxGroup("Information")]
        public Player player;

        /// <summary>
        /// Shown as text by UpdateBackgroundVisual and kept apart from the balls list, which holds
        /// the ball objects.
        /// </summary>
        [NaughtyAttributes.BoxGroup("Information")]
        public int ballsInsideCount;

        [NaughtyAttributes.Foldout("References")]
        public List<Ball> balls = new List<Ball>();

        [NaughtyAttributes.Foldout("References"), NaughtyAttributes.HideIf("isMancala")]
        public Hole oppositeHole;

        [NaughtyAttributes.Foldout("References")]
        public SpriteRenderer border;

        [NaughtyAttributes.Foldout("References"), NaughtyAttributes.ShowIf("isMancala")]
        public Transform left;

        [NaughtyAttributes.Foldout("References"), NaughtyAttributes.ShowIf("isMancala")]
        public Transform right;

        [NaughtyAttributes.Foldout("References"), NaughtyAttributes.HideIf("isMancala")]
        public TMP_Text countText;

        [NaughtyAttributes.Foldout("References")]
        public Collider2D myCollider2D;

        [NaughtyAttributes.Foldout("References"), NaughtyAttributes.ShowIf("isMancala")]
        public ParticleSystem collectParticle;

        [NaughtyAttributes.Foldout("References"), NaughtyAttributes.HideIf("isMancala")]
        public ParticleSystem captureParticle;

        [NaughtyAttributes.BoxGroup("Settings")]
        public float radius;
        /// <summary>
        /// Distance from the border's centre beyond which FixedUpdate pulls a ball back, and the
        /// distance at which GetClosestPoint places it.
        /// </summary>
        [NaughtyAttributes.BoxGroup("Settings")]
        public float collisionRadius;

        [NaughtyAttributes.BoxGroup("Settings")]
        public float timeToResetColor;

        [NaughtyAttributes.BoxGroup("Settings")]
        public Color enterBallColor;

        [NaughtyAttributes.BoxGroup("Settings")]
        public AnimationCurve enterBallCurve;

        /// <summary>
        /// Minimum seconds between catch sounds across all pits, because the timestamp it is
        /// compared with is static.
        /// </summary>
        [NaughtyAttributes.BoxGroup("Settings")]
        public float delayBetweenCatchSounds;

        /// <summary>
        /// Seconds left before the border leaves the capture colour; zero or below means no capture
        /// colour is showing.
        /// </summary>
        private float currentTime;
        /// <summary>
        /// Shared by every pit, so one pit's catch sound silences the others for the delay. With a
        /// 0.1 delay, a catch in another pit 0.05 seconds later plays nothing.
        /// </summary>
        private static float lastTimeSoundPlayed = 0;

        private MancalaController mancalaController;

        /// <summary>
        /// The hole's seeds: ballsInsideCount, shown on countText when set.
        /// </summary>
        public ItemCount itemCount
        {
            get { return new ItemCount(this); }
        }

        private void Start()
        {
            mancalaController = GameObject.FindObjectOfType<MancalaController>();
        }

        public void AddBall(Ball ball)
        {
            balls.Add(ball);
        }

        public void ClearBalls()
        {
            // Destroys the objects and then empties the list; ballsInsideCount is left unchanged
            // here.
            foreach (Ball b in balls)
                Destroy(b.gameObject);

            balls.Clear();
        }

        public Vector2 GetClosestPoint(Vector2 position)
        {
            // Projects the position onto the circle of collisionRadius around the border. With the
            // border at (0,0), a radius of 1 and a position of (3,4), the direction is (0.6,0.8),
            // and that point is returned. A position at the exact centre normalizes to zero, so
            // the centre itself is returned.
            Vector2 dirToCenter = (position - (Vector2)border.transform.position).normalized;

            return (Vector2)border.transform.position + (dirToCenter * collisionRadius);
        }

        private void OnDrawGizmos()
        {
            if (left == null || right == null)
                return;

            // Red while the shared sound cooldown runs and green otherwise, drawn only when both
            // left and right are set.
            Gizmos.color = lastTimeSoundPlayed + delayBetweenCatchSounds > Time.time ? Color.red : Color.green;

            Gizmos.DrawWireSphere(left.position, 0.1f);
            Gizmos.DrawWireSphere(right.position, 0.1f);
        }

        private void Update()
        {
            if (currentTime > 0)
            {
                // The colour is restored once, on the frame the countdown crosses zero.
                currentTime -= Time.deltaTime;

                if (currentTime <= 0)
                    border.color = mancalaController.definedBorderColor;
            }
        }

        private void FixedUpdate()
        {
            // While the force is on, a ball that left the hole is put back on its rim.
            if (!applyingForce)
                return;

            foreach (Ball ball in balls)
                if (Vector2.Distance(ball.transform.position, border.transform.position) > collisionRadius)
                    ball.transform.position = GetClosestPoint(ball.transform.position);
        }

        private void OnMouseDown()
        {
            // Ignored before a controller is found, while the force is on, when the controller
            // refuses selection, or on a store pit.
            if (mancalaController == null || applyingForce || !mancalaController.CanSelectHole() || isMancala)
                return;

            mancalaController.SelectHole(this);
        }

        /// <summary>
        /// The bot's tap: the controller's own checks, without the player's.
        /// </summary>
        public void OnClick()
        {
            MancalaController.instance.SelectHole(this);
        }

        /// <summary>
        /// Shows the count, and the border's own colour unless a capture is being shown.
        /// </summary>
        public void UpdateBackgroundVisual()
        {
            if (countText != null)
                countText.text = ballsInsideCount.ToString();
            // During a capture countdown, the capture colour is left for Update to restore.
            if (currentTime <= 0)
                border.color = mancalaController.definedBorderColor;
        }

        public void SelectHole()
        {
            // Looks the controller up again, so this works even if it is called before this pit's
            // Start has run.
            mancalaController = GameObject.FindObjectOfType<MancalaController>();

            collectParticle.Play();

            StartCoroutine(TransferBalls());
        }

        IEnumerator TransferBalls()
        {
            // WaitingForPlayer is dispatched only after the yielded Move completes.
            mancalaController.managmentSystem.DispatchEvent(new StateChangedEvent<MancalaGameState>() { NewState = MancalaGameState.Transfering });

            yield return mancalaController.Move(this);

            mancalaController.managmentSystem.DispatchEvent(new StateChangedEvent<MancalaGameState>() { NewState = MancalaGameState.WaitingForPlayer });
        }

        public void CaptureOppositeHole()
        {
            // The coroutine runs on the managment system's behaviour, so it depends on that object
            // staying active rather than on this pit.
            mancalaController.managmentSystem.StartCoroutine(CaptureOppositeHoleRoutine());
        }

        IEnumerator CaptureOppositeHoleRoutine()
        {
            // The Move enumerator is obtained before the capture effect plays and is yielded only
            // afterwards.
            var enumerator = mancalaController.Move(oppositeHole);

            oppositeHole.CaptureEffect();

            yield return enumerator;

            // Iterates a snapshot of the opposite hole's balls. Every
            // ball is re-parented to this hole and frozen, and any running tweens are killed so
            // they cannot fight the new 0.2 second move.
            foreach (var ball in oppositeHole.balls.ToList())
            {
                ball.transform.DOKill();
                ball.transform.DOMove(transform.position, 0.2f).SetEase(Ease.OutQuad);
                ball.transform.parent = transform;
                ball.canMove = false;

                // Called once per ball, but the shared cooldown can let only the first of these
                // quick calls make a sound.
                CatchBall();

                AddBall(ball);
            }
        }

        public void CollectEffect()
        {
            collectParticle.Play();
        }

        public void CatchBall()
        {
            PlayCatchSound();
        }

        public void PlayCatchSound()
        {
            if (lastTimeSoundPlayed + delayBetweenCatchSounds > Time.time)
            {
                return;
            }

            lastTimeSoundPlayed = Time.time;

            // A random pitch between 0.8 and 1.2 varies repeated catch sounds.
            float randomPitch = Random.Range(0.8f, 1.2f);
            mancalaController.managmentSystem.PlaySound(mancalaController.catchBall, randomPitch, false);
        }

        public void CaptureEffect()
        {
            captureParticle.Play();
            mancalaController.managmentSystem.PlaySound(mancalaController.captureSound);
            border.color = mancalaController.definedCaptureColor;

            // Starts the countdown that Update and UpdateBackgroundVisual check before resetting
            // the border colour.
            currentTime = timeToResetColor;
        }
    }
}
