// Stand-in for the outside library GotDotNet.XPath: the list of paths an XPathReader matches.
using System.Collections.Generic;

namespace GotDotNet.XPath
{
    /// <summary>
    /// The absolute paths an XPathReader stops at, e.g. "/*/*" or "/DATA/SHOP/GENERATED"; a step
    /// is an element name or "*". Match(i) refers to the path at index i.
    /// </summary>
    public class XPathCollection : List<string>
    {
        /// <summary>
        /// Removes the path at the index.
        /// </summary>
        public void Remove(int index)
        {
            RemoveAt(index);
        }
    }
}
