namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Mass adding of amount prices of the selected products: from the minimal amount the price
    /// is lower by the percent or the amounts.
    /// </summary>
    public class MassAmountPrice : MassPriceChangeForm
    {
    }
}
