/*
 * Maps every Pohoda setting to a preference named after the property, because the base getters and
 * Set receive that name through CallerMemberName; renaming a property therefore points it at a
 * different stored value. Booleans, integers, dates and enums are converted to and from text by
 * the base, while string settings pass through as stored. Several settings belong together by name
 * only, such as the three each for packing, payment and postage, and nothing here checks them
 * against each other.
 */
using System;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.PohodaConnectors;

namespace Quaretix.InShop.DataConnectors.Configurations.Designer {
	/// <summary>
	/// The Pohoda connector's preferences, each stored under its own name.
	/// </summary>
	public class PohodaPreferenceWraper : PreferenceWraper {
		/// <summary>
		/// Enum settings are written as the member name and read back ignoring case; a missing or
		/// unknown name yields the enum's zero value.
		/// </summary>
		public CustomerImportExportAddressFromTo AddressFromTo { get { return GetEnum<CustomerImportExportAddressFromTo>(); } set { Set(value); } }
		public string AuthorExtraPayCodes { get { return GetString(); } set { Set(value); } }
		/// <summary>
		/// Integers are written and parsed in the invariant culture; a missing, empty or
		/// non-numeric value reads as 0.
		/// </summary>
		public int BatchProductType { get { return GetInt(); } set { Set(value); } }
		public int CatalogueNumberFrom { get { return GetInt(); } set { Set(value); } }
		public ProductImportDescriptionFrom DescriptionFrom { get { return GetEnum<ProductImportDescriptionFrom>(); } set { Set(value); } }
		public ESLanguageVersion ESInstalledLanguageVersion { get { return GetEnum<ESLanguageVersion>(); } set { Set(value); } }
		public ProductImportDescriptionFrom EnhancedDescriptionFrom { get { return GetEnum<ProductImportDescriptionFrom>(); } set { Set(value); } }
		public bool ExportBonusDiscount { get { return GetBool(); } set { Set(value); } }
		public bool ExportCarrierToEs { get { return GetBool(); } set { Set(value); } }
		public bool ExportVolumeDiscount { get { return GetBool(); } set { Set(value); } }
		/// <summary>
		/// A missing string setting reads as null, while assigning null stores an empty string,
		/// because Convert.ToString turns a null object into an empty string.
		/// </summary>
		public string ExternalHomeCurrency { get { return GetString(); } set { Set(value); } }
		public string Ico { get { return GetString(); } set { Set(value); } }
		public bool ImportDataFromFiles { get { return GetBool(); } set { Set(value); } }
		public bool ImportIndividualPrice { get { return GetBool(); } set { Set(value); } }
		public bool ImportProductInNotMapStoreroom { get { return GetBool(); } set { Set(value); } }
		public bool ImportSettlingExtraPay { get { return GetBool(); } set { Set(value); } }
		public bool ImportWithSelectedLanguague { get { return GetBool(); } set { Set(value); } }
		/// <summary>
		/// Read independently of ImportWithSelectedLanguague, so a stored ID is returned even when
		/// that flag reads false.
		/// </summary>
		public int ImportWithSelectedLanguagueID { get { return GetInt(); } set { Set(value); } }
		public bool IsExtraPayWithVat { get { return GetBool(); } set { Set(value); } }
		public bool IsUserFilterForCustomersUsed { get { return GetBool(); } set { Set(value); } }
		public bool JoinDifferentStore { get { return GetBool(); } set { Set(value); } }
		public string MeasureUnitNameForSale { get { return GetString(); } set { Set(value); } }
		public string MeasureUnitNameForSalePrice { get { return GetString(); } set { Set(value); } }
		public ProductImportNameFrom NameFrom { get { return GetEnum<ProductImportNameFrom>(); } set { Set(value); } }
		public string NewLevelParentLevel { get { return GetString(); } set { Set(value); } }
		public int NewLevelParentLevelType { get { return GetInt(); } set { Set(value); } }
		public string OrderComment { get { return GetString(); } set { Set(value); } }
		public bool OrderCurrencyToDefaultCurrency { get { return GetBool(); } set { Set(value); } }
		/// <summary>
		/// Reads as DateTime.MinValue when absent or unparsable; otherwise it is parsed with
		/// invariant-culture rules, the same culture Set writes it in.
		/// </summary>
		public DateTime OrderDateTimeIgnoreTo { get { return GetDateTime(); } set { Set(value); } }
		public string OrderEetFormatString { get { return GetString(); } set { Set(value); } }
		public string OrderText { get { return GetString(); } set { Set(value); } }
		public ServicesAsOrderItem PackingAsOrderItem { get { return GetEnum<ServicesAsOrderItem>(); } set { Set(value); } }
		public string PackingAsOrderItemText { get { return GetString(); } set { Set(value); } }
		/// <summary>
		/// The VAT rate is kept as text and handed over unparsed, so its format is whatever the
		/// caller stored.
		/// </summary>
		public string PackingAsOrderItemVatRate { get { return GetString(); } set { Set(value); } }
		public bool ParseNameTitles { get { return GetBool(); } set { Set(value); } }
		public bool ParseNameTitlesIndependently { get { return GetBool(); } set { Set(value); } }
		public ServicesAsOrderItem PaymentAsOrderItem { get { return GetEnum<ServicesAsOrderItem>(); } set { Set(value); } }
		public string PaymentAsOrderItemText { get { return GetString(); } set { Set(value); } }
		public string PaymentAsOrderItemVatRate { get { return GetString(); } set { Set(value); } }
		public ServicesAsOrderItem PostageAsOrderItem { get { return GetEnum<ServicesAsOrderItem>(); } set { Set(value); } }
		public string PostageAsOrderItemText { get { return GetString(); } set { Set(value); } }
		public string PostageAsOrderItemVatRate { get { return GetString(); } set { Set(value); } }
		/// <summary>
		/// Stored as the enum member name; ProductImportRequestValue is a separate free-text
		/// preference that this class does not check against it.
		/// </summary>
		public ProductImportRequestTypes ProductImportRequestType { get { return GetEnum<ProductImportRequestTypes>(); } set { Set(value); } }
		public string ProductImportRequestValue { get { return GetString(); } set { Set(value); } }
		public bool ProductParameterAsSelectable { get { return GetBool(); } set { Set(value); } }
		public string SettlingExtraPayCodes { get { return GetString(); } set { Set(value); } }
		public bool SurnameToCompaneyName { get { return GetBool(); } set { Set(value); } }
		public bool UnregisteredToAddressbook { get { return GetBool(); } set { Set(value); } }
		public bool UseActionPriceList { get { return GetBool(); } set { Set(value); } }
		public bool UseBatchAsProduct { get { return GetBool(); } set { Set(value); } }
		public bool UseChargesWithVat { get { return GetBool(); } set { Set(value); } }
		public bool UseCountMinusReceivedOrders { get { return GetBool(); } set { Set(value); } }
		public bool UseCountMinusReservation { get { return GetBool(); } set { Set(value); } }
		/// <summary>
		/// Boolean settings read as true only for text that bool.TryParse accepts as true, such as
		/// True or true; anything else, including a missing preference, reads false.
		/// </summary>
		public bool UseNotNegativeCount { get { return GetBool(); } set { Set(value); } }
		public bool UsePriceWithVat { get { return GetBool(); } set { Set(value); } }
		public bool UseSaleAsPreferValue { get { return GetBool(); } set { Set(value); } }
		public bool UseStorageTreeAsLevels { get { return GetBool(); } set { Set(value); } }
		public bool UseTreeAsDepartment { get { return GetBool(); } set { Set(value); } }
		public string UserFilterNameForCustomers { get { return GetString(); } set { Set(value); } }
		public bool WithAlreadyExportedOrders { get { return GetBool(); } set { Set(value); } }
		public bool WithOrdersWithoutAddress { get { return GetBool(); } set { Set(value); } }
		public bool WithOrdersWithoutItems { get { return GetBool(); } set { Set(value); } }
		/// <summary>
		/// The year is kept as text, so a missing Year reads as null rather than 0.
		/// </summary>
		public string Year { get { return GetString(); } set { Set(value); } }
	}
}
