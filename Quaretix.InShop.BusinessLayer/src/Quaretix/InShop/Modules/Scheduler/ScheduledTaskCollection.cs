using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// The tasks planned in the scheduler.
    /// </summary>
    public class ScheduledTaskCollection : BasicCollection
    {
        public ScheduledTaskCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName)
        {
            // the scheduler's service writes them: each read goes to the database
            CacheEnabled = false;
        }

        public new ScheduledTask this[int index]
        {
            get { return (ScheduledTask)base[index]; }
        }
    }
}
