using System;
using System.Globalization;
using Xamarin.Forms;

namespace PriviZo.Nucleo.Utilidades.Converter
{
    /// <summary>
    /// El importe tal cual, o nada si no hay importe.
    /// </summary>
    public class MonedaConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is double importe ? importe : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
