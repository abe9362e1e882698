using System;

namespace Quaretix.InShop.Designer.GUI.Components.FilteringControls
{
    /// <summary>
    /// A filter control that a FilterToolbarControl hosts beside its own filters (a control of
    /// this kind is a Control). It names the constraint it filters by, gives the chosen value
    /// (null when it does not filter) and tells when that changed.
    /// </summary>
    public interface IAddFilterControl
    {
        event EventHandler FilterChanged;

        string ConstraintName { get; }

        object FilterValue { get; }
    }
}
