/*
 * Pairs a description text with a rounding form from the price module, held in public fields of a
 * struct.
 */
using static Quaretix.InShop.Modules.PriceModule.CalcPrice;

namespace Quaretix.InShop.Designer.Codebooks.Currencies
{
    public struct DualPriceRoundType
    {
        public string Description;
        public EnumRoundType Form;
        public DualPriceRoundType(string Description, EnumRoundType Form)
        {
            this.Description = Description;
            this.Form = Form;
        }
    }
}
