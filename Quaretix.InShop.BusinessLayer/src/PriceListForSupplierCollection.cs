/*
 * Price-list collection with only an owner constructor, which passes core, name and owner to
 * PriceListCollection unchanged and adds no behaviour.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;
using System.Data.SqlClient;

namespace Quaretix.InShop.BusinessLayer
{
   public class PriceListForSupplierCollection: PriceListCollection
   {
      public PriceListForSupplierCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
         : base(inpBussinessCore, inpName, Owner)
      { }
   }
}
