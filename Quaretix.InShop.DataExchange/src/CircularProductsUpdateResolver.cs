using System.Collections.Generic;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Saves the imported products whose catalogue number collided with another imported product's
    /// old number (two products swapping numbers, or a longer ring): ResolveCircularReferences
    /// saves each of them under a temporary number of its own, which frees all the old numbers,
    /// and FinalizeCircularReferences then saves each under the number it was imported with.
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
        }

        public void FinalizeCircularReferences()
        {
            foreach (KeyValuePair<Product, string> item in _products)
            {
                item.Key.CatalogueNumber = item.Value;
                item.Key.Save();
            }
            _products.Clear();
        }

        public async Task FinalizeCircularReferencesAsync()
        {
            foreach (KeyValuePair<Product, string> item in _products)
            {
                item.Key.CatalogueNumber = item.Value;
                await item.Key.SaveAsync();
            }
            _products.Clear();
        }
    }
}
