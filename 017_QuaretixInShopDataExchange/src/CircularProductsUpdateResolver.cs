using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Saves the imported products whose catalogue number collided with another imported product's
    /// old number (two products swapping numbers, or a longer ring): each of them is first saved
    /// under a temporary number of its own, which frees all the old numbers, and then under the
    /// number it was imported with. ResolveCircularReferences does this for the products added so
    /// far, FinalizeCircularReferences for those added after it.
    /// </summary>
    public class CircularProductsUpdateResolver
    {
        private readonly List<KeyValuePair<Product, string>> _products = new List<KeyValuePair<Product, string>>();

        /// <summary>
        /// A product that could not be saved with its new catalogue number.
        /// </summary>
        public void Add(Product product)
        {
            _products.Add(new KeyValuePair<Product, string>(product, product.CatalogueNumber));
        }

        public void ResolveCircularReferences()
        {
            foreach (KeyValuePair<Product, string> item in _products)
            {
                item.Key.CatalogueNumber = "~" + item.Key.PrimaryKey + "~" + item.Value;
                item.Key.Save();
            }
            foreach (KeyValuePair<Product, string> item in _products)
            {
                item.Key.CatalogueNumber = item.Value;
                item.Key.Save();
            }
            _products.Clear();
        }

        public void FinalizeCircularReferences()
        {
            ResolveCircularReferences();
        }
    }
}
