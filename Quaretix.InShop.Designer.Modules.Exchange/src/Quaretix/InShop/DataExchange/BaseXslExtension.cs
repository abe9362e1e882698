namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// The extension object an export's own transformation gets under the namespace "utils". The
    /// transformations in the tree call none of its functions, so it offers none.
    /// </summary>
    public class BaseXslExtension
    {
    }
}
