/*
 * Popup that shows a localized privacy policy or terms page by loading a URL into its content
 * area. One of the Initialize methods must run before Open. It puts the matching translated string
 * on the title and takes that string's localized value as the URL. Open then starts a
 * WebViewHelper fetch, and Close stops it before the base closes the popup.
 */
using System;
using I2.Loc;
using CalveNor.Shared.Views;
using CalveNor.Shared.ObvaLix;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace CalveNor.OfflineGames.Loader.WebViewPopup
{
    internal class WebViewPopupView : ObvaLixPopupView
    {
        #region Fields

        [FormerlySerializedAs("titleL10n")]
        public Traduzione_UI titleL10nUI;
        [FormerlySerializedAs("content")]
        public RectTransform contentRectTransform;

        [FormerlySerializedAs("PrivacyPolicyL10n")]
        public StringaTradotta privacyPolicyL10n;
        [FormerlySerializedAs("TermsL10n")]
        public StringaTradotta termsL10n;
        public TMP_Text bodyText;

        private string url;

        private WebViewHelper webViewHelper;

        #endregion

        #region ObvaLixPopupView

        internal override void Open()
        {
            base.Open();

            // With no Initialize call the URL stays null, and the popup opens without fetching
            // anything.
            if (url != null && url != "")
            {
                webViewHelper = new WebViewHelper(titleL10nUI, url, contentRectTransform);
                webViewHelper.StartFetchingDataFromURL();
            }
        }

        internal override void Close()
        {
            // Null when Open had no URL, so there is nothing to stop.
            if (webViewHelper != null)
                webViewHelper.StopFetchingDataFromURL();

            base.Close();
        }

        #endregion

        #region Other functions

        internal static void OpenPopup(Action<WebViewPopupView> onOpen)
        {
            PopupManager.instance.OpenPopup(onOpen);
        }

        /// <summary>
        /// The popup shows the text of the term in the player's language.
        /// </summary>
        internal void SetBodyTextTranslated(string term)
        {
            bodyText.text = ScriptLocalization.Get(term);
        }

        internal void InitializePrivacyPolicy()
        {
            titleL10nUI.StringaTradotta = privacyPolicyL10n;
            // The URL is read from the same translated string the title now uses.
            url = titleL10nUI.StringaTradotta.GetValutaAppropriata();
        }

        internal void InitializeTerms()
        {
            titleL10nUI.StringaTradotta = termsL10n;
            url = titleL10nUI.StringaTradotta.GetValutaAppropriata();
        }

        #endregion
    }
}
