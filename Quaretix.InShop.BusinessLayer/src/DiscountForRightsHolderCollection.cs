/*
 * Collection of rights-holder discount links that can be narrowed to one discount type. Setting
 * DiscountType writes an equality condition into both the DynamicSql and ViewFilter filter roots
 * and remembers the value; clearing it removes both conditions. The Find methods scan the loaded
 * items in order and return the first match by the linked Discount's type and level. The internal
 * FindBy methods search by foreign key instead. While a type is set, Discount objects created
 * through CreateISObjectBaseObject are given that type.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Business kolekcia pre slevy priradene k podnikatelskej rolo (Odberatel v ERP). 
    /// Uchovava ich v kolekcie "DiscountForRightsHolderCollection".
    /// </summary>
    public class DiscountForRightsHolderCollection : BindCollection
    {
        /// <summary>
        /// Null means no type filter; when it has a value, the same value sits in the DynamicSql
        /// and ViewFilter conditions.
        /// </summary>
        private short? _discountType = null;

        /// <summary>
        /// Inicializace kolekce DiscountForRightsHolderCollection
        /// </summary>
        public DiscountForRightsHolderCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        { }

        /// <summary>
        /// Inicializace kolekce DiscountForRightsHolderCollection
        /// </summary>
        public DiscountForRightsHolderCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }

        /// <summary>
        /// Inicializace kolekce DiscountForRightsHolderCollection
        /// </summary>
        public DiscountForRightsHolderCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        { }

        /// <summary>
        /// A discountType of zero or less leaves the collection unfiltered.
        /// </summary>
        public DiscountForRightsHolderCollection(BusinessCore core, short discountType) :
            base(core, "DiscountForRightsHolderCollection")
        {
            if (discountType > 0)
            {
                setDiscountType(discountType);
            }
        }

        private void setDiscountType(short discountType)
        {
            // The condition is kept in both filter roots, and an existing one is reused so that
            // repeated calls don't add a second condition.
            WhereFilterValue fv = DynamicSql.FilterRoot.IsAppliedConstr("DiscountType");
            if (fv == null)
                fv = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("DiscountType"));
            fv.CompareOperator = EnumCompareOperator.EQ;
            fv.Value = discountType;
            fv = ViewFilter.FilterRoot.IsAppliedConstr("DiscountType");
            if (fv == null)
                fv = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("DiscountType"));
            fv.CompareOperator = EnumCompareOperator.EQ;
            fv.Value = discountType;
            _discountType = discountType;
        }

        private void removeDiscountType()
        {
            // The field is cleared first; each filter root then loses its condition only if it has
            // one.
            _discountType = null;
            WhereFilterValue fv = DynamicSql.FilterRoot.IsAppliedConstr("DiscountType");
            if (fv != null)
            {
                DynamicSql.FilterRoot.RemoveFilterValue(fv);
            }
            fv = ViewFilter.FilterRoot.IsAppliedConstr("DiscountType");
            if (fv != null)
                ViewFilter.FilterRoot.RemoveFilterValue(fv);
        }

        public short? DiscountType
        {
            get { return _discountType; }
            set
            {
                // Null clears both filters. Any other value sets them, including zero, which the
                // type-taking constructor ignores.
                if (value != null)
                {
                    setDiscountType((short)value);
                }
                else
                    removeDiscountType();
            }
        }

        //ZADAVAM modul pro tuto kolekci.
        internal override BaseModule Get_Module()
        { return _BusinessCore.MicroCore.Catalogue.Prices.Discount; }

        /// <summary>
        /// Předefinovaný indexerem, posunuty soucastí BaseBusinessObject
        /// </summary>
        public new DiscountForRightsHolder this[int index] { get { return (DiscountForRightsHolder)GetObject(index); } }

        /// Metoda pro nalezení osobní slevy mezi nabalenými DiscountForRightsHolderCollection
        public Discount FindPersonalDiscount()
        {
            // Returns the first item whose Discount has type ITEM_CODE, or null when none does or
            // the collection is empty.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Discount.DiscountType == (short)EnumDiscountType.ITEM_CODE) return this[i].Discount;
            }

            return null;
        }

        /// Metoda pro nalezení osobní RightsHolder slevy mezi nabalenými DiscountForRightsHolderCollection
        public DiscountForRightsHolder FindPersonalDiscountForRightsHolder()
        {
            // Same scan as FindPersonalDiscount, but returns the link instead of its Discount.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Discount.DiscountType == (short)EnumDiscountType.ITEM_CODE) return this[i];
            }

            return null;
        }

        /// Metoda pro nalezení speciální slevy mezi nabalenými DiscountForRightsHolder podle Levelu
        public Discount FindSpecialDiscountForLevel(Level level)
        {
            // A match needs type SPECIAL and the same IDLevel. If that ID is set, the match is
            // enough. If both IDs are Int32.MinValue, as with an unsaved level, level.Compare
            // against the discount's Level decides.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Discount.DiscountType == (short)EnumDiscountType.SPECIAL)
                    if (this[i].Discount.IDLevel == level.IDLevel)
                        if (level.IDLevel != Int32.MinValue)
                            return this[i].Discount;
                        else if (level.Compare(this[i].Discount.Level))
                            return this[i].Discount;
            }
            return null;
        }

        /// Metoda pro nalezení speciální rightsHolder slevy mezi nabalenými DiscountForRightsHolder podle Levelu
        public DiscountForRightsHolder FindSpecialRHDiscountForLevel(Level level)
        {
            // Same matching as FindSpecialDiscountForLevel, but returns the link itself.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Discount.DiscountType == (short)EnumDiscountType.SPECIAL)
                    if (this[i].Discount.IDLevel == level.IDLevel)
                        if (level.IDLevel != Int32.MinValue)
                            return this[i];
                        else if (level.Compare(this[i].Discount.Level))
                            return this[i];
            }
            return null;
        }

        /// <summary>
        /// Same level matching as FindSpecialRHDiscountForLevel, with the discount type given by
        /// the caller instead of SPECIAL.
        /// </summary>
        public DiscountForRightsHolder FindDiscountForRHForLevel(Level level, EnumDiscountType Type)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Discount.DiscountType == (short)Type)
                    if (this[i].Discount.IDLevel == level.IDLevel)
                        if (level.IDLevel != Int32.MinValue)
                            return this[i];
                        else if (level.Compare(this[i].Discount.Level))
                            return this[i];
            }
            return null;
        }

        /// <summary>
        /// Discount-returning counterpart of FindDiscountForRHForLevel, using the same type and
        /// level rules.
        /// </summary>
        public Discount FindDiscountForLevel(Level level, EnumDiscountType Type)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Discount.DiscountType == (short)Type)
                    if (this[i].Discount.IDLevel == level.IDLevel)
                        if (level.IDLevel != Int32.MinValue)
                            return this[i].Discount;
                        else if (level.Compare(this[i].Discount.Level))
                            return this[i].Discount;
            }
            return null;
        }

        //Metoda pro nalezení DiscountForRightsHolder podle zadané slevy.
        internal DiscountForRightsHolder FindByDiscount(Discount inDiscount)
        {
            // The index argument 1 is paired with a discount key here and 0 with a rights-holder
            // ID below. Only the first hit is returned, or null when the list is null or empty.
            List<BaseBusinessObject> list = this.findByForeignKey(inDiscount.PrimaryKey, 1, true);
            if (list != null && list.Count > 0)
                return list[0] as DiscountForRightsHolder;
            return null;
        }

        //Metoda pro nalezení DiscountForRightsHolder přes zadané ID RightsHolder.
        internal DiscountForRightsHolder FindByRightsHolder(int IDRightsHolder)
        {
            List<BaseBusinessObject> list = this.findByForeignKey(IDRightsHolder, 0, true);
            if (list != null && list.Count > 0)
                return list[0] as DiscountForRightsHolder;
            return null;
        }

        internal DiscountForRightsHolderCollection FindAllByDiscount(Discount discount)
        {
            // The result is a new collection marked ManuallyFilled and holding the matches, which
            // is empty when nothing matches; this collection is not changed.
            DiscountForRightsHolderCollection ret = new DiscountForRightsHolderCollection(this.BusinessCore, "Discounts");
            ret.ManuallyFilled = true;
            List<BaseBusinessObject> list = this.findByForeignKey(discount.IDDiscount, 1, false);
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    ret.Add(list[i]);
                }
            }
            return ret;
        }

        /// <summary>
        /// Walks the removed links and saves each linked Discount. SPECIAL discounts first get
        /// SignedAsDeleted(false), while other types are saved as they are. Nothing happens when no
        /// items have been removed.
        /// </summary>
        public void SaveDeleted()
        {
            if (_RemovedItems != null)
            {
                for (int i = 0; i < _RemovedItems.Count; i++)
                {
                    DiscountForRightsHolder drh = _RemovedItems[i] as DiscountForRightsHolder;

                    if (drh != null)
                    {
                        if (drh.Discount.DiscountType == (int) EnumDiscountType.SPECIAL)
                            drh.Discount.SignedAsDeleted(false);
                        drh.Discount.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Only Discount creation is handled here, and only while a type filter is set; every other
        /// type goes to the base.
        /// </summary>
        internal override ISObjectBase CreateISObjectBaseObject(Type type)
        {
            if (type == typeof(Discount) && _discountType.HasValue)
            {
                Discount discount = new Discount(_BusinessCore);
                discount.DiscountType = _discountType.Value;
                return discount;
            }
            else
                return base.CreateISObjectBaseObject(type);
        }
    }
}
