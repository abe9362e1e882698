using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Profiling;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Class for reading keys from XML file
    /// </summary>
    public class ChangeItemReader : IObjectReader, IImportItems
    {
        /// <summary>
        /// ISObjectType
        /// </summary>
        protected int _ISObjectType;

        protected BusinessCore _BusinessCore;
        private ISObjectType _ObjectType;
        /// <summary>
        /// Descriptor pro instrukce pro omezení vstupní množiny dat.
        /// </summary>
        private List<DefaultProps> _DefaultProps = null;
        protected List<BaseObjectInfo> _ObjectInfos = new List<BaseObjectInfo>();
        /// <summary>
        /// Keys are lower-cased ExternalIDs, so records differing only in letter case are treated
        /// as one record and merged.
        /// </summary>
        private Hashtable _IDs = new Hashtable(); //for fast search
        private string _rootNodeName;
        protected BaseBusinessObject[] _objects = null;
        private XmlDocument _document;

        /// <summary>
        /// Nacita se z documentu vice kolekci?
        /// </summary>
        private bool _moreCollectionsInXml = false;

        /// <summary>
        /// Most events and custom filters are not supported but:
        /// -ExternalIDs can be read
        /// </summary>
        /// <param name="moreCollectionsInXml">True, pokud se jedná o xml,
        /// které obsahuje více kolekcí ISSystémových objektů a chceme načítat pouze
        /// tu pod rootNodeName</param>
        /// <param name="rootNodeName">Jméno kořenového node ISSystémových objektů
        /// v poslaném xml. Pokud moreCollectionsInXml = false, pak je jednoduše
        /// document.DocumentElement, pokud je true, pak se hledá
        /// document.DocumentElement.SelectSingleNode( rootNodeName )</param>
        public ChangeItemReader(int ISObjectType, bool moreCollectionsInXml, string rootNodeName, BusinessCore inBusinessCore, XmlDocument document)
        {
            _ISObjectType = ISObjectType;
            _BusinessCore = inBusinessCore;
            _document = document;
            _ObjectType = _BusinessCore.GetISObjectType(_ISObjectType);
            _moreCollectionsInXml = moreCollectionsInXml;
            _rootNodeName = rootNodeName;
        }

        public event ReadIdentities OnReadIdentities;

        #region ImportReader Members

        /// <summary>
        /// Count (read-only)
        /// </summary>
        int IObjectReader.Count
        {
            get { return _ObjectInfos.Count; }
        }

        public async System.Threading.Tasks.Task<int> GetCountAsync()
        {
            return _ObjectInfos.Count;
        }

        public Quaretix.InShop.BusinessLayer.BasicCollection Collection
        {
            get { return null; }
        }

        /// <summary>
        /// Constraints.
        /// </summary>
        public List<DefaultProps> DefaultProps { get { return _DefaultProps; } set { _DefaultProps = value; } }

        /// <summary>
        /// Informace o načtených objektech.
        /// </summary>
        public List<BaseObjectInfo> BaseObjectInfos { get { return _ObjectInfos; } }

        /// <summary>
        /// Pomocny hashtable, aby sme pak vedeli kam naimportovat informace o zmene u konkretnho externalID
        /// </summary>
        public Hashtable IDs
        {
            get
            {
                return _IDs;
            }
        }

        #endregion

        /// <summary>
        /// Smaze item z cache pameti - kvuli uvolneni pameti
        /// </summary>
        /// <param name="index"></param>
        public void ClearItemFromMemory(int index)
        {
            // Frees the cached object; a later GetObject loads it from the database again.
            _objects[index] = null;
        }

        /// <summary>
        /// Finds ExternalIDs in the xml file and fills the list of BaseImportInfos
        /// </summary>
        public async System.Threading.Tasks.Task ReadObjectInfoAsync(DuplicateXmlRecordMergeMode mergeMode)
        {
            // A document holder is read record by record through its index-based API; a plain
            // document is read through its DOM.
            XmlDocumentHolder holder = _document as XmlDocumentHolder;
            if (holder != null)
                await ReadObjectInfoAsync(holder, mergeMode);
            else
                ReadObjectInfo(mergeMode);
        }

        /// <summary>
        /// Finds ExternalIDs in the xml file and fills the list of BaseImportInfos
        /// </summary>
        public void ReadObjectInfo(DuplicateXmlRecordMergeMode mergeMode)
        {
            using (var p = Profiler.Profile(this))
            {
                XmlDocumentHolder holder = _document as XmlDocumentHolder;
                if (holder != null)
                    ReadObjectInfo(holder, mergeMode);
                else
                    ReadObjectInfo(_document, mergeMode);
            }
        }

        /// <summary>
        /// Vrací kořenový element documentu. Pokud je více kolekcí, pak element který
        /// je v atributu rootNode, jinak DocumentElement.
        /// </summary>
        protected XmlNode getRootNode(XmlDocument document)
        {
            if (!_moreCollectionsInXml)
                return document.DocumentElement;
            else
                return document.DocumentElement.SelectSingleNode(_rootNodeName);
        }

        private void ReadObjectInfo(XmlDocument document, DuplicateXmlRecordMergeMode mergeMode)
        {
            using (var p = Profiler.Profile(this))
            {
                BaseObjectInfo info;

                // With several collections in the file, a missing rootNodeName element is reported
                // as a format error instead of a null reference.
                XmlNode root = getRootNode(document);
                if (root == null)
                {
                    throw new FormatException(string.Format("V XML dokumentu chybí kořenový uzel {0}", _rootNodeName));
                }

                //Cykli
                foreach (XmlNode n in root.ChildNodes)
                {
                    if (n.NodeType == XmlNodeType.Comment) continue;

                    //Cti ExternalID
                    string externalID = StaticFunctions.GetAttributeValue(n, "UniqueID", string.Empty);

                    // Records without UniqueID are skipped and never counted.
                    if (externalID != String.Empty)
                    {
                        info = new BaseObjectInfo();
                        //Nachystej HashTable
                        info.ExternalID = externalID;
                        // A missing VersionID gives version 0.
                        info.Version = (int)StaticFunctions.GetAttributeValue(n, "VersionID", typeof(int), (int)0);
                        info.Node = n;
                        if (!_IDs.ContainsKey(info.lExternalID))
                        {
                            _IDs.Add(info.lExternalID, info);
                            _ObjectInfos.Add(info);
                        }
                        else
                        {
                            BaseObjectInfo origInfo = _IDs[info.lExternalID] as BaseObjectInfo;
                            // Only the first occurrence is kept in the lists; later ones are
                            // merged into its node according to mergeMode.
                            XmlUtils.MergeDuplicateNode(origInfo.Node, n, mergeMode);
                        }
                    }
                }
                // Sized from the distinct ID count, so object indexes match BaseObjectInfos
                // positions.
                _objects = new BaseBusinessObject[IDs.Count];
            }
        }

        private async System.Threading.Tasks.Task ReadObjectInfoAsync(XmlDocumentHolder document, DuplicateXmlRecordMergeMode mergeMode)
        {
            using (var p = Profiler.Profile(this))
            {
                BaseXmlObjectInfo bInfo;
                int i = -1;
                // i tracks the position in the record list, because holder indexes count comment
                // and ID-less records too.
                XmlNodeList list = await document.GetRecordNodesAsync();
                foreach (XmlNode n in list)
                {
                    i++;
                    XmlNode node = await document.getNodeAsync(i);
                    if (node.NodeType == XmlNodeType.Comment) continue;

                    //Cti ExternalID
                    string externalID = StaticFunctions.GetAttributeValue(node, "UniqueID", string.Empty);

                    if (externalID != String.Empty)
                    {
                        bInfo = new BaseXmlObjectInfo(document, i);
                        //Nachystej HashTable
                        bInfo.ExternalID = externalID;
                        bInfo.Version = (int)StaticFunctions.GetAttributeValue(node, "VersionID", typeof(int), (int)0);
                        if (!_IDs.ContainsKey(bInfo.lExternalID))
                        {
                            _IDs.Add(bInfo.lExternalID, bInfo);
                            _ObjectInfos.Add(bInfo);
                        }
                        else
                        {
                            BaseObjectInfo bOrigInfo = _IDs[bInfo.lExternalID] as BaseObjectInfo;
                            // Reading bOrigInfo.Node builds and caches the merged node, so the
                            // duplicate's children are added to that cached copy.
                            XmlUtils.MergeDuplicateNode(bOrigInfo.Node, node, mergeMode);
                        }
                    }
                }
                _objects = new BaseBusinessObject[IDs.Count];
            }
        }

        /// <summary>
        /// Finds ExternalIDs in the xml file and fills the list of BaseImportInfos
        /// </summary>
        private void ReadObjectInfo(XmlDocumentHolder document, DuplicateXmlRecordMergeMode mergeMode)
        {
            using (var p = Profiler.Profile(this))
            {
                BaseXmlObjectInfo info;
                int i = -1;
                foreach (XmlNode n in document.RecordNodes)
                {
                    i++;
                    if (n.NodeType == XmlNodeType.Comment) continue;

                    //Cti ExternalID
                    string externalID = StaticFunctions.GetAttributeValue(n, "UniqueID", string.Empty);

                    if (externalID != String.Empty)
                    {
                        info = new BaseXmlObjectInfo(document, i);
                        //Nachystej HashTable
                        info.ExternalID = externalID;
                        info.Version = (int)StaticFunctions.GetAttributeValue(n, "VersionID", typeof(int), (int)0);
                        if (!_IDs.ContainsKey(info.lExternalID))
                        {
                            _IDs.Add(info.lExternalID, info);
                            _ObjectInfos.Add(info);
                        }
                        else
                        {
                            BaseObjectInfo origInfo = _IDs[info.lExternalID] as BaseObjectInfo;
                            XmlUtils.MergeDuplicateNode(origInfo.Node, n, mergeMode);
                        }
                    }
                }
                _objects = new BaseBusinessObject[IDs.Count];
            }
        }

        public virtual BaseBusinessObject GetObject(int index)
        {
            using (var p = Profiler.Profile(this))
            {
                // A null entry means not loaded yet; an object not found is looked up again on
                // each call.
                if (_objects[index] == null)
                    _objects[index] = _BusinessCore.GetISObjectByExternalID(_ObjectType, BaseObjectInfos[index].ExternalID);
                return _objects[index];
            }
        }

        /// <summary>
        /// Returns the object. Corresponding key should be already set
        /// </summary>
        public virtual async System.Threading.Tasks.Task<BaseBusinessObject> GetObjectAsync(int index)
        {
            using (var p = Profiler.Profile(this))
            {
                if (_objects[index] == null)
                    _objects[index] = await _BusinessCore.GetISObjectByExternalIDAsync(_ObjectType, BaseObjectInfos[index].ExternalID);
                return _objects[index];
            }
        }

        void IObjectReader.ChangeExchangeConfig(Exporter.ExportConfigEventArgs args)
        {
            //Don't do anything.
        }

    }

    /// <summary>
    /// Čtečka změn, která načítá objekty z databáze po dávkách.
    /// </summary>
    public class BatchChangeItemReader : ChangeItemReader
    {

        private BasicCollection _BatchCollection;

        /// <summary>
        /// Maximalni soucet delek ID v jedne davce
        /// </summary>
        private const int MAX_IDS_LENGTH = 6000;

        /// <summary>
        /// Maximalni pocet ID v jedne davce
        /// </summary>
        private const int MAX_IDS_COUNT = 1000;

        /// <summary>
        /// Seznam vsech ExternalID, ktere se po davkach vkladaji do jednoho dotazu v GetObject().
        /// </summary>
        private List<string> _ids = null;

        /// <summary>
        /// Nejmensi index v kolekci s kterym se bude vkladat do dotazu.
        /// </summary>
        private int _FirstIndex = -1;

        /// <summary>
        /// Nejvetsi index v kolekci s kterym se bude vkladat do dotazu.
        /// </summary>
        private int _LastIndex = -1;

        /// <summary>
        /// Contructor.
        /// </summary>
        /// <param name="IDISObjectType">Typ načítaných objektů.</param>
        /// <param name="moreCollectionsInXml">flag zda obsahuje vice kolekci v dokumentu</param>
        /// <param name="rootNodeName">jmeno kontainer node</param>
        /// <param name="core">Business Core.</param>
        /// <param name="document">Xml dokument.</param>
        public BatchChangeItemReader(int IDISObjectType, bool moreCollectionsInXml, string rootNodeName, BusinessCore core, XmlDocument document)
            : base(IDISObjectType, moreCollectionsInXml, rootNodeName, core, document)
        {
        }

        /// <summary>
        /// Returns the object. Corresponding key should be already set.
        /// Chybějící objekty se načítají z databáze po dávkách.
        /// </summary>
        /// <returns></returns>
        public override BaseBusinessObject GetObject(int index)
        {
            using (var p = Profiler.Profile(this))
            {
                EnsureIDsList();
                // batch mechanism for getting objects
                if (_objects[index] == null)
                {
                    // A batch is loaded only past the last batch end; indexes inside an earlier
                    // batch that came back empty fall to single loading.
                    if (index > _LastIndex)
                    {
                        // chybi nam objekt, zkusime si nacist vetsi mnozinu objektu, abychom
                        // nevytvareli tolik SELECT dotazu i mohli vyuzit DynamicSQL select
                        LoadBatchData(index);
                    }
                    // jeste zkusime jestli byl nacten
                    if (_objects[index] == null)
                    {
                        // jeste nemame tak budeme klasicky nacitat jeden objekt
                        _objects[index] = base.GetObject(index);
                    }
                }
                return _objects[index];
            }
        }

        /// <summary>
        /// Returns the object. Corresponding key should be already set.
        /// Chybějící objekty se načítají z databáze po dávkách.
        /// </summary>
        /// <returns></returns>
        public override async System.Threading.Tasks.Task<BaseBusinessObject> GetObjectAsync(int index)
        {
            using (var p = Profiler.Profile(this))
            {
                EnsureIDsList();
                // batch mechanism for getting objects
                if (_objects[index] == null)
                {
                    if (index > _LastIndex)
                    {
                        // chybi nam objekt, zkusime si nacist vetsi mnozinu objektu, abychom
                        // nevytvareli tolik SELECT dotazu i mohli vyuzit DynamicSQL select
                        await LoadBatchDataAsync(index);
                    }
                    // jeste zkusime jestli byl nacten
                    if (_objects[index] == null)
                    {
                        // jeste nemame tak budeme klasicky nacitat jeden objekt
                        _objects[index] = await base.GetObjectAsync(index);
                    }
                }
                return _objects[index];
            }
        }

        private void EnsureIDsList()
        {
            if (_ids == null)
                FillIDsList();
        }

        private void FillIDsList()
        {
            _ids = new List<string>();
            foreach (var item in BaseObjectInfos)
            {
                _ids.Add(item.ExternalID);
            }
        }

        /// <summary>
        /// Nacte velke mnozstvi objektu pomoci Dynamicsql
        /// </summary>
        /// <param name="index"></param>
        private void LoadBatchData(int index)
        {
            using (var p = Profiler.Profile(this))
            {
                _FirstIndex = index; // pocatek nacitane davky
                // prejedeme vsechny ID od aktualni pozice
                List<string> uidsInBatch = new List<string>();
                Dictionary<string, int> indexByUIDTable = new Dictionary<string, int>(StringComparer.CurrentCultureIgnoreCase);
                int len = 0;
                int count = 0;
                // A batch ends after the entry that takes the length past 6000 or reaches 1000
                // IDs, whichever comes first; e.g. 1000 IDs of 3 characters add 6 each, giving
                // 6000, which stops on the count. If the loop reaches the end of the list,
                // _LastIndex is left unchanged.
                for (int i = index; i < _ids.Count; i++)
                {
                    string uid = _ids[i];
                    uidsInBatch.Add(uid);
                    count = count + 1;
                    // Add throws on an ID already in the batch; IDs that differ only in letter
                    // case already share one lower-cased key in _IDs.
                    indexByUIDTable.Add(uid, i);
                    // Each ID adds its length plus two quotes and one separator, e.g. ABC adds 6.
                    len += uid.Length + 3; // 2 znaky kvuli uvozovkam a dalsi znak kvuli separator
                    if (len > MAX_IDS_LENGTH || count == MAX_IDS_COUNT)
                    {
                        // dosahli jsme maximalni delky stringu, ukoncime
                        _LastIndex = i;
                        break;
                    }
                }

                // batch cteni
                _BatchCollection = _BusinessCore.GetCollectionByISObjectType(_ISObjectType);
                _BatchCollection.DynamicSql.InStrArgs = uidsInBatch.ToArray();
                for (int j = 0; j < ((InShopCollection)_BatchCollection).Count; j++)
                {
                    ISObjectBase obj = ((InShopCollection)_BatchCollection)[j] as ISObjectBase;
                    string uid = obj.UniqueID;
                    // Lookup ignores case, so a UniqueID whose casing differs from the XML still
                    // finds its slot; a UniqueID not in the batch throws.
                    int indexInFullCollection = indexByUIDTable[uid];
                    _objects[indexInFullCollection] = obj;
                }
            }
        }

        private async System.Threading.Tasks.Task LoadBatchDataAsync(int index)
        {
            using (var p = Profiler.Profile(this))
            {
                _FirstIndex = index; // pocatek nacitane davky
                // prejedeme vsechny ID od aktualni pozice
                List<string> uidsInBatch = new List<string>();
                Dictionary<string, int> indexByUIDTable = new Dictionary<string, int>(StringComparer.CurrentCultureIgnoreCase);
                int len = 0;
                for (int i = index; i < _ids.Count; i++)
                {
                    string uid = _ids[i];
                    uidsInBatch.Add(uid);
                    indexByUIDTable.Add(uid, i);
                    len += uid.Length + 3; // 2 znaky kvuli uvozovkam a dalsi znak kvuli separator
                    // As in LoadBatchData, the total length or the 1000-ID count limit ends the
                    // batch.
                    if (len > MAX_IDS_LENGTH || uidsInBatch.Count == MAX_IDS_COUNT)
                    {
                        // dosahli jsme maximalni delky stringu, ukoncime
                        _LastIndex = i;
                        break;
                    }
                }

                // batch cteni
                _BatchCollection = _BusinessCore.GetCollectionByISObjectType(_ISObjectType);
                _BatchCollection.DynamicSql.InStrArgs = uidsInBatch.ToArray();
                int Count2 = await _BatchCollection.GetCountAsync();
                for (int j = 0; j < Count2; j++)
                {
                    ISObjectBase obj = await _BatchCollection.GetObjectAsync(j) as ISObjectBase;
                    string uid = obj.UniqueID;
                    int indexInFullCollection = indexByUIDTable[uid];
                    _objects[indexInFullCollection] = obj;
                }
            }
        }
    }

}
