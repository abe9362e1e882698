/*
 * Decides whether a cart matches a discount restriction: IsCase switches on the configured
 * DiscountsInCart mode and passes the question to the matching ICartContentAnalyzer query,
 * comparing against MaxDiscount only in the MAXDISCOUNT mode.
 */
namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Restriction based on what the cart contains.
    /// </summary>
    public class CartDiscountRestriction : DiscountRestriction
    {
        public EnumDiscountsInCart DiscountsInCart
        {
            get;
            private set;
        }
        /// <summary>
        /// Read only by the MAXDISCOUNT case; the other modes ignore it.
        /// </summary>
        public double MaxDiscount
        {
            get;
            private set;
        }

        /// <summary>
        /// Both values are fixed here, since their setters are private.
        /// </summary>
        internal CartDiscountRestriction(EnumDiscountsInCart discountInCart, double maxDiscount)
        {
            DiscountsInCart = discountInCart;
            MaxDiscount = maxDiscount;
        }

        public override bool IsCase(Account account, ICartContentAnalyzer cart)
        {
            switch (DiscountsInCart)
            {
                case EnumDiscountsInCart.ACTION:
                    return cart.ContainsActionDiscount();
                case EnumDiscountsInCart.AMOUNTPRICE:
                    return cart.ContainsAmountPrice();
                case EnumDiscountsInCart.PERSONALPRICE:
                    return cart.ContainsPersonalPrice();
                case EnumDiscountsInCart.MAXDISCOUNT:
                    double discount = cart.GetMaxDiscount();
                    // Strictly greater: with MaxDiscount 10, a cart discount of exactly 10 does
                    // not match.
                    return discount > MaxDiscount;
                case EnumDiscountsInCart.ACTIONSIGN:
                    // Matches goods carrying the ACTION sign, unlike the ACTION case, which asks
                    // the cart for an action discount.
                    return cart.ContainsGoodsWithSigns(new string[] { "ACTION" });
            }

            // Any mode without a case above yields false.
            return false;
        }
    }
}
