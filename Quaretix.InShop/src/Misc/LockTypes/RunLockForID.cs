using System.Collections.Generic;
using System.Threading.Tasks;

namespace Quaretix.InShop.Misc.LockTypes
{
    /// <summary>
    /// One RunLock per id: runners on the same id go one at a time, runners on different ids at once.
    /// </summary>
    public class RunLockForID
    {
        private readonly Dictionary<long, RunLock> _locks = new Dictionary<long, RunLock>();

        private RunLock GetLock(long id)
        {
            lock (_locks)
            {
                RunLock runLock;
                if (!_locks.TryGetValue(id, out runLock))
                    _locks[id] = runLock = new RunLock();
                return runLock;
            }
        }

        /// <summary>
        /// Waits at most timeout milliseconds for the lock of the id.
        /// </summary>
        public Task<bool> TryLockAsync(long id, int timeout)
        {
            return GetLock(id).TryLockAsync(timeout);
        }

        public void Unlock(long id)
        {
            GetLock(id).Unlock();
        }
    }
}
