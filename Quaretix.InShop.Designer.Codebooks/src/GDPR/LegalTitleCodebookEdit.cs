using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.GDPR;

namespace Quaretix.InShop.Designer.Codebooks.GDPR
{
    /// <summary>
    /// The editor of a legal title of personal data processing in the list's edit form: its code and name and whether the user's consent is required.
    /// </summary>
    public class LegalTitleCodebookEdit : CodebookEditControl
    {
        public LegalTitleCodebookEdit()
        {
            AddField("TextID", true);
            AddField("Code", false);
            AddField("Name", true);
            AddField("UserConsentRequired", false);
        }

        protected override Type ItemType
        {
            get { return typeof(LegalTitle); }
        }

        protected override BaseBusinessObject NewItem()
        {
            return new LegalTitle(Infrastructure.BusinessCore);
        }
    }
}
