/*
 * Business object for one product base's attributes in one language: names, SEO fields,
 * descriptions, generic text slots and a disabled flag, keyed by language and product base. The
 * internal constructor either loads the record by those two keys or, on request, starts a new
 * record marked INSERTED. The FriendlyName setter records the earlier value, so
 * FriendlyNameChanged can compare against it. OldUrl values are reduced to a path starting with a
 * slash. Before any changed record is saved, automatic friendly names are generated when the
 * business core's manager is present and generation is not disabled.
 */
using System;
using System.Reflection;

using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer {
  /// <summary>
  /// Product base language attributes.
  /// </summary>
  public class ProductBaseLangAttrs : BaseBusinessObject, ISaveAsyncBusinessObject {
    /// <summary>
    /// Static, so every ProductBaseLangAttrs instance shares it; getWriteInPropertyTable returns
    /// it.
    /// </summary>
    private static System.Collections.Concurrent.ConcurrentDictionary<string, bool> _canWriteInPropertyTable = new System.Collections.Concurrent.ConcurrentDictionary<string, bool>();


    /// <summary>
    /// Backing record for all properties, exposed to the base class through Attributes.
    /// </summary>
    private MicroCore.Catalogue.Products.ProductBaseLangAttrsAttributes _Attributes = new MicroCore.Catalogue.Products.ProductBaseLangAttrsAttributes();

    /// <summary>
    /// Cached parent objects, filled by CreateNew or by the lazy ProductBase and Language getters.
    /// </summary>
    private ProductBase _ProductBase;
    private Language _Language;

    /// <summary>
    /// `_prevFriendlyName` holds the value from before the first effective FriendlyName set;
    /// `_friendlyNameSet` marks that the setter has been used.
    /// </summary>
    private string _prevFriendlyName;
    private bool _friendlyNameSet;


    /// <summary>
    /// Construct new product base lang attributes.
    /// </summary>
    /// <param name="inBusinessCore">Business core.</param>
    public ProductBaseLangAttrs(BusinessCore inBusinessCore, int PrimaryKey)
      : base(inBusinessCore, PrimaryKey) {
    }

    /// <summary>
    /// Construct new product base lang attributes.
    /// </summary>
    /// <param name="inBusinessCore">Business core.</param>
    public ProductBaseLangAttrs(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property)
      : base(inBusinessCore, Data, Property) {
    }

    /// <summary>
    /// Construct new product base lang attributes.
    /// </summary>
    /// <param name="inBusinessCore">Business core.</param>
    public ProductBaseLangAttrs(BusinessCore inBusinessCore, MicroCore.ObjectAttributes objAttrs)
      : base(inBusinessCore, objAttrs) {
    }


    /// <summary>
    /// Construct new product base lang attributes.
    /// </summary>
    /// <param name="inBusinessCore">Business core.</param>
    public ProductBaseLangAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
      : base(inBusinessCore, propertyInfos, KeyObjects) {
    }

    /// <summary>
    /// Construct new product base lang attributes.
    /// </summary>
    /// <param name="inBusinessCore">Business core.</param>
    public ProductBaseLangAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
      : base(inBusinessCore, propertyInfos, KeyObjects) {
    }

    /// <summary>
    /// Constructor for internal use only.
    /// </summary>
    /// <param name="inBusinessCore"></param>
    /// <param name="inProductBase"></param>
    /// <param name="inLanguage"></param>
    /// <param name="CreateNewIfNotExists"></param>
    internal ProductBaseLangAttrs(BusinessCore inBusinessCore, ProductBase inProductBase, Language inLanguage, bool CreateNewIfNotExists)
      : base(inBusinessCore) {
      // A null product or language throws ENullObject. When both IDs are set, the record is loaded
      // by foreign keys; if no row exists, a new record is created or EdbItmNotExists is rethrown,
      // depending on the flag. When either ID is int.MinValue (not yet stored), a new record is
      // created or EObjectNotInserted is thrown.
      if (inProductBase == null || inLanguage == null)
        throw new ENullObject();

      if ((inProductBase.IDProductBase != int.MinValue) && (inLanguage.IDLanguage != int.MinValue)) {
        // Names and values pair up by index, so the two arrays must stay in the same order.
        string[] names = new string[] { "intIDLanguage", "intIDProductBase" };
        object[] values = new object[] { inLanguage.IDLanguage, inProductBase.IDProductBase };
        try {
          LoadByForeignKeys(names, values);
        }
        catch (EdbItmNotExists ex) {
          if (CreateNewIfNotExists)
            CreateNew(inProductBase, inLanguage);
          else
            throw ex;
        }
      }
      else if (CreateNewIfNotExists)
        CreateNew(inProductBase, inLanguage);
      else
        throw new EObjectNotInserted();
    }


    /// <summary>
    /// Gets row identifier.
    /// </summary>
    public int IDRow {
      get { return _Attributes.IDRow; }
    }

    /// <summary>
    /// Gets or sets product name.
    /// </summary>
    public string Name {
      get {
        CheckAttributes("Name");
        return _Attributes.Name;
      }
      set {
        _Attributes.Name = SetAttrribute(ref _Attributes.Name, value, "Name");
      }
    }

    /// <summary>
    /// Gets or sets product name.
    /// </summary>
    public string EnhancedName {
      get {
        CheckAttributes("EnhancedName");
        return _Attributes.EnhancedName;
      }
      set {
        _Attributes.EnhancedName = SetAttrribute(ref _Attributes.EnhancedName, value, "EnhancedName");
      }
    }

    /// <summary>
    /// Gets or sets FriendlyUrl.
    /// </summary>
    public string FriendlyName {
      get {
        CheckAttributes("FriendlyName");
        return _Attributes.FriendlyName;
      }
      set {
        CheckAttributes("FriendlyName");
        // Captured only while the saved value is empty. Example: "a"→"b"→"c" keeps "a", so
        // FriendlyNameChanged compares "c" with "a" and is true; setting back to "a" makes it
        // false.
        if (string.IsNullOrEmpty(_prevFriendlyName)) {
          _prevFriendlyName = _Attributes.FriendlyName;
        }
        _friendlyNameSet = true;

        _Attributes.FriendlyName = SetAttrribute(ref _Attributes.FriendlyName, value, "FriendlyName");
      }
    }

    /// <summary>
    /// Gets or sets FriendlyUrl.
    /// </summary>
    public string AutoFriendlyName {
      get {
        CheckAttributes("AutoFriendlyName");
        return _Attributes.AutoFriendlyName;
      }
      set {
        _Attributes.AutoFriendlyName = SetAttrribute(ref _Attributes.AutoFriendlyName, value);
      }
    }

    public string OldUrl {
      get {
        CheckAttributes("OldUrl");
        return _Attributes.OldUrl;
      }
      set {
        // Stored in normalised form, so reading OldUrl back may differ from what was assigned.
        var url = getUrlPath(value);
        _Attributes.OldUrl = SetAttrribute(ref _Attributes.OldUrl, url, "OldUrl");
      }
    }

    private string getUrlPath(string url) {
      // Null or empty is returned unchanged. Text that is not a well-formed URI, or is relative,
      // gets a leading slash: "old/page" becomes "/old/page". For an absolute URI only
      // PathAndQuery is kept, so the scheme, host and fragment are dropped. A root-only path gives
      // an empty string.
      if (string.IsNullOrEmpty(url))
        return url;


      if (!Uri.IsWellFormedUriString(url, UriKind.RelativeOrAbsolute))
        return ensureFirstSlash(url);


      Uri uri = new Uri(url, UriKind.RelativeOrAbsolute);
      if (!uri.IsAbsoluteUri) {
        return ensureFirstSlash(url);
      }


      string pathAndQuery = uri.PathAndQuery;
      if (pathAndQuery == "/")
        return string.Empty;


      pathAndQuery = ensureFirstSlash(pathAndQuery);
      return pathAndQuery;
    }


    private static string ensureFirstSlash(string url) {
      string retUrl = url;
      // "/" becomes empty, text without a leading slash gets one ("abc" → "/abc"), and null or
      // empty passes through unchanged.
      if (retUrl == "/") {
        return string.Empty;
      }

      if (!string.IsNullOrEmpty(retUrl) && !retUrl.StartsWith("/")) {
        retUrl = "/" + retUrl;
      }
      return retUrl;
    }

    /// <summary>
    /// Gets or sets product page title.
    /// </summary>
    public string Title {
      get {
        CheckAttributes("Title");
        return _Attributes.Title;
      }
      set {
        _Attributes.Title =
            SetAttrribute(ref _Attributes.Title, value, "Title");
      }
    }

    /// <summary>
    /// Gets or sets product page description.
    /// </summary>
    public string PageDescription {
      get {
        CheckAttributes("PageDescription");
        return _Attributes.PageDescription;
      }
      set {
        _Attributes.PageDescription =
            SetAttrribute(ref _Attributes.PageDescription, value, "PageDescription");
      }
    }

    /// <summary>
    /// Gets or sets product page keywords.
    /// </summary>
    public string Keywords {
      get {
        CheckAttributes("Keywords");
        return _Attributes.Keywords;
      }
      set {
        string keywords = value;
        _Attributes.Keywords = SetAttrribute(ref _Attributes.Keywords, keywords, "Keywords");
      }
    }

    /// <summary>
    /// Gets or sets product description.
    /// </summary>
    public string Description {
      get {
        CheckAttributes("Description");
        return _Attributes.Description;
      }
      set {
        _Attributes.Description =
            SetAttrribute(ref _Attributes.Description, value, "Description");
      }
    }


    /// <summary>
    /// Gets or sets product description.
    /// </summary>
    public string EnhancedDescription {
      get {
        CheckAttributes("EnhancedDescription");
        return _Attributes.EnhancedDescription;
      }
      set {
        _Attributes.EnhancedDescription =
            SetAttrribute(ref _Attributes.EnhancedDescription, value, "EnhancedDescription");
      }
    }

    /// <summary>
    /// Gets or sets a flag indicating if these language attributes are disabled.
    /// </summary>
    [ExchangeAttrs(true)]
    public bool Disabled {
      get { CheckAttributes("Disabled"); return _Attributes.Disabled; }
      set { _Attributes.Disabled = SetAttrribute(ref _Attributes.Disabled, value); }
    }


    /// <summary>
    /// Returns language identifier.
    /// </summary>
    public int IDLanguage {
      get {
        CheckAttributes("IDLanguage");
        return _Attributes.IDLanguage;
      }
    }

    /// <summary>
    /// Returns product base identifier.
    /// </summary>
    public int IDProductBase {
      get {
        CheckAttributes("IDProductBase");
        return _Attributes.IDProductBase;
      }
    }

    /// <summary>
    /// Text 1
    /// </summary>
    public string Text1 {
      get {
        CheckAttributes("Text1"); return _Attributes.Text1;
      }
      set { _Attributes.Text1 = SetAttrribute(ref _Attributes.Text1, value, "Text1"); }
    }

    /// <summary>
    /// Text 6
    /// </summary>
    public string Text6 {
      get {
        CheckAttributes("Text6"); return _Attributes.Text6;
      }
      set { _Attributes.Text6 = SetAttrribute(ref _Attributes.Text6, value, "Text6"); }
    }

    /// <summary>
    /// Text 7
    /// </summary>
    public string Text7 {
      get {
        CheckAttributes("Text7"); return _Attributes.Text7;
      }
      set { _Attributes.Text7 = SetAttrribute(ref _Attributes.Text7, value, "Text7"); }
    }

    /// <summary>
    /// Text 8
    /// </summary>
    public string Text8 {
      get {
        CheckAttributes("Text8"); return _Attributes.Text8;
      }
      set { _Attributes.Text8 = SetAttrribute(ref _Attributes.Text8, value, "Text8"); }
    }

    /// <summary>
    /// Text 9
    /// </summary>
    public string Text9 {
      get {
        CheckAttributes("Text9"); return _Attributes.Text9;
      }
      set { _Attributes.Text9 = SetAttrribute(ref _Attributes.Text9, value, "Text9"); }
    }

    /// <summary>
    /// Text 10
    /// </summary>
    public string Text10 {
      get {
        CheckAttributes("Text10"); return _Attributes.Text10;
      }
      set { _Attributes.Text10 = SetAttrribute(ref _Attributes.Text10, value, "Text10"); }
    }

    /// <summary>
    /// Text 2
    /// </summary>
    public string Text2 {
      get {
        CheckAttributes("Text2"); return _Attributes.Text2;
      }
      set { _Attributes.Text2 = SetAttrribute(ref _Attributes.Text2, value, "Text2"); }
    }

    /// <summary>
    /// Text 3
    /// </summary>
    public string Text3 {
      get {
        CheckAttributes("Text3"); return _Attributes.Text3;
      }
      set { _Attributes.Text3 = SetAttrribute(ref _Attributes.Text3, value, "Text3"); }
    }

    /// <summary>
    /// Text 4
    /// </summary>
    public string Text4 {
      get {
        CheckAttributes("Text4"); return _Attributes.Text4;
      }
      set { _Attributes.Text4 = SetAttrribute(ref _Attributes.Text4, value, "Text4"); }
    }

    /// <summary>
    /// Text 5
    /// </summary>
    public string Text5 {
      get {
        CheckAttributes("Text5"); return _Attributes.Text5;
      }
      set { _Attributes.Text5 = SetAttrribute(ref _Attributes.Text5, value, "Text5"); }
    }

    public ProductBase ProductBase {
      // The getter resolves and caches the product through GetPropertyValue using IDProductBase.
      get { return _ProductBase = (ProductBase)GetPropertyValue("ProductBase", _ProductBase, IDProductBase); }
      set {
        // The product can be assigned only while IDProductBase is still int.MinValue; once it is
        // set, later assignments are ignored without error.
        if (_Attributes.IDProductBase == int.MinValue)
          _ProductBase = (ProductBase)SetProperty(_ProductBase, value, ref _Attributes.IDProductBase, value != null ? value.IDProductBase : int.MinValue);
      }
    }

    public Language Language {
      get { return _Language = (Language)GetPropertyValue("Language", _Language, IDLanguage); }
      set {
        // Same rule as ProductBase: only settable while IDLanguage is unset, and later assignments
        // are ignored.
        if (_Attributes.IDLanguage == int.MinValue)
          _Language = (Language)SetProperty(_Language, value, ref _Attributes.IDLanguage, value != null ? value.IDLanguage : int.MinValue);
      }
    }


    protected override MicroCore.BaseAttributes Attributes {
      get { return _Attributes; }
    }

    protected override MicroCore.BaseModule Get_Module() {
      return _BusinessCore.MicroCore.Bases.BaseModule;
    }

    static string _primaryKeyLabelLower;
    protected override string GetPrimaryKeyLabelLower() {
      // Caches the first non-empty base result in a static field; an empty result is not cached.
      if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
        return _primaryKeyLabelLower;

      _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
      return _primaryKeyLabelLower;
    }

    /// <summary>
    /// ProductBase.AutoFriendlyNamesChanged reads this flag.
    /// </summary>
    public bool AutoFriendlyNameChanged { get; set; }

    /// <summary>
    /// flag vyjadrujici, zda doslo ke zmene FriendlyUrl
    /// </summary>
    public bool FriendlyNameChanged {
      // False until the setter is first used, because the saved previous value starts as null.
      get { return _friendlyNameSet && this.FriendlyName != _prevFriendlyName; }
    }

    /// <summary>
    /// Used only by the internal constructor. It fills both foreign keys from the given objects and
    /// marks the record INSERTED, so a later save inserts it.
    /// </summary>
    private void CreateNew(ProductBase inProductBase, Language inLanguage) {
      _Language = inLanguage;
      _ProductBase = inProductBase;
      _Attributes.IDLanguage = inLanguage.IDLanguage;
      _Attributes.IDProductBase = _ProductBase.IDProductBase;
      _SaveState = EnumSaveState.INSERTED;
    }

    protected override void SaveAttrs(bool CheckVersion) {
      // Automatic friendly names are generated before the base save, so they are written in the
      // same save. This happens only when the record has changes, a FriendlyUrlManager exists and
      // generation is not disabled.
      if (this.SaveState != EnumSaveState.UNCHANGED) {
        if (_BusinessCore.FriendlyUrlManager != null && !_BusinessCore.GenerateAutoFriendlyNameDisabled) {
          _BusinessCore.FriendlyUrlManager.GenerateAutoFriendlyNames(this);
        }
      }

      base.SaveAttrs(CheckVersion);
    }

    protected override async System.Threading.Tasks.Task SaveAttrsAsync(bool CheckVersion) {
      // Same rule as SaveAttrs; generation itself runs synchronously before the awaited base save.
      if (this.SaveState != EnumSaveState.UNCHANGED) {
        if (_BusinessCore.FriendlyUrlManager != null && !_BusinessCore.GenerateAutoFriendlyNameDisabled) {
          _BusinessCore.FriendlyUrlManager.GenerateAutoFriendlyNames(this);
        }
      }

      await base.SaveAttrsAsync(CheckVersion);
    }

    protected override System.Collections.Concurrent.ConcurrentDictionary<string, bool> getWriteInPropertyTable() {
      return _canWriteInPropertyTable;
    }

    public bool GetIsEmpty() {
      // CheckAttributes runs before the emptiness test on the backing record.
      CheckAttributes();
      return _Attributes.IsEmpty();
    }
  }
}
