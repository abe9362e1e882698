/*
 * Handles the product editor's events. Dimension, packing and handling-flag inputs are copied into
 * the edited product, and the main category is marked in the category tree. It also drives the
 * storeroom amounts popup, filters the component list of the selected assembly, charts price
 * history from the catalogue web service and pages licence codes from the admin web service. Most
 * value handlers share one guard: they skip when ReadOnly is set, no product is loaded or
 * eventsDisabled is set, and otherwise write the value and call DataChanged. Remote results are
 * applied in callbacks or after an await, and licence code paging state lives in
 * _codesRequestResult and _currentCodesPageIndex.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Threading.Tasks;
using System.Web.Services;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules.CatalogueService;
using Quaretix.InShop.Designer.Modules.webadmin;
using Quaretix.InShop.Designer.Modules.Properties;
using Currency = Quaretix.InShop.BusinessLayer.Currency;

namespace Quaretix.InShop.Designer.Modules
{
	public partial class ProductsCodebookEdit : UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl, IChangesListener
	{
		/// <summary>
		/// Toggles the IsMain flag on the product's link to the clicked level. When the tree has no
		/// selected node, it uses the node kept in ctxTreeMenu.Tag. A main level gets a bold
		/// underlined font and a non-main linked level a plain bold one.
		/// </summary>
		private void tsSetAsMainCategory_Click(object sender, EventArgs e)
		{
			if (ReadOnly) return;
			TreeNode selNode = categoryTreeView.SelectedNode;
		    if (selNode == null) selNode = ctxTreeMenu.Tag as TreeNode;
            if (selNode != null)
			{
				AVCategoryTreeView.LevelTag levelTag = selNode.Tag as AVCategoryTreeView.LevelTag;
				// Looks up the product's own link to this level, so a level that is not linked to
				// the product changes nothing.
				Inlevels newMainLevelInProduct = ActualItemObject.Inlevels.FindByIDLevel(levelTag.Level.IDLevel);
				if (newMainLevelInProduct != null)
				{
					if (!newMainLevelInProduct.IsMain)
					{
						// Before the clicked level is promoted, the node of the level GetMainLevel
						// currently returns gets a bold-only font, which drops its underline. Only
						// fonts change here. The new font is built from the selected node's font.
						Level newMainLevel = ActualItemObject.GetMainLevel();
						if (newMainLevel != null && newMainLevel.IDLevel != levelTag.Level.IDLevel)
						{
							TreeNode newMainLevelNode = categoryTreeView.GetLevelNode(newMainLevel.IDLevel);
							if (newMainLevelNode != null)
							{
								newMainLevelNode.NodeFont = new Font(selNode.NodeFont, FontStyle.Bold);
							}
						}
					}
					// Toggling means a second click on the main level demotes it again.
					newMainLevelInProduct.IsMain = !newMainLevelInProduct.IsMain;
					if (newMainLevelInProduct.IsMain)
						selNode.NodeFont = new Font(selNode.NodeFont, FontStyle.Bold | FontStyle.Underline);
					else
						selNode.NodeFont = new Font(selNode.NodeFont, FontStyle.Bold);
                    DataChanged();
				}
			}
		}

	    /// <summary>
	    /// The handlers down to chkKeepUpside_CheckedChanged all follow this shape. While
	    /// eventsDisabled is set, control changes are not copied to the product. Exceptions are
	    /// logged through ProtocolSender rather than thrown out of the event handler.
	    /// </summary>
	    private void leLength_OnValueChanged(object sender, EventArgs e)
		{
			try
			{
				if (ReadOnly) return;
				if (ActualItemObject != null && !eventsDisabled)
				{
					ActualItemObject.Length = leLength.Value;
					DataChanged();
				}
			}
			catch (Exception ee)
			{
				ProtocolSender.Instance.LogException(ee, infrastructure);
			}
		}

		private void leWidth_OnValueChanged(object sender, EventArgs e)
		{
			try
			{
				if (ActualItemObject != null && !eventsDisabled)
				{
					ActualItemObject.Width = leWidth.Value;
					DataChanged();
				}
			}
			catch (Exception ee)
			{
				ProtocolSender.Instance.LogException(ee, infrastructure);
			}
		}

		private void leHeight_OnValueChanged(object sender, EventArgs e)
		{
			try
			{
				if (ReadOnly) return;
				if (ActualItemObject != null && !eventsDisabled)
				{
					ActualItemObject.Height = leHeight.Value;
					DataChanged();
				}
			}
			catch (Exception ee)
			{
				ProtocolSender.Instance.LogException(ee, infrastructure);
			}
		}

		#region Dopravni zabalovaci tabulka
		/// <summary>
		/// Packing dimensions are stored in the Packing* properties, separate from the product's
		/// own Length, Width and Height.
		/// </summary>
		private void lePackingLength_OnValueChanged(object sender, EventArgs e)
		{
			try
			{
				if (ReadOnly) return;
				if (ActualItemObject != null && !eventsDisabled)
				{
					ActualItemObject.PackingLength = lePackingLength.Value;
					DataChanged();
				}
			}
			catch (Exception ee)
			{
				ProtocolSender.Instance.LogException(ee, infrastructure);
			}
		}

		private void lePackingWidth_OnValueChanged(object sender, EventArgs e)
		{
			try
			{
				if (ReadOnly) return;
				if (ActualItemObject != null && !eventsDisabled)
				{
					ActualItemObject.PackingWidth = lePackingWidth.Value;
					DataChanged();
				}
			}
			catch (Exception ee)
			{
				ProtocolSender.Instance.LogException(ee, infrastructure);
			}
		}

		private void lePackingHeight_OnValueChanged(object sender, EventArgs e)
		{
			try
			{
				if (ReadOnly) return;
				if (ActualItemObject != null && !eventsDisabled)
				{
					ActualItemObject.PackingHeight = lePackingHeight.Value;
					DataChanged();
				}
			}
			catch (Exception ee)
			{
				ProtocolSender.Instance.LogException(ee, infrastructure);
			}
		}

		/// <summary>
		/// Handling flags copy the checkbox state straight into the matching boolean on the
		/// product.
		/// </summary>
		private void chkOversized_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if (ReadOnly) return;
				if (ActualItemObject != null && !eventsDisabled)
				{
					ActualItemObject.Oversized = chkOversized.Checked;
					DataChanged();
				}
			}
			catch (Exception ee)
			{
				ProtocolSender.Instance.LogException(ee, infrastructure);
			}
		}

		private void chkFragile_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if (ReadOnly) return;
				if (ActualItemObject != null && !eventsDisabled)
				{
					ActualItemObject.Fragile = chkFragile.Checked;
					DataChanged();
				}
			}
			catch (Exception ee)
			{
				ProtocolSender.Instance.LogException(ee, infrastructure);
			}
		}

		private void chkKeepUpside_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if (ReadOnly) return;
				if (ActualItemObject != null && !eventsDisabled)
				{
					ActualItemObject.KeepUpside = chkKeepUpside.Checked;
					DataChanged();
				}
			}
			catch (Exception ee)
			{
				ProtocolSender.Instance.LogException(ee, infrastructure);
			}
		}
		#endregion

		#region Ceny
		#region Sklady
		/// <summary>
		/// _statesPopupDisabled is true for 500 ms after the popup closes. This keeps a click on
		/// the button, which also dismisses the popup, from reopening it at once.
		/// </summary>
		private void btnStoreStates_Click(object sender, EventArgs e)
		{
			if (!_statesPopupDisabled)
			{
				// The storeroom control stays locked while its product, storeroom list and states
				// are assigned. Popup_Opened unlocks it once the popup is shown.
				amountInStorerooms.Lock();
				PKPopup popup = new PKPopup(amountInStorerooms);
				popup.Opened += new EventHandler(Popup_Opened);
				popup.Closed += storeStatesPopup_Closed;
				amountInStorerooms.Product = ActualItemObject;
				amountInStorerooms.AllStorerooms = InstanceInfo.Infrastructure.BusinessCore.GetStorerooms();
				amountInStorerooms.States = ActualItemObject.ProductInStorerooms;
				amountInStorerooms.ReadOnly = _readOnly;
				popup.Resizable = true;
				popup.Show(leItemsInStore, new Point(0, 3));
			}
		}

		private void Popup_Opened(object sender, EventArgs e)
		{
			this.amountInStorerooms.Unlock();
		}

		private void storeStatesPopup_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			_statesPopupDisabled = true;
			this.amountInStorerooms.EndEditing();
			SummarizeAmountInStorerooms();
			// Each close creates a Windows Forms timer, which ticks on the UI thread. The tick
			// handler stops that timer and re-enables the button.
			Timer timer = new Timer();
			timer.Interval = 500;
			timer.Tick += new EventHandler(storeStatesTimer_Tick);
			timer.Start();
		}

		private void storeStatesTimer_Tick(object sender, EventArgs e)
		{
			Timer t= sender as Timer;
			t.Stop();
			_statesPopupDisabled = false;
		}

		/// <summary>
		/// Recomputes the stock total only when the popup was editing the product currently shown,
		/// the editor is not read only and the control reports a change. A null sum leaves the
		/// amount, its timestamp and the field untouched.
		/// </summary>
		private void SummarizeAmountInStorerooms()
		{
			if (ActualItemObject != null && amountInStorerooms.Product.IDProduct == ActualItemObject.IDProduct && !ReadOnly)
			{
				if (amountInStorerooms.IsChange)
				{
					double? amount = ActualItemObject.ProductInStorerooms.GetSumAmount();
					if (amount != null)
					{
						ActualItemObject.AmountInStore = amount.Value;
                        // The valid-on time records when the total was last recomputed from the
                        // per-storeroom states.
                        ActualItemObject.AmountInStoreValidOn = DateTime.Now;
                        leItemsInStore.Value = amount.Value;
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Ctrl plus double-click stamps ReservedFixedOn with the current time and marks the data
		/// changed.
		/// </summary>
		private void leItemsInStore_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if ((Keys.Control & Control.ModifierKeys) == Keys.Control && !ReadOnly)
			{
				ActualItemObject.ReservedFixedOn = DateTime.Now;
				DataChanged();
			}
		}

		/// <summary>
		/// Edits made inside the storeroom control refresh the total before the change is reported.
		/// </summary>
		private void amountInStorerooms1_OnDataChanged_1(object sender, EventArgs e)
		{
			if (ReadOnly) return;
			SummarizeAmountInStorerooms();
			DataChanged();
		}
		#endregion

		#region Složení výrobku
		/// <summary>
		/// Shows each component as the catalogue number, a tab and the name in the language
		/// selected in tbLangAttrs, for example "A12" tab "Screw". The name falls back to
		/// ISObject.TextID when there are no attributes for that language.
		/// </summary>
		private void lbProducts_Format(object sender, ListControlConvertEventArgs e)
		{
			if (e.Value is IComponentInComponentGroup)
			{
				IComponentInComponentGroup p = e.Value as IComponentInComponentGroup;
				string candidateName;
				if (p.Product.ProductBase.GetLangAttrs(tbLangAttrs.GetSelectedLanguageID()) != null)
					candidateName = p.Product.ProductBase.GetLangAttrs(tbLangAttrs.GetSelectedLanguageID()).Name;
				else	// pro vsechny produkty vznikly zaznamy v productLangAttrs, kdyby nahodou nebyl, nic nepridam a budu dal
					candidateName = p.Product.ISObject.TextID;

				e.Value =  p.Product.CatalogueNumber + "\t" + candidateName;
			}
		}

		/// <summary>
		/// Typing only starts searchTimer. The filtering runs on its tick, which stops the timer,
		/// so each tick uses the text present at that moment.
		/// </summary>
		private void leSearchComponent_TextChanged(object sender, EventArgs e)
		{
			if (disableAssemblyEvents) return;
			searchTimer.Start();
		}

		private void searchTimer_Tick(object sender, EventArgs e)
		{
			searchTimer.Stop();
			string searchFor = leSearchComponent.Text.Trim();

			if (!string.IsNullOrEmpty(searchFor))
			{
				filterComponents(searchFor);
			}
			else
				showAllComponents();
		}

		/// <summary>
		/// Uses the same language lookup and TextID fallback as lbProducts_Format, so search and
		/// display compare the same name.
		/// </summary>
		private string getProductNameInComponent(IComponentInComponentGroup component)
		{
			string candidateName;
			if (component.Product.ProductBase.GetLangAttrs(tbLangAttrs.GetSelectedLanguageID()) != null)
				candidateName = component.Product.ProductBase.GetLangAttrs(tbLangAttrs.GetSelectedLanguageID()).Name;
			else
				candidateName = component.Product.ISObject.TextID;
			return candidateName;
		}

		/// <summary>
		/// A component counts as checked when its product is already in the component group of the
		/// assembly selected in lbAssemblies. This expects an assembly to be selected, because
		/// SelectedIndex indexes assemblyIndexes.
		/// </summary>
		private bool isCheckedComponent(IComponentInComponentGroup component)
		{
			bool res = false;
			ComponentGroupForProduct groupInProduct = ActualItemObject.ComponentGroupForProducts[assemblyIndexes[lbAssemblies.SelectedIndex]];
			ComponentForProductCompGroup componentInGroupForProduct = groupInProduct.ComponentForProductCompGroups.FindByProduct(component.Product);
			res = (componentInGroupForProduct != null);
			return res;
		}

		/// <summary>
		/// Rebuilds lbProducts from _allComponentsInGroup with only matches. A component matches
		/// when its catalogue number starts with the text or its name contains it, ignoring case
		/// through ToLower. Checked matches are inserted at the top in their original order, and
		/// unchecked ones are appended. For A unchecked, B checked and C checked, the list reads B,
		/// C, A.
		/// </summary>
		private void filterComponents(string searchFor)
		{
			IComponentInComponentGroup selOldComponent = lbProducts.SelectedItem as IComponentInComponentGroup;
			lbProducts.BeginUpdate();
			try
			{
				lbProducts.Items.Clear();
				bool reselectComponent = false;
				int checkedIndex = -1;
                foreach (IComponentInComponentGroup component in _allComponentsInGroup)
				{
					string searchedCode = component.Product.CatalogueNumber;
					string searchedName = getProductNameInComponent(component);
					if (searchedCode.ToLower().StartsWith(searchFor.ToLower()) || searchedName.ToLower().Contains(searchFor.ToLower()))
					{
						bool isChecked = isCheckedComponent(component);
						if (isChecked)
						{
							// checkedIndex counts the checked items placed so far, so each new
							// checked item lands right after the previous one.
							checkedIndex++;
							lbProducts.Items.Insert(checkedIndex, component);
							lbProducts.SetItemChecked(checkedIndex, isChecked);
						}
						else
						{
							int j = lbProducts.Items.Add(component, isChecked);
						}
						// The previous selection is restored only if that product is still in the
						// filtered list.
						if (selOldComponent != null && component.Product.IDProduct == selOldComponent.Product.IDProduct)
							reselectComponent = true;
					}
				}
				if (reselectComponent)
					lbProducts.SelectedItem = selOldComponent;
				// The default group highlights are recomputed because the rebuild changed every
				// item's index.
				lbProducts.HighlightedItems = GetDefaultComponentGroupIndexesInListBox();
			}
			finally
			{
				// EndUpdate sits in finally so the list box repaints even if the rebuild throws.
				lbProducts.EndUpdate();
			}
		}

        /// <summary>
        /// Same ordering as filterComponents without a filter. The previous selection is always
        /// restored because every component is listed again.
        /// </summary>
        private void showAllComponents()
		{
			IComponentInComponentGroup selOldComponent = lbProducts.SelectedItem as IComponentInComponentGroup;
			lbProducts.BeginUpdate();
			try
			{
				lbProducts.Items.Clear();

				int checkedIndex = -1;
				foreach (IComponentInComponentGroup component in _allComponentsInGroup)
				{
				    var isChecked = isCheckedComponent(component);
					if (isChecked)
					{
						checkedIndex++;
						lbProducts.Items.Insert(checkedIndex, component);
						lbProducts.SetItemChecked(checkedIndex, isChecked);
					}
					else
						lbProducts.Items.Add(component, isChecked);
				}
                if (selOldComponent != null)
					lbProducts.SelectedItem = selOldComponent;
				lbProducts.HighlightedItems = GetDefaultComponentGroupIndexesInListBox();
			}
			finally
			{
				lbProducts.EndUpdate();
			}
		}

		#endregion

        #region Cenove hladiny
        /// <summary>
        /// Price history is fetched each time the history tab becomes selected. The handler is
        /// async void because it is a WinForms event handler.
        /// </summary>
        private async void tcPriceLists_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tcPriceLists.SelectedTab == tpPriceHistory){
                await InvokeGetPriceHistory();
            }
        }

        private async Task InvokeGetPriceHistory()
        {
            try
            {
                string url = InstanceInfo.Infrastructure.ShopInfo.getWebServiceUrl("catalogue.asmx");
                System.ServiceModel.Channels.Binding binding;
                // The binding follows the URL scheme. A plain BasicHttpBinding rejects an https
                // address, so https URLs get BasicHttpsBinding.
                if (url.StartsWith("https:"))
                    binding = new System.ServiceModel.BasicHttpsBinding();
                else
                    binding = new System.ServiceModel.BasicHttpBinding();
                var endpoint = new System.ServiceModel.EndpointAddress(url);
                // A new client is created for every request.
                var client = new CatalogueSoapClient(binding, endpoint);

                Currency selCurrency = GetSelectedCurrency();
                string currencyCode = selCurrency.UniqueID;
                string countryCode = null;
                // The product id is captured before the await. If the user switches products or
                // the control is disposed while waiting, the late result is dropped.
                var idProduct = ActualItemObject.IDProduct;

                // The value 8 and EnumPeriodType.week set the requested period, and the prices are
                // asked for in the selected currency with a null country code.
                var result = await client.GetPriceHistoryAsync(ActualItemObject.UniqueID, 8, EnumPeriodType.week, true, false, true, false, currencyCode, countryCode);

                if (!Disposing && !IsDisposed && idProduct == ActualItemObject.IDProduct)
                {
                    if (result.Result)
                    {
                        // DataBind maps each history entry's date member to X and its priceWithVat
                        // member to Y of the first series.
                        chart1.Series[0].Points.DataBind(result.priceHistory, "date", "priceWithVat", null);
                        // The label templates come from getText. Prices are formatted by the
                        // selected currency and dates as short dates.
                        lblMinPriceInPeriod.Text = string.Format(getText("lblMinPriceInPeriod"), selCurrency.FormatPrice(result.MinPriceWithVat), result.MinPriceDate.ToShortDateString());
                        lblMaxPriceInPeriod.Text = string.Format(getText("lblMaxPriceInPeriod"), selCurrency.FormatPrice(result.MaxPriceWithVat), result.MaxPriceDate.ToShortDateString());
                        ShowPriceHistory(true);
                    }
                    else
                    {
                        // The no-history label is made visible after HidePriceHistory, because
                        // ShowPriceHistory hides both status labels first.
                        HidePriceHistory(); lblNoPriceHistory.Visible = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failed web call, shows the error label with the
                // resource text and the exception message.
                lblPriceHistoryError.Visible = true;
                lblPriceHistoryError.Text = getText("lblPriceHistoryError") + "\r\n" + ex.Message;
            }
        }

        private void HidePriceHistory()
        {
            ShowPriceHistory(false);
        }

        /// <summary>
        /// Always clears both status labels, then shows or hides the chart and the min/max labels
        /// together.
        /// </summary>
        private void ShowPriceHistory(bool show)
        {
            lblNoPriceHistory.Visible = false;
            lblPriceHistoryError.Visible = false;
            chart1.Visible = show;
            lblMinPriceInPeriod.Visible = show;
            lblMaxPriceInPeriod.Visible = show;
        }

        /// <summary>
        /// The first HitTest is a quick check that the pointer is on a data point. The second lists
        /// every data point under the pointer.
        /// </summary>
        private void chart1_GetToolTipText(object sender, ToolTipEventArgs e)
        {
            var hit = chart1.HitTest(e.X, e.Y);

            if (hit.PointIndex >= 0)
            {
                if (hit.ChartElementType == ChartElementType.DataPoint)
                {
                    HitTestResult[] hits = chart1.HitTest(e.X, e.Y, false, ChartElementType.DataPoint);
                    foreach (var result in hits)
                    {
                        if (result.ChartElementType == ChartElementType.DataPoint)
                        {
                            DataPoint dataPoint = result.Object as DataPoint;
                            if (dataPoint != null)
                            {
                                // Converts the point's values back to pixels so the distance to
                                // the mouse can be measured. A point at pixel (100,50) with the
                                // mouse at (102,53) gets a tooltip, while one with the mouse at
                                // (104,50) does not.
                                var pixelPointX = result.ChartArea.AxisX.ValueToPixelPosition(dataPoint.XValue);
                                var pixelPointY = result.ChartArea.AxisY.ValueToPixelPosition(dataPoint.YValues[0]);

                                // Check if the mouse pointer was really close to
                                // the data point
                                if (Math.Abs(e.X - pixelPointX) <= 3 &&
                                    Math.Abs(e.Y - pixelPointY) <= 3)
                                {
                                    // Show the tooltip
                                    e.Text = dataPoint.YValues[0].ToString("# ##0.##");
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Textové/číselné parametry produktu

		/// <summary>
		/// Redraws the parameter list and keeps the selected property by its id, or 0 when none is
		/// selected. The up and down buttons are enabled only when SortedColumn is 0 or less and
		/// the editor is editable.
		/// </summary>
		private void dgParameters_OnSortedColumnChanged(object sender, SortedColumnChangedEventArgs e)
		{
			ProductPropertyRefinement pp = lbParameters.SelectedItem as ProductPropertyRefinement;
			int selId = 0;
			if (pp != null)
				selId = pp.IDProperty;
			ShowProductParameters(selId);
			bool enableParamButtons = (dgParameters.SortedColumn <= 0 && !ReadOnly);
			tsParamUp.Enabled = tsParamDown.Enabled = enableParamButtons;
		}
		#endregion

        #region Soubory (Skladem, Dodací list...)

        private void tcFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
		    
        }
		#endregion

		#region Licenční kódy

		/// <summary>
		/// Queries licence codes by logging in first, then running the query from the login
		/// callback. A fresh CookieContainer on a new WebAdmin instance carries the login cookies
		/// into that query. Synchronous failures fall back to showing locally added unsent codes.
		/// </summary>
		private void InvokeQueryLicenceCodes()
		{
			try
			{
				WebAdmin service = new WebAdmin();
				service.Url = InstanceInfo.Infrastructure.ShopInfo.getWebServiceUrl("webadmin.asmx");
				service.CookieContainer = new CookieContainer();
				service.LoginCompleted += Service_LoginCompleted;
				service.LoginAsync(InstanceInfo.Infrastructure.ShopInfo.ExchangeUser, InstanceInfo.Infrastructure.ShopInfo.ExchangePassword);
			}
			catch (Exception)
			{
				showUnsentLicenceCodes();
			}
		}

		private void Service_LoginCompleted(object sender, LoginCompletedEventArgs e)
		{
			// A cancelled login, an errored login or one whose Result is false ends the chain with
			// no change to the grid.
			if (!e.Cancelled && e.Error == null)
			{
				WebAdmin service = sender as WebAdmin;
				LoginRequestResult result = e.Result;
				if (result.Result)
				{
					// The filters are the trimmed search text, the current page index and size,
					// and one status taken from whichever of the used, unused or disabled menu
					// items is checked first. The date filters stay null.
					string strSearch = tsTBSearchForLicenceCode.Text.Trim();
					int pageIndex = _currentCodesPageIndex;
					int pageSize = _currentCodesPageSize;
					DateTime? addedAfter = null;
					DateTime? addedBefore = null;
					EnumLicenceCodeStatus? statusFilter = null;
					if (tsmOnlyUsedLicenceCodes.Checked)
						statusFilter = EnumLicenceCodeStatus.USED;
					else if (tsmOnlyUnusedLicenceCodes.Checked)
						statusFilter = EnumLicenceCodeStatus.UNUSED;
					else if (tsmOnlyDisabledLicenceCodes.Checked)
						statusFilter = EnumLicenceCodeStatus.DISABLED;

					service.CATALOG_GetLicenceCodesForProductCompleted += Service_CATALOG_GetLicenceCodesForProductCompleted;
					service.CATALOG_GetLicenceCodesForProductAsync(ActualItemObject.UniqueID, strSearch, pageIndex, pageSize, addedAfter, addedBefore, statusFilter, ActualItemObject.UniqueID);
				}
			}
		}

		/// <summary>
		/// On error the message goes to the status label and the grid is hidden. On success the
		/// result is kept in _codesRequestResult for paging. A cancelled call or a Result of false
		/// changes nothing.
		/// </summary>
		private void Service_CATALOG_GetLicenceCodesForProductCompleted(object sender, CATALOG_GetLicenceCodesForProductCompletedEventArgs e)
		{
			WebAdmin service = sender as WebAdmin;
			if (!e.Cancelled)
			{
				if (e.Error != null)
				{
					lblLicenceCodesStatus.Text = getText("lblLicenceCodesStatus.Error") + "\r\n" + e.Error.Message;
					gridLicenceCodes.Visible = false;
				}
				else if (e.Result.Result)
				{
					_codesRequestResult = e.Result;
					fillLicenceCodesGrid(e.Result);
					gridLicenceCodes.Visible = true;

					updateLicenceCodesPagingButtons();
					tsCodesPaging.Visible = true;
				}
			}
		}

		/// <summary>
		/// Shows codes from the local collection that were added after ISObject.ServerUpdating.
		/// Paging is hidden because this list is not paged.
		/// </summary>
		private void showUnsentLicenceCodes()
		{
			_codesRequestResult = null;	// k tomu by pozdeji mohlo priletet stare volani na server
			UncheckAllMenuItems(tsBtnSelectCodes);
			tsmOnlyUnsentNewLicenceCodes.Checked = true;
			tsBtnSelectCodes.Text = getText("tsBtnSelectCodes.OnlyNew");
			CodeInProductCollection newCodes = ActualItemObject.CodeInProductColl.SelectAddedAfter(ActualItemObject.ISObject.ServerUpdating);
			fillLicenceCodesGrid(newCodes);
			gridLicenceCodes.Visible = true;
			tsCodesPaging.Visible = false;
			lblLicenceCodesStatus.Text = string.Format(getText("lblLicenceCodesStatus.NewCount"), newCodes.Count);
		}

		private void fillLicenceCodesGrid(CodeInProductCollection coll)
		{
			gridLicenceCodes.Rows.Clear();
			// With a null NullValue, rows without a status image show an empty cell instead of the
			// image column's default placeholder.
			colStatus.DefaultCellStyle.NullValue = null;
			// When PageSize is 0 or less, every code is shown. Otherwise the loop stops once
			// rowIndex plus rowShift reaches Count. For example, with 25 codes, page size 20 and
			// page 2, rowShift is 20 and the loop breaks at rowIndex 5, so 5 rows are added.
			int rowShift = coll.PageSize * (_currentCodesPageIndex - 1);
			int visibleRowsCount = coll.Count;
			if (coll.PageSize > 0)
				visibleRowsCount = coll.PageSize;
			for (int rowIndex = 0; rowIndex < Math.Min(visibleRowsCount, coll.Count); rowIndex++)
			{
				int codeIndex = rowIndex + rowShift;
				if (codeIndex >= coll.Count)
					break;
				CodeInProduct code = coll[rowIndex];
				Image licenceCodeStatusImage = getLicenceCodeStatusImage(code);
				DateTime? usedOn = null;
				// UsedOn is shown only for codes marked used, so other rows leave that cell empty.
				if (code.IsUsed)
					usedOn = code.UsedOn;

				gridLicenceCodes.Rows.Add(
					  rowIndex + 1,
					  code.Code,
					  code.AddedOn,
					  licenceCodeStatusImage,
					  usedOn
					);
			}
		}

		/// <summary>
		/// With 3 pages on page 1, only next and last are enabled. On page 3, only first and
		/// previous are. Nothing is enabled when there are 0 pages.
		/// </summary>
		private void updateLicenceCodesPagingButtons()
		{
			if (_codesRequestResult != null)
			{
				int pagesCount = getCodesPagesCount();
				int code_currentPage = _codesRequestResult.PageIndex;

				tsFirstPage.Enabled = (pagesCount > 0) && (code_currentPage > 1);
				tsPrevPage.Enabled = (pagesCount > 0) && (code_currentPage > 1);

				tsNextPage.Enabled = (pagesCount > 0) && (code_currentPage < pagesCount);
				tsLastPage.Enabled = (pagesCount > 0) && (code_currentPage < pagesCount);
			}
		}

		private void fillLicenceCodesGrid(LicenceCodesForProductRequestResult requestResult)
		{
			gridLicenceCodes.Rows.Clear();
			colStatus.DefaultCellStyle.NullValue = null;
			// Row numbers continue across pages, so page 3 with a page size of 20 starts at row
			// 41.
			int rowIndex = (requestResult.PageIndex - 1) * requestResult.PageSize;
			foreach (LicenceCodeForProduct code in requestResult.Codes)
			{
				rowIndex++;
				Image licenceCodeStatusImage = getLicenceCodeStatusImage(code);
				gridLicenceCodes.Rows.Add(
					  rowIndex,
					  code.Code,
					  code.AddedOn,
					  licenceCodeStatusImage,
					  code.UsedOn,
					  code.OrderDocumentNumber
					);
			}
			tsCurrentPage.Text = String.Format("Strana {0}/{1}", requestResult.PageIndex, getCodesPagesCount());
			// The status text shows the number of codes on this page and the result's Count.
			lblLicenceCodesStatus.Text = String.Format(getText("lblLicenceCodesStatus.Count"), requestResult.Codes.Length, requestResult.Count);
		}

		/// <summary>
		/// The status icon is chosen in this priority: used, then disabled, then reserved. A code
		/// in none of these states gets null and an empty cell.
		/// </summary>
		private static Image getLicenceCodeStatusImage(LicenceCodeForProduct code)
		{
			Image image = null;
			if (code.IsUsed)
			{
				image = Resources.ok_green;
			}
			else if (code.IsDisabled)
			{
				image = Resources.dialog_disable;
			}
			else if (code.IsReserved)
			{
				image = Resources.flag_blue_2;
			}
			return image;
		}

		/// <summary>
		/// Same icon rule for codes held locally in the product.
		/// </summary>
		private static Image getLicenceCodeStatusImage(CodeInProduct code)
		{
			Image image = null;
			if (code.IsUsed)
			{
				image = Resources.ok_green;
			}
			else if (code.IsDisabled)
			{
				image = Resources.dialog_disable;
			}
			else if (code.IsReserved)
			{
				image = Resources.flag_blue_2;
			}
			return image;
		}

		/// <summary>
		/// Clears every drop-down item so only the filter chosen next appears checked.
		/// </summary>
		private void UncheckAllMenuItems(ToolStripDropDownButton btn)
		{
			foreach (ToolStripMenuItem btnitem in btn.DropDownItems)
			{
				if (btnitem != null)
					btnitem.Checked = false;
			}
		}

		/// <summary>
		/// Each filter menu handler unchecks all items, checks its own, updates the button caption
		/// and queries the server again.
		/// </summary>
		private void tsmAllLicenceCodes_Click(object sender, EventArgs e)
		{
			UncheckAllMenuItems(tsBtnSelectCodes);
			tsmAllLicenceCodes.Checked = true;
			tsBtnSelectCodes.Text = getText("tsBtnSelectCodes.AllOnServer");
			InvokeQueryLicenceCodes();
		}

		private void tsmOnlyUsedLicenceCodes_Click(object sender, EventArgs e)
		{
			UncheckAllMenuItems(tsBtnSelectCodes);
			tsBtnSelectCodes.Text = tsmOnlyUsedLicenceCodes.Text;
			tsmOnlyUsedLicenceCodes.Checked = true;
			InvokeQueryLicenceCodes();
		}

		private void tsmOnlyUnusedLicenceCodes_Click(object sender, EventArgs e)
		{
			UncheckAllMenuItems(tsBtnSelectCodes);
			tsBtnSelectCodes.Text = tsmOnlyUnusedLicenceCodes.Text;
			tsmOnlyUnusedLicenceCodes.Checked = true;
			InvokeQueryLicenceCodes();
		}

		private void tsmOnlyDisabled_Click(object sender, EventArgs e)
		{
			UncheckAllMenuItems(tsBtnSelectCodes);
			tsmOnlyDisabledLicenceCodes.Checked = true;
			tsBtnSelectCodes.Text = tsmOnlyDisabledLicenceCodes.Text;
			InvokeQueryLicenceCodes();
		}

		private void tsmOnlyUnsentNewLicenceCodes_Click(object sender, EventArgs e)
		{
			showUnsentLicenceCodes();
		}

		private void tsBtnSearchLicenceCode_Click(object sender, EventArgs e)
		{
			string strSearch = tsTBSearchForLicenceCode.Text.Trim();
			// pokud je nastaveny search, tak zakazu vyber stavu karet
			if (!String.IsNullOrEmpty(strSearch))
				tsBtnSelectCodes.Enabled = false;
			else
				tsBtnSelectCodes.Enabled = true;
			// The login callback reads the search box again, so it uses the text present when the
			// login completes.
			InvokeQueryLicenceCodes();
		}

		/// <summary>
		/// Pages are FullCount divided by PageSize, rounded up, so 45 codes at 20 per page give 3
		/// pages. Without a server result the count is 1.
		/// </summary>
		private int getCodesPagesCount()
		{
			if (_codesRequestResult != null)
			{
				return (int)Math.Ceiling(_codesRequestResult.FullCount / (double)_codesRequestResult.PageSize);
			}
			else
				return 1;
		}

		/// <summary>
		/// Opens a page picker limited to 1 through the page count and starting at the current
		/// page. The popup is stored in pnlGoToPage.Tag.
		/// </summary>
		private void tsCurrentPage_Click(object sender, EventArgs e)
		{
			PKPopup popup = new PKPopup(pnlGoToPage);
			pnlGoToPage.Tag = popup;
			numGoToPage.Minimum = 1M;
			numGoToPage.Maximum = (decimal)getCodesPagesCount();
			numGoToPage.Value = (decimal)_currentCodesPageIndex;

			popup.Closed += popupGoToPage_Closed;
			// The offset right-aligns the panel with the paging strip and places it above the
			// strip. With a 200x60 panel and a 300x25 strip, the point is (100, -85).
			popup.Show(tsCodesPaging, new Point(-pnlGoToPage.Width +  tsCodesPaging.Width, -pnlGoToPage.Height - tsCodesPaging.Height));

			// Focus is requested only when the box can take it, for example once the popup is
			// actually visible.
			if (numGoToPage.CanFocus)
				numGoToPage.Focus();
		}
		#endregion
	}
}
