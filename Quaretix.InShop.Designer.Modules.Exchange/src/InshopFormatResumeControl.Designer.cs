using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    public class InshopFormatResumeControl : UserControl
    {
        private System.Windows.Forms.Panel panelInshopFormat;
        private System.Windows.Forms.Label lblDataListsNames;
        private System.Windows.Forms.Label lblMainCodebooksNames;
        private System.Windows.Forms.Label lblDataLists;
        private System.Windows.Forms.Label lblMainCodebooks;
        private System.Windows.Forms.Label lblValidInshopFormat;
        private System.Windows.Forms.PictureBox pbMainCodebooksWarning;
        private System.Windows.Forms.Label lblMissingMainCodebooks;

        public string FileName { get; set; }
        public bool IsValidInshopFormat { get; set; }
        public List<DatasetInXML> MainCodebooks { get; set; }
        public List<DatasetInXML> CatalogDataLists { get; set; }

        private System.ComponentModel.IContainer components = null;
        public InshopFormatResumeControl()
        {
            InitializeComponent();
        }

        public void ShowResume(string fileName, bool isValidInshopFormat, List<DatasetInXML> mainCodebooks, List<DatasetInXML> catalogDataLists)
        {
            FileName = Path.GetFileName(fileName);
            IsValidInshopFormat = isValidInshopFormat;
            MainCodebooks = mainCodebooks;
            CatalogDataLists = catalogDataLists;

            lblMissingMainCodebooks.Visible = false;
            pbMainCodebooksWarning.Visible = false;
            lblMainCodebooks.Visible = isValidInshopFormat;
            lblMainCodebooksNames.Visible = isValidInshopFormat;
            lblDataLists.Visible = isValidInshopFormat;
            lblDataListsNames.Visible = isValidInshopFormat;

            int padding = 10;
            int currTop = 0;

            if (isValidInshopFormat)
            {
                string text =  getText("msgFileIsValidInshopFormat");
                lblValidInshopFormat.Text = string.Format(text, FileName);

                currTop = lblMainCodebooks.Bottom + padding;
                if (mainCodebooks.Count > 0)
                {
                    string op = string.Empty;
                    if (mainCodebooks.Count < 5)
                        op += "." + mainCodebooks.Count;
                    string text1 = getText("msgContainsMainCodebooks" + op);
                    if (mainCodebooks.Count >= 5 || string.IsNullOrEmpty(text1))
                        text1 = getText("msgContainsMainCodebooks");
                    lblMainCodebooks.Text = string.Format(text1, mainCodebooks.Count);

                    lblMainCodebooksNames.Top = currTop;
                    currTop = lblMainCodebooksNames.Bottom + padding;
                    lblMainCodebooksNames.Text = string.Join(", ", mainCodebooks.ConvertAll(item => string.Format(getCodebookName(item.ISObjectType), "(" + item.ItemsCount + ")")));

                    if (mainCodebooks.Count < ImportCatalogPage1.AllMainCodebooks.Length)
                    {
                        List<ISObjectTypeEnum> missingMainCodebooks = ImportCatalogPage1.AllMainCodebooks.ToList().FindAll(isType => !mainCodebooks.Exists(item => item.ISObjectType == isType));
                        lblMissingMainCodebooks.Text = getText("msgMissingMainCodebooks").Trim() + " " + string.Join(", ", missingMainCodebooks.ConvertAll(item => string.Format(getCodebookName(item), "").Trim()));
                        lblMissingMainCodebooks.Top = currTop;
                        pbMainCodebooksWarning.Top = currTop;
                        lblMissingMainCodebooks.Visible = true;
                        pbMainCodebooksWarning.Visible = true;
                        currTop = lblMissingMainCodebooks.Bottom + padding;
                    }
                }
                else
                {
                    lblMainCodebooks.Text = getText("msgNoneMainCodebooks");
                    lblMainCodebooksNames.Text = string.Empty;
                    pbMainCodebooksWarning.Visible = true;
                    pbMainCodebooksWarning.Top = lblMainCodebooks.Top;
                }

                lblDataLists.Top = currTop + padding;
                currTop = lblDataLists.Bottom + padding;
                lblDataListsNames.Top = currTop;
                if (catalogDataLists.Count > 0 )
                {
                    lblDataLists.Text = string.Format(getText("msgContainsDataLists"), catalogDataLists.Count);
                    lblDataListsNames.Text = string.Join(", ", catalogDataLists.ConvertAll(item => string.Format(getCodebookName(item.ISObjectType), "(" + item.ItemsCount + ")")));
                }
                else
                {
                    lblDataLists.Text = getText("msgNoneDataLists");
                    lblDataListsNames.Text = string.Empty;
                }
            }
            else
            {
                lblValidInshopFormat.Text = string.Format(getText("msgFileIsNotValidInshopFormat"), FileName);
            }
        }

        private string getText(string key)
        {
            return InstanceInfo.Infrastructure.LanguageManager.GetString(this, "ExchangesTable", key);
        }

        private string getCodebookName(ISObjectTypeEnum isObjectType)
        {
            return getText("codebook." + isObjectType.ToString());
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
            this.panelInshopFormat = new System.Windows.Forms.Panel();
            this.lblDataListsNames = new System.Windows.Forms.Label();
            this.lblMainCodebooksNames = new System.Windows.Forms.Label();
            this.lblDataLists = new System.Windows.Forms.Label();
            this.lblMainCodebooks = new System.Windows.Forms.Label();
            this.lblValidInshopFormat = new System.Windows.Forms.Label();
            this.lblMissingMainCodebooks = new System.Windows.Forms.Label();
            this.pbMainCodebooksWarning = new System.Windows.Forms.PictureBox();
            this.panelInshopFormat.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbMainCodebooksWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // panelInshopFormat
            // 
            this.panelInshopFormat.Controls.Add(this.pbMainCodebooksWarning);
            this.panelInshopFormat.Controls.Add(this.lblDataListsNames);
            this.panelInshopFormat.Controls.Add(this.lblMissingMainCodebooks);
            this.panelInshopFormat.Controls.Add(this.lblMainCodebooksNames);
            this.panelInshopFormat.Controls.Add(this.lblDataLists);
            this.panelInshopFormat.Controls.Add(this.lblMainCodebooks);
            this.panelInshopFormat.Controls.Add(this.lblValidInshopFormat);
            this.panelInshopFormat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelInshopFormat.Location = new System.Drawing.Point(0, 0);
            this.panelInshopFormat.Margin = new System.Windows.Forms.Padding(2);
            this.panelInshopFormat.Name = "panelInshopFormat";
            this.panelInshopFormat.Size = new System.Drawing.Size(523, 239);
            this.panelInshopFormat.TabIndex = 35;
            // 
            // lblDataListsNames
            // 
            this.lblDataListsNames.AutoSize = true;
            this.lblDataListsNames.Location = new System.Drawing.Point(70, 196);
            this.lblDataListsNames.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDataListsNames.Name = "lblDataListsNames";
            this.lblDataListsNames.Size = new System.Drawing.Size(325, 20);
            this.lblDataListsNames.TabIndex = 0;
            this.lblDataListsNames.Text = "Výrobce, vlastnosti zboží, kategorie, produkty";
            // 
            // lblMainCodebooksNames
            // 
            this.lblMainCodebooksNames.AutoSize = true;
            this.lblMainCodebooksNames.Location = new System.Drawing.Point(70, 93);
            this.lblMainCodebooksNames.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblMainCodebooksNames.Name = "lblMainCodebooksNames";
            this.lblMainCodebooksNames.Size = new System.Drawing.Size(340, 20);
            this.lblMainCodebooksNames.TabIndex = 0;
            this.lblMainCodebooksNames.Text = "Jazyky, země, měny, ceníky, sazby DPH, sklady";
            // 
            // lblDataLists
            // 
            this.lblDataLists.AutoSize = true;
            this.lblDataLists.Location = new System.Drawing.Point(42, 168);
            this.lblDataLists.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDataLists.Name = "lblDataLists";
            this.lblDataLists.Size = new System.Drawing.Size(113, 20);
            this.lblDataLists.TabIndex = 0;
            this.lblDataLists.Text = "Data katalogu:";
            // 
            // lblMainCodebooks
            // 
            this.lblMainCodebooks.AutoSize = true;
            this.lblMainCodebooks.Location = new System.Drawing.Point(42, 63);
            this.lblMainCodebooks.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblMainCodebooks.Name = "lblMainCodebooks";
            this.lblMainCodebooks.Size = new System.Drawing.Size(140, 20);
            this.lblMainCodebooks.TabIndex = 0;
            this.lblMainCodebooks.Text = "Základní seznamy:";
            // 
            // lblValidInshopFormat
            // 
            this.lblValidInshopFormat.AutoSize = true;
            this.lblValidInshopFormat.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.875F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblValidInshopFormat.Location = new System.Drawing.Point(42, 14);
            this.lblValidInshopFormat.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblValidInshopFormat.Name = "lblValidInshopFormat";
            this.lblValidInshopFormat.Size = new System.Drawing.Size(263, 20);
            this.lblValidInshopFormat.TabIndex = 0;
            this.lblValidInshopFormat.Text = "Soubor {0} je ve formátu Inshop";
            // 
            // lblMissingMainCodebooks
            // 
            this.lblMissingMainCodebooks.AutoSize = true;
            this.lblMissingMainCodebooks.Location = new System.Drawing.Point(70, 123);
            this.lblMissingMainCodebooks.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblMissingMainCodebooks.Name = "lblMissingMainCodebooks";
            this.lblMissingMainCodebooks.Size = new System.Drawing.Size(52, 20);
            this.lblMissingMainCodebooks.TabIndex = 0;
            this.lblMissingMainCodebooks.Text = "Chybí:";
            this.lblMissingMainCodebooks.Visible = false;
            // 
            // pbMainCodebooksWarning
            // 
            this.pbMainCodebooksWarning.Image = global::Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.Warning;
            this.pbMainCodebooksWarning.Location = new System.Drawing.Point(46, 123);
            this.pbMainCodebooksWarning.Name = "pbMainCodebooksWarning";
            this.pbMainCodebooksWarning.Size = new System.Drawing.Size(19, 20);
            this.pbMainCodebooksWarning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbMainCodebooksWarning.TabIndex = 1;
            this.pbMainCodebooksWarning.TabStop = false;
            this.pbMainCodebooksWarning.Visible = false;
            // 
            // InshopFormatResumeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelInshopFormat);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "InshopFormatResumeControl";
            this.Size = new System.Drawing.Size(523, 239);
            this.panelInshopFormat.ResumeLayout(false);
            this.panelInshopFormat.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbMainCodebooksWarning)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
