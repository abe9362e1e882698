/*
 * Wraps a schedulable task record as a business object whose properties read and write one
 * TaskBaseAttributes instance, shared with the base class through the Attributes override. Getters
 * call CheckAttributes with the property name before returning the field. Setters pass the field
 * by reference to SetAttrribute and store its return value back in that field. The three
 * constructors create a new task, one identified by PrimaryKey, or one built from ObjectData under
 * a property name.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// A task the scheduler can run: its identifier (e.g. "RefreshOrders", "MoneyExchange") and
    /// the parameters it takes (Num1-3, Str1-3; int.MinValue and null mean not given).
    /// </summary>
    public class TaskBase : BaseBusinessObject
    {
        /// <summary>
        /// The single record behind every property; Attributes returns this same instance, so the
        /// base class and the properties work on one copy.
        /// </summary>
        private TaskBaseAttributes _Attributes = new TaskBaseAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public TaskBase(BusinessCore inBusinessCore) : base(inBusinessCore) { }

        public TaskBase(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        public TaskBase(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        public string TaskIdent
        {
            get
            {
                CheckAttributes("TaskIdent");
                return _Attributes.TaskIdent;
            }
            // The ref argument and the assignment target the same field, so the field ends up
            // holding whatever SetAttrribute returns.
            set { _Attributes.TaskIdent = SetAttrribute(ref _Attributes.TaskIdent, value); }
        }

        public int Num1
        {
            get
            {
                CheckAttributes("Num1");
                return _Attributes.Num1;
            }
            // Num1 to Num3 accept any int, negatives included; nothing here checks a range.
            set { _Attributes.Num1 = SetAttrribute(ref _Attributes.Num1, value); }
        }

        public int Num2
        {
            get
            {
                CheckAttributes("Num2");
                return _Attributes.Num2;
            }
            set { _Attributes.Num2 = SetAttrribute(ref _Attributes.Num2, value); }
        }

        public int Num3
        {
            get
            {
                CheckAttributes("Num3");
                return _Attributes.Num3;
            }
            set { _Attributes.Num3 = SetAttrribute(ref _Attributes.Num3, value); }
        }

        public string Str1
        {
            get
            {
                CheckAttributes("Str1");
                return _Attributes.Str1;
            }
            // Any string, null included, is passed on as given; only the field's initial value is
            // empty.
            set { _Attributes.Str1 = SetAttrribute(ref _Attributes.Str1, value); }
        }

        public string Str2
        {
            get
            {
                CheckAttributes("Str2");
                return _Attributes.Str2;
            }
            set { _Attributes.Str2 = SetAttrribute(ref _Attributes.Str2, value); }
        }

        public string Str3
        {
            get
            {
                CheckAttributes("Str3");
                return _Attributes.Str3;
            }
            set { _Attributes.Str3 = SetAttrribute(ref _Attributes.Str3, value); }
        }
    }
}
