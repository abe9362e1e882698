/*
 * Keeps a set of ordered integer ID pairs, so (1, 2) and (2, 1) are distinct entries. Adding a
 * pair that is already present throws.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
    class IDPairTable : Dictionary<Tuple<int, int>, bool>
    {
        public void Add(int id1, int id2)
        {
            Tuple<int, int> key = new Tuple<int, int>(id1, id2);
            this.Add(key, true);
        }

        public bool Exists(int id1, int id2)
        {
            Tuple<int, int> key = new Tuple<int, int>(id1, id2);
            return this.ContainsKey(key);

        }
    }
}
