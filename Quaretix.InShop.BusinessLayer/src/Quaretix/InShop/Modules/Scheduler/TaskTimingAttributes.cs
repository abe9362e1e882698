/*
 * Holds the stored columns of a task's timing as public fields, keyed by IDTaskTiming through
 * GetPrimaryKey and SetPrimaryKey.
 */
using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// Stored fields of a task's timing; the enums are kept as their int values.
    /// </summary>
    public class TaskTimingAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDTaskTiming;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDTaskTiming = Value;
        }

        public int IDTaskTiming = int.MinValue;
        /// <summary>
        /// Unset dates start as DBEngine.DATETIME_NULL_VALUE and unset numbers as int.MinValue.
        /// </summary>
        public DateTime BaseDateTime = DBEngine.DATETIME_NULL_VALUE;
        /// <summary>
        /// A new timing is disabled until Enabled is set.
        /// </summary>
        public bool Enabled = false;
        public int PeriodUnit = int.MinValue;
        public int Period = int.MinValue;
        public int TimingType = int.MinValue;
        public DateTime RestrictedFrom = DBEngine.DATETIME_NULL_VALUE;
        public DateTime RestrictedTo = DBEngine.DATETIME_NULL_VALUE;
    }
}
