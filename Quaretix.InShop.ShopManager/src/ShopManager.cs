/*
 * Part of the shop manager: module activation lookups, listing search and ordering query-string
 * state, client HTTP cache checks, licence restriction checks, validator registration, tax ID
 * verification and the startup 503 page. The listing search query lives in the
 * basicSearchQueryForListing field and is mirrored into FrontEndSession, so
 * LoadBasicSearchQueryForListingFromSession can restore it on a later request. Tax ID results are
 * kept under five TaxIDVerification_* session keys. SetTaxPayerVerification writes them, and
 * IsTaxIDVerified, IsTaxIDDeclined and CheckAndSetTaxIDValidation read them back. Client cache
 * validity compares the request's If-Modified-Since time with cache creation and with invalidation
 * times kept in Application and session state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.Configuration;
using System.Web.UI;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Global;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.ShopManager
{
	public partial class ShopManager : IDisposable, IBaseShopManager
	{
		/// <summary>
		/// Matching is case-insensitive because the name is lowercased first. The cache is tried
		/// before the database. If the exact name finds no row, the lookup is retried with "module"
		/// appended, so "cart" is also tried as "cartmodule". The result is cached under the name
		/// as it stands after that retry.
		/// </summary>
		public bool ModuleIsActivated(string moduleName)
		{
			moduleName = moduleName.ToLower();

			if (cacheManager != null)
			{
				// Only a cached bool is used; a missing entry or a value of any other type falls
				// through to the database query.
				var moduleIsActivated = cacheManager.Get("IsModuleActivated", moduleName, 0, 0, 0, 0, 0);
				if (moduleIsActivated != null)
					if (moduleIsActivated is bool)
						return (bool)moduleIsActivated;
			}

			// The name goes through LIKE, so any % or _ in it act as wildcards rather than literal
			// characters.
			var selectSQL = "select intModuleID from SMA_InshopModule WHERE strModuleName like @moduleName";
			var res = this.BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, selectSQL, new SqlParameter("@moduleName", moduleName));
			if (res == null && !moduleName.EndsWith("module"))
			{
				moduleName = moduleName + "module";
				selectSQL = "select intModuleID from SMA_InshopModule WHERE strModuleName like @moduleName";
				res = this.BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, selectSQL, new SqlParameter("@moduleName", moduleName));
			}
			
			// A module counts as activated when any row matches; the returned intModuleID value
			// itself is not examined.
			bool moduleActivated = (res != null);
			if (cacheManager != null)
				cacheManager.Add("IsModuleActivated", moduleName, moduleActivated);
			return moduleActivated;
			
		}

		public bool ResponseExpirySet
		{
			get { return _ResponseExpirySet; }
			set { _ResponseExpirySet = value; }
		}

		/// <summary>
		/// Each read builds a new Hashtable from the stored dictionary, so changes to the result
		/// never reach the stored query. When nothing is stored, the result is empty, never null.
		/// </summary>
		public Hashtable BasicSearchQueryForListing
		{
			get
			{
				Hashtable result = new Hashtable();

				if (basicSearchQueryForListing != null)
					foreach (string key in basicSearchQueryForListing.Keys)
					{
						result[key] = basicSearchQueryForListing[key];
					}

				return result;
			}
		}

		public Hashtable OrderingQueryString
		{
			get { return _OrderingQueryString; }
			set { _OrderingQueryString = value; }
		}

		public bool IsTextSearch
		{
			get
			{
				// Text search means at least one SelectCondition anywhere in the filter tree uses
				// a constraint listed in ProductTextConstraints.
				return SearchFilters != null && SearchFilters.HasConstraints && this.hasTextConstraints(SearchFilters.Constraints);
			}
		}

		/// <summary>
		/// Each top-level node is checked with the node overload, which recurses into children; the
		/// first hit ends the walk.
		/// </summary>
		private bool hasTextConstraints(InshopTreeContainer constraints)
		{
			foreach (InshopTreeNode node in constraints.Nodes)
				if (this.hasTextConstraints(node))
					return true;

			return false;
		}

		private bool hasTextConstraints(InshopTreeNode node)
		{
			if (node.Data is SelectCondition)
			{
				SelectCondition condition = node.Data as SelectCondition;
				// The constraint is lowercased before the lookup and Array.IndexOf compares
				// exactly, so entries in ProductTextConstraints only match if they are lowercase.
				int idx = Array.IndexOf(ProductTextConstraints, condition.Constraint.ToLower());
				if (idx != -1)
					return true;
			}

			foreach (InshopTreeNode childNode in node.Nodes)
				if (this.hasTextConstraints(childNode))
					return true;

			return false;
		}

		/// <summary>
		/// Returns the target URL for the ordering form and fills parameters with the hidden fields
		/// it needs. Outside a text search, or when the current action is dochangelevel, it uses
		/// the product list page URL. If no such URL exists, it falls back to shop.aspx with a
		/// changelevel action and the selected level. A text search always posts a dosearch action
		/// to shop.aspx.
		/// </summary>
		public string GetOrderingFormData(bool encodeUrl, out Dictionary<string, string> parameters)
		{
			parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

			string action = string.Empty;
			string url = string.Empty;
			bool productListDataExists = false;
			
			// CurrectAction is lowercased here, so it must not be null when a text search is
			// active.
			bool useChangelevelAction = (!IsTextSearch || CurrectAction.ToLower()=="dochangelevel");
			if (useChangelevelAction)
			{
				var param = new InShopModuleParametersTable();
				param.Add("Property", "pageurl");
				param.Add("pageindex", 1);
				param.Add("encoded", encodeUrl);
				param.Add("queryrequired", false);
				// The product list URL for page 1 is requested; an empty or null reply selects the
				// shop.aspx fallback below.
				url = ProcessTag("GetProductListProperty", param) as string;
				if (string.IsNullOrEmpty(url))
				{
					url = "~/scripts/shop.aspx";
					parameters[URL_ACTION_PARAM_NAME] = "dochangelevel";
					parameters["level"] = this.SelectedLevel.IDLevel.ToString();
				}
				else
				{
					productListDataExists = true;
					// Old ordering and ordertype values are removed so the form can supply new
					// ones. For example, "list.aspx?level=5&ordering=price" leaves parameters
					// {level=5} and URL "list.aspx?level=5".
					Dictionary<string, string> urlParameters = UrlPath.GetQueryParameters(url);
					if (urlParameters != null && urlParameters.Count > 0)
					{
						if (urlParameters.ContainsKey("ordering"))
							urlParameters.Remove("ordering");

						if (urlParameters.ContainsKey("ordertype"))
							urlParameters.Remove("ordertype");

						// This replaces the case-insensitive dictionary created above with the one
						// UrlPath returns. If that dictionary is null or empty, parameters stays
						// empty and the URL is kept unchanged.
						parameters = urlParameters;
						string urlBase = UrlPath.RemoveParameters(url);

						if (urlParameters.Count > 0)
						{
							string urlQs = UrlPath.CreateQSFromDictionary(urlParameters);
							// A "?" is added only when the rebuilt query string lacks one, so the
							// URL never gets two.
							if (!string.IsNullOrEmpty(urlQs) && !urlQs.StartsWith("?"))
								urlQs = "?" + urlQs;

							url = urlBase + urlQs;
						}
						else
							url = urlBase;
					}
				}
			}
			else
			{
				url = "~/scripts/shop.aspx";
				parameters[URL_ACTION_PARAM_NAME] = "dosearch";
			}

			// When a product list URL was found, its own query already carries the state, so the
			// stored search and ordering-type values are added only on the shop.aspx paths.
			if (!productListDataExists)
			{
				if (this.BasicSearchQueryForListing != null)
				{
					foreach (string key in this.BasicSearchQueryForListing.Keys)
					{
						parameters[key] = this.BasicSearchQueryForListing[key].ToString();
					}
				}

				// Ordering-type values are copied after the search values, so on a duplicate key
				// the ordering-type value wins.
				if (this.OrderingTypeQueryString != null)
				{
					foreach (string key in this.OrderingTypeQueryString.Keys)
					{
						parameters[key] = this.OrderingTypeQueryString[key].ToString();
					}
				}
			}

			return url;
		}

		public Hashtable OrderingTypeQueryString
		{
			get { return _OrderingTypeQueryString; }
			set { _OrderingTypeQueryString = value; }
		}

		/// <summary>
		/// Every pair is prefixed with "&amp;", so a non-empty result starts with "&amp;" and is
		/// meant to be appended to an existing query string. It is empty when no ordering type is
		/// set.
		/// </summary>
		public string OrderingTypeQueryStringAsString
		{
			get
			{
				string result = string.Empty;

				if (this._OrderingTypeQueryString != null)
				{
					foreach (string key in this._OrderingTypeQueryString.Keys)
					{
						result += string.Format("&{0}={1}", UrlPath.UrlEncode(key), UrlPath.UrlEncode(this._OrderingTypeQueryString[key].ToString()));
					}
				}

				return result;
			}
		}

		public string OrderingQueryStringAsString
		{
			get
			{
				string result = string.Empty;

				if (this._OrderingQueryString != null)
				{
					foreach (string key in this._OrderingQueryString.Keys)
					{
						result += string.Format("&{0}={1}", UrlPath.UrlEncode(key), UrlPath.UrlEncode(this._OrderingQueryString[key].ToString()));
					}
				}

				return result;
			}
		}

		/// <summary>
		/// Same format as the ordering strings: each key and value are URL-encoded and each pair
		/// starts with "&amp;".
		/// </summary>
		public string BasicSearchQueryForListingAsString
		{
			get
			{
				string result = string.Empty;

				if (basicSearchQueryForListing != null)
					foreach (string key in this.basicSearchQueryForListing.Keys)
					{
						result += string.Format("&{0}={1}", UrlPath.UrlEncode(key), UrlPath.UrlEncode(basicSearchQueryForListing[key]));
					}

				return result;
			}
		}

		/// <summary>
		/// With encode set, pairs are joined with "&amp;amp;" so the string can go into HTML
		/// markup. With ignoreViewType set, a viewtype key is skipped in any letter case.
		/// </summary>
		public string GetBasicSearchQueryForListingAsString(bool ignoreViewType, bool encode)
		{
			string result = string.Empty;

			if (basicSearchQueryForListing != null)
			{
				string delimiter = "&";
				if (encode)
					delimiter = "&amp;";
				foreach (string key in this.basicSearchQueryForListing.Keys)
				{
					if (key.ToLower() =="viewtype" & ignoreViewType)
						continue;

					result += string.Format(delimiter + "{0}={1}", UrlPath.UrlEncode(key), UrlPath.UrlEncode(basicSearchQueryForListing[key]));
				}
			}

			return result;
		}

		/// <summary>
		/// The same dictionary instance is kept in the field and in the session, so later changes
		/// to it show up in both.
		/// </summary>
		public void AssignBasicSearchQueryForListing(Dictionary<string, string> list)
		{
			basicSearchQueryForListing = list;
			FrontEndSession[SESSION_BASICSEARCHQUERYFORLISTING] = list;
		}

		/// <summary>
		/// Keys and values are converted with ToString and entries with null values are dropped.
		/// Two distinct keys with the same string form would make Dictionary.Add throw.
		/// </summary>
		public void AssignBasicSearchQueryForListing(Hashtable list)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			foreach (object objKey in list.Keys)
			{
				string key = objKey.ToString();
				if (list[objKey] != null)
				{
					string val = list[objKey].ToString();
					dictionary.Add(key, val);
				}
			}
			this.AssignBasicSearchQueryForListing(dictionary);
		}

		public void LoadBasicSearchQueryForListingFromSession()
		{
			// The field becomes null when the session has no entry or holds a different type. The
			// SEARCHPHRASE lookup uses the dictionary's own comparer, which is case-sensitive for
			// dictionaries built by the Hashtable overload.
			this.basicSearchQueryForListing = FrontEndSession[SESSION_BASICSEARCHQUERYFORLISTING] as Dictionary<string, string>;
			if (this.basicSearchQueryForListing != null && this.basicSearchQueryForListing.ContainsKey("SEARCHPHRASE"))
			{
				SearchPhrase = this.basicSearchQueryForListing["SEARCHPHRASE"];
			}
		}

		public bool AbsoluteUrlsRequired { get; set; }

		/// <summary>
		/// Zkonztroluje, že od posledniho požadavku na daný obsah od klienta uplynula invalidační doba a bude se data znovu proadavt,
		/// i kdyz nejsou platne v cache.
		/// </summary>
		/// <returns></returns>
		public bool IsClientCacheValid()
		{
			// Without a page or request there is no If-Modified-Since header to check, so the
			// client cache is treated as stale.
			if (this.Page == null || this.Page.Request == null)
				return false;

			DateTime time;
			// time receives the client's cached time from the header and is compared below against
			// every invalidation point in turn.
			bool response = this.isClientCacheValid(this.Page.Request, out time);

			if (response)
			{
				/* pokud je datum posledni invalidace stránky v cache mladší, než datum posledního klientského pozadavku, který se zjisti z hlavičky Http,
				 * může se použit cache na strané klienta.
				 */
				DateTime cacheUpdatedOn = CacheManager.CacheStateAndStatistics.CacheCreatedOn;
				if (time < cacheUpdatedOn)
					return false;

				//sm invalidace (administrace)
				DateTime cacheInvalidatedOn = StaticFunctions.ConvertToDateTime(this.Page.Application["CacheInvalidatedTime"], cacheUpdatedOn);
				if (time < cacheInvalidatedOn)
					return false;

				//uzivatelem vyvolana invalidace
				cacheInvalidatedOn = StaticFunctions.ConvertToDateTime(FrontEndSession["CacheInvalidatedTime"], cacheUpdatedOn);
				if (time < cacheInvalidatedOn)
					return false;

				//uzivatelem vyvolana modifikace kosiku
				cacheInvalidatedOn = StaticFunctions.ConvertToDateTime(FrontEndSession["CartModificationTime"], cacheUpdatedOn);
				if (time < cacheInvalidatedOn)
					return false;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Invaliduje cache klienta. Po zavolani teto metody bude cache u klienta považováno za nevalidní.
		/// </summary>
		public void InvalidateClientCache(bool forAll)
		{
			// Without a page there is no Application state to write, so nothing is recorded.
			if (this.Page == null)
				return;

			// forAll marks every client stale through Application state; otherwise only the
			// current session is marked. IsClientCacheValid checks both.
			if (forAll)
				this.Page.Application["CacheInvalidatedTime"] = DateTime.Now;
			else
				FrontEndSession["CacheInvalidatedTime"] = DateTime.Now;
		}

		/// <summary>
		/// Zjistuje, zdali je cache klienta validní, a to kontrolou ve vychozí lokaci.
		/// </summary>
		/// <param name="request">Http Request.</param>
		/// <param name="clientTime">Z Http hlavičky zjištěný čas klientského cache.</param>
		/// <returns></returns>
		private bool isClientCacheValid(HttpRequest request, out DateTime clientTime)
		{
			// clientTime defaults to now; it only matters when the header parses, because every
			// other path returns false.
			clientTime = DateTime.Now;

			if (request != null)
			{
				string clientIfModifiedSince = request.Headers.Get("If-Modified-Since");
				if (clientIfModifiedSince != null)
				{
					DateTime time;
					// The header must be in the RFC 1123 "r" pattern; any other form makes the
					// cache count as stale.
					if (DateTime.TryParseExact(clientIfModifiedSince, "r", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out time))
					{
						clientTime = time;
						// Valid when the client copy is no older than the interval. With 3 minutes
						// at 12:10, a header of 12:08 passes (12:07 <= 12:08) and 12:05 fails.
						return (DateTime.Now.AddMinutes(-this.CatalogueClientCachingInterval) <= time);
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Vraci ze souboru web.config hodnotu ClientCaching.Catalogue.Interval (v minutach).
		/// Hodnota se nacte pri prvnim volani.
		/// </summary>
		/// <returns>Pokud neexistuje nebo neni platna - pak 3</returns>
		private int CatalogueClientCachingInterval
		{
			get
			{
				// The interval is read once per manager instance and then reused from the nullable
				// field.
				if (_catalogueClientCachingInterval!=null)
					return _catalogueClientCachingInterval.Value;
				
				_catalogueClientCachingInterval = getClientCachingIntervalSetting("Catalogue");
				return _catalogueClientCachingInterval.Value;
			}
		}

		private int getClientCachingIntervalSetting(string configName)
		{
			var defaultValue = 3;
			// An empty name falls back to Catalogue, so the key read is
			// ClientCaching.Catalogue.Interval.
			if (string.IsNullOrEmpty(configName))
				configName = "Catalogue";
			
			
			var settingValue = WebConfigurationManager.AppSettings["ClientCaching." + configName + ".Interval"];
			if (settingValue != null)
			{
				// Any value that fails conversion to int yields the default of 3 minutes; the
				// range is not checked, so zero or negative values are used as given.
				try
				{
					return (int)StaticFunctions.ConvertToSystemType(settingValue, typeof(int));
				}
				catch
				{
					return defaultValue;
				}
			}
			else
				return defaultValue;
		}

		public bool IsDemo()
		{
			return RestrictionManager.Instance.IsDemo;
		}

		public string GetLicence()
		{
			return RestrictionManager.Instance.Licence;
		}

		public List<RestrictionValidityInfoProxy> GetServerRestrictions(bool all)
		{
			// Every call runs a full restriction check, then exports either all restrictions or
			// only the invalid ones.
			RestrictionsInfo info = RestrictionManager.Instance.CheckRestrictions(BusinessCore, DBEngine);

			List<RestrictionValidityInfoProxy> result = null;
			if (all)
				result = RestrictionManager.Instance.ExportForWS(info.AllRestrictions);
			else
				result = RestrictionManager.Instance.ExportForWS(info.InvalidRestrictions);

			return result;
		}


		#region CheckRestriction

		public bool CheckRestriction(string restrictionName)
		{
			bool restrictionState = RestrictionManager.Instance.IsEnabled(restrictionName, true);
			return restrictionState;
		}

		/// <summary>
		/// A demo installation or a missing restriction always passes. A value of "all" in any case
		/// passes too. Otherwise the value is split on commas and semicolons and currentValue must
		/// equal one item, ignoring case but not spaces. For example, "cz;sk" with "SK" passes, but
		/// "cz, sk" yields " SK", which does not match.
		/// </summary>
		public bool CheckRestriction(string restrictionName, string currentValue)
		{
			if (RestrictionManager.Instance.IsDemo)
				return true;

			object value = GetRestriction(restrictionName);
			if (value != null)
			{
				string restriction = value.ToString();
				if (restriction.ToLower() == "all")
					return true;

				string[] valuesArr = restriction.ToUpper().Split(',', ';');

				int idx = Array.IndexOf(valuesArr, currentValue.ToUpper());
				return (idx != -1);
			}
			else
				return true;
		}

		public object GetRestriction(string restrictionName)
		{
			object value = RestrictionManager.Instance.GetRestriction(restrictionName);
			return value;
		}

		#endregion

		/// <summary>
		/// Count limits cover products, price lists and account groups. One prices validator
		/// instance is shared by both price collection types, and profile languages get their own
		/// validator.
		/// </summary>
		public void CreateCoreRestrictionValidators()
		{
			this.BusinessCore.RegisterMaxCountValidator(typeof(Product), new MaxEnabledProductCountRestrictionValidator(this.BusinessCore));
			this.BusinessCore.RegisterMaxCountValidator(typeof(PriceList), new MaxPriceListCountRestrictionValidator(this.BusinessCore));
			this.BusinessCore.RegisterMaxCountValidator(typeof(AccountGroup), new MaxAccountGroupCountRestrictionValidator(this.BusinessCore));

			var pricesValidator = new PricesCollectionValidator(this.BusinessCore);
			this.BusinessCore.RegisterCollectionValidator(typeof(ProductPriceCollection), pricesValidator);
			this.BusinessCore.RegisterCollectionValidator(typeof(PriceCollection), pricesValidator);

			this.BusinessCore.RegisterCollectionValidator(typeof(ProfileLanguageCollection), new ProfileLanguagesValidator(this.BusinessCore));
		}

		/// <summary>
		/// Registers the same validators as CreateCoreRestrictionValidators, but builds the three
		/// count validators through their async factories; the two lists must be kept in step.
		/// </summary>
		public async Task CreateCoreRestrictionValidatorsAsync()
		{
			this.BusinessCore.RegisterMaxCountValidator(typeof(Product), await MaxEnabledProductCountRestrictionValidator.CreateAsync(this.BusinessCore));
			this.BusinessCore.RegisterMaxCountValidator(typeof(PriceList), await MaxPriceListCountRestrictionValidator.CreateAsync(this.BusinessCore));
			this.BusinessCore.RegisterMaxCountValidator(typeof(AccountGroup), await MaxAccountGroupCountRestrictionValidator.CreateAsync(this.BusinessCore));

			var pricesValidator = new PricesCollectionValidator(this.BusinessCore);
			this.BusinessCore.RegisterCollectionValidator(typeof(ProductPriceCollection), pricesValidator);
			this.BusinessCore.RegisterCollectionValidator(typeof(PriceCollection), pricesValidator);

			this.BusinessCore.RegisterCollectionValidator(typeof(ProfileLanguageCollection), new ProfileLanguagesValidator(this.BusinessCore));
		}

		public bool JSONResult
		{
			get { return _jsonResult; }
			set { _jsonResult = value; }
		}


		/// <summary>
		/// Records one verification result in session for the current visitor; a later call
		/// overwrites the previous result. The tax ID is stored as given, so it must be the form
		/// without the country prefix for IsTaxIDVerified to match it.
		/// </summary>
		public void SetTaxPayerVerification(string taxID, string countryCode, EnumTaxPayerVerificationLevel verifiedOnLevel, EnumTaxIDVerificationState state)
		{
			this.SaveDataToSession("TaxIDVerification_TaxID", taxID);
			this.SaveDataToSession("TaxIDVerification_CountryCode", countryCode);
			this.SaveDataToSession("TaxIDVerification_Level", verifiedOnLevel);
			this.SaveDataToSession("TaxIDVerification_State", state);
			this.SaveDataToSession("TaxIDVerification_Date", DateTime.Now);
		}

		/// <summary>
		/// Verified means the session holds a result for this same tax ID and country, with a level
		/// other than VER_NOT that is at least the level PriceModule requires. The stored state is
		/// returned through verificationState only when the IDs match and the level is not VER_NOT;
		/// otherwise it stays 0.
		/// </summary>
		public bool IsTaxIDVerified(string taxID, string countryCode, out EnumTaxIDVerificationState verificationState)
		{
			verificationState = 0;
			string verifiedTaxID = this.LoadDataFromSession("TaxIDVerification_TaxID") as string;
			string verifiedCountryCode = this.LoadDataFromSession("TaxIDVerification_CountryCode") as string;
			object verifiedLevelObj = this.LoadDataFromSession("TaxIDVerification_Level");
			EnumTaxPayerVerificationLevel verifiedLevel = 0;
			if (verifiedLevelObj != null)
				if (verifiedLevelObj is EnumTaxPayerVerificationLevel)
					verifiedLevel = (EnumTaxPayerVerificationLevel)verifiedLevelObj;

			// A leading country code is stripped, so "CZ12345678" with "CZ" compares as
			// "12345678". Both arguments must be non-null, because StartsWith throws on null.
			if (taxID.StartsWith(countryCode))
				taxID = taxID.Substring(countryCode.Length).Trim();

			if (verifiedLevel == EnumTaxPayerVerificationLevel.VER_NOT || string.IsNullOrEmpty(verifiedTaxID) || verifiedTaxID != taxID
				|| verifiedCountryCode != countryCode)
				return false;
			else
			{
				verifiedLevelObj = this.LoadDataFromSession("TaxIDVerification_State");
				if (verifiedLevelObj != null)
					if (verifiedLevelObj is EnumTaxIDVerificationState)
					{
						verificationState = (EnumTaxIDVerificationState)verifiedLevelObj;
					}
				EnumTaxPayerVerificationLevel taxPayerVerificationLevel = this.businessCore.PriceModule.TaxPayerVerificationLevel;
				return verifiedLevel >= taxPayerVerificationLevel;
			}
		}

		/// <summary>
		/// Declined means the session holds a result for this tax ID and country whose state is
		/// known but whose level is below the required level. It mirrors IsTaxIDVerified, except
		/// that a VER_NOT level is not excluded here.
		/// </summary>
		public bool IsTaxIDDeclined(string taxID, string countryCode)
		{
			string verifiedTaxID = this.LoadDataFromSession("TaxIDVerification_TaxID") as string;
			string verifiedCountryCode = this.LoadDataFromSession("TaxIDVerification_CountryCode") as string;
			object verifiedLevelObj = this.LoadDataFromSession("TaxIDVerification_Level");
			EnumTaxPayerVerificationLevel verifiedLevel = 0;
			if (verifiedLevelObj != null)
				if (verifiedLevelObj is EnumTaxPayerVerificationLevel)
					verifiedLevel = (EnumTaxPayerVerificationLevel)verifiedLevelObj;

			if (taxID.StartsWith(countryCode))
				taxID = taxID.Substring(countryCode.Length).Trim();

			if (string.IsNullOrEmpty(verifiedTaxID) || verifiedTaxID != taxID
				|| verifiedCountryCode != countryCode)
				return false;
			else
			{
				verifiedLevelObj = this.LoadDataFromSession("TaxIDVerification_State");
				EnumTaxIDVerificationState verificationState = 0;
				if (verifiedLevelObj != null)
					if (verifiedLevelObj is EnumTaxIDVerificationState)
						verificationState = (EnumTaxIDVerificationState)verifiedLevelObj;

				// A result with an unknown state is never treated as declined.
				if (verificationState == EnumTaxIDVerificationState.VERSTATE_UNKNOWN)
					return false;

				EnumTaxPayerVerificationLevel taxPayerVerificationLevel = this.businessCore.PriceModule.TaxPayerVerificationLevel;
				return verifiedLevel < taxPayerVerificationLevel;
			}
		}

		/// <summary>
		/// Chooses the tax ID and country from the invoice address if given, else from the firm,
		/// with defCountryCode as the last fallback. It then applies a cached session result, marks
		/// a declined ID, or, when startCheckTaxIDEnabled is set, calls the CheckTaxID action.
		/// Results are written only onto the firm and address objects; nothing here updates the
		/// session.
		/// </summary>
		public void CheckAndSetTaxIDValidation(Firm firm, Address invoiceAddress, string defCountryCode, bool startCheckTaxIDEnabled)
		{
			string taxID = string.Empty;
			string countryCode = defCountryCode;

			if (invoiceAddress != null)
			{
				taxID = invoiceAddress.TaxID;
				countryCode = invoiceAddress.CountryTextCode;
				// A tax ID that differs from the last verified one resets the verification fields,
				// unless the object was verified through the API, which keeps its values.
				if (invoiceAddress.VerifiedTaxID != taxID && invoiceAddress.TaxPayerVerification != (short)EnumTaxPayerVerificationLevel.VER_FROM_API)
				{
					invoiceAddress.TaxPayerVerification = (short)EnumTaxPayerVerificationLevel.VER_NOT;
					invoiceAddress.TaxPayerVerifiedOn = DBEngine.DATETIME_NULL_VALUE; // reset
					invoiceAddress.TaxIDVerificationState = EnumTaxIDVerificationState.VERSTATE_UNKNOWN;
					invoiceAddress.VerifiedTaxID = taxID;
				}
			}
			else if (firm != null)
			{
				taxID = firm.TaxID;
				if (firm.VerifiedTaxID != taxID && firm.TaxPayerVerification != (short)EnumTaxPayerVerificationLevel.VER_FROM_API)
				{
					firm.TaxPayerVerification = (short)EnumTaxPayerVerificationLevel.VER_NOT;
					firm.TaxPayerVerifiedOn = DBEngine.DATETIME_NULL_VALUE; // reset
					firm.TaxIDVerificationState = EnumTaxIDVerificationState.VERSTATE_UNKNOWN;
					firm.VerifiedTaxID = taxID;
				}
				if (firm.FirmAddress != null)
					countryCode = firm.FirmAddress.CountryTextCode;
			}
		

			EnumTaxIDVerificationState verificationState = 0;
			if (this.IsTaxIDVerified(taxID, countryCode, out verificationState))
			{
				// The session level and date are copied onto both objects. The level is not copied
				// onto an object already marked VER_FROM_API, but the date is.
				object verifiedLevelObj = this.LoadDataFromSession("TaxIDVerification_Level");
				if (verifiedLevelObj != null)
					if (verifiedLevelObj is EnumTaxPayerVerificationLevel)
					{
						if (invoiceAddress != null)
						{
							if ((invoiceAddress.TaxPayerVerification != (int)EnumTaxPayerVerificationLevel.VER_FROM_API))
								invoiceAddress.TaxPayerVerification = Convert.ToInt16(((EnumTaxPayerVerificationLevel)verifiedLevelObj));
						}
						if (firm != null)
						{
							if ((firm.TaxPayerVerification != (int)EnumTaxPayerVerificationLevel.VER_FROM_API))
								firm.TaxPayerVerification = Convert.ToInt16(((EnumTaxPayerVerificationLevel)verifiedLevelObj));
						}


						object dateObj = this.LoadDataFromSession("TaxIDVerification_Date");
						if (dateObj != null)
							if (dateObj is DateTime)
							{
								if (invoiceAddress != null)
									invoiceAddress.TaxPayerVerifiedOn = (DateTime)dateObj;
								if (firm != null)
									firm.TaxPayerVerifiedOn = (DateTime)dateObj;
							}
					}
			}
			else if (this.IsTaxIDDeclined(taxID, countryCode) && verificationState == EnumTaxIDVerificationState.VERSTATE_UNKNOWN)
			{
				//nepokracuje se v kontrole a take se nastavi priznak neplatneho IC
				if (firm != null)
				{
					firm.TaxPayerVerification = (short)EnumTaxPayerVerificationLevel.VER_NOT;
					firm.TaxPayerVerifiedOn = DateTime.Now;
				}
				if (invoiceAddress != null)
				{
					invoiceAddress.TaxPayerVerification = (short)EnumTaxPayerVerificationLevel.VER_NOT;
					invoiceAddress.TaxPayerVerifiedOn = DateTime.Now;
				}
			}
			else
			{
			    // With the check disabled, only the reset above may have changed the objects.
			    if (!startCheckTaxIDEnabled)
			    {
			        return;
			    }

				string firmName = string.Empty;
				string firmStreet = string.Empty, firmStreetNo = string.Empty, firmStreetNo2 = string.Empty, firmZipCode = string.Empty, firmCity = string.Empty, firmCountry = string.Empty;
				// Firm address fields are read first; invoice address fields then overwrite them,
				// so the invoice address wins when both exist.
				if (firm != null && firm.FirmAddress!= null)
				{
					firmStreet = firm.FirmAddress.Street;
					firmStreetNo = firm.FirmAddress.StreetNo;
					firmStreetNo2 = firm.FirmAddress.StreetNo2;
					firmZipCode = firm.FirmAddress.ZipCode;
					firmCity = firm.FirmAddress.City;
					firmCountry = firm.FirmAddress.Country.Name;
				}

				if (invoiceAddress != null)
				{
					firmName = invoiceAddress.FirmName;
					firmStreet = invoiceAddress.Street; 
					firmStreetNo = invoiceAddress.StreetNo;
					firmStreetNo2 = invoiceAddress.StreetNo2;
					firmZipCode = invoiceAddress.ZipCode;
					firmCity = invoiceAddress.City;
					firmCountry = invoiceAddress.Country.Name;
				}

				if (string.IsNullOrEmpty(firmName)&& firm != null)
					firmName = firm.CompanyName;

				InShopModuleParametersTable parameters = new InShopModuleParametersTable();
				parameters.Add("TaxID", taxID);
				parameters.Add("CountryCode", countryCode);
				parameters.Add("FirmName", firmName);
				parameters.Add("Street", firmStreet);
				parameters.Add("StreetNo", firmStreetNo);
				parameters.Add("StreetNo2", firmStreetNo2);
				parameters.Add("City", firmCity);
				parameters.Add("ZipCode", firmZipCode);
				parameters.Add("CountryName", firmCountry);
				parameters.Add("Repeat", true);
				parameters.Add("Timeout", 500);
				// The address and firm name go with the tax ID; Repeat and Timeout are passed to
				// the action as given.
				InShopModuleActionProcessorResult actionResult = this.ProcessAction("CheckTaxID", parameters);
				if (actionResult.Result)
				{
					if (actionResult.ResultData["STATUS"] != null)
					{
						string verificationResult = "NONE";
						EnumTaxPayerVerificationLevel payerVerificationLevel =  EnumTaxPayerVerificationLevel.VER_NOT;
						DateTime verifiedOn = DateTime.Now;
						verificationResult = actionResult.ResultData["STATUS"].ToString();
						// On VERIFIED the level comes from VERIFICATION_LEVEL; if that does not
						// parse, Enum.TryParse leaves the default value of 0. VERIFIED_ON is
						// optional and falls back to now.
						if (verificationResult == "VERIFIED")
						{
							string appliedLevel = Convert.ToString(actionResult.ResultData["VERIFICATION_LEVEL"]);
							Enum.TryParse(appliedLevel, out payerVerificationLevel);
							if (invoiceAddress != null)
							{
								if ((invoiceAddress.TaxPayerVerification != (int)EnumTaxPayerVerificationLevel.VER_FROM_API))
									invoiceAddress.TaxPayerVerification = (short)payerVerificationLevel;
							}
							if (firm != null)
							{
								if ((firm.TaxPayerVerification != (int)EnumTaxPayerVerificationLevel.VER_FROM_API))
									firm.TaxPayerVerification = (short)payerVerificationLevel;
							}

							if (actionResult.ResultData["VERIFIED_ON"] != null)
							{
								verifiedOn = Convert.ToDateTime(actionResult.ResultData["VERIFIED_ON"]);
							}

							if (invoiceAddress != null)
								invoiceAddress.TaxPayerVerifiedOn = verifiedOn;
							if (firm != null)
								firm.TaxPayerVerifiedOn = verifiedOn;
						}
						else if (verificationResult == "REJECTED")
						{
							//potvrzeni negativni verifikace do prislusne tabulky FIRM/ADDRESS
							if (invoiceAddress != null)
							{
								invoiceAddress.TaxPayerVerification = (short)EnumTaxPayerVerificationLevel.VER_NOT;
								invoiceAddress.TaxPayerVerifiedOn = DateTime.Now;
							}
							if (firm != null)
							{
								firm.TaxPayerVerification = (short)EnumTaxPayerVerificationLevel.VER_NOT;
								firm.TaxPayerVerifiedOn = DateTime.Now;
							}
						}
					}
				}

				// VERIFICATION_STATE is read even when the action failed. A present but
				// unparseable value resets the state to 0, and an absent one keeps what
				// IsTaxIDVerified returned.
				if (actionResult.ResultData["VERIFICATION_STATE"] != null)
				{
					string verificationStateStr = Convert.ToString(actionResult.ResultData["VERIFICATION_STATE"]);
					if (!string.IsNullOrEmpty(verificationStateStr))
						Enum.TryParse(verificationStateStr, out verificationState);
				}

				if (invoiceAddress != null)
				{
					invoiceAddress.TaxIDVerificationState = verificationState;
				}
				if (firm != null)
				{
					firm.TaxIDVerificationState = verificationState;
				}
			}
		}

		public void ThrowStartingHttpError()
		{
			// Each startup wait page is counted in three rolling windows before the response is
			// built.
			StartingWaitPages10MinsCounter.IncCounter();
			StartingWaitPages1HourCounter.IncCounter();
			StartingWaitPages24HoursCounter.IncCounter();

			HttpContext.Current.Response.StatusCode = 503;
			HttpContext.Current.Response.SubStatusCode = 55;
			HttpContext.Current.Response.StatusDescription = "Chvíli strpení, prosím, služba se spouští a je proto dočasně nedostupná, zkuste to za chvíli.";
			HttpContext.Current.Response.ContentEncoding = Encoding.UTF8;

			// /inshop/503.htm is preferred over /inshop/~503.htm. If neither file exists, an
			// inline page that reloads every 15 seconds is sent. The body is written, but the
			// response is not ended here.
			string p = Server.MapPath("/inshop/503.htm");
			if (!File.Exists(p))
				p = Server.MapPath("/inshop/~503.htm");
			if (File.Exists(p))
				HttpContext.Current.Response.WriteFile(p);
			else
			{
				var content = "<html><head><meta http-equiv=\"refresh\" content=\"15\" /></head><body>Chvíli strpení, prosím, služba se spouští a je proto dočasně nedostupná, zkuste to za chvíli. <button onclick=\"window.location.reload();\">Zkusit znovu</button></body></html>";
				HttpContext.Current.Response.Write(content);
			}
		}
    }
}
