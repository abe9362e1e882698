/*
 * Business object for one product base record, which also manages that product's per-language
 * attribute records. Each scalar property getter calls CheckAttributes and reads `_Attributes`;
 * each setter writes through SetAttrribute. Language records come from three places: a lazily
 * created collection of all languages, a cached record for the active language, and a cached
 * record for the default language. The two single records are resolved first from preloaded object
 * data and then by a load keyed on language and product. Saving writes the base attributes first,
 * then the selected language record, then the collection. SaveAttrs, SaveAttrsAsync, Refresh and
 * RefreshAsync all clear the catalogue-number change flag.
 */
using System;

using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer {
  /// <summary>
  /// Product base business object.
  /// </summary>
  public class ProductBase : BaseBusinessObject, ISaveAsyncBusinessObject {

    /// <summary>
    /// Static, so one table is shared by every ProductBase instance on every thread;
    /// getWriteInPropertyTable hands it to the base class.
    /// </summary>
    private static System.Collections.Concurrent.ConcurrentDictionary<string, bool> _canWriteInPropertyTable = new System.Collections.Concurrent.ConcurrentDictionary<string, bool>();

    /// <summary>
    /// Backing record for all scalar properties; the base class reaches it through the Attributes
    /// override.
    /// </summary>
    private MicroCore.Catalogue.Products.ProductBaseAttributes _Attributes = new MicroCore.Catalogue.Products.ProductBaseAttributes();

    /// <summary>
    /// Raised only by the CatalogueNumber setter, and cleared at the end of SaveAttrs,
    /// SaveAttrsAsync, Refresh and RefreshAsync.
    /// </summary>
    private bool _CatalogueNumberChanged = false;

    /// <summary>
    /// Created lazily by the ProductBaseLangAttrs getter or by LoadProductBaseLangAttrsAsync; null
    /// means it was never touched, and several members skip it in that case.
    /// </summary>
    private ProductBaseLangAttrsCollection _ProductBaseLangAttrs;
    /// <summary>
    /// Cached record for the active language; the SelectedProductLangAttrs getter replaces it
    /// whenever its IDLanguage no longer matches the active language.
    /// </summary>
    private ProductBaseLangAttrs _SelectedProductLangAttrs;
    /// <summary>
    /// Cached record for the default language; it is resolved once and then retried only while it
    /// is still null.
    /// </summary>
    private ProductBaseLangAttrs _DefaultProductLangAttrs = null;

    /// <summary>
    /// Text that records which path the last SetDefaultLangAttrs call took; it is rebuilt from
    /// empty on every call.
    /// </summary>
    private string _defLangAttrsRemark = string.Empty;

    /// <summary>
    /// Construct product base by primary key.
    /// </summary>
    /// <param name="inBusinessCore">Business core.</param>
    /// <param name="PrimaryKey">Primary key.</param>
    public ProductBase(BusinessCore inBusinessCore, int PrimaryKey)
      : base(inBusinessCore, PrimaryKey) {
    }

    /// <summary>
    /// Construct product base from object data.
    /// </summary>
    /// <param name="inBusinessCore">Business core.</param>
    /// <param name="Data">Object data.</param>
    /// <param name="Property">Property name.</param>
    public ProductBase(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property)
      : base(inBusinessCore, Data, Property) {
    }

    /// <summary>
    /// Construct product base from object attributes.
    /// </summary>
    /// <param name="inBusinessCore">Business core.</param>
    /// <param name="objAttrs">Object attributes.</param>
    public ProductBase(BusinessCore inBusinessCore, MicroCore.ObjectAttributes objAttrs)
      : base(inBusinessCore, objAttrs) {
    }

    /// <summary>
    /// Constructor for internal use only.
    /// </summary>
    /// <param name="inBusinessCore">Business core.</param>
    internal ProductBase(BusinessCore inBusinessCore)
      : base(inBusinessCore) {
    }


    internal string DefLangAttrsRemark {
      get {
        return _defLangAttrsRemark;
      }
    }

    /// <summary>
    /// Product base id
    /// </summary>
    public int IDProductBase {
      get { return _Attributes.IDProductBase; }
    }

    public string CatalogueNumber {
      get {
        CheckAttributes("CatalogueNumber");
        return _Attributes.CatalogueNumber;
      }
      set {
        CheckAttributes();
        // Assigning an equal value changes nothing, so it neither touches the tracking fields nor
        // calls SetAttrribute.
        if (_Attributes.CatalogueNumber != value) {
          string origPrev = _Attributes.CatalogueNumber;
          _Attributes.CatalogueNumber = SetAttrribute(ref _Attributes.CatalogueNumber, value, "CatalogueNumber");
          // The flag is raised only when `_SaveState` reads UPDATED after SetAttrribute has run; a
          // change in any other state leaves it false.
          if (_SaveState == EnumSaveState.UPDATED) {
            if (!_CatalogueNumberChanged) _CatalogueNumberChanged = true;
          }

          // Orig keeps the value from before the first change, but is replaced while it is still
          // empty. Example: "A"→"B"→"C" gives Orig "A" and Prev "B". "" → "X" → "Y" gives Orig
          // "X", because the first change stored an empty value.
          if (string.IsNullOrEmpty(_OrigCatalogueNumber)) {
            _OrigCatalogueNumber = origPrev;
          }
          _PrevCatalogueNumber = origPrev;
        }
      }
    }

    private string _OrigCatalogueNumber;
    private string _PrevCatalogueNumber;

    public bool CatalogueNumberChanged {
      get { return _CatalogueNumberChanged; }
    }

    public string OrigCatalogueNumber {
      get { return _OrigCatalogueNumber; }
    }

    public string PrevCatalogueNumber {
      get { return _PrevCatalogueNumber; }
    }

    public short Type {
      get {
        CheckAttributes("Type");
        return _Attributes.Type;
      }
      set {
        _Attributes.Type = SetAttrribute(ref _Attributes.Type, value, "Type");
      }
    }

    /// <summary>
    /// Plain cast with no range check, so any short stored in Type converts, even one that
    /// EnumProductType does not name.
    /// </summary>
    public EnumProductType TypeEnum {
      get { return (EnumProductType)this.Type; }
      set { this.Type = (short)value; }
    }

    public short Kind {
      get {
        CheckAttributes("Kind");
        return _Attributes.Kind;
      }
      set {
        _Attributes.Kind = SetAttrribute(ref _Attributes.Kind, value, "Kind");
      }
    }

    public EnumProductKind KindEnum {
      get { return (EnumProductKind)this.Kind; }
      set { this.Kind = (short)value; }
    }

    public double Guarantee {
      get {
        CheckAttributes("Guarantee");
        return _Attributes.Guarantee;
      }
      set {
        _Attributes.Guarantee = SetAttrribute(ref _Attributes.Guarantee, value, "Guarantee");
      }
    }

    public double DeliveryTime {
      get {
        CheckAttributes("DeliveryTime");
        return _Attributes.DeliveryTime;
      }
      set {
        _Attributes.DeliveryTime = SetAttrribute(ref _Attributes.DeliveryTime, value, "DeliveryTime");
      }
    }

    public double PiecesInPackage {
      get {
        CheckAttributes("PiecesInPackage");
        return _Attributes.PiecesInPackage;
      }
      set {
        _Attributes.PiecesInPackage = SetAttrribute(ref _Attributes.PiecesInPackage, value, "PiecesInPackage");
      }
    }

    public bool AlwaysSeparatePack {
      get {
        CheckAttributes("AlwaysSeparatePack");
        return _Attributes.AlwaysSeparatePack;
      }
      set {
        _Attributes.AlwaysSeparatePack = SetAttrribute(ref _Attributes.AlwaysSeparatePack, value, "AlwaysSeparatePack");
      }
    }

    public bool AllInOnePack {
      get {
        CheckAttributes("AllInOnePack");
        return _Attributes.AllInOnePack;
      }
      set {
        _Attributes.AllInOnePack = SetAttrribute(ref _Attributes.AllInOnePack, value, "AllInOnePack");
      }
    }

    [ExchangeAttrs(true)]
    public DateTime Date1 {
      get {
        CheckAttributes("Date1");
        return _Attributes.Date1;
      }
      set {
        _Attributes.Date1 = SetAttrribute(ref _Attributes.Date1, value, "Date1");
      }
    }

    [ExchangeAttrs(true)]
    public DateTime Date2 {
      get {
        CheckAttributes("Date2");
        return _Attributes.Date2;
      }
      set {
        _Attributes.Date2 = SetAttrribute(ref _Attributes.Date2, value, "Date2");
      }
    }

    [ExchangeAttrs(true)]
    public DateTime Date3 {
      get {
        CheckAttributes("Date3");
        return _Attributes.Date3;
      }
      set {
        _Attributes.Date3 = SetAttrribute(ref _Attributes.Date3, value, "Date3");
      }
    }

    [ExchangeAttrs(true)]
    public double Number1 {
      get {
        CheckAttributes("Number1");
        return _Attributes.Number1;
      }
      set {
        _Attributes.Number1 = SetAttrribute(ref _Attributes.Number1, value, "Number1");
      }
    }

    [ExchangeAttrs(true)]
    public double Number2 {
      get {
        CheckAttributes("Number2");
        return _Attributes.Number2;
      }
      set {
        _Attributes.Number2 = SetAttrribute(ref _Attributes.Number2, value, "Number2");
      }
    }

    [ExchangeAttrs(true)]
    public double Number3 {
      get {
        CheckAttributes("Number3");
        return _Attributes.Number3;
      }
      set {
        _Attributes.Number3 = SetAttrribute(ref _Attributes.Number3, value, "Number3");
      }
    }

    [ExchangeAttrs(true)]
    public double Number4 {
      get {
        CheckAttributes("Number4");
        return _Attributes.Number4;
      }
      set {
        _Attributes.Number4 = SetAttrribute(ref _Attributes.Number4, value, "Number4");
      }
    }

    [ExchangeAttrs(true)]
    public double Number5 {
      get {
        CheckAttributes("Number5");
        return _Attributes.Number5;
      }
      set {
        _Attributes.Number5 = SetAttrribute(ref _Attributes.Number5, value, "Number5");
      }
    }


    /// <summary>
    /// Product base language attributes.
    /// </summary>
    public ProductBaseLangAttrsCollection ProductBaseLangAttrs {
      // Never returns null unless the setter assigned null. Unlike LoadProductBaseLangAttrsAsync,
      // this getter does not call ReadItemsAsync itself.
      get {
        if (_ProductBaseLangAttrs == null)
          _ProductBaseLangAttrs = new ProductBaseLangAttrsCollectionForProductBase(_BusinessCore, "ProductBaseLangAttrs", this);
        return _ProductBaseLangAttrs;
      }
      set {
        _ProductBaseLangAttrs = value;
      }
    }

    public async System.Threading.Tasks.Task LoadProductBaseLangAttrsAsync() {
      // Reads items only when this call creates the collection; if the getter already created it,
      // nothing is read here.
      if (_ProductBaseLangAttrs == null) {
        _ProductBaseLangAttrs = new ProductBaseLangAttrsCollectionForProductBase(_BusinessCore, "ProductBaseLangAttrs", this);
        await _ProductBaseLangAttrs.ReadItemsAsync(0);
      }
    }



    public override void DisableRemovingFromCache(bool onlyInternals) {
      // Only records that already exist are passed on; records the lazy getters never created are
      // skipped.
      base.DisableRemovingFromCache(onlyInternals);
      if (_SelectedProductLangAttrs != null)
        _SelectedProductLangAttrs.DisableRemovingFromCache(false);
      if (_DefaultProductLangAttrs != null)
        _DefaultProductLangAttrs.DisableRemovingFromCache(false);
      if (_ProductBaseLangAttrs != null)
        _ProductBaseLangAttrs.DisableRemovingFromCache();
    }

    /// <summary>
    /// Save all innder objects and collections.
    /// </summary>
    /// <param name="CheckVersion"></param>
    protected override void SaveAttrs(bool CheckVersion) {
      // Order is base attributes, then the selected language record, then the collection. The
      // default language record is not saved here.
      base.SaveAttrs(CheckVersion);

      if (_SelectedProductLangAttrs != null)
        _SelectedProductLangAttrs.Save(CheckVersion);

      if (_ProductBaseLangAttrs != null) {
        // The preserve-languages pass runs before SaveCollection, so its ResetDeleted calls take
        // effect in this same save.
        if (_BusinessCore.SpecialProductImport != null && _BusinessCore.SpecialProductImport.PreserveLanguages != null) {
          importPreserveLanguages();
        }
        this.ProductBaseLangAttrs.SaveCollection();
      }

      // Cleared only after every save above has returned; if one throws, the flag stays set.
      _CatalogueNumberChanged = false;
    }

    protected override async System.Threading.Tasks.Task SaveAttrsAsync(bool CheckVersion) {
      await base.SaveAttrsAsync(CheckVersion);

      if (_SelectedProductLangAttrs != null)
        await _SelectedProductLangAttrs.SaveAsync(CheckVersion);

      if (_ProductBaseLangAttrs != null) {
        if (_BusinessCore.SpecialProductImport != null && _BusinessCore.SpecialProductImport.PreserveLanguages != null) {
          importPreserveLanguages();
        }
        await this.ProductBaseLangAttrs.SaveCollectionAsync(false);
      }

      _CatalogueNumberChanged = false;
    }


    protected override System.Collections.Concurrent.ConcurrentDictionary<string, bool> getWriteInPropertyTable() {
      return _canWriteInPropertyTable;
    }

    /// <summary>
    /// Register inner objects.
    /// </summary>
    protected override void RegisterInnerObjects() {
      base.RegisterInnerObjects();
      // Registers the field values as they are now; either field may still be null if its lazy
      // getter has not run yet.
      RegisterInnerObject(_SelectedProductLangAttrs);
      RegisterInnerCollection(_ProductBaseLangAttrs);
    }

    public bool AutoFriendlyNamesChanged {
      get {
        // True if the selected record, the default record, or any collection item reports a
        // change. The collection is scanned only when the first two are false, and the scan stops
        // at the first true item.
        bool autoFriendlyNameChanged = false;
        if (_SelectedProductLangAttrs != null) {
          autoFriendlyNameChanged = autoFriendlyNameChanged || _SelectedProductLangAttrs.AutoFriendlyNameChanged;
        }
        if (_DefaultProductLangAttrs != null) {
          autoFriendlyNameChanged = autoFriendlyNameChanged || _DefaultProductLangAttrs.AutoFriendlyNameChanged;
        }

        if (!autoFriendlyNameChanged && _ProductBaseLangAttrs != null) {
          for (int i = 0; i < _ProductBaseLangAttrs.Count; i++) {
            autoFriendlyNameChanged = autoFriendlyNameChanged || _ProductBaseLangAttrs[i].AutoFriendlyNameChanged;
            if (autoFriendlyNameChanged) {
              break;
            }
          }
        }

        return autoFriendlyNameChanged;
      }
    }

    public bool FriendlyNamesChanged {
      get {
        // Same order and short-circuit as AutoFriendlyNamesChanged, applied to the
        // FriendlyNameChanged flags.
        bool friendlyNameChanged = false;
        if (_SelectedProductLangAttrs != null) {
          friendlyNameChanged = friendlyNameChanged || _SelectedProductLangAttrs.FriendlyNameChanged;
        }
        if (_DefaultProductLangAttrs != null) {
          friendlyNameChanged = friendlyNameChanged || _DefaultProductLangAttrs.FriendlyNameChanged;
        }

        if (!friendlyNameChanged && _ProductBaseLangAttrs != null) {
          for (int i = 0; i < _ProductBaseLangAttrs.Count; i++) {
            friendlyNameChanged = friendlyNameChanged || _ProductBaseLangAttrs[i].FriendlyNameChanged;
            if (friendlyNameChanged) {
              break;
            }
          }
        }

        return friendlyNameChanged;
      }
    }

    /// <summary>
    /// Import specific languages.
    /// </summary>
    private void importPreserveLanguages() {
      // A product that is still INSERTED is left alone, and so is a deleted or force-deleted
      // product. Otherwise each force-deleted item whose language UniqueID appears in
      // PreserveLanguages is restored with ResetDeleted. Example: with PreserveLanguages {"X"}, a
      // force-deleted item for language "X" is restored and one for "Y" stays deleted. Items with
      // no Language stay deleted.
      if (SaveState == EnumSaveState.INSERTED)
        return;

      if (SaveState != EnumSaveState.DELETED && SaveState != EnumSaveState.FORCEDELETED) {
        foreach (ProductBaseLangAttrs langAttr in _ProductBaseLangAttrs)
        {
          bool found = false;
          if (langAttr.SaveState == EnumSaveState.FORCEDELETED && langAttr.Language != null) {
            foreach (string idLang in _BusinessCore.SpecialProductImport.PreserveLanguages) {
              if (langAttr.Language.UniqueID == idLang) {
                found = true;
                break;
              }
            }
          }

          if (found) {
            langAttr.ResetDeleted();
          }
        }
      }
    }

    protected override EnumSaveState GetPropertiesState() {
      // Any non-UNCHANGED state from the selected record or the collection turns the result into
      // UPDATED; otherwise the base result is kept. Example: base UNCHANGED and collection
      // INSERTED gives UPDATED.
      EnumSaveState tempResult = base.GetPropertiesState();
      tempResult = WriteSinglePropertyToSaveInfos(_SelectedProductLangAttrs, "SelectedProductLangAttrs") == EnumSaveState.UNCHANGED ? tempResult : EnumSaveState.UPDATED;
      tempResult = WriteCollectionToSaveInfos(_ProductBaseLangAttrs, "ProductBaseLangAttrs") == EnumSaveState.UNCHANGED ? tempResult : EnumSaveState.UPDATED;

      return tempResult;
    }

    /// <summary>
    /// Actual selected product lang attrs.
    /// </summary>
    public ProductBaseLangAttrs SelectedProductLangAttrs {
      get {
        // With no active language this returns null instead of resolving. The cached record is
        // reused while its IDLanguage matches, and a switch of active language triggers a new
        // resolution, which may still leave null.
        if (_BusinessCore.ActiveLanguage == null)
          return null;

        if (_SelectedProductLangAttrs == null || _SelectedProductLangAttrs.IDLanguage != _BusinessCore.ActiveLanguage.IDLanguage) {
          this.SetLangAttrs(_BusinessCore.ActiveLanguage);
        }
        return _SelectedProductLangAttrs;
      }
      internal set {
        _SelectedProductLangAttrs = value;
      }
    }

    /// <summary>
    /// Default product lang attrs.
    /// </summary>
    public ProductBaseLangAttrs DefaultProductLangAttrs {
      get {
        // Not rechecked against the current default language once set; a null result is resolved
        // again on the next get.
        if (_DefaultProductLangAttrs == null)
          this.SetDefaultLangAttrs(_BusinessCore.GetDefaultLanguage());
        return _DefaultProductLangAttrs;
      }
      internal set {
        _DefaultProductLangAttrs = value;
      }
    }

    /// <summary>
    /// Get product lang attrs.
    /// </summary>
    /// <param name="idlanguage"></param>
    /// <returns></returns>
    public ProductBaseLangAttrs GetLangAttrs(int idlanguage) {
      // Going through the getter creates the collection if needed. When the requested language has
      // no item, the default language's item is returned, and that may also be null.
      ProductBaseLangAttrs langAttrs = this.ProductBaseLangAttrs.FindValueByLanguage(idlanguage);

      // if lang attrs does not exist, return default lang attrs
      if (langAttrs == null) {
        langAttrs = this.ProductBaseLangAttrs.FindValueByLanguage(_BusinessCore.GetDefaultLanguageID());
      }
      return langAttrs;
    }

    /// <summary>
    /// Get product lang attrs.
    /// </summary>
    /// <param name="langCode"></param>
    /// <returns></returns>
    public ProductBaseLangAttrs GetLangAttrs(string langCode) {
      // Unlike the int overload, this one has no fallback to the default language.
      Language lang = _BusinessCore.GetLanguage(langCode);
      ProductBaseLangAttrs langAttrs = this.ProductBaseLangAttrs.FindValueByLanguage(lang.IDLanguage);

      return langAttrs;
    }

    /// <summary>
    /// Returns the common _SaveState of the whole collection and all its items:
    /// IF exists ProductBaseLangAttrs with SaveState != EnumSaveState.UNCHANGED, returns EnumSaveState.UPDATED
    /// ELSE returns EnumSaveState.UNCHANGED
    /// </summary>
    public EnumSaveState GetLangAttrsState() {
      // A collection that was never created counts as unchanged, and the check does not create it.
      if (_ProductBaseLangAttrs == null)
        return EnumSaveState.UNCHANGED;
      else
        return _ProductBaseLangAttrs.GetTotalSaveState();
    }

    /// <summary>
    /// Set lang attrs for specific language.
    /// </summary>
    /// <param name="language">Language.</param>
    private void SetLangAttrs(Language language) {
      if (_BusinessCore.ActiveLanguage != null) {
        if (_SelectedProductLangAttrs == null || _SelectedProductLangAttrs.IDLanguage != language.IDLanguage) {
          string currentPropertyName = this.GetThisPropertyName();
          // The property path is "SelectedProductLangAttrs" at top level or
          // "Parent.SelectedProductLangAttrs" when this object is nested. Preloaded object data
          // under that path is tried before any keyed load.
          currentPropertyName = currentPropertyName == string.Empty ? "SelectedProductLangAttrs" : currentPropertyName + ".SelectedProductLangAttrs";
          if (this.IsExistsPropertyObjectData(currentPropertyName)) {
            try {
              _SelectedProductLangAttrs = new ProductBaseLangAttrs(_BusinessCore, _ObjectData, currentPropertyName);
            }
            catch (EPrimaryKeyIsNull) {
              // EPrimaryKeyIsNull means the preloaded row held no language record.
              _SelectedProductLangAttrs = null;

              // the loaded data were for this language, so no lang attrs exist for it
              if (_ObjectDataLang != -1 && _ObjectDataLang == language.IDLanguage || _ObjectData.IDLanguage != -1 && _ObjectData.IDLanguage == language.IDLanguage) {
                return;
              }
            }
          }

          // Also reached when the preloaded record belonged to a different language.
          if ((_SelectedProductLangAttrs == null) || (_SelectedProductLangAttrs.IDLanguage != language.IDLanguage)) {
            try {
              // CreateNewIfNotExists is false, so an unsaved product or a missing row leaves null
              // here instead of creating a new record.
              _SelectedProductLangAttrs = new ProductBaseLangAttrs(_BusinessCore, this, language, false);
            }
            catch (EObjectNotInserted) {
              _SelectedProductLangAttrs = null; //Not assigned yet!
            }
            catch (EdbItmNotExists) {
              _SelectedProductLangAttrs = null; //Not assigned yet!
            }
          }
        }
      }
      else
        throw new EActiveLanguageNotSet();
    }


    /// <summary>
    /// Set default lang attrs for default language.
    /// </summary>
    /// <param name="language">Language.</param>
    private void SetDefaultLangAttrs(Language language) {
      // Example remark when the path is absent and the row is missing: "NOT Exists in ObjectData,
      // QueryName: Q, EdbItmNotExists when instantiating for languageID: 2, IDProductBase: 15".
      _defLangAttrsRemark = string.Empty;
      if (_BusinessCore.GetDefaultLanguage() != null) {
        if (_DefaultProductLangAttrs == null || _DefaultProductLangAttrs.IDLanguage != language.IDLanguage) {
          string currentPropertyName = this.GetThisPropertyName();
          currentPropertyName = currentPropertyName == string.Empty ? "DefaultProductBaseLangAttrs" : currentPropertyName + ".DefaultProductBaseLangAttrs";
          // Unlike SetLangAttrs, preloaded data that yields EPrimaryKeyIsNull ends with null and
          // no keyed load. The keyed load runs only when the path is absent.
          if (this.IsExistsPropertyObjectData(currentPropertyName)) {
            try {
              _defLangAttrsRemark += "Exists in ObjectData";
              _DefaultProductLangAttrs = new ProductBaseLangAttrs(_BusinessCore, _ObjectData, currentPropertyName);
            }
            catch (EPrimaryKeyIsNull) {
              _DefaultProductLangAttrs = null;
              _defLangAttrsRemark += ", EPrimaryKeyIsNull in ObjectData";
            }
          }
          else {
            try {
              _defLangAttrsRemark = _defLangAttrsRemark + "NOT Exists in ObjectData, QueryName: " + _ObjectData.QueryConfigName;
              _DefaultProductLangAttrs = new ProductBaseLangAttrs(_BusinessCore, this, language, false);
            }
            catch (EObjectNotInserted) {
              _defLangAttrsRemark += ", EObjectNotInserted when instantiating for languageID: " + language.IDLanguage + ", IDProductBase: " + this.IDProductBase;
              _DefaultProductLangAttrs = null; //Not assigned yet!
            }
            catch (EdbItmNotExists) {
              _DefaultProductLangAttrs = null; //Not assigned yet!
              _defLangAttrsRemark += ", EdbItmNotExists when instantiating for languageID: " + language.IDLanguage + ", IDProductBase: " + this.IDProductBase;
            }
          }
        }
      }
      else
        throw new EActiveLanguageNotSet();
    }


    /// <summary>
    /// Exposes the backing record to the base class.
    /// </summary>
    protected override MicroCore.BaseAttributes Attributes {
      get { return _Attributes; }
    }

    protected override MicroCore.BaseModule Get_Module() {
      return _BusinessCore.MicroCore.Catalogue.Products.ProductBase;
    }

    /// <summary>
    /// Refresh object and all its inner objects and collections.
    /// </summary>
    public override void Refresh() {
      base.Refresh();
      _CatalogueNumberChanged = false;
    }

    public override async System.Threading.Tasks.Task RefreshAsync() {
      await base.RefreshAsync();
      _CatalogueNumberChanged = false;
    }


    static string _primaryKeyLabelLower;
    /// <summary>
    /// The first non-empty result from the base class is cached in a static field shared by all
    /// instances. An empty or null result is not cached, so the base is asked again next time.
    /// </summary>
    protected override string GetPrimaryKeyLabelLower() {
      if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
        return _primaryKeyLabelLower;

      _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
      return _primaryKeyLabelLower;
    }

  }
}
