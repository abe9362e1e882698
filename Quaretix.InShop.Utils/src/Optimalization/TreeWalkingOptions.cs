namespace Quaretix.InShop.Utils.Optimalization
{
    /// <summary>
    /// Settings handed to a TreeWalker; the walker has no switches yet.
    /// </summary>
    public class TreeWalkingOptions
    {
    }
}
