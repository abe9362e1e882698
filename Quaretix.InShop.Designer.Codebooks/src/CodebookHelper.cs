using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// Opens the lists: in a control of a module (InstantiateCodebook), in a window to pick items
    /// from (ShowCodebookForSelection) or to look at (ShowCodebook); and an editor for one item
    /// (ShowEditFormForOneItem).
    /// </summary>
    public static class CodebookHelper
    {
        public static void InstantiateCodebook(Control parent, bool dockFill, BaseCodebook codebook, DesignerInfrastructure infrastructure, InterModuleMethodInvoker invoker)
        {
            InstantiateCodebook(parent, dockFill, codebook, true, infrastructure, invoker, null);
        }

        public static void InstantiateCodebook(Control parent, bool dockFill, BaseCodebook codebook, DesignerInfrastructure infrastructure, InterModuleMethodInvoker invoker, CodebookParameter[] parameters)
        {
            InstantiateCodebook(parent, dockFill, codebook, true, infrastructure, invoker, parameters);
        }

        /// <summary>
        /// Puts the list into parent (filling it when dockFill), gives it the infrastructure, the
        /// invoker and the parameters (properties of the list by name), reads its settings, builds
        /// its screen and, when prepareData, reads its items.
        /// </summary>
        public static void InstantiateCodebook(Control parent, bool dockFill, BaseCodebook codebook, bool prepareData, DesignerInfrastructure infrastructure, InterModuleMethodInvoker invoker, CodebookParameter[] parameters)
        {
            codebook.Invoker = invoker;
            codebook.Infrastructure = infrastructure;
            ApplyParameters(codebook, parameters);
            if (dockFill)
                codebook.Dock = DockStyle.Fill;
            if (parent != null)
                parent.Controls.Add(codebook);
            codebook.InitializeCodebook();
            codebook.PrepareGUI();
            if (prepareData)
                codebook.EnsureData();
        }

        /// <summary>
        /// Sets the list's properties named by the parameters (a name it lacks is an error).
        /// </summary>
        private static void ApplyParameters(BaseCodebook codebook, CodebookParameter[] parameters)
        {
            if (parameters == null)
                return;
            foreach (CodebookParameter parameter in parameters)
            {
                PropertyInfo property = codebook.GetType().GetProperty(parameter.Name, BindingFlags.Public | BindingFlags.Instance);
                if (property == null || !property.CanWrite)
                    throw new ArgumentException("The codebook " + codebook.GetType().Name + " has no property " + parameter.Name);
                property.SetValue(codebook, parameter.Value, null);
            }
        }

        public static List<BaseBusinessObject> ShowCodebookForSelection(bool multiSelect, BaseCodebook codebook, DesignerInfrastructure infrastructure)
        {
            return ShowCodebookForSelection(multiSelect, codebook, infrastructure, infrastructure.InterModuleMethodInvoker, new CodebookParameter[0]);
        }

        public static List<BaseBusinessObject> ShowCodebookForSelection(bool multiSelect, BaseCodebook codebook, DesignerInfrastructure infrastructure, InterModuleMethodInvoker invoker)
        {
            return ShowCodebookForSelection(multiSelect, codebook, infrastructure, invoker, new CodebookParameter[0]);
        }

        /// <summary>
        /// Shows the list in a window to pick one item (or several, multiSelect); the items picked,
        /// none when the user cancels.
        /// </summary>
        public static List<BaseBusinessObject> ShowCodebookForSelection(bool multiSelect, BaseCodebook codebook, DesignerInfrastructure infrastructure, InterModuleMethodInvoker invoker, params CodebookParameter[] parameters)
        {
            List<BaseBusinessObject> result = new List<BaseBusinessObject>();
            using (MasterModalDialog dialog = new MasterModalDialog())
            {
                codebook.ShowAsModal = true;
                codebook.MasterModalDialog = dialog;
                dialog.Codebook = codebook;
                InstantiateCodebook(dialog.ClientArea, true, codebook, true, infrastructure, invoker, parameters);
                codebook.DataGrid.MultiSelect = multiSelect;
                dialog.Text = codebook.ModalWindowCaption;
                try
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                        result.AddRange(codebook.GetSelectedObjects());
                }
                finally
                {
                    codebook.FinalizeCodebook();
                }
            }
            return result;
        }

        /// <summary>
        /// Shows the list in a window to look at and work with.
        /// </summary>
        public static void ShowCodebook(BaseCodebook codebook, DesignerInfrastructure infrastructure, InterModuleMethodInvoker invoker)
        {
            using (MasterModalDialog dialog = new MasterModalDialog())
            {
                dialog.ViewOnly = true;
                dialog.Codebook = codebook;
                InstantiateCodebook(dialog.ClientArea, true, codebook, true, infrastructure, invoker, null);
                dialog.Text = codebook.WindowCaption;
                try
                {
                    dialog.ShowDialog();
                }
                finally
                {
                    codebook.FinalizeCodebook();
                }
            }
        }

        /// <summary>
        /// Edits the item in the editor of editControlType in a window of its own (modal).
        /// </summary>
        public static void ShowEditFormForOneItem(BaseBusinessObject item, Type editControlType, string caption, DesignerInfrastructure infrastructure)
        {
            ShowEditFormForOneItem(item, null, editControlType, caption, infrastructure, null);
        }

        /// <summary>
        /// Edits the item in the editor of editControlType (collection: where the item belongs, may
        /// be null); onEdited gets the item when it was saved.
        /// </summary>
        public static void ShowEditFormForOneItem(BaseBusinessObject item, BasicCollection collection, Type editControlType, string name, DesignerInfrastructure infrastructure, Action<BaseBusinessObject> onEdited)
        {
            using (MasterEditForm form = new MasterEditForm(name, infrastructure, infrastructure.InterModuleMethodInvoker, EditorModes.Edit))
            {
                form.Item = item;
                if (!string.IsNullOrEmpty(name))
                    form.Text = name;
                if (onEdited != null)
                    form.ObjectUpdatedEvent += delegate(MasterEditForm sender, BaseBusinessObject updated) { onEdited(updated); };
                form.ClientUserControl = (UserControl)Activator.CreateInstance(editControlType);
                form.ShowDialog();
            }
        }
    }
}
