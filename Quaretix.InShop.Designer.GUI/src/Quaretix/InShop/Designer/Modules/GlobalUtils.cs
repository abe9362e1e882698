using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Helpers the modules share through the infrastructure.
    /// </summary>
    public class GlobalUtils
    {
        /// <summary>
        /// Gives the grid's columns the headers of the selected language: the text of the key
        /// "&lt;gridName&gt;.&lt;column name&gt;" (the key form of the language's control texts); a
        /// column without a text keeps its header.
        /// </summary>
        public void SetGridColumnHeaders(LanguageManager languageManager, BusinessCore businessCore, DataGridView grid, string gridName)
        {
            foreach (DataGridViewColumn column in grid.Columns)
            {
                string text = languageManager.GetString(gridName + "." + column.Name);
                if (!string.IsNullOrEmpty(text))
                    column.HeaderText = text;
            }
        }
    }
}
