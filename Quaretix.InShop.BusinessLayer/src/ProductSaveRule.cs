/*
 * Persists a rule that sets a product property to one value or another, depending on a test
 * against the rule's owning ISObject, which is a level or a property. A rule is found by its
 * owner's IDISObject and a Guid, or created on request. Its optional SelectConditionNode tree is
 * saved before the rule's own fields so that the root node ID can be stored. ToSaveRule turns the
 * stored fields into a SaveRule. Options are a ';'-joined string cached in a dictionary, and
 * deletion is refused for protected rules and becomes a soft removal for used rules in server
 * mode.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;
using System.Reflection;

namespace Quaretix.InShop.BusinessLayer
{
    public class ProductSaveRule : BaseBusinessObject
    {
        /// <summary>
        /// Reads the key straight from the record, without the CheckAttributes call the other
        /// getters make.
        /// </summary>
        public int IDRule { get { return _Attributes.IDRule; } }

        public int IDISObject
        {
            get { CheckAttributes("IDISObject"); return _Attributes.IDISObject; }
            // Writes the field directly, bypassing SetAttrribute.
            set { _Attributes.IDISObject = value; }
        }

        public int IDSelectRootNode
        {
            get { CheckAttributes("IDSelectRootNode"); return _Attributes.IDSelectRootNode; }
            set { _Attributes.IDSelectRootNode = SetAttrribute(ref _Attributes.IDSelectRootNode, value); }
        }
        public EnumApplyMode ApplyMode
        {
            get { CheckAttributes("ApplyMode"); return (EnumApplyMode)_Attributes.ApplyMode; }
            // Stored as a short and cast back on read, so an undefined number comes back as an
            // undefined enum value.
            set { _Attributes.ApplyMode = SetAttrribute(ref _Attributes.ApplyMode, (short)value); }
        }
        public Guid guid
        {
            get { CheckAttributes("guid"); return _Attributes.Guid; }
            // Writes the field directly, bypassing SetAttrribute.
            set { _Attributes.Guid = value; }
        }

        [ExchangeAttrs(true)]
        public string Name
        {
            get { CheckAttributes("Name"); return _Attributes.Name; }
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }

        public bool Active { get { CheckAttributes("Active"); return _Attributes.Active; }
            set { _Attributes.Active = SetAttrribute(ref _Attributes.Active, value); } }

        public bool IsUsed { get { CheckAttributes("IsUsed"); return _Attributes.IsUsed; }
            set { _Attributes.IsUsed = SetAttrribute(ref _Attributes.IsUsed, value); } }

        /// <summary>
        /// Finds the owning object in two steps: the owner type comes from the ISObject's type ID,
        /// and the object is then fetched by its ExternalID.
        /// </summary>
        internal ISObjectBase GetOwner() 
        {
            var type = _BusinessCore.GetISObjectType(this.ISObject.IDISObjectType);
            return _BusinessCore.GetISObjectByExternalID(type, this.ISObject.ExternalID);
        }

        [ExchangeAttrs(true)]
        public string TargetProperty
        {
            get { CheckAttributes("TargetProperty"); return _Attributes.TargetProperty; }
            set { _Attributes.TargetProperty = SetAttrribute(ref _Attributes.TargetProperty, value); }
        }

        [ExchangeAttrs(true)]
        public string TrueValue
        {
            get { CheckAttributes("TrueValue"); return _Attributes.TrueValue; }
            set { _Attributes.TrueValue = SetAttrribute(ref _Attributes.TrueValue, value); }
        }

        [ExchangeAttrs(true)]
        public string FalseValue
        {
            get { CheckAttributes("FalseValue"); return _Attributes.FalseValue; }
            set { _Attributes.FalseValue = SetAttrribute(ref _Attributes.FalseValue, value); }
        }

        public string CompareOperator
        {
            get { CheckAttributes("CompareOperator"); return _Attributes.CompareOperator; }
            set { _Attributes.CompareOperator = SetAttrribute(ref _Attributes.CompareOperator, value); }
        }
        public string TestValue
        {
            get { CheckAttributes("TestValue"); return _Attributes.TestValue; }
            set { _Attributes.TestValue = SetAttrribute(ref _Attributes.TestValue, value); }
        }

        public string Options
        {
            get { CheckAttributes("Options"); return _Attributes.Options; }
            set { _Attributes.Options = SetAttrribute(ref _Attributes.Options, value); }
        }

        public bool Protected { get { CheckAttributes("Protected"); return _Attributes.Protected; }
            set { _Attributes.Protected = SetAttrribute(ref _Attributes.Protected, value); } }

        public bool Removed { get { CheckAttributes("Removed"); return _Attributes.Removed; }
            set { _Attributes.Removed = SetAttrribute(ref _Attributes.Removed, value); } }

        public int Priority { get { CheckAttributes("Priority"); return _Attributes.Priority; }
            set { _Attributes.Priority = SetAttrribute(ref _Attributes.Priority, value); } }

        public DateTime ChangedOn { get { CheckAttributes("ChangedOn"); return _Attributes.ChangedOn; }
            private set { _Attributes.ChangedOn = SetAttrribute(ref _Attributes.ChangedOn, value); } }

        private ISObject _ISObject;
        public ISObject ISObject
        {
            get
            {
                // GetPropertyValue gets the cached owner and the stored IDISObject, and its result
                // replaces the cache on each read.
                _ISObject = (ISObject)GetPropertyValue("ISObject", _ISObject, IDISObject);
                return _ISObject;
            }
            set
            {
                // An owner can be assigned only while no owner ID is stored; once IDISObject holds
                // a value, assignments are ignored.
                if (_Attributes.IDISObject == int.MinValue)
                    _ISObject = (ISObject)SetProperty(_ISObject, value, ref _Attributes.IDISObject, value == null ? int.MinValue : value.IDISObject);
            }
        }

        private SelectConditionNode _Conditions;
        [ExchangeAttrs(true, "SelectConditionNode", CreateObjectMethod = "EnsureConditions")]
        public SelectConditionNode Conditions
        {
            get
            {
                _Conditions = (SelectConditionNode)GetPropertyValue("Conditions", _Conditions, IDSelectRootNode);
                return _Conditions;
            }
            set
            {
                // Clearing the tree keeps the old one in _RemovedConditions and marks it deleted,
                // so that SaveAttrs saves the deletion. Reading this.Conditions first loads the
                // tree if it is not loaded yet.
                if (value == null && this.Conditions != null)
                {
                    _RemovedConditions = _Conditions;
                    _RemovedConditions.SignedAsDeleted(true);
                }
                // SetProperty receives IDSelectRootNode by reference together with the new node's
                // ID, or int.MinValue when the tree is cleared.
                _Conditions = (SelectConditionNode)SetProperty(_Conditions,
                    value, ref _Attributes.IDSelectRootNode, value == null ? int.MinValue : value.IDSelectConditionNode);
            }
        }

        /// <summary>
        /// Creates an empty tree only when none exists. The new node goes into the field directly,
        /// so IDSelectRootNode stays unset until SaveAttrs copies in the saved node's ID.
        /// </summary>
        public void EnsureConditions()
        {
            if (this.Conditions == null)
                _Conditions = new SelectConditionNode(_BusinessCore);
        }

        /// <summary>
        /// A tree detached by the Conditions setter; it is kept until the next SaveAttrs saves its
        /// deletion and then released.
        /// </summary>
        private SelectConditionNode _RemovedConditions;

        /// <summary>
        /// Excluded from serialization, which is why CreateAttributes may need to recreate it.
        /// </summary>
        [NonSerialized]
        private ProductSaveRuleAttributes _Attributes = new ProductSaveRuleAttributes();
        /// <summary>
        /// Set during SaveAttrs when anything in the rule or its tree changed. UpdateRequired then
        /// reports true even if the rule's own fields are unchanged. It is reset after the base
        /// save.
        /// </summary>
        private bool _isChange = false;

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            // Restores an empty record when the field is null.
            if (_Attributes == null)
                _Attributes = new ProductSaveRuleAttributes();
        }

        public ProductSaveRule(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public ProductSaveRule(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public ProductSaveRule(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
            // A new rule gets its own Guid immediately, so it can be found later by owner and
            // Guid.
            _Attributes.Guid = Guid.NewGuid();
        }
        public ProductSaveRule(BusinessCore inBusinessCore, Level inLevel, Guid guid, bool CreateNewIfNotExists)
            : this(inBusinessCore, inLevel.ISObject, guid, CreateNewIfNotExists) { }

        public ProductSaveRule(BusinessCore inBusinessCore, Property inProperty, Guid guid, bool CreateNewIfNotExists)
            : this(inBusinessCore, inProperty.ISObject, guid, CreateNewIfNotExists) { }

        public ProductSaveRule(BusinessCore inBusinessCore, ISObjectBase inISObjectBase, Guid guid, bool CreateNewIfNotExists)
            : this(inBusinessCore, inISObjectBase.ISObject, guid, CreateNewIfNotExists) { }

        /// <summary>
        /// A null owner or an empty Guid throws ENullObject, so the Guid test in the next condition
        /// always holds. If the owner has a database ID, a missing row is rethrown unless
        /// CreateNewIfNotExists is true. If the owner has no ID yet, nothing can be queried, so the
        /// rule is either created or EObjectNotInserted is thrown.
        /// </summary>
        internal ProductSaveRule(BusinessCore inBusinessCore, ISObject inISObject, Guid guid, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            if (inISObject == null || guid == Guid.Empty)
                throw new ENullObject();

            if (inISObject.IDISObject != int.MinValue && guid != Guid.Empty)
            {
                string[] aFieldsNames = { "intIDISObject", "guid" };
                object[] aFieldsValues = { inISObject.IDISObject, guid };
                try
                {
                    LoadByForeignKeys(aFieldsNames, aFieldsValues);
                }
                catch (EdbItmNotExists e)
                {
                    if (CreateNewIfNotExists)
                        CreateNew(inISObject, guid);
                    else
                        throw e;
                }
            }
            else
            {
                if (CreateNewIfNotExists)
                    CreateNew(inISObject, guid);
                else
                    throw new EObjectNotInserted();
            }
        }
        public ProductSaveRule(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects) { }
        public ProductSaveRule(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects) { }

        /// <summary>
        /// Binds an unsaved rule to its owner and marks it INSERTED. Other fields keep their record
        /// defaults, for example Active false and Priority int.MinValue.
        /// </summary>
        private void CreateNew(ISObject inISObject, Guid guid)
        {
            _ISObject = inISObject;
            _Attributes.Guid = guid;
            _Attributes.IDISObject = inISObject.IDISObject;
            _SaveState = EnumSaveState.INSERTED;
        }

        /// <summary>
        /// The cache key is "$$__" plus the upper-cased type name plus "_ByBinds_&amp;_", and the
        /// sub-key is "IDISObject__guid"; owner 12 gives a sub-key of "12__" followed by the Guid
        /// text. A missing or non-int entry gives int.MinValue.
        /// </summary>
        private int LoadPrimaryKeyForBindsFromCache(int IDISObject, Guid guid)
        {
            string strBaseKey = GetType().ToString().ToUpper();
            strBaseKey = String.Format("$$__{0}_ByBinds_&_", strBaseKey);
            object to = _BusinessCore.Cache.Get(strBaseKey, IDISObject.ToString() + "__" + guid.ToString(), 0, 0, 0, 0, 0);
            if (to != null && to is int)
                return (int)to;
            return int.MinValue;
        }

        /// <summary>
        /// Stores the current primary key under the same key pair that
        /// LoadPrimaryKeyForBindsFromCache reads, with an expiry twenty minutes after the call in
        /// local time.
        /// </summary>
        private void SavePrimaryKeyForBindsFromCache(int IDISObject, Guid guid)
        {
            string strBaseKey = GetType().ToString().ToUpper();
            strBaseKey = String.Format("$$__{0}_ByBinds_&_", strBaseKey);
            _BusinessCore.Cache.Add(strBaseKey,
                IDISObject.ToString() + "__" + guid.ToString(), Attributes.GetPrimaryKey(),
                0, 0, 0, 0, 0,
                3,
                DateTime.Now.AddMinutes(20));
        }
        protected override bool UpdateRequired()
        {
            // A change found during SaveAttrs forces an update even when the base check would skip
            // it.
            if (_isChange)
                return true;

            return base.UpdateRequired();
        }

        /// <summary>
        /// The tree is saved first so its generated node ID can be copied into IDSelectRootNode
        /// before the rule's own row is written. A detached tree is saved once and then dropped.
        /// The owner's ID is copied again so that an owner which got its ID after being assigned is
        /// written with that ID.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            // Captures the whole object graph's state before the saves below change it.
            _isChange = GetTotalSaveState() != EnumSaveState.UNCHANGED;

            if (_Conditions != null)
            {
                _Conditions.Save(CheckVersion);
                this.IDSelectRootNode = _Conditions.IDSelectConditionNode;
            }

            if (_RemovedConditions != null)
            {
                _RemovedConditions.Save();
                _RemovedConditions = null;
            }

            if (_ISObject != null)
                _Attributes.IDISObject = _ISObject.IDISObject;

            base.SaveAttrs(CheckVersion);
            _isChange = false;
        }

        /// <summary>
        /// If the rule's own fields are UNCHANGED but the condition tree changed, the rule reports
        /// UPDATED so that it is saved as well.
        /// </summary>
        protected override EnumSaveState GetPropertiesState()
        {
            var state = base.GetPropertiesState();
            if (_Conditions != null)
            {
                var condState = WriteSinglePropertyToSaveInfos(_Conditions, "Conditions");
                if (state == EnumSaveState.UNCHANGED && condState != EnumSaveState.UNCHANGED)
                    state = EnumSaveState.UPDATED;
            }
            return state;
        }

        public override BaseBusinessObject CloneItem(BaseBusinessObject target, string[] omitFields)
        {
            // After the base clone, a non-null tree is deep-copied into a new node on the target.
            // When the source has no tree, the target's tree is left as it is.
            base.CloneItem(target, omitFields);
            var obj = target as ProductSaveRule;
            if (this._Conditions != null)
            {
                obj.Conditions = new SelectConditionNode(_BusinessCore);
                _Conditions.CloneItem(obj.Conditions);
            }
            return target;
        }

        /// <summary>
        /// Unlike CloneItem, CopyTo also copies the absence of a tree: when the source has none,
        /// the target's tree is marked deleted and cleared, and the target's setter keeps that tree
        /// for deletion on its next save.
        /// </summary>
        public override void CopyTo(BaseBusinessObject target)
        {
            base.CopyTo(target);
            ProductSaveRule obj = target as ProductSaveRule;
            if (this._Conditions != null)
            {
                if (obj.Conditions == null)
                    obj.Conditions = new SelectConditionNode(_BusinessCore);
                _Conditions.CopyTo(obj.Conditions);
            }
            else
            {
                if (obj.Conditions != null)
                {
                    obj.Conditions.SignedAsDeleted(true);
                }
                obj.Conditions = null;
            }
        }

        /// <summary>
        /// The current rule is converted to a SaveRule instance for saving product.
        /// </summary>
        /// <returns>A SaveRule</returns>
        internal SaveRule ToSaveRule()
        {
            // Copies the target property, the true and false values, the IsFalseValueDisabled
            // option (default false) and the priority. The single first condition depends on the
            // owner type, and further conditions from the tree follow it.
            var saveRule = new SaveRule();
            saveRule.ProductSaveRule = this;
            saveRule.TargetProperty = this.TargetProperty;
            saveRule.ValueOnTrue = this.TrueValue;
            saveRule.ValueOnFalse = this.FalseValue;
            saveRule.IsSetFalseValueDisabled = this.GetOption("IsFalseValueDisabled", false);
            saveRule.Priority = this.Priority;

            RuleCondition cond = new RuleCondition();
            // The operator text is the condition's Property unless the property branch below
            // replaces it; for an owner that is neither a level nor a property, only this is set.
            cond.Property = CompareOperator;

            if (this.ISObject.IDISObjectType == (int)ISObjectTypeEnum.LEVEL)
            {
                cond.Value = this.ISObject.ExternalID;
            }
            else if (this.ISObject.IDISObjectType == (int)ISObjectTypeEnum.PROPERTY)
            {
                // HASPARAM in any case compares against the property's ExternalID. Any other
                // operator becomes "HASPARAMWITHVALUE-" plus the ExternalID, tested against
                // TestValue. For example, property "COLOR" with operator "=" and test "red" gives
                // Property "HASPARAMWITHVALUE-COLOR" and Value "red".
                if (CompareOperator.ToUpper() == "HASPARAM")
                    cond.Value = this.ISObject.ExternalID;
                else
                {
                    cond.Property = "HASPARAMWITHVALUE-" + this.ISObject.ExternalID;
                    cond.Value = TestValue;
                    cond.ConstraintValue = TestValue;
                }
            }
            saveRule.Conditions.Add(cond);
            
            if (this.Conditions != null)
            {
                //hned na zacatek pridame vnejsi operator, pokud tam je
                RuleBindOperator bindOp = saveRule.Conditions;
                // With an outer operator, the tree's conditions load under a new RuleBindOperator
                // appended after the first condition. With None, they load directly into the
                // top-level conditions.
                if (this.Conditions.Operator != (short)EnumBindOperator.None)
                {
                    bindOp = new RuleBindOperator();
                    bindOp.BindOperator = (EnumBindOperator)this.Conditions.Operator;
                    saveRule.Conditions.Add(bindOp);
                }

                bindOp.LoadConditions(this.Conditions);
            }
            
            
            return saveRule;
        }

        internal override bool CanBeDeleted(bool import)
        {
            // During import a protected rule can never be deleted; otherwise the base class
            // decides.
            if (import && Protected)
                return false;

            return base.CanBeDeleted(import);
        }

        public override bool SignedAsDeleted(bool ForceDelete)
        {
            // Protected rules throw here instead of returning false.
            if (this.Protected)
                throw new InvalidOperationException("Protected rule cannot be deleted");

            //if server, some other object could be linked to the rule.
            //set removed and inactive now.
            if(_BusinessCore.ServerMode && IsUsed)
            {
                this.Removed = true;
                this.Active = false;
                return false;
            }

            return base.SignedAsDeleted(ForceDelete);
        }

        protected override void Delete(bool ForceDelete)
        {
            // Delete applies the same protection check on its own, whether or not SignedAsDeleted
            // was called first.
            if (this.Protected)
                throw new InvalidOperationException("Protected rule cannot be deleted");
            base.Delete(ForceDelete);
        }

        /// <summary>
        /// Stored in the record as a short; ALWAYS is the record default.
        /// </summary>
        public enum EnumApplyMode { ALWAYS = 0, SERVER = 1, MANAGER = 2};

        [NonSerialized]
        private Dictionary<string, string> _optionsDict = null;

        public void SetOption(string name, bool value)
        {
            // Booleans are stored as "1" or "0".
            string val = "0";
            if (value)
                val = "1";
            SetOption(name, val);
        }
        public void SetOption(string name, string value)
        {
            if (_optionsDict == null)
                FillOptionsDict();
            if (_optionsDict.ContainsKey(name))
                _optionsDict[name] = value;
            else
                _optionsDict.Add(name, value);

            // Every change rewrites the whole Options string from the dictionary with ';' as
            // separator, and the write goes through the Options setter.
            Options = StaticFunctions.Join(_optionsDict, ';');
        }

        public bool GetOption(string name, bool defValue)
        {
            // Accepts "1" or "0" and TRUE or FALSE in any case. An empty value, a missing key or
            // any other text gives defValue; for example "yes" returns defValue.
            string val = GetOption(name);
            if (string.IsNullOrEmpty(val))
                return defValue;
            else if (val == "1" || val.ToUpper() == "TRUE")
                return true;
            else if (val == "0" || val.ToUpper() == "FALSE")
                return false;
            return defValue;
        }

        public string GetOption(string name)
        {
            if (_optionsDict == null)
                FillOptionsDict();
            // A missing key gives an empty string, not null.
            if (_optionsDict.ContainsKey(name))
                return _optionsDict[name];
            return string.Empty;
        }

        public Level ParentLevel
        {
            get
            {
                // For a level owner the level is looked up once by ExternalID and cached; for
                // other owner types this returns null and the owner is read again on each call.
                if (_ParentLevel == null && this.ISObject.IDISObjectType == (int)ISObjectTypeEnum.LEVEL)
                {
                    _ParentLevel = _BusinessCore.GetLevelByExternalID(this.ISObject.ExternalID);
                }
                return _ParentLevel;
            }
        }


        public Property ParentProperty
        {
            get
            {
                // The same pattern for property owners, resolved with GetProperty by ExternalID.
                if (_ParentProperty == null && this.ISObject.IDISObjectType == (int)ISObjectTypeEnum.PROPERTY)
                {
                    _ParentProperty = _BusinessCore.GetProperty(this.ISObject.ExternalID);
                }
                return _ParentProperty;
            }
        }

        private Level _ParentLevel;
        private Property _ParentProperty;

        private void FillOptionsDict()
        {
            // With an empty Options string the dictionary is empty and case-insensitive. Otherwise
            // it is replaced by the dictionary that SplitLineToDictionary returns, so its key
            // matching follows that dictionary.
            _optionsDict = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            if (!string.IsNullOrEmpty(Options))
            {
                _optionsDict = StaticFunctions.SplitLineToDictionary(Options, ';');
            }
        }


#pragma warning disable 0169
        /// <summary>
        /// The stored record of the rule, with IDRule as primary key. The long overload casts to
        /// int, which wraps values outside the int range in an unchecked context.
        /// </summary>
        class ProductSaveRuleAttributes : BaseAttributes
        {
            public override int GetPrimaryKey()
            { return IDRule; }
            public override void SetPrimaryKey(int Value)
            { IDRule = Value; }
            public override void SetPrimaryKey(long Value)
            { IDRule = (int)Value; }

            public int IDRule = int.MinValue;
            public int IDISObject = int.MinValue;
            public Guid Guid = Guid.Empty;
            public string Name = string.Empty;

            public bool Active = false;
            public bool IsUsed = false;

            public string TargetProperty = string.Empty;
            public string TrueValue = string.Empty;
            public string FalseValue = string.Empty;
            public string CompareOperator = string.Empty;
            public string TestValue = string.Empty;
            public int IDSelectRootNode = int.MinValue;
            public short ApplyMode = (int)EnumApplyMode.ALWAYS;
            public string Options = string.Empty;
            public bool Protected = false;
            public bool Removed = false;
            /// <summary>
            /// int.MinValue until set; ToSaveRule copies the value into SaveRule unchanged.
            /// </summary>
            public int Priority = int.MinValue;

            public DateTime ChangedOn = DBEngine.DATETIME_NULL_VALUE;
        }
#pragma warning restore 0169
    }
}
