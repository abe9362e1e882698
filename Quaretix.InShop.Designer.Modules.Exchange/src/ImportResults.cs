/*
 * Shows per-object-type import counts in a property grid. ShowResults walks the result dictionary
 * and, for each object type ID, adds a header and then a fixed set of count rows. Captions come
 * from the language manager's "Exchanges" section under "ImportResult." plus a key, with built-in
 * Czech defaults as fallback. Rows are only appended; nothing here clears the grid.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.BusinessLayer;


namespace Quaretix.InShop.Designer.Modules.Exchange
{
	public partial class ImportResults : UserControl
	{
        public ImportResults()
        {
            InitializeComponent();
        }

        public void ShowResults(RecordCountsByObjectType results)
        {
            showResults(results);
        }

        private void avPropertyGrid1_Paint(object sender, PaintEventArgs e) {
        
        }

        private void showResults(RecordCountsByObjectType results)
        {
            foreach (int IDISObjectType in results.Keys)
            {
                showResults(IDISObjectType, results[IDISObjectType]);
            }

        }

        /// <summary>
        /// Rows appear in a fixed order: total in file, imported, the "from that" label, four
        /// indented detail rows, then ignored and failed totals.
        /// </summary>
        private void showResults(int IDISObjectType, RecordCounts results)
        {
            //default header
            addObjectHeader(IDISObjectType);

            AddRow("totalcountinfile", "Z celkového počtu", results.TotalCountInFile);
            // The imported count is the sum of added, edited, deleted and unchanged records. For
            // example, 3 + 2 + 0 + 5 gives 10.
            AddRow("successimported", "Naimportováno", results.AddedCount + results.EditedCount + results.DeletedCount + results.UnchangedCount);
            AddText("fromthat", getText("fromthat", "z toho:"));

            //sub x
            AddRow("addedcount", "přidáno", results.AddedCount, 20);
            AddRow("editedcount", "opraveno", results.EditedCount, 20);
            AddRow("deletedcount", "smazáno", results.DeletedCount, 20);
            AddRow("unchangedcount", "beze změny", results.UnchangedCount, 20);

            // The ignored and failed rows each add up the new, edit and delete variants.
            AddRow("ignoredcount", "ignorováno", results.IgnoredNewCount + results.IgnoredEditingCount + results.IgnoredDeletingCount);
            AddRow("errorneouscount", "neúspěných", results.FailedAddCount + results.FailedDeleteCount + results.FailedEditCount);

        }

        private void addObjectHeader(int IDISObjectType)
        {                                      
            ISObjectType objectType = new ISObjectType(InstanceInfo.Infrastructure.BusinessCore, IDISObjectType);
            // The ID is cast directly to the enum. An ID with no enum member prints as its number,
            // so the key becomes "Object." followed by that number, and the number also serves as
            // the header.
            ISObjectTypeEnum x = (ISObjectTypeEnum)IDISObjectType;
            string objecttypeName = "Object." + x.ToString();
            // For example, PRODUCT looks up "ImportResult.Object.PRODUCT" and falls back to
            // "Zboží".
            string txt = getText(objecttypeName, getDefResultHeader(x));
            AddHeader(objecttypeName, txt);
        }

        private string getDefResultHeader(ISObjectTypeEnum objecttype)
        {
            switch (objecttype)
            {
                case ISObjectTypeEnum.PRODUCT: return "Zboží";
                case ISObjectTypeEnum.LEVEL: return "Kategorie";
                case ISObjectTypeEnum.MANUFACTURER: return "Výrobci";
                case ISObjectTypeEnum.PRICELIST: return "Ceníky";
                case ISObjectTypeEnum.PROPERTY: return "Vlastnosti";
                case ISObjectTypeEnum.PROPERTYGROUP: return "Skupiny vlastností";
                case ISObjectTypeEnum.PROPERTYTEXTVALUE: return "Hodnoty vlastností";
                case ISObjectTypeEnum.ACCOUNT: return "Zákazníci";
                case ISObjectTypeEnum.ORDER: return "Objednávky";
                case ISObjectTypeEnum.ORDEREDPRODUCT: return "Položky objednávek";
                case ISObjectTypeEnum.ACCOUNTGROUP: return "Skupiny zákazníků";
                case ISObjectTypeEnum.COMPONENTGROUP: return "Skupiny komponent";
                case ISObjectTypeEnum.COUNTRY: return "Země";
                case ISObjectTypeEnum.CURRENCY: return "Měny";
                case ISObjectTypeEnum.SUPPLIER: return "Dodavatelé";
                case ISObjectTypeEnum.VATRATE: return "Sazby DPH";
                // Types without a Czech name fall back to the enum member name.
                default: return objecttype.ToString();
            }
        }

        private void AddHeader(string key, string header)
        {
            grid.AddHeader(key, header, true, 0);
        }

        private void AddText(string key, string header) {
            grid.AddStringPropertyItemReadOnly(key, header, string.Empty, false, false, 0);
        }

        private void AddRow(string key, string defCaption, int value)
        {
            AddRow(key, defCaption, value, 0);
        }

        private void AddRow(string key, string defCaption, int value, int leftMargin)
        {
            grid.AddIntegerPropertyItem(key, getText(key, defCaption), value, false, leftMargin);
        }

        /// <summary>
        /// Returns def when there is no language manager or when the lookup yields null or an empty
        /// string.
        /// </summary>
        private string getText(string key, string def)
        {
            if (InstanceInfo.Infrastructure.LanguageManager != null)
            {
                string txt = InstanceInfo.Infrastructure.LanguageManager.GetString("Exchanges", "ImportResult." + key);
                if (string.IsNullOrEmpty(txt)) txt = def;
                return txt;
            }
            else
                return def;
        }
	}
}
