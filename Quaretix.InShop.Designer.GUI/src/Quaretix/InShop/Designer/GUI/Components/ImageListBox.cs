/*
 * Rows are owner-drawn at one fixed height. OnDrawItem splits each row into two halves with
 * SlotBounds and paints each half with DrawFile. OnMouseClick uses the same SlotBounds, so the
 * area that answers a click is the area that was drawn. DrawFile calls EnsureThumbnail before it
 * reads a file's thumbnail, so a thumbnail is made the first time its row is painted and is then
 * stored on the SQLFile. The thumbnailSize field sets both the largest square drawn and the
 * longest side of a thumbnail made here.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Quaretix.InShop.Designer.SQLFS;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// A list of pictures kept in the database: each item (ImageListBoxItem) shows its thumbnail
    /// (image type 1) and its big picture (image type 2) side by side, each with its name and
    /// "StrSizeFormat" (width, height, kB), or StrThumbnailNoItem / StrImageNoItem when the file
    /// has no data. A picture with data but without a thumbnail gets one made here
    /// (OnThumbnailGenerated). Clicking a picture raises MouseImageClick, clicking an empty slot
    /// MouseImageEmptyClick.
    /// </summary>
    public class ImageListBox : ListBox
    {
        public delegate void OnMouseImageClick(object sender, SQLFile sqlFile, short imgType);

        public delegate void OnMouseImageEmptyClick(object sender, int index, short imgType);

        public event OnMouseImageClick MouseImageClick;

        public event OnMouseImageEmptyClick MouseImageEmptyClick;

        public event EventHandler OnThumbnailGenerated;

        private EnumThumbnailSize thumbnailSize = EnumThumbnailSize.medium;

        public ImageListBox()
        {
            // With OwnerDrawFixed the list calls OnDrawItem for every row and gives all rows the
            // same ItemHeight.
            DrawMode = DrawMode.OwnerDrawFixed;
            StrImageNoItem = string.Empty;
            StrThumbnailNoItem = string.Empty;
            StrSizeFormat = "{0}x{1}, {2} kB";
        }

        /// <summary>
        /// The side of the square a picture is drawn in.
        /// </summary>
        public EnumThumbnailSize ThumbnailSize
        {
            get { return thumbnailSize; }
            set
            {
                thumbnailSize = value;
                // Only the drawing changes, because thumbnails already stored on files are never
                // remade at the new size (EnsureThumbnail skips them).
                Invalidate();
            }
        }

        /// <summary>
        /// Pictures smaller than the square are enlarged to fit it.
        /// </summary>
        public bool FiltToView { get; set; }

        public string StrImageNoItem { get; set; }

        public string StrThumbnailNoItem { get; set; }

        public string StrSizeFormat { get; set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            // The index is checked because a list box can ask to draw with index -1, for example
            // when it is empty and has focus.
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                ImageListBoxItem item = Items[e.Index] as ImageListBoxItem;
                if (item != null)
                {
                    // Both halves are painted from their file's Thumbnail bytes, not from the full
                    // data.
                    DrawFile(e.Graphics, SlotBounds(e.Bounds, 1), item.Thumbnail, StrThumbnailNoItem, true);
                    DrawFile(e.Graphics, SlotBounds(e.Bounds, 2), item.Picture, StrImageNoItem, false);
                }
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            int index = IndexFromPoint(e.Location);
            if (index < 0 || index >= Items.Count)
                return;
            ImageListBoxItem item = Items[index] as ImageListBoxItem;
            if (item == null)
                return;
            Rectangle bounds = GetItemRectangle(index);
            // The two halves do not overlap, so one click raises at most one event.
            for (short imgType = 1; imgType <= 2; imgType++)
            {
                if (!SlotBounds(bounds, imgType).Contains(e.Location))
                    continue;
                SQLFile file = imgType == 1 ? item.Thumbnail : item.Picture;
                // A file with data gives MouseImageClick the file itself. A null file or a file
                // without data gives MouseImageEmptyClick the row index and the slot type instead.
                if (file != null && file.DataAssigned)
                {
                    if (MouseImageClick != null)
                        MouseImageClick(this, file, imgType);
                }
                else if (MouseImageEmptyClick != null)
                    MouseImageEmptyClick(this, index, imgType);
            }
        }

        /// <summary>
        /// The half of the item's bounds where the picture of that type (1 thumbnail, 2 big
        /// picture) is drawn.
        /// </summary>
        private static Rectangle SlotBounds(Rectangle bounds, short imgType)
        {
            // Example: a width of 301 gives half = 150, so slot 1 is x 0–149, slot 2 is x 150–299,
            // and the last pixel column belongs to neither slot.
            int half = bounds.Width / 2;
            return new Rectangle(bounds.Left + (imgType == 1 ? 0 : half), bounds.Top, half, bounds.Height);
        }

        private void DrawFile(Graphics g, Rectangle slot, SQLFile file, string noItemText, bool isThumbnailSlot)
        {
            // The square keeps a 2 px margin. In a 150×60 slot it is at most 56 px, however large
            // thumbnailSize is.
            int side = Math.Min((int)thumbnailSize, Math.Min(slot.Width, slot.Height) - 4);
            Rectangle imageArea = new Rectangle(slot.Left + 2, slot.Top + 2, Math.Max(side, 1), Math.Max(side, 1));
            // The text starts 4 px right of the square. Math.Max keeps the width positive in very
            // narrow rows.
            Rectangle textArea = new Rectangle(imageArea.Right + 4, slot.Top + 2, Math.Max(slot.Right - imageArea.Right - 6, 1), slot.Height - 4);
            Image image = null;
            if (file != null && file.DataAssigned)
            {
                // Because the thumbnail is made first, the first paint of a picture that has no
                // thumbnail both creates it and shows it.
                EnsureThumbnail(file);
                try
                {
                    image = file.Thumbnail != null ? file.GetThumbnailAsImage() : null;
                }
                catch (ArgumentException)
                {
                    image = null;
                }
            }
            if (image == null)
            {
                g.DrawRectangle(SystemPens.ControlDark, imageArea);
                TextRenderer.DrawText(g, noItemText, Font, textArea, ForeColor, TextFormatFlags.WordBreak);
                // A file that has data but could not be shown as a picture still gets its name
                // written, two text lines below the placeholder text.
                if (file != null && file.DataAssigned)
                    TextRenderer.DrawText(g, file.OriginalFileName, Font, new Rectangle(textArea.Left, textArea.Top + Font.Height * 2, textArea.Width, textArea.Height), ForeColor, TextFormatFlags.WordBreak);
                return;
            }
            // The decoded image is disposed right after drawing, so every paint decodes the bytes
            // again.
            using (image)
            {
                // Example: in a 56×56 area, a 112×56 image gives scale 0.5, drawn 56×28 and 14 px
                // from the top. A 28×28 image gives scale 2, which stays 1 unless FiltToView is
                // set.
                double scale = Math.Min((double)imageArea.Width / image.Width, (double)imageArea.Height / image.Height);
                if (scale > 1 && !FiltToView)
                    scale = 1;
                int w = Math.Max(1, (int)(image.Width * scale));
                int h = Math.Max(1, (int)(image.Height * scale));
                g.DrawImage(image, imageArea.Left + (imageArea.Width - w) / 2, imageArea.Top + (imageArea.Height - h) / 2, w, h);
            }
            // The width and height come from the full picture, not the thumbnail. The size in kB
            // is an integer division, so 1500 bytes shows as 1.
            string text = file.OriginalFileName + file.OriginalExtension + Environment.NewLine
                + string.Format(StrSizeFormat ?? string.Empty, file.DataWidth, file.DataHeight, file.Size / 1024);
            TextRenderer.DrawText(g, text, Font, textArea, ForeColor, TextFormatFlags.WordBreak);
        }

        /// <summary>
        /// A file with picture data but no thumbnail gets one (PNG, at most the thumbnail size).
        /// </summary>
        private void EnsureThumbnail(SQLFile file)
        {
            if (file.Thumbnail != null || file.Data == null)
                return;
            try
            {
                using (Image original = file.GetDataAsImage())
                {
                    // The longest side is brought down to thumbnailSize and never enlarged. Were
                    // the size 100, an 800×400 picture would give scale 0.125 and a 100×50
                    // thumbnail.
                    double scale = Math.Min(1.0, (double)(int)thumbnailSize / Math.Max(original.Width, original.Height));
                    using (Bitmap thumb = new Bitmap(original, Math.Max(1, (int)(original.Width * scale)), Math.Max(1, (int)(original.Height * scale))))
                    using (MemoryStream ms = new MemoryStream())
                    {
                        thumb.Save(ms, ImageFormat.Png);
                        // The PNG bytes are stored on the SQLFile, so later paints reuse them and
                        // do not rebuild the thumbnail.
                        file.Thumbnail = ms.ToArray();
                    }
                }
            }
            catch (ArgumentException)
            {
                // the data are not a picture: no thumbnail
                return;
            }
            // The event is raised only after a thumbnail has been stored, not when the data failed
            // to load as a picture.
            if (OnThumbnailGenerated != null)
                OnThumbnailGenerated(this, EventArgs.Empty);
        }
    }
}
