using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Drop-down window showing one control (Content) under or beside another control. Cancelled
    /// tells whether it was closed by the user clicking elsewhere or pressing Escape rather than by
    /// the code (Close). A Resizable popup can be resized by dragging its bottom right corner.
    /// The showing and hiding animations are kept as settings; the popup appears at once.
    /// </summary>
    public class PKPopup : ToolStripDropDown
    {
        private const int Grip = 8;

        private readonly Control content;
        private readonly ToolStripControlHost host;
        private bool resizable;
        private bool closeDisabled;
        private Point resizeStart = Point.Empty;
        private Size resizeStartSize;

        public PKPopup(Control content)
        {
            this.content = content;
            AutoSize = false;
            AutoClose = true;
            // Callers leave closed popups undisposed; Mono's finalizer of a paint buffer fails
            // once the display is gone, so the popup paints without one.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.DoubleBuffer, false);
            Padding = Margin = Padding.Empty;
            host = new ToolStripControlHost(content);
            // the content may be laid out hidden on its form until it pops up; Mono's host leaves it hidden
            content.Visible = true;
            host.Padding = host.Margin = Padding.Empty;
            host.AutoSize = false;
            Size = content.Size;
            host.Size = content.Size;
            Items.Add(host);
            content.Disposed += delegate { Dispose(); };
        }

        public Control Content
        {
            get { return content; }
        }

        public bool Cancelled { get; private set; }

        public bool FocusOnOpen { get; set; }

        public bool Resizable
        {
            get { return resizable; }
            set
            {
                resizable = value;
                Padding = value ? new Padding(0, 0, Grip, Grip) : Padding.Empty;
                Size = new Size(content.Width + Padding.Horizontal, content.Height + Padding.Vertical);
            }
        }

        public PopupAnimations ShowingAnimation { get; set; }

        public PopupAnimations HidingAnimation { get; set; }

        /// <summary>Length of an animation in milliseconds.</summary>
        public int AnimationDuration { get; set; }

        /// <summary>Shows the popup under the control, aligned with its left edge.</summary>
        public void Show(Control control)
        {
            Show(control, new Point(0, control.Height));
        }

        protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
        {
            Cancelled = false;
            base.OnOpening(e);
        }

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            if (FocusOnOpen)
                content.Focus();
        }

        /// <summary>
        /// While disabled (a drop-down of its content is open) the popup does not close on a
        /// click outside it; Close still closes it.
        /// </summary>
        public void DisableClose()
        {
            closeDisabled = true;
        }

        public void EnableClose()
        {
            closeDisabled = false;
        }

        protected override void OnClosing(ToolStripDropDownClosingEventArgs e)
        {
            if (closeDisabled && e.CloseReason != ToolStripDropDownCloseReason.CloseCalled)
                e.Cancel = true;
            base.OnClosing(e);
        }

        protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
        {
            Cancelled = e.CloseReason == ToolStripDropDownCloseReason.AppClicked
                || e.CloseReason == ToolStripDropDownCloseReason.AppFocusChange
                || e.CloseReason == ToolStripDropDownCloseReason.Keyboard;
            base.OnClosed(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (host != null)
            {
                Size inner = new Size(Width - Padding.Horizontal, Height - Padding.Vertical);
                host.Size = inner;
                content.Size = inner;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (resizable && e.Button == MouseButtons.Left && InGrip(e.Location))
            {
                resizeStart = Control.MousePosition;
                resizeStartSize = Size;
                Capture = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (resizeStart != Point.Empty)
            {
                Point now = Control.MousePosition;
                Size = new Size(Math.Max(Grip * 3, resizeStartSize.Width + now.X - resizeStart.X),
                    Math.Max(Grip * 3, resizeStartSize.Height + now.Y - resizeStart.Y));
            }
            else
                Cursor = resizable && InGrip(e.Location) ? Cursors.SizeNWSE : Cursors.Default;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (resizeStart != Point.Empty)
            {
                resizeStart = Point.Empty;
                Capture = false;
            }
        }

        private bool InGrip(Point p)
        {
            return p.X >= Width - Grip * 2 && p.Y >= Height - Grip * 2;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (resizable)
                ControlPaint.DrawSizeGrip(e.Graphics, BackColor, Width - Grip * 2, Height - Grip * 2, Grip * 2, Grip * 2);
        }
    }
}
