/*
 * Gives each Money S3 preference a typed property. The getter reads through the base's getter for
 * that type and the setter writes through Set; neither passes a name, so the stored name is the
 * property's own. Renaming a property therefore changes the name its value is stored under, and a
 * value saved under the old name is no longer read by it. The getter must match the property's
 * type: GetEnum<LevelOrdering> for the one enum and GetDateTime for the two dates.
 */
using System;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;

namespace Quaretix.InShop.MoneyConnectors {
	/// <summary>
	/// The Money S3 connector's preferences, each stored under its own name.
	/// </summary>
	public class MoneyPreferenceWraper : PreferenceWraper {
		/// <summary>
		/// AccountingYearFrom and AccountingYearTo are separate stored values; nothing here keeps
		/// From before To.
		/// </summary>
		public DateTime AccountingYearFrom { get { return GetDateTime(); } set { Set(value); } }
		public DateTime AccountingYearTo { get { return GetDateTime(); } set { Set(value); } }
		public string CustomerMoneyCategory { get { return GetString(); } set { Set(value); } }
		public int DefaultAmountInStore { get { return GetInt(); } set { Set(value); } }
		public string DefaultMoneyPriceList { get { return GetString(); } set { Set(value); } }
		public string DeliveryAddressItemDescription { get { return GetString(); } set { Set(value); } }
		public bool ExportBonusDiscount { get { return GetBool(); } set { Set(value); } }
		public bool ExportVarSymbol { get { return GetBool(); } set { Set(value); } }
		public bool ExportVolumeDiscount { get { return GetBool(); } set { Set(value); } }
		public string ExternalHomeCurrency { get { return GetString(); } set { Set(value); } }
		public bool ImportDataFromFiles { get { return GetBool(); } set { Set(value); } }
		public string ImportEndPriceListUID { get { return GetString(); } set { Set(value); } }
		public bool ImportProductInNotMapStoreroom { get { return GetBool(); } set { Set(value); } }
		/// <summary>
		/// This name and ImportWithSelectedLanguagueID are stored exactly as spelled here, so
		/// existing values are read only while the spelling stays as it is.
		/// </summary>
		public bool ImportWithSelectedLanguague { get { return GetBool(); } set { Set(value); } }
		public int ImportWithSelectedLanguagueID { get { return GetInt(); } set { Set(value); } }
		public bool IsDeliveryAddressAsItem { get { return GetBool(); } set { Set(value); } }
		public bool ItemsInSetAsItemsInOrder { get { return GetBool(); } set { Set(value); } }
		/// <summary>
		/// The property is named LevelsOrdering but its type is LevelOrdering; the stored name is
		/// LevelsOrdering, and GetEnum's type argument has to stay the enum type.
		/// </summary>
		public LevelOrdering LevelsOrdering { get { return GetEnum<LevelOrdering>(); } set { Set(value); } }
		public bool MoneyUsingZip { get { return GetBool(); } set { Set(value); } }
		public string NewLevelParentLevel { get { return GetString(); } set { Set(value); } }
		public int NewLevelParentLevelType { get { return GetInt(); } set { Set(value); } }
		public string OrderDescription { get { return GetString(); } set { Set(value); } }
		public int OrderDescriptionFrom { get { return GetInt(); } set { Set(value); } }
		public string OrderStateExportDisable { get { return GetString(); } set { Set(value); } }
		public bool ProductParameterAsSelectable { get { return GetBool(); } set { Set(value); } }
		public bool SetDeliveryAddressInOrder { get { return GetBool(); } set { Set(value); } }
		public bool UseAccountingYear { get { return GetBool(); } set { Set(value); } }
		public bool UseCatNumfromPLU { get { return GetBool(); } set { Set(value); } }
		public bool UseCountMinusReservation { get { return GetBool(); } set { Set(value); } }
		public bool UseCountPlusOrders { get { return GetBool(); } set { Set(value); } }
		public bool UseDiscountAsAction { get { return GetBool(); } set { Set(value); } }
		public bool UseEuOss { get { return GetBool(); } set { Set(value); } }
		public bool UseNotNegativeCount { get { return GetBool(); } set { Set(value); } }
		public bool UsePriceWithVat { get { return GetBool(); } set { Set(value); } }
		public bool UseRealStateStockStage { get { return GetBool(); } set { Set(value); } }
		public bool UseTreeAsDepartment { get { return GetBool(); } set { Set(value); } }
	}
}
