using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// Stored fields of one run of a scheduled task: when it started and finished, and its result.
    /// </summary>
    public class ScheduledTaskRunAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDScheduledTaskRun;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDScheduledTaskRun = Value;
        }

        public int IDScheduledTaskRun = int.MinValue;
        public int IDScheduledTask = int.MinValue;
        public DateTime Run = DBEngine.DATETIME_NULL_VALUE;
        public DateTime Finished = DBEngine.DATETIME_NULL_VALUE;
        public int TaskResult = int.MinValue;
    }
}
