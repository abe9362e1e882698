namespace Quaretix.InShop.ShopManager
{
    /// <summary>
    /// The search filters of the current request: the tree of its constraints.
    /// </summary>
    public class SearchFilters
    {
        public SearchFilters()
        {
            Constraints = new InshopTreeContainer();
        }

        public InshopTreeContainer Constraints { get; private set; }

        public bool HasConstraints
        {
            get { return Constraints.Nodes.Count > 0; }
        }
    }
}
