/*
 * Runs a local data import driven by an XML exchange configuration. Each element of the
 * configuration names one collection of objects, which is read from a file in the local input
 * folder (optionally after an XSL transformation) and handed to an Importer. Table holds one
 * progress entry per collection in configuration order, and _Cursor indexes it: the cursor starts
 * at -1, moves forward in the Next override or when a collection is skipped, and the importer's
 * events write counts into the current entry. A node with MoreCollectionsInOneFile reads its
 * collections as sections of one shared XmlDocument. Level collections are reordered so parents
 * precede children, "onlyonce" tags are stored in SVR_Garbage after a fully successful run, and a
 * list of referenced files can be written at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Xml.Xsl;

using Quaretix.InShop.Misc.General;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataTransfer;

using Quaretix.InShop.BusinessLayer.DataExchangeConfig;

namespace Quaretix.InShop.DataExchange
{
    public class LocalImportAction : BaseExchangeAction
    {

        // parametry implementace


        private UserData _Data;
        private ExchangeConfig _ExchCfg;
        private BusinessCore _Core;
        private ImportErrorTable _ErrorTable;


        /// <summary>
        /// Takes the caller's core, config and error table as they are. When exchange encryption is
        /// requested, the core is switched to encrypted mode and a missing key raises
        /// ArgumentNullException; with encryption off, the core's encryption settings are left
        /// untouched.
        /// </summary>
        public LocalImportAction(UserData data, ExchangeConfig exchCfg, BusinessCore Core,ImportErrorTable ErrorTable)
        {
            _Core = Core;
            _Data = data;
            _ExchCfg = exchCfg;
            _ErrorTable = ErrorTable;
            // data is dereferenced here before the null test below, so a null data throws
            // NullReferenceException at this point.
            _Data.RecordCounts = new RecordCountsByObjectType();
            if (data != null && data.IsExchangeEncryption)
            {
                _Core.IsExchangeEncryption = true;
                if (data.ExchangeEncryptionKey == null) throw new ArgumentNullException("ExchangeEncryptionKey");
                _Core.ExchangeEncryptionKey = data.ExchangeEncryptionKey;
            }
        }

        #region Public properties
        List<MainExchanger.ImportObjectTable> _Table;
        /// <summary>
        /// Built lazily on first read. Load builds the same field, so whichever runs first creates
        /// the list and the other reuses it.
        /// </summary>
        public List<MainExchanger.ImportObjectTable> Table
        {
            get
            {
                if (_Table == null) _Table = CreateImportObjectTable(_ExchCfg);
                return _Table;
            }
        }
        #endregion
        #region Private properties
        /// <summary>
        /// Passed as the separator to XsltExtensionObjectsList.Create and XsltParamsList.Create,
        /// which receive the multi-value transformation settings as single strings.
        /// </summary>
        static readonly char[] SplitCharacters = new char[] {';'};

        #endregion

        /// <summary>
        /// Pre-sizes the list and decides whether to flatten. Flattening happens only when the
        /// configuration root has exactly one child node, and that node has
        /// MoreCollectionsInOneFile set; then the table holds one entry per child of that node
        /// instead of one for the node itself.
        /// </summary>
        private List<MainExchanger.ImportObjectTable> CreateImportObjectTable(ExchangeConfig exchCfg)
        {
            bool moreCollections= false;
            // ChildNodes counts every node kind, so a comment or whitespace node next to the
            // single element keeps initCount above 1 and disables flattening.
            int initCount= exchCfg.Configuration.ChildNodes.Count;
            if (initCount == 1)
            {
                XmlNode n = exchCfg.Configuration.ChildNodes[0];
                moreCollections = StaticFunctions.ConvertToBool(StaticFunctions.GetAttributeValue(n, "MoreCollectionsInOneFile", string.Empty), false);
                if (moreCollections) initCount = n.ChildNodes.Count;
            }
            List<MainExchanger.ImportObjectTable> table = new List<MainExchanger.ImportObjectTable>(initCount);
            AddNodesToTable(exchCfg.Configuration, table, moreCollections);
            return table;
        }

        /// <summary>
        /// Adds one entry per element child, in document order, so table positions follow the order
        /// in which ProcessMoreFiles visits the nodes. With the flag set it descends exactly one
        /// level, and nested nodes are never flattened further.
        /// </summary>
        private void AddNodesToTable(XmlNode exchNode, List<MainExchanger.ImportObjectTable> table, bool moreCollectionsInOneFile)
        {
            foreach (XmlNode node in exchNode.ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Element) continue;

                if (moreCollectionsInOneFile)
                {
                    AddNodesToTable(node, table, false);
                }
                else
                {
                    //jestli je v nastaveni definováno, že se má spustit jen pro určitou verzi DB
                    string forVersion = (string)StaticFunctions.GetAttributeValue(node, "forversion", typeof(string), string.Empty);
                    //jestli je v nastaveni definováno, že se nacte jen nekolikrat
                    bool onlyOnce = (bool)StaticFunctions.GetAttributeValue(node, "onlyonce", typeof(bool), false);
                    bool showmessage = true;
                    // A forversion value must equal _Data.DBVersion exactly (culture-aware,
                    // case-sensitive compare). For example, forversion "5.1" against DBVersion
                    // "5.2" marks the entry as skipped.
                    if (!string.IsNullOrEmpty(forVersion))
                    {
                        if (string.Compare(forVersion, _Data.DBVersion) != 0)
                        {
                            showmessage = false;
                        }
                    }
                    string uniqueImportTag = null;
                    // The imported-tag lookup only runs for entries still active and carrying
                    // onlyonce. A tag already stored with value "1" skips the entry. Otherwise the
                    // tag is kept on the entry so it can be registered after a successful run.
                    if (showmessage & onlyOnce)
                    {
                        string importTag = (string)StaticFunctions.GetAttributeValue(node, "importtag", typeof(string), string.Empty);
                        if (!string.IsNullOrEmpty(importTag))
                        {
                            bool exist = getImportTagAlreadyImported(importTag);
                            if (exist) showmessage = false; else
                            {
                                uniqueImportTag = importTag;
                            }
                        }
                    }

                    MainExchanger.ImportObjectTable t = new MainExchanger.ImportObjectTable(node.Name);
                    t.Description = (string)StaticFunctions.GetAttributeValue(node, "Description", typeof(string), node.Name);
                    // A fresh Guid on every build identifies this entry to the progress machinery
                    // through _CurrentGuid.
                    t.Guid = Guid.NewGuid();
                    t.UniqueImportTag = uniqueImportTag;
                    // Skip is only read in DoImportISObjectCollection, which then bypasses the
                    // import but still advances the cursor.
                    if (!showmessage) t.Skip = true;
                    table.Add(t);
                }
            }
        }

        /// <summary>
        /// The table must exist before _Count is set from it, and _Count must be set before
        /// base.Load runs.
        /// </summary>
        protected override void Load()
        {
            if (_Table == null) _Table = CreateImportObjectTable(_ExchCfg);
            _Count = _Table.Count;
            _ErrorTable.Create();
            base.Load();
        }


        


        /// <summary>
        /// Runs one XSL transformation from the configured settings. The transform file is resolved
        /// against _Data.LocalInDir, and the schema against the ExchangeClient folder under the
        /// installer root. A missing name, a missing file, a failure building extension objects or
        /// parameters, or any non-Success result from XslTransformWorker all surface as
        /// ETransformDataFailed. Callers then load importfile as the import data.
        /// </summary>
        private void TransformData(string TransformFile, string TransformSchema, string importfile, string Assembly, string ExtensionObjectType, string ExtensionObjectNamespace,
                string ParameterName, string ParameterNamespace, string ParameterValue, string ParameterType)
        {
            if (string.IsNullOrEmpty(TransformFile)) throw new ETransformDataFailed("Transform File not defined!");
            TransformFile = System.IO.Path.Combine(_Data.LocalInDir, TransformFile);
            if (!File.Exists(TransformFile)) throw new ETransformDataFailed(string.Format("Transform File {0} not exists!", TransformFile));
            if (string.IsNullOrEmpty(TransformSchema)) throw new ETransformDataFailed("Transform File not defined!");
            string root = Path.Combine(InshopInstaller.GetRoot(), "ExchangeClient");
            TransformSchema = System.IO.Path.Combine(root, TransformSchema);
            if (!File.Exists(TransformSchema)) throw new ETransformDataFailed(string.Format("Transform File {0} not exists!", TransformSchema));
            XsltExtensionObjectsList extList = null;
            try
            {
                // Extension objects are only built when a type or namespace is given. Parameters
                // are built when any of the four parameter strings is set, so all-empty settings
                // leave both lists null.
                if (!string.IsNullOrEmpty(ExtensionObjectType) || !string.IsNullOrEmpty(ExtensionObjectNamespace))
                {
                    extList = XsltExtensionObjectsList.Create(Assembly, ExtensionObjectType, ExtensionObjectNamespace, SplitCharacters);
                }
            }
            catch (Exception exc)
            {
                throw new ETransformDataFailed("Instantiation of extension objects for XSL trasformation failed.", exc);
            }
            XsltParamsList xsltParamsList = null;
            try
            {
                if (!string.IsNullOrEmpty(ParameterName) || !string.IsNullOrEmpty(ParameterNamespace) || !string.IsNullOrEmpty(ParameterValue) || !string.IsNullOrEmpty(ParameterType))
                {
                    xsltParamsList = XsltParamsList.Create(ParameterName, ParameterNamespace, ParameterValue, ParameterType, SplitCharacters);
                }
            }
            catch (Exception exc)
            {
                throw new ETransformDataFailed("Instantiation of input parameters for XSL trasformation failed.", exc);
            }
            // Falls back to the fixed name when Path.GetFileName rejects the schema path with
            // ArgumentException.
            string name = "XSL transformace";
            try { name = "Transformace " + System.IO.Path.GetFileName(TransformSchema); }
            catch (ArgumentException) { }
            XslTransformationData transformationData = new XslTransformationData(name, null, TransformFile, TransformSchema, 
                importfile, xsltParamsList, extList);
            XslTransformationList transformations = new XslTransformationList();
            transformations.Add(transformationData);
            XslTransformWorker xsltWorker = new XslTransformWorker();
            xsltWorker.AllowLongPathNames = _Data.AllowLongPathNames;
            EnumFinishState result = xsltWorker.ProcessTransformations(transformations);
            if (result != EnumFinishState.Success)
                throw new ETransformDataFailed("XSL transformation failed with result " + result.ToString(), xsltWorker.Error);
        }

        /// <summary>
        /// Builds a timestamped file name inside the Logs folder under CommonApplicationData,
        /// creating the folder if needed. For example, "import.xml" becomes
        /// "import-yyyy-MM-dd-HH-mm-ss.xml" with the current time filled in. Any exception,
        /// including one from creating the folder, yields null.
        /// </summary>
        private string getLogFile(string fileName)
        {
            try
            {
                string ext = Path.GetExtension(fileName);
                // Path.GetExtension returns an empty string for a name without an extension, so
                // such a name ends with a bare "." here.
                if (!ext.StartsWith(".")) ext = "." + ext;
                string name = Path.GetFileNameWithoutExtension(fileName);
                name = name + "-" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ext;
                string logs = string.Format(@"{0}\InShop4\Datové konektory", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
                logs = Path.Combine(logs, "Logs");
                if (!Directory.Exists(logs)) Directory.CreateDirectory(logs);
                name = Path.Combine(logs, name);
                return name;
            }
            catch { return null; }
        }

		protected override EnumFinishState ProcessAction()
		{
			return ProcessMoreFiles();
		}

		/// <summary>
		/// Aggregated result of the run. Any collection result that is not accepted overwrites it,
		/// so the last failure wins. BreakWithoutError means nothing overwrote it and is turned
		/// into Success at the end.
		/// </summary>
		EnumFinishState fstate = EnumFinishState.BreakWithoutError;
		/// <summary>
		/// Configures the core and one shared Importer, then walks the top-level configuration
		/// nodes in order. Each node is imported either as a single collection or, with
		/// MoreCollectionsInOneFile, as several sections of one loaded document. Picture info and
		/// tag registration run only after the loop completes. Cancel stops between nodes and
		/// returns Cancel at once, skipping both steps.
		/// </summary>
		protected virtual EnumFinishState ProcessMoreFiles()
		{
			Importer importer = new Importer(_Core, _Data);
			
			List<string> importTagsList = new List<string>();
			
			_Core.BuiltImportMode = _Data.BuiltMode;
			_Core.ImportOptions = _Data.BusinessImportOptions;
			// Core modes and options are set before the session context is registered and before
			// any import starts.
			_Core.RegisterDBSessionContext();
			
			importer.OnInitAction += new Importer.InitAction(importer_OnInitAction);
			importer.OnInitActionCount += new Importer.InitAction(importer_OnInitActionCount);
			
			importer.OnAdding += new Importer.Adding(importer_OnAdding);
			importer.OnPreloading += new Importer.Preloading(importer_OnPreloading);
			importer.OnComparing += new Importer.Comparing(importer_OnComparing);
			
			importer.OnFinishCompare += new Importer.FinishCompare(importer_OnFinishCompare);
			importer.OnInitCompare += new Importer.InitCompare(importer_OnInitCompare);
			
			importer.OnInitAdd += new Importer.InitAdd(importer_OnInitAdd);
			importer.OnFinishAdd += new Importer.FinishAdd(importer_OnFinishAdd);

			importer.CreatePictureList = _Data.CreateImportFileList;
			importer.FileDirectory = _Data.ImportFileRootDir;

			// A positive language id takes precedence over LanguageCode. With neither set, the
			// core's active language is left unchanged.
			if (_Data.IDSelectedLanguage > 0)
				_Core.ActiveLanguage = _Core.GetLanguage(_Data.IDSelectedLanguage);
			else if (!string.IsNullOrEmpty(_Data.LanguageCode))
				_Core.ActiveLanguage = _Core.GetLanguage(_Data.LanguageCode);

			importer.ForcedImportType = _Data.ForcedImportType;
			importer.InsertDisabled = _Data.InsertDisabled;
			importer.UpdateDisabled = _Data.UpdateDisabled;
			importer.DeleteDisabled = _Data.DeleteDisabled;
			
			// -1 because the Next override increments before indexing, so the first started
			// collection uses entry 0.
			_Cursor = -1;
			_Core.Cache.Enabled = false;

            if (_Data.SpecialImportData!=null)
            {
                importer.AllowDuplicateCatalogueNumberFromDifferentStorerooms = _Data.SpecialImportData.JoinDifferentStorerooms;
            }
            // Cleared so PrepareSpecialImport builds the price-import conditions afresh for this
            // run.
            _Core.SpecialPriceImportConds = null;
            _Core.DateImportStart = DateTime.Now;

			foreach (XmlNode importNode in _ExchCfg.Configuration.ChildNodes)
			{
				if (importNode.NodeType != XmlNodeType.Element) continue;
				if (Cancel) return EnumFinishState.Cancel;
                // Called per node, but it only does work while SpecialPriceImportConds is still
                // null.
                PrepareSpecialImport();
				ExchConfig exchConfig = new ExchConfig(importNode);
				string transformFilePath1= System.IO.Path.Combine(_Data.LocalInDir, exchConfig.TransformationFile);
				// The data file name always gets an .xml extension regardless of what XmlFile
				// says. For example, XmlFile "products.csv" gives LocalInDir\products.xml.
				importer.DataFile = Path.Combine(_Data.LocalInDir, Path.GetFileNameWithoutExtension( exchConfig.XmlFile) + ".xml");
				string dataFile=null;
				// With a transformation, the source checked for existence is the transformation
				// input file, not the XML it produces.
				if (exchConfig.Transformation)
					dataFile=	transformFilePath1; else
					dataFile=importer.DataFile;

                EnumFinishState result;
				if (!exchConfig.MoreCollectionsInOneFile)
				{
				    // In this branch every result other than Success, including AllActionsDone
				    // from a skipped collection, is stored in fstate.
				    result= DoImportISObjectCollection(importer, dataFile, importNode, exchConfig, importTagsList,null,false);
                    if (result != EnumFinishState.Success)
                    {
                        fstate=result;
                    }
				} else
				{
                    // The transformation of the parent node runs once for the whole file. The
                    // document is then loaded once and shared through importer.XmlDocument by all
                    // child collections.
                    if (exchConfig.Transformation)
					TransformData(exchConfig.TransformationFile, exchConfig.TransformationSchema, importer.DataFile, exchConfig.TransformationAssembly, exchConfig.TransformationExtensionObjectType,
						exchConfig.TransformationExtensionObjectNamespace, exchConfig.TransformationParameterName, exchConfig.TransformationParameterNamespace,
						exchConfig.TransformationParameterValue, exchConfig.TransformationParameterType);
					XmlDocument doc=new XmlDocument();
                        doc.Load(importer.DataFile);
					importer.MoreCollectionsInXML = true;
					importer.XmlDocument = doc;
					foreach (XmlNode node in importNode.ChildNodes)
					{
						if (node.NodeType != XmlNodeType.Element) continue;
						ExchConfig exchConfig2 = new ExchConfig(node);
                        // importMoreFiles true makes the existence check look for a section named
                        // after the child inside doc instead of a file on disk.
                        result = DoImportISObjectCollection(importer, dataFile, node, exchConfig2, importTagsList, doc,true);
                        // AllActionsDone is what a skipped collection returns, so it is treated as
                        // success here, as in the single-collection path above.
                        if (result != EnumFinishState.Success
                            && result != EnumFinishState.AllActionsDone)
                        {
                            fstate = result;
                            // Missing order UIDs are copied to _Data and appended to MissingUIDs
                            // only after a failed child collection. The first time, MissingUIDs
                            // takes the importer's list itself.
                            if (importer.MissingOrderUIDs != null && importer.MissingOrderUIDs.Count>0)
                            {
                                _Data.MissingOrderUIDs = importer.MissingOrderUIDs;
                                if (MissingUIDs != null) MissingUIDs.AddRange(importer.MissingOrderUIDs);
                                    else MissingUIDs = importer.MissingOrderUIDs;
                            }
                        }
					}
					// Drops the shared document so the next top-level node starts without
					// in-memory data.
					doc = null;
					importer.XmlDocument = null;
				}
			}

			// Written after every node has been processed, from the pictures the importer gathered
			// across all collections.
			if (_Data.CreateImportFileList)
				CreatePicureInfoList(importer.PicturesInfos, _Data.ImportFileInfoPath);


			if (fstate == EnumFinishState.BreakWithoutError) fstate = EnumFinishState.Success;
			// Tags are recorded only when the whole run ended in Success, so a failed or partial
			// run lets onlyonce entries import again next time.
			if (fstate == EnumFinishState.Success)
			{
                // zaevidovat importTagy
                if (importTagsList != null && importTagsList.Count > 0)
				{
					registerUniqueImportTags(importTagsList);
				}
			}
            return fstate;
		}

        /// <summary>
        /// Resolves the price list and currency text IDs to primary keys, and builds
        /// SpecialPriceImportConds once both keys are positive. A lookup that returns null leaves
        /// its key unchanged, so conditions stay null and the resolution is retried on the next
        /// node.
        /// </summary>
        private void PrepareSpecialImport ()
        {
            if (_Data.SpecialImportData != null && _Core.SpecialPriceImportConds == null)
            {
                if (!string.IsNullOrEmpty(_Data.SpecialImportData.PriceListTextID))
                {
                    PriceList pl= _Core.GetPriceListByExternalID(_Data.SpecialImportData.PriceListTextID);
                    if (pl!=null) _Data.SpecialImportData.PriceListForPriceImport = pl.PrimaryKey;
                }

                if (!string.IsNullOrEmpty(_Data.SpecialImportData.CurrencyCode))
                {
                    Currency c= _Core.GetCurrency(_Data.SpecialImportData.CurrencyCode);
                    if (c!=null) _Data.SpecialImportData.CurrencyForPriceImport=c.PrimaryKey;
                }
            }

            if (_Data.SpecialImportData != null && _Core.SpecialPriceImportConds == null &&
                _Data.SpecialImportData.PriceListForPriceImport > 0 &&
                _Data.SpecialImportData.CurrencyForPriceImport > 0)
            {
                _Core.SpecialPriceImportConds = new SpecialPriceImportCond();
                _Core.SpecialPriceImportConds.ImportedCurrency = _Core.GetCurrency(_Data.SpecialImportData.CurrencyForPriceImport);
                _Core.SpecialPriceImportConds.ImportedPriceList = _Core.GetPriceList(_Data.SpecialImportData.PriceListForPriceImport);
            }

        }

		/// <summary>
		/// Imports one collection, or marks it done without importing when it is disabled, marked
		/// Skip in the table, temporarily disabled, or has a missing source with
		/// SkipIfSourceFileMissing set. It returns AllActionsDone for a skip and otherwise the
		/// importer's result. Importer settings changed here for level ordering are restored before
		/// returning.
		/// </summary>
		private EnumFinishState DoImportISObjectCollection(Importer importer, string SourceFile, XmlNode exchNode,
			ExchConfig exchConfig, List<string> importTagsList,XmlDocument  dataForImport,bool importMoreFiles)
		{
            EnumFinishState result = EnumFinishState.AllActionsDone;
            // Local to this call and case-insensitive, so it can hold at most the one tag of this
            // collection.
            Dictionary<string, bool> dict = new Dictionary<string, bool>(StringComparer.CurrentCultureIgnoreCase);
			// Reset on every call because the importer is shared; only Append mode turns
			// insert-only on.
			importer.OnlyInsert = false;
			importer.Bind = exchConfig.Bind;
			switch (exchConfig.ImportModeEnum)
			{
				case ExchConfigItem.EnumItemImportMode.Append:
					importer.OnlyInsert = true;
					break;

				
				default:
					//neni nutne prenastavovat importer
					break;
			}
			string actionName = exchNode.Name;


            bool fileMissing = false;
            if (!importMoreFiles)
                fileMissing =!File.Exists(SourceFile); else
            {
                // With a null document in the multi-collection path, fileMissing stays false and
                // the missing-source rule cannot apply.
                if (dataForImport !=null)
                {
                    XmlNode nodeForImport = dataForImport.DocumentElement.GetNodeEx(actionName);
                    fileMissing = nodeForImport == null;
                }
                
            }
			bool isDisabledByConfig = exchConfig.SkipIfSourceFileMissing & fileMissing;
			// _Cursor + 1 is the entry this collection will use, because the cursor has not
			// advanced yet for it.
			if (!isDisabledByConfig) if (_Table[_Cursor + 1].Skip) isDisabledByConfig = true;
            bool disabled = getIsTempDisabledNode(exchNode);
            if ((exchConfig.IsDisabled || exchConfig.ImportModeEnum == ExchConfigItem.EnumItemImportMode.Disabled) || isDisabledByConfig
                || disabled == true)
			{
				// No import runs, so the cursor is advanced here instead. Setting _CurrentGuid
				// before RunFinishSubAction ties the finish to this entry.
				_Cursor++;
				_CurrentGuid = _Table[_Cursor].Guid;
				RunFinishSubAction(EnumFinishState.AllActionsDone);
                if (disabled)
                {
                    // Writes IsDisabled=false onto the configuration node after a temporary
                    // disable has been honoured.
                    exchNode.SetAttributeValue("IsDisabled", false);
                    }
                return result;
			}
            
            
		    if (exchConfig.Transformation)
				TransformData(exchConfig.TransformationFile, exchConfig.TransformationSchema, importer.DataFile, exchConfig.TransformationAssembly, exchConfig.TransformationExtensionObjectType,
					exchConfig.TransformationExtensionObjectNamespace, exchConfig.TransformationParameterName, exchConfig.TransformationParameterNamespace,
					exchConfig.TransformationParameterValue, exchConfig.TransformationParameterType);
			importer.ActionName = actionName;
			// ISObjectType defaults to the node name, e.g. <Product> without the attribute imports
			// type "Product".
			string sct = (string)StaticFunctions.GetAttributeValue(exchNode, "ISObjectType", typeof(string), exchNode.Name);
            // Special level handling applies only when some special option is set and
            // LevelImportFile matches this object type case-insensitively. In every other case
            // SpecialProductImport is cleared, so settings from one collection do not carry into
            // the next.
            if (_Data.SpecialImportData != null && 
                (_Data.SpecialImportData.Properties != null || _Data.SpecialImportData.SpecialWay != 0 
                || !string.IsNullOrEmpty(_Data.SpecialImportData.SupplierTextID) || _Data.SpecialImportData.PreserveEndPrices || _Data.SpecialImportData.PreserveLanguages != null
                || _Data.SpecialImportData.KeepAmountInStoreValidity || _Data.SpecialImportData.JoinDifferentStorerooms)
                && _Data.SpecialImportData.LevelImportFile.ToUpper() == sct.ToUpper())
            {
                CreateSpecialImportlevels();
            }
            else
                _Core.SpecialProductImport =null;
			
			importer.ExchConfig = exchConfig;
			importer.AddToPictureListEnabled = !exchConfig.ExportFilesDisabled;

			bool tempXmlFileUsed = false;

            List<DefaultProps> headProps;
            ISObjectType isot = StaticFuncs.GetIsObjectType(_Core, sct, out headProps);
			bool isMoreCollections = importer.MoreCollectionsInXML;
			XmlDocument doc = importer.XmlDocument;
            // Levels are reordered so parents are imported before their children. In
            // shared-document mode the reordered section becomes a standalone document, and
            // MoreCollectionsInXML is switched off so the importer reads it as a single
            // collection.
            if (isot.ConfigName.ToLower() == "level" && !importer.IsXMLReaderInDataConnectorEmulated())
            {
                if (importer.MoreCollectionsInXML && importer.XmlDocument != null)
                {
                    importer.XmlDocument = OrderLevels(importer.XmlDocument, actionName);
                    importer.MoreCollectionsInXML = false;
                }
                else
                {
                    // OrderLevels returns a different path only when it fell back to a temporary
                    // file, which is deleted after the import.
                    string orgFile = importer.DataFile;
                    importer.DataFile = OrderLevels(importer.DataFile);
                    tempXmlFileUsed = orgFile != importer.DataFile; //jestli se pouzil docasny soubor           
                }
            }
			// Only the value "insertdisabled" (any case) has an effect. Any other value leaves
			// importer.InsertDisabled as it was, while a missing attribute restores the run-level
			// setting.
			if (exchNode.Attributes["LocalImportType"] != null)
			{
				string lit = exchNode.Attributes["LocalImportType"].Value ;
				switch (lit.ToLower())
				{
					case "insertdisabled":
						importer.InsertDisabled = true;
						break; 
				}
			}
			else
				importer.InsertDisabled = _Data.InsertDisabled;
			
			importer.DisableChangeMark = exchConfig.DisableChangeMark;

			result = importer.Import(sct);


			RunFinishSubAction(result);
			// Reads _Table[_Cursor] as this collection's entry, relying on the cursor having moved
			// while the import started.
			string t = _Table[_Cursor].UniqueImportTag;
			if (!string.IsNullOrEmpty(t))
			{
				if (dict == null) dict = new Dictionary<string, bool>();
				if (!dict.ContainsKey(t))
				{
					dict.Add(t, true);
					importTagsList.Add(t);
				}
			}

			// Restores the shared-document mode and document that the level reordering replaced,
			// so later sibling collections read the original file.
			if (isMoreCollections && !importer.MoreCollectionsInXML)
			{
				importer.MoreCollectionsInXML = isMoreCollections;
				importer.XmlDocument = doc;
			}

			// Deletion failures are swallowed, so a locked temporary file is left behind and does
			// not fail the import.
			if (tempXmlFileUsed)
			{
				try
				{
					File.Delete(importer.DataFile);
				}
				catch (Exception)
				{ }
			}
			return result;
		}

		/// <summary>
		/// Looks up key "UniqueImport-" plus the tag, e.g. "UniqueImport-prices" for tag "prices".
		/// Only a stored value of exactly "1" counts as imported.
		/// </summary>
		private bool getImportTagAlreadyImported(string tag)
		{
			string val = getSVRGarbage("UniqueImport-" + tag);
			if (!string.IsNullOrEmpty(val) && val == "1") return true; else return false;
		}

		/// <summary>
		/// Stores "1" under each tag's key, the value getImportTagAlreadyImported tests for.
		/// </summary>
		private void registerUniqueImportTags(List<string> tags)
		{
			foreach (string key in tags)
			{
				addToSVRGarbage("UniqueImport-" + key, "1");
			}
		}

		private void addToSVRGarbage(string key, string value)
		{
			const string  PROCEDURE_ADDSVRGARBAGE = "SVR_Insert_Garbage";

			// The scalar returned by SVR_Insert_Garbage is ignored.
			object result = _Core.DBEngineMod.ExecuteScalar(PROCEDURE_ADDSVRGARBAGE, key, value);
		}

		private string getSVRGarbage(string key)
		{
			string sql = "Select strValue from SVR_Garbage where strKey=@key";
			// The key is passed as a SqlParameter. ExecuteScalar returns the first column of the
			// first row, and both no row and a NULL value map to null.
			object result = _Core.DBEngineMod.ExecuteScalar(CommandType.Text, sql, new System.Data.SqlClient.SqlParameter("@key", key ));
			if (result != null && result != DBNull.Value ) return result.ToString();
			else return null;
		}
	

		/// <summary>
		/// Preloading figures are stored only while a collection is current (Cursor &gt;= 0) and
		/// the position is non-negative. A null status becomes empty, and the cancel flag from
		/// ProgressPreloading is passed back to the importer.
		/// </summary>
		private void importer_OnPreloading(int position, int maxCount, string status, out bool Cancel)
		{
			Cancel = false;
			if (Cursor >= 0 && position >= 0)
			{
				_Table[Cursor].PreloadingPosition = position;
				_Table[Cursor].PreloadingMaxCount = maxCount;
			}
			if (status == null) status = string.Empty;
			ProgressPreloading(position, maxCount, status, out Cancel);
		}


        /// <summary>
        /// Copies the special import options from _Data.SpecialImportData into a new
        /// SpecialProductImport on the core. Levels come from an external text ID when one is
        /// given, otherwise from the numeric id via GetLevel.
        /// </summary>
        private void CreateSpecialImportlevels()
        {
            _Core.SpecialProductImport = new SpecialProductImport();
            _Core.SpecialProductImport.AssignOnlyNew = _Data.SpecialImportData.OnlyNew;
            _Core.SpecialProductImport.DropOldInLevels = _Data.SpecialImportData.DropInLevels;
            _Core.SpecialProductImport.ImportedProperties = _Data.SpecialImportData.Properties;

            // SpecialWay 1 uses separate department and categorization levels, while 2 uses one
            // level for both. Any other value leaves both level properties unset.
            if (_Data.SpecialImportData.SpecialWay == 1)
            { //zarazeni podle oddeleni
                if (string.IsNullOrEmpty(_Data.SpecialImportData.DepartmentTextID))
                { _Core.SpecialProductImport.MainLevel = _Core.GetLevel(_Data.SpecialImportData.Department, false); }
                else
                { _Core.SpecialProductImport.MainLevel = (Level)_Core.GetISObjectByExternalID(_Core.GetISObjectType((int)ISObjectTypeEnum.LEVEL), _Data.SpecialImportData.DepartmentTextID); }
                
                if (string.IsNullOrEmpty(_Data.SpecialImportData.CategorizationTextID))
                { _Core.SpecialProductImport.MainLevelForCategories = _Core.GetLevel(_Data.SpecialImportData.Categorization, false); }
                else
                { _Core.SpecialProductImport.MainLevelForCategories = (Level)_Core.GetISObjectByExternalID(_Core.GetISObjectType((int)ISObjectTypeEnum.LEVEL), _Data.SpecialImportData.CategorizationTextID); }
            }
            else if (_Data.SpecialImportData.SpecialWay == 2)
            {//zarazeni podle kategorie
                if (string.IsNullOrEmpty(_Data.SpecialImportData.LevelTextID))
                {
                    _Core.SpecialProductImport.MainLevel = _Core.GetLevel(_Data.SpecialImportData.Category, false);
                    _Core.SpecialProductImport.MainLevelForCategories = _Core.SpecialProductImport.MainLevel;
                }
                else
                {
                    _Core.SpecialProductImport.MainLevel = (Level)_Core.GetISObjectByExternalID(_Core.GetISObjectType((int)ISObjectTypeEnum.LEVEL), _Data.SpecialImportData.LevelTextID);
                    _Core.SpecialProductImport.MainLevelForCategories = (Level)_Core.GetISObjectByExternalID(_Core.GetISObjectType((int)ISObjectTypeEnum.LEVEL), _Data.SpecialImportData.LevelTextID);
                }
            }
            // A supplier is resolved and WriteSupplier set only when a supplier text ID is given.
            if (!string.IsNullOrEmpty(_Data.SpecialImportData.SupplierTextID))
            {
                _Core.SpecialProductImport.Supplier = (Supplier)_Core.GetISObjectByExternalID(_Core.GetISObjectType((int)ISObjectTypeEnum.SUPPLIER), _Data.SpecialImportData.SupplierTextID, true);
                _Core.SpecialProductImport.WriteSupplier = _Data.SpecialImportData.WriteSupplierToProduct;
            }
            _Core.SpecialProductImport.PreserveEndPrices = _Data.SpecialImportData.PreserveEndPrices;
            _Core.SpecialProductImport.PreserveLanguages = _Data.SpecialImportData.PreserveLanguages;
            _Core.SpecialProductImport.DropWay = (SpecialProductImport.EnumDropWay) _Data.SpecialImportData.DropWay;
            _Core.SpecialProductImport.KeepAmountInStoreValidity = _Data.SpecialImportData.KeepAmountInStoreValidity;
            _Core.SpecialProductImport.JoinDifferentStorerooms = _Data.SpecialImportData.JoinDifferentStorerooms;
        }

        /// <summary>
        /// Reorders the level file in place. If saving over it throws UnauthorizedAccessException,
        /// the result is written to a new temporary file and that path is returned instead. Any
        /// other load or save error propagates.
        /// </summary>
        private string OrderLevels(string xml)
        {

            XmlDocument doc = new XmlDocument();
            doc.Load(xml);

            XmlNode root = doc.DocumentElement;

            XmlDocument sortedDoc= orderLevels(root);

            try
            {
                sortedDoc.Save(xml);
                return xml;
            } catch (UnauthorizedAccessException)
            {
                string tmp = Path.GetTempFileName();
                sortedDoc.Save(tmp);
                return tmp;
            }
        }


        /// <summary>
        /// Selects the section named rootNodeName under the document element and returns it as a
        /// new standalone document in parent-first order.
        /// </summary>
        private XmlDocument OrderLevels(XmlDocument doc, string rootNodeName)
        {
            XmlNode root = doc.DocumentElement.SelectSingleNode(rootNodeName);
            return orderLevels(root);
        }

        private XmlDocument orderLevels (XmlNode rootNode)
        {
            XmlDocument newDoc = new XmlDocument();
            newDoc.AppendChild( newDoc.ImportNode(rootNode,false));


            Hashtable hasht = new Hashtable();

            foreach (XmlNode node in rootNode.ChildNodes)
            {
                XmlNode newNode = newDoc.ImportNode(node, true);
                LevelNode level = new LevelNode();

                string uniqueID = StaticFunctions.GetAttributeValue(node, "UniqueID");


                if (!hasht.ContainsKey(uniqueID.ToString().ToLower()))
                {
                    level.UniqueID = uniqueID.ToLower();
                    level.Node = newNode;

                    XmlNode parentLevelNode = node.GetNode("ParentLevel");
                    if (parentLevelNode != null)
                    {
                        string parentUniqueID = StaticFunctions.GetAttributeValue(parentLevelNode, "UniqueID");
                        if (parentUniqueID != null && parentUniqueID.ToString() != string.Empty)
                        {
                            level.ParentNode = parentUniqueID.ToLower();
                        }
                    }
                    hasht.Add(level.UniqueID, level);
                }
            }


            // Linking runs after all levels are collected, so a parent listed after its child is
            // still found.
            foreach (string uniqueID in hasht.Keys)
            {
                (hasht[uniqueID] as LevelNode).FindParent(hasht);
            }
            // Roots are written in Hashtable enumeration order, not file order. Levels whose
            // parents form a cycle all have ParentExist set and none of them is written.
            foreach (string uniqueID in hasht.Keys)
            {
                if (!(hasht[uniqueID] as LevelNode).ParentExist)
                    (hasht[uniqueID] as LevelNode).WriteNode(newDoc);
            }
            return newDoc;
        }

    

        /// <summary>
        /// One level in orderLevels. ParentNode holds the lower-cased parent UniqueID, and
        /// ChildNodes is filled by FindParent of the children.
        /// </summary>
        private class LevelNode
        {
            public string UniqueID;
            public string ParentNode = null;
            
            public XmlNode Node;
            public List<LevelNode> ChildNodes = new List<LevelNode>();
            public bool ParentExist = false;

            public void FindParent(Hashtable table)
            {
                if (ParentNode != null && ParentNode != string.Empty)
                {
                    ParentExist = table.ContainsKey(ParentNode);

                    if (ParentExist)
                    {
                        (table[ParentNode] as LevelNode).ChildNodes.Add(this);
                    }
                }
            }
            /// <summary>
            /// Appends this level and then, recursively, each child, so every level lands after its
            /// parent in the output.
            /// </summary>
            public void WriteNode(XmlDocument doc)
            {
                doc.DocumentElement.AppendChild(Node);
                for (int j = 0; j < ChildNodes.Count; j++)
                {
                    ChildNodes[j].WriteNode(doc);
                }
            }
        }


        private bool IsWebRef(string Path)
        {
            return Path.StartsWith("http://") || Path.StartsWith("https://");
        }

        /// <summary>
        /// Writes a FILES document with one FILE element per picture whose path is non-empty and
        /// not a web reference, overwriting XmlPath and creating its folder if needed.
        /// </summary>
        private void CreatePicureInfoList(List<PictureInfo> pictureInfos, string XmlPath)
        {
            XmlDocument pictures = new XmlDocument();
            pictures.AppendChild(pictures.CreateElement("FILES"));
            for (int nPic = 0; nPic < pictureInfos.Count; nPic++)
            {
                if (pictureInfos[nPic].Path != string.Empty && !IsWebRef(pictureInfos[nPic].Path))
                {
                    string path = string.Empty;
                    // The ObjectDef\Property prefix is added only when fileinfos.xml exists in
                    // the folder of the output file XmlPath.
                    if (_Data.FilePathWithObjectDef && File.Exists(Path.Combine(Path.GetDirectoryName(XmlPath), "fileinfos.xml")))
                    {
                        // For example, ObjectDef "Product", Property "Image" and Path "a.jpg" give
                        // "Product\Image\a.jpg". Without the prefix the Path value is used as is.
                        path = System.IO.Path.Combine(path, pictureInfos[nPic].ObjectDef);
                        path = System.IO.Path.Combine(path, pictureInfos[nPic].Property);
                    }
                    path = System.IO.Path.Combine(path, pictureInfos[nPic].Path);
                    XmlNode fileNode = pictures.CreateElement("FILE");
                    XmlNode node = pictures.CreateElement("Path");
                    node.InnerText = path;
                    fileNode.AppendChild(node);
                    node = pictures.CreateElement("Name");
                    node.InnerText = pictureInfos[nPic].Path;
                    fileNode.AppendChild(node);
                    node = pictures.CreateElement("ExternalID");
                    node.InnerText = pictureInfos[nPic].ExternalID;
                    fileNode.AppendChild(node);
                    node = pictures.CreateElement("ISObjectType");
                    node.InnerText = pictureInfos[nPic].IDISObjectType.ToString();
                    fileNode.AppendChild(node);
                    node = pictures.CreateElement("Property");
                    node.InnerText = pictureInfos[nPic].Property;
                    fileNode.AppendChild(node);
                    pictures.DocumentElement.AppendChild(fileNode);
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(XmlPath));
            pictures.Save(XmlPath);
        }


		/// <summary>
		/// Advances to the next entry and records its expected count. RunNext receives the entry's
		/// ConfigName rather than ActionName, with isFileSize forced to false. The cast to int
		/// wraps counts above int.MaxValue.
		/// </summary>
		protected override Guid Next(string ActionName, EnumActionCategory category, long Count, bool isFileSize, EnumFinishState PreviousState, out bool Cancel)
		{
			
			Cancel = false;
			_Cursor++;
			_Table[_Cursor].MaxProgress = (int) Count;
			return RunNext(_Table[_Cursor].ConfigName,category, Count,false, PreviousState, out Cancel);
		}

		
		/// <summary>
		/// Updates the expected count of the current entry without moving the cursor, then forwards
		/// to the base implementation.
		/// </summary>
		protected override void SetCount(string ActionName, long Count, bool isFileSize, EnumFinishState PreviousState, out bool Cancel, out Guid subactionId)
		{
			Cancel = false;
			_Table[_Cursor].MaxProgress = (int) Count;
			base.SetCount (ActionName, Count, isFileSize, PreviousState, out  Cancel, out  subactionId);
		}


		/// <summary>
		/// Any entry with failed inserts or updates makes the whole result Error.
		/// </summary>
		private EnumFinishState InterpretResult()
		{
			for (int i = 0; i < _Table.Count; i++)
			{
				if (Table[i].UnSuccessUpdate > 0 || _Table[i].UnSuccessInserted > 0) return EnumFinishState.Error;
			}
			return EnumFinishState.Success;
		}

		#region events
		/// <summary>
		/// Stores the row position and the running count of compared records in the current entry,
		/// then reports progress, whose cancel flag goes back to the importer.
		/// </summary>
		private void importer_OnComparing(int position, int compared, string identity, object counters, out bool Cancel)
		{
			Cancel = false;
			_Table[Cursor].Position = position;
			_Table[Cursor].Updated = compared;
       		Progress(position, string.Empty,  counters, out Cancel);
		}

		/// <summary>
		/// Expected insert count, later used by importer_OnFinishAdd to derive the failures.
		/// </summary>
		public void importer_OnInitAdd(int count, out bool Cancel)
		{
			Cancel = false;
			_Table[Cursor].CountForInsert = count;
		}

		public void importer_OnInitCompare(int count, out bool Cancel)
		{
			Cancel = false;
			_Table[Cursor].CountForUpdate = count;
		}

		public void importer_OnAdding(int position, int inserted, string identity, object counters, out bool Cancel)
		{
			Cancel = false;
			_Table[Cursor].Position = position;
			_Table[Cursor].Inserted = inserted;
       		Progress(position, string.Empty,  counters, out Cancel);
		}


		/// <summary>
		/// Failures are expected minus succeeded. For example, CountForInsert 120 with count 117
		/// leaves UnSuccessInserted 3, which makes importer_OnInitAction report Error for this
		/// entry.
		/// </summary>
		private void importer_OnFinishAdd(int count)
		{
			_Table[Cursor].SuccessInserted = count;
			_Table[Cursor].UnSuccessInserted = _Table[Cursor].CountForInsert - _Table[Cursor].SuccessInserted;
		}

		private void importer_OnFinishCompare(int count)
		{
			_Table[Cursor].SuccessUpdate = count;
			_Table[Cursor].UnSuccessUpdate = _Table[Cursor].CountForUpdate - _Table[Cursor].SuccessUpdate;
		}


		/// <summary>
		/// Derives the state of the collection just finished before moving to the next entry. At
		/// cursor -1 no collection has run yet, so BreakWithoutError is passed; otherwise the state
		/// is Error if any insert or update failed, else Success.
		/// </summary>
		private void importer_OnInitAction(int maxprogress)
		{
			bool returnCancel = false;
			EnumFinishState prevState= EnumFinishState.BreakWithoutError;
			if (_Cursor > -1)
			{
				if (_Table[Cursor].UnSuccessInserted > 0 || _Table[Cursor].UnSuccessUpdate > 0) prevState = EnumFinishState.Error;
				else prevState = EnumFinishState.Success;
			}
			Next(Table[_Cursor + 1].ConfigName, (long) maxprogress,  prevState, out returnCancel);
		}

		/// <summary>
		/// Re-announces the expected count of the current entry, always with BreakWithoutError as
		/// the previous state.
		/// </summary>
		private void importer_OnInitActionCount(int maxprogress)
		{
			bool returnCancel = false;
			EnumFinishState prevState  = EnumFinishState.BreakWithoutError;
			Guid subactionId;
			SetCount(Table[_Cursor].ConfigName, (long)maxprogress, false, prevState, out returnCancel, out subactionId);
		}

		#endregion


		

	}
}
