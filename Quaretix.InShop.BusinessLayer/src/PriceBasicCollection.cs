/*
 * Price collection that narrows its query with four equality filters (default and action price
 * list, selected and default currency) and adds the basic price type constraint to the selected
 * fields. Each filter starts at 0 and is read and written through an int property.
 * FindPriceByConstraint then searches the loaded items by a constraint value, preferring a
 * requested currency.
 */
using System;
using System.Data.SqlClient;

using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
   /// <summary>
   /// Trida kolekce cen pro cenu zakladni (jejich dedova by mela byt dana z parenta)
   /// </summary>
   public class PriceBasicCollection : PriceCollection
   {
      /// <summary>
      /// The properties read and write the Value of these filter entries rather than separate
      /// fields, so setting a property changes the query filter itself.
      /// </summary>
      private WhereFilterValue _IDDefaultPriceList;
      private WhereFilterValue _IDActionPriceList;
      private WhereFilterValue _IDSelectedCurrency;
      private WhereFilterValue _IDDefaultCurrency;

      public PriceBasicCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
         : base(inpBussinessCore, inpName, Owner)
      {

         // Each filter is added to the filter root for a constraint taken from the business
         // configuration, compared with Equal and started at 0 until a property sets it.
         _IDDefaultPriceList = _DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDDefaultPriceList"));
         _IDDefaultPriceList.CompareOperator = EnumCompareOperator.Equal;
         _IDDefaultPriceList.Value = 0;
         _IDActionPriceList = _DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDActionPriceList"));
         _IDActionPriceList.CompareOperator = EnumCompareOperator.Equal;
         _IDActionPriceList.Value = 0;
         _IDSelectedCurrency = _DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDSelectedCurrency"));
         _IDSelectedCurrency.CompareOperator = EnumCompareOperator.Equal;
         _IDSelectedCurrency.Value = 0;
         _IDDefaultCurrency = _DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDDefaultCurrency"));
         _IDDefaultCurrency.CompareOperator = EnumCompareOperator.Equal;
         _IDDefaultCurrency.Value = 0;
         _DynamicSql.SelectedFields.Add(_BusinessCore.Config.GetConstraint("BasicPriceType"));
      }

      public PriceBasicCollection(BasicCollection inParentCollection)
         : base(inParentCollection)
      {
         // The cast requires the parent to be a PriceBasicCollection; only the default price list
         // filter is taken from it.
         _IDDefaultPriceList = ((PriceBasicCollection)inParentCollection)._IDDefaultPriceList;
      }

      public int IDDefaultPriceList
      {
         get { return (int)_IDDefaultPriceList.Value; }
         set
         {
            _IDDefaultPriceList.Value = value;
         }
      }

      public int IDActionPriceList
      {
         get { return (int)_IDActionPriceList.Value; }
         set
         {
            _IDActionPriceList.Value = value;
         }
      }

      public int IDSelectedCurrency
      {
         get { return (int)_IDSelectedCurrency.Value; }
         set
         {
            _IDSelectedCurrency.Value = value;
         }
      }

      public int IDDefaultCurrency
      {
         get { return (int)_IDDefaultCurrency.Value; }
         set
         {
            _IDDefaultCurrency.Value = value;
         }
      }


      // Najde cenu podle daneho pole ID a hodnoty (pokud ho tam ma)
      public Price FindPriceByConstraint(ConstraintDef Constr, int constraintValue, Currency ForCurrency)
      {
         // Passes onlyExactCurrency as false, so a match in another currency can still be
         // returned.
         return FindPriceByConstraint(Constr, constraintValue, ForCurrency, false);
      }

      // Najde cenu podle daneho pole ID a hodnoty (pokud ho tam ma)
      public Price FindPriceByConstraint(ConstraintDef Constr, int constraintValue, Currency ForCurrency, bool onlyExactCurrency)
      {
         int priceValue;
         Price foundPriceInOtherCurrency = null;

         for (int i = 0; i < Count; i++)
         {
            // Scans the items in order and converts each item's value for Constr to int with
            // Convert.ToInt32 before comparing it to constraintValue.
            priceValue = System.Convert.ToInt32(this[i].GetConstraintValue(Constr));
            if (priceValue == constraintValue)
            {
               // pokud neni pozadovana mena nebo se cena nachazi v hledane mene, vratime ji
               if (ForCurrency == null || this[i].IDCurrency == ForCurrency.IDCurrency)
                  return this[i];

               // jinak si poznacime nalezenou cenu a budeme v hledani dale pokracovat
               foundPriceInOtherCurrency = this[i];
            }
         }

         // Example: items with value 5 in currencies A then B, searched for 5 in currency C, yield
         // the B item, because later matches overwrite earlier ones. With onlyExactCurrency true
         // the result is null, and with no matching value at all it is null either way.
         if (onlyExactCurrency)
            return null;

         return foundPriceInOtherCurrency;
      }


   }//class PriceBasicCollection
}
