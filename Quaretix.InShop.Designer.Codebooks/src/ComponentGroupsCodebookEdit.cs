using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The editor of a group of product components in an edit form: its code and name.
    /// </summary>
    public class ComponentGroupsCodebookEdit : CodebookEditControl
    {
        public ComponentGroupsCodebookEdit()
        {
            AddField("TextID", true);
            AddField("Name", true);
        }

        protected override Type ItemType
        {
            get { return typeof(ComponentGroup); }
        }

        protected override BaseBusinessObject NewItem()
        {
            return new ComponentGroup(Infrastructure.BusinessCore);
        }
    }
}
