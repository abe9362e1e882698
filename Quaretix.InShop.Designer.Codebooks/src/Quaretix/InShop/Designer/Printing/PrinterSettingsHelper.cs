/*
 * Builds a modal dialog at run time: the list's settings control on top, then radio buttons for
 * all or selected items, then OK and Cancel. It is localized through the language manager when
 * infrastructure is given. Cancel returns EPrintCollectionType.None and leaves printSettings
 * unchanged. OK first copies every public, readable, non-indexed property declared by the settings
 * control's own class into printSettings under its name, then returns All or Selected.
 */
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Printing
{
    /// <summary>
    /// Asks before a print which items to print (all or the selected ones), showing the list's own
    /// print settings (its settings control) above; the settings control's values go into
    /// printSettings under their property names.
    /// </summary>
    public static class PrinterSettingsHelper
    {
        public static EPrintCollectionType Show(DesignerInfrastructure infrastructure, PrinterTemplate template, Hashtable printSettings, UserControl settingsControl)
        {
            using (Form form = new Form())
            {
                form.Name = "PrinterSettingsForm";
                // The title is the template's TemplateName, or its Name when that is null; no
                // template gives an empty title.
                form.Text = template == null ? string.Empty : (template.TemplateName ?? template.Name);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = form.MaximizeBox = false;
                FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(8) };
                if (settingsControl != null)
                    panel.Controls.Add(settingsControl);
                // rbAll starts checked, so confirming without a change prints all items.
                RadioButton rbAll = new RadioButton { Name = "rbAll", Text = "Vše", Checked = true, AutoSize = true };
                RadioButton rbSelected = new RadioButton { Name = "rbSelected", Text = "Vybrané", AutoSize = true };
                Button btnOK = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK };
                Button btnCancel = new Button { Name = "btnCancel", Text = "Storno", DialogResult = DialogResult.Cancel };
                panel.Controls.AddRange(new Control[] { rbAll, rbSelected, btnOK, btnCancel });
                form.Controls.Add(panel);
                // Enter confirms and Esc cancels through these buttons' DialogResult values.
                form.AcceptButton = btnOK;
                form.CancelButton = btnCancel;
                form.AutoSize = true;
                form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                if (infrastructure != null)
                    infrastructure.LanguageManager.LocalizeControl(form);
                if (form.ShowDialog() != DialogResult.OK)
                    return EPrintCollectionType.None;
                if (settingsControl != null && printSettings != null)
                    foreach (PropertyInfo property in settingsControl.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                        if (property.CanRead && property.GetIndexParameters().Length == 0)
                            printSettings[property.Name] = property.GetValue(settingsControl, null);
                return rbAll.Checked ? EPrintCollectionType.All : EPrintCollectionType.Selected;
            }
        }
    }
}
