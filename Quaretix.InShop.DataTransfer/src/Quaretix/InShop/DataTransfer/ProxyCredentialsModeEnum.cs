namespace Quaretix.InShop.DataTransfer
{
    /// <summary>
    /// Which credentials a proxy gets: the logged-on user's, none, or ProxyUsername/Password/Domain.
    /// </summary>
    public enum ProxyCredentialsModeEnum
    {
        DEFAULT = 0,
        NONE = 1,
        MANUAL = 2
    }
}
