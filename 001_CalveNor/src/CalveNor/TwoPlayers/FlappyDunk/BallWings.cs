/*
 * Flaps a ball's front and back wings with DOTween, rotating them about the z angles read in
 * Awake, which must run before any flap.
 */
using DG.Tweening;
using UnityEngine;

namespace CalveNor.TwoPlayers.FlappyDunk
{
    public class BallWings : MonoBehaviour
    {
        public GameObject FrontWing;
        public GameObject BackWing;

        public float FlapRotation = 45f;

        private float _frontStartRotation;
        private float _backStartRotation;

        public void Awake()
        {
            _frontStartRotation = FrontWing.transform.eulerAngles.z;
            _backStartRotation = BackWing.transform.eulerAngles.z;
        }

        public void Animate()
        {
            var sequence = DOTween.Sequence();
            sequence.Append(FrontWing.transform.DORotate(new Vector3(0, 0, _frontStartRotation + FlapRotation), 0.1f));
            sequence.Append(FrontWing.transform.DORotate(new Vector3(0, 0, _frontStartRotation), 0.9f));

            // Join ties this to the 0.9 s front return. So the front wing swings out by
            // FlapRotation in 0.1 s, then returns while the back wing swings out in 0.1 s, then
            // the back wing returns over 0.9 s: 1.9 s in all.
            sequence.Join(BackWing.transform.DORotate(new Vector3(0, 0, _backStartRotation + FlapRotation), 0.1f));
            sequence.Append(BackWing.transform.DORotate(new Vector3(0, 0, _backStartRotation), 0.9f));
        }

        private void AnimateOpposingFlap()
        {
            var sequence = DOTween.Sequence();
            sequence.Append(FrontWing.transform.DORotate(new Vector3(0, 0, _frontStartRotation - 45), 0.25f));
            sequence.Append(FrontWing.transform.DORotate(new Vector3(0, 0, _frontStartRotation), 0.25f));

            sequence.Join(BackWing.transform.DORotate(new Vector3(0, 0, _backStartRotation + 45), 0.25f));
            sequence.Append(BackWing.transform.DORotate(new Vector3(0, 0, _backStartRotation), 0.25f));
        }
    }
}
