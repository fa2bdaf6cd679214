namespace CalveNor.Shared.Views {
    using TMPro;
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    /// Unity adds a TMP_Text to the object if missing, so link lookups have text to inspect.
    /// </summary>
    [RequireComponent(typeof(TMP_Text))]
    internal abstract class AbstractHyperlinkHandler : MonoBehaviour, IPointerClickHandler {
        /// <summary>
        /// Receives the ID of the clicked link.
        /// </summary>
        internal abstract void OnLinkIDClick(string linkID);

        public void OnPointerClick(PointerEventData eventData) {
        }
    }
}
