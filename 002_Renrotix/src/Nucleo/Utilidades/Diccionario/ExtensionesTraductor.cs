/*
 * Lets a key translate itself, as "general.aceptar".Traducir(), by forwarding it and any
 * parameters to Traductor.Traducir.
 */
namespace Renrotix.Nucleo.Utilidades.Diccionario
{
    public static class ExtensionesTraductor
    {
        /// <summary>Traduce la clave, como Traductor.Traducir.</summary>
        public static string Traducir(this string clave, params string[] parametros)
        {
            return Traductor.Traducir(clave, parametros);
        }
    }
}
