/*
 * A selected-product collection that adds nothing to its base; both constructors only forward
 * their arguments to SelectedProductCollection.
 */
namespace Quaretix.InShop.BusinessLayer
{
	public class SelledWithProductCollection: SelectedProductCollection
	{
		public SelledWithProductCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner)		{}

        public SelledWithProductCollection(BasicCollection ParentCollection) : base(ParentCollection) {}
	}
}
