using System.Data.Linq;
using System.Diagnostics.CodeAnalysis;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;


namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// Collection of processing-reason rules that are tied to order states. It can be filled from
    /// the database, taken over from a parent collection, or built from a fixed
    /// ObjectAttributesList.
    /// </summary>
    public class ProcessingReasonRuleInOrderStateCollection : BasicCollection
    {
        #region Konstruktory

        /// <summary>
        /// Konstruktor na základě jména
        /// </summary>
        /// <remarks>Pokud kolekce naplňována hodnotami z databáze, pak se musí explicitně zavolat metoda <see cref="BasicCollection.FillAttrsFromDB()"/></remarks>
        /// <param name="core">Odkaz na objekt BusinessCore</param>
        /// <param name="Name">Jméno kolekce</param>
        public ProcessingReasonRuleInOrderStateCollection(BusinessCore core, string Name)
            : base(core, Name)
        {
        }

        /// <summary>
        /// Konstruktor na základě kolekce
        /// </summary>
        /// <param name="parentCollection">Odkaz na překrývanou kolekci</param>
        /// <remarks>Jedná se o pseudookekci, data jsou přebírána z nadřízené kolekce</remarks>
        public ProcessingReasonRuleInOrderStateCollection(BasicCollection parentCollection)
            : base(parentCollection)
        {
        }

        /// <summary>
        /// Konstruktor pro dynamickou kolekci
        /// </summary>
        /// <param name="core">Odkaz na objekt BusinessCore</param>
        /// <param name="Name">Jméno kolekce</param>
        /// <param name="Owner">Vlastník kolekce</param>
        protected ProcessingReasonRuleInOrderStateCollection(BusinessCore core, string Name, BaseBusinessObject Owner)
            : base(core, Name, Owner)
        {
        }

        /// <summary>
        /// Konstruktor na základě ObjectAttributesList
        /// </summary>
        /// <param name="inpBussinessCore">Odkaz na Core</param>
        /// <param name="objAttrsList">ObjectAttributesList obsahující data</param>
        /// <remarks>Jedná se o kolekci s fixním obsahem, která nemůže být dále plněna nebyt provedeny její reset.</remarks>
        public ProcessingReasonRuleInOrderStateCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {
        }

        /// <summary>
        /// Consctructor for a dynamical ObjectAttrsList based custom collection
        /// </summary>
        /// <param name="inpBussinessCore">Odkaz na Core</param>
        /// <param name="objAttrsList"></param>
        /// <param name="Owner">Vlastník</param>
        protected ProcessingReasonRuleInOrderStateCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, BaseBusinessObject Owner)
            : base(inpBussinessCore, objAttrsList, Owner)
        {
        }
        #endregion

        /// <summary>
        /// True only when an Equal filter on BuiltIn with value 1 is applied to the SQL filter. A
        /// filter with any other value reads as false.
        /// </summary>
        public bool BuiltInOnly
        {
            get
            {
                WhereFilterValue fv = this.DynamicSql.FilterRoot.IsAppliedConstr("BuiltIn", EnumCompareOperator.Equal);
                // Value is cast to int, so a BuiltIn filter that holds a value of another boxed
                // type would throw here.
                return fv != null && fv.Value != null && (int)fv.Value == 1;
            }
            set
            {
                // Adding the filter only when it is not already applied prevents the same BuiltIn
                // condition from being stacked twice.
                if (!this.BuiltInOnly)
                {
                    if (value)
                    {
                        // The filter is added both to the SQL query and to the view filter, so
                        // that rows already loaded are filtered the same way as rows fetched
                        // later.
                        WhereFilterValue fvd = this.DynamicSql.FilterRoot.AddFilterValue(BusinessCore.Config.GetConstraint("BuiltIn"));
                        fvd.Value = 1;
                        fvd.CompareOperator = EnumCompareOperator.Equal;

                        WhereFilterValue fvv = this.ViewFilter.FilterRoot.AddFilterValue(BusinessCore.Config.GetConstraint("BuiltIn"));
                        fvv.Value = 1;
                        fvv.CompareOperator = EnumCompareOperator.Equal;
                    }
                }
                else
                {
                    if (!value)
                    {
                        // This branch runs only when BuiltInOnly was true, so the SQL filter is
                        // known to be present here.
                        WhereFilterValue fvd = this.DynamicSql.FilterRoot.IsAppliedConstr("BuiltIn", EnumCompareOperator.Equal);
                        this.DynamicSql.FilterRoot.RemoveFilterValue(fvd);

                        WhereFilterValue fvv = this.ViewFilter.FilterRoot.IsAppliedConstr("BuiltIn", EnumCompareOperator.Equal);
                        // The view filter may have been removed separately, so it is checked for
                        // null before removal.
                        if (fvv != null) this.ViewFilter.FilterRoot.RemoveFilterValue(fvv);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rule-in-order-state collection owned by a ProcessingReasonKind. The Owner parameter is
    /// narrowed to that type while the protected base constructors stay hidden.
    /// </summary>
    public class ProcessingReasonRuleInOrderStateCollectionFoRule : ProcessingReasonRuleInOrderStateCollection
    {
        #region Konstruktory

        /// <summary>
        /// Konstruktor na základě jména
        /// </summary>
        /// <remarks>Pokud kolekce naplňována hodnotami z databáze, pak se musí explicitně zavolat metoda <see cref="BasicCollection.FillAttrsFromDB()"/></remarks>
        /// <param name="core">Odkaz na objekt BusinessCore</param>
        /// <param name="Name">Jméno kolekce</param>
        /// <param name="Owner">Vlastník kolekce</param>
        public ProcessingReasonRuleInOrderStateCollectionFoRule(BusinessCore core, string Name, GDPR.ProcessingReasonKind Owner)
            : base(core, Name, Owner)
        {
        }

        /// <summary>
        /// Konstruktor na základě kolekce
        /// </summary>
        /// <param name="parentCollection">Odkaz na překrývanou kolekci</param>
        /// <remarks>Jedná se o pseudookekci, data jsou přebírána z nadřízené kolekce</remarks>
        public ProcessingReasonRuleInOrderStateCollectionFoRule(BasicCollection parentCollection)
            : base(parentCollection)
        {
        }

        /// <summary>
        /// Konstruktor na základě ObjectAttributesList
        /// </summary>
        /// <param name="inpBussinessCore">Odkaz na Core</param>
        /// <param name="objAttrsList">ObjectAttributesList obsahující data</param>
        /// <param name="Owner">Vlastník</param>
        /// <remarks>Jedná se o kolekci s fixním obsahem, která nemůže být dále plněna nebyt provedeny její reset.</remarks>
        public ProcessingReasonRuleInOrderStateCollectionFoRule(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, GDPR.ProcessingReasonKind Owner)
            : base(inpBussinessCore, objAttrsList, Owner)
        {
        }

        #endregion



    } // of ProcessingReasonRuleInOrderStateCollectionFoRule

} // of namespace
