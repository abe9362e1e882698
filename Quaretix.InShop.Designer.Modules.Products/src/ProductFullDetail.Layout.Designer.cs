namespace Quaretix.InShop.Designer.Modules
{
    partial class ProductFullDetail
    {
        void InitializeComponent()
        {
						this.components = new System.ComponentModel.Container();
						System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProductFullDetail));
						this.ilImages = new System.Windows.Forms.ImageList(this.components);
						this.toolTip = new System.Windows.Forms.ToolTip(this.components);
						this.picEditPictures = new System.Windows.Forms.PictureBox();
						this.picEditLongDescription = new System.Windows.Forms.PictureBox();
						this.picEditDescription = new System.Windows.Forms.PictureBox();
						this.picEditRelations = new System.Windows.Forms.PictureBox();
						this.picEditPrices = new System.Windows.Forms.PictureBox();
						this.picEditPost = new System.Windows.Forms.PictureBox();
						this.picEditProperties = new System.Windows.Forms.PictureBox();
						this.picEditCategories = new System.Windows.Forms.PictureBox();
						this.picEditFlags = new System.Windows.Forms.PictureBox();
						this.picEditKeyWords = new System.Windows.Forms.PictureBox();
						this.picEditCommonProperties = new System.Windows.Forms.PictureBox();
						this.timer1 = new System.Windows.Forms.Timer(this.components);
						this.avGradientPanel2 = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
						this.lAukroState = new System.Windows.Forms.Label();
						this.pbAukro = new System.Windows.Forms.PictureBox();
						this.pnlClientArea = new System.Windows.Forms.Panel();
						this.pnlPicture = new System.Windows.Forms.Panel();
						this.imageListBox = new Quaretix.InShop.Designer.GUI.Components.ImageListBox();
						this.gpPictures = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
						this.pnlDescriptions = new System.Windows.Forms.Panel();
						this.pnlEnhancedDescription = new System.Windows.Forms.Panel();
						this.tbEnhancedDescription = new System.Windows.Forms.TextBox();
						this.gpEnhancedDescription = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
						this.pnlDescription = new System.Windows.Forms.Panel();
						this.tbDescription = new System.Windows.Forms.TextBox();
						this.gpDescription = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
						this.pnlPrices = new System.Windows.Forms.Panel();
						this.panel4 = new System.Windows.Forms.Panel();
						this.dgRelations = new System.Windows.Forms.DataGridView();
						this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
						this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
						this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
						this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
						this.tsRelations = new System.Windows.Forms.ToolStrip();
						this.lblRelations = new System.Windows.Forms.ToolStripLabel();
						this.cbRelations = new System.Windows.Forms.ToolStripComboBox();
						this.gpProductsConstraints = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
						this.pnlPricesContainer = new System.Windows.Forms.Panel();
						this.dgPriceLists = new System.Windows.Forms.DataGridView();
						this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
						this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
						this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
						this.Column4 = new System.Windows.Forms.DataGridViewImageColumn();
						this.tsPriceLists = new System.Windows.Forms.ToolStrip();
						this.lblCurrency = new System.Windows.Forms.ToolStripLabel();
						this.cbCurrencies = new System.Windows.Forms.ToolStripComboBox();
						this.gpPrices = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
						this.pnlProperties = new System.Windows.Forms.Panel();
						this.panel2 = new System.Windows.Forms.Panel();
						this.leSupportPartialPacking = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
						this.leAllInOnePack = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
						this.leWholePackage = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
						this.leOnePackage = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
						this.leItemsInPackage = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
						this.lePackageMass = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
						this.leMass = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
						this.gpPostage = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
						this.pnlPropertiesContainer = new System.Windows.Forms.Panel();
						this.dgvProperties = new System.Windows.Forms.DataGridView();
						this.colProperty = new System.Windows.Forms.DataGridViewTextBoxColumn();
						this.colPropValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
						this.label2 = new System.Windows.Forms.Label();
						this.gpProperties = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
						this.pnlFirstLine = new System.Windows.Forms.Panel();
						this.pnlKeywords = new System.Windows.Forms.Panel();
						this.lbCategories = new System.Windows.Forms.ListBox();
						this.gpCategories = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
						this.tbFlags = new System.Windows.Forms.TextBox();
						this.gpFlags = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
						this.label1 = new System.Windows.Forms.Label();
						this.gpKeywords = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
						this.tbKeywords = new System.Windows.Forms.TextBox();
						this.lblHSpace = new System.Windows.Forms.Label();
						this.pnlParamsContainer = new System.Windows.Forms.Panel();
						this.btnMoreParameters = new System.Windows.Forms.Button();
						this.lePriceAmount = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
						this.leUnitAmount = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
						this.leItemsInStore = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
						this.leVATRate = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
						this.leDeliveryTime = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
						this.leAddedOn = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
						this.leWarranty = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
						this.leKind = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
						this.leType = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
						this.leMernaJednotka = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
						this.leChanedOn = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
						this.leSupplier = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
						this.leManufacturer = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
						this.gpParameters = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
						this.tbCatalogueNumber = new System.Windows.Forms.TextBox();
						this.pbImage = new System.Windows.Forms.PictureBox();
						this.tbProductName = new System.Windows.Forms.TextBox();
						((System.ComponentModel.ISupportInitialize)(this.picEditPictures)).BeginInit();
						((System.ComponentModel.ISupportInitialize)(this.picEditLongDescription)).BeginInit();
						((System.ComponentModel.ISupportInitialize)(this.picEditDescription)).BeginInit();
						((System.ComponentModel.ISupportInitialize)(this.picEditRelations)).BeginInit();
						((System.ComponentModel.ISupportInitialize)(this.picEditPrices)).BeginInit();
						((System.ComponentModel.ISupportInitialize)(this.picEditPost)).BeginInit();
						((System.ComponentModel.ISupportInitialize)(this.picEditProperties)).BeginInit();
						((System.ComponentModel.ISupportInitialize)(this.picEditCategories)).BeginInit();
						((System.ComponentModel.ISupportInitialize)(this.picEditFlags)).BeginInit();
						((System.ComponentModel.ISupportInitialize)(this.picEditKeyWords)).BeginInit();
						((System.ComponentModel.ISupportInitialize)(this.picEditCommonProperties)).BeginInit();
						this.avGradientPanel2.SuspendLayout();
						((System.ComponentModel.ISupportInitialize)(this.pbAukro)).BeginInit();
						this.pnlClientArea.SuspendLayout();
						this.pnlPicture.SuspendLayout();
						this.gpPictures.SuspendLayout();
						this.pnlDescriptions.SuspendLayout();
						this.pnlEnhancedDescription.SuspendLayout();
						this.gpEnhancedDescription.SuspendLayout();
						this.pnlDescription.SuspendLayout();
						this.gpDescription.SuspendLayout();
						this.pnlPrices.SuspendLayout();
						this.panel4.SuspendLayout();
						((System.ComponentModel.ISupportInitialize)(this.dgRelations)).BeginInit();
						this.tsRelations.SuspendLayout();
						this.gpProductsConstraints.SuspendLayout();
						this.pnlPricesContainer.SuspendLayout();
						((System.ComponentModel.ISupportInitialize)(this.dgPriceLists)).BeginInit();
						this.tsPriceLists.SuspendLayout();
						this.gpPrices.SuspendLayout();
						this.pnlProperties.SuspendLayout();
						this.panel2.SuspendLayout();
						this.gpPostage.SuspendLayout();
						this.pnlPropertiesContainer.SuspendLayout();
						((System.ComponentModel.ISupportInitialize)(this.dgvProperties)).BeginInit();
						this.gpProperties.SuspendLayout();
						this.pnlFirstLine.SuspendLayout();
						this.pnlKeywords.SuspendLayout();
						this.gpCategories.SuspendLayout();
						this.gpFlags.SuspendLayout();
						this.gpKeywords.SuspendLayout();
						this.pnlParamsContainer.SuspendLayout();
						this.gpParameters.SuspendLayout();
						((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
						this.SuspendLayout();
						// 
						// ilImages
						// 
						this.ilImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilImages.ImageStream")));
						this.ilImages.TransparentColor = System.Drawing.Color.Transparent;
						this.ilImages.Images.SetKeyName(0, "outlook_slozka.png");
						this.ilImages.Images.SetKeyName(1, "outlook_slozka_bw.png");
						this.ilImages.Images.SetKeyName(2, "kostka.png");
						this.ilImages.Images.SetKeyName(3, "square_bw.png");
						this.ilImages.Images.SetKeyName(4, "square_red.png");
						this.ilImages.Images.SetKeyName(5, "square_yellow.png");
						this.ilImages.Images.SetKeyName(6, "square_green.png");
						this.ilImages.Images.SetKeyName(7, "folder_red.png");
						this.ilImages.Images.SetKeyName(8, "folder_blue.png");
						// 
						// toolTip
						// 
						this.toolTip.IsBalloon = true;
						// 
						// picEditPictures
						// 
						this.picEditPictures.BackColor = System.Drawing.Color.Transparent;
						this.picEditPictures.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
						this.picEditPictures.Cursor = System.Windows.Forms.Cursors.Hand;
						this.picEditPictures.Image = ((System.Drawing.Image)(resources.GetObject("picEditPictures.Image")));
						this.picEditPictures.Location = new System.Drawing.Point(0, 0);
						this.picEditPictures.Name = "picEditPictures";
						this.picEditPictures.Size = new System.Drawing.Size(15, 15);
						this.picEditPictures.TabIndex = 0;
						this.picEditPictures.TabStop = false;
						this.toolTip.SetToolTip(this.picEditPictures, "Otevre editaci vyrobku na zalozce,\r\nktera je urcena pro tuto vlastnost.");
						this.picEditPictures.Click += new System.EventHandler(this.picEditPictures_Click);
						this.picEditPictures.MouseEnter += new System.EventHandler(this.PicEdit_MouseEnter);
						this.picEditPictures.MouseLeave += new System.EventHandler(this.PicEdit_MouseLeave);
						// 
						// picEditLongDescription
						// 
						this.picEditLongDescription.BackColor = System.Drawing.Color.Transparent;
						this.picEditLongDescription.Cursor = System.Windows.Forms.Cursors.Hand;
						this.picEditLongDescription.Image = ((System.Drawing.Image)(resources.GetObject("picEditLongDescription.Image")));
						this.picEditLongDescription.Location = new System.Drawing.Point(0, 0);
						this.picEditLongDescription.Margin = new System.Windows.Forms.Padding(0);
						this.picEditLongDescription.Name = "picEditLongDescription";
						this.picEditLongDescription.Size = new System.Drawing.Size(15, 15);
						this.picEditLongDescription.TabIndex = 1;
						this.picEditLongDescription.TabStop = false;
						this.toolTip.SetToolTip(this.picEditLongDescription, "Otevre editaci vyrobku na zalozce,\r\nktera je urcena pro tuto vlastnost.");
						this.picEditLongDescription.Click += new System.EventHandler(this.picEditPictures_Click);
						this.picEditLongDescription.MouseEnter += new System.EventHandler(this.PicEdit_MouseEnter);
						this.picEditLongDescription.MouseLeave += new System.EventHandler(this.PicEdit_MouseLeave);
						// 
						// picEditDescription
						// 
						this.picEditDescription.BackColor = System.Drawing.Color.Transparent;
						this.picEditDescription.Cursor = System.Windows.Forms.Cursors.Hand;
						this.picEditDescription.Image = ((System.Drawing.Image)(resources.GetObject("picEditDescription.Image")));
						this.picEditDescription.Location = new System.Drawing.Point(0, 0);
						this.picEditDescription.Margin = new System.Windows.Forms.Padding(0);
						this.picEditDescription.Name = "picEditDescription";
						this.picEditDescription.Size = new System.Drawing.Size(15, 15);
						this.picEditDescription.TabIndex = 1;
						this.picEditDescription.TabStop = false;
						this.toolTip.SetToolTip(this.picEditDescription, "Otevre editaci vyrobku na zalozce,\r\nktera je urcena pro tuto vlastnost.");
						this.picEditDescription.Click += new System.EventHandler(this.picEditPictures_Click);
						this.picEditDescription.MouseEnter += new System.EventHandler(this.PicEdit_MouseEnter);
						this.picEditDescription.MouseLeave += new System.EventHandler(this.PicEdit_MouseLeave);
						// 
						// picEditRelations
						// 
						this.picEditRelations.BackColor = System.Drawing.Color.Transparent;
						this.picEditRelations.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
						this.picEditRelations.Cursor = System.Windows.Forms.Cursors.Hand;
						this.picEditRelations.Image = ((System.Drawing.Image)(resources.GetObject("picEditRelations.Image")));
						this.picEditRelations.Location = new System.Drawing.Point(0, 0);
						this.picEditRelations.Margin = new System.Windows.Forms.Padding(0);
						this.picEditRelations.Name = "picEditRelations";
						this.picEditRelations.Size = new System.Drawing.Size(15, 15);
						this.picEditRelations.TabIndex = 1;
						this.picEditRelations.TabStop = false;
						this.toolTip.SetToolTip(this.picEditRelations, "Otevre editaci vyrobku na zalozce,\r\nktera je urcena pro tuto vlastnost.");
						this.picEditRelations.Click += new System.EventHandler(this.picEditPictures_Click);
						this.picEditRelations.MouseEnter += new System.EventHandler(this.PicEdit_MouseEnter);
						this.picEditRelations.MouseLeave += new System.EventHandler(this.PicEdit_MouseLeave);
						// 
						// picEditPrices
						// 
						this.picEditPrices.BackColor = System.Drawing.Color.Transparent;
						this.picEditPrices.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
						this.picEditPrices.Cursor = System.Windows.Forms.Cursors.Hand;
						this.picEditPrices.Image = ((System.Drawing.Image)(resources.GetObject("picEditPrices.Image")));
						this.picEditPrices.Location = new System.Drawing.Point(0, 0);
						this.picEditPrices.Margin = new System.Windows.Forms.Padding(0);
						this.picEditPrices.Name = "picEditPrices";
						this.picEditPrices.Size = new System.Drawing.Size(15, 15);
						this.picEditPrices.TabIndex = 1;
						this.picEditPrices.TabStop = false;
						this.toolTip.SetToolTip(this.picEditPrices, "Otevre editaci vyrobku na zalozce,\r\nktera je urcena pro tuto vlastnost.");
						this.picEditPrices.Click += new System.EventHandler(this.picEditPictures_Click);
						this.picEditPrices.MouseEnter += new System.EventHandler(this.PicEdit_MouseEnter);
						this.picEditPrices.MouseLeave += new System.EventHandler(this.PicEdit_MouseLeave);
						// 
						// picEditPost
						// 
						this.picEditPost.BackColor = System.Drawing.Color.Transparent;
						this.picEditPost.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
						this.picEditPost.Cursor = System.Windows.Forms.Cursors.Hand;
						this.picEditPost.Image = ((System.Drawing.Image)(resources.GetObject("picEditPost.Image")));
						this.picEditPost.Location = new System.Drawing.Point(0, 0);
						this.picEditPost.Margin = new System.Windows.Forms.Padding(0);
						this.picEditPost.Name = "picEditPost";
						this.picEditPost.Size = new System.Drawing.Size(15, 15);
						this.picEditPost.TabIndex = 1;
						this.picEditPost.TabStop = false;
						this.toolTip.SetToolTip(this.picEditPost, "Otevre editaci vyrobku na zalozce,\r\nktera je urcena pro tuto vlastnost.");
						this.picEditPost.Click += new System.EventHandler(this.picEditPictures_Click);
						this.picEditPost.MouseEnter += new System.EventHandler(this.PicEdit_MouseEnter);
						this.picEditPost.MouseLeave += new System.EventHandler(this.PicEdit_MouseLeave);
						// 
						// picEditProperties
						// 
						this.picEditProperties.BackColor = System.Drawing.Color.Transparent;
						this.picEditProperties.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
						this.picEditProperties.Cursor = System.Windows.Forms.Cursors.Hand;
						this.picEditProperties.Image = global::Quaretix.InShop.Designer.Modules.Properties.Resources.editovat_detail_11;
						this.picEditProperties.Location = new System.Drawing.Point(0, 0);
						this.picEditProperties.Margin = new System.Windows.Forms.Padding(0);
						this.picEditProperties.Name = "picEditProperties";
						this.picEditProperties.Size = new System.Drawing.Size(15, 15);
						this.picEditProperties.TabIndex = 1;
						this.picEditProperties.TabStop = false;
						this.toolTip.SetToolTip(this.picEditProperties, "Otevre editaci vyrobku na zalozce,\r\nktera je urcena pro tuto vlastnost.");
						this.picEditProperties.Click += new System.EventHandler(this.picEditPictures_Click);
						this.picEditProperties.MouseEnter += new System.EventHandler(this.PicEdit_MouseEnter);
						this.picEditProperties.MouseLeave += new System.EventHandler(this.PicEdit_MouseLeave);
						// 
						// picEditCategories
						// 
						this.picEditCategories.BackColor = System.Drawing.Color.Transparent;
						this.picEditCategories.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
						this.picEditCategories.Cursor = System.Windows.Forms.Cursors.Hand;
						this.picEditCategories.Image = ((System.Drawing.Image)(resources.GetObject("picEditCategories.Image")));
						this.picEditCategories.Location = new System.Drawing.Point(0, 0);
						this.picEditCategories.Margin = new System.Windows.Forms.Padding(0);
						this.picEditCategories.Name = "picEditCategories";
						this.picEditCategories.Size = new System.Drawing.Size(15, 15);
						this.picEditCategories.TabIndex = 1;
						this.picEditCategories.TabStop = false;
						this.toolTip.SetToolTip(this.picEditCategories, "Otevre editaci vyrobku na zalozce,\r\nktera je urcena pro tuto vlastnost.");
						this.picEditCategories.Click += new System.EventHandler(this.picEditPictures_Click);
						this.picEditCategories.MouseEnter += new System.EventHandler(this.PicEdit_MouseEnter);
						this.picEditCategories.MouseLeave += new System.EventHandler(this.PicEdit_MouseLeave);
						// 
						// picEditFlags
						// 
						this.picEditFlags.BackColor = System.Drawing.Color.Transparent;
						this.picEditFlags.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
						this.picEditFlags.Cursor = System.Windows.Forms.Cursors.Hand;
						this.picEditFlags.Image = ((System.Drawing.Image)(resources.GetObject("picEditFlags.Image")));
						this.picEditFlags.Location = new System.Drawing.Point(0, 0);
						this.picEditFlags.Margin = new System.Windows.Forms.Padding(0);
						this.picEditFlags.Name = "picEditFlags";
						this.picEditFlags.Size = new System.Drawing.Size(15, 15);
						this.picEditFlags.TabIndex = 1;
						this.picEditFlags.TabStop = false;
						this.toolTip.SetToolTip(this.picEditFlags, "Otevre editaci vyrobku na zalozce,\r\nktera je urcena pro tuto vlastnost.");
						this.picEditFlags.Click += new System.EventHandler(this.picEditPictures_Click);
						this.picEditFlags.MouseEnter += new System.EventHandler(this.PicEdit_MouseEnter);
						this.picEditFlags.MouseLeave += new System.EventHandler(this.PicEdit_MouseLeave);
						// 
						// picEditKeyWords
						// 
						this.picEditKeyWords.BackColor = System.Drawing.Color.Transparent;
						this.picEditKeyWords.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
						this.picEditKeyWords.Cursor = System.Windows.Forms.Cursors.Hand;
						this.picEditKeyWords.Image = ((System.Drawing.Image)(resources.GetObject("picEditKeyWords.Image")));
						this.picEditKeyWords.Location = new System.Drawing.Point(0, 0);
						this.picEditKeyWords.Margin = new System.Windows.Forms.Padding(0);
						this.picEditKeyWords.Name = "picEditKeyWords";
						this.picEditKeyWords.Size = new System.Drawing.Size(15, 15);
						this.picEditKeyWords.TabIndex = 1;
						this.picEditKeyWords.TabStop = false;
						this.toolTip.SetToolTip(this.picEditKeyWords, "Otevre editaci vyrobku na zalozce,\r\nktera je urcena pro tuto vlastnost.");
						this.picEditKeyWords.Click += new System.EventHandler(this.picEditPictures_Click);
						this.picEditKeyWords.MouseEnter += new System.EventHandler(this.PicEdit_MouseEnter);
						this.picEditKeyWords.MouseLeave += new System.EventHandler(this.PicEdit_MouseLeave);
						// 
						// picEditCommonProperties
						// 
						this.picEditCommonProperties.BackColor = System.Drawing.Color.Transparent;
						this.picEditCommonProperties.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
						this.picEditCommonProperties.Cursor = System.Windows.Forms.Cursors.Hand;
						this.picEditCommonProperties.Image = ((System.Drawing.Image)(resources.GetObject("picEditCommonProperties.Image")));
						this.picEditCommonProperties.Location = new System.Drawing.Point(0, 0);
						this.picEditCommonProperties.Margin = new System.Windows.Forms.Padding(0);
						this.picEditCommonProperties.Name = "picEditCommonProperties";
						this.picEditCommonProperties.Size = new System.Drawing.Size(15, 15);
						this.picEditCommonProperties.TabIndex = 1;
						this.picEditCommonProperties.TabStop = false;
						this.toolTip.SetToolTip(this.picEditCommonProperties, "Otevre editaci vyrobku na zalozce,\r\nktera je urcena pro tuto vlastnost.");
						this.picEditCommonProperties.Click += new System.EventHandler(this.picEditPictures_Click);
						this.picEditCommonProperties.MouseEnter += new System.EventHandler(this.PicEdit_MouseEnter);
						this.picEditCommonProperties.MouseLeave += new System.EventHandler(this.PicEdit_MouseLeave);
						// 
						// timer1
						// 
						this.timer1.Interval = 1000;
						this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
						// 
						// avGradientPanel2
						// 
						this.avGradientPanel2.BackColor = System.Drawing.Color.White;
						this.avGradientPanel2.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.StretchImage;
						this.avGradientPanel2.BackgroundImageEnabled = false;
						this.avGradientPanel2.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
						this.avGradientPanel2.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
						this.avGradientPanel2.Controls.Add(this.lAukroState);
						this.avGradientPanel2.Controls.Add(this.pbAukro);
						this.avGradientPanel2.Controls.Add(this.pnlClientArea);
						this.avGradientPanel2.Controls.Add(this.tbCatalogueNumber);
						this.avGradientPanel2.Controls.Add(this.pbImage);
						this.avGradientPanel2.Controls.Add(this.tbProductName);
						this.avGradientPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
						this.avGradientPanel2.DoubleBufferedEnabled = true;
						this.avGradientPanel2.DrawBottomLine = true;
						this.avGradientPanel2.DrawGradient = false;
						this.avGradientPanel2.DrawLeftLine = true;
						this.avGradientPanel2.DrawRightLine = true;
						this.avGradientPanel2.DrawTopLine = true;
						this.avGradientPanel2.FrameBottomColor = System.Drawing.Color.Gray;
						this.avGradientPanel2.FrameLeftColor = System.Drawing.Color.Gray;
						this.avGradientPanel2.FrameRightColor = System.Drawing.Color.Gray;
						this.avGradientPanel2.FrameTopColor = System.Drawing.Color.Gray;
						this.avGradientPanel2.GradientAngle = 90F;
						this.avGradientPanel2.HorizontalStringAlignment = System.Drawing.StringAlignment.Center;
						this.avGradientPanel2.Image = null;
						this.avGradientPanel2.ImageXPos = 4;
						this.avGradientPanel2.ImageYPos = 3;
						this.avGradientPanel2.InnerMargin = new System.Windows.Forms.Padding(0);
						this.avGradientPanel2.Location = new System.Drawing.Point(0, 0);
						this.avGradientPanel2.Name = "avGradientPanel2";
						this.avGradientPanel2.Resizable = false;
						this.avGradientPanel2.Size = new System.Drawing.Size(694, 840);
						this.avGradientPanel2.TabIndex = 7;
						this.avGradientPanel2.TextMargin = new System.Windows.Forms.Padding(0);
						this.avGradientPanel2.ThemesEnabled = true;
						this.avGradientPanel2.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
						// 
						// lAukroState
						// 
						this.lAukroState.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.lAukroState.AutoSize = true;
						this.lAukroState.Location = new System.Drawing.Point(363, 35);
						this.lAukroState.Name = "lAukroState";
						this.lAukroState.Size = new System.Drawing.Size(35, 13);
						this.lAukroState.TabIndex = 18;
						this.lAukroState.Text = "label3";
						// 
						// pbAukro
						// 
						this.pbAukro.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.pbAukro.Image = global::Quaretix.InShop.Designer.Modules.Properties.Resources.aukro;
						this.pbAukro.Location = new System.Drawing.Point(329, 26);
						this.pbAukro.Name = "pbAukro";
						this.pbAukro.Size = new System.Drawing.Size(59, 28);
						this.pbAukro.TabIndex = 17;
						this.pbAukro.TabStop = false;
						// 
						// pnlClientArea
						// 
						this.pnlClientArea.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.pnlClientArea.AutoScroll = true;
						this.pnlClientArea.Controls.Add(this.pnlPicture);
						this.pnlClientArea.Controls.Add(this.pnlDescriptions);
						this.pnlClientArea.Controls.Add(this.pnlPrices);
						this.pnlClientArea.Controls.Add(this.pnlProperties);
						this.pnlClientArea.Controls.Add(this.pnlFirstLine);
						this.pnlClientArea.Location = new System.Drawing.Point(9, 57);
						this.pnlClientArea.Name = "pnlClientArea";
						this.pnlClientArea.Size = new System.Drawing.Size(676, 772);
						this.pnlClientArea.TabIndex = 14;
						this.pnlClientArea.Resize += new System.EventHandler(this.pnlClientArea_Resize);
						// 
						// pnlPicture
						// 
						this.pnlPicture.Controls.Add(this.imageListBox);
						this.pnlPicture.Controls.Add(this.gpPictures);
						this.pnlPicture.Dock = System.Windows.Forms.DockStyle.Top;
						this.pnlPicture.Location = new System.Drawing.Point(0, 684);
						this.pnlPicture.MinimumSize = new System.Drawing.Size(0, 15);
						this.pnlPicture.Name = "pnlPicture";
						this.pnlPicture.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
						this.pnlPicture.Size = new System.Drawing.Size(659, 174);
						this.pnlPicture.TabIndex = 4;
						// 
						// imageListBox
						// 
						this.imageListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.imageListBox.Dock = System.Windows.Forms.DockStyle.Fill;
						this.imageListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
						this.imageListBox.FiltToView = true;
						this.imageListBox.FormattingEnabled = true;
						this.imageListBox.ItemHeight = 135;
						this.imageListBox.Location = new System.Drawing.Point(0, 15);
						this.imageListBox.Name = "imageListBox";
						this.imageListBox.Size = new System.Drawing.Size(659, 149);
						this.imageListBox.StrImageNoItem = "Obrázek neni k dispozici.";
						this.imageListBox.StrSizeFormat = "{0}x{1} pixelu, {2} kB";
						this.imageListBox.StrThumbnailNoItem = "Obrazek neni k dispozici.";
						this.imageListBox.TabIndex = 14;
						this.imageListBox.ThumbnailSize = Quaretix.InShop.Designer.GUI.Components.EnumThumbnailSize.ThumbnailSizePreview;
						this.imageListBox.MouseImageClick += new Quaretix.InShop.Designer.GUI.Components.ImageListBox.OnMouseImageClick(this.imageListBox_MouseImageClick);
						this.imageListBox.OnThumbnailGenerated += new System.EventHandler(this.imageListBox_OnThumbnailGenerated);
						this.imageListBox.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						// 
						// gpPictures
						// 
						this.gpPictures.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.StretchImage;
						this.gpPictures.BackgroundImageEnabled = false;
						this.gpPictures.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
						this.gpPictures.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
						this.gpPictures.Controls.Add(this.picEditPictures);
						this.gpPictures.Dock = System.Windows.Forms.DockStyle.Top;
						this.gpPictures.DoubleBufferedEnabled = true;
						this.gpPictures.DrawBottomLine = false;
						this.gpPictures.DrawGradient = true;
						this.gpPictures.DrawLeftLine = false;
						this.gpPictures.DrawRightLine = false;
						this.gpPictures.DrawTopLine = false;
						this.gpPictures.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.gpPictures.FrameBottomColor = System.Drawing.Color.Gray;
						this.gpPictures.FrameLeftColor = System.Drawing.Color.Gray;
						this.gpPictures.FrameRightColor = System.Drawing.Color.Gray;
						this.gpPictures.FrameTopColor = System.Drawing.Color.Gray;
						this.gpPictures.GradientAngle = 0F;
						this.gpPictures.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
						this.gpPictures.Image = null;
						this.gpPictures.ImageXPos = 4;
						this.gpPictures.ImageYPos = 3;
						this.gpPictures.InnerMargin = new System.Windows.Forms.Padding(0);
						this.gpPictures.Location = new System.Drawing.Point(0, 0);
						this.gpPictures.Name = "gpPictures";
						this.gpPictures.Padding = new System.Windows.Forms.Padding(17, 0, 0, 0);
						this.gpPictures.Resizable = false;
						this.gpPictures.Size = new System.Drawing.Size(659, 15);
						this.gpPictures.TabIndex = 13;
						this.gpPictures.Text = "Obrazky";
						this.gpPictures.TextMargin = new System.Windows.Forms.Padding(0);
						this.gpPictures.ThemesEnabled = true;
						this.gpPictures.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
						this.gpPictures.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						// 
						// pnlDescriptions
						// 
						this.pnlDescriptions.Controls.Add(this.pnlEnhancedDescription);
						this.pnlDescriptions.Controls.Add(this.pnlDescription);
						this.pnlDescriptions.Dock = System.Windows.Forms.DockStyle.Top;
						this.pnlDescriptions.Location = new System.Drawing.Point(0, 544);
						this.pnlDescriptions.MinimumSize = new System.Drawing.Size(0, 15);
						this.pnlDescriptions.Name = "pnlDescriptions";
						this.pnlDescriptions.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
						this.pnlDescriptions.Size = new System.Drawing.Size(659, 140);
						this.pnlDescriptions.TabIndex = 1;
						// 
						// pnlEnhancedDescription
						// 
						this.pnlEnhancedDescription.Controls.Add(this.tbEnhancedDescription);
						this.pnlEnhancedDescription.Controls.Add(this.gpEnhancedDescription);
						this.pnlEnhancedDescription.Dock = System.Windows.Forms.DockStyle.Fill;
						this.pnlEnhancedDescription.Location = new System.Drawing.Point(310, 0);
						this.pnlEnhancedDescription.Name = "pnlEnhancedDescription";
						this.pnlEnhancedDescription.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
						this.pnlEnhancedDescription.Size = new System.Drawing.Size(349, 130);
						this.pnlEnhancedDescription.TabIndex = 7;
						// 
						// tbEnhancedDescription
						// 
						this.tbEnhancedDescription.BackColor = System.Drawing.SystemColors.Window;
						this.tbEnhancedDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.tbEnhancedDescription.Dock = System.Windows.Forms.DockStyle.Fill;
						this.tbEnhancedDescription.Location = new System.Drawing.Point(10, 15);
						this.tbEnhancedDescription.Multiline = true;
						this.tbEnhancedDescription.Name = "tbEnhancedDescription";
						this.tbEnhancedDescription.ReadOnly = true;
						this.tbEnhancedDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
						this.tbEnhancedDescription.Size = new System.Drawing.Size(339, 115);
						this.tbEnhancedDescription.TabIndex = 23;
						this.tbEnhancedDescription.Text = "description";
						this.tbEnhancedDescription.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						// 
						// gpEnhancedDescription
						// 
						this.gpEnhancedDescription.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.StretchImage;
						this.gpEnhancedDescription.BackgroundImageEnabled = false;
						this.gpEnhancedDescription.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
						this.gpEnhancedDescription.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
						this.gpEnhancedDescription.Controls.Add(this.picEditLongDescription);
						this.gpEnhancedDescription.Dock = System.Windows.Forms.DockStyle.Top;
						this.gpEnhancedDescription.DoubleBufferedEnabled = true;
						this.gpEnhancedDescription.DrawBottomLine = false;
						this.gpEnhancedDescription.DrawGradient = true;
						this.gpEnhancedDescription.DrawLeftLine = false;
						this.gpEnhancedDescription.DrawRightLine = false;
						this.gpEnhancedDescription.DrawTopLine = false;
						this.gpEnhancedDescription.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.gpEnhancedDescription.FrameBottomColor = System.Drawing.Color.Gray;
						this.gpEnhancedDescription.FrameLeftColor = System.Drawing.Color.Gray;
						this.gpEnhancedDescription.FrameRightColor = System.Drawing.Color.Gray;
						this.gpEnhancedDescription.FrameTopColor = System.Drawing.Color.Gray;
						this.gpEnhancedDescription.GradientAngle = 0F;
						this.gpEnhancedDescription.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
						this.gpEnhancedDescription.Image = null;
						this.gpEnhancedDescription.ImageXPos = 4;
						this.gpEnhancedDescription.ImageYPos = 3;
						this.gpEnhancedDescription.InnerMargin = new System.Windows.Forms.Padding(0);
						this.gpEnhancedDescription.Location = new System.Drawing.Point(10, 0);
						this.gpEnhancedDescription.Name = "gpEnhancedDescription";
						this.gpEnhancedDescription.Padding = new System.Windows.Forms.Padding(17, 0, 0, 0);
						this.gpEnhancedDescription.Resizable = false;
						this.gpEnhancedDescription.Size = new System.Drawing.Size(339, 15);
						this.gpEnhancedDescription.TabIndex = 12;
						this.gpEnhancedDescription.Text = "Rozsireny popis";
						this.gpEnhancedDescription.TextMargin = new System.Windows.Forms.Padding(0);
						this.gpEnhancedDescription.ThemesEnabled = true;
						this.gpEnhancedDescription.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
						this.gpEnhancedDescription.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						// 
						// pnlDescription
						// 
						this.pnlDescription.Controls.Add(this.tbDescription);
						this.pnlDescription.Controls.Add(this.gpDescription);
						this.pnlDescription.Dock = System.Windows.Forms.DockStyle.Left;
						this.pnlDescription.Location = new System.Drawing.Point(0, 0);
						this.pnlDescription.Name = "pnlDescription";
						this.pnlDescription.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
						this.pnlDescription.Size = new System.Drawing.Size(310, 130);
						this.pnlDescription.TabIndex = 6;
						// 
						// tbDescription
						// 
						this.tbDescription.BackColor = System.Drawing.SystemColors.Window;
						this.tbDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.tbDescription.Dock = System.Windows.Forms.DockStyle.Fill;
						this.tbDescription.Location = new System.Drawing.Point(0, 15);
						this.tbDescription.Multiline = true;
						this.tbDescription.Name = "tbDescription";
						this.tbDescription.ReadOnly = true;
						this.tbDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
						this.tbDescription.Size = new System.Drawing.Size(300, 115);
						this.tbDescription.TabIndex = 23;
						this.tbDescription.Text = "description";
						this.tbDescription.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						// 
						// gpDescription
						// 
						this.gpDescription.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.StretchImage;
						this.gpDescription.BackgroundImageEnabled = false;
						this.gpDescription.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
						this.gpDescription.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
						this.gpDescription.Controls.Add(this.picEditDescription);
						this.gpDescription.Dock = System.Windows.Forms.DockStyle.Top;
						this.gpDescription.DoubleBufferedEnabled = true;
						this.gpDescription.DrawBottomLine = false;
						this.gpDescription.DrawGradient = true;
						this.gpDescription.DrawLeftLine = false;
						this.gpDescription.DrawRightLine = false;
						this.gpDescription.DrawTopLine = false;
						this.gpDescription.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.gpDescription.FrameBottomColor = System.Drawing.Color.Gray;
						this.gpDescription.FrameLeftColor = System.Drawing.Color.Gray;
						this.gpDescription.FrameRightColor = System.Drawing.Color.Gray;
						this.gpDescription.FrameTopColor = System.Drawing.Color.Gray;
						this.gpDescription.GradientAngle = 0F;
						this.gpDescription.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
						this.gpDescription.Image = null;
						this.gpDescription.ImageXPos = 4;
						this.gpDescription.ImageYPos = 3;
						this.gpDescription.InnerMargin = new System.Windows.Forms.Padding(0);
						this.gpDescription.Location = new System.Drawing.Point(0, 0);
						this.gpDescription.Name = "gpDescription";
						this.gpDescription.Padding = new System.Windows.Forms.Padding(17, 0, 0, 0);
						this.gpDescription.Resizable = false;
						this.gpDescription.Size = new System.Drawing.Size(300, 15);
						this.gpDescription.TabIndex = 12;
						this.gpDescription.Text = "Popis";
						this.gpDescription.TextMargin = new System.Windows.Forms.Padding(0);
						this.gpDescription.ThemesEnabled = true;
						this.gpDescription.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
						this.gpDescription.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						// 
						// pnlPrices
						// 
						this.pnlPrices.Controls.Add(this.panel4);
						this.pnlPrices.Controls.Add(this.pnlPricesContainer);
						this.pnlPrices.Dock = System.Windows.Forms.DockStyle.Top;
						this.pnlPrices.Location = new System.Drawing.Point(0, 374);
						this.pnlPrices.MinimumSize = new System.Drawing.Size(0, 15);
						this.pnlPrices.Name = "pnlPrices";
						this.pnlPrices.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
						this.pnlPrices.Size = new System.Drawing.Size(659, 170);
						this.pnlPrices.TabIndex = 6;
						// 
						// panel4
						// 
						this.panel4.Controls.Add(this.dgRelations);
						this.panel4.Controls.Add(this.tsRelations);
						this.panel4.Controls.Add(this.gpProductsConstraints);
						this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
						this.panel4.Location = new System.Drawing.Point(310, 0);
						this.panel4.Name = "panel4";
						this.panel4.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
						this.panel4.Size = new System.Drawing.Size(349, 160);
						this.panel4.TabIndex = 7;
						// 
						// dgRelations
						// 
						this.dgRelations.AllowUserToAddRows = false;
						this.dgRelations.AllowUserToDeleteRows = false;
						this.dgRelations.AllowUserToResizeRows = false;
						this.dgRelations.BackgroundColor = System.Drawing.Color.White;
						this.dgRelations.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.dgRelations.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
						this.dgRelations.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.dataGridViewTextBoxColumn3,
            this.dataGridViewImageColumn1});
						this.dgRelations.Dock = System.Windows.Forms.DockStyle.Fill;
						this.dgRelations.Location = new System.Drawing.Point(10, 40);
						this.dgRelations.Name = "dgRelations";
						this.dgRelations.ReadOnly = true;
						this.dgRelations.RowHeadersVisible = false;
						this.dgRelations.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
						this.dgRelations.Size = new System.Drawing.Size(339, 120);
						this.dgRelations.TabIndex = 16;
						this.dgRelations.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						// 
						// dataGridViewTextBoxColumn1
						// 
						this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
						this.dataGridViewTextBoxColumn1.FillWeight = 50F;
						this.dataGridViewTextBoxColumn1.HeaderText = "ProductName";
						this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
						this.dataGridViewTextBoxColumn1.ReadOnly = true;
						this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
						// 
						// dataGridViewTextBoxColumn2
						// 
						this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
						this.dataGridViewTextBoxColumn2.FillWeight = 25F;
						this.dataGridViewTextBoxColumn2.HeaderText = "CatalogueNumber";
						this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
						this.dataGridViewTextBoxColumn2.ReadOnly = true;
						this.dataGridViewTextBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
						// 
						// dataGridViewTextBoxColumn3
						// 
						this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
						this.dataGridViewTextBoxColumn3.FillWeight = 25F;
						this.dataGridViewTextBoxColumn3.HeaderText = "Manufacturer";
						this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
						this.dataGridViewTextBoxColumn3.ReadOnly = true;
						this.dataGridViewTextBoxColumn3.Resizable = System.Windows.Forms.DataGridViewTriState.False;
						// 
						// dataGridViewImageColumn1
						// 
						this.dataGridViewImageColumn1.HeaderText = "Column4";
						this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
						this.dataGridViewImageColumn1.ReadOnly = true;
						this.dataGridViewImageColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
						this.dataGridViewImageColumn1.Width = 20;
						// 
						// tsRelations
						// 
						this.tsRelations.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
						this.tsRelations.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblRelations,
            this.cbRelations});
						this.tsRelations.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
						this.tsRelations.Location = new System.Drawing.Point(10, 15);
						this.tsRelations.Name = "tsRelations";
						this.tsRelations.Size = new System.Drawing.Size(339, 25);
						this.tsRelations.TabIndex = 15;
						this.tsRelations.Text = "toolStrip1";
						this.tsRelations.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						this.tsRelations.Resize += new System.EventHandler(this.tsRelations_Resize);
						// 
						// lblRelations
						// 
						this.lblRelations.Name = "lblRelations";
						this.lblRelations.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
						this.lblRelations.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
						this.lblRelations.Size = new System.Drawing.Size(119, 22);
						this.lblRelations.Text = "Vztah mezi vyrobky";
						// 
						// cbRelations
						// 
						this.cbRelations.AutoSize = false;
						this.cbRelations.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
						this.cbRelations.Name = "cbRelations";
						this.cbRelations.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
						this.cbRelations.Size = new System.Drawing.Size(170, 23);
						this.cbRelations.SelectedIndexChanged += new System.EventHandler(this.cbRelations_SelectedIndexChanged);
						// 
						// gpProductsConstraints
						// 
						this.gpProductsConstraints.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.StretchImage;
						this.gpProductsConstraints.BackgroundImageEnabled = false;
						this.gpProductsConstraints.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
						this.gpProductsConstraints.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
						this.gpProductsConstraints.Controls.Add(this.picEditRelations);
						this.gpProductsConstraints.Dock = System.Windows.Forms.DockStyle.Top;
						this.gpProductsConstraints.DoubleBufferedEnabled = true;
						this.gpProductsConstraints.DrawBottomLine = false;
						this.gpProductsConstraints.DrawGradient = true;
						this.gpProductsConstraints.DrawLeftLine = false;
						this.gpProductsConstraints.DrawRightLine = false;
						this.gpProductsConstraints.DrawTopLine = false;
						this.gpProductsConstraints.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.gpProductsConstraints.FrameBottomColor = System.Drawing.Color.Gray;
						this.gpProductsConstraints.FrameLeftColor = System.Drawing.Color.Gray;
						this.gpProductsConstraints.FrameRightColor = System.Drawing.Color.Gray;
						this.gpProductsConstraints.FrameTopColor = System.Drawing.Color.Gray;
						this.gpProductsConstraints.GradientAngle = 0F;
						this.gpProductsConstraints.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
						this.gpProductsConstraints.Image = null;
						this.gpProductsConstraints.ImageXPos = 4;
						this.gpProductsConstraints.ImageYPos = 3;
						this.gpProductsConstraints.InnerMargin = new System.Windows.Forms.Padding(0);
						this.gpProductsConstraints.Location = new System.Drawing.Point(10, 0);
						this.gpProductsConstraints.Name = "gpProductsConstraints";
						this.gpProductsConstraints.Padding = new System.Windows.Forms.Padding(17, 0, 0, 0);
						this.gpProductsConstraints.Resizable = false;
						this.gpProductsConstraints.Size = new System.Drawing.Size(339, 15);
						this.gpProductsConstraints.TabIndex = 12;
						this.gpProductsConstraints.Text = "Vztahy mezi vyrobky";
						this.gpProductsConstraints.TextMargin = new System.Windows.Forms.Padding(0);
						this.gpProductsConstraints.ThemesEnabled = true;
						this.gpProductsConstraints.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
						this.gpProductsConstraints.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						// 
						// pnlPricesContainer
						// 
						this.pnlPricesContainer.Controls.Add(this.dgPriceLists);
						this.pnlPricesContainer.Controls.Add(this.tsPriceLists);
						this.pnlPricesContainer.Controls.Add(this.gpPrices);
						this.pnlPricesContainer.Dock = System.Windows.Forms.DockStyle.Left;
						this.pnlPricesContainer.Location = new System.Drawing.Point(0, 0);
						this.pnlPricesContainer.Name = "pnlPricesContainer";
						this.pnlPricesContainer.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
						this.pnlPricesContainer.Size = new System.Drawing.Size(310, 160);
						this.pnlPricesContainer.TabIndex = 6;
						// 
						// dgPriceLists
						// 
						this.dgPriceLists.AllowUserToAddRows = false;
						this.dgPriceLists.AllowUserToDeleteRows = false;
						this.dgPriceLists.AllowUserToResizeRows = false;
						this.dgPriceLists.BackgroundColor = System.Drawing.Color.White;
						this.dgPriceLists.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.dgPriceLists.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
						this.dgPriceLists.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2,
            this.Column3,
            this.Column4});
						this.dgPriceLists.Dock = System.Windows.Forms.DockStyle.Fill;
						this.dgPriceLists.Location = new System.Drawing.Point(0, 40);
						this.dgPriceLists.Name = "dgPriceLists";
						this.dgPriceLists.ReadOnly = true;
						this.dgPriceLists.RowHeadersVisible = false;
						this.dgPriceLists.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
						this.dgPriceLists.Size = new System.Drawing.Size(300, 120);
						this.dgPriceLists.TabIndex = 13;
						this.dgPriceLists.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						// 
						// Column1
						// 
						this.Column1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
						this.Column1.FillWeight = 50F;
						this.Column1.HeaderText = "PriceListName";
						this.Column1.Name = "Column1";
						this.Column1.ReadOnly = true;
						this.Column1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
						// 
						// Column2
						// 
						this.Column2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
						this.Column2.FillWeight = 25F;
						this.Column2.HeaderText = "Price";
						this.Column2.Name = "Column2";
						this.Column2.ReadOnly = true;
						this.Column2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
						// 
						// Column3
						// 
						this.Column3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
						this.Column3.FillWeight = 25F;
						this.Column3.HeaderText = "Cena s DPH";
						this.Column3.Name = "Column3";
						this.Column3.ReadOnly = true;
						this.Column3.Resizable = System.Windows.Forms.DataGridViewTriState.False;
						// 
						// Column4
						// 
						this.Column4.HeaderText = "Column4";
						this.Column4.Name = "Column4";
						this.Column4.ReadOnly = true;
						this.Column4.Resizable = System.Windows.Forms.DataGridViewTriState.False;
						this.Column4.Width = 20;
						// 
						// tsPriceLists
						// 
						this.tsPriceLists.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
						this.tsPriceLists.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblCurrency,
            this.cbCurrencies});
						this.tsPriceLists.Location = new System.Drawing.Point(0, 15);
						this.tsPriceLists.Name = "tsPriceLists";
						this.tsPriceLists.Size = new System.Drawing.Size(300, 25);
						this.tsPriceLists.TabIndex = 14;
						this.tsPriceLists.Text = "toolStrip1";
						this.tsPriceLists.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						this.tsPriceLists.Resize += new System.EventHandler(this.tsPriceLists_Resize);
						// 
						// lblCurrency
						// 
						this.lblCurrency.Name = "lblCurrency";
						this.lblCurrency.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
						this.lblCurrency.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
						this.lblCurrency.Size = new System.Drawing.Size(99, 22);
						this.lblCurrency.Text = "Ceny pro měnu";
						// 
						// cbCurrencies
						// 
						this.cbCurrencies.AutoSize = false;
						this.cbCurrencies.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
						this.cbCurrencies.Name = "cbCurrencies";
						this.cbCurrencies.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
						this.cbCurrencies.Size = new System.Drawing.Size(140, 23);
						this.cbCurrencies.SelectedIndexChanged += new System.EventHandler(this.cbCurrencies_SelectedIndexChanged);
						// 
						// gpPrices
						// 
						this.gpPrices.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.StretchImage;
						this.gpPrices.BackgroundImageEnabled = false;
						this.gpPrices.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
						this.gpPrices.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
						this.gpPrices.Controls.Add(this.picEditPrices);
						this.gpPrices.Dock = System.Windows.Forms.DockStyle.Top;
						this.gpPrices.DoubleBufferedEnabled = true;
						this.gpPrices.DrawBottomLine = false;
						this.gpPrices.DrawGradient = true;
						this.gpPrices.DrawLeftLine = false;
						this.gpPrices.DrawRightLine = false;
						this.gpPrices.DrawTopLine = false;
						this.gpPrices.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.gpPrices.FrameBottomColor = System.Drawing.Color.Gray;
						this.gpPrices.FrameLeftColor = System.Drawing.Color.Gray;
						this.gpPrices.FrameRightColor = System.Drawing.Color.Gray;
						this.gpPrices.FrameTopColor = System.Drawing.Color.Gray;
						this.gpPrices.GradientAngle = 0F;
						this.gpPrices.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
						this.gpPrices.Image = null;
						this.gpPrices.ImageXPos = 4;
						this.gpPrices.ImageYPos = 3;
						this.gpPrices.InnerMargin = new System.Windows.Forms.Padding(0);
						this.gpPrices.Location = new System.Drawing.Point(0, 0);
						this.gpPrices.Name = "gpPrices";
						this.gpPrices.Padding = new System.Windows.Forms.Padding(17, 0, 0, 0);
						this.gpPrices.Resizable = false;
						this.gpPrices.Size = new System.Drawing.Size(300, 15);
						this.gpPrices.TabIndex = 12;
						this.gpPrices.Text = "Ceny";
						this.gpPrices.TextMargin = new System.Windows.Forms.Padding(0);
						this.gpPrices.ThemesEnabled = true;
						this.gpPrices.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
						this.gpPrices.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						// 
						// pnlProperties
						// 
						this.pnlProperties.Controls.Add(this.panel2);
						this.pnlProperties.Controls.Add(this.pnlPropertiesContainer);
						this.pnlProperties.Dock = System.Windows.Forms.DockStyle.Top;
						this.pnlProperties.Location = new System.Drawing.Point(0, 239);
						this.pnlProperties.MinimumSize = new System.Drawing.Size(0, 15);
						this.pnlProperties.Name = "pnlProperties";
						this.pnlProperties.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
						this.pnlProperties.Size = new System.Drawing.Size(659, 135);
						this.pnlProperties.TabIndex = 5;
						// 
						// panel2
						// 
						this.panel2.Controls.Add(this.leSupportPartialPacking);
						this.panel2.Controls.Add(this.leAllInOnePack);
						this.panel2.Controls.Add(this.leWholePackage);
						this.panel2.Controls.Add(this.leOnePackage);
						this.panel2.Controls.Add(this.leItemsInPackage);
						this.panel2.Controls.Add(this.lePackageMass);
						this.panel2.Controls.Add(this.leMass);
						this.panel2.Controls.Add(this.gpPostage);
						this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
						this.panel2.Location = new System.Drawing.Point(310, 0);
						this.panel2.Name = "panel2";
						this.panel2.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
						this.panel2.Size = new System.Drawing.Size(349, 125);
						this.panel2.TabIndex = 7;
						this.panel2.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						// 
						// leSupportPartialPacking
						// 
						this.leSupportPartialPacking.AcceptsReturn = true;
						this.leSupportPartialPacking.AcceptsTab = true;
						this.leSupportPartialPacking.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.leSupportPartialPacking.BackColor = System.Drawing.Color.White;
						this.leSupportPartialPacking.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.leSupportPartialPacking.ClearButtonVisible = false;
						this.leSupportPartialPacking.ClearOnBack = false;
						this.leSupportPartialPacking.EmptyText = "";
						this.leSupportPartialPacking.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leSupportPartialPacking.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leSupportPartialPacking.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
						this.leSupportPartialPacking.LabelSpacing = 8;
						this.leSupportPartialPacking.LabelText = "Prodej neuplneho baleni";
						this.leSupportPartialPacking.Location = new System.Drawing.Point(153, 108);
						this.leSupportPartialPacking.Name = "leSupportPartialPacking";
						this.leSupportPartialPacking.ReadOnly = true;
						this.leSupportPartialPacking.Size = new System.Drawing.Size(186, 14);
						this.leSupportPartialPacking.TabIndex = 66;
						// 
						// leAllInOnePack
						// 
						this.leAllInOnePack.AcceptsReturn = true;
						this.leAllInOnePack.AcceptsTab = true;
						this.leAllInOnePack.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.leAllInOnePack.BackColor = System.Drawing.Color.White;
						this.leAllInOnePack.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.leAllInOnePack.ClearButtonVisible = false;
						this.leAllInOnePack.ClearOnBack = false;
						this.leAllInOnePack.EmptyText = "";
						this.leAllInOnePack.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leAllInOnePack.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leAllInOnePack.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
						this.leAllInOnePack.LabelSpacing = 8;
						this.leAllInOnePack.LabelText = "Prodej jen v celých baleních";
						this.leAllInOnePack.Location = new System.Drawing.Point(153, 93);
						this.leAllInOnePack.Name = "leAllInOnePack";
						this.leAllInOnePack.ReadOnly = true;
						this.leAllInOnePack.Size = new System.Drawing.Size(186, 14);
						this.leAllInOnePack.TabIndex = 58;
						// 
						// leWholePackage
						// 
						this.leWholePackage.AcceptsReturn = true;
						this.leWholePackage.AcceptsTab = true;
						this.leWholePackage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.leWholePackage.BackColor = System.Drawing.Color.White;
						this.leWholePackage.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.leWholePackage.ClearButtonVisible = false;
						this.leWholePackage.ClearOnBack = false;
						this.leWholePackage.EmptyText = "";
						this.leWholePackage.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leWholePackage.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leWholePackage.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
						this.leWholePackage.LabelSpacing = 8;
						this.leWholePackage.LabelText = "Prodej jen v celých baleních";
						this.leWholePackage.Location = new System.Drawing.Point(153, 78);
						this.leWholePackage.Name = "leWholePackage";
						this.leWholePackage.ReadOnly = true;
						this.leWholePackage.Size = new System.Drawing.Size(186, 14);
						this.leWholePackage.TabIndex = 51;
						// 
						// leOnePackage
						// 
						this.leOnePackage.AcceptsReturn = true;
						this.leOnePackage.AcceptsTab = true;
						this.leOnePackage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.leOnePackage.BackColor = System.Drawing.Color.White;
						this.leOnePackage.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.leOnePackage.ClearButtonVisible = false;
						this.leOnePackage.ClearOnBack = false;
						this.leOnePackage.EmptyText = "";
						this.leOnePackage.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leOnePackage.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leOnePackage.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
						this.leOnePackage.LabelSpacing = 8;
						this.leOnePackage.LabelText = "Vzdy samostatny balik";
						this.leOnePackage.Location = new System.Drawing.Point(153, 63);
						this.leOnePackage.Name = "leOnePackage";
						this.leOnePackage.ReadOnly = true;
						this.leOnePackage.Size = new System.Drawing.Size(186, 14);
						this.leOnePackage.TabIndex = 49;
						// 
						// leItemsInPackage
						// 
						this.leItemsInPackage.AcceptsReturn = true;
						this.leItemsInPackage.AcceptsTab = true;
						this.leItemsInPackage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.leItemsInPackage.BackColor = System.Drawing.Color.White;
						this.leItemsInPackage.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.leItemsInPackage.ClearButtonVisible = false;
						this.leItemsInPackage.ClearOnBack = false;
						this.leItemsInPackage.EmptyText = "";
						this.leItemsInPackage.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leItemsInPackage.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leItemsInPackage.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
						this.leItemsInPackage.LabelSpacing = 8;
						this.leItemsInPackage.LabelText = "Pocet v baleni";
						this.leItemsInPackage.Location = new System.Drawing.Point(153, 48);
						this.leItemsInPackage.Name = "leItemsInPackage";
						this.leItemsInPackage.ReadOnly = true;
						this.leItemsInPackage.Size = new System.Drawing.Size(186, 14);
						this.leItemsInPackage.TabIndex = 47;
						// 
						// lePackageMass
						// 
						this.lePackageMass.AcceptsReturn = true;
						this.lePackageMass.AcceptsTab = true;
						this.lePackageMass.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.lePackageMass.BackColor = System.Drawing.Color.White;
						this.lePackageMass.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.lePackageMass.ClearButtonVisible = false;
						this.lePackageMass.ClearOnBack = false;
						this.lePackageMass.EmptyText = "";
						this.lePackageMass.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.lePackageMass.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.lePackageMass.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
						this.lePackageMass.LabelSpacing = 8;
						this.lePackageMass.LabelText = "Hmotnost baleni";
						this.lePackageMass.Location = new System.Drawing.Point(153, 33);
						this.lePackageMass.Name = "lePackageMass";
						this.lePackageMass.ReadOnly = true;
						this.lePackageMass.Size = new System.Drawing.Size(186, 14);
						this.lePackageMass.TabIndex = 45;
						// 
						// leMass
						// 
						this.leMass.AcceptsReturn = true;
						this.leMass.AcceptsTab = true;
						this.leMass.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.leMass.BackColor = System.Drawing.Color.White;
						this.leMass.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.leMass.ClearButtonVisible = false;
						this.leMass.ClearOnBack = false;
						this.leMass.EmptyText = "";
						this.leMass.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leMass.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leMass.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
						this.leMass.LabelSpacing = 8;
						this.leMass.LabelText = "Hmotnost";
						this.leMass.Location = new System.Drawing.Point(153, 18);
						this.leMass.Name = "leMass";
						this.leMass.ReadOnly = true;
						this.leMass.Size = new System.Drawing.Size(186, 14);
						this.leMass.TabIndex = 43;
						// 
						// gpPostage
						// 
						this.gpPostage.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.StretchImage;
						this.gpPostage.BackgroundImageEnabled = false;
						this.gpPostage.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
						this.gpPostage.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
						this.gpPostage.Controls.Add(this.picEditPost);
						this.gpPostage.Dock = System.Windows.Forms.DockStyle.Top;
						this.gpPostage.DoubleBufferedEnabled = true;
						this.gpPostage.DrawBottomLine = false;
						this.gpPostage.DrawGradient = true;
						this.gpPostage.DrawLeftLine = false;
						this.gpPostage.DrawRightLine = false;
						this.gpPostage.DrawTopLine = false;
						this.gpPostage.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.gpPostage.FrameBottomColor = System.Drawing.Color.Gray;
						this.gpPostage.FrameLeftColor = System.Drawing.Color.Gray;
						this.gpPostage.FrameRightColor = System.Drawing.Color.Gray;
						this.gpPostage.FrameTopColor = System.Drawing.Color.Gray;
						this.gpPostage.GradientAngle = 0F;
						this.gpPostage.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
						this.gpPostage.Image = null;
						this.gpPostage.ImageXPos = 4;
						this.gpPostage.ImageYPos = 3;
						this.gpPostage.InnerMargin = new System.Windows.Forms.Padding(0);
						this.gpPostage.Location = new System.Drawing.Point(10, 0);
						this.gpPostage.Name = "gpPostage";
						this.gpPostage.Padding = new System.Windows.Forms.Padding(17, 0, 0, 0);
						this.gpPostage.Resizable = false;
						this.gpPostage.Size = new System.Drawing.Size(339, 15);
						this.gpPostage.TabIndex = 12;
						this.gpPostage.Text = "Postovne a balne";
						this.gpPostage.TextMargin = new System.Windows.Forms.Padding(0);
						this.gpPostage.ThemesEnabled = true;
						this.gpPostage.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
						this.gpPostage.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						// 
						// pnlPropertiesContainer
						// 
						this.pnlPropertiesContainer.Controls.Add(this.dgvProperties);
						this.pnlPropertiesContainer.Controls.Add(this.label2);
						this.pnlPropertiesContainer.Controls.Add(this.gpProperties);
						this.pnlPropertiesContainer.Dock = System.Windows.Forms.DockStyle.Left;
						this.pnlPropertiesContainer.Location = new System.Drawing.Point(0, 0);
						this.pnlPropertiesContainer.Name = "pnlPropertiesContainer";
						this.pnlPropertiesContainer.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
						this.pnlPropertiesContainer.Size = new System.Drawing.Size(310, 125);
						this.pnlPropertiesContainer.TabIndex = 6;
						// 
						// dgvProperties
						// 
						this.dgvProperties.AllowUserToAddRows = false;
						this.dgvProperties.AllowUserToDeleteRows = false;
						this.dgvProperties.AllowUserToResizeRows = false;
						this.dgvProperties.BackgroundColor = System.Drawing.Color.White;
						this.dgvProperties.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.dgvProperties.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
						this.dgvProperties.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colProperty,
            this.colPropValue});
						this.dgvProperties.Dock = System.Windows.Forms.DockStyle.Fill;
						this.dgvProperties.Location = new System.Drawing.Point(0, 15);
						this.dgvProperties.Name = "dgvProperties";
						this.dgvProperties.ReadOnly = true;
						this.dgvProperties.RowHeadersVisible = false;
						this.dgvProperties.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
						this.dgvProperties.Size = new System.Drawing.Size(300, 110);
						this.dgvProperties.TabIndex = 17;
						this.dgvProperties.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						// 
						// colProperty
						// 
						this.colProperty.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
						this.colProperty.HeaderText = "colPropName";
						this.colProperty.Name = "colProperty";
						this.colProperty.ReadOnly = true;
						this.colProperty.Width = 94;
						// 
						// colPropValue
						// 
						this.colPropValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
						this.colPropValue.HeaderText = "Column5";
						this.colPropValue.Name = "colPropValue";
						this.colPropValue.ReadOnly = true;
						// 
						// label2
						// 
						this.label2.AutoSize = true;
						this.label2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.label2.ForeColor = System.Drawing.SystemColors.GrayText;
						this.label2.Location = new System.Drawing.Point(3, 18);
						this.label2.Name = "label2";
						this.label2.Size = new System.Drawing.Size(214, 13);
						this.label2.TabIndex = 13;
						this.label2.Text = "(Není definována žádná vlastnost výrobku)";
						// 
						// gpProperties
						// 
						this.gpProperties.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.StretchImage;
						this.gpProperties.BackgroundImageEnabled = false;
						this.gpProperties.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
						this.gpProperties.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
						this.gpProperties.Controls.Add(this.picEditProperties);
						this.gpProperties.Dock = System.Windows.Forms.DockStyle.Top;
						this.gpProperties.DoubleBufferedEnabled = true;
						this.gpProperties.DrawBottomLine = false;
						this.gpProperties.DrawGradient = true;
						this.gpProperties.DrawLeftLine = false;
						this.gpProperties.DrawRightLine = false;
						this.gpProperties.DrawTopLine = false;
						this.gpProperties.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.gpProperties.FrameBottomColor = System.Drawing.Color.Gray;
						this.gpProperties.FrameLeftColor = System.Drawing.Color.Gray;
						this.gpProperties.FrameRightColor = System.Drawing.Color.Gray;
						this.gpProperties.FrameTopColor = System.Drawing.Color.Gray;
						this.gpProperties.GradientAngle = 0F;
						this.gpProperties.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
						this.gpProperties.Image = null;
						this.gpProperties.ImageXPos = 4;
						this.gpProperties.ImageYPos = 3;
						this.gpProperties.InnerMargin = new System.Windows.Forms.Padding(0);
						this.gpProperties.Location = new System.Drawing.Point(0, 0);
						this.gpProperties.Name = "gpProperties";
						this.gpProperties.Padding = new System.Windows.Forms.Padding(17, 0, 0, 0);
						this.gpProperties.Resizable = false;
						this.gpProperties.Size = new System.Drawing.Size(300, 15);
						this.gpProperties.TabIndex = 12;
						this.gpProperties.Text = "Vlastnosti";
						this.gpProperties.TextMargin = new System.Windows.Forms.Padding(0);
						this.gpProperties.ThemesEnabled = true;
						this.gpProperties.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
						this.gpProperties.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						// 
						// pnlFirstLine
						// 
						this.pnlFirstLine.Controls.Add(this.pnlKeywords);
						this.pnlFirstLine.Controls.Add(this.pnlParamsContainer);
						this.pnlFirstLine.Dock = System.Windows.Forms.DockStyle.Top;
						this.pnlFirstLine.Location = new System.Drawing.Point(0, 0);
						this.pnlFirstLine.MinimumSize = new System.Drawing.Size(0, 10);
						this.pnlFirstLine.Name = "pnlFirstLine";
						this.pnlFirstLine.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
						this.pnlFirstLine.Size = new System.Drawing.Size(659, 239);
						this.pnlFirstLine.TabIndex = 0;
						// 
						// pnlKeywords
						// 
						this.pnlKeywords.Controls.Add(this.lbCategories);
						this.pnlKeywords.Controls.Add(this.gpCategories);
						this.pnlKeywords.Controls.Add(this.tbFlags);
						this.pnlKeywords.Controls.Add(this.gpFlags);
						this.pnlKeywords.Controls.Add(this.label1);
						this.pnlKeywords.Controls.Add(this.gpKeywords);
						this.pnlKeywords.Controls.Add(this.tbKeywords);
						this.pnlKeywords.Controls.Add(this.lblHSpace);
						this.pnlKeywords.Dock = System.Windows.Forms.DockStyle.Fill;
						this.pnlKeywords.Location = new System.Drawing.Point(310, 0);
						this.pnlKeywords.Name = "pnlKeywords";
						this.pnlKeywords.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
						this.pnlKeywords.Size = new System.Drawing.Size(349, 229);
						this.pnlKeywords.TabIndex = 26;
						// 
						// lbCategories
						// 
						this.lbCategories.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.lbCategories.Dock = System.Windows.Forms.DockStyle.Fill;
						this.lbCategories.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
						this.lbCategories.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.lbCategories.FormattingEnabled = true;
						this.lbCategories.ItemHeight = 16;
						this.lbCategories.Location = new System.Drawing.Point(10, 64);
						this.lbCategories.Name = "lbCategories";
						this.lbCategories.Size = new System.Drawing.Size(339, 114);
						this.lbCategories.TabIndex = 13;
						this.lbCategories.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbCategories_DrawItem);
						this.lbCategories.SizeChanged += new System.EventHandler(this.lbCategories_SizeChanged);
						this.lbCategories.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						this.lbCategories.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lbCategories_MouseMove);
						// 
						// gpCategories
						// 
						this.gpCategories.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.StretchImage;
						this.gpCategories.BackgroundImageEnabled = false;
						this.gpCategories.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
						this.gpCategories.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
						this.gpCategories.Controls.Add(this.picEditCategories);
						this.gpCategories.Dock = System.Windows.Forms.DockStyle.Top;
						this.gpCategories.DoubleBufferedEnabled = true;
						this.gpCategories.DrawBottomLine = false;
						this.gpCategories.DrawGradient = true;
						this.gpCategories.DrawLeftLine = false;
						this.gpCategories.DrawRightLine = false;
						this.gpCategories.DrawTopLine = false;
						this.gpCategories.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.gpCategories.FrameBottomColor = System.Drawing.Color.Gray;
						this.gpCategories.FrameLeftColor = System.Drawing.Color.Gray;
						this.gpCategories.FrameRightColor = System.Drawing.Color.Gray;
						this.gpCategories.FrameTopColor = System.Drawing.Color.Gray;
						this.gpCategories.GradientAngle = 0F;
						this.gpCategories.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
						this.gpCategories.Image = null;
						this.gpCategories.ImageXPos = 4;
						this.gpCategories.ImageYPos = 3;
						this.gpCategories.InnerMargin = new System.Windows.Forms.Padding(0);
						this.gpCategories.Location = new System.Drawing.Point(10, 49);
						this.gpCategories.Name = "gpCategories";
						this.gpCategories.Padding = new System.Windows.Forms.Padding(17, 0, 0, 0);
						this.gpCategories.Resizable = false;
						this.gpCategories.Size = new System.Drawing.Size(339, 15);
						this.gpCategories.TabIndex = 12;
						this.gpCategories.Text = "Zarazeni do kategorii";
						this.gpCategories.TextMargin = new System.Windows.Forms.Padding(0);
						this.gpCategories.ThemesEnabled = true;
						this.gpCategories.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
						this.gpCategories.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						// 
						// tbFlags
						// 
						this.tbFlags.BackColor = System.Drawing.Color.White;
						this.tbFlags.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.tbFlags.Dock = System.Windows.Forms.DockStyle.Top;
						this.tbFlags.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.tbFlags.Location = new System.Drawing.Point(10, 15);
						this.tbFlags.Multiline = true;
						this.tbFlags.Name = "tbFlags";
						this.tbFlags.ReadOnly = true;
						this.tbFlags.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
						this.tbFlags.Size = new System.Drawing.Size(339, 34);
						this.tbFlags.TabIndex = 16;
						this.tbFlags.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						// 
						// gpFlags
						// 
						this.gpFlags.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.StretchImage;
						this.gpFlags.BackgroundImageEnabled = false;
						this.gpFlags.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
						this.gpFlags.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
						this.gpFlags.Controls.Add(this.picEditFlags);
						this.gpFlags.Dock = System.Windows.Forms.DockStyle.Top;
						this.gpFlags.DoubleBufferedEnabled = true;
						this.gpFlags.DrawBottomLine = false;
						this.gpFlags.DrawGradient = true;
						this.gpFlags.DrawLeftLine = false;
						this.gpFlags.DrawRightLine = false;
						this.gpFlags.DrawTopLine = false;
						this.gpFlags.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.gpFlags.FrameBottomColor = System.Drawing.Color.Gray;
						this.gpFlags.FrameLeftColor = System.Drawing.Color.Gray;
						this.gpFlags.FrameRightColor = System.Drawing.Color.Gray;
						this.gpFlags.FrameTopColor = System.Drawing.Color.Gray;
						this.gpFlags.GradientAngle = 0F;
						this.gpFlags.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
						this.gpFlags.Image = null;
						this.gpFlags.ImageXPos = 4;
						this.gpFlags.ImageYPos = 3;
						this.gpFlags.InnerMargin = new System.Windows.Forms.Padding(0);
						this.gpFlags.Location = new System.Drawing.Point(10, 0);
						this.gpFlags.Name = "gpFlags";
						this.gpFlags.Padding = new System.Windows.Forms.Padding(17, 0, 0, 0);
						this.gpFlags.Resizable = false;
						this.gpFlags.Size = new System.Drawing.Size(339, 15);
						this.gpFlags.TabIndex = 14;
						this.gpFlags.Text = "Priznaky";
						this.gpFlags.TextMargin = new System.Windows.Forms.Padding(0);
						this.gpFlags.ThemesEnabled = true;
						this.gpFlags.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
						this.gpFlags.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						// 
						// label1
						// 
						this.label1.BackColor = System.Drawing.Color.Transparent;
						this.label1.Dock = System.Windows.Forms.DockStyle.Bottom;
						this.label1.Location = new System.Drawing.Point(10, 178);
						this.label1.Name = "label1";
						this.label1.Size = new System.Drawing.Size(339, 3);
						this.label1.TabIndex = 19;
						// 
						// gpKeywords
						// 
						this.gpKeywords.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.StretchImage;
						this.gpKeywords.BackgroundImageEnabled = false;
						this.gpKeywords.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
						this.gpKeywords.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
						this.gpKeywords.Controls.Add(this.picEditKeyWords);
						this.gpKeywords.Dock = System.Windows.Forms.DockStyle.Bottom;
						this.gpKeywords.DoubleBufferedEnabled = true;
						this.gpKeywords.DrawBottomLine = false;
						this.gpKeywords.DrawGradient = true;
						this.gpKeywords.DrawLeftLine = false;
						this.gpKeywords.DrawRightLine = false;
						this.gpKeywords.DrawTopLine = false;
						this.gpKeywords.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.gpKeywords.FrameBottomColor = System.Drawing.Color.Gray;
						this.gpKeywords.FrameLeftColor = System.Drawing.Color.Gray;
						this.gpKeywords.FrameRightColor = System.Drawing.Color.Gray;
						this.gpKeywords.FrameTopColor = System.Drawing.Color.Gray;
						this.gpKeywords.GradientAngle = 0F;
						this.gpKeywords.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
						this.gpKeywords.Image = null;
						this.gpKeywords.ImageXPos = 4;
						this.gpKeywords.ImageYPos = 3;
						this.gpKeywords.InnerMargin = new System.Windows.Forms.Padding(0);
						this.gpKeywords.Location = new System.Drawing.Point(10, 181);
						this.gpKeywords.Name = "gpKeywords";
						this.gpKeywords.Padding = new System.Windows.Forms.Padding(17, 0, 0, 0);
						this.gpKeywords.Resizable = false;
						this.gpKeywords.Size = new System.Drawing.Size(339, 15);
						this.gpKeywords.TabIndex = 17;
						this.gpKeywords.Text = "Klíčová slova";
						this.gpKeywords.TextMargin = new System.Windows.Forms.Padding(0);
						this.gpKeywords.ThemesEnabled = true;
						this.gpKeywords.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
						this.gpKeywords.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						// 
						// tbKeywords
						// 
						this.tbKeywords.BackColor = System.Drawing.Color.White;
						this.tbKeywords.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.tbKeywords.Dock = System.Windows.Forms.DockStyle.Bottom;
						this.tbKeywords.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.tbKeywords.Location = new System.Drawing.Point(10, 196);
						this.tbKeywords.Multiline = true;
						this.tbKeywords.Name = "tbKeywords";
						this.tbKeywords.ReadOnly = true;
						this.tbKeywords.Size = new System.Drawing.Size(339, 30);
						this.tbKeywords.TabIndex = 18;
						this.tbKeywords.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						// 
						// lblHSpace
						// 
						this.lblHSpace.BackColor = System.Drawing.Color.Transparent;
						this.lblHSpace.Dock = System.Windows.Forms.DockStyle.Bottom;
						this.lblHSpace.Location = new System.Drawing.Point(10, 226);
						this.lblHSpace.Name = "lblHSpace";
						this.lblHSpace.Size = new System.Drawing.Size(339, 3);
						this.lblHSpace.TabIndex = 15;
						// 
						// pnlParamsContainer
						// 
						this.pnlParamsContainer.Controls.Add(this.btnMoreParameters);
						this.pnlParamsContainer.Controls.Add(this.lePriceAmount);
						this.pnlParamsContainer.Controls.Add(this.leUnitAmount);
						this.pnlParamsContainer.Controls.Add(this.leItemsInStore);
						this.pnlParamsContainer.Controls.Add(this.leVATRate);
						this.pnlParamsContainer.Controls.Add(this.leDeliveryTime);
						this.pnlParamsContainer.Controls.Add(this.leAddedOn);
						this.pnlParamsContainer.Controls.Add(this.leWarranty);
						this.pnlParamsContainer.Controls.Add(this.leKind);
						this.pnlParamsContainer.Controls.Add(this.leType);
						this.pnlParamsContainer.Controls.Add(this.leMernaJednotka);
						this.pnlParamsContainer.Controls.Add(this.leChanedOn);
						this.pnlParamsContainer.Controls.Add(this.leSupplier);
						this.pnlParamsContainer.Controls.Add(this.leManufacturer);
						this.pnlParamsContainer.Controls.Add(this.gpParameters);
						this.pnlParamsContainer.Dock = System.Windows.Forms.DockStyle.Left;
						this.pnlParamsContainer.Location = new System.Drawing.Point(0, 0);
						this.pnlParamsContainer.Name = "pnlParamsContainer";
						this.pnlParamsContainer.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
						this.pnlParamsContainer.Size = new System.Drawing.Size(310, 229);
						this.pnlParamsContainer.TabIndex = 1;
						this.pnlParamsContainer.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						// 
						// btnMoreParameters
						// 
						this.btnMoreParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
						this.btnMoreParameters.BackgroundImage = global::Quaretix.InShop.Designer.Modules.Properties.Resources.arrow_down_8x8;
						this.btnMoreParameters.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
						this.btnMoreParameters.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
						this.btnMoreParameters.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
						this.btnMoreParameters.Location = new System.Drawing.Point(285, 88);
						this.btnMoreParameters.Margin = new System.Windows.Forms.Padding(0);
						this.btnMoreParameters.Name = "btnMoreParameters";
						this.btnMoreParameters.Size = new System.Drawing.Size(16, 16);
						this.btnMoreParameters.TabIndex = 73;
						this.btnMoreParameters.UseVisualStyleBackColor = true;
						this.btnMoreParameters.Click += new System.EventHandler(this.btnMoreParameters_Click);
						// 
						// lePriceAmount
						// 
						this.lePriceAmount.AcceptsReturn = true;
						this.lePriceAmount.AcceptsTab = true;
						this.lePriceAmount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.lePriceAmount.BackColor = System.Drawing.Color.White;
						this.lePriceAmount.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.lePriceAmount.ClearButtonVisible = false;
						this.lePriceAmount.ClearOnBack = false;
						this.lePriceAmount.EmptyText = "";
						this.lePriceAmount.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.lePriceAmount.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.lePriceAmount.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
						this.lePriceAmount.LabelSpacing = 8;
						this.lePriceAmount.LabelText = "Minimalni mnozstvi";
						this.lePriceAmount.Location = new System.Drawing.Point(108, 78);
						this.lePriceAmount.Name = "lePriceAmount";
						this.lePriceAmount.ReadOnly = true;
						this.lePriceAmount.Size = new System.Drawing.Size(192, 14);
						this.lePriceAmount.TabIndex = 55;
						// 
						// leUnitAmount
						// 
						this.leUnitAmount.AcceptsReturn = true;
						this.leUnitAmount.AcceptsTab = true;
						this.leUnitAmount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.leUnitAmount.BackColor = System.Drawing.Color.White;
						this.leUnitAmount.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.leUnitAmount.ClearButtonVisible = false;
						this.leUnitAmount.ClearOnBack = false;
						this.leUnitAmount.EmptyText = "";
						this.leUnitAmount.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leUnitAmount.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leUnitAmount.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
						this.leUnitAmount.LabelSpacing = 8;
						this.leUnitAmount.LabelText = "Jednotka ceny";
						this.leUnitAmount.Location = new System.Drawing.Point(108, 63);
						this.leUnitAmount.Name = "leUnitAmount";
						this.leUnitAmount.ReadOnly = true;
						this.leUnitAmount.Size = new System.Drawing.Size(192, 14);
						this.leUnitAmount.TabIndex = 53;
						// 
						// leItemsInStore
						// 
						this.leItemsInStore.AcceptsReturn = true;
						this.leItemsInStore.AcceptsTab = true;
						this.leItemsInStore.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.leItemsInStore.BackColor = System.Drawing.Color.White;
						this.leItemsInStore.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.leItemsInStore.ClearButtonVisible = false;
						this.leItemsInStore.ClearOnBack = false;
						this.leItemsInStore.EmptyText = "";
						this.leItemsInStore.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leItemsInStore.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leItemsInStore.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
						this.leItemsInStore.LabelSpacing = 8;
						this.leItemsInStore.LabelText = "Pocet MJ na sklade";
						this.leItemsInStore.Location = new System.Drawing.Point(108, 183);
						this.leItemsInStore.Name = "leItemsInStore";
						this.leItemsInStore.ReadOnly = true;
						this.leItemsInStore.Size = new System.Drawing.Size(192, 14);
						this.leItemsInStore.TabIndex = 41;
						// 
						// leVATRate
						// 
						this.leVATRate.AcceptsReturn = true;
						this.leVATRate.AcceptsTab = true;
						this.leVATRate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.leVATRate.BackColor = System.Drawing.Color.White;
						this.leVATRate.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.leVATRate.ClearButtonVisible = false;
						this.leVATRate.ClearOnBack = false;
						this.leVATRate.EmptyText = "";
						this.leVATRate.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leVATRate.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leVATRate.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
						this.leVATRate.LabelSpacing = 8;
						this.leVATRate.LabelText = "Danova sazba";
						this.leVATRate.Location = new System.Drawing.Point(108, 168);
						this.leVATRate.Name = "leVATRate";
						this.leVATRate.ReadOnly = true;
						this.leVATRate.Size = new System.Drawing.Size(192, 14);
						this.leVATRate.TabIndex = 30;
						// 
						// leDeliveryTime
						// 
						this.leDeliveryTime.AcceptsReturn = true;
						this.leDeliveryTime.AcceptsTab = true;
						this.leDeliveryTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.leDeliveryTime.BackColor = System.Drawing.Color.White;
						this.leDeliveryTime.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.leDeliveryTime.ClearButtonVisible = false;
						this.leDeliveryTime.ClearOnBack = false;
						this.leDeliveryTime.EmptyText = "";
						this.leDeliveryTime.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leDeliveryTime.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leDeliveryTime.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
						this.leDeliveryTime.LabelSpacing = 8;
						this.leDeliveryTime.LabelText = "Doba expedice";
						this.leDeliveryTime.Location = new System.Drawing.Point(108, 153);
						this.leDeliveryTime.Name = "leDeliveryTime";
						this.leDeliveryTime.ReadOnly = true;
						this.leDeliveryTime.Size = new System.Drawing.Size(192, 14);
						this.leDeliveryTime.TabIndex = 28;
						// 
						// leAddedOn
						// 
						this.leAddedOn.AcceptsReturn = true;
						this.leAddedOn.AcceptsTab = true;
						this.leAddedOn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.leAddedOn.BackColor = System.Drawing.Color.White;
						this.leAddedOn.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.leAddedOn.ClearButtonVisible = false;
						this.leAddedOn.ClearOnBack = false;
						this.leAddedOn.EmptyText = "";
						this.leAddedOn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leAddedOn.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leAddedOn.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
						this.leAddedOn.LabelSpacing = 8;
						this.leAddedOn.LabelText = "Pridano dne";
						this.leAddedOn.Location = new System.Drawing.Point(108, 138);
						this.leAddedOn.Name = "leAddedOn";
						this.leAddedOn.ReadOnly = true;
						this.leAddedOn.Size = new System.Drawing.Size(192, 14);
						this.leAddedOn.TabIndex = 26;
						// 
						// leWarranty
						// 
						this.leWarranty.AcceptsReturn = true;
						this.leWarranty.AcceptsTab = true;
						this.leWarranty.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.leWarranty.BackColor = System.Drawing.Color.White;
						this.leWarranty.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.leWarranty.ClearButtonVisible = false;
						this.leWarranty.ClearOnBack = false;
						this.leWarranty.EmptyText = "";
						this.leWarranty.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leWarranty.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leWarranty.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
						this.leWarranty.LabelSpacing = 8;
						this.leWarranty.LabelText = "Zaruka";
						this.leWarranty.Location = new System.Drawing.Point(108, 123);
						this.leWarranty.Name = "leWarranty";
						this.leWarranty.ReadOnly = true;
						this.leWarranty.Size = new System.Drawing.Size(192, 14);
						this.leWarranty.TabIndex = 24;
						// 
						// leKind
						// 
						this.leKind.AcceptsReturn = true;
						this.leKind.AcceptsTab = true;
						this.leKind.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.leKind.BackColor = System.Drawing.Color.White;
						this.leKind.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.leKind.ClearButtonVisible = false;
						this.leKind.ClearOnBack = false;
						this.leKind.EmptyText = "";
						this.leKind.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leKind.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leKind.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
						this.leKind.LabelSpacing = 8;
						this.leKind.LabelText = "Druh vyrobku";
						this.leKind.Location = new System.Drawing.Point(-294, -194);
						this.leKind.Name = "leKind";
						this.leKind.ReadOnly = true;
						this.leKind.Size = new System.Drawing.Size(192, 14);
						this.leKind.TabIndex = 22;
						// 
						// leType
						// 
						this.leType.AcceptsReturn = true;
						this.leType.AcceptsTab = true;
						this.leType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.leType.BackColor = System.Drawing.Color.White;
						this.leType.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.leType.ClearButtonVisible = false;
						this.leType.ClearOnBack = false;
						this.leType.EmptyText = "";
						this.leType.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leType.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leType.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
						this.leType.LabelSpacing = 8;
						this.leType.LabelText = "Typ vyrobku";
						this.leType.Location = new System.Drawing.Point(108, 93);
						this.leType.Name = "leType";
						this.leType.ReadOnly = true;
						this.leType.Size = new System.Drawing.Size(192, 14);
						this.leType.TabIndex = 20;
						// 
						// leMernaJednotka
						// 
						this.leMernaJednotka.AcceptsReturn = true;
						this.leMernaJednotka.AcceptsTab = true;
						this.leMernaJednotka.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.leMernaJednotka.BackColor = System.Drawing.Color.White;
						this.leMernaJednotka.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.leMernaJednotka.ClearButtonVisible = false;
						this.leMernaJednotka.ClearOnBack = false;
						this.leMernaJednotka.EmptyText = "";
						this.leMernaJednotka.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leMernaJednotka.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leMernaJednotka.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
						this.leMernaJednotka.LabelSpacing = 8;
						this.leMernaJednotka.LabelText = "Merna jednotka";
						this.leMernaJednotka.Location = new System.Drawing.Point(108, 48);
						this.leMernaJednotka.Name = "leMernaJednotka";
						this.leMernaJednotka.ReadOnly = true;
						this.leMernaJednotka.Size = new System.Drawing.Size(192, 14);
						this.leMernaJednotka.TabIndex = 18;
						// 
						// leChanedOn
						// 
						this.leChanedOn.AcceptsReturn = true;
						this.leChanedOn.AcceptsTab = true;
						this.leChanedOn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.leChanedOn.BackColor = System.Drawing.Color.White;
						this.leChanedOn.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.leChanedOn.ClearButtonVisible = false;
						this.leChanedOn.ClearOnBack = false;
						this.leChanedOn.EmptyText = "";
						this.leChanedOn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leChanedOn.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leChanedOn.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
						this.leChanedOn.LabelSpacing = 8;
						this.leChanedOn.LabelText = "Posledni zmena";
						this.leChanedOn.Location = new System.Drawing.Point(108, 200);
						this.leChanedOn.Name = "leChanedOn";
						this.leChanedOn.ReadOnly = true;
						this.leChanedOn.Size = new System.Drawing.Size(192, 14);
						this.leChanedOn.TabIndex = 69;
						// 
						// leSupplier
						// 
						this.leSupplier.AcceptsReturn = true;
						this.leSupplier.AcceptsTab = true;
						this.leSupplier.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.leSupplier.BackColor = System.Drawing.Color.White;
						this.leSupplier.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.leSupplier.ClearButtonVisible = false;
						this.leSupplier.ClearOnBack = false;
						this.leSupplier.EmptyText = "";
						this.leSupplier.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leSupplier.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leSupplier.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
						this.leSupplier.LabelSpacing = 8;
						this.leSupplier.LabelText = "Dodavatel";
						this.leSupplier.Location = new System.Drawing.Point(108, 33);
						this.leSupplier.Name = "leSupplier";
						this.leSupplier.ReadOnly = true;
						this.leSupplier.Size = new System.Drawing.Size(192, 14);
						this.leSupplier.TabIndex = 16;
						// 
						// leManufacturer
						// 
						this.leManufacturer.AcceptsReturn = true;
						this.leManufacturer.AcceptsTab = true;
						this.leManufacturer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.leManufacturer.BackColor = System.Drawing.Color.White;
						this.leManufacturer.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.leManufacturer.ClearButtonVisible = false;
						this.leManufacturer.ClearOnBack = false;
						this.leManufacturer.EmptyText = "";
						this.leManufacturer.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leManufacturer.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.leManufacturer.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
						this.leManufacturer.LabelSpacing = 8;
						this.leManufacturer.LabelText = "Vyrobce";
						this.leManufacturer.Location = new System.Drawing.Point(108, 18);
						this.leManufacturer.Name = "leManufacturer";
						this.leManufacturer.ReadOnly = true;
						this.leManufacturer.Size = new System.Drawing.Size(192, 14);
						this.leManufacturer.TabIndex = 13;
						// 
						// gpParameters
						// 
						this.gpParameters.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.StretchImage;
						this.gpParameters.BackgroundImageEnabled = false;
						this.gpParameters.ColorGradientEnd = System.Drawing.SystemColors.ControlLightLight;
						this.gpParameters.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
						this.gpParameters.Controls.Add(this.picEditCommonProperties);
						this.gpParameters.Dock = System.Windows.Forms.DockStyle.Top;
						this.gpParameters.DoubleBufferedEnabled = true;
						this.gpParameters.DrawBottomLine = false;
						this.gpParameters.DrawGradient = true;
						this.gpParameters.DrawLeftLine = false;
						this.gpParameters.DrawRightLine = false;
						this.gpParameters.DrawTopLine = false;
						this.gpParameters.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.gpParameters.FrameBottomColor = System.Drawing.Color.Gray;
						this.gpParameters.FrameLeftColor = System.Drawing.Color.Gray;
						this.gpParameters.FrameRightColor = System.Drawing.Color.Gray;
						this.gpParameters.FrameTopColor = System.Drawing.Color.Gray;
						this.gpParameters.GradientAngle = 0F;
						this.gpParameters.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
						this.gpParameters.Image = null;
						this.gpParameters.ImageXPos = 1;
						this.gpParameters.ImageYPos = 0;
						this.gpParameters.InnerMargin = new System.Windows.Forms.Padding(0);
						this.gpParameters.Location = new System.Drawing.Point(0, 0);
						this.gpParameters.Name = "gpParameters";
						this.gpParameters.Padding = new System.Windows.Forms.Padding(17, 0, 0, 0);
						this.gpParameters.Resizable = false;
						this.gpParameters.Size = new System.Drawing.Size(300, 15);
						this.gpParameters.TabIndex = 12;
						this.gpParameters.Text = "Obecne parametry";
						this.gpParameters.TextMargin = new System.Windows.Forms.Padding(0);
						this.gpParameters.ThemesEnabled = true;
						this.gpParameters.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
						this.gpParameters.MouseHover += new System.EventHandler(this.gpParameters_MouseHover);
						// 
						// tbCatalogueNumber
						// 
						this.tbCatalogueNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.tbCatalogueNumber.BackColor = System.Drawing.SystemColors.Window;
						this.tbCatalogueNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.tbCatalogueNumber.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.tbCatalogueNumber.Location = new System.Drawing.Point(60, 35);
						this.tbCatalogueNumber.Multiline = true;
						this.tbCatalogueNumber.Name = "tbCatalogueNumber";
						this.tbCatalogueNumber.ReadOnly = true;
						this.tbCatalogueNumber.Size = new System.Drawing.Size(304, 19);
						this.tbCatalogueNumber.TabIndex = 12;
						// 
						// pbImage
						// 
						this.pbImage.BackColor = System.Drawing.Color.Transparent;
						this.pbImage.Location = new System.Drawing.Point(15, 12);
						this.pbImage.Name = "pbImage";
						this.pbImage.Size = new System.Drawing.Size(39, 33);
						this.pbImage.TabIndex = 4;
						this.pbImage.TabStop = false;
						// 
						// tbProductName
						// 
						this.tbProductName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
						this.tbProductName.BackColor = System.Drawing.SystemColors.Window;
						this.tbProductName.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.tbProductName.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.tbProductName.Location = new System.Drawing.Point(60, 12);
						this.tbProductName.Name = "tbProductName";
						this.tbProductName.ReadOnly = true;
						this.tbProductName.Size = new System.Drawing.Size(621, 20);
						this.tbProductName.TabIndex = 3;
						this.tbProductName.Text = "tbProductName";
						// 
						// ProductFullDetail
						// 
						this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
						this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
						this.BackColor = System.Drawing.Color.White;
						this.Controls.Add(this.avGradientPanel2);
						this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
						this.Name = "ProductFullDetail";
						this.Size = new System.Drawing.Size(694, 840);
						((System.ComponentModel.ISupportInitialize)(this.picEditPictures)).EndInit();
						((System.ComponentModel.ISupportInitialize)(this.picEditLongDescription)).EndInit();
						((System.ComponentModel.ISupportInitialize)(this.picEditDescription)).EndInit();
						((System.ComponentModel.ISupportInitialize)(this.picEditRelations)).EndInit();
						((System.ComponentModel.ISupportInitialize)(this.picEditPrices)).EndInit();
						((System.ComponentModel.ISupportInitialize)(this.picEditPost)).EndInit();
						((System.ComponentModel.ISupportInitialize)(this.picEditProperties)).EndInit();
						((System.ComponentModel.ISupportInitialize)(this.picEditCategories)).EndInit();
						((System.ComponentModel.ISupportInitialize)(this.picEditFlags)).EndInit();
						((System.ComponentModel.ISupportInitialize)(this.picEditKeyWords)).EndInit();
						((System.ComponentModel.ISupportInitialize)(this.picEditCommonProperties)).EndInit();
						this.avGradientPanel2.ResumeLayout(false);
						this.avGradientPanel2.PerformLayout();
						((System.ComponentModel.ISupportInitialize)(this.pbAukro)).EndInit();
						this.pnlClientArea.ResumeLayout(false);
						this.pnlPicture.ResumeLayout(false);
						this.gpPictures.ResumeLayout(false);
						this.pnlDescriptions.ResumeLayout(false);
						this.pnlEnhancedDescription.ResumeLayout(false);
						this.pnlEnhancedDescription.PerformLayout();
						this.gpEnhancedDescription.ResumeLayout(false);
						this.pnlDescription.ResumeLayout(false);
						this.pnlDescription.PerformLayout();
						this.gpDescription.ResumeLayout(false);
						this.pnlPrices.ResumeLayout(false);
						this.panel4.ResumeLayout(false);
						this.panel4.PerformLayout();
						((System.ComponentModel.ISupportInitialize)(this.dgRelations)).EndInit();
						this.tsRelations.ResumeLayout(false);
						this.tsRelations.PerformLayout();
						this.gpProductsConstraints.ResumeLayout(false);
						this.pnlPricesContainer.ResumeLayout(false);
						this.pnlPricesContainer.PerformLayout();
						((System.ComponentModel.ISupportInitialize)(this.dgPriceLists)).EndInit();
						this.tsPriceLists.ResumeLayout(false);
						this.tsPriceLists.PerformLayout();
						this.gpPrices.ResumeLayout(false);
						this.pnlProperties.ResumeLayout(false);
						this.panel2.ResumeLayout(false);
						this.panel2.PerformLayout();
						this.gpPostage.ResumeLayout(false);
						this.pnlPropertiesContainer.ResumeLayout(false);
						this.pnlPropertiesContainer.PerformLayout();
						((System.ComponentModel.ISupportInitialize)(this.dgvProperties)).EndInit();
						this.gpProperties.ResumeLayout(false);
						this.pnlFirstLine.ResumeLayout(false);
						this.pnlKeywords.ResumeLayout(false);
						this.pnlKeywords.PerformLayout();
						this.gpCategories.ResumeLayout(false);
						this.gpFlags.ResumeLayout(false);
						this.gpKeywords.ResumeLayout(false);
						this.pnlParamsContainer.ResumeLayout(false);
						this.pnlParamsContainer.PerformLayout();
						this.gpParameters.ResumeLayout(false);
						((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
						this.ResumeLayout(false);
        }
    }
}
