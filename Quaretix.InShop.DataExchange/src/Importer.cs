/*
 * Imports exchange records from an XML document or a data connector into business objects,
 * comparing what the database holds with what the source lists. Import and ImportAsync resolve the
 * object type and its counters, load and optionally transform the document, let SetDocumentMode
 * fix the mode and the insert, update and delete flags, and pick a reader whose identity table
 * ImportData or ImportDataAsync then walks. Those methods run a compare pass over database objects
 * (update, ignore, clear or delete), then an insert pass over source records that no database
 * object matched, then retries of deferred and failed objects. Mode flags, the duplicate catalogue
 * number table, the picture list and the cancelled flag live on the instance and carry from one
 * call to the next, and many switches on the shared business core are set along the way. Events
 * report progress and let handlers cancel at fixed points.
 */
using System;
using System.Data;
using System.Xml;
using System.Xml.Xsl;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.General;
using BusinessLay = Quaretix.InShop;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Resources;
using System.Reflection;
using System.IO;
using Quaretix.InShop.Misc.Exceptions;
using System.Web.Configuration;
using Quaretix.InShop.DataTransfer;
using System.Collections;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.Misc.Profiling;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Utils;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using StaticFunctions = Quaretix.InShop.Misc.General.StaticFunctions;

namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// Holds one import session: caller settings, the loaded document, the progress events and the
	/// state that carries from one Import call to the next on the same instance.
	/// </summary>
	public class Importer
	{
		#region Duplicate CatalogueNumber types
		/// <summary>
		/// One entry per source unique ID that failed on a duplicate catalogue number: the already
		/// stored product that absorbed it and the storeroom the record came from.
		/// </summary>
		private class DuplicateCatalogueNumberItem
		{
			/// <summary>
			/// Primary key of the stored product that absorbed the record;
			/// FindExistingProductWithDuplicateCatalogueNumber loads the product again by this key
			/// when the same unique ID comes back in a later import.
			/// </summary>
			public int IDTargetProduct;
			/// <summary>
			/// Storeroom of the rejected record, not of the stored product; compared with the main
			/// storeroom ID to choose between redirecting a later record to the stored product and
			/// ignoring it, and 0 is treated as no entry.
			/// </summary>
			public int IDStoreroom;
		}

		/// <summary>
		/// Keyed by the unique ID of the incoming product record; Add throws on a second entry with
		/// the same key, as Dictionary.Add does.
		/// </summary>
		private class DuplicateCatalogueNumberTable : Dictionary<string, DuplicateCatalogueNumberItem>
		{
			public void Add(string uniqueID, int idTargetProduct, int idStoreroom)
			{
				// The key stays the incoming record's unique ID, not the catalogue number, so
				// later lookups go by the unique ID the source sends again.
				DuplicateCatalogueNumberItem item = new DuplicateCatalogueNumberItem { IDTargetProduct = idTargetProduct, IDStoreroom = idStoreroom };
				base.Add(uniqueID, item);
			}

			/// <summary>
			/// Returns null instead of throwing when the unique ID was never recorded.
			/// </summary>
			public DuplicateCatalogueNumberItem getItem(string uniqueID)
			{
				DuplicateCatalogueNumberItem res;
				// TryGetValue avoids the KeyNotFoundException the indexer would raise for an
				// unknown ID; the null result makes the caller report storeroom 0.
				if (this.TryGetValue(uniqueID, out res))
					return res;
				else
					return null;
			}
		}
		#endregion

		#region Helper classes
		/// <summary>
		/// Outcome of the duplicate-catalogue-number pre-check for one product record; the caller
		/// copies the fields back only when IsChange is true.
		/// </summary>
		private class BeforeImportProductResult
		{
			/// <summary>
			/// When set, the compare pass neither loads nor saves the record and counts it with
			/// IncIgnoredNewCount instead of the update counters, and it adds to neither success
			/// counter.
			/// </summary>
			public bool IgnoredRecord;
			/// <summary>
			/// Set when DoBeforeImportProduct already copied a stock amount onto the product; the
			/// caller then calls Save instead of LoadFromXml, so the rest of the XML does not
			/// overwrite the product.
			/// </summary>
			public bool LoadFromXmlDisabled;
			/// <summary>
			/// Can be flipped to false when the record is redirected to a stored product; the
			/// caller copies it into its own isInsert, which decides whether InsertDisabled blocks
			/// the record.
			/// </summary>
			public bool IsInsert;
			private bool prevIsInsert;
			/// <summary>
			/// Stored product that takes the place of the one the reader returned; the caller works
			/// on this object for the rest of the record, loading or saving it instead.
			/// </summary>
			public Product ReplaceByProduct;
			/// <summary>
			/// True when the pre-check altered anything: a record to skip, a load to bypass, a
			/// flipped insert flag or a substitute product.
			/// </summary>
			public bool IsChange
			{
				get
				{
					return IgnoredRecord || LoadFromXmlDisabled || IsInsert != prevIsInsert || ReplaceByProduct != null;
				}
			}
			/// <summary>
			/// The initial insert state is kept so IsChange can detect a later flip of IsInsert.
			/// </summary>
			public BeforeImportProductResult(bool isInsert)
			{
				prevIsInsert = isInsert;
				IsInsert = isInsert;
			}

		}
		#endregion

		/// <summary>
		/// ALL imports the whole collection and may delete records missing from the source; CHANGES
		/// processes only the listed records; the BIND variants load into objects found by external
		/// ID.
		/// </summary>
		public enum EnumImportMode : int
		{
			/// <summary>
			/// The only mode in which database records missing from the source are deleted; Import
			/// also sets BusinessCore.ExchangeAllMode and IsAllImportMode from it.
			/// </summary>
			ALL = 0,
			/// <summary>
			/// Default mode and the fallback for a missing or unknown Mode attribute;
			/// createItemsReaderForChanges picks its reader by object type and record count.
			/// </summary>
			CHANGES = 1,
			/// <summary>
			/// Uses BindItemsReaderForImport, which also receives the exchange configuration; the
			/// objects it returns may be ISObject instances themselves, which getExternalID and the
			/// compare pass handle apart.
			/// </summary>
			BIND = 2,
			/// <summary>
			/// Downgraded to CHANGES when the document holds fewer records than the change reader
			/// limit, and then handled exactly like CHANGES for the rest of the import.
			/// </summary>
			BIND_CHANGES = 3,
		}

		#region delegates
		/// <summary>
		/// ReadIdentities: upozornění z důvodu načítání identifikátorů z XML dokumentu.
		/// </summary>
		public delegate void ReadIdentities(int position);

		/// <summary>
		/// InitAction upozornění na začátek importu.
		/// </summary>
		/// <param name="maxprogress"></param>
		public delegate void InitAction(int maxprogress);

		/// <summary>
		/// InitCompare upozornění na začátek kontroly db a xml dat.
		/// </summary>
		/// <param name="count"></param>
		/// <param name="Cancel"></param>
		public delegate void InitCompare(int count, out bool Cancel);

		/// <summary>
		/// Comparing upozorněí při procházení obou souborů.
		/// </summary>
		/// <param name="position"></param>
		/// <param name="compared"></param>
		/// <param name="counters"></param>
		/// <param name="Cancel"></param>
		public delegate void Comparing(int position, int compared, string identity, object counters, out bool Cancel);

		/// <summary>
		/// AsyncComparing upozorněí při procházení obou souborů v asynchronním režimu.
		/// </summary>
		/// <param name="position"></param>
		/// <param name="compared"></param>
		/// <param name="counters"></param>
		/// <returns>Cancel</returns>
		public delegate Task<bool> AsyncComparing(int position, int compared, string identity, object counters);

		/// <summary>
		/// FinishCompare upozornění po ukončení porovnávání db a xml dat.
		/// </summary>
		/// <param name="count"></param>
		public delegate void FinishCompare(int count);

		/// <summary>
		/// Asynchronní varianta
		/// </summary>
		/// <param name="count"></param>
		/// <returns></returns>
		public delegate Task AsyncFinishCompare(int count);
		
		/// <summary>
		/// InitAdd upozornění na přidávání nových dat (source data >count-db data).
		/// </summary>
		/// <param name="count"></param>
		/// <param name="Cancel"></param>
		public delegate void InitAdd(int count, out bool Cancel);

		/// <summary>
		/// Adding upozornění na přidávání nových dat (source data >count-db data).
		/// </summary>
		/// <param name="position"></param>
		/// <param name="inserted"></param>
		/// <param name="identity"></param>
		/// <param name="Cancel"></param>
		public delegate void Adding(int position, int inserted, string identity, object counters, out bool Cancel);

		/// <summary>
		/// AsyncAdding upozornění na přidávání nových dat (source data >count-db data).
		/// </summary>
		/// <param name="position"></param>
		/// <param name="inserted"></param>
		/// <param name="identity"></param>
		/// <returns></returns>
		public delegate Task<bool> AsyncAdding(int position, int inserted, string identity, object counters);

		/// <summary>
		/// Preloading upozornění na přednačítání dat (při PagingEnabled).
		/// </summary>
		/// <param name="position"></param>
		/// <param name="maxCount"></param>
		/// <param name="Cancel"></param>
		public delegate void Preloading(int position, int maxCount, string status, out bool Cancel);

		/// <summary>
		/// FinishAdd upozornění po ukončení přídávání dat.
		/// </summary>
		/// <param name="count"></param>
		public delegate void FinishAdd(int count);

		/// <summary>
		/// Asynchronní varianta
		/// </summary>
		/// <param name="count"></param>
		/// <returns></returns>
		public delegate Task AsyncFinishAdd(int count);

		/// <summary>
		/// FinishAction upozornění po dokončení importu.
		/// </summary>
		/// <param name="FinishState"></param>
		public delegate void FinishAction(int FinishState);

		/// <summary>
		/// Asynchronní varianta
		/// </summary>
		/// <param name="FinishState"></param>
		/// <returns></returns>
		public delegate Task AsyncFinishAction(int FinishState);

		#endregion

		/// <summary>
		/// Raised through CatchReadIdentities while the reader builds its identity table; Import
		/// attaches the handler only for the length of the ReadObjectInfo call.
		/// </summary>
		public event ReadIdentities OnReadIdentities;
		/// <summary>
		/// Raised once with -1 at the start of Import and ImportAsync, before any count is known;
		/// the real total arrives later through OnInitActionCount.
		/// </summary>
		public event InitAction OnInitAction;
		/// <summary>
		/// Receives the database object count plus the source identity count, which is the number
		/// of steps both passes together can report.
		/// </summary>
		public event InitAction OnInitActionCount;
		/// <summary>
		/// A handler that sets Cancel stops the import before any record is touched, and ImportData
		/// returns CANCELLED.
		/// </summary>
		public event InitCompare OnInitCompare;
		/// <summary>
		/// Raised from the compare pass, the paged delete loops and once after the retries, with
		/// position (the running step count over both passes), a count and the per-run counter; a
		/// Cancel set in the compare pass ends the import with CANCELLED.
		/// </summary>
		public event Comparing OnComparing;
		/// <summary>
		/// Async twin used only by ImportDataAsync; when both events have handlers, the sync one
		/// runs first and the awaited async result then overwrites the Cancel value it set.
		/// </summary>
		public event AsyncComparing OnComparingAsync;
		/// <summary>
		/// Receives the successful update count of the compare pass; raised a second time, with
		/// retried updates added, only when at least one retry of an edited or deleted object
		/// succeeded.
		/// </summary>
		public event FinishCompare OnFinishCompare;
		public event AsyncFinishCompare OnFinishCompareAsync;
		/// <summary>
		/// Receives newcount, the identities that matched no database object, as the expected
		/// number of inserts; setting Cancel stops before the first insert.
		/// </summary>
		public event InitAdd OnInitAdd;
		/// <summary>
		/// Throttled to every 50 inserts, the end of the identity list or 500 ms since the last
		/// report; the inserted argument is the insert counter plus one.
		/// </summary>
		public event Adding OnAdding;
		public event AsyncAdding OnAddingAsync;
		/// <summary>
		/// Fed by XmlReader_OnProgress while the document holder preloads records; a Cancel set
		/// here is passed back to the holder through ProgressEventArgs.
		/// </summary>
		public event Preloading OnPreloading;
		/// <summary>
		/// Receives successAdded, which also includes inserts skipped by InsertDisabled, unchanged
		/// bind records and successful retries of added objects.
		/// </summary>
		public event FinishAdd OnFinishAdd;
		public event AsyncFinishAdd OnFinishAddAsync;
		/// <summary>
		/// Receives the final EnumFinishState as an int; it is not raised when the import returns
		/// early with CANCELLED.
		/// </summary>
		public event FinishAction OnFinishAction;
		public event AsyncFinishAction OnFinishActionAsync;

		/// <summary>
		/// Forwards the reader's identity-loading progress to subscribers; nothing happens without
		/// a subscriber.
		/// </summary>
		public void CatchReadIdentities(int position)
		{
			if (OnReadIdentities != null)
				OnReadIdentities(position);
		}

		/// <summary>
		/// Default record count below which change-mode and bind-change-mode use the per-record
		/// change reader instead of a full collection reader.
		/// </summary>
		private const int BULHAR_MAX_BORDER_CHANGEMODE = 1000;
		/// <summary>
		/// Shared with the readers and the business objects; Import sets its import, cache, caching
		/// and all-mode switches for the duration of a run, and every record is loaded and saved
		/// through it.
		/// </summary>
		private BusinessCore _BusinessCore;
		/// <summary>
		/// May be null; when set it supplies DeleteDisabled, the action parameters for paging and
		/// the change limit, the encryption settings, the connector and the shared RecordCounts.
		/// </summary>
		private BusinessLay.DataTransfer.UserData _UserData;
		/// <summary>
		/// Counter of the current object type, exposed through RecordCounts; taken from the user
		/// data when present, so several imports of one type add to the same counter.
		/// </summary>
		private BusinessLay.DataTransfer.RecordCounts _RecordCounts;
		/// <summary>
		/// Resolved from the configuration name at the start of each Import; its ID turns on
		/// product handling and its primary key is written with every import error.
		/// </summary>
		private ISObjectType isobjecttype;
		/// <summary>
		/// Configuration name of the running import; passed to SetInitProps for every record and to
		/// the connector's delete check.
		/// </summary>
		private string _ConfigName;

		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="inBusinessCore">Business class</param>
		public Importer(BusinessCore inBusinessCore)
		{
			// Without user data there is no encryption setup and no connector, and DeleteDisabled
			// goes back to false at every import because SetDocumentMode reads it from the user
			// data.
			_BusinessCore = inBusinessCore;
		}

		/// <summary>
		/// With exchange encryption the key is copied into the business core, and import from the
		/// connector is flagged only when a connector is present.
		/// </summary>
		public Importer(BusinessCore inBusinessCore, BusinessLay.DataTransfer.UserData userData)
		{
			_BusinessCore = inBusinessCore;
			_UserData = userData;
			if (_UserData != null)
			{
				if (_UserData.IsExchangeEncryption)
				{
					this._BusinessCore.IsExchangeEncryption = true;
					this._BusinessCore.ExchangeEncryptionKey = _UserData.ExchangeEncryptionKey;
					if (_UserData.DataConnector != null)
						this._BusinessCore.ImportFromES = true;
				}
				// The connector is taken whether or not encryption is on; a null connector makes
				// loadDataDocument fall back to the assigned document or the data file.
				this.DataConnector = _UserData.DataConnector;
			}
		}

		/// <summary>
		/// When it implements IContinuousDataAccessProvider and returns a reader, loadDataDocument
		/// wraps that reader instead of opening a file; in the compare pass it also decides through
		/// GetCanDeleteItem whether each missing record may be deleted.
		/// </summary>
		public DataConnector DataConnector
		{
			get; set;
		}
		/// <summary>
		/// Povoleni alternativni strategie cteni zmenovych zaznamu
		/// </summary>
		public bool BatchChangeReaderEnabled { get; set; }

		/// <summary>
		/// Vrací true, pokud datový konektor emuluje operace s elementy XML readeru.
		/// </summary>
		/// <returns></returns>
		public bool IsXMLReaderInDataConnectorEmulated()
		{
			// Only continuous-access connectors can emulate XML reader element operations; any
			// other connector, or none, gives false.
			if (DataConnector != null && DataConnector is IContinuousDataAccessProvider)
			{
				if ((DataConnector as IContinuousDataAccessProvider).ImplementXmlReaderElementOperations)
					return true;
			}

			return false;
		}

		private string _ExportConfig;

		/// <summary>
		/// Nazev Exportni konfigurace
		/// </summary>
		public string ExportConfig
		{
			get { return _ExportConfig; }
			set { _ExportConfig = value; }
		}

		/// <summary>
		/// Document being imported, replaced at each load; it can be an XmlDocumentHolder over a
		/// streaming reader, which is why several helpers check the type before reading
		/// DocumentElement or counting child nodes.
		/// </summary>
		private XmlDocument _Data;

		/// <summary>
		/// Importovaná data
		/// </summary>
		public XmlDocument Data
		{
			get { return _Data; }
		}

		/// <summary>
		/// Záznamy o aktuálním počtu řádků aktuálně importovaného kolekce
		/// </summary>
		public RecordCounts RecordCounts
		{
			get { return _RecordCounts; }
		}

		/// <summary>
		/// Path handed to XmlDocument.Load or to the holder; not read when an XmlDocument has been
		/// assigned through the XmlDocument property.
		/// </summary>
		private string _DataFile;

		/// <summary>
		/// Soubor s importovanými daty
		/// </summary>
		public string DataFile
		{
			get { return _DataFile; }
			set { _DataFile = value; }
		}

		/// <summary>
		/// Either this flag or a true ImportPagingEnabled action parameter turns paging on for the
		/// plain full-collection reader; neither can turn it off once the other has set it.
		/// </summary>
		private bool _PagingEnabled = false;
		/// <summary>
		/// Aktivace paging módu čtení položek při importu.
		/// </summary>
		public bool PagingEnabled
		{
			get { return _PagingEnabled; }
			set { _PagingEnabled = value; }
		}

		/// <summary>
		/// Holds CHANGES until SetDocumentMode runs; Import may later turn BIND_CHANGES into
		/// CHANGES for small documents, and getExternalID and ImportData read the field directly.
		/// </summary>
		private EnumImportMode _Mode = EnumImportMode.CHANGES;

		public EnumImportMode Mode
		{
			get { return _Mode; }
		}

		/// <summary>
		/// When true, records present on both sides are not loaded and count as ignored edits, and
		/// database records missing from the source are neither deleted nor cleared.
		/// </summary>
		private bool _OnlyInsert = false;

		public bool OnlyInsert
		{
			get { return _OnlyInsert; }
			set { _OnlyInsert = value; }
		}

		/// <summary>
		/// Takes effect only together with DeleteDisabled: a database record missing from the
		/// source then has its collections under the configuration's root item cleared instead of
		/// being deleted or ignored.
		/// </summary>
		public bool ClearCollections { get; set; }

		private bool _ImportDisabled = false;

		/// <summary>
		/// Backed by the field named _ImportDisabled; it blocks inserts of new records, not the
		/// whole import.
		/// </summary>
		public bool InsertDisabled
		{
			get { return _ImportDisabled; }
			set { this._ImportDisabled = value; }
		}

		private bool _UpdateDisabled = false;

		/// <summary>
		/// Not backed by _UpdateDisabled: it mirrors OnlyInsert, so setting UpdateDisabled to true
		/// sets OnlyInsert and the reverse.
		/// </summary>
		public bool UpdateDisabled
		{
			get { return this.OnlyInsert; }
			set { OnlyInsert = value; }
		}

		/// <summary>
		/// Overwritten from the user data at the start of every SetDocumentMode call, so a value
		/// set before Import does not last; the ImportType attribute or configuration may change it
		/// again.
		/// </summary>
		private bool _DeleteDisabled = false;
		public bool DeleteDisabled
		{
			get { return _DeleteDisabled; }
			set { _DeleteDisabled = value; }
		}

		/// <summary>
		/// Write-only; -1 means not forced, and the mode is then read from the document's Mode
		/// attribute.
		/// </summary>
		private int _ForcedImportType = -1;
		public int ForcedImportType
		{
			set { this._ForcedImportType = value; }
		}

		/// <summary>
		/// Rewritten by the synchronous WriteImportError each time an error is logged, so it holds
		/// only the latest error text.
		/// </summary>
		private string _LastError;

		public string LastError
		{
			get { return _LastError; }
		}

		/// <summary>
		/// Runs an optional hook from configuration by reflection: assembly, class
		/// (case-insensitive lookup) and a parameterless method invoked on a new instance. Any
		/// failure, including the explicit not-found cases, leaves as EPreImportMethodFailed.
		/// </summary>
		private void LoadPreImportMethod(ExchConfig cfg)
		{
			try
			{
				if (cfg.PreImport)
				{
					// Assembly.Load takes an assembly name; a load failure throws and is wrapped
					// by the catch below like the explicit not-found cases.
					Assembly asm = Assembly.Load(cfg.PreImportAssembly);
					if (asm != null)
					{
						// This GetType overload returns null instead of throwing (throwOnError
						// false) and ignores the class name's case (ignoreCase true).
						Type t = asm.GetType(cfg.PreImportClass, false, true);
						if (t != null)
						{
							// CreateInstance with ignoreCase true builds the object through a
							// public parameterless constructor; the method is looked up on the
							// type found above, not on the instance.
							object o = asm.CreateInstance(cfg.PreImportClass, true);
							// GetMethod by name alone finds public methods only and throws
							// AmbiguousMatchException when the name is overloaded, which is also
							// wrapped below.
							MethodInfo mi = t.GetMethod(cfg.PreImportMethod);
							if (mi != null)
								mi.Invoke(o, null);
							else
								throw new EPreImportMethodFailed(String.Format("Method {0} not found!", cfg.PreImportMethod));
						}
						else
						{
							throw new EPreImportMethodFailed(String.Format("Class {0} not found!", cfg.PreImportClass));
						}
					}
					else
					{
						throw new EPreImportMethodFailed(String.Format("Assemblz {0} not found!", cfg.PreImportAssembly));
					}
				}
			}
			catch (Exception e)
			{
				// The catch wraps every failure, including the EPreImportMethodFailed thrown
				// above, so the caller sees an EPreImportMethodFailed whose inner exception may
				// itself be one.
				throw new EPreImportMethodFailed(e.Message, e);
			}
		}
		/// <summary>
		/// The holder exposes its own root element, so the Data property's base DocumentElement is
		/// not used for it.
		/// </summary>
		private XmlNode getDataDocumentElement()
		{
			if (Data is XmlDocumentHolder)
				return (Data as XmlDocumentHolder).DocumentElement;
			else
				return Data.DocumentElement;
		}

		/// <summary>
		/// Resets deletions to the caller's option (the user data's DeleteDisabled: the catalogue
		/// import's "remove the items the file lacks" unticked) and all-mode off before each import,
		/// so a previous document's import type does not carry over.
		/// </summary>
		private void SetDocumentMode(ExchConfig exchConfig)
		{
			DeleteDisabled = _UserData != null && _UserData.DeleteDisabled;
			// Import sets it back to true only after choosing the full-collection reader for ALL
			// mode.
			_BusinessCore.ExchangeAllMode = false;
			// A forced type turns into its bind variant when Bind is set: ALL becomes BIND,
			// CHANGES becomes BIND_CHANGES.
			if (_ForcedImportType > -1)
			{
				// Cast straight from the integer, so 0 to 3 map to ALL, CHANGES, BIND and
				// BIND_CHANGES; with a forced type neither the ImportType attribute nor the
				// configuration is read, so the insert and update flags keep their earlier values.
				_Mode = (EnumImportMode)_ForcedImportType;
				if ((Bind) && (_Mode == EnumImportMode.ALL))
				{
					_Mode = EnumImportMode.BIND;
				}
				else
				{
					if ((Bind) && (_Mode == EnumImportMode.CHANGES))
					{
						_Mode = EnumImportMode.BIND_CHANGES;
					}
				}
			}
			else
			{
				// Mode attribute on the root element, case-insensitive; a missing or unknown value
				// falls back to CHANGES.
				string strMode = StaticFunctions.GetAttributeValue(getDataDocumentElement(), "Mode", string.Empty);
				switch (strMode.ToLower())
				{
					case "all":
						_Mode = EnumImportMode.ALL;
						break;
					case "changes":
						_Mode = EnumImportMode.CHANGES;
						break;
					case "bind":
						_Mode = EnumImportMode.BIND;
						break;
					case "bind_changes":
						_Mode = EnumImportMode.BIND_CHANGES;
						break;
					default:
						_Mode = EnumImportMode.CHANGES;
						break;
				}

				// The document's ImportType attribute wins over the configured type; an unknown
				// value leaves the flags as they are.
				string strType = StaticFunctions.GetAttributeValue(getDataDocumentElement(), "ImportType", string.Empty);
				if (String.IsNullOrEmpty(strType) && exchConfig != null)
				{
					// The configured type is used only when the root element has no ImportType
					// attribute or an empty one.
					strType = exchConfig.ImportType;
				}
				switch (strType.ToLower())
				{
					// Only OnlyInsert is set here; InsertDisabled, DeleteDisabled and
					// ClearCollections keep their current values, since only DeleteDisabled is
					// reset at the top of the method.
					case "onlyinsert":
					case "onlyadd":
						OnlyInsert = true;
						break;
					// Blocks inserts and allows deletions, while records present on both sides are
					// still updated; OnlyInsert keeps its current value.
					case "importdisabled":
					case "update":
						InsertDisabled = true;
						DeleteDisabled = false;
						break;
					// Resets all three flags to a full insert, update and delete import;
					// ClearCollections keeps its current value.
					case "normal":
						InsertDisabled = false;
						OnlyInsert = false;
						DeleteDisabled = false;
						break;
					// Existing records are updated, but nothing is inserted and nothing missing
					// from the source is deleted.
					case "onlyupdate":
						DeleteDisabled = true;
						InsertDisabled = true;
						OnlyInsert = false;
						break;
					case "addanddelete":
					case "insertanddelete":
					// UpdateDisabled = true sets OnlyInsert, so existing records are skipped while
					// inserts and deletes continue.
					case "updatedisabled":
						DeleteDisabled = false;
						InsertDisabled = false;
						UpdateDisabled = true;
						break;
					// Same as onlyupdate, but missing records get their collections cleared
					// instead of being ignored.
					case "onlyupdateandclear":
						DeleteDisabled = true;
						InsertDisabled = true;
						OnlyInsert = false;
						ClearCollections = true;
						break;
					// Inserts and updates run, but database records missing from the source are
					// kept; OnlyInsert keeps its current value.
					case "insertandupdate":
						DeleteDisabled = true;
						InsertDisabled = false;
						break;
				}
			}

		}

		/// <summary>
		/// Turns a forced ALL or CHANGES into its bind variant; it has no effect when the mode
		/// comes from the document's Mode attribute.
		/// </summary>
		private bool _Bind;

		/// <summary>
		/// Nastavení požadavku vázaní naimportovaných dat.
		/// </summary>
		public bool Bind
		{
			get { return _Bind; }
			set { _Bind = value; }
		}

		/// <summary>
		/// For the holder the count is its record nodes, not the root element's child nodes, which
		/// can include collection wrappers.
		/// </summary>
		private int getChildNodesCount()
		{
			if (Data is XmlDocumentHolder)
				return (Data as XmlDocumentHolder).RecordNodes.Count;
			else
				return Data.DocumentElement.ChildNodes.Count;
		}

		/// <summary>
		/// Async twin of getChildNodesCount; the holder may need to read its record list before the
		/// count is known, so the list is awaited first.
		/// </summary>
		public async Task<int> getChildNodesCountAsync()
		{
			if (Data is XmlDocumentHolder)
			{
				XmlNodeList xmlNodes = await (Data as XmlDocumentHolder).getRecordNodesAsync();
				return xmlNodes.Count;
			}
			else
				return Data.DocumentElement.ChildNodes.Count;
		}

		/// <summary>
		/// Turns the holder's preload progress into OnPreloading; the handler sets e.Cancel through
		/// its out parameter.
		/// </summary>
		private void XmlReader_OnProgress(object sender, ProgressEventArgs e)
		{
			if (OnPreloading != null)
			{
				string st = null;
				if (e.UserState is string)
				{
					st = e.UserState as string;
				}
				bool cancel;
				// Percentage and maximum count pass through unchanged; a user state that is not a
				// string arrives at the handler as a null status.
				OnPreloading(e.ProgressPercentage, e.MaxCount, st, out cancel);
				e.Cancel = cancel;
			}
		}

		/// <summary>
		/// Source order: a connector reader first, then an assigned XmlDocument, which replaces it;
		/// otherwise the data file is loaded.
		/// </summary>
		private void loadDataDocument()
		{

			// Cleared first so a document from the previous import on this instance is never
			// reused.
			_Data = null;
			if (DataConnector != null && DataConnector is IContinuousDataAccessProvider)
			{
				// A connector that returns no reader leaves _Data null, and the assigned document
				// or the file below is used.
				IXmlInshopDocumentReader xmlReader = (DataConnector as IContinuousDataAccessProvider).GetXmlReader();
				if (xmlReader != null)
				{
					// The reader mode is used only in server mode when the user nest is not
					// INSTALL.
					_Data = new XmlDocumentHolder(xmlReader, _BusinessCore.ServerMode && _BusinessCore.UserSession.UserNest.TextID != "INSTALL");
					(_Data as XmlDocumentHolder).OnProgress += XmlReader_OnProgress;
				}
			}
			// An assigned XmlDocument takes priority over both the connector reader and the file,
			// and is used without loading anything.
			if (this.XmlDocument != null)
			{
				_Data = XmlDocument;
			}
			else
			{
				// An XSL transform needs a plain XmlDocument, since TransformXml reloads the
				// document from the transformed output.
				bool canUseInshopDocument = true;
				// Any non-empty path, even one of spaces, counts as a transform and keeps the
				// holder from being built.
				if (_XslTransformFile != string.Empty)
				{
					canUseInshopDocument = false;
				}
				// The holder gets useReader false only in server mode under the INSTALL nest; its
				// last argument is true only in server mode under any other nest, and UserSession
				// is read only in server mode because && short-circuits.
				bool useReader = true;
				if (_BusinessCore.ServerMode && _BusinessCore.UserSession.UserNest.TextID == "INSTALL")
					useReader = false;
				// Non-short-circuit & is used here; both sides are plain booleans, so the result
				// matches &&.
				if (_Data == null & canUseInshopDocument)
				{
					// Collection root element defaults to the action name when CollectionRootNode
					// is empty; Import and createItemsReaderForChanges apply the same fallback, so
					// the holder and the readers look for the same element.
					string collRootNode = this.CollectionRootNode;
					if (string.IsNullOrEmpty(collRootNode))
						collRootNode = this.ActionName;
					_Data = new XmlDocumentHolder(DataFile, MoreCollectionsInXML, ActionName, collRootNode, useReader, _BusinessCore.ServerMode && _BusinessCore.UserSession.UserNest.TextID != "INSTALL");
				}
				else
				{
					if (_Data == null)
					{
						// Reached when a transform is set, or when a connector holder is already
						// in _Data, which is then kept and loaded from the file below.
						_Data = new XmlDocument();
					}
				}
				// This load also runs on a holder built from the connector or on an assigned
				// document.
				_Data.Load(DataFile);

			}

		}

		/// <summary>
		/// As in the sync version, an assigned XmlDocument is kept as it is and not loaded again
		/// from DataFile.
		/// </summary>
		private async Task loadDataDocumentAsync()
		{

			// Same source order as loadDataDocument: connector reader, then assigned document,
			// then file.
			_Data = null;
			if (DataConnector != null && DataConnector is IContinuousDataAccessProvider)
			{
				IXmlInshopDocumentReader xmlReader = (DataConnector as IContinuousDataAccessProvider).GetXmlReader();
				if (xmlReader != null)
				{
					_Data = new XmlDocumentHolder(xmlReader, _BusinessCore.ServerMode && _BusinessCore.UserSession.UserNest.TextID != "INSTALL");
					(_Data as XmlDocumentHolder).OnProgress += XmlReader_OnProgress;
				}
			}
			if (this.XmlDocument != null)
				_Data = XmlDocument;
			bool canUseInshopDocument = true;
			if (_XslTransformFile != string.Empty)
			{
				canUseInshopDocument = false;
			}
			// Without a transform and with no connector reader or assigned document, the holder is
			// built with the same arguments as in the sync version.
			if (_Data == null & canUseInshopDocument)
			{
				bool useReader = true;
				if (_BusinessCore.ServerMode && _BusinessCore.UserSession.UserNest.TextID == "INSTALL")
					useReader = false;
				string collRootNode = this.CollectionRootNode;
				if (string.IsNullOrEmpty(collRootNode))
					collRootNode = this.ActionName;
				_Data = new XmlDocumentHolder(DataFile, MoreCollectionsInXML, ActionName, collRootNode, useReader, _BusinessCore.ServerMode && _BusinessCore.UserSession.UserNest.TextID != "INSTALL");
				// The holder loads asynchronously; a plain XmlDocument still loads synchronously.
				await (_Data as XmlDocumentHolder).LoadAsync(DataFile);
			}
			else if (this.XmlDocument == null)
			{
				// Reached when a transform is set or a connector holder exists; either way the
				// document is loaded from DataFile synchronously.
				if (_Data == null)
				{
					_Data = new XmlDocument();
				}
				_Data.Load(DataFile);
			}

		}

		/// <summary>
		/// Only the holder keeps resources to release; a plain XmlDocument is left to the garbage
		/// collector.
		/// </summary>
		public void releaseDataDocument()
		{

			if (_Data != null && _Data is XmlDocumentHolder)
			{
				(_Data as XmlDocumentHolder).Release();
			}
		}

		/// <summary>
		/// Precedence: the web.config setting Importer.ImportChangeLimitCount overrides the action
		/// parameter, which overrides the default of 1000. Example: action parameter 500 with
		/// setting "2000" gives 2000; a setting that does not parse leaves 500.
		/// </summary>
		private int GetChangeReaderLimitCount(BusinessLay.DataTransfer.UserData userData)
		{
			int changeLimitCount = BULHAR_MAX_BORDER_CHANGEMODE;
			if ((userData != null) && (userData.ActionParams != null)
				&& (userData.ActionParams.ContainsKey("ImportChangeLimitCount"))
				&& (userData.ActionParams["ImportChangeLimitCount"] is int))
			{
				// Values of any type other than a boxed int are ignored, so a string "500" in the
				// action parameters leaves the default of 1000.
				changeLimitCount = (int)userData.ActionParams["ImportChangeLimitCount"];
			}
			// Any exception while reading the application setting is swallowed and keeps the value
			// chosen so far.
			if (WebConfigurationManager.AppSettings != null)
			{
				try
				{
					string strLimit = WebConfigurationManager.AppSettings["Importer.ImportChangeLimitCount"];
					if (!String.IsNullOrEmpty(strLimit))
					{
						int tmpResult;
						if (int.TryParse(strLimit, out tmpResult))
							changeLimitCount = tmpResult;
					}
				}
				catch (Exception)
				{

				}
			}
			return changeLimitCount;
		}

		/// <summary>
		/// Once one import is cancelled, every later Import call on this instance returns SKIPPED.
		/// </summary>
		private bool _cancelled = false;

		/// <summary>
		/// Metoda spouští vlastní import dat.
		/// </summary>
		/// <param name="ConfigName"></param>
		/// <returns></returns>
		public EnumFinishState Import(string ConfigName)
		{
			// Set only when this call started the profiler, so the finally saves and stops only a
			// profiler started here.
			bool profilerIsLaunchedInCode = false;
			// The profiler is started only for ACTIONDISCOUNT; its output goes to the temp folder
			// as profile_import_ACTIONDISCOUNT.txt.
			if (ConfigName.ToUpper() == "ACTIONDISCOUNT")
			{
				Profiler.Start();
				profilerIsLaunchedInCode = true;
			}
			try
			{
				// The profile scope is disposed when the using block ends, including the early
				// SKIPPED return and exceptions.
				using (Profiler.Profile(this))
				{
					// The manufacturer cache is off for the synchronous path; the async path
					// enables it for PRODUCT only.
					_BusinessCore.CanUseManufacturerCache = false;
					_ConfigName = ConfigName;
					// IsImport stays true after the call returns; nothing in this method clears
					// it.
					_BusinessCore.IsImport = true;
					// Checked after the core flags are set, so a skipped call still leaves
					// IsImport true and the manufacturer cache off.
					if (_cancelled)
						return EnumFinishState.SKIPPED;
					if (OnInitAction != null)
						OnInitAction(-1);
					List<DefaultProps> props = null;
					// Also returns the default property values for this configuration, which go to
					// the full-collection and partial readers and to every reader through
					// DefaultProps.
					isobjecttype = StaticFuncs.GetIsObjectType(_BusinessCore, ConfigName, out props);
					if (isobjecttype == null)
						throw new EISObjectTypeNotExists(ConfigName);
					RecordCounts recordCounts;
					// Counts accumulate per object type in the user data, so repeated imports of
					// the same type share one counter.
					if ((_UserData != null) && (_UserData.RecordCounts != null))
					{
						// EnsureObjectType creates the per-type entry on first use so the indexer
						// below always finds it.
						_UserData.RecordCounts.EnsureObjectType(isobjecttype.IDISObjectType);
						recordCounts = _UserData.RecordCounts[isobjecttype.IDISObjectType];
					}
					else
						recordCounts = new RecordCounts();
					_RecordCounts = recordCounts;
					// Must run before the transform, SetDocumentMode and getChildNodesCount, which
					// all read _Data.
					loadDataDocument();
					// The transform must run before SetDocumentMode, which reads Mode and
					// ImportType from the transformed root.
					if (_XslTransformFile != string.Empty)
						TransformXml();

					SetDocumentMode(ExchConfig);

					// Fixed before the BIND_CHANGES downgrade below and true only for ALL.
					_BusinessCore.IsAllImportMode = (_Mode == EnumImportMode.ALL);

					// The pre-import hook runs after the document is loaded and the mode is known,
					// but before any reader reads the database.
					if (ExchConfig != null && ExchConfig.PreImport)
						LoadPreImportMethod(ExchConfig);

					IObjectReader reader = null;
					string collRootNode = this.CollectionRootNode;
					if (string.IsNullOrEmpty(collRootNode))
						collRootNode = this.ActionName;
					// Counted before the reader is chosen because change-mode picks its reader by
					// this number.
					int childNodesCount = getChildNodesCount();
					switch (Mode)
					{
						case EnumImportMode.ALL:
							_BusinessCore.ExchangeAllMode = true;
							// Full-collection reader over the type's database objects; records it
							// returns that the source lacks become deletion candidates in the
							// compare pass.
							reader = new AllItemsReaderForImport(isobjecttype.PrimaryKey, MoreCollectionsInXML, collRootNode, _BusinessCore, Data, props);
							break;
						case EnumImportMode.CHANGES:
							// Chooses between the batch, per-record, partial and full-collection
							// readers by object type, the BatchChangeReaderEnabled flag and the
							// record count.
							reader = createItemsReaderForChanges(isobjecttype, props, childNodesCount);
							break;
						case EnumImportMode.BIND:
							// The bind reader is the only one given the exchange configuration; it
							// gets no default properties in its constructor, only through
							// DefaultProps below.
							reader = new BindItemsReaderForImport(isobjecttype.PrimaryKey, MoreCollectionsInXML, collRootNode, _BusinessCore, Data, ExchConfig);
							break;
						case EnumImportMode.BIND_CHANGES:
							
							// Small bind-change batches are treated as plain changes, and the mode
							// switch also changes how getExternalID and the main loop behave.
							if (childNodesCount < this.GetChangeReaderLimitCount(this._UserData))
							{
								reader = new ChangeItemReader(isobjecttype.PrimaryKey, MoreCollectionsInXML, collRootNode, _BusinessCore, Data);
								_Mode = EnumImportMode.CHANGES;
								_BusinessCore.ExchangeAllMode = false;
							}
							else
								reader = new BindItemsReaderForImport(isobjecttype.PrimaryKey, MoreCollectionsInXML, collRootNode, _BusinessCore, Data, ExchConfig);
							break;
					}
					// Paging applies only to the full-collection reader; the bind reader derives
					// from it and is excluded.
					if (reader is AllItemsReaderForImport && !(reader is BindItemsReaderForImport))
					{
						if (this._UserData != null && this._UserData.ActionParams != null &&
							this._UserData.ActionParams.ContainsKey("ImportPagingEnabled") && this._UserData.ActionParams["ImportPagingEnabled"] is Boolean)
						{
							// Only a boxed bool counts; a false value leaves PagingEnabled as the
							// reader set it, and the _PagingEnabled check below can still turn it
							// on.
							bool importPagingEnabled = (bool)this._UserData.ActionParams["ImportPagingEnabled"];
							if (importPagingEnabled)
								(reader as AllItemsReaderForImport).PagingEnabled = true;
						}
						if (this._PagingEnabled)
							(reader as AllItemsReaderForImport).PagingEnabled = true;
					}

					// Set before ReadObjectInfo, which builds the identity table and object list
					// that ImportData walks; the read-identities handler is attached only around
					// that call.
					reader.DefaultProps = props;
					(reader as IImportItems).OnReadIdentities += new Quaretix.InShop.DataExchange.ReadIdentities(CatchReadIdentities);
					(reader as IImportItems).ReadObjectInfo(DuplicateNodesMergeMode);
					(reader as IImportItems).OnReadIdentities -= new Quaretix.InShop.DataExchange.ReadIdentities(CatchReadIdentities);
					// Object caching is enabled for PRODUCTPROPERTIES, and for product imports
					// with a fixed set of lookup types only.
					_BusinessCore.ISObjectCachingEnabled = _BusinessCore.ISObjectCachingEnabled || _ActionName.ToUpper() == "PRODUCTPROPERTIES";
					if (!_BusinessCore.ISObjectCachingEnabled && isobjecttype.IDISObjectType == (int)ISObjectTypeEnum.PRODUCT)
					{
						_BusinessCore.ISObjectCachingEnabled = true;
						// During a product import only these five lookup types are cached, unless
						// caching was already on from elsewhere.
						_BusinessCore.CacheableISObjects = new Type[] { typeof(Language), typeof(Currency), typeof(PriceList), typeof(Quaretix.InShop.BusinessLayer.Property), typeof(Storeroom) };
					}
					// Counters are reset so the hit ratio logged below covers this import alone.
					_BusinessCore.ResetContainerCounter();
					EnumFinishState res = ImportData(reader, recordCounts);
					if (res == EnumFinishState.CANCELLED)
						_cancelled = true;
					// The document is released before caches are cleared; on an exception neither
					// happens, since there is no finally for them.
					releaseDataDocument();
					if (_BusinessCore.ISObjectCachingEnabled)
					{
						// Hit ratio as a percentage, e.g. 300 hits in 400 gets give 75.0; it stays
						// 0 when nothing was fetched, which keeps the division away from zero.
						double ratio = 0;
						if (_BusinessCore.ContainerGetCount > 0)
							ratio = (((double)100) * _BusinessCore.ContainerHitCount) / _BusinessCore.ContainerGetCount;
						DebugLog(String.Format("ISObjectCaching - count of get: {0}, count of hit: {1}, success ratio: {2:f1}%", _BusinessCore.ContainerGetCount, _BusinessCore.ContainerHitCount, ratio));
					}
					// Caching is switched off again so the next import decides from scratch, and
					// the object container and manufacturer cache are emptied with it.
					_BusinessCore.ISObjectCachingEnabled = false;
					_BusinessCore.ClearContainer();
					_BusinessCore.ClearManufacturerCache();
					_BusinessCore.CanUseManufacturerCache = false;
					return res;
				}
			}
			finally
			{
				// Saved only when this call started the profiler and it is still active; the
				// finally runs even when the import throws.
				if (profilerIsLaunchedInCode && Profiler.IsActive)
				{
					string sPath = System.IO.Path.GetTempPath();
					// The file name keeps the caller's casing, e.g. configuration "actiondiscount"
					// starts the profiler and writes profile_import_actiondiscount.txt.
					string sFilePath = System.IO.Path.Combine(sPath, "profile_import_" + ConfigName + ".txt");
					Profiler.Save(sFilePath);
					Profiler.Stop();
				}
			}
		}

		/// <summary>
		/// Spusteni importu v asynchronním režimu
		/// </summary>
		/// <param name="ConfigName"></param>
		/// <returns></returns>
		public async Task<EnumFinishState> ImportAsync(string ConfigName)
		{
			// Unlike Import, the profiler is never started here, and the profile scope wraps the
			// whole call including the finally.
			using (Profiler.Profile(this))
			{
				// Cleared in the finally below even when the import throws.
				this._BusinessCore.IsAsyncAction = true;
				try
				{
					// Enabled only for the PRODUCT configuration, compared after upper-casing, so
					// "product" qualifies; it is switched off again after the run.
					_BusinessCore.CanUseManufacturerCache = (ConfigName.ToUpper() == "PRODUCT");
					_ConfigName = ConfigName;
					_BusinessCore.IsImport = true;
					if (_cancelled)
						return EnumFinishState.SKIPPED;
					if (OnInitAction != null)
						OnInitAction(-1);
					List<DefaultProps> props = null;
					isobjecttype = StaticFuncs.GetIsObjectType(_BusinessCore, ConfigName, out props);
					if (isobjecttype == null)
						throw new EISObjectTypeNotExists(ConfigName);
					RecordCounts recordCounts;
					if ((_UserData != null) && (_UserData.RecordCounts != null))
					{
						_UserData.RecordCounts.EnsureObjectType(isobjecttype.IDISObjectType);
						recordCounts = _UserData.RecordCounts[isobjecttype.IDISObjectType];
					}
					else
						recordCounts = new RecordCounts();
					_RecordCounts = recordCounts;
					// The holder loads asynchronously; the XSL transform below still runs
					// synchronously on the loaded document.
					await loadDataDocumentAsync();
					if (_XslTransformFile != string.Empty)
						TransformXml();
					SetDocumentMode(ExchConfig);
					_BusinessCore.IsAllImportMode = (_Mode == EnumImportMode.ALL);
					if (ExchConfig != null && ExchConfig.PreImport)
						LoadPreImportMethod(ExchConfig);
					IObjectReader reader = null;
					string collRootNode = this.CollectionRootNode;
					if (string.IsNullOrEmpty(collRootNode))
						collRootNode = this.ActionName;
					// Awaited because the holder may have to read its record list before it can
					// count it.
					int childNodesCount = await getChildNodesCountAsync();
					switch (Mode)
					{
						case EnumImportMode.ALL:
							_BusinessCore.ExchangeAllMode = true;
							reader = new AllItemsReaderForImport(isobjecttype.PrimaryKey, MoreCollectionsInXML, collRootNode, _BusinessCore, Data, props);
							break;
						case EnumImportMode.CHANGES:
							reader = createItemsReaderForChanges(isobjecttype, props, childNodesCount);
							break;
						case EnumImportMode.BIND:
							reader = new BindItemsReaderForImport(isobjecttype.PrimaryKey, MoreCollectionsInXML, collRootNode, _BusinessCore, Data, ExchConfig);
							break;
						case EnumImportMode.BIND_CHANGES:
							// Same downgrade as in Import: below the limit the per-record reader
							// is used and the mode becomes CHANGES.
							if (childNodesCount < this.GetChangeReaderLimitCount(this._UserData))
							{
								reader = new ChangeItemReader(isobjecttype.PrimaryKey, MoreCollectionsInXML, collRootNode, _BusinessCore, Data);
								_Mode = EnumImportMode.CHANGES;
								_BusinessCore.ExchangeAllMode = false;
							}
							else
								reader = new BindItemsReaderForImport(isobjecttype.PrimaryKey, MoreCollectionsInXML, collRootNode, _BusinessCore, Data, ExchConfig);
							break;
					}
					if (reader is AllItemsReaderForImport && !(reader is BindItemsReaderForImport))
					{
						if (this._UserData != null && this._UserData.ActionParams != null &&
							this._UserData.ActionParams.ContainsKey("ImportPagingEnabled") && this._UserData.ActionParams["ImportPagingEnabled"] is Boolean)
						{
							bool importPagingEnabled = (bool)this._UserData.ActionParams["ImportPagingEnabled"];
							if (importPagingEnabled)
								(reader as AllItemsReaderForImport).PagingEnabled = true;
						}
						if (this._PagingEnabled)
							(reader as AllItemsReaderForImport).PagingEnabled = true;
					}
					reader.DefaultProps = props;
					(reader as IImportItems).OnReadIdentities += new Quaretix.InShop.DataExchange.ReadIdentities(CatchReadIdentities);
					await (reader as IImportItems).ReadObjectInfoAsync(DuplicateNodesMergeMode);
					(reader as IImportItems).OnReadIdentities -= new Quaretix.InShop.DataExchange.ReadIdentities(CatchReadIdentities);
					_BusinessCore.ISObjectCachingEnabled = _BusinessCore.ISObjectCachingEnabled || _ActionName.ToUpper() == "PRODUCTPROPERTIES";
					if (!_BusinessCore.ISObjectCachingEnabled && isobjecttype.IDISObjectType == (int)ISObjectTypeEnum.PRODUCT)
					{
						_BusinessCore.ISObjectCachingEnabled = true;
						_BusinessCore.CacheableISObjects = new Type[] { typeof(Language), typeof(Currency), typeof(PriceList), typeof(Quaretix.InShop.BusinessLayer.Property), typeof(Storeroom) };
					}
					_BusinessCore.ResetContainerCounter();
					// Unlike ImportData, this pass can hand change batches to a cloned core to
					// write in the background in server mode.
					EnumFinishState res = await ImportDataAsync(reader, recordCounts);
					if (res == EnumFinishState.CANCELLED)
						_cancelled = true;
					releaseDataDocument();
					if (_BusinessCore.ISObjectCachingEnabled)
					{
						double ratio = 0;
						if (_BusinessCore.ContainerGetCount > 0)
							ratio = (((double)100) * _BusinessCore.ContainerHitCount) / _BusinessCore.ContainerGetCount;
						DebugLog(String.Format("ISObjectCaching - count of get: {0}, count of hit: {1}, success ratio: {2:f1}%", _BusinessCore.ContainerGetCount, _BusinessCore.ContainerHitCount, ratio));
					}
					_BusinessCore.ISObjectCachingEnabled = false;
					_BusinessCore.ClearContainer();
					_BusinessCore.ClearManufacturerCache();
					_BusinessCore.CanUseManufacturerCache = false;
					return res;
				}
				finally 
				{
					this._BusinessCore.IsAsyncAction = false;
				}
			}
		}

		/// <summary>
		/// Products with the batch reader enabled always use it; otherwise below the limit the
		/// change reader is used, and above it a full or partial collection reader.
		/// </summary>
		private IObjectReader createItemsReaderForChanges(ISObjectType isObjectType, List<DefaultProps> props, int childNodesCount)
		{
			IObjectReader reader;
			string collRootNode = this.CollectionRootNode;
			if (string.IsNullOrEmpty(collRootNode))
				collRootNode = this.ActionName;
			// The batch reader takes the type ID rather than the primary key and is used whatever
			// the record count.
			if (isObjectType.IDISObjectType == (int)ISObjectTypeEnum.PRODUCT && this.BatchChangeReaderEnabled)
			{
				reader = new BatchChangeItemReader(isObjectType.IDISObjectType, MoreCollectionsInXML, collRootNode, _BusinessCore, Data);
			}
			else
				if (childNodesCount < this.GetChangeReaderLimitCount(this._UserData))
			{
				// Per-record reader below the limit, e.g. 999 records with the default limit of
				// 1000 use it, while exactly 1000 go to a collection reader.
				reader = new ChangeItemReader(isObjectType.PrimaryKey, MoreCollectionsInXML, collRootNode, _BusinessCore, Data);
				_BusinessCore.ExchangeAllMode = false;
			}
			else
			{
				if (isObjectType.IDISObjectType == (int)ISObjectTypeEnum.PRODUCTPROPERTYASSOC)
				{
					// Product-property associations above the limit use the partial reader.
					reader = new PartialItemsReaderForImport(isObjectType.PrimaryKey, _BusinessCore, Data, props);
				}
				else
					reader = new AllItemsReaderForImport(isObjectType.PrimaryKey, MoreCollectionsInXML, collRootNode, _BusinessCore, Data, props);
			}
			return reader;
		}

		/// <summary>
		/// Empty means no transform; any other value makes loadDataDocument build a plain
		/// XmlDocument and Import call TransformXml before SetDocumentMode.
		/// </summary>
		private string _XslTransformFile = string.Empty;

		public string XslTransformFile
		{
			get { return _XslTransformFile; }
			set { this._XslTransformFile = value; }
		}

		/// <summary>
		/// Transforms the loaded document and reloads it from the transformed output in memory.
		/// </summary>
		private void TransformXml()
		{
			// The stylesheet is loaded and compiled on every call; nothing is kept between
			// imports.
			XslCompiledTransform xslt = new XslCompiledTransform();
			xslt.Load(this._XslTransformFile);
			MemoryStream ms = new MemoryStream();
			// The writer targets the memory stream, so the transformed output stays in memory.
			XmlTextWriter writer = new XmlTextWriter(ms, null);
			// Reads from the already loaded _Data; the result is written into the stream, not into
			// _Data.
			xslt.Transform(this._Data, writer);
			// Flush pushes buffered output into the stream before it is rewound.
			writer.Flush();
			// Rewound so the load below reads from the first byte rather than from the end of what
			// was written.
			ms.Position = 0;
			// Reads the stream from the start of what the writer has written.
			_Data.Load(writer.BaseStream);

			// Closing the writer also closes the memory stream, after the load has read it.
			writer.Close();
		}

		/// <summary>
		/// Used as the collection root default, in log lines and in every error record; the
		/// ACTIONDISCOUNT check compares it with exact case, the PRODUCTPROPERTIES check after
		/// upper-casing.
		/// </summary>
		private string _ActionName;
		/// <summary>
		/// Nazev akce pouzivane v importu.
		/// </summary>
		public string ActionName
		{
			get { return _ActionName; }
			set { this._ActionName = value; }
		}

		/// <summary>
		/// Supplies the root item passed to every LoadFromXml and ClearCollections call, the
		/// ImportType fallback and the pre-import hook settings.
		/// </summary>
		private ExchConfig _config;

		public ExchConfig ExchConfig
		{
			get { return _config; }
			set { _config = value; }
		}

		private EnumLocalImportVersionRule _LocalRule;

		public EnumLocalImportVersionRule localRule
		{
			get { return _LocalRule; }
			set { _LocalRule = value; }
		}

		private EnumServerImportVersionRule _ServerRule;

		public EnumServerImportVersionRule ServerRule
		{
			get { return _ServerRule; }
			set { _ServerRule = value; }
		}

		/// <summary>
		/// Filled during both passes when CreatePictureList and AddToPictureListEnabled are both
		/// set; the importer does not clear it, so it accumulates across imports on one instance.
		/// </summary>
		private List<PictureInfo> _PicturesInfos = new List<PictureInfo>();
		public List<PictureInfo> PicturesInfos
		{
			get
			{
				return this._PicturesInfos;
			}
		}

		/// <summary>
		/// Takes effect only together with AddToPictureListEnabled; either flag alone adds nothing
		/// to the list.
		/// </summary>
		private bool _CreatePictureList;

		public bool CreatePictureList
		{
			get { return _CreatePictureList; }
			set { _CreatePictureList = value; }
		}

		private bool _AddToPictureListEnabled;

		public bool AddToPictureListEnabled
		{
			get { return _AddToPictureListEnabled; }
			set { _AddToPictureListEnabled = value; }
		}

		/// <summary>
		/// File paths are rewritten before the picture list is built only when FileDirectory is
		/// set; entries with an empty path are skipped.
		/// </summary>
		private void InsertPictureInfo(BaseBusinessObject busObject)
		{
			// The profile scope is named after the concrete object type, so picture handling is
			// timed per type.
			using (Profiler.Profile(this, null, busObject.GetType().Name))
			{
				PictureInfo[] infos = busObject.GetPictureInfos();
				if (!string.IsNullOrEmpty(_FileDirectory))
					busObject.ReUpdateFilePaths(_FileDirectory);
				if (infos != null)
				{
					// Locked because the list is shared and public.
					lock (this._PicturesInfos)
					{
						foreach (PictureInfo info in infos)
						{
							if (info.Path != string.Empty)
							{
								this._PicturesInfos.Add(info);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Null or empty leaves object file paths as they are.
		/// </summary>
		private string _FileDirectory = null;
		/// <summary>
		/// Adresář, podle kterého se aktualizují cesty k souborům importovaných objektů.
		/// </summary>
		public string FileDirectory
		{
			get { return _FileDirectory; }
			set { this._FileDirectory = value; }
		}
		/// <summary>
		/// Povoleni importu duplicitního CN z různých skladů.
		/// </summary>
		public bool AllowDuplicateCatalogueNumberFromDifferentStorerooms { get; set; }

		/// <summary>
		/// Lives as long as this importer, so a duplicate merged in one import is known to later
		/// imports on the same instance.
		/// </summary>
		private DuplicateCatalogueNumberTable _DuplicateCatalogueNumbers;

		/// <summary>
		/// Created on first use; the _DuplicateCatalogueNumbers field stays null until a duplicate
		/// is recorded, which the product checks test directly.
		/// </summary>
		private DuplicateCatalogueNumberTable DuplicateCatalogueNumbers
		{
			get
			{
				if (_DuplicateCatalogueNumbers == null)
					_DuplicateCatalogueNumbers = new DuplicateCatalogueNumberTable();
				return _DuplicateCatalogueNumbers;
			}
		}
		/// <summary>
		/// When set, records about to be updated call DisableChangeMark before their load or save,
		/// in every mode.
		/// </summary>
		public bool DisableChangeMark { get; set; }

		/// <summary>
		/// Filled from OrderMissingException chains by the synchronous compare pass; the async pass
		/// only adds the order UID to the logged identity.
		/// </summary>
		public SearchEngines.SearchEngineSettings.UniqueList MissingOrderUIDs = new SearchEngines.SearchEngineSettings.UniqueList();

		/// <summary>
		/// Second log target: written by the async one-argument DebugLog and by both error
		/// overloads, next to the business core's logger.
		/// </summary>
		public ILogger Logger { get; set; }
		/// <summary>
		/// Zpusob, jakým se budou při importu slučovat záznamy s duplicitním externím ID v rámci jednoho Xml.
		/// </summary>
		public DuplicateXmlRecordMergeMode DuplicateNodesMergeMode { get; set; } = DuplicateXmlRecordMergeMode.MergeInShops;
		/// <summary>
		/// Passed unchanged to every reader and to the document holder, except the partial reader,
		/// which takes no such argument.
		/// </summary>
		public bool MoreCollectionsInXML { get; set; }
		/// <summary>
		/// Name of the element holding the records; null or empty falls back to ActionName
		/// everywhere it is read.
		/// </summary>
		public string CollectionRootNode { get; set; }
		/// <summary>
		/// Preloaded document; when set, loadDataDocument uses it as it is and DataFile is not
		/// read.
		/// </summary>
		public XmlDocument XmlDocument { get; set; }
		/// <summary>
		/// Values above 0 turn on progress rows and failed-item rows in the import action tables.
		/// </summary>
		public long ImportActionIDForDBLogging { get; set; }
		/// <summary>
		/// Polled at fixed steps of 20 rather than per record, so an abort takes effect within
		/// about 20 records.
		/// </summary>
		public IAbortRequest AbortRequest { get; set; }
		/// <summary>
		/// Cleared after the first product import; duplicate lookups in DoBeforeImportProduct run
		/// only from the second one on.
		/// </summary>
		private bool IsFirstProductImport = true;
		/// <summary>
		/// Writes only to the business core's logger; the Logger property is used by the async and
		/// error overloads, not by this one.
		/// </summary>
		private void DebugLog(string line)
		{
			if (_BusinessCore.Logger != null)
				_BusinessCore.Logger.Write(line);
		}
		/// <summary>
		/// Unlike the sync one-argument DebugLog, this also writes to Logger.
		/// </summary>
		private async Task DebugLogAsync(string line)
		{
			if (_BusinessCore.Logger != null)
				await _BusinessCore.Logger.WriteAsync(line);
			if (Logger != null)
				Logger.Write(line);
		}
		/// <summary>
		/// Error overload: logs the exception to both the core's logger and Logger.
		/// </summary>
		private void DebugLog(string line, Exception e)
		{
			if (_BusinessCore.Logger != null)
				_BusinessCore.Logger.LogError(line, e);
			if (Logger != null)
				Logger.Write(line, e);
		}
		private async Task DebugLogAsync(string line, Exception e)
		{
			if (_BusinessCore.Logger != null)
				await _BusinessCore.Logger.LogErrorAsync(line, e);
			if (Logger != null)
				Logger.Write(line, e);
		}

		/// <summary>
		/// Two passes: database objects against the source identities (update, ignore or delete),
		/// then leftover source nodes as inserts, then retries of category-missing and failed
		/// objects.
		/// </summary>
		private EnumFinishState ImportData(IObjectReader dataReader, RecordCounts recordCounts)
		{
			// Stays UNDEFINED until an error sets WITHERRORS; the end of the method turns
			// UNDEFINED into SUCCESS.
			EnumFinishState RetVal = EnumFinishState.UNDEFINED;
			BaseBusinessObject o;
			// Last identity handled in the compare pass; the insert pass still reads it after each
			// identity to release its node.
			BaseObjectInfo info = null;
			bool Cancel = false;
			// Running step count over both passes: one per database record, one more when it is
			// matched or blocked by InsertDisabled with a source record, and one per insert; e.g.
			// 10 database records with 6 matches plus 4 inserts give 20.
			int position = 0;

			// Source identities keyed by lower-case external ID, filled by ReadObjectInfo before
			// this call.
			System.Collections.Hashtable identities = (dataReader as IImportItems).IDs;

			// The cache is replaced with a disabled empty one for the rest of the import, and is
			// not restored.
			if (_BusinessCore.Cache.Enabled)
			{
				//Solution: vytvořit prazdnou CacheManager
				_BusinessCore.Cache = new CacheManager("CacheEmpty", "CacheEmpty");
				_BusinessCore.Cache.Enabled = false;
			}

			DebugLog("ImportData START: Action=" + ActionName + ", dataReader.count=" + dataReader.Count.ToString() + ", identities.Count=" + identities.Count.ToString());

			if (OnInitActionCount != null)
				OnInitActionCount(dataReader.Count + identities.Count);

			if (OnInitCompare != null)
				OnInitCompare(dataReader.Count, out Cancel);
			// A cancel here returns before anything is written or counted.
			if (Cancel)
				return EnumFinishState.CANCELLED;

			if (dataReader.Collection != null)
				DebugLog("  UsedQuery: " + dataReader.Collection.UsedQuery);

			// Snapshot taken once; getIsObjectEditedNow compares creation and change times with it
			// to tell a real edit from an untouched record.
			DateTime importStart = DateTime.Now;
			RecordCounts currentCounter;
			// Without an outer counter the local one is used for both; otherwise a child counter
			// holds per-run numbers.
			if (recordCounts == null)
			{
				recordCounts = new RecordCounts();
				currentCounter = recordCounts;
			}
			else
			{
				recordCounts.ChildCounter = new RecordCounts();
				currentCounter = recordCounts.ChildCounter;
			}
			recordCounts.ResetCurrent();
			// Starts at the number of source identities and drops by one per match, leaving the
			// expected insert count for OnInitAdd; e.g. 60 identities with 45 matches leave 15.
			int newcount = identities.Count;
			// Database object count; the compare pass uses it to detect the last record for
			// progress, and it is reused for the identity count before the insert pass.
			int c = dataReader.Count;
			bool isFirstImport = false;
			// Only the first run on a shared counter sets totals; later runs count existing and
			// unchanged into the child counter.
			if (recordCounts.TotalCountInFile == 0)
			{
				recordCounts.TotalCountInFile = identities.Count;
				recordCounts.OriginalCountInDB = c;
				isFirstImport = true;
			}
			bool isPaging = false;
			if (dataReader is AllItemsReader)
			{
				// Only the full-collection readers can page; every other reader leaves isPaging
				// false and no delete queues are created.
				isPaging = ((AllItemsReader)dataReader).PagingEnabled;
			}
			int successUpdated = 0;
			int successAdded = 0;
			DateTime LastPositionUpdatedTime = DateTime.Now;
			List<BaseObjectDataInfo> deleteList = null;
			List<ISObjectBase> deleteList2 = null;
			// Deletes are queued when paging so rows under the paged reader are not removed during
			// the loop.
			if (isPaging)
			{
				deleteList = new List<BaseObjectDataInfo>();
				deleteList2 = new List<ISObjectBase>();
			}

			// Objects whose save failed for a reason that may clear later; each is saved once
			// more, without reloading XML, after the insert pass.
			List<BaseBusinessObject> problematicobjects = new List<BaseBusinessObject>();

			// Objects to load again from the same XML node after the insert pass, when the
			// products or categories they refer to may exist.
			List<Tuple<BaseBusinessObject, XmlNode>> reloadObjects = new List<Tuple<BaseBusinessObject, XmlNode>>();
			string cntQuery = string.Empty;
			if (dataReader is AllItemsReader)
			{
				AllItemsReader aiReader = dataReader as AllItemsReader;
				// Kept only for the diagnostic message thrown when the reader returns null.
				cntQuery = aiReader.Collection.UsedQuery;
			}
			// Product imports turn on the duplicate catalogue number handling, the main storeroom
			// lookup and the deferred retries for references between products.
			bool isProductImport = ((int)ISObjectTypeEnum.PRODUCT) == isobjecttype.IDISObjectType;
			int IDMainStoreroom = 0;
			Storeroom mainStoreroom = null;
			if (isProductImport)
			{
				// Looked up once per import; with no main storeroom the ID stays 0, and since
				// duplicate entries need a storeroom above 0, none is ever treated as main.
				mainStoreroom = _BusinessCore.GetMainStoreroom();
				if (mainStoreroom != null)
					IDMainStoreroom = mainStoreroom.IDStoreroom;
			}

			// Created on the first unresolved duplicate catalogue number;
			// ResolveCircularReferences runs before the retries and FinalizeCircularReferences
			// after them.
			CircularProductsUpdateResolver duplicateProductsResolver = null;

			// Compare pass over the database objects the reader returns; each is matched by
			// external ID against the source identities.
			for (int i = 0; i < dataReader.Count; i++)
			{
				// One tracer entry per record, closed by FinishTracer in the finally and flushed
				// after a normal iteration.
				_BusinessCore.WriteTracer("ImportData", ActionName, i.ToString());
				bool ignoredRecord = false;
				bool loadFromXmlDisabled = false;
				position++;
				try
				{
					// Abort is checked about every 20 positions to keep the check cheap; a match
					// advances position by 2, so the position before a multiple of 20 counts too.
					if ((AbortRequest != null) && ((position % 20) == 0 || (position + 1) % 20 == 0))
					{
						if (AbortRequest.IsAbortRequested())
							return EnumFinishState.CANCELLED;
					}
					o = dataReader.GetObject(i);
					if (o == null)
					{
						string lastUsedQuery = string.Empty;
						if (dataReader is AllItemsReader)
						{
							AllItemsReader aiReader = dataReader as AllItemsReader;
							lastUsedQuery = aiReader.Collection.UsedQuery;
						}
						int deleteListCount = -1;
						if (deleteList != null)
							deleteListCount = deleteList.Count;
						// A null object means the reader's count and content disagree; the message
						// carries the queries for diagnosis.
						throw new NullReferenceException("Objekt vraceny DataReaderem je NULL. isPaging=" + isPaging.ToString() + ", Count=" + dataReader.Count.ToString() + ", Index=" + i.ToString() + ", Deleted count=" + recordCounts.DeletedCount.ToString() + ", DeleteList.Count=" + deleteListCount.ToString() + "\n  - CountQuery: " + cntQuery + "\n\n  - Last used query: " + lastUsedQuery + "\n");
					}
					EnumSaveState recordAction = EnumSaveState.UNCHANGED;
					bool recordWasAlreadyEdited = false;
					// Called before SetInitProps and before any load, so the object is ready for
					// changes whichever branch it takes.
					o.PrepareForUpdate();
					if (o is ISObjectBase)
						StaticFuncs.SetInitProps(_BusinessCore, _ConfigName, o as ISObjectBase);
					string externalid;
					externalid = getExternalID(o);
					// Identities are keyed by lowercase external ID, so matching is
					// case-insensitive.
					string lExternalID = externalid.ToLower();
					DebugLog("- importing object uid=" + externalid);
					// IsInserted means the reader produced a new, unsaved object; the duplicate
					// check may change this local copy without touching the object.
					bool isInsert = o.IsInserted;
					BaseObjectInfo currentIdentityInXML = null;
					if (identities.ContainsKey(lExternalID))
						currentIdentityInXML = identities[lExternalID] as BaseObjectInfo;
					// The duplicate check runs only for inserts or records present in the source;
					// it may skip the record, skip loading, or substitute an existing product.
					if (AllowDuplicateCatalogueNumberFromDifferentStorerooms & isProductImport && (isInsert || currentIdentityInXML != null))
					{
						// Example: an existing product whose source record names another storeroom
						// and carries AMOUNTINSTORE 12 gets that amount for that storeroom and is
						// only saved, not loaded.
						BeforeImportProductResult beforeImportResult = DoBeforeImportProduct(o as Product, currentIdentityInXML, mainStoreroom);
						if (beforeImportResult.IsChange)
						{
							ignoredRecord = beforeImportResult.IgnoredRecord;
							isInsert = beforeImportResult.IsInsert;
							loadFromXmlDisabled = beforeImportResult.LoadFromXmlDisabled;
							if (beforeImportResult.ReplaceByProduct != null)
								o = beforeImportResult.ReplaceByProduct;
						}
					}
					// Uses the possibly updated isInsert, so a record redirected to a stored
					// product is no longer blocked as an insert.
					if ((InsertDisabled) && isInsert)
					{
						if (currentIdentityInXML != null)
						{
							// The node is cleared so the insert pass does not create this record
							// again.
							position++;
							currentIdentityInXML.Node = null;
						}
						DebugLog("  adding disabled, ignoring");
						// Counted in the shared counter on the first run and in the per-run
						// counter on later ones.
						IncIgnoredNewCounter(recordCounts, currentCounter, isFirstImport, EnumSaveState.ADDED, o);
						// A skipped insert is counted as an update for progress reporting.
						successUpdated++;
					}
					else
					{
						XmlNode xmlNode = null;
						try
						{
							if (currentIdentityInXML != null)
							{
								// One fewer to add in the insert pass; newcount is what OnInitAdd
								// receives.
								newcount--;

								position++;
								DebugLog("  externalid found in xml");
								if (!o.IsInserted)
								{
									// Stored objects present on both sides count as existing; new
									// objects from the reader do not.
									IncExistingCounter(recordCounts, currentCounter, isFirstImport);
								}
								recordWasAlreadyEdited = false;
								if (isInsert)
									recordAction = EnumSaveState.ADDED;
								else
								{
									recordAction = EnumSaveState.EDITED;
									// Checked before loading, so it tells whether an earlier
									// import since the core's import start already touched the
									// object.
									recordWasAlreadyEdited = getWasObjectAlreadyEdited(o);
								}
								info = currentIdentityInXML;
								// Kept in xmlNode so an object with a missing product reference or
								// a missing category can be loaded again later from the same node.
								xmlNode = info.Node;
								// With OnlyInsert, existing records are left alone and only new
								// ones are loaded.
								if (!OnlyInsert || o.IsInserted)
								{
									// In bind modes an ISObject is always loaded or saved, while a
									// wrapped object is loaded only if it is already stored; a new
									// wrapped object is only counted as an ignored new record.
									if ((_Mode == EnumImportMode.BIND) || (_Mode == EnumImportMode.BIND_CHANGES))
									{
										if (o is ISObject)
										{
											if (!loadFromXmlDisabled)
												(o as ISObject).LoadFromXml(info.Node as XmlElement, ExchConfig.RootItem);
											else
												o.Save();

											IncUpdateCounter(recordCounts, currentCounter, o, importStart, isFirstImport, recordWasAlreadyEdited, recordAction);
										}
										else
										{
											if (!o.IsInserted)
											{
												// Change marking is suppressed before the load, so
												// the update is not flagged as a change.
												if (DisableChangeMark && o is ISObjectBase)
													((ISObjectBase)o).DisableChangeMark();
												recordAction = EnumSaveState.EDITED;

												if (!loadFromXmlDisabled)
													(o as ISObjectBase).LoadFromXml(info.Node as XmlElement, ExchConfig.RootItem);
												else
													o.Save();

												if (CreatePictureList && AddToPictureListEnabled)
													InsertPictureInfo(o);
												IncUpdateCounter(recordCounts, currentCounter, o, importStart, isFirstImport, recordWasAlreadyEdited, recordAction);
											}
											else
											{
												// A new wrapped object is neither loaded nor saved
												// in a bind mode; only the ignored-new counter
												// moves.
												recordCounts.IncIgnoredNewCount();
											}
										}
										// Released after the load; the node is still held in
										// xmlNode for any later retry.
										info.releaseNode();
										if (recordAction == EnumSaveState.ADDED)
											successAdded++;
										else
											successUpdated++;
									}
									else
									{
										bool isNew = false;
										info = currentIdentityInXML;
										if (o.IsInserted)
										{
											if (!ignoredRecord)
											{
												DebugLog("  adding new record: " + externalid);
												// New objects get their default values before the
												// XML is applied, so values from the source override
												// the defaults.
												o.PrefillValues();
												isNew = true;
												recordAction = EnumSaveState.ADDED;
											}
											else
											{
												DebugLog("  adding new record is ignored: " + externalid);
												recordAction = EnumSaveState.UNCHANGED;
											}
										}
										else
										{
											DebugLog("  editing record: " + externalid);
											recordAction = EnumSaveState.EDITED;
											if (DisableChangeMark && o is ISObjectBase)
												((ISObjectBase)o).DisableChangeMark();
										}
										if (_Mode != EnumImportMode.BIND && !(_Mode == EnumImportMode.BIND_CHANGES))
										{
											// An ignored record is neither loaded nor saved, and a
											// queued deletion below also clears this flag.
											bool canLoad = !ignoredRecord;
											if (isPaging && (_Mode == EnumImportMode.CHANGES))
											{
												// In paged change-mode a Deleted attribute queues
												// the record for deletion after the loop instead of
												// loading it.
												if (info.Node.Attributes["Deleted"] != null)
												{
													// BoolFromString interprets the attribute text; a
													// false value loads the record normally.
													bool isDeleting = info.Node.Attributes["Deleted"].Value.BoolFromString();
													if (isDeleting && (o is ISObjectBase))
													{
														canLoad = false;
														lock (deleteList)
														{
															// Queued with its identity; the deletion and its
															// counting run after the compare pass.
															deleteList.Add(new BaseObjectDataInfo(info, o as ISObjectBase));
														}
													}
												}
											}
											if (canLoad)
											{
												if (!loadFromXmlDisabled)
												{
													DebugLog("  calling LoadFromXml");
													// Loads the record's values into the object under
													// the configuration's root item.
													o.LoadFromXml(info.Node as XmlElement, ExchConfig.RootItem);
													DebugLog("  SUCCESS LoadFromXml");
												}
												else
												{
													o.Save();
												}
												if (CreatePictureList && AddToPictureListEnabled)
													InsertPictureInfo(o);
											}
										}
										info.releaseNode();
										// Ignored records add to neither success counter; all
										// others count as added or updated by their action.
										if (recordAction == EnumSaveState.ADDED)
											successAdded++;
										else
											if (!ignoredRecord)
											successUpdated++;
										if (!ignoredRecord)
											IncUpdateCounter(recordCounts, currentCounter, o, importStart, isFirstImport, recordWasAlreadyEdited, recordAction);
										else
											recordCounts.IncIgnoredNewCount();
									}
								}
								else
								{
									// With OnlyInsert an existing record counts as an ignored
									// edit, and its node is released unchanged.
									recordCounts.IncIgnoredEditingCount();
									DebugLog("  editing disabled, record ignored: " + externalid);
									// The same identity as currentIdentityInXML, looked up again
									// by its lower-case key.
									info = identities[lExternalID] as BaseObjectInfo;
									info.releaseNode();
								}
								// The protocol identity built here is never used.
								if (o is ISObjectBase)
								{
									ISObjectBase isb = o as ISObjectBase;
									if (isb.IsUpdateConflictIgnored)
									{
										string pIdent = string.Empty;
										if (o is Product)
										{
											Product p = (Product)o;
											if (string.IsNullOrEmpty(pIdent))
												pIdent = string.Empty;
											else
												pIdent += ", ";
											pIdent += "CatNum='" + p.CatalogueNumber + "'";
										}
									}
								}
							}
							else
							{
								// A database record absent from the source: depending on the flags
								// it is cleared, deleted or ignored.
								recordAction = EnumSaveState.DELETED;
								bool deleted = false;
								bool deleteLater = false;
								if (DeleteDisabled && ClearCollections)
								{
									// Counted only when ClearCollections reports that something
									// was cleared; the record itself stays.
									if (o.ClearCollections(ExchConfig.RootItem))
										recordCounts.IncClearedCount();
								}
								else
				if (!OnlyInsert & !DeleteDisabled)
								{
									// Starts true; a connector, when present, decides per object,
									// configuration, root item and mode.
									bool canDelete = true;
									if (DataConnector != null)
										canDelete = DataConnector.GetCanDeleteItem(o, _ConfigName, ExchConfig.RootItem, (int)this._Mode);
									if (canDelete)
									{
										// Deletion happens only in ALL mode; in other modes, or
										// for built-in objects, the record is counted as an
										// ignored deletion.
										if (_Mode == EnumImportMode.ALL)
										{
											// When the object is an ISObject, its own BuiltIn flag
											// is the one used, since that check runs last.
											bool isBuilt = false;
											if (o is ISObjectBase)
												isBuilt = (o as ISObjectBase).ISObject.BuiltIn;
											if (o is ISObject)
												isBuilt = (o as ISObject).BuiltIn;
											if (!isBuilt)
											{
												canDelete = true;
												ISObject isObject = null;
												if (o is ISObjectBase)
												{
													isObject = (o as ISObjectBase).ISObject;
												}
												else if (o is ISObject)
												{
													isObject = (ISObject)o;
												}
												if (isObject != null)
												{
													// Levels not listed keep canDelete true; the first
													// three allow deletion only in the ENCODING master
													// exchange mode, the last three never.
													switch (isObject.OriginalProtectionLevel)
													{
														case ISObject.EnumProtectionLevel.NoSave:
														case ISObject.EnumProtectionLevel.NoUpdate:
														case ISObject.EnumProtectionLevel.NoUpdateNoDelete:
															// These protection levels are deletable only in the
															// ENCODING master exchange mode.
															if (!_BusinessCore.IsMasterExchangeMode(BusinessCore.EnumMasterMode.ENCODING))
															{
																canDelete = false;
																deleteLater = false;
															}
															break;
														case ISObject.EnumProtectionLevel.NoUpdateNoDeleteForbiddenExchange:
														case ISObject.EnumProtectionLevel.NoDeleteNoSaveNoStamp:
														case ISObject.EnumProtectionLevel.Locked:
															canDelete = false;
															deleteLater = false;
															break;
													}
												}
												// Only wrapped objects can be queued; a plain
												// ISObject is deleted right away even while paging.
												if (canDelete & isPaging & (o is ISObjectBase))
												{
													canDelete = false;
													deleteLater = true;
													lock(deleteList2)
                                                    {
														deleteList2.Add(o as ISObjectBase);
                                                    }
												}
												if (canDelete)
												{
													// Marks the object deleted and persists that with
													// Save; a failure here lands in the catch with the
													// DELETED action.
													o.SignedAsDeleted();
													o.Save();
													deleted = true;
												}
											}
											// Counted for every ALL-mode candidate the connector
											// allowed, whether it was deleted, queued or kept by
											// protection or BuiltIn.
											successUpdated++;
										}
									}
								}
								// A deletion done now counts as deleted; queued ones are counted
								// by the delete loops after the pass; every other case, including
								// protected, built-in and non-ALL modes, counts as an ignored
								// deletion.
								if (deleted)
								{
									recordCounts.IncDeletedCount();
								}
								else if (!deleteLater)
								{
									recordCounts.IncIgnoredDeletingCount();
								}
							}
							ISObjectBase importedObject;
							if ((importedObject = o as ISObjectBase) != null)
							{
								// Missing keys are references the object could not resolve while
								// loading; the object itself was still processed.
								if (importedObject.HasMissingKeys())
								{
									// A product missing a reference to another product is retried
									// after all products exist, so the Product key is dropped
									// here.
									if (isProductImport && importedObject.AllMissingKeys.ContainsKey(typeof(Product)) && xmlNode != null)
									{
										reloadObjects.Add(new Tuple<BaseBusinessObject, XmlNode>(importedObject, xmlNode));
										importedObject.AllMissingKeys.Remove(typeof(Product));
									}
									else
                                    {
										RetVal = EnumFinishState.WITHERRORS;
										// Logged as an incomplete import listing the missing keys
										// per type; the record is not counted as failed.
										WriteMissingKeysForUncompleteImport(importedObject, importedObject.UniqueID);
                                    }
										
								}
							}
						}
						catch (Exception e)
						{
							// Set only when a duplicate catalogue number was merged into the
							// stored product; it then suppresses the retry entry, the error log
							// and the failure count.
							bool ignoreError = false;
							DebugLog("ERROR saving record " + externalid + ": ", e);

							// Products whose category was missing are retried after the inserts.
							if (isProductImport && e.IsExceptionDeep(typeof(ECategoryMissing)))
							{
								lock (reloadObjects)
								{
									// The node captured above is stored so the retry loads the
									// same record; it is null when the record failed before a
									// source node was found.
									reloadObjects.Add(new Tuple<BaseBusinessObject, XmlNode>(o, xmlNode));
								}
							}
							else if (e.ExceptionDeepSearch("EDELETELASTDEPARTMENT"))
							{
								lock (problematicobjects)
								{
									// Retried with a plain Save after the insert pass, when other
									// changes of this import are done.
									problematicobjects.Add(o);
								}
							}
							else if (e.ExceptionDeepSearch("EDELETELASTCATEGORIZATION"))
							{
								lock (problematicobjects)
								{
									problematicobjects.Add(o);
								}
							}
							else if (o is Discount && ActionName == "ACTIONDISCOUNT" && e.ExceptionDeepSearch("DuplicatedStrExternalID"))
							{
								// The existing discount with the same external ID is deleted so
								// the retry can save this one.
								BaseBusinessObject bbo = _BusinessCore.GetISObjectByExternalID(typeof(Discount), externalid, false);
								Discount existingDiscount = bbo as Discount;
								if (existingDiscount != null)
								{
									existingDiscount.SignedAsDeleted();
									existingDiscount.Save();
								}
								lock (problematicobjects)
								{
									problematicobjects.Add(o);
								}
							}
							else if (e.ExceptionDeepSearch("DUPLICATECATALOGUENUMBER"))
							{
								if (o is Product)
								{
									Product catNumSearch = (Product)o;
									try
									{
										// Looks up a draft holding the same catalogue number;
										// EdbItmNotExists below means there is none, and the
										// product then skips both the merge and the resolver.
										Product draftProduct = _BusinessCore.GetDraftProduct(catNumSearch.CatalogueNumber);
										// A draft without an original that holds the catalogue
										// number is deleted so the later save can succeed.
										if (draftProduct != null && draftProduct.ISObject.IsDraft && draftProduct.HasOriginalObject() == false)
										{
											draftProduct.SignedAsDeleted();
											draftProduct.Save();
										}
										else
											//data konfliktu mohou vzniknout pokud mame duplicitní CN ve více skladách.
											if (AllowDuplicateCatalogueNumberFromDifferentStorerooms)
										{
											// Merges the rejected product into the stored one;
											// true means the stored product was saved and the
											// error is dropped.
											ignoreError = DoOnDuplicateCatalogueNumber(catNumSearch, recordCounts);
										}
										// Products that still collide are passed to the resolver,
										// which handles product-to-product link order.
										if (!ignoreError)
										{
											//Potencialni problem s poradim vazby produktu x produktu.
											try
											{
												if (duplicateProductsResolver == null)
													duplicateProductsResolver = new CircularProductsUpdateResolver();
												// Registered so the resolver can settle links
												// between products before the retries save them.
												duplicateProductsResolver.Add(catNumSearch);
											}
											catch (Exception exc)
											{
												// A failure to register is logged, but the product
												// still goes to the retry list below.
												WriteImportError(exc, externalid, ActionName, "CatNo='" + catNumSearch.CatalogueNumber + "'");
											}
										}
									}
									catch (EdbItmNotExists)
									{

									}
								}
								// An unmerged duplicate is retried with the other problematic
								// objects instead of being logged now.
								if (!ignoreError)
								{
									lock (problematicobjects)
									{
										problematicobjects.Add(o);
									}
								}
							}
							else
							{
								// Reader errors flagged breakOnError end the import instead of
								// being logged.
								if ((e is InShop.DataConnectors.EXmlInshopDocumentReader) && (e as EXmlInshopDocumentReader).breakOnError)
								{
									throw;
								}
								else
								{
									RetVal = EnumFinishState.WITHERRORS;
									string pIdent = string.Empty;
									try
									{
										// ProtocolIdentity may throw; the empty catch keeps
										// whatever was built before the failure.
										pIdent = o is ISObjectBase ? (o as ISObjectBase).ProtocolIdentity : externalid;
										if (o is Order && !string.IsNullOrEmpty((o as Order).DocumentNumber))
										{
											pIdent += ", DocNum='" + (o as Order).DocumentNumber + "'";
										}

									}
									catch
									{

									}
									try
									{
										if (e.ExceptionDeepSearch("DUPLICATECATALOGUENUMBER"))
										{
											if (o is Product)
											{
												Product catNumSearch = (Product)o;
												if (string.IsNullOrEmpty(pIdent))
													pIdent = string.Empty;
												else
													pIdent += ", ";
												pIdent += "CatNum='" + catNumSearch.CatalogueNumber + "'";
												try
												{
													Product foundProduct = _BusinessCore.GetProduct(catNumSearch.CatalogueNumber);
													// Appends the UID of the product already holding the
													// number, e.g. CatNum='100-2', Duplicate UID: 'P7'.
													pIdent += ", Duplicate UID: '" + foundProduct.UniqueID + "'";
												}
												catch (EdbItmNotExists)
												{

												}
											}
										}
										else if (e.ExceptionDeepSearch("EACCOUNTALREADYEXISTS"))
										{
											if (o is Account)
											{
												Account a = (Account)o;
												if (string.IsNullOrEmpty(pIdent))
													pIdent = string.Empty;
												else
													pIdent += ", ";
												pIdent += "Login='" + a.Username + "'";
												try
												{
													// Any failure of the account lookup is swallowed and
													// the login alone is reported.
													Account foundAccount = _BusinessCore.GetAccount(a.Username);
													pIdent += ", Duplicate UID: '" + foundAccount.UniqueID + "'";
												}
												catch
												{

												}
											}
										}
										else if (StaticFunctions.ExceptionDeepSearch(e, "DUPLICATEPRICE", false, false, false, false, true, true))
										{

											// Price conflict details come from Exception.Data keys
											// set where the price failed, appended like ",
											// PriceListUID: PL1, MinAmount: 5"; keys that are
											// absent are left out.
											if (e.Data.Contains("PriceListUID"))
											{
												string priceListUID = e.Data["PriceListUID"] as string;
												pIdent += ", PriceListUID: " + priceListUID;
											}
											if (e.Data.Contains("CurrencyUID"))
											{
												string UID = e.Data["CurrencyUID"] as string;
												pIdent += ", CurrencyUID: " + UID;
											}
											if (e.Data.Contains("MinAmount"))
											{
												string minAmount = e.Data["MinAmount"].ToString();
												pIdent += ", MinAmount: " + minAmount;
											}
										}
										else if (StaticFunctions.ExceptionDeepSearch(e, "ORDERMISSINGEXCEPTION", true, false, false, false, true, true))
										{
											IDictionary eData = e.Data;
											Exception e2 = e;
											string orderUID = String.Empty;
											// Walks inner exceptions down to
											// OrderMissingException, keeping the last order UID
											// found on the way.
											while (!(e2 is OrderMissingException) && e2.InnerException != null)
											{
												if (e2.Data.Contains("Order.uid"))
													orderUID = e2.Data["Order.uid"] as string;
												e2 = e2.InnerException;
												eData = e2.Data;
											}
											if (!String.IsNullOrEmpty(orderUID))
											{
												pIdent += ", OrderUID: " + orderUID;
												// Also collected for the caller in MissingOrderUIDs,
												// besides being added to the logged identity.
												MissingOrderUIDs.Add(orderUID);
											}
										}

									}
									catch
									{

									}
									if (!ignoreError)
										WriteImportError(e, externalid, ActionName, pIdent);
								}
							}
							if (info != null)
							{
								info.releaseNode();
							}
							// Counted by the action chosen before the failure: ADDED adds a failed
							// insert, EDITED a failed edit, DELETED a failed delete, and UNCHANGED
							// nothing.
							if (!ignoreError)
								IncFailedCounter(recordCounts, recordAction);
						}

						// Changes are flushed every 100 records to limit the memory held.
						if ((i % 100) == 0)
						{
                            _BusinessCore.WriteChangeObjects();
						}

						//Uvolnění paměti u XML.
						dataReader.ClearItemFromMemory(i);
					}
					// Progress is reported every 100 records, on the last record, or after 500 ms
					// without a report.
					if (OnComparing != null && (!(i % 100 != 0 && i < c - 1) || LastPositionUpdatedTime.AddMilliseconds(500) < DateTime.Now))
					{
						// i + 1 is the number of database records compared so far; e.g. with 250
						// records reports go out at i = 0, 100, 200 and 249 plus whenever 500 ms
						// passed.
						OnComparing(position, i + 1, externalid, currentCounter, out Cancel);
						LastPositionUpdatedTime = DateTime.Now;
					}
					if (Cancel)
						return EnumFinishState.CANCELLED;
				}
				finally
				{
					// Closes the tracer entry even when the record threw or the loop returned
					// early.
					_BusinessCore.FinishTracer();
				}
				// Flushed only when the iteration ends normally, not on the early CANCELLED
				// returns.
				_BusinessCore.FlushTracer();
			}

			//mazání u paging importu
			if (deleteList != null && deleteList.Count > 0)
			{
				// Deferred deletions from paged change-mode run here, after the paged reader has
				// finished the compare pass.
				for (int i = 0; i < deleteList.Count; i++)
				{
					BaseObjectDataInfo delInfo = deleteList[i];
					// Entries whose node was already released are skipped.
					if ((delInfo != null) && (delInfo.Node != null) && (delInfo.ISObjectBase != null))
					{
						try
						{
							delInfo.ISObjectBase.SignedAsDeleted();
							delInfo.ISObjectBase.Save();
							if (recordCounts != null)
								recordCounts.IncDeletedCount();
						}
						catch (Exception deleteex)
						{
							RetVal = EnumFinishState.WITHERRORS;
							string pIdent = delInfo.ISObjectBase.UniqueID;
							if (delInfo.ISObjectBase is Product)
								pIdent = (delInfo.ISObjectBase as Product).CatalogueNumber;
							// Products are reported by catalogue number, other objects by unique
							// ID, with the source external ID as the record key.
							WriteImportError(deleteex, delInfo.ExternalID, ActionName, pIdent);
							if (recordCounts != null)
								recordCounts.IncFailedDeleteCount();
						}
						finally
						{
							delInfo.releaseNode();
							// The slot is nulled so the entry can be collected while the loop
							// continues.
							deleteList[i] = null;
						}
					}
					if (OnComparing != null && i > 0 && (i % 100) == 0)
						OnComparing(position, i + 1, string.Empty, currentCounter, out Cancel);
					if ((AbortRequest != null) && ((position % 20) == 0))
					{
						if (AbortRequest.IsAbortRequested())
							return EnumFinishState.CANCELLED;
					}
				}
				if (OnComparing != null)
					OnComparing(position, position, string.Empty, currentCounter, out Cancel);
			}

			//mazání u paging importu
			if (deleteList2 != null && deleteList2.Count > 0)
			{
				// Queued ALL-mode deletions from paging; same save, count and error handling as
				// the list above, without a node.
				for (int i = 0; i < deleteList2.Count; i++)
				{
					ISObjectBase deleteObject = deleteList2[i];
					if (deleteObject != null)
					{
						try
						{
							deleteObject.SignedAsDeleted();
							deleteObject.Save();
							if (recordCounts != null)
								recordCounts.IncDeletedCount();
						}
						catch (Exception deleteex)
						{
							RetVal = EnumFinishState.WITHERRORS;
							string pIdent = deleteObject.UniqueID;
							if (deleteObject is Product)
								pIdent = (deleteObject as Product).CatalogueNumber;
							WriteImportError(deleteex, deleteObject.UniqueID, ActionName, pIdent);
							if (recordCounts != null)
								recordCounts.IncFailedDeleteCount();
						}
					}
					if (OnComparing != null && i > 0 && (i % 100) == 0)
						OnComparing(position, i + 1, string.Empty, currentCounter, out Cancel);
				}
				if (OnComparing != null)
					OnComparing(position, position, string.Empty, currentCounter, out Cancel);
			}
			// Flushes the remaining change objects of the compare pass before the insert pass
			// starts.
			_BusinessCore.WriteChangeObjects();

			if (OnFinishCompare != null)
				OnFinishCompare(successUpdated);

			ISObjectBase objectbase = null;
			// newcount is the number of identities that matched no database object, the expected
			// insert count.
			if (OnInitAdd != null)
				OnInitAdd(newcount, out Cancel);
			if (Cancel)
				return EnumFinishState.CANCELLED;
			// One abort check between the passes, before anything is inserted.
			if (AbortRequest != null)
			{
				if (AbortRequest.IsAbortRequested())
					return EnumFinishState.CANCELLED;
			}
			int counter = 0;
			// c now holds the identity count; the insert progress treats reaching it as the last
			// record, which happens only when no identity matched.
			c = (dataReader as IImportItems).BaseObjectInfos.Count;
            // Insert pass: every identity whose node is still set was not matched to a database
            // record.
            foreach (BaseObjectInfo newInfo in (dataReader as IImportItems).BaseObjectInfos)
            {
                _BusinessCore.WriteTracer("ImportData", ActionName, newInfo.ExternalID);

                if (newInfo.Node != null)
                {
                    // Every unmatched record counts as new before the attempt, even if it is later
                    // skipped or fails.
                    recordCounts.IncNewCount();
                    _BusinessCore.WriteTracer("InsertData", ActionName, newInfo.ExternalID);
                    DebugLog("- adding record: " + newInfo.ExternalID);
                    string externalid = newInfo.ExternalID;
                    position++;
                    try
                    {
                        XmlNode xmlNode = null;
                        try
                        {
                            xmlNode = newInfo.Node;

                            // Bind modes look the object up by external ID instead of creating
                            // one.
                            if (_Mode == EnumImportMode.BIND || _Mode == EnumImportMode.BIND_CHANGES)
                            {
                                // An empty or unchanged bind record is counted as unchanged but
                                // still adds to successAdded below.
                                bool isUnchanged = false;
                                // An empty bind record, or one with a single empty child, is
                                // counted unchanged and not loaded.
                                if (xmlNode.ChildNodes.Count == 0 || xmlNode.ChildNodes.Count == 1 && xmlNode.ChildNodes[0].ChildNodes.Count == 0)
                                {
                                    DebugLog("  count bind record is empty" + newInfo.ExternalID);
                                    isUnchanged = true;
                                }
                                else
                                {
                                    // Gets the object for the external ID; an ADDED save state
                                    // means nothing was stored under that ID.
                                    objectbase = _BusinessCore.GetISObjectByExternalID(isobjecttype, newInfo.ExternalID);
                                    if (isProductImport)
                                    {
                                        // A new product may be redirected to the product that
                                        // already holds its catalogue number in the main
                                        // storeroom.
                                        if (objectbase.GetTotalSaveState() == EnumSaveState.ADDED)
                                            OnAddingNewProduct(newInfo.ExternalID, IDMainStoreroom, ref objectbase);
                                    }
                                    // Only objects that already existed are loaded in bind mode; a
                                    // fresh one, even after OnAddingNewProduct, counts as
                                    // unchanged and is not inserted.
                                    if (!(objectbase.GetTotalSaveState() == EnumSaveState.ADDED))
                                    {
                                        objectbase.PrepareForUpdate();

                                        // Loaded with the extra true flag, which the plain insert
                                        // branch below does not pass.
                                        objectbase.LoadFromXml((XmlElement)xmlNode, true, ExchConfig.RootItem);
                                        // Counted as added although the object already existed in
                                        // the database.
                                        recordCounts.IncAddedCount();
                                        if (objectbase.HasMissingKeys())
                                        {
                                            if (isProductImport && objectbase.AllMissingKeys.ContainsKey(typeof(Product)))
                                            {
                                                reloadObjects.Add(new Tuple<BaseBusinessObject, XmlNode>(objectbase, xmlNode));
                                                objectbase.AllMissingKeys.Remove(typeof(Product));
                                            }
                                            else
                                            {
                                                RetVal = EnumFinishState.WITHERRORS;
                                                WriteMissingKeysForUncompleteImport(objectbase, objectbase.UniqueID);
                                            }
                                        }
                                        if (CreatePictureList && AddToPictureListEnabled)
                                            InsertPictureInfo(objectbase);
                                    }
                                    else
                                    {
                                        isUnchanged = true;
                                    }
                                }
                                if (isUnchanged)
                                {
                                    if (isFirstImport)
                                        recordCounts.IncUnchangedCount();
                                    else
                                        currentCounter.IncUnchangedCount();
                                }
                            }
                            else
                            {
                                // Creates a new object for the external ID; for products
                                // OnAddingNewProduct may then swap it for the stored product
                                // sharing the catalogue number.
                                objectbase = _BusinessCore.CreateISObjectByExternalID(isobjecttype, newInfo.ExternalID);
                                if (isProductImport)
                                {
                                    OnAddingNewProduct(newInfo.ExternalID, IDMainStoreroom, ref objectbase);
                                }
                                // A swapped-in stored product is no longer in ADDED state, so
                                // InsertDisabled does not block it and it is loaded as an update.
                                if (InsertDisabled && (objectbase.GetTotalSaveState() == EnumSaveState.ADDED))
                                {
                                    DebugLog("  adding disabled, ignoring record " + newInfo.ExternalID);
                                    recordCounts.IncIgnoredNewCount();
                                }
                                else
                                {
                                    DebugLog("  loading new record " + newInfo.ExternalID);
                                    objectbase.PrefillValues();
                                    // Defaults and initial properties are applied before the XML,
                                    // in the same order as the compare pass uses for new records.
                                    StaticFuncs.SetInitProps(_BusinessCore, _ConfigName, objectbase);
                                    objectbase.LoadFromXml((XmlElement)xmlNode, ExchConfig.RootItem);
                                    recordCounts.IncAddedCount();
                                    if (objectbase.HasMissingKeys())
                                    {
                                        if (isProductImport && objectbase.AllMissingKeys.ContainsKey(typeof(Product)))
                                        {
                                            reloadObjects.Add(new Tuple<BaseBusinessObject, XmlNode>(objectbase, xmlNode));
                                            objectbase.AllMissingKeys.Remove(typeof(Product));
                                        }
                                        else
                                        {
                                            RetVal = EnumFinishState.WITHERRORS;
                                            WriteMissingKeysForUncompleteImport(objectbase, objectbase.UniqueID);
                                        }
                                    }
                                    if (CreatePictureList && AddToPictureListEnabled)
                                        InsertPictureInfo(objectbase);
                                }
                            }
                            // Counted as added even when InsertDisabled skipped the record.
                            successAdded++;
                        }
                        catch (Exception e)
                        {
                            // The node stays in xmlNode so a category retry can load the same
                            // record.
                            DebugLog("ERROR loading and saving record " + newInfo.ExternalID + ": ", e);

                            string catNum = string.Empty;
                            if (objectbase is Product)
                            {
                                catNum = (objectbase as Product).CatalogueNumber;
                                if (!string.IsNullOrEmpty(catNum))
                                    catNum = ",CN=" + catNum;
                                else
                                    catNum = string.Empty;
                            }
                            bool ignoreError = false;
                            bool isDuplicateCatalogueNumber = false;
                            // With duplicates allowed in a product import, only the merge is
                            // tried; the Discount and category branches below are not reached in
                            // that case.
                            if (AllowDuplicateCatalogueNumberFromDifferentStorerooms & isProductImport)
                            {
                                isDuplicateCatalogueNumber = e.ExceptionDeepSearch("DUPLICATECATALOGUENUMBER");
                                if (isDuplicateCatalogueNumber)
                                {
                                    ignoreError = DoOnDuplicateCatalogueNumber(objectbase as Product, recordCounts);
                                }
                            }
                            else if (objectbase is Discount && ActionName == "ACTIONDISCOUNT" && e.ExceptionDeepSearch("DuplicatedStrExternalID"))
                            {
                                DebugLog("..loading existing Discount " + externalid + " to remove");
                                BaseBusinessObject bbo = _BusinessCore.GetISObjectByExternalID(typeof(Discount), externalid, false);
                                Discount existingDiscount = bbo as Discount;
                                if (existingDiscount != null)
                                {
                                    existingDiscount.SignedAsDeleted();
                                    existingDiscount.Save();
                                    DebugLog("..existing Discount " + externalid + " deleted");
                                }
                            }
                            else if (isProductImport && e.IsExceptionDeep(typeof(ECategoryMissing)))
                            {
                                lock (reloadObjects)
                                {
                                    reloadObjects.Add(new Tuple<BaseBusinessObject, XmlNode>(objectbase, xmlNode));
                                }
                            }

                            if (!ignoreError)
                            {
                                if (isDuplicateCatalogueNumber && objectbase is Product)
                                {
                                    //data konfliktu mohou vzniknout pokud mame duplicitní CN ve více skladách.
                                    if (duplicateProductsResolver == null)
                                        duplicateProductsResolver = new CircularProductsUpdateResolver();
                                    // An unmerged duplicate product goes both to the resolver and
                                    // to the retry list.
                                    duplicateProductsResolver.Add((Product)objectbase);
                                }
                                if (objectbase != null)
                                {
                                    lock (problematicobjects)
                                    {
                                        problematicobjects.Add(objectbase);
                                    }
                                }
                            }
                            else
                                successUpdated++;

                        }
                        // Counts every attempted insert, failed or not; it drives the batch flush,
                        // the progress reports and the abort check.
                        counter++;

                        // Change objects are flushed every 50 inserts in this pass.
                        if ((counter % 50) == 0)
                        {
                            _BusinessCore.WriteChangeObjects();
                        }

                        // Same throttle as the compare pass, with a step of 50.
                        if (OnAdding != null && (!(counter % 50 != 0 && counter != c) || LastPositionUpdatedTime.AddMilliseconds(500) < DateTime.Now))
                        {
                            // counter + 1 is passed as the inserted count; the identity's external
                            // ID goes along for display.
                            OnAdding(position, counter + 1, newInfo.ExternalID, currentCounter, out Cancel);
                            LastPositionUpdatedTime = DateTime.Now;
                        }
                        // Checked every 20 inserts on the insert counter rather than on position.
                        if ((AbortRequest != null) && ((counter % 20) == 0))
                        {
                            if (AbortRequest.IsAbortRequested())
                                return EnumFinishState.CANCELLED;
                        }
                        if (Cancel)
                            return EnumFinishState.CANCELLED;
                    }
                    finally
                    {
                        _BusinessCore.FinishTracer();
                    }
                }
                // Runs for every identity, including those skipped because their node was cleared
                // in the compare pass.
                _BusinessCore.FinishTracer();
                _BusinessCore.FlushTracer();
                // Uses info left from the compare pass, not the current record.
                if (info != null && info.Node != null && info.Node.ParentNode != null)
                {
                    info.releaseNode();
                }
            }

            // Final insert progress, with position passed for both the position and the count.
            if (OnAdding != null)
            {
                OnAdding(position, position, string.Empty, currentCounter, out Cancel);
            }
            // Circular product links must be resolved before the retries save the products.
            if (duplicateProductsResolver != null)
                duplicateProductsResolver.ResolveCircularReferences();
            // Counts successful retries of edited and deleted objects; it is added to
            // successUpdated for the second OnFinishCompare.
            int problematicUpdated = 0;
            // Retry of deferred objects: all products now exist, so references between them can be
            // resolved.
            for (int i = 0; i < reloadObjects.Count; i++)
            {
                // Objects that are not wrapped fail the cast and are skipped without being
                // counted.
                ISObjectBase obj = reloadObjects[i].Item1 as ISObjectBase;
                XmlNode xmlNode = reloadObjects[i].Item2;
                EnumSaveState recordAction = EnumSaveState.UNCHANGED;
                try
                {
                    if (obj != null)
                    {
                        // State read before loading, so the counter shows what the retry does,
                        // e.g. ADDED counts one addition.
                        recordAction = obj.GetTotalSaveState();

                        // Reloads the same XML now that the products and categories created in
                        // this import exist.
                        obj.LoadFromXml(xmlNode as XmlElement, ExchConfig.RootItem);
                        switch (recordAction)
                        {
                            case EnumSaveState.ADDED:
                                successAdded++;
                                recordCounts.IncAddedCount();
                                break;
                            case EnumSaveState.EDITED:
                                problematicUpdated++;
                                // Counted as edited only if the object changed since this run
                                // began; otherwise as unchanged in the shared counter on the first
                                // run and the per-run counter later.
                                if (getIsObjectEditedNow(obj, importStart))
                                    recordCounts.IncEditedCount();
                                else
                                    if (isFirstImport)
                                    recordCounts.IncUnchangedCount();
                                else
                                    currentCounter.IncUnchangedCount();
                                break;
                            case EnumSaveState.DELETED:
                                recordCounts.IncDeletedCount();
                                problematicUpdated++;
                                break;
                        }

                        // Keys still missing after the retry mark the import WITHERRORS and are
                        // logged per type.
                        if (obj.HasMissingKeys())
                        {
                            RetVal = EnumFinishState.WITHERRORS;
                            WriteMissingKeysForUncompleteImport(obj, obj.UniqueID);
                        }
                    }
                }
                catch (Exception e)
                {
                    string identity = string.Empty;
                    if (obj is Product)
                    {
                        identity = ((Product)obj).CatalogueNumber;
                    }
                    if (obj != null)
                        WriteImportError(e, obj.UniqueID, ActionName, identity);
                    else
                        WriteImportError(e, reloadObjects[i].Item1.PrimaryKey.ToString(), ActionName, identity);
                    IncFailedCounter(recordCounts, recordAction);
                }
            }
            // Objects that failed earlier are saved once more; the deletes, duplicate numbers and
            // categories blocking them may now be gone.
            for (int i = 0; i < problematicobjects.Count; i++)
            {
                EnumSaveState recordAction = problematicobjects[i].GetTotalSaveState();
                try
                {
                    // A plain Save of the state left from the failed attempt; no XML is reloaded.
                    problematicobjects[i].Save();
                    switch (recordAction)
                    {
                        case EnumSaveState.ADDED:
                            successAdded++;
                            recordCounts.IncAddedCount();
                            break;
                        case EnumSaveState.EDITED:
                            problematicUpdated++;
                            if (getIsObjectEditedNow(problematicobjects[i], importStart))
                                recordCounts.IncEditedCount();
                            else
                                if (isFirstImport)
                                recordCounts.IncUnchangedCount();
                            else
                                currentCounter.IncUnchangedCount();
                            break;
                        case EnumSaveState.DELETED:
                            recordCounts.IncDeletedCount();
                            problematicUpdated++;
                            break;
                    }
                }
                catch (Exception e)
                {
                    DebugLog("Error while saving problematic object: ", e);
                    RetVal = EnumFinishState.WITHERRORS;
                    ISObjectBase isobjectBase = problematicobjects[i] as ISObjectBase;
                    string identity = string.Empty;
                    try
                    {
                        if (isobjectBase != null)
                            identity = isobjectBase.ProtocolIdentity;
                        if (e.ExceptionDeepSearch("DUPLICATECATALOGUENUMBER"))
                        {
                            if (isobjectBase is Product)
                            {
                                Product catNumSearch = (Product)isobjectBase;
                                // "cn=" is added only when the protocol identity does not already
                                // start with it.
                                if (! isobjectBase.ProtocolIdentity.ToLower().StartsWith("cn=") )
                                {
                                    if (string.IsNullOrEmpty(identity))
                                        identity = string.Empty;
                                    else
                                        identity += ", ";
                                    identity += "cn=" + (isobjectBase as Product).CatalogueNumber;
                                }
                                try
                                {
                                    Product foundProduct = _BusinessCore.GetProduct(catNumSearch.CatalogueNumber);
                                    identity += ", Duplicate UID: '" + foundProduct.UniqueID + "'";
                                }
                                catch (EdbItmNotExists)
                                {

                                }
                            }
                        }
                        // An empty catalogue number is reported by EAN, or by name when the EAN is
                        // empty too.
                        if (isobjectBase is Product && e.ExceptionDeepSearch("EMPTYCATALOGUENUMBER"))
                        {
                            if (string.IsNullOrEmpty(identity))
                                identity = string.Empty;
                            else
                                identity += ", ";
                            string ean = ((Product)isobjectBase).EAN;
                            if (!string.IsNullOrEmpty(ean))
                                identity += "EAN=" + ean;
                            else
                            {
                                string name = ((Product)isobjectBase).Name;
                                if (!string.IsNullOrEmpty(name))
                                    identity += "name=" + name;
                            }
                        }

                    }
                    catch
                    {

                    }
                    if (isobjectBase != null)
                        WriteImportError(e, isobjectBase.UniqueID, ActionName, identity);
                    else
                        WriteImportError(e, problematicobjects[i].PrimaryKey.ToString(), ActionName, identity);
                    IncFailedCounter(recordCounts, recordAction);
                }
            }

            if (duplicateProductsResolver != null)
                duplicateProductsResolver.FinalizeCircularReferences();
            if (OnComparing != null)
            {
                OnComparing(position, position, string.Empty, currentCounter, out Cancel);
            }
            _BusinessCore.WriteChangeObjects();


            // Clears the collection store of the business core once both passes and the retries
            // are done.
            _BusinessCore.ClearCollectionStore();
            if (isProductImport)
            {
                if (IsFirstProductImport)
                    IsFirstProductImport = false;
            }
            // A second compare notice goes out only when some retry of an edit or deletion
            // succeeded.
            if (problematicUpdated > 0 && OnFinishCompare != null)
                OnFinishCompare(successUpdated + problematicUpdated);

            if (OnFinishAdd != null)
                OnFinishAdd(successAdded);
            if (RetVal == EnumFinishState.UNDEFINED)
                RetVal = EnumFinishState.SUCCESS;
            if (OnFinishAction != null)
                OnFinishAction((int)RetVal);
            // The child counter lasts for this run only.
            recordCounts.ChildCounter = null;
            return RetVal;
        }

		/// <summary>
		/// Metoda spouští vlastní import dat v asynchronním režimu.
		/// </summary>
		private async Task<EnumFinishState> ImportDataAsync(IObjectReader dataReader, RecordCounts recordCounts)
        {
            EnumFinishState RetVal = EnumFinishState.UNDEFINED;
            BaseBusinessObject o;
            BaseObjectInfo info = null;
            bool Cancel = false;
            int position = 0;

            System.Collections.Hashtable identities = (dataReader as IImportItems).IDs;

            if (_BusinessCore.Cache.Enabled)
            {
                //Solution: vytvořit prazdnou CacheManager
                _BusinessCore.Cache = new CacheManager("CacheEmpty", "CacheEmpty");
                _BusinessCore.Cache.Enabled = false;
            }
            // Count awaited once and reused for the loop and the messages; the sync path reads
            // dataReader.Count directly.
            int dataReaderCount = await dataReader.GetCountAsync();
            await DebugLogAsync("ImportDataAsync START: Action=" + ActionName + ", dataReader.count=" + dataReaderCount.ToString() + ", identities.Count=" + identities.Count.ToString());
            if (dataReader.Collection != null)
                await DebugLogAsync("  UsedQuery: " + dataReader.Collection.UsedQuery);

            // Total for both passes, e.g. 50 database objects and 60 source records give 110.
            int fullCount = dataReaderCount + identities.Count;
            if (OnInitActionCount != null)
                OnInitActionCount(fullCount);
            if (ImportActionIDForDBLogging > 0)
            {
                // Writes progress 0 of fullCount to the import action row before any record.
                await UpdateActionProgressAsync(fullCount, 0);
            }

            if (OnInitCompare != null)
                OnInitCompare(dataReaderCount, out Cancel);
            if (Cancel)
                return EnumFinishState.CANCELLED;

            DateTime importStart = DateTime.Now;
            RecordCounts currentCounter;
            if (recordCounts == null)
            {
                recordCounts = new RecordCounts();
                currentCounter = recordCounts;
            }
            else
            {
                recordCounts.ChildCounter = new RecordCounts();
                currentCounter = recordCounts.ChildCounter;
            }
            recordCounts.ResetCurrent();
            int newcount = identities.Count;
            int c = dataReaderCount;
            bool isFirstImport = false;
            if (recordCounts.TotalCountInFile == 0)
            {
                recordCounts.TotalCountInFile = identities.Count;
                recordCounts.OriginalCountInDB = c;
                isFirstImport = true;
            }
            bool isPaging = false;
            if (dataReader is AllItemsReader)
            {
                isPaging = ((AllItemsReader)dataReader).PagingEnabled;
            }
            int successUpdated = 0;
            int successAdded = 0;
            DateTime LastPositionUpdatedTime = DateTime.Now;
            List<BaseObjectDataInfo> deleteList = null;
            List<ISObjectBase> deleteList2 = null;
            if (isPaging)
            {
                deleteList = new List<BaseObjectDataInfo>();
                deleteList2 = new List<ISObjectBase>();
            }

            List<BaseBusinessObject> problematicobjects = new List<BaseBusinessObject>();

            List<Tuple<BaseBusinessObject, XmlNode>> reloadObjects = new List<Tuple<BaseBusinessObject, XmlNode>>();

            string cntQuery = string.Empty;
            if (dataReader is AllItemsReader)
            {
                AllItemsReader aiReader = dataReader as AllItemsReader;
                cntQuery = aiReader.Collection.UsedQuery;
            }

            bool isProductImport = ((int)ISObjectTypeEnum.PRODUCT) == isobjecttype.IDISObjectType;
            int IDMainStoreroom = 0;
            Storeroom mainStoreroom = null;
            if (isProductImport)
            {
                mainStoreroom = _BusinessCore.GetMainStoreroom();
                if (mainStoreroom != null)
                    IDMainStoreroom = mainStoreroom.IDStoreroom;
            }
            // A cloned core writes change objects in the background while this core continues; its
            // database engine is disposed in the finally.
            BusinessCore writeChangeCore = _BusinessCore.Clone();
            // Starts as a completed task, so the first wait for the background writer returns at
            // once.
            Task writeChangeTask = Task.CompletedTask;
            try
            {
                CircularProductsUpdateResolver duplicateProductsResolver = null;

                for (int i = 0; i < dataReaderCount; i++)
                {
                    _BusinessCore.WriteTracer("ImportData", ActionName, i.ToString());
                    bool ignoredRecord = false;
                    bool loadFromXmlDisabled = false;
                    position++;
                    try
                    {
                        // Checked at positions divisible by 20 and the one before, since a match
                        // advances position by 2 and could jump over a multiple of 20.
                        if ((position % 20) == 0 || (position + 1) % 20 == 0)
                        {
                            if (AbortRequest != null)
                            {
                                if (AbortRequest.IsAbortRequested()) return EnumFinishState.CANCELLED;
                            }
                        }
                        // Async fetch of the database object at index i; a null result is handled
                        // like in the sync pass.
                        o = await dataReader.GetObjectAsync(i);
                        if (o == null)
                        {
                            string lastUsedQuery = string.Empty;
                            if (dataReader is AllItemsReader)
                            {
                                AllItemsReader aiReader = dataReader as AllItemsReader;
                                lastUsedQuery = aiReader.Collection.UsedQuery;
                            }
                            int deleteListCount = -1;
                            if (deleteList != null)
                                deleteListCount = deleteList.Count;
                            throw new NullReferenceException("Objekt vraceny DataReaderem je NULL. isPaging=" + isPaging.ToString() + ", Count=" +
                                dataReader.Count.ToString() + ", Index=" + i.ToString() +
                                ", Deleted count=" + recordCounts.DeletedCount.ToString() +
                                ", DeleteList.Count=" + deleteListCount.ToString() + "\n  - CountQuery: " + cntQuery + "\n\n  - Last used query: " + lastUsedQuery + "\n");
                        }
                        EnumSaveState recordAction = EnumSaveState.UNCHANGED;
                        bool recordWasAlreadyEdited = false;
                        o.PrepareForUpdate();
                        if (o is ISObjectBase)
                            StaticFuncs.SetInitProps(_BusinessCore, _ConfigName, o as ISObjectBase);
                        string externalid;
                        externalid = getExternalID(o);
                        string lExternalID = externalid.ToLower();
                        await DebugLogAsync("- importing object uid=" + externalid);

						bool isInsert = o.IsInserted;
                        BaseObjectInfo currentIdentityInXML = null;
                        if (identities.ContainsKey(lExternalID))
                            currentIdentityInXML = identities[lExternalID] as BaseObjectInfo;
                        if (AllowDuplicateCatalogueNumberFromDifferentStorerooms & isProductImport && (isInsert || currentIdentityInXML != null))
                        {
                            BeforeImportProductResult beforeImportResult = DoBeforeImportProduct(o as Product, currentIdentityInXML, mainStoreroom);
                            if (beforeImportResult.IsChange)
                            {
                                ignoredRecord = beforeImportResult.IgnoredRecord;
                                isInsert = beforeImportResult.IsInsert;
                                loadFromXmlDisabled = beforeImportResult.LoadFromXmlDisabled;
                                if (beforeImportResult.ReplaceByProduct != null)
                                    o = beforeImportResult.ReplaceByProduct;
                            }
                        }
                        if ((InsertDisabled) && isInsert)
                        {
                            if (currentIdentityInXML != null)
                            {
                                position++;
                                currentIdentityInXML.Node = null;
                            }
                            await DebugLogAsync("  adding disabled, ignoring");
                            IncIgnoredNewCounter(recordCounts, currentCounter, isFirstImport, EnumSaveState.ADDED, o);
                            successUpdated++;
                        }
                        else
                        {
                            XmlNode xmlNode = null;
                            try
                            {
                                if (currentIdentityInXML != null)
                                {
                                    newcount--;

                                    position++;
                                    await DebugLogAsync("  externalid found in xml");
                                    if (!o.IsInserted)
                                    {
                                        IncExistingCounter(recordCounts, currentCounter, isFirstImport);
                                    }
                                    recordWasAlreadyEdited = false;
                                    if (isInsert)
                                        recordAction = EnumSaveState.ADDED;
                                    else
                                    {
                                        recordAction = EnumSaveState.EDITED;
                                        recordWasAlreadyEdited = getWasObjectAlreadyEdited(o);
                                    }
                                    info = currentIdentityInXML;
                                    // The node is fetched asynchronously from the identity; the
                                    // sync pass reads info.Node directly.
                                    xmlNode = await info.GetNodeAsync();
                                    if (!OnlyInsert || o.IsInserted)
                                    {
                                        if ((_Mode == EnumImportMode.BIND) || (_Mode == EnumImportMode.BIND_CHANGES))
                                        {
                                            if (o is ISObject)
                                            {
                                                if (!loadFromXmlDisabled)
                                                    await (o as ISObject).LoadFromXmlAsync(xmlNode as XmlElement, ExchConfig.RootItem);
                                                else
                                                    await o.SaveAsync();

                                                IncUpdateCounter(recordCounts, currentCounter, o, importStart, isFirstImport, recordWasAlreadyEdited, recordAction);
                                            }
                                            else
                                            {
                                                if (!o.IsInserted)
                                                {
                                                    if (DisableChangeMark && o is ISObjectBase)
                                                        ((ISObjectBase)o).DisableChangeMark();
                                                    recordAction = EnumSaveState.EDITED;

                                                    if (!loadFromXmlDisabled)
                                                        await (o as ISObjectBase).LoadFromXmlAsync(xmlNode as XmlElement, ExchConfig.RootItem);
                                                    else
                                                        await o.SaveAsync();

                                                    if (CreatePictureList && AddToPictureListEnabled)
                                                        InsertPictureInfo(o);
                                                    IncUpdateCounter(recordCounts, currentCounter, o, importStart, isFirstImport, recordWasAlreadyEdited, recordAction);
                                                }
                                                else
                                                {
                                                    recordCounts.IncIgnoredNewCount();
                                                }
                                            }
                                            info.releaseNode();
                                            if (recordAction == EnumSaveState.ADDED)
                                                successAdded++;
                                            else
                                                successUpdated++;
                                        }
                                        else
                                        {
                                            bool isNew = false;
                                            info = currentIdentityInXML;
                                            if (o.IsInserted)
                                            {
                                                if (!ignoredRecord)
                                                {
                                                    await DebugLogAsync("  adding new record: " + externalid);
                                                    o.PrefillValues();
                                                    isNew = true;
                                                    recordAction = EnumSaveState.ADDED;
                                                }
                                                else
                                                {
                                                    await DebugLogAsync("  adding new record is ignored: " + externalid);
                                                    recordAction = EnumSaveState.UNCHANGED;
                                                }
                                            }
                                            else
                                            {
                                                await DebugLogAsync("  editing record: " + externalid);
                                                recordAction = EnumSaveState.EDITED;
                                                if (DisableChangeMark && o is ISObjectBase)
                                                    ((ISObjectBase)o).DisableChangeMark();
                                            }
                                            if (_Mode != EnumImportMode.BIND && !(_Mode == EnumImportMode.BIND_CHANGES))
                                            {
                                                bool canLoad = !ignoredRecord;
                                                if (isPaging && (_Mode == EnumImportMode.CHANGES))
                                                {
                                                    if (xmlNode.Attributes["Deleted"] != null)
                                                    {
                                                        bool isDeleting = xmlNode.Attributes["Deleted"].Value.BoolFromString();
                                                        if (isDeleting && (o is ISObjectBase))
                                                        {
                                                            canLoad = false;
                                                            lock (deleteList)
                                                            {
                                                                deleteList.Add(new BaseObjectDataInfo(info, o as ISObjectBase));
                                                            }
                                                            // Releasing the node makes the insert pass skip this
                                                            // record through IsNodeReleased.
                                                            info.releaseNode();
                                                        }
                                                    }
                                                }
                                                if (canLoad)
                                                {
                                                    if (!loadFromXmlDisabled)
                                                    {
                                                        await DebugLogAsync("  calling LoadFromXml");
                                                        await o.LoadFromXmlAsync(xmlNode as XmlElement, ExchConfig.RootItem);
                                                        await DebugLogAsync("  SUCCESS LoadFromXml");
                                                    }
                                                    else
                                                    {
                                                        await o.SaveAsync();
                                                    }
                                                    if (CreatePictureList && AddToPictureListEnabled)
                                                        InsertPictureInfo(o);
                                                }
                                            }
                                            info.releaseNode();
                                            if (recordAction == EnumSaveState.ADDED)
                                                successAdded++;
                                            else
                                                if (!ignoredRecord)
                                                successUpdated++;
                                            if (!ignoredRecord)
                                                IncUpdateCounter(recordCounts, currentCounter, o, importStart, isFirstImport, recordWasAlreadyEdited, recordAction);
                                            else
                                                recordCounts.IncIgnoredNewCount();
                                        }
                                    }
                                    else
                                    {
                                        recordCounts.IncIgnoredEditingCount();
                                        await DebugLogAsync("  editing disabled, record ignored: " + externalid);
                                        info = identities[lExternalID] as BaseObjectInfo;
                                        info.releaseNode();
                                    }
                                    if (o is ISObjectBase)
                                    {
                                        ISObjectBase isb = o as ISObjectBase;
                                        if (isb.IsUpdateConflictIgnored)
                                        {
                                            string pIdent = string.Empty;
                                            if (o is Product)
                                            {
                                                Product p = (Product)o;
                                                if (string.IsNullOrEmpty(pIdent))
                                                    pIdent = string.Empty;
                                                else
                                                    pIdent += ", ";
                                                pIdent += "CatNum='" + p.CatalogueNumber + "'";
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    recordAction = EnumSaveState.DELETED;
                                    bool deleted = false;
                                    bool deleteLater = false;
                                    if (DeleteDisabled && ClearCollections)
                                    {
                                        if (o.ClearCollections(ExchConfig.RootItem))
                                            recordCounts.IncClearedCount();
                                    }
                                    else
                                    if (!OnlyInsert & !DeleteDisabled)
                                    {
                                        bool canDelete = true;
                                        if (DataConnector != null)
                                            canDelete = DataConnector.GetCanDeleteItem(o, _ConfigName, ExchConfig.RootItem, (int)this._Mode);
                                        if (canDelete)
                                        {
                                            if (_Mode == EnumImportMode.ALL)
                                            {
                                                bool isBuilt = false;
                                                if (o is ISObjectBase)
                                                    isBuilt = (o as ISObjectBase).ISObject.BuiltIn;
                                                if (o is ISObject)
                                                    isBuilt = (o as ISObject).BuiltIn;
                                                if (!isBuilt)
                                                {
                                                    canDelete = true;
                                                    ISObject isObject = null;
                                                    if (o is ISObjectBase)
                                                    {
                                                        isObject = (o as ISObjectBase).ISObject;
                                                    }
                                                    else if (o is ISObject)
                                                    {
                                                        isObject = (ISObject)o;
                                                    }
                                                    if (isObject != null)
                                                    {
                                                        switch (isObject.OriginalProtectionLevel)
                                                        {
                                                            case ISObject.EnumProtectionLevel.NoSave:
                                                            case ISObject.EnumProtectionLevel.NoUpdate:
                                                            case ISObject.EnumProtectionLevel.NoUpdateNoDelete:
                                                                if (!_BusinessCore.IsMasterExchangeMode(BusinessCore.EnumMasterMode.ENCODING))
                                                                {
                                                                    canDelete = false;
                                                                    deleteLater = false;
                                                                }
                                                                break;
                                                            case ISObject.EnumProtectionLevel.NoUpdateNoDeleteForbiddenExchange:
                                                            case ISObject.EnumProtectionLevel.NoDeleteNoSaveNoStamp:
                                                            case ISObject.EnumProtectionLevel.Locked:
                                                                canDelete = false;
                                                                deleteLater = false;
                                                                break;
                                                        }
                                                    }
                                                    if (canDelete & isPaging & (o is ISObjectBase))
                                                    {
                                                        canDelete = false;
                                                        deleteLater = true;
                                                        lock (deleteList2)
                                                        {
                                                            deleteList2.Add(o as ISObjectBase);
                                                        }
                                                    }
                                                    if (canDelete)
                                                    {
                                                        o.SignedAsDeleted();
                                                        await o.SaveAsync();
                                                        deleted = true;
                                                    }
                                                    isObject = null;
                                                }
                                                successUpdated++;
                                            }
                                        }
                                    }
                                    if (deleted)
                                    {
                                        recordCounts.IncDeletedCount();
                                    }
                                    else if (!deleteLater)
                                    {
                                        recordCounts.IncIgnoredDeletingCount();
                                    }
                                }
                                ISObjectBase importedObject;
                                if ((importedObject = o as ISObjectBase) != null)
                                {
                                    if (importedObject.HasMissingKeys())
                                    {
                                        if (isProductImport && importedObject.AllMissingKeys.ContainsKey(typeof(Product)) && xmlNode != null)
                                        {
                                            reloadObjects.Add(new Tuple<BaseBusinessObject, XmlNode>(importedObject, xmlNode));
                                            importedObject.AllMissingKeys.Remove(typeof(Product));
                                        }
                                        else
                                        {
                                            RetVal = EnumFinishState.WITHERRORS;
                                            await WriteMissingKeysForUncompleteImportAsync(importedObject, importedObject.UniqueID);
                                        }
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                bool ignoreError = false;
                                await DebugLogAsync("ERROR saving record " + externalid + ": ", e);

                                if (isProductImport && e.IsExceptionDeep(typeof(ECategoryMissing)))
                                {
                                    lock (reloadObjects)
                                    {
                                        reloadObjects.Add(new Tuple<BaseBusinessObject, XmlNode>(o, xmlNode));
                                    }
                                }
                                else if (e.ExceptionDeepSearch("EDELETELASTDEPARTMENT"))
                                {
                                    lock (problematicobjects)
                                    {
                                        problematicobjects.Add(o);
                                    }
                                }
                                else if (e.ExceptionDeepSearch("EDELETELASTCATEGORIZATION"))
                                {
                                    lock (problematicobjects)
                                    {
                                        problematicobjects.Add(o);
                                    }
                                }
                                else if (o is Discount && ActionName == "ACTIONDISCOUNT" && e.ExceptionDeepSearch("DuplicatedStrExternalID"))
                                {
                                    await DebugLogAsync("..loading existing Discount " + externalid + " to remove");
                                    BaseBusinessObject bbo = _BusinessCore.GetISObjectByExternalID(typeof(Discount), externalid, false);
                                    Discount existingDiscount = bbo as Discount;
                                    if (existingDiscount != null)
                                    {
                                        existingDiscount.SignedAsDeleted();
                                        existingDiscount.Save();
                                        await DebugLogAsync("..existing Discount " + externalid + " deleted");
                                    }
                                    lock (problematicobjects)
                                    {
                                        problematicobjects.Add(o);
                                    }
                                }
                                else if (e.ExceptionDeepSearch("DUPLICATECATALOGUENUMBER"))
                                {
                                    if (o is Product)
                                    {
                                        Product catNumSearch = (Product)o;
                                        try
                                        {
                                            Product draftProduct = _BusinessCore.GetDraftProduct(catNumSearch.CatalogueNumber);
                                            if (draftProduct != null && draftProduct.ISObject.IsDraft && draftProduct.HasOriginalObject() == false)
                                            {
                                                draftProduct.SignedAsDeleted();
                                                await draftProduct.SaveAsync();
                                            }
                                            else
                                                //data konfliktu mohou vzniknout pokud mame duplicitní CN ve více skladách.
                                                if (AllowDuplicateCatalogueNumberFromDifferentStorerooms)
                                            {
                                                // Async merge of the rejected product into the
                                                // stored one; true drops the error.
                                                ignoreError = await DoOnDuplicateCatalogueNumberAsync(catNumSearch, recordCounts);
                                            }
                                            // Unlike the sync path, records not yet stored are
                                            // kept out of the resolver.
                                            if (!ignoreError && !catNumSearch.IsInserted)
                                            {
                                                //Potencialni problem s poradim vazby produktu x produktu.
                                                if (duplicateProductsResolver == null)
                                                    duplicateProductsResolver = new CircularProductsUpdateResolver();
                                                duplicateProductsResolver.Add(catNumSearch);
                                            }
                                        }
                                        catch (EdbItmNotExists)
                                        {

                                        }
                                    }
                                    if (!ignoreError)
                                    {
                                        lock (problematicobjects)
                                        {
                                            problematicobjects.Add(o);
                                        }
                                    }
                                }
                                else
                                {
                                    if ((e is InShop.DataConnectors.EXmlInshopDocumentReader) && (e as EXmlInshopDocumentReader).breakOnError)
                                    {
                                        throw;
                                    }
                                    else
                                    {
                                        RetVal = EnumFinishState.WITHERRORS;
                                        string pIdent = string.Empty;
                                        try
                                        {
                                            pIdent = o is ISObjectBase ? (o as ISObjectBase).ProtocolIdentity : externalid;
                                            if (o is Order && !string.IsNullOrEmpty((o as Order).DocumentNumber))
                                            {
                                                pIdent += $", DocNum='{(o as Order).DocumentNumber}'";
                                            }

                                        }
                                        catch
                                        {

                                        }
                                        try
                                        {
                                            if (e.ExceptionDeepSearch("DUPLICATECATALOGUENUMBER"))
                                            {
                                                if (o is Product)
                                                {
                                                    Product catNumSearch = (Product)o;
                                                    if (string.IsNullOrEmpty(pIdent))
                                                        pIdent = string.Empty;
                                                    else
                                                        pIdent += ", ";
                                                    pIdent += "CatNum='" + catNumSearch.CatalogueNumber + "'";
                                                    try
                                                    {
                                                        Product foundProduct = _BusinessCore.GetProduct(catNumSearch.CatalogueNumber);
                                                        pIdent += ", Duplicate UID: '" + foundProduct.UniqueID + "'";
                                                    }
                                                    catch (EdbItmNotExists)
                                                    {

                                                    }
                                                }
                                            }
                                            else if (e.ExceptionDeepSearch("EACCOUNTALREADYEXISTS"))
                                            {
                                                if (o is Account)
                                                {
                                                    Account a = (Account)o;
                                                    if (string.IsNullOrEmpty(pIdent))
                                                        pIdent = string.Empty;
                                                    else
                                                        pIdent += ", ";
                                                    pIdent += "Login='" + a.Username + "'";
                                                    try
                                                    {
                                                        Account foundAccount = _BusinessCore.GetAccount(a.Username);
                                                        pIdent += ", Duplicate UID: '" + foundAccount.UniqueID + "'";
                                                    }
                                                    catch
                                                    {

                                                    }
                                                }
                                            }
                                            else if (StaticFunctions.ExceptionDeepSearch(e, "DUPLICATEPRICE", false, false, false, false, true, true))
                                            {

                                                if (e.Data.Contains("PriceListUID"))
                                                {
                                                    string priceListUID = e.Data["PriceListUID"] as string;
                                                    pIdent += ", PriceListUID: " + priceListUID;
                                                }
                                                if (e.Data.Contains("CurrencyUID"))
                                                {
                                                    string UID = e.Data["CurrencyUID"] as string;
                                                    pIdent += ", CurrencyUID: " + UID;
                                                }
                                                if (e.Data.Contains("MinAmount"))
                                                {
                                                    string minAmount = e.Data["MinAmount"].ToString();
                                                    pIdent += ", MinAmount: " + minAmount;
                                                }
                                            }
                                            else if (StaticFunctions.ExceptionDeepSearch(e, "ORDERMISSINGEXCEPTION", true, false, false, false, true, true))
                                            {
                                                IDictionary eData = e.Data;
                                                Exception e2 = e;
                                                string orderUID = string.Empty;
                                                while (!(e2 is OrderMissingException) && e2.InnerException != null)
                                                {
                                                    if (e2.Data.Contains("Order.uid"))
                                                        orderUID = e2.Data["Order.uid"] as string;
                                                    e2 = e2.InnerException;
                                                    eData = e2.Data;
                                                }
                                                if (!string.IsNullOrEmpty(orderUID))
                                                {
                                                    pIdent += $", OrderUID: {orderUID}";
                                                }
                                            }

                                        }
                                        catch
                                        {

                                        }
                                        if (!ignoreError)
                                            await WriteImportErrorAsync(e, externalid, ActionName, pIdent);
                                    }
                                }
                                if (info != null)
                                {
                                    info.releaseNode();
                                }
                                if (!ignoreError)
                                    IncFailedCounter(recordCounts, recordAction);
                            }

                            // i = 0 also matches, so the first record triggers a write as well as
                            // every hundredth after it.
                            if ((i % 100) == 0)
                            {
							    // In server mode the previous background write is awaited and its
							    // faults are rethrown, then the batch is swapped out and written
							    // by the cloned core, so reads here do not race it.
							    if (_BusinessCore.ServerMode)
							    {
								    List<BusinessCore.ChangeObjectInfo> changedObjects = _BusinessCore.ChangeObjects;
								    // WhenAny waits for completion without rethrowing; the fault
								    // is checked explicitly on the next line.
								    await Task.WhenAny(writeChangeTask);
								    if (writeChangeTask.IsFaulted)
									    throw writeChangeTask.Exception;
								    // This core gets a new list before the old one is handed to
								    // the background write, so the two never share a list.
								    _BusinessCore.ChangeObjects = new List<BusinessCore.ChangeObjectInfo>();
								    // The static writer runs on the cloned core with the captured
								    // list while the loop goes on.
								    writeChangeTask = BusinessCore.WriteChangeObjectsAsync(writeChangeCore, changedObjects);

							    }
							    else
								    await _BusinessCore.WriteChangeObjectsAsync();
						    }

						    //Uvolnění paměti u XML.
						    dataReader.ClearItemFromMemory(i);
						    xmlNode = null;
                        }
                        // Async progress uses a step of 50 and a 250 ms limit.
                        if (!(i % 50 != 0 && i < c - 1) || LastPositionUpdatedTime.AddMilliseconds(250) < DateTime.Now)
                        {
						    // The sync handler runs first, then the async one, whose result
						    // replaces Cancel.
						    OnComparing?.Invoke(position, i + 1, externalid, currentCounter, out Cancel);
						    if (OnComparingAsync != null)
							    Cancel = await OnComparingAsync(position, i + 1, externalid, currentCounter);
						    LastPositionUpdatedTime = DateTime.Now;
                            if (ImportActionIDForDBLogging > 0)
                            {
                                // The progress row is updated on every step that is reported to
                                // the handlers.
                                await UpdateActionProgressAsync(fullCount, position);
                            }
                        }
                        if (Cancel)
                            return EnumFinishState.CANCELLED;
                    }
                    finally
                    {
                        _BusinessCore.FinishTracer();
                    }
                    _BusinessCore.FlushTracer();
                }

                //mazání u paging importu
                if (deleteList != null && deleteList.Count > 0)
                {
                    for (int i = 0; i < deleteList.Count; i++)
                    {
                        // Abort is checked on the loop index here, every 20 entries.
                        if ((AbortRequest != null) && ((i % 20) == 0))
                        {
                            if (AbortRequest.IsAbortRequested())
                                return EnumFinishState.CANCELLED;
                        }
                        BaseObjectDataInfo delInfo = deleteList[i];
                        // The sync loop checks Node instead; here the node was released when the
                        // record was queued, so !IsNodeReleased skips queued deletes, leaving this
                        // list unused.
                        if ((delInfo != null) && (!delInfo.IsNodeReleased) && (delInfo.ISObjectBase != null))
                        {
                            try
                            {
                                delInfo.ISObjectBase.SignedAsDeleted();
                                await delInfo.ISObjectBase.SaveAsync();
                                if (recordCounts != null)
                                    recordCounts.IncDeletedCount();
                            }
                            catch (Exception deleteex)
                            {
                                RetVal = EnumFinishState.WITHERRORS;
                                string pIdent = delInfo.ISObjectBase.UniqueID;
                                if (delInfo.ISObjectBase is Product)
                                    pIdent = (delInfo.ISObjectBase as Product).CatalogueNumber;
                                await WriteImportErrorAsync(deleteex, delInfo.ExternalID, ActionName, pIdent);
                                if (recordCounts != null)
                                    recordCounts.IncFailedDeleteCount();
                            }
                            finally
                            {
                                delInfo.releaseNode();
                                deleteList[i] = null;
                            }
                        }
                        if (OnComparing != null && i > 0 && (i % 100) == 0)
                            OnComparing(position, i + 1, string.Empty, currentCounter, out Cancel);
                        if (OnComparingAsync != null && i > 0 && (i % 100) == 0)
                            Cancel = await OnComparingAsync(position, i + 1, string.Empty, currentCounter);
                    }
                    if (OnComparing != null)
                        OnComparing(position, position, string.Empty, currentCounter, out Cancel);
                    if (OnComparingAsync != null)
                        Cancel = await OnComparingAsync(position, position, string.Empty, currentCounter);
                }

                //mazání u paging importu
                if (deleteList2 != null && deleteList2.Count > 0)
                {
                    for (int i = 0; i < deleteList2.Count; i++)
                    {
                        if ((AbortRequest != null) && ((i % 20) == 0))
                        {
                            if (AbortRequest.IsAbortRequested())
                                return EnumFinishState.CANCELLED;
                        }
                        ISObjectBase deleteObject = deleteList2[i];
                        if (deleteObject != null)
                        {
                            try
                            {
                                deleteObject.SignedAsDeleted();
                                await deleteObject.SaveAsync();
                                if (recordCounts != null)
                                    recordCounts.IncDeletedCount();
                            }
                            catch (Exception deleteex)
                            {
                                RetVal = EnumFinishState.WITHERRORS;
                                string pIdent = deleteObject.UniqueID;
                                if (deleteObject is Product)
                                    pIdent = (deleteObject as Product).CatalogueNumber;
                                await WriteImportErrorAsync(deleteex, deleteObject.UniqueID, ActionName, pIdent);
                                if (recordCounts != null)
                                    recordCounts.IncFailedDeleteCount();
                            }
                        }
                        if (OnComparing != null && i > 0 && (i % 100) == 0)
                            OnComparing(position, i + 1, string.Empty, currentCounter, out Cancel);
                        if (OnComparingAsync != null && i > 0 && (i % 100) == 0)
                            Cancel = await OnComparingAsync(position, i + 1, string.Empty, currentCounter);
                    }
                    if (OnComparing != null)
                        OnComparing(position, position, string.Empty, currentCounter, out Cancel);
                    if (OnComparingAsync != null)
                        Cancel = await OnComparingAsync(position, position, string.Empty, currentCounter);
                }

                // The last background write is awaited before the final flush on this core.
                await Task.WhenAny(writeChangeTask);
                if (writeChangeTask.IsFaulted)
                    throw writeChangeTask.Exception;
			    // Writes whatever this core collected since the last swap.
			    await _BusinessCore.WriteChangeObjectsAsync();

                if (OnFinishCompare != null)
                    OnFinishCompare(successUpdated);
                if (OnFinishCompareAsync != null)
                    await OnFinishCompareAsync(successUpdated);

                ISObjectBase objectbase = null;
                if (OnInitAdd != null)
                    OnInitAdd(newcount, out Cancel);
                if (Cancel)
                    return EnumFinishState.CANCELLED;
                int counter = 0;
                c = (dataReader as IImportItems).BaseObjectInfos.Count;
                foreach (BaseObjectInfo newInfo in (dataReader as IImportItems).BaseObjectInfos)
                {
                    _BusinessCore.WriteTracer("ImportData", ActionName, newInfo.ExternalID);
                    // This pass tests IsNodeReleased where the sync pass tests Node for null.
                    if (!newInfo.IsNodeReleased)
                    {
                        recordCounts.IncNewCount();
                        _BusinessCore.WriteTracer("InsertData", ActionName, newInfo.ExternalID);
                        await DebugLogAsync("- adding record: " + newInfo.ExternalID);
                        string externalid = newInfo.ExternalID;
                        position++;
                        // Checked at insert positions divisible by 20 or one before, like in the
                        // compare pass.
                        if ((AbortRequest != null) && ((position % 20) == 0 || (position + 1) % 20 == 0))
                        {
                            if (AbortRequest.IsAbortRequested())
                                return EnumFinishState.CANCELLED;
                        }
                        try
                        {
                            XmlNode xmlNode = null;
                            try
                            {
                                xmlNode = await newInfo.GetNodeAsync();
							    // Records marked Deleted that had no database match are not
							    // inserted.
							    bool isDeleting = StaticFunctions.BoolFromString(StaticFunctions.GetAttributeValue(xmlNode, "Deleted"), false);
							    if (isDeleting)
							    {
								    // continue skips the counter, the flush and the progress for
								    // this record, but the finally still closes its tracer entry.
								    continue;
							    }

							    if (_Mode == EnumImportMode.BIND || _Mode == EnumImportMode.BIND_CHANGES)
                                {
                                    bool isUnchanged = false;
                                    if (xmlNode.ChildNodes.Count == 0 || (xmlNode.ChildNodes.Count == 1 && xmlNode.ChildNodes[0].ChildNodes.Count == 0))
                                    {
                                        await DebugLogAsync("  count bind record is empty" + newInfo.ExternalID);
                                        isUnchanged = true;
                                    }
                                    else
                                    {
                                        objectbase = await _BusinessCore.GetISObjectByExternalIDAsync(isobjecttype, newInfo.ExternalID);
                                        if (isProductImport)
                                        {
                                            if (objectbase.GetTotalSaveState() == EnumSaveState.ADDED)
                                                OnAddingNewProduct(newInfo.ExternalID, IDMainStoreroom, ref objectbase);
                                        }
                                        if (!(objectbase.GetTotalSaveState() == EnumSaveState.ADDED))
                                        {
                                            objectbase.PrepareForUpdate();

                                            await objectbase.LoadFromXmlAsync((XmlElement)xmlNode, true, ExchConfig.RootItem);
                                            recordCounts.IncAddedCount();
                                            if (objectbase.HasMissingKeys())
                                            {
                                                if (isProductImport && objectbase.AllMissingKeys.ContainsKey(typeof(Product)))
                                                {
                                                    reloadObjects.Add(new Tuple<BaseBusinessObject, XmlNode>(objectbase, xmlNode));
                                                    objectbase.AllMissingKeys.Remove(typeof(Product));
                                                }
                                                else
                                                {
                                                    // Unlike the sync path, incomplete inserts are also
                                                    // counted as uncompleted, and the log uses the
                                                    // source external ID.
                                                    recordCounts.IncUncompletedCount();
                                                    await WriteMissingKeysForUncompleteImportAsync(objectbase, externalid);
                                                    RetVal = EnumFinishState.WITHERRORS;
                                                }
                                            }
                                            if (CreatePictureList && AddToPictureListEnabled)
                                                InsertPictureInfo(objectbase);
                                        }
                                        else
                                        {
                                            isUnchanged = true;
                                        }
                                    }
                                    if (isUnchanged)
                                    {
                                        if (isFirstImport)
                                            recordCounts.IncUnchangedCount();
                                        else
                                            currentCounter.IncUnchangedCount();
                                    }
                                }
                                else
                                {
                                    objectbase = _BusinessCore.CreateISObjectByExternalID(isobjecttype, newInfo.ExternalID);
                                    if (isProductImport)
                                    {
                                        OnAddingNewProduct(newInfo.ExternalID, IDMainStoreroom, ref objectbase);
                                    }
                                    if (InsertDisabled && (objectbase.GetTotalSaveState() == EnumSaveState.ADDED))
                                    {
                                        await DebugLogAsync("  adding disabled, ignoring record " + newInfo.ExternalID);
                                        recordCounts.IncIgnoredNewCount();
                                    }
                                    else
                                    {
                                        await DebugLogAsync("  loading new record " + newInfo.ExternalID);
                                        objectbase.PrefillValues();
                                        StaticFuncs.SetInitProps(_BusinessCore, _ConfigName, objectbase);
                                        await objectbase.LoadFromXmlAsync((XmlElement)xmlNode, ExchConfig.RootItem);
                                        recordCounts.IncAddedCount();
                                        if (objectbase.HasMissingKeys())
                                        {
                                            if (isProductImport && objectbase.AllMissingKeys.ContainsKey(typeof(Product)))
                                            {
                                                reloadObjects.Add(new Tuple<BaseBusinessObject, XmlNode>(objectbase, xmlNode));
                                                objectbase.AllMissingKeys.Remove(typeof(Product));
                                            }
                                            else
                                            {
                                                recordCounts.IncUncompletedCount();
                                                await WriteMissingKeysForUncompleteImportAsync(objectbase, externalid);
                                                RetVal = EnumFinishState.WITHERRORS;
                                            }
                                        }

                                        if (CreatePictureList && AddToPictureListEnabled)
                                            InsertPictureInfo(objectbase);
                                    }
                                }
                                successAdded++;
                            }
                            catch (Exception e)
                            {
                                await DebugLogAsync("ERROR loading and saving record " + newInfo.ExternalID + ": ", e);

                                string catNum = string.Empty;
                                if (objectbase is Product)
                                {
                                    catNum = (objectbase as Product).CatalogueNumber;
                                    if (!string.IsNullOrEmpty(catNum))
                                        catNum = ",CN=" + catNum;
                                    else
                                        catNum = string.Empty;
                                }
                                bool ignoreError = false;
                                bool isDuplicateCatalogueNumber = false;
                                if (AllowDuplicateCatalogueNumberFromDifferentStorerooms & isProductImport)
                                {
                                    isDuplicateCatalogueNumber = e.ExceptionDeepSearch("DUPLICATECATALOGUENUMBER");
                                    if (isDuplicateCatalogueNumber)
                                    {
                                        ignoreError = DoOnDuplicateCatalogueNumber(objectbase as Product, recordCounts);
                                    }
                                }
                                else if (objectbase is Discount && ActionName == "ACTIONDISCOUNT" && e.ExceptionDeepSearch("DuplicatedStrExternalID"))
                                {
                                    await DebugLogAsync("..loading existing Discount " + externalid + " to remove");
                                    BaseBusinessObject bbo = _BusinessCore.GetISObjectByExternalID(typeof(Discount), externalid, false);
                                    Discount existingDiscount = bbo as Discount;
                                    if (existingDiscount != null)
                                    {
                                        existingDiscount.SignedAsDeleted();
                                        existingDiscount.Save();
                                        await DebugLogAsync("..existing Discount " + externalid + " deleted");
                                    }
                                }
                                else if (isProductImport && e.IsExceptionDeep(typeof(ECategoryMissing)))
                                {
                                    lock (reloadObjects)
                                    {
                                        reloadObjects.Add(new Tuple<BaseBusinessObject, XmlNode>(objectbase, xmlNode));
                                    }
                                }

                                if (!ignoreError)
                                {
                                    if (isDuplicateCatalogueNumber && objectbase is Product && objectbase.IsInserted == false)
                                    {
                                        //data konfliktu mohou vzniknout pokud mame duplicitní CN ve více skladách.
                                        if (duplicateProductsResolver == null)
                                            duplicateProductsResolver = new CircularProductsUpdateResolver();
                                        duplicateProductsResolver.Add((Product)objectbase);
                                    }
                                    if (objectbase != null)
                                    {
                                        lock (problematicobjects)
                                        {
                                            problematicobjects.Add(objectbase);
                                        }
                                    }
                                }
                                else
                                    successUpdated++;

                            }
                            counter++;
                            if ((counter % 50) == 0)
                            {
							    if (_BusinessCore.ServerMode)
							    {
								    List<BusinessCore.ChangeObjectInfo> changedObjects = _BusinessCore.ChangeObjects;
								    await Task.WhenAny(writeChangeTask);
								    if (writeChangeTask.IsFaulted)
									    throw writeChangeTask.Exception;
								    _BusinessCore.ChangeObjects = new List<BusinessCore.ChangeObjectInfo>();
								    writeChangeTask = BusinessCore.WriteChangeObjectsAsync(writeChangeCore, changedObjects);

							    }
							    else
								    await _BusinessCore.WriteChangeObjectsAsync();
						    }

                            // Reports every 50 inserts, at the end of the identity list or after
                            // 500 ms; Cancel is checked only when a report goes out.
                            if ((counter % 50 == 0 || counter == c) || LastPositionUpdatedTime.AddMilliseconds(500) < DateTime.Now)
						    {
                                if (OnAdding != null)
							    {
								    OnAdding(position, counter + 1, newInfo.ExternalID, currentCounter, out Cancel);
							    }
							    if (OnAddingAsync != null)
							    {
								    Cancel = await OnAddingAsync(position, counter + 1, newInfo.ExternalID, currentCounter);
							    }

							    LastPositionUpdatedTime = DateTime.Now;
                                if (ImportActionIDForDBLogging > 0)
                                {
                                    await UpdateActionProgressAsync(fullCount, position);
                                }
                                if (Cancel)
                                    return EnumFinishState.CANCELLED;
                            }
                            xmlNode = null;
                        }
                        finally
                        {
                            _BusinessCore.FinishTracer();
                        }
                    }
                    _BusinessCore.FinishTracer();
                    _BusinessCore.FlushTracer();
                    if (info != null && !info.IsNodeReleased)
                    {
                        info.releaseNode();
                    }
                }

                if (OnAdding != null)
                {
                    OnAdding(position, position, string.Empty, currentCounter, out Cancel);
                }
			    if (OnAddingAsync != null)
			    {
				    Cancel = await OnAddingAsync(position, position, string.Empty, currentCounter);
			    }
			    if (duplicateProductsResolver != null)
                    duplicateProductsResolver.ResolveCircularReferences();
                int problematicUpdated = 0;
                for (int i = 0; i < reloadObjects.Count; i++)
                {
                    ISObjectBase obj = reloadObjects[i].Item1 as ISObjectBase;
                    XmlNode xmlNode = reloadObjects[i].Item2;
                    EnumSaveState recordAction = EnumSaveState.UNCHANGED;
                    try
                    {
                        if (obj != null)
                        {
                            recordAction = obj.GetTotalSaveState();
                            if (obj is Product)
                            {
                                Product p = (Product)obj;
                                // On retry a product may be saved even if its category is still
                                // missing.
                                p.AllowImportWhenCategoryMissing = true;
                            }

                            await obj.LoadFromXmlAsync(xmlNode as XmlElement, ExchConfig.RootItem);
                            switch (recordAction)
                            {
                                case EnumSaveState.ADDED:
                                    successAdded++;
                                    recordCounts.IncAddedCount();
                                    break;
                                case EnumSaveState.EDITED:
                                    problematicUpdated++;
                                    if (getIsObjectEditedNow(obj, importStart))
                                        recordCounts.IncEditedCount();
                                    else
                                        if (isFirstImport)
                                        recordCounts.IncUnchangedCount();
                                    else
                                        currentCounter.IncUnchangedCount();
                                    break;
                                case EnumSaveState.DELETED:
                                    recordCounts.IncDeletedCount();
                                    problematicUpdated++;
                                    break;
                            }

                            if (obj.HasMissingKeys())
                            {
                                recordCounts.IncUncompletedCount();
                                await WriteMissingKeysForUncompleteImportAsync(obj, obj.UniqueID);
                                RetVal = EnumFinishState.WITHERRORS;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        string identity = string.Empty;
                        if (obj is Product)
                        {
                            identity = ((Product)obj).CatalogueNumber;
                        }
                        if (obj != null)
                            await WriteImportErrorAsync(e, obj.UniqueID, ActionName, identity);
                        else
                            await WriteImportErrorAsync(e, reloadObjects[i].Item1.PrimaryKey.ToString(), ActionName, identity);
                        IncFailedCounter(recordCounts, recordAction);
                    }
                }
                for (int i = 0; i < problematicobjects.Count; i++)
                {
                    // The async path also checks abort during the retries, every 20 objects.
                    if ((AbortRequest != null) && ((i % 20) == 0))
                    {
                        if (AbortRequest.IsAbortRequested())
                            return EnumFinishState.CANCELLED;
                    }
                    EnumSaveState recordAction = problematicobjects[i].GetTotalSaveState();
                    try
                    {
                        await problematicobjects[i].SaveAsync();
                        switch (recordAction)
                        {
                            case EnumSaveState.ADDED:
                                successAdded++;
                                recordCounts.IncAddedCount();
                                break;
                            case EnumSaveState.EDITED:
                                problematicUpdated++;
                                if (getIsObjectEditedNow(problematicobjects[i], importStart))
                                    recordCounts.IncEditedCount();
                                else
                                    if (isFirstImport)
                                    recordCounts.IncUnchangedCount();
                                else
                                    currentCounter.IncUnchangedCount();
                                break;
                            case EnumSaveState.DELETED:
                                recordCounts.IncDeletedCount();
                                problematicUpdated++;
                                break;
                        }

                    }
                    catch (Exception e)
                    {
                        await DebugLogAsync("Error while saving problematic object: ", e);
                        RetVal = EnumFinishState.WITHERRORS;
                        ISObjectBase isobjectBase = problematicobjects[i] as ISObjectBase;
                        string identity = string.Empty;
                        try
                        {
                            if (isobjectBase != null)
                                identity = isobjectBase.ProtocolIdentity;
                            if (e.ExceptionDeepSearch("DUPLICATECATALOGUENUMBER"))
                            {
                                if (isobjectBase is Product)
                                {
                                    Product catNumSearch = (Product)isobjectBase;
                                    if (!isobjectBase.ProtocolIdentity.ToLower().StartsWith("cn="))
                                    {
                                        if (string.IsNullOrEmpty(identity))
                                            identity = string.Empty;
                                        else
                                            identity += ", ";
                                        identity += "cn=" + (isobjectBase as Product).CatalogueNumber;
                                    }
                                    try
                                    {
                                        Product foundProduct = _BusinessCore.GetProduct(catNumSearch.CatalogueNumber);
                                        identity += ", Duplicate UID: '" + foundProduct.UniqueID + "'";
                                    }
                                    catch (EdbItmNotExists)
                                    {

                                    }
                                }
                            }
                            if (isobjectBase is Product && e.ExceptionDeepSearch("EMPTYCATALOGUENUMBER"))
                            {
                                if (string.IsNullOrEmpty(identity))
                                    identity = string.Empty;
                                else
                                    identity += ", ";
                                string ean = ((Product)isobjectBase).EAN;
                                if (!string.IsNullOrEmpty(ean))
                                    identity += "EAN=" + ean;
                                else
                                {
                                    string name = ((Product)isobjectBase).Name;
                                    if (!string.IsNullOrEmpty(name))
                                        identity += "name=" + name;
                                }
                            }

                        }
                        catch
                        {

                        }
                        if (isobjectBase != null)
                            await WriteImportErrorAsync(e, isobjectBase.UniqueID, ActionName, identity);
                        else
                            await WriteImportErrorAsync(e, problematicobjects[i].PrimaryKey.ToString(), ActionName, identity);
                        IncFailedCounter(recordCounts, recordAction);
                    }
                }

                if (duplicateProductsResolver != null)
                    await duplicateProductsResolver.FinalizeCircularReferencesAsync();
                if (OnComparing != null)
                {
                    OnComparing(position, position, string.Empty, currentCounter, out Cancel);
                }
			    if (OnComparingAsync != null)
			    {
				    Cancel = await OnComparingAsync(position, position, string.Empty, currentCounter);
			    }
			    await _BusinessCore.WriteChangeObjectsAsync();

                _BusinessCore.ClearCollectionStore();
                if (isProductImport)
                {
                    if (IsFirstProductImport)
                        IsFirstProductImport = false;
                }
                if (problematicUpdated > 0)
                {
                    OnFinishCompare?.Invoke(successUpdated + problematicUpdated);
                    if (OnFinishCompareAsync != null)
                        await OnFinishCompareAsync(successUpdated + problematicUpdated);
                }
            }
            finally
            {
                // Waits for the last background write even when the body threw, before its
                // database engine is disposed; a fault here is not rethrown.
                await Task.WhenAny(writeChangeTask);
                // The clone's database engine is disposed only after its last write has finished.
                writeChangeCore.DBEngineMod.Dispose();
            }

            // Finish events run after the finally, so the background writer is already closed.
            if (OnFinishAdd != null)
                OnFinishAdd(successAdded);
            if (OnFinishAddAsync != null)
                await OnFinishAddAsync(successAdded);
            if (RetVal == EnumFinishState.UNDEFINED)
                RetVal = EnumFinishState.SUCCESS;
            if (OnFinishAction != null)
                OnFinishAction((int)RetVal);
            if (OnFinishActionAsync != null)
                await OnFinishActionAsync((int)RetVal);
            recordCounts.ChildCounter = null;
            return RetVal;
        }
        /// <summary>
        /// Logs an object that was saved but lost references, with the missing keys of each type in
        /// the error's Data.
        /// </summary>
        private void WriteMissingKeysForUncompleteImport(BaseBusinessObject o, string externalid)
        {
            ISObjectBase isObj;
            if ((isObj = o as ISObjectBase) != null)
            {
                if (isObj.HasMissingKeys())
                {
                    string pIdent = string.Empty;
                    if (o is Product)
                    {
                        Product p = (Product)o;
                        if (string.IsNullOrEmpty(pIdent))
                            pIdent = string.Empty;
                        else
                            pIdent += ", ";
                        pIdent += "CatNum='" + p.CatalogueNumber + "'";
                    }
                    // The type name is used as is for types other than Product, Level and
                    // Property.
                    string objType = o.GetType().Name;
                    string suffix = string.Empty;
                    if (o.GetType() == typeof(Product))
                    {
                        objType = "Produkt";
                    }
                    else if (o.GetType() == typeof(Level))
                    {
                        objType = "Kategorie";
                        suffix = "a";
                    }
                    else if (o.GetType() == typeof(Property))
                        objType = "Parametr";
                    // Czech message with gender agreement: suffix "a" makes byl/uložen feminine
                    // for Kategorie.
                    string msg = String.Format("{0} s unikátním ID '{1}' byl{2} uložen{2}, některá data však byla při importu vynechána.", objType, externalid, suffix);
                    Exception error = new UncompleteObjectImport(msg);
                    foreach (System.Type missingKeyType in isObj.AllMissingKeys.Keys)
                    {
                        // One Data entry per missing type, e.g. key "Missing Storeroom" with the
                        // joined keys "S1, S2".
                        error.Data.Add("Missing " + missingKeyType.Name, string.Join(", ", isObj.AllMissingKeys[missingKeyType]));
                    }
                    // Logged through the normal error path, so it also sets LastError and, with an
                    // action ID, writes the action log.
                    WriteImportError(error, externalid, ActionName, pIdent);
                }
            }
        }
        /// <summary>
        /// Async twin; it logs through WriteImportErrorAsync.
        /// </summary>
        private async Task WriteMissingKeysForUncompleteImportAsync(BaseBusinessObject o, string externalid)
        {
            ISObjectBase isObj;
            if ((isObj = o as ISObjectBase) != null)
            {
                if (isObj.HasMissingKeys())
                {
                    string pIdent = string.Empty;
                    if (o is Product)
                    {
                        Product p = (Product)o;
                        if (string.IsNullOrEmpty(pIdent))
                            pIdent = string.Empty;
                        else
                            pIdent += ", ";
                        pIdent += $"CatNum='{p.CatalogueNumber}'";
                    }
                    string objType = o.GetType().Name;
                    string suffix = string.Empty;
                    if (o.GetType() == typeof(Product))
                    {
                        objType = "Produkt";
                    }
                    else if (o.GetType() == typeof(Level))
                    {
                        objType = "Kategorie";
                        suffix = "a";
                    }
                    else if (o.GetType() == typeof(Property))
                        objType = "Parametr";
                    string msg = String.Format("{0} s unikátním ID '{1}' byl{2} uložen{2}, některá data však byla při importu vynechána.", objType, externalid, suffix);
                    Exception error = new UncompleteObjectImport(msg);
                    foreach (System.Type missingKeyType in isObj.AllMissingKeys.Keys)
                    {
                        error.Data.Add("Missing " + missingKeyType.Name, string.Join(", ", isObj.AllMissingKeys[missingKeyType]));
                    }
                    await WriteImportErrorAsync(error, externalid, ActionName, pIdent);
                }
            }
        }
        /// <summary>
        /// Writes progress and total to the import action row identified by
        /// ImportActionIDForDBLogging.
        /// </summary>
        private async Task UpdateActionProgressAsync(int fullCount, int progress)
        {
            await _BusinessCore.DBEngineMod.ExecuteNonQueryAsync("EXCH_sp_update_importaction", CommandType.StoredProcedure, "EXCH_sp_update_importaction",
                new SqlParameter("@intIDImportAction", ImportActionIDForDBLogging),
                new SqlParameter("@intProgress", progress),
                new SqlParameter("@intFullCount", fullCount));

        }
        /// <summary>
        /// In bind modes the object may be an ISObject itself; otherwise the external ID is read
        /// from the wrapped ISObject.
        /// </summary>
        private string getExternalID(BaseBusinessObject o)
        {
            // Outside bind modes every object must be an ISObjectBase, since the ID is read from
            // its wrapped ISObject.
            string RetVal;
            if (_Mode == EnumImportMode.BIND || _Mode == EnumImportMode.BIND_CHANGES)
            {
                if (o is ISObject)
                    RetVal = (o as ISObject).ExternalID;
                else
                    RetVal = (o as ISObjectBase).ISObject.ExternalID;
            }
            else
                RetVal = (o as ISObjectBase).ISObject.ExternalID;
            return RetVal;
        }

        /// <summary>
        /// Decides how a product record from one storeroom relates to one that already shares its
        /// catalogue number.
        /// </summary>
        private BeforeImportProductResult DoBeforeImportProduct(Product product, BaseObjectInfo currentIdentity, Storeroom mainStoreroom)
        {
            // Insert state comes from the total save state rather than IsInserted, so a product in
            // ADDED state is treated as new.
            bool isInsert = product.GetTotalSaveState() == EnumSaveState.ADDED;
            BeforeImportProductResult RetVal = new BeforeImportProductResult(isInsert);
            RetVal.LoadFromXmlDisabled = false;
            RetVal.IgnoredRecord = false;
            BaseObjectInfo info;

            int IDMainStoreroom = 0;
            string sMainUID = string.Empty;
            if (mainStoreroom != null)
            {
                IDMainStoreroom = mainStoreroom.IDStoreroom;
                sMainUID = mainStoreroom.UniqueID;
            }
            // A new record whose unique ID collided in an earlier run either reuses the stored
            // product, for the main storeroom, or is ignored.
            if (isInsert && this._DuplicateCatalogueNumbers != null && IsFirstProductImport == false)
            {
                int tmpStoreroomID;
                // Looks up the unique ID recorded by DoOnDuplicateCatalogueNumber in an earlier
                // import; storeroom 0 means no entry.
                Product existingProductWithDublicateCatalogueNumber = this.FindExistingProductWithDuplicateCatalogueNumber(product.UniqueID, out tmpStoreroomID);
                if (existingProductWithDublicateCatalogueNumber != null && tmpStoreroomID > 0)
                {
                    // e.g. main storeroom 1 and recorded storeroom 1 reuse the stored product,
                    // while recorded storeroom 4 ignores the record.
                    if (tmpStoreroomID == IDMainStoreroom)
                    {
                        RetVal.ReplaceByProduct = existingProductWithDublicateCatalogueNumber;
                        RetVal.IsInsert = false;
                    }
                    else
                        RetVal.IgnoredRecord = true;
                }
            }
            else
                if (!isInsert)
            {
                // Without a storeroom on the product the result stays unchanged, and the record is
                // loaded normally.
                if (product.Storeroom != null)
                {
                    if (currentIdentity != null)
                    {
                        info = currentIdentity;

                        // For an existing product the source storeroom decides: data from the main
                        // storeroom, or from the product's own storeroom when it has no main
                        // storeroom entry, is loaded; anything else updates only the amount.
                        string tmpStoreroomUID = StaticFunctions.GetNodeValue(info.Node,"STOREROOM/@UniqueID");
                        bool isChange = false;
                        if(!string.IsNullOrEmpty(tmpStoreroomUID ))
                        {
                            if (mainStoreroom != null)
                            {
                                if (tmpStoreroomUID != sMainUID)
                                {
                                    var pinstorerooms = product.getProductInStorerooms();
                                    // A non-main source is taken in full only when the product has
                                    // no main storeroom entry and its own storeroom is that
                                    // source.
                                    if (!pinstorerooms.ContainsStoreroom(sMainUID) && product.Storeroom.UniqueID == tmpStoreroomUID)
                                        isChange = true;
                                }
                                else
                                {
                                    isChange = true;
                                }
                            }
                            else
                            {
                                if (product.Storeroom.UniqueID == tmpStoreroomUID)
                                    isChange = true;
                            }
						    RetVal.IgnoredRecord = !isChange;
						    if (isChange == false)
                            {
                                // e.g. a record from another storeroom with AMOUNTINSTORE 12 sets
                                // that amount and skips the load; without the element the record
                                // is ignored.
                                string tmpStr = StaticFunctions.GetNodeValue(info.Node,"AMOUNTINSTORE");
                                if (!string.IsNullOrEmpty(tmpStr))
                                {
                                    // For another storeroom only the stock amount for that
                                    // storeroom is taken, and the full XML load is skipped.
                                    product.AmountInStore = (double)StaticFunctions.ConvertToSystemType(tmpStr, typeof(double));
                                    // Ties the amount to the source storeroom, looked up by its
                                    // unique ID.
                                    product.AmountForStoreroom = _BusinessCore.GetStoreroom(tmpStoreroomUID);
                                    RetVal.LoadFromXmlDisabled = true;
                                    RetVal.IgnoredRecord = false;
                                }
                            }
                        }
                        else
                            isChange = true;
					}
                    return RetVal;
                }
            }
            return RetVal;
        }

        /// <summary>
        /// Swaps in the product already stored in the main storeroom; the return value tells
        /// whether the swap happened.
        /// </summary>
        private bool OnAddingNewProduct(string uniqueID, int IDMainStoreroom, ref ISObjectBase o)
        {
            // Requires the duplicate table to exist, which it does only after at least one merge
            // on this instance.
            if (AllowDuplicateCatalogueNumberFromDifferentStorerooms && this._DuplicateCatalogueNumbers != null)
            {
                int tmpStoreroomID;
                Product existingProductWithDublicateCatalogueNumber = this.FindExistingProductWithDuplicateCatalogueNumber(uniqueID, out tmpStoreroomID);
                if (existingProductWithDublicateCatalogueNumber != null && tmpStoreroomID > 0)
                {
                    // Records from other storerooms keep the new object; only the main storeroom
                    // redirects.
                    if (tmpStoreroomID == IDMainStoreroom)
                    {
                        o = existingProductWithDublicateCatalogueNumber;
                        return true;
                    }
                }
            }
            return false;
        }

        private Product FindExistingProductWithDuplicateCatalogueNumber(string uniqueID, out int IDStoreroom)
        {
            Product res = null;
            DuplicateCatalogueNumberItem item = this.DuplicateCatalogueNumbers.getItem(uniqueID);
            if (item != null)
            {
                // Loads the stored product again by the ID recorded when the duplicate was merged.
                res = _BusinessCore.GetProduct(item.IDTargetProduct, false);
                IDStoreroom = item.IDStoreroom;
            }
            else
                IDStoreroom = 0;
            return res;
        }

        /// <summary>
        /// Merges a product rejected for a duplicate catalogue number into the stored one:
        /// main-storeroom data is copied apart from the amount, and another storeroom is added as a
        /// storeroom entry. Returns true when the stored product was saved, so the caller drops the
        /// error.
        /// </summary>
        private bool DoOnDuplicateCatalogueNumber(Product newProduct, RecordCounts recordCounts)
        {
            // The stored product that holds the same catalogue number.
            Product existingProduct = _BusinessCore.GetProduct(newProduct.CatalogueNumber);
            // Recorded only when the rejected product has a storeroom, so later records with that
            // unique ID can be redirected or ignored.
            if (newProduct.Storeroom != null)
                DuplicateCatalogueNumbers.Add(newProduct.UniqueID, existingProduct.IDProduct, newProduct.IDStoreroom);
            // Checked before any change, so a product first touched now counts once as edited
            // below.
            bool wasImported = getWasObjectAlreadyEdited(existingProduct);
            bool isChange = false;

            if (newProduct.Storeroom != null && newProduct.Storeroom.IsMain)
            {
                Product.CloneProductOptions cloneOptions = new Product.CloneProductOptions(true);
                cloneOptions.WithStorerooms = false;
                // Copies the values of the main-storeroom product onto the stored one, leaving out
                // storerooms and AmountInStore.
                newProduct.CloneItemTo(existingProduct, cloneOptions, new string[] { "AmountInStore" });
                // Copying alone does not count as a change; unless the storeroom branch below
                // runs, the method returns false and the caller keeps the error.
                isChange = false;
            }
            // e.g. stored in storeroom 1 and rejected from storeroom 2 adds a storeroom-2 entry;
            // both in storeroom 1 changes nothing here.
            if (existingProduct.IDStoreroom > 0 && newProduct.IDStoreroom > 0 && existingProduct.IDStoreroom != newProduct.IDStoreroom)
            {
                // Set for the duration of the storeroom changes and cleared in the finally, even
                // when they throw.
                existingProduct.ProductInStoreroomsFromAllItemsDisabled = true;
                try
                {
                    if (this._Mode == EnumImportMode.ALL)
                    {
                        // In ALL mode old storeroom entries are reset against the core's import
                        // start before the new one is added.
                        existingProduct.ProductInStorerooms.ResetOldItems(_BusinessCore.DateImportStart);
                    }
                    ProductInStoreroom newProduictInStoreroom = existingProduct.AddNewStoreroom(newProduct.Storeroom);
                    newProduictInStoreroom.Amount = newProduct.AmountInStore;
                    newProduictInStoreroom.AmountValidOn = newProduct.AmountInStoreValidOn;
					// IDES2 falls back to the rejected product's unique ID when it has none of its
					// own.
					if (!string.IsNullOrEmpty(newProduct.IDES2))
						newProduictInStoreroom.IDES2 = newProduct.IDES2;
					else
						newProduictInStoreroom.IDES2 = newProduct.UniqueID;

					// Stock becomes the sum over storerooms, e.g. 5 in one and 3 in another gives
					// 8.
					double? sumAmount = existingProduct.ProductInStorerooms.GetSumAmount();
                    if (sumAmount.HasValue)
                        existingProduct.AmountInStore = sumAmount.Value;
                    isChange = true;
                }
                finally
                {
                    existingProduct.ProductInStoreroomsFromAllItemsDisabled = false;
                }
            }
            if (isChange == true)
            {
                existingProduct.Save();
                // Counted as edited only when this import has not already touched the product.
                if (!wasImported && recordCounts != null)
                {
                    recordCounts.IncEditedCount();
                }
                // True makes the caller drop the error and skip the failure count.
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Async twin with the same steps; the storeroom reset, the new entry and the sum are
        /// awaited.
        /// </summary>
        private async Task<bool> DoOnDuplicateCatalogueNumberAsync(Product newProduct, RecordCounts recordCounts)
        {
            Product existingProduct = _BusinessCore.GetProduct(newProduct.CatalogueNumber);
            if (newProduct.Storeroom != null)
                DuplicateCatalogueNumbers.Add(newProduct.UniqueID, existingProduct.IDProduct, newProduct.IDStoreroom);
            bool wasImported = getWasObjectAlreadyEdited(existingProduct);
            bool isChange = false;

            if (newProduct.Storeroom != null && newProduct.Storeroom.IsMain)
            {
                Product.CloneProductOptions cloneOptions = new Product.CloneProductOptions(true);
                cloneOptions.WithStorerooms = false;
                newProduct.CloneItemTo(existingProduct, cloneOptions, new string[] { "AmountInStore" });
                isChange = false;
            }
            if (existingProduct.IDStoreroom > 0 && newProduct.IDStoreroom > 0 && existingProduct.IDStoreroom != newProduct.IDStoreroom)
            {
                existingProduct.ProductInStoreroomsFromAllItemsDisabled = true;
                try
                {
                    if (this._Mode == EnumImportMode.ALL)
                    {
						await existingProduct.ProductInStorerooms.ResetOldItemsAsync(_BusinessCore.DateImportStart);
                    }
                    ProductInStoreroom newProduictInStoreroom = await existingProduct.AddNewStoreroomAsync(newProduct.Storeroom);
                    newProduictInStoreroom.Amount = newProduct.AmountInStore;
                    newProduictInStoreroom.AmountValidOn = newProduct.AmountInStoreValidOn;
					if (!string.IsNullOrEmpty(newProduct.IDES2))
						newProduictInStoreroom.IDES2 = newProduct.IDES2;
					else
						newProduictInStoreroom.IDES2 = newProduct.UniqueID;

					double? sumAmount = await existingProduct.ProductInStorerooms.GetSumAmountAsync();
                    if (sumAmount.HasValue)
                        existingProduct.AmountInStore = sumAmount.Value;
                    isChange = true;
                }
                finally
                {
                    existingProduct.ProductInStoreroomsFromAllItemsDisabled = false;
                }
            }
            if (isChange == true)
            {
                await existingProduct.SaveAsync();
                if (!wasImported && recordCounts != null)
                {
                    recordCounts.IncEditedCount();
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// UNCHANGED adds nothing, e.g. for a failure before an action was chosen.
        /// </summary>
        private static void IncFailedCounter(RecordCounts recordCounts, EnumSaveState recordAction)
        {
            switch (recordAction)
            {
                case EnumSaveState.ADDED:
                    recordCounts.IncFailedAddCount();
                    break;
                case EnumSaveState.EDITED:
                    recordCounts.IncFailedEditCount();
                    break;
                case EnumSaveState.DELETED:
                    recordCounts.IncFailedDeleteCount();
                    break;
            }
        }

        /// <summary>
        /// Records already touched earlier in this import (editedBefore) are counted only in the
        /// per-run counter, so totals are not counted twice.
        /// </summary>
        private void IncUpdateCounter(RecordCounts globalCounter, RecordCounts currentCounter, BaseBusinessObject o,
                                                            DateTime importStart, bool isFirstImport, bool editedBefore, EnumSaveState action)
        {
            bool isDeleted = false;
            // When the object is an ISObject, its own deleted flag is used; otherwise that of the
            // wrapped ISObject.
            if (o is ISObject)
                isDeleted = (o as ISObject).IsDeleted;
            else if (o is ISObjectBase)
                isDeleted = (o as ISObjectBase).ISObject.IsDeleted;
            // A deleted object counts as deleted in the shared counter, whatever the action.
            if (isDeleted)
                globalCounter.IncDeletedCount();
            else
            {
                bool wasChangedInProxies = editedBefore;
                if (wasChangedInProxies == false)
                {
                    // e.g. EDITED on an object changed since importStart counts one edit; an
                    // untouched one counts as unchanged, in the shared counter on the first run.
                    if (action == EnumSaveState.ADDED || getIsObjectEditedNow(o, importStart))
                    {
                        if (action == EnumSaveState.ADDED)
                        {
                            globalCounter.IncAddedCount();
                        }
                        else
                        {
                            globalCounter.IncEditedCount();
                        }
                    }
                    else if (isFirstImport)
                    {
                        globalCounter.IncUnchangedCount();
                    }
                    else
                        currentCounter.IncUnchangedCount();
                }
                else
                {
                    if (getIsObjectEditedNow(o, importStart))
                    {
                        currentCounter.IncEditedCount();
                    }
                    else
                        currentCounter.IncUnchangedCount();
                }
                ISObjectBase importedObject;
                if ((importedObject = o as ISObjectBase) != null)
                {
                    if (importedObject.HasMissingKeys())
                    {
                        // Incomplete objects also count as uncompleted in the per-run counter.
                        currentCounter.IncUncompletedCount();
                    }
                }
            }
        }

        /// <summary>
        /// The first run adds to the shared counter, later runs to the per-run counter.
        /// </summary>
        private static void IncExistingCounter(RecordCounts globalCounter, RecordCounts currentCounter, bool isFirstImport)
        {
            if (isFirstImport)
                globalCounter.IncExistingCount();
            else
                currentCounter.IncExistingCount();
        }

        /// <summary>
        /// Same first-run split as IncExistingCounter, for ignored new records.
        /// </summary>
        private static void IncIgnoredNewCounter(RecordCounts globalCounter, RecordCounts currentCounter, bool isFirstImport, EnumSaveState state, BaseBusinessObject o)
        {
            if (isFirstImport)
                globalCounter.IncIgnoredNewCount();
            else
                currentCounter.IncIgnoredNewCount();
        }

        /// <summary>
        /// True when the object was created or changed since the business core's import start;
        /// errors are treated as false.
        /// </summary>
        private bool getWasObjectAlreadyEdited(BaseBusinessObject o)
        {
            try
            {
                if (o is ISObjectBase && (o as ISObjectBase).ISObject != null)
                {
                    ISObjectBase isObjectBase = o as ISObjectBase;
                    // Creation or change at or after the core's import start gives true, e.g. a
                    // change made during this import.
                    if (isObjectBase.ISObject.CreatedOn.CompareTo(_BusinessCore.DateImportStart) >= 0 || isObjectBase.ChangedOn.CompareTo(_BusinessCore.DateImportStart) >= 0)
                        return true;
                    return false;
                }
                else
                if (o is ISObject)
                {
                    ISObject isObject = o as ISObject;
                    if (isObject.CreatedOn.CompareTo(_BusinessCore.DateImportStart) >= 0 || isObject.ChangedOn.CompareTo(_BusinessCore.DateImportStart) >= 0)
                        return true;
                    return false;
                }
                return false;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Compares against this run's start; unknown object types and errors count as edited.
        /// </summary>
        private bool getIsObjectEditedNow(BaseBusinessObject o, DateTime importStart)
        {
            using (Profiler.Profile(this))
            {
                try
                {
                    if (o is ISObjectBase && (o as ISObjectBase).ISObject != null)
                    {
                        ISObjectBase isObjectBase = o as ISObjectBase;
                        // Outside server mode, an object with unsaved or just applied partial
                        // updates also counts as edited.
                        if (isObjectBase.ISObject.CreatedOn.CompareTo(importStart) >= 0 || isObjectBase.ChangedOn.CompareTo(importStart) >= 0)
                            return true;
                        else if (!_BusinessCore.ServerMode && (isObjectBase.IsPartiallyUpdatedAndNotSaved() || isObjectBase.WasCurrentlyPartiallyUpdated()))
                            return true;
                        return false;
                    }
                    else
                    if (o is ISObject)
                    {
                        ISObject isObject = o as ISObject;
                        if (isObject.CreatedOn.CompareTo(importStart) >= 0 || isObject.ChangedOn.CompareTo(importStart) >= 0)
                            return true;
                        return false;
                    }
                    return true;
                }
                catch
                {
                    return true;
                }
            }

        }

        /// <summary>
        /// Writes to the import error table and, when an action ID is set, to the action log; a
        /// logging failure rethrows with the description attached.
        /// </summary>
        private void WriteImportError(Exception e, string externalid, string Action, string ProtocolIdentity)
        {
            using (Profiler.Profile(this))
            {
                // Full exception text used for LastError, the error row and the data added on a
                // logging failure.
                string ErrorDescription = StaticFunctions.ExceptionsToString(e, true, true, true);
                #region Set last error
                _LastError = string.Format("ExternalID: {0}, ProtocolIdentity: {1}, Action: {2}, Error: {3}", externalid, ProtocolIdentity, Action, ErrorDescription);
                #endregion
                {
                    // Eight fixed parameters, plus ClientID for the _ex procedure on clients.
                    int paramsCount = 8;
                    if (_BusinessCore.UseClientIDForImportTables && !this._BusinessCore.ServerMode)
                        paramsCount++;
                    SqlParameter[] myParams = new SqlParameter[paramsCount];
                    myParams[0] = new SqlParameter("@strExternalID", externalid);
                    myParams[1] = new SqlParameter("@intISObjectType", isobjecttype.PrimaryKey);
                    myParams[2] = new SqlParameter("@importstate", -1);
                    myParams[3] = new SqlParameter("@strError", e.GetType().Name);
                    myParams[4] = new SqlParameter("@strErrorDescription", ErrorDescription.Replace("'", "''"));
                    myParams[5] = new SqlParameter("@strAction", Action);
                    myParams[6] = new SqlParameter("@ExchangeID", _BusinessCore.ExchangeID);
                    if (ProtocolIdentity == null) ProtocolIdentity = string.Empty;
                    myParams[7] = new SqlParameter("@ProtocolIdentity", ProtocolIdentity.Replace("'", "''"));
                    string procNameClient = "sp_insert_import_error_client";
                    if (_BusinessCore.UseClientIDForImportTables && !this._BusinessCore.ServerMode)
                    {
                        procNameClient = "sp_insert_import_error_client_ex";
                        myParams[8] = new SqlParameter("@ClientID", _BusinessCore.ClientID);
                    }
                    try
                    {
                        // Server mode always uses sp_insert_import_error; clients use the client
                        // procedure, or its _ex variant with ClientID.
                        if (_BusinessCore.ServerMode)
                            _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, "sp_insert_import_error", myParams);
                        else
                            _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, procNameClient, myParams);
                        if (this.ImportActionIDForDBLogging > 0)
                        {
                            // Also writes a failed-item row in the import action tables, with the
                            // exchange's data part.
                            this.WriteImportErrorToDBLog(e, externalid, ProtocolIdentity, _BusinessCore.ExchangeForDataPart);
                        }
                    }
                    catch (Exception f)
                    {
                        f.Data.Add("Error", ErrorDescription);
                        // throw without an argument rethrows the logging failure with its original
                        // stack trace.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Writes one failed-item row: action ID, data part, unique ID, the protocol identity as
        /// another ID, message and details.
        /// </summary>
        private void WriteImportErrorToDBLog(Exception e, string externalid, string ProtocolIdentity, int dataPart)
        {
            SqlParameter[] parameters = new SqlParameter[6];
            parameters[0] = new SqlParameter("@intIDImportAction", this.ImportActionIDForDBLogging);
            parameters[1] = new SqlParameter("@intDataPart", dataPart);
            parameters[2] = new SqlParameter("@strUniqueID", externalid);
            parameters[3] = new SqlParameter("@strAnotherID", ProtocolIdentity);
            parameters[4] = new SqlParameter("@strMessage", e.Message);
            parameters[5] = new SqlParameter("@strDetails", StaticFunctions.ExceptionsToString(e, false, true, false));
            _BusinessCore.DBEngineMod.ExecuteProcedureNonQuery("EXCH_sp_write_importaction_faileditem", parameters);
        }
        private async Task WriteImportErrorToDBLogAsync(Exception e, string externalid, string ProtocolIdentity, int dataPart)
        {
            var myParams = new SqlParameter[6];
            myParams[0] = new SqlParameter("@intIDImportAction", this.ImportActionIDForDBLogging);
            myParams[1] = new SqlParameter("@intDataPart", dataPart);
            myParams[2] = new SqlParameter("@strUniqueID", externalid);
            myParams[3] = new SqlParameter("@strAnotherID", ProtocolIdentity);
            myParams[4] = new SqlParameter("@strMessage", e.Message);
            myParams[5] = new SqlParameter("@strDetails", StaticFunctions.ExceptionsToString(e, false, true, false));
            await _BusinessCore.DBEngineMod.ExecuteProcedureNonQueryAsync("EXCH_sp_write_importaction_faileditem", myParams);
        }

        /// <summary>
        /// Async twin; unlike the sync version it does not set LastError and does not attach the
        /// description to a logging failure.
        /// </summary>
        private async Task WriteImportErrorAsync(Exception e, string externalid, string Action, string ProtocolIdentity)
        {
            using (Profiler.Profile(this))
            {
                string ErrorDescription = StaticFunctions.ExceptionsToString(e, true, true, true);
                int paramsCount = 8;
                if (_BusinessCore.UseClientIDForImportTables && !this._BusinessCore.ServerMode)
                    paramsCount++;
                SqlParameter[] myParams = new SqlParameter[paramsCount];
                myParams[0] = new SqlParameter("@strExternalID", externalid);
                myParams[1] = new SqlParameter("@intISObjectType", isobjecttype.PrimaryKey);
                myParams[2] = new SqlParameter("@importstate", -1);
                myParams[3] = new SqlParameter("@strError", e.GetType().Name);
                myParams[4] = new SqlParameter("@strErrorDescription", ErrorDescription.Replace("'", "''"));
                myParams[5] = new SqlParameter("@strAction", Action);
                myParams[6] = new SqlParameter("@ExchangeID", _BusinessCore.ExchangeID);
                if (ProtocolIdentity == null) ProtocolIdentity = string.Empty;
                myParams[7] = new SqlParameter("@ProtocolIdentity", ProtocolIdentity.Replace("'", "''"));
                string procNameClient = "sp_insert_import_error_client";
                if (_BusinessCore.UseClientIDForImportTables && !this._BusinessCore.ServerMode)
                {
                    procNameClient = "sp_insert_import_error_client_ex";
                    myParams[8] = new SqlParameter("@ClientID", _BusinessCore.ClientID);
                }
                if (_BusinessCore.ServerMode)
                    await _BusinessCore.DBEngineMod.ExecuteNonQueryAsync(CommandType.StoredProcedure, "sp_insert_import_error", myParams);
                else
                    await _BusinessCore.DBEngineMod.ExecuteNonQueryAsync(CommandType.StoredProcedure, procNameClient, myParams);
                if (ImportActionIDForDBLogging > 0)
                {
                    await WriteImportErrorToDBLogAsync(e, externalid, ProtocolIdentity, _BusinessCore.ExchangeForDataPart);
                }
            }
        }
    }
}
