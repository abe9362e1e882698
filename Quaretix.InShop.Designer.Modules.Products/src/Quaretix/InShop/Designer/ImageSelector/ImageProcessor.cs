using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.ImageSelector
{
    /// <summary>
    /// Makes the data of pictures kept in the database: a thumbnail (at most ThumbnailSide pixels
    /// on its longer side, JPEG) of a file or of a picture on the web, and a picture of a file
    /// made to fit a largest size.
    /// </summary>
    public static class ImageProcessor
    {
        public const int ThumbnailSide = 160;

        /// <summary>
        /// Writes a thumbnail of the file to output; width, height and size are those of the
        /// picture in the file. False when the file is not a picture.
        /// </summary>
        public static bool CreateThumbnailFromFile(string fileName, Stream output, DesignerInfrastructure infrastructure, out int width, out int height, out int size)
        {
            width = height = size = 0;
            try
            {
                byte[] data = File.ReadAllBytes(fileName);
                return CreateThumbnail(data, output, out width, out height, out size);
            }
            catch (IOException)
            {
                return false;
            }
        }

        public static int CreateThumbnailFromURL(string url, Stream output, DesignerInfrastructure infrastructure, out int width, out int height, out int size)
        {
            byte[] data;
            return CreateThumbnailFromURL(url, output, infrastructure, out width, out height, out size, out data);
        }

        /// <summary>
        /// Downloads the picture and writes its thumbnail to output. 0: done (data holds the
        /// picture); 1: the picture could not be downloaded or read (only the address can be
        /// kept); 2: the address is not one of a web page.
        /// </summary>
        public static int CreateThumbnailFromURL(string url, Stream output, DesignerInfrastructure infrastructure, out int width, out int height, out int size, out byte[] data)
        {
            width = height = size = 0;
            data = null;
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                return 2;
            try
            {
                using (WebClient client = new WebClient())
                    data = client.DownloadData(uri);
            }
            catch (WebException)
            {
                data = null;
                return 1;
            }
            if (!CreateThumbnail(data, output, out width, out height, out size))
            {
                data = null;
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Writes the picture of the file to output, made smaller to fit maxSize when it is larger
        /// (with askForResize only when the user agrees); width, height and size are those
        /// written. False when the file is not a picture.
        /// </summary>
        public static bool LoadPictureFromFile(string fileName, Stream output, DesignerInfrastructure infrastructure, Size? maxSize, bool askForResize, out int width, out int height, out int size)
        {
            width = height = size = 0;
            byte[] data;
            try
            {
                data = File.ReadAllBytes(fileName);
            }
            catch (IOException)
            {
                return false;
            }
            Image image = ReadImage(data);
            if (image == null)
                return false;
            using (image)
            {
                bool resize = maxSize.HasValue && (image.Width > maxSize.Value.Width || image.Height > maxSize.Value.Height);
                if (resize && askForResize)
                {
                    resize = StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString("ImageProcessor.ResizeCaption"),
                        string.Format(infrastructure.LanguageManager.GetString("ImageProcessor.ResizeQuestion"), image.Width, image.Height, maxSize.Value.Width, maxSize.Value.Height),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                }
                if (!resize)
                {
                    output.Write(data, 0, data.Length);
                    width = image.Width;
                    height = image.Height;
                    size = data.Length;
                    return true;
                }
                return WriteScaled(image, maxSize.Value.Width, maxSize.Value.Height, image.RawFormat.Guid == ImageFormat.Png.Guid ? ImageFormat.Png : ImageFormat.Jpeg, output, out width, out height, out size);
            }
        }

        private static bool CreateThumbnail(byte[] data, Stream output, out int width, out int height, out int size)
        {
            width = height = 0;
            size = data == null ? 0 : data.Length;
            Image image = ReadImage(data);
            if (image == null)
                return false;
            using (image)
            {
                width = image.Width;
                height = image.Height;
                int w, h, s;
                return WriteScaled(image, ThumbnailSide, ThumbnailSide, ImageFormat.Jpeg, output, out w, out h, out s);
            }
        }

        private static Image ReadImage(byte[] data)
        {
            if (data == null || data.Length == 0)
                return null;
            try
            {
                return Image.FromStream(new MemoryStream(data));
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        private static bool WriteScaled(Image image, int maxWidth, int maxHeight, ImageFormat format, Stream output, out int width, out int height, out int size)
        {
            double scale = Math.Min(1.0, Math.Min((double)maxWidth / image.Width, (double)maxHeight / image.Height));
            width = Math.Max(1, (int)(image.Width * scale));
            height = Math.Max(1, (int)(image.Height * scale));
            using (Bitmap scaled = new Bitmap(image, width, height))
            using (MemoryStream ms = new MemoryStream())
            {
                scaled.Save(ms, format);
                size = (int)ms.Length;
                ms.Position = 0;
                ms.CopyTo(output);
            }
            return true;
        }
    }
}
