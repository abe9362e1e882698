/*
 * Holds products given by an ID array, which is passed as the query's IN arguments; a null or
 * empty array marks the collection manually filled instead.
 */
namespace Quaretix.InShop.BusinessLayer
{
    public class LastViewedProductCollection : SelectedProductCollection
    {
        public LastViewedProductCollection(BusinessCore core, string Name, int[] items) : base(core, Name)
        {
            DynamicSql.InArgs = items;
            if (items == null || items.Length == 0)
                ManuallyFilled = true;
        }

        public LastViewedProductCollection(BasicCollection ParentCollection) : base(ParentCollection) { }
    }

}
