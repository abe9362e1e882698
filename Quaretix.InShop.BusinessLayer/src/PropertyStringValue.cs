/*
 * Business object for one text value of a property, holding its ID, string, text ID and product
 * count in a PropertyStringValueAttributes instance. Getters call CheckAttributes with the member
 * name before reading the field. Setters store whatever SetAttrribute returns for the old field
 * and the new value. The primary-key label comes from the base class once and is then served from
 * a static field shared by every instance.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue;
using Quaretix.InShop.MicroCore.Catalogue.Properties;
using System.Diagnostics;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer
{
    [System.Diagnostics.DebuggerDisplay("PropertyStringValue, ID: {ID}, StringValue: {StringValue}")]
    public class PropertyStringValue : BaseBusinessObject
    {
        #region Basic properties

        /// <summary>
        /// Backing store for every member below; the base class reaches it through the Attributes
        /// override.
        /// </summary>
        private PropertyStringValueAttributes _Attributes = new PropertyStringValueAttributes();
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        [ExchangeAttrs(true)]
        public int ID
        {
            get { return _Attributes.ID; }
        }

        public string StringValue
        {
            get
            {
                CheckAttributes("StringValue");
                return _Attributes.StringValue;
            }
            set
            {
                _Attributes.StringValue = SetAttrribute<String>(
                    ref _Attributes.StringValue,
                    value
                    );
            }
        }

        public string TextID
        {
            get
            {
                CheckAttributes("TextID");
                return _Attributes.TextID;
            }
            set
            {
                _Attributes.TextID = SetAttrribute<String>(
                    ref _Attributes.TextID,
                    value
                    );
            }
        }

        public int ProductCount
        {
            get
            {
                CheckAttributes("ProductCount");
                return _Attributes.ProductCount;
            }
            set
            {
                _Attributes.ProductCount = SetAttrribute<Int32>(
                    ref _Attributes.ProductCount,
                    value
                    );
            }
        }


        #endregion


        #region Constructors

        public PropertyStringValue(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public PropertyStringValue(BusinessCore inBusinessCore, ObjectData Data, string Property)
        : base(inBusinessCore, Data, Property)
        {
        }

        /// <summary>
        /// Assigns through the StringValue setter, so the value passes through SetAttrribute like
        /// any later change.
        /// </summary>
        public PropertyStringValue(BusinessCore inBusinessCore, string value)
            : base(inBusinessCore)
        {
            StringValue = value;
        }

        #endregion


        /// <summary>
        /// Static, so one stored label serves all PropertyStringValue objects; it stays null until
        /// the first call.
        /// </summary>
        private static string _primaryKeyLabelLower = null;

        protected override string GetPrimaryKeyLabelLower()
        {
            // An empty result from the base is not kept, so the base is asked again on the next
            // call.
            if (!String.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }
    }
}
