using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Sorts the items of a collection by a property without moving them.
    /// </summary>
    public static class BasicCollectionSorter
    {
        /// <summary>
        /// The indexes of the collection's items in the order of the property's values (items
        /// with equal values keep their order).
        /// </summary>
        public static List<int> SortCollection(BasicCollection collection, string property, SortMode mode)
        {
            List<int> indexes = new List<int>();
            List<IComparable> values = new List<IComparable>();
            for (int i = 0; i < collection.Count; i++)
            {
                indexes.Add(i);
                values.Add(((BaseBusinessObject)collection[i]).GetValue(property) as IComparable);
            }
            Comparison<int> compare = delegate(int x, int y)
            {
                int result;
                if (values[x] == null || values[y] == null)
                    result = (values[x] == null ? 0 : 1) - (values[y] == null ? 0 : 1);
                else
                    result = values[x].CompareTo(values[y]);
                if (mode == SortMode.Down)
                    result = -result;
                return result != 0 ? result : x.CompareTo(y);
            };
            indexes.Sort(compare);
            return indexes;
        }
    }
}
