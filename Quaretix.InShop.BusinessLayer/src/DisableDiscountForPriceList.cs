/*
 * Represents one row pairing a discount type with a basic price list type, keyed by the discount
 * type ID and the integer value of the price type. The serializable attributes class holds the row
 * key and both IDs. The internal constructor loads the row for that pair or prepares a new
 * INSERTED one. Unlike DisableDiscount, both IDs here also have public setters, and the discount
 * type is resolved from its ID when read.
 */
using System;
using System.Reflection;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules.PriceModule;

namespace Quaretix.InShop.BusinessLayer
{
    #region DiscountDetailsAttributes
    [System.Serializable]
    public class DisableDiscountForPriceListAttributes : Quaretix.InShop.MicroCore.BaseAttributes
    {
        public override int GetPrimaryKey() { return IDRow; }
        public override void SetPrimaryKey(int Value) { IDRow = Value; }
        
        /// <summary>
        /// IDRow starts at Int32.MinValue and is the value GetPrimaryKey and SetPrimaryKey read and
        /// write; the two IDs start at 0.
        /// </summary>
        public int IDRow = Int32.MinValue;        
        public int IDDiscountType = 0;
        public int IDPriceListType = 0;
    }
    #endregion

    #region DisableDiscountForPriceList
    /// <summary>
    /// Sleva, ktera neplati pro dany cenik
    /// </summary>
    public class DisableDiscountForPriceList : BaseBusinessObject
    {
        private DisableDiscountForPriceListAttributes _Attributes = new DisableDiscountForPriceListAttributes();
        private DiscountType _DiscountType = null;

        #region Construct
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inBusinessCore"></param>
        /// <param name="PrimaryKey"></param>
        public DisableDiscountForPriceList(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inBusinessCore"></param>
        /// <param name="Data"></param>
        /// <param name="Property"></param>
        public DisableDiscountForPriceList(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inBusinessCore"></param>
        /// <param name="propertyInfos"></param>
        /// <param name="KeyObjects"></param>
        public DisableDiscountForPriceList(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }
        /// <summary>
        /// Konstruktor - nacte existujici zaznam, pripadne zalozi novy
        /// </summary>
        /// <param name="inBusinessCore"></param>
        /// <param name="inDiscountType"></param>
        /// <param name="inPriceType"></param>
        /// <param name="CreateNewIfNotExists"></param>
        internal DisableDiscountForPriceList(BusinessCore inBusinessCore, DiscountType inDiscountType, EnumBasicPriceType inPriceType, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            // Only the discount type is checked for null, since the price type is an enum value.
            if (inDiscountType == null)
                throw new ENullObject();

            // EnumBasicPriceType.DEFAULT skips the lookup just as an unset discount ID
            // (Int32.MinValue) does; a new record is then prepared, or EObjectNotInserted is
            // thrown. The enum is passed as its int value for the intIDPriceListType key.
            if (inDiscountType.IDDiscountType != Int32.MinValue && inPriceType != EnumBasicPriceType.DEFAULT)
            {
                string[] keys = new string[] { "intIDDiscountType", "intIDPriceListType" };
                object[] values = new object[] { inDiscountType.IDDiscountType, (int)inPriceType };
                try
                {
                    LoadByForeignKeys(keys, values);
                }
                catch (EdbItmNotExists)
                {
                    // A missing row with CreateNewIfNotExists false leaves the object unloaded
                    // without an exception.
                    if (CreateNewIfNotExists)
                        CreateNew(inDiscountType, inPriceType);
                }
            }
            else if (CreateNewIfNotExists)
                CreateNew(inDiscountType, inPriceType);
            else
                throw new EObjectNotInserted();
        }

        /// <summary>
        /// Caches the discount type, copies its ID and the price type's int value into the
        /// attributes, and marks the object INSERTED.
        /// </summary>
        private void CreateNew(DiscountType inDiscountType, EnumBasicPriceType inPriceType)
        {
            _DiscountType = inDiscountType;
            _Attributes.IDDiscountType = _DiscountType.IDDiscountType;
            _Attributes.IDPriceListType = (int)inPriceType;
            _SaveState = EnumSaveState.INSERTED;
        }
        #endregion

        #region Public properties
        public int IDRow
        {
            get { return _Attributes.IDRow; }
        }

        public int IDDiscountType
        {
            get
            {
                CheckAttributes("IDDiscountType");
                return _Attributes.IDDiscountType;
            }
            set
            {
                // The assignment goes through SetAttrribute, and its result is written back into
                // the same field it was passed by reference.
                _Attributes.IDDiscountType = SetAttrribute(ref _Attributes.IDDiscountType, value);
            }
        }

        public int IDPriceListType
        {
            get
            {
                CheckAttributes("IDPriceListType");
                return _Attributes.IDPriceListType;
            }
            set
            {
                _Attributes.IDPriceListType = SetAttrribute(ref _Attributes.IDPriceListType, value);
            }
        }

        public DiscountType DiscountType
        {
            get
            {
                return _DiscountType = (DiscountType)GetPropertyValue("DiscountType", _DiscountType, IDDiscountType);
            }
            internal set
            {
                // Accepted only while no discount ID is stored (Int32.MinValue or 0); once an ID
                // is set, later assignments are ignored.
                if (_Attributes.IDDiscountType == Int32.MinValue || _Attributes.IDDiscountType == 0)
                    _DiscountType = (DiscountType)SetProperty(_DiscountType, value, ref _Attributes.IDDiscountType,
                        value != null ? value.IDDiscountType : Int32.MinValue);
            }
        }
        #endregion

        /// <summary>
        /// Hands the base class this object's attribute instance.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }
    }
    #endregion
}
