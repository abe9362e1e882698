using System;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
    public partial class BaseBusinessObject
    {
        public BusinessCore BusinessCore
        {
            get { return _BusinessCore; }
        }

        /// <summary>
        /// Column prefix of this object's table in its row data.
        /// </summary>
        protected string Prefix
        {
            get { return _Prefix; }
        }

        /// <summary>
        /// Sets an attribute of any type (enums, nullable values ...) like the typed overloads:
        /// a change marks the object as updated and is logged when change logging is on; the
        /// old value is returned when nothing changed. An empty string and null count as equal.
        /// </summary>
        protected T SetAttrribute<T>(ref T Value, T newValue)
        {
            return SetAttrribute<T>(ref Value, newValue, string.Empty);
        }

        protected T SetAttrribute<T>(ref T Value, T newValue, string propName)
        {
            CheckAttributes();
            T RVal = Value;
            if (Value is string && newValue == null && ((string)(object)Value).Length == 0)
                return RVal;
            if (!EqualityComparer<T>.Default.Equals(Value, newValue))
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                RVal = newValue;
                MarkAsUpdated();
                if (GetLogChangesEnabled(propName))
                {
                    PropsSaveInfos.Add(propName, Value);
                }
            }
            return RVal;
        }
    }
}
