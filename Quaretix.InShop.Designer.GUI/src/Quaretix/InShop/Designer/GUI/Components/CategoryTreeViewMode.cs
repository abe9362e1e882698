/*
 * Declares the display modes of a category tree, of which Normal is the only one.
 */
namespace Quaretix.InShop.Designer.GUI.Components
{
    public enum CategoryTreeViewMode
    {
        Normal,
    }
}
