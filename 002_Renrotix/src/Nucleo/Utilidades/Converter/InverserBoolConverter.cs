/*
 * Negates a bound bool, so true binds as false and false as true; the value must be a bool, and
 * ConvertBack always returns null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Renrotix.Nucleo.Utilidades.Converter
{
    public class InverserBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
