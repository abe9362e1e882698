/*
 * PropertyBase is a business object over one PropertyBaseAttributes record that holds the type,
 * the date and number ranges, the steps, the charges and the default values of a property. Every
 * property getter except IDPropertyBase first calls CheckAttributes with its own name. Each value
 * setter writes through SetAttrribute, passing the field by ref and the same name string. The
 * default text value is resolved from IDDefaultPropertyTextValue and cached in a field. The
 * collection of text values is built on first access and saved after the property's own
 * attributes.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue;
using Quaretix.InShop.MicroCore.Catalogue.Properties;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Base definition of a property: type, ranges, steps, charges and defaults.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("PropertyBase, ID: {IDPropertyBase}, Type: {Type}")]
    public class PropertyBase : BaseBusinessObject
    {
        #region Basic properties

        /// <summary>
        /// The one record behind all public properties; the base class reaches it through the
        /// Attributes override below, so it sees the values read and written here.
        /// </summary>
        private PropertyBaseAttributes _Attributes = new PropertyBaseAttributes();
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// Unlike the other getters, this one skips CheckAttributes and reads the key straight from
        /// the record.
        /// </summary>
        public int IDPropertyBase
        {
            get { return _Attributes.IDPropertyBase; }
        }

        /// <summary>
        /// Cached default text value; it is loaded on first read through
        /// IDDefaultPropertyTextValue.
        /// </summary>
        private PropertyTextValue _DefaultPropertyTextValue = null;

        /// <summary>
        /// Stored as a 16-bit integer; the generic argument Int16 on the setter must match the
        /// field's type for the ref parameter to compile.
        /// </summary>
        public short Type
        {
            get
            {
                CheckAttributes("Type");
                return _Attributes.Type;
            }
            set
            {
                // The result of SetAttrribute is assigned back to the same field that was also
                // passed by ref, so the stored value is whatever the helper returns.
                _Attributes.Type = SetAttrribute<Int16>(
                    ref _Attributes.Type,
                    value,
                    "Type"
                    );
            }
        }


        /// <summary>
        /// The interval and charge values are stored and read only here; their use lies outside
        /// this class.
        /// </summary>
        public double IntervalStep
        {
            get
            {
                CheckAttributes("IntervalStep");
                return _Attributes.IntervalStep;
            }
            set
            {
                _Attributes.IntervalStep = SetAttrribute<Double>(
                    ref _Attributes.IntervalStep,
                    value,
                    "IntervalStep"
                    );
            }
        }

        public double IntervalStepExtraCharge
        {
            get
            {
                CheckAttributes("IntervalStepExtraCharge");
                return _Attributes.IntervalStepExtraCharge;
            }
            set
            {
                _Attributes.IntervalStepExtraCharge = SetAttrribute<Double>(
                    ref _Attributes.IntervalStepExtraCharge,
                    value,
                    "IntervalStepExtraCharge"
                    );
            }
        }

        public double InitialCharge
        {
            get
            {
                CheckAttributes("InitialCharge");
                return _Attributes.InitialCharge;
            }
            set
            {
                _Attributes.InitialCharge = SetAttrribute<Double>(
                    ref _Attributes.InitialCharge,
                    value,
                    "InitialCharge"
                    );
            }
        }

        /// <summary>
        /// DateFrom and DateTo are set independently; nothing in this class compares them or keeps
        /// them in order.
        /// </summary>
        public DateTime DateFrom
        {
            get
            {
                CheckAttributes("DateFrom");
                return _Attributes.DateFrom;
            }
            set
            {
                _Attributes.DateFrom = SetAttrribute<DateTime>(
                    ref _Attributes.DateFrom,
                    value,
                    "DateFrom"
                    );
            }
        }

        public DateTime DateTo
        {
            get
            {
                CheckAttributes("DateTo");
                return _Attributes.DateTo;
            }
            set
            {
                _Attributes.DateTo = SetAttrribute<DateTime>(
                    ref _Attributes.DateTo,
                    value,
                    "DateTo"
                    );
            }
        }

        /// <summary>
        /// A double, unlike the DateTime bounds it sits next to; this class gives it no unit and
        /// never combines it with DateFrom or DateTo.
        /// </summary>
        public double DateStep
        {
            get
            {
                CheckAttributes("DateStep");
                return _Attributes.DateStep;
            }
            set
            {
                _Attributes.DateStep = SetAttrribute<Double>(
                    ref _Attributes.DateStep,
                    value,
                    "DateStep"
                    );
            }
        }

        /// <summary>
        /// NumberFrom, NumberTo, NumberStep and DefaultNumber are stored as given; no setter here
        /// checks one against another or limits the range.
        /// </summary>
        public double NumberFrom
        {
            get
            {
                CheckAttributes("NumberFrom");
                return _Attributes.NumberFrom;
            }
            set
            {
                _Attributes.NumberFrom = SetAttrribute<Double>(
                    ref _Attributes.NumberFrom,
                    value,
                    "NumberFrom"
                    );
            }
        }

        public double NumberTo
        {
            get
            {
                CheckAttributes("NumberTo");
                return _Attributes.NumberTo;
            }
            set
            {
                _Attributes.NumberTo = SetAttrribute<Double>(
                    ref _Attributes.NumberTo,
                    value,
                    "NumberTo"
                    );
            }
        }

        public double NumberStep
        {
            get
            {
                CheckAttributes("NumberStep");
                return _Attributes.NumberStep;
            }
            set
            {
                _Attributes.NumberStep = SetAttrribute<Double>(
                    ref _Attributes.NumberStep,
                    value,
                    "NumberStep"
                    );
            }
        }

        /// <summary>
        /// The default date is not compared with DateFrom or DateTo anywhere in this class.
        /// </summary>
        public DateTime DefaultDate
        {
            get
            {
                CheckAttributes("DefaultDate");
                return _Attributes.DefaultDate;
            }
            set
            {
                _Attributes.DefaultDate = SetAttrribute<DateTime>(
                    ref _Attributes.DefaultDate,
                    value,
                    "DefaultDate"
                    );
            }
        }

        public double DefaultNumber
        {
            get
            {
                CheckAttributes("DefaultNumber");
                return _Attributes.DefaultNumber;
            }
            set
            {
                _Attributes.DefaultNumber = SetAttrribute<Double>(
                    ref _Attributes.DefaultNumber,
                    value,
                    "DefaultNumber"
                    );
            }
        }

        /// <summary>
        /// The getter and setter follow the same pattern as the other attributes, with Boolean as
        /// the generic argument.
        /// </summary>
        public bool DefaultBool
        {
            get
            {
                CheckAttributes("DefaultBool");
                return _Attributes.DefaultBool;
            }
            set
            {
                _Attributes.DefaultBool = SetAttrribute<Boolean>(
                    ref _Attributes.DefaultBool,
                    value,
                    "DefaultBool"
                    );
            }
        }


        /// <summary>
        /// Read-only here; it changes only through the DefaultPropertyTextValue setter, which
        /// writes the linked value's ID or int.MinValue into this field.
        /// </summary>
        public int IDDefaultPropertyTextValue
        {
            get { CheckAttributes("IDDefaultPropertyTextValue"); return _Attributes.IDDefaultPropertyTextValue; }
        }

        public PropertyTextValue DefaultPropertyTextValue
        {
            get
            {
                // The loaded value is stored back in the field, so later reads reuse it.
                return _DefaultPropertyTextValue = (PropertyTextValue)GetPropertyValue("DefaultPropertyTextValue", _DefaultPropertyTextValue, IDDefaultPropertyTextValue);
            }
            set
            {
                // A null value stores int.MinValue as the ID, marking no default.
                _DefaultPropertyTextValue = (PropertyTextValue)SetProperty(
                        _DefaultPropertyTextValue,
                        value,
                        ref _Attributes.IDDefaultPropertyTextValue,
                        value != null ? value.IDPropertyTextValue : int.MinValue);
            }
        }
        #endregion


        #region Constructors
        /// <summary>
        /// Creates the object for an existing record identified by PrimaryKey; all work is done by
        /// the base constructor.
        /// </summary>
        public PropertyBase(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        /// <summary>
        /// Builds the object from ObjectData that has already been fetched; the Property string is
        /// passed unchanged to the base constructor.
        /// </summary>
        public PropertyBase(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        /// <summary>
        /// Internal, so new instances are only created inside this assembly.
        /// </summary>
        internal PropertyBase(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        #endregion

        /// <summary>
        /// Remains null until the PropertyTextValueCollection getter is first read; SaveAttrs
        /// relies on that null to skip saving the collection.
        /// </summary>
        PropertyTextValueCollection _PropertyTextValueCollection = null;
        /// <summary>
        /// Created on first access; unread collections are never loaded or saved.
        /// </summary>
        public PropertyTextValueCollection PropertyTextValueCollection
        {
            get
            {
                // The concrete PropertyTextValueForPropertyCollection receives this object as its
                // owner, which ties its items to this property.
                if (_PropertyTextValueCollection == null)
                    _PropertyTextValueCollection = new PropertyTextValueForPropertyCollection(_BusinessCore, "PropertyTextValueCollection", this);
                return _PropertyTextValueCollection;
            }
        }
        /// <summary>
        /// Gives the base class the catalogue's PropertyBase module from MicroCore, the module this
        /// object is bound to.
        /// </summary>
        protected override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Properties.PropertyBase;
        }

        /// <summary>
        /// The property is saved before its text values, so they can refer to it.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            // The base call goes first, so the property's attributes are stored before its text
            // values are written.
            base.SaveAttrs(CheckVersion);
            if (_PropertyTextValueCollection != null)
            {
                // The same CheckVersion flag is passed on to the collection, so the property and
                // its text values are saved under one version-check setting.
                _PropertyTextValueCollection.SaveCollection(CheckVersion);
            }
        }

        /// <summary>
        /// Shared by all instances; the label is fetched once and then reused.
        /// </summary>
        private static string _primaryKeyLabelLower = null;

        /// <summary>
        /// The static field has no lock, so concurrent first calls may each ask the base class, and
        /// the last one to write sets the cached label.
        /// </summary>
        protected override string GetPrimaryKeyLabelLower()
        {
            // A null or empty label is never treated as cached, so while the base returns one,
            // every call goes back to the base.
            if (!String.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }
    }
}
