using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The data exchange of a screen whose data the Exchange module synchronizes with the shop (its
    /// agenda, SyncType), for a tool bar: a drop-down of the actions LoadStrips' SyncStructure offers
    /// (tsSync, tsUploadChanges, tsUploadAll, tsDownloadChanges, tsDownloadAll). A click raises
    /// BeforeAction (sender: the action's button), then runs the exchange through the Exchange module,
    /// as the lists' synchronization menu does.
    /// </summary>
    public class DataExchangeStrip : ToolStripDropDownButton
    {
        /// <summary>
        /// What the screen exchanges and which actions it offers (the lists' SyncStructure).
        /// </summary>
        public class SyncStructure : BaseCodebook.SyncStructure
        {
        }

        private const int EXCHANGE_SYNCHRONISATION = 0;
        private const int EXCHANGE_UPLOAD = 1;
        private const int EXCHANGE_DOWNLOAD = 2;

        private readonly ToolStripButton tsSync;
        private readonly ToolStripButton tsUploadChanges;
        private readonly ToolStripButton tsUploadAll;
        private readonly ToolStripButton tsDownloadChanges;
        private readonly ToolStripButton tsDownloadAll;
        private SyncStructure _structure = new SyncStructure();

        public DataExchangeStrip()
        {
            Name = "tsDataExchange";
            Text = ToolTipText = "Synchronizace dat";
            Image = Properties.Resources.sync;
            tsSync = addAction("tsSync", "Odeslat a přijmout změny", false, EXCHANGE_SYNCHRONISATION);
            tsUploadChanges = addAction("tsUploadChanges", "Odeslat změny na server", false, EXCHANGE_UPLOAD);
            tsUploadAll = addAction("tsUploadAll", "Odeslat vše na server", true, EXCHANGE_UPLOAD);
            tsDownloadChanges = addAction("tsDownloadChanges", "Stáhnout změny ze serveru", false, EXCHANGE_DOWNLOAD);
            tsDownloadAll = addAction("tsDownloadAll", "Stáhnout vše ze serveru", true, EXCHANGE_DOWNLOAD);
            LoadStrips(_structure);
        }

        public DesignerInfrastructure Infrastructure { get; set; }

        /// <summary>
        /// Raised before an action runs, its button the sender (a screen saves its changes first).
        /// </summary>
        public event EventHandler BeforeAction;

        /// <summary>
        /// Offers the actions the structure allows; nothing without a SyncType.
        /// </summary>
        public void LoadStrips(SyncStructure structure)
        {
            _structure = structure;
            tsSync.Visible = structure.SyncEnabled;
            tsUploadChanges.Visible = structure.UploadChanges;
            tsUploadAll.Visible = structure.UploadAll;
            tsDownloadChanges.Visible = structure.DownloadChanges;
            tsDownloadAll.Visible = structure.DownloadAll;
            Visible = !string.IsNullOrEmpty(structure.SyncType)
                && (structure.SyncEnabled || structure.UploadChanges || structure.UploadAll || structure.DownloadChanges || structure.DownloadAll);
        }

        private ToolStripButton addAction(string name, string text, bool all, int method)
        {
            ToolStripButton button = new ToolStripButton(text) { Name = name };
            button.Click += delegate
            {
                if (BeforeAction != null)
                    BeforeAction(button, EventArgs.Empty);
                if (Infrastructure != null && !string.IsNullOrEmpty(_structure.SyncType))
                    Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Exchange", "RunExchangeFromAgend",
                        _structure.SyncType, all, method, null, true, false);
            };
            DropDownItems.Add(button);
            return button;
        }
    }
}
