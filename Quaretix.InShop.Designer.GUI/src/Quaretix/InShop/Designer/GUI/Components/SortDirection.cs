/*
 * Sort state of a column or list: none, ascending or descending; NONE shares None's value, so the
 * two names compare equal.
 */
namespace Quaretix.InShop.Designer.GUI.Components
{
    public enum SortDirection
    {
        None,
        Ascending,
        Descending,

        NONE = None,
    }
}
