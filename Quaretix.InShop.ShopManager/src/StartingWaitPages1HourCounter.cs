/*
 * Keeps one DateTime.Now timestamp per served page in a queue, oldest first. IncCounter adds one
 * and Count counts what falls inside the last hour; both first drop older entries under a lock on
 * the queue, so calls from many threads can interleave.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.ShopManager
{
    /// <summary>
    /// How many "service is starting" pages the shop served in the last hour.
    /// </summary>
    public static class StartingWaitPages1HourCounter
    {
        private static readonly TimeSpan Window = TimeSpan.FromHours(1);
        private static readonly Queue<DateTime> _served = new Queue<DateTime>();

        public static void IncCounter()
        {
            lock (_served)
            {
                _served.Enqueue(DateTime.Now);
                while (_served.Peek() < DateTime.Now - Window)
                    _served.Dequeue();
            }
        }

        public static int Count
        {
            get
            {
                lock (_served)
                {
                    // The empty check matters here: after an hour without calls every entry
                    // expires, and Peek on an empty queue would throw.
                    while (_served.Count > 0 && _served.Peek() < DateTime.Now - Window)
                        _served.Dequeue();
                    return _served.Count;
                }
            }
        }
    }
}
