/*
 * Shows a top-most progress window without a control box while work runs on the UI thread. Show,
 * SetInfoLabel and the progress setters each update a control and then call Pump to process
 * pending messages. That is how the window repaints, and how a Cancel click reaches the OnCancel
 * handlers inside whichever of these calls is pumping. Dispose closes and destroys the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.WaitForm
{
    /// <summary>
    /// Small window telling the user that a long action runs: a text (SetInfoLabel), a progress
    /// bar (SetProgressBarMaxValue/Value; a marquee when marquee is set) and, when cancelEnabled,
    /// a Cancel button raising OnCancel. The action runs on the caller's thread, so every update
    /// lets the window handle its pending messages (a click on Cancel included).
    /// </summary>
    public class WaitFormHelper : IDisposable
    {
        /// <summary>Numbered text of the Cancel button's caption.</summary>
        private const int CancelTextId = 13;

        public event EventHandler OnCancel;

        private readonly Form form = new Form();
        private readonly Label infoLabel = new Label();
        private readonly ProgressBar progressBar = new ProgressBar();
        private readonly Button cancelButton = new Button();

        public WaitFormHelper(DesignerInfrastructure infrastructure, bool marquee)
            : this(infrastructure, marquee, false)
        {
        }

        public WaitFormHelper(DesignerInfrastructure infrastructure, bool marquee, bool cancelEnabled)
        {
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.ControlBox = false;
            form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.TopMost = true;
            // The extra 30 pixels hold the Cancel button when it is shown.
            form.ClientSize = new Size(360, cancelEnabled ? 100 : 70);
            form.Padding = new Padding(10);

            infoLabel.Dock = DockStyle.Top;
            infoLabel.Height = 24;
            progressBar.Dock = DockStyle.Top;
            progressBar.Height = 20;
            progressBar.Style = marquee ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous;

            cancelButton.Text = "Cancel";
            if (infrastructure != null && infrastructure.LanguageManager != null)
            {
                // An empty text for id 13 keeps the "Cancel" caption.
                string text = infrastructure.LanguageManager.GetString(CancelTextId);
                if (!string.IsNullOrEmpty(text))
                    cancelButton.Text = text;
            }
            cancelButton.Dock = DockStyle.Bottom;
            cancelButton.Visible = cancelEnabled;
            cancelButton.Click += delegate
            {
                // Disabled before raising, so further clicks processed by later updates cannot
                // raise OnCancel again.
                cancelButton.Enabled = false;
                if (OnCancel != null)
                    OnCancel(this, EventArgs.Empty);
            };

            // Docking lays out the last added control first, so the label takes the top, the
            // progress bar sits under it and the button takes the bottom.
            form.Controls.Add(cancelButton);
            form.Controls.Add(progressBar);
            form.Controls.Add(infoLabel);
        }

        public void Show()
        {
            Form owner = Form.ActiveForm;
            if (owner != null && owner != form)
            {
                form.StartPosition = FormStartPosition.Manual;
                // Centers on the active form: an owner at (100, 100) sized 800×600 and a window of
                // 380×110 give (310, 345).
                form.Location = new Point(owner.Left + (owner.Width - form.Width) / 2, owner.Top + (owner.Height - form.Height) / 2);
            }
            form.Show();
            Pump();
        }

        public void Hide()
        {
            form.Hide();
        }

        public void SetInfoLabel(string text)
        {
            infoLabel.Text = text;
            Pump();
        }

        public void SetProgressBarMaxValue(int max)
        {
            // A negative maximum becomes 0.
            progressBar.Maximum = Math.Max(0, max);
            Pump();
        }

        public void SetProgressBarValue(int value)
        {
            // Clamped so an out-of-range value never throws: with a maximum of 10, 12 shows as 10
            // and -3 as 0.
            progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, value));
            Pump();
        }

        private void Pump()
        {
            // Before Show or after Hide nothing is pumped; the new values are only stored.
            if (!form.Visible)
                return;
            form.Update();
            Application.DoEvents();
        }

        public void Dispose()
        {
            form.Close();
            form.Dispose();
        }
    }
}
