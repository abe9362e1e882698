/*
 * Writes business objects of one object type into an XML export file, optionally passing the
 * finished file through an XSL transform. An export starts by choosing the export configuration
 * (the XmlDocument if one is set, otherwise the ExportConfig string) and the object reader.
 * CreateXml then opens a DATA root and an optional collection root on the writer, which is either
 * the data connector's writer or the nested XmlBuilder. ExportData walks the reader, raises
 * progress and per-object configuration events, collects picture infos, and in its finally block
 * closes the roots and saves. With LeaveOutputFileOpened set, several exports share one writer
 * through the root flags, and CloseOutputFile must be called last.
 */
using System;
using System.Xml;
using System.Xml.Xsl;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.Profiling;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// Summary description for Exporter (obsolete, use IObjectReader instead of Exporter class)
	/// </summary>
	public class Exporter
	{
		#region Fields

		/// <summary>
		/// Shared core used for database calls, configuration, cache and session data; every export
		/// path depends on it being non-null.
		/// </summary>
		private BusinessCore _BusinessCore;
		private UserData _UserData;
		/// <summary>
		/// Stays null when the single-argument constructor is used, so CreateXml then always falls
		/// back to the nested XmlBuilder.
		/// </summary>
		private DataConnector _DataConnector = null;


		private string _ExportConfig;
		private bool _WithPictures;
		private IXmlInshopDocumentWriter _XmlBuilder;
		private string _ActiveNode;
		private string _ExchangeID;

		/// <summary>
		/// When set, takes priority over the ExportConfig string as the source of the ExchConfig in
		/// every export method.
		/// </summary>
		private XmlDocument _ExportDocument = null;
		private DateTime _LastModifiedDate;
		private bool _AppliedFilter;
		private EnumExchangeMode _Mode;

		private string _TransformData;
		/// <summary>
		/// Empty means no XSL transform; any other value is loaded as a stylesheet path after the
		/// output file is saved.
		/// </summary>
		private string _XslTransformFile = string.Empty;
		private string _OutputFile;
		/// <summary>
		/// Passed to each new XmlBuilder: true streams elements to the file as they are inserted,
		/// false builds the whole tree in memory and writes it on Save.
		/// </summary>
		private bool _WriteObjectsImmediately = true;

		private bool _IsertedMode;
		/// <summary>
		/// Static, so once the catalogue-number update has been checked it is not checked again by
		/// any Exporter in the process.
		/// </summary>
		private static bool? _IsCatNumInISObjectEnsured;


        #endregion

        #region Constructor
        /// <summary>
        /// konstruktor
        /// </summary>
        /// <param name="inBusinessCore">instance business core</param>
        public Exporter(BusinessCore inBusinessCore)
		{
			// Leaves the data connector null, so output always goes through the nested XmlBuilder.
			_BusinessCore = inBusinessCore;
		}

		/// <summary>
		/// The data connector is taken from the user data only when user data is given; a connector
		/// that provides continuous data access supplies its own XML writer in CreateXml.
		/// </summary>
		public Exporter(BusinessCore inBusinessCore, UserData userData)
		{
			_BusinessCore = inBusinessCore;
			this._UserData = userData;
			if (this._UserData != null)
				this._DataConnector = this._UserData.DataConnector;
		}

		#endregion
		#region Properties

		/// <summary>
		/// Zahrnuti obrazku do exportu
		/// </summary>
		public bool WithPictures
		{
			get { return _WithPictures; }
			set { _WithPictures = value; }
		}

		/// <summary>
		/// Reserved for future use
		/// </summary>
		public string PartialDataUpdate { get; set; }

		/// <summary>
		/// xml pro nastaveni exportu
		/// </summary>
		public string ExportConfig
		{
			get { return _ExportConfig; }
			set { _ExportConfig = value; }
		}

		public XmlDocument ExportDocument
		{
			get { return _ExportDocument; }
			set { _ExportDocument = value; }
		}

		public string XslTransformFile
		{
			get { return _XslTransformFile; }
			set { _XslTransformFile = value; }
		}

		/// <summary>
		/// Close output file, call when exporter is created with argument
		/// LeafeFileOpened set True
		/// </summary>
		public void CloseOutputFile()
		{
			// Closes the DATA root only once and only if it was opened, then saves and transforms,
			// matching what ExportData skips when LeaveOutputFileOpened is true.
			if(_XmlBuilder != null)
			{
				if (!_rootElementClosed && _rootElementCreated)
				{
					_XmlBuilder.CloseRootElement();
					_rootElementClosed = true;
				}
				_XmlBuilder.Save();
				if (_XslTransformFile != string.Empty)
					TransformXml();
			}
			// Save disposes the builder, so the reference is dropped and the next CreateXml makes
			// a new writer.
			_XmlBuilder = null;
		}


		/// <summary>
		/// Jestli XmlBuilder vytvari XML immediatelly nebo jestli staci pouze do objektu v pameti,
		/// vyrazeni je vhodne pokud se jedna o velke mnozstvi objektu (delsi nez document content uvadi)
		/// </summary>
		public bool WriteObjectsImmediately
		{
			get { return _WriteObjectsImmediately; }
			set { _WriteObjectsImmediately = value; }
		}


		/// <summary>
		/// Active node in exporter xml configuration
		/// </summary>
		public string ActiveNode
		{
			get { return _ActiveNode; }
			set { _ActiveNode = value; }
		}

		/// <summary>
		/// GUID INSHOP_EXPORT
		/// </summary>
		public string ExchangeID
		{
			get { return _ExchangeID; }
			set { _ExchangeID = value; }
		}


		/// <summary>
		/// Datum posledni upravy (id vzniku) nejnovejsiho objektu ve vych. exportu
		/// </summary>
		public DateTime LastModifiedDate
		{
			get { return _LastModifiedDate; }
			set { _LastModifiedDate = value; }
		}

        public bool IncludeAnonymizedAccounts { get; set; }

		/// <summary>
		/// Pokud se pouziva exportni fronta, je nutno zavolat PrepareExport pred ExportChanges
		/// </summary>
		/// <returns></returns>
		public void PrepareExport()
		{
			this.PrepareExport(false);
		}

		public void PrepareExport(Boolean ES)
		{
			this.PrepareExport(ES, DateTime.MinValue, false);
		}

		/// <summary>
		/// In server mode, runs a preparation procedure keyed by ExchangeID and the session's nest;
		/// in client mode, runs one keyed by ClientID. ES selects the "_for_es" variant in both
		/// modes.
		/// </summary>
		public void PrepareExport(Boolean ES, DateTime from, Boolean useSelectionCriteriaOnServer)
		{
			// Set before either branch, so the anonymized-account choice reaches the core even
			// when no procedure uses it directly.
			_BusinessCore.ExportIncludingAnonymizedAccounts = this.IncludeAnonymizedAccounts;
			if (_BusinessCore.ServerMode)
			{
				SqlParameter[] pars;
				// The third slot exists only when the date filter is sent, so the array length
				// matches the parameters the chosen procedure receives.
				if (!useSelectionCriteriaOnServer)
					pars = new SqlParameter[2];
				else
					pars = new SqlParameter[3];
				pars[0] = new SqlParameter("@strExchangeID", ExchangeID);
				pars[1] = new SqlParameter("@intNestID", _BusinessCore.UserSession.UserNest.IDNest);
				if (useSelectionCriteriaOnServer)
					pars[2] = new SqlParameter("@datDateFrom", from);

				if (ES)
				{
          _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, "sp_prepare_changeobjects_server_for_es", pars);
				}
				else
				{
          _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, "sp_prepare_changeobjects_server", pars);
				}
			}
			else
			{
				// The client ES procedure takes LastModifiedDate as its start; the non-ES
				// procedure instead returns the new LastModifiedDate in its first column.
				string clientId = _BusinessCore.ClientID;
				if (ES)
				{
					SqlParameter[] pars = new SqlParameter[2];
					pars[0] = new SqlParameter("@datFrom", LastModifiedDate);
					pars[1] = new SqlParameter("@ClientID", clientId);

          _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, "sp_prepare_changeobjects_client_ex_for_es", pars);
				}
				else
				{
					SqlParameter[] pars = new SqlParameter[1];
					pars[0] = new SqlParameter("@ClientID", clientId);

					using (DbDataReader reader = _BusinessCore.DBEngineMod.ExecuteReader(CommandType.StoredProcedure, "sp_prepare_changeobjects_client_ex", pars))
					{
						reader.Read();	//pokud nevraci nic, je to chyba
						_LastModifiedDate = reader.GetDateTime(0);
						reader.Close();
					}
				}
			}
		}

		/// <summary>
		/// Returns the later of datDateTime and a non-null datExportedTo for this ExchangeID, or
		/// DateTime.MinValue when no row exists. Example: datDateTime before datExportedTo gives
		/// datExportedTo.
		/// </summary>
		private DateTime GetExchangeStartDate()
		{
			DateTime exchDt = DateTime.MinValue;

			string sql = "Select top 1 datDateTime, datExportedTo from EXCH_Exchange where strExchangeID=@strExchangeID";
			using (DbDataReader dr = _BusinessCore.DBEngineMod.ExecuteReader(
				CommandType.Text, sql, new SqlParameter("@strExchangeID", this.ExchangeID)))
			{
				if (dr.Read())
				{
					DateTime dtAsDatDateTime = dr.GetDateTime(0);
					exchDt = dtAsDatDateTime;

					if (!dr.IsDBNull(1))
					{
						DateTime dtAsDatExportedTo = dr.GetDateTime(1);
						if (dtAsDatExportedTo > dtAsDatDateTime)
							exchDt = dtAsDatExportedTo;
					}
				}
				dr.Close();
			}
			return exchDt;
		}

        /// <summary>
        /// Kontroluje zda je nastaven komplexni exportni filtr
        /// </summary>
        public bool AppliedFilter 
		{ 
			get
			{
				return _AppliedFilter;
			}
			set
			{
				_AppliedFilter = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Vytvori xml document s hlavickou
		/// </summary>
		public void CreateXml(bool isChange, bool isBind, string ISObjectTypeConfig, ExchConfig config)
		{
			// A connector that implements IContinuousDataAccessProvider may supply the writer; if
			// it returns null or the connector does not implement it, an XmlBuilder on _OutputFile
			// is used.
			if (_DataConnector != null)
			{
                IContinuousDataAccessProvider dataConnector = _DataConnector as IContinuousDataAccessProvider;
                if (dataConnector != null) _XmlBuilder = dataConnector.GetXmlWriter();
            }
			// Reused when LeaveOutputFileOpened kept the writer from a previous export, so several
			// collections land in one file.
			if (_XmlBuilder == null) _XmlBuilder = new XmlBuilder(_OutputFile, _WriteObjectsImmediately);

			// With LeaveOutputFileOpened, the DATA root is written only by the first export.
			// XmlBuilder.StartWriteWithMode also ignores the call while any element is still open.
			if (!_rootElementCreated || !LeaveOutputFileOpened)
			{
				_XmlBuilder.StartWriteWithMode(isChange, isBind, this.AppliedFilter, ISObjectTypeConfig, config);
				_rootElementCreated = true;
			}
			// Count is reset here, so OutputCount later reflects only objects written by this
			// export.
			_XmlBuilder.ResetCount();
			// The collection root is opened inside DATA and becomes the current element, so
			// exported objects nest under it; ExportData closes it in its finally block.
			if (!string.IsNullOrEmpty(CollectionRootName))
			{
				System.Collections.Generic.Dictionary<string, string> d = null;
				if (AddPicturesSetting)
				{
					d = new System.Collections.Generic.Dictionary<string, string>();
					d.Add("PicturesDomain", PicturesDomain);
					// Example: "level" gives BannersPath
					// "/inshop/Catalogue/Levels/Banners-{LangCode}", PicturesPath
					// ".../Levels/Pictures" and ThumbnailsPath ".../Levels/Thumbs". The doubled
					// braces produce literal braces in the interpolated strings.
					if (ISObjectTypeConfig.ToUpper() == "LEVEL" || ISObjectTypeConfig.ToUpper() == "PRODUCT")
					{
						string folder = "Products";
						if (ISObjectTypeConfig.ToUpper() == "LEVEL")
						{
							folder = "Levels";
							d.Add("BannersPath", $@"/inshop/Catalogue/{folder}/Banners-{{LangCode}}");
						}
						d.Add("PicturesPath", $@"/inshop/Catalogue/{folder}/Pictures");
						d.Add("ThumbnailsPath", $@"/inshop/Catalogue/{folder}/Thumbs");
					}
					else if (ISObjectTypeConfig.ToUpper() == "MANUFACTURER")
					{
						d.Add("PicturesPath", $@"/inshop/Catalogue/Manufacturers/Logo");
					}

					// Added for every object type, including those with no pictures path, whenever
					// AddPicturesSetting is true.
					d.Add("FilesPath", $@"/inshop/Files/{{ReferID}}");
				}
				// Without AddPicturesSetting the dictionary stays null and only the Mode attribute
				// is written.
				_XmlBuilder.StartElementWithMode(CollectionRootName, isChange, isBind, this.AppliedFilter, d);
				_collectionRootCreated = true;
				_XmlBuilder.ResetCount();
			}
		}

		/// <summary>
		/// Exportuje vychozi exportni XML definici (bez nastaveni z exchange)
		/// </summary>
		/// <param name="From"></param>
		/// <returns></returns>
		public EnumFinishState ExportChanges(DateTime From, string ISObjectTypeConfig)
		{
			return ExportChanges(From, ISObjectTypeConfig, false);
		}
		/// <summary>
		///  Exportuje vychozi exportni XML definici (bez nastaveni z exchange)
		/// </summary>
		/// <param name="From"></param>
		/// <returns></returns>
		public EnumFinishState ExportChanges(DateTime From, string ISObjectTypeConfig, bool useSelectionCriteriaOnServer, Boolean ES = false)
		{
			// Only server mode prepares changes here; client callers must call PrepareExport
			// themselves. The date filter is sent only when requested and From is later than
			// DateTime.MinValue.
			if (_BusinessCore.ServerMode)
				PrepareExport(ES, From, useSelectionCriteriaOnServer && From > DateTime.MinValue);

			_Mode = EnumExchangeMode.EXPORT_CHANGES;

			System.Collections.Generic.List<DefaultProps> propertiesDefValues = null;
			ISObjectType objType = StaticFuncs.GetIsObjectType(_BusinessCore, ISObjectTypeConfig, out propertiesDefValues);
			if (objType == null)
				throw new EISObjectTypeNotExists(ISObjectTypeConfig);

			ExchConfig config;

			// The chosen config supplies both the Bind flag, which selects the reader constructor,
			// and the root item used for each object's element name.
			if (_ExportDocument == null)
				config = new ExchConfig(ExportConfig, _ActiveNode);
			else config = new ExchConfig(ExportDocument, _ActiveNode);

			this.CreateXml(true, config.Bind, ISObjectTypeConfig, config);

			ChangeReader reader;
			if (config.Bind)
			{
				reader = new ChangeReader(config, _BusinessCore, From, objType.PrimaryKey, propertiesDefValues);
			}
			else reader = new ChangeReader(_BusinessCore, From, objType.PrimaryKey, propertiesDefValues);

			// Raised after the reader is built but before export starts, so handlers see the final
			// configuration.
			if (OnReadConfig != null) OnReadConfig(new ExportConfigEventArgs(config));

			return ExportData(reader, config, config.RootItem.Property);
		}

		/// <summary>
		/// Exportuje vychozi exportni XML definici (bez nastaveni z exchange) 
		/// pro urcena UID
		/// </summary> 
		/// <param name="uids"></param>
		/// <returns></returns>
		public EnumFinishState ExportSelected(string[] uids, string ISObjectTypeConfig)
		{
			_Mode = EnumExchangeMode.EXPORT_SELECTED;

			System.Collections.Generic.List<DefaultProps> propertiesDefValues = null;
			ISObjectType objType = StaticFuncs.GetIsObjectType(_BusinessCore, ISObjectTypeConfig, out propertiesDefValues);
			if (objType == null)
				throw new EISObjectTypeNotExists(ISObjectTypeConfig);

			ExchConfig config;
			if (_ExportDocument == null)
				config = new ExchConfig(ExportConfig, _ActiveNode);
			else config = new ExchConfig(ExportDocument, _ActiveNode);
			this.CreateXml(true, config.Bind, ISObjectTypeConfig, config);

			SelectedReader reader;
			if (config.Bind)
			{
				reader = new SelectedReader(config, _BusinessCore, uids, objType.PrimaryKey, propertiesDefValues);
			}
			else reader = new SelectedReader(_BusinessCore, uids, objType.PrimaryKey, propertiesDefValues);

			if (OnReadConfig != null) OnReadConfig(new ExportConfigEventArgs(config));
			return ExportData(reader, config, config.RootItem.Property);
		}

		public EnumExchangeMode Mode
		{
			get { return _Mode; }
		}
		/// <summary>
		///  Exportuje vychozi exportni XML definici (bez nastaveni z exchange)
		/// </summary >
		///  <returns></returns>
		public EnumFinishState ExportAll(string ISObjectTypeConfig)
		{
			System.Collections.Generic.List<DefaultProps> propertiesDefValues = null;
			// For server exchanges, a recorded start date limits the export; DateTime.MinValue (no
			// record) leaves LimitExportTo untouched.
			if (_BusinessCore.ServerMode && _BusinessCore.ForExchange)
			{
				var startDate = GetExchangeStartDate();
				if (startDate > DateTime.MinValue) _BusinessCore.LimitExportTo = startDate;
			}
			ISObjectType objType = StaticFuncs.GetIsObjectTypeOrNull(_BusinessCore, ISObjectTypeConfig, out propertiesDefValues);

			_Mode = EnumExchangeMode.EXPORT_ALL;

			bool forServer = false;
			string itemType = string.Empty;
			// An unknown object type is accepted if the business configuration has a collection of
			// that name; its item type then drives a type-based reader.
			if (objType == null)
			{
				var cfg = _BusinessCore.Config.Collections[ISObjectTypeConfig.ToUpper()];
				if (cfg == null) throw new EISObjectTypeNotExists(ISObjectTypeConfig);
				var collConfig = cfg as Quaretix.InShop.BusinessLayer.BusinessConfig.BusinessCollectionConfig;
				itemType = collConfig.ItemType;
				forServer = true;
			}

			ExchConfig config;
			if (_ExportDocument == null)
				config = new ExchConfig(ExportConfig, _ActiveNode);
			else
			{
				// In this mode the document holds several collection configs, and the active one
				// is looked up as a grandchild of the document element.
				if (MoreCollectionsInOneFile)
				{
					XmlNode subNode = _ExportDocument.DocumentElement.SelectSingleNode("*/" + _ActiveNode);
					config = new ExchConfig(subNode);
				}
				else config = new ExchConfig(_ExportDocument, _ActiveNode);
			}
			// Passing isChange false lets the Mode attribute become "all", "bind" or, with
			// AppliedFilter, "changes".
			this.CreateXml(false, config.Bind, ISObjectTypeConfig, config);

			AllItemsReader reader;
			if (forServer)
			{
				// If the type name does not resolve as given, resolution is retried with the
				// assembly name appended.
				Type type = Type.GetType(itemType);
				if (type == null) type = Type.GetType(itemType + ", BussinesLayer");

				reader = new AllItemsReader(type, _BusinessCore, propertiesDefValues);
			}
			else if (config.Bind)
				reader = new AllItemsReader(objType.PrimaryKey, config, _BusinessCore, propertiesDefValues);
			else reader = new AllItemsReader(objType.PrimaryKey, _BusinessCore, propertiesDefValues);


			if (OnReadConfig != null) OnReadConfig(new ExportConfigEventArgs(config));

			return ExportData(reader, config, config.RootItem.Property);
		}
		#endregion

		#region Events

		public event Export OnExport;
		public delegate void Export(ExportEventArgs args);


		public event InitExport OnInitExport;
		public delegate void InitExport(InitEventArgs args);

		public event ChangeExchangeConfig OnReadConfig;
		public event ChangeExchangeConfig BeforeExportXml;
		public delegate void ChangeExchangeConfig(ExportConfigEventArgs args);
        #endregion

        #region Helpers

        public string TransformData => _TransformData;

		/// <summary>
		/// Renames the saved output to "&lt;output&gt;.tmp", transforms that file back into the
		/// original output path as UTF-8, and deletes the temp file only after the transform
		/// completes.
		/// </summary>
		private void TransformXml()
		{
			var Trans = new XslCompiledTransform();
			Trans.Load(_XslTransformFile);

			//assign temp file
			string oTempFile = _OutputFile + ".tmp";
			if (System.IO.File.Exists(oTempFile)) // nutno nejdříve temp vymazat
				System.IO.File.Delete(oTempFile);
			// The output path must be free before the transform's writer creates it again.
			System.IO.File.Move(_OutputFile, oTempFile);
			using (XmlReader oXmlDoc = new XmlTextReader(oTempFile))
			{
				using (XmlWriter w = new XmlTextWriter(_OutputFile, System.Text.Encoding.UTF8))
				{
					// Transform na temp file, vystup do out. Pokud bylo XML i XSL spravne a nepadneme, tak se v temp nebude vyskytovat nic.
					Trans.Transform(oXmlDoc, w);
				}
			}

			System.IO.File.Delete(oTempFile); // zrušení temp souboru po transformaci.
		}

		/// <summary>
		/// Vystupni soubor
		/// </summary>
		public string OutputFile
		{
			get { return _OutputFile; }
			set { _OutputFile = value; }
		}

		/// <summary>
		/// Containter do ktereho se pri exportu vkladaji obrazky
		/// </summary>
		public System.Collections.Generic.List<PictureInfo> PictureInfos => _PictureInfos;

		private System.Collections.Generic.List<PictureInfo> _PictureInfos = new System.Collections.Generic.List<PictureInfo>();

		/// <summary>
		/// Infos with an empty Path are skipped, and a null array adds nothing, so PictureInfos
		/// holds only infos that point somewhere.
		/// </summary>
		private void InsertPictureInfo(BaseBusinessObject busObject)
		{
			PictureInfo[] pictureInfos = busObject.GetPictureInfos(PicturesExportMode);

			if (pictureInfos != null)
			{
				foreach (PictureInfo info in pictureInfos)
				{
					if (info.Path != string.Empty)
					{
						_PictureInfos.Add(info);
					}
				}
			}
		}


		public bool InsertedMode
		{
			get { return _IsertedMode; }
			set { _IsertedMode = value; }
		}

		/// <summary>
		/// Objects that are not ISObjectBase always pass. In inserted mode, an ISObjectBase whose
		/// ServerUpdating is set (not DateTime.MinValue) is left out.
		/// </summary>
		private bool CheckInsertedMode(BaseBusinessObject bO)
		{
			bool result = true;

			if (InsertedMode)
			{
				if (bO is ISObjectBase && (bO as ISObjectBase).ISObject.ServerUpdating != DateTime.MinValue)
					result = false;
			}

			return result;
		}

		/// <summary>
		/// The server-side flag stops the update from repeating across processes, while the static
		/// field stops the flag from being read more than once per process.
		/// </summary>
		private void EnsureProductsCatNumInISObject()
		{
			if (!_IsCatNumInISObjectEnsured.HasValue)
			{
				// needed for the update of ISObject.strTextID
				var executedSvr = _BusinessCore.readSVRGarbageBool("EXCHANGE.CatNumInISObjectExecuted", false);
				if (!executedSvr)
					callSaveCatNumInISObject();

				_IsCatNumInISObjectEnsured = true;
			}
		}

		/// <summary>
		/// Copies each product's catalogue number into strTextID for non-deleted ISObject rows of
		/// type 4, then records the server flag so the update is not run again.
		/// </summary>
		private void callSaveCatNumInISObject()
		{
			string sql = @"update dbo.ISObject
    Set strTextID = ProductBase.strCatalogueNumber
from ISObject
    INNER JOIN(dbo.Product
        INNER JOIN dbo.ProductBase ON Product.intIDProductBase = ProductBase.intIDProductBase
     ) ON Product.intIDISObject = ISobject.intIDISObject and ISObject.intIDISObjectType = 4 and ISObject.bitIsDeleted = 0";
			this._BusinessCore.DBEngineMod.ExecuteNonQuery("callSaveCatNumInISObject", CommandType.Text, sql);
			_BusinessCore.writeSVRGarbage("EXCHANGE.CatNumInISObjectExecuted", true);
		}

		#region Classes

		/// <summary>
		/// Writes the export XML either by streaming through an XmlTextWriter or by building an
		/// XmlDataDocument. _Depth counts open elements in both modes and drives indentation and
		/// which elements are counted.
		/// </summary>
		private class XmlBuilder : IDisposable, IXmlInshopDocumentWriter
		{
			private XmlDataDocument _Data;
			private XmlWriter _Writer;
			private XmlNode _CurrentNode;
			private string _FileName;
			private bool _WriteObjectsImmediately;

			private bool _WriteStarted = false;
			private int _Depth = 0;
			/// <summary>
			/// Counts inserted objects: elements started at depth 1, and elements inserted at any
			/// depth above 0.
			/// </summary>
			private int _Count = 0;
			private int _nestingLevel = 0;
			private const string _indent1 = "  ";
			private const string _indent2 = "    ";
			private const string _indent3 = "      ";
			private const string _indent4 = "        ";

			#region Constructor and destructor
			/// <summary>
			/// The writer is created immediately in streaming mode, so the file is opened at
			/// construction. In memory mode nothing touches the file until Save.
			/// </summary>
			public XmlBuilder(string FileName, bool WriteObjectsImmediately)
			{
				_Data = new XmlDataDocument();
				_CurrentNode = _Data;
				_FileName = FileName;
				_WriteObjectsImmediately = WriteObjectsImmediately;
				if (_WriteObjectsImmediately)
					_Writer = new XmlTextWriter(FileName, System.Text.Encoding.UTF8);
			}

			#endregion
			#region Properties
			public string FileName { get { return _FileName; } }

			#endregion

			#region Methods
			private void ThrowDisposed()
			{
				throw new ObjectDisposedException("XmlBuilder(filename=" + _FileName + ")");
			}

			/// <summary>
			/// Attributes and elements are created from the in-memory document even in streaming
			/// mode, because elements are built as DOM nodes and then serialized.
			/// </summary>
			private XmlAttribute CreateAttribute(string AttrName)
			{
				if (disposed) ThrowDisposed();
				return _Data.CreateAttribute(AttrName);
			}
			/// <summary>
			/// Opens Element as the new current parent. A second DATA element while any element is
			/// open is refused with false, so the root appears only once.
			/// </summary>
			private bool InsertElementAsCurrent(XmlElement Element)
			{
				_WriteStarted = true;
				if (disposed) ThrowDisposed();
				if (_Depth > 0 && Element.Name == "DATA")
					return false;
				else
				{
					// Depth 1 means directly under the root, so only top-level collection elements
					// are counted here.
					if (_Depth == 1)
						_Count++;
					// In streaming mode only the start tag, its attributes and any children
					// already present are written; the end tag waits for CloseElement.
					if (_WriteObjectsImmediately)
					{
						if (_Depth > 0)
							_Writer.WriteRaw(getIndent());

						_Writer.WriteStartElement(Element.Name);
						foreach (XmlAttribute attr in Element.Attributes)
							_Writer.WriteAttributeString(attr.Name, attr.Value);

						foreach (XmlNode child in Element.ChildNodes)
						{
							_Writer.WriteRaw(child.OuterXml);
						}
						_Writer.WriteRaw("\r\n");
					}
					else
					{
						// In memory mode the cursor moves into the new element, so later inserts
						// become its children.
						_CurrentNode.AppendChild(Element);
						_CurrentNode = Element;
					}
					_Depth++;
					return true;
				}
			}

			/// <summary>
			/// Closes the innermost open element; at depth 0 it does nothing. Example: closing at
			/// depth 3 indents the end tag with getIndent(2), four spaces.
			/// </summary>
			private void CloseElement()
			{
				if (disposed) ThrowDisposed();
				if (_Depth > 0)
				{
					if (_WriteObjectsImmediately)
					{
						if (_Depth > 1)
							_Writer.WriteRaw(getIndent(_Depth - 1));
						_Writer.WriteEndElement();
					}
					else
						_CurrentNode = _CurrentNode.ParentNode;
					_Depth--;
				}
			}
			#endregion


			#region IDisposable Members
			private bool disposed = false;
			/// <summary>
			/// Marks the builder disposed even on the finalizer path, but releases the writer and
			/// the document only when called from Dispose.
			/// </summary>
			protected virtual void Dispose(bool disposing)
			{
				if (!this.disposed)
				{
					if (disposing)
					{
						if (_Writer != null)
							_Writer.Close();
						_Data = null;
						_Writer = null;
						_CurrentNode = null;
					}
				}
				disposed = true;
			}

			public void Dispose()
			{
				// Call Dispose(bool) and indicate 
				// that we are explicitly disposing
				this.Dispose(true);

				// Tell the garbage collector that the object doesn't need finalizing.
				GC.SuppressFinalize(this);
			}

			~XmlBuilder()
			{
				this.Dispose(false);
			}
			#endregion

			#region IXmlBuilder Members

			public XmlElement CreateElement(string ElementName)
			{
				if (disposed) ThrowDisposed();

				return _Data.CreateElement(ElementName);
			}

			/// <summary>
			/// Builds the Mode value like StartWriteWithMode, appends any extra attributes after
			/// Mode, and opens the element as current, so later inserts go inside it.
			/// </summary>
			public void StartElementWithMode(string ElementName, bool isChange, bool isBind, bool AppliedFilter, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> attrs)
			{
				XmlElement Element = CreateElement(ElementName);

				XmlAttribute attr = CreateAttribute("Mode");

				// Example: isChange false, AppliedFilter true, isBind false gives "changes"; with
				// AppliedFilter false it gives "all".
				if (isChange)
					attr.Value = isBind ? "bind_changes" : "changes";
				else
				{
					if (AppliedFilter)
						attr.Value = isBind ? "bind" : "changes";
					else
						attr.Value = isBind ? "bind" : "all";
				}

				Element.Attributes.Append(attr);
				if (attrs != null)
				{
					foreach (var kvp in attrs)
					{
						XmlAttribute attrAdd = CreateAttribute(kvp.Key);
						attrAdd.Value = kvp.Value;
						Element.Attributes.Append(attrAdd);
					}
				}

				InsertElementAsCurrent(Element);
			}

			/// <summary>
			/// Writes nothing if any element is already open, which lets repeated CreateXml calls
			/// share one DATA root.
			/// </summary>
			public void StartWriteWithMode(bool isChange, bool isBind, bool AppliedFilter, string ISObjectTypeConfig, ExchConfig config)
			{
				if (_Depth > 0) return;

				XmlElement Element = CreateElement("DATA");
				XmlAttribute attr = CreateAttribute("Mode");

				if (isChange)
					attr.Value = isBind ? "bind_changes" : "changes";
				else
				{
					if (AppliedFilter)
						attr.Value = isBind ? "bind" : "changes";
					else
						attr.Value = isBind ? "bind" : "all";
				}

				Element.Attributes.Append(attr);

				InsertElementAsCurrent(Element);
			}

			/// <summary>
			/// Adds a finished element without making it current. In streaming mode its full
			/// OuterXml is written at the current indentation.
			/// </summary>
			public bool InsertElement(XmlElement Element)
			{
				_WriteStarted = true;
				if (disposed) ThrowDisposed();
				// Every element inserted inside an open element is counted, whatever the depth.
				if (_Depth > 0)
					_Count++;
				if (_WriteObjectsImmediately)
				{
					string ind = getIndent();
					if (_Depth > 0)
						_Writer.WriteRaw(ind);
					string output = Element.OuterXml;
					if (_Depth > 0)
					{
						// Re-indents the closing tag of a multi-line element. Example: at depth 2,
						// "<P>\r\n  <A/>\r\n</P>" has "\r\n</P>" found; pos moves 2 past the line
						// break, and four spaces are inserted before "</P>".
						int pos = output.IndexOf("\r\n</" + Element.Name + ">");
						if (pos > 0)
						{
							pos += 2;
							output = output.Substring(0, pos) + ind + output.Substring(pos);
						}
					}
					_Writer.WriteRaw(output);
					_Writer.WriteRaw("\r\n");
				}
				else
					_CurrentNode.AppendChild(Element);
				return true;
			}
			private string getIndent()
			{
				return getIndent(_Depth);
			}

			/// <summary>
			/// Depths 0 to 4 use the constants; deeper levels build two spaces per level, so depth
			/// 6 gives 12 spaces.
			/// </summary>
			private string getIndent(int depth)
			{
				switch (depth)
				{
					case 0:
						return string.Empty;
					case 1:
						return _indent1;
					case 2:
						return _indent2;
					case 3:
						return _indent3;
					case 4:
						return _indent4;
					default:
						return new string(' ', 2 * depth);
				}

			}

			public void CloseRootElement()
			{
				CloseElement();
				// CloseRootElement uses _Writer directly only in immediate mode; in memory
				// mode the writer is null.
				if (_WriteObjectsImmediately)
					_Writer.WriteRaw("\r\n");
			}

			/// <summary>
			/// Streaming mode closes every still-open element before closing the file; memory mode
			/// writes the whole document. Either way the builder is disposed, so it cannot be used
			/// after Save.
			/// </summary>
			public void Save()
			{
				try
				{
					if (_WriteObjectsImmediately)
					{
						while (_Depth > 0)
						{
							_Writer.WriteEndElement();
							_Depth--;
						}
						_Writer.Close();
					}
					else
					{
						_Data.Save(_FileName);
					}
				}
				finally
				{
					// Runs even if writing fails, so the file handle is released in both cases.
					Dispose();
				}
			}

			public void ResetCount()
			{
				_Count = 0;
			}
			public int Count
			{
				get
				{
					return _Count;
				}
			}
			#endregion

		}

		#endregion
		#region Argumenty udalosti

		/// <summary>
		/// Passed to OnInitExport before the loop, carrying the reader's name, object count and
		/// collection. The count is 0 when a selected export finds no query.
		/// </summary>
		public class InitEventArgs : EventArgs
		{
			private int _Count;
			private string _Name;
			private BasicCollection _Collection;
			public InitEventArgs(int count)
			{
				_Count = count;
			}
			public InitEventArgs(string name, int count, BasicCollection Collection)
			{
				_Name = name;
				_Count = count;
				_Collection = Collection;
			}

			public int Count
			{
				get
				{
					return _Count;
				}
			}
			public string Name
			{
				get
				{
					return _Name;
				}
			}
			public BasicCollection collection
			{
				get
				{
					return _Collection;
				}
			}
		}

		/// <summary>
		/// Carries the configuration to OnReadConfig and BeforeExportXml. Index is the reader
		/// position of the object about to be exported.
		/// </summary>
		public class ExportConfigEventArgs : EventArgs
		{
			private ExchConfig _ExportConfig;
			private int _Index = 0;
			public ExportConfigEventArgs(ExchConfig configuration)
			{
				_ExportConfig = configuration;
			}

			public ExportConfigEventArgs(ExchConfig configuration, int index)
			{
				_ExportConfig = configuration;
				_Index = index;
			}

			/// <summary>
			/// Settable so a BeforeExportXml handler can swap the configuration for one object;
			/// ExportData builds that object's XML from this value.
			/// </summary>
			public ExchConfig ExportConfig
			{
				get
				{
					return _ExportConfig;
				}
				set
				{
					_ExportConfig = value;
				}
			}

			public int index { get { return _Index; } }

		}

		/// <summary>
		/// ExportData creates one instance per export and reuses it for every progress call, so
		/// handlers see Position change and set Cancel to stop.
		/// </summary>
		public class ExportEventArgs : EventArgs
		{
			private int _Position;
			private bool _Cancel;

			public bool Cancel
			{
				get { return _Cancel; }
				set { _Cancel = value; }
			}

			/// <summary>
			/// DEtails v pripade, ze udalost vyprodukuje nezpracovany objekt, predava xmlelement
			/// </summary>
			public object Details { get; set; }

			public ExportEventArgs(int position)
			{
				_Position = position;
			}

			public int Position
			{
				get { return _Position; }
				set { _Position = value; }
			}
		}
		#endregion
		#endregion

		#region future API for DataExchange

		/// <summary>
		/// These flags outlive a single ExportData call, letting consecutive exports into one open
		/// file know which roots already exist.
		/// </summary>
		private bool _rootElementCreated = false;
		private bool _rootElementClosed = false;
		private bool _collectionRootCreated = false;

		private int _OutputCount;
		public int OutputCount
		{
			get { return _OutputCount; }
		}

		public bool TemplatePrecompileRequired { get; set; }

		public EnumPictureInfoSource? PicturesExportMode { get; set; }

		public Boolean MoreCollectionsInOneFile { get; set; }
		public Boolean LeaveOutputFileOpened { get; set; }
		public String CollectionRootName { get; set; }

		
		/// <summary>
		/// write picture domain to partner/DATA element
		/// </summary>
		public bool AddPicturesSetting { get; set; }
		public string PicturesDomain { get; set; }

		/// <summary>
		/// Exports every object the reader yields under element name "name", returning SUCCESS,
		/// WITHERRORS when the writer rejects an element, or CANCELLED when a progress handler sets
		/// Cancel. The finally block closes the roots and saves even on failure or cancel.
		/// </summary>
		private EnumFinishState ExportData(IObjectReader dataReader, ExchConfig cfg, string name)
		{

			using (Profiler.Profile(this, "ExportData", name))
			{
				EnumFinishState res = EnumFinishState.SUCCESS;
				int i = 0;
				BaseBusinessObject busObject;
				XmlElement element;
				ExportEventArgs args = new ExportEventArgs(0);
				try
				{
					if (OnInitExport != null) OnInitExport(new InitEventArgs(name, dataReader.Count, dataReader.Collection));

					// temp off for cache manager
					if (_BusinessCore.Cache.Enabled)
					{
						// The core's cache is replaced by a disabled manager for the export; the
						// swap is not reversed in this method.
						_BusinessCore.Cache = new Quaretix.InShop.Misc.Cache.CacheManager("CacheEmpty", "CacheEmpty");
						_BusinessCore.Cache.Enabled = false;
					}
					// The reader's handler runs on every BeforeExportXml call; the matching
					// removal in finally works because delegates with the same target and method
					// compare equal.
					BeforeExportXml += new ChangeExchangeConfig(dataReader.ChangeExchangeConfig);
					DateTime lastProgressTime = DateTime.Now;
					string batchUID = string.Empty;
					string catNum = string.Empty;
					// Depth passed to ToXml counts the enclosing roots. Example: DATA plus a
					// collection root gives 3.
					int depth = 1;
					if (this._rootElementCreated) depth++;
					if (this._collectionRootCreated) depth++;
					for (i = 0; i < dataReader.Count; i++)
					{
						try
						{
							busObject = dataReader.GetObject(i);
							// Skipped objects still advance i and still get progress reporting
							// below.
							if (CheckInsertedMode(busObject))
							{
								element = _XmlBuilder.CreateElement(name);
								ExportConfigEventArgs e = new ExportConfigEventArgs(cfg, i);
								if (BeforeExportXml != null) BeforeExportXml(e);

								if (busObject is ISObjectBase)
								{
									batchUID = (busObject as ISObjectBase).UniqueID;
									if (busObject is Product)
									{
										catNum = (busObject as Product).CatalogueNumber;
									}
								}

								// Uses e.ExportConfig, so a BeforeExportXml handler's replacement
								// configuration applies to this object only.
								busObject.ToXml(element, e.ExportConfig.RootItem, depth);
								// The flag only ever turns on here; once any object needs template
								// precompilation, it stays set for the caller.
								if (busObject is IConditionalTemplatePrecomileObject)
								{
									if (((IConditionalTemplatePrecomileObject)busObject).TemplatePrecompileRequired)
										TemplatePrecompileRequired = true;
								}

								// A false result marks the export WITHERRORS but does not stop the
								// loop.
								if (!_XmlBuilder.InsertElement(element))
									res = EnumFinishState.WITHERRORS;

								// Pictures are collected only for non-deleted objects. A plain
								// ISObject must also be of the product type, and the
								// catalogue-number update runs before its infos are read.
								if (WithPictures)
								{
									if (busObject is ISObjectBase)
									{
										if (!(busObject as ISObjectBase).ISObject.IsDeleted)
											InsertPictureInfo(busObject);

									}
									else if (busObject is ISObject && (!(busObject as ISObject).IsDeleted) &&
										(busObject as ISObject).IDISObjectType == (int)ISObjectTypeEnum.PRODUCT)
									{
										EnsureProductsCatNumInISObject();

										InsertPictureInfo(busObject);
									}
								}
								element = null; //uvolneni pameti
								dataReader.ClearItemFromMemory(i);
							}
							// Progress fires at indexes 0, 256, 512 and so on (low eight bits
							// zero), or whenever more than half a second has passed since the last
							// report.
							if (OnExport != null && ((i & 0xff) == 0 || DateTime.Now.Subtract(lastProgressTime).TotalSeconds > 0.5))
							{
								args.Position = i;
								OnExport(args);
								// Returning here still runs the outer finally, so the partial file
								// is closed and saved.
								if (args.Cancel) return EnumFinishState.CANCELLED;
								lastProgressTime = DateTime.Now;
							}
						}
						catch (Exception ex)
						{
							// batchUID and catNum keep the values from the most recent
							// ISObjectBase or Product, so the message reads like "ItemID 12,
							// UniqueID: <uid>, CatNum: <num>: <inner message>".
							string more = "UniqueID: " + batchUID;
							if (!string.IsNullOrEmpty(catNum)) more += ", CatNum: " + catNum;
							if (!string.IsNullOrEmpty(more)) more = ", " + more;

							throw new Exception("ItemID " + i.ToString() + more + ": " + ex.Message, ex);

						}
					}
					// A final report at Position equal to Count tells listeners the loop has
					// finished.
					if (OnExport != null)
					{
						args.Position = dataReader.Count;
						OnExport(args);
					}
				}
				catch (ESQLQueryForCollectionNotFound)
				{
					// Exceptions from inside the loop arrive wrapped as plain Exception, so only
					// ones thrown outside it reach this catch. For a selected export this is
					// reported as an empty export with result SUCCESS; any other reader rethrows.
					if (dataReader is SelectedReader)
					{
						if (OnInitExport != null) OnInitExport(new InitEventArgs(name, 0, dataReader.Collection));
						if (OnExport != null)
						{
							args.Position = 0;
							OnExport(args);
						}
					}
					else throw;
				}
				finally
				{
					// The collection root is closed first, since it is the innermost open element,
					// so the later CloseRootElement call closes DATA.
					if (this._collectionRootCreated)
					{
						_XmlBuilder.CloseRootElement();
						_collectionRootCreated = false;
					}
					// With LeaveOutputFileOpened the DATA root and the writer stay open for the
					// next export, and CloseOutputFile finishes them.
					if (!LeaveOutputFileOpened)
					{
						if (_rootElementCreated)
						{
							_XmlBuilder.CloseRootElement();
							_rootElementClosed = true;
						}
						_XmlBuilder.Save();
					}
					// The count is read before _XmlBuilder is set to null. It counts the objects
					// written since the last ResetCount.
					_OutputCount = _XmlBuilder.Count;
					// Dropped after Save because Save disposes the builder; kept while the file
					// stays open so the next CreateXml reuses it.
					if (!LeaveOutputFileOpened) _XmlBuilder = null;

					_BusinessCore.ClearCollectionStore();

					// The transform runs after Save, so it works on the finished file on disk.
					// With LeaveOutputFileOpened set, it runs in CloseOutputFile instead.
					if (!LeaveOutputFileOpened && _XslTransformFile != string.Empty)
						TransformXml();

					// Removed here so handlers from one reader do not run during a later export on
					// the same Exporter.
					BeforeExportXml -= new ChangeExchangeConfig(dataReader.ChangeExchangeConfig);
					_BusinessCore.ClearColumnMappingTable();
				}

				return res;
			}
		}

		#endregion
	}
}
