/*
 * Wraps one ProfileLanguageAttributes record. Each getter calls CheckAttributes with the field
 * name before reading, and Language is loaded lazily through GetPropertyValue from IDLanguage and
 * cached in _Language.
 */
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
        private Language _Language;

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public ProfileLanguage(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        public ProfileLanguage(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        public int IDLanguage
        {
            get
            {
                CheckAttributes("IDLanguage");
                return _Attributes.IDLanguage;
            }
        }

        public Language Language
        {
            // Each read passes the cached object and IDLanguage to GetPropertyValue and stores
            // whatever comes back, so the cache follows the current IDLanguage.
            get { return _Language = (Language)GetPropertyValue("Language", _Language, IDLanguage); }
        }

        /// <summary>
        /// The profile's default language (the shop's, and the status bar's fallback).
        /// </summary>
        public bool IsDefault
        {
            get
            {
                CheckAttributes("IsDefault");
                return _Attributes.IsDefault;
            }
            // IsDefault is the only settable field here; it goes through SetAttrribute with the
            // field name "IsDefault", and IDLanguage has no setter.
            set { _Attributes.IsDefault = SetAttrribute(ref _Attributes.IsDefault, value, "IsDefault"); }
        }
    }
}
