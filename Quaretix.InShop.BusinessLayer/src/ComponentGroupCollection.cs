/*
 * Typed collection of ComponentGroup objects tied to MicroCore's component-group module. The Owner
 * overload attaches it to a parent business object, and the indexer casts stored items back to
 * ComponentGroup.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ComponentGroupCollection : BasicCollection {
		public ComponentGroupCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }

		public ComponentGroupCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner) { }

		internal override BaseModule Get_Module() {
			return _BusinessCore.MicroCore.Catalogue.Products.Components.ComponentGroup;
		}

		public ComponentGroup this[int index] {
			get { return (ComponentGroup) GetObject(index); }
		}
	}
}
