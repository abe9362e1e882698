using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.GUI.Components.FilteringControls
{
    /// <summary>
    /// Filter control choosing one generic group of GroupType.
    /// </summary>
    public class GenericGroupSelect : ISObjectSelect<GenericGroup>
    {
        public EnumGenericGroupType GroupType { get; set; }

        protected override BasicCollection LoadObjects()
        {
            return Infrastructure.BusinessCore.GetGenericGroups(GroupType);
        }
    }
}
