using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks.FilteringControls
{
    /// <summary>
    /// Filters the packing boxes by their strength category.
    /// </summary>
    public class StrengthCategoryFilterControl : EnumFilterControl
    {
        protected override Type EnumType
        {
            get { return typeof(EnumBoxStrengthCategory); }
        }

        public override string ConstraintName
        {
            get { return "StrengthCategory"; }
        }
    }
}
