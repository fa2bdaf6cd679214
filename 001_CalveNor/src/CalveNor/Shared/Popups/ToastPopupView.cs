/*
 * Shows a short message popup that closes itself after showDuration seconds; the static ShowToast
 * overloads open it through PopupManager and set the text in the open callback.
 */
namespace CalveNor.Shared.Popups
{
    using System.Collections;
    using ObvaLix;
    using Views;
    using TMPro;
    using UnityEngine;

    internal class ToastPopupView : ObvaLixPopupView
    {
        [SerializeField] private TMP_Text text = null;
        [SerializeField] private float showDuration = 2;

        /// <summary>
        /// Each opening starts its own timer coroutine, which calls Close once showDuration has
        /// elapsed.
        /// </summary>
        internal override void Open()
        {
            base.Open();
            StartCoroutine(WaitAndCloseCo());
        }

        private IEnumerator WaitAndCloseCo()
        {
            yield return new WaitForSeconds(showDuration);
            Close();
        }

        /// <summary>
        /// Converts the value with ToString and reuses the string overload.
        /// </summary>
        internal static void ShowToast(StringaTradotta stringaTradotta)
        {
            ShowToast(stringaTradotta.ToString());
        }

        internal static void ShowToast(string message)
        {
            PopupManager.instance.OpenPopup<ToastPopupView>(popup => popup.text.text = message);
        }
    }
}
