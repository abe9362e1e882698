/*
 * Exposes one recorded run of a scheduled task as read-only properties over a single
 * ScheduledTaskRunAttributes record, which the Attributes override hands to the base business
 * object. Each getter calls CheckAttributes with its own property name before returning the field,
 * and no setters exist here. Duration is derived from the two dates and is not stored.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// One run of a scheduled task: its start (Run), its end (Finished) and its result.
    /// </summary>
    public class ScheduledTaskRun : BaseBusinessObject
    {
        private ScheduledTaskRunAttributes _Attributes = new ScheduledTaskRunAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public ScheduledTaskRun(BusinessCore inBusinessCore) : base(inBusinessCore) { }

        public ScheduledTaskRun(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        public ScheduledTaskRun(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        public DateTime Run
        {
            get
            {
                CheckAttributes("Run");
                return _Attributes.Run;
            }
        }

        public DateTime Finished
        {
            get
            {
                CheckAttributes("Finished");
                return _Attributes.Finished;
            }
        }

        /// <summary>
        /// How long the run took; zero while it has not finished.
        /// </summary>
        public TimeSpan Duration
        {
            // Both Finished and Run go through their getters, so each calls CheckAttributes; e.g.
            // Run 10:00 and Finished 10:05 give five minutes.
            get { return Finished == DBEngine.DATETIME_NULL_VALUE ? TimeSpan.Zero : Finished - Run; }
        }

        public TaskRunResultEnum TaskResult
        {
            get
            {
                CheckAttributes("TaskResult");
                // The result is stored as a number; a value with no matching TaskRunResultEnum
                // member still casts without error.
                return (TaskRunResultEnum)_Attributes.TaskResult;
            }
        }
    }
}
