using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The editor of a product property in an edit form: its code and name in the active language.
    /// </summary>
    public class PropertiesCodebookEdit : CodebookEditControl
    {
        public PropertiesCodebookEdit()
        {
            AddField("TextID", true);
            AddField("Name", true);
        }

        protected override Type ItemType
        {
            get { return typeof(Property); }
        }

        protected override BaseBusinessObject NewItem()
        {
            return new Property(Infrastructure.BusinessCore);
        }
    }
}
