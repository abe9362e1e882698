/*
 * Exposes the stored schedule of a task as read-write properties over one TaskTimingAttributes
 * record, which the Attributes override shares with the base business object. Getters call
 * CheckAttributes with the property name before returning the field; setters store whatever
 * SetAttrribute returns for the field passed by reference. PeriodUnit and TimingType are converted
 * between their enums and the int fields in both directions.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// When a scheduled task runs: from BaseDateTime every Period PeriodUnits while Enabled; with
    /// TimingType TimeRestriction not between RestrictedFrom and RestrictedTo (times of day).
    /// </summary>
    public class TaskTiming : BaseBusinessObject
    {
        /// <summary>
        /// The only record behind these properties; the base class reaches the same instance
        /// through Attributes.
        /// </summary>
        private TaskTimingAttributes _Attributes = new TaskTimingAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public TaskTiming(BusinessCore inBusinessCore) : base(inBusinessCore) { }

        public TaskTiming(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        public TaskTiming(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        public DateTime BaseDateTime
        {
            get
            {
                CheckAttributes("BaseDateTime");
                return _Attributes.BaseDateTime;
            }
            set { _Attributes.BaseDateTime = SetAttrribute(ref _Attributes.BaseDateTime, value); }
        }

        public bool Enabled
        {
            get
            {
                CheckAttributes("Enabled");
                return _Attributes.Enabled;
            }
            set { _Attributes.Enabled = SetAttrribute(ref _Attributes.Enabled, value); }
        }

        public PeriodUnitEnum PeriodUnit
        {
            get
            {
                CheckAttributes("PeriodUnit");
                // A stored int with no matching PeriodUnitEnum member, such as the initial
                // int.MinValue, still casts and comes back as that number.
                return (PeriodUnitEnum)_Attributes.PeriodUnit;
            }
            // Converted to int before SetAttrribute, so the field keeps the enum's numeric value.
            set { _Attributes.PeriodUnit = SetAttrribute(ref _Attributes.PeriodUnit, (int)value); }
        }

        public int Period
        {
            get
            {
                CheckAttributes("Period");
                return _Attributes.Period;
            }
            // Period is not checked here; zero, negative or int.MinValue values are stored as
            // given.
            set { _Attributes.Period = SetAttrribute(ref _Attributes.Period, value); }
        }

        public TimingTypeEnum TimingType
        {
            get
            {
                CheckAttributes("TimingType");
                return (TimingTypeEnum)_Attributes.TimingType;
            }
            set { _Attributes.TimingType = SetAttrribute(ref _Attributes.TimingType, (int)value); }
        }

        public DateTime RestrictedFrom
        {
            get
            {
                CheckAttributes("RestrictedFrom");
                return _Attributes.RestrictedFrom;
            }
            set { _Attributes.RestrictedFrom = SetAttrribute(ref _Attributes.RestrictedFrom, value); }
        }

        public DateTime RestrictedTo
        {
            get
            {
                CheckAttributes("RestrictedTo");
                return _Attributes.RestrictedTo;
            }
            // RestrictedFrom and RestrictedTo are set independently; nothing here checks their
            // order.
            set { _Attributes.RestrictedTo = SetAttrribute(ref _Attributes.RestrictedTo, value); }
        }
    }
}
