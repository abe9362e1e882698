using System;

namespace Quaretix.InShop.Misc.Logging
{
    /// <summary>
    /// A sink for progress and error lines of a long task (an export, a recalculation).
    /// </summary>
    public interface ILogger
    {
        void Write(string message);

        void Write(string message, Exception exception);
    }
}
