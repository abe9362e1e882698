namespace Quaretix.InShop.Designer.Modules.Exchange
{
    partial class ModuleControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pnlClientArea = new Quaretix.InShop.Designer.GUI.Components.DoubleBufferedPanel();
            this.pnlLastExchange = new Quaretix.InShop.Designer.GUI.Components.DoubleBufferedPanel();
            this.pnlLastExchangeStatus = new Quaretix.InShop.Designer.GUI.Components.DoubleBufferedPanel();
            this.btnProtocol = new System.Windows.Forms.Button();
            this.lblLastExchangeStatus = new System.Windows.Forms.Label();
            this.pbLastExchangeStatus = new System.Windows.Forms.PictureBox();
            this.pnlSpacer = new Quaretix.InShop.Designer.GUI.Components.DoubleBufferedPanel();
            this.pnlTransferProgress = new Quaretix.InShop.Designer.GUI.Components.DoubleBufferedPanel();
            this.btnCancelSync = new System.Windows.Forms.Button();
            this.pbProgress = new System.Windows.Forms.ProgressBar();
            this.lblExchangeState = new System.Windows.Forms.Label();
            this.pnlOffLineExchange = new Quaretix.InShop.Designer.GUI.Components.DoubleBufferedPanel();
            this.button1 = new System.Windows.Forms.Button();
            this.pnlOnLineExchange = new Quaretix.InShop.Designer.GUI.Components.DoubleBufferedPanel();
            this.btnStartOnLineExchange = new System.Windows.Forms.Button();
            this.lblOnLineExchangeStopWatch = new System.Windows.Forms.Label();
            this.lblOnLineExhangeStopWatchInfo = new System.Windows.Forms.Label();
            this.pnlDescription = new Quaretix.InShop.Designer.GUI.Components.DoubleBufferedPanel();
            this.lblStatus = new System.Windows.Forms.Label();
            this.pbImage = new System.Windows.Forms.PictureBox();
            this.tpSlimMain = new Quaretix.InShop.Designer.GUI.Components.AVThinPanel();
            this.tpMain = new Quaretix.InShop.Designer.GUI.Components.AVThickPanel();
            this.tmStopWatch = new System.Windows.Forms.Timer(this.components);
            this.lblLicenceInformation = new System.Windows.Forms.Label();
            this.btnRestart = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pnlClientArea.SuspendLayout();
            this.pnlLastExchange.SuspendLayout();
            this.pnlLastExchangeStatus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLastExchangeStatus)).BeginInit();
            this.pnlTransferProgress.SuspendLayout();
            this.pnlOffLineExchange.SuspendLayout();
            this.pnlOnLineExchange.SuspendLayout();
            this.pnlDescription.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(1);
            this.panel1.Size = new System.Drawing.Size(773, 473);
            this.panel1.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.Controls.Add(this.pnlClientArea);
            this.panel2.Controls.Add(this.tpSlimMain);
            this.panel2.Controls.Add(this.tpMain);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(1, 1);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(771, 471);
            this.panel2.TabIndex = 0;
            // 
            // pnlClientArea
            // 
            this.pnlClientArea.Controls.Add(this.pnlLastExchange);
            this.pnlClientArea.Controls.Add(this.pnlSpacer);
            this.pnlClientArea.Controls.Add(this.pnlTransferProgress);
            this.pnlClientArea.Controls.Add(this.pnlOffLineExchange);
            this.pnlClientArea.Controls.Add(this.pnlOnLineExchange);
            this.pnlClientArea.Controls.Add(this.pnlDescription);
            this.pnlClientArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlClientArea.Location = new System.Drawing.Point(0, 44);
            this.pnlClientArea.Name = "pnlClientArea";
            this.pnlClientArea.Padding = new System.Windows.Forms.Padding(10);
            this.pnlClientArea.Size = new System.Drawing.Size(771, 427);
            this.pnlClientArea.TabIndex = 2;
            this.pnlClientArea.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlClientArea_Paint);
            // 
            // pnlLastExchange
            // 
            this.pnlLastExchange.BackColor = System.Drawing.Color.Transparent;
            this.pnlLastExchange.Controls.Add(this.pnlLastExchangeStatus);
            this.pnlLastExchange.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlLastExchange.Location = new System.Drawing.Point(10, 261);
            this.pnlLastExchange.Name = "pnlLastExchange";
            this.pnlLastExchange.Size = new System.Drawing.Size(751, 156);
            this.pnlLastExchange.TabIndex = 9;
            // 
            // pnlLastExchangeStatus
            // 
            this.pnlLastExchangeStatus.BackColor = System.Drawing.Color.Transparent;
            this.pnlLastExchangeStatus.Controls.Add(this.btnProtocol);
            this.pnlLastExchangeStatus.Controls.Add(this.lblLastExchangeStatus);
            this.pnlLastExchangeStatus.Controls.Add(this.pbLastExchangeStatus);
            this.pnlLastExchangeStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlLastExchangeStatus.Location = new System.Drawing.Point(0, 0);
            this.pnlLastExchangeStatus.Name = "pnlLastExchangeStatus";
            this.pnlLastExchangeStatus.Size = new System.Drawing.Size(751, 32);
            this.pnlLastExchangeStatus.TabIndex = 8;
            this.pnlLastExchangeStatus.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlDescription_Paint);
            // 
            // btnProtocol
            // 
            this.btnProtocol.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnProtocol.Location = new System.Drawing.Point(630, 3);
            this.btnProtocol.Name = "btnProtocol";
            this.btnProtocol.Size = new System.Drawing.Size(118, 21);
            this.btnProtocol.TabIndex = 9;
            this.btnProtocol.Text = "Přenosový protokol";
            this.btnProtocol.UseVisualStyleBackColor = true;
            this.btnProtocol.Click += new System.EventHandler(this.btnShowProtocol_Click);
            // 
            // lblLastExchangeStatus
            // 
            this.lblLastExchangeStatus.BackColor = System.Drawing.Color.Transparent;
            this.lblLastExchangeStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLastExchangeStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblLastExchangeStatus.Location = new System.Drawing.Point(32, 0);
            this.lblLastExchangeStatus.Name = "lblLastExchangeStatus";
            this.lblLastExchangeStatus.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.lblLastExchangeStatus.Size = new System.Drawing.Size(719, 32);
            this.lblLastExchangeStatus.TabIndex = 3;
            this.lblLastExchangeStatus.Text = "lblTabDesc";
            this.lblLastExchangeStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbLastExchangeStatus
            // 
            this.pbLastExchangeStatus.BackColor = System.Drawing.Color.Transparent;
            this.pbLastExchangeStatus.Dock = System.Windows.Forms.DockStyle.Left;
            this.pbLastExchangeStatus.Location = new System.Drawing.Point(0, 0);
            this.pbLastExchangeStatus.Name = "pbLastExchangeStatus";
            this.pbLastExchangeStatus.Size = new System.Drawing.Size(32, 32);
            this.pbLastExchangeStatus.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbLastExchangeStatus.TabIndex = 2;
            this.pbLastExchangeStatus.TabStop = false;
            // 
            // pnlSpacer
            // 
            this.pnlSpacer.BackColor = System.Drawing.Color.Transparent;
            this.pnlSpacer.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSpacer.Location = new System.Drawing.Point(10, 237);
            this.pnlSpacer.Name = "pnlSpacer";
            this.pnlSpacer.Size = new System.Drawing.Size(751, 24);
            this.pnlSpacer.TabIndex = 7;
            // 
            // pnlTransferProgress
            // 
            this.pnlTransferProgress.BackColor = System.Drawing.Color.Transparent;
            this.pnlTransferProgress.Controls.Add(this.btnCancelSync);
            this.pnlTransferProgress.Controls.Add(this.pbProgress);
            this.pnlTransferProgress.Controls.Add(this.lblExchangeState);
            this.pnlTransferProgress.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTransferProgress.Location = new System.Drawing.Point(10, 182);
            this.pnlTransferProgress.Name = "pnlTransferProgress";
            this.pnlTransferProgress.Size = new System.Drawing.Size(751, 55);
            this.pnlTransferProgress.TabIndex = 10;
            // 
            // btnCancelSync
            // 
            this.btnCancelSync.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancelSync.Location = new System.Drawing.Point(630, 30);
            this.btnCancelSync.Name = "btnCancelSync";
            this.btnCancelSync.Size = new System.Drawing.Size(118, 21);
            this.btnCancelSync.TabIndex = 3;
            this.btnCancelSync.Text = "Přerušit";
            this.btnCancelSync.UseVisualStyleBackColor = true;
            this.btnCancelSync.Click += new System.EventHandler(this.btnCancelSync_Click);
            // 
            // pbProgress
            // 
            this.pbProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.pbProgress.Location = new System.Drawing.Point(12, 31);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new System.Drawing.Size(610, 18);
            this.pbProgress.TabIndex = 2;
            // 
            // lblExchangeState
            // 
            this.lblExchangeState.AutoSize = true;
            this.lblExchangeState.Location = new System.Drawing.Point(12, 15);
            this.lblExchangeState.Name = "lblExchangeState";
            this.lblExchangeState.Size = new System.Drawing.Size(89, 13);
            this.lblExchangeState.TabIndex = 1;
            this.lblExchangeState.Text = "Stav výměny dat";
            // 
            // pnlOffLineExchange
            // 
            this.pnlOffLineExchange.BackColor = System.Drawing.Color.Transparent;
            this.pnlOffLineExchange.Controls.Add(this.button1);
            this.pnlOffLineExchange.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlOffLineExchange.Location = new System.Drawing.Point(10, 127);
            this.pnlOffLineExchange.Name = "pnlOffLineExchange";
            this.pnlOffLineExchange.Size = new System.Drawing.Size(751, 55);
            this.pnlOffLineExchange.TabIndex = 6;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(9, 9);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(230, 21);
            this.button1.TabIndex = 2;
            this.button1.Text = "Okamžitě spustit výměnu dat";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.btnStartOnLineExchange_Click);
            // 
            // pnlOnLineExchange
            // 
            this.pnlOnLineExchange.BackColor = System.Drawing.Color.Transparent;
            this.pnlOnLineExchange.Controls.Add(this.btnRestart);
            this.pnlOnLineExchange.Controls.Add(this.lblLicenceInformation);
            this.pnlOnLineExchange.Controls.Add(this.btnStartOnLineExchange);
            this.pnlOnLineExchange.Controls.Add(this.lblOnLineExchangeStopWatch);
            this.pnlOnLineExchange.Controls.Add(this.lblOnLineExhangeStopWatchInfo);
            this.pnlOnLineExchange.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlOnLineExchange.Location = new System.Drawing.Point(10, 42);
            this.pnlOnLineExchange.Name = "pnlOnLineExchange";
            this.pnlOnLineExchange.Size = new System.Drawing.Size(751, 85);
            this.pnlOnLineExchange.TabIndex = 5;
            // 
            // btnStartOnLineExchange
            // 
            this.btnStartOnLineExchange.Location = new System.Drawing.Point(246, 12);
            this.btnStartOnLineExchange.Name = "btnStartOnLineExchange";
            this.btnStartOnLineExchange.Size = new System.Drawing.Size(220, 21);
            this.btnStartOnLineExchange.TabIndex = 2;
            this.btnStartOnLineExchange.Text = "Okamžitě spustit výměnu dat";
            this.btnStartOnLineExchange.UseVisualStyleBackColor = true;
            this.btnStartOnLineExchange.Click += new System.EventHandler(this.btnStartOnLineExchange_Click);
            // 
            // lblOnLineExchangeStopWatch
            // 
            this.lblOnLineExchangeStopWatch.AutoSize = true;
            this.lblOnLineExchangeStopWatch.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblOnLineExchangeStopWatch.Location = new System.Drawing.Point(177, 15);
            this.lblOnLineExchangeStopWatch.Name = "lblOnLineExchangeStopWatch";
            this.lblOnLineExchangeStopWatch.Size = new System.Drawing.Size(47, 13);
            this.lblOnLineExchangeStopWatch.TabIndex = 1;
            this.lblOnLineExchangeStopWatch.Text = "0m 30s";
            // 
            // lblOnLineExhangeStopWatchInfo
            // 
            this.lblOnLineExhangeStopWatchInfo.AutoSize = true;
            this.lblOnLineExhangeStopWatchInfo.Location = new System.Drawing.Point(12, 15);
            this.lblOnLineExhangeStopWatchInfo.Name = "lblOnLineExhangeStopWatchInfo";
            this.lblOnLineExhangeStopWatchInfo.Size = new System.Drawing.Size(152, 13);
            this.lblOnLineExhangeStopWatchInfo.TabIndex = 0;
            this.lblOnLineExhangeStopWatchInfo.Text = "Další výměna dat proběhne za";
            // 
            // pnlDescription
            // 
            this.pnlDescription.BackColor = System.Drawing.Color.Transparent;
            this.pnlDescription.Controls.Add(this.lblStatus);
            this.pnlDescription.Controls.Add(this.pbImage);
            this.pnlDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlDescription.Location = new System.Drawing.Point(10, 10);
            this.pnlDescription.Name = "pnlDescription";
            this.pnlDescription.Size = new System.Drawing.Size(751, 32);
            this.pnlDescription.TabIndex = 4;
            this.pnlDescription.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlDescription_Paint);
            // 
            // lblStatus
            // 
            this.lblStatus.BackColor = System.Drawing.Color.Transparent;
            this.lblStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblStatus.Location = new System.Drawing.Point(32, 0);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.lblStatus.Size = new System.Drawing.Size(719, 32);
            this.lblStatus.TabIndex = 3;
            this.lblStatus.Text = "lblTabDesc";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbImage
            // 
            this.pbImage.BackColor = System.Drawing.Color.Transparent;
            this.pbImage.Dock = System.Windows.Forms.DockStyle.Left;
            this.pbImage.Location = new System.Drawing.Point(0, 0);
            this.pbImage.Name = "pbImage";
            this.pbImage.Size = new System.Drawing.Size(32, 32);
            this.pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbImage.TabIndex = 2;
            this.pbImage.TabStop = false;
            // 
            // tpSlimMain
            // 
            this.tpSlimMain.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
            this.tpSlimMain.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
            this.tpSlimMain.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpSlimMain.DoubleBufferedEnabled = true;
            this.tpSlimMain.DrawBottomLine = true;
            this.tpSlimMain.DrawGradient = true;
            this.tpSlimMain.DrawLeftLine = false;
            this.tpSlimMain.DrawRightLine = false;
            this.tpSlimMain.DrawTopLine = true;
            this.tpSlimMain.FrameBottomColor = System.Drawing.SystemColors.ControlDarkDark;
            this.tpSlimMain.FrameLeftColor = System.Drawing.SystemColors.ControlDarkDark;
            this.tpSlimMain.FrameRightColor = System.Drawing.SystemColors.ControlDarkDark;
            this.tpSlimMain.FrameTopColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
            this.tpSlimMain.GradientAngle = 90F;
            this.tpSlimMain.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
            this.tpSlimMain.Image = null;
            this.tpSlimMain.ImageXPos = 4;
            this.tpSlimMain.ImageYPos = 3;
            this.tpSlimMain.Location = new System.Drawing.Point(0, 25);
            this.tpSlimMain.Name = "tpSlimMain";
            this.tpSlimMain.Size = new System.Drawing.Size(771, 19);
            this.tpSlimMain.TabIndex = 3;
            this.tpSlimMain.Text = "avThinPanel1";
            this.tpSlimMain.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // tpMain
            // 
            this.tpMain.BackColor = System.Drawing.SystemColors.ControlDark;
            this.tpMain.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
            this.tpMain.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
            this.tpMain.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpMain.DoubleBufferedEnabled = true;
            this.tpMain.DrawBottomLine = true;
            this.tpMain.DrawGradient = false;
            this.tpMain.DrawLeftLine = false;
            this.tpMain.DrawRightLine = false;
            this.tpMain.DrawTopLine = false;
            this.tpMain.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.tpMain.ForeColor = System.Drawing.Color.White;
            this.tpMain.FrameBottomColor = System.Drawing.Color.Gray;
            this.tpMain.FrameLeftColor = System.Drawing.Color.Gray;
            this.tpMain.FrameRightColor = System.Drawing.Color.Gray;
            this.tpMain.FrameTopColor = System.Drawing.Color.Gray;
            this.tpMain.GradientAngle = 90F;
            this.tpMain.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
            this.tpMain.Image = null;
            this.tpMain.ImageXPos = 4;
            this.tpMain.ImageYPos = 3;
            this.tpMain.Location = new System.Drawing.Point(0, 0);
            this.tpMain.Name = "tpMain";
            this.tpMain.Size = new System.Drawing.Size(771, 25);
            this.tpMain.TabIndex = 0;
            this.tpMain.Text = "avThickPanel1";
            this.tpMain.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // tmStopWatch
            // 
            this.tmStopWatch.Interval = 1000;
            this.tmStopWatch.Tick += new System.EventHandler(this.tmStopWatch_Tick);
            // 
            // lblLicenceInformation
            // 
            this.lblLicenceInformation.AutoSize = true;
            this.lblLicenceInformation.BackColor = System.Drawing.Color.LightYellow;
            this.lblLicenceInformation.Location = new System.Drawing.Point(12, 36);
            this.lblLicenceInformation.Name = "lblLicenceInformation";
            this.lblLicenceInformation.Size = new System.Drawing.Size(342, 39);
            this.lblLicenceInformation.TabIndex = 3;
            this.lblLicenceInformation.Text = "Nelze provest datovou vymenu. \r\nVase soucasne nastaveni obchodu nesplnuje licencni podminky. \r\nVice informaci ziskate v menu Licence > Zkontrolovat licencni omezeni.";
            this.lblLicenceInformation.Visible = false;
            // 
            // btnRestart
            // 
            this.btnRestart.Location = new System.Drawing.Point(472, 12);
            this.btnRestart.Name = "btnRestart";
            this.btnRestart.Size = new System.Drawing.Size(88, 21);
            this.btnRestart.TabIndex = 4;
            this.btnRestart.Text = "restart";
            this.btnRestart.UseVisualStyleBackColor = true;
            this.btnRestart.Click += new System.EventHandler(this.btnRestart_Click);
            // 
            // ModuleControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Name = "ModuleControl";
            this.Size = new System.Drawing.Size(773, 473);
            this.Resize += new System.EventHandler(this.ModuleControl_Resize);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.pnlClientArea.ResumeLayout(false);
            this.pnlLastExchange.ResumeLayout(false);
            this.pnlLastExchangeStatus.ResumeLayout(false);
            this.pnlLastExchangeStatus.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLastExchangeStatus)).EndInit();
            this.pnlTransferProgress.ResumeLayout(false);
            this.pnlTransferProgress.PerformLayout();
            this.pnlOffLineExchange.ResumeLayout(false);
            this.pnlOnLineExchange.ResumeLayout(false);
            this.pnlOnLineExchange.PerformLayout();
            this.pnlDescription.ResumeLayout(false);
            this.pnlDescription.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private Quaretix.InShop.Designer.GUI.Components.DoubleBufferedPanel pnlClientArea;
        private Quaretix.InShop.Designer.GUI.Components.AVThickPanel tpMain;
        private System.Windows.Forms.PictureBox pbImage;
        private System.Windows.Forms.Label lblStatus;
        private Quaretix.InShop.Designer.GUI.Components.DoubleBufferedPanel pnlDescription;
        private Quaretix.InShop.Designer.GUI.Components.AVThinPanel tpSlimMain;
        private Quaretix.InShop.Designer.GUI.Components.DoubleBufferedPanel pnlOnLineExchange;
        private System.Windows.Forms.Button btnStartOnLineExchange;
        private System.Windows.Forms.Label lblOnLineExchangeStopWatch;
        private System.Windows.Forms.Label lblOnLineExhangeStopWatchInfo;
        private Quaretix.InShop.Designer.GUI.Components.DoubleBufferedPanel pnlLastExchangeStatus;
        private System.Windows.Forms.Label lblLastExchangeStatus;
        private System.Windows.Forms.PictureBox pbLastExchangeStatus;
        private Quaretix.InShop.Designer.GUI.Components.DoubleBufferedPanel pnlSpacer;
        private Quaretix.InShop.Designer.GUI.Components.DoubleBufferedPanel pnlOffLineExchange;
        private System.Windows.Forms.Button button1;
        private Quaretix.InShop.Designer.GUI.Components.DoubleBufferedPanel pnlLastExchange;
        private System.Windows.Forms.Timer tmStopWatch;
        private Quaretix.InShop.Designer.GUI.Components.DoubleBufferedPanel pnlTransferProgress;
        private System.Windows.Forms.ProgressBar pbProgress;
        private System.Windows.Forms.Label lblExchangeState;
        private System.Windows.Forms.Button btnCancelSync;
        private System.Windows.Forms.Button btnProtocol;
        private System.Windows.Forms.Label lblLicenceInformation;
        private System.Windows.Forms.Button btnRestart;
    }
}
