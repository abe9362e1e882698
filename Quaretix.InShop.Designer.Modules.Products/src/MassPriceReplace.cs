namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Mass change of the prices of the selected products (in percent or by amounts).
    /// </summary>
    public class MassPriceReplace : MassPriceChangeForm
    {
    }
}
