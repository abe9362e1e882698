namespace Quaretix.InShop.BusinessLayer
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;

	using System.Data.SqlClient;
	using System.Data;

	using Quaretix.InShop.Misc.General;
	using Quaretix.InShop.Misc.Exceptions;

	using Quaretix.InShop.MicroCore;
	using Quaretix.InShop.Misc.Cache;

	/// <summary>
	/// Trida, ktera vystupuje jako prostredek pro praci s globalnimi nastavenimi uspores. Obsahuje globalni nastaveni.
	/// </summary>
	public class GlobalSettSection : ISObjectBase, ISettingSection, IConditionalTemplatePrecomileObject
	{
		#region Konstruktory
		/// <summary>
		/// Inicializuje novou instanci tridy
		/// </summary>
		/// <param name="inBusinessCore">Reference na bussines engine</param>
		/// <param name="PrimaryKey">Primarni klic</param>
		public GlobalSettSection(BusinessCore inBusinessCore, int PrimaryKey) : base (inBusinessCore, PrimaryKey){}

		/// <summary>
		/// Inicializuje novou instanci tridy
		/// </summary>
		/// <param name="inBusinessCore">Reference na bussines engine</param>
		public GlobalSettSection(BusinessCore inBusinessCore) : base (16, inBusinessCore){}
		
		/// <summary>
		/// Inicializuje novou instanci tridy
		/// </summary>
		/// <param name="inBusinessCore">Reference na bussines engine</param>
		/// <param name="Data">Informace o zaznamu</param>
		/// <param name="Property">Nazev vlastnosti</param>
		public GlobalSettSection(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property){}

		/// <summary>
		/// Inicializuje novou instanci tridy
		/// </summary>
		/// <param name="inBusinessCore">Reference na bussines engine</param>
		/// <param name="inExternalID">Externi identifikator</param>
		/// <param name="NestID">Nest reference</param>
		/// <param name="InvokeErrorOnMissing">pokud dojde k chybe - vyvolej vyjimku</param>
		public GlobalSettSection(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) : base (16, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing){}

		/// <summary>
		/// Inicializuje novou instanci tridy
		/// </summary>
		/// <param name="inBusinessCore">Reference na bussines engine</param>
		/// <param name="Section">Objekt odpovidajici globalnimu nastaveni</param>
		public GlobalSettSection(BusinessCore inBusinessCore,string Section)
		{
			_BusinessCore = inBusinessCore;
			// _BusinessCore must be set before LoadBySection because the cache and MicroCore are
			// reached through it.
			LoadBySection(Section);
		}
		#endregion

        public override async System.Threading.Tasks.Task<List<IChangeLogItem>> ReadChangesLogAsync()
        {
            var result = new List<IChangeLogItem>();

            // Only the newest 200 changes are read, newest first by intIDRow. The inner joins
            // leave out log rows whose value, subsection or section no longer exists.
            string cmd = @"Select top 200 Section.strSectionCode, SubSection.strSubSectionCode, SValue.strKeyName, ChangeLog.intIDRow, ChangeLog.datChangedOn, ChangeLog.intChangeType, ChangeLog.intIDAccount, ChangeLog.strPrevValue, ChangeLog.strNewValue, ChangeLog.intSourceType, ChangeLog.strPCName, ChangeLog.strPCUser, ChangeLog.bitInExchange
from GlobalSettSection as Section
    INNER JOIN GlobalSettSubSection as SubSection ON Section.intIDGlobalSettSection = SubSection.intIDGlobalSettSection
    INNER JOIN GlobalSettValue as SValue ON SubSection.intIDGlobalSettSubSection = SValue.intIDGlobalSettSubSection
    INNER JOIN GlobalSettChangeLog as ChangeLog ON SValue.intIDGlobalSettValue = ChangeLog.intIDGlobalSettValue
where Section.intIDGlobalSettSection = @intIDGlobalSettSection
order by intIDRow desc";

            try
            {
                using (var reader = await _BusinessCore.DBEngineMod.ExecuteReaderAsync("ReadISObjectChangesLogAsync", CommandType.Text, cmd,
                            new SqlParameter("@intIDGlobalSettSection", IDGlobalSettSection)))
                {
                    while (await reader.ReadAsync())
                    {
                        var logItem = new GlobalSectionChangeLogItem(_BusinessCore, reader);
                        result.Add(logItem);
                    }
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        #region Privatni metody

		/// <summary>
		/// Naplni objekt
		/// </summary>
		/// <param name="Section">Nazev sekce</param>
		/// <remarks>
		/// Nejdriv zachovavane primarni klice sekci, tj. v Cache udchovavame relaci
		/// sekce -> priamrni klic objektu. Protoze nemame jine klice, tak
		/// do cache se musi ulozit i softdelete.
		/// </remarks>
		protected void LoadBySection(string Section)
		{
			RESULT_STATE State;

			int PrimaryKey = LoadPrimaryKeyForSectionFromCache(Section);

			// Unlike subsections, sections cache no negative result, so every lookup of a missing
			// section goes to the database.
			if (PrimaryKey == int.MinValue)
			{
				//pokud v diskove cache neni klic, je treba cist klasickym zpusobem
				BaseData DataForMicroCore = AssignDataToMicroCore();

				GlobalSettingsModule Module = _BusinessCore.MicroCore.GlobalSettings;

				BusinessConfig.SimpleProcedure ProcedureObject = GetProcedure ("SECTION");

				State = Module.ReadSectionByName(Section, ref DataForMicroCore, ProcedureObject.SqlName);

				if (State == RESULT_STATE.READ)
				{
					DataForMicroCore.Data.Tables = ProcedureObject.MappedTables; // udavana dulezita vec

					_Prefix = GetDataPrefix(DataForMicroCore); //prefix hlavniho property
					
					SetPrimaryKey (DataForMicroCore.Data);

					SavePrimaryKeyForSectionToCache(Section);

					SaveDataToCache(DataForMicroCore.Data);
				}
				else
				{
					throw _BusinessCore.GetExceptionByResult(State);
				}
			}
			else
			{
				LoadByPrimaryKey(PrimaryKey);
			}
		}

        /// <summary>
        /// Uloz primarni klic do cache pro rychle nacteni pres sekci
        /// </summary>
        /// <param name="Key">sekce</param>
        protected void SavePrimaryKeyForSectionToCache(string Key)
		{
			string ObjectName = this.GetType().ToString().ToUpper();
			ObjectName = string.Format("$$__{0}_BySection_&_", ObjectName);

			_BusinessCore.Cache.Add(
				ObjectName,
				Key,
				this.Attributes.GetPrimaryKey(),
				0, 0, 0, 0, 0,
				CacheManager.Expiration.ciAbsolute,
				DateTime.Now.AddMinutes(20));

		}

		/// <summary>
		/// Nacti primarni klic z cache
		/// </summary>
		/// <param name="Key">sekce</param>
		/// <returns>Primarni klic, nebo pokud neni nalezen int.MinValue</returns>
		protected int LoadPrimaryKeyForSectionFromCache(string Key)
		{
			string ObjectName = this.GetType().ToString().ToUpper();
			ObjectName = string.Format("$$__{0}_BySection_&_", ObjectName);

			object CachedValue = _BusinessCore.Cache.Get(ObjectName, Key);

			if ((CachedValue != null) && (CachedValue is int))
				return (int) CachedValue;
			else
				return int.MinValue;
		}
		#endregion

		#region Metody

		/// <summary>
        /// Prida novou subsekci
        /// </summary>
		public GlobalSettSubSection AddNewSubSection()
		{
			GlobalSettSubSection SubSection = new GlobalSettSubSection(_BusinessCore, this);

			this.GlobalSettSubSectionCollection.Add(SubSection);

			ClearTable();

			return SubSection;
		}

		public void ClearTable()
		{
			this._valuesTable = null;
		}

		private void addToValuesTable(string subSection, string valueKey, GlobalSettValue value)
		{
			if (this._valuesTable != null)
			{
				// Entries are added only once the table has been built; when it is null it will be
				// rebuilt in full by FindValue anyway.
				string key = subSection.ToLower() + ":" + valueKey.ToLower();

				if (this._valuesTable.ContainsKey(key))
					this._valuesTable[key] = value;
				else
					this._valuesTable.Add(key, value);
			}
		}

		Dictionary<string, GlobalSettValue> _valuesTable;

		private void loadValuesTable()
		{
			if (this._valuesTable == null)
				this._valuesTable = new Dictionary<string, GlobalSettValue>();
			else
				this._valuesTable.Clear();

			GlobalSettValueCollection values = new GlobalSettValueCollection(_BusinessCore, "AllValues", this);

			for (int i=0;i<values.Count;i++)
			{
				var settingValue = values[i];
				var keyName = settingValue.KeyName.ToLower();

				bool serverMode = false;

				// "srv_" is stripped so a server value shares the key of its normal value, e.g.
				// "srv_Port" in "SMTP" maps to "smtp:port".
				if (keyName.StartsWith("srv_"))
				{
					keyName = keyName.Substring(4);
					serverMode=true;
				}

				var key = settingValue.GlobalSettSubSection.SubSectionCode + ":" + keyName;
				key = key.ToLower();

				// The first value for a key wins unless a later one is a server value in server
				// mode. A normal value read after its server value is ignored, so the server value
				// wins regardless of order.
				if (!this._valuesTable.ContainsKey(key))
					this._valuesTable.Add(key, settingValue);
				else
				{
					if (_BusinessCore.ServerMode && serverMode)
					{
						this._valuesTable[key] = settingValue;
					}
				}
			}
		}

		/// <summary>
		/// Vrati sobject reprezentujici zadanou hodnotu
		/// </summary>
		/// <param name="SubSection">Subsekce</param>
		/// <param name="Key">Klic</param>
		/// <returns>Hodnota nebo null</returns>
		public object FindValue(string SubSection, string Key)
		{
			// The flat table is used only in server mode outside exchange; in other modes the
			// subsection search never applies the "srv_" override because ServerMode is false.
			if (!_BusinessCore.ForExchange && _BusinessCore.ServerMode)
			{
				if (_valuesTable == null)
					loadValuesTable();

				string keyValueSubSection = (SubSection + ":" + Key).ToLower();

				if (_valuesTable.ContainsKey(keyValueSubSection))
					return _valuesTable[keyValueSubSection].GetSettValue();
				else
					return null;
			}
			else
			{
				// Falls through to the subsection's GetSettValue, which applies the "srv_"
				// override whenever ServerMode is set.
				for (int i=0;i<this.GlobalSettSubSectionCollection.Count;i++)
				{
					if (this.GlobalSettSubSectionCollection[i].SubSectionCode.ToLower().CompareTo(SubSection.ToLower())==0 )
					{
						return  this.GlobalSettSubSectionCollection[i].GetSettValue (Key);
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Vrati setting value objekt reprezentujici zadanou hodnotu
		/// </summary>
		/// <param name="SubSection">Subsekce</param>
		/// <param name="Key">Klic</param>
		/// <returns>GlobalSettValue nebo null</returns>
		public GlobalSettValue FindSettValueObject(string SubSection, string Key)
		{
			for (int i=0;i<this.GlobalSettSubSectionCollection.Count;i++)
			{
				if (this.GlobalSettSubSectionCollection[i].SubSectionCode.ToLower().CompareTo(SubSection.ToLower())==0 )
				{
					if (_BusinessCore.ServerMode)
					{
						GlobalSettValue settValue = this.GlobalSettSubSectionCollection[i].GetSettValueObject("srv_"+Key);
						if (settValue != null)
							return GlobalSettSubSectionCollection[i].GetSettValueObject("srv_"+Key);
					}

					return this.GlobalSettSubSectionCollection[i].GetSettValueObject (Key);
				}
			}
			
			return null;
		}

		/// <summary>
		/// Nastavi novou nastavovacku ke globalnimu nastaveni
		/// </summary>
		/// <param name="SubSection">Subsekce</param>
		/// <param name="Key">Klic</param>
		/// <param name="Value">Hodnota</param>
		public void SetNewValue (string SubSection, string Key, object Value)
		{
			SetValue(SubSection, Key, Value);
		}

		/// <summary>
		/// Nastavi hodnotu prislusneho Key v danem GlobalSettSection, SubSection
		/// </summary>
		/// <param name="SubSection">Subsekce</param>
		/// <param name="Key">Klic</param>
		/// <param name="Value">Hotnot pro ulozeni</param>
		/// <returns>GlobalSettValue</returns>
		public GlobalSettValue SetValue(string SubSection, string Key, object Value)
		{
			return SetValue(SubSection, Key, Value, false);
		}

		/// <summary>
		/// Nastavi hodnotu prislusneho Key v danem GlobalSettSection, SubSection
		/// </summary>
		/// <param name="SubSection">Subsekce</param>
		/// <param name="Key">Klic</param>
		/// <param name="Value">Hotnot pro ulozeni</param>
		/// <param name="createSubSectionIfMissing">Pokud je true a subsection neexistuje, tak se vytvori</param>
		/// <returns>GlobalSettValue</returns>
		public GlobalSettValue SetValue(string SubSection, string Key, object Value, bool createSubSectionIfMissing)
		{
			if (Value == null)
				throw new ArgumentNullException("Value");

			GlobalSettValue settValue = null;
			GlobalSettSubSection setSubSection = null;

			for (int i=0;i<this.GlobalSettSubSectionCollection.Count;i++)
			{
				if (this.GlobalSettSubSectionCollection[i].SubSectionCode.ToLower().CompareTo(SubSection.ToLower())==0 )
				{
					setSubSection = this.GlobalSettSubSectionCollection[i];
					break;
				}
			}

			if (setSubSection == null)
			{
				// Without createSubSectionIfMissing an unknown subsection throws
				// EGlobalSetSubSectionMissing rather than being created.
				if (createSubSectionIfMissing == false)
					throw new EGlobalSetSubSectionMissing();

				// AddNewSubSection already clears the lookup table, so the new subsection code is
				// picked up when the table is rebuilt.
				setSubSection = AddNewSubSection();
				setSubSection.SubSectionCode = SubSection;
			}

			for (int i=0;i<setSubSection.Values.Count;i++)
			{
				if (setSubSection.Values[i].KeyName.ToLower() == Key.ToLower())
				{
					settValue = setSubSection.Values[i];
					break;
				}
			}

			if (settValue == null)
			{
				settValue = new GlobalSettValue(_BusinessCore, setSubSection, Key);
				setSubSection.Values.Add(settValue);
			}
		
			settValue.Value = settValue.SetValue(Value);
			// Value's runtime type is read here; a null Value was rejected before any change.
			settValue.ValueType = Value.GetType().ToString();
			// The table entry is written under the plain key, so in server mode it replaces any
			// "srv_" entry for the same key until the table is rebuilt.
			addToValuesTable(SubSection, Key, settValue);

			return settValue;
		}

		
		#endregion
		#region Vlastnosti

		private Quaretix.InShop.MicroCore.GlobalSettSectionAttributes _Attributes = new GlobalSettSectionAttributes();

		private GlobalSettSubSectionCollection _GlobalSettSubSectionCollection = null;

		/// <summary>
		/// Vrati nebo nastavi hodnotu intIDGlobalSettSection
		/// </summary>
		public int IDGlobalSettSection
		{
			get
			{
				return _Attributes.IDGlobalSettSection;
			}
		}

		/// <summary>
		/// Vrati nebo nastavi hodnotu strSectionCode
		/// </summary>
		public string SectionCode
		{
			get
			{
				CheckAttributes("SectionCode");
				return _Attributes.SectionCode;
			}
			set 
			{
				_Attributes.SectionCode = SetAttrribute(ref _Attributes.SectionCode, value);
			}
		}

		/// <summary>
		/// Rika, zda se template maji precompilovat, tj. vytvaret docasne tridy.
		/// </summary>
		public bool TemplatePrecompileRequired
		{
			get
			{
				CheckAttributes("TemplatePrecompileRequired");
				return _Attributes.TemplatePrecompileRequired;
			}
			set
			{
				_Attributes.TemplatePrecompileRequired = SetAttrribute(ref _Attributes.TemplatePrecompileRequired, value);
			}

		}

        /// <summary>
        /// Vrati nebo nastavi kolekci na objekty "Quaretix.InShop.BusinessLayer.GlobalSettSubSection"
        /// <value>GlobalSettSubSectionCollection</value>
        /// </summary>
		[ExchangeAttrs(true, "GlobalSettSection")]
		public GlobalSettSubSectionCollection GlobalSettSubSectionCollection
		{
			get
			{
				if (_GlobalSettSubSectionCollection == null) 
					_GlobalSettSubSectionCollection = new GlobalSettSubSectionCollection(_BusinessCore, "GlobalSettSubSectionCollection", this);

				return _GlobalSettSubSectionCollection;
			}
		}
		#endregion

		protected override void SaveAttrs(bool CheckVersion)
		{
			base.SaveAttrs (CheckVersion);

			if (_GlobalSettSubSectionCollection != null)
				this._GlobalSettSubSectionCollection.SaveCollection(CheckVersion);
		}

		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState state = base.GetPropertiesState();

			state = WriteCollectionToSaveInfos(_GlobalSettSubSectionCollection, "GlobalSettSubSectionCollection") == EnumSaveState.UNCHANGED ? state : EnumSaveState.ALTERED;

			return state;
		}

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

		#region Images
		/// <summary>
		/// This section supports picturtes (attachments)
		/// </summary>
		public bool SupportPictures
		{
			get
			{
				// Only the "WATERMARKING" section, matched case-sensitively, exposes subsection
				// pictures.
				return this.SectionCode == "WATERMARKING";
			}
		}

		public GlobalSettSubSection FindSubSection(string SubSectionCode)
		{
			for (int j=0;j < this.GlobalSettSubSectionCollection.Count;j++)
			{
				if (this.GlobalSettSubSectionCollection[j].SubSectionCode.ToLower() == SubSectionCode.ToLower()) return this.GlobalSettSubSectionCollection[j];
			}
			return null;
		}

		public override PictureInfo[] GetPictureInfos(EnumPictureInfoSource? source)
		{
			// The base is always called with a null source, whatever source was passed in.
			PictureInfo[] infos = base.GetPictureInfos(null);
			if (SupportPictures)
			{
				//now load sub-pictures
				ISectionWithPictures section = getSectionWithPictures();
				if (section != null)
				{
					List<PictureInfo> allInfo = new List<PictureInfo>();
					allInfo.AddRange(infos);
					allInfo.AddRange(section.GetPictureInfos());
					return allInfo.ToArray();
				}
			}
			return infos;
		}

		public override string GetPictureGuid(string Property)
		{
			// Properties the section owns itself go to the base; anything else is passed to the
			// watermarking helper when this section supports pictures.
			if (IsFilesProp(Property))
			{
				return base.GetPictureGuid(Property);
			}
			else
			{
				//this itself doesnt support this property, maybe it exists in subsection
				if (SupportPictures)
				{
					ISectionWithPictures section = getSectionWithPictures();
					if (section != null)
					{
						return section.GetPictureGuid(Property);
					}
				}
				return base.GetPictureGuid(Property);
			}
		}

        public override async System.Threading.Tasks.Task<string> GetPictureGuidAsync(string Property)
        {
            if (IsFilesProp(Property))
            {
                return await base.GetPictureGuidAsync(Property);
            }

            //this itself doesnt support this property, maybe it exists in subsection
            if (SupportPictures)
            {
                ISectionWithPictures picturesSection = getSectionWithPictures();
                if (picturesSection != null)
                {
                    // This calls the synchronous GetPictureGuid of the helper, and of the base on
                    // fallback.
                    return picturesSection.GetPictureGuid(Property);
                }
            }

            return base.GetPictureGuid(Property);
        }

		private ISectionWithPictures getSectionWithPictures()
		{
			if (SectionCode == "WATERMARKING")
			{
				// A new helper is created on each call, so it holds no state between picture
				// calls.
				return new WatermarkingSection(this);
			}
			else return null;
		}

		public override void SetPictureGuid(string Property, string guid)
		{
			if (IsFilesProp(Property))
			{
				base.SetPictureGuid(Property, guid);
			}
			else
			{
				//pokus o nastaveni pictures jeste v subsection
				if (SupportPictures)
				{
					ISectionWithPictures section = getSectionWithPictures();
					if (section != null)
					{
						// For a property the section does not own, the GUID is dropped when the
						// section does not support pictures.
						section.SetPictureGuid(Property, guid);
					}
				}
			}
		}

		public override int GetPictureType(string Property)
		{
			if (IsFilesProp(Property))
			{
				return base.GetPictureType(Property);
			}
			else
			{
				//this itself doesnt support this property, maybe it exists in subsection
				if (SupportPictures)
				{
					ISectionWithPictures section = getSectionWithPictures();
					if (section != null)
					{
						return section.GetPictureType(Property);
					}
				}
				return base.GetPictureType(Property);
			}
		}

		public override int GetPictureSubLevel(string Property)
		{
			if (IsFilesProp(Property))
				return base.GetPictureSubLevel(Property);
			else
			{
				if (SupportPictures)
				{
					ISectionWithPictures section = getSectionWithPictures();
					if (section != null)
					{
						return section.GetPictureSubLevel(Property);
					}
				}
				return base.GetPictureSubLevel(Property);
			}
		}

		public override int GetPictureLevel(string Property)
		{
			if (IsFilesProp(Property))
				return base.GetPictureLevel(Property);
			else
			{
				if (SupportPictures)
				{
					ISectionWithPictures section = getSectionWithPictures();
					if (section != null)
					{
						return section.GetPictureLevel(Property);
					}
				}
				// Unknown properties outside the watermarking section report level 10 rather than
				// the base's level.
				return 10;
			}
		}
		#endregion
	}
}
