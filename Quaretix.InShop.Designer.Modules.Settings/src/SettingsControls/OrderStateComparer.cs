using System.Collections.Generic;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// Orders the states of the grid by the built-in state they stand for; a built-in state comes
    /// before the custom states standing for it, and those follow by their numbers.
    /// </summary>
    public class OrderStateComparer : IComparer<OrderStateInfo>
    {
        public int Compare(OrderStateInfo x, OrderStateInfo y)
        {
            int result = ((int)x.builtInState).CompareTo((int)y.builtInState);
            if (result == 0) result = y.IsBuiltIn.CompareTo(x.IsBuiltIn);
            if (result == 0) result = x.state.CompareTo(y.state);
            return result;
        }
    }
}
