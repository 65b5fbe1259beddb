/*
 * Binding converter that turns image bytes into an image source for display, falling back to an
 * embedded placeholder resource when there are no bytes; conversion back is not supported.
 */
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace PelbeLia.Utils
{
    public class ConverterBase64ImageSource : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ImageSource ImageRet = null;

            if (value != null)
            {
                // Any non-null value that is not a byte array throws InvalidCastException here.
                byte[] imageAsBytes = (byte[])value;
                // The factory builds a new MemoryStream over the same array each time the image is
                // loaded.
                ImageRet = ImageSource.FromStream(() => new MemoryStream(imageAsBytes));
            }
            else
            {
                ImageRet = ImageSource.FromResource("PelbeLia.Resources.noimage.png");
            }

            return ImageRet;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
