/*
 * Provides the export wizard page where the user picks a saved profile, the output folder, the
 * file format, an optional single language, whether attached files are included, text-file options
 * and an XSLT template. LoadConfig binds the page to the export settings object and fills the
 * profile list, with events locked so that preselecting a profile leaves the incoming settings
 * untouched. When the user later picks a profile, the profile is copied into Data and then shown
 * on the controls. Going the other way, FillData reads every control back into Data and runs each
 * time the wizard asks whether it may continue.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
	/// <summary>
	/// Wizard page with the export settings.
	/// </summary>
	public class UserExport2 : UserControl, IWizzardItem
	{
		/// <summary>
		/// Languages offered in cbLangs. The Langs setter rebuilds the combo from this list.
		/// </summary>
		private LanguageCollection _Langs;
		/// <summary>
		/// The export settings object received in LoadConfig. FillData, FillDataByProfile and the
		/// XSLT handlers all write into it.
		/// </summary>
		private ExportData _data;
		private System.Windows.Forms.Label lblSelectDirectory;
		private System.Windows.Forms.TextBox txFileName;
		private System.Windows.Forms.Button btnSelectFile;
		private System.Windows.Forms.Label lblSelectFormat;
		private System.Windows.Forms.ComboBox cbExportType;
		private System.Windows.Forms.FolderBrowserDialog dialog;
		private System.Windows.Forms.CheckBox chbWithFiles;
		private System.Windows.Forms.GroupBox gbFormatCSV;
		private System.Windows.Forms.ComboBox cbColumnSeparator;
		private System.Windows.Forms.Label lblSeparator;
		private System.Windows.Forms.CheckBox chbColumnLabelsEnabled;
		private System.Windows.Forms.CheckBox chbIdiomSeparatorEnabled;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox cbLangs;
		private System.Windows.Forms.CheckBox chbSelectLang;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.ComboBox cbOutputEncoding;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblProfile;
		private System.Windows.Forms.ComboBox cbProfile;
		private System.Windows.Forms.GroupBox gbXml;
		private System.Windows.Forms.Button btnSelectXsltTemplate;
		private System.Windows.Forms.TextBox tbXsltTemplate;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox chkTransform;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;

		/// <summary>
		/// Nesting counter rather than a flag, so nested Lock/Unlock pairs only release the profile
		/// handler when the outermost pair ends.
		/// </summary>
		private int _eventsLock = 0;

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Each call must be matched by one UnlockEvents. LoadConfig makes that pairing inside a
		/// finally block.
		/// </summary>
		private void LockEvents() { _eventsLock++; }
		/// <summary>
		/// The counter never drops below zero, so an unmatched unlock has no effect.
		/// </summary>
		private void UnlockEvents() { if (_eventsLock > 0) _eventsLock--; }
		private bool IsEventsLocked() { return (_eventsLock > 0); }

		#region public propertis

		public WizardPagesList Pages { get; set; }
		public event EventHandler StateChanged;

		/// <summary>
		/// btnSelectFile_Click opens the folder dialog through this property.
		/// </summary>
		public FolderBrowserDialog Dialog { get { return dialog; } }

		/// <summary>
		/// Reads the checkbox live. FillData copies the same checkbox into Data.WithFiles.
		/// </summary>
		public bool ExportWithFiles
		{
			get { return chbWithFiles.Checked; }
		}

		internal LanguageCollection Langs
		{ 
			get { return _Langs; }
			// Clearing first means that a null value leaves the combo empty with no selection.
			// DisplayMember is set after the items are added so that each Language shows its Name.
			set 
			{
				_Langs = value;
				cbLangs.Items.Clear();
				if (_Langs != null)
				{
					for (int i = 0; i < _Langs.Count; i++)
					{
						cbLangs.Items.Add(_Langs[i]);
					}
					cbLangs.DisplayMember = "Name";
				}
			}
		}

		/// <summary>
		/// The getter returns null when nothing is selected.
		/// </summary>
		public Language SelectedLanguage
		{
			get { return cbLangs.SelectedItem as Language; }
			set
			{
				// A language missing from the list gives -1, which clears the combo selection.
				int idx = getIndexOfLanguage(value);
				cbLangs.SelectedIndex = idx;
			}
		}

		/// <summary>
		/// Matches by IDLanguage rather than by reference, so a Language fetched separately, as in
		/// SetupFormByProfile, still finds its list entry.
		/// </summary>
		private int getIndexOfLanguage(Language lang)
		{
			for (int i = 0; i < cbLangs.Items.Count; i++)
            {
				Language item = cbLangs.Items[i] as Language;
				if (item != null && item.IDLanguage == lang.IDLanguage) return i;
			}
			return -1;
		}

		/// <summary>
		/// The same checkbox FillData stores as Data.SelectedLang.
		/// </summary>
		public bool OnlyOneLanguage
		{
			get { return chbSelectLang.Checked; }
		}

		/// <summary>
		/// The getter reads _data, so LoadConfig must have run first.
		/// </summary>
		public EnumExchangeFile FileType
		{
			get 
			{ 
				if (_data.ForcedFormat != null)
					return _data.ForcedFormat.Value;
				
				// The cast relies on the combo items being in the same order as the
				// EnumExchangeFile values.
				return (EnumExchangeFile)cbExportType.SelectedIndex; 
			}
			// Assigning the index raises cbExportType_SelectedIndexChanged whenever the index
			// changes, so group visibility and the text defaults follow this setter.
			set 
			{
				// A forced format always wins over the requested value.
				if (_data.ForcedFormat != null)
					cbExportType.SelectedIndex = (int)_data.ForcedFormat.Value;
				else 
					cbExportType.SelectedIndex = (int)value;
			}
		}

		/// <summary>
		/// FillData writes this into Data, and SetupFormByProfile reads it from a profile.
		/// </summary>
		public string IdiomSeparator
		{
		
			get
			{
				string res = string.Empty;
				// Quoting is stored as the "&quot;" marker or an empty string. The setter checks
				// only for that exact marker, so any other value unchecks the box.
				if (chbIdiomSeparatorEnabled.Checked) res = "&quot;";
				return res;
			}
			set
			{
				chbIdiomSeparatorEnabled.Checked = (value == "&quot;");
			}
		}

		/// <summary>
		/// Round trip: setting "," selects index 1, and reading index 1 gives "," again.
		/// </summary>
		public string ColumnSeparator
		{
			get
			{
				string res = string.Empty;
				// This index-to-string mapping must stay in step with getColSeparatorComboIndex.
				// With no selection (-1) it yields an empty string.
				switch (cbColumnSeparator.SelectedIndex )
				{
					case 0: res = ";"; break;
					case 1: res = ","; break;
					case 2: res = "\t"; break;
				}
				return res;
			}
			set
			{
				cbColumnSeparator.SelectedIndex = this.getColSeparatorComboIndex(value);
			}
		}

		/// <summary>
		/// Has no setter. SetupFormByProfile positions the combo through
		/// getOutputEncodingComboIndex, which uses the same two indexes.
		/// </summary>
		public Encoding OutputEncoding
		{
			get
			{
                // On .NET Framework, Encoding.Default is the system ANSI code page. Every index
                // except 1 yields it.
                switch (cbOutputEncoding.SelectedIndex)
                {
					case -1:	// not chosen -> used default ANSI
					case 0:		return Encoding.Default;
					case 1:		return Encoding.UTF8;
					default:	return Encoding.Default;
                }
			}
		}

		private int getColSeparatorComboIndex(string separator)
		{
			// An unknown or null separator falls back to index 0, the semicolon.
			int res = 0;
			switch (separator)
			{
				case ";": res = 0; break;
				case ",": res = 1; break;
				case "\t":
				// Two spaces are also taken as tab, so a profile storing "  " reads back through
				// the ColumnSeparator getter as "\t".
				case "  ": res = 2; break;
			}
			return res;
		}

		public bool ColumnLabelsEnabled
		{
			get { return chbColumnLabelsEnabled.Checked; }
			set { chbColumnLabelsEnabled.Checked = value; }
		}

		/// <summary>
		/// Returns null until LoadConfig has run.
		/// </summary>
		public ExportData Data
		{
			get { return _data; }
		}

		#endregion

		/// <summary>
		/// Holds the raw text-box content. ValidateForm compares it with string.Empty without
		/// trimming.
		/// </summary>
		public string DirName
		{
			get { return this.txFileName.Text; }
			set
			{
				this.txFileName.Text = value;
			}
		}
		
		/// <summary>
		/// Languages are loaded before SetActiveLangauge because that method searches the combo
		/// items.
		/// </summary>
		public UserExport2()
		{
			// Any exception is logged and the remaining steps are skipped, so the later defaults
			// and captions stay unset.
			try
			{
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();


				#region set visibility of components, set components state

				this.gbFormatCSV.Enabled = true;
				// Changing this from its unchecked default raises CheckedChanged, which enables
				// cbLangs.
				this.chbSelectLang.Checked = true;

				this.Langs = InstanceInfo.Infrastructure.BusinessCore.GetLanguages();
				this.SetActiveLangauge(InstanceInfo.Infrastructure.BusinessCore.ActiveLanguage);
				// SpecialFolder.Personal is the user's Documents folder, so the default target is
				// a fixed subfolder there.
				txFileName.Text = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"InShop4\export");
				// The default folder exists before the user browses. An existing folder is not an
				// error.
				System.IO.Directory.CreateDirectory(txFileName.Text);
				// Semicolon is the starting separator, matching the fallback in
				// getColSeparatorComboIndex.
				this.cbColumnSeparator.SelectedIndex = 0;
				// This raises SelectedIndexChanged, which shows the XML group and hides the text
				// group.
				this.cbExportType.SelectedIndex = 0;

				#endregion
				// Captions come from the language manager by numeric key and replace the
				// designer's built-in text.
				lblTitle.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2786);
				lblSelectDirectory.Text  = InstanceInfo.Infrastructure.LanguageManager.GetString(2788);
				chbSelectLang.Text       = InstanceInfo.Infrastructure.LanguageManager.GetString(2789);
				chbWithFiles.Text        = InstanceInfo.Infrastructure.LanguageManager.GetString(2790);
				gbFormatCSV.Text		 = InstanceInfo.Infrastructure.LanguageManager.GetString(2791);
				chbColumnLabelsEnabled.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2792);
				chbIdiomSeparatorEnabled.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2794);
				lblSeparator.Text		 = InstanceInfo.Infrastructure.LanguageManager.GetString(2793);
				lblSelectFormat.Text	 = InstanceInfo.Infrastructure.LanguageManager.GetString(2787);
                // Starts on ANSI, index 0, which the OutputEncoding getter maps to
                // Encoding.Default.
                cbOutputEncoding.SelectedIndex = 0;
            }
			catch (Exception e)
			{
				ProtocolSender.Instance.LogException(e, InstanceInfo.Infrastructure);
			}
		}

		/// <summary>
		/// This page never blocks cancelling the wizard.
		/// </summary>
		public bool CancelAction()
		{
			return true;
		}

		/// <summary>
		/// Selects the first item for which Language.Compare returns true and stops there. If none
		/// matches, the current selection stays as it was.
		/// </summary>
		public void SetActiveLangauge(Language Lang)
		{
			try
			{
				for (int i = 0; i < this.cbLangs.Items.Count; i++)
				{
					// An item that is not a Language makes this dereference throw. The exception
					// is logged and the search ends.
					if ((cbLangs.Items[i] as Language).Compare(Lang))
					{
						this.cbLangs.SelectedIndex = i;
						break;
					}
				}
			}
			catch (Exception e)
			{
				ProtocolSender.Instance.LogException(e, InstanceInfo.Infrastructure);
			}
		}

		/// <summary>
		/// Fixed defaults applied when CSV is chosen: each column quoted, semicolon separator, and
		/// a header row.
		/// </summary>
		private void SetCSVFormat()
		{
			try
			{
				this.chbIdiomSeparatorEnabled.Checked = true;
				this.cbColumnSeparator.SelectedIndex = 0;
				this.chbColumnLabelsEnabled.Checked = true;
			}
			catch (Exception e)
			{
				ProtocolSender.Instance.LogException(e, InstanceInfo.Infrastructure);
			}
		}

		/// <summary>
		/// Copies the controls into Data field by field. If one step throws, the fields assigned
		/// before it keep their new values and the rest keep their old ones.
		/// </summary>
		public void FillData()
		{
			try
			{
				this.Data.ColumnLabelsEnabled = this.ColumnLabelsEnabled;
				this.Data.ColumnSeparator = this.ColumnSeparator;
				this.Data.OutputEncoding = this.OutputEncoding;
				this.Data.DestDir = this.DirName;
				// Goes through FileType, so a forced format wins over the combo.
				this.Data.ExportFile = this.FileType;
				this.Data.IdiomSeparator = this.IdiomSeparator;
				this.Data.SelectedLang = this.chbSelectLang.Checked;
				// int.MinValue stands for no selected language.
				this.Data.SelectedLangID = (this.SelectedLanguage == null ? int.MinValue : this.SelectedLanguage.PrimaryKey);
				this.Data.WithFiles = this.chbWithFiles.Checked;
				this.Data.UseXsltTransform = chkTransform.Checked;
				// The template path is trimmed, but DestDir above is stored as typed.
				this.Data.XsltTemplate = tbXsltTemplate.Text.Trim();

				// Index 0 is the new-profile item and maps to no profile.
				if (cbProfile.SelectedIndex > 0)
                {
					this.Data.SelectedProfile = (ExportProfile)cbProfile.SelectedItem;
                }
                else
                {
					this.Data.SelectedProfile = null;
                }
			}
			catch (Exception e)
			{
				ProtocolSender.Instance.LogException(e, InstanceInfo.Infrastructure);
			}
		}

		/// <summary>
		/// Copies in the direction from profile to Data. A null profile throws inside the try block
		/// and is logged.
		/// </summary>
		public void FillDataByProfile(ExportProfile profile)
        {
			try
			{
				profile.CopyTo(Data);
			}
			catch (Exception e)
			{
				ProtocolSender.Instance.LogException(e, InstanceInfo.Infrastructure);
			}	
		}

		public bool ValidateForm()
		{
			// Only a non-empty folder is required. FillData runs on every check, so reading
			// CanContinue also writes the form into Data.
			bool res = (DirName != string.Empty);
			this.FillData();
			return res;
		}

		public bool CanContinue
		{
			get { return this.ValidateForm(); }
		}

		/// <summary>
		/// Runs the catalogue check, then rebuilds the profile list, then applies any forced
		/// format, in that order.
		/// </summary>
		public void LoadConfig(IExchangeData ExchangeData)
		{
			try
			{
				// This must run before FileType, FillData or the XSLT handlers are used, since
				// they all read _data.
				_data = (ExportData)ExchangeData;
				// ToUpper makes the name test case-insensitive. Unchecking raises
				// chbSelectLang_CheckedChanged, which also disables cbLangs.
				if (_data.ExchangeName.ToUpper() == "CATALOGUE")
				{ // Katalogy stejne pouzivaji na urovni databaze pouze jeden jazyk (1 CS, 1 Obsah..)
					chbSelectLang.Checked = false;
				}

                #region profiles setup

				// Profiles are looked up by the exchange name, so each exchange type has its own
				// list.
				var profiles = ProfileHelper.LoadExportProfiles(_data.ExchangeName);
				// Events stay locked while the list is rebuilt and a profile is preselected. This
				// stops the profile handler from copying that profile over the incoming _data.
				// UnlockEvents runs in finally so the counter stays balanced if anything throws.
				LockEvents();

				//fill profile list with its items
				cbProfile.BeginUpdate();
				try
				{
					cbProfile.Items.Clear();
					// The localized new-profile text takes index 0, and profiles start at 1.
					// getIndexOfProfile and FillData's SelectedIndex > 0 test both depend on this
					// layout.
					cbProfile.Items.Add(getText("NewProfileItem"));
					cbProfile.Items.AddRange(profiles.ToArray());

					if (_data.SelectedProfile != null)
					{
						// A stored profile name that is no longer in the list resolves to 0, the
						// new-profile item.
						cbProfile.SelectedIndex = getIndexOfProfile(_data.SelectedProfile.ProfileName);
					}
					else cbProfile.SelectedIndex = 0;

					// set forced format if one is set
					if (_data.ForcedFormat != null)
                    {
						// This must come after the profile selection above, because selecting
						// index 0 runs cbProfile_SelectedIndexChanged, which enables the format
						// combo even while events are locked.
						cbExportType.Enabled = false;
						// The lock does not cover cbExportType_SelectedIndexChanged, so this still
						// switches the visible option group.
						cbExportType.SelectedIndex = (int)_data.ForcedFormat.Value;
                    }
				}
				finally
				{
					cbProfile.EndUpdate();
					// Runs after EndUpdate, so any selection change raised while the list is
					// redrawn is still suppressed.
					UnlockEvents();
				}

                #endregion
            }
			catch (Exception e)
			{
				ProtocolSender.Instance.LogException(e, InstanceInfo.Infrastructure);
			}
		}

		/// <summary>
		/// Matching ignores case and skips index 0. A missing name falls back to the new-profile
		/// item.
		/// </summary>
		private int getIndexOfProfile(string name)
		{
			//first item named "new profile..." and has index 0
			for (int i = 1; i < cbProfile.Items.Count; i++)
			{
				ExportProfile item = cbProfile.Items[i] as ExportProfile;
				// The third argument true makes string.Compare ignore case.
				if (item != null && string.Compare(item.ProfileName, name, true) == 0)
				{
					return i;
				}
			}
			return 0;
		}


		private void chbSelectLang_CheckedChanged(object sender, System.EventArgs e)
		{
			try
			{
				// The language combo can be used only while the restriction is checked.
				this.cbLangs.Enabled = chbSelectLang.Checked;
			}
			catch (Exception er)
			{
				ProtocolSender.Instance.LogException(er, InstanceInfo.Infrastructure);
			}
		}

		private void btnSelectFile_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Cancelling the dialog leaves the folder text unchanged.
				if (this.Dialog.ShowDialog() == DialogResult.OK)
				{
					this.txFileName.Text = this.Dialog.SelectedPath;
				}
			}
			catch (Exception er)
			{
				ProtocolSender.Instance.LogException(er, InstanceInfo.Infrastructure);
			}
		}

		private void cbExportType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
                // The two groups sit at almost the same position on the page, so they are never
                // shown together. Index 0 shows XML, index 2 shows the text options, and index 1
                // hides both.
                this.gbFormatCSV.Visible = (cbExportType.SelectedIndex == 2);
                this.gbXml.Visible = (cbExportType.SelectedIndex == 0);
				// CSV gets fixed defaults even though the options group stays hidden. Only TXT
				// shows that group.
				if (cbExportType.SelectedIndex == 1) this.SetCSVFormat();
			}
			catch (Exception er)
			{
				ProtocolSender.Instance.LogException(er, InstanceInfo.Infrastructure);
			}
		}

		private void cbProfile_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The enabled state is set before the lock check, so it follows the selection during
			// LoadConfig too. Index 0 is the new-profile item, the only state in which the format
			// can be changed by hand.
			bool enableFormatChange = (cbProfile.SelectedIndex == 0);
			cbExportType.Enabled = enableFormatChange;
			if (IsEventsLocked()) return;

			if (!enableFormatChange)
			{
				// The index 0 item is a plain string, so the cast gives null there, and null also
				// skips the copy.
				ExportProfile profile = cbProfile.SelectedItem as ExportProfile;
				if (profile != null)
				{
					// Data is filled from the profile first and the controls second. FillData
					// later reads the controls back into Data.
					FillDataByProfile(profile);
					SetupFormByProfile(profile);
				}
			}
		}

		/// <summary>
		/// Pushes a profile onto the controls. The order of assignments matters because some
		/// setters raise handlers that change other controls.
		/// </summary>
		private void SetupFormByProfile(ExportProfile profile)
		{
			this.ColumnLabelsEnabled = profile.ColumnLabelsEnabled;
			this.ColumnSeparator = profile.ColumnSeparator;
			this.DirName = profile.DestDir;
			// When this moves the combo to index 1, SetCSVFormat runs and resets quoting,
			// separator and header row, so the two values assigned above are overwritten.
			// IdiomSeparator is set after this line and keeps the profile's value.
			this.FileType = profile.ExportFile;
			this.IdiomSeparator = profile.IdiomSeparator;
			// Checking the box first enables cbLangs before a language is selected in it.
			this.chbSelectLang.Checked = profile.SelectedLang;
			// A SelectedLangID of zero or below, including the int.MinValue FillData stores for no
			// language, leaves the current language selection alone.
			if (profile.SelectedLang && profile.SelectedLangID > 0)
				this.SelectedLanguage = InstanceInfo.Infrastructure.BusinessCore.GetLanguage(profile.SelectedLangID);
			this.chbWithFiles.Checked = profile.WithFiles;

			// UTF-8 maps to index 1. A null or any other encoding maps to index 0, which is ANSI.
			cbOutputEncoding.SelectedIndex = getOutputEncodingComboIndex(profile.OutputEncoding);

			chkTransform.Checked = profile.UseXsltTransform;
			// Only the text box is set here. FillData copies its trimmed value into
			// Data.XsltTemplate.
			tbXsltTemplate.Text = profile.XsltTemplate;
		}

		private int getOutputEncodingComboIndex(Encoding encoding)
		{
			// Comparing EncodingName lets any UTF-8 instance match, with or without a byte-order
			// mark. Null or any other encoding maps to ANSI.
			if (encoding != null && encoding.EncodingName == Encoding.UTF8.EncodingName) return 1;
			else return 0;
		}

		private void cbProfile_Format(object sender, ListControlConvertEventArgs e)
		{
			// This shows the profile name instead of ToString. Other items, such as the
			// new-profile text, pass through unchanged.
			if (e.Value is ExportProfile)
			{
				var profile = e.Value as ExportProfile;
				e.Value = profile.ProfileName;
			}
		}

		#region lang handlers

		/// <summary>
		/// Looks up a localized string by key in the "Exchanges" group, with this control passed as
		/// context.
		/// </summary>
		private string getText(string key)
		{
			return InstanceInfo.Infrastructure.LanguageManager.GetString(this, "Exchanges", key);
		}

		#endregion
		/// <summary>
		/// Opens the XSLT template picker for the XML group's browse button.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			// The folder of the last chosen template is saved below and reused here. Without one,
			// the dialog opens in ExchangeClient under the application root.
			string dir = InstanceInfo.Infrastructure.FormPlacementManager.loadProperty(null, "ExportData", "XSLTTemplateDir") as string;
			if (string.IsNullOrEmpty(dir))
				dir = System.IO.Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.ApplicationRoot, "ExchangeClient");

			openFileDialog1.InitialDirectory = dir;
			openFileDialog1.Multiselect = false;
			// Cancelling the dialog changes nothing: neither the saved folder nor the template is
			// touched.
			if (openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				string selFile = openFileDialog1.FileName;
				string selDir = System.IO.Path.GetDirectoryName(selFile);
				// The chosen file's folder is stored so that the next browse opens there.
				InstanceInfo.Infrastructure.FormPlacementManager.saveProperty(null, "ExportData", "XSLTTemplateDir", selDir);
				// Written into Data at once. FillData later overwrites it with the trimmed
				// text-box value.
				this.Data.XsltTemplate = selFile;
				// Checking the box raises chkTransform_CheckedChanged, which also updates
				// Data.UseXsltTransform.
				chkTransform.Checked = true;
				tbXsltTemplate.Text = selFile;
			}
		}

		private void chkTransform_CheckedChanged(object sender, EventArgs _)
		{
			// This writes through to Data at once, unlike most fields, which are copied only in
			// FillData.
			this.Data.UseXsltTransform = chkTransform.Checked;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are released when disposing is true, and the base class runs
			// in both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblSelectDirectory = new System.Windows.Forms.Label();
			this.txFileName = new System.Windows.Forms.TextBox();
			this.btnSelectFile = new System.Windows.Forms.Button();
			this.lblSelectFormat = new System.Windows.Forms.Label();
			this.cbExportType = new System.Windows.Forms.ComboBox();
			this.dialog = new System.Windows.Forms.FolderBrowserDialog();
			this.chbWithFiles = new System.Windows.Forms.CheckBox();
			this.gbFormatCSV = new System.Windows.Forms.GroupBox();
			this.cbOutputEncoding = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.cbColumnSeparator = new System.Windows.Forms.ComboBox();
			this.lblSeparator = new System.Windows.Forms.Label();
			this.chbColumnLabelsEnabled = new System.Windows.Forms.CheckBox();
			this.chbIdiomSeparatorEnabled = new System.Windows.Forms.CheckBox();
			this.label4 = new System.Windows.Forms.Label();
			this.cbLangs = new System.Windows.Forms.ComboBox();
			this.chbSelectLang = new System.Windows.Forms.CheckBox();
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblProfile = new System.Windows.Forms.Label();
			this.cbProfile = new System.Windows.Forms.ComboBox();
			this.gbXml = new System.Windows.Forms.GroupBox();
			this.btnSelectXsltTemplate = new System.Windows.Forms.Button();
			this.tbXsltTemplate = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.chkTransform = new System.Windows.Forms.CheckBox();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.gbFormatCSV.SuspendLayout();
			this.gbXml.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblSelectDirectory
			// 
			this.lblSelectDirectory.AutoSize = true;
			this.lblSelectDirectory.Location = new System.Drawing.Point(4, 197);
			this.lblSelectDirectory.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblSelectDirectory.Name = "lblSelectDirectory";
			this.lblSelectDirectory.Size = new System.Drawing.Size(221, 20);
			this.lblSelectDirectory.TabIndex = 0;
			this.lblSelectDirectory.Text = "Vyberte složku pro uložení dat";
			// 
			// txFileName
			// 
			this.txFileName.Location = new System.Drawing.Point(9, 222);
			this.txFileName.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.txFileName.Name = "txFileName";
			this.txFileName.Size = new System.Drawing.Size(421, 26);
			this.txFileName.TabIndex = 1;
			// 
			// btnSelectFile
			// 
			this.btnSelectFile.Location = new System.Drawing.Point(441, 218);
			this.btnSelectFile.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.btnSelectFile.Name = "btnSelectFile";
			this.btnSelectFile.Size = new System.Drawing.Size(46, 35);
			this.btnSelectFile.TabIndex = 2;
			this.btnSelectFile.Text = "...";
			this.btnSelectFile.UseVisualStyleBackColor = true;
			this.btnSelectFile.Click += new System.EventHandler(this.btnSelectFile_Click);
			// 
			// lblSelectFormat
			// 
			this.lblSelectFormat.AutoSize = true;
			this.lblSelectFormat.Location = new System.Drawing.Point(4, 118);
			this.lblSelectFormat.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblSelectFormat.Name = "lblSelectFormat";
			this.lblSelectFormat.Size = new System.Drawing.Size(336, 20);
			this.lblSelectFormat.TabIndex = 3;
			this.lblSelectFormat.Text = "Vyberte požadovaný formát exportovaných dat";
			// 
			// cbExportType
			// 
			this.cbExportType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbExportType.FormattingEnabled = true;
			this.cbExportType.Items.AddRange(new object[] {
            "XML soubor",
            "CSV soubor (MS Excel)",
            "TXT soubor"});
			this.cbExportType.Location = new System.Drawing.Point(9, 143);
			this.cbExportType.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.cbExportType.Name = "cbExportType";
			this.cbExportType.Size = new System.Drawing.Size(196, 28);
			this.cbExportType.TabIndex = 4;
			this.cbExportType.SelectedIndexChanged += new System.EventHandler(this.cbExportType_SelectedIndexChanged);
			// 
			// chbWithFiles
			// 
			this.chbWithFiles.AutoSize = true;
			this.chbWithFiles.Location = new System.Drawing.Point(9, 331);
			this.chbWithFiles.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.chbWithFiles.Name = "chbWithFiles";
			this.chbWithFiles.Size = new System.Drawing.Size(445, 24);
			this.chbWithFiles.TabIndex = 8;
			this.chbWithFiles.Text = "Exportovat včetně přidružených obrázků a dalších souborů";
			this.chbWithFiles.UseVisualStyleBackColor = true;
			// 
			// gbFormatCSV
			// 
			this.gbFormatCSV.Controls.Add(this.cbOutputEncoding);
			this.gbFormatCSV.Controls.Add(this.label1);
			this.gbFormatCSV.Controls.Add(this.cbColumnSeparator);
			this.gbFormatCSV.Controls.Add(this.lblSeparator);
			this.gbFormatCSV.Controls.Add(this.chbColumnLabelsEnabled);
			this.gbFormatCSV.Controls.Add(this.chbIdiomSeparatorEnabled);
			this.gbFormatCSV.Location = new System.Drawing.Point(0, 369);
			this.gbFormatCSV.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.gbFormatCSV.Name = "gbFormatCSV";
			this.gbFormatCSV.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.gbFormatCSV.Size = new System.Drawing.Size(514, 189);
			this.gbFormatCSV.TabIndex = 9;
			this.gbFormatCSV.TabStop = false;
			this.gbFormatCSV.Text = "Formát TXT";
			// 
			// cbOutputEncoding
			// 
			this.cbOutputEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbOutputEncoding.FormattingEnabled = true;
			this.cbOutputEncoding.Items.AddRange(new object[] {
            "ANSI",
            "UTF-8"});
			this.cbOutputEncoding.Location = new System.Drawing.Point(111, 132);
			this.cbOutputEncoding.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.cbOutputEncoding.Name = "cbOutputEncoding";
			this.cbOutputEncoding.Size = new System.Drawing.Size(180, 28);
			this.cbOutputEncoding.TabIndex = 15;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(4, 137);
			this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(78, 20);
			this.label1.TabIndex = 14;
			this.label1.Text = "Kódování:";
			// 
			// cbColumnSeparator
			// 
			this.cbColumnSeparator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbColumnSeparator.FormattingEnabled = true;
			this.cbColumnSeparator.Items.AddRange(new object[] {
            "středník",
            "čárka",
            "tabulátor"});
			this.cbColumnSeparator.Location = new System.Drawing.Point(111, 95);
			this.cbColumnSeparator.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.cbColumnSeparator.Name = "cbColumnSeparator";
			this.cbColumnSeparator.Size = new System.Drawing.Size(180, 28);
			this.cbColumnSeparator.TabIndex = 13;
			// 
			// lblSeparator
			// 
			this.lblSeparator.AutoSize = true;
			this.lblSeparator.Location = new System.Drawing.Point(4, 100);
			this.lblSeparator.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblSeparator.Name = "lblSeparator";
			this.lblSeparator.Size = new System.Drawing.Size(88, 20);
			this.lblSeparator.TabIndex = 12;
			this.lblSeparator.Text = "Oddělovač:";
			// 
			// chbColumnLabelsEnabled
			// 
			this.chbColumnLabelsEnabled.AutoSize = true;
			this.chbColumnLabelsEnabled.Checked = true;
			this.chbColumnLabelsEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbColumnLabelsEnabled.Location = new System.Drawing.Point(9, 28);
			this.chbColumnLabelsEnabled.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.chbColumnLabelsEnabled.Name = "chbColumnLabelsEnabled";
			this.chbColumnLabelsEnabled.Size = new System.Drawing.Size(241, 24);
			this.chbColumnLabelsEnabled.TabIndex = 11;
			this.chbColumnLabelsEnabled.Text = "Názvy sloupců v prvním řádku";
			this.chbColumnLabelsEnabled.UseVisualStyleBackColor = true;
			// 
			// chbIdiomSeparatorEnabled
			// 
			this.chbIdiomSeparatorEnabled.AutoSize = true;
			this.chbIdiomSeparatorEnabled.Location = new System.Drawing.Point(9, 63);
			this.chbIdiomSeparatorEnabled.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.chbIdiomSeparatorEnabled.Name = "chbIdiomSeparatorEnabled";
			this.chbIdiomSeparatorEnabled.Size = new System.Drawing.Size(230, 24);
			this.chbIdiomSeparatorEnabled.TabIndex = 10;
			this.chbIdiomSeparatorEnabled.Text = "Uvozovat jednotlivé sloupce";
			this.chbIdiomSeparatorEnabled.UseVisualStyleBackColor = true;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(28, 280);
			this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(0, 20);
			this.label4.TabIndex = 10;
			// 
			// cbLangs
			// 
			this.cbLangs.FormattingEnabled = true;
			this.cbLangs.Location = new System.Drawing.Point(291, 277);
			this.cbLangs.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.cbLangs.Name = "cbLangs";
			this.cbLangs.Size = new System.Drawing.Size(194, 28);
			this.cbLangs.TabIndex = 11;
			// 
			// chbSelectLang
			// 
			this.chbSelectLang.AutoSize = true;
			this.chbSelectLang.Location = new System.Drawing.Point(9, 280);
			this.chbSelectLang.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.chbSelectLang.Name = "chbSelectLang";
			this.chbSelectLang.Size = new System.Drawing.Size(266, 24);
			this.chbSelectLang.TabIndex = 12;
			this.chbSelectLang.Text = "Exportovat pouze texty pro jazyk:";
			this.chbSelectLang.UseVisualStyleBackColor = true;
			this.chbSelectLang.CheckedChanged += new System.EventHandler(this.chbSelectLang_CheckedChanged);
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.BackColor = System.Drawing.Color.Transparent;
			this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblTitle.Location = new System.Drawing.Point(0, 0);
			this.lblTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(377, 29);
			this.lblTitle.TabIndex = 13;
			this.lblTitle.Text = "Vítá vás průvodce exportem dat";
			// 
			// lblProfile
			// 
			this.lblProfile.AutoSize = true;
			this.lblProfile.Location = new System.Drawing.Point(4, 68);
			this.lblProfile.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblProfile.Name = "lblProfile";
			this.lblProfile.Size = new System.Drawing.Size(106, 20);
			this.lblProfile.TabIndex = 3;
			this.lblProfile.Text = "Vyberte profil:";
			// 
			// cbProfile
			// 
			this.cbProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbProfile.FormattingEnabled = true;
			this.cbProfile.Items.AddRange(new object[] {
            "Nový"});
			this.cbProfile.Location = new System.Drawing.Point(120, 63);
			this.cbProfile.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.cbProfile.Name = "cbProfile";
			this.cbProfile.Size = new System.Drawing.Size(366, 28);
			this.cbProfile.TabIndex = 4;
			this.cbProfile.SelectedIndexChanged += new System.EventHandler(this.cbProfile_SelectedIndexChanged);
			this.cbProfile.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbProfile_Format);
			// 
			// gbXml
			// 
			this.gbXml.Controls.Add(this.btnSelectXsltTemplate);
			this.gbXml.Controls.Add(this.tbXsltTemplate);
			this.gbXml.Controls.Add(this.label2);
			this.gbXml.Controls.Add(this.chkTransform);
			this.gbXml.Location = new System.Drawing.Point(0, 371);
			this.gbXml.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.gbXml.Name = "gbXml";
			this.gbXml.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.gbXml.Size = new System.Drawing.Size(514, 191);
			this.gbXml.TabIndex = 14;
			this.gbXml.TabStop = false;
			this.gbXml.Text = "Formát XML";
			// 
			// btnSelectXsltTemplate
			// 
			this.btnSelectXsltTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSelectXsltTemplate.Location = new System.Drawing.Point(444, 126);
			this.btnSelectXsltTemplate.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.btnSelectXsltTemplate.Name = "btnSelectXsltTemplate";
			this.btnSelectXsltTemplate.Size = new System.Drawing.Size(46, 35);
			this.btnSelectXsltTemplate.TabIndex = 5;
			this.btnSelectXsltTemplate.Text = "...";
			this.btnSelectXsltTemplate.UseVisualStyleBackColor = true;
			this.btnSelectXsltTemplate.Click += new System.EventHandler(this.button1_Click);
			// 
			// tbXsltTemplate
			// 
			this.tbXsltTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbXsltTemplate.Location = new System.Drawing.Point(34, 129);
			this.tbXsltTemplate.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.tbXsltTemplate.Name = "tbXsltTemplate";
			this.tbXsltTemplate.Size = new System.Drawing.Size(398, 26);
			this.tbXsltTemplate.TabIndex = 4;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(30, 105);
			this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(225, 20);
			this.label2.TabIndex = 3;
			this.label2.Text = "Vyberte transformační šablonu";
			// 
			// chkTransform
			// 
			this.chkTransform.AutoSize = true;
			this.chkTransform.Location = new System.Drawing.Point(34, 48);
			this.chkTransform.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.chkTransform.Name = "chkTransform";
			this.chkTransform.Size = new System.Drawing.Size(137, 24);
			this.chkTransform.TabIndex = 0;
			this.chkTransform.Text = "Transformovat";
			this.chkTransform.UseVisualStyleBackColor = true;
			this.chkTransform.CheckedChanged += new System.EventHandler(this.chkTransform_CheckedChanged);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.FileName = "openFileDialog1";
			// 
			// UserExport2
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.gbXml);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.chbSelectLang);
			this.Controls.Add(this.cbLangs);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.gbFormatCSV);
			this.Controls.Add(this.chbWithFiles);
			this.Controls.Add(this.cbProfile);
			this.Controls.Add(this.cbExportType);
			this.Controls.Add(this.lblProfile);
			this.Controls.Add(this.lblSelectFormat);
			this.Controls.Add(this.btnSelectFile);
			this.Controls.Add(this.txFileName);
			this.Controls.Add(this.lblSelectDirectory);
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.Name = "UserExport2";
			this.Size = new System.Drawing.Size(621, 569);
			this.gbFormatCSV.ResumeLayout(false);
			this.gbFormatCSV.PerformLayout();
			this.gbXml.ResumeLayout(false);
			this.gbXml.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		
	}
}
