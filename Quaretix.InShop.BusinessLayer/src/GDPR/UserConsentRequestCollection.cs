/*
 * A named collection for consent request objects. It can be built three ways: standalone by name,
 * tied to an owning business object through the protected constructor, or from a parent
 * collection.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using System.Data.SqlClient;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    public class UserConsentRequestCollection : BasicCollection
    {
        public UserConsentRequestCollection(BusinessCore core, string Name)
            : base(core, Name)
        {
        }

        protected UserConsentRequestCollection(BusinessCore core, string Name, BaseBusinessObject Owner)
            : base(core, Name, Owner) {
        }

        public UserConsentRequestCollection(BasicCollection parentCollection)
            : base(parentCollection)
        {
        }
    }

}
