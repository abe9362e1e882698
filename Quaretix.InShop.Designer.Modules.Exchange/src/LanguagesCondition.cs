/*
 * Language selection condition. It shows the chosen languages' names joined by commas, shows
 * "Vybrat jazyky" when none are chosen, and exposes the same list as Languages.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.DataExchange;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// prozatim takhle
    /// 
    /// </summary>
    public class LanguagesCondition : CodebookCondition<Language>
    {
        public LanguagesCondition(string keys, List<Language> languages) : base(keys, languages)
        {
        }

        protected override string getEmptyText()
        {
            return "Vybrat jazyky";
        }

        public List<Language> Languages
        {
            get { return MainItems; }
        }
    }
}
