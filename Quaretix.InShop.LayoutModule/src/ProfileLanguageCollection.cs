using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// The languages of shop profiles; the licence limits their number (ProfileLanguagesValidator).
    /// </summary>
    public class ProfileLanguageCollection : BasicCollection
    {
        public ProfileLanguageCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }
    }
}
