using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Makes a thumbnail of a picture: the user sets the width and height (pixels, or percent of
    /// the original when Percentual is on), keeps the proportions (Proportional: the size the user
    /// changed last decides, IsWidthLastChanged) and allows enlarging (Fit); the preview shows the
    /// Thumbnail generated from OriginalImage.
    /// </summary>
    public class MKThumbnailTool : UserControl
    {
        private readonly PictureBox preview = new PictureBox();
        private readonly NumericUpDown numWidth = new NumericUpDown();
        private readonly NumericUpDown numHeight = new NumericUpDown();
        private readonly CheckBox chkProportional = new CheckBox();
        private readonly CheckBox chkFit = new CheckBox();
        private readonly CheckBox chkPercentual = new CheckBox();
        private Image originalImage;
        private Image thumbnail;
        private bool updating;

        public MKThumbnailTool()
        {
            FlowLayoutPanel settings = new FlowLayoutPanel();
            settings.Dock = DockStyle.Top;
            settings.Height = 56;
            foreach (NumericUpDown num in new[] { numWidth, numHeight })
            {
                num.Maximum = 10000;
                num.Minimum = 1;
                num.Width = 70;
                num.ValueChanged += Size_ValueChanged;
                settings.Controls.Add(num);
            }
            chkProportional.Name = "chkProportional";
            chkProportional.Checked = true;
            chkFit.Name = "chkFit";
            chkPercentual.Name = "chkPercentual";
            foreach (CheckBox chk in new[] { chkProportional, chkFit, chkPercentual })
            {
                chk.Text = chk.Name.Substring(3);
                chk.AutoSize = true;
                chk.CheckedChanged += delegate { Regenerate(); };
                settings.Controls.Add(chk);
            }
            preview.Dock = DockStyle.Fill;
            preview.SizeMode = PictureBoxSizeMode.CenterImage;
            Controls.Add(preview);
            Controls.Add(settings);
        }

        public DesignerInfrastructure Infrastructure { get; set; }

        public Image OriginalImage
        {
            get { return originalImage; }
        }

        public Image Thumbnail
        {
            get { return thumbnail; }
            set
            {
                thumbnail = value;
                preview.Image = value;
            }
        }

        /// <summary>Width in pixels, or in percent of the original with Percentual.</summary>
        public int ImgWidth
        {
            get { return (int)numWidth.Value; }
        }

        /// <summary>Height in pixels, or in percent of the original with Percentual.</summary>
        public int ImgHeight
        {
            get { return (int)numHeight.Value; }
        }

        public bool Proportional
        {
            get { return chkProportional.Checked; }
        }

        /// <summary>A picture smaller than the asked size is enlarged to it.</summary>
        public bool Fit
        {
            get { return chkFit.Checked; }
        }

        private bool Percentual
        {
            get { return chkPercentual.Checked; }
        }

        /// <summary>Whether the width and height are pixels (Absolute) or percent of the original.</summary>
        public DesignerGlobalConstants.Constants.EnumPictureSize PictureSize
        {
            get { return Percentual ? DesignerGlobalConstants.Constants.EnumPictureSize.Percentual : DesignerGlobalConstants.Constants.EnumPictureSize.Absolute; }
        }

        public bool IsWidthLastChanged { get; set; }

        /// <summary>Shows a new picture, its thumbnail made with the current settings.</summary>
        public void UpdateGuiData(Image original)
        {
            originalImage = original;
            if (original != null && !Percentual)
            {
                updating = true;
                try
                {
                    if (numWidth.Value > original.Width && !Fit)
                        numWidth.Value = Math.Max(1, original.Width);
                    if (numHeight.Value > original.Height && !Fit)
                        numHeight.Value = Math.Max(1, original.Height);
                }
                finally
                {
                    updating = false;
                }
            }
            Regenerate();
        }

        /// <summary>
        /// Shows a new picture with the size settings given (width and height in pixels, or in
        /// percent with Percentual) and its thumbnail made with them.
        /// </summary>
        public void UpdateGuiData(Image original, int width, int height, bool proportional, bool fixedWidth, DesignerGlobalConstants.Constants.EnumPictureSize pictureSize)
        {
            updating = true;
            try
            {
                chkPercentual.Checked = pictureSize == DesignerGlobalConstants.Constants.EnumPictureSize.Percentual;
                chkProportional.Checked = proportional;
                IsWidthLastChanged = fixedWidth;
                numWidth.Value = Math.Max(numWidth.Minimum, Math.Min(numWidth.Maximum, width));
                numHeight.Value = Math.Max(numHeight.Minimum, Math.Min(numHeight.Maximum, height));
            }
            finally
            {
                updating = false;
            }
            originalImage = original;
            Regenerate();
        }

        /// <summary>
        /// Makes Thumbnail from the original: width and height in pixels (absolute) or in percent;
        /// with proportional the side chosen by fixedWidth (width when true) sets the scale.
        /// </summary>
        public void GenerateThumbnail(Image original, bool absolute, bool proportional, bool fixedWidth, int width, int height)
        {
            if (original == null)
            {
                Thumbnail = null;
                return;
            }
            double w = absolute ? width : original.Width * width / 100.0;
            double h = absolute ? height : original.Height * height / 100.0;
            if (proportional)
            {
                double scale = fixedWidth ? w / original.Width : h / original.Height;
                w = original.Width * scale;
                h = original.Height * scale;
            }
            if (!Fit && (w > original.Width || h > original.Height))
            {
                w = Math.Min(w, original.Width);
                h = Math.Min(h, original.Height);
            }
            int tw = Math.Max(1, (int)Math.Round(w));
            int th = Math.Max(1, (int)Math.Round(h));
            Bitmap bmp = new Bitmap(tw, th);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(original, 0, 0, tw, th);
            }
            Thumbnail = bmp;
        }

        private void Size_ValueChanged(object sender, EventArgs e)
        {
            if (updating)
                return;
            IsWidthLastChanged = sender == numWidth;
            Regenerate();
        }

        private void Regenerate()
        {
            if (originalImage == null || updating)
                return;
            GenerateThumbnail(originalImage, !Percentual, Proportional, IsWidthLastChanged, ImgWidth, ImgHeight);
            if (Proportional && thumbnail != null && !Percentual)
            {
                updating = true;
                try
                {
                    numWidth.Value = Math.Min(numWidth.Maximum, thumbnail.Width);
                    numHeight.Value = Math.Min(numHeight.Maximum, thumbnail.Height);
                }
                finally
                {
                    updating = false;
                }
            }
        }
    }
}
