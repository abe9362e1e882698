/*
 * Shows the products of one catalogue level in a paged, sortable grid and lets the user edit them
 * in bulk: prices, quantity prices, parameters, coupled products, loyalty flags, level membership
 * and deletion together with the product's stored files. Setting SourceLevel starts a load. Each
 * PrepareData first clears the collection's earlier SQL conditions. It then applies the
 * first-letter, flag, discount, unprepared, changed, unsorted, price-list-count and fast filters
 * from the private fields, and wraps the result in a SortedCollection. Every filter has a main and
 * a temporary field, and a non-empty temporary value wins. PrepareGUI must run before PrepareData,
 * because PrepareData enables and disables menu items that PrepareGUI creates.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Diagnostics;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.SQLFS;
using Quaretix.InShop.Designer.DesignerGlobalConstants;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.WaitForm;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Modules.PriceModule;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Components.FilteringControls;
using Quaretix.InShop.UserFilters;
using Collection = Quaretix.InShop.Modules.InShopCollection;
using Filter = Quaretix.InShop.UserFilters.Filter;
using SelectCondition = Quaretix.InShop.UserFilters.SelectCondition;
using EnumSearchOperator = Quaretix.InShop.UserFilters.EnumSearchOperator;
using Constraint = Quaretix.InShop.UserFilters.Constraint;
using StringUtils = Quaretix.InShop.Misc.General.StringUtils;
using Quaretix.InShop.Designer.Modules.PropertiesSettings;
using Quaretix.InShop.Modules.Aukro;
using Quaretix.InShop.Designer.Modules.Properties;
using Quaretix.InShop.Misc.Xml;
using Quaretix.InShop.Utils;

namespace Quaretix.InShop.Designer.Modules {
	public class ProductsCodebook : BaseCodebook {

		/// <summary>
		/// Carries the product whose detail must be reloaded. ReloadObjectDetail fills it with an
		/// `as Product` cast, so the field is null when the changed object is not a Product.
		/// </summary>
		public class ProductEventArgs : EventArgs {
			public Product product;
			public ProductEventArgs(Product product) {
				this.product = product;
			}
		}

		/// <summary>
		/// Tells MassAssignParameterValue how to treat a parameter a product already has.
		/// ONLYWHENMISSING skips products whose parameter exists and is not empty. OVERWRITE
		/// replaces what is there. APPENDVALUE adds one more list value, and it never deletes a
		/// parameter when no value is given.
		/// </summary>
		public enum ParameterAssignMode {
			ONLYWHENMISSING = 0,
			OVERWRITE = 1,
			APPENDVALUE = 2,
		}

		/// <summary>
		/// Raised by ReloadObjectDetail so that a listening detail view can show the product again.
		/// </summary>
		public event EventHandler<ProductEventArgs> OnReloadDetailNeeded;
		/// <summary>
		/// Raised by ShowProductDetail with empty arguments. That happens after every selection
		/// change, after DataObjectChanged and near the end of each PrepareData.
		/// </summary>
		public event EventHandler OnGridSelectionChanged;
		#region variables

		#region constants

		/// <summary>
		/// Filled machine name first and user name second. The value stored under this key is the
		/// cell style string that LoadProductsSettings parses.
		/// </summary>
		private const string PRODUCTS_SETTINGS_COMPUTER_USER_KEY = "ProductsSettings_{0}_{1}";
		/// <summary>
		/// Filled user name first and machine name second, the reverse of the settings key above,
		/// so both keys must be built in their own order.
		/// </summary>
		private const string PRICE_SORTING_USER_PC = "PriceSorting_{0}_{1}";
		/// <summary>
		/// Instantiated through Activator.CreateInstance with sourceLevel as the only argument, so
		/// the type needs a public constructor that takes a Level.
		/// </summary>
		private Type CLIENT_USER_CONTROL_TYPE = typeof(ProductsCodebookEdit);

		#endregion

		/// <summary>
		/// Lets price columns be sorted while paging is off. LoadProductsSettings reads it from the
		/// per-user configuration, and IsCurrentSortEnabled and SortedColumnChanging check it.
		/// </summary>
		private bool priceSorting = true;
		/// <summary>
		/// Created lazily by whichever helper needs it first, then shared by picture previews and
		/// file deletion. The helpers call Clear or LoadFilesFromLevel on this same instance.
		/// </summary>
		private SQLFileSystem sqlFileSystem = null;
		private string productsSettings = string.Empty;
		private bool _settingsReadGranted = false;
		private bool _settingsChangeGranted = false;
		/// <summary>
		/// These three record-menu items are kept so that PrepareData can disable them at the ROOT
		/// level, where removing products from a level has no meaning.
		/// </summary>
		private ToolStripItem menu = null;
		private ToolStripItem menuAll = null;
		private ToolStripItem mDeleteFromDep = null;
		/// <summary>
		/// Primary keys of the products whose thumbnail or picture tooltip was set last. Setting
		/// one resets the other to 0, so moving between the two columns always sets the tooltip
		/// again.
		/// </summary>
		private int lastth = 0;
		private int lastpc = 0;
		private Level sourceLevel;
		private int langAttrsType = 0; //0 no langAttrs, 1 Is langAttrs, 2 isn't ""
		/// <summary>
		/// Primary key of the product whose image level ShowPicture last loaded into sqlFileSystem.
		/// Hovering the same product again reuses the loaded files instead of querying them again.
		/// </summary>
		private int LastImg = 0;
		/// <summary>
		/// Primary key of the first selected row, kept by GridSelectionChanged so that PrepareData
		/// can select that product again after a reload. 0 means nothing is remembered.
		/// </summary>
		private int LastSelectedItem = 0;
		private AVCategoryTreeView categoryTreeView;
		/// <summary>
		/// Each filter has a main value and a temporary value. The Apply methods use the temporary
		/// value whenever it is non-empty, and DoDeactivateTempFilters and DoDeactivateMainFilters
		/// clear the two groups separately.
		/// </summary>
		private string _flagFilter = string.Empty;
		private string _tempFlagFilter = string.Empty;
		private string _discountFilter = string.Empty;
		private string _tempDiscountFilter = string.Empty;
		private string _unpreparedFilter = string.Empty;
		private string _tempUnpreparedFilter = string.Empty;
		private string _selectedCharFilter = string.Empty;
		private bool _tempUnsortedFilter = false;
		/// <summary>
		/// Maps a grid column name to the style parsed from productsSettings. It stays null until a
		/// non-empty settings string is found, and the cell painting code then does nothing.
		/// </summary>
		private Dictionary<string, DataGridViewCellStyle> cellStyles;
		/// <summary>
		/// _backupFastFilter holds the fast filter that was active before SetTempSearchFilter
		/// replaced it, so that DoDeactivateTempFilters can put it back. _tempFastFilter marks that
		/// a temporary search is active.
		/// </summary>
		private FastFilter _backupFastFilter = null;
		private FastFilter _tempFastFilter = null;
		/// <summary>
		/// Starts at DateTime.MinValue so that the first price sort always regenerates the price
		/// ordering (see ApplySortingConstraint).
		/// </summary>
		private DateTime _lastPriceReordering = DateTime.MinValue;
		private AuctionProvider aukroProvider = null;
		private bool _lastOpenedCategoryLocked = false;
		/// <summary>
		/// Null means the filter is off. Only positive values are stored, by
		/// SetTempMaxPriceListsCountFilter.
		/// </summary>
		private int? _tempMaxUsedPriceListsCount = null;
		private Stopwatch _sw = new Stopwatch();
		private int _openingCounter = 0;
		/// <summary>
		/// Set by loadFirstChars and cleared when the level changes, so the first-letter list is
		/// fetched once per level.
		/// </summary>
		private bool _firstCharsLoaded = false;
		private IContainer components;
		#endregion

		#region properties
		public override string ModalWindowCaption {
			get {
				// The caption comes from the language manager, and it is an empty string when no
				// infrastructure is attached, for example while the control is being built.
				if(Infrastructure != null)
					return Infrastructure.LanguageManager.GetString(640);
				else
					return string.Empty;
			}
		}

		public AVCategoryTreeView CategoryTreeView {
			get { return categoryTreeView; }
			set { categoryTreeView = value; }
		}



		public Level SourceLevel {
			get { return sourceLevel; }
			set {
				// A new level is ignored when it is the same reference or has the same IDLevel.
				// For example, a freshly loaded Level object with the IDLevel of the current one
				// does not trigger a reload. Setting null clears sourceLevel but loads nothing.
				if(sourceLevel != value && !(sourceLevel != null && value != null && sourceLevel.IDLevel == value.IDLevel)) {
					_openingCounter = 0;
					_firstCharsLoaded = false;
					sourceLevel = value;
					if(value != null) {
						// DataRequested, ResetPage and loadFirstChars run between LockData and
						// UnlockData, and the finally block makes sure the data is unlocked again
						// even when one of them throws.
						LockData();
						try {
							DataRequested();
							ResetPage();
							loadFirstChars();
							// The level is remembered as the last opened category only when
							// LockLastOpenedCategory is not in force. A level of ROOT type or
							// higher is stored only while no value has been saved yet, and a lower
							// type is always stored.
							if(!_lastOpenedCategoryLocked && (value.Type < (int)EnumLevelType.ROOT || Infrastructure.FormPlacementManager.loadProperty(null, "Catalogue", "LastOpenedCategory") == null))
								Infrastructure.FormPlacementManager.saveProperty(null, "Catalogue", "LastOpenedCategory", value.IDLevel);
						} finally {
							UnlockData();
						}
						// Subclasses are notified only after the data is unlocked, and only for a
						// non-null level.
						SourceLevelChanged();
					}
				}
			}
		}
		protected virtual void SourceLevelChanged() { }

		public bool CheckBoxesInGridEnabled {
			get { return DataGrid.CheckBoxesEnabled; }
			set {
				// The grid checkboxes are forced off while the codebook is read-only, whatever
				// value is assigned. The property is listed in PropertiesForSaving, so the stored
				// value comes back through this setter.
				setCheckBoxesInGridEnabled(value && !ReadOnly);
			}
		}
		#endregion

		#region new methods

		public ProductsCodebook() {
			WriteDebug("creating ProductsCodebook");
			ExportFileName = "PRODUCT";
			ImportFileName = "PRODUCT";
			DragAndDropEnabled = true;
			DragName = "PRODUCT";
			FilterToolbarControl.OnLoadFirstChar += FilterToolbarControl_OnLoadFirstChar;

			ShowDetailClientArea = false;
			DataGrid.OnPaintCellBitmap += DataGrid_OnPaintCellBitmap;
			// Each name added here is a property that the base codebook stores and restores for
			// the user.
			PropertiesForSaving.Add("CheckBoxesInGridEnabled");
			PropertiesForSaving.Add("PagingMode");
			PropertiesForSaving.Add("PageSize");
			PropertiesForSaving.Add("MaxCountForAutoPaging");

			SupportsPaging = true;
			PagingMode = EnumPagingMode.OnPageDemand;
			// The list of columns that can be sorted on the server while paging is stored
			// upper-cased.
			PagingSortableColumns = ("ProductCatalogueNumber;CatalogueNumber;ProductName;Name;ManufacturerName;IsNew;New;Sale;Action;Preparing;Tip;DateAdd;AddedOn;DateCreated;ProductPrice;EndPrice;ManagerEndPrice;ProductPriceWithVat;EndPriceWithVat;ManagerEndPriceWithVat;Weight;PackingWeight;Guarantee;DeliveryTime;AmountInStore;UserText1;UserText2;UserText3;UserText4;UserText5;Text1;Text2;Text3;Text4;Text5").ToUpper().Split(';');

			// The settings are loaded at the end of the constructor, after the grid events are
			// attached. RefreshGrid loads them again later.
			LoadProductsSettings();
			HelpTopic = "katalog\\katalog.html";
			WriteDebug("ProductsCodebook created");
		}
		/// <summary>
		/// Builds one fast filter, an AND level with a single StartsWith condition on
		/// ProductCatalogueNumber. SetTempSearchFilter picks the filter that contains this
		/// constraint through isCatNumSearchFF.
		/// </summary>
		private List<FastFilter> createFastFilters() {
			List<FastFilter> lRes = new List<FastFilter>();

			Filter filter;
			FilterLevel level;
			SelectCondition cnd;

			filter = new Filter();
			level = new FilterLevel();
			level.LogicalOperator = EnumLogicalOperator.And;
			cnd = new SelectCondition();
			cnd.Constraint = new Constraint();
			cnd.Constraint.ConstraintName = "ProductCatalogueNumber";
			cnd.Constraint.DataType = typeof(string);
			cnd.SearchOperator = EnumSearchOperator.StartsWith;
			level.SelectConditions.Add(cnd);
			filter.Levels.Add(level);
			lRes.Add(new FastFilter(filter, "Kat. č. začíná"));
			return lRes;
		}
		#endregion

		public AuctionProvider AukroProvider {
			get { return aukroProvider; }
		}

		#region other methods
		/// <summary>
		/// Settings are read only when the infrastructure and SQLConfig exist. Any exception, such
		/// as a malformed entry or a duplicate column name, is logged and ends the method, so the
		/// price-sorting and first-letter values after it are then not read.
		/// </summary>
		private void LoadProductsSettings() {
			WriteDebug("Loading ProductsSettings");
			string section = string.Empty;
			string key = string.Empty;
			int i = 1;
			int j = 0;
			try {
				if(InstanceInfo.Infrastructure != null
					&& InstanceInfo.Infrastructure.SQLConfig != null) {
					section = string.Format("Modules.GUI.Codebooks.{0}", GetType().Name);
					key = string.Format(PRODUCTS_SETTINGS_COMPUTER_USER_KEY, Environment.MachineName, Environment.UserName);

					if(InstanceInfo.Infrastructure.SQLConfig.ValueExists(section, key))
						productsSettings = InstanceInfo.Infrastructure.SQLConfig.ReadString(section, key);

					// The string is a list of entries separated by ';' whose fields are separated
					// by '/'. Field 0 is the column name, field 2 the font, field 3 the fore color
					// and field 4 the back color, and field 1 is not read. An entry with fewer
					// than five fields throws. When the string is empty, cellStyles keeps what an
					// earlier call built.
					if(!string.IsNullOrEmpty(productsSettings)) {
						cellStyles = new Dictionary<string, DataGridViewCellStyle>();
						string[] pss = productsSettings.Split(';');
						for(i = 0; i < pss.Length; i++) {
							string[] pssAtrr = pss[i].Split('/');
							DataGridViewCellStyle newStyle = new DataGridViewCellStyle();
							newStyle.Font = MSHelper.Instance.ValueToFont(pssAtrr[2]);
							// The color is first looked up by name. If the text has exactly 8
							// characters and the name lookup gives ARGB 0, the text is read as hex
							// through ColorTranslator.FromHtml with a "#" added. For example,
							// "Red" is taken by name, and an 8-character hex string such as
							// "FF00FF00" goes through FromHtml.
							if(pssAtrr[3].Length > 0) {
								newStyle.ForeColor = Color.FromName(pssAtrr[3]);
								if(pssAtrr[3].Length == 8) {
									if(Color.FromName(pssAtrr[3]).ToArgb() == 0)
										newStyle.ForeColor = System.Drawing.ColorTranslator.FromHtml("#" + pssAtrr[3]);
								}
							}
							if(pssAtrr[4].Length > 0) {
								newStyle.BackColor = Color.FromName(pssAtrr[4]);
								if(pssAtrr[4].Length == 8) {
									if(Color.FromName(pssAtrr[4]).ToArgb() == 0)
										newStyle.BackColor = System.Drawing.ColorTranslator.FromHtml("#" + pssAtrr[4]);
								}
							}
							// Dictionary.Add throws on a second entry with the same column name,
							// which ends the parsing through the outer catch.
							cellStyles.Add(pssAtrr[0], newStyle);
						}
					}

					key = string.Format(PRICE_SORTING_USER_PC, Environment.UserName, Environment.MachineName);
					if(InstanceInfo.Infrastructure.SQLConfig.ValueExists(section, key)) {
						priceSorting = InstanceInfo.Infrastructure.SQLConfig.ReadBoolean(section, key);
					} else {
						InstanceInfo.Infrastructure.SQLConfig.WriteValue(section, key, true);
						InstanceInfo.Infrastructure.SQLConfig.ApplyChanges();
						priceSorting = false;
					}
					// The first-letter filter is stored once per module section, not per user.
					// OnFirstCharChanged writes it back.
					if(InstanceInfo.Infrastructure.SQLConfig.ValueExists(InstanceInfo.GetSQLConfigModuleSectionName(), "FirstCharForStore"))
						_selectedCharFilter = InstanceInfo.Infrastructure.SQLConfig.ReadString(InstanceInfo.GetSQLConfigModuleSectionName(), "FirstCharForStore");
				}
			} catch(Exception e) {
				ProtocolSender.Instance.LogException(e, InstanceInfo.Infrastructure, "section:" + section + ", key" + key + ", productsSettings" + productsSettings + ", i:" + i + ", j:" + j);
			}
			WriteDebug("Loaded ProductsSettings");
		}

		protected override void ShowSyncMenu() {
			base.ShowSyncMenu();
			// Adds a stock-update entry to the synchronisation drop-down. It calls the
			// "UploadStore" method of the "Exchange" module by name.
			ToolStripMenuItem tsmiUploadStore = new ToolStripMenuItem("Aktualizace stavu skladu");
			tsmiUploadStore.Click += new EventHandler(mItemUploadStore_Click);
			SyncDropDown.DropDownItems.Add(tsmiUploadStore);
		}

		protected override void ReloadObjectDetail(BaseBusinessObject obj) {
			if(OnReloadDetailNeeded != null)
				OnReloadDetailNeeded(this, new ProductEventArgs(obj as Product));
		}
		/// <summary> Converts the name of the column to the name of the properties for which we will sort </summary>
		/// <param name="colName"> Name of the column in the grid (as in the definition of the grid) </param>
		/// <returns> Returns an array of properties to sort by </returns>
		protected override string[] getConstraintNames(String colName) {
			// The grid column name is matched case-insensitively. For example, "EndPrice" becomes
			// "endprice" and gives ProductPriceManager. Both the plain and the manager price
			// columns map to the manager price constraint, "manufacturer" gives two constraints,
			// and any other name goes to the base class.
			switch(colName.ToString().ToLower()) {
				case "cataloguenumber": { return new string[] { "ProductCatalogueNumber" }; }
				case "name": { return new string[] { "ProductName" }; }
				case "endpricewithvat": { return new string[] { "ProductPriceWithVatManager" }; }
				case "managerendpricewithvat": { return new string[] { "ProductPriceWithVatManager" }; }
				case "endprice": { return new string[] { "ProductPriceManager" }; }
				case "managerendprice": { return new string[] { "ProductPriceManager" }; }
				case "addedon": { return new string[] { "DateAdded" }; }
				case "text1": { return new string[] { "UserText1" }; }
				case "text2": { return new string[] { "UserText2" }; }
				case "text3": { return new string[] { "UserText3" }; }
				case "text4": { return new string[] { "UserText4" }; }
				case "text5": { return new string[] { "UserText5" }; }
				case "manufacturer": { return new string[] { "ManufacturerID", "ManufacturerName" }; }
				default: { return base.getConstraintNames(colName); }
			}
		}
		protected override string[] getSortConstraintNames(string colName) {
			// Returns the sort keys for a grid column. Most columns add ProductCatalogueNumber and
			// IDProduct as tie-breakers after the main key, while the higher text, number and sign
			// columns add only IDProduct. Unlike getConstraintNames, an unknown column does not go
			// to the base class: it sorts by catalogue number and then ID.
			switch(colName.ToString().ToLower()) {
				case "testerror": { return new string[] { "AccountID" }; }
				case "cataloguenumber": { return new string[] { "ProductCatalogueNumber" }; }
				case "name": {
					return new string[] { "ProductName", "ProductCatalogueNumber", "IDProduct" };
				}
				case "endpricewithvat": { return new string[] { "ProductPriceWithVatManager", "ProductCatalogueNumber", "IDProduct" }; }
				case "managerendpricewithvat": { return new string[] { "ProductPriceWithVatManager", "ProductCatalogueNumber", "IDProduct" }; }
				case "endprice": { return new string[] { "ProductPriceManager", "ProductCatalogueNumber", "IDProduct" }; }
				case "managerendprice": { return new string[] { "ProductPriceManager", "ProductCatalogueNumber", "IDProduct" }; }
				case "addedon": { return new string[] { "DateAdded", "ProductCatalogueNumber", "IDProduct" }; }
				case "weight": { return new string[] { "Weight", "ProductCatalogueNumber", "IDProduct" }; }
				case "packingweight": { return new string[] { "PackingWeight", "ProductCatalogueNumber", "IDProduct" }; }
				case "new": { return new string[] { "IsNew", "ProductCatalogueNumber", "IDProduct" }; }
				case "action": { return new string[] { "Action", "ProductCatalogueNumber", "IDProduct" }; }
				case "sale": { return new string[] { "Sale", "ProductCatalogueNumber", "IDProduct" }; }
				case "tip": { return new string[] { "Tip", "ProductCatalogueNumber", "IDProduct" }; }
				case "preparing": { return new string[] { "Preparing", "ProductCatalogueNumber", "IDProduct" }; }
				case "hidden": { return new string[] { "ProductHidden", "ProductCatalogueNumber", "IDProduct" }; }
				case "pricehidden": { return new string[] { "PriceHidden", "ProductCatalogueNumber", "IDProduct" }; }
				case "mernajednotka":
				case "measurementunit": { return new string[] { "MeasurementUnit", "ProductCatalogueNumber", "IDProduct" }; }
				case "ean": { return new string[] { "EAN", "ProductCatalogueNumber", "IDProduct" }; }
				case "productno": { return new string[] { "Productno", "ProductCatalogueNumber", "IDProduct" }; }
				case "forbidden": { return new string[] { "Forbidden", "ProductCatalogueNumber", "IDProduct" }; }
				case "saleforbidden": { return new string[] { "ProductSaleForbidden", "ProductCatalogueNumber", "IDProduct" }; }
				case "xmlforbidden": { return new string[] { "XmlForbidden", "ProductCatalogueNumber", "IDProduct" }; }
				case "freeshipping": { return new string[] { "FreeShipping", "ProductCatalogueNumber", "IDProduct" }; }
				case "freeshippingfororder": { return new string[] { "FreeShippingForOrder", "ProductCatalogueNumber", "IDProduct" }; }
				case "manufacturer": { return new string[] { "ManufacturerName", "ProductCatalogueNumber", "IDProduct" }; }
				case "manufacturername": { return new string[] { "ManufacturerName", "ProductCatalogueNumber", "IDProduct" }; }

				case "text1": { return new string[] { "UserText1", "ProductCatalogueNumber", "IDProduct" }; }
				case "text2": { return new string[] { "UserText2", "ProductCatalogueNumber", "IDProduct" }; }
				case "text3": { return new string[] { "UserText3", "IDProduct" }; }
				case "text4": { return new string[] { "UserText4", "IDProduct" }; }
				case "text5": { return new string[] { "UserText5", "IDProduct" }; }
				case "text6": { return new string[] { "UserText6", "IDProduct" }; }
				case "text7": { return new string[] { "UserText7", "IDProduct" }; }
				case "text8": { return new string[] { "UserText8", "IDProduct" }; }
				case "text9": { return new string[] { "UserText9", "IDProduct" }; }
				case "text10": { return new string[] { "UserText10", "IDProduct" }; }
				case "number1": { return new string[] { "UserNumber1", "IDProduct" }; }
				case "number2": { return new string[] { "UserNumber2", "IDProduct" }; }
				case "number3": { return new string[] { "UserNumber3", "IDProduct" }; }
				case "number4": { return new string[] { "UserNumber4", "IDProduct" }; }
				case "number5": { return new string[] { "UserNumber5", "IDProduct" }; }
				case "sign1": { return new string[] { "UserSign1", "IDProduct" }; }
				case "sign2": { return new string[] { "UserSign2", "IDProduct" }; }
				case "sign3": { return new string[] { "UserSign3", "IDProduct" }; }
				case "sign4": { return new string[] { "UserSign4", "IDProduct" }; }
				case "sign5": { return new string[] { "UserSign5", "IDProduct" }; }
				case "sign6": { return new string[] { "UserSign6", "IDProduct" }; }
				case "sign7": { return new string[] { "UserSign7", "IDProduct" }; }
				case "sign8": { return new string[] { "UserSign8", "IDProduct" }; }
				case "sign9": { return new string[] { "UserSign9", "IDProduct" }; }
				case "sign10": { return new string[] { "UserSign10", "IDProduct" }; }

				default: { return new string[] { "ProductCatalogueNumber", "IDProduct" }; }
			}
		}

		protected override bool GridCanTakeFocus() {
			// The grid does not take focus while a label in the visible category tree is being
			// edited, so that the edit is not ended by the focus change.
			if(CategoryTreeView != null && CategoryTreeView.Visible &&
				CategoryTreeView.IsEditing)
				return false;
			return base.GridCanTakeFocus();
		}

		private void mItemUploadStore_Click(object sender, EventArgs e) {
			InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Exchange", "UploadStore");
		}
		private void DataGrid_OnPaintCellBitmap(object sender, PaintCellBitmapEventArgs e) {
			// Bitmap painting goes through the same per-column style lookup as normal cell
			// painting.
			DataGrid_CellPainting(sender, e.GridViewCellPaintingEventArgs);
		}
		/// <summary>
		/// Handles CellPainting event of the grid, is used for setting styles on level of cell (font, color)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DataGrid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e) {
			try {
				// Header cells, which have a negative ColumnIndex, are skipped. The style object
				// from the dictionary is assigned as it is, so every cell of a column shares one
				// style instance.
				if(cellStyles != null && DataGrid != null && e != null && e.ColumnIndex >= 0 && DataGrid.Columns[e.ColumnIndex].Name != null) {
					DataGridViewCellStyle newStyle = new DataGridViewCellStyle();
					if(cellStyles.TryGetValue(DataGrid.Columns[e.ColumnIndex].Name, out newStyle)) {
						DataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Style = newStyle;
					}
				}
			} catch(Exception ex) {
				if(e != null)
					ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure, "ColumnIndex: " + e.ColumnIndex + ", RowIndex: " + e.RowIndex + ", Value: " + e.Value);
				else
					ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
			}
		}
		public void FilterToolbarControl_OnViewSortedClick(object sender, EventArgs e) {
			try {
				// Away from ROOT, the first tree node is selected instead of reloading here,
				// because ApplyUnSortedFilter honours the unsorted view only at ROOT. At ROOT, the
				// page is reset and the data is prepared again.
				if(sourceLevel.Type != (int)EnumLevelType.ROOT) {
					if(categoryTreeView.Nodes.Count > 0)
						categoryTreeView.SelectedNode = categoryTreeView.Nodes[0];
				} else {
					ResetPage();
					PrepareData();
				}
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
			}
		}
		public void FilterToolbarControl_OnViewChangedClick(object sender, EventArgs e) {
			try {
				// The page is reset before the reload so that the filtered result starts from its
				// first page instead of keeping an offset that may not exist any more.
				ResetPage();
				PrepareData();
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
			}
		}
		public void FilterToolbarControl_OnViewUnpreparedClick(object sender, EventArgs e) {
			try {
				ResetPage();
				PrepareData();
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
			}
		}

		public void FilterToolbarControl_OnLoadFirstChar(object sender, EventArgs e) {
			try {
				// Puts the first letter remembered from the configuration back into the toolbar
				// when the bar asks for it.
				FilterToolbarControl.SelectedCharFilter = _selectedCharFilter;
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
			}
		}

		/// <summary>
		/// Converts the base price of each selected product from the dialog's source currency into
		/// its target currency. The price list is the product's end price list, or the profile's
		/// DefaultPriceListID when that is int.MinValue, or the list chosen in the dialog. Every
		/// product is saved, whether or not a price changed.
		/// </summary>
		public void FilterToolbarControl_OnCurrencyRateClick(object sender, EventArgs e) {
			try {
				Product product;
				Price basePrice, rateBasePrice;
				int priceListID = 0;
				double roundMask = 0;
				int roundType = 0;
				CurrencyRate frm = new CurrencyRate();
				WaitFormHelper wf = null;
				frm.Infrastructure = Infrastructure;

				if(frm.ShowDialog(ParentForm) == DialogResult.OK) {
					try {
						Cursor.Current = Cursors.WaitCursor;

						if(frm.RoundingEnabled) {
							var tmpB = Infrastructure.BusinessCore.PriceModule.PaymentSetting.FindValue("BASIC", "COMPONENTROUNDINGMASK");
							roundMask = tmpB != null ? (double)XmlFormatter.Parse(tmpB.ToString(), typeof(double)) : 0;
							// The rounding mask from the payment settings is replaced by the
							// target currency's own RoundProductPrice whenever that is set,
							// meaning it is not int.MinValue.
							if(frm.TargetCurrency.RoundProductPrice != int.MinValue)
								roundMask = frm.TargetCurrency.RoundProductPrice;
							tmpB = Infrastructure.BusinessCore.PriceModule.PaymentSetting.FindValue("BASIC", "COMPONENTROUNDINGTYPE");
							roundType = tmpB != null ? (int)tmpB : 0;
						}

						wf = new WaitFormHelper(Infrastructure, false);
						wf.SetInfoLabel(Infrastructure.LanguageManager.GetString(2151));
						wf.SetProgressBarMaxValue(DataGrid.SelectedRows.Count);
						wf.Show();

						for(int i = 0; i < DataGrid.SelectedRows.Count; i++) {
							DataGridViewRow row = DataGrid.SelectedRows[i];
							product = (Product)DataCollection[row.Index];
							product.PrepareForUpdate();
							if(!frm.SelectByPriceList) {
								priceListID = product.IDEndPriceList;
								if(priceListID == int.MinValue)
									priceListID = (int)Infrastructure.BusinessCore.ActiveProfile.GetValue("DefaultPriceListID");
							} else {
								priceListID = frm.SelectedPriceList;
							}
							basePrice = ((ProductPriceCollection)product.Prices).FindBasePrice(frm.SelectCurrencyID, priceListID);
							// int.MinValue marks a missing price side. A product is converted only
							// when its source base price has a net or a gross value.
							if(basePrice != null && (basePrice.Value != int.MinValue || basePrice.ValueWithVat != int.MinValue)) {
								rateBasePrice = ((ProductPriceCollection)product.Prices).FindBasePrice(frm.TargetCurrencyID, priceListID);
								// Prices are written unless the dialog protects existing target
								// prices. In that case they are written only when the target price
								// is missing or both of its sides are int.MinValue. A missing
								// target price is created in the list of the source price.
								if(!frm.NotOverWritePrices || (frm.NotOverWritePrices && (rateBasePrice == null || (rateBasePrice.Value == int.MinValue && rateBasePrice.ValueWithVat == int.MinValue)))) {
									if(rateBasePrice == null)
										rateBasePrice = product.AddNewPrice(frm.TargetCurrency, basePrice.PriceList);
									double rate = frm.Rate;
									// Unless ReverseRate is set, ExchangeCurrency receives the
									// reciprocal of the entered rate. For example, a rate of 25
									// gives 0.04, while a reversed rate of 25 is passed as 25.
									if(!frm.ReverseRate)
										rate = 1 / rate;
									if(basePrice.Value != int.MinValue) {
										rateBasePrice.Value = CalcPrice.ExchangeCurrency(basePrice.Value, rate);
										if(frm.RoundingEnabled)
											rateBasePrice.Value = CalcPrice.RoundValueEx(rateBasePrice.Value, (CalcPrice.EnumRoundType)roundType, roundMask);
									}
									if(basePrice.ValueWithVat != int.MinValue) {
										rateBasePrice.ValueWithVat = CalcPrice.ExchangeCurrency(basePrice.ValueWithVat, rate);
										if(frm.RoundingEnabled)
											rateBasePrice.ValueWithVat = CalcPrice.RoundValueEx(rateBasePrice.ValueWithVat, (CalcPrice.EnumRoundType)roundType, roundMask);
									}
								}
							}
							product.Save();
							wf.SetProgressBarValue(i);
						}
						// The completion dialog appears only when the loop finishes. If it throws,
						// the finally block still restores the cursor, refreshes the grid and
						// closes the wait form, and the outer catch logs the error.
						StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(2948), Infrastructure.LanguageManager.GetString(2954), MessageBoxButtons.OK);
					} finally {
						Cursor.Current = Cursors.Default;
						RefreshGrid();
						if(wf != null)
							wf.Dispose();
					}
				}
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex);
			}
		}
		/// <summary>
		/// Raises or lowers the base price of each selected product, found with the same price-list
		/// choice as the currency conversion. In percentage mode each set side becomes value * (1 +
		/// p * 0.01): 200 with p = 10 gives 220, and p = -10 gives 180. Otherwise the dialog's net
		/// and gross amounts are added to their sides. A side stays unchanged when it or the dialog
		/// value is int.MinValue.
		/// </summary>
		public void FilterToolbarControl_OnOverValuationClick(object sender, EventArgs e) {
			try {
				Product product;
				Price price;
				int priceListID = 0;
				int roundType = 0;
				double roundMask = 0;
				MassPriceReplace frm = new MassPriceReplace();
				WaitFormHelper wf = null;
				frm.Infrastructure = Infrastructure;

				if(frm.ShowDialog(ParentForm) == DialogResult.OK) {
					try {
						Cursor.Current = Cursors.WaitCursor;

						if(frm.RoundingEnabled) {
							object val = Infrastructure.BusinessCore.PriceModule.PaymentSetting.FindValue("BASIC", "COMPONENTROUNDINGMASK");
							// Unlike the currency conversion, the mask and type are parsed with
							// TryParse here. A value that cannot be parsed leaves 0, and so does
							// a missing setting.
							Double.TryParse(Convert.ToString(val), out roundMask);
							val = Infrastructure.BusinessCore.PriceModule.PaymentSetting.FindValue("BASIC", "COMPONENTROUNDINGTYPE");
							Int32.TryParse(Convert.ToString(val), out roundType);
						}

						wf = new WaitFormHelper(Infrastructure, false);
						wf.SetInfoLabel(Infrastructure.LanguageManager.GetString(2151));
						wf.SetProgressBarMaxValue(DataGrid.SelectedRows.Count);
						wf.Show();

						for(int i = 0; i < DataGrid.SelectedRows.Count; i++) {
							DataGridViewRow row = DataGrid.SelectedRows[i];
							product = (Product)DataCollection[row.Index];
							product.PrepareForUpdate();
							if(!frm.SelectByPriceList) {
								priceListID = product.IDEndPriceList;
								if(priceListID == int.MinValue)
									priceListID = (int)Infrastructure.BusinessCore.ActiveProfile.GetValue("DefaultPriceListID");
							} else {
								priceListID = frm.SelectedPriceList;
							}
							price = ((ProductPriceCollection)product.Prices).FindBasePrice(frm.SelectCurrencyID, priceListID);
							if(price != null && (price.Value != int.MinValue || price.ValueWithVat != int.MinValue)) {
								if(frm.ProcentualChanges) {
									if(frm.ProcentualValue != int.MinValue) {
										if(price.Value != int.MinValue) {
											price.Value = price.Value * (1 + frm.ProcentualValue * 0.01);
											if(frm.RoundingEnabled)
												price.Value = CalcPrice.RoundValueEx(price.Value, (CalcPrice.EnumRoundType)roundType, roundMask);
										}
										if(price.ValueWithVat != int.MinValue) {
											price.ValueWithVat = price.ValueWithVat * (1 + frm.ProcentualValue * 0.01);
											if(frm.RoundingEnabled)
												price.ValueWithVat = CalcPrice.RoundValueEx(price.ValueWithVat, (CalcPrice.EnumRoundType)roundType, roundMask);
										}
									}
								} else {
									if(frm.Value != int.MinValue)
										if(price.Value != int.MinValue) {
											price.Value = price.Value + frm.Value;
											if(frm.RoundingEnabled)
												price.Value = CalcPrice.RoundValueEx(price.Value, (CalcPrice.EnumRoundType)roundType, roundMask);
										}
									if(frm.ValueWithVat != int.MinValue)
										if(price.ValueWithVat != int.MinValue) {
											price.ValueWithVat = price.ValueWithVat + frm.ValueWithVat;
											if(frm.RoundingEnabled)
												price.ValueWithVat = CalcPrice.RoundValueEx(price.ValueWithVat, (CalcPrice.EnumRoundType)roundType, roundMask);
										}
								}
							}
							product.Save();
							wf.SetProgressBarValue(i);
						}
					} finally {
						Cursor.Current = Cursors.Default;
						RefreshGrid();
						if(wf != null)
							wf.Dispose();
					}
				}
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex);
			}
		}

		/// <summary>
		/// Adds a quantity price with the dialog's MinAmount to each selected product. It starts
		/// from a copy of the base price and applies the discount: in percentage mode value * (1 -
		/// p * 0.01), so 200 with p = 10 gives 180, and otherwise the dialog's amounts are
		/// subtracted. The new price goes to the product's end price list, or to the default price
		/// list.
		/// </summary>
		public void MassSetAmountPrice(object sender, EventArgs e) {
			try {
				if(ReadOnly) return;

				Product product;
				Price price;
				int priceListID = 0;
				int roundType = 0;
				double roundMask = 0;
				MassAmountPrice frm = new MassAmountPrice();
				WaitFormHelper wf = null;
				frm.Infrastructure = Infrastructure;

				if(frm.ShowDialog(ParentForm) == DialogResult.OK) {
					int success = 0;
					try {
						Cursor.Current = Cursors.WaitCursor;

						if(frm.RoundingEnabled) {
							object val = Infrastructure.BusinessCore.PriceModule.PaymentSetting.FindValue("BASIC", "COMPONENTROUNDINGMASK");
							Double.TryParse(Convert.ToString(val), out roundMask);
							val = Infrastructure.BusinessCore.PriceModule.PaymentSetting.FindValue("BASIC", "COMPONENTROUNDINGTYPE");
							Int32.TryParse(Convert.ToString(val), out roundType);
						}

						wf = new WaitFormHelper(Infrastructure, false);
						wf.SetInfoLabel(Infrastructure.LanguageManager.GetString(2151));
						wf.SetProgressBarMaxValue(DataGrid.SelectedRows.Count);
						wf.Show();

						for(int i = 0; i < DataGrid.SelectedRows.Count; i++) {
							DataGridViewRow row = DataGrid.SelectedRows[i];
							product = (Product)DataCollection[row.Index];
							product.PrepareForUpdate();

							if(!frm.SelectByPriceList) {
								priceListID = product.IDEndPriceList;
								if(priceListID == int.MinValue)
									priceListID = (int)Infrastructure.BusinessCore.ActiveProfile.GetValue("DefaultPriceListID");
							} else {
								priceListID = frm.SelectedPriceList;
							}
							price = ((ProductPriceCollection)product.Prices).FindBasePrice(frm.SelectCurrencyID, priceListID);
							if(price != null && (price.Value != int.MinValue || price.ValueWithVat != int.MinValue)) {
								Currency currency = Infrastructure.BusinessCore.GetCurrency(frm.SelectCurrencyID);
								PriceList priceList = product.EndPriceList;
								if(priceList == null)
									priceList = Infrastructure.BusinessCore.GetPriceList(Infrastructure.BusinessCore.PriceModule.IDDefaultPriceList);
								double minAmount = frm.MinAmount;
								Price newPrice = product.AddNewAmountPrice(currency, priceList, minAmount);

								newPrice.Value = price.Value;
								newPrice.ValueWithVat = price.ValueWithVat;
								if(frm.ProcentualChanges) {
									if(frm.ProcentualValue != int.MinValue) {
										if(newPrice.Value != int.MinValue) {
											newPrice.Value = newPrice.Value * (1 - frm.ProcentualValue * 0.01);
											if(frm.RoundingEnabled)
												newPrice.Value = CalcPrice.RoundValueEx(newPrice.Value, (CalcPrice.EnumRoundType)roundType, roundMask);
										}
										if(price.ValueWithVat != int.MinValue) {
											newPrice.ValueWithVat = newPrice.ValueWithVat * (1 - frm.ProcentualValue * 0.01);
											if(frm.RoundingEnabled)
												newPrice.ValueWithVat = CalcPrice.RoundValueEx(newPrice.ValueWithVat, (CalcPrice.EnumRoundType)roundType, roundMask);
										}
									}
								} else {
									if(frm.Value != int.MinValue)
										if(newPrice.Value != int.MinValue) {
											newPrice.Value = newPrice.Value - frm.Value;
											if(frm.RoundingEnabled)
												newPrice.Value = CalcPrice.RoundValueEx(newPrice.Value, (CalcPrice.EnumRoundType)roundType, roundMask);
										}
									if(frm.ValueWithVat != int.MinValue)
										if(newPrice.ValueWithVat != int.MinValue) {
											newPrice.ValueWithVat = newPrice.ValueWithVat - frm.ValueWithVat;
											if(frm.RoundingEnabled)
												newPrice.ValueWithVat = CalcPrice.RoundValueEx(newPrice.ValueWithVat, (CalcPrice.EnumRoundType)roundType, roundMask);
										}
								}
								// A product counts as a success only when its new quantity price
								// is inserted or modified. The final dialog reports the successes
								// and the other selected rows.
								if(newPrice.GetTotalSaveState() == EnumSaveState.Inserted || newPrice.GetTotalSaveState() == EnumSaveState.Modified)
									success++;
							}
							product.Save();
							wf.SetProgressBarValue(i);
						}
					} finally {
						Cursor.Current = Cursors.Default;
						RefreshGrid();
						if(wf != null)
							wf.Dispose();
					}
					StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(this, "captionMassSetAmountPrice"), string.Format(Infrastructure.LanguageManager.GetString(this, "MassSetAmountPriceFinished"), success, (DataGrid.SelectedRows.Count - success)), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex);
			}
		}
		public void MassRemoveAmountPricesForCurrentCurrency(object sender, EventArgs e) {
			MassRemoveAmountPrices(true);
		}
		public void MassRemoveAmountPricesForAllCurrencies(object sender, EventArgs e) {
			MassRemoveAmountPrices(false);
		}
		/// <summary>
		/// Removes quantity prices from every selected product, either all of them or only those in
		/// the active currency. A product counts as a success when its save state is Modified
		/// afterwards.
		/// </summary>
		public void MassRemoveAmountPrices(bool forCurrentCurrency) {
			try {
				Product product;
				WaitFormHelper wf = null;
				string text;
				if(forCurrentCurrency)
					text = string.Format(Infrastructure.LanguageManager.GetString(this, "queryRemoveAmountPricesForCurrency"), Infrastructure.BusinessCore.PriceModule.ActiveCurrency.Name);
				else
					text = Infrastructure.LanguageManager.GetString(this, "queryRemoveAmountPricesForAllCurrencies");
				string caption = Infrastructure.LanguageManager.GetString(this, "captionRemoveAmountPrices");
				if(MessageBox.Show(text, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK) {
					int success = 0;
					try {
						Cursor.Current = Cursors.WaitCursor;

						wf = new WaitFormHelper(Infrastructure, false);
						wf.SetInfoLabel(Infrastructure.LanguageManager.GetString(2151));
						wf.SetProgressBarMaxValue(DataGrid.SelectedRows.Count);
						wf.Show();

						for(int i = 0; i < DataGrid.SelectedRows.Count; i++) {
							DataGridViewRow row = DataGrid.SelectedRows[i];
							product = (Product)DataCollection[row.Index];
							product.PrepareForUpdate();
							if(!forCurrentCurrency)
								product.AmountEndPrices.ClearItems();
							else {
								int activeCurrencyID = Infrastructure.BusinessCore.PriceModule.ActiveCurrency.IDCurrency;
								// The loop runs backwards so that removing entry j does not shift
								// the entries still to be checked.
								for(int j = product.AmountEndPrices.Count - 1; j >= 0; j--) {
									if(product.AmountEndPrices[j].Currency.IDCurrency == activeCurrencyID)
										product.AmountEndPrices.Remove(j);
								}
							}
							if(product.GetTotalSaveState() == EnumSaveState.Modified)
								success++;
							product.Save();
							wf.SetProgressBarValue(i);
						}
					} finally {
						Cursor.Current = Cursors.Default;
						RefreshGrid();
						if(wf != null)
							wf.Dispose();
					}
					StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(this, "captionMassRemoveAmountPricesFinished"), string.Format(Infrastructure.LanguageManager.GetString(this, "MassRemoveAmountPricesFinished"), success, (DataGrid.SelectedRows.Count - success)), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex);
			}
		}
		public override MasterEditForm GetMasterEditFormForEdit(EditorModes editorMode, int index) {
			// When editing a product whose form is already open, that form is restored and
			// activated and null is returned. Callers must read null as "nothing new to show". In
			// new mode the index is not passed to the form.
			if(editorMode == EditorModes.ModeEdit) {
				MasterEditForm res = GetOpenedMasterForm(DataCollection[index].PrimaryKey);
				if(res != null) {
					if(res.WindowState == FormWindowState.Minimized)
						res.WindowState = FormWindowState.Normal;
					res.Activate();
					return null;
				}
			}
			WriteDebug("ProductsCodebook.GetMasterEditFormForEdit: creating form");
			MasterEditForm frm = new MasterEditForm(GetType().Name, Infrastructure, Infrastructure.InterModuleMethodInvoker, editorMode);
			frm.Codebook = this;
			frm.DataCollection = DataCollection;
			if(editorMode != EditorModes.ModeNew)
				frm.Index = index;

			WriteDebug("ProductsCodebook.GetMasterEditFormForEdit: creating edit control: " + CLIENT_USER_CONTROL_TYPE);
			frm.ClientUserControl = (UserControl)Activator.CreateInstance(CLIENT_USER_CONTROL_TYPE, new object[] { sourceLevel });

			WriteDebug("ProductsCodebook.GetMasterEditFormForEdit: edit control created ");
			// Each form saves its position when it closes (see frm_FormClosing).
			frm.FormClosing += new FormClosingEventHandler(frm_FormClosing);
			return frm;
		}
		void frm_FormClosing(object sender, FormClosingEventArgs e) {
			try {
				// The form's Left and Top are stored under keys that include the machine and user
				// name. If the sender is not a Form, the exception is logged.
				InstanceInfo.Infrastructure.SQLConfig.WriteValue(string.Format("Modules.GUI.Codebooks.{0}", GetType().Name),
				string.Format("ProductsCodebookEdit.Left.{0}.{1}", Environment.MachineName, Environment.UserName), (long)(sender as Form).Left);
				InstanceInfo.Infrastructure.SQLConfig.WriteValue(string.Format("Modules.GUI.Codebooks.{0}", GetType().Name),
				string.Format("ProductsCodebookEdit.Top.{0}.{1}", Environment.MachineName, Environment.UserName), (long)(sender as Form).Top);
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex, Infrastructure);
			}
		}

		public override void DeleteItem(string message) {
			HTMLDialog hd = new HTMLDialog();
			hd.ButtonTextYes = InstanceInfo.Infrastructure.LanguageManager.GetString(2387);
			hd.ButtonTextNo = InstanceInfo.Infrastructure.LanguageManager.GetString(2388);
			hd.ButtonNoEnabled = SourceLevel.Type != (int)EnumLevelType.ROOT;
			hd.MessageBoxIcon = MessageBoxIcon.Question;
			// Yes deletes the products completely. No only removes them from the current level,
			// and it is disabled at ROOT. Cancel does nothing.
			switch(hd.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(70), message, MessageBoxButtons.YesNoCancel)) {
				case DialogResult.Yes:
					ForceDelete();
					break;
				case DialogResult.No:
					DeleteFromLevel(false);
					break;
			}
		}

		/// <summary>
		/// Deletes each selected row that CanDeleteItem allows: it calls the DeletingItem hook,
		/// marks the item deleted, removes the product's files, saves it and closes its open edit
		/// form. An EDeleteBuiltInObject stops the loop at that item, and the items already saved
		/// stay deleted. The data is then reloaded and OnItemDeleted is raised.
		/// </summary>
		private void ForceDelete() {
			Cursor.Current = Cursors.WaitCursor;
			WaitFormHelper wf = new WaitFormHelper(InstanceInfo.Infrastructure, false);
			try {
				try {
					wf.SetInfoLabel(InstanceInfo.Infrastructure.LanguageManager.GetString(526));
					wf.SetProgressBarMaxValue(DataGrid.SelectedRows.Count);
					wf.Show();
					BaseBusinessObject bbo;
					for(int i = 0; i < DataGrid.SelectedRows.Count; i++) {
						bbo = (BaseBusinessObject)DataCollection[DataGrid.SelectedRows[i].Index];
						if(CanDeleteItem(bbo)) {
							DeletingItem(bbo);
							bbo.SignedAsDeleted(false);
							if(bbo != null && bbo is Product) {
								DeleteOtherProductData(bbo as Product);
							}
							bbo.Save();

							MasterEditForm frm = GetOpenedMasterForm(bbo.PrimaryKey);
							if(frm != null)
								frm.ForceClose();
						}
						wf.SetProgressBarValue(i + 1);
					}
				} catch(EDeleteBuiltInObject) {
					ShowMessageEDeleteBuiltIn();
				}
				wf.SetInfoLabel(InstanceInfo.Infrastructure.LanguageManager.GetString(527));
				DoPrepareData(false);
				DataGrid.Refresh();
				DoGridSelectionChanged();
			} finally {
				Cursor.Current = Cursors.Default;
				wf.Dispose();
			}
			OnItemDeleted();
		}


		#region Delete product files
		/// <summary>
		/// The picture and thumbnail IDs are cleared after their files are deleted, so the later
		/// Save of the deleted product no longer points at them. Errors are only logged, so a
		/// failed cleanup does not stop the deletion.
		/// </summary>
		private void DeleteOtherProductData(Product product) {
			try {
				if(product != null) {
					if(!string.IsNullOrEmpty(product.IDPicture)) {
						DeleteProductFile(ref product, product.IDPicture);
						product.IDPicture = string.Empty;
					}
					if(!string.IsNullOrEmpty(product.IDThumbnail)) {
						DeleteProductFile(ref product, product.IDThumbnail);
						product.IDThumbnail = string.Empty;
					}
					if(product.AllUrlReferences != null && ((Collection)product.AllUrlReferences).Count > 0) {
						DeleteProductUrlReferences(ref product);
					}
				}
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
			}
		}
		/// <summary>
		/// For each URL reference, the icon file is deleted and applied first, then the reference's
		/// pages are deleted. The collection is cleared at the end.
		/// </summary>
		private void DeleteProductUrlReferences(ref Product product) {
			try {
				if(((Collection)product.AllUrlReferences).Count > 0) {
					if(sqlFileSystem == null) sqlFileSystem = new SQLFileSystem(InstanceInfo.Infrastructure.DbEngine);
					foreach(URLReference urlReference in product.AllUrlReferences) {
						if(!string.IsNullOrEmpty(urlReference.IconGuid)) {
							sqlFileSystem.DeleteFile(urlReference.IconGuid);
							sqlFileSystem.ApplyChanges();
						}
						DoDeletePage(urlReference);
					}
					product.AllUrlReferences.Clear();
				}
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
			}
		}
		/// <summary>
		/// FileList holds file names separated by ';', and empty entries are dropped. Each name is
		/// turned into the page identity from CreateItemIndentity and deleted at once at the
		/// language-independent or the language-dependent page level. The shared file system is
		/// cleared before and after.
		/// </summary>
		private void DoDeletePage(URLReference urlReference) {
			try {
				if(sqlFileSystem == null) sqlFileSystem = new SQLFileSystem(InstanceInfo.Infrastructure.DbEngine);
				sqlFileSystem.Clear();
				string[] fileList = urlReference.FileList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				for(int i = 0; i <= fileList.Length - 1; i++) {
					int id = CreateItemIndentity(urlReference, fileList[i]);
					if(i == 0) {
						sqlFileSystem.DeleteFileImmediately(urlReference.LangInDependent ? SQLLevels.ProductLangIndependentPage : SQLLevels.ProductLangDependentPage, id);
					} else {
						sqlFileSystem.DeleteFileImmediately(urlReference.LangInDependent ? SQLLevels.ProductLangIndependentPage : SQLLevels.ProductLangDependentPage, id);
					}
				}
				sqlFileSystem.Clear();
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
			}
		}
		/// <summary>
		/// The identity is an invariant hash of the reference Guid and the file name. For
		/// language-dependent pages the external ID of the active language is placed between them,
		/// so each language gets its own identity. If building it throws, -1 is returned.
		/// </summary>
		private int CreateItemIndentity(URLReference reference, string item) {
			int id = -1;
			try {
				if(reference.LangInDependent)
					id = StringUtils.GetHashCodeInvariant(reference.Guid + item);
				else
					id = StringUtils.GetHashCodeInvariant(reference.Guid + InstanceInfo.Infrastructure.ActiveLanguage.ISObject.ExternalID + item);
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
			}
			return id;
		}

		/// <summary>
		/// Loads the image files of the product's level into the shared file system and deletes the
		/// requested file only when it is found there.
		/// </summary>
		private void DeleteProductFile(ref Product product, string IdFile) {
			try {
				if(sqlFileSystem == null) sqlFileSystem = new SQLFileSystem(InstanceInfo.Infrastructure.DbEngine);
				sqlFileSystem.LoadFilesFromLevel(SQLLevels.ProductImages, product.IDProduct);
				SQLFile file = sqlFileSystem.GetFileByID(IdFile);
				if(file != null) {
					sqlFileSystem.DeleteFile(IdFile);
					sqlFileSystem.ApplyChanges();
				}
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
			}
		}

		#endregion

		protected virtual bool getMenuSettingsVisible() {
			// The settings menu is offered only in a non-modal, writable view to users who may
			// read settings.
			return !ShowAsModal && !ReadOnly && _settingsReadGranted;
		}

		public override void PrepareGUI() {
			if(InstanceInfo.Infrastructure == null) return;
			// The permissions are read first, because ReadOnly decides which toolbar handlers and
			// menu items are attached below.
			ReadOnly = !base.Infrastructure.IsAccessGranted("MANAGER.CATALOGUE.CHANGE");
			_settingsReadGranted = Infrastructure.IsAccessGranted("MANAGER.SETTING");
			_settingsChangeGranted = Infrastructure.IsAccessGranted("MANAGER.SETTING.CHANGE");
			ToolStripItem ts;
			if(!ShowAsModal) {
				FilterToolbarControl.ViewSortedButtonVisible = true;
				FilterToolbarControl.ViewChangedButtonVisible = true;
				FilterToolbarControl.ViewUnpreparedButtonVisible = true;
				FilterToolbarControl.OnViewSortedClick += FilterToolbarControl_OnViewSortedClick;
				FilterToolbarControl.OnViewUnpreparedClick += FilterToolbarControl_OnViewUnpreparedClick;
				FilterToolbarControl.OnViewChangedClick += FilterToolbarControl_OnViewChangedClick;
				if(!ReadOnly) {
					FilterToolbarControl.OnOverValuationClick += FilterToolbarControl_OnOverValuationClick;
					FilterToolbarControl.OnCurrencyRateClick += FilterToolbarControl_OnCurrencyRateClick;
				}
				// Duplicating a filter control asks this class for a new control of the same type
				// (see createAddFilterControl).
				FilterToolbarControl.OnDuplicateFilterClicked += new EventHandler<FilterToolbarControl.DuplicateFilterEventArgs>(FilterToolbarControl_OnDuplicateFilterClicked);

				ISObjectSelect<Manufacturer> mfctSel = new ISObjectSelect<Manufacturer>();
				mfctSel.Infrastructure = Infrastructure;
				mfctSel.ConstraintName = "ManufacturerID";
				MKToolTip tip = new MKToolTip();
				mfctSel.ToolTipControl = tip;
				AddFilterOptions options = new AddFilterOptions();
				options.DefaultVisible = true;
				FilterToolbarControl.AddFilterControl("ManufacturersSelect", mfctSel, options);
				options = new AddFilterOptions();
				options.DefaultVisible = true;
				SignsFilterControl sfc = createAddFilterControl("SignsFilter") as SignsFilterControl;
				FilterToolbarControl.AddFilterControl("SignsFilter", sfc, options);
				ParameterFilterControl pfc = createAddFilterControl("ParamFilter") as ParameterFilterControl;
				options = new AddFilterOptions();
				options.DefaultVisible = false;
				options.Duplicable = true;
				pfc.ToolTipControl = tip;
				FilterToolbarControl.AddFilterControl("ParamFilter", pfc, options);
			} else {
				FilterToolbarControl.ViewSortedButtonVisible = false;
				FilterToolbarControl.ViewChangedButtonVisible = false;
				FilterToolbarControl.ViewUnpreparedButtonVisible = false;
			}

			// Without a language manager or a record menu, the method returns here, before the
			// record menu items, the export button and base.PrepareGUI.
			if(InstanceInfo.Infrastructure == null || InstanceInfo.Infrastructure.LanguageManager == null || RecordMenu == null)
				return;

			ts = RecordMenu.DropDownItems.Add(InstanceInfo.Infrastructure.LanguageManager.GetString(2150) + "...");
			ts.Click += new EventHandler(menuOverPrice_Click);
			ts.Visible = !ReadOnly;

			ts = RecordMenu.DropDownItems.Add(InstanceInfo.Infrastructure.LanguageManager.GetString(2948) + "...");
			ts.Click += new EventHandler(menuCurr_Click);
			ts.Visible = !ReadOnly;

			menu = RecordMenu.DropDownItems.Add(Infrastructure.LanguageManager.GetString(2338));
			menu.Click += new EventHandler(menu_Click);
			menu.Visible = !ReadOnly;

			menuAll = RecordMenu.DropDownItems.Add(Infrastructure.LanguageManager.GetString(2341));
			menuAll.Click += new EventHandler(menu1_Click);
			menuAll.Visible = !ReadOnly;

			mDeleteFromDep = RecordMenu.DropDownItems.Add(InstanceInfo.Infrastructure.LanguageManager.GetString(2543));
			mDeleteFromDep.Click += new EventHandler(mDeleteFromDep_Click);
			mDeleteFromDep.Visible = !ReadOnly;

			if(!ReadOnly) {
				ToolStripItem tsCopyItem = RecordMenu.DropDownItems.Add(Infrastructure.LanguageManager.GetString(2371), Resources.ico_copy_item);
				tsCopyItem.Name = "tsCopyItem";
				tsCopyItem.Click += new EventHandler(menu_Clone);
				tsCopyItem.Visible = !ReadOnly;

				ToolStripItem tsCreateThumbnailsItem = RecordMenu.DropDownItems.Add(InstanceInfo.Infrastructure.LanguageManager.GetString(2585));
				tsCreateThumbnailsItem.Click += new EventHandler(mGenThumbs_Click);
				tsCreateThumbnailsItem.Visible = !ReadOnly;

				ToolStripSeparator sepOrderStates = new ToolStripSeparator();
				sepOrderStates.Name = "sepOrderStates";
				RecordMenu.DropDownItems.Add(sepOrderStates);
			}

			ToolStripMenuItem importProductMenu = new ToolStripMenuItem("Seznam produktů");
			importProductMenu.Name = "importProductsMenuItem";

			ToolStripDropDownButton exportDDBtn = new ToolStripDropDownButton("Export dat");
			exportDDBtn.Name = "exportBtn";

			// In a writable view, the plain export button is hidden and replaced, at the same
			// toolbar index, by a drop-down that offers a product list export and a
			// whole-catalogue export.
			if(!ReadOnly) {
				//import
				ToolStripMenuItem importCatalogueMenu = new ToolStripMenuItem("Celý katalog");

				MenuImportFromXML.DropDownItems.Add(importProductMenu);
				MenuImportFromXMLMoved(importProductMenu);
				MenuImportFromXML.DropDownItems.Add(importCatalogueMenu);
				importCatalogueMenu.Click += new EventHandler(ImportCatalogueMenuItem_Click);

				//Export
				ToolStripMenuItem exportProductsMenu = new ToolStripMenuItem("Seznam produktů");
				exportProductsMenu.Name = "exportProductsMenuItem";
				exportDDBtn.DropDownItems.Add(exportProductsMenu);
				exportProductsMenu.Click += new EventHandler(ExportProductsMenuItem_Click);

				ToolStripMenuItem exportMenu = new ToolStripMenuItem("Celý katalog");
				exportMenu.Name = "exportCatalogMenuItem";
				exportMenu.Click += new EventHandler(ExportCatalogMenuItem_Click);
				exportDDBtn.DropDownItems.Add(exportMenu);

				exportDDBtn.Image = ButtonExport.Image;
				exportDDBtn.ToolTipText = ButtonExport.ToolTipText;
				int indexOfExport = ToolStrip.Items.IndexOf(ButtonExport);
				ButtonExport.Visible = false;
				ToolStrip.Items.Insert(indexOfExport, exportDDBtn);
			}
			base.PrepareGUI();
			// The tooltip is copied again after base.PrepareGUI has run.
			exportDDBtn.ToolTipText = ButtonExport.ToolTipText;
			HeaderText = Infrastructure.LanguageManager.GetString(641);
			ImageList.Images.Add(Resources.kostka);
			AukroBaseModule aukroM = new AukroBaseModule(InstanceInfo.Infrastructure.BusinessCore);
			aukroProvider = aukroM.GetAukroczProvider();
			if(getMenuSettingsVisible()) {
				// The settings button is looked up by its key first, so it is added only once. The
				// watermark item is then added whenever settings are visible.
				if(ToolStrip.Items.IndexOfKey("menuSettings") == -1) {
					ToolStripDropDownButton menu = new ToolStripDropDownButton(Infrastructure.LanguageManager.GetString("ProductsCodebook.menuSettings"));
					menu.Name = "menuSettings";
					ToolStrip.Items.Add(menu);
					menu.DropDownOpened += new EventHandler(menuSettings_DropDownOpened);
					ToolStripMenuItem deliveryTimeMenu = new ToolStripMenuItem(Infrastructure.LanguageManager.GetString("ProductsCodebook.menuDeliveryTimeSetting"));
					deliveryTimeMenu.Name = "menuDeliveryTimeSetting";
					deliveryTimeMenu.Click += new EventHandler(menuDeliveryTimeSetting_Click);
					menu.DropDownItems.Add(deliveryTimeMenu);
				}
				addMenuWatermarkingSetting();
			}
		}

		private void ExportCatalogMenuItem_Click(object sender, EventArgs e) {
			InvokeExport("CATALOGUE", "XML");
		}

		private void ExportProductsMenuItem_Click(object sender, EventArgs e) {
			InvokeExport(ExportFileName);
		}

		private void ImportCatalogueMenuItem_Click(object sender, EventArgs e) {
			if(ReadOnly) return;
			try {
				// The catalogue import runs in another module addressed by this GUID. All data is
				// reloaded afterwards so that imported products appear.
				Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{7A95AC5A-FF04-47c9-87EE-EC47F435BBCF}"), "ImportCatalog");
				RefreshAllData();
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex, Infrastructure);
			}

		}

		private void FilterToolbarControl_OnDuplicateFilterClicked(object sender, FilterToolbarControl.DuplicateFilterEventArgs e) {
			e.AddFilterControl = createAddFilterControl(e.FilterType);
		}

		private IAddFilterControl createAddFilterControl(string controlType) {
			// Only the signs filter and the parameter filter can be created here, matched
			// case-insensitively. Any other type throws NotSupportedException.
			switch(controlType.ToLower()) {
				case "signsfilter": {
						SignsFilterControl res = new SignsFilterControl();
						res.Infrastructure = Infrastructure;
						return res;
					}
				case "paramfilter": {
						ParameterFilterControl res = new ParameterFilterControl();
						res.Infrastructure = Infrastructure;
						res.ToolTipControl = Tip;
						return res;
					}
			}
			throw new NotSupportedException(controlType);
		}
		private void menuSettings_DropDownOpened(object sender, EventArgs e) {
			// Holding Control while opening the settings menu adds the watermark and autogrouping
			// items. They are looked up by key, so they stay after the first time and are not
			// duplicated.
			if(ModifierKeys == Keys.Control) {
				addMenuWatermarkingSetting();
				addMenuAutogroupingSetting();
			}
		}
		private void addMenuWatermarkingSetting() {
			int idx = ToolStrip.Items.IndexOfKey("menuSettings");
			if(idx != -1) {
				ToolStripDropDownButton menu = ToolStrip.Items[idx] as ToolStripDropDownButton;
				if(menu != null) {
					int itemIndex = menu.DropDownItems.IndexOfKey("menuWatermarkingSetting");
					if(itemIndex == -1) {
						ToolStripMenuItem watermarkMenu = new ToolStripMenuItem(Infrastructure.LanguageManager.GetString("ProductsCodebook.menuWatermarkingSetting"));
						watermarkMenu.Name = "menuWatermarkingSetting";
						watermarkMenu.Click += new EventHandler(menuWatermarkingSetting_Click);
						menu.DropDownItems.Add(watermarkMenu);
					}
				}
			}
		}
		private void addMenuAutogroupingSetting() {
			int idx = ToolStrip.Items.IndexOfKey("menuSettings");
			if(idx != -1) {
				ToolStripDropDownButton menu = ToolStrip.Items[idx] as ToolStripDropDownButton;
				if(menu != null) {
					int itemIndex = menu.DropDownItems.IndexOfKey("menuAutogroupingSetting");
					if(itemIndex == -1) {
						ToolStripMenuItem autogroupingMenu = new ToolStripMenuItem(Infrastructure.LanguageManager.GetString("ProductsCodebook.menuAutogroupingSetting"));
						autogroupingMenu.Name = "menuAutogroupingSetting";
						autogroupingMenu.Click += new EventHandler(menuAutogroupingSetting_Click);
						menu.DropDownItems.Add(autogroupingMenu);
					}
				}
			}
		}

		private void menuDeliveryTimeSetting_Click(object sender, EventArgs e) {
			DeliveryTimeSettingForm dff = new DeliveryTimeSettingForm();
			// The dialog edits a clone, which is copied back only when the user may change
			// settings. A read-only edit is therefore dropped even when OK is pressed.
			dff.Setting = Infrastructure.BusinessCore.DeliveryTimeSettings.Clone();
			dff.ReadOnly = !_settingsChangeGranted;
			if(dff.ShowDialog() == DialogResult.OK) {
				if(_settingsChangeGranted)
					dff.Setting.CopyTo(Infrastructure.BusinessCore.DeliveryTimeSettings);
			}
		}
		private void menuWatermarkingSetting_Click(object sender, EventArgs e) {
			InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("WatermarkSettingModule", "ShowWindow");
		}
		private void menuAutogroupingSetting_Click(object sender, EventArgs e) {
			// Users with read access only get the read-only version of the autogrouping window.
			if(_settingsReadGranted) {
				if(_settingsChangeGranted)
					InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("AutoGroupingSettings", "ShowWindow");
				else
					InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("AutoGroupingSettings", "ShowWindowReadOnly");
			}
		}

		protected virtual BasicCollection getCollection() {
			// Subclasses can override this to show another collection. Here it needs a non-null
			// sourceLevel.
			return sourceLevel.ProductsInLevel;
		}

		public BasicCollection BaseCollection {
			get {
				return getCollection();
			}
		}
		public override void PrepareData() {
			// DataRequested is called before the lock check, so the request is recorded even while
			// the SourceLevel setter holds the data locked.
			DataRequested();
			if(IsDataLock())
				return;
			try {
				WriteDebug("ProductsCodebook.PrepareData start");
				_openingCounter++;
				_sw.Start();
				// Zapamatovat si klíčové hodnoty vybraných položek
				_selectedPrimaryKeys = getSelectedPrimaryKeys();

				if(sourceLevel != null) {
					if(sqlFileSystem != null)
						menu.Enabled = sourceLevel.Type != (int)EnumLevelType.ROOT;
					menuAll.Enabled = sourceLevel.Type != (int)EnumLevelType.ROOT;
					mDeleteFromDep.Enabled = sourceLevel.Type != (int)EnumLevelType.ROOT;
					// Old SQL conditions are cleared first so that filters from the last load do
					// not add up. The filters below act through DataCollection.BasicCollection, so
					// they take effect only when an earlier call has already set DataCollection.
					if(DataCollection != null && DataCollection.BasicCollection != null) {
						DataCollection.BasicCollection.DynamicSql.ClearConditions();
						DataCollection.BasicCollection.ResetCollectionConditions();
					}
					ApplyFirstCharSelection();
					ApplyOtherFilters();
					Filter filter = FilterToolbarControl.FastFilter;
					if(filter != null)
						ApplyFilterToCollection(filter, BaseCollection);
					SortedCollection sortedCollection = new SortedCollection(BaseCollection);
					// With paging active, the SortedCollection does not sort locally, and the
					// order comes from the paged query.
					if(IsPagingActive)
						sortedCollection.SortingEnabled = false;
					DataCollection = sortedCollection;
					DataPrepared();
					// Vybrání zobrazených položek, použito Refresh
					if(DataCollection != null && LastSelectedItem > 0 && DataGrid.SelectedRows.Count < 2) {
						for(int index = 0; index < DataCollection.VisibleCount; index++) {
							if(index < DataCollection.Count)
								if((DataCollection[index] as ISObjectBase).PrimaryKey == LastSelectedItem) {
									if(DataGrid.SelectedRows.Count > 0)
										DataGrid.SelectedRows[0].Selected = false;
									if(DataGrid.Rows.Count > 0 && DataGrid.Rows.Count >= index)
										DataGrid.Rows[index].Selected = true;
									else if(DataGrid.Rows.Count > 0 && DataGrid.Rows.Count < index)
										DataGrid.Rows[DataGrid.Rows.Count - 1].Selected = true;

									SetupFirstDisplayedScrollingRow(index);
									int col = GetFirstVisibleColumn();
									if(col == -1)
										col = 0;
									DataGrid.CurrentCell = DataGrid[col, index];
									break;
								}
						}
					}

					WriteDebug("ProductsCodebook.PrepareData duration: " + _sw.ElapsedMilliseconds);
					ShowProductDetail();
					WriteDebug("ProductsCodebook.PrepareData after ShowProductDetail: " + _sw.ElapsedMilliseconds);
					CheckRestrictions();
					WriteDebug("ProductsCodebook.PrepareData after CheckRestrictions: " + _sw.ElapsedMilliseconds);
					_sw.Stop();
				}
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex, Infrastructure);
			}
		}

		private void SetupFirstDisplayedScrollingRow(int rowIndex) {
			// Scrolling is deferred with BeginInvoke so that it runs after the grid has finished
			// laying out its new rows.
			BeginInvoke(new Action<int, int>(SetFirstDisplayedScrollingRow), new object[] { rowIndex, 0 });
		}
		private void SetFirstDisplayedScrollingRow(int rowIndex, int tryCounter) {
			try {
				DataGrid.FirstDisplayedScrollingRowIndex = rowIndex;
			} catch(InvalidOperationException) {
				// On InvalidOperationException the call is queued again with a higher counter.
				// Counters 0, 1 and 2 give three attempts in all.
				if(tryCounter < 2)
					BeginInvoke(new Action<int, int>(SetFirstDisplayedScrollingRow), new object[] { rowIndex, tryCounter + 1 });
			}
		}

		/// <summary>
		/// Add items into codebook
		/// </summary>
		public override void AddItem() {
			try {
				WriteDebug("ProductsCodebook.AddItem start");
				// A new product can be added only when the license product-count check passes.
				if(CheckRestrictions()) {
					base.AddItem();
				}
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex, Infrastructure);
			}
		}

		protected override Type[] getAllDataTypes() {
			Type[] newDataTypes = new Type[] {typeof(Product),
											 typeof(Inlevels),
											 typeof(Price),
											 typeof(ProductAssembly),
											 typeof(ProductBase),
											 typeof(ProductBaseLangAttrs),
											 typeof(ProductDiscountCollection),
											 typeof(ProductCollectionInLevel),
											 typeof(ProductInDiscount),
											 typeof(ProductPricesForLevel),
											 typeof(Property),
											 typeof(ProductPropertyRefinement),
											 typeof(ProductExtraPay),
											 typeof(ProductPropertyTextValueRefinement),
											 typeof(Discount),
											 typeof(BandedProduct),
											 typeof(CoupledProduct),
											 typeof(RecommendedProduct),
											 typeof(SpeciallyRecommendedProduct),
											 typeof(AlternateProduct),
											 typeof(Level)
									};
			return newDataTypes;
		}

		public override void RefreshGrid() {
			try {
				// The cell style settings are read again on every refresh, so changes saved
				// elsewhere show on the next refresh.
				LoadProductsSettings();
				base.RefreshGrid();
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
			}
		}

		public Image ShowPicture(bool thumb, Product product) {
			Image m = null;
			if(sqlFileSystem == null) sqlFileSystem = new SQLFileSystem(InstanceInfo.Infrastructure.DbEngine);
			// The product's image level is loaded only when a different product is asked for, and
			// the loaded files serve later requests for the same product.
			if(LastImg != product.PrimaryKey) {
				sqlFileSystem.Clear();
				sqlFileSystem.LoadFilesFromLevel(SQLLevels.ProductImages, product.PrimaryKey);
				LastImg = product.PrimaryKey;
			}
			// The thumbnail and picture branches differ only in the file ID they look up, and both
			// return the file's stored thumbnail image. Null is returned when the ID is empty, the
			// file or its thumbnail is missing, or the image cannot be built.
			if(thumb) {
				if(product.IDThumbnail != string.Empty) {
					SQLFile file = sqlFileSystem.GetFileByID(product.IDThumbnail);
					if((file != null) && (file.Thumbnail != null)) {
						try {
							m = file.GetThumbnailAsImage();
						} catch {
						}
					}
				}
			} else {
				if(product.IDPicture != string.Empty) {
					SQLFile file = sqlFileSystem.GetFileByID(product.IDPicture);
					if((file != null) && (file.Thumbnail != null)) {
						try {
							m = file.GetThumbnailAsImage();
						} catch {
						}
					}
				}
			}
			return m;
		}
		public override void LoadFirstChars() {
			// The first letters are loaded only if loadFirstChars has not already run for the
			// current level.
			if(!_firstCharsLoaded)
				loadFirstChars();
		}
		private void loadFirstChars() {
			WriteDebug("LoadFirstChars start");
			// Marked as loaded first: the bar raises OnLoadFirstChar when it has the letters, and the
			// base codebook answers that with LoadFirstChars, which must then not load them again.
			_firstCharsLoaded = true;
			FilterToolbarControl.LoadCharsFromDB("DSG_SelectFirstChars_Products", Infrastructure.BusinessCore.UserSession.IDAccount, sourceLevel.PrimaryKey,
				Infrastructure.BusinessCore.ActiveLanguage.PrimaryKey,
				Infrastructure.BusinessCore.GetDefaultLanguageID());
			_firstCharsLoaded = true;
			WriteDebug("LoadFirstChars end");
		}

		#region filter methods
		public bool ApplyUnSortedFilter() {
			// The unsorted view is honoured only at the ROOT level. At other levels the collection
			// flag is turned off and the toolbar button is unchecked.
			if(DataCollection != null) {
				if(sourceLevel.Type == (int)EnumLevelType.ROOT &&
					FilterToolbarControl.ViewSortedButtonChecked) {
					((ProductCollection)DataCollection.BasicCollection).ShowUnSorted = true;
					return true;
				} else {
					((ProductCollection)DataCollection.BasicCollection).ShowUnSorted = false;
					if(FilterToolbarControl.ViewSortedButtonChecked)
						FilterToolbarControl.ViewSortedButtonChecked = false;//это не вызывает перезагрузки так как мы сейчас в ней находимся
					return false;
				}
			}
			return false;
		}

		public bool ApplyChangedFilter() {
			if(DataCollection != null) {
				if(FilterToolbarControl.ViewChangedButtonChecked) {
					((ProductCollection)DataCollection.BasicCollection).ShowChangedAndNotSent = true;
					return true;
				} else {
					((ProductCollection)DataCollection.BasicCollection).ShowChangedAndNotSent = false;
					if(FilterToolbarControl.ViewChangedButtonChecked)
						FilterToolbarControl.ViewChangedButtonChecked = false;//это не вызывает перезагрузки так как мы сейчас в ней находимся
					return false;
				}
			}
			return false;
		}
		public bool ApplyMaxUsedPriceListsCountFilter() {
			if(DataCollection != null) {
				// Only a positive count activates the price-list-count filter, and otherwise the
				// limit on the collection is cleared.
				if(_tempMaxUsedPriceListsCount != null && _tempMaxUsedPriceListsCount.Value > 0) {
					((ProductCollection)DataCollection.BasicCollection).MaxUsedPriceListsCount = _tempMaxUsedPriceListsCount.Value;
					return true;
				} else {
					((ProductCollection)DataCollection.BasicCollection).MaxUsedPriceListsCount = null;
				}
			}
			return false;
		}
		public bool ApplyUnpreparedFilter() {
			if(DataCollection != null) {
				string utype = string.Empty;
				// The temporary unprepared type wins over the main one. The filter is on when
				// either type is set or the toolbar button is checked. An empty type reaches
				// StringToUnpreparedType and becomes udAll.
				if(!string.IsNullOrEmpty(_tempUnpreparedFilter)) {
					utype = _tempUnpreparedFilter;
				} else
					utype = _unpreparedFilter;
				bool enableFilter = !string.IsNullOrEmpty(utype) || FilterToolbarControl.ViewUnpreparedButtonChecked;
				((ProductCollection)DataCollection.BasicCollection).UnpreparedType = StringToUnpreparedType(utype);
				if(enableFilter) {
					((ProductCollection)DataCollection.BasicCollection).UnpreparedOnly = true;
					return true;
				} else {
					((ProductCollection)DataCollection.BasicCollection).UnpreparedOnly = false;
					if(FilterToolbarControl.ViewUnpreparedButtonChecked)
						FilterToolbarControl.ViewUnpreparedButtonChecked = false;
					return false;
				}
			}
			return false;
		}
		private ProductCollection.EnumUnpreparedType StringToUnpreparedType(string filterType) {
			// The match is exact and case-sensitive. Null, "all" and any unknown text all give
			// udAll.
			if(filterType == null) return ProductCollection.EnumUnpreparedType.udAll;
			switch(filterType.ToString()) {
				case "all":
					return ProductCollection.EnumUnpreparedType.udAll;
				case "name":
					return ProductCollection.EnumUnpreparedType.udName;
				case "description":
					return ProductCollection.EnumUnpreparedType.udDescription;
				case "picture":
					return ProductCollection.EnumUnpreparedType.udPicture;
				case "price":
					return ProductCollection.EnumUnpreparedType.udPrice;
			}
			return ProductCollection.EnumUnpreparedType.udAll;
		}
		private bool ApplyFlagFilter() {
			if(DataCollection != null) {
				// The temporary flag list wins when set, and otherwise the main one is used, even
				// if it is empty.
				if(!string.IsNullOrEmpty(_tempFlagFilter))
					((ProductCollection)DataCollection.BasicCollection).FlagsFilter = _tempFlagFilter;
				else
					((ProductCollection)DataCollection.BasicCollection).FlagsFilter = _flagFilter;
				return !string.IsNullOrEmpty(_tempFlagFilter) || !string.IsNullOrEmpty(_flagFilter);
			}
			return false;
		}
		private bool ApplyDiscountFilter() {
			// The discount filter is parsed from the temporary string when present, and otherwise
			// from the main one, and it is applied to the current collection.
			if(DataCollection != null && (!string.IsNullOrEmpty(_discountFilter) || !string.IsNullOrEmpty(_tempDiscountFilter))) {
				Filter discFilter;
				if(!string.IsNullOrEmpty(_tempDiscountFilter))
					discFilter = ParseDiscountFilter(_tempDiscountFilter);
				else
					discFilter = ParseDiscountFilter(_discountFilter);
				ApplyFilterToCollection(discFilter, (ProductCollection)DataCollection.BasicCollection);
				return !string.IsNullOrEmpty(_discountFilter) || !string.IsNullOrEmpty(_tempDiscountFilter);
			}
			return false;
		}
		private Filter ParseDiscountFilter(string line) {
			string val1 = string.Empty;
			string val2 = string.Empty;
			string op = "=";
			// "all" in any case means a discount greater than 0. Any other text is split by
			// Filter.SplitRange into a lower bound, an upper bound and an operator.
			if(line.ToLower() == "all") {
				op = ">";
				val1 = "0";
			} else
				Filter.SplitRange(line, ref val1, ref val2, ref op);

			Filter filter = new Filter();
			FilterLevel level = new FilterLevel();
			level.LogicalOperator = EnumLogicalOperator.And;
			filter.Levels.Add(level);

			SelectCondition cnd = new SelectCondition();
			cnd.Constraint = new Constraint();
			cnd.Constraint.ConstraintName = "ProductActionDiscount";
			cnd.Constraint.DataType = typeof(double);
			// For "between" the first condition is ">= lower bound", and a second "<= upper bound"
			// condition is added only when both bounds exist. For example, bounds 5 and 10 give
			// ProductActionDiscount >= 5 AND <= 10. Without a lower bound the upper bound is used
			// with the first condition.
			if(op == "between")
				cnd.SearchOperator = EnumSearchOperator.MoreOrEqual;
			else
				cnd.SearchOperator = Filter.StringToSearchOperator(op);
			if(!string.IsNullOrEmpty(val1))
				cnd.ValueAsString = val1;
			else
				cnd.ValueAsString = val2;
			level.SelectConditions.Add(cnd);
			if(op == "between" && !string.IsNullOrEmpty(val1) && !string.IsNullOrEmpty(val2)) {
				cnd = new SelectCondition();
				cnd.Constraint = new Constraint();
				cnd.Constraint.ConstraintName = "ProductActionDiscount";
				cnd.Constraint.DataType = typeof(double);
				cnd.SearchOperator = EnumSearchOperator.LessOrEqual;
				cnd.ValueAsString = val2;
				level.SelectConditions.Add(cnd);
			}
			return filter;
		}
		public override void ApplyFirstCharSelection() {
			if(DataCollection != null) {
				// An empty filter or "*" removes the first-letter restriction.
				if(!string.IsNullOrEmpty(_selectedCharFilter) && _selectedCharFilter != "*")
					((ProductCollection)DataCollection.BasicCollection).StartsWith = _selectedCharFilter;
				else
					((ProductCollection)DataCollection.BasicCollection).StartsWith = null;
			}
		}
		protected override bool ApplyOtherFilters() {
			// Each call comes before the `||`, so every filter is applied even after an earlier
			// one has returned true. The result says whether any of them is active.
			bool isFilter = ApplyUnSortedFilter();
			isFilter = ApplyChangedFilter() || isFilter;
			isFilter = ApplyUnpreparedFilter() || isFilter;
			isFilter = ApplyFlagFilter() || isFilter;
			isFilter = ApplyDiscountFilter() || isFilter;
			isFilter = ApplyMaxUsedPriceListsCountFilter() || isFilter;
			return isFilter;
		}

		protected override bool IsOtherFilterActive(string colName) {
			bool isActive = base.IsOtherFilterActive(colName);
			// "new" and "newbie" are checked as the "isnew" flag. For the discount column only the
			// main discount filter counts, not the temporary one.
			if(!isActive)
				switch(colName.ToLower()) {
					case "action":
					case "tip":
					case "sale":
					case "preparing":
					case "hidden":
					case "isnew":
						isActive = IsFlagFilterActive(colName);
						break;
					case "new":
					case "newbie":
						isActive = IsFlagFilterActive("isnew");
						break;
					case "actiondiscount":
						isActive = !string.IsNullOrEmpty(_discountFilter);
						break;
				}
			return isActive;
		}
		private bool IsFlagFilterActive(string flagName) {
			string filter = _flagFilter;
			if(!string.IsNullOrEmpty(_tempFlagFilter))
				filter = _tempFlagFilter;
			// The active flag string, temporary first, may separate its flag names with commas or
			// semicolons.
			string[] split = filter.Split(new char[] { ',', ';' });
			return isInArray(split, flagName);
		}


		#endregion

		public override void OnFirstCharChanged() {
			// The chosen letter is applied at once and also saved to the configuration, so
			// LoadProductsSettings restores it next time.
			_selectedCharFilter = FilterToolbarControl.SelectedCharFilter;
			ResetPage();
			PrepareData();
			InstanceInfo.Infrastructure.SQLConfig.WriteValue(InstanceInfo.GetSQLConfigModuleSectionName(), "FirstCharForStore", FilterToolbarControl.SelectedCharFilter);
		}

		private void DeleteFromDepartment(bool ShowDialog) {
			// Works only with a selected row and a selected tree node. The department comes from
			// the LevelTag of the selected node.
			if(DataGrid.SelectedRows.Count > 0 && categoryTreeView.SelectedNode != null) {
				AVCategoryTreeView.LevelTag tagLevel = categoryTreeView.SelectedNode.Tag as AVCategoryTreeView.LevelTag;
				if(ShowDialog) {
					if(StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(2339),
					string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2542), tagLevel.Level.Department.Name),
					MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
						return;
				}
				Cursor.Current = Cursors.WaitCursor;
				Product prd;
				WaitFormHelper wf = new WaitFormHelper(Infrastructure, false);
				try {
					wf.SetInfoLabel(Infrastructure.LanguageManager.GetString(526));
					wf.SetProgressBarMaxValue(DataGrid.SelectedRows.Count);
					wf.Show();
					for(int i = 0; i < DataGrid.SelectedRows.Count; i++) {
						prd = DataCollection[DataGrid.SelectedRows[i].Index] as Product;
						// Inlevels is refreshed before each change, and the whole collection is
						// saved once after the loop, followed by a grid refresh.
						prd.Inlevels.Refresh();
						prd.DeleteFromDepartment(tagLevel.Level.Department);
						wf.SetProgressBarValue(i);
					}
					this.DataCollection.SaveCollection(true);
					RefreshGrid();
				} finally {
					Cursor.Current = Cursors.Default;
					wf.Dispose();
				}
			}
		}

		private void DeleteFromLevel(bool ShowDialog) {
			if(DataGrid.SelectedRows.Count > 0 && categoryTreeView.SelectedNode != null) {
				if(ShowDialog) {
					if(StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(2339),
						string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2340), categoryTreeView.SelectedNode.Text),
					MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
						return;
				}
				AVCategoryTreeView.LevelTag tagLevel = categoryTreeView.SelectedNode.Tag as AVCategoryTreeView.LevelTag;
				Cursor.Current = Cursors.WaitCursor;
				Product prd;
				WaitFormHelper wf = new WaitFormHelper(Infrastructure, false);
				try {
					wf.SetInfoLabel(Infrastructure.LanguageManager.GetString(526));
					wf.SetProgressBarMaxValue(DataGrid.SelectedRows.Count);
					wf.Show();
					for(int i = 0; i < DataGrid.SelectedRows.Count; i++) {
						prd = DataCollection[DataGrid.SelectedRows[i].Index] as Product;
						prd.Inlevels.Refresh();
						// Only the first Inlevels entry that matches the selected level is
						// removed, because the loop breaks after it.
						for(int j = 0; j < prd.Inlevels.Count; j++) {
							if(prd.Inlevels[j].IDLevel == tagLevel.Level.PrimaryKey) {
								prd.Inlevels.Remove(j);
								break;
							}
						}
						wf.SetProgressBarValue(i);
					}
					this.DataCollection.SaveCollection(true);
					RefreshGrid();
				} finally {
					Cursor.Current = Cursors.Default;
					wf.Dispose();
				}

			}
		}

		protected override void SetSyncStructure() {
			base.SetSyncStructure();
		}

		public override void GridSelectionChanged() {
			Cursor oldCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try {
				// The primary key of the first selected row is remembered. If that row index lies
				// beyond the collection, the first item's key is used. Without a selection the key
				// is 0.
				if(DataGrid.SelectedRows.Count > 0 &&
					DataCollection != null && DataCollection.Count > 0) {
					if(DataGrid.SelectedRows[0].Index < DataCollection.Count)
						LastSelectedItem = (DataCollection[DataGrid.SelectedRows[0].Index] as ISObjectBase).PrimaryKey;
					else
						LastSelectedItem = (DataCollection[0] as ISObjectBase).PrimaryKey;
				} else {
					LastSelectedItem = 0;
				}
				// The detail event is raised after every selection change, while the wait cursor
				// is shown. The previous cursor is restored in finally.
				ShowProductDetail();
			} finally {
				Cursor.Current = oldCursor;
			}
		}
		public override void DataObjectChanged() {
			base.DataObjectChanged();
			ShowProductDetail();
		}
		private void ShowProductDetail() {
			if(OnGridSelectionChanged != null)
				OnGridSelectionChanged.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// Copies the original product's thumbnail and picture into the file system of the new
		/// product's edit control, which must be a ProductsCodebookEdit, and stores the new file
		/// IDs on the copy. PictureRead tells the edit control that its picture data is already
		/// present.
		/// </summary>
		protected override void CloneFiles(BaseBusinessObject originalProduct, BaseBusinessObject DuplicitProduct, MasterEditForm form) {
			SQLFileSystem sfsOriginal = new SQLFileSystem(Infrastructure.DbEngine);
			SQLFileSystem sfsNew = (form.ClientUserControl as ProductsCodebookEdit).SqlFileSystem;
			sfsOriginal.LoadFilesFromLevel(SQLLevels.ProductImages, (originalProduct as Product).IDProduct);
			SQLFile fileThumbnail = null;
			SQLFile fileImage = null;
			if((originalProduct as Product).IDThumbnail != string.Empty) {
				fileThumbnail = sfsOriginal.GetFileByID((originalProduct as Product).IDThumbnail);
			}
			if((originalProduct as Product).IDPicture != string.Empty) {
				fileImage = sfsOriginal.GetFileByID((originalProduct as Product).IDPicture);
			}

			if(fileThumbnail != null) {
				SQLFile NewFileThumbnail = sfsNew.CreateFile(SQLLevels.ProductImages, DuplicitProduct.PrimaryKey, DuplicitProduct.PrimaryKey);
				NewFileThumbnail.AssignFromSqlFile(fileThumbnail);
				(DuplicitProduct as Product).IDThumbnail = NewFileThumbnail.ID.ToString();
			}
			if(fileImage != null) {
				SQLFile NewFileImage = sfsNew.CreateFile(SQLLevels.ProductImages, DuplicitProduct.PrimaryKey, DuplicitProduct.PrimaryKey);
				NewFileImage.AssignFromSqlFile(fileImage);
				(DuplicitProduct as Product).IDPicture = NewFileImage.ID.ToString();
			}
			(form.ClientUserControl as ProductsCodebookEdit).PictureRead = true;
		}

		#region Mass Methods

		public void MassOverValue() {
			if(!ReadOnly)
				FilterToolbarControl_OnOverValuationClick(this, new EventArgs());
		}

		private object GetBoolColValue(bool value, DataGridViewColumn col) {
			// A checkbox column gets the bool itself, and any other column gets the localized yes
			// or no text.
			if(col is DataGridViewCheckBoxColumn) return value;
			else return FormatBoolean(value);
		}

		private string FormatBoolean(bool value) {
			return value ? Infrastructure.LanguageManager.GetString(681) : Infrastructure.LanguageManager.GetString(682);
		}

		#endregion

		protected override void UpdateContextMenu() {
			try {
				base.UpdateContextMenu();
				if(ReadOnly) return;

				// Each item is inserted at index 2, so the items added later end up above the
				// earlier ones. The items tagged 1 depend on the level and are disabled at ROOT by
				// GridMenuOpen.
				ContextMenuStrip.Items.Insert(2, new ToolStripSeparator());
				ToolStripMenuItem tsmi = new ToolStripMenuItem(InstanceInfo.Infrastructure.LanguageManager.GetString(2338));
				tsmi.Click += new EventHandler(menu_Click); tsmi.Image = Resources.remove;
				tsmi.Tag = 1;
				ContextMenuStrip.Items.Insert(2, tsmi);
				tsmi = new ToolStripMenuItem(InstanceInfo.Infrastructure.LanguageManager.GetString(2341));
				tsmi.Tag = 1;
				tsmi.Click += new EventHandler(menu1_Click); tsmi.Image = Resources.remove;
				ContextMenuStrip.Items.Insert(2, tsmi);
				tsmi = new ToolStripMenuItem(InstanceInfo.Infrastructure.LanguageManager.GetString(2543));
				tsmi.Tag = 1;
				tsmi.Click += new EventHandler(mDeleteFromDep_Click); tsmi.Image = Resources.remove;
				ContextMenuStrip.Items.Insert(2, tsmi);
				tsmi = new ToolStripMenuItem(InstanceInfo.Infrastructure.LanguageManager.GetString(2585));
				tsmi.Click += new EventHandler(mGenThumbs_Click); tsmi.Image = Resources.ico_big_thumb;
				ContextMenuStrip.Items.Insert(2, tsmi);
				tsmi = new ToolStripMenuItem(InstanceInfo.Infrastructure.LanguageManager.GetString(2371));
				tsmi.Click += new EventHandler(menu_Clone); tsmi.Image = Resources.ico_copy_item;
				ContextMenuStrip.Items.Insert(2, tsmi);
				tsmi = new ToolStripMenuItem(InstanceInfo.Infrastructure.LanguageManager.GetString(4053));
				tsmi.Click += new EventHandler(menu_CloneWithoutPictures); tsmi.Image = Resources.ico_copy_item;
				ContextMenuStrip.Items.Insert(2, tsmi);

				#region price time editation
				tsmi = new ToolStripMenuItem(InstanceInfo.Infrastructure.LanguageManager.GetString(2150) + "...");
				tsmi.Click += new EventHandler(menuOverPrice_Click);
				tsmi.Image = Resources.priplatky;
				ContextMenuStrip.Items.Insert(2, tsmi);

				tsmi = new ToolStripMenuItem(InstanceInfo.Infrastructure.LanguageManager.GetString(this, "menuAmountPrices"));
				tsmi.Image = Resources.amountdiscount;
				ContextMenuStrip.Items.Insert(2, tsmi);
				ToolStripMenuItem tsmiSubmit = new ToolStripMenuItem(InstanceInfo.Infrastructure.LanguageManager.GetString(this, "menuMassSetAmountPrice") + "...");
				tsmiSubmit.Click += new EventHandler(MassSetAmountPrice);
				tsmiSubmit.Image = Resources.amountdiscount;
				tsmi.DropDownItems.Add(tsmiSubmit);
				tsmiSubmit = new ToolStripMenuItem(InstanceInfo.Infrastructure.LanguageManager.GetString(this, "menuMassRemoveAmountPrices"));
				tsmiSubmit.Image = Resources.discardamountdiscount;
				tsmi.DropDownItems.Add(tsmiSubmit);
				ToolStripMenuItem tsmiSubmit1 = new ToolStripMenuItem(InstanceInfo.Infrastructure.LanguageManager.GetString(this, "menuMassRemoveAmountPricesForCurrentCurrency") + "...");
				tsmiSubmit1.Click += new EventHandler(MassRemoveAmountPricesForCurrentCurrency);
				tsmiSubmit.DropDownItems.Add(tsmiSubmit1);
				tsmiSubmit1 = new ToolStripMenuItem(InstanceInfo.Infrastructure.LanguageManager.GetString(this, "menuMassRemoveAmountPricesForAllCurrencies") + "...");
				tsmiSubmit1.Click += new EventHandler(MassRemoveAmountPricesForAllCurrencies);
				tsmiSubmit.DropDownItems.Add(tsmiSubmit1);

				#endregion

				#region LoyaltySettingsMenuEditation
				ToolStripMenuItem loyaltySettingsMenu = new ToolStripMenuItem();
				loyaltySettingsMenu.Image = Resources.clubcard_gift_16x16;
				loyaltySettingsMenu.Text = Infrastructure.LanguageManager.GetString(3050);
				loyaltySettingsMenu.DropDownDirection = ToolStripDropDownDirection.Right;
				ContextMenuStrip.Items.Insert(2, loyaltySettingsMenu);

				tsmi = new ToolStripMenuItem(InstanceInfo.Infrastructure.LanguageManager.GetString(3080));
				tsmi.Click += new EventHandler(mSetLoyaltyEnabled_Click);
				loyaltySettingsMenu.DropDownItems.Add(tsmi);
				tsmi = new ToolStripMenuItem(InstanceInfo.Infrastructure.LanguageManager.GetString(3081));
				tsmi.Click += new EventHandler(mSetLoyaltyDisabled_Click);
				loyaltySettingsMenu.DropDownItems.Add(tsmi);
				tsmi = new ToolStripMenuItem(InstanceInfo.Infrastructure.LanguageManager.GetString(3082));
				tsmi.Click += new EventHandler(mSetPointPrice_Click);
				loyaltySettingsMenu.DropDownItems.Add(tsmi);
				#endregion

				// The auction item is placed just after the delete item, behind a separator, and
				// only when the menu contains "btnDeleteItems".
				int index = ContextMenuStrip.Items.IndexOfKey("btnDeleteItems");
				if(index > -1) {
					ToolStripSeparator tsiSeparator = new ToolStripSeparator();
					ContextMenuStrip.Items.Insert(index + 1, tsiSeparator);
					ContextMenuStrip.Items.Insert(index + 2, new ToolStripMenuItem(InstanceInfo.Infrastructure.LanguageManager.GetString(4204) + "...", Resources.aukro, CreateAuctionsEvent));
				}

				ToolStripMenuItem tsMenuItemCheckboxesInGrid = new ToolStripMenuItem(getText("menuShowCheckboxesInGrid", "Povolit přímou změnu příznaků"));
				tsMenuItemCheckboxesInGrid.Name = "ShowCheckBoxesInGrid";
				tsMenuItemCheckboxesInGrid.Click += new EventHandler(menuShowCheckBoxesInGrid_Click);
				tsMenuItemCheckboxesInGrid.Checked = DataGrid.CheckBoxesEnabled;
				tsMenuItemCheckboxesInGrid.Enabled = true;
				ContextMenuStrip.Items.Insert(1, tsMenuItemCheckboxesInGrid);


				// The parameter and coupled-product items are placed directly after the
				// fill-column item, and only when that item exists.
				index = ContextMenuStrip.Items.IndexOfKey("tsmiFillColumnWithRewrite");
				if(index > -1) {
					ToolStripMenuItem tsMenuItemAssignParameter = new ToolStripMenuItem(getText("tsMenuItemAssignParameter", "Přiřadit hodnotu parametru..."));
					tsMenuItemAssignParameter.Click += new EventHandler(tsMenuItemAssignParameter_Click);
					tsMenuItemAssignParameter.Enabled = true;
					ContextMenuStrip.Items.Insert(index + 1, tsMenuItemAssignParameter);
					ToolStripMenuItem tsmiAddCoupledProduct = new ToolStripMenuItem(getText("tsMenuItemAddCoupledProducts", "Přidat vazby na produkty..."));
					tsmiAddCoupledProduct.Click += new EventHandler(tsMenuItemAddCoupledProducts_Click);
					tsmiAddCoupledProduct.Enabled = true;
					ContextMenuStrip.Items.Insert(index + 2, tsmiAddCoupledProduct);
					ToolStripMenuItem tsmiClearCoupledProduct = new ToolStripMenuItem(getText("tsMenuItemClearCoupledProducts", "Odstranit vazby na produkty..."));
					tsmiClearCoupledProduct.Click += new EventHandler(tsMenuItemClearCoupledProducts_Click);
					tsmiClearCoupledProduct.Enabled = true;
					ContextMenuStrip.Items.Insert(index + 3, tsmiClearCoupledProduct);
				}
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex, Infrastructure);
			}
		}

		public override bool SupportsReadOnlyEdit() {
			return true;
		}

		private void tsMenuItemAssignParameter_Click(object sender, EventArgs e) {
			MassAssignParameterValue();
		}
		private void tsMenuItemAddCoupledProducts_Click(object sender, EventArgs e) {
			MassAddCoupledProducts();
		}
		private void tsMenuItemClearCoupledProducts_Click(object sender, EventArgs e) {
			MassClearCoupledProducts();
		}
		private void menuShowCheckBoxesInGrid_Click(object sender, EventArgs e) {
			// Turning checkboxes on or off changes the column types, so the grid structure and
			// localized headers are rebuilt before the setting is saved.
			DataGrid.CheckBoxesEnabled = !DataGrid.CheckBoxesEnabled;
			DataGrid.LoadStructureFromGridDefinition();
			Infrastructure.GlobalUtils.SetGridColumnHeaders(Infrastructure.LanguageManager, Infrastructure.BusinessCore, DataGrid, GetType().Name);
			ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
			tsmi.Checked = DataGrid.CheckBoxesEnabled;
			SaveSettings();
		}
		private void setCheckBoxesInGridEnabled(bool value) {
			DataGrid.CheckBoxesEnabled = value;
			// Keeps the context menu's check mark in step when the property is set in code.
			ToolStripItem[] foundItems = ContextMenuStrip.Items.Find("ShowCheckBoxesInGrid", false);
			if(foundItems != null && foundItems.Length != 0)
				if(foundItems[0] is ToolStripMenuItem)
					((ToolStripMenuItem)foundItems[0]).Checked = value;
		}
		/// <summary>
		/// Создаем очередь Aukro провайдера для создания новых/обновления существующих аукционов
		/// </summary>
		private void CreateAuctionsEvent(object sender, EventArgs e) {
			if(ReadOnly) return;
			// The selected products are gathered into a manually filled collection and passed to
			// the auction module, addressed by GUID.
			ProductCollection products = new ProductCollection(Infrastructure.BusinessCore, "products");
			products.ManuallyFilled = true;
			for(int i = 0; i < DataGrid.SelectedRows.Count; i++) {
				products.Add(DataCollection[DataGrid.SelectedRows[i].Index] as Product);
			}
			InstanceInfo.Invoker.InvokeModuleMethod(new Guid("{1D518F87-CD77-405d-97EE-C0621487B444}"), "CreateAuctions", products);
		}
		/// <summary>
		/// The two end price columns are handled here, and any other column goes to the base class.
		/// The value of the clicked row is taken as a price. When that side is int.MinValue, it is
		/// computed from the other side through the VAT rate.
		/// </summary>
		protected override void MassFieldReplace(int RowID, int ColumnID, bool Rewrite) {
			if(ReadOnly) return;
			Quaretix.InShop.Designer.GUI.Components.GridColumn col = DataGrid.GridDefinition.Columns[ColumnID];
			if(col.MassReplaceDisabled) {
				StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(0), string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2589), InstanceInfo.Infrastructure.LanguageManager.GetString(col.NameTextID)), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			if(col.Name.ToLower() == "endprice" || col.Name.ToLower() == "endpricewithvat") {
				double price = int.MinValue;
				Product prd = (GetItemFromCollection(RowID) as Product);
				if(col.Name.ToLower() == "endprice" ? prd.EndPriceValue != int.MinValue : prd.EndPriceValueWithVat != int.MinValue) {
					if(col.Name.ToLower() == "endprice")
						price = prd.EndPriceValue;
					else
						price = prd.EndPriceValueWithVat;
				} else {
					CountryVATRate countryVATRate = (Infrastructure.BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(prd.IDVATRate));
					if(countryVATRate == null)
						price = int.MinValue;
					else {
						CalcPrice cp = new CalcPrice(Infrastructure.BusinessCore, prd.Currency == null ? Infrastructure.BusinessCore.PriceModule.ActiveCurrency : prd.Currency, countryVATRate);
						cp.Value = prd.EndPriceValue;
						cp.ValueWithVat = prd.EndPriceValueWithVat;
						cp.CalculatePricesForVat(countryVATRate);
						if(col.Name.ToLower() == "endprice")
							price = cp.Value == int.MinValue ? int.MinValue : cp.Value;
						else
							price = cp.ValueWithVat == int.MinValue ? int.MinValue : cp.ValueWithVat;
					}
				}
				Cursor.Current = Cursors.WaitCursor;
				WaitFormHelper wf = new WaitFormHelper(Infrastructure, false);
				int count = 0;
				try {
					wf.SetInfoLabel(Infrastructure.LanguageManager.GetString(2545));
					wf.SetProgressBarMaxValue(DataGrid.SelectedRows.Count);
					wf.Show();

					for(int i = 0; i < DataGrid.SelectedRows.Count; i++) {
						// The clicked row is skipped. Without Rewrite only rows whose cell is
						// empty receive the price. Each change adds a price in the active currency
						// to the row's end price list, and the collection is saved once after the
						// loop.
						if(RowID != DataGrid.SelectedRows[i].Index) {
							bool enableFilter = true;
							if(!Rewrite)
								enableFilter = DataGrid[ColumnID, DataGrid.SelectedRows[i].Index].Value == null;
							if(enableFilter) {
								Product row = DataCollection[DataGrid.SelectedRows[i].Index] as Product;
								PriceList pl = row.GetPriceListWithEndPricesEx();
								Price p = row.AddNewPrice(Infrastructure.BusinessCore.PriceModule.ActiveCurrency, pl);
								if(col.Name.ToLower() == "endprice")
									p.Value = price;
								else
									p.ValueWithVat = price;

								count++;
							}
						}
						wf.SetProgressBarValue(i);
					}
				} finally {
					wf.Hide();
					wf.Dispose();
					wf.Dispose();
					Cursor.Current = Cursors.Default;
				}
				DataCollection.BasicCollection.SaveCollection(true);
				RefreshGrid();
				StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(2547), string.Format(Infrastructure.LanguageManager.GetString(2546), count, (DataGrid.SelectedRows.Count - count)), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			} else {
				base.MassFieldReplace(RowID, ColumnID, Rewrite);
			}
		}

		/// <summary>
		/// Sets one parameter on each selected product. The wait form's Cancel stops the loop
		/// before the next product, and the changes made so far are still saved. A product counts
		/// as changed only when a value really differs, and the final dialog reports the changed
		/// products and the other selected rows.
		/// </summary>
		protected virtual void MassAssignParameterValue(Property property, PropertyTextValue textValue, object value, ParameterAssignMode mode) {
			if(ReadOnly) return;
			try {
				Cursor.Current = Cursors.WaitCursor;
				WaitFormHelper wf = new WaitFormHelper(Infrastructure, false, true);
				wf.OnCancel += new EventHandler(Wf_OnCancel);
				int count = 0;
				int failure = 0;
				bool actionStopped = false;
				try {
					wf.SetInfoLabel(Infrastructure.LanguageManager.GetString(2545));
					wf.SetProgressBarMaxValue(DataGrid.SelectedRows.Count);
					wf.Show();
					IsMassActionRunning = true;
					for(int i = 0; i < DataGrid.SelectedRows.Count; i++) {
						if(IsMassActionStopping()) {
							actionStopped = true;
							break;
						}
						Product row = DataCollection[DataGrid.SelectedRows[i].Index] as Product;
						bool enableFilter = true;
						ProductPropertyRefinement productPropertyRefinement = null;
						productPropertyRefinement = row.ProductParameters.FindByProperty(property.IDProperty);
						if(mode == ParameterAssignMode.ONLYWHENMISSING) {
							enableFilter = productPropertyRefinement == null || productPropertyRefinement.IsEmpty();
						}
						bool isChanged = false;
						bool isCreated = false;
						if(enableFilter) {

							// A missing parameter is created only when some value is given.
							// Without any value, a missing parameter leaves the product unchanged,
							// and an existing one is removed unless the mode is APPENDVALUE.
							if(productPropertyRefinement == null &&
								(textValue != null || value != null)) { // need to initialize
								productPropertyRefinement = row.AddNewProductParameter(property);
								isCreated = true;
								isChanged = true;
							}
							if(productPropertyRefinement == null) {
								isChanged = false;
								enableFilter = false;
							} else {
								if(textValue == null && value == null) {
									if(mode != ParameterAssignMode.APPENDVALUE) {
										row.ProductParameters.Remove(productPropertyRefinement);
										isChanged = true;
										enableFilter = false;
									}
								}
							}
							if(enableFilter) {
								// Each simple type is written only when it differs from the stored
								// value. The ranges are applied only when the value is a Tuple of
								// the matching type. Text with a null value removes the default
								// text value.
								switch((EnumPropertyType)property.Type) {
									case EnumPropertyType.Bool:
										bool b = Convert.ToBoolean(value);
										if(productPropertyRefinement.DB_DefaultBool != b) {
											productPropertyRefinement.DB_DefaultBool = b;
											isChanged = true;
										}
										break;
									case EnumPropertyType.Date:
										DateTime dt = Convert.ToDateTime(value);
										if(productPropertyRefinement.DB_DefaultDate != dt) {
											productPropertyRefinement.DB_DefaultDate = dt;
											isChanged = true;
										}
										break;
									case EnumPropertyType.Float:
										double fl = Convert.ToDouble(value);
										if(fl != productPropertyRefinement.DB_DefaultNumber) {
											productPropertyRefinement.DB_DefaultNumber = fl;
											isChanged = true;
										}
										break;
									case EnumPropertyType.FloatRange:
										if(value is Tuple<double, double>) {
											Tuple<double, double> tup = value as Tuple<double, double>;
											if(productPropertyRefinement.DB_NumberFrom != tup.Item1
												|| productPropertyRefinement.DB_NumberTo != tup.Item2) {
												productPropertyRefinement.DB_NumberFrom = tup.Item1;
												productPropertyRefinement.DB_NumberTo = tup.Item2;
												isChanged = true;
											}
										}
										break;
									case EnumPropertyType.DateRange:
										if(value is Tuple<DateTime, DateTime>) {
											Tuple<DateTime, DateTime> tup = value as Tuple<DateTime, DateTime>;
											if(productPropertyRefinement.DB_DateFrom != tup.Item1
												|| productPropertyRefinement.DB_DateTo != tup.Item2) {
												productPropertyRefinement.DB_DateFrom = tup.Item1;
												productPropertyRefinement.DB_DateTo = tup.Item2;
												isChanged = true;
											}
										}
										break;
									case EnumPropertyType.Text:
										if(value != null) {
											if(productPropertyRefinement.DefaultPropertyTextValue == null) {
												productPropertyRefinement.DefaultPropertyTextValue = new PropertyTextValue(Infrastructure.BusinessCore);
												productPropertyRefinement.DefaultPropertyTextValue.Property = property;
												isChanged = true;
											}
											string s = Convert.ToString(value);
											if(s != productPropertyRefinement.DefaultPropertyTextValue.Value) {
												productPropertyRefinement.DefaultPropertyTextValue.Value = s;
												isChanged = true;
											}
										} else {
											if(productPropertyRefinement.DefaultPropertyTextValue != null) {
												productPropertyRefinement.DefaultPropertyTextValue = null;
												isChanged = true;
											}
										}
										break;
									case EnumPropertyType.SelectionFromList:
										if(textValue != null) {
											// Rebuilding is needed in OVERWRITE mode or when the
											// parameter has no values yet. In APPENDVALUE mode it
											// is also needed when the value is not yet among the
											// list entries.
											bool dataCreatedFromScratch = (mode == ParameterAssignMode.OVERWRITE ||
												(productPropertyRefinement.ProductPropertyTextValueRefinements.Count == 0 && productPropertyRefinement.DefaultPropertyTextValue == null));
											if(!dataCreatedFromScratch && mode == ParameterAssignMode.APPENDVALUE) {
												ProductPropertyTextValueRefinement existingPropertyTextValue = productPropertyRefinement.ProductPropertyTextValueRefinements.FindByTextValueID(textValue.IDPropertyTextValue);
												dataCreatedFromScratch = existingPropertyTextValue == null;
											}
											if(dataCreatedFromScratch) {
												if(productPropertyRefinement.DefaultPropertyTextValue == null &&
													productPropertyRefinement.ProductPropertyTextValueRefinements.Count == 0) {
													productPropertyRefinement.DefaultPropertyTextValue = textValue;
													isChanged = true;
												} else {
													if(mode == ParameterAssignMode.OVERWRITE) {
														if(productPropertyRefinement.DefaultPropertyTextValue == null ||
															productPropertyRefinement.DefaultPropertyTextValue.IDPropertyTextValue != textValue.IDPropertyTextValue) {
															productPropertyRefinement.DefaultPropertyTextValue = textValue;
															isChanged = true;
														}
														if(productPropertyRefinement.ProductPropertyTextValueRefinements.Count > 1) {
															productPropertyRefinement.ProductPropertyTextValueRefinements.ClearItems();
															productPropertyRefinement.DefaultPropertyTextValue = textValue;
															isChanged = true;
														}
													} else if(mode == ParameterAssignMode.APPENDVALUE) {
														// Appending to a parameter with a single default
														// value moves it into the list. For example, default
														// A with B appended leaves no default and the list
														// [A, B]. Appending A to default A changes nothing.
														if(productPropertyRefinement.DefaultPropertyTextValue != null) {
															PropertyTextValue existingValue = productPropertyRefinement.DefaultPropertyTextValue;
															if(existingValue.IDPropertyTextValue != textValue.IDPropertyTextValue) {
																productPropertyRefinement.DefaultPropertyTextValue = null;
																productPropertyRefinement.AddProductPropertyTextValueRefinement(existingValue);
																productPropertyRefinement.AddProductPropertyTextValueRefinement(textValue);
																isChanged = true;
															} else {
																// passed value is already assigned
																// do nothing
															}
														} else {
															ProductPropertyTextValueRefinement newItem = productPropertyRefinement.AddProductPropertyTextValueRefinement(textValue);
															if(newItem.GetTotalSaveState() == EnumSaveState.Inserted)
																isChanged = true;
														}
													}
												}
											}
										} else {
											// A list parameter given no text value loses both its
											// default and all list entries.
											if(productPropertyRefinement.DefaultPropertyTextValue != null ||
												productPropertyRefinement.ProductPropertyTextValueRefinements.Count > 0) {
												productPropertyRefinement.DefaultPropertyTextValue = null;
												productPropertyRefinement.ProductPropertyTextValueRefinements.ClearItems();
												isChanged = true;
											}
										}
										break;

								}
							}
						}
						if(isChanged)
							count++;
						else
							failure++;
						wf.SetProgressBarValue(i);
					}
				} finally {
					wf.Hide();
					wf.Dispose();
					Cursor.Current = Cursors.Default;
					IsMassActionRunning = false;
				}
				DataCollection.BasicCollection.SaveCollection(true);
				RefreshGrid();
				if(!actionStopped)
					StandardHTMLDialog.Show(getText("captionMassAction"), string.Format(Infrastructure.LanguageManager.GetString(2546), count, (DataGrid.SelectedRows.Count - count)), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				else
					StandardHTMLDialog.Show(getText("captionMassAction"), string.Format(getText("MassActionCancelled"), count, (DataGrid.SelectedRows.Count - count)), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			} catch(Exception) {
				StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(2547), Infrastructure.LanguageManager.GetString(2548), MessageBoxButtons.OK);
			}
		}

		void Wf_OnCancel(object sender, EventArgs e) {
			// Stopping the mass action is only requested here. The loops check
			// IsMassActionStopping before each product.
			CancelMassAction();
		}

		/// <summary>
		/// Adds or removes coupled products of the chosen kinds on each selected product. The
		/// selected products' IDs are collected into an array for lookup. Each changed product is
		/// saved at once, and the collection is saved again after the loop.
		/// </summary>
		protected virtual void DoMassAddClearCoupledProducts(IEnumerable<CoupledProduct.EnumCoupledSignficance> significances, List<Product> selectedProducts, MassUpdateCoupledProductsForm.AddRemoveMode mode) {
			if(ReadOnly) return;
			try {
				Cursor.Current = Cursors.WaitCursor;
				WaitFormHelper wf = new WaitFormHelper(Infrastructure, false, true);
				wf.OnCancel += new EventHandler(Wf_OnCancel);
				int count = 0;
				int failure = 0;
				bool actionStopped = false;
				try {
					wf.SetInfoLabel(Infrastructure.LanguageManager.GetString(2545));
					wf.SetProgressBarMaxValue(DataGrid.SelectedRows.Count);
					wf.Show();
					int[] iids = null;
					if(selectedProducts != null && selectedProducts.Count > 0) {
						iids = new int[selectedProducts.Count];
						for(int i = 0; i < selectedProducts.Count; i++)
							iids[i] = selectedProducts[i].IDProduct;
					}
					IsMassActionRunning = true;
					for(int i = 0; i < DataGrid.SelectedRows.Count; i++) {
						if(IsMassActionStopping()) {
							actionStopped = true;
							break;
						}
						Product row = DataCollection[DataGrid.SelectedRows[i].Index] as Product;
						bool changedProduct = false;
						foreach(CoupledProduct.EnumCoupledSignficance significance in significances) {
							CoupledProductCollection col = row.GetCoupledProductsCollection(significance);
							if(col != null) {
								if(mode == MassUpdateCoupledProductsForm.AddRemoveMode.REMOVE) {
									if(col.Count > 0) {
										// In remove mode without chosen products all links are
										// cleared. Otherwise only the links to chosen products are
										// removed, going backwards so that RemoveAt keeps the
										// remaining indexes valid.
										if(selectedProducts == null || selectedProducts.Count == 0) {
											col.ClearItems();
											changedProduct = true;
										} else {
											for(int j = col.Count - 1; j >= 0; j--) {
												CoupledProduct cp = col[j];
												if(Array.IndexOf(iids, cp.BandedProduct.IDProduct) != -1) {
													col.RemoveAt(j);
													changedProduct = true;
												}
											}
										}
									}
								} else if(selectedProducts != null && selectedProducts.Count > 0) {
									for(int j = 0; j < selectedProducts.Count; j++) {
										Product prd = selectedProducts[j];
										// A product is never linked to itself. A link counts as a
										// change only when AddNewCoupledProduct reports it as
										// newly inserted.
										if(prd.IDProduct != row.IDProduct) {
											CoupledProduct cp = row.AddNewCoupledProduct(prd, significance);
											if(cp.IsInserted)
												changedProduct = true;
										}
									}
								}
							}
						}
						if(changedProduct) {
							row.Save();
							count++;
						} else
							failure++;
						wf.SetProgressBarValue(i);
					}
				} finally {
					wf.Hide();
					wf.Dispose();
					Cursor.Current = Cursors.Default;
					IsMassActionRunning = false;
				}
				DataCollection.BasicCollection.SaveCollection(true);
				RefreshGrid();
				if(!actionStopped)
					StandardHTMLDialog.Show(getText("captionMassAction"), string.Format(Infrastructure.LanguageManager.GetString(2546), count, (DataGrid.SelectedRows.Count - count)), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				else
					StandardHTMLDialog.Show(getText("captionMassAction"), string.Format(getText("MassActionCancelled"), count, (DataGrid.SelectedRows.Count - count)), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			} catch(Exception) {
				StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(2547), Infrastructure.LanguageManager.GetString(2548), MessageBoxButtons.OK);
			}
		}

		private void MassAssignParameterValue() {
			if(ReadOnly) return;
			MassAssignParameterForm frm = new MassAssignParameterForm();
			if(frm.ShowDialog(this) == DialogResult.OK) {
				MassAssignParameterValue(frm.Parameter, frm.PropertyTextValue, frm.Value, frm.Mode);
			}
		}

		private void MassAddCoupledProducts() {
			if(ReadOnly) return;
			// The add dialog sets ADD mode explicitly. The clear dialog below uses the form's
			// default mode, but REMOVE is what is passed on.
			MassUpdateCoupledProductsForm frm = new MassUpdateCoupledProductsForm();
			frm.ProductsCount = DataGrid.SelectedRows.Count;
			frm.Mode = MassUpdateCoupledProductsForm.AddRemoveMode.ADD;
			if(frm.ShowDialog(this) == DialogResult.OK) {
				if(frm.Significances.Count > 0)
					DoMassAddClearCoupledProducts(frm.Significances, frm.BandedProducts, MassUpdateCoupledProductsForm.AddRemoveMode.ADD);
			}
		}
		private void MassClearCoupledProducts() {
			if(ReadOnly) return;
			MassUpdateCoupledProductsForm frm = new MassUpdateCoupledProductsForm();
			frm.ProductsCount = DataGrid.SelectedRows.Count;
			if(frm.ShowDialog(this) == DialogResult.OK) {
				if(frm.Significances.Count > 0)
					DoMassAddClearCoupledProducts(frm.Significances, frm.BandedProducts, MassUpdateCoupledProductsForm.AddRemoveMode.REMOVE);
			}
		}

		private bool CheckRestrictions() {
			bool res = true;
			try {
				MSRestrictions.Instance.TryLoadData();
				// Demo installations have no product limit. An exception is logged, and the result
				// stays true, so the action is allowed.
				if(MSRestrictions.Instance.IsDemo) {
					res = true;
				} else {
					res = CheckProductCountRestriction(true);
				}
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex, Infrastructure);
			}
			return res;
		}

		private bool CheckProductCountRestriction(bool showMessage) {
			bool res = true;
			Quaretix.InShop.Designer.DesignerGlobalConstants.Constants.EnumLicence licence;
			int? maxVal = MSRestrictions.Instance.GetIntRestrictionValue("product_count", out licence);
			// The limit is compared with the number of items in the loaded collection. For
			// example, a limit of 100 blocks adding once 100 products are loaded. Without a limit,
			// or without a loaded collection, the action is allowed.
			if(maxVal != null && DataCollection != null) {
				int maxCount = maxVal.Value;
				int currentCount = DataCollection.Count;
				if(currentCount >= maxCount) {
					res = false;
					if(showMessage) {
						StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(0),
							string.Format(Infrastructure.LanguageManager.GetString(3792),
									 Infrastructure.LanguageManager.GetString(3796),
									 currentCount,
									 maxCount,
									 MSRestrictions.Instance.Licence,
									 licence),
							 MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
				} else
					res = true;
			}
			return res;
		}

		private bool CheckUsedPriceListCountRestriction(bool showMessage) {
			bool res = true;
			Quaretix.InShop.Designer.DesignerGlobalConstants.Constants.EnumLicence licence;
			// Compares the largest number of price lists used by one product with the license
			// limit. When getUsedPriceLists fails it returns -1, which is below any positive
			// limit.
			int? maxVal = MSRestrictions.Instance.GetIntRestrictionValue("usedpricelist_count", out licence);
			if(maxVal != null) {
				int maxCount = maxVal.Value;
				int currentCount = getUsedPriceLists();
				if(currentCount >= maxCount) {
					res = false;
					if(showMessage) {
						StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(0),
						string.Format(Infrastructure.LanguageManager.GetString(3792),
									 getText("Restrictions.UsedPriceLists", "použitých cenových hladin"),
									 currentCount,
									 maxCount,
									 MSRestrictions.Instance.Licence,
									 licence),
							 MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
				} else
					res = true;
			}
			return res;
		}

		public int getUsedPriceLists() {
			// The query counts the distinct price lists per non-deleted product and takes the
			// largest count. Any exception gives -1.
			string sql_query =
				@"select max(PriceListCount) 
from(
Select count(DISTINCT Price.intIDPriceList) as PriceListCount
from Price WITH (NOLOCK)  
	INNER JOIN Product WITH (NOLOCK) ON Product.intIDProduct = Price.intIDProduct 
	INNER JOIN ISObject WITH (NOLOCK)  ON ISObject.intIDISObject = Product.intIDISObject and ISObject.bitIsDeleted=0
group by Price.intIDProduct	
) as T
";
			try {
				return InstanceInfo.Infrastructure.DbEngine.ExecuteNonQuery(System.Data.CommandType.Text, sql_query);
			} catch(Exception) {
				return -1;
			}
		}
		public int getProductCountWithMorePriceLists(int allowedPriceListCount) {
			// The query counts products that use more distinct price lists than allowed. It has no
			// join to ISObject, so deleted products are counted too. Any exception gives -1.
			string sql_query =
				@"select count(*) from ( 
   select intIDProduct, count(Distinct intIDPriceList) as UsedPriceLists 
   from Price WITH (NOLOCK) 
   Group by intIDProduct 
    HAVING Count(Distinct intIDPriceList)>@intAllowedPriceListCount 
      ) as T ";
			try {
				int result = InstanceInfo.Infrastructure.DbEngine.ExecuteNonQuery(System.Data.CommandType.Text, sql_query,
					new System.Data.SqlClient.SqlParameter("@intAllowedPriceListCount", allowedPriceListCount));
				return result;
			} catch(Exception) {
				return -1;
			}
		}
		protected override void PaintCellBitmap(object sender, PaintCellBitmapEventArgs e) {
			base.PaintCellBitmap(sender, e);
			// The first displayed column gets image 0 drawn at x = 6. CellValueNeeded pads that
			// column's text with spaces so that the image has room.
			if(DataGrid.GridDefinition.Columns[e.GridViewCellPaintingEventArgs.ColumnIndex].DisplayIndex == 0) {
				e.ImageIndex = 0; e.ImageXPos = 6;
			}
		}



		/// <summary>
		/// Follows the mouse. The image is assigned on every call, but the tooltip text is set only
		/// when the hovered product changes for that column, as tracked by lastpc and lastth.
		/// </summary>
		protected override void CellToolTipTextNeeded(object sender, DataGridViewCellMouseEventArgs e) {
			if(e.RowIndex > -1 && e.ColumnIndex > -1) {
				if(Tip == null) {
					Tip = new MKToolTip();
				}
				string name = DataGrid.GridDefinition.Columns[e.ColumnIndex].Name;
				if(name == "picture") {
					Tip.OwnerDraw = true;
					Tip.Image = ShowPicture(false, DataCollection[e.RowIndex] as Product);
					if(lastpc != (DataCollection[e.RowIndex] as Product).PrimaryKey) {
						Tip.SetToolTip(DataGrid, (DataCollection[e.RowIndex] as Product).Picture);
						lastpc = (DataCollection[e.RowIndex] as Product).PrimaryKey;
						lastth = 0;
					}
				} else if(name == "thumbnail") {
					Tip.OwnerDraw = true;
					Tip.Image = ShowPicture(true, DataCollection[e.RowIndex] as Product);
					if(lastth != (DataCollection[e.RowIndex] as Product).PrimaryKey) {
						Tip.SetToolTip(DataGrid, (DataCollection[e.RowIndex] as Product).Thumbnail);
						lastth = (DataCollection[e.RowIndex] as Product).PrimaryKey;
						lastpc = 0;
					}
				}
			}
		}
		/// <summary>
		/// Sets the image and text every time, and updates lastpc and lastth so that the
		/// mouse-driven handler does not set the same tooltip again.
		/// </summary>
		protected override void CellToolTipTextNeededForToolTip(object sender, DataGridViewCellToolTipTextNeededEventArgs e) {
			try {
				if(e.RowIndex > -1 && e.ColumnIndex > -1) {
					if(Tip == null) {
						Tip = new MKToolTip();
					}
					string name = DataGrid.GridDefinition.Columns[e.ColumnIndex].Name;
					if(name == "picture") {
						Tip.OwnerDraw = true;
						Tip.Image = ShowPicture(false, DataCollection[e.RowIndex] as Product);
						Tip.SetToolTip(DataGrid, (DataCollection[e.RowIndex] as Product).Picture);
						lastpc = (DataCollection[e.RowIndex] as Product).PrimaryKey;
						lastth = 0;
					} else if(name == "thumbnail") {
						Tip.OwnerDraw = true;
						Tip.Image = ShowPicture(true, DataCollection[e.RowIndex] as Product);
						Tip.SetToolTip(DataGrid, (DataCollection[e.RowIndex] as Product).Thumbnail);
						lastth = (DataCollection[e.RowIndex] as Product).PrimaryKey;
						lastpc = 0;
					}
				}
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex);
			}
		}
		private void menuOverPrice_Click(object sender, EventArgs e) {
			MassOverValue();
		}
		private void menuCurr_Click(object sender, EventArgs e) {
			FilterToolbarControl_OnCurrencyRateClick(sender, e);
		}
		private void mDeleteFromDep_Click(object sender, EventArgs e) {
			DeleteFromDepartment(true);
		}
		private void mGenThumbs_Click(object sender, EventArgs e) {
			try {
				if(DataGrid.SelectedRows.Count > 0) {
					// The selection is saved before the thumbnail dialog and its rows are selected
					// again afterwards.
					DataGridViewSelectedRowCollection Selection = DataGrid.SelectedRows;
					ThumbFormAll frm = new ThumbFormAll();
					frm.Infrastructure = InstanceInfo.Infrastructure;
					frm.CodeBook = this;
					frm.ShowDialog(this);
					foreach(DataGridViewRow row in Selection) {
						DataGrid.Rows[row.Index].Selected = true;
					}
				}
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex, Infrastructure);
			}
		}
		private void mSetLoyaltyEnabled_Click(object sender, EventArgs e) {
			if(ReadOnly) return;
			foreach(DataGridViewRow item in DataGrid.SelectedRows) {
				Product pr = DataCollection[item.Index] as Product;
				// CanBuyForPoints uses 1 for allowed, 2 for not allowed and 0 for not set, as
				// CellValueNeeded shows. Each product is saved on its own.
				pr.CanBuyForPoints = 1;
				pr.Save();
			}
		}
		private void mSetLoyaltyDisabled_Click(object sender, EventArgs e) {
			if(ReadOnly) return;
			foreach(DataGridViewRow item in DataGrid.SelectedRows) {
				Product pr = DataCollection[item.Index] as Product;
				pr.CanBuyForPoints = 2;
				pr.Save();
			}
		}
		private void mSetPointPrice_Click(object sender, EventArgs e) {
			if(ReadOnly) return;
			List<Product> products = new List<Product>();
			foreach(DataGridViewRow item in DataGrid.SelectedRows) {
				Product pr = DataCollection[item.Index] as Product;
				products.Add(pr);
			}
			PriceInPoints priceInPointsForm = new PriceInPoints(products);
			priceInPointsForm.ShowDialog();
		}
		void menu_Click(object sender, EventArgs e) {
			if(ReadOnly) return;
			try {
				DeleteFromLevel(true);
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex);
			}
		}
		private void menu_CloneWithoutPictures(object sender, EventArgs e) {
			if(ReadOnly) return;
			PrepareProductClone(false);
		}
		private void menu_Clone(object sender, EventArgs e) {
			if(ReadOnly) return;
			PrepareProductClone(true);
		}

		private void PrepareProductClone(bool withOtherFiles) {
			if(ReadOnly) return;
			// Cloning checks the license limit and asks for confirmation when more than one row is
			// selected. withOtherFiles decides whether the clone also gets the pictures.
			if(CheckRestrictions()) {
				if(DataGrid.SelectedRows.Count > 1) {
					if(StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(0), string.Format(Infrastructure.LanguageManager.GetString(3783), DataGrid.SelectedRows.Count), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
						return;
				}
				foreach(DataGridViewRow item in DataGrid.SelectedRows) {
					Product prduct = DataCollection[item.Index] as Product;
					Product res = prduct.CloneItem(withOtherFiles);
					AddCopyItem(res, prduct);
				}
			}
		}

		private void menu1_Click(object sender, EventArgs e) {
			if(ReadOnly) return;
			try {
				if(StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(2339),
					 string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2342), categoryTreeView.SelectedNode.Text),
					 MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
					return;
				AVCategoryTreeView.LevelTag tagLevel = categoryTreeView.SelectedNode.Tag as AVCategoryTreeView.LevelTag;
				Cursor.Current = Cursors.WaitCursor;
				Product prd;
				WaitFormHelper wf = new WaitFormHelper(Infrastructure, false);
				try {
					wf.SetInfoLabel(Infrastructure.LanguageManager.GetString(526));
					// Goes through every grid row, not only the selected ones, and removes each
					// product from the level of the selected tree node.
					wf.SetProgressBarMaxValue(DataGrid.Rows.Count);
					wf.Show();
					for(int i = 0; i < DataGrid.Rows.Count; i++) {
						prd = DataCollection[DataGrid.Rows[i].Index] as Product;
						prd.Inlevels.Refresh();
						for(int j = 0; j < prd.Inlevels.Count; j++) {
							if(prd.Inlevels[j].IDLevel == tagLevel.Level.PrimaryKey) {
								prd.Inlevels.Remove(j);
								break;
							}
						}
						wf.SetProgressBarValue(i);
					}
					this.DataCollection.SaveCollection(true);
					RefreshGrid();
				} finally {
					Cursor.Current = Cursors.Default;
					wf.Dispose();
				}
			} catch(Exception ex) {
				ProtocolSender.Instance.LogException(ex);
			}
		}

		/// <summary>
		/// Supplies cell values for the grid. Exceptions are reported only once, through
		/// _paintingErrorReported, so that repeated painting does not flood the log.
		/// </summary>
		protected override void CellValueNeeded(object sender, DataGridViewCellValueEventArgs e) {
			try {
				string colName = DataGrid.GridDefinition.Columns[e.ColumnIndex].Name;
				Product product;
				DataGridViewColumn col = DataGrid.Columns[e.ColumnIndex];
				bool dataObjInstant = DataCollection != null && DataCollection.isObjectInstantiated(e.RowIndex);
				product = GetItemFromCollection(e.RowIndex) as Product;
				if(product == null)
					return;
				product = product as Product;
				switch(colName.ToLower()) {
					case "name":
						if(product != null) {
							// Without language attributes and without a name, a localized
							// placeholder text is shown instead of an empty cell.
							if(product.ProductBase.SelectedProductLangAttrs != null) {
								langAttrsType = 0;
								e.Value = product.Name;
							} else {
								langAttrsType = 2;
								if(!string.IsNullOrEmpty(product.Name)) {
									e.Value = product.Name;
									langAttrsType = 1;
								}
								if(langAttrsType == 2) {
									e.Value = InstanceInfo.Infrastructure.LanguageManager.GetString(711);
								}
							}
						}
						break;
					case "addedon":
						if(product != null)
							e.Value = product.AddedOn.ToLongDateString();
						break;
					case "action":
						e.Value = GetBoolColValue(product.Action, col);
						break;
					case "picture":
						e.Value = product.Picture;
						break;
					case "thumbnail":
						e.Value = product.Thumbnail;
						break;
					case "new":
						e.Value = GetBoolColValue(product.New, col);
						break;
					case "hidden":
						e.Value = GetBoolColValue(product.Hidden, col);
						break;
					case "notinstore":
						e.Value = GetBoolColValue(product.NotInStore, col);
						break;
					case "preparing":
						e.Value = GetBoolColValue(product.Preparing, col);
						break;
					case "pricehidden":
						e.Value = GetBoolColValue(product.PriceHidden, col);
						break;
					case "sale":
						e.Value = GetBoolColValue(product.Sale, col);
						break;
					case "saleforbidden":
						e.Value = GetBoolColValue(product.SaleForbidden, col);
						break;
					case "type":
						switch(product.Type) {
							case 1:
								e.Value = Infrastructure.LanguageManager.GetString(683);
								break;
							case 3:
								e.Value = Infrastructure.LanguageManager.GetString(684);
								break;
							case 2:
								e.Value = Infrastructure.LanguageManager.GetString(685);
								break;
							case 0:
								e.Value = Infrastructure.LanguageManager.GetString(686);
								break;
						}
						break;
					case "endprice": {
							// When the net end price is int.MinValue, it is computed from the
							// gross price through the VAT rate of the active VAT country. The cell
							// stays empty when no rate matches or the result is still
							// int.MinValue. The gross column below works the same way the other
							// way round.
							if(product.EndPriceValue != int.MinValue)
								e.Value = Infrastructure.BusinessCore.PriceModule.ActiveCurrency.FormatPrice(product.EndPriceValue);
							else {
								CountryVATRate countryVATRate = (Infrastructure.BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(product.IDVATRate));
								if(countryVATRate == null)
									e.Value = null;
								else {
									CalcPrice cp = new CalcPrice(Infrastructure.BusinessCore, product.Currency == null ? Infrastructure.BusinessCore.PriceModule.ActiveCurrency : product.Currency, countryVATRate);
									cp.Value = product.EndPriceValue;
									cp.ValueWithVat = product.EndPriceValueWithVat;
									cp.CalculatePricesForVat(countryVATRate);
									e.Value = cp.Value == int.MinValue ? null : Infrastructure.BusinessCore.PriceModule.ActiveCurrency.FormatPrice(cp.Value);
								}
							}
						}
						break;
					case "endpricewithvat": {
							product = (Product)product;
							if(product.EndPriceValueWithVat != int.MinValue)
								e.Value = Infrastructure.BusinessCore.PriceModule.ActiveCurrency.FormatPrice(product.EndPriceValueWithVat);
							else {
								CountryVATRate countryVATRate = (Infrastructure.BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(product.IDVATRate));
								if(countryVATRate == null)
									e.Value = null;
								else {
									CalcPrice cp = new CalcPrice(Infrastructure.BusinessCore, product.Currency == null ? Infrastructure.BusinessCore.PriceModule.ActiveCurrency : product.Currency, countryVATRate);
									cp.Value = product.EndPriceValue;
									cp.ValueWithVat = product.EndPriceValueWithVat;
									cp.CalculatePricesForVat(countryVATRate);
									e.Value = cp.ValueWithVat == int.MinValue ? null : Infrastructure.BusinessCore.PriceModule.ActiveCurrency.FormatPrice(cp.ValueWithVat);
								}
							}
						}
						break;
					case "actionprice": {
							double tmpPrice = int.MinValue;
							bool isValidValue;
							bool isValidValueWithVAT;
							// Shows the action price from getActionCalcPrice when that side is
							// valid. Otherwise it shows the computed value if one exists, and
							// otherwise the cell stays empty.
							CalcPrice cp = getActionCalcPrice(product, out isValidValue, out isValidValueWithVAT);
							if(isValidValue) tmpPrice = cp.Value;
							else if(cp.Value != int.MinValue) {
								tmpPrice = cp.Value;
							}
							if(tmpPrice != int.MinValue)
								e.Value = Infrastructure.BusinessCore.PriceModule.ActiveCurrency.FormatPrice(tmpPrice);
							else
								e.Value = null;
						}
						break;

					case "actionpricewithvat": {
							double tmpPrice = int.MinValue;
							bool isValidValue;
							bool isValidValueWithVAT;
							CalcPrice cp = getActionCalcPrice(product, out isValidValue, out isValidValueWithVAT);
							if(isValidValueWithVAT) tmpPrice = cp.ValueWithVat;
							else if(cp.ValueWithVat != int.MinValue) {
								tmpPrice = cp.ValueWithVat;
							}
							if(tmpPrice != int.MinValue)
								e.Value = Infrastructure.BusinessCore.PriceModule.ActiveCurrency.FormatPrice(tmpPrice);
							else
								e.Value = null;
						}
						break;

					case "kind":
						switch(product.Kind) {
							case 1: e.Value = Infrastructure.LanguageManager.GetString(687); break;
							case 0: e.Value = Infrastructure.LanguageManager.GetString(688); break;
							case 2: e.Value = Infrastructure.LanguageManager.GetString(689); break;
							case 3: e.Value = Infrastructure.LanguageManager.GetString(4365); break;
							case 4: e.Value = Infrastructure.LanguageManager.GetString(4366); break;
							case 5: e.Value = Infrastructure.LanguageManager.GetString(4367); break;
						}
						break;
					case "amountinstore":
						// A stock amount of int.MinValue is shown as a localized text instead of a
						// number.
						if(product.AmountInStore == int.MinValue) {
							e.Value = Infrastructure.LanguageManager.GetString(73);
						} else
							e.Value = product.AmountInStore;
						break;
					case "actiondiscountvalue":
						if(product.ActionDiscountValue != int.MinValue) {
							e.Value = string.Format("{0:0.##}%", product.ActionDiscountValue);
						}
						break;
					case "priceinpoints":
						product = GetItemFromCollection(e.RowIndex) as Product;
						if(product.PriceInPoints == int.MinValue) {
							// Without its own points price, the product's price in points is asked
							// from the loyalty module.
							e.Value = Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("LoyaltySettingsModule", "GetProductPriceInPoints", new object[] { product });
						} else
							e.Value = product.PriceInPoints;
						break;
					case "canbuyforpoints":
						if(col is DataGridViewCheckBoxColumn) {
							// In a checkbox column a value of 0 shows an unset box (null). A text
							// column shows an empty string for 0.
							e.Value = product.CanBuyForPoints == 1;
							if(product.CanBuyForPoints == 0) e.Value = null;
						} else {
							if(product.CanBuyForPoints == 1) e.Value = FormatBoolean(true);
							else if(product.CanBuyForPoints == 2) e.Value = FormatBoolean(false);
							else e.Value = string.Empty;
						}
						break;
					default:
						base.CellValueNeeded(sender, e);
						break;
				}
				// The first displayed column is padded with eight spaces so that the image drawn
				// by PaintCellBitmap does not cover the text.
				if(DataGrid.Columns[e.ColumnIndex].DisplayIndex == 0)
					e.Value = "        " + e.Value;
			} catch(Exception ex) {
				if(!_paintingErrorReported) {
					ProtocolSender.Instance.Logger(ex, Infrastructure);
					_paintingErrorReported = true;
				}
			}
		}
		/// <summary>
		/// The action price is the price in the default action price list, in the product's
		/// currency or else the active one, at amount 0. It is used when it has a value and, if the
		/// action discount limit applies, the discount is valid. Otherwise the end price with any
		/// valid action discount is used. The flags report which sides had real values.
		/// </summary>
		private CalcPrice getActionCalcPrice(Product product, out bool isValidValue, out bool isValidValueWithVAT) {
			isValidValue = false;
			isValidValueWithVAT = false;
			Product prd = product;
			Currency currency = prd.Currency;
			if(currency == null)
				currency = Infrastructure.BusinessCore.PriceModule.ActiveCurrency;
			CountryVATRate countryVATRate = (Infrastructure.BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(prd.IDVATRate));
			CalcPrice cp;
			int defaultActionPriceList = -1;
			if(Infrastructure.BusinessCore.PriceModule.DefaultActionPriceList != null)
				defaultActionPriceList = Infrastructure.BusinessCore.PriceModule.DefaultActionPriceList.IDPriceList;
			Price actionPrice = ((ProductPriceCollection)prd.Prices).FindPrice(currency.IDCurrency, defaultActionPriceList, 0);
			bool enableActionPrice = (actionPrice != null && (actionPrice.Value != int.MinValue || actionPrice.ValueWithVat != int.MinValue));
			if(enableActionPrice) {
				if(Infrastructure.BusinessCore.PriceModule.UseActionDiscountLimitOnActionPrice && prd.ActionDiscount != null)
					enableActionPrice = prd.ActionDiscount.IsValidDiscount();
			}
			cp = new CalcPrice(Infrastructure.BusinessCore, currency, countryVATRate);
			if(!enableActionPrice) {
				cp.Value = prd.EndPriceValue;
				cp.ValueWithVat = prd.EndPriceValueWithVat;
				cp.CalculatePricesForVat(countryVATRate);
				if(prd.ActionDiscount != null && prd.ActionDiscount.IsValidDiscount()) {
					CalcPrice actionDiscount = cp.ApplyDiscount(prd.ActionDiscount, countryVATRate);
					cp.Add(actionDiscount);
				}

				isValidValue = (prd.EndPriceValue != int.MinValue);
				isValidValueWithVAT = (prd.EndPriceValueWithVat != int.MinValue);
			} else {
				cp.Value = actionPrice.Value;
				cp.ValueWithVat = actionPrice.ValueWithVat;
				isValidValue = (actionPrice.Value != int.MinValue);
				isValidValueWithVAT = (actionPrice.ValueWithVat != int.MinValue);
				cp.CalculatePricesForVat(countryVATRate);
			}
			return cp;
		}
		protected override void GridMenuOpen(object sender, System.ComponentModel.CancelEventArgs e) {
			base.GridMenuOpen(sender, e);
			foreach(ToolStripItem item in ContextMenuStrip.Items) {
				// Items tagged with the int 1 remove products from a level, so they are disabled
				// while the ROOT level is shown.
				if(item.Tag != null && item.Tag is int && (int)item.Tag == 1) {
					item.Enabled = (SourceLevel.Type != (int)EnumLevelType.ROOT);
				}
			}
		}
		#endregion

		private void InitializeComponent() {
			components = new Container();
			SuspendLayout();
			AutoScaleDimensions = new SizeF(6F, 13F);
			InfoPanelVisible = true;
			Name = "ProductsCodebook";
			ShowDetailClientArea = true;
			ResumeLayout(false);
		}

		internal void LockLastOpenedCategory() {
			// While this lock is set, the SourceLevel setter does not store the opened level as
			// the last opened category.
			_lastOpenedCategoryLocked = true;
		}
		internal void UnLockLastOpenedCategory() {
			_lastOpenedCategoryLocked = false;
		}

		#region temporary and main filters
		protected override void DoDeactivateMainFilters(string[] except, bool backupMainFilters) {
			base.DoDeactivateMainFilters(except, backupMainFilters);
			// Filtering is measured before the fields are cleared, and it includes filters named
			// in except. The data is requested again only when a main filter was set.
			bool wasFiltered = !string.IsNullOrEmpty(_flagFilter) || !string.IsNullOrEmpty(_discountFilter) || !string.IsNullOrEmpty(_unpreparedFilter) || !string.IsNullOrEmpty(_selectedCharFilter);
			if(!isInArray(except, "flags"))
				_flagFilter = string.Empty;
			if(!isInArray(except, "discountfilter"))
				_discountFilter = string.Empty;
			if(!isInArray(except, "unprepared"))
				_unpreparedFilter = string.Empty;
			if(!isInArray(except, "firstchar"))
				_selectedCharFilter = string.Empty;
			ResetPage();
			if(wasFiltered)
				DataRequested();
		}
		protected override bool GetIsTempFilter() {
			bool isTempFilter = base.GetIsTempFilter();
			// A temporary fast filter counts only while a fast filter is active on the toolbar.
			isTempFilter = isTempFilter
				|| !string.IsNullOrEmpty(_tempFlagFilter)
				|| !string.IsNullOrEmpty(_tempDiscountFilter)
				|| !string.IsNullOrEmpty(_tempUnpreparedFilter)
				|| _tempUnsortedFilter
				|| _tempMaxUsedPriceListsCount.HasValue
				|| (FilterToolbarControl.ActiveFastFilter != null && (_tempFastFilter != null || _isTempFilter));
			return isTempFilter;
		}
		protected override void DoDeactivateTempFilters(bool restore) {
			base.DoDeactivateTempFilters(restore);
			// Read after the base call but before the fields below are cleared, so this class's
			// own temporary filters count too.
			bool wasTempFilter = IsTempFilter;
			_tempFlagFilter = string.Empty;
			_tempDiscountFilter = string.Empty;
			_tempUnpreparedFilter = string.Empty;
			_tempMaxUsedPriceListsCount = null;
			if(_tempUnsortedFilter)
				FilterToolbarControl.ViewSortedButtonChecked = false;
			_tempUnsortedFilter = false;
			// A temporary search is undone by restoring the saved fast filter, or by clearing it
			// when restore is false, and the backup is then dropped.
			if(FilterToolbarControl.ActiveFastFilter != null && _tempFastFilter != null) {
				_tempFastFilter = null;
				if(restore)
					FilterToolbarControl.ActiveFastFilter = _backupFastFilter;
				else
					FilterToolbarControl.ActiveFastFilter = null;
				_backupFastFilter = null;
			}
			ResetPage();
			if(wasTempFilter)
				DataRequested();
		}
		internal void SetUnsortedFilter() {
			DataRequested();
			FilterToolbarControl.ViewSortedButtonChecked = true;
			ResetPage();
			EnsureData();
		}
		internal void SetTempUnsortedFilter() {
			DataRequested();
			_tempUnsortedFilter = true;
			ResetPage();
			FilterToolbarControl.ViewSortedButtonChecked = true;
		}
		internal void SetUnpreparedFilter(string type) {
			// An empty type or "all" only checks the toolbar button. Any other type is stored and
			// the data is reloaded.
			if(string.IsNullOrEmpty(type) || type == "all")
				FilterToolbarControl.ViewUnpreparedButtonChecked = true;
			else {
				_unpreparedFilter = type;
				ResetPage();
				PrepareData();
			}
		}
		internal void SetTempUnpreparedFilter(string type) {
			_tempUnpreparedFilter = type;
			DataRequested();
			EnsureData();
			TempFilterChanged();
		}
		internal void SetTempMaxPriceListsCountFilter(int value) {
			// Values of 0 or less are ignored, and the filter state is left as it is.
			if(value > 0) {
				_tempMaxUsedPriceListsCount = value;
				DataRequested();
				EnsureData();
				TempFilterChanged();
			}
		}
		internal void SetFlagFilter(string flagName) {
			_flagFilter = flagName;
			PrepareData();
		}
		internal void SetTempFlagFilter(string flagName) {
			_tempFlagFilter = flagName;
			PrepareData();
			TempFilterChanged();
		}
		internal void SetDiscountFilter(string value) {
			_discountFilter = value;
			PrepareData();
		}
		internal void SetTempDiscountFilter(string value) {
			_tempDiscountFilter = value;
			PrepareData();
			TempFilterChanged();
		}
		internal void SetTempSearchFilter(string searchFor) {
			// The original fast filter is saved only on the first temporary search, so a second
			// search still restores the filter that was active before any of them.
			if(_backupFastFilter == null)
				_backupFastFilter = FilterToolbarControl.ActiveFastFilter;
			FastFilter catNumFilter = FilterToolbarControl.FastFilters.Find(new Predicate<FastFilter>(isCatNumSearchFF));
			_tempFastFilter = catNumFilter;
			FilterToolbarControl.ActiveFastFilter = catNumFilter;
			FilterToolbarControl.FastFilterValue = searchFor;
			TempFilterChanged();
		}
		private bool isCatNumSearchFF(FastFilter ff) {
			if(ff.Filter.ContainsConstraint("ProductCatalogueNumber"))
				return true;
			else
				return false;
		}
		#endregion

		internal void OwnFieldsRenamed() {
			// Passes the field-rename notice to every open product edit form.
			foreach(MasterEditForm frm in openedForms) {
				ProductsCodebookEdit edit = frm.ClientUserControl as ProductsCodebookEdit;
				if(edit != null) {
					edit.OwnFieldsRenamed();
				}
			}
		}

		#region sorting
		protected override string[] getDefaultSortingConstraints() {
			return new string[] { "ProductCatalogueNumber" };
		}
		private bool isSortedByPrice() {
			string[] sortedBy = SortedBy;
			if(sortedBy != null && sortedBy.Length != 0) {
				// Only the first sort key is checked, case-insensitively. For example,
				// "ProductPriceManager" counts as a price sort.
				return sortedBy[0].ToUpper().Contains("PRICE");
			}
			return false;
		}
		protected override void ApplySortingConstraint() {
			base.ApplySortingConstraint();
			if(isSortedByPrice()) {
				// The client price ordering is rebuilt at most every ten minutes. A price sort
				// five minutes after the last rebuild reuses it, while one eleven minutes after
				// rebuilds it.
				if(_lastPriceReordering.AddMinutes(10) < DateTime.Now) {
					Infrastructure.BusinessCore.GenerateOrderingQByPriceForClient(false);
					_lastPriceReordering = DateTime.Now;
				}
			}
		}
		protected override bool IsCurrentSortEnabled(out string sortDisabledReason) {
			bool res = base.IsCurrentSortEnabled(out sortDisabledReason);
			// Price sorting is limited only without paging. It needs priceSorting and fewer than
			// 5000 items: 4999 may be sorted, 5000 may not.
			if(res && !IsPagingActive) {
				if(isSortedByPrice()) {
					if(priceSorting) {
						res = DataCollection.FullCount < 5000;
						if(!res)
							sortDisabledReason = getText("statusSortByPriceDisabledByAmount");
					} else {
						res = false;
						sortDisabledReason = getText("statusSortByPriceDisabledBySetting");
					}
				}
			}
			return res;
		}
		protected override void SortedColumnChanging(SortedColumnChangingEventArgs e) {
			base.SortedColumnChanging(e);
			// The same price rules are applied to a column about to be sorted, judged by its
			// constraint name and starting from what the base class decided.
			if(!IsPagingActive) {
				bool enabled = !e.SortDisabled;
				if(e.ConstraintName.ToUpper().Contains("PRICE")) {
					if(!priceSorting) {
						enabled = false;
						e.SortDisabledReason = getText("statusSortByPriceDisabledBySetting");
					} else {
						enabled = DataCollection.FullCount < 5000;
						if(!enabled)
							e.SortDisabledReason = getText("statusSortByPriceDisabledByAmount");
					}
				}
				e.SortDisabled = !enabled;
			}
		}
		#endregion
	}
}
