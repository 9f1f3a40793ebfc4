/*
 * Reports whether a bound string is null, empty or only whitespace, or the opposite when the
 * parameter is "NOT" in any case.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Renrotix.Nucleo.Utilidades.Converter
{
    public class IsNullOrWhiteSpaceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is cast to string, so a non-string value throws; null passes the cast and
            // counts as blank, so it gives true, or false with "NOT".
            if (parameter is string && ((string)parameter).Equals("NOT", StringComparison.OrdinalIgnoreCase))
            {
                return !string.IsNullOrWhiteSpace((string)value);
            }
            else
            {
                return string.IsNullOrWhiteSpace((string)value);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
