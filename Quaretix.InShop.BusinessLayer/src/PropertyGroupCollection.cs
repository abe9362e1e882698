/*
 * Typed collection of PropertyGroup objects: both constructors pass straight through to
 * BasicCollection, and the indexer casts whatever GetObject returns at the index to PropertyGroup.
 */
namespace Quaretix.InShop.BusinessLayer
{
	using Quaretix.InShop.MicroCore;
	using Quaretix.InShop.MicroCore.Catalogue.Properties;
	using Quaretix.InShop.Misc.Exceptions;

	/*<summary>
		PropertyGroup
	</summary>*/
	public class PropertyGroupCollection : BasicCollection
	{
		public PropertyGroupCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
		{
		}


		public PropertyGroupCollection(BasicCollection inParentCollection) : base(inParentCollection)
		{ }

		public PropertyGroup this[int index]
		{
			get
			{
				return (PropertyGroup)GetObject(index);
			}
		}
	}
}
