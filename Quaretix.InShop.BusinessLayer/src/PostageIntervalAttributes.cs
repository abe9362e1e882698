using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Represents a set of attributes of a PostageInterval object.
    /// </summary>
    public class PostageIntervalAttributes : Quaretix.InShop.MicroCore.BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDPostageInterval;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDPostageInterval = Value;
        }

        /// <summary>
        /// The primary key.
        /// </summary>
        public int IDPostageInterval = int.MinValue;
        /// <summary>
        /// Minimal order total price.
        /// </summary>
        public double Minimum = int.MinValue;
        /// <summary>
        /// Maximal order total price.
        /// </summary>
        public double Maximum = int.MinValue;
        /// <summary>
        /// Determines if to use the lump price always.
        /// </summary>
        public bool AlwaysUseLumpPrice = true;
        /// <summary>
        /// Reference to DeliveryMethod.
        /// </summary>
        public int IDDeliveryMethod = int.MinValue;
        /// <summary>
        /// Reference to SettingHolder.
        /// </summary>
        public int IDSettingHolder = int.MinValue;
        /// <summary>
        /// Default price of delivery method.
        /// </summary>
        public double DefaultPrice = int.MinValue;
        /// <summary>
        /// Default price of delivery method with VAT.
        /// </summary>
        public double DefaultPriceWithVAT = int.MinValue;
    }
}
