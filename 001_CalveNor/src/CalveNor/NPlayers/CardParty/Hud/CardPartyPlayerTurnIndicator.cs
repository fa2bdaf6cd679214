using DG.Tweening;
using CalveNor.NPlayers.CardParty.Core;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.NPlayers.CardParty.Hud
{
    /// <summary>
    /// Indicates the current player turn
    /// </summary>
    /// <remarks>
    /// There must really be only one instance of this script
    /// </remarks>
    public class CardPartyPlayerTurnIndicator : MonoBehaviour
    {
        /// Move to a player
        public void MoveTo(CpPlayerId playerId, CpPlayDirection direction)
        {
            // Delta is taken from the previous player before it is overwritten, so the wheel spins
            // from where it actually stands.
            var deltaRotation = DeltaRotationFor(_currentPlayer, playerId, direction);
            _currentPlayer = playerId;
            // Kills any running move so two additive rotations never stack and overshoot the
            // target angle.
            transform.DOKill(TweenId);
            // Rotation is additive, so the wheel keeps turning one way; e.g. Bot1 (-45) to Bot2
            // (-135) clockwise gives (90+360)%360 = 90, times -1 = -90.
            transform.DOLocalRotate(Vector3.forward * deltaRotation, _moveDuration, RotateMode.LocalAxisAdd)
                .SetId(TweenId);
        }

        /// Show the indicator directly at a player
        public void ShowAt(CpPlayerId playerId)
        {
            _currentPlayer = playerId;
            transform.DOKill(TweenId);
            SetRotation(RotationFor(playerId));
        }

        /// Indicate the first turn and put the indicator at starting position
        public void FirstTurnShowAt(CpPlayerId playerId, CpPlayDirection direction)
        {
            _currentPlayer = playerId;
            // Starts 11 degrees back against the play direction, so the indicator sits just short
            // of the first player.
            SetRotation(RotationFor(playerId) - RotationDirectionFor(direction) * 11f);
            transform.DOKill(TweenId);
            _transition.SetStartState();
        }

        /// Hide the indicator
        public void Hide()
        {
            transform.DOKill(TweenId);
            _transition.TweenOut();
        }

        /// Directly set the rotation of the image, bypassing the wheel.
        private void SetRotation(float zRotation)
        {
            // Only z is replaced, keeping any x/y tilt set on the object.
            var localRotation = transform.localEulerAngles;
            localRotation.z = zRotation;
            transform.localEulerAngles = localRotation;
        }

        /// Return the rotation for the given player
        public static float RotationFor(CpPlayerId playerId)
        {
            switch (playerId.Index)
            {
                case CpPlayerId.Bot1: return -45f;
                case CpPlayerId.Bot2: return -135f;
                case CpPlayerId.Bot3: return 135f;
                case CpPlayerId.Bot4: return 45f;
                // Any player without its own case, including a human seat, points at 0 degrees.
                default:
                    return 0f;
            }
        }

        /// Offset of the direction
        private static float RotationDirectionFor(CpPlayDirection direction) =>
            direction == CpPlayDirection.Forwards ? -1f : 1f;

        /// Delta angle between two players
        static float DeltaRotationFor(CpPlayerId fromId, CpPlayerId toId, CpPlayDirection direction) =>
            (RotationDirectionFor(direction) * (RotationFor(toId) - RotationFor(fromId)) + 360f) % 360f * RotationDirectionFor(direction);

#pragma warning disable CS0649

        [SerializeField] private float _moveDuration;
        [SerializeField] private AnimationCurve _moveCurve;
        [SerializeField] private JTransition _transition;

        #pragma warning restore CS0649

        private CpPlayerId _currentPlayer;

        /// <summary>
        /// Shared id lets DOKill stop only this indicator's rotation tweens and leave other tweens
        /// on the transform running.
        /// </summary>
        private const int TweenId = 29462850;
    }
}
