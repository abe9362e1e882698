/*
 * Builds and shows a modal category picker on the spot: an AVCategoryTreeView fills the form, with
 * OK and Cancel buttons below it. OK is enabled only while the selected level's type is in the
 * allowed list, and a double click acts as OK only then. Infrastructure must be set before
 * ShowDialog, because the tree receives it before loading.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary
{
    /// <summary>
    /// A dialog with the catalogue's category tree (of the shop of Infrastructure, which the module
    /// sets) in which a category of the given level types is chosen.
    /// </summary>
    public static class CategorySelectorHelper
    {
        /// <summary>
        /// Shared by every call; the last value assigned is the one used.
        /// </summary>
        public static DesignerInfrastructure Infrastructure { get; set; }

        /// <summary>
        /// The chosen category; null when the dialog is cancelled.
        /// </summary>
        public static Level ShowDialog(List<EnumLevelType> levelTypes)
        {
            using (Form form = new Form())
            {
                AVCategoryTreeView tree = new AVCategoryTreeView();
                Button btnOK = new Button();
                Button btnCancel = new Button();

                tree.Name = "tvCategories";
                tree.Infrastructure = Infrastructure;
                tree.Dock = DockStyle.Fill;
                tree.HideSelection = false;
                tree.AfterSelect += delegate
                {
                    Level selected = tree.GetSelectedLevel();
                    // No selection, or a level whose type is outside levelTypes, disables OK.
                    btnOK.Enabled = selected != null && levelTypes.Contains((EnumLevelType)selected.Type);
                };
                // Goes through PerformClick, so the dialog closes with OK just as a button click
                // would, and only while OK is enabled.
                tree.DoubleClick += delegate { if (btnOK.Enabled) btnOK.PerformClick(); };

                FlowLayoutPanel buttons = new FlowLayoutPanel();
                buttons.FlowDirection = FlowDirection.RightToLeft;
                buttons.Dock = DockStyle.Bottom;
                buttons.Height = 32;
                btnCancel.Name = "btnCancel";
                btnCancel.Text = "Storno";
                btnCancel.DialogResult = DialogResult.Cancel;
                btnOK.Name = "btnOK";
                btnOK.Text = "OK";
                btnOK.Enabled = false;
                btnOK.DialogResult = DialogResult.OK;
                buttons.Controls.Add(btnCancel);
                buttons.Controls.Add(btnOK);

                form.Name = "CategorySelector";
                form.Text = "Výběr kategorie";
                form.ClientSize = new Size(360, 420);
                form.StartPosition = FormStartPosition.CenterParent;
                form.AcceptButton = btnOK;
                form.CancelButton = btnCancel;
                // The filling tree is added first, so the bottom panel takes its strip and the
                // tree fills the rest.
                form.Controls.Add(tree);
                form.Controls.Add(buttons);
                // Loads only after the tree has received Infrastructure.
                tree.LoadTree();

                // The selection is read after the dialog closes but before the using block
                // disposes the form.
                return form.ShowDialog() == DialogResult.OK ? tree.GetSelectedLevel() : null;
            }
        }
    }
}
