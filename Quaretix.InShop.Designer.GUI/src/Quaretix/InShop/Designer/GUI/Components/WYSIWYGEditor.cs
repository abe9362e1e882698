using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Editor of an XHTML body (a description). It edits the XHTML code as text; IsCodeChanged
    /// tells whether the user changed it since XhtmlBodyCode was set. When the user leaves the
    /// editor, code that is not well-formed XHTML raises OnWarning with WEWStrongWarning, and a
    /// body with scripts raises WEWWarning. Images may be inserted when the owner gave a folder of
    /// local images (LocalImagesRoot).
    /// </summary>
    public class WYSIWYGEditor : UserControl
    {
        public enum WarningEnum
        {
            WEWWarning,
            WEWStrongWarning,
        }

        public class WarningEventArgs : EventArgs
        {
            public readonly WarningEnum warning;

            public WarningEventArgs(WarningEnum warning)
            {
                this.warning = warning;
            }
        }

        public event EventHandler<WarningEventArgs> OnWarning;

        private readonly TextBox code = new TextBox();
        private bool settingCode;

        public WYSIWYGEditor()
        {
            code.Multiline = true;
            code.ScrollBars = ScrollBars.Both;
            code.AcceptsReturn = true;
            code.AcceptsTab = true;
            code.WordWrap = true;
            code.Dock = DockStyle.Fill;
            code.TextChanged += delegate
            {
                if (!settingCode)
                    IsCodeChanged = true;
            };
            code.Leave += delegate { CheckCode(); };
            Controls.Add(code);
        }

        public string XhtmlBodyCode
        {
            get { return code.Text; }
            set
            {
                settingCode = true;
                try
                {
                    code.Text = value ?? string.Empty;
                }
                finally
                {
                    settingCode = false;
                }
                IsCodeChanged = false;
            }
        }

        public bool IsCodeChanged { get; private set; }

        /// <summary>The images the body may refer to, as files in LocalImagesRoot.</summary>
        public IEnumerable LocalImages { get; set; }

        public string LocalImagesRoot { get; set; }

        public bool InsertImageEnabled
        {
            get { return !string.IsNullOrEmpty(LocalImagesRoot); }
        }

        private void CheckCode()
        {
            if (OnWarning == null || !IsCodeChanged || code.TextLength == 0)
                return;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml("<body>" + code.Text.Replace("&nbsp;", "&#160;") + "</body>");
                if (doc.GetElementsByTagName("script").Count > 0)
                    OnWarning(this, new WarningEventArgs(WarningEnum.WEWWarning));
            }
            catch (XmlException)
            {
                OnWarning(this, new WarningEventArgs(WarningEnum.WEWStrongWarning));
            }
        }
    }
}
