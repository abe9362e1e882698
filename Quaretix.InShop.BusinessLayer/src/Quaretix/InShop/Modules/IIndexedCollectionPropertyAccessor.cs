using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules {
    /// <summary>
    /// A property that gives, for a string index, the part of a collection belonging to it and the
    /// default values of new items of that part.
    /// </summary>
    public interface IIndexedCollectionPropertyAccessor {
        Tuple<BasicCollection, List<KeyValuePair<string, object>>> GetPropertyValue(string index);
        Task<Tuple<BasicCollection, List<KeyValuePair<string, object>>>> GetPropertyValueAsync(string index);
    }
}
