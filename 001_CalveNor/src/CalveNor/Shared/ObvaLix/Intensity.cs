namespace CalveNor.ObvaLix.Models
{
    internal static class Intensity
    {
        /// <summary>
        /// Cleared when the loader cover fades in or out.
        /// </summary>
        internal static bool EJECTION_SEAT;
    }
}
