using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules.DashBoard.dashboardservices;

namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    /// <summary>
    /// Base of the dashboard's tiles: their panel (mainPanel), the loading sign, the error panel,
    /// and their data loading. LoadData (also every AutoRefreshPeriod seconds while the dashboard
    /// is shown, with AutoRefresh) raises OnStartDataLoad for the tile's local data; a tile that
    /// handles OnServiceReady is then logged in to the shop's dashboardservices.asmx
    /// (ShopInfo's exchange user, password and NestID) and gets the logged-in service as the
    /// event's sender. A failed login shows the error in the tile. Texts are the tile's keys
    /// ("&lt;tile class&gt;.&lt;key&gt;") in the language's tables; warnings go to the dashboard's
    /// messages tile.
    /// </summary>
    public class BasicWidgetControl : UserControl, IDashBoardWidgetControl
    {
        protected AVGradientPanel mainPanel;
        protected PictureBox pbLoading;
        protected Panel pnlError;
        private Label lblError;
        private Timer refreshTimer;

        private bool _Loading;

        /// <summary>
        /// The nest the tile's server calls are made for (ShopInfo.NestID at the last login).
        /// </summary>
        protected string _NestID;

        /// <summary>
        /// Whether the last login to the shop's web service succeeded.
        /// </summary>
        protected bool _IsServerConnected;

        /// <summary>
        /// The tile's local data are to be loaded.
        /// </summary>
        public event EventHandler OnStartDataLoad;

        /// <summary>
        /// The shop's web service is logged in; the sender is its proxy (DashBoardServices).
        /// </summary>
        public event EventHandler<ServiceReadyEventArgs> OnServiceReady;

        public BasicWidgetControl()
        {
            NeedToShow = true;
            mainPanel = new AVGradientPanel();
            pbLoading = new PictureBox();
            pnlError = new Panel();
            lblError = new Label();
            refreshTimer = new Timer();

            mainPanel.Name = "mainPanel";
            pbLoading.Name = "pbLoading";
            pnlError.Name = "pnlError";
            lblError.Name = "lblError";
            mainPanel.Dock = DockStyle.Fill;
            mainPanel.DrawLeftLine = true;
            mainPanel.DrawRightLine = true;
            mainPanel.DrawBottomLine = true;

            pbLoading.Size = new Size(16, 16);
            pbLoading.BackColor = Color.Transparent;
            pbLoading.Visible = false;

            lblError.Dock = DockStyle.Fill;
            lblError.TextAlign = ContentAlignment.MiddleCenter;
            lblError.ForeColor = Color.DarkRed;
            pnlError.BackColor = Color.MistyRose;
            pnlError.BorderStyle = BorderStyle.FixedSingle;
            pnlError.Size = new Size(270, 100);
            pnlError.Visible = false;
            pnlError.Controls.Add(lblError);

            refreshTimer.Tick += delegate { LoadData(); };

            Controls.Add(mainPanel);
            Controls.Add(pbLoading);
            Controls.Add(pnlError);
        }

        /// <summary>
        /// The dashboard's instance data: the module's.
        /// </summary>
        protected DashBoardModule InstanceInfo
        {
            get { return DashBoard.InstanceInfo.ModuleInstance; }
        }

        /// <summary>
        /// Whether the dashboard shows the tile (false: it stays hidden).
        /// </summary>
        public bool NeedToShow { get; set; }

        /// <summary>
        /// While loading, the loading sign is shown.
        /// </summary>
        protected bool Loading
        {
            get { return _Loading; }
            set
            {
                _Loading = value;
                pbLoading.Visible = value;
                if (value) pbLoading.BringToFront();
            }
        }

        /// <summary>
        /// Whether the tile loads its data again every AutoRefreshPeriod seconds while the
        /// dashboard is shown.
        /// </summary>
        protected bool AutoRefresh { get; set; }

        protected int AutoRefreshPeriod { get; set; }

        /// <summary>
        /// Loads the tile's data: its local data, then (when it uses the service and the shop's
        /// connection is configured) the login to the shop's web service. Nothing while the
        /// dashboard is suspended.
        /// </summary>
        public void LoadData()
        {
            if (InstanceInfo.Suspended) return;
            pnlError.Visible = false;
            if (OnStartDataLoad != null) OnStartDataLoad(this, EventArgs.Empty);
            if (OnServiceReady != null && !getConnectionParamsMissing())
                Login();
        }

        private void Login()
        {
            ShopInfo shop = InstanceInfo.Infrastructure.ShopInfo;
            _NestID = shop.NestID;
            DashBoardServices service = new DashBoardServices();
            service.Url = shop.getWebServiceUrl("dashboardservices.asmx");
            // the session cookie of the login goes with the calls made on the same proxy
            service.CookieContainer = new CookieContainer();
            service.SimpleLoginCompleted += service_SimpleLoginCompleted;
            service.SimpleLoginAsync(shop.ExchangeUser, shop.ExchangePassword, _NestID);
        }

        private void service_SimpleLoginCompleted(object sender, SimpleLoginCompletedEventArgs e)
        {
            _IsServerConnected = e.Error == null && e.Result.Result;
            if (e.Error != null)
                showError(e.Error, ServicePhaseEnum.login);
            else if (!e.Result.Result)
                showError(e.Result.Error, ServicePhaseEnum.login);
            else if (OnServiceReady != null)
                OnServiceReady(sender, new ServiceReadyEventArgs());
        }

        /// <summary>
        /// The dashboard was shown or hidden: the automatic refresh runs only while it is shown.
        /// </summary>
        public void DashboardVisibilityChanged(bool value)
        {
            refreshTimer.Enabled = false;
            if (value && AutoRefresh && AutoRefreshPeriod > 0)
            {
                refreshTimer.Interval = AutoRefreshPeriod * 1000;
                refreshTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Whether the shop's web address or its exchange user is missing in the configuration.
        /// </summary>
        public static bool getConnectionParamsMissing()
        {
            ShopInfo shop = DashBoard.InstanceInfo.Infrastructure.ShopInfo;
            return string.IsNullOrEmpty(shop.WWWServer) || string.IsNullOrEmpty(shop.ExchangeUser);
        }

        /// <summary>
        /// Shows the error (an exception, or the service's error text) in the tile, after the text
        /// "ServiceError.&lt;phase&gt;"; loading ends.
        /// </summary>
        protected void showError(object error, ServicePhaseEnum phase)
        {
            string message = error is Exception ? ((Exception)error).Message : Convert.ToString(error);
            string caption = getText("ServiceError." + phase);
            lblError.Text = string.IsNullOrEmpty(caption) ? message : caption + Environment.NewLine + message;
            pnlError.Location = new Point(Math.Max(0, (Width - pnlError.Width) / 2), Math.Max(0, (Height - pnlError.Height) / 2));
            pnlError.Visible = true;
            pnlError.BringToFront();
            Loading = false;
        }

        /// <summary>
        /// Shows the warning in the dashboard's messages tile (its button opens the link named by
        /// key), in place of the one with the same key.
        /// </summary>
        protected void showWarning(string text, bool strong, string buttonText, string key, string group)
        {
            MessagesWidgetControl messages = DashBoard.InstanceInfo.Instance == null ? null : DashBoard.InstanceInfo.Instance.Messages;
            if (messages != null) messages.ShowWarning(text, strong, buttonText, key, group);
        }

        /// <summary>
        /// Removes the group's warnings from the messages tile.
        /// </summary>
        protected void hideWarnings(string group)
        {
            MessagesWidgetControl messages = DashBoard.InstanceInfo.Instance == null ? null : DashBoard.InstanceInfo.Instance.Messages;
            if (messages != null) messages.HideWarnings(group);
        }

        /// <summary>
        /// The tile's text of the key (also looked up under its base classes' names); empty when
        /// the language has none.
        /// </summary>
        protected string getText(string key)
        {
            if (InstanceInfo == null || InstanceInfo.Infrastructure == null || InstanceInfo.Infrastructure.LanguageManager == null) return string.Empty;
            return InstanceInfo.Infrastructure.LanguageManager.GetString(this, key);
        }

        /// <summary>
        /// The tile's text of the key, else defaultText.
        /// </summary>
        protected string getText(string key, string defaultText)
        {
            string text = getText(key);
            return string.IsNullOrEmpty(text) ? defaultText : text;
        }

        /// <summary>
        /// The tile's text of the key for the count ("&lt;key&gt;.&lt;count&gt;" or the nearest
        /// lower one, see LanguageManager.GetCountString).
        /// </summary>
        protected string getCountText(string key, int count)
        {
            return InstanceInfo.Infrastructure.LanguageManager.GetCountString(GetType().Name + "." + key, count);
        }

        protected string FormatDateTime(DateTime value)
        {
            return value.ToString("g");
        }
    }
}
