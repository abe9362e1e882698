/*
 * Shows every EET transfer record instead of one order's, with the toolbar, date filter and a
 * detail pane for the selected row. Setting TransfersType to ALL changes the header and makes the
 * base load all records, newest first. The SetSyncStructure override runs the base first and then
 * applies its own sync settings on top.
 */
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.EETSettings.Properties;
using Quaretix.InShop.Designer.GUI.Components;

#pragma warning disable 1591
namespace Quaretix.InShop.Designer.Modules.EETSettings
{
    public class EetAllTransfersCodebook : EetTransfersCodebook
    {

        public EetAllTransfersCodebook() : base()
        {
            this.syncStructure.SyncEnabled = false;
            syncStructure.SyncType = "ORDERS";
            this.ExportFileName = "EETTRANSFERRECORD";

            // The ALL setter also switches the header text.
            this.TransfersType = CodebookTypeEnum.ALL; 
            this.GridID = 1111123;
            this.ToolStrip.Visible = true;
            this.FilterToolbarControl.DateToolbarVisible = true;

            this.ShowDetailClientArea = true;

            // A non-null _detailControl is what makes the base GridSelectionChanged show the
            // selected record in this pane.
            this._detailControl = new TransferDetailControl();

            this.DetailClientArea.Controls.Add(_detailControl);
            this._detailControl.Dock = DockStyle.Fill;
        }
        protected override void SetSyncStructure()
        {
            // The base runs first so that the settings below take precedence over its values.
            base.SetSyncStructure();
            this.syncStructure.SyncType = "ORDERS";
            this.syncStructure.SyncEnabled = false;
            syncStructure.DownloadAll = false;
            syncStructure.DownloadChanges = true;
            syncStructure.UploadChanges = false;
            syncStructure.UploadAll = false;
        }

    }
}
