namespace Quaretix.InShop.Modules.InshopPaymentPluginInterface {
    /// <summary>
    /// An external price calculation module named by a price calculation level
    /// ("type[assembly]"); it recalculates the price of that level.
    /// </summary>
    public interface IInshopPaymentPluginInterface {
        PluginOutput ReCalcPrices(int idPriceCalculationLevel, PluginInputParams inputParams);
    }
}
