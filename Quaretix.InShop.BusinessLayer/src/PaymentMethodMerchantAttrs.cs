using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Orders;
using System.Xml;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// PaymentMethodMerchantAttrs wraps PaymentMethodMerchantAttrsAttributes into business object with associations to
    /// other objects.
    /// </summary>
    /// 
    public class PaymentMethodMerchantAttrs : BaseBusinessObject
    {
        /// <summary>
        /// Holds the stored field values; the properties read through CheckAttributes and write
        /// through SetAttrribute on this instance.
        /// </summary>
        private PaymentMethodMerchantAttrsAttributes _Attributes = new PaymentMethodMerchantAttrsAttributes();
        private PaymentMethod _PaymentMethod = null;
        /// <summary>
        /// Static cache shared by every instance of this type, because the key label depends only
        /// on the type. It is filled lazily on first use.
        /// </summary>
        private static string _primaryKeyLabelLower;

        /// <summary>
        /// Returns a primary key value corresponding to a business object.
        /// </summary>
        public int IDRow
        {
            get
            {
                return _Attributes.IDRow;
            }
        }

        /// <summary>
        /// Name
        /// </summary>
        [ExchangeAttrs(true)]
        public string Name
        {
            get
            {
                CheckAttributes("Name");
                return _Attributes.Name;
            }
            set
            {
                // SetAttrribute receives the field by ref and also returns the value to assign;
                // the property name passed in goes with the change.
                _Attributes.Name = SetAttrribute<string>(ref _Attributes.Name, value, "Name");
            }
        }

        /// <summary>
        /// Value
        /// </summary>
        [ExchangeAttrs(true)]
        public string Value
        {
            get
            {
                CheckAttributes("Value");
                return _Attributes.Value;
            }
            set
            {
                _Attributes.Value = SetAttrribute<string>(ref _Attributes.Value, value, "Value");
            }
        }

        /// <summary>
        /// The application reference number.
        /// </summary>
        public int IDPaymentMethod
        {
            get
            {
                CheckAttributes("IDPaymentMethod");
                return _Attributes.IDPaymentMethod;
            }
        }

        /// <summary>
        /// Reference to a Method
        /// </summary>
        public PaymentMethod PaymentMethod
        {
            get
            {
                // Loads the PaymentMethod lazily by IDPaymentMethod and caches the result in
                // _PaymentMethod.
                return _PaymentMethod = (PaymentMethod)GetPropertyValue("PaymentMethod", _PaymentMethod, IDPaymentMethod);
            }
            set
            {
                // Keeps the foreign key in step with the reference; assigning null sets
                // IDPaymentMethod to int.MinValue.
                _PaymentMethod = (PaymentMethod)SetProperty(_PaymentMethod, value, ref _Attributes.IDPaymentMethod, value != null ? value.IDPaymentMethod : int.MinValue, "PaymentMethod");
            }
        }

        /// <summary>
        /// Adds nothing to the base implementation; serialization stays entirely in the base class.
        /// </summary>
        public override void ToXml(XmlElement element, ExchConfigItem cfgItem, int level)
        {
            base.ToXml(element, cfgItem, level);
        }
        /// <summary>
        /// Set a BaseAttributes property.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }
        /// <summary>
        /// Returns concatenated primary key fields in lower-case.
        /// </summary>
        protected override string GetPrimaryKeyLabelLower()
        {
            // An empty label is treated as not cached, so the base method runs again until it
            // returns a non-empty label.
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();

            return _primaryKeyLabelLower;
        }
        //сonstructors
        /// <summary>
        /// Creates new instance of MerchantAttrs.
        /// </summary>
        /// <param name="inBusinessCore">Reference to BusinessCore instance.</param>
        /// <param name="PrimaryKey">The primary key.</param>
        public PaymentMethodMerchantAttrs(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        /// <summary>
        /// Creates new instance of MerchantAttrs from specified data.
        /// </summary>
        /// <param name="inBusinessCore">Reference to BusinessCore instance.</param>
        /// <param name="Data">Data sent from server.</param>
        /// <param name="Property">Property name.</param>
        public PaymentMethodMerchantAttrs(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        /// <summary>
        /// Creates a new instance of MerchantAttrs.
        /// </summary>
        /// <param name="inBusinessCore">Reference to BusinessCore instance.</param>
        internal PaymentMethodMerchantAttrs(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        { }
        /// <summary>
        /// Creates a new instance of MerchantAttrs.
        /// </summary>
        /// <param name="inBusinessCore">Reference to BusinessCore instance.</param>
        public PaymentMethodMerchantAttrs(BusinessCore inBusinessCore, PaymentMethod paymentMethod) : base(inBusinessCore)
        {
            // The explicit ID assignment that follows writes the same key directly. A null
            // paymentMethod throws on that line.
            PaymentMethod = paymentMethod;
            _Attributes.IDPaymentMethod = paymentMethod.IDPaymentMethod;
        }

        /// <summary>
        /// Create a new instance of MerchantAttr from object' keys properties. Use Reflectin to get properties of object keys.
        /// </summary>
        public PaymentMethodMerchantAttrs(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects) : this(inBusinessCore)
        {
            // propertyInfos and KeyObjects are paired by index, so KeyObjects needs at least as
            // many entries as propertyInfos.
            for (int i = 0; i < propertyInfos.Length; i++)
                propertyInfos[i].SetValue(this, KeyObjects[i], null);
        }

    }
}
