namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// A module shown only to users with a right to at least one of its function classes.
    /// </summary>
    public interface IRestrictedDesignerModule : IDesignerModule
    {
        string[] FunctionClasses { get; set; }
    }
}
