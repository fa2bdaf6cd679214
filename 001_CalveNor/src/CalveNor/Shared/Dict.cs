namespace CalveNor.Shared
{
    /// <summary>
    /// Shared string constants.
    /// </summary>
    internal static class Dict
    {
        internal const string HTTP = "http://";
        internal const string HTTPS = "https://";
        /// <summary>
        /// The store page; the app id is appended.
        /// </summary>
        internal const string STORE_REVIEW_URL = "market://details?id=";
        /// <summary>
        /// Run in a web view when the page sends a message: sends the page's text back as JSON.
        /// </summary>
        internal const string WEBVIEW_JSON_JS = "Unity.call(JSON.stringify({ text: document.body.innerText }));";
    }
}
