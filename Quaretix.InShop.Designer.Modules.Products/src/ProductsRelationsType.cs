/*
 * Enumerates five product relation kinds: banded, grouped, recommended, specially recommended and
 * alternative products.
 */
using System.Windows.Forms;

using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules
{
    public enum ProductsRelationsType
    {
        BandedProducts,
        GroupedProducts,
        RecommendedProducts,
        SpeciallyRecommendedProducts,
        AlternativeProducts
    }
}
