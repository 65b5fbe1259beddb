/*
 * One-way binding converter that formats a value as currency in the vi-VN culture.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace PelbeLia.Utils
{
    public class ConverterCurrency : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The culture argument is ignored; output always uses vi-VN, so the device language
            // does not change the format.
            return string.Format(new CultureInfo("vi-VN"), "{0:C}", value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
