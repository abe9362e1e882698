/*
 * Edits a numeric-interval selectable property on the codebook's current object: its default
 * number, kept inside NumberFrom..NumberTo, and an optional extra charge billed per step of units.
 * CodebookEdit must be assigned first, since its setter localizes the labels and ShowData then
 * loads values from ActualObjectSelectableProperty. Edits in the controls are written straight
 * back to that property and reported through DataChanged. Int32.MinValue serves as the "not set"
 * value for the default number and for both charge fields.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Currency = Quaretix.InShop.BusinessLayer.Currency;

namespace Quaretix.InShop.Designer.Modules.PropertiesForSelectionSettings
{
	public partial class NumericIntervalSelectablePropertySettings : UserControl, IProductSelectablePropertyInterface
	{
		private ProductsCodebookEdit codebookEdit = null;
		/// <summary>
		/// True while ShowData fills the controls, so the charge handler ignores the value changes
		/// this causes instead of writing them back.
		/// </summary>
		private bool showingData = false;

		public event EventHandler OnDataChanged;

		public NumericIntervalSelectablePropertySettings()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Provede prekresleni komponent podle aktualniho jazyka
		/// </summary> 
		private void UpdateGUI()
		{
			// Passes NumberFrom and NumberTo as format arguments, so
			// ActualObjectSelectableProperty must be non-null whenever CodebookEdit is set.
			lblValue.Text = String.Format(codebookEdit.Infrastructure.LanguageManager.GetString(StringId.PSS_NumericIntervalValue_DefaultValue), codebookEdit.ActualObjectSelectableProperty.NumberFrom, codebookEdit.ActualObjectSelectableProperty.NumberTo);
			gbCharges.Text = codebookEdit.Infrastructure.LanguageManager.GetString(StringId.PSS_NumericValue_Charges);
			cbUseCharges.Text = codebookEdit.Infrastructure.LanguageManager.GetString(StringId.PSS_NumericValue_UseCharges);
			leCharge.LabelText = codebookEdit.Infrastructure.LanguageManager.GetString(StringId.PSS_NumericValue_Charge);
			lblChargeStep.Text = codebookEdit.Infrastructure.LanguageManager.GetString(StringId.PSS_NumericValue_ChargeStep);
			lblChargeUnit.Text = codebookEdit.Infrastructure.LanguageManager.GetString(StringId.PSS_NumericValue_ChargeUnit);
			// Trim drops the trailing space when the default currency symbol is empty, leaving
			// plain "{0}".
			leCharge.CurrencyFormat = ("{0} " + codebookEdit.Infrastructure.DefaultCurrency.Symbol).Trim();


			if (this.ReadOnly) 
			{
				gbCharges.Enabled = false;
				ceValue.Enabled = false;
			}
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
				// With no codebook attached the control counts as read-only, so the handlers
				// change nothing.
				if (codebookEdit != null)
					return codebookEdit.ReadOnly;
				else
					return true;
			}
		}


		public EnumPropertyType PropertyType
		{
			get { return EnumPropertyType.NUMERICINTERVAL; }
		}

		/// <summary>
		/// obnovi obsah GUI
		/// </summary>
		public void ShowData()
		{

			showingData = true;
			ulPropertyName.Text = codebookEdit.Infrastructure.LanguageManager.GetString( StringId.PSS_NumericIntervalValue_PropertyName );
			if( codebookEdit.ActualObjectSelectableProperty != null )
			{
				ceValue.Enabled = lblValue.Enabled = !this.ReadOnly;
				gbCharges.Enabled = cbUseCharges.Enabled = !this.ReadOnly;
				// An unset default is shown as NumberFrom, because Max(Int32.MinValue, 5) gives 5.
				if (codebookEdit.ActualObjectSelectableProperty.DefaultNumber == Int32.MinValue)
					ceValue.Value = Math.Max(codebookEdit.ActualObjectSelectableProperty.DefaultNumber, codebookEdit.ActualObjectSelectableProperty.NumberFrom);
				else
					ceValue.Value = codebookEdit.ActualObjectSelectableProperty.DefaultNumber;

				// An unset extra charge means charges are off, and the controls then show a charge
				// of 0 per 1 unit without storing those values.
				if (codebookEdit.ActualObjectSelectableProperty.IntervalStepExtraCharge == Int32.MinValue)
				{
					cbUseCharges.Checked = false;
					leCharge.Value = 0;
					ceChargeStep.Value = 1;
				}
				else
				{
					cbUseCharges.Checked = true;
					leCharge.Value = codebookEdit.ActualObjectSelectableProperty.IntervalStepExtraCharge;
					ceChargeStep.Value = codebookEdit.ActualObjectSelectableProperty.IntervalStep;
				}

				// The charge and step fields can only be edited when charges are ticked and the
				// codebook is writable.
				lblChargeStep.Enabled = lblChargeUnit.Enabled = leCharge.Enabled = ceChargeStep.Enabled = cbUseCharges.Checked && !this.ReadOnly;


			}
			else
			{
				ceValue.Enabled = lblValue.Enabled = false;
				gbCharges.Enabled = cbUseCharges.Enabled = leCharge.Enabled = lblChargeStep.Enabled = lblChargeUnit.Enabled = ceChargeStep.Enabled = false;
			}
			showingData = false;
		}

		/// <summary>
		/// Clamps the entered default into NumberFrom..NumberTo before storing it; with the range
		/// 1..10, an empty field becomes 1 and 15 becomes 10.
		/// </summary>
		private void ceValue_OnValueChanged_1(object sender, EventArgs e)
		{
			if (this.ReadOnly) return;

			if (codebookEdit == null)
				return;
			if (codebookEdit.ActualObjectSelectableProperty == null)
				return;

			if(ceValue.Value == Int32.MinValue)
				ceValue.Value = codebookEdit.ActualObjectSelectableProperty.NumberFrom;

			if (ceValue.Value < codebookEdit.ActualObjectSelectableProperty.NumberFrom)
				ceValue.Value = codebookEdit.ActualObjectSelectableProperty.NumberFrom;

			if (ceValue.Value > codebookEdit.ActualObjectSelectableProperty.NumberTo)
				ceValue.Value = codebookEdit.ActualObjectSelectableProperty.NumberTo;

			codebookEdit.ActualObjectSelectableProperty.DB_DefaultNumber = ceValue.Value;
			codebookEdit.DataChanged();
		}

		/// <summary>
		/// Also wired to the value changes of the charge and step fields, so any edit in the
		/// charges box rewrites IntervalStep and IntervalStepExtraCharge together.
		/// </summary>
		private void cbUseCharges_CheckedChanged(object sender, EventArgs e)
		{
			if (showingData) return;
			if (this.ReadOnly) return;

			if (codebookEdit == null)
				return;
			if (codebookEdit.ActualObjectSelectableProperty == null)
				return;

			lblChargeStep.Enabled = lblChargeUnit.Enabled = leCharge.Enabled = ceChargeStep.Enabled = cbUseCharges.Checked && !this.ReadOnly;

			if( cbUseCharges.Checked )
			{
				// Before saving, a step of 0 or less becomes 1 and a negative charge becomes 0.
				if (ceChargeStep.Value <= 0)
					ceChargeStep.Value = 1;

				if (leCharge.Value < 0)
					leCharge.Value = 0;

				codebookEdit.ActualObjectSelectableProperty.IntervalStep = ceChargeStep.Value;
				codebookEdit.ActualObjectSelectableProperty.IntervalStepExtraCharge = leCharge.Value;
			}
			else
			{
				// Unticking stores Int32.MinValue in both fields, which ShowData reads back as
				// charges off.
				codebookEdit.ActualObjectSelectableProperty.IntervalStep = Int32.MinValue;
				codebookEdit.ActualObjectSelectableProperty.IntervalStepExtraCharge = Int32.MinValue;
			}

			if (OnDataChanged != null)
				OnDataChanged(this, EventArgs.Empty);
			codebookEdit.DataChanged();

			// Redisplays the normalized values, and showingData makes the handler calls this
			// triggers return at once.
			ShowData();
		}
	}
}
