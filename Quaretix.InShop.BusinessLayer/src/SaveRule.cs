/*
 * Applies "save rules" to business objects. Each rule sets one target property to a true value
 * when its conditions match and, optionally, to a false value otherwise. SaveRulesList parses rule
 * lines and merges rules with the same target and priority into a SwitchCaseSaveRule, whose first
 * matching sub-rule wins. Rules run either in memory on one object through ApplyOn, or set-wise in
 * SQL through ApplyOnAllAsync. The SQL path fills a #tmpProducts temp table with every non-deleted
 * product, writes true values for matching rows, and resolves the remaining rows. It then stamps
 * and updates only the changed products inside a transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Logging;
namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Ordered collection of rules; order matters because ApplyOn runs rules in list order, so
    /// later rules can overwrite earlier ones on the same property.
    /// </summary>
    public class SaveRulesList : List<SaveRule>
    {
        public bool HasInactive { get; set; }

        /// <summary>
        /// Lines that FromLine rejects (fewer than two parts or no conditions) are skipped
        /// silently; accepted rules go through the merging Add below, not List.Add.
        /// </summary>
        public void Load(List<string> lines)
        {
            foreach (var line in lines)
            {
                var rule = SaveRule.FromLine(line);
                if (rule != null)
                    Add(rule);
            }
        }

        /// <summary>
        /// For each rule the target accepts, the rule writes its value. For Product targets, the
        /// backing ProductSaveRule is flagged as used and saved only on the first application, so
        /// repeated runs cause no extra saves.
        /// </summary>
        public void ApplyOn(BaseBusinessObject target)
        {

            foreach (SaveRule rule in this)
            {
                if (rule.CanBeApplied(target))
                {
                    rule.ApplyOn(target);
                    if (target is Product && rule.ProductSaveRule != null)
                    {
                        if (rule.ProductSaveRule.IsUsed == false)
                        {
                            rule.ProductSaveRule.IsUsed = true;
                            rule.ProductSaveRule.Save();
                        }
                    }                    
                }
            }            
        }

        /// <summary>
        /// Same sequence as ApplyOn, but the ProductSaveRule is persisted with SaveAsync; the rule
        /// itself is still applied synchronously.
        /// </summary>
        public async Task ApplyOnAsync(BaseBusinessObject target)
        {

            foreach (SaveRule rule in this)
            {
                if (rule.CanBeApplied(target))
                {
                    rule.ApplyOn(target);
                    if (target is Product && rule.ProductSaveRule != null)
                    {
                        if (rule.ProductSaveRule.IsUsed == false)
                        {
                            rule.ProductSaveRule.IsUsed = true;
                            await rule.ProductSaveRule.SaveAsync();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True as soon as any rule needs the language-attribute join; false for an empty list.
        /// </summary>
        public bool DependsOnLangAttrs
        {
            get
            {
                foreach (SaveRule rule in this)
                {
                    if (rule.DependsOnLangAttrs)
                        return true;
                }                
                return false;
            }
        }

        /// <summary>
        /// True as soon as any rule needs the level tables; false for an empty list.
        /// </summary>
        public bool DependsOnInlevels
        {
            get
            {
                foreach (SaveRule rule in this)
                {
                    if (rule.DependsOnInlevels)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True as soon as any rule needs the product-parameter tables; false for an empty list.
        /// </summary>
        public bool DependsOnParams
        {
            get
            {
                foreach (SaveRule rule in this)
                {
                    if (rule.DependsOnParams)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Appends without the merge performed by Add, so two rules with the same target and
        /// priority can coexist as separate entries.
        /// </summary>
        public void SimpleAdd(SaveRule anotherRule)
        {
            base.Add(anotherRule);
        }

        /// <summary>
        /// Hides List.Add so that rules sharing a target property (compared case-insensitively) and
        /// priority become one SwitchCaseSaveRule. Example: adding "Sale" at priority 5 when "sale"
        /// at priority 5 exists wraps the existing rule in a switch, puts the switch at the same
        /// index, and adds the new rule as a further case.
        /// </summary>
        public new void Add(SaveRule anotherRule)
        {
            int idx = FindIndex(item => string.Compare(item.TargetProperty, anotherRule.TargetProperty, true) == 0
                && item.Priority == anotherRule.Priority);

            if (idx != -1)
            {
                SaveRule baseRule = this[idx];
                SwitchCaseSaveRule switchRule = null;
                // An existing switch is reused, so a third rule with the same key becomes another
                // case in it instead of being nested.
                if (baseRule is SwitchCaseSaveRule)
                    switchRule = (SwitchCaseSaveRule)baseRule;
                else
                {
                    switchRule = new SwitchCaseSaveRule(baseRule);
                    this[idx]  = switchRule;
                }
                switchRule.Add(anotherRule);
            }
            else
                base.Add(anotherRule);
        }

        /// <summary>
        /// Returns the largest MinPriority among the rules, or int.MinValue when the list is empty.
        /// </summary>
        internal int GetMinPriority()
        {
            int prio = int.MinValue;
            foreach (SaveRule rule in this)
            {
                if (rule.MinPriority > prio)
                    prio = rule.MinPriority;                
            }
            return prio;
        }

        /// <summary>
        /// Distinct target property names in first-seen order; comparison here is case-sensitive,
        /// unlike the merge in Add.
        /// </summary>
        public List<string> GetAllTargetProperties()
        {
            List<string> result = new List<string>();
            for (int  i = 0;  i < this.Count;  i++)
	        {
                SaveRule anotherRule = this[i];
                if (result.Contains(anotherRule.TargetProperty) == false)
                    result.Add(anotherRule.TargetProperty);
	        }
            return result;
        }

        /// <summary>
        /// True when any target property (upper-cased) starts with "SIGN" or is one of the listed
        /// flag names; false for an empty list.
        /// </summary>
        public bool ContainsFlags()
        {
            for (int i = 0; i < this.Count; i++)
            {
                SaveRule rule = this[i];
                string name = rule.TargetProperty.ToUpper();
                if (name.StartsWith("SIGN"))
                    return true;
                switch (name)
                {
                    case "ACTION":
                    case "HIDDEN":
                    case "NEW":
                    case "NOTINSTORE":
                    case "PREPARING":
                    case "PRICEHIDDEN":
                    case "SALE":
                    case "SALEFORBIDDEN":
                    case "TIP":
                    case "FREESHIPPING":
                    case "FREESHIPPINGFORORDER":
                    case "FORBIDDEN":
                    case "XMLFORBIDDEN":
                        return true;
                }
            }
            return false;
        }        
    }


    /// <summary>
    /// One conditional assignment: TargetProperty receives ValueOnTrue when Conditions match,
    /// otherwise ValueOnFalse unless IsSetFalseValueDisabled. ProductSaveRule, when set, links the
    /// rule to its stored record and supplies name, change date and parent level or property.
    /// </summary>
    public class SaveRule
    {
        /// <summary>
        /// Only controls logging of each SQL command and its affected count in execCmdAsync; errors
        /// are logged regardless.
        /// </summary>
        public static bool DebugEnabled { get; set; }
        public int Priority { get; set; }
        public ProductSaveRule ProductSaveRule { get; set; }
        public string TargetProperty { get; set; }
        /// <summary>
        /// Filled lazily from the first target object by getTargetPropertyType, or copied in by
        /// SwitchCaseSaveRule.Add; while it is null the SQL helpers fall back to guessing the
        /// column type from the property name.
        /// </summary>
        public Type TargetPropertyType { get; set; }
        public string ValueOnTrue { get; set; }
        public string ValueOnFalse { get; set; }
        /// <summary>
        /// When true, non-matching objects keep their current value; in the SQL path their temp
        /// rows are deleted instead of receiving ValueOnFalse.
        /// </summary>
        public bool IsSetFalseValueDisabled { get; set; }

        /// <summary>
        /// Conditions of this rule; an empty set makes FromLine reject the line.
        /// </summary>
        internal RuleConditions Conditions = new RuleConditions();

        /// <summary>
        /// Produces "Set Target=True FOR conditions", prefixed with "[name]: " when the backing
        /// record has a name.
        /// </summary>
        public override string ToString()
        {
            string xstr = "Set " + TargetProperty + "=" + this.ValueOnTrue;
            xstr = xstr + " FOR " + this.Conditions.ToString();
            if (this.ProductSaveRule != null && !string.IsNullOrEmpty(this.ProductSaveRule.Name))
                xstr = "[" + this.ProductSaveRule.Name + "]: " + xstr;
            return xstr;
        }

        /// <summary>
        /// Resolves the property type once and caches it. A missing property throws
        /// MissingMemberException naming the object type and property, so a misspelled target fails
        /// on first application instead of being ignored.
        /// </summary>
        private Type getTargetPropertyType(BaseBusinessObject target)
        {
            if (TargetPropertyType == null)
            {
                PropertyInfo pi = target.GetPropertyInfo(this.TargetProperty);
                if (pi == null)
                {
                    string objName = target.GetType().Name;
                    throw new System.MissingMemberException(string.Format("Object of type {0} missing property {1}", objName, this.TargetProperty));
                }
                TargetPropertyType = pi.PropertyType;
            }
            return TargetPropertyType;
        }

        /// <summary>
        /// Normally the literal ValueOnTrue string. For a Product whose rule record refers to a
        /// parameter object with operator HASPARAM and option TrueValueUseParamValue, the product's
        /// own parameter value (the refinement's DefaultValue) is used instead. If the product has
        /// no such refinement it falls back to ValueOnTrue.
        /// </summary>
        private object GetValueOnTrue(BaseBusinessObject target)
        {
            //Get true value by parameter
            if (target is Product && ProductSaveRule !=null && ProductSaveRule.ISObject.IDISObjectType == (int)ISObjectTypeEnum.PROPERTY) 
            {
                bool useParamAsValue = false;
                if (string.Compare(ProductSaveRule.CompareOperator, "HASPARAM", true) == 0)
                {
                    useParamAsValue = ProductSaveRule.GetOption("TrueValueUseParamValue", false);
                    if (useParamAsValue)
                    {
                        var product = target as Product;
                        if (product != null)
                        {
                            var pref = product.ProductPropertyRefinements.FindByPropertyUniqueID(ProductSaveRule.ISObject.ExternalID);
                            if (pref != null)
                            {
                                return pref.DefaultValue;
                            }
                        }
                    }
                }
            }

            return ValueOnTrue;
        }

        #region Apply part

        /// <summary>
        /// Matching and conversion happen first; the write is skipped only when the object does not
        /// match and false-value writing is disabled.
        /// </summary>
        public virtual void ApplyOn(BaseBusinessObject target)
        {
            bool isMatch = this.IsMatch(target);
            Type t = this.getTargetPropertyType(target);
            object value = null;
            if (isMatch)
            {
                object value_on_true = this.GetValueOnTrue(target);
                // The raw value is converted to the property's CLR type before SetValue, so string
                // values from rule lines such as "1" can be assigned to typed properties.
                value = StaticFunctions.ConvertToSystemType(value_on_true, t);
            }
            else
                value = StaticFunctions.ConvertToSystemType(this.ValueOnFalse, t);
            if (isMatch || IsSetFalseValueDisabled == false)
                target.SetValue(this.TargetProperty, value);
        }

        /// <summary>
        /// Writes the true value unconditionally; used by SwitchCaseSaveRule after it has already
        /// chosen the matching case.
        /// </summary>
        internal void SetTrueValue(BaseBusinessObject target)
        {
            Type t = this.getTargetPropertyType(target);
            object value_on_true = this.GetValueOnTrue(target);
            object value = StaticFunctions.ConvertToSystemType(value_on_true, t);
            target.SetValue(this.TargetProperty, value);            
        }

        /// <summary>
        /// Writes the false value unconditionally; the caller decides whether false values are
        /// enabled.
        /// </summary>
        internal void SetFalseValue(BaseBusinessObject target)
        {
            Type t = this.getTargetPropertyType(target);
            object value = null;
            value = StaticFunctions.ConvertToSystemType(this.ValueOnFalse, t);
            target.SetValue(this.TargetProperty, value);
        }

        public virtual bool DependsOnLangAttrs
        {
            get { return this.Conditions.DependsOnLangAttrs; }
        }

        public virtual bool DependsOnInlevels
        {
            get { return this.Conditions.DependsOnInlevels; }
        }

        public virtual bool DependsOnParams
        {
            get
            { return this.Conditions.DependsOnParams; }
        }

        /// <summary>
        /// Marks a rule scheduled for deletion: it never matches, the SQL path writes no true
        /// values for it, and MarkAsUsed deletes its record.
        /// </summary>
        public bool Removing { get; internal set; }
              
        /// <summary>
        /// A plain rule reports its record's ChangedOn as both minimum and maximum; without a
        /// record it reports the widest range (MinValue and MaxValue).
        /// </summary>
        public virtual DateTime MinChangeDate
        {
            get 
            {
                if (this.ProductSaveRule != null)
                    return this.ProductSaveRule.ChangedOn;
                return DateTime.MinValue;
            }
        }

        public virtual DateTime MaxChangeDate
        {
            get 
            {
                if (this.ProductSaveRule != null)
                    return this.ProductSaveRule.ChangedOn;
                return DateTime.MaxValue;
            }
        }

        public virtual int MinPriority
        {
            get { return this.Priority; }
        }

        public virtual int MaxPriority
        {
            get { return this.Priority; }
        }

        /// <summary>
        /// Level and property come from the backing record; both are null for rules parsed from
        /// text without one.
        /// </summary>
        public Level ParentLevel
        {
            get 
            {
                if (this.ProductSaveRule != null)
                {
                    return this.ProductSaveRule.ParentLevel;                    
                }
                return null;
            }
        }

        public Property ParentProperty
        {
            get
            {
                if (this.ProductSaveRule != null)
                    return this.ProductSaveRule.ParentProperty;
                return null;
            }
        }

        /// <summary>
        /// Format is "Target[=True[|False]];condition;condition...". A bare "Sale;cond" gives true
        /// "true" and false "false". "Sale=1|0;cond" gives true "1" and false "0". "Sale=1;cond"
        /// sets only the true value, leaving ValueOnFalse null.
        /// </summary>
        public static SaveRule FromLine(string line)
        {
            string[] arr = line.Split(';');
            if (arr.Length < 2) return null;
            SaveRule rule = new SaveRule();
            if (arr[0].IndexOf('=') == -1) 
            {
                rule.TargetProperty = arr[0];
                rule.ValueOnTrue = "true";
                rule.ValueOnFalse = "false";
            } 
            else 
            {
                string[] vals = StaticFunctions.SplitNameValue(arr[0]);
                var sval = vals[1];
                rule.TargetProperty = vals[0];
                if (sval.IndexOf('|') != -1) 
                {
                    var svals = StaticFunctions.SplitNameValue(sval, '|');
                    rule.ValueOnTrue = svals[0];
                    rule.ValueOnFalse = svals[1];
                }
                else                
                    rule.ValueOnTrue = sval;
            }            
            for (int i = 1; i < arr.Length; i++)
            {
                var sval = arr[i];
                // Parts starting with RULEOPTIONS= (any case) are not conditions and are dropped
                // here.
                if (sval.ToUpper().StartsWith("RULEOPTIONS="))
                    continue;
                RuleCondition condition = RuleCondition.FromLine(sval);
                if (condition != null)
                    rule.Conditions.Add(condition);
            }
            // A line whose conditions all fail to parse yields null, so the list never holds a
            // rule that matches unconditionally.
            if (rule.Conditions.IsEmpty() == false)
                return rule;
            return null;
        }

        /// <summary>
        /// Removing short-circuits matching, so a rule being deleted falls back to its false value
        /// (or leaves the value alone).
        /// </summary>
        internal virtual bool IsMatch(BaseBusinessObject target)
        {
            if (this.Removing)
                return false;
            else
                return this.Conditions.IsMatch(target);
        }

        /// <summary>
        /// The target object decides whether the rule applies at all; a rule it refuses writes
        /// neither true nor false value.
        /// </summary>
        internal bool CanBeApplied(BaseBusinessObject target)
        {
            return target.CanApplyRule(this);
        }

        #endregion

        /// <summary>
        /// For a rule being removed, the record is first saved as unused and then saved again
        /// flagged as deleted, in that order. Otherwise it is flagged as used, with a save only
        /// when that flag actually changes.
        /// </summary>
        public virtual void MarkAsUsed()
        {
            if (this.ProductSaveRule != null)
            {

                if (this.Removing)
                {
                    this.ProductSaveRule.IsUsed = false;
                    this.ProductSaveRule.Save();
                    this.ProductSaveRule.SignedAsDeleted(true);
                    this.ProductSaveRule.Save();
                }
                else
                {
                    if (!this.ProductSaveRule.IsUsed)
                    {
                        this.ProductSaveRule.IsUsed = true;
                        this.ProductSaveRule.Save();
                    } 
                }               
            }
        }

        #region DynamicFilter
        /// <summary>
        /// Uses this rule's own dependency flags, which SwitchCaseSaveRule overrides to cover all
        /// of its cases.
        /// </summary>
        public virtual string GetSQLJoin(BusinessCore core)
        {
            return this.GetSQLJoin(core, this.DependsOnInlevels, this.DependsOnParams, this.DependsOnLangAttrs);
        }

        /// <summary>
        /// Builds only the joins the conditions need. The level and parameter joins use the
        /// ISObject aliases LevelISO and PropertyISO so ISObject can be joined alongside the main
        /// ISObject join. The parameter text value falls back from the product's text refinement to
        /// the product default and then the property default. Language joins use the core's default
        /// language.
        /// </summary>
        public virtual string GetSQLJoin(BusinessCore core, bool dependsOnInlevels, bool dependsOnParams, bool dependsOnLangAttrs)
        {
            string sJoin = "";
            if (dependsOnInlevels)
                sJoin += "  INNER JOIN Inlevels ON Product.intIDProduct = inlevels.intIDProduct  \n"
                                 + "    INNER JOIN Level ON Level.intIDLevel = inlevels.intIDLevel \n"
                                 + "    INNER JOIN ISObject as LevelISO ON LevelISO.intIDISObject = Level.intIDISObject \n";
            if (dependsOnParams)
                sJoin += "  INNER JOIN ProductPropertyRefinement ON Product.intIDProduct = ProductPropertyRefinement.intIDProduct \n"
                       + "    INNER JOIN Property ON ProductPropertyRefinement.intIDProperty = Property.intIDProperty \n"
                       + "    INNER JOIN ISObject as PropertyISO ON Property.intIDISObject = PropertyISO.intIDISObject \n"
                       + "    LEFT JOIN ProductPropertyTextValueRefinement ON ProductPropertyTextValueRefinement.intIDProductPropertyRefinement = ProductPropertyRefinement.intIDProductPropertyRefinement \n"
                       + "    LEFT JOIN PropertyTextValue ON PropertyTextValue.intIDPropertyTextValue = IsNull(ProductPropertyTextValueRefinement.intIDPropertyTextValue, IsNull(ProductPropertyRefinement.intIDDefaultPropertyTextValue, Property.intIDDefaultPropertyTextValue)) \n"
                       + "    LEFT JOIN PropertyTextValueLangAttrs ON PropertyTextValue.intIDPropertyTextValue = PropertyTextValueLangAttrs.intIDPropertyTextValue and PropertyTextValueLangAttrs.intIDLanguage={DEFAULTLANGUAGEID} \n";
            if (dependsOnLangAttrs)
                sJoin += "  LEFT JOIN ProductBaseLangAttrs ON ProductBaseLangAttrs.intIDProductBase = Product.intIDProductBase and ProductBaseLangAttrs.intIDLanguage = {DEFAULTLANGUAGEID} \n";

            // The placeholder is replaced after all fragments are appended, so it is resolved in
            // both the parameter and language-attribute joins.
            sJoin = sJoin.Replace("{DEFAULTLANGUAGEID}", core.GetDefaultLanguageID().ToString());

            return sJoin;
        }

        /// <summary>
        /// WHERE clause comes entirely from the conditions; the joins above must supply every table
        /// they reference.
        /// </summary>
        public string GetSQLWhere(BusinessCore core)
        {
            return this.Conditions.getSQLConditions(core);
        }

        #endregion

        #region Apply Sql
        #region Other 

        /// <summary>
        /// Maps the property to its database column by a type prefix. Examples: "Sale" with no
        /// known type gives "bitSale", "Text4" gives "strText4", "Number2" gives "numNumber2", and
        /// "hideprice" maps to the column "bitPriceHidden". A known int or double type gives "num",
        /// and string gives "str".
        /// </summary>
        private string getFieldName()
        {
            string result = string.Empty;
            string logicalPrefix = "bit";
            if (TargetPropertyType == null)
            {
                if (TargetProperty.ToUpper().StartsWith("TEXT"))
                    logicalPrefix = "str";
                else
                    if (TargetProperty.ToUpper().StartsWith("NUMBER"))
                    logicalPrefix = "num";
            }
            else
            {
                if (this.TargetPropertyType == typeof(string)) { logicalPrefix = "str"; }
                else
                {
                    if (this.TargetPropertyType == typeof(int)) { logicalPrefix = "num"; }
                    else
                        if (this.TargetPropertyType == typeof(double)) { logicalPrefix = "num"; }
                }
            }
            if (TargetProperty.ToLower() == "hideprice")
                return logicalPrefix  + "PriceHidden";
            return logicalPrefix + this.TargetProperty;
        }

        private string getTargetFieldType()
        {
            return getTargetFieldType(null);
        }

        /// <summary>
        /// SQL type for the target column: bit by default, varchar for text, float for numbers (int
        /// included). Only varchar takes the size, so getTargetFieldType(255) for a text target
        /// gives "varchar(255)"; the early return for NUMBER names never carries a size.
        /// </summary>
        private string getTargetFieldType(int? size)
        {
            string resulType = "bit";
            if (this.TargetPropertyType == null)
            {
                if (TargetProperty.ToUpper().StartsWith("TEXT"))
                {
                    resulType = "varchar";
                }
                else
                    if (TargetProperty.ToUpper().StartsWith("NUMBER"))
                        return "float";
            }
            else
            {
                if (this.TargetPropertyType == typeof(string)) resulType = "varchar";
                else if (this.TargetPropertyType == typeof(int)) resulType = "float";
                else if (this.TargetPropertyType == typeof(double)) resulType = "float";
            }
            if (size.HasValue && resulType == "varchar")
                resulType += "(" + size.Value.ToString() + ")";
            return resulType;
        }
        #endregion

        /// <summary>
        /// Set-wise apply over all products. The sequence is: create temp table, prefill every
        /// product with NULL, write true values for matches, then resolve NULL rows and update
        /// changed products. The temp table is dropped in the finally block even if a later step
        /// throws; a failure while creating it propagates before the try.
        /// </summary>
        public virtual async Task<ApplySaveRulesResult> ApplyOnAllAsync(BusinessCore core, ILogger logger, IAbortableAction actionRegistration)
        {
            ApplySaveRulesResult result = new ApplySaveRulesResult();
            await createTempTable(core, logger);
            try
            {
                await prefillTempTable(core, result, logger);
                await setValueOfMatchingProductsInTempTable(core, result, logger, actionRegistration);
                await this.applyNewValueOnProductsByTempTable(core, result, logger, actionRegistration);
                result.Result = true;
            }
            finally
            {
                await dropTempTable(core, logger);
            }
            return result;
        }

        /// <summary>
        /// Runs one SQL command and returns the affected row count. On failure the phase, the
        /// exception and the full command are logged before rethrowing, so the caller still sees
        /// the error.
        /// </summary>
        private static async Task<int> execCmdAsync(string phase, BusinessCore core, string cmd, ILogger logger)
        {
            try
            {
                if (logger != null && DebugEnabled)
                    logger.Write(phase + "> Command: " + cmd);
                int affectedCount = await core.DBEngineMod.ExecuteNonQueryAsync(System.Data.CommandType.Text, cmd);
                if (logger != null && DebugEnabled)
                    logger.Write(phase + "> affected: " + affectedCount.ToString());
                return affectedCount;
            }
            catch (Exception ex)
            {
                if (logger != null)
                {
                    logger.Write(phase, ex);
                    logger.Write(" ERROR IN COMMAND: " + cmd);
                }
                throw;
            }
        }

        /// <summary>
        /// Text targets live in ProductBaseLangAttrs for the default language, so for varchar the
        /// target table switches and the language-attribute join is added; other types update
        /// Product directly.
        /// </summary>
        protected virtual async Task applyNewValueOnProductsByTempTable(BusinessCore core, ApplySaveRulesResult result, ILogger logger, IAbortableAction actionRegistration)
        {            
            if (actionRegistration != null && this.ProductSaveRule != null)
                actionRegistration.StartSubPhase(this.ProductSaveRule.Name + ":apply new value");
            string targetFieldType = this.getTargetFieldType();
            string sqlTrueValue = WhereFilterValue.ToSqlValue(this.ValueOnTrue, targetFieldType, false);
            bool joinNeeded = false;
            string targetTable = "Product";
            bool dependsOnParams = false;
            bool dependsOnLangAttrs = false;

            if (targetFieldType == "varchar")
            {
                joinNeeded = true;
                targetTable = "ProductBaseLangAttrs";
                dependsOnLangAttrs = true;
            }

            string anotherJoins = string.Empty;
            if (joinNeeded)
                anotherJoins = this.GetSQLJoin(core, false, dependsOnParams, dependsOnLangAttrs);

            string targetFieldName = this.getFieldName();

            string cmd;
            string phase;
            // Rows still NULL here matched nothing. They either receive the false value, or are
            // deleted so that the later updates never touch those products; FalseCount records
            // which of the two happened.
            if (IsSetFalseValueDisabled == false)
            { 
                cmd = "UPDATE #tmpProducts   SET TargetValue=" + WhereFilterValue.ToSqlValue(this.ValueOnFalse, targetFieldType, false) + "WHERE TargetValue IS NULL";
                phase = "Setting FalseValue in temp table for unmatching records";
                int falseCounter  = await execCmdAsync(phase, core, cmd, logger);
                result.FalseCount = falseCounter;
            }
            else
            {
                phase = "removing untouched records from temp table";
                cmd = "DELETE #tmpProducts WHERE TargetValue IS NULL";
                int falseCounter = await execCmdAsync(phase, core, cmd, logger);
                result.FalseCount = falseCounter;
            } 
            // Only when this call started the transaction does it commit or roll back; a rollback
            // happens only if the updates did not complete.
            bool isTrans = core.DBEngineMod.BeginTransaction();
            try
            {
                phase = "applyTrueFalseValueOnProductsByTempTable1.Marking as changed";
                string tabField = targetTable + "." + targetFieldName;
                string condition = tabField + " != NewTable.TargetValue";
                // Existing NULLs are replaced with a placeholder ('' for text, -999999999 for
                // numbers, 0 for bits) so that a NULL column still compares unequal to a new value
                // instead of yielding unknown and being skipped.
                switch (targetFieldType)
                {
                    case "varchar":
                        condition = "ISNULL(" + tabField + ",'') != NewTable.TargetValue";
                        break;
                    case "float":
                        condition = "ISNULL(" + tabField + ", -999999999) != NewTable.TargetValue";
                        break;
                    case "bit":
                        condition = "ISNULL(" + tabField + ", 0) != NewTable.TargetValue";
                        break;
                }
                condition = "      " + condition;
                // The change stamp must run before the field update: both use the same "value
                // differs" condition, and once the field is updated no row would still differ, so
                // no product would be stamped. The stamp records the session account and nest.
                cmd = "UPDATE ISObject \n" +
                      "  Set datChangedOn = GetDate(),  \n" +
                      "      intChangedBy = " + core.UserSession.IDAccount.ToString() + ",  \n" +
                      "      intChangedByNest = " + core.UserSession.UserNest.IDNest.ToString() + "  \n" +
                      "FROM Product        \n" +
                      "      INNER JOIN ISObject ON Product.intIDISObject = ISObject.intIDISObject and ISObject.bitIsDeleted=0    \n" +
                      "      INNER JOIN #tmpProducts as NewTable ON NewTable.intIDProduct = Product.intIDProduct \n" +
                      anotherJoins +
                      "WHERE \n" + condition;

                int cnt = await execCmdAsync(phase, core, cmd, logger);

                phase = "applyTrueFalseValueOnProductsByTempTable1.Updating product field " + targetFieldName;

                // Writes the new value only to non-deleted products whose value differs;
                // UpdatedCount therefore counts real changes, not all matches.
                cmd = "UPDATE " + targetTable + " \n" +
                      "  Set " + targetFieldName + "=NewTable.TargetValue \n" +
                      "FROM Product        \n" +
                      "      INNER JOIN ISObject ON Product.intIDISObject = ISObject.intIDISObject and ISObject.bitIsDeleted=0    \n" +
                      "      INNER JOIN #tmpProducts as NewTable ON NewTable.intIDProduct = Product.intIDProduct \n" +
                      anotherJoins + 
                      "WHERE \n"  + condition;

                int updatedCount = await execCmdAsync(phase, core, cmd, logger);
                result.UpdatedCount = updatedCount;
                
                result.Result = true;
                // Clearing isTrans after commit stops the finally block from rolling back a
                // committed transaction.
                if (isTrans)
                { 
                    core.DBEngineMod.CommitTransaction(); 
                    isTrans = false;
                }
            }
            finally
            {
                if (isTrans && result.Result == false)
                {
                    core.DBEngineMod.RollbackTransaction();
                }
            }
        }

        /// <summary>
        /// Finds the kind of the parameter that the rule's parameter condition refers to; LOGICAL
        /// when there is no such condition. Example: condition property "PARAM-Color" gives the
        /// name "Color" (text after 6 characters); "HASPARAMWITHVALUE-Size" gives "Size" (after 18
        /// characters); otherwise the condition value is taken as the name.
        /// </summary>
        private EnumPropertyType getPropertyType(BusinessCore core)
        {
            RuleCondition paramCondition = this.Conditions.GetParamCondition();
            if (paramCondition == null) return EnumPropertyType.LOGICAL;
            string propertyName = paramCondition.Value as string;
            string param2WithValue = null;
            if (paramCondition.Property.ToUpper().StartsWith("PARAM-"))
            {
                propertyName = paramCondition.Property.Substring(6);
                param2WithValue = paramCondition.ConstraintValue;
            }
            else
                if (paramCondition.Property.ToUpper().StartsWith("HASPARAMWITHVALUE-"))
                {
                    propertyName = paramCondition.Property.Substring(18);
                    param2WithValue = paramCondition.ConstraintValue;
                }

            var prop = core.GetProperty(propertyName);          

            return (EnumPropertyType)prop.Type;            
        }

        /// <summary>
        /// SQL expression used as the true value for "&lt;BYPARAM&gt;" rules, converting the
        /// product's parameter value to the target column type. It relies on the parameter joins
        /// from GetSQLJoin being present.
        /// </summary>
        private string getSQLParamValue(BusinessCore core)
        {
            string targetValueType = this.getTargetFieldType();
            string result;
            switch (getPropertyType(core))
            {
                case EnumPropertyType.STRING:
                case EnumPropertyType.VALUELIST:
                    result = "PropertyTextValueLangAttrs.strValue";
                    // Text into a bit column: the upper-cased value becomes 1 for any of the
                    // listed tokens and 0 otherwise, with NULL treated as '0'.
                    if (targetValueType == "bit")
                    {
                        result = "UPPER(IsNull(" + result + ", '0'))";
                        result =  "CASE WHEN " + result + "='1' or " + result + "='TRUE' or " + result + "='ANO' or " + result + "='A' or " + result + "='YES' or " + result + "='+' THEN 1 ELSE 0 END";
                    }
                    else if (targetValueType == "float")
                    {
                        result = "IsNull(" + result + ", 0)";
                        result = "CASE WHEN ISNUMERIC(" + result + ")=1 then CAST(" + result + " as float) ELSE NULL END";
                    }
                    break;
                case EnumPropertyType.NUMERIC:
                    result = "IsNull(ProductPropertyRefinement.numDefaultNumber, Property.numDefaultNumber)";
                    // Numbers into a bit column: only 1 or -1 count as true, so 2 becomes 0.
                    if (targetValueType == "bit")
                    {
                        result = "IsNull(" + result + ", 0)";
                        result = "CASE WHEN " + result + "=1 or " + result + "=-1 THEN 1 ELSE 0 END";
                    }
                    else if (targetValueType == "varchar")
                    {
                        result = "CAST(" + result + " as nvarchar(20))";
                    }
                    break;
                // Boolean parameters take the product's default, falling back to the property
                // default, without converting to the target type.
                case EnumPropertyType.LOGICAL:
                default:
                    result = "IsNull(ProductPropertyRefinement.bitDefaultBool, Property.bitDefaultBool)";                    
                    break;
            }
            return result;
        }

        /// <summary>
        /// Column length for truncation and the temp table: 255 for strText4 and strText5, 1000 for
        /// every other field name.
        /// </summary>
        private int getTargetFieldMaxLen()
        {
            string logAttrName = this.getFieldName();
            switch (logAttrName.ToUpper())
            {
                case "STRTEXT4":
                case "STRTEXT5":
                    return 255;
                default:
                    return 1000;
            }            
        }

		/// <summary>
		/// Claims products for this rule. It writes the true value into temp rows whose products
		/// meet the conditions, but only where TargetValue is still NULL. The first rule to set a
		/// row wins, which is how SwitchCaseSaveRule gives earlier cases precedence. A removing
		/// rule writes nothing, leaving its rows to the false-value step.
		/// </summary>
		internal virtual async Task setValueOfMatchingProductsInTempTable(BusinessCore core, ApplySaveRulesResult result, ILogger logger, IAbortableAction actionRegistration)
		{
            if (Removing == false)
            {
                string phase = "setValueOfMatchingProductsInTempTable";
                if (actionRegistration != null && this.ProductSaveRule != null)
                    actionRegistration.StartSubPhase(this.ProductSaveRule.Name + ": " + phase);
                string targetField = this.getFieldName();
                string targetFieldType = this.getTargetFieldType();
                string targetValue = WhereFilterValue.ToSqlValue(this.ValueOnTrue, targetFieldType, false);
                // "<BYPARAM>" (any case) replaces the constant with a per-product expression built
                // from the parameter tables.
                if (this.ValueOnTrue != null && this.ValueOnTrue.ToUpper() == "<BYPARAM>")
                {
                    targetValue = getSQLParamValue(core);
                }
                // Text values are cut to the column length. With maxLen 255 a 300-character value
                // becomes LEFT(value, 255), so the later update cannot fail on overlong text.
                if (targetFieldType == "varchar")
                {
                    int maxLen = getTargetFieldMaxLen();
                    string sMaxLen = maxLen.ToString();
                    targetValue = "CASE WHEN LEN(" + targetValue + ") <= " + sMaxLen + " THEN " + targetValue + " ELSE LEFT(" + targetValue + ", " + sMaxLen + ") END";
                }
                string anotherJoins = this.GetSQLJoin(core);
                string cmd =
               "UPDATE #tmpProducts WITH (TABLOCK) \n" +
               "   SET TargetValue=" + targetValue + " \n" +
               "FROM #tmpProducts as NewTable \n" +
               "   INNER JOIN Product ON Product.intIDProduct = NewTable.intIDProduct  \n" +
               "   INNER JOIN ProductBase ON Product.intIDProductBase = ProductBase.intIDProductBase  \n" +
               "   INNER JOIN ISObject ON Product.intIDISObject = ISObject.intIDISObject and ISObject.bitIsDeleted=0    \n" +
               anotherJoins +
               "WHERE \n" + this.GetSQLWhere(core) + "   AND NewTable.TargetValue IS NULL ";
                int trueCount = await execCmdAsync(phase, core, cmd, logger);
                // TrueCount is the number of rows this statement claimed.
                result.TrueCount = trueCount;                
            }            
		}

        /// <summary>
        /// Seeds the temp table with one NULL row per non-deleted product; TotalCount is the number
        /// inserted, and later steps only ever update or delete these rows.
        /// </summary>
        protected async Task prefillTempTable(BusinessCore core, ApplySaveRulesResult result, ILogger logger)
        {
            string targetValue = "null";
            string cmd = "INSERT INTO #tmpProducts \n" +
                         "   SELECT DISTINCT intIDProduct, " + targetValue + " \n" +
                         "FROM Product  \n" +
                         "   INNER JOIN ISObject ON Product.intIDISObject = ISObject.intIDISObject and ISObject.bitIsDeleted=0 \n";
            var totalCount = await execCmdAsync("prefillTempTable", core, cmd, logger);
            result.TotalCount = totalCount;
        }

        /// <summary>
        /// Drops any leftover #tmpProducts first so a repeated run on the same connection does not
        /// fail. The column type and length follow the target field, and the product key is the
        /// primary key.
        /// </summary>
        protected async Task createTempTable(BusinessCore core, ILogger logger)
        {
            string cmd = "if OBJECT_ID('tempdb..#tmpProducts') IS NOT NULL " +
                   "   drop table #tmpProducts";
            const string phase = "createTempTable";
            await execCmdAsync(phase, core, cmd, logger);
            int maxLen = getTargetFieldMaxLen();
            cmd = "create table #tmpProducts (intIDProduct int not null primary key, TargetValue " + getTargetFieldType(maxLen) + " null)";
            await execCmdAsync(phase, core, cmd, logger);
        }

        /// <summary>
        /// Static and idempotent: dropping is guarded by an existence check, so it is harmless if
        /// creation never succeeded.
        /// </summary>
        protected async static Task dropTempTable(BusinessCore core, ILogger logger)
        {
            const string phase = "dropTempTable";
            string cmd = "if OBJECT_ID('tempdb..#tmpProducts') IS NOT NULL " +
                   "   drop table #tmpProducts";
            await execCmdAsync(phase, core, cmd, logger);            
        }
        #endregion

        /// <summary>
        /// False when there are no conditions; otherwise the conditions decide whether any listed
        /// property is referenced.
        /// </summary>
        internal bool DependsOnAny(List<string> properties)
        {
            return this.Conditions != null && this.Conditions.DependsOnAny(properties);            
        }
    }

    /// <summary>
    /// Several rules on one target and priority evaluated as an ordered switch. The first matching
    /// case supplies the true value; if none matches, the switch's own ValueOnFalse applies. Its
    /// own Conditions stay empty, and matching, dependencies and SQL filling all delegate to the
    /// cases.
    /// </summary>
    public class SwitchCaseSaveRule : SaveRule
    {
        /// <summary>
        /// Matches when any case matches, unless the whole switch is being removed.
        /// </summary>
        internal override bool IsMatch(BaseBusinessObject target)
        {
            if (Removing)
                return false;
            foreach (SaveRule rule in _baseRules)
            {
                if (rule.IsMatch(target))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Marks every case individually, so cases being removed are deleted while the others are
        /// flagged as used.
        /// </summary>
        public override void MarkAsUsed()
        {
            foreach (SaveRule rule in _baseRules)
            {
                rule.MarkAsUsed();
            }
        }

        /// <summary>
        /// Case order defines precedence in both ApplyOn and the SQL path.
        /// </summary>
        List<SaveRule> _baseRules = new List<SaveRule>();

        public override string ToString()
        {
            string xstr = "Set " + TargetProperty + "= ";
            xstr += "SWITCH ";
            foreach (var rule in _baseRules)
            {
                string ystr = " CASE " + rule.Conditions.ToString() + " THEN " + rule.ValueOnTrue + "; \r\n";
                if (rule.ProductSaveRule != null && !string.IsNullOrEmpty(rule.ProductSaveRule.Name))
                    ystr = "[" + rule.ProductSaveRule + "]: " + ystr;
                xstr += ystr;                
            }
            xstr = xstr + " ELSE " + ValueOnFalse + " END";
            return xstr;
        }

        public override bool DependsOnInlevels
        {
            get
            {
                foreach (SaveRule rule in _baseRules)
                {
                    if (rule.DependsOnInlevels)
                        return true; ;
                }                
                return false;
            }
        }

        public override bool DependsOnLangAttrs
        {
            get
            {
                foreach (SaveRule rule in _baseRules)
                {
                    if (rule.DependsOnLangAttrs)
                        return true;
                }
                return false;
            }
        }

        public override bool DependsOnParams
        {
            get
            {
                foreach (SaveRule rule in _baseRules)
                {
                    if (rule.DependsOnParams)
                        return true;
                }
                return false;
            }
        }        

        /// <summary>
        /// Earliest change date across cases; with no cases (or only MaxValue dates) it reports
        /// MinValue.
        /// </summary>
        public override DateTime MinChangeDate
        {
            get 
            {
                DateTime dd = DateTime.MaxValue;
                foreach (SaveRule rule in this._baseRules)
                {
                    if (rule.MinChangeDate  < dd) 
                        dd = rule.MinChangeDate;
                }
                if (dd == DateTime.MaxValue)
                    dd = DateTime.MinValue;
                return dd;
            }
        }

        public override DateTime MaxChangeDate
        {
            get
            {
                DateTime dd = DateTime.MinValue;
                foreach (SaveRule rule in this._baseRules)
                {
                    if (rule.MaxChangeDate > dd)
                        dd = rule.MinChangeDate;
                }
                if (dd == DateTime.MinValue)
                    dd = DateTime.MaxValue;
                return dd;
            }
        }

        /// <summary>
        /// Smallest priority across the switch and all its cases.
        /// </summary>
        public override int MinPriority
        {
            get
            {
                int result = Priority;
                foreach (SaveRule rule in this._baseRules)
                {
                    if (rule.MinPriority < result)
                        result = rule.MinPriority;
                }
                return result;
            }
        }

        /// <summary>
        /// Largest priority across the switch and all its cases.
        /// </summary>
        public override int MaxPriority
        {
            get
            {
                int result = Priority;
                foreach (SaveRule rule in this._baseRules)
                {
                    if (rule.MaxPriority > result)
                        result = rule.MaxPriority;
                }
                return result;
            }
        }

        #region Apply Part
        /// <summary>
        /// Does nothing when there are no cases. Otherwise the first matching case writes its own
        /// true value and stops; with no match, or when removing, the switch's false value is
        /// written unless false values are disabled.
        /// </summary>
        public override void ApplyOn(BaseBusinessObject target)
        {
            if (_baseRules.Count > 0)
            {
                if (this.Removing == false)
                {
                    foreach (SaveRule rule in _baseRules)
                    {
                        if (rule.IsMatch(target))
                        {
                            rule.SetTrueValue(target);
                            return;
                        }
                    }
                }
                if (this.IsSetFalseValueDisabled == false)
                    this.SetFalseValue(target);
            }
        }
        #endregion

        /// <summary>
        /// The base rule is added before Priority and IsSetFalseValueDisabled are assigned, so the
        /// switch inherits target, values and type from it in Add and then takes its priority.
        /// </summary>
        public SwitchCaseSaveRule(SaveRule baseRule)
        {
            Add(baseRule);
            this.Priority = baseRule.Priority;
            this.IsSetFalseValueDisabled = baseRule.IsSetFalseValueDisabled;
        }

        /// <summary>
        /// The first case sets the switch's target, type and values; later adds of the same
        /// instance are ignored.
        /// </summary>
        public void Add(SaveRule baseRule)
        {
            if (_baseRules.Count == 0)
            {
                ValueOnFalse = baseRule.ValueOnFalse;
                this.ValueOnTrue = baseRule.ValueOnTrue;
                TargetProperty = baseRule.TargetProperty;
                TargetPropertyType = baseRule.TargetPropertyType;             
            } else
                if (_baseRules.IndexOf(baseRule) != -1)
                    return;
            bool added = false;
            // A case tied to a level that is a child of an earlier case's level is inserted before
            // that case, so the more specific level is tested first. Example: cases [A, X] and a
            // new case for child level B of A gives [B, A, X]. When it lands first and writes
            // false values, its false value becomes the switch's.
            if (baseRule.DependsOnInlevels)
            {                
                int pos = getIndexOfFirstWithParentLevel(baseRule);
                if (pos != -1)
                {
                    _baseRules.Insert(pos, baseRule);
                    added = true;
                    if (pos == 0 && baseRule.IsSetFalseValueDisabled == false)
                        this.ValueOnFalse = baseRule.ValueOnFalse;
                }
            }
            if (!added)
                _baseRules.Add(baseRule);
            // While the switch writes no false values, the most recently added case supplies
            // ValueOnFalse.
            if (IsSetFalseValueDisabled)
            {
                this.ValueOnFalse = baseRule.ValueOnFalse;
            }
            // The switch counts as removing, or as not writing false values, only when every case
            // does.
            Removing = this._baseRules.All(item => item.Removing);
            IsSetFalseValueDisabled = this._baseRules.All(item => item.IsSetFalseValueDisabled);
        }
        
        /// <summary>
        /// Index of the first case whose parent level is an ancestor of the given rule's level, or
        /// -1 when the rule has no level or no case qualifies.
        /// </summary>
        private int getIndexOfFirstWithParentLevel(SaveRule aRule)
        {            
            if (aRule.ParentLevel != null)
            {
                for (int i = 0; i < this._baseRules.Count; i++)
                {
                    SaveRule baseRule = this._baseRules[i];
                    if (baseRule.ParentLevel != null)
                    {
                        if (aRule.ParentLevel.IsChildOfLevel(baseRule.ParentLevel.IDLevel))
                            return i;
                    }
                }
            }
            return -1;            
        }

        /// <summary>
        /// Runs each case's fill in list order. Because each fill only writes rows still NULL, a
        /// product claimed by an earlier case keeps that case's value. Each case checks its own
        /// Removing flag.
        /// </summary>
        internal override async Task setValueOfMatchingProductsInTempTable(BusinessCore core, ApplySaveRulesResult result, ILogger logger, IAbortableAction actionRegistration)
        {
            foreach (SaveRule baseRule in _baseRules)
            {
                await baseRule.setValueOfMatchingProductsInTempTable(core, result, logger, actionRegistration);
            }
        }


    }
}
