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

        /// <summary>
        /// A click on a link of the text passes that link's ID on; a click elsewhere does nothing.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) {
            TMP_Text text = GetComponent<TMP_Text>();
            int linkIndex = TMP_TextUtilities.FindIntersectingLink(text, eventData.position, null);
            if (linkIndex != -1) {
                OnLinkIDClick(text.textInfo.linkInfo[linkIndex].GetLinkID());
            }
        }
    }
}
