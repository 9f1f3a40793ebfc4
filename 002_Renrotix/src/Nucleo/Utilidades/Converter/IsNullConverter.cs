/*
 * Turns any bound value into a bool that tells whether it is null; the parameter "NOT", compared
 * ignoring case, flips the answer.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Renrotix.Nucleo.Utilidades.Converter
{
    public class IsNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // Any other parameter, including null, falls through to the plain null test.
            if (parameter is string && ((string)parameter).Equals("NOT", StringComparison.OrdinalIgnoreCase))
            {
                return value != null;
            }
            else
            {
                return value == null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
