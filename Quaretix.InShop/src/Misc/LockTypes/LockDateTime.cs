using System;
using System.Threading;

namespace Quaretix.InShop.Misc.LockTypes
{
    /// <summary>
    /// A DateTime shared between threads; reads and writes are atomic.
    /// </summary>
    public class LockDateTime
    {
        private long _ticks;

        public LockDateTime()
        {
        }

        public LockDateTime(DateTime value)
        {
            _ticks = value.ToBinary();
        }

        public DateTime DateTime
        {
            get { return DateTime.FromBinary(Interlocked.Read(ref _ticks)); }
            set { Interlocked.Exchange(ref _ticks, value.ToBinary()); }
        }
    }
}
