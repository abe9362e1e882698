/*
 * Holds one node of the catalogue level tree (root, department, categorization or category) as a
 * business object. Scalar values live in one LevelAttributes record. Related collections, the
 * parent level and the language attributes are created lazily and cached in fields on first
 * access. Language texts read the active language's attributes first, then the default language's.
 * SaveAttrs writes the base record first, then every child collection that was loaded, then asks a
 * file remover to delete pictures replaced since the last save. Path and full-name helpers walk
 * ParentLevels and memoise results in the shared BusinessCore Container.
 */
using System;
using System.Collections.Specialized;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.Configuration;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.FileRemoving;
using static Quaretix.InShop.BusinessLayer.XmlFeedSettings;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Levels;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.BusinessLayer {
  /// <summary>
  /// An instance is either loaded (by primary key, object data, attribute set, external ID, or as
  /// the root) or new. A new child takes its Type from its parent in the parent constructor and
  /// again in CreateSubLevel.
  /// </summary>
  public class Level : Quaretix.InShop.BusinessLayer.ISObjectBase, ILanguageDependant {
    /// <summary>
    /// Every scalar column lives in this one record. The Attributes override hands it to the base
    /// class, and the property setters write their fields through SetAttrribute.
    /// </summary>
    private LevelAttributes _Attributes = new LevelAttributes ();
    /// <summary>
    /// Filled by the constructor that takes a parent, by the ParentLevel setter, or lazily by the
    /// ParentLevel getter.
    /// </summary>
    private Level _ParentLevel = null;
    private LevelCollection _ChildLevels = null;

    /// <summary>
    /// These collection fields stay null until their property is first read. SaveAttrs and
    /// GetPropertiesState skip a null field, so a collection that was never read costs no query and
    /// is never saved.
    /// </summary>
    private SearchingPropertyForLevelCollection _SearchingPropertyForLevels = null;
    private ProductSaveRuleCollectionForLevel _ProductSaveRules = null;
    private PropertyKindInLevelCollection _PropertyKinds = null;
    private PropertyInLevelCollection _PropertiesForLevel = null;
    private LevelLangAttrsCollection _LevelLangAttrs = null;
    /// <summary>
    /// Attributes for the active language. SelectedLevelLangAttrs replaces them when the active
    /// language's ID no longer matches. The field stays null when no row exists for that language.
    /// </summary>
    private LevelLangAttrs _SelectedLevelLangAttrs = null;
    /// <summary>
    /// Attributes for the default language. They are loaded on first read and never compared again,
    /// so a change of default language is not picked up by an existing instance.
    /// </summary>
    private LevelLangAttrs _DefaultLevelLangAttrs = null;
    private LevelDiscountCollection _LevelDiscounts = null;
    private InlevelsCollection _Inlevels = null;
    private InlevelsCollection _InlevelsAll = null;
    private PropertyGroup _PropertyGroup = null;
    private SearchProductCollection _SearchProducts = null;
    private SearchSelectedProductCollection _SearchSelectedProducts = null;
    /// <summary>
    /// Static lock object that is held while _childLevelsOptimizationEnabled is written.
    /// </summary>
    private static object _optLocker = new object();

    /// <summary>
    /// Picture property names are compared against the lower-cased Property argument. The banners
    /// value is only a prefix: full names look like "Banners-en", as built in GetPictureInfos, with
    /// the language code after the dash.
    /// </summary>
    private const string PICTURES_PROPERTY = "pictures";
    private const string THUMBS_PROPERTY = "thumbs";
    private const string BANNERS_PROPERTY = "banners";
    /// <summary>
    /// Static tri-state cache: null means the setting has not been read yet. Once set, it applies
    /// to every Level in the process for its lifetime.
    /// </summary>
    private static bool? _childLevelsOptimizationEnabled = null;

    /// <summary>
    /// Reads the record directly without CheckAttributes, unlike the other attribute getters.
    /// </summary>
    public int IDLevel {
      get {
        return _Attributes.IDLevel;
      }
    }

    /// <summary>
    /// Holds an EnumLevelType value as a short. The rest of the class compares it to EnumLevelType
    /// members cast to short or int.
    /// </summary>
    [ExchangeAttrs(true)]
    public short Type {
      get {
        CheckAttributes("Type");
        return _Attributes.Type;
      }
      set {
        _Attributes.Type = SetAttrribute(ref _Attributes.Type, value, "Type");
      }
    }

    [ExchangeAttrs(true)]
    public int Ordering {
      get {
        CheckAttributes("Ordering");
        return _Attributes.Ordering;
      }
      set {
        _Attributes.Ordering = SetAttrribute(ref _Attributes.Ordering, value, "Ordering");
      }
    }

    [ExchangeAttrs(true)]
    public string Thumbnail {
      get {
        CheckAttributes("Thumbnail");
        return _Attributes.Thumbnail;
      }
      // When the value changes, the old non-empty name is kept in PrevThumbnail so SaveAttrs can
      // remove the replaced file later. For example, "a.jpg" → "b.jpg" leaves PrevThumbnail =
      // "a.jpg". Clearing the thumbnail also clears IDThumbnail.
      set {
        CheckAttributes("Thumbnail");
        string oldValue = _Attributes.Thumbnail;
        _Attributes.Thumbnail = SetAttrribute(ref _Attributes.Thumbnail, value, "Thumbnail");
        // This assignment goes through the IDThumbnail setter, so a non-empty old ID is also
        // recorded in PrevIDThumbnail.
        if (string.IsNullOrEmpty(_Attributes.Thumbnail))
          IDThumbnail = string.Empty;
        if (!string.IsNullOrEmpty(oldValue) && oldValue != value)
          PrevThumbnail=oldValue;
      }
    }

    public string IDThumbnail {
      get {
        CheckAttributes("IDThumbnail");
        return _Attributes.IDThumbnail;
      }
      // Unlike the Thumbnail setter, this compares the old ID with the stored value after
      // SetAttrribute, not with the incoming value.
      set {
        CheckAttributes("IDThumbnail");
        string oldValue = _Attributes.IDThumbnail;
        _Attributes.IDThumbnail = SetAttrribute(ref _Attributes.IDThumbnail, value, "IDThumbnail");
        if (!string.IsNullOrEmpty(oldValue) && oldValue != _Attributes.IDThumbnail)
          PrevIDThumbnail = oldValue;
      }
    }

    [ExchangeAttrs(true)]
    public string Picture {
      get {
        CheckAttributes("Picture");
        return _Attributes.Picture;
      }
      // Works like the Thumbnail setter: clearing Picture clears IDPicture (which records
      // PrevIDPicture), and a non-empty replaced name goes to PrevPicture.
      set {
        CheckAttributes("Picture");
        string oldValue = _Attributes.Picture;
        _Attributes.Picture = SetAttrribute(ref _Attributes.Picture, value, "Picture");
        if (string.IsNullOrEmpty(_Attributes.Picture))
          IDPicture = string.Empty;
        if (oldValue != value && oldValue != null && oldValue != String.Empty)
        {
          PrevPicture = oldValue;
        }
      }
    }
    public string IDPicture {
      get {
        CheckAttributes("IDPicture");
        return _Attributes.IDPicture;
      }
      set {
        CheckAttributes("IDPicture");
        string oldValue = _Attributes.IDPicture;
        _Attributes.IDPicture = SetAttrribute(ref _Attributes.IDPicture, value, "IDPicture");
        if (!string.IsNullOrEmpty(oldValue) && oldValue != _Attributes.IDPicture)
          PrevIDPicture = oldValue;
      }
    }
    /// <summary>
    /// Read-only here. ResetAutoThumbnail and ResetAutoPicture clear these columns directly in the
    /// database.
    /// </summary>
    [ExchangeAttrs(true)]
    public string AutoThumbnail {
      get {
        CheckAttributes("AutoThumbnail");
        return _Attributes.AutoThumbnail;
      }
    }
    [ExchangeAttrs(true)]
    public string AutoPicture {
      get {
        CheckAttributes("AutoPicture");
        return _Attributes.AutoPicture;
      }
    }
    [ExchangeAttrs(true)]
    public bool ShowLeafProducts {
      get {
        CheckAttributes("ShowLeafProducts");
        return _Attributes.ShowLeafProducts;
      }
      set {
        _Attributes.ShowLeafProducts = SetAttrribute(ref _Attributes.ShowLeafProducts, value, "ShowLeafProducts");
      }
    }
    [ExchangeAttrs(true)]
    public bool Hidden {
      get {
        CheckAttributes("Hidden");
        return _Attributes.Hidden;
      }
      set {
        _Attributes.Hidden = SetAttrribute(ref _Attributes.Hidden, value, "Hidden");
      }
    }

    /// <summary>
    /// Recursive: a level is hidden when its own flag is set or any ancestor's flag is set. For
    /// example, a category under a hidden department returns true. A level without a parent returns
    /// only its own flag.
    /// </summary>
    public bool IsHidden() { 
      if (Hidden) return true;
      else if (ParentLevel != null) {
        return ParentLevel.IsHidden();
      } else return false;
    }

    [ExchangeAttrs(true)]
    public bool SaleForbidden {
      get {
        CheckAttributes("SaleForbidden");
        return _Attributes.SaleForbidden;
      }
      set {
        _Attributes.SaleForbidden = SetAttrribute(ref _Attributes.SaleForbidden, value, "SaleForbidden");
      }
    }

    /// <summary>
    /// Same recursive OR as IsHidden, applied to SaleForbidden up through every ancestor.
    /// </summary>
    public bool IsSaleForbidden {
      get {
        return SaleForbidden || (ParentLevel != null && ParentLevel.IsSaleForbidden);
      }
    }

    /// <summary>
    /// Read-only. The parent ID changes only through the ParentLevel setter, which writes
    /// _Attributes.IDParentLevel through SetProperty.
    /// </summary>
    public int IDParentLevel {
      get {
        CheckAttributes("IDParentLevel");
        return _Attributes.IDParentLevel;
      }
    }
    public int IDPropertyGroup {
      get {
        CheckAttributes("IDPropertyGroup");
        return _Attributes.IDPropertyGroup;
      }
    }
    /// <summary>
    /// Date1–Date3 and Number1–Number3 are generic slots that are exchanged like the other
    /// attributes. The class only stores and returns them.
    /// </summary>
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

    /// <summary>
    /// Returns true when askedParentID is this level's own ID, its parent's ID, or any farther
    /// ancestor's ID, so a level counts as a child of itself. For the chain 1 ← 5 ← 9, level 9
    /// asked about 1 checks its parent 5, whose IDParentLevel is 1, and returns true.
    /// </summary>
    public bool IsChildOfLevel(int askedParentID) {
      if (this.IDLevel == askedParentID || this.IDParentLevel == askedParentID)
        return true;
      Level level = ParentLevel;
      while (level != null) {
        if (level.IsChildOfLevel(askedParentID))
          return true;
        else
          level = level.ParentLevel;
      }
      return false;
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
    /// <summary>
    /// Cached in _PropertyGroup and resolved by GetPropertyValue from IDPropertyGroup. Assigning
    /// null stores int.MinValue as the group ID.
    /// </summary>
    public PropertyGroup PropertyGroup {
      get {
        return _PropertyGroup = (PropertyGroup)GetPropertyValue("PropertyGroup", _PropertyGroup, IDPropertyGroup);
      }
      set {
        _PropertyGroup = (PropertyGroup) SetProperty(_PropertyGroup, value, ref _Attributes.IDPropertyGroup, (value != null ? value.IDPropertyGroup : int.MinValue), "PropertyGroup");
      }
    }

    /// <summary>
    /// The parent is resolved lazily and cached. The setter stores int.MinValue as the parent ID
    /// when null is assigned.
    /// </summary>
    [ExchangeAttrs(true)]
    public Level ParentLevel {
      get {
        if (_ParentLevel == null && IDParentLevel > 0) {
          // In server mode the parent comes from BusinessCore.GetLevel, except during an exchange
          // that is not an XML feed. A root (IDParentLevel <= 0) skips this branch. If the branch
          // is skipped or yields null, GetPropertyValue is tried next.
          if ((_BusinessCore.ServerMode) && (!_BusinessCore.ForExchange || _BusinessCore.XmlFeedMode)) {
            _ParentLevel = _BusinessCore.GetLevel(IDParentLevel, true);
          }
        }
        if (_ParentLevel == null)
          _ParentLevel = (Level)GetPropertyValue("ParentLevel", _ParentLevel, IDParentLevel);
        return _ParentLevel;
      }
      set {
        _ParentLevel = (Level)SetProperty(_ParentLevel, value, ref _Attributes.IDParentLevel, (value != null ? value.IDLevel : int.MinValue), "ParentLevel");
      }
    }

    /// <summary>
    /// The "SubLevels" collection, owned by this level. It is created once per instance and reused
    /// by CreateSubLevel, GetChildLevels and CloneItem.
    /// </summary>
    public LevelCollection ChildLevels {
      get {
        if (_ChildLevels == null) {
          _ChildLevels = new LevelCollection(this._BusinessCore, "SubLevels", this);
        }
        return _ChildLevels;
      }
    }

    /// <summary>
    /// indikuje, zda level obsahuje childLevely
    /// </summary>
    public bool HasChildLevels {
      // Uses the SubLevelsCount value that came with the row when it is an int, which avoids a
      // query. Otherwise it counts ChildLevels, which loads the whole child collection.
      get {
        object second = GetConstraintValue("SubLevelsCount");
        if (second != null && second is int)
          return ((int)second) > 0;
        else
          return ChildLevels.Count>0;
      }
    }

    /// <summary>
    /// Reads the app setting once per process. "1" or "true" (case-insensitive) enables the
    /// optimisation. "0" or "false" disables it. A missing or any other value disables it. The
    /// result is cached in the static field, so changing the setting needs a restart.
    /// </summary>
    private bool getChildLevelsOptimizationEnabled() { 
      if (_childLevelsOptimizationEnabled.HasValue)
        return _childLevelsOptimizationEnabled.Value;
      var val = WebConfigurationManager.AppSettings["LevelList.ChildLevels.Optimize"];
      lock(_optLocker) {
        if (!string.IsNullOrEmpty(val)) {
          if (val == "1" || val.ToLower() == "true") {
            _childLevelsOptimizationEnabled = true;
            return true;
          }
          else if (val == "0" || val.ToLower() == "false") {
            _childLevelsOptimizationEnabled = false;
            return false;
          }
        }
        _childLevelsOptimizationEnabled = false;
      }
      return false;
    }

    /// <summary>
    /// Returns the child levels by one of three routes. A SubLevelsCount of 0 gives an empty,
    /// manually filled collection with no query. If the level belongs to a LevelCollection and the
    /// optimisation setting is on, the owning collection answers. Otherwise a full-data view of
    /// ChildLevels is returned, optionally reshaped by onSetConstraints.
    /// </summary>
    public LevelCollection GetChildLevels(bool showhidden, bool showempty, string wherecond, string levelordering, SetLevelCollectionConstraintsDelegate onSetConstraints) {
      LevelCollection result = null;
      // Only an int value of exactly 0 short-circuits. A missing constraint or a positive count
      // falls through to a real query.
      var second = GetConstraintValue("SubLevelsCount");
      if (second != null && second is int && ((int)second) == 0) {
        result = new LevelCollection(this._BusinessCore, "EmptyChildLevels", this);
        result.ManuallyFilled= true;
        return result;
      }
      // On this route the filter arguments and the delegate are passed on unchanged to the owning
      // collection, which applies them itself.
      if (this.ParentCollection != null && this.ParentCollection is LevelCollection) {
        var optimButtons = getChildLevelsOptimizationEnabled();
        if (optimButtons) { 
          var lvlParent = this.ParentCollection as LevelCollection;
          result = lvlParent.GetChildLevels(this, showhidden, showempty, wherecond, levelordering, onSetConstraints);
          return result;
        }
      }
      // Requests full attribute data for the child rows, whereas AllChildLevelsTable asks for
      // short data. With onSetConstraints null, showhidden, showempty, wherecond and levelordering
      // have no effect on this route.
      ChildLevels.OnlyShortDataRequired = false;
      result = ChildLevels.GetView() as LevelCollection;
      if (onSetConstraints != null) 
        result = onSetConstraints(result, showhidden, showempty, wherecond, levelordering);
      return result; 
    }


    public SearchingPropertyForLevelCollection SearchingPropertiesForLevel {
      get {
        if (_SearchingPropertyForLevels == null) _SearchingPropertyForLevels = new SearchingPropertyForLevelCollection(_BusinessCore, "SearchingPropertyForLevel", this);
        return _SearchingPropertyForLevels;
      }
    }

    [ExchangeAttrs(true, "Level")]
    public PropertyKindInLevelCollection PropertyKinds {
      get {
        if (_PropertyKinds == null) _PropertyKinds = new PropertyKindInLevelCollectionForLevel(_BusinessCore, "PropertyKindsForLevel", this);
        return _PropertyKinds;
      }
    }
    [ExchangeAttrs(true, "Level")]
    public PropertyInLevelCollection PropertiesForLevel {
      get {
        if (_PropertiesForLevel == null) _PropertiesForLevel = new PropertyInLevelCollectionForLevel(_BusinessCore, "PropertiesForLevel", this);
        return _PropertiesForLevel;
      }
    }
    /// <summary>
    /// Creates the language-attribute collection once, filtered so only rows whose SELECTEDLEVELID
    /// equals this level's ID are loaded. The filter value is fixed at creation, so it uses
    /// whatever IDLevel the instance has at that moment.
    /// </summary>
    [ExchangeAttrs(true, "Level")]
    public LevelLangAttrsCollection LevelLangAttrs {
      get {
        if (_LevelLangAttrs == null) {
          _LevelLangAttrs = new LevelLangAttrsCollection(_BusinessCore, "LangAttrsForLevel", this);
          // The constraint is looked up by name in the business configuration; its column mapping
          // lives there, not in this class.
          Quaretix.InShop.BusinessLayer.DynSql.WhereFilterValue filterValue = _LevelLangAttrs.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.Constraints["SELECTEDLEVELID"]);
          filterValue.Value = this.IDLevel;
          filterValue.CompareOperator = EnumCompareOperator.EQUAL;
        }
        return _LevelLangAttrs;
      }
    }

    /// <summary>
    /// Discounts and the two inlevel collections follow the same lazy pattern, each with its own
    /// query name. None of them is saved by SaveAttrs.
    /// </summary>
    public LevelDiscountCollection Discounts {
      get {
        if (_LevelDiscounts == null) _LevelDiscounts = new LevelDiscountCollection(_BusinessCore, "LevelDiscounts", this);
        return _LevelDiscounts;
      }
    }
    public InlevelsCollection Inlevels {
      get {
        if (_Inlevels == null) _Inlevels = new InlevelsCollectionForLevel(_BusinessCore, "InlevelsForLevel", this);
        return _Inlevels;
      }
    }
    public InlevelsCollection InlevelsAll {
      get {
        if (_InlevelsAll == null) _InlevelsAll = new InlevelsCollectionForLevelAll(_BusinessCore, "InlevelsForLevelAll", this);
        return _InlevelsAll;
      }
    }

    /// <summary>
    /// Pattern shared by every language text: read from the active-language attributes when they
    /// exist, else from the default-language ones, else return null. An empty value in the active
    /// language is returned as is and does not fall back to the default.
    /// </summary>
    public string Name {
      get {
        if (SelectedLevelLangAttrs != null) {
          return SelectedLevelLangAttrs.Name;
        } else if (DefaultLevelLangAttrs != null) {
          return DefaultLevelLangAttrs.Name;
        } else {
          return null;
        }
      }
      // Writing never goes to the default language. If the active language has no attributes,
      // AddNewLanguageAttrs creates or reuses a row for it first.
      set {
        if (SelectedLevelLangAttrs == null)
          _SelectedLevelLangAttrs = (LevelLangAttrs)AddNewLanguageAttrs(_BusinessCore.ActiveLanguage);

        SelectedLevelLangAttrs.Name = value;
      }
    }

    public string NameInDefLang{
      get {
        if (DefaultLevelLangAttrs != null) {
          return DefaultLevelLangAttrs.Name;
        } else {
          return null;
        }
      } 
    }

    /// <summary>
    /// Gets the name without building language objects when possible. If active-language attributes
    /// are already loaded, their non-empty Name is used. Otherwise the flat columns in the row data
    /// are read; any null along the way falls back to the Name property.
    /// </summary>
    public string ReadName() { 
      if (_SelectedLevelLangAttrs != null) {
        if (!string.IsNullOrEmpty(_SelectedLevelLangAttrs.Name))
          return _SelectedLevelLangAttrs.Name;
        else
          return this.Name;
      }
      else { 
        // Accepted only if the row's language column matches the active language; otherwise
        // readLangAttr returns null and Name is used.
        var item=readLangAttr("levellangattrs_strname", true);
        if (item == null)
          return this.Name;
        else {
          // An empty string means the column was DBNull. The default-language column is tried
          // next, then the other default column. For example, DBNull → "" → "Shoes" returns
          // "Shoes". If the default column is DBNull too, "" is returned, because only null
          // triggers the last attempt.
          if (item == string.Empty) {
            item = readLangAttr("defaultlevellangattrs_strname", false);
            if (item == null)
              item = readLangAttr("deflangattrs_strname", false);
            if (item == null)
              return this.Name;
          }
          return item;
        }
      }
    }

    /// <summary>
    /// Looks up the column index by name in ColumnMapping and reads the row value. A string comes
    /// back as is (after the optional language check). DBNull gives an empty string. A missing
    /// column, a non-int mapping or any other value type gives null.
    /// </summary>
    private string readLangAttr(string fieldName, bool checkLanguage) {
      if (_ObjectData != null && _ObjectData.ColumnMapping != null && _ObjectData.ColumnMapping.Count > 0) {
        try {
          // A missing key throws KeyNotFoundException here, which the catch below turns into null.
          var objX = _ObjectData.ColumnMapping[fieldName];
          if (objX != null && objX is int) {
            int index = objX;
            var item = _ObjectData[index];
            if (item != null) {
              if (item is string) {
                if (checkLanguage) {
                  // A language ID of -1 means the language column was missing or not an int; that
                  // is treated as a mismatch.
                  int langID = readLangAttrLangID(fieldName);
                  if (langID == -1 || langID != _BusinessCore.ActiveLanguage.IDLanguage)
                    return null;
                }
                return (string)item;
              }
              else if (item == DBNull.Value)
                return String.Empty;
            }
          }
        }
        catch (KeyNotFoundException) {
          return null;
        }
      }
      return null;
    }
    /// <summary>
    /// Finds the language ID column that belongs to a text column by replacing everything from the
    /// first underscore with "_intidlanguage". For example, "levellangattrs_strname" becomes
    /// "levellangattrs_intidlanguage". The only caller passes a name of this form. Returns -1 when
    /// the column is absent or not an int.
    /// </summary>
    private int readLangAttrLangID(string fieldName) {
      if (_ObjectData != null && _ObjectData.ColumnMapping != null && _ObjectData.ColumnMapping.Count > 0) {
        if (!fieldName.ToLower().EndsWith("_intidlanguage")) { 
          int pos = fieldName.IndexOf('_');
          fieldName = fieldName.Substring(0, pos) + "_intidlanguage";
        }
        int index;
        if (_ObjectData.ColumnMapping.TryGetValue(fieldName, out index)) {
          var item = _ObjectData[index];
          if (item != null) {
            if (item is int)
              return (int)item;
          }
        }
      }
      return -1;
    }



    /// <summary>
    /// Converts to plain text only when SafeHtml detects HTML. Plain or null names are returned
    /// unchanged.
    /// </summary>
    public string Name_PlainText{
      get { return SafeHtml.IsHtml(Name)?SafeHtml.HTMLToPlainText(Name):Name; }
    }

    public string Description_PlainText
    {
      get { return SafeHtml.IsHtml(Description) ? SafeHtml.HTMLToPlainText(Description) : Description; }
    }


    /// <summary>
    /// Same fallback and write pattern as Name. MetaDescription uses this value before Description.
    /// </summary>
    public string PageDescription {
      get {
        if (SelectedLevelLangAttrs != null) {
          return SelectedLevelLangAttrs.PageDescription;
        } else if (DefaultLevelLangAttrs != null) {
          return DefaultLevelLangAttrs.PageDescription;
        } else {
          return null;
        }
      }
      set {
        if (SelectedLevelLangAttrs == null)
          _SelectedLevelLangAttrs = (LevelLangAttrs)AddNewLanguageAttrs(_BusinessCore.ActiveLanguage);

        SelectedLevelLangAttrs.PageDescription = value;
      }
    }
    /// <summary>
    /// MetaTitle falls back from an empty Title to Name.
    /// </summary>
    public string Title {
      get {
        if (SelectedLevelLangAttrs != null) {
          return SelectedLevelLangAttrs.Title;
        } else if (DefaultLevelLangAttrs != null) {
          return DefaultLevelLangAttrs.Title;
        } else {
          return null;
        }
      }
      set {
        if (SelectedLevelLangAttrs == null)
          _SelectedLevelLangAttrs = (LevelLangAttrs)AddNewLanguageAttrs(_BusinessCore.ActiveLanguage);

        SelectedLevelLangAttrs.Title = value;
      }
    }
    /// <summary>
    /// Text1–Text5 are free text slots with the same read fallback and write-to-active-language
    /// rule as Name.
    /// </summary>
    public string Text1 {
      get {
        if (SelectedLevelLangAttrs != null) {
          return SelectedLevelLangAttrs.Text1;
        } else if (DefaultLevelLangAttrs != null) {
          return DefaultLevelLangAttrs.Text1;
        } else {
          return null;
        }
      }
      set {
        if (SelectedLevelLangAttrs == null)
          _SelectedLevelLangAttrs = (LevelLangAttrs)AddNewLanguageAttrs(_BusinessCore.ActiveLanguage);

        SelectedLevelLangAttrs.Text1 = value;
      }
    }
    public string Text2 {
      get {
        if (SelectedLevelLangAttrs != null) {
          return SelectedLevelLangAttrs.Text2;
        } else if (DefaultLevelLangAttrs != null) {
          return DefaultLevelLangAttrs.Text2;
        } else {
          return null;
        }
      }
      set {
        if (SelectedLevelLangAttrs == null)
          _SelectedLevelLangAttrs = (LevelLangAttrs)AddNewLanguageAttrs(_BusinessCore.ActiveLanguage);

        SelectedLevelLangAttrs.Text2 = value;
      }
    }
    public string Text3 {
      get {
        if (SelectedLevelLangAttrs != null) {
          return SelectedLevelLangAttrs.Text3;
        } else if (DefaultLevelLangAttrs != null) {
          return DefaultLevelLangAttrs.Text3;
        } else {
          return null;
        }
      }
      set {
        if (SelectedLevelLangAttrs == null)
          _SelectedLevelLangAttrs = (LevelLangAttrs)AddNewLanguageAttrs(_BusinessCore.ActiveLanguage);

        SelectedLevelLangAttrs.Text3 = value;
      }
    }
    public string Text4 {
      get {
        if (SelectedLevelLangAttrs != null) {
          return SelectedLevelLangAttrs.Text4;
        } else if (DefaultLevelLangAttrs != null) {
          return DefaultLevelLangAttrs.Text4;
        } else {
          return null;
        }
      }
      set {
        if (SelectedLevelLangAttrs == null)
          _SelectedLevelLangAttrs = (LevelLangAttrs)AddNewLanguageAttrs(_BusinessCore.ActiveLanguage);

        SelectedLevelLangAttrs.Text4 = value;
      }
    }
    public string Text5 {
      get {
        if (SelectedLevelLangAttrs != null) {
          return SelectedLevelLangAttrs.Text5;
        } else if (DefaultLevelLangAttrs != null) {
          return DefaultLevelLangAttrs.Text5;
        } else {
          return null;
        }
      }
      set {
        if (SelectedLevelLangAttrs == null)
          _SelectedLevelLangAttrs = (LevelLangAttrs)AddNewLanguageAttrs(_BusinessCore.ActiveLanguage);

        SelectedLevelLangAttrs.Text5 = value;
      }
    }
    /// <summary>
    /// FriendlyNamesChanged reports changes to this value across the loaded language rows.
    /// </summary>
    public string FriendlyName {
      get {
        if (SelectedLevelLangAttrs != null) {
          return SelectedLevelLangAttrs.FriendlyName;
        } else if (DefaultLevelLangAttrs != null) {
          return DefaultLevelLangAttrs.FriendlyName;
        } else {
          return null;
        }
      }
      set {
        if (SelectedLevelLangAttrs == null)
          _SelectedLevelLangAttrs = (LevelLangAttrs)AddNewLanguageAttrs(_BusinessCore.ActiveLanguage);

        SelectedLevelLangAttrs.FriendlyName = value;
      }
    }
    /// <summary>
    /// Read-only here, with the same active-then-default fallback. AutoFriendlyNamesChanged tracks
    /// changes to it.
    /// </summary>
    public string AutoFriendlyName {
      get {
        if (SelectedLevelLangAttrs != null) {
          return SelectedLevelLangAttrs.AutoFriendlyName;
        } else if (DefaultLevelLangAttrs != null) {
          return DefaultLevelLangAttrs.AutoFriendlyName;
        } else {
          return null;
        }
      }
    }
    public string Keywords {
      get {
        if (SelectedLevelLangAttrs != null) {
          return SelectedLevelLangAttrs.Keywords;
        } else if (DefaultLevelLangAttrs != null) {
          return DefaultLevelLangAttrs.Keywords;
        } else {
          return null;
        }
      }
      set {
        if (SelectedLevelLangAttrs == null)
          _SelectedLevelLangAttrs = (LevelLangAttrs)AddNewLanguageAttrs(_BusinessCore.ActiveLanguage);

        SelectedLevelLangAttrs.Keywords = value;
      }
    }
    public string Banner {
      get {
        if (SelectedLevelLangAttrs != null) {
          return SelectedLevelLangAttrs.Banner;
        } else if (DefaultLevelLangAttrs != null) {
          return DefaultLevelLangAttrs.Banner;
        } else {
          return null;
        }
      }
      set {
        if (SelectedLevelLangAttrs == null)
          _SelectedLevelLangAttrs = (LevelLangAttrs)AddNewLanguageAttrs(_BusinessCore.ActiveLanguage);

        SelectedLevelLangAttrs.Banner = value;
      }
    }

    /// <summary>
    /// Absolute http/https values are returned unchanged. A relative file name is combined under
    /// "~/catalogue/levels/banners-&lt;code&gt;". The code is the active language's when the
    /// active-language banner is used, and the default language's otherwise. Unlike Name, an empty
    /// active-language banner falls through to the default banner.
    /// </summary>
    public string BannerPath {
      get {
        if (SelectedLevelLangAttrs != null && !string.IsNullOrEmpty(SelectedLevelLangAttrs.Banner)) {
          if (!SelectedLevelLangAttrs.Banner.ToString().StartsWith("http://") && !SelectedLevelLangAttrs.Banner.ToString().StartsWith("https://"))
            return UrlPath.Combine("~/catalogue", "levels", string.Format("{0}-{1}", BANNERS_PROPERTY, _BusinessCore.ActiveLanguage.Code), SelectedLevelLangAttrs.Banner);
          else
            return SelectedLevelLangAttrs.Banner;
        } else if (DefaultLevelLangAttrs != null && !string.IsNullOrEmpty(DefaultLevelLangAttrs.Banner))
          if (!DefaultLevelLangAttrs.Banner.ToString().StartsWith("http://") && !DefaultLevelLangAttrs.Banner.ToString().StartsWith("https://"))
            return UrlPath.Combine("~/catalogue", "levels", string.Format("{0}-{1}", BANNERS_PROPERTY, _BusinessCore.GetDefaultLanguage().Code), DefaultLevelLangAttrs.Banner);
          else
            return DefaultLevelLangAttrs.Banner;
        else
          return null;
      }
    }

    /// <summary>
    /// Description and EnhancedDescription follow the Name pattern. Description_PlainText and
    /// MetaDescription derive from Description.
    /// </summary>
    public string Description {
      get {
        if (SelectedLevelLangAttrs != null) {
          return SelectedLevelLangAttrs.Description;
        } else if (DefaultLevelLangAttrs != null) {
          return DefaultLevelLangAttrs.Description;
        } else {
          return null;
        }
      }
      set {
        if (SelectedLevelLangAttrs == null)
          _SelectedLevelLangAttrs = (LevelLangAttrs)AddNewLanguageAttrs(_BusinessCore.ActiveLanguage);

        SelectedLevelLangAttrs.Description = value;
      }
    }
    public string EnhancedDescription {
      get {
        if (SelectedLevelLangAttrs != null) {
          return SelectedLevelLangAttrs.EnhancedDescription;
        } else if (DefaultLevelLangAttrs != null) {
          return DefaultLevelLangAttrs.EnhancedDescription;
        } else {
          return null;
        }
      }
      set {
        if (SelectedLevelLangAttrs == null)
          _SelectedLevelLangAttrs = (LevelLangAttrs)AddNewLanguageAttrs(_BusinessCore.ActiveLanguage);

        SelectedLevelLangAttrs.EnhancedDescription = value;
      }
    }
    public string OldUrl {
      get {
        if (SelectedLevelLangAttrs != null) {
          return SelectedLevelLangAttrs.OldUrl;
        } else if (DefaultLevelLangAttrs != null) {
          return DefaultLevelLangAttrs.OldUrl;
        } else {
          return null;
        }
      }
      set {
        if (SelectedLevelLangAttrs == null)
          _SelectedLevelLangAttrs = (LevelLangAttrs)AddNewLanguageAttrs(_BusinessCore.ActiveLanguage);

        SelectedLevelLangAttrs.OldUrl = value;
      }
    }

    /// <summary>
    /// Reloads whenever BusinessCore.ActiveLanguage differs from the cached row's language, so a
    /// language switch within the same object shows the right texts. When no row exists, the field
    /// stays null and every read tries again.
    /// </summary>
    public LevelLangAttrs SelectedLevelLangAttrs {
      get {
        if (_SelectedLevelLangAttrs == null || _SelectedLevelLangAttrs.IDLanguage != _BusinessCore.ActiveLanguage.IDLanguage)
          SetLangAttrs(_BusinessCore.ActiveLanguage);
        return _SelectedLevelLangAttrs;
      }
    }
    /// <summary>
    /// Loaded only while the field is null. A missing row is therefore looked up again on each
    /// read.
    /// </summary>
    public LevelLangAttrs DefaultLevelLangAttrs {
      get {
        if (_DefaultLevelLangAttrs == null)
          SetDefaultLangAttrs(_BusinessCore.GetDefaultLanguage());
        return _DefaultLevelLangAttrs;
      }
    }

    /// <summary>
    /// First tries to build the attributes from the already loaded row data under this object's
    /// property path, so no query is needed. If that gives nothing, or gives another language, it
    /// loads the row for this level and language. Missing rows end as null. Throws
    /// EActiveLanguageNotSet when no active language is set.
    /// </summary>
    private void SetLangAttrs(Language language) {
      if (_BusinessCore.ActiveLanguage != null) {

        if (_SelectedLevelLangAttrs == null || _SelectedLevelLangAttrs.IDLanguage != language.IDLanguage) {
          string thisProp = GetThisPropertyName();
          // When this object sits under a parent object, the path becomes "<parent
          // path>.SelectedLevelLangAttrs" so the joined columns are found under that prefix.
          thisProp = thisProp == string.Empty ? "SelectedLevelLangAttrs" : thisProp + ".SelectedLevelLangAttrs";

          if (IsExistsPropertyObjectData(thisProp)) {
            try {
              _SelectedLevelLangAttrs = new LevelLangAttrs(_BusinessCore, _ObjectData, thisProp);
            }
            catch (EPrimaryKeyIsNull) {
              _SelectedLevelLangAttrs = null;
            }
            catch (Exception ex) {
              // Any other failure is rethrown with IDLevel and the language ID in the message, and
              // the original exception kept as the inner exception.
              throw new Exception("Chyba při načítání jazykových atributů kategorie: " + ex.Message + ", IDLevel=" + IDLevel + ", IDLanguage=" + language.IDLanguage, ex);
            }
          }
          // This also runs after the row-data attempt when the joined columns belonged to another
          // language.
          if (_SelectedLevelLangAttrs == null || _SelectedLevelLangAttrs.IDLanguage != language.IDLanguage) {
            try {
              _SelectedLevelLangAttrs = new LevelLangAttrs(_BusinessCore, this, language, false);
            }
            catch (EObjectNotInserted) {
              _SelectedLevelLangAttrs = null;
            }
            catch (EdbItmNotExists) {
              _SelectedLevelLangAttrs = null;
            }
          }
        }
      }
      else
        throw new EActiveLanguageNotSet();
    }

    /// <summary>
    /// Works like SetLangAttrs with one difference: when the row data has columns for the default
    /// attributes but their key is null, the result stays null. The database is queried only when
    /// no such columns exist.
    /// </summary>
    private void SetDefaultLangAttrs(Language language) {
      if (_BusinessCore.ActiveLanguage != null) {

        if (_DefaultLevelLangAttrs == null || _DefaultLevelLangAttrs.IDLanguage != language.IDLanguage) {
          string thisProp = GetThisPropertyName();
          thisProp = thisProp == string.Empty ? "DefaultLevelLangAttrs" : thisProp + ".DefaultLevelLangAttrs";

          if (IsExistsPropertyObjectData(thisProp)) {
            try {
              _DefaultLevelLangAttrs = new LevelLangAttrs(_BusinessCore, _ObjectData, thisProp);
            }
            catch (EPrimaryKeyIsNull) {
              _DefaultLevelLangAttrs = null;
            }
          } else {
            // Reached only when the row data has no default-attributes columns at all.
            try {
              _DefaultLevelLangAttrs = new LevelLangAttrs(_BusinessCore, this, language, false);
            } catch (EObjectNotInserted) {
              _DefaultLevelLangAttrs = null;
            } catch (EdbItmNotExists) {
              _DefaultLevelLangAttrs = null;
            }
          }
        }

      } else
        throw new EActiveLanguageNotSet();
    }

    /// <summary>
    /// Lets the base class read and write the same record the properties use.
    /// </summary>
    protected override BaseAttributes Attributes {
      get { return _Attributes; }
    }
    /// <summary>
    /// Nothing to create: _Attributes is already initialised at its declaration.
    /// </summary>
    protected override void CreateAttributes() {
      // -- nema co delat
    }
    /// <summary>
    /// Supplies the MicroCore module the base class uses for this object's data access.
    /// </summary>
    protected override BaseModule Get_Module() {
      return _BusinessCore.MicroCore.Catalogue.Levels.Level;
    }


    public Level() {}

    /// <summary>
    /// These four public constructors hand loading entirely to the base class. They differ only in
    /// the source: primary key, row data with a property path, or an attribute set.
    /// </summary>
    public Level(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

    public Level(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

    public Level(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs) { }

    /// <summary>
    /// Creates a new, unsaved level with the given Type and no parent.
    /// </summary>
    internal Level(BusinessCore inBusinessCore, short LevelType) : base((int)ISObjectTypeEnum.LEVEL, inBusinessCore) {
      _Attributes.Type = LevelType;
    }

    /// <summary>
    /// Loads the catalogue root instead of a given key. _BusinessCore is assigned here directly,
    /// before LoadRootLevel needs it.
    /// </summary>
    internal Level(BusinessCore inBusinessCore, bool IsRoot) {
      this._BusinessCore = inBusinessCore;
      LoadRootLevel();
    }

    /// <summary>
    /// Creates a new, unsaved level with default attribute values.
    /// </summary>
    public Level(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.LEVEL, inBusinessCore) { }

    

    /// <summary>
    /// Finds the root level's primary key in the cache and loads by that key. On a cache miss it
    /// reads the root through the MicroCore stored procedure, then caches both the key and the row
    /// data. Any result other than SELECT_SUCCESS is turned into an exception by BusinessCore.
    /// </summary>
    private void LoadRootLevel() {
      RESULT_STATE result;
      // int.MinValue marks a cache miss.
      int rootPrimKey = ReadRootLevelPrimaryKeyFromCache();
      if (rootPrimKey == int.MinValue) {
        BaseData basedata = AssignDataToMicroCore();
        LevelModule _core = _BusinessCore.MicroCore.Catalogue.Levels.Level;
        SimpleProcedure procedure = GetProcedure("RootLevel");
        // With no active language set, language ID 0 is passed. The default language ID goes as a
        // separate argument.
        var langID = _BusinessCore.ActiveLanguage != null ? _BusinessCore.ActiveLanguage.IDLanguage : 0;
        result = _core.ReadRootLevel(langID, ref basedata, procedure.SqlName, _BusinessCore.GetDefaultLanguageID());
        // The order of the next steps matters: tables are mapped before the prefix and the key are
        // read from them, and the key is set before it is cached.
        if (result == RESULT_STATE.SELECT_SUCCESS) {
          basedata.Data.Tables = procedure.MappedTables;
          this._Prefix = GetDataPrefix(basedata);
          SetPrimaryKey(basedata.Data);
          SaveRootLevelPrimaryKeyToCache();
          SaveDataToCache(basedata.Data);
          if (DebugDefaultLevel) { 
            _BusinessCore.LogToDB("ROOTLEVEL loaded: "+IDLevel); 
          }
        }
        else
          throw _BusinessCore.GetExceptionByResult(result);
      }
      else
        LoadByPrimaryKey(rootPrimKey);
    }

    /// <summary>
    /// Static cache of the "DefaultLevel.Debug" setting, which defaults to false. It is read once
    /// per process.
    /// </summary>
    private static bool? _debugDefaultLevel = null;
    public bool DebugDefaultLevel {
      get { 
        if (!_debugDefaultLevel.HasValue) {
          _debugDefaultLevel = _BusinessCore.getWebConfigValue("DefaultLevel.Debug", false);
        }
        return _debugDefaultLevel.Value;
      }
    }

    /// <summary>
    /// Counts the rows that ParentLevels loads; there is no separate depth value.
    /// </summary>
    public int LevelDeep {
      get { 
        return this.ParentLevels.Count;
      }
    }

    /// <summary>
    /// The cache key embeds the runtime type name in upper case, so derived types cache their root
    /// separately. The entry expires 20 minutes after it is written.
    /// </summary>
    protected void SaveRootLevelPrimaryKeyToCache() {
      string key = GetType().ToString().ToUpper();
      key = string.Format("$$__{0}_RootLevel_&_", key);
      _BusinessCore.Cache.Add(key, "RootLevel", Attributes.GetPrimaryKey(), 0, 0, 0, 0, 0, (int)Quaretix.InShop.Misc.Cache.CacheManager.EnumCachePriority.CACHEPRIORITYDEFAULT, DateTime.Now.AddMinutes(20));
    }

    /// <summary>
    /// Any non-int entry is treated as missing.
    /// </summary>
    protected int ReadRootLevelPrimaryKeyFromCache() {
      string key = GetType().ToString().ToUpper();
      key = string.Format("$$__{0}_RootLevel_&_", key);
      object item = _BusinessCore.Cache.Get(key, "RootLevel", 0, 0, 0, 0, 0);
      if (item != null && item is int)
        return (int)item;
      else
        return int.MinValue;
    }

    /// <summary>
    /// The parent must already be saved (not INSERTED) so that its IDLevel is a real key; otherwise
    /// EObjectNotInserted is thrown.
    /// </summary>
    internal Level(BusinessCore inBusinessCore, Level ParentLevel) : base((int)ISObjectTypeEnum.LEVEL, inBusinessCore) {
      if (ParentLevel.SaveState == EnumSaveState.INSERTED)
        throw new EObjectNotInserted("Parent Level not saved!");
      _ParentLevel = ParentLevel;
      _Attributes.IDParentLevel = ParentLevel.IDLevel;
      // Type follows the parent: root → department → categorization → category, and category →
      // category. Any other parent type is copied as is.
      switch (ParentLevel.Type) {
        case (short)EnumLevelType.ROOT:
          _Attributes.Type = (short)EnumLevelType.DEPARTMENT;
          break;
        case (short)EnumLevelType.DEPARTMENT :
          _Attributes.Type = (short)EnumLevelType.CATEGORIZATION;
          break;
        case (short)EnumLevelType.CATEGORIZATION:
          _Attributes.Type = (short)EnumLevelType.CATEGORY;
          break;
        case (short)EnumLevelType.CATEGORY:
          _Attributes.Type = (short)EnumLevelType.CATEGORY;
          break;
        default:
          _Attributes.Type = ParentLevel.Type;
          break;
      }
    }

    internal Level(BusinessCore inBusinessCore, int PrimaryKey, Language Language) : base(inBusinessCore, PrimaryKey, Language) { }

    /// <summary>
    /// Loads by external ID within a nest; InvokeErrorOnMissing is passed through to the base
    /// class.
    /// </summary>
    public Level(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) : base((int)ISObjectTypeEnum.LEVEL, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }

    #region Ukladani
    /// <summary>
    /// Order: the base record first, so a new level has its key before dependent rows are written.
    /// Then language rows, the active-language row if it changed, external categories, property
    /// kinds, properties and save rules. Pictures are removed last. Only collections that were read
    /// before are saved.
    /// </summary>
    protected override void SaveAttrs(bool CheckVersion) {
      base.SaveAttrs(CheckVersion);
      if (_LevelLangAttrs != null) {
        _LevelLangAttrs.SaveCollection(CheckVersion);
      }
      if (_SelectedLevelLangAttrs != null && _SelectedLevelLangAttrs.GetTotalSaveState() != EnumSaveState.UNCHANGED)
        _SelectedLevelLangAttrs.Save(CheckVersion);

      if (_ExternalCategories != null)
        _ExternalCategories.SaveCollection(CheckVersion);

      if (_PropertyKinds != null && _PropertyKinds.GetTotalSaveState() != EnumSaveState.UNCHANGED) {
        _PropertyKinds.SaveCollection(CheckVersion);
      }
      if (_PropertiesForLevel != null && _PropertiesForLevel.GetTotalSaveState() != EnumSaveState.UNCHANGED) {
        _PropertiesForLevel.SaveCollection(CheckVersion);
      }
      if (_ProductSaveRules != null && _ProductSaveRules.GetTotalSaveState() != EnumSaveState.UNCHANGED) {
        _ProductSaveRules.SaveCollection(CheckVersion);
      }
      // smazani fotek soubory, uvolneni mista v DB
      if (!string.IsNullOrEmpty(PrevPicture) || !string.IsNullOrEmpty(PrevThumbnail) || !string.IsNullOrEmpty(PrevIDPicture) || !string.IsNullOrEmpty(PrevIDThumbnail)) {
        // Runs after everything else is written, once the current picture values are stored.
        removeUnusedPictures();
      }
    }

    /// <summary>
    /// Filled by the picture setters and cleared by removeUnusedPictures after a removal. They are
    /// public and settable, so a caller can queue a file for removal before Save.
    /// </summary>
    public string PrevPicture { get; set; }
    public string PrevThumbnail { get; set; }
    public string PrevIDPicture { get; set; }
    public string PrevIDThumbnail { get; set; }

    /// <summary>
    /// Needs an ILevelPictureRemover registered for Level. Without one, the Prev values remain set
    /// and are handled on a later save. Each old value is removed only if it differs
    /// case-insensitively from the current one.
    /// </summary>
    private void removeUnusedPictures() { 
      // A registered remover that does not implement ILevelPictureRemover gives null here, with
      // the same effect as no remover.
      var remover=_BusinessCore.GetFileRemover(typeof (Level)) as ILevelPictureRemover;
      if (remover != null)
      {
        //picture
        if (!string.IsNullOrEmpty(PrevPicture) && string.Compare(PrevPicture, Picture, true) != 0)
        {
          remover.RemovePicture(this, PrevPicture, BusinessCore.EnumProductPicture.PICTURE);
          PrevPicture = String.Empty;
        }
        //thumb
        if (!string.IsNullOrEmpty(PrevThumbnail) && string.Compare(PrevThumbnail, Thumbnail, true) != 0)
        {
          // Only the thumbnail call passes the extra text with the old and new names.
          remover.RemovePicture(this, PrevThumbnail, BusinessCore.EnumProductPicture.THUMBNAIL, "PrevThumbnail=" + PrevThumbnail + ", Thumbnail=" + Thumbnail);
          PrevThumbnail=String.Empty;
        }
        //pictureID
        if (!string.IsNullOrEmpty(PrevIDPicture) && string.Compare(PrevIDPicture, IDPicture, true) != 0)
        {
          remover.RemovePicture(this, PrevIDPicture, BusinessCore.EnumProductPicture.PICTUREID);
          PrevIDPicture=String.Empty;
        }
        //thumbID
        if (!string.IsNullOrEmpty(PrevIDThumbnail) && string.Compare(PrevIDThumbnail, IDThumbnail, true) != 0)
        {
          remover.RemovePicture(this, PrevIDThumbnail, BusinessCore.EnumProductPicture.THUMBNAILID);
          PrevIDThumbnail=null;
        }
      }
    }

    /// <summary>
    /// Each collection is passed to WriteCollectionToSaveInfos even after an earlier one reported a
    /// change. The call runs before the ternary tests its result. Any collection that is not
    /// UNCHANGED makes the result CHANGED.
    /// </summary>
    protected override EnumSaveState GetPropertiesState() {
      EnumSaveState result = base.GetPropertiesState();
      result = WriteCollectionToSaveInfos(_LevelLangAttrs, "LevelLangAttrs") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED;
      result = WriteCollectionToSaveInfos(_ExternalCategories, "ExternalCategories") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED;
      result = WriteCollectionToSaveInfos(_PropertyKinds, "PropertyKinds") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED;
      result = WriteCollectionToSaveInfos(_PropertiesForLevel, "PropertiesForLevel") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED;
      result = WriteCollectionToSaveInfos(_ProductSaveRules, "ProductSaveRules") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED;
      // The active-language state is consulted only when everything else is unchanged, and then it
      // replaces the result, whatever its value.
      if (_SelectedLevelLangAttrs != null && result == EnumSaveState.UNCHANGED) {
        EnumSaveState langSaveState = _SelectedLevelLangAttrs.GetTotalSaveState();
        result = langSaveState;
      }
      return result;
    }
    #endregion

    /// <summary>
    /// Lazily created products of this level. CloneItem walks it when products are copied.
    /// </summary>
    private ProductCollectionInLevel _ProductsInLevel = null;
    public ProductCollectionInLevel ProductsInLevel {
      get {
        if (_ProductsInLevel == null)
          _ProductsInLevel = new ProductCollectionInLevel(_BusinessCore, "ProductsInLevel", this);
        return _ProductsInLevel;
      }
    }

    /// <summary>
    /// Uses the same "ProductsInLevel" query name as ProductsInLevel, but a different collection
    /// class.
    /// </summary>
    public SearchProductCollection SearchProducts {
      get {
        if (_SearchProducts == null)
          _SearchProducts = new SearchProductCollection(_BusinessCore, "ProductsInLevel", this);
        return _SearchProducts;
      }
    }
    

    private string _Url = string.Empty;

    /// <summary>
    /// In server XML-feed mode, when the level was loaded inside a LevelCollection, the
    /// ProductLastModification value loaded with the row wins if it is later. For example, own date
    /// Jan 1 and that value Mar 3 give Mar 3.
    /// </summary>
    public override DateTime LastModification {
      get { 
        if (_BusinessCore.ServerMode && _BusinessCore.XmlFeedMode &&
            this._ParentCollection != null && this._ParentCollection is LevelCollection) {
          var lmd = GetConstraintValue("ProductLastModification");
          if (lmd != null && lmd is DateTime) {
            DateTime ldate=(DateTime)lmd;
            if (ldate > base.LastModification)
              return ldate;
          }
        }
        return base.LastModification;  
      }
    }
    /// <summary>
    /// Computed once; an empty _Url means "not computed yet". The friendly URL manager is tried
    /// first. Otherwise a shop.aspx address is built on WebAppDomain, or on DomainForSEO when
    /// WebAppDomain is empty.
    /// </summary>
    public string Url {
      get {
        if (_Url == string.Empty)
          if (_BusinessCore.FriendlyUrlManager == null ||
              !_BusinessCore.FriendlyUrlManager.CreateFriendlyURLForObject(this, true, null, null, null, false, _BusinessCore.DomainForSEO, false, out _Url)) {
            if (!string.IsNullOrEmpty(_BusinessCore.WebAppDomain))
              _Url = "http://" + _BusinessCore.WebAppDomain + "/scripts/shop.aspx?action=doviewproductdetail&productid=" + PrimaryKey;
            else
              _Url = "http://" + _BusinessCore.DomainForSEO + "/scripts/shop.aspx?action=doviewproductdetail&productid=" + PrimaryKey;
          }
        return _Url;
      }
    }
    /// <summary>
    /// Replaces the cached URL. Passing an empty string makes the next Url read compute it again.
    /// </summary>
    public void SetFriendlyUrl(string url) { 
      _Url=url;
    }
    /// <summary>
    /// Only tests the field without loading anything, so it is false until SelectedLevelLangAttrs
    /// or a language text has been read or written.
    /// </summary>
    public bool IsActiveLang {
      get {
        return _SelectedLevelLangAttrs != null;
      }
    }

    /// <summary>
    /// zkopiruje obrázky bez ohledu na to, jestli je to picture, thumbs, banner 
    /// </summary>
    private string CloneSimplePicture(string oldGuid) {
      // Calls the procedure created by CreateCloneProcedureForSingleImage, which copies the file
      // row under a new GUID and selects it. A null scalar gives null. oldGuid must parse as a
      // Guid, or the Guid constructor throws FormatException.
      string newGuid = null;
      List<SqlParameter> parameters = new List<SqlParameter>();
      parameters.Add(new SqlParameter("@guidID", new Guid(oldGuid)));
      object guid = _BusinessCore.DBEngineMod.ExecuteScalar("DSG_SQLFS_File_Clone_ByGuid", CommandType.StoredProcedure, "[DSG_SQLFS_File_Clone_ByGuid]", parameters.ToArray());
      if (guid != null)
        newGuid = guid.ToString();
      return newGuid;
    }

    /// <summary>
    /// Creates the clone procedure only if sys.objects has no procedure of that name. It is wrapped
    /// in EXEC because CREATE PROCEDURE must be alone in its batch. This makes repeated calls
    /// harmless.
    /// </summary>
    private void CreateCloneProcedureForSingleImage() {
      string CloneProcedureForSingleImage_SQL=@"


/****** Object:  StoredProcedure [dbo].[DSG_SQLFS_File_Clone]    Script Date: 04/07/2011 14:01:17 ******/
IF NOT EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[DSG_SQLFS_File_Clone_ByGuid]') AND type in (N'P', N'PC'))
EXEC
(
'CREATE PROCEDURE [dbo].[DSG_SQLFS_File_Clone_ByGuid]

    	@guidID uniqueidentifier
WITH EXECUTE AS CALLER
AS

Declare @newguidID uniqueidentifier;
SET @newguidID = newid();

INSERT INTO  [DSG_SQLFS_File] 
(
	guidID,
	intLevelID,
	intSubLevelID,
	strOriginalfileName, 
	strOriginalExtension,
	strOriginalPath,
	intSize,
	intDataWidth,
	intDataHeight,
	intType,
	blobThumbnail,
	blobData
)
select
	@newguidID,
	intLevelID,
	intSubLevelID,
	strOriginalfileName,
	strOriginalExtension,
	strOriginalPath,
	intSize,
	intDataWidth,
	intDataHeight,
	intType,
	blobThumbnail,
	blobData
	
FROM
DSG_SQLFS_File
WHERE guidID = @guidID 


SELECT @newguidID AS guidID
'

)


";
      // Sent as a plain text command.
      this._BusinessCore.DBEngineMod.ExecuteNonQuery("Level.CreateCloneProcedureForSingleImage", CommandType.Text,CloneProcedureForSingleImage_SQL);
    }

    /// <summary>
    /// Clones this level under ParentLevel and returns the new level, saved. Products are linked
    /// and child levels cloned recursively when asked. Each recursive call gets the new level as
    /// the parent, so the subtree is copied depth-first.
    /// </summary>
    public Level CloneItem(Level ParentLevel, bool withproducts, bool withsublevels) {
      Level newLevel = ParentLevel.CreateSubLevel();
      this.CloneItem(newLevel);
      // Set again after CloneItem(newLevel), so the target parent is kept whatever the copy step
      // assigned.
      newLevel.ParentLevel = ParentLevel;

      //musim vytvoøit proceduru pro klonování datového obrázku, pokud už neni vytvoøena
      CreateCloneProcedureForSingleImage();
      // Stored image files are duplicated, so the clone gets its own GUIDs instead of sharing the
      // source's files.
      if (!string.IsNullOrEmpty(this.IDPicture))
        newLevel.IDPicture = CloneSimplePicture(this.IDPicture);
      if (!string.IsNullOrEmpty(this.IDThumbnail))
        newLevel.IDThumbnail = CloneSimplePicture(this.IDThumbnail);

      // Reuses or creates a row on the clone for each language, then copies the source row's
      // values into it.
      for (int i = 0; i < this.LevelLangAttrs.Count; i++) {
        LevelLangAttrs newAttrs = (LevelLangAttrs)newLevel.AddNewLanguageAttrs(this.LevelLangAttrs[i].Language);
        this.LevelLangAttrs[i].CloneItem(newAttrs);
      }

      // Must come before the loops below: a recursive CloneItem calls newLevel.CreateSubLevel, and
      // the Level constructor throws EObjectNotInserted for an unsaved parent.
      newLevel.Save();

      // Each product gets the new level added and is saved on its own.
      if (withproducts) {
        for (int i = 0; i < ProductsInLevel.Count; i++) {
          Product product = ProductsInLevel[i] as Product;
          product.AddNewLevel(newLevel);
          product.Save();
        }
      }

      // Child levels are cloned with the same flags, so a full subtree copy needs withsublevels
      // true at the top.
      if (withsublevels) {
        for (int i = 0; i < ChildLevels.Count; i++) {
          ChildLevels[i].CloneItem(newLevel, withproducts, withsublevels);
        }
      }

      return newLevel;
    }


    public SearchSelectedProductCollection SearchSelectedProducts {
      get {
        if (_SearchSelectedProducts == null)
          _SearchSelectedProducts = new SearchSelectedProductCollection(_BusinessCore, "SearchSelectedProducts", this);
        return _SearchSelectedProducts;
      }
    }

    /// <summary>
    /// Uses the "SearchSelectedProducts" query name, like SearchSelectedProducts, but a different
    /// collection class.
    /// </summary>
    private TopSaleSelectedProductCollection _TopSaleSelectedProducts = null;
    public TopSaleSelectedProductCollection TopSaleSelectedProducts {
      get {
        if (_TopSaleSelectedProducts == null)
          _TopSaleSelectedProducts = new TopSaleSelectedProductCollection(_BusinessCore, "SearchSelectedProducts", this);
        return _TopSaleSelectedProducts;
      }
    }

    /// <summary>
    /// Lists the names in ParentLevels order, which the code elsewhere treats as nearest parent
    /// first.
    /// </summary>
    public StringCollection ParentLevelsNames {
      get {
        StringCollection result = new StringCollection();
        for (int i = 0; i < ParentLevels.Count; i++) {
          result.Add(ParentLevels[i].Name);
        }
        return result;
      }
    }


    /// <summary>
    /// Uses Name, IFMORE for departments and categorizations, and the "FULLLEVELNAME_" cache
    /// prefix.
    /// </summary>
    public string GetFullName(string separator, bool withRoot) {
      return GetFullName("Name", separator, EnumLevelInclude.IFMORE, EnumLevelInclude.IFMORE, withRoot, "FULLLEVELNAME_");
    }


    /// <summary>
    /// ALWAYS gives true, NEVER gives false, and IFMORE gives MoreLevels. Any other value gives
    /// true.
    /// </summary>
    private bool IncludeLevel(EnumLevelInclude include, bool MoreLevels) {
      switch (include) {
        case EnumLevelInclude.ALWAYS:
          return true;
        case EnumLevelInclude.NEVER:
          return false;
        case EnumLevelInclude.IFMORE:
          return MoreLevels;
      }
      return true;//asi nenastane
    }

    /// <summary>
    /// Builds the separator-joined name from the farthest shown ancestor down to this level. Every
    /// prefix it builds is cached per level ID in BusinessCore.Container, so siblings reuse them.
    /// An unknown property falls back to "Name", and an empty separator to "|". For example, root
    /// excluded, a single department "Men" (IFMORE excludes it), two categorizations including
    /// "Clothes", and category "Shirts" give "Clothes|Shirts".
    /// </summary>
    public string GetFullName(string property, string separator, EnumLevelInclude IncludeDepartment, EnumLevelInclude IncludeCategorization, bool withRoot, string prefix) {
      if ((string.IsNullOrEmpty(property)) || (GetPropertyInfoEx(typeof(Level), property) == null))
        property = "Name";

      if (string.IsNullOrEmpty(separator))
        separator = "|";

      string name;

      var result = new StringBuilder();
      // The cache key includes the prefix, so different properties or prefixes do not share
      // entries.
      string key = prefix + IDLevel;
      int iFirstLevelToFind = 0;
      if (_BusinessCore.Container.ContainsKey(key)) {
        result.Append(_BusinessCore.Container[key] as string);
      }
      // On a miss, ParentLevels is scanned from the nearest parent outward for a cached non-empty
      // prefix. iFirstLevelToFind then marks where the appending resumes, or is all ancestors when
      // nothing is cached.
      if (result.Length == 0) {
        var actualLevel = _BusinessCore.GetLevel(IDLevel, true);
        iFirstLevelToFind = actualLevel.ParentLevels.Count;
        for (int i = 0; i < actualLevel.ParentLevels.Count; i++) {
          var pLevel = actualLevel.ParentLevels[i];
          string pkey = prefix + pLevel.IDLevel;
          if (_BusinessCore.Container.ContainsKey(pkey)) {
            string levelName = _BusinessCore.Container[pkey] as string;
            if (!string.IsNullOrEmpty(levelName)) {
              result.Append(levelName);
              iFirstLevelToFind = i;
              break;
            }
          }
        }


        // Appends ancestors from the farthest still needed down to the nearest parent. Root is
        // shown only with withRoot and otherwise cached as empty. A department is shown only if
        // the root has more than one department, a categorization only if this level's department
        // has more than one. Categories are always shown.
        for (int i = iFirstLevelToFind - 1; i >= 0; i--) {
          var pLevel = actualLevel.ParentLevels[i];
          switch (pLevel.Type) {
            case (int)EnumLevelType.ROOT:
              if (withRoot) {
                if (result.Length > 0) result.Append(separator);
                name = (string)pLevel.GetValue(property);
                if (string.IsNullOrEmpty(name))
                  name = pLevel.Name;
                result.Append(name);
                _BusinessCore.Container[prefix + pLevel.IDLevel] = result.ToString();
              }
              else
                _BusinessCore.Container[prefix + pLevel.IDLevel] = string.Empty;
              break;
            case (int)EnumLevelType.DEPARTMENT:
              if (IncludeLevel(IncludeDepartment, DepartmentNameIncluded())) {
                if (result.Length > 0) result.Append(separator);
                name = (string)pLevel.GetValue(property);
                if (string.IsNullOrEmpty(name))
                  name = pLevel.Name;
                result.Append(name);
                _BusinessCore.Container[prefix + pLevel.IDLevel] = result.ToString();
              }
              else
                _BusinessCore.Container[prefix + pLevel.IDLevel] = result.ToString();
              break;
            case (int)EnumLevelType.CATEGORIZATION:
              if (IncludeLevel(IncludeCategorization, CategorizationNameIncluded())) {
                if (result.Length > 0) result.Append(separator);
                name = (string)pLevel.GetValue(property);
                if (string.IsNullOrEmpty(name))
                  name = pLevel.Name;
                result.Append(name);
                _BusinessCore.Container[prefix +pLevel.IDLevel] = result.ToString();
              }
              else
                _BusinessCore.Container[prefix +pLevel.IDLevel] = result.ToString();
              break;
            default: // CATEGORY
              if (result.Length > 0) result.Append(separator);
              name = (string)pLevel.GetValue(property);
              if (string.IsNullOrEmpty(name))
                name = pLevel.Name;
              result.Append(name);
              _BusinessCore.Container[prefix + pLevel.IDLevel] = result.ToString();
              break;
          }
        }
        // This level's own inclusion uses only withRoot and the two count checks, not
        // IncludeDepartment or IncludeCategorization.
        bool inc = true;

        switch ((int)Type) {
          case (int)EnumLevelType.ROOT:
            if (!withRoot)
              inc = false;
            break;
          case (int)EnumLevelType.DEPARTMENT:
            if (!DepartmentNameIncluded())
              inc = false;
            break;
          case (int)EnumLevelType.CATEGORIZATION:
            if (!CategorizationNameIncluded())
              inc = false;
            break;
        }
        if (inc) {
          if (result.Length > 0) result.Append(separator);
          string thisLevelName = (string)GetValue(property);
          if (string.IsNullOrEmpty(thisLevelName))
            thisLevelName = this.Name;
          result.Append(thisLevelName);
          _BusinessCore.Container[prefix + IDLevel] = result.ToString();
        }
        else {
          _BusinessCore.Container[prefix + IDLevel] = string.Empty;
        }
      }


      return result.ToString();
    }

    /// <summary>
    /// Returns the code, or with getExpandingText the expanding text, of this level's category
    /// mapping for the service. If that is empty, it checks ancestors starting at the last
    /// ParentLevels index and returns the first non-empty result. Returns null when none is found.
    /// </summary>
    public string GetExternalCategory(EnumExternalService service, bool getExpandingText) {

      Level bl = this;
      if (_BusinessCore.XmlFeedMode) {
        bl = _BusinessCore.GetLevel(this.IDLevel, true);
        bl.SelectFromAllExternalCategories();
      }

      // In XML-feed mode, bl's ExternalCategories were just filled from the shared collection of
      // all levels, not by a query per level.
      ExternalCategoryForLevel serviceCategory = bl.ExternalCategories.FindService(service);
      if (serviceCategory != null) {
        string s = string.Empty;
        if (getExpandingText)
          s = GetExternalCategoryExpandingText(serviceCategory.ExternalCategory);
        else
          s = GetExternalCategoryCode(serviceCategory.ExternalCategory);
        if (!string.IsNullOrEmpty(s))
          return s;
      }
      // Ancestors read their own ExternalCategories collections, which load per level.
      var levels = bl.ParentLevels;
      int iLevel = levels.Count;
      for (int i = iLevel - 1; i >= 0; i--) {
        Level level = levels[i];
        serviceCategory = level.ExternalCategories.FindService(service);
        if (serviceCategory != null) {
          string s = string.Empty;
          if (getExpandingText)
            s = GetExternalCategoryExpandingText(serviceCategory.ExternalCategory);
          else
            s = GetExternalCategoryCode(serviceCategory.ExternalCategory);
          if (!string.IsNullOrEmpty(s))
            return s;
        }
      }
      return null;
    }
    /// <summary>
    /// Runs only when no categories are loaded yet. The collection of all levels' external
    /// categories is built once, kept in the Container under "LevelsExternalCategories", and
    /// filtered to this level with FindByLevel.
    /// </summary>
    private void SelectFromAllExternalCategories() {
      if (_ExternalCategories == null) {
        var coll = (ExternalCategoryForLevelCollection)_BusinessCore.GetObjectFromContainer("LevelsExternalCategories", string.Empty, typeof(ExternalCategoryForLevelCollection));
        if (coll == null) {
          coll = new ExternalCategoryForLevelCollection(_BusinessCore, "AllExternalCategories");
          _BusinessCore.AddObjectToContainer("LevelsExternalCategories", string.Empty, typeof(ExternalCategoryForLevelCollection), coll);
        }
        _ExternalCategories=coll.FindByLevel(this);
      }
    }
    /// <summary>
    /// Returns this level's keywords for the service alone when it has any. Otherwise it merges the
    /// keywords of all ancestors, removes case-insensitive duplicates, and returns an empty array
    /// when there are none.
    /// </summary>
    public string[] GetExternalCategoryKeywords(EnumExternalService service) {
      Level bl = this;
      if (_BusinessCore.XmlFeedMode) {
        bl = _BusinessCore.GetLevel(this.IDLevel,true);
        this.SelectFromAllExternalCategories();
      }
      List<string> keywords = new List<string>();
      ExternalCategoryForLevel serviceCategory = bl.ExternalCategories.FindService(service);
      if (serviceCategory != null) {
        string[] s = GetExternalCategoryKeywords(serviceCategory.ExternalCategory);
        if (s != null && s.Length > 0)
          return s;
      }
      // Ancestors are read starting at the last ParentLevels index. Their keywords are
      // concatenated in that order before duplicates are removed.
      LevelCollection levels = bl.ParentLevels;
      int iLevel = levels.Count;
      for (int i = iLevel - 1; i >= 0; i--) {
        Level level = levels[i];
        serviceCategory = level.ExternalCategories.FindService(service);
        if (serviceCategory != null) {
          string[] s = GetExternalCategoryKeywords(serviceCategory.ExternalCategory);
          if (s != null)
            keywords.AddRange(s);
        }
      }
      keywords = getUniqueItems(keywords);
      return keywords.ToArray();
    }
    /// <summary>
    /// Unikátní položky jsou zjišťovány bez ohledu na velikost písma.
    /// </summary>
    private List<string> getUniqueItems(List<string> items) {
      List<string> result = new List<string>();
      var hashItems = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
      foreach (string item in items) {
        if (!hashItems.ContainsKey(item)) {
          hashItems.Add(item, true);
          result.Add(item);
        }
      }
      return result;
    }
    /// <summary>
    /// Category strings follow the form "code:text#kw1#kw2". "123:Shoes#boots" gives "123". With no
    /// colon, "Shoes #x" gives the trimmed "Shoes". With neither separator the whole string comes
    /// back. A separator at index 0 is not treated as one.
    /// </summary>
    internal static string GetExternalCategoryCode(string path) {
      int i = path.IndexOf(':');
      if (i > 0)
        return path.Substring(0, i);
      else {
        i = path.IndexOf('#');
        if (i > 0) {
          string s = path.Substring(0, i);
          s = s.Trim();
          return s;
        }
        else
          return path;
      }
    }
    /// <summary>
    /// Text after the first colon, cut at the first '#' and trimmed. "123:Shoes #boots" gives
    /// "Shoes", and "Shoes" alone stays "Shoes".
    /// </summary>
    internal static string GetExternalCategoryExpandingText(string path) {
      int i = path.IndexOf(':');
      if (i > 0) {
        path = path.Substring(i + 1).Trim();
      }
      i = path.IndexOf('#');
      if (i > 0) {
        string s = path.Substring(0, i);
        s = s.Trim();
        return s;
      }
      else
        return path;
    }
    /// <summary>
    /// "123:Shoes# boots #sale" gives "boots", "sale". Empty or null input, no '#', or a '#' as the
    /// first character give null.
    /// </summary>
    internal static string[] GetExternalCategoryKeywords(string path) {
      if (string.IsNullOrEmpty(path))
        return null;
      int i = path.IndexOf('#');
      if (i > 0) {
        var s = path.Substring(i);
        var items = s.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
        for (int j = 0; j < items.Length; j++) {
          items[j] = items[j].Trim();
        }
        return items;
      }
      return null;
    }
    private LevelParentCollection _ParentLevelCollection = null;
    /// <summary>
    /// Loaded for the current language, so ancestor names used by paths and full names come in the
    /// active language.
    /// </summary>
    public LevelParentCollection ParentLevels {
      get {
        if (_ParentLevelCollection == null) {
          _ParentLevelCollection = new LevelParentCollection(_BusinessCore, "ParentLevels", this);
          _ParentLevelCollection.DynamicSql.ForCurrentLang = true;
        }
        return _ParentLevelCollection;
      }
    }

    public string GetLevelPath() {
      return GetLevelPath(null);
    }

    /// <summary>
    /// Starts from this level's Name and prepends ancestors nearest-first, joined with "/". For
    /// Root/Dept/Catz/Cat1/Cat2 read on Cat2: CATEGORY gives "Cat1/Cat2", CATEGORIZATION gives
    /// "Catz/Cat1/Cat2", DEPARTMENT gives "Dept/Catz/Cat1/Cat2", and null gives the full chain.
    /// </summary>
    public string GetLevelPath(EnumLevelType? rootType) {
      string result = Name;
      Level actLevel = _BusinessCore.GetLevel(IDLevel, true);
      for (int i = 0; i < actLevel.ParentLevels.Count; i++) {
        Level parentLevel = actLevel.ParentLevels[i];
        // With CATEGORY, the walk stops before the first ancestor that is not a category.
        if (rootType != null && rootType == EnumLevelType.CATEGORY && parentLevel.Type != (int)EnumLevelType.CATEGORY) {
          break;
        }
        result = parentLevel.Name + "/" + result;
        if (rootType != null && rootType != EnumLevelType.CATEGORY && parentLevel.Type == (int)rootType) {
          //nalezena root úroveò
          break;
        }
      }
      return result;
    }

    public string LevelPath {
      get {
        return GetLevelPath();
      }
    }

    public string LevelPathWithoutCategorization {
      get {
        return GetLevelPath(EnumLevelType.CATEGORY);
      }
    }

    public string LevelPathWithoutDepartment {
      get {
        return GetLevelPath(EnumLevelType.CATEGORIZATION);
      }
    }

    public string LevelPathWithoutRoot {
      get {
        return GetLevelPath(EnumLevelType.DEPARTMENT);
      }
    }

    /// <summary>
    /// Returns the farthest category ancestor, the top of the category chain. It returns this level
    /// when no ancestor is a category. For example, Cat2 under Cat1 under a categorization gives
    /// Cat1.
    /// </summary>
    public Level FirstLevel {
      get {
        for (int i = ParentLevels.Count - 1; i >= 0; i--) {
          if (ParentLevels[i].Type == (int)EnumLevelType.CATEGORY) {
            return ParentLevels[i];
          }
        }
        return this;
      }
    }

    private Level _Department = null;
    /// <summary>
    /// The nearest department ancestor, computed only for categorizations and categories; other
    /// types return null. A found department is cached, while a null result is searched again on
    /// each read.
    /// </summary>
    public Level Department {
      get {
        if (_Department == null) { 
          if (Type == (int)EnumLevelType.CATEGORIZATION || Type == (int)EnumLevelType.CATEGORY) {
            for (int i = 0; i < ParentLevels.Count; i++) {
              Level actLevel = ParentLevels[i];
              if (actLevel.Type == (int)EnumLevelType.DEPARTMENT) {
                _Department = actLevel;
                break;
              }
            }
          }
        }
        return _Department;
     }
   }

    /// <summary>
    /// Categorization names are shown only when the department has more than one child. The count
    /// is cached in the Container per department ID, so repeated full-name builds do not reload the
    /// children. Without a department the result is false.
    /// </summary>
    private bool CategorizationNameIncluded() {
      if (Department!=null) {
        string key = "CATEGORIZATIONCOUNT_" + Department.IDLevel;
        if (_BusinessCore.Container.ContainsKey(key) && _BusinessCore.Container[key] is int)
          return (int)_BusinessCore.Container[key] > 1;
        else {
          int count = Department.ChildLevels.Count;
          _BusinessCore.Container[key] = count;
          return count > 1;
        }
      } else
        return false;
    }
    /// <summary>
    /// The number of departments under the root is cached once under a single key shared by every
    /// level in the Container.
    /// </summary>
    private bool DepartmentNameIncluded() {
      string key = "DEPARTMENTCOUNT";
      if (_BusinessCore.Container.ContainsKey(key) && _BusinessCore.Container[key] is int)
        return (int)_BusinessCore.Container[key] > 1;
      else {
        int count = _BusinessCore.GetLevelRoot().ChildLevels.Count;
        _BusinessCore.Container[key] = count;
        return count > 1;
      }
    }

    private Level _Categorization = null;
    /// <summary>
    /// For a category, the nearest categorization ancestor; if there is none,
    /// ELevelHasNotCategorization is thrown. A categorization returns itself and other types return
    /// null.
    /// </summary>
    public Level Categorization {
      get {
        if (_Categorization == null) {
          if (Type == (int)EnumLevelType.CATEGORY) {
            for (int i = 0; i < ParentLevels.Count; i++) {
              Level actLevel = ParentLevels[i];
              if (actLevel.Type == (int)EnumLevelType.CATEGORIZATION) {
                _Categorization = actLevel;
                break;
              }
            }

            if (_Categorization == null)
              throw new ELevelHasNotCategorization();
          }
          else if (Type == (int)EnumLevelType.CATEGORIZATION) _Categorization = this;
        }
        return _Categorization;
      }
    }

    /// <summary>
    /// Returns the existing row for this language and level if present. Otherwise it creates a new
    /// row and adds it to LevelLangAttrs, so repeated calls never make duplicates. The first call
    /// loads LevelLangAttrs from the database.
    /// </summary>
    public BaseBusinessObject AddNewLanguageAttrs(Language inLanguage) {
      LevelLangAttrs result = null;
      for (int i = 0; i < LevelLangAttrs.Count; i++) {
        if (LevelLangAttrs[i].Language.Compare(inLanguage) && LevelLangAttrs[i].Level.Compare(this)) {
          result = LevelLangAttrs[i];
          break;
        }
      }

      if (result == null) {
				result = new LevelLangAttrs(_BusinessCore, this, inLanguage, true);
        LevelLangAttrs.Add(result);
      }
      return result;
    }

    /// <summary>
    /// Falls back to the default-language row and returns null when neither exists.
    /// </summary>
    public LevelLangAttrs GetLevelLangAttrs(Language lang) {
      LevelLangAttrs result = LevelLangAttrs.FindValueByLanguage(lang.IDLanguage);
      if (result == null)
        result = LevelLangAttrs.FindValueByLanguage(_BusinessCore.GetDefaultLanguageID());
      return result;
    }
    /// <summary>
    /// Inside a LevelCollection, uses the collection's shared per-language query, fetched again
    /// only when the language differs from the last one asked, and finds this level by
    /// CollectionIndex. Outside a collection it searches its own rows with no default fallback.
    /// </summary>
    public LevelLangAttrs GetLevelLangAttrs(int IDLanguage) {
      if (this.ParentCollection is LevelCollection) {
        SubQueryPageCollection langAttrCollection = ((LevelCollection)(ParentCollection)).QueryCollectionLang;
        int oldIDLanguage = ((LevelCollection)(ParentCollection)).IDQueryLanguage;
        if (langAttrCollection == null || IDLanguage != oldIDLanguage) {
          langAttrCollection = ((LevelCollection)(ParentCollection)).GetLevelLangs(IDLanguage);
          ((LevelCollection)(ParentCollection)).IDQueryLanguage = IDLanguage;
        }
        object obj = langAttrCollection.FindValueByID(CollectionIndex, string.Empty);
        if (obj!=null && obj is  LevelLangAttrs) {
          return (LevelLangAttrs)obj;
        }
        else
          return null;
      }
      else
        return LevelLangAttrs.FindValueByLanguage(IDLanguage);
    }
    /// <summary>
    /// Exposes LevelLangAttrs through the language-dependent contract as a general collection type.
    /// </summary>
    public Quaretix.InShop.BusinessLayer.BasicCollection LanguageAttrs {
      get {
        return LevelLangAttrs;
      }
    }

    /// <summary>
    /// Creates a new child with Ordering set to the largest child Ordering plus 1000. For example,
    /// children at 1000 and 3000 give 4000, and no children give 1000. The child is added to
    /// ChildLevels. The constructor throws if this level is unsaved.
    /// </summary>
    public Level CreateSubLevel() {
      Level SubLevel = new Level(_BusinessCore, this);
      int MaxOrdering = 0;
      for (int i = 0; i < ChildLevels.Count; i++) {
        if (ChildLevels[i].Ordering > MaxOrdering) MaxOrdering = ChildLevels[i].Ordering;
      }
      SubLevel.Ordering = MaxOrdering + 1000;
      ChildLevels.Add(SubLevel);

      // Sets Type again after the constructor did. The default branch makes any child of a
      // categorization, category or unknown type a CATEGORY.
      switch (Type) {
        case (short)EnumLevelType.ROOT:
          SubLevel.Type = (short)EnumLevelType.DEPARTMENT;
          break;
        case (short)EnumLevelType.DEPARTMENT:
          SubLevel.Type = (short)EnumLevelType.CATEGORIZATION;
          break;
        default:
          SubLevel.Type = (short)EnumLevelType.CATEGORY;
          break;
      }

      return SubLevel;
    }

    /// <summary>
    /// For an unsaved level, returns an empty, manually filled collection without a query.
    /// Otherwise the view is filtered on the IsDiscount, IDLevel (this key) and DiscountType
    /// constraints.
    /// </summary>
    public AccountCollection GetAccountsWithSpecialDiscount() {
      AccountCollection result = new AccountCollection(_BusinessCore, "AccountsWithSpecialDiscount");
      if (_SaveState == EnumSaveState.INSERTED) {
        result.ManuallyFilled = true;
      } else {
        WhereFilterValue filterValue;
        filterValue = result.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IsDiscount"));
        filterValue.CompareOperator = EnumCompareOperator.NOTEQUAL; //<>''
        filterValue = result.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDLevel"));
        filterValue.CompareOperator = EnumCompareOperator.EQUAL;
        filterValue.Value = PrimaryKey;
        filterValue = result.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("DiscountType"));
        filterValue.CompareOperator = EnumCompareOperator.EQUAL;
        filterValue.Value = (short)EnumDiscountType.ACCOUNT;
        result = result.GetView() as AccountCollection;
      }
      return result;
    }

    /// <summary>
    /// Same three filters and the same empty result for an unsaved level, but over account groups.
    /// </summary>
    public AccountGroupCollection GetAccountGroupsWithSpecialDiscount() {
      AccountGroupCollection result = new AccountGroupCollection(_BusinessCore, "AccountGroupsWithSpecialDiscount");
      if (_SaveState == EnumSaveState.INSERTED) {
        result.ManuallyFilled = true;
      } else {
        WhereFilterValue filterValue;
        filterValue = result.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IsDiscount"));
        filterValue.CompareOperator = EnumCompareOperator.NOTEQUAL; //<>''
        filterValue = result.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDLevel"));
        filterValue.CompareOperator = EnumCompareOperator.EQUAL;
        filterValue.Value = PrimaryKey;
        filterValue = result.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("DiscountType"));
        filterValue.CompareOperator = EnumCompareOperator.EQUAL;
        filterValue.Value = (short)EnumDiscountType.ACCOUNT;
        result = result.GetView() as AccountGroupCollection;
      }
      return result;
    }

    /// <summary>
    /// When source is null or includes SELF, the list holds picture and thumbnail entries first,
    /// then the base entries, then one banner entry per language row named "Banners-&lt;code&gt;".
    /// Otherwise only the base entries are returned. Iterating LanguageAttrs loads every language
    /// row.
    /// </summary>
    public override PictureInfo[] GetPictureInfos(EnumPictureInfoSource? source) {
      var result = base.GetPictureInfos(source);
      if (source == null || (source.Value & EnumPictureInfoSource.SELF) == EnumPictureInfoSource.SELF) {
        List<PictureInfo> list = new List<PictureInfo>();
        PictureInfo[] pictInfos1 = new PictureInfo[] { new PictureInfo(), new PictureInfo() };
        pictInfos1[0].Path = Picture;
        pictInfos1[0].PictureID = IDPicture;
        pictInfos1[0].Property = "Pictures";
        pictInfos1[0].ObjectDef = "Catalogue\\Levels";
        pictInfos1[0].ExternalID = this.ISObject.ExternalID;
        pictInfos1[0].IDISObjectType = this.ISObject.IDISObjectType;

        pictInfos1[1].Path = Thumbnail;
        pictInfos1[1].PictureID = IDThumbnail;
        pictInfos1[1].Property = "Thumbs";
        pictInfos1[1].ObjectDef = "Catalogue\\Levels";
        pictInfos1[1].ExternalID = this.ISObject.ExternalID;
        pictInfos1[1].IDISObjectType = this.ISObject.IDISObjectType;

        List<PictureInfo> list2 = new List<PictureInfo>();
        for (int j = 0; j < this.LanguageAttrs.Count; j++) {
          LevelLangAttrs attrs = this.LanguageAttrs[j] as LevelLangAttrs;
          PictureInfo pict = new PictureInfo();
          pict.Path = attrs.Banner;
          pict.PictureID = attrs.IDBanner;
          pict.Property = string.Format("Banners-{0}", attrs.GetLangCode());
          pict.ObjectDef = "Catalogue\\Levels";
          pict.ExternalID = this.ISObject.ExternalID;
          pict.IDISObjectType = this.ISObject.IDISObjectType;
          list2.Add(pict);
        }
        list.AddRange(pictInfos1);
        list.AddRange(result);
        list.AddRange(list2.ToArray());
        return list.ToArray();
      } else
        return result;
    }


    /// <summary>
    /// Case-insensitive: "WELCOME" and "CATALOGUE" name built-in targets, anything else is the
    /// level's own page.
    /// </summary>
    private bool IsOwnPage(string url) {
      return url.ToUpper() != "WELCOME" && url.ToUpper() != "CATALOGUE";
    }

    /// <summary>
    /// A language-independent own page is combined with ReferID. A language-dependent one uses the
    /// active language's address combined with ReferID + "_" + the language's UniqueID.
    /// System.IO.Path.Combine joins them with the platform separator. With no default page, or no
    /// address for the active language, the result is "CATALOGUE".
    /// </summary>
    public string DefaultPage {
      get {
        URLReference url = this.ISObject.GetDefaultPage();
        if (url != null) {//je zde nastaven defaultPage
          if (url.LangInDependent)
            if (IsOwnPage(url.URLAddress))
              return System.IO.Path.Combine(this.ReferID, url.URLAddress);
            else
              return url.URLAddress;
          else {
            // Missing language attributes lead to "CATALOGUE" rather than another language's page.
            URLReferenceLangAttrs langUrl = url.URLReferenceLangAttrs.FindAttrsByLang(_BusinessCore.ActiveLanguage);
            if (langUrl != null) {
              if (IsOwnPage(langUrl.URLAddress))
                return System.IO.Path.Combine(this.ReferID + "_" + _BusinessCore.ActiveLanguage.UniqueID, langUrl.URLAddress);
              else
                return langUrl.URLAddress;
            } else
              return "CATALOGUE";
          }
        }
        else
          return "CATALOGUE";
      }
      // An empty value removes the default-page reference. "CATALOGUE" in any case is stored
      // upper-cased. Any other value creates a language-independent reference or updates an
      // existing one's type and address, leaving its LangInDependent flag unchanged. The CATALOGUE
      // branch forces language independence only when it changes the reference type.
      set {
        URLReference url = this.ISObject.GetDefaultPage();
        if (string.IsNullOrEmpty(value)) {
          if (url != null)
            this.ISObject.UrlReferences.Remove(url);
        }
        else if (value.ToUpper() == "CATALOGUE") {
          if (url == null) {
            url = this.ISObject.AddNewUrlReference();
            url.LangInDependent = true;
            url.ReferenceType = (short)URLReference.EnumUrlReferenceType.DEFAULTPAGE;
            url.URLAddress = "CATALOGUE";
          }
          else {
            if (url.ReferenceType == (short)URLReference.EnumUrlReferenceType.DEFAULTPAGE)
              url.URLAddress = "CATALOGUE";
            else {
              url.ReferenceType = (short)URLReference.EnumUrlReferenceType.DEFAULTPAGE;
              url.LangInDependent = true;
              url.URLAddress = "CATALOGUE";
            }
          }
        }
        else {
          if (url == null) {
            url = this.ISObject.AddNewUrlReference();
            url.LangInDependent = true;
            url.ReferenceType = (short)URLReference.EnumUrlReferenceType.DEFAULTPAGE;
            url.URLAddress = value;
          }
          else {
            url.ReferenceType = (short)URLReference.EnumUrlReferenceType.DEFAULTPAGE;
            url.URLAddress = value;
          }
        }
      }
    }


    /// <summary>
    /// Rewrites Picture, Thumbnail and the active-language Banner through their setters, so
    /// replaced names land in the Prev fields. It then always saves, even when nothing changed.
    /// </summary>
    public override void ReUpdateFilePaths(string AbsolutePath) {
      if (!string.IsNullOrEmpty(Picture))
        Picture = ReUpdatePath(Picture, AbsolutePath);
      if (!string.IsNullOrEmpty(Thumbnail))
        Thumbnail = ReUpdatePath(Thumbnail, AbsolutePath);

      if (!string.IsNullOrEmpty(Banner))
        Banner = ReUpdatePath(Banner, AbsolutePath);

      Save();
    }

    /// <summary>
    /// http/https URLs stay unchanged, case-insensitively. A rooted path is cut to its file name,
    /// for example "C:\img\a.jpg" → "a.jpg". A relative path is cut to its file name only when that
    /// file exists under AbsolutePath; otherwise it is returned unchanged.
    /// </summary>
    public static string ReUpdatePath(string OldPath, string AbsolutePath) {
      if (OldPath.ToLower().StartsWith("http://") || OldPath.ToLower().StartsWith("https://"))
        return OldPath;
      else if (System.IO.Path.IsPathRooted(OldPath)) {
        return System.IO.Path.GetFileName(OldPath);//vrati jenom jmeno souboru bez adresare
      }
      else {
        if (System.IO.File.Exists(System.IO.Path.Combine(AbsolutePath, OldPath))) {
          return System.IO.Path.GetFileName(OldPath);
        }
        else
          return OldPath;
      }
    }

    /// <summary>
    /// Runs the stored procedure and treats any count above zero as existing. A null scalar
    /// converts to 0 and gives false.
    /// </summary>
    public bool PictureExists(string Name, short PictureType) {
      SqlParameter[] Params = new SqlParameter[3];
      Params[0] = new SqlParameter("@intIDLevel", PrimaryKey);
      Params[1] = new SqlParameter("@strPictureName", Name);
      Params[2] = new SqlParameter("@strPictureType", PictureType);
      object DBResult = this._BusinessCore.DBEngineMod.ExecuteScalar("sp_levelpicture_exists", Params);
      int Result = Convert.ToInt32(DBResult);
      return Result > 0;
    }

    /// <summary>
    /// File-list properties go to the base class. "pictures" and "thumbs" (any case) map to
    /// IDPicture and IDThumbnail. "banners-&lt;code&gt;" returns the banner ID of the language with
    /// that code. Anything else, including "banners" with no code or an unknown code, returns an
    /// empty string.
    /// </summary>
    public override string GetPictureGuid(string Property) {
      if (IsFilesProp(Property)) return base.GetPictureGuid(Property);
      else {
        switch (Property.ToLower()) {
          case PICTURES_PROPERTY:
            return IDPicture;
          case THUMBS_PROPERTY:
            return IDThumbnail;
          default:
            if (Property.ToLower().StartsWith(BANNERS_PROPERTY)) {
              string[] split = Property.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
              if (split.Length > 1) {
                string langcode = split[1];
                LevelLangAttrs attrs = ((LevelLangAttrsCollection)this.LanguageAttrs).FindByLangCode(langcode);
                if (attrs != null)
                  return attrs.IDBanner;
              }
            }
            break;
        }
        return String.Empty;
      }
    }

    /// <summary>
    /// Same mapping as GetPictureGuid; only the base-class call is awaited.
    /// </summary>
    public override async Task<string> GetPictureGuidAsync(string Property) {
      if (IsFilesProp(Property)) return await base.GetPictureGuidAsync(Property);
      else {
        switch (Property.ToLower()) {
          case PICTURES_PROPERTY:
            return IDPicture;
          case THUMBS_PROPERTY:
            return IDThumbnail;
          default:
            if (Property.ToLower().StartsWith(BANNERS_PROPERTY)) {
              string[] split = Property.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
              if (split.Length > 1) {
                string langcode = split[1];
                LevelLangAttrs attrs = ((LevelLangAttrsCollection)this.LanguageAttrs).FindByLangCode(langcode);
                if (attrs != null)
                  return attrs.IDBanner;
              }
            }
            break;
        }
        return String.Empty;
      }
    }

    /// <summary>
    /// Uses the IDPicture and IDThumbnail setters, so a replaced ID is queued in the Prev fields
    /// for removal on save. A banner with an unknown language code is ignored.
    /// </summary>
    public override void SetPictureGuid(string Property, string guid) {
      if (IsFilesProp(Property)) base.SetPictureGuid(Property, guid);
      else {
        switch (Property.ToLower()) {
          case PICTURES_PROPERTY:
            IDPicture = guid;
            break;
          case THUMBS_PROPERTY:
            IDThumbnail = guid;
            break;
          default:
            if (Property.ToLower().StartsWith(BANNERS_PROPERTY)) {
              string[] split = Property.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
              if (split.Length > 1) {
                string langcode = split[1];
                LevelLangAttrs attrs = ((LevelLangAttrsCollection)this.LanguageAttrs).FindByLangCode(langcode);
                if (attrs != null)
                  attrs.IDBanner = guid;
              }
            }
            break;
        }
      }
    }

    public override async Task SetPictureGuidAsync(string Property, string guid) {
      if (IsFilesProp(Property)) await base.SetPictureGuidAsync(Property, guid);
      else {
        switch (Property.ToLower()) {
          case PICTURES_PROPERTY:
            IDPicture = guid;
            break;
          case THUMBS_PROPERTY:
            IDThumbnail = guid;
            break;
          default:
            if (Property.ToLower().StartsWith(BANNERS_PROPERTY)) {
              string[] split = Property.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
              if (split.Length > 1) {
                string langcode = split[1];
                LevelLangAttrs attrs = ((LevelLangAttrsCollection)this.LanguageAttrs).FindByLangCode(langcode);
                if (attrs != null)
                  attrs.IDBanner = guid;
              }
            }
            break;
        }
      }
    }

    /// <summary>
    /// Returns -1 for any property it does not recognise.
    /// </summary>
    public override int GetPictureType(string Property) {
      if (IsFilesProp(Property)) return base.GetPictureType(Property);
      else {
        switch (Property.ToLower()) {
          case PICTURES_PROPERTY:
            return (int)EnumLevelPicture.Picture;
          case THUMBS_PROPERTY:
            return (int)EnumLevelPicture.Thumbnail;
          default:
            if (Property.ToLower().StartsWith(BANNERS_PROPERTY))
              return (int)EnumLevelPicture.Banner;
            break;
        }
        return -1;
      }
    }

    /// <summary>
    /// Exposes the ISObject's other URL references for exchange.
    /// </summary>
    [ExchangeAttrs(true, "ISObject", "ISObject")]
    public Quaretix.InShop.BusinessLayer.URLReferenceCollection LevelPages {
      get {
        return this.OtherUrlReferences;
      }
    }

    /// <summary>
    /// Level pictures always use the default picture level.
    /// </summary>
    public override int GetPictureLevel(string Property) {
      if (IsFilesProp(Property)) return base.GetPictureLevel(Property);
      else
        return (int)EnumPictureLevel.DEFAULT_LEVEL;
    }

    /// <summary>
    /// Thumbnails are disabled only for file-list properties.
    /// </summary>
    public override bool ThumbIsDisabled(string property) {
      if (IsFilesProp(property)) return true;
      else
        return false;
    }

    /// <summary>
    /// Level pictures use this level's primary key as their sub-level.
    /// </summary>
    public override int GetPictureSubLevel(string Property) {
      if (IsFilesProp(Property)) return base.GetPictureSubLevel(Property);
      else
        return this.PrimaryKey;
    }

    #region Default language names
    /// <summary>
    /// The language is found by its external ID. The getter returns null when the language or its
    /// row is missing.
    /// </summary>
    public string DefaultNameCS {
      get {
        var lang = _BusinessCore.GetLanguageByExtID("CS");
        if (lang != null) {
          var attrs = this.LevelLangAttrs.FindValueByLanguage(lang.IDLanguage);
          if (attrs != null)
            return attrs.Name;
          else
            return null;
        }
        else
          return null;
      }
      // Acts only when no row exists for the language, creating one with this name. An existing
      // name is never overwritten, and the DefaultNameEN, SK and DE setters behave the same way.
      set {
        Language lang = _BusinessCore.GetLanguageByExtID("CS");
        if (lang != null) {
          LevelLangAttrs attrs = this.LevelLangAttrs.FindValueByLanguage(lang.IDLanguage);
          if (attrs == null) {
            attrs = (LevelLangAttrs)AddNewLanguageAttrs(lang);
            attrs.Name = value;
          }
        }
      }
    }
    public string DefaultNameEN {
      get {
        var lang = _BusinessCore.GetLanguageByExtID("EN");
        if (lang != null) {
          var attrs = this.LevelLangAttrs.FindValueByLanguage(lang.IDLanguage);
          if (attrs != null)
            return attrs.Name;
          else
            return null;
        }
        else
          return null;
      }
      set {
        Language lang = _BusinessCore.GetLanguageByExtID("EN");
        if (lang != null) {
          LevelLangAttrs attrs = this.LevelLangAttrs.FindValueByLanguage(lang.IDLanguage);
          if (attrs == null) {
            attrs = (LevelLangAttrs)AddNewLanguageAttrs(lang);
            attrs.Name = value;
          }
        }
      }
    }
    public string DefaultNameSK {
      get {
        var lang = _BusinessCore.GetLanguageByExtID("SK");
        if (lang != null) {
          var attrs = this.LevelLangAttrs.FindValueByLanguage(lang.IDLanguage);
          if (attrs != null)
            return attrs.Name;
          else
            return null;
        }
        else
          return null;
      }
      set {
        Language lang = _BusinessCore.GetLanguageByExtID("SK");
        if (lang != null) {
          LevelLangAttrs attrs = this.LevelLangAttrs.FindValueByLanguage(lang.IDLanguage);
          if (attrs == null) {
            attrs = (LevelLangAttrs)AddNewLanguageAttrs(lang);
            attrs.Name = value;
          }
        }
      }
    }
    public string DefaultNameDE {
      get {
        var lang = _BusinessCore.GetLanguageByExtID("DE");
        if (lang != null) {
          var attrs = this.LevelLangAttrs.FindValueByLanguage(lang.IDLanguage);
          if (attrs != null)
            return attrs.Name;
          else
            return null;
        }
        else
          return null;
      }
      set {
        Language lang = _BusinessCore.GetLanguageByExtID("DE");
        if (lang != null) {
          LevelLangAttrs attrs = this.LevelLangAttrs.FindValueByLanguage(lang.IDLanguage);
          if (attrs == null) {
            attrs = (LevelLangAttrs)AddNewLanguageAttrs(lang);
            attrs.Name = value;
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// Uses PageDescription when it is non-empty, otherwise Description, always converted to plain
    /// text.
    /// </summary>
    public string MetaDescription {
      get {
        return string.IsNullOrEmpty(this.PageDescription) ? SafeHtml.HTMLToPlainText(this.Description) : SafeHtml.HTMLToPlainText(this.PageDescription);
      }
    }
    /// <summary>
    /// Uses Title when it is non-empty, otherwise Name, converted to plain text.
    /// </summary>
    public string MetaTitle {
      get {
        return string.IsNullOrEmpty(this.Title) ? SafeHtml.HTMLToPlainText(this.Name) : SafeHtml.HTMLToPlainText(this.Title);
      }
    }

    /// <summary>
    /// Copies the default-language row into an existing or new row for lang. Language is set again
    /// afterwards so the target keeps lang whatever the copy assigned. Does nothing when there is
    /// no default-language row.
    /// </summary>
    public override void CopyLangTexts(Language lang) {
      var defAttrs=this.LevelLangAttrs.FindValueByLanguage(_BusinessCore.GetDefaultLanguage().IDLanguage);
      if (defAttrs != null) {
        var attrs = (LevelLangAttrs)AddNewLanguageAttrs(lang);
        defAttrs.CloneItem(attrs);
        attrs.Language = lang;
      }
    }

    /// <summary>
    /// A row that is still pending insert does not count as existing.
    /// </summary>
    public override bool ExistLangTexts(Language lang) {
      BaseBusinessObject attrs = this.LevelLangAttrs.FindValueByLanguage(lang.IDLanguage);
      return attrs != null && (attrs.SaveState != EnumSaveState.INSERTED);
    }


    /// <summary>
    /// True when the chain has a visible root, department and categorization. Each ancestor's own
    /// Hidden flag is checked, not IsHidden. The level's own type also counts: a root satisfies all
    /// three, and a department satisfies department and categorization. For example, a category
    /// under a hidden department returns false.
    /// </summary>
    public bool CheckLevelParent() {
      bool hasDepartment = false;
      bool hasCategorization = false;
      bool hasRoot = false;
      for (int i = 0; i < ParentLevels.Count; i++) {
        Level actLevel = ParentLevels[i];
        if (actLevel.Type == (int)EnumLevelType.CATEGORIZATION && !actLevel.Hidden) {
          hasCategorization = true;
        }
        if (actLevel.Type == (int)EnumLevelType.DEPARTMENT && !actLevel.Hidden) {
          hasDepartment = true;
        }
        if (actLevel.Type == (int)EnumLevelType.ROOT && !actLevel.Hidden) {
          hasRoot = true;
        }
      }
      // The flags are set by type after the ancestor scan, so a hidden level still satisfies its
      // own type.
      switch (Type) {
        case (int)EnumLevelType.ROOT:
          hasDepartment = true;
          hasCategorization = true;
          hasRoot = true;
          break;
        case (int)EnumLevelType.CATEGORIZATION:
          hasCategorization = true;
          break;
        case (int)EnumLevelType.DEPARTMENT:
          hasDepartment = true;
          hasCategorization = true;
          break;
      }

      return (hasDepartment && hasRoot && hasCategorization);
    }

    private ParamCollectionInLevel _ParamsInLevel = null;
    /// <summary>
    /// Lazily created parameter collection; SaveAttrs does not save it.
    /// </summary>
    public ParamCollectionInLevel ParamsInLevel {
      get {
        if (_ParamsInLevel == null)
          _ParamsInLevel = new ParamCollectionInLevel(_BusinessCore, "ParamsInLevel", this);
        return _ParamsInLevel;
      }
    }

    /// <summary>
    /// Compares only against ParentLevels IDs, whereas IsChildOfLevel also matches the level's own
    /// ID.
    /// </summary>
    public bool getIsInLevel(Level parent) {
      for (int i = 0; i < this.ParentLevels.Count; i++) {
        Level actLevel = this.ParentLevels[i];
        if (actLevel.IDLevel == parent.IDLevel)
          return true;
      }
      return false;
    }
    
    /// <summary>
    /// Reflects the public fields of LevelAttributes. In short mode it keeps only the eight core
    /// fields named below. The two static tables that call this are initialised after _initLock in
    /// source order, so the lock exists; the null check covers any earlier call.
    /// </summary>
    private static EnhFieldInfo[] initAttrFieldInfos(bool onlyShortData) {
      if (_initLock == null) _initLock = new object();
      lock (_initLock) {
        List<EnhFieldInfo> list = new List<EnhFieldInfo>();
        Type t = typeof(LevelAttributes);
        FieldInfo[] fi = t.GetFields();
        foreach (FieldInfo finfo in fi) {
          if (onlyShortData && 
              (finfo.Name != "IDLevel" && 
               finfo.Name != "Type" && 
               finfo.Name != "Ordering" &&
               finfo.Name != "Hidden" &&
               finfo.Name != "ShowLeafProducts" &&
               finfo.Name != "SaleForbidden" &&
               finfo.Name != "IDParentLevel" &&
               finfo.Name != "IDPropertyGroup")
             ) {
            continue;
          }
          EnhFieldInfo einfo = new EnhFieldInfo(finfo);
          list.Add(einfo);
        }
        return list.ToArray();
      }
    }

    private static object _initLock = new object();
    /// <summary>
    /// Built once per process and shared by all instances.
    /// </summary>
    private static EnhFieldInfo[] _attributeFields = initAttrFieldInfos(false);
    private static EnhFieldInfo[] _shortAttributeFields = initAttrFieldInfos(true);
    /// <summary>
    /// The short list is used when the row was loaded with only short data, for example by
    /// AllChildLevelsTable.
    /// </summary>
    protected override IEnumerable<FieldInfo> GetAttributeFields() {
      if (_ObjectData != null && _ObjectData.OnlyShortData)
        return _shortAttributeFields;
      else
        return _attributeFields;
    }
    private static BusinessObjectConfig _config = null;
    /// <summary>
    /// A static cache shared by every Level; the first call fills it under _initLock.
    /// </summary>
    public override BusinessObjectConfig GetConfig() {
      if (_config == null) {
        lock (_initLock) {
          _config = base.GetConfig();
        }
      }
      return _config;
    }


    /// <summary>
    /// The price bounds all come from SearchSelectedProducts, so reading any of them creates that
    /// collection.
    /// </summary>
    public double MinPrice {
      get { return SearchSelectedProducts.MinPrice; }
    }

    public double MaxPrice {
      get { return SearchSelectedProducts.MaxPrice; }
    }

    public double MaxPriceInActiveCurrency {
      get { return SearchSelectedProducts.MaxPriceInActiveCurrency; }
    }

    public double MinPriceInActiveCurrency {
      get { return SearchSelectedProducts.MinPriceInActiveCurrency; }
    }

    /// <summary>
    /// Returns the first child in ChildLevels order whose own Hidden flag is false, or null if
    /// there is none.
    /// </summary>
    public Level GetFirstVisibleChildLevel() {
      Level result=null;
      foreach (Level level in this.ChildLevels) { 
        if (!level.Hidden) {
          result=level;
          break;
        }
      }
      return result;
    }

    /// <summary>
    /// The per-level external category collection. GetExternalCategory in XML-feed mode may fill it
    /// from the shared collection of all levels instead.
    /// </summary>
    private ExternalCategoryForLevelCollectionForLevel _ExternalCategories = null;
    [ExchangeAttrs(true, "Level")]
    public ExternalCategoryForLevelCollectionForLevel ExternalCategories {
      get {
        if (_ExternalCategories == null) {
          _ExternalCategories = new ExternalCategoryForLevelCollectionForLevel(_BusinessCore, "ExternalCategoriesForLevel", this);
        }
        return _ExternalCategories;
      }
    }

    /// <summary>
    /// Each of these properties reads or writes this level's mapping for its service, in the format
    /// parsed by GetExternalCategoryCode. The getter returns null when no mapping exists.
    /// </summary>
    public string ExternalCategoryForHeurekaCZ{
      get {
        ExternalCategoryForLevel before = ExternalCategories.FindService(EnumExternalService.HeurekaCZ);
        if (before != null)
          return before.ExternalCategory;
        else
          return null;
      }
      // An empty value removes an existing mapping. A non-empty value updates the existing entry
      // or creates and adds a new one. An empty value with no mapping changes nothing.
      set {
        ExternalCategoryForLevel before = ExternalCategories.FindService(EnumExternalService.HeurekaCZ);
        if (before!=null) { 
          if (string.IsNullOrEmpty(value)) {
            ExternalCategories.Remove(before);
          }
          else
            before.ExternalCategory = value;
        }
        else { 
          if (!string.IsNullOrEmpty(value)) {
            before = new ExternalCategoryForLevel(_BusinessCore, this, (short)EnumExternalService.HeurekaCZ, true);
            ExternalCategories.Add(before);
            before.ExternalCategory = value;
          }
        }
      }
    }

    public string ExternalCategoryForHeurekaSK {
      get {
        ExternalCategoryForLevel before = ExternalCategories.FindService(EnumExternalService.HeurekaSK);
        if (before != null)
          return before.ExternalCategory;
        else
          return null;
      }
      set {
        ExternalCategoryForLevel before = ExternalCategories.FindService(EnumExternalService.HeurekaSK);
        if (before != null) {
          if (string.IsNullOrEmpty(value)) {
            ExternalCategories.Remove(before);
          }
          else
            before.ExternalCategory = value;
        }
        else {
          if (!string.IsNullOrEmpty(value)) {
            before = new ExternalCategoryForLevel(_BusinessCore, this, (short)EnumExternalService.HeurekaSK, true);
            ExternalCategories.Add(before);
            before.ExternalCategory = value;
          }
        }
      }
    }

    public string ExternalCategoryForGoogleCZ{
      get {
        ExternalCategoryForLevel before = ExternalCategories.FindService(EnumExternalService.GoogleCZ);
        if (before != null)
          return before.ExternalCategory;
        else
          return null;
      }
      set {
        ExternalCategoryForLevel before = ExternalCategories.FindService(EnumExternalService.GoogleCZ);
        if (before != null) {
          if (string.IsNullOrEmpty(value)) {
            ExternalCategories.Remove(before);
          }
          else
            before.ExternalCategory = value;
        }
        else {
          if (!string.IsNullOrEmpty(value)) {
            before = new ExternalCategoryForLevel(_BusinessCore, this, (short)EnumExternalService.GoogleCZ, true);
            ExternalCategories.Add(before);
            before.ExternalCategory = value;
          }
        }
      }
    }
    public string ExternalCategoryForGoogleSK {
      get {
        ExternalCategoryForLevel before = ExternalCategories.FindService(EnumExternalService.GoogleSK);
        if (before != null)
          return before.ExternalCategory;
        else
          return null;
      }
      set {
        ExternalCategoryForLevel before = ExternalCategories.FindService(EnumExternalService.GoogleSK);
        if (before != null) {
          if (string.IsNullOrEmpty(value)) {
            ExternalCategories.Remove(before);
          }
          else
            before.ExternalCategory = value;
        }
        else {
          if (!string.IsNullOrEmpty(value)) {
            before = new ExternalCategoryForLevel(_BusinessCore, this, (short)EnumExternalService.GoogleSK, true);
            ExternalCategories.Add(before);
            before.ExternalCategory = value;
          }
        }
      }
    }

    public string ExternalCategoryForZboziCZ {
      get {
        ExternalCategoryForLevel before = ExternalCategories.FindService(EnumExternalService.ZboziCZ);
        if (before != null)
          return before.ExternalCategory;
        else
          return null;
      }
      set {
        ExternalCategoryForLevel before = ExternalCategories.FindService(EnumExternalService.ZboziCZ);
        if (before != null) {
          if (string.IsNullOrEmpty(value)) {
            ExternalCategories.Remove(before);
          }
          else
            before.ExternalCategory = value;
        }
        else {
          if (!string.IsNullOrEmpty(value)) {
            before = new ExternalCategoryForLevel(_BusinessCore, this, (short)EnumExternalService.ZboziCZ, true);
            ExternalCategories.Add(before);
            before.ExternalCategory = value;
          }
        }
      }
    }

    private Dictionary<string, SearchSelectedProductCollectionForLevels> _SearchSelectedProductCollectionForLevelsTable = null;
    /// <summary>
    /// Cached per instance by the lower-cased conditions string, so "A=1" and "a=1" share an entry.
    /// The string only selects the cache slot; a new "ProductsForSubLevels" collection gets no
    /// conditions here.
    /// </summary>
    public SearchSelectedProductCollectionForLevels GetProductCollectionForChildLevels(string conditions) {
      if (_SearchSelectedProductCollectionForLevelsTable == null)
        _SearchSelectedProductCollectionForLevelsTable = new Dictionary<string, SearchSelectedProductCollectionForLevels>();

      SearchSelectedProductCollectionForLevels result = null;
      string condLower=conditions.ToLower();
      if (_SearchSelectedProductCollectionForLevelsTable.ContainsKey(condLower))
        result = _SearchSelectedProductCollectionForLevelsTable[condLower];
      else {
        result = new SearchSelectedProductCollectionForLevels(_BusinessCore, "ProductsForSubLevels", this);
        _SearchSelectedProductCollectionForLevelsTable.Add(condLower, result);
      }
      return result;
    }

    /// <summary>
    /// Replaces only an existing entry and ignores keys that were never created.
    /// </summary>
    public void UpdateProductCollectionForChildLevels(string conditions, SearchSelectedProductCollectionForLevels collection) { 
      if (_SearchSelectedProductCollectionForLevelsTable!=null) {
        if (_SearchSelectedProductCollectionForLevelsTable.ContainsKey(conditions.ToLower()))
          _SearchSelectedProductCollectionForLevelsTable[conditions.ToLower()] = collection;
      }
    }

    #region PrimaryKeyLabel metoda

    /// <summary>
    /// Static cache shared by all instances; an empty or null value is computed again.
    /// </summary>
    private static string _primaryKeyLabelLower = null;
    protected override string GetPrimaryKeyLabelLower() {
      if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
        return _primaryKeyLabelLower;
      else {
        _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
        return _primaryKeyLabelLower;
      }
    }
    #endregion
    /// <summary>
    /// Zjistí, zda je uvedený thumbnail shodný s nìjakým thumbnailem vyskytujícím se podle 
    /// tabulky LevelPicture (tj. ve všech jazycích) u nìktere z kategorií.
    /// </summary>
    public bool IsAmbiguousThumbnail(string thumbnail) {
      // Empty names short-circuit to false without a database call. The check passes this level's
      // ID along with the thumbnail type.
      if (string.IsNullOrEmpty(thumbnail)) {
        return false;
      }
      if (this._BusinessCore.IsAmbiguousLevelPicture(thumbnail, this.IDLevel, BusinessCore.EnumProductPicture.THUMBNAIL))
        return true;
      else
        return false;
    }

    /// <summary>
    /// Zjistí, zda je uveden picture shodný s nìkterým picture vyskytujícím se podle 
    /// tabulky LevelPicture (tj. ve všech jazycích) u nìktere z kategorií.
    /// </summary>
    public bool IsAmbiguousPicture(string picture) {
      if (string.IsNullOrEmpty(picture)) {
        return false;
      }
      if (this._BusinessCore.IsAmbiguousLevelPicture(picture, this.IDLevel, BusinessCore.EnumProductPicture.PICTURE))
        return true;
      else
        return false;
    }

    /// <summary>
    /// Zjistí, zda je uvedený pictureID shodný s nìjakým pictureID vyskytujícím se podle 
    /// tabulky LevelPicture (tj. ve všech jazycích) u nìktere z kategorií.
    /// </summary>
    public bool IsAmbiguousPictureID(string idPicture) {
      if (string.IsNullOrEmpty(idPicture)) {
        return false;
      }
      if (this._BusinessCore.IsAmbiguousLevelPicture(idPicture, this.IDLevel, BusinessCore.EnumProductPicture.PICTUREID))
        return true;
      else
        return false;
    }

    /// <summary>
    /// Zjistí, zda je uvedený thumbnailID shodný s nìjakým thumbnailID vyskytujícím se podle 
    /// tabulky LevelPicture (tj. ve všech jazycích) u nìktere z kategorií.
    /// </summary>
    public bool IsAmbiguousThumbnailID(string idThumbnail) {
      if (string.IsNullOrEmpty(idThumbnail)) {
        return false;
      }
      if (this._BusinessCore.IsAmbiguousLevelPicture(idThumbnail, this.IDLevel, BusinessCore.EnumProductPicture.THUMBNAILID))
        return true;
      else
        return false;
    }

    /// <summary>
    /// Checks only attribute rows that are already loaded and loads nothing. It stops at the first
    /// change found.
    /// </summary>
    public bool AutoFriendlyNamesChanged {
      get { 
        bool chg=false;
        if (_SelectedLevelLangAttrs != null)
          chg=_SelectedLevelLangAttrs.AutoFriendlyNameChanged;
        if (_DefaultLevelLangAttrs != null)
          chg=chg || _DefaultLevelLangAttrs.AutoFriendlyNameChanged;
        if (!chg && this._LevelLangAttrs != null) { 
          for (int i = 0; i < _LevelLangAttrs.Count; i++) {
            chg=chg || _LevelLangAttrs[i].AutoFriendlyNameChanged;
            if (chg)
              break;
          }
        }
        return chg;
      }
    }
    /// <summary>
    /// Same check as AutoFriendlyNamesChanged, applied to FriendlyNameChanged.
    /// </summary>
    public bool FriendlyNamesChanged {
      get {
        bool chg = false;
        if (_SelectedLevelLangAttrs != null)
          chg = _SelectedLevelLangAttrs.FriendlyNameChanged;
        if (_DefaultLevelLangAttrs != null)
          chg = chg || _DefaultLevelLangAttrs.FriendlyNameChanged;
        if (!chg && this._LevelLangAttrs != null) {
          for (int i = 0; i < _LevelLangAttrs.Count; i++) {
            chg = chg || _LevelLangAttrs[i].FriendlyNameChanged;
            if (chg)
              break;
          }
        }
        return chg;
      }
    }

    private Dictionary<int, bool> _AllChildLevelsTable = null;
    /// <summary>
    /// Built once per instance from a single short-data query over the child view. Later changes to
    /// the tree are not reflected. Duplicate IDs from the query are skipped.
    /// </summary>
    public Dictionary<int, bool> AllChildLevelsTable{ 
      get {
        if (_AllChildLevelsTable == null) {
          Dictionary<int, bool> table=new Dictionary<int,bool>();
          LevelCollection levels = this.ChildLevels.GetView() as LevelCollection;
          levels.OnlyShortDataRequired = true;
          // Both the LevelDepth filter and LevelsCount are set to 100 on the view before it is
          // counted.
          levels.setFilterCondition("LevelDepth", 100);
          levels.DynamicSql.LevelsCount = 100;
          for (int i = 0; i < levels.Count; i++) {
            Level level=levels[i];
            try {
              table.Add(level.IDLevel, true);
            }
            catch (ArgumentException) { 
              //ignore - jiz existuje, takova situace je mozna...
            }
          }
          _AllChildLevelsTable=table;
        }
        return _AllChildLevelsTable;
      }
    }

    /// <summary>
    /// Writes the column directly with a parameterised UPDATE, bypassing the normal save. The
    /// AutoPicture value already loaded in this instance is not changed.
    /// </summary>
    public void ResetAutoPicture() {
      // neodešleme AUDIT
      string sql = "Update dbo.Level Set strAutoPicture=null where intIDLevel=@IDLevel";
      this._BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@IDLevel", IDLevel));
    }

    public void ResetAutoThumbnail() {
      // neodešleme AUDIT
      string sql = "Update dbo.Level Set strAutoThumbnail=null where intIDLevel=@IDLevel";
      this._BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@IDLevel", IDLevel));
    }

    /// <summary>
    /// Lazily created save-rule collection; SaveAttrs writes it only when it is loaded and changed.
    /// </summary>
    [ExchangeAttrs(true, "ISObject", "ISObject")]
    public ProductSaveRuleCollectionForLevel ProductSaveRules {
      get {
        if (_ProductSaveRules == null)
          _ProductSaveRules = new ProductSaveRuleCollectionForLevel(_BusinessCore, "ProductSaveRulesForLevel", this);
        return _ProductSaveRules;
      }
    }
  }
}
