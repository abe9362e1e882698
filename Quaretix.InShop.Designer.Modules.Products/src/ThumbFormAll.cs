/*
 * Lets the user generate thumbnail images for the product rows selected in the catalogue grid,
 * either one product at a time or all at once. On first show the selected rows are copied into
 * sCol, and the scroll bar moves RowID through them. Each move reloads that product's files from
 * the SQL file system and passes its picture to the thumbnail tool. Applying saves the tool's
 * thumbnail as a JPEG in the temp folder, stores it as the product's new thumbnail file, saves the
 * product and deselects its grid row. Infrastructure and CodeBook must be set before the form is
 * shown, and ApplyPicture relies on the file system and tool state left by the preceding
 * UpdateGuiData call for the same RowID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.DesignerGlobalConstants;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.ImageSelector;
using Quaretix.InShop.Designer.SQLFS;
using Quaretix.InShop.Designer.WaitForm;

namespace Quaretix.InShop.Designer.Modules
{

    /// <summary>
    /// Formulár pre generovanie náhľadových obrázkov naraz nad všetkými vybranými produktami z prehliadača (košík)
    /// </summary>
    public partial class ThumbFormAll : Form
    {
        /// <summary>
        /// Created on the first UpdateGuiData call and reused after that; it holds the files of the
        /// product at RowID, which ApplyPicture then modifies and commits.
        /// </summary>
        SQLFileSystem sqlFileSystem = null;

        private DesignerInfrastructure _Infrastructure;

        /// <summary>
        /// Služby dizajnéra
        /// </summary>
        public DesignerInfrastructure Infrastructure
        {
            get { return _Infrastructure; }
            set { _Infrastructure = value; }
        }


        BaseCodebook _CodeBook;

        /// <summary>
        /// Prehliadač (košík) Katalogu produktov
        /// </summary>
        public BaseCodebook CodeBook
        {
            get { return _CodeBook; }
            set { _CodeBook = value; }
        }

        // Selektované riadky
        SortedList<int, DataGridViewRow> sCol = new SortedList<int, DataGridViewRow>();

        // ID zobrazovaného riadku
        int RowID = 0;

        /// <summary>
        /// Set while Apply all walks through the products, so hScrollBar_Scroll ignores scrolling
        /// and only the loop changes RowID; it is reset in that handler's outer finally.
        /// </summary>
        private bool EventsDisabled = false;

        public ThumbFormAll()
        {
            InitializeComponent();
        }

        public MKThumbnailTool Tool
        {
            get { return tool; }
        }

        /// <summary>
        /// Shows the product at RowID. sCol.Keys[RowID] is a grid row index, and it is also used as
        /// the index into CodeBook.DataCollection. The file system is cleared and reloaded with
        /// that product's files, so later lookups and ApplyPicture act on this product only.
        /// </summary>
        private void UpdateGuiData()
        {
            Product p = _CodeBook.DataCollection[sCol.Keys[RowID]] as Product;
            if (sqlFileSystem == null)
                this.sqlFileSystem = new SQLFileSystem(Infrastructure.DbEngine);
            sqlFileSystem.Clear();
            sqlFileSystem.LoadFilesFromLevel(SQLLevels.DbSystem, p.IDProduct);
            SQLFile pictureFile = null;
            if (!string.IsNullOrEmpty(p.IDPicture))
            {
                pictureFile = sqlFileSystem.GetFileByID(p.IDPicture);
            }
            // Without a picture file or its data there is nothing to resize, so the else branch
            // disables the tool and both apply buttons and fills only the labels.
            if (pictureFile != null && pictureFile.Data != null)
            {
                tool.Enabled = true;

                // načítanie dát
                Image originalImage;
                using (MemoryStream ms = new MemoryStream(pictureFile.Data))
                {
                    originalImage = Image.FromStream(ms);
                    ms.Close();
                }

                // naplnenie labelov názvami obrázkov
                lPicture.Text = string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2583), p.CatalogueNumber, p.Name);
                lThumbnail.Text = string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2584), p.Picture);

                // The apply buttons are enabled only here, for a product whose picture data was
                // loaded, so Apply cannot be clicked for a product without an image.
                btnApply.Enabled = true;
                btnApplyAll.Enabled = true;

                // updatenutie údajov v GUI
                tool.UpdateGuiData(originalImage);
            }
            else
            {
                // The thumbnail label gets an empty name because no thumbnail can be generated for
                // this product.
                lPicture.Text = string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2583), p.CatalogueNumber, p.Name);
                lThumbnail.Text = string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2584), string.Empty);

                tool.Enabled = false;
                btnApply.Enabled = false;
                btnApplyAll.Enabled = false;
            }
        }

        /// <summary>
        /// Batch variant that loads the product at RowID and either refreshes the preview or only
        /// generates the thumbnail. Exceptions are logged and not rethrown; the tool is then
        /// disabled, so the caller skips ApplyPicture for this product.
        /// </summary>
        private void UpdateGuiData(int width, int height, bool Proportional, bool fixedWidth, DesignerGlobalConstants.Constants.EnumPictureSize pictureSize, bool batchMode)
        {
            try
            {

                Product p = _CodeBook.DataCollection[sCol.Keys[RowID]] as Product;
                if (sqlFileSystem == null)
                    this.sqlFileSystem = new SQLFileSystem(Infrastructure.DbEngine);
                sqlFileSystem.Clear();
                sqlFileSystem.LoadFilesFromLevel(SQLLevels.DbSystem, p.IDProduct);
                SQLFile pictureFile = null;
                if (!string.IsNullOrEmpty(p.IDPicture))
                {
                    pictureFile = sqlFileSystem.GetFileByID(p.IDPicture);
                }

                // When there is no picture data, tool.Enabled becomes false. btnApplyAll_Click
                // reads this flag to skip ApplyPicture, just as it does after an exception.
                if (pictureFile != null && pictureFile.Data != null)
                {
                    tool.Enabled = true;

                    // načítanie dát
                    Image originalImage;
                    using (MemoryStream ms = new MemoryStream(pictureFile.Data))
                    {
                        originalImage = Image.FromStream(ms);
                        ms.Close();
                    }

                    // naplnenie labelov názvami obrázkov
                    lPicture.Text = string.Format(lPicture.Tag.ToString(), p.Picture);
                    lThumbnail.Text = string.Format(lPicture.Tag.ToString(), p.Thumbnail);

                    // updatenutie údajov v GUI
                    // ak je batchmode, tak nieje potreba updatovat preview obrazok, ale len generovat novy thumbnail
                    if (!batchMode)
                        tool.UpdateGuiData(originalImage, width, height, Proportional, fixedWidth, pictureSize);
                    else
                        tool.GenerateThumbnail(originalImage, (pictureSize == DesignerGlobalConstants.Constants.EnumPictureSize.Absolute), Proportional, fixedWidth, width, height);
                }
                else
                    tool.Enabled = false;
            }
            catch (Exception ex)
            {
                tool.Enabled = false;
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure,
                    "UpdateGuiData(" + width + "," + height + ", " + Proportional + ", " + fixedWidth + ")");
            }
        }


        /// <summary>
        /// Naplnenie používateľského rozhrania
        /// </summary>
        private void UpdateGui()
        {
            // Passes this form's infrastructure to the embedded tool before any product is loaded
            // into it.
            Tool.Infrastructure = this._Infrastructure;

            // naplnenie zoznamu selektovaných
            for (int i = 0; i < CodeBook.DataGrid.SelectedRows.Count; i++)
            {
                // Keys are grid row indices, so sCol stays sorted in grid order whatever order
                // SelectedRows returns. SortedList.Add throws on a duplicate key, and the distinct
                // row indices avoid that.
                sCol.Add(CodeBook.DataGrid.SelectedRows[i].Index, CodeBook.DataGrid.SelectedRows[i]);
            }

            this.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2562);
            hPanel.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2562);

            this.btnApply.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2581);
            this.btnApplyAll.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2582);
            this.btnClose.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(74);

            // With LargeChange 1 the highest value the user can reach is Maximum, so scroll
            // positions map one to one onto sCol entries; for three selected rows the range is 0
            // to 2.
            hScrollBar.Maximum = sCol.Count - 1;
            hScrollBar.Minimum = 0;
            hScrollBar.LargeChange = 1;
            hScrollBar.SmallChange = 1;
            hScrollBar.Value = 0;

            ThemeColorManager.ThemeForm(this);
        }

        /// <summary>
        /// Stores the tool's current thumbnail for the product at RowID. Only products with a
        /// picture ID are processed, and nothing is written when the tool has no thumbnail. An
        /// existing thumbnail file is deleted and its references cleared before the new file is
        /// created.
        /// </summary>
        private void ApplyPicture()
        {
            Product product = CodeBook.DataCollection[sCol.Keys[RowID]] as Product;
            if (!string.IsNullOrEmpty(product.IDPicture))
            {
                // filename
                string filename = Path.GetFileNameWithoutExtension(product.Picture);
                // For a picture named shoe.png the thumbnail is named shoe_thumb.jpg and written
                // to the designer temp folder.
                filename = filename + "_thumb.jpg";

                // full path
                string full_path = Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.Temp, filename);

                // overenie existencie docasneho suboru
                if (File.Exists(full_path))
                    File.Delete(full_path);

                // save image as jpg, save to temp
                if (this.tool.Thumbnail != null)
                {
                    // Any earlier temp file with the same name was deleted just above, so this
                    // save writes a fresh JPEG.
                    this.tool.Thumbnail.Save(full_path, System.Drawing.Imaging.ImageFormat.Jpeg);
                    if (!string.IsNullOrEmpty(product.IDThumbnail))
                    {
                        sqlFileSystem.DeleteFile(product.IDThumbnail);
                        product.Thumbnail = string.Empty;
                        product.IDThumbnail = string.Empty;
                    }
                    // create file in SQLFS
                    SQLFile thumbnailFile = sqlFileSystem.CreateFile(SQLLevels.DbSystem, product.IDProduct, product.IDProduct, null);
                    
                            using (MemoryStream ms = new MemoryStream())
                            {
                                int w, h, size;
                                // The saved JPEG is read back and processed into ms. The stream is
                                // assigned as the thumbnail data only on success, but the product
                                // is updated either way.
                                if (ImageProcessor.CreateThumbnailFromFile(full_path, ms, Infrastructure, out w, out h, out size))
                {
                                    // assign Data from memory stream
                    thumbnailFile.AssignThumbnailFromStream(ms);
                                }
                    // update sstring properties
                    product.Thumbnail = filename;
                    // The new file's ID becomes the product's thumbnail reference, and
                    // product.Save persists it before the file's own properties are filled in.
                    product.IDThumbnail = thumbnailFile.ID.ToString();
                    product.Save();
                    // assign remaining properties to match a new file
                    thumbnailFile.OriginalFileName = Path.GetFileNameWithoutExtension(product.Thumbnail);
                    thumbnailFile.OriginalExtension = Path.GetExtension(full_path);
                    thumbnailFile.OriginalPath = Path.GetDirectoryName(full_path);
                    sqlFileSystem.SetFileDescription(thumbnailFile, thumbnailFile.OriginalExtension);
                    thumbnailFile.DataAssigned = true;
                            // The file's data is also assigned from the temp JPEG, with the width
                            // and height that CreateThumbnailFromFile reported.
                            thumbnailFile.AssignDataFromFile(full_path);
                            thumbnailFile.DataWidth = w;
                            thumbnailFile.DataHeight = h;
                    thumbnailFile.ImageType = 0;
                            ms.Close();
                    // deselect applied assignments
                    this.CodeBook.DataGrid.Rows[sCol.Keys[RowID]].Selected = false;
                        }
                    // Commits this product's file system changes. The grid row was deselected just
                    // above, so a processed product no longer counts as selected in the catalogue.
                    sqlFileSystem.ApplyChanges(product.IDProduct, product.IDISObject);
                }
            }
        }

        #region UDALOSTI

        /// <summary>
        /// A scroll value is a position in sCol, so it becomes RowID directly and the product is
        /// reloaded; errors are logged instead of propagated.
        /// </summary>
        private void hScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            try
            {
                if (!this.EventsDisabled)
                {
                    RowID = e.NewValue;
                    UpdateGuiData();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        private void ThumbFormAll_Shown(object sender, EventArgs e)
        {
            try
            {
                // UpdateGui must fill sCol before UpdateGuiData reads sCol.Keys[RowID], so these
                // calls must stay in this order.
                UpdateGui();
                UpdateGuiData();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Applies the current thumbnail to one product, removes that product from sCol and shows
        /// the next remaining one, closing the form when none remain.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            using (WaitFormHelper wf = new WaitFormHelper(Infrastructure, false))
            {
                try
                {
                    wf.SetInfoLabel(Infrastructure.LanguageManager.GetString(526));
                    wf.SetProgressBarMaxValue(1);
                    wf.Show();

                    ApplyPicture();

                    // RowID now points at the entry that followed the removed one. If the last
                    // entry was removed, RowID is clamped: with three entries and RowID 2, the
                    // list shrinks to two and RowID becomes 1.
                    sCol.RemoveAt(RowID);

                    if (sCol.Count > 0)
                    {
                        if (RowID > sCol.Count - 1)
                            RowID = sCol.Count - 1;

                        hScrollBar.Maximum = sCol.Count - 1;
                        // Setting Value from code does not raise Scroll, so the product is
                        // reloaded explicitly afterwards.
                        hScrollBar.Value = RowID;
                        UpdateGuiData();
                    }
                    else Close();

                    wf.SetProgressBarValue(1);
                }
                catch (Exception ex)
                {
                    ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
                }
            }
        }

        /// <summary>
        /// Náhľadové obrázky budú automaticky prepočítané a uložené podľa aktuálnych nastavení.
        /// </summary>
        private void btnApplyAll_Click(object sender, EventArgs e)
        {
            // Applies the current settings to every entry in sCol: each product is loaded in turn,
            // its thumbnail is regenerated and, when the tool stays enabled, stored.
            EventsDisabled = true;
            try
            {
                int width = 0;
                int height = 0;

                // These settings are read from the tool once before the loop, while the picture
                // size mode is read again for each product.
                bool Proportional = tool.Proportional;
                bool fixedWidth = tool.IsWidthLastChanged;
                bool fixEnlarge = !tool.Fit;

                WaitFormHelper wf = new WaitFormHelper(Infrastructure, false);
                tool.Cursor = Cursors.WaitCursor;
                try
                {
                    wf.SetInfoLabel(Infrastructure.LanguageManager.GetString(2580));
                    wf.SetProgressBarMaxValue(sCol.Count);
                    wf.Show();

                    for (int idx = 0; idx < sCol.Count; idx++)
                    {

                        DesignerGlobalConstants.Constants.EnumPictureSize pictureSize = tool.PictureSize;
                        switch (pictureSize)
                        {
                            case DesignerGlobalConstants.Constants.EnumPictureSize.Absolute:
                            {
                                width = tool.ImgWidth;
                                height = tool.ImgHeight;
                                break;
                            }
                            case DesignerGlobalConstants.Constants.EnumPictureSize.Percentual:
                            {
                                // In percent mode, ImgWidth 50 on an image 800 pixels wide gives
                                // 400 pixels, computed from the image currently shown in the tool.
                                double w = tool.OriginalImage.Width * (tool.ImgWidth / 100.0);
                                double h = tool.OriginalImage.Height * (tool.ImgHeight / 100.0);
                                width = Convert.ToInt32(w);
                                height = Convert.ToInt32(h);

                                // With more than one entry the raw percentage values are passed on
                                // instead, and batch mode gives them to GenerateThumbnail together
                                // with a non-absolute flag.
                                if (sCol.Count > 1)
                                {
                                    width = tool.ImgWidth;
                                    height = tool.ImgHeight;
                                }

                                break;
                            }
                        }

                        RowID = idx;
                        hScrollBar.Value = RowID;
                        // Batch mode is used only for more than one entry; a single product goes
                        // through tool.UpdateGuiData with these sizes instead of
                        // GenerateThumbnail.
                        UpdateGuiData(width, height, Proportional, fixedWidth, tool.PictureSize, sCol.Count > 1);

                        // tool.Enabled is false when the product had no picture data or loading
                        // failed, so such products are skipped.
                        if (tool.Enabled)
                            ApplyPicture();

                        wf.SetProgressBarValue(idx);
                    }
                }
                finally
                {
                    tool.Cursor = Cursors.Default;
                    if (wf != null)
                        wf.Dispose();
                    // The form closes after the loop whether the loop finished or threw; an
                    // exception then reaches the outer catch and is logged.
                    Close();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
            finally
            {
                // Scroll handling is turned back on even if closing the form or logging failed.
                EventsDisabled = false;
            }
        }
        #endregion
    }
}
