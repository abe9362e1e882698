/*
 * A wizard page lets the user adjust how each node of an XML import schema tree is imported, then
 * writes the result back to a schema file. LoadConfig must run first: it takes the wizard's shared
 * data, generates the schema file, configures the helper and fills the tree. ValidateForm then
 * saves that same file and marks the schema as created. Nodes carrying collection or price
 * conditions open a popup editor, and when the popup closes its choices are encoded back into the
 * node's SchemaSetuperItem strings. The setting line for a node is rebuilt from those strings
 * whenever the node is selected, its value changes or its popup closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.BusinessConfig.Schemes;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules.Exchange.Properties;
using Quaretix.InShop.Misc.General;
using JSKeysMode = Quaretix.InShop.BusinessLayer.DataExchangeConfig.ExchConfigItem.JSKeysMode;
using EnumCollImportMode = Quaretix.InShop.BusinessLayer.DataExchangeConfig.ExchConfigItem.EnumCollImportMode;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
	public class ImportCatalogPage4 : UserControl, IWizzardItem
	{
		// promenne
		bool _collapsedDetail = false;
		/// <summary>
		/// Nesting counter rather than a flag, so paired lockEvents/unlockEvents calls can overlap;
		/// unlockEvents never takes it below zero.
		/// </summary>
		int _eventsLock = 0;
		ImportCatalogData _Data;

		/// <summary>
		/// Created in LoadConfig; FillData and the tree depend on it, so both need LoadConfig to
		/// have run first.
		/// </summary>
		ImportSchemaSetuperUIHelper _helper;
		/// <summary>
		/// Path returned by ImportHelper.CreateXmlSchema; FillData later saves the edited schema
		/// back to this same path.
		/// </summary>
		private string _importSchemaFile;

		// konstruktor
		public ImportCatalogPage4()
		{
			InitializeComponent();

			// Starts with the detail panel collapsed, which also sets the arrow image and the
			// first layout of the detail labels.
			setCollapsedDetail(true);

			lockEvents();
			try
			{
			}
			finally
			{
				unlockEvents();
			}

		}

		// zamknuti zahrnuti handleru udalosti

		void lockEvents()
		{
			this._eventsLock++;
		}

		// odemeknuti zahrnuti handleru udalosti

		void unlockEvents()
		{
			if (_eventsLock > 0)
				this._eventsLock--;
		}

		//  test jestli je zapnute zahrnuti handleru udalosti
		bool isEventsLocked()
		{
			return (_eventsLock > 0);
		}


		#region IWizzardItem Members

		public event EventHandler StateChanged;
		public WizardPagesList Pages { get; set; }

		public bool CancelAction()
		{
			return true;
		}


		public void FillData()
		{

			_helper.SaveSchema(_importSchemaFile, _importSchemaFile);
			_Data.IsImportSchemaCreated = true;
		}


		/// <summary>
		/// The cast requires the wizard to pass an ImportCatalogData; any other IExchangeData type
		/// makes it throw InvalidCastException.
		/// </summary>
		public void LoadConfig(IExchangeData ExchangeData)
		{
			_Data = (ImportCatalogData)ExchangeData;

			lockEvents();
			try
			{
				_helper = new ImportSchemaSetuperUIHelper(
					InstanceInfo.Infrastructure.LanguageManager, _Data.SchemaSettings, true);

				var allSettings = _Data.GetAllSettingsForDatasets();
				// The schema is named after the import XML file without its extension, for example
				// a file named catalog.xml gives catalog.
				_importSchemaFile = ImportHelper.CreateXmlSchema(
					_Data,
					System.IO.Path.GetFileNameWithoutExtension(_Data.ImportXmlFile),
					_Data.ExchangeName,
					allSettings,
					_Data.Mappings);

				// Every option is set before FillDropDownTreeView, because that call builds the
				// tree from them and changing them later has no effect on nodes already built.
				_helper.Options.DefaultDisplayValue = "Always";

				_helper.Options.SettingSection = "ImportSchema";
				// Stored settings are read back only when an existing profile is used, not when a
				// new one is being created.
				_helper.Options.ReadSettingEnabled = _Data.ProfileSelection != ProfileSelectionEnum.CreateNew;
				_helper.Options.HideDisabled = true;
				_helper.Options.HasLangAttrsByISObjectType = getHasLangAttrsByISObjectType();
				// Paths present in the imported XML let the helper tell nodes that appear in the
				// file from those that do not (PatternNode.IsMissing, shown in
				// treeView_AfterSelect).
				_helper.Options.ExistingPaths = getExistingPathsInXML();

				_helper.FillDropDownTreeView(treeView, _importSchemaFile, null);
			}
			finally
			{
				unlockEvents();
			}
		}

		// seznam existujicich cest v importovanem xml
		List<string> getExistingPathsInXML()
		{
			// Gathers the paths from every data list and every main codebook into one list;
			// duplicates are kept.
			List<string> paths = new List<string>();
			foreach (var datasetInXML in _Data.AllDataLists)
			{
				paths.AddRange(datasetInXML.ExistingPaths);
			}
			foreach (var datasetInXML in _Data.AllMainCodebooks)
			{
				paths.AddRange(datasetInXML.ExistingPaths);
			}
			return paths;
		}

		// dictionary (pro nastaveni mozne hodnoty atributu xml:lang pro dany objekt)
		Dictionary<string, bool> getHasLangAttrsByISObjectType()
		{
			// Keys are the ISObjectType names compared case-insensitively under the current
			// culture; Add throws if the same type occurs twice across both lists, so each type
			// must appear only once.
			var stypriority = new Dictionary<string, bool>(StringComparer.CurrentCultureIgnoreCase);
			foreach (var datasetInXML in _Data.AllDataLists)
			{
				stypriority.Add(datasetInXML.ISObjectType.ToString(), datasetInXML.HasLangAttrs);
			}
			foreach (var datasetInXML in _Data.AllMainCodebooks)
			{
				stypriority.Add(datasetInXML.ISObjectType.ToString(), datasetInXML.HasLangAttrs);
			}
			return stypriority;
		}

		public bool ValidateForm()
		{
			// Leaving the page always saves, and validation never fails.
			FillData();						 // Ulozi udaje do pripadneho .prefs souboru a do ukladaciho objektu wizzardu

			return true;
		}

		public bool CanContinue
		{
			get { return true; }
		}
		#endregion



		// snad jen UI
		private void treeView_ConditionsDroppedDown(object sender, TreeNodeDropDownEventArgs e)
		{
			if (e.DropDownTreeNode.PatternNode.Conditions != null)
			{
				showConditionsSetting(e.DropDownTreeNode, new Point(e.Rectangle.Left, e.Rectangle.Bottom), this.treeView);
			}
		}


		/// <summary>
		/// Shows the conditions editor as a popup just below the given point, converted to screen
		/// coordinates through parentControl.
		/// </summary>
		private void showConditionsSetting(DropDownTreeNode treeNode, Point location, Control parentControl)
		{
			// Ignores a request that arrives within 100 ms of the last popup closing, so a click
			// that dismisses the popup over the tree's drop-down does not reopen it at once.
			if ((DateTime.Now - _popupCloseTime).TotalMilliseconds < 100)
				return;

			Control done = getPopupConditionsControl(treeNode, treeNode.PatternNode.Conditions);
			if (done != null)
			{
				// The node is stored in Tag so ConditionsPopup_Closed can find the
				// SchemaSetuperItem to update.
				done.Tag = treeNode;

				var popup = new PKPopup(done);
				Point absPos = parentControl.PointToScreen(location);

				popup.Closed += ConditionsPopup_Closed;
				popup.Show(absPos);

				// The control gets its popup reference after Show.
				if (done is CollImportModeControl)
				{
					var it = done as CollImportModeControl;
					it.Popup = popup;
				}
			}
		}

		private DateTime _popupCloseTime = DateTime.MinValue;
		/// <summary>
		/// Called when any conditions popup closes; it records the close time for the 100 ms guard
		/// and writes the editor's state back to the node's setter.
		/// </summary>
		void ConditionsPopup_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			_popupCloseTime = DateTime.Now;
			PKPopup popup = sender as PKPopup;

			Control ctrl = popup.Content;
			if (ctrl is CollImportModeControl)
			{
				var sett = ctrl as CollImportModeControl;
				DropDownTreeNode treeNode = sett.Tag as DropDownTreeNode;
				var setter = treeNode.PatternNode.Tag as SchemaSetuperItem;

				// nastaveni settingu

				JSKeysMode keysMode;
				EnumCollImportMode collImportMode;
				// The two-field UI state (import type plus old-subitems mode) is mapped back to
				// the two stored strings.
				ConvertOldSubitemsMode(sett.ImportType, sett.OldSubitemsMode, out keysMode, out collImportMode);

				setter.CollectionImportMode = collImportMode.ToString();
				setter.KeysMode = keysMode.ToString();

				// Builds one key group as KeyType:[{v1}|{v2}], each value passed through
				// EncodeKeyValue, with "!" before the bracket when the selection is inverted; an
				// empty selection gives an empty string.
				string keysStr = string.Empty;
				if (sett.SelectedItems1.Count > 0)
				{
					keysStr = "["
						 + String.Join("|", sett.SelectedItems1.ConvertAll(item => "{" + BaseBusinessObject.EncodeKeyValue(item) + "}"))
						 + "]";

					if (sett.InvertSelectedItems1)
						keysStr = "!" + keysStr;

					keysStr = sett.KeyType1.ToString() + ":" + keysStr;
				}

				// Example with two price lists a, b and one currency c, not inverted:
				// PRICELIST:[{a}|{b}],CURRENCY:[{c}], with the values encoded.
				string JSKeysStr = keysStr;

				if (sett.TwoKeysMode)
				{
					if (sett.SelectedItems2.Count > 0)
					{
						string keys2Str = "["
							 + String.Join("|", sett.SelectedItems2.ConvertAll(item => "{" + BaseBusinessObject.EncodeKeyValue(item) + "}"))
							 + "]";

						if (sett.InvertSelectedItems2)
							keys2Str = "!" + keys2Str;

						keys2Str = sett.KeyType2.ToString() + ":" + keys2Str;

						// When the first selection is empty only the second group is written, so
						// the stored first group may be the currency group; the readers therefore
						// check the group name.
						if (!string.IsNullOrEmpty(JSKeysStr))
							JSKeysStr += "," + keys2Str;
						else
							JSKeysStr = keys2Str;
					}
				}

				setter.Keys = JSKeysStr;

				// updatovani stavu node
				UpdateNodeStateDescription(treeNode);
			}
		}

		/// <summary>
		/// Returns a configured editor for the two known condition types and null for any other, in
		/// which case no popup is shown.
		/// </summary>
		private Control getPopupConditionsControl(DropDownTreeNode node, IConditions conditions)
		{
			if (conditions is CollectionImportModeCondition)
			{
				CollectionImportModeCondition cond = conditions as CollectionImportModeCondition;

				CollImportModeControl ctrl = new CollImportModeControl();
				ctrl.TwoKeysMode = false;
				ctrl.KeyType1 = cond.KeyType;

				SchemaSetuperItem sett = node.PatternNode.Tag as SchemaSetuperItem;

				// Only the first key group is read; an empty or missing Keys string leaves the
				// editor with no selection.
				if (!string.IsNullOrEmpty(sett.Keys))
				{
					JSKeys jskeys = new JSKeys(sett.Keys);
					if (jskeys.Count > 0)
					{
						List<string> vals = jskeys[0].Values;
						ctrl.InvertSelectedItems1 = jskeys[0].Not;
						ctrl.SelectedItems1 = vals;
					}
				}

				// Missing or unparsable stored values fall back to LeaveOthers and DEFAULT, the
				// same defaults used by the description builders.
				JSKeysMode keysMode = StaticFunctions.ConvertTo(sett.KeysMode, JSKeysMode.LeaveOthers);
				EnumCollImportMode collectionImportMode = StaticFunctions.ConvertTo(sett.CollectionImportMode, EnumCollImportMode.DEFAULT);

				ctrl.OldSubitemsMode = getOldSubitemsMode(keysMode, collectionImportMode);
				ctrl.ImportType = getImportSubitemsType(collectionImportMode);

				return ctrl;
			}
			else if (conditions is PricesImportModeCondition)
			{
				CollImportModeControl ctrl = new CollImportModeControl();
				ctrl.KeyType1 = ISObjectTypeEnum.PRICELIST;
				ctrl.KeyType2 = ISObjectTypeEnum.CURRENCY;
				ctrl.TwoKeysMode = true;

				SchemaSetuperItem sett = node.PatternNode.Tag as SchemaSetuperItem;

				if (!string.IsNullOrEmpty(sett.Keys))
				{
					JSKeys jskeys = new JSKeys(sett.Keys);
					if (jskeys.Count >= 1)
					{
						List<string> vals = jskeys[0].Values;
						// The first group goes to price lists only if it is named PRICELIST
						// (case-insensitive); otherwise it is taken as the currency group.
						if (jskeys[0].Name.ToUpper() == "PRICELIST")
						{
							ctrl.InvertSelectedItems1 = jskeys[0].Not;
							ctrl.SelectedItems1 = vals;
						}
						else
						{
							ctrl.InvertSelectedItems2 = jskeys[0].Not;
							ctrl.SelectedItems2 = vals;
						}

						// A second group is always treated as currencies, replacing whatever the
						// first group may have put there.
						if (jskeys.Count > 1)
						{
							ctrl.InvertSelectedItems2 = jskeys[1].Not;
							ctrl.SelectedItems2 = jskeys[1].Values;
						}
					}
				}

				JSKeysMode keysMode = StaticFunctions.ConvertTo(sett.KeysMode, JSKeysMode.LeaveOthers);
				EnumCollImportMode collectionImportMode = StaticFunctions.ConvertTo(sett.CollectionImportMode, EnumCollImportMode.DEFAULT);

				ctrl.OldSubitemsMode = getOldSubitemsMode(keysMode, collectionImportMode);
				ctrl.ImportType = getImportSubitemsType(collectionImportMode);

				return ctrl;
			}

			return null;
		}

		/// <summary>
		/// Maps the stored pair to the editor's old-subitems option: DEFAULT with LeaveOthers gives
		/// LEAVEANOTHERKEYS, DEFAULT with RemoveOthers gives REMOVEALL, and every other combination
		/// gives LEAVEALL.
		/// </summary>
		private OldSubitemsModeEnum getOldSubitemsMode(JSKeysMode keysMode, EnumCollImportMode collectionImportMode)
		{
			switch (collectionImportMode)
			{
				case EnumCollImportMode.DEFAULT:
					{
						if (keysMode == JSKeysMode.LeaveOthers)
							return OldSubitemsModeEnum.LEAVEANOTHERKEYS;
						else if (keysMode == JSKeysMode.RemoveOthers)
							return OldSubitemsModeEnum.REMOVEALL;
						// A DEFAULT mode with any other keys mode falls through to LEAVEALL.
						break;
					}
				case EnumCollImportMode.ADDONLY:
				case EnumCollImportMode.UPDATEONLY:
				case EnumCollImportMode.LEAVEALL:
					{
						return OldSubitemsModeEnum.LEAVEALL;
					}
			}

			return OldSubitemsModeEnum.LEAVEALL;
		}


		/// <summary>
		/// DEFAULT and LEAVEALL both show as add-or-update; they differ only in the old-subitems
		/// option.
		/// </summary>
		private ImportTypeEnum getImportSubitemsType(EnumCollImportMode collImportMode)
		{
			switch (collImportMode)
			{
				case EnumCollImportMode.DEFAULT:
					return ImportTypeEnum.ADDORUPDATE;
				case EnumCollImportMode.LEAVEALL:
					return ImportTypeEnum.ADDORUPDATE;
				case EnumCollImportMode.ADDONLY:
					return ImportTypeEnum.ADDONLY;
				case EnumCollImportMode.UPDATEONLY:
					return ImportTypeEnum.UPDATEONLY;
				default:
					return ImportTypeEnum.ADDORUPDATE;
			}
		}

		/// <summary>
		/// Inverse of getOldSubitemsMode and getImportSubitemsType. Add-or-update with REMOVEALL
		/// or LEAVEANOTHERKEYS stores DEFAULT, any other old mode stores LEAVEALL.
		/// RemoveOthers is set for REMOVEALL whatever the import type.
		/// </summary>
		private void ConvertOldSubitemsMode(
			ImportTypeEnum importType,
			OldSubitemsModeEnum oldSubitemsMode,
			out JSKeysMode keysMode,
			out EnumCollImportMode collImportMode)
		{
			// Example: ADDONLY with REMOVEALL stores ADDONLY and RemoveOthers, which
			// getOldSubitemsMode reads back as LEAVEALL, since it checks keys mode only under
			// DEFAULT.
			keysMode = JSKeysMode.LeaveOthers;
			collImportMode = EnumCollImportMode.DEFAULT;

			switch (importType)
			{
				case ImportTypeEnum.ADDORUPDATE:
					if (oldSubitemsMode == OldSubitemsModeEnum.REMOVEALL || oldSubitemsMode == OldSubitemsModeEnum.LEAVEANOTHERKEYS)
						collImportMode = EnumCollImportMode.DEFAULT;
					else
						collImportMode = EnumCollImportMode.LEAVEALL;
					break;
				case ImportTypeEnum.ADDONLY:
					collImportMode = EnumCollImportMode.ADDONLY;
					break;
				case ImportTypeEnum.UPDATEONLY:
					collImportMode = EnumCollImportMode.UPDATEONLY;
					break;
			}

			if (oldSubitemsMode == OldSubitemsModeEnum.REMOVEALL)
			{
				keysMode = JSKeysMode.RemoveOthers;
			}

		}

		private void pkHoverButton1_Click(object sender, EventArgs e)
		{
			setCollapsedDetail(!_collapsedDetail);
		}

		/// <summary>
		/// The value true collapses the panel. Rows are stacked from the top, and the panel height
		/// is the final top, but never less than 24.
		/// </summary>
		private void setCollapsedDetail(bool value)
		{
			btnShowDetail.Visible = true;

			if (value)
				this.btnShowDetail.Image = Resources.arrow_down_8x8;
			else
				this.btnShowDetail.Image = Resources.arrow_up_8x8;

			const int minHeight = 24;

			bool extended = !value;

			//ekstra podrobne info

			int top = this.lblCaptionFriendlyName.Top;

			this.lblCaptionFriendlyName.Visible = extended;
			this.lFriendlyName.Visible = extended;

			// With the panel expanded, the friendly-name row sits at the top and the next row
			// starts below it (a 13-pixel label gives top 16); when collapsed, the next row takes
			// the friendly-name row's own top.
			if (extended)
			{
				top = this.lblCaptionFriendlyName.Height + 3;
			}

			lblCaptionXmlTag.Top = top;
			lXmlTag.Top = top;

			pbHelp.Top = top;

			// With 13-pixel labels and a 22-pixel button, the expanded layout gives rows at 16 and
			// 32, the button at 29, description at 54 and height 83; the collapsed layout gives 3,
			// 19, button 16 and height 41.
			top += lblCaptionXmlTag.Height + 3;
			lblCaptionSetting.Top = top;
			lSetting.Top = top;
			// The button sits 3 pixels above its row so it lines up with the taller button.
			btnSubcollSetting.Top = top - 3;

			top += btnSubcollSetting.Height;

			// descr
			bool collapsed = !value;
			// The local named collapsed holds !value, so the description row is laid out and shown
			// only when the panel is expanded.
			if (collapsed)
			{
				lblCaptionDescription.Top = top;
				lDescription.Top = top;
				top += 2 * lblCaptionDescription.Height + 3;
			}
			// While collapsed the description label is hidden, so the help icon, whose tooltip
			// carries the description, is shown instead, provided there is text.
			pbHelp.Visible = value && !string.IsNullOrEmpty(this.lDescription.Text.Trim());

			lblCaptionDescription.Visible = collapsed;
			lDescription.Visible = collapsed;

			panelDetail.Height = Math.Max(minHeight, top);

			_collapsedDetail = value;
		}

		private void pbHelp_Click(object sender, EventArgs e)
		{
		}

		private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			DropDownTreeNode ddNode = e.Node as DropDownTreeNode;
			if (ddNode != null)
			{
				SchemaSetuperItem setter = ddNode.PatternNode.Tag as SchemaSetuperItem;

				this.lXmlTag.Text = setter.Name;
				this.lFriendlyName.Text = ddNode.Text;

				string desr = setter.TreeDescription;
				// Nodes whose path is not among the XML's existing paths get a not-found note
				// added after their description, separated by a space.
				if (ddNode.PatternNode.IsMissing)
				{
					if (!string.IsNullOrEmpty(desr))
					{
						desr += " ";
					}
					desr += "V XML nenalezen";
				}

				this.lDescription.Text = desr;

				// The help icon follows the end of the XML tag text, 10 pixels to the right.
				this.pbHelp.Left = this.lXmlTag.Right + 10;
				this.pbHelp.Visible = this._collapsedDetail && !string.IsNullOrEmpty(desr);

				this.mkToolTip1.SetToolTip(this.pbHelp, desr);

				UpdateNodeStateDescription(ddNode);
			}
		}

		/// <summary>
		/// Builds the setting line for a node, sets it and its tooltip, and shows the change button
		/// only for nodes with conditions; it also returns the text.
		/// </summary>
		private string UpdateNodeStateDescription(DropDownTreeNode node)
		{
			SchemaSetuperItem setter = node.PatternNode.Tag as SchemaSetuperItem;

			// stav

			string item = setter.DisplayValue;

			// A value the user chose in the tree (SetValue) overrides the setter's stored
			// DisplayValue when it holds an item.
			if (node.PatternNode.SetValue != null && node.PatternNode.SetValue is ImportSchemaSetuperUIHelper.ItemObject)
			{
				ImportSchemaSetuperUIHelper.ItemObject it = node.PatternNode.SetValue as ImportSchemaSetuperUIHelper.ItemObject;
				if (it.Item != null)
					item = it.Item.ToString();
			}

			string str = getText("SetuperItem.Mode." + item);

			// Nodes set to None show only the mode text, without any subcollection detail.
			if (item != "None" && node.PatternNode.Conditions != null)
			{
				if (!string.IsNullOrEmpty(str))
					str += ", ";

				str += getSubcollectionSettingDescription(node.PatternNode.Conditions, setter);
				this.btnSubcollSetting.Visible = true;
			}
			else
				this.btnSubcollSetting.Visible = false;

			this.lSetting.Text = str;
			this.mkToolTip1.SetToolTip(lSetting, str);

			return str;
		}

		private string getSubcollectionSettingDescription(IConditions conditions, SchemaSetuperItem setuperItem)
		{
			// A disabled item is described as not imported, whatever its keys and modes.
			if (setuperItem.IsDisabled)
				return "Neimportovat";
			else if (conditions is CollectionImportModeCondition)
			{
				CollectionImportModeCondition cond = conditions as CollectionImportModeCondition;

				return getSubcollectionSettingDescription(cond, setuperItem);
			}
			else if (conditions is PricesImportModeCondition)
			{
				return getSubcollectionSettingDescription(conditions as PricesImportModeCondition, setuperItem);
			}
			return string.Empty;
		}

		private string getSubcollectionSettingDescription(
			CollectionImportModeCondition collCondition,
			SchemaSetuperItem setuperItem)
		{
			bool invert = false;
			var keyValues = new List<string>();

			// The first key group's values are external IDs; each is resolved to a code or name of
			// the condition's key type for display.
			if (!string.IsNullOrEmpty(setuperItem.Keys))
			{
				JSKeys jskeys = new JSKeys(setuperItem.Keys);
				if (jskeys.Count > 0)
				{
					var core = InstanceInfo.Infrastructure.BusinessCore;
					List<string> keyVals = jskeys[0].Values;
					invert = jskeys[0].Not;

					var isType = core.GetISObjectType((int)collCondition.KeyType);
					keyValues = keyVals.ConvertAll(uid => getISObjectCodeOrName(core, isType, uid));
				}
			}

			JSKeysMode keysMode = StaticFunctions.ConvertTo(setuperItem.KeysMode, JSKeysMode.LeaveOthers);
			EnumCollImportMode collectionImportMode = StaticFunctions.ConvertTo(setuperItem.CollectionImportMode, EnumCollImportMode.DEFAULT);

			OldSubitemsModeEnum oldSubitemsMode = getOldSubitemsMode(keysMode, collectionImportMode);

			var sb = new System.Text.StringBuilder();

			string importStr = getText("SubcollImportType." + collectionImportMode.ToString());
			sb.Append(importStr);
			if (sb.Length > 0)
				sb.Append(", ");

			if (keyValues.Count > 0)
			{
				if (!invert)
				{
					string limStr = "jen ";
					// At most three names are listed; for example five selected keys A to E show
					// as A, B, C followed by ",...". An inverted selection shows only a generic
					// restriction text, and no keys show a no-restriction text.
					if (keyValues.Count <= 3)
						limStr += string.Join(", ", keyValues);
					else
						limStr += string.Join(", ", keyValues.Take(3)) + ",...";

					sb.Append(limStr);
				}
				else
				{
					sb.Append("s omezením");
				}
			}
			else
				sb.Append("bez omezení");

			sb.Append(", ");

			string oldSubStr = getText("SubcollOldSubitemsMode." + oldSubitemsMode.ToString());
			sb.Append(oldSubStr);

			return sb.ToString();
		}

		private string getSubcollectionSettingDescription(
			PricesImportModeCondition collCondition,
			SchemaSetuperItem setuperItem)
		{
			bool invertPriceLists = false;
			bool invertCurrencies = false;
			var plKeyValues = new List<string>();
			var currKeyValues = new List<string>();

			if (!string.IsNullOrEmpty(setuperItem.Keys))
			{
				JSKeys jskeys = new JSKeys(setuperItem.Keys);
				if (jskeys.Count > 0)
				{
					var core = InstanceInfo.Infrastructure.BusinessCore;
					List<string> keyVals = jskeys[0].Values;
					List<string> priceListKeys = null;
					List<string> currencyKeys = null;

					// The first group is sorted by name in the same way as in
					// getPopupConditionsControl, and a second group always overrides the
					// currencies.
					if (jskeys[0].Name.ToUpper() == "PRICELIST")
					{
						invertPriceLists = jskeys[0].Not;
						priceListKeys = keyVals;
					}
					else
					{
						invertCurrencies = jskeys[0].Not;
						currencyKeys = keyVals;
					}

					if (jskeys.Count > 1)
					{
						invertCurrencies = jskeys[1].Not;
						currencyKeys = jskeys[1].Values;
					}

					// The PRICELIST type is looked up first; it is replaced by CURRENCY only when
					// currency keys need resolving, after the price-list names are done.
					var isType = core.GetISObjectType((int)ISObjectTypeEnum.PRICELIST);

					if (priceListKeys != null && priceListKeys.Count > 0)
						plKeyValues = priceListKeys.ConvertAll(uid => getISObjectCodeOrName(core, isType, uid));

					if (currencyKeys != null && currencyKeys.Count > 0)
					{
						isType = core.GetISObjectType((int)ISObjectTypeEnum.CURRENCY);
						currKeyValues = currencyKeys.ConvertAll(uid => getISObjectCodeOrName(core, isType, uid));
					}
				}
			}

			JSKeysMode keysMode = StaticFunctions.ConvertTo(setuperItem.KeysMode, JSKeysMode.LeaveOthers);
			EnumCollImportMode collectionImportMode = StaticFunctions.ConvertTo(setuperItem.CollectionImportMode, EnumCollImportMode.DEFAULT);

			OldSubitemsModeEnum oldSubitemsMode = getOldSubitemsMode(keysMode, collectionImportMode);

			var sb = new System.Text.StringBuilder();

			string importStr = getText("SubcollImportType." + collectionImportMode.ToString());
			sb.Append(importStr);
			if (sb.Length > 0)
				sb.Append(", ");

			if (plKeyValues.Count > 0)
			{
				string limPLStr = string.Empty;

				if (!invertPriceLists)
				{
					limPLStr = "jen ";
					// Price lists are cut after two names and currencies after three, to keep the
					// line short; both follow the same all, restricted or listed pattern.
					if (plKeyValues.Count <= 2)
						limPLStr += string.Join(", ", plKeyValues);
					else
						limPLStr += string.Join(", ", plKeyValues.Take(2)) + ",...";

					sb.Append(limPLStr);
				}
				else
					sb.Append("s omezením ceníků");

			}
			else
				sb.Append("všechny ceníky");

			sb.Append(", ");


			if (currKeyValues.Count > 0)
			{
				if (!invertCurrencies)
				{
					string limStr = "jen ";
					if (currKeyValues.Count <= 3)
						limStr += string.Join(", ", currKeyValues);
					else
						limStr += string.Join(", ", currKeyValues.Take(3)) + ",...";

					sb.Append(limStr);
				}
				else
				{
					sb.Append("s omezením měn");
				}
			}
			else
				sb.Append("všechny měny");

			sb.Append(", ");

			string oldSubStr = getText("SubcollOldSubitemsMode." + oldSubitemsMode.ToString());
			sb.Append(oldSubStr);

			return sb.ToString();
		}

		/// <summary>
		/// Localized text from the ExchangesTable section; the keys are built from enum names, so
		/// renaming an enum member changes which text is found.
		/// </summary>
		string getText(string key)
		{
			return InstanceInfo.Infrastructure.LanguageManager.GetString(this, "ExchangesTable", key);
		}

		/// <summary>
		/// Prefers the object's Code and falls back to Name when Code is empty or not a string.
		/// </summary>
		string getISObjectCodeOrName(BusinessCore core, ISObjectType isType, string uid)
		{
			ISObjectBase isObj = core.GetISObjectByExternalID(isType, uid);

			string code = isObj.GetValue("Code") as string;
			if (!string.IsNullOrEmpty(code))
				return code;

			return isObj.GetValue("Name") as string;
		}

		private void pbHelp_MouseHover(object sender, EventArgs e)
		{
		}

		private void btnSubcollSetting_Click(object sender, EventArgs e)
		{
			// Reopens the editor for the selected node below the setting label, positioned
			// relative to the detail panel rather than the tree.
			if (this.treeView.SelectedNode is DropDownTreeNode)
			{
				DropDownTreeNode node = this.treeView.SelectedNode as DropDownTreeNode;
				if (node.PatternNode.Conditions != null)
					showConditionsSetting(node, new Point(lSetting.Left, lSetting.Bottom), panelDetail);
			}
		}

		private void treeView_ValueChanged(object sender, ValueChangedEventArgs e)
		{
			UpdateNodeStateDescription(e.DropDownTreeNode);
		}

		/// <summary>
		/// Clicking the setting text works like the change button.
		/// </summary>
		private void lSetting_Click(object sender, EventArgs e)
		{
			btnSubcollSetting_Click(sender, e);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.treeView = new Quaretix.InShop.Designer.GUI.Components.DropDownTreeView();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panelDetail = new System.Windows.Forms.Panel();
			this.btnSubcollSetting = new System.Windows.Forms.Button();
			this.pbHelp = new System.Windows.Forms.PictureBox();
			this.btnShowDetail = new Quaretix.InShop.Designer.GUI.Components.PKHoverButton();
			this.lFriendlyName = new System.Windows.Forms.Label();
			this.lblCaptionFriendlyName = new System.Windows.Forms.Label();
			this.lDescription = new System.Windows.Forms.Label();
			this.lblCaptionDescription = new System.Windows.Forms.Label();
			this.lblCaptionSetting = new System.Windows.Forms.Label();
			this.lSetting = new System.Windows.Forms.Label();
			this.lblCaptionXmlTag = new System.Windows.Forms.Label();
			this.lXmlTag = new System.Windows.Forms.Label();
			this.mkToolTip1 = new Quaretix.InShop.Designer.GUI.Components.MKToolTip();
			this.panel1.SuspendLayout();
			this.panelDetail.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbHelp)).BeginInit();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.BackColor = System.Drawing.Color.Transparent;
			this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblTitle.Location = new System.Drawing.Point(12, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(239, 18);
			this.lblTitle.TabIndex = 34;
			this.lblTitle.Text = "Detaily importovaných položek";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// treeView
			// 
			this.treeView.ComboWidth = 150;
			this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
			this.treeView.ImmediateDropdown = false;
			this.treeView.Location = new System.Drawing.Point(0, 0);
			this.treeView.MinConditionsX = 250;
			this.treeView.Name = "treeView";
			this.treeView.ReadOnly = false;
			this.treeView.Size = new System.Drawing.Size(453, 233);
			this.treeView.SupportConditions = true;
			this.treeView.TabIndex = 35;
			this.treeView.ValueChanged += new System.EventHandler<Quaretix.InShop.Designer.GUI.Components.ValueChangedEventArgs>(this.treeView_ValueChanged);
			this.treeView.ConditionsDroppedDown += new System.EventHandler<Quaretix.InShop.Designer.GUI.Components.TreeNodeDropDownEventArgs>(this.treeView_ConditionsDroppedDown);
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
									| System.Windows.Forms.AnchorStyles.Left)
									| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.Controls.Add(this.treeView);
			this.panel1.Controls.Add(this.panelDetail);
			this.panel1.Location = new System.Drawing.Point(13, 19);
			this.panel1.Margin = new System.Windows.Forms.Padding(2);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(453, 343);
			this.panel1.TabIndex = 37;
			// 
			// panelDetail
			// 
			this.panelDetail.Controls.Add(this.btnSubcollSetting);
			this.panelDetail.Controls.Add(this.pbHelp);
			this.panelDetail.Controls.Add(this.btnShowDetail);
			this.panelDetail.Controls.Add(this.lFriendlyName);
			this.panelDetail.Controls.Add(this.lblCaptionFriendlyName);
			this.panelDetail.Controls.Add(this.lDescription);
			this.panelDetail.Controls.Add(this.lblCaptionDescription);
			this.panelDetail.Controls.Add(this.lblCaptionSetting);
			this.panelDetail.Controls.Add(this.lSetting);
			this.panelDetail.Controls.Add(this.lblCaptionXmlTag);
			this.panelDetail.Controls.Add(this.lXmlTag);
			this.panelDetail.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelDetail.Location = new System.Drawing.Point(0, 233);
			this.panelDetail.Name = "panelDetail";
			this.panelDetail.Size = new System.Drawing.Size(453, 110);
			this.panelDetail.TabIndex = 37;
			// 
			// btnSubcollSetting
			// 
			this.btnSubcollSetting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSubcollSetting.Location = new System.Drawing.Point(386, 40);
			this.btnSubcollSetting.Margin = new System.Windows.Forms.Padding(2);
			this.btnSubcollSetting.Name = "btnSubcollSetting";
			this.btnSubcollSetting.Size = new System.Drawing.Size(67, 22);
			this.btnSubcollSetting.TabIndex = 12;
			this.btnSubcollSetting.Text = "Změnit...";
			this.btnSubcollSetting.UseVisualStyleBackColor = true;
			this.btnSubcollSetting.Visible = false;
			this.btnSubcollSetting.Click += new System.EventHandler(this.btnSubcollSetting_Click);
			// 
			// pbHelp
			// 
			this.pbHelp.BackgroundImage = Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.Info;
			this.pbHelp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pbHelp.Location = new System.Drawing.Point(277, 3);
			this.pbHelp.Margin = new System.Windows.Forms.Padding(2);
			this.pbHelp.Name = "pbHelp";
			this.pbHelp.Size = new System.Drawing.Size(17, 18);
			this.pbHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pbHelp.TabIndex = 11;
			this.pbHelp.TabStop = false;
			this.pbHelp.Visible = false;
			this.pbHelp.Click += new System.EventHandler(this.pbHelp_Click);
			this.pbHelp.MouseHover += new System.EventHandler(this.pbHelp_MouseHover);
			// 
			// btnShowDetail
			// 
			this.btnShowDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnShowDetail.Image = global::Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.arrow_up_8x8;
			this.btnShowDetail.Location = new System.Drawing.Point(434, 0);
			this.btnShowDetail.Margin = new System.Windows.Forms.Padding(2);
			this.btnShowDetail.Name = "btnShowDetail";
			this.btnShowDetail.Size = new System.Drawing.Size(19, 15);
			this.btnShowDetail.TabIndex = 10;
			this.btnShowDetail.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnShowDetail.Click += new System.EventHandler(this.pkHoverButton1_Click);
			// 
			// lFriendlyName
			// 
			this.lFriendlyName.AutoSize = true;
			this.lFriendlyName.Location = new System.Drawing.Point(97, 3);
			this.lFriendlyName.Name = "lFriendlyName";
			this.lFriendlyName.Size = new System.Drawing.Size(67, 13);
			this.lFriendlyName.TabIndex = 9;
			this.lFriendlyName.Text = "                    ";
			// 
			// lblCaptionFriendlyName
			// 
			this.lblCaptionFriendlyName.AutoSize = true;
			this.lblCaptionFriendlyName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblCaptionFriendlyName.Location = new System.Drawing.Point(0, 3);
			this.lblCaptionFriendlyName.Name = "lblCaptionFriendlyName";
			this.lblCaptionFriendlyName.Size = new System.Drawing.Size(36, 13);
			this.lblCaptionFriendlyName.TabIndex = 8;
			this.lblCaptionFriendlyName.Text = "Pole:";
			// 
			// lDescription
			// 
			this.lDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
									| System.Windows.Forms.AnchorStyles.Left)
									| System.Windows.Forms.AnchorStyles.Right)));
			this.lDescription.Location = new System.Drawing.Point(92, 64);
			this.lDescription.Name = "lDescription";
			this.lDescription.Size = new System.Drawing.Size(361, 46);
			this.lDescription.TabIndex = 0;
			this.lDescription.Text = "              ";
			// 
			// lblCaptionDescription
			// 
			this.lblCaptionDescription.AutoSize = true;
			this.lblCaptionDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblCaptionDescription.Location = new System.Drawing.Point(0, 64);
			this.lblCaptionDescription.Name = "lblCaptionDescription";
			this.lblCaptionDescription.Size = new System.Drawing.Size(42, 13);
			this.lblCaptionDescription.TabIndex = 7;
			this.lblCaptionDescription.Text = "Popis:";
			this.lblCaptionDescription.Visible = false;
			// 
			// lblCaptionSetting
			// 
			this.lblCaptionSetting.AutoSize = true;
			this.lblCaptionSetting.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblCaptionSetting.Location = new System.Drawing.Point(1, 44);
			this.lblCaptionSetting.Name = "lblCaptionSetting";
			this.lblCaptionSetting.Size = new System.Drawing.Size(70, 13);
			this.lblCaptionSetting.TabIndex = 7;
			this.lblCaptionSetting.Text = "Nastavení:";
			// 
			// lSetting
			// 
			this.lSetting.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
									| System.Windows.Forms.AnchorStyles.Right)));
			this.lSetting.AutoEllipsis = true;
			this.lSetting.Location = new System.Drawing.Point(97, 44);
			this.lSetting.Name = "lSetting";
			this.lSetting.Size = new System.Drawing.Size(284, 13);
			this.lSetting.TabIndex = 5;
			this.lSetting.Text = "        —             ";
			this.lSetting.Click += new System.EventHandler(this.lSetting_Click);
			// 
			// lblCaptionXmlTag
			// 
			this.lblCaptionXmlTag.AutoSize = true;
			this.lblCaptionXmlTag.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblCaptionXmlTag.Location = new System.Drawing.Point(0, 25);
			this.lblCaptionXmlTag.Name = "lblCaptionXmlTag";
			this.lblCaptionXmlTag.Size = new System.Drawing.Size(94, 13);
			this.lblCaptionXmlTag.TabIndex = 7;
			this.lblCaptionXmlTag.Text = "Značka v XML:";
			// 
			// lXmlTag
			// 
			this.lXmlTag.AutoSize = true;
			this.lXmlTag.Location = new System.Drawing.Point(97, 25);
			this.lXmlTag.Name = "lXmlTag";
			this.lXmlTag.Size = new System.Drawing.Size(70, 13);
			this.lXmlTag.TabIndex = 5;
			this.lXmlTag.Text = "                     ";
			// 
			// mkToolTip1
			// 
			this.mkToolTip1.AdjustSize = false;
			this.mkToolTip1.Image = null;
			this.mkToolTip1.OwnerDraw = true;
			this.mkToolTip1.TitleColor = System.Drawing.Color.Empty;
			this.mkToolTip1.TitleFontSize = 0F;
			// 
			// ImportCatalogPage4
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.lblTitle);
			this.Margin = new System.Windows.Forms.Padding(2);
			this.Name = "ImportCatalogPage4";
			this.Size = new System.Drawing.Size(478, 363);
			this.panel1.ResumeLayout(false);
			this.panelDetail.ResumeLayout(false);
			this.panelDetail.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbHelp)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private System.Windows.Forms.Label lblTitle;
		private DropDownTreeView treeView;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panelDetail;
		private System.Windows.Forms.Label lFriendlyName;
		private System.Windows.Forms.Label lblCaptionFriendlyName;
		private System.Windows.Forms.Label lDescription;
		private System.Windows.Forms.Label lblCaptionXmlTag;
		private System.Windows.Forms.Label lXmlTag;
		private Quaretix.InShop.Designer.GUI.Components.PKHoverButton btnShowDetail;
		private MKToolTip mkToolTip1;
		private System.Windows.Forms.PictureBox pbHelp;
		private System.Windows.Forms.Label lblCaptionDescription;
		private System.Windows.Forms.Button btnSubcollSetting;
		private System.Windows.Forms.Label lblCaptionSetting;
		private System.Windows.Forms.Label lSetting;
	}
}
