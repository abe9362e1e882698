using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Orders;
using System;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Represents a collection of PaymentMethodPaymentAttrs. 
    /// </summary>
    public class PaymentMethodPaymentAttrsCollection : BasicCollection
    {
        /// <summary>
        /// Creates a collection of PaymentMethodPaymentAttrss.
        /// </summary>
        /// <param name="inpBussinessCore">A reference to BusinessCore instance.</param>
        /// <param name="inpName">Name of the collection.</param>
        /// <param name="Owner">The object from which was this property read.</param>
        public PaymentMethodPaymentAttrsCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner) { }

        /// <summary>
        /// Creates a new collection of PaymentMethodPaymentAttrss.
        /// </summary>
        /// <param name="inParentCollection">The parent collection.</param>
        public PaymentMethodPaymentAttrsCollection(BasicCollection inParentCollection) : base(inParentCollection) { }

        /// <summary>
        /// Method lets you find value by its key.
        /// </summary>
        /// <param name="Key">Key whose value should be found find.</param>
        /// <returns>Returns a value or null if key isn't defined.</returns>
        public string FindValueByKey(string Key)
        {
            for (int i = 0; i < Count; i++)
            {
                // Case-insensitive match; the first match wins. A null Name on an item, or a null
                // Key, throws NullReferenceException.
                if (this[i].Name.ToLower() == Key.ToLower())
                {
                    return this[i].Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a module.
        /// </summary>
        internal override BaseModule Get_Module()
        {
            // Loaded through the PaymentMethod module, the same one used by the merchant attribute
            // collection.
            return _BusinessCore.MicroCore.Orders.PaymentMethod;
        }
        /// <summary>
        /// Indexer that allow to access an indexed object.
        /// </summary>
        /// <param name="index">The ordinnal number of an object.</param>
        /// <returns>Returns a reference to an indexed payment attribute.</returns>
        public PaymentMethodPaymentAttrs this[int index]
        {
            get { return (PaymentMethodPaymentAttrs)GetObject(index); }
        }
        /// <summary>
        /// Indexer that allow to access an indexed object by name.
        /// </summary>
        /// <param name="key">Attribute name.</param>
        /// <returns>Returns a reference to an indexed payment attribute.</returns>
        public PaymentMethodPaymentAttrs this[string key]
        {
            get
            {
                for (int i = 0; i < Count; i++)
                {
                    // Returns the object itself, rather than its Value, from the first
                    // case-insensitive name match; null when nothing matches.
                    if (this[i].Name.ToLower() == key.ToLower()) return (PaymentMethodPaymentAttrs)GetObject(i);
                }

                return null;
            }
        }
    }
}
