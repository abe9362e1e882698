using System.Data.Linq;
using System.Diagnostics.CodeAnalysis;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;


namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// Collection of processing-reason rules with a BuiltIn filter switch and a lookup by reason
    /// kind, rule type and order state.
    /// </summary>
    public class ProcessingReasonRuleCollection : BasicCollection
    {
        #region Konstruktory

        /// <summary>
        /// Konstruktor na základě jména
        /// </summary>
        /// <remarks>Pokud kolekce naplňována hodnotami z databáze, pak se musí explicitně zavolat metoda <see cref="BasicCollection.FillAttrsFromDB()"/></remarks>
        /// <param name="core">Odkaz na objekt BusinessCore</param>
        /// <param name="Name">Jméno kolekce</param>
        public ProcessingReasonRuleCollection(BusinessCore core, string Name)
            : base(core, Name)
        {
        }

        /// <summary>
        /// Konstruktor na základě kolekce
        /// </summary>
        /// <param name="parentCollection">Odkaz na překrývanou kolekci</param>
        /// <remarks>Jedná se o pseudookekci, data jsou přebírána z nadřízené kolekce</remarks>
        public ProcessingReasonRuleCollection(BasicCollection parentCollection)
            : base(parentCollection)
        {
        }

        /// <summary>
        /// Konstruktor pro dynamickou kolekci
        /// </summary>
        /// <param name="core">Odkaz na objekt BusinessCore</param>
        /// <param name="Name">Jméno kolekce</param>
        /// <param name="Owner">Vlastník kolekce</param>
        protected ProcessingReasonRuleCollection(BusinessCore core, string Name, BaseBusinessObject Owner)
            : base(core, Name, Owner)
        {
        }

        /// <summary>
        /// Konstruktor na základě ObjectAttributesList
        /// </summary>
        /// <param name="inpBussinessCore">Odkaz na Core</param>
        /// <param name="objAttrsList">ObjectAttributesList obsahující data</param>
        /// <remarks>Jedná se o kolekci s fixním obsahem, která nemůže být dále plněna nebyt provedeny její reset.</remarks>
        public ProcessingReasonRuleCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {
        }

        /// <summary>
        /// Consctructor for a dynamical ObjectAttrsList based custom collection
        /// </summary>
        /// <param name="inpBussinessCore">Odkaz na Core</param>
        /// <param name="objAttrsList"></param>
        /// <param name="Owner">Vlastník</param>
        protected ProcessingReasonRuleCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, BaseBusinessObject Owner)
            : base(inpBussinessCore, objAttrsList, Owner)
        {
        }
        #endregion

        /// <summary>
        /// True only when an Equal filter on BuiltIn with value 1 is applied to the SQL query.
        /// </summary>
        public bool BuiltInOnly
        {
            get
            {
                WhereFilterValue fv = this.DynamicSql.FilterRoot.IsAppliedConstr("BuiltIn", EnumCompareOperator.Equal);
                return fv != null && fv.Value != null && (int)fv.Value == 1;
            }
            set
            {
                // Turning the filter on again while it is on, or off while it is off, leaves both
                // filters untouched.
                if (!this.BuiltInOnly)
                {
                    if (value)
                    {
                        // The same condition goes to both the SQL query and the view filter, so
                        // database results and in-memory views match.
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
                        WhereFilterValue fvd = this.DynamicSql.FilterRoot.IsAppliedConstr("BuiltIn", EnumCompareOperator.Equal);
                        // The filter is known to exist here, because BuiltInOnly returned true.
                        this.DynamicSql.FilterRoot.RemoveFilterValue(fvd);

                        WhereFilterValue fvv = this.ViewFilter.FilterRoot.IsAppliedConstr("BuiltIn", EnumCompareOperator.Equal);
                        // The view filter is removed only if it is still present.
                        if (fvv != null) this.ViewFilter.FilterRoot.RemoveFilterValue(fvv);
                    }
                }
            }
        }

        /// <summary>
        /// Linear scan that returns the first rule matching all three keys, or null if none
        /// matches. With duplicate rules, the one that comes earliest in the collection wins.
        /// </summary>
        public virtual ProcessingReasonRule FindRule(ProcessingReasonKind kind, EnumProcessingReasonRule ruleType, short OrderState)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Every item is assumed to be a ProcessingReasonRule. Any other item would make
                // the cast return null and fail on the next line.
                ProcessingReasonRule rule = this[i] as ProcessingReasonRule;
                // kind must not be null, because its identifier is read for every item.
                if (rule.IDProcessingReasonKind == kind.IDProcessingReasonKind && rule.RuleType == ruleType && rule.OrderState == OrderState) return rule;
            }
            return null;
        }
    }

    /// <summary>
    /// Rule collection owned by one ProcessingReasonKind, so a lookup needs only the rule type and
    /// the order state.
    /// </summary>
    public class ProcessingReasonRuleCollectionForReasonKind : ProcessingReasonRuleCollection
    {
        #region Konstruktory

        /// <summary>
        /// Konstruktor na základě jména
        /// </summary>
        /// <remarks>Pokud kolekce naplňována hodnotami z databáze, pak se musí explicitně zavolat metoda <see cref="BasicCollection.FillAttrsFromDB()"/></remarks>
        /// <param name="core">Odkaz na objekt BusinessCore</param>
        /// <param name="Name">Jméno kolekce</param>
        /// <param name="Owner">Vlastník kolekce</param>
        public ProcessingReasonRuleCollectionForReasonKind(BusinessCore core, string Name, ProcessingReasonKind Owner)
            : base(core, Name, Owner)
        {
        }

        /// <summary>
        /// Konstruktor na základě kolekce
        /// </summary>
        /// <param name="parentCollection">Odkaz na překrývanou kolekci</param>
        /// <remarks>Jedná se o pseudookekci, data jsou přebírána z nadřízené kolekce</remarks>
        public ProcessingReasonRuleCollectionForReasonKind(BasicCollection parentCollection)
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
        public ProcessingReasonRuleCollectionForReasonKind(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, ProcessingReasonKind Owner)
            : base(inpBussinessCore, objAttrsList, Owner)
        {
        }

        #endregion



        public virtual GDPR.ProcessingReasonRule FindRule(EnumProcessingReasonRule ruleType, short OrderState)
        {
            // The owning kind is taken from ParentObject. A collection built from a parent
            // collection has no kind owner, so kind would be null in the call.
            return this.FindRule(this.ParentObject as ProcessingReasonKind, ruleType, OrderState);
        }
    } // of ProcessingReasonRuleCollectionForReasonKind

} // of namespace
