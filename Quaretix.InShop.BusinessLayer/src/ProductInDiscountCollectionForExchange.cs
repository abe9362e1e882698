using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class ProductInDiscountCollectionForExchange : BasicCollection
    {
        public ProductInDiscountCollectionForExchange(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName)
        {
        }

        public ProductInDiscountCollectionForExchange(BasicCollection inParentCollection) : base(inParentCollection)
        {
        }

        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.Discount;
        }

        /// <summary>
        /// Uchovává informaci o rabatu daného produktu
        /// </summary>
        public new ProductInDiscount this[int index]
        {
            // Casts with no check; putting any other type in the collection fails here.
            get { return (ProductInDiscount)GetObject(index); }
        }
    }

    //objektová kolekce pro objekty třídy (ProductInDiscount)
    public class ProductInDiscountCollection : ProductBindCollection
    {
        public ProductInDiscountCollection(BusinessCore inpBussinessCore, String inpName) : base(inpBussinessCore, inpName) { }
        public ProductInDiscountCollection(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner) { }
        public ProductInDiscountCollection(BasicCollection inParentCollection) : base(inParentCollection) { }
        public ProductInDiscountCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, BaseBusinessObject Owner)
            : base(inpBussinessCore, objAttrsList, Owner) { }

        /// <summary>
        /// najde na sobe akcni slevu, tzn takovou slevu (DiscountType = 3), ktera je pouzitelna pro kteroukoli role uzivatele
        /// </summary>
        public Discount FindActionDiscount()
        {
            // Returns the first action discount that passes IsForCustomerRole; action discounts
            // limited to a role are skipped and the search goes on.
            for (int i = 0; i < Count; i++)
            {
                // Each entry's Discount is read directly, so a link with no discount throws here.
                if (this[i].Discount.DiscountType == (short)EnumDiscountType.ACTION)
                {
                    if (this[i].Discount.IsForCustomerRole()) return this[i].Discount;
                }
            }
            return null;
        }        

        /// <summary>
        /// najde na sobe vazbu na akcni slevu, tzn takovou slevu (DiscountType = 3)
        /// </summary>
        public ProductInDiscount FindActionProductDiscount()
        {
            // Unlike FindActionDiscount, this does not check the customer role and returns the
            // link, not the discount.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Discount.DiscountType == (short)EnumDiscountType.ACTION) return this[i];
            }
            return null;
        }
        
        /// <summary>
        /// najde na sobe slevu zadaneho typu
        /// </summary>
        public Discount FindDiscount(EnumDiscountType discounttype)
        {
            // Only the first discount of the type is returned; further ones with the same type are
            // ignored.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Discount.DiscountType == (short)discounttype) return this[i].Discount;
            }
            return null;
        }

        /// <summary>
        /// Vrátí pozici hledané slevy
        /// </summary>
        public int FindProductDiscountIndex(EnumDiscountType discounttype)
        {
            // Gives -1 when no discount has the type, including on an empty collection.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Discount.DiscountType == (short)discounttype) return i;
            }
            return -1;
        }

        /// <summary>
        /// najde pozici zadane slevy
        /// </summary>
        /// <returns>
        /// v pripade, ze slevu nenajdu, vracim -1
        /// </returns>
        public int FindDiscount(Discount discount)
        {
            for (int i = 0; i < Count; i++)
            {
                // Matches by Discount.Compare, not by reference, so a different instance of the
                // same discount is found.
                if (this[i].Discount.Compare(discount)) return i; 
            }
            return -1;
        }

        /// <summary>
        /// najde na sobe vazbu na slevu zadaneho typu
        /// </summary>
        public ProductInDiscount FindProductDiscount(EnumDiscountType discounttype)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Discount.DiscountType == (short)discounttype) return this[i];
            }
            return null;
        }

        /// <summary>
        /// Always allows segmentation for this collection.
        /// </summary>
        protected override Boolean getSegmentationPossible()
        {
            return true;
        }

        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.Discount;
        }

        /// <summary>
        /// Uchovává informaci o rabatu daného produktu
        /// </summary>
        public new ProductInDiscount this[int index]
        {
            get { return (ProductInDiscount)GetObject(index); }
        }
    }
}
