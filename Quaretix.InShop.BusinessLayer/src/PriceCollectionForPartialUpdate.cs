/*
 * Price collection whose constructors all pass their arguments straight to PriceCollection and
 * whose two procedure hooks only call the base versions, so it selects and loads prices the same
 * way as its base.
 */
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore;
using System.Data.SqlClient;

namespace Quaretix.InShop.BusinessLayer
{
   public class PriceCollectionForPartialUpdate : PriceCollection
   {
      public PriceCollectionForPartialUpdate(BusinessCore inpBussinessCore, string inpName)
         : base(inpBussinessCore, inpName)
      {
      }

      public PriceCollectionForPartialUpdate(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
         : base(inpBussinessCore, inpName, Owner) 
      {        
      }

      public PriceCollectionForPartialUpdate(BasicCollection inParentCollection)
         : base(inParentCollection)
      {
      }

      /// <summary>
      /// Builds the collection from an ObjectAttributesList, handing it to the base constructor
      /// unchanged.
      /// </summary>
      public PriceCollectionForPartialUpdate(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
         : base(inpBussinessCore, objAttrsList)
      {
      }

      protected override void ProcedureSelecting()
      {
         base.ProcedureSelecting();
      }

      /// <summary>
      /// Passes the procedure to the base handler unchanged.
      /// </summary>
      protected override void ProcedureSelected(SqlProcedure proc)
      {
         base.ProcedureSelected(proc);
      }
   }
}
