/*
 * Reads a collection's item count and pages of items through the dynamic SQL procedure selected
 * for it, and adds single objects to the collection. ReadCountItemsAsync, ReadItems and
 * ReadItemsAsync follow one path: they may first rewrite the filters through
 * setupForCombinedPropertyKey, then copy request context (grouping flags, fulltext options, SQL
 * parameters, preview mode, and for counts also language, price and currency) onto SqlProcedure.
 * They open the personal-data key if the query uses encryption and call the module from
 * Get_Module. Last, they map constraint names onto result columns and save to cache. They share
 * _ObjectDataList, _primaryKeys, UsedQuery and OpeningTime, and they turn a non-OK module state
 * into an exception carrying diagnostic Data, which is also passed to SetLastError.
 */
#region using ...
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data.SqlClient;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.General;
using System.Web.Configuration;
using Quaretix.InShop.Modules;
#endregion

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Zakladni kolekce (Entita-List)
	/// </summary>
	public partial class BasicCollection : InShopCollection, IInShopCollection
	{
		/// <summary>
		/// Query executed while last select operation in this collection
		/// </summary>
		public string UsedQuery { get; set; }

		/// <summary>
		/// time needed while opening
		/// </summary>
		public TimeSpan OpeningTime
		{
			// Adds up across reads: each database read adds its elapsed time with +=, and nothing
			// in these methods resets it, so repeated opens sum their durations.
			get { return _openingTime; }
			set { _openingTime = value; }
		}

		#region ReadCountItems
		/// <summary>
		/// Ctu jen pocet polozek (u nekterych collection se muze podivat rovnou do configu)
		/// </summary>
		/// <returns></returns>
		protected virtual async Task<int> ReadCountItemsAsync()
		{
			// maGuid times the whole count call and mGuid only the database part; each is started
			// by the ref overload of LogFunctionDuration and closed by the single-argument
			// overload.
			Guid mGuid = Guid.NewGuid(), maGuid = Guid.NewGuid();
			BaseModule mod = Get_Module();
			int outCount = 0;
			if (OnReadCountInit != null)
			{
				OnReadCountInit(EventArgs.Empty);
			}
			_DynamicSql.CountOnly = CountOnly;

			// The combined-key setup adds filter conditions and then checks whether SqlProcedure
			// is set, so it has to run before the null check on SqlProcedure below.
			if (IsCombinedPropertyKeyQueryEnabled && !string.IsNullOrEmpty(CombinedPropertyKey))
			{
				setupForCombinedPropertyKey();
			}
			_DynamicSql.AllowedQueries = _BusinessCore.AllowedQueries;
			//Sql procedura selectnuta - zkusim zda nemam v cache
			if (_DynamicSql.SqlProcedure != null)
			{
				if (_BusinessCore.LogDurationEnabled())
				{
					if (ParentObject == null)
						_BusinessCore.LogFunctionDuration("ReadCountItems", "Type: " + this.GetType().ToString(), ref maGuid);
					else
						_BusinessCore.LogFunctionDuration("ReadCountItems", "Type: " + this.GetType().ToString() + " for parenta " + ParentObject.PrimaryKey.ToString(), ref maGuid);
				}

				// Set before the cache lookup, so both the cache branch and the database branch
				// see the same level count and preview flag.
				DynamicSql.SqlProcedure.LevelsCount = DynamicSql.LevelsCount;
				DynamicSql.SqlProcedure.IsPreviewMode = _BusinessCore.PreviewMode;
				//Primo jde v pripade ze jsem nejaky objekt nacetl (insert select update) a pak otevru nebo i když to nevím?
				if (CacheEnabled && ReadItemsCountFromCache(out outCount))
				{
					// A cached count alone is enough here: the finish event fires, the whole-call
					// timer closes, and the method returns without any database access.
					if (OnReadCountFinish != null)
					{
						OnReadCountFinish(EventArgs.Empty);
					}
					_BusinessCore.LogFunctionDuration(maGuid);
					_loadedCountFromCache = true;
					// Cleared as on the database path, because the list contents may no longer
					// match earlier keys.
					_primaryKeys = null;
					// Only the count is known, so the list is resized to that many null slots to
					// keep Count consistent. For example, a cached count of 25 with an empty list
					// gives a new DataList of 25 null entries, while a list that already has 25
					// entries is kept.
					if (_ObjectDataList == null || _ObjectDataList.Count != outCount)
					{
						//NE null - vytvorim korektni pocet
						_ObjectDataList = new DataList();
						BaseBusinessObject[] arList = new BaseBusinessObject[outCount];
						_ObjectDataList.AddRange(arList);
					}
					return outCount;
				}

				// Because of short-circuiting, ReadItemsFromCache(0, 0) is only tried when caching
				// is on, and the database branch runs when caching is off or that full cache read
				// returns false.
				if (CacheEnabled == false || ReadItemsFromCache(0, 0) == false)
				{
					if (_BusinessCore.LogDurationEnabled())
					{
						if (ParentObject == null)
							_BusinessCore.LogFunctionDuration("ReadCountItemsFromDB", "Type: " + this.GetType().ToString(), ref mGuid);
						else
							_BusinessCore.LogFunctionDuration("ReadCountItemsFromDB", "Type: " + this.GetType().ToString() + " for parenta " + ParentObject.PrimaryKey.ToString(), ref mGuid);
					}

					// The is-pattern also handles null: with no active language the language IDs
					// are left as they were.
					if (_BusinessCore.ActiveLanguage is Language)
					{
						DynamicSql.CurrentLangID = _BusinessCore.ActiveLanguage.IDLanguage;
						DynamicSql.SqlProcedure.CurrentLanguageID = _BusinessCore.ActiveLanguage.IDLanguage;
					}
					// The price context is written only for query configs that need it; the VAT
					// country is written only when an active one exists.
					if (DynamicSql.SqlProcedure.QueryConfig.PriceContextNeeded)
					{
						//kvuli vypoctum (vlozenim idpricecontextu do prazdneho dat jen pri INSERT SELECT nebo SELECT protze priceContext muze byt null (obchod beze login. zakaznika))
						DynamicSql.SqlProcedure.PriceContextID = _BusinessCore.PriceModule.IDPriceContext;
						if (_BusinessCore.PriceModule.ActiveVatCountry is Country)
							DynamicSql.SqlProcedure.VatCountryID = _BusinessCore.PriceModule.ActiveVatCountry.IDCountry;
					}
					// Target country and currency are taken only once the price module has been
					// created.
					if (_BusinessCore.PriceModuleCreated)
					{
						DynamicSql.SqlProcedure.TargetCountryID = _BusinessCore.PriceModule.TargetCountry.IDCountry;
						if (_BusinessCore.PriceModule.ActiveCurrency is Currency)
							DynamicSql.SqlProcedure.CurrencyID = _BusinessCore.PriceModule.ActiveCurrency.IDCurrency;
					}

					// Both flags are written in both branches, so a value from an earlier grouping
					// request cannot stay on the same procedure object.
					if (_BusinessCore.IsGrouping)
					{
						DynamicSql.SqlProcedure.ParamsSearchInAllGroup = ParamsSearchInAllGroup;
						// Ulozeni zda je to full gruping
						DynamicSql.SqlProcedure.FilterRoot.FullTextSearchInGroup = true;
					}
					else
					{
						//musim zavolat protoze procedura je asi cachovana a v ramci cache se to meni co?? a vyse to neudelam protoze procedura nemusi fungovat pro grouping
						DynamicSql.SqlProcedure.ParamsSearchInAllGroup = false;
						DynamicSql.SqlProcedure.FilterRoot.FullTextSearchInGroup = false;
					}

					DynamicSql.SqlProcedure.SqlParameters = DynamicSql.SqlParameters;
					DynamicSql.SqlProcedure.FulltextOptions = FulltextOptions;
					DynamicSql.SqlProcedure.LevelsCount = DynamicSql.LevelsCount;


					//Mozna se to ma upravovat i v cache?
					int maxCount = 0;
					if (_MaxCount > 0 && (_PageSize == 0 || PageSize >= maxCount))
						maxCount = _MaxCount;

					//maximum
					//dalsi parametry
					DateTime startTime = DateTime.Now;

					// The key is opened only when the data is encrypted and this query uses
					// encryption; keyOpened makes the finally block close only a key that was
					// actually opened.
					const string keyName = "PersonalDataKey";
					const string certName = "PersonalDataCert";
					bool keyOpened = false;
					if (_BusinessCore.IsDataEncrypted && DynamicSql.SqlProcedure.UsesDataEncryption)
					{
						_BusinessCore.OpenKey(keyName, certName, _BusinessCore.PersonalDataKeyPassword);
						keyOpened = true;
					}
					// The finally block closes the key even when the module call throws or a
					// non-OK state is raised below.
					try
					{

						// The module returns the state, the count and a list, and that list
						// replaces _ObjectDataList, so the list instance may change here.
						var res = await mod.ReadCollectionCountAsync(DynamicSql.SqlProcedure, OnlyShortDataRequired, _ObjectDataList,
						outCount, maxCount, MinCountForCountMethod, CountMethodDisabled
					);

						RESULT_STATE result = res.State;
						outCount = res.Count;
						_ObjectDataList = res.List;
						// The query text gets a leading SQL comment line with the query config
						// name, for example "--name" followed by a newline and then the executed
						// text.
						UsedQuery = "--" + DynamicSql.SqlProcedure.QueryConfig.Name + "\n" + _ObjectDataList.UsedQuery;
						// startTime was taken before the key was opened, so the added time
						// includes opening the key as well as the query.
						OpeningTime += DateTime.Now - startTime;
						// The finish event fires before the state check, so subscribers are
						// notified even when an exception follows.
						if (OnReadCountFinish != null)
						{
							OnReadCountFinish(EventArgs.Empty);
						}

						// A non-OK state becomes an exception from GetExceptionByResult, enriched
						// with the module's last message, the limits used and the query text, and
						// recorded through SetLastError before it is thrown.
						if (result != RESULT_STATE.V_OK)
						{
							Exception NewException = _BusinessCore.GetExceptionByResult(result, mod.LastException);
							NewException.Data.Add("message", mod.LastException.Message);
							NewException.Data.Add("maxCount", maxCount);
							NewException.Data.Add("outCount", outCount);
							if (DynamicSql != null && DynamicSql.SqlProcedure != null && DynamicSql.SqlProcedure.QueryConfig != null)
								NewException.Data.Add("DynamicSql-Name", DynamicSql.SqlProcedure.QueryConfig.Name);
							NewException.Data.Add("UsedQuery", UsedQuery);
							_BusinessCore.SetLastError(NewException);
							throw NewException;
						}
					}
					finally
					{
						if (keyOpened)
							_BusinessCore.CloseKey(keyName);
					}

					//list ciste pro prvotni naplneni
					if (_ObjectDataList is DataList && _ObjectDataList.Count > 0)
						_ObjectDataList.DataLoadedFromDBTime = startTime;

					// Constraint mapping and the load timestamp are applied only to a non-empty
					// list; an empty result skips both but is still saved to cache.
					if (_ObjectDataList is DataList && _ObjectDataList.Count > 0)
					{
						FillConstraintToMappedColumns(DynamicSql.SqlProcedure.SelectedFields, _ObjectDataList.ColumnMapping);
					}
					//Ulozeni do cache
					_primaryKeys = null;
					// Saved after _primaryKeys is reset, so the cached state does not carry keys
					// from earlier contents.
					SaveCollectionToCache();

					// cas naplneni kolekce z db
					_BusinessCore.LogFunctionDuration(mGuid);
					// Both timers close here: mGuid for the database part and maGuid for the whole
					// count call.
					_BusinessCore.LogFunctionDuration(maGuid);

					return outCount;

				}
				else
				{
					//take si priradim constrainty i v pripade cachovani
					if (_ObjectDataList.Count > 0)
						FillConstraintToMappedColumns(DynamicSql.SqlProcedure.SelectedFields, _ObjectDataList.ColumnMapping);
					// This is the branch where the full items came from cache; constraints were
					// mapped above, so callers get the same column mapping as after a database
					// read.
					if (OnReadCountFinish != null)
					{
						OnReadCountFinish(EventArgs.Empty);
					}
					_BusinessCore.LogFunctionDuration(maGuid);
					// When attributes were not loaded from cache, the count is the data list's
					// size; otherwise it is List.Count.
					if (_loadedAttributesFromCache == false) return _ObjectDataList.Count;
					else
						return List.Count;
				}

			}
			//Procedura pro select nebyla nalezena
			throw new ESQLQueryForCollectionNotFound(string.Format("Query for collection {0} not found for conditions:{1}", this.ToString(), ToText()));
		}

        #endregion
        #region FulltextOptions
        /// <summary>
        /// Returns the stored _fulltextOptions; fillFulltextOptions builds an object of this type
        /// from the "FullText." app settings.
        /// </summary>
        private DynSql.FulltextOptions FulltextOptions
        {
            get
            {
                return _fulltextOptions;
            }
        }
        /// <summary>
        /// UseCommonField and FlatRankForName are read as booleans. A non-empty RankSetting string
        /// then replaces the whole RankSetting object, which drops the FlatRankForName value set
        /// just before.
        /// </summary>
        private static DynSql.FulltextOptions fillFulltextOptions()
        {
            var fto = new DynSql.FulltextOptions();
            fto.UseCommonFulltextField = (getFulltextWebConfig("UseCommonField"));
            fto.RankSetting.FlatRankForName = (getFulltextWebConfig("FlatRankForName"));
            var rs = getStrFulltextWebConfig("RankSetting");
            if (!string.IsNullOrEmpty(rs))
            {
                fto.RankSetting = DynSql.FulltextRankSetting.CreateFromString(rs);
            }
            return fto;
        }
        /// <summary>
        /// A missing or empty setting gives false; any other text goes through ConvertToBool with
        /// false as the fallback.
        /// </summary>
        private static bool getFulltextWebConfig(string name)
        {
            // The key is prefixed, so the name "UseCommonField" reads the app setting
            // "FullText.UseCommonField".
            var svalue = System.Web.Configuration.WebConfigurationManager.AppSettings["FullText." + name];
            var value = false;
            if (!string.IsNullOrEmpty(svalue))
            {
                value = StaticFunctions.ConvertToBool(svalue, false);
            }
            return value;
        }
        private static string getStrFulltextWebConfig(string name)
        {
            // Returns the raw setting text, which is null when the key is absent.
            return System.Web.Configuration.WebConfigurationManager.AppSettings["FullText." + name];
        }
        #endregion

        #region HasCombinedPropertyKeyEnabled
        /// <summary>
        /// Get is combined key query supported
        /// </summary>
        /// <returns></returns>
        protected bool getIsCombinedPropertyKeyEnabled()
		{
			// Once the nullable field holds a value, the app setting is not read again.
			if (_isCombinedPropertyKeyEnabled.HasValue)
				return _isCombinedPropertyKeyEnabled.Value;
			string siscombinedKey = System.Web.Configuration.WebConfigurationManager.AppSettings["CombinedPropertyKey.Enabled"];
			bool isCombinedKey = false;
			if (!string.IsNullOrEmpty(siscombinedKey))
			{
				isCombinedKey = StaticFunctions.ConvertToBool(siscombinedKey, false);
			}
			_isCombinedPropertyKeyEnabled = isCombinedKey;

			return isCombinedKey;

		}

		/// <summary>
		/// Is combined key used for this search
		/// </summary>
		/// <returns></returns>
		protected virtual bool getCanUseCombinedPropertyKey()
		{
			// True only for a count from 1 up to the configured maximum, outside preview mode.
			// With a maximum of 5, a count of 3 gives true, while 0 or 6 gives false.
			return CombinedPropertyCount > 0 && CombinedPropertyCount <= getMaxCombinedPropertiesCounted()
			&& _BusinessCore.PreviewMode == false;
		}


		/// <summary>
		/// Is combined key used for some object
		/// </summary>
		/// <returns></returns>
		protected virtual bool IsCombinedPropertyKeySupported()
		{
			// The base collection does not support combined keys; subclasses override this to opt
			// in.
			return false;
		}

		/// <summary>
		/// Is first part of combined key used for constraints
		/// </summary>
		/// <returns></returns>
		protected virtual bool IsFirstPartOfCombinedPropertyKeyConditionNeeded()
		{
			// By default no condition on the key's first part is added;
			// setupForCombinedPropertyKey asks this before adding FirstPartOfCombinedPropertyKey.
			return false;
		}
		/// <summary>
		/// get first part of combined key
		/// </summary>
		/// <param name="combinedKey"></param>
		/// <returns></returns>
		protected virtual string getFirstPartOfCombinedPropertyKey(string combinedKey)
		{
			// Keeps the text up to and including the first colon: "12:34;S" gives "12:". With no
			// colon, or a colon at index 0, the whole key is returned.
			string firstPart = combinedKey;
			int N = firstPart.IndexOf(':');
			if (N > 0)
				firstPart = firstPart.Substring(0, N + 1);
			return firstPart;
		}
		#endregion

		#region Get_Module
		//due target count - obchozi DD vrstvu
		internal virtual BaseModule Get_Module()
		{
			// Virtual, so a subclass can route the read through a different module; all three read
			// methods get their module only through this call.
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}
		#endregion

		#region ReadItems
		/// <summary>
		/// Nacita polozky pro danou select podminku. Pretizovano pro pripad produktu
		/// </summary>
		/// <param name="index">Index podstranky</param>
		protected virtual void ReadItems(int index)
		{
			Guid mGuid;
			BaseModule mod;
			string usedQuery = null;

			// The catch only rethrows ESQLError with a bare throw, which keeps the original stack
			// trace; other exceptions pass through unhandled as well.
			try
			{
				mGuid = Guid.NewGuid();

				_DynamicSql.CountOnly = CountOnly;

				#region Zakladni settings
				if (IsCombinedPropertyKeyQueryEnabled && !string.IsNullOrEmpty(CombinedPropertyKey))
				{
					setupForCombinedPropertyKey();
				}

				// Keys are cleared before the read, whatever the outcome.
				_primaryKeys = null;
				//Sql procedura selectnuta - zkusim zda nemam v cache
				if (_DynamicSql.SqlProcedure != null)
				{

					if (_BusinessCore.LogDurationEnabled())
					{
						if (ParentObject == null)
							_BusinessCore.LogFunctionDuration("ReadItems_FromDB", "Type: " + this.GetType().ToString(), ref mGuid);
						else
							_BusinessCore.LogFunctionDuration("ReadItems_FromDB", "Type: " + this.GetType().ToString() + " for parenta " + ParentObject.PrimaryKey.ToString(), ref mGuid);
					}
					if (_BusinessCore.IsGrouping)
					{
						DynamicSql.SqlProcedure.ParamsSearchInAllGroup = ParamsSearchInAllGroup;
						// Ulozeni zda je to full gruping
						DynamicSql.SqlProcedure.FilterRoot.FullTextSearchInGroup = true;
					}
					else
					{
						//musim zavolat protoze procedura je asi cachovana a v ramci cache se to meni
						DynamicSql.SqlProcedure.ParamsSearchInAllGroup = false;
						DynamicSql.SqlProcedure.FilterRoot.FullTextSearchInGroup = false;
					}
					DynamicSql.SqlProcedure.FulltextOptions = FulltextOptions;
					DynamicSql.SqlProcedure.SqlParameters = DynamicSql.SqlParameters;
					DynamicSql.SqlProcedure.LevelsCount = DynamicSql.LevelsCount;
					DynamicSql.SqlProcedure.IsPreviewMode = _BusinessCore.PreviewMode;
					// The search phrase is copied from the collection's filter root onto the
					// procedure's own filter root, which is a separate object.
					DynamicSql.SqlProcedure.FilterRoot.SearchPhrase = DynamicSql.FilterRoot.SearchPhrase;
					#endregion
					mod = Get_Module();
					if (OnReadItemsInit != null)
					{
						OnReadItemsInit(EventArgs.Empty);
					}
					DateTime startTime = DateTime.Now;
					bool OnlyShortData = this.OnlyShortDataRequired;
					// The timestamp is taken before the query and stamped onto the list
					// afterwards, so it marks when loading started.
					_dataLoadedFromDBTime = DateTime.Now;
					const string keyName = "PersonalDataKey";
					const string certName = "PersonalDataCert";

					bool keyOpened = false;
					if (_BusinessCore.IsDataEncrypted && DynamicSql.SqlProcedure.UsesDataEncryption)
					{
						_BusinessCore.OpenKey(keyName, certName, _BusinessCore.PersonalDataKeyPassword);
						keyOpened = true;
					}
					try
					{
						// The module fills the passed _ObjectDataList in place and returns the
						// executed SQL through the ref argument; the page number comes from
						// GetPageIndex(index).
						RESULT_STATE result = mod.ReadCollectionDataRequest(DynamicSql.SqlProcedure, OnlyShortData, _ObjectDataList, _PageSize, GetPageIndex(index),
							MaxCount, ref usedQuery);
						_ObjectDataList.DataLoadedFromDBTime = _dataLoadedFromDBTime;
						// Marks the contents as coming from the database, not from cache.
						_loadedFromCache = false;
						UsedQuery = "--" + DynamicSql.SqlProcedure.QueryConfig.Name + "\n" + usedQuery;
						OpeningTime += (DateTime.Now - startTime);
						_ObjectDataList.UsedQuery = UsedQuery;
						if (OnReadItemsFinish != null)
						{
							OnReadItemsFinish(EventArgs.Empty);
						}
						// The exception Data records the requested index, the page size, the
						// computed page index, MaxCount and the parent's key when there is a
						// parent.
						if (result != RESULT_STATE.V_OK)
						{
							Exception NewException = _BusinessCore.GetExceptionByResult(result, mod.LastException);
							NewException.Data.Add("index", index);
							if (DynamicSql != null && DynamicSql.SqlProcedure != null && DynamicSql.SqlProcedure.QueryConfig != null)
								NewException.Data.Add("DynamicSql-Name", DynamicSql.SqlProcedure.QueryConfig.Name);
							NewException.Data.Add("_PageSize", _PageSize);
							NewException.Data.Add("PageIndex", GetPageIndex(index));
							NewException.Data.Add("MaxCount", MaxCount);
							if (ParentObject != null)
								NewException.Data.Add("PrimaryKey", ParentObject.PrimaryKey);
							_BusinessCore.SetLastError(NewException);
							throw NewException;
						}
					}
					finally
					{
						if (keyOpened)
							_BusinessCore.CloseKey(keyName);
					}
					//poklud se nehendluji copy tak nemuzu delat copy atributu
					ReDimCollection(_ObjectDataList.Count);
					//Gets and fill PatchCollections
					if (_patchCollections != null)
					{
						// Only patch collections in ALWAYS mode are loaded here, for the same page
						// index; others are left for their own loading.
						foreach (PatchCollection coll in _patchCollections)
						{
							bool canLoad = false;
							if (coll.LoadingMode == PatchCollection.LoadingModeEnum.ALWAYS)
							{
								canLoad = true;
							}
							if (canLoad)
								coll.LoadData(true, GetPageIndex(index));
						}
					}
					// Runs after the patch collections are loaded and before saving to cache, so
					// the cached list already carries the constraint entries.
					FillConstraintToMappedColumns(DynamicSql.SqlProcedure.SelectedFields, _ObjectDataList.ColumnMapping);
					//Ulozeni do cache
					SaveCollectionToCache();
					// cas naplneni kolekce z db
					_BusinessCore.LogFunctionDuration(mGuid);
				}
				else
				{
					// No procedure matches the current filters; this differs from the count path,
					// which throws ESQLQueryForCollectionNotFound.
					throw new EProcedureNotSelected(string.Format("Procedure for collection {0} not found for conditions:{1}", this.ToString(), ToText()));
				}
			}
			catch (ESQLError)
			{
				//Budu probublani dal, nebudu nikde spracovavat + azka nekde provede rollback !!
				throw;
			}
		}

		/// <summary>
		/// Async varianta nacitani polozek pro danou select podminku
		/// </summary>
		/// <param name="index">Index podstranky</param>
		public virtual async Task ReadItemsAsync(int index)
		{
			// Follows the same steps as ReadItems, but awaits the module and takes the state and
			// query text from the returned result instead of a ref argument.
			try
			{
				Guid mGuid = Guid.NewGuid();

				#region Zakladni settings
				_DynamicSql.CountOnly = CountOnly;
				if (IsCombinedPropertyKeyQueryEnabled && !string.IsNullOrEmpty(CombinedPropertyKey))
				{
					setupForCombinedPropertyKey();
				}

				_primaryKeys = null;
				//Sql procedura selectnuta - zkusim zda nemam v cache
				if (_DynamicSql.SqlProcedure != null)
				{

					if (_BusinessCore.LogDurationEnabled())
					{
						if (ParentObject == null)
							_BusinessCore.LogFunctionDuration("ReadItems_FromDB", "Type: " + this.GetType().ToString(), ref mGuid);
						else
							_BusinessCore.LogFunctionDuration("ReadItems_FromDB", "Type: " + this.GetType().ToString() + " for parenta " + ParentObject.PrimaryKey.ToString(), ref mGuid);
					}
					if (_BusinessCore.IsGrouping)
					{
						DynamicSql.SqlProcedure.ParamsSearchInAllGroup = ParamsSearchInAllGroup;
						// Ulozeni zda je to full gruping
						DynamicSql.SqlProcedure.FilterRoot.FullTextSearchInGroup = true;
					}
					else
					{
						//musim zavolat protoze procedura je asi cachovana a v ramci cache se to meni
						DynamicSql.SqlProcedure.ParamsSearchInAllGroup = false;
						DynamicSql.SqlProcedure.FilterRoot.FullTextSearchInGroup = false;
					}

					DynamicSql.SqlProcedure.FulltextOptions = FulltextOptions;
					DynamicSql.SqlProcedure.SqlParameters = DynamicSql.SqlParameters;
					DynamicSql.SqlProcedure.LevelsCount = DynamicSql.LevelsCount;
					DynamicSql.SqlProcedure.IsPreviewMode = _BusinessCore.PreviewMode;
					DynamicSql.SqlProcedure.FilterRoot.SearchPhrase = DynamicSql.FilterRoot.SearchPhrase;
					#endregion
					//dalsi parametry
					BaseModule mod = Get_Module();
					if (OnReadItemsInit != null)
					{
						OnReadItemsInit(EventArgs.Empty);
					}

					DateTime startTime = DateTime.Now;
					bool OnlyShortData = this.OnlyShortDataRequired;
					_dataLoadedFromDBTime = DateTime.Now;
					const string keyName = "PersonalDataKey";
					const string certName = "PersonalDataCert";

					bool keyOpened = false;
					if (_BusinessCore.IsDataEncrypted && DynamicSql.SqlProcedure.UsesDataEncryption)
					{
						_BusinessCore.OpenKey(keyName, certName, _BusinessCore.PersonalDataKeyPassword);
						keyOpened = true;
					}
					try
					{
						var res = await mod.ReadCollectionDataRequestAsync(DynamicSql.SqlProcedure, OnlyShortData, _ObjectDataList, _PageSize, GetPageIndex(index), MaxCount, false);
						RESULT_STATE result = res.State;
						string usedQuery = res.Query;
						_ObjectDataList.DataLoadedFromDBTime = _dataLoadedFromDBTime;
						_loadedFromCache = false;
						UsedQuery = "--" + DynamicSql.SqlProcedure.QueryConfig.Name + "\n" + usedQuery;
						OpeningTime += (DateTime.Now - startTime);
						_ObjectDataList.UsedQuery = UsedQuery;
						if (OnReadItemsFinish != null)
						{
							OnReadItemsFinish(EventArgs.Empty);
						}
						if (result != RESULT_STATE.V_OK)
						{
							Exception NewException = _BusinessCore.GetExceptionByResult(result, mod.LastException);
							NewException.Data.Add("index", index);
							if (DynamicSql != null && DynamicSql.SqlProcedure != null && DynamicSql.SqlProcedure.QueryConfig != null)
								NewException.Data.Add("DynamicSql-Name", DynamicSql.SqlProcedure.QueryConfig.Name);
							NewException.Data.Add("_PageSize", _PageSize);
							NewException.Data.Add("PageIndex", GetPageIndex(index));
							NewException.Data.Add("MaxCount", MaxCount);
							if (ParentObject != null)
								NewException.Data.Add("PrimaryKey", ParentObject.PrimaryKey);
							_BusinessCore.SetLastError(NewException);
							throw NewException;
						}
					}
					finally
					{
						if (keyOpened)
							_BusinessCore.CloseKey(keyName);
					}

                    //Gets and fill PatchCollections
                    if (_patchCollections != null)
					{
						// Patch collections are loaded through their synchronous LoadData even in
						// this async method.
						foreach (PatchCollection patch in _patchCollections)
						{
							bool canLoad = false;
							if (patch.LoadingMode == PatchCollection.LoadingModeEnum.ALWAYS)
							{
								canLoad = true;
							}
							if (canLoad)
								patch.LoadData(true, GetPageIndex(index));
						}
					}

					FillConstraintToMappedColumns(DynamicSql.SqlProcedure.SelectedFields, _ObjectDataList.ColumnMapping);
					//Ulozeni do cache

					SaveCollectionToCache();
					// cas naplneni kolekce z db
					_BusinessCore.LogFunctionDuration(mGuid);
				}
				else
				{
					throw new EProcedureNotSelected(string.Format("Procedure for collection {0} not found for conditions:{1}", this.ToString(), ToText()));
				}
			}
			catch (ESQLError)
			{
				//Budu probublani dal, nebudu nikde spracovavat + azka nekde provede rollback !!
				throw;
			}
		#endregion


		}///ReadItems

		#region supporting methods
		/// <summary>
		/// Runs only while the combined-key mode is off and no procedure has been selected yet. It
		/// adds the combined-key conditions, checks whether a procedure now matches, and removes
		/// every condition it added if none does.
		/// </summary>
		private void setupForCombinedPropertyKey()
		{
			if (DynamicSql.IsCombinedPropertyKeyQueryEnabled == false && _DynamicSql.SqlProcedureSelected == false)
			{
				DynamicSql.IsCombinedPropertyKeyQueryEnabled = true;
				string combinedKey = CombinedPropertyKey;
				//SuffixInKey - signy se v klici nacitaji
				bool signsAreInKey;
				// A suffix is appended after a semicolon, for example key "5:7" with an active
				// Sale filter becomes "5:7;S".
				string signsSuffix = getSignsSuffixInCombinedKey(out signsAreInKey);
				if (!string.IsNullOrEmpty(signsSuffix))
					combinedKey += ";" + signsSuffix;
				setFilterCondition("CombinedPropertyKey", combinedKey, DynSql.EnumCompareOperator.Like);
				setFilterCondition("CombinedPropertyCount", CombinedPropertyCount, DynSql.EnumCompareOperator.Like);
				if (IsFirstPartOfCombinedPropertyKeyConditionNeeded())
				{
					//jestlize UI view a nema definic procedura muze se stat  ze tahle promenena nema nastaven hodnotu
					setFilterCondition("FirstPartOfCombinedPropertyKey", getFirstPartOfCombinedPropertyKey(combinedKey), DynSql.EnumCompareOperator.Like);
				}
				// SignsInKey marks a key that carries a suffix. SignsNotInKey is used when sign
				// filters exist but gave no suffix, for example when two of them are true.
				if (!string.IsNullOrEmpty(signsSuffix))
					setFilterCondition("SignsInKey", 1, DynSql.EnumCompareOperator.Like);
				else
					if (signsAreInKey)
						setFilterCondition("SignsNotInKey", 1, DynSql.EnumCompareOperator.Like);
				// The CountOnly condition is kept only if some procedure matches with it;
				// otherwise it is removed at once.
				if (CountOnly)
				{
					setFilterCondition("CountOnly", 1, DynSql.EnumCompareOperator.Like);
					if (_DynamicSql.SqlProcedure == null)
					{
						removeFilterCondition("CountOnly", DynSql.EnumCompareOperator.Like);
					}
				}

				// Falls back when no procedure handles the suffixed key: the plain key is set
				// again without SignsInKey, and the checks below then decide whether to keep it.
				if (!string.IsNullOrEmpty(signsSuffix) && _DynamicSql.SqlProcedure == null)
				{
					//naplneni definic a vylouceni v pripade neexistence procedury
					removeFilterCondition("CombinedPropertyKey", DynSql.EnumCompareOperator.Like);
					removeFilterCondition("SignsInKey", DynSql.EnumCompareOperator.Like);
					setFilterCondition("CombinedPropertyKey", CombinedPropertyKey, DynSql.EnumCompareOperator.Like);
				}

				// When still no procedure matches, the combined-key flag and all its conditions
				// are removed, so the collection reads with its original filters.
				if (_DynamicSql.SqlProcedure == null)
				{
					DynamicSql.IsCombinedPropertyKeyQueryEnabled = false;
					removeFilterCondition("CombinedPropertyKey", DynSql.EnumCompareOperator.Like);
					removeFilterCondition("CombinedPropertyCount", DynSql.EnumCompareOperator.Like);
					removeFilterCondition("SignsInKey", DynSql.EnumCompareOperator.Like);
					removeFilterCondition("SignsNotInKey", DynSql.EnumCompareOperator.Like);
					removeFilterCondition("ZeroManufacturerID", DynSql.EnumCompareOperator.NotEqual);
					removeFilterCondition("FirstPartOfCombinedPropertyKey", DynSql.EnumCompareOperator.Like);
				}
				else
				{
					// ZeroManufacturerID, with CombinedPropertyCount as its value and NotEqual as
					// operator, is added only when no ManufacturerID Equal constraint is applied.
					var manufacturerID0 = DynamicSql.FilterRoot.IsAppliedConstr("ManufacturerID", 
						DynSql.EnumCompareOperator.Equal, true);
					if (manufacturerID0 == null)
						setFilterCondition("ZeroManufacturerID", CombinedPropertyCount, DynSql.EnumCompareOperator.NotEqual);
				}
			}
		}
		/// <summary>
		/// areSigns becomes true as soon as any of these Equal constraints is applied, even with a
		/// false value; only true values add a letter.
		/// </summary>
		private string getSignsSuffixInCombinedKey(out bool areSigns)
		{
			areSigns = false;
			string signsSuffix = string.Empty;
			int numberOfSigns = 0;
			//nevalidni filtrace

			var whereFilterVal = DynamicSql.FilterRoot.IsAppliedConstr("ProductAction",
				DynSql.EnumCompareOperator.Equal, true);
			if (whereFilterVal != null)
			{
				areSigns = true;
				if (StaticFunctions.ConvertToBool(whereFilterVal.Value, false) == true)
				{
					signsSuffix += "A";
					numberOfSigns++;
				}
			}
			whereFilterVal = DynamicSql.FilterRoot.IsAppliedConstr("Sale", DynSql.EnumCompareOperator.Equal, true);
			if (whereFilterVal != null)
			{
				areSigns = true;
				if (StaticFunctions.ConvertToBool(whereFilterVal.Value, false) == true)
				{
					signsSuffix += "S";
					numberOfSigns++;
				}
			}
			whereFilterVal = DynamicSql.FilterRoot.IsAppliedConstr("Tip", DynSql.EnumCompareOperator.Equal, true);
			if (whereFilterVal != null)
			{
				areSigns = true;
				if (StaticFunctions.ConvertToBool(whereFilterVal.Value, false) == true)
				{
					signsSuffix += "T";
					numberOfSigns++;
				}
			}
			whereFilterVal = DynamicSql.FilterRoot.IsAppliedConstr("IsNew", DynSql.EnumCompareOperator.Equal, true);
			if (whereFilterVal != null)
			{
				areSigns = true;
				if (StaticFunctions.ConvertToBool(whereFilterVal.Value, false) == true)
				{
					signsSuffix += "N";
					numberOfSigns++;
				}
			}
			whereFilterVal = DynamicSql.FilterRoot.IsAppliedConstr("Preparing", DynSql.EnumCompareOperator.Equal, true);
			if (whereFilterVal != null)
			{
				areSigns = true;
				if (StaticFunctions.ConvertToBool(whereFilterVal.Value, false) == true)
				{
					signsSuffix += "P";
					numberOfSigns++;
				}
			}
			// More than one true sign gives an empty suffix while areSigns stays true. For
			// example, Sale and Tip both true return "".
			if (numberOfSigns > 1)
				return string.Empty;
			//neco podobneho
			whereFilterVal = DynamicSql.FilterRoot.IsAppliedConstr("InStore", DynSql.EnumCompareOperator.Equal, true);
			// The first of InStore, NotInStore and AmountInStore that is applied counts, and its
			// value is not checked. For example, Tip true plus InStore gives "T;!", and InStore
			// alone gives "!".
			if (whereFilterVal == null)
				whereFilterVal = DynamicSql.FilterRoot.IsAppliedConstr("NotInStore", DynSql.EnumCompareOperator.Equal, true);
			if (whereFilterVal == null)
				whereFilterVal = DynamicSql.FilterRoot.IsAppliedConstr("AmountInStore", DynSql.EnumCompareOperator.Equal, true);
			if (whereFilterVal != null)
			{
				areSigns = true;
				if (string.IsNullOrEmpty(signsSuffix) == false)
					signsSuffix += ";";
				signsSuffix += "!";
				numberOfSigns++;
			}
			return signsSuffix;
		}

		/// <summary>
		/// Fills virtual features - constraints to mapped columns
		/// </summary>
		/// <param name="Fields"></param>
		/// <param name="columnMapping"></param>
		private void FillConstraintToMappedColumns(DynSql.SelectedFields Fields, Dictionary<string, int> columnMapping)
		{
			//Nacteni vazeb
			for (int aI = 0; aI < Fields.Count; aI++)
			{
				// For each selected field, the first column whose name matches case-insensitively
				// gets a second entry, CONSTRAINT_PREFIX plus the upper-cased constraint name,
				// pointing to the same column index.
				foreach (string columnName in columnMapping.Keys)
				{
					// Missing SQL field names are filled on demand from the procedure's
					// definitions before the comparison.
					if (Fields[aI].SqlFieldName == null)
						_DynamicSql.SqlProcedure.AssignSqlDefinitionsToSelectedFields();
					if (Fields[aI].SqlFieldName.ToLower().CompareTo(columnName.ToString().ToLower()) == 0)
					{
						if (columnMapping.ContainsKey(CONSTRAINT_PREFIX + Fields[aI].ConstraintDef.Name.ToUpper()))
							columnMapping[CONSTRAINT_PREFIX + Fields[aI].ConstraintDef.Name.ToUpper()] = columnMapping[columnName];
						else
							columnMapping.Add(CONSTRAINT_PREFIX + Fields[aI].ConstraintDef.Name.ToUpper(), columnMapping[columnName]);

						// The dictionary may have just been changed while its Keys are being
						// enumerated, so leaving the loop at once avoids the enumerator's
						// InvalidOperationException; it also limits each field to its first
						// matching column.
						break;
					}
				}
			}

		}
		#endregion

		/// <summary>
		/// True, if attributes were filled outside this collection
		/// </summary>
		public bool ManuallyFilled //Property pro prvek v PL - neudelam collection az nenacitame DB,Cache atp.
		{
			// Backing field for the ManuallyFilled flag described above.
			get { return _ManuallyFilled; }
			set { _ManuallyFilled = value; }
		}

		#region Add methods
		/// <summary>
		/// Pridani objektu bez checkvalidity
		/// </summary>
		/// <param name="businessObject">Business object</param>
		public void Add(BaseBusinessObject businessObject)
		{
			// Passes checkValidity as true, so the item type is checked whenever a config exists.
			Add(businessObject, true);
		}

		/// <summary>
		/// Base class implementation of adding business object
		/// </summary>
		/// <param name="businessObject"></param>
		/// <param name="checkValidity"></param>
		/// <remarks>If item is not assignable, then item is skiped</remarks>
		public virtual void Add(BaseBusinessObject businessObject, bool checkValidity)
		{
			// An object is accepted when checking is off, when there is no config, or when its
			// type is valid; otherwise it is skipped without an error.
			if (!checkValidity || GetConfig() == null || IsValidItemType(businessObject))
			{
				//Pokud jsem z kolekce selectnul puvodni hodnoty a naplnuju ji za pomoci keys je nutne orezat scope!!! jen na priznak IsSelected,AllObjectsLoaded je u jednotlivych tried sam
				if (_selectedFromColl != null && businessObject.MatchesKeys(_keys))
				{
					// When this collection was filled from a selection by keys, matching objects
					// also go into that source collection.
					_selectedFromColl.AddEx(businessObject);
				}
				AddToSubSelections(businessObject);
				AddEx(businessObject);

				// Raised only for accepted objects, after they were added to the sub-selections
				// and to this collection.
				ItemAdded?.Invoke(this, new ItemEventArgs { Item = businessObject });
			}

		}
		#endregion

	}
}
