namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    /// <summary>
    /// The step of a tile's work with the shop's web service at which an error came: the login, or
    /// a call of the logged-in service.
    /// </summary>
    public enum ServicePhaseEnum
    {
        login,
        methodcall
    }
}
