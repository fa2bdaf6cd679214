/*
 * Opens a web address through Application.OpenURL. ApriLink uses url unless diversificaUrl is set,
 * in which case the platform decides which address is used.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ApriLinkUrl : MonoBehaviour
{
    [EnableIf("!diversificaUrl", false)]
    public string url;
    [HeaderAttribute("Spunta se vuoi differenziare tra Android e iOS")]
    public bool diversificaUrl;
    [EnableIf("diversificaUrl", false)]
    public string urlAndroid;
    [EnableIf("diversificaUrl", false)]
    public string urlIOS;

    public void ApriLink()
    {
        // An iPhone player gets urlIOS; every other platform, the editor included, gets
        // urlAndroid.
        if (!diversificaUrl)
            OpenUrl(url);
        else
            OpenUrl(Application.platform == RuntimePlatform.IPhonePlayer ? urlIOS : urlAndroid);
    }

    private void OpenUrl(string url)
        => Application.OpenURL(url);
}
