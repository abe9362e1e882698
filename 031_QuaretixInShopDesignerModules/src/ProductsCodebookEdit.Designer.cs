#pragma warning disable
namespace Quaretix.InShop.Designer.Modules
{
    partial class ProductsCodebookEdit
    {
        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tcMain = new System.Windows.Forms.TabControl();
            this.tpInfo = new System.Windows.Forms.TabPage();
            this.pnl1ClientArea = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.btnRuleOnSignsWarning = new System.Windows.Forms.Button();
            this.btnEditOwnFieldNames = new System.Windows.Forms.Button();
            this.lbFlags = new System.Windows.Forms.CheckedListBox();
            this.ulFlags = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpWeight = new System.Windows.Forms.TabPage();
            this.cbSupportPartialPacking = new System.Windows.Forms.CheckBox();
            this.leMass = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.cbAllInOnePack = new System.Windows.Forms.CheckBox();
            this.cbWholePackage = new System.Windows.Forms.CheckBox();
            this.lePackageMass = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.cbOnePackage = new System.Windows.Forms.CheckBox();
            this.leItemsInPackage = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.tpDimensions = new System.Windows.Forms.TabPage();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblPackingSize = new System.Windows.Forms.Label();
            this.lePackingHeight = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.lblProductSize = new System.Windows.Forms.Label();
            this.lePackingWidth = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.leHeight = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.lePackingLength = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.leWidth = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.leLength = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.tpDeliveryOptions = new System.Windows.Forms.TabPage();
            this.chkKeepUpside = new System.Windows.Forms.CheckBox();
            this.chkFragile = new System.Windows.Forms.CheckBox();
            this.chkOversized = new System.Windows.Forms.CheckBox();
            this.ulPostage = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.pnlParamsContainer = new System.Windows.Forms.Panel();
            this.btnConfigure = new System.Windows.Forms.Button();
            this.btnContentUnit = new System.Windows.Forms.Button();
            this.leContentAmount = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.btnStoreStates = new System.Windows.Forms.Button();
            this.lblNextSupply = new System.Windows.Forms.Label();
            this.dtNextSupply = new Quaretix.InShop.Designer.GUI.Components.NullableDateTimePicker();
            this.btnSetupDeliveryTime = new System.Windows.Forms.Button();
            this.leComment = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.avleISBN = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.avleEAN = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.btnResetMeasureUnits = new System.Windows.Forms.Button();
            this.lblMernaJednotka = new System.Windows.Forms.Label();
            this.leMernaJednotka = new System.Windows.Forms.ComboBox();
            this.ulParameters = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.btnSelectVATRate = new System.Windows.Forms.Button();
            this.lblKind = new System.Windows.Forms.Label();
            this.lblType = new System.Windows.Forms.Label();
            this.cbKind = new System.Windows.Forms.ComboBox();
            this.cbType = new System.Windows.Forms.ComboBox();
            this.leDeliveryTime = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.lblAddedOn = new System.Windows.Forms.Label();
            this.dtAddedOn = new System.Windows.Forms.DateTimePicker();
            this.btnSelectSupplier = new System.Windows.Forms.Button();
            this.btnSelectManufacturer = new System.Windows.Forms.Button();
            this.lePriceAmount = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.leUnitAmount = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.leVATRate = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.leItemsInStore = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.leWarranty = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.leSupplier = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.leManufacturer = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.amountInStorerooms = new AmountInStorerooms();
            this.panelContentDetails = new System.Windows.Forms.Panel();
            this.btnCloseContent = new Quaretix.InShop.Designer.GUI.Components.PKHoverButton();
            this.label9 = new System.Windows.Forms.Label();
            this.cbUseContentUnit = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.cbContentAmountInUnit = new System.Windows.Forms.ComboBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.leCatalogueNumber = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.leProductName = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.tpPrices = new System.Windows.Forms.TabPage();
            this.tcPriceLists = new System.Windows.Forms.TabControl();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.dgPriceLists = new System.Windows.Forms.DataGridView();
            this.Column4 = new System.Windows.Forms.DataGridViewImageColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tsPriceLists = new System.Windows.Forms.ToolStrip();
            this.stripSelectPriceList = new System.Windows.Forms.ToolStripDropDownButton();
            this.stripEndPrice = new System.Windows.Forms.ToolStripMenuItem();
            this.stripBuying = new System.Windows.Forms.ToolStripMenuItem();
            this.stripRecPrice = new System.Windows.Forms.ToolStripMenuItem();
            this.btnNakupniCenik = new System.Windows.Forms.ToolStripButton();
            this.btnKoncovyCenik = new System.Windows.Forms.ToolStripButton();
            this.btnDoporucenyKoncovyCenik = new System.Windows.Forms.ToolStripButton();
            this.tpAmountPrices = new System.Windows.Forms.TabPage();
            this.dgAmountPrices = new System.Windows.Forms.DataGridView();
            this.dataGridViewImageColumn4 = new System.Windows.Forms.DataGridViewImageColumn();
            this.colMinAmount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAmountPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAmountPriceWithVat = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tsAmountPrices = new System.Windows.Forms.ToolStrip();
            this.btnAddAmountPrice = new System.Windows.Forms.ToolStripButton();
            this.btnDeleteAmountPrice = new System.Windows.Forms.ToolStripButton();
            this.tpPriceHistory = new System.Windows.Forms.TabPage();
            this.lblNoPriceHistory = new System.Windows.Forms.Label();
            this.lblMinPriceInPeriod = new System.Windows.Forms.Label();
            this.lblMaxPriceInPeriod = new System.Windows.Forms.Label();
            this.chart1 = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.lblPriceHistoryError = new System.Windows.Forms.Label();
            this.pBasicPrices = new System.Windows.Forms.Panel();
            this.ceRecPriceWithVat = new Quaretix.InShop.Designer.GUI.Components.CurrencyEdit();
            this.ceBuyingPriceWithVat = new Quaretix.InShop.Designer.GUI.Components.CurrencyEdit();
            this.lBuyingPrice = new System.Windows.Forms.Label();
            this.ceBuyingPrice = new Quaretix.InShop.Designer.GUI.Components.CurrencyEdit();
            this.lRecPrice = new System.Windows.Forms.Label();
            this.ceRecPrice = new Quaretix.InShop.Designer.GUI.Components.CurrencyEdit();
            this.lEndPrice = new System.Windows.Forms.Label();
            this.ceEndPriceWithVat = new Quaretix.InShop.Designer.GUI.Components.CurrencyEdit();
            this.ceEndPrice = new Quaretix.InShop.Designer.GUI.Components.CurrencyEdit();
            this.lblWithVat2 = new System.Windows.Forms.Label();
            this.lblWithoutVat2 = new System.Windows.Forms.Label();
            this.lblWithVat1 = new System.Windows.Forms.Label();
            this.lblWithoutVat1 = new System.Windows.Forms.Label();
            this.tsPriceCurrency = new System.Windows.Forms.ToolStrip();
            this.lblCurrency = new System.Windows.Forms.ToolStripLabel();
            this.cbCurrencies = new System.Windows.Forms.ToolStripComboBox();
            this.panel23 = new System.Windows.Forms.Panel();
            this.rbAllPrice = new System.Windows.Forms.RadioButton();
            this.rbOnlyEndPrice = new System.Windows.Forms.RadioButton();
            this.lPrice = new System.Windows.Forms.Label();
            this.tpDescription = new System.Windows.Forms.TabPage();
            this.panel6 = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panel21 = new System.Windows.Forms.Panel();
            this.panelEnhDescription = new System.Windows.Forms.Panel();
            this.panel19 = new System.Windows.Forms.Panel();
            this.ulEnhancedDescription = new System.Windows.Forms.Label();
            this.panelDescription = new System.Windows.Forms.Panel();
            this.panel22 = new System.Windows.Forms.Panel();
            this.ulDescription = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tabSEO = new System.Windows.Forms.TabPage();
            this.panel8 = new System.Windows.Forms.Panel();
            this.panelSEO2 = new System.Windows.Forms.Panel();
            this.tbPageDescription = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.tbTitle = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.chbTitleEnabled = new System.Windows.Forms.CheckBox();
            this.underlineLabel2 = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.panelSEO1 = new System.Windows.Forms.Panel();
            this.tbOldUrl = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.avleEnhancedProductName = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.leShowUrl = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.tbFriendlyName = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.chbFriendlyNameEnabled = new System.Windows.Forms.CheckBox();
            this.underlineLabel1 = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.panelSEO3 = new System.Windows.Forms.Panel();
            this.lbKeyWords = new System.Windows.Forms.ListBox();
            this.panel7 = new System.Windows.Forms.Panel();
            this.btnUpdateKeyWord = new System.Windows.Forms.Button();
            this.btnDeleteKeyWord = new System.Windows.Forms.Button();
            this.btnAddKeyWord = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.ulKeywords = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.tpRelations = new System.Windows.Forms.TabPage();
            this.tcRelationTypes = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.panelRelations = new System.Windows.Forms.Panel();
            this.dgRelations = new System.Windows.Forms.DataGridView();
            this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pnlRelationsTop = new System.Windows.Forms.Panel();
            this.lblRelationsCaption = new System.Windows.Forms.Label();
            this.tsRelations = new System.Windows.Forms.ToolStrip();
            this.tsRelationDirection = new System.Windows.Forms.ToolStripSplitButton();
            this.tsRelationDirectionMain = new System.Windows.Forms.ToolStripMenuItem();
            this.tsRelationDirectionSlave = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnAddRelation = new System.Windows.Forms.ToolStripButton();
            this.btnDeleteRelation = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.btnUp = new System.Windows.Forms.ToolStripButton();
            this.btnDown = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.lblRelations = new System.Windows.Forms.ToolStripLabel();
            this.cbRelations = new System.Windows.Forms.ToolStripComboBox();
            this.tsbBindCopy = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsbBindCopyItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbBindCopyTable = new System.Windows.Forms.ToolStripMenuItem();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tpPictures = new System.Windows.Forms.TabPage();
            this.imageListBox = new Quaretix.InShop.Designer.GUI.Components.ImageListBox();
            this.toolStripPictures = new System.Windows.Forms.ToolStrip();
            this.btnAddPicture = new System.Windows.Forms.ToolStripDropDownButton();
            this.btnAddThumbnail = new System.Windows.Forms.ToolStripMenuItem();
            this.btnAddBigPicture = new System.Windows.Forms.ToolStripMenuItem();
            this.btnGenerateImage = new System.Windows.Forms.ToolStripMenuItem();
            this.btnDeletePicture = new System.Windows.Forms.ToolStripDropDownButton();
            this.btnDeleteThumbnail = new System.Windows.Forms.ToolStripMenuItem();
            this.btnDeleteBigPicture = new System.Windows.Forms.ToolStripMenuItem();
            this.tpProperties = new System.Windows.Forms.TabPage();
            this.tcProperties = new System.Windows.Forms.TabControl();
            this.tpParameters = new System.Windows.Forms.TabPage();
            this.panel9 = new System.Windows.Forms.Panel();
            this.PropertiesVerticalSplitter = new System.Windows.Forms.Splitter();
            this.panel11 = new System.Windows.Forms.Panel();
            this.panel26 = new System.Windows.Forms.Panel();
            this.pnlParamInfo = new System.Windows.Forms.Panel();
            this.leDesc = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.leMeasurementUnit = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.ulPropInfo = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.PropertiesHorizontalSplitter = new System.Windows.Forms.Splitter();
            this.pnlPropertyClientArea = new System.Windows.Forms.Panel();
            this.tsParamsInfo = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.lblParameterInfo = new System.Windows.Forms.ToolStripLabel();
            this.lblParameterName = new System.Windows.Forms.ToolStripLabel();
            this.tsEditParam = new System.Windows.Forms.ToolStripButton();
            this.pnlParams = new System.Windows.Forms.Panel();
            this.panel10 = new System.Windows.Forms.Panel();
            this.dgParameters = new Quaretix.InShop.Designer.GUI.Components.AVDataGrid();
            this.colParameters1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.colParameters2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colParameters3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lbParameters = new System.Windows.Forms.ListBox();
            this.tsParamsBtns = new System.Windows.Forms.ToolStrip();
            this.btnAddParameter = new System.Windows.Forms.ToolStripButton();
            this.btnDeleteParameter = new System.Windows.Forms.ToolStripButton();
            this.tsParamUp = new Quaretix.InShop.Designer.GUI.Components.MKMoveToolStrip(this.components);
            this.tsParamDown = new Quaretix.InShop.Designer.GUI.Components.MKMoveToolStrip(this.components);
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.btnAddFromGroup = new System.Windows.Forms.ToolStripButton();
            this.tpSelectableProperty = new System.Windows.Forms.TabPage();
            this.panel15 = new System.Windows.Forms.Panel();
            this.panel24 = new System.Windows.Forms.Panel();
            this.pnlPropertyClientAreaPanel = new System.Windows.Forms.Panel();
            this.panel25 = new System.Windows.Forms.Panel();
            this.chbMustChoose = new System.Windows.Forms.CheckBox();
            this.SelectablePropertiesHorizontalSplitter = new System.Windows.Forms.Splitter();
            this.pnlPropertyInfo = new System.Windows.Forms.Panel();
            this.ulPropInfo2 = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.leDesc2 = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.leMeasurementUnit2 = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.tsPropsInfo = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
            this.lblPropertyInfo = new System.Windows.Forms.ToolStripLabel();
            this.lblPropertyName = new System.Windows.Forms.ToolStripLabel();
            this.tsEditSelectableParam = new System.Windows.Forms.ToolStripButton();
            this.SelectablePropertiesVerticalSplitter = new System.Windows.Forms.Splitter();
            this.panel14 = new System.Windows.Forms.Panel();
            this.pnlSelectableProps = new System.Windows.Forms.Panel();
            this.panel13 = new System.Windows.Forms.Panel();
            this.dgSelectableParameters = new Quaretix.InShop.Designer.GUI.Components.AVDataGrid();
            this.dataGridViewImageColumn2 = new System.Windows.Forms.DataGridViewImageColumn();
            this.dataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lbSelectableParameters = new System.Windows.Forms.ListBox();
            this.tsProperties = new System.Windows.Forms.ToolStrip();
            this.btnAddProperty = new System.Windows.Forms.ToolStripButton();
            this.btnDeleteProperty = new System.Windows.Forms.ToolStripButton();
            this.tsSelectableParamUp = new Quaretix.InShop.Designer.GUI.Components.MKMoveToolStrip(this.components);
            this.tsSelectableParamDown = new Quaretix.InShop.Designer.GUI.Components.MKMoveToolStrip(this.components);
            this.btnAddPropFromGroup = new System.Windows.Forms.ToolStripButton();
            this.tpDiscounts = new System.Windows.Forms.TabPage();
            this.panel28 = new System.Windows.Forms.Panel();
            this.mkTabControl1 = new Quaretix.InShop.Designer.GUI.Components.MKTabControl();
            this.tabDicount = new System.Windows.Forms.TabPage();
            this.chbDiscountsDisabled = new System.Windows.Forms.CheckBox();
            this.gbActionDiscount = new System.Windows.Forms.GroupBox();
            this.pnlInfoAboutDiscountCounting = new System.Windows.Forms.Panel();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.lblInfoAboutDiscountCounting = new System.Windows.Forms.Label();
            this.gbActionSeason = new System.Windows.Forms.GroupBox();
            this.dtpActionDiscountValidSince = new Quaretix.InShop.Designer.GUI.Components.AVLabeledDateTimePicker();
            this.dtpActionDiscountValidThru = new Quaretix.InShop.Designer.GUI.Components.AVLabeledDateTimePicker();
            this.gbDiscountValue = new System.Windows.Forms.GroupBox();
            this.ceDiscountValue = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.ceFinallyValue = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.ceActionDiscount = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.panel29 = new System.Windows.Forms.Panel();
            this.lblShowDiscountPrice = new System.Windows.Forms.Label();
            this.cbUseActionDiscount = new System.Windows.Forms.CheckBox();
            this.gbDiscountToRecommendedPrice = new System.Windows.Forms.GroupBox();
            this.pnlDiscountToRecommendedPriceWarning = new System.Windows.Forms.Panel();
            this.lblDiscountToRecommendedPriceWarning = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.cbMinimalMarginToBuyingPrice = new System.Windows.Forms.CheckBox();
            this.ceMinimalMarginToBuyingPrice = new Quaretix.InShop.Designer.GUI.Components.CurrencyEdit();
            this.ceDiscountToRecommendedPrice = new Quaretix.InShop.Designer.GUI.Components.CurrencyEdit();
            this.cbDiscountToRecommendedPrice = new System.Windows.Forms.CheckBox();
            this.gbMarginToBuyingPrice = new System.Windows.Forms.GroupBox();
            this.pnlMarginToBuyingPriceWarning = new System.Windows.Forms.Panel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lblMarginToBuyingPriceWarning = new System.Windows.Forms.Label();
            this.ceMarginToBuyingPrice = new Quaretix.InShop.Designer.GUI.Components.CurrencyEdit();
            this.cbMarginToBuyingPrice = new System.Windows.Forms.CheckBox();
            this.tpExtrapay = new System.Windows.Forms.TabPage();
            this.pExtraPay = new System.Windows.Forms.Panel();
            this.tpComponents = new System.Windows.Forms.TabPage();
            this.pnlAssArea = new System.Windows.Forms.Panel();
            this.panel16 = new System.Windows.Forms.Panel();
            this.lbProducts = new Quaretix.InShop.Designer.GUI.Components.AVCheckedListBox();
            this.panel30 = new System.Windows.Forms.Panel();
            this.leSearchComponent = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.pbSearchComponent = new System.Windows.Forms.PictureBox();
            this.btnAddComponent = new Quaretix.InShop.Designer.GUI.Components.PKHoverButton();
            this.ulAssemblyParams = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.ulProducts = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.panel27 = new System.Windows.Forms.Panel();
            this.chkForceAssemblyAsService = new System.Windows.Forms.CheckBox();
            this.chkUseComponentVATOnAssembly = new System.Windows.Forms.CheckBox();
            this.cbDiscountApplyWay = new System.Windows.Forms.ComboBox();
            this.cbUseGivenPrice = new System.Windows.Forms.CheckBox();
            this.leAmount = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.btnSetDefaultAssProduct = new System.Windows.Forms.Button();
            this.lePriceVAT = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.lblDiscountApplyWay = new System.Windows.Forms.Label();
            this.lePrice = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.cbIncludeInWeightCalculator = new System.Windows.Forms.CheckBox();
            this.lblPriceRounding = new System.Windows.Forms.Label();
            this.cbPriceRounding = new System.Windows.Forms.ComboBox();
            this.AssemblyHorizontalSplitter = new System.Windows.Forms.Splitter();
            this.pnlAssProps = new System.Windows.Forms.Panel();
            this.chbRequired = new System.Windows.Forms.CheckBox();
            this.cbCanChooseMoreParts = new System.Windows.Forms.CheckBox();
            this.cbCanChooseDifferentAmountThanDefault = new System.Windows.Forms.CheckBox();
            this.cbChoosingType = new System.Windows.Forms.ComboBox();
            this.leDefaultAmount = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
            this.lblChoosingType = new System.Windows.Forms.Label();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.lblAssemblyInfo = new System.Windows.Forms.ToolStripLabel();
            this.lblAssemblyName = new System.Windows.Forms.ToolStripLabel();
            this.AssemblyVerticalSplitter = new System.Windows.Forms.Splitter();
            this.pnlAss = new System.Windows.Forms.Panel();
            this.panel18 = new System.Windows.Forms.Panel();
            this.lbAssemblies = new System.Windows.Forms.ListBox();
            this.toolStrip3 = new System.Windows.Forms.ToolStrip();
            this.btnAddAssembly = new System.Windows.Forms.ToolStripButton();
            this.btnDeleteAssembly = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnAssUp = new System.Windows.Forms.ToolStripButton();
            this.btnAssDown = new System.Windows.Forms.ToolStripButton();
            this.tbOwnFields = new System.Windows.Forms.TabPage();
            this.tpCategories = new System.Windows.Forms.TabPage();
            this.tpOtherRefers = new System.Windows.Forms.TabPage();
            this.tcFiles = new System.Windows.Forms.TabControl();
            this.tpPublicFiles = new System.Windows.Forms.TabPage();
            this.tpProtectedFiles = new System.Windows.Forms.TabPage();
            this.tpExternalCategorization = new System.Windows.Forms.TabPage();
            this.btnSelectSizeID = new System.Windows.Forms.Button();
            this.btnSelectZboziCZCategory = new System.Windows.Forms.Button();
            this.tbSizeID = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.tbZboziCZCategory = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.tbHeurekaSKCategory = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.tbHeurekaCategory = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.tbGoogleSKCategory = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.tbGoogleCategory = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.lblExternalCategorizationTitle = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.btnSelectHeurekaSKCategory = new System.Windows.Forms.Button();
            this.btnSelectHeurekaCategory = new System.Windows.Forms.Button();
            this.btnSelectGoogleSKCategory = new System.Windows.Forms.Button();
            this.btnSelectGoogleCategory = new System.Windows.Forms.Button();
            this.tpInternationalSale = new System.Windows.Forms.TabPage();
            this.lblVATChargeModeOnlyForTaxPayers = new System.Windows.Forms.Label();
            this.lblInternationalSale = new System.Windows.Forms.Label();
            this.cbInternationalSale = new System.Windows.Forms.ComboBox();
            this.lblVATChargeMode = new System.Windows.Forms.Label();
            this.cbVATChargeMode = new System.Windows.Forms.ComboBox();
            this.tpLicenceCodes = new System.Windows.Forms.TabPage();
            this.pnlCodesBottom = new System.Windows.Forms.Panel();
            this.tsCodesPaging = new System.Windows.Forms.ToolStrip();
            this.tsPagingMode = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsPagingSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.tsLastPage = new System.Windows.Forms.ToolStripButton();
            this.tsNextPage = new System.Windows.Forms.ToolStripButton();
            this.tsCurrentPage = new System.Windows.Forms.ToolStripLabel();
            this.tsPrevPage = new System.Windows.Forms.ToolStripButton();
            this.tsFirstPage = new System.Windows.Forms.ToolStripButton();
            this.pnlCodesMain = new System.Windows.Forms.Panel();
            this.pnlGoToPage = new System.Windows.Forms.Panel();
            this.btnCloseGoToPage = new Quaretix.InShop.Designer.GUI.Components.PKHoverButton();
            this.lblGoToPage = new System.Windows.Forms.Label();
            this.numGoToPage = new Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown(this.components);
            this.pnlPagingSetup = new System.Windows.Forms.Panel();
            this.btnClosePagingSetup = new Quaretix.InShop.Designer.GUI.Components.PKHoverButton();
            this.lblPageLen = new System.Windows.Forms.Label();
            this.numPageLen = new Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown(this.components);
            this.gridLicenceCodes = new System.Windows.Forms.DataGridView();
            this.colIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAddedOn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStatus = new System.Windows.Forms.DataGridViewImageColumn();
            this.colUsedOn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colOrder = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pnlCodesSearch = new System.Windows.Forms.Panel();
            this.lblLicenceCodesStatus = new System.Windows.Forms.Label();
            this.tsLicenceCodes = new System.Windows.Forms.ToolStrip();
            this.tsBtnSelectCodes = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsmAllLicenceCodes = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmOnlyUsedLicenceCodes = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmOnlyUnusedLicenceCodes = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmOnlyDisabledLicenceCodes = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmOnlyUnsentNewLicenceCodes = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsTBSearchForLicenceCode = new System.Windows.Forms.ToolStripTextBox();
            this.tsBtnSearchLicenceCode = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.tsBtnAddLicenceCodes = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtnSetupEmail = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsSendCodeInBody = new System.Windows.Forms.ToolStripMenuItem();
            this.tsSendCodeAsPDFAttachment = new System.Windows.Forms.ToolStripMenuItem();
            this.timeFocusSender = new System.Windows.Forms.Timer(this.components);
            this.warningPanel1 = new Quaretix.InShop.Designer.GUI.Components.WarningPanel();
            this.mkToolTip1 = new Quaretix.InShop.Designer.GUI.Components.MKToolTip();
            this.ctxTreeMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsSetAsMainCategory = new System.Windows.Forms.ToolStripMenuItem();
            this.searchTimer = new System.Windows.Forms.Timer(this.components);
            this.dataGridViewImageColumn3 = new System.Windows.Forms.DataGridViewImageColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn11 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn12 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn13 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn14 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn15 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn16 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn17 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn18 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tcMain.SuspendLayout();
            this.tpInfo.SuspendLayout();
            this.pnl1ClientArea.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel4.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tpWeight.SuspendLayout();
            this.tpDimensions.SuspendLayout();
            this.tpDeliveryOptions.SuspendLayout();
            this.pnlParamsContainer.SuspendLayout();
            this.panelContentDetails.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tpPrices.SuspendLayout();
            this.tcPriceLists.SuspendLayout();
            this.tabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgPriceLists)).BeginInit();
            this.tsPriceLists.SuspendLayout();
            this.tpAmountPrices.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgAmountPrices)).BeginInit();
            this.tsAmountPrices.SuspendLayout();
            this.tpPriceHistory.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).BeginInit();
            this.pBasicPrices.SuspendLayout();
            this.tsPriceCurrency.SuspendLayout();
            this.panel23.SuspendLayout();
            this.tpDescription.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel21.SuspendLayout();
            this.panel19.SuspendLayout();
            this.panel22.SuspendLayout();
            this.tabSEO.SuspendLayout();
            this.panel8.SuspendLayout();
            this.panelSEO2.SuspendLayout();
            this.panelSEO1.SuspendLayout();
            this.panelSEO3.SuspendLayout();
            this.panel7.SuspendLayout();
            this.tpRelations.SuspendLayout();
            this.tcRelationTypes.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.panelRelations.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgRelations)).BeginInit();
            this.pnlRelationsTop.SuspendLayout();
            this.tsRelations.SuspendLayout();
            this.tpPictures.SuspendLayout();
            this.toolStripPictures.SuspendLayout();
            this.tpProperties.SuspendLayout();
            this.tcProperties.SuspendLayout();
            this.tpParameters.SuspendLayout();
            this.panel9.SuspendLayout();
            this.panel11.SuspendLayout();
            this.panel26.SuspendLayout();
            this.pnlParamInfo.SuspendLayout();
            this.tsParamsInfo.SuspendLayout();
            this.pnlParams.SuspendLayout();
            this.panel10.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgParameters)).BeginInit();
            this.tsParamsBtns.SuspendLayout();
            this.tpSelectableProperty.SuspendLayout();
            this.panel15.SuspendLayout();
            this.panel24.SuspendLayout();
            this.panel25.SuspendLayout();
            this.pnlPropertyInfo.SuspendLayout();
            this.tsPropsInfo.SuspendLayout();
            this.pnlSelectableProps.SuspendLayout();
            this.panel13.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgSelectableParameters)).BeginInit();
            this.tsProperties.SuspendLayout();
            this.tpDiscounts.SuspendLayout();
            this.panel28.SuspendLayout();
            this.mkTabControl1.SuspendLayout();
            this.tabDicount.SuspendLayout();
            this.gbActionDiscount.SuspendLayout();
            this.pnlInfoAboutDiscountCounting.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.gbActionSeason.SuspendLayout();
            this.gbDiscountValue.SuspendLayout();
            this.gbDiscountToRecommendedPrice.SuspendLayout();
            this.pnlDiscountToRecommendedPriceWarning.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.gbMarginToBuyingPrice.SuspendLayout();
            this.pnlMarginToBuyingPriceWarning.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.tpExtrapay.SuspendLayout();
            this.tpComponents.SuspendLayout();
            this.pnlAssArea.SuspendLayout();
            this.panel16.SuspendLayout();
            this.panel30.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSearchComponent)).BeginInit();
            this.panel27.SuspendLayout();
            this.pnlAssProps.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            this.pnlAss.SuspendLayout();
            this.panel18.SuspendLayout();
            this.toolStrip3.SuspendLayout();
            this.tpOtherRefers.SuspendLayout();
            this.tcFiles.SuspendLayout();
            this.tpExternalCategorization.SuspendLayout();
            this.tpInternationalSale.SuspendLayout();
            this.tpLicenceCodes.SuspendLayout();
            this.pnlCodesBottom.SuspendLayout();
            this.tsCodesPaging.SuspendLayout();
            this.pnlCodesMain.SuspendLayout();
            this.pnlGoToPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numGoToPage)).BeginInit();
            this.pnlPagingSetup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPageLen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridLicenceCodes)).BeginInit();
            this.pnlCodesSearch.SuspendLayout();
            this.tsLicenceCodes.SuspendLayout();
            this.ctxTreeMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // tcMain
            // 
            this.tcMain.Controls.Add(this.tpInfo);
            this.tcMain.Controls.Add(this.tpPrices);
            this.tcMain.Controls.Add(this.tpDescription);
            this.tcMain.Controls.Add(this.tabSEO);
            this.tcMain.Controls.Add(this.tpRelations);
            this.tcMain.Controls.Add(this.tpPictures);
            this.tcMain.Controls.Add(this.tpProperties);
            this.tcMain.Controls.Add(this.tpDiscounts);
            this.tcMain.Controls.Add(this.tpComponents);
            this.tcMain.Controls.Add(this.tbOwnFields);
            this.tcMain.Controls.Add(this.tpCategories);
            this.tcMain.Controls.Add(this.tpOtherRefers);
            this.tcMain.Controls.Add(this.tpExternalCategorization);
            this.tcMain.Controls.Add(this.tpInternationalSale);
            this.tcMain.Controls.Add(this.tpLicenceCodes);
            this.tcMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcMain.Location = new System.Drawing.Point(0, 45);
            this.tcMain.Margin = new System.Windows.Forms.Padding(50);
            this.tcMain.Multiline = true;
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.Size = new System.Drawing.Size(782, 632);
            this.tcMain.TabIndex = 5;
            this.tcMain.SelectedIndexChanged += new System.EventHandler(this.tcMain_SelectedIndexChanged);
            // 
            // tpInfo
            // 
            this.tpInfo.AutoScroll = true;
            this.tpInfo.AutoScrollMargin = new System.Drawing.Size(3, 3);
            this.tpInfo.AutoScrollMinSize = new System.Drawing.Size(679, 421);
            this.tpInfo.BackColor = System.Drawing.Color.Transparent;
            this.tpInfo.Controls.Add(this.pnl1ClientArea);
            this.tpInfo.Controls.Add(this.panel2);
            this.tpInfo.Location = new System.Drawing.Point(4, 40);
            this.tpInfo.Name = "tpInfo";
            this.tpInfo.Padding = new System.Windows.Forms.Padding(3);
            this.tpInfo.Size = new System.Drawing.Size(774, 588);
            this.tpInfo.TabIndex = 0;
            this.tpInfo.Text = "Parametry";
            this.tpInfo.UseVisualStyleBackColor = true;
            // 
            // pnl1ClientArea
            // 
            this.pnl1ClientArea.Controls.Add(this.panel3);
            this.pnl1ClientArea.Controls.Add(this.pnlParamsContainer);
            this.pnl1ClientArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl1ClientArea.Location = new System.Drawing.Point(3, 51);
            this.pnl1ClientArea.Name = "pnl1ClientArea";
            this.pnl1ClientArea.Padding = new System.Windows.Forms.Padding(TAB_OWNFILES, 0, TAB_OWNFILES, 0);
            this.pnl1ClientArea.Size = new System.Drawing.Size(768, 534);
            this.pnl1ClientArea.TabIndex = 16;
            this.pnl1ClientArea.Resize += new System.EventHandler(this.pnl1ClientArea_Resize);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.panel5);
            this.panel3.Controls.Add(this.panel4);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(320, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(438, 534);
            this.panel3.TabIndex = 15;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.btnRuleOnSignsWarning);
            this.panel5.Controls.Add(this.btnEditOwnFieldNames);
            this.panel5.Controls.Add(this.lbFlags);
            this.panel5.Controls.Add(this.ulFlags);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Location = new System.Drawing.Point(0, 201);
            this.panel5.Name = "panel5";
            this.panel5.Padding = new System.Windows.Forms.Padding(TAB_OWNFILES, 0, 0, 0);
            this.panel5.Size = new System.Drawing.Size(438, 333);
            this.panel5.TabIndex = 9;
            // 
            // btnRuleOnSignsWarning
            // 
            this.btnRuleOnSignsWarning.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnRuleOnSignsWarning.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnRuleOnSignsWarning.FlatAppearance.BorderColor = System.Drawing.SystemColors.ButtonShadow;
            this.btnRuleOnSignsWarning.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRuleOnSignsWarning.Location = new System.Drawing.Point(385, 1);
            this.btnRuleOnSignsWarning.Name = "btnRuleOnSignsWarning";
            this.btnRuleOnSignsWarning.Size = new System.Drawing.Size(22, 22);
            this.btnRuleOnSignsWarning.TabIndex = 15;
            this.btnRuleOnSignsWarning.Text = "...";
            this.btnRuleOnSignsWarning.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.mkToolTip1.SetToolTip(this.btnRuleOnSignsWarning, "Některé příznaky jsou nastavovány na serveru aktivním pravidlem na kategorii nebo" +
        " parametru");
            this.btnRuleOnSignsWarning.UseVisualStyleBackColor = true;
            this.btnRuleOnSignsWarning.Visible = false;
            // 
            // btnEditOwnFieldNames
            // 
            this.btnEditOwnFieldNames.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnEditOwnFieldNames.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnEditOwnFieldNames.FlatAppearance.BorderColor = System.Drawing.SystemColors.ButtonShadow;
            this.btnEditOwnFieldNames.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEditOwnFieldNames.Location = new System.Drawing.Point(413, 1);
            this.btnEditOwnFieldNames.Name = "btnEditOwnFieldNames";
            this.btnEditOwnFieldNames.Size = new System.Drawing.Size(22, 22);
            this.btnEditOwnFieldNames.TabIndex = 15;
            this.btnEditOwnFieldNames.Text = "...";
            this.btnEditOwnFieldNames.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnEditOwnFieldNames.UseVisualStyleBackColor = true;
            this.btnEditOwnFieldNames.Click += new System.EventHandler(this.btnEditOwnFieldNames_Click);
            // 
            // lbFlags
            // 
            this.lbFlags.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbFlags.CheckOnClick = true;
            this.lbFlags.FormattingEnabled = true;
            this.lbFlags.Location = new System.Drawing.Point(13, 29);
            this.lbFlags.Name = "lbFlags";
            this.lbFlags.Size = new System.Drawing.Size(422, 212);
            this.lbFlags.TabIndex = 0;
            this.lbFlags.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lbFlags_ItemCheck);
            this.lbFlags.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.lbFlags_Format);
            // 
            // ulFlags
            // 
            this.ulFlags.Dock = System.Windows.Forms.DockStyle.Top;
            this.ulFlags.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.ulFlags.GradientEndColor = System.Drawing.Color.Transparent;
            this.ulFlags.GradientHeight = 1;
            this.ulFlags.GradientLength = 80;
            this.ulFlags.GradientStartColor = System.Drawing.SystemColors.ControlDarkDark;
            this.ulFlags.LineStartLeft = 0;
            this.ulFlags.LineStartTop = 23;
            this.ulFlags.Location = new System.Drawing.Point(TAB_OWNFILES, 0);
            this.ulFlags.Name = "ulFlags";
            this.ulFlags.Size = new System.Drawing.Size(428, 33);
            this.ulFlags.TabIndex = 14;
            this.ulFlags.Text = "Priznaky";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.tabControl1);
            this.panel4.Controls.Add(this.ulPostage);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Padding = new System.Windows.Forms.Padding(TAB_OWNFILES, 0, 0, 0);
            this.panel4.Size = new System.Drawing.Size(438, 201);
            this.panel4.TabIndex = 0;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tpWeight);
            this.tabControl1.Controls.Add(this.tpDimensions);
            this.tabControl1.Controls.Add(this.tpDeliveryOptions);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(TAB_OWNFILES, 15);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(428, 186);
            this.tabControl1.TabIndex = TAB_OWNFILES;
            // 
            // tpWeight
            // 
            this.tpWeight.Controls.Add(this.cbSupportPartialPacking);
            this.tpWeight.Controls.Add(this.leMass);
            this.tpWeight.Controls.Add(this.cbAllInOnePack);
            this.tpWeight.Controls.Add(this.cbWholePackage);
            this.tpWeight.Controls.Add(this.lePackageMass);
            this.tpWeight.Controls.Add(this.cbOnePackage);
            this.tpWeight.Controls.Add(this.leItemsInPackage);
            this.tpWeight.Location = new System.Drawing.Point(4, 22);
            this.tpWeight.Name = "tpWeight";
            this.tpWeight.Padding = new System.Windows.Forms.Padding(3);
            this.tpWeight.Size = new System.Drawing.Size(420, 160);
            this.tpWeight.TabIndex = 0;
            this.tpWeight.Text = "Hmotnost a balení";
            this.tpWeight.UseVisualStyleBackColor = true;
            // 
            // cbSupportPartialPacking
            // 
            this.cbSupportPartialPacking.AutoSize = true;
            this.cbSupportPartialPacking.Location = new System.Drawing.Point(105, 133);
            this.cbSupportPartialPacking.Name = "cbSupportPartialPacking";
            this.cbSupportPartialPacking.Size = new System.Drawing.Size(141, 17);
            this.cbSupportPartialPacking.TabIndex = 6;
            this.cbSupportPartialPacking.Text = "Prodej neuplneho baleni";
            this.cbSupportPartialPacking.UseVisualStyleBackColor = true;
            this.cbSupportPartialPacking.CheckedChanged += new System.EventHandler(this.cbSupportPartialPacking_CheckedChanged);
            // 
            // leMass
            // 
            this.leMass.AllowedCurrencySymbols = null;
            this.leMass.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.leMass.AutoUpdateInterval = 500;
            this.leMass.AutoUpdateValue = true;
            this.leMass.BackColor = System.Drawing.Color.White;
            this.leMass.CurrencyFormat = "{0} kg";
            this.leMass.CurrencyInputEnabled = false;
            this.leMass.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leMass.ForeColor = System.Drawing.SystemColors.GrayText;
            this.leMass.IgnoreDecimalSeparator = false;
            this.leMass.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leMass.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leMass.LabelSpacing = 8;
            this.leMass.LabelText = "Hmotnost";
            this.leMass.Location = new System.Drawing.Point(105, 7);
            this.leMass.MaxLength = 20;
            this.leMass.MinusValueEnabled = false;
            this.leMass.Name = "leMass";
            this.leMass.NullString = "(nezadáno)";
            this.leMass.NumberFormat = "#,##0.00##";
            this.leMass.SelectedCurrency = "";
            this.leMass.Size = new System.Drawing.Size(200, 21);
            this.leMass.TabIndex = 0;
            this.leMass.Text = "(nezadáno)       ";
            this.leMass.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.leMass.TruncateNumberFormat = "#,##0.";
            this.leMass.Value = -2147483648;
            this.leMass.OnValueChanged += new System.EventHandler(this.leMass_OnValueChanged);
            // 
            // cbAllInOnePack
            // 
            this.cbAllInOnePack.AutoSize = true;
            this.cbAllInOnePack.Location = new System.Drawing.Point(105, 115);
            this.cbAllInOnePack.Name = "cbAllInOnePack";
            this.cbAllInOnePack.Size = new System.Drawing.Size(120, 17);
            this.cbAllInOnePack.TabIndex = 5;
            this.cbAllInOnePack.Text = "Vse v jednom baliku";
            this.cbAllInOnePack.UseVisualStyleBackColor = true;
            this.cbAllInOnePack.CheckedChanged += new System.EventHandler(this.cbAllInOnePack_CheckedChanged);
            // 
            // cbWholePackage
            // 
            this.cbWholePackage.AutoSize = true;
            this.cbWholePackage.Location = new System.Drawing.Point(105, 97);
            this.cbWholePackage.Name = "cbWholePackage";
            this.cbWholePackage.Size = new System.Drawing.Size(159, 17);
            this.cbWholePackage.TabIndex = 4;
            this.cbWholePackage.Text = "Prodej jen v celych balenich";
            this.cbWholePackage.UseVisualStyleBackColor = true;
            this.cbWholePackage.CheckedChanged += new System.EventHandler(this.cbWholePackage_CheckedChanged);
            // 
            // lePackageMass
            // 
            this.lePackageMass.AllowedCurrencySymbols = null;
            this.lePackageMass.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lePackageMass.AutoUpdateInterval = 500;
            this.lePackageMass.AutoUpdateValue = true;
            this.lePackageMass.BackColor = System.Drawing.Color.White;
            this.lePackageMass.CurrencyFormat = "{0} kg";
            this.lePackageMass.CurrencyInputEnabled = false;
            this.lePackageMass.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePackageMass.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lePackageMass.IgnoreDecimalSeparator = false;
            this.lePackageMass.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePackageMass.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.lePackageMass.LabelSpacing = 8;
            this.lePackageMass.LabelText = "Hmotnost baleni";
            this.lePackageMass.Location = new System.Drawing.Point(105, 31);
            this.lePackageMass.MaxLength = 20;
            this.lePackageMass.MinusValueEnabled = false;
            this.lePackageMass.Name = "lePackageMass";
            this.lePackageMass.NullString = "(nezadáno)";
            this.lePackageMass.NumberFormat = "#,##0.00##";
            this.lePackageMass.SelectedCurrency = "";
            this.lePackageMass.Size = new System.Drawing.Size(200, 21);
            this.lePackageMass.TabIndex = 1;
            this.lePackageMass.Text = "(nezadáno)                       ";
            this.lePackageMass.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.lePackageMass.TruncateNumberFormat = "#,##0.";
            this.lePackageMass.Value = -2147483648;
            this.lePackageMass.OnValueChanged += new System.EventHandler(this.lePackageMass_OnValueChanged);
            // 
            // cbOnePackage
            // 
            this.cbOnePackage.AutoSize = true;
            this.cbOnePackage.Location = new System.Drawing.Point(105, 79);
            this.cbOnePackage.Name = "cbOnePackage";
            this.cbOnePackage.Size = new System.Drawing.Size(132, 17);
            this.cbOnePackage.TabIndex = 3;
            this.cbOnePackage.Text = "Vzdy samostatny balik";
            this.cbOnePackage.UseVisualStyleBackColor = true;
            this.cbOnePackage.CheckedChanged += new System.EventHandler(this.cbOnePackage_CheckedChanged);
            // 
            // leItemsInPackage
            // 
            this.leItemsInPackage.AllowedCurrencySymbols = null;
            this.leItemsInPackage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.leItemsInPackage.AutoUpdateInterval = 500;
            this.leItemsInPackage.AutoUpdateValue = true;
            this.leItemsInPackage.BackColor = System.Drawing.Color.White;
            this.leItemsInPackage.CurrencyFormat = "{0}";
            this.leItemsInPackage.CurrencyInputEnabled = false;
            this.leItemsInPackage.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leItemsInPackage.ForeColor = System.Drawing.SystemColors.GrayText;
            this.leItemsInPackage.IgnoreDecimalSeparator = false;
            this.leItemsInPackage.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leItemsInPackage.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leItemsInPackage.LabelSpacing = 8;
            this.leItemsInPackage.LabelText = "Pocet v baleni";
            this.leItemsInPackage.Location = new System.Drawing.Point(105, 55);
            this.leItemsInPackage.MaxLength = 20;
            this.leItemsInPackage.MinusValueEnabled = false;
            this.leItemsInPackage.Name = "leItemsInPackage";
            this.leItemsInPackage.NullString = "(nezadáno)";
            this.leItemsInPackage.NumberFormat = "#,##0.00";
            this.leItemsInPackage.SelectedCurrency = "";
            this.leItemsInPackage.Size = new System.Drawing.Size(200, 21);
            this.leItemsInPackage.TabIndex = 2;
            this.leItemsInPackage.Text = "(nezadáno)                       ";
            this.leItemsInPackage.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.leItemsInPackage.TruncateNumberFormat = "#,##0.";
            this.leItemsInPackage.Value = -2147483648;
            this.leItemsInPackage.OnValueChanged += new System.EventHandler(this.leItemsInPackage_OnValueChanged);
            // 
            // tpDimensions
            // 
            this.tpDimensions.Controls.Add(this.label7);
            this.tpDimensions.Controls.Add(this.label6);
            this.tpDimensions.Controls.Add(this.label5);
            this.tpDimensions.Controls.Add(this.lblPackingSize);
            this.tpDimensions.Controls.Add(this.lePackingHeight);
            this.tpDimensions.Controls.Add(this.lblProductSize);
            this.tpDimensions.Controls.Add(this.lePackingWidth);
            this.tpDimensions.Controls.Add(this.leHeight);
            this.tpDimensions.Controls.Add(this.lePackingLength);
            this.tpDimensions.Controls.Add(this.leWidth);
            this.tpDimensions.Controls.Add(this.leLength);
            this.tpDimensions.Location = new System.Drawing.Point(4, 22);
            this.tpDimensions.Name = "tpDimensions";
            this.tpDimensions.Padding = new System.Windows.Forms.Padding(3);
            this.tpDimensions.Size = new System.Drawing.Size(420, 160);
            this.tpDimensions.TabIndex = 1;
            this.tpDimensions.Text = "Rozměry";
            this.tpDimensions.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(296, 92);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(20, 13);
            this.label7.TabIndex = TAB_INTERNATIONALSALE;
            this.label7.Text = "cm";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(296, 65);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(20, 13);
            this.label6.TabIndex = TAB_INTERNATIONALSALE;
            this.label6.Text = "cm";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(296, 41);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(20, 13);
            this.label5.TabIndex = TAB_INTERNATIONALSALE;
            this.label5.Text = "cm";
            // 
            // lblPackingSize
            // 
            this.lblPackingSize.AutoSize = true;
            this.lblPackingSize.Location = new System.Drawing.Point(202, 15);
            this.lblPackingSize.Name = "lblPackingSize";
            this.lblPackingSize.Size = new System.Drawing.Size(44, 13);
            this.lblPackingSize.TabIndex = 5;
            this.lblPackingSize.Text = "1 balení";
            this.InitializeComponentPart2();
            this.InitializeComponentPart3();
            this.InitializeComponentPart4();
            this.InitializeComponentPart5();
            this.InitializeComponentPart6();
            this.InitializeComponentPart7();
        }

        #endregion
    }
}
