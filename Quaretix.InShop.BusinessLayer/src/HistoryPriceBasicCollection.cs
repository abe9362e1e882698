/*
 * Basic price collection whose owner constructor empties the conditions of DynamicSql and
 * ViewFilter once the base constructors have run.
 */
using System.Data.SqlClient;

using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
   /// <summary>
   /// Trida kolekce cen pro historii cen
   /// </summary>
   public class HistoryPriceBasicCollection : PriceBasicCollection
   {
      public HistoryPriceBasicCollection(BusinessCore core, string name, BaseBusinessObject owner)
         : base(core, name, owner)
      {
         // Clearing comes after base construction, so it acts on whatever conditions the base
         // constructors set up; the copy constructor does no clearing.
         DynamicSql.ClearConditions();
         ViewFilter.ClearConditions();
      }

      public HistoryPriceBasicCollection(BasicCollection parentColl)
         : base(parentColl)
      {
      }
   }//class HistoryPriceBasicCollection
}//namespace
