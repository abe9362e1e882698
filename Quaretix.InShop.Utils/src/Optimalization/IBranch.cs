namespace Quaretix.InShop.Utils.Optimalization
{
    /// <summary>
    /// One branch of a node in the decision tree; Index is its position among the node's branches.
    /// </summary>
    public interface IBranch
    {
        int Index { get; }
    }
}
