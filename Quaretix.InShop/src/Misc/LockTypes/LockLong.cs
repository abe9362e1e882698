/*
 * Holds a long that many threads may read and change at once: every read, write and change goes
 * through Interlocked, so no update is lost and a 64-bit read is never torn.
 */
using System.Threading;

namespace Quaretix.InShop.Misc.LockTypes
{
    /// <summary>
    /// A counter shared between threads, e.g. of running calculations.
    /// </summary>
    public class LockLong
    {
        protected long _value;

        public LockLong()
        {
        }

        public LockLong(long value)
        {
            _value = value;
        }

        public long Long
        {
            get { return Interlocked.Read(ref _value); }
            set { Interlocked.Exchange(ref _value, value); }
        }

        public int Int
        {
            get { return (int)Long; }
        }

        /// <summary>
        /// Adds value (a negative one subtracts) and returns the sum after the add, e.g. 5 then
        /// Add(3) returns 8.
        /// </summary>
        public long Add(long value)
        {
            return Interlocked.Add(ref _value, value);
        }

        public long Inc()
        {
            return Interlocked.Increment(ref _value);
        }

        public long Dec()
        {
            return Interlocked.Decrement(ref _value);
        }

        public bool IsZero()
        {
            return Interlocked.Read(ref _value) == 0;
        }
    }
}
