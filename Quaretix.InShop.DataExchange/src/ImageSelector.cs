/*
 * Makes a PNG thumbnail of at most 80x60 pixels from an image stream. The aspect ratio is kept,
 * and small images are never enlarged. The original width, height and stream length are returned
 * through the out parameters. Any failure, whether loading, measuring or drawing, returns false
 * instead of throwing.
 */
using System;
using System.Drawing;
using Quaretix.InShop.DataExchange;

namespace Quaretix.InShop.DataExchange
{
	internal class ImageSelector
	{ 
		private const int THUMBNAIL_WIDTH = 80;
		private const int THUMBNAIL_HEIGHT = 60;

		public static bool CreateThumbnailFromStream(System.IO.Stream originalImage, System.IO.Stream thumbnail,
			out int imageWidth, out int imageHeight, out int imageSize)
		{
			imageWidth = 0;
			imageHeight = 0;
			imageSize = 0;

			Image image;
			try
			{
				image = Image.FromStream(originalImage);
			}
			catch
			{
				return false;
			}

			using (image)
			{
				try
				{
					imageWidth = image.Width;
					imageHeight = image.Height;
					// Reading Length needs a stream that supports it; otherwise the exception is
					// caught below and false is returned.
					imageSize = (int)originalImage.Length;

					int width, height;

					int thumbWidth = Math.Min(ImageSelector.THUMBNAIL_WIDTH, imageWidth);
					int thumbHeight = Math.Min(ImageSelector.THUMBNAIL_HEIGHT, imageHeight);

					// Cross-multiplying compares the aspect ratios exactly. For 1600x400: 96000 >
					// 32000, so the thumbnail is 80x20. For 800x600 the two sides are equal, so
					// the height-bound branch gives 80x60. For 40x30 it gives 40x30.
					if ((long)image.Width * ImageSelector.THUMBNAIL_HEIGHT > (long)image.Height * ImageSelector.THUMBNAIL_WIDTH)
                    {
						width = thumbWidth;
						height = (int)(thumbWidth * 1.0 / image.Width * image.Height);
						if (height == 0) height = 1;
					}
					else
					{
						width = (int)(thumbHeight * 1.0 / image.Height * image.Width);
						if (width == 0) width = 1;

						height = thumbHeight;
					}

					//thumb width/height mohou být 0, pokud má obrázek šířku/výšku 0 - nastane výjimka
					using (Bitmap bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
					{
						using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
						{
							g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
							g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
							g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

							g.DrawImage(image, 0, 0, width, height);
							bitmap.Save(thumbnail, System.Drawing.Imaging.ImageFormat.Png);
						}
					}
					return true;
				}
				catch
				{
					return false;
				}
			}
		}
	}
}
