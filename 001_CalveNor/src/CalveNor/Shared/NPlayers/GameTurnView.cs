using System.Collections;
using UnityEngine;

namespace CalveNor.Shared.NPlayers
{
    /// <summary>
    /// Turn banner for one player or team. Its scale and auto-hide delay are set per view in the
    /// inspector.
    /// </summary>
    public class GameTurnView : MonoBehaviour
    {
        [SerializeField] internal Player player;
        [SerializeField] GameObject _turnObject;
        [Header("Turn Configuration")]
        [SerializeField] bool _hideTurnMessage;
        [SerializeField] float _hideTurnMessageAfterSeconds;
        [SerializeField] float _turnObjectScale;

        Transizione _turnAnimation;
        bool _isHiding = false;

        private void Awake()
        {
            _turnAnimation = GetComponent<Transizione>();
        }

        public void Show()
        {
            // A pending auto-hide from an earlier Show is cancelled, so it cannot hide this banner
            // early.
            if (_isHiding)
                StopAllCoroutines();

            // Scale is reapplied on every Show, in case the animation changed it.
            _turnObject.transform.localScale = new Vector3(_turnObjectScale, _turnObjectScale, _turnObjectScale);
            _turnAnimation.Appari();
            _isHiding = false;
            if (_hideTurnMessage)
                StartCoroutine(HideRoutine());
        }

        public void Hide()
        {
            // A pending auto-hide has nothing left to hide.
            if (_isHiding)
                StopAllCoroutines();
            _turnAnimation.Scompari(false);
            _isHiding = false;
        }

        private IEnumerator HideRoutine()
        {
            // The flag stays set while the hide is pending, and Hide clears it.
            _isHiding = true;
            yield return new WaitForSeconds(_hideTurnMessageAfterSeconds);

            Hide();
        }
    }
}
