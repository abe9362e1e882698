/*
 * Holds loaded Level objects and configures the dynamic SQL that loads them. The Level-owned
 * constructor adds a level ordering, the Hidden and DisableLevelWithoutLangAttrs setters add or
 * remove where-filter values, and the Add... methods attach count subqueries taken from configured
 * constraints. GetChildLevels keeps one SubChildLevelCollection per lowercased parameter key, so
 * levels sharing a parent ID and the same options reuse a single loaded sub-collection. That
 * sub-collection groups its rows by parent. The Find methods scan loaded items in index order and
 * return the first match or null. In XML feed mode, CanBeCached uses its own rule.
 */
using System; 
using System.Collections.Generic;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore.Catalogue.Levels;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore.Catalogue.Products;

namespace Quaretix.InShop.BusinessLayer
{
    public class LevelCollection : ProductBindCollection
    {
        /// <summary>
        /// Cache for GetChildLevels, keyed by the lowercased parent-ID-and-options string; it is
        /// created on the first call.
        /// </summary>
        Dictionary<string, SubChildLevelCollection> _subChildCollectionsTable;
        #region Query on Languages
        /// <summary>
        /// Backing field for QueryCollectionLang, built lazily on first read.
        /// </summary>
        private SubQueryPageCollection queryCollectionLang = null;
        public int IDQueryLanguage
        {
            get { return _IDQueryLanguage; }
            set { _IDQueryLanguage = value; }
        }
        /// <summary>
        /// Defaults to int.MinValue until a caller sets IDQueryLanguage.
        /// </summary>
        private int _IDQueryLanguage = int.MinValue;
        public SubQueryPageCollection QueryCollectionLang
        {
            get
            {
                // Built once, over LevelLangAttrsCollection with the key name IDLevel; later reads
                // return the same instance.
                if (queryCollectionLang == null)
                    queryCollectionLang = new SubQueryPageCollection(this, typeof(LevelLangAttrsCollection), "IDLevel");
                return queryCollectionLang;
            }
        }
        #endregion

        #region Constructors
        public LevelCollection() : base() {}

        public LevelCollection(BasicCollection ParentCollection) : base (ParentCollection) {}

        public LevelCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) {}

        public LevelCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner) {}

        /// <summary>
        /// With a Level owner, the LEVELORDERING constraint is added as ordering to both the view
        /// filter and the dynamic SQL.
        /// </summary>
        public LevelCollection(BusinessCore inpBussinessCore, string inpName, Level Owner) : base(inpBussinessCore, inpName, Owner) {
            //inicializace
            Ordering newOrderingView = new Ordering(_BusinessCore.Config.Constraints["LEVELORDERING"]);
            this.ViewFilter.Ordering.Add(newOrderingView);
            // A separate Ordering instance is created, so the view filter and the dynamic SQL do
            // not share one object.
            Ordering newOrdering = new Ordering(_BusinessCore.Config.Constraints["LEVELORDERING"]);
            this.DynamicSql.Ordering.Add(newOrdering);

        }
        #endregion

        #region ConstraintProperties
        /// <summary>
        /// pokud je hodnota true, do dotazu se prida normalni subquery na zjisteni poctu produktu v podkategorii
        /// a u poctu se "skryvaji" produkty z podkategorii
        /// </summary>
        /// <returns></returns>
        public string AddProductCountInLevel()
        {
            // Adds the configured ProductCountInLevel constraint as a subquery and returns that
            // same key string to the caller.
            this.AddNewSubQuery(_BusinessCore.Config.GetConstraint("ProductCountInLevel"));
            return "ProductCountInLevel";
        }
        /// <summary>
        /// pokud je hodnota true, do dotazu se prida normalni subquery na zjisteni poctu produktu v podkategorii LEVEL
        /// a u poctu se pocitaji produkty ze vsech podkategorii
        /// </summary>
        /// <returns></returns>
        public string AddAllProductCountInLevel()
        {
            // Adds the ProductsAllICountInLevel constraint as a subquery; the returned string is
            // this constraint key, which differs from the method name.
            this.AddNewSubQuery(_BusinessCore.Config.GetConstraint("ProductsAllICountInLevel"));
            return "ProductsAllICountInLevel";
        }

        private bool _Hidden = false;
        /// <summary>
        /// Setting true makes sure the view filter has a hidden Equal "1" condition; setting false
        /// removes that condition if it is present.
        /// </summary>
        public bool Hidden
        {
            get { return _Hidden; }
            set { 
                // Assigning the current value changes nothing, so repeated true assignments never
                // add a second hidden filter.
                if (_Hidden != value) {
                    WhereFilterValue fValue;
                    if (value) {
                        // An existing hidden/Equal filter is reused; otherwise one is created from
                        // the Hidden constraint. In both cases its operator and value are then set
                        // again.
                        if ((fValue = ViewFilter.FilterRoot.IsAppliedConstr("hidden", EnumCompareOperator.Equal)) == null)
                            fValue = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Hidden"));
                        fValue.CompareOperator = EnumCompareOperator.Equal;
                        fValue.Value = "1";
                    } else {
                        //kdyz je null uz tam neni pridan, jinak bych se snazila odstranit co neexistuje
                        if ((fValue = ViewFilter.FilterRoot.IsAppliedConstr("hidden", EnumCompareOperator.Equal)) != null)
                            ViewFilter.FilterRoot.RemoveFilterValue(fValue);
                    }
                    // The flag is updated only after the filter has been changed.
                    _Hidden = value;
                }
            }
        }

        private bool _DisableLevelWithoutLangAttrs = false;

        /// <summary>
        /// Setting true adds, or reuses, an IDLevelLangAttrs filter with the IsNotEmpty operator;
        /// setting false removes it if it is present.
        /// </summary>
        public bool DisableLevelWithoutLangAttrs
        {
            get { return _DisableLevelWithoutLangAttrs; }
            set
            {
                if (_DisableLevelWithoutLangAttrs != value)
                {
                    WhereFilterValue fValue;
                    if (value)
                    {
                        // The value is added from the IDLevelLangAttrs constraint and then given the
                        // IsNotEmpty operator.
                        if ((fValue = ViewFilter.FilterRoot.IsAppliedConstr("IDLevelLangAttrs", EnumCompareOperator.IsNotEmpty)) == null)
                            fValue = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDLevelLangAttrs"));
                        // No Value is assigned here, because IsNotEmpty is applied with only the
                        // operator.
                        fValue.CompareOperator = EnumCompareOperator.IsNotEmpty;
                    }
                    else
                    {
                        //kdyz je null uz tam neni pridan, jinak bych se snazila odstranit co neexistuje
                        if ((fValue = ViewFilter.FilterRoot.IsAppliedConstr("IDLevelLangAttrs", EnumCompareOperator.IsNotEmpty)) != null)
                            ViewFilter.FilterRoot.RemoveFilterValue(fValue);
                    }
                    _DisableLevelWithoutLangAttrs = value;
                }
            }
        }

        #endregion properties

        /// <summary>
        /// Together with _LevelLangAttrs, this forms a single-entry cache checked at the start of
        /// GetLevelLangs.
        /// </summary>
        int LevelLangID = int.MinValue;
        SubQueryPageCollection _LevelLangAttrs = null;
        /// <summary>
        /// The early return applies only when a collection exists and LevelLangID equals the
        /// argument. Otherwise a new SubQueryPageCollection replaces the previous one.
        /// </summary>
        public SubQueryPageCollection GetLevelLangs(int IDLevel)
        {
            if ((_LevelLangAttrs != null) && (LevelLangID == IDLevel))
                return _LevelLangAttrs;

            _LevelLangAttrs = new SubQueryPageCollection(this, typeof(LevelLangAttrsCollection), "IDLevel");
            
            // The filter comes from the IDLanguage constraint and compares with Equal against the
            // IDLevel passed in.
            WhereFilterValue fValue = _LevelLangAttrs.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDLanguage"));
            fValue.Value = IDLevel;
            fValue.CompareOperator = EnumCompareOperator.Equal;

            return _LevelLangAttrs;
        }

        //metody
        public override bool CanBeCached()
        {
            // In XML feed mode, caching is allowed only when the owner is a Level. A collection
            // with no owner, or owned by something else, is not cached there.
            if (_BusinessCore.XmlFeedMode)
                return _ParentObject != null && _ParentObject is Level;
            else
                return base.CanBeCached();
        }

        /// <summary>
        /// Vrati uroven vsech podrizenych skupin zadane kategorii z mensi pametove/ v rychlejsim pristupu sady.
        /// </summary>
        /// <param name="level">Zadana skupina kategorii.</param>
        /// <returns>LevelCollection vsech prima bydlici v zadane skupine.</returns>
        internal virtual LevelCollection GetChildLevels(Level level) {

            // Shorthand overload: both flags false, empty where and ordering strings, and no
            // constraint delegate.
            return GetChildLevels(level, false, false, string.Empty, string.Empty, null);
        }
        /// <summary>
        /// Finds, or creates and stores, the SubChildLevelCollection for this level's parent and
        /// these options. It then lets that collection pick the children of level from its own
        /// loaded rows.
        /// </summary>
        internal LevelCollection GetChildLevels(Level level, bool showhidden, bool showempty, string whereparams, string levelordering, SetLevelCollectionConstraintsDelegate onSetConstraints)
        {       
            if(_subChildCollectionsTable == null) {
                _subChildCollectionsTable = new Dictionary<string, SubChildLevelCollection>();
            }
            // Example key: IDParentLevel 5, showhidden true, showempty false, whereparams "" and
            // levelordering "Name" give "5:True.False..Name", which is lowercased to
            // "5:true.false..name". Siblings therefore share an entry, and keys ignore case.
            string paramInfo = level.IDParentLevel.ToString() + ":" + showhidden.ToString() + "." + showempty.ToString() + "." + whereparams + "." + levelordering;
            paramInfo = paramInfo.ToLower();
            bool createdNew = false;
            SubChildLevelCollection subCollection = null;
            if (_subChildCollectionsTable.ContainsKey(paramInfo))
                subCollection = _subChildCollectionsTable[paramInfo];
            if (subCollection == null)
            {
                createdNew = true;
                // Owned by the parent level, so the Level-owner constructor also adds
                // LEVELORDERING here.
                subCollection = new SubChildLevelCollection(this.BusinessCore, "SubChildLevels", level.ParentLevel);
                if(onSetConstraints != null) {
                    // The delegate may return a different collection; its result is cast back with
                    // as before it is stored.
                    subCollection = onSetConstraints(subCollection, showhidden, showempty, whereparams, levelordering) as SubChildLevelCollection;
                }
                _subChildCollectionsTable.Add(paramInfo, subCollection);
            }

            // Calls the SubChildLevelCollection override, which groups loaded rows by
            // IDParentLevel and looks up level.IDLevel.
            var result = subCollection.GetChildLevels(level);
            // OpeningTime and UsedQuery are copied onto the result only when the sub-collection
            // was created in this call, not on later cache hits.
            if (createdNew)
            {
                result.OpeningTime = subCollection.OpeningTime;
                result.UsedQuery = subCollection.UsedQuery;
            }
            return result;
        }

        /// <summary>
        /// Walks from the end so RemoveAt does not shift items not yet visited. For example, with
        /// types [A, B, A] and A removed, index 2 and then index 0 go. Null entries are skipped.
        /// </summary>
        public void RemoveLevelType(EnumLevelType levelType)
        {
            for (int i = this.Count - 1; i >= 0; i--)
            {
                Level _level = this[i];
                if ((_level != null) && (_level.Type == (short)levelType))
                    this.RemoveAt(i);
            }
        }

        /// <summary>
        /// Linear scan that returns the first item matching both IDLevel and type.
        /// </summary>
        public Level FindByTypeAndIDLevel(EnumLevelType levelType, int IDLevel)
        {
            for (int i = 0; i < this.Count; i++)
            {
                Level _level = this[i];
                if (_level.IDLevel == IDLevel && _level.Type == (short)levelType)
                    return this[i];
            }
            return null;
        }
        /// <summary>
        /// Returns the first item, in index order, whose Type equals the enum value cast to short.
        /// </summary>
        public Level FindByType(EnumLevelType levelType)
        {
            for (int i = 0; i < this.Count; i++)
            {
                Level _level = this[i];
                if (_level.Type == (short)levelType)                 
                    return this[i];
            }
            return null;
        }
        /// <summary>
        /// Uses the Hidden property, while the categorization and department searches use
        /// IsHidden().
        /// </summary>
        public Level FindFirstVisible()
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (!this[i].Hidden) return this[i];
            }
            return null;
        }


        /// <summary>
        /// Fund leve by categorization. First try visible only, then with hidden
        /// </summary>
        /// <param name="idCategorization">Categorizaztion id</param>
        /// <returns>Level</returns>
        public Level FindByCategorization(int idCategorization)
        {
            // Two passes: a visible match is returned even if a hidden match comes earlier in
            // index order.
            Level res = FindByCategorization(idCategorization, false);
            if (res == null)
                res = FindByCategorization(idCategorization, true);
            return res;
        }

        /// <summary>
        /// Fund leve by categorization
        /// </summary>
        /// <param name="idCategorization">Categorizaztion id</param>
        /// <param name="withHidden">With hidden levels or only visible.</param>
        /// <returns></returns>
        public Level FindByCategorization(int idCategorization, bool withHidden)
        {
            for (int i = 0; i < this.Count; i++)
            {
                Level item = this[i];
                // An item whose Categorization access throws ELevelHasNotCategorization is
                // skipped, and the scan continues.
                try
                {
                    if (item.Categorization != null && item.Categorization.IDLevel == idCategorization && (withHidden || !item.IsHidden()))
                    {
                        return item;
                    }
                }
                catch (ELevelHasNotCategorization)
                {
                }

            }
            return null;
        }

        /// <summary>
        /// Find level by default department
        /// </summary>
        /// <param name="idDepartment">Department id</param>
        /// <returns></returns>
        public Level FindByDepartment(int idDepartment)
        {
            // Unlike FindByCategorization, the default here includes hidden levels in a single
            // pass.
            return FindByDepartment(idDepartment, true);
        }

        /// <summary>
        /// Find level by default department
        /// </summary>
        /// <param name="idDepartment">Department id</param>
        /// <param name="withHidden">With hidden levels or only visible</param>
        /// <returns></returns>
        public Level FindByDepartment(int idDepartment, bool withHidden)
        {
            for (int i = 0; i < this.Count; i++)
            {
                Level item = this[i];
                // Items with no Department are passed over; hidden items match only when
                // withHidden is true.
                if (item.Department != null && item.Department.IDLevel == idDepartment && (withHidden || !item.IsHidden()))
                {
                    return item;
                }

            }
            return null;
        }

        /// <summary>
        /// Hides the base indexer and returns the stored object cast to Level; a non-Level item
        /// would throw an invalid cast.
        /// </summary>
        public new Level this[int index]
        {
            get
            {
                return (Level)this.GetObject(index);
            }
        }
    }
}
