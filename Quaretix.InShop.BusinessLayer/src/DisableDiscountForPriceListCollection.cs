using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;


namespace Quaretix.InShop.BusinessLayer
{
    #region DisableDiscountForPriceListCollection
    /// <summary>
    /// Kolekce slev, kter nem platnost
    /// </summary>
    public class DisableDiscountForPriceListCollection : BasicCollection
    {
        /// <summary>
        /// return true - when is Pricelist enabled for this collection
        /// </summary>
        /// <param name="PriceType"></param>
        public bool IsPriceListEnabled(int PriceType)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Matches by price list id only; any row with that id returns true, and an empty
                // collection returns false.
                if (this[i].IDPriceListType == PriceType)
                    return true;
            }
            return false;
        }

        #region Construct
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inpBussinessCore"></param>
        /// <param name="inpName"></param>
        public DisableDiscountForPriceListCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inpBussinessCore"></param>
        /// <param name="inpName"></param>
        /// <param name="Owner"></param>
        public DisableDiscountForPriceListCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inParentCollection"></param>
        public DisableDiscountForPriceListCollection(BasicCollection inParentCollection)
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
        public DisableDiscountForPriceList this[int index]
        {
            get
            {
                return ((DisableDiscountForPriceList)(this.GetObject(index)));
            }
        }



        #endregion
    }
    #endregion
}
