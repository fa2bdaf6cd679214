/*
 * Shows a URL in a native WebViewObject placed over a RectTransform's screen area. A new
 * GameObject holds the view, its margins are set from the rect's screen corners, and Close
 * destroys it.
 */
using UnityEngine;

namespace CalveNor.Shared.Views
{
    public class WebViewHelper
    {
        private GameObject webViewGameObject;
        private WebViewObject webViewObject;

        private Traduzione_UI title;
        private string url;
        private RectTransform contentRectTransform;

        /// <summary>
        /// A helper for one page: the url shown over the content rect, under the given title.
        /// </summary>
        internal WebViewHelper(Traduzione_UI title, string url, RectTransform contentRectTransform)
        {
            this.title = title;
            this.url = url;
            this.contentRectTransform = contentRectTransform;
        }

        internal void StartFetchingDataFromURL()
        {
            OpenWebView(contentRectTransform, url);
        }

        internal void StopFetchingDataFromURL()
        {
            Close();
        }

        /// <summary>
        /// Any previous view is destroyed first, so each helper holds at most one.
        /// </summary>
        internal void OpenWebView(RectTransform contentRectTransform, string url)
        {
            if (webViewGameObject != null)
            {
                Close();
            }
            webViewGameObject = new GameObject("WebViewObject");

            webViewObject = webViewGameObject.AddComponent<WebViewObject>();
            // Messages from the page go to HandleMessage. Errors and HTTP errors are ignored, and
            // load start and can-load events are logged.
            webViewObject.Init(
                cb: msg => HandleMessage(msg),
                err: msg => { },
                httpErr: msg => { },
                started: msg => Debug.Log(string.Format("WebView OnLoadStart: {0}", msg)),
                ld: url => Debug.Log(string.Format("WebView OnCanLoad: {0}", url))
            );

            webViewObject.LoadURL(url);
            // With a Screen Space - Overlay canvas this camera is null, and WorldToScreenPoint
            // then treats world positions as screen positions.
            var camera = contentRectTransform.gameObject.GetComponentInParent<Canvas>().worldCamera;
            // Corners 0 to 2 are bottom-left, top-left and top-right, which is enough to bound the
            // whole rectangle.
            Vector3 min = GetPosition(camera, GetRectTransformBounds(camera, contentRectTransform).min);
            Vector3 max = GetPosition(camera, GetRectTransformBounds(camera, contentRectTransform).max);
            // Margins are left, top, right and bottom in pixels, with screen y counted from the
            // bottom. On a 1080x1920 screen, a rect from (100,200) to (980,1700) gives 100, 220,
            // 100 and 200.
            webViewObject.SetMargins((int)min.x, Screen.height - (int)max.y, Screen.width - (int)max.x, (int)min.y);
            webViewObject.SetVisibility(true);
        }

        internal void Close()
        {
            if (webViewObject != null)
            {
                // Destroying the GameObject also removes the WebViewObject component.
                GameObject.Destroy(webViewObject.gameObject);
            }
            webViewObject = null;
            webViewGameObject = null;
        }

        private Bounds GetRectTransformBounds(Camera camera, RectTransform transform)
        {
            var corners = new Vector3[4];
            transform.GetWorldCorners(corners);
            var bounds = new Bounds(corners[0], Vector3.zero);
            bounds.Encapsulate(corners[1]);
            bounds.Encapsulate(corners[2]);
            return bounds;
        }

        private Vector3 GetPosition(Camera camera, Vector3 position)
        {
            return RectTransformUtility.WorldToScreenPoint(camera, position);
        }

        private void HandleMessage(string msg)
        {
            // Every message, whatever its content, makes the page run the same script.
            webViewObject.EvaluateJS(Dict.WEBVIEW_JSON_JS);
        }
    }
}
