namespace Quaretix.InShop.DataTransfer
{
    /// <summary>
    /// How an import on the server treats a record whose server version is newer.
    /// </summary>
    public enum EnumServerImportVersionRule
    {
        LEAVESERVERVERSION
    }
}
