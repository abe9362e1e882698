/*
 * Holds the user-scoped settings of the Pohoda connector module. Each property reads and writes
 * the base settings collection under a key equal to its own name and casts the stored object to
 * the declared type. The class attributes route loading and saving through SqlSettingsProvider
 * under the group named by SettingsGroupName. DefaultSettingValue gives the string that the
 * settings framework converts into each property's type when it supplies a default. The framework
 * finds entries by property name, so each indexer key must stay identical to its property name.
 */
namespace Quaretix.InShop.DataExchange.DataConnectors.Pohoda {
  using System;
  using System.ComponentModel;
  using System.Configuration;
  using Quaretix.inShop.DatabaseLayer.DBEngine;
  using System.Xml;
  using Quaretix.InShop.PohodaConnectors;
  using System.Xml.XPath;
  using System.Xml.Schema;
  using System.Xml.Serialization;



  /// <summary>
  /// These class attributes cover every property below: the group name comes from the constant that
  /// follows, and SqlSettingsProvider does the reading and writing, so no property carries its own
  /// provider attribute.
  /// </summary>
  [Serializable()]
  [SettingsGroupName(PohodaConnectorManagerSettings.SettingsGroupName)]
  [SettingsProvider(typeof(SqlSettingsProvider))]
  public class PohodaConnectorManagerSettings : DataConnectorSettings {
    /// <summary>
    /// The same constant feeds the SettingsGroupName attribute above, so the attribute and any code
    /// that reads this constant always use the same group name.
    /// </summary>
    public const string SettingsGroupName = "Modules.EconomicsSystems.PohodaConnectorModule";

    #region Pohoda

    /// <summary>
    /// Bool, int, DateTime and enum getters unbox with a direct cast, so the entry must hold a
    /// boxed value of exactly that type; a null or differently typed object throws instead of
    /// yielding the default.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("false")]
    public bool OrderFullConnection {
      get {
        return ((bool)(this["OrderFullConnection"]));
      }
      set {
        this["OrderFullConnection"] = value;
      }
    }

    /// <summary>
    /// String getters use a reference cast, so a stored null comes back as null without throwing;
    /// the empty default applies only when the framework supplies it.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("")]
    public string AppPath {
      get {
        return ((string)(this["AppPath"]));
      }
      set {
        this["AppPath"] = value;
      }
    }

    /// <summary>
    /// This is the only property that also carries SqlSettingAttribute, with the value "Uset" as it
    /// stands; its key in the collection is still "User".
    /// </summary>
    [UserScopedSetting, DefaultSettingValue(""), SqlSettingAttribute("Uset")]
    public string User {
      get {
        return ((string)(this["User"]));
      }
      set {
        this["User"] = value;
      }
    }

    /// <summary>
    /// XmlIgnore keeps this value out of XmlSerializer output, and this is the only property marked
    /// that way; it still goes through the settings provider like the others.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue(""), System.Xml.Serialization.XmlIgnore]
    public string Password {
      get {
        return ((string)(this["Password"]));
      }
      set {
        this["Password"] = value;
      }
    }
    
    /// <summary>
    /// The year is kept as text, so no numeric check happens here, and any string, including the
    /// empty default, is accepted.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("")]
    public string Year {
      get {
        return ((string)(this["Year"]));
      }
      set {
        this["Year"] = value;
      }
    }

    [UserScopedSetting, DefaultSettingValue("")]
    public string DataFile {
      get {
        return ((string)(this["DataFile"]));
      }
      set {
        this["DataFile"] = value;
      }
    }

    [UserScopedSetting, DefaultSettingValue("")]
    public string Ico {
      get {
        return ((string)(this["Ico"]));
      }
      set {
        this["Ico"] = value;
      }
    }

    [UserScopedSetting, DefaultSettingValue("")]
    public string OrderDescription {
      get {
        return ((string)(this["OrderDescription"]));
      }
      set {
        this["OrderDescription"] = value;
      }
    }

    [UserScopedSetting, DefaultSettingValue("true")]
    public bool UsePriceWithVat {
      get {
        return ((bool)(this["UsePriceWithVat"]));
      }
      set {
        this["UsePriceWithVat"] = value;
      }
    }

    [UserScopedSetting, DefaultSettingValue("true")]
    public bool UseChargesWithVat {
      get {
        return ((bool)(this["UseChargesWithVat"]));
      }
      set {
        this["UseChargesWithVat"] = value;
      }
    }

    /// <summary>
    /// Both day and month in "1.1.2000" are 1, so the default gives the first of January 2000
    /// whichever order the parsing culture puts them in.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("1.1.2000")]
    public DateTime OrderDateTimeIgnoreTo {
      get {
        return ((DateTime)(this["OrderDateTimeIgnoreTo"]));
      }
      set {
        this["OrderDateTimeIgnoreTo"] = value;
      }
    }

    /// <summary>
    /// These three flags all default to false and are independent of each other; each is stored
    /// under its own key.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("false")]
    public bool WithAlreadyExportedOrders {
      get {
        return ((bool)(this["WithAlreadyExportedOrders"]));
      }
      set {
        this["WithAlreadyExportedOrders"] = value;
      }
    }

    [UserScopedSetting, DefaultSettingValue("false")]
    public bool WithOrdersWithoutAddress {
      get {
        return ((bool)(this["WithOrdersWithoutAddress"]));
      }
      set {
        this["WithOrdersWithoutAddress"] = value;
      }
    }

    [UserScopedSetting, DefaultSettingValue("false")]
    public bool WithOrdersWithoutItems {
      get {
        return ((bool)(this["WithOrdersWithoutItems"]));
      }
      set {
        this["WithOrdersWithoutItems"] = value;
      }
    }


    [UserScopedSetting, DefaultSettingValue("true")]
    public bool OrderCurrencyToDefaultCurrency {
      get {
        return ((bool)(this["OrderCurrencyToDefaultCurrency"]));
      }
      set {
        this["OrderCurrencyToDefaultCurrency"] = value;
      }
    }

    [UserScopedSetting, DefaultSettingValue("false")]
    public bool ProductParameterAsSelectable {
      get {
        return ((bool)(this["ProductParameterAsSelectable"]));
      }
      set {
        this["ProductParameterAsSelectable"] = value;
      }
    }


    [UserScopedSetting, DefaultSettingValue("false")]
    public bool ImportIndividualPrice {
      get {
        return ((bool)(this["ImportIndividualPrice"]));
      }
      set {
        this["ImportIndividualPrice"] = value;
      }
    }

    [UserScopedSetting, DefaultSettingValue("")]
    public string ImportSourceFileLocation {
      get {
        return ((string)(this["ImportSourceFileLocation"]));
      }
      set {
        this["ImportSourceFileLocation"] = value;
      }
    }


    [UserScopedSetting, DefaultSettingValue("false")]
    public bool UseStorageTreeAsLevels {
      get {
        return ((bool)(this["UseStorageTreeAsLevels"]));
      }
      set {
        this["UseStorageTreeAsLevels"] = value;
      }
    }


    [UserScopedSetting, DefaultSettingValue("false")]
    public bool UseTreeAsDepartment {
      get {
        return ((bool)(this["UseTreeAsDepartment"]));
      }
      set {
        this["UseTreeAsDepartment"] = value;
      }
    }


    [UserScopedSetting, DefaultSettingValue("false")]
    public bool UseActionPriceList {
      get {
        return ((bool)(this["UseActionPriceList"]));
      }
      set {
        this["UseActionPriceList"] = value;
      }
    }


    [UserScopedSetting, DefaultSettingValue("")]
    public string MeasureUnitNameForSale {
      get {
        return ((string)(this["MeasureUnitNameForSale"]));
      }
      set {
        this["MeasureUnitNameForSale"] = value;
      }
    }


    [UserScopedSetting, DefaultSettingValue("")]
    public string MeasureUnitNameForSalePrice {
      get {
        return ((string)(this["MeasureUnitNameForSalePrice"]));
      }
      set {
        this["MeasureUnitNameForSalePrice"] = value;
      }
    }


    [UserScopedSetting, DefaultSettingValue("true")]
    public bool UseSaleAsPreferValue {
      get {
        return ((bool)(this["UseSaleAsPreferValue"]));
      }
      set {
        this["UseSaleAsPreferValue"] = value;
      }
    }

    /// <summary>
    /// Enum defaults are converted from the member name, so "ByInternetFlag" must stay a member of
    /// ProductImportRequestTypes; renaming that member breaks the default.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("ByInternetFlag")]
    public ProductImportRequestTypes ProductImportRequestType {
      get {
        return ((ProductImportRequestTypes)(this["ProductImportRequestType"]));
      }
      set {
        this["ProductImportRequestType"] = value;
      }
    }

    [UserScopedSetting, DefaultSettingValue("")]
    public string ProductImportRequestValue {
      get {
        return ((string)(this["ProductImportRequestValue"]));
      }
      set {
        this["ProductImportRequestValue"] = value;
      }
    }

    /// <summary>
    /// The spelling "Companey" is shared by the property and its key; the framework matches them by
    /// name, so changing it in only one place makes the getter throw.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("false")]
    public bool SurnameToCompaneyName {
      get {
        return ((bool)(this["SurnameToCompaneyName"]));
      }
      set {
        this["SurnameToCompaneyName"] = value;
      }
    }


    [UserScopedSetting, DefaultSettingValue("false")]
    public bool UnregisteredToAddressbook {
      get {
        return ((bool)(this["UnregisteredToAddressbook"]));
      }
      set {
        this["UnregisteredToAddressbook"] = value;
      }
    }

    [UserScopedSetting, DefaultSettingValue("false")]
    public bool ParseNameTitles {
      get {
        return ((bool)(this["ParseNameTitles"]));
      }
      set {
        this["ParseNameTitles"] = value;
      }
    }

    /// <summary>
    /// This flag defaults to true while ParseNameTitles defaults to false; the two are stored
    /// separately and nothing here ties one to the other.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("true")]
    public bool ParseNameTitlesIndependently {
      get {
        return ((bool)(this["ParseNameTitlesIndependently"]));
      }
      set {
        this["ParseNameTitlesIndependently"] = value;
      }
    }
    
    /// <summary>
    /// The pay codes are held as one string, and this class does no splitting or validation of
    /// them.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("")]
    public string SettlingExtraPayCodes {
      get {
        return ((string)(this["SettlingExtraPayCodes"]));
      }
      set {
        this["SettlingExtraPayCodes"] = value;
      }
    }
    
    [UserScopedSetting, DefaultSettingValue("")]
    public string AuthorExtraPayCodes {
      get {
        return ((string)(this["AuthorExtraPayCodes"]));
      }
      set {
        this["AuthorExtraPayCodes"] = value;
      }
    }

    [UserScopedSetting, DefaultSettingValue("false")]
    public bool IsExtraPayWithVat {
      get {
        return ((bool)(this["IsExtraPayWithVat"]));
      }
      set {
        this["IsExtraPayWithVat"] = value;
      }
    }

    /// <summary>
    /// The "{:ShowComment:}" token is stored as plain text, and this class performs no substitution
    /// of {:…:} tokens.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("{:ShowComment:}")]
    public string OrderComment {
      get {
        return ((string)(this["OrderComment"]));
      }
      set {
        this["OrderComment"] = value;
      }
    }

    [UserScopedSetting, DefaultSettingValue("")]
    public string OrderText {
      get {
        return ((string)(this["OrderText"]));
      }
      set {
        this["OrderText"] = value;
      }
    }

    /// <summary>
    /// The default holds two tokens inside fixed text, and like OrderComment it is returned
    /// unchanged.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("FIK: {:ShowFIK:} BKP: {:ShowBKP:}")]
    public string OrderEetFormatString {
      get {
        return ((string)(this["OrderEetFormatString"]));
      }
      set {
        this["OrderEetFormatString"] = value;
      }
    }

    /// <summary>
    /// "Name" must match a member of ProductImportNameFrom, because the settings framework converts
    /// this default by member name.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("Name")]
    public ProductImportNameFrom NameFrom {
      get {
        return ((ProductImportNameFrom)(this["NameFrom"]));
      }
      set {
        this["NameFrom"] = value;
      }
    }

    /// <summary>
    /// This property and the next share the enum ProductImportDescriptionFrom, so "Description" and
    /// "EnhancedDescription" must both stay members of it.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("Description")]
    public ProductImportDescriptionFrom DescriptionFrom {
      get {
        return ((ProductImportDescriptionFrom)(this["DescriptionFrom"]));
      }
      set {
        this["DescriptionFrom"] = value;
      }
    }

    [UserScopedSetting, DefaultSettingValue("EnhancedDescription")]
    public ProductImportDescriptionFrom EnhancedDescriptionFrom {
      get {
        return ((ProductImportDescriptionFrom)(this["EnhancedDescriptionFrom"]));
      }
      set {
        this["EnhancedDescriptionFrom"] = value;
      }
    }

    [UserScopedSetting, DefaultSettingValue("false")]
    public bool UseBatchAsProduct {
      get {
        return ((bool)(this["UseBatchAsProduct"]));
      }
      set {
        this["UseBatchAsProduct"] = value;
      }
    }


    /// <summary>
    /// Each of these count flags defaults to false and is read on its own.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("false")]
    public bool UseCountMinusReceivedOrders {
      get {
        return ((bool)(this["UseCountMinusReceivedOrders"]));
      }
      set {
        this["UseCountMinusReceivedOrders"] = value;
      }
    }


    [UserScopedSetting, DefaultSettingValue("false")]
    public bool UseCountMinusReservation {
      get {
        return ((bool)(this["UseCountMinusReservation"]));
      }
      set {
        this["UseCountMinusReservation"] = value;
      }
    }


    [UserScopedSetting, DefaultSettingValue("false")]
    public bool UseNotNegativeCount {
      get {
        return ((bool)(this["UseNotNegativeCount"]));
      }
      set {
        this["UseNotNegativeCount"] = value;
      }
    }

    /// <summary>
    /// The default "3" is converted to an int, and the getter's unboxing cast needs an int to be
    /// stored.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("3")]
    public int BatchProductType {
      get {
        return ((int)(this["BatchProductType"]));
      }
      set {
        this["BatchProductType"] = value;
      }
    }

    /// <summary>
    /// Zero is the default here, and like BatchProductType the stored object must be a boxed int
    /// for the cast to succeed.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("0")]
    public int CatalogueNumberFrom {
      get {
        return ((int)(this["CatalogueNumberFrom"]));
      }
      set {
        this["CatalogueNumberFrom"] = value;
      }
    }

    /// <summary>
    /// "ContactAddress" must match a member of CustomerImportExportAddressFromTo for the default to
    /// convert.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("ContactAddress")]
    public CustomerImportExportAddressFromTo AddressFromTo {
      get {
        return ((CustomerImportExportAddressFromTo)(this["AddressFromTo"]));
      }
      set {
        this["AddressFromTo"] = value;
      }
    }
    #endregion
	}
}
