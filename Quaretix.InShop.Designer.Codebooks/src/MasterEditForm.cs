using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.DesignerGlobalConstants;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The window of a list's editor (an IMasterEditControl, ClientUserControl): it hands the editor
    /// the item to edit (the item at Index of DataCollection, or a new one the editor creates),
    /// steps to the previous and next item, and saves through the editor (OK saves and closes,
    /// Apply saves; a new item then stays in the window as edited). A saved item is announced by
    /// ObjectUpdatedEvent.
    /// </summary>
    public class MasterEditForm : Form, IMasterEditForm
    {
        private readonly string formName;
        private readonly DesignerInfrastructure infrastructure;
        private readonly InterModuleMethodInvoker invoker;
        private readonly List<BasicCollection> registeredCollections = new List<BasicCollection>();
        private readonly Panel pnlClient = new Panel();
        private readonly Panel pnlButtons = new Panel();
        private readonly Button btnPrev = new Button();
        private readonly Button btnNext = new Button();
        private readonly Button btnOK = new Button();
        private readonly Button btnApply = new Button();
        private readonly Button btnCancel = new Button();
        private UserControl clientUserControl;
        private EditorModes editorMode;
        private int index;
        private bool forceClose;

        public event ObjectUpdatedDelegate ObjectUpdatedEvent;

        /// <summary>The editor asks for an exchange of its item's agenda with the shop.</summary>
        public event EventHandler<DataSyncEventArgs> OnDataSync;

        public MasterEditForm(string name, DesignerInfrastructure infrastructure, InterModuleMethodInvoker invoker, EditorModes editorMode)
        {
            formName = name;
            this.infrastructure = infrastructure;
            this.invoker = invoker;
            this.editorMode = editorMode;
            Name = name + "_MasterEditForm";
            Text = name;
            ClientSize = new Size(640, 480);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            KeyPreview = true;

            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Height = 36;
            InitButton(btnPrev, "btnPrev", "<", 8, AnchorStyles.Left, delegate { MoveTo(index - 1); });
            InitButton(btnNext, "btnNext", ">", 48, AnchorStyles.Left, delegate { MoveTo(index + 1); });
            btnPrev.Width = btnNext.Width = 36;
            InitButton(btnOK, "btnOK", "OK", 0, AnchorStyles.Right, delegate { if (Save()) Close(); });
            InitButton(btnApply, "btnApply", "Použít", 0, AnchorStyles.Right, delegate { Save(); });
            InitButton(btnCancel, "btnCancel", "Storno", 0, AnchorStyles.Right, delegate { Close(); });
            btnCancel.DialogResult = DialogResult.Cancel;
            pnlButtons.Resize += delegate { LayoutButtons(); };
            pnlClient.Dock = DockStyle.Fill;
            Controls.Add(pnlClient);
            Controls.Add(pnlButtons);
            CancelButton = btnCancel;
            LayoutButtons();
            UpdateButtons();
            ThemeColorManager.ThemeForm(this);
        }

        private void InitButton(Button button, string name, string text, int left, AnchorStyles anchor, EventHandler click)
        {
            button.Name = name;
            button.Text = text;
            button.SetBounds(left, 6, 80, 24);
            button.Anchor = AnchorStyles.Top | anchor;
            button.Click += click;
            pnlButtons.Controls.Add(button);
        }

        private void LayoutButtons()
        {
            int right = pnlButtons.ClientSize.Width - 8;
            foreach (Button button in new[] { btnCancel, btnApply, btnOK })
            {
                right -= button.Width;
                button.Left = right;
                right -= 6;
            }
        }

        public DesignerInfrastructure Infrastructure
        {
            get { return infrastructure; }
        }

        public InterModuleMethodInvoker Invoker
        {
            get { return invoker; }
        }

        /// <summary>The list that opened the form (told when the form steps to another item).</summary>
        public BaseCodebook Codebook { get; set; }

        public SortedCollection DataCollection { get; set; }

        /// <summary>The item edited when there is no DataCollection (one item's editor).</summary>
        public BaseBusinessObject Item { get; set; }

        /// <summary>The edited item's index in DataCollection.</summary>
        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        public EditorModes EditorMode
        {
            get { return editorMode; }
            set
            {
                editorMode = value;
                if (EditControl != null)
                    EditControl.EditorMode = value;
                UpdateButtons();
            }
        }

        /// <summary>The new item is a copy of another (BaseCodebook.AddCopyItem).</summary>
        public bool AddingByTemplate { get; set; }

        /// <summary>The tool tip the editor may show its hints with.</summary>
        public ToolTip ToolTipControl { get; set; }

        private IMasterEditControl EditControl
        {
            get { return clientUserControl as IMasterEditControl; }
        }

        /// <summary>
        /// The editor. Set after DataCollection and Index: it gets the item at Index, or for a new
        /// item the one it creates.
        /// </summary>
        public UserControl ClientUserControl
        {
            get { return clientUserControl; }
            set
            {
                if (clientUserControl != null)
                    pnlClient.Controls.Remove(clientUserControl);
                clientUserControl = value;
                if (value == null)
                    return;
                Size border = Size - ClientSize;
                value.Dock = DockStyle.Fill;
                pnlClient.Controls.Add(value);
                if (value.Width > 0 && value.Height > 0)
                    Size = new Size(Math.Max(value.Width, 320) + border.Width, value.Height + pnlButtons.Height + border.Height);
                IMasterEditControl control = EditControl;
                if (control == null)
                    return;
                control.Infrastructure = infrastructure;
                control.MasterEditForm = this;
                control.EditorMode = editorMode;
                if (editorMode == EditorModes.Insert)
                    control.ActualItem = control.CreateNewItem();
                else
                    control.ActualItem = ItemAt(index);
                control.IndexChanged();
                UpdateCaption();
                UpdateButtons();
            }
        }

        private BaseBusinessObject ItemAt(int i)
        {
            if (DataCollection == null)
                return Item;
            if (i < 0 || i >= DataCollection.Count)
                return null;
            return DataCollection[i];
        }

        private void UpdateCaption()
        {
            if (EditControl != null && !string.IsNullOrEmpty(EditControl.CurrentWindowText))
                Text = EditControl.CurrentWindowText;
        }

        private void UpdateButtons()
        {
            bool browse = editorMode != EditorModes.Insert && DataCollection != null;
            btnPrev.Visible = btnNext.Visible = browse;
            btnPrev.Enabled = browse && index > 0;
            btnNext.Enabled = browse && index < DataCollection.Count - 1;
        }

        /// <summary>
        /// Saves through the editor; true when it saved. A new item becomes the edited one.
        /// </summary>
        private bool Save()
        {
            IMasterEditControl control = EditControl;
            if (control == null)
                return true;
            if (!control.UpdateObject(true, true))
                return false;
            BaseBusinessObject item = editorMode == EditorModes.Insert && control.CreatedItem != null ? control.CreatedItem : control.ActualItem;
            if (ObjectUpdatedEvent != null)
                ObjectUpdatedEvent(this, item);
            if (editorMode == EditorModes.Insert && DataCollection != null && item != null)
            {
                int found = IndexOf(item.PrimaryKey);
                if (found >= 0)
                {
                    index = found;
                    EditorMode = EditorModes.Edit;
                }
            }
            UpdateCaption();
            return true;
        }

        private int IndexOf(int primaryKey)
        {
            for (int i = 0; i < DataCollection.Count; i++)
                if (DataCollection[i].PrimaryKey == primaryKey)
                    return i;
            return -1;
        }

        /// <summary>
        /// Steps to the item at newIndex when the editor lets go of the current one (a changed item
        /// is saved first; a refused save stays).
        /// </summary>
        private void MoveTo(int newIndex)
        {
            IMasterEditControl control = EditControl;
            if (control == null || DataCollection == null || newIndex < 0 || newIndex >= DataCollection.Count)
                return;
            if (control.IsDataChanged && !Save())
                return;
            BaseBusinessObject next = control.OnActualItemChanging(DataCollection[newIndex]) ?? DataCollection[newIndex];
            index = newIndex;
            control.ActualItem = next;
            control.IndexChanged();
            UpdateCaption();
            UpdateButtons();
            if (Codebook != null)
                Codebook.EditedIndexChanged(DataCollection, index);
        }

        /// <summary>Shows the edited item again as the list has it now.</summary>
        public void RefreshActualItem()
        {
            IMasterEditControl control = EditControl;
            if (control == null || editorMode == EditorModes.Insert)
                return;
            if (!control.RefreshItemInCollection(index, DataCollection))
            {
                BaseBusinessObject item = ItemAt(index);
                if (item != null)
                {
                    control.ActualItem = item;
                    control.IndexChanged();
                }
            }
            UpdateCaption();
            UpdateButtons();
        }

        /// <summary>
        /// The list's collection changed (items added or removed): the edited item is looked up
        /// again by its key; a deleted one closes the form.
        /// </summary>
        public void DataCollectionChanged()
        {
            IMasterEditControl control = EditControl;
            if (control == null || editorMode == EditorModes.Insert || DataCollection == null || control.ActualItem == null)
                return;
            int found = IndexOf(control.ActualItem.PrimaryKey);
            if (found < 0)
            {
                ForceClose();
                return;
            }
            index = found;
            RefreshActualItem();
        }

        /// <summary>Tells the form that the editor's data changed.</summary>
        public void DataChanged()
        {
            btnApply.Enabled = true;
        }

        public void DisableCancel()
        {
            btnCancel.Enabled = false;
            CancelButton = null;
        }

        public void EnableCancel()
        {
            btnCancel.Enabled = true;
            CancelButton = btnCancel;
        }

        /// <summary>Asks the list for an exchange of the agenda with the shop.</summary>
        public void DataSync(DataSyncEventArgs args)
        {
            if (OnDataSync != null)
                OnDataSync(this, args);
        }

        /// <summary>Closes the form without asking the editor (its item is gone).</summary>
        public void ForceClose()
        {
            forceClose = true;
            Close();
        }

        /// <summary>Shows the editor's tab of the given part of the item.</summary>
        public void SwitchTab(Constants.EnumEditItemProperty editItemProperty)
        {
            TabControl tabs = FindTabControl(clientUserControl);
            int tab = (int)editItemProperty;
            if (tabs != null && tab >= 0 && tab < tabs.TabPages.Count)
                tabs.SelectedIndex = tab;
        }

        private static TabControl FindTabControl(Control control)
        {
            if (control == null)
                return null;
            foreach (Control child in control.Controls)
            {
                if (child is TabControl)
                    return (TabControl)child;
                TabControl found = FindTabControl(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        public void AddRegisteredCollection(BasicCollection collection)
        {
            if (!registeredCollections.Contains(collection))
                registeredCollections.Add(collection);
        }

        public void RemoveRegisteredCollection(BasicCollection collection)
        {
            registeredCollections.Remove(collection);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (infrastructure != null)
                infrastructure.LanguageManager.LocalizeControl(this);
            if (EditControl != null)
                EditControl.FocusDefaultControl();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            IMasterEditControl control = EditControl;
            if (control != null && !forceClose)
                control.BeforeMasterFormClosing();
            base.OnFormClosing(e);
            if (!e.Cancel && control != null)
                control.MasterFormClosing();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (infrastructure != null && infrastructure.BusinessCore.EventListener != null)
                foreach (BasicCollection collection in registeredCollections)
                    infrastructure.BusinessCore.EventListener.UnRegisterObject(collection);
            registeredCollections.Clear();
            base.OnFormClosed(e);
        }

        public override string ToString()
        {
            return formName;
        }
    }
}
