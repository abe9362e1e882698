/*
 * Represents one generic group record and its tree of parent groups on top of the
 * LangISObjectBaseWithSetting persistence base. Raw column values live in a private
 * GenericGroupAttributes instance. Each public property reads through CheckAttributes and writes
 * through SetAttrribute, so the base class sees every change by name. The parent link is held
 * twice, as the IDParentGroup key and as a cached GenericGroup object, and SaveAttrs copies the
 * object's key back just before saving. ParentGroups, IsEnabledWithParents and IsInAnyOf all walk
 * that parent chain upwards, starting from the nearest parent.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Skupina načítaná z generických skupin
    /// </summary>
    public class GenericGroup : LangISObjectBaseWithSetting
    {
        /// <summary>
        /// Hands the base class this instance's own attribute store, so the base works on the same
        /// object that the properties below read and write.
        /// </summary>
        protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes { get { return _Attributes; } }

        /// <summary>
        /// Cached parent object. ParentGroup replaces it with whatever GetPropertyValue returns,
        /// and SaveAttrs takes its key whenever it is set.
        /// </summary>
        GenericGroup _ParentGroup;
        /// <summary>
        /// Ancestor chain built lazily by ParentGroups, nearest parent first; it stays null until
        /// first read.
        /// </summary>
        GenericGroupCollection _ParentGroups;

        /// <summary>
        /// Generic group constructor, support finding by code, external id etc.
        /// </summary>
        public GenericGroup() { }
        public GenericGroup(BusinessCore inBusinessCore, Int64 PrimaryKey)
            : base(inBusinessCore, PrimaryKey) { }

        public GenericGroup(BusinessCore inBusinessCore, EnumGenericGroupType groupType, string code)
            : base(33, inBusinessCore, code)
        {
        }
        /// <summary>
        /// Generic group constructor for finding by external id.
        /// </summary>
        public GenericGroup(BusinessCore inBusinessCore, string inExternalID, int NestID,
                     bool InvokeErrorOnMissing) :
            base(33, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }

        public GenericGroup(BusinessCore inBusinessCore, MicroCore.ObjectData Data,
                     string Property) : base(inBusinessCore, Data, Property) { }

        public GenericGroup(BusinessCore inBusinessCore, MicroCore.ObjectAttributes objAttrs)
                         : base(inBusinessCore, objAttrs) { }

        public GenericGroup(BusinessCore inBusinessCore) : base(33, inBusinessCore) { }

        /// <summary>
        /// Plain field holder for the stored columns. Numeric fields start at Int32.MinValue, which
        /// the ParentGroup setter also writes when the parent is cleared, so that value marks an
        /// unset number rather than a real one. Strings start empty and flags start false.
        /// </summary>
        private class GenericGroupAttributes : MicroCore.LangISObjectBaseWithSettingAttributes
        {//trida uchovavajici data
            public Int64 IDGenericGroup = Int32.MinValue;
            public Int16 GenericGroupType = 0;
            public string Code = string.Empty;
            public Int64 IDParentGroup = Int32.MinValue;
            public bool IsEnabled = false;
            public Int32 Ordering = Int32.MinValue;
            public double Number1 = Int32.MinValue;
            public double Number2 = Int32.MinValue;
            public double Number3 = Int32.MinValue;
            public int Int1 = Int32.MinValue;
            public int Int2 = Int32.MinValue;
            public int Int3 = Int32.MinValue;
            public bool Sign1 = false;
            public bool Sign2 = false;
            public bool Sign3 = false;
            public bool Sign4 = false;
            public bool Sign5 = false;
            public string InvText1 = String.Empty;
            public string InvText2 = String.Empty;
            public string InvText3 = String.Empty;
            public string InvText4 = String.Empty;
            public string InvText5 = String.Empty;

            /// <summary>
            /// The primary key is the 64-bit IDGenericGroup, so IsLongPrimaryKey is true and the
            /// base reads and writes the key through these two overrides.
            /// </summary>
            public override Int64 GetLongPrimaryKey()
            {
                return IDGenericGroup;
            }
            public override void SetPrimaryKey(Int64 Value)
            {
                IDGenericGroup = Value;
            }

            public override bool IsLongPrimaryKey
            {
                get { return true; }
            }
        }

        private GenericGroupAttributes _Attributes = new GenericGroupAttributes();

        #region [attribute getters and setters]
        /// <summary>
        /// Read-only and without CheckAttributes, unlike the properties below; within this class
        /// the key is written only through SetPrimaryKey.
        /// </summary>
        public Int64 IDGenericGroup { get { return _Attributes.IDGenericGroup; } }
        /// <summary>
        /// Each property below follows one pattern. The getter calls CheckAttributes with the
        /// property name before returning the stored field. The setter assigns back the value that
        /// SetAttrribute returns for the field, the new value and that name.
        /// </summary>
        public Int64 IDParentGroup
        {
            get { CheckAttributes("IDParentGroup"); return _Attributes.IDParentGroup; }
            set { _Attributes.IDParentGroup = SetAttrribute(ref _Attributes.IDParentGroup, value, "IDParentGroup"); }
        }
        /// <summary>
        /// Stored as Int16 and cast to and from EnumGenericGroupType, so any value of that enum
        /// must fit in a short.
        /// </summary>
        public EnumGenericGroupType GenericGroupType
        {
            get { CheckAttributes("GenericGroupType"); return (EnumGenericGroupType)_Attributes.GenericGroupType; }
            set { _Attributes.GenericGroupType = SetAttrribute(ref _Attributes.GenericGroupType, (Int16)value, "GenericGroupType"); }
        }
        [ExchangeAttrs(true)]
        public bool IsEnabled
        {
            get { CheckAttributes("IsEnabled"); return _Attributes.IsEnabled; }
            set { _Attributes.IsEnabled = SetAttrribute(ref _Attributes.IsEnabled, value, "IsEnabled"); }
        }
        [ExchangeAttrs(true)]
        public string Code
        {
            get { CheckAttributes("Code"); return _Attributes.Code; }
            set { _Attributes.Code = SetAttrribute(ref _Attributes.Code, value, "Code"); }
        }
        [ExchangeAttrs(true)]
        public double Number1
        {
            get { CheckAttributes("Number1"); return _Attributes.Number1; }
            set { _Attributes.Number1 = SetAttrribute(ref _Attributes.Number1, value, "Number1"); }
        }
        [ExchangeAttrs(true)]
        public double Number2
        {
            get { CheckAttributes("Number2"); return _Attributes.Number2; }
            set { _Attributes.Number2 = SetAttrribute(ref _Attributes.Number2, value, "Number2"); }
        }
        [ExchangeAttrs(true)]
        public double Number3
        {
            get { CheckAttributes("Number3"); return _Attributes.Number3; }
            set { _Attributes.Number3 = SetAttrribute(ref _Attributes.Number3, value, "Number3"); }
        }
        [ExchangeAttrs(true)]
        public int Int1
        {
            get { CheckAttributes("Int1"); return _Attributes.Int1; }
            set { _Attributes.Int1 = SetAttrribute(ref _Attributes.Int1, value, "Int1"); }
        }
        [ExchangeAttrs(true)]
        public int Int2
        {
            get { CheckAttributes("Int2"); return _Attributes.Int2; }
            set { _Attributes.Int2 = SetAttrribute(ref _Attributes.Int2, value, "Int2"); }
        }
        [ExchangeAttrs(true)]
        public int Int3
        {
            get { CheckAttributes("Int3"); return _Attributes.Int3; }
            set { _Attributes.Int3 = SetAttrribute(ref _Attributes.Int3, value, "Int3"); }
        }
        [ExchangeAttrs(true)]
        public string InvText1
        {
            get { CheckAttributes("InvText1"); return _Attributes.InvText1; }
            set { _Attributes.InvText1 = SetAttrribute(ref _Attributes.InvText1, value, "InvText1"); }
        }
        [ExchangeAttrs(true)]
        public string InvText2
        {
            get { CheckAttributes("InvText2"); return _Attributes.InvText2; }
            set { _Attributes.InvText2 = SetAttrribute(ref _Attributes.InvText2, value, "InvText2"); }
        }
        [ExchangeAttrs(true)]
        public string InvText3
        {
            get { CheckAttributes("InvText3"); return _Attributes.InvText3; }
            set { _Attributes.InvText3 = SetAttrribute(ref _Attributes.InvText3, value, "InvText3"); }
        }
        [ExchangeAttrs(true)]
        public string InvText4
        {
            get { CheckAttributes("InvText4"); return _Attributes.InvText4; }
            set { _Attributes.InvText4 = SetAttrribute(ref _Attributes.InvText4, value, "InvText4"); }
        }
        [ExchangeAttrs(true)]
        public string InvText5
        {
            get { CheckAttributes("InvText5"); return _Attributes.InvText5; }
            set { _Attributes.InvText5 = SetAttrribute(ref _Attributes.InvText5, value, "InvText5"); }
        }

        [ExchangeAttrs(true)]
        public bool Sign1
        {
            get { CheckAttributes("Sign1"); return _Attributes.Sign1; }
            set { _Attributes.Sign1 = SetAttrribute(ref _Attributes.Sign1, value, "Sign1"); }
        }
        [ExchangeAttrs(true)]
        public bool Sign2
        {
            get { CheckAttributes("Sign2"); return _Attributes.Sign2; }
            set { _Attributes.Sign2 = SetAttrribute(ref _Attributes.Sign2, value, "Sign2"); }
        }
        [ExchangeAttrs(true)]
        public bool Sign3
        {
            get { CheckAttributes("Sign3"); return _Attributes.Sign3; }
            set { _Attributes.Sign3 = SetAttrribute(ref _Attributes.Sign3, value, "Sign3"); }
        }
        [ExchangeAttrs(true)]
        public bool Sign4
        {
            get { CheckAttributes("Sign4"); return _Attributes.Sign4; }
            set { _Attributes.Sign4 = SetAttrribute(ref _Attributes.Sign4, value, "Sign4"); }
        }
        [ExchangeAttrs(true)]
        public bool Sign5
        {
            get { CheckAttributes("Sign5"); return _Attributes.Sign5; }
            set { _Attributes.Sign5 = SetAttrribute(ref _Attributes.Sign5, value, "Sign5"); }
        }
        [ExchangeAttrs(true)]
        public int Ordering
        {
            get { CheckAttributes("Ordering"); return _Attributes.Ordering; }
            set { _Attributes.Ordering = SetAttrribute(ref _Attributes.Ordering, value, "Ordering"); }
        }
        [ExchangeAttrs(true)]
        public GenericGroup ParentGroup
        {
            get
            {
                // Passes the cached object and the current IDParentGroup to GetPropertyValue and
                // keeps its result as the new cache, so later reads start from that object.
                return _ParentGroup = (GenericGroup)GetPropertyValue("ParentGroup", _ParentGroup, IDParentGroup);
            }
            set
            {
                // Writes the new parent's IDGenericGroup into IDParentGroup, or Int32.MinValue
                // when the parent is cleared with null. It keeps what SetProperty returns as the
                // cached object.
                _ParentGroup = (GenericGroup)SetProperty(_ParentGroup, value, ref _Attributes.IDParentGroup, value != null ? value.IDGenericGroup : Int32.MinValue, "ParentGroup");
            }
        }
        #endregion

        /// <summary>
        /// Tests whether any ancestor, not the group itself, appears in groups, matching by
        /// IDGenericGroup rather than by reference. Example: for C under B under A, a list holding
        /// a separately loaded A gives true. A list holding only C gives false, and so does an
        /// empty list.
        /// </summary>
        internal bool IsInAnyOf(List<GenericGroup> groups)
        {
            foreach (GenericGroup parent in ParentGroups)
            {
                var inList = groups.Find(item => item.IDGenericGroup == parent.IDGenericGroup);
                if (inList != null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// True only when this group and every group up the parent chain are enabled; the recursion
        /// stops at the first disabled one. Example: C enabled, under B disabled, under A enabled,
        /// returns false at B without reading A.
        /// </summary>
        public bool IsEnabledWithParents
        {
            get
            {
                if (!IsEnabled)
                    return false;
                if (ParentGroup != null)
                {
                    return ParentGroup.IsEnabledWithParents;
                }
                return true;
            }
        }
        
        /// <summary>
        /// Built once on first read and then kept. This class does not rebuild it, so the list
        /// reflects the parent chain as it was at that first read.
        /// </summary>
        public GenericGroupCollection ParentGroups
        {
            get
            {
                if (_ParentGroups == null)
                {
                    // create a non-loading collection
                    _ParentGroups = new GenericGroupCollection(_BusinessCore, "ParentGroups");
                    // Together with the loop below this fills the list nearest ancestor first. For
                    // C under B under A the list is B then A, and for a group without a parent it
                    // stays empty.
                    _ParentGroups.ManuallyFilled = true;
                    // get all parents and add them to the collection
                    for (GenericGroup parentGroup = ParentGroup; parentGroup != null; parentGroup = parentGroup.ParentGroup) _ParentGroups.Add(parentGroup);
                }
                return _ParentGroups;
            }
        }

        protected override MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Orders.PaymentMethod;
        }
        protected override bool IsSettingHolderRequired()
        {
            return false;
        }
        protected override void SaveAttrs(bool CheckVersion)
        {
            // The parent object may have been set or loaded after IDParentGroup was last written.
            // Copying its current IDGenericGroup here keeps the stored key in line with that
            // object before the base writes the attributes. When no parent object is cached, the
            // key is left as it is.
            if (_ParentGroup != null) _Attributes.IDParentGroup = SetAttrribute(ref _Attributes.IDParentGroup, _ParentGroup.IDGenericGroup);
            base.SaveAttrs(CheckVersion);
        }
        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState PropState = base.GetPropertiesState();

            return PropState;
        }
        /// <summary>
        /// Static, so a single label is shared by every GenericGroup instance.
        /// </summary>
        static private string _primaryKeyLabelLower;
        protected override string GetPrimaryKeyLabelLower()
        {
            // Keeps the base result after the first non-empty answer. If the base returns null or
            // empty, the next call asks the base again.
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();

            return _primaryKeyLabelLower;
        }
    }
}
