/*
 * Stored fields linking a profile to a language. IDProfileLanguage is the primary key, IDProfile
 * and IDLanguage point to the two sides, and int.MinValue marks an ID not yet set.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// Stored fields of a language of a shop profile.
    /// </summary>
    public class ProfileLanguageAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDProfileLanguage;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDProfileLanguage = Value;
        }

        public int IDProfileLanguage = int.MinValue;
        public int IDProfile = int.MinValue;
        public int IDLanguage = int.MinValue;
        public bool IsDefault;
    }
}
