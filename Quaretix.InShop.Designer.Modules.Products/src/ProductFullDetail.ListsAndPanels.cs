/*
 * Fills and draws the list and panel parts of a product detail view: the category list box, the
 * grid of related products, the picture list, and the sizing of the surrounding panels and the
 * collapsible first line. The loaded `product` is the shared source for every display method.
 * `lbCategories.Tag` holds a list of flags kept parallel to the list box items, which
 * `ShowCategories` fills and `lbCategories_DrawItem` reads by item index. Up and down buttons for
 * movable panels are shown on hover, and `timer1` later hides them once the mouse has left. Most
 * event handlers catch every exception and log it through `ProtocolSender` instead of letting it
 * reach the form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.Modules.Properties;
using Quaretix.InShop.Designer.SQLFS;

namespace Quaretix.InShop.Designer.Modules
{
    public partial class ProductFullDetail : UserControl
    {
        #region methods

        /// <summary>
        /// Zobrací kategorie podle toho v jakém levelu je a jestli je to hlavní kategorie nebo ne.
        /// </summary>
        private void ShowCategories()
        {
            // BeginUpdate stops redrawing while the items are rebuilt, and the finally block makes
            // sure EndUpdate runs even if building a category throws.
            lbCategories.BeginUpdate();
            try
            {
                lbCategories.Items.Clear();
                // The Tag list gets one State flag per item, in the same order as the items.
                // DrawItem reads it by e.Index, so every Items.Add below must be paired with an
                // Add here.
                lbCategories.Tag = new List<bool>();

                // A department level is held back and appended after the other categories. If
                // several department inlevels exist, only the last one's level and IsMain flag are
                // kept.
                bool mainCategory = false;
                Quaretix.InShop.BusinessLayer.Level pLevel = null;
                for (int i = 0; i <= product.Inlevels.Count - 1; i++)
                {
                    Inlevels inlevel = product.Inlevels[i];
                    if (inlevel.Level.Type == (int)EnumLevelType.DEPARTMENT)
                    {
                        pLevel = inlevel.Level;
                        mainCategory = inlevel.IsMain;
                    }
                    else
                    {
                        // getProductCategory does not set IsMain, so the flag is copied from the
                        // inlevel that links the product to this level.
                        ProductCategory productCategory = getProductCategory(inlevel.Level);
                        productCategory.IsMain = inlevel.IsMain;
                        // A level whose name resolves neither from the selected language nor from
                        // the default language has a null name and is left out of the list,
                        // together with its flag.
                        if (!string.IsNullOrEmpty(productCategory.Name))
                        {
                            lbCategories.Items.Add(productCategory);
                            (lbCategories.Tag as List<bool>).Add(productCategory.State);
                        }
                    }
                }

                // The department goes last, so it is shown below all ordinary categories.
                if (pLevel != null)
                {
                    ProductCategory productCategory = getProductCategory(pLevel);
                    productCategory.IsMain = mainCategory;
                    if (!string.IsNullOrEmpty(productCategory.Name))
                    {
                        lbCategories.Items.Add(productCategory);
                        (lbCategories.Tag as List<bool>).Add(productCategory.State);
                    }
                }

                // The caption shows the item count through a localized format string; for example,
                // three listed categories pass 3 into the format.
                if (lbCategories.Items.Count > 0)
                    gpCategories.Text = string.Format(getText("gpCategories.Count"), lbCategories.Items.Count);
                else
                    gpCategories.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(691);
            }
            finally
            {
                lbCategories.EndUpdate();
            }
        }

        /// <summary>
        /// Builds the display object for a level. The name comes from the selected language with
        /// State true; otherwise from the default language with State false, which DrawItem renders
        /// with image 1 and grey text. If neither exists, Name stays null and State stays true.
        /// </summary>
        private ProductCategory getProductCategory(Quaretix.InShop.BusinessLayer.Level Level)
        {
            ProductCategory result = new ProductCategory();

            string name = null;
            bool state = true;
            if (Level.SelectedLevelLangAttrs != null)
                name = Level.SelectedLevelLangAttrs.Name;
            else
            {
                LevelLangAttrs levelLAttrs = Level.GetLevelLangAttrs(infrastructure.DefaultLanguage.IDLanguage);
                if (levelLAttrs != null)
                {
                    name = levelLAttrs.Name;
                    state = false;
                }
            }
            result.Name = name;
            result.State = state;
            // The parent chain is built recursively, with each ancestor resolved by the same
            // language rules, until getProductCategoryParents returns null.
            result.Parent = getProductCategoryParents(Level);
            result.IsHidden = Level.Hidden;
            result.IsSaleForbidden = Level.SaleForbidden;
            return result;
        }

        private ProductCategory getProductCategoryParents(Quaretix.InShop.BusinessLayer.Level level)
        {
            // The recursion stops at a level with no parent or whose parent is a department, so a
            // department never appears inside another category's path.
            if (level.ParentLevel == null || level.ParentLevel.Type == (int)EnumLevelType.DEPARTMENT)
                return null;

            return getProductCategory(level.ParentLevel);
        }

        /// <summary>
        /// Zobrací dané vazby zboží
        /// </summary>
        private void ShowProductRelations()
        {
            // With no product loaded, the grid keeps whatever rows it already had.
            if (product == null)
                return;

            BasicCollection coll = null;
            // cbRelations.Tag holds the relation types in the same order as the combo box items,
            // so the selected index picks the matching type.
            ProductsRelationsType relationType = (cbRelations.Tag as List<ProductsRelationsType>)[cbRelations.SelectedIndex];
            switch (relationType)
            {
                case ProductsRelationsType.BandedProducts:
                    coll = product.BandedProducts;
                    break;
                case ProductsRelationsType.GroupedProducts:
                    coll = product.GroupedProducts;
                    break;
                case ProductsRelationsType.RecommendedProducts:
                    coll = product.RecommendedProducts;
                    break;
                case ProductsRelationsType.SpeciallyRecommendedProducts:
                    coll = product.SpeciallyRecommendedProducts;
                    break;
                case ProductsRelationsType.AlternativeProducts:
                    coll = product.AlternateProducts;
                    break;
            }

            // A relation type not handled by the switch, or a null collection, leaves the grid
            // with no rows.
            if (coll == null)
            {
                dgRelations.RowCount = 0;
                return;
            }
            // RowCount is set before the loop so that Rows[i] exists for every index used below.
            dgRelations.RowCount = coll.Count;

            for (int i = 0; i <= coll.Count - 1; i++)
            {
                BusinessLayer.Product prod = null;
                // The switch is repeated to reach the typed element. Each collection is cast to
                // CoupledProductCollection, and the related product is taken from BandedProduct.
                switch (relationType)
                {
                    case ProductsRelationsType.BandedProducts:
                        prod = ((CoupledProductCollection)product.BandedProducts)[i].BandedProduct;
                        break;
                    case ProductsRelationsType.GroupedProducts:
                        prod = ((CoupledProductCollection)product.GroupedProducts)[i].BandedProduct;
                        break;
                    case ProductsRelationsType.RecommendedProducts:
                        prod = ((CoupledProductCollection)product.RecommendedProducts)[i].BandedProduct;
                        break;
                    case ProductsRelationsType.SpeciallyRecommendedProducts:
                        prod = ((CoupledProductCollection)product.SpeciallyRecommendedProducts)[i].BandedProduct;
                        break;
                    case ProductsRelationsType.AlternativeProducts:
                        prod = ((CoupledProductCollection)product.AlternateProducts)[i].BandedProduct;
                        break;
                }

                // A null related product leaves its row blank, because that row was already
                // counted in RowCount.
                if (prod == null)
                    continue;

                // Without selected-language attributes, the first attribute entry in the default
                // language supplies the name. If there is none, the name stays empty.
                string name = string.Empty;
                if (prod.ProductBase.SelectedProductLangAttrs != null)
                    name = prod.ProductBase.SelectedProductLangAttrs.Name;
                else
                {
                    for (int j = 0; j <= prod.ProductBase.ProductBaseLangAttrs.Count - 1; j++)
                    {
                        if (prod.ProductBase.ProductBaseLangAttrs[j].IDLanguage == infrastructure.DefaultLanguage.IDLanguage)
                        {
                            name = prod.ProductBase.ProductBaseLangAttrs[j].Name;
                            break;
                        }
                    }
                }

                DataGridViewRow row = dgRelations.Rows[i];
                row.Cells[0].Value = name;
                row.Cells[1].Value = prod.CatalogueNumber;
                row.Cells[2].Value = prod.Manufacturer != null ? prod.Manufacturer.Name : string.Empty;
                // The fourth column shows image 2 from ilImages.
                row.Cells[3].Value = ilImages.Images[2];
                row.Cells[0].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                row.Cells[1].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                row.Cells[2].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                row.Cells[3].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

                Color rowColor;
                // Rows alternate colours by index: rows 0 and 2 use GridRow, rows 1 and 3 use
                // GridRowAlternate.
                if (i % 2 != 0)
                    rowColor = ThemeColorManager.GetColorElementData(ColorElement.GridRowAlternate).FirstColor;
                else
                    rowColor = ThemeColorManager.GetColorElementData(ColorElement.GridRow).FirstColor;
                for (int j = 0; j <= 3; j++)
                    row.Cells[j].Style.BackColor = rowColor;

                // The selection colours are set to the normal colours, so a selected row looks the
                // same as an unselected one.
                for (int j = 0; j <= dgRelations.Columns.Count - 1; j++)
                {
                    row.Cells[j].Style.ForeColor = SystemColors.ControlText;
                    row.Cells[j].Style.SelectionBackColor = row.Cells[j].Style.BackColor;
                    row.Cells[j].Style.SelectionForeColor = row.Cells[j].Style.ForeColor;
                }
            }
        }

        /// <summary>
        /// Přidá do ImageListBoxu nezbytné obrázky - picture a thumbnail
        /// </summary>
        private void ShowImagesInListBox()
        {
            // The file system is queried only when at least one of the two file IDs is non-empty.
            // Otherwise the picture panel is hidden at the end.
            if (product.IDThumbnail != string.Empty || product.IDPicture != string.Empty)
            {
                // The file system is cleared and then reloaded with this product's files at the
                // thumbnail/picture level, so GetFileByID below can see only those files.
                sqlFileSystem.Clear();
                sqlFileSystem.LoadFilesFromLevel(SQLLevels.ShopPictureThumbProducts, product.IDProduct);

                imageListBox.BeginUpdate();
                try
                {
                    imageListBox.Items.Clear();

                    if (product.IDThumbnail != string.Empty || product.IDPicture != string.Empty)
                    {
                        SQLFile thumbnail = null;
                        SQLFile picture = null;
                        if (product.IDThumbnail != string.Empty)
                            thumbnail = sqlFileSystem.GetFileByID(product.IDThumbnail);
                        if (product.IDPicture != string.Empty)
                            picture = sqlFileSystem.GetFileByID(product.IDPicture);

                        // A file that is missing is replaced by an empty SQLFile with DataAssigned
                        // false, so ImageListBoxItem always receives two objects.
                        if (thumbnail == null)
                        {
                            thumbnail = new SQLFile();
                            thumbnail.DataAssigned = false;
                        }
                        if (picture == null)
                        {
                            picture = new SQLFile();
                            picture.DataAssigned = false;
                        }

                        // Thumbnail and picture are combined into one list item, so the list holds
                        // at most one entry.
                        imageListBox.Items.Add(new ImageListBoxItem(thumbnail, picture));
                        pnlPicture.Visible = true;
                    }
                }
                finally
                {
                    imageListBox.EndUpdate();
                }
                // The early return keeps the picture panel visible.
                return;
            }

            pnlPicture.Visible = false;
        }
        #endregion

        #region events

        /// <summary>
        /// Each click opens a new viewer for the clicked file, using the shared infrastructure.
        /// </summary>
        private void imageListBox_MouseImageClick(object sender, SQLFile sqlFile, short imgType)
        {
            var imageViewer = new AsyncImageViewer();
            imageViewer.ShowImage(sqlFile, infrastructure);
        }

        /// <summary>
        /// The resize buttons and the group box double-clicks below all run one of five resize
        /// methods. Any exception is logged and not passed on.
        /// </summary>
        private void btnResizePicture_Click(object sender, EventArgs e)
        {
            try
            {
                ResizePicture();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void btnResizeDescriptions_Click(object sender, EventArgs e)
        {
            try
            {
                ResizeDescriptions();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void btnResizePrices_Click(object sender, EventArgs e)
        {
            try
            {
                ResizePrices();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void btnResizeProperties_Click(object sender, EventArgs e)
        {
            try
            {
                ResizeProperties();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void btnResizeFirstLine_Click(object sender, EventArgs e)
        {
            try
            {
                ResizeFirstLine();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// The double-click handlers copy the buttons. Pictures resize the picture. Both
        /// descriptions resize the descriptions. Constraints and prices resize the prices. Postage
        /// and properties resize the properties. Categories and parameters resize the first line.
        /// </summary>
        private void gpPictures_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                ResizePicture();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void gpEnhancedDescription_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                ResizeDescriptions();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void gpDescription_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                ResizeDescriptions();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void gpProductsConstraints_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                ResizePrices();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void gpPostage_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                ResizeProperties();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void gpCategories_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                ResizeFirstLine();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void gpParameters_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                ResizeFirstLine();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void gpProperties_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                ResizeProperties();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void gpPrices_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                ResizePrices();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Nastaví šířku panelů na polovinu klientské oblasti
        /// </summary>
        private void pnlClientArea_Resize(object sender, EventArgs e)
        {
            try
            {
                // Integer division drops any odd pixel; for example, a width of 801 gives 400 for
                // each panel.
                int pnlWidth = pnlClientArea.Width / 2;
                // The chained assignments give all four containers the same half width.
                pnlPropertiesContainer.Width = pnlParamsContainer.Width = pnlWidth;
                pnlPricesContainer.Width = pnlDescription.Width = pnlWidth;
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Ošetřuje velikost comboboxu pro měny
        /// </summary>
        private void tsPriceLists_Resize(object sender, EventArgs e)
        {
            try
            {
                // The currency combo box fills the tool strip, minus the label and a 10 pixel
                // margin. For example, a strip of 300 with a label of 60 gives 230.
                cbCurrencies.Width = tsPriceLists.Width - lblCurrency.Width - 10;
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void cbCurrencies_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A change of currency redraws the prices in the new currency.
                ShowPrices();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void tsRelations_Resize(object sender, EventArgs e)
        {
            try
            {
                // The relations combo box is sized the same way: strip width minus label width
                // minus 10.
                cbRelations.Width = tsRelations.Width - lblRelations.Width - 10;
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void cbRelations_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A change of relation type refills the grid from the matching product collection.
                ShowProductRelations();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void lbCategories_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                e.DrawBackground();

                object item = lbCategories.Items[e.Index];
                bool mainCategory = false;
                bool isHidden = false;
                bool isSaleForbidden = false;
                if (item is ProductCategory)
                {
                    var pc = item as ProductCategory;
                    if (pc.IsMain) mainCategory = true;
                    isHidden = pc.IsHidden;
                    isSaleForbidden = pc.IsSaleForbidden;
                }

                // The icon is 0 for a selected-language name and 1 for a default-language name.
                // Hidden overrides it with 7, and sale-forbidden with 8. Hidden wins if both
                // apply.
                int imageIndex = (lbCategories.Tag as List<bool>)[e.Index] ? 0 : 1;
                if (isHidden)
                    imageIndex = 7;
                else if (isSaleForbidden)
                    imageIndex = 8;

                e.Graphics.DrawImage(ilImages.Images[imageIndex],
                    e.Bounds.X, e.Bounds.Y);

                // Text is grey when the name came from the default language, matching icon 1.
                using (SolidBrush brush =
                    new SolidBrush((lbCategories.Tag as List<bool>)[e.Index] ?
                        SystemColors.ControlText : SystemColors.GrayText))
                {
                    using (StringFormat format =
                        new StringFormat())
                    {
                        format.Alignment = StringAlignment.Near;
                        format.LineAlignment = StringAlignment.Center;
                        format.FormatFlags = StringFormatFlags.NoWrap;
                        format.Trimming = StringTrimming.EllipsisCharacter;

                        // 17 pixels on the left are kept for the icon, so the text starts at X +
                        // 17 and has that much less width.
                        int width = e.Bounds.Width - 17;

                        string itemText = item.ToString();
                        string categoryName = string.Empty;
                        if (item is ProductCategory)
                        {
                            var pc = item as ProductCategory;
                            // The flag passed to GetPath is false only for the main category. That
                            // category's name is then drawn separately in bold and underlined
                            // after the path text.
                            itemText = pc.GetPath(e.Graphics, lbCategories.Font, width, !mainCategory);
                            categoryName = pc.Name;
                        }

                        e.Graphics.DrawString(itemText, lbCategories.Font, brush,
                            new RectangleF(e.Bounds.X + 17, e.Bounds.Y + 1, width, e.Bounds.Height), format);


                        if (mainCategory)
                        {
                            // The drawn path is measured so that the bold name starts just after
                            // it. It gets the remaining width (width minus the measured width)
                            // plus a half-pixel gap.
                            var sf = e.Graphics.MeasureString(itemText, lbCategories.Font);

                            float w = sf.Width;

                            using (var font = new Font(lbCategories.Font, FontStyle.Bold | FontStyle.Underline))
                            {
                                e.Graphics.DrawString(categoryName, font, brush,
                                    new RectangleF(e.Bounds.X + 17 + 0.5f + w, e.Bounds.Y + 1, width - w, e.Bounds.Height), format);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void panel_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                // Only a Panel sender takes focus when the mouse enters it; other senders are
                // ignored.
                if (sender is Panel)
                {
                    Panel panel = sender as Panel;
                    panel.Focus();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void picEditPictures_Click(object sender, EventArgs e)
        {
            try
            {
                // The edit request is passed on only while a product is loaded and someone has
                // subscribed. The original sender and arguments are forwarded unchanged.
                if (product != null)
                {
                    if (EditProductProperty != null)
                        EditProductProperty(sender, e);
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Uprava aktualniho obrazku pri prisunu mysi nad PictureBox
        /// </summary>
        private void PicEdit_MouseEnter(object sender, EventArgs e)
        {
            // The edit icon swaps to its hover image on enter, and MouseLeave swaps it back.
            if (sender is PictureBox)
            {
                PictureBox picEdit = sender as PictureBox;
                picEdit.Image = Resources.editovat_detail_10;
            }
        }

        /// <summary>
        /// Uprava aktualniho obrazku pri odsunu mysi z PictureBox
        /// </summary>
        private void PicEdit_MouseLeave(object sender, EventArgs e)
        {
            if (sender is PictureBox)
            {
                PictureBox picEdit = sender as PictureBox;
                picEdit.Image = Resources.editovat_detail_11;
            }
        }

        /// <summary>
        /// Umožňuje ToolTipu okamžitě vyskakovat nad položkami v Listboxu
        /// </summary>
        private void lbCategories_MouseMove(object sender, MouseEventArgs e)
        {
            // The tooltip is updated only when the hovered index changes; IndexFromPoint gives -1
            // over empty space, which leaves the tooltip as it was.
            int index = lbCategories.IndexFromPoint(e.Location);
            if (_lbCategoriesHoveredIndex != index)
            {
                _lbCategoriesHoveredIndex = index;
                if (_lbCategoriesHoveredIndex > -1)
                {
                    // Turning the tooltip off and then on again after SetToolTip makes it appear
                    // at once for the newly hovered item. An item that is not a ProductCategory
                    // leaves the tooltip switched off.
                    toolTip.Active = false;
                    ProductCategory p = lbCategories.Items[_lbCategoriesHoveredIndex] as ProductCategory;
                    if (p != null)
                    {
                        toolTip.SetToolTip(lbCategories, p.FullPath);
                        toolTip.Active = true;
                    }
                }
            }
        }

        private void lbCategories_SizeChanged(object sender, EventArgs e)
        {
            lbCategories.Refresh(); // jinak je potřeba pro začátek vyvolat událost Resize okna v Designeru
        }

        private void btnMoreParameters_Click(object sender, EventArgs e)
        {
            // Toggles between the collapsed and expanded first line and saves the new layout
            // through saveProperties.
            bool full = getIsFirstLineFull();
            setFirstLineFull(!full);
            saveProperties();
        }

        private bool getIsFirstLineFull()
        {
            // The expanded state is read from geometry: the panel counts as full when it reaches
            // below leChanedOn.
            return pnlFirstLine.Height > leChanedOn.Bottom;
        }

        private void setFirstLineFull(bool full)
        {
            if (full)
            {
                // Expanded, the panel ends 6 pixels below leChanedOn plus padding. Collapsed, it
                // ends 2 pixels below leType plus padding.
                pnlFirstLine.Height = leChanedOn.Bottom + 6 + pnlFirstLine.Padding.Bottom;
                btnMoreParameters.BackgroundImage = Resources.arrow_up_8x8;

                // The button is centred on the row's label. For example, a button 16 high, a label
                // 20 high with Top 100 gives 100 - (16 - 20) / 2 = 102.
                btnMoreParameters.Top = leChanedOn.Top - (btnMoreParameters.Height - leChanedOn.Height) / 2;
            }
            else
            {
                pnlFirstLine.Height = leType.Bottom + 2 + pnlFirstLine.Padding.Bottom;
                btnMoreParameters.BackgroundImage = Resources.arrow_down_8x8;

                btnMoreParameters.Top = leType.Top - (btnMoreParameters.Height - leType.Height) / 2;
                full = false;
            }

            // Keywords are shown only in the expanded state.
            gpKeywords.Visible = full;
            tbKeywords.Visible = full;
        }

        private void gpParameters_MouseHover(object sender, EventArgs e)
        {
            showUpDownButtons(sender as Control);
        }

        /// <summary>
        /// If the control has a movable client panel, that panel's up and down buttons are shown
        /// and the timer is restarted. timer1_Tick then hides them once the pointer has left.
        /// </summary>
        private void showUpDownButtons(Control control)
        {
            Control movable = getClientMovablePanel(control);
            if (movable == null) return;

            // Hiding the other panels' buttons can stop the timer, which is why it is restarted
            // only after this loop.
            foreach (Control c in _gpPanels)
            {
                if (c != control) hideUpDownButtons(c);
            }

            Button upButton = getUpButton(movable);
            Button downButton = getDownButton(movable);

            if (upButton != null) upButton.Visible = true;
            if (downButton != null) downButton.Visible = true;

            // Stop followed by Start resets the interval, so the buttons stay visible a full tick
            // after the last hover.
            timer1.Stop();
            timer1.Start();
        }

        private void hideUpDownButtons(Control control)
        {
            Button upButton = getUpButton(control);
            Button downButton = getDownButton(control);

            // The timer is stopped only if the up button was visible, so hiding buttons that were
            // already hidden does not cancel a running timer.
            bool visible = false;
            if (upButton != null)
            {
                visible = upButton.Visible;
                upButton.Visible = false;
            }
            if (downButton != null) downButton.Visible = false;
            if (visible)
                timer1.Stop();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            foreach (Control control in _movablePanels)
            {
                // MousePosition is in screen coordinates and is converted to each panel's client
                // coordinates before being tested against its display area.
                Point mousePosition = control.PointToClient(MousePosition);
                bool visible = control.DisplayRectangle.Contains(mousePosition);
                if (!visible)
                    hideUpDownButtons(control);
            }
        }

        #endregion

        #region internal methods

        /// <summary>
        /// After the product's own fields are renamed, only the flags need redrawing.
        /// </summary>
        internal void OwnFieldsRenamed()
        {
            ShowFlags();
        }

        #endregion

        private void imageListBox_OnThumbnailGenerated(object sender, EventArgs e)
        {
            // A thumbnail generated by the image list box is written back through the product's
            // file system.
            this.sqlFileSystem.ApplyChanges();
        }
    }
}
