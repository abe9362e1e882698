/*
 * A user control that edits a product's surcharge links in a grid with one row per discount type
 * whose ID is over 100. Each row has a check box, the type description, and a combo box listing
 * discounts of that type. UpdateGui builds the rows and combo items, setting ActualProduct runs
 * UpdateGuiData to tick rows and select values from ProductInDiscounts, and UpdateObject writes
 * the grid back into that collection. EventsDisabled keeps OnDataChanged quiet while code fills
 * the grid, and ReadOnly blocks edits and skips the write-back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Codebooks;

namespace Quaretix.InShop.Designer.Modules
{
    public partial class ProductExtraPay : UserControl
    {
        #region Promenne a vlastnosti
        /// <summary>
        /// The product whose ProductInDiscounts the grid reads and writes. Both update methods use
        /// it without a null check, so a missing product only reaches their catch blocks and is
        /// logged.
        /// </summary>
        private Quaretix.InShop.BusinessLayer.Product _ActualProduct;
        /// <summary>
        /// Znak, že došlo ke změně na formuláři
        /// </summary>
        public EventHandler OnDataChanged;
        /// <summary>
        /// Read once in UpdateGui to set dataGrid.ReadOnly, so changing it later only affects the
        /// grid on the next UpdateGui call. CellBeginEdit, CellValueChanged and UpdateObject read
        /// it live.
        /// </summary>
        public bool ReadOnly { get; set; }
        #endregion

        #region Konstruktory
        private DesignerInfrastructure Infrastructure = null;
        /// <summary>
        /// Set to true while UpdateGui or UpdateGuiData fill cells, so those programmatic changes
        /// do not raise OnDataChanged. Both methods reset it in finally.
        /// </summary>
        private bool EventsDisabled = false; 

        /// <summary>
        /// Rows are built immediately from the given infrastructure. A failure is logged and leaves
        /// the grid possibly half filled.
        /// </summary>
        public ProductExtraPay(DesignerInfrastructure infrastructure)
        {
            try
            {
                InitializeComponent();
                this.Infrastructure = infrastructure;
                UpdateGui();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc,InstanceInfo.Infrastructure);
            }
        }
        #endregion

        #region Metody
        /// <summary>
        /// Aktualizuje stav GUI před připojení data objektu
        /// </summary>
        public void UpdateGui()
        {
            EventsDisabled = true;
            try
            {
                // Column headers come from numeric language-manager keys.
                ExtraPayLevel.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(2479);
                ExtraPayValue.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(2480);

                Quaretix.InShop.BusinessLayer.DiscountCollection discounts = null;
                // Only types with ID over 100 become rows. UpdateGuiData and UpdateObject use the
                // same threshold to pick surcharge links out of ProductInDiscounts, so all three
                // places must agree.
                Quaretix.InShop.BusinessLayer.DiscountTypeCollection discountTypesAll = Infrastructure.BusinessCore.PriceModule.DiscountTypes.GetView() as Quaretix.InShop.BusinessLayer.DiscountTypeCollection;
               
                if (ReadOnly) dataGrid.ReadOnly = true;

                // Clearing first makes a repeated call rebuild the rows instead of appending
                // duplicates.
                dataGrid.Rows.Clear(); 
                for (int i = 0; i < discountTypesAll.Count; i++)
                {
                    if (discountTypesAll[i].IDDiscountType > 100)
                    {
                        int idx = dataGrid.Rows.Add();

                        // The DiscountType stored in the Tag of column 1 is the row's identity.
                        // CellFormatting shows its Description, and UpdateGuiData matches links to
                        // rows by its ID.
                        dataGrid[1, idx].Tag = discountTypesAll[i];

                        // A new discount view is fetched for each row and filtered to this row's
                        // type by casting the type ID to EnumDiscountType.
                        discounts = Infrastructure.BusinessCore.GetDiscounts().GetView() as Quaretix.InShop.BusinessLayer.DiscountCollection;
                        discounts.DiscountType = (Quaretix.InShop.BusinessLayer.EnumDiscountType)discountTypesAll[i].IDDiscountType;
                        (dataGrid.Rows[idx].Cells[2] as DataGridViewComboBoxCell).DisplayMember = "FormatedValue";
                        (dataGrid.Rows[idx].Cells[2] as DataGridViewComboBoxCell).ValueMember = "IDDiscount";

                        // Items are Discount objects shown by FormatedValue. Because ValueMember
                        // is IDDiscount, the cell's Value is the int ID, which UpdateObject and
                        // UpdateGuiData compare against.
                        for (int j = 0; j < discounts.Count; j++)
                        {
                            (dataGrid.Rows[idx].Cells[2] as DataGridViewComboBoxCell).Items.Add(discounts[j]);
                        }
                        // A type with no discounts gets a read-only row, so it cannot be ticked or
                        // given a value.
                        if(discounts.Count == 0)
                        {
                             dataGrid.Rows[idx].ReadOnly = true; 
                        }
                    }
                }
                

            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc,InstanceInfo.Infrastructure);
            }
            finally
            {
                EventsDisabled = false;
            }
        }


        /// <summary>
        /// Aktualizuje stav GUI po aktualizaci objektu z dat
        /// </summary>
        public void UpdateGuiData()
        {
            // Every row is reset first, so types the product has no link for end up unticked with
            // no selection.
            EventsDisabled = true;
            try
            {
                //reset grid
                for (int i = 0; i < dataGrid.Rows.Count; i++)
                {
                    dataGrid[0, i].Value = false;
                    dataGrid[2, i].Value = null;
                }


                for (int i = 0; i < _ActualProduct.ProductInDiscounts.Count; i++)
                {
                    // For each surcharge link, the row with the same type is ticked and its combo
                    // set to the link's discount ID. If two links share a type, the later one
                    // wins. If the ID is not among the items, the row stays ticked with no value.
                    if (_ActualProduct.ProductInDiscounts[i].Discount.DiscountType > 100)
                    {
                        for (int j = 0; j < dataGrid.Rows.Count; j++)
                        {
                            if ((dataGrid[1, j].Tag as Quaretix.InShop.BusinessLayer.DiscountType).IDDiscountType == _ActualProduct.ProductInDiscounts[i].Discount.DiscountType)
                            {
                                dataGrid[0, j].Value = true;
                                DataGridViewComboBoxCell cell = (dataGrid.Rows[j].Cells[2] as DataGridViewComboBoxCell);
                               
                                for (int k = 0; k < cell.Items.Count; k++)
                                {
                                    if ((cell.Items[k] as Quaretix.InShop.BusinessLayer.Discount).IDDiscount == _ActualProduct.ProductInDiscounts[i].IDDiscount)
                                    {
                                        cell.Value =  ((cell.Items[k] as Quaretix.InShop.BusinessLayer.Discount).IDDiscount);
                                        break;
                                    }
                                }
                            }
                        }

                    }
                }

            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc,InstanceInfo.Infrastructure);
            }
            finally
            {
                EventsDisabled = false;
            }
        }

        /// <summary>
        /// Linear search of the combo's items by ID. Returns null when nothing matches or when the
        /// search throws, in which case the exception is logged.
        /// </summary>
        public Quaretix.InShop.BusinessLayer.Discount FindDiscount(int IDDiscount, DataGridViewComboBoxCell cell)
        {
            try
            {
                for (int i = 0; i < cell.Items.Count; i++)
                {
                    if ((cell.Items[i] as Quaretix.InShop.BusinessLayer.Discount).IDDiscount == IDDiscount) return cell.Items[i] as Quaretix.InShop.BusinessLayer.Discount;
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc,InstanceInfo.Infrastructure);
            }

            return null;
        }
        /// <summary>
        /// Aktualizace modelu dat
        /// </summary>
        public void UpdateObject()
        {
            try
            {
                // With ReadOnly set, the product is left untouched.
                if (ReadOnly) return;

                // Starts by treating every existing surcharge link as a candidate for deletion.
                // Each ticked row either claims a matching link, which removes it from this list,
                // or adds a new one; whatever is left is then removed. For example, links 7 and 9
                // with rows ticked for 9 and 12 keep 9, add 12 and remove 7.
                List<Quaretix.InShop.BusinessLayer.ProductInDiscount> deleted = new List<Quaretix.InShop.BusinessLayer.ProductInDiscount>(); 
                Quaretix.InShop.BusinessLayer.Discount discount;
                
                //vsechny
                for (int i = 0; i < _ActualProduct.ProductInDiscounts.Count; i++)
                {
                    if (_ActualProduct.ProductInDiscounts[i].Discount.DiscountType > 100) deleted.Add(_ActualProduct.ProductInDiscounts[i]);
                }


                for (int i = 0; i < dataGrid.Rows.Count; i++)
                {
                // A row only counts when it is ticked and has a chosen discount. A ticked row
                // without a value is treated like an unticked one.
                if (dataGrid[0, i].Value != null && (bool)dataGrid[0, i].Value && dataGrid[2, i].Value != null)
                    {
                        //novy
                        //find in combobox list
                        discount = FindDiscount((int)dataGrid[2, i].Value, (dataGrid[2, i] as DataGridViewComboBoxCell));

                        int idx = -1;
                        for (int j = 0; j < deleted.Count; j++)
                        {
                            if (deleted[j].IDDiscount == discount.IDDiscount)
                            {
                                idx = j;
                                break;
                            }
                        }


                        if (idx == -1)
                        {
                            //nemame -> pridat
                            Quaretix.InShop.BusinessLayer.ProductInDiscount pid = new Quaretix.InShop.BusinessLayer.ProductInDiscount(Infrastructure.BusinessCore, _ActualProduct, discount, true);
                            // The new link is added directly to the product's collection. Its
                            // IDDiscount cannot match anything still in deleted, because a
                            // matching ID would have claimed that entry instead.
                            _ActualProduct.ProductInDiscounts.Add(pid); 
                        }
                        else
                        {
                            deleted.RemoveAt(idx); 
                        }
                    }
                }
                //to zbyvajici ven
                for (int i = 0; i < deleted.Count; i++)
                {
                    // Each leftover link is located by IDDiscount in the current collection and
                    // removed at the position found. A link that cannot be found is skipped.
                    int idx = -1;
                    for (int j = 0; j < _ActualProduct.ProductInDiscounts.Count; j++)
                    {
                        if (_ActualProduct.ProductInDiscounts[j].IDDiscount == deleted[i].IDDiscount)
                        {
                            idx = j;
                            break;
                        }
                    }
                    if (idx > -1)   _ActualProduct.ProductInDiscounts.Remove(idx);
                }

               



                
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc,InstanceInfo.Infrastructure);
            }
        }
        #endregion

        #region Vlastnosti
        public Quaretix.InShop.BusinessLayer.Product ActualProduct
        {
            get
            {
                return _ActualProduct;
            }
            set
            {
                _ActualProduct = value;
                UpdateGuiData();
            }
        }

        #endregion

        #region Eventy

        /// <summary>
        /// Supplies column 1 text from the row's DiscountType Tag, the same text CellFormatting
        /// produces. The other columns keep their stored values.
        /// </summary>
        private void dataGrid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {

                if (e.RowIndex > -1)
                {
                    switch (e.ColumnIndex)
                    {
                        case 0:
                            break;


                        case 1:
                            if (dataGrid[1, e.RowIndex].Tag is Quaretix.InShop.BusinessLayer.DiscountType) e.Value = (dataGrid[1, e.RowIndex].Tag as Quaretix.InShop.BusinessLayer.DiscountType).Description;
                            break;

                        case 2:
                           
                            break;


                    }
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc,InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Reports user changes only, and only when the grid is not being filled and the control is
        /// not read-only.
        /// </summary>
        private void dataGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (OnDataChanged != null &&  !EventsDisabled &&  !ReadOnly) OnDataChanged(this, EventArgs.Empty);
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc,InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Column 1 stores no value; its text is produced at paint time from the Description of the
        /// DiscountType in the Tag.
        /// </summary>
        private void dataGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e.RowIndex > -1)
                {
                    switch (e.ColumnIndex)
                    {
                        case 0:
                            break;


                        case 1:
                            if (dataGrid[1, e.RowIndex].Tag is Quaretix.InShop.BusinessLayer.DiscountType) e.Value = (dataGrid[1, e.RowIndex].Tag as Quaretix.InShop.BusinessLayer.DiscountType).Description;
                            break;

                        case 2:
                            break;


                    }
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc,InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// After OnDataChanged, keeps the two editable columns consistent. Ticking a row preselects
        /// its first discount, or unticks it again when the combo is empty; unticking clears the
        /// discount; choosing a discount ticks the row. All of this runs only while a handler is
        /// attached and events are enabled.
        /// </summary>
        private void dataGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (OnDataChanged != null && !EventsDisabled)
                {
                    OnDataChanged(this, EventArgs.Empty);

                    if (e.ColumnIndex == 0 && e.RowIndex > -1)
                    {
                        if (dataGrid[e.ColumnIndex, e.RowIndex].Value != null && (bool)dataGrid[e.ColumnIndex, e.RowIndex].Value)
                        {
                            if ((dataGrid[2, e.RowIndex] as DataGridViewComboBoxCell).Items.Count > 0)
                            {
                                //preselect
                                dataGrid[2, e.RowIndex].Value = ((dataGrid[2, e.RowIndex] as DataGridViewComboBoxCell).Items[0] as Quaretix.InShop.BusinessLayer.Discount).IDDiscount;
                            }
                            else dataGrid[e.ColumnIndex, e.RowIndex].Value = false;
                        }
                        else
                        {
                            dataGrid[2, e.RowIndex].Value = null;
                        }
                    }

                    if (e.ColumnIndex == 2 && e.RowIndex > -1)
                    {
                        if (dataGrid[2, e.RowIndex].Value != null)
                        if (dataGrid[0, e.RowIndex].Value == null || !(bool)dataGrid[0, e.RowIndex].Value)  dataGrid[0, e.RowIndex].Value = true; 
                    }
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc,InstanceInfo.Infrastructure);
            }
        }

        private void dataGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Cancels every edit while ReadOnly is true, whatever dataGrid.ReadOnly currently says.
        /// </summary>
        private void dataGrid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (ReadOnly) e.Cancel = true;
        }

        /// <summary>
        /// Adjusts the combo editing control so its drop-down can be up to 500 px tall, with
        /// IntegralHeight off so the height is not rounded to whole items.
        /// </summary>
        private void dataGrid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            ComboBox cb;
            if ((cb = e.Control as ComboBox) != null)
            {
                cb.IntegralHeight = false;
                cb.DropDownHeight = 500;
                cb.MaxDropDownItems = 25; 
            }
        }
        #endregion
    }
}
