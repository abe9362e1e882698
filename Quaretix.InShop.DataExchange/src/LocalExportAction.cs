/*
 * Runs an export described by an XML configuration, writing one output file per top-level
 * configuration node into the user's output directory. Load or the Table getter first builds an
 * ObjectTable list with one progress entry per exported collection. ProcessAction then sets up a
 * single Exporter, subscribes OnInitExport and Export to its events, and walks the nodes. A node
 * flagged MoreCollectionsInOneFile writes each child collection into one shared file that stays
 * open until that node is finished. ProcessSubAction reads each node's attributes and chooses a
 * mode, and runSubactionExportByMode calls ExportSelected, ExportAll or ExportChanges accordingly.
 * If any node ends in PartialSuccess, the whole action ends in PartialSuccess.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Configuration;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using Quaretix.InShop.Misc.Exceptions;
using System.Reflection;

using static Quaretix.InShop.DataExchange.MainExchanger;
using System.Globalization;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Execution of exports
    /// </summary>
    public class LocalExportAction : BaseExchangeAction 
    {
        private UserData _Data;
        private BusinessCore _Core;
        private ExchangeConfig _ExchCfg;
        /// <summary>
        /// When set, ProcessAction writes this into _Data.ExchangeDirect before exporting, so the
        /// override stays on the shared user data after the run.
        /// </summary>
        private EnumExchangeDirect? _ForceDirection = null;

        /// <summary>
        /// One entry per exported collection, indexed by the base class's _Cursor; it must exist
        /// before Next or the skip path in ProcessSubAction index into it.
        /// </summary>
        private List<ObjectTable> _Table;
        
        

        private List<PictureInfo> _Pictures;        // informace o přenosu obrázků

        private bool initRequest = false;

       

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalExportAction"/> class.
        /// </summary>
        /// <param name="Core">The core.</param>
        /// <param name="data">The data.</param>
        /// <param name="exchCfg">The exch CFG.</param>
        public LocalExportAction(BusinessCore Core, UserData data, ExchangeConfig exchCfg)
        {
            _Core = Core;
            _Data = data;
            _ExchCfg = exchCfg;
            // Encryption settings are copied onto the shared core when the action is constructed,
            // so a missing key fails here with ArgumentNullException instead of partway through an
            // export.
            if (data != null && data.IsExchangeEncryption)
            {
                _Core.IsExchangeEncryption = true;
                if (data.ExchangeEncryptionKey == null)
                    throw new ArgumentNullException("ExchangeEncryptionKey");
                _Core.ExchangeEncryptionKey = data.ExchangeEncryptionKey;
            }
        }
        /// <summary>
        ///  Může vynutit směr exportu změnou uživatelských dat.
        /// </summary>
        public EnumExchangeDirect? ForceDirection
        {
            get
            {
                return _ForceDirection;
            }
            set
            {
                _ForceDirection = value;
            }
        }
        /// <summary>
        ///  Připraví řídící proměnné akce a připraví objekty pro reportování.
        /// </summary>
        protected override void Load()
        {
     
            // _Count is the number of top-level configuration nodes, whereas _Table may hold the
            // child collections of a single multi-collection node.
            _Count = _ExchCfg.Configuration.ChildNodes.Count;
            // The table is built only once; if the Table getter already created it, the same
            // entries and their guids are reused.
            if (_Table == null) _Table = CreateObjectTable(_ExchCfg);
          
            base.Load();
        }

        /// <summary>
        ///  Metoda slouží jako AssychNotifikace důležitých událostí. Nikoliv ale časově nadějná AssychNotifikace. 
        /// </summary>
        /// <param name="args"></param>
        private void Export(Exporter.ExportEventArgs args)
        {
           
            // Forwards the exporter's position to Progress, which reports cancellation through
            // _Cancel; that value is passed back to the exporter through args.Cancel.
            Progress(args.Position, string.Empty, out _Cancel);
            args.Cancel = Cancel;

           
        }
        /// <summary>
        ///  Připraví informační struktury pro reportování.
        /// </summary>
        public List<ObjectTable> Table
        {
            get
            {
                if (_Table == null) _Table = CreateObjectTable(_ExchCfg);
                return _Table;
            }
        }
        /// <summary>
        ///  Vrací informace o přenosu obrázků
        /// </summary>
        public List<PictureInfo> Pictures
        {
            get
            {
                return _Pictures;
            }
        }
        /// <summary>
        ///  Připraví informační struktury pro reportování.
        /// </summary>
        private List<ObjectTable> CreateObjectTable(ExchangeConfig exchCfg){

            // The MoreCollectionsInOneFile flag is only consulted when there is exactly one
            // top-level node. For example, one flagged node with three children gives a capacity
            // and table of 3 entries named after the children, while four plain nodes give 4
            // entries named after the nodes.
            bool isMoreCollectionsInOneFile = false;
            int nodesTotalCount = exchCfg.Configuration.ChildNodes.Count;
            if (nodesTotalCount == 1)
            {
                XmlNode oneFileNode = exchCfg.Configuration.ChildNodes[0];
                isMoreCollectionsInOneFile = Quaretix.InShop.Misc.General.StaticFunctions.ConvertToBool(Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(oneFileNode, "MoreCollectionsInOneFile", string.Empty), false);
                if (isMoreCollectionsInOneFile)
                    nodesTotalCount = oneFileNode.ChildNodes.Count;
            }
            List<ObjectTable> table = new List<ObjectTable>(nodesTotalCount);
            addNodesToTable(table, exchCfg.Configuration, isMoreCollectionsInOneFile);
            return table;
        }

        /// <summary>
        /// When the flag is set, this recurses one level down with the flag cleared, so entries are
        /// made from the grandchildren of the configuration root; otherwise it adds one entry per
        /// direct child.
        /// </summary>
        private static void addNodesToTable(List<ObjectTable> table, XmlNode exchNode, bool moreCollectionsInOneFile)
        {
            if (moreCollectionsInOneFile)
            {
                foreach (XmlNode oneFileChild in exchNode.ChildNodes)
                {
                     addNodesToTable(table, oneFileChild, false);
                }
            }
            else
            {
                foreach (XmlNode node in exchNode.ChildNodes)
                {
                    ObjectTable obT = new ObjectTable(node.Name);
                    // Description and DescriptionID both fall back to the node name when the
                    // attribute is missing.
                    obT.Description = (string)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "Description", typeof(string), node.Name);
                    obT.DescriptionID = (string)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "DescriptionID", typeof(string), node.Name);
                    table.Add(obT);
                    
                }
                
            }
        }
        /// <summary>
        /// Pokud musi provést extra operace - Získání velikosti obrázků z URL - provede se ekvivalent volání
        /// metody BaseExchangeAction.Next přes nastavení isFileSize na true
        /// </summary>
        protected override Guid Next(string ActionName, EnumActionCategory category, long Count, bool isFileSize, EnumFinishState PreviousState, out bool Cancel)
        {

            // The ActionName argument is ignored; the name passed on is the ConfigName of the
            // table entry the cursor moves to. Cancel is preset to false and is then overwritten
            // by RunNext's out value.
            Cancel = false;
            _Cursor++;
            // _Cursor is advanced before indexing, so the first call uses entry 0. The exporter's
            // Count is recorded as that entry's MaxCount for progress reporting.
            _Table[_Cursor].MaxCount = Count;

            return RunNext(_Table[_Cursor].ConfigName, category, Count, isFileSize, PreviousState, out Cancel);

        }


        /// <summary>
        ///  Metoda slouží jako AssychNotifikace důležitých událostí. Nikoliv ale časově nadějná AssychNotifikace. 
        /// </summary>
        /// <param name="args"></param>
        public void OnInitExport(Exporter.InitEventArgs args)
        {
            // Raised by the exporter when a collection starts; any user filter is applied to
            // args.collection first, and Next is then called with the collection's count and a
            // Success previous state.
            if (_Data.Filter != null)
            {
                _Data.Filter.ApplyFilter(args.collection, _Core);
            }

            Next(string.Empty, args.Count, EnumFinishState.Success, out _Cancel);
        }

        /// <summary>
        /// Reads a stored string from SVR_GARBAGE by key. The exact "yyyy-MM-ddTHH:mm:ss" format is
        /// tried first, then a lenient en-US parse. A missing row or unparseable text yields
        /// SqlDateTime.MinValue, so a change export then starts from the earliest date SQL Server
        /// accepts.
        /// </summary>
        private DateTime ReadLastExportForObject(string key)
        {
            DateTime lastExportDate = SqlDateTime.MinValue.Value;
            string sql = "SELECT strValue From [SVR_GARBAGE] WHERE strKEY=@key";
            object lastExport = _Core.DBEngineMod.ExecuteScalar(CommandType.Text, sql, new SqlParameter[] { new SqlParameter("@key", key) });
            if (lastExport != null)
            {
                string lastExpStrg = lastExport.ToString();
                try
                {
                    lastExportDate = DateTime.ParseExact(lastExpStrg, "yyyy-MM-ddTHH:mm:ss", null);
                }
                catch
                {
                    if (!DateTime.TryParse(lastExpStrg, CultureInfo.GetCultureInfo("en-US").DateTimeFormat, DateTimeStyles.None, out lastExportDate))
                        lastExportDate = SqlDateTime.MinValue.Value;
                }
            }
            return lastExportDate;
        }

        private DateTime GetLastESExport(string isobjecttype)
        {
            // The key is the object type upper-cased with a prefix, for example "order" gives
            // ES_EXPORT_ORDER.
            return ReadLastExportForObject(string.Format("ES_EXPORT_{0}", isobjecttype.ToUpper()));
        }
        /// <summary>
        /// Nahrazka pro isBridge, je prestupny technickym duvodem
        /// </summary>
        public bool IsESExchange { get { return _Data.IsEsExchange; } }

        /// <summary>
        /// Reduces an absolute URL to scheme plus host, dropping port, path and query. A relative
        /// or malformed string, or null, makes the Uri constructor throw, and the input is then
        /// returned unchanged.
        /// </summary>
        private String GetDomainWithProtocol(String url) {
            try {
                Uri theUrl = new Uri(url);
                return theUrl.Scheme + "://" + theUrl.Host;
            } catch (Exception) {
                 return url;
            }
        }

        /// <summary>
        /// Hlavní metoda vlastní činnosti exportu. 
        /// Vstup je konfigurace exportu v _ExchCfg
        /// </summary>
        /// <returns></returns>
        protected override EnumFinishState ProcessAction()
        {
            if (_ForceDirection.HasValue) _Data.ExchangeDirect = (int)_ForceDirection;
            // The start time is set only when still unset, so a value already on _Data is kept.
            if (_Data.ExportStartTime == DateTime.MinValue) _Data.ExportStartTime = DateTime.Now;
            
            EnumFinishState finState = EnumFinishState.Success;

            Exporter exporter = new Exporter(_Core, _Data);
            exporter.WriteObjectsImmediately = true; // parametr podle toho, jak probíhá export v Export. režimu
            exporter.IncludeAnonymizedAccounts = _Data.ExportIncludeAnonymizedAccounts;
            _Data.LastModifiedDate = DateTime.Now;
            exporter.OnInitExport += new Exporter.InitExport(OnInitExport);
            exporter.TemplatePrecompileRequired = false;

            // Picture links default to the scheme and host of the configured WWW address; a
            // non-empty ShopDomain replaces this with http: or https: depending on HTTPSIsEnabled.
            exporter.PicturesDomain = GetDomainWithProtocol(_Data.ConfigTable.WWWAddress);
            if (!string.IsNullOrEmpty(_Data.ShopDomain)) {
                String httpPrefix = "http:";
                if (_Data.ConfigTable.HTTPSIsEnabled)
                    httpPrefix = "https:";
                exporter.PicturesDomain = httpPrefix + "//" + _Data.ShopDomain;
            }

            if (_Data.Filter != null)
                exporter.AppliedFilter = true;

            exporter.OnExport += new Exporter.Export(Export);

            // For a non-ES exchange the export is prepared once here and its LastModifiedDate is
            // kept as ExportDateTime; an ES exchange prepares per node in the Changes branch
            // instead.
            if (!_Data.IsEsExchange) {
                exporter.PrepareExport();
                _Data.ExportDateTime = exporter.LastModifiedDate;
            }
            exporter.ExportDocument = _ExchCfg.Configuration.OwnerDocument;

            string exportPath = _Data.OutputDir;

            // The language is switched only for a positive ID; otherwise the core keeps its active
            // language.
            if (_Data.IDSelectedLanguage > 0) _Core.ActiveLanguage = _Core.GetLanguage(_Data.IDSelectedLanguage);
            Directory.CreateDirectory(_Data.OutputDir);
            if (_Data.ZipOutputDir != null)
                Directory.CreateDirectory(_Data.ZipOutputDir);

            // The counter is reset so that IncExportedFilesCount in the Changes branch counts only
            // this run's files.
            _Data.ResetExportedFilesCount();
            // Cancellation is checked only between top-level nodes; within a node it reaches the
            // exporter through the Export handler.
            foreach (XmlNode node in _ExchCfg.Configuration)
            {
                if (Cancel) return EnumFinishState.Canceled;
                // Each top-level node writes to "<node name>.xml" in the output directory; in
                // multi-collection mode all of the node's children share this file.
                exporter.OutputFile = Path.Combine(exportPath, node.Name + ".xml");
                bool isMoreCollectionsInOneFile = Quaretix.InShop.Misc.General.StaticFunctions.ConvertToBool(Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "MoreCollectionsInOneFile"), false);
                if (isMoreCollectionsInOneFile)
                {
                    exporter.MoreCollectionsInOneFile = true;
                    exporter.LeaveOutputFileOpened = true;
                    // The finally block always clears the flag and closes the kept-open file, even
                    // when a child export throws, so the next node starts a new file.
                    try {
                        foreach (XmlNode childNode in node.ChildNodes) {
                            exporter.CollectionRootName = childNode.Name;
                            EnumFinishState state = ProcessSubAction(exporter, childNode);
                            // Only PartialSuccess is carried into the overall result; Skiped and
                            // Canceled results from a child are not.
                            if (state == EnumFinishState.PartialSuccess)
                                finState = EnumFinishState.PartialSuccess;
                        }
                    }
                    finally {
                        exporter.MoreCollectionsInOneFile = false;
                        exporter.CloseOutputFile();
                    }
                }
                else {
                    EnumFinishState state = ProcessSubAction(exporter, node);
                    if (state == EnumFinishState.PartialSuccess)
                        finState = EnumFinishState.PartialSuccess;
                }
            }
         
            // Picture information gathered by the exporter across all nodes is stored on the user
            // data once the loop ends.
            _Data.DBFileInfos = exporter.PictureInfos;
            return finState;
        }

        /// <summary>
        /// načtení jedné konfigurační části záznamu
        /// </summary>
        /// <param name="exporter"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        private EnumFinishState ProcessSubAction(Exporter exporter, XmlNode node)
        {
            exporter.ActiveNode = node.Name;
            // ISOBJECTTYPE falls back to the node name, and Collection falls back to empty, which
            // disables the type substitution in the All branch.
            string isobjecttype = (string)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "ISOBJECTTYPE", typeof(string), node.Name);
            string collection = (string)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "Collection", typeof(string), String.Empty);
            bool isdisabled = getIsDisabledNode(node);

            exporter.InsertedMode = (bool)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "ExportInserted", typeof(bool), false);
            bool exportFilesDisabled = (bool)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "ExportFilesDisabled", typeof(bool), false);
            
            // ExportFilesDisabled on a node turns pictures off for that node even when the user
            // asked for them.
            exporter.WithPictures = _Data.WithPictures && !exportFilesDisabled;
            string PartialDataUpdate = (string)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "PartialDataUpdate", typeof(string), string.Empty);
            exporter.PartialDataUpdate = PartialDataUpdate;
            exporter.AddPicturesSetting = Quaretix.InShop.Misc.General.StaticFunctions.ConvertToBool(Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "AddPicturesSetting"), false);
            
            if (!isdisabled)
            {
                EnumExchangeMode exMode = _Data.ExchangeMode;
                // The node's ExchangeMode attribute overrides the user's mode only when it is ALL
                // or CHANGES (in any case); any other value keeps _Data.ExchangeMode.
                string exchModeStr = Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "ExchangeMode", typeof(string), string.Empty).ToString();

                switch (exchModeStr.ToUpper())
                {
                    case "ALL":
                        exMode = EnumExchangeMode.All;
                        break;
                    //EXPORT CHANGES
                    case "CHANGES":
                        exMode = EnumExchangeMode.Changes;
                        break;

                }
                //selected ids
                if ((exMode == EnumExchangeMode.Changes) && _Data.SelectedUIDs != null)
                {
                    exMode = EnumExchangeMode.ModeSelected;
                }

                //Bridge
                bool addDataFilterToTimes = true;
                bool useOrderPreferenceLastChangeDate = false;
                // An ES exchange of the four order types with the connector option set behaves as
                // follows. All becomes Changes without the stored date, so dateFrom starts at
                // SqlDateTime.MinValue. In either case, the OrderDateTimeIgnoreTo preference can
                // then raise the start date.
                if (IsESExchange && (isobjecttype == "ORDER" || isobjecttype == "ORDEREDPRODUCT" ||
                    isobjecttype == "ORDERDELIVERYMETHOD" || isobjecttype == "ORDERPAYMENTMETHOD") &&
                     _Data.DataConnector != null && _Data.DataConnector.useOrderPreferenceLastChangeDate) {
                     if (exMode == EnumExchangeMode.All) {
                        addDataFilterToTimes = false;
                        exMode = EnumExchangeMode.Changes;
                     }
                     useOrderPreferenceLastChangeDate = true;
                }

                EnumFinishState subActionResult = runSubactionExportByMode(exMode, exporter, node, isobjecttype, collection, addDataFilterToTimes, useOrderPreferenceLastChangeDate);

                // Finish is reported here for every enabled node, whatever the result.
                RunFinishSubAction(subActionResult);
                return subActionResult;
            }
            else
            {
                // A disabled node is not exported, so the cursor and current guid are stepped here
                // by hand to keep _Table in step with the configuration order.
                _Cursor++;
                _CurrentGuid = _Table[_Cursor].guid;
                RunFinishSubAction(EnumFinishState.Skiped);
                return EnumFinishState.Skiped;
            }
        }

        private EnumFinishState runSubactionExportByMode(EnumExchangeMode exMode, Exporter exporter, XmlNode node, string isobjecttype, 
            string collectionType, bool useModifyFromDate, bool useOrderPreferenceLastChangeDate)
        {
            EnumFinishState subActionResult = EnumFinishState.None;
            // This start date is used unchanged for Changes when useModifyFromDate is false and no
            // stored or preference date replaces it.
            DateTime dateFrom = SqlDateTime.MinValue.Value;
            switch (exMode) {
                //EXPORT SELECTED
                case EnumExchangeMode.ModeSelected:
                    subActionResult = exporter.ExportSelected(_Data.SelectedUIDs, isobjecttype);
                    // A canceled selected export returns at once and leaves the exporter's
                    // precompile flag as it is.
                    if (subActionResult == EnumFinishState.Canceled) return EnumFinishState.Canceled;
                    // The precompile request is moved from the exporter to _Data and cleared on
                    // the exporter, so _Data accumulates it across nodes while each node starts
                    // clear.
                    if (exporter.TemplatePrecompileRequired) {
                        _Data.TemplatePrecompileRequired = true;
                        exporter.TemplatePrecompileRequired = false;
                    }
                    break;
                //EXPORT PLNÝ
                case EnumExchangeMode.All:
                    // With a Collection attribute set and an ISOBJECTTYPE the core cannot resolve,
                    // the collection name is exported as the type instead.
                    if (!string.IsNullOrEmpty(collectionType))
                    {
                        List<DefaultProps> props;
                        ISObjectType ioType = StaticFuncs.GetIsObjectTypeOrNull(_Core, isobjecttype, out props);
                        if ((ioType == null))
                        {
                            isobjecttype = collectionType;
                        }
                    }



                    subActionResult = exporter.ExportAll(isobjecttype);
				    
                    if (subActionResult != EnumFinishState.Canceled)
                    {
					    // After a successful ES full export, the current time is recorded under
					    // the upper-cased type in ESLastExports.
					    if (subActionResult == EnumFinishState.Success & _Data.IsEsExchange) 
						    _Data.ESLastExports[isobjecttype.ToUpper()] = DateTime.Now;
                        if (exporter.TemplatePrecompileRequired) {
                            _Data.TemplatePrecompileRequired = true;
                            exporter.TemplatePrecompileRequired = false;
                        }
                    }
                    break;
                //EXPORT ZMĚN
                case EnumExchangeMode.Changes:
                    // The start date comes from _Data.DateChanged. For an ES exchange it is then
                    // replaced by the stored last ES export, and the OrderDateTimeIgnoreTo
                    // preference can only move it later. For example, if the stored date is
                    // earlier than the parsed preference, the preference date is used; if it is
                    // later, it is kept.
                    if (useModifyFromDate) dateFrom = _Data.DateChanged;
                    if (_Data.IsEsExchange) {
                        if (useModifyFromDate) {
                            dateFrom = GetLastESExport(isobjecttype);
                            // Notes record each candidate date so the chosen start of the change
                            // window can be traced afterwards.
                            Notes.Add("LastESExportDate_" + isobjecttype + "=" + dateFrom.ToString());
                        }
                        if (useOrderPreferenceLastChangeDate) {
                            Preference lastCHD = _Data.DataConnector.Configuration.getPreference("OrderDateTimeIgnoreTo");
                            if (lastCHD != null) {
                                Notes.Add("Pref.OrderDateTimeIgnoreTo=" + lastCHD.Value.ToString());
                                DateTime lastDate;
                                if (DateTime.TryParse(lastCHD.Value, out lastDate)) {
                                    Notes.Add("Parsed Pref.OrderDateTimeIgnoreTo=" + lastDate.ToString());
                                    if (dateFrom < lastDate) {
                                        dateFrom = lastDate;
                                    }
                                }
                            }
                        }
                         Notes.Add("LastModifiedDate=" + dateFrom.ToString());
                        exporter.LastModifiedDate = dateFrom;
                        // An ES exchange re-prepares the export per node using the chosen start
                        // date.
                        exporter.PrepareExport(true);
                    }
                    else if (_Data.From == dateFrom && dateFrom > DateTime.MinValue) {
                        // Datum exportu se recykluje z preexportu do vlastniho exportu, neni nutny prepocet
                        exporter.LastModifiedDate = dateFrom;
                        exporter.PrepareExport(true);
                    }

                    // If ExportChanges fails with an exception whose message, or any inner
                    // exception's message, mentions the ##tmp_change_isobjects temp table, the
                    // export is prepared again and retried once. A second failure propagates, and
                    // any other exception is rethrown.
                    try
                    {
                        subActionResult = exporter.ExportChanges(dateFrom, isobjecttype);
                    }
                    catch (TargetInvocationException targEx)
                    {
                        if (exceptionMessageContains(targEx,"##tmp_change_isobjects"))
                        {
                            exporter.PrepareExport(_Data.IsEsExchange);
                            subActionResult = exporter.ExportChanges(dateFrom, isobjecttype);
                        }
                        else
                            throw;
                    }
                    catch (ESQLError esqlEx)
                    {
                        if (exceptionMessageContains(esqlEx, "##tmp_change_isobjects"))
                        {
                            exporter.PrepareExport(_Data.IsEsExchange);
                            subActionResult = exporter.ExportChanges(dateFrom, isobjecttype);
                        }
                        else
                            throw;
                    }
                    catch (Exception ex)
                    {
                        if (exceptionMessageContains(ex, "##tmp_change_isobjects"))
                        {
                            exporter.PrepareExport(_Data.IsEsExchange);
                            subActionResult = exporter.ExportChanges(dateFrom, isobjecttype);
                        }
                        else
                            throw;
                    }
                    

                    if (subActionResult == EnumFinishState.Canceled)
                    {
                        // For a canceled change export, finish is reported here as well as by
                        // ProcessSubAction.
                        RunFinishSubAction(subActionResult);
                    }
                    else{
					    // A successful change export with zero output marks the node
					    // IsDisabled="temp" in the configuration, which RemoteImportAction
					    // recognises and re-enables. Any other non-canceled outcome counts as an
					    // exported file.
					    if (exporter.OutputCount == 0 && subActionResult == EnumFinishState.Success)
						    Quaretix.InShop.Misc.General.StaticFunctions.SetAttributeValue(node, "IsDisabled", "temp");
					    else
						    _Data.IncExportedFilesCount();

					    if (subActionResult == EnumFinishState.Success & _Data.IsEsExchange)
						    _Data.ESLastExports[isobjecttype.ToUpper()] = DateTime.Now;
                    }
                    
                    if (subActionResult != EnumFinishState.Canceled)
                        if (exporter.TemplatePrecompileRequired) {
                            _Data.TemplatePrecompileRequired = true;
                            exporter.TemplatePrecompileRequired = false;
                        }

                    break;
                default:
                    // Any mode other than ModeSelected, All or Changes is rejected.
                    throw new EEXchangeModeNotSupported();
            }
            return subActionResult;
        }
        /// <summary>
        /// Case-insensitive substring search that recurses through the InnerException chain; for
        /// example, a TargetInvocationException wrapping an error that names the temp table
        /// matches. value must not be null.
        /// </summary>
        private bool exceptionMessageContains(Exception ex, string value)
        {           
            if(ex.Message != null && ex.Message.ToLower().Contains(value.ToLower())) return true;
            else if (ex.InnerException != null) return exceptionMessageContains(ex.InnerException, value);
            else return false;
        }
    }
}
