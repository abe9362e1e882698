using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Represents a collection of price calculation level objects. 
    /// </summary>
    public class PriceCalculationLevelCollection : BasicCollection
    {
        /// <summary>
        /// Creates a collecttion of priceCalculationLevels.
        /// </summary>
        /// <param name="inpBussinessCore">A reference to BusinessCore instance.</param>
        /// <param name="inpName">Name of the collection.</param>
        public PriceCalculationLevelCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }
        /// <summary>
        /// Creates a collecttion of priceCalculationLevels.
        /// </summary>
        /// <param name="inpBussinessCore">A reference to BusinessCore instance.</param>
        /// <param name="inpName">Name of the collection.</param>
        /// <param name="Owner">The object from which was this property read.</param>
        public PriceCalculationLevelCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner) { }

        /// <summary>
        /// Creates a new collection of PriceCalculationLevels.
        /// </summary>
        /// <param name="inParentCollection">The parent collection.</param>
        public PriceCalculationLevelCollection(BasicCollection inParentCollection) : base(inParentCollection) { }

        /// <summary>
        /// Returns a Prices module.
        /// </summary>
        internal override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            // Price levels are loaded through the Catalogue Prices module.
            return _BusinessCore.MicroCore.Catalogue.Prices.Price;
        }
        /// <summary>
        /// Indexer that allow to access an indexed object.
        /// </summary>
        /// <param name="index">The ordinnal number of an object.</param>
        /// <returns>Returns a reference to an indexed PriceCalculationLevel.</returns>
        public PriceCalculationLevel this[int index]
        {
            get { return (PriceCalculationLevel)GetObject(index); }
        }

        /// <summary>
        /// Determines if we can cache PriceCalculationLevelCollection.
        /// </summary>
        public override bool CanBeCached()
        {
            // In XML feed mode the collection is always cacheable; otherwise the base class rule
            // decides.
            if (_BusinessCore.XmlFeedMode) return true;

            return base.CanBeCached();
        }
    }
}
