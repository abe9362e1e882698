/*
 * Defines the discount type record. DiscountTypeAttributes holds its fields, with Int32.MinValue
 * marking unset numbers, and DiscountType exposes them through checked properties. A type points
 * to the price calculation level its discounts are subtracted from. It also owns two lazily built
 * lists of excluded discounts, one general and one per price list. When the type belongs to a
 * DiscountTypeCollection, those lists get the collection's shared subquery collections as their
 * parent.
 */
#region Using

using System;

#endregion

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Implementuje atributy slevy.
    /// </summary>
    [Serializable]
    public class DiscountTypeAttributes : Quaretix.InShop.MicroCore.BaseAttributes
    {
        /// <summary>
        /// The primary key is IDDiscountType, stored as a short.
        /// </summary>
        public override int GetPrimaryKey()
        {
            return IDDiscountType;
        }

        public override void SetPrimaryKey(int Value)
        {
            // The int is cast to short without a range check, so in an unchecked context a value
            // above 32767 wraps; for example 40000 becomes -25536.
            IDDiscountType = (short)Value;
        }

        public short IDDiscountType = 0;
        public Int32 Priority = Int32.MinValue;
        public Int32 IDPriceCalculationLevel = Int32.MinValue;
        public String Description = String.Empty;
        public String EnumName = String.Empty;
    }

    /// <summary>
    /// Druh slevy
    /// </summary>
    public class DiscountType : BaseBusinessObject
    {
        #region attributes

        /// <summary>
        /// The attributes object is created here, and the CreateAttributes override below is empty.
        /// </summary>
        private DiscountTypeAttributes _Attributes = new DiscountTypeAttributes();

        private PriceCalculationLevel _PriceCalculationLevel = null;
        private DisableDiscountCollection _DisableDiscounts = null;
        private DisableDiscountForPriceListCollection _DisableDiscountsForPriceList = null;
        /// <summary>
        /// Static, so the cached label is shared by every DiscountType and is separate from
        /// Discount's own cache.
        /// </summary>
        private static string _primaryKeyLabelLower;
        #endregion

        #region constructors

        public DiscountType(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }
        public DiscountType(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, String Property) : base(inBusinessCore, Data, Property) { }
        internal DiscountType(BusinessCore inBusinessCore) : base(inBusinessCore) { }

        #endregion

        #region Properties

        /// <summary>
        /// Kod druhu slevy
        /// </summary>
        public int IDDiscountType
        {
            get { return _Attributes.IDDiscountType; }
        }

        /// <summary>
        /// Nazev zaznamu v CK_Const
        /// </summary>
        public string EnumName
        {
            get
            {
                CheckAttributes("EnumName");
                return _Attributes.EnumName;
            }
            set
            {
                _Attributes.EnumName = SetAttrribute(ref _Attributes.EnumName, value);
            }
        }

        /// <summary>
        /// Priority
        /// </summary>
        public Int32 Priority
        {
            get
            {
                CheckAttributes("Priority");
                return _Attributes.Priority;
            }
            set
            {
                _Attributes.Priority = SetAttrribute(ref _Attributes.Priority, value);
            }
        }
        
        /// <summary>
        /// Popis
        /// </summary>
        public String Description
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
        /// Kod ceny
        /// </summary>
        public Int32 IDPriceCalculationLevel
        {
            // Read-only here; the value changes only through the PriceCalculationLevel setter.
            get
            {
                CheckAttributes("IDPriceCalculationLevel");
                return _Attributes.IDPriceCalculationLevel;
            }
        }

        /// <summary>
        /// Urcuje do ktere ceny se odecitaji slevy tohoto typu
        /// </summary>
        public PriceCalculationLevel PriceCalculationLevel
        {
            get
            {
                return _PriceCalculationLevel = (PriceCalculationLevel)GetPropertyValue("PriceCalculationLevel", _PriceCalculationLevel, IDPriceCalculationLevel);
            }
            set
            {
                // A level can be assigned only while none is set. Once IDPriceCalculationLevel
                // holds a value, later assignments are ignored.
                if(_Attributes.IDPriceCalculationLevel == Int32.MinValue)
                    _PriceCalculationLevel = (PriceCalculationLevel)SetProperty(_PriceCalculationLevel, value, ref _Attributes.IDPriceCalculationLevel, value != null ? value.IDPriceCalculationLevel : Int32.MinValue);
            }
        }

        /// <summary>
        /// Seznam vylucujicich se slev
        /// </summary>
        public DisableDiscountCollection DisableDiscounts
        {
            get
            {
                // Built on first access. Inside a DiscountTypeCollection, it is linked to the
                // collection's shared DisableDiscounts subquery at that moment only.
                if (_DisableDiscounts == null)
                {
                    _DisableDiscounts = new DisableDiscountCollection(_BusinessCore, "DisableDiscounts", this);
                    if (ParentCollection != null && ParentCollection is DiscountTypeCollection)
                        _DisableDiscounts.ParentSubQueryCollection = ((DiscountTypeCollection)ParentCollection).DisableDiscounts;
                }
                return _DisableDiscounts;
            }
        }

        /// <summary>
        /// Seznam vylucujicich se slev pro ruzny cenik
        /// </summary>
        public DisableDiscountForPriceListCollection DisableDiscountsForPriceList
        {
            get
            {
                if(_DisableDiscountsForPriceList == null)
                    _DisableDiscountsForPriceList = new DisableDiscountForPriceListCollection(_BusinessCore, "DisableDiscountsForPriceList", this);
                // Unlike DisableDiscounts, the link to the collection's subquery is set again on
                // every read, so it follows the current ParentCollection.
                if (ParentCollection != null && ParentCollection is DiscountTypeCollection)
                    _DisableDiscountsForPriceList.ParentSubQueryCollection = ((DiscountTypeCollection)ParentCollection).DisableDiscountsForPricelist;
                return _DisableDiscountsForPriceList;
            }
        }

        #endregion Properties

        #region Private Support Methods

        protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// Does nothing; the attributes already exist from the field initializer.
        /// </summary>
        protected override void CreateAttributes()
        {
        }

        protected override string GetPrimaryKeyLabelLower()
        {
            // Caches only a non-empty label returned by the base class.
            if (!String.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }

        #endregion
    }
}
