using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.GDPR;

namespace Quaretix.InShop.Designer.Codebooks.GDPR
{
    /// <summary>
    /// The editor of a reason of personal data processing in the list's edit form: its code, name, order and the title and text of the consent.
    /// </summary>
    public class ProcessingReasonCodebookEdit : CodebookEditControl
    {
        public ProcessingReasonCodebookEdit()
        {
            AddField("TextID", true);
            AddField("Code", false);
            AddField("Name", true);
            AddField("Ordering", false);
            AddField("ConsentTitle", false);
            AddField("ConsentDescription", false);
        }

        protected override Type ItemType
        {
            get { return typeof(ProcessingReason); }
        }

        protected override BaseBusinessObject NewItem()
        {
            return new ProcessingReason(Infrastructure.BusinessCore);
        }
    }
}
