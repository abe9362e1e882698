/*
 * Adapts a scheduler-task widget control to the dashboard widget contract, placing it on the left
 * with a caption bar and a right title icon but no settings. A single control instance is created
 * on first use and recreated once it has been disposed. Loading, title clicks and right-icon calls
 * are forwarded to that instance.
 */
using System.Windows.Forms;
using System.Drawing;
using Quaretix.InShop.Designer.Modules.DashBoard.Properties;
using Quaretix.LMDShared.LanguageManager;

namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    /// <summary>
    /// Specific widget to impement SchedulerTask into widget
    /// </summary>
    class SchedulerTaskWidgetInfo : IDashBoardWidget
    {
        /// <summary>
        /// Null until WidgetInstance is first read; every forwarding member goes through that
        /// property rather than this field, except the visibility handler.
        /// </summary>
        private SchedulerTaskWidgetControl _WidgetInstance;
        public Control WidgetInstance
        {
            get
            {
                // A disposed control is replaced with a new one, so callers never receive a
                // disposed control.
                if (_WidgetInstance == null || _WidgetInstance.IsDisposed)
                    _WidgetInstance = new SchedulerTaskWidgetControl();
                return _WidgetInstance;
            }
        }

        public Image MainIcon
        {
            get { return Resources.time_date_48x48; }
        }

        public WidgetPosition Position
        {
            get { return WidgetPosition.Left; }
        }

        public void Refresh()
        {
        }

        /// <summary>
        /// Widget name (can be used to get TabC language text)
        /// </summary>
        public string Name
        {
            get { return "SchedulerTask"; }
        }

        /// <summary>
        /// Load data to display
        /// </summary>
        public void LoadData()
        {
            (WidgetInstance as SchedulerTaskWidgetControl).LoadData();
        }

        public bool CaptionBarEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// Clicked on title
        /// </summary>
        public void TitleClicked()
        {
            (WidgetInstance as SchedulerTaskWidgetControl).TitleClicked();
        }

        /// <summary>
        /// Passes the dashboard visibility change on to the widget control
        /// </summary>
        public void DashboardVisibilityChanged(bool value)
        {
            // Tests the field rather than the property so that a visibility change never creates a
            // control just to notify it.
            if (_WidgetInstance != null && !_WidgetInstance.IsDisposed)
                (WidgetInstance as BasicWidgetControl).DashboardVisibilityChanged(value);
        }

        public Image RightIcon
        {
            get { return Resources.time_date_48x48; }
        }

        public bool RightIconEnabled
        {
            // Reading this flag creates the control if none exists yet.
            get { return (WidgetInstance as SchedulerTaskWidgetControl).getTitleRightIconEnabled(); }
        }

        public void RightIconClicked()
        {
            (WidgetInstance as SchedulerTaskWidgetControl).TitleRightIconClicked();
        }

        public string RightIconToolTip
        {
            // Translated on every read, so the tooltip follows the current language.
            get { return Translator.Do("CaptionButtonProcess"); }
        }

        public bool SettingEnabled
        {
            // Settings are off, so the two setting handlers below do nothing.
            get { return false; }
        }

        public void SettingClicked()
        {
        }

        public void SettingChanged()
        {
        }
    }
}
