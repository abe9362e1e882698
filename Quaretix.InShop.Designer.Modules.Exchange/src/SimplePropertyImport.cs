/*
 * Lets the user map up to five columns named in an import CSV schema to properties picked from a
 * properties codebook, as one page of the import wizard. LoadConfig takes the wizard's ImportData,
 * reads each slot's column name from the schema, and enables only the slots that have one. Each
 * "..." button opens the codebook, stores the chosen Property in its slot, and then refreshes the
 * read-only boxes. ValidateForm, also reached through CanContinue, rejects the page while any
 * named column has no property, and otherwise writes the property ids into the import data via
 * FillData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// LoadConfig casts ParentForm to WizzForm and uses it at once, so the control must already sit
    /// on such a form when LoadConfig is called.
    /// </summary>
    public class SimplePropertyImport : UserControl, IWizzardItem
    {
        /// <summary>
        /// A struct, so slots must be changed in place through the array index; a copy taken into a
        /// local would leave the array unchanged.
        /// </summary>
        public struct BindProperty
        {
            /// <summary>
            /// The codebook property chosen for this slot, or null while none has been picked.
            /// </summary>
            public Property Property;
            /// <summary>
            /// Column name read from the schema's ImportField attribute; it is empty when the slot
            /// has no column, which disables the slot's controls.
            /// </summary>
            public string CSVField;
        }

        /// <summary>
        /// Each slot has three controls: a label naming the column, a read-only box showing the
        /// chosen property's name, and a button that opens the codebook.
        /// </summary>
        private TextBox txProperty1;
        private Button btnProperty1;
        private Label lProp1;
        private TextBox txProperty2;
        private Button btnProperty2;
        private Label lProp2;
        private TextBox txProperty4;
        private Button btnProperty4;
        private Label lProp4;
        private TextBox txProperty3;
        private Button btnProperty3;
        private Label lProp3;
        private TextBox txProperty0;
        private Button btnProperty0;
        private Label lProp0;
        private Label lTitle;
        /// <summary>
        /// Five fixed slots. Index i matches controls suffixed i and schema node
        /// IMPORTEDPROPERTYVALUE{i+1}.
        /// </summary>
        private BindProperty[] properties = new BindProperty[5];
        /// <summary>
        /// Import settings handed in by LoadConfig and null until then; FillData writes the chosen
        /// ids into its SpecialConds.
        /// </summary>
        private ImportData data = null;
        private IContainer components = null;

        /// <summary>
        /// Only builds the controls; every slot starts with a null Property and a null column until
        /// LoadConfig reads the schema.
        /// </summary>
        public SimplePropertyImport()
        {
            InitializeComponent();
        }

        public event EventHandler StateChanged;

        public WizardPagesList Pages { get; set; }

        /// <summary>
        /// Example: with columns in slots 0 and 2 and a property picked only for slot 0, slot 2
        /// fails the check, so the result is false and the stored ids are left as they were. Once a
        /// property is picked for slot 2 as well, the result is true and FillData runs.
        /// </summary>
        public bool ValidateForm()
        {
            bool isValid = true;
            foreach (BindProperty bindProperty in properties)
            {
                // Only slots with a column name must be mapped; empty slots may stay without a
                // property.
                if (!string.IsNullOrEmpty(bindProperty.CSVField) && bindProperty.Property == null)
                {
                    isValid = false;
                    break;
                }
            }
            if (isValid)
                FillData();
            return isValid;
        }

        public bool CanContinue
        {
            // Each read also runs FillData on success, so this getter rewrites the stored ids.
            get { return ValidateForm(); }
        }

        /// <summary>
        /// Localizes this control's texts through the shared language manager. LoadConfig calls it
        /// before setting the slot labels, so enabled labels end with the formatted column text
        /// rather than the localized default.
        /// </summary>
        private void UpdateGui()
        {
            InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
        }

        /// <summary>
        /// Besides a WizzForm parent, data must be an ImportData with a loaded ImportCSVSchema.
        /// Property choices already in the slots are kept; only the column names are reread.
        /// </summary>
        public void LoadConfig(IExchangeData ExchangeData)
        {
            (ParentForm as WizzForm).PictureVisible = true;
            UpdateGui();
            data = ExchangeData as ImportData;
            // Always reads exactly five nodes, matching the fixed size of properties and the five
            // control sets.
            for (int i = 0; i < 5; i++)
            {
                // Node numbers are 1-based, so slot 0 reads IMPORTEDPROPERTYVALUE1. A missing node
                // leaves the slot empty and its controls disabled.
                var propNode = data.ImportCSVSchema.DocumentElement.SelectSingleNode(string.Format("//*/IMPORTEDPROPERTYVALUE{0}", (i + 1)));
                string attrVal = string.Empty;
                if (propNode != null)
                    attrVal = StaticFunctions.GetAttributeValue(propNode, "ImportField");
                properties[i].CSVField = attrVal;
            }

            // The format gets the 1-based slot number and the column name, e.g. slot 2 with column
            // "Size" gives arguments 3 and "Size".
            string format = InstanceInfo.Infrastructure.LanguageManager.GetString("SimplePropertyImport.lPropertyTitle");

            // Each slot's three controls follow whether it has a column. The label text is only
            // replaced for enabled slots, so disabled ones keep whatever text they already had.
            lProp0.Enabled = !string.IsNullOrEmpty(properties[0].CSVField);
            txProperty0.Enabled = !string.IsNullOrEmpty(properties[0].CSVField);
            btnProperty0.Enabled = !string.IsNullOrEmpty(properties[0].CSVField);
            if (!string.IsNullOrEmpty(properties[0].CSVField))
                lProp0.Text = string.Format(format, 1, properties[0].CSVField);

            lProp1.Enabled = !string.IsNullOrEmpty(properties[1].CSVField);
            txProperty1.Enabled = !string.IsNullOrEmpty(properties[1].CSVField);
            btnProperty1.Enabled = !string.IsNullOrEmpty(properties[1].CSVField);
            if (!string.IsNullOrEmpty(properties[1].CSVField))
                lProp1.Text = string.Format(format, 2, properties[1].CSVField);

            lProp2.Enabled = !string.IsNullOrEmpty(properties[2].CSVField);
            txProperty2.Enabled = !string.IsNullOrEmpty(properties[2].CSVField);
            btnProperty2.Enabled = !string.IsNullOrEmpty(properties[2].CSVField);
            if (!string.IsNullOrEmpty(properties[2].CSVField))
                lProp2.Text = string.Format(format, 3, properties[2].CSVField);

            lProp3.Enabled = !string.IsNullOrEmpty(properties[3].CSVField);
            txProperty3.Enabled = !string.IsNullOrEmpty(properties[3].CSVField);
            btnProperty3.Enabled = !string.IsNullOrEmpty(properties[3].CSVField);
            if (!string.IsNullOrEmpty(properties[3].CSVField))
                lProp3.Text = string.Format(format, 4, properties[3].CSVField);

            lProp4.Enabled = !string.IsNullOrEmpty(properties[4].CSVField);
            txProperty4.Enabled = !string.IsNullOrEmpty(properties[4].CSVField);
            btnProperty4.Enabled = !string.IsNullOrEmpty(properties[4].CSVField);
            if (!string.IsNullOrEmpty(properties[4].CSVField))
                lProp4.Text = string.Format(format, 5, properties[4].CSVField);
        }

        /// <summary>
        /// Writes one id per slot into data.SpecialConds.Properties, so slot i lands at array index
        /// i; it creates the SpecialConds object on first use.
        /// </summary>
        public void FillData()
        {
            if (data.SpecialConds == null)
                data.SpecialConds = new SpecialImportProduct();
            // Rebuilt on every call, so cleared slots do not keep old ids; unmapped slots stay 0.
            // FillData needs LoadConfig to have set data first.
            data.SpecialConds.Properties = new int[5];
            for (int i = 0; i < properties.Length; i++)
            {
                if (properties[i].Property != null)
                    data.SpecialConds.Properties[i] = properties[i].Property.IDProperty;
            }
        }

        public bool CancelAction()
        {
            // Cancelling is always allowed from this page.
            return true;
        }

        /// <summary>
        /// Shared handler: InitializeComponent wires the Click of every button from btnProperty0 to
        /// btnProperty4 to it, and the sender tells which slot to set.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // If more than one item comes back, only the first is used.
            List<BaseBusinessObject> list = CodebookHelper.ShowCodebookForSelection(false, new PropertiesCodebook(),
                InstanceInfo.Infrastructure, null, Array.Empty<CodebookParameter>());
            // Cancelling or choosing nothing leaves the current mapping unchanged.
            if (list.Count > 0)
            {
                // If the chosen item is not a Property, the cast yields null and the slot's
                // mapping is cleared.
                Property property = list[0] as Property;
                // The slot is chosen by the button's Name. Renaming a button makes its clicks
                // change nothing, since no case matches.
                switch ((sender as Control).Name.ToLower())
                {
                    case "btnproperty0":
                        properties[0].Property = property;
                        break;
                    case "btnproperty1":
                        properties[1].Property = property;
                        break;
                    case "btnproperty2":
                        properties[2].Property = property;
                        break;
                    case "btnproperty3":
                        properties[3].Property = property;
                        break;
                    case "btnproperty4":
                        properties[4].Property = property;
                        break;
                }
                // Redraws every box from the slots so the changed one shows its new property name.
                UpdateGuidData();
            }
        }

        /// <summary>
        /// Copies each slot's Property name into its read-only box; the boxes are display only and
        /// their text is never read back.
        /// </summary>
        private void UpdateGuidData()
        {
            // Refreshes all five boxes, so empty slots show an empty string.
            txProperty0.Text = ((properties[0].Property != null) ? properties[0].Property.Name : string.Empty);
            txProperty1.Text = ((properties[1].Property != null) ? properties[1].Property.Name : string.Empty);
            txProperty2.Text = ((properties[2].Property != null) ? properties[2].Property.Name : string.Empty);
            txProperty3.Text = ((properties[3].Property != null) ? properties[3].Property.Name : string.Empty);
            txProperty4.Text = ((properties[4].Property != null) ? properties[4].Property.Name : string.Empty);
        }

        /// <summary>
        /// Releases the component container when disposing, then lets the base control dispose its
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Slots 0 to 4 sit top to bottom, from y 33 to 242. The label and title texts set here are
        /// defaults that UpdateGui's localization or LoadConfig's format may replace.
        /// </summary>
        private void InitializeComponent()
        {
            this.txProperty1 = new System.Windows.Forms.TextBox();
            this.btnProperty1 = new System.Windows.Forms.Button();
            this.lProp1 = new System.Windows.Forms.Label();
            this.txProperty2 = new System.Windows.Forms.TextBox();
            this.btnProperty2 = new System.Windows.Forms.Button();
            this.lProp2 = new System.Windows.Forms.Label();
            this.txProperty4 = new System.Windows.Forms.TextBox();
            this.btnProperty4 = new System.Windows.Forms.Button();
            this.lProp4 = new System.Windows.Forms.Label();
            this.txProperty3 = new System.Windows.Forms.TextBox();
            this.btnProperty3 = new System.Windows.Forms.Button();
            this.lProp3 = new System.Windows.Forms.Label();
            this.txProperty0 = new System.Windows.Forms.TextBox();
            this.btnProperty0 = new System.Windows.Forms.Button();
            this.lProp0 = new System.Windows.Forms.Label();
            this.lTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // txProperty1
            //
            this.txProperty1.Location = new System.Drawing.Point(17, 94);
            this.txProperty1.Name = "txProperty1";
            this.txProperty1.ReadOnly = true;
            this.txProperty1.Size = new System.Drawing.Size(262, 20);
            this.txProperty1.TabIndex = 29;
            //
            // btnProperty1
            //
            this.btnProperty1.Location = new System.Drawing.Point(285, 92);
            this.btnProperty1.Name = "btnProperty1";
            this.btnProperty1.Size = new System.Drawing.Size(48, 23);
            this.btnProperty1.TabIndex = 28;
            this.btnProperty1.Text = "...";
            this.btnProperty1.UseVisualStyleBackColor = true;
            this.btnProperty1.Click += new System.EventHandler(this.button1_Click);
            //
            // lProp1
            //
            this.lProp1.AutoSize = true;
            this.lProp1.Location = new System.Drawing.Point(14, 78);
            this.lProp1.Name = "lProp1";
            this.lProp1.Size = new System.Drawing.Size(59, 13);
            this.lProp1.TabIndex = 27;
            this.lProp1.Text = "Vlastnost 2";
            //
            // txProperty2
            //
            this.txProperty2.Location = new System.Drawing.Point(17, 148);
            this.txProperty2.Name = "txProperty2";
            this.txProperty2.ReadOnly = true;
            this.txProperty2.Size = new System.Drawing.Size(262, 20);
            this.txProperty2.TabIndex = 26;
            //
            // btnProperty2
            //
            this.btnProperty2.Location = new System.Drawing.Point(285, 146);
            this.btnProperty2.Name = "btnProperty2";
            this.btnProperty2.Size = new System.Drawing.Size(48, 23);
            this.btnProperty2.TabIndex = 25;
            this.btnProperty2.Text = "...";
            this.btnProperty2.UseVisualStyleBackColor = true;
            this.btnProperty2.Click += new System.EventHandler(this.button1_Click);
            //
            // lProp2
            //
            this.lProp2.AutoSize = true;
            this.lProp2.Location = new System.Drawing.Point(14, 123);
            this.lProp2.Name = "lProp2";
            this.lProp2.Size = new System.Drawing.Size(59, 13);
            this.lProp2.TabIndex = 24;
            this.lProp2.Text = "Vlastnost 3";
            //
            // txProperty4
            //
            this.txProperty4.Location = new System.Drawing.Point(17, 242);
            this.txProperty4.Name = "txProperty4";
            this.txProperty4.ReadOnly = true;
            this.txProperty4.Size = new System.Drawing.Size(262, 20);
            this.txProperty4.TabIndex = 23;
            //
            // btnProperty4
            //
            this.btnProperty4.Location = new System.Drawing.Point(285, 242);
            this.btnProperty4.Name = "btnProperty4";
            this.btnProperty4.Size = new System.Drawing.Size(48, 23);
            this.btnProperty4.TabIndex = 22;
            this.btnProperty4.Text = "...";
            this.btnProperty4.UseVisualStyleBackColor = true;
            this.btnProperty4.Click += new System.EventHandler(this.button1_Click);
            //
            // lProp4
            //
            this.lProp4.AutoSize = true;
            this.lProp4.Location = new System.Drawing.Point(14, 226);
            this.lProp4.Name = "lProp4";
            this.lProp4.Size = new System.Drawing.Size(59, 13);
            this.lProp4.TabIndex = 21;
            this.lProp4.Text = "Vlastnost 5";
            //
            // txProperty3
            //
            this.txProperty3.Location = new System.Drawing.Point(17, 191);
            this.txProperty3.Name = "txProperty3";
            this.txProperty3.ReadOnly = true;
            this.txProperty3.Size = new System.Drawing.Size(262, 20);
            this.txProperty3.TabIndex = 20;
            //
            // btnProperty3
            //
            this.btnProperty3.Location = new System.Drawing.Point(285, 189);
            this.btnProperty3.Name = "btnProperty3";
            this.btnProperty3.Size = new System.Drawing.Size(48, 23);
            this.btnProperty3.TabIndex = 19;
            this.btnProperty3.Text = "...";
            this.btnProperty3.UseVisualStyleBackColor = true;
            this.btnProperty3.Click += new System.EventHandler(this.button1_Click);
            //
            // lProp3
            //
            this.lProp3.AutoSize = true;
            this.lProp3.Location = new System.Drawing.Point(14, 175);
            this.lProp3.Name = "lProp3";
            this.lProp3.Size = new System.Drawing.Size(59, 13);
            this.lProp3.TabIndex = 18;
            this.lProp3.Text = "Vlastnost 4";
            //
            // txProperty0
            //
            this.txProperty0.Location = new System.Drawing.Point(17, 49);
            this.txProperty0.Name = "txProperty0";
            this.txProperty0.ReadOnly = true;
            this.txProperty0.Size = new System.Drawing.Size(262, 20);
            this.txProperty0.TabIndex = 17;
            //
            // btnProperty0
            //
            this.btnProperty0.Location = new System.Drawing.Point(285, 46);
            this.btnProperty0.Name = "btnProperty0";
            this.btnProperty0.Size = new System.Drawing.Size(48, 23);
            this.btnProperty0.TabIndex = 16;
            this.btnProperty0.Text = "...";
            this.btnProperty0.UseVisualStyleBackColor = true;
            this.btnProperty0.Click += new System.EventHandler(this.button1_Click);
            //
            // lProp0
            //
            this.lProp0.AutoSize = true;
            this.lProp0.Location = new System.Drawing.Point(14, 33);
            this.lProp0.Name = "lProp0";
            this.lProp0.Size = new System.Drawing.Size(59, 13);
            this.lProp0.TabIndex = 15;
            this.lProp0.Text = "Vlastnost 1";
            //
            // lTitle
            //
            this.lTitle.AutoSize = true;
            this.lTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lTitle.Location = new System.Drawing.Point(15, 4);
            this.lTitle.Name = "lTitle";
            this.lTitle.Size = new System.Drawing.Size(376, 13);
            this.lTitle.TabIndex = 30;
            this.lTitle.Text = "Nyní namapujte csv parametry na konkrétní parametry v inShopu";
            //
            // SimplePropertyImport
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lTitle);
            this.Controls.Add(this.txProperty1);
            this.Controls.Add(this.btnProperty1);
            this.Controls.Add(this.lProp1);
            this.Controls.Add(this.txProperty2);
            this.Controls.Add(this.btnProperty2);
            this.Controls.Add(this.lProp2);
            this.Controls.Add(this.txProperty4);
            this.Controls.Add(this.btnProperty4);
            this.Controls.Add(this.lProp4);
            this.Controls.Add(this.txProperty3);
            this.Controls.Add(this.btnProperty3);
            this.Controls.Add(this.lProp3);
            this.Controls.Add(this.txProperty0);
            this.Controls.Add(this.btnProperty0);
            this.Controls.Add(this.lProp0);
            this.Name = "SimplePropertyImport";
            this.Size = new System.Drawing.Size(409, 284);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
