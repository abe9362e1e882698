/*
 * Lets the user give each main codebook and each catalog data list its own import setting and
 * mapping. LoadConfig rebuilds panel1 as two sections, each a spacer, a title label and one
 * CodebookSettingControl per list. Each control starts from the stored setting for its type or the
 * common setting, and from any stored mapping. Every DataChanged writes that control's state
 * straight into the shared ImportCatalogData through Control_DataChanged. ValidateForm calls
 * FillData, which writes every control again, and the page never blocks continuing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer;
using Quaretix.InShop.BusinessLayer;


namespace Quaretix.InShop.Designer.Modules.Exchange
{
    public partial class ImportCatalogPage3 : UserControl, IWizzardItem
    {
        /// <summary>
        /// The shared wizard data object. FillData and Control_DataChanged change its
        /// SettingsForDatasets and Mappings in place, so other pages see the edits.
        /// </summary>
        private ImportCatalogData _Data;

        public ImportCatalogPage3()
        {
            InitializeComponent();
        }

        public event EventHandler StateChanged;

        public WizardPagesList Pages { get; set; }

        public bool CancelAction()
        {
            return true;
        }

        /// <summary>
        /// For each setting control, this replaces the stored setting for its type with the
        /// control's own, which moves that setting to the end of the list. It then replaces the
        /// stored mapping and leaves no entry when the control returns null. For example, a
        /// PRICELIST entry disappears if the control's Mappings is null.
        /// </summary>
        public void FillData()
        {
            foreach (Control control in panel1.Controls)
            {
                if (control is CodebookSettingControl)
                {
                    CodebookSettingControl ctrl = control as CodebookSettingControl;
                    // Only the first setting of the type is removed, so one entry per type holds
                    // only if the list had no duplicates.
                    DatasetImportSetting setting = _Data.SettingsForDatasets.Find(item => item.ISObjectType == ctrl.ISObjectType);
                    if (setting != null)
                        _Data.SettingsForDatasets.Remove(setting);
                    _Data.SettingsForDatasets.Add(ctrl.Setting);

                    // As on every change (Control_DataChanged): a list without mapping keeps
                    // none (its control's empty list left every record of the list unmapped).
                    if (ctrl.MappingDisabled) continue;
                    ISObjectMappingList mappings = ctrl.Mappings;
                    // Removing before Add avoids a duplicate-key failure when the type is already
                    // mapped.
                    if (_Data.Mappings.ContainsKey(ctrl.ISObjectType))
                        _Data.Mappings.Remove(ctrl.ISObjectType);
                    if (mappings != null)
                        _Data.Mappings.Add(ctrl.ISObjectType, mappings);
                }
            }
        }

        /// <summary>
        /// Same write-back as FillData for one control. Unlike FillData, it stores the control's
        /// Mappings as returned, without a null check.
        /// </summary>
        private void Control_DataChanged(object sender, EventArgs e)
        {
            CodebookSettingControl ctrl = sender as CodebookSettingControl;
            // Only the first matching setting is removed before the control's current setting is
            // appended.
            int index = _Data.SettingsForDatasets.FindIndex(item => item.ISObjectType == ctrl.ISObjectType);
            if (index >= 0)
                _Data.SettingsForDatasets.RemoveAt(index);
            _Data.SettingsForDatasets.Add(ctrl.Setting);

            if (!ctrl.MappingDisabled)
            {
                if (_Data.Mappings.ContainsKey(ctrl.ISObjectType))
                    _Data.Mappings[ctrl.ISObjectType] = ctrl.Mappings;
                else
                    _Data.Mappings.Add(ctrl.ISObjectType, ctrl.Mappings);
            }
        }

        private string getText(string key)
        {
            return getText(key, string.Empty);
        }
        /// <summary>
        /// Looks up a localized text for this control by key and uses defText when the result is
        /// null or empty. The one-argument overload falls back to an empty string.
        /// </summary>
        private string getText(string key, string defText)
        {
            string result = InstanceInfo.Infrastructure.LanguageManager.GetString(this, key);
            if (string.IsNullOrEmpty(result))
                result = defText;
            return result;
        }

        public void LoadConfig(IExchangeData ExchangeData)
        {
            // The cast throws if the data is not ImportCatalogData.
            _Data = (ImportCatalogData)ExchangeData;
            panel1.SuspendLayout();
            // The list is copied first because disposing a child also removes it from
            // panel1.Controls, which would change the collection while it is being walked.
            foreach (Control ctrl in panel1.Controls.OfType<Control>().ToList())
            {
                ctrl.Dispose();
            }
            panel1.Controls.Clear();

            // Every item docks to the top and is then brought to the front, so each one lands
            // below the ones added before it. The visible order therefore follows the order of
            // adding.
            Panel dummyPanel = new Panel();
            dummyPanel.Height = 15;
            dummyPanel.Dock = DockStyle.Top;
            panel1.Controls.Add(dummyPanel);
            dummyPanel.BringToFront();

            Label lblTitleMainCodebooks = new Label();
            lblTitleMainCodebooks.Text = getText("MainCodebooks", "Základní seznamy");
            lblTitleMainCodebooks.Font = new System.Drawing.Font(lblTitleMainCodebooks.Font.FontFamily, 10, FontStyle.Bold);
            lblTitleMainCodebooks.ForeColor = Color.CornflowerBlue;
            panel1.Controls.Add(lblTitleMainCodebooks);
            lblTitleMainCodebooks.Dock = DockStyle.Top;
            lblTitleMainCodebooks.BringToFront();

            DatasetImportSetting commonSetting = _Data.CommonSetting;

            bool first = true;
            // A control is made for every main codebook, even one absent from the XML. A dataset
            // counts as present only with ItemsCount > 0, so an empty codebook gets IsInXML false
            // and no external objects.
            foreach (ISObjectTypeEnum codebook in ImportCatalogPage1.AllMainCodebooks)
            {
                DatasetInXML dataset = _Data.AllMainCodebooks.Find(item => item.ISObjectType == codebook && item.ItemsCount > 0);

                CodebookSettingControl control = new CodebookSettingControl();
                control.Visible = false; //temporary invisible, efficiency sake
                control.ISObjectType = codebook;
                control.IsInXML = dataset != null;
                if (dataset != null)
                {
                    control.ExternalObjects = dataset.Items;
                    control.HasLangAttrs = dataset.HasLangAttrs;
                }
                // The first control gets top and bottom borders and the rest only a bottom one, so
                // neighbours share a single line.
                if (first)
                    control.Borders = Border3DSide.Top | Border3DSide.Bottom;
                else
                    control.Borders = Border3DSide.Bottom;
                first = false;
                // VAT rates get no missing-key mode option.
                control.MissingModeVisible = codebook != ISObjectTypeEnum.VATRATE;
                control.DataChanged += Control_DataChanged;
                panel1.Controls.Add(control);
                control.Localize();
                control.Dock = DockStyle.Top;
                control.BringToFront();
                // Uses the stored setting for this type if there is one, otherwise the shared
                // common setting.
                DatasetImportSetting setting = _Data.SettingsForDatasets.Find(item => item.ISObjectType == control.ISObjectType);
                if (setting != null)
                    control.Setting = setting;
                else
                    control.Setting = commonSetting;

                if (_Data.Mappings.ContainsKey(codebook))
                    control.Mappings = _Data.Mappings[codebook];
                else
                    control.Mappings = null;

                // The control becomes visible only once it is fully configured.
                control.Visible = true;
            }

            Panel dummyPanel2 = new Panel();
            dummyPanel2.Height = 15;
            dummyPanel2.Dock = DockStyle.Top;
            panel1.Controls.Add(dummyPanel2);
            dummyPanel2.BringToFront();

            Label lblTitleDataLists = new Label();
            lblTitleDataLists.Text = getText("CatalogueData", "Data katalogu");
            lblTitleDataLists.Font = new System.Drawing.Font(lblTitleMainCodebooks.Font.FontFamily, 10, FontStyle.Bold);
            lblTitleDataLists.ForeColor = Color.CornflowerBlue;
            panel1.Controls.Add(lblTitleDataLists);
            lblTitleDataLists.Dock = DockStyle.Top;
            lblTitleDataLists.BringToFront();

            // Every catalog data list comes from the XML, so IsInXML is always true. Mapping stays
            // enabled only for PRICELIST and LANGUAGE, and GLOBALSETTSECTION hides the missing-key
            // mode.
            first = true;
            foreach (DatasetInXML dataset in _Data.AllDataLists)
            {
                CodebookSettingControl control = new CodebookSettingControl();
                control.Visible = false; //temporary invisible, efficiency sake
                control.ISObjectType = dataset.ISObjectType;
                control.IsInXML = true;
                control.MappingDisabled = dataset.ISObjectType != ISObjectTypeEnum.PRICELIST && dataset.ISObjectType != ISObjectTypeEnum.LANGUAGE;
                control.MissingModeVisible = dataset.ISObjectType != ISObjectTypeEnum.GLOBALSETTSECTION;
                control.ExternalObjects = dataset.Items;
                control.HasLangAttrs = dataset.HasLangAttrs;
                control.DataChanged += Control_DataChanged;
                if (first)
                    control.Borders = Border3DSide.Top | Border3DSide.Bottom;
                else
                    control.Borders = Border3DSide.Bottom;
                first = false;
                panel1.Controls.Add(control);
                control.Localize();
                control.Dock = DockStyle.Top;
                control.BringToFront();
                DatasetImportSetting setting = _Data.SettingsForDatasets.Find(item => item.ISObjectType == control.ISObjectType);
                if (setting != null)
                    control.Setting = setting;
                else
                    control.Setting = commonSetting;

                if (_Data.Mappings.ContainsKey(dataset.ISObjectType))
                    control.Mappings = _Data.Mappings[dataset.ISObjectType];
                else
                    control.Mappings = null;

                control.Visible = true;
            }
            // Layout is resumed once, after all controls are in place.
            panel1.ResumeLayout();
        }

        /// <summary>
        /// Writes every control's state back and always passes.
        /// </summary>
        public bool ValidateForm()
        {
            FillData();
            return true;
        }

        /// <summary>
        /// This page never blocks moving on.
        /// </summary>
        public bool CanContinue { get { return true; } }

    }
}
