namespace Quaretix.InShop.DataTransfer
{
    /// <summary>
    /// How a local import treats a record whose local version is newer.
    /// </summary>
    public enum EnumLocalImportVersionRule
    {
        ASKBEFOREREWRITE
    }
}
