/*
 * Manages the price adjustments attached to a product through its ProductInDiscounts list, along
 * with a few related lazily built collections. Three surcharge slots (EXTRAPAY_3, EXTRAPAY_4,
 * EXTRAPAY_5), plus the EXTRAPAY_1 settling surcharge, can each be set as a percentage, a net
 * amount or a gross amount; the setter negates the value, reuses a matching saved Discount or
 * creates and saves one, then swaps it in through AddDiscount. The action discount, the
 * recommended-price discount and the buying-price margins are single entries of their type that
 * are added on demand, and each is removed again when Int32.MinValue is set. The action discount's
 * validity can be set from two dates or from a text range parsed by splitDates. The VAT rate is
 * resolved per active VAT country, and the storeroom and property-refinement collections are built
 * on first access and read in bulk when ExchangeAllMode is on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

using Quaretix.InShop.Misc.General;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc;

#pragma warning disable 1591

namespace Quaretix.InShop.BusinessLayer {
    public partial class Product : ISObjectBaseWithSetting, ISaveAsyncBusinessObject{

        #region Additional pays discounts
        /// <summary>
        /// Uzivatelsky prirustek. Primo upravuje konecnou cenu podporuje -/+
        /// Pokud je cena nastavena na Int32.MinValue, pak je sleva odstranena
        /// </summary>
        public double SettlingExtraPayValueWithVat {
            get {
                // Returns the negated gross value of SettlingExtraPay, so a stored ValueWithVat of
                // -50 reads as 50; Int32.MinValue is the "no surcharge" sentinel used by every
                // accessor in this region.
                return SettlingExtraPay != null ? -SettlingExtraPay.ValueWithVat : Int32.MinValue;
            }
            set {
                // Walks backwards so that RemoveAt does not shift the entries still to be checked;
                // every EXTRAPAY_1 entry is dropped, not just the first.
                if (value == Int32.MinValue) { // remove the discount
                    for (int i = ProductInDiscounts.Count - 1; i >= 0; i--) {
                        if (ProductInDiscounts[i].Discount.DiscountType == (int)EnumDiscountType.EXTRAPAY_1) {
                            ProductInDiscounts.RemoveAt(i);
                        }
                    }
                } else {
                    bool make_new = true;
                    // Surcharges are stored as negative discounts, so the incoming value is
                    // compared negated: setting 50 while -50 is stored skips creating a new
                    // object.
                    if (SettlingExtraPay != null && SettlingExtraPay.ValueWithVat == -value) make_new = false;    // bylo by to zbytecne - obj stejne existuje...

                    if (make_new) {
                        // A Discount already saved with the same type and gross value is reused,
                        // so repeated entry of the same amount does not create duplicate records.
                        Discount discount = FindDiscountByValueWithVat((int)EnumDiscountType.EXTRAPAY_1, -value);
                        if (discount == null) {
                            // A new discount is saved straight away, before it is attached to the
                            // product, so it has a database identity when AddDiscount links it.
                            discount = _BusinessCore.CreateDiscount();
                            discount.DiscountType = (short)EnumDiscountType.EXTRAPAY_1;
                            discount.ValueWithVat = -value;
                            discount.TextID = "Příplatek " + value.ToString();
                            discount.IsAbsolute = true;
                            discount.CustomerDiscount = true;
                            discount.Save();
                        }

                        // Re-enters this setter with the sentinel, which takes the removal branch
                        // and clears every EXTRAPAY_1 entry; the add below then leaves exactly one
                        // surcharge of this kind. The sentinel cannot reach this line again, so
                        // the recursion stops after one level.
                        SettlingExtraPayValueWithVat = Int32.MinValue;
                        this.AddDiscount(discount);
                    } else {
                        // The requested amount already matches the attached surcharge, so only the
                        // helper is called, with the type and the negated value.
                        this.removeDiscountsOfTypeExceptValueWithVat(EnumDiscountType.EXTRAPAY_1, -value);
                    }
                }
            }
        }

        internal Discount UserExtraPay1 {
            get {
                // Returns the first EXTRAPAY_3 entry in list order, or null when the product has
                // none.
                for (int i = 0; i < ProductInDiscounts.Count; i++) {
                    if (ProductInDiscounts[i].Discount.DiscountType == (int)EnumDiscountType.EXTRAPAY_3) {
                        return ProductInDiscounts[i].Discount;
                    }
                }
                return null;
            }
            set {
                SetExtraPay(value, EnumDiscountType.EXTRAPAY_3);
            }
        }
        /// <summary>
        /// Shared setter for the three slot properties: null removes every entry of the given type;
        /// otherwise the discount must already carry that type, or an ArgumentException is thrown
        /// before the list is touched. The old entries of the type are removed before AddDiscount,
        /// so the slot holds only the new discount.
        /// </summary>
        private void SetExtraPay(Discount value, EnumDiscountType discountType) {
            if (value == null) {
                for (int i = ProductInDiscounts.Count - 1; i >= 0; i--) {
                    if (ProductInDiscounts[i].Discount.DiscountType == (int)discountType) {
                        ProductInDiscounts.RemoveAt(i);
                    }
                }
            } else {
                if (value.DiscountType != (short)discountType) {
                    throw new ArgumentException("Invalid discount type");
                }
                if (UserExtraPay1 != null && UserExtraPay1.IDDiscount == value.IDDiscount) {    // uz je stejny...
                    return;
                }
                for (int i = ProductInDiscounts.Count - 1; i >= 0; i--) {
                    if (ProductInDiscounts[i].Discount.DiscountType == (int)discountType) {
                        ProductInDiscounts.RemoveAt(i);
                    }
                }
                AddDiscount(value);
            }
        }
        public double UserExtraPay1Percent {
            get {
                // For a percentage the stored Value is the percentage itself; Int32.MinValue means
                // the slot is empty.
                return UserExtraPay1 != null ? UserExtraPay1.Value : Int32.MinValue;
            }
            set {
                // Both the sentinel and 0 clear the slot, so a zero percent surcharge is never
                // stored.
                if (value == Int32.MinValue || value == 0) { // remove the discount
                    for (int i = ProductInDiscounts.Count - 1; i >= 0; i--) {
                        if (ProductInDiscounts[i].Discount.DiscountType == (int)EnumDiscountType.EXTRAPAY_3) {
                            ProductInDiscounts.RemoveAt(i);
                        }
                    }
                } else {
                    bool make_new = true;
                    // Percent and absolute setters for this slot compare against the same Value
                    // field, negated as elsewhere: setting 10 when -10 is stored keeps the
                    // existing object.
                    if (UserExtraPay1 != null && UserExtraPay1.Value == -value) make_new = false;    // bylo by to zbytecne - obj stejne existuje...

                    if (make_new) {
                        // Looks only among non-absolute discounts, so an absolute surcharge with
                        // the same number is not reused as a percentage.
                        Discount discount = FindDiscountByPercent((int)EnumDiscountType.EXTRAPAY_3, -value);
                        if (discount == null) {
                            discount = _BusinessCore.CreateDiscount();
                            discount.DiscountType = (short)EnumDiscountType.EXTRAPAY_3;
                            // Worked example: setting 10 creates a non-absolute discount with
                            // Value -10 and TextID "Příplatek 10 %".
                            discount.Value = -value;
                            discount.TextID = "Příplatek " + value.ToString() + " %";
                            discount.IsAbsolute = false;
                            discount.CustomerDiscount = true;
                            discount.Save();
                        }                        

                        // Uses the Value setter's removal branch to clear every EXTRAPAY_3 entry,
                        // whatever its kind, before the percentage discount is added.
                        UserExtraPay1Value = Int32.MinValue;
                        this.AddDiscount(discount);
                    } else {
                        // The same percentage is already attached, so only the helper is called,
                        // with the negated value.
                        this.removeDiscountsOfTypeExceptValue(EnumDiscountType.EXTRAPAY_3, -value);
                    }
                }
            }
        }
        public double UserExtraPay1Value {
            get {
                // Returns the stored Value as it is; the setter below stored it negated, so
                // setting 50 stores -50.
                return UserExtraPay1 != null ? UserExtraPay1.Value : Int32.MinValue;
            }
            set {
                // Unlike the percent setter, 0 is not treated as removal here; setting 0 stores an
                // absolute surcharge of 0.
                if (value == Int32.MinValue) { // remove the discount
                    for (int i = ProductInDiscounts.Count - 1; i >= 0; i--) {
                        if (ProductInDiscounts[i].Discount.DiscountType == (int)EnumDiscountType.EXTRAPAY_3) {
                            ProductInDiscounts.RemoveAt(i);
                        }
                    }
                } else {
                    bool make_new = true;
                    // Skips the lookup and creation when the attached EXTRAPAY_3 discount already
                    // holds the negated amount.
                    if (UserExtraPay1 != null && UserExtraPay1.Value == -value) make_new = false;    // bylo by to zbytecne - obj stejne existuje...

                    if (make_new) {
                        // Reuses an existing absolute EXTRAPAY_3 discount whose net Value equals
                        // the negated input.
                        Discount discount = FindDiscountByValue((int)EnumDiscountType.EXTRAPAY_3, -value);
                        if (discount == null) {
                            discount = _BusinessCore.CreateDiscount();
                            discount.DiscountType = (short)EnumDiscountType.EXTRAPAY_3;
                            discount.Value = -value;
                            // The text label carries the amount as entered (positive), while the
                            // Value field holds it negated.
                            discount.TextID = "Příplatek " + value.ToString();
                            discount.IsAbsolute = true;
                            discount.CustomerDiscount = true;
                            discount.Save();
                        }

                        // Recursive call with the sentinel, so the removal branch runs and the
                        // slot is empty before the add.
                        UserExtraPay1Value = Int32.MinValue;
                        this.AddDiscount(discount);
                    } else {
                        this.removeDiscountsOfTypeExceptValue(EnumDiscountType.EXTRAPAY_3, -value);
                    }
                }
            }
        }
        public double UserExtraPay1ValueWithVat {
            get {
                // The gross value is returned without negation here, unlike
                // SettlingExtraPayValueWithVat.
                return UserExtraPay1 != null ? UserExtraPay1.ValueWithVat : Int32.MinValue;
            }
            set {
                // Sentinel removes every EXTRAPAY_3 entry, including percent or net ones, because
                // the slot is keyed only by type.
                if (value == Int32.MinValue) { // remove the discount
                    for (int i = ProductInDiscounts.Count - 1; i >= 0; i--) {
                        if (ProductInDiscounts[i].Discount.DiscountType == (int)EnumDiscountType.EXTRAPAY_3) {
                            ProductInDiscounts.RemoveAt(i);
                        }
                    }
                } else {
                    bool make_new = true;
                    // Equality is tested on ValueWithVat only, so an attached discount with a
                    // matching gross value is kept even if its net Value differs.
                    if (UserExtraPay1 != null && UserExtraPay1.ValueWithVat == -value) make_new = false;    // bylo by to zbytecne - obj stejne existuje...

                    if (make_new) {
                        // Searches absolute EXTRAPAY_3 discounts by gross value; only ValueWithVat
                        // is filled on a newly created one.
                        Discount discount = FindDiscountByValueWithVat((int)EnumDiscountType.EXTRAPAY_3, -value);
                        if (discount == null) {
                            discount = _BusinessCore.CreateDiscount();
                            discount.DiscountType = (short)EnumDiscountType.EXTRAPAY_3;
                            discount.ValueWithVat = -value;
                            discount.TextID = "Příplatek " + value.ToString();
                            discount.IsAbsolute = true;
                            discount.CustomerDiscount = true;
                            discount.Save();
                        }

                        // Clears the slot through the removal branch before attaching the found or
                        // created discount.
                        UserExtraPay1ValueWithVat = Int32.MinValue;
                        this.AddDiscount(discount);
                    } else {
                        this.removeDiscountsOfTypeExceptValueWithVat(EnumDiscountType.EXTRAPAY_3, -value);
                    }
                }
            }
        }

        /// <summary>
        /// Second surcharge slot, identified by EXTRAPAY_4; the getter returns the first matching
        /// entry and the setter goes through SetExtraPay.
        /// </summary>
        internal Discount UserExtraPay2 {
            get {
                for (int i = 0; i < ProductInDiscounts.Count; i++) {
                    if (ProductInDiscounts[i].Discount.DiscountType == (int)EnumDiscountType.EXTRAPAY_4) {
                        return ProductInDiscounts[i].Discount;
                    }
                }
                return null;
            }
            set {
                SetExtraPay(value, EnumDiscountType.EXTRAPAY_4);
            }
        }
        /// <summary>
        /// Percentage view of the EXTRAPAY_4 slot; it reads and writes Value with the same negation
        /// and sentinel rules as the first slot.
        /// </summary>
        public double UserExtraPay2Percent {
            get {
                return UserExtraPay2 != null ? UserExtraPay2.Value : Int32.MinValue;
            }
            set {
                // Zero or the sentinel clears the slot.
                if (value == Int32.MinValue || value==0) { // remove the discount
                    for (int i = ProductInDiscounts.Count - 1; i >= 0; i--) {
                        if (ProductInDiscounts[i].Discount.DiscountType == (int)EnumDiscountType.EXTRAPAY_4) {
                            ProductInDiscounts.RemoveAt(i);
                        }
                    }
                } else {
                    bool make_new = true;
                    if (UserExtraPay2 != null && UserExtraPay2.Value == -value) make_new = false;    // bylo by to zbytecne - obj stejne existuje...

                    if (make_new) {
                        // Reuses a saved non-absolute EXTRAPAY_4 discount with the negated
                        // percentage, if there is one.
                        Discount discount = FindDiscountByPercent((int)EnumDiscountType.EXTRAPAY_4, -value);
                        if (discount == null) {
                            discount = _BusinessCore.CreateDiscount();
                            discount.DiscountType = (short)EnumDiscountType.EXTRAPAY_4;
                            discount.Value = -value;
                            discount.TextID = "Příplatek " + value.ToString() + " %";
                            discount.IsAbsolute = false;
                            discount.CustomerDiscount = true;
                            discount.Save();
                        }                        

                        // Clears all EXTRAPAY_4 entries through the Value setter's removal branch
                        // so the new discount is the only one of its type.
                        UserExtraPay2Value = Int32.MinValue;
                        this.AddDiscount(discount);
                    } else {
                        this.removeDiscountsOfTypeExceptValue(EnumDiscountType.EXTRAPAY_4, -value);
                    }
                }
            }
        }
        /// <summary>
        /// Net-amount view of the EXTRAPAY_4 slot; setting 30 stores Value -30 with TextID
        /// "Příplatek 30".
        /// </summary>
        public double UserExtraPay2Value {
            get {
                return UserExtraPay2 != null ? UserExtraPay2.Value : Int32.MinValue;
            }
            set {
                if (value == Int32.MinValue) { // remove the discount
                    for (int i = ProductInDiscounts.Count - 1; i >= 0; i--) {
                        if (ProductInDiscounts[i].Discount.DiscountType == (int)EnumDiscountType.EXTRAPAY_4) {
                            ProductInDiscounts.RemoveAt(i);
                        }
                    }
                } else {
                    bool make_new = true;
                    if (UserExtraPay2 != null && UserExtraPay2.Value == -value) make_new = false;    // bylo by to zbytecne - obj stejne existuje...

                    if (make_new) {
                        // Looks for an absolute EXTRAPAY_4 discount whose net Value matches the
                        // negated input before creating one.
                        Discount discount = FindDiscountByValue((int)EnumDiscountType.EXTRAPAY_4, -value);
                        if (discount == null) {
                            discount = _BusinessCore.CreateDiscount();                            
                            discount.DiscountType = (short)EnumDiscountType.EXTRAPAY_4;
                            discount.Value = -value;
                            discount.TextID = "Příplatek " + value.ToString();
                            discount.IsAbsolute = true;
                            discount.CustomerDiscount = true;
                            discount.Save();
                        }

                        // Removal by recursion keeps at most one EXTRAPAY_4 entry after the add.
                        UserExtraPay2Value = Int32.MinValue;
                        this.AddDiscount(discount);
                    } else {
                        this.removeDiscountsOfTypeExceptValue(EnumDiscountType.EXTRAPAY_4, -value);
                    }
                }
            }
        }
        /// <summary>
        /// Gross-amount view of the EXTRAPAY_4 slot; only ValueWithVat is read and written.
        /// </summary>
        public double UserExtraPay2ValueWithVat {
            get {
                return UserExtraPay2 != null ? UserExtraPay2.ValueWithVat : Int32.MinValue;
            }
            set {
                if (value == Int32.MinValue) { // remove the discount
                    for (int i = ProductInDiscounts.Count - 1; i >= 0; i--) {
                        if (ProductInDiscounts[i].Discount.DiscountType == (int)EnumDiscountType.EXTRAPAY_4) {
                            ProductInDiscounts.RemoveAt(i);
                        }
                    }
                } else {
                    bool make_new = true;
                    if (UserExtraPay2 != null && UserExtraPay2.ValueWithVat == -value) make_new = false;    // bylo by to zbytecne - obj stejne existuje...

                    if (make_new) {
                        // Reuses an absolute EXTRAPAY_4 discount with the same negated gross
                        // value.
                        Discount discount = FindDiscountByValueWithVat((int)EnumDiscountType.EXTRAPAY_4, -value);
                        if (discount == null) {
                            discount = _BusinessCore.CreateDiscount();
                            discount.DiscountType = (short)EnumDiscountType.EXTRAPAY_4;
                            discount.ValueWithVat = -value;
                            discount.TextID = "Příplatek " + value.ToString();
                            discount.IsAbsolute = true;
                            discount.CustomerDiscount = true;
                            discount.Save();
                        }

                        // Sentinel recursion empties the slot before attaching.
                        UserExtraPay2ValueWithVat = Int32.MinValue;
                        this.AddDiscount(discount);
                    } else {
                        this.removeDiscountsOfTypeExceptValueWithVat(EnumDiscountType.EXTRAPAY_4, -value);
                    }
                }
            }
        }

        /// <summary>
        /// Third surcharge slot, identified by EXTRAPAY_5, with the same lookup and setter pattern
        /// as the other two.
        /// </summary>
        internal Discount UserExtraPay3 {
            get {
                for (int i = 0; i < ProductInDiscounts.Count; i++) {
                    if (ProductInDiscounts[i].Discount.DiscountType == (int)EnumDiscountType.EXTRAPAY_5) {
                        return ProductInDiscounts[i].Discount;
                    }
                }
                return null;
            }
            set {
                SetExtraPay(value, EnumDiscountType.EXTRAPAY_5);
            }
        }
        /// <summary>
        /// Percentage view of the EXTRAPAY_5 slot.
        /// </summary>
        public double UserExtraPay3Percent {
            get {
                return UserExtraPay3 != null ? UserExtraPay3.Value : Int32.MinValue;
            }
            set {
                // Zero or the sentinel removes every EXTRAPAY_5 entry.
                if (value == Int32.MinValue || value == 0) { // remove the discount
                    for (int i = ProductInDiscounts.Count - 1; i >= 0; i--) {
                        if (ProductInDiscounts[i].Discount.DiscountType == (int)EnumDiscountType.EXTRAPAY_5) {
                            ProductInDiscounts.RemoveAt(i);
                        }
                    }
                } else {
                    bool make_new = true;
                    if (UserExtraPay3 != null && UserExtraPay3.Value == -value) make_new = false;    // bylo by to zbytecne - obj stejne existuje...

                    if (make_new) {
                        Discount discount = FindDiscountByPercent((int)EnumDiscountType.EXTRAPAY_5, -value);
                        if (discount == null) {
                            discount = _BusinessCore.CreateDiscount();
                            discount.DiscountType = (short)EnumDiscountType.EXTRAPAY_5;
                            discount.Value = -value;
                            discount.TextID = "Příplatek " + value.ToString() + " %";
                            discount.IsAbsolute = false;
                            discount.CustomerDiscount = true;
                            discount.Save();
                        }                        

                        // Clears the slot through the Value setter before the percentage discount
                        // is attached.
                        UserExtraPay3Value = Int32.MinValue;
                        this.AddDiscount(discount);
                    } else {
                        this.removeDiscountsOfTypeExceptValue(EnumDiscountType.EXTRAPAY_5, -value);
                    }
                }
            }
        }
        /// <summary>
        /// Net-amount view of the EXTRAPAY_5 slot; the stored Value is the negated input.
        /// </summary>
        public double UserExtraPay3Value {
            get {
                return UserExtraPay3 != null ? UserExtraPay3.Value : Int32.MinValue;
            }
            set {
                if (value == Int32.MinValue) { // remove the discount
                    for (int i = ProductInDiscounts.Count - 1; i >= 0; i--) {
                        if (ProductInDiscounts[i].Discount.DiscountType == (int)EnumDiscountType.EXTRAPAY_5) {
                            ProductInDiscounts.RemoveAt(i);
                        }
                    }
                } else {
                    bool make_new = true;
                    if (UserExtraPay3 != null && UserExtraPay3.Value == -value) make_new = false;    // bylo by to zbytecne - obj stejne existuje...

                    if (make_new) {
                        // Reuses an absolute EXTRAPAY_5 discount with the same negated net Value.
                        Discount discount = FindDiscountByValue((int)EnumDiscountType.EXTRAPAY_5, -value);
                        if (discount == null) {
                            discount = _BusinessCore.CreateDiscount();
                            discount.DiscountType = (short)EnumDiscountType.EXTRAPAY_5;
                            discount.Value = -value;
                            discount.TextID = "Příplatek " + value.ToString();
                            discount.IsAbsolute = true;
                            discount.CustomerDiscount = true;
                            discount.Save();
                        }

                        // Sentinel recursion removes existing EXTRAPAY_5 entries so the add leaves
                        // only one.
                        UserExtraPay3Value = Int32.MinValue;
                        this.AddDiscount(discount);
                    } else {
                        this.removeDiscountsOfTypeExceptValue(EnumDiscountType.EXTRAPAY_5, -value);
                    }
                }
            }
        }
        /// <summary>
        /// Gross-amount view of the EXTRAPAY_5 slot.
        /// </summary>
        public double UserExtraPay3ValueWithVat {
            get {
                return UserExtraPay3 != null ? UserExtraPay3.ValueWithVat : Int32.MinValue;
            }
            set {
                if (value == Int32.MinValue) { // remove the discount
                    for (int i = ProductInDiscounts.Count - 1; i >= 0; i--) {
                        if (ProductInDiscounts[i].Discount.DiscountType == (int)EnumDiscountType.EXTRAPAY_5) {
                            ProductInDiscounts.RemoveAt(i);
                        }
                    }
                } else {
                    bool make_new = true;
                    if (UserExtraPay3 != null && UserExtraPay3.ValueWithVat == -value) make_new = false;    // bylo by to zbytecne - obj stejne existuje...

                    if (make_new) {
                        // Searches by negated gross value among absolute EXTRAPAY_5 discounts.
                        Discount discount = FindDiscountByValueWithVat((int)EnumDiscountType.EXTRAPAY_5, -value);
                        if (discount == null) {
                            discount = _BusinessCore.CreateDiscount();
                            discount.DiscountType = (short)EnumDiscountType.EXTRAPAY_5;
                            discount.ValueWithVat = -value;
                            discount.TextID = "Příplatek " + value.ToString();
                            discount.IsAbsolute = true;
                            discount.CustomerDiscount = true;
                            discount.Save();
                        }

                        // Empties the slot before attaching the found or new discount.
                        UserExtraPay3ValueWithVat = Int32.MinValue;
                        this.AddDiscount(discount);
                    } else {
                        this.removeDiscountsOfTypeExceptValueWithVat(EnumDiscountType.EXTRAPAY_5, -value);
                    }
                }
            }
        }

        /// <summary>
        /// Finds absolute discount by value with tax (s DPH)
        /// </summary>
        /// <param name="discountType">Type of discount</param>
        /// <param name="value">Discount value</param>
        /// <returns>Discount or null</returns>
        public Discount FindDiscountByValueWithVat(int discountType, double value) {
            // The candidate list comes from GetExtraPayDiscounts for the requested type; the int
            // is cast to EnumDiscountType without any range check.
            DiscountCollection coll = _BusinessCore.GetExtraPayDiscounts((EnumDiscountType)discountType);
            // The type is also assigned to the returned collection before it is enumerated.
            coll.DiscountType = (EnumDiscountType)discountType;
            for (int i = 0; i < coll.Count; i++) {
                // The first absolute entry whose gross value is exactly equal wins; double
                // equality is exact, so values that differ only by rounding do not match.
                if (coll[i].IsAbsolute && coll[i].ValueWithVat == value) return coll[i];
            }
            return null;
        }

        /// <summary>
        /// Finds absolute discount by value without tax (bez DPH)
        /// </summary>
        /// <param name="discountType">Type of discount</param>
        /// <param name="value">Discount value</param>
        /// <returns>Discount or null</returns>
        public Discount FindDiscountByValue(int discountType, double value) {
            // Same source collection as the gross-value search; only the compared field differs.
            DiscountCollection coll = _BusinessCore.GetExtraPayDiscounts((EnumDiscountType)discountType);
            coll.DiscountType = (EnumDiscountType)discountType;
            for (int i = 0; i < coll.Count; i++) {
                // Matches on exact net Value among absolute discounts only, returning the first
                // hit or null.
                if (coll[i].IsAbsolute && coll[i].Value == value) return coll[i];
            }
            return null;
        }

        /// <summary>
        /// Finds percentual (non-absolute) discount by value
        /// </summary>
        /// <param name="discountType">Type of discount</param>
        /// <param name="value">Discount value</param>
        /// <returns>Discount or null</returns>
        public Discount FindDiscountByPercent(int discountType, double value) {
            // Unlike the absolute searches, builds a fresh DiscountCollection over
            // "DiscountSelect" and then assigns the type to it.
            DiscountCollection coll = new DiscountCollection(_BusinessCore, "DiscountSelect");
            coll.DiscountType = (EnumDiscountType)discountType;
            for (int i = 0; i < coll.Count; i++) {
                // Only non-absolute (percentage) discounts qualify, compared by exact Value.
                if (coll[i].IsAbsolute==false && coll[i].Value == value) return coll[i];
            }
            return null;
        }

        /// <summary>
        /// Finds discount by text code
        /// </summary>
        /// <param name="discountType">Type of the discount</param>
        /// <param name="code">Value to search</param>
        /// <returns>Found discount or null...</returns>
        public Discount FindExtraPayDiscountByCode(int discountType, string code) {
            // Candidates come from GetExtraPayDiscounts for the given type.
            DiscountCollection coll = _BusinessCore.GetExtraPayDiscounts((EnumDiscountType)discountType);
            coll.DiscountType = (EnumDiscountType)discountType;
            for (int i = 0; i < coll.Count; i++) {
                // Compares TextID to the code ignoring case through String.Compare with ignoreCase
                // true, and only among absolute discounts.
                if (coll[i].IsAbsolute && String.Compare(coll[i].TextID, code, true)==0) return coll[i];
            }
            return null;
        }

        /// <summary>
        /// Try to find discount or create new one
        /// </summary>
        /// <param name="discountType">Type of discount</param>
        /// <param name="code">Code of discount (Actually text ID of object)</param>
        /// <param name="value">Value of discount</param>
        /// <param name="isAbsolute">true/false</param>
        /// <returns>New OBJECT or FOUND (internal code)</returns>
        public Discount FindOrCreateExtraPayDiscountByCode(EnumDiscountType discountType, string code, double value, double valueWithVat, bool isAbsolute) {
            // The search is limited to the given type, and absolute and percentage discounts are
            // told apart by isAbsolute.
            DiscountCollection coll = _BusinessCore.GetExtraPayDiscounts(discountType);
            Discount disc = null;
            for (int i = 0; i < coll.Count; i++) {
                // First case-insensitive TextID match with the same absolute flag ends the search.
                if (coll[i].IsAbsolute == isAbsolute && String.Compare(coll[i].TextID, code, true) == 0) {
                    disc = coll[i];
                    break;
                }
            }
            // A discount is created only when at least one of the two values is above the
            // Int32.MinValue sentinel; with both at the sentinel and no match, null is returned.
            if (disc == null && (value > Int32.MinValue || valueWithVat > Int32.MinValue)) { // create new
                Discount newDisc = _BusinessCore.CreateDiscount();
                newDisc.TextID = code;
                newDisc.DiscountType = (short)discountType;
                newDisc.IsAbsolute = isAbsolute;
                newDisc.Value = value;
                newDisc.ValueWithVat = valueWithVat;
                newDisc.Save();
                // The saved discount is appended to the collection returned by
                // GetExtraPayDiscounts, as well as returned.
                coll.Add(newDisc);
                return newDisc;
            } else {
                return disc;
            }
        }

        #endregion

        /// <summary>
        /// Určuje dobu trvání akce. Operace se provádějí nad ActionDiscount.
        /// Pokud není k dispozici pak využívá dané operace pak jsou akce přiřazeny automaticky.
        /// Pro nastavení infinity lze použít Quaretix.InShop.DatabaseLayer.DBEngine.DATETIME_NULL_VALUE
        /// </summary>
        public DateTime ActionDiscountValidFrom {
            get {
                // Reading ActionDiscount first lets its getter fill _ActionDiscount before the
                // field is used; with no action discount the null date sentinel is returned.
                if (ActionDiscount != null) return _ActionDiscount.ValidSince; else return Quaretix.InShop.DatabaseLayer.DBEngine.DATETIME_NULL_VALUE;
            }
            set {
                // An action discount is created only for a real date; assigning the sentinel to a
                // product with none leaves it without one.
                if (ActionDiscount == null && value != Quaretix.InShop.DatabaseLayer.DBEngine.DATETIME_NULL_VALUE) _ActionDiscount = AddActionDiscount();
                if (_ActionDiscount != null) _ActionDiscount.ValidSince = value;
            }
        }
        public DateTime ActionDiscountValidTo {
            get {
                if (ActionDiscount != null) return _ActionDiscount.ValidThru; else return Quaretix.InShop.DatabaseLayer.DBEngine.DATETIME_NULL_VALUE;
            }
            set {
                // Same creation rule as ValidFrom, so either bound alone can bring the action
                // discount into existence.
                if (ActionDiscount == null && value != Quaretix.InShop.DatabaseLayer.DBEngine.DATETIME_NULL_VALUE) _ActionDiscount = AddActionDiscount();
                if (_ActionDiscount != null) {
                    DateTime converted = value;
                    // A midnight value is taken as a whole day: adding 24 hours minus one second
                    // turns it into 23:59:59 of the same day, so the end day is included. Values
                    // with a time part and the sentinel are stored unchanged.
                    if (value.Date==value && value != Quaretix.InShop.DatabaseLayer.DBEngine.DATETIME_NULL_VALUE) { // Date part without time part (set max date value for selected data)
                        converted = converted.AddHours(24).AddSeconds(-1);
                    }
                    _ActionDiscount.ValidThru = converted;
                }
            }
        }

        /// <summary>
        /// Vraci/nastavuje slevu k akci z (text). Na pozici Od se nastavi minimalni datum a na do maximalni. 
        /// Priprustne formaty jsou
        /// [od]_-_[do]
        /// [od]_–_[do]
        /// [od]_—_[do]
        /// [od]-[do]
        /// -1.1.2012 - odpoledne zrejme argh.
        /// </summary>
        public string ActionDiscountValidity {
            get {
                if (ActionDiscount != null) {
                    StringBuilder buffer = new StringBuilder();
                    // The start is shown only when it is today or later; a start already in the
                    // past is left out of the text.
                    if (_ActionDiscount.ValidSince >= DateTime.Today) {
                        buffer.Append(_ActionDiscount.ValidSince.ToString());
                        buffer.Append(" —");
                    }
                    // The end is appended only when it is later than the null sentinel, separated
                    // by a space from any " —" already written; both parts use DateTime.ToString
                    // in the current culture, and the result can be an empty string.
                    if (_ActionDiscount.ValidThru > Quaretix.InShop.DatabaseLayer.DBEngine.DATETIME_NULL_VALUE) {
                        if (buffer.Length > 0) buffer.Append(" ");
                        buffer.Append(_ActionDiscount.ValidThru.ToString());
                    }
                    return buffer.ToString();
                } else return null;
            }
            set {
                DateTime dateFrom = Quaretix.InShop.DatabaseLayer.DBEngine.DATETIME_NULL_VALUE, dateTo = Quaretix.InShop.DatabaseLayer.DBEngine.DATETIME_NULL_VALUE;

                // Trimming first means whitespace-only input falls into the empty case, which
                // clears both bounds to the sentinel.
                if (value != null ) value = value.Trim();
                if (!string.IsNullOrEmpty(value)) {
                    // Any parsing error is rethrown as a FormatException naming the input, with
                    // the original exception kept as the inner one.
                    try {
                        var dates = splitDates(value);
                        dateFrom = dates.Item1;
                        dateTo = dates.Item2;
                    }
                    catch (Exception e) {
                        throw new FormatException(string.Format("Error parsing ActionDiscountValid since-thru value: {0}", value), e);
                    }
                }                
                // From is assigned before To; if From creates the action discount, To then writes
                // into that same object.
                ActionDiscountValidFrom = dateFrom;
                ActionDiscountValidTo = dateTo;
            }
        }

        /// <summary>
        /// Přijme datový formát jednoho z následujících tvarů pro interval platnosti (od-do)
        /// 
        /// [od]_-_[do]
        /// [od]_–_[do]
        /// [od]_—_[do]
        /// [od]-[do]
        /// -1.1.2012 - odpoledne zrejme argh.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private Tuple<DateTime, DateTime> splitDates(string text) {
            // Both bounds start at the null sentinel, which is what a side missing from the text
            // keeps.
            DateTime dateFrom = DBEngine.DATETIME_NULL_VALUE;
            DateTime dateTo = DBEngine.DATETIME_NULL_VALUE;
            string textFrom = string.Empty;
            string textTo = string.Empty;

            int splitIndex = -1;

            // A lone dash of any of the three kinds means an open range on both sides.
            if (text == "-" || text == "–" || text=="—") {
                return new Tuple<DateTime, DateTime>(dateFrom, dateTo);
            }

            // An en or em dash takes priority over a hyphen and splits at its first occurrence, so
            // hyphens inside the dates do not interfere.
            int indexOfDash = text.IndexOfAny(new char[] { '–', '—' });
            if (indexOfDash >= 0) {
                splitIndex = indexOfDash;
            } else {
                int indexOfNormal = text.IndexOf('-');

                // A leading hyphen gives only an end date; text must be non-empty here, as the
                // ActionDiscountValidity setter guarantees.
                if (indexOfNormal == 0) {
                    splitIndex = 0;
                }
                else if (text[text.Length - 1] == '-') {
                    splitIndex = text.Length - 1;
                } else {
                    // The hyphen count then decides the split: none means the whole text is the
                    // end date.
                    int num_spliters = StringUtils.GetCharCount(text, '-');
                    if (num_spliters == 0) {
                        textTo = text;
                        dateTo = StaticFunctions.ConvertToDateTime(textTo, dateTo);
                        return new Tuple<DateTime, DateTime>(dateFrom, dateTo);
                    } else if (num_spliters == 1) {
                        // One hyphen is the separator: "X - Y" has it at index 2, giving "X" as
                        // the start text and " Y" as the end text.
                        splitIndex = indexOfNormal;
                    } else if (num_spliters == 2) {
                        // Two hyphens are read as a single date with no split, and the whole text
                        // becomes the end date.
                        textTo = text;
                        dateTo = StaticFunctions.ConvertToDateTime(textTo, dateTo);
                        return new Tuple<DateTime, DateTime>(dateFrom, dateTo);
                    } else {
                        // Three or more hyphens take the split position from
                        // StringUtils.GetNCharPosition with 3 and 0.
                        splitIndex = StringUtils.GetNCharPosition(text, '-', 3, 0);
                    }
                }
            }

            if (splitIndex >= 0) {
                // Only the start text is trimmed here; an empty side stays string.Empty.
                if (splitIndex > 0) textFrom = text.Substring(0, splitIndex).Trim();
                // A split at the last character leaves the end text empty, so the end stays at the
                // sentinel unless the conversion decides otherwise.
                if (splitIndex < text.Length - 1) textTo = text.Substring(splitIndex + 1);

                // Each side goes through StaticFunctions.ConvertToDateTime with the sentinel
                // passed as the second argument.
                dateFrom = StaticFunctions.ConvertToDateTime(textFrom, dateFrom);
                dateTo = StaticFunctions.ConvertToDateTime(textTo, dateTo);
            }

            return new Tuple<DateTime, DateTime>(dateFrom, dateTo);
        }

        /// <summary>
        /// Přidá akční cenu pro produkt. Pokud akční cena již existuje pak vrací tuto cenu tzn. že akční cena je 
        /// pro daný produkt unikátní. Pokud nebyla nalezena pak je vytvořena tato akční cena je přiřazena a je vrácena.
        /// </summary>
        /// <returns></returns>
        public Discount AddActionDiscount() {
            // Reuses the product's existing action discount, so there is at most one per product.
            Discount actionDiscount = ProductInDiscounts.FindActionDiscount();
            if (actionDiscount == null) {
                actionDiscount = new Discount(_BusinessCore);
                actionDiscount.DiscountType = (int)EnumDiscountType.ACTION;
                AddDiscount(actionDiscount);
            }
            // The cache field is updated in both cases, which the ValidFrom and ValidTo setters
            // rely on right after calling this.
            _ActionDiscount = actionDiscount;
            return actionDiscount;
        }

        /// <summary>
        /// Nazatvuje sazbu DPH produktu podle pevne zadane sazby.
        /// </summary>
        public double VatRateValue {
            get {
                // Int32.MinValue is returned when the product has no VATRate or no rate for the
                // active VAT country.
                double vat_rate_value = Int32.MinValue;
                Country country = _BusinessCore.PriceModule.ActiveVatCountry;

                // The active VAT country is fetched before this check, but its IDCountry is read
                // only when a VATRate is set.
                if (VATRate != null) {
                    CountryVATRate sum = VATRate.CountryVATRates.FindValueByCountry(country.IDCountry);

                    if (sum != null) vat_rate_value = sum.Rate;
                }
                return vat_rate_value;
            }
            set {
                // The sentinel is ignored, so the rate cannot be cleared through this setter.
                if (value != Int32.MinValue) {
                    // Compares against the current rate for the active country, so setting the
                    // same rate does no database work.
                    if (VatRateValue != value) {
                        SqlParameter[] param_vat = new SqlParameter[2];
                        param_vat[0] = new SqlParameter("@Rate", value);
                        param_vat[1] = new SqlParameter("@Country", _BusinessCore.PriceModule.ActiveVatCountry.IDCountry);

                        // The stored procedure sp_Exist_VatRate receives the rate and country ID
                        // and returns a scalar.
                        object current_vat = _BusinessCore.DBEngineMod.ExecuteScalar("sp_Exist_VatRate", System.Data.CommandType.StoredProcedure, "sp_Exist_VatRate", param_vat);

                        // A null scalar means no rate exists yet: a new VATRate with a country
                        // rate is saved and assigned; for example 21 gets the description "21 %".
                        if (current_vat == null) {
                            VATRate rate_new = new VATRate(_BusinessCore);
                            rate_new.Description = value.ToString() + " %";
                            CountryVATRate sum_new = rate_new.AddVatRateForCountry(_BusinessCore.PriceModule.ActiveVatCountry);
                            sum_new.Rate = value;
                            rate_new.Save();
                            this.VATRate = rate_new;
                        } else {
                            // Otherwise the scalar is converted to int and assigned as the
                            // product's rate ID.
                            IDVATRate = Convert.ToInt32(current_vat);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Přidá slevu k produktu. Pokud již produkt tuto slevu obsahuje, vrací existující položku.
        /// </summary> 
        internal ProductInDiscount AddDiscount(Discount inDiscount) {
            // add record to DiscountToCustomer table
            inDiscount.AddDiscountToCustomer();

            // pokud se uz jednou nachazi, vracim existujici
            for (int i = 0; i < ProductInDiscounts.Count; i++) {
                // AddDiscountToCustomer has already run at this point, even when an equal discount
                // is found and returned here.
                if (inDiscount.Compare(ProductInDiscounts[i].Discount)) return ProductInDiscounts[i];
            }

            // New link entries are appended at the end of ProductInDiscounts, so the first-match
            // getters above see older entries first.
            ProductInDiscount item_for_discount = new ProductInDiscount(_BusinessCore, this, inDiscount, true);
            ProductInDiscounts.Add(item_for_discount);
            
            return item_for_discount;
        }

        /// <summary>
        /// Odebere akční cenu daného produktu.
        /// </summary>
        public void RemoveActionDiscount() {
            // Looks up the link entry rather than the Discount, because removal is done by the
            // entry's CollectionIndex.
            ProductInDiscount actionDiscount = ProductInDiscounts.FindActionProductDiscount();
            if (actionDiscount != null) {
                // The cached _ActionDiscount is cleared only when an entry was actually removed.
                ProductInDiscounts.Remove(actionDiscount.CollectionIndex);
                _ActionDiscount = null;
            }

        }

        /// <summary>
        /// Nalezne slevu pro cenu doporuceneho prodejce.
        /// </summary>
        public Discount DiscountToRecommendedPrice {
            get {
                return ProductInDiscounts.FindDiscount(EnumDiscountType.MARGINTORECOMMENDEDPRICE);
            }
        }
        /// <summary>
        /// Nastavuje / vraci slevu dor doporuceneho prodejce. Pokud sleva neexistuje pak vraci null
        /// Pokud sleva existuje je nastavena na hodnotu hodnota, pokud je hodnota Int32.MinValue je sleva automaticky odstranena
        /// </summary>
        public double DiscountToRecommendedPriceValue {
            get {
                if (DiscountToRecommendedPrice != null) return DiscountToRecommendedPrice.Value; else return Int32.MinValue;
            }
            set {
                // With no discount yet, any non-sentinel value adds one and sets its Value;
                // setting the sentinel when none exists does nothing.
                if( DiscountToRecommendedPrice == null){
                    if (value != Int32.MinValue) {
                        Discount discount = AddDiscountToRecommendedPrice();
                        discount.Value = value;
                    }
                } else {
                    // On an existing discount, the sentinel removes it and any other value
                    // overwrites its Value.
                    if (value == Int32.MinValue) {
                        RemoveDiscountToRecommendedPrice();
                    } else DiscountToRecommendedPrice.Value = value;
                }
            }
        }

        /// <summary>
        /// Přidá sleva pro cenu doporucaneho prodejce
        /// </summary>
        public Discount AddDiscountToRecommendedPrice() {
            // Returns the existing recommended-price discount if present, so at most one is
            // attached.
            Discount discount = ProductInDiscounts.FindDiscount(EnumDiscountType.MARGINTORECOMMENDEDPRICE);
            if (discount == null) {
                discount = new Discount(_BusinessCore);
                discount.DiscountType = (int)EnumDiscountType.MARGINTORECOMMENDEDPRICE;
                AddDiscount(discount);
            }
            return discount;
        }

        /// <summary>
        /// Odebere slevu doporuceneho prodejce.
        /// </summary>
        public void RemoveDiscountToRecommendedPrice() {
            // An index of -1 means not found, and nothing is removed.
            int index = ProductInDiscounts.FindProductDiscountIndex(EnumDiscountType.MARGINTORECOMMENDEDPRICE);
            if (index > -1) {
                ProductInDiscounts.Remove(index);
            }
        }

        /// <summary>
        /// Nalezne marzi k nakupni cene
        /// </summary>
        public Discount MarginToBuyingPrice {
            get {
                return ProductInDiscounts.FindDiscount(EnumDiscountType.MARGINTOBUYINGPRICE);
            }
        }
        /// <summary>
        /// Nastaveni/vraceni hodnoty procentualni marze k nakupni cene
        /// </summary>
        public double MarginToBuyingPriceValue {
            get {
                if (MarginToBuyingPrice != null) return MarginToBuyingPrice.Value; else return Int32.MinValue;
            }
            set {
                // Same add, set and remove rules as DiscountToRecommendedPriceValue, applied to
                // the buying-price margin.
                if (MarginToBuyingPrice == null) {
                    if (value != Int32.MinValue) {
                        Discount discount = AddMarginToBuyingPrice();
                        discount.Value = value;
                    }
                } else {
                    if (value == Int32.MinValue) {
                        RemoveMarginToToBuyingPrice();
                    } else MarginToBuyingPrice.Value = value;
                }
            }
        }
        /// <summary>
        /// Prida procentualni marz nakupni cene
        /// </summary>
        public Discount AddMarginToBuyingPrice() {
            // Adds a MARGINTOBUYINGPRICE discount only when none is attached.
            Discount discount = ProductInDiscounts.FindDiscount(EnumDiscountType.MARGINTOBUYINGPRICE);
            if (discount == null) {
                discount = new Discount(_BusinessCore);
                discount.DiscountType = (int)EnumDiscountType.MARGINTOBUYINGPRICE;
                AddDiscount(discount);
            }
            return discount;
        }
        /// <summary>
        /// Odstrani procentualni marz nakupni cene
        /// </summary>
        public void RemoveMarginToToBuyingPrice() {
            // Removes the margin entry by its index when one exists.
            int index = ProductInDiscounts.FindProductDiscountIndex(EnumDiscountType.MARGINTOBUYINGPRICE);
            if (index > -1) {
                ProductInDiscounts.Remove(index);
            }
        }

        /// <summary>
        /// Vraci minimalni marzi k nakupni cene.
        /// </summary>
        public Discount MinimalMarginToBuyingPrice {
            get {
                return ProductInDiscounts.FindDiscount(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
            }
        }

        /// <summary>
        /// Prida minimalni marzi k nakupni cene, pokud jiz neexistuje.
        /// </summary>
        public Discount AddMinimalMarginToBuyingPrice() {
            // Adds a MINIMALMARGINTOBUYINGPRICE discount only when none is attached.
            Discount discount = ProductInDiscounts.FindDiscount(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
            if (discount == null) {
                discount = new Discount(_BusinessCore);
                discount.DiscountType = (int)EnumDiscountType.MINIMALMARGINTOBUYINGPRICE;
                AddDiscount(discount);
            }
            return discount;
        }
        /// <summary>
        /// Odebere minimalni marzi k nakupni cene, pokud existuje.
        /// </summary>
        public void RemoveMinimalMarginToToBuyingPrice() {
            // Removes the minimal-margin entry by its index when one exists.
            int index = ProductInDiscounts.FindProductDiscountIndex(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
            if (index > -1) {
                ProductInDiscounts.Remove(index);
            }
        }
        public bool ProductInStoreroomsFromAllItemsDisabled {
            get {
                return _ProductInStoreroomsFromAllItemsDisabled;
            }
            set {
                _ProductInStoreroomsFromAllItemsDisabled = value;
                // Turning the flag on discards a manually filled cached collection, so the next
                // ProductInStorerooms read rebuilds it without the bulk read; turning it off
                // leaves the cache as it is.
                if (value && _ProductInStorerooms != null && _ProductInStorerooms.ManuallyFilled) _ProductInStorerooms = null;
            }
        }

        /// <summary>
        /// Informace o produktu v sladu
        /// </summary>
        [ExchangeAttrs(false, "Product")]
        public ProductInStoreroomCollection ProductInStorerooms {
            get {
                // The collection is built once and cached; the bulk read runs only in
                // ExchangeAllMode and only when the flag above is off.
                if (_ProductInStorerooms == null) {
                    _ProductInStorerooms = new ProductInStoreroomCollection(_BusinessCore, "ProductInStorerooms", this);
                    //data from ExchangeAllMode are used for detail output and for BackOffice edit
                    //do not use data for business processes!
                    if (_BusinessCore.ExchangeAllMode && !ProductInStoreroomsFromAllItemsDisabled) _ProductInStorerooms.ReadFromAllItems();
                }
                return _ProductInStorerooms;
            }
            set {
                _ProductInStorerooms = value;
            }
        }
        /// <summary>
        /// Bez načtení kolekce části produktu
        /// </summary>
        public ProductInStoreroomCollection getProductInStorerooms(){
            // Returns a new, uncached collection on each call and leaves _ProductInStorerooms
            // untouched.
            return new ProductInStoreroomCollection(_BusinessCore, "ProductInStorerooms", this);
        }

        private void EnsureAmountInStoreroomAccessor() {
            // Creates the accessor once and keeps it for the product's lifetime.
            if (_amountInStoreroomAccessor == null) _amountInStoreroomAccessor = new AmountInStoreroomAccessor(_BusinessCore, this);
        }

        /// <summary>
        /// Přístup k množství produktu na skladech
        /// </summary>
        public AmountInStoreroomAccessor AmountInStoreroom {
            get {
                EnsureAmountInStoreroomAccessor();
                return _amountInStoreroomAccessor;
            }
        }

        /// <summary>
        /// Upřesnění vlastností produktu
        /// </summary>
        [ExchangeAttrs(false, "Product")]
        public ProductPropertyRefinementCollection ProductPropertyRefinements {
            get {
                if (_ProductPropertyRefinements == null) {
                    _ProductPropertyRefinements = new ProductPropertyRefinementCollection(_BusinessCore, "ProductPropertyRefinements", this);
                    //data from ExchangeAllMode are used for detail output and for BackOffice edit
                    //do not use data for business processes!
                    if (_BusinessCore.ExchangeAllMode) _ProductPropertyRefinements.ReadFromAllItems();
                }
                return _ProductPropertyRefinements;
            }
            set {
                _ProductPropertyRefinements = value;
            }
        }

        public async Task LoadProductPropertyRefinementsAsync() {
            // Does nothing if the collection already exists, including one created by the
            // synchronous getter.
            if (_ProductPropertyRefinements == null) {
                _ProductPropertyRefinements = new ProductPropertyRefinementCollection(_BusinessCore, "ProductPropertyRefinements", this);
                // Loads with ReadItemsAsync rather than ReadFromAllItems, independent of
                // ExchangeAllMode.
                await _ProductPropertyRefinements.ReadItemsAsync();
            }
        }

        /// <summary>
        /// obdoba ProductPropertyRefinements - ale předfiltrované pouze na selactable=0
        /// </summary>
        [ExchangeAttrs(false, "Product")]
        [DefaultPropertyValue(PropertyName = "Selectable", Value = false)]
        public ProductPropertyRefinementCollection ProductParameters {
            get {
                if (_ProductParameters == null) {
                    // Uses the same "ProductPropertyRefinements" source as
                    // ProductPropertyRefinements but keeps a separate cached instance.
                    _ProductParameters = new ProductPropertyRefinementCollection(_BusinessCore, "ProductPropertyRefinements", this);
                    // Restricted to the current language and to non-selectable entries before any
                    // read.
                    _ProductParameters.DynamicSql.ForCurrentLang = true;
                    _ProductParameters.Selectable = false;
                    //data from ExchangeAllMode are used for detail output and for BackOffice edit
                    //do not use data for business processes!
                    if (_BusinessCore.ExchangeAllMode) _ProductParameters.ReadFromAllItems(false);
                }
                return _ProductParameters;
            }
            set {
                _ProductParameters = value;
            }
        }



        /// <summary>
        /// Kolekce neselectable parametru variabilniho produktu
        /// </summary>
        [ExchangeAttrs(false, "Product")]
        public GroupVariablePropertyCollection GroupVariableParameters {
            get {
                if (_GroupVariableParameters == null) {
                    _GroupVariableParameters = new GroupVariablePropertyCollection(_BusinessCore, "GroupVariablePropertyCollection", this);
                    // The Selectable column is looked up through the configured constraint and
                    // filtered to 0; this property has no setter and performs no bulk read.
                    WhereFilterValue selectableFilter = _GroupVariableParameters.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Selectable"));
                    selectableFilter.Value = 0;
                    selectableFilter.CompareOperator = EnumCompareOperator.Equal;
                }
                return _GroupVariableParameters;
            }

        }


        /// <summary>
        /// Kolekce selectable parametru
        /// </summary>
        [ExchangeAttrs(false, "Product")]
        [DefaultPropertyValue(PropertyName = "Selectable", Value = true)]
        public ProductPropertyRefinementCollection SelectableProps {
            get {
                if (_SelectableProps == null) {
                    // Separate cached instance over the same source, limited to selectable entries
                    // and bulk-read with true in ExchangeAllMode.
                    _SelectableProps = new ProductPropertyRefinementCollection(_BusinessCore, "ProductPropertyRefinements", this);
                    _SelectableProps.Selectable = true;
                    //data from ExchangeAllMode are used for detail output and for BackOffice edit
                    //do not use data for business processes!
                    if (_BusinessCore.ExchangeAllMode) _SelectableProps.ReadFromAllItems(true);
                }
                return _SelectableProps;
            }
            set {
                _SelectableProps = value;
            }
        }

    }
}
#pragma warning restore 1591
