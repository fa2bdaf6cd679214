/*
 * Supplies the local clock time the cross promotion stores as ticks.
 */
using System;

namespace CalveNor.OfflineGames.Api
{
    internal static class TimeServiceRenvevik
    {
        internal static DateTime Now => DateTime.Now;
    }
}
