/*
 * Typed collection of ComponentGroupForProduct objects used in exchange-all mode.
 * ComponentGroupForProductCollection.ReadFromAllItems gets it from the business core, copies each
 * assembly's run of items out of it, and then clears those items from it.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class ComponentGroupForProductCollectionForExchange : BasicCollection
    {
        public ComponentGroupForProductCollectionForExchange(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public ComponentGroupForProductCollectionForExchange(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        /// <returns>Allways a particular module</returns>
        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
        }

        public ComponentGroupForProduct this[int index]
        {
            // The cast lets ReadFromAllItems read IDProductAssembly directly; it throws if an item
            // of another type is stored.
            get { return (ComponentGroupForProduct)GetObject(index); }
        }
    }
}
