/*
 * Attaches a setting holder to a business object; the holder stores merchant, basic and forced
 * attribute collections and is saved together with the object. A holder is created in the
 * constructor only in some cases, as marked below and only when IsSettingHolderRequired allows it.
 * Otherwise it is resolved lazily from the IDSettingHolder key, or created on the first write
 * through EnsureSettingHolder. On save, the holder is written first and its key is copied into
 * this object's attributes before the base save runs. Refresh drops the cached holder, and the
 * change-state and inner-object hooks add the holder to the object's own save tracking.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Base for IS objects that carry merchant, basic and forced settings in an optional setting
    /// holder.
    /// </summary>
    public abstract class ISObjectBaseWithSetting : ISObjectBase
    {
        /// <summary>
        /// Casts the shared Attributes so IDSettingHolder can be passed by ref; an attributes
        /// object of another type would throw InvalidCastException here.
        /// </summary>
        private ISObjectBaseWithSettingAttributes MyAttributes {
            get { return (ISObjectBaseWithSettingAttributes) Attributes; }
        }

        internal ISObjectBaseWithSetting(BusinessCore inBusinessCore, int PrimaryKey, Language inpLanguage) : base(inBusinessCore, PrimaryKey, inpLanguage) {}

        public ISObjectBaseWithSetting(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        public ISObjectBaseWithSetting(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey) { }

        protected ISObjectBaseWithSetting(int isObjectType, BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base(isObjectType, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
            // Only a newly inserted object gets a fresh holder; a loaded one keeps the holder it
            // references.
            if (_SaveState == EnumSaveState.INSERTED && IsSettingHolderRequired())
                _SettingHolder = new SettingHolder(inBusinessCore);
        }

        /// <summary>
        /// Unlike the external-ID constructor, this one does not check the save state, so a
        /// required holder is always created up front.
        /// </summary>
        protected ISObjectBaseWithSetting(int isObjectType, BusinessCore inBusinessCore)
            : base(isObjectType, inBusinessCore)
        {
            if (IsSettingHolderRequired())
                _SettingHolder = new SettingHolder(inBusinessCore);
        }

        /// <summary>
        /// These constructors never create a holder; one appears later through SettingHolder or
        /// EnsureSettingHolder.
        /// </summary>
        internal ISObjectBaseWithSetting(BusinessCore core, ObjectAttributes objAttributes) : base(core, objAttributes) { }

        internal ISObjectBaseWithSetting(BusinessCore core) : base(core) { }

        public ISObjectBaseWithSetting(int isObjectType, BusinessCore core, string code) : base(isObjectType, core, code) { }

        /// <summary>
        /// When an override returns false, SettingHolder can stay null, and the typed getters then
        /// fall back to their default values.
        /// </summary>
        protected virtual bool IsSettingHolderRequired()
        {
            return true;
        }

        /// <summary>
        /// Only the cached reference is cleared; IDSettingHolder keeps its value, so a later read
        /// of SettingHolder passes that key to GetPropertyValue again.
        /// </summary>
        protected void ReleaseSettingHolder()
        {
            _SettingHolder = null;
        }

        /// <summary>
        /// Objects with settings take their module from MicroCore.Bases.BaseModule instead of the
        /// inherited lookup.
        /// </summary>
        protected override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Bases.BaseModule;
        }

        /// <summary>
        /// Dropping the holder makes the next access reload it from the refreshed IDSettingHolder.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            _SettingHolder = null;
        }

        public override async Task RefreshAsync()
        {
            await base.RefreshAsync();
            // The holder is cleared only after the base refresh has completed, so the reload uses
            // the refreshed key.
            _SettingHolder = null;
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            if (_SettingHolder != null)
            {
                // The holder is saved first so its ID is known before this object's reference to
                // it is stored.
                _SettingHolder.Save(CheckVersion);
                // For a new object the holder ID is written directly instead of through change
                // tracking.
                if (_SaveState == EnumSaveState.INSERTED)
                    MyAttributes.IDSettingHolder = _SettingHolder.IDSettingHolder;
                else
                    MyAttributes.IDSettingHolder = SetAttrribute(ref MyAttributes.IDSettingHolder, _SettingHolder.IDSettingHolder);
            }
            // The base save runs after IDSettingHolder has been updated, so the stored row carries
            // the key of the holder that was just saved.
            base.SaveAttrs(CheckVersion);
        }

        protected override async Task SaveAttrsAsync(bool CheckVersion)
        {
            if (_SettingHolder != null)
            {
                // Awaiting the holder save before the assignment below keeps the same ordering as
                // the synchronous SaveAttrs.
                await _SettingHolder.SaveAsync(CheckVersion);
                if (_SaveState == EnumSaveState.INSERTED)
                    MyAttributes.IDSettingHolder = _SettingHolder.IDSettingHolder;
                else
                    MyAttributes.IDSettingHolder = SetAttrribute(ref MyAttributes.IDSettingHolder, _SettingHolder.IDSettingHolder);
            }
            await base.SaveAttrsAsync(CheckVersion);
        }

        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState retVal = base.GetPropertiesState();
            // A changed setting holder marks the whole object as changed even if its own
            // attributes are not.
            retVal = WriteSinglePropertyToSaveInfos(_SettingHolder, "SettingHolder") == EnumSaveState.UNCHANGED ? retVal : EnumSaveState.CHANGED;
            return retVal;
        }

        public int IDSettingHolder
        {
            get
            {
                CheckAttributes("IDSettingHolder");
                return MyAttributes.IDSettingHolder;
            }
            set
            {
                // This changes only the key; if a holder is already cached, the next save
                // overwrites this value with that holder's own IDSettingHolder.
                SetAttrribute(ref MyAttributes.IDSettingHolder, value);
            }
        }

        /// <summary>
        /// Objekt obsahující kolekci atributů
        /// </summary>
        protected SettingHolder _SettingHolder;

        public SettingHolder SettingHolder
        {
            get
            {
                // GetPropertyValue receives both the cached holder and the IDSettingHolder key,
                // and its result replaces the cache on every read.
                _SettingHolder = (SettingHolder)GetPropertyValue("SettingHolder", _SettingHolder, IDSettingHolder);
                // Objects that require a holder get one lazily on first read; others may return
                // null here.
                if (_SettingHolder == null && IsSettingHolderRequired())
                {
                    _SettingHolder = new SettingHolder(_BusinessCore);
                    // A newly created holder inherits change logging from its owner, so edits to
                    // settings are logged like the owner's own changes.
                    if (LogChangesEnabled)
                        _SettingHolder.SetLogChangesEnabled();
                }
                return _SettingHolder;
            }
        }

        public void EnsureSettingHolder()
        {
            // Creates a holder even when IsSettingHolderRequired is false, so writes always have a
            // target.
            if (SettingHolder == null)
            {
                _SettingHolder = new SettingHolder(_BusinessCore);
                if (LogChangesEnabled)
                    _SettingHolder.SetLogChangesEnabled();
            }
        }

        public Dictionary<string, string> AllAttrs
        {
            get
            {
                // SettingHolder is read again here, so each access goes through GetPropertyValue.
                if (SettingHolder != null)
                    return SettingHolder.AllAttrs;
                else
                {
                    // With no holder, a new empty dictionary is returned on each call, so entries
                    // added to it are not stored anywhere.
                    return getEmptyDictionary();
                }
            }
        }

        private static Dictionary<string,string> getEmptyDictionary()
        {
            // Keys compare case-insensitively under the invariant culture, so "Color" and "color"
            // hit the same entry.
            return new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// EnsureSettingHolder is referenced by name as a string here, so renaming that method
        /// requires updating this attribute.
        /// </summary>
        [ExchangeAttrs(true, "SettingHolder", "SettingHolder", CreateCollectionMethod = "EnsureSettingHolder")]
        [DefaultPropertyValue("SettingLevel", EnumSettingLevel.MERCHANT)]
        public SettingMerchantAttrsCollection MerchantAttrs
        {
            get
            {
                return SettingHolder?.MerchantAttrs;
            }
            set
            {
                // An empty or null merchant collection does not force a holder to be created.
                if (value != null && value.Count > 0)
                    EnsureSettingHolder();
                // With an existing holder the value replaces its merchant collection even when the
                // value is null or empty; with no holder nothing happens.
                if (SettingHolder != null)
                    SettingHolder.MerchantAttrs = value;
            }
        }

        [ExchangeAttrs(true, "SettingHolder", "SettingHolder")]
        [DefaultPropertyValue("SettingLevel", EnumSettingLevel.BASIC)]
        public SettingBasicAttrsCollection BasicAttrs
        {
            get
            {
                return SettingHolder?.BasicAttrs;
            }
            set
            {
                // Unlike MerchantAttrs, this setter and the ForcedAttrs setter always create a
                // holder, even when the value is null.
                EnsureSettingHolder();
                SettingHolder.BasicAttrs = value;
            }
        }

        [ExchangeAttrs(true, "SettingHolder", "SettingHolder")]
        [DefaultPropertyValue("SettingLevel", EnumSettingLevel.FORCED)]
        public SettingForcedAttrsCollection ForcedAttrs
        {
            get
            {
                return SettingHolder?.ForcedAttrs;
            }
            set
            {
                EnsureSettingHolder();
                SettingHolder.ForcedAttrs = value;
            }
        }

        /// <summary>
        /// Returns null, not an empty array, when the object has no holder.
        /// </summary>
        public string[] GetAttrArray(string name)
        {
            return SettingHolder?.GetAttrArray(name);
        }
        public virtual string GetAttr(string name)
        {
            return GetAttr(name, string.Empty);
        }
        /// <summary>
        /// With no holder this returns null rather than defValue, unlike the typed getters below.
        /// </summary>
        public virtual string GetAttr(string name, string defValue)
        {
            if (SettingHolder != null)
                return SettingHolder.GetAttr(name, defValue);
            return null;          
        }
        /// <summary>
        /// The typed getters return defValue when there is no holder, e.g. GetBoolAttr("x", true)
        /// yields true.
        /// </summary>
        public virtual bool GetBoolAttr(string name, bool defValue)
        {
            if (SettingHolder != null)
                return SettingHolder.GetBoolAttr(name, defValue);
            return defValue;
        }

        public virtual decimal GetDecimalAttr(string name, decimal defValue)
        {
            if (SettingHolder != null)
                return SettingHolder.GetDecimalAttr(name, defValue);
            return defValue;
        }

        public virtual double GetDoubleAttr(string name, double defValue)
        {
            if (SettingHolder != null)
                return SettingHolder.GetDoubleAttr(name, defValue);
            return defValue;
        }
        /// <summary>
        /// Each setter creates a holder first, so a write on an object without one starts a new
        /// holder that is saved together with the object.
        /// </summary>
        public void SetMerchantAttr(string name, double value)
        {
            EnsureSettingHolder();
            SettingHolder.SetMerchantAttr(name, value);
        }

        public void SetMerchantAttr(string name, bool value)
        {
            EnsureSettingHolder();
            SettingHolder.SetMerchantAttr(name, value);
        }
        public void SetMerchantAttr(string name, string value)
        {
            EnsureSettingHolder();
            SettingHolder.SetMerchantAttr(name, value);
        }

        /// <summary>
        /// Removing from an object without a holder does nothing and does not create one.
        /// </summary>
        public void RemoveMerchantAttr(string name)
        {
            if (SettingHolder != null)
                SettingHolder.RemoveMerchantAttr(name);
        }
        /// <summary>
        /// Forced attributes follow the same pattern: a holder is ensured, then the value is
        /// written into its forced collection.
        /// </summary>
        public void SetForcedAttr(string name, string value)
        {
            EnsureSettingHolder();
            SettingHolder.SetForcedAttr(name, value);
        }

        protected override void RegisterInnerObjects()
        {
            base.RegisterInnerObjects();
            // Registers the holder even when it is null; the base call handles the object's other
            // inner objects.
            RegisterInnerObject(_SettingHolder);
        }
    }
}
