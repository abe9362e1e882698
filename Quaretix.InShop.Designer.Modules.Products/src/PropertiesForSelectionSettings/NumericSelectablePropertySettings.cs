/*
 * Edits the default number of a plain numeric selectable property on the codebook's current
 * object, with no range or charges. CodebookEdit must be assigned before ShowData, which loads
 * DefaultNumber into the field. Each edit is written back to DB_DefaultNumber, after which
 * OnDataChanged is raised and the codebook's DataChanged is called.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Currency = Quaretix.InShop.BusinessLayer.Currency;

namespace Quaretix.InShop.Designer.Modules.PropertiesForSelectionSettings
{
	/// <summary>
	/// komponent pro editaci numeric selectable property
	/// </summary>
	public partial class NumericSelectablePropertySettings : UserControl, IProductSelectablePropertyInterface
	{
		private ProductsCodebookEdit codebookEdit = null;

		public event EventHandler OnDataChanged;

		public NumericSelectablePropertySettings()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Provede prekresleni komponent podle aktualniho jazyka
		/// </summary> 
		private void UpdateGUI()
		{
			lblValue.Text = codebookEdit.Infrastructure.LanguageManager.GetString(StringId.PSS_NumericValue_DefaultValue);

			if (this.ReadOnly) ceValue.Enabled = false;
		}

		/// <summary>
		/// editovany registr
		/// </summary>
		public ProductsCodebookEdit CodebookEdit
		{
			get
			{
				return codebookEdit;
			}
			set
			{
				codebookEdit = value;
				UpdateGUI();
			}
		}

		private bool ReadOnly
		{
			get
			{
				// Without a codebook the control counts as read-only.
				if (codebookEdit != null)
					return codebookEdit.ReadOnly;
				else
					return true;
			}
		}


		public EnumPropertyType PropertyType
		{
			get { return EnumPropertyType.NUMERIC; }
		}

		/// <summary>
		/// obnovi obsah GUI
		/// </summary>
		public void ShowData()
		{
			ulPropertyName.Text = codebookEdit.Infrastructure.LanguageManager.GetString(StringId.PSS_NumericValue_PropertyName);
			// Without a current property the field is disabled and keeps its last value.
			if( codebookEdit.ActualObjectSelectableProperty != null )
			{
				ceValue.Enabled = lblValue.Enabled = !this.ReadOnly;
				if (codebookEdit.ActualObjectSelectableProperty.DefaultNumber == Int32.MinValue)
					ceValue.Value = codebookEdit.ActualObjectSelectableProperty.DefaultNumber;
				else
					ceValue.Value = codebookEdit.ActualObjectSelectableProperty.DefaultNumber;
			}
			else
			{
				ceValue.Enabled = lblValue.Enabled = false;
			}
		}

		/// <summary>
		/// Runs on every value change from the field, but does nothing until a codebook with a
		/// current property is attached.
		/// </summary>
		private void ceValue_OnValueChanged(object sender, EventArgs e)
		{
			if (codebookEdit == null)
				return;
			if (codebookEdit.ActualObjectSelectableProperty == null)
				return;

			// An empty field, held as Int32.MinValue, is stored as 0 rather than as the unset
			// value.
			if( ceValue.Value == Int32.MinValue)
				ceValue.Value = 0;

			codebookEdit.ActualObjectSelectableProperty.DB_DefaultNumber = ceValue.Value;

			// Listeners of OnDataChanged are notified before the codebook's own DataChanged runs.
			if (OnDataChanged != null)
				OnDataChanged(this, EventArgs.Empty);
			codebookEdit.DataChanged();
		}


	}
}
