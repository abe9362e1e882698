using System.Threading;
using System.Threading.Tasks;

namespace Quaretix.InShop.Misc.LockTypes
{
    /// <summary>
    /// A lock that lets one runner in at a time, tried with a timeout, usable across awaits (it is
    /// not bound to a thread and not reentrant). Whoever got it calls Unlock.
    /// </summary>
    public class RunLock
    {
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Takes the lock only if it is free now.
        /// </summary>
        public bool TryLock()
        {
            return _semaphore.Wait(0);
        }

        /// <summary>
        /// Waits at most timeout milliseconds for the lock.
        /// </summary>
        public bool TryLock(int timeout)
        {
            return _semaphore.Wait(timeout);
        }

        public Task<bool> TryLockAsync(int timeout)
        {
            return _semaphore.WaitAsync(timeout);
        }

        public void Unlock()
        {
            _semaphore.Release();
        }
    }
}
