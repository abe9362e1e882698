/*
 * Holds the Money Sx connector's per-user options: SQL connection parts, e-shop identity, order
 * export rules, image and attachment import, customer, category and product keys, size and field
 * mappings, and export limits. Almost every property reads and writes the base settings indexer
 * under a key equal to its own name and declares its default as text. Getters cast the stored
 * object back to the property type, so bool and DateTime values are unboxed. An object of another
 * type throws InvalidCastException, and null throws NullReferenceException. SQLFullName and the
 * three Skip flags are the exceptions: they live only on the instance.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Quaretix.inShop.DatabaseLayer.DBEngine;

namespace Quaretix.InShop.DataExchange.DataConnectors.MoneySx
{

	/// <summary>
	/// The group name and provider type attributes tell the settings infrastructure which section
	/// and which provider class handle every scoped property below.
	/// </summary>
	[SettingsGroupName(SettingsGroupName)]
	[SettingsProvider(typeof(SqlSettingsProvider))]
	public class MoneySxConnectorManagerSettings : DataConnectorSettings
	{

		/// <summary>
		/// The attribute above reads this constant, so the group name used for storage and the
		/// public constant stay identical.
		/// </summary>
		public const string SettingsGroupName = "Modules.EconomicsSystems.MoneySxConnectorModule";


		#region MSSQl

		/// <summary>
		/// The indexer key must match the property name exactly. Renaming one without the other
		/// makes the base indexer fail to find the setting.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("")]
		public string SQLServerName
		{
			get
			{
				return (string)base["SQLServerName"];
			}
			set
			{
				base["SQLServerName"] = value;
			}
		}

		/// <summary>
		/// The instance name forms the second half of SQLFullName.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("")]
		public string SQLInstanceName
		{
			get
			{
				return (string)base["SQLInstanceName"];
			}
			set
			{
				base["SQLInstanceName"] = value;
			}
		}


		/// <summary>
		/// Computed on every read and never stored. Server "srv" and instance "inst" give
		/// "srv\inst"; an empty instance still leaves a trailing backslash, as in "srv\".
		/// </summary>
		public string SQLFullName
		{
			get { return SQLServerName + @"\" + SQLInstanceName; }
		}

		/// <summary>
		/// Defaults to true. Like every bool here, the getter unboxes the stored object.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("true")]
		public bool SQLLocalAtribute
		{
			get
			{
				return (bool)base["SQLLocalAtribute"];
			}
			set
			{
				base["SQLLocalAtribute"] = value;
			}
		}


		/// <summary>
		/// Defaults to false, so it reads false until a value is saved.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("false")]
		public bool SQLAuthorization
		{
			get
			{
				return (bool)base["SQLAuthorization"];
			}
			set
			{
				base["SQLAuthorization"] = value;
			}
		}

		/// <summary>
		/// SQLID and SQLPassword default to empty text and are stored as plain strings in the same
		/// way as the other settings.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("")]
		public string SQLID
		{
			get
			{
				return (string)base["SQLID"];
			}
			set
			{
				base["SQLID"] = value;
			}
		}

		[UserScopedSetting()]
		[DefaultSettingValue("")]
		public string SQLPassword
		{
			get
			{
				return (string)base["SQLPassword"];
			}
			set
			{
				base["SQLPassword"] = value;
			}
		}

		/// <summary>
		/// Database name for the connection, empty by default.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("")]
		public string SQLDB
		{
			get
			{
				return (string)base["SQLDB"];
			}
			set
			{
				base["SQLDB"] = value;
			}
		}

		#endregion


		/// <summary>
		/// eShopGUID and eShopName are stored exactly as given. Unlike the MoneyS5 convertor's
		/// eShopName setter, nothing here trims text inside parentheses.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("")]
		public string eShopGUID
		{
			get
			{
				return (string)base["eShopGUID"];
			}
			set
			{
				base["eShopGUID"] = value;
			}
		}

		[UserScopedSetting()]
		[DefaultSettingValue("")]
		public string eShopName
		{
			get
			{
				return (string)base["eShopName"];
			}
			set
			{
				base["eShopName"] = value;
			}
		}

		/// <summary>
		/// Empty by default; the value is kept as text with no format check.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("")]
		public string ExportUserID
		{
			get
			{
				return (string)base["ExportUserID"];
			}
			set
			{
				base["ExportUserID"] = value;
			}
		}

		/// <summary>
		/// The two ExportSchemaKod settings are independent strings, one for customers and one for
		/// orders, both empty by default.
		/// </summary>
		[UserScopedSetting()]
        [DefaultSettingValue("")]
        public string ExportSchemaKodCustommer
        {
            get
            {
                return (string)base["ExportSchemaKodCustommer"];
            }
            set
            {
                base["ExportSchemaKodCustommer"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string ExportSchemaKodOrder
        {
            get
            {
                return (string)base["ExportSchemaKodOrder"];
            }
            set
            {
                base["ExportSchemaKodOrder"] = value;
            }
        }

        /// <summary>
        /// The default is the text "1.1.2000", which the settings infrastructure converts to a
        /// DateTime; day and month are both 1.
        /// </summary>
        [UserScopedSetting()]
		[DefaultSettingValue("1.1.2000")]
		public DateTime OrderDateTimeIgnoreTo
		{
			get
			{
				return (DateTime)base["OrderDateTimeIgnoreTo"];
			}
			set
			{
				base["OrderDateTimeIgnoreTo"] = value;
			}
		}

        /// <summary>
        /// UsePriceWithVat and OrderCustomerAsFirm both default to false and are read by unboxing.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UsePriceWithVat
        {
            get
            {
                return (bool)base["UsePriceWithVat"];
            }
            set
            {
                base["UsePriceWithVat"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool OrderCustomerAsFirm
        {
            get
            {
                return (bool)base["OrderCustomerAsFirm"];
            }
            set
            {
                base["OrderCustomerAsFirm"] = value;
            }
        }
        /// <summary>
        /// One of the few order flags that defaults to true.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool OrderCurrencyToDefaultCurrency
        {
            get
            {
                return (bool)base["OrderCurrencyToDefaultCurrency"];
            }
            set
            {
                base["OrderCurrencyToDefaultCurrency"] = value;
            }
        }


        /// <summary>
        /// Defaults to false; stored and read like the other bool settings.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool WithAlreadyExportedOrders
        {
            get
            {
                return (bool)base["WithAlreadyExportedOrders"];
            }
            set
            {
                base["WithAlreadyExportedOrders"] = value;
            }
        }

        /// <summary>
        /// ImportCategoryImg pairs with SourceFileLocationImgCategory below. The location defaults
        /// to empty whether or not the flag is set.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool ImportCategoryImg
        {
            get
            {
                return (bool)base["ImportCategoryImg"];
            }
            set
            {
                base["ImportCategoryImg"] = value;
            }
        }

        
        /// <summary>
        /// Single-line accessors behave the same as the expanded ones: a cast on read and a plain
        /// assignment on write.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string SourceFileLocationImgCategory
        {
            get { return (string)base["SourceFileLocationImgCategory"]; }
            set { base["SourceFileLocationImgCategory"] = value; }
        }

        /// <summary>
        /// ImportProductImg pairs with SourceFileLocationImgProduct in the same way as the category
        /// pair.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool ImportProductImg
        {
            get
            {
                return (bool)base["ImportProductImg"];
            }
            set
            {
                base["ImportProductImg"] = value;
            }
        }


        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string SourceFileLocationImgProduct
        {
            get { return (string)base["SourceFileLocationImgProduct"]; }
            set { base["SourceFileLocationImgProduct"] = value; }
        }

        /// <summary>
        /// ImportProductImgDB and ImportProductAttachmentDB are separate switches, both false by
        /// default.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool ImportProductImgDB
        {
            get
            {
                return (bool)base["ImportProductImgDB"];
            }
            set
            {
                base["ImportProductImgDB"] = value;
            }
        }
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool ImportProductAttachmentDB
        {
            get
            {
                return (bool)base["ImportProductAttachmentDB"];
            }
            set
            {
                base["ImportProductAttachmentDB"] = value;
            }
        } 


        /// <summary>
        /// The default path ends with a backslash separator.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue(@"c:\Temp\MoneySxImgDBProduct\")]
        public string SourceFileLocationFromDB
        {
            get { return (string)base["SourceFileLocationFromDB"]; }
            set { base["SourceFileLocationFromDB"] = value; }
        }

        /// <summary>
        /// Defaults to true, while both database import switches above default to false.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool PrioritizeImageFromDB
        {
            get
            {
                return (bool)base["PrioritizeImageFromDB"];
            }
            set
            {
                base["PrioritizeImageFromDB"] = value;
            }
        }


        #region NotRegCustomers

        /// <summary>
        /// The flag defaults to true while AdrKeyCustomer defaults to empty, so out of the box the
        /// flag is on with an empty key.
        /// </summary>
        [UserScopedSetting()]
		[DefaultSettingValue("true")]
        public bool UseAdrKeyCustomer
        {
            get
            {
                return (bool)base["UseAdrKeyCustomer"];
            }
            set
            {
                base["UseAdrKeyCustomer"] = value;
            }
        }

        [UserScopedSetting()]
		[DefaultSettingValue("")]
        public string AdrKeyCustomer
        {
            get
            {
                return (string)base["AdrKeyCustomer"];
            }
            set
            {
                base["AdrKeyCustomer"] = value;
            }
        }

        /// <summary>
        /// Same default combination as the customer key pair: flag true, key empty.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool UseAdrKeySendNews
        {
            get
            {
                return (bool)base["UseAdrKeySendNews"];
            }
            set
            {
                base["UseAdrKeySendNews"] = value;
            }
        }

        [UserScopedSetting()]
		[DefaultSettingValue("")]
        public string AdrKeySendNews
        {
            get
            {
                return (string)base["AdrKeySendNews"];
            }
            set
            {
                base["AdrKeySendNews"] = value;
            }
        }

        /// <summary>
        /// Defaults to false; stored independently of the address key settings in this region.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool ImportInvoiceWithCustomer
        {
            get
            {
                return (bool)base["ImportInvoiceWithCustomer"];
            }
            set
            {
                base["ImportInvoiceWithCustomer"] = value;
            }
        }

		#endregion

		#region Categories



		/// <summary>
		/// UseKatKeyRoot and KatKeyRoot form one flag-plus-text pair. Nothing here requires the key
		/// to be filled when the flag is true.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("false")]
		public bool UseKatKeyRoot
		{
			get
			{
				return (bool)base["UseKatKeyRoot"];
			}
			set
			{
				base["UseKatKeyRoot"] = value;
			}
		}

		[UserScopedSetting()]
		[DefaultSettingValue("")]
		public string KatKeyRoot
		{
			get
			{
				return (string)base["KatKeyRoot"];
			}
			set
			{
				base["KatKeyRoot"] = value;
			}
		}

		#endregion

        #region ProdcutKey

        /// <summary>
        /// Each of the five product kinds in this region has a Use flag, default false, and a key
        /// string, default empty. The pairs are stored independently.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UseProductKeyElectornic
        {
            get
            {
                return (bool)base["UseProductKeyElectornic"];
            }
            set
            {
                base["UseProductKeyElectornic"] = value;
            }
        }

        /// <summary>
        /// A key kept while its Use flag is false remains stored and is returned unchanged.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string ProductKeyElectornic
        {
            get
            {
                return (string)base["ProductKeyElectornic"];
            }
            set
            {
                base["ProductKeyElectornic"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UseProductKeyService
        {
            get
            {
                return (bool)base["UseProductKeyService"];
            }
            set
            {
                base["UseProductKeyService"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string ProductKeyService
        {
            get
            {
                return (string)base["ProductKeyService"];
            }
            set
            {
                base["ProductKeyService"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UseProductKeySeconhand
        {
            get
            {
                return (bool)base["UseProductKeySeconhand"];
            }
            set
            {
                base["UseProductKeySeconhand"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string ProductKeySeconhand
        {
            get
            {
                return (string)base["ProductKeySeconhand"];
            }
            set
            {
                base["ProductKeySeconhand"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UseProductKeyReconditioned
        {
            get
            {
                return (bool)base["UseProductKeyReconditioned"];
            }
            set
            {
                base["UseProductKeyReconditioned"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string ProductKeyReconditioned
        {
            get
            {
                return (string)base["ProductKeyReconditioned"];
            }
            set
            {
                base["ProductKeyReconditioned"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UseProductKeyDamaged
        {
            get
            {
                return (bool)base["UseProductKeyDamaged"];
            }
            set
            {
                base["UseProductKeyDamaged"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string ProductKeyDamaged
        {
            get
            {
                return (string)base["ProductKeyDamaged"];
            }
            set
            {
                base["ProductKeyDamaged"] = value;
            }
        }

        #endregion ProdcutKey

        #region MapSize

        /// <summary>
        /// Four flag-plus-name pairs (height, width, length, weight), each flag false and each name
        /// empty by default.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UseMapSizeToPropertyHeight
        {
            get
            {
                return (bool)base["UseMapSizeToPropertyHeight"];
            }
            set
            {
                base["UseMapSizeToPropertyHeight"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string MapSizeToPropertyHeight
        {
            get
            {
                return (string)base["MapSizeToPropertyHeight"];
            }
            set
            {
                base["MapSizeToPropertyHeight"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UseMapSizeToPropertyWidth
        {
            get
            {
                return (bool)base["UseMapSizeToPropertyWidth"];
            }
            set
            {
                base["UseMapSizeToPropertyWidth"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string MapSizeToPropertyWidth
        {
            get
            {
                return (string)base["MapSizeToPropertyWidth"];
            }
            set
            {
                base["MapSizeToPropertyWidth"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UseMapSizeToPropertyLength
        {
            get
            {
                return (bool)base["UseMapSizeToPropertyLength"];
            }
            set
            {
                base["UseMapSizeToPropertyLength"] = value;
            }
        }

        /// <summary>
        /// Setting a name does not switch its Use flag on; the two are written separately.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string MapSizeToPropertyLength
        {
            get
            {
                return (string)base["MapSizeToPropertyLength"];
            }
            set
            {
                base["MapSizeToPropertyLength"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UseMapSizeToPropertyWeight
        {
            get
            {
                return (bool)base["UseMapSizeToPropertyWeight"];
            }
            set
            {
                base["UseMapSizeToPropertyWeight"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string MapSizeToPropertyWeight
        {
            get
            {
                return (string)base["MapSizeToPropertyWeight"];
            }
            set
            {
                base["MapSizeToPropertyWeight"] = value;
            }
        }

        #endregion

        #region AltProducts

        /// <summary>
        /// The three IsCoupled flags default to true, unlike most bools in this class.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool AlternativaIsCoupled
        {
            get
            {
                return (bool)base["AlternativaIsCoupled"];
            }
            set
            {
                base["AlternativaIsCoupled"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool DoplnekIsCoupled
        {
            get
            {
                return (bool)base["DoplnekIsCoupled"];
            }
            set
            {
                base["DoplnekIsCoupled"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool NahradaIsCoupled
        {
            get
            {
                return (bool)base["NahradaIsCoupled"];
            }
            set
            {
                base["NahradaIsCoupled"] = value;
            }
        }

        #endregion AltProducts

        #region PropertyKey

        /// <summary>
        /// Six key strings, a Coupled and a Component key for each of the three relation kinds. All
        /// three Component keys share the default "konf".
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("alt")]
        public string KeyAltCoupled
        {
            get
            {
                return (string)base["KeyAltCoupled"];
            }
            set
            {
                base["KeyAltCoupled"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("konf")]
        public string KeyAltComponent
        {
            get
            {
                return (string)base["KeyAltComponent"];
            }
            set
            {
                base["KeyAltComponent"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("dop")]
        public string KeyDoplCoupled
        {
            get
            {
                return (string)base["KeyDoplCoupled"];
            }
            set
            {
                base["KeyDoplCoupled"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("konf")]
        public string KeyDoplComponent
        {
            get
            {
                return (string)base["KeyDoplComponent"];
            }
            set
            {
                base["KeyDoplComponent"] = value;
            }
        }

        /// <summary>
        /// Defaults to "dopEx"; any text is accepted on write.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("dopEx")]
        public string KeyNahrCoupled
        {
            get
            {
                return (string)base["KeyNahrCoupled"];
            }
            set
            {
                base["KeyNahrCoupled"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("konf")]
        public string KeyNahrComponent
        {
            get
            {
                return (string)base["KeyNahrComponent"];
            }
            set
            {
                base["KeyNahrComponent"] = value;
            }
        }


        #endregion

        #region Settings

        /// <summary>
        /// The three AsComponent flags default to false, opposite to the IsCoupled flags.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UseAltProductAsComponent
        {
            get
            {
                return (bool)base["UseAltProductAsComponent"];
            }
            set
            {
                base["UseAltProductAsComponent"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UseDoplProductAsComponent
        {
            get
            {
                return (bool)base["UseDoplProductAsComponent"];
            }
            set
            {
                base["UseDoplProductAsComponent"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UseNahrProductAsComponent
        {
            get
            {
                return (bool)base["UseNahrProductAsComponent"];
            }
            set
            {
                base["UseNahrProductAsComponent"] = value;
            }
        }

        /// <summary>
        /// The Map settings hold text defaults that can be changed per installation; no value is
        /// validated on write.
        /// </summary>
        [UserScopedSetting()]
		[DefaultSettingValue("Kod")]
		public string MapCatalogueNumber
		{
			get
			{
				return (string)base["MapCatalogueNumber"];
			}
			set
			{
				base["MapCatalogueNumber"] = value;
			}
		}

		[UserScopedSetting()]
		[DefaultSettingValue("CarovyKod")]
		public string MapEAN
		{
			get
			{
				return (string)base["MapEAN"];
			}
			set
			{
				base["MapEAN"] = value;
			}
		}

		[UserScopedSetting()]
		[DefaultSettingValue("PLU")]
		public string MapISBN
		{
			get
			{
				return (string)base["MapISBN"];
			}
			set
			{
				base["MapISBN"] = value;
			}
		}

		[UserScopedSetting()]
		[DefaultSettingValue("Nazev")]
		public string MapProductName
		{
			get
			{
				return (string)base["MapProductName"];
			}
			set
			{
				base["MapProductName"] = value;
			}
		}

		[UserScopedSetting()]
		[DefaultSettingValue("HtmlPopis1")]
		public string MapProductDescription
		{
			get
			{
				return (string)base["MapProductDescription"];
			}
			set
			{
				base["MapProductDescription"] = value;
			}
		}

		[UserScopedSetting()]
		[DefaultSettingValue("HtmlPopis2")]
		public string MapProductEnhancedDescription
		{
			get
			{
				return (string)base["MapProductEnhancedDescription"];
			}
			set
			{
				base["MapProductEnhancedDescription"] = value;
			}
		}


		/// <summary>
		/// Has no DefaultSettingValue. It is persisted through the SqlSetting attribute with
		/// MappingSerializer, and the getter casts the stored object to a list of strings.
		/// </summary>
		[UserScopedSetting()]
		[SqlSetting("FlagsMapping", typeof(DataConnectorSettings.MappingSerializer))]
		public List<string> FlagsMapping
		{
			get
			{
				return ((List<string>)base["FlagsMapping"]);
			}
			set
			{
				base["FlagsMapping"] = value;
			}
		}

		/// <summary>
		/// Stored and read the same way as FlagsMapping.
		/// </summary>
		[UserScopedSetting()]
		[SqlSetting("OwnFieldsMapping", typeof(DataConnectorSettings.MappingSerializer))]
		public List<string> OwnFieldsMapping
		{
			get
			{
				return ((List<string>)base["OwnFieldsMapping"]);
			}
			set
			{
				base["OwnFieldsMapping"] = value;
			}
		}

		#endregion


		#region Mozne chovani konektoru

		/// <summary>
		/// SkipExportToES, SkipDeleteFiles and SkipES are plain auto-properties without a scope
		/// attribute or indexer. They are not persisted and start false like any bool field,
		/// whatever their DefaultSettingValue says.
		/// </summary>
		[DefaultSettingValue("false")]
		public bool SkipExportToES
		{
			get;
			set;
		}

		[DefaultSettingValue("false")]
		public bool SkipDeleteFiles
		{
			get;
			set;
		}

		[DefaultSettingValue("false")]
		public bool SkipES
		{
			get;
			set;
		}


        /// <summary>
        /// Defaults to false; GroupForExportNotRegCustomerToES below is a separate text setting,
        /// empty by default.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool ExportNotRegCustomerToES
        {
            get
            {
                return (bool)base["ExportNotRegCustomerToES"];
            }
            set
            {
                base["ExportNotRegCustomerToES"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string GroupForExportNotRegCustomerToES
        {
            get
            {
                return (string)base["GroupForExportNotRegCustomerToES"];
            }
            set
            {
                base["GroupForExportNotRegCustomerToES"] = value;
            }
        }

        /// <summary>
        /// Defaults to false and is read by unboxing, like the flags above.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool IsCustomerGroupViewIncluded
        {
            get
            {
                return (bool)base["IsCustomerGroupViewIncluded"];
            }
            set
            {
                base["IsCustomerGroupViewIncluded"] = value;
            }
        }

        #endregion

        #region MoneyExportSettings

        /// <summary>
        /// Defaults to false.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool UsingPlusConnector
        {
            get
            {
                return (bool)base["UsingPlusConnector"];
            }
            set
            {
                base["UsingPlusConnector"] = value;
            }
        }

        /// <summary>
        /// Together with the operator and the date below, this makes up a three-part rule: flag,
        /// comparison text and limit.
        /// </summary>
        [UserScopedSetting()]
		[DefaultSettingValue("false")]
		public bool UsingCreateDateTimeLimit
		{
			get
			{
				return (bool)base["UsingCreateDateTimeLimit"];
			}
			set
			{
				base["UsingCreateDateTimeLimit"] = value;
			}
		}

		/// <summary>
		/// Stored as free text with default "&gt;". Nothing here restricts which operator strings
		/// are accepted.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue(">")]
		public string CreateDateTimeLimitOperator
		{
			get
			{
				return (string)base["CreateDateTimeLimitOperator"];
			}
			set
			{
				base["CreateDateTimeLimitOperator"] = value;
			}
		}

		/// <summary>
		/// The default text "1.1.1900" is converted to a DateTime; day and month are both 1.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("1.1.1900")]
		public DateTime CreateDateTimeLimit
		{
			get
			{
				return (DateTime)base["CreateDateTimeLimit"];
			}
			set
			{
				base["CreateDateTimeLimit"] = value;
			}
		}

		#endregion

	}

}
