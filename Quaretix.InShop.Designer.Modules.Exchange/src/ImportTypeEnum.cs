namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// How the records of one imported dataset are taken in: not at all, new ones added and existing
    /// ones updated, only added, or only updated.
    /// </summary>
    public enum ImportTypeEnum
    {
        NONE,
        ADDORUPDATE,
        ADDONLY,
        UPDATEONLY
    }
}
