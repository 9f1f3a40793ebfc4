/*
 * Maps a bound bool to an opacity of 1 or 0, inverted when the parameter is the string "NOT" in
 * any letter case.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Renrotix.Nucleo.Utilidades.Converter
{
    public class BoolToOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With "not", true gives 0 and false gives 1; a null or non-bool value throws when it
            // is unboxed to bool.
            if (parameter is string && ((string)parameter).Equals("NOT", StringComparison.OrdinalIgnoreCase))
            {
                return (bool)value ? 0 : 1;
            }
            else
            {
                return (bool)value ? 1 : 0;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
