/*
 * Gives each Money S4/S5 preference a typed property. The getter reads through the base's getter
 * for that type and the setter writes through Set; neither passes a name, so the stored name is
 * the property's own, and renaming a property changes where its value is kept. Many values come in
 * groups that are stored separately: a Use or Using flag beside the value with the same suffix, a
 * component key and a coupled key for each of the Alt, Dopl and Nahr groups, and a date limit with
 * its operator. Nothing here ties one member of a group to another.
 */
using System;
using Quaretix.InShop.DataConnectors.Configurations;

namespace Quaretix.InShop.MoneySxConnectors.Utils
{
    /// <summary>
    /// The Money S4/S5 connector's preferences, each stored under its own name.
    /// </summary>
    public class MoneySxPreferenceWraper : PreferenceWraper
    {
        public string AdrKeyCustomer { get { return GetString(); } set { Set(value); } }
        public string AdrKeySendNews { get { return GetString(); } set { Set(value); } }
        /// <summary>
        /// AlternativaIsCoupled, DoplnekIsCoupled and NahradaIsCoupled stand beside the KeyAlt,
        /// KeyDopl and KeyNahr strings and the matching ProductAsComponent flags. Each is read and
        /// written on its own, and nothing here keeps a group consistent.
        /// </summary>
        public bool AlternativaIsCoupled { get { return GetBool(); } set { Set(value); } }
        /// <summary>
        /// CreateDateTimeLimit, CreateDateTimeLimitOperator and UsingCreateDateTimeLimit are three
        /// separately stored values; the operator is kept as a plain string, and nothing here
        /// checks it.
        /// </summary>
        public DateTime CreateDateTimeLimit { get { return GetDateTime(); } set { Set(value); } }
        public string CreateDateTimeLimitOperator { get { return GetString(); } set { Set(value); } }
        public string CustomerGroup { get { return GetString(); } set { Set(value); } }
        public bool DifferentiateStorerooms { get { return GetBool(); } set { Set(value); } }
        public bool DoplnekIsCoupled { get { return GetBool(); } set { Set(value); } }
        public bool ExportNotRegCustomerToES { get { return GetBool(); } set { Set(value); } }
        public bool ImportCategoryImg { get { return GetBool(); } set { Set(value); } }
        /// <summary>
        /// ImportDataFromFiles, ItemsInSetAsItemsInOrder, NewLevelParentLevel,
        /// NewLevelParentLevelType and UsePriceWithVat also appear in MoneyPreferenceWraper; each
        /// class declares its own property with the same name and type.
        /// </summary>
        public bool ImportDataFromFiles { get { return GetBool(); } set { Set(value); } }
        public bool ImportInvoiceWithCustomer { get { return GetBool(); } set { Set(value); } }
        public bool ImportProductAttachmentDB { get { return GetBool(); } set { Set(value); } }
        public bool ImportProductImg { get { return GetBool(); } set { Set(value); } }
        public bool ImportProductImgDB { get { return GetBool(); } set { Set(value); } }
        public bool IsCustomerGroupViewIncluded { get { return GetBool(); } set { Set(value); } }
        public bool ItemsInSetAsItemsInOrder { get { return GetBool(); } set { Set(value); } }
        /// <summary>
        /// ItemsInSetAsItemsInOrderOnly is a separate stored flag beside ItemsInSetAsItemsInOrder,
        /// not a value of it.
        /// </summary>
        public bool ItemsInSetAsItemsInOrderOnly { get { return GetBool(); } set { Set(value); } }
        public string KatKeyRoot { get { return GetString(); } set { Set(value); } }
        public string KeyAltComponent { get { return GetString(); } set { Set(value); } }
        public string KeyAltCoupled { get { return GetString(); } set { Set(value); } }
        public string KeyDoplComponent { get { return GetString(); } set { Set(value); } }
        public string KeyDoplCoupled { get { return GetString(); } set { Set(value); } }
        public string KeyNahrComponent { get { return GetString(); } set { Set(value); } }
        public string KeyNahrCoupled { get { return GetString(); } set { Set(value); } }
        /// <summary>
        /// The Map values are all strings; each of the four MapSizeToProperty values has a
        /// UseMapSizeToProperty flag with the same suffix.
        /// </summary>
        public string MapCatalogueNumber { get { return GetString(); } set { Set(value); } }
        public string MapEAN { get { return GetString(); } set { Set(value); } }
        public string MapISBN { get { return GetString(); } set { Set(value); } }
        public string MapProductDescription { get { return GetString(); } set { Set(value); } }
        public string MapProductEnhancedDescription { get { return GetString(); } set { Set(value); } }
        public string MapProductName { get { return GetString(); } set { Set(value); } }
        public string MapSizeToPropertyHeight { get { return GetString(); } set { Set(value); } }
        public string MapSizeToPropertyLength { get { return GetString(); } set { Set(value); } }
        public string MapSizeToPropertyWeight { get { return GetString(); } set { Set(value); } }
        public string MapSizeToPropertyWidth { get { return GetString(); } set { Set(value); } }
        public bool NahradaIsCoupled { get { return GetBool(); } set { Set(value); } }
        public string NewLevelParentLevel { get { return GetString(); } set { Set(value); } }
        public int NewLevelParentLevelType { get { return GetInt(); } set { Set(value); } }
        public bool OrderCurrencyToDefaultCurrency { get { return GetBool(); } set { Set(value); } }
        public bool OrderCustomerAsFirm { get { return GetBool(); } set { Set(value); } }
        public DateTime OrderDateTimeIgnoreTo { get { return GetDateTime(); } set { Set(value); } }
        public bool PrioritizeImageFromDB { get { return GetBool(); } set { Set(value); } }
        public string ProductKeyDamaged { get { return GetString(); } set { Set(value); } }
        /// <summary>
        /// The ProductKey names are stored exactly as spelled, including Electornic and Seconhand,
        /// and the UseProductKey flags repeat those spellings; a value is read only under exactly
        /// this name.
        /// </summary>
        public string ProductKeyElectornic { get { return GetString(); } set { Set(value); } }
        public string ProductKeyReconditioned { get { return GetString(); } set { Set(value); } }
        public string ProductKeySeconhand { get { return GetString(); } set { Set(value); } }
        public string ProductKeyService { get { return GetString(); } set { Set(value); } }
        /// <summary>
        /// Stored as an int, so a size above int.MaxValue cannot be kept here.
        /// </summary>
        public int SizeByteDBArrayToTempFile { get { return GetInt(); } set { Set(value); } }
        public bool UseAdrKeyCustomer { get { return GetBool(); } set { Set(value); } }
        public bool UseAdrKeySendNews { get { return GetBool(); } set { Set(value); } }
        public bool UseAltProductAsComponent { get { return GetBool(); } set { Set(value); } }
        public bool UseDoplProductAsComponent { get { return GetBool(); } set { Set(value); } }
        public bool UseKatKeyRoot { get { return GetBool(); } set { Set(value); } }
        public bool UseMapSizeToPropertyHeight { get { return GetBool(); } set { Set(value); } }
        public bool UseMapSizeToPropertyLength { get { return GetBool(); } set { Set(value); } }
        public bool UseMapSizeToPropertyWeight { get { return GetBool(); } set { Set(value); } }
        public bool UseMapSizeToPropertyWidth { get { return GetBool(); } set { Set(value); } }
        public bool UseNahrProductAsComponent { get { return GetBool(); } set { Set(value); } }
        public bool UsePriceWithVat { get { return GetBool(); } set { Set(value); } }
        public bool UseProductKeyDamaged { get { return GetBool(); } set { Set(value); } }
        public bool UseProductKeyElectornic { get { return GetBool(); } set { Set(value); } }
        public bool UseProductKeyReconditioned { get { return GetBool(); } set { Set(value); } }
        public bool UseProductKeySeconhand { get { return GetBool(); } set { Set(value); } }
        public bool UseProductKeyService { get { return GetBool(); } set { Set(value); } }
        /// <summary>
        /// Using is the prefix here and in UsingPlusConnector, while the other flags use Use; each
        /// property's stored name follows its own spelling.
        /// </summary>
        public bool UsingCreateDateTimeLimit { get { return GetBool(); } set { Set(value); } }
        public bool UsingPlusConnector { get { return GetBool(); } set { Set(value); } }
        public bool WithAlreadyExportedOrders { get { return GetBool(); } set { Set(value); } }
    }
}
