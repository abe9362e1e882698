/*
 * Provides the price list codebook: it loads price lists into a sorted collection, warns when
 * their number exceeds a licence limit, and opens edit windows for single entries. An Edit request
 * for a price list whose window is already open brings that window forward instead of opening a
 * second one. In the grid, name cells get image index 0 and a leading run of spaces, and supplier
 * cells show the supplier's name. The derived supplier codebook lists only the price lists of its
 * assigned Supplier, which must be set before PrepareData, because a null supplier leaves the
 * collection null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Drawing.Printing;
using System.Windows.Forms;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;


namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// Represents the codebook for pricelists
    /// </summary>
    public class PriceListsCodebook : BaseCodebook
    {
        /// <summary>
        /// Creates a user control that represents the client area of master window.
        /// </summary>
        /// <param name="editorMode">Edit mode to be used in this client control</param>
        /// <param name="index">BusinessObject index in the DataCollection</param>
        public override MasterEditForm GetMasterEditFormForEdit(EditorModes editorMode, int index)
        {
            // Only Edit mode looks for an open window, so New mode always builds a fresh form.
            if (editorMode == EditorModes.Edit)
            {
                MasterEditForm openedForm;

                // The entry at index is cast to PriceList, and its primary key identifies the open
                // window.
                openedForm = GetOpenedMasterForm(((PriceList)DataCollection[index]).PrimaryKey);
                if (openedForm != null)
                {
                    if (openedForm.WindowState == FormWindowState.Minimized)
                        openedForm.WindowState = FormWindowState.Normal;
                    
                    openedForm.Activate();
                    // Null tells the caller that no form was created, because the existing window
                    // has been restored and focused instead.
                    return null;
                }
            }

            MasterEditForm form = new MasterEditForm(this.GetType().Name, Infrastructure, Infrastructure.InterModuleMethodInvoker, editorMode);
            form.Codebook = this;
            form.DataCollection = this.DataCollection;

            // A New form gets no Index, so it is not tied to any entry in the collection.
            if (editorMode != EditorModes.New)
                form.Index = index;

            // Each form gets its own new edit control built from the stored type, which needs a
            // public parameterless constructor.
            form.ClientUserControl = (UserControl)System.Activator.CreateInstance(this.CLIENT_USER_CONTROL_TYPE);

            return form;
        }

        protected void AddProperty()
        {

        }

        public override void DeleteItem()
        {
            this.DeleteItem(this.Infrastructure.LanguageManager.GetString(368));
        }

        public override void PrepareGUI()
        {
            // Users without the settings-change permission get a read-only codebook.
            this.ReadOnly = !Infrastructure.IsAccessGranted("MANAGER.SETTING.CHANGE");
           
            base.PrepareGUI();
            this.HeaderText = this.Infrastructure.LanguageManager.GetString(365);

            this.InfoPanelPosition = BaseCodebook.InfoPanelPositionEnum.RIGHT;

            // For name cells, PaintCellBitmap chooses image index 0, which is this image only when
            // the list held no images before.
            this.ImageList.Images.Add(Properties.Resources.kostka);
        }

        public override void PrepareData()
        { 
            try
            {
                // The collection must be assigned before CheckRestrictions, because that check
                // counts its entries.
                DataCollection = new SortedCollection(Infrastructure.BusinessCore.GetPriceLists());
                this.CheckRestrictions();
            }
            catch (Exception exception)
            {
                // On failure the exception is logged and DataCollection keeps its previous value.
                ProtocolSender.Instance.LogException(exception, this.Infrastructure);
            }
        }

        public override string ModalWindowCaption
        {
            get
            {
                // When Infrastructure is not set, the caption is an empty string.
                return this.Infrastructure != null ? this.Infrastructure.LanguageManager.GetString(366) : string.Empty;
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PriceListsCodebook
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "PriceListsCodebook";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Checks restrictions for pricelist count
        /// </summary>
        private void CheckRestrictions()
        {
            try
            {
                // The restriction data is loaded before the demo flag and proxy list are read.
                Quaretix.InShop.Designer.Modules.MSRestrictions.Instance.TryLoadData();
                
                if (Quaretix.InShop.Designer.Modules.MSRestrictions.Instance.IsDemo)
                {
                }
                else
                {
                    // The check runs only when loading succeeded and a proxy list exists.
                    if (Quaretix.InShop.Designer.Modules.MSRestrictions.Instance.Loaded && Quaretix.InShop.Designer.Modules.MSRestrictions.Instance.RestrictionProxyList != null)
                    {
                        foreach (Quaretix.InShop.Designer.Modules.MSRestrictionProxy p in Quaretix.InShop.Designer.Modules.MSRestrictions.Instance.RestrictionProxyList)
                        {
                            if (p.Key == "pricelist_count")
                            {
                                // With 7 price lists and a limit of 5 the dialog appears, while a
                                // count equal to the limit shows nothing.
                                int count = this.DataCollection.Count; 
                                // The unboxing cast throws unless Value holds an int, and the
                                // catch below logs that exception.
                                int limit = (int)p.Value;

                                if (count > limit)
                                {
                                    Quaretix.InShop.Designer.GUI.Dialogs.StandardHTMLDialog.Show(this.Infrastructure.LanguageManager.GetString(0),
                                string.Format(
                                this.Infrastructure.LanguageManager.GetString(3792)
                                , this.Infrastructure.LanguageManager.GetString(3795), count, limit, MSRestrictions.Instance.Licence, p.Licence),
                                 MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                                
                                // Only the first proxy with the "pricelist_count" key is checked.
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors are logged and not rethrown, so a failed check never stops the data from
                // loading.
                ProtocolSender.Instance.LogException(exc, this.Infrastructure);
            }
        }


        protected override void PaintCellBitmap(object sender, PaintCellBitmapEventArgs e)
        {
            try
            {
                base.PaintCellBitmap(sender, e);

                // The comparison is ordinal-style and case-sensitive, so only a column named
                // exactly "name" gets the image.
                if (this.DataGrid.GridDefinition.Columns[e.GridViewCellPaintingEventArgs.ColumnIndex].Name.CompareTo("name") == 0)
                {
                    e.ImageIndex = 0;
                }
                
            }
            catch(Exception exc)            
            {
        		ProtocolSender.Instance.LogException(exc, this.Infrastructure);
        	}
        }

        protected override void CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                if (this.DataGrid != null && this.DataGrid.GridDefinition != null && this.DataGrid.GridDefinition.Columns.Count > 0)
                {
                    GridColumn column = this.DataGrid.GridDefinition.Columns[e.ColumnIndex];

                    // The name is lower-cased, so "Supplier" also matches, and a price list
                    // without a supplier yields a null value.
                    if (column.Name.ToLower() == "supplier")
                    {
                         e.Value = ((DataCollection[e.RowIndex] as PriceList).Supplier == null ? null : (DataCollection[e.RowIndex] as PriceList).Supplier.Name);
                    }
                    else
                        base.CellValueNeeded(sender, e);

                    // The seven-space prefix is added after the value is resolved, so a null name
                    // becomes only spaces.
                    if (this.DataGrid.GridDefinition.Columns[e.ColumnIndex].Name.CompareTo("name") == 0)
                        e.Value = "       " + e.Value;
                    
                }                
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, this.Infrastructure);
            }
        }

        /// <summary>
        /// This type is instantiated in GetMasterEditFormForEdit for each new edit form.
        /// </summary>
        private Type CLIENT_USER_CONTROL_TYPE = typeof(PriceListsCodebookEdit);
    }


    /// <summary>   
    /// Represents the codebook for pricelists of supplier
    /// </summary>
    [BaseClassType(typeof(PriceListsCodebook))]
    public class SupplierPriceListsCodebook : PriceListsCodebook
    {
        /// <summary>
        /// This supplier's price lists fill the collection in PrepareData.
        /// </summary>
        private Supplier supplier;

        /// <summary>
        /// Gets or sets the supplier
        /// </summary>
        public Supplier Supplier
        {
            get
            {
                return this.supplier;
            }
            set
            {
                this.supplier = value;
            }
        }

        public override void PrepareData()
        {
            // PrepareData reads the supplier's own list, so the restriction check and the
            // exception logging of the base are skipped.
            if (supplier != null)
                DataCollection = new SortedCollection(supplier.PriceLists);
            else
                DataCollection = null;
        }

        public override string WindowCaption
        {
            get
            {
                // Format string 375 receives the supplier's name as its first argument.
                return this.Infrastructure != null ? string.Format(this.Infrastructure.LanguageManager.GetString(375), supplier.Name) : string.Empty;
            }
        }
    }
}
