/*
 * Translates a bound string key for the current culture through Traductor.Traducir, and gives an
 * empty string for null, empty or whitespace-only values.
 */
using System;
using System.Globalization;
using Renrotix.Nucleo.Utilidades.Diccionario;
using Xamarin.Forms;

namespace Renrotix.Nucleo.Utilidades.Converter
{
    public class TraductorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Traducir returns the key itself when no dictionary holds it.
            if (!string.IsNullOrWhiteSpace((string)value))
            {
                return Traductor.Traducir((string)value);
            }

            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
