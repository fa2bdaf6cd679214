/*
 * Plays one ball for the computer by deciding each frame whether to flap. Init hands the ball its
 * id and controller and tracks the hoops spawned with this ball as their target until they
 * despawn. At game end it disables the component, which stops Update. Update aims only at the
 * oldest tracked hoop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.TwoPlayers.FlappyDunk
{
    public class AIController : MonoBehaviour
    {
        [SerializeField] private BallController _ball;

        private ControllerFlappyDunk _controller;
        /// <summary>
        /// Seconds the ball must spend below the aim level before a flap; Jump sets it back to 0.1.
        /// </summary>
        private float _jumpDelay = 0.1f;

        private List<Hoop> _hoops = new List<Hoop>();

        public void Init(ControllerFlappyDunk controller, int playerId)
        {
            _controller = controller;
            _ball.Init(controller, playerId);
            // It tracks the hoops coming at its own ball, until they go.
            controller.HoopsManager.OnHoopSpawned += hoop =>
            {
                if (hoop.Target == _ball)
                {
                    AddHoop(hoop);
                }
            };
            controller.HoopsManager.OnHoopDespawned += RemoveHoop;
            // At the end of the round it stops flapping.
            controller.OnGameEnd += () => enabled = false;
        }

        protected void Update()
        {
            if (_ball is null)
            {
                return;
            }

            if (_hoops.Count == 0)
            {
                return;
            }

            var hoop = _hoops[0];

            var offsetY_hower = UnityEngine.Random.Range(-0.35f, 0.45f);
            var offsetX_hower = UnityEngine.Random.Range(-0.1f, 0.1f);

            // Mathf.Lerp clamps its ratio to 0..1: a ball at x 1 with the hoop at x 2 gives 0.4,
            // plus up to 0.1 either way.
            var offsetX = Mathf.Lerp(0.35f, 0.45f, _ball.Rigidbody.position.x / _hoops[0].transform.position.x) + offsetX_hower;
            var offsetY = Mathf.Lerp(-0.15f, 0.25f, _hoops[0].transform.position.y / _ball.Rigidbody.position.y) + offsetY_hower;

            if (_ball.Rigidbody.position.y < hoop.transform.position.y - offsetY)
            {
                // The countdown runs only while the ball is below the hoop's y minus offsetY, so
                // above that level the ball falls freely.
                _jumpDelay -= Time.deltaTime;
            }

            if (Vector2.Distance(_ball.Rigidbody.position, hoop.transform.position) < offsetX)
            {
                return;
            }

            if (_jumpDelay < 0f)
            {
                _jumpDelay = 0f;
                Jump();
            }
        }

        private void Jump()
        {
            _ball.Jump();
            _jumpDelay = 0.1f;
        }

        private void AddHoop(Hoop hoop)
        {
            if (!_hoops.Contains(hoop))
            {
                _hoops.Add(hoop);
            }
        }

        private void RemoveHoop(Hoop hoop)
        {
            if (_hoops.Contains(hoop))
            {
                _hoops.Remove(hoop);
            }
        }
    }
}
