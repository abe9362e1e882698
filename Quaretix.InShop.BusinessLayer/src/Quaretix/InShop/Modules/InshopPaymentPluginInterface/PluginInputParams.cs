using System.Collections;

namespace Quaretix.InShop.Modules.InshopPaymentPluginInterface {
    /// <summary>
    /// The input of an external price module: the product, its full (undiscounted) price, the price
    /// reached so far and the action parameters of the current calculation.
    /// </summary>
    public class PluginInputParams {
        public string CatalogueNumber;
        /// <summary>
        /// The application root directory.
        /// </summary>
        public string AppPath;
        public double FullPrice;
        public double FullPriceWithVat;
        public double VatRate;
        public string CurrencyCode;
        public double Price;
        public double PriceWithVat;
        public Hashtable InputActionParams;
    }
}
