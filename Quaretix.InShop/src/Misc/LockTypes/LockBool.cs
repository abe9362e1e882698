using System.Threading;

namespace Quaretix.InShop.Misc.LockTypes
{
    /// <summary>
    /// A bool shared between threads; reads and writes are atomic and never cached.
    /// </summary>
    public class LockBool
    {
        private int _value;

        public LockBool(bool value)
        {
            _value = value ? 1 : 0;
        }

        public bool Bool
        {
            get { return Volatile.Read(ref _value) != 0; }
            set { Volatile.Write(ref _value, value ? 1 : 0); }
        }

        /// <summary>
        /// Sets the new value and returns the previous one.
        /// </summary>
        public bool Change(bool value)
        {
            return Interlocked.Exchange(ref _value, value ? 1 : 0) != 0;
        }
    }
}
