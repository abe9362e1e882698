/*
 * Readers that expose a BasicCollection of business objects for export and import, built lazily on
 * first access to Count, GetObject or their async forms. The constructor that ran decides the
 * source: a bind collection driven by an ExchConfig, a collection looked up by ISObjectType
 * number, or a collection type created by reflection. DefaultProps entries become filter values on
 * the collection's dynamic SQL filter root. The import readers also scan XML record nodes,
 * register each UniqueID once in _IDs and _ObjectInfos, and merge later duplicates into the first
 * record. PartialItemsReaderForImport narrows its collection by creation date and then adds any
 * object whose external ID appeared in the XML but not in that collection.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.XPath;
using System.Data;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.Profiling;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// Which source PrepareObjects uses depends only on which constructor set _ForBind,
	/// _ISObjectType or _CollType.
	/// </summary>
	public class AllItemsReader : IObjectReader
	{
		protected int _ISObjectType;
		protected Type _CollType;
		protected BasicCollection _Objects;
        protected BusinessCore _BusinessCore;
		protected bool _ForBind = false;
        /// <summary>
        /// Extra constraints (constraint name, operator, value) that are added to the collection's
        /// filter when it is prepared.
        /// </summary>
        private List<DefaultProps> _DefaultProps = null;
        public List<DefaultProps> DefaultProps { get { return _DefaultProps; } set { _DefaultProps = value; } }

		protected ExchConfig _ExchConfig;

		public BasicCollection Collection
		{
            get{ return _Objects; }
		}

		public ExchConfig ExchConfig
		{
            get{ return _ExchConfig; }
		}

        private bool _pagingEnabled = false;
        /// <summary>
        /// The setter also updates a collection that already exists, so paging can be toggled
        /// before or after preparation: enabled gives PageSize 50000, disabled gives 0.
        /// </summary>
        public bool PagingEnabled { get { return _pagingEnabled; } set { _pagingEnabled = value; if (_Objects == null) return; if (value) _Objects.PageSize = 50000;else _Objects.PageSize = 0; } }


		/// <summary>
		/// Each constructor sets ExportMode on the BusinessCore it is given, so that shared core
		/// object is changed for every other user of it as well.
		/// </summary>
		public AllItemsReader(int ISObjectType, BusinessCore inBusinessCore , List<DefaultProps> defProps)
		{
            _ISObjectType = ISObjectType;
            _BusinessCore = inBusinessCore;
            _BusinessCore.ExportMode = EnumExportMode.Config;
            _DefaultProps = defProps;
		}

        /// <summary>
        /// Set once preparation has run, so later calls to PrepareObjects or PrepareObjectsAsync
        /// return at once.
        /// </summary>
        protected bool _ObjectsPrepared = false;

        /// <summary>
        /// For each DefaultProps entry the filter root is cast to FilterBindOperator and a
        /// constraint value is appended; if the root is another type, the cast throws
        /// InvalidCastException.
        /// </summary>
        private void PrepareObjectsByISObjectType()
        {
            _Objects = _BusinessCore.GetCollectionByISObjectType(_ISObjectType);
            if (DefaultProps != null)
            {
                for (int i = 0; i < DefaultProps.Count; i++)
                {
                    WhereFilterValue fValue = ((FilterBindOperator)_Objects.DynamicSql.FilterRoot).AddFilterValue(_BusinessCore.Config.GetConstraint(DefaultProps[i].Constraint));
                    fValue.CompareOperator = DefaultProps[i].Operator;
                    fValue.Value = DefaultProps[i].ConstraintValue;
                }
            }
            if (_pagingEnabled) _Objects.PageSize = 50000;
        }

        /// <summary>
        /// Runs the synchronous preparation; nothing in it is awaited.
        /// </summary>
        private async Task PrepareObjectsByISObjectTypeAsync()
        {
            PrepareObjectsByISObjectType();
        }


        /// <summary>
        /// IsSubclassOf is false for BasicCollection itself, so only a derived type passes; passing
        /// typeof(BasicCollection) throws.
        /// </summary>
        public AllItemsReader(Type collType, BusinessCore inBusinessCore, List<DefaultProps> defProps)
        {
            if (!collType.IsSubclassOf(typeof(BasicCollection))) throw new ArgumentException("Collection must be BasicCollection type!");
            // -1 fails the "> 0" test in PrepareObjects, which sends preparation to the
            // collection-type branch.
            _ISObjectType = -1;
            _BusinessCore = inBusinessCore;
            _BusinessCore.ExportMode = EnumExportMode.Config;
            _CollType = collType;
            _DefaultProps = defProps;
        }
        private void PrepareObjectsByCollType()
        {
            // The collection type must have a constructor taking (BusinessCore, string); its own
            // type name is passed as the string. Otherwise Activator throws.
            _Objects = Activator.CreateInstance(_CollType, new object[] { _BusinessCore, _CollType.Name }) as BasicCollection;
            // Unless the core allows anonymized accounts in exports, account collections are
            // limited to rows whose PersonalDataHolderIsErased is false.
            if (_Objects is AccountCollection)
            {
                if (!_BusinessCore.ExportIncludingAnonymizedAccounts)
                {
                    _Objects.setBoolFilterConditionNullable("PersonalDataHolderIsErased", false);
                }
            }
            if (DefaultProps != null)
            {
                for (int i = 0; i < DefaultProps.Count; i++)
                {
                    WhereFilterValue fValue = ((FilterBindOperator)_Objects.DynamicSql.FilterRoot).AddFilterValue(_BusinessCore.Config.GetConstraint(DefaultProps[i].Constraint));
                    fValue.CompareOperator = DefaultProps[i].Operator;
                    fValue.Value = DefaultProps[i].ConstraintValue;

                    // Enum constraint values are stored as their int value, so an enum member
                    // whose underlying value is 3 goes into the filter as 3.
                    if (fValue.Value != null && fValue.Value is Enum) fValue.Value = Convert.ToInt32(fValue.Value);
                }
            }
            if (_pagingEnabled) _Objects.PageSize = 50000;
        }

        private async Task PrepareObjectsByCollTypeAsync()
        {
            PrepareObjectsByCollType();
        }
        /// <summary>
        /// For subclasses that assign the protected fields themselves; it does not set ExportMode.
        /// </summary>
        protected AllItemsReader()
        {
        }
        /// <summary>
        /// Marks the reader for bind mode, which takes priority over the type number in
        /// PrepareObjects.
        /// </summary>
        public AllItemsReader(int ISObjectType, ExchConfig ExchCfg, BusinessCore inBusinessCore, List<DefaultProps> defProps)
        {
            _BusinessCore = inBusinessCore;
            _BusinessCore.ExportMode = EnumExportMode.Config;
            _ISObjectType = ISObjectType;
            _ForBind = true;
            _ExchConfig = ExchCfg;
            _DefaultProps = defProps;
		}

		/// <summary>
		/// Checks in order: bind mode, then a positive type number, then a collection type. If none
		/// applies, _Objects stays null but the prepared flag is still set.
		/// </summary>
		protected virtual void PrepareObjects()
		{
			if (_ObjectsPrepared) return;
			if (_ForBind ) PrepareObjectsForBind();
			else if (_ISObjectType > 0) PrepareObjectsByISObjectType();
            else if (_CollType != null) PrepareObjectsByCollType();
			_ObjectsPrepared = true;
		}
        protected virtual async Task PrepareObjectsAsync()
        {
            if (_ObjectsPrepared) return;
            if (_ForBind) await PrepareObjectsForBindAsync();
            else if (_ISObjectType > 0) await PrepareObjectsByISObjectTypeAsync();
            else if (_CollType != null) await PrepareObjectsByCollTypeAsync();
            _ObjectsPrepared = true;
        }

		private void PrepareObjectsForBind()
		{
			// Here DefaultProps are handed to the core together with the exchange config, not
			// appended to the filter by this class.
			_Objects = _BusinessCore.GetBindCollectionWithAllISObjects(this.ExchConfig, _ISObjectType, this.DefaultProps);
            if (_pagingEnabled) _Objects.PageSize = 50000;
		}

        private async Task PrepareObjectsForBindAsync()
        {
            _Objects = await _BusinessCore.GetBindCollectionWithAllISObjectsAsync(this.ExchConfig, _ISObjectType, this.DefaultProps);
            if (_pagingEnabled) _Objects.PageSize = 50000;
        }

		/// <summary>
		/// Does not prepare the collection, so Count or GetObject must have built it first.
		/// </summary>
		public void ClearItemFromMemory(int index)
		{
			using (Profiler.Profile(this))
			{
				_Objects.ClearItemFromMemory(index);
			}
		}

		/// <summary>
		/// Only the lazy preparation runs inside the profiling scope; the index lookup runs after
		/// it.
		/// </summary>
		public virtual BaseBusinessObject GetObject(int index)
		{
			using (Profiler.Profile(this))
			{
				if (_Objects == null) PrepareObjects();
			}            
            
			return (BaseBusinessObject)_Objects[index];
		}

        /// <summary>
        /// Reads the item through the collection's async accessor rather than its indexer.
        /// </summary>
        public virtual async Task<BaseBusinessObject> GetObjectAsync(int index)
        {

            using (Profiler.Profile(this))
            {
                if (_Objects == null) await PrepareObjectsAsync();
            }

            return (BaseBusinessObject)(await _Objects.GetObjectAsync(index));
        }

		/// <summary>
		/// Reading Count can build the collection, which runs its query setup.
		/// </summary>
		public int Count
		{
			get
			{
				if (_Objects == null) PrepareObjects();
				return _Objects.Count;
			}
		}

        public async Task<int> GetCountAsync()
        {
            if (_Objects == null) await PrepareObjectsAsync();

            return await _Objects.GetCountAsync();
        }

        /// <summary>
        /// Ignores its argument; this reader does not react to export config changes.
        /// </summary>
        public void ChangeExchangeConfig(Exporter.ExportConfigEventArgs args) { }
    }

    /// <summary>
    /// Import reader whose collection comes from the exchange config alone, with no type lookup or
    /// default filters. It uses the protected base constructor, so ExportMode is not changed.
    /// </summary>
    public class BindItemsReaderForImport : AllItemsReaderForImport
    {
        public BindItemsReaderForImport(int ISObjectType, bool moreCollectionsInXml, string rootNodeName, BusinessCore inBusinessCore, XmlDocument document, ExchConfig cfg)
        {
            _BusinessCore = inBusinessCore;
            _document = document;
            _moreCollectionsInXml = moreCollectionsInXml;
            _rootNodeName = rootNodeName;
            _ISObjectType = ISObjectType;
            _ExchConfig = cfg;
        }

        protected override void PrepareObjects()
        {
            if (_ObjectsPrepared) return;
            _Objects = _BusinessCore.GetBindCollection(_ExchConfig);
            // PageSize is forced to 0 here whatever PagingEnabled holds.
            _Objects.PageSize = 0;
            _ObjectsPrepared = true;
        }
        protected override async Task PrepareObjectsAsync()
        {
            if (_ObjectsPrepared) return;
            _Objects = await _BusinessCore.GetBindCollectionAsync(_ExchConfig);
            _Objects.PageSize = 0;
            _ObjectsPrepared = true;
        }
    }

	public class AllItemsReaderForImport : AllItemsReader, IImportItems
	{
		protected string _rootNodeName;
		protected XmlDocument _document;
		/// <summary>
		/// One entry per distinct external ID, in the order each first appears in the XML.
		/// </summary>
		protected List<BaseObjectInfo> _ObjectInfos = new List<BaseObjectInfo>();
		protected bool _moreCollectionsInXml = false;
		/// <summary>
		/// Maps lExternalID to the info of the first record that carried that ID, and serves as the
		/// lookup for later duplicates.
		/// </summary>
		protected Hashtable _IDs = new Hashtable();

		public List<BaseObjectInfo> BaseObjectInfos
		{
			get
			{
				return _ObjectInfos;
			}
		}

		public Hashtable IDs
		{
			get
			{
				return _IDs;
			}
		}
        
        public AllItemsReaderForImport(int ISObjectType, bool moreCollectionsInXml, string rootNodeName, BusinessCore inBusinessCore, XmlDocument document,List<DefaultProps> props)
            : base(ISObjectType, inBusinessCore , props)
		{
			_moreCollectionsInXml = moreCollectionsInXml;
			_rootNodeName = rootNodeName;
			_document = document;
		}
        protected AllItemsReaderForImport()
            : base()
		{
		}

        /// <summary>
        /// Only an XmlDocumentHolder is read asynchronously; a plain XmlDocument is read
        /// synchronously.
        /// </summary>
        public virtual async Task ReadObjectInfoAsync(DuplicateXmlRecordMergeMode mergeMode)
        {
            if (_document is XmlDocumentHolder)
                await ReadObjectInfoAsync((XmlDocumentHolder)_document, mergeMode);
            else
                ReadObjectInfo(mergeMode);
        }

        public virtual void ReadObjectInfo(DuplicateXmlRecordMergeMode mergeMode)
        {
            using (Profiler.Profile(this))
            {

                if (_document is XmlDocumentHolder)
                    ReadObjectInfo((XmlDocumentHolder)_document, mergeMode);
                else
                    ReadObjectInfo(_document, mergeMode);
            }
        }

        /// <summary>
        /// Raised with the running record count each time that count reaches a multiple of 1000.
        /// </summary>
        public event ReadIdentities OnReadIdentities;

        /// <summary>
        /// k is the position in RecordNodes, comments included, and the info stores the holder plus
        /// k rather than the node. i counts non-comment nodes only. For example, with nodes
        /// [comment, record, record], the first record has k = 1 and i = 1.
        /// </summary>
        private void ReadObjectInfo(XmlDocumentHolder document, DuplicateXmlRecordMergeMode mergeMode)
        {
            using (Profiler.Profile(this))
            {

                BaseXmlObjectInfo bInfo;
                int i = 0;
                int k = -1;
                foreach (XmlNode node in document.RecordNodes)
                {
                    k++;
                    // Comment nodes are skipped before i is increased but after k is, so k stays
                    // aligned with the RecordNodes positions.
                    if (node.NodeType == XmlNodeType.Comment) continue;

                    i += 1;
                    string s = Misc.General.StaticFunctions.GetAttributeValue(node, "UniqueID", string.Empty);
                    if (s != string.Empty)
                    {
                        bInfo = new BaseXmlObjectInfo(document, k);
                        bInfo.ExternalID = s;
                        bInfo.Version = (int)Misc.General.StaticFunctions.GetAttributeValue(node, "VersionID", typeof(int), 0);
                        // A repeated ID creates no new entry; the repeated node is merged into the
                        // first record's node according to mergeMode.
                        if (!_IDs.ContainsKey(bInfo.lExternalID))
                        {
                            _IDs.Add(bInfo.lExternalID, bInfo);
                            _ObjectInfos.Add(bInfo);
                        }
                        else
                        {
                            BaseObjectInfo bOrigInfo = _IDs[bInfo.lExternalID] as BaseObjectInfo;
                            XmlUtils.MergeDuplicateNode(bOrigInfo.Node, node, mergeMode);
                        }

                        // i also counts records that have no UniqueID, but this check runs only
                        // for records that have one. If record 1000 has no UniqueID, no
                        // notification is raised for 1000.
                        if (i % 1000 == 0 && OnReadIdentities is ReadIdentities)
                            OnReadIdentities(i);
                    }

                }
            }
        }
        /// <summary>
        /// Same logic as the synchronous holder version, except that the record nodes are fetched
        /// asynchronously.
        /// </summary>
        private async Task ReadObjectInfoAsync(XmlDocumentHolder document, DuplicateXmlRecordMergeMode mergeMode)
        {
            using (Profiler.Profile(this))
            {
                int i = 0;
                int k = -1;
                foreach (XmlNode node in await document.GetRecordNodesAsync())
                {
                    k++;
                    if (node.NodeType == XmlNodeType.Comment) continue;

                    i += 1;
                    string s = Misc.General.StaticFunctions.GetAttributeValue(node, "UniqueID", string.Empty);
                    if (s != string.Empty)
                    {
                        BaseXmlObjectInfo bInfo = new BaseXmlObjectInfo(document, k);
                        bInfo.ExternalID = s;
                        bInfo.Version = (int)Misc.General.StaticFunctions.GetAttributeValue(node, "VersionID", typeof(int), 0);
                        if (!_IDs.ContainsKey(bInfo.lExternalID))
                        {
                            _IDs.Add(bInfo.lExternalID, bInfo);
                            _ObjectInfos.Add(bInfo);
                        }
                        else
                        {
                            BaseObjectInfo bOrigInfo = _IDs[bInfo.lExternalID] as BaseObjectInfo;
                            XmlUtils.MergeDuplicateNode(bOrigInfo.Node, node, mergeMode);
                        }

                        if (i % 1000 == 0 && OnReadIdentities is ReadIdentities)
                            OnReadIdentities(i);
                    }

                }
            }
        }

		/// <summary>
		/// With one collection per file the records sit directly under the document element.
		/// Otherwise _rootNodeName is an XPath evaluated from the document element, and
		/// SelectSingleNode returns null when it matches nothing.
		/// </summary>
		protected virtual XmlNode getDataRootNode(XmlDocument document)
		{
			if (!_moreCollectionsInXml) return document.DocumentElement;
			else return document.DocumentElement.SelectSingleNode(_rootNodeName);
		}

		/// <summary>
		/// In this variant each info keeps a direct reference to its XmlNode; Node is set only on
		/// the first occurrence, which is the node that duplicates merge into.
		/// </summary>
		private void ReadObjectInfo(XmlDocument document, DuplicateXmlRecordMergeMode mergeMode)
		{
			using (Profiler.Profile(this))
			{
				BaseObjectInfo bInfo;
				int i = 0;
				XmlNode root = getDataRootNode(document);

				foreach (XmlNode node in root.ChildNodes)
				{
					if (node.NodeType == XmlNodeType.Comment) continue;

					i += 1;
					string s = Misc.General.StaticFunctions.GetAttributeValue(node, "UniqueID", string.Empty);
					if (s != string.Empty)
					{
						bInfo = new BaseObjectInfo();
						bInfo.ExternalID = s;
						bInfo.Version = (int)Misc.General.StaticFunctions.GetAttributeValue(node, "VersionID", typeof(int), 0);
						if (!_IDs.ContainsKey(bInfo.lExternalID))
						{
							_IDs.Add(bInfo.lExternalID, bInfo);
							_ObjectInfos.Add(bInfo);
							bInfo.Node = node;
						}
						else
						{
							BaseObjectInfo bOrigInfo = _IDs[bInfo.lExternalID] as BaseObjectInfo;
							XmlUtils.MergeDuplicateNode(bOrigInfo.Node, node, mergeMode);
						}

						if (i % 1000 == 0 && OnReadIdentities is ReadIdentities)
							OnReadIdentities(i);
					}
				}
			}
		}

	}

    /// <summary>
    /// Reads records from the document element, because moreCollectionsInXml is false, and fills
    /// its collection from a recent-objects query plus per-ID lookups.
    /// </summary>
    public class PartialItemsReaderForImport : AllItemsReaderForImport, IImportItems
    {
        private ISObjectType _ObjectType;
        public PartialItemsReaderForImport(int ISObjectType, BusinessCore inBusinessCore, XmlDocument document,List<DefaultProps> props)
            : base(ISObjectType, false, string.Empty, inBusinessCore, document,props)
        {
            // Resolves the type number once, for the external-ID lookups in ReadObjectInfo.
            _ObjectType = _BusinessCore.GetISObjectType(_ISObjectType);
        }
        /// <summary>
        /// Adds DateCreated &gt;= now minus two months to the filter after the base preparation.
        /// For example, a call on 31 May gives a limit of 31 March at the same time of day.
        /// </summary>
        protected override void PrepareObjects()
        {
            base.PrepareObjects();
            WhereFilterValue fValue = ((FilterBindOperator)_Objects.DynamicSql.FilterRoot).AddFilterValue(_BusinessCore.Config.GetConstraint("DateCreated"));
            fValue.CompareOperator = EnumCompareOperator.GreaterOrEqual;
            fValue.Value = DateTime.Now.AddMonths(-2);
        }

        protected override async Task PrepareObjectsAsync()
        {
            await base.PrepareObjectsAsync();
            WhereFilterValue fValue = ((FilterBindOperator)_Objects.DynamicSql.FilterRoot).AddFilterValue(_BusinessCore.Config.GetConstraint("DateCreated"));
            fValue.CompareOperator = EnumCompareOperator.GreaterOrEqual;
            fValue.Value = DateTime.Now.AddMonths(-2);
        }
        /// <summary>
        /// Runs the synchronous ReadObjectInfo, including the per-ID database lookups.
        /// </summary>
        public async Task ReadObjectInfoAsync(DuplicateXmlRecordMergeMode mergeMode)
        {
            ReadObjectInfo(mergeMode);
        }

        /// <summary>
        /// After the base pass fills IDs, the collection is indexed by upper-cased UniqueID, so IDs
        /// that differ only in case count as the same object. Two collection items with such IDs
        /// make Dictionary.Add throw.
        /// </summary>
        public override void ReadObjectInfo(DuplicateXmlRecordMergeMode mergeMode)
        {
            base.ReadObjectInfo(mergeMode);

            if (_Objects == null) PrepareObjects();
            Dictionary<string, BaseBusinessObject> objs = new Dictionary<string, BaseBusinessObject>();
            for (int i=0 ;i<_Objects.Count; i++)
            {
                ISObjectBase isObj = _Objects[i] as ISObjectBase;
                if (isObj != null) objs.Add(isObj.UniqueID.ToUpper(), isObj);
            }
            
            // Each XML ID missing from the collection is fetched by external ID and appended. If
            // "ab1" is in the XML but only "AB1" exists among recent objects, no lookup is made.
            foreach (string uid in this.IDs.Keys)
            {
                if (uid != null) {
                    if (!objs.ContainsKey(uid.ToUpper()))
                    {
                        ISObjectBase isObj = _BusinessCore.GetISObjectByExternalID(_ObjectType, uid);
                        objs.Add(uid.ToUpper(), isObj);
                        _Objects.Add(isObj);
                    }
                }
            }
        }
    }
}
