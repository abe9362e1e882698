/*
 * Abstract base for language-aware business objects that keep their settings in a SettingHolder
 * referenced by IDSettingHolder. The SettingHolder property loads or creates the holder on demand,
 * and the inserting constructors create it eagerly. The holder is saved before the object's own
 * attributes so its ID can be stored, and its changes are reported in GetPropertiesState. The
 * attribute getters fall back to their defaults when no holder exists, while the setters call
 * EnsureSettingHolder first. Descendants can return false from IsSettingHolderRequired to stop
 * automatic creation.
 */
using System.Collections.Generic;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    public abstract class LangISObjectBaseWithSetting : LangISObjectBase
    {
        /// <summary>
        /// Cached holder. It stays null until it is loaded or created, and it can remain null for
        /// descendants that do not require one.
        /// </summary>
        protected SettingHolder _SettingHolder;

        private LangISObjectBaseWithSettingAttributes MyAttributes
        {
            get
            {
                return (LangISObjectBaseWithSettingAttributes)Attributes;
            }
        }

        /// <summary>
        /// So we don't have to call HaveCreateAttr in ctor for every descendant
        /// Descendants must also implement ctor with BusinessCore and inID as the only parameters
        /// </summary>
        protected LangISObjectBaseWithSetting()
        { }

        public LangISObjectBaseWithSetting(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public LangISObjectBaseWithSetting(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public LangISObjectBaseWithSetting(BusinessCore inBusinessCore, long PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        /// <summary>
        /// NOTE: Descendatns must call the HaveAttributes(objAttributes) method after object is created
        /// </summary>
        protected LangISObjectBaseWithSetting(int isObjectType, BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base(isObjectType, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
            // A holder is created only when the base constructor left the object as newly
            // inserted. A loaded object keeps its stored holder, which the SettingHolder property
            // resolves later.
            if (_SaveState == EnumSaveState.INSERTED && IsSettingHolderRequired())
            {
                _SettingHolder = new SettingHolder(inBusinessCore);
                if (LogChangesEnabled)
                    _SettingHolder.SetLogChangesEnabled();
            }
        }

        /// <summary>
        /// NOTE: Descendatns must call the HaveAttributes(objAttributes) method after object is created
        /// </summary>
        protected LangISObjectBaseWithSetting(int isObjectType, BusinessCore inBusinessCore)
            : base(isObjectType, inBusinessCore)
        {
            // This constructor always creates a holder when one is required, and it turns on
            // change logging for it when LogChangesEnabled is set.
            if (IsSettingHolderRequired())
            {
                _SettingHolder = new SettingHolder(inBusinessCore);
                if (LogChangesEnabled)
                    _SettingHolder.SetLogChangesEnabled();
            }
        }

        internal LangISObjectBaseWithSetting(BusinessCore core, ObjectAttributes objAttributes)
            : base(core, objAttributes)
        {
        }

        public LangISObjectBaseWithSetting(int isObjectType, BusinessCore core, string code)
            : base(isObjectType, core, code)
        {
        }

        public LangISObjectBaseWithSetting(int isObjectType, BusinessCore core, short type, string code)
            : base(isObjectType, core, type, code)
        { }

        protected override BaseModule Get_Module()
        {
            // Every descendant reports the catalogue's prices currency module unless it overrides
            // this.
            return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // The holder is saved first so its IDSettingHolder is final before it is copied into
            // the attributes and written by base.SaveAttrs. This step is skipped when no holder
            // was ever created or loaded.
            if (_SettingHolder != null)
            {
                _SettingHolder.Save(CheckVersion);
                MyAttributes.IDSettingHolder = SetAttrribute(ref MyAttributes.IDSettingHolder, _SettingHolder.IDSettingHolder);
            }

            base.SaveAttrs(CheckVersion);
        }

        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState result = base.GetPropertiesState();
            // Any pending change in the holder marks this object UPDATED, even when its own
            // properties are unchanged.
            if (WriteSinglePropertyToSaveInfos(_SettingHolder, "SettingHolder") != EnumSaveState.UNCHANGED)
                result = EnumSaveState.UPDATED;
            return result;
        }


        internal override string[] GetUpdatedProperties(string prefix)
        {
            var res = new List<string>();
            res.AddRange(base.GetUpdatedProperties(prefix));
            return res.ToArray();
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
                SetAttrribute(ref MyAttributes.IDSettingHolder, value);
            }
        }

        /// <summary>
        /// SettingHolder Object for this instance. Do not modify!  
        /// </summary>
        public SettingHolder SettingHolder
        {
            get
            {
                // GetPropertyValue resolves the holder from the cached field or from
                // IDSettingHolder. If that yields nothing and a holder is required, a new one is
                // created and cached in _SettingHolder, where SaveAttrs will pick it up.
                _SettingHolder = (SettingHolder)GetPropertyValue("SettingHolder", _SettingHolder, IDSettingHolder);
                if (_SettingHolder == null && IsSettingHolderRequired())
                {
                    _SettingHolder = new SettingHolder(_BusinessCore);
                    if (LogChangesEnabled)
                        _SettingHolder.SetLogChangesEnabled();
                }
                return _SettingHolder;
            }
        }

        public void EnsureSettingHolder()
        {
            // The property already creates a holder when one is required, so this branch only adds
            // one for descendants whose IsSettingHolderRequired returns false. Unlike the
            // property, it does not enable change logging on the new holder.
            if (SettingHolder == null)
                _SettingHolder = new SettingHolder(_BusinessCore);
        }

        private Dictionary<string, string> getEmptyDictionary()
        {
            return new Dictionary<string, string>(System.StringComparer.InvariantCultureIgnoreCase);
        }

        public Dictionary<string, string> AllAttrs
        {
            get
            {
                // Without a holder, a fresh empty case-insensitive dictionary is returned on every
                // call, so entries added to it are not kept anywhere.
                if (SettingHolder != null)
                    return SettingHolder.AllAttrs;
                else
                    return getEmptyDictionary();
            }
        }

        /// <summary>
        /// Assigning this collection first makes sure a holder exists. Reading it returns null when
        /// there is no holder.
        /// </summary>
        [ExchangeAttrs(true, "SettingHolder", "SettingHolder", CreateCollectionMethod = nameof(EnsureSettingHolder))]
        [DefaultPropertyValue(nameof(SettingAttrs.SettingLevel), EnumSettingLevel.MERCHANT)]
        public SettingMerchantAttrsCollection MerchantAttrs
        {
            get
            {
                return SettingHolder?.MerchantAttrs;
            }
            set
            {
                EnsureSettingHolder();
                SettingHolder.MerchantAttrs = value;
            }
        }

        [ExchangeAttrs(true, "SettingHolder", "SettingHolder")]
        [DefaultPropertyValue(nameof(SettingAttrs.SettingLevel), EnumSettingLevel.BASIC)]
        public SettingBasicAttrsCollection BasicAttrs
        {
            get
            {
                return SettingHolder?.BasicAttrs;
            }
            set
            {
                EnsureSettingHolder();
                SettingHolder.BasicAttrs = value;
            }
        }

        [ExchangeAttrs(true, "SettingHolder", "SettingHolder")]
        [DefaultPropertyValue(nameof(SettingAttrs.SettingLevel), EnumSettingLevel.FORCED)]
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

        public string[] GetAttrArray(string name)
        {
            // Returns null, not an empty array, when there is no holder.
            if (SettingHolder != null)
                return SettingHolder.GetAttrArray(name);
            else
                return null;
        }

        public virtual string GetAttr(string name)
        {
            return GetAttr(name, string.Empty);
        }

        public virtual string GetAttr(string name, string defValue)
        {
            if (SettingHolder != null)
                return SettingHolder.GetAttr(name, defValue);
            else
                return defValue;
        }

        public virtual bool GetBoolAttr(string name, bool defValue)
        {
            if (SettingHolder != null)
                return SettingHolder.GetBoolAttr(name, defValue);
            else
                return defValue;
        }

        public virtual decimal GetDecimalAttr(string name, decimal defValue)
        {
            if (SettingHolder != null)
                return SettingHolder.GetDecimalAttr(name, defValue);
            else
                return defValue;
        }

        public virtual double GetDoubleAttr(string name, double defValue)
        {
            if (SettingHolder != null)
                return SettingHolder.GetDoubleAttr(name, defValue);
            else
                return defValue;
        }

        /// <summary>
        /// Both setters create a holder first if needed, so writing a setting can add a new holder
        /// that SaveAttrs will then save.
        /// </summary>
        public void SetMerchantAttr(string name, string value)
        {
            EnsureSettingHolder();
            SettingHolder.SetMerchantAttr(name, value);
        }

        public void SetForcedAttr(string name, string value)
        {
            EnsureSettingHolder();
            SettingHolder.SetForcedAttr(name, value);
        }

        /// <summary>
        /// Defaults to true. Overriding it with false stops the constructors and the SettingHolder
        /// property from creating a holder on their own.
        /// </summary>
        protected virtual bool IsSettingHolderRequired()
        {
            return true;
        }

        protected override void RegisterInnerObjects()
        {
            base.RegisterInnerObjects();
            // Registers the field rather than the property, so no load is triggered. The value is
            // null when no holder has been created or loaded yet.
            RegisterInnerObject(_SettingHolder);
        }

    }
}
