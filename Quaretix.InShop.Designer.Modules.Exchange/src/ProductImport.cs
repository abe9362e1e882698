/*
 * Implements a wizard page on which the user chooses how imported products are placed in the level
 * tree, what happens to products missing from the import file, and how suppliers are filtered or
 * written. On the first LoadConfig the page localizes its texts, fills the department, supplier
 * and drop-way lists, and restores earlier choices from the module section of the SQL config.
 * Later visits only rebind the ImportData and adjust visibility. When the wizard calls
 * ValidateForm and the choices are complete, FillData packs them into a SpecialImportProduct on
 * ImportData.SpecialConds, and SaveSqlCfg writes them back. One shared handler enables the
 * controls each radio mode needs, and Format handlers turn Level, Supplier and drop-way items into
 * display text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Modules;
namespace Quaretix.InShop.Designer.Modules.Exchange
{
	/// <summary>
	/// Wizard page that sets how imported products are placed in categories, what happens to
	/// products missing from the file, and the supplier options. The result goes into
	/// ImportData.SpecialConds and is also saved to the SQL config.
	/// </summary>
	public class ProductImport : UserControl, IWizzardItem
	{
		/// <summary>
		/// Set on every LoadConfig call; FillData writes SpecialConds into it, so LoadConfig must
		/// have run before FillData.
		/// </summary>
		private ImportData importData;
		private System.Windows.Forms.CheckBox chbInsertOnlyNew;
		private System.Windows.Forms.RadioButton rbNotInsert;
		private System.Windows.Forms.RadioButton rbInsertToDep;
		private System.Windows.Forms.ComboBox cbDepartment;
		private System.Windows.Forms.ComboBox cbCategorization;
		private System.Windows.Forms.Label lInsertDep;
		private System.Windows.Forms.Label lCategoriazation;
		private System.Windows.Forms.RadioButton rbInsertIntoCat;
		private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit lCategory;
		private System.Windows.Forms.Button btnSelCat;
		private System.Windows.Forms.Label lDropWay;
		private System.Windows.Forms.ComboBox cbDropWay;
		private System.Windows.Forms.Button btnEnhFilters;
		private System.Windows.Forms.CheckBox chbDropInLevels;
		private System.Windows.Forms.CheckBox chbSupplier;
		private System.Windows.Forms.ComboBox cbSuppliers;
		private System.Windows.Forms.CheckBox chbDropOtherSuppliers;
		private System.Windows.Forms.CheckBox chbWriteSupplier;
		private System.Windows.Forms.CheckBox chkKeepAmountInstoreValidity;
		/// <summary>
		/// True until the first LoadConfig finishes. Lists are filled and saved settings restored
		/// only once, so returning to this page keeps the user's edits.
		/// </summary>
		private bool FirstRun=true;
		/// <summary>
		/// Container for designer components; released in Dispose when it is not null.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Only builds the controls. Texts, lists and saved settings are filled later, on the first
		/// LoadConfig.
		/// </summary>
		public ProductImport()
		{
			InitializeComponent();
		}

		#region IWizzardItem Members

        public event EventHandler StateChanged;
        public WizardPagesList Pages
        {
            get;set;
        }
		/// <summary>
		/// Not inserting is always valid. Department mode needs both a department and a
		/// categorization. Category mode needs a chosen category in lCategory.Tag. An active
		/// supplier filter also needs a supplier. The settings are filled and saved only when all
		/// of this passes.
		/// </summary>
		bool IWizzardItem.ValidateForm()
		{
			// Starts false, so the result stays false unless one of the three radio buttons is
			// checked.
			bool bAll=false;
			if (this.rbNotInsert.Checked) bAll=true;
			// Example: a department with no child levels leaves cbCategorization empty, so
			// SelectedItem is null and this mode fails even with a department chosen.
			if (this.rbInsertToDep.Checked) bAll=(this.cbDepartment.SelectedItem!=null)&&(this.cbCategorization.SelectedItem!=null);
			if (this.rbInsertIntoCat.Checked) bAll=(this.lCategory.Tag!=null);
			// The supplier check runs only after the placement check has passed, so at most one
			// message is shown per call.
			if (bAll) if (this.chbSupplier.Checked)bAll=(this.cbSuppliers.SelectedItem!=null);
			if (!bAll) StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(2385),InstanceInfo.Infrastructure.LanguageManager.GetString(2386),MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
			else  ((IWizzardItem)this).FillData();
			return bAll;
		}

        /// <summary>
        /// Always true; the real check happens in ValidateForm.
        /// </summary>
        public bool CanContinue => true;
        /// <summary>
        /// Called each time the page is entered; the page must sit on a WizzForm, because
        /// ParentForm is cast to it without a check.
        /// </summary>
        void IWizzardItem.LoadConfig(IExchangeData ExchangeData)
		{
			(this.ParentForm as WizzForm).PictureVisible=true;
			if (this.FirstRun)
			{
				// UpdateGui fills the supplier and drop-way lists before LoadSqlCfg below tries to
				// match saved keys against them.
				this.UpdateGui();
				this.cbDepartment.BeginUpdate();
				try
				{
					this.cbDepartment.Items.Clear();
					// The direct children of the level root are offered as departments.
					LevelCollection lc=InstanceInfo.Infrastructure.BusinessCore.GetLevelRoot().ChildLevels;
					for (int i=0;i<lc.Count;i++)
					{
						this.cbDepartment.Items.Add(lc[i]);
					}
					// Selecting index 0 raises SelectedIndexChanged, which fills cbCategorization
					// with that department's children.
					if (this.cbDepartment.Items.Count>0) this.cbDepartment.SelectedIndex=0;
				}
				finally
				{
					this.cbDepartment.EndUpdate();
				}
			}
			// Rebound on every visit, even though the controls keep their values after the first
			// one.
			this.importData=ExchangeData as ImportData;
			// The drop-way choice is shown only in Normal mode, but its index is still saved and
			// passed on in the other modes.
			this.cbDropWay.Visible=this.importData.ImportMode==EnumImportMode.ALL;
			this.lDropWay.Visible=this.importData.ImportMode==EnumImportMode.ALL;
			if (FirstRun)
			{
				// Runs after the lists are filled and importData is set, so saved keys can be
				// matched against listed items.
				this.LoadSqlCfg();
			}
			// Cleared after the first visit, so later visits skip list filling and restoring.
			FirstRun=false;
		}
		/// <summary>
		/// Writes each setting to the module's SQL config section; called only from FillData.
		/// </summary>
		private void SaveSqlCfg()
		{
			// The InsertWay codes 0, 1 and 2 must match the switch in LoadSqlCfg and SpecialWay in
			// FillData.
			if (this.rbNotInsert.Checked) InstanceInfo.Infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(), "InsertWay",0);
			if (this.rbInsertToDep.Checked)InstanceInfo.Infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(),"InsertWay",1);
			if (this.rbInsertIntoCat.Checked)InstanceInfo.Infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(),"InsertWay",2);
			
			// The config stores PrimaryKey values, with 0 when nothing is selected. FillData
			// passes IDLevel or UniqueID instead.
			InstanceInfo.Infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(),"Department",this.cbDepartment.SelectedItem!=null?(this.cbDepartment.SelectedItem as Level).PrimaryKey:0);
			InstanceInfo.Infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(),"Categorization",this.cbCategorization.SelectedItem!=null?(this.cbCategorization.SelectedItem as Level).PrimaryKey:0);
			InstanceInfo.Infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(),"Category",this.lCategory.Tag!=null?(this.lCategory.Tag as Level).PrimaryKey:0);
			InstanceInfo.Infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(),"OnlyNewProducts",this.chbInsertOnlyNew.Checked);
			// Stores the raw index, which is -1 when nothing is selected; LoadSqlCfg maps -1 back
			// to 0.
			InstanceInfo.Infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(),"DropWay",this.cbDropWay.SelectedIndex);
			// With the filter off, 0 is stored, so LoadSqlCfg turns the filter on only if a
			// supplier's key matches the stored value.
			if (this.chbSupplier.Checked)InstanceInfo.Infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(),"Supplier",this.cbSuppliers.SelectedItem!=null?(this.cbSuppliers.SelectedItem as Supplier).PrimaryKey:0);
			else InstanceInfo.Infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(),"Supplier",0);
			// Stored as it stands even when the supplier filter is off, while FillData forces it
			// off in that case.
			InstanceInfo.Infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(),"WriteSupplier",this.chbWriteSupplier.Checked);
			InstanceInfo.Infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(),"KeepAmountInStoreValidity",this.chkKeepAmountInstoreValidity.Checked);
		}
		/// <summary>
		/// Each key is restored only if it exists, so a missing key keeps the default set by
		/// UpdateGui or LoadConfig.
		/// </summary>
		private void LoadSqlCfg()
		{
			int id;
			if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(InstanceInfo.GetSQLConfigModuleSectionName(),"InsertWay"))
			{
				id=InstanceInfo.Infrastructure.SQLConfig.ReadInteger(InstanceInfo.GetSQLConfigModuleSectionName(),"InsertWay");
				// Codes other than 0, 1 and 2 change nothing, leaving the default mode from
				// UpdateGui.
				switch (id)
				{
					case 0:this.rbNotInsert.Checked=true;break;
					case 1:this.rbInsertToDep.Checked=true;break;
					
					case 2:this.rbInsertIntoCat.Checked=true;break;

				}
			}
			// The department must be restored before the categorization. Selecting it refills
			// cbCategorization and resets it to the first child, which would overwrite a
			// categorization restored earlier.
			if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(InstanceInfo.GetSQLConfigModuleSectionName(),"Department"))
			{
				id=InstanceInfo.Infrastructure.SQLConfig.ReadInteger(InstanceInfo.GetSQLConfigModuleSectionName(),"Department");
				// With no matching key, the first department selected in LoadConfig stays.
				for (int i=0;i<this.cbDepartment.Items.Count;i++)
				{
					if ((this.cbDepartment.Items[i] as Level).PrimaryKey==id)
					{
						this.cbDepartment.SelectedIndex=i;
						break;
					}
				}
			}

			if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(InstanceInfo.GetSQLConfigModuleSectionName(),"Supplier"))
			{
				id=InstanceInfo.Infrastructure.SQLConfig.ReadInteger(InstanceInfo.GetSQLConfigModuleSectionName(),"Supplier");

				// Matched by PrimaryKey; a stored 0 only turns the filter on if some supplier has
				// that key.
				for (int i=0;i<this.cbSuppliers.Items.Count;i++)
				{
					if ((this.cbSuppliers.Items[i] as Supplier).PrimaryKey==id)
					{
						this.cbSuppliers.SelectedIndex=i;
						// The filter is turned on only when the saved key matches a listed
						// supplier; otherwise it stays unchecked.
						this.chbSupplier.Checked=true;
						break;
					}
				}
			}

			if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(InstanceInfo.GetSQLConfigModuleSectionName(),"Categorization"))
			{
				id=InstanceInfo.Infrastructure.SQLConfig.ReadInteger(InstanceInfo.GetSQLConfigModuleSectionName(),"Categorization");
				// Searched among the children of the department restored above. A key from another
				// department finds no match and the first child stays selected.
				for (int i=0;i<this.cbCategorization.Items.Count;i++)
				{
					if ((this.cbCategorization.Items[i] as Level).PrimaryKey==id)
					{
						this.cbCategorization.SelectedIndex=i;
						break;
					}
				}
			}
			if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(InstanceInfo.GetSQLConfigModuleSectionName(),"Category"))
			{
				id=InstanceInfo.Infrastructure.SQLConfig.ReadInteger(InstanceInfo.GetSQLConfigModuleSectionName(),"Category");
				// A stored 0 means no category. A level that cannot be loaded is ignored and
				// leaves the category empty, so ValidateForm asks for it again.
				if (id>0)
				{
					try
					{
						// The level is loaded directly by key, not looked up among the department
						// lists.
						Level category=InstanceInfo.Infrastructure.BusinessCore.GetLevel(id,true);
						this.lCategory.Text=category.GetLevelPath();
						this.lCategory.Tag=category;
					}
					catch (Exception){}
				}
			}

			if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(InstanceInfo.GetSQLConfigModuleSectionName(),"OnlyNewProducts"))
			{
				this.chbInsertOnlyNew.Checked=InstanceInfo.Infrastructure.SQLConfig.ReadBoolean(InstanceInfo.GetSQLConfigModuleSectionName(),"OnlyNewProducts");
			}
			if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(InstanceInfo.GetSQLConfigModuleSectionName(),"WriteSupplier"))
			{
				this.chbWriteSupplier.Checked=InstanceInfo.Infrastructure.SQLConfig.ReadBoolean(InstanceInfo.GetSQLConfigModuleSectionName(),"WriteSupplier");
			}
			if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(InstanceInfo.GetSQLConfigModuleSectionName(),"DropWay"))
			{
				// The stored value must lie from -1 to 2, the range ComboBox.SelectedIndex accepts
				// for the three drop ways.
				this.cbDropWay.SelectedIndex=InstanceInfo.Infrastructure.SQLConfig.ReadInteger(InstanceInfo.GetSQLConfigModuleSectionName(),"DropWay");
				// A saved index of -1, from an empty selection, falls back to the first drop way.
				if (this.cbDropWay.SelectedIndex<0)this.cbDropWay.SelectedIndex=0;
			}
			if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(InstanceInfo.GetSQLConfigModuleSectionName(),"KeepAmountInStoreValidity"))
			{
				this.chkKeepAmountInstoreValidity.Checked=InstanceInfo.Infrastructure.SQLConfig.ReadBoolean(InstanceInfo.GetSQLConfigModuleSectionName(),"KeepAmountInStoreValidity");			
			}
		}
		/// <summary>
		/// Builds a new SpecialImportProduct on each call and replaces importData.SpecialConds with
		/// it; ValidateForm calls this only after its checks pass.
		/// </summary>
		void IWizzardItem.FillData()
		{
			SpecialImportProduct si=new SpecialImportProduct();
			// Level fields take IDLevel, with 0 when nothing is selected or set.
			si.Categorization=this.cbCategorization.SelectedItem!=null?(this.cbCategorization.SelectedItem as Level).IDLevel:0;
			si.Department=this.cbDepartment.SelectedItem!=null?(this.cbDepartment.SelectedItem as Level).IDLevel:0;
			si.Category=this.lCategory.Tag!=null?(this.lCategory.Tag as Level).IDLevel:0;
			// Same 0/1/2 coding as InsertWay in SaveSqlCfg.
			if (this.rbNotInsert.Checked) si.SpecialWay=0;
			if (this.rbInsertToDep.Checked)si.SpecialWay=1;
			if (this.rbInsertIntoCat.Checked) si.SpecialWay=2;
			si.OnlyNew=this.chbInsertOnlyNew.Checked;
			si.DropInLevels=this.chbDropInLevels.Checked;
			// The index follows the order of enum items added in UpdateGui, so 0 is RemoveCatalog,
			// 1 RemoveCatalogIfInDepartment and 2 RemoveInDepartment.
			si.DropWay=this.cbDropWay.SelectedIndex;
			// With the filter off, the supplier ID is empty and writing the supplier is forced
			// off, whatever the hidden controls hold.
			if (this.chbSupplier.Checked) 
			{
				si.SupplierTextID=this.cbSuppliers.SelectedItem!=null?(this.cbSuppliers.SelectedItem as Supplier).UniqueID:string.Empty;
				si.WriteSupplierToProduct=this.chbWriteSupplier.Checked;
			}
			else
			{
				si.SupplierTextID=string.Empty;
				si.WriteSupplierToProduct=false;
			}
			si.KeepAmountInStoreValidity=this.chkKeepAmountInstoreValidity.Checked;
			this.importData.SpecialConds=si;
			// Settings are saved only here, after ValidateForm has passed.
			SaveSqlCfg();
		}

		/// <summary>
		/// Cancelling is always allowed, with no work done.
		/// </summary>
		bool IWizzardItem.CancelAction()
		{
			return true;
		}
		#endregion
		/// <summary>
		/// Runs once, from the first LoadConfig: localizes the texts, sets the default mode and
		/// fills the supplier and drop-way lists.
		/// </summary>
		private void UpdateGui()
		{
			rbNotInsert.Text=InstanceInfo.Infrastructure.LanguageManager.GetString(2372);
			this.rbInsertToDep.Text=InstanceInfo.Infrastructure.LanguageManager.GetString(2373);
			this.lInsertDep.Text=InstanceInfo.Infrastructure.LanguageManager.GetString(2374);
			
			this.lCategoriazation.Text=InstanceInfo.Infrastructure.LanguageManager.GetString(2375);

			this.rbInsertIntoCat.Text=InstanceInfo.Infrastructure.LanguageManager.GetString(2376);
			this.lCategory.LabelText=InstanceInfo.Infrastructure.LanguageManager.GetString(2377);
			this.chbInsertOnlyNew.Text=InstanceInfo.Infrastructure.LanguageManager.GetString(2378);
			this.lDropWay.Text=InstanceInfo.Infrastructure.LanguageManager.GetString(2379);
			// Matched by the EndUpdate in the second finally block below, after the drop-way items
			// are replaced.
			this.cbDropWay.BeginUpdate();
            // Sets the default mode. It raises rbInsertIntoCat_CheckedChanged, which sets the
            // enabled state of the dependent controls. LoadSqlCfg may change the mode afterwards.
            rbNotInsert.Checked = true;
			this.chbDropInLevels.Text=InstanceInfo.Infrastructure.LanguageManager.GetString(2384);
			this.chbSupplier.Text=InstanceInfo.Infrastructure.LanguageManager.GetString(2770);
			this.chbDropOtherSuppliers.Text=InstanceInfo.Infrastructure.LanguageManager.GetString(2771);
			this.chbWriteSupplier.Text=InstanceInfo.Infrastructure.LanguageManager.GetString(2772);
            // This text is looked up by control name, not by a numeric string ID.
            this.chkKeepAmountInstoreValidity.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(this,"chkKeepAmountInstoreValidity");

			try
			{
				// Cleared before BeginUpdate; the finally block still calls EndUpdate if fetching
				// suppliers throws.
				cbSuppliers.Items.Clear();
				this.cbSuppliers.BeginUpdate();
				SupplierCollection sups=InstanceInfo.Infrastructure.BusinessCore.GetSuppliers();
				for (int i=0;i<sups.Count;i++)
				{
					cbSuppliers.Items.Add(sups[i]);
				}
				// The first supplier is preselected, but the filter stays off until LoadSqlCfg or
				// the user turns it on.
				if (cbSuppliers.Items.Count>0)cbSuppliers.SelectedIndex=0;
			}
			finally
			{
				cbSuppliers.EndUpdate();
			}

			try
			{
				// Replaces the designer's text items with enum values. The order of the Adds
				// defines the DropWay index that is saved and passed to SpecialImportProduct, so
				// keep it in step with stored configs.
				this.cbDropWay.Items.Clear();
				this.cbDropWay.Items.Add(SpecialProductImport.EnumDropWay.RemoveCatalog);
				this.cbDropWay.Items.Add(SpecialProductImport.EnumDropWay.RemoveCatalogIfInDepartment);
				this.cbDropWay.Items.Add(SpecialProductImport.EnumDropWay.RemoveInDepartment);
				this.cbDropWay.SelectedIndex=0;
			}
			finally
			{
				cbDropWay.EndUpdate();
			}
		}

		private void checkBox3_CheckedChanged(object sender, EventArgs e)
		{

		}

		private void rbInsertToDep_CheckedChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Shared by all three radio buttons. It runs for both the button being unchecked and the
		/// one being checked, and it reads the current state of all of them, so the order of the
		/// two events does not matter.
		/// </summary>
		private void rbInsertIntoCat_CheckedChanged(object sender, EventArgs e)
		{
			this.cbDepartment.Enabled=this.rbInsertToDep.Checked;
			this.cbCategorization.Enabled=this.rbInsertToDep.Checked;
			this.lCategoriazation.Enabled=this.rbInsertToDep.Checked;
			this.lInsertDep.Enabled=this.rbInsertToDep.Checked;
			this.lCategory.Enabled=this.rbInsertIntoCat.Checked;
			this.btnSelCat.Enabled=this.rbInsertIntoCat.Checked;

			this.chbInsertOnlyNew.Enabled=!this.rbNotInsert.Checked;
			this.chbDropInLevels.Enabled=!this.rbNotInsert.Checked;
			this.lDropWay.Enabled=!this.rbNotInsert.Checked;
			this.cbDropWay.Enabled=!this.rbNotInsert.Checked;
			this.btnEnhFilters.Enabled=!this.rbNotInsert.Checked;
		}

		private void chbInsertOnlyNew_CheckedChanged(object sender, EventArgs e)
		{

		}

		private void cbDropWay_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		private void cbDepartment_Format(object sender, ListControlConvertEventArgs e)
		{
			// Only Level objects are added to cbDepartment, so the cast gives a Level and its Name
			// is shown.
			Level lev=e.ListItem as Level;
			e.Value=lev.Name;
		}

		/// <summary>
		/// Shows the child levels of the chosen department. A department with no children leaves
		/// the list empty, which fails validation in department mode.
		/// </summary>
		private void cbDepartment_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The null check skips refilling when the department list has no selection.
			if (this.cbDepartment.SelectedItem!=null)
			{
				Level lev=this.cbDepartment.SelectedItem as Level;
				this.cbCategorization.BeginUpdate();
				try
				{
					cbCategorization.Items.Clear();
					for (int i=0;i<lev.ChildLevels.Count;i++)
					{
						cbCategorization.Items.Add(lev.ChildLevels[i]);
					}
					// Selecting the first child makes a categorization available by default
					// whenever the department has children.
					if (cbCategorization.Items.Count>0)cbCategorization.SelectedIndex=0;
				}
				finally
				{
					cbCategorization.EndUpdate();
				}
			}
		}

		private void cbCategorization_Format(object sender, ListControlConvertEventArgs e)
		{
			// cbCategorization holds only Level children of a department, so Name is shown in
			// place of the default text.
			Level lev=e.ListItem as Level;
			e.Value=lev.Name;
		}
		private void cbDropWay_Format(object sender, ListControlConvertEventArgs e)
		{
			// Only enum items are translated; other items keep their default text.
			if (e.ListItem is SpecialProductImport.EnumDropWay)
			{
				switch ((SpecialProductImport.EnumDropWay)e.ListItem)
				{
					case SpecialProductImport.EnumDropWay.RemoveCatalog:e.Value=InstanceInfo.Infrastructure.LanguageManager.GetString(2381);break;
					case SpecialProductImport.EnumDropWay.RemoveCatalogIfInDepartment:e.Value=InstanceInfo.Infrastructure.LanguageManager.GetString(2382);break;
					case SpecialProductImport.EnumDropWay.RemoveInDepartment:e.Value=InstanceInfo.Infrastructure.LanguageManager.GetString(2383);break;
				}
			}
		}

		private void btnSelCat_Click(object sender, EventArgs e)
		{
			// A null result leaves the previously chosen category in place. Tag holds the Level
			// that ValidateForm and FillData read.
			Level selLevel=CategorySelectorHelper.ShowDialog(this.ParentForm);
			if (selLevel!=null)
			{
				this.lCategory.Tag=selLevel;
				// The text shows the level path for the user, while Tag keeps the Level object.
				this.lCategory.Text=selLevel.GetLevelPath();
			}
		}

		private void checkBox1_CheckedChanged(object sender, EventArgs e)
		{

		}

		private void btnEnhFilters_Click(object sender, EventArgs e)
		{
		}

		private void checkBox2_CheckedChanged(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Keeps the dependent supplier controls in step with the filter checkbox.
		/// </summary>
		private void chbSupplier_CheckedChanged(object sender, EventArgs e)
		{
			this.cbSuppliers.Enabled=this.chbSupplier.Checked;
			// Checked together with the filter; its Enabled stays false from the designer, so the
			// user sees but cannot change it.
			this.chbDropOtherSuppliers.Checked=this.chbSupplier.Checked;
			// Disabled while the filter is off; FillData then ignores its value.
			this.chbWriteSupplier.Enabled=this.chbSupplier.Checked;
		}

		private void cbSuppliers_Format(object sender, ListControlConvertEventArgs e)
		{
			// cbSuppliers holds only Supplier objects added in UpdateGui, so the supplier's Name
			// is shown.
			Supplier sup=e.ListItem as Supplier;
			e.Value=sup.Name;
		}

		/// <summary>
		/// Disposes designer components before the base control cleans up its own resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Designer layout. Most texts and the drop-way string items set here are replaced by
		/// UpdateGui on the first LoadConfig, and btnEnhFilters starts hidden.
		/// </summary>
		private void InitializeComponent()
		{
			this.chbInsertOnlyNew = new System.Windows.Forms.CheckBox();
			this.rbNotInsert = new System.Windows.Forms.RadioButton();
			this.rbInsertToDep = new System.Windows.Forms.RadioButton();
			this.cbDepartment = new System.Windows.Forms.ComboBox();
			this.cbCategorization = new System.Windows.Forms.ComboBox();
			this.lInsertDep = new System.Windows.Forms.Label();
			this.lCategoriazation = new System.Windows.Forms.Label();
			this.rbInsertIntoCat = new System.Windows.Forms.RadioButton();
			this.btnSelCat = new System.Windows.Forms.Button();
			this.lDropWay = new System.Windows.Forms.Label();
			this.cbDropWay = new System.Windows.Forms.ComboBox();
			this.btnEnhFilters = new System.Windows.Forms.Button();
			this.chbDropInLevels = new System.Windows.Forms.CheckBox();
			this.lCategory = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
			this.chbSupplier = new System.Windows.Forms.CheckBox();
			this.cbSuppliers = new System.Windows.Forms.ComboBox();
			this.chbDropOtherSuppliers = new System.Windows.Forms.CheckBox();
			this.chbWriteSupplier = new System.Windows.Forms.CheckBox();
			this.chkKeepAmountInstoreValidity = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// chbInsertOnlyNew
			// 
			this.chbInsertOnlyNew.AutoSize = true;
			this.chbInsertOnlyNew.Location = new System.Drawing.Point(4, 218);
			this.chbInsertOnlyNew.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.chbInsertOnlyNew.Name = "chbInsertOnlyNew";
			this.chbInsertOnlyNew.Size = new System.Drawing.Size(248, 24);
			this.chbInsertOnlyNew.TabIndex = 10;
			this.chbInsertOnlyNew.Text = "Zařazovat pouze nové výrobky";
			this.chbInsertOnlyNew.UseVisualStyleBackColor = true;
			this.chbInsertOnlyNew.CheckedChanged += new System.EventHandler(this.chbInsertOnlyNew_CheckedChanged);
			// 
			// rbNotInsert
			// 
			this.rbNotInsert.AutoSize = true;
			this.rbNotInsert.Location = new System.Drawing.Point(4, 5);
			this.rbNotInsert.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.rbNotInsert.Name = "rbNotInsert";
			this.rbNotInsert.Size = new System.Drawing.Size(267, 24);
			this.rbNotInsert.TabIndex = 12;
			this.rbNotInsert.TabStop = true;
			this.rbNotInsert.Text = "Výrobky nezařazovat do kategorií";
			this.rbNotInsert.UseVisualStyleBackColor = true;
			this.rbNotInsert.CheckedChanged += new System.EventHandler(this.rbInsertIntoCat_CheckedChanged);
			// 
			// rbInsertToDep
			// 
			this.rbInsertToDep.AutoSize = true;
			this.rbInsertToDep.Location = new System.Drawing.Point(4, 40);
			this.rbInsertToDep.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.rbInsertToDep.Name = "rbInsertToDep";
			this.rbInsertToDep.Size = new System.Drawing.Size(288, 24);
			this.rbInsertToDep.TabIndex = 13;
			this.rbInsertToDep.TabStop = true;
			this.rbInsertToDep.Text = "Výrobky řadit do vybraného oddělení";
			this.rbInsertToDep.UseVisualStyleBackColor = true;
			this.rbInsertToDep.CheckedChanged += new System.EventHandler(this.rbInsertIntoCat_CheckedChanged);
			// 
			// cbDepartment
			// 
			this.cbDepartment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cbDepartment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDepartment.FormattingEnabled = true;
			this.cbDepartment.Location = new System.Drawing.Point(220, 71);
			this.cbDepartment.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.cbDepartment.Name = "cbDepartment";
			this.cbDepartment.Size = new System.Drawing.Size(328, 28);
			this.cbDepartment.TabIndex = 14;
			this.cbDepartment.SelectedIndexChanged += new System.EventHandler(this.cbDepartment_SelectedIndexChanged);
			this.cbDepartment.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbDepartment_Format);
			// 
			// cbCategorization
			// 
			this.cbCategorization.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cbCategorization.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCategorization.FormattingEnabled = true;
			this.cbCategorization.Location = new System.Drawing.Point(220, 106);
			this.cbCategorization.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.cbCategorization.Name = "cbCategorization";
			this.cbCategorization.Size = new System.Drawing.Size(328, 28);
			this.cbCategorization.TabIndex = 15;
			this.cbCategorization.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbCategorization_Format);
			// 
			// lInsertDep
			// 
			this.lInsertDep.AutoSize = true;
			this.lInsertDep.Location = new System.Drawing.Point(135, 75);
			this.lInsertDep.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lInsertDep.Name = "lInsertDep";
			this.lInsertDep.Size = new System.Drawing.Size(72, 20);
			this.lInsertDep.TabIndex = 16;
			this.lInsertDep.Text = "Oddělení";
			// 
			// lCategoriazation
			// 
			this.lCategoriazation.AutoSize = true;
			this.lCategoriazation.Location = new System.Drawing.Point(14, 111);
			this.lCategoriazation.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lCategoriazation.Name = "lCategoriazation";
			this.lCategoriazation.Size = new System.Drawing.Size(190, 20);
			this.lCategoriazation.TabIndex = 17;
			this.lCategoriazation.Text = "Kategorie hledat v členění";
			// 
			// rbInsertIntoCat
			// 
			this.rbInsertIntoCat.AutoSize = true;
			this.rbInsertIntoCat.Location = new System.Drawing.Point(4, 143);
			this.rbInsertIntoCat.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.rbInsertIntoCat.Name = "rbInsertIntoCat";
			this.rbInsertIntoCat.Size = new System.Drawing.Size(276, 24);
			this.rbInsertIntoCat.TabIndex = 18;
			this.rbInsertIntoCat.TabStop = true;
			this.rbInsertIntoCat.Text = "Výrobky řadit do vybrané kategorie";
			this.rbInsertIntoCat.UseVisualStyleBackColor = true;
			this.rbInsertIntoCat.CheckedChanged += new System.EventHandler(this.rbInsertIntoCat_CheckedChanged);
			// 
			// btnSelCat
			// 
			this.btnSelCat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSelCat.Location = new System.Drawing.Point(504, 169);
			this.btnSelCat.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.btnSelCat.Name = "btnSelCat";
			this.btnSelCat.Size = new System.Drawing.Size(46, 35);
			this.btnSelCat.TabIndex = 21;
			this.btnSelCat.Text = "...";
			this.btnSelCat.UseVisualStyleBackColor = true;
			this.btnSelCat.Click += new System.EventHandler(this.btnSelCat_Click);
			// 
			// lDropWay
			// 
			this.lDropWay.AutoSize = true;
			this.lDropWay.Location = new System.Drawing.Point(0, 303);
			this.lDropWay.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lDropWay.Name = "lDropWay";
			this.lDropWay.Size = new System.Drawing.Size(386, 20);
			this.lDropWay.TabIndex = 22;
			this.lDropWay.Text = "Výrobky, které nejsou definovány v importním souboru";
			// 
			// cbDropWay
			// 
			this.cbDropWay.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cbDropWay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDropWay.FormattingEnabled = true;
			this.cbDropWay.Items.AddRange(new object[] {
			"Odstranit z katalogu",
			"Odstranit z katalogu, pokud jsou zařazené do vybraného oddělení",
			"Odstranit pouze z vybraného oddělení, ponechat v ostatních"});
			this.cbDropWay.Location = new System.Drawing.Point(4, 328);
			this.cbDropWay.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.cbDropWay.Name = "cbDropWay";
			this.cbDropWay.Size = new System.Drawing.Size(489, 28);
			this.cbDropWay.TabIndex = 23;
			this.cbDropWay.SelectedIndexChanged += new System.EventHandler(this.cbDropWay_SelectedIndexChanged);
			this.cbDropWay.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbDropWay_Format);
			// 
			// btnEnhFilters
			// 
			this.btnEnhFilters.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnEnhFilters.Location = new System.Drawing.Point(395, 212);
			this.btnEnhFilters.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.btnEnhFilters.Name = "btnEnhFilters";
			this.btnEnhFilters.Size = new System.Drawing.Size(156, 35);
			this.btnEnhFilters.TabIndex = 24;
			this.btnEnhFilters.Text = "Rozšířené filtry..";
			this.btnEnhFilters.UseVisualStyleBackColor = true;
			this.btnEnhFilters.Visible = false;
			this.btnEnhFilters.Click += new System.EventHandler(this.btnEnhFilters_Click);
			// 
			// chbDropInLevels
			// 
			this.chbDropInLevels.AutoSize = true;
			this.chbDropInLevels.Location = new System.Drawing.Point(4, 252);
			this.chbDropInLevels.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.chbDropInLevels.Name = "chbDropInLevels";
			this.chbDropInLevels.Size = new System.Drawing.Size(445, 44);
			this.chbDropInLevels.TabIndex = 26;
			this.chbDropInLevels.Text = "Odstranit původní zařazení výrobku v rámci vybrané úrovně\r\n a v jejich podúrovních";
			this.chbDropInLevels.UseVisualStyleBackColor = true;
			this.chbDropInLevels.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// lCategory
			// 
			this.lCategory.AcceptsReturn = true;
			this.lCategory.AcceptsTab = true;
			this.lCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lCategory.ClearButtonVisible = false;
			this.lCategory.ClearOnBack = false;
			this.lCategory.EmptyText = "";
			this.lCategory.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.lCategory.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
			this.lCategory.LabelSpacing = 8;
			this.lCategory.LabelText = "Kategorie";
			this.lCategory.Location = new System.Drawing.Point(124, 172);
			this.lCategory.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.lCategory.Name = "lCategory";
			this.lCategory.Size = new System.Drawing.Size(369, 26);
			this.lCategory.TabIndex = 19;
			// 
			// chbSupplier
			// 
			this.chbSupplier.AutoSize = true;
			this.chbSupplier.Location = new System.Drawing.Point(0, 411);
			this.chbSupplier.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.chbSupplier.Name = "chbSupplier";
			this.chbSupplier.Size = new System.Drawing.Size(206, 24);
			this.chbSupplier.TabIndex = 28;
			this.chbSupplier.Text = "Import podle dodavatele";
			this.chbSupplier.UseVisualStyleBackColor = true;
			this.chbSupplier.CheckedChanged += new System.EventHandler(this.chbSupplier_CheckedChanged);
			// 
			// cbSuppliers
			// 
			this.cbSuppliers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cbSuppliers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSuppliers.Enabled = false;
			this.cbSuppliers.FormattingEnabled = true;
			this.cbSuppliers.Location = new System.Drawing.Point(220, 408);
			this.cbSuppliers.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.cbSuppliers.Name = "cbSuppliers";
			this.cbSuppliers.Size = new System.Drawing.Size(328, 28);
			this.cbSuppliers.TabIndex = 29;
			this.cbSuppliers.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbSuppliers_Format);
			// 
			// chbDropOtherSuppliers
			// 
			this.chbDropOtherSuppliers.AutoSize = true;
			this.chbDropOtherSuppliers.Enabled = false;
			this.chbDropOtherSuppliers.Location = new System.Drawing.Point(32, 443);
			this.chbDropOtherSuppliers.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.chbDropOtherSuppliers.Name = "chbDropOtherSuppliers";
			this.chbDropOtherSuppliers.Size = new System.Drawing.Size(305, 24);
			this.chbDropOtherSuppliers.TabIndex = 30;
			this.chbDropOtherSuppliers.Text = "Neodstraňovat zboží jiných dodavatelů";
			this.chbDropOtherSuppliers.UseVisualStyleBackColor = true;
			this.chbDropOtherSuppliers.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
			// 
			// chbWriteSupplier
			// 
			this.chbWriteSupplier.AutoSize = true;
			this.chbWriteSupplier.Enabled = false;
			this.chbWriteSupplier.Location = new System.Drawing.Point(32, 472);
			this.chbWriteSupplier.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.chbWriteSupplier.Name = "chbWriteSupplier";
			this.chbWriteSupplier.Size = new System.Drawing.Size(434, 24);
			this.chbWriteSupplier.TabIndex = 31;
			this.chbWriteSupplier.Text = "U importovaných výrobků zapisovat dodavatele k výrobku";
			this.chbWriteSupplier.UseVisualStyleBackColor = true;
			// 
			// chkKeepAmountInstoreValidity
			// 
			this.chkKeepAmountInstoreValidity.AutoSize = true;
			this.chkKeepAmountInstoreValidity.Location = new System.Drawing.Point(0, 371);
			this.chkKeepAmountInstoreValidity.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.chkKeepAmountInstoreValidity.Name = "chkKeepAmountInstoreValidity";
			this.chkKeepAmountInstoreValidity.Size = new System.Drawing.Size(507, 24);
			this.chkKeepAmountInstoreValidity.TabIndex = 33;
			this.chkKeepAmountInstoreValidity.Text = "Nedojde-li ke změně stavu skladu, neměnit ani jeho datum platnosti";
			this.chkKeepAmountInstoreValidity.UseVisualStyleBackColor = true;
			// 
			// ProductImport
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.chkKeepAmountInstoreValidity);
			this.Controls.Add(this.chbWriteSupplier);
			this.Controls.Add(this.chbDropOtherSuppliers);
			this.Controls.Add(this.cbSuppliers);
			this.Controls.Add(this.chbSupplier);
			this.Controls.Add(this.btnEnhFilters);
			this.Controls.Add(this.chbDropInLevels);
			this.Controls.Add(this.cbDropWay);
			this.Controls.Add(this.lDropWay);
			this.Controls.Add(this.btnSelCat);
			this.Controls.Add(this.lCategory);
			this.Controls.Add(this.rbInsertIntoCat);
			this.Controls.Add(this.lCategoriazation);
			this.Controls.Add(this.lInsertDep);
			this.Controls.Add(this.cbCategorization);
			this.Controls.Add(this.cbDepartment);
			this.Controls.Add(this.rbInsertToDep);
			this.Controls.Add(this.rbNotInsert);
			this.Controls.Add(this.chbInsertOnlyNew);
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.Name = "ProductImport";
			this.Size = new System.Drawing.Size(551, 506);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

	}
}
