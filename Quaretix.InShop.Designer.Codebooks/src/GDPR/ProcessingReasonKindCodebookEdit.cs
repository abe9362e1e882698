using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.GDPR;

namespace Quaretix.InShop.Designer.Codebooks.GDPR
{
    /// <summary>
    /// The editor of a kind of personal data processing in the list's edit form: its code, name, whom it is for, whether it is on and its order.
    /// </summary>
    public class ProcessingReasonKindCodebookEdit : CodebookEditControl
    {
        public ProcessingReasonKindCodebookEdit()
        {
            AddField("TextID", true);
            AddField("Name", true);
            AddField("TargetType", true);
            AddField("Enabled", false);
            AddField("Ordering", false);
        }

        protected override Type ItemType
        {
            get { return typeof(ProcessingReasonKind); }
        }

        protected override BaseBusinessObject NewItem()
        {
            return new ProcessingReasonKind(Infrastructure.BusinessCore);
        }
    }
}
