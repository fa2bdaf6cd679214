namespace CalveNor.Shared.Popups
{
    using System.Collections;
    using ObvaLix;
    using TMPro;
    using UnityEngine;

    internal class ToastPopupView : ObvaLixPopupView
    {
        [SerializeField] private TMP_Text text = null;
        [SerializeField] private float showDuration = 2;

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

        internal static void ShowToast(StringaTradotta stringaTradotta)
        {
            ShowToast(stringaTradotta.ToString());
        }

        internal static void ShowToast(string message)
        {
            UIManager.Instance.ShowGenericPopup<ToastPopupView>(popup => popup.text.text = message);
        }
    }
}
