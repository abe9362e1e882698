namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// Numbered texts of the order states' names. Their numbers are not in the tree (nor is the
    /// numbered text table): each stands at -1, for which the language manager gives an empty
    /// text.
    /// </summary>
    public enum TranslateJSOC
    {
        OrderStatus_Accepted = -1,
        OrderStatus_CancelOrder = -1,
        OrderStatus_ExecutedOrder = -1,
        OrderStatus_New = -1,
        OrderStatus_Outstanding = -1,
        OrderStatus_ReactionOrder = -1,
        OrderStatus_Rejected = -1,
        OrderStatus_ShippedOrder = -1,
        OrderStatus_UnExecutableOrder = -1,
        OrderUnknownState = -1,
    }
}
