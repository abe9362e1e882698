/*
 * Builds a dashboard widget that summarises shop orders from three sources and fills labels, links
 * and tooltips from them. Local data (the scheduler task for refreshing orders and the warnings
 * about EET and GDPR settings) is read on a BackgroundWorker. Server data (order counts and
 * prices) and EET transfer status come from two asynchronous calls on the dashboard web service.
 * Each source sets its own loaded flag, and the loading indicator clears only when all three are
 * done. Links, search boxes and menu items hand their work to other modules through the module
 * method invokers, passing filter strings for the orders tree.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Modules.Scheduler;

namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    public partial class OrdersWidgetControl : BasicWidgetControl
    {
        #region atributy
        /// <summary>
        /// Set by backgroundWorker1_RunWorkerCompleted once the local data has been shown, and
        /// cleared in OrdersWidgetControl_OnStartDataLoad before a new load starts.
        /// </summary>
        bool _localDataLoaded = false;
        /// <summary>
        /// This flag and _eetDataLoaded are cleared together in LoadServerData and set by their
        /// completion handlers. DataPartLoaded needs all three flags to be true.
        /// </summary>
        bool _serverDataLoaded = false;
        bool _eetDataLoaded = false;
        /// <summary>
        /// Last successful order-state response, cleared in OrdersWidgetControl_OnServiceReady.
        /// showServerData reads it and does nothing while it is null.
        /// </summary>
        private dashboardservices.OrdersStateResponse _serverData;
        /// <summary>
        /// Last successful EET status. showEETData, getEETStatusImage and getEETStatusMessage all
        /// read from it.
        /// </summary>
        private dashboardservices.EETStatusResult _eetData;
        /// <summary>
        /// Localized placeholder shown in eSearchNum while it is empty. The search methods compare
        /// against it so the placeholder is never sent as a search term.
        /// </summary>
        private string EmptySearchOrderNumberText;
        private string EmptySearchByCustomerText;
        /// <summary>
        /// Next planned task chosen by getNextOrdersTask on the worker thread. showLocalData and
        /// btnScheduleOrders_Click read it, and null means no task is planned.
        /// </summary>
        private ScheduledTask _ordersScheduledTask;
        /// <summary>
        /// Set from the scheduler module's IsModuleActivated result through a nullable cast, so a
        /// null reply leaves it without a value. showLocalData then treats it as inactive.
        /// </summary>
        private bool? IsSchedulerModuleActive = false;
        /// <summary>
        /// Name of the last used ES, read from stored properties only while this field is still
        /// empty, so it is loaded once per control.
        /// </summary>
        private string _lastUsedES = string.Empty;
        /// <summary>
        /// Task ident in the form "&lt;ES name&gt;Exchange" for which a prepared connector was
        /// found, or an empty string when none was found.
        /// </summary>
        private string _preparedESTaskIdent = string.Empty;
        /// <summary>
        /// Copy of _preparedESTaskIdent from the previous load. getPreparedESTaskIdent compares
        /// against it to skip lookups when nothing changed.
        /// </summary>
        private string _lastPreparedESTaskIdent = string.Empty;
        /// <summary>
        /// True when getNextOrdersTask found a planned ES orders task. showLocalData and
        /// btnScheduleOrders_Click use it to decide whether to offer adding one.
        /// </summary>
        private bool _esOrdersTaskExists = false;

        /// <summary>
        /// Search box that last got focus. pbSearch_Click uses it to decide which search to run.
        /// </summary>
        private TextBox _SearchBy;
        /// <summary>
        /// Runs on a 2000 ms interval. Each tick hides the cancel-request panel unless the cursor
        /// is over it.
        /// </summary>
        private Timer hoverTimer;


        #endregion
        /// <summary>
        /// Wires the load events, turns on auto refresh and sets the search placeholders. The
        /// widget starts with dashes in every value until server data arrives.
        /// </summary>
        public OrdersWidgetControl()
        {
            InitializeComponent();
            // OnStartDataLoad drives the local (worker) load, and OnServiceReady drives the server
            // and EET calls.
            this.OnStartDataLoad += OrdersWidgetControl_OnStartDataLoad;
            this.OnServiceReady += OrdersWidgetControl_OnServiceReady;
            // The unit of the 60 is decided by BasicWidgetControl.
            this.AutoRefresh = true;
            this.AutoRefreshPeriod = 60;
            // The placeholders must be loaded before they are written into the boxes, because the
            // Enter and Leave handlers compare the box text with these exact strings.
            this.EmptySearchOrderNumberText = this.getText("EmptySearchOrderNumber");
            this.EmptySearchByCustomerText = this.getText("EmptySearchByCustomer");
            this.eSearchNum.Text = EmptySearchOrderNumberText;
            this.eSearchByCustomer.Text = EmptySearchByCustomerText;
            this.lblLast.Text = string.Empty;
            // Starts with every value shown as a dash and every drill-down link disabled, so no
            // stale or sample values show before the first response.
            this.showEmptyServerData();
            // Created in code, not in the designer. Only showCancelRequests, label8_MouseLeave and
            // hideCancelRequests enable or disable it.
            this.hoverTimer = new Timer();
            this.hoverTimer.Enabled = false;
            this.hoverTimer.Interval = 2000;
            this.hoverTimer.Tick += new EventHandler(hoverTimer_Tick);
            this.pbNewOrdersState.BackColor = Color.Transparent;
            this.pbLoading.BackColor = Color.Transparent;
            // Four menu items are wired here. tsEETShowSetting is wired in InitializeComponent.
            this.tsEETShowAllTransfers.Click += new EventHandler(this.tsEETShowAllTransfers_Click);
            this.tsEETShowErrorsTransfers.Click += new EventHandler(this.tsEETShowErrorsTransfers_Click);
            this.tsEETShowQueuedTransfers.Click += new EventHandler(this.tsEETShowQueuedTransfers_Click);
            this.tsEETShowSucceededTransfers.Click += new EventHandler(this.tsEETShowSucceededTransfers_Click);

            // Localization is skipped when the infrastructure or its language manager is not
            // available yet.
            if (InstanceInfo.Infrastructure != null &&  InstanceInfo.Infrastructure.LanguageManager != null) InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);

        }

        /// <summary>
        /// Each of the four EET menu handlers asks the EETSettingsModule to open one view of
        /// transfers, named by the method string it passes.
        /// </summary>
        private void tsEETShowSucceededTransfers_Click(object sender, EventArgs e)
        {
            InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("EETSettingsModule", "ShowSuccessTransfers");

        }

        private void tsEETShowQueuedTransfers_Click(object sender, EventArgs e)
        {
            InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("EETSettingsModule", "ShowQueuedTransfers");
        }

        private void tsEETShowErrorsTransfers_Click(object sender, EventArgs e)
        {
            InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("EETSettingsModule", "ShowErrors");

        }

        private void tsEETShowAllTransfers_Click(object sender, EventArgs e)
        {
            InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("EETSettingsModule", "ShowAllTransfers");

        }

        /// <summary>
        /// Fires 2000 ms after the hover label was entered or left. The panel stays open while the
        /// cursor is inside it, and because the timer keeps running, the check repeats until the
        /// cursor moves away.
        /// </summary>
        private void hoverTimer_Tick(object sender, EventArgs e)
        {
            bool mouseIsHover = false;
            Point p = System.Windows.Forms.Cursor.Position;
            Rectangle rect = pnlCancelRequests.DisplayRectangle;
            // DisplayRectangle is in the panel's client coordinates, so it is converted to screen
            // coordinates to compare with Cursor.Position.
            rect = pnlCancelRequests.RectangleToScreen(rect);
            mouseIsHover = rect.Contains(p);
            if (!mouseIsHover) this.hideCancelRequests();
        }
        /// <summary>
        /// Drops the previous server response before any reload, so a failed reload cannot
        /// redisplay old order data.
        /// </summary>
        void OrdersWidgetControl_OnServiceReady(object sender, ServiceReadyEventArgs e)
        {
            _serverData = null;
            // Only the dashboard service starts a server load. Ready events from any other sender
            // are ignored.
            if (sender is dashboardservices.DashBoardServices)
            {
                LoadServerData(sender);
            }
        }
        /// <summary>
        /// Starts both server requests on the given service. Each completion handler marks its own
        /// part as loaded, and Loading stays true until DataPartLoaded sees all three parts done.
        /// </summary>
        private void LoadServerData(object sender)
        {
            // While the instance is suspended, nothing is reset and Loading is not switched on.
            if (InstanceInfo.Suspended) return;
            this.showEmptyServerData();
            // Both flags are cleared before the calls start, so an old true value cannot end
            // loading before these responses arrive.
            this._serverDataLoaded = false;
            this._eetDataLoaded = false;
            this.Loading = true;
            dashboardservices.DashBoardServices webService = sender as dashboardservices.DashBoardServices;
            // The handlers are attached to the service instance passed in as sender.
            webService.GetOrderDashBoardStateCompleted += new dashboardservices.GetOrderDashBoardStateCompletedEventHandler(service_GetOrderDashBoardStateCompleted);
            webService.GetEETStatusCompleted += new dashboardservices.GetEETStatusCompletedEventHandler(service_GetEETStatusCompleted);

            webService.GetOrderDashBoardStateAsync(this._NestID, "getorderdashboardstate");
            webService.GetEETStatusAsync("geteetstatus");
        }

        /// <summary>
        /// Completes the EET part of a server load. The flag is set first, so loading finishes even
        /// when the reply is an error or showing it throws.
        /// </summary>
        void service_GetEETStatusCompleted(object sender, dashboardservices.GetEETStatusCompletedEventArgs e)
        {
            this._eetDataLoaded = true;
            this.DataPartLoaded();
            try
            {
                // A null result means no usable reply. Only then is e.Error, the call's own
                // failure, shown.
                if (e.Result != null)
                {
                    // Result is the service's success flag. When it is false, the service's Error
                    // text is shown and _eetData keeps its previous value.
                    if (e.Result.Result)
                    {
                        this._eetData = e.Result;
                        this.showEETData();
                    }
                    else
                    {
                        this.showError(e.Result.Error, ServicePhaseEnum.methodcall);
                    }
                }
                else
                {
                    if (e.Error != null)
                    {
                        this.showError(e.Error, ServicePhaseEnum.methodcall);
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors raised while rendering the data are reported like errors from the call
                // itself.
                this.showError(ex, ServicePhaseEnum.methodcall);
            }
        }


        /// <summary>
        /// Completes the order-state part of a load. It follows the same order as
        /// service_GetEETStatusCompleted: mark the part loaded, then show the data or the error.
        /// </summary>
        private void service_GetOrderDashBoardStateCompleted(object sender, dashboardservices.GetOrderDashBoardStateCompletedEventArgs e)
        {
            this._serverDataLoaded = true;
            this.DataPartLoaded();
            try
            {
                if (e.Result != null)
                {
                    if (e.Result.Result)
                    {
                        this._serverData = e.Result;
                        this.showServerData();
                    }
                    else
                    {
                        this.showError(e.Result.Error, ServicePhaseEnum.methodcall);
                    }
                }
                else
                {
                    if (e.Error != null)
                    {
                        this.showError(e.Error, ServicePhaseEnum.methodcall);
                    }
                }
            }
            catch (Exception ex)
            {
                this.showError(ex, ServicePhaseEnum.methodcall);
            }
        }
        /// <summary>
        /// Clears the local flag before starting the worker, so DataPartLoaded cannot finish
        /// loading on the earlier run's flag.
        /// </summary>
        void OrdersWidgetControl_OnStartDataLoad(object sender, EventArgs e)
        {
            this._localDataLoaded = false;
            this.LoadLocalData();
        }
        /// <summary>
        /// When the worker is already busy, no second run is queued. The run in progress will still
        /// set the local flag when it completes.
        /// </summary>
        private void LoadLocalData()
        {

                if (InstanceInfo.Suspended) return;
                this.Loading = true;
            if (!this.backgroundWorker1.IsBusy)
                this.backgroundWorker1.RunWorkerAsync();
        }
        /// <summary>
        /// Runs on the worker thread and only fills fields. showLocalData turns them into UI on
        /// completion. The steps run in order because each later lookup uses the fields set by the
        /// earlier ones.
        /// </summary>
        private void GetLocalData()
        {

                if (InstanceInfo.Suspended) return;

            System.Diagnostics.Stopwatch watch;

            watch = System.Diagnostics.Stopwatch.StartNew();
            // Asks the scheduler module whether it is activated. The cast to bool? lets a null
            // reply pass without throwing.
            this.IsSchedulerModuleActive = (bool?)InstanceInfo.Invoker.InvokeModuleMethod("SchedulerSettingsModule", true, false, "IsModuleActivated");
            watch.Stop();
            if (watch.ElapsedMilliseconds > 1000) { }

            watch = System.Diagnostics.Stopwatch.StartNew();
            // Read once. Later loads reuse the cached name.
            if (string.IsNullOrEmpty(this._lastUsedES)) this._lastUsedES = this.getLastUsedES();
            watch.Stop();
            if (watch.ElapsedMilliseconds > 1000) { }

            // Saved before recomputing, so getPreparedESTaskIdent can return the previous result
            // straight away when the last used ES has not changed.
            this._lastPreparedESTaskIdent = this._preparedESTaskIdent;

            watch = System.Diagnostics.Stopwatch.StartNew();
            this._preparedESTaskIdent = this.getPreparedESTaskIdent();

            watch.Stop();
            if (watch.ElapsedMilliseconds > 1000) { }

            watch = System.Diagnostics.Stopwatch.StartNew();
            // Must run after _preparedESTaskIdent is set, because getNextOrdersTask builds its
            // second query from it.
            this._ordersScheduledTask = this.getNextOrdersTask();
            watch.Stop();
            if (watch.ElapsedMilliseconds > 1000) { }


        }
        /// <summary>
        /// Reads the stored LastUsedES property. Any value that is not a string comes back as null.
        /// </summary>
        private string getLastUsedES()
        {
            return InstanceInfo.Infrastructure.FormPlacementManager.loadProperty(null, string.Empty, "LastUsedES") as string;
        }
        /// <summary>
        /// Finds an ES whose connector is marked ready and returns "&lt;name&gt;Exchange", or an
        /// empty string. The last used ES is tried first. Then three default names are tried in
        /// order, first from stored flags only and then by asking the scheduler. Because of the two
        /// passes, an ES that is already known to be ready wins over an earlier name that would
        /// need a scheduler call.
        /// </summary>
        private string getPreparedESTaskIdent() // Pdetects if Task is Created and Valid
        {
            string[] defaultESNames;
            //try use last used ES
            if (!string.IsNullOrEmpty(this._lastUsedES))
            {
                // Short path: the previous load already settled on this ES, so neither stored
                // properties nor the scheduler are consulted.
                if (this._lastPreparedESTaskIdent == (this._lastUsedES + "Exchange"))
                {
                    return this._lastPreparedESTaskIdent;
                }
                else
                {
                    // Unlike the default names, the last used ES is checked with the scheduler
                    // allowed on the first try.
                    string taskIdent = this._lastUsedES + "Exchange";
                    bool result = this.isDataConnectorReady(this._lastUsedES, true); //ask Scheduler only if not cached
                    if (result) return taskIdent;
                }
            }
            // if not found then use default order:  (for first time)
            defaultESNames = new string[] { "Money", "MoneyS5", "Pohoda" };
            // first use cached values
            foreach (string ESName in defaultESNames)
            {
                // First pass uses only stored "<name>ConnectorReady" flags, so no scheduler call
                // is made when one of them is already true.
                if (this.isDataConnectorReady(ESName, false))
                    return ESName + "Exchange";
            }
            // Second pass may call the scheduler for each name still undecided. The answer is
            // stored, so at most one call is made per name.
            foreach (string ESName in defaultESNames)
            {
                if (this.isDataConnectorReady(ESName, true))
                    return ESName + "Exchange";
            }

            // An empty result tells getNextOrdersTask, showLocalData and btnScheduleOrders_Click
            // to work with the plain RefreshOrders task only.
            return string.Empty;
        }

        /// <summary>
        /// Returns the stored readiness flag for an ES when one exists. Otherwise it asks the
        /// scheduler, but only when askScheduler is true, and stores the answer. When no flag is
        /// stored and asking is not allowed, the result is false.
        /// </summary>
        private bool isDataConnectorReady(string ESName, bool askScheduler)
        {
            object result;
            result = InstanceInfo.Infrastructure.FormPlacementManager.loadProperty(null, string.Empty, ESName + "ConnectorReady");

            // A stored false is returned as well, so once the scheduler says an ES is not
            // prepared, it is not asked again for that ES.
            if (result != null && result is bool) return (bool)result;
            if (askScheduler)
            {
                string esTaskIdent = ESName + "Exchange";
                System.Diagnostics.Stopwatch watch;
                bool ret;
                watch = System.Diagnostics.Stopwatch.StartNew();
                ret = (bool)InstanceInfo.Invoker.InvokeModuleMethod("SchedulerSettingsModule", true, false, "IsTaskPrepared", esTaskIdent);
                watch.Stop();
                if (watch.ElapsedMilliseconds > 500) { }

                // Writes the answer back under "<ES name>ConnectorReady", the same key read above,
                // so later calls take the stored path.
                InstanceInfo.Infrastructure.FormPlacementManager.saveProperty(null, string.Empty, ESName + "ConnectorReady", ret);
                return ret;


            }
            else return false;

        }
        /// <summary>
        /// Asks the scheduler for the next run of the plain RefreshOrders task. When an ES task
        /// ident is prepared, it also asks for the ES orders task, and it returns whichever runs
        /// first, or null when neither exists. It also sets _esOrdersTaskExists as a side effect.
        /// </summary>
        private ScheduledTask getNextOrdersTask()
        {
            // Query template: int.MinValue and null mark the number and text fields that the query
            // does not use.
            TaskBase t = new TaskBase(InstanceInfo.Infrastructure.BusinessCore);
            t.TaskIdent = "RefreshOrders";
            t.Num1 = int.MinValue;
            t.Num2 = int.MinValue;
            t.Num3 = int.MinValue;
            t.Str1 = null;
            t.Str2 = null;
            t.Str3 = null;
            ScheduledTask taskForRefreshOrdersOnly = null;
            ScheduledTask taskForRefreshOrdersAndSend = null;
            this._esOrdersTaskExists = false;

            // Any reply that is not a ScheduledTask, null included, is treated as no planned task.
            object nextTaskResult = InstanceInfo.Invoker.InvokeModuleMethod("SchedulerSettingsModule", true, false, "GetNextTask", t);
            if (nextTaskResult != null && nextTaskResult is ScheduledTask)
            {
                taskForRefreshOrdersOnly = nextTaskResult as ScheduledTask;
            }
            if (!string.IsNullOrEmpty(this._preparedESTaskIdent)) // pokud je vytvořen příslušný task, zjistím naplánovanou úlohu na stažení objednávek a jejich odeslání
            {
                // The same template is reused for the ES query. Str1 is the ES name taken from the
                // ident, Str2 is "ORDERS" and Num3 is 2. Num1 and Num2 keep int.MinValue.
                t.TaskIdent = this._preparedESTaskIdent;
                t.Str1 = getESName(this._preparedESTaskIdent);
                t.Str2 = "ORDERS";
                t.Num3 = 2;

                nextTaskResult = InstanceInfo.Invoker.InvokeModuleMethod("SchedulerSettingsModule", true, false, "GetNextTask", t);
                if (nextTaskResult != null && nextTaskResult is ScheduledTask)
                {
                    taskForRefreshOrdersAndSend = nextTaskResult as ScheduledTask;
                    this._esOrdersTaskExists = taskForRefreshOrdersAndSend != null;
                    // With only the ES task planned, it is returned directly.
                    if (taskForRefreshOrdersOnly == null) return taskForRefreshOrdersAndSend;
                    if (taskForRefreshOrdersAndSend != null)
                    {
                        // The ES task is chosen only when it runs strictly earlier. For example, a
                        // plain task at 10:15 and an ES task at 10:05 return the ES task. With
                        // equal times the plain task is kept.
                        if (taskForRefreshOrdersOnly.NextPlannedTime > taskForRefreshOrdersAndSend.NextPlannedTime) return taskForRefreshOrdersAndSend; //uprednostni RefreshOrdersES
                    }
                }
            }

            return taskForRefreshOrdersOnly; // naplanovany Task na RefreshOrders

        }
        /// <summary>
        /// Called by each of the three completion paths. Whichever finishes last turns off the
        /// loading indicator, whatever order they finish in.
        /// </summary>
        private void DataPartLoaded()
        {
            if (this._localDataLoaded && this._serverDataLoaded && this._eetDataLoaded)
                this.Loading = false;
        }
        /// <summary>
        /// Runs on the UI thread after the worker completes. It sets the schedule button's image
        /// and tooltip from the fields the worker filled, then shows or hides the EET and GDPR
        /// warnings.
        /// </summary>
        private void showLocalData()
        {
            // The button shows only when the scheduler module reported active and the server is
            // connected. A null activation result counts as inactive.
            if (this.IsSchedulerModuleActive.HasValue && this.IsSchedulerModuleActive.Value  && this._IsServerConnected)
            {
                this.btnScheduleOrders.Visible = true;
                string txt = string.Empty;
                string esName = this.getESName(this._preparedESTaskIdent);
                // The "add" state is used when no task is planned, and also when only the plain
                // refresh task (compared case-insensitively) exists while an ES is prepared but
                // has no orders task. In that second case the button offers to add the ES task.
                if (this._ordersScheduledTask == null || (this._ordersScheduledTask.TaskIdent.ToLower() == "refreshorders" && (!string.IsNullOrEmpty(this._preparedESTaskIdent)) && !this._esOrdersTaskExists))
                {

                    // The ES tooltip formats the ES name into the localized text. The second
                    // argument of getText is the built-in text used as the default.
                    this.btnScheduleOrders.Image = Properties.Resources.time_add;
                    if (!string.IsNullOrEmpty(this._preparedESTaskIdent))
                        txt = string.Format(this.getText("btnScheduleOrders.ToolTip.AddES", "Naplánovat aktualizaci objednávek a jejich odeslání do ES"), esName);
                    else txt = this.getText("btnScheduleOrders.ToolTip.Add", "Naplánovat aktualizaci objednávek");

                }
                else
                {
                    txt = this.getText("btnScheduleOrders.ToolTip.show", "Ukázat plánovanou úlohu");
                    // Here _ordersScheduledTask is not null, because the branch above covers null.
                    // A last result of Error, SaveError or Timeout switches to the warning image
                    // and to a tooltip key made from the result name.
                    if (this._ordersScheduledTask != null && (this._ordersScheduledTask.LastResult.Result == TaskRunResultEnum.Error || this._ordersScheduledTask.LastResult.Result == TaskRunResultEnum.SaveError || this._ordersScheduledTask.LastResult.Result == TaskRunResultEnum.Timeout))
                    {
                        this.btnScheduleOrders.Image = Properties.Resources.time_warning;
                        txt = this.getText("btnScheduleOrders.toolTip.LastResult." + this._ordersScheduledTask.LastResult.Result.ToString(), "Poslední úloha selhala");
                    }
                    else
                    {
                        this.btnScheduleOrders.Image = Properties.Resources.time;
                    }
                    // The next planned run is always appended on a new line, after either the
                    // normal or the failure text.
                    txt = txt + "\n" + string.Format(this.getText("btnScheduleOrders.toolTip.NextScheduledTime", "Příští spuštění: {0}"), FormatDateTime(this._ordersScheduledTask.NextPlannedTime));
                }

                mkToolTip1.SetToolTip(this.btnScheduleOrders, txt);
            }
            else
            {
                this.btnScheduleOrders.Visible = false;
            }

            bool responsibilityAccepted;
            // A missing or unparsable EET_ResponsibilityAccepted value counts as not accepted, so
            // the "eet" warning is shown.
            object responsibilityAcceptedValue = InstanceInfo.Infrastructure.FormPlacementManager.loadProperty(null, "EETSettings", "EET_ResponsibilityAccepted");
            responsibilityAccepted = asBool(responsibilityAcceptedValue, false);
            if (!responsibilityAccepted) this.showWarning(this.getText("eetResponsibilityRequired"), false, this.getText("showEet"), "eet","eet"); else this.hideWarnings("eet");

            try
            {
                // The GDPR setting is refreshed before it is read. Any exception here skips the
                // GDPR warning update without affecting the rest of the widget.
                this.InstanceInfo.Infrastructure.BusinessCore.RefreshGDPRBasicSetting();
                bool gdprLegacyDecided = this.InstanceInfo.Infrastructure.BusinessCore.getWasGDPRLegacyDecided(true);
                if (!gdprLegacyDecided) this.showWarning(this.getText("gdprLegacyNotDecided"), false, this.getText("showGDPR"), "gdpr", "gdpr"); else this.hideWarnings("gdpr");
                
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Converts a stored property to bool. A bool is returned as is. Text is compared in lower
        /// case, so "TRUE" or "1" give true and "False" or "0" give false. Null, empty text and
        /// anything else, such as "yes", give defValue.
        /// </summary>
        private bool asBool(object value, bool defValue)
        {
            if (value == null) return defValue;
            if (value is bool) return (bool)value;
            string val = value.ToString().ToLower();
            if (val == string.Empty) return defValue;
            if (val == "0" || val == "false") return false;
            if (val == "1" || val == "true") return true;
            return defValue;
        }
        /// <summary>
        /// Opens the first tree item of the orders module in the content panel.
        /// </summary>
        internal void TitleClicked()
        {
            this.InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("ContentPanel", "ShowFirstTreeItem", this.InstanceInfo.OrdersModuleGuid);
        }

        /// <summary>
        /// Resets every server-driven value to a dash and disables every drill-down link. It also
        /// hides the state icon and the cancel-request counter, so nothing can be clicked before
        /// data arrives.
        /// </summary>
        private void showEmptyServerData()
        {
            lblLast.Text = "";

            lblNewOrdersCount.Text = "–";
            lblNewPriceWithoutVat.Text = "–";
            lblNewPriceWithVat.Text = "–";
            linkLblDownload.Enabled = false;
            pbNewOrdersState.Visible = false;

            lblCancelRequestsCount1.Visible = false;

            this.lblNewCancelRequestCount.Text = "–";

            lblTodayCount.Text = "–";
            lblTodayPrice.Text = "–";
            lblTodayPriceWithVat.Text = "–";

            lblYesterdayCount.Text = "–";
            lblYesterdayPrice.Text = "–";
            lblYesterdayPriceWithVat.Text = "–";

            lblAvgCount.Text = "–";
            lblAvgPrice.Text = "–";
            lblAvgPriceWithVat.Text = "–";

            linkLblShowToday.Enabled = false;
            linkLblShowYesterday.Enabled = false;
            linkLblShowPast.Enabled = false;

            lblTodayUnexecutedCount.Text = "–";
            lblTodayUnexecutedPrice.Text = "–";

            lblYesterdayUnexecutedCount.Text = "–";
            lblYesterdayUnexecutedPrice.Text = "–";

            lblAllUnexecutedCount.Text = "–";
            lblAllUnexecutedPrice.Text = "–";

            linkLblShowTodayUnexecuted.Enabled = false;
            linkLblShowYesterdayUnexecuted.Enabled = false;
            linkLblAllUnexecuted.Enabled = false;

            // The EET status line is reset here too, because LoadServerData reloads EET status
            // along with the orders.
            this.lblEETStatus.Text = "—";
            this.pbEETStatus.Image = null;
            this.lblEETStatusMessage.Text = string.Empty;

        }
        /// <summary>
        /// Fills the summary from _serverData: new, today's, yesterday's and 7-day average orders,
        /// unexecuted orders and cancel requests. Each drill-down link is enabled only when its
        /// count is above zero, so a link never opens an empty list.
        /// </summary>
        private void showServerData()
        {
            if (this._serverData != null)
            {
                // DateTime.MinValue marks that no download has happened yet, and a separate
                // localized text is shown for it.
                if (_serverData.LastOrdersDownload > DateTime.MinValue)
                {
                    lblLast.Text = string.Format(this.getText("lblLastDownload"), FormatDateTime(this._serverData.LastOrdersDownload));

                }
                else
                {
                    lblLast.Text = this.getText("lblLastDownload.NoDownload");
                }
                lblNewOrdersCount.Text = _serverData.NewOrders.Count.ToString();
                lblNewPriceWithoutVat.Text = FormatPrice(_serverData.NewOrders.Price);
                lblNewPriceWithVat.Text = FormatPrice(_serverData.NewOrders.PriceWitVat);

                // The designer places this panel at x 283, at the right edge of the 289-wide main
                // panel. Moving it to 1 lays it over the new-orders rows when it becomes visible.
                this.pnlNoNewOrders.Left = 1;
                // With new orders the counts are bold and the no-orders panel stays hidden.
                bool hasNewOrders = _serverData.NewOrders.Count > 0;
                pnlNoNewOrders.Visible = _serverData.NewOrders.Count == 0;
                if (hasNewOrders)
                {
                    lblNewOrders.Font = new Font(lblNewOrders.Font, FontStyle.Bold);
                    lblNewOrdersCount.Font = new Font(lblNewOrdersCount.Font, FontStyle.Bold);
                }
                else
                {
                    lblNewOrders.Font = new Font(lblNewOrders.Font, FontStyle.Regular);
                    lblNewOrdersCount.Font = new Font(lblNewOrdersCount.Font, FontStyle.Regular);
                }

                // Cancel requests count as well: with zero new orders but one cancel request, the
                // download link is enabled and the icon shows the exclamation image.
                bool haveOrders = _serverData.NewOrders.Count > 0 || _serverData.NewCancelRequestOrders.Count > 0;

                linkLblDownload.Enabled = haveOrders;
                if (haveOrders) pbNewOrdersState.Image = Properties.Resources.exclamation;
                else pbNewOrdersState.Image = Properties.Resources.accept;

                if (_serverData.NewCancelRequestOrders.Count > 0)
                {
                    this.lblNewCancelRequestCount.Font = new Font(lblNewCancelRequestCount.Font, FontStyle.Bold);
                }
                else
                {
                    this.lblNewCancelRequestCount.Font = new Font(lblNewCancelRequestCount.Font, FontStyle.Regular);
                }


                // When the localized tooltip text is missing, a built-in Czech template with {0}
                // for the last order's date is used instead.
                pbNewOrdersState.Visible = true;
                string lastOrderToolTip = this.getText("ToolTip.LastOrderDate");
                if (string.IsNullOrEmpty(lastOrderToolTip)) lastOrderToolTip = "Poslední objednávka \n{0}";
                mkToolTip1.SetToolTip(pbNewOrdersState, string.Format(lastOrderToolTip, FormatDateTime(_serverData.LastOrderCreatedOn)));
                
                lblNewCancelRequestCount.Text = _serverData.NewCancelRequestOrders.Count.ToString();
                lblCancelRequestsCount1.Text = _serverData.NewCancelRequestOrders.Count.ToString();
                // The small "+n" counter next to the new-orders count only shows when there are
                // cancel requests. Hovering it opens pnlCancelRequests.
                lblCancelRequestsCount1.Visible = _serverData.NewCancelRequestOrders.Count > 0;

                lblTodayCount.Text = _serverData.ToDayOrders.Count.ToString();
                lblTodayPrice.Text = FormatPrice(_serverData.ToDayOrders.Price);
                lblTodayPriceWithVat.Text = FormatPrice(_serverData.ToDayOrders.PriceWitVat);

                lblYesterdayCount.Text = _serverData.YesterdayOrders.Count.ToString();
                lblYesterdayPrice.Text = FormatPrice(_serverData.YesterdayOrders.Price);
                lblYesterdayPriceWithVat.Text = FormatPrice(_serverData.YesterdayOrders.PriceWitVat);

                // The average always divides by a fixed 7 days. For example, 20 orders and 7000 in
                // price over the last 7 days give a count of Round(20 / 7 = 2.857) = 3 and an
                // average price of 1000. The prices are not rounded.
                int avgCount = 0;
                int ordersDayCount = 7;

                double avgPrice = 0;
                double avgPriceWithVat = 0;
                if (ordersDayCount > 0)
                {
                    avgCount = (int)System.Math.Round((double)_serverData.Last7DaysOrders.Count / ordersDayCount);
                    avgPrice = _serverData.Last7DaysOrders.Price / ordersDayCount;
                    avgPriceWithVat = _serverData.Last7DaysOrders.PriceWitVat / ordersDayCount;
                    
                }
                lblAvgCount.Text = avgCount.ToString();
                lblAvgPrice.Text = FormatPrice(avgPrice);
                lblAvgPriceWithVat.Text = FormatPrice(avgPriceWithVat);

                // Order links are enabled only when there are orders to list, so the link for
                // today is disabled when today's count is 0.
                linkLblShowToday.Enabled = _serverData.ToDayOrders.Count > 0;
                linkLblShowYesterday.Enabled = _serverData.YesterdayOrders.Count > 0;
                linkLblShowPast.Enabled = _serverData.Last7DaysOrders.Count > 0;

                lblTodayUnexecutedCount.Text = _serverData.ToDayUnexecutedOrders.Count.ToString();
                lblTodayUnexecutedPrice.Text = FormatPrice(_serverData.ToDayUnexecutedOrders.Price);

                lblYesterdayUnexecutedCount.Text = _serverData.YesterdayUnexecutedOrders.Count.ToString();
                lblYesterdayUnexecutedPrice.Text = FormatPrice(_serverData.YesterdayUnexecutedOrders.Price);

                lblAllUnexecutedCount.Text = _serverData.Last3MonthsUnexecutedOrders.Count.ToString();
                lblAllUnexecutedPrice.Text = FormatPrice(_serverData.Last3MonthsUnexecutedOrders.Price);

                linkLblShowTodayUnexecuted.Enabled = _serverData.ToDayUnexecutedOrders.Count > 0;
                linkLblShowYesterdayUnexecuted.Enabled = _serverData.YesterdayUnexecutedOrders.Count > 0;
                linkLblAllUnexecuted.Enabled = _serverData.Last3MonthsUnexecutedOrders.Count > 0;
            }
        }

        /// <summary>
        /// Shows the EET status icon, text, queue length and message. It marshals itself onto the
        /// UI thread when called from another thread. The setup link shows when the status needs
        /// attention, when the certificate expires within 7 days, or when there is no EET data at
        /// all.
        /// </summary>
        private void showEETData()
        {
            // Re-invokes this same method through Control.Invoke, and the else branch then runs on
            // the UI thread.
            if (this.linkLblSetupEET.InvokeRequired) this.Invoke(new Action(this.showEETData));
            else
            {
                if (this._eetData != null)
                {
                    linkLblSetupEET.Visible = false;
                    // CERTIFICATE_WARNING, INSTALLERROR, CONFIGERROR and DEACTIVATED each show the
                    // setup link.
                    if (this._eetData.Status == dashboardservices.EnumEETStatus.CERTIFICATE_WARNING || _eetData.Status == dashboardservices.EnumEETStatus.INSTALLERROR || _eetData.Status == dashboardservices.EnumEETStatus.CONFIGERROR || _eetData.Status == dashboardservices.EnumEETStatus.DEACTIVATED)
                        linkLblSetupEET.Visible = true;
                    this.pbEETStatus.Image = this.getEETStatusImage();
                    this.lblEETStatus.Text = this.getText("EETStatus." + this._eetData.Status.ToString());
                    TimeSpan maxDifT = new TimeSpan(0);
                    // Only the Hours, Minutes and Seconds parts of the queue age are copied into
                    // the TimeSpan. With no age it stays zero.
                    if (this._eetData.CurrentQueueMaxItemAge != null) maxDifT = new TimeSpan(this._eetData.CurrentQueueMaxItemAge.Hours, this._eetData.CurrentQueueMaxItemAge.Minutes, this._eetData.CurrentQueueMaxItemAge.Seconds);
                    // Shows the count and the oldest item's age as h:mm. For example, 3 items with
                    // an age of 1 h 5 min 30 s show "3 (1:05)". An empty queue shows "(0)".
                    if (this._eetData.CurrentQueueLen > 0) this.lblEETQueueLen.Text = string.Format("{0} ({1:h\\:mm})", this._eetData.CurrentQueueLen, maxDifT);
                    else this.lblEETQueueLen.Text = "(0)";
                    this.lblEETStatusMessage.Text = this.getEETStatusMessage();
                    if (this._eetData.Status != dashboardservices.EnumEETStatus.CERTIFICATE_WARNING)
                    {
                        // A certificate valid date within the next 7 days adds a note to the
                        // message and shows the setup link. MinValue means no date is known and is
                        // skipped. This check is skipped for CERTIFICATE_WARNING, which already
                        // shows the link.
                        if (this._eetData.CertificateValidTo > DateTime.MinValue && this._eetData.CertificateValidTo < DateTime.Now.AddDays(7))
                        {
                            this.lblEETStatusMessage.Text += " " + this.getText("EETStatusMessage.CertValidAppendix");
                            linkLblSetupEET.Visible = true;
                        }
                    }
                }
                else
                {
                    // No EET data yet: only the setup link is shown.
                    linkLblSetupEET.Visible = true;
                }

            }
        }
        /// <summary>
        /// Maps the EET status to an icon. READY, PERFECT and NORMAL are overridden by the warning
        /// icon when the certificate expires within 7 days.
        /// </summary>
        private Image getEETStatusImage()
        {
            if (this._eetData == null) return Designer.Modules.DashBoard.Properties.Resources.status_unknown;
            if (this._eetData.Status == dashboardservices.EnumEETStatus.READY || this._eetData.Status == dashboardservices.EnumEETStatus.PERFECT || this._eetData.Status == dashboardservices.EnumEETStatus.NORMAL)
            {
                if (this._eetData.CertificateValidTo > DateTime.MinValue && this._eetData.CertificateValidTo < DateTime.Now.AddDays(7))
                {
                    return Designer.Modules.DashBoard.Properties.Resources.Warning;
                }
            }
            // Statuses not listed here, such as CERTIFICATE_WARNING, INSTALLERROR and DEACTIVATED,
            // fall to the default unknown icon.
            switch (this._eetData.Status)
            {
                case dashboardservices.EnumEETStatus.UNKNOWN:
                    return Designer.Modules.DashBoard.Properties.Resources.status_unknown;
                case dashboardservices.EnumEETStatus.READY:
                    return Designer.Modules.DashBoard.Properties.Resources.status_ready;
                case dashboardservices.EnumEETStatus.PERFECT:
                case dashboardservices.EnumEETStatus.NORMAL:
                    return Designer.Modules.DashBoard.Properties.Resources.ok_green_16x16;
                case dashboardservices.EnumEETStatus.MINOR_DELAYS:
                case dashboardservices.EnumEETStatus.WASERRORSIN24HOURS:
                    return Designer.Modules.DashBoard.Properties.Resources.status_yellow;
                case dashboardservices.EnumEETStatus.MAJOR_DELAYS:
                    return Designer.Modules.DashBoard.Properties.Resources.ok_orange_16x16;
                case dashboardservices.EnumEETStatus.PROBLEMS:
                    return Designer.Modules.DashBoard.Properties.Resources.Warning;
                case dashboardservices.EnumEETStatus.SHUTDOWN:
                    return Designer.Modules.DashBoard.Properties.Resources.exclamation;
                case dashboardservices.EnumEETStatus.CONFIGERROR:
                    return Designer.Modules.DashBoard.Properties.Resources.exclamation;
                default:
                    return Designer.Modules.DashBoard.Properties.Resources.status_unknown;
            }
        }

        /// <summary>
        /// Builds the EET message from a resource key that starts with the status name. Some
        /// statuses add suffixes, and SHUTDOWN and WASERRORSIN24HOURS use their own argument lists.
        /// The other statuses format today's counts and the queue age, use a ".EMPTY" variant when
        /// the queue is empty, and may replace the text with a server message or a line about the
        /// last record.
        /// </summary>
        private string getEETStatusMessage()
        {
            double immPercent = 0;
            // Share of today's items sent immediately, as a whole percent. For example, 30 of 40
            // gives 75. With no items today it stays 0, which also avoids dividing by zero.
            if (this._eetData.ItemsCountToday != 0)
                immPercent = Math.Round((double)this._eetData.ImmediateItemsCountToday / (double)this._eetData.ItemsCountToday * 100);

            dashboardservices.Duration maxDurationToday = this._eetData.CurrentQueueMaxItemAge;
            double maxDifTHours = 0;
            double maxDiftMins = 0;
            if (maxDurationToday != null)
            {
                maxDifTHours = maxDurationToday.TotalHours;
                maxDiftMins = maxDurationToday.TotalMinutes;
            }
            string resKeyTemp = this._eetData.Status.ToString();
            // For MAJOR_DELAYS with items in the last hour but none sent immediately, ".0" is
            // appended. If none of them succeeded either, a second ".0" is appended, giving
            // "MAJOR_DELAYS.0.0".
            if (this._eetData.Status == dashboardservices.EnumEETStatus.MAJOR_DELAYS)
            {
                if (this._eetData.ItemsCountInLastHour > 0 && this._eetData.ImmediateItemsCountInLastHour == 0)
                {
                    resKeyTemp += ".0";
                    if (this._eetData.ItemsCountInLastHour > 0 && this._eetData.SuccessItemsCountInLastHour == 0) resKeyTemp += ".0";
                }
            }
            if (this._eetData.Status == dashboardservices.EnumEETStatus.PROBLEMS)
            {
                // PROBLEMS uses the ".ERRORS" variant only when there were errors today.
                if (this._eetData.ErrorsCountToday > 0) resKeyTemp += ".ERRORS";
            }


            string ret;
            if (this._eetData.Status == dashboardservices.EnumEETStatus.SHUTDOWN)
            {
                // SHUTDOWN fills {0} with the queue length, {1} with the oldest item's age and {2}
                // with the newest item's age. Both ages are rounded to whole hours. This path
                // reads both ages without checking them for null.
                ret = string.Format(this.getText("EETStatusMessage." + resKeyTemp), this._eetData.CurrentQueueLen, Math.Round(this._eetData.CurrentQueueMaxItemAge.TotalHours), Math.Round(this._eetData.CurrentQueueMinItemAge.TotalHours));
                return ret;
            }
            else if (this._eetData.Status == dashboardservices.EnumEETStatus.WASERRORSIN24HOURS)
            {
                // The text is first fetched through getCountText for the 24-hour error count. It
                // is then formatted with {0} items and {1} errors in 24 hours, {2} the time since
                // the last error, and {3} the last failed record's error text, or empty when there
                // is none.
                ret = this.getCountText("EETStatusMessage." + resKeyTemp, this._eetData.ErrorsCount24Hours);
                TimeSpan ts = DateTime.Now - this._eetData.LastErrorDate;
                string errorMssage = string.Empty;
                if (this._eetData.LastFailedEETRecord != null) errorMssage = this._eetData.LastFailedEETRecord.Errors;
                ret = string.Format(ret, this._eetData.ItemsCount24Hours, this._eetData.ErrorsCount24Hours, ts, errorMssage);
                return ret;
            }
            else
            {
                // With an empty queue, the ".EMPTY" variant describes today's longest queue wait
                // instead of the current one.
                if (this._eetData.CurrentQueueLen == 0)
                {
                    {
                        dashboardservices.Duration todayMaxDuration = this._eetData.TodayQueuedMaxItemAge;
                        double diffTMin = 0;
                        double diffTHours = 0;
                        // Ages of 10 days or more are not used and leave both values at 0.
                        if (todayMaxDuration != null && todayMaxDuration.Days < 10)
                        {
                            diffTHours = todayMaxDuration.TotalHours;
                            diffTMin = todayMaxDuration.TotalMinutes;
                        }

                        // Arguments: {0} items today, {1} immediate percent, {2} queue length, {3}
                        // hours and {4} minutes. Adding 0.5 before Math.Round rounds partial
                        // values upward: 0.25 h gives 1, and 14.2 min gives 15. When this text is
                        // empty, the non-EMPTY key below is used.
                        ret = string.Format(getCountText("EETStatusMessage." + resKeyTemp + ".EMPTY", this._eetData.ItemsCountToday), this._eetData.ItemsCountToday, immPercent, this._eetData.CurrentQueueLen, Math.Round(diffTHours + 0.5), Math.Round(diffTMin + 0.5));
                        if (!string.IsNullOrEmpty(ret)) return ret;
                    }
                }
                // Same five arguments as the ".EMPTY" text, but the ages come from the current
                // queue's oldest item.
                ret = string.Format(getCountText("EETStatusMessage." + resKeyTemp, this._eetData.ItemsCountToday), this._eetData.ItemsCountToday, immPercent, this._eetData.CurrentQueueLen, Math.Round(maxDifTHours + 0.5), Math.Round(maxDiftMins + 0.5));
                if (this._eetData.Status == dashboardservices.EnumEETStatus.CONFIGERROR)
                {
                    // For CONFIGERROR, a non-empty message from the server replaces the formatted
                    // text.
                    if (!string.IsNullOrEmpty(this._eetData.Message)) ret = this._eetData.Message;
                }
                else if (this._eetData.Status == dashboardservices.EnumEETStatus.READY)
                {
                    // For READY, the text is replaced by a line about the last EET record, when
                    // one exists.
                    if (this._eetData.LastEETRecord != null)
                    {
                        if (!this._eetData.LastEETRecord.IsPostponed)
                        {
                            if (this._eetData.LastEETRecord.State == dashboardservices.EetTransferRecordState.SUCCESS)
                            {
                                ret = string.Format(this.getText("EETStatusMessage.LastEETRecord.SUCCESS"), this._eetData.LastEETRecord.SendOn);
                            }
                            else
                            {
                                DateTime date = this._eetData.LastEETRecord.SendOn;
                                // A failed record may never have been sent. When SendOn is
                                // MinValue, the date of the last attempt is shown instead.
                                if (date == DateTime.MinValue) date = this._eetData.LastEETRecord.LastAttemptDate;
                                ret = string.Format(this.getText("EETStatusMessage.LastEETRecord." + this._eetData.LastEETRecord.State.ToString()), date);
                            }
                        }
                        else
                        {
                            // For a postponed record, the date it was sent or last tried and the
                            // TransferDate it was postponed to both go into the text.
                            DateTime date = this._eetData.LastEETRecord.SendOn;
                            if (date == DateTime.MinValue) date = this._eetData.LastEETRecord.LastAttemptDate;
                            DateTime postponedDate = this._eetData.LastEETRecord.TransferDate;
                            ret = string.Format(this.getText("EETStatusMessage.LastPostponedEETRecord." + this._eetData.LastEETRecord.State.ToString()), date, postponedDate);
                        }

                    }
                }
                return ret;

            }
        }

        /// <summary>
        /// When the default currency code is CZK, the "C0" format is used, which formats with the
        /// current culture's currency pattern and no decimals. Other currencies format themselves.
        /// </summary>
        private string FormatPrice(double value)
        {
            if (this.InstanceInfo.Infrastructure.BusinessCore.PriceModule.DefaultCurrency.Code == "CZK") return value.ToString("C0");
            return this.InstanceInfo.Infrastructure.BusinessCore.PriceModule.DefaultCurrency.FormatPrice(value);
        }

        /// <summary>
        /// Enter searches with the trimmed text, and Escape clears the box. Both set Handled so the
        /// key goes no further.
        /// </summary>
        private void eSearchNum_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                this.DoSearchOrderNumber(this.eSearchNum.Text.Trim());
                e.Handled = true;
            }

            if (e.KeyChar == (char)Keys.Escape)
            {
                this.eSearchNum.Text = string.Empty;
                e.Handled = true;
            }

        }
        /// <summary>
        /// Opens the orders tree item with a start filter string. For example, the number 123 gives
        /// "starttempfilters:date,fast;searchordernumber:123". Empty text and the placeholder are
        /// ignored.
        /// </summary>
        private void DoSearchOrderNumber(string orderNumber)
        {
            if (orderNumber != string.Empty && orderNumber != EmptySearchOrderNumberText)
                this.InstanceInfo.Invoker.InvokeModuleMethod("ContentPanel", "ShowTreeItem", InstanceInfo.OrdersModuleGuid, InstanceInfo.OrdersTreeItemID, "starttempfilters:date,fast;searchordernumber:" + orderNumber);
        }
        /// <summary>
        /// Same as DoSearchOrderNumber, with "searchorderbycustomer:" followed by the entered text.
        /// </summary>
        private void DoSearchByCustomer(string searchFor)
        {
            if (searchFor != string.Empty && searchFor != EmptySearchByCustomerText)
                this.InstanceInfo.Invoker.InvokeModuleMethod("ContentPanel", "ShowTreeItem", InstanceInfo.OrdersModuleGuid, InstanceInfo.OrdersTreeItemID, "starttempfilters:date,fast;searchorderbycustomer:" + searchFor);
        }

        /// <summary>
        /// Same key handling as eSearchNum_KeyPress, for the customer search.
        /// </summary>
        private void eSearchByCustomer_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                this.DoSearchByCustomer(this.eSearchByCustomer.Text.Trim());
                e.Handled = true;
            }

            if (e.KeyChar == (char)Keys.Escape)
            {
                this.eSearchByCustomer.Text = string.Empty;
                e.Handled = true;
            }

        }

        /// <summary>
        /// Records this box for pbSearch_Click. The placeholder is cleared and the text switched to
        /// normal color. Text the user typed is selected instead, so typing replaces it.
        /// </summary>
        private void eSearchNum_Enter(object sender, EventArgs e)
        {
            this._SearchBy = eSearchNum;
            if (this.eSearchNum.Text == this.EmptySearchOrderNumberText)
            {
                eSearchNum.Text = string.Empty;
                eSearchNum.ForeColor = SystemColors.WindowText;
            }
            else
            {
                this.eSearchNum.SelectAll();
            }
        }
        private void eSearchByCustomer_Enter(object sender, EventArgs e)
        {
            this._SearchBy = eSearchByCustomer;
            if (this.eSearchByCustomer.Text == this.EmptySearchByCustomerText)
            {
                eSearchByCustomer.Text = string.Empty;
                eSearchByCustomer.ForeColor = SystemColors.WindowText;
            }
            else
            {
                this.eSearchByCustomer.SelectAll();
            }
        }

        /// <summary>
        /// An empty box gets the gray placeholder back, so the Enter and Leave handlers and the
        /// search methods always see either real text or exactly the placeholder.
        /// </summary>
        private void eSearchNum_Leave(object sender, EventArgs e)
        {
            if (eSearchNum.Text == string.Empty || this.eSearchNum.Text == this.EmptySearchOrderNumberText)
            {
                eSearchNum.ForeColor = SystemColors.GrayText;
                eSearchNum.Text = EmptySearchOrderNumberText;
            }
        }

        private void eSearchByCustomer_Leave(object sender, EventArgs e)
        {
            if (eSearchByCustomer.Text == string.Empty || this.eSearchByCustomer.Text == this.EmptySearchByCustomerText)
            {
                eSearchByCustomer.ForeColor = SystemColors.GrayText;
                eSearchByCustomer.Text = EmptySearchByCustomerText;
            }
        }
        /// <summary>
        /// Builds the orders filter string as "starttempfilters:&lt;filters&gt;;&lt;actions&gt;".
        /// For example, ("date", "settempdatefilter:today") gives
        /// "starttempfilters:date;settempdatefilter:today".
        /// </summary>
        private void ShowFilteredOrders(string startFilters, string actions)
        {
            this.InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("ContentPanel", "ShowTreeItem", InstanceInfo.OrdersModuleGuid, InstanceInfo.OrdersTreeItemID, "starttempfilters:" + startFilters + ";" + actions);
        }

        /// <summary>
        /// Asks the Orders module to synchronize and show. linkLabel1_ExchangeFinished is passed as
        /// the callback that runs when the exchange finishes.
        /// </summary>
        private void linkLblDownload_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            EventHandler<TransferEventArgs> fin = new EventHandler<TransferEventArgs>(linkLabel1_ExchangeFinished);
            this.InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Orders", true, "SynchronizeAndShow", fin, true, false);
        }
        /// <summary>
        /// When the exchange finishes, opens the orders list filtered to the last 7 days.
        /// </summary>
        void linkLabel1_ExchangeFinished(object sender, TransferEventArgs args)
        {
                this.InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("ContentPanel", "ShowFirstTreeItem", InstanceInfo.OrdersModuleGuid, "starttempfilters:date;settempdatefilter:last7days");
        }

        private void linkLblShowToday_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.ShowFilteredOrders("date", "settempdatefilter:today");
        }

        private void linkLblShowYesterday_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.ShowFilteredOrders("date", "settempdatefilter:yesterday");
        }

        private void linkLblShowPast_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.ShowFilteredOrders("date", "settempdatefilter:last7days");
        }

        /// <summary>
        /// The three unexecuted links add an "allunfinished" state filter to the today, yesterday
        /// or last-3-months date filter.
        /// </summary>
        private void linkLblShowTodayUnexecuted_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.ShowFilteredOrders("date,orderstates", "settempdatefilter:today;settempstatefilter:allunfinished");
        }

        private void linkLblShowYesterdayUnexecuted_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.ShowFilteredOrders("date,orderstates", "settempdatefilter:yesterday;settempstatefilter:allunfinished");
        }

        private void linkLblAllUnexecuted_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.ShowFilteredOrders("date,orderstates", "settempdatefilter:last3months;settempstatefilter:allunfinished");
        }

        /// <summary>
        /// Wired in the designer to lblCancelRequestsCount1, as are label8_MouseEnter and
        /// label8_MouseLeave.
        /// </summary>
        private void label8_MouseHover(object sender, EventArgs e)
        {
            this.showCancelRequests();
        }
        /// <summary>
        /// Shows the cancel-request panel and restarts the hide countdown.
        /// </summary>
        private void showCancelRequests()
        {
            this.pnlCancelRequests.Show();
            // Disabling and then enabling the timer restarts the 2000 ms interval from now.
            this.hoverTimer.Enabled = false;
            this.hoverTimer.Enabled = true;
        }

        /// <summary>
        /// The timer is stopped first, so no more ticks come once the panel is hidden.
        /// </summary>
        private void hideCancelRequests()
        {
            this.hoverTimer.Enabled = false;
            this.pnlCancelRequests.Hide();
        }

        /// <summary>
        /// Leaving the counter does not hide the panel at once. It restarts the countdown, which
        /// gives the cursor 2 seconds to move into the panel.
        /// </summary>
        private void label8_MouseLeave(object sender, EventArgs e)
        {
            this.hoverTimer.Enabled = false;
            this.hoverTimer.Enabled = true;
        }

        private void label8_MouseEnter(object sender, EventArgs e)
        {
            this.showCancelRequests();

        }
        /// <summary>
        /// Follows the three states set in showLocalData. With no task, it adds one: the ES orders
        /// task when an ES is prepared, otherwise RefreshOrders. When an ES is prepared but only
        /// another task exists, it adds the ES task. Otherwise it opens the scheduler with the
        /// planned task selected.
        /// </summary>
        private void btnScheduleOrders_Click(object sender, EventArgs e)
        {

            if (this._ordersScheduledTask == null)
            {
                TaskBase t = new TaskBase(InstanceInfo.Infrastructure.BusinessCore);
                TaskTiming tt = new TaskTiming(InstanceInfo.Infrastructure.BusinessCore);
                t.TaskIdent = "RefreshOrders";
                t.Num1 = int.MinValue;
                t.Num2 = int.MinValue;
                t.Num3 = int.MinValue;
                t.Str1 = null;
                t.Str2 = null;
                t.Str3 = null;
                // The ES variant sets Str1 to the ES name, Str2 to "ORDERS", and both Num2 and
                // Num3 to 2.
                if (!string.IsNullOrEmpty(this._preparedESTaskIdent))
                {
                    t.TaskIdent = this._preparedESTaskIdent;
                    t.Str1 = getESName(this._preparedESTaskIdent);
                    t.Str2 = "ORDERS";
                    t.Num2 = 2;
                    t.Num3 = 2;
                }
                tt.BaseDateTime = DateTime.Now;
                tt.Enabled = true;
                tt.PeriodUnit = PeriodUnitEnum.Minute;
                tt.Period = 15;
                tt.TimingType = TimingTypeEnum.TimeRestriction;
                // Both bounds are set on today's date, 22:00 and 06:00, with a 15-minute period.
                // How the scheduler applies these bounds is decided by the scheduler module.
                tt.RestrictedFrom = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 22, 0, 0);
                tt.RestrictedTo = (new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 6, 0, 0));

                InstanceInfo.Invoker.InvokeModuleMethod("SchedulerSettingsModule", "AddTask", t, tt);
            }
            else if (!string.IsNullOrEmpty(this._preparedESTaskIdent) && this._ordersScheduledTask.TaskIdent != this._preparedESTaskIdent && !this._esOrdersTaskExists)
            {
                // Same task and timing as the ES branch above.
                TaskBase t = new TaskBase(InstanceInfo.Infrastructure.BusinessCore);
                t.TaskIdent = this._preparedESTaskIdent;
                t.Str1 = getESName(this._preparedESTaskIdent);
                t.Str2 = "ORDERS";
                t.Num2 = 2;
                t.Num3 = 2;

                TaskTiming tt = new TaskTiming(InstanceInfo.Infrastructure.BusinessCore);

                tt.BaseDateTime = DateTime.Now;
                tt.Enabled = true;
                tt.PeriodUnit = PeriodUnitEnum.Minute;
                tt.Period = 15;
                tt.TimingType = TimingTypeEnum.TimeRestriction;
                tt.RestrictedFrom = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 22, 0, 0);
                tt.RestrictedTo = (new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 6, 0, 0));

                InstanceInfo.Invoker.InvokeModuleMethod("SchedulerSettingsModule", "AddTask", t, tt);

            }
            else
            {
                // Selects the planned task in the scheduler tree by its ID.
                InstanceInfo.Invoker.InvokeModuleMethod("ContentPanel", "ShowTreeItem", InstanceInfo.SchedulerModuleGuid, InstanceInfo.SchedulerTreeItemID, "SelectItem:" + this._ordersScheduledTask.IDScheduledTask.ToString());
            }
        }
        /// <summary>
        /// Strips a trailing "Exchange", matched case-insensitively. For example, "AbcExchange" has
        /// length 11, so Substring(0, 11 - 8) gives "Abc". An ident without that ending, or an
        /// empty one, gives an empty string.
        /// </summary>
        private string getESName(string taskIdent)
        {
            if (!string.IsNullOrEmpty(taskIdent))
            {
                if (taskIdent.ToLower().EndsWith("exchange")) return taskIdent.Substring(0, taskIdent.Length - 8);
            }
            return string.Empty;
        }
        /// <summary>
        /// Worker thread: only fetches data. UI changes wait for RunWorkerCompleted.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
                this.GetLocalData();
        }

        /// <summary>
        /// The local data is shown before its flag is set, so DataPartLoaded turns off loading only
        /// after the UI is updated.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.showLocalData();
            this._localDataLoaded = true;
            this.DataPartLoaded();
        }

        internal void TitleRightIconClicked()
        {
            string url = this.InstanceInfo.Infrastructure.ShopInfo.WWWServer;
            if (!url.StartsWith("http"))
            {
                url = "http://" + url;
            }
            url = url + "/webmanager";
            System.Diagnostics.Process.Start(url);
        }



        /// <summary>
        /// The icon is enabled only when connection parameters are present.
        /// </summary>
        internal bool getTitleRightIconEnabled()
        {
            return !BasicWidgetControl.getConnectionParamsMissing();
        }

        /// <summary>
        /// Searches in the box that last had focus, using its text without trimming. When no box
        /// has had focus, the order number box is tried first. The customer box is tried only if
        /// the order number box is empty, and DoSearchOrderNumber and DoSearchByCustomer still
        /// reject placeholder text.
        /// </summary>
        private void pbSearch_Click(object sender, EventArgs e)
        {
            if (this._SearchBy != null)
            {
                if (!string.IsNullOrEmpty(this._SearchBy.Text))
                {
                    if (this._SearchBy == this.eSearchNum) this.DoSearchOrderNumber(this._SearchBy.Text);
                    else this.DoSearchByCustomer(this._SearchBy.Text);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(this.eSearchNum.Text)) this.DoSearchOrderNumber(this.eSearchNum.Text);
                else if (!string.IsNullOrEmpty(this.eSearchByCustomer.Text)) this.DoSearchByCustomer(this.eSearchByCustomer.Text);
            }

        }

        /// <summary>
        /// Opens the EET menu just below the list icon, at its left edge, using coordinates
        /// relative to the icon.
        /// </summary>
        private void pbEETShowList_Click(object sender, EventArgs e)
        {
            this.ctxMenuEETShowTransfers.Show(this.pbEETShowList, new Point(0, this.pbEETShowList.Height));
        }

        private void ctxMenuEETShowTransfers_Opening(object sender, CancelEventArgs e)
        {

        }

        /// <summary>
        /// A double click goes straight to the list of all transfers without the menu.
        /// </summary>
        private void pbEETShowList_DoubleClick(object sender, EventArgs e)
        {
            this.InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("EETSettingsModule", "ShowAllTransfers");
        }

        /// <summary>
        /// Opens the EET settings tree item in the content panel. tsEETShowSetting_Click makes the
        /// same call.
        /// </summary>
        private void linkLblSetupEET_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("ContentPanel", "ShowTreeItem", InstanceInfo.EETSettingsModuleGuid, 7700001);
        }

        /// <summary>
        /// Keeps the message label from running under the setup link. With the designer values, the
        /// link's Left of 236 and the message's Left of 5 give a width of 229. Without the link,
        /// the width is the panel's 289 minus 7, which is 282.
        /// </summary>
        private void linkLblSetupEET_VisibleChanged(object sender, EventArgs e)
        {
            if (linkLblSetupEET.Visible)
                lblEETStatusMessage.Width = linkLblSetupEET.Left - lblEETStatusMessage.Left - 2;
            else
                lblEETStatusMessage.Width = pnlEET.Width - lblEETStatusMessage.Left - 2;
        }

        private void tsEETShowSetting_Click(object sender, EventArgs e)
        {
            this.InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("ContentPanel", "ShowTreeItem", InstanceInfo.EETSettingsModuleGuid, 7700001);
        }        
    }


}
