/*
 * A serializable set of feed fields for one product: catalogue number, stock and reserved amounts,
 * delivery time, next supply date, and visibility and sale flags. It also carries five spare
 * numbers and ten spare boolean signs. The whole set is keyed by IDProduct.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    [Serializable]
    public class FeedProductAttributtes: BaseAttributes
    {
        public int IDProduct = Int32.MinValue;
        public string CatalogueNumber = String.Empty;
        public bool NotInStore = false;
        public int DeliveryTime = Int32.MinValue;
        /// <summary>
        /// Although these fields are doubles, their unset marker is Int32.MinValue, that is
        /// -2147483648.0, not Double.MinValue, so any check for unset must compare against that
        /// value.
        /// </summary>
        public double AmountInStore = Int32.MinValue;
        public double ReservedAmount = Int32.MinValue;
        public double PieceAmount = Int32.MinValue;
        public double Number1 = Int32.MinValue,
            Number2 = Int32.MinValue,
            Number3 = Int32.MinValue,
            Number4 = Int32.MinValue,
            Number5 = Int32.MinValue;
        public DateTime NextSupply = DateTime.MinValue;
        public bool Hidden = false;
        public bool SaleForbidden = false;
        public bool Sale = false;
        public bool Sign1 = false,
            Sign2 = false,
            Sign3 = false,
            Sign4 = false,
            Sign5 = false,
            Sign6 = false,
            Sign7 = false,
            Sign8 = false,
            Sign9 = false,
            Sign10 = false;

        /// <summary>
        /// The key is the product ID itself, with no separate row ID.
        /// </summary>
        public override int GetPrimaryKey()
        {
            return IDProduct;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDProduct = Value;
        }
    }
}
