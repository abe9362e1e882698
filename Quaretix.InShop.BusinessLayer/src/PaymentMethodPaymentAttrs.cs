using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Orders;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// PaymentMethodPaymentAttrs wraps PaymentMethodPaymentAttrsAttributes into business object with 
    /// associations to other objects.
	/// </summary>
	/// 
	public class PaymentMethodPaymentAttrs : BaseBusinessObject
	{
        /// <summary>
        /// Holds the stored field values; the properties below read and write through this
        /// instance.
        /// </summary>
        private PaymentMethodPaymentAttrsAttributes    _Attributes = new PaymentMethodPaymentAttrsAttributes();
        private PaymentMethod            _PaymentMethod = null;
        /// <summary>
        /// Static cache shared by every instance, filled lazily; an empty result is computed again
        /// on each call.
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
        public string Name
        {
            get
            {
                CheckAttributes("Name");
                return _Attributes.Name;
            }
            set
            {
                _Attributes.Name = SetAttrribute<string>(ref _Attributes.Name, value, "Name");
            }
        }

        /// <summary>
        /// Value
        /// </summary>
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
                // Loads the PaymentMethod lazily by IDPaymentMethod and caches it in
                // _PaymentMethod.
                return _PaymentMethod = (PaymentMethod)GetPropertyValue("PaymentMethod", _PaymentMethod, IDPaymentMethod);
            }
            set
            {
                // Assigning null sets IDPaymentMethod to int.MinValue, so the reference and the
                // key always agree.
                _PaymentMethod = (PaymentMethod)SetProperty(_PaymentMethod, value, ref _Attributes.IDPaymentMethod, value != null ? value.IDPaymentMethod : int.MinValue, "PaymentMethod");
            }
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
			if (!string.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;
		
			_primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
		
			return _primaryKeyLabelLower;
		}
        //сonstructors
		/// <summary>
		/// Creates new instance of PaymentMethodPaymentAttrs.
		/// </summary>
		/// <param name="inBusinessCore">Reference to BusinessCore instance.</param>
		/// <param name="PrimaryKey">The primary key.</param>
		public PaymentMethodPaymentAttrs(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		/// <summary>
		/// Creates new instance of PaymentMethodPaymentAttrs from specified data.
		/// </summary>
		/// <param name="inBusinessCore">Reference to BusinessCore instance.</param>
		/// <param name="Data">Data sent from server.</param>
		/// <param name="Property">Property name.</param>
		public PaymentMethodPaymentAttrs(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		/// <summary>
		/// Creates a new instance of PaymentMethodPaymentAttrs.
		/// </summary>
		/// <param name="inBusinessCore">Reference to BusinessCore instance.</param>
        internal PaymentMethodPaymentAttrs(BusinessCore inBusinessCore)
			: base(inBusinessCore)
		{ }
        /// <summary>
        /// Creates a new instance of PaymentMethodPaymentAttrs.
        /// </summary>
        /// <param name="inBusinessCore">Reference to BusinessCore instance.</param>
        internal PaymentMethodPaymentAttrs(BusinessCore inBusinessCore, PaymentMethod paymentMethod) : base(inBusinessCore)
        {
            // Sets the reference and then the raw key; a null paymentMethod throws on the next
            // line.
            PaymentMethod   = paymentMethod;
            _Attributes.IDPaymentMethod = paymentMethod.IDPaymentMethod;
        }

        /// <summary>
        /// Create a new instance of PaymentMethodPaymentAttrs from object' keys properties. Use Reflectin to get properties of object keys.
        /// </summary>
        public PaymentMethodPaymentAttrs(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects)
        { }

        /// <summary>
        /// Create a new instance of PaymentMethodPaymentAttrs from object' keys properties. Use Reflectin to get properties of object keys.
        /// </summary>
        public PaymentMethodPaymentAttrs(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects)
        { }

	}
}
