/*
 * Carries one log message with its priority, user, text, details, time, target file and kind;
 * every constructor leads to the four-argument one, which fills the defaults.
 */
using System;

namespace Quaretix.InShop.Misc.Logging
{
    /// <summary>
    /// One message for LogObject. Priority: a lower number is more important (0 information,
    /// 1 error, 3 production, 6 debug, 7 action timing); LogObject writes it when Priority is not
    /// above its MinimalMessagePriority.
    /// </summary>
    public class MessageLogRequest
    {
        public MessageLogRequest(int priority, string message)
            : this(priority, 0, message, null)
        {
        }

        public MessageLogRequest(int priority, int userID, string message)
            : this(priority, userID, message, null)
        {
        }

        public MessageLogRequest(int priority, int userID, string message, string details)
        {
            Priority = priority;
            UserID = userID;
            Message = message;
            Details = details;
            // The time is taken at construction, so a message built early and written later keeps
            // its creation time; the six-argument constructor overrides it.
            Time = DateTime.Now;
            LogFileID = LogFileIdentifier.BusinessLayer;
            RequestType = LogRequestType.ltDebug;
        }

        /// <summary>
        /// LogObject.FinishAction uses this to rebuild a timed action with its start time, file and
        /// kind; it sets UserID afterwards, since this constructor leaves it 0.
        /// </summary>
        public MessageLogRequest(LogFileIdentifier logFileID, int priority, string message, string details, DateTime time, LogRequestType requestType)
            : this(priority, 0, message, details)
        {
            LogFileID = logFileID;
            Time = time;
            RequestType = requestType;
        }

        public int Priority { get; set; }

        public int UserID { get; set; }

        public string Message { get; set; }

        public string Details { get; set; }

        public DateTime Time { get; set; }

        public LogFileIdentifier LogFileID { get; set; }

        public LogRequestType RequestType { get; set; }
    }
}
