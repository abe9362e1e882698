/*
 * Holds the settings for one price band and uses them to round a price, decide whether a fixed
 * amount may be subtracted from it, and compute the reduced price. getRoundedPrice applies base
 * rounding and then optional big rounding, and reports through its out flag whether big rounding
 * was applied. IsSubtractEnabled takes the rounded price and that flag, then checks the subtract
 * amount, the big-rounding requirement and the order condition. getAdjustedPrice then subtracts
 * the fixed amount. Load and Save move every setting to and from a GlobalSettSubSection, and the
 * copy constructor duplicates an instance.
 */
using System;
using System.Web;

using Quaretix.InShop.MicroCore;

using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Modules.PriceModule;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// All settings are public mutable fields. A new instance keeps the defaults written below, and
    /// so does the copy constructor when given a null source.
    /// </summary>
    public class BandPriceAdjustSetting
    {
        /// <summary>
        /// band price validity and setting
        /// </summary>
        public double PriceFrom = 0d;
        /// <summary>
        /// The defaults 0 and double.MaxValue make the band accept any non-negative price. Load
        /// falls back to these same two bounds when the keys are missing, not to the current
        /// values.
        /// </summary>
        public double PriceTo = double.MaxValue;

        /// <summary>
        /// subtract value band
        /// </summary>
        public double SubtractValue = 0.1;
        /// <summary>
        /// ALWAYS means priceMatchOrderCondition accepts every price, so by default only the other
        /// checks in IsSubtractEnabled can block the subtraction.
        /// </summary>
        public EnumPriceAdjustOrderCondition OrderCondition = EnumPriceAdjustOrderCondition.ALWAYS;

        /// <summary>
        /// Base rounding runs before big rounding, so big rounding and its limits see the
        /// base-rounded price.
        /// </summary>
        public bool UseBaseRounding = true;
        public double BaseRounding = 1;
        public CalcPrice.EnumRoundType BaseRoundingType = CalcPrice.EnumRoundType.ROUND;

        /// <summary>
        /// Big rounding only applies from MinPriceForBigRounding upward. It is accepted only when
        /// the distance to the rounded value is at most MaxBigRoundUp (rounding up) or
        /// MaxBigRoundDown (rounding down).
        /// </summary>
        public bool UseBigRounding = false;
        public double MinPriceForBigRounding = 10;
        public double BigRounding = 10;
        public CalcPrice.EnumRoundType BigRoundingType = CalcPrice.EnumRoundType.ROUND;
        public double MaxBigRoundUp = 1;
        public double MaxBigRoundDown = 1;

        /// <summary>
        /// This flag is consulted only when UseBigRounding is also on.
        /// </summary>
        public bool SubtractOnlyWhenBigRound = true;

        public BandPriceAdjustSetting() { }

        public BandPriceAdjustSetting(BandPriceAdjustSetting source)
        {
            // The copy constructor copies every field, so a null source leaves all the defaults in
            // place.
            if(source!=null)
            {
                this.PriceFrom = source.PriceFrom;
                this.PriceTo = source.PriceTo;
                this.SubtractValue = source.SubtractValue;

                this.UseBaseRounding = source.UseBaseRounding;
                this.BaseRounding = source.BaseRounding;
                this.BaseRoundingType = source.BaseRoundingType;

                this.OrderCondition = source.OrderCondition;

                this.UseBigRounding = source.UseBigRounding;
                this.MinPriceForBigRounding = source.MinPriceForBigRounding;
                this.BigRounding = source.BigRounding;
                this.BigRoundingType = source.BigRoundingType;
                this.MaxBigRoundUp = source.MaxBigRoundUp;
                this.MaxBigRoundDown = source.MaxBigRoundDown;

                this.SubtractOnlyWhenBigRound = source.SubtractOnlyWhenBigRound;

            }
        }

        #region helpers

        /// <summary>
        /// Same rounding as the overload below, with the big-rounding flag discarded.
        /// </summary>
        internal double getRoundedPrice(double originalPrice)
        {
            bool dummy;
            return getRoundedPrice(originalPrice, out dummy);
        }

        /// <summary>
        /// The flag is true only when big rounding actually changed the price. For example, with
        /// price 19.4, suppose RoundValueEx returns 20. Then delta is -0.6, which is within
        /// MaxBigRoundUp 1, so the result is 20 and the flag is true. If RoundValueEx returned 22
        /// instead, -delta of 2.6 exceeds the limit, and the base-rounded price is kept.
        /// </summary>
        internal double getRoundedPrice(double originalPrice, out bool isUsedBigRounding)
        {
            isUsedBigRounding = false;
            double price = originalPrice;
            if (UseBaseRounding)
            {
                price = CalcPrice.RoundValueEx(price, this.BaseRoundingType, this.BaseRounding);
            }
            if (UseBigRounding && price>=MinPriceForBigRounding)
            {
                bool bigRound = false;
                double roundedBig = CalcPrice.RoundValueEx(price, this.BigRoundingType, BigRounding);
                double delta = price - roundedBig;
                // When delta is 0 the price already sits on the big-rounding step. bigRound stays
                // false, so the flag stays false even though the price is "round";
                // IsSubtractEnabled accepts that case separately.
                if (delta > 0)
                    bigRound = delta <= MaxBigRoundDown;
                else if(delta<0)
                    bigRound = (-delta) <= MaxBigRoundUp;
                if(bigRound)
                {
                    price = roundedBig;
                    isUsedBigRounding = true;
                }
            }

            return price;
        }

        /// <summary>
        /// Compares decimal magnitudes from getPriceOrder. With SubtractValue 0.1: price 100 has
        /// order 2, and 99.9 has order 1, so it matches. Price 150 and 149.9 both have order 2, so
        /// it does not match.
        /// </summary>
        internal bool priceMatchOrderCondition(double price)
        {
            bool match = true;
            switch(this.OrderCondition)
            {
                case EnumPriceAdjustOrderCondition.ORDERDECREASE:
                    int iPriceOrder = getPriceOrder(price);
                    double subtractedPrice = getAdjustedPrice(price);
                    int iSubtractedPriceOrder = getPriceOrder(subtractedPrice);
                    if (iPriceOrder > iSubtractedPriceOrder)
                        match = true;
                    else
                        match = false;
                    break;
                // Matches only when every digit below the leading one is zero. 300 has order 2,
                // and the floor to 100 gives 300, so it matches. 310 floors to 300, so it does not
                // match.
                case EnumPriceAdjustOrderCondition.HIGHERORDERONLY:
                    iPriceOrder = getPriceOrder(price);
                    double lowerPrice = FloorToOrder(price, iPriceOrder);
                    if (lowerPrice == price)
                        match = true;
                    else
                        match = false;
                    break;
                // Matches only when the price has no digits below its second digit. 310 has order
                // 2, so it is floored to 10, giving 310 and a match. 315 floors to 310, so it does
                // not match.
                case EnumPriceAdjustOrderCondition.SECONDORDERONLY:
                    iPriceOrder = getPriceOrder(price) - 1;
                    double secondPrice = FloorToOrder(price, iPriceOrder);
                    if (secondPrice == price)
                        match = true;
                    else
                        match = false;
                    break;
                case EnumPriceAdjustOrderCondition.ALWAYS:
                default:
                    match = true;
                    break;
            }
            return match;
        }

        internal double getAdjustedPrice(double originalPrice)
        {
            return originalPrice - SubtractValue;
        }

        /// <summary>
        /// Returns the power of ten of the leading digit for prices whose log is positive: 150
        /// gives log 2.18 and order 2. When the log is 0 or less, the ceiling is used instead: 1
        /// gives 0, and 0.05 (log -1.30) gives -1.
        /// </summary>
        private static int getPriceOrder(double price)
        {
            int iPriceOrder = 0;
            double logPrice = price;
            logPrice = Math.Log10(logPrice);
            if (logPrice > 0)
                iPriceOrder = (int)Math.Round(Math.Floor(logPrice));
            else
            {
                iPriceOrder = (int)Math.Ceiling(logPrice);
            }
            return iPriceOrder;
        }

        /// <summary>
        /// Truncates value down to a multiple of 10^order. For value 315 and order 1, 315 / 10 =
        /// 31.5, the floor is 31, and the result is 310.
        /// </summary>
        private static double FloorToOrder(double value, int order)
        {
            double denominator = Math.Pow(10, order);
            double lower = value / denominator;
            lower = Math.Floor(lower);
            lower *= denominator;
            return lower;
        }

        /// <summary>
        /// Keys match case-insensitively through ToLower, and an unmatched key throws
        /// ArgumentException. Boolean and enum values that fail to parse keep the field's current
        /// value.
        /// </summary>
        private void setValue(string key, string value)
        {
            switch(key.ToLower())
            {
                case "pricefrom":
                    this.PriceFrom = StaticFunctions.ConvertToDouble(value);
                    break;
                case "priceto":
                    this.PriceTo = StaticFunctions.ConvertToDouble(value);
                    break;
                case "subtractvalue":
                    this.SubtractValue = StaticFunctions.ConvertToDouble(value);
                    break;
                case "usebaserounding":
                    this.UseBaseRounding = StaticFunctions.BoolFromString(value, this.UseBaseRounding);
                    break;
                case "baserounding":
                    this.BaseRounding = StaticFunctions.ConvertToDouble(value);
                    break;
                case "baseroundingtype":
                    this.BaseRoundingType = strToRoundingType(value, this.BaseRoundingType);
                    break;
                case "ordercondition":
                    this.OrderCondition = strToPriceAdjustOrderConditionEnum(value, this.OrderCondition);
                    break;
                case "usebigrounding":
                    this.UseBigRounding = StaticFunctions.BoolFromString(value, this.UseBigRounding);
                    break;
                case "minpriceforbigrounding":
                    this.MinPriceForBigRounding = StaticFunctions.ConvertToDouble(value);
                    break;
                case "bigrounding":
                    this.BigRounding = StaticFunctions.ConvertToDouble(value);
                    break;
                case "bigroundingtype":
                    this.BigRoundingType = strToRoundingType(value, this.BigRoundingType);
                    break;
                case "maxbigrounddown":
                    this.MaxBigRoundDown = StaticFunctions.ConvertToDouble(value);
                    break;
                case "maxbigroundup":
                    this.MaxBigRoundUp = StaticFunctions.ConvertToDouble(value);
                    break;
                default:
                    throw new ArgumentException("Unknown PriceAdjustSetting attribute " + key);
            }
        }

        /// <summary>
        /// Enum.TryParse resets its out value on failure, so the default is returned explicitly
        /// instead of retCond. The input is upper-cased before parsing to match upper-case member
        /// names such as ALWAYS.
        /// </summary>
        internal static EnumPriceAdjustOrderCondition strToPriceAdjustOrderConditionEnum(string value, EnumPriceAdjustOrderCondition defValue)
        {
            EnumPriceAdjustOrderCondition retCond = defValue;
            if (string.IsNullOrEmpty(value))
                return defValue;
            else if (Enum.TryParse(value.ToUpper(), out retCond))
                return retCond;
            else
                return defValue; 
        }
        /// <summary>
        /// Same pattern as the order-condition parser: null, empty or unparseable text keeps
        /// defValue.
        /// </summary>
        internal static Quaretix.InShop.Modules.PriceModule.CalcPrice.EnumRoundType strToRoundingType(string value, Quaretix.InShop.Modules.PriceModule.CalcPrice.EnumRoundType defValue)
        {
            if (string.IsNullOrEmpty(value))
                return defValue;
            else
            {
                Quaretix.InShop.Modules.PriceModule.CalcPrice.EnumRoundType rType = defValue;
                if (Enum.TryParse(value.ToUpper(), out rType))
                    return rType;
                else
                    return defValue; 
            }
        }

        /// <summary>
        /// Apart from the two price bounds, every missing key keeps the field's current value. The
        /// enum keys are read as text with an empty fallback, so the parsing helpers keep the
        /// current enum value when a key is missing or unreadable.
        /// </summary>
        internal void Load(GlobalSettSubSection subSection)
        {
            PriceFrom = Convert.ToDouble(subSection.GetSettValue("PriceFrom",0));
            PriceTo = Convert.ToDouble(subSection.GetSettValue("PriceTo", double.MaxValue));
            SubtractValue = Convert.ToDouble(subSection.GetSettValue("SubtractValue", SubtractValue));
            OrderCondition = strToPriceAdjustOrderConditionEnum(subSection.GetSettValue("OrderCondition", string.Empty).ToString(), this.OrderCondition);
            UseBaseRounding = Convert.ToBoolean(subSection.GetSettValue("UseBaseRounding", UseBaseRounding));
            BaseRounding = Convert.ToDouble(subSection.GetSettValue("BaseRounding", BaseRounding));
            BaseRoundingType = strToRoundingType(subSection.GetSettValue("BaseRoundingType", string.Empty).ToString(), this.BaseRoundingType);

            UseBigRounding = Convert.ToBoolean(subSection.GetSettValue("UseBigRounding", UseBigRounding));
            MinPriceForBigRounding = Convert.ToDouble(subSection.GetSettValue("MinPriceForBigRounding", MinPriceForBigRounding));
            BigRounding = Convert.ToDouble(subSection.GetSettValue("BigRounding", BigRounding));
            BigRoundingType = strToRoundingType(subSection.GetSettValue("BigRoundingType", string.Empty).ToString(), this.BigRoundingType);
            MaxBigRoundUp = Convert.ToDouble(subSection.GetSettValue("MaxBigRoundUp", this.MaxBigRoundUp));
            MaxBigRoundDown = Convert.ToDouble(subSection.GetSettValue("MaxBigRoundDown", this.MaxBigRoundDown));

            SubtractOnlyWhenBigRound = Convert.ToBoolean(subSection.GetSettValue("SubtractOnlyWhenBigRound", this.SubtractOnlyWhenBigRound));
        }

        /// <summary>
        /// Writes all fourteen settings under the same key names that Load reads. OrderCondition
        /// and BigRoundingType are written as names, which the Load parsers accept.
        /// </summary>
        internal void Save(GlobalSettSubSection subSection)
        {
            subSection.SettGlobalValue("PriceFrom", this.PriceFrom, true);
            subSection.SettGlobalValue("PriceTo", this.PriceTo, true);
            subSection.SettGlobalValue("SubtractValue", this.SubtractValue, true);
            subSection.SettGlobalValue("OrderCondition", this.OrderCondition.ToString(), true);
            subSection.SettGlobalValue("UseBaseRounding", this.UseBaseRounding, true);
            subSection.SettGlobalValue("BaseRounding", this.BaseRounding.ToString(), true);
            subSection.SettGlobalValue("BaseRoundingType", this.BaseRoundingType, true);

            subSection.SettGlobalValue("UseBigRounding", this.UseBigRounding, true);
            subSection.SettGlobalValue("MinPriceForBigRounding", this.MinPriceForBigRounding, true);
            subSection.SettGlobalValue("BigRounding", this.BigRounding, true);
            subSection.SettGlobalValue("BigRoundingType", this.BigRoundingType.ToString(), true);

            subSection.SettGlobalValue("MaxBigRoundUp", this.MaxBigRoundUp, true);
            subSection.SettGlobalValue("MaxBigRoundDown", this.MaxBigRoundDown, true);
            subSection.SettGlobalValue("SubtractOnlyWhenBigRound", this.SubtractOnlyWhenBigRound, true);
        }

        /// <summary>
        /// The checks run in order and stop at the first failure: a zero SubtractValue, then the
        /// big-rounding requirement, then the order condition.
        /// </summary>
        internal bool IsSubtractEnabled(double aPrice, bool isWithVAT, bool isUsedBigRounding)
        {
            if (this.SubtractValue == 0)
                return false;

            if (this.UseBigRounding && this.SubtractOnlyWhenBigRound)
            {
                if (aPrice < this.MinPriceForBigRounding)
                    return false;
                // When subtraction is tied to big rounding, the price must either have been
                // big-rounded by getRoundedPrice or already equal its big-rounded value. That
                // second case covers the zero-delta case, where the flag is false.
                double bigRounded = CalcPrice.RoundValueEx(aPrice, this.BigRoundingType, this.BigRounding);
                if (!isUsedBigRounding && bigRounded != aPrice)
                    return false;
            }
            if (!this.priceMatchOrderCondition(aPrice))
                return false;

            return true;
        }

        #endregion


    }


}
