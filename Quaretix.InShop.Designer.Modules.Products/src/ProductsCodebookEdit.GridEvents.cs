/*
 * Handles the events of the product editor's grids, tabs, toolbar and drag-and-drop. In the
 * relations grid, a product typed into a blank row or dropped from a codebook becomes a coupled
 * product of ActualItemObject. The two parameters grids format property values for the selected
 * language and send editing to a separate property editor. The amount-prices grid creates and
 * removes quantity prices. Edits to the product are reported through DataChanged, and, as a
 * changes listener, the editor refreshes its cached business objects when updated items arrive and
 * then redraws itself through UpdateGUIData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using PropertyCollection = Quaretix.InShop.BusinessLayer.PropertyCollection;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.Designer.Modules
{
    public partial class ProductsCodebookEdit : UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl, IChangesListener        
    {
        #region private incomming event handlers
        /// <summary>
        /// Allows an edit only in rows that don't yet hold a CoupledProduct, so a relation can be
        /// entered once and not retyped afterwards. In read-only mode every edit is cancelled. When
        /// the edit goes ahead, the master form's Cancel is disabled, and dgRelations_CellEndEdit
        /// enables it again.
        /// </summary>
        private void dgRelations_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (this.ReadOnly)
            {
                e.Cancel = true;
                return;
            }

            // The grid's Tag holds the collection of relations being shown. When it is null the
            // row check is skipped and the edit is allowed.
            BasicCollection dgRelationsCollection = (BasicCollection)dgRelations.Tag;
            
            // One time edit
            if (dgRelationsCollection != null)
            {
                // Any exception while reading the row is swallowed and leaves e.Cancel as it was,
                // so the edit is then allowed.
                try
                {
                    DataGridViewRow actRow = dgRelations.Rows[e.RowIndex];
                    object currentRowData = actRow.Tag;

                    if (currentRowData != null)
                    {
                        // A row whose Tag is a CoupledProduct is an existing relation and stays
                        // locked. A null Tag or a Product Tag keeps the row editable.
                        CoupledProduct relationItem = currentRowData as CoupledProduct;
                        if (relationItem != null)
                            e.Cancel = true;
                    }

                }
                catch
                {

                }
            }

            // Cancel is disabled only when the edit really starts, so each DisableCancel here is
            // paired with the EnableCancel in dgRelations_CellEndEdit.
            if (!e.Cancel)
                MasterEditForm.DisableCancel();
        }

        private void dgRelations_KeyDown(object sender, KeyEventArgs e)
        {
        }
        
        private void dgRelations_CellErrorTextNeeded(object sender, DataGridViewCellErrorTextNeededEventArgs e)
        {
        }

        /// <summary>
        /// Turns a Product chosen in column 1 or 2 into a new relation of the edited product. It
        /// checks for a duplicate in the grid's CoupledProductCollection and creates the relation
        /// in the coupling direction with the current significance. The relation's ordering is
        /// placed after the current maximum. The product is then written into columns 1 to 3, the
        /// relation is stored in the row Tag, and a new blank row is appended.
        /// </summary>
        private void dgRelations_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex > 0 && e.ColumnIndex <= 2)
            {
                object newObject = dgRelations.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                if (newObject != null && newObject is Product)
                {
                    object currentRowData = dgRelations.Rows[e.RowIndex].Tag;
                    // Only a blank row (null Tag) or a row still tagged with a Product becomes a
                    // new relation. A row already tagged with a CoupledProduct is left unchanged.
                    if (currentRowData == null || currentRowData is Product)
                    {
                        Product currentRelationItem = newObject as Product;
                        CoupledProduct.EnumCoupledSignficance sign = getCurrentSignificance();
                        // The maximum ordering is read before the new relation is added, so the
                        // new item sorts after every existing one. For example, with a maximum of
                        // 4 the new relation gets ordering 5.
                        short maxOrdering = GetMaxRelationOrdering();

                        CoupledProductCollection coupledProductCollection = dgRelations.Tag as CoupledProductCollection;
                        if (coupledProductCollection != null)
                        {
                            // When the chosen product is already in the collection, the user sees
                            // its catalogue number in a message and the row is cleared instead of
                            // getting a second relation.
                            if (coupledProductCollection.ContainsBanded(currentRelationItem))
                            {
                                string msg = string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(
                                    "ProductsCodebookEdit.msgProductAlreadyBanded"),
                                    currentRelationItem.CatalogueNumber);
                                string capt = InstanceInfo.Infrastructure.LanguageManager.GetString(
                                    "ProductsCodebookEdit.captionProductAlreadyBanded");
                                MessageBox.Show(msg, capt, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                clearRelationsGridRow(e.RowIndex);
                                return;
                            }
                        }

                        CoupledProduct cpNewItem = null;
                        // _couplingDirection decides the direction. With CURRENTISMAIN the edited
                        // product is the main one (AddNewCoupledProduct); otherwise it is the
                        // coupled side (AddNewCoupledToProduct).
                        if (this._couplingDirection == EnumCouplingDirection.CURRENTISMAIN)
                            cpNewItem = ActualItemObject.AddNewCoupledProduct(currentRelationItem, sign);                        
                        else cpNewItem = ActualItemObject.AddNewCoupledToProduct(currentRelationItem, sign);
                        
                        // The ordering is one above the current maximum and cast back to short; a
                        // large maximum can wrap around when cast.
                        cpNewItem.Ordering = (short)(maxOrdering + 1);
                        // Columns 1 and 2 both hold the same Product object, and column 3 holds
                        // its manufacturer name as text.
                        dgRelations.Rows[e.RowIndex].Cells[1].Value = currentRelationItem;
                        dgRelations.Rows[e.RowIndex].Cells[2].Value = currentRelationItem;
                        dgRelations.Rows[e.RowIndex].Cells[3].Value = currentRelationItem.ManufacturerName;
                        // With the CoupledProduct in the row Tag, dgRelations_CellBeginEdit
                        // refuses later edits of this row. dgRelations_CellPainting and
                        // dgRelations_CellToolTipTextNeeded also stop treating it as the blank
                        // entry row.
                        dgRelations.Rows[e.RowIndex].Tag = cpNewItem;
                        DataChanged();
                        // A new blank row is appended so the user can enter the next product
                        // straight away.
                        addEmptyRelationRow();
                        UpdateRelationButtons();
                    }
                }

            }
            // Runs at the end of every cell edit, including edits in other columns and non-product
            // values. It balances the DisableCancel made when the edit began.
            MasterEditForm.EnableCancel();
        }

        private void dgRelations_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (!dgRelations.CurrentCell.IsInEditMode)
            {
            }
        }

        private void dgRelations_NewRowNeeded(object sender, DataGridViewRowEventArgs e)
        {
        }

        /// <summary>
        /// Keeps columns 1 and 2 in step: the changed column's value is copied into the other one.
        /// Column 3 shows the manufacturer of a Product value and is emptied for anything else,
        /// null included. For example, picking a product in column 2 also fills column 1 with it
        /// and column 3 with its ManufacturerName.
        /// </summary>
        private void dgRelations_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex > 0 && e.ColumnIndex <= 2)
            {
                object value = dgRelations.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;

                if (e.ColumnIndex == 1) dgRelations.Rows[e.RowIndex].Cells[2].Value = value;
                else dgRelations.Rows[e.RowIndex].Cells[1].Value = value;

                if (value is Product)
                {
                    dgRelations.Rows[e.RowIndex].Cells[3].Value = (value as Product).ManufacturerName;
                }
                else dgRelations.Rows[e.RowIndex].Cells[3].Value = string.Empty;
            }        
        }

    

        /// <summary>
        /// Draws only blank entry rows (null Tag) in columns after 0; all other cells use the
        /// grid's default painting. In the current row, cells other than the current cell are drawn
        /// without selection background and content, and their formatted value is then drawn in
        /// grey. Other blank-row cells get the default parts plus a focus rectangle. Setting
        /// e.Handled keeps the grid from painting over this.
        /// </summary>
        private void dgRelations_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                if (e.ColumnIndex > 0)
                {
                    object rowTag = dgRelations.Rows[e.RowIndex].Tag;
                    if (rowTag == null)
                    {
                        bool PaintBorder = false;
                        DataGridViewPaintParts parts = e.PaintParts;
                        if (dgRelations.CurrentCell.RowIndex == e.RowIndex &&
                            dgRelations.CurrentCell.ColumnIndex != e.ColumnIndex)
                        { //prepinani tabulatorem z .. na current
                            e.CellStyle.ForeColor = Color.Black;
                            // Leaving out the selection background and the normal content makes
                            // the grey text drawn below the only visible content of these cells.
                            parts = parts - (int)DataGridViewPaintParts.SelectionBackground;
                            parts = parts - (int)DataGridViewPaintParts.ContentForeground;
                        }
                        else
                        {
                            PaintBorder = true;
                        }
                        e.Paint(e.ClipBounds, parts);
                        if (PaintBorder)
                            e.Paint(e.ClipBounds, DataGridViewPaintParts.Focus);
                        else
                            if (e.ColumnIndex > 0)
                        {
                            // The height of "H" in the cell font stands in for one text line, and
                            // the text starts half of the remaining height down. For example, a
                            // 22-pixel cell with 15-pixel text gives (22-15)/2 = 3, so the text is
                            // drawn 3 pixels below the top and 1 pixel in from the left.
                            SizeF s = e.Graphics.MeasureString("H", e.CellStyle.Font);
                            float Ypixels = s.Height;
                            int YoffsetText = (e.CellBounds.Height - (int)Ypixels) / 2;
                            e.Graphics.DrawString(e.FormattedValue.ToString(),
                                e.CellStyle.Font,
                                System.Drawing.Brushes.Gray,
                                (float)(e.CellBounds.X + 1),
                                (float)(e.CellBounds.Y + YoffsetText));
                        }

                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Offers a link drop only when the editor isn't read-only and the payload is a codebook
        /// DragData whose DragName is "PRODUCT". Because of ToUpper, "product" and "Product" also
        /// match.
        /// </summary>
        private void dgRelations_DragOver(object sender, DragEventArgs e)
        {
            if (this.ReadOnly)
            {
                e.Effect = DragDropEffects.None;
            }
            else
            {
                // Any payload other than a DragData yields null and is refused.
                Codebooks.BaseCodebook.DragData dd = (Codebooks.BaseCodebook.DragData)e.Data.GetData(
              typeof(Codebooks.BaseCodebook.DragData));
                if (dd != null && dd.DragName.ToUpper() == "PRODUCT")
                    e.Effect = DragDropEffects.Link;
                else
                    e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Adds a relation for each dropped item, using the coupling direction and the current
        /// significance. The grid is then rebuilt from the product with ShowProductRelations
        /// instead of editing rows one by one. An ESelfBandedProduct thrown for one item skips only
        /// that item; other exceptions are not caught. For example, dropping three products where
        /// one throws gives two relations and a single DataChanged. If none is added, DataChanged
        /// is not raised.
        /// </summary>
        private void dgRelations_DragDrop(object sender, DragEventArgs e)
        {
            Codebooks.BaseCodebook.DragData dd = (Codebooks.BaseCodebook.DragData)e.Data.GetData(
              typeof(Codebooks.BaseCodebook.DragData));
            if (dd.DragName.ToUpper() == "PRODUCT")
            {
                dd.Target = dgRelations;
                CoupledProduct.EnumCoupledSignficance sign = getCurrentSignificance();
                int added = 0;
                for (int i = 0; i < dd.Data.Length; i++)
                {
                    Product currentRelationItem = dd.Data[i] as Product;
                    try
                    {
                        if (_couplingDirection == EnumCouplingDirection.CURRENTISMAIN)
                            ActualItemObject.AddNewCoupledProduct(currentRelationItem, sign);
                        else ActualItemObject.AddNewCoupledToProduct(currentRelationItem, sign);
                        added++;
                    }
                    catch (ESelfBandedProduct)
                    {
                    }
                }
                if (added>0)
                    DataChanged();

                ShowProductRelations();
            }
        }

        /// <summary>
        /// Gives a tooltip only to blank entry rows in columns after 0, the same cells that
        /// dgRelations_CellPainting draws as placeholders.
        /// </summary>
        private void dgRelations_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex > 0)
            {
                object rowTag = dgRelations.Rows[e.RowIndex].Tag;
                if (rowTag == null)
                {
                    e.ToolTipText = InstanceInfo.Infrastructure.LanguageManager.GetString("ProductsCodebookEdit.dgRelations.ToolTip");
                }
            }
        }        

        private void tcRelationTypes_Selecting(object sender, TabControlCancelEventArgs e)
        {
        }

        /// <summary>
        /// The single relations panel is moved onto the newly selected tab page, and the relations
        /// are then shown again for that tab.
        /// </summary>
        private void tcRelationTypes_Selected(object sender, TabControlEventArgs e)
        {
            if (e.TabPage != null)
                panelRelations.Parent = e.TabPage;
            ShowProductRelations();
        }

        private void dgParameters_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
        }
    
        /// <summary>
        /// Formats only column 2 of data rows, in the language returned by GetSelectedLanguageID. A
        /// trailing " *" marks a value taken from a default or a field with nothing stored for this
        /// product. Text properties show the product's value for that language. Failing that, a
        /// codebook text property lists its chosen values, and otherwise the property's default
        /// text is shown with " *". Intervals appear as "from—to", logic values as localized
        /// Yes/No, and other types as ParamValue or DefaultValue.
        /// </summary>
        private void dgParameters_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex == 2 && e.RowIndex >= 0)
            {
                int langId = GetSelectedLanguageID();
                ProductPropertyRefinement ppr = dgParameters.Rows[e.RowIndex].DataBoundItem as ProductPropertyRefinement;
                if (ppr.Property.Type == (int)Property.EnumType.PTCTEXTVALUE || ppr.Property.Type == (int)Property.EnumType.PTTEXT)
                {
                    e.FormattingApplied = true;
                    object val = ppr.GetParamValueForLang(langId);    

                    if (val != null)
                    {
                        e.Value = val.ToString();
                    }
                    else
                    {
                        // The chosen codebook values are joined in list order with ", ", and
                        // values missing in the language are skipped. For example, "red", null,
                        // "blue" gives "red, blue". If every value is missing, the cell shows an
                        // empty string.
                        if (ppr.Property.Type == (int)Property.EnumType.PTCTEXTVALUE && ppr.ProductPropertyTextValueRefinements.Count > 0)
                        {
                            // konkretni hodnoty ciselniku
                            string propertyVal = string.Empty;                      
                      
                            for (int i = 0; i < ppr.ProductPropertyTextValueRefinements.Count; i++)
                            {
                                ProductPropertyTextValueRefinement pptvr = ppr.ProductPropertyTextValueRefinements[i];
                                object objPropertyVal = pptvr.PropertyTextValue.GetValueForLang(langId);
                                if (objPropertyVal != null)
                                {
                                    if (!String.IsNullOrEmpty(propertyVal))
                                        propertyVal += ", ";
                                    propertyVal += objPropertyVal.ToString();
                                }
                            }
                            e.Value = propertyVal;
                            return;
                        }
                        else
                        {
                            // defaultni nebo zadna
                            if (ppr.Property.DefaultPropertyTextValue != null)
                            {
                                val = ppr.Property.DefaultPropertyTextValue.GetValueForLang(langId);                            
                                if (val != null)
                                {
                                    e.Value = val.ToString() + " *";
                                    return;
                                }                                
                            }
                            e.Value = string.Empty;                            
                        }                       
                    }
                }
                else
                    if (ppr.Property.Type == (int)Property.EnumType.PTINTERVALDATETIME)
                    {
                        e.FormattingApplied = true;
                        e.Value = ppr.DateFrom.ToString() + "—" + ppr.DateTo.ToString();
                        // A DB_DateFrom equal to DateTime.MinValue means no start date is stored,
                        // so the shown interval is flagged with " *". Only the start field is
                        // checked.
                        if (ppr.DB_DateFrom == DateTime.MinValue) e.Value += " *";
                    }
                    else if (ppr.Property.Type == (int)Property.EnumType.PTDATETIME)
                    {
                        e.FormattingApplied = true;
                        e.Value = ppr.DefaultDate.ToString();
                        if (ppr.DB_DefaultDate == DateTime.MinValue) e.Value += " *";
                    }
                    else if (ppr.Property.Type == (int)Property.EnumType.PTINTERVALNUMERIC)
                    {
                        e.FormattingApplied = true;
                        e.Value = ppr.NumberFrom.ToString() + "—" + ppr.NumberTo.ToString();
                        // Int32.MinValue plays the same role for the stored start of a numeric
                        // interval.
                        if (ppr.DB_NumberFrom == Int32.MinValue) e.Value += " *";
                    }
                    else if (ppr.Property.Type == (int)Property.EnumType.PTLOGIC)
                    {
                        e.FormattingApplied = true;
                        // DefaultValue is unboxed to bool, so here it must hold a bool. A null
                        // DB_DefaultBool marks the shown value as a default.
                        if ((bool)ppr.DefaultValue)
                            e.Value = infrastructure.LanguageManager.GetString("Yes");
                        else e.Value = infrastructure.LanguageManager.GetString("No");
                        if (ppr.DB_DefaultBool == null) e.Value += " *";
                    }
                    else
                    {
                        e.FormattingApplied = true;
                        // When both ParamValue and DefaultValue are null, e.Value keeps the value
                        // the grid supplied, while FormattingApplied is still set to true.
                        if (ppr.ParamValue != null) e.Value = ppr.ParamValue.ToString();
                        else if (ppr.DefaultValue != null) e.Value = ppr.DefaultValue.ToString() + " *";
                    }
            }
        }
        
        /// <summary>
        /// Mirrors the grid selection into lbParameters by row index. This assumes the list box
        /// lists the same items in the same order as the grid.
        /// </summary>
        private void dgParameters_SelectionChanged(object sender, EventArgs e)
        {
            if (dgParameters.SelectedRows.Count > 0)
                lbParameters.SelectedIndex = dgParameters.SelectedRows[0].Index;
        }

        /// <summary>
        /// Mirrors the selection the same way for the selectable parameters list box.
        /// </summary>
        private void dgSelectableParameters_SelectionChanged(object sender, EventArgs e)
        {
            if (dgSelectableParameters.SelectedRows.Count > 0)
                lbSelectableParameters.SelectedIndex = dgSelectableParameters.SelectedRows[0].Index;
        }

        /// <summary>
        /// Formats column 2 of the selectable parameters, but only for PTTEXT and PTCTEXTVALUE;
        /// other types keep the grid's own formatting. Codebook values are joined with "," and no
        /// space. Unlike the parameters grid, a value missing in the language still adds an empty
        /// entry. For example, "red", null, "blue" gives "red,,blue".
        /// </summary>
        private void dgSelectableParameters_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex == 2 && e.RowIndex >= 0)
            {
                int langId = GetSelectedLanguageID();
                ProductPropertyRefinement ppr = dgSelectableParameters.Rows[e.RowIndex].DataBoundItem as ProductPropertyRefinement;
                if (ppr.Property.Type == (int)Property.EnumType.PTTEXT)
                {
                    e.FormattingApplied = true;
                    object val = ppr.GetParamValueForLang(langId);    

                    if (val != null) e.Value = val.ToString();
                    else
                    {
                        // defaultni hodnota nebo nic
                        if (ppr.Property.DefaultPropertyTextValue != null)
                        {
                            val = ppr.Property.DefaultPropertyTextValue.GetValueForLang(langId);                            
                            if (val != null)
                            {
                                e.Value = val.ToString() + " *";
                                return;
                            }
                        }
                        e.Value = string.Empty;
                    }
                }
                if (ppr.Property.Type == (int)Property.EnumType.PTCTEXTVALUE)
                {
                    e.FormattingApplied = true;
                    List<String> values = new List<string>();
                    foreach (ProductPropertyTextValueRefinement pptvr in ppr.ProductPropertyTextValueRefinements)
                    {
                        object val = pptvr.PropertyTextValue.GetValueForLang(langId);
                        if (val != null) values.Add(val.ToString());
                        else
                            values.Add(string.Empty);
                    }
                    string res = string.Empty;
                    for (int i = 0; i < values.Count; i++)
                    {
                        string str = values[i];
                        res += str;
                        if (i < values.Count - 1) res += ",";
                     }
                     e.Value = res;
                }
            }

        }

        /// <summary>
        /// When the editor isn't read-only, focus moves to the selected property's editor control,
        /// so the grid only serves to pick a property.
        /// </summary>
        private void dgParameters_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (_readOnly)
            {
                e.Cancel = true;
            }
            else
            {
                if (e.RowIndex >= 0)
                {
                    IProductPropertyInterface propertyEditControl = getSelectedPropertyEditor();
                    propertyEditControl.Focus();
                }             
            }
            // do not permit editing in the dg itself!
            e.Cancel = true;
        }

        /// <summary>
        /// Tab in the parameters grid moves into the property editor instead of to the next cell.
        /// Setting e.Handled stops the grid from also acting on the key.
        /// </summary>
        private void dgParameters_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Tab)
            {
                IProductPropertyInterface propertyEditControl = getSelectedPropertyEditor();
                propertyEditControl.Focus();
                e.Handled = true;
            }
        }
        
        private void dgParameters_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Tab)
            {
            }
        }
               
        private void lblParameterName_TextChanged(object sender, EventArgs e)
        {
        }
        
        private void tsParamsInfo_Resize(object sender, EventArgs e)
        {
        }
         
        /// <summary>
        /// Opens the property codebook editor for the selected parameter's property. It needs the
        /// editor to be editable and _settingChangeGranted to be set. While the edit runs,
        /// editingPropertyID holds the property's ID, which ApplyChanges compares when deciding
        /// whether to redraw. The finally block resets it to 0 even if the edit throws.
        /// </summary>
        private void tsEditParam_Click(object sender, EventArgs e)
        {
            if (_readOnly || !_settingChangeGranted)
                return;
            if (this.ActualObjectProperty != null)
            {
                editingPropertyID = this.ActualObjectProperty.IDProperty;
                try
                {
                    editProperty(this.ActualObjectProperty.Property);
                    ShowSelectedProductProperty();
                }
                finally
                {
                    editingPropertyID = 0;
                }
            }
        }        

        /// <summary>
        /// Spusti editaci vlastnosti, pokud je zmenena, updatuje se na ni odkaz v okne parametru.
        /// </summary>
        /// <param name="property">Editovana vlastnost</param>
        private void editProperty(Property property)
        {
            // An empty PropertyCollection from the business core is passed to the codebook helper
            // together with onPropertyEdited, which receives the edited object.
            PropertyCollection pcol = infrastructure.BusinessCore.GetEmptyCollection(typeof(PropertyCollection)) as PropertyCollection;
            CodebookHelper.ShowEditFormForOneItem(property, pcol, typeof(PropertiesCodebookEdit), typeof(PropertiesCodebookEdit).Name, infrastructure, onPropertyEdited);
        }
        
        /// <summary>
        /// When the edited object is a Property matching the selected parameter or the selected
        /// selectable parameter, the cached Property is replaced with one rebuilt from the business
        /// core by ID. Other objects are ignored. For the selectable grid, the binding is also
        /// reset and the grid and its parent redrawn, so the cell formatting reads the new property
        /// data.
        /// </summary>
        private void onPropertyEdited(BaseBusinessObject bbo)
        {
            Property prop = bbo as Property;

            if (prop != null)
            {
                if (this.ActualObjectProperty != null && prop.IDProperty == this.ActualObjectProperty.IDProperty)
                    this.ActualObjectProperty.Property = new Property(infrastructure.BusinessCore, prop.IDProperty);

                if (this.ActualObjectSelectableProperty != null && prop.IDProperty == this.ActualObjectSelectableProperty.IDProperty)
                {
                    this.ActualObjectSelectableProperty.Property = new Property(infrastructure.BusinessCore, prop.IDProperty);

                    if (dgSelectableParameters.DataSource is BindingSource)
                        (dgSelectableParameters.DataSource as BindingSource).ResetBindings(false);
                    dgSelectableParameters.Refresh();
                    dgSelectableParameters.Invalidate();
                    dgSelectableParameters.Parent.Refresh();
                }
            }
        }

        /// <summary>
        /// Spusti editaci nastazene vlastnosti z seznamu vyberovych vlastnosti, pokud je zmenena, updatuje se na ni odkaz v okne parametru.
        /// </summary>
        private void tsEditSelectableParam_Click(object sender, EventArgs e)
        {
            // Unlike tsEditParam_Click, this handler checks only ReadOnly and leaves
            // editingPropertyID at its current value.
            if (ReadOnly) return;
            if (this.ActualObjectSelectableProperty != null)
            {
                editProperty(this.ActualObjectSelectableProperty.Property);
                ShowSelectedProductSelectableProperty();
                dgSelectableParameters.Refresh();
            }
        }

        #endregion
        #region private incomming event handlers Product amount prices
        /// <summary>
        /// DataChanged is raised only while eventsDisabled is false, so text set while it is true
        /// doesn't mark the product as changed.
        /// </summary>
        private void leAmount_TextChanged(object sender, EventArgs e)
        {
            if (!eventsDisabled) DataChanged();
        }

        private void leDefaultAmount_TextChanged(object sender, EventArgs e)
        {
            if (!eventsDisabled) DataChanged();
        }

        #endregion

        #region private undone


        /// <summary>
        /// Uses the same eventsDisabled guard as the amount fields.
        /// </summary>
        private void lePrice_TextChanged(object sender, EventArgs e)
        {
            if (!eventsDisabled) DataChanged();
        }

        private void lePriceVAT_TextChanged(object sender, EventArgs e)
        {
            if (!eventsDisabled) DataChanged();
        }
#endregion

#region IChangesListener Members
        /// <summary>
        /// Lists the business types whose saved changes reach ApplyChanges. Of these, ApplyChanges
        /// acts on VATRate, Property and PropertyTextValue items.
        /// </summary>
        List<Type> IChangesListener.GetDependTypes()
        {
            List<Type> types = new List<Type>();
            types.Add(typeof(Manufacturer));
            types.Add(typeof(Product));
            types.Add(typeof(Discount));
            types.Add(typeof(VATRate));
            types.Add(typeof(Supplier));
            ///Tohle se netyka tuhle editace, ale pro tohle je i formular Levels
            types.Add(typeof(PriceList));
            types.Add(typeof(Property));
            types.Add(typeof(PropertyTextValue));
            types.Add(typeof(Level));
            return (types);
        }

        /// <summary>
        /// Handles only Updated items, matched by the lower-cased type name. The VAT rate is
        /// refreshed when it is the product's own rate. A changed property is refreshed in the
        /// refinements, the selectable props and the parameters. A text value is refreshed under
        /// the parameter whose property ID equals the item's ParentID. The GUI is rebuilt at most
        /// once at the end, and the item list is cleared. With no product loaded, the method
        /// returns and the list stays as it was.
        /// </summary>
        void IChangesListener.ApplyChanges(List<ChangeItem> items)
        {

            if (ActualItemObject == null) return;
            bool update = false;
            foreach (ChangeItem ci in items)
            {
                if (ci.ActionState != EnumSaveState.Updated)
                    // only updated items are processed
                    continue;
                switch (ci.Type.Name.ToLower())
                {
                    case "vatrate":
                        if (ActualItemObject.IDVATRate == ci.Key)
                        {
                            ActualItemObject.VATRate.Refresh();
                            update = true;
                        }
                        break;
                    case "property":
                        for (int i = 0; i < ActualItemObject.ProductPropertyRefinements.Count; i++)
                        {
                            if (ActualItemObject.ProductPropertyRefinements[i].IDProperty == ci.Key)
                            {
                                ActualItemObject.ProductPropertyRefinements[i].Property.Refresh();
                                // Refreshes the GUI unless the changed property is both the
                                // selected one and the one being edited, so an edit in progress is
                                // not redrawn under the user. With no selected property, the GUI
                                // is always refreshed.
                                if (this.ActualObjectProperty == null || this.ActualObjectProperty.IDProperty != ci.Key || ci.Key != this.editingPropertyID)
                                    update = true;
                                // Each list stops at its first match, so a property listed twice
                                // in the same list is refreshed once.
                                break;
                            }
                        }
                        // A match among the selectable properties always asks for a redraw, with
                        // no check against the property being edited.
                        for (int i = 0; i < ActualItemObject.SelectableProps.Count; i++)
                        {
                            if (ActualItemObject.SelectableProps[i].IDProperty == ci.Key)
                            {
                                ActualItemObject.SelectableProps[i].Property.Refresh();
                                update = true;
                                break;
                            }
                        }
                        for (int i = 0; i < ActualItemObject.ProductParameters.Count; i++)
                        {
                            if (ActualItemObject.ProductParameters[i].IDProperty == ci.Key)
                            {
                                ActualItemObject.ProductParameters[i].Property.Refresh();
                                if (this.ActualObjectProperty == null || this.ActualObjectProperty.IDProperty != ci.Key || ci.Key != this.editingPropertyID)
                                    update = true;
                                break;
                            }
                        }
                        break;

                    case "propertytextvalue":
                        for (int i = 0; i < ActualItemObject.ProductParameters.Count; i++)
                        {
                            if (ActualItemObject.ProductParameters[i].IDProperty == ci.ParentID)
                            {
                                for (int j = 0; j < ActualItemObject.ProductParameters[i].ProductPropertyTextValueRefinements.Count; j++)
                                {
                                    ProductPropertyTextValueRefinement pptvr = ActualItemObject.ProductParameters[i].ProductPropertyTextValueRefinements[j];
                                    if (pptvr.IDPropertyTextValue == ci.Key)
                                    {
                                        pptvr.PropertyTextValue.Refresh();
                                        // The redraw is skipped only when the value's property is
                                        // the one being edited and is also the selected one. For
                                        // example, with editingPropertyID 7 and selected property
                                        // 7, a value of property 7 causes no redraw; with selected
                                        // property 5 it does.
                                        bool noUpdateRequired = this.ActualObjectProperty != null && 
                                            this.editingPropertyID == pptvr.ProductPropertyRefinement.IDProperty &&
                                            this.editingPropertyID == this.ActualObjectProperty.IDProperty;
                                        if (!noUpdateRequired)
                                            update = true;
                                        break;
                                    }
                                }
                            }
                        }
                        break;
                }
            }
            if (update) UpdateGUIData();
            items.Clear();
        }
        private void tsRelations_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        #endregion

        #region private ABSTAIN

        /// <summary>
        /// Looks up a localized string under the "ProductsCodebookEdit." prefix. For example, key
        /// "DescriptionWarning.A" becomes "ProductsCodebookEdit.DescriptionWarning.A".
        /// </summary>
        private string getText(string key)
        {
            return InstanceInfo.Infrastructure.LanguageManager.GetString("ProductsCodebookEdit." + key);
        }

        #endregion

        #region private helper functions

        /// <summary>
        /// Shows a description editor warning in the warning panel: strong for WEWStrongWarning and
        /// normal for any other value. The text is looked up by the warning's enum name, and the
        /// warning goes under the "description" key.
        /// </summary>
        private void weDescription_OnWarning(object sender, GUI.Components.WYSIWYGEditor.WarningEventArgs e)
        {
            string warn = getText("DescriptionWarning." + e.warning.ToString());
            switch (e.warning)
            {
                case GUI.Components.WYSIWYGEditor.WarningEnum.WEWStrongWarning:
                    warningPanel1.AddStrongWarning(warn,null,null, "description");
                    break;
                default:
                    warningPanel1.AddWarning(warn,null,null,"description");
                    break;
            }
        }

        /// <summary>
        /// Works like the description handler but uses the "EnhDescriptionWarning." text keys. It
        /// files its warnings under the same "description" key.
        /// </summary>
        private void weEnhancedDescription_OnWarning(object sender, GUI.Components.WYSIWYGEditor.WarningEventArgs e)
        {
            string warn = getText("EnhDescriptionWarning." + e.warning.ToString());
            switch (e.warning)
            {
                case GUI.Components.WYSIWYGEditor.WarningEnum.WEWStrongWarning:
                    warningPanel1.AddStrongWarning(warn, null, null, "description");
                    break;
                default:
                    warningPanel1.AddWarning(warn, null, null, "description");
                    break;
            }
        }

        private void rbOnlyEndPrice_CheckedChanged(object sender, EventArgs e)
        {
        }

#endregion

        #region Product amount prices

        /// <summary>
        /// When the grid asks for a new row whose first cell has no Price yet, this creates an
        /// amount price on the product. The price uses the currency picked in cbCurrencies and the
        /// end-price list, with value -1.0 and minimum amount 0. The Price is kept in Cells[0].Tag,
        /// the row is formatted, and the cursor moves to column 1.
        /// </summary>
        private void dgAmountPrices_NewRowNeeded(object sender, DataGridViewRowEventArgs e)
        {
            Price price = null;
            if (e.Row.Cells[0].Tag == null)
            {
                // Nove pridani jedne ceny.
                PriceList pl = ActualItemObject.GetPriceListWithEndPricesEx();
                // cbCurrencies.Tag holds currency IDs in the combo's item order, so the selected
                // index maps to an ID. A SelectedIndex of -1 would throw here.
                int currencyId = (cbCurrencies.Tag as List<int>)[cbCurrencies.SelectedIndex];
                Currency currency = infrastructure.BusinessCore.GetCurrency(currencyId);
                price = ActualItemObject.AddNewAmountPrice(currency, pl, -1.0);
                price.MinAmount = 0.0;                
                e.Row.Cells[0].Tag = price;
                formatAmountPriceRow(e.Row.Index);
                dgAmountPrices.CurrentCell = dgAmountPrices.Rows[e.Row.Index].Cells[1];
                UpdateAmountPricesButtons();
                DataChanged();
            }
        }

        /// <summary>
        /// Appends a row and gives it a new Price the same way dgAmountPrices_NewRowNeeded does.
        /// Rows.Add returns the new row's index, which is then used for the Tag and the current
        /// cell.
        /// </summary>
        private void btnAddAmountPrice_Click(object sender, EventArgs e)
        {
            if (ReadOnly) return;
            int cnt = dgAmountPrices.Rows.Add();
            if (dgAmountPrices.Rows[cnt].Cells[0].Tag == null)
            {
                // Nove pridani jedne ceny.
                Price price = null;
                PriceList pl = ActualItemObject.GetPriceListWithEndPricesEx();
                int currencyId = (cbCurrencies.Tag as List<int>)[cbCurrencies.SelectedIndex];
                Currency currency = infrastructure.BusinessCore.GetCurrency(currencyId);
                price = ActualItemObject.AddNewAmountPrice(currency, pl, -1.0);
                price.MinAmount = 0.0;
                dgAmountPrices.Rows[cnt].Cells[0].Tag = price;
                dgAmountPrices.CurrentCell = dgAmountPrices.Rows[cnt].Cells[1];
                formatAmountPriceRow(cnt);
                UpdateAmountPricesButtons();
                DataChanged();
            }
        }

        /// <summary>
        /// Inserts a blank row at iRow, so the row previously there moves down, or appends one when
        /// the index check fails. It then creates the row's Price like the other add paths.
        /// </summary>
        private void AddAmountPriceRow(int iRow)
        {
            if (dgAmountPrices.Rows.Count >= iRow - 1)
                dgAmountPrices.Rows.Insert(iRow, 1);
            else
                iRow = dgAmountPrices.Rows.Add();
            if (dgAmountPrices.Rows[iRow].Cells[0].Tag == null)
            {
                // Nove pridani jedne ceny.
                Price price = null;
                PriceList pl = ActualItemObject.GetPriceListWithEndPricesEx();
                int currencyId = (cbCurrencies.Tag as List<int>)[cbCurrencies.SelectedIndex];
                Currency currency = infrastructure.BusinessCore.GetCurrency(currencyId);
                price = ActualItemObject.AddNewAmountPrice(currency, pl, -1.0);
                price.MinAmount = 0.0;
                dgAmountPrices.Rows[iRow].Cells[0].Tag = price;
                formatAmountPriceRow(iRow);
                dgAmountPrices.CurrentCell = dgAmountPrices.Rows[iRow].Cells[1];
                UpdateAmountPricesButtons();
                DataChanged();
            }
        }

        private void dgPriceLists_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Returns -1 for an empty grid. Otherwise it returns the first selected row, or, with no
        /// selection, the current cell's row, or 0 when there is no current cell.
        /// </summary>
        private int getCurrentAmountPriceRow()
        {
            if (dgAmountPrices.Rows.Count == 0)
                return -1;
            else if (dgAmountPrices.SelectedRows.Count == 0)
            {
                if (dgAmountPrices.CurrentCell != null)
                    return dgAmountPrices.CurrentCellAddress.Y;
                else
                    return 0;
            }
            else return dgAmountPrices.SelectedRows[0].Index;
        }


        /// <summary>
        /// The Insert key adds a price row at the current row. The -1 returned for an empty grid
        /// becomes 0.
        /// </summary>
        private void dgAmountPrices_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Insert && !ReadOnly)
            {
                int row = getCurrentAmountPriceRow();
                if (row < 0) row = 0;
                AddAmountPriceRow(row);
           }
        }

        /// <summary>
        /// Removes the price behind the current row from the product's AmountEndPrices, looked up
        /// by its IDPrice, and then removes the grid row. A row whose Tag holds no Price is removed
        /// from the grid only.
        /// </summary>
        private void btnDeleteAmountPrice_Click(object sender, EventArgs e)
        {
            if (ReadOnly) return;
            int iActRow = getCurrentAmountPriceRow();
            if (iActRow != -1)
            {
                Price price = dgAmountPrices.Rows[iActRow].Cells[0].Tag as Price;
                if (price != null)
                {
                    int iFind = ActualItemObject.AmountEndPrices.IndexOf(price.IDPrice);
                    ActualItemObject.AmountEndPrices.Remove(iFind);
                }

                dgAmountPrices.Rows.RemoveAt(iActRow);
                UpdateAmountPricesButtons();
                DataChanged();
           }
       }

        private void dgAmountPrices_Validating(object sender, CancelEventArgs e)
        {
            
        }

        private void dgAmountPrices_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            
        }

        /// <summary>
        /// After a row is left, its minimum price is validated, and the full set of amount prices
        /// is then checked.
        /// </summary>
        private void dgAmountPrices_RowValidated(object sender, DataGridViewCellEventArgs e)
        {
            ValidateMinPriceRow(e.RowIndex);
            CheckAmountPrices(false);

        }
        #endregion
    }
}
