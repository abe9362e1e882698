using System;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// URL reference collection whose owner is an Order; the typed constructor ensures the owner is
    /// an order rather than any business object.
    /// </summary>
    public class URLReferenceCollectionForOrder : URLReferenceCollection
    {
        #region Constructors

        /// <summary>
        /// Konstruktor 
        /// </summary>
        /// <param name="inpBussinessCore">instance <see cref="BusinessCore"/></param>
        /// <param name="inpName">inpName - obecne jmeno - server differentialuje</param>
        /// <param name="Owner"></param>
        public URLReferenceCollectionForOrder(BusinessCore inpBussinessCore, String inpName, Order Owner)
            : base(inpBussinessCore, inpName, Owner) { }


        /// <summary>
        /// Konstruktor - pomocna metoda pro potreby inherited trid pri nove metode BasicCollection.CreateNewChildCollection()
        /// </summary>
        /// <param name="ParentCollection"></param>
        public URLReferenceCollectionForOrder(BasicCollection ParentCollection) : base(ParentCollection) { }

        #endregion
    }
}
