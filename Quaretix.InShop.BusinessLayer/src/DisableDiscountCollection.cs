using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;


namespace Quaretix.InShop.BusinessLayer
{
    #region DisableDiscountCollection
    /// <summary>
    /// Kolekce vareb, kter nemaj umoznt slevu
    /// </summary>
    public class DisableDiscountCollection : BasicCollection
    {
        #region Construct
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inpBussinessCore"></param>
        /// <param name="inpName"></param>
        public DisableDiscountCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inpBussinessCore"></param>
        /// <param name="inpName"></param>
        /// <param name="Owner"></param>
        public DisableDiscountCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inParentCollection"></param>
        public DisableDiscountCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }	
        #endregion

        #region MicroCore

        internal override BaseModule Get_Module()
        {
            // Data access goes through the price module.
            return _BusinessCore.MicroCore.Catalogue.Prices.Price;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Indexer
        /// </summary>
        public DisableDiscount this[int index]
        {
            get
            {
                return ((DisableDiscount)(this.GetObject(index)));
            }
        }

        /// <summary>
        /// True - is disable for prategativ Discount, when exists then discount can be aplicate on this product/category
        /// </summary>
        /// <param name="DisableDiscount"></param>
        public bool DiscountIsDisabled(int DisableDiscount)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Compares only the disabled-discount id; the base discount of each row is not
                // checked. An empty collection returns false.
                if (this[i].IDDisableDiscountType == DisableDiscount)
                    return true;
            }
            return false;
        }

        #endregion
    }
    #endregion

}
