/*
 * Drives the Parameters, Selectable parameters and Assemblies tabs of the product editor by
 * filling owner-drawn list boxes from the edited product ActualItemObject, showing the detail
 * panel and typed editor control for the selected item, and applying add and delete actions to the
 * product before calling DataChanged and refilling the list. Selectable parameters and assemblies
 * are listed in comparer order, and the index lists SelParameterIndexes and assemblyIndexes map
 * each list-box position back to the product's own collection, so each list and its index list
 * must be rebuilt together. ShowActualAssemblyInfo sets disableAssemblyEvents while it works, so a
 * nested call made during its own update returns at once. The button handlers catch exceptions and
 * log them through ProtocolSender, and splitter moves store all six panel sizes in the SQL
 * configuration.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;


using Quaretix.InShop.Designer.Codebooks;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Designer.GUI.Dialogs;

using Quaretix.InShop.Designer.Modules.Properties;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Modul pro editaci produktů v codebooku 
    /// </summary>
    public partial class ProductsCodebookEdit : System.Windows.Forms.UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl, IChangesListener
    {
        // *********************************************************************************
        // *********************************************************************************
        // Záložka PARAMETRY
        // *********************************************************************************
        // *********************************************************************************
        #region code pro záložku Parametry

        /// <summary>
        /// Zobrazení editačních polí pro aktuální vlastnost
        /// </summary>
        private void ShowSelectedProductProperty()
        {
            // Selection events can still arrive while this control or the language tab strip is
            // being torn down, and touching their child controls then would throw, so the method
            // returns before doing anything.
            if (this.IsDisposed || this.Disposing || tbLangAttrs.IsDisposed || tbLangAttrs.Disposing)
                return;
            //
            try
            {
                // With nothing selected, the delete button, the typed editor panels, the name
                // label and the info panel are all cleared or hidden, so no editor stays visible
                // for an item that is gone.
                if (this.lbParameters.SelectedItem == null)
                {
                    this.btnDeleteParameter.Enabled = false;
                    //schovejme panely zodpovědné za zadávání hodnot
                    for (int i = 0; i < this.propertySettings.Count; i++)
                    {
                        // Every editor panel in propertySettings is hidden here, whatever its
                        // type.
                        this.propertySettings[i].Visible = false;
                    }
                    this.lblParameterName.Text = String.Empty;
                    //schovejme panely a nápovědu pro editaci vlastnosti
                    this.pnlParamInfo.Visible = false;
                    this.lblParameterInfo.Visible = false;
                }
                else
                {
                    // ActualObjectProperty is the same selected item as actualProperty below; both
                    // the refinement and its underlying Property are rechecked before their values
                    // are shown.
                    this.ActualObjectProperty.ReCheckItemValidity();
                    this.ActualObjectProperty.Property.ReCheckItemValidity();

                    // označ vlastnost v DG
                    if (lbParameters.SelectedIndex != -1 && lbParameters.SelectedIndex < dgParameters.Rows.Count)
                        dgParameters.Rows[lbParameters.SelectedIndex].Selected = true;

                    //ukažme panely a nápovědu pro editaci vlastnosti
                    this.lblParameterInfo.Visible = true;
                    // The cast assumes lbParameters holds only ProductPropertyRefinement items;
                    // the same assumption holds in the DrawItem handler and the delete button.
                    ProductPropertyRefinement actualProperty = (ProductPropertyRefinement) this.lbParameters.SelectedItem;

                    // GetLangAttr can return null for a language with no attributes, as the check
                    // further down shows; any exception while reading the localized name drops
                    // back to the language-neutral TextID.
                    try
                    {
                        this.lblParameterName.Text = actualProperty.Property.LanguageDependant.GetLangAttr(tbLangAttrs.GetSelectedLanguage()).Name;
                    }
                    catch
                    {
                        this.lblParameterName.Text = actualProperty.Property.ISObject.TextID;
                    }

                    // ukaž měrnou jednotku a popis vlastnosti
                    if (actualProperty.Property.Unit == String.Empty)
                    {
                        // An empty unit is shown as language-manager string 73 in gray text, so it
                        // reads differently from a real unit drawn in the normal control color.
                        this.leMeasurementUnit.Text = this.infrastructure.LanguageManager.GetString(73);
                        this.leMeasurementUnit.ForeColor = System.Drawing.SystemColors.GrayText;
                    }
                    else
                    {
                        this.leMeasurementUnit.Text = actualProperty.Property.Unit;
                        this.leMeasurementUnit.ForeColor = System.Drawing.SystemColors.ControlText;
                    }

                    // All three conditions must hold to show the description: a language is
                    // selected, that language has attributes, and the description is neither null
                    // nor empty; otherwise the gray string 73 is shown.
                    if (tbLangAttrs.GetSelectedLanguage() != null && actualProperty.Property.LanguageDependant.GetLangAttr(tbLangAttrs.GetSelectedLanguage()) != null && !String.IsNullOrEmpty(actualProperty.Property.LanguageDependant.GetLangAttr(tbLangAttrs.GetSelectedLanguage()).Description))
                    {
                        this.leDesc.Text = actualProperty.Property.LanguageDependant.GetLangAttr(tbLangAttrs.GetSelectedLanguage()).Description;
                        this.leDesc.ForeColor = System.Drawing.SystemColors.ControlText;
                        // Vertical scroll bars are turned on only for a real description, and they
                        // are switched off again in the gray placeholder branch below.
                        this.leDesc.ScrollBars = ScrollBars.Vertical;
                    }
                    else
                    {
                        this.leDesc.Text = this.infrastructure.LanguageManager.GetString(73);
                        this.leDesc.ForeColor = System.Drawing.SystemColors.GrayText;
                        this.leDesc.ScrollBars = ScrollBars.None;
                    }

                    // The info panel and delete button are enabled only after the labels are
                    // filled, mirroring the empty-selection branch that hides them.
                    this.pnlParamInfo.Visible = true;
                    this.btnDeleteParameter.Enabled = true; 

                    // ukaž patřičný editační prvek
                    for (int i = 0; i < this.propertySettings.Count; i++)
                    {
                        // The property's integer Type is matched against each panel's PropertyType
                        // enum cast to int. Each matching panel gets a back-reference to this
                        // editor before ShowData, so it can read the current selection, and every
                        // other panel is hidden. If no panel matches the type, no editor is shown
                        // at all.
                        if ((int)((IProductPropertyInterface)this.propertySettings[i]).PropertyType == this.ActualObjectProperty.Property.Type)
                        {
                            ((IProductPropertyInterface)this.propertySettings[i]).CodebookEdit = this;
                            ((IProductPropertyInterface)this.propertySettings[i]).ShowData();
                            // priradi spravnou barvu
                            this.propertySettings[i].BackColor = System.Drawing.Color.Transparent;

                            // The panel is made visible only after ShowData has filled it, and its
                            // background is set to transparent first.
                            this.propertySettings[i].Visible = true;
                        }
                        else
                            this.propertySettings[i].Visible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while showing the property is logged and swallowed, which can leave
                // the panels partly updated.
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Zjistí aktuální editační prvek pro property
        /// </summary>
        /// <returns></returns>
        private IProductPropertyInterface getSelectedPropertyEditor()
        {
            // This is the same type match as in ShowSelectedProductProperty, but it returns the
            // first matching panel without changing visibility. A parameter must be selected,
            // because ActualObjectProperty.Property is read on each pass.
            for (int i = 0; i < this.propertySettings.Count; i++)
            {
                if ((int)((IProductPropertyInterface)this.propertySettings[i]).PropertyType == this.ActualObjectProperty.Property.Type)
                {
                    return (IProductPropertyInterface)this.propertySettings[i];
                }
            }
            // Returns null when no editor panel handles the selected property's type; callers must
            // check for it.
            return null;
        }

        #endregion code pro záložku Parametry

        #region Vykresleni prvku v tabulkach
        // *********************************************************************************
        // *********************************************************************************
        // Listboxy - kreslení položek, výběr položek apod.
        // *********************************************************************************
        // *********************************************************************************
        /// <summary>
        /// Vykresli polozku parametru.
        /// </summary>
        private void lbParameters_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            // The brush and format are declared outside the try so the finally block can dispose
            // of whichever were created, even after an early return or an exception.
            System.Drawing.SolidBrush brush = null;
            System.Drawing.StringFormat format = null;
            try
            {
                // The background is painted before the index check, so an empty list box (Index
                // -1) still clears its area.
                e.DrawBackground();
                if (e.Index == -1)
                    return;
                // A 16x16 icon sits at the item's left edge; the text below starts 20 pixels in,
                // which leaves a 4-pixel gap after the icon.
                e.Graphics.DrawImage(Resources.kostka, e.Bounds.X, e.Bounds.Y, 16, 16);

                string item = string.Empty;
                try
                {
                    // The name for the selected language is tried first; any exception, such as a
                    // missing language attribute, falls back to the property's TextID.
                    item = ((ProductPropertyRefinement)((ListBox)sender).Items[e.Index]).Property.LanguageDependant.GetLangAttr(this.tbLangAttrs.GetSelectedLanguage()).Name;
                }
                catch
                {
                    item = ((ProductPropertyRefinement)((ListBox)sender).Items[e.Index]).Property.ISObject.TextID;
                }
                // The text is kept on one line, vertically centred and cut with an ellipsis when
                // it is wider than the item.
                format = new System.Drawing.StringFormat();
                format.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
                format.LineAlignment = System.Drawing.StringAlignment.Center;
                format.Alignment = System.Drawing.StringAlignment.Near;
                format.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;
                // The selected row uses the highlight text color so it stays readable on the
                // highlight background painted by DrawBackground.
                if ((e.State & System.Windows.Forms.DrawItemState.Selected) == System.Windows.Forms.DrawItemState.Selected)
                    brush = new System.Drawing.SolidBrush(System.Drawing.SystemColors.HighlightText);
                else
                    brush = new System.Drawing.SolidBrush(System.Drawing.SystemColors.ControlText);

                // The text rectangle is the item bounds shifted right by 20 pixels and narrowed by
                // the same amount, so the text never overlaps the icon.
                e.Graphics.DrawString(item, ((ListBox)sender).Font, brush, new System.Drawing.RectangleF(e.Bounds.X + 20, e.Bounds.Y, e.Bounds.Width - 20, e.Bounds.Height), format);
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
            finally
            {
                // Runs on every path, including the early return for Index -1, when both objects
                // are still null.
                if (brush != null) brush.Dispose();
                if (format != null) format.Dispose();
            }
        }

        /// <summary>
        /// Vybrana vlastnost se zmenila.
        /// </summary>
        private void lbParameters_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // No try block here; ShowSelectedProductProperty catches and logs its own exceptions.
            ShowSelectedProductProperty();
        }

        /// <summary>
        /// Smaze aktualně označenou vlastnost v lbParameters sqlobjektu ActualItemObject.
        /// </summary>
        private void btnDeleteParameter_Click(object sender, System.EventArgs e)
        {
            try
            {
                // In read-only mode the button does nothing, even if it is enabled.
                if (this.ReadOnly)
                    return;
                if ((this.lbParameters.SelectedItem == null))
                    return;
                // The underlying Property, not the refinement, is passed to RemoveParameter.
                this.ActualItemObject.RemoveParameter(((ProductPropertyRefinement)this.lbParameters.SelectedItem).Property);
                // The product is marked changed before the list is rebuilt, so the editor knows
                // about the change even if the refresh fails.
                this.DataChanged();
                // The parameter list is rebuilt from the product rather than removing only the one
                // list item.
                ShowProductParameters();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Aktualni vybrana vlastnost
        /// </summary>
        public ProductPropertyRefinement ActualObjectProperty
        {
            // Null when nothing is selected in lbParameters, so callers that dereference it need a
            // selection.
            get { return (ProductPropertyRefinement) this.lbParameters.SelectedItem; }
        }

        /// <summary>
        /// Aktualni vybrana vlastnost
        /// </summary>
        public ProductPropertyRefinement ActualObjectSelectableProperty
        {
            // Same pattern as ActualObjectProperty, but it reads the selectable-parameters list
            // box.
            get { return (ProductPropertyRefinement)this.lbSelectableParameters.SelectedItem; }
        }

        /// <summary>
        /// ID aktualniho jazyka
        /// </summary>
        /// <returns></returns>
        public int GetSelectedLanguageID()
        {
            // Delegates to the language tab strip, so the ID follows whichever language tab is
            // active.
            return this.tbLangAttrs.GetSelectedLanguageID();
        }
        #endregion

        // *********************************************************************************
        // *********************************************************************************
        // Záložka VÝBĚROVÉ PARAMETRY
        // *********************************************************************************
        // *********************************************************************************
        #region Záložka výběrové parametry

        /// <summary>
        /// Vkresli výběrové vlastnosti produktu
        /// </summary>
        private void ShowProductSelectableParameters()
        {
            // BeginUpdate stops repainting while the list is cleared and refilled; the matching
            // EndUpdate is in finally so painting resumes after an exception too.
            this.lbSelectableParameters.BeginUpdate();
            try
            {
                this.lbSelectableParameters.Items.Clear();
                // SelParameterIndexes starts as 0..n-1 and is sorted with the comparer, so
                // position i in the list box shows SelectableProps[SelParameterIndexes[i]]. For
                // example, with SelectableProps A, B, C and comparer order C, A, B, the indexes
                // become 2, 0, 1.
                SelParameterIndexes.Clear();
                for (int i = 0; i < this.ActualItemObject.SelectableProps.Count; i++)
                    SelParameterIndexes.Add(i);

                // The comparer is given the product so it can look up the entries that the sorted
                // integers point to.
                ProductSelectableParameterComparer comparer = new ProductSelectableParameterComparer();
                comparer.ActualProduct = ActualItemObject;

                SelParameterIndexes.Sort(comparer);

                for (int i = 0; i < this.ActualItemObject.SelectableProps.Count; i++)
                {
                    // Items are added in sorted order, so list-box indexes do not match
                    // SelectableProps indexes unless the sort left them unchanged.
                    this.lbSelectableParameters.Items.Add(ActualItemObject.SelectableProps[SelParameterIndexes[i]]);
                }

                // Setting SelectedIndex from -1 to 0 raises SelectedIndexChanged; the grid is
                // rebound after that, and the explicit call below shows the selection again
                // against the rebound grid.
                if (this.lbSelectableParameters.Items.Count > 0) this.lbSelectableParameters.SelectedIndex = 0;
                RebindDGSelectableParameters();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
            finally
            {
                this.lbSelectableParameters.EndUpdate();
            }

            // Runs after EndUpdate even if building the list failed, so the detail panels match
            // whatever the list box now holds.
            ShowSelectedProductSelectableProperty();
        }

        /// <summary>
        /// Zobrazení editačních polí pro aktuální vlastnost
        /// </summary>
        private void ShowSelectedProductSelectableProperty()
        {            
            try
            {
                // An empty selection hides every selectable-property editor panel, the info panel
                // and the must-choose check box, and disables delete.
                if (this.lbSelectableParameters.SelectedItem == null)
                {
                    this.btnDeleteProperty.Enabled = false;
                    //schovejme panely zodpovědné za zadávání hodnot
                    for (int i = 0; i < this.selectablePropertySettings.Count; i++)
                    {
                        this.selectablePropertySettings[i].Visible = false;
                    }
                    this.lblPropertyName.Text = String.Empty;
                    //schovejme panely a nápovědu pro editaci vlastnosti
                    this.lblPropertyInfo.Visible = false;
                    pnlPropertyInfo.Visible = false;
                    chbMustChoose.Visible = false;
                }
                else
                {
                    // označ vlastnost v DG
                    if (lbSelectableParameters.SelectedIndex != -1 && lbSelectableParameters.SelectedIndex < dgSelectableParameters.Rows.Count)
                        dgSelectableParameters.Rows[lbSelectableParameters.SelectedIndex].Selected = true;

                    //ukažme panely a nápovědu pro editaci vlastnosti
                    this.lblPropertyInfo.Visible = true;
                    // The must-choose check box is shown only while a selectable property is
                    // selected; its value is set from MustChoose further down.
                    chbMustChoose.Visible = true;
                    
                    // The grid row selected above uses the same index as the list box, so the grid
                    // rows must be in the same sorted order.
                    ProductPropertyRefinement actualProperty = (ProductPropertyRefinement)this.lbSelectableParameters.SelectedItem;

                    try
                    {
                        // Unlike the Parameters tab, the name comes from the property's
                        // SelectedLangAttrs, not from the active language tab; an exception falls
                        // back to TextID.
                        this.lblPropertyName.Text = actualProperty.Property.SelectedLangAttrs.Name;
                    }
                    catch
                    {
                        this.lblPropertyName.Text = actualProperty.Property.ISObject.TextID;
                    }

                    // ukaž měrnou jednotku a popis vlastnosti
                    if (actualProperty.Property.Unit == String.Empty)
                    {
                        // An empty unit is shown as gray language-manager string 73, the same
                        // convention as on the Parameters tab.
                        this.leMeasurementUnit2.Text = this.infrastructure.LanguageManager.GetString(73);
                        this.leMeasurementUnit2.ForeColor = System.Drawing.SystemColors.GrayText;
                    }
                    else
                    {
                        this.leMeasurementUnit2.Text = actualProperty.Property.Unit;
                        this.leMeasurementUnit2.ForeColor = System.Drawing.SystemColors.ControlText;
                    }

                    // A description is shown only when SelectedLangAttrs exists and its
                    // Description is not the empty string.
                    if (actualProperty.Property.SelectedLangAttrs != null && actualProperty.Property.SelectedLangAttrs.Description != String.Empty)
                    {
                        this.leDesc2.Text = actualProperty.Property.SelectedLangAttrs.Description;
                        this.leDesc2.ForeColor = System.Drawing.SystemColors.ControlText;
                        this.leDesc2.ScrollBars = ScrollBars.Vertical;
                    }
                    else
                    {
                        this.leDesc2.Text = this.infrastructure.LanguageManager.GetString(73);
                        this.leDesc2.ForeColor = System.Drawing.SystemColors.GrayText;
                        this.leDesc2.ScrollBars = ScrollBars.None;
                    }

                    this.pnlPropertyInfo.Visible = true;
                    // The check box reflects the refinement's MustChoose flag for this product,
                    // not a setting of the Property itself.
                    this.chbMustChoose.Checked = actualProperty.MustChoose;
                    this.btnDeleteProperty.Enabled = true; 

                    // ukaž patřičný editační prvek
                    for (int i = 0; i < this.selectablePropertySettings.Count; i++)
                    {
                        // The selectable-property panels are matched by type against
                        // ActualObjectSelectableProperty, which is the same item as
                        // actualProperty; each matching panel gets this editor and fills itself,
                        // and all others are hidden.
                        if ((int)((IProductSelectablePropertyInterface)this.selectablePropertySettings[i]).PropertyType == this.ActualObjectSelectableProperty.Property.Type)
                        {
                            ((IProductSelectablePropertyInterface)this.selectablePropertySettings[i]).CodebookEdit = this;
                            ((IProductSelectablePropertyInterface)this.selectablePropertySettings[i]).ShowData();
                            // priradi spravnou barvu
                            this.selectablePropertySettings[i].BackColor = System.Drawing.Color.Transparent;

                            this.selectablePropertySettings[i].Visible = true;
                        }
                        else
                            this.selectablePropertySettings[i].Visible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, which can leave the panels partly updated.
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Vybrana vlastnost se zmenila.
        /// </summary>
        private void lbSelectableParameters_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // ShowSelectedProductSelectableProperty already logs its own exceptions; this
                // outer catch also logs anything else that escapes.
                ShowSelectedProductSelectableProperty();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Smaze aktualně označenou vlastnost v lbParameters sqlobjektu ActualItemObject.
        /// </summary>
        private void btnDeleteProperty_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Read-only mode and an empty selection both make the click do nothing.
                if (this.ReadOnly)
                    return;
                if ((this.lbSelectableParameters.SelectedItem == null))
                    return;
                // The underlying Property is removed from the product's selectable properties; the
                // whole list is then rebuilt, which selects the first remaining item.
                this.ActualItemObject.RemoveSelectableProperty(((ProductPropertyRefinement)this.lbSelectableParameters.SelectedItem).Property);
                this.DataChanged();
                ShowProductSelectableParameters();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Přidá vlastnost do ActualItemObject
        /// </summary>
        private void btnAddProperty_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (this.ReadOnly)
                    return;
                // The properties codebook is opened for selection, and the returned list holds the
                // chosen business objects; each one is cast to Property below.
                List<BaseBusinessObject> bbolist = CodebookHelper.ShowCodebookForSelection(true, new PropertiesCodebook(), this.infrastructure, null);
                // DataChanged and the refresh run only if the user chose at least one item, even
                // if every addition is later rejected as a duplicate.
                if (bbolist.Count > 0)
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    for (int i = 0; i < bbolist.Count; i++)
                    {
                        try
                        {
                            // Each chosen property is added on its own, so a rejected duplicate
                            // does not stop the rest from being added.
                            ProductPropertyRefinement producPropertyRefinement = this.ActualItemObject.AddNewSelectableProperty((Property)bbolist[i]);
                            // kvuli myslence, ze pokud je poprve pridavana vlastnost vyberova s typem Text, tak se do selectable nepridaly automaticky propertytext => pridat
                            if (producPropertyRefinement.Property.Type == (int)Property.EnumType.PTTEXT)
                            {
                                // For a text-type property, each of its PropertyTextValues is
                                // added as a refinement of the new selectable property.
                                for (int j = 0; j < producPropertyRefinement.Property.PropertyTextValues.Count; j++)
                                {
                                    producPropertyRefinement.AddProductPropertyTextValueRefinement(producPropertyRefinement.Property.PropertyTextValues[j]);
                                }
                            }
                        }
                        catch (EPropertyRefinementExists)
                        {
                            // A property already on the product raises EPropertyRefinementExists;
                            // the user gets a warning that names it by TextID and the loop goes on
                            // to the next choice.
                            Property property = (Property)bbolist[i];
                            StandardHTMLDialog.Show(this.infrastructure.LanguageManager.GetString(867),
                                string.Format(this.infrastructure.LanguageManager.GetString(866), property.ISObject.TextID),
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                    // The product is marked changed once for the whole batch, then the list is
                    // rebuilt in sorted order.
                    this.DataChanged();
                    ShowProductSelectableParameters();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
            finally
            {
                // The cursor is reset in finally, so it goes back to default after an exception
                // and also when nothing was chosen.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }
        #endregion

        #region Splittery
        /// <summary>
        /// Uloží aktuální rozměry panelů oddělených splittery
        /// </summary>
        private void SplittersMoved(object sender, SplitterEventArgs e)
        {
            try
            {
                // Every splitter move writes all six sizes, not just the one that moved, each
                // under its own key in the module's configuration section. Widths are stored for
                // the vertical splitters and heights for the horizontal ones.
                this.infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(), "SelectablePropertiesVerticalSplitter", this.pnlSelectableProps.Width);
                this.infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(), "SelectablePropertiesHorizontalSplitter", this.pnlPropertyInfo.Height);
                this.infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(), "PropertiesVerticalSplitter", this.pnlParams.Width);
                this.infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(), "PropertiesHorizontalSplitter", this.pnlParamInfo.Height);
                this.infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(), "AssemblyHorizontalSplitter", this.pnlAssProps.Height);
                this.infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(), "AssemblyVerticalSplitter", this.pnlAss.Width);
            }
            catch (Exception ex)
            {
                // A failed configuration write is only logged; the layout on screen is not
                // affected.
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }
        #endregion

        #region Záložka Sestavy

        /// <summary>
        /// Vykreslí sestavy z produktu
        /// </summary>
        private void ShowProductAssemblies(params int[] newSelectedIndex)
        {
            //produkt očištění od inkonzistentních dat
            ActualItemObject.EnsureFixedComponentsGroup();
            // The fixed and optional component groups are ensured before listing; these two calls
            // sit outside the try, so an exception from them reaches the caller instead of being
            // logged here.
            ActualItemObject.EnsureOptionalComponentsGroup();

            this.lbAssemblies.BeginUpdate();
            // The stored last assembly index is reset to -1 because the list is about to be
            // rebuilt and old positions no longer apply.
            _lastLBAssembliesIndex = -1;
            try
            {
                this.lbAssemblies.Items.Clear();
                // As with selectable parameters, assemblyIndexes maps list-box position i to
                // ComponentGroupForProducts[assemblyIndexes[i]]; ShowActualAssemblyInfo depends on
                // this mapping being current.
                this.assemblyIndexes.Clear();
                for (int i = 0; i < this.ActualItemObject.ComponentGroupForProducts.Count; i++)
                    this.assemblyIndexes.Add(i);
                ProductAssembliesComparer comparer = new ProductAssembliesComparer();
                comparer.ActualProduct = ActualItemObject;
                this.assemblyIndexes.Sort(comparer);
                for (int i = 0; i < this.ActualItemObject.ComponentGroupForProducts.Count; i++)
                    this.lbAssemblies.Items.Add(this.ActualItemObject.ComponentGroupForProducts[this.assemblyIndexes[i]].ComponentGroup);
                if (this.lbAssemblies.Items.Count > 0)
                {
                    // The optional argument picks the selection after the rebuild: with none, the
                    // first assembly is selected; otherwise only the first value is used. An index
                    // outside the list throws, and the catch below logs it.
                    if (newSelectedIndex.Length == 0)
                        this.lbAssemblies.SelectedIndex = 0;
                    else
                        lbAssemblies.SelectedIndex = newSelectedIndex[0];
                }
                // Button state is updated inside the try, once the list and its selection are in
                // place.
                UpdateAssButtonsState();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
            finally
            {
                this.lbAssemblies.EndUpdate();
            }
        }

        internal ComponentGroup SelectedComponentGroup
        {
            // Null when no assembly is selected.
            get { return (ComponentGroup)lbAssemblies.SelectedItem; }
        }
        
        /// <summary>
        /// Zobrazí informace vybrané sestavě
        /// </summary>
        private void ShowActualAssemblyInfo()
        {
            // Re-entry guard: while this method runs, any nested call returns at once. The flag is
            // cleared after the finally block, and the catch above it takes every exception, so
            // the flag cannot stay set.
            if (disableAssemblyEvents)
                return;
            disableAssemblyEvents = true;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                //aby se nemohla vkládat příliš dlouhá sestava, jinak nutno seznam filtrovat
                this.leSearchComponent.Text = string.Empty;
                // With no assembly selected, only the info label and name are cleared; the product
                // list keeps its old contents.
                if (lbAssemblies.SelectedItem == null)
                {
                    lblAssemblyInfo.Visible = false;
                    lblAssemblyName.Text = string.Empty;
                }
                else
                {
                    lblAssemblyInfo.Visible = true;

                    //Produkty pro danou sestavu
                    if (((ComponentGroup)lbAssemblies.SelectedItem).LanguageDependant.GetLangAttr(this.tbLangAttrs.GetSelectedLanguage()) != null)
                        lblAssemblyName.Text = (((ComponentGroup)lbAssemblies.SelectedItem).LanguageDependant.GetLangAttr(this.tbLangAttrs.GetSelectedLanguage()).Name);
                    else
                        lblAssemblyName.Text = (((ComponentGroup)lbAssemblies.SelectedItem).ISObject.TextID);
                    // The selected list position is mapped through assemblyIndexes to the
                    // product's own ComponentGroupForProduct entry.
                    ComponentGroupForProduct cgfp = ActualItemObject.ComponentGroupForProducts[this.assemblyIndexes[lbAssemblies.SelectedIndex]];
                    #region Naplnění produktů pro sestavu

                    lbProducts.BeginUpdate();
                    try
                    {
                        // missingProducts starts with every component already attached to the
                        // product for this group, keyed by product ID. Each ID is removed as the
                        // group's own component is listed, so what remains are components attached
                        // to the product but no longer in the group. A repeated ID from
                        // GetComponentIDs would make Add throw, and the outer catch would log it.
                        IDictionary<int, ComponentForProductCompGroup> missingProducts = new Dictionary<int, ComponentForProductCompGroup>();
                        foreach (int cfpcgpProductID in cgfp.GetComponentIDs())
                        {
                            ComponentForProductCompGroup cfpcgp = cgfp.ComponentForProductCompGroups.FindByProduct(cfpcgpProductID);
                            missingProducts.Add(cfpcgpProductID, cfpcgp);
                        }

                        lbProducts.Items.Clear();
                        // _allComponentsInGroup is rebuilt in step with lbProducts, but attached
                        // components come first in the list box while this list keeps group order,
                        // so positions in the two need not match.
                        _allComponentsInGroup.Clear();
                        string name = string.Empty;
                        bool isDefaultFixedPackageComponent = false;

                        int maxWidth = 0;
                        int width = 0;
                        // j is the index of the last checked item inserted at the top; it starts
                        // at -1 so the first checked component goes to position 0.
                        int j = -1;

                        // A Graphics object for the list box's window measures catalogue numbers
                        // in the list's own font; the using block releases it.
                        using (System.Drawing.Graphics gr = System.Drawing.Graphics.FromHwnd(lbProducts.Handle))
                        {
                            for (int i = 0; i < cgfp.ComponentGroup.ComponentInComponentGroups.Count; i++)
                            {
                                ComponentInComponentGroup prod = cgfp.ComponentGroup.ComponentInComponentGroups[i];
                                _allComponentsInGroup.Add(prod);

                                // The product's name for the selected language is used when those
                                // attributes exist; otherwise its TextID.
                                if (prod.Product.ProductBase.GetLangAttrs(this.GetSelectedLanguageID()) != null)
                                    name = prod.Product.ProductBase.GetLangAttrs(this.GetSelectedLanguageID()).Name;
                                else
                                    name = prod.Product.ISObject.TextID;
                                //Je skladový produkt pro fixní soupravu?
                                missingProducts.Remove(prod.Product.IDProduct);
                                // A component counts as attached when its product's primary key
                                // matches one of the group's product links; the search stops at
                                // the first match.
                                isDefaultFixedPackageComponent = false;
                                for (int k = 0; k < cgfp.ComponentForProductCompGroups.Count; k++)
                                {
                                    if (cgfp.ComponentForProductCompGroups[k].Product.PrimaryKey == prod.Product.PrimaryKey)
                                    {
                                        isDefaultFixedPackageComponent = true;
                                        break;
                                    }
                                }
                                if (isDefaultFixedPackageComponent)
                                {
                                    // Attached components are inserted checked at the top, in
                                    // group order, and the others are appended unchecked. For
                                    // group order A, B, C with B and C attached, the list becomes
                                    // B, C, A.
                                    ++j;
                                    lbProducts.Items.Insert(j, prod);
                                    lbProducts.SetItemChecked(j, true);
                                }
                                else
                                    lbProducts.Items.Add(prod, isDefaultFixedPackageComponent);
                                // The widest catalogue number so far is written to the list box
                                // Tag. Tag is written only when a wider value is found, so with no
                                // items it keeps its earlier value.
                                width = (int)gr.MeasureString(prod.Product.CatalogueNumber, lbProducts.Font).Width;
                                if (width > maxWidth)
                                {
                                    maxWidth = width;
                                    lbProducts.Tag = maxWidth;
                                }
                            }
                            //naplneni komponent, ktere jsou jiz vybrany v produktu, ale ne v aktualni sestave
                            foreach (int prodID in missingProducts.Keys)
                            {
                                // Leftover attached components are appended checked after the
                                // group's own components, and these list items are
                                // ComponentForProductCompGroup objects, not
                                // ComponentInComponentGroup.
                                ComponentForProductCompGroup fpcg = missingProducts[prodID];
                                lbProducts.Items.Add(fpcg, true);
                                width = (int)gr.MeasureString(fpcg.Product.CatalogueNumber, lbProducts.Font).Width;
                                if (width > maxWidth)
                                {
                                    maxWidth = width;
                                    lbProducts.Tag = maxWidth;
                                }
                                _allComponentsInGroup.Add(fpcg);
                            }
                        }
                    } 
                    finally
                    {
                        // EndUpdate is in finally so the product list repaints even if filling it
                        // failed.
                        lbProducts.EndUpdate();
                    }
                    #endregion

                    this.lbProducts.HighlightedItems = this.GetDefaultComponentGroupIndexesInListBox();

                    //Informace protože produkt
                    if (cgfp.DefaultAmount == int.MinValue || cgfp.DefaultAmount <= 0)
                        cgfp.DefaultAmount = 1;
                    // Any default amount that is not positive, including int.MinValue, is replaced
                    // with 1 and written back to the product's link object before it is shown.
                    this.leDefaultAmount.Value = cgfp.DefaultAmount;

                    //Pokud produkt je obyčejný nebo je sestava defaultní fixní
                    if (ActualItemObject.Type == (int)Product.Types.Product || SelectedComponentGroup.IsDefaultFixed)
                    {
                        //bude se zobrazovat určitě pouze produkt pro fixní sestavu
                        this.pnlAssProps.Visible = false;
                        //proto defaultní vlastnosti
                        this.cbCanChooseDifferentAmountThanDefault.Enabled = false;
                        // For a plain product or a default fixed group, the assembly options are
                        // locked at fixed values: different amount off, more parts on, required
                        // off, and the choosing type disabled but still showing the stored method.
                        this.cbCanChooseDifferentAmountThanDefault.Checked = false;
                        this.cbCanChooseMoreParts.Enabled = false;
                        this.cbCanChooseMoreParts.Checked = true;
                        this.chbRequired.Enabled = false;
                        this.chbRequired.Checked = false;
                        this.cbChoosingType.Enabled = false;

                        // The stored ChoosingMethod enum is used directly as the combo box index,
                        // so the combo items must be in enum order.
                        this.cbChoosingType.SelectedIndex = (int)cgfp.ChoosingMethod;
                    }
                    else
                    {
                        // For other groups each option can be edited unless the editor is
                        // read-only.
                        this.pnlAssProps.Visible = true;
                        this.chbRequired.Enabled = !ReadOnly;
                        this.cbCanChooseMoreParts.Enabled = !ReadOnly;
                        this.cbCanChooseDifferentAmountThanDefault.Enabled = !ReadOnly;
                        this.cbChoosingType.Enabled = !ReadOnly;

                        this.cbCanChooseDifferentAmountThanDefault.Checked = cgfp.CanChooseDifferentAmountThanDefault;
                        this.cbCanChooseMoreParts.Checked = cgfp.CanChooseMoreParts || cgfp.ComponentGroup.IsDefaultOptional;
                        // The required check box is set to the inverse of the stored Required
                        // flag.
                        this.chbRequired.Checked = !cgfp.Required;

                        // pokud je sestava defaultní volitelná, pak se jedná o jillustrační účel -> nemělo by být možné volit prodání této komponenty
                        if (cgfp.ComponentGroup.IsDefaultOptional)
                        {
                            // For a default optional group, the required and more-parts boxes are
                            // locked after being set above, and more-parts is shown checked
                            // because IsDefaultOptional is part of its value.
                            this.chbRequired.Enabled = false;
                            this.cbCanChooseMoreParts.Enabled = false;
                        }

                        this.cbChoosingType.SelectedIndex = (int)cgfp.ChoosingMethod;
                    }
                    // ShowProductInfo runs only when an assembly is selected, after the product
                    // list and options are filled.
                    ShowProductInfo();
                }
                // Button state is updated on both the selected and the empty branch.
                UpdateAssButtonsState();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
            // The guard is cleared before the first product is selected below, so that selection's
            // handlers run as usual.
            disableAssemblyEvents = false;

            // The first product is selected only when the list has items and none is selected yet,
            // so a selection kept from before stays.
            if (this.lbProducts.Items.Count > 0 && this.lbProducts.SelectedIndex < 0)
                this.lbProducts.SelectedIndex = 0;
        }

        /// <summary>
        /// Vykresli položku v listboxu pro sestavy. Oznacuje, ktere sestavy jsou k danemu produktu defaultni
        /// </summary>
        private void lbAssemblies_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            // Without a product nothing is drawn, not even the background.
            if (ActualItemObject == null)
                return;
            System.Drawing.SolidBrush brush = null;
            System.Drawing.StringFormat format = null;
            try
            {
                // The background is painted before the index check, so an empty list box still
                // clears its area.
                e.DrawBackground();
                if (e.Index == -1)
                    return;

                // For each assembly row, the product's link to that group is looked up by group
                // ID; a null link means the product has no entry for this group.
                ComponentGroup cg = ((ListBox)sender).Items[e.Index] as ComponentGroup;
                ComponentGroupForProduct cgp = ActualItemObject.ComponentGroupForProducts.FindByComponentGroup(cg.IDComponentGroup);
                // A built-in group with no components chosen for this product, because there is no
                // link or the link has none, is drawn with the cube_bw icon; every other group
                // uses the normal kostka icon.
                bool cgIsForPackageSomeFixedTypeAvail = cg.ISObject.BuiltIn && (cgp == null || cgp.ComponentForProductCompGroups.Count == 0);

                //fixní sestava vždy bez rámečku
                if (!cgIsForPackageSomeFixedTypeAvail)
                    e.Graphics.DrawImage(Resources.kostka, e.Bounds.X, e.Bounds.Y, 16, 16);
                else
                    e.Graphics.DrawImage(Resources.cube_bw, e.Bounds.X, e.Bounds.Y, 16, 16);

                // The localized group name is tried first, and any exception, such as a missing
                // language attribute, falls back to the group's TextID.
                string item = string.Empty;
                try
                {
                    item = cg.LanguageDependant.GetLangAttr(this.tbLangAttrs.GetSelectedLanguage()).Name;
                }
                catch
                {
                    item = cg.ISObject.TextID;
                }

                // Text layout matches the parameter list: one line, vertically centred, cut with
                // an ellipsis, and placed 20 pixels right of the icon.
                format = new System.Drawing.StringFormat();
                format.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
                format.LineAlignment = System.Drawing.StringAlignment.Center;
                format.Alignment = System.Drawing.StringAlignment.Near;
                format.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;
                if ((e.State & System.Windows.Forms.DrawItemState.Selected) == System.Windows.Forms.DrawItemState.Selected)
                    brush = new System.Drawing.SolidBrush(System.Drawing.SystemColors.HighlightText);
                else
                    brush = new System.Drawing.SolidBrush(System.Drawing.SystemColors.ControlText);

                // The brush follows the selected state so selected text stays readable on the
                // highlight background.
                e.Graphics.DrawString(item, ((ListBox)sender).Font, brush, new System.Drawing.RectangleF(e.Bounds.X + 20, e.Bounds.Y, e.Bounds.Width - 20, e.Bounds.Height), format);
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
            finally
            {
                // Both drawing objects are disposed of on every path, including the early return
                // for Index -1.
                if (brush != null) brush.Dispose();
                if (format != null) format.Dispose();
            }
        }

        
        #endregion
    }
}
