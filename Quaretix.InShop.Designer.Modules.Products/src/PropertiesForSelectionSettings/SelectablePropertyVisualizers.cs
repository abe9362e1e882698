/*
 * Three WinForms user controls, each editing the default value of one kind of selectable property
 * on the object exposed by ProductsCodebookEdit.ActualObjectSelectableProperty: a date, a yes/no
 * choice, or a date inside a range with an optional per-step extra charge. Assigning CodebookEdit
 * fills in localized texts through LanguageManager and locks the inputs when the editor is
 * read-only. ShowData then loads the current property into the inputs. Each change handler writes
 * the input back through the property's DB_ or charge members, raises OnDataChanged and then calls
 * codebookEdit.DataChanged(). CodebookEdit must be set before ShowData runs, because ShowData
 * reads codebookEdit without a null check.
 */
using System;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.PropertiesForSelectionSettings
{
	/// <summary> DateSelectablePropertySettings ovladaci prvek pro nastaveni uzivatelem 
	/// zaouctovatelne vlastnosti typu SelectablePropertyType.Date (jejich implicitni hodnota je datum). </summary>
	public class DateSelectablePropertySettings : System.Windows.Forms.UserControl, IProductSelectablePropertyInterface
	{
		/// <summary>
		/// Editor that supplies the property being edited, the language strings and the read-only
		/// flag; null until CodebookEdit is assigned.
		/// </summary>
		private ProductsCodebookEdit codebookEdit;
		private System.Windows.Forms.Label lblValue;
		private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulPropertyName;
		
		/// <summary> OnDataChanged event hnonut pri kazde zmene dat na formulari. </summary>
		public event System.EventHandler OnDataChanged = null;

		// UI
		private System.Windows.Forms.DateTimePicker dtpDate;
		
		private System.ComponentModel.IContainer components = null;

		public DateSelectablePropertySettings() : base()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Reads codebookEdit.Infrastructure directly, so it needs a non-null editor. It can only
		/// disable the picker; enabling is left to ShowData.
		/// </summary>
		private void UpdateGUI()
		{
			lblValue.Text = this.codebookEdit.Infrastructure.LanguageManager.GetString(865);
			// read-only...
			if (this.ReadOnly)
			{
				this.dtpDate.Enabled = false;
			}
		}
		#region Public properties
		public ProductsCodebookEdit CodebookEdit
		{
			get { return this.codebookEdit; }
			set 
			{ 
				this.codebookEdit = value;
				UpdateGUI();
			}
		}
		#endregion

		/// <summary>
		/// Without an editor the control counts as read-only, so any enabling logic locks the
		/// inputs by default.
		/// </summary>
		private bool ReadOnly
		{
			get 
			{
				if (this.codebookEdit != null)
					return this.codebookEdit.ReadOnly;
				else
					return true;
			}
		}
		
		#region IProductSelectablePropertyInterface member

		/// <summary> Get propertu type. </summary>
		public Quaretix.InShop.BusinessLayer.EnumPropertyType PropertyType
		{
			get { return Quaretix.InShop.BusinessLayer.EnumPropertyType.Date; }
		}

		/// <summary> Show data. </summary>
		public void ShowData()
		{
			this.ulPropertyName.Text = this.codebookEdit.Infrastructure.LanguageManager.GetString(806);
			// value
			if (this.codebookEdit.ActualObjectSelectableProperty != null)
			{
				// The chained assignment keeps the label and the picker enabled or disabled
				// together.
				this.lblValue.Enabled = this.dtpDate.Enabled = !this.ReadOnly;
				// Setting dtpDate.Value raises dtpDate_ValueChanged when the value differs, so
				// showing data can also store it and call DataChanged. An unset date shows today,
				// which is not stored.
				if (this.codebookEdit.ActualObjectSelectableProperty.DefaultDate == System.DateTime.MinValue)
				{
					this.dtpDate.ValueChanged -= new System.EventHandler(this.dtpDate_ValueChanged);
					this.dtpDate.Value = System.DateTime.Today;
					// The handler is re-attached right away so that later user edits are saved
					// again.
					this.dtpDate.ValueChanged += new System.EventHandler(this.dtpDate_ValueChanged);
				}
				else
					this.dtpDate.Value = this.codebookEdit.ActualObjectSelectableProperty.DefaultDate;
			}
			else
			{
				// With no property selected, both inputs are disabled and the picker keeps
				// whatever value it last showed.
				this.lblValue.Enabled = this.dtpDate.Enabled = false;
			}
		}

		#endregion

		#region UI events
		/// <summary>
		/// Handles user edits and the value changes made in ShowData. It stores the picked date,
		/// then notifies listeners of this control before the editor; it does nothing when there is
		/// no editor or property.
		/// </summary>
		private void dtpDate_ValueChanged(object sender, System.EventArgs e)
		{
			if (this.codebookEdit == null || this.codebookEdit.ActualObjectSelectableProperty == null)
				return;
			
			this.codebookEdit.ActualObjectSelectableProperty.DB_DefaultDate = this.dtpDate.Value;
			if(this.OnDataChanged != null) this.OnDataChanged(this, EventArgs.Empty);
			this.codebookEdit.DataChanged();
		}
		#endregion

		#region Component Designer generated code
		/// <summary> Clean up any resources being used. </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// The ValueChanged hook wired here is the one that ShowData detaches while it shows
		/// today's date.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblValue = new System.Windows.Forms.Label();
			this.ulPropertyName = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
			this.dtpDate = new System.Windows.Forms.DateTimePicker();
			this.SuspendLayout();
			// 
			// lblValue
			// 
			this.lblValue.AutoSize = true;
			this.lblValue.Location = new System.Drawing.Point(18, 36);
			this.lblValue.Name = "lblValue";
			this.lblValue.Size = new System.Drawing.Size(91, 13);
			this.lblValue.TabIndex = 11;
			this.lblValue.Text = "Implicitni hodnota";
			// 
			// ulPropertyName
			// 
			this.ulPropertyName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ulPropertyName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.ulPropertyName.GradientEndColor = System.Drawing.Color.Transparent;
			this.ulPropertyName.GradientHeight = 1;
			this.ulPropertyName.GradientLength = 80;
			this.ulPropertyName.GradientStartColor = System.Drawing.SystemColors.ControlDark;
			this.ulPropertyName.LineStartLeft = 0;
			this.ulPropertyName.LineStartTop = 14;
			this.ulPropertyName.Location = new System.Drawing.Point(9, 9);
			this.ulPropertyName.Name = "ulPropertyName";
			this.ulPropertyName.Size = new System.Drawing.Size(396, 15);
			this.ulPropertyName.TabIndex = 10;
			this.ulPropertyName.Text = "Property name";
			// 
			// dtpDate
			// 
			this.dtpDate.Location = new System.Drawing.Point(21, 51);
			this.dtpDate.Name = "dtpDate";
			this.dtpDate.Size = new System.Drawing.Size(147, 21);
			this.dtpDate.TabIndex = 12;
			this.dtpDate.ValueChanged += new System.EventHandler(this.dtpDate_ValueChanged);
			// 
			// DateSelectablePropertySettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.dtpDate);
			this.Controls.Add(this.lblValue);
			this.Controls.Add(this.ulPropertyName);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.Name = "DateSelectablePropertySettings";
			this.Size = new System.Drawing.Size(418, 241);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

	}

	/// <summary> BooleanSelectablePropertySettings ovladaci prvek pro nastaveni uzivatelem 
	/// zaouctovatelne vlastnosti typu SelectablePropertyType.Boolean (jejich implicitni hodnota je ano / ne). </summary>
	public class BooleanSelectablePropertySettings : System.Windows.Forms.UserControl, IProductSelectablePropertyInterface
	{
		/// <summary>
		/// Editor supplying the property, the language strings and the read-only state; null until
		/// CodebookEdit is set.
		/// </summary>
		private ProductsCodebookEdit codebookEdit;
		private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulPropertyName;

		/// <summary> OnDataChanged event hnonut pri kazde zmene dat na formulari. </summary>
		public event System.EventHandler OnDataChanged = null;

		// UI
		private System.Windows.Forms.RadioButton rbOff;
		private System.Windows.Forms.RadioButton rbOn;
		private System.Windows.Forms.Label lblValue;
		
		private System.ComponentModel.IContainer components = null;

		public BooleanSelectablePropertySettings() : base()
		{
			InitializeComponent();
		}
		#region Public properties
		public ProductsCodebookEdit CodebookEdit
		{
			get { return this.codebookEdit; }
			set 
			{ 
				this.codebookEdit = value; 
				UpdateGUI();
			}
		}
		#endregion

		/// <summary>
		/// Same rule as the date control: a missing editor means read-only.
		/// </summary>
		private bool ReadOnly
		{
			get 
			{
				if (this.codebookEdit != null)
					return this.codebookEdit.ReadOnly;
				else
					return true;
			}
		}

		/// <summary>
		/// Replaces the design-time texts of the label and of both radio buttons with localized
		/// strings.
		/// </summary>
		private void UpdateGUI()
		{
			this.lblValue.Text = this.codebookEdit.Infrastructure.LanguageManager.GetString(865);
			this.rbOn.Text = this.codebookEdit.Infrastructure.LanguageManager.GetString(829);
			this.rbOff.Text = this.codebookEdit.Infrastructure.LanguageManager.GetString(830);
			// read-only...
			if (this.ReadOnly)
			{
				// Only disables the buttons; ShowData decides when they are enabled again.
				this.rbOn.Enabled = false;;
				this.rbOff.Enabled = false;
			}
		}
		#region IProductSelectablePropertyInterface member

		/// <summary> Get property type. </summary>
		public Quaretix.InShop.BusinessLayer.EnumPropertyType PropertyType
		{
			get { return Quaretix.InShop.BusinessLayer.EnumPropertyType.Boolean; }
		}

		/// <summary> Show data. </summary>
		public void ShowData()
		{
			this.ulPropertyName.Text = codebookEdit.Infrastructure.LanguageManager.GetString(808);
			// value
			if (this.codebookEdit.ActualObjectSelectableProperty != null)
			{
				// Both choices are enabled here when a property is selected and the editor is not read-only.
				this.lblValue.Enabled = this.rbOn.Enabled = this.rbOff.Enabled = !this.ReadOnly;
				// Changing which button is checked fires RadioCheckedChanged. If the stored value
				// differs from the current selection, showing it also writes it back and calls
				// DataChanged. If the selection already matches, no event is raised.
				if (this.codebookEdit.ActualObjectSelectableProperty.DefaultBool)
					this.rbOn.Checked = true;
				else
					this.rbOff.Checked = true;
			}
			else
			{
				this.lblValue.Enabled = this.rbOn.Enabled = this.rbOff.Enabled = false;
			}
		}

		#endregion

		#region UI events
		/// <summary>
		/// Wired to both buttons and always stores rbOn.Checked, so an event from either button
		/// gives the same result: true when "on" is selected, false otherwise.
		/// </summary>
		private void RadioCheckedChanged(object sender, System.EventArgs e)
		{
			if (this.codebookEdit == null || this.codebookEdit.ActualObjectSelectableProperty == null)
				return;

			this.codebookEdit.ActualObjectSelectableProperty.DB_DefaultBool = this.rbOn.Checked;
			if(this.OnDataChanged != null) 
				this.OnDataChanged(this, EventArgs.Empty);
			this.codebookEdit.DataChanged();
		}
		#endregion

		#region Component Designer generated code
		/// <summary> Clean up any resources being used. </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// rbOn starts checked, so the first ShowData with DefaultBool true raises no change event.
		/// </summary>
		private void InitializeComponent()
		{
			this.ulPropertyName = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
			this.rbOff = new System.Windows.Forms.RadioButton();
			this.rbOn = new System.Windows.Forms.RadioButton();
			this.lblValue = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// ulPropertyName
			// 
			this.ulPropertyName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ulPropertyName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.ulPropertyName.GradientEndColor = System.Drawing.Color.Transparent;
			this.ulPropertyName.GradientHeight = 1;
			this.ulPropertyName.GradientLength = 80;
			this.ulPropertyName.GradientStartColor = System.Drawing.SystemColors.ControlDark;
			this.ulPropertyName.LineStartLeft = 0;
			this.ulPropertyName.LineStartTop = 14;
			this.ulPropertyName.Location = new System.Drawing.Point(9, 9);
			this.ulPropertyName.Name = "ulPropertyName";
			this.ulPropertyName.Size = new System.Drawing.Size(396, 15);
			this.ulPropertyName.TabIndex = 8;
			this.ulPropertyName.Text = "Property name";
			// 
			// rbOff
			// 
			this.rbOff.AutoSize = true;
			this.rbOff.Location = new System.Drawing.Point(27, 72);
			this.rbOff.Name = "rbOff";
			this.rbOff.Size = new System.Drawing.Size(54, 17);
			this.rbOff.TabIndex = 11;
			this.rbOff.Text = "0 / Ne";
			this.rbOff.UseVisualStyleBackColor = true;
			this.rbOff.CheckedChanged += new  System.EventHandler(this.RadioCheckedChanged);
			// 
			// rbOn
			// 
			this.rbOn.AutoSize = true;
			this.rbOn.Checked = true;
			this.rbOn.Location = new System.Drawing.Point(27, 54);
			this.rbOn.Name = "rbOn";
			this.rbOn.Size = new System.Drawing.Size(60, 17);
			this.rbOn.TabIndex = 10;
			this.rbOn.TabStop = true;
			this.rbOn.Text = "1 / Ano";
			this.rbOn.UseVisualStyleBackColor = true;
			this.rbOn.CheckedChanged += new System.EventHandler(this.RadioCheckedChanged);
			// 
			// lblValue
			// 
			this.lblValue.AutoSize = true;
			this.lblValue.Location = new System.Drawing.Point(18, 36);
			this.lblValue.Name = "lblValue";
			this.lblValue.Size = new System.Drawing.Size(91, 13);
			this.lblValue.TabIndex = 9;
			this.lblValue.Text = "Implicitni hodnota";
			// 
			// BooleanSelectablePropertySettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.rbOff);
			this.Controls.Add(this.rbOn);
			this.Controls.Add(this.lblValue);
			this.Controls.Add(this.ulPropertyName);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.Name = "BooleanSelectablePropertySettings";
			this.Size = new System.Drawing.Size(418, 241);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
	
	/// <summary> DateIntervalSelectablePropertySettings ovladaci prvek pro nastaveni uzivatelem 
	/// zaouctovatelne vlastnosti typu SelectablePropertyType.DateInterval (jejich implicitni hodnota je interval datumu). </summary>
	public class DateIntervalSelectablePropertySettings : System.Windows.Forms.UserControl, IProductSelectablePropertyInterface
	{
		/// <summary> Hodnota kroku a priplatku, kdy se priplatky neuctuji. </summary>
		private const double ChargesDisabled = -2147483648.0;

		/// <summary>
		/// Editor supplying the property, including its DateFrom/DateTo range and charge fields,
		/// plus the language strings and the read-only state.
		/// </summary>
		private ProductsCodebookEdit codebookEdit;
		private System.Windows.Forms.GroupBox gbCharges;
		private Quaretix.InShop.Designer.GUI.Components.CurrencyEdit ceChargeStep;
		private System.Windows.Forms.Label lblChargeUnit;
		private System.Windows.Forms.Label lblChargeStep;
		private Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit leCharge;
		private System.Windows.Forms.CheckBox cbUseCharges;

		// UI
		private System.Windows.Forms.Label lblValue;
		private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulPropertyName;
		private System.Windows.Forms.DateTimePicker dtpValue;

		/// <summary> OnDataChanged event hnonut pri kazde zmene dat na formulari. </summary>
		public event System.EventHandler OnDataChanged = null;

		/// <summary>
		/// Set while ShowData loads the inputs so that the shared change handler ignores the value
		/// changes this causes. It also stops the handler's closing ShowData call from starting
		/// another round of saving.
		/// </summary>
		private bool disableEvents = false;
		
		private System.ComponentModel.IContainer components = null;

		public DateIntervalSelectablePropertySettings() : base()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Unlike the other two controls, this one also reads
		/// ActualObjectSelectableProperty.DateFrom and DateTo, so a property must already be
		/// selected when CodebookEdit is assigned. String 823 is both the date format in the label
		/// and the picker's custom format.
		/// </summary>
		private void UpdateGUI()
		{
			this.lblValue.Text = string.Format(this.codebookEdit.Infrastructure.LanguageManager.GetString(869), 
				this.codebookEdit.ActualObjectSelectableProperty.DateFrom.ToString(this.codebookEdit.Infrastructure.LanguageManager.GetString(823)), 
				this.codebookEdit.ActualObjectSelectableProperty.DateTo.ToString(this.codebookEdit.Infrastructure.LanguageManager.GetString(823)));
			this.dtpValue.CustomFormat = this.codebookEdit.Infrastructure.LanguageManager.GetString(823);
			this.gbCharges.Text = this.codebookEdit.Infrastructure.LanguageManager.GetString(874);
			this.cbUseCharges.Text = this.codebookEdit.Infrastructure.LanguageManager.GetString(870);
			this.leCharge.LabelText = this.codebookEdit.Infrastructure.LanguageManager.GetString(871);
			this.lblChargeStep.Text = this.codebookEdit.Infrastructure.LanguageManager.GetString(872);
			this.lblChargeUnit.Text = this.codebookEdit.Infrastructure.LanguageManager.GetString(873);
			// Trim removes the trailing space when the currency symbol is blank. For example, a
			// symbol "EUR" gives "{0} EUR".
			this.leCharge.CurrencyFormat = ("{0} " + this.codebookEdit.Infrastructure.DefaultCurrency.Symbol).Trim();

			// read-only...
			if (this.ReadOnly)
			{
				this.dtpValue.Enabled = false;
				this.gbCharges.Enabled = false;
			}
		}
		#region Public properties
		public ProductsCodebookEdit CodebookEdit
		{
			get { return this.codebookEdit; }
			set 
			{ 
				this.codebookEdit = value;
				UpdateGUI();
			}
		}
		#endregion

		private bool ReadOnly
		{
			get 
			{
				if (this.codebookEdit != null)
					return this.codebookEdit.ReadOnly;
				else
					return true;
			}
		}

		#region IProductSelectablePropertyInterface member

		/// <summary> Get propertu type. </summary>
		public Quaretix.InShop.BusinessLayer.EnumPropertyType PropertyType
		{
			get { return Quaretix.InShop.BusinessLayer.EnumPropertyType.DateInterval; }
		}

		/// <summary> Show data. </summary>
		public void ShowData()
		{
			// Suppresses cbUseCharges_CheckedChanged until the end of the method, so loading
			// values stores nothing.
			this.disableEvents = true;
			this.ulPropertyName.Text = this.codebookEdit.Infrastructure.LanguageManager.GetString(807);
			// value
			if (this.codebookEdit.ActualObjectSelectableProperty != null)
			{
				this.dtpValue.Enabled = this.lblValue.Enabled = !this.ReadOnly;
				this.gbCharges.Enabled = this.cbUseCharges.Enabled = !this.ReadOnly;
				// An unset DefaultDate (MinValue) is shown as DateFrom; otherwise the stored
				// DefaultDate is shown. Because events are suppressed, the DateFrom placeholder is
				// not saved here.
				if (this.codebookEdit.ActualObjectSelectableProperty.DefaultDate == System.DateTime.MinValue)
				{
					if (this.codebookEdit.ActualObjectSelectableProperty.DefaultDate != System.DateTime.MinValue)
						this.dtpValue.Value = this.codebookEdit.ActualObjectSelectableProperty.DefaultDate;
					else
						this.dtpValue.Value = this.codebookEdit.ActualObjectSelectableProperty.DateFrom;
				}
				else
					this.dtpValue.Value = this.codebookEdit.ActualObjectSelectableProperty.DefaultDate;

				// An extra charge equal to ChargesDisabled means charges are off. The checkbox is
				// cleared and the inputs show charge 0 and step 1 for display only.
				if(this.codebookEdit.ActualObjectSelectableProperty.IntervalStepExtraCharge == ChargesDisabled)
				{
					this.cbUseCharges.Checked = false;
					this.leCharge.Value = 0.0;
					this.ceChargeStep.Value = 1.0;
				}
				else
				{
					this.cbUseCharges.Checked = true;
					this.leCharge.Value = this.codebookEdit.ActualObjectSelectableProperty.IntervalStepExtraCharge;
					this.ceChargeStep.Value = this.codebookEdit.ActualObjectSelectableProperty.IntervalStep;
				}
				// The charge and step inputs are editable only when charges are ticked and the
				// editor is not read-only.
				this.leCharge.Enabled = this.lblChargeUnit.Enabled = this.lblChargeStep.Enabled =
					this.ceChargeStep.Enabled = this.cbUseCharges.Checked && !this.ReadOnly;
			}
			else
			{
				this.dtpValue.Enabled = this.lblValue.Enabled = false;
				this.gbCharges.Enabled = this.cbUseCharges.Enabled = this.leCharge.Enabled = this.lblChargeStep.Enabled =
					this.ceChargeStep.Enabled = this.lblChargeUnit.Enabled = false ;
			}
			this.disableEvents = false;
		}

		#endregion

		#region UI events
		/// <summary>
		/// Shared handler for the picker, the checkbox and both currency edits. It clamps the date
		/// into [DateFrom, DateTo] and stores it. It then either stores the step and charge or
		/// writes ChargesDisabled to both, notifies listeners and reloads the inputs with ShowData.
		/// </summary>
		private void cbUseCharges_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.disableEvents)
				return;
			
			if (this.codebookEdit == null || this.codebookEdit.ActualObjectSelectableProperty == null)
				return;
			
			// Example: with a range of 1 to 31 March and a picked date of 5 April, the picker is
			// set to 31 March. Setting dtpValue.Value here raises ValueChanged while disableEvents
			// is false, so this handler runs again, nested, with the clamped date.
			if (this.dtpValue.Value < this.codebookEdit.ActualObjectSelectableProperty.DateFrom)
				this.dtpValue.Value = this.codebookEdit.ActualObjectSelectableProperty.DateFrom;
			if (this.dtpValue.Value > this.codebookEdit.ActualObjectSelectableProperty.DateTo)
				this.dtpValue.Value = this.codebookEdit.ActualObjectSelectableProperty.DateTo;
			
			this.codebookEdit.ActualObjectSelectableProperty.DB_DefaultDate = this.dtpValue.Value;
			
			this.leCharge.Enabled = this.lblChargeUnit.Enabled = this.lblChargeStep.Enabled =
				this.ceChargeStep.Enabled = this.cbUseCharges.Checked && !this.ReadOnly;
			if (this.cbUseCharges.Checked)
			{
				// Corrects bad input before storing it. For example, a step of 0 becomes 1 and a
				// charge of -5 becomes 0.
				if (this.ceChargeStep.Value <= 0)
					this.ceChargeStep.Value = 1;
				if (this.leCharge.Value < 0)
					this.leCharge.Value = 0;
				this.codebookEdit.ActualObjectSelectableProperty.IntervalStep = this.ceChargeStep.Value;
				this.codebookEdit.ActualObjectSelectableProperty.IntervalStepExtraCharge = this.leCharge.Value;
			}
			else
			{
				// Both fields get the same marker value, but ShowData checks only
				// IntervalStepExtraCharge to decide that charges are off.
				this.codebookEdit.ActualObjectSelectableProperty.IntervalStep = ChargesDisabled;
				this.codebookEdit.ActualObjectSelectableProperty.IntervalStepExtraCharge = ChargesDisabled;
			}
			if(this.OnDataChanged != null) 
				this.OnDataChanged(this, EventArgs.Empty);
			this.codebookEdit.DataChanged();

			// Reloads the inputs from the stored property under disableEvents, so they show what
			// was actually saved, including the 0/1 placeholders when charges are off.
			ShowData();
		}
		#endregion

		#region Component Designer generated code
		/// <summary> Clean up any resources being used. </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// The picker, the checkbox and both currency edits all route their change events to
		/// cbUseCharges_CheckedChanged. ceChargeStep starts at ChargesDisabled until ShowData loads
		/// real values.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbCharges = new System.Windows.Forms.GroupBox();
			this.ceChargeStep = new Quaretix.InShop.Designer.GUI.Components.CurrencyEdit();
			this.lblChargeUnit = new System.Windows.Forms.Label();
			this.lblChargeStep = new System.Windows.Forms.Label();
			this.leCharge = new Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit();
			this.cbUseCharges = new System.Windows.Forms.CheckBox();
			this.lblValue = new System.Windows.Forms.Label();
			this.ulPropertyName = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
			this.dtpValue = new System.Windows.Forms.DateTimePicker();
			this.gbCharges.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbCharges
			// 
			this.gbCharges.Controls.Add(this.ceChargeStep);
			this.gbCharges.Controls.Add(this.lblChargeUnit);
			this.gbCharges.Controls.Add(this.lblChargeStep);
			this.gbCharges.Controls.Add(this.leCharge);
			this.gbCharges.Controls.Add(this.cbUseCharges);
			this.gbCharges.Location = new System.Drawing.Point(21, 84);
			this.gbCharges.Name = "gbCharges";
			this.gbCharges.Size = new System.Drawing.Size(372, 93);
			this.gbCharges.TabIndex = 24;
			this.gbCharges.TabStop = false;
			this.gbCharges.Text = "Priplatky";
			// 
			// ceChargeStep
			// 
			this.ceChargeStep.CurrencyFormat = "{0}";
			this.ceChargeStep.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ceChargeStep.Location = new System.Drawing.Point(222, 51);
			this.ceChargeStep.MaxLength = 20;
			this.ceChargeStep.Name = "ceChargeStep";
			this.ceChargeStep.NullString = "";
			this.ceChargeStep.NumberFormat = "#,##0.00";
			this.ceChargeStep.Size = new System.Drawing.Size(48, 21);
			this.ceChargeStep.TabIndex = 7;
			this.ceChargeStep.Text = "        ";
			this.ceChargeStep.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.ceChargeStep.TruncateNumberFormat = "#,##0.";
			this.ceChargeStep.Value = ChargesDisabled;
			this.ceChargeStep.OnValueChanged += new System.EventHandler(this.cbUseCharges_CheckedChanged);
			// 
			// lblChargeUnit
			// 
			this.lblChargeUnit.AutoSize = true;
			this.lblChargeUnit.Location = new System.Drawing.Point(276, 54);
			this.lblChargeUnit.Name = "lblChargeUnit";
			this.lblChargeUnit.Size = new System.Drawing.Size(49, 13);
			this.lblChargeUnit.TabIndex = 6;
			this.lblChargeUnit.Text = "jednotek";
			// 
			// lblChargeStep
			// 
			this.lblChargeStep.AutoSize = true;
			this.lblChargeStep.Location = new System.Drawing.Point(156, 54);
			this.lblChargeStep.Name = "lblChargeStep";
			this.lblChargeStep.Size = new System.Drawing.Size(60, 13);
			this.lblChargeStep.TabIndex = 3;
			this.lblChargeStep.Text = "za kazdych";
			// 
			// leCharge
			// 
			this.leCharge.CurrencyFormat = "{0} Kč";
			this.leCharge.ForeColor = System.Drawing.SystemColors.ControlText;
			this.leCharge.LabelFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.leCharge.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
			this.leCharge.LabelSpacing = 3;
			this.leCharge.LabelText = "Priplatek";
			this.leCharge.Location = new System.Drawing.Point(72, 51);
			this.leCharge.MaxLength = 20;
			this.leCharge.Name = "leCharge";
			this.leCharge.NullString = "";
			this.leCharge.NumberFormat = "#,##0.00";
			this.leCharge.Size = new System.Drawing.Size(75, 21);
			this.leCharge.TabIndex = 1;
			this.leCharge.Text = "0 Kč";
			this.leCharge.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.leCharge.TruncateNumberFormat = "#,##0.";
			this.leCharge.Value = 0;
			this.leCharge.OnValueChanged += new System.EventHandler(this.cbUseCharges_CheckedChanged);
			// 
			// cbUseCharges
			// 
			this.cbUseCharges.AutoSize = true;
			this.cbUseCharges.Location = new System.Drawing.Point(15, 24);
			this.cbUseCharges.Name = "cbUseCharges";
			this.cbUseCharges.Size = new System.Drawing.Size(204, 17);
			this.cbUseCharges.TabIndex = 0;
			this.cbUseCharges.Text = "Uctovat priplatky za kazdou jednotku";
			this.cbUseCharges.UseVisualStyleBackColor = true;
			this.cbUseCharges.CheckedChanged += new System.EventHandler(this.cbUseCharges_CheckedChanged);
			// 
			// lblValue
			// 
			this.lblValue.AutoSize = true;
			this.lblValue.Location = new System.Drawing.Point(18, 36);
			this.lblValue.Name = "lblValue";
			this.lblValue.Size = new System.Drawing.Size(91, 13);
			this.lblValue.TabIndex = 22;
			this.lblValue.Text = "Implicitni hodnota";
			// 
			// ulPropertyName
			// 
			this.ulPropertyName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ulPropertyName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.ulPropertyName.GradientEndColor = System.Drawing.Color.Transparent;
			this.ulPropertyName.GradientHeight = 1;
			this.ulPropertyName.GradientLength = 80;
			this.ulPropertyName.GradientStartColor = System.Drawing.SystemColors.ControlDark;
			this.ulPropertyName.LineStartLeft = 0;
			this.ulPropertyName.LineStartTop = 14;
			this.ulPropertyName.Location = new System.Drawing.Point(9, 9);
			this.ulPropertyName.Name = "ulPropertyName";
			this.ulPropertyName.Size = new System.Drawing.Size(396, 15);
			this.ulPropertyName.TabIndex = 21;
			this.ulPropertyName.Text = "Property name";
			// 
			// dtpValue
			// 
			this.dtpValue.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtpValue.Location = new System.Drawing.Point(21, 51);
			this.dtpValue.Name = "dtpValue";
			this.dtpValue.Size = new System.Drawing.Size(237, 21);
			this.dtpValue.TabIndex = 25;
			this.dtpValue.ValueChanged += new System.EventHandler(this.cbUseCharges_CheckedChanged);
			// 
			// DateIntervalSelectablePropertySettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.dtpValue);
			this.Controls.Add(this.gbCharges);
			this.Controls.Add(this.lblValue);
			this.Controls.Add(this.ulPropertyName);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.Name = "DateIntervalSelectablePropertySettings";
			this.Size = new System.Drawing.Size(418, 241);
			this.gbCharges.ResumeLayout(false);
			this.gbCharges.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
