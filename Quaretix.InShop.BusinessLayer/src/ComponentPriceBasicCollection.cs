/*
 * Basic price collection that, given a non-null owner, also records it as _ParentObject after base
 * construction; the copy constructor only defers to the base.
 */
using System.Data.SqlClient;

using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
   public class ComponentPriceBasicCollection: PriceBasicCollection
   {
      public ComponentPriceBasicCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
         : base(inpBussinessCore, inpName, Owner)
      {
         // A null owner leaves _ParentObject as the base constructor set it.
         if (Owner != null)
            _ParentObject = Owner;
      }

      public ComponentPriceBasicCollection(BasicCollection inParentCollection)
         : base(inParentCollection)
      {
      }
   }//class ComponentPriceBasicCollection
}
