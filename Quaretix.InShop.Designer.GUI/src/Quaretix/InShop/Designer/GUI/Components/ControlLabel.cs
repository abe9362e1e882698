/*
 * Keeps a caption Label in step with an owner control by subscribing to the owner's events in the
 * constructor. Attach moves the label into whichever parent the owner is placed in. Place
 * recomputes the label's visibility and position after any change to the owner's location, size or
 * visibility. It does the same after any change to the label's text, font, position or spacing.
 * The label is disposed together with the owner.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// The caption of a labeled edit: a Label kept in the edit's parent beside the edit (before it,
    /// above it or after it, LabelSpacing pixels away), following its visibility and enabled state.
    /// </summary>
    internal class ControlLabel
    {
        private readonly Control owner;
        private readonly Label label = new Label();
        private LabelPosition position = LabelPosition.Left;
        private int spacing = 3;

        public ControlLabel(Control owner)
        {
            this.owner = owner;
            // AutoSize lets the label's size follow its text and font. Each resulting SizeChanged
            // calls Place again, so positions that depend on the label's width or height stay
            // correct.
            label.AutoSize = true;
            label.Visible = false;
            label.SizeChanged += delegate { Place(); };
            label.Click += delegate { if (owner.CanFocus) owner.Focus(); };
            owner.ParentChanged += delegate { Attach(); };
            owner.LocationChanged += delegate { Place(); };
            owner.SizeChanged += delegate { Place(); };
            owner.VisibleChanged += delegate { Place(); };
            owner.EnabledChanged += delegate { label.Enabled = owner.Enabled; };
            owner.Disposed += delegate { label.Dispose(); };
        }

        public string Text
        {
            get { return label.Text; }
            set { label.Text = value; Place(); }
        }

        public Font Font
        {
            get { return label.Font; }
            set { label.Font = value; Place(); }
        }

        public LabelPosition Position
        {
            get { return position; }
            set { position = value; Place(); }
        }

        public int Spacing
        {
            get { return spacing; }
            set { spacing = value; Place(); }
        }

        private void Attach()
        {
            // When the owner moves to another parent, the label is first taken out of the old
            // parent, and the next check adds it to the new one. If the owner loses its parent,
            // the label is removed and stays out.
            if (label.Parent != null && label.Parent != owner.Parent)
                label.Parent.Controls.Remove(label);
            if (owner.Parent != null && label.Parent == null)
                owner.Parent.Controls.Add(label);
            Place();
        }

        private void Place()
        {
            // A caption is shown only when the owner is visible, the owner has a parent and the
            // text is non-empty. A hidden label is not repositioned.
            label.Visible = owner.Visible && owner.Parent != null && !string.IsNullOrEmpty(label.Text);
            if (!label.Visible)
                return;
            switch (position)
            {
                case LabelPosition.Top:
                    // Top places the label left-aligned with the owner, with its bottom edge
                    // spacing pixels above the owner's top.
                    label.Location = new Point(owner.Left, owner.Top - spacing - label.Height);
                    break;
                case LabelPosition.Right:
                    // The label is centred vertically on the owner. Example: an owner at Top 10
                    // that is 20 high, with a 13-high label, puts the label at y = 10 + (20 - 13)
                    // / 2 = 13, using integer division.
                    label.Location = new Point(owner.Right + spacing, owner.Top + (owner.Height - label.Height) / 2);
                    break;
                // Left, and any other value, places the label before the owner, with its right
                // edge spacing pixels from the owner's left edge.
                default:
                    label.Location = new Point(owner.Left - spacing - label.Width, owner.Top + (owner.Height - label.Height) / 2);
                    break;
            }
        }
    }
}
