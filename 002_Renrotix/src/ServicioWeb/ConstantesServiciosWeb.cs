/*
 * Builds the REST paths by nesting, so PATH_CONSTANTE becomes appRest/genericos/constante, which
 * callers append to the server URL.
 */
namespace Renrotix.ServicioWeb
{
    public static class ConstantesServiciosWeb
    {
        public static string PATH_GENERAL = "appRest";

        public static string PATH_GENERICOS = PATH_GENERAL + "/genericos";

        public static string PATH_DOCUMENTO = PATH_GENERICOS + "/documento";

        public static string PATH_CONSTANTE = PATH_GENERICOS + "/constante";
    }
}
