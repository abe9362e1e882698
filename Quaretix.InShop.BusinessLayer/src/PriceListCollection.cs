/*
 * Collection of price lists that names the catalogue's price-list module as its module and exposes
 * its items typed as PriceList.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
	public class PriceListCollection : BasicCollection
	{
		public PriceListCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
		{
		}

		public PriceListCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
		}

		public PriceListCollection(BasicCollection parentCollection)
			: base(parentCollection)
		{
		}

		internal override MicroCore.BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Catalogue.Prices.PriceList;
		}

		/// <summary>
		/// Hides the base indexer; a non-null item from GetObject that is not a PriceList throws
		/// InvalidCastException.
		/// </summary>
		new public PriceList this[int index]
		{
			get { return (PriceList)GetObject(index); }
		}
	}
}
