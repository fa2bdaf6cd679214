/*
 * Follows a target transform at a fixed offset in LateUpdate, after other updates have moved it,
 * and stays put while no target is set. A tap whose tag matches this camera's id through ID()
 * becomes that player's jump on the controller set in Init.
 */
using UnityEngine;

namespace CalveNor.TwoPlayers.FlappyDunk
{
    public class CameraController : MonoBehaviour
    {
        [SerializeField] private Touchable _touchArea;

        private ControllerFlappyDunk _controller;
        private int _id;
        private Transform _target;

        public Touchable TouchArea => _touchArea;

        public void Init(ControllerFlappyDunk controller)
        {
            _controller = controller;
        }

        public void SetTarget(int id, Transform target, Vector3 offset)
        {
            _id = id;
            _target = target;

            SetOffset(offset);
        }

        /// <summary>
        /// Changes only the target; the player id and offset stay as they were.
        /// </summary>
        public void SetTarget(Transform target)
        {
            _target = target;
        }

        private Vector3 _offset;

        public void SetOffset(Vector3 offset)
        {
            _offset = offset;
        }

        private void OnTap(Tocco touch)
        {
            if (_id.ID() != touch.tag)
            {
                return;
            }

            _controller.InputJump(_id);
        }

        private void LateUpdate()
        {
            if (_target is null)
            {
                return;
            }

            transform.position = _target.position + _offset;
        }
    }
}
