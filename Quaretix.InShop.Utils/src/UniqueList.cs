using System;
using System.Collections.Generic;

namespace Quaretix.InShop.Utils
{
    /// <summary>
    /// A list of strings that keeps each text once (compared ignoring case under the current
    /// culture; the first spelling added stays).
    /// </summary>
    public class UniqueList : List<string>
    {
        private readonly Dictionary<string, bool> _uniqTable = new Dictionary<string, bool>(StringComparer.CurrentCultureIgnoreCase);

        public new void Add(string item)
        {
            if (!_uniqTable.ContainsKey(item))
            {
                _uniqTable.Add(item, true);
                base.Add(item);
            }
        }
    }
}
