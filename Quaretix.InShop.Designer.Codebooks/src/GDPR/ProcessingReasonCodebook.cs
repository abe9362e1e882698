/*
 * Provides the grid codebook for GDPR processing reasons. PrepareData loads every reason into a
 * sorted collection, and the grid reads rows from it by row index, painting an icon and indenting
 * the text in the first column. GetMasterEditFormForEdit opens a MasterEditForm that hosts the
 * edit control, or brings forward a window already open for the same record. ReadOnly, set from an
 * access right in PrepareGUI, also decides whether deletes are allowed and whether sync uploads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks.Properties;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.Designer.Codebooks.GDPR;

namespace Quaretix.InShop.Designer.Codebooks.GDPR
{
    public class ProcessingReasonCodebook : BaseCodebook
    {
        /// <summary>
        /// Created through Activator for each edit form, so it needs a public parameterless
        /// constructor and must derive from UserControl, since the result is cast to one.
        /// </summary>
        private Type CLIENT_USER_CONTROL_TYPE = typeof(ProcessingReasonCodebookEdit);
        /// <summary>
        /// Set in CellValueNeeded: 0 when Name could be read, 1 when the TextID fallback was shown.
        /// </summary>
        private int langtype = 0;

        /// <summary>
        /// Passes a null infrastructure on; PrepareGUI and ModalWindowCaption guard against that
        /// null.
        /// </summary>
        public ProcessingReasonCodebook()
            : this(null) { }

        public ProcessingReasonCodebook(DesignerInfrastructure infrastructure) : base(infrastructure)
        {
            this.GridID = 888000300;
        }

        #region implementace base codebook
        /// <summary>
        /// In Edit mode a record that already has an open window is not opened twice: that window
        /// is restored if minimized and activated, and null is returned. Otherwise a new form
        /// shares this codebook's DataCollection.
        /// </summary>
        public override MasterEditForm GetMasterEditFormForEdit(EditorModes editorMode, int index)
        {
            MasterEditForm masterEditForm;
            if (editorMode == EditorModes.Edit)
            {
                MasterEditForm existMasterForm = GetOpenedMasterForm(DataCollection[index].PrimaryKey);
                if (existMasterForm != null)
                {
                    if (existMasterForm.WindowState == FormWindowState.Minimized)
                        existMasterForm.WindowState = FormWindowState.Normal;
                    existMasterForm.Activate();
                    return null; // nechceme otevrit znovu
                }
            }

            masterEditForm = new MasterEditForm(GetType().Name, Infrastructure, Infrastructure.InterModuleMethodInvoker, editorMode);

            masterEditForm.Codebook = this;
            masterEditForm.DataCollection = DataCollection;
            // A new record has no row yet, so Index is left unset.
            if (editorMode != EditorModes.New)
                masterEditForm.Index = index;
            masterEditForm.ClientUserControl = (UserControl)Activator.CreateInstance(CLIENT_USER_CONTROL_TYPE);
            return masterEditForm;
        }

        /// <summary>
        /// Downloads the whole set and never just changes; uploads happen only when the user can
        /// edit.
        /// </summary>
        protected override void SetSyncStructure()
        {
            base.SetSyncStructure();

            syncStructure.SyncType = "SETTINGS";
            syncStructure.SyncEnabled = false;
            syncStructure.DownloadAll = true;
            syncStructure.DownloadChanges = false;
            syncStructure.UploadChanges = !ReadOnly;
            syncStructure.UploadAll = !ReadOnly;
        }
        /// <summary>
        /// Read-only users get false without a message. A built-in reason shows a warning naming
        /// its TextID and is also refused.
        /// </summary>
        public override bool CanDeleteItem(BaseBusinessObject obj)
        {
            if (ReadOnly)
                return false;

            if (((ProcessingReason)obj).ISObject.BuiltIn)
            {
                StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(326), string.Format(Infrastructure.LanguageManager.GetString(325), ((ProcessingReason)obj).ISObject.TextID), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// An ESQLError whose message contains the marker text shows a stop dialog with the
        /// reason's name and returns true as handled. Every other exception goes to the base
        /// handling.
        /// </summary>
        protected override bool CatchDeleteException(BaseBusinessObject bo, Exception e)
        {
            if (e is ESQLError)
            {
                if (e.Message.Contains("ECURRENCYINORDER"))
                {
                    StandardHTMLDialog.Show(
                        Infrastructure.LanguageManager.GetString(2403),
                        string.Format(Infrastructure.LanguageManager.GetString(2404), (bo as ProcessingReason).Name),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Stop);
                    return true;
                }
            }
            return base.CatchDeleteException(bo, e);
        }

        #endregion

        /// <summary>
        /// tady se nastavuje grid, titulku a pod....
        /// </summary>
        public override void PrepareGUI()
        {
            // Must run before the grid is used, because CanDeleteItem and the sync upload flags
            // read ReadOnly.
            ReadOnly = !Infrastructure.IsAccessGranted("MANAGER.SETTING.CHANGE");

            base.PrepareGUI();
            InfoPanelPosition = InfoPanelPositionEnum.RIGHT;
            // Appended to the list; PaintCellBitmap selects image index 0.
            ImageList.Images.Add(Resources.kostka);
            ImageList.Images.Add(Resources.kostka_red);


            if (Infrastructure != null)
                Infrastructure.LanguageManager.LocalizeControl(this);
        }

        /// <summary>
        /// nacteni dat z databaze
        /// </summary>
        public override void PrepareData()
        {
            // Replaces the whole collection, so any earlier reference to the old one goes stale.
            DataCollection = new SortedCollection(new ProcessingReasonCollection(Infrastructure.BusinessCore, "AllProcessingReasons"));
        }


        /// <summary>
        /// After the base painting, rows that resolve to a ProcessingReason get image 0 in column
        /// 0. Other rows keep what the base set.
        /// </summary>
        protected override void PaintCellBitmap(object sender, PaintCellBitmapEventArgs e)
        {
            base.PaintCellBitmap(sender, e);

            // pro DataBuilt kostky
            var obj = GetItemFromCollection(e.GridViewCellPaintingEventArgs.RowIndex) as ProcessingReason;
            if (obj != null)
            {
                if (e.GridViewCellPaintingEventArgs.ColumnIndex == 0)
                {
                    e.ImageIndex = 0;
                }
            }
        }

        protected override void CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            base.CellValueNeeded(sender, e);

            string columnName = DataGrid.GridDefinition.Columns[e.ColumnIndex].Name;
            ProcessingReason item = (ProcessingReason)DataCollection[e.RowIndex];


            // The column name is compared case-insensitively. If reading Name throws, the cell
            // shows the reason's TextID instead.
            if (string.Compare(columnName, "name", true) == 0)
            {
                try
                {
                    langtype = 0;
                    e.Value = item.Name;

                }
                catch (Exception)
                {
                  
                    langtype = 1;
                    e.Value = item.ISObject.TextID;

                }
            }

            // The column shown first gets seven leading spaces, e.g. "Marketing" becomes "
            // Marketing".
            if (DataGrid.Columns[e.ColumnIndex].DisplayIndex == 0)
            {
                e.Value ="       "+ e.Value;
            }

        }

        #region implementace PortableBuildModule



        /// <summary>
        /// Returns the localized caption with a built-in default, or an empty string when there is
        /// no infrastructure.
        /// </summary>
        public override string ModalWindowCaption
        {
            get
            {
                if (Infrastructure != null)
                    return getText("ModalWindowCaption", "Důvod zpracování osobních údajů");

                return string.Empty;
            }
        }

        #endregion

        /// <summary>
        /// Designer setup: shows the info panel on the right together with the detail area.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.InfoPanelPosition = InfoPanelPositionEnum.RIGHT;
            this.InfoPanelVisible = true;
            this.Name = "ProcessingReasonCodebook";
            this.ShowDetailClientArea = true;
            this.ResumeLayout(false);
        }
    }
}
