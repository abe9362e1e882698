/*
 * A typed collection of VATRate objects. It hands BasicCollection the PriceList module, the same
 * module VATRate itself reports, and gives each element through a casting indexer.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Prices;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Kolekce sazeb DPH
    /// </summary>
    public class VATRateCollection : BasicCollection
    {
        #region Constructors

        public VATRateCollection(BusinessCore inpBussinessCore, String inpName)
            : base(inpBussinessCore, inpName) { }

        public VATRateCollection(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner) { }

        public VATRateCollection(BasicCollection parentCollection) : base(parentCollection) { }

        #endregion


        #region Private methods

        /// <summary>
        /// Vrati instanci PriceList modulu
        /// </summary>
        /// <returns>Instance modulu `MicroCore.Catalogue.Prices.PriceList`</returns>
        internal override BaseModule Get_Module()
        {
            // Returns the same PriceList module as VATRate.Get_Module, so the collection and its
            // items sit on one module.
            return _BusinessCore.MicroCore.Catalogue.Prices.PriceList;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Pristup k datum pro jednotlve sazby
        /// </summary>
        /// <param name="index">Poradi 0..(N-1)</param>
        /// <returns>Sazba</returns>
        public VATRate this[int index]
        {
            get
            {
                // The index runs from 0 to Count - 1, and the stored object is cast, so a
                // non-VATRate entry throws InvalidCastException.
                return (VATRate)this.GetObject(index);
            }
        }

        #endregion
    }
}
