/*
 * Business object for one link between a rights holder and a discount, holding both IDs in its
 * attribute record and caching the linked objects once read. The internal constructor looks up an
 * existing link by the two foreign keys when both objects already have primary keys. When a key is
 * missing, or the lookup finds no row, it can build an unsaved link through CreateNew.
 * IsNewDiscount and IsChangedDiscount read only the cached Discount, so both return false until
 * Discount has been read or assigned.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    public class DiscountForRightsHolder : BaseBusinessObject
    {
        /// <summary>
        /// Static, so the label is shared by all instances; it is filled by the first
        /// GetPrimaryKeyLabelLower call.
        /// </summary>
        private static string _primaryKeyLabelLower;

        public int IDRow { get { return _Attributes.IDRow; } }

        public int IDRightsHolder
        {
            get
            {
                CheckAttributes("IDRightsHolder");
                return _Attributes.IDRightsHolder;
            }
        }

        public int IDDiscount
        {
            get
            {
                CheckAttributes("IDDiscount");
                return _Attributes.IDDiscount;
            }
        }

        public Discount Discount
        {
            // Assigning the result back caches the Discount, and later reads, IsNewDiscount and
            // IsChangedDiscount then see it.
            get { return _Discount = (Discount)GetPropertyValue("Discount", _Discount, IDDiscount); }
            internal set
            {
                // SetProperty is also given the stored IDDiscount by ref, with Int32.MinValue when
                // the value is null; a non-null result is then prepared for update.
                _Discount = (Discount)SetProperty(_Discount, value, ref _Attributes.IDDiscount,
                                                  value != null ? value.IDDiscount : Int32.MinValue);
                if (_Discount != null) _Discount.PrepareForUpdate();
            }
        }

        public RightsHolder RightsHolder
        {
            get { return _RightsHolder = (RightsHolder)GetPropertyValue("RightsHolder", _RightsHolder, IDRightsHolder); }
            internal set
            {
                _RightsHolder = (RightsHolder)SetProperty(_RightsHolder, value, ref _Attributes.IDRightsHolder,
                                                          value != null ? value.IDRightsHolder : Int32.MinValue);
            }
        }

        public bool IsNewDiscount()
        {
            if (_Discount == null)
                return false;
            else
                return (_Discount.SaveState == EnumSaveState.INSERTED);
        }

        /// <summary>
        /// True for any save state other than UNCHANGED and EMPTY, so an INSERTED discount also
        /// counts as changed.
        /// </summary>
        public bool IsChangedDiscount()
        {
            if (_Discount == null)
                return false;
            else
                return (_Discount.SaveState != EnumSaveState.UNCHANGED && _Discount.SaveState != EnumSaveState.EMPTY);
        }

        #region Constructor, Initialization, attribute handling

        private DiscountForRightsHolderAttributes _Attributes = new DiscountForRightsHolderAttributes();

        private Discount _Discount = null;
        private RightsHolder _RightsHolder = null;

        public DiscountForRightsHolder(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey) { }

        public DiscountForRightsHolder(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property) { }

        public DiscountForRightsHolder(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects) { }

        public DiscountForRightsHolder(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects) { }

        internal DiscountForRightsHolder(BusinessCore inBusinessCore, RightsHolder inRightsHolder, Discount inDiscount, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            // Both objects are required, and either one being null throws ENullObject.
            if (inRightsHolder == null || inDiscount == null)
                throw new ENullObject();
            // Int32.MinValue means an object has no primary key yet, so the lookup is tried only
            // when both keys are set. Otherwise a new link is created if allowed, or
            // EObjectNotInserted is thrown.
            if (inRightsHolder.PrimaryKey != Int32.MinValue && inDiscount.PrimaryKey != Int32.MinValue)
            {
                // Names and values are paired by position: the discount key first, then the rights
                // holder key.
                string[] ChipNames = { "intIDDiscount", "intIDRightsHolder" };
                object[] PackedValues = { inDiscount.PrimaryKey, inRightsHolder.PrimaryKey };
                try
                {
                    LoadByForeignKeys(ChipNames, PackedValues);
                }
                catch (EdbItmNotExists)
                {
                    // A missing row is caught here. With CreateNewIfNotExists false, the exception
                    // isn't rethrown and the object keeps no loaded data.
                    if (CreateNewIfNotExists)
                        CreateNew(inRightsHolder, inDiscount);
                }
            }
            else if (CreateNewIfNotExists)
                CreateNew(inRightsHolder, inDiscount);
            else
                throw new EObjectNotInserted();
        }

        private void CreateNew(RightsHolder inRightsHolder, Discount inDiscount)
        {
            _Discount = inDiscount;
            _RightsHolder = inRightsHolder;
            _Attributes.IDDiscount = inDiscount.PrimaryKey;
            _Attributes.IDRightsHolder = inRightsHolder.PrimaryKey;
            // The INSERTED state marks the link as a new record rather than a loaded one.
            _SaveState = EnumSaveState.INSERTED;
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override string GetPrimaryKeyLabelLower()
        {
            // A null or empty cached label is recomputed from the base class and stored for later
            // calls.
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;
            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }

        #endregion Constructor, Initialization, attribute handling
    }
}
