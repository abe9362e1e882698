/*
 * Lists the protocol XML files found under a per-database folder, newest first, and loads the
 * selected one into the ExchangeProtocolControl in the lower panel. The caller sets SqlServer and
 * DBName and then calls DataRefresh, which rebuilds the list from disk each time. Each list item
 * keeps its file's full path in Tag. On selection, that path and the LanguageManager are handed to
 * the protocol control.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.ExchangeProtocol;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary
{
    /// <summary>
    /// The history of the exchanges with the accounting programs: the protocols the exchange wizard
    /// keeps (GetProtocolFolder), newest first; the selected one is shown below the list. With
    /// SqlServer and DBName set, only the protocols of that shop's database are listed.
    /// </summary>
    public class LogProtocolExplorer : UserControl
    {
        private SplitContainer splitContainer;
        private ListView lvProtocols;
        private ColumnHeader chDate;
        private ColumnHeader chName;
        private ExchangeProtocolControl protocolControl;

        public LogProtocolExplorer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handed to the protocol control on every selection, so a change takes effect at the next
        /// selection.
        /// </summary>
        public LanguageManager LanguageManager { get; set; }

        public string DBName { get; set; }

        public string SqlServer { get; set; }

        /// <summary>
        /// The folder of the protocols of the shop's database (server and database empty: of all).
        /// </summary>
        public static string GetProtocolFolder(string sqlServer, string dbName)
        {
            // The base folder is InShop\ESProtocols under the current user's local application
            // data.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "InShop", "ESProtocols");
            // For example, server "SRV\SQL" and database "Shop" give the subfolder "SRV_SQL_Shop".
            // The backslash becomes an underscore, so it adds no extra folder level. A null server
            // with the database "Shop" gives "_Shop".
            if (!String.IsNullOrEmpty(sqlServer) || !String.IsNullOrEmpty(dbName))
                folder = Path.Combine(folder, (sqlServer ?? String.Empty).Replace('\\', '_') + "_" + dbName);
            return folder;
        }

        /// <summary>
        /// Lists the protocols again.
        /// </summary>
        public void DataRefresh()
        {
            // BeginUpdate/EndUpdate stop redrawing while the items are rebuilt. The finally block
            // ends the update on every exit, including the early return.
            lvProtocols.BeginUpdate();
            try
            {
                lvProtocols.Items.Clear();
                string folder = GetProtocolFolder(SqlServer, DBName);
                // A missing folder leaves the list empty; it is not an error.
                if (!Directory.Exists(folder)) return;
                // Subfolders are searched too. With neither server nor database set, the base
                // folder and every per-database folder below it are listed together.
                foreach (FileInfo file in new DirectoryInfo(folder).GetFiles("*.xml", SearchOption.AllDirectories).OrderByDescending(f => f.LastWriteTime))
                {
                    // Short date and time in the current culture.
                    ListViewItem item = new ListViewItem(file.LastWriteTime.ToString("g"));
                    item.SubItems.Add(Path.GetFileNameWithoutExtension(file.Name));
                    item.Tag = file.FullName;
                    lvProtocols.Items.Add(item);
                }
            }
            finally
            {
                lvProtocols.EndUpdate();
            }
        }

        private void lvProtocols_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the list or deselecting also fires this event. With nothing selected, the
            // protocol control keeps showing the last file.
            if (lvProtocols.SelectedItems.Count == 0) return;
            protocolControl.LanguageManager = LanguageManager;
            protocolControl.FileName = (string)lvProtocols.SelectedItems[0].Tag;
        }

        private void InitializeComponent()
        {
            splitContainer = new SplitContainer();
            lvProtocols = new ListView();
            chDate = new ColumnHeader();
            chName = new ColumnHeader();
            protocolControl = new ExchangeProtocolControl();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            SuspendLayout();

            chDate.Text = "Datum";
            chDate.Width = 140;
            chName.Text = "Datová výměna";
            chName.Width = 300;

            lvProtocols.Name = "lvProtocols";
            lvProtocols.Dock = DockStyle.Fill;
            lvProtocols.View = View.Details;
            lvProtocols.FullRowSelect = true;
            lvProtocols.MultiSelect = false;
            lvProtocols.HideSelection = false;
            lvProtocols.Columns.AddRange(new ColumnHeader[] { chDate, chName });
            lvProtocols.SelectedIndexChanged += lvProtocols_SelectedIndexChanged;

            protocolControl.Name = "protocolControl";
            protocolControl.Dock = DockStyle.Fill;

            splitContainer.Name = "splitContainer";
            splitContainer.Dock = DockStyle.Fill;
            splitContainer.Orientation = Orientation.Horizontal;
            splitContainer.Panel1.Controls.Add(lvProtocols);
            splitContainer.Panel2.Controls.Add(protocolControl);

            Name = "LogProtocolExplorer";
            Controls.Add(splitContainer);
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel2.ResumeLayout(false);
            splitContainer.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
