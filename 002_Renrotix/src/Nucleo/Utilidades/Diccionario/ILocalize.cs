/*
 * Contract for reading and setting the current CultureInfo used for localization.
 */
using System.Globalization;

namespace Renrotix.Nucleo.Utilidades.Diccionario
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
        void SetLocale(CultureInfo ci);
    }
}
