namespace Quaretix.InShop.Modules {
    /// <summary>
    /// Marks a property whose values are reached through an indexer ("Item") with a string index,
    /// e.g. "Parameter-Color" in exchange XML; the indexer's type differs per accessor, so it is
    /// found by reflection.
    /// </summary>
    public interface IIndexedPropertyAccessor {
    }
}
