using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks.FilteringControls
{
    /// <summary>
    /// Filters the packing boxes by their size category.
    /// </summary>
    public class SizeCategoryFilterControl : EnumFilterControl
    {
        protected override Type EnumType
        {
            get { return typeof(EnumBoxSizeCategory); }
        }

        public override string ConstraintName
        {
            get { return "SizeCategory"; }
        }
    }
}
