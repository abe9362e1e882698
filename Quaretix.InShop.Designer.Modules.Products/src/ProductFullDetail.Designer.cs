namespace Quaretix.InShop.Designer.Modules
{
	public partial class ProductFullDetail : global::System.Windows.Forms.UserControl
	{
		private void SetUpMinMaxButtons()
		{
			global::System.Windows.Forms.ToolTip toolTip = new global::System.Windows.Forms.ToolTip();
			toolTip.InitialDelay = 1;
			toolTip.IsBalloon = false;
			string maximizeText = InstanceInfo.Infrastructure.LanguageManager.GetString(3564);
			string minimizeText = InstanceInfo.Infrastructure.LanguageManager.GetString(3565);

			global::System.Drawing.Bitmap minImage = global::Quaretix.InShop.Designer.Modules.Properties.Resources.min_nobg;
			this.btnMinFirstLine.BackgroundImage = minImage;
			this.btnMinProperties.BackgroundImage = minImage;
			this.btnMinFirstLine.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Zoom;
			this.btnMinProperties.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Zoom;
			this.btnMinFirstLine.Width = 15;
			this.btnMinProperties.Width = 15;
			this.btnMinFirstLine.Height = 15;
			this.btnMinFirstLine.BackColor = global::System.Drawing.Color.Transparent;
			this.btnMinProperties.BackColor = global::System.Drawing.Color.Transparent;
			this.btnMinFirstLine.FlatAppearance.BorderSize = 0;
			this.btnMinProperties.FlatAppearance.BorderSize = 0;
			this.btnMinFirstLine.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
			this.btnMinProperties.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
			this.btnMinFirstLine.Dock = global::System.Windows.Forms.DockStyle.Right;
			this.btnMinProperties.Dock = global::System.Windows.Forms.DockStyle.Right;
			this.btnMinFirstLine.Click += new global::System.EventHandler(this.btnResizeFirstLine_Click);
			this.btnMinProperties.Click += new global::System.EventHandler(this.btnResizeProperties_Click);
			toolTip.SetToolTip(this.btnMinProperties, minimizeText);
			toolTip.SetToolTip(this.btnMinFirstLine, minimizeText);
			this.gpFlags.Controls.Add(this.btnMinFirstLine);
			this.gpPostage.Controls.Add(this.btnMinProperties);

			global::System.Drawing.Bitmap maxImage = global::Quaretix.InShop.Designer.Modules.Properties.Resources.max_nobg;
			this.btnMaxFirstLine.BackgroundImage = maxImage;
			this.btnMaxProperties.BackgroundImage = maxImage;
			this.btnMaxFirstLine.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Zoom;
			this.btnMaxProperties.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Zoom;
			this.btnMaxFirstLine.Width = 15;
			this.btnMaxProperties.Width = 15;
			this.btnMaxFirstLine.BackColor = global::System.Drawing.Color.Transparent;
			this.btnMaxProperties.BackColor = global::System.Drawing.Color.Transparent;
			this.btnMaxFirstLine.FlatAppearance.BorderSize = 0;
			this.btnMaxProperties.FlatAppearance.BorderSize = 0;
			this.btnMaxFirstLine.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
			this.btnMaxProperties.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
			this.btnMaxFirstLine.Dock = global::System.Windows.Forms.DockStyle.Right;
			this.btnMaxProperties.Dock = global::System.Windows.Forms.DockStyle.Right;
			this.btnMaxFirstLine.Visible = false;
			this.btnMaxProperties.Visible = false;
			this.btnMaxFirstLine.Click += new global::System.EventHandler(this.btnResizeFirstLine_Click);
			this.btnMaxProperties.Click += new global::System.EventHandler(this.btnResizeProperties_Click);
			toolTip.SetToolTip(this.btnMaxProperties, maximizeText);
			toolTip.SetToolTip(this.btnMaxFirstLine, maximizeText);
			this.gpFlags.Controls.Add(this.btnMaxFirstLine);
			this.gpPostage.Controls.Add(this.btnMaxProperties);

			minImage = global::Quaretix.InShop.Designer.Modules.Properties.Resources.min_nobg;
			this.btnMinPrices.BackgroundImage = minImage;
			this.btnMinDescriptions.BackgroundImage = minImage;
			this.btnMinPrices.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Zoom;
			this.btnMinDescriptions.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Zoom;
			this.btnMinPrices.Width = 15;
			this.btnMinDescriptions.Width = 15;
			this.btnMinPrices.Height = 15;
			this.btnMinDescriptions.Height = 15;
			this.btnMinPrices.BackColor = global::System.Drawing.Color.Transparent;
			this.btnMinDescriptions.BackColor = global::System.Drawing.Color.Transparent;
			this.btnMinPrices.FlatAppearance.BorderSize = 0;
			this.btnMinDescriptions.FlatAppearance.BorderSize = 0;
			this.btnMinPrices.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
			this.btnMinDescriptions.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
			this.btnMinPrices.Dock = global::System.Windows.Forms.DockStyle.Right;
			this.btnMinDescriptions.Dock = global::System.Windows.Forms.DockStyle.Right;
			this.btnMinPrices.Click += new global::System.EventHandler(this.btnResizePrices_Click);
			this.btnMinDescriptions.Click += new global::System.EventHandler(this.btnResizeDescriptions_Click);
			toolTip.SetToolTip(this.btnMinDescriptions, minimizeText);
			toolTip.SetToolTip(this.btnMinPrices, minimizeText);
			this.gpProductsConstraints.Controls.Add(this.btnMinPrices);
			this.gpEnhancedDescription.Controls.Add(this.btnMinDescriptions);

			maxImage = global::Quaretix.InShop.Designer.Modules.Properties.Resources.max_nobg;
			this.btnMaxPrices.BackgroundImage = maxImage;
			this.btnMaxDescriptions.BackgroundImage = maxImage;
			this.btnMaxPrices.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Zoom;
			this.btnMaxDescriptions.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Zoom;
			this.btnMaxPrices.Width = 15;
			this.btnMaxDescriptions.Width = 15;
			this.btnMaxPrices.Height = 15;
			this.btnMaxDescriptions.Height = 15;
			this.btnMaxPrices.BackColor = global::System.Drawing.Color.Transparent;
			this.btnMaxDescriptions.BackColor = global::System.Drawing.Color.Transparent;
			this.btnMaxPrices.FlatAppearance.BorderSize = 0;
			this.btnMaxDescriptions.FlatAppearance.BorderSize = 0;
			this.btnMaxPrices.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
			this.btnMaxDescriptions.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
			this.btnMaxPrices.Dock = global::System.Windows.Forms.DockStyle.Right;
			this.btnMaxDescriptions.Dock = global::System.Windows.Forms.DockStyle.Right;
			this.btnMaxPrices.Visible = false;
			this.btnMaxDescriptions.Visible = false;
			this.btnMaxPrices.Click += new global::System.EventHandler(this.btnResizePrices_Click);
			this.btnMaxDescriptions.Click += new global::System.EventHandler(this.btnResizeDescriptions_Click);
			toolTip.SetToolTip(this.btnMaxDescriptions, maximizeText);
			toolTip.SetToolTip(this.btnMaxPrices, maximizeText);
			this.gpProductsConstraints.Controls.Add(this.btnMaxPrices);
			this.gpEnhancedDescription.Controls.Add(this.btnMaxDescriptions);

			this.btnMaxPicture.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Zoom;
			this.btnMinPicture.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Zoom;
			this.btnMaxPicture.Width = 15;
			this.btnMinPicture.Width = 15;
			this.btnMaxPicture.Height = 15;
			this.btnMinPicture.Height = 15;
			this.btnMaxPicture.BackColor = global::System.Drawing.Color.Transparent;
			this.btnMinPicture.BackColor = global::System.Drawing.Color.Transparent;
			this.btnMaxPicture.FlatAppearance.BorderSize = 0;
			this.btnMinPicture.FlatAppearance.BorderSize = 0;
			this.btnMaxPicture.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
			this.btnMinPicture.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
			this.btnMaxPicture.Dock = global::System.Windows.Forms.DockStyle.Right;
			this.btnMinPicture.Dock = global::System.Windows.Forms.DockStyle.Right;
			this.btnMinPicture.BackgroundImage = global::Quaretix.InShop.Designer.Modules.Properties.Resources.min_nobg;
			this.btnMaxPicture.BackgroundImage = global::Quaretix.InShop.Designer.Modules.Properties.Resources.max_nobg;
			this.btnMaxPicture.Visible = false;
			this.btnMinPicture.Click += new global::System.EventHandler(this.btnResizePicture_Click);
			this.btnMaxPicture.Click += new global::System.EventHandler(this.btnResizePicture_Click);
			toolTip.SetToolTip(this.btnMinPicture, minimizeText);
			toolTip.SetToolTip(this.btnMaxPicture, maximizeText);
			this.gpPictures.Controls.Add(this.btnMinPicture);
			this.gpPictures.Controls.Add(this.btnMaxPicture);
		}

		private void ResizePicture()
		{
			if (this.pnlPicture.Height == this.gpPictures.Height + this.pnlPicture.Padding.Bottom)
			{
				this.pnlPicture.SuspendLayout();
				this.pnlPicture.Height = this.oldPnlPicture;
				this.imageListBox.Dock = global::System.Windows.Forms.DockStyle.None;
				this.setMinImagePanelHeight();
				this.imageListBox.Dock = global::System.Windows.Forms.DockStyle.Fill;
				this.pnlPicture.ResumeLayout();
				this.btnMinPicture.Visible = true;
				this.btnMaxPicture.Visible = false;
			}
			else
			{
				if (this.pnlPicture.Height > 0)
				{
					this.oldPnlPicture = this.pnlPicture.Height;
				}
				this.pnlPicture.Height = this.gpPictures.Height + this.pnlPicture.Padding.Bottom;
				this.btnMinPicture.Visible = false;
				this.btnMaxPicture.Visible = true;
			}
			this.SaveCustomerSetting("Picture", this.btnMaxPicture.Visible);
			this.updateUpDownButtonPosition(this.pnlPicture);
		}

		private void setMinImagePanelHeight()
		{
			if (this.pnlPicture.Height < this.imageListBox.ItemHeight + 30)
			{
				this.pnlPicture.Height = this.imageListBox.ItemHeight + 30;
			}
			this.imageListBox.Height = this.pnlPicture.Height;
		}

		private void ResizeDescriptions()
		{
			if (this.pnlDescriptions.Height == this.gpDescription.Height + this.pnlDescriptions.Padding.Bottom)
			{
				this.pnlDescriptions.Height = this.oldPnlDescriptions;
				this.btnMinDescriptions.Visible = true;
				this.btnMaxDescriptions.Visible = false;
			}
			else
			{
				this.oldPnlDescriptions = this.pnlDescriptions.Height;
				this.pnlDescriptions.Height = this.gpDescription.Height + this.pnlDescriptions.Padding.Bottom;
				this.btnMinDescriptions.Visible = false;
				this.btnMaxDescriptions.Visible = true;
			}
			this.SaveCustomerSetting("Descriptions", this.btnMaxDescriptions.Visible);
			this.updateUpDownButtonPosition(this.pnlDescriptions);
		}

		private void ResizePrices()
		{
			if (this.pnlPrices.Height == this.gpPrices.Height + this.pnlPrices.Padding.Bottom)
			{
				this.pnlPrices.Height = this.oldPnlPrices;
				this.btnMinPrices.Visible = true;
				this.btnMaxPrices.Visible = false;
			}
			else
			{
				this.oldPnlPrices = this.pnlPrices.Height;
				this.pnlPrices.Height = this.gpPrices.Height + this.pnlPrices.Padding.Bottom;
				this.btnMinPrices.Visible = false;
				this.btnMaxPrices.Visible = true;
			}
			this.SaveCustomerSetting("Prices", this.btnMaxPrices.Visible);
			this.updateUpDownButtonPosition(this.pnlPrices);
		}

		private void ResizeProperties()
		{
			if (this.pnlProperties.Height == this.gpProperties.Height + this.pnlProperties.Padding.Bottom)
			{
				this.pnlProperties.Height = this.oldPnlProperties;
				this.btnMinProperties.Visible = true;
				this.btnMaxProperties.Visible = false;
			}
			else
			{
				this.oldPnlProperties = this.pnlProperties.Height;
				this.pnlProperties.Height = this.gpProperties.Height + this.pnlProperties.Padding.Bottom;
				this.btnMinProperties.Visible = false;
				this.btnMaxProperties.Visible = true;
			}
			this.updateUpDownButtonPosition(this.pnlProperties);
			this.SaveCustomerSetting("Properties", this.btnMaxProperties.Visible);
		}

		private void UpgradePanels()
		{
			this.gpParameters.DoubleClick += new global::System.EventHandler(this.gpParameters_DoubleClick);
			this.gpProperties.DoubleClick += new global::System.EventHandler(this.gpProperties_DoubleClick);
			this.gpPrices.DoubleClick += new global::System.EventHandler(this.gpPrices_DoubleClick);
			this.gpFlags.DoubleClick += new global::System.EventHandler(this.gpCategories_DoubleClick);
			this.gpPostage.DoubleClick += new global::System.EventHandler(this.gpPostage_DoubleClick);
			this.gpProductsConstraints.DoubleClick += new global::System.EventHandler(this.gpProductsConstraints_DoubleClick);
			this.gpDescription.DoubleClick += new global::System.EventHandler(this.gpDescription_DoubleClick);
			this.gpEnhancedDescription.DoubleClick += new global::System.EventHandler(this.gpEnhancedDescription_DoubleClick);
			this.gpPictures.DoubleClick += new global::System.EventHandler(this.gpPictures_DoubleClick);
		}

		private void ResizeFirstLine()
		{
			if (this.pnlFirstLine.Height == this.gpParameters.Height + this.pnlFirstLine.Padding.Bottom)
			{
				this.pnlFirstLine.Height = this.oldPnlFirstLineHeight;
				this.btnMinFirstLine.Visible = true;
				this.btnMaxFirstLine.Visible = false;
			}
			else
			{
				this.oldPnlFirstLineHeight = this.pnlFirstLine.Height;
				this.pnlFirstLine.Height = this.gpParameters.Height + this.pnlFirstLine.Padding.Bottom;
				this.btnMinFirstLine.Visible = false;
				this.btnMaxFirstLine.Visible = true;
			}
			this.SaveCustomerSetting("FirstLine", this.btnMaxFirstLine.Visible);
			this.updateUpDownButtonPosition(this.pnlFirstLine);
		}

		public DesignerInfrastructure Infrastructure
		{
			get
			{
				return this.infrastructure;
			}
			set
			{
				if (this.infrastructure != value && value != null)
				{
					this.infrastructure = value;
					this.UpdateGUI();
				}
			}
		}

		public void UpdateGUI()
		{
			if (this.sqlFileSystem == null)
			{
				this.sqlFileSystem = new global::Quaretix.InShop.Designer.SQLFS.SQLFileSystem(this.infrastructure.DbEngine);
			}
			this.gpParameters.Text = this.infrastructure.LanguageManager.GetString(690);
			this.gpCategories.Text = this.infrastructure.LanguageManager.GetString(691);
			this.leManufacturer.LabelText = this.infrastructure.LanguageManager.GetString(692);
			this.leSupplier.LabelText = this.infrastructure.LanguageManager.GetString(693);
			this.leMernaJednotka.LabelText = this.infrastructure.LanguageManager.GetString(694);
			this.leChanedOn.LabelText = this.infrastructure.LanguageManager.GetString(933);
			this.leType.LabelText = this.infrastructure.LanguageManager.GetString(695);
			this.leKind.LabelText = this.infrastructure.LanguageManager.GetString(696);
			this.leWarranty.LabelText = this.infrastructure.LanguageManager.GetString(697);
			this.leAddedOn.LabelText = this.infrastructure.LanguageManager.GetString(698);
			this.leDeliveryTime.LabelText = this.infrastructure.LanguageManager.GetString(699);
			this.leVATRate.LabelText = this.infrastructure.LanguageManager.GetString(700);
			this.leItemsInStore.LabelText = this.infrastructure.LanguageManager.GetString(701);
			this.gpFlags.Text = this.infrastructure.LanguageManager.GetString(702);
			this.gpProperties.Text = this.infrastructure.LanguageManager.GetString(703);
			this.gpPostage.Text = this.infrastructure.LanguageManager.GetString(704);
			this.gpPrices.Text = this.infrastructure.LanguageManager.GetString(705);
			this.gpProductsConstraints.Text = this.infrastructure.LanguageManager.GetString(706);
			this.gpDescription.Text = this.infrastructure.LanguageManager.GetString(707);
			this.gpEnhancedDescription.Text = this.infrastructure.LanguageManager.GetString(708);
			this.gpPictures.Text = this.infrastructure.LanguageManager.GetString(709);
			this.gpKeywords.Text = this.infrastructure.LanguageManager.GetString(710);
			this.toolTip.SetToolTip(this.picEditCategories, this.infrastructure.LanguageManager.GetString(3581));
			this.toolTip.SetToolTip(this.picEditCommonProperties, this.infrastructure.LanguageManager.GetString(3581));
			this.toolTip.SetToolTip(this.picEditKeyWords, this.infrastructure.LanguageManager.GetString(3581));
			this.toolTip.SetToolTip(this.picEditFlags, this.infrastructure.LanguageManager.GetString(3581));
			this.toolTip.SetToolTip(this.picEditProperties, this.infrastructure.LanguageManager.GetString(3581));
			this.toolTip.SetToolTip(this.picEditPost, this.infrastructure.LanguageManager.GetString(3581));
			this.toolTip.SetToolTip(this.picEditPrices, this.infrastructure.LanguageManager.GetString(3581));
			this.toolTip.SetToolTip(this.picEditRelations, this.infrastructure.LanguageManager.GetString(3581));
			this.toolTip.SetToolTip(this.picEditDescription, this.infrastructure.LanguageManager.GetString(3581));
			this.toolTip.SetToolTip(this.picEditLongDescription, this.infrastructure.LanguageManager.GetString(3581));
			this.toolTip.SetToolTip(this.picEditPictures, this.infrastructure.LanguageManager.GetString(3581));
			this.colPropValue.HeaderText = this.infrastructure.LanguageManager.GetString(2324);
			this.colProperty.HeaderText = this.infrastructure.LanguageManager.GetString(2323);
			this.leMass.LabelText = this.infrastructure.LanguageManager.GetString(716);
			this.lePackageMass.LabelText = this.infrastructure.LanguageManager.GetString(717);
			this.leItemsInPackage.LabelText = this.infrastructure.LanguageManager.GetString(718);
			this.leOnePackage.LabelText = this.infrastructure.LanguageManager.GetString(719);
			this.leWholePackage.LabelText = this.infrastructure.LanguageManager.GetString(720);
			this.leAllInOnePack.LabelText = this.infrastructure.LanguageManager.GetString(723);
			this.leSupportPartialPacking.LabelText = this.infrastructure.LanguageManager.GetString(729);
			this.leUnitAmount.LabelText = this.infrastructure.LanguageManager.GetString(731);
			this.lePriceAmount.LabelText = this.infrastructure.LanguageManager.GetString(730);
			this.cbRelations.Tag = new global::System.Collections.Generic.List<ProductsRelationsType>();
			this.lblRelations.Text = this.infrastructure.LanguageManager.GetString(737);
			this.cbRelations.Items.Clear();
			this.cbRelations.Items.Add(this.infrastructure.LanguageManager.GetString(740));
			(this.cbRelations.Tag as global::System.Collections.Generic.List<ProductsRelationsType>).Add(ProductsRelationsType.RecommendedProducts);
			this.cbRelations.Items.Add(this.infrastructure.LanguageManager.GetString(741));
			(this.cbRelations.Tag as global::System.Collections.Generic.List<ProductsRelationsType>).Add(ProductsRelationsType.SpeciallyRecommendedProducts);
			this.cbRelations.Items.Add(this.infrastructure.LanguageManager.GetString(645));
			(this.cbRelations.Tag as global::System.Collections.Generic.List<ProductsRelationsType>).Add(ProductsRelationsType.AlternativeProducts);
			this.cbRelations.SelectedIndex = 0;
			this.lblCurrency.Text = this.infrastructure.LanguageManager.GetString(727);
			this.dgPriceLists.Columns[0].HeaderText = this.infrastructure.LanguageManager.GetString(724);
			this.dgPriceLists.Columns[1].HeaderText = this.infrastructure.LanguageManager.GetString(725);
			this.dgPriceLists.Columns[2].HeaderText = this.infrastructure.LanguageManager.GetString(726);
			this.dgPriceLists.Columns[3].HeaderText = string.Empty;
			this.dgPriceLists.Columns[3].DisplayIndex = 0;
			this.dgRelations.Columns[0].HeaderText = this.infrastructure.LanguageManager.GetString(742);
			this.dgRelations.Columns[1].HeaderText = this.infrastructure.LanguageManager.GetString(743);
			this.dgRelations.Columns[2].HeaderText = this.infrastructure.LanguageManager.GetString(744);
			this.dgRelations.Columns[3].HeaderText = string.Empty;
			this.dgRelations.Columns[3].DisplayIndex = 0;
			this.ShowCurrencies();
		}

		public void RefreshDetail(Quaretix.InShop.BusinessLayer.Product product)
		{
			this.oldProduct = null;
			this.ShowProductInfo(product);
		}

		private string GetAuctionStatus()
		{
			string result = string.Empty;
			if (this.aukroProvider != null && this.aukroProvider.CheckFillLoginData())
			{
				global::Quaretix.InShop.Modules.Aukro.EnumAuctionState? auctionStateOfProduct = this.aukroProvider.GetAuctionStateOfProduct(this.product.IDProduct);
				if (auctionStateOfProduct.HasValue)
				{
					switch (auctionStateOfProduct.Value)
					{
					case global::Quaretix.InShop.Modules.Aukro.EnumAuctionState.Done:
						result = this.infrastructure.LanguageManager.GetString(4363);
						break;
					case global::Quaretix.InShop.Modules.Aukro.EnumAuctionState.DoneWithProblem:
						result = this.infrastructure.LanguageManager.GetString(4361);
						break;
					case global::Quaretix.InShop.Modules.Aukro.EnumAuctionState.Error:
						result = this.infrastructure.LanguageManager.GetString(4362);
						break;
					case global::Quaretix.InShop.Modules.Aukro.EnumAuctionState.NotSent:
						result = this.infrastructure.LanguageManager.GetString(4360);
						break;
					}
				}
				else
				{
					result = this.infrastructure.LanguageManager.GetString(4364);
				}
			}
			return result;
		}

		private void WriteDebug(string msg)
		{
			if (this.infrastructure != null)
			{
				this.infrastructure.WriteDebug("ProductFullDetail: " + msg);
			}
		}
	}
}
