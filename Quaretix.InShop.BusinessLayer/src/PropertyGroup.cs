/*
 * Models a property group whose name and description are stored per language in a
 * LanguageDependant object, and which links to properties through PropertyInPropertyGroup rows.
 * Child parts are created or loaded lazily on first access. SaveAttrs writes only the parts that
 * exist: language texts first, then the group row, then the link rows. GetPropertiesState reports
 * the group as changed when either part changed. Name and Description read the active language's
 * texts, fall back to the default language, and create active-language texts when written.
 */
namespace Quaretix.InShop.BusinessLayer
{
	using Quaretix.InShop.MicroCore;
	using Quaretix.InShop.MicroCore.Catalogue.Properties;
	using Quaretix.InShop.Misc.Exceptions;

	/*<summary>
		PropertyGroup
	</summary>*/
	public class PropertyGroup : ISObjectBase
	{
	
		/// <summary>
		/// Created on the first read of Properties as a PropertyCollectionInGroup owned by this
		/// group.
		/// </summary>
		private PropertyCollection _Properties;

		private PropertyGroupAttributes _Attributes = new PropertyGroupAttributes();

		/// <summary>
		/// Only the constructors for new objects create this directly. Otherwise the
		/// LanguageDependant getter loads it on first use from IDLanguageDependant, so it stays
		/// null, and is not saved, until something touches language data.
		/// </summary>
		private LanguageDependant _LanguageDependant = null;

		/// <summary>
		/// Link rows to properties; null until PropertiesInPropertyGroup is read, and SaveAttrs
		/// skips it while null.
		/// </summary>
		private PropertyInPropertyGroupCollection _PropertiesInPropertyGroup = null;

		#region Constructors

		public PropertyGroup(BusinessCore inBusinessCore, int PrimaryKey)
			: base( inBusinessCore, PrimaryKey )
		{
		}


		public PropertyGroup(BusinessCore inBusinessCore)
			: base(29, inBusinessCore)
		{
			// A new group gets an empty language-dependent container at once, so texts can be
			// added before the first save.
			_LanguageDependant = new LanguageDependant(_BusinessCore);
		}


		public PropertyGroup( BusinessCore inBusinessCore, ObjectData Data, string Property )
			: base(inBusinessCore, Data, Property)
		{
		}

		public PropertyGroup(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base(29, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
		{
			// A fresh container is needed only when the base constructor found no existing record
			// and marked the object INSERTED; an existing record's container is loaded lazily
			// instead.
			if(_SaveState == EnumSaveState.INSERTED)
				_LanguageDependant = new LanguageDependant(_BusinessCore);
		}
		#endregion


		#region Properties

		public int IDPropertyGroup
		{
			get
			{
				return _Attributes.IDPropertyGroup;
			}
		}

		public int IDLanguageDependant
		{
			get
			{
				CheckAttributes("IDLanguageDependant");
				return _Attributes.IDLanguageDependant;
			}
		}

		public LanguageDependant LanguageDependant
		{
			get
			{
				// Stores the result back into the field, so after the first load later reads reuse
				// the cached object instead of loading again.
				return _LanguageDependant = (LanguageDependant) GetPropertyValue("LanguageDependant", _LanguageDependant, IDLanguageDependant);
			}
		}


		public PropertyCollection Properties
		{
			get
			{
				if(_Properties == null)
					_Properties = new PropertyCollectionInGroup( _BusinessCore, "Properties", this );
				return _Properties;
			}
		}


		public PropertyInPropertyGroupCollection PropertiesInPropertyGroup
		{
			get
			{
				if (_PropertiesInPropertyGroup == null)
					_PropertiesInPropertyGroup = new PropertyInPropertyGroupCollectionForPropertyGroup(_BusinessCore, "PropertyInPropertyGroups", this);
				return _PropertiesInPropertyGroup;
			}
		}
		#endregion


		#region Language dependant properties

		/// <summary>
		/// jazykove zavisle texty teto kolekce
		/// </summary>
		[ ExchangeAttrs(true, "LanguageDependant", "LanguageDependant")]
		public LanguageAttrsCollection LanguageAttrs
		{
			// Goes through the LanguageDependant getter, so reading the texts may first load the
			// container.
			get{ return (LanguageAttrsCollection) this.LanguageDependant.LanguageAttrs; }
		}
		
		
		/// <summary>
		/// vrati jazykove zavisle udaje pro aktivni jazyk
		/// </summary>
		public LanguageAttrs SelectedLangAttrs
		{ 
			get{ return this.LanguageDependant.SelectedLangAttrs; } 
		}
		#endregion

		
		#region Methods

		public PropertyInPropertyGroup AddPropertyToPropertyGroup(Property property)
		{
			// Returns the existing link when the property is already in the group, so adding the
			// same property twice yields one link. Otherwise the constructor with
			// CreateNewIfNotExists true either loads a stored link row for the two keys or builds
			// a new INSERTED one. That link is then added to the collection and saved with the
			// group.
			for (int i = 0; i < PropertiesInPropertyGroup.Count; i++)
			{
				if (PropertiesInPropertyGroup[i].IDProperty == property.IDProperty)
					return PropertiesInPropertyGroup[i];
			}
			PropertyInPropertyGroup prop = new PropertyInPropertyGroup(_BusinessCore, property, this, true);
			PropertiesInPropertyGroup.Add(prop);
			return prop;
		}


		#endregion


		#region implements BaseBusinessObject

		protected override BaseAttributes Attributes
		{
			get{ return _Attributes; }
		}

		protected override void SaveAttrs(bool CheckVersion)
		{
			// Order is language texts first, then the group's own row, then the link rows; parts
			// never loaded are null and are skipped.
			if(_LanguageDependant != null)
				_LanguageDependant.Save( CheckVersion );
			base.SaveAttrs (CheckVersion);
			if(_PropertiesInPropertyGroup != null)
				_PropertiesInPropertyGroup.SaveCollection( CheckVersion );
		}

		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState result = base.GetPropertiesState();
			// Either part reporting anything other than UNCHANGED turns the result into CHANGED;
			// otherwise the base state is kept.
			result = (WriteSinglePropertyToSaveInfos(_LanguageDependant, "LanguageDependant")== EnumSaveState.UNCHANGED?result:EnumSaveState.CHANGED );
			result = (WriteCollectionToSaveInfos(_PropertiesInPropertyGroup, "PropertiesInPropertyGroup")== EnumSaveState.UNCHANGED?result:EnumSaveState.CHANGED );

			return result;
		}
		#endregion


		#region Shortcut methods and properties
		public string Name
		{
			get
			{ 
				// Falls back to the default language's name when the active language has no texts,
				// and returns null when neither exists.
				if (SelectedLangAttrs != null)
					return SelectedLangAttrs.Name; 
				else if (DefaultLangAttrs != null)
					return DefaultLangAttrs.Name;
				else return null;
			}
			set
			{ 
				// Writing first creates texts for the active language when they are missing, so
				// the value goes to the active language rather than to the default-language
				// fallback the getter may show.
				if(SelectedLangAttrs == null) 
					this.LanguageDependant.AddLanguageAttrs(_BusinessCore.ActiveLanguage);
				SelectedLangAttrs.Name = value;
			}
		}


		public string Description
		{
			get
			{
				if (SelectedLangAttrs != null)
					return SelectedLangAttrs.Description;
				else if (DefaultLangAttrs != null)
					return DefaultLangAttrs.Description;
				else return null;
			}
			set
			{
				if(SelectedLangAttrs == null) 
					this.LanguageDependant.AddLanguageAttrs(_BusinessCore.ActiveLanguage);
				SelectedLangAttrs.Description = value;
			}
		}


		public override void PrefillValues()
		{
			// Creates the active-language texts for the object; nothing happens when no active
			// language is set.
			if (_BusinessCore.ActiveLanguage != null)
					this.LanguageDependant.AddLanguageAttrs(_BusinessCore.ActiveLanguage);
		}

			
		/// <summary>
		/// Cached default-language texts; a failed lookup leaves this null, so DefaultLangAttrs
		/// retries on each read.
		/// </summary>
		private LanguageAttrs _DefaultLangAttrs = null;

		
		public LanguageAttrs DefaultLangAttrs
		{
			get
			{
				if (_DefaultLangAttrs == null)
					SetDefLangAttrs(_BusinessCore.GetDefaultLanguage());
				return _DefaultLangAttrs;
			}
		}


		private void SetDefLangAttrs(Language language)
		{
			// Throws EActiveLanguageNotSet when GetDefaultLanguage returns null. The lookup runs
			// only when nothing is cached or the cached texts belong to another language.
			if (_BusinessCore.GetDefaultLanguage() != null)
			{
				if ((_DefaultLangAttrs == null) || (!(_DefaultLangAttrs.IDLanguage == language.IDLanguage)))
				{
					string propName = GetThisPropertyName();
					// Builds the object-data path: an empty property name gives
					// "DefaultLanguageAttrs", and a name "Group" gives
					// "Group.DefaultLanguageAttrs".
					propName = propName == string.Empty ? "DefaultLanguageAttrs" : propName + ".DefaultLanguageAttrs";
					// Texts preloaded with the object's data are used when that path exists;
					// otherwise they are read through the language container for the given
					// language.
					if (IsExistsPropertyObjectData(propName))
					{
						try
						{
							_DefaultLangAttrs = new LanguageAttrs(_BusinessCore, _ObjectData, propName);
						}
						catch (EPrimaryKeyIsNull) /*objekt byl smazany*/
						{
							_DefaultLangAttrs = null;
						}
					}
					else
					{
						try
						{
							// A group not yet saved (EObjectNotInserted) or a language without
							// texts (EdbItmNotExists) yields null rather than an error.
							_DefaultLangAttrs = new LanguageAttrs(_BusinessCore, this.LanguageDependant, language, false);
						}
						catch (EObjectNotInserted) /*nebyl dosud ulozen*/
						{
							_DefaultLangAttrs = null;
						}
						catch (EdbItmNotExists) /*neexistuje*/
						{
							_DefaultLangAttrs = null;
						}
					}
				}
			}
			else
				throw new EActiveLanguageNotSet();
		}
		#endregion


		#region Methods

		public override void CopyLangTexts(Language lang)
		{
			// Both language methods delegate to the language container, loading it first if
			// needed.
			this.LanguageDependant.CopyLangTexts(lang);
		}

		public override bool ExistLangTexts(Language lang)
		{
			return this.LanguageDependant.ExistLangTexts(lang);
		}
		#endregion
	}
}
