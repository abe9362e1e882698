using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The synchronisation button of a settings screen's tool strip: its drop-down offers the
    /// exchanges of the screen's data (SyncStructure: the sync type and which of synchronise,
    /// upload all or changes, download all or changes are offered). A click raises BeforeAction
    /// (sender: the button, tsSync, tsUploadAll, tsUploadChanges, tsDownloadAll or
    /// tsDownloadChanges), then runs the exchange through the Exchange module
    /// (RunExchangeFromAgend: the sync type, all items or the changes, and the method:
    /// 0 synchronise, 1 upload, 2 download).
    /// </summary>
    public class DataExchangeStrip : ToolStripDropDownButton
    {
        private const int MethodSynchronisation = 0;
        private const int MethodUpload = 1;
        private const int MethodDownload = 2;

        private readonly ToolStripButton tsSync = new ToolStripButton();
        private readonly ToolStripButton tsUploadAll = new ToolStripButton();
        private readonly ToolStripButton tsUploadChanges = new ToolStripButton();
        private readonly ToolStripButton tsDownloadAll = new ToolStripButton();
        private readonly ToolStripButton tsDownloadChanges = new ToolStripButton();
        private SyncStructure _structure = new SyncStructure();

        /// <summary>
        /// The data a screen exchanges with the shop and the exchanges it offers.
        /// </summary>
        public class SyncStructure
        {
            public string SyncType;
            public bool SyncEnabled;
            public bool UploadAll;
            public bool UploadChanges;
            public bool DownloadAll;
            public bool DownloadChanges;
        }

        public event EventHandler BeforeAction;

        public DataExchangeStrip()
        {
            Name = "tsDataExchange";
            Text = "Synchronizace";
            init(tsSync, "tsSync", "Synchronizovat", MethodSynchronisation, true);
            init(tsUploadAll, "tsUploadAll", "Odeslat vše", MethodUpload, true);
            init(tsUploadChanges, "tsUploadChanges", "Odeslat změny", MethodUpload, false);
            init(tsDownloadAll, "tsDownloadAll", "Stáhnout vše", MethodDownload, true);
            init(tsDownloadChanges, "tsDownloadChanges", "Stáhnout změny", MethodDownload, false);
        }

        public DesignerInfrastructure Infrastructure { get; set; }

        private void init(ToolStripButton button, string name, string text, int method, bool allItems)
        {
            button.Name = name;
            button.Text = text;
            button.Click += (sender, e) => runExchange(button, method, allItems);
            DropDownItems.Add(button);
        }

        /// <summary>
        /// Shows the exchanges the structure offers.
        /// </summary>
        public void LoadStrips(SyncStructure structure)
        {
            _structure = structure;
            tsSync.Visible = structure.SyncEnabled;
            tsUploadAll.Visible = structure.UploadAll;
            tsUploadChanges.Visible = structure.UploadChanges;
            tsDownloadAll.Visible = structure.DownloadAll;
            tsDownloadChanges.Visible = structure.DownloadChanges;
            if (Infrastructure != null)
                ToolTipText = Infrastructure.LanguageManager.GetString("DataExchangeStrip." + structure.SyncType);
        }

        private void runExchange(ToolStripButton button, int method, bool allItems)
        {
            if (BeforeAction != null) BeforeAction(button, EventArgs.Empty);
            Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Exchange", "RunExchangeFromAgend", _structure.SyncType, allItems, method);
        }
    }
}
