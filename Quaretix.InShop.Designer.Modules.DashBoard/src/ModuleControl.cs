using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    /// <summary>
    /// The dashboard: the messages tile in the strip at the top right, below it the tiles of the
    /// left column, then those of the right one. A tile with a caption bar gets its icon, its title
    /// (a click calls TitleClicked) and, for an IDashBoardWidgetEx whose right icon is enabled, that
    /// icon (RightIconClicked). The tiles load their data when the dashboard is first shown and on
    /// CheckAgendsStatus, and learn when it is shown or hidden.
    /// </summary>
    public class ModuleControl : UserControl
    {
        private const int CaptionHeight = 28;

        private readonly List<IDashBoardWidget> _widgets = new List<IDashBoardWidget>();
        private readonly FlowLayoutPanel pnlTopRight = new FlowLayoutPanel();
        private readonly FlowLayoutPanel pnlWidgets = new FlowLayoutPanel();
        private readonly ToolTip toolTip = new ToolTip();
        private bool _dataLoaded = false;

        public ModuleControl()
        {
            pnlWidgets.Dock = DockStyle.Fill;
            pnlWidgets.AutoScroll = true;
            pnlWidgets.WrapContents = true;
            pnlTopRight.Dock = DockStyle.Top;
            pnlTopRight.AutoSize = true;
            pnlTopRight.FlowDirection = FlowDirection.RightToLeft;
            Controls.Add(pnlWidgets);
            Controls.Add(pnlTopRight);
            BackColor = Color.White;

            _widgets.Add(new MessagesWidgetInfo());
            _widgets.Add(new SchedulerTaskWidgetInfo());
            _widgets.Add(new OrdersWidgetInfo());
            foreach (WidgetPosition position in new WidgetPosition[] { WidgetPosition.TopRight, WidgetPosition.Left, WidgetPosition.Right })
            {
                foreach (IDashBoardWidget widget in _widgets)
                {
                    if (widget.Position != position) continue;
                    Control tile = CreateTile(widget);
                    BasicWidgetControl basic = widget.WidgetInstance as BasicWidgetControl;
                    tile.Visible = basic == null || basic.NeedToShow;
                    (position == WidgetPosition.TopRight ? pnlTopRight : pnlWidgets).Controls.Add(tile);
                }
            }
        }

        /// <summary>
        /// Shown the first time: the tiles load their data.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ShowDashboard(true);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Created) ShowDashboard(Visible);
        }

        /// <summary>
        /// The messages tile, where the tiles show their warnings.
        /// </summary>
        public MessagesWidgetControl Messages
        {
            get
            {
                foreach (IDashBoardWidget widget in _widgets)
                    if (widget is MessagesWidgetInfo) return (MessagesWidgetControl)widget.WidgetInstance;
                return null;
            }
        }

        /// <summary>
        /// Every tile loads its data again.
        /// </summary>
        public void CheckAgendsStatus()
        {
            foreach (IDashBoardWidget widget in _widgets)
                widget.LoadData();
        }

        private void ShowDashboard(bool visible)
        {
            foreach (IDashBoardWidget widget in _widgets)
                widget.DashboardVisibilityChanged(visible);
            if (visible && !_dataLoaded)
            {
                _dataLoaded = true;
                CheckAgendsStatus();
            }
        }

        /// <summary>
        /// The tile's control, under its caption bar when it has one.
        /// </summary>
        private Control CreateTile(IDashBoardWidget widget)
        {
            Control control = widget.WidgetInstance;
            if (!widget.CaptionBarEnabled)
                return control;

            Panel tile = new Panel();
            tile.Size = new Size(control.Width, control.Height + CaptionHeight);
            tile.Margin = new Padding(6);

            AVGradientPanel caption = new AVGradientPanel();
            caption.Dock = DockStyle.Top;
            caption.Height = CaptionHeight;
            caption.DrawBottomLine = true;

            PictureBox icon = new PictureBox();
            icon.SizeMode = PictureBoxSizeMode.Zoom;
            icon.Bounds = new Rectangle(2, 2, CaptionHeight - 4, CaptionHeight - 4);
            icon.BackColor = Color.Transparent;
            icon.Image = widget.MainIcon;

            Label title = new Label();
            title.AutoSize = false;
            title.Bounds = new Rectangle(CaptionHeight + 2, 0, control.Width - 2 * CaptionHeight - 4, CaptionHeight);
            title.TextAlign = ContentAlignment.MiddleLeft;
            title.Font = new Font(Font, FontStyle.Bold);
            title.BackColor = Color.Transparent;
            title.Cursor = Cursors.Hand;
            title.Text = GetTitle(widget);
            title.Click += delegate { widget.TitleClicked(); };
            caption.Controls.Add(icon);
            caption.Controls.Add(title);

            IDashBoardWidgetEx widgetEx = widget as IDashBoardWidgetEx;
            if (widgetEx != null && widgetEx.RightIconEnabled)
            {
                PictureBox rightIcon = new PictureBox();
                rightIcon.SizeMode = PictureBoxSizeMode.Zoom;
                rightIcon.Bounds = new Rectangle(control.Width - CaptionHeight + 2, 2, CaptionHeight - 4, CaptionHeight - 4);
                rightIcon.BackColor = Color.Transparent;
                rightIcon.Cursor = Cursors.Hand;
                rightIcon.Image = widgetEx.RightIcon;
                toolTip.SetToolTip(rightIcon, widgetEx.RightIconToolTip);
                rightIcon.Click += delegate { widgetEx.RightIconClicked(); };
                caption.Controls.Add(rightIcon);
            }

            control.Dock = DockStyle.Fill;
            tile.Controls.Add(control);
            tile.Controls.Add(caption);
            return tile;
        }

        /// <summary>
        /// The text "&lt;Name&gt;.Title" of the language; without it the tile's name.
        /// </summary>
        private static string GetTitle(IDashBoardWidget widget)
        {
            string title = InstanceInfo.Infrastructure.LanguageManager.GetString("DashBoard." + widget.Name + ".Title");
            return string.IsNullOrEmpty(title) ? widget.Name : title;
        }
    }
}
