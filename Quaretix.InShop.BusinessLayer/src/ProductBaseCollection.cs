namespace Quaretix.InShop.BusinessLayer {
  /// <summary>
  /// Product base business collection.
  /// </summary>
  public class ProductBaseCollection: BasicCollection {
    /// <summary>
    /// Construct a new product base collection.
    /// </summary>
    public ProductBaseCollection() : base() {
    }
  }
}
