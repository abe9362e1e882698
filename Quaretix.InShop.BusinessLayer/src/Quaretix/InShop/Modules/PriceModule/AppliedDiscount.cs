/*
 * Turns a list of computed discounts into AppliedDiscount business objects held in an
 * AppliedDiscountCollection, and finds the discount of a given type among them. LoadDiscounts
 * clears the collection and builds one object per CalcDiscount. Each object copies the discount's
 * ID and the calculated amounts with and without VAT, and keeps a reference to the Discount
 * itself.
 */
using System.Collections.Generic;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using System.Data.SqlClient;

namespace Quaretix.InShop.Modules.PriceModule
{
    public class AppliedDiscountAttributes : BaseAttributes
    {
        public override int GetPrimaryKey(){return IDAppliedDiscount;}
        public override void SetPrimaryKey(int Value){IDAppliedDiscount = Value;}

        public int IDAppliedDiscount = int.MinValue;
        public int IDDiscount = int.MinValue;
        /// <summary>
        /// int.MinValue converted to double, -2147483648, is the starting amount until the
        /// AppliedDiscount constructor copies the calculated values.
        /// </summary>
        public double DiscountAmount = int.MinValue; 
        public double DiscountAmountWithVat = int.MinValue; 
    }

    public class AppliedDiscount : BaseBusinessObject
    {
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        private AppliedDiscountAttributes _Attributes = new AppliedDiscountAttributes();
        private Discount _Discount = null;

        public Discount Discount { get { return _Discount; } }
        public double DiscountAmount { get { return _Attributes.DiscountAmount; } }
        public double DiscountAmountWithVat { get { return _Attributes.DiscountAmountWithVat; } }
        public string Details { get; set; }

        /// <summary>
        /// calcDiscount.Discount must be non-null, since its IDDiscount is read first.
        /// </summary>
        internal AppliedDiscount(BusinessCore inBusinessCore, int PrimaryKey, CalcDiscount calcDiscount)
            : base(inBusinessCore)
        {
            _Attributes.IDAppliedDiscount = PrimaryKey;
            _Attributes.IDDiscount = calcDiscount.Discount.IDDiscount;
            _Discount = calcDiscount.Discount;
            _Attributes.DiscountAmount = calcDiscount.Value;
            _Attributes.DiscountAmountWithVat = calcDiscount.ValueWithVat;
        }
    }

    public class AppliedDiscountCollection : BasicCollection
    {
        public AppliedDiscountCollection(BusinessCore inBusinessCore, string Name, BaseBusinessObject Owner)
            : base(inBusinessCore, Name, Owner)
        {            
            ManuallyFilled = true;
        }

        public AppliedDiscountCollection(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectAttributesList objAttrs) : base(inBusinessCore, objAttrs) { }

        public void LoadDiscounts(List<CalcDiscount> calcDiscounts)
        {
            ManuallyFilled = true;
            Clear();
            AppliedDiscount appliedDiscount;
            for (int i = 0; i < calcDiscounts.Count; i++)
            {
                // The primary key is the entry's position in the list, so the first discount gets
                // 0, the second 1, and so on.
                appliedDiscount = new AppliedDiscount(_BusinessCore, i, calcDiscounts[i]);
                List.Add(appliedDiscount);
            }
        }

        public Discount FindDiscountType(EnumDiscountType type)
        {
            
            for (int i = 0; i < Count; i++)
            {
                AppliedDiscount ad = this[i] as AppliedDiscount;
                // Returns the first entry whose discount type equals the enum value converted to
                // short, or null when no entry matches or the collection is empty.
                if (ad != null && ad.Discount != null && ad.Discount.DiscountType == (short)type) return ad.Discount;
            }
            return null;
        }
    }
}
