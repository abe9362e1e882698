using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Orders;
using System;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Represents a collection of merchant attributes. 
    /// </summary>
    public class PaymentMethodMerchantAttrsCollection : BasicCollection
    {
        /// <summary>
        /// Creates a collection of merchant attributes.
        /// </summary>
        /// <param name="inpBussinessCore">A reference to BusinessCore instance.</param>
        /// <param name="inpName">Name of the collection.</param>
        /// <param name="Owner">The object from which was this property read.</param>
        public PaymentMethodMerchantAttrsCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner) { }

        /// <summary>
        /// Creates a new collection of merchant attributes.
        /// </summary>
        /// <param name="inParentCollection">The parent collection.</param>
        public PaymentMethodMerchantAttrsCollection(BasicCollection inParentCollection) : base(inParentCollection) { }

        /// <summary>
        /// Returns a module.
        /// </summary>
        internal override BaseModule Get_Module()
        {
            // Shares the PaymentMethod module: merchant attributes are loaded through the payment
            // method module.
            return _BusinessCore.MicroCore.Orders.PaymentMethod;
        }
        /// <summary>
        /// Indexer that allow to access an indexed object.
        /// </summary>
        /// <param name="index">The ordinnal number of an object.</param>
        /// <returns>Returns a reference to an indexed merchant attribute.</returns>
        public PaymentMethodMerchantAttrs this[int index]
        {
            get { return (PaymentMethodMerchantAttrs)GetObject(index); }
        }
        /// <summary>
        /// Indexer that allow to access an indexed object by name.
        /// </summary>
        /// <param name="key">Attribute name.</param>
        /// <returns>Returns a reference to an indexed merchant attribute.</returns>
        public PaymentMethodMerchantAttrs this[string key]
        {
            get
            {
                for (int i = 0; i < Count; i++)
                {
                    // Case-insensitive match through ToLower on both sides; the first match wins
                    // when names repeat. A null Name on an item, or a null key, throws.
                    if (this[i].Name.ToLower() == key.ToLower()) return (PaymentMethodMerchantAttrs)GetObject(i);
                }

                return null;
            }
        }

        /// <summary>
        /// Method lets you find value by its key.
        /// </summary>
        /// <param name="Key">Key whose value should be found find.</param>
        /// <returns>Returns a value or null if key isn't defined.</returns>
        public string FindValueByKey(string Key)
        {
            // Returns the Value of the first item whose name matches case-insensitively, or null
            // when nothing matches, so null means "not defined" rather than an empty value.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name.ToLower() == Key.ToLower())
                {
                    return this[i].Value;
                }
            }
            return null;
        }
    }
}
