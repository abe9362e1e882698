using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.Modules.XMLFeedsModule;

namespace Quaretix.InShop.Designer.Dialogs
{
    /// <summary>
    /// Maps the shop's delivery methods to the delivery codes of a feed: one row per delivery method
    /// (its UniqueID is the mapping's InshopID) with a list of the feed's codes (ExternalIDs: code,
    /// name); the empty first entry leaves the method unmapped. A stored code that the feed does not
    /// list and that AlternativeIDs names (code, the code it is read as) shows as that code; a code no
    /// longer offered (DeprecatedIDs: code, name) stays in its row's list and a warning tells of it.
    /// After OK, Mappings holds the mapped rows and the stored mappings of delivery methods the shop
    /// no longer has.
    /// </summary>
    public class FormDeliveryMapping : Form
    {
        /// <summary>
        /// An entry of a row's list: the code (null: not mapped) and what the list shows.
        /// </summary>
        private class CodeItem
        {
            public string Code;
            public string Text;
            public override string ToString() { return Text; }
        }

        private readonly TableLayoutPanel _rows = new TableLayoutPanel();
        private readonly Label _warning = new Label();
        private readonly Dictionary<ComboBox, string> _inshopIDs = new Dictionary<ComboBox, string>();

        public IEnumerable<Tuple<string, string>> ExternalIDs { get; set; }
        public IEnumerable<Tuple<string, string>> AlternativeIDs { get; set; }
        public IEnumerable<Tuple<string, string>> DeprecatedIDs { get; set; }
        public List<XmlFeedSettings.DeliveryMapping> Mappings { get; set; }

        public FormDeliveryMapping()
        {
            Text = getText("ChangeLogFormatter.DeliveryMapping");
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(560, 420);
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            AutoScroll = true;

            _rows.Dock = DockStyle.Top;
            _rows.AutoSize = true;
            _rows.ColumnCount = 2;
            _rows.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            _rows.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));

            _warning.Dock = DockStyle.Bottom;
            _warning.ForeColor = Color.Red;
            _warning.Text = getText("DeliveryMappingControl.warningDeprecatedDeliveryIsMapped");
            _warning.Visible = false;

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Name = "btnOK" };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Name = "btnCancel" };
            ok.Click += delegate { Mappings = collectMappings(); };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;

            Controls.Add(_rows);
            Controls.Add(_warning);
            Controls.Add(buttons);
        }

        /// <summary>
        /// One row per delivery method of the shop, its stored code selected.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            DeliveryMethodCollection deliveries = InstanceInfo.Infrastructure.BusinessCore.GetDeliveryMethods(false);
            _rows.RowCount = deliveries.Count;
            for (int i = 0; i < deliveries.Count; i++)
            {
                _rows.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                DeliveryMethod delivery = deliveries[i];
                ComboBox codes = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill, Name = "cbDelivery" + i };
                codes.Items.Add(new CodeItem { Code = null, Text = string.Empty });
                foreach (Tuple<string, string> code in ExternalIDs)
                    codes.Items.Add(new CodeItem { Code = code.Item1, Text = code.Item2 });
                codes.SelectedIndex = indexOf(codes, storedCode(delivery.UniqueID));
                codes.SelectedIndexChanged += delegate { showWarning(); };
                _inshopIDs.Add(codes, delivery.UniqueID);
                _rows.Controls.Add(new Label { Text = delivery.Name, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft }, 0, i);
                _rows.Controls.Add(codes, 1, i);
            }
            showWarning();
            base.OnLoad(e);
        }

        /// <summary>
        /// The code stored for the delivery method, read through AlternativeIDs when the feed does not
        /// list it; null when it has none.
        /// </summary>
        private string storedCode(string inshopID)
        {
            foreach (XmlFeedSettings.DeliveryMapping mapping in Mappings)
            {
                if (mapping.InshopID != inshopID) continue;
                if (find(ExternalIDs, mapping.ExternalID) == null && find(AlternativeIDs, mapping.ExternalID) != null)
                    return find(AlternativeIDs, mapping.ExternalID).Item2;
                return mapping.ExternalID;
            }
            return null;
        }

        /// <summary>
        /// The index of the code in the row's list; a code the feed does not offer is added (named by
        /// DeprecatedIDs, else by itself), so a stored mapping is never lost.
        /// </summary>
        private int indexOf(ComboBox codes, string code)
        {
            for (int i = 0; i < codes.Items.Count; i++)
                if (((CodeItem)codes.Items[i]).Code == code)
                    return i;
            Tuple<string, string> deprecated = find(DeprecatedIDs, code);
            return codes.Items.Add(new CodeItem { Code = code, Text = deprecated != null ? deprecated.Item2 : code });
        }

        private static Tuple<string, string> find(IEnumerable<Tuple<string, string>> codes, string code)
        {
            if (codes != null)
                foreach (Tuple<string, string> item in codes)
                    if (item.Item1 == code)
                        return item;
            return null;
        }

        /// <summary>
        /// Warns while a row is mapped to a code of DeprecatedIDs.
        /// </summary>
        private void showWarning()
        {
            bool deprecated = false;
            foreach (ComboBox codes in _inshopIDs.Keys)
                deprecated |= codes.SelectedItem != null && find(DeprecatedIDs, ((CodeItem)codes.SelectedItem).Code) != null;
            _warning.Visible = deprecated;
        }

        private List<XmlFeedSettings.DeliveryMapping> collectMappings()
        {
            List<XmlFeedSettings.DeliveryMapping> result = new List<XmlFeedSettings.DeliveryMapping>();
            foreach (XmlFeedSettings.DeliveryMapping mapping in Mappings)
                if (!_inshopIDs.ContainsValue(mapping.InshopID))
                    result.Add(mapping);
            foreach (KeyValuePair<ComboBox, string> row in _inshopIDs)
            {
                string code = ((CodeItem)row.Key.SelectedItem).Code;
                if (code != null)
                    result.Add(new XmlFeedSettings.DeliveryMapping(row.Value, code));
            }
            return result;
        }

        private static string getText(string key)
        {
            LanguageManager languageManager = InstanceInfo.Infrastructure.LanguageManager;
            if (languageManager != null && languageManager.SelectedLanguage != null)
                return languageManager.GetString("XMLFeeds", key);
            return string.Empty;
        }
    }
}
