/*
 * Models one text value of a property, whose actual text is kept per language in a collection of
 * PropertyTextValueLangAttrs. Value reads the active language's entry, falls back to the default
 * language's entry, and on write creates an active-language entry when none exists. For new,
 * unsaved values, language entries are built in memory and added to the collection. Stored values
 * load them by value and language, or from preloaded object data when that path exists. SaveAttrs
 * saves a new parent property first, then the value's row, the language collection and the
 * selected entry.
 */
using System;
using System.Collections;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore.Catalogue.Properties;

namespace Quaretix.InShop.BusinessLayer
{
  /// <summary>
  /// PropertyTextValue
  /// </summary>
  public class PropertyTextValue : ISObjectBase
  {
    #region Properties
    public int IDPropertyTextValue { get { return _Attributes.IDPropertyTextValue; } }

    [ExchangeAttrs(true)]
    public Int16 ValueType
    {
      get
      {
        CheckAttributes( "ValueType" );
        return _Attributes.ValueType;
      }
      set
      {
        _Attributes.ValueType = SetAttrribute( ref _Attributes.ValueType, value, "ValueType" );
      }
    }

    public int IDProperty
    {
      get
      {
        CheckAttributes("IDProperty");
        return _Attributes.IDProperty;
      }
    }


    [ExchangeAttrs(true)]
    public Property Property
    {
      get
      {
        return _Property = (Property)GetPropertyValue("Property", _Property, IDProperty);
      }
      set
      {
        // SetProperty keeps the cached property and IDProperty in step; a null value stores
        // int.MinValue.
        _Property = (Property)SetProperty(_Property, value, ref _Attributes.IDProperty, value != null ? value.IDProperty : int.MinValue);
      }
    }
  
    [ExchangeAttrs(true, "PropertyTextValue")]
    public PropertyTextValueLangAttrsCollection PropertyTextValueLangAttrss
    {
      get 
      { 
        // Created on first access and owned by this value; SaveAttrs skips it while null.
        if (_PropertyTextValueLangAttrss == null)
          _PropertyTextValueLangAttrss = new PropertyTextValueLangAttrsCollection(_BusinessCore, "_PropertyTextValueLangAttrss" ,this);
        return _PropertyTextValueLangAttrss;
      }
    }
    #endregion


    #region Attrs

    private PropertyTextValueAttributes _Attributes = new PropertyTextValueAttributes();

    #endregion


    #region Variables

    private Property _Property;

    /// <summary>
    /// Entry for the active language, found by SetLangAttrs or created by Value and PrefillValues.
    /// </summary>
    private PropertyTextValueLangAttrs _SelectedLangTextValue = null;

    private PropertyTextValueLangAttrs _DefaultLangTextValue = null;

    /// <summary>
    /// Together with _LanguageAttrs, forms a one-entry cache for GetLanguageAttrs; int.MinValue
    /// means nothing is cached.
    /// </summary>
    private int _LangID = int.MinValue;

    private PropertyTextValueLangAttrs _LanguageAttrs = null;

    private PropertyTextValueLangAttrsCollection _PropertyTextValueLangAttrss;
    #endregion


    public PropertyTextValue(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey)
    {
    }


    /// <summary>
    /// konstruktor pro MetaData
    /// </summary>
    /// <param name="inBusinessCore"></param>
    /// <param name="inExternalID"></param>
    /// <param name="NestID"></param>
    /// <param name="InvokeErrorOnMissing"></param>
    public PropertyTextValue(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
      : base(30, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
    {
    }


    /// <summary>
    /// konstruktor pro MetaData
    /// </summary>
    /// <param name="inBusinessCore"></param>
    /// <param name="inExternalID"></param>
    /// <param name="NestID"></param>
    /// <param name="InvokeErrorOnMissing"></param>
    public PropertyTextValue(BusinessCore inBusinessCore, int inExternalID, int NestID, bool InvokeErrorOnMissing)
      : this(inBusinessCore, inExternalID.ToString(), NestID, InvokeErrorOnMissing)
    {
    }


    public PropertyTextValue( BusinessCore inBusinessCore, ObjectData Data, string Property )
      : base(inBusinessCore, Data, Property)
    {
    }

    public PropertyTextValue(BusinessCore inBusinessCore)
      : base(30, inBusinessCore)
    {
    }


    internal PropertyTextValue(BusinessCore inBusinessCore, Property property)
      : this(inBusinessCore)
    {
      // Keeping the property here lets SaveAttrs save it first while it is still new.
      _Property = property;
    }


    #region util

    protected override BaseAttributes Attributes
    {
      get{ return _Attributes; }
    }

    protected override BaseModule Get_Module()
    {
      return _BusinessCore.MicroCore.Catalogue.Properties.Property;
    }


    protected override void SaveAttrs(bool CheckVersion)
    {
      // A new parent property is saved before the value's own row; the language entries and the
      // selected entry follow the row.
      if (_Property != null && _Property.SaveState == EnumSaveState.INSERTED)
        _Property.Save(CheckVersion);
      base.SaveAttrs(CheckVersion);
      if (_PropertyTextValueLangAttrss != null)
        _PropertyTextValueLangAttrss.SaveCollection(CheckVersion);
      if (_SelectedLangTextValue != null)
        _SelectedLangTextValue.Save(CheckVersion);
    }


    // property label
    private static string _primaryKeyLabelLower;
    /// <summary>
    /// The label is cached in a static field shared by all instances: the first non-empty result
    /// from the base is reused afterwards, and an empty one is fetched again on the next call.
    /// </summary>
    protected override string GetPrimaryKeyLabelLower()
    {
      // cacheuem si lowercase pod label
      if (!String.IsNullOrEmpty(_primaryKeyLabelLower))
        return _primaryKeyLabelLower;

      // base naplni var
      _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();

      return _primaryKeyLabelLower;
    }

    
    public override int? ParentPropertyID
    {
      get { return IDProperty; }
    }

    protected override EnumSaveState GetPropertiesState()
    {
      EnumSaveState result = base.GetPropertiesState();
      // Either the language collection or the selected entry reporting anything but UNCHANGED
      // makes the result CHANGED.
      result = (WriteCollectionToSaveInfos(_PropertyTextValueLangAttrss, "PropertyTextValueLangAttrss") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED);
      result = (WriteSinglePropertyToSaveInfos(_SelectedLangTextValue, "SelectedLangTextValue") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED);

      return result;
    }
    #endregion


    #region Shortcut methods and properties

    /// <summary>
    /// vrati/nastavi hodnotu pro aktivni jazyk
    /// </summary>
    public string Value
    {
      get
      {
        // Reading returns null when neither the active nor the default language has an entry.
        if (SelectedLangTextValue != null)
          return SelectedLangTextValue.Value;
        else if (DefaultLangTextValue != null)
          return DefaultLangTextValue.Value;
        else
          return null;
      }
      set
      {
        // With no active-language entry, AddNewLangTextValue reuses a matching entry in the
        // collection or creates one, and that entry becomes the selected one.
        if (SelectedLangTextValue == null)
          _SelectedLangTextValue = AddNewLangTextValue(_BusinessCore.ActiveLanguage);
        SelectedLangTextValue.Value = value;
      }
    }


    /// <summary>
    /// jazykove zavisle hodnoty pro aktualni jazyk
    /// </summary>
    public PropertyTextValueLangAttrs SelectedLangTextValue
    {
      get
      {
        // A failed lookup leaves the field null, so each read tries again.
        if (_SelectedLangTextValue == null)
          SetLangAttrs(_BusinessCore.ActiveLanguage);
        return _SelectedLangTextValue;
      }
    }

    /// <summary>
    /// jazykove zavisle hodnoty pro prvni jazyk
    /// </summary>
    public PropertyTextValueLangAttrs DefaultLangTextValue
    {
      get
      {
        if (_DefaultLangTextValue == null)
          SetDefLangAttrs(_BusinessCore.GetDefaultLanguage());
        return _DefaultLangTextValue;
      }
    }


    public override void PrefillValues()
    {
      if (_BusinessCore.ActiveLanguage != null)
      {
        // A new value gets an in-memory entry for the active language that also becomes the
        // selected entry. A stored value goes through AddNewLangTextValue, which reuses a matching
        // entry and leaves the selected entry as it is.
        if (SaveState == EnumSaveState.INSERTED)
        {
          PropertyTextValueLangAttrs textValue = new PropertyTextValueLangAttrs(_BusinessCore);
          textValue.Language = _BusinessCore.ActiveLanguage;
          textValue.PropertyTextValue = this;
          PropertyTextValueLangAttrss.Add(textValue);
          _SelectedLangTextValue = textValue;
        }
        else
          AddNewLangTextValue(_BusinessCore.ActiveLanguage);
      }
    }


    private void SetDefLangAttrs(Language language)
    {
      // Does nothing when no active language is set. The lookup runs only when nothing is cached
      // or the cached entry belongs to another language.
      if (_BusinessCore.ActiveLanguage != null)
      {
        if ((_DefaultLangTextValue == null) || (!(_DefaultLangTextValue.IDLanguage == language.IDLanguage)))
        {
          string propName = GetThisPropertyName();
          // An empty property name gives "DefaultPropertyTextValueLangAttrs", and a name "Value"
          // gives "Value.DefaultPropertyTextValueLangAttrs".
          propName = propName == string.Empty ? "DefaultPropertyTextValueLangAttrs" : propName + ".DefaultPropertyTextValueLangAttrs";
          if (IsExistsPropertyObjectData(propName))
          {
            // Preloaded data takes precedence: a null record there means no entry, and otherwise
            // the entry is built from that data.
            if (ObjectIsNullInRec(propName, typeof (PropertyTextValueLangAttrs)))
              _DefaultLangTextValue = null;
            else
              _DefaultLangTextValue = new PropertyTextValueLangAttrs(_BusinessCore, _ObjectData, propName);
          }
          else
          {
            try
            {
              // An unsaved value cannot be looked up, so a new entry for the language is created
              // and added to the collection. A stored value loads its entry, and EdbItmNotExists
              // gives null.
              if (SaveState == EnumSaveState.INSERTED)
              {
                _DefaultLangTextValue = new PropertyTextValueLangAttrs(_BusinessCore);
                _DefaultLangTextValue.Language = language;
                _DefaultLangTextValue.PropertyTextValue = this;
                PropertyTextValueLangAttrss.Add(_DefaultLangTextValue);
              }
              else
                _DefaultLangTextValue = new PropertyTextValueLangAttrs(_BusinessCore, this, language);
            }
            catch (EdbItmNotExists) /*neexistuje*/
            {
              _DefaultLangTextValue = null;
            }
          }
        }
      }
    }


    private void SetLangAttrs(Language language)
    {
      if (_BusinessCore.ActiveLanguage != null)
      {
        // Same steps as SetDefLangAttrs, but for the active-language entry under the
        // "SelectedLangTextValue" path.
        if ((_SelectedLangTextValue == null) || (!(_SelectedLangTextValue.IDLanguage == language.IDLanguage)))
        {
          string propName = GetThisPropertyName();
          propName = propName == string.Empty ? "SelectedLangTextValue" : propName + ".SelectedLangTextValue";
          if (IsExistsPropertyObjectData(propName))
          {
            if (ObjectIsNullInRec(propName, typeof(PropertyTextValueLangAttrs)))
              _SelectedLangTextValue = null;
            else
              _SelectedLangTextValue = new PropertyTextValueLangAttrs(_BusinessCore, _ObjectData, propName);
          }
          else
          {
            try
            {
              if (SaveState == EnumSaveState.INSERTED)
              {
                _SelectedLangTextValue = new PropertyTextValueLangAttrs(_BusinessCore);
                _SelectedLangTextValue.Language = language;
                _SelectedLangTextValue.PropertyTextValue = this;
                PropertyTextValueLangAttrss.Add(_SelectedLangTextValue);
              }
              else
                _SelectedLangTextValue = new PropertyTextValueLangAttrs(_BusinessCore, this, language);
            }
            catch (EdbItmNotExists) /*neexistuje*/
            {
              _SelectedLangTextValue = null;
            }
          }
        }
      }
    }


    // pro konkretni jazyk
    public PropertyTextValueLangAttrs GetLanguageAttrs(Language Language)
    {
      // Returns the cached entry when the language matches the last successful lookup. A missing
      // entry returns null without touching the cache, so the next call for that language queries
      // again.
      if (_LangID == Language.IDLanguage)
        return _LanguageAttrs;

      try
      {
        _LanguageAttrs = new PropertyTextValueLangAttrs(_BusinessCore, this, Language);
        _LangID = Language.IDLanguage;
        return _LanguageAttrs;
      }
      catch (EdbItmNotExists)
      {
        return null;
      }
    }


    public PropertyTextValueLangAttrs AddNewLangTextValue(Language Language)
    {
      PropertyTextValueLangAttrs result = null;
      for (int i = 0; i < PropertyTextValueLangAttrss.Count; i++)
      {
        // An entry matches by IDLanguage, or, when its IDLanguage is still below zero, by the ID
        // of its Language object. This way entries attached in memory but not yet saved are found
        // and not duplicated.
        if (PropertyTextValueLangAttrss[i].IDLanguage == Language.IDLanguage 
          || (PropertyTextValueLangAttrss[i].IDLanguage < 0 && PropertyTextValueLangAttrss[i].Language.IDLanguage == Language.IDLanguage))
          return PropertyTextValueLangAttrss[i];
      }

      // With no match, a new entry is created with the true flag and added, so it is saved with
      // the collection.
      result = new PropertyTextValueLangAttrs(_BusinessCore, this, Language, true);
      PropertyTextValueLangAttrss.Add(result);

      return result;
    }

    #endregion


    #region Methods

    public override void CopyLangTexts( Language lang )
    {
      // Copies the default-language entry into the entry for lang, creating that entry if needed;
      // nothing happens when the default language has no entry. Language is set again after
      // CloneItem so that the copy belongs to lang.
      PropertyTextValueLangAttrs origAttrs = PropertyTextValueLangAttrss.FindValueByLanguage(_BusinessCore.GetDefaultLanguage());
      if (origAttrs != null)
      {
        PropertyTextValueLangAttrs attrs = AddNewLangTextValue(lang);
        origAttrs.CloneItem(attrs);
        attrs.Language = lang;
      }
    }

    public override bool ExistLangTexts( Language lang )
    {
      BaseBusinessObject bbo = PropertyTextValueLangAttrss.FindValueByLanguage(lang);
      // Counts only entries already stored; an entry that is still INSERTED gives false.
      return bbo != null && bbo.SaveState != EnumSaveState.INSERTED;
    }


    //vrati hodnotu atributu pro konkretni jazyk
    public object GetValueForLang(int langID)
    {
      // Resolves the language by ID and goes through the GetLanguageAttrs cache; returns null when
      // that language has no entry.
      Language	lang	=	_BusinessCore.GetLanguage(langID);
      PropertyTextValueLangAttrs	langAttrs	=	GetLanguageAttrs(lang);
      if (langAttrs == null)
        return null;

      return langAttrs.Value;
    }


    /// <summary>
    /// Expects target to be a PropertyTextValue and makes its language entries mirror this one's,
    /// matched by primary key. For example, with source keys 5 and 7 and target keys 7 and 9, 5 is
    /// copied into a new entry attached to the target, 7 is copied over the existing entry, and 9
    /// is removed.
    /// </summary>
    public override void CopyTo(BaseBusinessObject target)
    {
      base.CopyTo(target);

      PropertyTextValue ptv = target as PropertyTextValue;

      // Starts with every target entry; entries matched by the source are taken out, so whatever
      // remains is removed at the end.
      Hashtable ht = new Hashtable();
      for (int i = 0; i < ptv.PropertyTextValueLangAttrss.Count; i++)
      {
        ht.Add(ptv.PropertyTextValueLangAttrss[i].PrimaryKey, ptv.PropertyTextValueLangAttrss[i]);
      }

      // copy the current collection to the target
      for (int i = 0; i < PropertyTextValueLangAttrss.Count; i++)
      {
        PropertyTextValueLangAttrs currentItem = PropertyTextValueLangAttrss[i];
        int targetIdx = ptv.PropertyTextValueLangAttrss.IndexOf(currentItem.PrimaryKey);
        if (targetIdx == -1)
        {
          // there is no item - add new
          PropertyTextValueLangAttrs newItem = new PropertyTextValueLangAttrs(_BusinessCore);
          currentItem.CopyTo(newItem);
          // The copy is attached to the target value rather than to this one.
          newItem.PropertyTextValue = ptv;
          ptv.PropertyTextValueLangAttrss.Add(newItem);
        }
        else
        {
          PropertyTextValueLangAttrs targetItem = ptv.PropertyTextValueLangAttrss[targetIdx];
          currentItem.CopyTo(targetItem);
          ht.Remove(targetItem.PrimaryKey);
        }
      }

      // remove the target items that the source does not contain
      foreach (int id in ht.Keys)
      {
        // Each leftover is removed at the index looked up for its key at that moment.
        int idx = ptv.PropertyTextValueLangAttrss.IndexOf(id);
        ptv.PropertyTextValueLangAttrss.Remove(idx);
      }

      base.CopyTo(target);
    }
    #endregion
  }
}
