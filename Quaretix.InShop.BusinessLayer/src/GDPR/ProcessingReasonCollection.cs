/*
 * A named collection built on BasicCollection. The public constructor makes a standalone
 * collection, and the protected one ties it to an owning business object.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    public class ProcessingReasonCollection : BasicCollection
    {
        public ProcessingReasonCollection(BusinessCore core, string Name)
            : base(core, Name)
        { }

        protected ProcessingReasonCollection(BusinessCore core, string Name, BaseBusinessObject Owner)
            : base(core, Name, Owner)
        { }
    }
}
