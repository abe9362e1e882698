/*
 * Named integer constants for numbered texts of the settings pages, grouped by name prefix. Every
 * one of them has the value -1, so the names tell them apart in source but their values cannot.
 */
namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// Numbered texts of the settings pages. Their numbers are not in the tree (nor is the
    /// numbered text table): each stands at -1, for which the language manager gives an empty
    /// text.
    /// </summary>
    public static class LangTexts
    {
        /// <summary>
        /// Being const, each value is compiled into the code that uses it. Changing a number
        /// therefore takes effect only after the callers are rebuilt.
        /// </summary>
        public const int GlobalSetSectionSettings_DiscountWay = -1;
        public const int GlobalSetSectionSettings_DiscountWay_ByPriceGroup = -1;
        public const int GlobalSetSectionSettings_DiscountWay_FromCategory = -1;
        public const int GlobalSetSectionSettings_DiscountWay_Unified = -1;
        public const int GlobalSetSectionSettings_IndividualPrice = -1;
        public const int GlobalSetSectionSettings_PriceGroup = -1;
        public const int GlobalSetSectionSettings_SpDiscountWay = -1;
        public const int GlobalSetSectionSettings_SpDiscountWay_FromPer = -1;
        public const int GlobalSetSectionSettings_SpDiscountWay_ToPer = -1;
        public const int GlobalSetSection_Description = -1;
        public const int GlobalSetSection_Description1 = -1;
        /// <summary>
        /// The number in a name is part of the name only; lText_GlobalSetSection_10 and
        /// lText_GlobalSetSection_2 both equal -1. Because they share one value, two of these
        /// constants cannot be separate case labels in one switch.
        /// </summary>
        public const int lText_GlobalSetSection_0 = -1;
        public const int lText_GlobalSetSection_1 = -1;
        public const int lText_GlobalSetSection_10 = -1;
        public const int lText_GlobalSetSection_11 = -1;
        public const int lText_GlobalSetSection_12 = -1;
        public const int lText_GlobalSetSection_13 = -1;
        public const int lText_GlobalSetSection_14 = -1;
        public const int lText_GlobalSetSection_2 = -1;
        public const int lText_GlobalSetSection_20 = -1;
        public const int lText_GlobalSetSection_21 = -1;
        public const int lText_GlobalSetSection_22 = -1;
        public const int lText_GlobalSetSection_28 = -1;
        public const int lText_GlobalSetSection_3 = -1;
        public const int lText_GlobalSetSection_32 = -1;
        public const int lText_GlobalSetSection_34 = -1;
        public const int lText_GlobalSetSection_35 = -1;
        public const int lText_GlobalSetSection_36 = -1;
        public const int lText_GlobalSetSection_38 = -1;
        public const int lText_GlobalSetSection_4 = -1;
        public const int lText_GlobalSetSection_5 = -1;
        public const int lText_GlobalSetSection_6 = -1;
        public const int lText_GlobalSetSection_7 = -1;
        public const int lText_GlobalSetSection_8 = -1;
        public const int lText_GlobalSetSection_9 = -1;
        /// <summary>
        /// The only Shipping entry, and it has the same -1 as the rest.
        /// </summary>
        public const int lText_Shipping_PaymentFreeByDelivery = -1;
        /// <summary>
        /// The ordNumConstrControl group follows the same rule: its suffixes skip numbers, but
        /// every constant equals -1. Comparing two of them, or any of them with a GlobalSetSection
        /// constant, always gives equal.
        /// </summary>
        public const int ordNumConstrControl_0 = -1;
        public const int ordNumConstrControl_1 = -1;
        public const int ordNumConstrControl_2 = -1;
        public const int ordNumConstrControl_27 = -1;
        public const int ordNumConstrControl_28 = -1;
        public const int ordNumConstrControl_29 = -1;
        public const int ordNumConstrControl_3 = -1;
        public const int ordNumConstrControl_30 = -1;
        public const int ordNumConstrControl_4 = -1;
        public const int ordNumConstrControl_5 = -1;
        public const int ordNumConstrControl_6 = -1;
        public const int ordNumConstrControl_7 = -1;
        public const int ordNumConstrControl_8 = -1;
        public const int ordNumConstrControl_9 = -1;
    }
}
