/*
 * Exposes a static, assignable callback through which error messages can be reported.
 */
namespace CalveNor.NPlayers.CardParty
{
    using System;

    public static class CardParty
    {
        public static Action<string> ReportError;
    }
}
