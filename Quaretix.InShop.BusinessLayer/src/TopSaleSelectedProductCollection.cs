/*
 * A selected-product collection with no behaviour of its own; both constructors only forward core,
 * name, owner or parent collection to the base.
 */
namespace Quaretix.InShop.BusinessLayer
{
	public class TopSaleSelectedProductCollection: SelectedProductCollection
	{
		public TopSaleSelectedProductCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner)		{}

        public TopSaleSelectedProductCollection(BasicCollection ParentCollection) : base(ParentCollection) {}
	}
}
