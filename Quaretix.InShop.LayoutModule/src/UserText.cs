/*
 * A business object for one user text, holding an identifier and its text. Both are read through
 * CheckAttributes and written through SetAttrribute into a UserTextAttributes record. The
 * constructor that takes only a BusinessCore makes a new, unsaved text; the others load one by
 * primary key or from object data already read.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// A text the shop's owner writes for the shop or its mails, found by its identifier
    /// (LayoutModule.GetUserText).
    /// </summary>
    public class UserText : BaseBusinessObject
    {
        private UserTextAttributes _Attributes = new UserTextAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public UserText(BusinessCore inBusinessCore) : base(inBusinessCore) { }

        public UserText(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        public UserText(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        public string UserTextIdentifier
        {
            get
            {
                CheckAttributes("UserTextIdentifier");
                return _Attributes.UserTextIdentifier;
            }
            // Changing the identifier changes which lookup by identifier finds this text.
            set { _Attributes.UserTextIdentifier = SetAttrribute(ref _Attributes.UserTextIdentifier, value); }
        }

        public string Text
        {
            get
            {
                CheckAttributes("Text");
                return _Attributes.Text;
            }
            set { _Attributes.Text = SetAttrribute(ref _Attributes.Text, value); }
        }
    }
}
