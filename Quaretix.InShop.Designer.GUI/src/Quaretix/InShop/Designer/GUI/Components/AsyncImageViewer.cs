using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.SQLFS;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Shows a picture kept in the database in a window of its own (its data, else its
    /// thumbnail), without waiting for the window to be closed.
    /// </summary>
    public class AsyncImageViewer
    {
        public void ShowImage(SQLFile file, DesignerInfrastructure infrastructure)
        {
            if (file == null)
                return;
            Image image = file.Data != null ? file.GetDataAsImage() : file.GetThumbnailAsImage();
            if (image == null)
                return;
            Form form = new Form();
            form.Text = file.OriginalFileName + file.OriginalExtension;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.ClientSize = new Size(Math.Min(image.Width, 1024), Math.Min(image.Height, 768));
            PictureBox box = new PictureBox();
            box.Dock = DockStyle.Fill;
            box.SizeMode = PictureBoxSizeMode.Zoom;
            box.Image = image;
            form.Controls.Add(box);
            form.FormClosed += (sender, e) => image.Dispose();
            form.Show();
        }
    }
}
