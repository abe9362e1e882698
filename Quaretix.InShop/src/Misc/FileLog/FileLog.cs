using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.Misc.FileLog
{
    /// <summary>
    /// A text log file: each line gets its time; lines below the log's priority are dropped. Lines
    /// are cached and written every flush interval, when more than MaxCachedLines wait, and on
    /// Flush/Dispose. A file grown past its maximum size is moved to "&lt;name&gt;.old" and started
    /// anew.
    /// </summary>
    public class FileLog : ILogger, IDisposable
    {
        public const long DEF_MAX_LOG_SIZE = 5000000;

        private readonly string _path;
        private readonly LoggingPriority _priority;
        private readonly long _maxSize;
        private readonly List<string> _lines = new List<string>();
        private readonly Timer _timer;

        public int MaxCachedLines = 100;

        /// <param name="path">the log file</param>
        /// <param name="flushInterval">milliseconds between writes of the cached lines</param>
        /// <param name="priority">the least priority written</param>
        /// <param name="maxSize">the size in bytes past which the file is started anew</param>
        public FileLog(string path, int flushInterval, LoggingPriority priority, long maxSize)
        {
            _path = path;
            _priority = priority;
            _maxSize = maxSize;
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            _timer = new Timer(state => Flush(), null, flushInterval, flushInterval);
        }

        public void Write(string message)
        {
            Write(message, LoggingPriority.HIGH);
        }

        public void Write(string message, Exception exception)
        {
            Write(message + Environment.NewLine + exception, LoggingPriority.HIGH);
        }

        public void LogException(Exception exception)
        {
            Write(exception.Message, exception);
        }

        public void LogException(Exception exception, string message)
        {
            Write(message, exception);
        }

        public void Write(string message, LoggingPriority priority)
        {
            if (priority < _priority)
                return;
            bool flush;
            lock (_lines)
            {
                _lines.Add(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\t" + message);
                flush = _lines.Count > MaxCachedLines;
            }
            if (flush)
                Flush();
        }

        public void Flush()
        {
            lock (_lines)
            {
                if (_lines.Count == 0)
                    return;
                FileInfo file = new FileInfo(_path);
                if (_maxSize > 0 && file.Exists && file.Length > _maxSize)
                {
                    string old = _path + ".old";
                    if (File.Exists(old))
                        File.Delete(old);
                    File.Move(_path, old);
                }
                File.AppendAllLines(_path, _lines);
                _lines.Clear();
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Stops the timer; with flush the cached lines are written first.
        /// </summary>
        public void Dispose(bool flush)
        {
            _timer.Dispose();
            if (flush)
                Flush();
        }
    }
}
