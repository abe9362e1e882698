using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Codebooks
{
    partial class DeliveryMethodsCodebookEdit
    {
        private System.ComponentModel.IContainer components = null;

        private TabControl tcMain;
        private TabPage tpGeneral;
        private TabPage tpPostage;
        private TabPage tpPacking;
        private TabPage tpCountries;
        private TabPage tpPayments;
        private TabPage tpAttrs;

        // general: texts by language, usage
        private LanguageAttrsToolStrip tbLangAttrs;
        private ToolStripButton btnCopyDefaultLangAttrs;
        private AVLabeledEdit leName;
        private Label lblDescription;
        private TextBox tbDescription;
        private CheckBox cbEnableUse;
        private CheckBox chbEndCustomer;
        private CheckBox chbFirm;
        private CheckBox chbDealer;
        private Label lblDeliveryType;
        private ComboBox cbDeliveryType;
        private Label lblUsageWithProductKinds;
        private ComboBox cbUsageWithProductKinds;
        private Label lblSpecialSettingForProductKinds;
        private LabeledCurrencyEdit leMaxWeight;

        // postage: a lump price or intervals
        private Label lblPostageIntervalsBy;
        private ComboBox cbPostageIntervalsBy;
        private TabControl tcPostage;
        private TabPage tpPostageLump;
        private TabPage tpPostageInterval;
        private LabeledCurrencyEdit cePostageLumpPrice;
        private LabeledCurrencyEdit cePostageLumpPriceVAT;
        private Label lblPostageVAT;
        private TextBox tbPostageVAT;
        private Button btnPostageVAT;
        private Label lblPostageCurrency;
        private TextBox tbPostageCurrency;
        private Button btnSelectPostageCurrency;
        private Label lblPostageIntervalsType;
        private ComboBox cbPostageIntervalsType;
        private UnderlineLabel ulPostageIntervals;
        private DataGridView dgPostageIntervals;
        private Button btnAddPostageInterval;
        private Button btnRemovePostageInterval;
        private Button btnSetPostagePriceForCountries;
        private Panel pnlAnotherIntervalLimits;
        private LabeledCurrencyEdit leIntervalMaxSize;
        private LabeledCurrencyEdit leIntervalMaxWeight;
        private CheckBox chkPostageByParcels2;
        private Label lblPostageVAT2;
        private TextBox tbPostageVAT2;
        private Button btnPostageVAT2;

        // packing: a lump price or intervals
        private Label lblPackingPriceType;
        private ComboBox cbPackingPriceType;
        private TabControl tcPacking;
        private TabPage tpPackingLump;
        private TabPage tpPackingInterval;
        private LabeledCurrencyEdit ceLumpPrice;
        private LabeledCurrencyEdit ceLumpPriceWithVAT;
        private Label lblVATRate;
        private TextBox tbVATRate;
        private Button btnVATRate;
        private Label lblPackageIntervalsBy;
        private ComboBox cbPackageIntervalsBy;
        private UnderlineLabel ulPackingIntervalsBy;
        private DataGridView dgPackingIntervals;
        private Button btnAddPackingInterval;
        private Button btnRemovePackingInterval;
        private Button btnSetPackingPrice;
        private Label lblVATRate2;
        private TextBox tbVATRate2;
        private Button btnVATRate2;

        // countries the method delivers to, payments it takes, its merchant attributes
        private CheckedListBox lbCountries;
        private AVCheckedListBox cbDeliveryCombos;
        private Panel pnlAttrsTop;
        private InfoPanel infoAttrs;
        private DataGridView dgAttrs;

        private ImageList ilImages;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tcMain = new TabControl();
            this.tpGeneral = new TabPage();
            this.tpPostage = new TabPage();
            this.tpPacking = new TabPage();
            this.tpCountries = new TabPage();
            this.tpPayments = new TabPage();
            this.tpAttrs = new TabPage();
            this.tbLangAttrs = new LanguageAttrsToolStrip();
            this.btnCopyDefaultLangAttrs = new ToolStripButton();
            this.leName = new AVLabeledEdit();
            this.lblDescription = new Label();
            this.tbDescription = new TextBox();
            this.cbEnableUse = new CheckBox();
            this.chbEndCustomer = new CheckBox();
            this.chbFirm = new CheckBox();
            this.chbDealer = new CheckBox();
            this.lblDeliveryType = new Label();
            this.cbDeliveryType = new ComboBox();
            this.lblUsageWithProductKinds = new Label();
            this.cbUsageWithProductKinds = new ComboBox();
            this.lblSpecialSettingForProductKinds = new Label();
            this.leMaxWeight = new LabeledCurrencyEdit();
            this.lblPostageIntervalsBy = new Label();
            this.cbPostageIntervalsBy = new ComboBox();
            this.tcPostage = new TabControl();
            this.tpPostageLump = new TabPage();
            this.tpPostageInterval = new TabPage();
            this.cePostageLumpPrice = new LabeledCurrencyEdit();
            this.cePostageLumpPriceVAT = new LabeledCurrencyEdit();
            this.lblPostageVAT = new Label();
            this.tbPostageVAT = new TextBox();
            this.btnPostageVAT = new Button();
            this.lblPostageCurrency = new Label();
            this.tbPostageCurrency = new TextBox();
            this.btnSelectPostageCurrency = new Button();
            this.lblPostageIntervalsType = new Label();
            this.cbPostageIntervalsType = new ComboBox();
            this.ulPostageIntervals = new UnderlineLabel();
            this.dgPostageIntervals = new DataGridView();
            this.btnAddPostageInterval = new Button();
            this.btnRemovePostageInterval = new Button();
            this.btnSetPostagePriceForCountries = new Button();
            this.pnlAnotherIntervalLimits = new Panel();
            this.leIntervalMaxSize = new LabeledCurrencyEdit();
            this.leIntervalMaxWeight = new LabeledCurrencyEdit();
            this.chkPostageByParcels2 = new CheckBox();
            this.lblPostageVAT2 = new Label();
            this.tbPostageVAT2 = new TextBox();
            this.btnPostageVAT2 = new Button();
            this.lblPackingPriceType = new Label();
            this.cbPackingPriceType = new ComboBox();
            this.tcPacking = new TabControl();
            this.tpPackingLump = new TabPage();
            this.tpPackingInterval = new TabPage();
            this.ceLumpPrice = new LabeledCurrencyEdit();
            this.ceLumpPriceWithVAT = new LabeledCurrencyEdit();
            this.lblVATRate = new Label();
            this.tbVATRate = new TextBox();
            this.btnVATRate = new Button();
            this.lblPackageIntervalsBy = new Label();
            this.cbPackageIntervalsBy = new ComboBox();
            this.ulPackingIntervalsBy = new UnderlineLabel();
            this.dgPackingIntervals = new DataGridView();
            this.btnAddPackingInterval = new Button();
            this.btnRemovePackingInterval = new Button();
            this.btnSetPackingPrice = new Button();
            this.lblVATRate2 = new Label();
            this.tbVATRate2 = new TextBox();
            this.btnVATRate2 = new Button();
            this.lbCountries = new CheckedListBox();
            this.cbDeliveryCombos = new AVCheckedListBox();
            this.pnlAttrsTop = new Panel();
            this.infoAttrs = new InfoPanel();
            this.dgAttrs = new DataGridView();
            this.ilImages = new ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dgPostageIntervals)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgPackingIntervals)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgAttrs)).BeginInit();
            this.tcMain.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.tpPostage.SuspendLayout();
            this.tpPacking.SuspendLayout();
            this.SuspendLayout();
            //
            // tcMain
            //
            this.tcMain.Dock = DockStyle.Fill;
            this.tcMain.Name = "tcMain";
            this.tcMain.TabPages.AddRange(new TabPage[] { this.tpGeneral, this.tpPostage, this.tpPacking, this.tpCountries, this.tpPayments, this.tpAttrs });
            this.tpGeneral.Name = "tpGeneral";
            this.tpGeneral.Text = "General";
            this.tpPostage.Name = "tpPostage";
            this.tpPostage.Text = "Postage";
            this.tpPacking.Name = "tpPacking";
            this.tpPacking.Text = "Packing";
            this.tpCountries.Name = "tpCountries";
            this.tpCountries.Text = "Countries";
            this.tpPayments.Name = "tpPayments";
            this.tpPayments.Text = "Payments";
            this.tpAttrs.Name = "tpAttrs";
            this.tpAttrs.Text = "Attributes";
            //
            // tpGeneral
            //
            this.tbLangAttrs.Name = "tbLangAttrs";
            this.tbLangAttrs.Dock = DockStyle.Top;
            this.btnCopyDefaultLangAttrs.Name = "btnCopyDefaultLangAttrs";
            this.btnCopyDefaultLangAttrs.Text = "Copy";
            this.btnCopyDefaultLangAttrs.Click += new System.EventHandler(this.tbLangAttrs_OnCopyDefaultLangAttrs);
            this.tbLangAttrs.Items.Add(this.btnCopyDefaultLangAttrs);
            this.tbLangAttrs.OnDeleteLanguageClicked += new System.EventHandler(this.tbLangAttrs_OnDeleteLanguageClicked);
            this.tbLangAttrs.OnAddLanguageClicked += new System.EventHandler(this.tbLangAttrs_OnAddLanguageClicked);
            this.tbLangAttrs.OnLanguageChanged += new System.EventHandler(this.tbLangAttrs_OnLanguageChanged);
            this.leName.Name = "leName";
            this.leName.LabelText = "Name *";
            this.leName.Location = new Point(150, 40);
            this.leName.Size = new Size(380, 20);
            this.leName.Leave += new System.EventHandler(this.leName_Leave);
            this.leName.TextChanged += new System.EventHandler(this.TextBoxTextChanged);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Text = "Description";
            this.lblDescription.Location = new Point(10, 70);
            this.lblDescription.AutoSize = true;
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.Multiline = true;
            this.tbDescription.ScrollBars = ScrollBars.Vertical;
            this.tbDescription.Location = new Point(150, 68);
            this.tbDescription.Size = new Size(380, 60);
            this.tbDescription.Leave += new System.EventHandler(this.tbDescription_Leave);
            this.tbDescription.TextChanged += new System.EventHandler(this.TextBoxTextChanged);
            this.cbEnableUse.Name = "cbEnableUse";
            this.cbEnableUse.Text = "UsageEnabled";
            this.cbEnableUse.AutoSize = true;
            this.cbEnableUse.Location = new Point(150, 138);
            this.cbEnableUse.CheckedChanged += new System.EventHandler(this.cbDisable_CheckedChanged);
            this.chbEndCustomer.Name = "chbEndCustomer";
            this.chbEndCustomer.Text = "EndCustomer";
            this.chbEndCustomer.AutoSize = true;
            this.chbEndCustomer.Location = new Point(170, 162);
            this.chbEndCustomer.CheckedChanged += new System.EventHandler(this.chbEndCustomer_CheckedChanged);
            this.chbFirm.Name = "chbFirm";
            this.chbFirm.Text = "Company";
            this.chbFirm.AutoSize = true;
            this.chbFirm.Location = new Point(290, 162);
            this.chbFirm.CheckedChanged += new System.EventHandler(this.chbEndCustomer_CheckedChanged);
            this.chbDealer.Name = "chbDealer";
            this.chbDealer.Text = "Dealer";
            this.chbDealer.AutoSize = true;
            this.chbDealer.Location = new Point(410, 162);
            this.chbDealer.CheckedChanged += new System.EventHandler(this.chbEndCustomer_CheckedChanged);
            this.lblDeliveryType.Name = "lblDeliveryType";
            this.lblDeliveryType.Text = "DeliveryType";
            this.lblDeliveryType.AutoSize = true;
            this.lblDeliveryType.Location = new Point(10, 193);
            this.cbDeliveryType.Name = "cbDeliveryType";
            this.cbDeliveryType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbDeliveryType.FormattingEnabled = true;
            this.cbDeliveryType.Location = new Point(150, 190);
            this.cbDeliveryType.Size = new Size(250, 21);
            this.cbDeliveryType.SelectedIndexChanged += new System.EventHandler(this.cbDeliveryType_SelectedIndexChanged);
            this.cbDeliveryType.Format += new ListControlConvertEventHandler(this.cbDeliveryType_Format);
            this.lblUsageWithProductKinds.Name = "lblUsageWithProductKinds";
            this.lblUsageWithProductKinds.Text = "UsageWithProductKinds";
            this.lblUsageWithProductKinds.AutoSize = true;
            this.lblUsageWithProductKinds.Location = new Point(10, 223);
            this.cbUsageWithProductKinds.Name = "cbUsageWithProductKinds";
            this.cbUsageWithProductKinds.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbUsageWithProductKinds.FormattingEnabled = true;
            this.cbUsageWithProductKinds.Location = new Point(150, 220);
            this.cbUsageWithProductKinds.Size = new Size(250, 21);
            this.cbUsageWithProductKinds.SelectedIndexChanged += new System.EventHandler(this.cbUsageWithProductKinds_SelectedIndexChanged);
            this.cbUsageWithProductKinds.Format += new ListControlConvertEventHandler(this.cbUsageWithProductKinds_Format);
            this.lblSpecialSettingForProductKinds.Name = "lblSpecialSettingForProductKinds";
            this.lblSpecialSettingForProductKinds.AutoSize = true;
            this.lblSpecialSettingForProductKinds.Location = new Point(410, 223);
            this.lblSpecialSettingForProductKinds.Visible = false;
            this.leMaxWeight.Name = "leMaxWeight";
            this.leMaxWeight.LabelText = "MaxWeight";
            this.leMaxWeight.Location = new Point(150, 250);
            this.leMaxWeight.Size = new Size(120, 20);
            this.leMaxWeight.TextChanged += new System.EventHandler(this.leMaxWeight_TextChanged);
            this.leMaxWeight.OnValueChanged += new System.EventHandler(this.leMaxWeight_OnValueChanged);
            this.tpGeneral.Controls.AddRange(new Control[] { this.leName, this.lblDescription, this.tbDescription, this.cbEnableUse, this.chbEndCustomer, this.chbFirm, this.chbDealer,
                this.lblDeliveryType, this.cbDeliveryType, this.lblUsageWithProductKinds, this.cbUsageWithProductKinds, this.lblSpecialSettingForProductKinds, this.leMaxWeight, this.tbLangAttrs });
            //
            // tpPostage
            //
            this.lblPostageIntervalsBy.Name = "lblPostageIntervalsBy";
            this.lblPostageIntervalsBy.Text = "Postage";
            this.lblPostageIntervalsBy.AutoSize = true;
            this.lblPostageIntervalsBy.Location = new Point(10, 13);
            this.cbPostageIntervalsBy.Name = "cbPostageIntervalsBy";
            this.cbPostageIntervalsBy.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbPostageIntervalsBy.Location = new Point(150, 10);
            this.cbPostageIntervalsBy.Size = new Size(250, 21);
            this.cbPostageIntervalsBy.SelectedIndexChanged += new System.EventHandler(this.cbPostageIntervalsBy_SelectedIndexChanged);
            this.tcPostage.Name = "tcPostage";
            this.tcPostage.Location = new Point(6, 40);
            this.tcPostage.Size = new Size(580, 330);
            this.tcPostage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tcPostage.TabPages.AddRange(new TabPage[] { this.tpPostageLump, this.tpPostageInterval });
            this.tpPostageLump.Name = "tpPostageLump";
            this.tpPostageLump.Text = "LumpPrice";
            this.tpPostageInterval.Name = "tpPostageInterval";
            this.tpPostageInterval.Text = "Intervals";
            this.cePostageLumpPrice.Name = "cePostageLumpPrice";
            this.cePostageLumpPrice.LabelText = "Price";
            this.cePostageLumpPrice.Location = new Point(150, 12);
            this.cePostageLumpPrice.Size = new Size(120, 20);
            this.cePostageLumpPrice.Leave += new System.EventHandler(this.cePostageLumpPrice_Leave);
            this.cePostageLumpPrice.TextChanged += new System.EventHandler(this.cePostageLumpPrice_TextChanged);
            this.cePostageLumpPriceVAT.Name = "cePostageLumpPriceVAT";
            this.cePostageLumpPriceVAT.LabelText = "PriceWithVAT";
            this.cePostageLumpPriceVAT.Location = new Point(150, 40);
            this.cePostageLumpPriceVAT.Size = new Size(120, 20);
            this.cePostageLumpPriceVAT.Leave += new System.EventHandler(this.cePostageLumpPrice_Leave);
            this.cePostageLumpPriceVAT.TextChanged += new System.EventHandler(this.cePostageLumpPriceVAT_TextChanged);
            this.lblPostageVAT.Name = "lblPostageVAT";
            this.lblPostageVAT.Text = "VATRate";
            this.lblPostageVAT.AutoSize = true;
            this.lblPostageVAT.Location = new Point(10, 71);
            this.tbPostageVAT.Name = "tbPostageVAT";
            this.tbPostageVAT.ReadOnly = true;
            this.tbPostageVAT.Location = new Point(150, 68);
            this.tbPostageVAT.Size = new Size(200, 20);
            this.btnPostageVAT.Name = "btnPostageVAT";
            this.btnPostageVAT.Text = "...";
            this.btnPostageVAT.Location = new Point(355, 67);
            this.btnPostageVAT.Size = new Size(30, 22);
            this.btnPostageVAT.Click += new System.EventHandler(this.btnPackageVAT_Click);
            this.lblPostageCurrency.Name = "lblPostageCurrency";
            this.lblPostageCurrency.Text = "Currency";
            this.lblPostageCurrency.AutoSize = true;
            this.lblPostageCurrency.Location = new Point(10, 99);
            this.tbPostageCurrency.Name = "tbPostageCurrency";
            this.tbPostageCurrency.ReadOnly = true;
            this.tbPostageCurrency.Location = new Point(150, 96);
            this.tbPostageCurrency.Size = new Size(200, 20);
            this.btnSelectPostageCurrency.Name = "btnSelectPostageCurrency";
            this.btnSelectPostageCurrency.Text = "...";
            this.btnSelectPostageCurrency.Location = new Point(355, 95);
            this.btnSelectPostageCurrency.Size = new Size(30, 22);
            this.btnSelectPostageCurrency.Click += new System.EventHandler(this.btnSelectPostageCurrency_Click);
            this.tpPostageLump.Controls.AddRange(new Control[] { this.cePostageLumpPrice, this.cePostageLumpPriceVAT, this.lblPostageVAT, this.tbPostageVAT, this.btnPostageVAT,
                this.lblPostageCurrency, this.tbPostageCurrency, this.btnSelectPostageCurrency });
            this.lblPostageIntervalsType.Name = "lblPostageIntervalsType";
            this.lblPostageIntervalsType.Text = "IntervalsBy";
            this.lblPostageIntervalsType.AutoSize = true;
            this.lblPostageIntervalsType.Location = new Point(10, 11);
            this.cbPostageIntervalsType.Name = "cbPostageIntervalsType";
            this.cbPostageIntervalsType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbPostageIntervalsType.Location = new Point(150, 8);
            this.cbPostageIntervalsType.Size = new Size(250, 21);
            this.cbPostageIntervalsType.SelectedIndexChanged += new System.EventHandler(this.cbPostageIntervalsType_SelectedIndexChanged);
            this.ulPostageIntervals.Name = "ulPostageIntervals";
            this.ulPostageIntervals.Location = new Point(10, 36);
            this.ulPostageIntervals.Size = new Size(550, 18);
            this.dgPostageIntervals.Name = "dgPostageIntervals";
            this.dgPostageIntervals.VirtualMode = true;
            this.dgPostageIntervals.AllowUserToAddRows = false;
            this.dgPostageIntervals.AllowUserToDeleteRows = false;
            this.dgPostageIntervals.RowHeadersVisible = false;
            this.dgPostageIntervals.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.dgPostageIntervals.MultiSelect = false;
            this.dgPostageIntervals.Location = new Point(10, 58);
            this.dgPostageIntervals.Size = new Size(420, 170);
            this.dgPostageIntervals.Columns.AddRange(new DataGridViewColumn[] {
                new DataGridViewTextBoxColumn { Name = "colMinimum", HeaderText = "Minimum", ReadOnly = true },
                new DataGridViewTextBoxColumn { Name = "colMaximum", HeaderText = "Maximum" },
                new DataGridViewTextBoxColumn { Name = "colPrice", HeaderText = "Price" },
                new DataGridViewTextBoxColumn { Name = "colPriceWithVAT", HeaderText = "PriceWithVAT" },
                new DataGridViewImageColumn { Name = "colWeightIntervals", HeaderText = "", Width = 30, ReadOnly = true } });
            this.dgPostageIntervals.CellValueNeeded += new DataGridViewCellValueEventHandler(this.dgPostageIntervals_CellValueNeeded);
            this.dgPostageIntervals.CellParsing += new DataGridViewCellParsingEventHandler(this.dgPostageIntervals_CellParsing);
            this.dgPostageIntervals.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.dgPostageIntervals_CellBeginEdit);
            this.dgPostageIntervals.CellEndEdit += new DataGridViewCellEventHandler(this.dgPostageIntervals_CellEndEdit);
            this.dgPostageIntervals.SelectionChanged += new System.EventHandler(this.dgPostageIntervals_SelectionChanged);
            this.btnAddPostageInterval.Name = "btnAddPostageInterval";
            this.btnAddPostageInterval.Text = "+";
            this.btnAddPostageInterval.Location = new Point(440, 58);
            this.btnAddPostageInterval.Size = new Size(120, 23);
            this.btnAddPostageInterval.Click += new System.EventHandler(this.btnAddPostageInterval_Click);
            this.btnRemovePostageInterval.Name = "btnRemovePostageInterval";
            this.btnRemovePostageInterval.Text = "-";
            this.btnRemovePostageInterval.Location = new Point(440, 86);
            this.btnRemovePostageInterval.Size = new Size(120, 23);
            this.btnRemovePostageInterval.Click += new System.EventHandler(this.btnRemovePostageInterval_Click);
            this.btnSetPostagePriceForCountries.Name = "btnSetPostagePriceForCountries";
            this.btnSetPostagePriceForCountries.Text = "...";
            this.btnSetPostagePriceForCountries.Location = new Point(440, 114);
            this.btnSetPostagePriceForCountries.Size = new Size(120, 23);
            this.btnSetPostagePriceForCountries.Click += new System.EventHandler(this.btnSetPostagePriceForCountries_Click);
            this.pnlAnotherIntervalLimits.Name = "pnlAnotherIntervalLimits";
            this.pnlAnotherIntervalLimits.Location = new Point(10, 232);
            this.pnlAnotherIntervalLimits.Size = new Size(420, 30);
            this.pnlAnotherIntervalLimits.Visible = false;
            this.leIntervalMaxSize.Name = "leIntervalMaxSize";
            this.leIntervalMaxSize.LabelText = "MaxSize";
            this.leIntervalMaxSize.Location = new Point(80, 4);
            this.leIntervalMaxSize.Size = new Size(100, 20);
            this.leIntervalMaxWeight.Name = "leIntervalMaxWeight";
            this.leIntervalMaxWeight.LabelText = "MaxWeight";
            this.leIntervalMaxWeight.Location = new Point(290, 4);
            this.leIntervalMaxWeight.Size = new Size(100, 20);
            this.pnlAnotherIntervalLimits.Controls.AddRange(new Control[] { this.leIntervalMaxSize, this.leIntervalMaxWeight });
            this.chkPostageByParcels2.Name = "chkPostageByParcels2";
            this.chkPostageByParcels2.Text = "PostageByParcels";
            this.chkPostageByParcels2.AutoSize = true;
            this.chkPostageByParcels2.Location = new Point(440, 142);
            this.chkPostageByParcels2.CheckedChanged += new System.EventHandler(this.chkPostageByParcels2_CheckedChanged);
            this.lblPostageVAT2.Name = "lblPostageVAT2";
            this.lblPostageVAT2.Text = "VATRate";
            this.lblPostageVAT2.AutoSize = true;
            this.lblPostageVAT2.Location = new Point(10, 273);
            this.tbPostageVAT2.Name = "tbPostageVAT2";
            this.tbPostageVAT2.ReadOnly = true;
            this.tbPostageVAT2.Location = new Point(150, 270);
            this.tbPostageVAT2.Size = new Size(200, 20);
            this.btnPostageVAT2.Name = "btnPostageVAT2";
            this.btnPostageVAT2.Text = "...";
            this.btnPostageVAT2.Location = new Point(355, 269);
            this.btnPostageVAT2.Size = new Size(30, 22);
            this.btnPostageVAT2.Click += new System.EventHandler(this.btnPackageVAT_Click);
            this.tpPostageInterval.Controls.AddRange(new Control[] { this.lblPostageIntervalsType, this.cbPostageIntervalsType, this.ulPostageIntervals, this.dgPostageIntervals,
                this.btnAddPostageInterval, this.btnRemovePostageInterval, this.btnSetPostagePriceForCountries, this.pnlAnotherIntervalLimits, this.chkPostageByParcels2,
                this.lblPostageVAT2, this.tbPostageVAT2, this.btnPostageVAT2 });
            this.tpPostage.Controls.AddRange(new Control[] { this.lblPostageIntervalsBy, this.cbPostageIntervalsBy, this.tcPostage });
            //
            // tpPacking
            //
            this.lblPackingPriceType.Name = "lblPackingPriceType";
            this.lblPackingPriceType.Text = "Packing";
            this.lblPackingPriceType.AutoSize = true;
            this.lblPackingPriceType.Location = new Point(10, 13);
            this.cbPackingPriceType.Name = "cbPackingPriceType";
            this.cbPackingPriceType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbPackingPriceType.Location = new Point(150, 10);
            this.cbPackingPriceType.Size = new Size(250, 21);
            this.cbPackingPriceType.SelectedIndexChanged += new System.EventHandler(this.cbPackingPriceType_SelectedIndexChanged);
            this.tcPacking.Name = "tcPacking";
            this.tcPacking.Location = new Point(6, 40);
            this.tcPacking.Size = new Size(580, 330);
            this.tcPacking.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tcPacking.TabPages.AddRange(new TabPage[] { this.tpPackingLump, this.tpPackingInterval });
            this.tpPackingLump.Name = "tpPackingLump";
            this.tpPackingLump.Text = "LumpPrice";
            this.tpPackingInterval.Name = "tpPackingInterval";
            this.tpPackingInterval.Text = "Intervals";
            this.ceLumpPrice.Name = "ceLumpPrice";
            this.ceLumpPrice.LabelText = "Price";
            this.ceLumpPrice.Location = new Point(150, 12);
            this.ceLumpPrice.Size = new Size(120, 20);
            this.ceLumpPrice.Leave += new System.EventHandler(this.ceLumpPrice_Leave);
            this.ceLumpPrice.TextChanged += new System.EventHandler(this.ceLumpPrice_TextChanged);
            this.ceLumpPriceWithVAT.Name = "ceLumpPriceWithVAT";
            this.ceLumpPriceWithVAT.LabelText = "PriceWithVAT";
            this.ceLumpPriceWithVAT.Location = new Point(150, 40);
            this.ceLumpPriceWithVAT.Size = new Size(120, 20);
            this.ceLumpPriceWithVAT.Leave += new System.EventHandler(this.ceLumpPrice_Leave);
            this.ceLumpPriceWithVAT.TextChanged += new System.EventHandler(this.ceLumpPriceWithVAT_TextChanged);
            this.lblVATRate.Name = "lblVATRate";
            this.lblVATRate.Text = "VATRate";
            this.lblVATRate.AutoSize = true;
            this.lblVATRate.Location = new Point(10, 71);
            this.tbVATRate.Name = "tbVATRate";
            this.tbVATRate.ReadOnly = true;
            this.tbVATRate.Location = new Point(150, 68);
            this.tbVATRate.Size = new Size(200, 20);
            this.btnVATRate.Name = "btnVATRate";
            this.btnVATRate.Text = "...";
            this.btnVATRate.Location = new Point(355, 67);
            this.btnVATRate.Size = new Size(30, 22);
            this.btnVATRate.Click += new System.EventHandler(this.SelectPackageVATRatesButtonClick);
            this.tpPackingLump.Controls.AddRange(new Control[] { this.ceLumpPrice, this.ceLumpPriceWithVAT, this.lblVATRate, this.tbVATRate, this.btnVATRate });
            this.lblPackageIntervalsBy.Name = "lblPackageIntervalsBy";
            this.lblPackageIntervalsBy.Text = "IntervalsBy";
            this.lblPackageIntervalsBy.AutoSize = true;
            this.lblPackageIntervalsBy.Location = new Point(10, 11);
            this.cbPackageIntervalsBy.Name = "cbPackageIntervalsBy";
            this.cbPackageIntervalsBy.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbPackageIntervalsBy.Location = new Point(150, 8);
            this.cbPackageIntervalsBy.Size = new Size(250, 21);
            this.cbPackageIntervalsBy.SelectedIndexChanged += new System.EventHandler(this.cbPackageIntervalsBy_SelectedIndexChanged);
            this.ulPackingIntervalsBy.Name = "ulPackingIntervalsBy";
            this.ulPackingIntervalsBy.Location = new Point(10, 36);
            this.ulPackingIntervalsBy.Size = new Size(550, 18);
            this.dgPackingIntervals.Name = "dgPackingIntervals";
            this.dgPackingIntervals.VirtualMode = true;
            this.dgPackingIntervals.AllowUserToAddRows = false;
            this.dgPackingIntervals.AllowUserToDeleteRows = false;
            this.dgPackingIntervals.RowHeadersVisible = false;
            this.dgPackingIntervals.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.dgPackingIntervals.MultiSelect = false;
            this.dgPackingIntervals.Location = new Point(10, 58);
            this.dgPackingIntervals.Size = new Size(420, 200);
            this.dgPackingIntervals.Columns.AddRange(new DataGridViewColumn[] {
                new DataGridViewTextBoxColumn { Name = "colMinimum", HeaderText = "Minimum", ReadOnly = true },
                new DataGridViewTextBoxColumn { Name = "colMaximum", HeaderText = "Maximum" },
                new DataGridViewTextBoxColumn { Name = "colPrice", HeaderText = "Price" },
                new DataGridViewTextBoxColumn { Name = "colPriceWithVAT", HeaderText = "PriceWithVAT" },
                new DataGridViewImageColumn { Name = "colSinglePrices", HeaderText = "", Width = 30, ReadOnly = true } });
            this.dgPackingIntervals.CellValueNeeded += new DataGridViewCellValueEventHandler(this.dgPackingIntervals_CellValueNeeded);
            this.dgPackingIntervals.CellParsing += new DataGridViewCellParsingEventHandler(this.dgPackingIntervals_CellParsing);
            this.dgPackingIntervals.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.dgPackingIntervals_CellBeginEdit);
            this.dgPackingIntervals.CellEndEdit += new DataGridViewCellEventHandler(this.dgPackingIntervals_CellEndEdit);
            this.dgPackingIntervals.SelectionChanged += new System.EventHandler(this.dgPackingIntervals_SelectionChanged);
            this.btnAddPackingInterval.Name = "btnAddPackingInterval";
            this.btnAddPackingInterval.Text = "+";
            this.btnAddPackingInterval.Location = new Point(440, 58);
            this.btnAddPackingInterval.Size = new Size(120, 23);
            this.btnAddPackingInterval.Click += new System.EventHandler(this.btnAddPackingInterval_Click);
            this.btnRemovePackingInterval.Name = "btnRemovePackingInterval";
            this.btnRemovePackingInterval.Text = "-";
            this.btnRemovePackingInterval.Location = new Point(440, 86);
            this.btnRemovePackingInterval.Size = new Size(120, 23);
            this.btnRemovePackingInterval.Click += new System.EventHandler(this.btnRemovePackingInterval_Click);
            this.btnSetPackingPrice.Name = "btnSetPackingPrice";
            this.btnSetPackingPrice.Text = "...";
            this.btnSetPackingPrice.Location = new Point(440, 114);
            this.btnSetPackingPrice.Size = new Size(120, 23);
            this.btnSetPackingPrice.Click += new System.EventHandler(this.btnSetPackingPrice_Click);
            this.lblVATRate2.Name = "lblVATRate2";
            this.lblVATRate2.Text = "VATRate";
            this.lblVATRate2.AutoSize = true;
            this.lblVATRate2.Location = new Point(10, 273);
            this.tbVATRate2.Name = "tbVATRate2";
            this.tbVATRate2.ReadOnly = true;
            this.tbVATRate2.Location = new Point(150, 270);
            this.tbVATRate2.Size = new Size(200, 20);
            this.btnVATRate2.Name = "btnVATRate2";
            this.btnVATRate2.Text = "...";
            this.btnVATRate2.Location = new Point(355, 269);
            this.btnVATRate2.Size = new Size(30, 22);
            this.btnVATRate2.Click += new System.EventHandler(this.SelectPackageVATRatesButtonClick);
            this.tpPackingInterval.Controls.AddRange(new Control[] { this.lblPackageIntervalsBy, this.cbPackageIntervalsBy, this.ulPackingIntervalsBy, this.dgPackingIntervals,
                this.btnAddPackingInterval, this.btnRemovePackingInterval, this.btnSetPackingPrice, this.lblVATRate2, this.tbVATRate2, this.btnVATRate2 });
            this.tpPacking.Controls.AddRange(new Control[] { this.lblPackingPriceType, this.cbPackingPriceType, this.tcPacking });
            //
            // tpCountries, tpPayments, tpAttrs
            //
            this.lbCountries.Name = "lbCountries";
            this.lbCountries.Dock = DockStyle.Fill;
            this.lbCountries.CheckOnClick = true;
            this.lbCountries.FormattingEnabled = true;
            this.lbCountries.Format += new ListControlConvertEventHandler(this.lbCountries_Format);
            this.lbCountries.ItemCheck += new ItemCheckEventHandler(this.lbCountries_ItemCheck);
            this.tpCountries.Controls.Add(this.lbCountries);
            this.cbDeliveryCombos.Name = "cbDeliveryCombos";
            this.cbDeliveryCombos.Dock = DockStyle.Fill;
            this.cbDeliveryCombos.CheckOnClick = true;
            this.cbDeliveryCombos.FormattingEnabled = true;
            this.cbDeliveryCombos.Format += new ListControlConvertEventHandler(this.cbDeliveryCombos_Format);
            this.cbDeliveryCombos.ItemCheck += new ItemCheckEventHandler(this.cbDeliveryCombos_ItemCheck);
            this.tpPayments.Controls.Add(this.cbDeliveryCombos);
            this.infoAttrs.Name = "infoAttrs";
            this.infoAttrs.Dock = DockStyle.Top;
            this.infoAttrs.Height = 40;
            this.infoAttrs.Visible = false;
            this.infoAttrs.VisibleChanged += new System.EventHandler(this.infoPanel1_VisibleChanged);
            this.pnlAttrsTop.Name = "pnlAttrsTop";
            this.pnlAttrsTop.Dock = DockStyle.Top;
            this.pnlAttrsTop.Height = 8;
            this.dgAttrs.Name = "dgAttrs";
            this.dgAttrs.Dock = DockStyle.Fill;
            this.dgAttrs.VirtualMode = true;
            this.dgAttrs.AllowUserToAddRows = false;
            this.dgAttrs.AllowUserToDeleteRows = false;
            this.dgAttrs.RowHeadersVisible = false;
            this.dgAttrs.Columns.AddRange(new DataGridViewColumn[] {
                new DataGridViewTextBoxColumn { Name = "colName", HeaderText = "Name", ReadOnly = true, Width = 200 },
                new DataGridViewTextBoxColumn { Name = "colValue", HeaderText = "Value", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill } });
            this.dgAttrs.CellValueNeeded += new DataGridViewCellValueEventHandler(this.dgAttrs_CellValueNeeded);
            this.dgAttrs.CellValuePushed += new DataGridViewCellValueEventHandler(this.dgAttrs_CellValuePushed);
            this.tpAttrs.Controls.AddRange(new Control[] { this.dgAttrs, this.pnlAttrsTop, this.infoAttrs });
            //
            // ilImages: an interval with its own prices, without them
            //
            this.ilImages.ColorDepth = ColorDepth.Depth32Bit;
            this.ilImages.ImageSize = new Size(16, 16);
            //
            // DeliveryMethodsCodebookEdit
            //
            this.Controls.Add(this.tcMain);
            this.Name = "DeliveryMethodsCodebookEdit";
            this.Size = new Size(600, 440);
            ((System.ComponentModel.ISupportInitialize)(this.dgPostageIntervals)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgPackingIntervals)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgAttrs)).EndInit();
            this.tpPacking.ResumeLayout(false);
            this.tpPacking.PerformLayout();
            this.tpPostage.ResumeLayout(false);
            this.tpPostage.PerformLayout();
            this.tpGeneral.ResumeLayout(false);
            this.tpGeneral.PerformLayout();
            this.tcMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
