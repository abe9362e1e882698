/*
 * Exposes one stored scheduled task as a business object over a ScheduledTaskAttributes instance.
 * Each scalar getter calls CheckAttributes with its field's name before reading that field.
 * TaskBase and TaskTiming are resolved through GetPropertyValue from their stored IDs and kept in
 * private fields, and TaskIdent reads through TaskBase.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// A task planned in the scheduler: what runs (TaskBase) and when (TaskTiming), with what the
    /// scheduler keeps of its runs: the last run's time and result and the next planned run.
    /// </summary>
    public class ScheduledTask : BaseBusinessObject
    {
        /// <summary>
        /// Handed to the base class through the Attributes override, so the base class works on
        /// this instance's fields.
        /// </summary>
        private ScheduledTaskAttributes _Attributes = new ScheduledTaskAttributes();
        private TaskBase _TaskBase;
        private TaskTiming _TaskTiming;

        /// <summary>
        /// Gives the base class this object's attributes instance.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public ScheduledTask(BusinessCore inBusinessCore) : base(inBusinessCore) { }

        public ScheduledTask(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        public ScheduledTask(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        public int IDScheduledTask
        {
            get
            {
                CheckAttributes("IDScheduledTask");
                return _Attributes.IDScheduledTask;
            }
        }

        public int IDTaskBase
        {
            get
            {
                CheckAttributes("IDTaskBase");
                return _Attributes.IDTaskBase;
            }
        }

        public int IDTaskTiming
        {
            get
            {
                CheckAttributes("IDTaskTiming");
                return _Attributes.IDTaskTiming;
            }
        }

        public TaskBase TaskBase
        {
            // The cached object and IDTaskBase go to GetPropertyValue, and its result is written
            // back into _TaskBase, so each later read passes the last value returned.
            get { return _TaskBase = (TaskBase)GetPropertyValue("TaskBase", _TaskBase, IDTaskBase); }
        }

        public TaskTiming TaskTiming
        {
            // Same pattern as TaskBase, keyed by IDTaskTiming and cached in _TaskTiming.
            get { return _TaskTiming = (TaskTiming)GetPropertyValue("TaskTiming", _TaskTiming, IDTaskTiming); }
        }

        /// <summary>
        /// The identifier of the task that runs (its TaskBase's).
        /// </summary>
        public string TaskIdent
        {
            // Reads through the TaskBase property, so the first use may resolve the TaskBase
            // object.
            get { return TaskBase.TaskIdent; }
        }

        public string Name
        {
            get
            {
                CheckAttributes("Name");
                return _Attributes.Name;
            }
        }

        /// <summary>
        /// Until a value is stored, this holds DBEngine.DATETIME_NULL_VALUE, the attributes
        /// default.
        /// </summary>
        public DateTime LastRunTime
        {
            get
            {
                CheckAttributes("LastRunTime");
                return _Attributes.LastRunTime;
            }
        }

        public DateTime NextPlannedTime
        {
            get
            {
                CheckAttributes("NextPlannedTime");
                return _Attributes.NextPlannedTime;
            }
        }

        /// <summary>
        /// The result of the last run; (TaskRunResultEnum)int.MinValue before the first.
        /// </summary>
        public TaskRunResult LastResult
        {
            get
            {
                CheckAttributes("LastResult");
                // A new TaskRunResult is built on every read, so two reads never return the same
                // instance.
                return new TaskRunResult((TaskRunResultEnum)_Attributes.LastResult);
            }
        }
    }
}
