using System;
using System.Collections;
using System.Collections.Generic;

using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// The dynamic SQL of one collection: its conditions, ordering and selected fields, and the query of the
    /// collection's config chosen for them (SqlProcedure). A query is chosen when it can apply every
    /// constraint in use and every constraint it requires is in use; the first such query in the config wins.
    /// A change of the conditions, ordering or selected fields raises OnChangedAttrs.
    /// </summary>
    public class DynSql
    {
        public delegate void ChangeAttrs(EventArgs args);

        private FilterRoot _FilterRoot;
        private FilterRoot _ParamsFilterRoot;
        private FilterRoot _InnerFilterRoot;
        private OrderingSet _Ordering;
        private SelectedFields _SelectedFields;
        private SqlProcedure _SqlProcedure;

        public event ChangeAttrs OnChangedAttrs;

        public event Action OnSelectingProcedure;

        public event Action<SqlProcedure> OnSelectedProcedure;

        public DynSql(BusinessLayerConfig config, string collectionName, int idAccount, int idOwner, int idLanguage)
            : this(config, collectionName, idAccount, idOwner, idLanguage, null, null, null, null, null)
        {
        }

        public DynSql(BusinessLayerConfig config, string collectionName, int idAccount, int idOwner, int idLanguage,
            FilterRoot filterRoot, OrderingSet ordering, SelectedFields selectedFields)
            : this(config, collectionName, idAccount, idOwner, idLanguage, filterRoot, null, null, ordering, selectedFields)
        {
        }

        /// <summary>
        /// A dynamic SQL over the given conditions, ordering and selected fields (new empty ones where null).
        /// </summary>
        public DynSql(BusinessLayerConfig config, string collectionName, int idAccount, int idOwner, int idLanguage,
            FilterRoot filterRoot, FilterRoot paramsFilterRoot, FilterRoot innerFilterRoot, OrderingSet ordering, SelectedFields selectedFields)
        {
            _FilterRoot = filterRoot ?? new FilterRoot();
            _ParamsFilterRoot = paramsFilterRoot ?? new FilterRoot();
            _InnerFilterRoot = innerFilterRoot ?? new FilterRoot();
            _Ordering = ordering ?? new OrderingSet();
            _SelectedFields = selectedFields ?? new SelectedFields();
            CollConfig = (BusinessCollectionConfig)config.Collections[collectionName.ToUpper()];
            IDAccount = idAccount;
            IDOwner = idOwner;
            CurrentLangID = idLanguage;
            _FilterRoot.Changed += Changed;
            _ParamsFilterRoot.Changed += Changed;
            _InnerFilterRoot.Changed += Changed;
            _Ordering.Changed += Changed;
            _SelectedFields.Changed += Changed;
        }

        public BusinessCollectionConfig CollConfig { get; private set; }

        private string[] _InStrArgs;
        private WhereFilterValue _InStrFilter;

        /// <summary>
        /// The unique ids (constraint UniqueID of the query) the items are read for; null reads
        /// without this restriction.
        /// </summary>
        public string[] InStrArgs
        {
            get { return _InStrArgs; }
            set
            {
                if (_InStrFilter != null)
                {
                    _FilterRoot.RemoveFilterValue(_InStrFilter);
                    _InStrFilter = null;
                }
                _InStrArgs = value;
                if (value != null)
                {
                    _InStrFilter = _FilterRoot.AddFilterValue(new ConstraintDef("UniqueID", null, null));
                    _InStrFilter.CompareOperator = EnumCompareOperator.InOr;
                    _InStrFilter.Value = value;
                }
            }
        }

        public int IDAccount { get; private set; }

        public int IDOwner { get; set; }

        public int CurrentLangID { get; set; }

        public int DefaultLangID { get; set; }

        /// <summary>
        /// The items are read in the current language.
        /// </summary>
        public bool ForCurrentLang { get; set; }

        public FilterRoot FilterRoot
        {
            get { return _FilterRoot; }
        }

        public FilterRoot ParamsFilterRoot
        {
            get { return _ParamsFilterRoot; }
        }

        public FilterRoot InnerFilterRoot
        {
            get { return _InnerFilterRoot; }
        }

        public OrderingSet Ordering
        {
            get { return _Ordering; }
        }

        public SelectedFields SelectedFields
        {
            get { return _SelectedFields; }
        }

        public SqlParameters SqlParameters { get; set; }

        /// <summary>
        /// Keys of the items to read (matched against the query's "in" column); null reads all.
        /// </summary>
        public Array InArgs { get; set; }

        public int LevelsCount { get; set; }

        public int RandomCount { get; set; }

        /// <summary>
        /// 1-based positions of the rows a random subset takes.
        /// </summary>
        public int[] RndIndexs { get; set; }

        public bool CountOnly { get; set; }

        public bool ForExchange { get; set; }

        public bool ServerMode { get; set; }

        public EnumExportMode ExportMode { get; set; }

        public DateTime ExportTo { get; set; }

        public DateTime ExportFrom { get; set; }

        public string ExchangeID { get; set; }

        public string ClientID { get; set; }

        public bool IsCombinedPropertyKeyQueryEnabled { get; set; }

        /// <summary>
        /// Names of the queries that may be chosen; null or empty allows all.
        /// </summary>
        public Dictionary<string, bool> AllowedQueries { get; set; }

        /// <summary>
        /// The query chosen for the current constraints; null when the config has none that fits.
        /// </summary>
        public SqlProcedure SqlProcedure
        {
            get
            {
                CollectionSqlQuery query = SelectQuery();
                if (query == null)
                    return null;
                if (_SqlProcedure == null || _SqlProcedure.QueryConfig != query)
                {
                    if (OnSelectingProcedure != null)
                        OnSelectingProcedure();
                    _SqlProcedure = new SqlProcedure(_FilterRoot, _ParamsFilterRoot, _InnerFilterRoot, _Ordering, query, query.MappedTables, IDAccount);
                    SyncProcedure();
                    if (OnSelectedProcedure != null)
                        OnSelectedProcedure(_SqlProcedure);
                }
                else
                    SyncProcedure();
                return _SqlProcedure;
            }
        }

        public bool SqlProcedureSelected
        {
            get { return _SqlProcedure != null; }
        }

        /// <summary>
        /// Removes all conditions, ordering and selected fields.
        /// </summary>
        public void ClearConditions()
        {
            foreach (FilterRoot root in new FilterRoot[] { _FilterRoot, _ParamsFilterRoot, _InnerFilterRoot })
            {
                root.ChildItems.Clear();
                root.EnumOperator = EnumBindOperator.None;
            }
            _FilterRoot.Parametres = null;
            _Ordering.Clear();
            _SelectedFields.Clear();
            InArgs = null;
            Changed();
        }

        /// <summary>
        /// Whether the query can apply every constraint of the given conditions.
        /// </summary>
        public bool CompareToDynSql(FilterRoot filterRoot, FilterRoot paramsFilterRoot, SqlReadQueryConfig query)
        {
            List<ConstraintDef> used = new List<ConstraintDef>();
            if (filterRoot != null)
                CollectConstraints(filterRoot, used);
            if (paramsFilterRoot != null)
                CollectConstraints(paramsFilterRoot, used);
            return used.TrueForAll(query.Supports);
        }

        private CollectionSqlQuery SelectQuery()
        {
            if (CollConfig == null)
                return null;
            List<ConstraintDef> used = new List<ConstraintDef>();
            CollectConstraints(_FilterRoot, used);
            CollectConstraints(_ParamsFilterRoot, used);
            CollectConstraints(_InnerFilterRoot, used);
            foreach (Ordering ordering in _Ordering)
                used.Add(ordering.Constraint);
            foreach (SelectedField field in _SelectedFields)
                used.Add(field.ConstraintDef);
            foreach (CollectionSqlQuery query in CollConfig.Queries)
            {
                if (query.Disabled || (AllowedQueries != null && AllowedQueries.Count > 0 && !AllowedQueries.ContainsKey(query.Name)))
                    continue;
                if (used.TrueForAll(query.Supports) && query.Required.TrueForAll(r => used.Exists(c => string.Equals(c.Name, r, StringComparison.OrdinalIgnoreCase))))
                    return query;
            }
            return null;
        }

        private static void CollectConstraints(FilterBindOperator group, List<ConstraintDef> used)
        {
            foreach (IFilter item in group.ChildItems)
            {
                if (item is WhereFilterValue)
                    used.Add(((WhereFilterValue)item).ConstraintConfig);
                else
                    CollectConstraints((FilterBindOperator)item, used);
            }
        }

        private void SyncProcedure()
        {
            _SqlProcedure.SelectedFields = _SelectedFields;
            _SqlProcedure.OwnerID = IDOwner;
            _SqlProcedure.CurrentLanguageID = CurrentLangID;
            _SqlProcedure.DefaultLanguageID = DefaultLangID;
            _SqlProcedure.LevelsCount = LevelsCount;
            _SqlProcedure.InArgs = InArgs;
            _SqlProcedure.RndIndexs = RndIndexs;
            _SqlProcedure.SqlParameters = SqlParameters;
        }

        private void Changed()
        {
            if (OnChangedAttrs != null)
                OnChangedAttrs(EventArgs.Empty);
        }
    }
}
