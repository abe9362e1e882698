/*
 * Holds a connector's user-scoped settings as typed properties over the ApplicationSettingsBase
 * string indexer, and moves them between that object and other formats. BackupSettings walks the
 * public properties of the runtime type by reflection and writes them to an XML file.
 * RestoreSettings reads such a file back through the property setters. SettingToServerJSON turns
 * the same properties into a JSON list. All three take the settings object as a parameter rather
 * than using this, and the XML root element name ties a backup file to that object's runtime type
 * name. MappingSerializer flattens the list-valued mappings to semicolon-separated strings and
 * back.
 */
using System.Collections.Generic;
using System.Configuration;
using System;
using System.Text;
using System.Xml.Serialization;
using Quaretix.inShop.DatabaseLayer.DBEngine;
using System.Reflection;
using System.Xml.Linq;
using Quaretix.InShop.Utils.JSON;
using Quaretix.InShop.DataConnectors;

namespace Quaretix.InShop.DataExchange.DataConnectors
{

  /// <summary>
  /// Abstract, so only a derived type is ever instantiated, and that derived type's name becomes
  /// the backup root element. Every property keeps its value in the base indexer under a key
  /// spelled exactly like the property name, because BackupSettings and RestoreSettings match XML
  /// elements by property name.
  /// </summary>
  public abstract class DataConnectorSettings : ApplicationSettingsBase
  {
    /// <summary>
    /// Pattern for the properties below: the getter casts whatever the indexer holds to the
    /// property type, and the setter stores the value back. DefaultSettingValue gives the text the
    /// settings system converts to the property type when nothing is stored; here that text is
    /// empty.
    /// </summary>
    [UserScopedSetting]
    [DefaultSettingValue("")]
    public string ConnectorAppFolder
    {
      get
      {
        return (string)this["ConnectorAppFolder"];
      }
      set
      {
        this["ConnectorAppFolder"] = value;
      }
    }

    [UserScopedSetting]
    [DefaultSettingValue("true")]
    public bool LogServiceEnable
    {
      get
      {
        return (bool)this["LogServiceEnable"];
      }
      set
      {
        this["LogServiceEnable"] = value;
      }
    }

    [UserScopedSetting]
    [DefaultSettingValue("")]
    public string StylesheetLocation
    {
      get
      {
        return (string)this["StylesheetLocation"];
      }
      set
      {
        this["StylesheetLocation"] = value;
      }
    }
    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ImportDataFromFiles
    {
      get
      {
        return (bool)this["ImportDataFromFiles"];
      }
      set
      {
        this["ImportDataFromFiles"] = value;
      }
    }
    [UserScopedSetting]
    [DefaultSettingValue("")]
    public string DatFileImportCustomer
    {
      get
      {
        return (string)this["DatFileImportCustomer"];
      }
      set
      {
        this["DatFileImportCustomer"] = value;
      }
    }
    [UserScopedSetting]
    [DefaultSettingValue("")]
    public string DatFileImportOrder
    {
      get
      {
        return (string)this["DatFileImportOrder"];
      }
      set
      {
        this["DatFileImportOrder"] = value;
      }
    }
    [UserScopedSetting]
    [DefaultSettingValue("")]
    public string DatFileImportProduct
    {
      get
      {
        return (string)this["DatFileImportProduct"];
      }
      set
      {
        this["DatFileImportProduct"] = value;
      }
    }

    [UserScopedSetting]
    [DefaultSettingValue("true")]
    public bool ShowInfoForm
    {
      get
      {
        return (bool)this["ShowInfoForm"];
      }
      set
      {
        this["ShowInfoForm"] = value;
      }
    }

    [UserScopedSetting]
    [DefaultSettingValue("")]
    public string HomeCurrency
    {
      get
      {
        return (string)this["HomeCurrency"];
      }
      set
      {
        this["HomeCurrency"] = value;
      }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ImportWithSelectedLanguague
    {
      get
      {
        return (bool)this["ImportWithSelectedLanguague"];
      }
      set
      {
        this["ImportWithSelectedLanguague"] = value;
      }
    }
    /// <summary>
    /// The default text "-1" is converted to the int -1 when no value is stored.
    /// </summary>
    [UserScopedSetting]
    [DefaultSettingValue("-1")]
    public int ImportWithSelectedLanguagueID
    {
      get
      {
        return (int)this["ImportWithSelectedLanguagueID"];
      }
      set
      {
        this["ImportWithSelectedLanguagueID"] = value;
      }
    }

    /// <summary>
    /// SqlSettingAttribute carries a second name for this setting, separate from the indexer key
    /// "Level". Scalar settings such as this one pass no serializer type.
    /// </summary>
    [UserScopedSetting]
    [DefaultSettingValue("")]
    [SqlSettingAttribute("NewLevelParentLevel")]
    public string Level
    {
      get
      {
        return (string)this["Level"];
      }
      set
      {
        this["Level"] = value;
      }
    }

    [UserScopedSetting]
    [DefaultSettingValue("2")]
    [SqlSettingAttribute("NewLevelParentLevelType")]
    public int LevelType
    {
      get
      {
        return (int)this["LevelType"];
      }
      set
      {
        this["LevelType"] = value;
      }
    }

    /// <summary>
    /// List settings have no DefaultSettingValue and name MappingSerializer in their
    /// SqlSettingAttribute. The XmlArray and XmlArrayItem names only affect XmlSerializer;
    /// BackupSettings ignores them and names elements after the property.
    /// </summary>
    [UserScopedSetting]
    [SqlSettingAttribute("MoneyVatRateMapping", typeof(MappingSerializer))]
    [XmlArray("VatRateMappings")]
    [XmlArrayItem("VatRateMapping")]
    public List<string> VatRateMapping
    {
      get
      {
        return (List<string>)this["VatRateMapping"];
      }
      set
      {
        this["VatRateMapping"] = value;
      }
    }

    [UserScopedSetting]
    [SqlSettingAttribute("MoneyPriceListMapping", typeof(MappingSerializer))]
    [XmlArray("PriceListMappings")]
    [XmlArrayItem("PriceListMapping")]
    public List<string> PriceListMapping
    {
      get
      {
        return (List<string>)this["PriceListMapping"];
      }
      set
      {
        this["PriceListMapping"] = value;
      }
    }

    [UserScopedSetting]
    [SqlSettingAttribute("MoneyCurrencyMapping", typeof(MappingSerializer))]
    [XmlArray("CurrencyMappings")]
    [XmlArrayItem("CurrencyMapping")]
    public List<string> CurrencyMapping
    {
      get
      {
        return (List<string>)this["CurrencyMapping"];
      }
      set
      {
        this["CurrencyMapping"] = value;
      }
    }

    [UserScopedSetting]
    [SqlSettingAttribute("MoneyCountryMapping", typeof(MappingSerializer))]
    [XmlArray("CountryMappings")]
    [XmlArrayItem("CountryMapping")]
    public List<string> CountryMapping
    {
      get
      {
        return (List<string>)this["CountryMapping"];
      }
      set
      {
        this["CountryMapping"] = value;
      }
    }

    [UserScopedSetting]
    [SqlSettingAttribute("DeliveryMethodsMapping", typeof(MappingSerializer))]
    [XmlArray("DeliveryMethodsMappings")]
    [XmlArrayItem("DeliveryMethodsMapping")]
    public List<string> DeliveryMethodsMapping
    {
      get
      {
        return (List<string>)this["DeliveryMethodsMapping"];
      }
      set
      {
        this["DeliveryMethodsMapping"] = value;
      }
    }

    [UserScopedSetting]
    [SqlSettingAttribute("PaymentMapping", typeof(MappingSerializer))]
    [XmlArray("PaymentsMappings")]
    [XmlArrayItem("PaymentsMapping")]
    public List<string> PaymentsMapping
    {
      get
      {
        return (List<string>)this["PaymentsMapping"];
      }
      set
      {
        this["PaymentsMapping"] = value;
      }
    }

    [UserScopedSetting]
    [SqlSettingAttribute("LanguagesMapping", typeof(MappingSerializer))]
    [XmlArray("LanguagesMappings")]
    [XmlArrayItem("LanguagesMapping")]
    public List<string> LanguagesMapping
    {
      get
      {
        return (List<string>)this["LanguagesMapping"];
      }
      set
      {
        this["LanguagesMapping"] = value;
      }
    }

    [UserScopedSetting]
    [DefaultSettingValue("")]
    public string LanguageDefaultCode
    {
      get
      {
        return (string)this["LanguageDefaultCode"];
      }
      set
      {
        this["LanguageDefaultCode"] = value;
      }
    }

    [UserScopedSetting]
    [DefaultSettingValue("")]
    public string OrderStateExportDisable
    {
      get
      {
        return (string)this["OrderStateExportDisable"];
      }
      set
      {
        this["OrderStateExportDisable"] = value;
      }
    }

    [UserScopedSetting]
    [SqlSettingAttribute("OrderStateMapping", typeof(MappingSerializer))]
    [XmlArray("OrderStateMappings")]
    [XmlArrayItem("OrderStateMapping")]
    public List<string> OrderStateMapping
    {
      get
      {
        return (List<string>)this["OrderStateMapping"];
      }
      set
      {
        this["OrderStateMapping"] = value;
      }
    }

    /// <summary>
    /// The default "Always" is converted by member name to ServicesAsOrderItem. BackupSettings
    /// writes the member name, and RestoreSettings parses it back with Enum.Parse.
    /// </summary>
    [UserScopedSetting]
    [DefaultSettingValue("Always")]
    public ServicesAsOrderItem PostageAsOrderItem
    {
      get 
      { 
          return (ServicesAsOrderItem)this["PostageAsOrderItem"]; 
      }
      set 
      { 
          this["PostageAsOrderItem"] = value;
      }
    }
 
    [UserScopedSetting]
    [DefaultSettingValue("Always")]
    public ServicesAsOrderItem PaymentAsOrderItem
    {
      get
      {
          return (ServicesAsOrderItem)this["PaymentAsOrderItem"];
      }
      set 
      {
          this["PaymentAsOrderItem"] = value;
      }
    }

    [UserScopedSetting]
    [DefaultSettingValue("Always")]
    public ServicesAsOrderItem PackingAsOrderItem
    {
      get
      {
          return (ServicesAsOrderItem)this["PackingAsOrderItem"];
      }
      set
      {
          this["PackingAsOrderItem"] = value;
      }
    }

    /// <summary>
    /// The default "CZ" is converted by member name to ESLanguageVersion, in the same way as the
    /// ServicesAsOrderItem settings.
    /// </summary>
    [UserScopedSetting]
    [DefaultSettingValue("CZ")]
    public ESLanguageVersion ESInstalledLanguageVersion
    {
        get
        {
            return (ESLanguageVersion)this["ESInstalledLanguageVersion"];
        }
        set
        {
            this["ESInstalledLanguageVersion"] = value;
        }
    }

    [UserScopedSetting]
    [DefaultSettingValue("")]
    public string PostageAsOrderItemText
    {
      get 
      { 
          return (string)this["PostageAsOrderItemText"]; 
      }
      set
      {
        this["PostageAsOrderItemText"] = value; 
      }
    }
 
    [UserScopedSetting]
    [DefaultSettingValue("")]
    public string PaymentAsOrderItemText
    {
      get
      {
        return (string) this["PaymentAsOrderItemText"];
      }
      set
      {
        this["PaymentAsOrderItemText"] = value;
      }
    }

    [UserScopedSetting]
    [DefaultSettingValue("")]
    public string PackingAsOrderItemText
    {
      get
      {
          return (string) this["PackingAsOrderItemText"];
      }
      set
      {
          this["PackingAsOrderItemText"] = value;
      }
    }

    /// <summary>
    /// Kept as a plain string rather than an enum, so any text is accepted both by the setter and
    /// on restore. The default is "high".
    /// </summary>
    [UserScopedSetting]
    [DefaultSettingValue("high")]
    public string PostageAsOrderItemVatRate
    {
      get 
      {
        return (string) this["PostageAsOrderItemVatRate"];
      }
      set
      {
        this["PostageAsOrderItemVatRate"] = value;
      }
    }

    [UserScopedSetting]
    [DefaultSettingValue("high")]
    public string PaymentAsOrderItemVatRate
    {
      get
      {
          return (string)this["PaymentAsOrderItemVatRate"];
      }
      set
      {
          this["PaymentAsOrderItemVatRate"] = value;
      }
    }

    [UserScopedSetting]
    [DefaultSettingValue("high")]
    public string PackingAsOrderItemVatRate
    {
      get
      {
          return (string)this["PackingAsOrderItemVatRate"];
      }
      set
      {
          this["PackingAsOrderItemVatRate"] = value;
      }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool JoinDifferentStore
    {
      get
      {
          return (bool)this["JoinDifferentStore"];
      }
      set
      {
          this["JoinDifferentStore"] = value;
      }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool DifferentiateStorerooms
    {
      get { return (bool)this["DifferentiateStorerooms"]; }
      set { this["DifferentiateStorerooms"] = value; }
    }

    [UserScopedSetting]
    [SqlSettingAttribute("StoreMapping", typeof(MappingSerializer))]
    [XmlArray("StoreMappings")]
    [XmlArrayItem("StoreMapping")]
    public List<string> StoreMapping
    {
      get
      {
          return (List<string>)this["StoreMapping"];
      }
      set
      {
          this["StoreMapping"] = value;
      }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ImportProductInNotMapStoreroom
    {
      get { return (bool) this["ImportProductInNotMapStoreroom"]; }
      set { this["ImportProductInNotMapStoreroom"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ExportCarrierToEs
    {
        get { return (bool)this["ExportCarrierToEs"]; }
        set { this["ExportCarrierToEs"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ExportVolumeDiscount
    {
        get { return (bool)this["ExportVolumeDiscount"]; }
        set { this["ExportVolumeDiscount"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ExportBonusDiscount
    {
      get { return (bool) this["ExportBonusDiscount"]; }
      set { this["ExportBonusDiscount"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool UseEuOss 
    {
        get { return (bool)this["UseEuOss"]; }
        set { this["UseEuOss"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ImportSettlingExtraPay
    {
      get { return (bool) this["ImportSettlingExtraPay"]; }
      set { this["ImportSettlingExtraPay"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("true")]
    public bool ExportVarSymbol
    {
        get { return (bool)this["ExportVarSymbol"]; }
        set { this["ExportVarSymbol"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool SynchronizeBeforeExport
    {
        get { return (bool)this["SynchronizeBeforeExport"]; }
        set { this["SynchronizeBeforeExport"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ExportAccounts
    {
        get { return (bool)this["ExportAccounts"]; }
        set { this["ExportAccounts"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ExportAccountsChanges
    {
        get { return (bool)this["ExportAccountsChanges"]; }
        set { this["ExportAccountsChanges"] = value; }
    }
    
    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ExportAccountsAll
    {
        get { return (bool)this["ExportAccountsAll"]; }
        set { this["ExportAccountsAll"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ExportOrders
    {
        get { return (bool)this["ExportOrders"]; }
        set { this["ExportOrders"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ExportOrdersChanges
    {
        get { return (bool)this["ExportOrdersChanges"]; }
        set { this["ExportOrdersChanges"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ExportOrdersAll
    {
        get { return (bool)this["ExportOrdersAll"]; }
        set { this["ExportOrdersAll"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ImportAccounts
    {
        get { return (bool)this["ImportAccounts"]; }
        set { this["ImportAccounts"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ImportAccountsChanges
    {
        get { return (bool)this["ImportAccountsChanges"]; }
        set { this["ImportAccountsChanges"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ImportAccountsAll
    {
        get { return (bool)this["ImportAccountsAll"]; }
        set { this["ImportAccountsAll"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ImportOrders
    {
        get { return (bool)this["ImportOrders"]; }
        set { this["ImportOrders"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ImportOrdersChanges
    {
        get { return (bool)this["ImportOrdersChanges"]; }
        set { this["ImportOrdersChanges"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ImportOrdersAll
    {
        get { return (bool)this["ImportOrdersAll"]; }
        set { this["ImportOrdersAll"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ImportProducts
    {
        get { return (bool)this["ImportProducts"]; }
        set { this["ImportProducts"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ImportProductsChanges
    {
        get { return (bool)this["ImportProductsChanges"]; }
        set { this["ImportProductsChanges"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ImportStore
    {
        get { return (bool)this["ImportStore"]; }
        set { this["ImportStore"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ImportProductsAll
    {
        get { return (bool)this["ImportProductsAll"]; }
        set { this["ImportProductsAll"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ImportProductsMirror
    {
        get { return (bool)this["ImportProductsMirror"]; }
        set { this["ImportProductsMirror"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ImportImages
    {
        get { return (bool)this["ImportImages"]; }
        set { this["ImportImages"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool AfterImportSendToServer
    {
        get { return (bool)this["AfterImportSendToServer"]; }
        set { this["AfterImportSendToServer"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ItemsInSetAsItemsInOrder
    {
      get { return (bool) this["ItemsInSetAsItemsInOrder"]; }
      set { this["ItemsInSetAsItemsInOrder"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool ItemsInSetAsItemsInOrderOnly
    {
      get { return (bool)this["ItemsInSetAsItemsInOrderOnly"]; }
      set { this["ItemsInSetAsItemsInOrderOnly"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool IsUserFilterForCustomersUsed
    {
        get { return (bool)this["IsUserFilterForCustomersUsed"]; }
        set { this["IsUserFilterForCustomersUsed"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("")]
    public string UserFilterNameForCustomers
    {
      get { return (string)this["UserFilterNameForCustomers"]; }
      set { this["UserFilterNameForCustomers"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("")]
    public string ManufacturerPreference
    {
        get { return (string)this["ManufacturerPreference"]; }
        set { this["ManufacturerPreference"] = value; }
    }

    /// <summary>
    /// Writes every readable public property of pObj, except password-named and base-class ones, as
    /// a child element of a root named after pObj's runtime type. The root carries the application
    /// version and the creation time. RestoreSettings expects exactly this layout.
    /// </summary>
    public void BackupSettings(object pObj, string pFileName)
    {
      // The running application's ProductVersion is stored so that RestoreSettings can compare it
      // with its own version and warn on a mismatch.
      XAttribute lAttributeVersion = new XAttribute("ManagerVersion", System.Windows.Forms.Application.ProductVersion);
      // Local time. XAttribute formats the DateTime in XML date-time form, not in the current
      // culture.
      XAttribute lAttributeCreationDate = new XAttribute("CreationDate", DateTime.Now);

      // GetType gives the derived runtime type, so its declared properties are included and the
      // root element gets the derived type's name.
      Type pObjType = pObj.GetType();
      List<XElement> lXElementItems = new List<XElement>();

      List<PropertyInfo> lProperties = new List<PropertyInfo>(pObjType.GetProperties());
      foreach (PropertyInfo lProperty in lProperties)
      {
        // The check is case-insensitive, so names such as Password or DbPassword are never written
        // to the file.
        if (lProperty.Name.ToLower().Contains("password"))
          continue;
        // Skips everything declared by the System.Configuration base types. This includes the
        // string indexer, which GetValue(pObj, null) could not read without an index argument.
        if (lProperty.DeclaringType.FullName.Contains("System.Configuration"))
          continue;

        // Any generic property lands here. Only a List<string> value is written; a null value or
        // another generic type produces no element at all, and RestoreSettings then reports that
        // element as missing.
        if (lProperty.PropertyType.Namespace == "System.Collections.Generic")
        {
          object lValue = lProperty.GetValue(pObj, null);
          if (lValue != null && lValue.GetType() == typeof(List<string>))
          {
            // Nests one child per item, each with the list's own name. For example,
            // PriceListMapping ["A","B"] becomes
            // <PriceListMapping><PriceListMapping>A</PriceListMapping><PriceListMapping>B</PriceListMapping></PriceListMapping>.
            lXElementItems.Add(new XElement(lProperty.Name, SerializeListOfStrings((List<string>)lValue, lProperty.Name).ToArray()));
          }
        }
        else
        {
          object lValue = lProperty.GetValue(pObj, null);
          // XElement writes a bool as "true" or "false" and an enum through ToString as its member
          // name. A null value leaves the element empty.
          lXElementItems.Add(new XElement(lProperty.Name, lValue));
        }
      }

      XElement lXElementSettings = new XElement(pObjType.Name, lAttributeVersion, lAttributeCreationDate, lXElementItems.ToArray());

      XDocument lXDocument = new XDocument(lXElementSettings);
      // Save writes the file to pFileName, replacing any existing file of that name.
      lXDocument.Save(pFileName);
    }

    /// <summary>
    /// Builds {"Setting":[...]} with one object per property, each holding Config = pExType,
    /// property = name and value = the raw property value. Unlike BackupSettings, it filters
    /// neither password-named nor base-class properties; only properties typed as object are left
    /// out.
    /// </summary>
    public JSONObject SettingToServerJSON(object pObj, string pExType)
    {
      Type pObjType = pObj.GetType();
      List<PropertyInfo> lProperties = new List<PropertyInfo>(pObjType.GetProperties());
      List<JSONObject> jsonConfig = new List<JSONObject> { };
      // Counter for the console trace only. It starts at 1 and counts every property, skipped ones
      // included.
      int i = 1;
      foreach (PropertyInfo lProperty in lProperties)
      {
        Console.WriteLine(String.Format("{0} - {1} - {2}", i, lProperty.Name, lProperty.PropertyType.FullName));
        i++;
        // The base indexer is typed as object. Skipping object-typed properties keeps
        // GetValue(pObj) from being called on a property that needs an index argument.
        if (lProperty.PropertyType.FullName != "System.Object")
        {
          JSONItemsList json = new JSONItemsList();
          json.Add("Config", pExType);
          json.Add("property", lProperty.Name);
          // The value object is handed over as-is; how each type is rendered is left to
          // JSONItemsList.
          json.Add("value", lProperty.GetValue(pObj));

          jsonConfig.Add(new JSONObject(json));
        }
       }

      JSONItemsList jsonList = new JSONItemsList();
      // The collected objects become one array under the single key "Setting".
      jsonList.Add("Setting", jsonConfig.ToArray());
      return new JSONObject(jsonList);
    }


    /// <summary>
    /// Produces one element per item, all named pListName. An empty list yields no children, so the
    /// caller's outer element ends up empty, and RestoreSettings then restores an empty list.
    /// </summary>
    private List<XElement> SerializeListOfStrings(List<string> pList, string pListName)
    {
      List<XElement> lXElements = new List<XElement>();

      foreach(string lItem in pList)
      {
        lXElements.Add(new XElement(pListName, lItem));
      }

      return lXElements;
    }

    /// <summary>
    /// Result of RestoreSettings: Ok, Warnings when something was logged as a failure or mismatch,
    /// and SetNotFound when the file has no root for this type.
    /// </summary>
    public enum BackUpSettingsState { Ok, Warnings, SetNotFound };

    /// <summary>
    /// Reads a file written by BackupSettings back into pObj through the public setters. It does
    /// not call Save, so the values stay in memory until the caller persists them. pWarnings is
    /// always assigned, and it is empty when SetNotFound comes back.
    /// </summary>
    public BackUpSettingsState RestoreSettings(object pObj, string pFileName, out List<string> pWarnings)
    {
      BackUpSettingsState lResult = BackUpSettingsState.Ok;

      pWarnings = new List<string>();
      Type pObjType = pObj.GetType();
      List<PropertyInfo> lProperties = new List<PropertyInfo>(pObjType.GetProperties());

      // This call and the version attribute read sit outside the try block. A missing or malformed
      // file therefore throws out of the method instead of becoming a warning.
      XDocument lXDocument = XDocument.Load(pFileName);

      // Only a root element named exactly like pObj's runtime type is accepted. A backup of a
      // different derived type gives SetNotFound.
      XElement lXElementSettingset = lXDocument.Element(pObjType.Name);
      if (lXElementSettingset != null)
      {
        //verze dat
        string lVersionSet = System.Windows.Forms.Application.ProductVersion;
        string lVersionAppConfig = lXElementSettingset.Attribute("ManagerVersion").Value;
        // A plain string comparison, so any difference in the version text, however small, counts
        // as a mismatch. The restore continues after the warning.
        if (lVersionSet != lVersionAppConfig)
        {
          pWarnings.Add(string.Format("Verze dat ze souboru (verze {0}) a z InShop Manageru ({1}) se neshodují. Může docházet k chybám při přenosech z/do ekonomického systému!", lVersionAppConfig, lVersionSet));
          lResult = BackUpSettingsState.Warnings;
        }

        // Each property is handled in its own try, so one bad value adds a warning and the loop
        // goes on with the next property.
        foreach (PropertyInfo lProperty in lProperties)
        {
          try
          {
            if (lProperty.Name.ToLower().Contains("password"))
              continue;
            // Read-only properties are skipped before the element lookup, so their absence from
            // the file raises no warning.
            if (lProperty.GetSetMethod() == null)
              continue;

            XElement lXElement = lXElementSettingset.Element(lProperty.Name);
            // A missing element adds a warning but leaves lResult unchanged. Ok can therefore come
            // back with a non-empty warning list.
            if (lXElement == null)
            {
              pWarnings.Add(string.Format("Soubor nebosahuje hodnotu pro {0}! Může znamenat problémy při přenosech z/do ekonomického systému.", lProperty.Name));
              continue;
            }

            // Because this check comes after the element lookup, a settable property declared by a
            // System.Configuration type that has no element still gets the missing-value warning
            // first.
            if (lProperty.DeclaringType.FullName.Contains("System.Configuration"))
              continue;

            // For an enum property, BaseType is System.Enum, whose lowercased name is "enum".
            // Value types such as bool have ValueType as base instead and fall through to
            // Convert.ChangeType.
            if (lProperty.PropertyType.BaseType.Name.ToLower() == "enum")
            {
                // Parses the member name that BackupSettings wrote. Enum.Parse throws on unknown
                // text, which the catch turns into a warning.
                lProperty.SetValue(pObj, Enum.Parse(lProperty.PropertyType,lXElement.Value));            
            }
            else
              if (lProperty.PropertyType.Namespace == "System.Collections.Generic")
              {
                if (lXElement != null)
                {
                  List<string> lList = new List<string>();
                  // The setter is called twice: first with an empty list, then with a fresh copy
                  // of the collected items.
                  lProperty.SetValue(pObj, new List<string>());
                  // Takes every child element's text in document order without checking child
                  // names. For example, two children "A" and "B" restore ["A","B"].
                  foreach (XElement lItem in lXElement.Elements())
                  {
                    lList.Add(lItem.Value);
                  }
                  lProperty.SetValue(pObj, new List<string>(lList));
                }
                else
                {
                  lProperty.SetValue(pObj, new List<string>());
                }
              }
              else
                lProperty.SetValue(pObj, Convert.ChangeType(lXElement.Value, lProperty.PropertyType));
          }
          catch (Exception e)
          {
            // Any exception, such as a FormatException from Convert.ChangeType on "abc" for
            // LevelType, marks the result as Warnings and keeps only the message.
            lResult = BackUpSettingsState.Warnings;
            pWarnings.Add(e.Message);
          }
        }
      }
      else
      {
        // Returns before any property is touched, so pObj is unchanged.
        return BackUpSettingsState.SetNotFound;
      }

      // Ok unless a version mismatch or a caught exception set Warnings.
      return lResult;
    }

    /// <summary>
    /// Converts the List&lt;string&gt; mapping settings to a single string and back, using ';'
    /// between items. The same instance can serve every list-valued setting, since the property
    /// name is not used.
    /// </summary>
    public class MappingSerializer : ISqlSettingSerializer
    {
      public const char CollectionItemSeparator = ';';

      /// <summary>
      /// A value that is not a List&lt;string&gt;, including null, becomes an empty string.
      /// </summary>
      public string Serialize(object sourceValue, Type sourceValueType, string propertyName)
      {
        List<string> lList = sourceValue as List<string>;
        if (lList == null) return string.Empty;

        StringBuilder lBuilder = new StringBuilder();
        foreach (string lItem in lList)
        {
          // The separator goes only between items, so ["a=1","b=2","c"] becomes "a=1;b=2;c" with
          // no trailing ';'.
          if (lBuilder.Length > 0) lBuilder.Append(CollectionItemSeparator);
          lBuilder.Append(lItem);
        }


        return lBuilder.ToString();
      }

      /// <summary>
      /// Anything other than a string, including null, becomes an empty list.
      /// </summary>
      public object Deserialize(object sourceValue, Type targetValueType, string propertyName)
      {
        string lString = sourceValue as string;
        if (lString == null) return new List<string>();
        // String.Split keeps empty parts: "a;b" gives ["a","b"], "a;;b" gives ["a","","b"], and ""
        // gives a list holding one empty string.
        return new List<string>(lString.Split(CollectionItemSeparator));
      }
    }
  }
}
