using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Kolekce pro watchdog
    /// </summary>
    public class WatchDogCollectionForProduct : WatchDogCollection
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inpBussinessCore">instance <see cref="BusinessCore"/></param>
        /// <param name="inpName">inpName - obecne jmeno - server differentialuje</param>
        /// <param name="Owner"></param>
        public WatchDogCollectionForProduct(BusinessCore inpBussinessCore, String inpName, Product Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        /// <summary>
        /// Konstruktor - pomocna metoda pro potreby inherited trid pri nove metode BasicCollection.CreateNewChildCollection()
        /// </summary>
        /// <param name="inParentCollection"></param>
        public WatchDogCollectionForProduct(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        /// <summary>
        /// Builds from loaded attributes without a product owner.
        /// </summary>
        public WatchDogCollectionForProduct(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : base(inpBussinessCore, objAttrsList) { }
    }
}
