using TMPro;
using UnityEngine;

namespace CalveNor.OfflineGames.Game
{
    /// <summary>
    /// The game view's hint: a message that hides after its time or on a tap.
    /// </summary>
    public class ToastHint : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI text;

        private float hideAt;

        internal bool isShowing => gameObject.activeSelf;

        /// <summary>
        /// A time of zero or less keeps the hint until it is hidden.
        /// </summary>
        internal void Show(string message, float autoHideAfter)
        {
            text.text = message;
            hideAt = autoHideAfter > 0f ? Time.unscaledTime + autoHideAfter : float.MaxValue;
            gameObject.SetActive(true);
        }

        internal void Hide()
        {
            gameObject.SetActive(false);
        }

        private void Update()
        {
            if (Time.unscaledTime >= hideAt)
                Hide();
        }
    }

    /// <summary>
    /// How a hint shows: whether a tap may hide it.
    /// </summary>
    public class ToastOptions
    {
        public bool userHidingDisabled;
    }
}
