/*
 * Turns user filter levels into the dynamic SQL filter tree of a business collection, searches the
 * grid for typed text across rows and pages, copies one cell's value into the other selected rows,
 * and builds the print menus. ProcessLevelToCollection walks the FilterLevel tree recursively and
 * hands each condition to ApplyConditionToFilterValue, which sets its operator and value.
 * SearchInDataGrid scans rows through IsFoundValue and, on a miss, asks whether to wrap to the top
 * or load further pages via DoPrepareData and _CurrentPage, with runSearch and _searching tying it
 * to cancellation. CreatePrintButtons must run before LoadPrintTemplates, because
 * AddItemToPrintMenu adds entries to the printButton and removeTemplateButton menus that it
 * creates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.UserFilters;
using Filter = Quaretix.InShop.UserFilters.Filter;
using SelectCondition = Quaretix.InShop.UserFilters.SelectCondition;
using EnumSearchOperator = Quaretix.InShop.UserFilters.EnumSearchOperator;
using PropertyCollection = Quaretix.InShop.BusinessLayer.PropertyCollection;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Designer.Codebooks.Properties;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.WaitForm;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    public partial class BaseCodebook : UserControl
    {
        /// <summary>
        /// Adds each filter level, its conditions and its child levels as operators and values
        /// under the collection's filter tree. It runs in one of two passes: normal conditions go
        /// under FilterRoot, and parameter-search conditions go under ParamsFilterRoot. Each
        /// condition is placed in exactly one of the two passes. Child levels attach to the bind
        /// operator of their parent level. An unknown constraint throws EConstraintMissing and
        /// stops the whole walk, so operators added before it stay in the tree.
        /// </summary>
        private void ProcessLevelToCollection(BindingList<FilterLevel> levels, BasicCollection collection, FilterBindOperator parentBind, bool paramSearch)
        {
            foreach (FilterLevel Fl in levels)
            {
                FilterBindOperator bind = null;

                // In the parameter pass, a level that reports no parameter search is skipped
                // entirely, and so are its child levels.
                if (paramSearch && !Fl.IsParamSearch())
                    continue;

                FilterBindOperator whereParentOperator_;
                // Only top-level calls pick a root here. Recursive calls receive the parent
                // level's bind operator.
                if (parentBind == null)
                {
                    if (!paramSearch)
                        whereParentOperator_ = collection.DynamicSql.FilterRoot;
                    else
                    {
                        whereParentOperator_ = collection.DynamicSql.ParamsFilterRoot;
                        // Descends through any chain of single-child bind operators, so new
                        // parameter conditions join the innermost existing group instead of adding
                        // another wrapper at the root.
                        while (whereParentOperator_.ChildItems.Count == 1 && whereParentOperator_.ChildItems[0] is FilterBindOperator)
                            whereParentOperator_ = whereParentOperator_.ChildItems[0] as FilterBindOperator;
                    }
                }
                else whereParentOperator_ = parentBind;

                // An Or or OrGroup level gets its own OrGroup container. The level's bind operator
                // is created inside it, so its conditions are grouped as one OR branch.
                if (Fl.LogicalOperator == EnumLogicalOperator.Or || Fl.LogicalOperator == EnumLogicalOperator.OrGroup)
                {
                    FilterBindOperator newWhereParent = whereParentOperator_.AddFilterOperator(EnumBindOperator.OrGroup);
                    whereParentOperator_ = newWhereParent;
                }

                // In the parameter pass, a separate bind operator is created only when the parent
                // is the FilterRoot itself. Otherwise the level's conditions attach straight to
                // the parent operator.
                if (!paramSearch  || whereParentOperator_ is FilterRoot)
                    bind = whereParentOperator_.AddFilterOperator(GetEnumBindOperator(Fl.LogicalOperator));
                else
                    bind = whereParentOperator_;

                foreach (SelectCondition cnd in Fl.SelectConditions)
                {
                    // These two checks split conditions by IsParamSearch, so each condition is
                    // handled in only one pass.
                    if (paramSearch && !cnd.Constraint.IsParamSearch())
                        continue;
                    if (!paramSearch && cnd.Constraint.IsParamSearch())
                        continue;

                    FilterBindOperator whereFilterValue_ = bind;
                    if (paramSearch)
                    {
                        // Parameter conditions must name a business property. Conditions without a
                        // UID, or whose UID does not resolve to a property, are skipped silently.
                        if (string.IsNullOrEmpty(cnd.PropertyUID))
                            continue; //not a property
                        Property property = infrastructure.BusinessCore.GetProperty(cnd.PropertyUID);
                        if (property == null)
                            continue;//not a property

                        // Under the bind operator, each parameter condition gets two sibling
                        // operators: an And holding "PropertyID equals this property's ID", and an
                        // Or that receives the condition's own value filter below.
                        whereFilterValue_ = bind.AddFilterOperator(EnumBindOperator.And);
                        WhereFilterValue filterProperty_ = whereFilterValue_.AddFilterValue(infrastructure.BusinessCore.Config.GetConstraint("PropertyID"));
                        filterProperty_.Value = property.IDProperty;
                        filterProperty_.CompareOperator = EnumCompareOperator.Equals;

                        whereFilterValue_ = bind.AddFilterOperator(EnumBindOperator.Or);
                    }

                    WhereFilterValue filterValue = null;
                    string constraintname = cnd.Constraint.ConstraintName;
                    // Constraint names may carry a bracketed suffix that is cut off before lookup.
                    // For example, "Name[cz]" has '[' at index 4 and is looked up as "Name".
                    if (constraintname.Contains("[") & constraintname.EndsWith("]"))
                    {
                        int id = constraintname.IndexOf('[');
                        constraintname = constraintname.Substring(0, id);
                    }
                    ConstraintDef constr = infrastructure.BusinessCore.Config.GetConstraint(constraintname);
                    if (constr == null)
                        throw new EConstraintMissing("Unknown constraint " + constraintname);

                    // Conditions with additional conditions are converted by ConditionsToFilters
                    // and attached together with the main constraint in one filter value.
                    if (cnd.AdditionalConditions == null || cnd.AdditionalConditions.Count == 0)
                        filterValue = whereFilterValue_.AddFilterValue(constr);
                    else
                    {
                        var addCond = ConditionsToFilters(cnd.AdditionalConditions);
                        filterValue = whereFilterValue_.AddFilterValueWithAnotherConditions(constr, addCond);
                    }

                    ApplyConditionToFilterValue(cnd, filterValue);
                }

                // Recursion passes this level's bind operator as the parent, so child levels nest
                // inside it.
                if (Fl.ChildLevels.Count > 0)
                {
                    ProcessLevelToCollection(Fl.ChildLevels, collection, bind, paramSearch);
                }

                // A level that received no conditions or child items leaves an empty bind
                // operator behind, so remove it from its parent.
                if (bind.ChildItems.Count == 0)
                {
                    whereParentOperator_.ChildItems.Remove(bind);
                }
            }
        }

        /// <summary>
        /// Sets the compare operator and turns the condition value into what the filter needs: a
        /// LIKE pattern for text Contains and StartsWith, an SQL date expression for the LastMonths
        /// and LastDays operators, an int for enums, and the raw value otherwise.
        /// </summary>
        private void ApplyConditionToFilterValue(SelectCondition cnd, WhereFilterValue filter)
        {
            filter.CompareOperator = GetEnumCompareOperator(cnd.SearchOperator);
            if (cnd.SearchOperator == EnumSearchOperator.Contains && cnd.Value.GetType() == typeof(string))
            {
                // The order matters: literal '%' is escaped as "[%]" before '*' becomes '%', so
                // the user's own wildcards are not escaped. For example, " ab*c? 5% " becomes
                // "ab%c_ 5[%]", then "%ab%c_ 5[%]%".
                string templateStr = cnd.Value.ToString().Trim().Replace("%", "[%]").Replace('?', '_').Replace('*', '%');
                // An empty or all-blank search text becomes the bare "%" pattern, which matches
                // every value.
                if (templateStr == string.Empty)
                    templateStr = "%";
                else
                    templateStr = "%" + templateStr + "%";
                filter.Value = templateStr;
            }
            else if (cnd.SearchOperator == EnumSearchOperator.StartsWith && cnd.Value.GetType() == typeof(string))
            {
                // Same wildcard mapping as Contains, but '%' is added only at the end. For
                // example, "ab*" becomes "ab%%".
                string templateStr = cnd.Value.ToString().Trim().Replace("%", "[%]").Replace('?', '_').Replace('*', '%');
                if (templateStr == string.Empty)
                    templateStr = "%";
                else
                    templateStr = templateStr + "%";
                filter.Value = templateStr;
            }
            else if (cnd.SearchOperator == EnumSearchOperator.LastMonths)
            {
                // The value must be a boxed double, or the cast throws. It is negated and embedded
                // in an SQL expression, so 30 gives "DateAdd(day, -30, GetDate())".
                filter.Value = "DateAdd(day, " + (-(double)cnd.Value).ToString() + ", GetDate())";
            }
            else if (cnd.SearchOperator == EnumSearchOperator.LastDays)
            {
                filter.Value = "DateAdd(day, " + (-(double)cnd.Value).ToString() + ", GetDate())";
            }
            else if (cnd.Value is Enum)
            {
                // Enum values are stored as their integer value.
                filter.Value = Convert.ToInt32(cnd.Value);
            }
            else
                filter.Value = cnd.Value;
        }

        /// <summary>
        /// Reloads the data from the first page and refreshes everything that depends on the
        /// selection. Exceptions are logged and not rethrown, so a failed reload leaves the UI
        /// running.
        /// </summary>
        private void ftcFilter_OnActivateFilterClicked(object sender, bool buttonState)
        {
            try
            {
                this.DoPrepareData(true);
                this.DoGridSelectionChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, this.infrastructure);
            }
        }

        private void CheckConstraints()
        {
            if (this.infrastructure != null)
            {
                // The stored procedure returns a count for this module. The flag is true only when
                // that count is exactly 1.
                int constraintCount = Convert.ToInt32(infrastructure.DbEngine.ExecuteScalar("DSG_Filters_ModuleConstraintsExists", moduleID));
                ftcFilter.ConstraintExists = (constraintCount == 1);
            }
        }

        /// <summary>
        /// Adds a print drop-down to the toolbar and a matching submenu to the context menu. It
        /// fills both from IPrint.GetPrintTemplates and adds own-template entries. The toolbar menu
        /// also gets entries to add and remove saved templates.
        /// </summary>
        private void CreatePrintButtons()
		{
			// The flag is set before any check, so a control without printing support or templates
			// is never examined twice.
			if (printButtonsCreated) return;
			printButtonsCreated = true;
			// The interface is looked up by its full name through reflection before the cast, so
			// controls not implementing IPrint skip printing.
			if (GetType().GetInterface("Quaretix.InShop.Designer.Modules.IPrint") != null && ((IPrint)this).SupportPrinting)
			{
				List<PrinterTemplate> templates = ((IPrint)this).GetPrintTemplates();

				if (templates == null)
					return;
				if (templates.Count > 0)
				{
					// The menus are built only when at least one template exists. A null or empty
					// list leaves the toolbar untouched.
					tsToolStrip.Items.Add(new ToolStripSeparator());

					// Two parallel menus are built: printButton on the toolbar and printStrip for
					// the context menu. Every template entry below is created twice, once for each
					// menu.
					printButton = new ToolStripDropDownButton();
					printButton.Image = Resources.printer;
					printButton.ImageScaling = ToolStripItemImageScaling.None;
					printButton.Text = Infrastructure.LanguageManager.GetString(1772);
					printButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
					printStrip = new ToolStripMenuItem();
					printStrip.Image = Resources.printer;
					printStrip.ImageScaling = ToolStripItemImageScaling.None;
					printStrip.Text = Infrastructure.LanguageManager.GetString(1772);
					(printStrip as ToolStripMenuItem).DropDownDirection = ToolStripDropDownDirection.Right;

					tsToolStrip.Items.Add(printButton);

					// Each template item carries its PrinterTemplate in Tag for printButton_Click.
					// The printer icon stands in when the template has no image.
					for (int i = 0; i < templates.Count; i++)
					{
						var item = new ToolStripMenuItem(templates[i].TemplateName,
														 templates[i].Image != null ? templates[i].Image : Resources.printer);
						item.Tag = templates[i];
						item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
						item.Click += new EventHandler(printButton_Click);
						item.TextImageRelation = TextImageRelation.ImageBeforeText;
						item.ImageScaling = ToolStripItemImageScaling.None;
						printButton.DropDownItems.Add(item);

						item = new ToolStripMenuItem(templates[i].TemplateName, templates[i].Image != null ? templates[i].Image : Resources.printer);
						item.Tag = templates[i];
						item.ImageScaling = ToolStripItemImageScaling.None;
						item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
						item.Click += new EventHandler(printButton_Click);
						item.TextImageRelation = TextImageRelation.ImageBeforeText;
						(printStrip as ToolStripMenuItem).DropDownItems.Add(item);
					}

					// Both menus get an own-template entry wired to
					// printButtonByOwnTemplate_Click. The toolbar text comes from getText with a
					// built-in fallback, and the context-menu text comes from the language
					// manager.
					ToolStripMenuItem ownTemplate = new ToolStripMenuItem(getText("tsPrintByCustomTemplate", "Podle vlastní šablony..."), Resources.printer);
					ownTemplate.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
					ownTemplate.Click += new EventHandler(printButtonByOwnTemplate_Click);
					ownTemplate.TextImageRelation = TextImageRelation.ImageBeforeText;
					ownTemplate.ImageScaling = ToolStripItemImageScaling.None;
					printButton.DropDownItems.Add(ownTemplate);

					ownTemplate = new ToolStripMenuItem(infrastructure.LanguageManager.GetString(2670),
														Resources.printer);
					ownTemplate.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
					ownTemplate.ImageScaling = ToolStripItemImageScaling.None;
					ownTemplate.Click += new EventHandler(printButtonByOwnTemplate_Click);
					ownTemplate.TextImageRelation = TextImageRelation.ImageBeforeText;
					(printStrip as ToolStripMenuItem).DropDownItems.Add(ownTemplate);

					printButton.DropDownItems.Add(new ToolStripSeparator());

					// The rozhodnout entry is handled by AddOwnPrintButtonTemplate_Click.
					ToolStripMenuItem rozhodnout = new ToolStripMenuItem(infrastructure.LanguageManager.GetString(3510), Resources.btnAddProperty);
					rozhodnout.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
					rozhodnout.Click += new EventHandler(AddOwnPrintButtonTemplate_Click);
					rozhodnout.ImageScaling = ToolStripItemImageScaling.None;
					rozhodnout.TextImageRelation = TextImageRelation.ImageBeforeText;

					printButton.DropDownItems.Add(rozhodnout);

					// removeTemplateButton has no click handler of its own. Its submenu is filled
					// by AddItemToPrintMenu with one removable entry per saved template.
					removeTemplateButton = new ToolStripMenuItem(infrastructure.LanguageManager.GetString(3511), Resources.btnDeleteProperty);
					removeTemplateButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
					removeTemplateButton.TextImageRelation = TextImageRelation.ImageBeforeText;
					removeTemplateButton.ImageScaling = ToolStripItemImageScaling.None;
					printButton.DropDownItems.Add(removeTemplateButton);
					// Saved template entries added later by AddItemToPrintMenu are appended after
					// this trailing separator.
					printButton.DropDownItems.Add(new ToolStripSeparator());

					if (printStrip != null)
					{
						// A separator is added only when the context menu already has items, so it
						// never starts with one.
						if (ContextMenuStrip.Items.Count > 0)
							ContextMenuStrip.Items.Add(new ToolStripSeparator());
						ContextMenuStrip.Items.Add(printStrip);
					}

				}
			}
		}

		/// <summary>
		/// Naplni toolbar jednotlivymi polozkami pro danou sablonu.
		/// Uklada se drive pouzite polozky a podle nich se vytvori tlacitka.
		/// </summary>
		private void LoadPrintTemplates()
		{
			try
			{
				// The stored template list is kept per control type, in a section formatted from
				// the type name, and per machine and user, under a key formatted from both names.
				if (infrastructure.SQLConfig.ValueExists(String.Format(CONFIG_SECTION_NAME, this.GetType().Name), String.Format(CONFIG_PRINT_TEMPLATE_COMPUTER_USER,
					System.Environment.MachineName, System.Environment.UserName)))
				{
					string templates = infrastructure.SQLConfig.ReadString(String.Format(CONFIG_SECTION_NAME, this.GetType().Name), String.Format(CONFIG_PRINT_TEMPLATE_COMPUTER_USER,
						System.Environment.MachineName, System.Environment.UserName));
					// Entries are separated by ';'. Empty pieces are ignored by
					// AddItemToPrintMenu, so "a.rpt;b.rpt;" adds two items.
					string[] fileNames = templates.Split(';');
					foreach (string fileName in fileNames)
					{
						AddItemToPrintMenu(fileName);
						
					}
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Prida polozku o zadane sablone do seznamu v tlacitku
		/// </summary>
		private void AddItemToPrintMenu(string fullFileName)
		{
			// Adds a saved template file twice: to the remove submenu, where clicking removes it,
			// and to the print menu, where clicking prints with it. printButton and
			// removeTemplateButton must already exist, or the call throws; the exception is logged
			// and rethrown.
			try
			{
				if (String.IsNullOrEmpty(fullFileName))
				{
					return;
				}
			  PrinterTemplate printerTemplate = new PrinterTemplate();
			  
			  // Paths longer than 46 characters are shortened to the first 3, "..." and the last
			  // 40, which is 46 characters in all. A 60-character path shows characters 0–2, then
			  // "...", then characters 20–59.
			  String name = fullFileName.Length > 46 ? fullFileName.Substring(0, 3) + "..." + fullFileName.Substring(fullFileName.Length - 40) : fullFileName;

				ToolStripMenuItem item = new ToolStripMenuItem(name);
				item.Click += new EventHandler(removeTemplateFromMenu_Click);
				// A fresh GUID in AccessibleName links the remove entry with its print entry, and
				// AccessibleDescription keeps the full path for the handlers.
				item.AccessibleName = Guid.NewGuid().ToString();
				item.AccessibleDescription = fullFileName;

				ToolStripMenuItem item2 = new ToolStripMenuItem(name);
				item2.Click += new EventHandler(printWithTemplateFromMenu_Click);
				item2.AccessibleName = item.AccessibleName;
				item2.AccessibleDescription = fullFileName;

				removeTemplateButton.DropDownItems.Add(item);
				printButton.DropDownItems.Add(item2);
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, Infrastructure);
				throw;
			}
		}


        /// <summary>
        /// Copies the value in column ColumnID of row RowID into the same property of every other
        /// selected row. It saves the collection once, refreshes the grid and reports the counts.
        /// Any exception, including one from the save, shows a generic error dialog and is not
        /// logged.
        /// </summary>
        protected virtual void MassFieldReplace(int RowID, int ColumnID, bool Rewrite)
        {
            try
            {
                GridColumn gridColumn = dgGrid.GridDefinition.Columns[ColumnID];
                // Columns marked as barred from mass replace get a message and no changes.
                if (gridColumn.MassReplaceDisabled)
                {
                    StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(0),
						string.Format(infrastructure.LanguageManager.GetString(2589),
							infrastructure.LanguageManager.GetString(gridColumn.NameTextID)),
							MessageBoxButtons.OK, MessageBoxIcon.Hand);                                           
                    return;
                }

                object value = 0;
                PropertyInfo p = null;
                // The business property is resolved from the column's PropertyFullName on the
                // source row's object. If none is found, nothing is changed and no dialog appears.
                p = (DataCollection[RowID] as BaseBusinessObject).GetPropertyInfoEx(gridColumn.PropertyFullName);

                if (p != null)
                {
                    value = p.GetValue(DataCollection[RowID], null);
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    WaitFormHelper waitForm = new WaitFormHelper(infrastructure, false);
                    int successCount = 0;
                    int failCount = 0;
                    try
                    {
                        waitForm.SetInfoLabel(infrastructure.LanguageManager.GetString(2545));
                        waitForm.SetProgressBarMaxValue(this.dgGrid.SelectedRows.Count);
                        waitForm.Show();
                        for (int i = 0; i < this.dgGrid.SelectedRows.Count; i++)
                        {
                            // The source row itself is skipped.
                            if (RowID != dgGrid.SelectedRows[i].Index)
                            {
                                BaseBusinessObject data = DataCollection[dgGrid.SelectedRows[i].Index] as BaseBusinessObject;
                                bool rewriteMode = false;
                                // Without Rewrite, only rows whose current value is null are
                                // written.
                                if (!Rewrite)
                                    rewriteMode = (p.GetValue(data, null) == null); //neprepisovat existujici hodnotu
                                else
                                    rewriteMode = true; //prepisovat hodnotu

                                if (rewriteMode)
                                {
                                    //bylo povoleno zapisovat hodnotu
                                    var rValue = p.GetValue(data, null);
                                    // Rows that already hold an equal value are counted in
                                    // failCount and not written.
                                    if (rValue == null || !rValue.Equals(value))
                                    {
                                        p.SetValue(data, value, null);
                                        successCount++;
                                    }
                                    else
                                    {
										//vstupni hodnota je zcela stejna, jako hodnota v bunce, kde se meni, zadna zmena se neprovadi
										failCount++;
                                    }
                                }
                            }
                            // Progress advances by the loop index, counting skipped rows too.
                            waitForm.SetProgressBarValue(i);
                        }
                    }
                    finally
                    {
                        waitForm.Hide();
                        waitForm.Dispose();
                        waitForm.Dispose();
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    }
                    // Changes are saved after the loop in one call for the whole collection, not
                    // row by row.
                    DataCollection.BasicCollection.SaveCollection(true);
                    RefreshGrid();
                    // The second count is computed as selected rows minus successes minus the
                    // source row. It therefore includes unchanged equal values and rows skipped
                    // because they were not empty. For example, 10 selected rows with 6 written
                    // report 6 and 3.
                    StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(2547),
                        string.Format(Infrastructure.LanguageManager.GetString(2546),
                        successCount, dgGrid.SelectedRows.Count - successCount - 1), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception)
            {
				StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(2547), Infrastructure.LanguageManager.GetString(2548)
					, MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Shows the mass-replace dialog preset with the row, column and rewrite mode. The dialog's
        /// final values, not the arguments, are passed on, so the user can change them.
        /// </summary>
        private void SimpleMassReplace(int RowID, int ColumnID, bool Rewrite)
        {
            SimpleMassReplace dg = new SimpleMassReplace();
            dg.ColIndex = ColumnID;
            dg.Infrastructure = infrastructure;
            dg.CodeBook = this;
            dg.RowID = RowID;
            dg.Rewrite = Rewrite;
            if (dg.ShowDialog(this) == DialogResult.OK)
            {
                MassFieldReplace(dg.RowID, dg.ColIndex, dg.Rewrite);
            }
        }

        /// <summary>
        /// SelectedRows is not ordered by index, so every entry is scanned for the lowest one.
        /// Indices 7, 3, 5 give 3, and an empty selection gives -1.
        /// </summary>
        private int GetFirstRowInSelected()
        {
            int res = -1;
            for (int i = 0; i < dgGrid.SelectedRows.Count; i++)
            {
                if (res == -1) res = dgGrid.SelectedRows[i].Index;
                else
                    if (res > dgGrid.SelectedRows[i].Index) res = dgGrid.SelectedRows[i].Index;
            }
            return res;
        }

        private int SearchInDataGrid(string Text, out int cellid)
        {
            // -1 as the column index means every visible column is searched.
            return SearchInDataGrid(Text, -1, out cellid);
        }

        /// <summary>
        /// Decides whether a cell matches. For non-string columns it first compares typed values,
        /// then parses the cell text according to the search value's type, and finally falls back
        /// to a case-insensitive substring match in the current culture. A typed comparison that
        /// fails returns false at once, so searching int 5 does not match an int cell holding 150.
        /// The same 150 in a string column would match, because "150" contains "5".
        /// </summary>
        private bool IsFoundValue(object cellValue, object searchValue, string searchText, Type type)
        {
            if (type != typeof(string))
            {
                //objekt e podporuje hledani podle typu
                if (searchValue is short && cellValue is short)
                {
                    return (short)searchValue == (short)searchValue;
                }
                else if (searchValue is short && cellValue is int)
                {
                    return (int)searchValue == (int)searchValue;
                }
                else if (searchValue is int && cellValue is int)
                {
                    // Once a typed pair matches here, the result is final and the text fallback is
                    // not reached.
                    return (int)searchValue == (int)cellValue;
                }
                else if (searchValue is Double && cellValue is Double)
                {
                    return (double)searchValue == (double)cellValue;
                }
                else if (searchValue is int && cellValue is double)
                {
                    return Convert.ToDouble(searchValue) == (Double)cellValue;
                }
                else if (searchValue is DateTime && cellValue is DateTime)
                {
                    return (DateTime)searchValue == (DateTime)cellValue;
                }

				//pokusit se zparsovat hodnotu v bunce, u ceho lze prevest hledane, dle typu
                string val = cellValue.ToString();
                // Handles cells whose value is text in a typed column. For example, a cell holding
                // "42" matches the search value int 42.
                if (searchValue is int && int.TryParse(val, out int valInt))
                {
                    return valInt == (int)searchValue;
                }
                else if (searchValue is Double && Double.TryParse(val, out Double valDbl))
                {
                    return valDbl == (Double)searchValue;
                }
                else if (searchValue is DateTime && DateTime.TryParse(val, out DateTime valDT))
                {
                    return (DateTime)searchValue == valDT;
                }
            }

            //prevod na string a hledani podrobexi
            string strValue = cellValue.ToString();
            // Reached for string columns and for typed values that neither compared nor parsed.
            if (strValue.IndexOf(searchText, StringComparison.CurrentCultureIgnoreCase) > -1)
                return true;

            return false;
        }

        /// <summary>
        /// Returns the index of the matching row and sets cellid to its column. It returns -2 when
        /// the search is cancelled, the user declines to continue, or the last page is exhausted.
        /// It returns -1 only when a wrap-around search from the top finds nothing. The first pass
        /// starts after the current selection. Further passes either restart at row 0 or move
        /// through the following pages.
        /// </summary>
        private int SearchInDataGrid(string Text, int searchCellIndex, out int cellid)
        {
            cellid = 0;
            int currentRowIndex = 0;
            if (dgGrid.SelectedRows.Count > 0)
            {
                // The search starts on the row after SelectedRows[0], or at row 0 when nothing is
                // selected.
                currentRowIndex = dgGrid.SelectedRows[0].Index + 1;
            }

            dgGrid.ClearSelection();
            object searchValue = Text;
            // Parsing is tried as int, then double, then DateTime, so "5" becomes an int, "5,5"
            // becomes a double where the culture uses a comma, and a date string becomes a
            // DateTime. Text that parses as none of these is searched as a string.
            if (int.TryParse(Text, out int val)) //5
                searchValue = val;
            else
            {
                if (Double.TryParse(Text, out Double dbl))
                    searchValue = dbl; //5,5
                else
                {
                    if (DateTime.TryParse(Text, out DateTime dt))//20.2.2014 nebo 20.2.2014 11:35
                        searchValue = dt;
                }
            }


            // _searching stays true for the whole scan and is reset in the finally blocks, even
            // when the method returns from inside the loop.
            _searching = true;

            try
            { //AV23055 - zobrazit status a cursor na dobu hledani
                ShowTempStatus(getText("StatusSearchInProgress"));
                Cursor = Cursors.WaitCursor;

                //prohledat od oznaceneho + 1
                for (int i = currentRowIndex; i < dgGrid.RowCount; i++)
                {
                    DataGridViewRow row = dgGrid.Rows[i];

                    // Every DOUBLE_CLICK_TIMER_INTERVAL rows, pending UI messages are processed,
                    // so the user can cancel by clearing runSearch.
                    if (i % DOUBLE_CLICK_TIMER_INTERVAL == 0)
                    {
                        Application.DoEvents();
                    }

                    // In the first pass runSearch is checked on every row. A cleared flag ends the
                    // search with -2.
                    if (runSearch == true)
                    {
                        if (searchCellIndex == -1)
                        {
                            //prohleda vsechny buňky vsech sloupcu
                            foreach (DataGridViewCell cell in row.Cells)
                            {
                                // Only visible cells are searched in this pass. The wrap-around
                                // and paging passes below check every cell in every column,
                                // regardless of searchCellIndex.
                                if (cell.Visible)
                                {
                                    if (cell.Value != null)
                                    {
                                        // The expected type comes from the grid definition column
                                        // with the same index as the cell.
                                        Type t = this.DataGrid.GridDefinition.Columns[cell.ColumnIndex].PropertyType;

                                        if (IsFoundValue(cell.Value, searchValue, Text, t))
                                        {
                                            cellid = cell.ColumnIndex;
                                            return i;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            //prohleda pouze buňky zadaneho sloupce
                            DataGridViewCell cell = row.Cells[searchCellIndex];
                            if (cell.Value != null)
                            {
                                Type t = this.DataGrid.GridDefinition.Columns[cell.ColumnIndex].PropertyType;

                                if (IsFoundValue(cell.Value, searchValue, Text, t))
                                {
                                    cellid = cell.ColumnIndex;
                                    return i;
                                }
                            }
                        }
                    }
                    else return -2;
                }
            }
            finally
            {//AV23055 - zrusit indikaci hledani
                // Runs on every exit from the first pass, including a match, so the cursor and
                // status are always restored.
                Cursor = DefaultCursor;
                _searching = false;
                RestoreStatus();
            }

            // Without paging, all rows are already in the grid, so the user is asked whether to
            // search again from the top.
            if (!IsPagingActive)
            {
                DialogResult question = StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(2253),
                    string.Format(infrastructure.LanguageManager.GetString(2254), Text),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (question == DialogResult.Yes)
                {// AV23055 - zobrazit status a cursor na dobu hledani
                    _searching = true;

                    try
                    {
                        //prohledat od zacatku
                        ShowTempStatus(getText("StatusSearchInProgress"));
                        Cursor = Cursors.WaitCursor;
                        // The wrap-around pass scans from row 0 and includes the rows above the
                        // starting point and the starting row itself.
                        for (int i = 0; i < dgGrid.RowCount; i++)
                        {
                            if (i % DOUBLE_CLICK_TIMER_INTERVAL == 0)
                            {
                                Application.DoEvents();
                                // Here cancellation is checked only on the rows where messages are
                                // processed.
                                if (runSearch == false) return -2;
                            }

                            DataGridViewRow row = dgGrid.Rows[i];
                            foreach (DataGridViewCell cell in row.Cells)
                            {
                                if (cell.Value != null)
                                {
                                    Type t = this.DataGrid.GridDefinition.Columns[cell.ColumnIndex].PropertyType;

                                    if (IsFoundValue(cell.Value, searchValue, Text, t))
                                    {
                                        cellid = cell.ColumnIndex;
                                        return i;
                                    }
                                }
                            }
                        }

                    }
                    finally
                    {
                        _searching = false;
                        // AV23055 - zrusit hledani
                        Cursor = DefaultCursor;
                        RestoreStatus();
                    }
                }
                else return -2;
            }
            else
            {
                // With paging, the dialog wording depends on whether this is the last page.
                // Declining stops the search with -2.
                EnumSearchContinueMode mode = querySearchContinueMode(DataCollection.IsLastPage, Text);
                if (mode == EnumSearchContinueMode.NOTCONTINUE)
                    return -2;

                // The search either moves to the next page or starts over at page 1. The new page
                // is loaded before scanning.
                bool searchFromFirstPage = (mode == EnumSearchContinueMode.CONTINUEFROMSTART);
                if (!searchFromFirstPage)
                    _CurrentPage++;
                else
                    _CurrentPage = 1;

                this.DoPrepareData(searchFromFirstPage);

                // AV23055 - zobrazit status a cursor
                _searching = true;

                try
                {
                    ShowTempStatus(getText("StatusSearchInProgress"));
                    Cursor = Cursors.WaitCursor;

                    // Loops page by page until a match, the last page, or a cancel. It does not
                    // wrap around from the last page.
                    while (true)
                    {
                        for (int i = 0; i < dgGrid.RowCount; i++)
                        {
                            if (i % DOUBLE_CLICK_TIMER_INTERVAL == 0) // forceDoEvents - umozni cancel
                            {
                                Application.DoEvents();
                                if (runSearch == false) return -2;
                            }

                            DataGridViewRow row = dgGrid.Rows[i];
                            foreach (DataGridViewCell cell in row.Cells)
                            {
                                if (cell.Value != null)
                                {
                                    Type t = this.DataGrid.GridDefinition.Columns[cell.ColumnIndex].PropertyType;

                                    if (IsFoundValue(cell.Value, searchValue, Text, t))
                                    {
                                        cellid = cell.ColumnIndex;
                                        return i;
                                    }
                                }
                            }
                        }

                        // The last page has been scanned without a match, so the search ends.
                        if (DataCollection.IsLastPage)
                        {
                            return -2;
                        }

                        Application.DoEvents(); // abychom mohli zrusit hledani
                        if (runSearch == false) return -2;

                        // The page number is advanced before the reload, so DoPrepareData(false)
                        // loads that next page.
                        _CurrentPage++;
                        this.DoPrepareData(false);
                    } // while do nalezeni predmetu

                }
                finally
                {
                    _searching = false;
                    Cursor = DefaultCursor;
                    RestoreStatus();
                }

            } // hledani v dalsi strance a tim padem vzdy obraceni

            return -1;
        }

        /// <summary>
        /// Returns NOTCONTINUE unless the user answers Yes. A Yes on the last page means restart
        /// from the first page, and a Yes on any other page means continue on the next ones.
        /// </summary>
        private EnumSearchContinueMode querySearchContinueMode(bool isLastPage, string text)
        {
            string sDialogText = getText("QuerySearchContinueFromStart");
            if (!isLastPage)
                sDialogText = getText("QuerySearchContinueOnNextPages");

            DialogResult question = StandardHTMLDialog.Show(
                    infrastructure.LanguageManager.GetString(2253),
                    String.Format(sDialogText, text),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);
            if (question != DialogResult.Yes)
                return EnumSearchContinueMode.NOTCONTINUE;

            return isLastPage ? EnumSearchContinueMode.CONTINUEFROMSTART : EnumSearchContinueMode.CONTINUEONNEXTPAGE;
        }

        private void FilterToolbarControl_OnFirstCharChanged(object sender, EventArgs e)
        {
            try
            {
                // With paging, the page position is reset before the first-character filter is
                // applied, so results are not taken from a later page.
                if (this.IsPagingActive)
                {
                    this.ResetPage();
                }

                this.OnFirstCharChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, this.Infrastructure);
            }
        }

        private void FilterToolbarControl_OnDateFilterChanged(object sender, EventArgs e)
        {
            try
            {
                // Reloads from the first page, refreshes selection-dependent state and stores the
                // new date filter. Any exception is logged only.
                DoPrepareData(true);
                DoGridSelectionChanged();
                SaveSettings();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Flags every selected row's object for update and saves it at once. Property objects also
        /// re-save each of their text values. The grid is refreshed once at the end. Rows saved
        /// before an exception stay saved, and the exception is only logged.
        /// </summary>
        public void MarkItemAsChanged(object Sender, EventArgs e)
        {
            try
            {
                // A read-only codebook changes nothing.
                if (ReadOnly == true) return;
                foreach (DataGridViewRow row in dgGrid.SelectedRows)
                {
                    // Rows whose object does not implement ISObjectBase are skipped.
                    if (DataCollection[row.Index] is ISObjectBase)
                    {
                        ((ISObjectBase)DataCollection[row.Index]).AssignForUpdate(true);
                        ((BaseBusinessObject)(ISObjectBase)DataCollection[row.Index]).Save();
                        // Only property collections have text values that need saving along with
                        // their property.
                        if (DataCollection.BasicCollection is PropertyCollection)
                        {
                            if (((InShopCollection)DataCollection.BasicCollection)[row.Index] is Property)
                            {
                            Property property = ((InShopCollection)DataCollection.BasicCollection)[row.Index] as Property;
                            foreach (PropertyTextValue val in (InShopCollection)property.PropertyTextValues)
                            {
                                ((ISObjectBase)val).AssignForUpdate(true);
                                val.Save();
                            }
                            }
                        }
                    }
                }
                RefreshGrid();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        #region HotKeys

        private void btnFillColumn_Click(object Sender, EventArgs e)
        {
            try
            {
                if (ReadOnly == true) return;
                int rowindex = 0;
                int cellindex = 0;
                // After a right-click, the context menu's Tag holds the clicked cell, which
                // supplies the row and column. Otherwise the lowest selected row and column 0 are
                // used.
                if (ContextMenuStrip.Tag != null) // prave kliknuti na bunce
                {
                    rowindex = ((DataGridViewCell)ContextMenuStrip.Tag).RowIndex;
                    cellindex = ((DataGridViewCell)ContextMenuStrip.Tag).ColumnIndex;
                }
                else
                {
                    rowindex = GetFirstRowInSelected();
                }
                // Starts in fill-empty-cells mode (Rewrite false). The dialog can switch to
                // overwriting.
                this.SimpleMassReplace(rowindex, cellindex , false);
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }
        #endregion
    }
}
