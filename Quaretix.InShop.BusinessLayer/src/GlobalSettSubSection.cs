namespace Quaretix.InShop.BusinessLayer
{
	using System;
	using System.Reflection;

	using Quaretix.InShop.Misc.General;
	using Quaretix.InShop.Misc.Exceptions;

	using Quaretix.InShop.MicroCore;
	using Quaretix.InShop.Misc.Cache;

	/// <summary>
	/// Trida, ktera vystupuje jako prostredek pro praci s globalnimi nastavenimi uspores. Obsahuje globalni nastaveni.
	/// </summary>
	public class GlobalSettSubSection : BaseBusinessObject
	{
		#region Konstruktory
		
		/// <summary>
		/// Inicializuje novou instanci tridy
		/// </summary>
		/// <param name="inBusinessCore">Reference na bussines engine</param>
		/// <param name="PrimaryKey">Primarni klic</param>
		public GlobalSettSubSection(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey){}

		/// <summary>
		/// Inicializuje novou instanci tridy
		/// </summary>
		/// <param name="inBusinessCore">Reference na bussines engine</param>
		/// <param name="propertyInfos">Informace o properties commandu</param>
		/// <param name="KeyObjects">primarni klice a jejich hodnoty</param>
		public GlobalSettSubSection(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects){}

		/// <summary>
		/// Inicializuje novou instanci tridy
		/// </summary>
		/// <param name="inBusinessCore">Reference na bussines engine</param>
		/// <param name="Data">Informace o zaznamu</param>
		/// <param name="Property">Nazev vlastnosti</param>
		public GlobalSettSubSection(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property){}

		/// <summary>
		/// Inicializuje novou instanci tridy
		/// </summary>
		/// <param name="inBusinessCore">Reference na bussines engine</param>
		/// <param name="ParentSection">Objekt obsahujici nastaveni</param>
		internal GlobalSettSubSection(BusinessCore inBusinessCore, GlobalSettSection ParentSection) : base(inBusinessCore)
		{
			// The parent link is set directly so AddKey and the SettGlobalValue overloads can
			// clear the section's lookup table without loading the section first.
			_GlobalSettSection = ParentSection;

			// A new subsection takes its foreign key from the parent at construction, so it
			// belongs to that section before it is ever saved.
			_Attributes.IDGlobalSettSection = ParentSection.IDGlobalSettSection;
		}
		
		/// <summary>
		/// Inicializuje novou instanci tridy
		/// </summary>
		/// <param name="inBusinessCore">
		/// Reference na BusinessCore pro pristup do databazove vrstvy
		/// </param>
		/// <param name="Section">
		/// Nazev sekce
		/// </param>
		/// <param name="SubSection">
		/// Nazev subsekce
		/// </param>
		internal GlobalSettSubSection(BusinessCore inBusinessCore, string Section, string SubSection) : base(inBusinessCore)
		{
			LoadBySubSection(Section, SubSection);
		}
		#region Privatni metody
		/// <summary>
		/// Naplni objekt
		/// </summary>
		/// <param name="Section">Nazev subsekce</param>
		/// <param name="SubSection">Nazev subsekce</param>
		/// <remarks>
		/// Nejdriv zachovavane primarni klice sekci, tj. v Cache udchovavame relaci
		/// sekce/subsekce -> priamrni klic objektu. Protoze nemame jine klice, tak
		/// do cache se musi ulozit i softdelete.
		/// </remarks>
		protected void LoadBySubSection(string Section, string SubSection)
		{
			RESULT_STATE State;

			// Cache key is "section\subsection", e.g. "MAIL\SMTP"; names are used as passed, so
			// differing case gives separate cache entries.
			string StoreKey = Section + "\\" + SubSection;

			int PrimaryKey = LoadPrimaryKeyForSubSectionFromCache(StoreKey);

			// int.MinValue means nothing is cached; -1 is a cached "not found" and a positive
			// value is a cached primary key.
			if (PrimaryKey == int.MinValue)
			{
				//pokud v diskove cache neni klic, je treba cist klasickym zpusobem

				BaseData DataForMicroCore = AssignDataToMicroCore();

				GlobalSettingsModule Module = _BusinessCore.MicroCore.GlobalSettings;

				BusinessConfig.SimpleProcedure ProcedureObject = GetProcedure ("SUBSECTION");

				State = Module.ReadSubSectionByName(Section, SubSection, ref DataForMicroCore, ProcedureObject.SqlName);

				if (State == RESULT_STATE.READ)
				{
					// The mapped tables must be assigned before the prefix and primary key are
					// read from the data.
					DataForMicroCore.Data.Tables = ProcedureObject.MappedTables; // udavana dulezita vec

					_Prefix = GetDataPrefix(DataForMicroCore); //prefix hlavniho property
					
					SetPrimaryKey (DataForMicroCore.Data);

					// The key is cached only after SetPrimaryKey, because the cached value comes
					// from Attributes.GetPrimaryKey().
					SavePrimaryKeyForSubSectionToCache(StoreKey);

					SaveDataToCache(DataForMicroCore.Data);
				}
				else
				{
					// A failed lookup is cached as -1 for 20 minutes, so a subsection created in
					// that window still reports as missing until the entry expires.
					SaveNotFoundPrimaryKeyForSubSectionToCache(StoreKey);
					throw _BusinessCore.GetExceptionByResult(State);
				}
			}
			else
			{
				// A cached -1 throws EdbItmNotExists directly, which can differ from the exception
				// GetExceptionByResult gave on the first miss.
				if (PrimaryKey == -1)
				{
					throw new EdbItmNotExists();
				}

				LoadByPrimaryKey(PrimaryKey);
			}
		}
        /// <summary>
        /// Uloz primarni klic do cache pro rychle nacteni pres sekci a subsekci
        /// </summary>
        /// <param name="Key">sekce a subsekce</param>
        protected void SavePrimaryKeyForSubSectionToCache(string Key)
		{
			// The runtime type name is part of the cache bucket, so subclasses get separate
			// buckets. Save, not-found and load must build the same name or entries are never
			// found.
			string ObjectName = this.GetType().ToString().ToUpper();
			ObjectName = string.Format("$$__{0}_BySubSection_&_", ObjectName);

			// Absolute expiry of 20 minutes from now; later reads do not extend it.
			_BusinessCore.Cache.Add(
				ObjectName,
				Key,
				this.Attributes.GetPrimaryKey(),
				0, 0, 0, 0, 0,
				CacheManager.Expiration.ciAbsolute,
				DateTime.Now.AddMinutes(20));
		}

		/// <summary>
		/// Uloz primarni klic do cache pro rychle nacteni pres sekci a subsekci
		/// ne u objektu je -1 - tim ulozim negativni odpoved
		/// </summary>
		/// <param name="Key">sekce a subsekce</param>
		protected void SaveNotFoundPrimaryKeyForSubSectionToCache(string Key)
		{
			string ObjectName = this.GetType().ToString().ToUpper();
			ObjectName = string.Format("$$__{0}_BySubSection_&_", ObjectName);

			_BusinessCore.Cache.Add(
				ObjectName,
				Key,
				-1,
				0, 0, 0, 0, 0,
				CacheManager.Expiration.ciAbsolute,
				DateTime.Now.AddMinutes(20));
		}

		/// <summary>
		/// Nacti primarni klic z cache
		/// </summary>
		/// <param name="Key">sekce a subsekce</param>
		/// <returns>Primarni klic, nebo pokud neni nalezen int.MinValue</returns>
		protected int LoadPrimaryKeyForSubSectionFromCache(string Key)
		{
			string ObjectName = this.GetType().ToString().ToUpper();
			ObjectName = string.Format("$$__{0}_BySubSection_&_", ObjectName);

			object CachedValue = _BusinessCore.Cache.Get(ObjectName, Key);

			// Any non-int cached value counts as a miss and returns int.MinValue, which forces a
			// database read.
			if ((CachedValue != null) && (CachedValue is int))
				return (int) CachedValue;
			else
				return int.MinValue;
		}
		#endregion
		#endregion	
		#region Metody

		/// <summary>
        /// Vrati novy GlobalSettValue se zadanym klicem
        /// </summary>
        /// <param name="Key">klic</param>
        /// <returns>GlobalSettValue</returns>
		public GlobalSettValue AddKey(string Key)
		{
			// Adding a key changes what the section's lookup table would hold, so the table is
			// dropped and rebuilt on the next FindValue.
			if (_GlobalSettSection != null)
				_GlobalSettSection.ClearTable();

			return new GlobalSettValue(_BusinessCore, this, Key);
		}

		#endregion
		#region Vlastnosti

		private Quaretix.InShop.MicroCore.GlobalSettSubSectionAttributes _Attributes = new GlobalSettSubSectionAttributes();
		private GlobalSettSection _GlobalSettSection = null;
		private GlobalSettValueCollection _Values=null;

		/// <summary>
		/// Vrati nebo nastavi hodnotu intIDGlobalSettSubSection
		/// </summary>
		public int IDGlobalSettSubSection
		{
			get
			{
				return _Attributes.IDGlobalSettSubSection;
			}
		}

		/// <summary>
		/// Vrati nebo nastavi hodnotu strSubSectionCode
		/// </summary>
		public string SubSectionCode
		{
			get
			{
				CheckAttributes("SubSectionCode");
				return _Attributes.SubSectionCode;
			}
			set 
			{
				_Attributes.SubSectionCode = SetAttrribute(ref _Attributes.SubSectionCode, value);
			}
		}

		/// <summary>
		/// Vrati nebo nastavi hodnotu strDescription
		/// </summary>
		public string Description
		{
			get
			{
				CheckAttributes("Description");
				return _Attributes.Description;
			}
			set 
			{
				_Attributes.Description = SetAttrribute(ref _Attributes.Description, value);
			}
		}

		/// <summary>
		/// Vrati nebo nastavi hodnotu intIDGlobalSettSection
		/// </summary>
		public int IDGlobalSettSection
		{
			get
			{
				CheckAttributes("IDGlobalSettSection");
				return _Attributes.IDGlobalSettSection;
			}
		}

		/// <summary>
		/// Vrati nebo nastavi property objektu  "Quaretix.InShop.BusinessLayer.GlobalSettSubSection"
		/// </summary>
		public GlobalSettSection GlobalSettSection
		{
			get
			{
				return _GlobalSettSection = (GlobalSettSection) GetPropertyValue("GlobalSettSection", _GlobalSettSection, IDGlobalSettSection);
			}
			internal set
			{
				_GlobalSettSection = (GlobalSettSection)SetProperty(_GlobalSettSection, value, ref _Attributes.IDGlobalSettSection, (value != null ? value.IDGlobalSettSection : int.MinValue));
			}
		}

		/// <summary>
		/// Vrati nebo nastavi kolekci na objekty "Quaretix.InShop.BusinessLayer.GlobalSettValue"
		/// <value>GlobalSettValueCollection</value>
		/// </summary>
		/// <seealso cref="Quaretix.InShop.BusinessLayer.GlobalSettSubSection.IDGlobalSettSubSection" />
		[ExchangeAttrs(true, "GlobalSettSubSection")]
		public GlobalSettValueCollection Values
		{
			get
			{
				if (_Values == null) 
				{
					// The collection is built once per instance; the exchange filter below is
					// applied only at creation, so later changes to the exchange flags have no
					// effect on it.
					_Values = new GlobalSettValueCollection(_BusinessCore, "Values", this);

					if (_BusinessCore.ForExchange)
					{
						bool needFilter=false;

						// Server-setting import with REMOVESERVERSETTING, outside built-import
						// mode, sets needFilter; despite the name, this is the only case that
						// skips the ExchangeDisabled filter.
						if (_BusinessCore.IsImport && _BusinessCore.ServerMode) // jedna se o serverove nastaveni
						{
							if (_BusinessCore.BuiltImportMode == false) //pokud se zapnuvaji serverova nastaveni
							{
								needFilter = _BusinessCore.IsMasterExchangeMode(BusinessCore.EnumMasterMode.REMOVESERVERSETTING);
							}
						}
						if (needFilter == false)
						{
							// In every other exchange case only values whose ExchangeDisabled
							// constraint compares to 0 are loaded, using the default compare
							// operator.
							DynSql.WhereFilterValue exchangeFilter = this._Values.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ExchangeDisabled"));
							exchangeFilter.Value = 0;
							exchangeFilter.CompareOperator = default(DynSql.EnumCompareOperator);
						}
					}
				}

				return _Values;
			}
		}
	
		#endregion

		#region Velke karkolomnosti
		/// <summary>
		/// Vrati hodnotu pod zadanym klicem
        /// </summary>
        /// <param name="Key">klic</param>
        /// <returns>Object - hodnota</returns>
		public object GetSettValue(string Key)
		{
			return GetSettValue(Key, null, _BusinessCore.ServerMode);
		}

		/// <summary>
		/// Vrati objekt reprezentujici zadanou hodnotu
		/// </summary>
		/// <param name="Key">klic</param>
		/// <returns>GlobalSettValue nebo null</returns>
		public GlobalSettValue GetSettValueObject(string Key)
		{
			for (int i=0;i<this.Values.Count;i++)
			{
				// Key lookup is case-insensitive and returns the first match, so with duplicate
				// keys differing only in case the later one is never returned.
				if (this.Values[i].KeyName.ToLower().CompareTo(Key.ToLower())==0 )
					return this.Values[i];
			}
			
			return null;
		}

		/// <summary>
		/// Vrati hodnotu pod zadanym klicem 
		/// </summary>
		/// <param name="Key">klic</param>
		/// <param name="DefaultValue">default hodnota</param>
		/// <returns>boolean - hodnota</returns>
		public bool GetSettValue(string Key, bool DefaultValue)
		{
			// The cast throws if the stored value or the default is not a bool.
			return (bool) GetSettValue(Key, DefaultValue, _BusinessCore.ServerMode);
		}

		/// <summary>
		/// Vrati hodnotu pod zadanym klicem 
		/// </summary>
		/// <param name="Key">klic</param>
		/// <param name="DefaultValue">default hodnota</param>
		/// <returns>Object - hodnota</returns>
		public object GetSettValue(string Key, object DefaultValue)
		{
			return GetSettValue(Key, DefaultValue, _BusinessCore.ServerMode);
		}

		/// <summary>
		/// Vrati hodnotu pod zadanym klicem 
		/// </summary>
		/// <param name="Key">klic</param>
		/// <param name="DefaultValue">default hodnota</param>
		/// <param name="checkServerValue">True - bude se cist i srv hodnota z prislusneho subsection</param>
		/// <returns>object</returns>
		private object GetSettValue(string Key, object DefaultValue, bool checkServerValue)
		{
			GlobalSettValue settValue;

			// In server mode a "srv_" value, e.g. "srv_Port" for "Port", overrides the normal
			// value. If it exists but its value is null, the default is returned without falling
			// back to the normal key.
			if (checkServerValue)
			{
				settValue = this.GetSettValueObject("srv_"+Key);

				if (settValue!=null)
				{
					object KeyValue = settValue.GetSettValue();
					if (KeyValue==null) 
					{
						KeyValue = DefaultValue;
					}
					return KeyValue;
				}
			}

			object foundValue = DefaultValue;

			for (int i=0;i<this.Values.Count;i++)
			{
				if (this.Values[i].KeyName.ToLower().CompareTo(Key.ToLower())==0 )
				{
					foundValue = this.Values[i].GetSettValue();
					// A stored null counts as missing and yields DefaultValue.
					if (foundValue==null) foundValue = DefaultValue;
					break;
				}
			}

			return foundValue;
		}
	
		/// <summary>
		/// Nastavi workflow globalni hodnotu hodnotu
		/// </summary>
		/// <param name="Key">Klic</param>
		/// <param name="Value">Hodnot ks</param>
		public void SettGlobalValue (string Key,object Value)
		{
			SettGlobalValue(Key,Value,false);
		}

		/// <summary>
		/// Nastavi workflow globalni hodnotu hodnotu
		/// </summary>
		/// <param name="Key">Klic</param>
		/// <param name="Value">Hodnot ks</param>
		/// <param name="addIfMissing">pokud hodnota neexistuje, prida se</param>
		public void SettGlobalValue (string Key,object Value, bool addIfMissing)
		{
			bool IsSet=false;

			for (int i=0;i<this.Values.Count;i++)
			{
				if (this.Values[i].KeyName.ToLower().CompareTo(Key.ToLower())==0 )
				{
					// A null Value removes the existing key instead of storing null.
					if (Value != null)
					{
						this.Values[i].Value = this.Values[i].SetValue(Value);
					}
					else
					{
						this.Values.Remove(i);
					}
					
					IsSet=true;
					break;
				}
			}

			// The key is added only when it was missing and Value is non-null; its type name comes
			// from Value's runtime type.
			if (addIfMissing && !IsSet)
			{
				if (!IsSet)
				{
					if (Value != null)
						AddGlobalSettValue(Key,Value,Value.GetType().ToString());
				}
			}

			// The section's lookup table is dropped after every write so FindValue cannot return a
			// stale value.
			if (_GlobalSettSection != null)
				_GlobalSettSection.ClearTable();
		}

		/// <summary>
		/// Nastavi workflow globalni hodnotu hodnotu
		/// </summary>
		/// <param name="Key">Klic</param>
		/// <param name="Value">Hodnot ks</param>
		/// <param name="ValueType">Typ hodnoty</param>
		public void SettGlobalValue (string Key,object Value, string ValueType)
		{
			bool IsSet=false;

			for (int i=0;i<this.Values.Count;i++)
			{
				if (this.Values[i].KeyName.ToLower().CompareTo(Key.ToLower())==0 )
				{
					// Unlike the other overload, a null Value here is stored through SetValue
					// rather than removing the key, and a missing key is always added.
					this.Values[i].Value = this.Values[i].SetValue(Value);
					IsSet=true;
					break;
				}
			}

			if (!IsSet)
			{
				AddGlobalSettValue(Key,Value,ValueType);
			}

			if (_GlobalSettSection != null)
				_GlobalSettSection.ClearTable();
		}

		/// <summary>
		/// Prida globalni GlobalSettValue
		/// </summary>
		/// <param name="key">Klic</param>
		/// <param name="Value">Hodnota</param>
		/// <param name="ValueType">Typ hodnoty</param>
		public void AddGlobalSettValue (string key,object Value, string ValueType)
		{
			GlobalSettValue obj = new GlobalSettValue(_BusinessCore,this,key);
			obj.Value = obj.SetValue(Value);
			obj.ValueType = ValueType;
			this.Values.Add(obj);

			if (_GlobalSettSection != null)
				_GlobalSettSection.ClearTable();
		}

		
		#endregion

		#region Privatni metody na 'ptani' se MicroCore
		protected override BaseAttributes Attributes
		{
			get
			{
				return _Attributes;
			}
		}

		protected override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.GlobalSettings;
		}
		#endregion

		protected override void SaveAttrs(bool CheckVersion)
		{
			base.SaveAttrs (CheckVersion);

			if (_Values != null)
				this._Values.SaveCollection(CheckVersion);
		}

		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState state = base.GetPropertiesState();

			state = WriteCollectionToSaveInfos(_Values, "Values") == EnumSaveState.UNCHANGED ? state : EnumSaveState.ALTERED;

			return state;
		}

		private static string _primaryKeyLabelLower;
		protected override string GetPrimaryKeyLabelLower()
		{
			// The label is cached in a static field, so it is shared by all instances and computed
			// by the first caller.
			if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
				return _primaryKeyLabelLower;

			_primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
			return _primaryKeyLabelLower;

		}

		/// <summary>
		/// Reset global value
		/// </summary>
		/// <param name="key">key</param>
		public void ResetGlobalValue(string key)
		{
			GlobalSettValue settingsValue = GetSettValueObject(key);

			if (settingsValue!=null)
			{
				// Clearing XmlValue resets the value; the entry is removed only when it has no
				// default left to fall back to.
				settingsValue.XmlValue = null;

				if (settingsValue.DefaultValue == null) //pokud neexistuje defaultni, resp. byla vymazana, vyhod
					this.Values.Remove(settingsValue);
			}

			if (_GlobalSettSection!=null)
				_GlobalSettSection.ClearTable();
		}

        internal void RemoveValuesWithPrefix(string prefix)
        {
            // Iterates backwards so RemoveAt does not shift entries that have not been checked
            // yet.
            for (int i = (Values.Count-1); i >= 0;i--)
            {
                GlobalSettValue val = Values[i];

                // Prefix match is case-insensitive, e.g. prefix "srv_" also removes "SRV_Port".
                if (val.KeyName.ToLower().StartsWith(prefix.ToLower()))
                    Values.RemoveAt(i);
            }
        }
	}

	/// <summary>
	/// Trida, ktera je kolekci <see cref="Quaretix.InShop.BusinessLayer.GlobalSettSection"/> objektu 
	/// </summary>
	public class GlobalSettSectionCollection : BasicCollection
	{
		/// <summary>
		/// Index
		/// </summary>
		public GlobalSettSection this[int index]
		{
			get 
			{
				return (GlobalSettSection)(GetObject(index));
			}
		}
		public GlobalSettSectionCollection(BusinessCore inpBussinessCore, string Name) : base(inpBussinessCore, Name)
		{}
		internal GlobalSettSectionCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner)
		{}
	}

	/// <summary>
	/// Trida, ktera je kolekci <see cref="Quaretix.InShop.BusinessLayer.GlobalSettSubSection"/> objektu 
	/// </summary>
	public class GlobalSettSubSectionCollection : BasicCollection
	{
		/// <summary>
		/// Index
		/// </summary>
		public GlobalSettSubSection this[int index]
		{
			get 
			{
				return (GlobalSettSubSection)(GetObject(index));
			}
		}
		internal GlobalSettSubSectionCollection(BusinessCore inpBussinessCore, string Name) : base(inpBussinessCore, Name)
		{}
		internal GlobalSettSubSectionCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner)
		{}
	}

	/// <summary>
	/// Trida, ktera je kolekci <see cref="Quaretix.InShop.BusinessLayer.GlobalSettValue"/> objektu 
	/// </summary>
	public class GlobalSettValueCollection : BasicCollection
	{
		/// <summary>
		/// Index
		/// </summary>
		public GlobalSettValue this[int index]
		{
			get 
			{
				return (GlobalSettValue)(GetObject(index));
			}
		}
		internal GlobalSettValueCollection(BusinessCore inpBussinessCore, string Name) : base(inpBussinessCore, Name)
		{}
		internal GlobalSettValueCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner)
		{}


		internal GlobalSettValueCollection(BusinessCore inpBussinessCore, string Name, GlobalSettSection OwnerSection)
			: base(inpBussinessCore, Name, OwnerSection)
		{
			// This constraint selects all values of the owning section across its subsections; it
			// is used to build the section's lookup table.
			DynSql.WhereFilterValue constraint =DynamicSql.FilterRoot.AddFilterValue(inpBussinessCore.Config.GetConstraint("GlobalSettSection"));
			constraint.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.Equals;
		}
	}
}
