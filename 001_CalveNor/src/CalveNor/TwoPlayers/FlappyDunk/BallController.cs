/*
 * Moves, draws and scores one player's ball. Init stores the player id and game controller and
 * fetches the Rigidbody2D that every other method uses, so it must run first. Jump restarts the
 * body from rest with an upward impulse and adds a smaller one a tick later. LateUpdate only reads
 * the velocity, to fade and size the trail and tilt the sprite. Scoring runs through trigger
 * callbacks: entering the score area of a hoop that targets this ball records the hoop and the
 * side, and leaving it on the opposite side scores.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace CalveNor.TwoPlayers.FlappyDunk
{
    public class BallController : MonoBehaviour
    {
        [SerializeField] private int _id;
        [SerializeField] private TrailRenderer _trail;
        [SerializeField] private SpriteRenderer _sprite;
        [SerializeField] private GameObject _shadow;
        [SerializeField] private BallWings _wings;

        protected ControllerFlappyDunk _controller;

        private bool _interactable;

        // The hoop whose score area the ball is in, and whether it came in from above.
        private Hoop _enteredHoop;
        private bool _enteredFromAbove;

        private Rigidbody2D _rigidbody;

        public int Id => _id;
        public Rigidbody2D Rigidbody => _rigidbody;

        public virtual void Init(ControllerFlappyDunk controller, int playerId)
        {
            _id = playerId;
            _controller = controller;
            _rigidbody = GetComponent<Rigidbody2D>();
        }

        private void LateUpdate()
        {
            var velocity = _rigidbody.velocity.Abs();
            var delta = velocity.x / 5f;
            // Alpha is the summed absolute speed minus 4, held to 0.2..1: speed (3, 2) gives 1 and
            // (1, 1) gives 0.2. Start width is x speed / 5 up to 0.5, and end width falls from
            // 0.25 to 0 by x speed 1.25.
            var color = Mathf.Max(0.2f, Mathf.Min(velocity.x + velocity.y - 4f, 1f));

            _trail.startColor = new Color(1f, 1f, 1f, color);
            _trail.endColor = new Color(1f, 1f, 1f, 0);
            _trail.startWidth = Mathf.Min(delta, 0.5f);
            _trail.endWidth = 0.25f - Mathf.Min(delta, 0.25f);

            float angle = 0.0f;

            // Tilt follows whichever velocity axis dominates. A ball at rest keeps an angle
            // of 0.
            if (Mathf.Abs(_rigidbody.velocity.x) > Mathf.Abs(_rigidbody.velocity.y))
            {
                angle = Mathf.Sin(0.75f * Mathf.PI * (_rigidbody.velocity.y.Segno() * (1 - Mathf.Abs(_rigidbody.velocity.y) / 4f) / _rigidbody.velocity.x)) * -90.0f;
            }
            else if (_rigidbody.velocity.y != 0f)
            {
                // Only reached when |y| is at least |x|, so the ratio stays within -1..1; straight
                // up at (0, 5) gives cos(0) × 90 = 90 degrees.
                angle = Mathf.Cos(0.75f * Mathf.PI * (_rigidbody.velocity.x / _rigidbody.velocity.y)) * 90.0f;
            }

            _sprite.transform.rotation = Quaternion.Euler(0.0f, 0.0f, angle);
        }

        public void Jump()
        {
            // Physics is paused while velocity is zeroed and the ball lifted 0.005, so each jump
            // starts from rest whatever its fall speed; interactable balls get 16.25 instead of
            // 12.5.
            _rigidbody.simulated = false;
            _rigidbody.velocity = Vector2.zero;
            _rigidbody.position = new Vector2(_rigidbody.position.x, _rigidbody.position.y + 0.005f);
            _rigidbody.simulated = true;
            _rigidbody.AddForceY(_interactable ? 16.25f : 12.5f, ForceMode2D.Impulse);

            _wings.Animate();
            _trail.Clear();

            this.NextTick(ApplyJumpBoost);
        }

        public virtual void ResetBall()
        {
            transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            transform.localPosition = new Vector3(0f, -1.75F, 0f);
            transform.eulerAngles = Vector3.zero;

            _rigidbody.velocity = Vector2.zero;
            _rigidbody.rotation = 0f;
            _rigidbody.simulated = false;

            _shadow.SetActive(false);

            _trail.sortingOrder = -1;
            _trail.Clear();

            _sprite.gameObject.SetActive(false);

            _wings.gameObject.SetActive(false);
        }

        public void PlaySpawnAnimation()
        {
            PlaySpawnAnimation(null);
        }

        public void PlaySpawnAnimation(Action callback)
        {
            var sequence = DOTween.Sequence();
            sequence.Append(transform.DOMoveY(0f, 0.5f).SetEase(Ease.OutSine));
            sequence.Join(transform.DOScale(1.25f, 0.5f).SetEase(Ease.OutSine));

            // Physics and visuals come back one controller tick after the 0.5 s tween starts, not
            // when it ends, and the callback runs at that point too.
            _controller.NextTick(() =>
            {
                _rigidbody.simulated = true;
                _shadow.SetActive(true);
                _sprite.gameObject.SetActive(true);
                _wings.gameObject.SetActive(true);
                callback?.Invoke();
            });
        }

        public void SetInteractable(bool interactable)
        {
            _interactable = interactable;
            _trail.sortingOrder = _interactable ? 1 : -1;
            _shadow.transform.position = new Vector2(_shadow.transform.position.x, _interactable ? -2.55f : -3.25f);
        }

        // The physics runs from the start of the round to its end.
        public void StartGame()
        {
            _rigidbody.simulated = true;
        }

        public void GameOver()
        {
            _rigidbody.simulated = false;
        }

        // A rim hit bounces with a sound.
        private void OnCollisionEnter2D(Collision2D collision)
        {
            _controller.PlayAudio(_controller.Audio.Bounce, 1);
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            HoopScoreArea area = collision.GetComponent<HoopScoreArea>();
            if (area == null || area.Parent.Target != this)
            {
                return;
            }

            _enteredHoop = area.Parent;
            // The side is fixed by the ball's y against the score area's y at the moment of entry.
            _enteredFromAbove = transform.position.y > area.transform.position.y;
        }

        /// <summary>
        /// Through the hoop: in from above and out below (or the other way when AllowScoreFromBelow)
        /// scores a point, and the hoop goes. A ball stopped by the end of the round scores no more.
        /// </summary>
        private void OnTriggerExit2D(Collider2D collision)
        {
            HoopScoreArea area = collision.GetComponent<HoopScoreArea>();
            // Leaving another hoop's area, or any area after GameOver has stopped the physics,
            // changes nothing.
            if (area == null || area.Parent != _enteredHoop || !_rigidbody.simulated)
            {
                return;
            }

            // The hoop is cleared before the side check, so leaving on the side it came in, say in
            // and out above, resets without a point.
            _enteredHoop = null;
            bool outBelow = transform.position.y < area.transform.position.y;
            // && binds before ||: a point needs in from above and out below, or, with
            // AllowScoreFromBelow, in from below and out above.
            if (_enteredFromAbove && outBelow || _controller.BallConfigs.AllowScoreFromBelow && !_enteredFromAbove && !outBelow)
            {
                _controller.PlayAudio(_controller.Audio.Ring, 1);
                _controller.HoopsManager.DespawnHoop(area.Parent);
                _controller.AddPoint(Id);
            }
        }

        private void ApplyJumpBoost()
        {
            _rigidbody.AddForceY(2.25f, ForceMode2D.Impulse);
        }
    }
}
