/*
 * Lets the user choose which of a property's list values the selected product property offers, and
 * which one is its default. ShowData lists every PropertyTextValue of the underlying property in a
 * checked list, checking those that already have a ProductPropertyTextValueRefinement with the
 * same primary key. Checking or unchecking an item then adds or removes the matching refinement
 * through lbValues_ItemCheck. The default value is toggled with a button and marked in the item
 * text by the Format handler. A dialog can add new values to the property. The disableEvents flag
 * keeps ShowData's own check changes from being written back, and CodebookEdit must be set before
 * anything else runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Dialogs;

namespace Quaretix.InShop.Designer.Modules.PropertiesForSelectionSettings {
	public partial class ValueListSelectablePropertySettings : UserControl, IProductSelectablePropertyInterface {
		ProductsCodebookEdit codebookEdit;

		/// <summary>
		/// Set while ShowData checks items, so lbValues_ItemCheck does not add refinements that
		/// already exist.
		/// </summary>
		private bool disableEvents = false;

		public ValueListSelectablePropertySettings() {
			InitializeComponent();
		}

		public event EventHandler OnDataChanged;

		void UpdateGUI() {
			lblValue.Text = codebookEdit.Infrastructure.LanguageManager.GetString(847);
			// With CheckOnClick off, the first click only selects an item, which btnSetDefault
			// acts on; a further click toggles its check.
			lbValues.CheckOnClick = false;
			btnSetDefault.Text = codebookEdit.Infrastructure.LanguageManager.GetString(2346);
			cbSelectDeselect.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3590);
			cbInvert.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3589);
			toolTip.SetToolTip(cbSelectDeselect, InstanceInfo.Infrastructure.LanguageManager.GetString(3592));
			toolTip.SetToolTip(cbInvert, InstanceInfo.Infrastructure.LanguageManager.GetString(3591));

			InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);

			// ShowData later sets lbValues.Enabled to !ReadOnly again, so the two places must
			// agree.
			if (ReadOnly == true) {
				lbValues.Enabled = false;
				btnSetDefault.Visible = false;
				cbInvert.Visible = false;
				cbSelectDeselect.Visible = false;
				btnAddValue.Visible = false;
			}
		}

		public ProductsCodebookEdit CodebookEdit {
			get { return codebookEdit; }
			set {
				codebookEdit = value;
				UpdateGUI();
			}
		}

		bool ReadOnly { get { if (codebookEdit != null) return codebookEdit.ReadOnly; else return true; } }

		#region IProductSelectablePropertyInterface Members

		public EnumPropertyType PropertyType {
			get { return EnumPropertyType.PT_COMBO_VALUES; }
		}

		public void ShowData() {
			disableEvents = true;
			ulPropertyName.Text = codebookEdit.Infrastructure.LanguageManager.GetString(812);
			lbValues.BeginUpdate();
			try {
				// The list is rebuilt from scratch each time, so check states come only from the
				// existing refinements.
				lbValues.Items.Clear();
				if (codebookEdit.ActualObjectSelectableProperty != null)
					for (int i = 0; i <= codebookEdit.ActualObjectSelectableProperty.Property.PropertyTextValues.Count - 1; i++)
						lbValues.Items.Add(codebookEdit.ActualObjectSelectableProperty.Property.PropertyTextValues[i]);

				if (codebookEdit.ActualObjectSelectableProperty != null) {
					lblValue.Enabled = true;
					lbValues.Enabled = !ReadOnly;
					for (int i = 0; i <= lbValues.Items.Count - 1; i++) {
						for (int j = 0; j <= codebookEdit.ActualObjectSelectableProperty.ProductPropertyTextValueRefinements.Count - 1; j++)
							if (codebookEdit.ActualObjectSelectableProperty.ProductPropertyTextValueRefinements[j].PropertyTextValue.PrimaryKey == ((PropertyTextValue)lbValues.Items[i]).PrimaryKey) {
								lbValues.SetItemChecked(i, true);
								break;
							}
					}
				}
			} finally {
				lbValues.EndUpdate();
			}
			disableEvents = false;
		}

		#endregion

		/// <summary>
		/// Shows the value in the selected language, or string 73 when no entry exists. A checked
		/// item that equals Default_PropertyTextValue is wrapped by format string 2345.
		/// </summary>
		private void lbValues_Format(object sender, ListControlConvertEventArgs e) {
			PropertyTextValue item = (PropertyTextValue)e.ListItem;
			int languageID = codebookEdit.GetSelectedLanguageID();
			e.Value = codebookEdit.Infrastructure.LanguageManager.GetString(73);
			for (var j = 0; j <= item.PropertyTextValueLangAttrss.Count - 1; j++)
				if (item.PropertyTextValueLangAttrss[j].IDLanguage == languageID) {
					e.Value = item.PropertyTextValueLangAttrss[j].Value;
					break;
				}

			if (codebookEdit.ActualObjectSelectableProperty != null) {
				// This loop finds the item's own row by primary key, only to see whether it is
				// checked; unchecked defaults get no marker.
				for (var j = 0; j <= lbValues.Items.Count - 1; j++) {
					if (codebookEdit.ActualObjectSelectableProperty.Default_PropertyTextValue != null) {
						if (item.PrimaryKey == ((PropertyTextValue)lbValues.Items[j]).PrimaryKey && lbValues.GetItemChecked(j) == true) {
							if (item.Compare(codebookEdit.ActualObjectSelectableProperty.Default_PropertyTextValue))
								e.Value = string.Format(codebookEdit.Infrastructure.LanguageManager.GetString(2345), e.Value);
							break;
						}
					}
				}
			}
		}

		private void UpdateButtons() {
			// Shows string 2347 when the selected item is checked and is the default, and 2346
			// otherwise. The && order means ActualObjectSelectableProperty is read only after a
			// checked item is selected.
			btnSetDefault.Text = (lbValues.SelectedItem != null && lbValues.GetItemChecked(lbValues.SelectedIndex) == true && codebookEdit.ActualObjectSelectableProperty.Default_PropertyTextValue != null && (lbValues.SelectedItem as PropertyTextValue).Compare(codebookEdit.ActualObjectSelectableProperty.Default_PropertyTextValue) == true) ? InstanceInfo.Infrastructure.LanguageManager.GetString(2347) : InstanceInfo.Infrastructure.LanguageManager.GetString(2346);
		}

		/// <summary>
		/// Counts the checked items before itemIndex. For example, with items 0 to 4, items 0 and 3
		/// checked and itemIndex 4, the result is 2. This count is passed as the new refinement's
		/// position.
		/// </summary>
		private int getIndexOfSelectedValue(int itemIndex) {
			int selectedItemsCount = 0;
			for (int i = 0; i < Math.Min(lbValues.Items.Count, itemIndex); i++)
				if (lbValues.GetItemChecked(i)) selectedItemsCount += 1;

			return selectedItemsCount;
		}

		private void lbValues_ItemCheck(object sender, ItemCheckEventArgs e) {

			if (ReadOnly == true) return;

			if (disableEvents == true) return;

			if (codebookEdit == null || codebookEdit.ActualObjectSelectableProperty == null) return;

			// ItemCheck fires before the state changes, but getIndexOfSelectedValue counts only
			// items below e.Index, so the pending change does not affect it.
			if (e.NewValue == CheckState.Checked) {
				int newValueIndex = getIndexOfSelectedValue(e.Index);
				codebookEdit.ActualObjectSelectableProperty.AddProductPropertyTextValueRefinement((PropertyTextValue)lbValues.Items[e.Index], newValueIndex);
			} else {
				// Unchecking removes only the first refinement whose value has the item's primary
				// key.
				for (int i = 0; i <= codebookEdit.ActualObjectSelectableProperty.ProductPropertyTextValueRefinements.Count - 1; i++)
					if (codebookEdit.ActualObjectSelectableProperty.ProductPropertyTextValueRefinements[i].PropertyTextValue.PrimaryKey == ((PropertyTextValue)lbValues.Items[e.Index]).PrimaryKey) {
						codebookEdit.ActualObjectSelectableProperty.ProductPropertyTextValueRefinements.Remove(i);
						break;
					}
			}
			if (OnDataChanged != null) OnDataChanged(this, EventArgs.Empty);
			codebookEdit.DataChanged();
		}

		private void btnSetDefault_Click(object sender, EventArgs e) {
			if (ReadOnly == true) return;

			if (codebookEdit == null || codebookEdit.ActualObjectSelectableProperty == null) return;

			if (lbValues.SelectedItem != null) {
				PropertyTextValue selectedItem = lbValues.SelectedItem as PropertyTextValue;

				// This is a toggle: choosing the current default clears it, and any other selected
				// item, checked or not, becomes the default. ShowData then rebuilds the list to
				// refresh the markers.
				if (codebookEdit.ActualObjectSelectableProperty.DefaultPropertyTextValue != null && codebookEdit.ActualObjectSelectableProperty.DefaultPropertyTextValue.Compare(selectedItem)) {
					codebookEdit.ActualObjectSelectableProperty.DefaultPropertyTextValue = null;
				} else {
					codebookEdit.ActualObjectSelectableProperty.DefaultPropertyTextValue = selectedItem;
				}

				ShowData();
			}
			codebookEdit.DataChanged();
		}

		private void lbValues_SelectedIndexChanged(object sender, EventArgs e) {
			UpdateButtons();
		}

		private void cbSelectDeselect_CheckedChanged(object sender, EventArgs e) {
			try {
				if (ReadOnly == true) return;
				for (int i = 0; i < lbValues.Items.Count; i++) {
					// Each SetItemChecked goes through lbValues_ItemCheck, so the changes are
					// written to the refinements one item at a time.
					lbValues.SetItemChecked(i, cbSelectDeselect.Checked);
				}
			} catch (Exception exc) {
				ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure, cbSelectDeselect.Text);
			}
		}

		private void cbInvert_CheckedChanged(object sender, EventArgs e) {
			try {
				if (ReadOnly == true) return;
				for (int i = 0; i < lbValues.Items.Count; i++) {
					// Both checking and unchecking this box invert every item; the box's own state
					// is not used.
					lbValues.SetItemChecked(i, !lbValues.GetItemChecked(i));
				}
			} catch (Exception exc) {
				ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure, cbInvert.Text);
			}
		}

		private void btnAddValue_Click(object sender, EventArgs e) {
			if (!ReadOnly)
				addPropertyValue();
		}

		/// <summary>
		/// Asks for a text and, on OK, creates a new value on the property with one entry in the
		/// selected language, then saves the property at once. The value is appended to the list
		/// and checked, which through lbValues_ItemCheck adds its refinement at the position after
		/// all checked items.
		/// </summary>
		private void addPropertyValue() {
			if (codebookEdit == null || codebookEdit.ActualObjectSelectableProperty == null)
				return;

			string querytitle = codebookEdit.Infrastructure.LanguageManager.GetString("ValueListSelectablePropertySettings.AddNewValueQuery.WindowCaption");
			string querycaption = codebookEdit.Infrastructure.LanguageManager.GetString("ValueListSelectablePropertySettings.AddNewValueQuery.PanelCaption");
			string queryeditcaption = codebookEdit.Infrastructure.LanguageManager.GetString("ValueListSelectablePropertySettings.AddNewValueQuery.EditCaption");
			string ok = codebookEdit.Infrastructure.LanguageManager.GetString(844);

			string iptVal;
			var prop = codebookEdit.ActualObjectSelectableProperty.Property;

			// Both captions are formatted with the property name as argument {0}.
			querycaption = string.Format(querycaption, prop.Name);
			queryeditcaption = string.Format(queryeditcaption, prop.Name);

			if (InputQuery.Show(querytitle, querycaption, querycaption, queryeditcaption, ok, codebookEdit.Infrastructure, out iptVal)) {
				var newValue = prop.AddNewPropertyTextValueToProperty(null);
				var propValueLang = newValue.AddNewLangTextValue(codebookEdit.Infrastructure.BusinessCore.GetLanguage(codebookEdit.GetSelectedLanguageID()));
				propValueLang.Value = iptVal;
				prop.Save();

				int i = lbValues.Items.Add(newValue, false);
				lbValues.SetItemChecked(i, true);
			}
		}

		private void lbValues_KeyDown(object sender, KeyEventArgs e) {
			// The Insert key is a shortcut for the add-value button and is ignored when read-only.
			if (e.KeyCode == Keys.Insert && !ReadOnly) {
				addPropertyValue();
			}
		}
	}
}
