using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Quaretix.InShop.Misc.FileLog
{
    /// <summary>
    /// A text log file: Write caches time-stamped lines and appends them to the file once
    /// MaxCachedLines are cached or flushInterval milliseconds have passed since the last flush. A file
    /// grown past maxLogSize bytes is moved aside to "&lt;file&gt;.old" and started afresh. A Windows
    /// path ("app\Logs\x.log") is taken in this system's form.
    /// </summary>
    public class FileLog
    {
        public const int DEF_MAX_LOG_SIZE = 10 * 1024 * 1024;

        private readonly object _lock = new object();
        private readonly List<string> _lines = new List<string>();
        private readonly string _fileName;
        private readonly int _flushInterval;
        private readonly int _maxLogSize;
        private DateTime _lastFlush = DateTime.Now;

        public FileLog(string fileName, int flushInterval, LoggingPriority priority, int maxLogSize)
        {
            _fileName = fileName.Replace('\\', Path.DirectorySeparatorChar);
            _flushInterval = flushInterval;
            Priority = priority;
            _maxLogSize = maxLogSize;
            MaxCachedLines = 1;
        }

        public LoggingPriority Priority { get; private set; }

        public int MaxCachedLines { get; set; }

        public void Write(string message)
        {
            lock (_lock)
            {
                _lines.Add(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\t" + Priority + "\t" + message);
                if (_lines.Count >= MaxCachedLines || (DateTime.Now - _lastFlush).TotalMilliseconds >= _flushInterval)
                    Flush();
            }
        }

        public void Flush()
        {
            lock (_lock)
            {
                _lastFlush = DateTime.Now;
                if (_lines.Count == 0)
                    return;
                string dir = Path.GetDirectoryName(_fileName);
                if (!string.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);
                FileInfo file = new FileInfo(_fileName);
                if (file.Exists && file.Length > _maxLogSize)
                {
                    File.Delete(_fileName + ".old");
                    File.Move(_fileName, _fileName + ".old");
                }
                File.AppendAllText(_fileName, string.Join(Environment.NewLine, _lines) + Environment.NewLine, Encoding.UTF8);
                _lines.Clear();
            }
        }
    }
}
