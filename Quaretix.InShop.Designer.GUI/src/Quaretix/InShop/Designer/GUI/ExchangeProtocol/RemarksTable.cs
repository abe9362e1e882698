using System.Collections.Generic;

namespace Quaretix.InShop.Designer.GUI.ExchangeProtocol
{
    /// <summary>
    /// The values an error pattern extracted from an exception, each with its label (e.g.
    /// "Table" = "ORDERS"), in the order found.
    /// </summary>
    public class RemarksTable : List<KeyValuePair<string, string>>
    {
        public void Add(string label, string value)
        {
            Add(new KeyValuePair<string, string>(label, value));
        }
    }
}
