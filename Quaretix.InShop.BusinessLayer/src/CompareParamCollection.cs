/*
 * Typed collection of CompareParam objects bound to the BaseModule of MicroCore.Bases, with an
 * indexer that casts items back and a helper that appends a named new item.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class CompareParamCollection : BasicCollection {
		public CompareParamCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }

		internal override BaseModule Get_Module() {
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}

		public CompareParam this[int index] {
			get { return (CompareParam) GetObject(index); }
		}

		/// <summary>
		/// Nothing here looks for an existing entry with the same Name, so repeated calls append
		/// duplicates.
		/// </summary>
		public void AddNew(string Name) {
			CompareParam compareParam = new CompareParam(_BusinessCore);
			compareParam.Name = Name;
			Add(compareParam);
		}
	}
}
