/*
 * Sets the module name that ServicioWebEspacio sends as NOMBRE_MODULO.
 */
using Xamarin.Forms;
using Renrotix;

namespace PriviZo
{
    public class SolmeVan
    {
        public static void Init()
        {
            Renrotix.Nucleo.Ajustes.NombreModulo = "APP_PT";
        }
    }
}
