/*
 * Business object for one global setting, addressed by section code, subsection code and key name,
 * whose fields live in a MicroCore attributes record. Getters call CheckAttributes before reading
 * a field, and setters go through SetAttrribute. LoadByKey turns a section/subsection/key path
 * into a primary key through a timed cache, and on a miss reads the row from the global settings
 * module. GetSettValue converts the stored text into the type named by ValueType, falling back to
 * DefaultValue. A marker string tells a deliberately empty string apart from an unset value.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using InShopMisc = Quaretix.InShop.Misc;

namespace Quaretix.InShop.BusinessLayer
{
	public class GlobalSettValue:BaseBusinessObject
	{
        /// <summary>
        /// Marker stored in Value instead of an empty string for string-typed settings, because an
        /// empty Value means "unset, use DefaultValue" in GetSettValue.
        /// </summary>
        private const string STRINGEMPTY = "String.Empty";
        private MicroCore.GlobalSettValueAttributes _Attributes = new Quaretix.InShop.MicroCore.GlobalSettValueAttributes();
        private GlobalSettSubSection _GlobalSettSubSection = null;
        
    public int IDGlobalSettValue
      {
          get
          {
              return _Attributes.IDGlobalSettValue;
          }
      }

    public string KeyName
      {
          get
          {
              CheckAttributes("KeyName");
              return _Attributes.KeyName;
          }
          set
          {
              _Attributes.KeyName = SetAttrribute(ref _Attributes.KeyName, value);
          }
      }

	public string ValueType
	  {
          get
          {
              CheckAttributes("ValueType");
              return _Attributes.ValueType;
          }
          set
          {
              _Attributes.ValueType = SetAttrribute(ref _Attributes.ValueType, value);
          }
      }
	/// <summary>
	/// Shares the Value field with the Value property, but writes the text as given, with no
	/// empty-string marker substitution.
	/// </summary>
	public string XmlValue
	  {
          get
          {
              CheckAttributes("Value");
              return _Attributes.Value;
          }
          set
          {
              _Attributes.Value = SetAttrribute(ref _Attributes.Value, value);
          }
      }
	public string Value
	  {
          get
          {
              CheckAttributes("Value");
              return _Attributes.Value;
          }
          set
          {
              // For example, with ValueType "System.String", assigning "" stores "String.Empty".
              // ValueType must already be set, because this check reads it directly.
              if (value == string.Empty && _Attributes.ValueType.ToLower() == "system.string")
                  _Attributes.Value = SetAttrribute(ref _Attributes.Value, GlobalSettValue.STRINGEMPTY);
              else    
                  _Attributes.Value = SetAttrribute(ref _Attributes.Value, value);
          }
      }

      [WriteLimitation(Limitation = EnumPropertyWriteLimitation.MASTER | EnumPropertyWriteLimitation.REPLICACOUPLED | EnumPropertyWriteLimitation.STANDALONE)]
	public string DefaultValue
	  {
          get
          {
              CheckAttributes("DefaultValue");
              return _Attributes.DefaultValue;
          }
          set
          {
              _Attributes.DefaultValue = SetAttrribute(ref _Attributes.DefaultValue, value);
          }
      }

	public int IDGlobalSettSubSection
	  {
          get
          {
              CheckAttributes("IDGlobalSettSubSection");
              return _Attributes.IDGlobalSettSubSection;
          }
      }

	public bool ExchangeDisabled
	  {
          get
          {
              CheckAttributes("ExchangeDisabled");
              return _Attributes.ExchangeDisabled;
          }
          set
          {
              _Attributes.ExchangeDisabled = SetAttrribute(ref _Attributes.ExchangeDisabled, value);
          }
      }

		public GlobalSettSubSection GlobalSettSubSection
	  {
          get
          {
              // Resolves the parent subsection from IDGlobalSettSubSection on demand and keeps the
              // result in the field.
              return _GlobalSettSubSection = (GlobalSettSubSection)GetPropertyValue("GlobalSettSubSection",
                  _GlobalSettSubSection, IDGlobalSettSubSection);
          }
          internal set
          {
              // Keeps the foreign key in step with the reference; assigning null stores
              // int.MinValue as the ID.
              _GlobalSettSubSection = (GlobalSettSubSection)SetProperty(_GlobalSettSubSection,
                  value, ref _Attributes.IDGlobalSettSubSection, value != null ? value.IDGlobalSettSubSection : int.MinValue);
          }
      }
        
    public GlobalSettValue(BusinessCore inBusinessCore, int PrimaryKey)
      : base(inBusinessCore, PrimaryKey)
      {
      }

      public GlobalSettValue(BusinessCore inBusinessCore, ObjectData Data, string Property)
      : base(inBusinessCore, Data, Property)
      {
      }

      public GlobalSettValue(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
          : base(inBusinessCore, propertyInfos, KeyObjects)
      {
      }

      /// <summary>
      /// Loads the existing setting; when none exists, the object becomes a new unsaved row under
      /// ParentSubSection with the given key, marked INSERTED so that saving creates it.
      /// </summary>
      internal GlobalSettValue(BusinessCore inBusinessCore, GlobalSettSubSection ParentSubSection, string Key)
      : base(inBusinessCore)
      {
          try
          {
              LoadByKey(ParentSubSection.GlobalSettSection.SectionCode, ParentSubSection.SubSectionCode, Key);
          }
          catch (InShopMisc.Exceptions.EdbItmNotExists)
          {
              this._GlobalSettSubSection = ParentSubSection;
              this._Attributes.IDGlobalSettSubSection = ParentSubSection.IDGlobalSettSubSection;
              this._Attributes.KeyName = Key;
              this._SaveState = EnumSaveState.INSERTED;
              
          }
          
      }

      internal GlobalSettValue(BusinessCore inBusinessCore, string Section, string SubSection, string Key)
      :base(inBusinessCore)
      {
          LoadByKey(Section, SubSection, Key);
      }

      protected void LoadByKey(string Section, string SubSection, string Key)
      {
          MicroCore.RESULT_STATE rslt;
          // For example, Section "A", SubSection "B" and Key "C" give the cache key "A\B\C".
          string keyInCache = Section + "\\" + SubSection + "\\" + Key;

          int id = LoadPrimaryKeyForKeyFromCache(keyInCache);  
          // int.MinValue means the path is not cached, so the row is read through the stored
          // procedure mapped to "KEYNAME".
          if (id == int.MinValue)
          {
              MicroCore.BaseData data = AssignDataToMicroCore();
              MicroCore.GlobalSettingsModule globalSettModule = _BusinessCore.MicroCore.GlobalSettings;
              Quaretix.InShop.BusinessLayer.BusinessConfig.SimpleProcedure procedure = GetProcedure("KEYNAME");
              rslt = globalSettModule.ReadSettingByKey(Section, SubSection, Key, ref data, procedure.SqlName);
              if (rslt == MicroCore.RESULT_STATE.RS_OK)
              {
                  // On success the path-to-ID entry and the row data are both cached, so the next
                  // load of the same path goes through LoadByPrimaryKey instead.
                  data.Data.Tables = procedure.MappedTables;
                  _Prefix = GetDataPrefix(data);

                  SetPrimaryKey(data.Data);
                  SavePrimaryKeyForKeyToCache(keyInCache, PrimaryKey);
                  SaveDataToCache(data.Data);
              }
              else
                  throw _BusinessCore.GetExceptionByResult(rslt);
          }
          else
          {
              LoadByPrimaryKey(id);
          }
      }

      protected void SavePrimaryKeyForKeyToCache(string Key, int Value)
      {
          // The bucket name is built from the upper-cased runtime type name, so each subclass gets
          // its own bucket. Entries expire after 20 minutes.
          string newKey = GetType().ToString().ToUpper();
          newKey = string.Format("$$__{0}_ByKey_&_", newKey);
          _BusinessCore.Cache.Add(newKey, Key, Value, 0, 0, 0, 0, 0, 3, DateTime.Now.AddMinutes(20.0));
      }

      protected int LoadPrimaryKeyForKeyFromCache(string Key)
      {
          string newKey = GetType().ToString().ToUpper();
          newKey = string.Format("$$__{0}_ByKey_&_", newKey);
          object tmp = _BusinessCore.Cache.Get(newKey, Key, 0, 0, 0, 0, 0);
          // Any cached value that is not an int counts as a miss.
          if (tmp != null && (tmp is int))
              return (int)tmp;
          else
              return int.MinValue;
      }

      /// <summary>
      /// Returns the XML-formatted text of Value without storing it on this object.
      /// </summary>
      public string SetValue(object Value)
      {
          return InShopMisc.Xml.XmlFormatter.Format(Value);
      }

      public object GetSettValue()
      {
          try
          {
              // Type.GetType is called without throwing and ignoring case; an unknown type name
              // falls back to string.
              Type t = Type.GetType(ValueType, false, true);
              if (t == null)
                  t = typeof(string);
              
              // Order matters: unset Value uses DefaultValue, or null if that is empty too. The
              // marker then gives "" for string types and null for others. Any other text is
              // parsed as it is.
              if (Value == string.Empty || Value == null)
              {
                  if (DefaultValue == string.Empty || DefaultValue == null)
                      return null;
                  return InShopMisc.Xml.XmlFormatter.Parse(DefaultValue, t);
              }
              else if (Value == STRINGEMPTY && ValueType.ToLower() == "system.string")
                  return InShopMisc.Xml.XmlFormatter.Parse(string.Empty, t);
              else if (Value == STRINGEMPTY)
                  return InShopMisc.Xml.XmlFormatter.Parse(null, t);
              else
                  return InShopMisc.Xml.XmlFormatter.Parse(Value, t);
          }
          catch (Exception)
          {
              // Any conversion failure yields null, the same result as an unset setting.
              return null;
          }
      }


      protected override MicroCore.BaseAttributes Attributes
      {
          get 
          {
              return _Attributes;
          }
      }

      protected override MicroCore.BaseModule Get_Module()
      {
          return this._BusinessCore.MicroCore.GlobalSettings;
      }

      /// <summary>
      /// Static, so it is shared by all instances; it is computed on first use and reused
      /// afterwards.
      /// </summary>
      private static string _primaryKeyLabelLower;
      protected override string GetPrimaryKeyLabelLower()
      {
          if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
              return _primaryKeyLabelLower;
          else
          {
              _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
              return _primaryKeyLabelLower;
          }
      }
   }
}
