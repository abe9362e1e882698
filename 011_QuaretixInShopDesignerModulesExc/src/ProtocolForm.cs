using System;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using Quaretix.InShop.Designer.GUI.ExchangeProtocol;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// The protocol of an exchange: ProtocolFile, or the texts Protocol and ProtocolSec (the server's
    /// part) joined into one document, shown by the protocol control; the protocol can be saved.
    /// </summary>
    public partial class ProtocolForm : Form
    {
        private string tempfile;
        private ExchangeProtocolControl _protocolControl;

        public ProtocolForm()
        {
            InitializeComponent();
            GUI.Components.ThemeColorManager.ThemeForm(this);

            // Each warehouse has its own section, for example index 2 gives "Shop.Connection.2".
            // The title gets the web address only when that section exists.
            string section = "Shop.Connection." + InstanceInfo.Infrastructure.WarehouseIndex.ToString();
            if (InstanceInfo.Infrastructure.ConfigManager.SectionExists(section))
            {
                this.Text += " - " + InstanceInfo.Infrastructure.ConfigManager.ReadValue(section, WWW_ADDRESS);
            }

            _protocolControl = new ExchangeProtocolControl();
            _protocolControl.LanguageManager = InstanceInfo.Infrastructure.LanguageManager;
            // The control is sized to panel1 before it is anchored on all sides, so it then
            // follows the panel when the panel is resized.
            _protocolControl.Size = panel1.ClientSize;
            _protocolControl.Top = 0;
            _protocolControl.Left = 0;
            this.panel1.Controls.Add(_protocolControl);
            _protocolControl.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
        }

        #region Protocol Document

        /// <summary>
        /// The shop's web address inside the per-warehouse connection section.
        /// </summary>
        private const string WWW_ADDRESS = "WWWAddress";

        private string _Protocol;
        private string _ProtocolFile;
        private string _ProtocolSec;

        public string Protocol
        {
            get { return _Protocol; }
            set { _Protocol = value; }
        }

        public string ProtocolSec
        {
            get { return _ProtocolSec; }
            set { _ProtocolSec = value; }
        }

        public string ProtocolFile
        {
            get { return _ProtocolFile; }
            set { _ProtocolFile = value; }
        }

        /// <summary>
        /// Returns Protocol merged with ProtocolSec. If parsing fails, the raw text is dumped to
        /// temp files and parsing is retried once. The returned document may be empty or lack the
        /// secondary nodes.
        /// </summary>
        private XmlDocument GetProtocol(string text)
        {
            XmlDocument doc = new XmlDocument();
            XmlDocument docsec = new XmlDocument();
            try
            {
                ReadAsXmlDocument(text, doc, docsec);
            }
            catch (Exception)
            {
                // The old dump is deleted first so the file holds only this run's text.
                string path = Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.Temp, "ExchangeProtocol.xml");
                if (File.Exists(path))
                    File.Delete(path);
                XmlTextWriter textWriter = new XmlTextWriter(path, System.Text.Encoding.UTF8);
                try
                {

                    textWriter.WriteChars(text.ToCharArray(), 0, text.ToCharArray().Length);
                    textWriter.WriteEndDocument();
                }
                catch (Exception)
                {
                    textWriter.Close();
                }

                path = Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.Temp, "ExchangeProtocol_sec.xml");
                if (File.Exists(path))
                    File.Delete(path);
                try
                {
                    textWriter = new XmlTextWriter(path, System.Text.Encoding.UTF8);
                    textWriter.WriteChars(text.ToCharArray(), 0, text.ToCharArray().Length);
                    textWriter.WriteEndDocument();
                }
                catch (Exception)
                {
                    textWriter.Close();
                }
                try
                {
                    // A failure here is ignored. If only ProtocolSec fails to parse, doc still
                    // holds the main protocol without the appended nodes. If text fails, doc stays
                    // empty.
                    ReadAsXmlDocument(text, doc, docsec);
                }
                catch (Exception){}
            }
            return doc;
        }

        /// <summary>
        /// Appends deep copies of ProtocolSec's top-level nodes under the protocol's root.
        /// ImportNode is required because nodes from another document cannot be appended directly.
        /// </summary>
        private void ReadAsXmlDocument(string text, XmlDocument doc, XmlDocument docsec)
        {
            doc.LoadXml(text);
            docsec.LoadXml(_ProtocolSec);

            if (docsec.DocumentElement != null)
            {
                XmlNode impnode;
                foreach (XmlNode node in docsec.DocumentElement)
                {
                    impnode = doc.ImportNode(node, true);
                    doc.DocumentElement.AppendChild(impnode);
                }
            }
        }

        /// <summary>
        /// An existing ProtocolFile is shown as is. Otherwise the merged protocol is written to a
        /// temp file, which then becomes ProtocolFile and is overwritten on each call.
        /// </summary>
        private void ViewDocument()
        {
            if (!File.Exists(_ProtocolFile))
            {
                XmlDocument xmlDoc = GetProtocol(Protocol);

                string text;
                if (xmlDoc != null)
                {
                    text = xmlDoc.OuterXml;
                    tempfile = Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.Temp, "protocoltemp.xml");
                }
                else
                {
                    text = this.Text + "\n" + _ProtocolSec;
                    tempfile = Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.Temp, "protocoltemp.txt");
                }

                // Creating the temp folder does nothing if it already exists, and WriteAllText
                // fails without it.
                Directory.CreateDirectory(InstanceInfo.Infrastructure.DesignerPaths.Temp);
                File.WriteAllText(tempfile, text);
                // Later calls and the save button use this file instead of rebuilding it.
                _ProtocolFile = tempfile;
                _protocolControl.FileName = tempfile;
            }
            else
                _protocolControl.FileName = _ProtocolFile;
        }
        #endregion

        private void ProtocolForm_Activated(object sender, EventArgs e)
        {
        }

        private void ProtocolForm_Shown(object sender, EventArgs e)
        {
            // This runs on Shown rather than in the constructor, because callers set Protocol,
            // ProtocolSec and ProtocolFile after construction.
            ViewDocument();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void button2_Click(object sender, EventArgs e)
        {
        }

        private void btnSaveProtocol_Click(object sender, EventArgs e)
        {
            try
            {
                // Nothing happens until a protocol file exists. Copy overwrites the chosen target.
                if (File.Exists(_ProtocolFile))
                {
                    saveFileDialog.DefaultExt = "xml";
                    DialogResult result = saveFileDialog.ShowDialog();
                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        File.Copy(_ProtocolFile, saveFileDialog.FileName,true);
                    }
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, ex.Source + "\n" + InstanceInfo.Infrastructure.LanguageManager.GetString(3505), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }

        }

        private void ProtocolForm_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            OpenFileDialog fd = new OpenFileDialog();
            if (fd.ShowDialog() == DialogResult.OK)
            {
                // Only the viewer changes. ProtocolFile is untouched, so saving still copies the
                // previous file.
                _protocolControl.FileName = fd.FileName;
            }
        }
    }
}
