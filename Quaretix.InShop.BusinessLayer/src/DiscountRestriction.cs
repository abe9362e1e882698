/*
 * Turns one global setting into a discount restriction object, and gives the common IsCase test
 * that decides whether a restriction applies to an account and cart. Create reads the setting's
 * key name and value. For a known key it builds a UserDiscountRestriction or a
 * CartDiscountRestriction. It returns null when the key is unknown or the value switches the
 * restriction off.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
    public class DiscountRestriction
    {
        /// <summary>
        /// The base test is false for any input; UserDiscountRestriction overrides it.
        /// </summary>
        public virtual bool IsCase(Account account, ICartContentAnalyzer cart) { return false; }

        internal static DiscountRestriction Create(GlobalSettValue value)
        {
            DiscountRestriction restriction = null;


            // Keys are upper-cased first, so matching ignores case, and a key outside these cases
            // leaves restriction null. The boolean cases unbox the value, so it must be a boxed
            // bool or the cast throws.
            switch (value.KeyName.ToUpper())
            {
                case "ISDEALER":
                    if ((bool)value.GetSettValue() == true)
                        restriction = new UserDiscountRestriction(EnumUserDiscountType.DEALER, string.Empty);
                    break;
                case "WITHPERSONALDISCOUNT":
                    if ((bool)value.GetSettValue() == true)
                        restriction = new UserDiscountRestriction(EnumUserDiscountType.PERSONALDISCOUNT, string.Empty);
                    break;
                case "INGROUP":
                    // A value that is not a string, or is null or empty, gives no group
                    // restriction; the string is kept whole and split on ';' later in
                    // UserDiscountRestriction.IsCase.
                    string guid = value.GetSettValue() as string;
                    if (!string.IsNullOrEmpty(guid))
                        restriction = new UserDiscountRestriction(EnumUserDiscountType.INGROUP, guid);
                    break;
                case "ACTIONINCART":
                    if ((bool)value.GetSettValue() == true)
                        restriction = new CartDiscountRestriction(EnumDiscountsInCart.ACTION, 0.0d);
                    break;
                case "PERSONALPRICEINCART":
                    if ((bool)value.GetSettValue() == true)
                        restriction = new CartDiscountRestriction(EnumDiscountsInCart.PERSONALPRICE, 0.0d);
                    break;
                case "AMOUNTPRICEINCART":
                    if ((bool)value.GetSettValue() == true)
                        restriction = new CartDiscountRestriction(EnumDiscountsInCart.AMOUNTPRICE, 0.0d);
                    break;
                case "ANYDISCOUNTINCART":
                    if ((bool)value.GetSettValue() == true)
                        restriction = new CartDiscountRestriction(EnumDiscountsInCart.MAXDISCOUNT, 0.0d);
                    break;
                case "MAXDISCOUNTINCART":
                    double max = Convert.ToDouble(value.GetSettValue());
                    if (max > 0.0d)
                        restriction = new CartDiscountRestriction(EnumDiscountsInCart.MAXDISCOUNT, max);
                    break;
                case "ACTIONSIGNINCART":
                    if ((bool)value.GetSettValue() == true)
                    {
                        restriction = new CartDiscountRestriction(EnumDiscountsInCart.ACTIONSIGN, 0.0d);
                    }
                    break;
            }
            
            
            return restriction;
        }
    }
}
