using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The editor of a group of product properties in the list's edit form: its code, name and description in the active language.
    /// </summary>
    public class PropertyGroupsCodebookEdit : CodebookEditControl
    {
        public PropertyGroupsCodebookEdit()
        {
            AddField("TextID", true);
            AddField("Name", true);
            AddField("Description", false);
        }

        protected override Type ItemType
        {
            get { return typeof(PropertyGroup); }
        }

        protected override BaseBusinessObject NewItem()
        {
            return new PropertyGroup(Infrastructure.BusinessCore);
        }
    }
}
