using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace PriviZo.Nucleo.Utilidades.Converter
{
    /// <summary>
    /// El símbolo de una divisa ISO 4217 (EUR da €) según los datos regionales de .NET, o el propio
    /// código si no se encuentra.
    /// </summary>
    public class DivisaConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string codigoISO) || string.IsNullOrWhiteSpace(codigoISO))
                return null;

            RegionInfo region = CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Select(c => new RegionInfo(c.Name))
                .FirstOrDefault(r => r.ISOCurrencySymbol.Equals(codigoISO, StringComparison.OrdinalIgnoreCase));

            return region?.CurrencySymbol ?? codigoISO;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
