/*
 * Fetches named constant values, and their translations, from the server's constant endpoint
 * through the shared EjecutarLlamadaWebService, always sending the module name from Ajustes as a
 * query parameter. ObtenerValorConstante is the foreground variant: it turns each kind of failure
 * into an alert or toast for the user and returns null. The two background variants only log
 * failures and return null, so no dialog appears. Each method returns either the constant string
 * or null and does not rethrow.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Renrotix.Nucleo;
using Renrotix.Nucleo.Utilidades;
using Renrotix.Nucleo.Utilidades.Diccionario;
using Newtonsoft.Json;

namespace Renrotix.ServicioWeb
{
    public class ServicioWebConstante : ServicioWebBase
    {
        public static string FUNCION_TRADUCCION = "traduccion";
        public static string PARAMETRO_NOMBRE_MODULO = "NOMBRE_MODULO";

        #region Valor de constantes

        /// <summary>
        /// Obtiene el valor de una constante
        /// </summary>
        /// <returns>El valor de la constante</returns>
        public async Task<string> ObtenerValorConstante(string nombreConstante)
        {
            // Example: for a constant named NAME the URL is UrlServidor followed by
            // /appRest/genericos/constante/NAME.
            var url = Ajustes.UrlServidor + "/" + ConstantesServiciosWeb.PATH_CONSTANTE + "/" + nombreConstante;

            try
            {
                var parametros = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>(PARAMETRO_NOMBRE_MODULO, Ajustes.NombreModulo),
                };

                // Failures arrive as WebServiceException, ServerException or Json.NET exceptions
                // and are handled by the catch blocks below.
                var resultado = await EjecutarLlamadaWebService<string>(url, RestSharp.Method.GET, parametros);

                // An empty payload is thrown as a WebServiceException inside the try, so it lands
                // in the catch below and appears as a toast with the RespuestaIncorrecta code.
                if (resultado == null)
                {
                    Log.e($"(ServicioWebConstante) ObtenerValorConstante({nombreConstante})", $"Respuesta vacía");
                    throw new WebServiceException(Traductor.Traducir("serviciosWeb.error.errorConexion"), (int)CodigoErrorServicioWeb.RespuestaIncorrecta);
                }

                return resultado;
            }
            catch (ServerException ec)
            {
                // Server errors with code 4 are dropped without a message; any other server code
                // is shown as an alert.
                if (ec.ErrorCode != 4)
                {
                    UtilidadesDialogos.Alerta(ec.Message, ec.ErrorCode);
                }

                return null;
            }
            catch (WebServiceException ce)
            {
                // A missing internet connection is shown as an alert, and every other transport
                // error only as a toast.
                if (ce.ErrorCode == (int)CodigoErrorServicioWeb.NoInternet)
                {
                    UtilidadesDialogos.Alerta(ce.Message, ce.ErrorCode);
                }
                else
                {
                    UtilidadesDialogos.Toast(ce.Message, ce.ErrorCode);
                }

                return null;
            }
            catch (JsonException je)
            {
                // Malformed JSON is logged and reported with the ErrorJson code instead of as an
                // internal error.
                Log.e($"(ServicioWebConstante) ObtenerValorConstante({nombreConstante})", $"Error Json", je);
                UtilidadesDialogos.Toast(Traductor.Traducir("serviciosWeb.error.errorConexion"), (int)CodigoErrorServicioWeb.ErrorJson);

                return null;
            }
            catch (Exception e)
            {
                // Any other exception is logged and shown as a generic internal-error toast.
                Log.e($"(ServicioWebConstante) ObtenerValorConstante({nombreConstante})", $"Error interno", e);
                UtilidadesDialogos.Toast(Traductor.Traducir("serviciosWeb.error.errorInterno"), (int)CodigoErrorServicioWeb.ErrorInterno);

                return null;
            }
        }

        /// <summary>
        /// Sends the same request as ObtenerValorConstante for callers that must not show dialogs.
        /// An empty payload is only logged and returned as null, and the generic catch also absorbs
        /// WebServiceException and ServerException.
        /// </summary>
        public async Task<string> ObtenerValorConstanteSegundoPlano(string nombreConstante)
        {
            var url = Ajustes.UrlServidor + "/" + ConstantesServiciosWeb.PATH_CONSTANTE + "/" + nombreConstante;

            try
            {
                var parametros = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>(PARAMETRO_NOMBRE_MODULO, Ajustes.NombreModulo),
                };

                var resultado = await EjecutarLlamadaWebService<string>(url, RestSharp.Method.GET, parametros);

                if (resultado == null)
                {
                    Log.e($"(ServicioWebConstante) ObtenerValorConstanteSegundoPlano({nombreConstante})", $"Respuesta vacía");
                }

                return resultado;
            }
            catch (JsonException je)
            {
                Log.e($"(ServicioWebConstante) ObtenerValorConstanteSegundoPlano({nombreConstante})", $"Error Json", je);
                return null;
            }
            catch (Exception e)
            {
                Log.e($"(ServicioWebConstante) ObtenerValorConstanteSegundoPlano({nombreConstante})", $"Error interno", e);
                return null;
            }
        }

        /// <summary>
        /// Adds the traduccion segment after the constant name, giving
        /// .../constante/NAME/traduccion, and otherwise handles failures like
        /// ObtenerValorConstanteSegundoPlano.
        /// </summary>
        public async Task<string> ObtenerTraduccionConstanteSegundoPlano(string nombreConstante)
        {
            var url = Ajustes.UrlServidor + "/" + ConstantesServiciosWeb.PATH_CONSTANTE + "/" + nombreConstante + "/" + FUNCION_TRADUCCION;

            try
            {
                var parametros = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>(PARAMETRO_NOMBRE_MODULO, Ajustes.NombreModulo),
                };

                var resultado = await EjecutarLlamadaWebService<string>(url, RestSharp.Method.GET, parametros);

                if (resultado == null)
                {
                    Log.e($"(ServicioWebConstante) ObtenerValorConstanteSegundoPlano({nombreConstante})", $"Respuesta vacía");
                }

                return resultado;
            }
            catch (JsonException je)
            {
                Log.e($"(ServicioWebConstante) ObtenerValorConstanteSegundoPlano({nombreConstante})", $"Error Json", je);
                return null;
            }
            catch (Exception e)
            {
                Log.e($"(ServicioWebConstante) ObtenerValorConstanteSegundoPlano({nombreConstante})", $"Error interno", e);
                return null;
            }
        }
        #endregion
    }
}
