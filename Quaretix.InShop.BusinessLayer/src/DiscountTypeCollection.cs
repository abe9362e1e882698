/*
 * Holds discount types loaded through the Prices.Price module. It offers two shared subquery
 * collections, which each DiscountType in the collection uses as the parent of its exclusion
 * lists. In XML feed mode caching is always allowed; otherwise the base rule decides.
 */
#region Using


#endregion

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Typy slev
    /// </summary>
    public class DiscountTypeCollection : BasicCollection
    {
        /// <summary>
        /// Created lazily by the properties below and shared by all items in this collection.
        /// </summary>
        private SubQueryPageCollection _DisableDiscounts = null;
        private SubQueryPageCollection _DisableDiscountsForPriceList = null;

        public DiscountTypeCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public DiscountTypeCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public DiscountTypeCollection(BasicCollection inParentCollection) : base(inParentCollection) { }

        internal override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.Price;
        }


        /// <summary>
        /// Items are cast to DiscountType, so every object in the collection must be one.
        /// </summary>
        public new DiscountType this[int index]
        {
            get { return (DiscountType)GetObject(index); }
        }

        /// <summary>
        /// Created on first access and then returned to every caller, so all items share one
        /// instance.
        /// </summary>
        public SubQueryPageCollection DisableDiscounts
        {
            get
            {
                if (_DisableDiscounts == null)
                    _DisableDiscounts = new SubQueryPageCollection(this, typeof(DisableDiscountCollection), "DisableDiscounts");
                return _DisableDiscounts;
            }
        }

        public SubQueryPageCollection DisableDiscountsForPricelist
        {
            get
            {
                if (_DisableDiscountsForPriceList == null)
                    _DisableDiscountsForPriceList = new SubQueryPageCollection(this, typeof(DisableDiscountForPriceListCollection), "DisableDiscountsForPricelist");
                return _DisableDiscountsForPriceList;
            }
        }

        public override bool CanBeCached()
        {
            //pokud je nastaveno cachovat pro exchange rozhrani jsou DiscountType
            //zabudovany primo do CK a neco se zmenit v db nemuze.
            if (_BusinessCore.XmlFeedMode)
                return true;

            return base.CanBeCached();
        }
    }
}
