/*
 * A grid codebook for legal titles. PrepareData loads them from the business core into a sorted
 * collection, CellValueNeeded fills the name column, and GetMasterEditFormForEdit opens an edit
 * form hosting LegalTitleCodebookEdit or brings an already open one to the front. PrepareGUI sets
 * ReadOnly from the "MANAGER.SETTING.CHANGE" access right, and CanDeleteItem and SetSyncStructure
 * read that flag. Built-in items cannot be deleted, and one recognised SQL error during deletion
 * is shown to the user as a dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.Designer.Codebooks.GDPR
{    
    public class LegalTitleCodebook : BaseCodebook
    {
        public LegalTitleCodebook()
            : this(null)
        {
        }

        /// <summary>
        /// Each new edit form gets a fresh instance of this type through Activator, so it needs a
        /// public parameterless constructor and must derive from UserControl for the cast to
        /// succeed.
        /// </summary>
        private System.Type CLIENT_USER_CONTROL_TYPE = typeof(LegalTitleCodebookEdit);
        
        private int langtype = 0;

        public LegalTitleCodebook(Quaretix.InShop.Designer.Modules.DesignerInfrastructure infrastructure)
            : base(infrastructure)
        {
            this.GridID = 888000100;
        }

        public override MasterEditForm GetMasterEditFormForEdit(EditorModes editorMode, int index)
        {
            // An open editor is looked up only in Edit mode, by the row's PrimaryKey. In any other
            // mode a new form is always built.
            if (editorMode == EditorModes.Edit)
            {
                MasterEditForm existEditForm = GetOpenedMasterForm(((Quaretix.InShop.BusinessLayer.BaseBusinessObject)this.DataCollection[index]).PrimaryKey);

                if (existEditForm != null)
                {
                    // existuje-li již editor, return
                    if (existEditForm.WindowState == FormWindowState.Minimized)
                        existEditForm.WindowState = FormWindowState.Normal;
                    existEditForm.Activate();
                    // A null return means an existing window was restored if minimised and
                    // activated, instead of a new form being created.
                    return null;
                }
            }

            MasterEditForm editForm = new MasterEditForm(this.GetType().Name, this.Infrastructure, this.Infrastructure.InterModuleMethodInvoker, editorMode);
            editForm.Codebook = this;
            editForm.DataCollection = this.DataCollection;
            // In Insert mode the index argument is ignored.
            if (editorMode != EditorModes.Insert)
                editForm.Index = index;
            // Nastaví klientský GUI
            editForm.ClientUserControl = (System.Windows.Forms.UserControl)Activator.CreateInstance(this.CLIENT_USER_CONTROL_TYPE);
            return editForm;
        }

        protected override void SetSyncStructure()
        {
            // The base values are set first, so the assignments below override them.
            base.SetSyncStructure();
            syncStructure.SyncType = "SETTINGS";
            syncStructure.SyncEnabled = false;
            syncStructure.DownloadAll = true;
            syncStructure.DownloadChanges = false;
            // The upload flags follow ReadOnly, so a user without the change right gets no
            // uploads. Downloading everything stays on either way.
            syncStructure.UploadChanges = !this.ReadOnly;
            syncStructure.UploadAll = !this.ReadOnly;
        }

        public override bool CanDeleteItem(Quaretix.InShop.BusinessLayer.BaseBusinessObject obj)
        {
            if (ReadOnly)
                return false;
            // A built-in item is refused with a warning naming its TextID, and false is returned.
            if (((LegalTitle)obj).ISObject.BuiltIn)
            {
                StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(326), String.Format(Infrastructure.LanguageManager.GetString(325), ((LegalTitle)obj).ISObject.TextID), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        protected override bool CatchDeleteException(Quaretix.InShop.BusinessLayer.BaseBusinessObject bo, Exception e)
        {
            // Only an ESQLError whose message contains this token is handled here. It shows an
            // error naming the item's localized Name and returns true. Every other exception goes
            // to the base handler.
            if (e is Quaretix.InShop.Misc.Exceptions.ESQLError && e.Message.Contains("ECURRENCYINORDER"))
            {
                StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(2403), String.Format(Infrastructure.LanguageManager.GetString(2404), ((Quaretix.InShop.BusinessLayer.LangISObjectBase)(bo as LegalTitle)).Name),
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                return true;
            }
            else
                return base.CatchDeleteException(bo, e);
        }

        public override void PrepareGUI()
        {
            // ReadOnly is set from the access right before the base setup runs.
            ReadOnly = !Infrastructure.IsAccessGranted("MANAGER.SETTING.CHANGE");
            base.PrepareGUI();
            InfoPanelPosition = Quaretix.InShop.Designer.Codebooks.BaseCodebook.InfoPanelPositionEnum.RIGHT;
            // The order of these two adds fixes which ImageList index each image receives.
            this.ImageList.Images.Add(Quaretix.InShop.Designer.Codebooks.Properties.Resources.kostka);
            this.ImageList.Images.Add(Quaretix.InShop.Designer.Codebooks.Properties.Resources.kostka_red);
           
            if (this.Infrastructure != null)
                this.Infrastructure.LanguageManager.LocalizeControl(this);
        }

        public override void PrepareData()
        {
            // Each call replaces the whole collection with a freshly loaded one.
            DataCollection = new Quaretix.InShop.Designer.Modules.SortedCollection(Infrastructure.BusinessCore.GetLegalTitles());
        }

        protected override void PaintCellBitmap(object sender, Quaretix.InShop.Designer.GUI.Components.PaintCellBitmapEventArgs e)
        {
            base.PaintCellBitmap(sender, e);
        }

        protected override void CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            base.CellValueNeeded(sender, e);

            // Matched case-sensitively. The localized Name is tried first, and if reading it
            // throws, the TextID is shown instead.
            if (this.DataGrid.GridDefinition.Columns[e.ColumnIndex].Name.CompareTo("name") == 0)
            {
                try
                {
                    langtype = 0;
                    e.Value = ((LangISObjectBase)(LegalTitle)DataCollection[e.RowIndex]).Name;
                }
                catch (Exception)
                {
                    langtype = 1;
                    e.Value = ((ISObjectBase)(LegalTitle)DataCollection[e.RowIndex]).TextID;
                }

            }

            // DisplayIndex is tested, not ColumnIndex, so whichever column the user has moved to
            // the first position gets seven leading spaces. They are prepended to any value set
            // above.
            if (((System.Windows.Forms.DataGridView)this.DataGrid).Columns[e.ColumnIndex].DisplayIndex == 0)
            {
                e.Value = "       " + e.Value;
            }
        }

        public override string ModalWindowCaption
        {
            get
            {
                // Without infrastructure the caption is empty. Otherwise it is the localized
                // "ModalWindowCaption" text, with the Czech string as fallback.
                if (this.Infrastructure != null)
                    return getText("ModalWindowCaption", "Právní titul zpracování osobních údajů");
                else
                    return String.Empty;
            }
        }

        /// <summary>
        /// Layout setup that puts the info panel on the right, makes it visible and turns on the
        /// detail client area.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LegalTitleCodebook
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            InfoPanelPosition = BaseCodebook.InfoPanelPositionEnum.RIGHT;
            InfoPanelVisible = true;

            this.Name = "LegalTitleCodebook";
            this.ShowDetailClientArea = true;
            this.ResumeLayout(false);

        }
    }
}
