using System.Collections;

namespace Quaretix.InShop.Modules.InshopPaymentPluginInterface {
    /// <summary>
    /// The result of an external price module: the new price and, optionally, parameters it made
    /// obsolete (kept for later modules) and parameters it used up (removed).
    /// </summary>
    public class PluginOutput {
        public double Price;
        public double PriceWithVat;
        public Hashtable ObsoleteParams;
        public Hashtable UsedParams;
    }
}
