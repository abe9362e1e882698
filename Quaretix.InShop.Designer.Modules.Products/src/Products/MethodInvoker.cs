/*
 * Gives the host and the other designer modules one entry point into the products module, which
 * exists as a single shared instance (InstanceInfo.Instance) holding the category tree, the
 * products codebook grid and the full detail. Most public methods check that the instance and its
 * codebook exist and then pass the call on, so calls made before the module is first shown do
 * nothing. DoAction reads a text command such as "name:param", or several joined by ';', and sends
 * each one to the filter, selection and navigation methods. Refresh work can be put off through
 * the RefreshRequired flag: LazyRefresh sets it while the view is hidden, and
 * ContentTreeNodeSelected runs the refresh later. A static pair of methods logs in to the shop's
 * exchange web service, asynchronously fetches the last orders download date, and keeps that date
 * only if it is newer than the one already held.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Designer.Modules.Actions;

namespace Quaretix.InShop.Designer.Modules.Products
{
    /// <summary>
    /// Holds no state of its own; every method works on the static InstanceInfo members, so all
    /// calls act on the same module instance.
    /// </summary>
    public class MethodInvoker : ModuleMethodInvoker
    {
        /// <summary>
        /// The menu and dock panel notifications need no handling in this module, so these bodies
        /// stay empty.
        /// </summary>
        public void OnMenuItemClick(MenuItemInfo menuItemInfo)
        {
        }

        public void OnDockPanelShow(DockPanelInfo dpi)
        {
        }
        public void OnDockPanelHide(DockPanelInfo dpi)
        {
        }
        public void OnDockPanelClosed(DockPanelInfo dpi)
        {
        }

        public void OnDockPanelReopened(DockPanelInfo dpi)
        {
        }

        public void OnDockPanelPinnedUp(DockPanelInfo dpi)
        {
        }

        public void ActiveLanguageChanged(Language language)
        {
            // announced to every module (the status bar's language menu), also before the products are first shown
            if (InstanceInfo.Instance == null)
                return;
            // The tree is rebuilt before the grid is refreshed, so category and product texts both
            // show in the newly chosen language.
            InstanceInfo.Instance.CategoryTreeViewControl.CategoryTreeView.RefreshTree(true);
            InstanceInfo.Instance.ProductsCodebook.RefreshGrid();
        }

        public void RefreshCategoryTree()
        {
            try
            {
                // Each link in the chain is checked because the tree control can be missing while
                // the module is still being built; any exception is logged and not rethrown to the
                // caller.
                if (InstanceInfo.Instance != null && InstanceInfo.Instance.CategoryTreeViewControl != null && InstanceInfo.Instance.CategoryTreeViewControl.CategoryTreeView != null)
                {
                    InstanceInfo.Instance.CategoryTreeViewControl.CategoryTreeView.RefreshTree(true);
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        public void MassOverValue()
        {
            try
            {
                if (InstanceInfo.Instance != null)
                {
                    // Runs only after the module instance exists; an exception from the codebook
                    // is logged and goes no further.
                    InstanceInfo.Instance.ProductsCodebook.MassOverValue();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        public void Refresh()
        {
            try
            {
                if (InstanceInfo.Instance != null)
                {
                    // The category tree is reloaded first, then the grid data. RefreshRequired is
                    // cleared only after RefreshAllData returns, so if that call throws the flag
                    // stays set and the next ContentTreeNodeSelected tries again.
                    RefreshCategoryTree();

                    InstanceInfo.Instance.ProductsCodebook.RefreshAllData();
                    InstanceInfo.Instance.RefreshRequired = false;
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        public void ContentTreeNodeSelected(TreeItemInfo parameter2)
        {
            // Temporary filters are dropped without ensureData so they don't trigger a reload,
            // because a deferred Refresh may follow straight away.
            DeactivateTempFilters(false);

            // Unlike most methods here, this line reads InstanceInfo.Instance without a null
            // check, so the module must already exist when a tree node is selected.
            if (InstanceInfo.Instance.RefreshRequired)
                Refresh();
        }

        public void LazyRefresh()
        {
            // While the module is hidden, only the RefreshRequired flag is set; the actual reload
            // happens in ContentTreeNodeSelected. A visible module is refreshed at once.
            if (!InstanceInfo.Instance.Visible)
                InstanceInfo.Instance.RefreshRequired = true;
            else
                Refresh();
        }

        public void ShowProduct(Product Product)
        {
            // Opens the product in a modal master editor in edit-existing mode. The editor is not
            // tied to the products grid: Codebook is null and the data is a new collection holding
            // only this product.
            Codebooks.MasterEditForm Pom = new MasterEditForm(typeof(ModuleControl).Name, InstanceInfo.Infrastructure, InstanceInfo.Infrastructure.InterModuleMethodInvoker, EditorModes.EditExisting);
            Pom.Codebook = null;
            // The empty ProductCollection comes from the business core and is filled by hand with
            // the single product, then wrapped in a SortedCollection for the editor.
            BasicCollection Res = InstanceInfo.Infrastructure.BusinessCore.GetEmptyCollection(typeof(ProductCollection));
            Res.ManuallyFilled = true;
            Res.Add(Product);
            Pom.DataCollection = new SortedCollection(Res);
            // The edit control is created on the level root, and its ActualItem is set after the
            // control is assigned, so the cast to IMasterEditControl works on the new control.
            Pom.ClientUserControl = new ProductsCodebookEdit(InstanceInfo.Infrastructure.BusinessCore.GetLevelRoot());
            ((IMasterEditControl)Pom.ClientUserControl).ActualItem = Product;
            // ShowDialog blocks until the user closes the editor.
            Pom.ShowDialog();
        }

        public bool SelectProduct(Product Product)
        {
            // First tries a direct selection in the grid, but only when a non-root category is
            // open and the codebook data is prepared; otherwise SelectItem is not called at this
            // point.
            bool Res = false;
            if (!InstanceInfo.Instance.CategoryTreeViewControl.CategoryTreeView.IsRootSelected() &&
                InstanceInfo.Instance.ProductsCodebook.IsDataPrepared)
            {
                Res = InstanceInfo.Instance.ProductsCodebook.SelectItem(Product.IDProduct);
            }

            if (!Res)
            {
                // When the direct selection fails, the code picks a level to open. It starts from
                // the level of the product's first Inlevels entry, or null when the product has no
                // Inlevels.
                Level Lev = null;
                if (Product.Inlevels.Count > 0)
                    Lev = Product.Inlevels[0].Level;
                // If that first level is not a category, the loop looks for a category the product
                // belongs to directly. Example: Inlevels [Brand (not a category), CatA
                // (inherited), CatB (not inherited)] starts with Brand; CatA is noted as the first
                // category but is inherited, then CatB is not inherited, so Lev becomes CatB and
                // the loop stops.
                if (Lev != null && Lev.Type != (int)EnumLevelType.CATEGORY)
                {
                    Level FirstProductLevel = null;
                    for (int i = 0; i < Product.Inlevels.Count; i++)
                    {
                        Level L = Product.Inlevels[i].Level;
                        if (L.Type == (int)EnumLevelType.CATEGORY)
                        {
                            if (FirstProductLevel == null)
                                FirstProductLevel = L;
                            if (!Product.Inlevels[i].Inherited)
                            {
                                Lev = L;
                                break;
                            }
                        }
                    }
                    if (Lev == null && FirstProductLevel != null)
                        Lev = FirstProductLevel;
                }

                // A product with no Inlevels falls back to the level of the tree's root node, or
                // to the business core's level root if the tree gives none.
                if (Lev == null)
                {
                    Lev = InstanceInfo.Instance.CategoryTreeViewControl.CategoryTreeView.GetLevel(InstanceInfo.Instance.CategoryTreeViewControl.CategoryTreeView.RootNode);
                    if (Lev == null)
                        Lev = InstanceInfo.Infrastructure.BusinessCore.GetLevelRoot();
                }

                // The last opened category is locked while the tree selection, header and
                // SourceLevel change; finally always unlocks it, even if one of these steps
                // throws.
                InstanceInfo.Instance.ProductsCodebook.LockLastOpenedCategory();
                try
                {
                    InstanceInfo.Instance.CategoryTreeViewControl.CategoryTreeView.SelectLevel(Lev, false);
                    InstanceInfo.Instance.ShowLevelNameInHeader(Lev);

                    // Setting SourceLevel switches the grid to the chosen level, so the SelectItem
                    // that follows searches that level's products; its result is what the method
                    // returns.
                    InstanceInfo.Instance.ProductsCodebook.SourceLevel = Lev;
                }
                finally
                {
                    InstanceInfo.Instance.ProductsCodebook.UnLockLastOpenedCategory();
                }

                Res = InstanceInfo.Instance.ProductsCodebook.SelectItem(Product.IDProduct);
            }

            return Res;
        }

        public void RefreshCategory()
        {
            try
            {
                // Only sets the RefreshCategory flag on the module object; nothing is reloaded
                // here.
                if (InstanceInfo.ModuleInstance != null)
                {
                    ((ProductsModule)InstanceInfo.ModuleInstance).RefreshCategory = true;
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        public void EditSelected()
        {
            // No null check here: the module and its codebook must already exist. The codebook
            // edits whichever item is currently selected.
            InstanceInfo.Instance.ProductsCodebook.EditItem();
        }

        public void AddItem()
        {
            // Also assumes the module instance exists; adding is left entirely to the codebook.
            InstanceInfo.Instance.ProductsCodebook.AddItem();
        }

        public void DeactivateAllFilters()
        {
            // Shorthand that clears every filter, asks for the data to be ensured, and excludes no
            // filters.
            DeactivateAllFilters(true, null);
        }
        public void DeactivateAllFilters(bool ensureData, string[] except)
        {
          // The filter wrappers below follow one pattern: they do nothing when the module or
          // codebook has not been created yet, and otherwise pass the arguments on unchanged.
          if (InstanceInfo.Instance != null && InstanceInfo.Instance.ProductsCodebook != null)
            InstanceInfo.Instance.ProductsCodebook.DeactivateAllFilters(ensureData, except);
        }

        public void DeactivateTempFilters(bool ensureData)
        {
          if (InstanceInfo.Instance != null && InstanceInfo.Instance.ProductsCodebook != null)
            InstanceInfo.Instance.ProductsCodebook.DeactivateTempFilters(ensureData);
        }

        public void SetUnsortedFilter()
        {
            if (InstanceInfo.Instance != null && InstanceInfo.Instance.ProductsCodebook != null)
                InstanceInfo.Instance.ProductsCodebook.SetUnsortedFilter();
        }

        public void SetTempUnsortedFilter()
        {
            if (InstanceInfo.Instance != null && InstanceInfo.Instance.ProductsCodebook != null)
                InstanceInfo.Instance.ProductsCodebook.SetTempUnsortedFilter();
        }

        public void SetUnpreparedFilter(string type)
        {
          if (InstanceInfo.Instance != null && InstanceInfo.Instance.ProductsCodebook != null)
            InstanceInfo.Instance.ProductsCodebook.SetUnpreparedFilter(type);
        }

        public void SetTempUnpreparedFilter(string type)
        {
          if (InstanceInfo.Instance != null && InstanceInfo.Instance.ProductsCodebook != null)
            InstanceInfo.Instance.ProductsCodebook.SetTempUnpreparedFilter(type);
        }

        public void SetTempMaxUsedPriceListsCountFilter(string value)
        {
          // Action parameters arrive as text, so the count is converted to an int with
          // StaticFunctions.ConvertToInt before it reaches the codebook.
          if (InstanceInfo.Instance != null && InstanceInfo.Instance.ProductsCodebook != null)
            InstanceInfo.Instance.ProductsCodebook.SetTempMaxPriceListsCountFilter(Misc.General.StaticFunctions.ConvertToInt(value, 0));
        }

        private string replaceUrlEntities(string rawUrl)
        {
            // Decodes a fixed set of percent escapes in action parameters. "%25" is replaced last
            // so text is decoded only once: "%2520" becomes "%20", not a space. Escapes not in the
            // list, such as "%3B" for ';', stay encoded, so a parameter can never produce a ';'.
            return rawUrl.Replace("%20", " ").Replace("%3D", "=").Replace("%40", "@").Replace("%23", "#").Replace("%26", "&").Replace("%3A", ":").Replace("%24", "$").Replace("%28", "(").Replace("%29", ")").Replace("%2C", ",").Replace("%2B", "+").Replace("%2A", "*").Replace("%27", "'").Replace("%21", "!").Replace("%25", "%");
        }

        public void DoAction(string action)
        {
            // Lets the message loop handle pending window messages before the action changes the
            // UI.
            Application.DoEvents();

            // A compound command is split on ';' and each part is run through DoAction again.
            // Parts never contain ';', so the recursion is one level deep, and an empty part, as
            // from a trailing ';', matches no case and does nothing.
            if (action.Contains(";"))
            {
                if (InstanceInfo.Instance != null && InstanceInfo.Instance.ProductsCodebook != null)
                    InstanceInfo.Instance.ProductsCodebook.LockData();
                try
                {
                    string[] actions = action.Split(';');
                    foreach (string act in actions)
                    {
                        DoAction(act);
                    }
                }
                finally
                {
                    if (InstanceInfo.Instance != null && InstanceInfo.Instance.ProductsCodebook != null)
                        InstanceInfo.Instance.ProductsCodebook.UnlockData();
                    // The finally block unlocks the data and then ensures it once for the whole
                    // batch, whether or not a part threw.
                    InstanceInfo.Instance.ProductsCodebook.EnsureData();
                }

            }
            else
            {
                // The command name comes before the first ':' and only the next piece is used as
                // the parameter. Example: "settempcatnumfilter:AB%20C" gives "AB C", and in
                // "a:b:c" the parameter is "b", so a literal colon must be sent as "%3A".
                var actionItems = action.Split(':');
                var actionName = actionItems[0];
                var actionParams = String.Empty;
                if (actionItems.Length > 1)
                {
                    actionParams = replaceUrlEntities(actionItems[1]);
                }
                // Names are matched without regard to case by lowering them; an unknown name
                // matches no case and is ignored.
                switch (actionName.ToLower())
                {
                    case "starttempfilters":
                        StartTempFilters(actionParams);
                        break;
                    case "deactivateallfilters":
                        DeactivateAllFilters();
                        break;
                    case "deactivatetempfilters":
                        DeactivateTempFilters(false);
                        break;
                    case "setunsortedfilter":
                        SetUnsortedFilter();
                        break;
                    case "settempunsortedfilter":
                        SetTempUnsortedFilter();
                        break;
                    case "setunpreparedfilter":
                        SetUnpreparedFilter(actionParams);
                        break;
                    case "settempunpreparedfilter":
                        SetTempUnpreparedFilter(actionParams);
                        break;
                    case "settempmaxusedpricelistscountfilter":
                        SetTempMaxUsedPriceListsCountFilter(actionParams);
                        break;
                    case "setflagfilter":
                        SetFlagFilter(actionParams);
                        break;
                    case "settempflagfilter":
                        SetTempFlagFilter(actionParams);
                        break;
                    case "setdiscountfilter":
                        SetDiscountFilter(actionParams);
                        break;
                    case "settempdiscountfilter":
                        SetTempDiscountFilter(actionParams);
                        break;
                    case "settempcatnumfilter":
                        SetTempCatNumFilter(actionParams);
                        break;
                    case "openitem":
                        {
                            // The parameter is read as a product ID. If conversion, lookup or
                            // selection throws, the exception is swallowed and the action does
                            // nothing; the editor opens only when SelectProduct returns true.
                            int IDProduct = 0;
                            var katnumStr = actionParams;

                            try
                            {
                                IDProduct = Convert.ToInt32(katnumStr);
                                var Prod = InstanceInfo.Infrastructure.BusinessCore.GetProduct(IDProduct, false);
                                if (SelectProduct(Prod))
                                    EditSelected();
                            }
                            catch (Exception ex)
                            {
                            }
                            break;
                        }
                    case "selectitem":
                        {
                            // Same as openitem but stops after selecting, even if the selection
                            // fails.
                            int IDProduct = 0;
                            var katnumStr = actionParams;

                            try
                            {
                                IDProduct = Convert.ToInt32(katnumStr);
                                var Prod = InstanceInfo.Infrastructure.BusinessCore.GetProduct(IDProduct, false);
                                SelectProduct(Prod);
                            }
                            catch (Exception ex)
                            {
                            }
                            break;

                        }
                    case "additem":
                        AddItem();
                        break;
                    case "searchitem":
                        {
                            var search = actionParams;

                            try
                            {
                                // Switches to the root level before the temporary search filter is
                                // set, so the search starts from the top of the category tree; any
                                // failure is swallowed.
                                OpenRoot();
                                InstanceInfo.Instance.ProductsCodebook.SetTempSearchFilter(search);
                            }
                            catch (Exception ex)
                            {
                            }
                            break;
                        }
                    case "openroot":
                        try
                        {
                            // OpenRoot has no null checks of its own, so its exceptions are caught
                            // and ignored here.
                            OpenRoot();
                        }
                        catch (Exception ex)
                        {
                        }
                        break;
                    case "opencategory":
                        {
                            // The parameter is a level ID. The tree selection, header and grid
                            // source level are set in the same order as in OpenRoot, but without
                            // the last-opened-category lock that SelectProduct uses; errors are
                            // swallowed.
                            int IDLevel = 0;
                            var idProductCategoryStr = actionParams;

                            try
                            {
                                IDLevel = Convert.ToInt32(idProductCategoryStr);
                                var lvl = InstanceInfo.Infrastructure.BusinessCore.GetLevel(IDLevel, false);
                                InstanceInfo.Instance.CategoryTreeViewControl.CategoryTreeView.SelectLevel(lvl);
                                InstanceInfo.Instance.ShowLevelNameInHeader(lvl);
                                InstanceInfo.Instance.ProductsCodebook.SourceLevel = lvl;
                            }
                            catch (Exception ex)
                            {
                            }

                            break;
                        }
                }
            }
        }

        private void StartTempFilters(string actionParams)
        {
            if (InstanceInfo.Instance != null && InstanceInfo.Instance.ProductsCodebook != null)
            {
                // The parameter is a comma-separated list of filter names. An empty parameter
                // still gives an array with one empty string, which is passed to StartTempFilters.
                var filters = actionParams.Split(',');
                InstanceInfo.Instance.ProductsCodebook.StartTempFilters(filters);
            }
        }

        private static void OpenRoot()
        {
            // Moves the tree, the header and the grid to the business root level; the callers
            // catch any exception this throws.
            var lvl = InstanceInfo.Infrastructure.BusinessCore.GetLevelRoot();
            InstanceInfo.Instance.CategoryTreeViewControl.CategoryTreeView.SelectLevel(lvl);
            InstanceInfo.Instance.ShowLevelNameInHeader(lvl);
            InstanceInfo.Instance.ProductsCodebook.SourceLevel = lvl;
        }

        private void SetFlagFilter(string flagName)
        {
            // The flag name is passed to the codebook as received from the action parameter.
            if (InstanceInfo.Instance != null && InstanceInfo.Instance.ProductsCodebook != null)
                InstanceInfo.Instance.ProductsCodebook.SetFlagFilter(flagName);
        }

        private void SetTempFlagFilter(string flagName)
        {
            if (InstanceInfo.Instance != null && InstanceInfo.Instance.ProductsCodebook != null)
                InstanceInfo.Instance.ProductsCodebook.SetTempFlagFilter(flagName);
        }

        private void SetDiscountFilter(string value)
        {
            // The discount value stays a string here; how it is read is up to the codebook.
            if (InstanceInfo.Instance != null && InstanceInfo.Instance.ProductsCodebook != null)
                InstanceInfo.Instance.ProductsCodebook.SetDiscountFilter(value);
        }

        private void SetTempDiscountFilter(string value)
        {
            if (InstanceInfo.Instance != null && InstanceInfo.Instance.ProductsCodebook != null)
                InstanceInfo.Instance.ProductsCodebook.SetTempDiscountFilter(value);
        }

        private void SetTempCatNumFilter(string value)
        {
            // The catalogue number filter uses the codebook's temporary search filter, the same
            // one as "searchitem", but the current level is left as it is.
            if (InstanceInfo.Instance != null && InstanceInfo.Instance.ProductsCodebook != null)
                InstanceInfo.Instance.ProductsCodebook.SetTempSearchFilter(value);
        }

        public static void BeginGetLastOrdersDownloadDate()
        {
                                     // Connection data is read from the shop information: the
                                     // domain, the exchange credentials, and the URL of the
                                     // "exchange.asmx" web service.
                                     string domain = InstanceInfo.Infrastructure.ShopInfo.Domain;
                                      string username = InstanceInfo.Infrastructure.ShopInfo.ExchangeUser;
                                      string password = InstanceInfo.Infrastructure.ShopInfo.ExchangePassword;
                                      string endpointUrl = InstanceInfo.Infrastructure.ShopInfo.getWebServiceUrl("exchange.asmx");
          
          try
                                      {
                                          System.ServiceModel.EndpointAddress address = new System.ServiceModel.EndpointAddress(endpointUrl);
                                          System.ServiceModel.BasicHttpBinding binding = new System.ServiceModel.BasicHttpBinding();
                                          // Cookies are allowed so the session set by SimpleLogin
                                          // goes along with the later call on the same client.
                                          // Transport security is turned on only when the shop has
                                          // HTTPS enabled.
                                          binding.AllowCookies = true;
                                          if (InstanceInfo.Infrastructure.ShopInfo.HTTPSIsEnabled)
                                              binding.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.Transport;

                                          Modules.ExchangeService.ExchangeLoginSoapClient exchangeClient = new Quaretix.InShop.Designer.Modules.ExchangeService.ExchangeLoginSoapClient(binding, address);
                                          // The OperationContextScope on the client's channel lets
                                          // the code read the HTTP response properties of the
                                          // login call through OperationContext.Current.
                                          using (new System.ServiceModel.OperationContextScope(exchangeClient.InnerChannel))
                                          {
                                              // Logs in with the exchange user, password and
                                              // NestID; the date request is started only when the
                                              // login succeeds.
                                              var loginResult = exchangeClient.SimpleLogin(username, password, InstanceInfo.Infrastructure.ShopInfo.NestID);
                                              if (loginResult.Result)
                                              {
                                                  var responseMessageProperty = (System.ServiceModel.Channels.HttpResponseMessageProperty)System.ServiceModel.OperationContext.Current.IncomingMessageProperties[System.ServiceModel.Channels.HttpResponseMessageProperty.Name];

                                                  var getCookieValue = responseMessageProperty.Headers["Set-Cookie"];

                                                  // Starts the request asynchronously and passes the
                                                  // client itself as the async state, so
                                                  // exchangeClient_Finished can end the call on it.
                                                  exchangeClient.BeginGetLastOrdersDownloadDate(exchangeClient_Finished, exchangeClient);
                                              }
                                          }
                                      }
                                      catch (Exception Ex)
                                      { 
                                      
                                      }

        }        

        public void AgendsStatusUpdated()
        {
          // Passes the agenda status change on to the codebook only when it exists.
          if (InstanceInfo.Instance != null && InstanceInfo.Instance.ProductsCodebook != null)
            InstanceInfo.Instance.ProductsCodebook.AgendsStatusUpdated();
        }

        static void exchangeClient_Finished(IAsyncResult result)
        {
            if (result.IsCompleted)
            {                                
                // Gets back the client that BeginGetLastOrdersDownloadDate passed as state, so the
                // matching End call is made on the same client.
                Modules.ExchangeService.ExchangeLoginSoapClient exchangeClient = result.AsyncState as Modules.ExchangeService.ExchangeLoginSoapClient;
                try
                {
                    var request = exchangeClient.EndGetLastOrdersDownloadDate(result);
                    // A date is accepted only when the service reports success, the date is later
                    // than DateTime.MinValue, and it is newer than the date held now, so the
                    // stored value never moves backwards.
                    if (request.Result && request.LastDownload > DateTime.MinValue)
                    {
                        if (request.LastDownload > InstanceInfo.Infrastructure.LastOrdersDownloadDate)
                        {
                            // The new date is copied into the infrastructure and the business
                            // core. It is then saved through the stored procedure under the key
                            // "LastOrdersDownloadDate" in the sortable "s" format
                            // (yyyy-MM-ddTHH:mm:ss).
                            InstanceInfo.Infrastructure.LastOrdersDownloadDate = request.LastDownload;
                            InstanceInfo.Infrastructure.BusinessCore.DateLastOrdersDownloaded = InstanceInfo.Infrastructure.LastOrdersDownloadDate;
                            InstanceInfo.Infrastructure.DbEngine.ExecuteSP("SVR_Insert_Garbage", "LastOrdersDownloadDate", InstanceInfo.Infrastructure.LastOrdersDownloadDate.ToString("s"));
                        }
                    }
                }
                catch (Exception ex)
                { 
                
                }
            }
        } 

        /// <summary>
        /// Zavola se po prejmenovani vlastnich poli.
        /// </summary>
        public void OwnFieldsRenamed()
        {
            // The grid and the full detail are told separately, and each is checked for null on
            // its own, so either one can be missing without affecting the other.
            if ((InstanceInfo.Instance != null) && (InstanceInfo.Instance.ProductsCodebook != null))
                InstanceInfo.Instance.ProductsCodebook.OwnFieldsRenamed();
            if ((InstanceInfo.Instance != null) && (InstanceInfo.Instance.FullDetail != null))
                InstanceInfo.Instance.FullDetail.OwnFieldsRenamed();
        }
    }
}
