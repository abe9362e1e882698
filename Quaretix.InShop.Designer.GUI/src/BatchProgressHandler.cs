/*
 * Callback type that reports batch progress as an index against a total.
 */
namespace Quaretix.InShop.Designer.GUI
{
    public delegate void BatchProgressHandler(int index, int total);
}
