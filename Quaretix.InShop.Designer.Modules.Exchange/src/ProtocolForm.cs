/*
 * Shows a data exchange protocol in an embedded ExchangeProtocolControl, lets the user save it to
 * a file, and lets the user send it to a hotline web service. Callers set Protocol, ProtocolSec
 * and optionally ProtocolFile before the form is shown, because the Shown handler reads them once
 * through ViewDocument. If ProtocolFile names no existing file, GetProtocol merges the two XML
 * texts into one document, which is written to the Designer temp folder and becomes ProtocolFile.
 * The save button copies whatever ProtocolFile then points to. Connection settings come from the
 * config section of the current warehouse, which both the title and LoadSettings read.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.Exchange.cz.valletra.www;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.GUI.ExchangeProtocol;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    public partial class ProtocolForm : Form
    {
        /// <summary>
        /// Path of the protocoltemp file last written by ViewDocument.
        /// </summary>
        private string tempfile;
        private ExchangeProtocolControl _protocolControl;

        public ProtocolForm()
        {
            InitializeComponent();
            GUI.Components.ThemeColorManager.ThemeForm(this);

            // One config section per warehouse, e.g. WarehouseIndex 2 gives "Shop.Connection.2".
            string section = "Shop.Connection." + InstanceInfo.Infrastructure.WarehouseIndex.ToString();
            if (InstanceInfo.Infrastructure.ConfigManager.SectionExists(section))
            {
                this.Text += " - " + InstanceInfo.Infrastructure.ConfigManager.ReadValue(section, WWW_ADDRESS);
            }

            _protocolControl = new ExchangeProtocolControl();
            _protocolControl.LanguageManager = InstanceInfo.Infrastructure.LanguageManager;
            // Sized to the panel's client area and anchored on all four sides, so the control
            // follows the panel when the form is resized.
            _protocolControl.Size = panel1.ClientSize;
            _protocolControl.Top = 0;
            _protocolControl.Left = 0;
            this.panel1.Controls.Add(_protocolControl);
            _protocolControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        }

        #region Protocol Document

        /// <summary>
        /// Key names read from the warehouse connection section.
        /// </summary>
        private const string FTP_SERVER_ADDRESS = "FtpAddress";
        private const string FTP_SERVER_UID = "FtpUser";
        private const string FTP_SERVER_PWD = "FtpPassword";
        private const string WWW_ADDRESS = "WWWAddress";
        private const string FTP_ENABLED = "FtpIsEnabled";
        private const string SERVER_UID = "ServerUser";
        private const string SERVER_PWD = "ServerPassword";

        /// <summary>
        /// Main protocol XML text; it is also the text sent to the hotline.
        /// </summary>
        private string _Protocol;
        private string _ProtocolFile;
        /// <summary>
        /// XML whose root children are appended to the main protocol's root when the two are
        /// merged.
        /// </summary>
        private string _ProtocolSec;

        /// <summary>
        /// Must be set before the form is shown, since ViewDocument runs only on Shown.
        /// </summary>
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

        /// <summary>
        /// An existing file here is displayed as is, and no merge happens; otherwise ViewDocument
        /// replaces it with a temp file.
        /// </summary>
        public string ProtocolFile
        {
            get { return _ProtocolFile; }
            set { _ProtocolFile = value; }
        }

        /// <summary>
        /// Returns the merged document, or whatever the document holds after a failed parse. On the
        /// first failure the raw text is dumped to two files in the temp folder and the parse is
        /// retried once, with any second error ignored.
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
                // Any older dump is deleted first, so the file holds only this run's text.
                string path = Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.Temp, "ExchangeProtocol.xml");
                if (File.Exists(path))
                    File.Delete(path);
                XmlTextWriter textWriter = new XmlTextWriter(path, System.Text.Encoding.UTF8);
                try
                {

                    textWriter.WriteChars(text.ToCharArray(), 0, text.ToCharArray().Length);
                    textWriter.WriteEndDocument();
                    textWriter.Close();
                }
                catch (Exception)
                {
                    // Closing in the catch releases the file handle even when writing the text
                    // fails partway.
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
                    textWriter.Close();
                }
                catch (Exception)
                {
                    textWriter.Close();
                }
                try
                {
                    ReadAsXmlDocument(text, doc, docsec);
                }
                catch (Exception){}
            }
            return doc;
        }

        /// <summary>
        /// Parses text into doc, then appends deep copies of every root child of _ProtocolSec. doc
        /// is loaded before _ProtocolSec is parsed, so an error in the secondary text still leaves
        /// doc filled when the exception reaches the caller.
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
                    // ImportNode is needed because a node owned by docsec cannot be appended to
                    // doc directly.
                    impnode = doc.ImportNode(node, true);
                    doc.DocumentElement.AppendChild(impnode);
                }
            }
        }

        private void ViewDocument()
        {
            // File.Exists is false for a null or empty path, so an unset ProtocolFile also leads
            // to building the temp file.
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
                    // The text fallback puts the form title (which includes the web address) on
                    // the first line, followed by the secondary protocol.
                    text = this.Text + "\n" + _ProtocolSec;
                    tempfile = Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.Temp, "protocoltemp.txt");
                }

                // Creates the temp folder if it is missing, because WriteAllText does not create
                // directories.
                Directory.CreateDirectory(InstanceInfo.Infrastructure.DesignerPaths.Temp);
                File.WriteAllText(tempfile, text);
                // Pointing ProtocolFile at the temp file lets the save button copy it.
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
                // Does nothing when there is no protocol file on disk.
                if (File.Exists(_ProtocolFile))
                {
                    saveFileDialog.DefaultExt = "xml";
                    DialogResult result = saveFileDialog.ShowDialog();
                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        // The last argument lets the copy overwrite an existing target that the
                        // dialog chose.
                        File.Copy(_ProtocolFile, saveFileDialog.FileName,true);
                    }
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // Without elevation available, or when already an administrator, only the error is
                // shown; otherwise the user is offered an elevated restart.
                if (OSSecurity.IsAdmin() || !OSSecurity.RightsElevationAllowed)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, ex.Source + "\n" + InstanceInfo.Infrastructure.LanguageManager.GetString(3505), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
                else
                {
                    // restartovat pod adminem
                    DialogResult result = System.Windows.Forms.MessageBox.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(3502) + "\n\n" + ex.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(0), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Error);
                    if (result == System.Windows.Forms.DialogResult.Yes)
                    {
                        // restartujeme designer pod adminem
                        if (OSSecurity.RestartElevated(false, false))
                        {
                            // Exits only if the elevated restart reported success; otherwise the
                            // form stays open.
                            Application.ExitThread();
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Fills des with the FTP server, FTP login, web address and exchange login of the current
        /// warehouse, or sets all four to empty strings when the section is missing.
        /// </summary>
        public void LoadSettings(DataExchnageSettings des)
        {
            string section = "Shop.Connection." + InstanceInfo.Infrastructure.WarehouseIndex.ToString();
            if (InstanceInfo.Infrastructure.ConfigManager.SectionExists(section))
            {
                des.FTPServer = InstanceInfo.Infrastructure.ConfigManager.ReadValue(section, FTP_SERVER_ADDRESS);
                des.LoginName = InstanceInfo.Infrastructure.ConfigManager.ReadValue(section, FTP_SERVER_UID);
                des.WWWAddress = InstanceInfo.Infrastructure.ConfigManager.ReadValue(section, WWW_ADDRESS);
                des.ExchangeLoginName = InstanceInfo.Infrastructure.ConfigManager.ReadValue(section, SERVER_UID);
            }
            else
            {
                des.WWWAddress = des.ExchangeLoginName = des.LoginName = des.FTPServer = string.Empty;
            }
        }

        private void button3_Click(object sender, EventArgs e)
        {
            try
            {
                // Odeslani protokolu na hotline
                Quaretix.InShop.Designer.Modules.Exchange.cz.valletra.www.SendProtocolService spSvc = new Quaretix.InShop.Designer.Modules.Exchange.cz.valletra.www.SendProtocolService();
                Quaretix.InShop.Designer.Modules.Exchange.cz.valletra.www.DataExchnageSettings mod = new Designer.Modules.Exchange.cz.valletra.www.DataExchnageSettings();

                // Settings go into a service-side DataExchnageSettings object so they can be sent
                // together with the protocol.
                LoadSettings(mod);

                SendProtocolForm f = new SendProtocolForm();
                // The email, subject and note come from SendProtocolForm and are used only if the
                // user confirms with OK.
                if (f.ShowDialog(this) == DialogResult.OK)
                {
                    Quaretix.InShop.Designer.Modules.Exchange.cz.valletra.www.ProtocolSendingError err =
                            spSvc.SendProtocolToHotline(this.Protocol, string.Empty, f.Email, f.Subject, f.Note, mod, string.Empty,
                              "<HOTLINE_SERVICE_KEY>");
                    // On success the form closes; on any other result, the error value's name is
                    // shown and the form stays open.
                    if (err == Quaretix.InShop.Designer.Modules.Exchange.cz.valletra.www.ProtocolSendingError.OK)
                    {
                        StandardHTMLDialog.Show(this.Text, InstanceInfo.Infrastructure.LanguageManager.GetString(2390), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        Close();
                    }
                    else
                    {
                        StandardHTMLDialog.Show(this.Text, string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2391), err.ToString()), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the service call or the dialogs is shown as a generic warning
                // and logged, so none of them reaches the caller.
                StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(0),
                                                InstanceInfo.Infrastructure.LanguageManager.GetString(3784),
                                                MessageBoxButtons.OK, MessageBoxIcon.Warning);

                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void ProtocolForm_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            OpenFileDialog fd = new OpenFileDialog();
            if (fd.ShowDialog() == DialogResult.OK)
            {
                // Shows the chosen file in the control without changing ProtocolFile, so saving
                // still copies the earlier protocol file.
                _protocolControl.FileName = fd.FileName;
            }
        }
    }
}
