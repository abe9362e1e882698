using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// Stored fields of a scheduled task: its task and timing, its name and what the scheduler
    /// keeps of its runs (the last run's time and result, the next planned run).
    /// </summary>
    public class ScheduledTaskAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDScheduledTask;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDScheduledTask = Value;
        }

        public int IDScheduledTask = int.MinValue;
        public int IDTaskBase = int.MinValue;
        public int IDTaskTiming = int.MinValue;
        public string Name = string.Empty;
        public DateTime LastRunTime = DBEngine.DATETIME_NULL_VALUE;
        public DateTime NextPlannedTime = DBEngine.DATETIME_NULL_VALUE;
        public int LastResult = int.MinValue;
    }
}
