/*
 * A consent request collection owned by a UserConsent. It makes the base class's protected owner
 * constructor public, with the owner narrowed to UserConsent, and keeps the name-only and
 * parent-collection constructors.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using System.Data.SqlClient;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    public class UserConsentRequestCollectionForConsent : UserConsentRequestCollection
    {
        public UserConsentRequestCollectionForConsent(BusinessCore core, string Name)
            : base(core, Name)
        {
        }
        public UserConsentRequestCollectionForConsent(BasicCollection parentCollection)
            : base(parentCollection)
        {
        }

        public UserConsentRequestCollectionForConsent(BusinessCore core, string Name, UserConsent Owner)
            : base(core, Name, Owner)
        {
        }
    }

}
