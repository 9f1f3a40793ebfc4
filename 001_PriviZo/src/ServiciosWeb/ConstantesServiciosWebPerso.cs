/*
 * Relative URL paths for the web service calls, each built from the base paths in
 * ConstantesServiciosWeb.
 */
using Renrotix.ServicioWeb;

namespace PriviZo.ServiciosWeb
{
    public static class ConstantesServiciosWebPerso
    {
        public static string PATH_APP_PT = ConstantesServiciosWeb.PATH_GENERAL + "/appPt";

        /// <summary>
        /// Static initializers run in text order, so PATH_APP_PT must stay declared above this
        /// line.
        /// </summary>
        public static string PATH_PT = PATH_APP_PT + "/pt";

        public static string PATH_RESERVA_PUESTO = PATH_PT + "/reserva";

        public static string PATH_ESPACIO = ConstantesServiciosWeb.PATH_GENERICOS + "/espacio";

        public static string PATH_USUARIO = PATH_APP_PT + "/usuario"; 

    }
}
