using UnityEngine;

namespace CalveNor.SyviRex
{
    /// <summary>
    /// Saved counts for the hint toasts, one count per token (Toast uses "Toast:" + key).
    /// </summary>
    public class ToastModel
    {
        public readonly TokenCounter numShows = new TokenCounter();

        /// <summary>
        /// A count kept in PlayerPrefs under the token last set; it never goes below zero.
        /// </summary>
        public class TokenCounter
        {
            private string token;

            public void SetToken(string token)
            {
                this.token = token;
            }

            public int Count => PlayerPrefs.GetInt(token, 0);

            public void AddOrSubtractCount(int amount)
            {
                PlayerPrefs.SetInt(token, Mathf.Max(0, Count + amount));
            }
        }
    }
}
