using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Quaretix.InShop.Misc.Logging
{
    /// <summary>
    /// Writes log messages as tab-separated lines to daily files in its directory, one file per
    /// LogFileIdentifier ("BusinessLayer_20240131.log"). A message is written when its Priority is
    /// not above MinimalMessagePriority.
    /// </summary>
    public class LogObject
    {
        private readonly object _fileLock = new object();
        private readonly ConcurrentDictionary<Guid, Tuple<ActionLogRequest, DateTime>> _actions = new ConcurrentDictionary<Guid, Tuple<ActionLogRequest, DateTime>>();

        /// <summary>
        /// Logs to the Logs folder beside the program.
        /// </summary>
        public LogObject()
            : this(true, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs"))
        {
        }

        public LogObject(bool enabled, string logDirectory)
        {
            Enabled = enabled;
            LogDirectory = logDirectory;
            MinimalMessagePriority = 5;
        }

        public bool Enabled { get; set; }

        public string LogDirectory { get; set; }

        public int MinimalMessagePriority { get; set; }

        /// <summary>
        /// The connection string of the database whose work is logged.
        /// </summary>
        public string ConnectionString { get; set; }

        public bool CanLog(int priority)
        {
            return Enabled && priority <= MinimalMessagePriority;
        }

        /// <summary>
        /// Whether actions of this priority get timed; force times them whatever the priority.
        /// </summary>
        public bool CanLogActions(int priority, bool force)
        {
            return Enabled && (force || priority <= MinimalMessagePriority);
        }

        public void WriteMessage(MessageLogRequest request)
        {
            if (request == null || !CanLog(request.Priority)) return;
            string line = FormatLine(request);
            lock (_fileLock)
            {
                Directory.CreateDirectory(LogDirectory);
                File.AppendAllText(GetFileName(request), line, Encoding.UTF8);
            }
        }

        public Task WriteMessageAsync(MessageLogRequest request)
        {
            WriteMessage(request);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Notes the start of an action; FinishAction with the returned id writes it with its duration.
        /// </summary>
        public Guid StartAction(ActionLogRequest request)
        {
            Guid id = Guid.NewGuid();
            _actions[id] = Tuple.Create(request, DateTime.Now);
            return id;
        }

        public void FinishAction(Guid id)
        {
            Tuple<ActionLogRequest, DateTime> action;
            if (!_actions.TryRemove(id, out action)) return;
            ActionLogRequest request = action.Item1;
            TimeSpan duration = DateTime.Now - action.Item2;
            MessageLogRequest message = new MessageLogRequest(request.LogFileID, request.Priority,
                request.Message + " (" + duration.TotalMilliseconds.ToString("f0") + " ms)", request.Description, action.Item2, request.RequestType);
            message.UserID = request.UserID;
            WriteMessage(message);
        }

        private string GetFileName(MessageLogRequest request)
        {
            return Path.Combine(LogDirectory, request.LogFileID + "_" + request.Time.ToString("yyyyMMdd") + ".log");
        }

        private static string FormatLine(MessageLogRequest request)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(request.Time.ToString("yyyy-MM-dd HH:mm:ss.fff")).Append('\t')
                .Append(request.Priority).Append('\t')
                .Append(request.RequestType).Append('\t')
                .Append(request.UserID).Append('\t')
                .Append(request.Message);
            if (!string.IsNullOrEmpty(request.Details)) sb.Append('\t').Append(request.Details.Replace(Environment.NewLine, " | ").Replace("\n", " | "));
            sb.Append(Environment.NewLine);
            return sb.ToString();
        }
    }
}
