using System;

namespace Quaretix.InShop.Misc.Logging
{
    /// <summary>
    /// Writes an exception to a logger, with a message when given.
    /// </summary>
    public static class LoggerExtensions
    {
        public static void LogException(this ILogger logger, Exception exception)
        {
            logger.Write(exception.Message, exception);
        }

        public static void LogException(this ILogger logger, Exception exception, string message)
        {
            logger.Write(message, exception);
        }
    }
}
