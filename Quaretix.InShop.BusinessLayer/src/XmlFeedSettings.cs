/*
 * Exposes the global settings section XMLFEEDSETTINGS as typed properties for product feeds, split
 * into the GENERAL, ZBOZICZ, HEUREKACZ and GOOGLE sub-sections. Stored settings are read through
 * getSection, which lets getters substitute a default when a value is missing or the lookup fails.
 * Writes go through setSection, which creates the section, sub-section or value as needed and
 * changes it only in memory until Save runs. The section is loaded by the constructor and again by
 * RefreshSetting. Some flags, both delivery mapping lists and the level selection method are
 * cached in fields after their first read, and RefreshSetting leaves those fields untouched.
 */
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
  /// <summary>
  /// obaluje nastaveni pro XML zdroje pro produktove porovnavace a partnery..
  /// </summary>
  public class XmlFeedSettings
  {
    private const string SECTION_NAME = "XMLFEEDSETTINGS";
    private const string GENERAL_SUB_SECTION = "GENERAL";
    private const string ZBOZICZ_SUB_SECTION = "ZBOZICZ";
    private const string HEUREKACZ_SUB_SECTION = "HEUREKACZ";
    private const string GOOGLE_SUB_SECTION = "GOOGLE";

    private BusinessCore _BusinessCore;
    private GlobalSettSection _Section;
    /// <summary>
    /// Nullable caches for the partner flags: null means the value has not yet been read from the
    /// section.
    /// </summary>
    private bool? _ZboziczParametersEnabled;
    private bool? _ZboziczDeliveriesEnabled;
    private List<DeliveryMapping> _ZboziczDeliveryMapping;
    private bool? _HeurekaczParametersEnabled;
    private bool? _HeurekaczDeliveriesEnabled;
    private List<DeliveryMapping> _HeurekaczDeliveryMapping;
    /// <summary>
    /// Cached LevelSelectionMethod, null until the first read or write.
    /// </summary>
    private EnumLevelSelectionMethod? _levelSelectionMethod;

    /// <summary>
    /// standard (inshop jadro) to dela to tak, ze prvni kategorie ve 
    /// spolecnem rodici se bere jako ta co se bude pouzivat. To vede k tomu,
    /// ze produkt bude pouzit u kategorie na nejvyssi urovni
    /// 
    /// je-li EnumLeveleSelectionMethod.DEEPEST tak prepocitava tak, ze aby 
    /// mel rodic produkt, tak zadnej z potomku nesmi mit pocitany product.
    /// </summary>
    public enum EnumLevelSelectionMethod { FIRST, DEEPEST }
    public XmlFeedSettings(BusinessCore inBusinessCore)
    {
      _BusinessCore = inBusinessCore;
      RefreshSetting();
    }

    /// <summary>
    /// The bare catch turns any failure, including a null _Section, into null, as does a FindValue
    /// that returns null, and the getters then use their defaults.
    /// </summary>
    private object getSection(string subSection, string key)
    {
      try { return _Section.FindValue(subSection, key); }
      catch { return null; }
    }

    /// <summary>
    /// Creates the section under SECTION_NAME if none is held, then the sub-section, then the
    /// value, so a write works even when nothing was stored before.
    /// </summary>
    private void setSection(string subSectionName, string key, object value)
    {
      if (_Section == null)
      {
        _Section = _BusinessCore.CreateGlobalSettSection();
        _Section.SectionCode = SECTION_NAME;
      }

      GlobalSettSubSection sub = _Section.FindSubSection(subSectionName);
      if (sub == null)
      {
        sub = _Section.AddNewSubSection();
        sub.SubSectionCode = subSectionName;
      }

      GlobalSettValue val = _Section.FindSettValueObject(subSectionName, key);
      // The type name recorded is the runtime type of value, or System.String for null. For
      // example, true is stored as "True" with type System.Boolean, and null as an empty string.
      string type = value != null ? value.GetType().FullName : typeof(string).FullName;
      string strValue = string.Empty;

      if (value != null) strValue = value.ToString();

      if (val == null)
      {
        sub.AddGlobalSettValue(key, strValue, type);
        // Fetched again after adding, so the assignment below has an object to write to.
        val = _Section.FindSettValueObject(subSectionName, key);
      }

      val.Value = strValue;
    }

    public GlobalSettSection Section
    {
      get
      {
        // Retries the load when no section is held. If that load also yields null, null is
        // returned.
        if (_Section == null) RefreshSetting();
        return _Section;
      }
    }

    public string TitleProperty
    {
      get
      {
        object val = getSection(GENERAL_SUB_SECTION, "TitleProperty");
        // Falls back to "Name" when the value is unset. The cast assumes the stored object is a
        // string.
        return val != null ? (string)val : "Name";
      }
      set { setSection(GENERAL_SUB_SECTION, "TitleProperty", value); }
    }

    public string DescriptionProperty
    {
      get
      {
        object val = getSection(GENERAL_SUB_SECTION, "DescriptionProperty");
        return val != null ? (string)val : "Description_PlainText512";
      }
      set { setSection(GENERAL_SUB_SECTION, "DescriptionProperty", value); }
    }

    public string TitleCategoryProperty
    {
      get
      {
        object val = getSection(GENERAL_SUB_SECTION, "TitleCategoryProperty");
        return val != null ? (string)val : "Name";
      }
      set { setSection(GENERAL_SUB_SECTION, "TitleCategoryProperty", value); }
    }

    public string MainDomain
    {
      get { object val = getSection(GENERAL_SUB_SECTION, "MainDomain"); return val as string; }
      set { setSection(GENERAL_SUB_SECTION, "MainDomain", value); }
    }

    public bool IncludeHidden
    {
      // Both accessors use the key "IncludeHiden", so existing values are found only under that
      // spelling. The (bool) unboxing throws if the stored object is not a boxed boolean.
      get { object val = getSection(GENERAL_SUB_SECTION, "IncludeHiden"); return val != null ? (bool)val : false; }
      set { setSection(GENERAL_SUB_SECTION, "IncludeHiden", value); }
    }

    public bool IncludeSaleForbidden
    {
      get { object val = getSection(GENERAL_SUB_SECTION, "IncludeSaleForbidden"); return val != null ? (bool)val : false; }
      set { setSection(GENERAL_SUB_SECTION, "IncludeSaleForbidden", value); }
    }

    public bool IncludePreparing
    {
      get { object val = getSection(GENERAL_SUB_SECTION, "IncludePreparing"); return val != null ? (bool)val : true; }
      // Unlike the other Include flags, this one defaults to true.
      set { setSection(GENERAL_SUB_SECTION, "IncludePreparing", value); }
    }

    public string RootLevelTextID { get; private set; }

    /// <summary>
    /// Each upper-case member has a mixed-case alias with the same value, so "IfMore" and "IFMORE"
    /// name the same member.
    /// </summary>
    public enum EnumLevelInclude { ALWAYS, IFMORE, NEVER, Always = ALWAYS, IfMore = IFMORE, Never = NEVER }

    public bool IncludeNullPrice
    {
      get { object val = getSection(GENERAL_SUB_SECTION, "IncludeNullPrice"); return val != null ? (bool)val : false; }
      set { setSection(GENERAL_SUB_SECTION, "IncludeNullPrice", value); }
    }

    /// <summary>
    /// oddelovac kategorii v pathe
    /// </summary>
    public string CategoryPathSeparator
    {
      get { object val = getSection(GENERAL_SUB_SECTION, "CategoryPathSeparator"); return val != null ? (string)val : "|"; }
      set { setSection(GENERAL_SUB_SECTION, "CategoryPathSeparator", value); }
    }

    /// <summary>
    /// vkladat dalsi uroven v pathu specifickou pro dep. koberce (bezne je tohle korenova uroven produktove rady)
    /// </summary>
    public string IncludeDepartmentCategory
    {
      // Kept as text rather than as EnumLevelInclude. The default "IfMore" matches an alias name
      // in that enum.
      get { object val = getSection(GENERAL_SUB_SECTION, "IncludeDepartmentCategoryText"); return val != null ? (string)val : "IfMore"; }
      set { setSection(GENERAL_SUB_SECTION, "IncludeDepartmentCategoryText", value); }
    }

    /// <summary>
    /// vkladat dalsi uroven v pathu specifickou pro klasifikace (bezne je tohle korenova uroven produktove rady)
    /// </summary>
    public string IncludeCategorization
    {
      get { object val = getSection(GENERAL_SUB_SECTION, "IncludeCategorization"); return val != null ? (string)val : "IfMore"; }
      set { setSection(GENERAL_SUB_SECTION, "IncludeCategorization", value); }
    }

    public bool IncludeRootCategoryText
    {
      get { object val = getSection(GENERAL_SUB_SECTION, "IncludeRootCategoryText"); return val != null ? (bool)val : false; }
      set { setSection(GENERAL_SUB_SECTION, "IncludeRootCategoryText", value); }
    }

    /// <summary>
    /// najde se v ktere preferovane doméně je ta kterou teď generuju
    /// potom se shodně na ní buildí text a currency
    /// </summary>
    public string PreferredLanguagesByDomain
    {
      // The default pairs a domain suffix with a language code, each entry written as suffix=code
      // and entries separated by ';'.
      get { object val = getSection(GENERAL_SUB_SECTION, "PreferredLanguagesByDomain"); return val != null ? (string)val : ".cz=CS;.sk=SK"; }
      set { setSection(GENERAL_SUB_SECTION, "PreferredLanguagesByDomain", value); }
    }

    public string PreferredCurrenciesByDomain
    {
      // Same layout as PreferredLanguagesByDomain, with currency codes instead of language codes.
      get { object val = getSection(GENERAL_SUB_SECTION, "PreferredCurrenciesByDomain"); return val != null ? (string)val : ".cz=CZK;.sk=EUR"; }
      set { setSection(GENERAL_SUB_SECTION, "PreferredCurrenciesByDomain", value); }
    }

    public string ZboziczPayClickEnabled
    {
      // Zbozi text settings default to an empty string when unset.
      get { object val = getSection(ZBOZICZ_SUB_SECTION, "PayClickEnabled"); return val != null ? (string)val : string.Empty; }
      set { setSection(ZBOZICZ_SUB_SECTION, "PayClickEnabled", value); }
    }

    public string ZboziczShowOnFirmyCz
    {
      get { object val = getSection(ZBOZICZ_SUB_SECTION, "ShowOnFirmyCz"); return val != null ? (string)val : string.Empty; }
      set { setSection(ZBOZICZ_SUB_SECTION, "ShowOnFirmyCz", value); }
    }

    public string ZboziczPayClickValue
    {
      get { object val = getSection(ZBOZICZ_SUB_SECTION, "PayClickValue"); return val != null ? (string)val : string.Empty; }
      set { setSection(ZBOZICZ_SUB_SECTION, "PayClickValue", value); }
    }

    public bool ZboziczParametersEnabled
    {
      get
      {
        // Cached after the first read. The setter updates the cache and the section together, so
        // later reads never return to the section.
        if (_ZboziczParametersEnabled != null) return _ZboziczParametersEnabled.Value;
        object val = getSection(ZBOZICZ_SUB_SECTION, "ParametersEnabled"); _ZboziczParametersEnabled = val != null ? (bool)val : false;
        return _ZboziczParametersEnabled.Value;
      }
      set
      {
        _ZboziczParametersEnabled = value;
        setSection(ZBOZICZ_SUB_SECTION, "ParametersEnabled", value);
      }
    }

    public bool ZboziczDeliveriesEnabled
    {
      get
      {
        if (_ZboziczDeliveriesEnabled != null) return _ZboziczDeliveriesEnabled.Value;
        object val = getSection(ZBOZICZ_SUB_SECTION, "DeliveriesEnabled"); _ZboziczDeliveriesEnabled = val != null ? (bool)val : false;
        return _ZboziczDeliveriesEnabled.Value;
      }
      set
      {
        _ZboziczDeliveriesEnabled = value;
        setSection(ZBOZICZ_SUB_SECTION, "DeliveriesEnabled", value);
      }
    }
    public List<DeliveryMapping> ZboziczDeliveryMapping
    {
      get
      {
        // Loaded once and cached. Editing the returned list in place changes only the cache, and
        // nothing is written to the section until the setter is given a list.
        if (_ZboziczDeliveryMapping == null) {
          _ZboziczDeliveryMapping = loadDeliveryMapping(ZBOZICZ_SUB_SECTION);
        }
        return _ZboziczDeliveryMapping;
      }
      set
      {
        _ZboziczDeliveryMapping = value;
        saveDeliveryMapping(ZBOZICZ_SUB_SECTION, _ZboziczDeliveryMapping);
      }
    }

    /// <summary>
    /// z config souboru dostanu string slozeny ze dvou prvku, a teda parsuju po znaku ;
    /// </summary>
    private List<DeliveryMapping> loadDeliveryMapping(string subSectionCode)
    {
      // Only a string value is parsed; a missing or non-string value yields an empty list. Each
      // dictionary key and value is URI-unescaped, reversing the escaping in saveDeliveryMapping.
      List<DeliveryMapping> ret = new List<DeliveryMapping>();

      object val = getSection(subSectionCode, "DeliveryMapping");
      if (val != null && val is string)
      {
        Dictionary<string, string> a = StaticFunctions.SplitLineToDictionary(val.ToString(), ';');
        foreach (string key in a.Keys)
        {
          ret.Add(new DeliveryMapping(Uri.UnescapeDataString(key), Uri.UnescapeDataString(a[key])));
        }
      }
      return ret;
    }

    /// <summary>
    /// oddelovac je standartne ; zaradim za novou polozku a potom to prevedu na URI escaping
    /// </summary>
    private void saveDeliveryMapping(string subSectionCode, List<DeliveryMapping> mappings)
    {
      // Each pair becomes the escaped InshopID, '=', and the escaped ExternalID, with pairs joined
      // by ';'. Escaping turns ';' and '=' inside IDs into %3B and %3D so they can't be read as
      // separators. Mappings ("1","A") and ("2","B") give "1=A;2=B"; an empty list stores an empty
      // string, and a null ID makes Uri.EscapeDataString throw.
      string configVal = string.Empty;
      foreach (DeliveryMapping mapping in mappings)
      {
        string val = Uri.EscapeDataString( mapping.InshopID ) + "=" + Uri.EscapeDataString(mapping.ExternalID);
        if (!string.IsNullOrEmpty(configVal)) configVal += ";";
        configVal += val;
      }
      setSection(subSectionCode, "DeliveryMapping", configVal);
    }

    /// <summary>
    /// Pairs a shop delivery method's UniqueID, matched in GetDeliveryMapping, with the ID the feed
    /// partner uses.
    /// </summary>
    public class DeliveryMapping
    {
      public string InshopID;
      public string ExternalID;
      public DeliveryMapping(string inshopID, string externalID)
      {
        this.InshopID = inshopID;
        this.ExternalID = externalID;
      }
    }


    public bool HeurekaczParametersEnabled
    {
      get
      {
        if (_HeurekaczParametersEnabled != null) return _HeurekaczParametersEnabled.Value;
        object val = getSection(HEUREKACZ_SUB_SECTION, "ParametersEnabled"); _HeurekaczParametersEnabled = val != null ? (bool)val : false;
        return _HeurekaczParametersEnabled.Value;
      }
      set
      {
        _HeurekaczParametersEnabled = value;
        setSection(HEUREKACZ_SUB_SECTION, "ParametersEnabled", value);
      }
    }

    public bool HeurekaczDeliveriesEnabled
    {
      get
      {
        if (_HeurekaczDeliveriesEnabled != null) return _HeurekaczDeliveriesEnabled.Value;
        object val = getSection(HEUREKACZ_SUB_SECTION, "DeliveriesEnabled"); _HeurekaczDeliveriesEnabled = val != null ? (bool)val : false;
        return _HeurekaczDeliveriesEnabled.Value;
      }
      set
      {
        _HeurekaczDeliveriesEnabled = value;
        setSection(HEUREKACZ_SUB_SECTION, "DeliveriesEnabled", value);
      }
    }
    public List<DeliveryMapping> HeurekaczDeliveryMapping
    {
      get
      {
        if (_HeurekaczDeliveryMapping == null) {
          _HeurekaczDeliveryMapping = loadDeliveryMapping(HEUREKACZ_SUB_SECTION);
        }
        return _HeurekaczDeliveryMapping;
      }
      set
      {
        _HeurekaczDeliveryMapping = value;
        saveDeliveryMapping(HEUREKACZ_SUB_SECTION, _HeurekaczDeliveryMapping);
      }
    }
    public string HeurekaczPayClickValue
    {
      get { object val = getSection(HEUREKACZ_SUB_SECTION, "PayClickValue"); return val != null ? (string)val : string.Empty; }
      set { setSection(HEUREKACZ_SUB_SECTION, "PayClickValue", value); }
    }

    public string HeurekaczVideoURL
    {
      // Stored under VideoURL in the GOOGLE sub-section, next to the Google settings below.
      get { object val = getSection(GOOGLE_SUB_SECTION, "VideoURL"); return val != null ? (string)val : string.Empty; }
      set { setSection(GOOGLE_SUB_SECTION, "VideoURL", value); }
    }

    public string GoogleAdwordsEnabled
    {
      get { object val = getSection(GOOGLE_SUB_SECTION, "AdwordsEnabled"); return val != null ? (string)val : string.Empty; }
      set { setSection(GOOGLE_SUB_SECTION, "AdwordsEnabled", value); }
    }
    public string GoogleAdwordsGrouping
    {
      get { object val = getSection(GOOGLE_SUB_SECTION, "AdwordsGrouping"); return val != null ? (string)val : string.Empty; }
      set { setSection(GOOGLE_SUB_SECTION, "AdwordsGrouping", value); }
    }
    public string GoogleAdwordsLabels
    {
      get { object val = getSection(GOOGLE_SUB_SECTION, "AdwordsLabels"); return val != null ? (string)val : string.Empty; }
      set { setSection(GOOGLE_SUB_SECTION, "AdwordsLabels", value); }
    }

    public void RefreshSetting()
    {
      // Replaces only _Section. Cached flags, mappings and the level method keep their earlier
      // values.
      _Section = _BusinessCore.GetGlobalSettSection(SECTION_NAME);
    }

    public void Save(bool CheckVersion)
    {
      // Persists the changes made by the setters, which until now exist only in _Section.
      _Section.Save(CheckVersion);
    }

    public DateTime LastModification
    {
      get
      {
        return _Section.LastModification;
      }
    }

    public bool ParametersEnabled
    {
      // True when either partner has parameters enabled. The Heureka flag is read first and
      // short-circuits the Zbozi read.
      get { return HeurekaczParametersEnabled || ZboziczParametersEnabled; }
    }

    public bool DeliveriesEnabled
    {
      get { return HeurekaczDeliveriesEnabled || ZboziczDeliveriesEnabled; }
    }

    public int? ParametersMinPriority
    {
      get {
        // Null round-trips through int.MinValue: the setter stores int.MinValue for null, and the
        // getter returns null when ConvertToInt, given int.MinValue as its argument, yields
        // int.MinValue.
        object val = getSection(GENERAL_SUB_SECTION, "ParametersMinPriority");
        if (val != null)
        {
          int x = val.ConvertToInt(int.MinValue);
          if (x == int.MinValue) return default(int?);
          else return x;
        }
        return default(int?);
      }
      set { if (value == null) setSection(GENERAL_SUB_SECTION, "ParametersMinPriority", int.MinValue); else setSection(GENERAL_SUB_SECTION, "ParametersMinPriority", value.Value); }
    }

    /// <summary>
    /// we read / writ from / to database
    /// </summary>
    public EnumLevelSelectionMethod LevelSelectionMethod
    {
      get {
        // Resolution order is the cached value, then a stored string accepted by Enum.TryParse,
        // then a stored int that is a defined member, and finally the BusinessCore default.
        // Whichever wins is cached; for example, a stored 7 is not defined and falls through to
        // the core default.
        if (_levelSelectionMethod != null) return _levelSelectionMethod.Value;
        EnumLevelSelectionMethod ret = EnumLevelSelectionMethod.FIRST;
        object val = getSection(GENERAL_SUB_SECTION, "LevelSelectionMethod");
        if (val != null)
        {
          if (val is string)
          {
            if (Enum.TryParse<EnumLevelSelectionMethod>(val.ToString(), out ret))
            {
              _levelSelectionMethod = ret;
              return ret;
            }
          }
          if (val is int)
          {
            int i = (int)val;
            if (Enum.IsDefined(typeof(EnumLevelSelectionMethod), i))
            {
              ret = (EnumLevelSelectionMethod)i;
              _levelSelectionMethod = ret;
              return ret;
            }
          }
        }
        ret = _BusinessCore.getDefaultFeedLevelSelectionMethod();// populate default value
        _levelSelectionMethod = ret;
        return ret;
      }
      set
      {
        _levelSelectionMethod = value;
        // Written as the member name, e.g. "DEEPEST", which the string branch of the getter parses
        // back.
        setSection(GENERAL_SUB_SECTION, "LevelSelectionMethod", value.ToString());
      }

    }

    /// <summary>
    /// vrati object z config souboru ktery nese informaci o mapovani Delivery Method
    /// </summary>
    /// <param name="mappings">Seznam jiz nactenych mappings nad kterymi budu hledat</param>
    /// <param name="deliveryMethod">delivery method, ktera existuje jak na xml feedu, tak v partnerovi, ktery ma existovat externalID pro tohle ID shopu</param>
    public DeliveryMapping GetDeliveryMapping(List<DeliveryMapping> mappings, DeliveryMethod deliveryMethod)
    {
      // Linear search using ordinal string equality of InshopID against deliveryMethod.UniqueID.
      // Returns the first match, or null if there is none.
      foreach (DeliveryMapping mapping in mappings)
      {
        if (mapping.InshopID == deliveryMethod.UniqueID)
          return mapping;
      }

      return null;
    }
  }


}
