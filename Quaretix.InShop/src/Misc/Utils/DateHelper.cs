using System;

namespace Quaretix.InShop.Misc.Utils
{
    /// <summary>
    /// Durations as ticks (e.g. for cache expirations given in ticks).
    /// </summary>
    public static class DateHelper
    {
        public static long GetTicksFromMinutes(double minutes)
        {
            return TimeSpan.FromMinutes(minutes).Ticks;
        }

        public static long GetTicksFromHours(double hours)
        {
            return TimeSpan.FromHours(hours).Ticks;
        }
    }
}
