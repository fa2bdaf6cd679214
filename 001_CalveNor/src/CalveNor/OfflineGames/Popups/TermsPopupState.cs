using System;

namespace CalveNor.OfflineGames.Popups
{
    /// <summary>
    /// What the loader opens the terms popup with, and where the user's answer goes.
    /// </summary>
    internal static class TermsPopupState
    {
        internal enum State
        {
            IsAgeAbove16,
        }

        internal class TwisterState
        {
            internal readonly State state;
            internal readonly Action<bool> onResponse;

            internal TwisterState(State state, Action<bool> onResponse)
            {
                this.state = state;
                this.onResponse = onResponse;
            }
        }
    }
}
