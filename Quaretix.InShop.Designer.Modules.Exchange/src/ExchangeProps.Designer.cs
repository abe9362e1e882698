namespace Quaretix.InShop.Designer.Modules.Exchange
{
	partial class ExchangeProps
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.button1 = new System.Windows.Forms.Button();
			this.btnRun = new System.Windows.Forms.Button();
			backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
			this.gpClientArea = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
			this.chkEncryption = new System.Windows.Forms.CheckBox();
			this.urlLink = new System.Windows.Forms.LinkLabel();
			this.lblShopAddress = new System.Windows.Forms.Label();
			this.chbShowPreview = new System.Windows.Forms.CheckBox();
			this.chbSendMail = new System.Windows.Forms.CheckBox();
			this.chkOverwriteServerSetting = new System.Windows.Forms.CheckBox();
			this.chkIgnoreConflicts = new System.Windows.Forms.CheckBox();
			this.chbExchRewriteAllOnServer = new System.Windows.Forms.CheckBox();
			this.gbExchDataRange = new System.Windows.Forms.GroupBox();
			this.dtFrom = new Quaretix.InShop.Designer.GUI.Components.AVDateTimePicker();
			this.rbExchSelected = new System.Windows.Forms.RadioButton();
			this.rbExchChangeData = new System.Windows.Forms.RadioButton();
			this.rbExchAllData = new System.Windows.Forms.RadioButton();
			this.cbExchCheckCusts = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.chbExchCatCountStore = new System.Windows.Forms.CheckBox();
			this.chbContinueOnFilesFTPError = new System.Windows.Forms.CheckBox();
			this.chbExchFiles = new System.Windows.Forms.CheckBox();
			this.cblExchAgends = new System.Windows.Forms.CheckedListBox();
			this.cbExchType = new System.Windows.Forms.ComboBox();
			this.lblExchType = new System.Windows.Forms.Label();
			this.tpDesc = new Quaretix.InShop.Designer.GUI.Components.AVThinPanel();
			this.tpHeader = new Quaretix.InShop.Designer.GUI.Components.AVThickPanel();
			this.label2 = new System.Windows.Forms.Label();
			this.chbExchRewriteAllOnClient = new System.Windows.Forms.CheckBox();
			this.pnlAddresses = new System.Windows.Forms.Panel();
			this.btnCancelAddresses = new System.Windows.Forms.Button();
			this.btnSaveAddresses = new System.Windows.Forms.Button();
			this.lblEmailAddressesCaption = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
			this.leRecipientAddress = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
			this.leSenderAddress = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
			this.warningPanel1 = new Quaretix.InShop.Designer.GUI.Components.WarningPanel();
			this.gpClientArea.SuspendLayout();
			this.gbExchDataRange.SuspendLayout();
			this.pnlAddresses.SuspendLayout();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button1.Location = new System.Drawing.Point(529, 485);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 9;
			this.button1.Text = "Storno";
			this.button1.UseVisualStyleBackColor = true;
			// 
			// btnRun
			// 
			this.btnRun.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnRun.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnRun.Location = new System.Drawing.Point(448, 485);
			this.btnRun.Name = "btnRun";
			this.btnRun.Size = new System.Drawing.Size(75, 23);
			this.btnRun.TabIndex = 8;
			this.btnRun.Text = "Spustit";
			this.btnRun.UseVisualStyleBackColor = true;
			this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
			// 
			// backgroundWorker1
			// 
			this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
			this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);

			this.gpClientArea.BackColor = System.Drawing.SystemColors.Control;
			this.gpClientArea.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.imageNoAlign;
			this.gpClientArea.BackgroundImageEnabled = false;
			this.gpClientArea.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
			this.gpClientArea.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
			this.gpClientArea.Controls.Add(this.chkEncryption);
			this.gpClientArea.Controls.Add(this.urlLink);
			this.gpClientArea.Controls.Add(this.lblShopAddress);
			this.gpClientArea.Controls.Add(this.chbShowPreview);
			this.gpClientArea.Controls.Add(this.chbSendMail);
			this.gpClientArea.Controls.Add(this.chkOverwriteServerSetting);
			this.gpClientArea.Controls.Add(this.chkIgnoreConflicts);
			this.gpClientArea.Controls.Add(this.chbExchRewriteAllOnServer);
			this.gpClientArea.Controls.Add(this.gbExchDataRange);
			this.gpClientArea.Controls.Add(this.cbExchCheckCusts);
			this.gpClientArea.Controls.Add(this.label6);
			this.gpClientArea.Controls.Add(this.chbExchCatCountStore);
			this.gpClientArea.Controls.Add(this.chbContinueOnFilesFTPError);
			this.gpClientArea.Controls.Add(this.chbExchFiles);
			this.gpClientArea.Controls.Add(this.cblExchAgends);
			this.gpClientArea.Controls.Add(this.cbExchType);
			this.gpClientArea.Controls.Add(this.lblExchType);
			this.gpClientArea.Controls.Add(this.tpDesc);
			this.gpClientArea.Controls.Add(this.tpHeader);
			this.gpClientArea.Controls.Add(this.label2);
			this.gpClientArea.Controls.Add(this.chbExchRewriteAllOnClient);
			this.gpClientArea.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gpClientArea.DoubleBufferedEnabled = true;
			this.gpClientArea.DrawBottomLine = true;
			this.gpClientArea.DrawGradient = true;
			this.gpClientArea.DrawLeftLine = true;
			this.gpClientArea.DrawRightLine = true;
			this.gpClientArea.DrawTopLine = false;
			this.gpClientArea.FrameBottomColor = System.Drawing.Color.Gray;
			this.gpClientArea.FrameLeftColor = System.Drawing.Color.Gray;
			this.gpClientArea.FrameRightColor = System.Drawing.Color.Gray;
			this.gpClientArea.FrameTopColor = System.Drawing.Color.Gray;
			this.gpClientArea.GradientAngle = 90F;
			this.gpClientArea.HorizontalStringAlignment = System.Drawing.StringAlignment.Center;
			this.gpClientArea.Image = null;
			this.gpClientArea.ImageXPos = 9;
			this.gpClientArea.ImageYPos = 18;
			this.gpClientArea.InnerMargin = new System.Windows.Forms.Padding(0);
			this.gpClientArea.Location = new System.Drawing.Point(7, 46);
			this.gpClientArea.Name = "gpClientArea";
			this.gpClientArea.Resizable = false;
			this.gpClientArea.Size = new System.Drawing.Size(597, 430);
			this.gpClientArea.TabIndex = 63;
			this.gpClientArea.TextMargin = new System.Windows.Forms.Padding(0);
			this.gpClientArea.ThemesEnabled = true;
			this.gpClientArea.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			// 
			// chkEncryption
			// 
			this.chkEncryption.AutoSize = true;
			this.chkEncryption.Checked = true;
			this.chkEncryption.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkEncryption.Location = new System.Drawing.Point(16, 405);
			this.chkEncryption.Name = "chkEncryption";
			this.chkEncryption.Size = new System.Drawing.Size(159, 17);
			this.chkEncryption.TabIndex = 77;
			this.chkEncryption.Text = "Šifrovat v XML osobní údaje";
			this.chkEncryption.UseVisualStyleBackColor = true;
			this.chkEncryption.CheckedChanged += new System.EventHandler(this.chkEncryption_CheckedChanged);
			// 
			// urlLink
			// 
			this.urlLink.AutoSize = true;
			this.urlLink.Location = new System.Drawing.Point(120, 55);
			this.urlLink.Name = "urlLink";
			this.urlLink.Size = new System.Drawing.Size(80, 13);
			this.urlLink.TabIndex = 76;
			this.urlLink.TabStop = true;
			this.urlLink.Text = "www.webstore.example";
			this.urlLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.urlLink_LinkClicked);
			// 
			// lblShopAddress
			// 
			this.lblShopAddress.AutoSize = true;
			this.lblShopAddress.BackColor = System.Drawing.Color.Transparent;
			this.lblShopAddress.Location = new System.Drawing.Point(12, 55);
			this.lblShopAddress.Name = "lblShopAddress";
			this.lblShopAddress.Size = new System.Drawing.Size(91, 13);
			this.lblShopAddress.TabIndex = 75;
			this.lblShopAddress.Text = "Adresa prodejny:";
			// 
			// chbShowPreview
			// 
			this.chbShowPreview.AutoSize = true;
			this.chbShowPreview.Checked = true;
			this.chbShowPreview.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbShowPreview.Enabled = false;
			this.chbShowPreview.Location = new System.Drawing.Point(35, 382);
			this.chbShowPreview.Name = "chbShowPreview";
			this.chbShowPreview.Size = new System.Drawing.Size(174, 17);
			this.chbShowPreview.TabIndex = 74;
			this.chbShowPreview.Text = "Před odesláním zobrazit náhled";
			this.chbShowPreview.UseVisualStyleBackColor = true;
			// 
			// chbSendMail
			// 
			this.chbSendMail.AutoSize = true;
			this.chbSendMail.Enabled = false;
			this.chbSendMail.Location = new System.Drawing.Point(15, 359);
			this.chbSendMail.Name = "chbSendMail";
			this.chbSendMail.Size = new System.Drawing.Size(159, 17);
			this.chbSendMail.TabIndex = 73;
			this.chbSendMail.Text = "Odeslat zprávu o novinkách";
			this.chbSendMail.UseVisualStyleBackColor = true;
			this.chbSendMail.CheckedChanged += new System.EventHandler(this.chbSendMail_CheckedChanged);
			// 
			// chkOverwriteServerSetting
			// 
			this.chkOverwriteServerSetting.AutoSize = true;
			this.chkOverwriteServerSetting.BackColor = System.Drawing.Color.Transparent;
			this.chkOverwriteServerSetting.Location = new System.Drawing.Point(296, 288);
			this.chkOverwriteServerSetting.Name = "chkOverwriteServerSetting";
			this.chkOverwriteServerSetting.Size = new System.Drawing.Size(279, 17);
			this.chkOverwriteServerSetting.TabIndex = 6;
			this.chkOverwriteServerSetting.Text = "Přepsat nastavení/konfiguraci provedené na serveru";
			this.chkOverwriteServerSetting.UseVisualStyleBackColor = false;
			this.chkOverwriteServerSetting.Visible = false;
			// 
			// chkIgnoreConflicts
			// 
			this.chkIgnoreConflicts.AutoSize = true;
			this.chkIgnoreConflicts.BackColor = System.Drawing.Color.Transparent;
			this.chkIgnoreConflicts.Location = new System.Drawing.Point(296, 267);
			this.chkIgnoreConflicts.Name = "chkIgnoreConflicts";
			this.chkIgnoreConflicts.Size = new System.Drawing.Size(248, 17);
			this.chkIgnoreConflicts.TabIndex = 6;
			this.chkIgnoreConflicts.Text = "Ignorovat konfliktní změny produktů a přepsat";
			this.chkIgnoreConflicts.UseVisualStyleBackColor = false;
			this.chkIgnoreConflicts.Visible = false;
			// 
			// chbExchRewriteAllOnServer
			// 
			this.chbExchRewriteAllOnServer.AutoSize = true;
			this.chbExchRewriteAllOnServer.Location = new System.Drawing.Point(296, 247);
			this.chbExchRewriteAllOnServer.Name = "chbExchRewriteAllOnServer";
			this.chbExchRewriteAllOnServer.Size = new System.Drawing.Size(291, 17);
			this.chbExchRewriteAllOnServer.TabIndex = 6;
			this.chbExchRewriteAllOnServer.Text = "Přepsat vše na serveru (odstranit nadbytečné objekty)";
			this.chbExchRewriteAllOnServer.UseVisualStyleBackColor = true;
			// 
			// gbExchDataRange
			// 
			this.gbExchDataRange.BackColor = System.Drawing.Color.Transparent;
			this.gbExchDataRange.Controls.Add(this.dtFrom);
			this.gbExchDataRange.Controls.Add(this.rbExchSelected);
			this.gbExchDataRange.Controls.Add(this.rbExchChangeData);
			this.gbExchDataRange.Controls.Add(this.rbExchAllData);
			this.gbExchDataRange.Location = new System.Drawing.Point(296, 149);
			this.gbExchDataRange.Name = "gbExchDataRange";
			this.gbExchDataRange.Size = new System.Drawing.Size(256, 92);
			this.gbExchDataRange.TabIndex = 3;
			this.gbExchDataRange.TabStop = false;
			this.gbExchDataRange.Text = "Rozsah dat";
			// 
			// dtFrom
			// 
			this.dtFrom.CustomFormat = "dd.MM.yyyy HH:mm";
			this.dtFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtFrom.Location = new System.Drawing.Point(78, 62);
			this.dtFrom.Name = "dtFrom";
			this.dtFrom.Size = new System.Drawing.Size(155, 21);
			this.dtFrom.TabIndex = 4;
			this.dtFrom.Visible = false;
			// 
			// rbExchSelected
			// 
			this.rbExchSelected.AutoSize = true;
			this.rbExchSelected.Location = new System.Drawing.Point(10, 66);
			this.rbExchSelected.Name = "rbExchSelected";
			this.rbExchSelected.Size = new System.Drawing.Size(68, 17);
			this.rbExchSelected.TabIndex = 2;
			this.rbExchSelected.Text = "Od data:";
			this.rbExchSelected.UseVisualStyleBackColor = true;
			this.rbExchSelected.Visible = false;
			// 
			// rbExchChangeData
			// 
			this.rbExchChangeData.AutoSize = true;
			this.rbExchChangeData.Checked = true;
			this.rbExchChangeData.Location = new System.Drawing.Point(10, 20);
			this.rbExchChangeData.Name = "rbExchChangeData";
			this.rbExchChangeData.Size = new System.Drawing.Size(88, 17);
			this.rbExchChangeData.TabIndex = 1;
			this.rbExchChangeData.TabStop = true;
			this.rbExchChangeData.Text = "Pouze změny";
			this.rbExchChangeData.UseVisualStyleBackColor = true;
			this.rbExchChangeData.CheckedChanged += rbExchChangeData_CheckedChanged;
			// 
			// rbExchAllData
			// 
			this.rbExchAllData.AutoSize = true;
			this.rbExchAllData.Location = new System.Drawing.Point(10, 43);
			this.rbExchAllData.Name = "rbExchAllData";
			this.rbExchAllData.Size = new System.Drawing.Size(42, 17);
			this.rbExchAllData.TabIndex = 0;
			this.rbExchAllData.Text = "Vše";
			this.rbExchAllData.UseVisualStyleBackColor = true;
			this.rbExchAllData.CheckedChanged += rbExchChangeData_CheckedChanged;
			// 
			// cbExchCheckCusts
			// 
			this.cbExchCheckCusts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbExchCheckCusts.FormattingEnabled = true;
			this.cbExchCheckCusts.Items.AddRange(new object[] {
            "Přepsat daty ze serveru",
            "Ponechat původní",
            "Vyžádat potvrzení"});
			this.cbExchCheckCusts.Location = new System.Drawing.Point(286, 353);
			this.cbExchCheckCusts.Name = "cbExchCheckCusts";
			this.cbExchCheckCusts.Size = new System.Drawing.Size(194, 21);
			this.cbExchCheckCusts.TabIndex = 7;
			this.cbExchCheckCusts.Visible = false;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.BackColor = System.Drawing.Color.Transparent;
			this.label6.Location = new System.Drawing.Point(283, 337);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(246, 13);
			this.label6.TabIndex = 72;
			this.label6.Text = "Při importu již existujících zákazníků a objednávek ";
			this.label6.Visible = false;
			// 
			// chbExchCatCountStore
			// 
			this.chbExchCatCountStore.AutoSize = true;
			this.chbExchCatCountStore.BackColor = System.Drawing.Color.Transparent;
			this.chbExchCatCountStore.Location = new System.Drawing.Point(15, 333);
			this.chbExchCatCountStore.Name = "chbExchCatCountStore";
			this.chbExchCatCountStore.Size = new System.Drawing.Size(230, 17);
			this.chbExchCatCountStore.TabIndex = 5;
			this.chbExchCatCountStore.Text = "Aktualizovat stav skladu podle objednávek";
			this.chbExchCatCountStore.UseVisualStyleBackColor = false;
			// 
			// chbContinueOnFilesFTPError
			// 
			this.chbContinueOnFilesFTPError.AutoSize = true;
			this.chbContinueOnFilesFTPError.BackColor = System.Drawing.Color.Transparent;
			this.chbContinueOnFilesFTPError.Location = new System.Drawing.Point(35, 310);
			this.chbContinueOnFilesFTPError.Name = "chbContinueOnFilesFTPError";
			this.chbContinueOnFilesFTPError.Size = new System.Drawing.Size(148, 17);
			this.chbContinueOnFilesFTPError.TabIndex = 4;
			this.chbContinueOnFilesFTPError.Text = "Pokračovat při chybě FTP";
			this.chbContinueOnFilesFTPError.UseVisualStyleBackColor = false;
			// 
			// chbExchFiles
			// 
			this.chbExchFiles.AutoSize = true;
			this.chbExchFiles.BackColor = System.Drawing.Color.Transparent;
			this.chbExchFiles.Location = new System.Drawing.Point(15, 288);
			this.chbExchFiles.Name = "chbExchFiles";
			this.chbExchFiles.Size = new System.Drawing.Size(163, 17);
			this.chbExchFiles.TabIndex = 4;
			this.chbExchFiles.Text = "Aktualizovat včetně souborů";
			this.chbExchFiles.UseVisualStyleBackColor = false;
			// 
			// cblExchAgends
			// 
			this.cblExchAgends.FormattingEnabled = true;
			this.cblExchAgends.Items.AddRange(new object[] {
            "Katalog",
            "Zákazníci",
            "Objednávky",
			"Nastavení (Globální nastavení, marketing)",
			"Konfigurace webové části",
            "Vzhled serverové části"});
			this.cblExchAgends.Location = new System.Drawing.Point(15, 149);
			this.cblExchAgends.Name = "cblExchAgends";
			this.cblExchAgends.Size = new System.Drawing.Size(254, 132);
			this.cblExchAgends.TabIndex = 2;
			this.cblExchAgends.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.cblExchAgends_ItemCheck);
			this.cblExchAgends.SelectedIndexChanged += new System.EventHandler(this.cblExchAgends_SelectedIndexChanged);
			// 
			// cbExchType
			// 
			this.cbExchType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbExchType.FormattingEnabled = true;
			this.cbExchType.Items.AddRange(new object[] {
            "Synchronizace dat",
            "Stažení dat ze serveru",
            "Export dat na server"});
			this.cbExchType.Location = new System.Drawing.Point(15, 99);
			this.cbExchType.Name = "cbExchType";
			this.cbExchType.Size = new System.Drawing.Size(287, 21);
			this.cbExchType.TabIndex = 1;
			this.cbExchType.SelectedIndexChanged += new System.EventHandler(this.cbExchType_SelectedIndexChanged);
			// 
			// lblExchType
			// 
			this.lblExchType.AutoSize = true;
			this.lblExchType.BackColor = System.Drawing.Color.Transparent;
			this.lblExchType.Location = new System.Drawing.Point(12, 82);
			this.lblExchType.Name = "lblExchType";
			this.lblExchType.Size = new System.Drawing.Size(142, 13);
			this.lblExchType.TabIndex = 65;
			this.lblExchType.Text = "Vyberte typ datove vymeny";
			// 
			// tpDesc
			// 
			this.tpDesc.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.imageNoAlign;
			this.tpDesc.BackgroundImageEnabled = false;
			this.tpDesc.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
			this.tpDesc.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
			this.tpDesc.DoubleBufferedEnabled = true;
			this.tpDesc.DrawBottomLine = true;
			this.tpDesc.DrawGradient = true;
			this.tpDesc.DrawLeftLine = false;
			this.tpDesc.DrawRightLine = false;
			this.tpDesc.DrawTopLine = true;
			this.tpDesc.FrameBottomColor = System.Drawing.SystemColors.ControlDarkDark;
			this.tpDesc.FrameLeftColor = System.Drawing.SystemColors.ControlDarkDark;
			this.tpDesc.FrameRightColor = System.Drawing.SystemColors.ControlDarkDark;
			this.tpDesc.FrameTopColor = System.Drawing.Color.FromArgb(212, 208, 200);
			this.tpDesc.GradientAngle = 90F;
			this.tpDesc.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.tpDesc.Image = null;
			this.tpDesc.ImageXPos = 4;
			this.tpDesc.ImageYPos = 3;
			this.tpDesc.InnerMargin = new System.Windows.Forms.Padding(0);
			this.tpDesc.Location = new System.Drawing.Point(1, 25);
			this.tpDesc.Name = "tpDesc";
			this.tpDesc.Resizable = false;
			this.tpDesc.Size = new System.Drawing.Size(528, 19);
			this.tpDesc.TabIndex = 64;
			this.tpDesc.Text = " Nastavte parametry přenosu dat. Datovou výměnu spustíte tlačítkem Spustit.";
			this.tpDesc.TextMargin = new System.Windows.Forms.Padding(0);
			this.tpDesc.ThemesEnabled = true;
			this.tpDesc.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			// 
			// tpHeader
			// 
			this.tpHeader.BackColor = System.Drawing.SystemColors.ControlDark;
			this.tpHeader.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.imageNoAlign;
			this.tpHeader.BackgroundImageEnabled = false;
			this.tpHeader.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
			this.tpHeader.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
			this.tpHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.tpHeader.DoubleBufferedEnabled = true;
			this.tpHeader.DrawBottomLine = true;
			this.tpHeader.DrawGradient = false;
			this.tpHeader.DrawLeftLine = true;
			this.tpHeader.DrawRightLine = true;
			this.tpHeader.DrawTopLine = true;
			this.tpHeader.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.tpHeader.ForeColor = System.Drawing.Color.White;
			this.tpHeader.FrameBottomColor = System.Drawing.Color.Gray;
			this.tpHeader.FrameLeftColor = System.Drawing.Color.Gray;
			this.tpHeader.FrameRightColor = System.Drawing.Color.Gray;
			this.tpHeader.FrameTopColor = System.Drawing.Color.Gray;
			this.tpHeader.GradientAngle = 90F;
			this.tpHeader.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.tpHeader.Image = null;
			this.tpHeader.ImageXPos = 4;
			this.tpHeader.ImageYPos = 3;
			this.tpHeader.InnerMargin = new System.Windows.Forms.Padding(0);
			this.tpHeader.Location = new System.Drawing.Point(0, 0);
			this.tpHeader.Name = "tpHeader";
			this.tpHeader.Resizable = false;
			this.tpHeader.Size = new System.Drawing.Size(597, 25);
			this.tpHeader.TabIndex = 63;
			this.tpHeader.Text = "Nastavení datové výměny";
			this.tpHeader.TextMargin = new System.Windows.Forms.Padding(0);
			this.tpHeader.ThemesEnabled = true;
			this.tpHeader.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Location = new System.Drawing.Point(12, 133);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(44, 13);
			this.label2.TabIndex = 68;
			this.label2.Text = "Agenda";
			// 
			// chbExchRewriteAllOnClient
			// 
			this.chbExchRewriteAllOnClient.AutoSize = true;
			this.chbExchRewriteAllOnClient.BackColor = System.Drawing.Color.Transparent;
			this.chbExchRewriteAllOnClient.Location = new System.Drawing.Point(296, 247);
			this.chbExchRewriteAllOnClient.Name = "chbExchRewriteAllOnClient";
			this.chbExchRewriteAllOnClient.Size = new System.Drawing.Size(209, 17);
			this.chbExchRewriteAllOnClient.TabIndex = 6;
			this.chbExchRewriteAllOnClient.Text = "Přepsat vše v Quaretix inShop Manageru";
			this.chbExchRewriteAllOnClient.UseVisualStyleBackColor = false;
			this.chbExchRewriteAllOnClient.Visible = false;
			// 
			// pnlAddresses
			// 
			this.pnlAddresses.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlAddresses.Controls.Add(this.btnCancelAddresses);
			this.pnlAddresses.Controls.Add(this.btnSaveAddresses);
			this.pnlAddresses.Controls.Add(this.lblEmailAddressesCaption);
			this.pnlAddresses.Controls.Add(this.leRecipientAddress);
			this.pnlAddresses.Controls.Add(this.leSenderAddress);
			this.pnlAddresses.Location = new System.Drawing.Point(8, 460);
			this.pnlAddresses.Name = "pnlAddresses";
			this.pnlAddresses.Size = new System.Drawing.Size(378, 220);
			this.pnlAddresses.TabIndex = 77;
			this.pnlAddresses.Visible = false;
			this.pnlAddresses.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(pnlAddresses_MouseDoubleClick);
			// 
			// btnCancelAddresses
			// 
			this.btnCancelAddresses.Location = new System.Drawing.Point(282, 180);
			this.btnCancelAddresses.Name = "btnCancelAddresses";
			this.btnCancelAddresses.Size = new System.Drawing.Size(75, 23);
			this.btnCancelAddresses.TabIndex = 3;
			this.btnCancelAddresses.Text = "Zrušit";
			this.btnCancelAddresses.UseVisualStyleBackColor = true;
			this.btnCancelAddresses.Click += new System.EventHandler(this.btnCancelAddresses_Click);
			// 
			// btnSaveAddresses
			// 
			this.btnSaveAddresses.Location = new System.Drawing.Point(186, 180);
			this.btnSaveAddresses.Name = "btnSaveAddresses";
			this.btnSaveAddresses.Size = new System.Drawing.Size(75, 23);
			this.btnSaveAddresses.TabIndex = 2;
			this.btnSaveAddresses.Text = "Uložit";
			this.btnSaveAddresses.UseVisualStyleBackColor = true;
			this.btnSaveAddresses.Click += new System.EventHandler(this.btnSaveAddresses_Click);
			// 
			// lblEmailAddressesCaption
			// 
			this.lblEmailAddressesCaption.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblEmailAddressesCaption.GradientEndColor = System.Drawing.Color.White;
			this.lblEmailAddressesCaption.GradientHeight = 1;
			this.lblEmailAddressesCaption.GradientLength = 80;
			this.lblEmailAddressesCaption.GradientStartColor = System.Drawing.Color.DimGray;
			this.lblEmailAddressesCaption.LineStartLeft = 0;
			this.lblEmailAddressesCaption.LineStartTop = 14;
			this.lblEmailAddressesCaption.Location = new System.Drawing.Point(19, 20);
			this.lblEmailAddressesCaption.Name = "lblEmailAddressesCaption";
			this.lblEmailAddressesCaption.Size = new System.Drawing.Size(182, 15);
			this.lblEmailAddressesCaption.TabIndex = 3;
			this.lblEmailAddressesCaption.Text = "Zadejte své emailové adresy";
			// 
			// leRecipientAddress
			// 
			this.leRecipientAddress.AcceptsReturn = true;
			this.leRecipientAddress.AcceptsTab = true;
			this.leRecipientAddress.ClearButtonVisible = false;
			this.leRecipientAddress.ClearOnBack = false;
			this.leRecipientAddress.EmptyText = "";
			this.leRecipientAddress.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.leRecipientAddress.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Top;
			this.leRecipientAddress.LabelSpacing = 3;
			this.leRecipientAddress.LabelText = "Adresa příjemce zpráv";
			this.leRecipientAddress.Location = new System.Drawing.Point(44, 128);
			this.leRecipientAddress.Name = "leRecipientAddress";
			this.leRecipientAddress.Size = new System.Drawing.Size(190, 21);
			this.leRecipientAddress.TabIndex = 1;
			// 
			// leSenderAddress
			// 
			this.leSenderAddress.AcceptsReturn = true;
			this.leSenderAddress.AcceptsTab = true;
			this.leSenderAddress.ClearButtonVisible = false;
			this.leSenderAddress.ClearOnBack = false;
			this.leSenderAddress.EmptyText = "";
			this.leSenderAddress.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.leSenderAddress.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Top;
			this.leSenderAddress.LabelSpacing = 3;
			this.leSenderAddress.LabelText = "Adresa odesilatele zpráv";
			this.leSenderAddress.Location = new System.Drawing.Point(44, 69);
			this.leSenderAddress.Name = "leSenderAddress";
			this.leSenderAddress.Size = new System.Drawing.Size(190, 21);
			this.leSenderAddress.TabIndex = 0;
			// 
			// warningPanel1
			// 
			this.warningPanel1.ArrowsLayout = Quaretix.InShop.Designer.GUI.Components.ArrowsLayout.Vertical;
			this.warningPanel1.AutoChange = false;
			this.warningPanel1.AutoHide = true;
			this.warningPanel1.BackgroundColorEnd = System.Drawing.Color.PaleGoldenrod;
			this.warningPanel1.BackgroundColorStart = System.Drawing.SystemColors.Info;
			this.warningPanel1.CanClose = false;
			this.warningPanel1.CloseLastEnabled = true;
			this.warningPanel1.CounterVisible = true;
			this.warningPanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.warningPanel1.FrameColor = System.Drawing.Color.Silver;
			this.warningPanel1.H1Color = System.Drawing.Color.Black;
			this.warningPanel1.H1Size = 14F;
			this.warningPanel1.IconSize = Quaretix.InShop.Designer.GUI.Components.IconSize.smallIcon;
			this.warningPanel1.Location = new System.Drawing.Point(7, 7);
			this.warningPanel1.Name = "warningPanel1";
			this.warningPanel1.Owner = this;
			this.warningPanel1.Padding = new System.Windows.Forms.Padding(2);
			this.warningPanel1.Period = 300;
			this.warningPanel1.SelectedIndex = -1;
			this.warningPanel1.Size = new System.Drawing.Size(597, 39);
			this.warningPanel1.SoundForAnnouncementEnabled = false;
			this.warningPanel1.SoundForInfoEnabled = false;
			this.warningPanel1.SoundForLightWarningEnabled = false;
			this.warningPanel1.SoundForOfferEnabled = false;
			this.warningPanel1.SoundsEnabled = false;
			this.warningPanel1.Style = Quaretix.InShop.Designer.GUI.Components.WarningPanelStyle.Info;
			this.warningPanel1.TabIndex = 77;
			this.warningPanel1.TextColor = System.Drawing.SystemColors.InfoText;
			this.warningPanel1.TextStyle = System.Drawing.FontStyle.Regular;
			this.warningPanel1.TopMargin = 7;
			this.warningPanel1.OnActionButtonClick += new System.EventHandler<Quaretix.InShop.Designer.GUI.Components.WarningButtonEventArgs>(this.warningPanel1_OnActionButtonClick);

			// 
			// ExchangeProps
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(611, 516);
			this.Controls.Add(this.pnlAddresses);
			this.Controls.Add(this.gpClientArea);
			this.Controls.Add(this.warningPanel1);
			this.Controls.Add(this.btnRun);
			this.Controls.Add(this.button1);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "ExchangeProps";
			this.Padding = new System.Windows.Forms.Padding(7, 7, 7, 40);
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Nastavení datové výměny";
			this.TopMost = true;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExchangeProps_FormClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ExchangeProps_FormClosed);
			this.Shown += new System.EventHandler(this.ExchangeProps_Shown);
			this.gpClientArea.ResumeLayout(false);
			this.gpClientArea.PerformLayout();
			this.gbExchDataRange.ResumeLayout(false);
			this.gbExchDataRange.PerformLayout();
			this.pnlAddresses.ResumeLayout(false);
			this.pnlAddresses.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
		private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpClientArea;
		private Quaretix.InShop.Designer.GUI.Components.AVThickPanel tpHeader;
		private System.Windows.Forms.CheckBox chbExchRewriteAllOnClient;
		private System.Windows.Forms.CheckBox chbExchRewriteAllOnServer;
		private System.Windows.Forms.GroupBox gbExchDataRange;
		private System.Windows.Forms.RadioButton rbExchChangeData;
		private System.Windows.Forms.RadioButton rbExchAllData;
		private System.Windows.Forms.ComboBox cbExchCheckCusts;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.CheckBox chbExchCatCountStore;
		private System.Windows.Forms.CheckBox chbExchFiles;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckedListBox cblExchAgends;
		private System.Windows.Forms.ComboBox cbExchType;
		private System.Windows.Forms.Label lblExchType;
		private Quaretix.InShop.Designer.GUI.Components.AVThinPanel tpDesc;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button btnRun;
		private System.Windows.Forms.CheckBox chbShowPreview;
		private System.Windows.Forms.CheckBox chbSendMail;
		private System.Windows.Forms.RadioButton rbExchSelected;
		private Quaretix.InShop.Designer.GUI.Components.AVDateTimePicker dtFrom;
		private System.Windows.Forms.LinkLabel urlLink;
		private System.Windows.Forms.Label lblShopAddress;
		private System.ComponentModel.BackgroundWorker backgroundWorker1;
		private System.Windows.Forms.Panel pnlAddresses;
		private System.Windows.Forms.Button btnCancelAddresses;
		private System.Windows.Forms.Button btnSaveAddresses;
		private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel lblEmailAddressesCaption;
		private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leRecipientAddress;
		private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leSenderAddress;
		private Quaretix.InShop.Designer.GUI.Components.WarningPanel warningPanel1;
		private System.Windows.Forms.CheckBox chkEncryption;
		private System.Windows.Forms.CheckBox chkIgnoreConflicts;
		private System.Windows.Forms.CheckBox chkOverwriteServerSetting;
		private System.Windows.Forms.CheckBox chbContinueOnFilesFTPError;
	}
}
