/*
 * Turns clicks on links in the terms text into a web view popup with a translated body. The GDPR
 * link shows "gdpr_guidance" and the California information link shows "ccpa_guidance". Any other
 * link id does nothing.
 */
using CalveNor.OfflineGames.Loader.WebViewPopup;
using CalveNor.Shared.Views;

namespace CalveNor.OfflineGames.Popups
{
    internal class TermsHyperlinkHandler : AbstractHyperlinkHandler
    {
        internal override void OnLinkIDClick(string linkID)
        {
            switch (linkID)
            {
                case TermsUtils.LINKID_GDPR:
                    WebViewPopupView.OpenPopup(popupView =>
                    {
                        popupView.SetBodyTextTranslated("gdpr_guidance");
                    });
                    break;

                case TermsUtils.LINKID_CALIFORNIA_INFORMATION:
                    WebViewPopupView.OpenPopup(popupView =>
                    {
                        popupView.SetBodyTextTranslated("ccpa_guidance");
                    });
                    break;
            }
        }
    }
}
