using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Represents a set of attributes of a PriceCalculationLevel object.
    /// </summary>
    public class PriceCalculationLevelAttributes : Quaretix.InShop.MicroCore.BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDPriceCalculationLevel;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDPriceCalculationLevel = Value;
        }

        /// <summary>
        /// The primary key.
        /// </summary>
        public int IDPriceCalculationLevel = int.MinValue;
        /// <summary>
        /// The priceCalculationLevel description.
        /// </summary>
        public String Description = string.Empty;
        /// <summary>
        /// Rounding type of the price.
        /// </summary>
        public short RoundingType = 0;
        /// <summary>
        /// Check that the selling price is not below the purchase price
        /// </summary>
        public bool CheckBuyingPrice = false;
        /// <summary>
        /// Discount application = 0, only selling price (without tax). = 1, only when the highest price
        /// </summary>
        public short DiscountApplicationType = 0;
        /// <summary>
        /// digit identifice calculation level - internal identifikation 
        /// </summary>
        public string EnumName = string.Empty;
        /// <summary>
        /// Discount application type on price - defines a way of adding discounts on price
        /// </summary>
        public short DiscountApplyWayOnPrice = 0;
        /// <summary>
        /// External modules responsible for prices.
        /// </summary>
        public string strExternalModules = string.Empty;
    }
}
