namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A shop profile (BusinessCore.ActiveProfile): its default language and the languages it offers.
    /// </summary>
    public interface IProfile
    {
        Language DefaultLanguage { get; }

        bool IsLanguageEnabled(int idLanguage);
    }
}
