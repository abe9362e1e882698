namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The host's toolbar buttons a module enables and disables (ModuleManager.SetToolBarItemState).
    /// </summary>
    public enum ToolbarButtonCommand
    {
        ITEM_ADD,
        ITEM_EDIT,
        ITEM_DELETE
    }
}
