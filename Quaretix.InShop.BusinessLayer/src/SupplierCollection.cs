using System;

using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class SupplierCollection : BasicCollection
    {
        #region "constructors"
        /// <summary>
        /// creates new SupplierCollection
        /// </summary>
        /// <param name="ParentCollection">Parent collection</param>
        public SupplierCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }
        /// <summary>
        /// Creates SupplierCollection by params 
        /// </summary>
        /// <param name="inpBussinessCore">BusinessCore object</param>
        /// <param name="inpName">Collection name - becouse of config</param>
        public SupplierCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        #endregion

        /// <summary>
        /// The module returned here is the currency module under catalogue prices.
        /// </summary>
        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
        }

        #region "Properties access methods"
        /// <summary>
        /// Gets supplier in collection by index
        /// </summary>
        public Supplier this[int index]
        {
            get
            {
                return (Supplier)GetObject(index);
            }
        }
        /// <summary>
        /// Returns the first supplier whose name matches, ignoring case, or null when none does.
        /// Name must not be null.
        /// </summary>
        public Supplier FindSupplier(string Name)
        {
            for (int i = 0; i < Count; i++)
            {
                // Each call to this[i] goes through GetObject, so the matched item is fetched
                // again on return.
                if (this[i].Name.ToLower().CompareTo(Name.ToLower()) == 0)
                {
                    return this[i];
                }
            }
            return null;
        }
        #endregion
    }
}
