/*
 * Holds the settings for buying products with points and turns a money price into a price in
 * points. Load first calls setDefault and then reads each value from the named subsection of a
 * global settings section; the current default is the fallback for any missing or unreadable
 * entry. Save creates that subsection if it does not exist and writes every setting back, with
 * enums stored as their names. getCanBuyProduct decides whether a product is eligible from its own
 * flags, ItemsRange and SelectedDepartment. getPriceInPointsForPrice scales the price by
 * RateMultiple / Rate, optionally rounds the result with RoundType and then applies
 * MinPriceInPoints.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Modules.PriceModule;
using EnumRoundType = Quaretix.InShop.Modules.PriceModule.CalcPrice.EnumRoundType;

namespace Quaretix.InShop.BusinessLayer.Loyalty
{
    /// <summary>
    /// Rules for buying products with points and for turning a price into a price in points.
    /// </summary>
    public class BuyingForPointsSetting
    {
        /// <summary>
        /// Chooses which products may be bought with points; getCanBuyProduct maps each value to
        /// the per-product CanBuyForPoints values it accepts.
        /// </summary>
        public enum BuyingItemsRangeEnum { AllItems, OnlyMarkedItems, InSelectedDepartment }
        /// <summary>
        /// Stored, loaded and copied with the other settings, but none of the methods here read it.
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// When true, getCanBuyProduct(Product) rejects any product whose PriceInPoints is unset.
        /// </summary>
        public bool OnlyItemsWithPriceInPoints { get; set; }
        public BuyingItemsRangeEnum ItemsRange { get; set; }
        /// <summary>
        /// A plain field, not a property; it is used only when ItemsRange is InSelectedDepartment.
        /// </summary>
        public string SelectedDepartment;
        /// <summary>
        /// Divisor of the conversion: points = RateMultiple * price / Rate, so with the default
        /// Rate 10 and RateMultiple 1 every 10 of price is one point.
        /// </summary>
        public double Rate { get; set; }
        public bool PriceRoundingEnabled { get; set; }
        /// <summary>
        /// Multiplies the raw points and is also the step that rounding uses. A value of 0 becomes
        /// step 1 for rounding, but it still makes the points 0.
        /// </summary>
        public double RateMultiple { get; set; }
        public EnumRoundType RoundType { get; set; }

        /// <summary>
        /// Only stored, loaded, saved and copied here; the conversion in this class takes the price
        /// exactly as passed.
        /// </summary>
        public bool FromPriceWithVat { get; set; }

        

        //new
        public bool PriceInPointsCalculateFromCataloguePrice { get; set; }
        /// <summary>
        /// Applied last in getPriceInPointsForPrice, after rounding; the default 0 leaves the
        /// result unchanged.
        /// </summary>
        public double MinPriceInPoints { get; set; }
        /// <summary>
        /// Enabled buy and view product marked as SaleForbidden.
        /// </summary>
        public bool SaleForbiddenEnabled { get; set; }
        public bool ShowHiddenCatalogueItems { get; set; }
        //end new



        
        internal void setDefault()
        {
            Enabled = true;
            OnlyItemsWithPriceInPoints = false;
            // With this default, only products whose own setting is ENABLED are buyable until the
            // range is changed.
            ItemsRange = BuyingItemsRangeEnum.OnlyMarkedItems;
            SelectedDepartment = string.Empty;
            Rate = 10;
            PriceRoundingEnabled = true;
            RateMultiple = 1;
            FromPriceWithVat = true;

            //new
            PriceInPointsCalculateFromCataloguePrice = true;
            // CEILING here, unlike FLOOR for gaining points, so a price in points is rounded up.
            RoundType = EnumRoundType.CEILING;
            MinPriceInPoints = 0;
            SaleForbiddenEnabled = false;
            ShowHiddenCatalogueItems = true;
            //end new
        }

        /// <summary>
        /// Because every read passes the current value both to GetSettValue and as the conversion
        /// fallback, an entry that cannot be read keeps the default set just before.
        /// </summary>
        internal void Load(GlobalSettSection section, string subSectionName)
        {
            setDefault();
            GlobalSettSubSection subsection = section.FindSubSection(subSectionName);
            if (subsection != null)
            {
                Enabled = Functions.asBool(subsection.GetSettValue("Enabled", Enabled), Enabled);
                OnlyItemsWithPriceInPoints = Functions.asBool(subsection.GetSettValue("OnlyItemsWithPriceInPoints", OnlyItemsWithPriceInPoints), OnlyItemsWithPriceInPoints);
                // Read back from the enum name that Save writes, so renaming a
                // BuyingItemsRangeEnum member stops older stored values from matching.
                ItemsRange = Functions.asEnum<BuyingItemsRangeEnum>(subsection.GetSettValue("ItemsRange", ItemsRange), ItemsRange);
                var vSelectedDepartment = subsection.GetSettValue("SelectedDepartment", SelectedDepartment);
                // Null keeps the empty default; any other value is stored through ToString.
                if (vSelectedDepartment != null) SelectedDepartment = vSelectedDepartment.ToString();
                Rate = Functions.asDouble(subsection.GetSettValue("Rate", Rate), Rate);
                PriceRoundingEnabled = Functions.asBool(subsection.GetSettValue("PriceRoundingEnabled", PriceRoundingEnabled), PriceRoundingEnabled);
                RateMultiple = Functions.asDouble(subsection.GetSettValue("RateMultiple", RateMultiple), RateMultiple);
                FromPriceWithVat = Functions.asBool(subsection.GetSettValue("FromPriceWithVat", FromPriceWithVat), FromPriceWithVat);
                SaleForbiddenEnabled = Functions.asBool(subsection.GetSettValue("SaleForbiddenEnabled", SaleForbiddenEnabled), SaleForbiddenEnabled);
                ShowHiddenCatalogueItems = Functions.asBool(subsection.GetSettValue("ShowHiddenCatalogueItems", ShowHiddenCatalogueItems), ShowHiddenCatalogueItems);

                PriceInPointsCalculateFromCataloguePrice = Functions.asBool(subsection.GetSettValue("PriceInPointsCalculateFromCataloguePrice", PriceInPointsCalculateFromCataloguePrice), PriceInPointsCalculateFromCataloguePrice);
                RoundType = Functions.asEnum<EnumRoundType>(subsection.GetSettValue("RoundType", RoundType), RoundType);
                MinPriceInPoints = Functions.asDouble(subsection.GetSettValue("MinPriceInPoints", MinPriceInPoints), MinPriceInPoints);
            }
        }
        /// <summary>
        /// On the first save the subsection is created, coded with subSectionName and saved
        /// together with its section. Only after that are the values written into it.
        /// </summary>
        internal void Save(GlobalSettSection section, string subSectionName)
        {
            var subsection = section.FindSubSection(subSectionName);
            if (subsection == null)
            {
                section.PrepareForUpdate();
                subsection = section.AddNewSubSection();
                subsection.SubSectionCode = subSectionName;
                subsection.Save();
                section.Save();
            }
            subsection.PrepareForUpdate();
            subsection.SettGlobalValue("Enabled", Enabled, true);
            subsection.SettGlobalValue("OnlyItemsWithPriceInPoints", OnlyItemsWithPriceInPoints, true);
            // Enums are written as names, which matches what Load passes to asEnum.
            subsection.SettGlobalValue("ItemsRange", ItemsRange.ToString(), true);
            subsection.SettGlobalValue("SelectedDepartment", SelectedDepartment, true);
            subsection.SettGlobalValue("Rate", Rate, true);
            subsection.SettGlobalValue("PriceRoundingEnabled", PriceRoundingEnabled, true);
            subsection.SettGlobalValue("RateMultiple", RateMultiple, true);
            subsection.SettGlobalValue("FromPriceWithVat", FromPriceWithVat, true);

            subsection.SettGlobalValue("PriceInPointsCalculateFromCataloguePrice", PriceInPointsCalculateFromCataloguePrice, true);
            subsection.SettGlobalValue("RoundType", RoundType.ToString(), true);
            subsection.SettGlobalValue("MinPriceInPoints", MinPriceInPoints, true);
            subsection.SettGlobalValue("SaleForbiddenEnabled", SaleForbiddenEnabled, true);
            subsection.SettGlobalValue("ShowHiddenCatalogueItems", ShowHiddenCatalogueItems, true);
        }

        /// <summary>
        /// SelectedDepartment is not copied, so the target keeps its own value.
        /// </summary>
        internal void CopyTo(BuyingForPointsSetting target)
        {
            target.Enabled = Enabled;
            target.OnlyItemsWithPriceInPoints = OnlyItemsWithPriceInPoints;
            target.ItemsRange = ItemsRange;
            target.RateMultiple = RateMultiple;
            target.PriceRoundingEnabled = PriceRoundingEnabled;
            target.Rate = Rate;
            target.RoundType = RoundType;
            target.MinPriceInPoints = MinPriceInPoints;
            target.FromPriceWithVat = FromPriceWithVat;
            target.PriceInPointsCalculateFromCataloguePrice = PriceInPointsCalculateFromCataloguePrice;
            target.SaleForbiddenEnabled = SaleForbiddenEnabled;
            target.ShowHiddenCatalogueItems = ShowHiddenCatalogueItems;
        }

        /// <summary>
        /// DEFAULT counts as allowed for AllItems and InSelectedDepartment, but only ENABLED counts
        /// for OnlyMarkedItems. Any other product setting is never allowed.
        /// </summary>
        public bool getCanBuyProduct(CanBuyForPointsEnum productSetting)
        {
            // AllItems and InSelectedDepartment accept the same values; for InSelectedDepartment
            // the department test is done in the Product overload before this is called.
            switch (ItemsRange)
            {
                case BuyingItemsRangeEnum.AllItems:
                    return productSetting == CanBuyForPointsEnum.DEFAULT || productSetting == CanBuyForPointsEnum.ENABLED;
                case BuyingItemsRangeEnum.OnlyMarkedItems:
                    return productSetting == CanBuyForPointsEnum.ENABLED;
                case BuyingItemsRangeEnum.InSelectedDepartment:
                    return productSetting == CanBuyForPointsEnum.DEFAULT || productSetting == CanBuyForPointsEnum.ENABLED;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The product's CanBuyForPoints value is cast to CanBuyForPointsEnum and passed to the
        /// other overload, which has the final say.
        /// </summary>
        public bool getCanBuyProduct(Product product)
        {
            // The checks run in order. Sale-forbidden and missing-price rules reject first, then
            // the range decides.
            if (product.SaleForbidden && !SaleForbiddenEnabled) return false;
            // A product with no price in points has PriceInPoints equal to INT_NULL_VALUE.
            if (product.PriceInPoints == DatabaseLayer.DBEngine.INT_NULL_VALUE && OnlyItemsWithPriceInPoints) return false;
            // For any range other than InSelectedDepartment, no department lookup is made.
            if (ItemsRange != BuyingItemsRangeEnum.InSelectedDepartment) return getCanBuyProduct((CanBuyForPointsEnum)product.CanBuyForPoints);
            try
            {
                // A product outside SelectedDepartment falls through to the final false. When the
                // lookup throws EdbItmNotExists, the result is also false and the exception does
                // not propagate.
                if (product.IsInLevel(SelectedDepartment, true))
                {
                    return getCanBuyProduct((CanBuyForPointsEnum)product.CanBuyForPoints);
                }
            }
            catch (Misc.Exceptions.EdbItmNotExists)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Example with Rate 10, RateMultiple 1 and CEILING: price 95 gives 9.5, rounded up to 10
        /// points. Rate 0 divides by zero.
        /// </summary>
        public double getPriceInPointsForPrice(double price)
        {
            double divider = this.Rate;
            // Example with rounding off: Rate 20, RateMultiple 2 and price 75 give 2 * 75 / 20 =
            // 7.5, which is returned as is.
            double unroundedPoints = this.RateMultiple * price / divider;
            double result;
            if (this.PriceRoundingEnabled)
            {
                double roundDivider = (double)this.RateMultiple;
                // A step of 0 would only come from RateMultiple 0; it is replaced by 1 before
                // RoundValue is called.
                if (roundDivider == 0) roundDivider = 1;
                result = CalcPrice.RoundValue(unroundedPoints, RoundType, roundDivider);
            }
            else result = unroundedPoints;
            // A minimum of 0 or less turns the floor off; otherwise the result is raised to at
            // least MinPriceInPoints.
            if (MinPriceInPoints > 0)
            {
                // Example: with MinPriceInPoints 5, a rounded result of 3 becomes 5 and a result
                // of 7 is kept.
                if(result < MinPriceInPoints) result = MinPriceInPoints;
            }
            // A result below MinPriceInPoints is returned only when MinPriceInPoints is 0 or less.
            return result;
        }
    }
}
