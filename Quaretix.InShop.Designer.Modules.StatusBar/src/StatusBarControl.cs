/*
 * Hosts the status strip and keeps the state behind temporary status messages. CurrentItem is the
 * item on screen and History holds the items it displaced. Once RunTimer enables timer1, every 500
 * ms tick replaces an expired CurrentItem with the next History entry or with DefaultStatus, and
 * the timer stops when nothing timed remains. The language drop-down is built from the active
 * profile's languages, and choosing an entry sets and saves the active language. The constructor
 * reads InstanceInfo.Infrastructure, so that must be set first.
 */
namespace Quaretix.InShop.Designer.Modules
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
  using System.Text;
    using System.Windows.Forms;
    using Quaretix.InShop.BusinessLayer;

    public class StatusBarControl : UserControl
    {
        /// <summary>
        /// The top entry is the next to be restored.
        /// </summary>
        private Stack<StatusItem> history;
        /// <summary>
        /// Null after the last expired item when History is empty.
        /// </summary>
        public StatusItem CurrentItem;
        private IContainer components = null;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusLabelInfo;
        private ToolStripStatusLabel statusLabelSpace;
        private ToolStripStatusLabel statusLabelWarehouse;
        private ToolStripStatusLabel statusLabelShopName;
        private ToolStripStatusLabel statusLabelUserName;
        private ToolStripDropDownButton btnActiveLanguage;
        private ToolStripStatusLabel lblCurrency;
        private ToolStripStatusLabel space2;
        private ToolStripStatusLabel lblProfile;
        private Timer timer1;
        /// <summary>
        /// Recorded by ShowLanguages from the profile's default entry; UpdateSelectedLanguages
        /// falls back to it when no entry matches the active language.
        /// </summary>
        private int deflangid = 0;
        private ToolStripStatusLabel statusLabelVersion;
        private ToolStripStatusLabel statusLabelLicense;

        public StatusBarControl()
        {
            this.InitializeComponent();
            this.statusLabelInfo.Text = string.Empty;
            this.statusLabelShopName.Text = string.Empty;
            this.statusLabelUserName.Text = string.Empty;
            this.StatusStrip.CanOverflow = true;
            this.btnActiveLanguage.ToolTipText = InstanceInfo.Infrastructure.LanguageManager.GetString(0x48);  //Language
            this.ShowLanguages();
            this.ShowDefaultCurrency();
            this.ShowActiveProfile();
            this.history = new Stack<StatusItem>();
        }

        public Stack<StatusItem> History
        {
            get
            {
                return this.history;
            }
        }

        public StatusStrip StatusStrip
        {
            get
            {
                return this.statusStrip;
            }
        }

        public ToolStripLabel StatusLabelInfo
        {
            get
            {
                return this.statusLabelInfo;
            }
        }

        public ToolStripLabel StatusLabelShopName
        {
            get
            {
                return this.statusLabelShopName;
            }
        }

        public ToolStripLabel StatusLabelUserName
        {
            get
            {
                return this.statusLabelUserName;
            }
        }

        public ToolStripLabel StatusLabelWarehouse
        {
            get
            {
                return this.statusLabelWarehouse;
            }
        }

        public ToolStripLabel StatusLabelVersion
        {
            get
            {
                return this.statusLabelVersion;
            }
        }

        public ToolStripLabel StatusLabelLicense
        {
            get
            {
                return this.statusLabelLicense;
            }
        }

        /// <summary>
        /// Clearing first stops repeated calls from duplicating entries. Each entry shows "Name
        /// (ExternalID)" and carries the Language in Tag, which menuItem_Click and
        /// UpdateSelectedLanguages read back.
        /// </summary>
        public void ShowLanguages()
        {
            this.btnActiveLanguage.DropDownItems.Clear();

            var languages = (BasicCollection) InstanceInfo.Infrastructure.BusinessCore.ActiveProfile.GetValue("ProfileLanguages"); //ziskani jazyku daneho profilu
            for (int i = 0; i <= languages.Count - 1; i++)
            {
                //vlozeni jazyka do polozek
                ToolStripMenuItem menuItem = new ToolStripMenuItem();
                
                menuItem.Text = string.Format("{0} ({1})", (languages[i] as BaseBusinessObject).GetValue("Language.Name"), (languages[i] as BaseBusinessObject).GetValue("Language.ISObject.ExternalID"));
                menuItem.Tag = (languages[i] as BaseBusinessObject).GetValue("Language");
                if ((bool)((languages[i] as BaseBusinessObject).GetValue("IsDefault"))) //pokud je jazyk vychozi
                {
                    this.deflangid = (menuItem.Tag as Language).PrimaryKey; //ulozeni, pokud neexistuje jazyk aktivovany, v uzivatelskem menu, aktivovat tento jazyk
                }

                menuItem.Click += new EventHandler(this.menuItem_Click);
                menuItem.CheckedChanged += new EventHandler(this.menuItem_CheckedChanged);
                this.btnActiveLanguage.DropDownItems.Add(menuItem);
            }

            this.UpdateSelectedLanguages();
        }

        /// <summary>
        /// If TextID cannot be read, the profile label is hidden and its text becomes empty.
        /// </summary>
        public void ShowActiveProfile()
        {
            if (InstanceInfo.Infrastructure.BusinessCore.ActiveProfile == null)
                this.lblProfile.Visible = false;
            else
            {
                string text = string.Empty;
                try 
                {
                    text = (string)InstanceInfo.Infrastructure.BusinessCore.ActiveProfile.GetValue("TextID");
                }
                catch 
                {
                    this.lblProfile.Visible = false;
                }

                this.lblProfile.Text = text;
                this.lblCurrency.Visible = true;
            }
        }

        /// <summary>
        /// Falls back to TextID if reading the localized name throws, and appends a non-empty code
        /// in parentheses; for example, "Euro" with code "EUR" gives "Euro (EUR)".
        /// </summary>
        public void ShowDefaultCurrency()
        {
            if (InstanceInfo.Infrastructure.DefaultCurrency == null)
                this.lblCurrency.Visible = false;
            else
            {
                string text = string.Empty;
                try
                {
                    text = InstanceInfo.Infrastructure.DefaultCurrency.SelectedLangAttrs.Name;
                }
                catch
                {
                    text = InstanceInfo.Infrastructure.DefaultCurrency.ISObject.TextID;
                }

                if (InstanceInfo.Infrastructure.DefaultCurrency.Code != string.Empty)
                    text = text + " (" + InstanceInfo.Infrastructure.DefaultCurrency.Code + ")";

                this.lblCurrency.Text = text;
                this.lblCurrency.Visible = true;
            }
        }

        /// <summary>
        /// The finally block restores the cursor even if saving throws.
        /// </summary>
        private void menuItem_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try 
            {
                InstanceInfo.Infrastructure.ActiveLanguage = (Language) (sender as ToolStripMenuItem).Tag;
                InstanceInfo.Infrastructure.SQLConfig.WriteValue("core.Settings", "ActiveLanguage", InstanceInfo.Infrastructure.ActiveLanguage.IDLanguage);
                InstanceInfo.Infrastructure.SQLConfig.ApplyChanges();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void menuItem_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Entries before the match are unchecked, and entries after it are not visited. If nothing
        /// matches, each entry whose IDLanguage equals deflangid is checked, made active and
        /// written to SQLConfig. An empty list changes nothing.
        /// </summary>
        public void UpdateSelectedLanguages()
        {
            bool found = false;
                for (int i = 0; i <= this.btnActiveLanguage.DropDownItems.Count - 1; i++)
                {
                    found = (this.btnActiveLanguage.DropDownItems[i].Tag as Language).IDLanguage == InstanceInfo.Infrastructure.ActiveLanguage.IDLanguage; //Je zvoleny jazyk aktivovany?

                    (this.btnActiveLanguage.DropDownItems[i] as ToolStripMenuItem).Checked = found;
                    if (found)
                    {
                        this.btnActiveLanguage.Text = this.btnActiveLanguage.DropDownItems[i].Text;
                        break;
                    }
                }
            if (!found)
            {
                for (int i = 0; i < this.btnActiveLanguage.DropDownItems.Count; i++)  //Proto nebyl nalezen zadny jazyk, aktivujeme defaultni
                {
                    if ((this.btnActiveLanguage.DropDownItems[i].Tag as Language).IDLanguage == deflangid)
                    {
                        (this.btnActiveLanguage.DropDownItems[i] as ToolStripMenuItem).Checked = true;
                        this.btnActiveLanguage.Text = this.btnActiveLanguage.DropDownItems[i].Text;
                        InstanceInfo.Infrastructure.ActiveLanguage = this.btnActiveLanguage.DropDownItems[i].Tag as Language;
                        InstanceInfo.Infrastructure.SQLConfig.WriteValue("core.Settings", "ActiveLanguage", InstanceInfo.Infrastructure.ActiveLanguage.IDLanguage);
                    }
                }
            }
        }

        private void btnActiveLanguage_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Shown when History runs out.
        /// </summary>
        public string DefaultStatus { get; set; }

        internal void RunTimer()
        {
            this.timer1.Enabled = true;
        }


        /// <summary>
        /// Stops once History is empty and nothing on screen can expire.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            CheckCurrentItemTimeout();
            if ((History.Count == 0) && ((CurrentItem == null) || (CurrentItem.Timeout <= 0)))
                timer1.Enabled = false;
        }


        private void CheckCurrentItemTimeout()
        {
            if ((CurrentItem != null) && (CurrentItem.Timeout > 0))
            {
                if (CurrentItem.Timeouted())
                {
                    DoCurrentItemTimeouted();
                }
            }
        }

        /// <summary>
        /// The next item is checked too, so a run of expired items is skipped in one tick. Popped
        /// items keep their original Inserted time: an item with Timeout 3 that comes back 5 s
        /// after creation expires at once. The label is then sized like UpdateStatusLabelInfo does,
        /// at least 200 px.
        /// </summary>
        private void DoCurrentItemTimeouted()
        {
            if (History.Count > 0)
            {
                CurrentItem = History.Pop();
                CheckCurrentItemTimeout();
            }
            else
                CurrentItem = null;

            string valueText = DefaultStatus;
            if (CurrentItem != null)
                valueText = CurrentItem.Text;

            this.StatusLabelInfo.Text = valueText;
            int labelWidth = (int)this.CreateGraphics().MeasureString(valueText, InstanceInfo.Instance.StatusLabelInfo.Font).Width + 5;
            this.StatusLabelInfo.Width = (labelWidth <= 200) ? 200 : InstanceInfo.Instance.StatusLabelInfo.Width = labelWidth;
            
            this.StatusLabelInfo.Invalidate();
            this.Invalidate();

        }

        /// <summary>
        /// Stops any displaced or timed item from coming back.
        /// </summary>
        internal void ResetHistory()
        {
            this.History.Clear();
            this.timer1.Enabled = false;
        }

        /// <summary>
        /// Stack.ToArray lists items in pop order, so index 0 is the top entry, the next one
        /// restored. Its Text is changed in place.
        /// </summary>
        internal void SetMainStatusItem(string text)
        {
            if (History.Count > 0)
            {
                StatusItem item = this.History.ToArray()[0];
                item.Text = text;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// statusLabelInfo is fixed at 200 px with AutoSize off, and statusLabelSpace springs to
        /// push the later items to the right.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StatusBarControl));
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.statusLabelInfo = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusLabelSpace = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblProfile = new System.Windows.Forms.ToolStripStatusLabel();
            this.btnActiveLanguage = new System.Windows.Forms.ToolStripDropDownButton();
            this.space2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblCurrency = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusLabelWarehouse = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusLabelShopName = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusLabelUserName = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusLabelVersion = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusLabelLicense = new System.Windows.Forms.ToolStripStatusLabel();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabelInfo,
            this.statusLabelSpace,
            this.lblProfile,
            this.btnActiveLanguage,
            this.space2,
            this.lblCurrency,
            this.statusLabelWarehouse,
            this.statusLabelShopName,
            this.statusLabelUserName,
            this.statusLabelLicense,
            this.statusLabelVersion});
            this.statusStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.statusStrip.Location = new System.Drawing.Point(0, 1);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
            this.statusStrip.Size = new System.Drawing.Size(1078, 22);
            this.statusStrip.TabIndex = 1;
            this.statusStrip.Text = "statusStrip1";
            // 
            // statusLabelInfo
            // 
            this.statusLabelInfo.AutoSize = false;
            this.statusLabelInfo.Name = "statusLabelInfo";
            this.statusLabelInfo.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
            this.statusLabelInfo.Size = new System.Drawing.Size(200, 17);
            this.statusLabelInfo.Text = "statusLabelInfo";
            // 
            // statusLabelSpace
            // 
            this.statusLabelSpace.Name = "statusLabelSpace";
            this.statusLabelSpace.Size = new System.Drawing.Size(0, 17);
            this.statusLabelSpace.Spring = true;
            // 
            // lblProfile
            // 
            this.lblProfile.Image = ((System.Drawing.Image)(resources.GetObject("lblProfile.Image")));
            this.lblProfile.Name = "lblProfile";
            this.lblProfile.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.lblProfile.Size = new System.Drawing.Size(115, 17);
            this.lblProfile.Text = "Výchozí profil";
            // 
            // btnActiveLanguage
            // 
            this.btnActiveLanguage.Image = ((System.Drawing.Image)(resources.GetObject("btnActiveLanguage.Image")));
            this.btnActiveLanguage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnActiveLanguage.Name = "btnActiveLanguage";
            this.btnActiveLanguage.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.btnActiveLanguage.Size = new System.Drawing.Size(85, 20);
            this.btnActiveLanguage.Text = "Čeština";
            this.btnActiveLanguage.Click += new System.EventHandler(this.btnActiveLanguage_Click);
            // 
            // space2
            // 
            this.space2.Name = "space2";
            this.space2.Size = new System.Drawing.Size(16, 17);
            this.space2.Text = "   ";
            // 
            // lblCurrency
            // 
            this.lblCurrency.Image = ((System.Drawing.Image)(resources.GetObject("lblCurrency.Image")));
            this.lblCurrency.Name = "lblCurrency";
            this.lblCurrency.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.lblCurrency.Size = new System.Drawing.Size(147, 17);
            this.lblCurrency.Text = "Ceska koruna (CZK)";
            // 
            // statusLabelWarehouse
            // 
            this.statusLabelWarehouse.Image = ((System.Drawing.Image)(resources.GetObject("statusLabelWarehouse.Image")));
            this.statusLabelWarehouse.Name = "statusLabelWarehouse";
            this.statusLabelWarehouse.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.statusLabelWarehouse.Size = new System.Drawing.Size(66, 17);
            this.statusLabelWarehouse.Text = "data";
            // 
            // statusLabelShopName
            // 
            this.statusLabelShopName.Image = ((System.Drawing.Image)(resources.GetObject("statusLabelShopName.Image")));
            this.statusLabelShopName.Name = "statusLabelShopName";
            this.statusLabelShopName.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.statusLabelShopName.Size = new System.Drawing.Size(69, 17);
            this.statusLabelShopName.Text = "shop";
            // 
            // statusLabelUserName
            // 
            this.statusLabelUserName.Image = ((System.Drawing.Image)(resources.GetObject("statusLabelUserName.Image")));
            this.statusLabelUserName.Name = "statusLabelUserName";
            this.statusLabelUserName.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.statusLabelUserName.Size = new System.Drawing.Size(60, 17);
            this.statusLabelUserName.Text = "uid";
            // 
            // statusLabelVersion
            // 
            this.statusLabelVersion.Name = "statusLabelVersion";
            this.statusLabelVersion.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.statusLabelVersion.Size = new System.Drawing.Size(60, 17);
            this.statusLabelVersion.Text = "5.0.3.x";
            // 
            // statusLabelLicense
            // 
            this.statusLabelLicense.Image = ((System.Drawing.Image)(resources.GetObject("statusLabelLicense.Image")));
            this.statusLabelLicense.Name = "statusLabelLicense";
            this.statusLabelLicense.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.statusLabelLicense.Size = new System.Drawing.Size(77, 17);
            this.statusLabelLicense.Text = "DEMO";
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // StatusBarControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.statusStrip);
            this.Name = "StatusBarControl";
            this.Size = new System.Drawing.Size(1078, 23);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }
}
