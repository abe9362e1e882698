namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Direction of a sort: Up ascending, Down descending.
    /// </summary>
    public enum SortMode
    {
        Up,
        Down
    }
}
