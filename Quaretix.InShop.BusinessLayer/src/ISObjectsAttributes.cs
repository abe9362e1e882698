/*
 * Abstract attribute bases that add integer ID fields (a setting holder, a language-dependant ID,
 * or both) to the MicroCore object attributes.
 */
namespace Quaretix.InShop.BusinessLayer
{
    internal abstract class ISObjectBaseWithSettingAttributes : Quaretix.InShop.MicroCore.ISObjectBaseAttributes
    {
        /// <summary>
        /// Starts at int.MinValue until a caller assigns it.
        /// </summary>
        public int IDSettingHolder = int.MinValue;
    }

    /// <summary>
    /// Inherits IDLanguageDependant, so subclasses carry both IDs.
    /// </summary>
    internal abstract class LangISObjectBaseWithSettingAttributes : LangISObjectBaseAttributes
    {
        public int IDSettingHolder = int.MinValue;
    }

    internal abstract class LangISObjectBaseAttributes : Quaretix.InShop.MicroCore.ISObjectBaseAttributes
    {
        public int IDLanguageDependant = int.MinValue;
    }
}
