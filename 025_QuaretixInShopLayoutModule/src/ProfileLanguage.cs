using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// A language a shop profile offers.
    /// </summary>
    public class ProfileLanguage : BaseBusinessObject
    {
        private ProfileLanguageAttributes _Attributes = new ProfileLanguageAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public ProfileLanguage(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        public ProfileLanguage(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
    }
}
