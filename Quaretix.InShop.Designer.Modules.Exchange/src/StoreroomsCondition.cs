/*
 * Storeroom selection condition. It shows the chosen storerooms' names joined by commas, shows
 * "Vybrat sklady" when none are chosen, and exposes the same list as Storerooms.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.DataExchange;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    //==============================================
    public class StoreroomsCondition : CodebookCondition<Storeroom>
    {
        public StoreroomsCondition(string keys, List<Storeroom> storerooms) : base(keys, storerooms)
        {
        }

        protected override string getEmptyText()
        {
            return "Vybrat sklady";
        }

        public List<Storeroom> Storerooms
        {
            get { return MainItems; }
        }
    }
}
