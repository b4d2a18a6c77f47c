/*
 * Turns a line-style number and a WPF colour into a recoloured pattern image for bindings. Convert
 * picks an embedded PNG by index, BitmapImage2Bitmap moves it into a GDI+ Bitmap, Recolor paints
 * its opaque pixels in place, and Bitmap2BitmapImage hands the result back to WPF as a new
 * BitmapImage. Any failure is shown in a message box and the binding gets null. The conversion
 * runs one way only.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public class LineStyleToPattern : IMultiValueConverter
    {
        /// <summary>
        /// Frees the GDI bitmap handle that Bitmap.GetHbitmap creates; Bitmap2BitmapImage calls it
        /// in a finally block so the handle is released even when the conversion throws.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // values[0] must be a boxed int and values[1] a WPF Color, or the cast throws and
                // the catch below returns null.
                var index = (int)values[0];

                // Shifts the style number down by one and keeps 0 as 0, so both 0 and 1 load
                // LStyle_0 and 5 loads LStyle_4.
                if (index != 0)
                {
                    --index;
                }

                // Larger results keep only their low seven bits: 200 becomes 199, then 199 & 127 =
                // 71. An input of 127 becomes 126 and is left as it is.
                if (index > 126)
                {
                    index = index & 127;
                }

                var color = (System.Windows.Media.Color)values[1];
                var patternImage = new BitmapImage(new Uri(string.Format("pack://application:,,,/TeltaTro.RasterEngine.UI.Controls;component/Resource/Patterns/LStyle_{0}.png", index)));
                var bmp = BitmapImage2Bitmap(patternImage);

                // The alpha of the chosen colour is dropped, because FromArgb with three
                // components gives an opaque colour.
                Recolor(bmp, System.Drawing.Color.FromArgb(color.R, color.G, color.B));
                var recoloredBitmapImage = Bitmap2BitmapImage(bmp);

                bmp.Dispose();

                return recoloredBitmapImage;

            }
            catch (Exception ex)
            {
                // A missing pattern resource or a wrong value type ends here: the user sees the
                // message and the binding receives null.
                MessageBox.Show(ex.Message, Strings.ResourceManager.GetString("TeltaTro_Raster_Title"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return null;
        }

        private Bitmap BitmapImage2Bitmap(BitmapImage bitmapImage)
        {
            // The PNG is written to memory and read back by GDI+. A Bitmap built from a stream
            // needs that stream kept open, so the copy made by new Bitmap(bitmap) is what is
            // returned, because the stream and the stream's Bitmap are released when the using
            // blocks end.
            using (var outStream = new MemoryStream())
            {
                BitmapEncoder enc = new PngBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapImage));
                enc.Save(outStream);
                using (Bitmap bitmap = new Bitmap(outStream))
                {
                    return new Bitmap(bitmap);
                }
            }
        }

        private BitmapImage Bitmap2BitmapImage(Bitmap bitmap)
        {
            var hBitmap = bitmap.GetHbitmap();
            var bitmapImage = new BitmapImage();

            try
            {
                // Re-encodes the GDI bitmap as PNG and loads the BitmapImage from a separate byte
                // copy, so the returned image does not depend on the handle deleted in finally.
                var bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                var pngBitmapEncoder = new PngBitmapEncoder();
                var memoryStream = new System.IO.MemoryStream();

                pngBitmapEncoder.Frames.Add(BitmapFrame.Create(bitmapSource));
                pngBitmapEncoder.Save(memoryStream);

                bitmapImage.BeginInit();
                bitmapImage.StreamSource = new System.IO.MemoryStream(memoryStream.ToArray());
                bitmapImage.EndInit();
                memoryStream.Close();
            }
            finally
            {
                DeleteObject(hBitmap);
            }
            return bitmapImage;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// Paints opaque pixels of image in place, column by column, and never touches pixels with
        /// alpha below 255. Opaque black pixels take the new colour until the first opaque
        /// non-black pixel is found. At that point the scan jumps back to the start of the first
        /// column. From then on, black pixels get their original black back from a copy taken
        /// before the scan, and every other opaque pixel takes the new colour.
        /// </summary>
        public static void Recolor(Bitmap image, System.Drawing.Color color)
        {
            Bitmap backupBmp = new Bitmap(image);
            System.Drawing.Color pixelColor;
            bool setColor = false;

            for (int i = 0; i < image.Size.Width; i++)
            {
                for (int j = 0; j < image.Size.Height; j++)
                {
                    pixelColor = backupBmp.GetPixel(i, j);

                    if (pixelColor.A == 255)
                    {
                        if (pixelColor.ToArgb() == System.Drawing.Color.Black.ToArgb())
                        {
                            if (setColor == true)
                            {
                                image.SetPixel(i, j, pixelColor);
                            }
                            else
                            {
                                image.SetPixel(i, j, color);
                            }
                        }
                        else
                        {
                            image.SetPixel(i, j, color);
                            if (!setColor)
                            {
                                setColor = true;
                                i = 0;
                                j = -1;
                            }
                        }
                    }
                }
            }
            backupBmp.Dispose();
        }        
    }    
}
