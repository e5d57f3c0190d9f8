/*
 * Turns a System.Drawing Icon into a WPF ImageSource by saving it as PNG into memory and decoding
 * the first frame. Any value that is not an Icon gives null.
 */
using System;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Media;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Drawing.Imaging;

namespace AutoMate.Plugins.UI.WPF.Converters
{
    [ComVisible(false)]
    public class IconToImageSourceConverter : IValueConverter
    {
        static ImageSource GetImageSource(Icon icon)
        {
            Bitmap bitmap = icon.ToBitmap();
            MemoryStream stream = new MemoryStream();
            bitmap.Save(stream, ImageFormat.Png);
            bitmap.Dispose();
            // Save leaves the stream at its end, so it is rewound before the decoder reads it.
            stream.Seek(0, SeekOrigin.Begin);
            PngBitmapDecoder decoder = new PngBitmapDecoder(stream,
                                                    BitmapCreateOptions.None, BitmapCacheOption.Default);
            // An empty decode yields null, the same result as a missing icon.
            return decoder.Frames.Count > 0 ? decoder.Frames[0] : null;
        }

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
            Icon icon = (value as Icon);
            if (icon == null)
                return null;
            return GetImageSource(icon);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			throw new NotImplementedException();
		} 
	}
}	
