/*
 * Wraps the constant lookup web service with three async methods. Each checks that the constant
 * name is not null, empty or whitespace, creates a new ServicioWebConstante and returns what its
 * matching call returns. A blank name is logged and gives null. Only ObtenerValorConstante also
 * shows a translated toast; the SegundoPlano variants fail silently for the user. No state is kept
 * between calls, so the methods can be called in any order.
 */
using System.Threading.Tasks;
using Renrotix.Nucleo.Utilidades.Diccionario;
using Renrotix.Nucleo.Utilidades;
using Renrotix.ServicioWeb;

namespace Renrotix.Negocio.Modelo
{
    public class ModeloConstante
    {
        public ModeloConstante()
        {
        }

        public async Task<string> ObtenerValorConstante(string nombreConstanteServidor)
        {
            if (!string.IsNullOrWhiteSpace(nombreConstanteServidor))
            {
                ServicioWebConstante servicioWebConstante = new ServicioWebConstante();
                return await servicioWebConstante.ObtenerValorConstante(nombreConstanteServidor);
            }
            else
            {
                Log.e("ModeloConstante:ObtenerValorConstante", "Nombre de constante no informada");
                // The toast is the only user-visible difference from the SegundoPlano variant, and
                // callers still get null and must handle it.
                UtilidadesDialogos.Toast(Traductor.Traducir("constante.error.obtenerConstante"));
                return null;
            }
        }

        public async Task<string> ObtenerValorConstanteSegundoPlano(string nombreConstanteServidor)
        {
            if (!string.IsNullOrWhiteSpace(nombreConstanteServidor))
            {
                ServicioWebConstante servicioWebConstante = new ServicioWebConstante();
                return await servicioWebConstante.ObtenerValorConstanteSegundoPlano(nombreConstanteServidor);
            }
            else
            {
                Log.e("ModeloConstante:ObtenerValorConstanteSegundoPlano", "Nombre de constante no informada");
                return null;
            }
        }

        public async Task<string> ObtenerTraduccionConstanteSegundoPlano(string nombreConstanteServidor)
        {
            // Same validation as ObtenerValorConstanteSegundoPlano, but this forwards to the
            // service's translation lookup rather than its raw value lookup.
            if (!string.IsNullOrWhiteSpace(nombreConstanteServidor))
            {
                ServicioWebConstante servicioWebConstante = new ServicioWebConstante();
                return await servicioWebConstante.ObtenerTraduccionConstanteSegundoPlano(nombreConstanteServidor);
            }
            else
            {
                Log.e("ModeloConstante:ObtenerTraduccionConstanteSegundoPlano", "Nombre de constante no informada");
                return null;
            }
        }
    }
}
