/*
 * Edits the default text value, in the currently selected language, of the selectable property
 * held by the assigned ProductsCodebookEdit. ShowData fills the text box from the underlying
 * property's default value when DefaultProductPropertyTextValueRefinement is null, and from the
 * selectable property's own DefaultPropertyTextValue otherwise. When the box loses focus, the
 * trimmed text is written into the selectable property's default value, and the value or its
 * language entry is created first if it is missing. CodebookEdit must be set before ShowData,
 * because ShowData and UpdateGUI dereference it without a check.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;

namespace Quaretix.InShop.Designer.Modules.PropertiesForSelectionSettings {
	public partial class TextValueSelectablePropertySettings : UserControl, IProductSelectablePropertyInterface {
		ProductsCodebookEdit codebookEdit;
		/// <summary>
		/// True only while ShowData runs, so tbValue_TextChanged ignores text that ShowData writes
		/// itself; it is reset in finally even if ShowData throws.
		/// </summary>
		bool showingData;

		public event EventHandler OnDataChanged;

		public TextValueSelectablePropertySettings() {
			InitializeComponent();
		}

		void UpdateGUI() {
			lblValue.Text = codebookEdit.Infrastructure.LanguageManager.GetString(837);

			if (ReadOnly == true) {
				tbValue.ReadOnly = true;
			}
		}

		public ProductsCodebookEdit CodebookEdit {
			get { return codebookEdit; }
			set {
				codebookEdit = value;
				UpdateGUI();
			}
		}

		/// <summary>
		/// With no editor assigned the control counts as read-only, so every edit handler returns
		/// early.
		/// </summary>
		bool ReadOnly { get { if (codebookEdit != null) return codebookEdit.ReadOnly; else return true; } }

		#region IProductSelectablePropertyInterface Members

		public EnumPropertyType PropertyType {
			get { return EnumPropertyType.PT_TEXT; }
		}

		public void ShowData() {
			showingData = true;
			try {
			ulPropertyName.Text = codebookEdit.Infrastructure.LanguageManager.GetString(811);

			if (codebookEdit.ActualObjectSelectableProperty != null) {
				lblValue.Enabled = tbValue.Enabled = true;
				if (codebookEdit.ActualObjectSelectableProperty.DefaultProductPropertyTextValueRefinement == null) {
					bool hasVal = false;
					if (codebookEdit.ActualObjectSelectableProperty.Property.DefaultPropertyTextValue != null) {
						// The loop does not break, so if several entries share the selected
						// language, the last one's value stays in the box.
						for (int i = 0; i <= codebookEdit.ActualObjectSelectableProperty.Property.DefaultPropertyTextValue.PropertyTextValueLangAttrss.Count - 1; i++)
							if (codebookEdit.ActualObjectSelectableProperty.Property.DefaultPropertyTextValue.PropertyTextValueLangAttrss[i].Language.IDLanguage == codebookEdit.GetSelectedLanguageID()) {
								hasVal = true;
								tbValue.Text = codebookEdit.ActualObjectSelectableProperty.Property.DefaultPropertyTextValue.PropertyTextValueLangAttrss[i].Value;
							}
					}
					// Clearing the box when the language has no entry keeps text from a previously
					// shown property from lingering.
					if (!hasVal)
						tbValue.Text = string.Empty;
				} else {
					bool hasVal = false;
					for (int i = 0; i <= codebookEdit.ActualObjectSelectableProperty.DefaultPropertyTextValue.PropertyTextValueLangAttrss.Count - 1; i++)
						if (codebookEdit.ActualObjectSelectableProperty.DefaultPropertyTextValue.PropertyTextValueLangAttrss[i].Language.IDLanguage == codebookEdit.GetSelectedLanguageID()) {
							hasVal = true;
							tbValue.Text = codebookEdit.ActualObjectSelectableProperty.DefaultPropertyTextValue.PropertyTextValueLangAttrss[i].Value;
						}
					if (!hasVal)
						tbValue.Text = string.Empty;
				}

			} else {
				// With no property selected, only Enabled changes and the old text stays in the
				// box.
				lblValue.Enabled = tbValue.Enabled = false;
			}
			} finally {
				showingData = false;
			}
		}

		#endregion

		private void tbValue_Leave(object sender, EventArgs e) {
			try {
				if (ReadOnly == true) return;

				tbValue.Text = tbValue.Text.Trim();

				PropertyTextValueLangAttrs selTextValue = null;

				if (codebookEdit == null || codebookEdit.ActualObjectSelectableProperty == null) {
					return;
				}

				// With no default value yet, AddNewDefaultTextValue creates the refinement, and
				// the language entry is added to its PropertyTextValue.
				if (codebookEdit.ActualObjectSelectableProperty.DefaultPropertyTextValue == null) {
					ProductPropertyTextValueRefinement productPropertyTextValueRefinement = codebookEdit.ActualObjectSelectableProperty.AddNewDefaultTextValue();
					selTextValue = productPropertyTextValueRefinement.PropertyTextValue.AddNewLangTextValue(codebookEdit.Infrastructure.BusinessCore.GetLanguage(codebookEdit.GetSelectedLanguageID()));
				} else {
					for (int i = 0; i <= codebookEdit.ActualObjectSelectableProperty.DefaultPropertyTextValue.PropertyTextValueLangAttrss.Count - 1; i++)
						if (codebookEdit.ActualObjectSelectableProperty.DefaultPropertyTextValue.PropertyTextValueLangAttrss[i].IDLanguage == codebookEdit.GetSelectedLanguageID()) {
							selTextValue = codebookEdit.ActualObjectSelectableProperty.DefaultPropertyTextValue.PropertyTextValueLangAttrss[i];
							break;
						}
				}

				// The default existed but had no entry for the selected language, so one is added
				// here.
				if (selTextValue == null)
					selTextValue = codebookEdit.ActualObjectSelectableProperty.DefaultPropertyTextValue.AddNewLangTextValue(codebookEdit.Infrastructure.BusinessCore.GetLanguage(codebookEdit.GetSelectedLanguageID()));

				// The value is written only when the trimmed text differs. It then raises
				// OnDataChanged, notifies the editor, and calls ShowData to re-read the stored
				// value.
				if (selTextValue != null)
					if (selTextValue.Value != tbValue.Text) {
						selTextValue.Value = tbValue.Text;
						if (OnDataChanged != null)
							OnDataChanged(this, EventArgs.Empty);
						codebookEdit.DataChanged();
						ShowData();
					}
			} catch (Exception exc) {
				// Exceptions are logged and not rethrown, so leaving the box never fails visibly.
				ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
			}
		}

		private void tbValue_TextChanged(object sender, EventArgs e) {
			// ReadOnly is true when codebookEdit is null, so the dereference below runs only with
			// an editor set. Each keystroke marks the codebook as changed, but the stored value
			// updates only in tbValue_Leave.
			if (ReadOnly == true || showingData) return;
			codebookEdit.DataChanged();
		}
	}
}
