/*
 * Holds four public static string fields whose values are dotted constant names sharing the APP_PT
 * prefix, for lookup elsewhere by name.
 */
namespace PriviZo.Negocio.Modelo
{
    public class ConstantesModeloConstante
    {
        public ConstantesModeloConstante() { }


        public static string NOMBRE_CONSTANTE_TEXTO_CONTACTO = "APP_PT.TEXTO_CONTACTO";
        public static string NOMBRE_CONSTANTE_CORREO_CONTACTO = "APP_PT.CORREO_CONTACTO";
        public static string NOMBRE_CONSTANTE_NUMERO_CONTACTO = "APP_PT.NUMERO_CONTACTO";
        public static string NOMBRE_CONSTANTE_DIAS_ANTELACION_RESERVAS = "APP_PT.DIAS_ANTELACION_RESERVAS";
    }
}
