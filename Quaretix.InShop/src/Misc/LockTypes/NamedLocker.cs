using System.Collections.Concurrent;

namespace Quaretix.InShop.Misc.LockTypes
{
    /// <summary>
    /// One lock object per name, for lock(...) over a name such as a user name.
    /// </summary>
    public class NamedLocker
    {
        private readonly ConcurrentDictionary<string, object> _locks = new ConcurrentDictionary<string, object>();

        public object GetLock(string name)
        {
            return _locks.GetOrAdd(name, n => new object());
        }
    }
}
