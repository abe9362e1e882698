/*
 * Business object for a component group, made up of plain attributes, language-specific texts
 * reached through a LanguageDependant object, and a lazily created collection of
 * component-in-group links. Name and LangDescription read the active language's LanguageAttrs and
 * fall back to the default language's. Writing them first creates the active-language entry if it
 * is missing. The selected and default entries are cached once found, taken from preloaded object
 * data when present and otherwise built from LanguageDependant, with not-found cases left as null.
 * SaveAttrs persists the children around the group's own attributes, and GetPropertiesState
 * reports UPDATED when any child changed.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Products.Components;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
	public class ComponentGroup : ISObjectBase {
		private ComponentInComponentGroupForGroupCollection _ComponentInComponentGroups;

		public int IDComponentGroup {
			get {
				CheckAttributes("IDComponentGroup");
				return _Attributes.IDComponentGroup;
			}
		}

		[ExchangeAttrs(true)]
		public string Description {
			get {
				CheckAttributes("Description");
				return _Attributes.Description;
			}
			set { _Attributes.Description = SetAttrribute(ref _Attributes.Description, value); }
		}

		public string Name {
			get {
				// Fallback order is active language, then default language, then null, which is
				// the result for a group with no LanguageAttrs at all.
				if (SelectedLangAttrs != null) return SelectedLangAttrs.Name;
				if (DefaultLangAttrs != null) return DefaultLangAttrs.Name;
				return null;
			}
			set {
				// AddLanguageAttrs either reuses an existing entry for the active language or adds
				// one. The next line then reads SelectedLangAttrs again.
				if (SelectedLangAttrs == null) AddLanguageAttrs(_BusinessCore.ActiveLanguage);
				SelectedLangAttrs.Name = value;
			}
		}

		public string LangDescription {
			get {
				if (SelectedLangAttrs != null) return SelectedLangAttrs.Description;
				if (DefaultLangAttrs != null) return DefaultLangAttrs.Description;
				return null;
			}
			set {
				if (SelectedLangAttrs == null) AddLanguageAttrs(_BusinessCore.ActiveLanguage);
				SelectedLangAttrs.Description = value;
			}
		}

		[ExchangeAttrs(true)]
		public int IDComponentGroupName {
			get {
				CheckAttributes("IDComponentGroupName");
				return _Attributes.IDComponentGroupName;
			}
			set { _Attributes.IDComponentGroupName = SetAttrribute(ref _Attributes.IDComponentGroupName, value); }
		}

		public int IDLanguageDependant {
			get {
				CheckAttributes("IDLanguageDependant");
				return _Attributes.IDLanguageDependant;
			}
		}

		public LanguageDependant LanguageDependant {
			// The result of GetPropertyValue is assigned back to _LanguageDependant on every read.
			// That field is what SaveAttrs and GetPropertiesState use, so a loaded group's
			// LanguageDependant is only saved if something has read it.
			get { return _LanguageDependant = (LanguageDependant) GetPropertyValue("LanguageDependant", _LanguageDependant, IDLanguageDependant); }
		}

		/// <summary>
		/// The four DefaultName properties forward to LanguageDependant, which loads it on first
		/// use.
		/// </summary>
		public string DefaultNameCS {
			get { return LanguageDependant.DefaultNameCS; }
			set { LanguageDependant.DefaultNameCS = value; }
		}

		public string DefaultNameEN {
			get { return LanguageDependant.DefaultNameEN; }
			set { LanguageDependant.DefaultNameEN = value; }
		}

		public string DefaultNameDE {
			get { return LanguageDependant.DefaultNameDE; }
			set { LanguageDependant.DefaultNameDE = value; }
		}

		public string DefaultNameSK {
			get { return LanguageDependant.DefaultNameSK; }
			set { LanguageDependant.DefaultNameSK = value; }
		}

		[ExchangeAttrs(false, "ComponentGroup")]
		public ComponentInComponentGroupForGroupCollection ComponentInComponentGroups {
			get {
				// The collection is created on first access with this group as owner. Until then
				// the field stays null, and SaveAttrs and GetPropertiesState skip it.
				if (_ComponentInComponentGroups == null)
					_ComponentInComponentGroups = new ComponentInComponentGroupForGroupCollection(_BusinessCore, "ComponentInComponentGroups", this);
				return _ComponentInComponentGroups;
			}
		}

		private Quaretix.InShop.MicroCore.Catalogue.Products.Components.ComponentGroupAttributes _Attributes = new Quaretix.InShop.MicroCore.Catalogue.Products.Components.ComponentGroupAttributes();
		private LanguageDependant _LanguageDependant = null;
		private LanguageAttrs _SelectedLangAttrs = null;
		private LanguageAttrs _DefaultLangAttrs = null;
		/// <summary>
		/// _LangID and _LanguageAttrs form the one-entry cache used by GetLanguageAttrs;
		/// int.MinValue means nothing is cached.
		/// </summary>
		private int _LangID = int.MinValue;
		private LanguageAttrs _LanguageAttrs = null;

		public ComponentGroup(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		/// <summary>
		/// With no key, a fresh LanguageDependant is created immediately so language texts can be
		/// attached before the first save.
		/// </summary>
		public ComponentGroup(BusinessCore inBusinessCore) : base(19, inBusinessCore) {
			_LanguageDependant = new LanguageDependant(_BusinessCore);
		}

		public ComponentGroup(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		/// <summary>
		/// A LanguageDependant is created only when the base constructor left the object INSERTED.
		/// Otherwise it is fetched lazily through the LanguageDependant property.
		/// </summary>
		public ComponentGroup(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) : base(19, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) {
			if (SaveState == EnumSaveState.INSERTED)
				_LanguageDependant = new LanguageDependant(_BusinessCore);
		}

		protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes {
			get { return _Attributes; }
		}

		protected override Quaretix.InShop.MicroCore.BaseModule Get_Module() {
			return _BusinessCore.MicroCore.Catalogue.Products.Components.ComponentGroup;
		}

		protected override void SaveAttrs(bool CheckVersion) {
			// The LanguageDependant is saved before the group's own attributes, and the component
			// links after them. Null members, never loaded or created, are skipped.
			if (_LanguageDependant != null) _LanguageDependant.Save(CheckVersion);
			base.SaveAttrs(CheckVersion);
			if (_ComponentInComponentGroups != null) _ComponentInComponentGroups.SaveCollection(CheckVersion);
		}

		protected override EnumSaveState GetPropertiesState() {
			EnumSaveState enumSaveState = base.GetPropertiesState();
			// Each child that reports anything other than UNCHANGED forces the result to UPDATED.
			// An unchanged child keeps whatever state came before it.
			enumSaveState = (WriteSinglePropertyToSaveInfos(_LanguageDependant, "LanguageDependant") == EnumSaveState.UNCHANGED ? enumSaveState : EnumSaveState.UPDATED);
			enumSaveState = (WriteCollectionToSaveInfos(_ComponentInComponentGroups, "ComponentInComponentGroups") == EnumSaveState.UNCHANGED ? enumSaveState : EnumSaveState.UPDATED);
			return enumSaveState;
		}

		public override void PrefillValues() {
			// With no active language, nothing is prefilled.
			if (_BusinessCore.ActiveLanguage != null)
				AddLanguageAttrs(_BusinessCore.ActiveLanguage);
		}

		[ExchangeAttrs(true, "LanguageDependant", "LanguageDependant")]
		public LanguageAttrsCollection LanguageAttrs {
			get { return (LanguageAttrsCollection) LanguageDependant.LanguageAttrs; }
		}

		public LanguageAttrs SelectedLangAttrs {
			get {
				// EAttributesMissing is swallowed so the getter returns null.
				// EActiveLanguageNotSet thrown by SetLangAttrs is not caught and reaches the
				// caller. A null result is not remembered, so each read retries.
				try {
					if (_SelectedLangAttrs == null)
						SetLangAttrs(_BusinessCore.ActiveLanguage);
				} catch (EAttributesMissing) { }
				return _SelectedLangAttrs;
			}
		}

		private void SetLangAttrs(Language language) {
			if (_BusinessCore.ActiveLanguage != null) {
				// The entry is rebuilt only when nothing is cached or the cached entry is for a
				// different language.
				if (_SelectedLangAttrs == null || !(_SelectedLangAttrs.IDLanguage == language.IDLanguage)) {
					string text = GetThisPropertyName();
					// The property path is prefixed by this object's own property name when it is
					// nested, for example "Group" gives "Group.SelectedLangAttrs" and an empty
					// name gives "SelectedLangAttrs".
					text = ((text == string.Empty) ? "SelectedLangAttrs" : (text + ".SelectedLangAttrs"));
					// Preloaded object data is preferred. Otherwise the entry is built from
					// LanguageDependant for the given language, and a not-found or not-inserted
					// error leaves it null so callers fall back.
					if (IsExistsPropertyObjectData(text)) {
						try {
							_SelectedLangAttrs = new LanguageAttrs(_BusinessCore, _ObjectData, text);
						} catch (EPrimaryKeyIsNull) {
							_SelectedLangAttrs = null;
						}
					} else {
						try {
							_SelectedLangAttrs = new LanguageAttrs(_BusinessCore, LanguageDependant, language, false);
						} catch (EdbItmNotExists) {
							_SelectedLangAttrs = null;
						} catch (EObjectNotInserted) {
							_SelectedLangAttrs = null;
						}
					}
				}
			} else {
				throw new EActiveLanguageNotSet();
			}
		}

		public LanguageAttrs DefaultLangAttrs {
			get {
				// As with SelectedLangAttrs, a null result is not cached, so every read calls
				// SetDefLangAttrs again until an entry exists.
				if (_DefaultLangAttrs == null)
					SetDefLangAttrs(_BusinessCore.GetDefaultLanguage());
				return _DefaultLangAttrs;
			}
		}

		public bool IsDefaultOptional {
			// Both flags need a built-in ISObject and a matching UniqueID. IsFixed simply forwards
			// to IsDefaultFixed.
			get { return ISObject.BuiltIn && UniqueID == "COMPONENTGROUP_OPTIONAL"; }
		}

		public bool IsDefaultFixed {
			get { return ISObject.BuiltIn && UniqueID == "COMPONENTGROUP_FIXED"; }
		}

		public bool IsFixed {
			get { return IsDefaultFixed; }
		}

		private void SetDefLangAttrs(Language language) {
			if (_BusinessCore.GetDefaultLanguage() != null) {
				if (_DefaultLangAttrs == null || !(_DefaultLangAttrs.IDLanguage == language.IDLanguage)) {
					string propertyName = GetThisPropertyName();
					// This mirrors SetLangAttrs but uses the default language and the
					// DefaultLanguageAttrs property path.
					propertyName = ((propertyName == string.Empty) ? "DefaultLanguageAttrs" : (propertyName + ".DefaultLanguageAttrs"));
					if (IsExistsPropertyObjectData(propertyName)) {
						try {
							_DefaultLangAttrs = new LanguageAttrs(_BusinessCore, _ObjectData, propertyName);
						} catch (EPrimaryKeyIsNull) {
							_DefaultLangAttrs = null;
						}
					} else {
						try {
							_DefaultLangAttrs = new LanguageAttrs(_BusinessCore, LanguageDependant, language, false);
						} catch (EObjectNotInserted) {
							_DefaultLangAttrs = null;
						} catch (EdbItmNotExists) {
							_DefaultLangAttrs = null;
						}
					}
				}
			} else {
				throw new EActiveLanguageNotSet();
			}
		}

		public LanguageAttrs GetLanguageAttrs(int IDLanguage) {
			// Asking twice for the same IDLanguage returns the stored result, even null, without
			// calling LanguageDependant. A different ID replaces the cached pair.
			if (_LangID == IDLanguage) return _LanguageAttrs;
			_LanguageAttrs = LanguageDependant.GetLanguageAttrs(IDLanguage);
			_LangID = IDLanguage;
			return _LanguageAttrs;
		}

		public override void CopyLangTexts(Language lang) {
			LanguageDependant.CopyLangTexts(lang);
		}

		public override bool ExistLangTexts(Language lang) {
			return LanguageDependant.ExistLangTexts(lang);
		}

		public LanguageAttrs AddLanguageAttrs(Language Language) {
			// The linear search by IDLanguage makes the call idempotent: an existing entry is
			// returned, and nothing is added or selected.
			for (int i = 0; i < LanguageAttrs.Count; i++) {
				if (LanguageAttrs[i].IDLanguage == Language.IDLanguage) return LanguageAttrs[i];
			}
			LanguageAttrs obj = new LanguageAttrs(_BusinessCore, LanguageDependant, Language, true);
			LanguageAttrs.Add(obj);
			// The new entry becomes the selected one only when it is for the active language.
			if (_BusinessCore.ActiveLanguage != null && obj.IDLanguage == _BusinessCore.ActiveLanguage.IDLanguage)
				_SelectedLangAttrs = obj;
			return obj;
		}

		public ComponentInComponentGroup AddProduct(Product Product) {
			// The same idempotent pattern is keyed by IDProduct, so a product already in the group
			// returns its existing link instead of a duplicate.
			for (int i = 0; i < ComponentInComponentGroups.Count; i++) {
				if (ComponentInComponentGroups[i].IDProduct == Product.IDProduct)
					return ComponentInComponentGroups[i];
			}
			ComponentInComponentGroup obj = new ComponentInComponentGroup(_BusinessCore, Product, this, true);
			ComponentInComponentGroups.Add(obj);
			return obj;
		}
	}
}
