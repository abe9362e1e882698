using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// The runs of the scheduled tasks; enumerable as ScheduledTaskRun for LINQ.
    /// </summary>
    public class ScheduledTaskRunCollection : BasicCollection, IEnumerable<ScheduledTaskRun>
    {
        public ScheduledTaskRunCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName)
        {
            // the scheduler's service writes them: each read goes to the database
            CacheEnabled = false;
        }

        public new ScheduledTaskRun this[int index]
        {
            get { return (ScheduledTaskRun)base[index]; }
        }

        IEnumerator<ScheduledTaskRun> IEnumerable<ScheduledTaskRun>.GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }
    }
}
