using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Renrotix.Nucleo.Utilidades.Diccionario
{
    /// <summary>
    /// Elige el idioma de la app: el del teléfono si hay diccionario para él, si no el español.
    /// </summary>
    public static class GestorIdioma
    {
        private static readonly string[] IdiomasDiccionario = { "es", "en", "ca" };

        private const string CULTURA_POR_DEFECTO = "es-ES";

        public static void CargarIdiomaApp()
        {
            ILocalize localize = DependencyService.Get<ILocalize>();
            CultureInfo cultura = localize?.GetCurrentCultureInfo();

            if (cultura == null || !IdiomasDiccionario.Contains(cultura.TwoLetterISOLanguageName))
            {
                cultura = new CultureInfo(CULTURA_POR_DEFECTO);
            }

            Ajustes.Cultura = cultura;
            Ajustes.Idioma = cultura.TwoLetterISOLanguageName;
            localize?.SetLocale(cultura);
        }
    }
}
