namespace Quaretix.InShop.Modules.PriceModule
{
    public class ExtraPaySetting
    {
        /// <summary>
        /// The extra fee is shown inside the product price.
        /// </summary>
        public bool ExtraPayInPrice = false; //< exporp se zobrazuje v cene zbozi
        public bool IncludeComponent = false;//< vklada se do komponent
        /// <summary>
        /// When true, the fee is counted once per cart item at PRICEFORAMOUNT instead of per piece
        /// at CARTITEM.
        /// </summary>
        public bool OnePerItem = false;
        public bool NoForAllPacking = false; //< nepocitat na veskery obsah obalu
        /// <summary>
        /// Default inclusion is the sum of product prices, and by default no discount applies to
        /// the fee.
        /// </summary>
        public ExtraPay.EnumExtraPayInclude OrderExtraPayInclude = ExtraPay.EnumExtraPayInclude.SUMPRODUCTSPRICE;
        public ExtraPay.EnumExtraPayApplyDiscount DiscountOnExtraPay = ExtraPay.EnumExtraPayApplyDiscount.NOTAPPLY;
        public bool ExtraPayOnDelivery = false; //< je soucasti poplatku za dopravu
        public bool ExtrapayOnPayment = false;  //< je soucasti poplatku za platbu
        public bool PercentFromPacking = false;
    }
}
