namespace Quaretix.InShop.DataConnectors.Configurations.Designer
{
    /// <summary>
    /// How imported categories are ordered: by number, by name or by code.
    /// </summary>
    public enum LevelOrdering
    {
        None,
        ByName,
        ByDescript
    }
}
