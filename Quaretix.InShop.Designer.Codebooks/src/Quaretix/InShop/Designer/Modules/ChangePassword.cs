/*
 * A modal dialog for entering a password, with an option to mask it and a flag read through
 * RequestChange. Assigning Infrastructure localizes the labels, restores the masking choice from
 * SQL configuration, and restores the window placement for the current account. The same two
 * settings are written back when the form closes, so Infrastructure must be assigned before the
 * form closes. OK keeps the dialog open while the box is empty or holds only whitespace.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules
{
    public class ChangePassword : Form
    {
        private DesignerInfrastructure _Infrastructure;

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private AVGradientPanel avGradientPanel1;
        private AVThinPanel tpSlimHeader;
        private AVThickPanel tpHeader;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.CheckBox cbHidePassword;
        private System.Windows.Forms.CheckBox chkRequestChange;
        private System.ComponentModel.IContainer components = null;

        public ChangePassword()
            : base()
        {
            InitializeComponent();
            ThemeColorManager.ThemeForm(this);

            // The checkbox starts unchecked, so this leaves the text visible until UpdateGUI sets
            // the stored choice.
            cbHidePassword_CheckedChanged(null, null);
        }


        public DesignerInfrastructure Infrastructure
        {
            get { return _Infrastructure; }
            // UpdateGUI runs before placement is loaded, and a null value skips both the
            // localization and the placement.
            set
            {
                _Infrastructure = value;
                UpdateGUI();

                if (_Infrastructure != null)
                    _Infrastructure.FormPlacementManager.LoadFormPlacement(this, _Infrastructure.BusinessCore.UserSession.IDAccount);
            }
        }


        private void UpdateGUI()
        {
            if (_Infrastructure != null)
            {
                this.Text = Infrastructure.LanguageManager.GetString(206);
                tpHeader.Text = Infrastructure.LanguageManager.GetString(206);
                tpSlimHeader.Text = Infrastructure.LanguageManager.GetString(207);
                lblPassword.Text = Infrastructure.LanguageManager.GetString(208);
                cbHidePassword.Text = Infrastructure.LanguageManager.GetString(209);

                // A missing key defaults to masking. Setting Checked raises CheckedChanged, so
                // UseSystemPasswordChar follows the loaded value.
                if (!Infrastructure.SQLConfig.ValueExists(this.GetSQLConfigSectionName(), "HidePassword"))
                    cbHidePassword.Checked = true;
                else
                    cbHidePassword.Checked = Infrastructure.SQLConfig.ReadBoolean(this.GetSQLConfigSectionName(), "HidePassword");
            }
        }

        private string GetSQLConfigSectionName()
        {
            // Always yields "UsersWithAccess.ChangePassword.Settings", which is shared by the read
            // in UpdateGUI and the write on closing.
            return string.Format("{0}.Settings", "UsersWithAccess.ChangePassword");
        }

        private void ChangePassword_Load(object sender, EventArgs e)
        {

        }

        private void ChangePassword_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saves the masking choice so the next instance restores it through UpdateGUI.
            Infrastructure.SQLConfig.WriteValue(this.GetSQLConfigSectionName(), "HidePassword", cbHidePassword.Checked);

            Infrastructure.FormPlacementManager.SaveFormPlacement(this, Infrastructure.BusinessCore.UserSession.IDAccount);
        }

        public string Password
        {
            // Returns the text as the box holds it, capped at 30 characters by MaxLength.
            get { return tbPassword.Text; }
            set { tbPassword.Text = value; }
        }

        public bool RequestChange
        {
            get { return chkRequestChange.Checked; }
            set { chkRequestChange.Checked = value; }
        }


        private void cbHidePassword_CheckedChanged(object sender, EventArgs e)
        {
            tbPassword.UseSystemPasswordChar = cbHidePassword.Checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Because of Trim, input such as "   " counts as empty.
            if (tbPassword.Text.Trim() == string.Empty)
            {
                StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(210), Infrastructure.LanguageManager.GetString(211), MessageBoxButtons.OK, MessageBoxIcon.Error);
                // btnOK has DialogResult.OK, which would close the form, so resetting it to None
                // keeps the dialog open for another try.
                DialogResult = DialogResult.None;
            }
        }

        private void ChangePassword_Shown(object sender, EventArgs e)
        {
            // Runs on Shown rather than Load, once the form is visible and can take focus.
            tbPassword.Focus();
        }

        private void tbPassword_Leave(object sender, EventArgs e)
        {
            // Trimming happens only when focus leaves the box, so the text is normalized before
            // Password is read.
            tbPassword.Text = tbPassword.Text.Trim();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangePassword));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.avGradientPanel1 = new AVGradientPanel();
            this.cbHidePassword = new System.Windows.Forms.CheckBox();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.tpSlimHeader = new AVThinPanel();
            this.tpHeader = new AVThickPanel();
            this.chkRequestChange = new System.Windows.Forms.CheckBox();
            this.panel1.SuspendLayout();
            this.avGradientPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(3, 178);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(316, 34);
            this.panel1.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(229, 9);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(85, 21);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(139, 9);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(85, 21);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // avGradientPanel1
            // 
            this.avGradientPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.avGradientPanel1.BackgroundImageAlign = ImageAlign.TopLeft;
            this.avGradientPanel1.BackgroundImageEnabled = false;
            this.avGradientPanel1.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
            this.avGradientPanel1.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
            this.avGradientPanel1.Controls.Add(this.chkRequestChange);
            this.avGradientPanel1.Controls.Add(this.cbHidePassword);
            this.avGradientPanel1.Controls.Add(this.tbPassword);
            this.avGradientPanel1.Controls.Add(this.lblPassword);
            this.avGradientPanel1.Controls.Add(this.tpSlimHeader);
            this.avGradientPanel1.Controls.Add(this.tpHeader);
            this.avGradientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.avGradientPanel1.DoubleBufferedEnabled = true;
            this.avGradientPanel1.DrawBottomLine = true;
            this.avGradientPanel1.DrawGradient = true;
            this.avGradientPanel1.DrawLeftLine = true;
            this.avGradientPanel1.DrawRightLine = true;
            this.avGradientPanel1.DrawTopLine = true;
            this.avGradientPanel1.FrameBottomColor = System.Drawing.Color.Gray;
            this.avGradientPanel1.FrameLeftColor = System.Drawing.Color.Gray;
            this.avGradientPanel1.FrameRightColor = System.Drawing.Color.Gray;
            this.avGradientPanel1.FrameTopColor = System.Drawing.Color.Gray;
            this.avGradientPanel1.GradientAngle = 90F;
            this.avGradientPanel1.HorizontalStringAlignment = System.Drawing.StringAlignment.Center;
            this.avGradientPanel1.Image = null;
            this.avGradientPanel1.ImageXPos = 4;
            this.avGradientPanel1.ImageYPos = 3;
            this.avGradientPanel1.InnerMargin = new System.Windows.Forms.Padding(0);
            this.avGradientPanel1.Location = new System.Drawing.Point(3, 3);
            this.avGradientPanel1.Name = "avGradientPanel1";
            this.avGradientPanel1.Resizable = false;
            this.avGradientPanel1.Size = new System.Drawing.Size(316, 175);
            this.avGradientPanel1.TabIndex = 4;
            this.avGradientPanel1.TextMargin = new System.Windows.Forms.Padding(0);
            this.avGradientPanel1.ThemesEnabled = true;
            this.avGradientPanel1.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // cbHidePassword
            // 
            this.cbHidePassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cbHidePassword.BackColor = System.Drawing.Color.Transparent;
            this.cbHidePassword.Location = new System.Drawing.Point(15, 99);
            this.cbHidePassword.Name = "cbHidePassword";
            this.cbHidePassword.Size = new System.Drawing.Size(286, 20);
            this.cbHidePassword.TabIndex = 4;
            this.cbHidePassword.Text = "Skryt heslo";
            this.cbHidePassword.UseVisualStyleBackColor = false;
            this.cbHidePassword.CheckedChanged += new System.EventHandler(this.cbHidePassword_CheckedChanged);
            // 
            // tbPassword
            // 
            this.tbPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPassword.Location = new System.Drawing.Point(15, 72);
            this.tbPassword.MaxLength = 30;
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.Size = new System.Drawing.Size(286, 21);
            this.tbPassword.TabIndex = 3;
            this.tbPassword.Leave += new System.EventHandler(this.tbPassword_Leave);
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.BackColor = System.Drawing.Color.Transparent;
            this.lblPassword.Location = new System.Drawing.Point(15, 57);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(35, 13);
            this.lblPassword.TabIndex = 2;
            this.lblPassword.Text = "label1";
            // 
            // tpSlimHeader
            // 
            this.tpSlimHeader.BackgroundImageAlign = ImageAlign.TopLeft;
            this.tpSlimHeader.BackgroundImageEnabled = false;
            this.tpSlimHeader.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
            this.tpSlimHeader.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
            this.tpSlimHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpSlimHeader.DoubleBufferedEnabled = true;
            this.tpSlimHeader.DrawBottomLine = true;
            this.tpSlimHeader.DrawGradient = true;
            this.tpSlimHeader.DrawLeftLine = true;
            this.tpSlimHeader.DrawRightLine = true;
            this.tpSlimHeader.DrawTopLine = true;
            this.tpSlimHeader.FrameBottomColor = System.Drawing.SystemColors.ControlDarkDark;
            this.tpSlimHeader.FrameLeftColor = System.Drawing.SystemColors.ControlDarkDark;
            this.tpSlimHeader.FrameRightColor = System.Drawing.SystemColors.ControlDarkDark;
            this.tpSlimHeader.FrameTopColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
            this.tpSlimHeader.GradientAngle = 90F;
            this.tpSlimHeader.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
            this.tpSlimHeader.Image = null;
            this.tpSlimHeader.ImageXPos = 4;
            this.tpSlimHeader.ImageYPos = 3;
            this.tpSlimHeader.InnerMargin = new System.Windows.Forms.Padding(0);
            this.tpSlimHeader.Location = new System.Drawing.Point(0, 25);
            this.tpSlimHeader.Name = "tpSlimHeader";
            this.tpSlimHeader.Resizable = false;
            this.tpSlimHeader.Size = new System.Drawing.Size(316, 19);
            this.tpSlimHeader.TabIndex = 1;
            this.tpSlimHeader.Text = "avSlimHeader";
            this.tpSlimHeader.TextMargin = new System.Windows.Forms.Padding(0);
            this.tpSlimHeader.ThemesEnabled = true;
            this.tpSlimHeader.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // tpHeader
            // 
            this.tpHeader.BackColor = System.Drawing.SystemColors.ControlDark;
            this.tpHeader.BackgroundImageAlign = ImageAlign.TopLeft;
            this.tpHeader.BackgroundImageEnabled = false;
            this.tpHeader.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
            this.tpHeader.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
            this.tpHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpHeader.DoubleBufferedEnabled = true;
            this.tpHeader.DrawBottomLine = true;
            this.tpHeader.DrawGradient = false;
            this.tpHeader.DrawLeftLine = true;
            this.tpHeader.DrawRightLine = true;
            this.tpHeader.DrawTopLine = true;
            this.tpHeader.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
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
            this.tpHeader.Size = new System.Drawing.Size(316, 25);
            this.tpHeader.TabIndex = 0;
            this.tpHeader.Text = "tpHeader";
            this.tpHeader.TextMargin = new System.Windows.Forms.Padding(0);
            this.tpHeader.ThemesEnabled = true;
            this.tpHeader.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // chkRequestChange
            // 
            this.chkRequestChange.AutoSize = true;
            this.chkRequestChange.BackColor = System.Drawing.Color.Transparent;
            this.chkRequestChange.Location = new System.Drawing.Point(15, 125);
            this.chkRequestChange.Name = "chkRequestChange";
            this.chkRequestChange.Size = new System.Drawing.Size(206, 17);
            this.chkRequestChange.TabIndex = 5;
            this.chkRequestChange.Text = "Vynutit změnu hesla (po 1. přihlášení)";
            this.chkRequestChange.UseVisualStyleBackColor = false;
            // 
            // ChangePassword
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(322, 215);
            this.Controls.Add(this.avGradientPanel1);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(2800, 1500);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(280, 200);
            this.Name = "ChangePassword";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "ChangePassword";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ChangePassword_FormClosing);
            this.Load += new System.EventHandler(this.ChangePassword_Load);
            this.Shown += new System.EventHandler(this.ChangePassword_Shown);
            this.panel1.ResumeLayout(false);
            this.avGradientPanel1.ResumeLayout(false);
            this.avGradientPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
