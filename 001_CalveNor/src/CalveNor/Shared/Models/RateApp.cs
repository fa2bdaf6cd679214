namespace CalveNor.Shared.Models
{
    /// <summary>
    /// When an app asks for a rating: at most maxRateCount times, and only when ShouldAskNow says so.
    /// </summary>
    internal abstract class RateApp
    {
        internal abstract int maxRateCount { get; }

        private protected abstract bool ShouldAskNow();
    }
}
