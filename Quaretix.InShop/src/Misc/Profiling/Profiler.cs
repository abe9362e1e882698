/*
 * Times profiled blocks of code per key while profiling is on. Profile returns a disposable whose
 * stopwatch starts at once; disposing it adds one call and the elapsed ticks to the shared entry
 * of its key, under a lock on the dictionary. Start clears the entries and turns profiling on, and
 * Stop turns it off without clearing. Save writes a header and the entries, most ticks first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Quaretix.InShop.Misc.Profiling
{
    /// <summary>
    /// Measures how often and how long the code's profiled blocks run: while started, each
    /// `using (Profiler.Profile(this))` adds one call and its time to the entry of the owner's type,
    /// the method and the parameter. Save writes the entries, longest first, as a text table.
    /// Not started, Profile costs nothing.
    /// </summary>
    public static class Profiler
    {
        private class Entry
        {
            public long Calls;
            public long Ticks;
        }

        private class Measure : IDisposable
        {
            private readonly string _key;
            private readonly Stopwatch _watch = Stopwatch.StartNew();

            public Measure(string key)
            {
                _key = key;
            }

            public void Dispose()
            {
                _watch.Stop();
                // Blocks may end on different threads, so every update of the shared dictionary
                // holds this lock.
                lock (_entries)
                {
                    Entry entry;
                    if (!_entries.TryGetValue(_key, out entry))
                        _entries[_key] = entry = new Entry();
                    entry.Calls++;
                    entry.Ticks += _watch.ElapsedTicks;
                }
            }
        }

        private class NoMeasure : IDisposable
        {
            public void Dispose() { }
        }

        private static readonly Dictionary<string, Entry> _entries = new Dictionary<string, Entry>();
        /// <summary>
        /// One shared no-op instance, so Profile allocates nothing while profiling is off.
        /// </summary>
        private static readonly IDisposable _none = new NoMeasure();
        private static volatile bool _active;

        public static bool IsActive
        {
            get { return _active; }
        }

        public static void Start()
        {
            // Each Start drops the totals of the previous run. A measure begun before Stop still
            // adds its time when disposed.
            lock (_entries)
                _entries.Clear();
            _active = true;
        }

        public static void Stop()
        {
            _active = false;
        }

        public static IDisposable Profile(object owner, [CallerMemberName] string method = null, string parameter = null)
        {
            if (!_active)
                return _none;
            // An owner of type A.B with method Load and parameter "x" gives the key "A.B.Load(x)";
            // a null owner gives ".Load(x)".
            string type = owner == null ? string.Empty : owner.GetType().FullName;
            return new Measure(type + "." + method + (parameter == null ? string.Empty : "(" + parameter + ")"));
        }

        public static void Save(string path)
        {
            lock (_entries)
            {
                // Ticks become milliseconds: 25,000,000 ticks at a frequency of 10,000,000 per
                // second give 2500.0.
                File.WriteAllLines(path, new[] { "ms\tcalls\tblock" }.Concat(
                    _entries.OrderByDescending(e => e.Value.Ticks).Select(e =>
                        string.Format("{0:0.0}\t{1}\t{2}", e.Value.Ticks * 1000.0 / Stopwatch.Frequency, e.Value.Calls, e.Key))));
            }
        }
    }
}
