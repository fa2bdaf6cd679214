using System.Collections;
using CalveNor.Shared.ObvaLix;
using CalveNor.Shared.Views;
using UnityEngine;

namespace CalveNor.OfflineGames.Popups
{
    /// <summary>
    /// The terms and consent popup the loader shows before the ads start. Once accepted it is not
    /// shown again.
    /// </summary>
    internal class TermsPopupView : ObvaLixPopupView
    {
        private const string ACCEPTED_PREF = "termsAccepted";

        private TermsPopupState.TwisterState twisterState;

        /// <summary>
        /// Answers at once when the terms were accepted before; otherwise ends when the popup has
        /// closed.
        /// </summary>
        internal static IEnumerator OpenByTwisterAndWaitForClosedCo(TermsPopupState.TwisterState twisterState)
        {
            if (PlayerPrefs.GetInt(ACCEPTED_PREF, 0) == 1)
            {
                twisterState.onResponse(true);
                yield break;
            }
            // The popup opens once its container has handed it to the manager.
            yield return new WaitUntil(() => PopupManager.instance.GetPopupView<TermsPopupView>(true) != null);
            yield return PopupManager.instance.OpenAndWaitForPopupCo<TermsPopupView>(popupView => popupView.twisterState = twisterState);
        }

        public void AcceptPressed()
        {
            PlayerPrefs.SetInt(ACCEPTED_PREF, 1);
            PlayerPrefs.Save();
            Close();
            twisterState.onResponse(true);
        }
    }
}
