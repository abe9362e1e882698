namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Where the host shows a module's ClientInstance: the content area (the modules use several
    /// names for it), the bottom panel, or nowhere.
    /// </summary>
    public enum DesignerModuleLayoutType
    {
        OnlyClientArea,
        NORMAL = OnlyClientArea,
        Common = OnlyClientArea,
        Fill = OnlyClientArea,
        MDIChild,
        DOCKED,
        BottomPanel,
        Nothing
    }
}
