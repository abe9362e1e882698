/*
 * Carries the newly active language to handlers of a language change; the constructor stores it,
 * and the property only reads it back.
 */
using System;

namespace Quaretix.InShop.Designer.Languages
{
    public class LanguageChangedEventArgs : EventArgs
    {
        private LanguageInfo activeLanguage;

        public LanguageChangedEventArgs(LanguageInfo activeLanguage)
        {
            this.activeLanguage = activeLanguage;
        }
        public LanguageInfo ActiveLanguage { get { return activeLanguage; } }
    }
}
